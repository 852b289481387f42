/*
 * Gates a bulletin board behind acceptance of the agreement of type 3.
 * OpenWindowUseAllAgreementBbs starts a coroutine that queries check_agreement.php; if that type
 * is still listed as pending or the state is 1, the agreement text is fetched from
 * start_agreement.php and shown in a scroll window, otherwise the window is hidden and
 * OpenWindowAllBbsThreadTopPage is sent to this GameObject. Accepting posts set_agreement.php with
 * the version saved from the check response, then shows a result window whose OK button opens the
 * thread list. Declining or cancelling plays a sound and changes to the my room scene. Every
 * request waits on the shared HTTP manager singleton, and a response lacking API_STATE is dropped
 * with no change on screen.
 */
using UnityEngine;
using System.Collections;
using GameManager;

public class Scene_GeneralForumUseAllAgreementBbsScript : MonoBehaviour {

	/// <summary>
	/// Compared with the numeric "state" field of the check response; a state other than 0 or 1,
	/// with the type not pending, opens neither window.
	/// </summary>
	const int CONSENT_STATE_ENABLE  = 0;	// 規約への承認を行っている
	const int CONSENT_STATE_DISABLE = 1;	// 規約への承認を行っていない

	/// <summary>
	/// Sent as "type" to all three endpoints and searched for in the "check" array of the check
	/// response.
	/// </summary>
	const int AGREEMENT_TYPE = 3;			// 掲示板利用規約のタイプ

	#region UIScrollView
	[SerializeField] private UIScrollView uiScrollViewAgreement;
	#endregion UIScrollView

	#region 汎用掲示板利用規約
	[SerializeField] private GameObject windowUseAllAgreementBbs;		// 汎用掲示板利用規約ウィンドウ
	[SerializeField] private GameObject windowResultAllAgreementBbs;	// 汎用掲示板利用規約ウィンドウ結果表示
	[SerializeField] private UILabel uiLabelUseAllAgreementBbs;			// 汎用掲示板利用規約ウィンドウ用のラベル
	#endregion 汎用掲示板利用規約

	#region 汎用掲示板利用規約で使用する値
	/// <summary>
	/// Set only in CheckApprovalAgreement from the "ver" field and posted back on acceptance; it
	/// stays null until a check response with API_STATE OK has been handled.
	/// </summary>
	string agreementVer;
	int userApprovalAgreementState;
	#endregion 汎用掲示板利用規約で使用する値

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	#region 汎用掲示板利用規約
	/// <summary>
	/// 同意するが押されたとき
	/// </summary>
	public void OnClickUseAllAgreementBbsAgree() {
		// Runs the same request as OnClickButtonAgreementOk, so it also depends on agreementVer
		// from an earlier check.
		StartCoroutine(APIRequestApprovalAgreement());
	}

	/// <summary>
	/// 同意しないが押されたとき
	/// </summary>
	public void OnClickUseAllAgreementBbsNotAgree() {
		// SE:003
		Utage.SoundManager.GetInstance().PlaySE( GameManager.defineManagerScript.SEResourcePath[ 12 ], 1 );
		// マイルーム
		SingletonMonoBehaviourScript<SceneManagerScript>.instance.ChangeNextScene( SceneManagerScript.SceneName.Scene_MyRoom.ToString() );
	}

