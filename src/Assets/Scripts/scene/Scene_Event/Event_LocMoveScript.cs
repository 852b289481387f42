/*
 * Runs the campaign location-selection screen. On start, a coroutine loads the encounter table,
 * background images and item images in a fixed order, while a parallel request fetches the
 * player's status, items, amulet boost and tutorial state; Update then fades the UI in and marks
 * the locations that have encounters. Tapping a location either opens a character window built
 * from that location's scenarios or, for an empty location, asks to spend stamina before touch
 * mode; both paths end in ColNextScene, which posts the move to the server and changes scene.
 * Shared flags (bLoadEnd, bMainApiEndFlag, IsMoveItemTexLoadEnd, iSAllSetup, StaminEffectFlag)
 * decide when Update and taps may proceed. The server's tutorial value chooses which tutorial
 * windows appear, and stamina is shown, spent and refilled one point per timer tick.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using GameManager;
using BaseClass;
using Utage;

/// <summary>
/// Expects Scene_LocationEncounterTable, BackgroundTextureManager, Scene_LocationWindow,
/// Scene_LocationWindowItem and Scene_LocationSDChara on the same GameObject, because Start and
/// SetUpDispLoctionButton fetch them with GetComponent and use them without null checks.
/// </summary>
public class Event_LocMoveScript : Scene_BaseScript<Event_LocMoveScript> {
  /// <summary>
  /// Cleared when a server request starts and set again when it finishes, by both
  /// APIReflectionUserInfo and ColNextScene; Update needs it true before revealing the UI, and
  /// clears it once it has done so.
  /// </summary>
  public bool bLoadEnd;
  /// <summary>
  /// True while a server request is in flight; OnApplicationPause uses it to avoid starting a
  /// second refresh on resume.
  /// </summary>
  private bool bNowAccess;

  /// <summary>
  /// Chooses the target scene in NextSceneCheck and the "type" value sent by ColNextScene; NON
  /// makes NextSceneCheck change nothing.
  /// </summary>
  public enum NEXT_MODE {
    SCENARIO,
    TOUCH,
    NON
  }

  /// <summary>
  /// Stamina points needed to enter touch mode from an empty location; compared with ActionPoint
  /// before any confirmation window opens.
  /// </summary>
  private int iConsumptionStamina = 2;
  /// <summary>
  /// Upper bound for the character level derived from campaign points in SetUpCpLevel; for example
  /// 3500 points would give level 35, which is cut to 30.
  /// </summary>
  private int CAMPAGIN_LEVEL_MAX = 30;
  /// <summary>
  /// A scenario level at or above this value is treated as 0 when building scenario keys, so level
  /// 10 maps to the same key as level 0.
  /// </summary>
  private int CAMPAGIN_SSCENARIO_MAX = 10;

  private Scene_LocationEncounterTable enc_tbl;
  private Scene_LocationWindow window_Manager;
  private Scene_LocationWindowItem windowItem_Manager;
  private BackgroundTextureManager back_tex;

  [SerializeField]
  private GameObject ObjLifeMax;
  [SerializeField]
  private GameObject ObjLifePoit;
  [SerializeField]
  private GameObject[] LocButtons;
  [SerializeField]
  private string[] slockflag;

  [SerializeField]
  private string STR_SELECT_LOCATION_TITLE = "場所選択の確認";
  [SerializeField]
  private string STR_SELECT_LOCATION_MASSAGE;

  [SerializeField]
  private string STR_STAMINA_NOT_TITLE;

  /// <summary>
  /// Passed to the encounter table component as its resourcePath before its download starts in
  /// Start.
  /// </summary>
  private readonly string ENCOUNTER_TABLE_CP_NAME = "/Resources/data/IzumiEncounterTableCp.json";
  /// <summary>
  /// Display names indexed by (int)LocationType in the confirmation windows, so their order must
  /// match the LocationType values the location buttons send.
  /// </summary>
  private string[] STR_LOCATION_LIST
      = new string[] { "教室", "廊下", "校庭", "屋上", "階段", "中庭", "図書室", "音楽室", "体育館", "保健室", "学校外" };

  /// <summary>
  /// Item image loaded after the main API call; APIReflectionUserInfo replaces it with the server's
  /// campaign_item_key when that field is present and restores this default when it is not.
  /// </summary>
  private string cp_item_key = "itm_a100";

  // 移動アイテム
  string sMoveItemChara;
  /// <summary>
  /// Amulet boost tier from the server: -1 means no amulet, 0 means a boost of 50 or less, 1 means
  /// a larger boost; it selects the column of AmuletTexterName and which sprites CreateMoveItemIcon
  /// shows.
  /// </summary>
  int iMoveItemValue;
  /// <summary>
  /// Image name chosen from AmuletTexterName; CreateMoveItemIcon builds its load path from it.
  /// </summary>
  string iMoveItemName;
  /// <summary>
  /// Gate for Update's reveal step; it is true once the amulet icon has loaded or once the server
  /// reports no active amulet.
  /// </summary>
  bool bMoveItemTexLoadEnd;

  // 親
  [SerializeField]
  private GameObject uiMaster;

  // アイテムテクスチャ
  [SerializeField]
  private UITexture ItemTexture;
  [SerializeField]
  private GameObject ShiningSprite;
  [SerializeField]
  private GameObject UPSprite;
  [SerializeField]
  private GameObject BigUPSprite;
  [SerializeField]
  private GameObject BgUiSprite;

  // アイコン
  [SerializeField]
  private List<GameObject> listCharaIcon;

  [SerializeField]
  private GameObject objSideMenuLeft;
  [SerializeField]
  private GameObject objSideMenuRight;
  [SerializeField]
  private GameObject objTouchBlockSideMenuLeft;
  [SerializeField]
  private GameObject objTouchBlockSideMenuRight;

  [SerializeField]
  private GameObject objWindowTutorialAmuletSelect;
  [SerializeField]
  private GameObject objWindowTutorialCheckUseAmulet;
  [SerializeField]
  private GameObject objWindowTutorialMoveToTapLocation;
  [SerializeField]
  private GameObject objWindowTutorialPlaySenario;
  [SerializeField]
  private GameObject objWindowTutorialMoveToClub;
  [SerializeField]
  private UILabel uiLabelWindowTutorialCheckUseAmulet;
  [SerializeField]
  private UITexture uiTextureTutorialAmuletItem;
  [SerializeField]
  private List<UITexture> listUiTextureAmuletItemSelect;

  [SerializeField]
  private GameObject objPlayScenarioCursor;

  /// <summary>
  /// Indexed by (int)CharacterType to fill FORMAT_TUTORIAL_CHECK_USE_AMULET, so the order must
  /// follow CharacterType.
  /// </summary>
  private readonly string[] arrayAmuletMessage = new string[]
  {
    "遙香",
    "美夢",
    "咲美",
    "響",
    "恭子"
  };

  /// <summary>
  /// Set at the end of Start; Update does nothing until then.
  /// </summary>
  private bool isStart;
  /// <summary>
  /// True once the UI has been revealed and the location buttons set up; SelectLocation ignores
  /// taps until then.
  /// </summary>
  private bool iSAllSetup;
  /// <summary>
  /// First stage of Update's two-step setup; it is set once the encounter table and backgrounds are
  /// ready, and the reveal step only runs after that.
  /// </summary>
  private bool setup2;

  /// <summary>
  /// Character picked in ClickWorkCharaSelect; the two scenario-start handlers pass it to
  /// ColNextScene.
  /// </summary>
  private CharacterType mSelectCharaType;

  private TweenPosition tweenPosSideMenuLeft;
  private TweenPosition tweenPosSideMenuRight;

  /// <summary>
  /// Set by StartStaminaConsumption once points are deducted; afterwards SelectLocation ignores
  /// further taps, and nothing in this class clears it.
  /// </summary>
  private bool StaminEffectFlag;

  /// <summary>
  /// StaminaNow and StaminaEnd hold the values before and after the last deduction in
  /// StartStaminaConsumption.
  /// </summary>
  private int StaminaNow;
  private int StaminaEnd;

  /// <summary>
  /// Local position passed to every RecoveryTimerManager.SetTimerObject call, under uiMaster.
  /// </summary>
  private Vector3 timerPos = new Vector3(510.0f, 236.0f, 0);

  /// <summary>
  /// player_data section from the last successful user info response; CheckTutorialState reads its
  /// "tutorial" field.
  /// </summary>
  private JSONObject jsonPlayerData;

  // AMULET
  private const string FORMAT_ITEM_AMULET_TEXTURE_PATH = "/Resources/texture/{0}.png";
  /// <summary>
  /// Rows are the five amulet characters and columns are the boost tiers (0 for a boost of 50 or
  /// less, 1 for a higher one); APIReflectionUserInfo indexes it with the parsed character id minus
  /// 2 and iMoveItemValue.
  /// </summary>
  private string[,] AmuletTexterName = new string[,] { { "itm_b001", "itm_b006" }, { "itm_b002", "itm_b007" }, { "itm_b003", "itm_b008" },
                                                         { "itm_b004", "itm_b009" }, { "itm_b005", "itm_b010" } };
  /// <summary>
  /// Maps CharacterType to the server character key; it is filled once in Start and read when the
  /// tutorial amulet choice is sent.
  /// </summary>
  private System.Collections.Hashtable hashTableCharacterKey = new Hashtable();
  /// <summary>
  /// Amulet item keys indexed by (int)CharacterType; LoadAmuletItemTexture formats them into
  /// FORMAT_ITEM_AMULET_TEXTURE_PATH.
  /// </summary>
  private readonly string[] AMULET_ITEM_KEYS = new string[] { "itm_b006", "itm_b007", "itm_b008", "itm_b009", "itm_b010" };
  /// <summary>
  /// Character chosen in the tutorial amulet window; APIRequestTutorialUseAmulet looks up its
  /// server key from this value.
  /// </summary>
  private CharacterType taskCharacterType;
  private ResourceLoadForWWWScript resourceLoadForWWWScript;

  private TutorialProgressState tutorialProgressState;
  /// <summary>
  /// Makes CheckTutorialState act only once per scene instance, so later user info refreshes do not
  /// reopen tutorial windows.
  /// </summary>
  private bool isOpenTutorialWindow;
  /// <summary>
  /// Set at the end of APIReflectionUserInfo; Start waits on it before loading the campaign item
  /// image, whose key comes from that response.
  /// </summary>
  private bool bMainApiEndFlag;

  // ボタン光る用
  [SerializeField]
  private List<TweenColor> listTweenColorLocationMove = new List<TweenColor>();
  [SerializeField]
  private List<GameObject> listLocationMoveButtons = new List<GameObject>();

  [SerializeField]
  private GameObject objButtonGoToTouchMode;
  private const string FORMAT_TUTORIAL_CHECK_USE_AMULET = "{0}のおまじないを使用しますか?";
  /// <summary>
  /// True while LoadAmuletItemTexture runs; OpenWindowTutorialCheckUseAmulet waits on it.
  /// </summary>
  private bool isLoadTexture;

  // キャンペーンロゴ
  [SerializeField]
  private GameObject objTextureCampaginLogo;
  private UITexture uiTextureCampaginLogo;

  // end of AMULET
  [SerializeField]
  public GameObject AmuletParticle;
  /// <summary>
  /// Added once to the amulet particle material's render queue in Start.
  /// </summary>
  public const int RENDER_QUEUE = 8;

  // パーティクルカスタマイズ用
  private Color HARUKA_COLOR = new Color(1.00f, 0.65f, 0.00f, 1.0f);
  private Color MIYU_COLOR = new Color(1.00f, 0.40f, 0.60f, 1.0f);
  private Color SAKUMI_COLOR = new Color(0.00f, 1.00f, 0.00f, 1.0f);
  private Color HIBIKI_COLOR = new Color(1.00f, 0.50f, 1.00f, 1.0f);
  private Color KYOKO_COLOR = new Color(0.00f, 0.75f, 1.00f, 1.0f);

  /// <summary>
  /// Set false before the amulet icon loads and true afterwards; APIReflectionUserInfo and Update
  /// both wait on it.
  /// </summary>
  public bool IsMoveItemTexLoadEnd {
    get {
      return bMoveItemTexLoadEnd;
    }
    set {
      bMoveItemTexLoadEnd = value;
    }
  }

  /// <summary>
  /// Runs as a coroutine, and each load waits for the one before it; the user info request started
  /// below runs alongside these loads and is only awaited before the campaign item image.
  /// </summary>
  IEnumerator Start() {
    // Stops the location-button glow until the amulet data decides whether it should play.
    DisableShiningButtonLocationMove();

    objPlayScenarioCursor.SetActive(false);

    // Adds fixed keys to a Hashtable, which throws on a duplicate key, so this must run only once
    // per instance.
    InitTutorialHashCharaKey();
    // Reuses an existing loader component or adds one; LoadAmuletItemTexture and
    // LoadTextureCampaginLogo both use this component.
    resourceLoadForWWWScript = GetComponent<ResourceLoadForWWWScript>();
    if (resourceLoadForWWWScript == null) {
      resourceLoadForWWWScript = gameObject.AddComponent<ResourceLoadForWWWScript>();
    }

    //*** ゲーム情報初期化 ***
    tweenPosSideMenuLeft = objSideMenuLeft.GetComponent<TweenPosition>();
    tweenPosSideMenuRight = objSideMenuRight.GetComponent<TweenPosition>();

    //*** BGM ***
    SoundManager.GetInstance().PlayBGM(BGM_No.HeroTheme);

    // Cleared before the user info coroutine starts; that coroutine sets it at its end, and Start
    // waits on it further down.
    bMainApiEndFlag = false;

    //*** APIReflection ***
    StartCoroutine(APIReflectionUserInfo());

    enc_tbl = gameObject.GetComponent<Scene_LocationEncounterTable>();
    back_tex = gameObject.GetComponent<BackgroundTextureManager>();
    window_Manager = gameObject.GetComponent<Scene_LocationWindow>();
    windowItem_Manager = gameObject.GetComponent<Scene_LocationWindowItem>();

    //遭遇表ダウンロードスタート
    enc_tbl.jsonTagName = "encount_table";
    // Tag and path must both be set before JsonDownLoad starts, and Start does not continue until
    // End() reports the table is ready.
    enc_tbl.resourcePath = ENCOUNTER_TABLE_CP_NAME;
    StartCoroutine(enc_tbl.JsonDownLoad());
    while (!enc_tbl.End()) {
      yield return 0;
    }

    // イベント用
    sMoveItemChara = string.Empty;
    // The amulet fields are reset here, after the encounter table wait; the user info request runs
    // alongside and may already have set them.
    iMoveItemValue = 0;
    IsMoveItemTexLoadEnd = false;
    // イベント用

    //背景画像をダウンロードスタート
    StartCoroutine(back_tex.ImageLoad("bac_a027.png"));

    // Waits only for this first background image before loading item images.
    while (!back_tex.IsLoadEnd) {
      yield return 0;
    }

    // The amulet and stamina item images are loaded one after the other because the same component
    // reports completion through a single IsEnd().
    StartCoroutine(windowItem_Manager.ImageLoad(Scene_LocationWindowItem.ITEM_TYPE.AMULET));
    while (!windowItem_Manager.IsEnd()) {
      yield return 0;
    }

    StartCoroutine(windowItem_Manager.ImageLoad(Scene_LocationWindowItem.ITEM_TYPE.STAMINA));
    while (!windowItem_Manager.IsEnd()) {
      yield return 0;
    }

    // The campaign item key comes from the user info response, so that image cannot be loaded
    // until the request has finished.
    while (!bMainApiEndFlag) {
      yield return 0;
    }

    StartCoroutine(windowItem_Manager.ImageLoad(cp_item_key));
    while (!windowItem_Manager.IsEnd()) {
      yield return 0;
    }

    //背景画像をスタートボタンに関係なくダウンロードスタート
    StartCoroutine(back_tex.ImageLoadAll());

    // Every background must be in place before Update can reveal the screen, since Update also
    // checks IsLoadEnd.
    while (!back_tex.IsLoadEnd) {
      yield return 0;
    }

    // キャンペーンロゴ読込
    StartCoroutine(LoadTextureCampaginLogo());

    // 隣接地域の初期化
    GameParameterManegerScript.instance.PlayerParameters.LocationID = LocationType.NON;

    // Opens the gate for Update; the amulet particle's render queue is then raised by
    // RENDER_QUEUE, and this addition happens each time Start runs.
    isStart = true;

    // パーティクル深度調整
    AmuletParticle.renderer.material.renderQueue += RENDER_QUEUE;
  }

  /// <summary>
  /// Called when the scene finalizes; hides the random-encounter object that this screen enables.
  /// </summary>
  public override void OnFinalize() {
    EncountCharacterLateManagerScript.instance.DisableObjEncountCharacterLateManager();
  }
  /// <summary>
  /// For every LocationType except NON it asks the encounter table for the characters there; a
  /// location with at least one character gets its button shown and enabled and an SD figure per
  /// character, placed 30 units apart to the right of the button. For example, three characters at
  /// a button with x=100 are placed at x=100, 130 and 160, all at the button's y.
  /// </summary>
  void SetUpDispLoctionButton() {
    // Rebuilds the current encounter table before it is queried.
    enc_tbl.MakeNowEncountTableCp();

    List<CharacterType> charalist = new List<CharacterType>();
    // In the first-scenario tutorial all move buttons start greyed and disabled; only the ones
    // with encounters are turned back on below through SetLocationType.
    if (tutorialProgressState == TutorialProgressState.FirstPlayScenario) {
      DisableLocationMoveButton();
    }
    foreach (LocationType locationType in Enum.GetValues(typeof(LocationType))) {
      if (locationType == LocationType.NON) {
        continue;
      }
      enc_tbl.GetEncountCharaCp(locationType, ref charalist);
      if (1 <= charalist.Count) {
        // LocButtons is indexed by (int)LocationType, so it needs one entry for each enum value it
        // is indexed with.
        LocButtons[(( int)locationType)].SetActive(true);
        Vector3 localpos = LocButtons[((  int)locationType)].transform.localPosition;
        for (int i = 0; i < charalist.Count; i++) {
          gameObject.GetComponent<Scene_LocationSDChara>().Set(charalist[i],
              (localpos.x) + (i * 30),
              (localpos.y));
        }

        SetLocationType(locationType);
      }
      // The same list is reused for the next location, so it is emptied here.
      charalist.Clear();
    }
  }

  /// <summary>
  /// Runs after Start sets isStart. The first branch records that the table and backgrounds are
  /// ready. The second waits for the server data and the amulet icon, then reveals the UI once the
  /// fade-in reports true. Any other frame, including frames before the reveal, adds stamina when
  /// the recovery timer has ended.
  /// </summary>
  void Update() {
    if (!isStart) {
      return;
    }

    // Sets iSAllSetup false and setup2 true in the same frame, so the reveal branch below can only
    // run on a later frame.
    if (enc_tbl.End() && !setup2 && back_tex.IsLoadEnd) {
      iSAllSetup = false;
      setup2 = true;
    } else if (enc_tbl.End() && !iSAllSetup && setup2 && bLoadEnd && back_tex.IsLoadEnd && IsMoveItemTexLoadEnd) {
      // FadeIn is called every frame until it returns true; the UI is revealed and bLoadEnd
      // cleared only then, so this block runs once.
      if (ScreenFadeManagerScript.instance.FadeIn()) {
        bLoadEnd = false;
        uiMaster.SetActive(true);
        iSAllSetup = true;
        SetUpDispLoctionButton();
        TutorialWindowManagerScript.instance.OpenWindowFirstForTutorial(TutorialFlgType.tut_008);
      }
    } else {
      // Each timer end adds a single point; StaminaRecovery restarts the timer or clears CountEnd.
      if (RecoveryTimerManager.instance.CountEnd) {
        StaminaRecovery();
      }
    }
  }

  void End() {
  }

  /// <summary>
  /// Starts the side-menu slide-out tween, plays the tap sound and changes scene; the other
  /// side-menu handlers below follow the same order with a different target scene.
  /// </summary>
  public void ClickHeroineInfoButton() {
    End();
    FadeScrollSideMenu();

    SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[0], 1);
    SceneManagerScript.instance.ChangeNextScene(SceneManagerScript.SceneName.Scene_HeroineInformationCampagin.ToString());
  }

  public void ClickMemoryScenarioButton() {
    End();
    FadeScrollSideMenu();

    SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[0], 1);
    SceneManagerScript.instance.ChangeNextScene(SceneManagerScript.SceneName.Scene_MemoryScenario.ToString(), SceneMemoryScenarioMode.Campaign);
  }

  public void ClickShopButton() {
    End();
    FadeScrollSideMenu();

    SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[0], 1);
    SceneManagerScript.instance.ChangeNextScene(SceneManagerScript.SceneName.Scene_Shop.ToString(), SceneShopMode.ItemShop);
  }

  /// <summary>
  /// タッチ詳細ボタン押下処理
  /// </summary>
  public void ClickTouchDataButton() {
    End();
    FadeScrollSideMenu();

    SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[0], 1);
    SceneManagerScript.instance.ChangeNextScene(SceneManagerScript.SceneName.Scene_TouchDetail.ToString());
  }

  public void ClickReturnButton() {
    End();
    FadeScrollSideMenu();

    SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[0], 1);
    SceneManagerScript.instance.ChangeNextScene(SceneManagerScript.SceneName.Scene_EventTop.ToString());
  }

  /// <summary>
  /// Every location button updates the tutorial cursor and the touch-mode button first, then hands
  /// its LocationType to SelectLocation.
  /// </summary>
  public void ClassroomButton() {
    ToggleTutorialFirstPlayScenarioCursorLocation();
    SelectLocation(LocationType.CLASSROOM);
  }

  public void SchoolyardButton() {
    ToggleTutorialFirstPlayScenarioCursorLocation();
    SelectLocation(LocationType.SCHOOLYARD);
  }

  public void StairsButton() {
    ToggleTutorialFirstPlayScenarioCursorLocation();
    SelectLocation(LocationType.STAIRS);
  }

  public void RooftopButton() {
    ToggleTutorialFirstPlayScenarioCursorLocation();
    SelectLocation(LocationType.ROOFTOP);
  }

  public void CorridorButton() {
    ToggleTutorialFirstPlayScenarioCursorLocation();
    SelectLocation(LocationType.CORRIDOR);
  }

  public void CourtyardButton() {
    ToggleTutorialFirstPlayScenarioCursorLocation();
    SelectLocation(LocationType.COURTYARD);
  }

  public void LibraryroomButton() {
    ToggleTutorialFirstPlayScenarioCursorLocation();
    SelectLocation(LocationType.LIBRARYROOM);
  }

  public void GymnasiumButton() {
    ToggleTutorialFirstPlayScenarioCursorLocation();
    SelectLocation(LocationType.GYMNASIUM);
  }

  public void MusicroomButton() {
    ToggleTutorialFirstPlayScenarioCursorLocation();
    SelectLocation(LocationType.MUSICROOM);
  }

  public void AidroomButton() {
    ToggleTutorialFirstPlayScenarioCursorLocation();
    SelectLocation(LocationType.AIDROOM);
  }

  public void OutofschoolButton() {
    ToggleTutorialFirstPlayScenarioCursorLocation();
    SelectLocation(LocationType.OUTOFSCHOOL);
  }

  /// <summary>
  /// Ignores taps once stamina has been spent or before setup ends. It stores the location as the
  /// player's LocationID, then asks the encounter table who is there. An empty location needs
  /// iConsumptionStamina points: with fewer it opens the stamina item window, otherwise it asks for
  /// confirmation. An occupied location opens the character window.
  /// </summary>
  private void SelectLocation(LocationType id) {
    if (StaminEffectFlag) {
      return;
    }
    if (!iSAllSetup) {
      return;
    }

    // Set before the checks below, so a cancelled confirmation has to reset it to NON.
    GameParameterManegerScript.instance.PlayerParameters.LocationID = id;

    List<CharacterType> charalist = new List<CharacterType>();
    enc_tbl.GetEncountCharaCp(id, ref charalist);

    if (charalist.Count == 0) {
      // スタミナ消費が必要になったため、からすのランダム時のスタミナ消費に対応
      int staminaNow = GameParameterManegerScript.instance.PlayerParameters.ActionPoint;
      if (staminaNow < iConsumptionStamina) {
        NotStamina(true);
      } else {
        SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[0], 1);
        StartCoroutine(ColSelectLocation(id));
      }
    } else {
      SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[0], 1);
      EncountCharacterLateManagerScript.instance.DisableObjEncountCharacterLateManager();
      ColSelectLocationAddScenario(charalist, id);
    }
  }

  /// <summary>
  /// Shows a yes/no window with the location's name and background, then polls GetButtonID once per
  /// frame until OK or Cancel. OK tries to deduct stamina and, if that works, goes to touch mode;
  /// Cancel clears LocationID. The window is closed on both paths, including when the deduction
  /// fails.
  /// </summary>
  private IEnumerator ColSelectLocation(LocationType id) {

    string lac = STR_LOCATION_LIST[((int)id)];
    Texture2D tex = back_tex.GetBackTexture(id);
    SystemWindowManagerScript.instance.OpenWindowTex(STR_SELECT_LOCATION_TITLE, "「" + lac + "」" + STR_SELECT_LOCATION_MASSAGE, SystemWindowScript.MessageTextAlignmentID.Top,
                                             SetButtonID.YESNO_BUTTON, 300, 400, tex);
    ButtonID buttonID = SystemWindowManagerScript.instance.GetButtonID();
    while ((buttonID != ButtonID.OK) && (buttonID != ButtonID.Cancel)) {
      buttonID = SystemWindowManagerScript.instance.GetButtonID();
      yield return 0;
    }

    if (buttonID == ButtonID.OK) {
      if (StartStaminaConsumption(iConsumptionStamina)) {
        SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[0], 1);
        // CharacterType.Haruka is passed as the encounter heroine for touch mode from an empty
        // location.
        StartCoroutine(ColNextScene(id, CharacterType.Haruka, NEXT_MODE.TOUCH));
      }
    } else if (buttonID == ButtonID.Cancel) {
      SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[1], 1);
      GameParameterManegerScript.instance.PlayerParameters.LocationID = LocationType.NON;
    }
    SystemWindowManagerScript.instance.CloseWindow();
  }

  /// <summary>
  /// In the first-scenario tutorial it shows the scenario cursor and disables the touch-mode
  /// button, greying its first child sprite; in any other state it hides the cursor and restores
  /// the button.
  /// </summary>
  private void ToggleTutorialFirstPlayScenarioCursorLocation() {
    if (tutorialProgressState == TutorialProgressState.FirstPlayScenario) {
      objPlayScenarioCursor.SetActive(true);
      objButtonGoToTouchMode.GetComponent<UIButton>().isEnabled = false;
      objButtonGoToTouchMode.transform.GetChild(0).GetComponent<UISprite>().color = Color.gray;
    } else {
      objPlayScenarioCursor.SetActive(false);
      objButtonGoToTouchMode.transform.GetChild(0).GetComponent<UISprite>().color = Color.white;
      objButtonGoToTouchMode.GetComponent<UIButton>().isEnabled = true;
    }
  }

  /// <summary>
  /// Only hides the cursor, and only in the first-scenario tutorial; other states are left as they
  /// are.
  /// </summary>
  private void ToggleTutorialFirstPlayScenarioCursor() {
    if (tutorialProgressState == TutorialProgressState.FirstPlayScenario) {
      objPlayScenarioCursor.SetActive(false);
    }
  }

  /// <summary>
  /// Each character button passes a fixed display name and its CharacterType to
  /// ClickWorkCharaSelect.
  /// </summary>
  public void OnClick_01hal() {
    ToggleTutorialFirstPlayScenarioCursor();
    ClickWorkCharaSelect("柏木 遙香", CharacterType.Haruka);
  }

  public void OnClick_02miy() {
    ToggleTutorialFirstPlayScenarioCursor();
    ClickWorkCharaSelect("河合 美夢", CharacterType.Miyu);
  }
  public void OnClick_02sak() {
    ToggleTutorialFirstPlayScenarioCursor();
    ClickWorkCharaSelect("野々村 咲美", CharacterType.Sakumi);
  }
  public void OnClick_03hib() {
    ToggleTutorialFirstPlayScenarioCursor();
    ClickWorkCharaSelect("小椋 響", CharacterType.Hibiki);
  }
  public void OnClick_04kyo() {
    ToggleTutorialFirstPlayScenarioCursor();
    ClickWorkCharaSelect("氷川 恭子", CharacterType.Kyouko);
  }

  /// <summary>
  /// Builds the campaign scenario key for the chosen character from its scenario level (wrapped to
  /// 0 at CAMPAGIN_SSCENARIO_MAX) and its campaign level. It stores the key for the scenario scene,
  /// checks for an interrupted save under that key, remembers the character for the start handlers
  /// and opens the scenario window with that save flag.
  /// </summary>
  private void ClickWorkCharaSelect(string name, CharacterType type) {
    bool istheresave = false;
    StoryType storytype = StoryType.Main;
    int sslevel = GameParameterManegerScript.instance.CharacterParameters[((int)type)].CpScenarioLevel;
    if (sslevel >= CAMPAGIN_SSCENARIO_MAX) {
      sslevel = 0;
    }
    int charalevel = GameParameterManegerScript.instance.CharacterParameters[((int)type)].CpLevel;
    int scenariolv = enc_tbl.GetScenarioNowLvCp((sslevel), (charalevel));
    string campkey = GameParameterManegerScript.instance.CommonCampaignParameters.CampaignKey;
    string scenariokey = Scene_ScenarioStartManager.MakeScenarioNameCp(storytype, campkey, type, scenariolv);

    // Overwrites the key that ColSelectLocationAddScenario left from its last loop pass, so the
    // chosen character's key is the one used.
    GameParameterManegerScript.instance.CampaignScenarioKey = scenariokey;

    istheresave = TextAdvManagerScript.instance.CheckInterruptionSave(scenariokey);
    mSelectCharaType = type;

    SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[0], 1);
    window_Manager.OpenWindowScenarioSelect(name, istheresave);
  }

  /// <summary>
  /// Closes the character window and re-enables the random-encounter object that SelectLocation
  /// hid.
  /// </summary>
  public void OnClickCancel1() {
    SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[1], 1);

    window_Manager.CloseWindowCharaSelect();

    EncountCharacterLateManagerScript.instance.EnableObjEncountCharacterLateManager();
  }

  /// <summary>
  /// Returns from the scenario window to the character window. The flag passed is false for the
  /// gymnasium, music room, out-of-school and aid room locations and true for the rest, the same
  /// rule as in ColSelectLocationAddScenario.
  /// </summary>
  public void OnClickCancel2() {
    ToggleTutorialFirstPlayScenarioCursorLocation();
    LocationType locationType = GameParameterManegerScript.instance.PlayerParameters.LocationID;
    bool isANO = true;
    if (locationType == LocationType.GYMNASIUM
    || locationType == LocationType.MUSICROOM
    || locationType == LocationType.OUTOFSCHOOL
    || locationType == LocationType.AIDROOM) {
      isANO = false;
    }

    SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[1], 1);
    window_Manager.OpenWindowCharaSelect(isANO);
  }

  /// <summary>
  /// タッチモードに移行する
  /// </summary>
  public void OnClicGoTouchMode() {
    // Touch mode needs a chosen location; LocationID is NON until a location is tapped and again
    // after a cancel or an item window.
    if (GameParameterManegerScript.instance.PlayerParameters.LocationID == LocationType.NON) {
      return;
    }

    // Unlike SelectLocation's empty-location path, this goes straight to ColNextScene without a
    // confirmation window once the point check passes.
    int staminaNow = GameParameterManegerScript.instance.PlayerParameters.ActionPoint;
    // スタミナ消費が必要になったため、からすのランダム時のスタミナ消費に対応
    if (staminaNow < iConsumptionStamina) {
      NotStamina(true);
    } else {
      SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[0], 1);
      StartCoroutine(ColNextScene(GameParameterManegerScript.instance.PlayerParameters.LocationID,
                                          CharacterType.Haruka, NEXT_MODE.TOUCH));
    }
  }

  /// <summary>
  /// Starts the scenario with LocationType.NON and marks it as not a first start, so the scenario
  /// side can resume the interrupted save.
  /// </summary>
  public void OnClictStartScenarioContinued() {
    // SE
    SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[0], 1);

    LocationType location = LocationType.NON;
    StartCoroutine(ColNextScene(location, mSelectCharaType, NEXT_MODE.SCENARIO));

    TextAdvManagerScript.instance.IsFirstStartScenario = false;
  }

  /// <summary>
  /// In the first-scenario tutorial it also posts the next tutorial step; that request runs
  /// alongside the scene request below, and its response handler does nothing.
  /// </summary>
  public void OnClictStartScenarioNew() {
    if (tutorialProgressState == TutorialProgressState.FirstPlayScenario) {
      StartCoroutine(APIRequestTutorialTouchModeOrFirstCheerleadingClub());
    }

    // SE
    SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[0], 1);

    LocationType location = LocationType.NON;
    StartCoroutine(ColNextScene(location, mSelectCharaType, NEXT_MODE.SCENARIO));

    // Set after ColNextScene has started; the coroutine yields while its request is pending, so
    // this is in place before the scene changes.
    TextAdvManagerScript.instance.IsFirstStartScenario = true;
  }

  /// <summary>
  /// Clears the chosen location, then opens the stamina item window, or the window for having none.
  /// The campaign item counts as a stamina item, so owning either opens the STAMINA variant.
  /// </summary>
  public void OnClicLifeItmeUsed() {
    // デフォルトのアイテムを使うパターンでの挙動
    GameParameterManegerScript.instance.PlayerParameters.LocationID = LocationType.NON;
    // イベント用
    bool isStamina = windowItem_Manager.IsHaveStamina();
    bool isCampaignItem = windowItem_Manager.IsHaveCampaignItem();
    if (!isStamina) isStamina = isCampaignItem;
    Scene_LocationWindowItem.ITEM_TYPE windType = Scene_LocationWindowItem.ITEM_TYPE.STAMINA;
    if (!isStamina) windType = Scene_LocationWindowItem.ITEM_TYPE.NON_STAMINA;
    EncountCharacterLateManagerScript.instance.DisableObjEncountCharacterLateManager();
    windowItem_Manager.OpneWindowUseItem(windType);
  }

  /// <summary>
  /// During the first-location-move tutorial it shows the tap-a-location prompt again instead of
  /// the item window; otherwise it opens the amulet window or the no-amulet variant.
  /// </summary>
  public void OnClicAmuletItmeUsed() {
    // デフォルトのアイテムを使うパターンでの挙動
    // イベント用
    if (tutorialProgressState == TutorialProgressState.FirstLocationMove) {
      objWindowTutorialMoveToTapLocation.SetActive(true);
      SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[11], 1);
    } else {
      bool isAmulet = windowItem_Manager.IsHaveAmulet();
      Scene_LocationWindowItem.ITEM_TYPE windType = Scene_LocationWindowItem.ITEM_TYPE.AMULET;
      if (!isAmulet) windType = Scene_LocationWindowItem.ITEM_TYPE.NON_AMULET;
      windowItem_Manager.OpneWindowUseItem(windType);
      EncountCharacterLateManagerScript.instance.DisableObjEncountCharacterLateManager();
    }
  }

  /// <summary>
  /// Closes whichever item window is open and brings back the random-encounter object.
  /// </summary>
  public void OnClicCloseItemWindow() {
    SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[12], 1);
    windowItem_Manager.CloseWindowUseItem();
    EncountCharacterLateManagerScript.instance.EnableObjEncountCharacterLateManager();
  }

  /// <summary>
  /// Clears the character window, then adds one icon per character at the location, in list order.
  /// Each icon's scenario key uses the same level rule as ClickWorkCharaSelect, and the icon's
  /// button is off when an interrupted save exists for that key. CampaignScenarioKey is written on
  /// each pass, so afterwards it holds the last character's key.
  /// </summary>
  private void ColSelectLocationAddScenario(List<CharacterType> charalist, LocationType id) {
    window_Manager.Reset();
    for (int i = 0; i < charalist.Count; i++) {
      bool isButtonOn = true;
      bool istheresave = false;

      int now_marisscharatype = (int)charalist[i];
      int sslevel = GameParameterManegerScript.instance.CharacterParameters[now_marisscharatype].CpScenarioLevel;
      if (sslevel >= CAMPAGIN_SSCENARIO_MAX) {
        sslevel = 0;
      }
      int charalevel = GameParameterManegerScript.instance.CharacterParameters[now_marisscharatype].CpLevel;
      int scenariolv = enc_tbl.GetScenarioNowLvCp((sslevel), (charalevel));
      StoryType storytype = StoryType.Main;
      string campkey = GameParameterManegerScript.instance.CommonCampaignParameters.CampaignKey;
      string scenariokey = Scene_ScenarioStartManager.MakeScenarioNameCp(storytype, campkey, charalist[i], scenariolv);

      GameParameterManegerScript.instance.CampaignScenarioKey = scenariokey;

      istheresave = TextAdvManagerScript.instance.CheckInterruptionSave(scenariokey);

      if (istheresave) isButtonOn = false;

      window_Manager.SetCharaIcon(charalist[i], isButtonOn, istheresave, i, charalist.Count, (scenariolv));
    }

    // The gymnasium, music room, out-of-school and aid room locations open the window with false;
    // every other location passes true.
    bool isANO = true;
    if (id == LocationType.GYMNASIUM
    || id == LocationType.MUSICROOM
    || id == LocationType.OUTOFSCHOOL
    || id == LocationType.AIDROOM) {
      isANO = false;
    }
    window_Manager.OpenWindowCharaSelect(isANO);
  }

  /// <summary>
  /// Shows the same location confirmation as ColSelectLocation and deducts stamina on OK, but
  /// starts no scene change and leaves LocationID as it is.
  /// </summary>
  private IEnumerator ColGotoTouchMode(LocationType id) {
    string lac = STR_LOCATION_LIST[((int)id)];
    Texture2D tex = back_tex.GetBackTexture(id);
    SystemWindowManagerScript.instance.OpenWindowTex(STR_SELECT_LOCATION_TITLE, "「" + lac + "」" + STR_SELECT_LOCATION_MASSAGE, SystemWindowScript.MessageTextAlignmentID.Top,
                                             SetButtonID.YESNO_BUTTON, 300, 400, tex);
    ButtonID buttonID = SystemWindowManagerScript.instance.GetButtonID();
    while ((buttonID != ButtonID.OK) && (buttonID != ButtonID.Cancel)) {
      buttonID = SystemWindowManagerScript.instance.GetButtonID();
      yield return 0;
    }

    if (buttonID == ButtonID.OK) {
      if (StartStaminaConsumption(iConsumptionStamina)) {
        SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[0], 1);
      }
    } else if (buttonID == ButtonID.Cancel) {
      SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[1], 1);
    }
    SystemWindowManagerScript.instance.CloseWindow();
  }


  /// <summary>
  /// Shared by both low-stamina paths; owning either a stamina item or the campaign item opens the
  /// STAMINA variant, otherwise NON_STAMINA. The add flag is passed through to the window and the
  /// random-encounter object is hidden.
  /// </summary>
  private void NotStamina(bool add = false) {
    bool isStamina = windowItem_Manager.IsHaveStamina();
    bool isCampaignItem = windowItem_Manager.IsHaveCampaignItem();
    if (!isStamina) isStamina = isCampaignItem;
    Scene_LocationWindowItem.ITEM_TYPE windType = Scene_LocationWindowItem.ITEM_TYPE.STAMINA;
    if (!isStamina) windType = Scene_LocationWindowItem.ITEM_TYPE.NON_STAMINA;
    windowItem_Manager.OpneWindowUseItem(windType, add);
    EncountCharacterLateManagerScript.instance.DisableObjEncountCharacterLateManager();
  }

  /// <summary>
  /// Posts the move with type "1" for a scenario and "0" otherwise, asking for the player status
  /// back. Any response holding an API_STATE field counts as success, whatever its value: the
  /// heroine is stored and the next scene chosen. Without that field it reloads this scene.
  /// bLoadEnd and bNowAccess mark the request as in flight.
  /// </summary>
  private IEnumerator ColNextScene(LocationType id, CharacterType charatype, NEXT_MODE mode) {
    bLoadEnd = false;
    bNowAccess = true;

    string url = null;
    System.Collections.Hashtable param = null;

    // イベント処理
    url = "adv/process_move.php";
    param = new System.Collections.Hashtable();
    param.Add("get_playerstatus", "1");
    if (NEXT_MODE.SCENARIO == mode) {
      param.Add("type", "1");
    } else {
      param.Add("type", "0");
    }
    HttpAccessApiManagerScript.instance.HttpAccessStart(url,
                                                         param,
                                                         HttpAccessApiManagerScript.IndicatorViewType.DEFAULT);
    while (HttpAccessApiManagerScript.instance.AccessCheck() == false) {
      yield return 0;
    }

    JSONObject json = HttpAccessApiManagerScript.instance.GetDataToJson();
    bool isError = true;
    if (json != null) {
      if (json.GetField("API_STATE") != null) {
        isError = false;
      }
    }

    if (!isError) {
      GameParameterManegerScript.instance.PlayerParameters.EncountHeroineType = charatype;

      NextSceneCheck(mode);
    } else {
      End();
      SceneManagerScript.instance.ChangeNextScene(SceneManagerScript.SceneName.Scene_LocationMove.ToString());
    }

    bLoadEnd = true;
    bNowAccess = false;
  }

  /// <summary>
  /// Fetches player status, play data, items, player data and move-item data for the current
  /// campaign key. On an OK state it fills the stamina display and timer, character and campaign
  /// levels and items, then the amulet boost, the campaign item key and the tutorial state. It ends
  /// by loading random-encounter data. A response with no API_STATE sends the player to
  /// Scene_MyRoom. Start waits for bMainApiEndFlag, which is set at the end.
  /// </summary>
  public IEnumerator APIReflectionUserInfo() {
    // Read before the request so the play_days it returns can be compared with the value held
    // before this call.
    int now_logdays = GameParameterManegerScript.instance.LoginDays;

    bLoadEnd = false;
    bNowAccess = true;

    System.Collections.Hashtable param = null;

    param = new System.Collections.Hashtable();
    string cp_key = GameParameterManegerScript.instance.CommonCampaignParameters.CampaignKey;
    param.Add("campaign_key", cp_key);
    param.Add("get_playerstatus", "1");
    param.Add("get_playdata", "1");
    param.Add("get_itemlist", "1");
    param.Add("get_player", "1");
    param.Add("get_moveitem", "1");

    HttpAccessApiManagerScript.instance.HttpAccessStart(HTTPAccessType.StartCampaignMove,
                                                         param,
                                                         HttpAccessApiManagerScript.IndicatorViewType.DEFAULT);

    while (HttpAccessApiManagerScript.instance.AccessCheck() == false) {
      yield return 0;
    }

    JSONObject json = HttpAccessApiManagerScript.instance.GetDataToJson();
    bool isError = true;
    if (json != null) {
      if (json.GetField("API_STATE") != null) {
        isError = false;
      }
    }

    if (!isError) {
      // A response whose API_STATE is present but not OK skips all of this parsing, yet still
      // loads random-encounter data and sets bLoadEnd.
      if (json.GetField("API_STATE").str == ErrorCode.OK.ToString()) {
        JSONObject jsonPlayerStatus = json.GetField("playerstatus_data");
        // hp, max_hp and play_days arrive as strings and are parsed, while next_uptime is read as
        // a number; int.Parse throws if a string is not an integer.
        int hp = int.Parse(jsonPlayerStatus.GetField("hp").str);
        int hpMax = int.Parse(jsonPlayerStatus.GetField("max_hp").str);
        int RecoveryTime = (int)jsonPlayerStatus.GetField("next_uptime").n;
        GameParameterManegerScript.instance.PlayerParameters.ActionPoint = hp;
        GameParameterManegerScript.instance.PlayerParameters.ActionPointMax = hpMax;
        // A timer of zero or less while below maximum would never tick, so it is restarted at 600;
        // for example hp 3 of 10 with next_uptime 0 starts a 600 timer.
        if (RecoveryTime <= 0 && hp < GameParameterManegerScript.instance.PlayerParameters.ActionPointMax) {
          RecoveryTime = 600;
        }
        RecoveryTimerManager.instance.SetTimerObject(uiMaster,
            timerPos, 2, RecoveryTime);
        UISettingStamina(ObjLifeMax, ObjLifePoit);

        JSONObject play_data = json.GetField("play_data");
        GameParameterManegerScript.instance.SetCharcterDataFromJson(play_data);

        SetUpCpLevel(json.GetField("character_list"));

        JSONObject item_list = json.GetField("item_list");

        GameParameterManegerScript.instance.CreateItemList(item_list);

        JSONObject moveitem_data = json.GetField("moveitem_data");
        // Starts at -1 so that the no-amulet branch and CreateMoveItemIcon treat the boost as
        // absent unless the data below says otherwise.
        iMoveItemValue = -1;

        int new_logday = int.Parse(jsonPlayerStatus.GetField("play_days").str);

        // A higher day count than before means a new login day, so the player is sent to the
        // continuous-login scene and the rest of this coroutine is skipped.
        if (LogingCheck(now_logdays, new_logday)) {
          bLoadEnd = true;
          bNowAccess = false;
          End();
          SceneManagerScript.instance.ChangeNextScene(SceneManagerScript.SceneName.Scene_ContinuousLogin.ToString());
          yield break;
        }

        // Two fields (character_key and plus_probability) mean an active amulet; any other count
        // is treated as none.
        if (moveitem_data.Count == 2) {
          sMoveItemChara = moveitem_data.GetField("character_key").str;
          // Enum.Parse throws if character_key is not an Items_TargetCharacterId name. Subtracting
          // 2 must give a row from 0 to 4 in AmuletTexterName, or the lookup below throws.
          int charano = (int)System.Enum.Parse(typeof(Items_TargetCharacterId), sMoveItemChara);
          int upval = int.Parse(moveitem_data.GetField("plus_probability").str);

          SetAmuletParticleColor((Items_TargetCharacterId)charano);

          charano = charano - 2;
          iMoveItemValue = 0;
          // A boost of 50 or less picks column 0; for example 51 picks column 1 and starts the
          // location buttons glowing.
          if (upval <= 50) {
            iMoveItemValue = 0;
          } else {
            iMoveItemValue = 1;
            EnableShiningButtonLocationMove();
          }

          iMoveItemName = AmuletTexterName[charano, iMoveItemValue];

          IsMoveItemTexLoadEnd = false;
          StartCoroutine(CreateMoveItemIcon());
          // The response handling does not continue until the amulet icon has loaded, so Update
          // cannot reveal the UI with a half-built item slot.
          while (!IsMoveItemTexLoadEnd) {
            yield return 0;
          }
        } else {
          // With no amulet the load gate is opened at once and the empty item slot background is
          // shown.
          iMoveItemName = string.Empty;
          iMoveItemValue = -1;
          IsMoveItemTexLoadEnd = true;
          ShiningSprite.SetActive(false);
          BigUPSprite.SetActive(false);
          ItemTexture.gameObject.SetActive(false);
          BgUiSprite.SetActive(true);
        }

        if (json.HasField("campaign_item_key")) {
          cp_item_key = json.GetField("campaign_item_key").str;
        } else {
          cp_item_key = "itm_a100";
        }

        jsonPlayerData = json.GetField("player_data");

        // Runs once per scene instance because of isOpenTutorialWindow; later refreshes only
        // update the data.
        CheckTutorialState();
      }

      // ランダム遭遇データの取得
      EncountCharacterLateManagerScript.instance.GetRequestCharacterEncountLate();

      // Waits for AccessCheck to report done again after the random-encounter request before
      // marking the load finished.
      while (HttpAccessApiManagerScript.instance.AccessCheck() == false) {
        yield return 0;
      }

      bLoadEnd = true;
    } else {
      End();
      SceneManagerScript.instance.ChangeNextScene(SceneManagerScript.SceneName.Scene_MyRoom.ToString());
    }

    bNowAccess = false;
    bMainApiEndFlag = true;
  }

  /// <summary>
  /// Reads the "tutorial" string, parses it as an integer and casts it to TutorialProgressState,
  /// then opens the window set for that stage. The random-encounter object is enabled only at
  /// Complete; any state not listed opens nothing.
  /// </summary>
  private void CheckTutorialState() {
    if (jsonPlayerData != null && !isOpenTutorialWindow) {
      isOpenTutorialWindow = true;
      tutorialProgressState = (TutorialProgressState)int.Parse(jsonPlayerData.GetField("tutorial").str);

      switch (tutorialProgressState) {
        case TutorialProgressState.FirstMyRoom:
          StartCoroutine(TutorialFirst());
          break;

        case TutorialProgressState.FirstLocationMove:
          TutorialFirstLocationMove();
          break;

        case TutorialProgressState.FirstPlayScenario:
          TutorialFirstPlayScenario();
          break;

        case TutorialProgressState.FirstPlayScenarioEnd:
          TutorialFirstTouchModeOrFirstCheerleadingClub();
          break;

        case TutorialProgressState.Complete:
          EncountCharacterLateManagerScript.instance.EnableObjEncountCharacterLateManager();
          break;
      }
    }
  }

  // 最初チュートリアルの場合
  private IEnumerator TutorialFirst() {
    SideMenuGrayDown();
    TutorialWindowManagerScript.instance.OpenWindowFirstForTutorial(TutorialFlgType.tut_008);
    while (TutorialWindowManagerScript.instance.isOpend) { yield return 0; }
    StartCoroutine(OpenWindowTutorialAmuletSelect());
  }

  /// <summary>
  /// Greys the side menus and shows the tap-a-location prompt with the tutorial sound.
  /// </summary>
  private void TutorialFirstLocationMove() {
    SideMenuGrayDown();
    objWindowTutorialMoveToTapLocation.SetActive(true);
    SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[11], 1);
  }

  /// <summary>
  /// Turns the amulet slot off, greys the side menus and shows the scenario cursor and window.
  /// </summary>
  private void TutorialFirstPlayScenario() {
    DisableTutorialAmulet();
    SideMenuGrayDown();
    objPlayScenarioCursor.SetActive(true);
    objWindowTutorialPlaySenario.SetActive(true);
    SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[11], 1);
  }

  private void TutorialFirstTouchModeOrFirstCheerleadingClub() {
    objWindowTutorialMoveToClub.SetActive(true);
    SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[11], 1);
  }

  /// <summary>
  /// Shows the amulet choice and hides the confirmation. It loads each missing amulet picture one
  /// after another; the loop runs for indexes 0 through 4, five in all, and treats each index as a
  /// CharacterType. Pictures already loaded are kept, so reopening the window loads nothing again.
  /// </summary>
  private IEnumerator OpenWindowTutorialAmuletSelect() {
    objWindowTutorialAmuletSelect.SetActive(true);
    objWindowTutorialCheckUseAmulet.SetActive(false);

    int lengthCharaType = 4;
    for (int index = 0; index <= lengthCharaType; index++) {
      if (listUiTextureAmuletItemSelect[index].mainTexture == null) {
        yield return StartCoroutine(LoadAmuletItemTexture((CharacterType)index, listUiTextureAmuletItemSelect[index]));
      }
    }

    SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[11], 1);
  }

  /// <summary>
  /// Each tutorial amulet button records its character for the server request and as the mini-game
  /// character, which SaveSelectLastCharacterState stores later, then opens the confirmation.
  /// </summary>
  public void OnClickIconTutorialSelectAmuletHaruka() {
    taskCharacterType = CharacterType.Haruka;
    GameParameterManegerScript.instance.PlayerParameters.MiniGameCharacterName = CheerleadingClubInfoScript.CharacterName.遙香;
    StartCoroutine(OpenWindowTutorialCheckUseAmulet(taskCharacterType));
  }

  public void OnClickIconTutorialSelectAmuletMiyu() {
    taskCharacterType = CharacterType.Miyu;
    GameParameterManegerScript.instance.PlayerParameters.MiniGameCharacterName = CheerleadingClubInfoScript.CharacterName.美夢;
    StartCoroutine(OpenWindowTutorialCheckUseAmulet(taskCharacterType));
  }

  public void OnClickIconTutorialSelectAmuletSakumi() {
    taskCharacterType = CharacterType.Sakumi;
    GameParameterManegerScript.instance.PlayerParameters.MiniGameCharacterName = CheerleadingClubInfoScript.CharacterName.咲美;
    StartCoroutine(OpenWindowTutorialCheckUseAmulet(taskCharacterType));
  }
  public void OnClickIconTutorialSelectAmuletHibiki() {
    taskCharacterType = CharacterType.Hibiki;
    GameParameterManegerScript.instance.PlayerParameters.MiniGameCharacterName = CheerleadingClubInfoScript.CharacterName.響;
    StartCoroutine(OpenWindowTutorialCheckUseAmulet(taskCharacterType));
  }

  public void OnClickIconTutorialSelectAmuletKyoko() {
    taskCharacterType = CharacterType.Kyouko;
    GameParameterManegerScript.instance.PlayerParameters.MiniGameCharacterName = CheerleadingClubInfoScript.CharacterName.恭子;
    StartCoroutine(OpenWindowTutorialCheckUseAmulet(taskCharacterType));
  }

  /// <summary>
  /// LoadAmuletItemTexture sets isLoadTexture before its first yield, so the wait below cannot pass
  /// before the load has begun. Afterwards only the icon whose index equals the character's int
  /// value stays active, and the message is filled with that character's name.
  /// </summary>
  private IEnumerator OpenWindowTutorialCheckUseAmulet(CharacterType characterType) {
    StartCoroutine(LoadAmuletItemTexture(characterType, uiTextureTutorialAmuletItem));

    while (isLoadTexture) { yield return 0; }

    int targetIndex = (int)characterType;
    for (int index = 0; index < listCharaIcon.Count; index++) {
      if (index == targetIndex) {
        listCharaIcon[index].SetActive(true);
      } else {
        listCharaIcon[index].SetActive(false);
      }
    }

    uiLabelWindowTutorialCheckUseAmulet.text = string.Format(FORMAT_TUTORIAL_CHECK_USE_AMULET, arrayAmuletMessage[targetIndex]);
    objWindowTutorialAmuletSelect.SetActive(false);
    objWindowTutorialCheckUseAmulet.SetActive(true);
    SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[11], 1);
  }

  /// <summary>
  /// The tutorial stage only moves forward when the server accepts the chosen amulet; both cancel
  /// and reopen go back to the choice window.
  /// </summary>
  public void OnClickButtonWindowTutorialCheckUseAmuletOk() {
    StartCoroutine(APIRequestTutorialUseAmulet());
  }

  public void OnClickButtonWindowTutorialCheckUseAmuletCancel() {
    StartCoroutine(OpenWindowTutorialAmuletSelect());
  }

  public void OnClickButtonWindowTutorialAmulet() {
    StartCoroutine(OpenWindowTutorialAmuletSelect());
  }

  /// <summary>
  /// Refreshes the user info so the newly granted amulet is shown; the tutorial windows do not
  /// reopen, because CheckTutorialState has already run.
  /// </summary>
  public void OnClickButtonWindowTutorialMoveToTapLocationOk() {
    objWindowTutorialMoveToTapLocation.SetActive(false);
    SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[12], 1);
    StartCoroutine(APIReflectionUserInfo());
  }

  // アイテム画像取得
  private IEnumerator LoadAmuletItemTexture(CharacterType characterType, UITexture uiTextureItem) {
    isLoadTexture = true;
    string urlPath = string.Format(FORMAT_ITEM_AMULET_TEXTURE_PATH, AMULET_ITEM_KEYS[(int)characterType]);
    resourceLoadForWWWScript.Load(urlPath);
    while (resourceLoadForWWWScript.IsAccess) {
      yield return 0;
    }
    Texture2D tex2d = resourceLoadForWWWScript.GetTexture2D();
    if (tex2d != null) {
      uiTextureItem.mainTexture = tex2d;
      uiTextureItem.width = tex2d.width;
      uiTextureItem.height = tex2d.height;
    }
    isLoadTexture = false;
  }

  /// <summary>
  /// Called when the recovery timer ends. Below maximum it adds one point; at or above maximum it
  /// clamps to the maximum and clears CountEnd, so Update stops calling it. While still below
  /// maximum the timer restarts at 600; for example 4 of 10 becomes 5 with a new 600 timer, while 9
  /// of 10 becomes 10 and the timer keeps its current value.
  /// </summary>
  private void StaminaRecovery() {
    int actionPoint = GameParameterManegerScript.instance.PlayerParameters.ActionPoint;

    if (actionPoint >= GameParameterManegerScript.instance.PlayerParameters.ActionPointMax) {
      actionPoint = GameParameterManegerScript.instance.PlayerParameters.ActionPointMax;
      RecoveryTimerManager.instance.CountEnd = false;
    } else {
      actionPoint++;
    }
    GameParameterManegerScript.instance.PlayerParameters.ActionPoint = actionPoint;
    ObjLifePoit.GetComponent<CreateGraphicFontNumberObjectForNGUIScript>().ValueForInt = actionPoint;

    // 回復後の回復時間が-1秒になった時の処理対応
    int nowRecoveryTime = RecoveryTimerManager.instance.GetRecoveryTime();
    if (actionPoint < GameParameterManegerScript.instance.PlayerParameters.ActionPointMax
       || (nowRecoveryTime <= 0 && actionPoint < GameParameterManegerScript.instance.PlayerParameters.ActionPointMax)) {
      nowRecoveryTime = 600;
    }
    RecoveryTimerManager.instance.SetTimerObject(uiMaster, timerPos, 2, nowRecoveryTime);
  }

  /// <summary>
  /// Deducts val points only when the current value is above 0 and stays at 0 or more. For example
  /// 5 with val 2 leaves 3 and returns true; 1 would leave -1, so nothing changes and it returns
  /// false. On success the display is updated, further location taps are blocked and the timer
  /// restarts at 600.
  /// </summary>
  private bool StartStaminaConsumption(int val) {
    StaminaNow = GameParameterManegerScript.instance.PlayerParameters.ActionPoint;
    StaminaEnd = StaminaNow - val;

    if (StaminaNow > 0 && StaminaEnd >= 0) {
      StaminEffectFlag = true;
      ObjLifePoit.GetComponent<CreateGraphicFontNumberObjectForNGUIScript>().ValueForInt = StaminaEnd;
      GameParameterManegerScript.instance.PlayerParameters.ActionPoint = StaminaEnd;

      // スタミナポイントが最大値の場合タイマーを残すと正しく表示されないので対応
      RecoveryTimerManager.instance.SetTimerObject(uiMaster, timerPos, 2, 600);
    } else {
      return false;
    }

    return true;
  }

  /// <summary>
  /// SCENARIO marks the next play as a campaign scenario and TOUCH clears that mark, so the flag
  /// always matches the scene entered; NON leaves both untouched.
  /// </summary>
  private void NextSceneCheck(NEXT_MODE mode) {
    switch (mode) {
      case NEXT_MODE.SCENARIO:
        End();
        SetCampaignScenario();
        SceneManagerScript.instance.ChangeNextScene(SceneManagerScript.SceneName.Scene_ScenarioMode.ToString());
        break;

      case NEXT_MODE.TOUCH:
        End();
        GameParameterManegerScript.instance.IsPlayCampaignScenario = false;
        SceneManagerScript.instance.ChangeNextScene(SceneManagerScript.SceneName.Scene_EventTouchMode.ToString());
        break;
    }
  }

  //ステータスの設定を行う。
  public void UISettingStamina(GameObject Max, GameObject point) {
    int action = GameParameterManegerScript.instance.PlayerParameters.ActionPoint;
    int action_max = GameParameterManegerScript.instance.PlayerParameters.ActionPointMax;
    Max.GetComponent<CreateGraphicFontNumberObjectForNGUIScript>().ValueForInt = action_max;
    point.GetComponent<CreateGraphicFontNumberObjectForNGUIScript>().ValueForInt = action;
  }

  /// <summary>
  /// Loads the chosen amulet icon through a new loader component added on each call, then replaces
  /// the empty slot background with it. Tier 0 shows the UP sprite without a glow, tier 1 shows the
  /// big UP sprite and makes the location buttons glow, and any other value only stops the glow.
  /// The load gate opens at the end whether or not a texture came back.
  /// </summary>
  private IEnumerator CreateMoveItemIcon() {
    IsMoveItemTexLoadEnd = false;
    string urlPath = defineManagerScript.ItemIconResourcePath + iMoveItemName + ".png";
    ResourceLoadForWWWScript resourceLoadForWWW = gameObject.AddComponent<ResourceLoadForWWWScript>();
    resourceLoadForWWW.Load(urlPath);
    while (resourceLoadForWWW.IsAccess) {
      yield return 0;
    }

    BgUiSprite.SetActive(false);
    ItemTexture.gameObject.SetActive(true);
    ItemTexture.mainTexture = resourceLoadForWWW.GetTexture2D();

    if (iMoveItemValue == 0) {
      ShiningSprite.SetActive(true);
      UPSprite.SetActive(true);
      DisableShiningButtonLocationMove();
    } else if (iMoveItemValue == 1) {
      ShiningSprite.SetActive(true);
      BigUPSprite.SetActive(true);
      EnableShiningButtonLocationMove();
    } else {
      DisableShiningButtonLocationMove();
    }

    IsMoveItemTexLoadEnd = true;
  }

  /// <summary>
  /// Only enables the menu tweens; they play from whatever state they are in before the scene
  /// change.
  /// </summary>
  public void FadeScrollSideMenu() {
    tweenPosSideMenuLeft.enabled = true;
    tweenPosSideMenuRight.enabled = true;
  }

  /// <summary>
  /// On resume, the user info is fetched again unless a request is already running; pausing does
  /// nothing.
  /// </summary>
  void OnApplicationPause(bool pauseStatus) {
    if (pauseStatus) {

    } else {
      if (!bNowAccess) {
        StartCoroutine(APIReflectionUserInfo());
      }
    }
  }

  /// <summary>
  /// True only when the server's day count is strictly larger, for example 5 then 6; an equal or
  /// smaller count returns false.
  /// </summary>
  private bool LogingCheck(int now_deys, int new_deys) {
    if (new_deys > now_deys) {
      return true;
    }
    return false;
  }

  /// <summary>
  /// Greys every right-menu button and the first child icon under it, greys the left-menu buttons,
  /// and enables the two objects that block touches on the menus.
  /// </summary>
  private void SideMenuGrayDown() {
    for (int i = 0; i < objSideMenuRight.transform.childCount; i++) {
      Transform ChildTransform = objSideMenuRight.transform.GetChild(i);
      ChildTransform.GetComponent<UISprite>().color = Color.gray;
      ChildTransform.GetChild(0).GetComponent<UISprite>().color = Color.gray;//背景のアイコンもグレーに
    }

    for (int i = 0; i < objSideMenuLeft.transform.childCount; i++) {
      Transform ChildTransform = objSideMenuLeft.transform.GetChild(i);
      ChildTransform.GetComponent<UISprite>().color = Color.gray;
    }

    objTouchBlockSideMenuLeft.SetActive(true);
    objTouchBlockSideMenuRight.SetActive(true);
  }

  /// <summary>
  /// Sends the FirstLocationMove tutorial stage and, on an OK reply, runs the first tutorial
  /// sequence again.
  /// </summary>
  private IEnumerator APIRequestTutorialFirstLocationMove() {
    //チュートが初期値なら900に変更
    string url = "general/set_tutorial.php";
    System.Collections.Hashtable param = new System.Collections.Hashtable();
    param.Add("tutorial", ((int)TutorialProgressState.FirstLocationMove).ToString());

    HttpAccessApiManagerScript.instance.HttpAccessStart(url,
                                                         param,
                                                         HttpAccessApiManagerScript.IndicatorViewType.DEFAULT);
    while (HttpAccessApiManagerScript.instance.AccessCheck() == false) {
      yield return 0;
    }

    JSONObject json = HttpAccessApiManagerScript.instance.GetDataToJson();
    bool isError = true;
    if (json != null) {
      if (json.GetField("API_STATE") != null) {
        isError = false;
      }
    }

    if (!isError) {
      CheckResultTutorialStateLocationMove(json);
    }
  }

  private void CheckResultTutorialStateLocationMove(JSONObject json) {
    if (json.GetField("API_STATE").str == ErrorCode.OK.ToString()) {
      StartCoroutine(TutorialFirst());
    }
  }

  //おまじないを使用
  private IEnumerator APIRequestTutorialUseAmulet() {
    string url = "general/set_tutorial.php";
    System.Collections.Hashtable param = new System.Collections.Hashtable();
    string charaKey = (string)hashTableCharacterKey[taskCharacterType];
    param.Add("tutorial", ((int)TutorialProgressState.FirstLocationMove).ToString());
    param.Add("param1", charaKey);

    HttpAccessApiManagerScript.instance.HttpAccessStart(url,
                                                         param,
                                                         HttpAccessApiManagerScript.IndicatorViewType.DEFAULT);
    while (HttpAccessApiManagerScript.instance.AccessCheck() == false) {
      yield return 0;
    }

    JSONObject json = HttpAccessApiManagerScript.instance.GetDataToJson();
    bool isError = true;
    if (json != null) {
      if (json.GetField("API_STATE") != null) {
        isError = false;
      }
    }

    if (!isError) {
      CheckTutorialUseAmulet(json);
    }
  }

  /// <summary>
  /// On OK it closes both amulet windows, shows the tap-a-location prompt, starts the
  /// location-button glow and stores the chosen character in PlayerPrefs.
  /// </summary>
  private void CheckTutorialUseAmulet(JSONObject json) {
    if (json.GetField("API_STATE").str == ErrorCode.OK.ToString()) {
      objWindowTutorialAmuletSelect.SetActive(false);
      objWindowTutorialCheckUseAmulet.SetActive(false);
      objWindowTutorialMoveToTapLocation.SetActive(true);
      EnableShiningButtonLocationMove();
      SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[11], 1);
      SaveSelectLastCharacterState();
    }
  }

  /// <summary>
  /// Sends the FirstPlayScenarioEnd stage; a reply holding API_STATE is passed to
  /// CheckTutorialFirstPlayScenario.
  /// </summary>
  private IEnumerator APIRequestTutorialTouchModeOrFirstCheerleadingClub() {
    string url = "general/set_tutorial.php";
    System.Collections.Hashtable param = new System.Collections.Hashtable();
    param.Add("tutorial", ((int)TutorialProgressState.FirstPlayScenarioEnd).ToString());

    HttpAccessApiManagerScript.instance.HttpAccessStart(url,
                                                         param,
                                                         HttpAccessApiManagerScript.IndicatorViewType.DEFAULT);
    while (HttpAccessApiManagerScript.instance.AccessCheck() == false) {
      yield return 0;
    }

    JSONObject json = HttpAccessApiManagerScript.instance.GetDataToJson();
    bool isError = true;
    if (json != null) {
      if (json.GetField("API_STATE") != null) {
        isError = false;
      }
    }

    if (!isError) {
      CheckTutorialFirstPlayScenario(json);
    }
  }

  private void CheckTutorialFirstPlayScenario(JSONObject json) {
  }

  /// <summary>
  /// Sets the first character as the mini-game character, records MyRoom as the source scene kind,
  /// then slides the menus out before changing scene.
  /// </summary>
  public void OnClickButtonCheeringClub() {
    SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[0], 1);
    GameParameterManegerScript.instance.PlayerParameters.MiniGameCharacterName = CheerleadingClubInfoScript.CharacterName.遙香;
    GameParameterManegerScript.instance.CommonCampaignParameters.CheerleadingClubTransitionSourceScene
      = CheerleadingClubTransitionSourceSceneKind.MyRoom;
    FadeScrollSideMenu();
    SceneManagerScript.instance.ChangeNextScene(SceneManagerScript.SceneName.Scene_CheerleadingClubTop.ToString());
  }

  public void OnClickButtonTutorialPlayScenarioOk() {
    objWindowTutorialPlaySenario.SetActive(false);
    SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[12], 1);
  }

  /// <summary>
  /// Pairs each CharacterType with defineManagerScript.CharacterKey in the same 0 to 4 order that
  /// SetUpCpLevel uses.
  /// </summary>
  private void InitTutorialHashCharaKey() {
    hashTableCharacterKey.Add(CharacterType.Haruka, defineManagerScript.CharacterKey[0]);
    hashTableCharacterKey.Add(CharacterType.Miyu, defineManagerScript.CharacterKey[1]);
    hashTableCharacterKey.Add(CharacterType.Sakumi, defineManagerScript.CharacterKey[2]);
    hashTableCharacterKey.Add(CharacterType.Hibiki, defineManagerScript.CharacterKey[3]);
    hashTableCharacterKey.Add(CharacterType.Kyouko, defineManagerScript.CharacterKey[4]);
  }

  /// <summary>
  /// Restarts every glow tween from its start so all location buttons pulse in step.
  /// </summary>
  private void EnableShiningButtonLocationMove() {
    foreach (TweenColor tweenColor in listTweenColorLocationMove) {
      tweenColor.ResetToBeginning();
      tweenColor.enabled = true;
      tweenColor.Play(true);
    }
  }

  /// <summary>
  /// Only disables the tweens, so each button keeps the colour it had when stopped.
  /// </summary>
  private void DisableShiningButtonLocationMove() {
    foreach (TweenColor tweenColor in listTweenColorLocationMove) {
      tweenColor.enabled = false;
    }
  }

  /// <summary>
  /// Disables every location button and greys its Point and Background/Label sprites; FindChild
  /// returns null if a child is missing, and the call after it would then throw.
  /// </summary>
  private void DisableLocationMoveButton() {
    foreach (GameObject go in listLocationMoveButtons) {
      go.GetComponent<UIButton>().isEnabled = false;
      go.transform.FindChild("Point").GetComponent<UISprite>().color = Color.gray;
      go.transform.FindChild("Background/Label").GetComponent<UISprite>().color = Color.gray;
    }
  }

  /// <summary>
  /// Re-enables one location button and makes its sprites white. It turns off UIButtonScale so that
  /// only the TweenScale, played from its start, changes the button's scale.
  /// </summary>
  private void SetLocationType(LocationType locationType) {
    GameObject go = LocButtons[((int)locationType)];
    go.GetComponent<UIButton>().isEnabled = true;
    go.transform.FindChild("Point").GetComponent<UISprite>().color = Color.white;
    go.transform.FindChild("Background/Label").GetComponent<UISprite>().color = Color.white;
    go.GetComponent<UIButtonScale>().enabled = false;
    TweenScale tweenScale = go.GetComponent<TweenScale>();
    tweenScale.enabled = true;
    tweenScale.ResetToBeginning();
    tweenScale.Play(true);
  }

  /// <summary>
  /// Skipped in the FirstMyRoom stage, where the amulet is still to be chosen; otherwise it hides
  /// the amulet icon and sprites and disables the slot button, greying its label.
  /// </summary>
  private void DisableTutorialAmulet() {
    if (tutorialProgressState != TutorialProgressState.FirstMyRoom) {
      BgUiSprite.SetActive(true);
      ShiningSprite.SetActive(false);
      BigUPSprite.SetActive(false);
      ItemTexture.gameObject.SetActive(false);
      BgUiSprite.GetComponent<UIButton>().isEnabled = false;
      BgUiSprite.transform.GetChild(0).GetComponent<UILabel>().color = Color.gray;
    }
  }

  private void SaveSelectLastCharacterState() {
    PlayerPrefs.SetString("KeySelectLastCharacter", GameParameterManegerScript.instance.PlayerParameters.MiniGameCharacterName.ToString());
  }

  private void SetCampaignScenario() {
    GameParameterManegerScript.instance.IsPlayCampaignScenario = true;
  }

  /// <summary>
  /// For each entry it finds the matching character key among the first five and stores the
  /// scenario level, the points within the current level, the total points and the derived level.
  /// For example 1234 points give a CpPoint of 34 and level 12, 99 points give level 0, and 3500
  /// points give 35, capped at 30. Entries whose key matches none of the five are skipped.
  /// </summary>
  private void SetUpCpLevel(JSONObject json) {

    for (int i = 0; i < json.Count; i++) {
      for (int j = 0; j < 5; j++) {
        string charName = json[i].GetField("character_key").str;
        if (charName == defineManagerScript.CharacterKey[j]) {
          GameParameterManegerScript.instance.CharacterParameters[j].CpScenarioLevel = (int)json[i].GetField("level").n;
          GameParameterManegerScript.instance.CharacterParameters[j].CpPoint = (int)json[i].GetField("point").n % 100;
          long pointTotal = (long)json[i].GetField("point").n;
          int charaLevel = 0;
          if (pointTotal >= 100) {
            charaLevel = (int)(pointTotal / 100);
            if (charaLevel >= CAMPAGIN_LEVEL_MAX) {
              charaLevel = CAMPAGIN_LEVEL_MAX;
            }
          }
          GameParameterManegerScript.instance.CharacterParameters[j].CpPointTotal = pointTotal;
          GameParameterManegerScript.instance.CharacterParameters[j].CpLevel = charaLevel;

          break;
        }
      }
    }
  }

  /// <summary>
  /// Builds the logo path from the campaign key and loads it with the loader component fetched by
  /// GetComponent; a null texture leaves the logo as it was.
  /// </summary>
  private IEnumerator LoadTextureCampaginLogo() {
    uiTextureCampaginLogo = objTextureCampaginLogo.GetComponent<UITexture>();
    string FORMAT_CAMPAGIN_LOGO_TEXTURE_PATH = "/Resources/texture/ui_{0}_title.png";
    ResourceLoadForWWWScript resourceLoadForWWW = gameObject.GetComponent<ResourceLoadForWWWScript>();
    string urlCampaginLogo = string.Format(FORMAT_CAMPAGIN_LOGO_TEXTURE_PATH, GameParameterManegerScript.instance.CommonCampaignParameters.CampaignKey);
    resourceLoadForWWW.Load(urlCampaginLogo);
    while (resourceLoadForWWW.IsAccess) {
      yield return 0;
    }
    Texture2D tex2dItem = resourceLoadForWWW.GetTexture2D();
    if (tex2dItem != null) {
      uiTextureCampaginLogo.mainTexture = tex2dItem;
      uiTextureCampaginLogo.width = tex2dItem.width;
      uiTextureCampaginLogo.height = tex2dItem.height;
    }
  }

  /// <summary>
  /// Any id not listed keeps the starting colour, so an unknown character falls back to
  /// HARUKA_COLOR.
  /// </summary>
  public void SetAmuletParticleColor(Items_TargetCharacterId charaID) {
    Color color = HARUKA_COLOR;

    switch (charaID) {
      case Items_TargetCharacterId.cha_hal:
        color = HARUKA_COLOR;
        break;
      case Items_TargetCharacterId.cha_miy:
        color = MIYU_COLOR;
        break;
      case Items_TargetCharacterId.cha_sak:
        color = SAKUMI_COLOR;
        break;
      case Items_TargetCharacterId.cha_hib:
        color = HIBIKI_COLOR;
        break;
      case Items_TargetCharacterId.cha_kyo:
        color = KYOKO_COLOR;
        break;
    }

    AmuletParticle.particleSystem.startColor = color;
  }
}
