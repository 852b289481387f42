/*
 * Shows the global board's thread list and lets the player start a new thread. Opening the list,
 * searching and paging each set currentThreadPageNo and start APIRequestAllBbsThread. That
 * coroutine polls the HTTP manager every frame and passes a response with API_STATE to
 * SetJsonWindowThreadList. There the page bounds are recomputed from "total", the current page is
 * clamped, and the link grid and numbered paging links are rebuilt. A new thread goes through
 * OpenWindowCreateNewThread, then ValidateNewThreadInfo, then APIRequestCreateNewThread.
 * Confirming the success window sets isResultSubmission, so EndWindowScrollTask reloads the list.
 * Clicking a thread link hands off by sending "OpenWindowAllBbsThreadDetailTop" to the same
 * GameObject.
 */
using UnityEngine;
using System.Collections;
using GameManager;
using Utage;
using SEResource = GameManager.defineManagerScript.SEResource;

/// <summary>
/// 全体掲示板スレッド一覧表示処理
/// </summary>
public class Scene_GeralForumAllBbsThreadScript : MonoBehaviour {

	/// <summary>
	/// ウィンドウのTween位置の種類.
	/// </summary>
	enum TweenPosWindowKind {
		Open,			//!< Open.
		Close,			//!< Close.
	};
		
	/// <summary>
	///   <para>スレッド一覧ウィンドウのオブジェクト.</para>
	/// </summary>
	[SerializeField] GameObject windowAllBbsThread;
	/// <summary>
	///  <para> スレッドのそれぞれのスレッドのリンクを作成するプレハブ.</para>
	/// </summary>
	[SerializeField] GameObject prefabThreadLink;		
	/// <summary>
	/// Scrollに一覧表示するGridObject.
	/// </summary>
	[SerializeField] GameObject gridThreadList;			
	/// <summary>
	/// 全体掲示板新規作成情報 .
	/// </summary>
	[SerializeField] GameObject windowCreateNewThread;	
	/// <summary>
	/// Newスレッド新規作成入力欄.
	/// </summary>
	[SerializeField] UIInput uiInputTitleNewThread;		
	/// <summary>
	/// Newスレッド最初の書き込み入力欄.
	/// </summary>
	[SerializeField] UIInput uiInputSubmitNewThread;	
	/// <summary>
	/// スレッド一覧のスクロールビュー.
	/// </summary>
	[SerializeField] UIScrollView scrollViewScreen;		
	/// <summary>
	/// リンクを作成するPrefab.
	/// </summary>
	[SerializeField] GameObject prefabButtonPageLink;	
	/// <summary>
	/// スレッドのページング表示.
	/// </summary>
	[SerializeField] GameObject gridPagingThreadList;	
	/// <summary>
	/// スレッドのページング.
	/// </summary>
	[SerializeField] GameObject gridPageNo;	

	/// <summary>
	/// 新規スレッド作成時未入力のメッセージのウインドウ表示.
	/// </summary>
	[SerializeField] GameObject windowNotInputNewThread;
	/// <summary>
	/// スレッド作成処理の結果のウインドウ表示.
	/// </summary>
	[SerializeField] GameObject windowResultCreateNewThread;
	
	/// <summary>
	/// 新規スレッド作成時未入力のメッセージのウインドウ表示.
	/// </summary>
	[SerializeField] UILabel uiLabelWindowNotInputNewThread;

	/// <summary>
	/// 過去スレッド一覧 のページング・前へボタン
	/// </summary>
	[SerializeField] GameObject buttonPagingPrev;

	/// <summary>
	/// 過去スレッド一覧 のページング・次へボタン
	/// </summary>
	[SerializeField] GameObject buttonPagingNext;
	
	/// <summary>
	/// Parent of the paging controls. OpenWindowAllBbsThreadTopPage moves it to POS_OBJ_PAGING each
	/// time the top page opens.
	/// </summary>
	[SerializeField] GameObject objPaging;

	/// <summary>
	/// Windows背景
	/// </summary>
	[SerializeField] UISprite uiSpriteWindowBackShett;

