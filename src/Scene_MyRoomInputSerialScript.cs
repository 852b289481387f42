/*
 * Runs the serial code dialog. Opening it first fetches the code list from the server; only an OK
 * response shows the input window, clears the field and stores the first list entry's code_id in
 * targetCodeId. Submitting non-empty text sends that id together with the typed code. An OK
 * response with achievement_data swaps the input window for a result window that lists each
 * granted item's name and count. Empty input opens a warning that leads back to the input window.
 * Submitting relies on OpenWindowInputSerialCode having succeeded first, because the submitted id
 * comes from the list request.
 */
using GameManager;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// マイルームのシリアルコード入力ウィンドウを管理する.
/// </summary>
public class Scene_MyRoomInputSerialScript : MonoBehaviour
{
    /// <summary>
    /// フォーマット：シリアル認証メッセージ.
    /// </summary>
    private const string FORMAT_SERIAL_AUTH_SUCCESS_MESSAGE = "{0}を{1}個GETしました\n";

    /// <summary>
    /// シリアルコード入力欄.
    /// </summary>
    [SerializeField]
    private UIInput uiInputSerialCode;

    /// <summary>
    /// シリアルコード認証後の結果テキスト.
    /// </summary>
    [SerializeField]
    private UILabel uiLabelResultAuthSerialCode;

    /// <summary>
    /// ダイアログ配下：ウィンドウ.
    /// </summary>
    [SerializeField]
    private GameObject windowSerialCode;

    /// <summary>
    /// ダイアログ配下：ウィンドウ・初手ウィンドウ.
    /// </summary>
    [SerializeField]
    private GameObject windowInputSerialCode;

    /// <summary>
    /// ダイアログ配下：ウィンドウ・シリアルコード認証ウィンドウ.
    /// </summary>
    [SerializeField]
    private GameObject windowResultAuthSerialCode;

    /// <summary>
    /// シリアルコードが空入力.
    /// </summary>
    [SerializeField]
    private GameObject windowValidationEmptySerialCode;

    /// <summary>
    /// サイドメニュー右側ボタン.
    /// </summary>
    [SerializeField]
    private GameObject sideMenuRightButtons;

    /// <summary>
    /// シリアルコードリスト.
    /// </summary>
    private JSONObject jsonCodeList;

    /// <summary>
    /// ターゲットのシリアルコードID.
    /// </summary>
    private int targetCodeId;

    /// <summary>
    /// Use this for initialization.
    /// </summary>
    private void Start()
    {
    }

    /// <summary>
    /// Update is called once per frame.
    /// </summary>
    private void Update()
    {
    }

    /// <summary>
    /// シリアルコード入力ウィンドウを開く.
    /// </summary>
    public void OpenWindowInputSerialCode()
    {
        // The dialog itself appears only after the list request returns OK, in SetCodeList.
        StartCoroutine(APIRequestCodeList());
    }