	/// <summary>
	/// クリック時に通常掲示板列利用規約が承認されたか状態を調べる
	/// </summary>
	public void OpenWindowUseAllAgreementBbs() {
		StartCoroutine (APIRequestApprovalAgreementState());
	}
	/// <summary>
	/// 規約承認確認状態を取得する
	/// </summary>
	/// <returns>The approval agreement state base.</returns>
	private IEnumerator APIRequestApprovalAgreementState()
	{
		// パラメータの用意
		string url = "general/check_agreement.php";
		Hashtable param = new Hashtable();
		param.Add("type", AGREEMENT_TYPE.ToString());

		// リクエストを発行
		SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.HttpAccessStart(url, param, HttpAccessApiManagerScript.IndicatorViewType.DEFAULT);
		// Yields one frame per pass with no timeout, so the coroutine waits for as long as
		// AccessCheck returns false.
		while (!SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.AccessCheck())
		{
			yield return 0;
		}

		JSONObject json = SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.GetDataToJson();
		// API_CODE/API_STATEがnullの場合は、エラー
		bool isError = true;
		if (json != null)
		{
			JSONObject apiState = json.GetField("API_STATE");
			if (apiState != null)
			{
				isError = false;
			}
		}
		// On error no window is opened or closed, so the screen stays as it was.
		if (!isError)
		{
			CheckApprovalAgreement(json);
		}
	}
	
	/// <summary>
	/// 規約の状態を確認した時のレスポンス処理
	/// </summary>
	/// <param name="json">Json.</param>
	private void CheckApprovalAgreement(JSONObject json)
	{
		string strApiState = json.GetField("API_STATE").str;
		if (strApiState == ErrorCode.OK.ToString()) 
		{
			// Starts true and turns false at the first entry in "check" equal to AGREEMENT_TYPE,
			// which also ends the loop; for example, check [1,3] gives false at i = 1.
			bool isApprovaled = true;

			agreementVer = json.GetField("ver").str;			// 規約ver
			JSONObject agreementState = json.GetField("agreement_state");// 規約承認状態
			JSONObject checksList = agreementState.GetField("check");	// checkの配列情報を取得
			// 規約の確認を行う
			for (int i = 0; isApprovaled && i < checksList.Count; i++)
			{
				if ((int)checksList[i].n == AGREEMENT_TYPE)
				{
					// 配列内に規約のタイプが存在た
					isApprovaled = false;
				}
			}

			int consentState = (int)json.GetField("state").n;
			// Worked cases: state 0 with check [3] opens the agreement; state 0 with check []
			// opens the thread list; state 2 with check [] opens nothing.
			if (!isApprovaled || consentState == CONSENT_STATE_DISABLE)
			{
				// 汎用掲示板利用規約に同意していない状態
				OpenWindowAgreement();
			}
			else if (consentState == CONSENT_STATE_ENABLE)
			{
				// 汎用掲示板利用規約に同意している状態
				OpenWindowThreadList();
			}
		}
	}
	
	/// <summary>
	/// 規約同意の承認を行う(OK)
	/// </summary>
	public void OnClickButtonAgreementOk()
	{
		StartCoroutine(APIRequestApprovalAgreement());
	}
	/// <summary>
	/// 規約同意の承認を行う(Cancel)
	/// </summary>
	public void OnClickButtonAgreementCancel()
	{
		// SE:000
		Utage.SoundManager.GetInstance().PlaySE( GameManager.defineManagerScript.SEResourcePath[ 0 ], 1 );
		SingletonMonoBehaviourScript<SceneManagerScript>.instance.ChangeNextScene(SceneManagerScript.SceneName.Scene_MyRoom.ToString());
	}
	/// <summary>
	/// 承認結果表示を閉じる(OK)
	/// </summary>
	public void OnClickButtonResultAgreementOk()
	{
		// Only the result window is closed here; OpenWindowThreadList also hides the agreement
		// window.
		windowResultAllAgreementBbs.SetActive(false);
		OpenWindowThreadList();
	}
	
	/// <summary>
	/// 規約状態確認時のレスポンス処理
	/// </summary>
	/// <param name="json">Json.</param>
	private void CheckResultApprovalAgreementState(JSONObject json)
	{
		// Reached only after the null checks in APIRequestApprovalAgreement; any state other than
		// OK shows no result and leaves the agreement window open.
		string strApiState = json.GetField("API_STATE").str;
		if (strApiState == ErrorCode.OK.ToString())
		{
			OpenWindowResultAgreement();
		}
	}

