/*
 * Handles invitation-code entry on the title screen. The OK button rejects empty input by swapping
 * to a notice window; otherwise it plays the decide sound and runs InvitationIDSequence. That
 * coroutine posts the code, waits for AccessCheck and, if the response has API_STATE, passes it to
 * OpenCheckRestInputInvitationIDWindow, which shows the success or failure window. Cancel and the
 * success OK both set the invitation tutorial flag and move to the scenario mode scene. The
 * failure OK only closes its window so another code can be entered.
 */
using UnityEngine;
using System.Collections;
using GameManager;

public class Scene_TitleInvitationIDScript : MonoBehaviour
{
    [SerializeField]
    private GameObject invitationIDObject;
    [SerializeField]
    private GameObject inputInvitationIDWindow;
    [SerializeField]
    private GameObject inputInvitationIDResultSuccess;
    [SerializeField]
    private UILabel TitleResultSuccess;
    [SerializeField]
    private UILabel MessageResultSuccess;
    [SerializeField]
    private GameObject inputInvitationIDResultFailed;
    [SerializeField]
    private UILabel TitleResultFailed;
    [SerializeField]
    private UILabel MessageResultFailed;
    [SerializeField]
    private UIInput InputInvitationID;
    [SerializeField]
    private GameObject windowNotInputInviteCode;
    // Use this for initialization
    void Start () {
	
	}

    /// <summary>
    /// チュートリアルシーンへの遷移
    /// </summary>
    void SequenceToTutorialScene()
    {
        // The flag is set before the scene change, so the invitation step is marked done whether a
        // code was accepted or skipped.
        SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.SetTutorialFlg( TutorialFlgType.Invitation );
        SingletonMonoBehaviourScript<GameManager.SceneManagerScript>.instance.ChangeNextScene(
            SceneManagerScript.SceneName.Scene_ScenarioMode.ToString());
    }


    /// <summary>
    /// 招待コード入力情報ウィンドウチェック
    /// </summary>
    /// <param name="json"></param>
    void OpenCheckRestInputInvitationIDWindow(JSONObject json)
    {
        // Only an OK API_STATE opens a result window; any other state shows nothing.
        if (json.GetField("API_STATE").str == GameManager.ErrorCode.OK.ToString())
        {
            // タイトルとメッセージがあれば成功ウィンドウを表示
            JSONObject titleField = json.GetField("title");
            JSONObject msgField = json.GetField("msg");
            // Success needs both title and msg. If either is missing, the failure window shows
            // whichever field exists and an empty string for the other.
            if (titleField != null && msgField != null)
            {
                Utage.SoundManager.GetInstance().PlaySE(
    GameManager.defineManagerScript.SEResourcePath[(int)defineManagerScript.SEResource.XXX汎用エラー音], 1);

                this.inputInvitationIDResultSuccess.SetActive(true);
                this.inputInvitationIDResultFailed.SetActive(false);

                this.TitleResultSuccess.text = titleField.str;
                this.MessageResultSuccess.text = msgField.str;
            }
            else
            {
                Utage.SoundManager.GetInstance().PlaySE(
    GameManager.defineManagerScript.SEResourcePath[(int)defineManagerScript.SEResource.XXX汎用エラー音], 1);

                this.inputInvitationIDResultSuccess.SetActive(false);
                this.inputInvitationIDResultFailed.SetActive(true);

                this.TitleResultFailed.text = titleField != null ? titleField.str : string.Empty;
                this.MessageResultFailed.text = msgField != null ? msgField.str : string.Empty;
            }
        }
    }

    /// <summary>
    /// inputInvitationIDWindowのOkボタン
    /// </summary>
    public void OnPressOkinputInvitationIDWindow()
    {
        // Null or empty input never reaches the server.
        if (this.InputInvitationID.value != null &&
            this.InputInvitationID.value != string.Empty &&
            this.InputInvitationID.value.Length > 0)
        {
            Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[(int)defineManagerScript.SEResource.XXX決定音], 1);
            StartCoroutine(InvitationIDSequence());
        }
        else
        {
            // Swaps the input window for the notice window; OnClickButtonNotInputInviteCode swaps
            // them back.
            this.inputInvitationIDWindow.SetActive(false);
            this.windowNotInputInviteCode.SetActive( true );
            Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[(int)defineManagerScript.SEResource.XXX汎用エラー音], 1);
        }
    }

    public void OnClickButtonNotInputInviteCode()
    {
        this.inputInvitationIDWindow.SetActive(true);
        this.windowNotInputInviteCode.SetActive(false);
        Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[(int)defineManagerScript.SEResource.XXX汎用エラー音], 1);
    }

    /// <summary>
    /// inputInvitationIDWindowのCancelボタン
    /// </summary>
    public void OnPressCancelinputInvitationIDWindow()
    {
        SequenceToTutorialScene();
        Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[(int)defineManagerScript.SEResource.XXXキャンセル音], 1);
    }

    /// <summary>
    /// inputInvitationIDResultSuccessのOkボタン
    /// </summary>
    public void OnPressOkinputInvitationIDResultSuccess()
    {
        SequenceToTutorialScene();

        Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[(int)defineManagerScript.SEResource.XXX決定音], 1);
    }

    /// <summary>
    /// inputInvitationIDResultFailedのOkボタン
    /// </summary>
    public void OnPressOkinputInvitationIDResultFailed()
    {
        // Only the failure window is hidden, so whatever windows were open beneath it stay as they
        // were for another attempt.
        this.inputInvitationIDResultFailed.SetActive(false);
        Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[(int)defineManagerScript.SEResource.XXX汎用キャンセル音], 1);
    }

    /// <summary>
    /// 招待コードのシーケンス
    /// </summary>
    /// <returns></returns>
    private IEnumerator InvitationIDSequence()
    {
        System.Collections.Hashtable param = new System.Collections.Hashtable();
        string url ="regist/set_invitecode.php";

        // The raw input value is sent as invite_code.
        param.Add("invite_code", this.InputInvitationID.value);
        SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.HttpAccessStart(
            url, param, GameManager.HttpAccessApiManagerScript.IndicatorViewType.DEFAULT);
        while (SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.AccessCheck() == false)
        {
            yield return 0;
        }
        JSONObject json = SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.GetDataToJson();

        // With no response or no API_STATE, no result window opens.
        bool isError = true;
        if (json != null &&
            json.GetField("API_STATE") != null)
        {
            isError = false;
        }

        if (isError == false)
        {
            this.OpenCheckRestInputInvitationIDWindow(json);
        }
    }
}
