/*
 * Shows a scrollable window of prize panels, one per stage, built from JSON and scrolled to a
 * chosen stage. Init sets the area title and calls CreateList. CreateList clears the grid, sorts
 * each stage's entries into gold, silver and consolation name lists by numeric rank, and adds one
 * label prefab per stage. CreateList also sets the reset flag, so LateUpdate then lays out the
 * grid and scrolls to the stored target. Update runs a tap detector that turns short taps into
 * next/previous steps of the centred child, and CloseWindow plays a sound and destroys the window.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 抽選景品一覧：窓
/// </summary>
public class GetLotteryItemListWindow : MonoBehaviour
{
    // エリア
    private const string AREA_NAME = "{0}エリア";

    /// <summary>
    /// 景品ランク
    /// </summary>
    private static class Rank
    {
        //ノーマル
        public const string Normal = "0";

        //シルバー
        public const string Silver = "1";

        //ゴールド
        public const string Gold = "2";
    }

    [SerializeField]
    private UIScrollView uiScrollView;
    [SerializeField]
    private UIGrid uiGrid;
    [SerializeField]
    private ScrollNumViewScript scrollNumView;
    [SerializeField]
    private UICenterOnChild centerOnChild;
    [SerializeField]
    private GameObject scrollItemPrefab;
    [SerializeField]
    private UILabel titleLabel;


    // scrollViewリセットフラグ
    private bool reset = false;

    // もともと設定されていた対象
    private int setTargetNo;

    // リスト格納先
    private Transform parent;

    // 【次へ】キーを押した.
    private bool pressNextFlag = false;

    // 【戻る】キーを押した.
    private bool pressBackFlag = false;

    // 【戻る】ボタン
    [SerializeField]
    private GameObject BeforeButton;

    // 【次へ】ボタン
    [SerializeField]
    private GameObject NextButton;

    // 【閉じる】ボタンのボックスコライダー.
    [SerializeField]
    private BoxCollider CloseButtonCollider;

    // 【戻る】側を押したときのコライダー.
    [SerializeField]
    private BoxCollider EnableBeforeCollider;

    /// <summary>
    /// Backing fields for the getters below; each getter calls GetComponent only while its field is
    /// null and caches the result.
    /// </summary>
    private InputMgr inputMgr_;
    private BoxCollider beforeButtonCollider_;
    private BoxCollider nextButtonCollider_;
    /// <summary>
    /// Position recorded when a touch begins; both the move check and the release check measure
    /// distance from it.
    /// </summary>
    private Vector3 touchPos = Vector3.zero;

    //閾値
    private readonly float tapRange = 50f;

    public InputMgr inputMgr
    {
        get
        {
            if (inputMgr_ != null)
            {
                return inputMgr_;
            }

            return inputMgr_ = GetComponent<InputMgr>();
        }
    }

    //戻るボタンのコライダー.

    public BoxCollider beforeButtonCollider
    {
        get
        {
            if (beforeButtonCollider_ != null)
            {
                return beforeButtonCollider_;
            }

            return beforeButtonCollider_ = BeforeButton.GetComponent<BoxCollider>();
        }
    }

    //次へボタンのコライダー.

    public BoxCollider nextButtonCollider
    {
        get
        {
            if (nextButtonCollider_ != null)
            {
                return nextButtonCollider_;
            }

            return nextButtonCollider_ = NextButton.GetComponent<BoxCollider>();
        }
    }

    private void Update()
    {
        UpdateTouch();
    }

    void LateUpdate()
    {
        // Set by ClearList, so this block runs once after each rebuild, and the flag is cleared at
        // its end.
        if (reset)
        {
            uiGrid.Reposition();
            uiScrollView.ResetPosition();

            //初期表示する位置の指定
            float setTargetFloat = 0.0f;
            //0除算にならないように条件として追加
            if (parent.childCount > 1)
            {
                //setTargetNoがスクロールビューの内容物の中のいくつ目か

                setTargetFloat = setTargetNo / (float)(parent.childCount - 1);
            }

            // The drag amount is the target's fraction along the list: with 5 stages and target 2
            // it is 2 / 4 = 0.5. With one child or none it stays 0, which avoids dividing by zero.
            uiScrollView.SetDragAmount(setTargetFloat, 0f, false);
            centerOnChild.Recenter();
            reset = false;
        }
    }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="areaName">エリア名</param>
    /// <param name="json">データ</param>
    /// <param name="targetNo">対象No</param>
    public void Init(string areaName, JSONObject json, int targetNo)
    {
        // Drops any reset still pending; CreateList sets it again through ClearList.
        reset = false;

        titleLabel.text = string.Format(AREA_NAME, areaName);

        setTargetNo = targetNo;

        CreateList(json, targetNo);
    }

    /// <summary>
    /// リストのクリアを行います
    /// </summary>
    private void ClearList()
    {
        reset = true;

        // リスト格納先
        parent = uiGrid.transform;

        // すべて削除
        while (parent.childCount > 0)
        {
            // Detaching keeps this loop finite. Destroy only takes effect at the end of the frame,
            // so without setting parent to null, childCount would never drop.
            Transform t = parent.GetChild(0);
            // parentにくっついたままだと残っているように見えるので、先にトップレベルに移動
            t.parent = null;
            GameObject.Destroy(t.gameObject);
        }
    }

    /// <summary>
    /// リストの生成を行います
    /// </summary>
    /// <param name="json">データ</param>
    /// <param name="targetNo">対象No</param>
    public void CreateList(JSONObject json, int targetNo)
    {
        ClearList();

        // Reused for each stage: filled from that stage's entries, passed to SetLabel, which turns
        // the names into label text, then cleared before the next stage.
        List<string> goldItemList = new List<string>();
        List<string> silverItemList = new List<string>();
        List<string> normalItemList = new List<string>();

        // 生成.
        if (json != null)
        {
            // ステージ
            for (int i = 0; i < json.Count; i++)
            {
                //　データ
                for (int j = 0; j < json[i].Count; j++)
                {
                    //景品ランク
                    JSONObject rankJson = json[i][j].GetField("rank");

                    // json is read as an array of stages, each an array of entries with rank and
                    // name fields. The rank number is truncated to int and compared as a string
                    // with the Rank constants; ranks other than 0, 1 and 2 are ignored.
                    int rankNum = (int)rankJson.n;

                    string rankJsonStr = rankNum.ToString();
                                       
                    
                    switch (rankJsonStr)
                    {
                        case Rank.Normal:
                            normalItemList.Add(json[i][j].GetField("name").str);
                            break;

                        case Rank.Silver:
                            silverItemList.Add(json[i][j].GetField("name").str);
                            break;

                        case Rank.Gold:
                            goldItemList.Add(json[i][j].GetField("name").str);
                            break;
                    }
                    
                }

                // リストを更新する.
                if (parent != null)
                {
                    // One prefab per stage, given a 1-based stage number (i + 1). A stage without
                    // entries still gets a panel, and because its lists are empty rather than null
                    // it shows titles only.
                    GameObject item
                        = NGUITools.AddChild(parent.gameObject, scrollItemPrefab)
                        as GameObject;

                    if (item.activeSelf == false)
                    {
                        item.SetActive(true);
                    }

                    if (item != null)
                    {
                        item.GetComponent<GetLotteryItemListLabel>().SetLabel(
                            i + 1,
                            goldItemList,
                            silverItemList,
                            normalItemList);
                    }
                }

                goldItemList.Clear();
                silverItemList.Clear();
                normalItemList.Clear();

            }
        }

        // 引き継ぎがあれば
        if (targetNo < parent.childCount)
        {
            // A targetNo below the child count is kept; otherwise the last panel is targeted, or 0
            // when none were built. For example, targetNo 7 with 5 stages becomes 4.
            setTargetNo = targetNo;
        }
        // なければ末尾の要素
        else
        {
            if (parent.childCount > 0)
            {
                setTargetNo = parent.childCount - 1;
            }
            else
            {
                setTargetNo = 0;
            }
        }

    }

    // ウィンドウを閉じる
    public void CloseWindow()
    {
        // Plays the sound effect at index 12 of the shared path table, then destroys the whole
        // window object.
        Utage.SoundManager.GetInstance().PlaySE(
            GameManager.defineManagerScript.SEResourcePath[12], 1);

        Destroy(gameObject);
    }

    // 「次へ」。
    public void OnTapNextItem()
    {
        // 現在表示アイテム番号を再設定
        if (centerOnChild.Index != scrollNumView.TargetNum)
        {
            // Aligns centerOnChild's index with scrollNumView's TargetNum before stepping, so the
            // step starts from the value scrollNumView holds.
            centerOnChild.Index = scrollNumView.TargetNum;
        }

        centerOnChild.NextCenterOn(false);
    }

    // 「戻る」。
    public void OnTapBeforeItem()
    {
        // 現在表示アイテム番号を再設定
        if (centerOnChild.Index != scrollNumView.TargetNum)
        {
            centerOnChild.Index = scrollNumView.TargetNum;
        }

        centerOnChild.BeforeCenterOn(false);
    }


    /// <summary>
    /// Polled every frame. On touch begin it arms pressNextFlag for touches outside the back area,
    /// the close button and the next button itself, while the next button is active. It arms
    /// pressBackFlag for touches inside the back area but off the back button. Moving beyond
    /// tapRange cancels both flags, and a release within range calls the matching handler.
    /// </summary>
    void UpdateTouch()
    {
        //キーが押されているか.
        if (inputMgr.CheckBegin() == true)
        {
            //押したときの位置を取得.
            touchPos = inputMgr.GetPos();

            //次へキーを押された.
            if ((CheckHit(touchPos, EnableBeforeCollider) == false) &&
                NextButton.activeInHierarchy &&
                (CheckHit(touchPos, nextButtonCollider) == false) &&
                (CheckHit(touchPos, CloseButtonCollider) == false))
            {
                //「閉じる」ではない場合
                pressNextFlag = true;
            }
            else
            {
                pressNextFlag = false;
            }

            //戻るキーを押された.
            if ((pressNextFlag == false) &&
                (CheckHit(touchPos, EnableBeforeCollider) == true) &&
                (CheckHit(touchPos, beforeButtonCollider) == false))
            {
                // Checked only when next was not armed, so one touch triggers at most one
                // direction.
                pressBackFlag = true;
            }
        }

        //キーが移動したか.
        if (inputMgr.CheckMoved() == true)
        {
            //指が移動していないかチェック

            Vector3 dis = inputMgr.GetPos() - touchPos;

            // Squared distances avoid a square root. A move of (30, 40) gives 2500, equal to 50²,
            // so it does not cancel here, and the release check's <= still counts it as a tap.
            if (dis.x * dis.x + dis.y * dis.y > tapRange * tapRange)
            {
                //長く移動しているので、フラグをoffにしておく.
                pressNextFlag = pressBackFlag = false;
            }
        }

        //指を離した
        if (inputMgr.CheckEnded() == true)
        {
            //指が移動していないかチェック
            //次へボタンをタッチした
            if (pressNextFlag == true)
            {
                Vector3 dis = inputMgr.GetPos() - touchPos;

                if (dis.x * dis.x + dis.y * dis.y <= tapRange * tapRange)
                {
                    OnTapNextItem();
                }

                pressNextFlag = false;
            }

            //戻るボタンをタッチした

            else if (pressBackFlag == true)
            {
                Vector3 dis = inputMgr.GetPos() - touchPos;

                if (dis.x * dis.x + dis.y * dis.y <= tapRange * tapRange)
                {
                    OnTapBeforeItem();
                }

                pressBackFlag = false;
            }
        }
    }

    // コリジョンに対してヒットしているか
    private bool CheckHit(Vector3 pos, BoxCollider col)
    {
        // A null collider counts as a miss.
        if (col == null)
        {
            return false;
        }

        // Axis-aligned box test using localPosition + center ± half size, edges included, with
        // scale and rotation not applied. For example, x 100, center 0 and size 80 accept 60 ≤ x ≤
        // 140.
        if (pos.x >=
            (col.transform.localPosition.x +
            col.center.x -
            col.size.x * 0.5f))
        {
            if (pos.x <=
                (col.transform.localPosition.x +
                col.center.x +
                col.size.x * 0.5f))
            {
                if (pos.y <=
                    (col.transform.localPosition.y +
                    col.center.y +
                    col.size.y * 0.5f))
                {
                    if (pos.y >=
                        (col.transform.localPosition.y +
                        col.center.y -
                        col.size.y * 0.5f))
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

}
