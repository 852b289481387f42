using UnityEngine;
using System.Collections;
using GameManager;

public class RequestWriteReviewManagerScript : SingletonMonoBehaviourScript<RequestWriteReviewManagerScript>
{
    private const int PRESENT_STATE_ENABLE = 0;  //プレゼント状態可能
    private const int PRESENT_STATE_DISABLE = 1; //プレゼント状態不可
    private const string DEFAULT_PRESENT_KEY_REVIEW = "review_001"; //デフォルトプレゼントキー（レビュー）
    private const string DEFAULT_PRESENT_KEY_NOT_WRITE = "review_002"; //デフォルトプレゼントキー（表示しない設定）
    //APIに送信する非表示許可フラグ
    public const int KEY_PARAM_SHOW_REVIEW_WINDOW_FLAG_VISIBLE = 0; //表示
    public const int KEY_PARAM_SHOW_REVIEW_WINDOW_FLAG_INVISIBLE = 1; //非表示
    //レビュー記入ページに飛ぶURL
    private const string URL_ANDROID = "https://play.google.com/store/apps/details?id=YOUR_APP_ID";
    private const string URL_IOS = "itms-apps://itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?id=YOUR_APPLE_APP_ID&onlyLatestVersion=true&pageNumber=0&sortOrdering=1&type=Purple+Software";

    //レビュー記入ウィンドウ
    [SerializeField] private GameObject windowRequestWriteReview; //レビュー記入依頼を促すウィンドウ
    //レビュー記入依頼を促すウィンドウが開いているかどうか
    public bool isOpenWindow;
    public WindowClosePushButton windowClosePushButton; //レビュー記入依頼を促すウィンドウが閉じられた際にプッシュされたボタン
    //レビューリンクボタンがプッシュされたかどうか(レビュー記入を促すウィンドウを閉じる条件にもなる)
    private bool isOnPushReviewWrite;
    //プレビュー依頼が表示可能な条件が整った場合に表示するウィンドウ制御のフラグ
    public bool isReviewWindowShowCheckState;