	/// <summary>
	/// 承認結果を表示
	/// </summary>
	private void OpenWindowResultAgreement()
	{
		windowResultAllAgreementBbs.SetActive(true);
		// SE:011
		Utage.SoundManager.GetInstance().PlaySE( GameManager.defineManagerScript.SEResourcePath[ 11 ], 1 );
	}

	/// <summary>
	/// 汎用掲示板規約を表示
	/// </summary>
	private void OpenWindowAgreement()
	{
		StartCoroutine(ApiGetAgreementInfo());
	}

	/// <summary>
	/// スレッド一覧を表示する(規約クリア時)
	/// </summary>
	private void OpenWindowThreadList()
	{
		windowUseAllAgreementBbs.SetActive(false);
		// SendMessage reaches only components on this same GameObject; with the default options
		// Unity reports an error if none of them has this method.
		this.gameObject.SendMessage("OpenWindowAllBbsThreadTopPage");
	}

	/// <summary>
	/// 汎用掲示板規約に承認する
	/// </summary>
	private IEnumerator APIRequestApprovalAgreement()
	{
		string url = "regist/set_agreement.php";
		Hashtable param = new Hashtable();
		param.Add("type", AGREEMENT_TYPE.ToString());
		// Posts the version received by the check, so the server records acceptance of the text
		// version the check returned.
		param.Add("ver", agreementVer);

		// リクエストを発行
		SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.HttpAccessStart(url, param, HttpAccessApiManagerScript.IndicatorViewType.DEFAULT);
		
		while (!SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.AccessCheck())
		{
			yield return 0;
		}
		
		JSONObject json = SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.GetDataToJson();
		// API_CODE/API_STATEがnullの場合は、エラー
		bool isError = true;
		if (json != null)
		{
			JSONObject apiState = json.GetField("API_STATE");
			if (apiState != null)
			{
				isError = false;
			}
		}
		
		if (!isError)
		{
			CheckResultApprovalAgreementState(json);
		}
	}
	
	/// <summary>
	/// 規約を確認する
	/// </summary>
	/// <returns>The agreement info.</returns>
	private IEnumerator ApiGetAgreementInfo()
	{
		string url = "regist/start_agreement.php";
		Hashtable param = new Hashtable();
		param.Add("type", AGREEMENT_TYPE.ToString());

		// リクエストを発行
		SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.HttpAccessStart(url, param, HttpAccessApiManagerScript.IndicatorViewType.DEFAULT);
		
		while (!SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.AccessCheck())
		{
			yield return 0;
		}
		
		JSONObject json = SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.GetDataToJson();
		// API_CODE/API_STATEがnullの場合は、エラー
		bool isError = true;
		if (json != null)
		{
			JSONObject apiState = json.GetField("API_STATE");
			if (apiState != null)
			{
				isError = false;
			}
		}

		if (!isError)
		{
			SetAgreementInfo(json);
		}
	}

	/// <summary>
	/// 規約情報を設定する
	/// </summary>
	/// <param name="json">Json.</param>
	private void SetAgreementInfo(JSONObject json)
	{
		string strApiState = json.GetField("API_STATE").str;
		if (strApiState == ErrorCode.OK.ToString()) 
		{
			// The window is activated before the label is filled, and ResetPosition runs after the
			// text changes so the scroll view starts at the beginning of the new document.
			windowUseAllAgreementBbs.SetActive(true);
			JSONObject agreementListList = json.GetField("agreement_list");
			string document = agreementListList.GetField("document").str;
			uiLabelUseAllAgreementBbs.text = document;
			uiScrollViewAgreement.ResetPosition();
			// SE:011
			Utage.SoundManager.GetInstance().PlaySE( GameManager.defineManagerScript.SEResourcePath[ 11 ], 1 );
		}
	}
	#endregion 汎用掲示板利用規約
}