    /// <summary>
    /// シリアルが空入力の警告ダイアログを開く.
    /// </summary>
    private void OpenWindowValidationEmptySerialCode()
    {
        // The input window and the warning swap places; CloseWindowValidationEmptySerialCode
        // reverses this swap.
        windowInputSerialCode.SetActive(false);
        windowValidationEmptySerialCode.SetActive(true);

        // 効果音再生：警告呼び出し
        Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[11], 1);
    }

    /// <summary>
    /// シリアルコードが空入力の警告：OpenWindowValidationEmptySerialCode.
    /// </summary>
    public void OnClickButtonOkCloseWindowValidationEmptySerialCode()
    {
        CloseWindowValidationEmptySerialCode();
    }

    /// <summary>
    /// シリアルコードが空入力の警告：CloseWindowValidationEmptySerialCode.
    /// </summary>
    private void CloseWindowValidationEmptySerialCode()
    {
        windowValidationEmptySerialCode.SetActive(false);
        windowInputSerialCode.SetActive(true);

        // 効果音再生
        Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[11], 1);
    }

    /// <summary>
    /// シリアルコード入力ウィンドウを閉じる.
    /// </summary>
    private void CloseWindowSerialCode()
    {
        // 効果音再生：キャンセル
        Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[12], 1);

        // Hides the outer dialog, then asks the components on this GameObject to re-enable the
        // other menu windows.
        windowSerialCode.SetActive(false);

        // World上のボタンを再び表示
        gameObject.SendMessage("EnableOtherMenuWindow");
    }

    /// <summary>
    /// 設定詳細ウィンドウをタップ時.
    /// </summary>
    public void OnClickButtonCloseWindowSerialCode()
    {
        CloseWindowSerialCode();
    }

    /// <summary>
    /// シリアルコードを認証.
    /// </summary>
    public void OnClickButtonInputSerialCodeOk()
    {
        // Null or empty text opens the warning instead of sending a request; text made only of
        // spaces is not empty, so it is sent as entered.
        if (uiInputSerialCode.value != null && uiInputSerialCode.value != string.Empty)
        {
            if (uiInputSerialCode.value.Length > 0)
            {
                // The request uses targetCodeId as last set by SetCodeList.
                StartCoroutine(APIRequestAuthSerialCode());
            }
        }
        else
        {
            OpenWindowValidationEmptySerialCode();
        }
    }

    /// <summary>
    /// シリアルコード入力ウィンドウのタップが有効なエリア.
    /// </summary>
    public void OnClickCancelInputSerialCodeWindow()
    {
        // 効果音再生：キャンセル
        Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[1], 1);
    }

    /// <summary>
    /// シリアルコードに基づくアイテム受け取り完了時確定ボタン（入出力ウィンドウを閉じる）.
    /// </summary>
    public void OnClickButtonResultAuthSerialOk()
    {
        // Closes the whole dialog after a result and resets the side menu toggles;
        // DontRequireReceiver lets objects without ResetToggleButton be skipped. Then it asks this
        // GameObject to refresh the user's room data.
        windowSerialCode.SetActive(false);

        // 効果音再生：OK
        Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[11], 1);

        // サブメニューの右側５ボタンを、ニュートラルにリセット
        sideMenuRightButtons.BroadcastMessage("ResetToggleButton", SendMessageOptions.DontRequireReceiver);

        // マイページ・ユーザー情報取得時コールバック関数・処理を呼び出す
        gameObject.SendMessage("UpdateUserMyRoomData");
    }

    /// <summary>
    /// API通信群：シリアルコードのリストを要求.
    /// </summary>
    /// <returns></returns>
    private IEnumerator APIRequestCodeList()
    {
        // Sends an empty parameter set; SetCodeList needs only the code_list from the response.
        string url = "regist/start_code.php";

        // 新規登録時のパラメーター
        Hashtable param = null;

        // 新規登録時のパラメーター作成
        param = new Hashtable();

        // 送信処理
        SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.HttpAccessStart(url, param, GameManager.HttpAccessApiManagerScript.IndicatorViewType.DEFAULT);

        // 通信フラグが落ちるまで、ウェイト
        while (false == SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.AccessCheck())
        {
            // Yields once per frame until AccessCheck reports that the request has finished.
            yield return 0;
        }

        // 取得したJSONのオブジェクトを取得
        JSONObject json = SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.GetDataToJson();

        // エラー確認
        bool isError = true;
        // A missing response, or one that lacks API_STATE, leaves the dialog closed and
        // targetCodeId unchanged.
        if (json != null)
        {
            if (json.GetField("API_STATE") != null)
            {
                isError = false;
            }
        }

        // API通信にエラーがなかった場合
        if (false == isError)
        {
            SetCodeList(json);
        }
    }

    /// <summary>
    /// シリアルコードのリストをセットする.
    /// </summary>
    /// <param name="json"></param>
    private void SetCodeList(JSONObject json)
    {
        // Any state other than OK clears the stored code list and leaves the windows as they were;
        // targetCodeId keeps its previous value.
        JSONObject jsonResult = json.GetField("API_STATE");

        // ステートがOKの場合、情報を参照する
        if (jsonResult.str == GameManager.ErrorCode.OK.ToString())
        {
            // ウィンドウGUIのオンオフ.
            windowSerialCode.SetActive(true);
            // A reopened dialog always starts on the input window, even if the result window was
            // the last one shown.
            windowInputSerialCode.SetActive(true);
            windowResultAuthSerialCode.SetActive(false);

            // ユーザーが入力したシリアルコード
            uiInputSerialCode.value = string.Empty;
            
            // オブジェクトの取得
            jsonCodeList = json.GetField("code_list");

            // シリアルコードのIDを取得する
            targetCodeId = GetSerialCampaignId(jsonCodeList);
            
            // 効果音再生：ウィンドウ呼び出し
            Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[11], 1);
        }
        else
        {
            jsonCodeList = null;
        }
    }

    /// <summary>
    /// API通信群：シリアルコードを認証.
    /// </summary>
    /// <returns></returns>
    private IEnumerator APIRequestAuthSerialCode()
    {
        string url = "regist/set_code.php";

        // 新規登録時のパラメーター
        Hashtable param = new Hashtable();

        // 新規登録時のパラメーター作成
        param.Add("code_id", targetCodeId.ToString());
        // The code is sent exactly as typed, and code_id is sent as a decimal string.
        param.Add("code", uiInputSerialCode.value);

        // 送信処理
        SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.HttpAccessStart(url, param, GameManager.HttpAccessApiManagerScript.IndicatorViewType.DEFAULT);

        // 通信フラグが落ちるまで、ウェイト
        while (false == SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.AccessCheck())
        {
            yield return 0;
        }

        // 取得したJSONのオブジェクトを取得
        JSONObject json = SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.GetDataToJson();

        // エラー確認
        bool isError = true;
        // Without a usable response, the input window stays open and no sound plays, because
        // CheckAuthSerialCode is never reached.
        if (json != null)
        {
            if (json.GetField("API_STATE") != null)
            {
                isError = false;
            }
        }

        // API通信にエラーがなかった場合
        if (false == isError)
        {
            // 入力したシリアルコードと、リストの値を照合し、JSONに合わせて認証を実行
            CheckAuthSerialCode(json);
        }
    }

    /// <summary>
    /// シリアルコードのIDを取得する.
    /// </summary>
    /// <param name="jsonCodeList">jsonオブジェクト.</param>
    /// <returns>シリアルコードのキャンペーンのID.</returns>
    private int GetSerialCampaignId(JSONObject jsonCodeList)
    {
        // リスト反復用一時変数
        JSONObject jsonObject = null;

        // 戻り値セット用ID
        int CampaignId = -1;

        // 繰り返しを終了させる変数
        bool bLoop = false;

        // while文のfor ver
        for (int iIndex = 0; bLoop == false && iIndex < jsonCodeList.Count; bLoop = true, iIndex++)
        {
            // bLoop is set in the iterator after the first pass, so the body runs at most once: a
            // list of three codes yields the first code's code_id, and an empty list leaves bLoop
            // false and returns -1. jsonCodeList must not be null, since its Count is read
            // directly.
            jsonObject = jsonCodeList[iIndex];
        }

        if (bLoop == true)
        {
            // The numeric field is cast to int, which drops any fractional part.
            CampaignId = (int)jsonObject.GetField("code_id").n;
        }

        return CampaignId;
    }

    /// <summary>
    /// シリアルコードに応用して、ユーザーインベントリを更新する.
    /// </summary>
    /// <param name="json"></param>
    private void CheckAuthSerialCode(JSONObject json)
    {
        // ステータス
        string strState = json.GetField("API_STATE").str;
        
        // Only an OK state that includes achievement_data switches to the result window; any other
        // response keeps the input window up, though the sound below still plays.
        if (strState == GameManager.ErrorCode.OK.ToString())
        {
            JSONObject jsonObjectAchieveData = json.GetField("achievement_data");

            if (jsonObjectAchieveData != null)
            {
                // 入出力ウィンドウを閉じる
                windowInputSerialCode.SetActive(false);

                // 認証結果テキストを表示
                windowResultAuthSerialCode.SetActive(true);
                
                // 結果テキストをクリア
                uiLabelResultAuthSerialCode.text = string.Empty;

                // One line is appended per item, in response order: items 'A' with num 3 and 'B'
                // with num 1 give 'Aを3個GETしました\n' followed by 'Bを1個GETしました\n'. An empty
                // achievement_data shows the result window with no text.
                string strMessage = string.Empty;

                // コードで獲得したアイテムの情報を取得し、結果テキストにぶち込む
                for (int iIndex = 0; iIndex < jsonObjectAchieveData.Count; iIndex++)
                {
                    JSONObject jsonObject = jsonObjectAchieveData[iIndex];

                    // Result：以下を必要な分だけ繰り返す
                    // 獲得したアイテム名を{0}
                    // 獲得したアイテム数を{1}
                    strMessage += string.Format(FORMAT_SERIAL_AUTH_SUCCESS_MESSAGE, jsonObject.GetField("name").str, jsonObject.GetField("num").n);
                }

                // コードで獲得したアイテムの情報を取得し、結果テキストにフォーマット通りぶち込む
                uiLabelResultAuthSerialCode.text = strMessage;
            }
        }

        // 効果音再生：シリアルコード認証
        Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[11], 1);
    }
}
