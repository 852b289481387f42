/*
 * Shows a window with a takeover code fetched from the server and lets the player send that code
 * by mail. OpenWindowMyData starts a coroutine that requests the code and waits for the reply. On
 * OK it stores the code in takingOverCode, shows it in the label and opens the window. The mail
 * button starts a second request that registers a default present. Only when that request returns
 * OK does SendMail put the stored code into the mail body, so the window must have loaded first.
 */
using UnityEngine;
using Utage;
using GameManager;
using System.Collections;

/// <summary>
/// INリーベル 初回起動時のデフォルトプレゼント「初恋の歌」を含むメールを送信
/// </summary>
public class Scene_MyRoomMyDataScript : MonoBehaviour
{
    [SerializeField] private GameObject windowMyData;
    [SerializeField] private GameObject buttonClose;
    [SerializeField] private GameObject buttonMailSave;
    [SerializeField] private UILabel labelTakingOver;
    /// <summary>
    /// Set only by CheckMyData from the login_password field and read by SendMail, so it holds the
    /// code from the last successful window load.
    /// </summary>
    private string takingOverCode;
    [SerializeField] private string mailSubject; //メールの題名

    private const string DEFAULT_PRESENT_KEY = "mail_001";
    /// <summary>
    /// The {0} placeholder receives takingOverCode, and the two lines are separated by CRLF.
    /// </summary>
    private const string MAIL_BODY_TEMPLATE = "【初恋の歌】\r\n復活の言霊：{0}";
 
    /// <summary>
    /// メールを送るボタンを押したときの処理
    /// </summary>
    public void OnClickMailSave()
    {
        // メールを送信するSEを再生
        SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[0], 1);
        // The mail is not composed here; it waits for the present request to succeed.
        StartCoroutine(APIRequestRewardPresent());
    }
   
    /// <summary>
    /// ウィンドウを閉じるを押したときの処理
    /// </summary>
    public void OnClickCloseWindow()
    {
        // ボタンを押したときのSEを再生
        SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[12], 1);
        // ウィンドウの非表示
        windowMyData.SetActive(false);
        // SendMessage calls EnableOtherMenuWindow on the components attached to this same
        // GameObject.
        gameObject.SendMessage("EnableOtherMenuWindow");
    }
    
    /// <summary>
    /// メールの送信処理実行
    /// </summary>
    private void SendMail()
    {
        // 本文の生成
        var body = string.Format(MAIL_BODY_TEMPLATE, takingOverCode);

        // メール送信
        SNSManagerScript.instance.PostMail(null, mailSubject, body);
    }

    /// <summary>
    /// アプリのMyDataウィンドウ生成を開始
    /// </summary>
    public void OpenWindowMyData()
    {
        StartCoroutine(APIRequestMyData());
    }

    /// <summary>
    /// アプリのMyDataウィンドウ生成のAPI要求処理
    /// </summary>
    private IEnumerator APIRequestMyData()
    {
        string url;
        Hashtable param;

        url = "regist/start_password.php";
        param = new Hashtable();
        // No parameters are sent. The request only starts here, and its completion is polled in
        // the loop below.
        HttpAccessApiManagerScript.instance.HttpAccessStart(url, param, HttpAccessApiManagerScript.IndicatorViewType.DEFAULT);

        // APIの結果を待つ
        while (HttpAccessApiManagerScript.instance.AccessCheck() == false)
        {
            // Yielding 0 resumes the coroutine on the next frame, so the check runs once per frame
            // without blocking.
            yield return 0;
        }

        // レスポンスAPIのエラー判定
        var json = HttpAccessApiManagerScript.instance.GetDataToJson();
        // Counts as an error unless the response parsed and contains API_STATE. On error nothing
        // else happens and the window stays hidden.
        var isError = true;
        if (json != null)
        {
            if (json.GetField("API_STATE") != null)
            {
                isError = false;
            }
        }

        if (isError == false)
        {
            CheckMyData(json);
        }
    }

    /// <summary>
    /// アプリのMyDataウィンドウ生成のレスポンスデータを確認
    /// </summary>
    /// <param name="json"> レスポンスデータ</param>
    private void CheckMyData(JSONObject json)
    {
        // アプリのMyDataウィンドウビュー
        if (json.GetField("API_STATE").str == ErrorCode.OK.ToString())
        {
            // The server's API_STATE is compared as text with the enum name
            // ErrorCode.OK.ToString().
            var data = json.GetField("login_password");
            takingOverCode = data.str;
            labelTakingOver.text = data.str;
            windowMyData.SetActive(true);
            SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[11], 1);
        }
    }

    /// <summary>
    /// インリーベル 初回起動時のデフォルトプレゼント「初恋の歌」を含むメールを送信 のAPI要求処理
    /// </summary>
    private IEnumerator APIRequestRewardPresent()
    {
        var url = "regist/set_default_present.php";
        var param = new Hashtable();
        // Always sends the fixed key mail_001.
        param.Add("default_present_key", DEFAULT_PRESENT_KEY);
        HttpAccessApiManagerScript.instance.HttpAccessStart(url, param, HttpAccessApiManagerScript.IndicatorViewType.DEFAULT);

        // APIの結果を待つ
        while (HttpAccessApiManagerScript.instance.AccessCheck() == false)
        {
            yield return 0;
        }

        // レスポンスAPIのエラー判定
        var json = HttpAccessApiManagerScript.instance.GetDataToJson();
        var isError = true;
        // The && stops GetField from being called when json is null.
        if (json != null && json.GetField("API_STATE") != null)
        {
            isError = false;
        }

        if (isError == false)
        {
            CheckResultReviewTask(json);
        }
    }
    /// <summary>
    /// インリーベル 初回起動時のデフォルトプレゼント「初恋の歌」を含むメールを送信 のレスポンスデータを確認
    /// </summary>
    /// <param name="json">JSONデータ</param>
    private void CheckResultReviewTask(JSONObject json)
    {
        // Any state other than OK ends silently, with no mail and no message to the player.
        if (json.GetField("API_STATE").str == ErrorCode.OK.ToString())
        {
            SendMail();
        }
    }
}
