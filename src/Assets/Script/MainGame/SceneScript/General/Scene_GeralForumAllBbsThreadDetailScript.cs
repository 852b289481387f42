/*
 * Drives the thread-detail screen of a bulletin board. It requests one page of posts from
 * bbs/start_thread.php, optionally with a search word, rebuilds the post grid from the JSON reply,
 * and wires per-post buttons for report, delete, bookmark, reply, profile link and >>N reply
 * links. The entry methods and paging handlers set shared state (taskTargetThreadId,
 * currentSubmissionPageNo, the min/max page numbers and the search flag), and
 * SetWindowSubmissionList reads it when each coroutine's response arrives. A slide-out popup menu
 * decides which row buttons show: a menu button stores popUpCloseKind, and ScrollEndPopUpMenuClose
 * applies the matching toggle. Bookmarks live in PlayerPrefs as three comma-separated lists
 * aligned by position (thread id, page number, post id), and a profile jump saves thread, post id
 * and post number so the list can be reopened and centred on return.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using GameManager;

/// <summary>
/// 悟の酒場（全体掲示版_スレッド詳細）スクリプト
/// </summary>
public class Scene_GeralForumAllBbsThreadDetailScript : MonoBehaviour
{
	/// <summary>
	/// ポップアップウィンドウの返信通知ウィンドウに表示するテキストの高さの初期値
	/// </summary>
	private const int DEFAULT_POP_UP_WINDOW_SUBMISSION_TEXT_HEIGHT = 88;
	
	/// <summary>
	/// 書き込み可能状態
	/// </summary>
	private const int ENABLE_SUBMIT_STATE = 1;
	
	/// <summary>
	/// スレッドIDの存在しないIndex値
	/// </summary>
	private const int INDEX_NOT_EXISTS_THREAD_ID = -1;
	
	/// <summary>
	/// 書込み削除のキー
	/// </summary>
	private const string SUBMISSION_DELETE_PLAYER_ID = "0";
	
	/// <summary>
	/// プロフィール遷移前に保持していたスレッドIDキー（※GameParameterManagerScript のKEY_PROFILE_RETURN_PARAM_THREAD_ID と同一の値であること）
	/// </summary>
	public const string KEY_PROFILE_RETURN_PARAM_THREAD_ID = "KeyProfileReturnParamThreadId";
	
	/// <summary>
	/// プロフィール遷移前に保持していた投稿IDキー（※GameParameterManagerScript のKEY_PROFILE_RETURN_PARAM_SUBMISSION_ID と同一の値であること）
	/// </summary>
	public const string KEY_PROFILE_RETURN_PARAM_SUBMISSION_ID = "KeyProfileReturnParamSubmissionId";
	
	/// <summary>
	/// プロフィール遷移前に保持していた投稿名キー（※GameParameterManagerScript のKEY_PROFILE_RETURN_PARAM_SUBMISSION_NO と同一の値であること）
	/// </summary>
	public const string KEY_PROFILE_RETURN_PARAM_SUBMISSION_NO = "KeyProfileReturnParamSubmissionNo";
	
	/// <summary>
	/// ブックマーク保存時に保持するスレッドIDキー
	/// </summary>
	public const string KEY_BOOK_MARK_THREAD_ID = "KeyBookMarkThreadId";
	
	/// <summary>
	/// ブックマーク保存時に保持する書き込みページNoキー.
	/// </summary>
	public const string KEY_BOOK_MARK_PAGE_NO = "KeyBookMarkPageNo";
	
	/// <summary>
	/// ブックマーク保存時に保持する投稿IDキー
	/// </summary>
	public const string KEY_BOOK_MARK_SUBMISSION_ID = "KeyBookMarkSubmissionId";
	
	/// <summary>
	/// ページングボタンが押されたときのメソッド名（書き込み一覧 - 前へ）
	/// </summary>
	private const string METHOD_NAME_ON_CLICK_PAGING_SUBMISSION_PREV = "OnClickPagingSubmissionPrev";
	
	/// <summary>
	/// ページングボタンが押されたときのメソッド名（書き込み一覧 - 次へ）
	/// </summary>
	private const string METHOD_NAME_ON_CLICK_PAGING_SUBMISSION_NEXT = "OnClickPagingSubmissionNext";
	
	/// <summary>
	/// ページングボタンが押されたときのメソッド名（番号指定）
	/// </summary>
	private const string METHOD_NAME_ON_CLICK_PAGING_NO = "OnClickPagingNo";
	
	/// <summary>
	/// 「通報」ボタンが押されたときのメソッド名
	/// </summary>
	private const string METHOD_NAME_ON_CLICK_BUTTON_REPORT = "OnClickButtonReport";
	
	/// <summary>
	/// 「削除」ボタンが押されたときのメソッド名
	/// </summary>
	private const string METHOD_NAME_ON_CLICK_BUTTON_DELETE = "OnClickButtonDelete";
	
	/// <summary>
	/// 「プロフィールリンク」ボタンが押されたときのメソッド名
	/// </summary>
	private const string METHOD_NAME_ON_CLICK_BUTTON_PROFILE_LINK = "OnClickButtonProfileLink";
	
	/// <summary>
	/// 「返信ボタン」ボタンが押されたときのメソッド名
	/// </summary>
	private const string METHOD_NAME_ON_CLICK_BUTTON_SUBMISSION_REPLY = "OnClickButtonSubmissionReply";
	
	/// <summary>
	/// 「ブックマーク」ボタンが押されたときのメソッド名
	/// </summary>
	private const string METHOD_NAME_ON_CLICK_BUTTON_SUBMISSION_BOOK_MARK = "OnClickButtonSubmitBookmark";
	
	/// <summary>
	/// 「リプライ - 投稿番号リンク」ボタンが押されたときのメソッド名
	/// </summary>
	private const string METHOD_NAME_ON_CLICK_BUTTON_REPLY_NO_LINK = "OnClickButtonReplyNoLink";
	
	/// <summary>
	/// 投稿者名を表示するフォーマット
	/// </summary>
	private const string SUBMISSION_DEFAULT_FORMAT = "{0}:{1}\n" + "投稿:{2}\n" + "{3}";
	
	/// <summary>
	/// 書き込みフッダー部情報を表示するフォーマット
	/// </summary>
	private const string SUBMISSION_FOOTER_INFO_FORMAT = "{0}\n{1}";
	
	/// <summary>
	/// プロフィールリンクに表示するプレイヤー名のフォーマット
	/// </summary>
	private const string FORMAT_PROFILE_LINK_USER_NAME = "{0}さんの";
	
	/// <summary>
	/// 書き込み一覧の余白高さ
	/// </summary>
	private const int MARGIN_SUBMITTION_HEIGHT = 6;
	
	/// <summary>
	/// 書き込みが存在しない場合のページ数
	/// </summary>
	private const int DEFAULT_PAGE_NO_SUBMISSION_NOT_EXISTS = 0;
	
	/// <summary>
	/// 書き込みが存在する場合のページ数
	/// </summary>
	private const int DEFAULT_PAGE_NO_SUBMISSION_EXISTS = 1;
	
	/// <summary>
	/// 一画面表示する書き込みの件数
	/// </summary>
	private const int ONE_PAGE_ELEMENT_COUNT = 20;
	
	/// <summary>
	/// 書き込み一覧表示の最大件数
	/// </summary>
	public const int MAX_SUBMISSION_COUNT = 1000;
	
	/// <summary>
	/// 書き込みを表示できるページ数の最大値
	/// </summary>
	private const int MAX_SUBMISSON_PAGE_COUNT = 50;
	
	/// <summary>
	/// 保存できるブックマークの最大数
	/// </summary>
	private const int MAX_BOOK_MARK_SAVE_COUNT = 1;
	
	/// <summary>
	/// ブックマーク保存時のカンマデミリタ
	/// </summary>
	private const char BOOK_MARK_PARAM_COL_SEPARATOR = ',';
	
	/// <summary>
	/// ポップアップメニュー返信通知ウィンドウのタッチブロック - 開く
	/// </summary>
	private const int POP_UP_WINDOW_REPLY_STATE_OPEN = 1;
	
	/// <summary>
	/// ポップアップメニュー返信通知ウィンドウのタッチブロック - 閉じる
	/// </summary>
	private const int POP_UP_WINDOW_REPLY_STATE_CLOSE = 0;
	
	/// <summary>
	/// 正規表現パターン - Postの改行
	/// </summary>
	private readonly Regex REGEX_SUBMISSION_PATTERN = new Regex(">>\\d*\\n");
	
	/// <summary>
	/// 正規表現パターン - Post番号
	/// </summary>
	private readonly Regex REGEX_SUBMISSION_NO_PATTERN = new Regex("\\d+");
	
	/// <summary>
	/// ウィンドウデフォルトサイズ
	/// </summary>
	private readonly Vector3 WINDOW_SIZE = new Vector3(625.0f, 823.0f, 0.0f);
	
	/// <summary>
	/// スクロールビューデフォルトサイズ
	/// </summary>
	private readonly Vector3 SCROLL_VIEW_SIZE = new Vector3(550.0f, 724.0f, 0.0f);
	
	/// <summary>
	/// ページングオブジェクトのデフォルト座標位置
	/// </summary>
	private readonly Vector3 POS_OBJ_PAGING = new Vector3(0.0f, -445.0f, 0.0f);
	
	/// <summary>
	/// スクロールバーの位置
	/// </summary>
	private readonly Vector3 SCROLL_BAR_POS = new Vector3(524.0f, 48.0f, 0.0f);
	
	/// <summary>
	/// スクロールバーのデフォルトサイズ
	/// </summary>
	private readonly Vector3 SCROLL_BAR_SIZE = new Vector3(35.0f, 720.0f);
	
	/// <summary>
	/// ポップアップメニュー返信通知ウィンドウのデフォルトサイズ
	/// </summary>
	private readonly Vector3 POP_UP_WINDOW_SUBMISSION_SIZE = new Vector3(495.0f, 120.0f, 0.0f);
	
	/// <summary>
	/// ポップアップメニュー返信通知ウィンドウのデフォルトポジション
	/// </summary>
	private readonly Vector3 POP_UP_WINDOW_SUBMISSION_POS = new Vector3(0.0f, 350.0f, 0.0f);
	
	/// <summary>
	/// ポップアップメニュー返信通知ウィンドウのテキストのデフォルトポジション
	/// </summary>
	private readonly Vector3 POP_UP_WINDOW_SUBMISSION_TEXT_POS = new Vector3(-232.0f, 107.0f, 0.0f);

	/// <summary>
	/// 【UI】スレッド詳細ウィンドウ
	/// </summary>
	[SerializeField]
	private GameObject windowAllBbsThreadDetail = default(GameObject);
	
	/// <summary>
	/// 【Prefab】ページングリンクボタン
	/// </summary>
	[SerializeField]
	private GameObject prefabButtonPageLink = default(GameObject);
	
	/// <summary>
	/// 【Prefab】書き込み
	/// </summary>
	[SerializeField]
	private GameObject prefabSubmisson = default(GameObject);

	/// <summary>
	/// 【UI】書き込み一覧グリッド
	/// </summary>
	[SerializeField]
	private GameObject gridSubmissionList = default(GameObject);
	
	/// <summary>
	/// 【UI】ページング番号一覧グリッド
	/// </summary>
	[SerializeField]
	private GameObject gridPagingSubmission = default(GameObject);
	
	/// <summary>
	/// 【UI】ノンページングスクロール番号一覧グリッド
	/// </summary>
	[SerializeField]
	private GameObject gridPageNo = default(GameObject);
	
	/// <summary>
	/// 【UI】書き込み一覧スクロールビュー
	/// </summary>
	[SerializeField]
	private UIScrollView uiScrollViewWindowSubmissionList = default(UIScrollView);
	
	/// <summary>
	/// 【UI】タイトルテキスト
	/// </summary>
	[SerializeField]
	private UILabel uiLabelThreadTitle = default(UILabel);
	
	/// <summary>
	/// 【UI】ページング - 前へボタン
	/// </summary>
	[SerializeField]
	private GameObject buttonPagingPrev = default(GameObject);
	
	/// <summary>
	/// 【UI】ページング - 次へボタン
	/// </summary>
	[SerializeField]
	private GameObject buttonPagingNext = default(GameObject);
	
	/// <summary>
	/// 【UI】ページング全体のオブジェクト
	/// </summary>
	[SerializeField]
	private GameObject objPaging = default(GameObject);
	
	/// <summary>
	/// 【UI】ポップアップメニューウィンドウ全体のオブジェクト
	/// </summary>
	[SerializeField]
	private GameObject objWindowPopUpMenuThreadDetail = default(GameObject);
	
	/// <summary>
	/// 【UI】ポップアップメニュー枠のオブジェクト
	/// </summary>
	[SerializeField]
	private GameObject outFramePopUpMenu = default(GameObject);
	
	/// <summary>
	/// 【UI】ポップアップメニュータッチブロックのオブジェクト
	/// </summary>
	[SerializeField]
	private GameObject objPopUpMenuTouchBlock = default(GameObject);
	
	/// <summary>
	/// 【UI】クイックブックマークオブジェクトのボタン
	/// </summary>
	[SerializeField]
	private GameObject objButtonQuickBookmark = default(GameObject);
	
	/// <summary>
	/// 【UI】ウィンドウ背景シート
	/// </summary>
	[SerializeField]
	private UISprite uiSpriteWindowBackShett = default(UISprite);

	/// <summary>
	/// 【UI】パネルスクロールビュー
	/// </summary>
	[SerializeField]
	private UIPanel uiPanelScrollView = default(UIPanel);
	
	/// <summary>
	/// 【UI】パネルスクロールバー
	/// </summary>
	[SerializeField]
	private GameObject objScrollBar = default(GameObject);
	
	/// <summary>
	/// 【UI】パネルスクロールオブジェクト
	/// </summary>
	[SerializeField]
	private GameObject objPanelScroll = default(GameObject);

	/// <summary>
	/// 【UI】ドラッグエリアオブジェクト
	/// </summary>
	[SerializeField]
	private GameObject objDragArea = default(GameObject);
	
	/// <summary>
	/// 【UI】スクロールバー
	/// </summary>
	[SerializeField]
	private UIScrollBar uiScrollBarThreadList = default(UIScrollBar);

	/// <summary>
	/// 【UI】ポップアップメニュー - 返信ボタン
	/// </summary>
	[SerializeField]
	private UIButton uiButtonPopupMenuSubmit = default(UIButton);
	
	/// <summary>
	/// 【UI】ポップアップメニュー - 返信ボタン
	/// </summary>
	[SerializeField]
	private UIButton uiButtonPopupMenuSubmitReply = default(UIButton);

	/// <summary>
	/// 【UI】プロフィール遷移確認ウィンドウ
	/// </summary>
	[SerializeField]
	private GameObject windowCheckProfileLinkTransition = default(GameObject);
	
	/// <summary>
	/// 【UI】Uiスクロールのセンタリングコンポーネント
	/// </summary>
	[SerializeField]
	private UICenterOnChild uiCenterOnChilid = default(UICenterOnChild);
	
	/// <summary>
	/// 【UI】ポップアップメニュー内ボタンを格納する親オブジェクト
	/// </summary>
	[SerializeField]
	private GameObject objPopUpMenuButtonParent = default(GameObject);	

	/// <summary>
	/// 【UI】ポップアップメニュー内ボタンの開始状態 - 開く
	/// </summary>
	[SerializeField]
	private GameObject objPopUpMenuButtonScrollStartOpen = default(GameObject);

	
	/// <summary>
	/// 【UI】ポップアップメニュー内ボタンの開始状態 - 閉じる
	/// </summary>
	[SerializeField]
	private GameObject objPopUpMenuButtonScrollStartClose = default(GameObject);
	
	/// <summary>
	/// 【UI】ポップアップメニュー返信通知ウィンドウ - 全体のオブジェクト
	/// </summary>
	[SerializeField]
	private GameObject objWindowPopUpSubmissionNoReply = default(GameObject);
	
	/// <summary>
	/// 【UI】ポップアップメニュー返信通知ウィンドウ - 番号付きテキストのオブジェクト
	/// </summary>
	[SerializeField]
	private GameObject objLabelSubmissionNoPopUpWindowReply = default(GameObject);
	
	/// <summary>
	/// 【UI】ポップアップメニュー返信通知ウィンドウ - 番号付きテキスト
	/// </summary>
	[SerializeField]
	private UILabel uiLabelSubmissionNoPopUpWindowReply = default(UILabel);
	
	/// <summary>
	/// 【UI】ポップアップメニュー返信通知ウィンドウ - 背景シート
	/// </summary>
	[SerializeField]
	private UISprite uiSpritePopUpWindowSubmissionBackSheet = default(UISprite);
	
	/// <summary>
	/// 【UI】ポップアップメニュー返信通知ウィンドウ - 背景シート全体のオブジェクト
	/// </summary>
	[SerializeField]
	private GameObject objWindowPopUpSubmissionNoReplyBackSheet = default(GameObject);
	
	/// <summary>
	/// 【UI】ポップアップメニュー返信通知ウィンドウ - タッチブロックのオブジェクト
	/// </summary>
	[SerializeField]
	private GameObject objTouchBlockWindowPopUpSubmissionNoReply = default(GameObject);

	
	/// <summary>
	/// 【Prefab】投稿番号返信リンクボタン
	/// </summary>
	[SerializeField]
	private GameObject objPrefabSubmitReplyNo = default(GameObject);
	
	/// <summary>
	/// 【Prefab】通常テキスト
	/// </summary>
	[SerializeField]
	private GameObject objPrefabSubmitText = default(GameObject);
	
	/// <summary>
	/// 【UI】タッチ判定のターゲットパネル
	/// </summary>
	[SerializeField]
	private GameObject targetPanel = default(GameObject);
	
	/// <summary>
	/// 【カメラ】カメラ
	/// </summary>
	[SerializeField]
	private Camera m_camera = default(Camera);
	
	/// <summary>
	/// 【UI】タッチ判定のターゲットパネル
	/// </summary>
	[SerializeField]
	private GameObject m_targetPanel = default(GameObject);
	
	/// <summary>
	/// 【ポジションデータ】返信ウィンドウの画面枠座標
	/// </summary>
	[SerializeField]
	private GameObject objBorderPosPopUpWindow = default(GameObject);
	
	/// <summary>
	/// 【UI】プロフィール遷移確認テキスト（対象ハンドル名）
	/// </summary>
	[SerializeField]
	private UILabel uiLabelCheckProfileLinkTransitionHandleName = default(UILabel);
	
	/// <summary>
	/// 【UI】書き込みが存在しませんウィンドウ
	/// </summary>
	[SerializeField]
	private GameObject objWindowNotFoundSubmission = default(GameObject);
	
	/// <summary>
	/// 書き込み一覧の現在表示している書き込みページ番号
	/// </summary>
	private int currentSubmissionPageNo;
	
	/// <summary>
	/// 書き込み一覧 - ページングリンクの最小ページ番号
	/// </summary>
	private int minSubmissionPageNo;
	
	/// <summary>
	/// 書き込み一覧 - ページングリンクの最大ページ番号
	/// </summary>
	private int maxSubmissionPageNo;
	
	/// <summary>
	/// 書き込み一覧 - 全書き込みの件数
	/// </summary>
	private int allSubmitCount;
	
	/// <summary>
	/// ウィンドウ - プレイトゥイーン
	/// </summary>
	private UIPlayTween uiPlayTween;
	
	/// <summary>
	/// スレッドID
	/// </summary>
	private string taskTargetThreadId;
	
	/// <summary>
	/// FLAG（報告）と「（削除）」のトグル用フラグ
	/// </summary>
	private bool toggleOnButtonReportOrDelete;
	
	/// <summary>
	/// 「ブックマーク」のトグル用フラグ
	/// </summary>
	private bool toggleOnButtonBookmark;

	/// <summary>
	/// 「投稿返信」のトグル用フラグ
	/// </summary>
	private bool toggleOnButtonSubmissionReply;
	
	/// <summary>
	/// 検索ワード
	/// </summary>
	private string searchSubmissionWord = string.Empty;
	
	/// <summary>
	/// 保存スレッドID
	/// </summary>
	private string bookmarkThreadId;
	
	/// <summary>
	/// 保存書き込みページ番号
	/// </summary>
	private int bookmarkPageNo;
	
	/// <summary>
	/// 保存プレイヤーID
	/// </summary>
	private string bookmarkPlayerId;
	
	/// <summary>
	/// クイックセーブの有効フラグ
	/// </summary>
	private bool enableQuickSave;

	/// <summary>
	/// ポップアップメニューの開き方のフラグ
	/// </summary>
	public enum TweenPosWindowKind
	{
		/// <summary>
		/// Open is set when the menu slide-out starts and again when it ends. Close is the initial
		/// value and is restored by InitThreadDetailParam and on closing. OnClickButtonMenu reads
		/// this value to choose between sliding the menu out and sliding it in.
		/// </summary>
		Open = 0,
		Close,
	};

	/// <summary>
	/// ポップアップメニューの閉じる方(押したボタン)のフラグ
	/// </summary>
	public enum PopUpCloseKind
	{
		/// <summary>
		/// A menu button stores this just before the close slide. ScrollEndPopUpMenuClose reads it
		/// to decide which row buttons to toggle. Menu matches none of its branches, so closing
		/// from the menu button itself toggles no row buttons.
		/// </summary>
		ReportOrDelete = 0,
		Bookmark,
		SubmissionReply,
		Menu,
	};

	
	/// <summary>
	/// ポップアップメニューの開き方閉じ方を表すフラグ
	/// </summary>
	private TweenPosWindowKind tweenPosWindowKind = TweenPosWindowKind.Close;
	
	/// <summary>
	/// ポップアップメニュー - 閉じるボタンの種類
	/// </summary>
	private PopUpCloseKind popUpCloseKind;
	
	/// <summary>
	/// グリッド内に配置されているブックマークボタン
	/// </summary>
	private List<GameObject> listButtonBookmark = new List<GameObject>();
	
	/// <summary>
	/// グリッド内に配置されている削除ボタン
	/// </summary>
	private List<GameObject> listBookmarkDelete = new List<GameObject>();
	
	/// <summary>
	/// グリッド内に配置されている通報ボタン
	/// </summary>
	private List<GameObject> listBookmarkReport = new List<GameObject>();
	
	/// <summary>
	/// グリッド内に配置されているレス返信ボタン
	/// </summary>
	private List<GameObject> listButtonSubmissionReply = new List<GameObject>();
	
	/// <summary>
	/// 返信ウィンドウ用のスクロールバーポジション
	/// </summary>
	private float scrollBarValueKeep = 1.0f;
	
	/// <summary>
	/// ページング情報を更新するかのフラグ
	/// </summary>
	private bool enbaleUpdatePageKeep;
	
	/// <summary>
	/// 書き込み可能フラグ
	/// </summary>
	private int enableWriteState;
	
	/// <summary>
	/// プロフィールリンク遷移用の書き込み情報格納オブジェクト
	/// </summary>
	private SubmissionDetailInfoScript taskProfileLinkSubmissionDetailInfo;
	
	/// <summary>
	/// 書き込み一覧検索フラグ
	/// </summary>
	private bool isOnPushStateSearchButton;
	
	/// <summary>
	/// プロフィール画面から戻ってきた際のセンタリングを行うフラグ
	/// </summary>
	private bool enableCenteringSubmissionList;
	
	/// <summary>
	/// ポップアップ返信を開いている状態フラグ
	/// </summary>
	private bool isOpenWindowPopUpSubmissionNoReply;
	
	/// <summary>
	/// 書き込み情報を格納オブジェクト
	/// </summary>
	private SubmissionDetailInfoScript taskTargetSubmissionDetailInfo;
	
	/// <summary>
	/// 初期化処理
	/// </summary>
	private void Start()
	{
		// The serialized label is replaced by the UILabel found on
		// objLabelSubmissionNoPopUpWindowReply. OpenWindowPopUpSubmissionNoReply writes the popup
		// text into that component and measures its height.
		this.uiLabelSubmissionNoPopUpWindowReply = this.objLabelSubmissionNoPopUpWindowReply.GetComponent<UILabel>();
		// uiPlayTween has to be fetched here, before any bookmark tap or reply popup calls Play on
		// it.
		this.InitWindowUiPlayTween();
		// Whenever UICenterOnChild finishes centering, OnCenterBookMarkSubmission clears the
		// profile-return centering flag, so that centering happens only once per return.
		this.uiCenterOnChilid.onCenter = OnCenterBookMarkSubmission;
	}
	
	/// <summary>
	/// スクロールバーのパラメータセットを行う
	/// </summary>
	private void SetScrollBarParam()
	{
		// Called from SetUiParams on every list load, so the bar is put back at (524, 48) each
		// time the grid is rebuilt.
		this.objScrollBar.transform.localPosition = this.SCROLL_BAR_POS;
		GameObject objInScrollBarBack = this.objScrollBar.transform.FindChild("Background").gameObject;
		// autoResizeBoxCollider is turned off on both sprites before the sizes below are set. The
		// colliders then keep the explicit 35 x 720 size instead of following the sprite
		// dimensions.
		objInScrollBarBack.GetComponent<UISprite>().autoResizeBoxCollider = false;
		GameObject objInScrollBarFore = this.objScrollBar.transform.FindChild("Foreground").gameObject;
		objInScrollBarFore.GetComponent<UISprite>().autoResizeBoxCollider = false;
		// Track height and collider height both use SCROLL_BAR_SIZE.y (720), which matches the
		// 720-high clip area set in SetScrollViewParam.
		objInScrollBarBack.GetComponent<UISprite>().height = (int)this.SCROLL_BAR_SIZE.y;
		objInScrollBarBack.GetComponent<BoxCollider>().size = this.SCROLL_BAR_SIZE;
		objInScrollBarFore.GetComponent<UISprite>().height = (int)this.SCROLL_BAR_SIZE.y;
		objInScrollBarFore.GetComponent<BoxCollider>().size = this.SCROLL_BAR_SIZE;
	}
	
	/// <summary>
	/// スクロールビューのパラメータセットを行う
	/// </summary>
	private void SetScrollViewParam()
	{
		// The panel is looked up from objPanelScroll here. Inside this method the local variable
		// shadows the serialized uiPanelScrollView field.
		UIPanel uiPanelScrollView = objPanelScroll.GetComponent<UIPanel>();
		// Clips the list to a 550 x 720 area centred 30 units below the panel origin, so rows
		// outside it are hidden while scrolling.
		uiPanelScrollView.SetRect(0.0f, -30.0f, 550.0f, 720.0f);
		// The drag collider (563 x 735) is a little larger than the 550 x 720 clip area and covers
		// its edges.
		objDragArea.transform.localPosition = new Vector3(-20.0f, -425.0f, 0.0f);
		objDragArea.GetComponent<BoxCollider>().size = new Vector3(563.0f, 735.0f);
	}
	
	/// <summary>
	/// Preferncesのデータを初期化する
	/// </summary>
	private void ResetPrefs()
	{
		// All three parallel bookmark lists are deleted together, so no list is left misaligned
		// with the others. Save writes the change out immediately.
		PlayerPrefs.DeleteKey(KEY_BOOK_MARK_THREAD_ID);
		PlayerPrefs.DeleteKey(KEY_BOOK_MARK_PAGE_NO);
		PlayerPrefs.DeleteKey(KEY_BOOK_MARK_SUBMISSION_ID);
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// 更新処理
	/// </summary>
	private void Update()
	{
		// Polls for taps every frame. A tap on a >>N link therefore places the reply popup at the
		// tap height before that link's response opens it.
		this.InputTouchTask();
	}

	/// <summary>
	/// 【取得】AllSubmitCount:書き込み一覧 - 全書き込みの件数
	/// </summary>
	public int AllSubmitCount
	{
		get
		{
			// Holds the total post count from the last successful response.
			// SetWindowSubmissionList overwrites it on each load.
			return this.allSubmitCount;
		}

		set
		{
			// Writing this does not recompute maxSubmissionPageNo. That only happens inside
			// SetWindowSubmissionList.
			this.allSubmitCount = value;
		}
	}
	
	/// <summary>
	/// ウィンドウポジション用のプレイトゥインアニメコンポーネントを取得する
	/// </summary>
	private void InitWindowUiPlayTween()
	{
		// This one UIPlayTween is shared. The bookmark marker uses group 0, and the reply popup
		// opens with group 1 and closes with group 0. Each caller sets tweenTarget and tweenGroup
		// before Play.
		this.uiPlayTween = base.gameObject.GetComponent<UIPlayTween>();
	}
	
	/// <summary>
	/// ポップアップメニュー開く時の処理
	/// </summary>
	public void ScrollEndPopUpMenuOpen()
	{
		// ポップアップメニューを開いている状態にする
		this.tweenPosWindowKind = TweenPosWindowKind.Open;
		
		// タッチブロックを解除する
		this.objPopUpMenuTouchBlock.SetActive(false);
	}
	
	/// <summary>
	/// ポップアップメニュー閉じる時の処理
	/// </summary>
	public void ScrollEndPopUpMenuClose()
	{
		// 返信ボタンの表示・非表示の切り替えを有効にする切り替えを行う
		if (this.popUpCloseKind == PopUpCloseKind.SubmissionReply)
		{
			// Only one of the three branches can run, because popUpCloseKind holds a single value.
			// For the Menu kind the method only hides the frame and lifts the touch block.
			this.ShowToggleSubmissionReplyButton();
		}

		// ブックマークボタン表示・非表示の切り替えを有効にする切り替えを行う
		if (this.popUpCloseKind == PopUpCloseKind.Bookmark)
		{
			// This toggle also hides the report/delete and reply buttons and resets their flags;
			// see ShowToggleButtonBookmark.
			this.ShowToggleButtonBookmark();
		}

		// 通報・削除ボタン表示・非表示の切り替えを有効にする切り替えを行う
		if (this.popUpCloseKind == PopUpCloseKind.ReportOrDelete)
		{
			// Shows Delete on the user's own posts and Report on everyone else's, or hides both on
			// the next call.
			this.ShowToggleReportOrDeleteButton();
		}
		
		// ポップアップメニューを閉じた状態にする
		this.tweenPosWindowKind = TweenPosWindowKind.Close;
		
		// オブジェクトを非表示にする
		this.outFramePopUpMenu.SetActive(false);
		
		// タッチブロックを解除する
		this.objPopUpMenuTouchBlock.SetActive(false);
	}
	
	/// <summary>
	/// 「通報」ボタンが押された時の処理
	/// </summary>
	/// <param name="obj">「通報」ボタンのオブジェクト</param>
	public void OnClickButtonReport(GameObject obj)
	{
		// The button sits two levels below the post row, so parent.parent is the row that carries
		// SubmissionDetailInfoScript. The row is kept in taskTargetSubmissionDetailInfo, which
		// OpenWindowAllBbsThreadDetailKeep later reads to work out the page to reopen.
		this.taskTargetSubmissionDetailInfo = obj.transform.parent.parent.GetComponent<SubmissionDetailInfoScript>();
		// OpenWindowReport is handled by another component on this GameObject and receives the
		// row's info.
		base.gameObject.SendMessage("OpenWindowReport", this.taskTargetSubmissionDetailInfo);
	}
	
	/// <summary>
	/// 一番下の「ブックマーク」ボタン押された時の処理
	/// </summary>
	/// <param name="obj">「ブックマーク」ボタンのボタン</param>
	public void OnClickButtonSubmitBookmark(GameObject obj)
	{
		//現在のブックマークしているボタンを非表示にする
		SubmissionDetailInfoScript info = obj.transform.parent.parent.GetComponent<SubmissionDetailInfoScript>();
		// Hides the Bookmark marker on every row in the grid, so afterwards only the tapped post
		// shows one.
		int childCount = this.gridSubmissionList.transform.childCount;
		for(int i=0; i<childCount;i++)
		{
			// Each row prefab must have a direct child named Bookmark. FindChild returns null
			// otherwise, and .gameObject would then throw.
			GameObject childGameObject = this.gridSubmissionList.transform.GetChild(i).FindChild("Bookmark").gameObject;
			childGameObject.SetActive(false);
		}
		
		// ブックマークオブジェクトを表示させる
		GameObject selectObject = obj.transform.parent.parent.FindChild("Bookmark").gameObject;
		// Shows the tapped row's marker, then animates it with tween group 0 through the shared
		// uiPlayTween.
		selectObject.SetActive(true);
		this.uiPlayTween.tweenTarget = selectObject;
		this.uiPlayTween.tweenGroup = 0;
		// Played in the forward direction. The save that follows stores the post id, thread id and
		// currentSubmissionPageNo, and that page is what the quick-jump button later requests.
		this.uiPlayTween.Play(true);
		
		// ブックマーク情報を保存する
		this.CheckExistsAddSaveBookmarkInfo(info.Id, this.taskTargetThreadId, this.currentSubmissionPageNo);
		
		// 他のブックマークボタンを押せないようにする
		this.DisableButtonBookmark();
	}
	
	/// <summary>
	/// ポップアップメニューを閉じるのを共通化する
	/// </summary>
	private void CommonPopUpMenuClose()
	{
		// ボタンクリック時にスクロールを閉じるモーション
		this.objPopUpMenuButtonParent.BroadcastMessage("MessagingScrollClose");
		
		// ボタンを押した音
		Utage.SoundManager.GetInstance().PlaySE(
			GameManager.defineManagerScript.SEResourcePath[(int)GameManager.SEKind.SE_SLIDE_CLOSE],
			1);
	}

	/// <summary>
	/// 「メニュー」ボタンが押された時の処理
	/// </summary>
	public void OnClickButtonMenu()
	{
		// ポップアップメニューボタンを押した際の共通処理
		this.OnClickCommonPopUpMenuButton();
		
		// メニューウィンドウがまだ開かれていない時、
		if (this.tweenPosWindowKind == TweenPosWindowKind.Close)
		{
			// ボタンの表示・非表示切り替えフラグを初期状態にする
			this.outFramePopUpMenu.SetActive(true);
			// The frame is made visible first. The buttons then receive the reset-start message
			// before the open message, so every opening begins from the reset state.
			this.objPopUpMenuButtonParent.BroadcastMessage("MessagingBroadCastResetScrollStart");
			
			// ボタンクリック時にスクロールを開くモーション
			this.objPopUpMenuButtonParent.BroadcastMessage("MessagingScrollOpen");
			// Open is set as the slide starts. ScrollEndPopUpMenuOpen sets it again and lifts the
			// touch block that OnClickCommonPopUpMenuButton turned on above.
			this.tweenPosWindowKind = TweenPosWindowKind.Open;
			
			// ボタンを押した音
			Utage.SoundManager.GetInstance().PlaySE(
				GameManager.defineManagerScript.SEResourcePath[(int)GameManager.SEKind.SE_SLIDE_OPEN],
				1);
		}
		// メニューウィンドウが開かれている時、
		else if (this.tweenPosWindowKind == TweenPosWindowKind.Open)
		{
			// ボタンクリック時にスクロールを閉じるモーション
			this.popUpCloseKind = PopUpCloseKind.Menu;
			// The Menu kind makes ScrollEndPopUpMenuClose skip every row-button toggle.
			// CommonPopUpMenuClose below sends the close broadcast along with the close sound.
			this.objPopUpMenuButtonParent.BroadcastMessage("MessagingScrollClose");
			
			// メニューウィンドウを閉じている状態にする
			this.tweenPosWindowKind = TweenPosWindowKind.Close;

			// ポップアップメニューを閉じる共通処理
			this.CommonPopUpMenuClose();
		}
	}
	
	/// <summary>
	/// 自己の投稿 - 「削除」ボタンが押された時の処理
	/// </summary>
	/// <param name="obj">「削除」ボタンのオブジェクト</param>
	public void OnClickButtonDelete(GameObject obj)
	{
		// Uses the same parent.parent lookup as OnClickButtonReport. OpenWindowDelete receives the
		// row info, which is also kept for OpenWindowAllBbsThreadDetailKeep.
		this.taskTargetSubmissionDetailInfo = obj.transform.parent.parent.GetComponent<SubmissionDetailInfoScript>();
		base.gameObject.SendMessage("OpenWindowDelete", this.taskTargetSubmissionDetailInfo);
	}
	
	/// <summary>
	/// ページング番号ボタンが押された時の処理
	/// </summary>
	/// <param name="objLink">ページング番号ボタンのオブジェクト</param>
	public void OnClickPagingNo(GameObject objLink)
	{
		// ページNoキーが存在しない場合に超えてはいけない範囲を超えないようにクライアント側で計算しXMLを呼び出す
		this.currentSubmissionPageNo = Mathf.Clamp(objLink.GetComponent<PagingLinkScript>().PageNo, this.minSubmissionPageNo, this.maxSubmissionPageNo);
		// currentSubmissionPageNo was just clamped to the range from the last response. For
		// example, with 45 posts (max page 3), a link for page 5 requests page 3.
		SubmissionListInfoScript submissionListInfo = new SubmissionListInfoScript();
		submissionListInfo.PageNo = this.currentSubmissionPageNo;
		submissionListInfo.ThreadId = this.taskTargetThreadId;
		
		// クイック保存情報の有効フラグを未設定する
		this.enableQuickSave = false;
		// Clearing both flags makes SetWindowSubmissionList leave the list at the top instead of
		// centring a bookmark or restoring a saved scroll value.
		this.enbaleUpdatePageKeep = false;
		
		// 書き込みリクエスト
		if (this.isOnPushStateSearchButton)
		{
			// While a search is active, the search request is used, so every page stays filtered
			// by searchSubmissionWord.
			this.StartCoroutine(this.APIRequestSubmissionListSearchWord(submissionListInfo));
		} else {
			// Without an active search, the plain list request is sent for the chosen page.
			this.StartCoroutine(this.APIRequestSubmissionListInfo(submissionListInfo));
		}
	}
	
	/// <summary>
	/// 書き込み一覧 - 対象となるスレッドIDをセットする
	/// </summary>
	/// <param name="taskTargetThreadId">対象となるスレッドID</param>
	public void SetTaskTargetThreadId(string taskTargetThreadId)
	{
		// Only stores the id. No request is sent until one of the open, search or paging methods
		// runs.
		this.taskTargetThreadId = taskTargetThreadId;
	}
	
	/// <summary>
	/// ページング - 前へボタン 押された時の処理
	/// </summary>
	/// <param name="obj">ボタンのオブジェクト</param>
	public void OnClickPagingSubmissionPrev(GameObject obj)
	{
		// ページ番号を減らし、規定外にならない値をXML呼び出しのパラメータに渡す
		this.currentSubmissionPageNo = Mathf.Clamp(this.currentSubmissionPageNo = this.currentSubmissionPageNo - 1, this.minSubmissionPageNo, this.maxSubmissionPageNo);
		// currentSubmissionPageNo was decremented and then clamped. On page 1 with a minimum of 1
		// it stays 1, and page 1 is simply requested again.
		SubmissionListInfoScript submissionListInfo = new SubmissionListInfoScript();
		submissionListInfo.PageNo = this.currentSubmissionPageNo;
		submissionListInfo.ThreadId = this.taskTargetThreadId;
		
		// クイック保存情報の有効フラグを未設定する
		this.enableQuickSave = false;
		// As in OnClickPagingNo, the reloaded page starts scrolled to the top.
		this.enbaleUpdatePageKeep = false;
		
		// 書き込みリクエスト
		if (this.isOnPushStateSearchButton)
		{
			// The search flag decides which request carries the new page number.
			this.StartCoroutine(this.APIRequestSubmissionListSearchWord(submissionListInfo));
		} else {
			this.StartCoroutine(this.APIRequestSubmissionListInfo(submissionListInfo));
		}
	}
	
	/// <summary>
	/// ページング - 次へボタン 押された時の処理
	/// </summary>
	/// <param name="obj">ボタンのオブジェクト</param>
	public void OnClickPagingSubmissionNext(GameObject obj)
	{
		// ページ番号を増やし、規定外にならない値をXML呼び出しのパラメータに渡す
		this.currentSubmissionPageNo = Mathf.Clamp(this.currentSubmissionPageNo = this.currentSubmissionPageNo + 1, this.minSubmissionPageNo, this.maxSubmissionPageNo);
		// Incremented and then clamped, so on the last page (for example page 3 of 3) it stays 3
		// and that page is reloaded.
		SubmissionListInfoScript submissionListInfo = new SubmissionListInfoScript();
		submissionListInfo.PageNo = this.currentSubmissionPageNo;
		submissionListInfo.ThreadId = this.taskTargetThreadId;
		
		// クイック保存情報の有効フラグを未設定する
		this.enableQuickSave = false;
		// Like the other paging handlers, this clears quick-save and scroll keeping so the new
		// page opens at the top.
		this.enbaleUpdatePageKeep = false;
		
		// 書き込みリクエスト
		if (this.isOnPushStateSearchButton)
		{
			this.StartCoroutine(this.APIRequestSubmissionListSearchWord(submissionListInfo));
		} else {
			this.StartCoroutine(this.APIRequestSubmissionListInfo(submissionListInfo));
		}
	}
	
	/// <summary>
	/// 「書き込む」ボタン押された時の処理
	/// </summary>
	public void OnClickButtonSubmission()
	{
		// ポップアップメニューを表示していれば閉じる
		this.DisableWindowPopUpMenu();
		
		// スレッド書き込みに遷移する
		base.gameObject.SendMessage("OpenWindowInputSubmission", this.taskTargetThreadId);
	}
	
	/// <summary>
	/// ポップアップメニューを表示する
	/// </summary>
	public void EnableWindowPopUpMenu()
	{
		// Only shows the frame. It does not change tweenPosWindowKind or slide the buttons out.
		this.outFramePopUpMenu.SetActive(true);
	}
	
	/// <summary>
	/// 悟の酒場（全体掲示板）トップ - 「トップ」ボタン押された時の処理
	/// </summary>
	public void OnClickButtonAllBbsTop()
	{
		// ボタンクリック時の音を鳴らす
		Utage.SoundManager.GetInstance().PlaySE(
			GameManager.defineManagerScript.SEResourcePath[(int)GameManager.SEKind.SE_DECIDE_BUTTON],
			1);
		
		// スレッド詳細ウィンドウを閉じる
		this.windowAllBbsThreadDetail.SetActive(false);
		
		// ポップアップメニューを表示していれば閉じる
		this.DisableWindowPopUpMenu();
		
		// グリッド内のオブジェクトを検索して打ち消す
		GameManager.PageNoManagerScript.instance.DetachGridRootChildObject(this.gridSubmissionList, true);
		
		// 検索バーの値を廃棄する
		base.gameObject.SendMessage("ResetSearchWordInput");
		
		// スレッドトップ一覧ウィンドウに遷移する
		base.gameObject.SendMessage("OpenWindowAllBbsThreadTopPage");
	}
	
	/// <summary>
	/// ポップアップメニュー「ブックマーク」ボタン押された時の時の処理
	/// </summary>
	public void OnClickButtonPopUpMenuBookmark()
	{
		// ポップアップメニューを閉じる際にブックマークボタンを表示するかを切り替えるようにする
		this.popUpCloseKind = PopUpCloseKind.Bookmark;
		
		// ポップアップメニューを閉じるボタンを押した際の共通処理
		this.OnClickCommonPopUpMenuButton();

		// ポップアップメニューを閉じる共通処理
		this.CommonPopUpMenuClose();
	}
	
	/// <summary>
	/// ポップアップメニュー「返信」ボタン押された時の時の処理
	/// </summary>
	public void OnClickButtonPopUpMenuReply()
	{
		// ポップアップメニューを閉じる際に返信ボタンを表示するかを切り替えるようにする
		this.popUpCloseKind = PopUpCloseKind.SubmissionReply;
		
		// ポップアップメニューを閉じるボタンを押した際の共通処理
		this.OnClickCommonPopUpMenuButton();
		
		// ポップアップメニューを閉じる共通処理
		this.CommonPopUpMenuClose();
	}
	
	/// <summary>
	/// ポップアップメニュー「削除」または「通報」ボタン押された時の時の処理
	/// </summary>
	public void OnClickButtonPopUpMenuDeleteOrReport()
	{
		// 自己の書き込みの場合は削除ボタン、それ以外は通報ボタンを表示する
		this.popUpCloseKind = PopUpCloseKind.ReportOrDelete;
		
		// ポップアップメニューを閉じるボタンを押した際の共通処理
		this.OnClickCommonPopUpMenuButton();
		
		// ポップアップメニューを閉じる共通処理
		this.CommonPopUpMenuClose();
	}
	
	/// <summary>
	/// ブックマークボタン表示・非表示の切り替えを有効にする切り替えを行う
	/// </summary>
	private void ShowToggleButtonBookmark()
	{
		// 他のボタンを押せないようにする
		this.DisableButtonReportOrDelete();
		// Hiding the report/delete and reply buttons also resets their toggles to true, so only
		// one kind of row button is visible at a time.
		this.DisableButtonSubmissionReply();
		
		// ブックマークボタン表示・非表示の切り替えを有効にする切り替えを行う
		int childCount = this.gridSubmissionList.transform.childCount;
		for (int i = 0; i < childCount; i++)
		{
			// Finds the button by path under each grid child. listButtonBookmark holds the same
			// objects for the rows built in SetWindowSubmissionList.
			GameObject objButtonBookmark = this.gridSubmissionList.transform.GetChild(i).FindChild("Footer/ButtonBookmark").gameObject;
			// A true toggleOnButtonBookmark means show. From the reset state the first call shows
			// every bookmark button and the next call hides them.
			objButtonBookmark.SetActive(this.toggleOnButtonBookmark);
		}
		// The flag is flipped after being applied, so it always names what the next call will do.
		this.toggleOnButtonBookmark = !this.toggleOnButtonBookmark;
	}

	
	/// <summary>
	/// グリッド内に配置されている共通の「ブックマーク」ボタンの押せない設定を行う
	/// </summary>
	private void DisableButtonBookmark()
	{
		// ブックマークボタンを全て非表示にする
		foreach (GameObject objButtonBookmark in this.listButtonBookmark)
		{
			// Uses the list filled when the rows were built instead of searching the grid. The
			// flag is then reset to true so the next toggle shows the buttons again.
			objButtonBookmark.SetActive(false);
		}
		
		// ブックマークボタンのOn Offフラグを初期化する
		this.toggleOnButtonBookmark = true;
	}
	
	/// <summary>
	///  グリッド内に配置されている共通の「返信」ボタンの押せない設定を行う
	/// </summary>
	private void DisableButtonSubmissionReply()
	{
		// 返信ボタンを全て非表示にする
		foreach (GameObject objButtonBookmark in this.listButtonSubmissionReply)
		{
			// Hides every reply button recorded for the current page. The flag reset below makes
			// the next reply toggle show them.
			objButtonBookmark.SetActive(false);
		}
		
		//  返信ボタンのOn Offフラグを初期化する
		this.toggleOnButtonSubmissionReply = true;
	}
	
	/// <summary>
	/// ブックマークページにクイックセーブを行うボタン押された時の処理
	/// </summary>
	public void OnClickButtonBookmarkQuikSave()
	{
		// クイック保存情報の有効フラグを設定する
		this.enableQuickSave = true;
		// With enableQuickSave set just above, SetWindowSubmissionList centres on the bookmarked
		// post and then deletes that bookmark once the page arrives.
		SubmissionListInfoScript submissionListInfo = new SubmissionListInfoScript();
		
		// 保存されているThreadIDとパスが合致しているかどうかを調べる
		string strBookMarkThreadId = PlayerPrefs.GetString(KEY_BOOK_MARK_THREAD_ID);
		// The three bookmark keys hold comma-separated lists aligned by position, and this
		// thread's position in the thread list selects its page below. For example, threads "A,B"
		// with pages "4,2" give page 2 for thread B.
		string[] arrayStrBookMarkThreadId = strBookMarkThreadId.Split(BOOK_MARK_PARAM_COL_SEPARATOR);
		
		int index = 0;
		// index is declared outside the loop so that its value at the break can index the page
		// list.
		for (index = 0; index < arrayStrBookMarkThreadId.Length; index++)
		{
			if (this.taskTargetThreadId == arrayStrBookMarkThreadId[index])
			{
				break;
			}
		}
		
		// 保存されたページNoを取得する
		string strBookMarkPageNo = PlayerPrefs.GetString(KEY_BOOK_MARK_PAGE_NO);
		string[] arrayStrBookPageNo = strBookMarkPageNo.Split(BOOK_MARK_PARAM_COL_SEPARATOR);
		// int.Parse requires the stored entry to be a decimal number, which is what
		// AddSaveBookmarkInfo writes.
		this.currentSubmissionPageNo = int.Parse( arrayStrBookPageNo[index] );
		
		// XML呼び出しのパラメータに規定外にならない値を渡す
		submissionListInfo.PageNo = this.currentSubmissionPageNo;
		// The stored page is sent without a clamp here. SetWindowSubmissionList clamps
		// currentSubmissionPageNo against the new response.
		submissionListInfo.ThreadId = this.taskTargetThreadId;
		// Always uses the plain list request, even when a search was active.
		this.StartCoroutine(this.APIRequestSubmissionListInfo(submissionListInfo));
	}
	
	/// <summary>
	/// 「書き込む」ポップアップメニューを表示していれば閉じる
	/// </summary>
	private void DisableWindowPopUpMenu()
	{
		// Hides only the frame. tweenPosWindowKind and the button slide state are left as they
		// are.
		this.outFramePopUpMenu.SetActive(false);
	}

	/// <summary>
	/// 「通報」「削除」ボタンが押された際の処理
	/// </summary>
	public void OnClickButtonReportOrDelete()
	{
		// ポップアップメニューを閉じる際に通報・削除ボタンを表示するかを切り替えるようにする
		this.popUpCloseKind = PopUpCloseKind.ReportOrDelete;
		
		// ボタン押下サウンドを出す
		Utage.SoundManager.GetInstance().PlaySE(
			GameManager.defineManagerScript.SEResourcePath[(int)GameManager.SEKind.SE_DECIDE_BUTTON],
			1);
		
		// ポップアップメニューを閉じる共通処理を行う
		this.CommonPopUpMenuClose();
		
	}

	/// <summary>
	/// 通報・削除ボタンの表示・非表示を切り替えるようにする
	/// </summary>
	private void ShowToggleReportOrDeleteButton()
	{
		// 他のボタンを押せないようにする
		this.DisableButtonBookmark();
		// Turning off the bookmark and reply buttons also resets their flags, so only one
		// row-button kind is visible.
		this.DisableButtonSubmissionReply();
		
		// 通報・削除ボタンの表示・非表示を切り替えるようにする
		int childCount = this.gridSubmissionList.transform.childCount;
		for (int i = 0; i < childCount; i++)
		{
			// Each row's SubmissionDetailInfoScript supplies the poster's PlayerId, which decides
			// which of the two buttons to show.
			SubmissionDetailInfoScript info = this.gridSubmissionList.transform.GetChild(i).GetComponent<SubmissionDetailInfoScript>();
			GameObject objButtonReport = this.gridSubmissionList.transform.GetChild(i).FindChild("Footer/ButtonReport").gameObject;
			GameObject objButtonDelete = this.gridSubmissionList.transform.GetChild(i).FindChild("Footer/ButtonDelete").gameObject;
			// When the flag is true, each row shows exactly one of Report or Delete. When it is
			// false, both are hidden.
			if (this.toggleOnButtonReportOrDelete == true)
			{
				// 自己のコメントなら「削除」ボタン、それ以外なら「通報」ボタンを表示する
				if (GameParameterManegerScript.instance.UserId.Equals(info.PlayerId) == true)
				{
					// The row's PlayerId equals the current user's UserId, so Delete is shown
					// instead of Report.
					objButtonReport.SetActive(false);
					objButtonDelete.SetActive(true);
					
				} else {
					// Another player's post offers Report only.
					objButtonReport.SetActive(true);
					objButtonDelete.SetActive(false);
				}
			} else {
				objButtonReport.SetActive(false);
				objButtonDelete.SetActive(false);
			}
		}
		// Flipped so that the next close with ReportOrDelete reverses this state.
		this.toggleOnButtonReportOrDelete = !this.toggleOnButtonReportOrDelete;
	}
	
	/// <summary>
	/// 返信ボタンの表示・非表示を切り替えるようにする
	/// </summary>
	private void ShowToggleSubmissionReplyButton()
	{
		// 他のボタンを押せないようにする
		this.DisableButtonReportOrDelete();
		this.DisableButtonBookmark();

		// 返信ボタンの表示・非表示を切り替えるようにする
		int childCount = this.gridSubmissionList.transform.childCount;
		// Walks the live grid children, covering the same rows that listButtonSubmissionReply
		// recorded.
		for (int i = 0; i < childCount; i++)
		{
			GameObject objButtonReport = this.gridSubmissionList.transform.GetChild(i).FindChild("Footer/ButtonReply").gameObject;
			// Footer/ButtonReply is each row's reply button. It is shown when the flag is true and
			// hidden when it is false.
			objButtonReport.SetActive(this.toggleOnButtonSubmissionReply);
		}
		// Flipped so that the next reply toggle reverses the state just applied.
		this.toggleOnButtonSubmissionReply = !this.toggleOnButtonSubmissionReply;
	}
	/// <summary>
	/// グリッド内に配置されている共通の「通報」「削除」ボタンの押せない設定を行う
	/// </summary>
	private void DisableButtonReportOrDelete()
	{
		// 削除ボタンを全て非表示にする
		foreach (GameObject objBookmarkDelete in this.listBookmarkDelete)
		{
			// Both lists are filled in SetWindowSubmissionList and are cleared and refilled there
			// whenever a page has rows.
			objBookmarkDelete.SetActive(false);
		}

		// 通報ボタンを全て非表示にする
		foreach (GameObject objBookmarkReport in this.listBookmarkReport)
		{
			objBookmarkReport.SetActive(false);
		}
		
		// 通報・削除ボタンのOn Offフラグを初期化する
		this.toggleOnButtonReportOrDelete = true;
	}
	
	/// <summary>
	/// 保存によって訪れたスレッドトップ画面
	/// </summary>
	/// <param name="objThreadInfo">スレッド情報のオブジェクト</param>
	public void OpenWindowAllBbsThreadDetailTop(GameObject objThreadInfo)
	{
		// ポップアップビューや次へ戻るボタン挙動検知用のパラメータを初期値にする
		this.InitThreadDetailParam();
		
		// クイック保存情報の有効フラグを未設定する
		this.enableQuickSave = false;

		// ページングの座標を初期化する
		this.objPaging.transform.localPosition = this.POS_OBJ_PAGING;

		// 検索バーの値を廃棄する
		base.gameObject.SendMessage("ResetSearchWordInput");
		
		// スレッドページのウィンドウを表示する
		base.gameObject.SendMessage("SetScreenMode", Scene_GeneralForumScript.ScreenMode.SubmissionList);
		
		// 書き込み一覧のXMLに渡すデータを取得する
		ThreadInfoScript threadInfo = objThreadInfo.GetComponent<ThreadInfoScript>();
		// The passed object must carry ThreadInfoScript. Its ThreadId is used for this and all
		// later requests until another open replaces it.
		this.taskTargetThreadId = threadInfo.ThreadId;
		
		// 書き込み一覧のXMLに渡すデータを取得する
		SubmissionListInfoScript submissionListInfo = new SubmissionListInfoScript();
		// Only ThreadId is set on the request object, so PageNo is sent with whatever value
		// SubmissionListInfoScript starts with. currentSubmissionPageNo is set to 1 below and is
		// used by the clamp and the paging links.
		submissionListInfo.ThreadId = this.taskTargetThreadId;
		
		// ページ番号を更新しない
		this.enbaleUpdatePageKeep = false;
		
		// 書き込み一覧の情報を1ページ目に更新する
		this.currentSubmissionPageNo = 1;
		
		// 書き込み一覧検索ウィンドウでないことを通知する
		this.isOnPushStateSearchButton = false;
		
		// スレッド画面再表示のXMLをリクエストする
		this.StartCoroutine(this.APIRequestSubmissionListInfo(submissionListInfo));
	}
	
	/// <summary>
	/// スレッド詳細を開くのを共通化する
	/// </summary>
	public void OpenWindowAllBbsThreadDetail(GameObject objThreadInfo)
	{
		
		// ポップアップメニューを初期値に戻す
		this.InitPopUpMenuButtonState();
		
		// クイック保存情報の有効フラグを未設定する
		this.enableQuickSave = false;
		
		// ページングの座標を初期化する
		this.objPaging.transform.localPosition = this.POS_OBJ_PAGING;
			
		// ページング番号のイベントを再登録
		PageNoManagerScript.instance.SetEventListener(this.buttonPagingPrev, this, METHOD_NAME_ON_CLICK_PAGING_SUBMISSION_PREV);
		// The prev and next listeners are registered here and are registered again on every load
		// in SetWindowSubmissionList.
		PageNoManagerScript.instance.SetEventListener(this.buttonPagingNext, this, METHOD_NAME_ON_CLICK_PAGING_SUBMISSION_NEXT);

		// 検索バーの値を廃棄する
		base.gameObject.SendMessage("ResetSearchWordInput");

		// スレッドページのウィンドウを表示する
		base.gameObject.SendMessage("SetScreenMode", Scene_GeneralForumScript.ScreenMode.SubmissionList);
		
		// 書き込み一覧のXMLに渡すデータを取得する
		ThreadInfoScript threadInfo = objThreadInfo.GetComponent<ThreadInfoScript>();
		// The thread id comes from the tapped thread's ThreadInfoScript.
		this.taskTargetThreadId = threadInfo.ThreadId;

		// 書き込み一覧のXMLに渡すデータを取得する
		SubmissionListInfoScript submissionListInfo = new SubmissionListInfoScript();
		submissionListInfo.ThreadId = this.taskTargetThreadId;
		
		//スレッド画面再表示のXMLをリクエストする
		this.enbaleUpdatePageKeep = false;
		// Unlike the Top variant, this does not call InitThreadDetailParam, reset
		// currentSubmissionPageNo or clear the search flag. SetWindowSubmissionList still runs
		// InitThreadDetailParam when the response arrives.
		this.StartCoroutine(this.APIRequestSubmissionListInfo(submissionListInfo));	
	}
	
	/// <summary>
	/// 保存情報一覧から遷移した時に前ページの詳細情報を保持して表示させる
	/// </summary>
	public void OpenWindowAllBbsThreadDetailKeep()
	{
		// ポップアップビューや次へ戻るボタン挙動検知用のパラメータを初期値にする
		this.InitThreadDetailParam();
		
		// クイック保存情報の有効フラグを未設定する
		this.enableQuickSave = false;

		// クイック保存ボタンの表示をするかを調べる
		this.CheckShowButtonQuickBookmark();
		
		// スレッドページのウィンドウを表示する
		base.gameObject.SendMessage("SetScreenMode", Scene_GeneralForumScript.ScreenMode.SubmissionList);

		// 書き込み一覧のXMLに渡すデータを取得する
		SubmissionListInfoScript submissionListInfo = new SubmissionListInfoScript();	
		// The search state is cleared, so later paging uses the plain list request.
		this.isOnPushStateSearchButton = false;
		
		// ブックマークから遷移してきた時、ブックマークしたページから超えてはいけない範囲を超えないようにクライアント側で計算しXMLを呼び出す
		this.currentSubmissionPageNo =
			Mathf.CeilToInt(float.Parse(this.taskTargetSubmissionDetailInfo.No) / ONE_PAGE_ELEMENT_COUNT);
		// The page is derived from the stored post number as ceil(No / 20): No "41" gives
		// ceil(2.05) = 3 and "40" gives 2. taskTargetSubmissionDetailInfo must already be set by a
		// report, delete or reply tap, and its No must parse as a number.
		submissionListInfo.PageNo = this.currentSubmissionPageNo;
		submissionListInfo.ThreadId = this.taskTargetThreadId;
		// enbaleUpdatePageKeep tells SetWindowSubmissionList to restore the scroll bar instead of
		// leaving the list at the top.
		this.enbaleUpdatePageKeep = true;
		// The scroll value is captured now, before the grid is rebuilt, and is written back after
		// the new rows exist.
		this.scrollBarValueKeep = this.uiScrollBarThreadList.value;

		this.StartCoroutine(this.APIRequestSubmissionListInfo(submissionListInfo));
	}
	
	/// <summary>
	/// 保存情報一覧から遷移した時に初期状態にしてリクエストする
	/// </summary>
	public void OpenWindowAllBbsThreadDetailReset()
	{
		// Resets only the three toggle flags. Unlike InitThreadDetailParam, it does not reset the
		// menu slide state.
		this.InitPopUpMenuButtonState();
		
		// クイック保存情報の有効フラグを未設定する
		this.enableQuickSave = false;
		
		// クイック保存ボタンの表示をするかを調べる
		this.CheckShowButtonQuickBookmark();
		
		// スレッドページのウィンドウを表示する
		base.gameObject.SendMessage("SetScreenMode", Scene_GeneralForumScript.ScreenMode.SubmissionList);

		// ページ番号を初期位置に戻す
		this.currentSubmissionPageNo = this.minSubmissionPageNo;
		
		// 書き込み一覧のXMLに渡すデータを取得する
		SubmissionListInfoScript submissionListInfo = new SubmissionListInfoScript();
		// minSubmissionPageNo comes from the last response: 1 if the thread had posts and 0 if it
		// had none.
		submissionListInfo.PageNo = this.minSubmissionPageNo;
		submissionListInfo.ThreadId = this.taskTargetThreadId;
		// The list opens at the top, because neither scroll keeping nor quick save is set.
		this.enbaleUpdatePageKeep = false;
		
		// スレッド画面再表示のXMLをリクエストする
		this.StartCoroutine(this.APIRequestSubmissionListInfo(submissionListInfo));		
	}

	/// <summary>
	/// 書き込み一覧 - 書き込みの通報ボタン表示・非表示設定を行う
	/// </summary>
	/// <param name="enableButtonReport">通報ボタンの有効フラグ</param>
	private void SetEnableSubmissionListButtonReportState(bool enableButtonReport)
	{
		// 書き込み一覧を検索する
		for (int indexSubmission = 0; indexSubmission < this.gridSubmissionList.transform.childCount; indexSubmission ++)
		{
			// 書き込み内の「通報」ボタンを検索する
			GameObject objButtonReport =
				this.gridSubmissionList.transform.GetChild(indexSubmission).gameObject.transform.FindChild("ButtonReport").gameObject;
			// Looks for ButtonReport directly under each row and sets it to the given state.
			objButtonReport.SetActive(enableButtonReport);
		}
	}

	/// <summary>
	/// 書き込み一覧を検索する
	/// </summary>
	/// <param name="searchWord">検索ワード</param>
	public void SearchSubmissionList(string searchWord)
	{
		// 書き込み検索したかどうかを調べる
		this.isOnPushStateSearchButton = true;

		// ページ番号を検索前に戻す
		this.currentSubmissionPageNo = 1;
		// The word is kept in searchSubmissionWord, and the paging handlers send it again with
		// every page request while isOnPushStateSearchButton stays true.
		this.searchSubmissionWord = searchWord;
		
		// スレッドトップに送る情報を整理する
		SubmissionListInfoScript submissionListInfo = new SubmissionListInfoScript();
		submissionListInfo.PageNo = this.currentSubmissionPageNo;
		// Every search starts at page 1 of the current thread.
		submissionListInfo.ThreadId = this.taskTargetThreadId;

		// 書き込み一覧を検索するAPIをリクエストする
		this.StartCoroutine(this.APIRequestSubmissionListSearchWord(submissionListInfo));
	}
	
	/// <summary>
	/// 総ページ数を算出する
	/// </summary>
	/// <param name="onePageShowCount">何件1ページ表示するか</param>
	/// <param name="allDataCount">表示させるデータの件数</param>
	/// <returns>総ページ数</returns>
	private int GetAllPageCount(int onePageShowCount, int allDataCount)
	{
		// Pages = ceil(total / per page), clamped between minSubmissionPageNo and 50. With 20 per
		// page, 45 posts give ceil(2.25) = 3 and 1200 posts give 60, which is cut to 50. This runs
		// before SetWindowSubmissionList updates minSubmissionPageNo, so the lower bound is the
		// previous response's value.
		return Mathf.Clamp(Mathf.CeilToInt(((float)allDataCount / (float)onePageShowCount)), this.minSubmissionPageNo, MAX_SUBMISSON_PAGE_COUNT);
	}
	
	/// <summary>
	/// 書き込み一覧ウィンドウにAPIレスポンスデータをセットし、ウィンドウを表示する
	/// </summary>
	/// <param name="json">APIレスポンス</param>
	private void SetWindowSubmissionList(JSONObject json)
	{
		// UIの定数サイズなどを設定する
		this.SetUiParams();
		
		// ページングイベントのリスナーを登録
		PageNoManagerScript.instance.SetEventListener(this.buttonPagingPrev, this, METHOD_NAME_ON_CLICK_PAGING_SUBMISSION_PREV);
		// Listeners are set on every load, and the menu state is reset before the response is
		// examined.
		PageNoManagerScript.instance.SetEventListener(this.buttonPagingNext, this, METHOD_NAME_ON_CLICK_PAGING_SUBMISSION_NEXT);
		
		// 各スレッド詳細情報を保持した配列を初期化する
		this.InitThreadDetailParam();
		
		// APIの状態でハンドリングをわける
		if (json.GetField("API_STATE").str == ErrorCode.OK.ToString())
		{
			// 書き込み可能かを調べる
			this.enableWriteState = int.Parse(json.GetField("state").str);
			// All of this runs only when API_STATE equals ErrorCode.OK as a string; any other
			// state leaves the previous grid in place. Here state is parsed as an integer, and
			// only 1 enables both post buttons in the popup menu. A non-numeric state makes
			// int.Parse throw.
			if (this.enableWriteState == ENABLE_SUBMIT_STATE)
			{
				// 書き込みボタンを表示する
				this.uiButtonPopupMenuSubmit.isEnabled = true;
				
				// 書き込みボタンを表示する
				this.uiButtonPopupMenuSubmitReply.isEnabled = true;
				
			} else {
				// 書き込みボタンを表示しない
				this.uiButtonPopupMenuSubmit.isEnabled = false;
				
				// 書き込みボタンを表示しない
				this.uiButtonPopupMenuSubmitReply.isEnabled = false;
			}
			
			// キーシーンの表示状態を初期状態に戻す
			base.gameObject.SendMessage("DisableWindowCheck");
			
			// 総書き込み数を取得する
			this.allSubmitCount = (int)json.GetField("total").n;
			
			// ページングの件数を取得する
			this.maxSubmissionPageNo = this.GetAllPageCount(ONE_PAGE_ELEMENT_COUNT, this.allSubmitCount);
			
			// 書き込みが存在するかを調べる
			if (this.allSubmitCount > 0)
			{
				// With posts, page numbers start at 1. With none, the minimum is 0, and the clamp
				// below can bring the current page down to 0.
				this.minSubmissionPageNo = 1;
				
			} else {
				this.minSubmissionPageNo = 0;
			}
			
			// 現在のページNoを検索した際の最大値で超えていた場合に検索できる最大値に留めておくクランプをかける。最小値も同様	
			this.currentSubmissionPageNo = Mathf.Clamp(this.currentSubmissionPageNo, this.minSubmissionPageNo, this.maxSubmissionPageNo);
			
			// 書き込み一覧ウィンドウにタイトル情報をセットする
			this.uiLabelThreadTitle.text = json.GetField("title").str;
			
			// 書き込み一覧ウィンドウの書き込み情報を初期化する
			PageNoManagerScript.instance.DetachGridRootChildObject(this.gridSubmissionList, true);
			
			// 書き込み一覧ウィンドウの書き込み情報一覧を取得する
			JSONObject resList = json.GetField("res_list");
			
			// 生成する座標を決めていく
			float posPositionY = this.gridSubmissionList.transform.position.y;
			
			// 書き込み一覧が存在する場合、
			if (resList != null)
			{
				// thread_id from the response replaces taskTargetThreadId only when res_list is
				// present.
				this.taskTargetThreadId = json.GetField("thread_id").str;
				
				// 各ボタンのリストを初期化する
				this.listButtonBookmark.Clear();
				// All four button lists are emptied before rows are added, so the Disable helpers
				// only ever touch this page's buttons.
				this.listBookmarkDelete.Clear();
				this.listBookmarkReport.Clear();
				this.listButtonSubmissionReply.Clear();

				// 書き込み情報分回して各書き込み情報を画面に反映させる
				for (int indexSubmission = 0;indexSubmission < resList.Count;indexSubmission ++)
				{
					// ループに渡す書き込み情報を取得する
					JSONObject submission = resList[indexSubmission];
					
					// Prefab情報の書き込みをスクロールビューオブジェクトに生成する
					GameObject objSubmission = Instantiate(this.prefabSubmisson) as GameObject;
					// Setting transform.parent keeps the world scale, so localScale is reset to
					// one to match the grid.
					objSubmission.transform.parent = this.gridSubmissionList.transform;
					objSubmission.transform.localScale = Vector3.one;
					
					// 書き込みボタンに通報イベントを登録する
					GameObject objButtonReport = objSubmission.transform.FindChild("Footer/ButtonReport").gameObject;
					// Each footer button gets its handler through PageNoManagerScript using a
					// method-name constant. Those handlers take the button and climb parent.parent
					// to reach this row.
					PageNoManagerScript.instance.SetEventListener(objButtonReport, this, METHOD_NAME_ON_CLICK_BUTTON_REPORT);
					this.listBookmarkReport.Add(objButtonReport);
					
					// 書き込みボタンに削除イベントを登録する
					GameObject objButtonDelete = objSubmission.transform.FindChild("Footer/ButtonDelete").gameObject;
					PageNoManagerScript.instance.SetEventListener(objButtonDelete, this, METHOD_NAME_ON_CLICK_BUTTON_DELETE);
					this.listBookmarkDelete.Add(objButtonDelete);
					
					// 書き込みボタンにブックマークイベントを登録する
					GameObject objButtonBookmark = objSubmission.transform.FindChild("Footer/ButtonBookmark").gameObject;
					PageNoManagerScript.instance.SetEventListener(objButtonBookmark, this, METHOD_NAME_ON_CLICK_BUTTON_SUBMISSION_BOOK_MARK);
					this.listButtonBookmark.Add(objButtonBookmark);
					
					// 書き込みボタンに返信イベントを登録する
					GameObject objButtonSubmissionReply = objSubmission.transform.FindChild("Footer/ButtonReply").gameObject;
					PageNoManagerScript.instance.SetEventListener(objButtonSubmissionReply, this, METHOD_NAME_ON_CLICK_BUTTON_SUBMISSION_REPLY);
					this.listButtonSubmissionReply.Add(objButtonSubmissionReply);
					
					// 取得した書き込み情報を画面に反映させていく
					// 生成されるオブジェクトの詳細情報を取得する
					SubmissionDetailInfoScript submissionDetailInfo = objSubmission.GetComponent<SubmissionDetailInfoScript>();
					// Every field is copied from the res_list item's string value. Id (res_id) is
					// later matched for bookmarks and profile returns, and No is used for page
					// math.
					submissionDetailInfo.Id = submission.GetField("res_id").str;
					submissionDetailInfo.No = submission.GetField("res_no").str;
					submissionDetailInfo.Date = submission.GetField("insert_date").str;
					submissionDetailInfo.PlayerId = submission.GetField("player_id").str;
					submissionDetailInfo.PlayerName =  submission.GetField("player_name").str;
					submissionDetailInfo.PlayerIdDiscrimination =  submission.GetField("player_hash_id").str;
					submissionDetailInfo.Comments = submission.GetField("comments").str;
					
					// 書き込み番号をセットする
					GameObject objLabelNo = objSubmission.transform.FindChild("Header").gameObject;
					// The Header label shows the post number text exactly as received.
					objLabelNo.GetComponent<UILabel>().text = submissionDetailInfo.No;
					
					// プロフィールリンクボタンの設定を行う
					if ((submissionDetailInfo.PlayerId.Equals(SUBMISSION_DELETE_PLAYER_ID) == false) &&
					    (submissionDetailInfo.PlayerId.Equals(GameManager.GameParameterManegerScript.instance.UserId) == false))
					{
						// The profile-link listener is attached only when player_id is neither "0"
						// nor the current user's id. Footers of such posts do nothing when tapped.
						GameObject objButtonLink = objSubmission.transform.FindChild("Footer/Info").gameObject;
						PageNoManagerScript.instance.SetEventListener(objButtonLink, this, METHOD_NAME_ON_CLICK_BUTTON_PROFILE_LINK);
					}

					// フッター部分の登録日時と名前を反映させる
					string strDate = submissionDetailInfo.Date;
					// Turns a date shaped like YYYY-MM-DD hh:mm:ss into YYYY年MM月DD日 hh:mm:ss. A
					// second hyphen is inserted at the first one (YYYY--MM-DD), "--" becomes 年,
					// the remaining hyphen becomes 月, and the space becomes 日 followed by a space.
					// The string must contain a hyphen, since Insert with index -1 throws.
					int indexInsertNengetu = strDate.IndexOf("-");
					strDate = strDate.Insert(indexInsertNengetu, "-");
					strDate = strDate.Replace("--", "年");
					strDate = strDate.Replace("-", "月");
					strDate = strDate.Replace(" ", "日 ");
					
					GameObject objLabelDate = objSubmission.transform.FindChild("Footer/Info").gameObject;
					string strFooterInfo =
						string.Format(SUBMISSION_FOOTER_INFO_FORMAT,
						              submissionDetailInfo.PlayerName, // ハンドル名
						              strDate); // 日時
					// The footer shows the handle name on the first line and the formatted date on
					// the second.
					objLabelDate.GetComponent<UILabel>().text = strFooterInfo;
					
					// リプライの部分の正規表現マッチ処理を行う
					Transform transGridSubmissionReplyNo = objSubmission.transform.FindChild("GridSubmissionReplyNo");
					UILabel uiLabelSubmission = objSubmission.transform.FindChild("Submisson").gameObject.GetComponent<UILabel>();
					// beforeTextHeight is the height of the prefab's Submisson label, read before
					// the comment is laid out.
					int beforeTextHeight = uiLabelSubmission.height;
					int afterTextHeight = this.SetRegularExpressionsSubmission(transGridSubmissionReplyNo, submissionDetailInfo.Comments);
					// The growth is the laid-out comment height minus twice that label height: a
					// 30-high label with 100 of text adds 40. Mathf.Sign returns 1 for zero, so
					// zero passes the check but changes nothing. Negative values keep the prefab
					// size.
					int subTextHeight = afterTextHeight - (beforeTextHeight * 2);
					
					// サイズ調整を行う
					UISprite uiSpriteBackSheet = objSubmission.transform.FindChild("BackSheet").gameObject.GetComponent<UISprite>();
					if (Mathf.Sign(subTextHeight) > 0)
					{
						// 高さにTextの増加分を加える
						uiSpriteBackSheet.height += subTextHeight;
						
						// フッダー部分のオフセットをテキスト増加分を引く
						GameObject objGridSubmission = objSubmission.transform.FindChild("Footer").gameObject;
						// The footer moves down by the same amount, so it stays below the grown
						// text.
						objGridSubmission.transform.localPosition -= new Vector3(0, subTextHeight, 0);
					}
					
					// ポジション位置を設定する
					objSubmission.transform.localPosition = new Vector3(0, posPositionY, 0);
					
					// The next row starts below this one by its back-sheet height plus a 6-unit
					// margin, for example 206 lower for a 200-high sheet.
					posPositionY -= uiSpriteBackSheet.height + MARGIN_SUBMITTION_HEIGHT;
				}
			}

			// ページングリンクを生成・登録する
			PageNoManagerScript.instance.CreatePagingLinkSerialNumber(this.gridPagingSubmission,
				this.currentSubmissionPageNo, this.minSubmissionPageNo, this.maxSubmissionPageNo,
				METHOD_NAME_ON_CLICK_PAGING_NO, this, PageNoManagerScript.PaginngDirectsion.Horizontal);
			
			// 座標をもとに戻す
			this.objPaging.transform.localPosition = this.POS_OBJ_PAGING;
			
			// 書き込みウィンドウを開く
			this.windowAllBbsThreadDetail.SetActive(true);
			
			// スクロールビューをトップに初期化する
			this.uiScrollViewWindowSubmissionList.ResetPosition();
			
			// クイック保存情報の有効フラグでスクロール位置を切り替える
			if (this.enableQuickSave == true)
			{
				// クイックセーブで保持しているブックマークまで移動させる
				this.CenteringQuickSaveBookMarkSubmission();
				
				// スレッドIDをキーにブックマーク情報を削除する
				this.DeleteSaveBookmarkInfo(this.taskTargetThreadId);
				
				// The bookmark is removed after use, so the quick-jump button hides when
				// CheckShowButtonQuickBookmark runs just below. enableQuickSave is cleared so a
				// later load does not centre again.
				this.enableQuickSave = false;
				
			} else if(this.enbaleUpdatePageKeep == true) {
				
				// スクロールバーを保持していたポジションに戻す
				this.uiScrollBarThreadList.value = this.scrollBarValueKeep;
			}
			
			// クイックブックマークが保持されているかどうかを調べる
			this.CheckShowButtonQuickBookmark();
			
			// プロフィール遷移直前の書き込みを画面真ん中にもってくる処理
			if (this.enableCenteringSubmissionList == true)
			{
				// プロフィール遷移時に保存していた書き込みIDを取得する
				string strTargetSubmissionId = PlayerPrefs.GetString(KEY_PROFILE_RETURN_PARAM_SUBMISSION_ID);
				
				// グリッドに生成されている書き込みオブジェクトのIDを検索し、一致するとセンタリングさせる
				int childCount = this.gridSubmissionList.transform.childCount;
				// Centres the row whose Id matches the post saved before the profile jump.
				// OnCenterBookMarkSubmission clears the flag once centering completes.
				for (int indexSubmission = 0; indexSubmission < childCount; indexSubmission++)
				{
					// 書き込み情報を取得する
					Transform selectObject = this.gridSubmissionList.transform.GetChild(indexSubmission);
					SubmissionDetailInfoScript submissionDetailInfo = selectObject.GetComponent<SubmissionDetailInfoScript>();
					if (submissionDetailInfo.Id == strTargetSubmissionId)
					{
						// センタリングさせる
						this.uiCenterOnChilid.CenterOn(selectObject);
					}
				}
			}
			
			// ウィンドウを開く効果音
			Utage.SoundManager.GetInstance().PlaySE(
				GameManager.defineManagerScript.SEResourcePath[(int)GameManager.SEKind.SE_SLIDE_OPEN],
				1);
		}
	}
	
	/// <summary>
	/// スクロールバー、ビューのパラメータを更新した後にクイックセーブからの遷移か確認し、中央にクイックセーブブックマークを見せる
	/// </summary>
	private void CenteringQuickSaveBookMarkSubmission()
	{
		// 保存されているThreadIDと書き込みIDを取得する
		string strBookMarkThreadId = PlayerPrefs.GetString(KEY_BOOK_MARK_THREAD_ID);
		// The thread and post-id lists are split the same way as in AddSaveBookmarkInfo, so equal
		// positions belong together.
		string[] arrayStrBookMarkThreadId = strBookMarkThreadId.Split(BOOK_MARK_PARAM_COL_SEPARATOR);
		string strBookMarkSubmissionId = PlayerPrefs.GetString(KEY_BOOK_MARK_SUBMISSION_ID);
		string[] arrayStrBookMarkSubmissionId = strBookMarkSubmissionId.Split(BOOK_MARK_PARAM_COL_SEPARATOR);
		
		// スレッドIDから保存した書き込みIDを検索する
		int indexBookmark = INDEX_NOT_EXISTS_THREAD_ID;
		// The first matching position wins. INDEX_NOT_EXISTS_THREAD_ID (-1) remains when the
		// thread has no bookmark, and then nothing is centred.
		for (int indexThreadId = 0; indexThreadId < arrayStrBookMarkThreadId.Length; indexThreadId++)
		{
			if (this.taskTargetThreadId == arrayStrBookMarkThreadId[indexThreadId])
			{
				indexBookmark = indexThreadId;
				break;
			}
		}
		
		if (indexBookmark != INDEX_NOT_EXISTS_THREAD_ID)
		{
			// ブックマークの保存時に調べる書き込みIDを取得する
			string strTargetSubmissionId = arrayStrBookMarkSubmissionId[indexBookmark];
			
			// 保持している書き込みIDとグリッドに生成されている書き込みオブジェクトのIDを検索し、一致するとセンタリングさせる
			int childCount = this.gridSubmissionList.transform.childCount;
			for (int indexSubmission = 0; indexSubmission < childCount; indexSubmission++)
			{
				// 書き込み情報を取得する
				Transform selectObject = this.gridSubmissionList.transform.GetChild(indexSubmission);
				SubmissionDetailInfoScript submissionDetailInfo = selectObject.GetComponent<SubmissionDetailInfoScript>();
				// Rows are compared by their Id (res_id), not by the displayed post number.
				if (submissionDetailInfo.Id.Equals(strTargetSubmissionId) == true)
				{
					// センタリングを効かせる
					this.uiCenterOnChilid.enabled = true;
					// SetUiParams disabled UICenterOnChild on this load, and it is re-enabled just
					// above before CenterOn. The row's Bookmark marker is shown as well.
					selectObject.FindChild("Bookmark").gameObject.SetActive(true);
					this.uiCenterOnChilid.CenterOn(selectObject);
					// Stops at the first matching row.
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// センタリング時に実行した
	/// </summary>
	/// <param name="obj">対象オブジェクト</param>
	private void OnCenterBookMarkSubmission(GameObject obj)
	{
		// センタリングを無効化する
		this.enableCenteringSubmissionList = false;
	}
		
	/// <summary>
	/// 書き込み一覧を検索するAPIをリクエストする
	/// </summary>
	/// <param name="submissionListInfo">書き込み情報</param>
	private IEnumerator APIRequestSubmissionListSearchWord(SubmissionListInfoScript submissionListInfo)
	{
		// 接続先URLを取得する
		string url = "bbs/start_thread.php";
		
		// 送信するパラメータをセットする
		Hashtable param = null;
		param = new Hashtable ();
		// Same endpoint as the plain list request. The only difference is the extra search_word
		// parameter.
		param.Add("page_no", submissionListInfo.PageNo.ToString());
		param.Add("thread_id", submissionListInfo.ThreadId);
		param.Add("search_word", this.searchSubmissionWord);
		
		// XmlのAPIをリクエストする
		HttpAccessApiManagerScript.instance.HttpAccessStart(url, param, HttpAccessApiManagerScript.IndicatorViewType.DEFAULT);
		// yield return 0 waits one frame, so this polls AccessCheck once per frame until the HTTP
		// manager reports completion.
		while (!HttpAccessApiManagerScript.instance.AccessCheck()) 
		{
			yield return 0;
		}
		
		// レスポンスデータを取り出す
		JSONObject json = HttpAccessApiManagerScript.instance.GetDataToJson();
		// A response counts as usable only if it parsed to JSON and has an API_STATE field.
		// Otherwise the coroutine ends and the screen is left unchanged.
		bool isError = true;
		if (json != null)
		{
			if (json.GetField("API_STATE") != null)
			{
				isError = false;
			}
		}
		
		// エラーが無い場合は、書き込み一覧を表示する
		if (isError == false)
		{
			// The API_STATE value itself is checked inside SetWindowSubmissionList.
			this.SetWindowSubmissionList(json);
		}
	}
	
	/// <summary>
	/// 書き込み一覧を取得するAPIをリクエストする
	/// </summary>
	/// <param name="submissionListInfo">書き込み情報</param>
	private IEnumerator APIRequestSubmissionListInfo(SubmissionListInfoScript submissionListInfo)
	{
		// 接続先URLを取得する
		string url = "bbs/start_thread.php";
		
		// 送信するパラメータをセットする
		Hashtable param = new Hashtable();
		// Sends only page_no and thread_id, so the reply is the unfiltered page.
		param.Add("page_no", submissionListInfo.PageNo.ToString());
		param.Add("thread_id", submissionListInfo.ThreadId);
		
		// XmlのAPIをリクエストする
		HttpAccessApiManagerScript.instance.HttpAccessStart(url, param, HttpAccessApiManagerScript.IndicatorViewType.DEFAULT);
		// Waits one frame per poll until AccessCheck reports that the HTTP request has finished.
		while (!HttpAccessApiManagerScript.instance.AccessCheck()) 
		{
			yield return 0;
		}
		
		// レスポンスデータを取り出す
		JSONObject json = HttpAccessApiManagerScript.instance.GetDataToJson();
		// Like the search request, this gives up silently if there is no JSON or no API_STATE
		// field.
		bool isError = true;
		if (json != null)
		{
			if (json.GetField("API_STATE") != null)
			{
				isError = false;
			}
		}
		
		// エラーが無い場合は、書き込み一覧を表示する
		if (isError == false)
		{
			// The shared builder handles both request kinds, so any change to the response layout
			// affects both.
			this.SetWindowSubmissionList(json);
		}
	}

	/// <summary>
	/// クイックブックマークが保持されているかどうかを調べる
	/// </summary>
	public void CheckShowButtonQuickBookmark()
	{
		// ボタンを押せないようにしたあと、保持されているIDと同じものか調べる
		this.objButtonQuickBookmark.SetActive(false);
		// The button starts hidden and enableQuickSave is cleared on every call. A quick jump
		// therefore stays armed only until the next call here.
		this.enableQuickSave = false;
		
		// 保存されているThreadIDとパスが合致しているかどうかを調べる
		if (PlayerPrefs.HasKey(KEY_BOOK_MARK_THREAD_ID))
		{
			string strBookMarkThreadId = PlayerPrefs.GetString(KEY_BOOK_MARK_THREAD_ID);
			// An empty stored string splits into one empty entry, which matches no real thread id.
			string[] arrayStrBookMarkThreadId = strBookMarkThreadId.Split(BOOK_MARK_PARAM_COL_SEPARATOR);
			for (int index = 0; index < arrayStrBookMarkThreadId.Length; index++)
			{
				if (this.taskTargetThreadId == arrayStrBookMarkThreadId[index])
				{
					// The button is shown as soon as the current thread id appears anywhere in the
					// stored thread list.
					this.objButtonQuickBookmark.SetActive(true);
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// 各UIのパラメータをセットする
	/// </summary>
	private void SetUiParams()
	{
		// 各UIの定数サイズなどを設定する
		this.uiSpriteWindowBackShett.width = (int)this.WINDOW_SIZE.x;
		// The window background is reset to 625 x 823 on each load.
		this.uiSpriteWindowBackShett.height = (int)this.WINDOW_SIZE.y;
		this.SetScrollViewParam();
		// UICenterOnChild is disabled on every load. CenteringQuickSaveBookMarkSubmission is the
		// only method here that turns it back on.
		this.SetScrollBarParam();
		
		// センタリングコンポーネントを無効にする
		this.uiCenterOnChilid.enabled = false;
	}
	
	/// <summary>
	/// キーに保存情報をセットする
	/// </summary>
	/// <param name="keyBookmarkSubmissionId">保存書き込みIDキー</param>
	/// <param name="keyBookmarkThreadId">保存スレッドIDキー</param>
	/// <param name="keyBookmarkPageNo">保存書き込みページ番号</param>
	private void AddSaveBookmarkInfo(string keyBookmarkSubmissionId, string keyBookmarkThreadId ,int keyBookmarkPageNo)
	{
		// 保存情報が存在しているかを調べる
		if (PlayerPrefs.HasKey(KEY_BOOK_MARK_THREAD_ID)
		    && PlayerPrefs.HasKey(KEY_BOOK_MARK_SUBMISSION_ID)
		    && PlayerPrefs.HasKey(KEY_BOOK_MARK_PAGE_NO) )
		{
			// Entered only when all three keys exist. Otherwise the else branch writes the new
			// bookmark as the single entry of each list.
			string strKeyBookmarkPageNo = PlayerPrefs.GetString(KEY_BOOK_MARK_PAGE_NO);
			string strKeyBookmarkSubmissionId = PlayerPrefs.GetString(KEY_BOOK_MARK_SUBMISSION_ID);
			string strKeyBookmarkThreadId = PlayerPrefs.GetString(KEY_BOOK_MARK_THREAD_ID);
			
			// 保存情報を配列に格納する
			string[] arrayStrKeyBookmarkPageNo = strKeyBookmarkPageNo.Split(BOOK_MARK_PARAM_COL_SEPARATOR);
			string[] arrayStrKeyBookmarkSubmissionId = strKeyBookmarkSubmissionId.Split(BOOK_MARK_PARAM_COL_SEPARATOR);
			string[] arrayStrKeyBookmarkThreadId = strKeyBookmarkThreadId.Split(BOOK_MARK_PARAM_COL_SEPARATOR);
			
			string strAddBookMarkThreadId = string.Empty;
			int beginIndexCall = 0;
			// indexExitsParam ends at the last position where the thread id already appears, or
			// stays -1 when the thread is new.
			int indexExitsParam = -1;
			
			// 既にスレッドIDが格納されているかどうかを調べる
			for (int index = beginIndexCall; index < arrayStrKeyBookmarkThreadId.Length; index++)
			{
				if (keyBookmarkThreadId == arrayStrKeyBookmarkThreadId[index])
				{
					indexExitsParam = index;
				}
			}
			
			// スレッドIDを格納する文字列にコピーする
			for (int index = beginIndexCall; index < arrayStrKeyBookmarkThreadId.Length; index++)
			{
				// Copies every thread id except the one at indexExitsParam, joined with commas.
				if (indexExitsParam != index)
				{
					if (strAddBookMarkThreadId != string.Empty)
					{
						strAddBookMarkThreadId += BOOK_MARK_PARAM_COL_SEPARATOR;
					}
					strAddBookMarkThreadId += arrayStrKeyBookmarkThreadId[index];
				}
			}
			
			// 最後尾に区切り文字が存在しない場合は付与する
			if (indexExitsParam != -1)
			{
				// In both branches a separator is added only when earlier ids remain, and then the
				// new thread id is appended. An updated thread therefore moves to the end of the
				// list.
				if (strAddBookMarkThreadId != string.Empty)
				{
					strAddBookMarkThreadId += BOOK_MARK_PARAM_COL_SEPARATOR;
				}
				
			} else {
				
				if (strAddBookMarkThreadId != string.Empty)
				{
					strAddBookMarkThreadId += BOOK_MARK_PARAM_COL_SEPARATOR;
				}
			}
			strAddBookMarkThreadId += keyBookmarkThreadId;
			
			// 投稿IDを格納する文字列にコピーする
			string strAddBookmarkPostId = string.Empty;
			// For a new thread, the post id is appended to the stored string. An empty stored
			// string gives just the new id, with no leading comma.
			if (indexExitsParam == -1)
			{
				if (strKeyBookmarkSubmissionId == string.Empty)
				{
					strAddBookmarkPostId = keyBookmarkSubmissionId;
					
				} else {
					strAddBookmarkPostId = strKeyBookmarkSubmissionId + BOOK_MARK_PARAM_COL_SEPARATOR + keyBookmarkSubmissionId;
				}
			} else {
				// For an existing thread, its old post id is dropped by position and the new one
				// is appended, which keeps alignment with the thread list. Example: threads "A,B",
				// posts "x,y", pages "1,2"; saving post z on page 3 of A gives "B,A", "y,z",
				// "2,3".
				for (int index = beginIndexCall; index < arrayStrKeyBookmarkSubmissionId.Length; index++)
				{
					if (index != indexExitsParam)
					{
						if (strAddBookmarkPostId != string.Empty)
						{
							strAddBookmarkPostId += BOOK_MARK_PARAM_COL_SEPARATOR;
						}
						strAddBookmarkPostId += arrayStrKeyBookmarkSubmissionId[index];
					}
				}
				if (strAddBookmarkPostId != string.Empty)
				{
					strAddBookmarkPostId += BOOK_MARK_PARAM_COL_SEPARATOR;
				}
				strAddBookmarkPostId += keyBookmarkSubmissionId;
			}
			
			// 投稿ページノを格納する文字列にコピーする
			string strAddBookmarkPostPageId = string.Empty;
			// Page numbers follow the same rule as post ids, so all three lists keep the same
			// length and order.
			if (indexExitsParam == -1)
			{
				if (strKeyBookmarkPageNo == string.Empty)
				{
					strAddBookmarkPostPageId = keyBookmarkPageNo.ToString();
					
				} else {
					strAddBookmarkPostPageId = strKeyBookmarkPageNo + BOOK_MARK_PARAM_COL_SEPARATOR + keyBookmarkPageNo.ToString();
				}
			} else {
				for (int index = 0; index < arrayStrKeyBookmarkPageNo.Length; index++)
				{
					if (index != indexExitsParam)
					{
						if (strAddBookmarkPostPageId != string.Empty)
						{
							strAddBookmarkPostPageId += BOOK_MARK_PARAM_COL_SEPARATOR;
						}
						strAddBookmarkPostPageId += arrayStrKeyBookmarkPageNo[index];
					}
				}
				if (strAddBookmarkPostPageId != string.Empty)
				{
					strAddBookmarkPostPageId += BOOK_MARK_PARAM_COL_SEPARATOR;
				}
				strAddBookmarkPostPageId += keyBookmarkPageNo;
			}
			
			// Preferencesに保存情報を格納する
			PlayerPrefs.SetString(KEY_BOOK_MARK_PAGE_NO, strAddBookmarkPostPageId);
			PlayerPrefs.SetString(KEY_BOOK_MARK_SUBMISSION_ID, strAddBookmarkPostId);
			PlayerPrefs.SetString(KEY_BOOK_MARK_THREAD_ID, strAddBookMarkThreadId);
			
		} else {
			// 登録情報を格納する
			PlayerPrefs.SetString(KEY_BOOK_MARK_THREAD_ID, keyBookmarkThreadId);
			// Used when any of the three keys is missing. Each list restarts with only this
			// bookmark.
			PlayerPrefs.SetString(KEY_BOOK_MARK_PAGE_NO, keyBookmarkPageNo.ToString());
			PlayerPrefs.SetString(KEY_BOOK_MARK_SUBMISSION_ID, keyBookmarkSubmissionId);
		}
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// ブックマークボタンを押された時に保存情報をセットする
	/// </summary>
	/// <param name="keyBookmarkSubmissionId">保存書き込みID</param>
	/// <param name="keyBookmarkThreadId">保存スレッドID</param>
	/// <param name="keyBookmarkPageNo">保存書き込みページNO</param>
	private void CheckExistsAddSaveBookmarkInfo(string keyBookmarkSubmissionId, string keyBookmarkThreadId ,int keyBookmarkPageNo)
	{
		// 現状の書き込み情報で更新する
		this.AddSaveBookmarkInfo(keyBookmarkSubmissionId, keyBookmarkThreadId, keyBookmarkPageNo);
		
		// クイックブックマークが保持されているかどうかを調べる
		this.CheckShowButtonQuickBookmark();
	}
	
	/// <summary>
	/// ブックマーク情報を削除する
	/// </summary>
	/// <param name="keyBookmarkThreadId">削除対象のスレッドID</param>
	private void DeleteSaveBookmarkInfo(string keyBookmarkThreadId)
	{
		// Nothing happens when no thread list is stored.
		if (PlayerPrefs.HasKey(KEY_BOOK_MARK_THREAD_ID))
		{
			// 消されたThreadIDに関連付けられていたページNo、書き込みIDを削除する
			string strBookMarkThreadId = PlayerPrefs.GetString(KEY_BOOK_MARK_THREAD_ID);
			string[] arrayStrBookMarkThreadId = strBookMarkThreadId.Split(BOOK_MARK_PARAM_COL_SEPARATOR);
			
			string strNewBookmarkThreadId = string.Empty;
			// substitutionIndex records the last position where the removed thread id appeared, or
			// -1 if it never did. The post-id and page lists drop that same position to stay
			// aligned, and -1 drops nothing.
			int substitutionIndex = -1;
			for (int index = 0; index < arrayStrBookMarkThreadId.Length; index++)
			{
				// Every thread id that does not match is copied, joined with commas.
				if(keyBookmarkThreadId != arrayStrBookMarkThreadId[index])
				{
					if (strNewBookmarkThreadId != string.Empty)
					{
						strNewBookmarkThreadId += BOOK_MARK_PARAM_COL_SEPARATOR;
					}
					strNewBookmarkThreadId += arrayStrBookMarkThreadId[index];
					
				} else {
					substitutionIndex = index;
				}
			}
			
			// 書き込みIDの配列から抜いたスレッドIDと同じIDを省く
			string strBookmarkSubmissionId = PlayerPrefs.GetString(KEY_BOOK_MARK_SUBMISSION_ID);
			string[] arrayStrBookMarkThreadPostId = strBookmarkSubmissionId.Split(BOOK_MARK_PARAM_COL_SEPARATOR);
			string strNewBookmarkPostId = string.Empty;
			for (int index = 0; index < arrayStrBookMarkThreadPostId.Length; index ++)
			{
				if(substitutionIndex != index)
				{
					if (strNewBookmarkPostId != string.Empty)
					{
						strNewBookmarkPostId += BOOK_MARK_PARAM_COL_SEPARATOR;
					}
					strNewBookmarkPostId += arrayStrBookMarkThreadPostId[index];
				}
			}
			
			// 書き込みページNoの配列から抜いたスレッドIDと同じIDを省く
			string strBookmarkPageNo = PlayerPrefs.GetString(KEY_BOOK_MARK_PAGE_NO);
			string[] arrayStrBookMarkThreadPageNo = strBookmarkPageNo.Split(BOOK_MARK_PARAM_COL_SEPARATOR);
			string strNewBookmarkPageNo = string.Empty;
			for (int index = 0; index < arrayStrBookMarkThreadPageNo.Length; index ++)
			{
				if(substitutionIndex != index)
				{
					if (strNewBookmarkPageNo != string.Empty)
					{
						strNewBookmarkPageNo += BOOK_MARK_PARAM_COL_SEPARATOR;
					}
					strNewBookmarkPageNo += arrayStrBookMarkThreadPageNo[index];
				}
			}

			// 新しく保存情報をOSに保存させる
			PlayerPrefs.SetString(KEY_BOOK_MARK_THREAD_ID, strNewBookmarkThreadId);
			PlayerPrefs.SetString(KEY_BOOK_MARK_SUBMISSION_ID, strNewBookmarkPostId);
			PlayerPrefs.SetString(KEY_BOOK_MARK_PAGE_NO, strNewBookmarkPageNo);
			PlayerPrefs.Save();
		}
	}
	
	
	/// <summary>
	/// 書き込みの「プロフィールリンク」ボタン押された時の処理
	/// </summary>
	/// <param name="objButtonLink">「プロフィールリンク」ボタンのオブジェクト</param>
	public void OnClickButtonProfileLink(GameObject objButtonLink)
	{
		// 選択されたコメント情報をスタックさせておく
		this.taskProfileLinkSubmissionDetailInfo = objButtonLink.transform.parent.parent.GetComponent<SubmissionDetailInfoScript>();
		
		// プロフィール遷移確認ウィンドウのテキストを書き換える
		this.OpenWindowCheckProfileTransition();
	}
	
	/// <summary>
	/// プロフィール遷移確認ウィンドウのテキストを書き換える
	/// </summary>
	private void OpenWindowCheckProfileTransition()
	{
		// ウィンドウを表示させる
		this.windowCheckProfileLinkTransition.SetActive(true);
		
		// プレイヤー名を書き換える
		this.uiLabelCheckProfileLinkTransitionHandleName.text = 
			string.Format(FORMAT_PROFILE_LINK_USER_NAME, this.taskProfileLinkSubmissionDetailInfo.PlayerName);
		
		// ウィンドウを開く音
		Utage.SoundManager.GetInstance().PlaySE(
			GameManager.defineManagerScript.SEResourcePath[(int)GameManager.SEKind.SE_SLIDE_OPEN],
			1);
	}
	
	/// <summary>
	/// プロフィール遷移確認ウィンドウを閉じる
	/// </summary>
	private void CloseWindowCheckProfileTransition()
	{
		// プロフィール遷移確認ウィンドウを閉じる
		this.windowCheckProfileLinkTransition.SetActive(false);

		// ウィンドウを閉じる音
		Utage.SoundManager.GetInstance().PlaySE(
			GameManager.defineManagerScript.SEResourcePath[(int)GameManager.SEKind.SE_SLIDE_CLOSE],
			1);
	}
	
	/// <summary>
	/// プロフィール遷移前の情報を保存する
	/// </summary>
	private void SaveReturnProfileSceneParams()
	{
		// OpenWindowSubmissionListReturnProfile reads the thread id and post number back to choose
		// the page. SetWindowSubmissionList reads the post id to centre the row.
		PlayerPrefs.SetString(KEY_PROFILE_RETURN_PARAM_THREAD_ID, this.taskTargetThreadId);
		PlayerPrefs.SetString(KEY_PROFILE_RETURN_PARAM_SUBMISSION_ID, this.taskProfileLinkSubmissionDetailInfo.Id);
		PlayerPrefs.SetString(KEY_PROFILE_RETURN_PARAM_SUBMISSION_NO, this.taskProfileLinkSubmissionDetailInfo.No);
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// プロフィール遷移確認ウィンドウの「OK」ボタン押された時の処理
	/// </summary>
	public void OnClickButtonWindowCheckProfileTransitionOk()
	{
		// プロフィールリンクユーザーIDをキーに遷移する
		GameParameterManegerScript.instance.SetSearchUserID(this.taskProfileLinkSubmissionDetailInfo.PlayerId);
		
		// プロフィール遷移前の情報を保存する
		this.SaveReturnProfileSceneParams();
		
		// 画面遷移ボタンの音
		Utage.SoundManager.GetInstance().PlaySE(
			GameManager.defineManagerScript.SEResourcePath[(int)GameManager.SEKind.SE_DECIDE_BUTTON],
			1);
		
		// プロフィール参照画面に遷移する
		SceneManagerScript.instance.ChangeNextScene(
			GameManager.SceneManagerScript.SceneName.Scene_Profile.ToString());
	}
	
	/// <summary>
	/// プロフィール遷移確認ウィンドウの「キャンセル」ボタン押された時の処理
	/// </summary>
	public void OnClickButtonWindowCheckProfileTransitionCancel()
	{
		// プロフィール遷移確認ウィンドウを閉じ、再度ユーザー確認をしてもらうようにする
		this.CloseWindowCheckProfileTransition();
	}
	
	/// <summary>
	/// プロフィール遷移して来た時のウィンドウ表示
	/// </summary>
	public void OpenWindowSubmissionListReturnProfile()
	{
		// 各書き込み詳細情報を保持した配列を初期化する
		this.InitThreadDetailParam();
		
		// スクロールバーの更新をスキップする
		this.enbaleUpdatePageKeep = true;
		
		// プロフィール遷移から戻った時に必要なパラメータを取得する
		this.taskTargetThreadId = PlayerPrefs.GetString(KEY_PROFILE_RETURN_PARAM_THREAD_ID);
		// The saved post number must parse as an integer. Its page is ceil(no / 20.0): post 25
		// gives ceil(1.25) = 2, and post 20 gives 1.
		int submissionNoKey = int.Parse(PlayerPrefs.GetString(KEY_PROFILE_RETURN_PARAM_SUBMISSION_NO));
		
		// プロフィールに遷移する直前の書き込みページNoを取得する
		this.currentSubmissionPageNo = Mathf.CeilToInt(submissionNoKey / (float)ONE_PAGE_ELEMENT_COUNT);
		
		// プロフィールに遷移する前に検索した書き込みを復元する
		this.gameObject.SendMessage("SetWearchWordInput", this.searchSubmissionWord);

		
		// 書き込み一覧のXMLに格納するパラメータを取得する		
		SubmissionListInfoScript submissionListInfo = new SubmissionListInfoScript();
		// The plain list request is sent, but isOnPushStateSearchButton is set true below, so
		// later paging goes through the search request with searchSubmissionWord. The
		// enbaleUpdatePageKeep flag set above makes SetWindowSubmissionList restore
		// scrollBarValueKeep, and enableCenteringSubmissionList makes it centre on the saved post.
		submissionListInfo.PageNo = this.currentSubmissionPageNo;
		submissionListInfo.ThreadId = this.taskTargetThreadId;
		
		// クイックブックマーク情報の有効フラグをセットする
		this.enableQuickSave = false;
		
		// 書き込みページに遷移する
		gameObject.SendMessage("SetScreenMode", Scene_GeneralForumScript.ScreenMode.SubmissionList);

		// 検索前のページから開く際に検索済みのページであるフラグを立てる
		this.isOnPushStateSearchButton = true;

		// プロフィール画面から戻ってきた際のセンタリングを行うフラグとる
		this.enableCenteringSubmissionList = true;
		
		// 書き込み一覧を取得するAPIをリクエストする
		this.StartCoroutine(this.APIRequestSubmissionListInfo(submissionListInfo));
	}

	
	/// <summary>
	/// ポップアップメニュー内の初期状態にする
	/// </summary>
	private void InitPopUpMenuButtonState()
	{
		// ブックマークボタンの押された状態のパラメータを初期状態に戻す
		this.toggleOnButtonBookmark = true;
		
		// 通報・削除ボタンの押された状態のパラメータを初期状態に戻す
		this.toggleOnButtonReportOrDelete = true;
		
		// 返信ボタンの押された状態のパラメータを初期状態に戻す
		this.toggleOnButtonSubmissionReply = true;
	}
	
	/// <summary>
	/// 「返信ボタン」が押されたときの処理
	/// </summary>
	/// <param name="objButton">ボタンオブジェクト</param>
	public void OnClickButtonSubmissionReply(GameObject objButton)
	{
		// 押されたオブジェクト情報を取得する
		taskTargetSubmissionDetailInfo = objButton.transform.parent.parent.GetComponent<SubmissionDetailInfoScript>();
		// Rows built in SetWindowSubmissionList do not set ThreadId, so it is filled in here
		// before OpenWindowInputSubmissionReply receives the info.
		taskTargetSubmissionDetailInfo.ThreadId = taskTargetThreadId;
		
		// 返信ウィンドウに移動させる
		base.gameObject.SendMessage("OpenWindowInputSubmissionReply", this.taskTargetSubmissionDetailInfo);
	}
	
	
	/// <summary>
	/// 「投稿番号リンク」が押されたときの処理
	/// </summary>
	/// <param name="objButton">ボタンオブジェクト</param>
	public void OnClickButtonReplyNoLink(GameObject objButton)
	{
		// API通信を行い、書き込みを取得するAPIをリクエストする
		this.StartCoroutine(this.APIRequestSubmissionNoReply(objButton.GetComponent<SubmissionDetailInfoScript>()));
	}
	
	/// <summary>
	/// ポップアップメニュー返信通知ウィンドウの「閉じる」ボタン押された時の処理
	/// </summary>
	public void OnClickButtonReplyNoWindow()
	{
		// ポップアップの返信通知ウィンドウを閉じる
		this.CloseWindowPopUpSubmissionNoReply();
	}
	
	/// <summary>
	/// ポップアップメニュー返信通知ウィンドウを開く
	/// </summary>
	/// <param name="json">XMLレスポンスデータ</param>
	/// <param name="submissionDetailInfo">呼び出した該当の書き込み情報</param>
	private void OpenWindowPopUpSubmissionNoReply(JSONObject json, SubmissionDetailInfoScript submissionDetailInfo)
	{
		// APIの状態でハンドリングをわける
		if (json.GetField("API_STATE").str == ErrorCode.OK.ToString())
		{
			// 書き込みが存在するかをチェックする
			JSONObject resData = json.GetField("res_data");
			// A missing res_data means the referenced post was not returned, and the not-found
			// window opens instead. Non-OK API states do nothing.
			if (resData != null)
			{
				// 各ウィンドウを表示する
				this.isOpenWindowPopUpSubmissionNoReply = true;
				// The open flag is set first. It stops InputTouchTask from moving the sheet while
				// the popup is up.
				this.objWindowPopUpSubmissionNoReply.SetActive(true);
				
				// ウィンドウ背景シートのサイズを設定する
				this.uiSpritePopUpWindowSubmissionBackSheet.width = (int)this.POP_UP_WINDOW_SUBMISSION_SIZE.x;
				// Size and text position go back to their defaults on every open, because the
				// growth below uses += and would otherwise build on the previous open.
				this.uiSpritePopUpWindowSubmissionBackSheet.height = (int)this.POP_UP_WINDOW_SUBMISSION_SIZE.y;
				this.objLabelSubmissionNoPopUpWindowReply.transform.localPosition = this.POP_UP_WINDOW_SUBMISSION_TEXT_POS;
				
				// Tweenが参照しているアルファ値を初期化する
				this.uiSpritePopUpWindowSubmissionBackSheet.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
				
				// ウィンドウ内部の書き込みを取得する
				string textSubmission = resData.GetField("comments").str;
				// The label height after setting the text is compared with 88. A 120-high label
				// grows the sheet by 32 and moves the text up by 32.
				this.uiLabelSubmissionNoPopUpWindowReply.text = textSubmission;
				int subHeight = this.uiLabelSubmissionNoPopUpWindowReply.height - DEFAULT_POP_UP_WINDOW_SUBMISSION_TEXT_HEIGHT;
				
				// サイズ調整を行う
				if (Mathf.Sign(subHeight) > 0)
				{
					// 高さにTextの増加分を加える
					this.uiSpritePopUpWindowSubmissionBackSheet.height += subHeight;
					
					// テキスト座標にテキスト増加分を加える
					this.objLabelSubmissionNoPopUpWindowReply.transform.localPosition += new Vector3(0, subHeight, 0);
				}
				
				// ウィンドウを開く音
				Utage.SoundManager.GetInstance().PlaySE(
					GameManager.defineManagerScript.SEResourcePath[(int)GameManager.SEKind.SE_SLIDE_OPEN],
					1);
				
				// ウィンドウタイプを設定し、トゥイーンさせる
				this.uiPlayTween.tweenTarget = this.objWindowPopUpSubmissionNoReplyBackSheet;
				// Group 1 is the open tween on the back sheet, whose alpha was set to 0 above. The
				// close path sets alpha to 1 before playing group 0.
				this.uiPlayTween.tweenGroup = 1;
				this.uiPlayTween.Play(true);
				
				// タッチブロックを表示する
				this.objTouchBlockWindowPopUpSubmissionNoReply.SetActive(true);
				
				// ポップアッブメニューから飛び出すポジションチェックを行う
				Vector3 checkTargetPos = this.objWindowPopUpSubmissionNoReplyBackSheet.transform.localPosition + new Vector3(0, this.uiSpritePopUpWindowSubmissionBackSheet.height, 0);
				// If the sheet's top (its y plus its height) would pass the border object's y, the
				// sheet is moved to y = 350 - height instead; a 152-high sheet lands at y 198.
				if (checkTargetPos.y > this.objBorderPosPopUpWindow.transform.localPosition.y)
				{
					this.objWindowPopUpSubmissionNoReplyBackSheet.transform.localPosition = this.POP_UP_WINDOW_SUBMISSION_POS + new Vector3(0.0f, -this.uiSpritePopUpWindowSubmissionBackSheet.height, 0.0f);
				}
			} else {
				// 書き込みが見つかりませんウィンドウを開く
				this.objWindowNotFoundSubmission.SetActive(true);
				
				// ウィンドウを開く効果音
				Utage.SoundManager.GetInstance().PlaySE(
					GameManager.defineManagerScript.SEResourcePath[(int)GameManager.SEKind.SE_SLIDE_OPEN],
					1);
			}
		}
	}
	
	/// <summary>
	/// OKボタンおした時の処理
	/// </summary>
	public void OnClickButtonWindowNotFoundSubmissionOk()
	{
		// 書き込みが見つかりませんウィンドウを閉じる
		this.objWindowNotFoundSubmission.SetActive(false);
		
		// ウィンドウを閉じる効果音
		Utage.SoundManager.GetInstance().PlaySE(
			GameManager.defineManagerScript.SEResourcePath[(int)GameManager.SEKind.SE_SLIDE_CLOSE],
			1);
	}
	
	/// <summary>
	/// ポップアップメニュー返信通知ウィンドウを閉じる
	/// </summary>
	private void CloseWindowPopUpSubmissionNoReply()
	{
		// Tweenが参照しているアルファ値を初期化する
		this.uiSpritePopUpWindowSubmissionBackSheet.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
		
		// ウィンドウタイプを設定し、トゥイーンさせる
		this.uiPlayTween.tweenTarget = this.objWindowPopUpSubmissionNoReplyBackSheet;
		// Group 0 plays the close. The touch block stays on until CloseEndPopUpSubmissionNoReply
		// hides it together with the popup.
		this.uiPlayTween.tweenGroup = 0;
		this.uiPlayTween.Play(true);
		
		// ウィンドウを閉じる音
		Utage.SoundManager.GetInstance().PlaySE(
			GameManager.defineManagerScript.SEResourcePath[(int)GameManager.SEKind.SE_SLIDE_CLOSE],
			1);
		
		// タッチブロックを表示する
		this.objTouchBlockWindowPopUpSubmissionNoReply.SetActive(true);
	}
	
	/// <summary>
	/// ポップアップメニュー返信通知ウィンドウを開き終えた時の処理
	/// </summary>
	public void OpenEndPopUpSubmissionNoReply()
	{
		// タッチブロックを解除する
		this.objTouchBlockWindowPopUpSubmissionNoReply.SetActive(false);
	}

	/// <summary>
	/// ポップアップメニュー返信通知ウィンドウ終了時の処理
	/// </summary>
	public void CloseEndPopUpSubmissionNoReply()
	{
		// ポップアップメニュー返信通知ウィンドウを開いているかのフラグを落とす
		this.isOpenWindowPopUpSubmissionNoReply = false;
		
		// オブジェクトを非表示にする
		this.objTouchBlockWindowPopUpSubmissionNoReply.SetActive(false);
		// Hiding the popup here completes the close. The open flag was cleared just above, so taps
		// move the sheet again.
		this.objWindowPopUpSubmissionNoReply.SetActive(false);
	}
	
	/// <summary>
	/// 書き込みを取得するAPIをリクエストする
	/// </summary>
	private IEnumerator APIRequestSubmissionNoReply(SubmissionDetailInfoScript submissionDetailInfo)
	{
		// 接続先URLを取得する
		string url = "bbs/get_res.php";
		
		// 送信するパラメータをセットする
		Hashtable param = new Hashtable();
		// res_no and thread_id come from the link's SubmissionDetailInfoScript, which
		// SetRegularExpressionsSubmission fills in.
		param.Add("res_no", submissionDetailInfo.No);
		param.Add("thread_id", submissionDetailInfo.ThreadId);
		
		// XmlのAPIをリクエストする
		HttpAccessApiManagerScript.instance.HttpAccessStart(url, param, HttpAccessApiManagerScript.IndicatorViewType.DEFAULT);
		// Polls once per frame until the HTTP manager reports completion.
		while (!HttpAccessApiManagerScript.instance.AccessCheck()) 
		{
			yield return 0;
		}
		
		// レスポンスデータを取り出す
		JSONObject json = HttpAccessApiManagerScript.instance.GetDataToJson();
		// The response must be JSON and have an API_STATE field. Otherwise no popup opens.
		bool isError = true;
		if (json != null)
		{
			if (json.GetField("API_STATE") != null)
			{
				isError = false;
			}
		}
		
		// エラーが無い場合は、スレッド書き込みを表示する
		if (isError == false)
		{
			// The API_STATE value and the presence of res_data are checked inside
			// OpenWindowPopUpSubmissionNoReply.
			this.OpenWindowPopUpSubmissionNoReply(json, submissionDetailInfo);
		}
	}
	
	/// <summary>
	/// 正規表現を加えた書き込みを生成し、書き込み全体の高さを取得する
	/// </summary>
	/// <param name="transGridSubmissionReplyNo">書き込みのデータ格納先の親オブジェクト</param>
	/// <param name="strTargetSubmit">検索したい文字列</param>
	/// <returns>書き込み全体の高さ</returns>
	private int SetRegularExpressionsSubmission(Transform transGridSubmissionReplyNo, string strTargetSubmit)
	{
		// posPositionY is a running local offset inside the reply grid. Each label is placed at
		// it, and the offset then moves down by that label's height.
		Vector3 posPositionY = Vector3.zero;
		int submissionTextHeight = 0;
		// The pattern matches ">>", any digits, then a newline. For ">>12" followed by a newline
		// and "hello", it finds a 5-character match at index 0, which gives a link label ">>12"
		// with No "12" and a text label "hello".
		MatchCollection matches = REGEX_SUBMISSION_PATTERN.Matches(strTargetSubmit);
		if (matches.Count > 0)
		{	
			for (int indexMatch = 0; indexMatch < matches.Count; indexMatch++)
			{
				Match match = matches[indexMatch];
				
				// プレハブデータからインスタンスを生成する
				GameObject objSubmissionReplyNo = Instantiate(this.objPrefabSubmitReplyNo) as GameObject;
				objSubmissionReplyNo.transform.parent = transGridSubmissionReplyNo;
				objSubmissionReplyNo.transform.localScale = Vector3.one;
				
				// 座標を更新する
				objSubmissionReplyNo.transform.localPosition = posPositionY;
				
				// Textオブジェクトを操作する
				UILabel uiSubmissionReplyNo = objSubmissionReplyNo.GetComponent<UILabel>();
				// The newline is stripped from the link label, and the label's height is added to
				// the returned total.
				uiSubmissionReplyNo.text = match.Value.Replace("\n", string.Empty);
				submissionTextHeight += uiSubmissionReplyNo.height;
				
				// 書き込み番号から正規表現を取り出し、書き込み番号をイベントに登録する
				SubmissionDetailInfoScript submissionLinkParamInfo = objSubmissionReplyNo.GetComponent<SubmissionDetailInfoScript>();
				// The digits are extracted again with the \d+ pattern. When >> is followed
				// directly by a newline there are none, so No becomes an empty string.
				Match submissionNoMatch = REGEX_SUBMISSION_NO_PATTERN.Match(match.Value);
				submissionLinkParamInfo.No = submissionNoMatch.Value;
				// ThreadId is set here so that APIRequestSubmissionNoReply can send both fields
				// when the link is tapped.
				submissionLinkParamInfo.ThreadId = this.taskTargetThreadId;
				
				// ボタンを押された時のイベントを登録する
				PageNoManagerScript.instance.SetEventListener(objSubmissionReplyNo, this, METHOD_NAME_ON_CLICK_BUTTON_REPLY_NO_LINK);
				
				// プレハブデータからインスタンスを生成する
				GameObject objSubmissionText = Instantiate(this.objPrefabSubmitText) as GameObject;
				objSubmissionText.transform.parent = transGridSubmissionReplyNo;
				objSubmissionText.transform.localScale = Vector3.one;
				
				// 文字列の高さだけ座標をオフセットする
				posPositionY += new Vector3(0, -uiSubmissionReplyNo.height, 0);
				
				// 座標を更新する
				objSubmissionText.transform.localPosition = posPositionY;
				
				// 改行文字以降の書き込み文字列を取得する
				string strSubmissionText = string.Empty;
				// The text after a link runs from the end of this match to the start of the next
				// match, or to the end of the comment for the last match.
				int startIndex = match.Index + match.Length;
				
				// 最後の正規表現の場合は、最後の文字列まで取得する
				if (indexMatch < matches.Count - 1)
				{
					Match nextmatch = matches[indexMatch + 1];
					int length = nextmatch.Index - startIndex;
					strSubmissionText = strTargetSubmit.Substring(startIndex, length);
					
				} else {
					strSubmissionText = strTargetSubmit.Substring(startIndex);
				}
				
				// Textオブジェクトを操作する
				UILabel uiSubmissionText = objSubmissionText.GetComponent<UILabel>();
				uiSubmissionText.text = strSubmissionText;
				
				// 文字列の高さだけ座標をオフセットする
				posPositionY += new Vector3(0, -uiSubmissionText.height, 0);
				// The returned height sums every link and text label. SetWindowSubmissionList
				// compares it with twice the prefab label height.
				submissionTextHeight += uiSubmissionText.height;
			}
		} else {
			// プレハブデータからインスタンスを生成する
			GameObject objSubmissionText = Instantiate(this.objPrefabSubmitText) as GameObject;
			objSubmissionText.transform.parent = transGridSubmissionReplyNo;
			objSubmissionText.transform.localScale = Vector3.one;

			// 座標を更新する
			objSubmissionText.transform.localPosition = Vector3.zero;
			
			// Textオブジェクトを操作する
			UILabel uiSubmissionText = objSubmissionText.GetComponent<UILabel>();
			// Without any >>N line, the whole comment becomes one text label at the grid origin,
			// and that label's height is returned.
			uiSubmissionText.text = strTargetSubmit;
			
			// 高さ取得する
			submissionTextHeight = uiSubmissionText.height;
		}
		return submissionTextHeight;
	}

	/// <summary>
	/// タッチした位置の高さに投稿の返信通知ウィンドウを移動させる
	/// </summary>
	public void InputTouchTask()
	{
		// Only the frame in which the primary mouse button goes down is handled, and only while
		// the reply popup is closed.
		if (Input.GetMouseButtonDown(0) && this.isOpenWindowPopUpSubmissionNoReply == false) 
		{
			// The screen position goes to world space through m_camera and then into
			// m_targetPanel's local space, the space in which the back sheet's localPosition is
			// set.
			Vector3 clickPosMoveToWorld = m_camera.ScreenToWorldPoint(Input.mousePosition);
			Vector3 clickPosLocalPos = this.m_targetPanel.transform.InverseTransformPoint(clickPosMoveToWorld);
			// x is zeroed, so the popup stays horizontally centred and follows only the tap
			// height.
			clickPosLocalPos.x = 0.0f;
			objWindowPopUpSubmissionNoReplyBackSheet.transform.localPosition = clickPosLocalPos;
		}
	}
	
	/// <summary>
	/// 各スレッド詳細情報を保持した配列を初期化する
	/// </summary>
	private void InitThreadDetailParam()
	{
		// ポップアップメニューウィンドウを閉じた状態にする
		tweenPosWindowKind = TweenPosWindowKind.Close;
		
		// ポップアップメニューウィンドウを表示する
		objWindowPopUpMenuThreadDetail.SetActive(true);
		
		// ボタンクリック時にスクロールを表示を初期値にする
		objPopUpMenuButtonParent.BroadcastMessage("ResetScrollButtonParam");
		
		// ポップアップメニュー内ボタンを初期状態にする
		this.InitPopUpMenuButtonState();
	}
	
	/// <summary>
	/// ポップアップメニューのボタンの共通処理
	/// </summary>
	private void OnClickCommonPopUpMenuButton()
	{
		// タッチブロックを表示する
		objPopUpMenuTouchBlock.SetActive(true);
	}
}