    public override void OnInitialize() { }
    public override void OnFinalize() { }
    /// <summary>
    /// サーバー上に保存されている状態を見て表示可能条件を満たしているかを検証する処理を呼び出す
    /// </summary>
    public void CheckRequestReviewWriteState()
    {
        StartCoroutine(APIRequestReviewRewardItemPresentCheck(RewardCheckKind.Normal));
    }
    /// <summary>
    /// レビュー依頼ウィンドウの状態を初期化する
    /// </summary>
    public void ResetWindowRequestWriteReviewState()
    {
        isOpenWindow = true;
        isOnPushReviewWrite = false;
        windowClosePushButton = WindowClosePushButton.NonPushDefault;
    }
    private void OpenWindowRequestWriteReview()
    {
        ResetWindowRequestWriteReviewState();
        isOpenWindow = true;
        windowRequestWriteReview.SetActive(true);
        Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[(int)SEType.SE_SYS_OUT], 1);


    }
    /// <summary>
    /// レビュー記入ウィンドウのレビュー記入をクリック
    /// </summary>
    public void OnClickButtonWriteReview()
    {
        StartCoroutine(APIRequestReviewTask(DEFAULT_PRESENT_KEY_REVIEW));
    }
    /// <summary>
    /// レビュー記入ウィンドウのキャンセルをクリック
    /// </summary>
    public void OnClickButtonCancel()
    {
        EndCheckShowReviewWindow();
        isOpenWindow = false;
        windowRequestWriteReview.SetActive(false);
        Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[(int)SEType.SE_SYS_CANCEL], 1);
    }
    /// <summary>
    /// レビュー記入ウィンドウの表示しないをクリック
    /// </summary>
    public void OnClickButtonInvisible()
    {
        windowClosePushButton = WindowClosePushButton.NotShow;
        isOpenWindow = false;
        if (isOnPushReviewWrite)
        {
            //レビュー記入URLクリックして表示しないがクリックされた場合はそのままAPIはたたかず終了
            EndCheckShowReviewWindow();
            windowRequestWriteReview.SetActive(false);
            windowClosePushButton = WindowClosePushButton.NotShow;
            Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[(int)SEType.SE_SYS_CANCEL], 1);
        }
        else
        {
            StartCoroutine(APIRequestReviewTask(DEFAULT_PRESENT_KEY_NOT_WRITE));
        }
    }
    #region API通信把握
    /// <summary>
    /// 初期値を書き換える即時API呼び出しを行う
    /// </summary>
    /// <returns>The request review task.</returns>
    private IEnumerator APIRequestReviewTask(string presentKey)
    {
        string url = "regist/set_default_present.php";
        System.Collections.Hashtable param = new System.Collections.Hashtable();
        param.Add("default_present_key", presentKey);

        SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.HttpAccessStart(url, param, HttpAccessApiManagerScript.IndicatorViewType.DEFAULT);

        while (!SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.AccessCheck()) { yield return 0; }

        JSONObject json = SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.GetDataToJson();

        bool isError = true;

        if (json != null && json.GetField("API_STATE") != null) { isError = false; }

        //データが不正な場合はエラー表記　正常なら処理
        if (!isError)
        {
            CheckResultReviewTask(json, presentKey);
        }
    }
    /// <summary>
    /// 初期値を書き換える処理の結果呼び出し
    /// </summary>
    /// <param name="json">Json.</param>
    private void CheckResultReviewTask(JSONObject json, string presentKey)
    {
        if (json.GetField("API_STATE").str == ErrorCode.OK.ToString())
        {
            if (presentKey == DEFAULT_PRESENT_KEY_REVIEW)
            {
                isOnPushReviewWrite = true;
                //レビュー記入に飛ぶアプリURLが開く
                Application.OpenURL(URL_ANDROID);
            }
            else if (presentKey == DEFAULT_PRESENT_KEY_NOT_WRITE) {
                EndCheckShowReviewWindow();
                windowClosePushButton = WindowClosePushButton.NotShow; //今後表示しないのウィンドウ状態をセット
                windowRequestWriteReview.SetActive(false);
                Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[(int)SEType.SE_SYS_CANCEL], 1);
            }
        }
    }
    /// <summary>
    /// 報酬受取状態を取得するAPIを呼び出す
    /// </summary>
    /// <returns>The request review reward item present check.</returns>
    /// <param name="rewardCheckKind">Reward check kind.</param>
    private IEnumerator APIRequestReviewRewardItemPresentCheck(RewardCheckKind rewardCheckKind)
    {
        string url = "regist/check_default_present.php";
        System.Collections.Hashtable param = new System.Collections.Hashtable();
        //複数のキーを指定できるの（これだとreview_001とreview_002も取れてしまう）
        string presentKeys = "review_001,review_002";
        param.Add("default_present_key_list", presentKeys);

        SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.HttpAccessStart(url, param, HttpAccessApiManagerScript.IndicatorViewType.DEFAULT);

        while (!SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.AccessCheck()) { yield return 0; }

        JSONObject json = SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.GetDataToJson();

        bool isError = true;

        if (json != null && json.GetField("API_STATE") != null) { isError = false; }

        //データが不正な場合はエラー表記　正常なら処理
        if (!isError)
        {
            if (rewardCheckKind == RewardCheckKind.Normal)
            {
                //報酬受取たかどうかで表示可能か判断をReviewRewardMode入力することで判断する
                CheckResultReviewRewardItemPresentCheck(json);
            }
            else if (rewardCheckKind == RewardCheckKind.NotShow)
            {
                //報酬受取たかどうかで表示可能か判断をReviewRewardMode入力することで判断する
                CheckResultReviewRewardItemNotShow(json);
            }
        }
    }
    /// <summary>
    /// 報酬受取状態の取得結果を受取る
    /// </summary>
    /// <param name="json">Json.</param>
    private void CheckResultReviewRewardItemPresentCheck(JSONObject json)
    {
        if (json.GetField("API_STATE").str == ErrorCode.OK.ToString())
        {
            JSONObject receiveJSONList = json.GetField("check_default_present_list"); //キー名ごとの受取状態の配列
            bool isShow = true;
            if (receiveJSONList != null)
            {
                for (int addCount = 0; addCount < receiveJSONList.Count; addCount++)
                {
                    JSONObject receiveElement = receiveJSONList[addCount];
                    //default_present_keyに送るキーを照合する
                    //受取状態がdisableの場合は表示不可にする
                    int stateType = (int)receiveElement.GetField("state").n;
                    if (stateType == PRESENT_STATE_DISABLE)
                    {
#if DEBUG
                        Debug.Log("プレゼント状態がdisableのキーがあります。表示状態をNGにします");
#endif
                        isShow = false;
                    }
                }
            }
            else
            {
                //JSONの取得が不正場合は表示しない
                isShow = false;
            }

            if (isShow)
            {
                OpenWindowRequestWriteReview();
            }
            else
            {
                EndCheckShowReviewWindow();
            }
        }
    }
    /// <summary>
    /// 今後表示しないを押下した際の処理
    /// </summary>
    /// <param name="json">Json.</param>
    private void CheckResultReviewRewardItemNotShow(JSONObject json)
    {
        if (json.GetField("API_STATE").str == ErrorCode.OK.ToString())
        {
            JSONObject receiveJSONList = json.GetField("check_default_present_list"); //キー名ごとの受取状態の配列
            bool isShow = true;
            if (receiveJSONList != null)
            {
                for (int addCount = 0; addCount < receiveJSONList.Count; addCount++)
                {
                    JSONObject receiveElement = receiveJSONList[addCount];
                    //default_present_keyに送るキーを照合する
                    //受取状態がdisableの場合は表示不可にする
                    int stateType = (int)receiveElement.GetField("state").n;
                    if (stateType == PRESENT_STATE_DISABLE)
                    {
#if DEBUG
                        Debug.Log("プレゼント状態がdisableのキーがあります。表示状態をNGにします");
#endif
                        isShow = false;
                    }
                }
            }
            else
            {
                //JSONの取得が不正場合は表示しない
                isShow = false;
            }

            if (isShow)
            {
                StartCoroutine(APIRequestReviewTask(DEFAULT_PRESENT_KEY_NOT_WRITE));
            }
            else
            {
                //ウィンドウを閉じて終了
                windowRequestWriteReview.SetActive(false);
                Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[(int)SEType.SE_SYS_CANCEL], 1);
            }
        }
    }

    #endregion

    enum RewardCheckKind
    {
        Normal,
        NotShow
    }

    public enum WindowClosePushButton
    {
        ReviewWrite,
        NotWrite,
        NotShow,
        NonPushDefault
    }

    /// <summary>
    /// 表示条件を満たしているかを確認するのを開始する
    /// </summary>
    public void StartCheckShowReviewWindow()
    {
        isReviewWindowShowCheckState = true;
    }

    /// <summary>
    /// 表示条件を満たしているかどうか確認を終了する
    /// </summary>
    public void EndCheckShowReviewWindow()
    {
        isReviewWindowShowCheckState = false;
    }
}
