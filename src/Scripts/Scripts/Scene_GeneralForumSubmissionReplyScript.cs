/*
 * Runs the dialog for replying to one forum post. OpenWindowInputSubmissionReply stores the target
 * post and its thread Id, shows a '>>No' header and clears the input. The send button validates
 * the text and the thread's post count, then APIRequestSubmmisionReply posts the header plus the
 * typed text to that thread. When the response's API_STATE equals the name of ErrorCode.OK, the
 * input window closes and a success window opens; its OK button asks another component on this
 * GameObject to reopen the thread detail view. The post count comes from a
 * Scene_GeralForumAllBbsThreadDetailScript fetched from the same GameObject in Start.
 */
using System.Collections;
using UnityEngine;
using GameManager;
using System.Collections.Generic;

/// <summary>
/// 全スレッド(詳細)画面のレス返信画面スクリプト
/// </summary>
public class Scene_GeneralForumSubmissionReplyScript : MonoBehaviour
{
	/// <summary>
	/// For target post number 12 this yields '&gt;&gt;12' followed by a newline. The same text
	/// heads the label and is prefixed to the message that is sent.
	/// </summary>
	private const string DEFAULT_FORMAT_SUBMITTION_REPLY_HEADER = ">>{0}\n";
	private const string DEFAULT_FORMAT_SUBMITTION_REPLY = "";
	
	private const string ERROR_MESSAGE_NOT_INPUT_SUBMISSION = "「返信内容」が未入力です!\n「返信内容」を入力してください。\n";
	/// <summary>
	/// Both error texts are appended with +=, so an empty input in a full thread shows the two
	/// messages together.
	/// </summary>
	private const string ERROR_MESSAGE_COUNT_OVEER_SUBMISSION = "このスレッドは最大投稿件数\n(1000件)に達している為、投稿できません。";

	private const string RESULT_MESSAGE_SUBMISSION_REPLY = "返信に成功しました!";

	/// <summary>
	/// 返信画面
	/// </summary>
	[SerializeField] GameObject windowSubmissionReply;
	
	/// <summary>
	/// 未入力エラー画面
	/// </summary>
	[SerializeField] GameObject windowNotSubmission;
	
	/// <summary>
	/// 返信結果画面
	/// </summary>
	[SerializeField] GameObject windowResultSubmissionReply;
	
	/// <summary>
	/// 送信ヘッダ文
	/// </summary>
	[SerializeField] UILabel uiLabelSubmissionReplyHeader;
	
	/// <summary>
	/// 送信内容
	/// </summary>
	[SerializeField] UIInput uiInputSubmissionReply;
	
	/// <summary>
	/// 未入力文言
	/// </summary>
	[SerializeField] UILabel uiLabelNotSubmission;
	
	/// <summary>
	/// 返信結果文言
	/// </summary>
	[SerializeField] UILabel uiLabelResultMessageSubmissionReply;

	/// <summary>
	/// 全スレッド詳細表示スクリプト
	/// </summary>
	private Scene_GeralForumAllBbsThreadDetailScript scene_GeralForumAllBbsThreadDetailScript;
	
	/// <summary>
	/// 返信結果ウィンドウ表示中か
	/// </summary>
	bool isResultSubmission;
	
	/// <summary>
	/// 入力ウィンドウ表示中か
	/// </summary>
	bool isInputSubmission;

	/// <summary>
	/// 対象スレッドID
	/// </summary>
	string taskThreadId;

	/// <summary>
	/// 対象投稿内容
	/// </summary>
	SubmissionDetailInfoScript taskTargetSubmissionDetailInfo;

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start()
	{
		// If the GameObject has no such component, this stays null and ValidationSubmission throws
		// when it reads AllSubmitCount.
		scene_GeralForumAllBbsThreadDetailScript = gameObject.GetComponent<Scene_GeralForumAllBbsThreadDetailScript>();
	}
	
	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update()
	{
		
	}

	/// <summary>
	/// 入力内容状態確認
	/// </summary>
	/// <returns><c>true</c>, if submission was validationed, <c>false</c> otherwise.</returns>
	private bool ValidationSubmission()
	{
		bool isSubmit = true;
		
		// Cleared first because both checks append to it; without this, messages from an earlier
		// failed attempt would pile up.
		uiLabelNotSubmission.text = string.Empty;
		
		//入力確認
		if (uiInputSubmissionReply.value != null && uiInputSubmissionReply.value != string.Empty
		    && uiInputSubmissionReply.value.Length > 0)
		{
		}
		else
		{
			// Only null or empty input fails; text made only of spaces passes.
			isSubmit = false;
			uiLabelNotSubmission.text += ERROR_MESSAGE_NOT_INPUT_SUBMISSION;
		}
		// A count of 999 still allows a reply, while 1000 or more blocks it, matching the limit
		// named in the error message.
		if (scene_GeralForumAllBbsThreadDetailScript.AllSubmitCount >= 1000)
		{
			isSubmit = false;
			uiLabelNotSubmission.text += ERROR_MESSAGE_COUNT_OVEER_SUBMISSION;
		}
		
		return isSubmit;
	}

