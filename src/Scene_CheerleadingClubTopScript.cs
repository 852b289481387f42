/*
 * Drives a menu scene where the player rotates a ring of selectable characters, views each one's
 * club status, and joins or leaves that character's club through server calls. Start restores the
 * last chosen character, lays the ring out around it, and fetches player and club data.
 * SetCheerleadingClubInfo copies that data onto each ring entry's CheerleadingClubInfoScript and
 * counts joined and quitting clubs. Mouse swipes read in Update retarget every character's angle,
 * and FixedUpdate eases each one toward its target while setting its position, scale and draw
 * depth. Join and quit buttons run APIClubTask, whose reply updates per-character PlayerPrefs
 * flags and result windows; closing a result window refetches everything through
 * APIReflectionUserInfo. A first-visit tutorial path keeps input and the side menu locked and
 * reports its progress to the server.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BaseClass;
using GameManager;
using UnityEngine;
using Utage;

/// <summary>
/// 応援部TOP.
/// </summary>
public class Scene_CheerleadingClubTopScript : Scene_BaseScript<Scene_CheerleadingClubTopScript>
{
    #region ConstMembers
    /// <summary>
    /// Upper bound for the three counters clamped in SetCheerleadingClubInfo; a server fanclub_num
    /// of 7, for example, is shown and tested as 5.
    /// </summary>
    private const int MAX_JOIN_CLUB_COUNT = 5; // 入部最大数.

    /// <summary>
    /// The bracketed parts are NGUI label color markup, where [-] ends a color; {0} is filled with
    /// the clamped counter in SetCheerleadingClubInfo.
    /// </summary>
    private const string FORMAT_FAN_CLUB_NUM = "[ff3c00]入部可能数 [-][000000]{0}[-]";
    private const string FORMAT_ENABLE_JOIN_COUNT = "[ff3c00]入部数 [-][000000]{0}[-]";
    private const string FORMAT_QUITING_JOIN_COUNT = "[ff3c00]退部処理中 [-][000000]{0}[-]";

    private const string TUTORIAL_WINDOW_STATE_OPEN = "100";
    #endregion // const members.

    /// <summary>
    /// 応援部参加タスク種類.
    /// </summary>
    private enum ClubTaskKind
    {
        /// <summary>
        /// Join and Quit are sent to the server by APIClubTask as their integer values, 0 and 1, in
        /// the action parameter.
        /// </summary>
        Join,
        Quit,
        /// <summary>
        /// None is the only value SetClubInfoParam rejects; clubTaskKind is only ever assigned Join
        /// or Quit in this class and defaults to Join, so every OK reply passes that check.
        /// </summary>
        None
    }

    /// <summary>
    /// 入部状態,.
    /// </summary>
    private enum JoinClubState
    {
        /// <summary>
        /// Compared with the server's fanclub_flag: 0 makes VisibleWindowClubInfo show the join
        /// window with its join button.
        /// </summary>
        PossibleJoinClub, // 入部可能.
        /// <summary>
        /// 1 shows the action window instead, and it is the value SetCheerleadingClubInfo counts
        /// into enableJoinCnt, the number labelled as joined.
        /// </summary>
        UsePermitClub, // 許可証使用.
        /// <summary>
        /// 2, like any other value outside 0 and 1, falls to the quitting-in-progress window; only
        /// 2 itself is counted into quitingClubCnt.
        /// </summary>
        ProcedureQuittingClub // 退部処理中.
    }

    /// <summary>
    /// 応援部タスク結果状態.
    /// </summary>
    private enum ResultClubTaskState
    {
        /// <summary>
        /// CheckResultClubTaskState casts the server's numeric state field to this enum; 0 runs the
        /// join result path.
        /// </summary>
        JoinClub, // 入部.
        /// <summary>
        /// 1 runs the quit result path.
        /// </summary>
        QuitClub, // 退部.
        /// <summary>
        /// 2, 3 and any larger value reach the default branch, which only leaves the confirmations
        /// closed.
        /// </summary>
        QuitClubState, // 退部状態.
        Error // エラー状態.
    }

    /// <summary>
    /// 選択している位置スプライト.
    /// </summary>
    [SerializeField]
    private UISprite spriteSelectActorJoinClub;

    /// <summary>
    /// 選択している位置スプライト.
    /// </summary>
    [SerializeField]
    private UISprite spriteSelectActorActionClub;

    /// <summary>
    /// 選択している位置スプライト.
    /// </summary>
    [SerializeField]
    private UISprite spriteSelectActorQuitingClub;

    /// <summary>
    /// ヒロインオブジェクト(2点).
    /// </summary>
    [SerializeField]
    private List<GameObject> heroinObjects;

    /// <summary>
    /// ヒロインテクスチャ.
    /// </summary>
    private readonly string[] CHEERING_CHARA_NAME_PATH =
    {
        "ui_club_b_11", // 遙香.
        "ui_club_b_12", // 美夢.
        "ui_club_b_13", // 咲美.
        "ui_club_b_14", // 響.
        "ui_club_b_15"  // 恭子.
    };
    /// <summary>
    /// Like the name-sprite array above and the array below, indexed by (int)CharacterName, so its
    /// order must match the enum; any other order pairs a character with another's image.
    /// </summary>
    private readonly string[] CHEERING_CHARA_FACE =
    {
        "ui_club_b_01", // 遙香.
        "ui_club_b_02", // 美夢.
        "ui_club_b_03", // 咲美.
        "ui_club_b_04", // 響.
        "ui_club_b_05"  // 恭子.
    };

    /// <summary>
    /// Sprite names for the large selected-character actor in the three info windows, indexed the
    /// same way as the arrays above.
    /// </summary>
    readonly string[] SELECT_ACTOR_SPRITE_CHARA_NAME =
    {
        "ui_club_a_01", // 遙香.
        "ui_club_a_02", // 美夢.
        "ui_club_a_03", // 咲美.
        "ui_club_a_04", // 響.
        "ui_club_a_05"  // 恭子.
    };

    /// <summary>
    /// 入部条件ウィンドウ.
    /// </summary>
    [SerializeField]
    private GameObject windowCheckJoinClub;

    /// <summary>
    /// 許可証使用ウィンドウ.
    /// </summary>
    [SerializeField]
    private GameObject windowCheckUsePermit;

    /// <summary>
    /// 退部処理中ウィンドウ.
    /// </summary>
    [SerializeField]
    private GameObject windowProcedureQuittingClub;

    /// <summary>
    /// 退部条件ウィンドウ.
    /// </summary>
    [SerializeField]
    private GameObject windowCheckQuittingClub;

    /// <summary>
    /// 退部結果ウィンドウ.
    /// </summary>
    [SerializeField]
    private GameObject windowResultQuittingClub;

    /// <summary>
    /// 応援部情報ウィンドウ.
    /// </summary>
    [SerializeField]
    private GameObject windowJoinClubInfo;

    /// <summary>
    /// 応援部情報ウィンドウ.
    /// </summary>
    [SerializeField]
    private GameObject windowActionClubInfo;

    /// <summary>
    /// 入部ボタン.
    /// </summary>
    [SerializeField]
    private GameObject buttonJoinClub;

    /// <summary>
    /// 入部条件.
    /// </summary>
    [SerializeField]
    private GameObject conditionsJoinClub;

    /// <summary>
    /// 最大スケール範囲.
    /// </summary>
    [SerializeField]
    private float maxScaleRangeSelectCharacter = 1.0f;

    /// <summary>
    /// 最小スケール範囲.
    /// </summary>
    [SerializeField]
    private float minScaleRangeSelectCharacter = 0.2f;

    /// <summary>
    /// 回転中心面.
    /// </summary>
    [SerializeField]
    private Vector3 turnCenterBasePos;

    /// <summary>
    /// 応援部TOP.
    /// </summary>
    [SerializeField]
    private GameObject cheerleadingClubTop;

    /// <summary>
    /// キャラ回転パラメータ.
    /// </summary>
    [SerializeField]
    private List<GameObject> arraySelectCharacterOrder;

    /// <summary>
    /// 重複入部ウィンドウ.
    /// </summary>
    [SerializeField]
    private GameObject windowOverlabJoinClub;

    /// <summary>
    /// 確認応援部概要文テキスト.
    /// </summary>
    [SerializeField]
    private UILabel uiLabelCheckJoinClubSummary;

    /// <summary>
    /// キャラ回転パラメータ.
    /// </summary>
    [SerializeField]
    private List<GameObject> arraySelectCharacter;

    /// <summary>
    /// 入部結果ウィンドウ.
    /// </summary>
    [SerializeField]
    private GameObject windowResultJoinClub;

    /// <summary>
    /// 退部結果ウィンドウ.
    /// </summary>
    [SerializeField]
    private GameObject windowResultQuitClub;

    /// <summary>
    /// 背景テクスチャ.
    /// </summary>
    [SerializeField]
    private UITexture uiTexBackGround;

    /// <summary>
    /// 選択応援部キャラクターオブジェクト(入部画面).
    /// </summary>
    [SerializeField]
    private GameObject objActorSelectClubJoin;

    /// <summary>
    /// 選択応援キャラクターオブジェクト(行動画面).
    /// </summary>
    [SerializeField]
    private GameObject objActorSelectClubAction;

    /// <summary>
    /// 情報ウィンドウ表情オブジェクト.
    /// </summary>
    [SerializeField]
    private GameObject objJoinClubInfoCharaFace0;

    /// <summary>
    /// 情報ウィンドウ表情オブジェクト.
    /// </summary>
    [SerializeField]
    private GameObject objJoinClubInfoCharaFace1;

    /// <summary>
    /// 情報ウィンドウ表情スプライト.
    /// </summary>
    [SerializeField]
    private UISprite spriteJoinClubInfoCharaFace0;

    /// <summary>
    /// 情報ウィンドウ表情スプライト.
    /// </summary>
    [SerializeField]
    private UISprite spriteJoinClubInfoCharaFace1;

    /// <summary>
    /// 情報ウィンドウ表情オブジェクト.
    /// </summary>
    [SerializeField]
    private GameObject objActionClubInfoCharaFace0;

    /// <summary>
    /// 情報ウィンドウ表情オブジェクト.
    /// </summary>
    [SerializeField]
    private GameObject objActionClubInfoCharaFace1;

    /// <summary>
    /// 情報ウィンドウ表情スプライト.
    /// </summary>
    [SerializeField]
    private UISprite spriteActionClubInfoCharaFace0;

    /// <summary>
    /// 情報ウィンドウ表情スプライト.
    /// </summary>
    [SerializeField]
    private UISprite spriteActionClubInfoCharaFace1;

    /// <summary>
    /// 情報ウィンドウ名称オブジェクト.
    /// </summary>
    [SerializeField]
    private GameObject objJoinClubInfoCharaName0;

    /// <summary>
    /// 情報ウィンドウ名称オブジェクト.
    /// </summary>
    [SerializeField]
    private GameObject objJoinClubInfoCharaName1;

    /// <summary>
    /// 情報ウィンドウ名称スプライトオブジェクト.
    /// </summary>
    [SerializeField]
    private UISprite spriteJoinClubInfoCharaName0;

    /// <summary>
    /// 情報ウィンドウ名称スプライトオブジェクト.
    /// </summary>
    [SerializeField]
    private UISprite spriteJoinClubInfoCharaName1;

    /// <summary>
    /// 行動ウィンドウ名称オブジェクト.
    /// </summary>
    [SerializeField]
    private GameObject objActionClubInfoCharaName0;

    /// <summary>
    /// 行動ウィンドウ名称オブジェクト.
    /// </summary>
    [SerializeField]
    private GameObject objActionClubInfoCharaName1;

    /// <summary>
    /// 行動ウィンドウ名称スプライトオブジェクト.
    /// </summary>
    [SerializeField]
    private UISprite spriteActionClubInfoCharaName0;

    /// <summary>
    /// 行動ウィンドウ名称スプライトオブジェクト.
    /// </summary>
    [SerializeField]
    private UISprite spriteActionClubInfoCharaName1;

    /// <summary>
    /// チアリング部人数ラベル.
    /// </summary>
    [SerializeField]
    private UILabel uiLabelMemberCountJoinClub;

    /// <summary>
    /// 好感度合計数ラベル.
    /// </summary>
    [SerializeField]
    private UILabel uiLabelAllLovePointJoinClub;

    /// <summary>
    /// チアリング部人数ラベル.
    /// </summary>
    [SerializeField]
    private UILabel uiLabelMemberCountActionClub;

    /// <summary>
    /// 好感度合計数ラベル.
    /// </summary>
    [SerializeField]
    private UILabel uiLabelAllLovePointActionClub;

    /// <summary>
    /// 許可証使用確認概要文テキスト.
    /// </summary>
    [SerializeField]
    private UILabel uiLabelCheckUsePermitClub;

    /// <summary>
    /// 応援部チュートリアルウィンドウ.
    /// </summary>
    [SerializeField]
    private GameObject windowTutorialClubSummary;

    /// <summary>
    /// 応援部外ドア.
    /// </summary>
    [SerializeField]
    private GameObject objCheeringClub;

    /// <summary>
    /// ボタン戻る.
    /// </summary>
    [SerializeField]
    private GameObject objButtonReturn;

    /// <summary>
    /// ボタンランキング.
    /// </summary>
    [SerializeField]
    private GameObject objButtonRanking;

    /// <summary>
    /// タッチ不可ボタン戻る.
    /// </summary>
    [SerializeField]
    private GameObject touchBlockButtonReturn;

    /// <summary>
    /// チュートリアルカーソル.
    /// </summary>
    [SerializeField]
    private GameObject objTutorialCursor;

    /// <summary>
    /// チュートリアル完了ウィンドウ.
    /// </summary>
    [SerializeField]
    private GameObject objWindowTutorialComplete;

    /// <summary>
    /// 退部処理中で入部できないウィンドウ.
    /// </summary>
    [SerializeField]
    private GameObject objWindowNotJoinClubQuitingProcedure;

    /// <summary>
    /// 入部可能数ラベル.
    /// </summary>
    [SerializeField]
    private UILabel uiLabelFanClubNum;

    /// <summary>
    /// 入部数ラベル.
    /// </summary>
    [SerializeField]
    private UILabel uiLabelEnableJoinCount;

    /// <summary>
    /// 退部数ラベル.
    /// </summary>
    [SerializeField]
    private UILabel uiLabelQuitingJoinCount;

	/// <summary>
	/// ランキングボタン.
    /// </summary>
    [SerializeField]
    private GameObject rankingButton;

    #region MemberVars
    /// <summary>
    /// リソースロード.
    /// </summary>
    private ResourceLoadForWWWScript resourceLoadForWWW;

    /// <summary>
    /// ファンクラブ数.
    /// </summary>
    private int fanclubNum;

    /// <summary>
    /// 入部可能数.
    /// </summary>
    private int enableJoinCnt;

    /// <summary>
    /// 退部処理数.
    /// </summary>
    private int quitingClubCnt;

    /// <summary>
    /// キャラクターカバー範囲角.
    /// </summary>
    private float turnCharacterAngle;

    /// <summary>
    /// 入部対象の一時保存.
    /// </summary>
    private CheerleadingClubInfoScript taskTargetCheerleadingClubInfo;

    /// <summary>
    /// 有効入力フラグ. 
    /// </summary>
    private bool enableInputTouchState = false;
    /// <summary>
    /// 直前の入力座標.
    /// </summary>
    private Vector3 prevTouchPos = Vector3.zero;

    /// <summary>
    /// タッチストローク軌道.
    /// </summary>
    private Vector3 touchStrokeVec = Vector3.zero;

    /// <summary>
    /// クラブタスク.
    /// </summary>
    private ClubTaskKind clubTaskKind;

    /// <summary>
    /// 選択キャラの情報を保持
    /// </summary>
    private CheerleadingClubInfoScript.CharacterName selectCharacter;

    /// <summary>
    /// Scale given to the selected actor after ResizeUiSprite; z stays 1 so only width and height
    /// grow.
    /// </summary>
    readonly Vector3 SELECT_SCALE_ACTOR_CHARACTER = new Vector3(1.15f, 1.15f, 1.0f);

    /// <summary>
    /// Ring characters are drawn at this depth plus or minus one, so with 3 the lower half of the
    /// ring sits at 4 and the upper half at 2.
    /// </summary>
    [SerializeField]
    private int baseCharacterDepth = 3;

    /// <summary>
    /// 許可領域.
    /// </summary>
    [SerializeField]
    private float inputStrokePermitScreenWidthLate = 0.005f;

    /// <summary>
    /// UISPrite格納リスト.
    /// </summary>
    private List<UISprite> listCharacterSprite = new List<UISprite>();

    /// <summary>
    /// 回転角度 Y.
    /// </summary>
    [SerializeField]
    private float drawCharacterTurnVerticalLatio = 0.5f;

    /// <summary>
    /// チュートリアル進行状態.
    /// </summary>
    private TutorialProgressState tutorialProgressState;

    /// <summary>
    /// チュートリアルサマリー表示.
    /// </summary>
    private bool isOpenWindowTutorialSummary = true;

    /// <summary>
    /// キャラ回転速度.
    /// </summary>
    [SerializeField]
    private float turnCharacterSpeed = 1.0f;

    /// <summary>
    /// キャラ回転中心半径.
    /// </summary>
    [SerializeField]
    private float turnHarfLengh = 1;

    #endregion // MemberVars.

    #region Const
    private const float DEFAULT_CHARACTER_DRAW_SCALE = 1.0f;
    private const float MAX_TURN_ANGLE = 360;
    private const float MIN_TURN_ANGLE = 0;

    /// <summary>
    /// InitSelectCharacterOrder gives this angle to the remembered character and steps each
    /// following entry down by turnCharacterAngle from it.
    /// </summary>
    private const float DEFAULT_SELECT_CHARACTER_CENTER_ANGLE = 270.0f;

    /// <summary>
    /// Handed to ResourceLoadForWWWScript.Load by LoadTextureBackGround.
    /// </summary>
    private const string TEXTURE_BACK_GROUND_PATH = "/Resources/script/Texture/BG/bac_a027.png";

    /// <summary>
    /// {0} is filled with CharaName.ToString(), so the question shows the enum member's own name.
    /// </summary>
    private const string FORMAT_CHECK_JOIN_CLUB_MESSAGE = "{0}の応援部に入部しますか？";
    /// <summary>
    /// Filled the same way by SetWindowUsePermitClub and shown in uiLabelCheckUsePermitClub.
    /// </summary>
    private const string FORMAT_CHECK_JOIN_CLUB_USE_PERMIT_MESSAGE = "既に別の部に入部しています。\n「部活動兼任許可証」を使うと、\n同時に{0}の応援部にも入部可能になります。\n「部活動兼任許可証」を使用しますか？";

    private const int ENABLE_JOIN_CLUB_IMPRESSION_LEVEL = 1;
    private const int DEFAULT_ENABLE_JOIN_CLUB_COUNT = 1;
    private const int QUITING_CLUB_FLAG = 2;
	#endregion

    #region ScenePreccess

    /// <summary>
    /// Start runs before the first Update and FixedUpdate, so the ring layout and sprite list below
    /// exist before input or motion code touches them.
    /// </summary>
    void Start()
    {
        // Entering from the event top screen hides the ranking button; other source kinds leave it
        // as placed in the scene.
        if (SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.CommonCampaignParameters.CheerleadingClubTransitionSourceScene == CheerleadingClubTransitionSourceSceneKind.EventTop)
        {
            rankingButton.SetActive(false);
        }

        // Fetched before LoadTextureBackGround starts, because that coroutine calls Load on it
        // synchronously before its first yield.
        resourceLoadForWWW = gameObject.GetComponent<ResourceLoadForWWWScript>();


        // Sprites are stored in heroinObjects order, and SelectCheerleadingClub pairs them by
        // index with arraySelectCharacter, so both lists must list characters in the same order
        // and heroinObjects needs at least as many entries.
        foreach (GameObject heroinObj in heroinObjects)
        {
            listCharacterSprite.Add(heroinObj.GetComponent<UISprite>());
        }

        // テクスチャダウンロード.
        StartCoroutine(LoadTextureBackGround());

        // Lays the ring out around the remembered character before any data arrives; the turn step
        // it computes is also used by the swipe handlers.
        InitCharacterSelectTurnParam();

        // The labels, flags and fade-in are all set only after this request returns an OK reply.
        StartCoroutine(APIReflectionUserInfo());
    }

    /// <summary>
    /// Input is read every rendered frame, while the ring motion advances on the fixed physics step
    /// below.
    /// </summary>
    void Update()
    {
        InputTouchTask();
    }

    void FixedUpdate()
    {
        // Motion uses Time.fixedDeltaTime, so the turn speed does not depend on the rendering
        // frame rate.
        SelectCheerleadingClub();
    }

    /// <summary>
    /// ウィンドウ入部クラブ情報をセットする.
    /// </summary>
    /// <param name="cheerleadingClubInfo"></param>
    private void SetWindowJoinClubInfo( CheerleadingClubInfoScript cheerleadingClubInfo )
    {
        // 応援部待機キャラクター非表示.
        objActorSelectClubJoin.transform.localScale = Vector3.zero;

        // 入部ウィンドウ情報設定表示.
        windowJoinClubInfo.SetActive(true);
        // Each of the three window setters switches the other two info windows off, so only one
        // shows at a time.
        windowActionClubInfo.SetActive(false);
        windowProcedureQuittingClub.SetActive(false);

        // 対応キャラのファンクラブ情報をセットする.
        CheerleadingClubInfoScript characterInfo = arraySelectCharacter[(int)cheerleadingClubInfo.CharaName].GetComponent<CheerleadingClubInfoScript>();

        // ウィンドウパラメータをセット.
        this.SetWindowParamJoinClubInfo(characterInfo);

        // 選択キャラアクターを表示.
        spriteSelectActorJoinClub.spriteName = SELECT_ACTOR_SPRITE_CHARA_NAME[(int)cheerleadingClubInfo.CharaName];
        // Counts come from the ring entry at the enum index rather than from the argument, so
        // index and enum order must agree; the actor keeps the zero scale set at the top until its
        // sprite is swapped and resized, then takes its display scale.
        objActorSelectClubJoin.SetActive(true);
        CommonCheerleadingSceneScript.ResizeUiSprite(spriteSelectActorJoinClub);
        objActorSelectClubJoin.transform.localScale = SELECT_SCALE_ACTOR_CHARACTER;

        // ボタンを表示する.
        buttonJoinClub.SetActive(true);
    }

    /// <summary>
    /// ウインドウ行動クラブ情報をセットする.
    /// </summary>
    /// <param name="characterName"></param>
    private void SetWindowActionClubInfo(CheerleadingClubInfoScript.CharacterName characterName)
    {
        // 応援部待機キャラクター非表示.
        objActorSelectClubAction.transform.localScale = Vector3.zero;


        // ウィンドウ設定.
        windowJoinClubInfo.SetActive(false);
        // Same switching as the join setter, but showing the action window used for a club whose
        // flag is 1.
        windowActionClubInfo.SetActive(true);
        windowProcedureQuittingClub.SetActive(false);

        // 対応キャラのファンクラブ情報をセットする.
        CheerleadingClubInfoScript characterInfo = arraySelectCharacter[(int)characterName].GetComponent<CheerleadingClubInfoScript>();

        // ウィンドウパラメータをセット.
        SetWindowParamActionClubInfo(characterInfo);

        // 選択キャラアクターを表示.
        spriteSelectActorActionClub.spriteName = SELECT_ACTOR_SPRITE_CHARA_NAME[(int)characterName];
        // As in the join window, the actor is active but at zero scale until the sprite and size
        // are set, then scaled up.
        objActorSelectClubAction.SetActive(true);
        CommonCheerleadingSceneScript.ResizeUiSprite(spriteSelectActorActionClub);
        objActorSelectClubAction.transform.localScale = SELECT_SCALE_ACTOR_CHARACTER;
    }

    /// <summary>
    /// ウインドウ退部処理中クラブ情報をセットする.
    /// </summary>
    /// <param name="characterName"></param>
    private void SetWindowProcedureClubInfo(CheerleadingClubInfoScript.CharacterName characterName)
    {

        // Unlike the other two setters, this one reads no counts and does not zero-scale its
        // actor; it swaps the quitting actor's sprite and shows the window.
        windowJoinClubInfo.SetActive(false);
        windowActionClubInfo.SetActive(false);

        // 選択キャラアクター画像を設定.
        spriteSelectActorQuitingClub.spriteName = SELECT_ACTOR_SPRITE_CHARA_NAME[(int)characterName];
        CommonCheerleadingSceneScript.ResizeUiSprite(spriteSelectActorQuitingClub);
        windowProcedureQuittingClub.SetActive(true);
    }

    /// <summary>
    /// ウィンドウキャラクター情報 入部ウィンドウ.
    /// </summary>
    /// <param name="characterInfo"></param>
    private void SetWindowParamJoinClubInfo(CheerleadingClubInfoScript characterInfo)
    {
        // The switch picks which of two prepared face slots and two name slots this character
        // uses; the chosen slot is shown and the other hidden.
        UISprite updateSpriteCharaName = null;

        GameObject objFace = null;
        GameObject objNoneFace = null;

        UISprite updateFaceSprite = null;
        // CharaName must be one of the five listed members; any other value leaves these locals
        // null and the SetActive calls after the switch throw a NullReferenceException.
        switch (characterInfo.CharaName)
        {
            // The first two members use face slot 0 and name slot 0.
            case CheerleadingClubInfoScript.CharacterName.遙香:
            case CheerleadingClubInfoScript.CharacterName.美夢:
                objFace = objJoinClubInfoCharaFace0;
                objNoneFace = objJoinClubInfoCharaFace1;
                updateFaceSprite = spriteJoinClubInfoCharaFace0;

                objJoinClubInfoCharaName0.SetActive(true);
                objJoinClubInfoCharaName1.SetActive(false);
                updateSpriteCharaName = spriteJoinClubInfoCharaName0;
                break;
            // The next two move to face slot 1 but keep name slot 0.
            case CheerleadingClubInfoScript.CharacterName.咲美:
            case CheerleadingClubInfoScript.CharacterName.響:
                objFace = objJoinClubInfoCharaFace1;
                objNoneFace = objJoinClubInfoCharaFace0;
                updateFaceSprite = spriteJoinClubInfoCharaFace1;

                objJoinClubInfoCharaName0.SetActive(true);
                objJoinClubInfoCharaName1.SetActive(false);
                updateSpriteCharaName = spriteJoinClubInfoCharaName0;
                break;
            // The last member uses slot 1 for both face and name and is the only case that shows
            // name slot 1.
            case CheerleadingClubInfoScript.CharacterName.恭子:
                objFace = objJoinClubInfoCharaFace1;
                objNoneFace = objJoinClubInfoCharaFace0;
                updateFaceSprite = spriteJoinClubInfoCharaFace1;

                objJoinClubInfoCharaName0.SetActive(false);
                objJoinClubInfoCharaName1.SetActive(true);
                updateSpriteCharaName = spriteJoinClubInfoCharaName1;
                break;
        }

        // スプライト更新.
        objFace.SetActive(true);
        objNoneFace.SetActive(false);
        // Both sprite names come from arrays indexed by the enum value, so the slot choice above
        // only changes placement, not which image appears.
        updateSpriteCharaName.spriteName = CHEERING_CHARA_NAME_PATH[(int)characterInfo.CharaName];
        updateFaceSprite.spriteName = CHEERING_CHARA_FACE[(int)characterInfo.CharaName];

        // ラベル更新.
        uiLabelMemberCountJoinClub.text = characterInfo.CheeringSquadCount.ToString();
        // AllLovePointCount is filled with Int64.Parse, so this total can exceed the int range and
        // is printed as received.
        uiLabelAllLovePointJoinClub.text = characterInfo.AllLovePointCount.ToString();
    }

    /// <summary>
    /// Same slot selection as SetWindowParamJoinClubInfo, applied to the action window's own face,
    /// name and count widgets; a layout change has to be made in both methods.
    /// </summary>
    private void SetWindowParamActionClubInfo( CheerleadingClubInfoScript characterInfo)
    {
        UISprite updateSpriteCharaName = null;

        GameObject objFace = null;
        GameObject objNoneFace = null;

        UISprite updateFaceSprite = null;
        // The same precondition holds here: an unlisted CharaName leaves the locals null and the
        // calls after the switch throw.
        switch (characterInfo.CharaName)
        {
            case CheerleadingClubInfoScript.CharacterName.遙香:
            case CheerleadingClubInfoScript.CharacterName.美夢:
                objFace = objActionClubInfoCharaFace0;
                objNoneFace = objActionClubInfoCharaFace1;
                updateFaceSprite =  spriteActionClubInfoCharaFace0;

                objActionClubInfoCharaName0.SetActive(true);
                objActionClubInfoCharaName1.SetActive(false);
                updateSpriteCharaName = spriteActionClubInfoCharaName0;
                break;
            case CheerleadingClubInfoScript.CharacterName.咲美:
            case CheerleadingClubInfoScript.CharacterName.響:
                objFace = objActionClubInfoCharaFace1;
                objNoneFace = objActionClubInfoCharaFace0;
                updateFaceSprite = spriteActionClubInfoCharaFace1;

                objActionClubInfoCharaName0.SetActive(true);
                objActionClubInfoCharaName1.SetActive(false);
                updateSpriteCharaName = spriteActionClubInfoCharaName0;
                break;
            case CheerleadingClubInfoScript.CharacterName.恭子:
                objFace = objActionClubInfoCharaFace1;
                objNoneFace = objActionClubInfoCharaFace0;
                updateFaceSprite = spriteActionClubInfoCharaFace1;

                objActionClubInfoCharaName0.SetActive(false);
                objActionClubInfoCharaName1.SetActive(true);
                updateSpriteCharaName = spriteActionClubInfoCharaName1;
                break;
        }

        // スプライト更新.
        objFace.SetActive(true);
        objNoneFace.SetActive(false);
        updateSpriteCharaName.spriteName = CHEERING_CHARA_NAME_PATH[(int)characterInfo.CharaName];
        updateFaceSprite.spriteName = CHEERING_CHARA_FACE[(int)characterInfo.CharaName];

        // ラベル更新.
        uiLabelMemberCountActionClub.text = characterInfo.CheeringSquadCount.ToString();
        uiLabelAllLovePointActionClub.text = characterInfo.AllLovePointCount.ToString();
    }

    #endregion // ScenePreccess.
    #region ButtonEvents
    /// <summary>
    /// 入部条件YESボタン.
    /// </summary>
    public void OnClickJoinClubYes()
    {
        // 対象キャラが一部可能の場合.
        if (enableJoinCnt >= DEFAULT_ENABLE_JOIN_CLUB_COUNT)
        {
            // 空きが存在する場合.
            if (fanclubNum >= DEFAULT_ENABLE_JOIN_CLUB_COUNT)
            {
                // enableJoinCnt counts clubs already joined (flag 1) and fanclubNum is the
                // server's allowance, both clamped to 0..5; with at least one joined and
                // fanclubNum of 1 or more the join request goes out.
                StartCoroutine(APIClubTask(ClubTaskKind.Join));
            }
            else
            {
                // Already joined with fanclubNum 0: the confirmation closes and the duplicate-join
                // notice opens instead, with turning still disabled from
                // SetWindowPossibleJoinClub.
                windowCheckJoinClub.SetActive(false);
                windowOverlabJoinClub.SetActive(true);
                Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[11], 1);
            }
        }
        else
        {
            // 空きが存在する場合.
            if (fanclubNum >= DEFAULT_ENABLE_JOIN_CLUB_COUNT)
            {
                // With nothing joined yet only a free slot starts the request; when fanclubNum is
                // also 0 neither branch runs and the confirmation window stays as it is.
                StartCoroutine(APIClubTask(ClubTaskKind.Join));
            }
        }
    }

    /// <summary>
    /// 重複入部確認ボタン.
    /// </summary>
    public void OnClickOverlabJoinClubOk()
    {
        // キャラクター操作許可.
        EnableCharacterSelectTurn();
        // The OK path turns ring input back on before closing the notice.
        windowOverlabJoinClub.SetActive(false);
        Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0], 1);
    }

    /// <summary>
    /// 重複入部ウィンドウ外クリック.
    /// </summary>
    public void OnClickWindowCloseOverlabJoinClub()
    {
        // The outside-click path closes the notice without calling EnableCharacterSelectTurn, so
        // turning stays off after it.
        windowOverlabJoinClub.SetActive(false);
        Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[12], 1);
    }

    /// <summary>
    /// 入部条件Noボタン.
    /// </summary>
    public void OnClickJoinClubNo()
    {
        // Closes both the plain and the permit confirmation, since either may be the open one, and
        // hands turning back to the player.
        windowCheckJoinClub.SetActive(false);
        windowCheckUsePermit.SetActive(false);

        // キャラクター操作許可.
        EnableCharacterSelectTurn();
        Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[12], 1);
    }

    /// <summary>
    /// 許可証使用確認ウィンドウ使用. 
    /// </summary>
    public void OnClickUsePermitYes()
    {
        Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0], 1);
        // No slot checks run on this path; the server's reply decides the outcome through
        // CheckResultClubTaskState.
        StartCoroutine(APIClubTask(ClubTaskKind.Join));
    }

    /// <summary>
    /// 許可証使用確認ウィンドウ未使用.
    /// </summary>
    public void OnClickUsePermitNo()
    {
        windowCheckJoinClub.SetActive(false);
        windowCheckUsePermit.SetActive(false);

        // キャラクター操作許可
        EnableCharacterSelectTurn();
        Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[1], 1);
    }

	/// <summary>
	/// Saves the current choice first so LoadSelectLastCharacterState restores it on the next
	/// visit; source kinds other than MyRoom and EventTop cause no scene change.
	/// </summary>
	public void ReturnButton()
	{
        Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0], 1);

        // 選択したキャラクターを保存.
        SaveSelectLastCharacterState();


        // 遷移元シーンへ戻る.
        if (SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.CommonCampaignParameters.CheerleadingClubTransitionSourceScene == CheerleadingClubTransitionSourceSceneKind.MyRoom)
        {
            SingletonMonoBehaviourScript<SceneManagerScript>.instance.ChangeNextScene(SceneManagerScript.SceneName.Scene_MyRoom.ToString());
        }
        else if (SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.CommonCampaignParameters.CheerleadingClubTransitionSourceScene == CheerleadingClubTransitionSourceSceneKind.EventTop)
        {
            SingletonMonoBehaviourScript<SceneManagerScript>.instance.ChangeNextScene(SceneManagerScript.SceneName.Scene_EventTop.ToString());
        }
    }

    /// <summary>
    /// Same save-then-leave sequence as ReturnButton, always going to the ranking scene.
    /// </summary>
    public void RankingButton()
	{
		Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0], 1);

		// 選択したキャラクターを保存.
		SaveSelectLastCharacterState();

		SingletonMonoBehaviourScript<SceneManagerScript>.instance.ChangeNextScene(
			SceneManagerScript.SceneName.Scene_Ranking.ToString());
    }

    /// <summary>
    /// 入部ボタン.
    /// </summary>
    public void OnClickJoinClub()
    {
        // Blocks the confirmation only when a quit is still pending and no allowance is left;
        // quitingClubCnt 1 with fanclubNum 0 shows the notice, while fanclubNum 1 goes on to the
        // confirmation.
        if ( (quitingClubCnt > 0) && (fanclubNum <= 0))
        {
            objWindowNotJoinClubQuitingProcedure.SetActive(true);
            Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[11], 1);
        }
        else
        {
            // Uses the club stored by the most recent VisibleWindowClubInfo call; nothing else in
            // this class assigns it.
            SetWindowPossibleJoinClub(taskTargetCheerleadingClubInfo);
        }
    }

    /// <summary>
    /// ショップシーンへ遷移.
    /// </summary>
    public void OnClickButtonToShopScene()
    {
        Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0], 1);

        // 選択したキャラクターを保存.
        SaveSelectLastCharacterState();

        // The choice is saved before leaving, as in the other exits.
        SingletonMonoBehaviourScript<GameManager.SceneManagerScript>.instance.ChangeNextScene(SceneManagerScript.SceneName.Scene_Shop.ToString());
    }

    /// <summary>
    /// 退出処理中でジョインクラブ不可能ウィンドウボタン.
    /// </summary>
    public void OnClickButtonWindowNotJoinClubQuitingProcedureOk()
    {
        objWindowNotJoinClubQuitingProcedure.SetActive(false);
        Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[12], 1);
    }

    /// <summary>
    /// 入部可能応援部ウィンドウをセットする.
    /// </summary>
    /// <param name="cheerleadingClubInfo"></param>
    private void SetWindowPossibleJoinClub(CheerleadingClubInfoScript cheerleadingClubInfo)
    {
        // Fills the question with the character's enum name, shows only the plain confirmation and
        // disables turning, which the No button, the duplicate notice's OK or the post-join
        // refresh turns back on.
        string strSummary = string.Format(FORMAT_CHECK_JOIN_CLUB_MESSAGE, cheerleadingClubInfo.CharaName.ToString());
        uiLabelCheckJoinClubSummary.text = strSummary;

        // 使用するウィンドウ切り替え.
        windowCheckJoinClub.SetActive(true);
        windowCheckUsePermit.SetActive(false);

        // キャラクター操作禁止
        DisableCharacterSelectTurn();
        Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0], 1);
    }

    /// <summary>
    /// 許可証使用確認ウィンドウをセットする.
    /// </summary>
    /// <param name="cheerleadingClubInfo"></param>
    private void SetWindowUsePermitClub( CheerleadingClubInfoScript cheerleadingClubInfo)
    {
        // Swaps windows and text only; enableInputTouchState is left unchanged here.
        string strSummary = string.Format( FORMAT_CHECK_JOIN_CLUB_USE_PERMIT_MESSAGE, cheerleadingClubInfo.CharaName.ToString() );
        uiLabelCheckUsePermitClub.text = strSummary;

        // 使用するウィンドウ切り替え.
        windowCheckJoinClub.SetActive(false);
        windowCheckUsePermit.SetActive(true);
    }

    /// <summary>
    /// 行動ボタン.
    /// </summary>
    public void OnClickActionClub()
    {
        // Unlike the return and shop exits, this exit also switches ring turning off before the
        // choice is saved and the scene changes.
        DisableCharacterSelectTurn();
        Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0], 1);

        // 選択したキャラクターを保存.
        SaveSelectLastCharacterState();

        SingletonMonoBehaviourScript<GameManager.SceneManagerScript>.instance.ChangeNextScene(SceneManagerScript.SceneName.Scene_CheerleadingClubInformation.ToString());
    }

    /// <summary>
    /// 退部ボタン.
    /// </summary>
    public void OnClickQuittingClub()
    {
        Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0], 1);
        // The quit confirmation opens without any count check; turning stays off until No, the
        // result OK or an outside click closes it.
        windowCheckQuittingClub.SetActive(true);
        DisableCharacterSelectTurn();
    }

    /// <summary>
    /// 退部はいボタン.
    /// </summary>
    public void OnClickQuittingClubYes()
    {
        // Quits the club stored in taskTargetCheerleadingClubInfo; the reply is handled by
        // CheckResultClubTaskState.
        StartCoroutine( APIClubTask(ClubTaskKind.Quit));
    }

    /// <summary>
    /// 退部確認 いいえ.
    /// </summary>
    public void OnClickQuittingClubNo()
    {
        // Closes both quit windows, whichever is open, and returns turning to the player.
        windowCheckQuittingClub.SetActive(false);
        windowResultQuittingClub.SetActive(false);
        EnableCharacterSelectTurn();
        Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[12], 1);
    }

    /// <summary>
    /// 退部処理結果OKボタン.
    /// </summary>
    public void OnClickResultQuittingClubOk()
    {
        windowCheckQuittingClub.SetActive(false);
        windowResultQuittingClub.SetActive(false);

        EnableCharacterSelectTurn();
        Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0], 1);
    }

    /// <summary>
    /// 退部ウィンドウ外クリック
    /// </summary>
    public void OnClickWindowCloseResultQuittingClub()
    {
        windowCheckQuittingClub.SetActive(false);
        windowResultQuittingClub.SetActive(false);
        EnableCharacterSelectTurn();
        Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[12], 1);
    }

    /// <summary>
    /// 退部処理中ウィンドウOKボタン.
    /// </summary>
    public void OnClickProcedureQuittingClubOk()
    {
        // Only this window closes; the join and action info windows are not reopened here.
        windowProcedureQuittingClub.SetActive(false);

        EnableCharacterSelectTurn();
        Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0], 1);
    }

    /// <summary>
    /// 退部処理中ウィンドウ外クリック.
    /// </summary>
    public void OnClickWindowCloseProcedureQuittingClub()
    {
        windowProcedureQuittingClub.SetActive(false);
        EnableCharacterSelectTurn();
        Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[12], 1);
    }
    #endregion // ButtonEvents.


    #region MemberClassFunction
    /// <summary>
    /// 指定クラブの情報ウィンドウ表示.
    /// </summary>
    /// <param name="ObjcheerleadingClubInfo"></param>
    public void VisibleWindowClubInfo(GameObject ObjcheerleadingClubInfo)
    {
        // Called with a ring character's GameObject; an object without CheerleadingClubInfoScript
        // is ignored and the stored target stays unchanged.
        CheerleadingClubInfoScript cheerleadingClubInfo = ObjcheerleadingClubInfo.GetComponent<CheerleadingClubInfoScript>();

        if(cheerleadingClubInfo == null)
        {
            return;
        }

        // 対象応援部情報をセット.
        if (cheerleadingClubInfo.FanclubJoinFlag == (int)JoinClubState.PossibleJoinClub)
        {
            
            // Flag 0: not joined, so the join window with its join button.
            SetWindowJoinClubInfo(cheerleadingClubInfo);
        }
        else if (cheerleadingClubInfo.FanclubJoinFlag == (int)JoinClubState.UsePermitClub)
        {
            // Flag 1: joined, shown in the action window.
            SetWindowActionClubInfo(cheerleadingClubInfo.CharaName);
        }
        else
        {
            // Any other flag, including 2, lands in the quitting-in-progress window.
            SetWindowProcedureClubInfo(cheerleadingClubInfo.CharaName);
        }
        // Stored for the join, quit and PlayerPrefs steps that follow, which all act on this club
        // rather than on whichever character the ring shows in front.
        taskTargetCheerleadingClubInfo = cheerleadingClubInfo;

        // Also recorded as the shared selected character, which SaveSelectLastCharacterState
        // writes when the scene is left.
        SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.MiniGameCharacterName = cheerleadingClubInfo.CharaName;
    }

    /// <summary>
    /// 非表示.
    /// </summary>
    public void InVisibleWindowClubInfo()
    {
        // Hides the three info windows together; actors and confirmation windows are left as they
        // are.
        windowJoinClubInfo.SetActive(false);
        windowActionClubInfo.SetActive(false);
        windowProcedureQuittingClub.SetActive(false);
    }

    /// <summary>
    /// キャラ回転 操作パラメータの初期化.
    /// </summary>
    private void InitCharacterSelectTurnParam()
    {
        // Even spacing around the ring: with 5 characters each step is 360 / 5 = 72 degrees. The
        // division is in float, so an empty list gives Infinity rather than an exception. It must
        // be set before InitSelectCharacterOrder, which steps angles by it.
        turnCharacterAngle = MAX_TURN_ANGLE / arraySelectCharacter.Count;

        // 最後に選んでいたキャラクターを取得する.
        LoadSelectLastCharacterState();

        // 選択キャラのキャラクターを回転させる.
        InitSelectCharacterOrder(SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.MiniGameCharacterName);
    }

    /// <summary>
    /// 選択位置補間.
    /// </summary>
    public void SelectCheerleadingClub()
    {
        //応援部選択 ~ 補間.
        float step = turnCharacterSpeed * Time.fixedDeltaTime;
        // Every character is eased on each fixed step even when none is moving; RotateTowards
        // returns the target unchanged once it is reached.
        for (int index = 0; index < arraySelectCharacter.Count; index++)
        {
            // listCharacterSprite is read in parallel by index, so it needs at least as many
            // entries as arraySelectCharacter.
            UpdateCharacterTurn(arraySelectCharacter[index], listCharacterSprite[index], step);
        }
    }

    /// <summary>
    /// キャラ回転角度更新.
    /// </summary>
    private void UpdateCharacterTurn(GameObject chara, UISprite spriteChara, float step)
    {
        // 回転.
        CharacterSelectActorScript characterScript = chara.GetComponent<CharacterSelectActorScript>();
        // Turns the current direction toward the target by at most step radians per call, and
        // maxMagnitudeDelta 0 keeps its length. With speed 1 and a 0.02 s fixed step, a 72-degree
        // move (about 1.26 rad) takes roughly 63 steps.
        characterScript.CharaDirectionVec = Vector3.RotateTowards(
            characterScript.CharaDirectionVec,
            characterScript.TargetVec,
            step,
            0);

        // 回転の指定中心.
        Vector3 pos = characterScript.CharaDirectionVec.normalized * turnHarfLengh;
        // x comes from the unscaled position but y is squeezed by drawCharacterTurnVerticalLatio,
        // flattening the circle into an ellipse: at ratio 0.5 and radius 1, direction (0, -1)
        // lands at (0, -0.5) from turnCenterBasePos.
        Vector3 alphaPos = pos;
        alphaPos *= drawCharacterTurnVerticalLatio;

        // 投影を取り消す.
        Vector3 transpositionPos = new Vector3(pos.x, alphaPos.y, 0);
        // z is set to 0 before the center offset is added, so each character's z equals
        // turnCenterBasePos.z.
        chara.transform.position = transpositionPos + turnCenterBasePos;

        // スケール.
        Vector3 charaDirectionNormal = characterScript.CharaDirectionVec.normalized;
        // Maps direction y from -1..1 onto 0..1: with the default fields y -1 gives the max scale
        // 1.0, y 0 gives 0.6 and y 1 gives the min 0.2, so lower characters look nearer.
        float charaScaleTest = Mathf.Lerp(maxScaleRangeSelectCharacter, minScaleRangeSelectCharacter, charaDirectionNormal.y * 0.5f + 0.5f);
        Vector3 charaScale = new Vector3(charaScaleTest, charaScaleTest, 1.0f);
        // After scaling, Mathf.Sign returns 1 for zero or positive y and -1 for negative y, so
        // characters in the lower half get depth base + 1 and draw in front of those at or above
        // the center line, which get base - 1.
        chara.transform.localScale = charaScale;

        // 深さ.
        spriteChara.depth = this.baseCharacterDepth + (int)Mathf.Sign(pos.y) * -1;
    }

    /// <summary>
    /// キャラ回転左.
    /// </summary>
    public void CharacterSelectTurnLeft()
    {
        // One turn per enable: the flag is cleared at the end and stays false until
        // EnableCharacterSelectTurn or another setter in this class sets it again.
        if (enableInputTouchState)
        {
            foreach (GameObject chara in arraySelectCharacter)
            {
                CharacterSelectActorScript characterScript = chara.GetComponent<CharacterSelectActorScript>();
                // Every character shifts by the same step, so spacing is kept; Mathf.Repeat wraps
                // into 0..360, e.g. 30 - 72 = -42 becomes 318.
                characterScript.TargetToVecAngle -= turnCharacterAngle;
                characterScript.TargetToVecAngle = Mathf.Repeat(characterScript.TargetToVecAngle, MAX_TURN_ANGLE);
                // Only the target changes here; the visible motion happens in UpdateCharacterTurn
                // on later fixed steps.
                characterScript.TargetVec = CharacterSelectActorScript.GetRadToVec(characterScript.TargetToVecAngle);
            }

            // キャラクター操作を不許可.
            enableInputTouchState = false;
            Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0], 1);
        }
    }

    /// <summary>
    /// キャラ回転右.
    /// </summary>
    public void CharacterSelectTurnRight()
    {
        if (enableInputTouchState)
        {
            foreach (GameObject chara in arraySelectCharacter)
            {
                CharacterSelectActorScript characterScript = chara.GetComponent<CharacterSelectActorScript>();
                // Adds instead of subtracting; 342 + 72 = 414 wraps to 54.
                characterScript.TargetToVecAngle += turnCharacterAngle;
                characterScript.TargetToVecAngle = Mathf.Repeat(characterScript.TargetToVecAngle, MAX_TURN_ANGLE);
                characterScript.TargetVec = CharacterSelectActorScript.GetRadToVec(characterScript.TargetToVecAngle);
            }
            // キャラクター操作を不許可.
            enableInputTouchState = false;
            Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0], 1);
        }
    }

    /// <summary>
    /// 有効.
    /// </summary>
    public void EnableCharacterSelectTurn()
    {
        enableInputTouchState = true;
    }
    /// <summary>
    /// 無効.
    /// </summary>
    public void DisableCharacterSelectTurn()
    {
        enableInputTouchState = false;
    }




    /// <summary>
    /// タッチ入力.
    /// </summary>
    public void InputTouchTask()
    {
        foreach (Touch touch in Input.touches)
        {
            switch (touch.phase)
            {
                case TouchPhase.Began:
                    // タッチ.
                    break;
                case TouchPhase.Moved:
                    // 移動ストローク.
                    break;
                case TouchPhase.Ended:
                    // タッチ終了.
                    break;
            }
        }

        // mouse左クリックで移動
        if (!SingletonMonoBehaviourScript<TutorialWindowManagerScript>.instance.isOpend && !isOpenWindowTutorialSummary)
        {
            // Swipes are read only while no tutorial window from TutorialWindowManagerScript is
            // open and the club summary is dismissed; isOpenWindowTutorialSummary starts true, so
            // nothing is read until NormalWindowTask or the summary's OK clears it.
            if (Input.GetMouseButtonDown(0))
            {
                prevTouchPos = Input.mousePosition;
            }

            // prevTouchPos moves on every held frame, so touchStrokeVec holds only the latest
            // frame's movement, not the whole drag; a quick flick at the end counts while a slow
            // drag may not.
            if (Input.GetMouseButton(0)) // 左クリック.
            {
                // 移動ストローク.
                touchStrokeVec = Input.mousePosition - prevTouchPos;

                // 更新.
                prevTouchPos = Input.mousePosition;
            }

            // On release, the horizontal movement must exceed a share of the screen width: at 1080
            // pixels and 0.005 the threshold is 5.4 pixels. Rightward movement turns right and
            // leftward turns left, both still gated by enableInputTouchState.
            if (Input.GetMouseButtonUp(0)) // 左クリック終了.
            {
                // 画面サイズの割合にしないと、色んな解像度で誤差が出る.
                if (Mathf.Abs(touchStrokeVec.x) > Screen.width * inputStrokePermitScreenWidthLate)
                {
                    // ストロークによって回転.
                    if (touchStrokeVec.x > 0)
                    {
                        CharacterSelectTurnRight();
                    }
                    else if (touchStrokeVec.x < 0)
                    {
                        CharacterSelectTurnLeft();
                    }
                }
                // Cleared on every release, turn or not, so a later click without movement cannot
                // reuse the old stroke.
                touchStrokeVec = Vector3.zero;
            }
        }

    }

    /// <summary>
    /// 応援部チュートリアルサマリー表示ウィンドウOKボタン.
    /// </summary>
    public void OnClickButtonWindowTutorialClubSummaryOk()
    {
        // On the tutorial path this is where turning first becomes possible, because
        // SetCheerleadingClubInfo switched input off and TutorialWindowTask leaves it off.
        windowTutorialClubSummary.SetActive(false);
        Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[12], 1);
        // キャラクター操作リクエスト許可.
		enableInputTouchState = true;
        isOpenWindowTutorialSummary = false;
	}

    /// <summary>
    /// チュートリアル進行状態を完了にする.
    /// </summary>
    /// <returns></returns>
    private IEnumerator APIRequestSetTutorialStateComplete()
    {
        // Reports the final tutorial state through the CheckLogin access type; the server's
        // tutorial field is read back on the next refresh.
        Hashtable param = new Hashtable()
        {
            { "set_tutorial" , ( (int)GameManager.TutorialProgressState.final).ToString() }
        };
        SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.HttpAccessStart(HTTPAccessType.CheckLogin, param);
        // Polls once per frame until HttpAccessApiManagerScript reports the access finished; this
        // loop has no timeout of its own.
        while (SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.AccessCheck() == false)
        {
            yield return 0;
        }
        JSONObject json = SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.GetDataToJson();

        bool isError = true;
        // A missing reply or one without API_STATE is ignored, and the join result window is then
        // not opened on this path.
        if (json != null && json.GetField("API_STATE") != null)
        {
            isError = false;
        }

        if (isError == false)
        {
            CheckResultTutorialStateComplete(json);
        }

    }

	/// <summary>
	/// チュートリアル進行状態を完了にする戻り値チェック.
	/// </summary>
	/// <param name="json"></param>
	private void CheckResultTutorialStateComplete(JSONObject json)
    {
        // Only an OK state opens the join result window; local tutorialProgressState stays
        // FirstCheerleadingClub, which OnClickButtonResultJoinClubOk uses to show the tutorial
        // complete window next.
        if (json.GetField("API_STATE").str == ErrorCode.OK.ToString())
        {
            // 入部リザルトウィンドウ表示.
            windowResultJoinClub.SetActive(true);
            Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[11], 1);
		}
    }

    /// <summary>
    /// A coroutine because it waits on the tutorial window below; it is started only after
    /// SetClubInfoParam has already checked the same OK state.
    /// </summary>
    private IEnumerator SetCheerleadingClubInfo(JSONObject json)
    {
        if (json.GetField("API_STATE").str == ErrorCode.OK.ToString())
        {

            // 非表示にする.
            // ウィンドウタッチ操作不可.
            enableInputTouchState = false;
            // The top view is hidden and turning disabled while the data is rewritten, then shown
            // again further down.
            cheerleadingClubTop.SetActive(false);

            // ここでキャラクター結合情報を解析する.
            JSONObject jsonPlayerData = json.GetField("play_data");
            // Index i ties CharacterKey[i], the ring entry arraySelectCharacter[i] and enum value
            // i together; impression_level arrives as a string, so int.Parse throws on a
            // non-numeric value.
            for (int index = 0; index < GameManager.defineManagerScript.CharacterKey.Length; index++)
            {
                JSONObject jsonClubInfo = jsonPlayerData.GetField(GameManager.defineManagerScript.CharacterKey[index]);
                CheerleadingClubInfoScript cheerleadingClubInfo = arraySelectCharacter[index].GetComponent<CheerleadingClubInfoScript>();
                cheerleadingClubInfo.ImpressionLevel = int.Parse( jsonClubInfo.GetField("impression_level").str);
            }

            //　ここで入部総数を計算する.
            enableJoinCnt = 0;
            // Both counters restart at zero on each refresh, so they reflect only this reply.
            quitingClubCnt = 0;

            // ファンクラブ列
            fanclubNum = (int)json.GetField("fanclub_num").n;
            // fanclub_list entries are matched to ring entries by position, not by key, so the
            // server's list order must match arraySelectCharacter.
            JSONObject jsonlistFunclub = json.GetField("fanclub_list");

            for (int index = 0; index < jsonlistFunclub.Count; index++)
            {
                JSONObject jsonFunClub = jsonlistFunclub[index];
                CheerleadingClubInfoScript cheerleadingClubInfoScript = arraySelectCharacter[index].GetComponent<CheerleadingClubInfoScript>();
                cheerleadingClubInfoScript.FanclubJoinFlag = (int)jsonlistFunclub[index].GetField("fanclub_flag").n;
                // Flag 1 counts as joined and flag 2 as quitting; flag 0 counts toward neither.
                if (cheerleadingClubInfoScript.FanclubJoinFlag == (int)JoinClubState.UsePermitClub )
                {
                    enableJoinCnt++;
                }
                else if(cheerleadingClubInfoScript.FanclubJoinFlag == (int)JoinClubState.ProcedureQuittingClub )
                {
                    quitingClubCnt++;
                }
                cheerleadingClubInfoScript.CheeringSquadCount = int.Parse( jsonFunClub.GetField("member_num").str );
                // Member count and love-point total also arrive as strings; the total is parsed as
                // Int64.
                cheerleadingClubInfoScript.AllLovePointCount = Int64.Parse(jsonFunClub.GetField("impression_total").str );
            }

            // All three are clamped to 0..5 before display, and the clamped values are what
            // OnClickJoinClubYes and OnClickJoinClub test.
            fanclubNum = Mathf.Clamp(fanclubNum, 0, MAX_JOIN_CLUB_COUNT);
            enableJoinCnt = Mathf.Clamp(enableJoinCnt, 0, MAX_JOIN_CLUB_COUNT);
            quitingClubCnt = Mathf.Clamp(quitingClubCnt, 0, MAX_JOIN_CLUB_COUNT);
            uiLabelFanClubNum.text = string.Format(FORMAT_FAN_CLUB_NUM, fanclubNum);
            uiLabelEnableJoinCount.text = string.Format(FORMAT_ENABLE_JOIN_COUNT, enableJoinCnt);
            uiLabelQuitingJoinCount.text = string.Format(FORMAT_QUITING_JOIN_COUNT, quitingClubCnt);

            // 表示する.
            cheerleadingClubTop.SetActive(true);
            // The fade-in starts only after every label and flag has been set.
            SingletonMonoBehaviourScript<GameManager.ScreenFadeManagerScript>.instance.FadeIn();

            // チュートリアル確認.
            SingletonMonoBehaviourScript<TutorialWindowManagerScript>.instance.OpenWindowFirstForTutorial(TutorialFlgType.tut_006);
            // Waits one frame at a time while TutorialWindowManagerScript reports a window open,
            // so the branch below runs only once it is closed.
            while (SingletonMonoBehaviourScript<TutorialWindowManagerScript>.instance.isOpend)
            {
                yield return 0;
            }

            JSONObject jsonBasePlayerData = json.GetField("player_data");
            // player_data.tutorial is a numeric string cast straight to TutorialProgressState.
            tutorialProgressState = (TutorialProgressState)int.Parse(jsonBasePlayerData.GetField("tutorial").str);
            switch (tutorialProgressState)
            {
                // Scenario just finished: the server is told the club tutorial has begun, and
                // TutorialWindowTask runs once it answers OK.
                case TutorialProgressState.FirstPlayScenarioEnd:
                    StartCoroutine(APISetTutorialProgressStateFrist());
                    break;
                // Already in the club tutorial: summary window and grayed side menu, with turning
                // off until the summary's OK.
                case TutorialProgressState.FirstCheerleadingClub:
                    TutorialWindowTask();
                    break;
                // Every other state gets the normal screen with turning enabled.
                default:
                    NormalWindowTask();
                    break;
            }
        }
    }

    /// <summary>
    /// 応援部情報ウィンドウOKボタン.
    /// </summary>
    private void NormalWindowTask()
    {
        // Normal entry: summary hidden, turning enabled and the swipe gate opened, then the side
        // menu restored from any tutorial graying.
        windowTutorialClubSummary.SetActive(false);
        enableInputTouchState = true;
        isOpenWindowTutorialSummary = false;

        // サイドメニューのアクティブ.
        SideMenuActive();
    }

    /// <summary>
    /// チュートリアル状態の開始.
    /// </summary>
    private void TutorialWindowTask()
    {
        OpenWindowTutorialClubSummary();

        // サイドメニューのグレー.
        SideMenuGrayDown();
    }

    /// <summary>
    /// 応援部サマリーチュートリアルウィンドウを開く.
    /// </summary>
    private void OpenWindowTutorialClubSummary()
    {
        windowTutorialClubSummary.SetActive(true);
        Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[11], 1);
        // Keeps the swipe reader in InputTouchTask closed until
        // OnClickButtonWindowTutorialClubSummaryOk clears this.
        isOpenWindowTutorialSummary = true;
    }

    /// <summary>
    /// ユーザー情報を反映させる.
    /// </summary>
    /// <returns></returns>
    private IEnumerator APIReflectionUserInfo()
    {
        string url = "aid/start_aid.php";
        Hashtable param = new Hashtable()
        {
            { "get_player" , "1" },
            { "get_playdata" , "1" },
        };
        // Requests both player and play data through the URL overload of HttpAccessStart; a
        // missing or malformed reply sends the player back to MyRoom.
        SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.HttpAccessStart(url, param);
        while (SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.AccessCheck() == false)
        {
            yield return 0;
        }
        JSONObject json = SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.GetDataToJson();

        bool isError = true;
        if (json != null && json.GetField("API_STATE") != null)
        {
            isError = false;
        }

        if (isError == false)
        {
            SetClubInfoParam(json);
        }
        else
        {
            SingletonMonoBehaviourScript<GameManager.SceneManagerScript>.instance.ChangeNextScene(SceneManagerScript.SceneName.Scene_MyRoom.ToString());
        }
    }

    /// <summary>
    /// クラブ情報パラメータをセットする.
    /// </summary>
    /// <param name="json"></param>
    private void SetClubInfoParam(JSONObject json)
    {
        // Only an OK state refreshes the screen; any other state leaves for MyRoom, as a transport
        // failure does above.
        if (json.GetField("API_STATE").str == ErrorCode.OK.ToString())
        {
            if( clubTaskKind != ClubTaskKind.None )
            {
                StartCoroutine(SetCheerleadingClubInfo(json));
            }
        }
        else
        {
            SingletonMonoBehaviourScript<GameManager.SceneManagerScript>.instance.ChangeNextScene(SceneManagerScript.SceneName.Scene_MyRoom.ToString());
        }
    }

    /// <summary>
    /// A coroutine because the join path waits for a reward window; a non-OK reply changes nothing
    /// and leaves the confirmation open.
    /// </summary>
    private IEnumerator CheckResultClubTaskState(JSONObject json)
    {
        if (json.GetField("API_STATE").str == ErrorCode.OK.ToString())
        {
            // Every confirmation closes on any OK reply, including states the switch below
            // ignores.
            windowCheckJoinClub.SetActive(false);
            windowCheckUsePermit.SetActive(false);
            windowCheckQuittingClub.SetActive(false);

            JSONObject joinClubState = json.GetField("state");
            ResultClubTaskState taskResultState = (ResultClubTaskState)(int)joinClubState.n;
            switch (taskResultState)
            {
                // 入部完了.
                case ResultClubTaskState.JoinClub:
                    // 入部リザルト.
                    windowCheckJoinClub.SetActive(false);
                    windowCheckUsePermit.SetActive(false);

                    // 入部状態にしたキャラは部室にいる状態にする
                    switch (taskTargetCheerleadingClubInfo.CharaName)
                    {
                        case CheerleadingClubInfoScript.CharacterName.遙香:
                            // Each character has its own PlayerPrefs key, set to 1 after a join
                            // and 0 after a quit; the key follows taskTargetCheerleadingClubInfo,
                            // the club the request was sent for.
                            PlayerPrefs.SetInt("KeyShowRoomCharaHaruka", 1);
                            break;
                        case CheerleadingClubInfoScript.CharacterName.美夢:
                            PlayerPrefs.SetInt("KeyShowRoomCharaMiyu", 1);
                            break;
                        case CheerleadingClubInfoScript.CharacterName.咲美:
                            PlayerPrefs.SetInt("KeyShowRoomCharaSakumi", 1);
                            break;
                        case CheerleadingClubInfoScript.CharacterName.響:
                            PlayerPrefs.SetInt("KeyShowRoomCharaHibiki", 1);
                            break;
                        case CheerleadingClubInfoScript.CharacterName.恭子:
                            PlayerPrefs.SetInt("KeyShowRoomCharaKyoko", 1);
                            break;
                    }
                    // PlayerPrefs.Save writes the flag to disk at once instead of at application
                    // quit.
                    PlayerPrefs.Save();

                    // 報酬がある.
                    JSONObject jsonAchievementData = json.GetField("achievement_data");
                    // Rewards are opened only for a non-null, non-empty achievement_data list.
                    if (jsonAchievementData != null && jsonAchievementData.Count > 0)
                    {
                        StartCoroutine(CreateAchievementList(jsonAchievementData));
                    }

                    // 獲得報酬ウィンドウがあったら、終わるまで画面に表示させない.
                    while (SingletonMonoBehaviourScript<SystemWindowManagerScript>.instance.IsOpenWindowGetScenarioClearReward() == true)
                    {
                        // The steps after this loop run only once the reward window reports
                        // closed.
                        yield return 0;
                    }

                    // During the club tutorial the result window opens only after the server
                    // accepts the final tutorial state; otherwise it opens at once.
                    if ( tutorialProgressState == TutorialProgressState.FirstCheerleadingClub )
                    {
                        StartCoroutine(APIRequestSetTutorialStateComplete());
                    }
                    else
                    {
                        // 入部リザルトウィンドウ表示.
                        windowResultJoinClub.SetActive(true);
                        Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[11], 1);
                    }

                    break;
                // 入部解除.
                case ResultClubTaskState.QuitClub:
                    // 退部リザルト.
                    windowCheckQuittingClub.SetActive(false);
                    // The quit path shows its result immediately and, unlike the join path,
                    // neither waits for rewards nor checks tutorial state.
                    Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[11], 1);
                    windowResultQuitClub.SetActive(true);
                    // 退部情報キャラは部室からいなくなる
                    switch (taskTargetCheerleadingClubInfo.CharaName)
                    {
                        case CheerleadingClubInfoScript.CharacterName.遙香:
                            PlayerPrefs.SetInt("KeyShowRoomCharaHaruka", 0);
                            break;
                        case CheerleadingClubInfoScript.CharacterName.美夢:
                            PlayerPrefs.SetInt("KeyShowRoomCharaMiyu", 0);
                            break;
                        case CheerleadingClubInfoScript.CharacterName.咲美:
                            PlayerPrefs.SetInt("KeyShowRoomCharaSakumi", 0);
                            break;
                        case CheerleadingClubInfoScript.CharacterName.響:
                            PlayerPrefs.SetInt("KeyShowRoomCharaHibiki", 0);
                            break;
                        case CheerleadingClubInfoScript.CharacterName.恭子:
                            PlayerPrefs.SetInt("KeyShowRoomCharaKyoko", 0);
                            break;
                    }
                    PlayerPrefs.Save();
                    break;
                default:
                    break;
            }
        }
    }

	/// <summary>
	/// 入部リザルトウィンドウOKボタン.
	/// </summary>
	public void OnClickButtonResultJoinClubOk()
    {
        // While local tutorial state is still FirstCheerleadingClub the tutorial complete window
        // shows next and the refresh waits for its OK; otherwise the screen data is refetched
        // right away.
        windowResultJoinClub.SetActive(false);
        if (tutorialProgressState == TutorialProgressState.FirstCheerleadingClub)
        {
            Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[11], 1);
            objWindowTutorialComplete.SetActive(true);
        }
        else
        {
            Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0], 1);
            StartCoroutine(APIReflectionUserInfo());
        }
    }

	/// <summary>
	/// チュートリアル完了ウィンドウOKボタン.
	/// </summary>
	public void OnClickButtonWindowTutorialCompleteOk()
    {
        objWindowTutorialComplete.SetActive(false);
        Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0], 1);
        // The refresh rereads tutorial state from the server, replacing the local
        // FirstCheerleadingClub value.
        StartCoroutine(APIReflectionUserInfo());
    }

    /// <summary>
    /// 退部リザルトウィンドウOKボタン.
    /// </summary>
    public void OnClickButtonResultQuitClubOk()
    {
        windowResultQuitClub.SetActive(false);
        Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0], 1);
        // Refetches counts and flags so the quit character's new flag and the quitting counter
        // show.
        StartCoroutine(APIReflectionUserInfo());
    }


    /// <summary>
    /// 応援部への入部/退部処理を行う.
    /// </summary>
    /// <returns></returns>
    private IEnumerator APIClubTask(ClubTaskKind clubTaskKind)
    {
        // Stored on the field before the request; SetClubInfoParam tests it on later refreshes.
        this.clubTaskKind = clubTaskKind;

        string url = "aid/process_aid.php";
        Hashtable param = new Hashtable()
        {
            { "character_key" , GameManager.defineManagerScript.CharacterKey[(int)taskTargetCheerleadingClubInfo.CharaName] },
        };
        // The action is the enum's integer as text, "0" to join and "1" to quit; character_key
        // uses the same enum-to-CharacterKey index mapping as SetCheerleadingClubInfo.
        string strClubTask = ((int)clubTaskKind).ToString();
        param.Add("action", strClubTask);
        // Uses the URL overload, unlike the tutorial requests, which pass
        // HTTPAccessType.CheckLogin.
        SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.HttpAccessStart(url, param);
        while (SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.AccessCheck() == false)
        {
            yield return 0;
        }
        JSONObject json = SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.GetDataToJson();

        bool isError = true;
        if (json != null && json.GetField("API_STATE") != null)
        {
            isError = false;
        }

        // A failed or malformed reply is ignored: the confirmation window stays open and turning
        // stays disabled.
        if (isError == false)
        {
            StartCoroutine(CheckResultClubTaskState(json));
        }
    }

    /// <summary>
    /// 台座選択キャラ配置の初期化.
    /// </summary>
    /// <param name="charaName"></param>
    private void InitSelectCharacterOrder(CheerleadingClubInfoScript.CharacterName charaName)
    {
        // 対象キャラの名称を文字列化.
        string selectCharaName = string.Empty;

        // Maps the enum to the GameObject name looked for in arraySelectCharacterOrder; the names
        // must match the scene objects exactly.
        switch (charaName)
        {
            case CheerleadingClubInfoScript.CharacterName.遙香:
                selectCharaName = "Haruka";
                break;
            case CheerleadingClubInfoScript.CharacterName.美夢:
                selectCharaName = "Miyu";
                break;
            case CheerleadingClubInfoScript.CharacterName.咲美:
                selectCharaName = "Sakumi";
                break;
            case CheerleadingClubInfoScript.CharacterName.響:
                selectCharaName = "Hibiki";
                break;
            case CheerleadingClubInfoScript.CharacterName.恭子:
                selectCharaName = "Kyoko";
                break;
        }

        // 対象キャラクタの配列中の番号をサーチする.
        int selectCharaIndex = 0;
        // If no object has the name, the loop ends with the index equal to Count, and Mathf.Repeat
        // below wraps it to 0, so the first entry is treated as selected.
        for (selectCharaIndex = 0; selectCharaIndex < arraySelectCharacterOrder.Count; selectCharaIndex++)
        {
            if (arraySelectCharacterOrder[selectCharaIndex].name == selectCharaName)
            {
                break;
            }
        }

        // 初期補正角度を270に合わせる.
        float vecAngle = DEFAULT_SELECT_CHARACTER_CENTER_ANGLE;
        // Walks the order list once from the selected entry, wrapping past the end, giving each a
        // decreasing angle: with 5 entries and a 72-degree step that is 270, 198, 126, 54, then
        // -18 wrapped to 342.
        for (int index = 0; index < arraySelectCharacterOrder.Count; index++)
        {
            // ループ.
            selectCharaIndex = (int)Mathf.Repeat(selectCharaIndex, arraySelectCharacterOrder.Count);
            vecAngle = Mathf.Repeat(vecAngle, MAX_TURN_ANGLE);

            // 回転角度を確実に調整.
            CharacterSelectActorScript tChar = arraySelectCharacterOrder[selectCharaIndex].GetComponent<CharacterSelectActorScript>();
            tChar.startVecAngle = vecAngle;
            tChar.InitVec();
            // The step is turnCharacterAngle, which InitCharacterSelectTurnParam sets before
            // calling this.
            vecAngle -= turnCharacterAngle;

            // 補正.
            selectCharaIndex++;
        }
    }

    /// <summary>
    /// 最後に選んでいたキャラクターを取得する.
    /// </summary>
    private void LoadSelectLastCharacterState()
    {
        // On first run a fixed default member's name is stored. Enum.Parse below throws an
        // ArgumentException if the stored text is not a member name.
        if ( !PlayerPrefs.HasKey("KeySelectLastCharacter") )
        {
            PlayerPrefs.SetString("KeySelectLastCharacter", CheerleadingClubInfoScript.CharacterName.遙香.ToString());
        }
        string selectCharaName = PlayerPrefs.GetString("KeySelectLastCharacter");
        // The parsed value goes into the shared player parameters, where
        // InitCharacterSelectTurnParam reads it next.
        SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.MiniGameCharacterName = ( CheerleadingClubInfoScript.CharacterName)System.Enum.Parse(typeof(CheerleadingClubInfoScript.CharacterName), selectCharaName);
    }

    /// <summary>
    /// 最後に選んでいたキャラクターを保存する.
    /// </summary>
    private void SaveSelectLastCharacterState()
    {
        // Writes the enum name, the form LoadSelectLastCharacterState parses; no PlayerPrefs.Save
        // follows here.
        string selectCharaName = SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.MiniGameCharacterName.ToString();
        PlayerPrefs.SetString("KeySelectLastCharacter" , selectCharaName);
    }


    /// <summary>
    /// 背景テクスチャ読み込み.
    /// </summary>
    private IEnumerator LoadTextureBackGround()
    {
        // Polls IsAccess once per frame; the loader is assigned in Start before this coroutine
        // begins.
        resourceLoadForWWW.Load(TEXTURE_BACK_GROUND_PATH);
        while (resourceLoadForWWW.IsAccess)
        {
            yield return 0;
        }

        Texture2D tex2dItem = resourceLoadForWWW.GetTexture2D();
        uiTexBackGround.mainTexture = tex2dItem;

        // The UITexture takes the texture's pixel size, so the background is shown at its native
        // resolution.
        uiTexBackGround.width = tex2dItem.width;
        uiTexBackGround.height = tex2dItem.height;
    }

    /// <summary>
    /// 報酬付与ウィンドウリスト作成.
    /// </summary>
    /// <returns></returns>
    private IEnumerator CreateAchievementList(JSONObject jsonAchievementData)
    {
        // The reward window runs as its own coroutine; this one only waits about ten frames' worth
        // of time, e.g. 10 x 0.016 s = 0.16 s at 60 fps.
        StartCoroutine(SingletonMonoBehaviourScript<SystemWindowManagerScript>.instance.CoOpenWindowGetScenarioClearReward(jsonAchievementData));

        yield return new WaitForSeconds(Time.deltaTime * 10);
    }

    /// <summary>
    /// サイドメニューのアクティブ.
    /// </summary>
    private void SideMenuActive()
    {
        // Reverses SideMenuGrayDown: removes the blocker over the return button, restores the
        // white tint on it and its first child, re-enables the ranking collider and hides the
        // tutorial cursor.
        touchBlockButtonReturn.SetActive(false);
        objButtonReturn.GetComponent<UISprite>().color = Color.white;
        objButtonReturn.transform.GetChild(0).GetComponent<UISprite>().color = Color.white;

        objButtonRanking.GetComponent<UISprite>().color = Color.white;
        objButtonRanking.GetComponent<BoxCollider>().enabled = true;

        objTutorialCursor.SetActive(false);
    }

    /// <summary>
    /// サイドメニューのグレー化.
    /// </summary>
    private void SideMenuGrayDown()
    {
        // The return button is covered by a touch blocker rather than disabled, while the ranking
        // button loses its collider; both are tinted gray and the tutorial cursor is shown.
        touchBlockButtonReturn.SetActive(true);
        objButtonReturn.GetComponent<UISprite>().color = Color.gray;
        objButtonReturn.transform.GetChild(0).GetComponent<UISprite>().color = Color.gray;

        objButtonRanking.GetComponent<UISprite>().color = Color.gray;
        objButtonRanking.GetComponent<BoxCollider>().enabled = false;

        objTutorialCursor.SetActive(true);
    }

    /// <summary>
    /// スクショ撮影.
    /// </summary>
    /// <param name="waitTime"></param>
    /// <param name="screenShotName"></param>
    /// <returns></returns>
    private IEnumerator ScreenShotTask(float waitTime, string screenShotName)
    {
        // Waits the given seconds before asking ScreenShotManagerScript for a capture under the
        // given name.
        yield return new WaitForSeconds(waitTime);

        SingletonMonoBehaviourScript<ScreenShotManagerScript>.instance.GetScreenShot(screenShotName);
    }

    /// <summary>
    /// 最初用のセット.
    /// </summary>
    /// <returns></returns>
    private IEnumerator APISetTutorialProgressStateFrist()
    {
        // Marks the club tutorial as started on the server; only an OK reply moves the local state
        // and opens the tutorial windows.
        Hashtable param = new Hashtable()
        {
            { "set_tutorial" , ((int)GameManager.TutorialProgressState.FirstCheerleadingClub).ToString() }
        };
        SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.HttpAccessStart(HTTPAccessType.CheckLogin, param);
        while (SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.AccessCheck() == false)
        {
            yield return 0;
        }
        JSONObject json = SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.GetDataToJson();

        bool isError = true;
        if (json != null && json.GetField("API_STATE") != null)
        {
            isError = false;
        }

        if (isError == false)
        {
            CheckResultTutorialStateFirstCheerleadingClub(json);
        }
    }

    /// <summary>
    /// チュートリアル初回応援部設定の戻り値チェック.
    /// </summary>
    /// <param name="json"></param>
    private void CheckResultTutorialStateFirstCheerleadingClub(JSONObject json)
    {
        if (json.GetField("API_STATE").str == ErrorCode.OK.ToString())
        {
            // Set locally so a later join result takes the tutorial branch in
            // CheckResultClubTaskState.
            tutorialProgressState = TutorialProgressState.FirstCheerleadingClub;
            TutorialWindowTask();
        }
    }
	#endregion // MemberClassFunction.
}