	/// <summary>
	/// スレッド一覧GridUI
	/// </summary>
	[SerializeField] UIGrid uiGridThreadList;
	
	/// <summary>
	/// スクロールバーオブジェクト
	/// </summary>
	[SerializeField] GameObject objScrollBar;	
	
	/// <summary>
	/// スクロールビューオブジェクト.
	/// </summary>
	[SerializeField] GameObject objScrollView;	
	
	/// <summary>
	/// ドラックオブジェクト.
	/// </summary>
	[SerializeField] GameObject objDragArea;	
	
	/// <summary>
	/// スレッド詳細ポップアップメニューオブジェクト.
	/// </summary>
	[SerializeField] GameObject objWindowPopUpMenuThreadDetail;	

	/// <summary>
	/// 現在のスレッド一覧のページ番号.
	/// </summary>
	private int currentThreadPageNo;	
	/// <summary>
	/// 最小スレッド一覧のページ番号.
	/// </summary>
	private int minThreadPageNo;		
	/// <summary>
	/// 最大スレッド一覧のページ番号.
	/// </summary>
	private int maxThreadPageNo;		

	/// <summary>
	/// スレッド一覧ScrollBarの座標.
	/// </summary>
	private readonly Vector3 SCROLL_BAR_POS = new Vector3(524f, 86f, 0f);	
	/// <summary>
	/// スレッド一覧ScrollBarのサイズ.
	/// </summary>
	private readonly Vector3 SCROLL_BAR_SIZE = new Vector3(35f, 650f);		

	/// <summary>
	/// ページングオブジェクトの座標.
	/// </summary>
	private readonly Vector3 POS_OBJ_PAGING = new Vector3(0f, -368f, 0f);	

	/// <summary>
	/// スレッド一覧背景Shettのサイズ.
	/// </summary>
	private readonly Vector3 WINDOW_SIZE = new Vector3(625f, 745f, 0f);		
	/// <summary>
	/// スクロールビューのサイズ.
	/// </summary>
	private readonly Vector3 SCROLL_VIEW_SIZE = new Vector3(550f, 650f, 0f);	

	/// <summary>
	/// ページング・前へボタン押下時のメソッド名.
	/// </summary>
	private const string METHOD_NAME_ON_CLICK_PAGING_SUBMISSION_PREV = "OnClickThreadPagingPrev";	
	/// <summary>
	/// ページング・次へボタン押下時のメソッド名.
	/// </summary>
	private const string METHOD_NAME_ON_CLICK_PAGING_SUBMISSION_NEXT = "OnClickThreadPagingNext";	
	/// <summary>
	/// スレッドが存在しない場合のページング ページ数デフォルト値.
	/// </summary>
	private const int DEFAULT_PAGE_NO_THRED_NOT_EXISTS = 0;										
	/// <summary>
	/// スレッドが存在する場合のページング ページ数デフォルト値.
	/// </summary>
	private const int DEFAULT_PAGE_NO_THRED_EXISTS = 1;											
	/// <summary>
	/// スレッド一覧文字列フォーマット.
	/// </summary>
	private const string DEFAULT_FORMAT_THREAD_TITLE = "";									
	/// <summary>
	/// スレッド文字列フォーマット.
	/// </summary>
	private const string DEFAULT_FORMAT_THREAD_SUBMISSION = "";								
	/// <summary>
	/// スレッド文字列フォーマット.
	/// </summary>
	private const string FORMAT_THREAD_TITLE = "{0}({1})";										
	/// <summary>
	/// スレッド文字列フォーマット.
	/// </summary>
	private const string FORMAT_THREAD_INFO = "投稿者:{0}\n更新日時:{1}";									
	/// <summary>
	/// スレッド一覧リンク押下時のメソッド名.
	/// </summary>
	private const string METHOD_NAME_ON_CLICK_BUTTON_THREAD_LINK = "OnClickButtonThreadLink";	
	/// <summary>
	/// ページング・リンク No押下時のメソッド名.
	/// </summary>
	private const string METHOD_NAME_ON_CLICK_PAGING_NO = "OnClickPagingNo";										
	/// <summary>
	/// 新規スレッド未入力エラー文字列フォーマット.
	/// </summary>
	private const string ERROR_MESSAGE_NOT_INPUT_THREAD_TITLE = "スレッドタイトルが未入力です!\n";			
	/// <summary>
	/// 新規スレッド未入力エラー文字列フォーマット.
	/// </summary>
	private const string ERROR_MESSAGE_NOT_INPUT_THREAD_WRITE = "書き込みが未入力です!";						
	/// <summary>
	/// スレッド一覧のページ毎表示数.
	/// </summary>
	private const int ONE_PAGE_THREAD_COUNT = 20;																

