/*
 * Drives the room screen. On scene start it waits for any update-pack download, shows the room
 * characters, then asks the server for room data. SetPresentInfo, SetPlayerData and the other
 * setters spread the JSON reply across counters, icons, buttons and shared player parameters.
 * SetMyRoomData then runs the screen's modal steps strictly one after another, polling shared
 * flags each frame: tutorial check, campaign scenario redirect, fade-in, tutorial window,
 * achievement rewards, information window, tutorial-start window, banner building and review
 * request. Update auto-scrolls the banner carousel on a timer and adds stamina when the recovery
 * timer ends. Button handlers play a sound, then open a window via SendMessage on this GameObject
 * or leave through ChangeScene, which may download an update pack first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using BaseClass;
using GameManager;

/// <summary>
/// Derives from the generic Scene_BaseScript with itself as the type argument and overrides
/// OnInitialize and OnFinalize from it; the public handlers are reached through UI buttons,
/// SendMessage or the method-name listeners registered on banners.
/// </summary>
public class Scene_MyRoomScript : Scene_BaseScript<Scene_MyRoomScript>
{
    // ========================================================================
    // 定数.
    // ========================================================================
    /// <summary> ボタンを識別するID </summary>
    private enum ButtonTypeID {
        /// <summary>
        /// The enum values are used as indices into the buttons array (LocationButton is index 6),
        /// so the array has to be filled in this same order.
        /// </summary>
        ItemButton,             // アイテムボタン.
        ShopButton,             // ショップボタン.
        ShopExchangeButton,     // ショップエキスチェンジ.
        MemoryButton,           // 思い出ボタン.
        CheeringButton,         // チアリーディングボタン.
        OtherMenuButton,        // その他ボタン.
        LocationButton,         // ロケーションボタン.
        Max
    }
    /// <summary>アクションポイントがこの値以下のときにレビュー依頼ウィンドウの表示判定を行う</summary>
    private const int SHOW_REVIEW_WINDOW_ACTION_POINT = 0;
    /// <summary>みんなのブログをON</summary>
    private const int ENABLE_BBS_BUTTON = 0;
    /// <summary>みんなのブログをOFF</summary>
    private const int DISABLE_BBS_BUTTON = 1;
    /// <summary>
    /// These strings go into the not_totalday_flag request parameter; the ON value is the string
    /// "0" and the OFF value is "1".
    /// </summary>
    private const string GET_ACHIEVEMENT_LIST_FLAG_ON = "0";
    private const string GET_ACHIEVEMENT_LIST_FLAG_OFF = "1";

    /// <summary> マイルームのモード </summary>
    private enum MyroomModeID
    {
        Normal,                         // 通常モード.
        TutorialButtonLockMode,         // チュートリアルボタンロックモード.
        Max
    }

    /// <summary> 上がるポイント数 </summary>
    private const int INDEX_UP_PT_INCREMENT = 1;

    /// <summary> 下がるポイント数 </summary>
    private const int INDEX_UP_PT_DECREMENT = -1;

    /// <summary> バナースクロール限界数 </summary>
    private const int SCROLL_BANNER_COUNT_BORDER = 1;

    /// <summary> ランキングデータ数が範囲外を意味する </summary>
    private const int RANKING_OUT_SIDE_RANGE = -1;

    /// <summary> グリッド上の座標エントリー数 </summary>
    private const int MAX_GRID_UPPER_ENTRY_COUNT = 3;

    /// <summary> バナースクロール待機時間 </summary>
    private const float SCROLL_BANNER_WAIT_TIME = 4.3f;

    private const int CAMPAIGN_KIND_TOUCH_MODE                  = 0;

    private const int CAMPAIGN_KIND_MINI_GAME = 2;

    /// <summary>
    /// The server's numeric open_flag is cast straight to this enum in SetSerialCode, so 0, 1 and 2
    /// select these three states and any other number ends in the switch default.
    /// </summary>
    private enum EventOpenState
    {
        PreOpen,
        Open,
        Close,
    }

    /// <summary>
    /// In CheckRequestApiMyRoomParam, a repeat request on the same day of the month with an hours
    /// gap below this value sends the OFF flag.
    /// </summary>
    private const int ACHIEVEMENT_REWARD_BORDER_HOURS_COUNT     = 8;
    /// <summary> ナビゲーション矢印表示限界数 </summary>
    private const int SHOW_BORDER_BANNER_NAVI_YAJIRUSHI_COUNT = 1;
    //プレゼント最大個数
    private const int MAX_PRESENT_STOCK_COUNT = 99;

    /// <summary>
    /// Each format puts a campaign key or serial code key into {0}; the result is handed to
    /// ResourceLoadForWWWScript.Load as the texture path.
    /// </summary>
    private const string FORMAT_CAMPAGIN_LOGO_TEXTURE_PATH = "/Resources/texture/ui_{0}_title.png";
    private const string FORMAT_CAMPAGIN_BANNER_TEXTURE_PATH = "/Resources/texture/ui_{0}_banner.png";
    /// <summary>
    /// The pre, open and close variants are chosen per campaign banner from its EventOpenState in
    /// SetSerialCode.
    /// </summary>
    private const string FORMAT_CAMPAGIN_BANNER_PRE_TEXTURE_PATH = "/Resources/texture/ui_{0}_banner_pre.png";
    private const string FORMAT_CAMPAGIN_BANNER_OPEN_TEXTURE_PATH = "/Resources/texture/ui_{0}_banner_open.png";
    private const string FORMAT_CAMPAGIN_BANNER_CLOSE_TEXTURE_PATH = "/Resources/texture/ui_{0}_banner_close.png";

    /// <summary>
    /// PlayerPrefs key holding the time of the last room-data request, stored as the decimal string
    /// of DateTime.ToBinary.
    /// </summary>
    private const string KEY_LAST_LOGIN_DATE = "LastLoginDateKey";

    /// <summary>
    /// These are method names, not labels: PageNoManagerScript.SetEventListener is given them to
    /// reach OnClickCampaignBanner and OnClickSerialCodeBanner, so renaming those methods breaks
    /// banner clicks.
    /// </summary>
    private const string EVENT_LISTENER_ON_CLICK_CAMPAIGN_BANNER = "OnClickCampaignBanner";
    private const string EVENT_LISTENER_ON_CLICK_SERIAL_CODE_BANNER = "OnClickSerialCodeBanner";
    /// <summary>
    /// Compared with the parsed clear_flag string of each character in SetCharacterMinigameFlag.
    /// </summary>
    private const int CLEAR_FLAG = 1;
    // ========================================================================
    // 変数.
    // ========================================================================
  
    /// <summary>その他メニューウィンドウ</summary>
    [SerializeField]
    private GameObject otherMenuWindow;
    
    /// <summary>思い出選択ウィンドウ</summary>
    [SerializeField]
    private GameObject recollectionWindow;

    [SerializeField]
    private GameObject buttonDebug;
    [SerializeField]
    private GameObject buttonPresent;
    /// <summary>
    /// Shown or hidden by CheckAllBbsButton from the server's bbs_flag, and disabled as a UIButton
    /// by TutorialFirstMyRoom.
    /// </summary>
    [SerializeField]
    private GameObject buttonAllBlog;
    [SerializeField]
    private GameObject buttonInformation;
    /// <summary>
    /// Disabled as a UIButton together with buttonAllBlog when the first-room tutorial locks the
    /// screen.
    /// </summary>
    [SerializeField]
    private GameObject buttonPfofile;

    [SerializeField]
    private GameObject windowInfomation;
    /// <summary> プレゼントボックスの数を表示するカウンター </summary>
    [SerializeField]
    private CreateGraphicFontNumberObjectForNGUIScript presentNumberCounter;

    /// <summary> 現在のスタミナを表示するカウンター </summary>
    [SerializeField]
    private CreateGraphicFontNumberObjectForNGUIScript numberStaminaCounterCurrent;

    /// <summary> スタミナのMAX値を表示するカウンター </summary>
    [SerializeField]
    private CreateGraphicFontNumberObjectForNGUIScript numberStaminaCounterMax;

    /// <summary> インフォメーション未読{NEW}アイコン </summary>
    [SerializeField]
    private GameObject InfomationNewIcon;
    /// <summary>
    /// キャンペーンバナー用プレハブ
    /// </summary>
    [SerializeField]
    private GameObject prefabCampaignBanner;
    /// <summary>
    /// シリアルコード用プレハブ
    /// </summary>
    [SerializeField]
    private GameObject prefabSerialCodeBanner;
    /// <summary>
    /// キャンペーンバナー
    /// </summary>
    [SerializeField]
    private GameObject objCampaignBanner;
    /// <summary>
    /// スクロールビュー
    /// </summary>
    [SerializeField]
    private GameObject objScrollViewCampaignBanner;
    /// <summary>
    /// グリット
    /// </summary>
    [SerializeField]
    private GameObject objGridCampaignBanner;
    /// <summary>
    /// 99個以上プレゼントあるときのプラス表示の画像
    /// </summary>
    [SerializeField]
    private GameObject objIconPresentPlus;
 
    /// <summary> 右備え付けのサイドメニューボタン </summary>
    [SerializeField]
    private GameObject sideMenuRightButtons;

    /// <summary> 左備え付けのサイドメニューボタン </summary>
    [SerializeField]
    private GameObject sideMenuLeftButtons;

    /// <summary> メニュー用のマスターUI </summary>
    [SerializeField]
    private GameObject uiMaster;

    /// <summary> サイドメニュー左のTweenPosition </summary>
    [SerializeField]
    private TweenPosition tweenPosSideMenuLeft;

    /// <summary> サイドメニュー右のTweenPosition </summary>
    [SerializeField]
    private TweenPosition tweenPosSideMenuRight;
    /// <summary>キャンペーンバナー矢印</summary>
    [SerializeField]
    private GameObject canpaignBannerYajirushi;

    /// <summary>バナーグリット</summary>
    [SerializeField]
    private UICenterOnChild uiCenterOnChildBanner;
    #region TUTORIAL

    /// <summary>チュートリアルのカーソル</summary>
    [SerializeField] 
    private GameObject objTutorialCursor;

    ///<summary>各ボタンのオブジェクト</summary>
    [SerializeField]
    private GameObject[] buttons;
    #endregion
    /// <summary>
    /// Set when the application is paused; CheckRequestApiMyRoomParam reads it to force the ON
    /// achievement flag on the next request and then clears it.
    /// </summary>
    private bool isResume = false;

    [SerializeField]
    private MyRoomCharacterManager myroomCharacterManager;

    [SerializeField]
    private GameObject objWindowTutorialStart;

    /// <summary>
    /// Starts as Normal (the enum's zero value); only TutorialFirstMyRoom switches it to
    /// TutorialButtonLockMode, after which ClosedWindow restarts the location button animation.
    /// </summary>
    private MyroomModeID myroomModeID;

    /// <summary>
    /// マイルーム表示に必要な情報を取得したか？
    /// </summary>
    private bool isInitMyRoomParam = false;

    /// <summary>
    /// ウィンドウを開いているか？
    /// </summary>
    private bool isOpenWindow = false;

    /// <summary>
    /// Unread information count from info_num; when a reply lacks that field the value from the
    /// previous reply is kept.
    /// </summary>
    private int infomationNotCheckNum = 0;

    /// <summary>
    /// 受け取っていないプレゼントの数
    /// </summary>
    private int notReciptPresentCount;

    /// <summary>
    /// Local position under uiMaster at which RecoveryTimerManager places the stamina timer object.
    /// </summary>
    private readonly Vector3 TIMER_POS = new Vector3(510f, 236f, 0f);

    /// <summary>
    /// Index into listTransRankingScore of the banner currently centered; kept in range 0..Count-1
    /// by every writer.
    /// </summary>
    private int indexNo = 0;

    /// <summary>
    /// Time.time of the last centering; automatic scrolling waits SCROLL_BANNER_WAIT_TIME seconds
    /// after this value.
    /// </summary>
    private float changeTimeBanner = 0;
    /// <summary>
    /// Stays true until SetBanner runs once, so banners are built at most once for this scene
    /// instance even though room data can be requested again.
    /// </summary>
    private bool isSetBanner = true;

    /// <summary>
    /// Direction of automatic scrolling, -1 or +1. Starting at -1 with indexNo 0 means the first
    /// auto-scroll computes -1, flips to +1 and moves to index 1.
    /// </summary>
    private int indexUpPt = INDEX_UP_PT_DECREMENT;

    /// <summary>
    /// Snapshot of the banner grid's child transforms taken after the banners are built; null until
    /// then, which keeps ScrollCampaginBanner idle.
    /// </summary>
    private List<Transform> listTransRankingScore = null;

    /// <summary>
    /// Auto-scroll is allowed only while this is true; it is cleared while a centering animation
    /// runs or a banner is held down.
    /// </summary>
    private bool isScrollBanner = true;
    /// <summary>
    /// Blocks the arrow buttons from starting a second centering until OnCenterRankingBanner
    /// reports the first one finished.
    /// </summary>
    private bool isButtonPushBannerScroll = true;

    /// <summary>
    /// Taken from this GameObject in Start; one loader is shared by all banner downloads, which is
    /// why SetSerialCode loads textures one at a time.
    /// </summary>
    private GameManager.ResourceLoadForWWWScript resourceLoadForWWW;
    /// <summary>
    /// Filled from player_data.tutorial in SetTutorialData and again in CheckTutorialState;
    /// controls banner building, the campaign redirect, the review check and the memory window.
    /// </summary>
    private GameManager.TutorialProgressState tutorialProgressState = 0;
    private JSONObject jsonPlayerData;

    /// <summary>
    /// SetMyRoomData waits while this is true; CheckTutorialState sets it and the tutorial branches
    /// clear it when their work is done.
    /// </summary>
    private bool isTutorialCheck;

    /// <summary>
    /// Set only by TutorialFirstMyRoom and read by OpenWindowTutorialStart to show the tutorial
    /// start window.
    /// </summary>
    private bool isOpenTutorialWindowStatt;

    private JSONObject jsonCampaignBanners;

    /// <summary>
    /// SDキャラの福引PTを格納する配列です
    /// </summary>
    private int[] fukubikiPt = new int[5];

    /// <summary>
    /// SDキャラのミニゲームフラグを格納する配列です
    /// </summary>
    private bool[] minigameFlag = new bool[5];

    /// <summary>
    /// Recomputed before every room-data request and sent as not_totalday_flag.
    /// </summary>
    private string getAchievementListFlag = GET_ACHIEVEMENT_LIST_FLAG_ON;

    /// <summary>
    /// Lets the review-request check run only on the first completed pass of SetMyRoomData in this
    /// scene instance.
    /// </summary>
    private bool isCheckShowReviewWindow = true;
    // ========================================================================
    // 関数.
    // ========================================================================
	public void FadeScrollSideMenu () {
        this.tweenPosSideMenuLeft.enabled = true;
        this.tweenPosSideMenuRight.enabled = true;
	}

    /// <summary>
    /// ユーザマイルームデータ更新
    /// </summary>
    public void UpdateUserMyRoomData() {
        // Public entry point for refreshing the screen; the coroutine sends the request and, on
        // success, runs the whole SetMyRoomData sequence.
        StartCoroutine( this.APIRequestMyRoomData() );
    }

    /// <summary>
    /// プレゼントボタンが押された時の処理
    /// </summary>
    public void OnClickPresent() {
        // The isOpenWindow guard keeps a second tap from opening the present window twice; the
        // animation stop and touch block below run either way.
        if (!isOpenWindow) {
            isOpenWindow = true;
            Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0], 1);
            // SendMessage looks for OpenWindowPresentBoxHistory on components of this same
            // GameObject.
            gameObject.SendMessage("OpenWindowPresentBoxHistory");
        } 
        // Stops the location button animation while a window covers the screen; in tutorial lock
        // mode ClosedWindow turns it back on.
        buttons[(int)ButtonTypeID.LocationButton].GetComponent<Animator>().enabled = false;
        this.SetSDCharaTouchBlockOn();
    }

    /// <summary>
    /// インフォメーションボタンが押された時の処理
    /// </summary>
    public void OnClickInfomation()
    {
        if (!isOpenWindow)
        {
            isOpenWindow = true;
            gameObject.SendMessage("OpenWindowInfomation");
        }
        buttons[(int)ButtonTypeID.LocationButton].GetComponent<Animator>().enabled = false;
        this.SetSDCharaTouchBlockOn();

        
    }

    /// <summary>
    /// プロフィールボタンが押された時の処理
    /// </summary>
    public void OnClickProfile() {
        // Sets the profile search target to the player's own user ID before switching to the
        // profile scene.
        SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.SetSearchUserID(SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.UserId);
        Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0], 1);
        // ChangeScene may first download an update pack before the scene actually changes.
        StartCoroutine(ChangeScene(GameManager.SceneManagerScript.SceneName.Scene_Profile.ToString()));
    }

    /// <summary>
    /// Allブログボタンが押された時の処理
    /// </summary>
    public void OnClickAllBlog()
    {
        this.FadeScrollSideMenu();
        Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0], 1);
        StartCoroutine(ChangeScene(GameManager.SceneManagerScript.SceneName.Scene_GeneralForumPortLate.ToString()));
    }

    /// <summary>
    /// CG鑑賞ボタンが押された時の処理
    /// </summary>
    public void OnClickMemoryWindowCg()
    {
        FadeScrollSideMenu();
        StartCoroutine(ChangeScene(GameManager.SceneManagerScript.SceneName.Scene_MemoryCG.ToString()));
        Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0], 1);
    }

    /// <summary>
    /// シナリオ鑑賞ボタンが押された時の処理
    /// </summary>
    public void OnClickMemoryWindowScenario()
    {
        FadeScrollSideMenu();
        StartCoroutine(ChangeScene(GameManager.SceneManagerScript.SceneName.Scene_MemoryScenario.ToString()));
        Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0], 1);
    }

    /// <summary>
    /// 遥香の声を聴く　ボタンが押された時の処理
    /// </summary>
    public void OnClickMemoryWindowSound()
    {
        FadeScrollSideMenu();
        StartCoroutine(ChangeScene(GameManager.SceneManagerScript.SceneName.Scene_MemorySound.ToString()));

        Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0], 1);
    }

    /// <summary>
    /// 遥香に触る　ボタンが押された時の処理
    /// </summary>
    public void OnClickMemoryWindowTouch()
    {
        FadeScrollSideMenu();
        StartCoroutine(ChangeScene(GameManager.SceneManagerScript.SceneName.Scene_MemoryTouchMode.ToString()));
        Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0], 1);
    }

    /// <summary>
    /// Resource loader lookup happens here, before any banner is built, because SetSerialCode uses
    /// the cached component without looking it up again.
    /// </summary>
    private void Start()
    {
        Utage.SoundManager.GetInstance().PlayBGM(GameManager.BGM_No.MyRoom);
        resourceLoadForWWW = GetComponent<GameManager.ResourceLoadForWWWScript>();
    }

    private void Update()
    {
        // Runs every frame; it does nothing until banners have been built and there is more than
        // one of them.
        ScrollCampaginBanner();

        // While the recovery timer reports its count finished, StaminaRecovery runs each frame; at
        // the maximum it clears CountEnd itself.
        if (RecoveryTimerManager.instance.CountEnd)
        {
            StaminaRecovery();
        }
        
    }

    /// <summary>
    /// スタミナ回復処理（アクションポイント回復）
    /// </summary>
    private void StaminaRecovery() {

        // Stamina is kept as ActionPoint in the shared player parameters so that other scenes see
        // the same value.
        int currentStamina = GameParameterManegerScript.instance.PlayerParameters.ActionPoint;

        // At or above the maximum the value is clamped and the timer flag cleared, so no further
        // recovery runs; below it one point is added. Example: 4 of 5 becomes 5, and 5 of 5 stays
        // 5 with CountEnd set to false.
        if (currentStamina >= GameParameterManegerScript.instance.PlayerParameters.ActionPointMax)
        {
            currentStamina = GameParameterManegerScript.instance.PlayerParameters.ActionPointMax;
            RecoveryTimerManager.instance.CountEnd = false;
        }
        else
        {
            currentStamina++;
        }

        GameParameterManegerScript.instance.PlayerParameters.ActionPoint = currentStamina;

        // Updates the on-screen counter with the recovered value.
        this.numberStaminaCounterCurrent.ValueForInt = currentStamina;

        int recoveryTime = RecoveryTimerManager.instance.GetRecoveryTime();

        if (currentStamina < GameParameterManegerScript.instance.PlayerParameters.ActionPointMax)
        {
            // While still below the maximum, a new 600-second timer is placed under uiMaster at
            // TIMER_POS for the next point.
            RecoveryTimerManager.instance.SetTimerObject(this.uiMaster, TIMER_POS, 2, 600);
        }
        else if (recoveryTime <= 0 && currentStamina < GameParameterManegerScript.instance.PlayerParameters.ActionPointMax)
        {
            RecoveryTimerManager.instance.SetTimerObject(this.uiMaster, TIMER_POS, 2, 600);
        }
    }

    /// <summary>
    /// デバッグボタンタッチ時処理
    /// </summary>
    public void DebugButton() {
    }

    /// <summary>
    /// アイテムボタンタッチ時処理
    /// </summary>
    public void ItemButton() {

        FadeScrollSideMenu();
        Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0], 1);
        StartCoroutine(ChangeScene(GameManager.SceneManagerScript.SceneName.Scene_Items.ToString()));
    }

    /// <summary>
    /// ショップボタンタッチ時処理
    /// </summary>
    public void ShopButton() {

        FadeScrollSideMenu();
        Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0], 1);
        StartCoroutine(ChangeScene(GameManager.SceneManagerScript.SceneName.Scene_Shop.ToString()));
    }

    /// <summary>
    /// ショップ交換ボタンタッチ時処理
    /// </summary>
    public void OnClickButtonShopExchange()
    {
        FadeScrollSideMenu();
        Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0], 1);
        StartCoroutine(ChangeScene(GameManager.SceneManagerScript.SceneName.Scene_TradeShop.ToString()));
    }

    /// <summary>
    /// 思い出ボタンタッチ時処理
    /// </summary>
    public void MemoryButton() {
        OpenWindowMemorySelect();
        this.SetSDCharaTouchBlockOn();
    }

    /// <summary>
    /// チアリーディングボタンタッチ時処理
    /// </summary>
    public void CheeringButton()
    {
        Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0], 1);
        // Selects the character enum member and records MyRoom as the source scene in the shared
        // campaign parameters before leaving for the club scene.
        GameParameterManegerScript.instance.PlayerParameters.MiniGameCharacterName = CheerleadingClubInfoScript.CharacterName.遙香;
        GameParameterManegerScript.instance.CommonCampaignParameters.CheerleadingClubTransitionSourceScene = GameManager.CheerleadingClubTransitionSourceSceneKind.MyRoom;
        FadeScrollSideMenu();
        StartCoroutine(ChangeScene(GameManager.SceneManagerScript.SceneName.Scene_CheerleadingClubTop.ToString()));
    }

    /// <summary>
    /// その他メニューボタンタッチ時処理
    /// </summary>
    public void OtherMenuButton() {

        // ウィンドウを開く.
        this.otherMenuWindow.SetActive(true);

        Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0], 1);
        this.SetSDCharaTouchBlockOn();
    }

    /// <summary>
    /// ロケーションボタンタッチ時処理
    /// </summary>
    public void LocationButton() {

        FadeScrollSideMenu();
        Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0], 1);
        StartCoroutine(ChangeScene(GameManager.SceneManagerScript.SceneName.Scene_LocationMove.ToString()));

        // Stops the location button animation and resets its Enable sprite tint to white, so the
        // animated state is not kept after this button is used.
        if (buttons[(int)ButtonTypeID.LocationButton].GetComponent<Animator>().enabled == true)
        {
            buttons[(int)ButtonTypeID.LocationButton].GetComponent<Animator>().enabled = false;
            buttons[(int)ButtonTypeID.LocationButton].transform.FindChild("Enable").GetComponent<UISprite>().color = Color.white;
        }
    }

    /// <summary>
    /// マイデータボタンタッチ時処理
    /// </summary>
    public void MyDataButton() {
        // Closes the other menu first so that only the opened window remains on screen; the same
        // pattern is used by the following other-menu items.
        this.DisableOtherMenuWindow();
        gameObject.SendMessage("OpenWindowMyData");
    }

    /// <summary>
    /// ヘルプボタンタッチ時処理
    /// </summary>
    public void HelpButton() {
        Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0], 1);
        StartCoroutine(ChangeScene(GameManager.SceneManagerScript.SceneName.Scene_Help.ToString()));
    }

    /// <summary>
    /// オプションボタンタッチ時処理
    /// </summary>
    public void OptionButton() {
        Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0], 1);
        StartCoroutine(ChangeScene(GameManager.SceneManagerScript.SceneName.Scene_Option.ToString()));
    }

    /// <summary>
    /// 友達招待ボタンタッチ時処理
    /// </summary>
    public void InviteFriendButton() {
        this.DisableOtherMenuWindow();
        gameObject.SendMessage("OpenWindowInviteFriend");
        this.SetSDCharaTouchBlockOn();
    }

    /// <summary>
    /// 友達招待コード入力ボタンタッチ時処理
    /// </summary>
    public void InputInvitationCodeButton() {
        this.DisableOtherMenuWindow();
        // シリアルコード入力ウィンドウを開く
        gameObject.SendMessage("OpenWindowInputSerialCode");
        this.SetSDCharaTouchBlockOn();
    }

    /// <summary>
    /// お問い合わせボタンタッチ時処理
    /// </summary>
    public void ContactButton() {
        this.DisableOtherMenuWindow();
        gameObject.SendMessage("OpenWindowInquiryWIndow");
    }
    
    /// <summary>
    /// 利用規約ボタンタッチ時処理
    /// </summary>
    public void AgreementButton() {
        // 利用規約ウィンドウ表示
        this.DisableOtherMenuWindow();
        gameObject.SendMessage("OpenAgreementWindow");
    }

    /// <summary>
    /// ログインボーナスボタンタッチ時処理
    /// </summary>
    public void OnClickButtonLogin() {
        Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0], 1); 
        gameObject.SendMessage("OpenWindowLoginBonus");
    }

    /// <summary>
    /// チュートリアルボタンタッチ時処理
    /// </summary>
    public void OnClickButtonTutorial() {
        // Uses a different entry of the sound-effect path list than the common button sound at
        // index 0.
        Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[11], 1);
        gameObject.SendMessage("OpenWindowTutorial");
    }

    /// <summary>
    /// コイン購入履歴ボタンタッチ時処理
    /// </summary> 
    public void CoinPurchaseHistoryButton() {
        this.DisableOtherMenuWindow();
        gameObject.SendMessage("OpenWindowCoinBuyHistory");
    }

    /// <summary>
    /// その他メニュー閉じるボタンタッチ時の処理
    /// </summary>
    public void OtherMenuCloseButton() {

        // ウィンドウを閉じる.
        this.otherMenuWindow.SetActive(false);

        Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[12], 1);
        // BroadcastMessage reaches every child of the right side menu; DontRequireReceiver means
        // children without ResetToggleButton cause no error.
        this.sideMenuRightButtons.BroadcastMessage("ResetToggleButton", SendMessageOptions.DontRequireReceiver);
        this.SetSDCharaTouchBlockOff();
    }

    /// <summary>
    /// 思い出ウィンドウを閉じるボタンタッチ時の処理
    /// </summary>
    public void RecollectionWindowCloseButton() {
        // ウィンドウを閉じる.
        this.recollectionWindow.SetActive(false);

        Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[12], 1);
        // Also hides the other menu, because the memory window can be opened while it is still
        // shown.
        this.DisableOtherMenuWindow();
        this.sideMenuRightButtons.BroadcastMessage("ResetToggleButton", SendMessageOptions.DontRequireReceiver);
        this.SetSDCharaTouchBlockOff();
    }

    /// <summary>
    /// その他メニュー表示
    /// </summary>
    public void EnableOtherMenuWindow() {
        this.otherMenuWindow.SetActive(true);
    }

    /// <summary>
    /// その他メニュー非表示
    /// </summary>
    public void DisableOtherMenuWindow() {
        this.otherMenuWindow.SetActive(false);
    }

    /// <summary>
    /// 連続ログインウィンドウ表示
    /// </summary>
    public void OpenWindowContinueLogin() {
    }

    /// <summary>
    /// みんなのブログボタン表示設定
    /// </summary>
    /// <param name="_json"></param>
    private void CheckAllBbsButton(JSONObject _json) {
        
        // A missing bbs_flag is treated as DISABLE_BBS_BUTTON (1), which hides the button; a flag
        // other than 0 or 1 leaves the button's current state unchanged.
        JSONObject jsonBBsFlag = _json.GetField("bbs_flag");

        int bbsFlag = -1;

        if (jsonBBsFlag != null) {
            bbsFlag = (int)jsonBBsFlag.n;
        } else {
            bbsFlag = DISABLE_BBS_BUTTON;
        }

        if (bbsFlag == DISABLE_BBS_BUTTON) {
            this.buttonAllBlog.SetActive(false);
        }
        else if (bbsFlag == ENABLE_BBS_BUTTON) {
            this.buttonAllBlog.SetActive(true);
        }
    }

    /// <summary>
    /// マイルームデータを画面にセット
    /// </summary>
    /// <param name="_json">_json.</param>
    private IEnumerator SetMyRoomData(JSONObject _json) {

        // Everything below runs only when API_STATE equals the name of ErrorCode.OK; any other
        // state ends the coroutine without fading in.
        if (_json.GetField("API_STATE").str == GameManager.ErrorCode.OK.ToString()) {
            // Order matters: SetTutorialData stores jsonPlayerData for CheckTutorialState, and
            // SetPlayerData stores ActionPoint before the review check reads it.
            SetTutorialData(_json);
            
            SetUnconfirmedInfomation(_json);
            
            SetPresentInfo(_json);
            
            SetPlayerData(_json);
            
            CheckAllBbsButton(_json);

            SetCharacterFukubikiPt(_json);

            SetCharacterMinigameFlag(_json);


            // Reset before the information logic so the wait loop further down reflects only a
            // window opened by AutoOpenWindorInfomation.
            isOpenWindow = false;
            // CheckTutorialState may start a server request; the loop yields one frame at a time
            // until isTutorialCheck is cleared. The location-move tutorial branches change scene
            // without clearing it, so this coroutine then keeps waiting.
            CheckTutorialState();
            while (isTutorialCheck)
            {
                yield return 0;
            }

            // May change scene to the campaign scenario; this coroutine itself goes on to the
            // fade-in.
            CheckPlayCampaginScenario(_json);
            SingletonMonoBehaviourScript<GameManager.ScreenFadeManagerScript>.instance.FadeIn();
            while (SingletonMonoBehaviourScript<GameManager.ScreenFadeManagerScript>.instance.CheckFade())
            {
                yield return 0;
            }
             
            // Blocks touches on the room characters during the whole modal sequence; released
            // again just before the memory window check.
            SetSDCharaTouchBlockOn();
            // Opens the tutorial window for tut_004 if it applies and waits until isOpend is
            // false.
            SingletonMonoBehaviourScript<TutorialWindowManagerScript>.instance.OpenWindowFirstForTutorial(GameManager.TutorialFlgType.tut_004);
            while (SingletonMonoBehaviourScript<TutorialWindowManagerScript>.instance.isOpend)
            {
                yield return 0;
            }

            JSONObject jsonAchievementData = _json.GetField( "achievement_data" );

            // The reward coroutine is started only for a non-empty achievement_data, but the loop
            // below waits for the reward window in every case.
            if (jsonAchievementData != null && jsonAchievementData.Count > 0)
            {
                StartCoroutine(CreateAchievementList(jsonAchievementData));
            }

            while (SingletonMonoBehaviourScript<GameManager.SystemWindowManagerScript>.instance.IsOpenWindowGetScenarioClearReward())
            {
                yield return 0;
            }
            

            // The information window opens only on the first pass and only when the unread count
            // changed; the next loop waits until isOpenWindow is cleared again.
            this.AutoOpenWindorInfomation();

            while (isOpenWindow)
            {
                yield return 0;
            }

            this.OpenWindowTutorialStart();

            // Banners are not built during the first-room tutorial, and SetBanner itself allows
            // just one build.
            if (isSetBanner && this.tutorialProgressState != GameManager.TutorialProgressState.FirstMyRoom) {
                SetBanner(_json);
            }

            if (this.isCheckShowReviewWindow)
            {
                // The review manager is put into its checking state first; each path below ends
                // that state either directly or after CheckRequestReviewWriteState.
                SingletonMonoBehaviourScript<RequestWriteReviewManagerScript>.instance.StartCheckShowReviewWindow();

                if (this.tutorialProgressState == GameManager.TutorialProgressState.AllFinished)
                {
                    this.CheckShowReviewRequestWindow();
                }
                else
                {
                    SingletonMonoBehaviourScript<RequestWriteReviewManagerScript>.instance.EndCheckShowReviewWindow();
                }


                // Waits until the review manager has finished deciding whether to show its window.
                while (SingletonMonoBehaviourScript<RequestWriteReviewManagerScript>.instance.isReviewWindowShowCheckState)
                {
                    yield return 0;
                }

                // When the outcome is NotShow, the review state is reset and the room data is
                // requested again.
                if (SingletonMonoBehaviourScript<RequestWriteReviewManagerScript>.instance.windowClosePushButton == RequestWriteReviewManagerScript.WindowClosePushButton.NotShow)
                {
                    SingletonMonoBehaviourScript<RequestWriteReviewManagerScript>.instance.ResetWindowRequestWriteReviewState();

                    StartCoroutine(APIRequestMyRoomData());
                }

                // StartCoroutine runs APIRequestMyRoomData up to its first yield before returning,
                // so this flag is already false when the repeated request reaches SetMyRoomData,
                // and the review check does not run twice.
                this.isCheckShowReviewWindow = false;
            }

            SetSDCharaTouchBlockOff();

            // Reopens the memory selection window when the player came back from one of the memory
            // scenes after finishing the tutorial.
            if (this.tutorialProgressState == GameManager.TutorialProgressState.AllFinished && CheckPrevSceneMemoryScene())
            {
                OpenWindowMemorySelect();
            }

            // Marks the first full pass as done; later refreshes skip the automatic information
            // window and the memory window reopen.
            isInitMyRoomParam = true;
        }
    }

    /// <summary>
    /// 前回思い出シーンから起動したか確認し、シーンに戻れるか確認する
    /// </summary>
    /// <returns></returns>
    private bool CheckPrevSceneMemoryScene()
    {
        // Returns true only on the first pass with no unread information, and only when the
        // previous scene was one of the four memory scenes.
        string sceneName = SingletonMonoBehaviourScript<GameManager.SceneManagerScript>.instance.BeforeScene;

        if (this.isInitMyRoomParam == false && this.infomationNotCheckNum <= 0)
        {

            if (sceneName == GameManager.SceneManagerScript.SceneName.Scene_MemoryCG.ToString() ||
                sceneName == GameManager.SceneManagerScript.SceneName.Scene_MemoryScenario.ToString() ||
                sceneName == GameManager.SceneManagerScript.SceneName.Scene_MemorySound.ToString() ||
                sceneName == GameManager.SceneManagerScript.SceneName.Scene_MemoryTouchMode.ToString()
                )
            {
                
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Compares the unread count with the count stored at the last visit. Example: stored 2,
    /// info_num 3 on the first pass opens the window; info_num 2 or 0 calls ClosedWindow instead. A
    /// changed count on a later pass does neither. The current count is stored at the end in both
    /// cases.
    /// </summary>
    private void AutoOpenWindorInfomation()
    {
        if (this.infomationNotCheckNum > 0)
        {
            if (this.infomationNotCheckNum != SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.InitOpenInformationNum)
            {
                if (this.isInitMyRoomParam == false)
                {
                    isOpenWindow = true;
                    gameObject.SendMessage("OpenWindowInfomation");
                    this.SetSDCharaTouchBlockOn();
                }
            }
            else
            {
                this.ClosedWindow();
            }
        }
        else
        {
            this.ClosedWindow();
        }

        SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.InitOpenInformationNum = this.infomationNotCheckNum;
    }

    /// <summary>
    /// present_num arrives as a string and goes through int.Parse, which throws on non-numeric
    /// text. Example: 150 shows the plus icon and the counter reads 99; a negative number displays
    /// as 0.
    /// </summary>
    private void SetPresentInfo(JSONObject json)
    {
        JSONObject jsonPresentNum = json.GetField("present_num");

        if (jsonPresentNum != null)
        {
            int presentNum = int.Parse(jsonPresentNum.str);

            if (presentNum > MAX_PRESENT_STOCK_COUNT)
            {
                this.objIconPresentPlus.SetActive(true);
            }
            else
            {
                this.objIconPresentPlus.SetActive(false);
            }


            this.presentNumberCounter.ValueForInt = Mathf.Clamp(presentNum, 0, MAX_PRESENT_STOCK_COUNT);
        }
    }

    /// <summary>
    /// Only an info_num field present in the reply overwrites the stored count; the NEW icon then
    /// follows the stored count.
    /// </summary>
    private void SetUnconfirmedInfomation(JSONObject json)
    {
        JSONObject jsonInformationNum = json.GetField("info_num");

        if (jsonInformationNum != null)
        {
            infomationNotCheckNum = (int)jsonInformationNum.n;
        }
        
        if (infomationNotCheckNum > 0)
        {
            this.InfomationNewIcon.SetActive(true);
            
        }
        else
        {
            this.InfomationNewIcon.SetActive(false);
        }
    }

    /// <summary>
    /// シーンが作成された時に呼ばれます.
    /// </summary> 
    public override void OnInitialize () {
        // HTTP通信を行ってマイルームデータを更新する
        StartCoroutine( this.UpdateUserMyRoomDataFirst() );
    }

    /// <summary>
    /// The character manager's display flag is held false while the download runs and set true
    /// again before the characters are shown, then the room data request is started.
    /// </summary>
    private IEnumerator UpdateUserMyRoomDataFirst ()
    {
        this.myroomCharacterManager.StartDispFlag = false;
        yield return StartCoroutine(DownloadManagerScript.instance.StartUpdatePackDownLoad());
        this.myroomCharacterManager.StartDispFlag = true;
        this.myroomCharacterManager.DisplayCharacter();
        this.UpdateUserMyRoomData();
    }

    /// <summary>
    /// Before every scene change, an update-pack check runs; when a pack is pending the characters
    /// are hidden during the download and shown again before the change.
    /// </summary>
    public IEnumerator ChangeScene(string nextScene)
    {
        yield return StartCoroutine(DownloadManagerScript.instance.CheckUpdatePackCoroutine());

        if (DownloadManagerScript.instance.IsUpdatePackFlag)
        {
            this.myroomCharacterManager.StartDispFlag = false;
            this.myroomCharacterManager.HideCharacter();
            yield return StartCoroutine(DownloadManagerScript.instance.StartUpdatePackDownLoad());
            this.myroomCharacterManager.StartDispFlag = true;
            this.myroomCharacterManager.DisplayCharacter();
        }
        
        SingletonMonoBehaviourScript<GameManager.SceneManagerScript>.instance.ChangeNextScene(nextScene);
    }

    /// <summary>
    /// シーンが終了する際に呼ばれます.
    /// </summary>
    public override void OnFinalize () {
    }

    /// <summary>
    /// DetachChildren unparents any existing grid children so the grid holds only the banners added
    /// by SetSerialCode.
    /// </summary>
    private void SetBanner (JSONObject _json) {
        if (isSetBanner) {
            isSetBanner = false;
            this.objGridCampaignBanner.transform.DetachChildren();
            StartCoroutine(SetSerialCode(_json));
        }
    }

    /// <summary>
    /// Serial code banners are added first and campaign banners after them, so codes come first in
    /// the carousel order. Each texture is loaded and awaited before the next banner, because the
    /// loader is shared.
    /// </summary>
    private IEnumerator SetSerialCode (JSONObject _json) {
        string urlPath = null;

        this.objCampaignBanner.SetActive(true);

        canpaignBannerYajirushi.SetActive(true);

        JSONObject jsonCodeList = _json.GetField("code");

        this.jsonCampaignBanners = _json.GetField("campaign");

        // With both lists empty the banner area and its arrow are hidden, but the grid is still
        // repositioned and the child list taken at the end.
        if (jsonCodeList.Count <= 0 && this.jsonCampaignBanners.Count <= 0) {
            this.objCampaignBanner.SetActive(false);

            canpaignBannerYajirushi.SetActive(false);
        }

        if (jsonCodeList != null && jsonCodeList.Count > 0) {
            for(int i = 0; i < jsonCodeList.Count; ++i) {

                JSONObject jsonCodeinfo = jsonCodeList[i] as JSONObject;

                // NGUITools.AddChild instantiates the prefab as a child of the grid.
                GameObject tmpSerialCodeBanner = NGUITools.AddChild(this.objGridCampaignBanner, this.prefabSerialCodeBanner);

                // Adds press and release handlers that pause automatic scrolling while the banner
                // is held.
                this.SetEventListenerBanner(tmpSerialCodeBanner);

                SerialCodeInfoScript serialCodeInfo = tmpSerialCodeBanner.GetComponent<SerialCodeInfoScript>();

                serialCodeInfo.CodeId = (int)jsonCodeinfo.GetField("code_id").n;
                serialCodeInfo.CodeKey = jsonCodeinfo.GetField("code_key").str;
                serialCodeInfo.Url = jsonCodeinfo.GetField("url").str;

                UITexture uiTexBannerImg = tmpSerialCodeBanner.transform.FindChild("BannerImage").GetComponent<UITexture>();

                urlPath = string.Format(FORMAT_CAMPAGIN_BANNER_TEXTURE_PATH, serialCodeInfo.CodeKey);

                // Starts the download; the loader's IsAccess is polled each frame until it
                // finishes.
                resourceLoadForWWW.Load(urlPath);

                while (resourceLoadForWWW.IsAccess)
                {
                    yield return 0;
                }

                Texture2D tex2d = this.resourceLoadForWWW.GetTexture2D();

                // On a failed load the banner keeps the prefab's image; on success the widget is
                // resized to the texture's pixel size.
                if (tex2d != null)
                {
                    uiTexBannerImg.mainTexture = tex2d;
                    uiTexBannerImg.width = tex2d.width;
                    uiTexBannerImg.height = tex2d.height;
                }


                // The click listener is found by method name, passed as a constant.
                SingletonMonoBehaviourScript<GameManager.PageNoManagerScript>.instance.SetEventListener(tmpSerialCodeBanner, this, EVENT_LISTENER_ON_CLICK_SERIAL_CODE_BANNER);
            }
        }

        if (this.jsonCampaignBanners != null && this.jsonCampaignBanners.Count > 0) {
            for (int i = 0; i < jsonCampaignBanners.Count; ++i) {

                JSONObject jsonCampaignBannerInfo = jsonCampaignBanners[i] as JSONObject;

                GameObject tmpCampaignBanner = NGUITools.AddChild(this.objGridCampaignBanner, this.prefabCampaignBanner);

                this.SetEventListenerBanner(tmpCampaignBanner);

                CampaignBannerInfoScript campaignBannerInfo = tmpCampaignBanner.GetComponent<CampaignBannerInfoScript>();

                campaignBannerInfo.Id = (int)jsonCampaignBannerInfo.GetField("id").n;
                campaignBannerInfo.CampaignKey = jsonCampaignBannerInfo.GetField("campaign_key").str;
                // type comes as a string here and is parsed with int.Parse; OnClickCampaignBanner
                // later casts it to CampaignEventKind.
                campaignBannerInfo.CampaignType = int.Parse( jsonCampaignBannerInfo.GetField("type").str );

                UITexture uiTexBannerImg = tmpCampaignBanner.transform.FindChild("BannerImage").GetComponent<UITexture>();

                int openFlag = (int)jsonCampaignBannerInfo.GetField("open_flag").n;

                // Example: open_flag 0 gives PreOpen and the pre image path, 2 gives Close, and 5
                // falls to the default open image.
                EventOpenState eventOpenState = (EventOpenState)openFlag;

                switch (eventOpenState)
                {
                    case EventOpenState.PreOpen:
                        urlPath = string.Format(FORMAT_CAMPAGIN_BANNER_PRE_TEXTURE_PATH, campaignBannerInfo.CampaignKey); 
                        break;
                    case EventOpenState.Open:
                        urlPath = string.Format(FORMAT_CAMPAGIN_BANNER_OPEN_TEXTURE_PATH, campaignBannerInfo.CampaignKey);
                        break;
                    case EventOpenState.Close:
                        urlPath = string.Format(FORMAT_CAMPAGIN_BANNER_CLOSE_TEXTURE_PATH, campaignBannerInfo.CampaignKey);
                        break;
                    default:
                        urlPath = string.Format(FORMAT_CAMPAGIN_BANNER_OPEN_TEXTURE_PATH, campaignBannerInfo.CampaignKey);
                        break;
                }
                
                resourceLoadForWWW.Load(urlPath);

                while (resourceLoadForWWW.IsAccess)
                {
                    yield return 0;
                }

                Texture2D tex2d = this.resourceLoadForWWW.GetTexture2D();

                if (tex2d != null)
                {
                    uiTexBannerImg.mainTexture = tex2d;
                    uiTexBannerImg.width = tex2d.width;
                    uiTexBannerImg.height = tex2d.height;
                }


                SingletonMonoBehaviourScript<GameManager.PageNoManagerScript>.instance.SetEventListener(tmpCampaignBanner, this, EVENT_LISTENER_ON_CLICK_CAMPAIGN_BANNER);
            }

            
        }
       

        // Reposition lays out the new children and ResetPosition moves the scroll view back to its
        // start.
        this.objGridCampaignBanner.GetComponent<UIGrid>().Reposition();
        this.objScrollViewCampaignBanner.GetComponent<UIScrollView>().ResetPosition();

        // The carousel works on this snapshot of children; onCenter keeps indexNo in sync, and
        // resetting changeTimeBanner makes the first auto-scroll wait the full 4.3 seconds from
        // here.
        this.listTransRankingScore = this.objGridCampaignBanner.GetComponent<UIGrid>().GetChildList();
        this.uiCenterOnChildBanner.onCenter = this.OnCenterRankingBanner;
        this.changeTimeBanner = Time.time;
    }

    private IEnumerator SetCampaignBanner (JSONObject _json) {
        JSONObject jsonCampaignBanners = _json.GetField("campaign");

        if (jsonCampaignBanners.Count > 0) {
            this.objCampaignBanner.SetActive(true);

            canpaignBannerYajirushi.SetActive(true);
            
            this.objCampaignBanner.SetActive(true);

            for (int i = 0; i < jsonCampaignBanners.Count; ++i) {

                JSONObject jsonCampaignBannerInfo = jsonCampaignBanners[i] as JSONObject;

                GameObject tmpCampaignBanner = NGUITools.AddChild(this.objGridCampaignBanner, this.prefabCampaignBanner);

                CampaignBannerInfoScript campaignBannerInfo = tmpCampaignBanner.GetComponent<CampaignBannerInfoScript>();

                campaignBannerInfo.Id                   = (int)jsonCampaignBannerInfo.GetField("id").n;
                campaignBannerInfo.CampaignKey          = jsonCampaignBannerInfo.GetField("campaign_key").str;
                campaignBannerInfo.CampaignType         = (int)jsonCampaignBannerInfo.GetField("type").n;

                UITexture uiTexBannerImg = tmpCampaignBanner.transform.FindChild("BannerImage").GetComponent<UITexture>();

                this.resourceLoadForWWW = gameObject.GetComponent<ResourceLoadForWWWScript>();

                string urlPath = string.Format(FORMAT_CAMPAGIN_BANNER_TEXTURE_PATH, campaignBannerInfo.CampaignKey);

                this.resourceLoadForWWW.Load(urlPath);

                while (this.resourceLoadForWWW.IsAccess)
                {
                    yield return 0;
                }

                Texture2D tex2d = this.resourceLoadForWWW.GetTexture2D();

                if (tex2d != null)
                {
                    uiTexBannerImg.mainTexture = tex2d;
                    uiTexBannerImg.width = tex2d.width;
                    uiTexBannerImg.height = tex2d.height;
                }

                SingletonMonoBehaviourScript<GameManager.PageNoManagerScript>.instance.SetEventListener(tmpCampaignBanner, this, EVENT_LISTENER_ON_CLICK_CAMPAIGN_BANNER);
            }

            this.objGridCampaignBanner.GetComponent<UIGrid>().Reposition();
            this.objScrollViewCampaignBanner.GetComponent<UIScrollView>().ResetPosition();
        }
    }
    /// <summary>
    /// キャンペーンシナリオを最初から再生するかどうか
    /// チュートリアルはキャンセル
    /// </summary>
    private void CheckPlayCampaginScenario(JSONObject _json)
    {
        // Only after the tutorial is fully finished can a campaign scenario start from here.
        if (this.tutorialProgressState == GameManager.TutorialProgressState.AllFinished)
        {
            JSONObject jsonListKey = _json.GetField("campaign_list");

            if (jsonListKey != null)
            {
                // When the campaign list is created and no campaign is ready, the first list
                // entry's campaign key and opening scenario key become the current ones and both
                // play flags are set.
                if (SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.CreateCampaignKeyParametersList(jsonListKey) &&
                    SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.isReadyCampaign == false )
                {
                    SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.CommonCampaignParameters.CampaignKey = SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.CampaignKeyParametersList[0].CampaignKey;
                    SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.CampaignScenarioKey = SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.CampaignKeyParametersList[0].ScenarioKeyForOP;
                    SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.IsPlayCampaignScenario = true;
                    SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.IsCampaignScenarioOP = true;
                }

                // Checked even if the block above did not run, so an opening flag already set in
                // the shared parameters also sends the player to the scenario scene.
                if( SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.IsCampaignScenarioOP )
                {
                    SingletonMonoBehaviourScript<GameManager.SceneManagerScript>.instance.ChangeNextScene(GameManager.SceneManagerScript.SceneName.Scene_ScenarioMode.ToString());
                }
            }
        }
    }

    public void OnClickSerialCodeBanner( GameObject objBanner )
    {
        Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0], 1);

        // The banner's SerialCodeInfoScript is passed as the SendMessage argument to the serial
        // code window.
        gameObject.SendMessage("OpenWindowSerialCode", objBanner.GetComponent<SerialCodeInfoScript>());
    }

    public void OnClickCampaignBanner( GameObject objBanner )
    {
        CampaignBannerInfoScript campaignBannerInfo = objBanner.GetComponent<CampaignBannerInfoScript>();

        // Campaign type and key are stored in the shared parameters because the event top scene
        // reads them after the change.
        SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.CommonCampaignParameters.CampaignEventType  = (CampaignEventKind)campaignBannerInfo.CampaignType;
        SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.CommonCampaignParameters.CampaignKey       = campaignBannerInfo.CampaignKey;

        FadeScrollSideMenu();

        Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0], 1);

        StartCoroutine(ChangeScene(GameManager.SceneManagerScript.SceneName.Scene_EventTop.ToString()));
    }

    private void SetPlayerData (JSONObject _json) {
        JSONObject jsonPlayerstatus = _json.GetField("playerstatus_data");
        // hp and max_hp arrive as strings, are parsed as floats and truncated to int for display
        // and storage; next_uptime is a number of seconds.
        float hp = float.Parse(jsonPlayerstatus.GetField("hp").str);
        float maxHp = float.Parse(jsonPlayerstatus.GetField("max_hp").str);
        int nextUpTime = (int)jsonPlayerstatus.GetField("next_uptime").n;

        if (nextUpTime > 0)
        {   // 残り秒数がある場合はタイマー処理
            RecoveryTimerManager.instance.SetTimerObject(this.uiMaster, TIMER_POS, 2, nextUpTime);
        }
        else if ( (nextUpTime <= 0) && hp < GameParameterManegerScript.instance.PlayerParameters.ActionPointMax)
        {   // 残り秒数が無く体力が最大値未満の場合は値を10分にする
            RecoveryTimerManager.instance.SetTimerObject(this.uiMaster, TIMER_POS, 2, 600);
        }

        numberStaminaCounterCurrent.ValueForInt = (int)(hp);
        numberStaminaCounterMax.ValueForInt = (int)(maxHp);

        // Stores the values as ActionPoint and ActionPointMax, which StaminaRecovery and
        // CheckShowReviewRequestWindow later read.
        GameParameterManegerScript.instance.PlayerParameters.ActionPoint = (int)(hp);
        GameParameterManegerScript.instance.PlayerParameters.ActionPointMax = (int)(maxHp);

        RecoveryTimerManager.instance.SetTimerObject(this.uiMaster, TIMER_POS, 2, nextUpTime );
    }

    private void SetTutorialData (JSONObject _json) {
        jsonPlayerData = _json.GetField("player_data");
        // The tutorial string is parsed with int.Parse and cast to TutorialProgressState;
        // jsonPlayerData is kept so CheckTutorialState can read it again.
        tutorialProgressState = (GameManager.TutorialProgressState)(int.Parse(jsonPlayerData.GetField("tutorial").str));
    }

    private IEnumerator SetAchievementData (JSONObject _json) {
        JSONObject jsonAchievementData = _json.GetField("achievement_data");

        if (jsonAchievementData != null)
        {
            StartCoroutine(CreateAchievementList(jsonAchievementData));
        }


        while (SingletonMonoBehaviourScript<GameManager.SystemWindowManagerScript>.instance.IsOpenWindowGetScenarioClearReward())
        {
            yield return 0;
        }

        this.AutoOpenWindorInfomation();
    }

    /// <summary>
    /// Wraps the reward window coroutine; SetMyRoomData does not yield on it but polls
    /// IsOpenWindowGetScenarioClearReward instead.
    /// </summary>
    private IEnumerator CreateAchievementList (JSONObject _json) {

        yield return StartCoroutine(SingletonMonoBehaviourScript<GameManager.SystemWindowManagerScript>.instance.CoOpenWindowGetScenarioClearReward(_json));
    }

    /// <summary>
    /// マイルームAPIにリクエストを送りマイルームデータを取得する
    /// </summary>
    private IEnumerator APIRequestMyRoomData()
    {
        string url = "myroom/start_myroom.php";
        Hashtable param = new Hashtable();

        // Each get_ parameter is sent as "1"; CheckRequestApiMyRoomParam then adds
        // not_totalday_flag and saves the request time.
        param.Add("get_player", "1");
        param.Add("get_playerstatus", "1");
        param.Add("get_campaign", "1");
        param.Add("get_rungame", "1");
        param.Add("get_playdata", "1");
        this.CheckRequestApiMyRoomParam(param);

        // The HTTP manager runs the request; AccessCheck returns true once it is done, so the loop
        // yields until then.
        HttpAccessApiManagerScript.instance.HttpAccessStart(url, param);
        // Httpアクセスマネージャにアクセス処理を委託　アクセス終了か判定
        while (!HttpAccessApiManagerScript.instance.AccessCheck())
        {
            yield return 0;
        }

        // 返却されたJSONデータを解凍
        JSONObject json = HttpAccessApiManagerScript.instance.GetDataToJson();

        bool isError = true;

        // A reply counts as usable only when it parsed and contains API_STATE; otherwise the
        // screen just fades in.
        if ((json != null) && json.GetField("API_STATE") != null)
        {
            isError = false;
        }

        if (!isError)
        {
            // Yields on SetMyRoomData, so this coroutine finishes only after the whole modal
            // sequence has run.
            yield return StartCoroutine(SetMyRoomData(json));
        }
        else
        {
            SingletonMonoBehaviourScript<GameManager.ScreenFadeManagerScript>.instance.FadeIn();
        }
    }

    /// <summary>
    /// マイルーム画面初期化API送信用のパラメータを確認します。
    /// </summary>
    /// <param name="param">Parameter.</param>
    private void CheckRequestApiMyRoomParam( Hashtable param )
    {
        // Example: last request at 09:00 and now 15:00 on the same day of the month gives 6 hours,
        // below 8, so OFF ("1") is sent; any change of day of month sends ON ("0"). TimeSpan.Hours
        // is the hours component of the span, 0 to 23.
        DateTime saveDate = DateTime.Now;

        if ( PlayerPrefs.HasKey( KEY_LAST_LOGIN_DATE ) )
        {
            string binaryDate = PlayerPrefs.GetString( KEY_LAST_LOGIN_DATE );

            // The saved string has to be a decimal long; Convert.ToInt64 throws on anything else.
            DateTime loginDate = DateTime.FromBinary( Convert.ToInt64( binaryDate ) );

            TimeSpan timeSpanTmp = saveDate - loginDate;

            if (saveDate.Day != loginDate.Day) {
                getAchievementListFlag = GET_ACHIEVEMENT_LIST_FLAG_ON;
            }
            else if (timeSpanTmp.Hours < ACHIEVEMENT_REWARD_BORDER_HOURS_COUNT)
            {
                getAchievementListFlag = GET_ACHIEVEMENT_LIST_FLAG_OFF;
            }
            else
            {
                getAchievementListFlag = GET_ACHIEVEMENT_LIST_FLAG_ON;
            }
        }
        else
        {
            getAchievementListFlag = GET_ACHIEVEMENT_LIST_FLAG_ON;
        }

        // After a pause the ON flag is forced, whatever the time difference, and the resume flag
        // is consumed.
        if( this.isResume )
        {
            this.getAchievementListFlag = GET_ACHIEVEMENT_LIST_FLAG_ON;
            this.isResume = false;
        }

        param.Add("not_totalday_flag", this.getAchievementListFlag);

        // The current time is saved on every request, so the next comparison measures from this
        // request.
        PlayerPrefs.SetString( KEY_LAST_LOGIN_DATE, saveDate.ToBinary().ToString() );
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Ping-pong carousel: with three banners the index moves 0, 1, 2, 1, 0, 1 and so on. A step
    /// that would leave 0..Count-1 first reverses indexUpPt. isScrollBanner is cleared before
    /// CenterOn so the step fires once, until OnCenterRankingBanner re-enables it.
    /// </summary>
    private void ScrollCampaginBanner()
    {
        if (this.isScrollBanner)
        {
            if (this.listTransRankingScore != null)
            {
                if (this.listTransRankingScore.Count > SCROLL_BANNER_COUNT_BORDER)
                {
                    float t = Time.time;

                    if ((t - this.changeTimeBanner) > SCROLL_BANNER_WAIT_TIME)
                    {
                        this.isScrollBanner = false;

                        int preIndexNo = this.indexNo + this.indexUpPt;

                        if (preIndexNo >= this.listTransRankingScore.Count)
                        {
                            // RANKING_OUT_SIDE_RANGE has the value -1 and serves here as the
                            // backward step.
                            this.indexUpPt = RANKING_OUT_SIDE_RANGE; //-1
                        }
                        else if (preIndexNo < 0)
                        {
                            this.indexUpPt = INDEX_UP_PT_INCREMENT; //1
                        }

                        this.indexNo += this.indexUpPt;
                        // The clamp keeps the index inside the list even if it was left out of
                        // range.
                        this.indexNo = Mathf.Clamp(this.indexNo, 0, this.listTransRankingScore.Count - 1);
                        this.uiCenterOnChildBanner.CenterOn(this.listTransRankingScore[this.indexNo]);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Both arrow handlers stop at the ends instead of wrapping: at index 0 a left tap still
    /// recenters the first banner.
    /// </summary>
    public void OnClickBannerCursorLeft()
    {
        if (this.isButtonPushBannerScroll)
        {
            Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0], 1);

            this.isScrollBanner = false;
            this.isButtonPushBannerScroll = false;
            // Auto-scroll and further arrow taps stay off until the centering finishes and
            // OnCenterRankingBanner turns them back on.
            this.indexNo = Mathf.Clamp(this.indexNo = this.indexNo - INDEX_UP_PT_INCREMENT, 0, this.listTransRankingScore.Count - 1);
            this.uiCenterOnChildBanner.CenterOn(this.listTransRankingScore[this.indexNo]);
        }
    }

    public void OnClickBannerCursorRight()
    {
        if (this.isButtonPushBannerScroll)
        {
            Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0], 1);

            this.isScrollBanner = false;
            this.isButtonPushBannerScroll = false;
            this.indexNo = Mathf.Clamp(this.indexNo = this.indexNo + INDEX_UP_PT_INCREMENT, 0, this.listTransRankingScore.Count - 1);
            this.uiCenterOnChildBanner.CenterOn(this.listTransRankingScore[this.indexNo]);
        }
    }

    /// <summary>
    /// Called when UICenterOnChild finishes centering, whether from auto-scroll, an arrow or a
    /// drag; indexNo follows the centered banner and the wait timer restarts.
    /// </summary>
    private void OnCenterRankingBanner(GameObject obj)
    {
        if (obj != null)
        {
            // A banner not found in the snapshot leaves indexNo unchanged.
            for (int i = 0; i < this.listTransRankingScore.Count; i++)
            {
                if (obj.transform.Equals(this.listTransRankingScore[i]))
                {
                    this.indexNo = i;
                    break;
                }
            }

            this.changeTimeBanner = Time.time;
            this.isScrollBanner = true;
            this.isButtonPushBannerScroll = true;
        }
    }

    /// <summary>
    /// Sets isTutorialCheck so SetMyRoomData waits, hides the cursor and reparses the tutorial
    /// state. FirstContinueLogin sends a server update first; FirstMyRoom locks the screen; the
    /// listed later states jump to the location move scene; all other states clear the flag at
    /// once.
    /// </summary>
    private void CheckTutorialState () {
        this.isTutorialCheck = true;
        this.objTutorialCursor.SetActive(false);
        this.isOpenTutorialWindowStatt = false;

        if (jsonPlayerData != null) {

            tutorialProgressState = (GameManager.TutorialProgressState)(int.Parse(jsonPlayerData.GetField("tutorial").str));
            switch (tutorialProgressState)
            {
                case GameManager.TutorialProgressState.FirstContinueLogin:
                    StartCoroutine(this.APISetTutorialProgressStateFristMyRoom());
                    break;
                case GameManager.TutorialProgressState.FirstMyRoom:
                    this.TutorialFirstMyRoom();
                    break;
                case GameManager.TutorialProgressState.FirstLocationMove:
                case GameManager.TutorialProgressState.FirstLocationMoveUseAmulet:
                case GameManager.TutorialProgressState.TouchModeStart:
                case GameManager.TutorialProgressState.TouchModeEnd:
                case GameManager.TutorialProgressState.FirstPlayScenario:
                case GameManager.TutorialProgressState.FirstPlayScenarioEnd:
                case GameManager.TutorialProgressState.FirstCheerleadingClub:
                    this.TutorialFirstLocationMove();
                    break;
                default:
                    this.isTutorialCheck = false;
                    break;
            }
        }
    }

    /// <summary>
    /// 最初のマイルーム状態に、チュートリアルを更新します
    /// </summary>
    private void TutorialFirstMyRoom () {
        // Puts the screen into tutorial lock mode with every button but location disabled, shows
        // the cursor, arms the tutorial start window and releases the SetMyRoomData wait.
        tutorialProgressState = GameManager.TutorialProgressState.FirstMyRoom;

        LockButtonTutorial();

        this.myroomModeID = MyroomModeID.TutorialButtonLockMode;

        this.objTutorialCursor.SetActive(true);
        this.isTutorialCheck = false;
        this.isOpenTutorialWindowStatt = true;
        this.buttonAllBlog.GetComponent<UIButton>().isEnabled = false;
        this.buttonPfofile.GetComponent<UIButton>().isEnabled = false;
    }

    /// <summary>
    /// 最初のロケーション移動状態に、チュートリアルを更新します
    /// </summary>
    private void TutorialFirstLocationMove () {
        // Changes scene without clearing isTutorialCheck, so SetMyRoomData does not move past its
        // tutorial wait.
        SceneManagerScript.instance.ChangeNextScene(GameManager.SceneManagerScript.SceneName.Scene_LocationMove.ToString());
    }

    /// <summary>
    /// 最初のミニゲームプレイ状態に、チュートリアルを更新します。
    /// </summary>
    private void TutorialFirstPlayScenario()
    {
        SceneManagerScript.instance.ChangeNextScene(GameManager.SceneManagerScript.SceneName.Scene_LocationMove.ToString());
    }    

    /// <summary>
    /// 最初のシナリオ終了状態に、チュートリアルを更新します
    /// </summary>
    private void TutorialFirstPlayScenarioEnd()
    {
        SceneManagerScript.instance.ChangeNextScene(GameManager.SceneManagerScript.SceneName.Scene_LocationMove.ToString());
    }

    /// <summary>
    /// 一時停止状態で判定します
    /// </summary>
    /// <param name="pauseStatus">If set to <c>true</c> pause status.</param>
    private void OnApplicationPause(bool pauseStatus)
    {
        if( pauseStatus )
        {
            this.isResume = true;
        }
        else
        {
            // On resume the room data is requested only when no HTTP access is in progress.
            // StartCoroutine reaches CheckRequestApiMyRoomParam before returning, so isResume is
            // still true there and forces the ON flag.
            if( HttpAccessApiManagerScript.instance.AccessCheck() )
            {
                StartCoroutine(this.APIRequestMyRoomData());
            }
            // Clears the flag also when no request was started on resume.
            this.isResume = false;
        }
    }

    public void ClosedWindow()
    {
        // Only in tutorial lock mode is the location button animation turned back on when a window
        // closes.
        if (this.myroomModeID == MyroomModeID.TutorialButtonLockMode)
        {
            this.buttons[(int)ButtonTypeID.LocationButton].GetComponent<Animator>().enabled = true;
        }
    }

    /// <summary>
    /// チュートリアルでボタンのロックをかける
    /// </summary>
    private void LockButtonTutorial()
    {
        // Every button except the location button loses its collider and gets gray Normal and
        // Normal/Sprite tints; null array entries are skipped.
        for (int i = 0; i < this.buttons.Length; ++i)
        {
            if (i == (int)ButtonTypeID.LocationButton)
            {
                continue;
            }


            if (this.buttons[i] != null)
            {
                this.buttons[i].GetComponent<BoxCollider>().enabled = false;
                this.buttons[i].transform.FindChild("Normal").GetComponent<UISprite>().color = Color.gray;
                this.buttons[i].transform.FindChild("Normal").FindChild("Sprite").GetComponent<UISprite>().color = Color.gray;
            }
        }
    }

    private IEnumerator APIRequestTutorialReset()
    {
        string url = "general/set_tutorial.php";
        Hashtable param = new Hashtable();

        param.Add("tutorial", ((int)GameManager.TutorialProgressState.FirstMyRoom).ToString());

        HttpAccessApiManagerScript.instance.HttpAccessStart(url, param);
        // Httpアクセスマネージャにアクセス処理を委託　アクセス終了か判定
        while (!HttpAccessApiManagerScript.instance.AccessCheck())
        {
            yield return 0;
        }

        // 返却されたJSONデータを解凍
        JSONObject json = HttpAccessApiManagerScript.instance.GetDataToJson();

        bool isError = true;

        if ((json != null) && json.GetField("API_STATE") != null)
        {
            isError = false;
        }

        if (!isError)
        {
            this.CheckResultTutorialResset(json);
        }

        this.isTutorialCheck = false;
    }

    private void CheckResultTutorialResset(JSONObject json)
    {
        if (json.GetField("API_STATE").str == GameManager.ErrorCode.OK.ToString())
        {
            StartCoroutine(this.APIRequestMyRoomData());
        }
    }

    private void SetEventListenerBanner(GameObject objBanner)
    {
        // Adds a UIEventTrigger at runtime with one onPress and one onRelease delegate, each
        // calling a method of this script by name.
        UIEventTrigger uiEventTrigger = objBanner.AddComponent<UIEventTrigger>();
        uiEventTrigger.onPress = new List<EventDelegate>();
        EventDelegate uiEventDelegate = new EventDelegate();
        uiEventDelegate.target = this;
        uiEventDelegate.methodName = "OnPressBanner";
        uiEventTrigger.onPress.Add(uiEventDelegate);
        // The delegate's first parameter is set to this scene object, not to the pressed banner.
        uiEventDelegate.parameters[0].obj = gameObject;
        uiEventTrigger.onRelease = new List<EventDelegate>();
        uiEventDelegate = new EventDelegate();
        uiEventDelegate.target = this;
        uiEventDelegate.methodName = "OnReleaseBanner";
        uiEventTrigger.onRelease.Add(uiEventDelegate);
        uiEventDelegate.parameters[0].obj = gameObject;
    }

    public void OnPressBanner(GameObject objBanner)
    {
        // Holding a banner stops automatic scrolling so it does not move under the finger.
        this.isScrollBanner = false;
    }

    public void OnReleaseBanner(GameObject objBanner)
    {
        // Release re-enables scrolling without resetting changeTimeBanner, so if 4.3 seconds have
        // passed the next step can start on the following frame.
        this.isScrollBanner = true;
    }

    private void OpenWindowTutorialStart()
    {
        // The flag is set only by TutorialFirstMyRoom, so this window appears only in the
        // first-room tutorial.
        if (this.isOpenTutorialWindowStatt)
        {
            this.objWindowTutorialStart.SetActive(true);
            Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[11], 1);
        }
    }

    public void OnClickButtonWindowTutorialStartOk()
    {
        this.objWindowTutorialStart.SetActive(false);
        Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[12], 1);
    }

    private IEnumerator APISetTutorialProgressStateFristMyRoom()
    {
        Hashtable param = new Hashtable();

        // Requests the FirstMyRoom tutorial state through the CheckLogin access type.
        param.Add("set_tutorial", ((int)GameManager.TutorialProgressState.FirstMyRoom).ToString() );

        SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.HttpAccessStart(GameManager.HTTPAccessType.CheckLogin, param);
        // Httpアクセスマネージャにアクセス処理を委託　アクセス終了か判定
        while (!SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.AccessCheck())
        {
            yield return 0;
        }

        // 返却されたJSONデータを解凍
        JSONObject json = SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.GetDataToJson();

        bool isError = true;

        if ((json != null) && json.GetField("API_STATE") != null)
        {
            isError = false;
        }

        // On an OK reply the screen enters tutorial lock mode; in every outcome isTutorialCheck is
        // cleared below so SetMyRoomData can continue.
        if (!isError)
        {
            this.CheckResultTutorialStateFirstMyrRoom(json);
        }

        this.isTutorialCheck = false;
    }

    private void CheckResultTutorialStateFirstMyrRoom(JSONObject json)
    {
        if (json.GetField("API_STATE").str == GameManager.ErrorCode.OK.ToString())
        {
            this.TutorialFirstMyRoom();
        }
    }

    private void CheckShowReviewRequestWindow()
    {
        // Only with no stamina left is the review request considered. Random.Range with int
        // arguments excludes its upper bound, so rand is 0 to 4 and the check runs in one case out
        // of five.
        if( GameParameterManegerScript.instance.PlayerParameters.ActionPoint <= SHOW_REVIEW_WINDOW_ACTION_POINT)
        {
            int rand = UnityEngine.Random.Range(0, 5);

            if ( rand == 0 )
            {
                SingletonMonoBehaviourScript<RequestWriteReviewManagerScript>.instance.CheckRequestReviewWriteState();
            }
            else
            {
                // Every path that skips the check ends the manager's checking state, so the wait
                // loop in SetMyRoomData can finish.
                SingletonMonoBehaviourScript<RequestWriteReviewManagerScript>.instance.EndCheckShowReviewWindow();
            }
        }
        else
        {
            SingletonMonoBehaviourScript<RequestWriteReviewManagerScript>.instance.EndCheckShowReviewWindow();
        }


    }

    /// <summary>
    /// 思い出選択ウィンドウを開きます
    /// </summary>
    private void OpenWindowMemorySelect()
    {
        this.recollectionWindow.SetActive(true);
        Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0], 1);
     }

    /// <summary>
    /// 各SDキャラのPTをフィールドに格納する処理です
    /// </summary>
    /// <param name="_json"></param>
    private void SetCharacterFukubikiPt(JSONObject _json)
    {
        // Without rungame_state the array keeps its previous values, all 0 before the first reply.
        // Each index 0 to 4 is cast to CharacterName and read from that character's point field.
        JSONObject jsonSdChara = _json.GetField("rungame_state");
        if (jsonSdChara != null)
        {

            int pt = 0;
            for (int i = 0; i < 5; i++)
            {
                pt = 0;
                switch ((CheerleadingClubInfoScript.CharacterName)i) {
                case CheerleadingClubInfoScript.CharacterName.遙香:
                    pt = (int)jsonSdChara.GetField ("hal_run_point").n;
                        break;
                case CheerleadingClubInfoScript.CharacterName.美夢:
                    pt = (int)jsonSdChara.GetField ("miy_run_point").n;
                        break;
                case CheerleadingClubInfoScript.CharacterName.咲美:
                    pt = (int)jsonSdChara.GetField ("sak_run_point").n;
                        break;
                case CheerleadingClubInfoScript.CharacterName.響:
                    pt = (int)jsonSdChara.GetField ("hib_run_point").n;
                        break;
                case CheerleadingClubInfoScript.CharacterName.恭子:
                    pt = (int)jsonSdChara.GetField ("kyo_run_point").n;
                        break;
                }
                this.fukubikiPt[i] = pt;
            }
        }
    }

    /// <summary>
    /// SDキャラごとのミニゲームのフラグを格納する処理です
    /// </summary>
    /// <param name="_json"></param>
    private void SetCharacterMinigameFlag(JSONObject _json)
    {
        // Index i follows the order of defineManagerScript.CharacterKey and goes into
        // minigameFlag, which has five entries.
        JSONObject jsonSdChara = _json.GetField("play_data");

        for (int i = 0; i < defineManagerScript.CharacterKey.Length; i++)
        {
            JSONObject jsonField = jsonSdChara.GetField(defineManagerScript.CharacterKey[i]);
            // clear_flag and impression_level arrive as strings and are parsed with int.Parse.
            int flagCleared = int.Parse(jsonField.GetField("clear_flag").str);

            //クリアフラグが立っているかどうかチェック
            if (flagCleared == CLEAR_FLAG)
            {
                this.minigameFlag[i] = true;
            }
            //クリアフラグが立っていない時は、インプレッションレベルをチェック
            else
            {
                // Without the clear flag, an impression level of 3 or more also sets the flag.
                // Example: clear 0 with level 2 gives false, and level 3 gives true.
                int impressionlevel = int.Parse(jsonField.GetField("impression_level").str);

                if (impressionlevel >= 3)
                {
                    this.minigameFlag[i] = true;
                }
                else
                {
                    this.minigameFlag[i] = false;
                }
            }
        }
    }

    /// <summary>
    /// SDキャラのPTを取ってくる処理です
    /// </summary>
    /// <param name="charaName"></param>
    public int GetCharacterFukubikiPt(CheerleadingClubInfoScript.CharacterName charaName)
    {
        // Returns the stored point value only when the character's minigame flag is true,
        // otherwise -1. Example: flag false with 40 points stored still returns -1.
        int index = (int)charaName;
        if (this.minigameFlag[index])
        {
            return this.fukubikiPt[((int)charaName)];
        }else{
            return -1;
        }
    }

    /// <summary>
    /// SDキャラクターのタッチのブロックをオンにする処理です
    /// </summary>
    public void SetSDCharaTouchBlockOn() {
        // While touchBlock is true, the character manager does not react to touches; window
        // openers set it and window closers clear it.
        this.myroomCharacterManager.touchBlock = true;
    }

    /// <summary>
    /// SDキャラクターのタッチのブロックをオフにする処理です
    /// </summary>
    public void SetSDCharaTouchBlockOff() {
        this.myroomCharacterManager.touchBlock = false;
    }
}
