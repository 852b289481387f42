/*
 * Shows a paged, server-backed ranking list for five ranking types: a favorite ranking, a
 * mini-game score ranking, two campaign rankings and a combined campaign ranking. Each type is
 * viewed either as ranks 1 to 100 or as a window around the player. ChangeRankingType sets the
 * layout, tab sprites, server endpoints, remembered tab and view mode for a type. Show records the
 * selection and starts CreateRankingData, which waits for any earlier HTTP access, picks a rank
 * window, sends the request and passes the JSON reply to SetCharacterRankingInfo to fill a pool of
 * reused cells. In the around-player view, UpdateOverScroll turns a held drag past either end of
 * the scroll bar into another Show call for the next 100-rank page.
 */
using UnityEngine;
using System.Collections;
using GameManager;
using Utage;

public class UserRanking : MonoBehaviour
{
    // タブ用スプライト名

    string[] FAVORITE_TAB_SPRITE_NAME = new string[5]
    {
        "ui_campaign_g_01",
        "ui_campaign_g_02",
        "ui_campaign_g_03",
        "ui_campaign_g_04",
        "ui_campaign_g_05"
    };


    /// <summary>
    /// Tab sprite names are indexed by tab position, so each array must have at least as many
    /// entries as tabFrontSprites and tabBgButtons. The favorite set is also used for both campaign
    /// character rankings.
    /// </summary>
    string[] SCORE_TAB_SPRITE_NAME = new string[5]
    {
        "ui_campaign_q_05",
        "ui_campaign_q_06",
        "ui_campaign_q_07",
        "ui_campaign_q_08",
        "ui_campaign_q_09"
    };

    /// <summary>
    /// Indexed by (int)SortRankingKind, so Top maps to entry 0 and MyRank to entry 1. The dropdown
    /// handler also compares the popup's selected text against these two strings, so they must
    /// match the popup's item texts exactly.
    /// </summary>
    string[] DROPLIST_VALUES = new[] { "1〜100位", "自分の順位" };
    const string SORT_DROP_LIST_SHEET_NAME_TOUCH_MODE = "ui_campaign_f_03";
    const string SORT_DROP_LIST_SHEET_NAME_MINI_GAME = "ui_campaign_f_04";

    //  wwwハンデリング処理
    string START_IMPRESSION_PHP = "ranking/start_impression_ranking.php";
    /// <summary>
    /// Endpoints come in pairs per ranking type. The "start" one is used for a window centred on a
    /// player (check_player_id, up_num, down_num). The "scroll" one is used for an absolute rank
    /// range (head_no, tail_no). Both campaign character types share one pair and are told apart by
    /// character_key.
    /// </summary>
    string SCROLL_IMPRESSION_PHP = "ranking/scroll_impression_ranking.php";
    string START_RUNGAME_PHP = "ranking/start_rungame_ranking.php";
    string SCROLL_RUNGAME_PHP = "ranking/scroll_rungame_ranking.php";
    string PROCESS_CAMPAIGN_RANKING_PHP = "campaign/process_campaign_ranking.php";
    string PROCESS_CAMPAIGN_RANKING_SCROLL_PHP = "campaign/process_campaign_ranking_scroll.php";
    string SYNTHETIC_CAMPAIGN_RANKING_PHP = "campaign/process_campaign_total_ranking.php";
    string SYNTHETIC_CAMPAIGN_RANKING_SCROLL_PHP = "campaign/process_campaign_total_ranking_scroll.php";

    //  プレイヤーID（自分の情報取得用）
    const string PLAYER_ID_TOP_PLAYER = "0";
    //  Cellの数。１画面に収まる数
    const int CELL_MAX_COUNT = 100;
    /// <summary>
    /// Rank value returned in ranking_data when the player has no rank in the current ranking. It
    /// hides the view-mode dropdown and stops the list from centring on the player's cell.
    /// </summary>
    const int RANKING_OUT_RANGE = -1;

    // お気に入りランキングかスコアランキングか
    Scene_Ranking.RankingTypeID rankingTypeID = Scene_Ranking.RankingTypeID.Max;

    // Sortの数
    const int SORT_TOP_UP_RANK = 1;
    /// <summary>
    /// Besides ending the 1 to 100 view, this is the page size used when overscroll loads the ranks
    /// above or below the current list.
    /// </summary>
    const int SORT_TOP_DOWN_RANK = 100;
    /// <summary>
    /// Sent as up_num and down_num for the around-player request. 50 above plus 49 below plus the
    /// player's own row gives 100 rows, the same as CELL_MAX_COUNT.
    /// </summary>
    const int SORT_MYRANK_UP_RANK = 50;
    const int SORT_MYRANK_DOWN_RANK = 49;

    [SerializeField]
    GameObject contentsTouchModeAllLovePointRanking = null;
    [SerializeField]
    GameObject objGridRanking = null;
    [SerializeField]
    UIScrollView scrollViewRanking;
    [SerializeField]
    GameObject tabButtonSheet = null;
    [SerializeField]
    GameObject tabContents = null;
    [SerializeField]
    GameObject[] rankingTypeRoot = null;
    [SerializeField]
    GameObject headerTouchModeRanking = null;
    [SerializeField]
    GameObject headerMiniGameRanking = null;
    [SerializeField]
    GameObject objSortDropListTouchMode = null;
    [SerializeField]
    GameObject objSortDropListMiniGame = null;
    [SerializeField]
    GameObject objSortDropListCPTouch = null;
    [SerializeField]
    GameObject objSortDropListCPRungame = null;
    [SerializeField]
    GameObject objSortDropListCpSynthetic = null;
    [SerializeField]
    UILabel uiLabelSortDropListTouchMode = null;
    [SerializeField]
    UILabel uiLabelSortDropListMinigame = null;
    [SerializeField]
    UILabel uiLabelSortDropListCPTouch = null;
    [SerializeField]
    UILabel uiLabelSortDropListCPRungame = null;
    [SerializeField]
    UILabel uiLabelSortDropListCpSynthetic = null;
    [SerializeField]
    UIScrollBar uiScrollBarRanking = null;
    [SerializeField]
    UICenterOnChild uiCenterOnChildRankingSort = null;
    [SerializeField]
    GameObject objRankingUpdateDate = null;
    [SerializeField]
    GameObject objLabelNotExistsRankingData = null;
    [SerializeField]
    UserRankingCell cellPrefab = null;
    [SerializeField]
    GameObject[] tabList = null;
    [SerializeField]
    UISprite[] tabFrontSprites = null;
    [SerializeField]
    UIButton[] tabBgButtons = null;

    //　お気に入りとスコアランキングで表示サイズを変更するので変更に必要
    [SerializeField]
    UISprite backSheetSprite = null;
    // スクロールバー関連
    [SerializeField]
    GameObject scrollBarRoot = null;
    [SerializeField]
    GameObject scrollGuideRoot = null;

    [SerializeField]
    UISprite syntheticTitleSprite = null;
    [SerializeField]
    UISprite syntheticHeaderSprite = null;
    [SerializeField]
    UISprite syntheticPopupSprite = null;
    [SerializeField]
    UIPopupList syntheticPopupListTouch = null;
    [SerializeField]
    UIPopupList syntheticPopupListMinigame = null;
    [SerializeField]
    UILabel syntheticPopupLabelTouch = null;
    [SerializeField]
    UILabel syntheticPopupLabelMiniGame = null;

    //  Taskするプレイヤーの順位を作る際に使うID(GAではやらない)
    string taskPlayerId;
    // contentsRankingのGrid
    UIGrid gridCharacterRanking = null;

    // スクロールバーが上にスクロールする場合はtrue
    bool scrollBarUp = false;

    // 1-100位か自分の順位を見るかの種類
    public enum SortRankingKind
    {
        Top,
        MyRank,
        Max,
    }

    // 選ばれているタブ番号
    int selectTabNumber;

    // キャラランキング画面
    CharacterType characterType;

    // キャラランキング画面
    RunGameAreaID areaType;
    /// <summary>
    /// Last selected tab for each campaign type, saved when leaving a type and restored by
    /// ChangeRankingType when returning to it.
    /// </summary>
    int cpTouchTabNumber;
    int cpRungameTabNumber;
    int cpSyntheticTabNumber;
    // セル情報のリスト
    System.Collections.Generic.List<UserRankingCell> cellList = null;
    //  プレイヤーの番号_プレイヤーの順位のCellを取得する際に使用
    int playerCellNum = 0;

    //　1-100位と自分の順位を見るがTypeIDによって変わるのでここで保持しておく
    SortRankingKind sortRankingKind;
    /// <summary>
    /// View mode remembered per ranking type. Unassigned enum fields start at 0, so each type opens
    /// in the Top view until the dropdown changes it.
    /// </summary>
    SortRankingKind sortKindFavorite;
    SortRankingKind sortKindRunGameScore;
    SortRankingKind sortKindCpTouch;
    SortRankingKind sortKindCpRungame;
    SortRankingKind sortKindCpSynthetic;