	/// <summary>
	/// スレッドの新規作成タイトル名.
	/// </summary>
	private string threadTitleNewCreate = string.Empty;							
	/// <summary>
	/// 新規作成スレッドの最初の書き込み.
	/// </summary>
	private string threadFirstSubmitNewCreate = string.Empty;							
	/// <summary>
	/// スレッド検索文字列.
	/// </summary>
	private string searchThreadWord = string.Empty;								

	/// <summary>
	/// ウィンドウのTween.
	/// </summary>
	private UIPlayTween uiPlayTween;											
	/// <summary>
	/// スレッド作成結果を確認済みかどうか.
	/// </summary>
	private bool isResultSubmission = false;									
	/// <summary>
	/// ウィンドウのTweenの状態.
	/// </summary>
	private TweenPosWindowKind tweenPosWindowKind;							
	/// <summary>
	/// 新規スレッドタイトル状態 .
	/// </summary>
	private bool isInputNewStandTitle = false;									
	/// <summary>
	/// 新規スレッド書き込み状態.
	/// </summary>
	private bool isInputNewStandFirstSubmission = false;						
	/// <summary>
	/// 総スレッド数.
	/// </summary>
	private int totalThreadCount = 0;											
	/// <summary>
	/// スレッド一覧設定処理
	/// </summary>
	private void SetScrollViewParam(){
		// The clip rect uses the same 550x650 as SCROLL_VIEW_SIZE, written here as literals. The
		// drag collider is 563 wide, so a drag over the scroll bar strip also scrolls the list.
		UIPanel uiPanel = objScrollView.GetComponent<UIPanel>();
		uiPanel.SetRect(0f, 0f, 550f, 650f);
		objDragArea.transform.localPosition = new Vector3(-20f, -395f, 0);
		objDragArea.GetComponent<BoxCollider>().size = new Vector3(563f, 650f);
	}

	/// <summary>
	/// スクロールバー設定処理
	/// </summary>
	private void SetScrollBarParam(){
		objScrollBar.transform.localPosition = SCROLL_BAR_POS;
		// Auto-resize is turned off on both child sprites before their sizes are set. Otherwise
		// NGUI would refit the box colliders to the sprite and override the explicit
		// SCROLL_BAR_SIZE below.
		GameObject bgScrollBar = objScrollBar.transform.FindChild("Background").gameObject;
		bgScrollBar.GetComponent<UISprite>().autoResizeBoxCollider = false;
		GameObject fgScrollBar = objScrollBar.transform.FindChild("Foreground").gameObject;
		fgScrollBar.GetComponent<UISprite>().autoResizeBoxCollider = false;
		// SCROLL_BAR_SIZE.y is 650f, so the int height becomes 650, which matches the scroll view
		// height.
		bgScrollBar.GetComponent<UISprite>().height = (int) SCROLL_BAR_SIZE.y;
		bgScrollBar.GetComponent<BoxCollider>().size = SCROLL_BAR_SIZE;
		fgScrollBar.GetComponent<UISprite>().height = (int) SCROLL_BAR_SIZE.y;
		fgScrollBar.GetComponent<BoxCollider>().size = SCROLL_BAR_SIZE;
	}
	
	/// <summary>
	/// 現在のページ番号を保持.
	/// </summary>
	/// <param name="pageNo">セットするページ番号.</param>
	public void SetCurrentPageNo(int pageNo){
		// Only stores the page and sends no request. The next fetch uses it, and
		// SetJsonWindowThreadList clamps it once the response arrives.
		currentThreadPageNo = pageNo;
	}
	
