/*
 * Runs a costume exchange screen where items are traded for per-character fragments, with the
 * items split across five character tabs. Start fills the lookup tables and requests the shop
 * data. A successful reply is kept in three JSON fields that later steps read, and it starts
 * building the first tab's item grid. The other tabs build their grids only the first time their
 * button is pressed. Tapping an item opens either an exchange window or a not-enough-fragments
 * window, depending on the stored fragment count. After an exchange result is closed, the same
 * data is requested again and every built item list is refreshed in place rather than rebuilt.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using GameManager;
using BaseClass;

public class Scene_TradeCostumePlayScript : Scene_BaseScript<Scene_TradeCostumePlayScript>
{
    // キャラクター別のタブ
    public enum ItemTabState
    {
        /// <summary>
        /// Member order matters: each member's integer value indexes
        /// SPRITE_FRAGMENT_STOCK_COUNT_FILE_NAME and is cast back from a loop counter in
        /// SetSelectCharacterTab, and each member's ToString text is the key looked up in
        /// hashTabName, so renaming or reordering members breaks those lookups.
        /// </summary>
        遙香,
        美夢,
        咲美,
        響,
        恭子,
    };

    // 交換可能フラグ
    const int SALE_FLAG_BUY = 0;

    // 交換済み
    const int SALE_FLAG_NOT_BUY = 1;

    /// <summary>
    /// Returned to its start position only when SetSelectCharacterTab is called with
    /// resetScrollView true (a tab press or the first build), so refreshing after an exchange keeps
    /// the current scroll position.
    /// </summary>
    [SerializeField]
    private UIScrollView uiScrollViewItemList;

    /// <summary>
    /// Shows the selected character's fragment count, rewritten by SetExchangeFragmentStock
    /// whenever the tab changes or data is refreshed.
    /// </summary>
    [SerializeField]
    private UILabel uiLabelFragmentStock;

    /// <summary>
    /// Confirmation window opened when the stored fragment count covers the item price; it closes
    /// on cancel, or as soon as an exchange reply arrives.
    /// </summary>
    [SerializeField]
    private GameObject windowItemInfo;

    /// <summary>
    /// Opened for every exchange reply that passes the API_STATE check, showing either the success
    /// text or the failure text.
    /// </summary>
    [SerializeField]
    private GameObject windowResultExchangeItem;

    /// <summary>
    /// Opened instead of the confirmation window when the stored fragment count is below the item
    /// price.
    /// </summary>
    [SerializeField]
    private GameObject windowNotExchangeFragmentItem;

    /// <summary>
    /// Each copy must carry a TradeFragmentItemInfoScript and children named TextureItem,
    /// BackSheet, ExchangeAlready, Enable, Enable/FragmentCount and Enable/ButtonItem, because the
    /// code finds them by these paths.
    /// </summary>
    [SerializeField]
    private GameObject prefabExchangeItem;

    /// <summary>
    /// Row prefab that needs a UIGrid; up to MAX_ENTRY_GRID_ROW_COUNT item copies are parented to
    /// each row.
    /// </summary>
    [SerializeField]
    private GameObject prefabGridLine;

    /// <summary>
    /// Per-character tab visuals; EnableTabMenu hides all five, then shows the one for the chosen
    /// state.
    /// </summary>
    [SerializeField]
    private GameObject tabHaruka;

    [SerializeField]
    private GameObject tabMiyu;

    [SerializeField]
    private GameObject tabSakumi;

    [SerializeField]
    private GameObject tabHibiki;

    [SerializeField]
    private GameObject tabKyoko;

    [SerializeField]
    private UILabel uiLabelItemExchangeName;

    [SerializeField]
    private UILabel uiLabelItemExchangeSummary;

    [SerializeField]
    private UILabel uiLabelItemNotExchangeName;

    [SerializeField]
    private UILabel uiLabelItemNotExchangeSummary;

    [SerializeField]
    private UILabel uiLabelExchangeItemStockNum;

    [SerializeField]
    private UILabel uiLabelNotExchangeItemStockNum;

    /// <summary>
    /// Its sprite name is swapped per tab from SPRITE_FRAGMENT_STOCK_COUNT_FILE_NAME and then
    /// resized by CommonCheerleadingSceneScript.
    /// </summary>
    [SerializeField]
    private UISprite spriteFragmentCountCharacter;

    [SerializeField]
    private UILabel uiLableResultExchangeSummary;

    [SerializeField]
    private UILabel uiLableFragmentExchangeCount;

    [SerializeField]
    private UILabel uiLabelFragmentNotExchangeCount;

    [SerializeField]
    private UITexture texExchangeItem;

    [SerializeField]
    private UITexture texNotExchangeItem;

    /// <summary>
    /// Tab buttons; SetSelectCharacterTab hides the selected tab's button and shows the other four,
    /// so the current tab cannot be pressed again.
    /// </summary>
    [SerializeField]
    private GameObject buttonTabHaruka;

    [SerializeField]
    private GameObject buttonTabMiyu;

    [SerializeField]
    private GameObject buttonTabSakumi;

    [SerializeField]
    private GameObject buttonTabHibiki;

    [SerializeField]
    private GameObject buttonTabKyoko;

    /// <summary>
    /// Seven return-style buttons, of which CheckToggleButtonReturn shows exactly one, picked from
    /// the scene kept by SceneManagerScript.
    /// </summary>
    [SerializeField]
    private GameObject objButtonMyRoom;

    [SerializeField]
    private GameObject objButtonReturn;

    [SerializeField]
    private GameObject objButtonTouch;

    [SerializeField]
    private GameObject objButtonMove;

    [SerializeField]
    private GameObject objButtonLogin;

    [SerializeField]
    private GameObject objButtonMiniGame;

    [SerializeField]
    private GameObject objButtonCheerleading;

    /// <summary>
    /// Per-character grid roots, each needing a UIGrid; rows are built under them, and only the
    /// selected one is kept active.
    /// </summary>
    [SerializeField]
    private GameObject gridExchangeItemHaruka;

    [SerializeField]
    private GameObject gridExchangeItemMiyu;

    [SerializeField]
    private GameObject gridExchangeItemSakumi;

    [SerializeField]
    private GameObject gridExchangeItemHibiki;

    [SerializeField]
    private GameObject gridExchangeItemKyoko;


    /// <summary>
    /// Active while an item grid is being built and turned off when building ends, so it covers the
    /// texture loads that happen between frames.
    /// </summary>
    [SerializeField]
    private GameObject objTouchBlockScreen;

    // キャラクター別のカケラ数表示スプライト
    private readonly string[] SPRITE_FRAGMENT_STOCK_COUNT_FILE_NAME = {
        "ui_shop_g_04",
        "ui_shop_g_05",
        "ui_shop_g_06",
        "ui_shop_g_07",
        "ui_shop_g_08",
    };

    /// <summary>
    /// Maps the ToString text of an ItemTabState member to the key that is matched against
    /// character_key in the item list and used as the field name inside play_data.
    /// </summary>
    private Hashtable hashTabName = new Hashtable();

    // タブに表示するフォーマット
    private Hashtable hashItemTab = new Hashtable();

    // ItemTabStateで指定されたタブのグリッドオブジェクト 
    private Hashtable hashItemTabGridObject = new Hashtable();

    /// <summary>
    /// Replaced by each successful shop reply; grid creation and refresh both read it, and both do
    /// nothing while it is null.
    /// </summary>
    private JSONObject jsonFragmentItemList;

    /// <summary>
    /// Holds one object per character key, each with a fragment_point string read by
    /// SetExchangeFragmentStock.
    /// </summary>
    private JSONObject jsonPlayerData;

    /// <summary>
    /// Item list whose entries pair item_key with a num string; it supplies StockCount for each
    /// exchange item.
    /// </summary>
    private JSONObject jsonItemStockData;

    // アイテム作成に関する状態
    private bool isWaitCreateExchangeItem = true;

    // キャラクター別の交換アイテム一覧
    private List<GameObject> listExchangeItemHaruka = new List<GameObject>();

    /// <summary>
    /// Like the list above, each list holds the item objects built for one character in server
    /// order; it is cleared when that grid is rebuilt and stays empty until the tab is first built.
    /// </summary>
    private List<GameObject> listExchangeItemMiyu = new List<GameObject>();

    private List<GameObject> listExchangeItemSakumi = new List<GameObject>();

    private List<GameObject> listExchangeItemHibiki = new List<GameObject>();

    private List<GameObject> listExchangeItemKyoko = new List<GameObject>();


    /// <summary>
    /// Item root of the last tapped icon; OnClickExchangeOkButton and
    /// CheckResultFragmentExchangeItem read it, so an item must be tapped before either runs.
    /// </summary>
    private GameObject taskTargetExchangeItme;

    /// <summary>
    /// Fragment count of the selected character, set only by SetExchangeFragmentStock and compared
    /// with item prices in CheckExchangeActiveState.
    /// </summary>
    private int exchangeFragmentCountCharacter;

    /// <summary>
    /// Fetched from this GameObject before every texture load; only one load runs at a time,
    /// because each item's load is awaited before the next item is made.
    /// </summary>
    private ResourceLoadForWWWScript resourceLoadForWWW;

    /// <summary>
    /// Starts at the enum default, the first member, so the first build and display use that
    /// character's tab.
    /// </summary>
    private ItemTabState taskTargetItemTabState;

    /// <summary>
    /// Set by a tab handler and cleared at the end of SetSelectCharacterTab, which the handler
    /// calls in the same frame.
    /// </summary>
    private bool toggleTabButtonState = false;

    /// <summary>
    /// Set when a character's grid finishes building; the handlers for the last four tabs test
    /// their own flag to build on first press, while the first character's grid is built from
    /// CreateExchaneItemObjectAll.
    /// </summary>
    private bool isReadyExchangeItemObjectHaruka = false;

    private bool isReadyExchangeItemObjectMiyu = false;

    private bool isReadyExchangeItemObjectSakumi = false;

    private bool isReadyExchangeItemObjectHibiki = false;

    private bool isReadyExchangeItemObjectKyoko = false;

    // ボタンのタブ
    private UIButton uiButtonTabHaruka;

    /// <summary>
    /// Filled and disabled only inside InitTabCharaButtonState.
    /// </summary>
    private UIButton uiButtonTabMiyu;

    private UIButton uiButtonTabSakumi;

    private UIButton uiButtonTabHibiki;

    private UIButton uiButtonTabKyoko;

    // キラキラエフェクト用
    private UnityEngine.Color HARUKA_COLOR = new UnityEngine.Color(1.0f, 0.95f, 0.9f, 1.0f);

    /// <summary>
    /// Along with HARUKA_COLOR, these are the particle start colors applied to sparkleEffect when
    /// the matching tab is selected.
    /// </summary>
    private UnityEngine.Color MIYU_COLOR = new UnityEngine.Color(1.0f, 0.9f, 0.95f, 1.0f);

    private UnityEngine.Color SAKUMI_COLOR = new UnityEngine.Color(0.9f, 1.0f, 0.9f, 1.0f);

    private UnityEngine.Color HIBIKI_COLOR = new UnityEngine.Color(1.0f, 0.95f, 1.0f, 1.0f);

    private UnityEngine.Color KYOKO_COLOR = new UnityEngine.Color(0.9f, 1.0f, 1.0f, 1.0f);

    /// <summary>
    /// Needs a renderer and a particle system; Start raises its render queue and sets its first
    /// color.
    /// </summary>
    [SerializeField]
    private GameObject sparkleEffect;

    // 交換アイテム一覧作成用 
    private void InitHashItemTabGridObject()
    {
        // Hashtable.Add throws on a repeated key, so this and the other Init methods must run only
        // once per instance, as Start does.
        hashItemTabGridObject.Add(ItemTabState.遙香, gridExchangeItemHaruka);

        hashItemTabGridObject.Add(ItemTabState.美夢, gridExchangeItemMiyu);

        hashItemTabGridObject.Add(ItemTabState.咲美, gridExchangeItemSakumi);

        hashItemTabGridObject.Add(ItemTabState.響, gridExchangeItemHibiki);

        hashItemTabGridObject.Add(ItemTabState.恭子, gridExchangeItemKyoko);
    }

    // タブに表示するフォーマットの作成
    private void InitHashItemTabFormat()
    {
        // Keyed by ItemTabState; CheckResultFragmentExchangeItem picks the success text for the
        // current tab from here.
        hashItemTab.Add(ItemTabState.遙香, FORMAT_RESULT_FRAGMENT_EXCHANGE_ITEM_SUCCESS_HARUKA);

        hashItemTab.Add(ItemTabState.美夢, FORMAT_RESULT_FRAGMENT_EXCHANGE_ITEM_SUCCESS_MIYU);

        hashItemTab.Add(ItemTabState.咲美, FORMAT_RESULT_FRAGMENT_EXCHANGE_ITEM_SUCCESS_SAKUMI);

        hashItemTab.Add(ItemTabState.響, FORMAT_RESULT_FRAGMENT_EXCHANGE_ITEM_SUCCESS_HIBIKI);

        hashItemTab.Add(ItemTabState.恭子, FORMAT_RESULT_FRAGMENT_EXCHANGE_ITEM_SUCCESS_KYOKO);
    }

    // タブの状態を変更
    private void EnableTabMenu(ItemTabState itemTabState)
    {
        // 最初に全て非表示

        tabHaruka.SetActive(false);

        tabMiyu.SetActive(false);

        tabSakumi.SetActive(false);

        tabHibiki.SetActive(false);

        tabKyoko.SetActive(false);
        // Only the tab for the chosen state is shown again after all five were hidden above.
        switch (itemTabState)
        {
            case ItemTabState.遙香:

                tabHaruka.SetActive(true);

                break;
            case ItemTabState.美夢:

                tabMiyu.SetActive(true);

                break;
            case ItemTabState.咲美:

                tabSakumi.SetActive(true);

                break;
            case ItemTabState.響:

                tabHibiki.SetActive(true);

                break;
            case ItemTabState.恭子:

                tabKyoko.SetActive(true);

                break;
        }

        // The enum value indexes the five-entry name array; for example, the third member (value
        // 2) selects the third sprite name.
        spriteFragmentCountCharacter.spriteName = SPRITE_FRAGMENT_STOCK_COUNT_FILE_NAME[(int)itemTabState];

        // スプライトサイズを元に戻す
        CommonCheerleadingSceneScript.ResizeUiSprite(spriteFragmentCountCharacter);
    }

    // タブ名の作成
    private void InitHashTabName()
    {
        // The keys equal the ToString text of the matching ItemTabState members, which is how
        // callers look them up.
        hashTabName.Add("遙香", "cha_hal");

        hashTabName.Add("美夢", "cha_miy");

        hashTabName.Add("咲美", "cha_sak");

        hashTabName.Add("響", "cha_hib");

        hashTabName.Add("恭子", "cha_kyo");
    }

    // 閲覧用はボタンが2回押せないように無効にする
    private void InitTabCharaButtonState()
    {
        // ボタン取得
        uiButtonTabHaruka = buttonTabHaruka.GetComponent<UIButton>();

        uiButtonTabMiyu = buttonTabMiyu.GetComponent<UIButton>();

        uiButtonTabSakumi = buttonTabSakumi.GetComponent<UIButton>();

        uiButtonTabHibiki = buttonTabHibiki.GetComponent<UIButton>();

        uiButtonTabKyoko = buttonTabKyoko.GetComponent<UIButton>();

        // 全てタブを無効化
        uiButtonTabHaruka.isEnabled = false;

        uiButtonTabMiyu.isEnabled = false;

        uiButtonTabSakumi.isEnabled = false;

        uiButtonTabHibiki.isEnabled = false;

        uiButtonTabKyoko.isEnabled = false;
    }

    /// <summary>
    /// The lookup tables must be filled before the request coroutine can reach code that reads
    /// them, and the return button is chosen before any data arrives.
    /// </summary>
    void Start()
    {
        // キラキラのエフェクト
        sparkleEffect.renderer.material.renderQueue += RENDER_QUEUE;

        // Matches the default selected tab, so the sparkle color agrees with the first tab shown.
        sparkleEffect.particleSystem.startColor = HARUKA_COLOR;

        // モード戻るボタンのチェック
        CheckToggleButtonReturn();

        // タブ名の初期化
        InitHashTabName();

        // タブに表示する文言の初期化
        InitHashItemTabFormat();

        // アイテム一覧に配置するグリッドオブジェクトの初期化
        InitHashItemTabGridObject();
    
        // APIのリクエスト
        StartCoroutine(this.APIRequestTradeShopTop());
    }

    /// <summary>
    /// Added to the sparkle material's render queue, so it is drawn after materials that keep the
    /// original queue value.
    /// </summary>
    private const int RENDER_QUEUE = 7;

    // APIリクエスト
    private IEnumerator APIRequestTradeShopTop()
    {
		// Sends the same request as APIRequestTradeShopItemInfo; only the reply handler differs,
		// since the first reply builds grids and later replies update them.
		string url = "fragment/start_fragment.php";

        Hashtable param = new Hashtable();

        param.Add("get_playdata", "1");

        param.Add("get_itemlist", "1");

        HttpAccessApiManagerScript.instance.HttpAccessStart(url, param, HttpAccessApiManagerScript.IndicatorViewType.DEFAULT);

        // Polls once per frame until the HTTP manager reports that the access has finished.
        while (!HttpAccessApiManagerScript.instance.AccessCheck())
            yield return 0;

        var json = HttpAccessApiManagerScript.instance.GetDataToJson();

        bool isError = true;

        // A missing reply, or one without API_STATE, is dropped here; in that case no data is
        // stored and the FadeIn in CreateExchaneItemObjectAll is never reached.
        if (json != null && json.GetField("API_STATE") != null)
        {
            isError = false;
        }

        if (!isError)
        {
            this.SetExchangeItemData(json);
        }
    }

    // 交換アイテムの情報をセット
    private void SetExchangeItemData(JSONObject json)
    {
        // API_STATE text is compared with the name of ErrorCode.OK; any other state leaves the
        // stored JSON fields as they were.
        if (json.GetField("API_STATE").str == ErrorCode.OK.ToString())
        {
            jsonFragmentItemList = json.GetField("fragment_item_list");

            jsonPlayerData = json.GetField("play_data");

            jsonItemStockData = json.GetField("item_list");

            // Runs as a coroutine, because building the grid waits for each item's texture.
            StartCoroutine(CreateExchaneItemObjectAll());
        }
    }

    // 交換アイテム以下全ての一覧データを作成
    private IEnumerator CreateExchaneItemObjectAll()
    {
        // Cleared first, then set back to true by CreateItemExchangeObject before its first yield,
        // because StartCoroutine runs a coroutine at once up to its first yield; the wait loop
        // below therefore holds until the build ends, or ends at once if there is no item list.
        isWaitCreateExchangeItem = false;

        // Shows the default tab and resets the scroll view before any items exist, so items appear
        // into an already visible grid.
        SetSelectCharacterTab(taskTargetItemTabState, true);

        // Needs jsonPlayerData, which SetExchangeItemData stored just before this coroutine
        // started.
        SetExchangeFragmentStock(taskTargetItemTabState);

        SingletonMonoBehaviourScript<GameManager.ScreenFadeManagerScript>.instance.FadeIn();

        // Only the first character's grid is built here; the others are built by their tab
        // handlers.
        StartCoroutine(CreateItemExchangeObject(gridExchangeItemHaruka, ItemTabState.遙香, listExchangeItemHaruka));

        while (isWaitCreateExchangeItem)
        {
            yield return 0;
        }
    }

    // アイウテム交換の情報を更新
    private void UpdateParamExchaneItemObjectAll()
    {
        // Lists for tabs never opened are empty, so updating them does nothing.
        UpdateItemExchangeObject(ItemTabState.遙香, listExchangeItemHaruka);

        UpdateItemExchangeObject(ItemTabState.美夢, listExchangeItemMiyu);

        UpdateItemExchangeObject(ItemTabState.咲美, listExchangeItemSakumi);

        UpdateItemExchangeObject(ItemTabState.響, listExchangeItemHibiki);

        UpdateItemExchangeObject(ItemTabState.恭子, listExchangeItemKyoko);

        // Passes false so the scroll position survives a refresh after an exchange.
        SetSelectCharacterTab(taskTargetItemTabState, false);

        SetExchangeFragmentStock(taskTargetItemTabState);
    }

    // タブのボタン
    public void OnClickTabButtonHaruka()
    {
        // Ignores presses while the flag is set; SetSelectCharacterTab clears it again.
        if (!toggleTabButtonState)
        {
            toggleTabButtonState = true;

            taskTargetItemTabState = ItemTabState.遙香;

            SetSelectCharacterTab(taskTargetItemTabState, true);

            SetExchangeFragmentStock(taskTargetItemTabState);

            // Re-lays out the grid root, which is needed because the grid was inactive while
            // hidden.
            gridExchangeItemHaruka.GetComponent<UIGrid>().Reposition();

            sparkleEffect.particleSystem.startColor = HARUKA_COLOR;

            // All five tab handlers share this sound and differ only in the tab state, grid, color
            // and list.
            Utage.SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[(int)SceneManagerScript.SceneSeType.SE_CANCEL], 1);
        }
    }

    // タブのボタン
    public void OnClickTabButtonMiyu()
    {
        if (!toggleTabButtonState)
        {
            toggleTabButtonState = true;

            taskTargetItemTabState = ItemTabState.美夢;

            SetSelectCharacterTab(taskTargetItemTabState, true);

            SetExchangeFragmentStock(taskTargetItemTabState);

            gridExchangeItemMiyu.GetComponent<UIGrid>().Reposition();

            sparkleEffect.particleSystem.startColor = MIYU_COLOR;

            Utage.SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[(int)SceneManagerScript.SceneSeType.SE_CANCEL], 1);

            // 未作成の場合は作成
            if (!isReadyExchangeItemObjectMiyu)
            {
                // Built after the tab is already shown, so items fill in one by one as their
                // textures load behind the touch block.
                StartCoroutine(CreateItemExchangeObject(gridExchangeItemMiyu, ItemTabState.美夢, listExchangeItemMiyu));
            }
        }
    }

    // タブのボタン
    public void OnClickTabButtonSakumi()
    {
        if (!toggleTabButtonState)
        {
            toggleTabButtonState = true;

            taskTargetItemTabState = ItemTabState.咲美;

            SetSelectCharacterTab(taskTargetItemTabState, true);

            SetExchangeFragmentStock(taskTargetItemTabState);

            gridExchangeItemSakumi.GetComponent<UIGrid>().Reposition();

            sparkleEffect.particleSystem.startColor = SAKUMI_COLOR;

            Utage.SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[(int)SceneManagerScript.SceneSeType.SE_CANCEL], 1);

            // 未作成の場合は作成
            if (!isReadyExchangeItemObjectSakumi)
            {
                StartCoroutine(CreateItemExchangeObject(gridExchangeItemSakumi, ItemTabState.咲美, listExchangeItemSakumi));
            }
        }
    }

    // タブのボタン
    public void OnClickTabButtonHibiki()
    {
        if (!toggleTabButtonState)
        {
            toggleTabButtonState = true;

            taskTargetItemTabState = ItemTabState.響;

            SetSelectCharacterTab(taskTargetItemTabState, true);

            SetExchangeFragmentStock(taskTargetItemTabState);

            gridExchangeItemHibiki.GetComponent<UIGrid>().Reposition();

            sparkleEffect.particleSystem.startColor = HIBIKI_COLOR;

            Utage.SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[(int)SceneManagerScript.SceneSeType.SE_CANCEL], 1);

            // 未作成の場合は作成
            if (!isReadyExchangeItemObjectHibiki)
            {
                StartCoroutine(CreateItemExchangeObject(gridExchangeItemHibiki, ItemTabState.響, listExchangeItemHibiki));
            }
        }
    }

    // タブのボタン
    public void OnClickTabButtonKyoko()
    {
        if (!toggleTabButtonState)
        {
            toggleTabButtonState = true;

            taskTargetItemTabState = ItemTabState.恭子;

            SetSelectCharacterTab(taskTargetItemTabState, true);

            SetExchangeFragmentStock(taskTargetItemTabState);

            gridExchangeItemKyoko.GetComponent<UIGrid>().Reposition();

            sparkleEffect.particleSystem.startColor = KYOKO_COLOR;

            Utage.SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[(int)SceneManagerScript.SceneSeType.SE_CANCEL], 1);

            // 未作成の場合は作成
            if (!isReadyExchangeItemObjectKyoko)
            {
                StartCoroutine(CreateItemExchangeObject(gridExchangeItemKyoko, ItemTabState.恭子, listExchangeItemKyoko));
            }
        }
    }

    // ショップボタン
    public void OnClickShopButton()
    {
        Utage.SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[(int)SceneManagerScript.SceneSeType.SE_DECIDE], 1);

        // Only plays a sound and opens the shop window; nothing on this screen is refreshed
        // afterward.
        ShopManagerScript.instance.OpenWindow(true);
    }

    // コスプレ衣装設定画面に遷移
    public void OnClickCostumePlaySettingButton()
    {
        Utage.SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[(int)SceneManagerScript.SceneSeType.SE_CANCEL], 1);

        SceneManagerScript.instance.ChangeNextScene(SceneManagerScript.SceneName.Scene_Option.ToString());
    }

    public void OnClickButtonMyRoom()
    {
        Utage.SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[(int)SceneManagerScript.SceneSeType.SE_CANCEL], 1);

        SceneManagerScript.instance.ChangeNextScene(SceneManagerScript.SceneName.Scene_MyRoom.ToString());
    }

    // 所持アイテム画面に遷移
    public void OnClickButtonItem()
    {
        Utage.SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[(int)SceneManagerScript.SceneSeType.SE_CANCEL], 1);

        SceneManagerScript.instance.ChangeNextScene(SceneManagerScript.SceneName.Scene_Items.ToString());
    }

    // 交換アイテムのアイコンをタップ
    public void OnClickItemIcon(GameObject objItem)
    {
        // The icon button sits at Enable/ButtonItem under the item root, so two parents up is the
        // object holding TradeFragmentItemInfoScript.
        taskTargetExchangeItme = objItem.transform.parent.parent.gameObject;

        this.OpenWindowFragmentExchangeItme(taskTargetExchangeItme);
    }

    // カケラアイテム交換（OK） 
    public void OnClickExchangeOkButton()
    {
        // Uses the item stored by the last icon tap; the confirmation window stays open until a
        // reply arrives.
        StartCoroutine(APIRequestFragmentExchangeItem(taskTargetExchangeItme.GetComponent<TradeFragmentItemInfoScript>()));
    }

    // カケラアイテム交換（Cancel） 
    public void OnClickExchangeCancelButton()
    {
        Utage.SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[(int)SceneManagerScript.SceneSeType.SE_CLOSE], 1);

        windowItemInfo.SetActive(false);
    }

    // カケラアイテム交換の結果を閉じる 
    public void OnClickResultExchangeOkButton()
    {
        Utage.SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[(int)SceneManagerScript.SceneSeType.SE_CLOSE], 1);

        windowResultExchangeItem.SetActive(false);
    }

    // 交換用のカケラを表示
    private void SetExchangeFragmentStock(ItemTabState itemTabState)
    {
        // The enum text selects the character key, which names that character's object inside
        // play_data.
        string characterOnomatopoeia = (string)hashTabName[(itemTabState).ToString()];

        JSONObject jsonResultFragmentItem = jsonPlayerData.GetField(characterOnomatopoeia);

        // fragment_point arrives as a string, so int.Parse throws if it is not numeric.
        exchangeFragmentCountCharacter = int.Parse(jsonResultFragmentItem.GetField("fragment_point").str);

        uiLabelFragmentStock.text = string.Format(FORMAT_FRAGMENT_STOCK, exchangeFragmentCountCharacter.ToString());
    }

    // アイテム交換用のオブジェクトを作成
    private IEnumerator CreateItemExchangeObject(GameObject gridEntryExchangeItem, ItemTabState itemTabState, List<GameObject> listExchangeItem)
    {
        // With no item list, nothing is built, the touch block is never shown, and the ready flag
        // stays false, so a later press tries again.
        if (jsonFragmentItemList != null)
        {
            objTouchBlockScreen.SetActive(true);

            // Set before the first yield, which CreateExchaneItemObjectAll depends on when it
            // waits for the first grid.
            isWaitCreateExchangeItem = true;

            // グリッドの子オブジェクトをリセット
            List<GameObject> listGridExchangeItem = new List<GameObject>();

            // Clears any rows left from an earlier build of this grid before new rows are added.
            SingletonMonoBehaviourScript<PageNoManagerScript>.instance.DetachGridRootChildObject(gridEntryExchangeItem, true);

            GameObject gridLineRow = null;

            int gridEntryCols = 0;

            // The caller's list is emptied and refilled, so stale objects from a rebuild are not
            // kept.
            listExchangeItem.Clear();

            string searchCharaKey = (string)hashTabName[itemTabState.ToString()];

            // Walks the whole server list and keeps only the entries whose character_key equals
            // this tab's key, in server order.
            for (int i = 0; i < jsonFragmentItemList.Count; i++)
            {
                JSONObject jsonFragmentItem = jsonFragmentItemList[i];

                if (searchCharaKey.Equals(jsonFragmentItem.GetField("character_key").str))
                {
                    // 行が無いか一杯の場合
                    if (gridLineRow == null || gridEntryCols % MAX_ENTRY_GRID_ROW_COUNT == 0)
                    {
                        // 行を生成
                        gridLineRow = null;

                        // A row is opened for the first match and after every fourth one; for
                        // example, six matches give two rows, with four items in the first row and
                        // two in the second.
                        gridLineRow = Instantiate(prefabGridLine) as GameObject;

                        gridLineRow.transform.parent = gridEntryExchangeItem.transform;

                        gridLineRow.transform.localScale = Vector3.one;

                        // Resetting to zero makes the modulo test above an equality test with the
                        // row size.
                        gridEntryCols = 0;

                        // 一覧に格納
                        listGridExchangeItem.Add(gridLineRow);
                    }

                    GameObject objTradeItem = Instantiate(prefabExchangeItem) as GameObject;

                    objTradeItem.transform.parent = gridLineRow.transform;

                    objTradeItem.transform.localScale = Vector3.one;

                    // Added to the list before its texture is loaded; the yield further down waits
                    // for each item's texture before the next entry is read.
                    listExchangeItem.Add(objTradeItem);

                    // 情報生成 
                    TradeFragmentItemInfoScript tradeFragmentItemInfo = objTradeItem.GetComponent<TradeFragmentItemInfoScript>();

                    // カケラアイテムのID
                    tradeFragmentItemInfo.FragmentItemId = jsonFragmentItem.GetField("fragment_item_id").str;

                    // アイテムのキー
                    tradeFragmentItemInfo.ItemKey = jsonFragmentItem.GetField("item_key").str;

                    // アイテム名前
                    tradeFragmentItemInfo.Name = jsonFragmentItem.GetField("name").str;

                    // アイテムの説明
                    tradeFragmentItemInfo.ShopRemarks = jsonFragmentItem.GetField("shop_remarks").str;

                    // アイテムのキャラクター
                    tradeFragmentItemInfo.CharacterKey = jsonFragmentItem.GetField("character_key").str;

                    // アイテム交換に必要なカケラの数
                    tradeFragmentItemInfo.FragmentPrice = int.Parse(jsonFragmentItem.GetField("fragment_price").str);

                    // アイテム数
                    tradeFragmentItemInfo.Num = int.Parse(jsonFragmentItem.GetField("num").str);

                    // アイテムの種類 
                    tradeFragmentItemInfo.Category = (int)jsonFragmentItem.GetField("category").n;

                    // 交換済みかどうか
                    tradeFragmentItemInfo.SaleFlag = (int)jsonFragmentItem.GetField("sale_flag").n;

                    // 情報を生成
                    yield return StartCoroutine(this.SetShowExchangeItemInfo(objTradeItem));

                    // Counted after the item is placed, so once the fourth item is added the count
                    // is 4 and the next match opens a new row.
                    gridEntryCols++;

                    // 一列ごとにソートして再配置
                    gridLineRow.GetComponent<UIGrid>().Reposition();
                }
            }

            // 一時的に表示して全体を再配置し、表示状態を元に戻す

            bool curActiveSelf = gridEntryExchangeItem.activeSelf;

            // The grid may be inactive if another tab was chosen during the build, and UIGrid can
            // only lay out active children, so it is shown briefly and then restored.
            gridEntryExchangeItem.SetActive(true);

            foreach (GameObject objGrid in listGridExchangeItem)
            {
                for (int i = 0; i < objGrid.transform.childCount; i++)
                {
                    // Every item in each row is made active so the row's layout counts all of
                    // them.
                    objGrid.transform.GetChild(i).gameObject.SetActive(true);
                }

                objGrid.GetComponent<UIGrid>().Reposition();
            }

            // The root grid stacks the rows after each row has laid out its own items.
            gridEntryExchangeItem.GetComponent<UIGrid>().Reposition();

            gridEntryExchangeItem.SetActive(curActiveSelf);

            // Applies the exchanged or unexchanged look and fills StockCount for items not yet
            // exchanged.
            SetItemExchangeState(listExchangeItem);

            // Lets CreateExchaneItemObjectAll's wait loop finish, if it is the caller.
            isWaitCreateExchangeItem = false;

            // 生成が完了したらフラグを立てておく
            switch (itemTabState)
            {
                case ItemTabState.遙香:

                    isReadyExchangeItemObjectHaruka = true;

                    break;
                case ItemTabState.美夢:

                    isReadyExchangeItemObjectMiyu = true;

                    break;
                case ItemTabState.咲美:

                    isReadyExchangeItemObjectSakumi = true;

                    break;
                case ItemTabState.響:

                    isReadyExchangeItemObjectHibiki = true;

                    break;
                case ItemTabState.恭子:

                    isReadyExchangeItemObjectKyoko = true;

                    break;
            }

            // The touch block is removed only at the end, after the ready flag is set.
            objTouchBlockScreen.SetActive(false);
        }
    }

    // 交換アイテム画面更新
    private void UpdateItemExchangeObject(ItemTabState itemTabState, List<GameObject> listExchangeItem)
    {
        if (jsonFragmentItemList != null)
        {
            // Same key lookup as in grid creation, so only entries for this character are
            // compared.
            string searchCharaKey = (string)hashTabName[itemTabState.ToString()];

            // For each existing object, the whole server list is scanned and fields are copied
            // from the entry with the same item_key; objects are never added or removed here.
            foreach (GameObject objExchangeItem in listExchangeItem)
            {
                for (int i = 0; i < jsonFragmentItemList.Count; i++)
                {
                    JSONObject jsonFragmentItem = jsonFragmentItemList[i];

                    if (searchCharaKey.Equals(jsonFragmentItem.GetField("character_key").str))
                    {
                        TradeFragmentItemInfoScript tradeFragmentItemInfo = objExchangeItem.GetComponent<TradeFragmentItemInfoScript>();

                        // キーがあっていたらデータ更新
                        if (jsonFragmentItem.GetField("item_key").str == tradeFragmentItemInfo.ItemKey)
                        {
                            // カケラアイテムのID
                            tradeFragmentItemInfo.FragmentItemId = jsonFragmentItem.GetField("fragment_item_id").str;

                            // アイテムのキー
                            tradeFragmentItemInfo.ItemKey = jsonFragmentItem.GetField("item_key").str;

                            // アイテム名前
                            tradeFragmentItemInfo.Name = jsonFragmentItem.GetField("name").str;

                            // アイテムの説明
                            tradeFragmentItemInfo.ShopRemarks = jsonFragmentItem.GetField("shop_remarks").str;

                            // アイテムのキャラクター
                            tradeFragmentItemInfo.CharacterKey = jsonFragmentItem.GetField("character_key").str;

                            // アイテム交換に必要なカケラの数
                            tradeFragmentItemInfo.FragmentPrice = int.Parse(jsonFragmentItem.GetField("fragment_price").str);

                            // アイテム数
                            tradeFragmentItemInfo.Num = int.Parse(jsonFragmentItem.GetField("num").str);

                            // アイテムの種類 
                            tradeFragmentItemInfo.Category = (int)jsonFragmentItem.GetField("category").n;

                            // 交換済みかどうか
                            tradeFragmentItemInfo.SaleFlag = (int)jsonFragmentItem.GetField("sale_flag").n;

                            // 所持数更新
                            for (int j = 0; j < jsonItemStockData.Count; j++)
                            {
                                // The stock count comes from the item list by item_key; if no
                                // entry matches, StockCount keeps its previous value.
                                JSONObject jsonItemStock = jsonItemStockData[j];

                                if (jsonItemStock.GetField("item_key").str == jsonFragmentItem.GetField("item_key").str)
                                {
                                    tradeFragmentItemInfo.StockCount = int.Parse(jsonItemStock.GetField("num").str);

                                    break;
                                }
                            }
                        }
                    }
                }
            }

            // Reapplies the exchanged or unexchanged look, so an item marked sold by the server is
            // grayed out without rebuilding the grid.
            SetItemExchangeState(listExchangeItem);

            // カケラの数を表示
            SetExchangeFragmentStock(taskTargetItemTabState);
        }
    }

    // 交換アイテムのメニューの状態
    private void SetSelectCharacterTab(ItemTabState itemTabState, bool resetScrollView)
    {
        // Casts the loop counter to the enum, which relies on the table holding one entry for each
        // member, with values 0 to 4.
        for (int i = 0; i < hashItemTabGridObject.Count; i++)
        {
            ItemTabState viewItemTabState = (ItemTabState)i;

            GameObject gridObject = hashItemTabGridObject[viewItemTabState] as GameObject;

            if (viewItemTabState == itemTabState)
            {
                gridObject.SetActive(true);
            }
            else
            {
                gridObject.SetActive(false);
            }
        }

        // Hides the button for the selected tab and shows the rest, so the same tab cannot be
        // pressed twice.
        switch (itemTabState)
        {
            case ItemTabState.遙香:

                buttonTabHaruka.SetActive(false);

                buttonTabMiyu.SetActive(true);

                buttonTabSakumi.SetActive(true);

                buttonTabHibiki.SetActive(true);

                buttonTabKyoko.SetActive(true);

                break;
            case ItemTabState.美夢:

                buttonTabHaruka.SetActive(true);

                buttonTabMiyu.SetActive(false);

                buttonTabSakumi.SetActive(true);

                buttonTabHibiki.SetActive(true);

                buttonTabKyoko.SetActive(true);

                break;
            case ItemTabState.咲美:

                buttonTabHaruka.SetActive(true);

                buttonTabMiyu.SetActive(true);

                buttonTabSakumi.SetActive(false);

                buttonTabHibiki.SetActive(true);

                buttonTabKyoko.SetActive(true);

                break;
            case ItemTabState.響:

                buttonTabHaruka.SetActive(true);

                buttonTabMiyu.SetActive(true);

                buttonTabSakumi.SetActive(true);

                buttonTabHibiki.SetActive(false);

                buttonTabKyoko.SetActive(true);

                break;
            case ItemTabState.恭子:

                buttonTabHaruka.SetActive(true);

                buttonTabMiyu.SetActive(true);

                buttonTabSakumi.SetActive(true);

                buttonTabHibiki.SetActive(true);

                buttonTabKyoko.SetActive(false);

                break;
        }

        // テーブルの表示を変える
        EnableTabMenu(itemTabState);

        if (resetScrollView)
        {
            uiScrollViewItemList.ResetPosition();
        }

        // Clears the guard set by the tab handlers, allowing the next tab press.
        toggleTabButtonState = false;
    }

    // アイテム交換画面の各種情報セット
    private IEnumerator SetShowExchangeItemInfo(GameObject objTradeItem)
    {
        TradeFragmentItemInfoScript tradeFragmentItemInfo = objTradeItem.GetComponent<TradeFragmentItemInfoScript>();

        // The texture widget is found by child name, so the prefab's TextureItem child must keep
        // that name.
        UITexture texItem = objTradeItem.transform.FindChild("TextureItem").GetComponent<UITexture>();

        // 画像の更新
        resourceLoadForWWW = base.gameObject.GetComponent<ResourceLoadForWWWScript>();

        // The item key fills the path format; for example, key abc gives
        // /Resources/texture/abc.png.
        string urlPath = string.Format(FORMAT_ITEM_TEXTURE_PATH, tradeFragmentItemInfo.ItemKey);

        resourceLoadForWWW.Load(urlPath);

        // Waits frame by frame until the loader reports that the access has finished.
        while (resourceLoadForWWW.IsAccess)
        {
            yield return 0;
        }

        // テクスチャ生成
        Texture2D tex2dItem = resourceLoadForWWW.GetTexture2D();

        // If no texture was returned, the widget keeps the prefab's image and Texture2dItem stays
        // unset, which the info windows check before resizing.
        if (tex2dItem != null)
        {
            texItem.mainTexture = tex2dItem;

            texItem.width = tex2dItem.width;

            texItem.height = tex2dItem.height;

            // Kept on the item so the info windows can show the same image without loading it
            // again.
            tradeFragmentItemInfo.Texture2dItem = tex2dItem;
        }

        // カケラの数
        objTradeItem.transform.FindChild("Enable/FragmentCount").GetComponent<UILabel>().text = string.Format(FORMAT_FRAGMENT_EXCHANGE_ITEM_COUNT, tradeFragmentItemInfo.FragmentPrice);

        // ItemIconタップ　
        GameObject buttonItem = objTradeItem.transform.FindChild("Enable/ButtonItem").transform.gameObject;

        // The listener is registered by method name, so ON_CLICK_ITEM_ICON must keep matching
        // OnClickItemIcon.
        PageNoManagerScript.instance.SetEventListener(buttonItem, this, ON_CLICK_ITEM_ICON);
    }

    // カケラアイテムの交換状態
    private void SetItemExchangeState(List<GameObject> listExchangeItem)
    {
        foreach (GameObject objExchangeItem in listExchangeItem)
        {
            TradeFragmentItemInfoScript tradeFragmentItemInfo = objExchangeItem.GetComponent<TradeFragmentItemInfoScript>();

            // A sale flag equal to SALE_FLAG_NOT_BUY marks the item as exchanged; any other value
            // counts as still exchangeable.
            if (tradeFragmentItemInfo.SaleFlag == SALE_FLAG_NOT_BUY)
            {
                // 交換済み
                objExchangeItem.transform.FindChild("ExchangeAlready").gameObject.SetActive(true);

                objExchangeItem.transform.FindChild("Enable").gameObject.SetActive(false);

                // Exchanged items are tinted gray and their Enable child, which holds the price
                // and tap button, is hidden.
                objExchangeItem.transform.FindChild("BackSheet").GetComponent<UISprite>().color = Color.gray;

                objExchangeItem.transform.FindChild("TextureItem").GetComponent<UITexture>().color = Color.gray;
            }
            else
            {
                // 在庫数アップデート
                for (int i = 0; i < jsonItemStockData.Count; i++)
                {
                    // Linear search through the item list; the first matching item_key sets
                    // StockCount.
                    JSONObject jsonItemStock = jsonItemStockData[i];

                    if (tradeFragmentItemInfo.ItemKey == jsonItemStock.GetField("item_key").str)
                    {
                        tradeFragmentItemInfo.StockCount = int.Parse(jsonItemStock.GetField("num").str);

                        break;
                    }
                }

                // 未交換
                objExchangeItem.transform.FindChild("ExchangeAlready").gameObject.SetActive(false);

                // Also reverses the hiding of Enable, but the gray tint set for exchanged items is
                // not reset here.
                objExchangeItem.transform.FindChild("Enable").gameObject.SetActive(true);
            }
        }
    }

    // 元のシーンに戻る
    private void ResetFragmentExchange()
    {
        // Goes back to the kept scene without the sound that OnClickButtonReturnKeepScene plays.
        SceneManagerScript.instance.ChangeKeepScene();
    }

    // 交換できる場合は交換画面を表示
    public void OpenWindowFragmentExchangeItme(GameObject objExchangeItme)
    {
        TradeFragmentItemInfoScript tradeFragmentItemInfo = objExchangeItme.GetComponent<TradeFragmentItemInfoScript>();

        // Compares against the count of the selected tab, which is the tab the tapped item belongs
        // to, because only that grid is visible.
        bool activeExchangeState = CheckExchangeActiveState(tradeFragmentItemInfo);

        if (activeExchangeState)
        {
            windowItemInfo.SetActive(true);

            // Assigned even when null; the size is copied only when a texture exists.
            texExchangeItem.mainTexture = tradeFragmentItemInfo.Texture2dItem;

            if (tradeFragmentItemInfo.Texture2dItem != null)
            {
                texExchangeItem.width = tradeFragmentItemInfo.Texture2dItem.width;

                texExchangeItem.height = tradeFragmentItemInfo.Texture2dItem.height;
            }

            // Shows the held count and then the price in red; for example, 30 held and a price of
            // 25 shows 30 and then 25.
            uiLableFragmentExchangeCount.text = string.Format(FORMAT_NECESSARY_EXCHANGE_FRAGMENT_COUNT, exchangeFragmentCountCharacter, tradeFragmentItemInfo.FragmentPrice); ;

            uiLabelItemExchangeName.text = string.Format(FORMAT_COLOR_ITEM_NAME, tradeFragmentItemInfo.Name);

            uiLabelItemExchangeSummary.text = string.Format(FORMAT_COLOR_ITEM_SUMMARY, tradeFragmentItemInfo.ShopRemarks);

            // Shows the stock count from item_list, or the component's current value if no stock
            // entry has ever matched.
            uiLabelExchangeItemStockNum.text = string.Format(FORMT_ITEM_STOCK_NUM, tradeFragmentItemInfo.StockCount);
        }
        else
        {
            // Same fields as the confirmation window, but without an OK path that sends a request.
            windowNotExchangeFragmentItem.SetActive(true);

            uiLabelFragmentNotExchangeCount.text = string.Format(FORMAT_NECESSARY_EXCHANGE_FRAGMENT_COUNT, exchangeFragmentCountCharacter, tradeFragmentItemInfo.FragmentPrice);

            uiLabelItemNotExchangeName.text = string.Format(FORMAT_COLOR_ITEM_NAME, tradeFragmentItemInfo.Name);

            uiLabelItemNotExchangeSummary.text = string.Format(FORMAT_COLOR_ITEM_SUMMARY, tradeFragmentItemInfo.ShopRemarks);

            uiLabelNotExchangeItemStockNum.text = string.Format(FORMT_ITEM_STOCK_NUM, tradeFragmentItemInfo.StockCount);

            texNotExchangeItem.mainTexture = tradeFragmentItemInfo.Texture2dItem;

            if (tradeFragmentItemInfo.Texture2dItem != null)
            {
                texNotExchangeItem.width = tradeFragmentItemInfo.Texture2dItem.width;

                texNotExchangeItem.height = tradeFragmentItemInfo.Texture2dItem.height;
            }
        }

        // Played in both branches after the chosen window is filled.
        Utage.SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[(int)SceneManagerScript.SceneSeType.SE_DECIDE], 1);
    }

    // 交換できるか
    private bool CheckExchangeActiveState(TradeFragmentItemInfoScript tradeFragmentItem)
    {
        // Equal counts are enough; for example, 25 held against a price of 25 returns true, and a
        // price of 26 returns false.
        if (exchangeFragmentCountCharacter >= tradeFragmentItem.FragmentPrice)
        {
            return true;
        }

        return false;
    }

    // カケラ交換できない場合は表示は閉じる 
    public void OnClickWindowNotExchangeFragmentItemOk()
    {
        windowNotExchangeFragmentItem.SetActive(false);

        Utage.SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[(int)SceneManagerScript.SceneSeType.SE_CLOSE], 1);
    }

    // カケラアイテム交換のリクエスト
    private IEnumerator APIRequestFragmentExchangeItem(TradeFragmentItemInfoScript itemInfo)
    {
        string url = "fragment/process_fragment.php";

        Hashtable param = new Hashtable();

        param.Add("fragment_item_id", itemInfo.FragmentItemId);

        // Sends the item's num value with the fragment item id.
        param.Add("num", itemInfo.Num.ToString());

        HttpAccessApiManagerScript.instance.HttpAccessStart(url, param, HttpAccessApiManagerScript.IndicatorViewType.DEFAULT);

        while (!HttpAccessApiManagerScript.instance.AccessCheck())
            yield return 0;

        var json = HttpAccessApiManagerScript.instance.GetDataToJson();

        bool isError = true;

        if (json != null && json.GetField("API_STATE") != null)
        {
            isError = false;
        }

        if (!isError)
        {
            // Skipped when there is no reply or no API_STATE, which leaves the confirmation window
            // open.
            CheckResultFragmentExchangeItem(json);
        }
    }

    private void CheckResultFragmentExchangeItem(JSONObject json)
    {
        // チェックしたら 商品の中身確認表示を閉じる
        windowItemInfo.SetActive(false);

        // The result window opens for any reply that passed the API_STATE check, whether it
        // reports success or not.
        windowResultExchangeItem.SetActive(true);

        if (json.GetField("API_STATE").str == ErrorCode.OK.ToString())
        {
            TradeFragmentItemInfoScript tradeFragmentItemInfo = taskTargetExchangeItme.GetComponent<TradeFragmentItemInfoScript>();

            // The success text is chosen by the current tab, which holds the item because items
            // can only be tapped in the visible grid.
            string formatFragmentItem = (string)hashItemTab[taskTargetItemTabState];

            // The price fills the first placeholder and the item name the second; for example, a
            // price of 25 and a name X give a text naming 25 fragments and X.
            uiLableResultExchangeSummary.text = string.Format(formatFragmentItem, tradeFragmentItemInfo.FragmentPrice, tradeFragmentItemInfo.Name);
        }
        else
        {
            // Failure replies show a fixed text, with no price or name.
            uiLableResultExchangeSummary.text = FORMAT_RESULT_FRAGMENT_EXCHANGE_ITEM_FAILED;
        }

        Utage.SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[(int)SceneManagerScript.SceneSeType.SE_DECIDE], 1);
    }

    // カケラ交換の OK (確認して各キャラクターのショップを再更新する)
    public void OnClickWindowResultExchangeItemOk()
    {
        windowResultExchangeItem.SetActive(false);

        Utage.SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[(int)SceneManagerScript.SceneSeType.SE_CLOSE], 1);

        // The list is refreshed only after the result is closed, so the grid shows the old state
        // while the result is on screen.
        StartCoroutine(APIRequestTradeShopItemInfo());
    }

    // 元のシーンに戻る
    public void OnClickButtonReturnKeepScene()
    {
        // The scene change is requested before the sound is played.
        SceneManagerScript.instance.ChangeKeepScene();

        Utage.SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[(int)SceneManagerScript.SceneSeType.SE_CANCEL], 1);
    }

    // 戻るボタンの表示切り替え
    public void CheckToggleButtonReturn()
    {
        // Each branch shows only the button tied to the kept scene; for example, a kept
        // Scene_TouchMode shows only objButtonTouch.
        if (SceneManagerScript.instance.KeepScene.Equals(SceneManagerScript.SceneName.Scene_MyRoom.ToString()))
        {
            objButtonMyRoom.SetActive(true);

            objButtonReturn.SetActive(false);

            objButtonTouch.SetActive(false);

            objButtonMove.SetActive(false);

            objButtonLogin.SetActive(false);

            objButtonMiniGame.SetActive(false);

            objButtonCheerleading.SetActive(false);
        }
        else if (SceneManagerScript.instance.KeepScene.Equals(SceneManagerScript.SceneName.Scene_TouchMode.ToString()))
        {
            objButtonMyRoom.SetActive(false);

            objButtonReturn.SetActive(false);

            objButtonTouch.SetActive(true);

            objButtonMove.SetActive(false);

            objButtonLogin.SetActive(false);

            objButtonMiniGame.SetActive(false);

            objButtonCheerleading.SetActive(false);
        }
        else if (SceneManagerScript.instance.KeepScene.Equals(SceneManagerScript.SceneName.Scene_LocationMove.ToString()))
        {
            objButtonMyRoom.SetActive(false);

            objButtonReturn.SetActive(false);

            objButtonTouch.SetActive(false);

            objButtonMove.SetActive(true);

            objButtonLogin.SetActive(false);

            objButtonMiniGame.SetActive(false);

            objButtonCheerleading.SetActive(false);
        }
        else if (SceneManagerScript.instance.KeepScene.Equals(SceneManagerScript.SceneName.Scene_ContinuousLogin.ToString()))
        {
            objButtonMyRoom.SetActive(false);

            objButtonReturn.SetActive(false);

            objButtonTouch.SetActive(false);

            objButtonMove.SetActive(false);

            objButtonLogin.SetActive(true);

            objButtonMiniGame.SetActive(false);

            objButtonCheerleading.SetActive(false);
        }
        else if (SceneManagerScript.instance.KeepScene.Equals(SceneManagerScript.SceneName.Scene_MinigameStageSelect.ToString()))
        {
            objButtonMyRoom.SetActive(false);

            objButtonReturn.SetActive(false);

            objButtonTouch.SetActive(false);

            objButtonMove.SetActive(false);

            objButtonLogin.SetActive(false);

            objButtonMiniGame.SetActive(true);

            objButtonCheerleading.SetActive(false);
        }
        else if (SceneManagerScript.instance.KeepScene.Equals(SceneManagerScript.SceneName.Scene_CheerleadingClubTop.ToString()))
        {
            objButtonMyRoom.SetActive(false);

            objButtonReturn.SetActive(false);

            objButtonTouch.SetActive(false);

            objButtonMove.SetActive(false);

            objButtonLogin.SetActive(false);

            objButtonMiniGame.SetActive(false);

            objButtonCheerleading.SetActive(true);
        }
        else
        {
            // Any other kept scene falls back to the general return button.
            objButtonMyRoom.SetActive(false);

            objButtonReturn.SetActive(true);

            objButtonTouch.SetActive(false);

            objButtonMove.SetActive(false);

            objButtonLogin.SetActive(false);

            objButtonMiniGame.SetActive(false);

            objButtonCheerleading.SetActive(false);
        }
    }

    // 所持アイテムを更新
    private IEnumerator APIRequestTradeShopItemInfo()
    {
        // Same request as APIRequestTradeShopTop; the reply goes to SetExchangeItemInfoUser, which
        // updates objects that already exist.
        string url = "fragment/start_fragment.php";

        Hashtable param = new Hashtable();

        param.Add("get_playdata", "1");

        param.Add("get_itemlist", "1");

        HttpAccessApiManagerScript.instance.HttpAccessStart(url, param, HttpAccessApiManagerScript.IndicatorViewType.DEFAULT);

        while (!HttpAccessApiManagerScript.instance.AccessCheck())
            yield return 0;

        var json = HttpAccessApiManagerScript.instance.GetDataToJson();

        bool isError = true;

        if (json != null && json.GetField("API_STATE") != null)
        {
            isError = false;
        }

        if (!isError)
        {
            this.SetExchangeItemInfoUser(json);
        }
    }

    // 交換アイテムの情報をセット
    private void SetExchangeItemInfoUser(JSONObject json)
    {
        // On success, all three JSON fields are replaced together before the update reads them.
        if (json.GetField("API_STATE").str == ErrorCode.OK.ToString())
        {
            jsonFragmentItemList = json.GetField("fragment_item_list");

            jsonPlayerData = json.GetField("play_data");

            jsonItemStockData = json.GetField("item_list");

            // Updates the built lists and tab state in place, without clearing grids or loading
            // textures again.
            this.UpdateParamExchaneItemObjectAll();
        }
    }

    // 画面上文言　：　カケラのタブを切り替えた時に表示する文字
    private const string FORMAT_FRAGMENT_STOCK = "{0}";

    // 画面上文言　：　カケラ交換の文言
    private const string FORMAT_NECESSARY_EXCHANGE_FRAGMENT_COUNT = "[000000]カケラ所持数: {0}個\n交換必要数: [-][ff0000]{1}[-][000000]個[-]";

    // 画面上文言　：　カケラを支払って購入した場合のフォーマット
    private const string FORMAT_FRAGMENT_EXCHANGE_ITEM_COUNT = "{0}カケラ";

    // 画面上文言　：　カケラを支払って購入した場合リザルトフォーマット
    private const string FORMAT_RESULT_FRAGMENT_EXCHANGE_ITEM_SUCCESS = "コスプレのカケラ「{0}個」と\n「{1}」を交換しました!";
    // 画面上文言　：　カケラを支払って購入した場合リザルトフォーマット HARUKA
    private const string FORMAT_RESULT_FRAGMENT_EXCHANGE_ITEM_SUCCESS_HARUKA = "遙香のカケラ「{0}個」と\n「{1}」を交換しました!";
    // 画面上文言　：　カケラを支払って購入した場合リザルトフォーマット MIYU
    private const string FORMAT_RESULT_FRAGMENT_EXCHANGE_ITEM_SUCCESS_MIYU = "美夢のカケラ「{0}個」と\n「{1}」を交換しました!";
    // 画面上文言　：　カケラを支払って購入した場合リザルトフォーマット SAKUMI
    private const string FORMAT_RESULT_FRAGMENT_EXCHANGE_ITEM_SUCCESS_SAKUMI = "咲美のカケラ「{0}個」と\n「{1}」を交換しました!";
    // 画面上文言　：　カケラを支払って購入した場合リザルトフォーマット HIBIKI
    private const string FORMAT_RESULT_FRAGMENT_EXCHANGE_ITEM_SUCCESS_HIBIKI = "響のカケラ「{0}個」と\n「{1}」を交換しました!";
    // 画面上文言　：　カケラを支払って購入した場合リザルトフォーマット KYOKO
    private const string FORMAT_RESULT_FRAGMENT_EXCHANGE_ITEM_SUCCESS_KYOKO = "恭子のカケラ「{0}個」と\n「{1}」を交換しました!";
    // 画面上文言　：　カケラ交換に失敗した場合のフォーマット
    private const string FORMAT_RESULT_FRAGMENT_EXCHANGE_ITEM_FAILED = "アイテムのカケラ交換に失敗しました";

    // 交換アイテム表示に関する定義
    private const string ON_CLICK_ITEM_ICON = "OnClickItemIcon";
    
    // グリッド1行あたりの項目数
    private const int MAX_ENTRY_GRID_ROW_COUNT = 4;

    // 色付きのアイテム名
    private const string FORMAT_COLOR_ITEM_NAME = "[ff0000]{0}[-]";

    // 色付きのアイテム説明
    private const string FORMAT_COLOR_ITEM_SUMMARY = "[000000]{0}[-]";
  
    // アイテム所持数
    private const string FORMT_ITEM_STOCK_NUM = "[1e72fb]{0}個[-]";

    // アイテム画像設定
    private const string FORMAT_ITEM_TEXTURE_PATH = "/Resources/texture/{0}.png";
}
