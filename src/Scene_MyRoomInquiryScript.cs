/*
 * Runs the my-room inquiry flow. A select window leads to a help question list shown in a web
 * view, then to an input window where the agreement toggle must be checked before anything is
 * sent. The global InquiryMode picks the route: mail mode builds a subject and body from player
 * parameters and hands them to SNSManagerScript.PostMail, while form mode loads an inquiry page in
 * the web view instead. APIRequestMainInfo refreshes player data and the invite code from the
 * server, and the bug-report path waits for it before opening the help page. Windows are swapped
 * by toggling GameObjects, and closing the windows that host the web view also closes it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameManager;
using Utage;

public class Scene_MyRoomInquiryScript : MonoBehaviour
{
	#region enums
	
	/// <summary>
	/// Picks which contents section SendMail puts between the shared header and footer.
	/// OnClickImpressions or OnClickBugReport sets it; until then it holds its default, IMPRESSION.
	/// </summary>
	private enum RequestMailKind
	{
		IMPRESSION,
		BUG_REPORT,
	}
	
	#endregion enums
	

	
	
	#region constant

	/// <summary>
	/// Rectangle passed to OpenWebView for the help page. The inquiry form page in
	/// CoWaitOpenInquiryForm uses its own literal rectangle instead.
	/// </summary>
	private const int WEB_VIEW_POS_X = 0;
	private const int WEB_VIEW_POS_Y = 20;
	private const int WEB_VIEW_WIDTH = 1020;
	private const int WEB_VIEW_HEIGHT = 410;
	
	#region mail_body

	/// <summary>
	/// {0} is SCENE_TITLE_NAME when titleFlag is set and empty otherwise; {1} is the invite code or
	/// MAIL_BODY_TEMPLATE_EMPTY_ID. For example, with titleFlag off and invite code ABC12, the
	/// subject becomes 【初歌】お問い合わせ 【ABC12】.
	/// </summary>
	private const string MAIL_TITLE_TEMPLATE = "【初歌】お問い合わせ {0}【{1}】";
	private const string SCENE_TITLE_NAME = "(タイトル)";

	/// <summary>
	/// Placeholder numbers run across the joined template: the header owns {0} (handle name) and
	/// the footer owns {1} to {6}. SendMail passes seven arguments in that order; passing fewer
	/// would make string.Format throw FormatException.
	/// </summary>
	private const string MAIL_BODY_TEMPLATE_COMMON_HEADER = "" +
		"■ユーザー名\n" +
		 "    {0}\n";

	/// <summary>
	/// {1} is AppStoreVersion, {2} DLVersion, {3} DeviceModelName, {4} OSName, {5} the invite code
	/// or the empty-ID text, and {6} SCENE_TITLE_NAME or empty.
	/// </summary>
	private const string MAIL_BODY_TEMPLATE_COMMON_FOOTER = "" +
		"------------------------------------------------------\n" +
		"\n" +
		"\n" +
		"------------------------------------------------------\n" +
		"■Ver：{1} - {2}\n" +
		"■機種：{3}\n" +
		"■OS：{4}\n" +
		"■コード：{5}\n" +
		"{6}\n" +
		"============================";

	private const string MAIL_BODY_TEMPLATE_COMMON_FOOTER_TITLE = "" +
		"------------------------------------------------------\n" +
		"\n" +
		"\n" +
		"------------------------------------------------------\n" +
		"■機種：{1}\n" +
		"■OS：{2}\n" +
		"■コード：{3}\n" +
		"{4}\n" +
		"============================";
	
	private const string MAIL_BODY_TEMPLATE_IMPRESSION = "" +
		"■お問い合わせ内容\n";
	private const string MAIL_BODY_TEMPLATE_BUG_REPORT = "" +
		"■お問い合わせ内容\n";
	/// <summary>
	/// Fallbacks: the first replaces a null or empty HandleName, and the second replaces the invite
	/// code whenever UserId is "0".
	/// </summary>
	private const string MAIL_BODY_TEMPLATE_NOT_SETTING_HANDLE_NAME = "未設定";
	private const string MAIL_BODY_TEMPLATE_EMPTY_ID = "未登録";
		
	#endregion mail_body
	
	#region error_message
	
	private const string ERROR_MESSAGE_NOT_INPUT_NAME = "「お名前」が入力されておりません";
	private const string ERROR_MESSAGE_NOT_INPUT_INQUIRY = "「お問い合わせ」が入力されておりません";
	/// <summary>
	/// The bracketed tags are NGUI colour markup, so UILabel colours only the wrapped phrase.
	/// </summary>
	private const string ERROR_MESSAGE_NOT_CHECK_AGREEMENT = "[ff0000]「個人情報保護方針同意」[-]のチェックがされておりません。";
	
	#endregion error_message
	
	/// <summary>
	/// Appended to InquiryPath in CoWaitOpenInquiryForm. {0} receives the URL-escaped handle name
	/// and {1} the device model name.
	/// </summary>
	private const string URL_SUFFIX_PARAMS = "?player_name={0}&device={1}";
	
	#endregion constant
	
	

	#region serialize

	[SerializeField]
	private string mailAdress;
	[SerializeField]
	private GameObject windowSelectInquiry;
	[SerializeField]
	private GameObject windowCheckPrevInquiry;
	[SerializeField]
	private GameObject windowQuestionList;
	[SerializeField]
	private GameObject windowInputInquiry;
	[SerializeField]
	private GameObject windowNotToggleCheckAgreement;
	
	[SerializeField]
	private GameObject WindowInputform;
	
	[SerializeField]
	private UIToggle uiToggleAgreement;
	[SerializeField]
	private UIInput uiInputName;
	[SerializeField]
	private UIInput uiInputInquiry;
	[SerializeField]
	private UILabel uiLabelResultInquiry;
	
	#endregion serialize
	
	
	
	#region privates
	
	private RequestMailKind requestMailKind;
	
	private string mailSubject;
	/// <summary>
	/// Filled by SetMailInfo only when the server reports OK. SendMail replaces it with
	/// MAIL_BODY_TEMPLATE_EMPTY_ID when UserId is "0", and the change stays in the field.
	/// </summary>
	private string inviteCode;
	/// <summary>
	/// Set only in CoWaitOpenBugReport when the current scene is the title scene. SendMail uses it
	/// to add SCENE_TITLE_NAME to the subject and footer.
	/// </summary>
	private bool titleFlag;

	/// <summary>
	/// Mail mode shows uiButton_MailSend; form mode hides it and shows uiButton_FormMove (see
	/// OnClickInputInquiry).
	/// </summary>
	[SerializeField]
	
	private GameObject uiButton_MailSend;
	[SerializeField]
	
	private GameObject uiButton_FormMove;

	#endregion privates
	
	/// <summary>
	/// Shows the select window and starts the server refresh without waiting for it, so later steps
	/// may run before the response arrives.
	/// </summary>
	public void OpenWindowInquiryWIndow ()
	{
		windowSelectInquiry.SetActive (true);
		StartCoroutine (APIRequestMainInfo ());

		//SE
		SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[(int)defineManagerScript.GameSEKind.ENTER_NAVI], 1);
	}
	
	
	public void OnClickInquiryWarning ()
	{
		windowSelectInquiry.SetActive (false);
		windowCheckPrevInquiry.SetActive (true);
		StartCoroutine (CoWaitOpenInquiry ());
		 
	}

	public void OnClickImpressions ()
	{
		requestMailKind = RequestMailKind.IMPRESSION;
		windowSelectInquiry.SetActive (false);
		windowQuestionList.SetActive (true);
		StartCoroutine (CoWaitOpenInquiry ());
	}
	
	
	/// <summary>
	/// Unlike the impressions path, this goes through CoWaitOpenBugReport, which records whether
	/// the inquiry started from the title scene and refreshes server data first.
	/// </summary>
	public void OnClickBugReport ()
	{
		requestMailKind = RequestMailKind.BUG_REPORT;
		windowSelectInquiry.SetActive (false);
		windowQuestionList.SetActive (true);
		StartCoroutine (CoWaitOpenBugReport ());

	}
	
	
	/// <summary>
	/// Waits about one frame's duration, then opens the help page. UserId and UniqueId are read
	/// after the wait, so they include any update made in the meantime.
	/// </summary>
	private IEnumerator CoWaitOpenInquiry ()
	{
		yield return new WaitForSeconds (Time.deltaTime);

		string Userid;
		string	UniqueId;
		
		Userid = SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.UserId;
		UniqueId = SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.UniqueId;
		
		SingletonMonoBehaviourScript<WebViewManagerScript>.instance.OpenWebView (defineManagerScript.HelpURLPath,
			WEB_VIEW_POS_X, WEB_VIEW_POS_Y, WEB_VIEW_WIDTH, WEB_VIEW_HEIGHT, Userid, UniqueId, ((int)Define.CV.HELP).ToString());
		
		//SE
		SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[(int)GameManager.defineManagerScript.GameSEKind.ENTER_NAVI], 1);
	}
	
	
	private IEnumerator CoWaitOpenBugReport ()
	{
		if (SingletonMonoBehaviourScript<SceneManagerScript>.instance.NowScene == SceneManagerScript.SceneName.Scene_Title.ToString()) {
			titleFlag = true;
		}
		
		string Userid = string.Empty;
		string	UniqueId = string.Empty;
		
		// With UserId "0", no request is made and "0" is passed on as is. Otherwise the coroutine
		// waits for APIRequestMainInfo to finish, so UserId and inviteCode reflect the response
		// before the page opens.
		if (SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.UserId == "0") {
			Userid = SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.UserId;
		} 
		else {
			yield return StartCoroutine(APIRequestMainInfo());
			yield return new WaitForSeconds (Time.deltaTime);	
			Userid = SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.UserId;
		}
		
		UniqueId = SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.UniqueId;
		
		//SE
		SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[(int)GameManager.defineManagerScript.GameSEKind.ENTER_NAVI], 1);
		
		SingletonMonoBehaviourScript<WebViewManagerScript>.instance.OpenWebView (defineManagerScript.HelpURLPath,
			WEB_VIEW_POS_X, WEB_VIEW_POS_Y, WEB_VIEW_WIDTH, WEB_VIEW_HEIGHT, Userid, UniqueId, ((int)Define.CV.HELP).ToString());
	}

	
	/// <summary>
	/// The InquiryMode branch sets which submit button is visible; any other mode value leaves both
	/// buttons as they were. The text and toggle are reset, so every visit starts empty and
	/// unchecked, and ValidationSendInquiry then requires the user to check the toggle.
	/// </summary>
	public void OnClickInputInquiry ()
	{
		if (SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.InquiryMode == GameManager.defineManagerScript.INPUIRY_MODE_MAIL)
		{
			uiButton_MailSend.SetActive (true);
		}
		else if (SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.InquiryMode == GameManager.defineManagerScript.INPUIRY_MODE_FORM)
		{
			uiButton_MailSend.SetActive (false);
			uiButton_FormMove.SetActive (true);
		}
		
		windowInputInquiry.SetActive (true);
		windowQuestionList.SetActive (false);
		uiInputInquiry.value = string.Empty;
		uiToggleAgreement.value = false;
		SingletonMonoBehaviourScript<WebViewManagerScript>.instance.CloseWebView ();
		
		//SE
		SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[(int)GameManager.defineManagerScript.GameSEKind.ENTER_NAVI], 1);
	}
	
	
	/// <summary>
	/// Same reset as OnClickInputInquiry, but entered from the form window. Button visibility is
	/// not touched here.
	/// </summary>
	public void OnClickInputInquiryForm ()
	{
		windowInputInquiry.SetActive (true);
		WindowInputform.SetActive (false);
		uiInputInquiry.value = string.Empty;
		uiToggleAgreement.value = false;
		SingletonMonoBehaviourScript<WebViewManagerScript>.instance.CloseWebView ();
		
		//SE
		SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[(int)GameManager.defineManagerScript.GameSEKind.ENTER_NAVI], 1);
	}
	
	
	private IEnumerator CoWaitOpenInquiryForm ()
	{
		yield return new WaitForSeconds (Time.deltaTime);
		string Userid;
		string	UniqueId;
		string connectUrl = null;
		
		Userid = SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.UserId;
		UniqueId = SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.UniqueId;
		if (Userid == "0") {
			Userid = "unknown";
		}
		
		string name = SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.HandleName;
		if (name == null) {
			name = "no_name";
		} else if (name.Length == 0) {
			name = "no_name";
		}

		string Escape = WWW.EscapeURL(name);
		connectUrl = string.Format (
			defineManagerScript.InquiryPath + URL_SUFFIX_PARAMS,
			Escape,
			SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.DeviceModelName);

		// The form page uses a larger rectangle than the help page, placed 20 above the origin
		// rather than 20 below.
		SingletonMonoBehaviourScript<WebViewManagerScript>.instance.OpenWebView (connectUrl,
			0, -20, 1015, 480, Userid, UniqueId, ((int)Define.CV.HELP).ToString());

		//SE
		SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[(int)GameManager.defineManagerScript.GameSEKind.ENTER_NAVI], 1);
	}

	/// <summary>
	/// Returns from the agreement warning to the input window; the typed text and toggle keep their
	/// state because neither is reset here.
	/// </summary>
	public void OnClickNotToggleCheckAgreementOk ()
	{
		windowInputInquiry.SetActive (true);
		windowNotToggleCheckAgreement.SetActive (false);
		
		//SE
		SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[(int)GameManager.defineManagerScript.GameSEKind.ENTER_NAVI], 1);
	}
	
	
	public void OnClickWindowCloseSelectInquiry ()
	{
		windowSelectInquiry.SetActive (false);
		
		//SE
		SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[(int)GameManager.defineManagerScript.GameSEKind.CANCEL], 1);
		
		// SendMessage reaches every MonoBehaviour on this GameObject; with the default options,
		// Unity logs an error if none has EnableOtherMenuWindow.
		gameObject.SendMessage("EnableOtherMenuWindow");
	}
	
	
	public void OnClickWindowCloseCheckPrevInquiry ()
	{
		windowSelectInquiry.SetActive (true);
		windowCheckPrevInquiry.SetActive (false);
		SingletonMonoBehaviourScript<WebViewManagerScript>.instance.CloseWebView ();
		
		//SE
		SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[(int)GameManager.defineManagerScript.GameSEKind.CANCEL], 1);
	}
	
	
	public void OnClickWindowCloseQuestionList ()
	{
		windowQuestionList.SetActive (false);
		SingletonMonoBehaviourScript<WebViewManagerScript>.instance.CloseWebView ();
		
		//SE
		SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[(int)GameManager.defineManagerScript.GameSEKind.CANCEL], 1);
	}
	
	
	/// <summary>
	/// Going back to the question list reopens the help page, because OnClickInputInquiry closed
	/// the web view on the way in.
	/// </summary>
	public void OnClickWindowCloseInputInquiry ()
	{
		windowQuestionList.SetActive (true);
		windowInputInquiry.SetActive (false);

		string Userid;
		string	UniqueId;
		
		Userid = SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.UserId;
		UniqueId = SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.UniqueId;
		SingletonMonoBehaviourScript<WebViewManagerScript>.instance.OpenWebView (defineManagerScript.HelpURLPath,
			WEB_VIEW_POS_X, WEB_VIEW_POS_Y, WEB_VIEW_WIDTH, WEB_VIEW_HEIGHT, Userid, UniqueId, ((int)Define.CV.HELP).ToString());
		
		//SE
		SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[(int)GameManager.defineManagerScript.GameSEKind.CANCEL], 1);
	}
	
	
	public void OnClickWindowCloseInputform ()
	{
		WindowInputform.SetActive (false);
		SingletonMonoBehaviourScript<WebViewManagerScript>.instance.CloseWebView ();

		//SE
		SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[(int)GameManager.defineManagerScript.GameSEKind.CANCEL], 1);
	}
	

	/// <summary>
	/// Both modes require ValidationSendInquiry, and a failure swaps to the warning window that
	/// OnClickNotToggleCheckAgreementOk reverses. Mail mode sends at once, while form mode opens
	/// the form window and loads the form page. Any other InquiryMode does nothing.
	/// </summary>
	public void OnClickSendMail ()
	{
		if (SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.InquiryMode == GameManager.defineManagerScript.INPUIRY_MODE_MAIL)
		{
			if (ValidationSendInquiry ()) {
				SendMail ();
			} else {
				windowInputInquiry.SetActive (false);
				windowNotToggleCheckAgreement.SetActive (true);

				//SE
				SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[(int)GameManager.defineManagerScript.GameSEKind.ENTER_NAVI], 1);

			}
		}
		else if (SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.InquiryMode == GameManager.defineManagerScript.INPUIRY_MODE_FORM)
		{
			if (ValidationSendInquiry ()) {
				windowInputInquiry.SetActive (false);
				WindowInputform.SetActive (true);
				StartCoroutine (CoWaitOpenInquiryForm ());
				
			} else {
				windowInputInquiry.SetActive (false);
				windowNotToggleCheckAgreement.SetActive (true);
				
				//SE
				SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[(int)GameManager.defineManagerScript.GameSEKind.ENTER_NAVI], 1);
				
			}
		}
	}
	
	
	/// <summary>
	/// Clears the label first so repeated failures do not pile up messages. The agreement toggle is
	/// the only condition checked.
	/// </summary>
	private bool ValidationSendInquiry ()
	{
		uiLabelResultInquiry.text = string.Empty;
		
		bool isCheckAgree = uiToggleAgreement.value;
		if (!isCheckAgree) {
			uiLabelResultInquiry.text += ERROR_MESSAGE_NOT_CHECK_AGREEMENT + "\n";
		}
		
		return isCheckAgree;
	}
	
	
	/// <summary>
	/// Three cases. In the title scene with UserId "0", the empty-ID text stands in for the code.
	/// In the title scene otherwise, inviteCode is used. Outside the title scene, subject {0} and
	/// footer {6} are empty.
	/// </summary>
	private void SendMail ()
	{
		//SE
		SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[(int)GameManager.defineManagerScript.GameSEKind.ENTER_NAVI], 1);
		
		if (titleFlag) {
			if (SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.UserId == "0") {
				mailSubject = string.Format (MAIL_TITLE_TEMPLATE, SCENE_TITLE_NAME, MAIL_BODY_TEMPLATE_EMPTY_ID);
			} else {
				mailSubject = string.Format (MAIL_TITLE_TEMPLATE, SCENE_TITLE_NAME, inviteCode);
			}
		} else {
			mailSubject = string.Format (MAIL_TITLE_TEMPLATE, string.Empty, inviteCode);
		}
		
		string mailBodyTemplate = null;
		if (requestMailKind == RequestMailKind.IMPRESSION) {
			mailBodyTemplate = MAIL_BODY_TEMPLATE_COMMON_HEADER
				+ MAIL_BODY_TEMPLATE_IMPRESSION
				+ MAIL_BODY_TEMPLATE_COMMON_FOOTER;
		} 
		else if (requestMailKind == RequestMailKind.BUG_REPORT) {
			mailBodyTemplate = MAIL_BODY_TEMPLATE_COMMON_HEADER
				+ MAIL_BODY_TEMPLATE_BUG_REPORT
				+ MAIL_BODY_TEMPLATE_COMMON_FOOTER;
		}
		
		if (SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.UserId == "0") {
			inviteCode = MAIL_BODY_TEMPLATE_EMPTY_ID;
		}
		
		// A null or empty handle name becomes MAIL_BODY_TEMPLATE_NOT_SETTING_HANDLE_NAME in both
		// branches below.
		string handleName = SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.HandleName;
		string mailBody = string.Empty;
		
		if (titleFlag) {
			if (handleName == null || handleName == string.Empty) {
				handleName = MAIL_BODY_TEMPLATE_NOT_SETTING_HANDLE_NAME;
			}
			
			if (SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.UserId == "0") {
				mailBody = string.Format (mailBodyTemplate, handleName,
				                          SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.AppStoreVersion,
				                          SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.DLVersion,
				                          SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.DeviceModelName,
				                          SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.OSName, 
				                          MAIL_BODY_TEMPLATE_EMPTY_ID, SCENE_TITLE_NAME);
			} else {
				mailBody = string.Format (mailBodyTemplate, handleName,
				                          SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.AppStoreVersion,
				                          SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.DLVersion,
				                          SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.DeviceModelName,
				                          SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.OSName, 
				                          inviteCode, SCENE_TITLE_NAME);
			}
		} else {
			if (handleName == null || handleName == string.Empty) {
				handleName = MAIL_BODY_TEMPLATE_NOT_SETTING_HANDLE_NAME;
			}
			
			mailBody = string.Format (mailBodyTemplate, handleName,
			                          SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.AppStoreVersion,
			                          SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.DLVersion,
			                          SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.DeviceModelName,
			                          SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.OSName,
			                          inviteCode, string.Empty);
		}
		
		SingletonMonoBehaviourScript<SNSManagerScript>.instance.PostMail (mailAdress, mailSubject, mailBody);
	}

	/// <summary>
	/// Polls AccessCheck once per frame until the request ends. A response is used when it parses
	/// and has API_STATE. SetMailInfo then stores the invite code only on OK, while player_data
	/// goes to SetPlayerDataFromJson whatever the state value is.
	/// </summary>
	private IEnumerator APIRequestMainInfo ()
	{
		string url = "myroom/start_mail.php";
		Hashtable param = new Hashtable ();
	    param.Add("get_player", "1");
		SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.HttpAccessStart (url, param, HttpAccessApiManagerScript.IndicatorViewType.DEFAULT);

		while (!SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.AccessCheck ()) {
			yield return 0;
		}

		JSONObject json = SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.GetDataToJson ();

		bool isError = true;
		if (json != null) {
			if (json.GetField ("API_STATE") != null) {
				isError = false;
			}
		}
		
		if (!isError) {
			SetMailInfo (json);
			JSONObject player_data = json.GetField ("player_data");
			SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.SetPlayerDataFromJson (player_data);
		}
	}
	
	/// <summary>
	/// Assumes API_STATE exists, which APIRequestMainInfo checks before calling this.
	/// </summary>
	private void SetMailInfo (JSONObject json)
	{
		if (json.GetField ("API_STATE").str == ErrorCode.OK.ToString()) {
			inviteCode = json.GetField ("invite_code").str;
		}
	}
}