	/// <summary>
	/// スレッド検索ワードをセットする.
	/// </summary>
	/// <param name="searchWord">Search word.</param>
	public void SetSearchWord(string searchWord){
		searchThreadWord = searchWord;
	}
		
	// Use this for initialization
	void Start () {
		// Needs a UIPlayTween on this same GameObject. Without one, InitWindowUiPlayTween fails
		// when it assigns tweenTarget.
		InitWindowUiPlayTween();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	private void InitWindowUiPlayTween(){
		uiPlayTween = gameObject.GetComponent<UIPlayTween>();
		uiPlayTween.tweenTarget = windowCreateNewThread;
	}
	
	/// <summary>
	/// スレッド一覧の閲覧リンクボタンを押された時.
	/// </summary>
	/// <param name="obj">押されたオブジェクト.</param>
	public void OnClickButtonThreadLink(GameObject obj){
		// The list window is hidden before the detail view is requested, so the two windows are
		// not shown together.
		windowAllBbsThread.SetActive(false);

		ThreadInfoScript threadInfo = obj.GetComponent<ThreadInfoScript>();
		// Page and search word are copied onto the clicked link, so they travel with the
		// GameObject handed to the detail handler.
		threadInfo.CurrentThreadPageNo = this.currentThreadPageNo;
		threadInfo.SearchWord = this.searchThreadWord;
		
		// 過去スレッド一覧ウインドウで使用したグリッドを切り離して非表示にする
		PageNoManagerScript.instance.DetachGridRootChildObject(gridThreadList, true);
		
		// Called last, after the grid is detached. The receiver must be a component on this same
		// GameObject.
		gameObject.SendMessage("OpenWindowAllBbsThreadDetailTop", obj);
	}

	/// <summary>
	/// スレッド一覧のページング・次へボタンが押された時.
	/// </summary>
	/// <param name="obj">押されたオブジェクト.</param>
	public void OnClickThreadPagingNext(GameObject obj){
		// Increment, then clamp to the bounds from the last response. With current 3 and max 3,
		// the page stays 3 and that page is simply re-requested. Before any response, min and max
		// are both 0, so the clamp gives 0.
		currentThreadPageNo++;
		currentThreadPageNo = Mathf.Clamp(currentThreadPageNo, minThreadPageNo, maxThreadPageNo);
		StartCoroutine(APIRequestAllBbsThread(currentThreadPageNo));
	}
	
	/// <summary>
	/// スレッド一覧のページング・前へボタンが押された時.
	/// </summary>
	/// <param name="obj">押されたオブジェクト.</param>
	public void OnClickThreadPagingPrev(GameObject obj){
		// Same clamp downward. With min 1 and current 1, the page goes to 0, is clamped back to 1,
		// and page 1 is fetched again.
		currentThreadPageNo--;
		currentThreadPageNo = Mathf.Clamp(currentThreadPageNo, minThreadPageNo, maxThreadPageNo);
		StartCoroutine(APIRequestAllBbsThread(currentThreadPageNo));
	}

	/// <summary>
	/// スレッド一覧のページング・リンク Noボタンが押された時.
	/// </summary>
	/// <param name="objLink">押されたオブジェクト.</param>
	public void OnClickPagingNo(GameObject objLink){
		// The page number comes from the link's PagingLinkScript. It is clamped, so a stale link
		// cannot request a page outside the last known range.
		currentThreadPageNo = Mathf.Clamp(objLink.GetComponent<PagingLinkScript>().PageNo, minThreadPageNo, maxThreadPageNo);
		StartCoroutine(APIRequestAllBbsThread(currentThreadPageNo));
	}
	
	/// <summary>
	/// UI設定処理
	/// </summary>
	private void SetUiParams(){
		// Window background is set to WINDOW_SIZE (625x745) and the detail popup is hidden.
		// SetJsonWindowThreadList repeats this on every successful load.
		uiSpriteWindowBackShett.width = (int) WINDOW_SIZE.x;
		uiSpriteWindowBackShett.height = (int) WINDOW_SIZE.y;
		objWindowPopUpMenuThreadDetail.SetActive(false);
	}
	
	/// <summary>
	/// スレッド一覧UI開く.
	/// </summary>
	/// <param name="pageNo">スレッド一覧の指定ページ番号.</param>
	public void OpenWindowAllBbsThread(int pageNo){
		SetUiParams();
		// Prev and next listeners are registered again on each open, by method name, through
		// PageNoManagerScript.
		PageNoManagerScript.instance.SetEventListener(buttonPagingPrev, this, METHOD_NAME_ON_CLICK_PAGING_SUBMISSION_PREV);
		PageNoManagerScript.instance.SetEventListener(buttonPagingNext, this, METHOD_NAME_ON_CLICK_PAGING_SUBMISSION_NEXT);
		// Switches the forum scene to ThreadList mode through a message to a component on this
		// GameObject.
		gameObject.SendMessage("SetScreenMode", Scene_GeneralForumScript.ScreenMode.ThreadList);
		// The caller's page is used as is for the request. Only the response handler clamps it.
		currentThreadPageNo = pageNo;
		StartCoroutine(APIRequestAllBbsThread(currentThreadPageNo));
	}

	/// <summary>
	/// スレッド一覧UI開く.
	/// </summary>
	public void OpenWindowAllBbsThreadTopPage(){

        // Unlike OpenWindowAllBbsThread, this path clears the search word, so the top page is
        // unfiltered. It starts at minThreadPageNo from the last response: 1 if threads existed, 0
        // if none or before any load.
        objPaging.transform.localPosition = POS_OBJ_PAGING;

        PageNoManagerScript.instance.SetEventListener(buttonPagingPrev, this, METHOD_NAME_ON_CLICK_PAGING_SUBMISSION_PREV);
        PageNoManagerScript.instance.SetEventListener(buttonPagingNext, this, METHOD_NAME_ON_CLICK_PAGING_SUBMISSION_NEXT);
		searchThreadWord = string.Empty;
		gameObject.SendMessage("SetScreenMode", Scene_GeneralForumScript.ScreenMode.ThreadList);
		currentThreadPageNo = minThreadPageNo;
		StartCoroutine(APIRequestAllBbsThread(currentThreadPageNo));
	}

	/// <summary>
	/// 指定された表示数で配置するとき最大ページ番号算出
	/// </summary>
	/// <returns>最大ページ番号.</returns>
	/// <param name="onePageShowCount">1ページ表示数.</param>
	/// <param name="allDataCount">全体のデータ数.</param>
	private int GetAllPageCount(int onePageShowCount, int allDataCount){
		// Rounds up so a partial page counts. 45 threads at 20 per page is 2.25, giving 3. Exactly
		// 40 gives 2, and 0 gives 0.
		return Mathf.CeilToInt((float) allDataCount / (float) onePageShowCount);
	}
	

	/// <summary>
	/// スレッド検索.
	/// </summary>
	/// <param name="searchWord">検索ワード.</param>
	public void SearchThreadList(string searchWord){
		searchThreadWord = searchWord;
		// A new search always starts at page 1. If it finds nothing, the response sets the bounds
		// to 0 and the clamp lowers the page to 0.
		currentThreadPageNo = DEFAULT_PAGE_NO_THRED_EXISTS;
		StartCoroutine(APIRequestAllBbsThread(currentThreadPageNo));
	}

	/// <summary>
	/// 全体掲示板Newスレッド新規作成ボタンが押された時.
	/// </summary>
	public void OnClickButtonStandNewThread(){
		OpenWindowCreateNewThread();
	}

	/// <summary>
	/// 全体掲示板Newスレッド新規作成ウィンドウ表示.
	/// </summary>
	private void OpenWindowCreateNewThread(){
		// The two flags make the first tap on each field clear it once. Resetting
		// isResultSubmission keeps a later cancel from reloading the list.
		isInputNewStandTitle = true;									//!< 初回の初期文字列表示をする
		isInputNewStandFirstSubmission = true;							//!< 初回のスレッド最初の書き込み初期文字列表示をする
		isResultSubmission = false;
		uiInputTitleNewThread.value = string.Empty;
		uiInputSubmitNewThread.value = string.Empty;
		windowCreateNewThread.SetActive(true);
		SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[(int)SEResource.Touch], 1);
	}
	