    // ランキングDataの再取得
    bool overScrollRunFlag = false;

    //  オーバースクロールの発動範囲
    readonly float OVERSCROLL_DISTANCE = 25.0f;
    //  オーバースクロールの発動時間
    readonly float OVERSCROLL_TOUCH_TIME = 0.3f;
    //  オーバースクロールカウンター
    int overScrollCount = 0;
    //  オーバースクロールの起点
    private Vector3 overScrollBeginPos = Vector3.zero;

    // ランキングの上位、下位の順位をそれぞれ保持
    int upperRank;
    int lowerRank;

    /// <summary>
    /// upperViewFlag is true when the first loaded row is rank 1, so nothing lies above.
    /// lowerViewFlag is true once the last page of the ranking has been reached. emptyRankFlag
    /// marks an overscroll page that came back with no rows. All three are reset at the start of
    /// every SetRankingInfoDatas.
    /// </summary>
    bool upperViewFlag;
    bool lowerViewFlag;
    bool emptyRankFlag;
    bool finishInit = false;

    /// <summary>
    /// Becomes true at the end of the first CreateRankingData and is never cleared here. The
    /// dropdown handler uses it to ignore value changes that arrive before the first load.
    /// </summary>
    public bool FinishInit { get { return finishInit; } }

    /// <summary>
    /// Normal sizes are for types with a character tab strip. The big variants are for the combined
    /// campaign ranking, which hides the tabs and gives the list more height.
    /// </summary>
    readonly int BACKSHEET_NORMAL_SIZE_Y = 423;
    readonly int BACKSHEET_BIG_SIZE_Y = 472;
    readonly Vector3 SCROLLBER_NORMAL_POS = new Vector3(543f, -24f, 0f);
    readonly Vector3 SCROLLBER_BIG_POS = new Vector3(543f, 10f, 0f);
    readonly Vector3 SCROLLGUIDE_NORMAL_POS = new Vector3(543f, -127f, 0f);
    readonly Vector3 SCROLLGUIDE_BIG_POS = new Vector3(546f, -100f, 0f);

    InputMgr inputMgr_;
    /// <summary>
    /// Looks up InputMgr on this GameObject on first use and caches it. It stays null if the
    /// component is absent, in which case overscroll is disabled.
    /// </summary>
    public InputMgr inputMgr
    {
        get
        {
            if (inputMgr_ == null)
            {
                inputMgr_ = GetComponent<InputMgr>();
            }

            return inputMgr_;
        }
    }

    public SortRankingKind SortKind { get { return sortRankingKind; } }

    // ランキングの表示範囲取得に必要
    public float ScrollViewLocalPositionY
    {
        // Returns 0 when no scroll view is assigned, so callers get a value even before the UI is
        // wired.
        get
        {
            float localPositionY = 0f;

            if (scrollViewRanking != null)
            {
                localPositionY = scrollViewRanking.transform.localPosition.y;
            }

            return localPositionY;
        }
    }

    /// <summary>
    /// Reads the clip offset of the scroll view's UIPanel, which moves together with the scroll
    /// view's local position when NGUI scrolls. It returns 0 without a scroll view.
    /// </summary>
    public float ScrollViewOffsetY
    {
        get
        {
            float offsetY = 0f;

            if (scrollViewRanking != null)
            {
                offsetY = scrollViewRanking.GetComponent<UIPanel>().clipOffset.y;
            }

            return offsetY;
        }
    }

    /// <summary>
    /// Default-rank bounds of the currently loaded rows. Handlers pass them back into Show, but Top
    /// and the first around-player load replace them with fixed windows.
    /// </summary>
    public int UpperRank { get { return upperRank; } }
    public int LowerRank { get { return lowerRank; } }
    public int SelectTabNumber { get { return selectTabNumber; } }

    public Scene_Ranking.RankingTypeID RankingTypeID { get { return rankingTypeID; } }

    /// <summary>
    /// Filled only by ChangeRankingType. A Show issued before any ChangeRankingType would request
    /// an empty endpoint path.
    /// </summary>
    string startPHPName = string.Empty;
    string scrollPHPName = string.Empty;

    public class RankInCheckData
    {
        public bool rankin;
        public bool check;

        public RankInCheckData()
        {
        }
    }

    void Awake()
    {
    }

    // Use this for initialization
    void Start()
    {
        // Start sets the default player id to the top-player id. It hooks SortRankingScore into
        // the grid so every Reposition orders cells by default rank, and it hides the update-date
        // label in every case.
        taskPlayerId = PLAYER_ID_TOP_PLAYER;

        // キャラクターランキングのグリッド取得
        gridCharacterRanking = objGridRanking.GetComponent<UIGrid>();
        // GridのReposition呼ばれた時にソートを呼ぶ
        gridCharacterRanking.onCustomSort = SortRankingScore;

        // ランキング更新の日付は全シーン非表示
        objRankingUpdateDate.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        // Overscroll detection polls input every frame rather than relying on scroll-view events.
        UpdateOverScroll();
    }

