/*
 * Runs the dialog for writing a new post to a thread. OpenWindowInputSubmission stores the thread
 * Id and clears the input. The send button validates the text and the thread's post count, then
 * APIRequestSubmmision posts the raw text to the same endpoint the reply dialog uses. A response
 * whose API_STATE equals the name of ErrorCode.OK closes the input window and shows a success
 * window, which sets isResultSubmission. EndWindowScrollTask reads that flag, so closing the
 * success window asks another component on this GameObject to reload the thread detail view;
 * cancelling also sends EnableWindowPopUpMenu.
 */
using System.Collections;
using UnityEngine;
using GameManager;
using System.Collections.Generic;

/// <summary>
/// 全スレッド(詳細)画面の投稿画面スクリプト
/// </summary>
public class Scene_GeneralForumSubmissionScript : MonoBehaviour
{
    /// <summary>
    /// 画面表示タイプ
    /// </summary>
    private enum TweenPosWindowKind
    {
        Open, // 表示
        Close  // 非表示
    };

	private const string DEFAULT_FORMAT_SUBMITTION = "";
	private const string ERROR_MESSAGE_NOT_INPUT_SUBMISSION = "「投稿内容」が未入力です!\n「投稿内容」を入力してください。\n";
	/// <summary>
	/// This text is appended after the empty-input text when both checks fail; 1000 matches the
	/// count checked in ValidationSubmission.
	/// </summary>
	private const string ERROR_MESSAGE_COUNT_OVEER_SUBMISSION = "このスレッドは最大投稿件数\n(1000件)に達している為、投稿できません。";

	private const string RESULT_MESSAGE_SUBMISSION = "投稿に成功しました!";

	/// <summary>
	/// 投稿画面
	/// </summary>
	[SerializeField] GameObject windowSubmission;
	
	/// <summary>
	/// 未入力エラー画面
	/// </summary>
	[SerializeField] GameObject windowNotSubmission;

	/// <summary>
	/// 投稿結果画面
	/// </summary>
	[SerializeField] GameObject windowResultSubmission;
	
	/// <summary>
	/// 送信内容
	/// </summary>
	[SerializeField] UIInput uiInputSubmission;
	
	/// <summary>
	/// 未入力文言
	/// </summary>
	[SerializeField] UILabel uiLabelNotSubmission;
	
	/// <summary>
	/// 投稿結果文言
	/// </summary>
	[SerializeField] UILabel uiLabelResultMessageSubmission;

	/// <summary>
	/// 全スレッド詳細表示スクリプト
	/// </summary>
	private Scene_GeralForumAllBbsThreadDetailScript scene_GeralForumAllBbsThreadDetailScript;

    /// <summary>
    /// 投稿結果を表示中か
    /// </summary>
    bool isResultSubmission;

    /// <summary>
    /// 表示中の画面
    /// </summary>
    Scene_GeneralForumSubmissionScript.TweenPosWindowKind tweenPosWindowKind;

	/// <summary>
	/// 入力ウィンドウ表示中か
	/// </summary>
	bool isInputSubmission;

	/// <summary>
	/// 対象スレッドID
	/// </summary>
	string taskThreadId;

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start()
	{
		// If the GameObject has no such component, ValidationSubmission throws when it reads
		// AllSubmitCount.
		scene_GeralForumAllBbsThreadDetailScript = gameObject.GetComponent<Scene_GeralForumAllBbsThreadDetailScript>();
	}
	
	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update()
	{
		
	}

	/// <summary>
	/// ウィンドウ表示開始
	/// </summary>
	public void StartWindowScrollTask()
	{

	}

	/// <summary>
	/// ウィンドウ表示終了
	/// </summary>
	public void EndWindowScrollTask()
	{
		//投稿結果が表示されていた場合、一覧画面に戻る
		if (isResultSubmission)
		{
			// Only reached while isResultSubmission is true; OpenWindowResultSubmission sets that
			// flag and OpenWindowInputSubmission clears it.
			gameObject.SendMessage("OpenWindowAllBbsThreadDetailReset");
		}
	}