	/// <summary>
	/// 投稿、返信、絵、スレ作成時_入力無しエラーOKボタンタップ
	/// </summary>
	public void OnClickNotSubmissionOk()
	{
		windowNotSubmission.SetActive(false);
		
		Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[12], 1);
	}
	
	/// <summary>
	/// 入力エラーウィンドウ表示
	/// </summary>
	public void OpenWindowNotSubmission()
	{
		windowNotSubmission.SetActive(true);

		Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[11], 1);
	}

	/// <summary>
	/// 返信入力内容入力エラー表示OKボタンタップ
	/// </summary>
	public void OnClickButtonNotSubmissionReplyOk()
	{
		windowNotSubmission.SetActive(false);
		
		Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[12], 1);
	}

	/// <summary>
	/// レス返信ボタンタップ
	/// </summary>
	public void OnClickButtonSubmissionReply()
	{
		// On failure, the error window shows whatever text ValidationSubmission wrote into
		// uiLabelNotSubmission.
		if (ValidationSubmission())
        {
            StartCoroutine(APIRequestSubmmisionReply());
		}
		else
		{
			OpenWindowNotSubmission();
		}
	}

	/// <summary>
	/// 返信キャンセルボタンタップ
	/// </summary>
	public void OnClickButtonCancel()
	{
		windowSubmissionReply.SetActive(false);

		Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[12], 1);
	}

	/// <summary>
	/// スタンプボタンタップ
	/// </summary>
	public void OnClickStamp()
	{
		// The reply window is hidden before the stamp window is requested, and it is not reopened
		// here.
		windowSubmissionReply.SetActive(false);
		
		//スタンプボタンタップ
		gameObject.SendMessage("OpenWindowStamp");
	}

	/// <summary>
	/// NGワードが使用されていた場合
	/// </summary>
	/// <param name="ngWord">Ng word.</param>
	public void OpenNgWordWindow(string ngWord)
	{
		Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[11], 1);
	}

	/// <summary>
	/// NGワードウィンドウOKタップ
	/// </summary>
	public void OnClickButtonNgWordOk()
	{
		Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[12], 1);
	}

	/// <summary>
	/// 入力開始
	/// </summary>
	public void OnClickInputSubmission()
	{
		// isInputSubmission is raised each time the window opens, so only the first tap into the
		// field after opening clears it; later taps keep the text.
		if (isInputSubmission)
		{
			uiInputSubmissionReply.value = string.Empty;
			isInputSubmission = false;
		}
	}

	/// <summary>
	/// 返信入力ウィンドウ表示
	/// </summary>
	public void OpenWindowInputSubmissionReply(SubmissionDetailInfoScript submissionDetailInfo)
	{
		//入力値クリアするタイミング入れる
		isInputSubmission = true;

		//対象内容を保持
		taskTargetSubmissionDetailInfo = submissionDetailInfo;
		// The reply is sent to the thread of the target post, which OpenWindowInputSubmissionReply
		// stores here.
		taskThreadId = submissionDetailInfo.ThreadId;
		//表示
		windowSubmissionReply.SetActive(true);
		
		// 返信結果フラグ下げ
		isResultSubmission = false;
		
		// 対象投稿ナンバー付加
		uiLabelSubmissionReplyHeader.text = string.Format(DEFAULT_FORMAT_SUBMITTION_REPLY_HEADER, submissionDetailInfo.No);
		// クリア
		uiInputSubmissionReply.value = string.Empty;
		
		// スレ一覧用のSE_OPEN再生
		Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[11], 1);
	}
	
	/// <summary>
	/// 返信結果ウィンドウ表示
	/// </summary>
	public void OpenWindowResultSubmission()
	{
		windowResultSubmissionReply.SetActive(true);
		
		isResultSubmission = true;
		
		uiLabelResultMessageSubmissionReply.text = RESULT_MESSAGE_SUBMISSION_REPLY;
		
		Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[11], 1);
	}

	/// <summary>
	/// 返信結果ウィンドウOKボタンタップ
	/// </summary>
	public void OnClickButtonResultSubmissionOk()
	{
		windowResultSubmissionReply.SetActive(false);
		
		windowSubmissionReply.SetActive(false);
		
		// Hides both windows, then asks the receiving component to reopen the thread detail view.
		gameObject.SendMessage("OpenWindowAllBbsThreadDetailKeep");
	}
	
	/// <summary>
	/// データベースに保存できたかチェック
	/// </summary>
	/// <param name="json">Json.</param>
	void CheckResultSubmissionState(JSONObject json)
	{
		// The caller has already checked that API_STATE exists; any state other than the OK name
		// leaves the input window open.
		string apiState = json.GetField("API_STATE").str;
		string stateNameOK = ErrorCode.OK.ToString();
		if (apiState == stateNameOK)
		{
			windowSubmissionReply.SetActive(false);
			
			OpenWindowResultSubmission();
		}
	}
	
	/// <summary>
	/// 各スレッド用の通信
	/// </summary>
	/// <returns>The get top info.</returns>
	IEnumerator APIRequestSubmmisionReply()
	{
		string url = "bbs/set_res.php";

		Hashtable param = new Hashtable();
		param.Add("thread_id", taskThreadId);

		//対象投稿
		string strSubmissionReplyMsg = string.Format(DEFAULT_FORMAT_SUBMITTION_REPLY_HEADER, taskTargetSubmissionDetailInfo.No) + uiInputSubmissionReply.value;
		// With post number 12 and the typed text 'thanks', res_msg is '>>12', a newline, then
		// 'thanks'.
		param.Add("res_msg", strSubmissionReplyMsg);

		// API通信を開始する
		SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.HttpAccessStart(url, param, HttpAccessApiManagerScript.IndicatorViewType.DEFAULT);
		while (!SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.AccessCheck())
		{
			yield return 0;
		}
		
		JSONObject json = SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.GetDataToJson();
		
		// JSON解析　エラーチェック
		// APIへの接続に失敗したか 
		bool isError = true;
		
		// レスポンスは正常か 
		if (json != null && json.GetField("API_STATE") != null)
		{
			// Without a response or without API_STATE nothing more happens: the input window stays
			// open and no error window is shown.
			isError = false;
		}
		
		//サーバーにデータが保存できたかチェック
		if (!isError)
		{
			CheckResultSubmissionState(json);
		}
	}
}
