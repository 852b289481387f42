/*
 * Builds the cheer-battle reward screen. Once initialized, it requests the campaign reward data
 * from the server and fills three tab panels: score-threshold rewards for the selected character,
 * rank-band rewards for that character, and overall rank-band rewards, along with the player's own
 * rank and score labels. The response's character_reward_list is kept in jsonCharacterRewardList
 * and turned back into UI each time one of the five character buttons is pressed, while
 * taskCharacterKey remembers the current choice. The tab handlers only swap which panels are
 * active and move tab sprite depths around the back-sheet depth saved at initialization. Rows are
 * instantiated from prefabs and stacked downward by hand, each placed below the previous one by
 * its grown height plus a margin, and the campaign logo texture loads in its own coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BaseClass;
using GameManager;
using Utage;

/// <summary>
/// チアバトルランキング報酬シーンスクリプト
/// </summary>
public class Scene_EventCheerBattleRankingRewardScript : Scene_BaseScript<Scene_EventCheerBattleRankingRewardScript> {


    // 定数
    private const int HEIGHT_REWARD_ITEM_POINT = 35;
    private const int HEIGHT_REWARD_ITEM_INFO = 22;
    private const int HEIGHT_REWARD_ITEM_INFO_MARGIN = 4;
    /// <summary>
    /// Values of a score reward's get_state field. 1 shows the cleared back sheet and 0 the normal
    /// one; any other value leaves both sheets as the prefab had them.
    /// </summary>
    private const int REWARD_GET_STATE_ENABLE = 1;
    private const int REWARD_GET_STATE_DISABLE = 0;
    /// <summary>
    /// Rank value the server sends when the player is outside the ranking; it selects the red
    /// out-of-range label instead of a number.
    /// </summary>
    private const int RANKING_OUT_SIDE_RANGE = -1;
    /// <summary>
    /// Vertical gap added between stacked score-reward rows, on top of each row's own height.
    /// </summary>
    private const int MARGIN_REWARD_POINT_ITEM_HEIGHT = 9;
    /// <summary>
    /// Vertical gap between stacked rank-band rows, used in both the character and the overall
    /// ranking panels.
    /// </summary>
    private const int MARGIN_REWARD_ITEM_HEIGHT = 18;
    private const int TOP_REWARD_RANKING_BORDER = 10;
    /// <summary>
    /// Rank band bounds. The pairs 1–1, 2–2, 3–3 and 4–10 are the only bands that get an icon
    /// sprite; every other band shows a numeric range label.
    /// </summary>
    private const int RANKING_RANGE_NO_FIRST = 1;
    private const int RANKING_RANGE_NO_SECOND = 2;
    private const int RANKING_RANGE_NO_THEARD = 3;
    private const int RANKING_RANGE_NO_FOUR = 4;
    private const int RANKING_RANGE_NO_TEN = 10;
    private const int RANKING_RANGE_NO_TWENTY = 20;
    /// <summary>
    /// Per-character score captions shown on each score-reward row, looked up through
    /// hashCharaNamePt by character key.
    /// </summary>
    private const string CHARA_NAME_PT_HARUKA = "遙香の胸きゅんPt";
    private const string CHARA_NAME_PT_MIYU = "美夢の胸きゅんPt";
    private const string CHARA_NAME_PT_SAKUMI = "咲美の胸きゅんPt";
    private const string CHARA_NAME_PT_HIBIKI = "響の胸きゅんPt";
    private const string CHARA_NAME_PT_KYOKO = "恭子の胸きゅんPt";
    /// <summary>
    /// Icon sprites for the bands 1, 2, 3 and 4–10, in that order, picked by exact band bounds in
    /// AddRankRewartItemObject.
    /// </summary>
    private const string SPRITE_NAME_CHARA_RANKING_FIRST = "ui_campaign_o_01";
    private const string SPRITE_NAME_CHARA_RANKING_SECOND = "ui_campaign_o_02";
    private const string SPRITE_NAME_CHARA_RANKING_THERD = "ui_campaign_o_03";
    private const string SPRITE_NAME_CHARA_RANKING_BET_WEEN_FOUR_AND_TEN = "ui_campaign_o_04";
    /// <summary>
    /// Character keys serve both as field names inside the response's character_reward_list and as
    /// keys of the three lookup hashtables, so a new character needs entries in all of them.
    /// </summary>
    private const string KEY_CHARA_HARUKA = "cha_hal";
    private const string KEY_CHARA_MIYU = "cha_miy";
    private const string KEY_CHARA_SAKUMI = "cha_sak";
    private const string KEY_CHARA_HIBIKI = "cha_hib";
    private const string KEY_CHARA_KYOKO = "cha_kyo";
    /// <summary>
    /// Uses NGUI colour markup, where [rrggbb] starts a colour and [-] ends it; the format
    /// constants below use the same markup.
    /// </summary>
    private const string FORMAT_CURRENT_RANK_OUT_SIDE = "[ff0000]圏外[-]";
    /// <summary>
    /// Relative path of the event logo; {0} is replaced by the campaign key before the path is
    /// handed to ResourceLoadForWWWScript.
    /// </summary>
    private const string FORMAT_CAMPAGIN_LOGO_TEXTURE_PATH =  "/Resources/texture/ui_{0}_title.png";
    private const string FORMAT_START_DATE = "[ff0000]{0} 〜[-]";
    private const string FORMAT_END_DATE = "[ff0000]{0}[-][000000]まで[-]";
    private const string FORMAT_PRESENT_DATE = "[ff0000]{0} 予定[-]";
    /// <summary>
    /// The score suffix depends on the campaign type: Pt for touch events and m for mini-game
    /// events. The same choice is repeated wherever a score is shown.
    /// </summary>
    private const string FORMAT_CURRENT_SOCRE_TOUCH_MODE = "[ff0000]{0}Pt[-]";
    private const string FORMAT_CURRENT_SOCRE_MINI_GAME = "[ff0000]{0}m[-]";
    private const string FORMAT_CURRENT_RANKING = "[ff0000]{0}位[-]";
    private const string FORMAT_REWARD_SUMMARY_POINT = "[A52A2A]スコアを貯めて\n報酬をGETしよう![-]";
    private const string FORMAT_REWARD_SUMMARY_CHARA_RANKING = "[ff0000]上位ランクイン[-][A52A2A]で\n豪華報酬をGET![-]";
    /// <summary>
    /// {0} and {1} are the band's best and worst rank, so 21 and 50 produce the range label for
    /// ranks 21 to 50.
    /// </summary>
    private const string FORMAT_REWARD_CHARA_RANKING_RANGE = "[A52A2A]{0}-{1}位[-]";
    /// <summary>
    /// {0} is the item name and {1} the quantity from the reward's item entry.
    /// </summary>
    private const string FORMAT_REWARD_ITEM_DETAIL = "[A52A2A]{0}×{1}[-]";
    private const string FORMAT_REWARD_POINT_TOUCH_MODE = "{0}Pt";
    private const string FORMAT_REWARD_POINT_MINIGAME = "{0}m";

    // SerializeField
    [SerializeField]
    private UILabel uiLabelStartDate = null;
    [SerializeField]
    private UILabel uiLabelEndDate = null;
    [SerializeField]
    private UILabel uiLabelPresentDate = null;
    [SerializeField]
    private UILabel uiLabelEventSummary = null;
    [SerializeField]
    private UILabel uiLabelCurrentScore = null;
    [SerializeField]
    private UILabel uiLabelCurrentRanking = null;
    [SerializeField]
    private GameObject objGridRewardPoint = null;
    [SerializeField]
    private GameObject objGridRewardCharaRanking = null;
    [SerializeField]
    private GameObject objGridRewardAllRanking = null;
    [SerializeField]
    private UIScrollView uiScrollReward = null;
    [SerializeField]
    private GameObject objRewardPoint = null;
    [SerializeField]
    private GameObject objRewardCharaRanking = null;
    [SerializeField]
    private GameObject objRewardAllRanking = null;
    [SerializeField]
    private GameObject objTabRewardPoint = null;
    [SerializeField]
    private GameObject objTabRewardCharaRanking = null;
    [SerializeField]
    private GameObject objTabRewardAllRanking = null;
    [SerializeField]
    private UISprite uiSpriteBackSheetReward = null;
    [SerializeField]
    private UISprite uiSpriteSelectCharacter = null;
    [SerializeField]
    private GameObject triggerTabRewardPoint = null;
    [SerializeField]
    private GameObject triggerTabRewardCharaRanking = null;
    [SerializeField]
    private GameObject triggerTabRewardAllRanking = null;
    [SerializeField]
    private UISprite uiSpriteFooterFukidashi = null;
    [SerializeField]
    private UITexture uiTextureEventLogo = null;
    /// <summary>
    /// Row templates. Score rows are built from prefabRewardPointInfo with one
    /// prefabRewardPointItemDetail per item; ranking rows are built from
    /// prefabRewardCharaRankingInfo with one prefabRewardCharaRankingItmeInfo per item.
    /// </summary>
    [SerializeField]
    private GameObject prefabRewardPoint;
    [SerializeField]
    private GameObject prefabRewardCharaRankingInfo;
    [SerializeField]
    private GameObject prefabRewardCharaRankingItmeInfo;
    [SerializeField]
    private GameObject prefabRewardPointInfo;
    [SerializeField]
    private GameObject prefabRewardPointItemDetail;
    [SerializeField]
    private GameObject objPresentDate = null;
    /// <summary>
    /// Receives the OnPressToggleButton message in Start.
    /// </summary>
    [SerializeField]
    private GameObject objButtonHaruka = null;
    /// <summary>
    /// Scale tween on the footer balloon, replayed from the start by SetAnimationFukidashi on every
    /// character press.
    /// </summary>
    [SerializeField]
    private TweenScale tweenScaleFukidashi = null;
    /// <summary>
    /// The per-character rank/score block and the overall rank/score block; the tab handlers show
    /// exactly one of the two.
    /// </summary>
    [SerializeField]
    private GameObject objRankingContentNormal = null;
    [SerializeField]
    private GameObject objRankingContentAll = null;
    [SerializeField]
    private UILabel uiLabelCureentPointAll = null;
    [SerializeField]
    private UILabel uiLabelCurrentMyRankAll = null;

    //privete変数
    private int depthBackSheetReward;
    /// <summary>
    /// character_reward_list from the response, keyed by character key. It is set in SetRewardInfo
    /// and must be set before any per-character builder or character button handler runs, because
    /// all of them read it.
    /// </summary>
    private JSONObject jsonCharacterRewardList;
    private RewardKind rewardKind;
    private UISprite uiSpriteTabRewardPoint;
    private UISprite uiSpriteTabRewardCharaRanking;
    private UISprite uiSpriteTabRewardAllRanking;
    /// <summary>
    /// Currently selected character. It starts as Haruka, so the first build after the response
    /// shows her lists.
    /// </summary>
    private string taskCharacterKey = KEY_CHARA_HARUKA;
    /// <summary>
    /// The three lookup tables are filled once by InitHashSpriteName and are read with "as string",
    /// which gives null for a key that is not present.
    /// </summary>
    private Hashtable hashSpriteNameChara = new Hashtable();
    private Hashtable hashSpriteNameFooterFukidashi = new Hashtable();
    private Hashtable hashCharaNamePt = new Hashtable();
    /// <summary>
    /// Running placement cursors. Each new row is placed at the cursor, and the cursor then moves
    /// down by the row height plus a margin. The ranking cursor is shared by both ranking panels
    /// and is reset from the relevant grid at the start of each build.
    /// </summary>
    private Vector3 gridEntryRewardPointStartPos = Vector3.zero;
    private Vector3 gridEntryRewartCharaRankingStartPos = Vector3.zero;
    /// <summary>
    /// WWW loader component on this GameObject, used only to fetch the logo texture.
    /// </summary>
    private ResourceLoadForWWWScript resourceLoadForWWW;

    /// <summary>
    /// チアバトル報酬種別
    /// </summary>
    private enum RewardKind
    {
        Point = 0,
        CharaRanking = 1,

    }
    
    //MonoBehaviour Methods

    private void Start()
    {
        // Plays the my-room BGM, then sends OnPressToggleButton to the Haruka button so that any
        // component on it handling that message runs as it would on a press.
        SoundManager.GetInstance().PlayBGM(GameManager.BGM_No.MyRoom);
        this.objButtonHaruka.SendMessage("OnPressToggleButton");
    }

    private void Update()
    {
    }

    /// <summary>
    /// スプライト名辞書を初期化
    /// </summary>
    private void InitHashSpriteName()
    {
        // Hashtable.Add throws on a duplicate key, so this must run only once per instance;
        // OnInitialize is its caller.
        this.hashSpriteNameChara.Add(KEY_CHARA_HARUKA, "ui_club_a_01");
        this.hashSpriteNameChara.Add(KEY_CHARA_MIYU, "ui_club_a_02");
        this.hashSpriteNameChara.Add(KEY_CHARA_SAKUMI, "ui_club_a_03");
        this.hashSpriteNameChara.Add(KEY_CHARA_HIBIKI, "ui_club_a_04");
        this.hashSpriteNameChara.Add(KEY_CHARA_KYOKO, "ui_club_a_05");
        // Footer balloon sprite for each character, swapped in whenever a list is built for that
        // character.
        this.hashSpriteNameFooterFukidashi.Add(KEY_CHARA_HARUKA, "ui_campaign_o_05_01");
        this.hashSpriteNameFooterFukidashi.Add(KEY_CHARA_MIYU, "ui_campaign_o_05_02");
        this.hashSpriteNameFooterFukidashi.Add(KEY_CHARA_SAKUMI, "ui_campaign_o_05_03");
        this.hashSpriteNameFooterFukidashi.Add(KEY_CHARA_HIBIKI, "ui_campaign_o_05_04");
        this.hashSpriteNameFooterFukidashi.Add(KEY_CHARA_KYOKO, "ui_campaign_o_05_05");
        // Score caption for each character, written onto every score-reward row.
        this.hashCharaNamePt.Add(KEY_CHARA_HARUKA, CHARA_NAME_PT_HARUKA);
        this.hashCharaNamePt.Add(KEY_CHARA_MIYU, CHARA_NAME_PT_MIYU);
        this.hashCharaNamePt.Add(KEY_CHARA_SAKUMI, CHARA_NAME_PT_SAKUMI);
        this.hashCharaNamePt.Add(KEY_CHARA_HIBIKI, CHARA_NAME_PT_HIBIKI);
        this.hashCharaNamePt.Add(KEY_CHARA_KYOKO, CHARA_NAME_PT_KYOKO);
    }


    /// <summary>
    /// 初期化処理
    /// </summary>
    public override void OnInitialize()
    {
        // Caches the loader and the three tab sprites before anything uses them; the tab handlers
        // change these sprites' depths directly.
        this.resourceLoadForWWW = this.GetComponent<ResourceLoadForWWWScript>();
        this.uiSpriteTabRewardPoint = objTabRewardPoint.GetComponent<UISprite>();
        this.uiSpriteTabRewardCharaRanking = objTabRewardCharaRanking.GetComponent<UISprite>();
        this.uiSpriteTabRewardAllRanking = this.objTabRewardAllRanking.GetComponent<UISprite>();
        // The lookup tables must be filled before any list builder reads sprite names from them.
        this.InitHashSpriteName();
        // The saved depth is the reference point for every later tab depth change.
        this.depthBackSheetReward = this.uiSpriteBackSheetReward.depth;
        // Sets the starting layout (score panel visible) before the server data arrives.
        this.ToggleCampaginKindTab();
        // The logo load and the API request run as independent coroutines, and neither waits for
        // the other.
        StartCoroutine(this.LoadTextureCampaginLogo());
        StartCoroutine(this.ApiRequestCampaginReward());
    }

    /// <summary>
    /// 戻るボタンクリック時コールバック関数
    /// </summary>
    public void OnClickReturn()
    {
        // SEResourcePath[0] is the click sound that every button handler here plays.
        SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0], 1);
        // Leaves this screen by loading the event top scene.
        SingletonMonoBehaviourScript<GameManager.SceneManagerScript>.instance.ChangeNextScene(GameManager.SceneManagerScript.SceneName.Scene_EventTop.ToString());
    }

    /// <summary>
    /// タブボタンクリック（スコア報酬）時コールバック関数
    /// </summary>
    public void OnClickTabButtonPointReward()
    {
        // Raises the score tab to back-sheet depth + 1 and lowers the other two to − 1. With a
        // back-sheet depth of 10, the chosen tab gets 11 and the others 9, so the back sheet
        // covers the unselected tabs.
        this.uiSpriteTabRewardPoint.depth = this.depthBackSheetReward + 1;
        this.uiSpriteTabRewardCharaRanking.depth = this.depthBackSheetReward - 1;
        this.uiSpriteTabRewardAllRanking.depth = this.depthBackSheetReward - 1;
        // Rebuilds the score list for the current character before showing it. This reads
        // jsonCharacterRewardList, so the response must already be stored.
        this.SetCharacterRewardListPoint(this.taskCharacterKey);
        this.objRewardPoint.SetActive(true);
        this.objRewardCharaRanking.SetActive(false);
        this.objTabRewardPoint.SetActive(true);
        this.objTabRewardCharaRanking.SetActive(true);
        // The active tab's trigger is hidden and the other two are shown, so only inactive tabs
        // can be clicked.
        this.triggerTabRewardPoint.SetActive(false);
        this.triggerTabRewardCharaRanking.SetActive(true);
        this.triggerTabRewardAllRanking.SetActive(true);
        this.objRewardPoint.SetActive(true);
        this.objRewardCharaRanking.SetActive(false);
        this.objRewardAllRanking.SetActive(false);
        // Resets the scroll view after the active panel changes, so it starts at the top of the
        // new content.
        this.uiScrollReward.ResetPosition();
        this.uiLabelEventSummary.text = FORMAT_REWARD_SUMMARY_POINT;
        // The scheduled present date is hidden on the score tab and the per-character rank/score
        // block is shown.
        this.objPresentDate.SetActive(false);
        this.objRankingContentNormal.SetActive(true);
        this.objRankingContentAll.SetActive(false);
        SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0], 1);
    }

    /// <summary>
    /// タブボタンクリック（チアランキング報酬）時コールバック関数
    /// </summary>
    public void OnClickTabButtonCharaRankingReward()
    {
        // Shows the character ranking panel. The ranking rows already match the current character,
        // because SetRewardInfo and every character button rebuild them; this handler rebuilds the
        // score list as well.
        this.objTabRewardPoint.SetActive(true);
        this.objRewardPoint.SetActive(false);
        this.SetCharacterRewardListPoint(this.taskCharacterKey);
        this.triggerTabRewardPoint.SetActive(true);
        this.objRewardCharaRanking.SetActive(true);
        this.objTabRewardCharaRanking.SetActive(true);
        this.triggerTabRewardCharaRanking.SetActive(false);
        this.triggerTabRewardAllRanking.SetActive(true);
        // Same depth rule as the score tab, with the character ranking tab raised this time.
        this.uiSpriteTabRewardPoint.depth = this.depthBackSheetReward - 1;
        this.uiSpriteTabRewardCharaRanking.depth = this.depthBackSheetReward + 1;
        this.uiSpriteTabRewardAllRanking.depth = this.depthBackSheetReward - 1;
        this.objRewardPoint.SetActive(false);
        this.objRewardCharaRanking.SetActive(true);
        this.objRewardAllRanking.SetActive(false);
        this.uiScrollReward.ResetPosition();
        // Shows the scheduled present date alongside the ranking rewards.
        this.objPresentDate.SetActive(true);
        this.objRankingContentNormal.SetActive(true);
        this.objRankingContentAll.SetActive(false);
        SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0], 1);
    }

    /// <summary>
    /// Shows the overall ranking panel and its own rank/score block. It rebuilds nothing, because
    /// the overall list is built once in SetRewardInfo and does not depend on the selected
    /// character.
    /// </summary>
    public void OnClickTabButtonAllRanking()
    {
        this.triggerTabRewardPoint.SetActive(true);
        this.triggerTabRewardCharaRanking.SetActive(true);
        this.triggerTabRewardAllRanking.SetActive(false);
        this.uiSpriteTabRewardPoint.depth = this.depthBackSheetReward - 1;
        this.uiSpriteTabRewardCharaRanking.depth = this.depthBackSheetReward - 1;
        this.uiSpriteTabRewardAllRanking.depth = this.depthBackSheetReward + 1;
        this.objRewardPoint.SetActive(false);
        this.objRewardCharaRanking.SetActive(false);
        this.objRewardAllRanking.SetActive(true);
        this.uiScrollReward.ResetPosition();
        this.objRankingContentNormal.SetActive(false);
        this.objRankingContentAll.SetActive(true);
        SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0], 1);
    }

    /// <summary>
    /// ボタン遙香のクリック時コールバック関数
    /// </summary>
    public void OnClickButtonHaruka()
    {
        // Each character handler replays the balloon tween, plays the click sound, stores the key
        // and rebuilds both per-character lists, so whichever tab is visible shows the new
        // character.
        this.SetAnimationFukidashi();
        SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0], 1);
        this.taskCharacterKey = KEY_CHARA_HARUKA;
        this.SetCharacterRewardListCharaRanking(this.taskCharacterKey);
        SetCharacterRewardListPoint(this.taskCharacterKey);
    }

    /// <summary>
    /// ボタン美夢のクリック時コールバック関数
    /// </summary>
    public void OnClickButtonMiyu()
    {
        // Same sequence as OnClickButtonHaruka, using the Miyu key.
        this.SetAnimationFukidashi();
        SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0], 1);
        this.taskCharacterKey = KEY_CHARA_MIYU;
        this.SetCharacterRewardListCharaRanking(this.taskCharacterKey);
        this.SetCharacterRewardListPoint(this.taskCharacterKey);
    }
    /// <summary>
    /// ボタン咲美のクリック時コールバック関数
    /// </summary>
    public void OnClickButtonSakumi()
    {
        this.SetAnimationFukidashi();
        SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0], 1);
        this.taskCharacterKey = KEY_CHARA_SAKUMI;
        this.SetCharacterRewardListCharaRanking(this.taskCharacterKey);
        this.SetCharacterRewardListPoint(this.taskCharacterKey);
    }

    /// <summary>
    /// ボタン響のクリック時コールバック関数
    /// </summary>
    public void OnClickButtonHibiki()
    {
        this.SetAnimationFukidashi();
		SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0], 1);
        this.taskCharacterKey = KEY_CHARA_HIBIKI;
        this.SetCharacterRewardListCharaRanking(this.taskCharacterKey);
        this.SetCharacterRewardListPoint(this.taskCharacterKey);
    }

    /// <summary>
    /// ボタン恭子のクリック時コールバック関数
    /// </summary>
    public void OnClickButtonKyoko()
    {
        this.SetAnimationFukidashi();
        SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0], 1);
        this.taskCharacterKey = KEY_CHARA_KYOKO;
        this.SetCharacterRewardListCharaRanking(this.taskCharacterKey);
        this.SetCharacterRewardListPoint(this.taskCharacterKey);
    }

    /// <summary>
    /// ふきだし表示アニメーションをセットする
    /// </summary>
    private void SetAnimationFukidashi()
    {
        // Rewinding before enabling lets the scale tween replay from its start on every press,
        // even if the previous play has not finished.
        this.tweenScaleFukidashi.ResetToBeginning();
        this.tweenScaleFukidashi.enabled = true;
        this.tweenScaleFukidashi.PlayForward();
    }
	
    /// <summary>
    /// API「キャンペーン報酬」をリクエストする
    /// </summary>
    /// <returns></returns>
    private IEnumerator ApiRequestCampaginReward()
    {
        // Sends the campaign key to campaign/start_campaign_reward.php, then polls AccessCheck
        // once per frame until the request completes.
        Hashtable param = new Hashtable();
        param.Add("campaign_key", SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.CommonCampaignParameters.CampaignKey);
	    SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.HttpAccessStart("campaign/start_campaign_reward.php",param,GameManager.HttpAccessApiManagerScript.IndicatorViewType.DEFAULT);
        while(!SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.AccessCheck())
        {
            yield return 0;
        }
        // Response JSON. When it is null nothing further happens here, so no fade-in is requested
        // on this path.
        JSONObject json = SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.GetDataToJson();

        bool isError = false;
        
        if (json != null)
        {
            //正常に値を取得できた
            if(json.GetField("API_STATE") != null)
            {
                isError = false;
            }

            if(!isError)
            {
                this.SetRewardInfo(json);
            }
            else
            {
                // エラー
                SingletonMonoBehaviourScript<GameManager.ScreenFadeManagerScript>.instance.FadeIn();
            }
        }
    }

    /// <summary>
    /// レスポンスのJSONより報酬情報をセットする
    /// </summary>
    /// <param name="json">レスポンスJSON</param>
    private void SetRewardInfo(JSONObject json)
    {
        // Only an API_STATE equal to the name of ErrorCode.OK fills the screen; any other state
        // skips straight to the fade-in.
        if(json.GetField("API_STATE").str == GameManager.ErrorCode.OK.ToString())
        {
            this.SetCampaginPeriod(json);
            // Must be stored before the builders below, which read it through the selected
            // character key.
            this.jsonCharacterRewardList = json.GetField("character_reward_list");
            this.SetCharacterRewardListPoint(this.taskCharacterKey);
            this.SetCharacterRewardListCharaRanking(this.taskCharacterKey);
            // Runs after the builders to reset the panel and tab visibility to the score view.
            this.SetTouchModeObject();
            // The overall ranking reads total_rank_reward_list and total_ranking_data directly
            // from the response and is built only here.
            this.SetCharacterRewardListAllRanking(json);
        }
        // The fade-in runs whether or not the state was OK, so the screen is revealed even when
        // the lists stay empty.
        SingletonMonoBehaviourScript<GameManager.ScreenFadeManagerScript>.instance.FadeIn();
    }

	/// <summary>
    /// タッチモード時のオブジェクトを設定する
    /// </summary>
    private void SetTouchModeObject()
    {        
        // Score view layout: present date hidden, score panel shown, ranking panel hidden, and the
        // score tab trigger disabled while the ranking tab trigger stays clickable.
        this.objPresentDate.SetActive(false);
        this.objRewardPoint.SetActive(true);
        this.objRewardCharaRanking.SetActive(false);
        this.objTabRewardPoint.SetActive(true);
        this.objTabRewardCharaRanking.SetActive(true);
        this.triggerTabRewardPoint.SetActive(false);
        this.triggerTabRewardCharaRanking.SetActive(true);
        this.uiLabelEventSummary.text = FORMAT_REWARD_SUMMARY_POINT;
    }

	/// <summary>
    /// ミニゲーム時のオブジェクトを設定する
    /// </summary>
    private void SetMiniGameObject()
    {        
        // Mini-game layout: the ranking panel and its present date are shown, the score tab is
        // hidden, both triggers are disabled, and the summary switches to the ranking text.
        this.objPresentDate.SetActive(true);
        this.objRewardPoint.SetActive(false);
        this.objRewardCharaRanking.SetActive(true);
        this.objTabRewardPoint.SetActive(false);
        this.objTabRewardCharaRanking.SetActive(true);
        this.triggerTabRewardPoint.SetActive(false);
        this.triggerTabRewardCharaRanking.SetActive(false);
        this.uiLabelEventSummary.text = FORMAT_REWARD_SUMMARY_CHARA_RANKING;
    }

    /// <summary>
    /// キャンペーン開催期間の情報をセットする
    /// </summary>
    /// <param name="json">レスポンスJSON</param>
    private void SetCampaginPeriod(JSONObject json)
    {
        // Takes the three display-date strings from campaign_data exactly as the server formatted
        // them and wraps each one in its label format. Each of the three fields must be present.
        JSONObject campaginData = json.GetField("campaign_data");
        string startDate = campaginData.GetField("view_start_date").str;
        string endDate = campaginData.GetField("view_end_date").str;
        string presentDate = campaginData.GetField("view_present_date").str;
        this.uiLabelStartDate.text = string.Format(FORMAT_START_DATE, startDate);
        this.uiLabelEndDate.text = string.Format(FORMAT_END_DATE, endDate);
        this.uiLabelPresentDate.text = string.Format(FORMAT_PRESENT_DATE, presentDate);
    }

    /// <summary>
    /// スコア報酬リストをセットする
    /// </summary>
    private void SetCharacterRewardListPoint(string characterKey)
    {
        // Updates the rank/score balloon and the character and footer sprites, resizing each to
        // its new sprite. SetCharacterRewardListCharaRanking starts with the same steps, so either
        // builder leaves the header consistent.
        this.SetCharacterRankingInfoFukidashi(characterKey);
        this.uiSpriteSelectCharacter.spriteName = this.hashSpriteNameChara[characterKey] as string;
        CommonCheerleadingSceneScript.ResizeUiSprite(this.uiSpriteSelectCharacter);
        this.uiSpriteFooterFukidashi.spriteName = this.hashSpriteNameFooterFukidashi[characterKey] as string;
        CommonCheerleadingSceneScript.ResizeUiSprite(this.uiSpriteFooterFukidashi);
        // The cursor starts at the grid's position, and rows are placed by hand rather than by a
        // grid layout.
        this.gridEntryRewardPointStartPos = objGridRewardPoint.transform.position;
        // Detaches the existing rows first, so rebuilding for another character does not stack new
        // rows onto the old ones.
        SingletonMonoBehaviourScript<PageNoManagerScript>.instance.DetachGridRootChildObject(objGridRewardPoint, true);
        // The selected character's entry must exist; a missing point_reward_list only leaves the
        // grid empty.
        JSONObject jsonCharaInfo = this.jsonCharacterRewardList.GetField(characterKey);
        JSONObject jsonRewardList = jsonCharaInfo.GetField("point_reward_list");
        if(jsonRewardList != null)
        {
            for(int idx=0; idx < jsonRewardList.Count; idx++)
            {
                JSONObject jsonRewardInfo = jsonRewardList[idx];
                GameObject objRewardInfo = Instantiate(this.prefabRewardPointInfo) as GameObject;
                objRewardInfo.transform.parent = this.objGridRewardPoint.transform;
                objRewardInfo.transform.localScale = Vector3.one;
                GameObject objNomalSheet = objRewardInfo.transform.FindChild("BackSheetRewardNoraml").gameObject;
                GameObject objClearSheet = objRewardInfo.transform.FindChild("BackSheetRewardClear").gameObject;
                UISprite uiSpriteSheet = objNomalSheet.GetComponent<UISprite>();
                // get_state arrives as a JSON number and is truncated to int before the
                // comparison.
                int getState = (int)jsonRewardInfo.GetField("get_state").n;
                if(getState == REWARD_GET_STATE_DISABLE)
                {
                    objNomalSheet.SetActive(true);
                    objClearSheet.SetActive(false);
                }else if(getState == REWARD_GET_STATE_ENABLE)
                {
                    objNomalSheet.SetActive(false);
                    objClearSheet.SetActive(true);
                }
                objRewardInfo.transform.FindChild("CharaNamePt").GetComponent<UILabel>().text = this.hashCharaNamePt[characterKey] as string;
                // The threshold suffix follows the campaign type. For any other type the RewardPt
                // label keeps the prefab's text.
                if(SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.CommonCampaignParameters.CampaignEventType == CampaignEventKind.Touch)
                {
                    objRewardInfo.transform.FindChild("RewardPt").GetComponent<UILabel>().text = string.Format(FORMAT_REWARD_POINT_TOUCH_MODE,((int)jsonRewardInfo.GetField("point").n).ToString());
                }else if(SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.CommonCampaignParameters.CampaignEventType == CampaignEventKind.MiniGame)
                {
                    objRewardInfo.transform.FindChild("RewardPt").GetComponent<UILabel>().text = string.Format(FORMAT_REWARD_POINT_MINIGAME,((int)jsonRewardInfo.GetField("point").n).ToString());
                }
                GameObject objGridRewardItem = objRewardInfo.transform.FindChild("GridRewardItem").gameObject;
                JSONObject itemList = jsonRewardInfo.GetField("item_list");
                // Declared outside the loop so the item count is still available after it; it
                // stays 0 when item_list is missing.
                int itemRankingCount = 0;
                if(itemList != null)
                {
                    for(itemRankingCount = 0; itemRankingCount < itemList.Count; itemRankingCount++)
                    {
                        JSONObject jsonItemDetail = itemList[itemRankingCount];
                        GameObject objRewardPointItemDetail = Instantiate(this.prefabRewardPointItemDetail) as GameObject;
                        objRewardPointItemDetail.transform.parent = objGridRewardItem.transform;    
                        objRewardPointItemDetail.transform.localScale = Vector3.one;
                        objRewardPointItemDetail.GetComponent<UILabel>().text = string.Format( FORMAT_REWARD_ITEM_DETAIL, jsonItemDetail.GetField("item_name").str, jsonItemDetail.GetField("num").n);
                    }
                }
                // Lays out the item labels inside the row before the row height is adjusted.
                objGridRewardItem.GetComponent<UIGrid>().Reposition();
                // Grows the sheet by one item height for every item after the first. For example,
                // 3 items add 2 × 35 = 70 to the prefab height, while 0 or 1 items leave it
                // unchanged.
                uiSpriteSheet.height = uiSpriteSheet.height + Mathf.Max(0,itemRankingCount -1) * HEIGHT_REWARD_ITEM_POINT;
                objRewardInfo.transform.localPosition = this.gridEntryRewardPointStartPos;
                // Moves the cursor down by the row height plus 9, so a row that grew to 120 puts
                // the next row 129 lower.
                this.gridEntryRewardPointStartPos -= new Vector3(0f,uiSpriteSheet.height,0f) + new Vector3(0f,MARGIN_REWARD_POINT_ITEM_HEIGHT,0f);
            }
        }
        // Resets the scroll view after the rebuild, because the content height has changed.
        this.uiScrollReward.ResetPosition();
    }

    /// <summary>
    /// チアランキング報酬リストをセットする
    /// </summary>
    private void SetCharacterRewardListCharaRanking(string characterKey)
    {
        // Same header update as the score builder, so the balloon and sprites follow the selected
        // character on either tab.
        this.SetCharacterRankingInfoFukidashi(characterKey);
        this.uiSpriteSelectCharacter.spriteName = this.hashSpriteNameChara[characterKey] as string;
        CommonCheerleadingSceneScript.ResizeUiSprite(this.uiSpriteSelectCharacter);
        this.uiSpriteFooterFukidashi.spriteName = this.hashSpriteNameFooterFukidashi[characterKey] as string;
        CommonCheerleadingSceneScript.ResizeUiSprite(this.uiSpriteFooterFukidashi);

        // Clears the previous character's rows before the new bands are added.
        SingletonMonoBehaviourScript<PageNoManagerScript>.instance.DetachGridRootChildObject(this.objGridRewardCharaRanking, true);
        
        JSONObject jsonCharaInfo = this.jsonCharacterRewardList.GetField(characterKey);
        // A missing rank_reward_list makes every AddRankRewartItemObject call below add nothing.
        JSONObject jsonRewardList = jsonCharaInfo.GetField("rank_reward_list");
        // Resets the shared ranking cursor to this grid's local position;
        // SetCharacterRewardListAllRanking resets it to its own grid.
        this.gridEntryRewartCharaRankingStartPos = this.objGridRewardCharaRanking.transform.localPosition;
        // Adds one row per fixed band, top to bottom: 1, 2, 3, 4–10, 11–20, 21–50, 51–100 and
        // 101–1000. Each row is added even when no server entry matches, in which case its item
        // grid is empty.
        this.AddRankRewartItemObject(jsonRewardList,this.objGridRewardCharaRanking,RANKING_RANGE_NO_FIRST,RANKING_RANGE_NO_FIRST);
        this.AddRankRewartItemObject(jsonRewardList,this.objGridRewardCharaRanking,RANKING_RANGE_NO_SECOND,RANKING_RANGE_NO_SECOND);
        this.AddRankRewartItemObject(jsonRewardList,this.objGridRewardCharaRanking,RANKING_RANGE_NO_THEARD,RANKING_RANGE_NO_THEARD);
        this.AddRankRewartItemObject(jsonRewardList,this.objGridRewardCharaRanking,RANKING_RANGE_NO_FOUR,RANKING_RANGE_NO_TEN);
        this.AddRankRewartItemObject(jsonRewardList,this.objGridRewardCharaRanking,RANKING_RANGE_NO_TEN + 1, RANKING_RANGE_NO_TWENTY);
        this.AddRankRewartItemObject(jsonRewardList,this.objGridRewardCharaRanking,21,50);
        this.AddRankRewartItemObject(jsonRewardList,this.objGridRewardCharaRanking,51,100);
        this.AddRankRewartItemObject(jsonRewardList,this.objGridRewardCharaRanking,101,1000);

        this.uiScrollReward.ResetPosition();
    }

    /// <summary>
    /// 総合ランキング報酬リストをセットする
    /// </summary>
    private void SetCharacterRewardListAllRanking(JSONObject json)
    {
        // Overall rewards use the same fixed bands as the character ranking, read from
        // total_rank_reward_list.
        JSONObject jsonRewardList = json.GetField("total_rank_reward_list");
        // Reuses the ranking cursor, starting from this grid's own local position.
        this.gridEntryRewartCharaRankingStartPos = this.objGridRewardAllRanking.transform.localPosition;
        this.AddRankRewartItemObject(jsonRewardList,this.objGridRewardAllRanking,RANKING_RANGE_NO_FIRST,RANKING_RANGE_NO_FIRST);
        this.AddRankRewartItemObject(jsonRewardList,this.objGridRewardAllRanking,RANKING_RANGE_NO_SECOND,RANKING_RANGE_NO_SECOND);
        this.AddRankRewartItemObject(jsonRewardList,this.objGridRewardAllRanking,RANKING_RANGE_NO_THEARD,RANKING_RANGE_NO_THEARD);
        this.AddRankRewartItemObject(jsonRewardList,this.objGridRewardAllRanking,RANKING_RANGE_NO_FOUR,RANKING_RANGE_NO_TEN);
        this.AddRankRewartItemObject(jsonRewardList,this.objGridRewardAllRanking,RANKING_RANGE_NO_TEN + 1, RANKING_RANGE_NO_TWENTY);
        this.AddRankRewartItemObject(jsonRewardList,this.objGridRewardAllRanking,21,50);
        this.AddRankRewartItemObject(jsonRewardList,this.objGridRewardAllRanking,51,100);
        this.AddRankRewartItemObject(jsonRewardList,this.objGridRewardAllRanking,101,1000);

        // The player's overall standing. When it is absent, the labels show a score of 0 and the
        // out-of-range rank.
        JSONObject jsonMyInfo = json.GetField("total_ranking_data");
        string format = null;
        if(jsonMyInfo != null)
        {
            int rankInfo = (int)jsonMyInfo.GetField("rank").n;
            if(rankInfo == RANKING_OUT_SIDE_RANGE)
            {
                this.uiLabelCurrentMyRankAll.text = FORMAT_CURRENT_RANK_OUT_SIDE;
            }else{
                // The rank is formatted from the JSON float, so a rank of 12 prints as 12 followed
                // by the rank suffix.
                this.uiLabelCurrentMyRankAll.text = string.Format(FORMAT_CURRENT_RANKING,jsonMyInfo.GetField("rank").n);
            }
            // The campaign type must be Touch or MiniGame. Otherwise format stays null and
            // string.Format throws ArgumentNullException.
            if(SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.CommonCampaignParameters.CampaignEventType == CampaignEventKind.Touch)
            {
                format = FORMAT_CURRENT_SOCRE_TOUCH_MODE;
            }else if(SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.CommonCampaignParameters.CampaignEventType == CampaignEventKind.MiniGame)
            {
                format = FORMAT_CURRENT_SOCRE_MINI_GAME;
            }
            this.uiLabelCureentPointAll.text = string.Format(format,(int)jsonMyInfo.GetField("point").n);
        }else{
            if(SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.CommonCampaignParameters.CampaignEventType == CampaignEventKind.Touch)
            {
                format = FORMAT_CURRENT_SOCRE_TOUCH_MODE;
            }else if(SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.CommonCampaignParameters.CampaignEventType == CampaignEventKind.MiniGame)
            {
                format = FORMAT_CURRENT_SOCRE_MINI_GAME;
            }
            // The fallback score is 0, shown with the same suffix as a real score.
            this.uiLabelCureentPointAll.text = string.Format(format,0);
            this.uiLabelCurrentMyRankAll.text = FORMAT_CURRENT_RANK_OUT_SIDE;
        }

    }

    /// <summary>
    /// ふきだしにランキング情報をセットする
    /// </summary>
    private void SetCharacterRankingInfoFukidashi(string characterKey)
    {
        // Reads ranking_data for the given character. Unlike the overall block there is no
        // fallback here, so every character entry needs ranking_data with rank and point.
        JSONObject jsonCharaInfo = this.jsonCharacterRewardList.GetField(characterKey);
        JSONObject jsonMyInfo = jsonCharaInfo.GetField("ranking_data");
        int rankInfo = (int)jsonMyInfo.GetField("rank").n;
        // A rank of −1 shows the red out-of-range label; any other value is printed as a rank.
        if(rankInfo == RANKING_OUT_SIDE_RANGE)
        {
            this.uiLabelCurrentRanking.text = FORMAT_CURRENT_RANK_OUT_SIDE;
        }else{
            this.uiLabelCurrentRanking.text = string.Format(FORMAT_CURRENT_RANKING,jsonMyInfo.GetField("rank").n);
        }
        // The same Touch/MiniGame rule applies: any other type leaves format null and the Format
        // call below throws.
        string format = null;
        if(SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.CommonCampaignParameters.CampaignEventType == CampaignEventKind.Touch)
        {
            format = FORMAT_CURRENT_SOCRE_TOUCH_MODE;
        }else if(SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.CommonCampaignParameters.CampaignEventType == CampaignEventKind.MiniGame)
        {
            format = FORMAT_CURRENT_SOCRE_MINI_GAME;
        }
    
        this.uiLabelCurrentScore.text = string.Format(format,(int)jsonMyInfo.GetField("point").n);
    }

    /// <summary>
    /// スコアランキング報酬アイテム情報オブジェクトを追加する
    /// </summary>
    /// <param name="jsonRewardRankingList">報酬リストJSON</param>
    /// <param name="objGridTargetRewardRanking">表示先対象オブジェクト</param>
    /// <param name="rankMax">ランキング上限</param>
    /// <param name="rankMin">ランキング下限</param>
    private void AddRankRewartItemObject(JSONObject jsonRewardRankingList,GameObject objGridTargetRewardRanking, int rankMax, int rankMin)
    {
        // A null list adds no row at all, not even the band header.
        if(jsonRewardRankingList != null)
        {
            // Collects items from every server entry whose range matches the requested band, so
            // items from several entries can be merged into one row.
            List<JSONObject> itemList = new List<JSONObject>();
            for(int idx = 0;idx < jsonRewardRankingList.Count;idx++)
            {
                JSONObject jsonInfo = jsonRewardRankingList[idx];
                int rankMaxInfo = (int)jsonInfo.GetField("max_rank").n;
                int rankMinInfo = (int)jsonInfo.GetField("min_rank").n;
                // Both sides use "max" for the best (smallest) rank number and "min" for the
                // worst. An entry matches when either end of the requested band falls inside
                // [max_rank, min_rank]. For example, with band 4–10 and an entry of 5–10, 4 is
                // outside but 10 is inside, so the entry matches.
                if((rankMax >= rankMaxInfo && rankMax <= rankMinInfo) || (rankMin >= rankMaxInfo && rankMin <= rankMinInfo))
                {
                    JSONObject jsonItemList = jsonInfo.GetField("item_list");
                    if(jsonItemList != null)
                    {
                        for(int itemIdx = 0; itemIdx < jsonItemList.Count; itemIdx++)
                        {
                            itemList.Add(jsonItemList[itemIdx]);
                        }
                    }
                }
            }
            // NGUITools.AddChild parents the new row under the target grid. The icon starts
            // visible and is replaced by a range label for bands that have no sprite.
            GameObject objCharaRankingReward = NGUITools.AddChild(objGridTargetRewardRanking,this.prefabRewardCharaRankingInfo);
            GameObject objRankingIcon = objCharaRankingReward.transform.FindChild("RankingIcon").gameObject;
            GameObject objRankingRange = objCharaRankingReward.transform.FindChild("RankingNoRange").gameObject;
            objRankingIcon.SetActive(true);
            objRankingRange.SetActive(false);
            UISprite uiSpriteRankingIcon = objRankingIcon.GetComponent<UISprite>();
            // An icon is chosen only for the exact bands 1–1, 2–2, 3–3 and 4–10, each resized to
            // its sprite.
            if(rankMax == RANKING_RANGE_NO_FIRST && rankMin == RANKING_RANGE_NO_FIRST)
            {
                uiSpriteRankingIcon.spriteName = SPRITE_NAME_CHARA_RANKING_FIRST;
                CommonCheerleadingSceneScript.ResizeUiSprite(uiSpriteRankingIcon);
            }else if(rankMax == RANKING_RANGE_NO_SECOND && rankMin == RANKING_RANGE_NO_SECOND)
            {
                uiSpriteRankingIcon.spriteName = SPRITE_NAME_CHARA_RANKING_SECOND;
                CommonCheerleadingSceneScript.ResizeUiSprite(uiSpriteRankingIcon);
            }else if(rankMax == RANKING_RANGE_NO_THEARD && rankMin == RANKING_RANGE_NO_THEARD)
            {
                uiSpriteRankingIcon.spriteName = SPRITE_NAME_CHARA_RANKING_THERD;
                CommonCheerleadingSceneScript.ResizeUiSprite(uiSpriteRankingIcon);
            }else if(rankMax == RANKING_RANGE_NO_FOUR && rankMin == RANKING_RANGE_NO_TEN)
            {
                uiSpriteRankingIcon.spriteName = SPRITE_NAME_CHARA_RANKING_BET_WEEN_FOUR_AND_TEN;
                CommonCheerleadingSceneScript.ResizeUiSprite(uiSpriteRankingIcon);
            }else{
                // Every other band, such as 21–50, hides the icon and shows the numeric range
                // instead.
                objRankingIcon.SetActive(false);
                objRankingRange.SetActive(true);
                objCharaRankingReward.transform.FindChild("RankingNoRange").GetComponent<UILabel>().text = string.Format(FORMAT_REWARD_CHARA_RANKING_RANGE,rankMax,rankMin);
            }
            GameObject objGridReward = objCharaRankingReward.transform.FindChild("GridRewardItem").transform.gameObject;

            for(int itemListIdx= 0; itemListIdx <itemList.Count; itemListIdx++)
            {
                JSONObject jsonItemInfo = itemList[itemListIdx];
                GameObject objCharaRankingRewardInfo = NGUITools.AddChild(objGridReward,this.prefabRewardCharaRankingItmeInfo);
                UILabel uiLabelItemInfo = objCharaRankingRewardInfo.transform.FindChild("LabelItemInfo").GetComponent<UILabel>();
                // The label is filled only when both item_name and num are present; otherwise it
                // keeps the prefab's text.
                if(jsonItemInfo.GetField("item_name") != null && jsonItemInfo.GetField("num"))
                {
                   uiLabelItemInfo.text = string.Format(FORMAT_REWARD_ITEM_DETAIL,jsonItemInfo.GetField("item_name").str,(int)jsonItemInfo.GetField("num").n);
                }
            }
      
            // Repositions first, so the grid's children are laid out before the row height is
            // derived from them.
            objGridReward.GetComponent<UIGrid>().Reposition();
            UISprite uiSpriteRankingInfo = objCharaRankingReward.GetComponent<UISprite>();
            // The row grows by one grid cell per item. For example, a cellHeight of 22 with 3
            // items adds 66; unlike the score rows, the first item also adds height.
            uiSpriteRankingInfo.height = uiSpriteRankingInfo.height + (int)objGridReward.GetComponent<UIGrid>().cellHeight * objGridReward.transform.childCount;

            objCharaRankingReward.transform.localPosition = this.gridEntryRewartCharaRankingStartPos;
            // Moves the cursor down by the row height plus 18, so a 150-high row puts the next row
            // 168 lower.
            this.gridEntryRewartCharaRankingStartPos -= new Vector3(0f,uiSpriteRankingInfo.height + MARGIN_REWARD_ITEM_HEIGHT,0f);
        }

    }

    /// <summary>
    /// キャンペーン種別タブを切り替える
    /// </summary>
    private void ToggleCampaginKindTab()
    {
        // Starting layout before the response arrives: the score panel is active with its tab
        // raised above the back sheet, and the character ranking tab is lowered below it.
        this.objRewardPoint.SetActive(true);
        this.objRewardCharaRanking.SetActive(false);
        this.uiSpriteTabRewardPoint.depth = this.depthBackSheetReward + 1;
        this.uiSpriteTabRewardCharaRanking.depth = this.depthBackSheetReward - 1;
    }

    /// <summary>
    /// キャンペーンロゴのテクスチャをロードする
    /// </summary>
    /// <returns>The texture campagin logo.</returns>
    private IEnumerator LoadTextureCampaginLogo()
    {
        // Fetches the loader component itself, so this coroutine does not depend on the field
        // having been set earlier.
        this.resourceLoadForWWW = this.gameObject.GetComponent<ResourceLoadForWWWScript>();
        // Builds the logo path from the campaign key, which must already be set in the shared
        // campaign parameters.
        string urlCampaginLogo = string.Format( FORMAT_CAMPAGIN_LOGO_TEXTURE_PATH, SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.CommonCampaignParameters.CampaignKey);
        this.resourceLoadForWWW.Load(urlCampaginLogo);
        // Waits one frame at a time while the loader reports that an access is in progress.
        while(this.resourceLoadForWWW.IsAccess)
        {
            yield return 0;
        }
        Texture2D tex2dItem = this.resourceLoadForWWW.GetTexture2D();
        // A null texture leaves the logo untouched; otherwise the UITexture is sized to the
        // texture's pixel width and height.
        if(tex2dItem != null)
        {
            this.uiTextureEventLogo.mainTexture = tex2dItem;
            this.uiTextureEventLogo.width = tex2dItem.width;
            this.uiTextureEventLogo.height = tex2dItem.height;
        }
    }

}