	/// <summary>
	/// 入力内容状態確認
	/// </summary>
	/// <returns><c>true</c>, if submission was validationed, <c>false</c> otherwise.</returns>
	private bool ValidationSubmission()
	{
		bool isSubmit = true;
		
		// Cleared first because both checks append to it.
		uiLabelNotSubmission.text = string.Empty;
		
		//入力確認
		if (uiInputSubmission.value != null && uiInputSubmission.value != string.Empty
		    && uiInputSubmission.value.Length > 0)
		{
		}
		else
		{
			isSubmit = false;
			uiLabelNotSubmission.text += ERROR_MESSAGE_NOT_INPUT_SUBMISSION;
		}
		// 999 posts still pass; 1000 or more blocks the post whatever the input.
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
	/// 送信入力内容入力エラー表示OKボタンタップ
	/// </summary>
	public void OnClickButtonNotSubmissionOk()
	{
		windowNotSubmission.SetActive(false);
		
		Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[12], 1);
	}

	/// <summary>
	/// 投稿送信ボタンタップ
	/// </summary>
	public void OnClickButtonSubmission()
	{
		if (ValidationSubmission())
        {
			//NGワードチェックは行わない
            StartCoroutine(APIRequestSubmmision());
		}
		else
		{
			OpenWindowNotSubmission();
		}
	}

	/// <summary>
	/// 投稿キャンセルボタンタップ
	/// </summary>
	public void OnClickButtonCancel()
	{
		windowSubmission.SetActive(false);
		
		// Opening the window clears isResultSubmission, so a cancel after opening does not send
		// the reload message here.
		EndWindowScrollTask();

		//投稿ボタンを有効化
		gameObject.SendMessage("EnableWindowPopUpMenu");
		
		Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[12], 1);
	}

	//-----------------------------------------------
	// スタンプ機能
	//-----------------------------------------------

	/// <summary>
	/// スタンプボタンタップ
	/// </summary>
	public void OnClickStamp()
	{
		// The input window is hidden before the stamp window is requested, and it is not reopened
		// here.
		windowSubmission.SetActive(false);
		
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
		// Only the first tap into the field after the window opens clears it, because opening
		// raises isInputSubmission and this resets it.
		if (isInputSubmission)
		{
			uiInputSubmission.value = string.Empty;
			isInputSubmission = false;
		}
	}
	
	/// <summary>
	/// 送信入力ウィンドウ表示
	/// </summary>
	public void OpenWindowInputSubmission(string threadId)
	{
		//入力値クリアするタイミング入れる
		isInputSubmission = true;
		
		// Kept for APIRequestSubmmision, which sends it as thread_id, so it must be set before the
		// send button is used.
		taskThreadId = threadId;
		//表示
		windowSubmission.SetActive(true);
		
		// 投稿結果フラグ下げ
		isResultSubmission = false;
		
		// クリア
		uiInputSubmission.value = string.Empty;
		
		// 送信ウィンドウ表示
		windowSubmission.SetActive(true);
		
		// スレ一覧ウィンドウオープンSE再生
		Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[11], 1);
	}

	/// <summary>
	/// 投稿結果ウィンドウ表示
	/// </summary>
	public void OpenWindowResultSubmission()
	{
		windowResultSubmission.SetActive(true);
		
		// This flag makes EndWindowScrollTask send the reload message once the result window is
		// closed.
		isResultSubmission = true;
		
		uiLabelResultMessageSubmission.text = RESULT_MESSAGE_SUBMISSION;
		
		Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[11], 1);
	}

	/// <summary>
	/// 投稿結果ウィンドウOKボタンタップ
	/// </summary>
	public void OnClickButtonResultSubmissionOk()
	{
		windowResultSubmission.SetActive(false);
		
		windowSubmission.SetActive(false);

		// isResultSubmission is already true at this point, so this call sends the reload message.
		EndWindowScrollTask();

	}
	
	/// <summary>
	/// データベースに保存できたかチェック
	/// </summary>
	/// <param name="json">Json.</param>
	void CheckResultSubmissionState(JSONObject json)
	{
		string apiState = json.GetField("API_STATE").str;
		string stateNameOK = ErrorCode.OK.ToString();
		if (apiState == stateNameOK)
		{
			windowSubmission.SetActive(false);
			
			OpenWindowResultSubmission();
		}
	}
	
	/// <summary>
	/// 各スレッド用の通信
	/// </summary>
	/// <returns>The get top info.</returns>
	IEnumerator APIRequestSubmmision()
	{
		string url = "bbs/set_res.php";

		Hashtable param = new Hashtable();
		param.Add("thread_id", taskThreadId);
		// Unlike the reply dialog, the text is sent unchanged, with no '>>' header.
		param.Add("res_msg", uiInputSubmission.value);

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
			// A missing response or a missing API_STATE leaves the input window open with no
			// message shown.
			isError = false;
		}
		
		//サーバーにデータが保存できたかチェック
		if (!isError)
		{
			CheckResultSubmissionState(json);
		}
	}
}
