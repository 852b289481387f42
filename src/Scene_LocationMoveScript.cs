/*
 * Drives the school map scene, where the player picks a location, sees which heroines are there,
 * and either starts a story scenario with one of them or goes to touch mode. Start loads the
 * encounter table, the background textures and the item window images one after another. At the
 * same time APIReflectionUserInfo fetches stamina, character data, items and any active amulet
 * from the server. Update waits until both sides report done, then fades in, shows the UI and lays
 * out the location buttons. The serialized tutorial state decides which guide windows, cursors and
 * disabled buttons appear, and the button handlers end in ColNextScene, which reports the move to
 * the server before changing scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BaseClass;

public class Scene_LocationMoveScript : Scene_BaseScript<Scene_LocationMoveScript> {
    /// <summary>
    /// Filled with one entry of AMULET_ITEM_KEYS to build the texture path that the tutorial amulet
    /// icons are loaded from.
    /// </summary>
    const string FORMAT_ITEM_AMULET_TEXTURE_PATH = "/Resources/texture/{0}.png";
    const string FORMAT_TUTORIAL_CHECK_USE_AMULET = "{0}のおまじないを使用しますか?";
    /// <summary>
    /// Added to the amulet particle material's render queue at the end of Start, so the particle
    /// draws later than its material's default order.
    /// </summary>
    public const int RENDER_QUEUE = 8;

    /// <summary>
    /// Indexed by (int)CharacterType in LoadAmuletItemTexture, so the five entries must stay in the
    /// same order as the first five character types.
    /// </summary>
    static readonly string[] AMULET_ITEM_KEYS = {
        "itm_b006",
        "itm_b007",
        "itm_b008",
        "itm_b009",
        "itm_b010",
    };

    [SerializeField]
    string STR_SELECT_LOCATION_MASSAGE;
    [SerializeField]
    string STR_SELECT_LOCATION_TITLE = "場所選択の確認";
    [SerializeField]
    string STR_STAMINA_NOT_TITLE;
    /// <summary>
    /// Indexed by (int)LocationType in the confirm dialogs, so its order must match the enum's
    /// values.
    /// </summary>
    string[] STR_LOCATION_LIST = { "教室", "廊下", "校庭", "屋上", "階段", "中庭", "図書室", "音楽室", "体育館", "保健室", "学校外" };

    //場所移動時に編集するもの
    public bool bLoadEnd;
    /// <summary>
    /// True while a server request started by this scene is running; OnApplicationPause checks it
    /// so that resuming the app does not start a second user info request on top of one already in
    /// flight.
    /// </summary>
    bool bNowAccess;

    //表示するオブジェクト
    [SerializeField]
    GameObject ObjLifeMax;
    [SerializeField]
    GameObject ObjLifePoit;
    [SerializeField]
    GameObject[] LocButtons;
    [SerializeField]
    string[] slockflag;

    BackgroundTextureManager back_tex;
    /// <summary>
    /// Rows are picked by the amulet's target character id minus 2, and columns by strength: column
    /// 0 for a bonus of 50 or less, column 1 above 50. The chosen item key names the icon that
    /// CreateMoveItemIcon loads.
    /// </summary>
    string[,] AmuletTexterName = {
        { "itm_b001", "itm_b006" },
        { "itm_b002", "itm_b007" },
        { "itm_b003", "itm_b008" },
        { "itm_b004", "itm_b009" },
        { "itm_b005", "itm_b010" }
    };
    Scene_LocationEncounterTable enc_tbl;
    Scene_LocationWindow window_Manager;
    Scene_LocationWindowItem windowItem_Manager;
    /// <summary>
    /// Character key of the active amulet as sent by the server, or empty when no amulet is active.
    /// </summary>
    string sMoveItemChara;
    /// <summary>
    /// Amulet strength: -1 means no amulet, 0 a normal bonus and 1 a large bonus; it picks the
    /// AmuletTexterName column and which UP sprite is shown.
    /// </summary>
    int iMoveItemValue;
    string iMoveItemName;
    /// <summary>
    /// Gates the fade-in in Update. It is set true right away when there is no amulet, or only
    /// after CreateMoveItemIcon finishes loading the icon when there is one.
    /// </summary>
    bool bMoveItemTexLoadEnd;
    public bool IsMoveItemTexLoadEnd
    {
        get
        {
            return bMoveItemTexLoadEnd;
        }
        set
        {
            bMoveItemTexLoadEnd = value;
        }
    }

    [SerializeField]
    GameObject uiMaster;

    [SerializeField]
    UITexture ItemTexture;
    [SerializeField]
    GameObject ShiningSprite;
    [SerializeField]
    GameObject UPSprite;
    [SerializeField]
    GameObject BigUPSprite;
    [SerializeField]
    GameObject BgUiSprite;

    /// <summary>
    /// Action points taken for a location move with nobody there; both SelectLocation and
    /// OnClicGoTouchMode compare the current points against it.
    /// </summary>
    int iConsumptionStamina = 2;
    /// <summary>
    /// Local position at which RecoveryTimerManager places the recovery timer under uiMaster, each
    /// time the timer is reset.
    /// </summary>
    Vector3 timerPos = new Vector3(510.0f, 236.0f, 0.0f);

    [SerializeField]
    List<GameObject> listCharaIcon;
    [SerializeField]
    GameObject objSideMenuLeft;
    [SerializeField]
    GameObject objSideMenuRight;
    [SerializeField]
    GameObject objTouchBlockSideMenuLeft;
    [SerializeField]
    GameObject objTouchBlockSideMenuRight;

    TweenPosition tweenPosSideMenuLeft;
    TweenPosition tweenPosSideMenuRight;

    /// <summary>
    /// Indexed by (int)CharacterType to fill FORMAT_TUTORIAL_CHECK_USE_AMULET in the tutorial
    /// confirm window.
    /// </summary>
    string[] arrayAmuletMessage = {"遙香", "美夢", "咲美", "響", "恭子"};
    [SerializeField]
    List<TweenColor> listTweenColorLocationMove = new List<TweenColor>();
    [SerializeField]
    List<GameObject> listLocationMoveButtons = new List<GameObject>();

    /// <summary>
    /// Maps each CharacterType to its server character key. It is filled once in Start and read by
    /// APIRequestTutorialUseAmulet.
    /// </summary>
    Hashtable hashTableCharacterKey = new Hashtable();

    [SerializeField]
    GameObject objWindowTutorialAmuletSelect;
    [SerializeField]
    GameObject objWindowTutorialCheckUseAmulet;
    [SerializeField]
    GameObject objWindowTutorialMoveToTapLocation;
    [SerializeField]
    GameObject objWindowTutorialPlaySenario;
    [SerializeField]
    GameObject objWindowTutorialMoveToClub;

    [SerializeField]
    UILabel uiLabelWindowTutorialCheckUseAmulet;
    [SerializeField]
    UITexture uiTextureTutorialAmuletItem;

    [SerializeField]
    List<UITexture> listUiTextureAmuletItemSelect;
    /// <summary>
    /// Character picked in the tutorial amulet selection, kept between the icon tap, the confirm
    /// window and the server request.
    /// </summary>
    GameManager.CharacterType taskCharacterType;

    [SerializeField]
    GameObject objPlayScenarioCursor;
    /// <summary>
    /// Set only at the end of Start. Until then Update does nothing, so the setup state machine
    /// never reads components that are not loaded yet.
    /// </summary>
    bool isStart = false;
    JSONObject jsonPlayerData;
    GameManager.ResourceLoadForWWWScript resourceLoadForWWWScript;
    /// <summary>
    /// Parsed from the server's player data in CheckTutorialState. It stays NotStart until then,
    /// which leaves every tutorial-only branch inactive.
    /// </summary>
    GameManager.TutorialProgressState tutorialProgressState = GameManager.TutorialProgressState.NotStart;

    /// <summary>
    /// Makes CheckTutorialState act only once per scene, even though APIReflectionUserInfo runs
    /// again each time the app resumes.
    /// </summary>
    bool isOpenTutorialWindow = false;
    [SerializeField]
    GameObject objButtonGoToTouchMode;

    /// <summary>
    /// Amulet particle colors, one for each target character, picked in SetAmuletParticleColor.
    /// </summary>
    Color HARUKA_COLOR = new Color(1.0f, 0.65f, 0.0f, 1.0f);
    Color MIYU_COLOR = new Color(1.0f, 0.4f, 0.6f, 1.0f);
    Color SAKUMI_COLOR = new Color(0.0f, 1.0f, 0.0f, 1.0f);
    Color HIBIKI_COLOR = new Color(1.0f, 0.5f, 1.0f, 1.0f);
    Color KYOKO_COLOR = new Color(0.0f, 0.75f, 1.0f, 1.0f);

    public override void OnInitialize()
    {
        
    }

    public override void OnFinalize()
    {
        // Hides the late-encounter overlay when the scene is torn down, so it does not stay on
        // screen in the next scene.
        SingletonMonoBehaviourScript<EncountCharacterLateManagerScript>.instance.DisableObjEncountCharacterLateManager();
    }

    // Use this for initialization
    IEnumerator Start () {
        // The shine tweens may be enabled in the editor, so they are stopped first; the amulet or
        // tutorial code turns them back on if needed.
        DisableShiningButtonLocationMove();
        objPlayScenarioCursor.SetActive(false);

        // Hashtable.Add throws on a duplicate key, so this must run only once, which Start
        // guarantees.
        InitTutorialHashCharaKey();
        resourceLoadForWWWScript = GetComponent<GameManager.ResourceLoadForWWWScript>();
        if (resourceLoadForWWWScript == null)
        {
            resourceLoadForWWWScript = gameObject.AddComponent<GameManager.ResourceLoadForWWWScript>();
        }
        tweenPosSideMenuLeft = objSideMenuLeft.GetComponent<TweenPosition>();
        tweenPosSideMenuRight = objSideMenuRight.GetComponent<TweenPosition>();

        Utage.SoundManager.GetInstance().PlayBGM(GameManager.BGM_No.HeroTheme);

        // Runs in parallel with the loads below; its completion is signaled through bLoadEnd
        // rather than awaited here.
        StartCoroutine(APIReflectionUserInfo());

        enc_tbl = this.gameObject.GetComponent<Scene_LocationEncounterTable>();
        back_tex = this.gameObject.GetComponent<BackgroundTextureManager>();
        window_Manager = this.gameObject.GetComponent<Scene_LocationWindow>();
        windowItem_Manager = this.gameObject.GetComponent<Scene_LocationWindowItem>();

        enc_tbl.jsonTagName = "encount_table";
        enc_tbl.resourcePath = "/Resources/data/IzumiEncounterTable.json";
        // The encounter table must be fully loaded before anything else, because later steps and
        // Update query it through End().
        StartCoroutine(enc_tbl.JsonDownLoad());
        while (!enc_tbl.End())
        {
            yield return 0;
        }

        sMoveItemChara = string.Empty;
        iMoveItemValue = 0;
        IsMoveItemTexLoadEnd = false;
        // The first background load must finish before the item window images start. Each wait
        // polls a flag that the started coroutine sets when it is done.
        StartCoroutine(back_tex.ImageLoad("bac_a027.png"));
        while (!back_tex.IsLoadEnd)
        {
            yield return 0;
        }
        // The same windowItem_Manager loads the amulet and then the stamina images, so the second
        // load may only start once IsEnd reports the first one finished.
        StartCoroutine(windowItem_Manager.ImageLoad(Scene_LocationWindowItem.ITEM_TYPE.AMULET));
        while (!windowItem_Manager.IsEnd())
        {
            yield return 0;
        }
        StartCoroutine(windowItem_Manager.ImageLoad(Scene_LocationWindowItem.ITEM_TYPE.STAMINA));
        while (!windowItem_Manager.IsEnd())
        {
            yield return 0;
        }

        // Loads every location background that ColSelectLocation later shows in its confirm
        // dialog.
        StartCoroutine(back_tex.ImageLoadAll());
        while (!back_tex.IsLoadEnd)
        {
            yield return 0;
        }

        // Clears any location left over from an earlier visit; SelectLocation sets it again when a
        // location is tapped.
        SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.LocationID = GameManager.LocationType.NON;

        isStart = true;
        AmuletParticle.renderer.material.renderQueue = AmuletParticle.renderer.material.renderQueue + RENDER_QUEUE;
    }

    /// <summary>
    /// Builds the location buttons from the current encounter table. Each location with at least
    /// one heroine gets its button turned on, the heroines' small figures placed next to it, and a
    /// pulsing scale tween. Locations with nobody there are left as they were.
    /// </summary>
    void SetUpDispLoctionButton()
    {
        enc_tbl.MakeNowEncountTable();

        List<GameManager.CharacterType> charalist = new List<GameManager.CharacterType>();


        // In the scenario tutorial steps all location buttons are grayed first; SetLocationType
        // below then re-enables only those where someone is waiting.
        if (tutorialProgressState == GameManager.TutorialProgressState.TouchModeEnd
            || tutorialProgressState == GameManager.TutorialProgressState.FirstPlayScenario)
        {
            DisableLocationMoveButton();
        }


        foreach (GameManager.LocationType id in System.Enum.GetValues(typeof(GameManager.LocationType)))
        {
            // NON is not a real location and has no entry in LocButtons.
            if (id == GameManager.LocationType.NON) continue;
            
            enc_tbl.GetEncountChara(id, ref charalist); //お出迎えする人を取得

            if (charalist.Count >= 1)
            {
                LocButtons[(int)id].SetActive(true);
                Vector3 buttonpos = LocButtons[(int)id].transform.localPosition;
                // Figures are spaced 30 units apart to the right of the button; with three
                // heroines they sit at x, x+30 and x+60 at the button's height.
                for (int i = 0; i < charalist.Count; i++)
                {
                    this.gameObject.GetComponent<Scene_LocationSDChara>().Set(charalist[i], (buttonpos.x + (i * 30)), buttonpos.y);
                }

                SetLocationType(id);
            }

            // The same list is reused for every location, so it is cleared before GetEncountChara
            // fills it again.
            charalist.Clear();
        }
    }

    //------------------------------------------------------------------------------------------------------------------------
    //UPDATEメソッド
    //場所移動時に編集するもの
    void Update()
    {
        // Runs a small setup state machine: it waits for Start, then for the server data and the
        // amulet icon, fades in once and builds the UI. After that, each frame it only applies
        // stamina recovery ticks.
        if (!isStart)
        {
            return;
        }

        // First frame after Start finishes: marks the first stage done and keeps iSAllSetup false,
        // so location taps stay blocked until the fade-in below.
        if (enc_tbl.End() && !setup2 && back_tex.IsLoadEnd)
        {
            iSAllSetup = false;
            setup2 = true;
            return;
        }
        else if (enc_tbl.End() && !iSAllSetup && setup2 && bLoadEnd && back_tex.IsLoadEnd && IsMoveItemTexLoadEnd)
        {
            if (SingletonMonoBehaviourScript<GameManager.ScreenFadeManagerScript>.instance.FadeIn())
            {
                // bLoadEnd is reset so the flag can signal the next server request; iSAllSetup
                // already keeps this branch from running again.
                bLoadEnd = false;
                uiMaster.SetActive(true);
                iSAllSetup = true;
                SetUpDispLoctionButton();

                SingletonMonoBehaviourScript<TutorialWindowManagerScript>.instance.OpenWindowFirstForTutorial(GameManager.TutorialFlgType.tut_008);
            }
            return;
        }

        // Recovery runs only once setup is past the branches above. While setup waits for data or
        // the fade, the early returns skip it.
        if (SingletonMonoBehaviourScript<GameManager.RecoveryTimerManager>.instance.CountEnd)
        {
            StaminaRecovery();
        }
    }

    //場所移動時に編集するもの
    void End()
    {
    }

    //キャラ情報ボタン
    public void ClickHeroineInfoButton()
    {   
        // Each side menu button follows the same order: slide the side menus out, play the tap
        // sound, then change scene.
        End();

        FadeScrollSideMenu();

        Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0]);

        SingletonMonoBehaviourScript<GameManager.SceneManagerScript>.instance.ChangeNextScene(GameManager.SceneManagerScript.SceneName.Scene_HeroineInformation.ToString());
    }

    //思いでシナリオボタン
    public void ClickMemoryScenarioButton()
    {
        End();

        FadeScrollSideMenu();

        Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0]);

        SingletonMonoBehaviourScript<GameManager.SceneManagerScript>.instance.ChangeNextScene(GameManager.SceneManagerScript.SceneName.Scene_MemoryScenario.ToString());
    }

    //ショップボタン
    public void ClickShopButton()
    {
        End();

        FadeScrollSideMenu();

        Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0]);

        // The shop is opened in item shop mode.
        SingletonMonoBehaviourScript<GameManager.SceneManagerScript>.instance.ChangeNextScene(GameManager.SceneManagerScript.SceneName.Scene_Shop.ToString(), GameManager.SceneShopMode.ItemShop);
    }

    //タッチデータボタン
    public void ClickTouchDataButton()
    {
        End();

        FadeScrollSideMenu();

        Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0]);

        SingletonMonoBehaviourScript<GameManager.SceneManagerScript>.instance.ChangeNextScene(GameManager.SceneManagerScript.SceneName.Scene_TouchDetail.ToString());
    }

    //自分の部屋に戻るボタン
    public void ClickReturnButton()
    {
        End();

        FadeScrollSideMenu();

        Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0]);

        SingletonMonoBehaviourScript<GameManager.SceneManagerScript>.instance.ChangeNextScene(GameManager.SceneManagerScript.SceneName.Scene_MyRoom.ToString());
    }

    public void ClassroomButton()
    {
        // Every location button first updates the tutorial cursor and the touch-mode button, then
        // takes the shared SelectLocation path.
        ToggleTutorialFirstPlayScenarioCursorLocation();

        SelectLocation(GameManager.LocationType.CLASSROOM);
    }

    public void SchoolyardButton()
    {
        ToggleTutorialFirstPlayScenarioCursorLocation();

        SelectLocation(GameManager.LocationType.SCHOOLYARD);
    }

    public void StairsButton()
    {
        ToggleTutorialFirstPlayScenarioCursorLocation();

        SelectLocation(GameManager.LocationType.STAIRS);
    }

    public void RooftopButton()
    {
        ToggleTutorialFirstPlayScenarioCursorLocation();

        SelectLocation(GameManager.LocationType.ROOFTOP);
    }

    public void CorridorButton()
    {
        ToggleTutorialFirstPlayScenarioCursorLocation();

        SelectLocation(GameManager.LocationType.CORRIDOR);
    }

    public void CourtyardButton()
    {
        ToggleTutorialFirstPlayScenarioCursorLocation();

        SelectLocation(GameManager.LocationType.COURTYARD);
    }

    public void LibraryroomButton()
    {
        ToggleTutorialFirstPlayScenarioCursorLocation();

        SelectLocation(GameManager.LocationType.LIBRARYROOM);
    }

    public void GymnasiumButton()
    {
        ToggleTutorialFirstPlayScenarioCursorLocation();

        SelectLocation(GameManager.LocationType.GYMNASIUM);
    }

    public void MusicroomButton()
    {
        ToggleTutorialFirstPlayScenarioCursorLocation();

        SelectLocation(GameManager.LocationType.MUSICROOM);
    }

    public void AidroomButton()
    {
        ToggleTutorialFirstPlayScenarioCursorLocation();

        SelectLocation(GameManager.LocationType.AIDROOM);
    }

    public void OutofschoolButton()
    {
        ToggleTutorialFirstPlayScenarioCursorLocation();

        SelectLocation(GameManager.LocationType.OUTOFSCHOOL);
    }

    /// <summary>
    /// Chooses what happens for a tapped location. With nobody there it asks to confirm a move that
    /// costs stamina. With heroines there it opens the character pick window. Taps are ignored
    /// while a stamina deduction is pending or before setup has finished.
    /// </summary>
    void SelectLocation(GameManager.LocationType id)
    {
        if (StaminEffectFlag || !iSAllSetup)
        {
            return;
        }

        // Stored before any window opens. OnClickCancel2 and OnClicGoTouchMode read it back, and
        // ColSelectLocation resets it to NON on cancel.
        SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.LocationID = id;

        List<GameManager.CharacterType> charalist = new List<GameManager.CharacterType>();
        enc_tbl.GetEncountChara(id, ref charalist); //お出迎えする人を取得

        //キャラ出現数が０＝そのスポットに主人公一人だけ
        if (charalist.Count == 0)
        {
            int nowsta = SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.ActionPoint;
            // With 2 required, 1 point opens the stamina item window with add set to true, while 2
            // or more opens the move confirmation.
            if (nowsta < iConsumptionStamina)
            {
                NotStamina(true);
                SingletonMonoBehaviourScript<EncountCharacterLateManagerScript>.instance.DisableObjEncountCharacterLateManager();
            }
            else
            {
                Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0]);
                StartCoroutine(ColSelectLocation(id));
            }
        }
        else
        {
            Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0]);
            SingletonMonoBehaviourScript<EncountCharacterLateManagerScript>.instance.DisableObjEncountCharacterLateManager();
            ColSelectLocationAddScenario(charalist, id);
        }
    }

    /// <summary>
    /// Shows a yes/no dialog with the location's background, polling the system window each frame
    /// until OK or Cancel. OK deducts stamina and, only if that succeeds, reports the move and goes
    /// to touch mode. Cancel clears the stored location. Either way the window is closed at the
    /// end.
    /// </summary>
    IEnumerator ColSelectLocation(GameManager.LocationType id)
    {
        string lac = STR_LOCATION_LIST[(int)id];
        //ウインドウをつくって選択を待つ
        Texture2D tex = back_tex.GetBackTexture(id);

        SingletonMonoBehaviourScript<GameManager.SystemWindowManagerScript>.instance.OpenWindowTex(STR_SELECT_LOCATION_TITLE, "「" + lac + "」" + STR_SELECT_LOCATION_MASSAGE, SystemWindowScript.MessageTextAlignmentID.Top, GameManager.SetButtonID.YESNO_BUTTON, 300, 400, tex);

        GameManager.ButtonID bID = SingletonMonoBehaviourScript<GameManager.SystemWindowManagerScript>.instance.GetButtonID();

        // GetButtonID is polled because the dialog gives no callback; every other value means
        // nothing has been pressed yet.
        while (bID != GameManager.ButtonID.OK && bID != GameManager.ButtonID.Cancel)
        {
            bID = SingletonMonoBehaviourScript<GameManager.SystemWindowManagerScript>.instance.GetButtonID();
            yield return 0;
        }

        if (bID == GameManager.ButtonID.OK)
        {
            if (StartStaminaConsumption(iConsumptionStamina))
            {
                Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0]);
                // A lone move goes to touch mode with CharacterType.Haruka passed as the
                // encountered heroine.
                StartCoroutine(ColNextScene(id, GameManager.CharacterType.Haruka, NEXT_MODE.TOUCH));
            }
        }
        else if (bID == GameManager.ButtonID.Cancel)
        {
            Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[1]);
            SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.LocationID = GameManager.LocationType.NON;
        }

        SingletonMonoBehaviourScript<GameManager.SystemWindowManagerScript>.instance.CloseWindow();
    }

    /// <summary>
    /// In the TouchModeEnd and FirstPlayScenario tutorial steps, tapping a location shows the
    /// scenario cursor and grays out the touch-mode button, so the player is led to a scenario. In
    /// other steps both go back to normal.
    /// </summary>
    void ToggleTutorialFirstPlayScenarioCursorLocation()
    {
        if (tutorialProgressState == GameManager.TutorialProgressState.TouchModeEnd
            || tutorialProgressState == GameManager.TutorialProgressState.FirstPlayScenario)
        {
            objPlayScenarioCursor.SetActive(true);
            objButtonGoToTouchMode.GetComponent<UIButton>().isEnabled = false;
            objButtonGoToTouchMode.transform.GetChild(0).GetComponent<UISprite>().color = Color.gray;
        }
        else
        {
            objPlayScenarioCursor.SetActive(false);
            objButtonGoToTouchMode.transform.GetChild(0).GetComponent<UISprite>().color = Color.white;
            objButtonGoToTouchMode.GetComponent<UIButton>().isEnabled = true;
        }
    }

    /// <summary>
    /// Hides the scenario cursor once a character has been tapped, but only in the two scenario
    /// tutorial steps.
    /// </summary>
    void ToggleTutorialFirstPlayScenarioCursor()
    {
        if ( tutorialProgressState == GameManager.TutorialProgressState.TouchModeEnd
            || tutorialProgressState == GameManager.TutorialProgressState.FirstPlayScenario)
        {
            objPlayScenarioCursor.SetActive(false);
        }
    }

    //キャラをクリック
    public void OnClick_01hal()
    {
        // Each character tap clears the tutorial cursor, then opens the scenario window with that
        // character's display name and type.
        ToggleTutorialFirstPlayScenarioCursor();
        ClickWorkCharaSelect("柏木 遙香", GameManager.CharacterType.Haruka);
    }

    public void OnClick_02miy()
    {
        ToggleTutorialFirstPlayScenarioCursor();
        ClickWorkCharaSelect("河合 美夢", GameManager.CharacterType.Miyu);
    }

    public void OnClick_02sak()
    {
        ToggleTutorialFirstPlayScenarioCursor();
        ClickWorkCharaSelect("野々村 咲美", GameManager.CharacterType.Sakumi);
    }

    public void OnClick_03hib()
    {
        ToggleTutorialFirstPlayScenarioCursor();
        ClickWorkCharaSelect("小椋 響", GameManager.CharacterType.Hibiki);
    }

    public void OnClick_04kyo()
    {
        ToggleTutorialFirstPlayScenarioCursor();
        ClickWorkCharaSelect("氷川 恭子", GameManager.CharacterType.Kyouko);
    }

    /// <summary>
    /// Works out which main-story scenario the character is on from their scenario level, love
    /// level and end flag, and asks whether that scenario has a suspended save. The answer decides
    /// whether the window offers continuing. The type is kept in mSelectCharaType for the start
    /// buttons.
    /// </summary>
    private void ClickWorkCharaSelect(string name, GameManager.CharacterType type)
    {
        bool inter = false;
        GameManager.StoryType storytype = GameManager.StoryType.Main;
        int scelevel = SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.CharacterParameters[(int)type].ScenarioLevel;
        int levellevel = SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.CharacterParameters[(int)type].LoveLevel;
        bool endflg = SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.CharacterParameters[(int)type].ScenarioEndFlg;
        int nowlv = enc_tbl.GetScenarioNowLv(scelevel, levellevel, endflg);
        string scename = Scene_ScenarioStartManager.MakeScenarioName(storytype, type, nowlv);

        inter = SingletonMonoBehaviourScript<GameManager.TextAdvManagerScript>.instance.CheckInterruptionSave( scename);

        mSelectCharaType = type;

        Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0]);

        window_Manager.OpenWindowScenarioSelect(name, inter);
    }

    public void OnClickCancel1()
    {
        Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[1]);

        window_Manager.CloseWindowCharaSelect();

        // The late-encounter overlay comes back only after the tutorial is complete; in earlier
        // steps it stays hidden.
        if (tutorialProgressState == GameManager.TutorialProgressState.Complete)
        {
            SingletonMonoBehaviourScript<EncountCharacterLateManagerScript>.instance.EnableObjEncountCharacterLateManager();
        }
    }

    public void OnClickCancel2()
    {
        // Goes back from the scenario window to the character pick window for the stored location.
        // The window opens on the side set by the location group that ColSelectLocationAddScenario
        // also uses.
        ToggleTutorialFirstPlayScenarioCursorLocation();

        GameManager.LocationType loca = SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.LocationID;
        bool isRightTop = true;
        if (loca == GameManager.LocationType.GYMNASIUM || loca == GameManager.LocationType.MUSICROOM
            || loca == GameManager.LocationType.OUTOFSCHOOL || loca == GameManager.LocationType.AIDROOM)
        {
            isRightTop = false;
        }

        Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[1]);
        window_Manager.OpenWindowCharaSelect(isRightTop);
    }

    /// <summary>
    /// Touch mode from the pick window needs a stored location and enough stamina. Points are only
    /// checked here and are not deducted on the client before ColNextScene.
    /// </summary>
    public void OnClicGoTouchMode()
    {
        GameManager.LocationType loca = SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.LocationID;

        if (loca == GameManager.LocationType.NON)
        {
            return;
        }

        int nowsta = SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.ActionPoint;
        if (nowsta < iConsumptionStamina)
        {
            NotStamina(true);
        }
        else
        {
            Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0]);
            StartCoroutine(ColNextScene(SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.LocationID, GameManager.CharacterType.Haruka, NEXT_MODE.TOUCH));
        }
    }

    /// <summary>
    /// Both scenario starts use the stored character with NON as the location. They differ only in
    /// IsFirstStartScenario: false here resumes the suspended save, true below starts fresh.
    /// </summary>
    public void OnClictStartScenarioContinued()
    {
        Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0]);

        GameManager.LocationType nocn = GameManager.LocationType.NON;
        StartCoroutine(ColNextScene(nocn, mSelectCharaType, Scene_LocationMoveScript.NEXT_MODE.SCENARIO));
        SingletonMonoBehaviourScript<GameManager.TextAdvManagerScript>.instance.IsFirstStartScenario = false;
    }

    public void OnClictStartScenarioNew()
    {
        Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0]);

        GameManager.LocationType nocn = GameManager.LocationType.NON;
        StartCoroutine(ColNextScene(nocn, mSelectCharaType, Scene_LocationMoveScript.NEXT_MODE.SCENARIO));
        SingletonMonoBehaviourScript<GameManager.TextAdvManagerScript>.instance.IsFirstStartScenario = true;
    }

    public void OnClicLifeItmeUsed()
    {
        // Clears the chosen location first, so a stamina item opened from here is not tied to an
        // earlier location tap.
        SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.LocationID = GameManager.LocationType.NON;
        bool addsta = windowItem_Manager.IsHaveStamina();
        Scene_LocationWindowItem.ITEM_TYPE tp = Scene_LocationWindowItem.ITEM_TYPE.STAMINA;
        if (!addsta)
        {
            tp = Scene_LocationWindowItem.ITEM_TYPE.NON_STAMINA;
        }

        SingletonMonoBehaviourScript<EncountCharacterLateManagerScript>.instance.DisableObjEncountCharacterLateManager();

        windowItem_Manager.OpneWindowUseItem(tp, false, GameManager.CharacterType.Haruka); //項目選択画面呼び出し
    }

    public void OnClicAmuletItmeUsed()
    {
        // In the FirstLocationMove tutorial step the amulet button only repeats the "tap a
        // location" guide instead of opening the item window.
        if (tutorialProgressState == GameManager.TutorialProgressState.FirstLocationMove)
        {
            objWindowTutorialMoveToTapLocation.SetActive(true);
            Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[11]);
        }
        else
        {
            bool isAmulet = windowItem_Manager.IsHaveAmulet();
            Scene_LocationWindowItem.ITEM_TYPE tp = Scene_LocationWindowItem.ITEM_TYPE.AMULET;
            if (!isAmulet)
            {
                tp = Scene_LocationWindowItem.ITEM_TYPE.NON_AMULET;
            }

            windowItem_Manager.OpneWindowUseItem(tp, false, GameManager.CharacterType.Haruka);

            SingletonMonoBehaviourScript<EncountCharacterLateManagerScript>.instance.DisableObjEncountCharacterLateManager();
        }
    }

    public void OnClicCloseItemWindow()
    {
        Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[12]);
        windowItem_Manager.CloseWindowUseItem();

        if (tutorialProgressState == GameManager.TutorialProgressState.Complete)
        {
            SingletonMonoBehaviourScript<EncountCharacterLateManagerScript>.instance.EnableObjEncountCharacterLateManager();
        }
    }

    //------------------------------------------------------------------------------------------------------------------------
    //便利メソッド

    void ColSelectLocationAddScenario(List<GameManager.CharacterType> charalist, GameManager.LocationType id)
    {
        window_Manager.Reset();

        for (int i = 0; i < charalist.Count; i++)
        {
            bool istuto = true;
            bool inter = false;

            //シナリオ名をつくる
            int num = (int)charalist[i];
            int scelevel = SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.CharacterParameters[num].ScenarioLevel;
            int levellevel = SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.CharacterParameters[num].LoveLevel;
            bool endflg = SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.CharacterParameters[num].ScenarioEndFlg;
            int nowlv = enc_tbl.GetScenarioNowLv(scelevel, levellevel, endflg);
            GameManager.StoryType storytype = GameManager.StoryType.Main;
            string scename = Scene_ScenarioStartManager.MakeScenarioName(storytype, charalist[i], nowlv);

            inter = SingletonMonoBehaviourScript<GameManager.TextAdvManagerScript>.instance.CheckInterruptionSave(scename);
            
            if (inter)
            {
                istuto = false; //チュートリアルじゃなくなるんやね
            }

            window_Manager.SetCharaIcon(charalist[i], istuto, inter, i, charalist.Count, nowlv);
        }

        bool isRightTop = true;
        // These four locations open the pick window with isRightTop false; all others use true.
        if (id == GameManager.LocationType.GYMNASIUM || id == GameManager.LocationType.MUSICROOM
            || id == GameManager.LocationType.OUTOFSCHOOL || id == GameManager.LocationType.AIDROOM)
        {
            isRightTop = false;
        }

        window_Manager.OpenWindowCharaSelect(isRightTop);
    }

    /// <summary>
    /// Same confirm and stamina steps as ColSelectLocation, except that OK only deducts stamina and
    /// plays the sound, without reporting the move or changing scene.
    /// </summary>
    IEnumerator ColGotoTouchMode(GameManager.LocationType id)
    {
        string lac = STR_LOCATION_LIST[(int)id];
        //ウインドウをつくって選択を待つ
        Texture2D tex = back_tex.GetBackTexture(id);

        SingletonMonoBehaviourScript<GameManager.SystemWindowManagerScript>.instance.OpenWindowTex(STR_SELECT_LOCATION_TITLE, "「" + lac + "」" + STR_SELECT_LOCATION_MASSAGE, SystemWindowScript.MessageTextAlignmentID.Top, GameManager.SetButtonID.YESNO_BUTTON, 300, 400, tex);

        GameManager.ButtonID bID = SingletonMonoBehaviourScript<GameManager.SystemWindowManagerScript>.instance.GetButtonID();

        while (bID != GameManager.ButtonID.OK && bID != GameManager.ButtonID.Cancel)
        {
            bID = SingletonMonoBehaviourScript<GameManager.SystemWindowManagerScript>.instance.GetButtonID();
            yield return 0;
        }

        if (bID == GameManager.ButtonID.OK)
        {
            if (StartStaminaConsumption(iConsumptionStamina))
            {
                Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0]);
            }
        }
        else if (bID == GameManager.ButtonID.Cancel)
        {
            Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[1]);
        }

        SingletonMonoBehaviourScript<GameManager.SystemWindowManagerScript>.instance.CloseWindow();
    }

    /// <summary>
    /// Opens the stamina item window. If the player owns no stamina item it opens the NON_STAMINA
    /// variant, and add is passed through to the window unchanged.
    /// </summary>
    void NotStamina(bool add = false)
    {
        bool addsta = windowItem_Manager.IsHaveStamina();
        Scene_LocationWindowItem.ITEM_TYPE tp = Scene_LocationWindowItem.ITEM_TYPE.STAMINA;
        if (!addsta)
        {
            tp = Scene_LocationWindowItem.ITEM_TYPE.NON_STAMINA;
        }

        windowItem_Manager.OpneWindowUseItem(tp, add, GameManager.CharacterType.Haruka); //項目選択画面呼び出し
    }

    /// <summary>
    /// Reports the move to the server (type 1 for a scenario, 0 for touch or NON) and waits for the
    /// answer. Any reply with an API_STATE field counts as success: it records the encountered
    /// heroine and changes scene through NextSceneCheck. No reply, or one without that field,
    /// reloads this scene.
    /// </summary>
    IEnumerator ColNextScene(GameManager.LocationType id, GameManager.CharacterType charatype, NEXT_MODE mode)
    {
        // bNowAccess blocks OnApplicationPause from starting another request; both flags are
        // restored at the end whatever the result.
        bLoadEnd = false;
        bNowAccess = true;

        string url = null;
        Hashtable param = null;

        url = "adv/process_move.php";
        param = new Hashtable();

        param.Add("get_playerstatus", "1");

        if (mode == NEXT_MODE.SCENARIO)
        {
            param.Add("type", "1");
        }
        else
        {
            param.Add("type", "0");
        }

        SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.HttpAccessStart(url, param);

        while (!(SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.AccessCheck()))
        {
            yield return 0;
        }

        JSONObject json = SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.GetDataToJson();

        bool isError = true;

        if (json != null && json.GetField("API_STATE") != null)
            isError = false;

        if (!isError)
        {
            SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.EncountHeroineType = charatype;

            NextSceneCheck(mode);
        }
        else
        {
            End();
            SingletonMonoBehaviourScript<GameManager.SceneManagerScript>.instance.ChangeNextScene(GameManager.SceneManagerScript.SceneName.Scene_LocationMove.ToString());
        }

        bLoadEnd = true;
        bNowAccess = false;
    }

    /// <summary>
    /// Fetches player status, play data, item list, player data and amulet data in one request, and
    /// copies them into the shared parameter manager. It sets up the stamina timer and amulet
    /// display, may leave for the login bonus scene, then asks for late encounters. Setting
    /// bLoadEnd signals Update that the server side of setup is done. A failed request sends the
    /// player back to the room scene.
    /// </summary>
    public IEnumerator APIReflectionUserInfo()
    {
        // Read before the request, so the login check below compares the count from before this
        // visit with the server's new one.
        int now_logdays = SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.LoginDays;
        bLoadEnd = false;
        bNowAccess = true;

        string url = null;
        Hashtable param = null;

        url = "adv/start_move.php";
        param = new Hashtable();

        param.Add("get_playerstatus", "1");
        param.Add("get_playdata", "1");
        param.Add("get_itemlist", "1");
        param.Add("get_player", "1");
        //お守り情報を取得する
        param.Add("get_moveitem", "1");

        SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.HttpAccessStart(url, param);

        while (!(SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.AccessCheck()))
        {
            yield return 0;
        }

        JSONObject json = SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.GetDataToJson();

        bool isError = true;

        if (json != null && json.GetField("API_STATE") != null)
            isError = false;

        if (!isError)
        {
            if (json.GetField("API_STATE").str == GameManager.ErrorCode.OK.ToString())
            {
                // ゲーム内のパラメーター設定
                JSONObject jsonPlayerStatus = json.GetField("playerstatus_data");

                int hp = int.Parse(jsonPlayerStatus.GetField("hp").str);
                int hpMax = int.Parse(jsonPlayerStatus.GetField("max_hp").str);
                int RecoveryTime = (int)jsonPlayerStatus.GetField("next_uptime").n;

                SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.ActionPoint = hp;
                SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.ActionPointMax = hpMax;

                // The server sends no countdown when the player is full. If it sends 0 or less
                // while points are below max, a full 600 is used so recovery still ticks.
                if (RecoveryTime <= 0 && hp < SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.ActionPointMax)
                {
                    RecoveryTime = 600;
                }

                SingletonMonoBehaviourScript<GameManager.RecoveryTimerManager>.instance.SetTimerObject(uiMaster, timerPos, 2, RecoveryTime);

                UISettingStamina(ObjLifeMax, ObjLifePoit);

                //プレイヤーデータの取得
                JSONObject play_data = json.GetField("play_data");

                SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.SetCharcterDataFromJson(play_data);

                JSONObject item_list = json.GetField("item_list");

                //アイテムエフェクトの設定
                SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.CreateItemList(item_list);

                //お守りデータの取得
                JSONObject moveitem_data = json.GetField("moveitem_data");

                // Starts as "no amulet" and is replaced below only when amulet data is present.
                iMoveItemValue = -1;

                int new_logday = int.Parse(jsonPlayerStatus.GetField("play_days").str);

                // For example, a cached 4 login days against a server value of 5 leaves for the
                // continuous login scene. bLoadEnd is set first so Update's flags are not left
                // waiting.
                if (LogingCheck(now_logdays, new_logday))
                {
                    bLoadEnd = true;
                    bNowAccess = false;
                    End();
                    SingletonMonoBehaviourScript<GameManager.SceneManagerScript>.instance.ChangeNextScene(GameManager.SceneManagerScript.SceneName.Scene_ContinuousLogin.ToString());
                    yield break;
                }

                // The amulet block is used only when the object has exactly two fields, the
                // character key and the bonus; any other count is treated as no amulet.
                if (moveitem_data.Count == 2)
                {
                    sMoveItemChara = moveitem_data.GetField("character_key").str;
                    int charano = (int)System.Enum.Parse(typeof(GameManager.Items_TargetCharacterId), sMoveItemChara);
                    int upval = int.Parse(moveitem_data.GetField("plus_probability").str);

                    //お守りパーティクルカラー設定
                    SetAmuletParticleColor((GameManager.Items_TargetCharacterId)charano);

                    // Turns the parsed enum value into the AmuletTexterName row; an id whose
                    // integer value is 2 selects row 0.
                    charano -= 2;
                    iMoveItemValue = 0;

                    // For example, a bonus of "30" keeps column 0 and a bonus of "80" gives column
                    // 1, which also starts the shining location buttons.
                    if (upval <= 50)
                    {
                        iMoveItemValue = 0;
                    }
                    else
                    {
                        iMoveItemValue = 1;
                        EnableShiningButtonLocationMove();
                    }

                    iMoveItemName = AmuletTexterName[charano, iMoveItemValue];

                    IsMoveItemTexLoadEnd = false;
                    StartCoroutine(CreateMoveItemIcon());
                    // Update needs the icon too, so this coroutine does not go on to tutorial
                    // checks or set bLoadEnd until the icon is ready.
                    while (!IsMoveItemTexLoadEnd)
                    {
                        yield return 0;
                    }
                }
                else
                {
                    // No amulet: hide the icon and its effects, show the plain button, and mark
                    // the icon as done so Update is not blocked.
                    iMoveItemName = string.Empty;
                    iMoveItemValue = -1;

                    IsMoveItemTexLoadEnd = true;

                    ShiningSprite.SetActive(false);
                    BigUPSprite.SetActive(false);
                    ItemTexture.gameObject.SetActive(false);

                    BgUiSprite.SetActive(true);
                }

                jsonPlayerData = json.GetField("player_data");
                CheckTutorialState();
            }

            // Started only when the first request answered with an API_STATE field, even if it was
            // not OK. The loop waits on the same HTTP manager, so bLoadEnd is set only after this
            // second request is done too.
            SingletonMonoBehaviourScript<EncountCharacterLateManagerScript>.instance.GetRequestCharacterEncountLate();

            while (!(SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.AccessCheck()))
            {
                yield return 0;
            }

            bLoadEnd = true;
        }
        else
        {
            End();
            SingletonMonoBehaviourScript<GameManager.SceneManagerScript>.instance.ChangeNextScene(GameManager.SceneManagerScript.SceneName.Scene_MyRoom.ToString());
        }

        bNowAccess = false;
    }

    /// <summary>
    /// Reads the tutorial step from the player data once per scene and starts the guide for that
    /// step. Steps that share a guide fall through to the same case, and steps not listed do
    /// nothing. Only the Complete step turns the late-encounter overlay back on.
    /// </summary>
    void CheckTutorialState()
    {
        if (null != jsonPlayerData && !isOpenTutorialWindow)
        {
            isOpenTutorialWindow = true;

            // The server sends the step as a numeric string that is cast straight to the enum, so
            // the enum values must match the server's numbering.
            tutorialProgressState = (GameManager.TutorialProgressState)(int.Parse(jsonPlayerData.GetField("tutorial").str));

            switch (tutorialProgressState)
            {
                case GameManager.TutorialProgressState.FirstMyRoom:
                    StartCoroutine(APIRequestTutorialFirstLocationMove());
                    break;

                case GameManager.TutorialProgressState.FirstLocationMove:
                    StartCoroutine(TutorialFirst());
                    break;

                case GameManager.TutorialProgressState.FirstLocationMoveUseAmulet:
                case GameManager.TutorialProgressState.TouchModeStart:
                    TutorialFirstLocationMove();
                    break;

                case GameManager.TutorialProgressState.TouchModeEnd:
                case GameManager.TutorialProgressState.FirstPlayScenario:
                    TutorialFirstPlayScenario();
                    break;

                case GameManager.TutorialProgressState.FirstPlayScenarioEnd:
                case GameManager.TutorialProgressState.FirstCheerleadingClub:
                    TutorialFirstPlayScenarioEnd();
                    break;

                case GameManager.TutorialProgressState.Complete:
                    SingletonMonoBehaviourScript<EncountCharacterLateManagerScript>.instance.EnableObjEncountCharacterLateManager();
                    break;
            }
        }
    }

    /// <summary>
    /// Grays out the side menus, opens the tutorial explanation window, and waits until it is
    /// closed before showing the amulet pick window.
    /// </summary>
    IEnumerator TutorialFirst()
    {
        SideMenuGrayDown();

        SingletonMonoBehaviourScript<TutorialWindowManagerScript>.instance.OpenWindowFirstForTutorial(GameManager.TutorialFlgType.tut_008);

        //チュートリアル説明ウィンドウが開かれていないか、閉じられたら処理を進める
        while (SingletonMonoBehaviourScript<TutorialWindowManagerScript>.instance.isOpend)
        {
            yield return 0;
        }

        StartCoroutine(OpenWindowTutorialAmuletSelect());
    }

    /// <summary>
    /// Used when the amulet is already chosen: it makes the location buttons shine and shows the
    /// "tap a location" guide.
    /// </summary>
    void TutorialFirstLocationMove()
    {
        SideMenuGrayDown();
        EnableShiningButtonLocationMove();
        objWindowTutorialMoveToTapLocation.SetActive(true);
        Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[11]);
    }

    /// <summary>
    /// Turns off the amulet button, then points the player at a scenario with the cursor and guide
    /// window.
    /// </summary>
    void TutorialFirstPlayScenario()
    {
        DisableTutorialAmulet();

        SideMenuGrayDown();
        objPlayScenarioCursor.SetActive(true);
        objWindowTutorialPlaySenario.SetActive(true);
        Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[11]);
    }

    void TutorialFirstPlayScenarioEnd()
    {
        objWindowTutorialMoveToClub.SetActive(true);
        Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[11]);
    }

    /// <summary>
    /// Shows the tutorial amulet pick window. It loads, one at a time, the icon textures for
    /// character indexes 0 to 4 that are still empty, then plays the prompt sound. Icons loaded
    /// earlier are skipped, so reopening after a cancel does not download them again.
    /// </summary>
    IEnumerator OpenWindowTutorialAmuletSelect()
    {
        objWindowTutorialAmuletSelect.SetActive(true);
        objWindowTutorialCheckUseAmulet.SetActive(false);

        int lengthCharaType = 4;
        // The bound is inclusive, so lengthCharaType 4 covers the five entries 0 to 4 of
        // listUiTextureAmuletItemSelect.
        for (int index = 0; index <= lengthCharaType; index++)
        {
            if (null == listUiTextureAmuletItemSelect[index].mainTexture)
            {
                yield return StartCoroutine(LoadAmuletItemTexture((GameManager.CharacterType)index, listUiTextureAmuletItemSelect[index]));
            }
        }

        Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[11]);
    }

    public void OnClickIconTutorialSelectAmuletHaruka()
    {
        // Each tutorial amulet icon stores the character both as taskCharacterType and as the
        // mini-game character name; SaveSelectLastCharacterState later saves that name.
        taskCharacterType = GameManager.CharacterType.Haruka;
        SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.MiniGameCharacterName = CheerleadingClubInfoScript.CharacterName.遙香;
        StartCoroutine(OpenWindowTutorialCheckUseAmulet(taskCharacterType));
    }

    public void OnClickIconTutorialSelectAmuletMiyu()
    {
        taskCharacterType = GameManager.CharacterType.Miyu;
        SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.MiniGameCharacterName = CheerleadingClubInfoScript.CharacterName.美夢;
        StartCoroutine(OpenWindowTutorialCheckUseAmulet(taskCharacterType));
    }

    public void OnClickIconTutorialSelectAmuletSakumi()
    {
        taskCharacterType = GameManager.CharacterType.Sakumi;
        SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.MiniGameCharacterName = CheerleadingClubInfoScript.CharacterName.咲美;
        StartCoroutine(OpenWindowTutorialCheckUseAmulet(taskCharacterType));
    }

    public void OnClickIconTutorialSelectAmuletHibiki()
    {
        taskCharacterType = GameManager.CharacterType.Hibiki;
        SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.MiniGameCharacterName = CheerleadingClubInfoScript.CharacterName.響;
        StartCoroutine(OpenWindowTutorialCheckUseAmulet(taskCharacterType));
    }

    public void OnClickIconTutorialSelectAmuletKyoko()
    {
        taskCharacterType = GameManager.CharacterType.Kyouko;
        SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.MiniGameCharacterName = CheerleadingClubInfoScript.CharacterName.恭子;
        StartCoroutine(OpenWindowTutorialCheckUseAmulet(taskCharacterType));
    }

    /// <summary>
    /// Loads the chosen amulet icon, shows only that character's icon in listCharaIcon, fills the
    /// confirm label with the character's name, and swaps the pick window for the confirm window.
    /// </summary>
    IEnumerator OpenWindowTutorialCheckUseAmulet(GameManager.CharacterType characterType)
    {
        StartCoroutine(LoadAmuletItemTexture(characterType, uiTextureTutorialAmuletItem));
        // LoadAmuletItemTexture sets isLoadTexture before its first yield, so this loop already
        // sees true and waits for the texture.
        while (isLoadTexture)
        {
            yield return 0;
        }

        // The character type's integer doubles as the index into listCharaIcon and
        // arrayAmuletMessage.
        int targetIndex = (int)characterType;

        for(int index = 0 ; index < listCharaIcon.Count ; index++)
        {
            if (index == targetIndex)
            {
                listCharaIcon[index].SetActive(true);
            }
            else
            {
                listCharaIcon[index].SetActive(false);
            }
        }

        uiLabelWindowTutorialCheckUseAmulet.text = string.Format(FORMAT_TUTORIAL_CHECK_USE_AMULET, arrayAmuletMessage[targetIndex]);

        objWindowTutorialAmuletSelect.SetActive(false);
        objWindowTutorialCheckUseAmulet.SetActive(true);

        Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[11]);
    }

    public void OnClickButtonWindowTutorialCheckUseAmuletOk()
    {
        StartCoroutine(APIRequestTutorialUseAmulet());
    }

    public void OnClickButtonWindowTutorialCheckUseAmuletCancel()
    {
        StartCoroutine(OpenWindowTutorialAmuletSelect());
    }

    public void OnClickButtonWindowTutorialAmulet()
    {
        StartCoroutine(OpenWindowTutorialAmuletSelect());
    }

    public void OnClickButtonWindowTutorialMoveToTapLocationOk()
    {
        objWindowTutorialMoveToTapLocation.SetActive(false);
        Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[12]);
        StartCoroutine(APIReflectionUserInfo());
    }

    /// <summary>
    /// Shared by every LoadAmuletItemTexture call; OpenWindowTutorialCheckUseAmulet waits on it for
    /// its own load.
    /// </summary>
    bool isLoadTexture = false;
    /// <summary>
    /// Loads an amulet icon through the shared WWW loader and sizes the UITexture to the image. If
    /// no texture comes back the widget keeps its old texture and size, and the flag is still
    /// cleared.
    /// </summary>
    IEnumerator LoadAmuletItemTexture(GameManager.CharacterType characterType, UITexture uiTextureItem)
    {
        isLoadTexture = true;

        string urlPath = string.Format(FORMAT_ITEM_AMULET_TEXTURE_PATH, AMULET_ITEM_KEYS[(int)characterType]);


        resourceLoadForWWWScript.Load(urlPath);
        while (resourceLoadForWWWScript.IsAccess)
        {
            yield return 0;
        }

        Texture2D tex2d = resourceLoadForWWWScript.GetTexture2D();
        if (null != tex2d)
        {
            uiTextureItem.mainTexture = tex2d;
            uiTextureItem.width = tex2d.width;
            uiTextureItem.height = tex2d.height;
        }

        isLoadTexture = false;
    }

    /// <summary>
    /// Called each frame while the recovery timer reports a finished countdown. It adds one point
    /// below max; at or above max it clamps to max and clears CountEnd. It then updates the display
    /// and restarts the timer. For example, 3 of 5 becomes 4 and the timer is reset to 600; 5 of 5
    /// stays 5 and stops the ticks.
    /// </summary>
    void StaminaRecovery()
    {
        // 最大値にするだけだぞ
        int sta = SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.ActionPoint;

        if (sta >= SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.ActionPointMax)
        {
            // 最大を越えているならば最大値を代入する
            sta = SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.ActionPointMax;
            SingletonMonoBehaviourScript<GameManager.RecoveryTimerManager>.instance.CountEnd = false;
        }
        else
        {
            sta++;
        }

        SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.ActionPoint = sta;

        // 現在値を更新する
        ObjLifePoit.GetComponent<CreateGraphicFontNumberObjectForNGUIScript>().ValueForInt = sta;

        // タイマー取得
        int timer = SingletonMonoBehaviourScript<GameManager.RecoveryTimerManager>.instance.GetRecoveryTime();
        // Any value still below max restarts a full 600 countdown; at max the timer keeps the
        // remaining time it reported.
        if (sta < SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.ActionPointMax ||
            (timer <= 0 && sta < SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.ActionPointMax))
        {
            timer = 600;
        }

        // タイマー更新
        SingletonMonoBehaviourScript<GameManager.RecoveryTimerManager>.instance.SetTimerObject(uiMaster, timerPos, 2, timer);
    }

    /// <summary>
    /// Set when a location move deducts stamina; while it is true, SelectLocation ignores every
    /// tap.
    /// </summary>
    bool StaminEffectFlag;
    int StaminaNow; 
    int StaminaEnd;

    //boolを返すージェなの-------------------------------------------------------------------------
    bool StartStaminaConsumption(int val)
    {
        StaminaNow = SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.ActionPoint;
        StaminaEnd = StaminaNow - val;

        if (StaminaNow > 0 && StaminaEnd >= 0)
        {
            StaminEffectFlag = true;
            ObjLifePoit.GetComponent<CreateGraphicFontNumberObjectForNGUIScript>().ValueForInt = StaminaEnd;
            SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.ActionPoint = StaminaEnd;
            SingletonMonoBehaviourScript<GameManager.RecoveryTimerManager>.instance.SetTimerObject(uiMaster, timerPos, 2, 600);
        }
        else
        {
            return false;
        }

        return true;
    }
    //ここまで---------------------------------------------------------------------------------------
    //ページ移動に使うやーつ

    void NextSceneCheck(NEXT_MODE mode)
    {
        switch (mode)
        {
            case NEXT_MODE.SCENARIO:
                End();
                SingletonMonoBehaviourScript<GameManager.SceneManagerScript>.instance.ChangeNextScene(GameManager.SceneManagerScript.SceneName.Scene_ScenarioMode.ToString());
                break;
            case NEXT_MODE.TOUCH:
                End();
                SingletonMonoBehaviourScript<GameManager.SceneManagerScript>.instance.ChangeNextScene(GameManager.SceneManagerScript.SceneName.Scene_TouchMode.ToString());
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Copies the current and maximum action points into the two number display objects.
    /// </summary>
    public void UISettingStamina(GameObject Max, GameObject point)
    {
        int sta = SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.ActionPoint;
        int stamax = SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.ActionPointMax;

        Max.GetComponent<CreateGraphicFontNumberObjectForNGUIScript>().ValueForInt = stamax;
        point.GetComponent<CreateGraphicFontNumberObjectForNGUIScript>().ValueForInt = sta;
    }

    /// <summary>
    /// Loads the amulet icon named by iMoveItemName through a newly added loader component and
    /// shows it in place of the plain button. The strength then picks the sprites: 0 shows the UP
    /// sprite and stops the shine, 1 shows the big UP sprite and starts it. The done flag that
    /// Update waits for is set at the end.
    /// </summary>
    IEnumerator CreateMoveItemIcon()
    {
        IsMoveItemTexLoadEnd = false;

        string urlPath = GameManager.defineManagerScript.ItemIconResourcePath + iMoveItemName + ".png";
        GameManager.ResourceLoadForWWWScript resourceLoadForWWW = gameObject.AddComponent<GameManager.ResourceLoadForWWWScript>();
        resourceLoadForWWW.Load(urlPath);

        while (resourceLoadForWWW.IsAccess)
        {
            yield return 0;
        }

        BgUiSprite.SetActive(false);
        ItemTexture.gameObject.SetActive(true);
        ItemTexture.mainTexture = resourceLoadForWWW.GetTexture2D();

        if (iMoveItemValue == 0)
        {
            ShiningSprite.SetActive(true);
            UPSprite.SetActive(true);
            DisableShiningButtonLocationMove();
        }
        else if (iMoveItemValue == 1)
        {
            ShiningSprite.SetActive(true);
            BigUPSprite.SetActive(true);
            EnableShiningButtonLocationMove();
        }
        else
        {
            DisableShiningButtonLocationMove(); 
        }

        IsMoveItemTexLoadEnd = true;
    }

    //場所移動時に編集するもの
    bool setup2;															//だれかを初期表示してから認証するための変数
    bool iSAllSetup;														//全部のセットアップ終了してね　というﾌﾗｸﾞ
    GameManager.CharacterType mSelectCharaType;

    /// <summary>
    /// Enabling the tweens slides both side menus to their tween's end position; every
    /// scene-changing button calls this first.
    /// </summary>
    public void FadeScrollSideMenu()
    {
        tweenPosSideMenuLeft.enabled = true;
        tweenPosSideMenuRight.enabled = true;
    }

    /// <summary>
    /// Nothing happens on pause. On resume the user info is fetched again, so stamina and amulet
    /// data catch up with time spent away, unless a request is already in flight.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
        }
        else
        {
            if (!bNowAccess)
                StartCoroutine(APIReflectionUserInfo());
        }
    }

    /// <summary>
    /// True only when the server's login day count is higher than the cached one; an equal or lower
    /// count stays in this scene.
    /// </summary>
    bool LogingCheck(int now_deys, int new_deys)
    {
        if (new_deys > now_deys)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Grays the side menu buttons during the tutorial and turns on the two touch blockers over
    /// them. Right menu children have their first child grayed too, left menu children only
    /// themselves, so each child's hierarchy must match.
    /// </summary>
    void SideMenuGrayDown()
    {
        for (int i = 0; i < objSideMenuRight.transform.childCount; i++)
        {
            Transform tempChild = objSideMenuRight.transform.GetChild(i);
            tempChild.GetComponent<UISprite>().color = Color.gray;
            tempChild.GetChild(0).GetComponent<UISprite>().color = Color.gray;
        }

        for (int i = 0; i < objSideMenuLeft.transform.childCount; i++)
        {
            Transform tempChild = objSideMenuLeft.transform.GetChild(i);
            tempChild.GetComponent<UISprite>().color = Color.gray;
        }

        objTouchBlockSideMenuLeft.SetActive(true);
        objTouchBlockSideMenuRight.SetActive(true);
    }

    /// <summary>
    /// Sends the set_tutorial value "900" and starts the first-location tutorial only if the server
    /// replies with OK; any other reply leaves the screen as it was.
    /// </summary>
    IEnumerator APIRequestTutorialFirstLocationMove()
    {
        Hashtable param = new Hashtable();
        param.Add("set_tutorial", "900");
        SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.HttpAccessStart(GameManager.HTTPAccessType.CheckLogin, param);

        while (!(SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.AccessCheck()))
        {
            yield return 0;
        }

        JSONObject json = SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.GetDataToJson();

        bool isError = true;

        if (null != json && null != json.GetField("API_STATE"))
            isError = false;

        if (!isError)
        {
            CheckResultTutorialStateLocationMove(json);
        }
    }

    void CheckResultTutorialStateLocationMove(JSONObject json)
    {
        if (json.GetField("API_STATE").str == GameManager.ErrorCode.OK.ToString())
        {
            StartCoroutine(TutorialFirst());
        }
    }

    IEnumerator APIRequestTutorialUseAmulet()
    {
        Hashtable param = new Hashtable();

        // The request value is "1000" plus a comma and the chosen character's server key from
        // hashTableCharacterKey.
        string charaKey = (string)hashTableCharacterKey[taskCharacterType];
        string requestKeyParam = "1000" + "," + charaKey;

        param.Add("set_tutorial", requestKeyParam);
        SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.HttpAccessStart(GameManager.HTTPAccessType.CheckLogin, param);

        while (!(SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.AccessCheck()))
        {
            yield return 0;
        }

        JSONObject json = SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.GetDataToJson();

        bool isError = true;

        if (null != json && null != json.GetField("API_STATE"))
            isError = false;

        if (!isError)
        {
            CheckTutorialUseAmulet(json);
        }
    }

    /// <summary>
    /// On OK it closes both amulet windows, shows the "tap a location" guide, makes the buttons
    /// shine, and saves the chosen character to PlayerPrefs. Any other state leaves the confirm
    /// window open.
    /// </summary>
    void CheckTutorialUseAmulet(JSONObject json)
    {
        Debug.Log("####");
        Debug.Log(json.GetField("API_STATE").str);
        Debug.Log(json);

        if (json.GetField("API_STATE").str == GameManager.ErrorCode.OK.ToString())
        {
            objWindowTutorialAmuletSelect.SetActive(false);
            objWindowTutorialCheckUseAmulet.SetActive(false);
            objWindowTutorialMoveToTapLocation.SetActive(true);

            EnableShiningButtonLocationMove();

            Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[11]);

            SaveSelectLastCharacterState();
        }
    }

    /// <summary>
    /// Sends the set_tutorial value "1400" and passes any reply that has an API_STATE field to
    /// CheckTutorialFirstPlayScenario.
    /// </summary>
    IEnumerator APIRequestTutorialTouchModeOrFirstCheerleadingClub()
    {
        Hashtable param = new Hashtable();
        param.Add("set_tutorial", "1400");
        SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.HttpAccessStart(GameManager.HTTPAccessType.CheckLogin, param);

        while (!(SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.AccessCheck()))
        {
            yield return 0;
        }

        JSONObject json = SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.GetDataToJson();

        bool isError = true;

        if (null != json && null != json.GetField("API_STATE"))
            isError = false;

        if (!isError)
        {
            CheckTutorialFirstPlayScenario(json);
        }
    }

    void CheckTutorialFirstPlayScenario(JSONObject json)
    {
    }

    public void OnClickButtonCheeringClub()
    {
        Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0]);

        // チアリングクラブはデフォルト遙香を設定
        SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.MiniGameCharacterName = CheerleadingClubInfoScript.CharacterName.遙香;
        SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.CommonCampaignParameters.CheerleadingClubTransitionSourceScene = GameManager.CheerleadingClubTransitionSourceSceneKind.MyRoom;
        FadeScrollSideMenu();
        SingletonMonoBehaviourScript<GameManager.SceneManagerScript>.instance.ChangeNextScene(GameManager.SceneManagerScript.SceneName.Scene_CheerleadingClubTop.ToString());
    }

    public void OnClickButtonTutorialPlayScenarioOk()
    {
        objWindowTutorialPlaySenario.SetActive(false);
        Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[12]);
    }

    /// <summary>
    /// CharacterKey entries 0 to 4 are taken in the same order as the five character types.
    /// </summary>
    void InitTutorialHashCharaKey()
    {
        hashTableCharacterKey.Add(GameManager.CharacterType.Haruka, GameManager.defineManagerScript.CharacterKey[0]);
        hashTableCharacterKey.Add(GameManager.CharacterType.Miyu, GameManager.defineManagerScript.CharacterKey[1]);
        hashTableCharacterKey.Add(GameManager.CharacterType.Sakumi, GameManager.defineManagerScript.CharacterKey[2]);
        hashTableCharacterKey.Add(GameManager.CharacterType.Hibiki, GameManager.defineManagerScript.CharacterKey[3]);
        hashTableCharacterKey.Add(GameManager.CharacterType.Kyouko, GameManager.defineManagerScript.CharacterKey[4]);
    }

    /// <summary>
    /// Restarts each shine tween from its start so every location button pulses in step.
    /// </summary>
    void EnableShiningButtonLocationMove()
    {
        foreach (TweenColor tc in listTweenColorLocationMove)
        {
            tc.ResetToBeginning();
            tc.enabled = true;
            tc.Play(true);
        }
    }

    void DisableShiningButtonLocationMove()
    {
        foreach (TweenColor tc in listTweenColorLocationMove)
        {
            tc.enabled = false;
        }
    }

    /// <summary>
    /// Each button must have a "Point" child and a "Background/Label" child with a UISprite.
    /// Buttons without them would throw here and in SetLocationType.
    /// </summary>
    void DisableLocationMoveButton()
    {
        foreach (GameObject obj in listLocationMoveButtons)
        {
            obj.GetComponent<UIButton>().isEnabled = false;
            obj.transform.FindChild("Point").GetComponent<UISprite>().color = Color.gray;
            obj.transform.FindChild("Background/Label").GetComponent<UISprite>().color = Color.gray;
        }
    }

    /// <summary>
    /// Re-enables a location's button in white and swaps its press-scale effect for a looping scale
    /// tween, so buttons with someone waiting stand out.
    /// </summary>
    void SetLocationType(GameManager.LocationType locationType)
    {
        GameObject currentGameObject = LocButtons[(int)locationType];
        currentGameObject.GetComponent<UIButton>().isEnabled = true;
        currentGameObject.transform.FindChild("Point").GetComponent<UISprite>().color = Color.white;
        currentGameObject.transform.FindChild("Background/Label").GetComponent<UISprite>().color = Color.white;

        currentGameObject.GetComponent<UIButtonScale>().enabled = false;
        TweenScale tweenScale = currentGameObject.GetComponent<TweenScale>();
        tweenScale.enabled = true;

        tweenScale.ResetToBeginning();
        tweenScale.Play(true);
    }


    [SerializeField]
    public GameObject AmuletParticle;

    /// <summary>
    /// From any tutorial step past NotStart this shows the plain amulet button grayed and disabled,
    /// and hides the amulet icon and its effects.
    /// </summary>
    void DisableTutorialAmulet()
    {
        if (tutorialProgressState != GameManager.TutorialProgressState.NotStart)
        {
            BgUiSprite.SetActive(true);
            ShiningSprite.SetActive(false);
            BigUPSprite.SetActive(false);
            ItemTexture.gameObject.SetActive(false);

            BgUiSprite.GetComponent<UIButton>().isEnabled = false;
            BgUiSprite.transform.GetChild(0).GetComponent<UILabel>().color = Color.gray;
        }
    }

    /// <summary>
    /// Saved under a fixed PlayerPrefs key as the enum name, so renaming CharacterName values
    /// changes what is stored.
    /// </summary>
    void SaveSelectLastCharacterState()
    {
        PlayerPrefs.SetString(
            "KeySelectLastCharacter",
            SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.MiniGameCharacterName.ToString());
    }

    /// <summary>
    /// Sets the amulet particle's start color from the target character; any id without a case
    /// keeps the first color.
    /// </summary>
    public void SetAmuletParticleColor(GameManager.Items_TargetCharacterId charaID)
    {
        Color color = HARUKA_COLOR;

        switch (charaID)
        {
            case GameManager.Items_TargetCharacterId.cha_hal:
                color = HARUKA_COLOR;
                break;

            case GameManager.Items_TargetCharacterId.cha_miy:
                color = MIYU_COLOR;
                break;

            case GameManager.Items_TargetCharacterId.cha_sak:
                color = SAKUMI_COLOR;
                break;

            case GameManager.Items_TargetCharacterId.cha_hib:
                color = HIBIKI_COLOR;
                break;

            case GameManager.Items_TargetCharacterId.cha_kyo:
                color = KYOKO_COLOR;
                break;
        }

        AmuletParticle.particleSystem.startColor = color;
    }

    /// <summary>
    /// Chooses the target scene in NextSceneCheck and the type parameter in ColNextScene; NON
    /// reports type 0 and changes no scene.
    /// </summary>
    public enum NEXT_MODE
    {
        SCENARIO,
        TOUCH,
        NON,
    }
}
