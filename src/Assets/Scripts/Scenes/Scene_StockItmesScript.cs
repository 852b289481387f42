/*
 * Drives the owned-items screen for four tabs: consumables, presents, costumes and other. Start
 * sets the return buttons from the kept scene and fills the character-name table. It then runs
 * APIRequestItemTop, which stores the owned list, the item master list and the active-amulet list,
 * and lets SetItemCategoryList build rows of item prefabs for the current tab, load their images
 * and fill in stock counts and per-item parameters. Tapping an icon opens the owned window or the
 * not-owned window, depending on StockCount. Using an item can go through an amulet-overlap
 * confirmation, then APIRequestUseItem and a result window whose OK reloads the screen. The
 * selected item, the tab state, the tab-tap guard and the row-paging index are shared across these
 * calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using BaseClass;
using GameManager;
using Utage;


/// <summary>
/// [Scene] 所持アイテム画面用スクリプト
/// 
/// </summary>
public class Scene_StockItmesScript : Scene_BaseScript<Scene_StockItmesScript>
{
		// ハードコーディングされた文字列パラメーター用フィールド
		private const string ITEM_KEY_LOUPE = "itm_a008"; // ルーペのアイテムキー名
		/// <summary>
		/// Compared in OpenWindowUseItem together with the silver key, so both tickets show the
		/// mini-game message and never get a use button.
		/// </summary>
		private const string ITEM_KEY_MINI_GAME_TICKET_GOLD = "itm_a007"; // 金券のアイテムキー名
		private const string ITEM_KEY_MINI_GAME_TICKET_SILVER = "itm_a006"; // 銀券のアイテムキー名
	
		// 表示データ定義
		private const string FORMAT_ITEM_NAME			=	"[ff0000]{0}[-]";
		/// <summary>
		/// Both formats wrap the text in a label colour tag, with [-] closing the colour, so the
		/// UILabel draws the name in red and the summary in black.
		/// </summary>
		private const string FORMAT_ITEM_SUMMARY		=	"[000000]{0}[-]";
		// VIEW_ITEM_FLAGの定義
		private const string VIEW_ITEM_FLAG_ON		=	"0"; // VIEW_ITEM_FLAG表示ON
		private const string VIEW_ITEM_FLAG_OFF		=	"1"; // VIEW_ITEM_FLAG表示OFF
		
		/// <summary>
		/// In the consumables tab these keys get the mini-game ticket summary and no use button,
		/// instead of the generic "use?" prompt.
		/// </summary>
		private readonly string[] ITEM_KEY_WARP = 
			new string[] { "itm_b011", "itm_b012", "itm_b013", "itm_b014" }; // ワープの道具アイテムキー名
		
		// コスプレ所持判定用
		private readonly string[] ITEM_KEY_UNIFORM =
			new string[] { "itm_d016", "itm_d017", "itm_d018", "itm_d019", "itm_d020" };
		/// <summary>
		/// Together with ITEM_KEY_UNIFORM, these keys are removed from the costume tab even when
		/// their category is CostumePlay, because the exclusion runs after the category check.
		/// </summary>
		private readonly string[] ITEM_KEY_PLAIN_CLOTHES =
			new string[] { "itm_d021", "itm_d022", "itm_d023", "itm_d024", "itm_d025" };

		/// <summary>
		/// This is the only summary shown together with the use button; every other stock message
		/// below is shown with the use button hidden.
		/// </summary>
		private const string DEFAULT_ITEM_USE_MESSAGE = "アイテムを使用しますか?";
		private const string DEFAULT_ITEM_STOCK_MESSAGE = "アイテムを所持しています";
		private const string DEFAULT_ITEM_STOCK_MESSAGE_LOUPE = "アイテムを所持しています\n「月間ログインボーナス」画面で使用できます";
		private const string DEFAULT_ITEM_STOCK_MESSAGE_PRESENT = "アイテムを所持しています\n「タッチモード」画面で使用できます";
		private const string DEFAULT_ITEM_STOCK_MESSAGE_MINI_GAME_TICKET = "アイテムを所持しています\n「ミニゲーム」画面で使用できます";
		private const string DEFAULT_ITEM_STOCK_MESSAGE_COSTUME_PIECES = "アイテムを所持しています\n「コスプレ交換所」画面で使用できます";
		private const string DEFAULT_ITEM_STOCK_MESSAGE_CAMPAIGN_ITEM = "アイテムを所持しています\n「キャンペーン」画面で使用できます";
		
		/// <summary>
		/// Used as the result text for any category that CheckResultUseItemState does not handle on
		/// its own, with {0} replaced by the item name.
		/// </summary>
		private const string FORMAT_RESULT_USE_ITEM_DEFAULT_MESSAGE = "{0}を使用しました";
		private const string FORMAT_RESULT_USE_ITEM_STAMINA_MAX = "体力満タンの為、使用できません";
		private const string FORMAT_RESULT_USE_ITEM_PRESENT = "{0}の好感度が{1}ポイント増加しました";

		/// <summary>
		/// The item key is inserted as the file name, for example ITEM_KEY_LOUPE gives
		/// "/Resources/texture/itm_a008.png", and the result is handed to
		/// ResourceLoadForWWWScript.Load.
		/// </summary>
		private const string FORMAT_ITEM_IMAGE_PATH = "/Resources/texture/{0}.png";
		private const string FORMAT_FRAGMENT_STOCK = "所持カケラ({0}) : {1}カケラ";
		private const string FORMAT_NECESSARY_EXCHANGE_FRAGMENT_COUNT = "必要カケラ数\n({0}個)";
		/// <summary>
		/// Used for the per-item count in the grid cell and in both item windows, so all three
		/// always show the same format.
		/// </summary>
		private const string FORMAT_ITEM_STOCK_COUNT = "[1e72fb]{0}個[-]";
		/// <summary>
		/// {0} is filled with the display name that hashAmuletName gives for the first entry of
		/// jsonItemAmulet, warning that the running amulet effect will be replaced.
		/// </summary>
		private const string FORMAT_CHECK_USE_ITEM_AMULET =
			"[ff0000]{0}のお守り効果が発動中です![-]\n[ffffff]重複使用すると\n[-][ff0000]効果発動中のお守り効果が無効[-]\n[ffffff]になりますがよろしいですか？[-]";
		
		private const string FORMAT_RESULT_FRAGMENT_EXCHANGE_ITEM_SUCCESS = "{0}を{1}個Getしました!";
		private const string FORMAT_FRAGMENT_STOCK_LATE = "カケラ所持数:{0}/{1}";
		
		private const string FORMAT_RESULT_USE_ITEM_FAILED = "アイテム使用に失敗しました";
		private const string ERROR_MESSAGE_LIFE_MAX = "既に全回復しているため使用できません";
		
		/// <summary>
		/// {0} is the character display name looked up from AmuletName and {1} is EncountPoint,
		/// both taken from params1 and params2 in SetItemUniqueParam.
		/// </summary>
		private const string FORMAT_RESULT_USE_AMULET = "{0}との遭遇率が{1}％になりました！";
		private const string FORMAT_USE_ITEM_SUMMARY = "{0}\n{1}";
		
		/// <summary>
		/// StockCount is reset to this value before the owned list is searched, so an item missing
		/// from item_list shows 0 and opens the not-owned window.
		/// </summary>
		private const int DEFAULT_ITEM_STOCK_COUNT = 0;
		/// <summary>
		/// Items per row. Rows are cut every 5 entries, so 12 matching items give rows of 5, 5 and
		/// 2.
		/// </summary>
		private const int MAX_ENTRY_GRID_ROW_COUNT = 5; // 行最大登録数
		/// <summary>
		/// The next and back paging buttons do nothing unless the scroll list has more than 3 rows.
		/// </summary>
		private const int ITEM_SCROLL_ROW_BORDER = 3; // アイテムリストの表示行境界値
		/// <summary>
		/// This is the lower clamp for Next, so the first Next from index 0 moves to 1 and is
		/// clamped up to 2, which skips straight to the third row.
		/// </summary>
		private const int MIN_NEXT_SCROLL_INDEX = 2; // 次へボタンの最低移動数
		/// <summary>
		/// This is the lower clamp for Back, so Back never goes below row index 1, and row 0 is
		/// reached only by dragging.
		/// </summary>
		private const int MIN_BACK_SCROLL_INDEX = 1; // 戻るボタンの最低移動数

		// アイテムタブの定義
	public enum ItemTabState {
		/// <summary>
		/// The values 0 to 3 drive every tab switch in this class, choosing the grid, the tab
		/// header, the hidden tab button and the window message.
		/// </summary>
		消耗品=0, プレゼント, コスプレ, その他,	
	}
		// アイテムリストスクロールビュー
		[SerializeField] private UIScrollView uiScrollViewItemList;
		
		// アイテムリスト用Prefabs
		[SerializeField] private GameObject prefabBaseItem;
		/// <summary>
		/// Each instantiated row must carry a UIGrid, because SetItemCategoryList and the refresh
		/// loop call Reposition on it.
		/// </summary>
		[SerializeField] private GameObject prefabGridLine;
		
		// 各アイテムのリストビュー親
		[SerializeField] private GameObject gridItemListUse;
		/// <summary>
		/// There is one grid per tab. A grid is filled only while it has no children, so each tab
		/// builds its item objects once and later visits only refresh them.
		/// </summary>
		[SerializeField] private GameObject gridItemListPresent;
		[SerializeField] private GameObject gridItemListCostumePlay;
		[SerializeField] private GameObject gridItemListOther;
		
		// アイテム所持しているウィンドウ
		[SerializeField] private GameObject windowItemStock;
		// アイテム所持していないウィンドウ
		[SerializeField] private GameObject windowItemNotStock;
		// アイテムを使用した結果のウィンドウ
		[SerializeField] private GameObject windowResultUseItem;
		
		// アイテムを所持していないウィンドウのボタン親オブジェクト
		[SerializeField] private UIGrid gridNotStockItemButtons;
		/// <summary>
		/// Found in Start under the "GridButtons" path of the not-owned window.
		/// OpenWindowNotStockItem shows this one for the consumables and present tabs.
		/// </summary>
		private GameObject buttonShopNotStockItem;
		/// <summary>
		/// Shown only for the costume tab, so the player is sent to the trade shop instead of the
		/// item shop.
		/// </summary>
		private GameObject buttonCostumePlayExchangeNotStockItem;
		
		/// <summary>
		/// Active while a tab list is being built and switched off when building ends, covering the
		/// screen during the build.
		/// </summary>
		[SerializeField] private GameObject panelDisable;
		
		/// <summary>
		/// These are the tab header graphics. EnableTabMenu hides all four and then shows the one
		/// that matches the tab state.
		/// </summary>
		[SerializeField] private GameObject tabUseItem;
		[SerializeField] private GameObject tabPresent;		
		[SerializeField] private GameObject tabCostumePlay;
		[SerializeField] private GameObject tabOther;
		
		/// <summary>
		/// Also written with each item's name in SetShowBaseItemObject while the list is built, and
		/// set again when the owned window opens.
		/// </summary>
		[SerializeField] private UILabel uiLabelItemStockName;
		[SerializeField] private UILabel uiLabelItemNotStockName;

		// お守りを重複使用する旨の確認ウィンドウ
		[SerializeField] private GameObject windowCheckUseItemAmulet;
		/// <summary>
		/// Receives the amulet warning text built from FORMAT_CHECK_USE_ITEM_AMULET.
		/// </summary>
		[SerializeField] private UILabel uiLabelCheckUseItemAmulet;
		
		// 共通定数(ウィンドウアイテム)
		[SerializeField] private UILabel	uiLabelStockItemSummary; // ウィンドウアイテム用概要テキスト
		[SerializeField] private UILabel	uiLabelUseItemSummary; // 使用アイテム概要テキスト
		/// <summary>
		/// Its null check picks the label set in OpenWindowUseItem: when it is unassigned, the name
		/// and count go to labelItemNameItemStock and labelItemStockCount instead.
		/// </summary>
		[SerializeField] private UILabel	uiLabelStockItem; // ウィンドウアイテムの所持数
		[SerializeField] private UILabel	uiLabelStockItemRemarks; // ウィンドウアイテムの概要
		/// <summary>
		/// Holds the result message written by CheckResultUseItemState. Category 7 leaves its
		/// previous text in place.
		/// </summary>
		[SerializeField] private UILabel	uiLabelItemUseResult; // アイテム使用成功メッセージ
		
		// ボタンタブオブジェクト
		[SerializeField] private GameObject buttonTabUseItem; // 消耗品タブボタン
		/// <summary>
		/// The button of the active tab is hidden and the other three are shown at the end of
		/// SetItemCategoryList.
		/// </summary>
		[SerializeField] private GameObject buttonTabPresent; // プレゼントタブボタン
		[SerializeField] private GameObject buttonTabCostumePlay; // コスプレタブボタン
		[SerializeField] private GameObject buttonTabOther; // その他タブボタン
		
		// 戻るボタンのオブジェクト
		[SerializeField] private GameObject objButtonMyRoom;
		/// <summary>
		/// CheckToggleButtonReturn turns these on or off according to which scene is kept as the
		/// return target.
		/// </summary>
		[SerializeField] private GameObject objButtonReturn;
		[SerializeField] private GameObject objButtonMove;
		[SerializeField] private GameObject objButtonLogin;
		[SerializeField] private GameObject objButtonMiniGame;
		[SerializeField] private GameObject objButtonTouch;
		[SerializeField] private GameObject objButtonCheerleading;
		
		// ウィンドウアイテムのボタン親オブジェクト
		[SerializeField] private UIGrid gridWindowItemStockButton;
		
		// アイテム使用ボタンのオブジェクト
		[SerializeField] private GameObject buttonUseItem;
		
		// ウィンドウアイテムのテキスト
		[SerializeField] private UITexture texItemStock;
		/// <summary>
		/// This group is the fallback set used by OpenWindowUseItem when the matching uiLabelStock*
		/// field is not assigned.
		/// </summary>
		[SerializeField] private UILabel itemStockRemarks;			// アイテム備考	

		[SerializeField] private UILabel labelItemStockCount;		// アイテム数
		[SerializeField] private UILabel labelItemNameItemStock;	// アイテム名
		
		/// <summary>
		/// Filled by OpenWindowNotStockItem from the item's image, remarks, count and name.
		/// </summary>
		[SerializeField] private UITexture texItemNotStock;
		[SerializeField] private UILabel itemStockNotRemarks;		// アイテム備考	
		[SerializeField] private UILabel labelItemNotStockCount;		// アイテム数
		[SerializeField] private UILabel labelItemNameItemNotStock;	// アイテム名
		
		// アイテムウィンドウの続きから遊ぶボタンのオブジェクト
		[SerializeField] private GameObject objButtonContinueLogin;
		
		// アクションタブで選択中の項目情報
		private ItemBaseInfoScript itemBaseInfo = null; // アイテム情報
		
		// JSONオブジェクト
		private JSONObject jsonItemStockData; // アイテム在庫データ情報
		/// <summary>
		/// Stays null until an OK response arrives. While it is null, SetItemCategoryList builds
		/// nothing.
		/// </summary>
		private JSONObject jsonItemAll; // アイテムデータ情報
		/// <summary>
		/// A non-empty list means an amulet effect is active. Only element 0 is read, and its
		/// string is used as a key into hashAmuletName.
		/// </summary>
		private JSONObject jsonItemAmulet; // 遙香、美夢、咲美、響、恭子のお守りの有無情報
		
		// アイテムのリソース情報
		GameManager.ResourceLoadForWWWScript resourceLoadForWWW;
		
		private List<GameObject> listGridRootBaseItem = new List<GameObject>();
		
		// アクションタブの現在状態
		private ItemTabState taskTargetItemTabState = ItemTabState.消耗品;
		
		/// <summary>
		/// Maps the character keys found in params1 to display names, for the amulet warning and
		/// for the amulet and present result texts.
		/// </summary>
		private Hashtable hashAmuletName = new Hashtable();
		
		/// <summary>
		/// Set to true by a tab tap and set back to false by SetItemCategoryList once the list is
		/// ready, so repeated taps cannot start parallel builds.
		/// </summary>
		private bool toggleTabButtonState = false; // タブボタンの現在状態
		
		/// <summary>
		/// Taken from the consumables grid in Start. Its onCenter is set to OnCenterTask after each
		/// build, which keeps indexGridScrollNo in step with drag scrolling.
		/// </summary>
		private UICenterOnChild uiCenterOnChildScroll; // アイテムリストスクロールビュー
		
		// アイテムリストスクロール用
		private static List<Transform> listScrollList;
		/// <summary>
		/// Row index into listScrollList. Next and Back change it, OnCenterTask follows drags, and
		/// each new build resets it to 0.
		/// </summary>
		private	int indexGridScrollNo = 0;
		
		/// <summary>
		/// True while SetItemCategoryList runs. APIRequestItemTop waits for it before fading the
		/// screen in.
		/// </summary>
		private bool isSetItemCategoryList = false;
		
		/// <summary>
		/// タブメニューの表示/非表示を更新
		/// </summary>
		/// <param name="itemTabState">Item tab state.</param>
		private void EnableTabMenu(ItemTabState itemTabState) {
			// 初期化
			this.gridItemListUse.SetActive(false);
			// Every grid and tab header is hidden first, so exactly one pair is left visible for a
			// valid enum value and none for any other value.
			this.gridItemListPresent.SetActive(false);
			this.gridItemListCostumePlay.SetActive(false);
			this.gridItemListOther.SetActive(false);
			
			this.tabUseItem.SetActive(false);
			this.tabPresent.SetActive(false);
			this.tabCostumePlay.SetActive(false);
			this.tabOther.SetActive(false);
			
			switch(itemTabState) {
			case ItemTabState.消耗品:
				this.tabUseItem.SetActive(true);
				this.gridItemListUse.SetActive(true);
				break;
				
			case ItemTabState.プレゼント:
				this.tabPresent.SetActive(true);
				this.gridItemListPresent.SetActive(true);
				break;
				
			case ItemTabState.コスプレ:
				this.tabCostumePlay.SetActive(true);
				this.gridItemListCostumePlay.SetActive(true);
				break;
				
			case ItemTabState.その他:
				this.tabOther.SetActive(true);
				this.gridItemListOther.SetActive(true);
				break;
			}
		}
		
		/// <summary>
		/// Scene_StockItmesScriptフィールド初期化処理
		/// </summary>
		private void InitHashAmuletName() {
			// Hashtable.Add throws on a duplicate key, so this must run only once per instance,
			// which Start does.
			this.hashAmuletName.Add("cha_hal", "遙香");
			this.hashAmuletName.Add("cha_miy", "美夢");
			this.hashAmuletName.Add("cha_sak", "咲美");
			this.hashAmuletName.Add("cha_hib", "響");
			this.hashAmuletName.Add("cha_kyo", "恭子");
		}
		

	// Use this for initialization
	private void Start() {
		// Order matters here: the centering component and the two not-owned buttons must be found
		// before the request coroutine builds a list that uses them.
		this.uiCenterOnChildScroll = this.gridItemListUse.GetComponent<UICenterOnChild>();
		
		// マイルームに戻るボタン生成
		CheckToggleButtonReturn();
		
		// お守りのハッシュ作成
		InitHashAmuletName();
		
		// 遷移先が無いのボタンの引用
		this.buttonShopNotStockItem = this.windowItemNotStock.transform.FindChild ("GridButtons/ButtonShop").gameObject;
		// Transform.FindChild returns null when the path is missing, and reading .gameObject on
		// null then throws, so the window prefab must contain both buttons.
		this.buttonCostumePlayExchangeNotStockItem = this.windowItemNotStock.transform.FindChild ("GridButtons/ButtonCostumePlayExchange").gameObject;
		 
		// The screen fades in only after this coroutine has loaded the data and built the first
		// tab.
		base.StartCoroutine(APIRequestItemTop());
	}
		
	// Update is called once per frame
	private void Update ()
	{
	}
	
	private void LateUpdate() {
	}
	#region タブ切り替え
		/// <summary>
		/// [ボタンイベント]
		/// 消耗品タブを開く.
		/// </summary>
		public void OnClickTabButtonUseItem(){
			// 内部でボタン連打防止用処理
			if(this.toggleTabButtonState == false) {
				// The guard is raised before the build starts, and SetItemCategoryList lowers it
				// at the end of the build.
				this.toggleTabButtonState = true;
				
				// 現在のタブの状態を設定
				this.taskTargetItemTabState = ItemTabState.消耗品;
				Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0], 1);
				
				// The tab state is set on the line above because SetItemCategoryList first calls
				// EnableTabMenu with the field, not with the parameter.
				StartCoroutine(this.SetItemCategoryList(this.gridItemListUse, taskTargetItemTabState));
			}
		}

		/// <summary>
		/// [ボタンイベント]
		/// プレゼントタブを開く.
		/// </summary>
		public void OnClickTabButtonPresent(){
			// 内部でボタン連打防止用処理
			if(this.toggleTabButtonState == false) {
				this.toggleTabButtonState = true;
				
				// 現在のタブの状態を設定
				this.taskTargetItemTabState = ItemTabState.プレゼント;
				Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0], 1);
				
				StartCoroutine(this.SetItemCategoryList(this.gridItemListPresent, taskTargetItemTabState));
			}
		}
		
		/// <summary>
		/// [ボタンイベント]
		/// コスプレタブを開く.
		/// </summary>
		public void OnClickTabButtonCostumePlay() {
			// 内部でボタン連打防止用処理
			if(this.toggleTabButtonState == false) {
				this.toggleTabButtonState = true;
				
				// 現在のタブの状態を設定
				this.taskTargetItemTabState = ItemTabState.コスプレ;
				Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0], 1);
				
				StartCoroutine(this.SetItemCategoryList(this.gridItemListCostumePlay, taskTargetItemTabState));
			}
		}

		/// <summary>
		/// [ボタンイベント]
		/// その他タブを開く.
		/// </summary>
		public void OnClickTabButtonOther() {
			// 内部でボタン連打防止用処理
			if(this.toggleTabButtonState == false) {
				this.toggleTabButtonState = true;
				
				// 現在のタブの状態を設定
				this.taskTargetItemTabState = ItemTabState.その他;
				Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0], 1);
				
				StartCoroutine(this.SetItemCategoryList(this.gridItemListOther, taskTargetItemTabState));
			}
		}
		#endregion
		
		/// <summary>
		/// [ボタンイベント]
		/// ショップ画面へ遷移.
		/// </summary>
		public void OnClickShopButton() {
			Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0], 1);// SE	

			// The scene is passed by name, as the enum member's string.
			SingletonMonoBehaviourScript<SceneManagerScript>.instance.ChangeNextScene(
				SceneManagerScript.SceneName.Scene_Shop.ToString());
		}

		/// <summary>
		/// [シーンX]
		/// 交換所に遷移する.
		/// </summary>
		public void OnClickCostumePlayExchangeButton() {
			Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0], 1);// SE	

			SingletonMonoBehaviourScript<SceneManagerScript>.instance.ChangeNextScene(
				SceneManagerScript.SceneName.Scene_TradeShop.ToString());
		}
		
		/// <summary>
		/// [ボタンイベント]
		/// 前の画面へ戻る.
		/// </summary>
		public void OnClickReturnButton() {
			Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0], 1);// SE	
			
			// 前の画面へ戻る
			SingletonMonoBehaviourScript<GameManager.SceneManagerScript>.instance.ChangeKeepScene();
		}

		/// <summary>
		/// 戻るボタンがタップされた時の処理
		/// </summary>
		public void OnClickButtonMyRoom(){
			Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0], 1);// SE
			SingletonMonoBehaviourScript<GameManager.SceneManagerScript>.instance.ChangeNextScene(SceneManagerScript.SceneName.Scene_MyRoom.ToString());
		}
		
		/// <summary>
		/// [ボタンイベント]
		/// アイテムアイコンをタップ時の処理.
		/// </summary>
		public void OnClickItemIcon(GameObject objItem) {
			// 所持数を確認し、ウィンドウを開く
			this.CheckItemStockState(objItem.transform.parent.gameObject);
		}	
		
		/// <summary>
		/// アイテムの所持状況を確認し、ウィンドウを開く.
		/// </summary>
		/// <param name="objItem">Object item.</param>
		private void CheckItemStockState(GameObject objItem) {
			ItemBaseInfoScript itemBaseInfo = objItem.GetComponent<ItemBaseInfoScript>();
			
			// StockCount is filled by SetItemStockState, so a count of 0 or an item missing from
			// the owned list opens the not-owned window.
			if (itemBaseInfo.StockCount > 0) {
				OpenWindowUseItem(objItem);
			} else {
				OpenWindowNotStockItem(objItem);
			}
		}

		
		#region アイテム使用関連
		/// <summary>
		/// [ボタンイベント]
		/// ウィンドウアイテム画面内の使用するボタン押下時の処理.
		/// </summary>
		public void OnClickWindowUseItem() {
			
			// お守り確認
			if (this.jsonItemAmulet.Count > 0 && int.Parse(this.itemBaseInfo.Category) == (int)GameManager.Items_CategoryId.Amulet) {
				// This path is taken when any amulet effect is active and the selected item's
				// category is Amulet: the stock window is swapped for the confirmation window
				// instead of sending the request.
				this.windowItemStock.SetActive(false);
				this.windowCheckUseItemAmulet.SetActive(true);
				
				JSONObject jsonNowAmulet = this.jsonItemAmulet[0];
				this.uiLabelCheckUseItemAmulet.text = string.Format(FORMAT_CHECK_USE_ITEM_AMULET, this.hashAmuletName[jsonNowAmulet.str]);
				
				Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[11], 1);// SE
			} else {
				// Any other item, or an amulet used while no amulet is active, is sent straight to
				// the use API.
				this.CommonUseItem();
			}
		}
		
		/// <summary>
		/// [API]
		/// アイテムショップ情報取得API
		/// </summary>
		private IEnumerator APIRequestItemTop() {
			// The request asks for the item list, the active amulet data and the player status,
			// with item data set to "0". The values are sent as strings in a Hashtable.
			string url = "item/start_item.php";
			
			Hashtable param = new Hashtable();
  			param.Add("get_itemlist", "1");
  			param.Add("get_itemdata", "0");
			param.Add("get_moveitem", "1");
  			param.Add("get_playerstatus", "1");
			SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.HttpAccessStart(url, param, HttpAccessApiManagerScript.IndicatorViewType.DEFAULT);
			
			// Polls once per frame until the HTTP manager reports that the access has finished.
			while(!SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.AccessCheck()) {
				yield return 0;
			}
			
			// APIの結果を取得する
			var json = SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.GetDataToJson();
			
			// 簡易判定
			bool isError = true;
			// This only checks that a response with API_STATE arrived. A non-OK state passes here,
			// and GetItemData then ignores it.
			if (json != null && json.GetField("API_STATE") != null) {
				isError = false;
			}
			
			if (!isError) {
				// After a non-OK state the JSON fields keep their earlier values, or stay null on
				// the first load.
				this.GetItemData(json);
				// The coroutine is awaited, so the flag loop below normally finds
				// isSetItemCategoryList already false.
				yield return StartCoroutine(this.SetItemCategoryList(this.gridItemListUse, this.taskTargetItemTabState));
				while (isSetItemCategoryList) {
					yield return 0;
				}
				
				SingletonMonoBehaviourScript<ScreenFadeManagerScript>.instance.FadeIn();
				
			} else {
				// The screen fades in on failure as well, so a failed request does not leave the
				// screen covered.
				SingletonMonoBehaviourScript<ScreenFadeManagerScript>.instance.FadeIn();
			}
		}
		
		/// <summary>
		/// アイテム情報取得.
		/// </summary>
		/// <param name="json">Json.</param>
		private void GetItemData(JSONObject json) {
			// All three fields are replaced only on an OK state, so a failed reload keeps the
			// previous lists.
			if (json.GetField("API_STATE").str == GameManager.ErrorCode.OK.ToString()) {
				// 所持アイテム情報
				this.jsonItemStockData = json.GetField("item_list");
				
				// アイテム情報
				this.jsonItemAll = json.GetField("item_data_list");
				
				// 遙香、美夢、咲美、響、恭子のお守りの有無情報
				this.jsonItemAmulet = json.GetField("moveitem_data");
			}
		}
		
		/// <summary>
		/// [API]
		/// アイテムカテゴリ別のアイテムリストを表示.
		/// </summary>
		/// <returns>The item category list.</returns>
		private IEnumerator SetItemCategoryList(GameObject gridItemList, ItemTabState itemTabState) {
			// Raised first so that APIRequestItemTop can wait for the whole build and refresh.
			this.isSetItemCategoryList = true;
			
			// Uses the field rather than the parameter. The tab callers set the field before
			// starting this coroutine.
			this.EnableTabMenu(this.taskTargetItemTabState);
			
			if(this.jsonItemAll != null) {
				this.panelDisable.SetActive(true);
				this.taskTargetItemTabState = itemTabState;
				
				// Builds only an empty grid. Later calls, including the reload after using an
				// item, skip straight to the count and parameter refresh below.
				if (gridItemList.transform.childCount <= 0) {
					//DetachGridRootChildObject
					SingletonMonoBehaviourScript<PageNoManagerScript>.instance.DetachGridRootChildObject(gridItemList, true);
					
					// グリッドルート(表示エリア)
					GameObject gridLineRow = null;
					
					// グリッドルート(表示エリア)に登録された数
					int gridEntryCols = 0;
					
					this.listGridRootBaseItem.Clear();
					for (int index = 0; index < jsonItemAll.Count; index++) {
						JSONObject jsonBaseItem = this.jsonItemAll[index];
						
						bool entryFlag = false; // 登録可フラグ

						// int.Parse throws on a non-numeric category string, which would stop the
						// coroutine.
						int baseItemcategory = int.Parse(jsonBaseItem.GetField("category").str);
						string itemKey = jsonBaseItem.GetField("item_key").str;
						string viewFlag = jsonBaseItem.GetField("listview_flag").str;
						// Items whose flag is not VIEW_ITEM_FLAG_ON keep entryFlag false and are
						// skipped for every tab.
						if (viewFlag == VIEW_ITEM_FLAG_ON) {
							switch (itemTabState) {
							// 消耗品
							case ItemTabState.消耗品:
								switch (baseItemcategory) {
								case (int)GameManager.Items_CategoryId.ActionPoint:
								case (int)GameManager.Items_CategoryId.Lottery:
								case (int)GameManager.Items_CategoryId.EncounterRate:
								case (int)GameManager.Items_CategoryId.Loupe:
								case (int)GameManager.Items_CategoryId.Warp:
									entryFlag = true;
									break;
								}
								break;
								
							// プレゼント品
							case ItemTabState.プレゼント:
								if (baseItemcategory == (int)GameManager.Items_CategoryId.Present) {
									entryFlag = true;
								}
								break;
								
							// コスプレ
							case ItemTabState.コスプレ:
								if (baseItemcategory == (int)GameManager.Items_CategoryId.CostumePlay) {
									entryFlag = true;
								}
								
								// Runs after the category test, so a costume item whose key is in
								// either list is dropped even when its category matches.
								foreach(string itemTargetKey in this.ITEM_KEY_UNIFORM) {
									if (itemKey == itemTargetKey) {
										entryFlag = false;
										break;
									}
								}
								
								foreach(string itemTargetKey in this.ITEM_KEY_PLAIN_CLOTHES) {
									if (itemKey == itemTargetKey) {
										entryFlag = false;
										break;
									}
								}
								break;
								
							// その他
							case ItemTabState.その他:
								switch (baseItemcategory) {
								case (int)GameManager.Items_CategoryId.CampaignRunItem:
								case (int)GameManager.Items_CategoryId.CampaignTouchItem:
								case (int)GameManager.Items_CategoryId.ClubFrame:
								case (int)GameManager.Items_CategoryId.CostumePieces:
									entryFlag = true;
									break;
								}
								break;
							}
						}
						
						if (entryFlag) {
							// 新しく行の生成が必要か判定
							if (gridLineRow == null || gridEntryCols % MAX_ENTRY_GRID_ROW_COUNT == 0) {
								gridLineRow = null;
								gridLineRow = (GameObject)Instantiate(this.prefabGridLine);
								gridLineRow.transform.parent = gridItemList.transform;
								gridLineRow.transform.localScale = Vector3.one;
								gridEntryCols = 0;
							}
							
							// アイテムPrefabを登録
							GameObject objTradeItem = (GameObject)Instantiate(this.prefabBaseItem);
							// New items are parented under the current row, which is itself a
							// child of the tab grid. This gives the two-level layout that the
							// refresh loop walks.
							objTradeItem.transform.parent = gridLineRow.transform;
							objTradeItem.transform.localScale = Vector3.one;
							
							// アイテム情報パラメーターを更新
							ItemBaseInfoScript itemBaseInfo = objTradeItem.GetComponent<ItemBaseInfoScript>();
							// Key, category, name and remarks come from the master list. Counts
							// and parameters come later from the owned list.
							itemBaseInfo.ItemKey = jsonBaseItem.GetField("item_key").str;
							itemBaseInfo.Category = jsonBaseItem.GetField("category").str;
							
							itemBaseInfo.Name = jsonBaseItem.GetField("name").str;
							itemBaseInfo.Remarks = jsonBaseItem.GetField("remarks").str;
							
							// Waits for each item's image before creating the next item, so the
							// images load one at a time in list order.
							yield return StartCoroutine(this.SetShowBaseItemObject(objTradeItem));
							
							gridEntryCols++;
							
							// The row is repositioned after every added item so that partly filled
							// rows are laid out too.
							gridLineRow.GetComponent<UIGrid>().Reposition();
						}
					}
					// Lays out the rows after all items are placed, so GetChildList returns the
					// final row order for paging.
					gridItemList.GetComponent<UIGrid>().Reposition();
					
					// アイテムリストスクロール用
					Scene_StockItmesScript.listScrollList =
						gridItemList.GetComponent<UIGrid>().GetChildList();
					// Paging restarts at the top on each build. With at least 2 rows the view is
					// centred on row index 1, matching the Back clamp minimum.
					this.indexGridScrollNo = 0;
					if (Scene_StockItmesScript.listScrollList.Count >= MIN_NEXT_SCROLL_INDEX) {
						uiScrollViewItemList.centerOnChild.CenterOn(Scene_StockItmesScript.listScrollList[1]);
					}
					
					// Set after each build so that drag scrolling updates indexGridScrollNo
					// through OnCenterTask.
					uiCenterOnChildScroll.onCenter = this.OnCenterTask;
				}
				
				// Reached whether or not the grid was rebuilt, which unblocks input and tab taps.
				this.panelDisable.SetActive(false);
				this.toggleTabButtonState = false;
				
				// カテゴリタブの表示を更新
				switch (itemTabState) {
				// The active tab's own button is hidden, leaving only the other three to tap.
				case ItemTabState.消耗品:
						this.buttonTabUseItem.SetActive(false);
						this.buttonTabPresent.SetActive(true);
						this.buttonTabCostumePlay.SetActive(true);
						this.buttonTabOther.SetActive(true);
					break;
					
				case ItemTabState.プレゼント:
						this.buttonTabUseItem.SetActive(true);
						this.buttonTabPresent.SetActive(false);
						this.buttonTabCostumePlay.SetActive(true);
						this.buttonTabOther.SetActive(true);
					break;
					
				case ItemTabState.コスプレ:
						this.buttonTabUseItem.SetActive(true);
						this.buttonTabPresent.SetActive(true);
						this.buttonTabCostumePlay.SetActive(false);
						this.buttonTabOther.SetActive(true);
					break;
					
				case ItemTabState.その他:
						this.buttonTabUseItem.SetActive(true);
						this.buttonTabPresent.SetActive(true);
						this.buttonTabCostumePlay.SetActive(true);
						this.buttonTabOther.SetActive(false);
					break;
				}
				
				// アイテムの初期化
				for (int gridNo = 0; gridNo < gridItemList.transform.childCount; gridNo++) {
					GameObject gridItem = gridItemList.transform.GetChild(gridNo).gameObject;
					
					for (int indexLine = 0; indexLine < gridItem.transform.childCount; indexLine++) {
						GameObject objItem = gridItem.transform.GetChild(indexLine).gameObject;
						
						// アイテム所持状況をアップデート
						SetItemStockState(objItem);
						
						// アイテム固有パラメーターをアップデート
						SetItemUniqueParam(objItem);
				
						// Items are activated only here, after their count and parameters are set.
						objItem.SetActive(true);
					}
					gridItem.GetComponent<UIGrid>().Reposition();
				}
			
				// Moves the scroll view back to its start after the refresh.
				this.uiScrollViewItemList.ResetPosition();
			}
				
			// Lowered even when jsonItemAll is null, so APIRequestItemTop's wait always ends.
			this.isSetItemCategoryList = false;
		}
		
		/// <summary>
		/// ベースアイテムの表示内容を設定.
		/// </summary>
		/// <param name="objTradeItem">Object trade item.</param>
		private IEnumerator SetShowBaseItemObject(GameObject objTradeItem) {
			// The component fields set by the caller, most of all ItemKey, must already be filled,
			// because the image path is built from them.
			ItemBaseInfoScript itemBaseInfo = objTradeItem.GetComponent<ItemBaseInfoScript>();
			
			// アイテム画像更新
			UITexture texItem = itemBaseInfo.TextureItem;
			// The scale component of the item image is switched off.
			itemBaseInfo.TextureItemButtonScale.enabled = false;
			// The loader is re-read from this GameObject on every call and shared by all items,
			// which is why the loads are awaited one after another.
			this.resourceLoadForWWW = base.gameObject.GetComponent<GameManager.ResourceLoadForWWWScript>();
			string urlPath = string.Format(
				FORMAT_ITEM_IMAGE_PATH,
				itemBaseInfo.ItemKey
			);
			resourceLoadForWWW.Load(urlPath);
			// Waits frame by frame while the loader reports that it is still accessing the file.
			while (this.resourceLoadForWWW.IsAccess) {
				yield return 0;
			}
			
			// When no texture is returned, the cell keeps its prefab image and Texture2dItem is
			// not set. The item windows later read that field.
			Texture2D tex2dItem = this.resourceLoadForWWW.GetTexture2D();
			if (tex2dItem != null) {
				texItem.mainTexture = tex2dItem;
				texItem.width = tex2dItem.width;
				texItem.height = tex2dItem.height;
				
				// 使用ウィンドウ用にコピーしておく
				itemBaseInfo.Texture2dItem = tex2dItem;
			}
			
			// アイテム名更新
			this.uiLabelItemStockName.text = string.Format(
				FORMAT_ITEM_NAME,
				itemBaseInfo.Name
			);
			
			// ボタンイベント登録
			GameObject buttonItem = objTradeItem.transform.FindChild("ButtonItem").gameObject;
			// The callback is registered by method name. It receives the button object, and
			// OnClickItemIcon passes the button's parent, which is the item, to
			// CheckItemStockState.
			SingletonMonoBehaviourScript<PageNoManagerScript>.instance.SetEventListener(
				buttonItem,
				this, 
				"OnClickItemIcon"
			);
			
			// Kept hidden until the refresh loop in SetItemCategoryList fills its count and shows
			// it.
			objTradeItem.SetActive(false);
		}
		
		/// <summary>
		/// 各アイテムに在庫数をセットする.
		/// </summary>
		/// <param name="targetItem">Target item.</param>
		private void SetItemStockState(GameObject targetItem) {
			ItemBaseInfoScript itemBaseInfo = targetItem.GetComponent<ItemBaseInfoScript>();
			// The reset keeps an item at 0 when it is missing from item_list, and also clears a
			// stale count left by an earlier refresh.
			itemBaseInfo.StockCount = DEFAULT_ITEM_STOCK_COUNT;
			
			// A linear search that stops at the first entry with the same key. The num string is
			// parsed as the count.
			for (int index = 0; index < this.jsonItemStockData.Count; index++) {
				JSONObject jsonItem = this.jsonItemStockData[index];
				
				// キー取得
				string itemKey = jsonItem.GetField("item_key").str;
				
				// アイテムキーが同じ場合、上書き
				if (itemBaseInfo.ItemKey.Equals(itemKey)) {
					itemBaseInfo.StockCount = int.Parse(jsonItem.GetField("num").str);
					break;
				}
			}
			
			// 在庫数テキスト更新
			UILabel labelItemStock = targetItem.transform.FindChild("StockCount").GetComponent<UILabel>();

			// The cell's child must be named "StockCount", or FindChild returns null and the
			// GetComponent call throws.
			labelItemStock.text = string.Format(FORMAT_ITEM_STOCK_COUNT, itemBaseInfo.StockCount);
		}
		
		/// <summary>
		/// 各アイテム固有のパラメータをセット.
		/// </summary>
		/// <param name="targetItem">Target item.</param>
		private void SetItemUniqueParam(GameObject targetItem) {
			ItemBaseInfoScript itemBaseInfo = targetItem.GetComponent<ItemBaseInfoScript>();
			// The category is parsed from the string copied out of the master list during the
			// build.
			int itemCategory = int.Parse(itemBaseInfo.Category);
			// The loop stops once ActionPoint or Amulet data has been read. Present does not clear
			// the flag, so scanning continues to the end. Other categories set nothing.
			bool isSearch = true;

			for (int index = 0; 
				isSearch && index < this.jsonItemStockData.Count; 
				index++) {

				JSONObject jsonItem = this.jsonItemStockData[index];
				
				// キー取得
				string itemKey = jsonItem.GetField("item_key").str;
				// アイテムキーが同じ場合、上書き
				if (itemBaseInfo.ItemKey.Equals(itemKey)) {
					switch (itemCategory) {
						// 回復
						case (int)GameManager.Items_CategoryId.ActionPoint:
							// params1 is the recovery amount shown in the ActionPoint result text.
							itemBaseInfo.LifeRecoveryValue = int.Parse(jsonItem.GetField("params1").str);
							isSearch = false;
							break;
						// お守り
						case (int)GameManager.Items_CategoryId.Amulet:
							// For amulets, params1 is a character key that must exist in
							// hashAmuletName, and params2 is the encounter rate shown in the
							// result.
							itemBaseInfo.AmuletName = jsonItem.GetField("params1").str;
							itemBaseInfo.EncountPoint = int.Parse(jsonItem.GetField("params2").str);
							isSearch = false;
							break;
						// プレゼント
						case (int)GameManager.Items_CategoryId.Present:
							// Presents reuse AmuletName for the character key. params2 becomes
							// LovePoint, which FORMAT_RESULT_USE_ITEM_PRESENT shows as the
							// affection gain.
							itemBaseInfo.AmuletName = jsonItem.GetField("params1").str;
							itemBaseInfo.LovePoint = int.Parse(jsonItem.GetField("params2").str);
							break;
					}
				}
			}
		}
		#endregion
		
		/// <summary>
		/// アイテムを使用.
		/// </summary>
		/// <returns>The request user item.</returns>
		/// <param name="itemBaseInfo">Item base info.</param>
		private IEnumerator APIRequestUseItem(ItemBaseInfoScript itemBaseInfo) {
			// Only the item key is sent. The server's reply decides whether a result window
			// appears at all.
			string url = "item/process_item.php";
			
			Hashtable param = new Hashtable();
			param.Add("item_key", itemBaseInfo.ItemKey);
			
			SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.HttpAccessStart(url, param, HttpAccessApiManagerScript.IndicatorViewType.DEFAULT);
			
			// Same frame-by-frame polling as the item-top request.
			while(!SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.AccessCheck()) {
				yield return 0;
			}
			
			// APIの結果を取得する
			var json = SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.GetDataToJson();
			
			// 簡易判定
			bool isError = true;
			if (json != null && json.GetField("API_STATE") != null) {
				isError = false;
			}
			
			// Without a usable response nothing is shown, and the stock or confirmation window
			// stays as it was.
			if (!isError) {
				this.CheckResultUseItemState(json, itemBaseInfo);
			}
		}
		
		/// <summary>
		/// 選択したアイテムが使えたかメッセージウィンドウを生成.
		/// </summary>
		/// <param name="json">Json.</param>
		/// <param name="itemBaseInfo">Item base info.</param>
		private void CheckResultUseItemState(JSONObject json, ItemBaseInfoScript itemBaseInfo) {
			// A non-OK state also shows nothing, so this method only ever handles the success
			// path.
			if (json.GetField("API_STATE").str == GameManager.ErrorCode.OK.ToString()) {
				// ウィンドウ表示切替
				this.windowItemStock.SetActive(false);
				this.windowCheckUseItemAmulet.SetActive(false);
				this.windowResultUseItem.SetActive(true);
				
				// アイテム毎メッセージ出力
				int itemCategory = int.Parse(itemBaseInfo.Category);
				switch (itemCategory) {
					// 回復
					case (int)GameManager.Items_CategoryId.ActionPoint:
						// Key itm_a003 gets a fixed full-recovery text. Other recovery items show
						// LifeRecoveryValue, for example "体力が30回復しました" for a value of 30.
						if (itemBaseInfo.ItemKey.Equals("itm_a003")) {
							this.uiLabelItemUseResult.text = "体力がMAX回復しました";
						} else {
							this.uiLabelItemUseResult.text = string.Format("体力が{0}回復しました", itemBaseInfo.LifeRecoveryValue);
						}
						break;
					// The amulet result shows the character's display name and the new encounter
					// percentage.
					case (int)GameManager.Items_CategoryId.Amulet:
						this.uiLabelItemUseResult.text = string.Format(
							FORMAT_RESULT_USE_AMULET,
							this.hashAmuletName[itemBaseInfo.AmuletName],
							itemBaseInfo.EncountPoint
						);
						break;
						
					// プレゼント
					case (int)GameManager.Items_CategoryId.Present:
						this.uiLabelItemUseResult.text = string.Format(
							FORMAT_RESULT_USE_ITEM_PRESENT,
							this.hashAmuletName[itemBaseInfo.AmuletName],
							itemBaseInfo.LovePoint
						);
						break;
						
					// Category 7 does not write uiLabelItemUseResult, so the label keeps its
					// earlier text.
					case 7:
						break;
						
					// Any other category gets the generic "{0}を使用しました" text with the item name.
					default:
						this.uiLabelItemUseResult.text =
							string.Format(FORMAT_RESULT_USE_ITEM_DEFAULT_MESSAGE, itemBaseInfo.Name);
						break;
				}
				
				Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[11], 1);// SE
			}
		}

		/// <summary>
		/// [ボタンイベント]
		/// 「OK」押下時の処理.
		/// </summary>
		public void OnClickWindowResultItemUseOk() {
			// ウィンドウ表示切替
			this.windowResultUseItem.SetActive(false);
			
			// Reloads the data. The grids already have children, so only counts and parameters are
			// refreshed, not rebuilt.
			Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[12], 1);// SE
			
			// 画面を再読込
			base.StartCoroutine(APIRequestItemTop());
		}
		#region ウィンドウアイテム画面用
		/// <summary>
		/// [ボタンイベント]
		/// アイテム所持状況ウィンドウを開く用の処理.
		/// </summary>
		/// <param name="objItem">Object item.</param>
		public void OpenWindowUseItem(GameObject objItem) {
			// The selected item is stored in the field, because the use button and the amulet
			// confirmation act on this selection later.
			Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[11], 1);// SE
			
			// ウィンドウ表示
			this.windowItemStock.SetActive(true);
			
			this.itemBaseInfo = objItem.GetComponent<ItemBaseInfoScript>();
			
			// Both the name and the count branch on uiLabelStockItem, so when it is unassigned the
			// fallback name and count labels are used together.
			if(this.uiLabelStockItem != null) {
				// アイテム名
				this.uiLabelItemStockName.text = string.Format(FORMAT_ITEM_NAME, itemBaseInfo.Name);
			} else {
				this.labelItemNameItemStock.text  = string.Format(FORMAT_ITEM_NAME, itemBaseInfo.Name);
			}
			
			if(this.uiLabelStockItem != null) {
				// 個数
				this.uiLabelStockItem.text = string.Format(FORMAT_ITEM_STOCK_COUNT, itemBaseInfo.StockCount);
			} else {
				this.labelItemStockCount.text  = string.Format(FORMAT_ITEM_STOCK_COUNT, itemBaseInfo.StockCount);
			}
			
			if(this.uiLabelStockItemRemarks != null) {
				// 備考
				this.uiLabelStockItemRemarks.text = string.Format(FORMAT_ITEM_SUMMARY, itemBaseInfo.Remarks);
			} else {
				this.itemStockRemarks.text  = string.Format(FORMAT_ITEM_SUMMARY, itemBaseInfo.Remarks);
			}
			
			// 画像
			this.texItemStock.mainTexture = itemBaseInfo.Texture2dItem;
			// Reads the texture saved in SetShowBaseItemObject. That field is set only when the
			// image loaded.
			this.texItemStock.width = itemBaseInfo.Texture2dItem.width;
			this.texItemStock.height = itemBaseInfo.Texture2dItem.height;
			
			// 使用ボタン、概要テキスト
			this.objButtonContinueLogin.SetActive(false);
			// Both buttons are hidden first, so only a case below that turns one on can show it.
			this.buttonUseItem.SetActive(false);
			switch (this.taskTargetItemTabState) {
			// 消耗品
			case ItemTabState.消耗品:
				// ルーペの場合
				if (this.itemBaseInfo.ItemKey.Equals(ITEM_KEY_LOUPE)) {
					// 所持数表示のみ
					this.uiLabelStockItemSummary.text = DEFAULT_ITEM_STOCK_MESSAGE_LOUPE;
					
					// The continue-login button appears only for the loupe, and only when the kept
					// return scene is MyRoom.
					if(SingletonMonoBehaviourScript<SceneManagerScript>.instance.KeepScene == SceneManagerScript.SceneName.Scene_MyRoom.ToString()) {
						this.objButtonContinueLogin.SetActive(true);
					}
				// 券の場合
				} else if (this.itemBaseInfo.ItemKey.Equals(ITEM_KEY_MINI_GAME_TICKET_GOLD)
						|| this.itemBaseInfo.ItemKey.Equals(ITEM_KEY_MINI_GAME_TICKET_SILVER)) {
					// 所持数表示のみ
					this.uiLabelStockItemSummary.text = DEFAULT_ITEM_STOCK_MESSAGE_MINI_GAME_TICKET;
				}
				//　ワープはシーンを跨ぐ使い方になったので
				// ワープ道具の場合
				else {
					// Linear search over the four warp keys. A match shows the mini-game ticket
					// message, and any other consumable gets the use prompt and button.
					bool isWarpItem = false;
					for (int index = 0; index < ITEM_KEY_WARP.Length; index++) {
						if (this.itemBaseInfo.ItemKey.Equals(ITEM_KEY_WARP[index])) {
							isWarpItem = true;
							break;
						}
					}
					if(isWarpItem) {
						this.uiLabelStockItemSummary.text = DEFAULT_ITEM_STOCK_MESSAGE_MINI_GAME_TICKET;
					}
					else {
						this.uiLabelStockItemSummary.text = DEFAULT_ITEM_USE_MESSAGE;
						this.buttonUseItem.SetActive(true);
					}
				}
				break;
				
			// プレゼント	
			case ItemTabState.プレゼント:
				// 所持数表示のみ
				this.uiLabelStockItemSummary.text = DEFAULT_ITEM_STOCK_MESSAGE_PRESENT;
				break;
				
			// コスプレ
			case ItemTabState.コスプレ:
				// 所持数表示のみ
				if (itemBaseInfo.StockCount > 0) {
					// When the count is 0 the summary is not written, so it keeps whatever text it
					// held before.
					this.uiLabelStockItemSummary.text = DEFAULT_ITEM_STOCK_MESSAGE;
				}
				break;
				
			// その他
			case ItemTabState.その他:
				// カテゴリ別に判定
				int itemCategory = int.Parse(this.itemBaseInfo.Category);
				// The category string is parsed again here to split the other tab into
				// message-only groups and a default group that can be used.
				switch (itemCategory) {
				// キャンペーン
				case (int)Items_CategoryId.CampaignRunItem:
				case (int)Items_CategoryId.CampaignTouchItem:
					
					// 所持数表示のみ
					if (itemBaseInfo.StockCount > 0) {
						this.uiLabelStockItemSummary.text = DEFAULT_ITEM_STOCK_MESSAGE_CAMPAIGN_ITEM;
					}
					break;
				
				case (int)Items_CategoryId.ClubFrame:
					
					// 所持数表示のみ
					if (itemBaseInfo.StockCount > 0) {
						this.uiLabelStockItemSummary.text = DEFAULT_ITEM_STOCK_MESSAGE;
					}
					break;
				
				case (int)Items_CategoryId.CostumePieces:
					
					// 所持数表示のみ
					if (itemBaseInfo.StockCount > 0) {
						this.uiLabelStockItemSummary.text = DEFAULT_ITEM_STOCK_MESSAGE_COSTUME_PIECES;
					}
					break;
				
				// 何らかの使用アイテム名
				default:
					// 使用ボタン表示
					this.buttonUseItem.SetActive(true);
					// 表示ON
					this.uiLabelStockItemSummary.text = DEFAULT_ITEM_USE_MESSAGE;
					break;
				}
				
				break;
			// Reached only for a value outside the four enum members. It shows the use button
			// without setting a summary.
			default:
				
				// 使用ボタン表示
				this.buttonUseItem.SetActive(true);
				break;
			}
			
			// Lays out the window's buttons after their visibility changes, so the hidden ones
			// leave no gaps.
			this.gridWindowItemStockButton.Reposition();
		}
		
		/// <summary>
		/// [ボタンイベント]
		/// ウィンドウアイテムを閉じる.
		/// </summary>
		public void OnClickButtonStockItemCancel() {
			this.windowItemStock.SetActive(false);
			Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[12], 1);// SE
		}
		
		/// <summary>
		/// [ボタンイベント]
		/// アイテム未所持ウィンドウを開く用の処理.
		/// </summary>
		/// <param name="objItem">Object item.</param>
		public void OpenWindowNotStockItem(GameObject objItem) {
			// Shows the same data as the owned window, but with count 0 and the shop or exchange
			// buttons instead of a use button.
			ItemBaseInfoScript itemBaseInfo = objItem.GetComponent<ItemBaseInfoScript>();
			
			this.windowItemNotStock.SetActive(true);
			Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[11], 1);// SE
			
			// 個数、名前、画像、ボタン
			this.labelItemNotStockCount.text = string.Format(FORMAT_ITEM_STOCK_COUNT, itemBaseInfo.StockCount);
			this.itemStockNotRemarks.text  = string.Format(FORMAT_ITEM_SUMMARY, itemBaseInfo.Remarks);
			this.uiLabelItemNotStockName.text = string.Format(FORMAT_ITEM_NAME, itemBaseInfo.Name);
			
			this.texItemNotStock.mainTexture = itemBaseInfo.Texture2dItem;
			this.texItemNotStock.width = itemBaseInfo.Texture2dItem.width;
			this.texItemNotStock.height = itemBaseInfo.Texture2dItem.height;
			
			// Both buttons start hidden. Consumables and presents show the shop, costumes show the
			// exchange, and other shows neither.
			this.buttonShopNotStockItem.SetActive(false);
			this.buttonCostumePlayExchangeNotStockItem.SetActive(false);
			switch(this.taskTargetItemTabState) {
			case ItemTabState.消耗品:
			case ItemTabState.プレゼント:
				this.buttonShopNotStockItem.SetActive(true);
				break;
				
			case ItemTabState.コスプレ:
				this.buttonCostumePlayExchangeNotStockItem.SetActive(true);
				break;

			case ItemTabState.その他:
				break;
			}
			
			// Lays out the button grid after its visibility changes.
			this.gridNotStockItemButtons.Reposition();
		}

		/// <summary>
		/// [ボタンイベント]
		/// 未所持のアイテムウィンドウを閉じる.
		/// </summary>
		public void OnClickButtonNotStockItemCancel() {
			this.windowItemNotStock.SetActive(false);
			Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[12], 1);// SE
		}
		#endregion
		
		#region お守り使用確認用
		/// <summary>
		/// アイテム使用共通処理.
		/// </summary>
		private void CommonUseItem() {
			// アイテムの使用
			StartCoroutine(this.APIRequestUseItem(this.itemBaseInfo));
		}
		
		/// <summary>
		/// [ボタンイベント]
		/// 「おまもりを使用する」ウィンドウのOK押下時.
		/// </summary>
		public void OnClickWindowCheckUseAmuletOk() {
			// Confirming goes through the same request as a normal use. CheckResultUseItemState
			// closes this window on an OK reply.
			this.CommonUseItem();	
		}

		/// <summary>
		/// [ボタンイベント]
		/// 「おまもりを使用する」ウィンドウのキャンセル押下時.
		/// </summary>
		public void OnClickWindowCheckUseAmuletCancel() {
			// ウィンドウ表示切替
			this.windowCheckUseItemAmulet.SetActive(false);
            // Cancelling only closes the confirmation. The stock window was already hidden when
            // the confirmation opened, so neither window stays open.
            Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[12], 1);// SE
		}
		#endregion
		
		/// <summary>
		/// [ボタンイベント]
		/// 戻るボタンが押下された時の処理.
		/// </summary>
		public void OnClickButtonReturnKeepScene() {
			// Plays the sound and returns to the kept scene, as OnClickReturnButton does.
			Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0], 1);// SE
			
			// 前の画面へ戻る
			SingletonMonoBehaviourScript<GameManager.SceneManagerScript>.instance.ChangeKeepScene();
		}
		
		/// <summary>
		/// マイルームに戻るボタンをキープシーン名に応じて生成する.
		/// </summary>
		public void CheckToggleButtonReturn() {
			// The kept scene name is tested in order and the first match wins. An unlisted scene
			// falls through to the final branch, which shows the login button.
			if (SingletonMonoBehaviourScript<SceneManagerScript>.instance.KeepScene.Equals(SceneManagerScript.SceneName.Scene_MyRoom.ToString())) {
				this.objButtonMyRoom.SetActive(true);
				this.objButtonReturn.SetActive(false);
				this.objButtonMove.SetActive(false);
				this.objButtonLogin.SetActive(false);
				this.objButtonMiniGame.SetActive(false);
				this.objButtonTouch.SetActive(false);
				this.objButtonCheerleading.SetActive(false);
			} else if (SingletonMonoBehaviourScript<SceneManagerScript>.instance.KeepScene.Equals(SceneManagerScript.SceneName.Scene_LocationMove.ToString())) {
				this.objButtonMyRoom.SetActive(false);
				this.objButtonReturn.SetActive(false);
				this.objButtonMove.SetActive(true);
				this.objButtonLogin.SetActive(false);
				this.objButtonMiniGame.SetActive(false);
				this.objButtonTouch.SetActive(false);
				this.objButtonCheerleading.SetActive(false);
			} else if (SingletonMonoBehaviourScript<SceneManagerScript>.instance.KeepScene.Equals(SceneManagerScript.SceneName.Scene_ContinuousLogin.ToString())) {
				this.objButtonMyRoom.SetActive(false);
				this.objButtonReturn.SetActive(false);
				this.objButtonMove.SetActive(false);
				this.objButtonLogin.SetActive(true);
				this.objButtonMiniGame.SetActive(false);
				this.objButtonTouch.SetActive(false);
				this.objButtonCheerleading.SetActive(false);
			} else if (SingletonMonoBehaviourScript<SceneManagerScript>.instance.KeepScene.Equals(SceneManagerScript.SceneName.Scene_MinigameStageSelect.ToString())) {
				this.objButtonMyRoom.SetActive(false);
				this.objButtonReturn.SetActive(false);
				this.objButtonMove.SetActive(false);
				this.objButtonLogin.SetActive(false);
				this.objButtonMiniGame.SetActive(true);
				this.objButtonTouch.SetActive(false);
				this.objButtonCheerleading.SetActive(false);
			} else if (SingletonMonoBehaviourScript<SceneManagerScript>.instance.KeepScene.Equals(SceneManagerScript.SceneName.Scene_TouchMode.ToString())) {
				this.objButtonMyRoom.SetActive(false);
				this.objButtonReturn.SetActive(false);
				this.objButtonMove.SetActive(false);
				this.objButtonLogin.SetActive(false);
				this.objButtonMiniGame.SetActive(false);
				this.objButtonTouch.SetActive(true);
				this.objButtonCheerleading.SetActive(false);
			} else if (SingletonMonoBehaviourScript<SceneManagerScript>.instance.KeepScene.Equals(SceneManagerScript.SceneName.Scene_EventTouchMode.ToString())) {
				// The two event branches show the generic return button. This branch leaves
				// objButtonCheerleading unchanged.
				this.objButtonMyRoom.SetActive(false);
				this.objButtonReturn.SetActive(true);
				this.objButtonMove.SetActive(false);
				this.objButtonLogin.SetActive(false);
				this.objButtonMiniGame.SetActive(false);
				this.objButtonTouch.SetActive(false);
			} else if (SingletonMonoBehaviourScript<SceneManagerScript>.instance.KeepScene.Equals(SceneManagerScript.SceneName.Scene_EventLocMove.ToString())) {
				this.objButtonMyRoom.SetActive(false);
				this.objButtonReturn.SetActive(true);
				this.objButtonMove.SetActive(false);
				this.objButtonLogin.SetActive(false);
				this.objButtonMiniGame.SetActive(false);
				this.objButtonTouch.SetActive(false);
				this.objButtonCheerleading.SetActive(false);
			} else if (SingletonMonoBehaviourScript<SceneManagerScript>.instance.KeepScene.Equals(SceneManagerScript.SceneName.Scene_CheerleadingClubTop.ToString())) {
				this.objButtonMyRoom.SetActive(false);
				this.objButtonReturn.SetActive(false);
				this.objButtonMove.SetActive(false);
				this.objButtonLogin.SetActive(false);
				this.objButtonMiniGame.SetActive(false);
				this.objButtonTouch.SetActive(false);
				this.objButtonCheerleading.SetActive(true);
			} else {
				// Fallback for any other kept scene: only the login button is shown.
				this.objButtonMyRoom.SetActive(false);
				this.objButtonReturn.SetActive(false);
				this.objButtonMove.SetActive(false);
				this.objButtonLogin.SetActive(true);
				this.objButtonMiniGame.SetActive(false);
				this.objButtonTouch.SetActive(false);
				this.objButtonCheerleading.SetActive(false);
			}
		
		}
		
		/// <summary>
		/// アイテムリスト次へボタン押下時処理.
		/// </summary>
		public void NextButtonForShopList() {
			// リストが3件より多い場合
			if (Scene_StockItmesScript.listScrollList.Count > ITEM_SCROLL_ROW_BORDER) {
				// 指定のグリッドに移動
				this.indexGridScrollNo =
					Mathf.Clamp(
						this.indexGridScrollNo = this.indexGridScrollNo + 1,
						MIN_NEXT_SCROLL_INDEX,
						this.gridItemListUse.transform.childCount - 1);
				
				// Trace with 6 rows: from 0, +1 gives 1, clamped into [2,5] gives 2, so row 2 is
				// centred. At index 5 the test 5 < 5 fails and nothing moves. The upper clamp
				// comes from the consumables grid's child count.
				if (this.indexGridScrollNo < Scene_StockItmesScript.listScrollList.Count-1) {
					uiScrollViewItemList.centerOnChild
						.CenterOn(Scene_StockItmesScript.listScrollList[this.indexGridScrollNo]);
				}
			}
		}

		/// <summary>
		/// アイテムリスト戻るボタン押下時処理.
		/// </summary>
		public void BackButtonForShopList() {
			// リストが3件より多い場合
			if (Scene_StockItmesScript.listScrollList.Count > ITEM_SCROLL_ROW_BORDER) {
				// 指定のグリッドに移動
				this.indexGridScrollNo =
					Mathf.Clamp(
						this.indexGridScrollNo = this.indexGridScrollNo - 1,
						MIN_BACK_SCROLL_INDEX,
						this.gridItemListUse.transform.childCount - 1);
				
				// Trace: from 2, -1 gives 1, so row 1 is centred. From 1, -1 gives 0, which is
				// clamped back to 1, so the view stays on row 1.
				if (this.indexGridScrollNo < Scene_StockItmesScript.listScrollList.Count-1) {
					uiScrollViewItemList.centerOnChild
						.CenterOn(Scene_StockItmesScript.listScrollList[this.indexGridScrollNo]);
				}
			}
		}

		/// <summary>
		/// ドラッグスクロール時にcenterOnChildのタスク.
		/// </summary>
		/// <param name="obj">
		/// A <see cref="GameObject"/>
		/// </param>
		public void OnCenterTask(GameObject obj) {
			// A null object is ignored. Otherwise the row is matched by reference in
			// listScrollList, and an unmatched row leaves the index unchanged.
			if(obj != null) {
				for (int index = 0; index < Scene_StockItmesScript.listScrollList.Count; index++) {
					if (obj.transform.Equals(
						Scene_StockItmesScript.listScrollList[index])) {
						this.indexGridScrollNo = index;
						break;
					}
				}
			}
		}
		
		/// <summary>
		/// [ボタンイベント]
		/// ログインボーナスウィンドウを開く.
		/// </summary>
		public void OnClickButtonContinueLogin() {
			Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0], 1);// SE
			
			// SendMessage calls OpenWindowLoginBonus on any component of this GameObject. With the
			// default options Unity logs an error when no component has that method.
			this.gameObject.SendMessage("OpenWindowLoginBonus");
		}
		
		/// <summary>
		/// スクリーンショットのタスク.
		/// </summary>
		/// <returns>The shot task.</returns>
		/// <param name="waitTime">Wait time.</param>
		/// <param name="screenShotName">Screen shot name.</param>
		private IEnumerator ScreenShotTask(float waitTime, string screenShotName) {
			// 待機
			yield return new WaitForSeconds(waitTime);
			
			// 前の画面に戻る
			SingletonMonoBehaviourScript<SceneManagerScript>.instance.ChangeKeepScene();
		}
}