    /// <summary>
    /// オーバースクロールの実装
    /// </summary>
    void UpdateOverScroll()
    {

        // Without an InputMgr there is no touch data, so overscroll is skipped entirely.
        if (inputMgr == null)
        {
            return;
        }

        // The touch-down position is stored as the origin for the 25-unit drag check in
        // CheckTouchDistance.
        if (inputMgr.CheckBegin())
        {
            //  入力開始座標を保存
            overScrollBeginPos = inputMgr.GetPos();
        }

        // Overscroll applies only in the around-player view, and never while a reload started by
        // an earlier overscroll is still pending. In every other case the hold counter is reset.
        if (!overScrollRunFlag && sortRankingKind == SortRankingKind.MyRank)
        {
            if (inputMgr.CheckMoved() || inputMgr.CheckStationary())
            {

                // Exact comparisons against 0 and 1 mean the scroll bar must be pinned to an end.
                // Any value in between counts as normal scrolling and resets the counter.
                if (uiScrollBarRanking.value == 0.0f)  // スクロールバー一番上
                {
                    if (CheckTouchDistance())
                    {
                        // The counter only grows on frames where the finger is at least
                        // OVERSCROLL_DISTANCE from its start point. A drag that stays short does
                        // not advance or reset it.
                        overScrollCount++;

                        // The hold must last OVERSCROLL_TOUCH_TIME in frames. At targetFrameRate
                        // 60 that is (int)(60 × 0.3) = 18 frames.
                        if (overScrollCount >= GetFrameTime(OVERSCROLL_TOUCH_TIME))
                        {
                            // The list does not start at rank 1 yet, so the previous page above is
                            // loaded.
                            if (!this.upperViewFlag)
                            {
                                this.overScrollRunFlag = true;

                                this.scrollBarUp = true;
                                // Example: upperRank 151 gives topCount 150 and downCount 51, so
                                // ranks 51 to 150 are requested. With upperRank 30, downCount
                                // would be -70 and is clamped to 1, giving ranks 1 to 29.
                                int topCount = upperRank - 1;
                                int downCount = topCount - SORT_TOP_DOWN_RANK + 1;
                                if (downCount < SORT_TOP_UP_RANK)
                                {
                                    downCount = SORT_TOP_UP_RANK;
                                }
                                SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[(int)SoundResourceID.SE_UI_TOUCH], channel: 1);
                                // The smaller rank is passed first because Show and
                                // CreateRankingData treat their first count as the head of the
                                // range and the second as the tail.
                                Show(this.selectTabNumber, this.rankingTypeID, SortRankingKind.MyRank, downCount, topCount);
                            }
                            else if (!this.lowerViewFlag)
                            {
                                // At the top with rank 1 already shown, a pull only pages downward
                                // when the loaded rows span at most four ranks, e.g. ranks 1 to 5.
                                // This is the case where the list is too short for the scroll bar
                                // to reach the bottom.
                                if (this.lowerRank - this.upperRank <= 4)
                                {
                                    this.overScrollRunFlag = true;

                                    this.scrollBarUp = false;
                                    // The next page starts one past the last loaded rank.
                                    // lowerRank 5 requests ranks 6 to 105.
                                    int topCount = this.lowerRank + 1;
                                    int downCount = topCount + SORT_TOP_DOWN_RANK - 1;

                                    SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[(int)SoundResourceID.SE_UI_TOUCH], channel: 1);
                                    Show(this.selectTabNumber, this.rankingTypeID, SortRankingKind.MyRank, topCount, downCount);
                                }
                            }
                        }
                    }
                }
                else if (uiScrollBarRanking.value == 1.0f)  // スクロールバー一番下
                {
                    // At the bottom, only a downward page is possible, and only while the end of
                    // the ranking has not been reached.
                    if (CheckTouchDistance())
                    {
                        if (!this.lowerViewFlag)
                        {
                            overScrollCount++;

                            if (overScrollCount >= GetFrameTime(OVERSCROLL_TOUCH_TIME))
                            {
                                this.overScrollRunFlag = true;

                                this.scrollBarUp = false;
                                // Example: lowerRank 149 requests ranks 150 to 249 through the
                                // absolute-range endpoint.
                                int topCount = this.lowerRank + 1;
                                int downCount = topCount + SORT_TOP_DOWN_RANK - 1;

                                SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[(int)SoundResourceID.SE_UI_TOUCH], channel: 1);
                                // scrollBarUp is false here, so after loading the scroll bar jumps
                                // to the top of the new page.
                                Show(this.selectTabNumber, this.rankingTypeID, SortRankingKind.MyRank, topCount, downCount);
                            }
                        }
                    }
                }
                else // スクロールバースクロール中
                {
                    // Moving through the middle of the list cancels any hold in progress, so a
                    // later pull has to start counting from zero.
                    overScrollCount = 0;
                }
            }
            else
            {
                overScrollCount = 0;
            }
        }
        else
        {
            overScrollCount = 0;
        }
    }

    /// <summary>
    /// タッチ距離チェック
    /// </summary>
    bool CheckTouchDistance()
    {
        // Measures straight-line distance in input coordinates from the last touch-down, or from
        // the position refreshed after an overscroll load, to the current touch.
        Vector3 endPos = inputMgr.GetPos();

        if (Vector3.Distance(this.overScrollBeginPos, endPos) >= OVERSCROLL_DISTANCE)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// スクロール時間を取得
    /// </summary>
    int GetFrameTime(float time)
    {
        // Converts seconds to a frame count using the configured target rate and truncates toward
        // zero. A target rate of 0 or below gives a threshold of 0, so the first qualifying frame
        // triggers the load.
        return (int)((float)Application.targetFrameRate * time);
    }

    /// <summary>
    /// Stores the requested view mode, type and tab before the coroutine starts, because
    /// CreateRankingData and the request coroutines read these fields rather than parameters.
    /// topCount and downCount are a head and tail rank pair, or are overridden for Top and the
    /// first around-player load.
    /// </summary>
    public void Show(int tabNumber, Scene_Ranking.RankingTypeID rankingType, SortRankingKind sortKind, int topCount, int downCount)
    {
        sortRankingKind = sortKind;
        this.rankingTypeID = rankingType;
        this.selectTabNumber = tabNumber;
        // The chosen tab is remembered per type so that ChangeRankingType can restore it later.
        // The combined campaign type has no tabs and is not saved here.
        if (rankingTypeID == Scene_Ranking.RankingTypeID.favorite)
        {
            this.characterType = (CharacterType)this.selectTabNumber;
        }
        else if (rankingTypeID == Scene_Ranking.RankingTypeID.MinigameScore)
        {
            this.areaType = (RunGameAreaID)this.selectTabNumber;
        }
        else if (rankingTypeID == Scene_Ranking.RankingTypeID.CpTouch)
        {
            cpTouchTabNumber = this.selectTabNumber;
        }
        else if (rankingTypeID == Scene_Ranking.RankingTypeID.CpRungame)
        {
            cpRungameTabNumber = this.selectTabNumber;
        }

        contentsTouchModeAllLovePointRanking.SetActive(true);
        SetTab(this.selectTabNumber);
        // Several loads can be started at once. Each one waits in CreateRankingData until the HTTP
        // manager reports that no access is running.
        StartCoroutine(CreateRankingData(topCount, downCount));
    }

    public void SetTab(int tabNum)
    {
        // Exactly one entry of tabList is active: the one at tabNum. An out-of-range tabNum hides
        // them all.
        for (int i = 0; i < tabList.Length; ++i)
        {
            if (tabNum != i)
            {
                tabList[i].SetActive(false);
            }
            else
            {
                tabList[i].SetActive(true);
            }
        }
    }

    /// <summary>
    /// Configures everything type-specific before a Show. It must run before Show, because it
    /// supplies the endpoints, the remembered view mode and the remembered tab that Show then
    /// receives from the callers.
    /// </summary>
    public void ChangeRankingType(Scene_Ranking.RankingTypeID type)
    {
        // タブボタンのひとつ前を記憶
        if (rankingTypeID == Scene_Ranking.RankingTypeID.favorite)
        {
            // rankingTypeID still holds the outgoing type here, since it is only overwritten at
            // the end. The current tab is therefore saved under the type being left.
            this.characterType = (CharacterType)this.selectTabNumber;
        }
        else if (rankingTypeID == Scene_Ranking.RankingTypeID.MinigameScore)
        {
            this.areaType = (RunGameAreaID)this.selectTabNumber;
        }
        else if (rankingTypeID == Scene_Ranking.RankingTypeID.CpTouch)
        {
            cpTouchTabNumber = this.selectTabNumber;
        }
        else if (rankingTypeID == Scene_Ranking.RankingTypeID.CpRungame)
        {
            cpRungameTabNumber = this.selectTabNumber;
        }
        else if (rankingTypeID == Scene_Ranking.RankingTypeID.CpSynthetic)
        {
            cpSyntheticTabNumber = this.selectTabNumber;
        }

        // ランキング種別とランキングの見出しが一致してるときだけ表示する
        bool isActive = false;
        // rankingTypeRoot is indexed by the RankingTypeID value, so its order in the inspector
        // must follow the enum order.
        for (int i = 0; i < rankingTypeRoot.Length; ++i)
        {
            isActive = (i == (int)type) ? true : false;
            rankingTypeRoot[i].SetActive(isActive);
        }

        // ランキング共通の表示変更
        if (type != Scene_Ranking.RankingTypeID.CpSynthetic)
        {
            // Every type except the combined campaign ranking uses the tabbed layout, with a
            // shorter back sheet and clip region.
            tabButtonSheet.SetActive(true);
            tabContents.SetActive(true);

            backSheetSprite.height = this.BACKSHEET_NORMAL_SIZE_Y;
            scrollViewRanking.GetComponent<UIPanel>().baseClipRegion = new Vector4(-20f, 8f,
                                                                                   1094f, 384f);
            scrollBarRoot.transform.localPosition = SCROLLBER_NORMAL_POS;
            scrollGuideRoot.transform.localPosition = SCROLLGUIDE_NORMAL_POS;
        }
        else
        {
            // The combined campaign ranking has no character tabs. The tab strip is hidden and the
            // clip region grows from height 384 to 450 to use the freed space.
            tabButtonSheet.SetActive(false);
            tabContents.SetActive(false);

            backSheetSprite.height = this.BACKSHEET_BIG_SIZE_Y;
            scrollViewRanking.GetComponent<UIPanel>().baseClipRegion = new Vector4(-20f, 42f,
                                                                                   1094f, 450f);
            scrollBarRoot.transform.localPosition = SCROLLBER_BIG_POS;
            scrollGuideRoot.transform.localPosition = SCROLLGUIDE_BIG_POS;
        }

        // ランキング種別の表示変更
        if (type == Scene_Ranking.RankingTypeID.favorite)
        {
            // Only the two non-campaign types toggle these headers. The campaign branches leave
            // them in whatever state they had.
            headerTouchModeRanking.SetActive(true);
            headerMiniGameRanking.SetActive(false);
            // Index i runs to each UI array's length, so those arrays must not be longer than the
            // five sprite names.
            for (int i = 0; i < tabFrontSprites.Length; ++i)
            {
                tabFrontSprites[i].spriteName = FAVORITE_TAB_SPRITE_NAME[i];
            }
            for (int i = 0; i < tabBgButtons.Length; ++i)
            {
                tabBgButtons[i].normalSprite = FAVORITE_TAB_SPRITE_NAME[i];
            }

            startPHPName = START_IMPRESSION_PHP;
            scrollPHPName = SCROLL_IMPRESSION_PHP;

            // Both the view mode and the tab come back as they were when this type was last left.
            sortRankingKind = sortKindFavorite;  // お気に入りランキングの表示の仕方
            selectTabNumber = (int)characterType;  // お気に入りランキングに戻った場合の表示キャラ

        }
        else if (type == Scene_Ranking.RankingTypeID.MinigameScore)
        {
            headerTouchModeRanking.SetActive(false);
            headerMiniGameRanking.SetActive(true);
            for (int i = 0; i < tabFrontSprites.Length; ++i)
            {
                tabFrontSprites[i].spriteName = SCORE_TAB_SPRITE_NAME[i];
            }
            for (int i = 0; i < tabBgButtons.Length; ++i)
            {
                tabBgButtons[i].normalSprite = SCORE_TAB_SPRITE_NAME[i];
            }

            startPHPName = START_RUNGAME_PHP;
            scrollPHPName = SCROLL_RUNGAME_PHP;

            sortRankingKind = sortKindRunGameScore;  // スコアランキングの表示の仕方
            selectTabNumber = (int)areaType;  // スコアランキングの表示エリア
        }
        else if (type == Scene_Ranking.RankingTypeID.CpTouch)
        {
            for (int i = 0; i < tabFrontSprites.Length; ++i)
            {
                tabFrontSprites[i].spriteName = FAVORITE_TAB_SPRITE_NAME[i];
            }
            for (int i = 0; i < tabBgButtons.Length; ++i)
            {
                tabBgButtons[i].normalSprite = FAVORITE_TAB_SPRITE_NAME[i];
            }

            // Both campaign character types use the same endpoints. The campaign key and the tab's
            // character key select the data.
            startPHPName = PROCESS_CAMPAIGN_RANKING_PHP;
            scrollPHPName = PROCESS_CAMPAIGN_RANKING_SCROLL_PHP;

            sortRankingKind = sortKindCpTouch;  // CPランキングの表示の仕方
            selectTabNumber = cpTouchTabNumber;  // CPランキングの表示キャラ
        }
        else if (type == Scene_Ranking.RankingTypeID.CpRungame)
        {
            for (int i = 0; i < tabFrontSprites.Length; ++i)
            {
                tabFrontSprites[i].spriteName = FAVORITE_TAB_SPRITE_NAME[i];
            }
            for (int i = 0; i < tabBgButtons.Length; ++i)
            {
                tabBgButtons[i].normalSprite = FAVORITE_TAB_SPRITE_NAME[i];
            }

            startPHPName = PROCESS_CAMPAIGN_RANKING_PHP;
            scrollPHPName = PROCESS_CAMPAIGN_RANKING_SCROLL_PHP;

            sortRankingKind = sortKindCpRungame;  // CPランキングの表示の仕方
            selectTabNumber = cpRungameTabNumber;  // CPランキングの表示キャラ
        }
        else if (type == Scene_Ranking.RankingTypeID.CpSynthetic)
        {
            // The title, header and dropdown depend on the campaign's event type. For any other
            // event type this block changes nothing and the previous sprites and dropdown
            // references stay.
            if (GameManager.GameParameterManegerScript.instance.CommonCampaignParameters.CampaignEventType == CampaignEventKind.TouchMode)
            {
                this.syntheticTitleSprite.spriteName = "ui_campaign_f_05";
                UISpriteData atlasSpriteData = this.syntheticTitleSprite.GetAtlasSprite();
                // After the sprite is swapped, the widget is resized to the new sprite's atlas
                // size so the title is not stretched to the old one.
                this.syntheticTitleSprite.SetDimensions(atlasSpriteData.width, atlasSpriteData.height);
                this.syntheticHeaderSprite.spriteName = "ui_campaign_f_01";

                this.syntheticPopupListMinigame.gameObject.SetActive(false);
                this.syntheticPopupLabelMiniGame.gameObject.SetActive(false);

                this.syntheticPopupListTouch.gameObject.SetActive(true);
                this.syntheticPopupLabelTouch.gameObject.SetActive(true);
                // The shared dropdown references are pointed at whichever popup is now active, so
                // SetDropList updates the visible label and visibility.
                objSortDropListCpSynthetic = this.syntheticPopupListTouch.gameObject;
                uiLabelSortDropListCpSynthetic = this.syntheticPopupLabelTouch;
            }
            else if (GameManager.GameParameterManegerScript.instance.CommonCampaignParameters.CampaignEventType == CampaignEventKind.MiniGame)
            {
                this.syntheticTitleSprite.spriteName = "ui_campaign_f_06b";
                UISpriteData atlasSpriteData = this.syntheticTitleSprite.GetAtlasSprite();
                this.syntheticTitleSprite.SetDimensions(atlasSpriteData.width, atlasSpriteData.height);
                this.syntheticHeaderSprite.spriteName = "ui_campaign_f_02";

                this.syntheticPopupListTouch.gameObject.SetActive(false);
                this.syntheticPopupLabelTouch.gameObject.SetActive(false);

                this.syntheticPopupListMinigame.gameObject.SetActive(true);
                this.syntheticPopupLabelMiniGame.gameObject.SetActive(true);
                objSortDropListCpSynthetic = this.syntheticPopupListMinigame.gameObject;
                uiLabelSortDropListCpSynthetic = this.syntheticPopupLabelMiniGame;
            }

            startPHPName = SYNTHETIC_CAMPAIGN_RANKING_PHP;
            scrollPHPName = SYNTHETIC_CAMPAIGN_RANKING_SCROLL_PHP;

            sortRankingKind = sortKindCpSynthetic;
            selectTabNumber = cpSyntheticTabNumber;
        }

        // The around-player requests send this id as check_player_id. In the Top view the
        // top-player id is used instead.
        taskPlayerId = (sortRankingKind == SortRankingKind.MyRank) ? GameParameterManegerScript.instance.UserId : PLAYER_ID_TOP_PLAYER;
        // Updated last so that the saving step at the top of this method still saw the previous
        // type.
        rankingTypeID = type;
    }

    public void Hide()
    {
        // Only the content root is hidden. Cells, loaded data and remembered state are kept for
        // the next Show.
        contentsTouchModeAllLovePointRanking.SetActive(false);
    }

    /// <summary>
    /// Picks the final rank window and endpoint, runs the request, then applies the reply. The
    /// default window is replaced by fixed values, or it falls back to the Top view when the player
    /// cannot be shown.
    /// </summary>
    IEnumerator CreateRankingData(int topCount, int downCount)
    {
        // 通信が終わるまで待つ
        while (!HttpAccessApiManagerScript.instance.AccessCheck())
        {
            // Waits for any HTTP access still running, so the reply read at the end belongs to
            // this request and not to an older one.
            yield return null;
        }

        // The first around-player load uses the 50-above and 49-below counts. Overscroll and
        // resume keep the absolute ranks passed in.
        if (sortRankingKind == SortRankingKind.MyRank)
        {
            if (!this.overScrollRunFlag && !Scene_Ranking.instance.resumeFlag)
            {
                topCount = SORT_MYRANK_UP_RANK;
                downCount = SORT_MYRANK_DOWN_RANK;
            }
        }
        else if (sortRankingKind == SortRankingKind.Top)
        {
            // 全員の順位の上はかならず１位
            topCount = SORT_TOP_UP_RANK;
            // 全員の順位の下はかならず１００位
            downCount = SORT_TOP_DOWN_RANK;
        }

        // Favorite: if the club flag for this character is off, or the player is not ranked for
        // it, the view is forced to Top (1 to 100).
        if (rankingTypeID == Scene_Ranking.RankingTypeID.favorite)
        {
            // clubFlagList and RankinCheckDataList are indexed by character or tab number, so they
            // must cover every tab.
            if (Scene_Ranking.instance.clubFlagList[(int)characterType] == true)
            {
                if (Scene_Ranking.instance.RankinCheckDataList[(int)characterType].favoriteRankIn == false)
                {
                    sortRankingKind = SortRankingKind.Top;   // ６月１０日ドロップダウンリスト変更ため
                    // 全員の順位の上はかならず１位
                    topCount = SORT_TOP_UP_RANK;
                    // 全員の順位の下はかならず１００位
                    downCount = SORT_TOP_DOWN_RANK;
                }
            }
            else
            {
                sortRankingKind = SortRankingKind.Top;
                // 全員の順位の上はかならず１位
                topCount = SORT_TOP_UP_RANK;
                // 全員の順位の下はかならず１００位
                downCount = SORT_TOP_DOWN_RANK;
            }

            // The window centred on the player is used only for a fresh around-player load.
            // Overscroll pages and resumed views request absolute ranks from the scroll endpoint.
            if (sortRankingKind == SortRankingKind.MyRank && !this.overScrollRunFlag && !Scene_Ranking.instance.resumeFlag)
            {
                // 自分を中心に前後５０で取得
                yield return StartCoroutine(this.APIRequestMyRankRange_Favorite(topCount, downCount));
            }
            else
            {
                yield return StartCoroutine(APIRequestRange_Favorite(topCount, downCount));
            }
        }
        else if (rankingTypeID == Scene_Ranking.RankingTypeID.MinigameScore)
        {
            // The score ranking has no club check. Only the per-area rank-in flag decides whether
            // the around-player view is allowed.
            if (Scene_Ranking.instance.RankinCheckDataList[(int)areaType].minigameScoreRankIn == false)
            {
                sortRankingKind = SortRankingKind.Top;   // ６月１０日ドロップダウンリスト変更ため
                // 全員の順位の上はかならず１位
                topCount = SORT_TOP_UP_RANK;
                // 全員の順位の下はかならず１００位
                downCount = SORT_TOP_DOWN_RANK;
            }

            if (sortRankingKind == SortRankingKind.MyRank && !this.overScrollRunFlag && !Scene_Ranking.instance.resumeFlag)
            {
                // 自分を中心に前後５０で取得
                yield return StartCoroutine(this.APIRequestMyRankRange_RunScore(topCount, downCount));
            }
            else
            {
                yield return StartCoroutine(APIRequestRange_RunScore(topCount, downCount));
            }
        }
        else if (rankingTypeID == Scene_Ranking.RankingTypeID.CpTouch)
        {
            // Campaign rankings index the same flag lists by the campaign tab number instead of a
            // character type.
            if (Scene_Ranking.instance.clubFlagList[cpTouchTabNumber] == true)
            {
                if (Scene_Ranking.instance.RankinCheckDataList[cpTouchTabNumber].cpRankIn == false)
                {
                    sortRankingKind = SortRankingKind.Top;   // ６月１０日ドロップダウンリスト変更ため
                    // 全員の順位の上はかならず１位
                    topCount = SORT_TOP_UP_RANK;
                    // 全員の順位の下はかならず１００位
                    downCount = SORT_TOP_DOWN_RANK;
                }
            }
            else
            {
                sortRankingKind = SortRankingKind.Top;
                // 全員の順位の上はかならず１位
                topCount = SORT_TOP_UP_RANK;
                // 全員の順位の下はかならず１００位
                downCount = SORT_TOP_DOWN_RANK;
            }

            if (sortRankingKind == SortRankingKind.MyRank && !this.overScrollRunFlag && !Scene_Ranking.instance.resumeFlag)
            {
                // 自分を中心に前後５０で取得
                yield return StartCoroutine(this.APIRequestMyRankRange_CP(topCount, downCount));
            }
            else
            {
                yield return StartCoroutine(APIRequestRange_CP(topCount, downCount));
            }
        }
        else if (rankingTypeID == Scene_Ranking.RankingTypeID.CpRungame)
        {
            if (Scene_Ranking.instance.clubFlagList[cpRungameTabNumber] == true)
            {
                if (Scene_Ranking.instance.RankinCheckDataList[cpRungameTabNumber].cpRankIn == false)
                {
                    sortRankingKind = SortRankingKind.Top;   // ６月１０日ドロップダウンリスト変更ため
                    // 全員の順位の上はかならず１位
                    topCount = SORT_TOP_UP_RANK;
                    // 全員の順位の下はかならず１００位
                    downCount = SORT_TOP_DOWN_RANK;
                }
            }
            else
            {
                sortRankingKind = SortRankingKind.Top;
                // 全員の順位の上はかならず１位
                topCount = SORT_TOP_UP_RANK;
                // 全員の順位の下はかならず１００位
                downCount = SORT_TOP_DOWN_RANK;
            }

            if (sortRankingKind == SortRankingKind.MyRank && !this.overScrollRunFlag && !Scene_Ranking.instance.resumeFlag)
            {
                // 自分を中心に前後５０で取得
                yield return StartCoroutine(this.APIRequestMyRankRange_CP(topCount, downCount));
            }
            else
            {
                yield return StartCoroutine(APIRequestRange_CP(topCount, downCount));
            }
        }
        else if (rankingTypeID == Scene_Ranking.RankingTypeID.CpSynthetic)
        {
            // The combined ranking allows the around-player view if the player is ranked in at
            // least one campaign character ranking. If not, it falls back to Top.
            bool ret = false;
            for (int i = 0; i < Scene_Ranking.instance.RankinCheckDataList.Length; ++i)
            {
                if (Scene_Ranking.instance.RankinCheckDataList[i].cpRankIn == true)
                {
                    ret = true;
                    break;
                }
            }

            if (ret == false)
            {
                sortRankingKind = SortRankingKind.Top;   // ６月１０日ドロップダウンリスト変更ため
                // 全員の順位の上はかならず１位
                topCount = SORT_TOP_UP_RANK;
                // 全員の順位の下はかならず１００位
                downCount = SORT_TOP_DOWN_RANK;
            }

            if (sortRankingKind == SortRankingKind.MyRank && !this.overScrollRunFlag && !Scene_Ranking.instance.resumeFlag)
            {
                // 自分を中心に前後５０で取得
                yield return StartCoroutine(this.APIRequestMyRankRange_CpSynthetic(topCount, downCount));
            }
            else
            {
                yield return StartCoroutine(APIRequestRange_CpSynthetic(topCount, downCount));
            }
        }

        // データを設定
        JSONObject json = HttpAccessApiManagerScript.instance.GetDataToJson();
        // A missing reply or any API_STATE other than OK leaves the list as it was. The flags
        // below are still reset, so overscroll and the dropdown keep working.
        if (json != null)
        {
            if (json.GetField("API_STATE").str == ErrorCode.OK.ToString())
            {
                SetCharacterRankingInfo(json, downCount);
            }
        }

        // Cleared only after the reply is applied. SetCharacterRankingInfo and SetRankingInfoDatas
        // read this flag to tell overscroll pages from normal loads.
        overScrollRunFlag = false;
        finishInit = true;
    }

    /// <summary>
    /// Asks for the ranking around check_player_id, with up_num ranks above and down_num below it.
    /// </summary>
    IEnumerator APIRequestMyRankRange_Favorite(int topCount, int downCount)
    {
        Hashtable param = new Hashtable();
        // The key is looked up by character index, so characterType must be a valid index into
        // CharacterKey.
        param.Add("character_key", defineManagerScript.CharacterKey[(int)characterType]);
        param.Add("check_player_id", taskPlayerId);
        param.Add("up_num", topCount.ToString());
        param.Add("down_num", downCount.ToString());

        // Starts the access and then polls until it ends. The reply is not read here;
        // CreateRankingData collects it through GetDataToJson.
        HttpAccessApiManagerScript.instance.HttpAccessStart(startPHPName, param, HttpAccessApiManagerScript.IndicatorViewType.DEFAULT);

        // ランキング情報の取得が終わったのかを返す
        while (!HttpAccessApiManagerScript.instance.AccessCheck())
        {
            yield return null;
        }
    }

    IEnumerator APIRequestMyRankRange_RunScore(int topCount, int downCount)
    {
        Hashtable param = new Hashtable();
        // The area is sent as the enum index plus one, e.g. index 0 is sent as "1".
        param.Add("area", ((int)areaType + 1).ToString());
        param.Add("check_player_id", taskPlayerId);
        param.Add("up_num", topCount.ToString());
        param.Add("down_num", downCount.ToString());

        HttpAccessApiManagerScript.instance.HttpAccessStart(startPHPName, param, HttpAccessApiManagerScript.IndicatorViewType.DEFAULT);

        // ランキング情報の取得が終わったのかを返す
        while (!HttpAccessApiManagerScript.instance.AccessCheck())
        {
            yield return null;
        }
    }
    /// <summary>
    /// Absolute range request: head_no and tail_no are the first and last rank wanted, for example
    /// 1 and 100.
    /// </summary>
    IEnumerator APIRequestRange_Favorite(int topCount, int downCount)
    {
        Hashtable param = new Hashtable();
        param.Add("character_key", defineManagerScript.CharacterKey[(int)characterType]);
        param.Add("head_no", topCount.ToString());
        param.Add("tail_no", downCount.ToString());

        HttpAccessApiManagerScript.instance.HttpAccessStart(scrollPHPName, param, HttpAccessApiManagerScript.IndicatorViewType.DEFAULT);

        // ランキング情報の取得が終わったのかを返す
        while (!HttpAccessApiManagerScript.instance.AccessCheck())
        {
            yield return null;
        }
    }

    IEnumerator APIRequestRange_RunScore(int topCount, int downCount)
    {
        Hashtable param = new Hashtable();
        param.Add("area", ((int)areaType + 1).ToString());
        param.Add("head_no", topCount.ToString());
        param.Add("tail_no", downCount.ToString());

        HttpAccessApiManagerScript.instance.HttpAccessStart(scrollPHPName, param, HttpAccessApiManagerScript.IndicatorViewType.DEFAULT);

        // ランキング情報の取得が終わったのかを返す
        while (!HttpAccessApiManagerScript.instance.AccessCheck())
        {
            yield return null;
        }
    }

    /// <summary>
    /// Campaign requests take the character key from selectTabNumber rather than characterType, and
    /// add the current campaign key.
    /// </summary>
    IEnumerator APIRequestMyRankRange_CP(int topCount, int downCount)
    {
        Hashtable param = new Hashtable();
        param.Add("campaign_key", GameParameterManegerScript.instance.CommonCampaignParameters.CampaignKey);
        param.Add("character_key", defineManagerScript.CharacterKey[selectTabNumber]);
        param.Add("check_player_id", taskPlayerId);
        param.Add("up_num", topCount.ToString());
        param.Add("down_num", downCount.ToString());

        HttpAccessApiManagerScript.instance.HttpAccessStart(startPHPName, param, HttpAccessApiManagerScript.IndicatorViewType.DEFAULT);

        // ランキング情報の取得が終わったのかを返す
        while (!HttpAccessApiManagerScript.instance.AccessCheck())
        {
            yield return null;
        }
    }

    IEnumerator APIRequestRange_CP(int topCount, int downCount)
    {
        Hashtable param = new Hashtable();
        param.Add("campaign_key", GameParameterManegerScript.instance.CommonCampaignParameters.CampaignKey);
        param.Add("character_key", defineManagerScript.CharacterKey[selectTabNumber]);
        param.Add("head_no", topCount.ToString());
        param.Add("tail_no", downCount.ToString());

        HttpAccessApiManagerScript.instance.HttpAccessStart(scrollPHPName, param, HttpAccessApiManagerScript.IndicatorViewType.DEFAULT);

        // ランキング情報の取得が終わったのかを返す
        while (!HttpAccessApiManagerScript.instance.AccessCheck())
        {
            yield return null;
        }
    }

    /// <summary>
    /// The combined campaign ranking has no per-character key. Only the campaign key and the player
    /// window are sent.
    /// </summary>
    IEnumerator APIRequestMyRankRange_CpSynthetic(int topCount, int downCount)
    {
        Hashtable param = new Hashtable();
        param.Add("campaign_key", GameParameterManegerScript.instance.CommonCampaignParameters.CampaignKey);
        param.Add("check_player_id", taskPlayerId);
        param.Add("up_num", topCount.ToString());
        param.Add("down_num", downCount.ToString());

        HttpAccessApiManagerScript.instance.HttpAccessStart(startPHPName, param, HttpAccessApiManagerScript.IndicatorViewType.DEFAULT);

        // ランキング情報の取得が終わったのかを返す
        while (!HttpAccessApiManagerScript.instance.AccessCheck())
        {
            yield return null;
        }
    }

    /// <summary>
    /// Absolute-range form of the combined campaign request, used for the Top view, overscroll
    /// pages and resume.
    /// </summary>
    IEnumerator APIRequestRange_CpSynthetic(int topCount, int downCount)
    {
        Hashtable param = new Hashtable();
        param.Add("campaign_key", GameParameterManegerScript.instance.CommonCampaignParameters.CampaignKey);
        param.Add("head_no", topCount.ToString());
        param.Add("tail_no", downCount.ToString());

        HttpAccessApiManagerScript.instance.HttpAccessStart(scrollPHPName, param, HttpAccessApiManagerScript.IndicatorViewType.DEFAULT);

        // ランキング情報の取得が終わったのかを返す
        while (!HttpAccessApiManagerScript.instance.AccessCheck())
        {
            yield return null;
        }
    }

    /// <summary>
    /// Order matters: the dropdown and cells are filled first, the grid is repositioned and the
    /// scroll view reset, and only then is the scroll position set for resume, overscroll or
    /// centring.
    /// </summary>
    void SetCharacterRankingInfo(JSONObject json, int downCount)
    {
        // ドロップダウンリスト部分の情報
        SetDropList(json);

        //  ランキング情報リストを設定
        SetRankingInfoDatas(json.GetField("ranking_list"), downCount);

        // グリットの並び替えとスクロールビューの位置をリセット
        gridCharacterRanking.Reposition();
        // ResetPosition moves the view back to its start, so any restore or centring must come
        // after this call.
        scrollViewRanking.ResetPosition();

        // When returning to the screen, the saved scroll position and clip offset are written back
        // together so that content and clipping line up. The resume flag is then consumed.
        if (Scene_Ranking.instance.resumeFlag == true)
        {
            Vector3 svLocalPosition = scrollViewRanking.transform.localPosition;
            svLocalPosition.y = Scene_Ranking.instance.resumeData.scrollViewPosY;
            scrollViewRanking.transform.localPosition = svLocalPosition;
            Vector2 svClipOffset = scrollViewRanking.GetComponent<UIPanel>().clipOffset;
            svClipOffset.y = Scene_Ranking.instance.resumeData.scrollVoewOffsetY;
            scrollViewRanking.GetComponent<UIPanel>().clipOffset = svClipOffset;

            Scene_Ranking.instance.resumeFlag = false;
        }
        else if (sortRankingKind == SortRankingKind.MyRank)
        {
            // オーバースクロールによるデータ読み込みの場合
            if (this.overScrollRunFlag)
            {
                // After paging upward the new rows sit above the old ones, so the view is pinned
                // to the bottom of the new page. That is where the previous top rows were.
                if (this.scrollBarUp)
                {
                    uiScrollBarRanking.value = 1f;
                }
                else
                {
                    // An empty downward page leaves the previous rows in place, so the view stays
                    // at the bottom. Otherwise the new page is shown from its top.
                    if (emptyRankFlag)
                    {
                        uiScrollBarRanking.value = 1f;
                    }
                    else
                    {
                        uiScrollBarRanking.value = 0.0f;
                    }
                }

                // 次回のオーバースクロールを取得するため
                if (inputMgr != null)
                {
                    // If the finger is still moving, the drag origin is reset to its current
                    // position. A further overscroll then needs a fresh 25-unit pull.
                    if (inputMgr.CheckMoved())
                    {
                        overScrollBeginPos = inputMgr.GetPos();
                    }
                }
            }
            else if (!this.overScrollRunFlag)
            {
                // 自分の順位のデータを使うためのデータ取得
                JSONObject jsonRankingData = json.GetField("ranking_data");
                // ranking_data.rank is the player's own rank. RANKING_OUT_RANGE means the player
                // is not ranked, and no centring is done.
                int rank = (int)jsonRankingData.GetField("rank").n;

                if (rank != RANKING_OUT_RANGE)
                {
                    if (playerCellNum < this.cellList.Count)
                    {
                        // Momentum is cleared before centring so that leftover drag velocity does
                        // not carry the view past the player's cell.
                        scrollViewRanking.currentMomentum = Vector3.zero;  // オーバースクロールの問題解決のためにリセット
                        // Centres the scroll view on the player's cell, found by matching
                        // player_id in SetRankingInfoDatas.
                        uiCenterOnChildRankingSort.CenterOn(this.cellList[playerCellNum].transform);
                    }
                }
            }
        }
    }

    /// <summary>
    ///  ランキング一覧のデータをセットし、表示する
    /// </summary>
    /// <param name="jsonRankingList">ランキング一覧に使う情報</param>
    void SetRankingInfoDatas(JSONObject jsonRankingList, int downCount)
    {
        // The edge flags describe only the page being applied, so they are cleared before it is
        // read.
        this.upperViewFlag = false;
        this.lowerViewFlag = false;
        this.emptyRankFlag = false;

        int playerRank = 0;

        // The cell pool is built on the first call only. Every later call reuses the same 100
        // cells and only toggles and refills them.
        if (cellList == null)
        {
            // 上限分のインスタンスを生成しておく
            cellList = new System.Collections.Generic.List<UserRankingCell>();
            for (int i = 0; i < CELL_MAX_COUNT; ++i)
            {
                UserRankingCell cell = Instantiate(cellPrefab);
                // Cells are parented to the grid object so that gridCharacterRanking.Reposition
                // lays them out and sorts them.
                cell.transform.parent = objGridRanking.transform;
                cell.transform.localPosition = Vector3.zero;
                cell.transform.localScale = Vector3.one;

                cellList.Add(cell);
            }
        }

        // A null or empty ranking_list takes the empty branch below.
        if (jsonRankingList != null && jsonRankingList.Count > 0)
        {
            objLabelNotExistsRankingData.SetActive(false);

            // The first Count cells are shown and the rest hidden. A page with 37 rows shows cells
            // 0 to 36.
            for (int i = 0; i < cellList.Count; ++i)
            {
                if (i < jsonRankingList.Count)
                {
                    cellList[i].gameObject.SetActive(true);
                }
                else
                {
                    cellList[i].gameObject.SetActive(false);
                }
            }

            for (int i = 0; i < jsonRankingList.Count; ++i)
            {
                JSONObject jsonInfo = jsonRankingList[i];
                // Numeric fields are read as JSON numbers and truncated to int. GetField must find
                // every one of these keys, because no null check is done.
                int playerId = (int)jsonInfo.GetField("player_id").n;
                string playerName = jsonInfo.GetField("name").str;
                int rank = (int)jsonInfo.GetField("rank").n;
                int point = (int)jsonInfo.GetField("point").n;
                int defaultRank = (int)jsonInfo.GetField("default_rank").n;
                // Rows without character_key keep this fixed default key.
                string characterKey = "cha_hal";   // ハルをデフォルトにしておく

                if (jsonInfo.GetField("character_key") != null)
                {
                    characterKey = jsonInfo.GetField("character_key").str;
                }

                // Rows beyond the 100-cell pool are skipped entirely, including the player match
                // and the upper and lower bound updates below.
                if (cellList.Count <= i)
                {
                    continue;
                }

                // Tabbed types draw every row with the tab's character. The score and combined
                // campaign types resolve the character from each row's own key.
                if (rankingTypeID == Scene_Ranking.RankingTypeID.favorite)
                {
                    cellList[i].SetDataAndView(this, (CharacterType)this.selectTabNumber, rank, defaultRank, playerId, playerName, point,
                                                UserRanking.SortRankingKind.MyRank, rankingTypeID);
                }
                else if (rankingTypeID == Scene_Ranking.RankingTypeID.MinigameScore)
                {
                    CharacterType charType = Scene_Ranking.GetCharaType(characterKey);

                    cellList[i].SetDataAndView(this, charType, rank, defaultRank, playerId, playerName, point,
                                                UserRanking.SortRankingKind.MyRank, rankingTypeID);
                }
                else if (rankingTypeID == Scene_Ranking.RankingTypeID.CpTouch)
                {
                    cellList[i].SetDataAndView(this, (CharacterType)this.selectTabNumber, rank, defaultRank, playerId, playerName, point,
                                               UserRanking.SortRankingKind.MyRank, rankingTypeID);
                }
                else if (rankingTypeID == Scene_Ranking.RankingTypeID.CpRungame)
                {
                    cellList[i].SetDataAndView(this, (CharacterType)this.selectTabNumber, rank, defaultRank, playerId, playerName, point,
                                               UserRanking.SortRankingKind.MyRank, rankingTypeID);
                }
                else if (rankingTypeID == Scene_Ranking.RankingTypeID.CpSynthetic)
                {
                    // GetFieldSafe turns a missing character_key into an empty JSONObject instead
                    // of null, so reading .str does not dereference null.
                    string characterKeyFromScore = GetFieldSafe(jsonInfo, "character_key").str;
                    CharacterType charType = Scene_Ranking.GetCharaType(characterKeyFromScore);

                    cellList[i].SetDataAndView(this, charType, rank, defaultRank, playerId, playerName, point,
                                               UserRanking.SortRankingKind.MyRank, rankingTypeID);
                }

                // The local user id is parsed on each row to compare it with player_id. int.Parse
                // throws if UserId is not a decimal integer.
                int userId = int.Parse(GameParameterManegerScript.instance.UserId);

                // The player's cell index is recorded for centring, and the player's default rank
                // for the end-of-ranking check below.
                if (playerId == userId)  // プレイヤーを見つけた場合
                {
                    this.playerCellNum = i;
                    playerRank = defaultRank;
                }

                // 初めの（１番上の）場合
                if (i == 0)
                {
                    // The first row is taken as the top of the page. Rows are assumed to arrive in
                    // ascending rank order.
                    this.upperRank = defaultRank;

                    if (this.upperRank == 1)
                    {
                        this.upperViewFlag = true;
                    }
                }

                // 最後の（１番下の）場合
                if (i == jsonRankingList.Count - 1)
                {
                    // The last row sets lowerRank, which is the start point for the next downward
                    // page.
                    this.lowerRank = defaultRank;

                    if (this.overScrollRunFlag)
                    {
                        // For an overscroll page, a last rank below the requested tail means the
                        // server ran out of rows. Example: request 150 to 249, last row 201, so
                        // lowerViewFlag is set.
                        if (this.lowerRank < downCount)
                        {
                            this.lowerViewFlag = true;
                        }
                    }
                    else
                    {
                        // For the first around-player load, the page should reach 49 past the
                        // player. Example: player at 300 and last row 320, which is below 349, so
                        // this is the end of the ranking. In the Top view the flag stays false.
                        if (sortRankingKind == SortRankingKind.MyRank && this.lowerRank < playerRank + SORT_MYRANK_DOWN_RANK)
                        {
                            this.lowerViewFlag = true;
                        }
                    }
                }
            }
        }
        else
        {
            // An empty overscroll page keeps the current rows on screen and only sets
            // emptyRankFlag. An empty normal load shows the no-data label and hides all cells.
            if (this.overScrollRunFlag)
            {
                this.emptyRankFlag = true;
            }
            else
            {
                objLabelNotExistsRankingData.SetActive(true);

                for (int i = 0; i < cellList.Count; ++i)
                {
                    cellList[i].gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// ドロップダウンリストによる表示切替
    /// </summary>
    void SetDropList(JSONObject json)
    {
        // Sets the active type's dropdown label from the current view mode. The dropdown is shown
        // only when the player has a rank, and for favorite and campaign touch only when the club
        // flag for that tab is also set.
        if (rankingTypeID == Scene_Ranking.RankingTypeID.favorite)
        {
            // sortRankingKind must be Top or MyRank here. Max would index past the two-entry label
            // array.
            uiLabelSortDropListTouchMode.text = DROPLIST_VALUES[(int)sortRankingKind];
            if (Scene_Ranking.instance.clubFlagList[(int)characterType] == true)
            {
                JSONObject jsonRankingData = json.GetField("ranking_data");
                int rank = (int)jsonRankingData.GetField("rank").n;

                // An unranked player cannot use the around-player view, so both non-campaign
                // dropdowns are hidden.
                if (rank == RANKING_OUT_RANGE)
                {
                    objSortDropListTouchMode.SetActive(false);
                    objSortDropListMiniGame.SetActive(false);
                }
                else
                {
                    objSortDropListTouchMode.SetActive(true);
                    objSortDropListMiniGame.SetActive(false);
                }
            }
            else
            {
                objSortDropListTouchMode.SetActive(false);
                objSortDropListMiniGame.SetActive(false);
            }
        }
        else if (rankingTypeID == Scene_Ranking.RankingTypeID.MinigameScore)
        {
            // The score type shows its own dropdown and always hides the favorite one, whatever
            // the club flags are.
            uiLabelSortDropListMinigame.text = DROPLIST_VALUES[(int)sortRankingKind];
            JSONObject jsonRankingData = json.GetField("ranking_data");
            int rank = (int)jsonRankingData.GetField("rank").n;

            if (rank == RANKING_OUT_RANGE)
            {
                objSortDropListTouchMode.SetActive(false);
                objSortDropListMiniGame.SetActive(false);
            }
            else
            {
                objSortDropListTouchMode.SetActive(false);
                objSortDropListMiniGame.SetActive(true);
            }
        }
        else if (rankingTypeID == Scene_Ranking.RankingTypeID.CpTouch)
        {
            // Campaign touch mirrors favorite: it needs both the club flag for the tab and a valid
            // rank.
            uiLabelSortDropListCPTouch.text = DROPLIST_VALUES[(int)sortRankingKind];
            if (Scene_Ranking.instance.clubFlagList[cpTouchTabNumber] == true)
            {
                JSONObject jsonRankingData = json.GetField("ranking_data");
                int rank = (int)jsonRankingData.GetField("rank").n;

                if (rank == RANKING_OUT_RANGE)
                {
                    objSortDropListCPTouch.SetActive(false);
                }
                else
                {
                    objSortDropListCPTouch.SetActive(true);
                }
            }
            else
            {
                objSortDropListCPTouch.SetActive(false);
            }
        }
        else if (rankingTypeID == Scene_Ranking.RankingTypeID.CpRungame)
        {
            uiLabelSortDropListCPRungame.text = DROPLIST_VALUES[(int)sortRankingKind];
            JSONObject jsonRankingData = json.GetField("ranking_data");
            int rank = (int)jsonRankingData.GetField("rank").n;

            if (rank == RANKING_OUT_RANGE)
            {
                objSortDropListCPRungame.SetActive(false);
            }
            else
            {
                objSortDropListCPRungame.SetActive(true);
            }
        }
        else if (rankingTypeID == Scene_Ranking.RankingTypeID.CpSynthetic)
        {
            // These references were redirected in ChangeRankingType to the popup matching the
            // campaign event type.
            uiLabelSortDropListCpSynthetic.text = DROPLIST_VALUES[(int)sortRankingKind];
            JSONObject jsonRankingData = json.GetField("ranking_data");
            int rank = (int)jsonRankingData.GetField("rank").n;

            if (rank == RANKING_OUT_RANGE)
            {
                objSortDropListCpSynthetic.SetActive(false);
            }
            else
            {
                objSortDropListCpSynthetic.SetActive(true);
            }
        }
    }

    /// <summary>
    /// グリッドのソート関数
    /// </summary>
    static int SortRankingScore(Transform objRanking1, Transform objRanking2)
    {
        // Grid sort callback. Both transforms must carry a UserRankingCell.
        UserRankingCell cell1 = objRanking1.GetComponent<UserRankingCell>();
        UserRankingCell cell2 = objRanking2.GetComponent<UserRankingCell>();

        // Ascending by default rank, so a cell with rank 3 is placed before one with rank 10.
        return cell1.DefaultRank - cell2.DefaultRank;
    }

    /// <summary>
    /// ランキング画面のキャラタブが押されたときの処理
    /// </summary>
    public void OnClickSelectTabCharacter(GameObject objTab)
    {
        // The tab's character comes from the EventRankingCharacterInfo component on the clicked
        // tab object.
        CharacterType selectKind = objTab.GetComponent<EventRankingCharacterInfo>().TabCharacterSelectKind;

        int selectCharaKind = (int)selectKind; // ※コントロールルームより仮引用

        // すでに選ばれているキャラのタブならリターン
        if ((int)selectCharaKind == this.selectTabNumber)
        {
            // Clicking the tab that is already selected does nothing, so no request or sound is
            // triggered.
            return;
        }

        SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[(int)SoundResourceID.SE_UI_TOUCH], channel: 1);

        // Each tabbed type reloads with its own remembered view mode. The combined campaign type
        // has no tabs and no branch here.
        if (this.rankingTypeID == Scene_Ranking.RankingTypeID.favorite)
        {
            Show(selectCharaKind, this.rankingTypeID, this.sortKindFavorite, this.upperRank, this.lowerRank);
        }
        else if (this.rankingTypeID == Scene_Ranking.RankingTypeID.MinigameScore)
        {
            Show(selectCharaKind, this.rankingTypeID, this.sortKindRunGameScore, this.upperRank, this.lowerRank);
        }
        else if (this.rankingTypeID == Scene_Ranking.RankingTypeID.CpTouch)
        {
            Show(selectCharaKind, this.rankingTypeID, this.sortKindCpTouch, this.upperRank, this.lowerRank);
        }
        else if (this.rankingTypeID == Scene_Ranking.RankingTypeID.CpRungame)
        {
            Show(selectCharaKind, this.rankingTypeID, this.sortKindCpRungame, this.upperRank, this.lowerRank);
        }
    }

    // 1-100位と自分の順位を見るのを切り替える処理
    public void OnValueChangeSortRankingDropList(UIPopupList popupList)
    {
        //初期化中ならリターン
        if (!this.FinishInit)
        {
            // Ignores changes until the first load has finished.
            return;
        }

        SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[(int)SoundResourceID.SE_UI_TOUCH], channel: 1);

        // お気に入りランキングシートのリストが選ばれた場合の処理
        int topCount = 0;
        int downCount = 0;
        SortRankingKind sortKind = SortRankingKind.MyRank;

        // 1-100位が選ばれた場合
        if (popupList.value == DROPLIST_VALUES[0])
        {
            // The top view requests ranks 1 to 100 and switches the player id used in requests to
            // the top-player id.
            topCount = SORT_TOP_UP_RANK;
            downCount = SORT_TOP_DOWN_RANK;
            taskPlayerId = PLAYER_ID_TOP_PLAYER;
            sortKind = SortRankingKind.Top;
        }
        else if (popupList.value == DROPLIST_VALUES[1])// 自分の順位が選ばれた場合
        {
            // The around-player view uses the 50 and 49 counts and the local user's id.
            topCount = SORT_MYRANK_UP_RANK;
            downCount = SORT_MYRANK_DOWN_RANK;
            taskPlayerId = GameParameterManegerScript.instance.UserId;
            sortKind = SortRankingKind.MyRank;
        }

        // The new mode is stored for the current type so it survives switching to other types and
        // back.
        if (this.rankingTypeID == Scene_Ranking.RankingTypeID.favorite)
        {
            this.sortKindFavorite = sortKind;
        }
        else if (this.rankingTypeID == Scene_Ranking.RankingTypeID.MinigameScore)
        {
            this.sortKindRunGameScore = sortKind;
        }
        else if (this.rankingTypeID == Scene_Ranking.RankingTypeID.CpTouch)
        {
            this.sortKindCpTouch = sortKind;
        }
        else if (this.rankingTypeID == Scene_Ranking.RankingTypeID.CpRungame)
        {
            this.sortKindCpRungame = sortKind;
        }
        else if (this.rankingTypeID == Scene_Ranking.RankingTypeID.CpSynthetic)
        {
            this.sortKindCpSynthetic = sortKind;
        }

        // Reloads the current tab with the chosen mode. CreateRankingData may still force Top if
        // the player is not ranked.
        Show(this.selectTabNumber, this.rankingTypeID, sortKind, topCount, downCount);
    }

    /// <summary>
    /// ランキング全シートボタン(かな、みざき、なつめ、つかさ)をクリックしたときの処理
    /// </summary>
    public void OnClickButtonAllLovePointRanking()
    {
        SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[(int)SoundResourceID.SE_UI_TOUCH], channel: 1);

        // ChangeRankingType must run first: it restores the favorite tab and view mode that Show
        // receives here.
        ChangeRankingType(Scene_Ranking.RankingTypeID.favorite);  // お気に入りランキングタイプに設定

        // キャラ表示をするタブ変数記録に使用
        Show(this.selectTabNumber, Scene_Ranking.RankingTypeID.favorite, this.sortRankingKind, this.upperRank, this.lowerRank);
    }

    /// <summary>
    /// スコアランキングシート(ハル、マヤ、アヤ、ナツカ)をクリックしたときの処理
    /// </summary>
    public void OnClickButtonScoreRanking()
    {
        SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[(int)SoundResourceID.SE_UI_TOUCH], channel: 1);

        // Same order as the favorite button: type setup first, then a reload with the restored
        // area tab and mode.
        ChangeRankingType(Scene_Ranking.RankingTypeID.MinigameScore);  // スコアランキングタイプに設定

        Show(this.selectTabNumber, Scene_Ranking.RankingTypeID.MinigameScore, this.sortRankingKind, this.upperRank, this.lowerRank);  // スコアランキング表示の仕方に従う
    }

    /// <summary>
    /// キャラ専用ランキングボタンクリック時
    /// </summary>
    public void OnClickButtonCharaRanking()
    {
        // After the sound, control passes to Scene_Ranking to switch category. The current ranking
        // type is passed along.
        SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[(int)SoundResourceID.SE_UI_TOUCH], channel: 1);

        // イベントランキングシーンに飛ぶ
        Scene_Ranking.instance.ChangeRankingType(Scene_Ranking.RankingCategoryID.CharacterRanking, rankingTypeID);
    }

    /// <summary>
    /// 指定した idに紐づくユーザープロフィールシーンへ移動します
    /// </summary>
    /// <param name="id">プレイヤーID</param>
    /// <param name="handle_name">プレイヤー名</param>
    public void ChangeSceneProfile(string id, string handle_name)
    {
        // The profile check runs as a coroutine on this component, so it stops if this object is
        // disabled or destroyed.
        StartCoroutine(Scene_Ranking.instance.CheckSceneChangeProfile(id, handle_name));
    }

    // キャンペーンキャラランキングボタンクリック時
    public void OnClickButtonCPCharaRank()
    {
        SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[(int)SoundResourceID.SE_UI_TOUCH], channel: 1);

        // キャンペーンイベントの種類で切り替える
        if (GameParameterManegerScript.instance.CommonCampaignParameters.CampaignEventType == CampaignEventKind.TouchMode)
        {
            // Which campaign character ranking opens depends on the campaign's event type. Other
            // event types only play the sound.
            ChangeRankingType(Scene_Ranking.RankingTypeID.CpTouch);

            Show(this.selectTabNumber, Scene_Ranking.RankingTypeID.CpTouch, this.sortRankingKind, this.upperRank, this.lowerRank);  // キャンペーンランキング表示の仕方に従う
        }
        else if (GameParameterManegerScript.instance.CommonCampaignParameters.CampaignEventType == CampaignEventKind.MiniGame)
        {
            ChangeRankingType(Scene_Ranking.RankingTypeID.CpRungame);

            Show(this.selectTabNumber, Scene_Ranking.RankingTypeID.CpRungame, this.sortRankingKind, this.upperRank, this.lowerRank);  // キャンペーンランキング表示の仕方に従う
        }
    }

    public void OnClickButtonCpSynthetic()
    {
        SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[(int)SoundResourceID.SE_UI_TOUCH], channel: 1);

        // Type setup first, so Show gets the combined ranking's remembered mode and endpoints. The
        // tab number is kept but has no tabs to show.
        ChangeRankingType(Scene_Ranking.RankingTypeID.CpSynthetic);

        Show(this.selectTabNumber, Scene_Ranking.RankingTypeID.CpSynthetic, this.sortRankingKind, this.upperRank, this.lowerRank);
    }

    /// <summary>
    /// Returns the named field, or a new empty JSONObject when the object or the field is missing.
    /// The result is therefore never null.
    /// </summary>
    JSONObject GetFieldSafe(JSONObject json, string fieldName)
    {
        JSONObject jsonField = null;

        if (json != null)
        {
            JSONObject jsonResultField = json.GetField(fieldName);

            if (jsonResultField != null)
            {
                jsonField = jsonResultField;
            }
        }

        if (jsonField == null)
        {
            jsonField = new JSONObject();
        }

        return jsonField;
    }
}