	/// <summary>
	/// スレッド新規作成ボタンが押された時.
	/// </summary>
	public void OnClickButtonCreatelNewThread(){
		// The request starts only when both fields are filled. Otherwise the validator has already
		// shown the error window.
		if(ValidateNewThreadInfo()){
			StartCoroutine(APIRequestCreateNewThread());
		}
	}

	/// <summary>
	///  全体掲示板Newスレッド新規作成ウィンドウ閉じる.
	/// </summary>
	public void OnClickButtonCancelCreateNewThread(){
		// Closes the creation window. EndWindowScrollTask reloads the list only if a creation was
		// confirmed.
		windowCreateNewThread.SetActive(false);
		EndWindowScrollTask();
		SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[(int) SEResource.WindowClose], 1);
	}

	/// <summary>
	/// ウインドウスクロールタスク
	/// </summary>
	public void StartWindowScrollTask(){
	}
	
	/// <summary>
	/// ウインドウスクロールタスク
	/// </summary>
	public void EndWindowScrollTask(){
		// True only after OnClickWindowResultCreateNewThreadOk. The list then reloads at
		// minThreadPageNo, which is the first page when threads exist.
		if(isResultSubmission){
			OpenWindowAllBbsThread(minThreadPageNo);
		}
	}
	
	/// <summary>
	/// 新規スレッドの入力項目のバリデートチェック
	/// </summary>
	/// <returns>エラーの場合は false を返す.</returns>
	private bool ValidateNewThreadInfo(){
		// Each empty field adds its own message. If both are empty, the title message comes first,
		// and its trailing newline puts the second message on its own line. The null test comes
		// first, so Length is never read on null.
		bool isCheckOk = true;
		string messegeErrors = string.Empty;
		if(uiInputTitleNewThread.value == null || uiInputTitleNewThread.value == string.Empty || uiInputTitleNewThread.value.Length <= 0){
			isCheckOk = false;
			messegeErrors += ERROR_MESSAGE_NOT_INPUT_THREAD_TITLE;
		}
		
		if(uiInputSubmitNewThread.value == null || uiInputSubmitNewThread.value == string.Empty || uiInputSubmitNewThread.value.Length <= 0){
			isCheckOk = false;
			messegeErrors += ERROR_MESSAGE_NOT_INPUT_THREAD_WRITE;
		}
		
		if(isCheckOk == false){
			// The creation window stays as it is. OnClickWindowNotInputCreateNewThreadOk hides
			// this error window and re-activates it.
			windowNotInputNewThread.SetActive(true);
			uiLabelWindowNotInputNewThread.text = messegeErrors;
			SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[(int) SEResource.Touch], 1);
		}
		return isCheckOk;
	}

	/// <summary>
	/// 全体掲示板Newスレッド新規作成ウィンドウ未入力のメッセージウィンドウOK.
	/// </summary>
	public void OnClickWindowNotInputCreateNewThreadOk(){
		windowNotInputNewThread.SetActive(false);
		windowCreateNewThread.SetActive(true);
		SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[(int) SEResource.Touch], 1);
	}

	/// <summary>
	/// 全体掲示板スレッド一覧・トップに戻るボタン
	/// </summary>
	public void OnClickButtonAllBbsTop(){
		OpenWindowAllBbsThreadTopPage();
	}
	
	/// <summary>
	/// 全体掲示板Newスレッド新規作成:タイトル欄が押された時.
	/// </summary>
	public void OnClickInputStandNewThreadTitle(){
		// Only the first tap after opening clears the field. Resetting the flag keeps text typed
		// afterwards.
		if(isInputNewStandTitle){
			uiInputTitleNewThread.value = string.Empty;
			isInputNewStandTitle = false;
		}
	}

	/// <summary>
	/// 全体掲示板Newスレッド新規作成:最初の書き込み欄が押された時.
	/// </summary>
	public void OnClickInputStandNewThreadFirstSubmission(){
		if(isInputNewStandFirstSubmission){
			uiInputSubmitNewThread.value = string.Empty;
			isInputNewStandFirstSubmission = false;
		}
	}
	/// <summary>
	/// 全体掲示板スレッド一覧取得.
	/// </summary>
	/// <param name="pageNo">スレッド一覧のページ番号.</param>
	private IEnumerator APIRequestAllBbsThread(int pageNo){
		// Both values are sent as strings. The search word is sent even when it is empty.
		string url = "bbs/start_bbs.php";
		Hashtable param = null;
		param = new Hashtable();
		param.Add("page_no", pageNo.ToString());
		param.Add("search_word", searchThreadWord);
		HttpAccessApiManagerScript.instance.HttpAccessStart(url, param, HttpAccessApiManagerScript.IndicatorViewType.DEFAULT);	
        
		// Yields one frame per loop until the HTTP manager reports the access has finished.
		while (HttpAccessApiManagerScript.instance.AccessCheck()==false){
			yield return 0;
		}
		JSONObject json = HttpAccessApiManagerScript.instance.GetDataToJson();
		bool isError = true;
		
		// A null body or one without API_STATE is dropped silently. The previous list stays on
		// screen.
		if(json != null && json.GetField("API_STATE") != null){
			isError = false;
		}
		if(isError == false){
			SetJsonWindowThreadList(json);
		}
	}

	/// <summary>
	/// スレッド新規作成処理の結果状態確認
	/// </summary>
	/// <param name="json">Json.</param>
	private void CheckCreateNewThreadState(JSONObject json){
		// Only an OK state does anything. Any other state leaves the creation window open with no
		// message. On OK, the list is reloaded at minThreadPageNo and the result window is shown
		// over it.
		string apiState = json.GetField("API_STATE").str;
		if(apiState == ErrorCode.OK.ToString()){
			OpenWindowAllBbsThread(minThreadPageNo);
			windowResultCreateNewThread.SetActive(true);
			SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[(int) SEResource.Touch], 1);
		}
	}
	
	/// <summary>
	/// スレッド新規作成処理の結果ウィンドウ.
	/// </summary>
	public void OnClickWindowResultCreateNewThreadOk(){
		// Setting the flag before EndWindowScrollTask is what makes that call reload the list.
		windowResultCreateNewThread.SetActive(false);
		isResultSubmission = true;
		windowCreateNewThread.SetActive(false);
		EndWindowScrollTask();
	}
	
	/// <summary>
	/// 全体掲示板一覧ウィンドウコンポーネントを有効化する.
	/// </summary>
	public void EnableWindowAllBbsThread(){
		windowAllBbsThread.SetActive(true);
	}
	
	/// <summary>
	/// 全体掲示板一覧ウィンドウコンポーネントを無効化する.
	/// </summary>
	public void DisableWindowCheck(){
		windowAllBbsThread.SetActive(false);
	}

	/// <summary>
	/// 全体掲示板新規スレッド作成.
	/// </summary>
	private IEnumerator APIRequestCreateNewThread(){
		// The input values are copied into fields before sending, under the keys thread_title and
		// res_msg. This request uses an HTTPAccessType value, not a URL path.
		Hashtable param = new Hashtable();
		threadTitleNewCreate = uiInputTitleNewThread.value;
		threadFirstSubmitNewCreate = uiInputSubmitNewThread.value;
		param.Add("thread_title", threadTitleNewCreate);
		param.Add("res_msg", threadFirstSubmitNewCreate);

		HttpAccessApiManagerScript.instance.HttpAccessStart(HTTPAccessType.SetThreadBbs, param, HttpAccessApiManagerScript.IndicatorViewType.DEFAULT);	
		while (HttpAccessApiManagerScript.instance.AccessCheck()==false){
			yield return 0;
		}
		JSONObject json = HttpAccessApiManagerScript.instance.GetDataToJson();
		bool isError = true;
		if(json != null && json.GetField("API_STATE") != null){
			isError = false;
		}
		if(isError == false){
			CheckCreateNewThreadState(json);
		}	
	}
	
	/// <summary>
	/// スレッド一覧取得APIの結果を一覧に反映する.
	/// </summary>
	/// <param name="json">Json.</param>
	private void SetJsonWindowThreadList(JSONObject json){
		// A non-OK state returns before any layout, grid or sound change, so the old list stays as
		// it was.
		if(json.GetField("API_STATE").str != ErrorCode.OK.ToString()){
			return;
		}
		// Window, scroll bar and scroll view layout are reapplied on every successful load.
		SetUiParams();
		SetScrollBarParam();
		SetScrollViewParam();
		JSONObject jsonThreadList = json.GetField("thread_list"); 
		// If thread_list is missing, the bounds and grid are left unchanged, but the reposition,
		// scroll reset and sound below still run.
		if(jsonThreadList != null){
			windowAllBbsThread.SetActive(true);
			totalThreadCount = (int) json.GetField("total").n;
			//マイナス対策
			if(totalThreadCount > 0){
				// Page numbers start at 1 when threads exist and at 0 when there are none. With 0
				// threads, max is also 0, so the only page is 0.
				minThreadPageNo = DEFAULT_PAGE_NO_THRED_EXISTS;
			}else{
				minThreadPageNo = DEFAULT_PAGE_NO_THRED_NOT_EXISTS;
			}
			// Example: total 45 gives max 3. A current page of 5 is clamped to 3, and 0 is raised
			// to 1.
			maxThreadPageNo = GetAllPageCount(ONE_PAGE_THREAD_COUNT, totalThreadCount);
			currentThreadPageNo = Mathf.Clamp(currentThreadPageNo, minThreadPageNo, maxThreadPageNo);
			
			//グリットを切り離して、非表示にする。
			PageNoManagerScript.instance.DetachGridRootChildObject(gridThreadList, true);
			
			// One link per entry in this response, named ThreadLink-0, ThreadLink-1 and so on.
			// Setting parent keeps the world scale, so the local scale is reset to one afterwards.
			for(int i=0; i<jsonThreadList.Count; i++){
				GameObject thread = Instantiate(prefabThreadLink) as GameObject;
				thread.name = "ThreadLink-" + i.ToString();
				thread.transform.parent = gridThreadList.transform;
				thread.transform.localScale = Vector3.one;
				ThreadInfoScript threadInfo = thread.GetComponent<ThreadInfoScript>();
				JSONObject jsonThreadInfo = jsonThreadList[i];
				threadInfo.ThreadId = jsonThreadInfo.GetField("thread_id").str; 
				threadInfo.Title = jsonThreadInfo.GetField("title").str;
				// This key is hyphenated, unlike the underscore keys around it. The JSON number is
				// read as a float and truncated to int.
				threadInfo.ResNum = (int) jsonThreadInfo.GetField("res-num").n; //!< 総書き込み数
				// FORMAT_THREAD_TITLE gives the title followed by the post count in parentheses,
				// for example "Foo(12)".
				string formatTitle = string.Format(FORMAT_THREAD_TITLE, threadInfo.Title, threadInfo.ResNum);
				thread.transform.FindChild("Title").gameObject.GetComponent<UILabel>().text = formatTitle;
				
				// Each link calls OnClickButtonThreadLink with its own GameObject, whose
				// ThreadInfoScript was just filled.
				PageNoManagerScript.instance.SetEventListener(thread, this, METHOD_NAME_ON_CLICK_BUTTON_THREAD_LINK);
			}
			
			// Numbered links are built horizontally from the clamped page and bounds. Each link
			// calls OnClickPagingNo.
			PageNoManagerScript.instance.CreatePagingLinkSerialNumber(gridPagingThreadList, currentThreadPageNo, minThreadPageNo, maxThreadPageNo, METHOD_NAME_ON_CLICK_PAGING_NO, this, PageNoManagerScript.PaginngDirectsion.Horizontal);

		}
		// Reposition runs first, so the new rows are laid out before the scroll view resets to the
		// start of its content.
		gridThreadList.GetComponent<UIGrid>().Reposition();
		scrollViewScreen.ResetPosition();
		SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[(int) SEResource.Touch], 1);
	}
}
