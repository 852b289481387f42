/*
 * Runs the ranking scene. On start it either restores a saved ranking view or chooses between
 * normal and campaign ranking. On a fresh entry it asks for a handle name when needed, then
 * fetches play and ranking data from the server and shows the character or user ranking panel.
 * Start runs its network steps as nested coroutines, one after another, and any failure sets
 * initError, which makes Start leave the scene. The JSON responses fill two per-character arrays,
 * club membership flags and rank-in flags, which are exposed through public getters. Update fades
 * the screen in once the active panel reports FinishInit, and CheckSceneChangeProfile saves the
 * current view in GameParameterManegerScript so that the next Start can restore it.
 */
using BaseClass;
using GameManager;
using System.Collections;
using UnityEngine;
using Utage;

/// <summary>
/// When this script is attached, Unity adds these components to the same GameObject, so the
/// GetComponent calls in Start find the loader and both ranking panels.
/// </summary>
[RequireComponent(typeof(ResourceLoadForWWWScript))]
[RequireComponent(typeof(CharacterRanking))]
[RequireComponent(typeof(UserRanking))]
[RequireComponent(typeof(InputMgr))]
public class Scene_Ranking : Scene_BaseScript<Scene_Ranking>
{
    /// <summary>
    /// {0} is replaced with the campaign key in Start, and the resulting path is passed to
    /// ResourceLoadForWWWScript.Load for the footer logo.
    /// </summary>
    private const string FORMAT_CAMPAGIN_LOGO_TEXTURE_PATH = "/Resources/texture/ui_{0}_title.png";

	/// <summary>
	/// True when this entry restores a saved view, and set again in CheckSceneChangeProfile just
	/// before leaving for a profile.
	/// </summary>
	public bool resumeFlag = false;
    /// <summary>
    /// Holds firstSceneName, the scene that OnClickReturn and resume-time errors go back to, plus
    /// the view snapshot; on a resume the whole object is replaced by the one stored in
    /// GameParameterManegerScript.
    /// </summary>
    public RankingResumeData resumeData = new RankingResumeData();

    [SerializeField] UITexture footerLogoTexture;

    // ランキング基礎ID
    public enum RankingBaseID { 
        Normal = 0, // 通常
        Campaign, // キャンペーン
        Max
    }
    /// <summary>
    /// Start overwrites this initial value, either from the snapshot or from IsViewCampaignRanking.
    /// </summary>
    private RankingBaseID rankingBaseID = RankingBaseID.Campaign;
    public RankingBaseID RankingBaseId { get { return rankingBaseID; } }

    // ランキングカテゴリID
    public enum RankingCategoryID {
        CharacterRanking = 0,
        UserRanking,
        Max
    }
    /// <summary>
    /// In campaign mode this chooses which panel is shown; Update also uses it to decide which
    /// panel's FinishInit to wait for.
    /// </summary>
    private RankingCategoryID categoryID = RankingCategoryID.CharacterRanking;
    public RankingCategoryID RankingCategoryId { get { return categoryID; } }

    // ランキングタイプID
    public enum RankingTypeID {
        favorite = 0, // タッチ回数
        MinigameScore, // ミニゲームスコア
        CpTouch, // タッチ回数
        CpRungame, // ラングゲーム
        CpSynthetic, // 合成
        Max
    }
    /// <summary>
    /// Keeps favorite on a fresh campaign entry whose event kind matches no case in Start's switch.
    /// </summary>
    private RankingTypeID typeID = RankingTypeID.favorite;
    public RankingTypeID RankingTypeId { get { return typeID; } }

    private CharacterRanking characterRanking;
    private UserRanking userRanking;
    
    // ランキングの初期化エラー.
    private bool initError = false;

    // クラブに入っているかフラグ.
    private readonly string JOIN_CLUB_FLAG_ENABLE = "1";
    /// <summary>
    /// One entry per character, in the order of defineManagerScript.CharacterKey; an entry is true
    /// when the server reports fanclub_flag "1". SetClubData refills it after each successful
    /// ranking request.
    /// </summary>
    private bool[] clubFlagList_;
    public bool[] clubFlagList { get { return clubFlagList_; } }

    // プロフィール画面移動確認.
    private readonly string CHECK_CHANGE_PROFILE_TITLE = "確認";
    private readonly string CHECK_CHANGE_PROFILE_TEXT = "{0}\u3000さんの" + System.Environment.NewLine + "プロフィール画面へ移動しますか？";

    /// <summary>
    /// Per-character rank-in flags, each true when the server reports a point above zero.
    /// favoriteRankIn and minigameScoreRankIn come from the normal request, and cpRankIn comes from
    /// the campaign request.
    /// </summary>
    public class RankInCheckData
    {
        public bool favoriteRankIn;
        public bool minigameScoreRankIn;
        public bool cpRankIn;

        public GameManager.CharacterType charaType;
    }
    /// <summary>
    /// Created and filled in OnInitialize, so no entry is null; index i is the character at
    /// position i of CharacterKey.
    /// </summary>
    private RankInCheckData[] rankinCheckDataList;
    public RankInCheckData[] RankinCheckDataList { get { return rankinCheckDataList; } }

	// ステート.
	private int state = 0;
    
    // タブ番号.
    private int tabNumber = 0;
    /// <summary>
    /// On a fresh entry Start sets this from the last selected character stored in PlayerPrefs; on
    /// a resume it comes from the snapshot.
    /// </summary>
    public int TabNumber { get { return tabNumber; } set { tabNumber = value; } }

    // 順位表示最大最小.
    private int upperCount = 0;
    /// <summary>
    /// upperCount and lowerCount are passed unchanged to UserRanking.Show; they stay zero on a
    /// fresh entry and are restored from the snapshot on a resume.
    /// </summary>
    private int lowerCount = 0;

    /// <summary>
    /// Copied from UserRanking.SortKind on a fresh entry and from the snapshot on a resume; only
    /// the first ChangeRankingTypeInit call in Start uses it.
    /// </summary>
    private UserRanking.SortRankingKind sortKind;

    // クラス初期化.
    public override void OnInitialize()
    {
        // Both arrays are sized by CharacterNumMax and must exist before Start's requests write
        // into them by character index.
        clubFlagList_ = new bool[(int)CheerleadingClubInfoScript.CharacterName.CharacterNumMax];
        for (int i = 0; i < clubFlagList_.Length; ++i)
        {
            clubFlagList_[i] = false;
        }

        rankinCheckDataList = new RankInCheckData[(int)CheerleadingClubInfoScript.CharacterName.CharacterNumMax];
        for (int i = 0; i < rankinCheckDataList.Length; ++i)
        {
            rankinCheckDataList[i] = new RankInCheckData();
        }
    }

    // クラス解放.
    public override void OnFinalize()
    {
        characterRanking = null;
        userRanking = null;
    }

    private ResourceLoadForWWWScript resourceLoadForWWW;

    // キャンペーンキー.
    private string campaignKey = string.Empty;
    /// <summary>
    /// Empty until GetCampaignKey finds a key; APIRequest_Campaign treats an empty key as an
    /// initialization error.
    /// </summary>
    public string CampaignKey => campaignKey;

    //! 開始処理.
    IEnumerator Start()
    {
        // Start is a coroutine, so each yield return StartCoroutine below lets that request finish
        // before the next step runs.
        this.characterRanking = GetComponent<CharacterRanking>();
        this.userRanking = GetComponent<UserRanking>();
        this.resourceLoadForWWW = GetComponent<ResourceLoadForWWWScript>();

        SoundManager.GetInstance().PlayBGM(BGM_No.MyRoom);

        //待機シーン判定.
        if (GameParameterManegerScript.instance.RankingResumeFlag)
        {
            // The flag is cleared at once so the saved view is used for this one entry only; a
            // later visit starts fresh unless the flag is set again.
            GameParameterManegerScript.instance.RankingResumeFlag = false;

			this.resumeFlag = true;

            resumeData = GameParameterManegerScript.instance.RankingResumeData;
        }
        else
        {
            // Remembers the previous scene so that OnClickReturn can go back to it even after a
            // trip to a profile and back, because the resume path keeps this value inside
            // resumeData.
            this.resumeData.firstSceneName = SceneManagerScript.instance.BeforeScene;
        }

        //ひとつ前シーンでランキング種別の保持.
        if (this.resumeFlag)
        {
            // Restores the ranking mode, panel, type, tab, rank range and sort that were saved
            // before the profile scene opened.
            this.rankingBaseID = resumeData.baseID;

            this.categoryID = resumeData.categoryID;
            this.typeID = resumeData.typeID;

            this.tabNumber = resumeData.tabNumber;

            this.upperCount = resumeData.upperCount;
            this.lowerCount = resumeData.lowerCount;

            this.sortKind = resumeData.sortKind;

            // ランキング種別によって情報取得.
            switch (this.rankingBaseID)
            {
                case RankingBaseID.Normal:
                    yield return StartCoroutine(this.APIRequest_NormalRanking());
                    break;
                case RankingBaseID.Campaign:
                    yield return StartCoroutine(this.APIRequest_Campaign());
                    break;
            }

            // A failed request on the resume path returns to the saved firstSceneName, while the
            // fresh path below uses ChangeBeforeScene.
            if (this.initError)
            {
                SceneManagerScript.instance.ChangeNextScene(resumeData.firstSceneName);
                yield break;
            }
        }
        else
        {
            if (GameParameterManegerScript.instance.IsViewCampaignRanking)
            {
                this.rankingBaseID = RankingBaseID.Campaign;
                this.categoryID = RankingCategoryID.UserRanking;

                // ランキング種別.
                switch (GameParameterManegerScript.instance.CommonCampaignParameters.CampaignEventType)
                {
                    // NormalGame and MiniGame events both show the CpSynthetic ranking; any other
                    // event kind leaves typeID unchanged.
                    case CampaignEventKind.NormalGame:
                        this.typeID = RankingTypeID.CpSynthetic;
                        break;
                    case CampaignEventKind.MiniGame:
                        this.typeID = RankingTypeID.CpSynthetic;
                        break;
                    default:
                        break;
                }

                // ロゴテクスチャ設定.
                var path = string.Format(FORMAT_CAMPAGIN_LOGO_TEXTURE_PATH, GameParameterManegerScript.instance.CommonCampaignParameters.CampaignKey);
                // Not awaited, so the logo loads while the handle-name check and the data requests
                // run.
                StartCoroutine(this.LoadTextureFooterLogo(path));
            }
            else
            {
                this.rankingBaseID = RankingBaseID.Normal;

                this.categoryID = RankingCategoryID.UserRanking;
                this.typeID = RankingTypeID.favorite;
            }
            this.sortKind = this.userRanking.SortKind;

            if (PlayerPrefs.HasKey("KeySelectLastCharacter"))
            {
                var beforeCharaName = PlayerPrefs.GetString("KeySelectLastCharacter");
                // Enum.Parse expects the stored string to be a CharacterName member name, and the
                // member's value becomes the tab; for example, the third member gives tabNumber 2.
                // A string that names no member makes Enum.Parse throw.
                CheerleadingClubInfoScript.CharacterName enumObj = (CheerleadingClubInfoScript.CharacterName)System.Enum.Parse(typeof(CheerleadingClubInfoScript.CharacterName), beforeCharaName);
                this.tabNumber = (int)enumObj;
            }
            else
            {
                this.tabNumber = (int)CheerleadingClubInfoScript.CharacterName.遙香;
            }

            if (this.categoryID == RankingCategoryID.CharacterRanking)
            {
                // キャラランキング非表示.
                this.userRanking.Hide();
            }
            else if (this.categoryID == RankingCategoryID.UserRanking)
            {
                // Hides the character panel, then sets up the user panel's content for the chosen
                // type and tab before the server data arrives.
                this.characterRanking.Hide();

                // スクロールビューのコンテンツ作成.
                this.userRanking.ChangeRankingType(this.typeID);
                this.userRanking.SetTab(this.tabNumber);
            }

            // ハンドルネーム設定画面チェック.
            yield return StartCoroutine(this.CoroutineCheckHandleNameSetting());
            if (this.initError) {
				SceneManagerScript.instance.ChangeBeforeScene();
				yield break;
			}

            // ランキング種別によって情報取得.
            switch (this.rankingBaseID)
            {
                case RankingBaseID.Normal:
                    yield return StartCoroutine(this.APIRequest_NormalRanking());
                    break;
                case RankingBaseID.Campaign:
                    yield return StartCoroutine(this.APIRequest_Campaign());
                    break;
            }

            if (this.initError)
            {
                SceneManagerScript.instance.ChangeBeforeScene();
                yield break;
            }
        }

        // Applies the category, type and sort to the panels only after the requests have filled
        // the club and rank-in arrays.
        ChangeRankingTypeInit(this.categoryID, this.typeID, this.sortKind);

		// State 0 makes Update wait for the active panel's FinishInit before fading in.
		state = 0;
	}

	//! 更新.
	private void Update()
	{
		// State 0 waits for the active panel to finish initializing, state 1 fades in once, and
		// state 2 leaves Update idle for the rest of the scene.
		if (0 == this.state)
		{
			if (this.categoryID == RankingCategoryID.CharacterRanking)
			{
				if (this.characterRanking.FinishInit)
				{
					this.state = 1;
				}
			}
			else if (this.categoryID == RankingCategoryID.UserRanking)
			{
				if (this.userRanking.FinishInit)
				{
					this.state = 1;
				}
			}
		}
		else if (1 == this.state)
		{
			//フェードイン.
			ScreenFadeManagerScript.instance.FadeIn();
			this.state = 2;
		}
	}

    // APIリクエスト(ユーザーランキング)
    IEnumerator APIRequest_NormalRanking()
    {
        // Waits until no earlier access is in progress, because AccessCheck is also what signals
        // that this request has finished.
        while ( ! HttpAccessApiManagerScript.instance.AccessCheck())
        {
            yield return null;
        }
        // 通信パラメータ生成.
        Hashtable param = new Hashtable();

        // ユーザーランキングパラメータ.
        param.Add("get_playdata", "1");
        // Both flags go with the CheckLogin access; the response should carry play_data for
        // SetClubData and ranking_data for the rank-in flags.
        param.Add("get_ranking", "1");

        // APIアクセス開始.
        HttpAccessApiManagerScript.instance.HttpAccessStart(HTTPAccessType.CheckLogin, param);

        // API通信完了待機.
        while ( ! HttpAccessApiManagerScript.instance.AccessCheck())
        {
            yield return null;
        }

        //JSON取得
        JSONObject json = HttpAccessApiManagerScript.instance.GetDataToJson();

        //JSONチェック
        if ( ! CheckJsonOK(json)) {
			// A null response or an API_STATE other than OK sets initError, which Start turns into
			// leaving the scene.
			initError = true;
			yield break;
		}

		// Called before the ranking lists are read, so club flags are set even if ranking_data is
		// missing.
		SetClubData(json);

        JSONObject ranking_data = json.GetField("ranking_data");
        if (ranking_data != null)
        {
            JSONObject impression_list = ranking_data.GetField("impression_list");
            if (impression_list != null)
            {
                // Entry i of impression_list is taken to belong to character i; a point of 0
                // leaves favoriteRankIn false, and any positive point sets it.
                for (int i = 0; i < impression_list.Count; ++i)
                {
                    int point = int.Parse(impression_list[i].GetField("point").str);
                    this.rankinCheckDataList[i].favoriteRankIn = point > 0 ? true : false;
                }
            }

            JSONObject rungame_list = ranking_data.GetField("rungame_list");
            if (rungame_list != null)
            {
                for (int i = 0; i < rungame_list.Count; ++i)
                {
                    // play_area is one-based: play_area 3 writes index 2. Values outside 1 to the
                    // array length are skipped.
                    int area = int.Parse(rungame_list[i].GetField("play_area").str);
                    int point = int.Parse(rungame_list[i].GetField("high_scoa").str);

                    if (area - 1 >= 0 && area - 1 < rankinCheckDataList.Length)
                    {
                        this.rankinCheckDataList[area - 1].minigameScoreRankIn = point > 0 ? true : false;
                        // GetCharaType maps the entry's character_key to a CharacterType and falls
                        // back to Haruka for an unknown key.
                        this.rankinCheckDataList[area - 1].charaType = GetCharaType(rungame_list[i].GetField("character_key").str);
                    }
                }
            }
        }
    }


    // APIリクエスト(キャンペーンランキング)
    private IEnumerator APIRequest_Campaign()
    {
        while (!HttpAccessApiManagerScript.instance.AccessCheck())
        {
            yield return null;
        }

        // キャンペーンキーの取得.
        yield return StartCoroutine(this.GetCampaignKey());
        // An empty key after GetCampaignKey, whether no campaign had player_state "1" or its
        // request failed, logs an error and stops initialization.
        if(string.IsNullOrEmpty(this.CampaignKey))
        {
            Debug.LogError("Not Found Campaign Key");
            this.initError = true;
            yield break;
        }

        // 通信パラメータ生成.
        Hashtable param = new Hashtable();

        // キャンペーンランキングパラメータ.
        param.Clear();
        param.Add("get_playdata", "1");
        // The campaign key found above is sent as the value of get_campaigndata, so the server
        // returns data for that campaign only.
        param.Add("get_campaigndata", CampaignKey);

        // APIアクセス開始.
        HttpAccessApiManagerScript.instance.HttpAccessStart(HTTPAccessType.CheckLogin, param);

        // API通信完了待機.
        while (!HttpAccessApiManagerScript.instance.AccessCheck())
        {
            yield return null;
        }

        //JSON取得
        JSONObject json = HttpAccessApiManagerScript.instance.GetDataToJson();

        //JSONチェック
        if (!CheckJsonOK(json))
        {
            initError = true;
            yield break;
        }

        SetClubData(json);

        JSONObject campaigndata_list = json.GetField("campaigndata_list");
        if (campaigndata_list != null)
        {
            // Looks up each character by its CharacterKey; a missing entry clears cpRankIn. If
            // campaigndata_list itself is absent, the flags keep their earlier values.
            for (int i = 0; i < rankinCheckDataList.Length; ++i)
            {
                JSONObject charaCampaign = campaigndata_list.GetField(defineManagerScript.CharacterKey[i]);

                if (charaCampaign != null)
                {
                    var point = int.Parse(charaCampaign.GetField("point").str);
                    this.rankinCheckDataList[i].cpRankIn = point > 0 ? true : false;
                }
                else
                {
                    this.rankinCheckDataList[i].cpRankIn = false;
                }
            }
        }
    }

    // JSONチェック.
    private bool CheckJsonOK( JSONObject json )
    {
        // API_STATE is compared as text with the member name of ErrorCode.OK, so a numeric state
        // never passes.
        if (null != json && null != json.GetField("API_STATE")
            && json.GetField("API_STATE").str == ErrorCode.OK.ToString())
        {
            return true;
        }
        return false;
    }

    // クラブデータセット.
    private void SetClubData( JSONObject json)
    { 
		// play_data maps each character key to an object holding fanclub_flag. Without play_data
		// every flag is reset to false, so flags from an earlier response do not carry over.
		JSONObject playDate = json.GetField("play_data");
		if( null != playDate ) {
			for(int i = 0; i < clubFlagList_.Length; ++i ) {
				JSONObject character = playDate.GetField(defineManagerScript.CharacterKey[i]);
				var flag = character.GetField("fanclub_flag").str;
				clubFlagList_[i] = (flag == this.JOIN_CLUB_FLAG_ENABLE) ? true : false;
			}
		}
		else
		{
			for(int i = 0; i < clubFlagList_.Length; ++i ) {
				clubFlagList_[i] = false;
			}
		}
	}

    // キャンペーンキーの取得.
    private IEnumerator GetCampaignKey()
    {
        // A key already present in CommonCampaignParameters is reused with no request.
        if (!string.IsNullOrEmpty(GameParameterManegerScript.instance.CommonCampaignParameters.CampaignKey))
        {
            campaignKey = GameParameterManegerScript.instance.CommonCampaignParameters.CampaignKey;
            yield break;
        }

        // 通信パラメータ生成.
        Hashtable param = new Hashtable();

        // キャンペーン情報一覧パラメータ.
        param.Add("get_campaign", "1");

        // APIアクセス開始.
        HttpAccessApiManagerScript.instance.HttpAccessStart(HTTPAccessType.CheckLogin, param);

        // API通信完了待機.
        while (!HttpAccessApiManagerScript.instance.AccessCheck())
        {
            yield return null;
        }

        //JSON取得
        JSONObject json = HttpAccessApiManagerScript.instance.GetDataToJson();

        //JSONチェック
        if (!CheckJsonOK(json))
        {
            initError = true;
            yield break;
        }

        JSONObject campaign_list = json.GetField("campaign_list");
        if (campaign_list != null)
        {
            // プレイヤーが対象のキャンペーンをもっているかを調べる。
            for (int i = 0; i < campaign_list.Count; ++i)
            {
				// Takes the first campaign whose player_state is "1"; if none matches, campaignKey
				// is left unchanged.
				if( "1" == campaign_list[i].GetField("player_state").str ) {
					campaignKey = campaign_list[i].GetField("campaign_key").str;
					break;
				}
			}
		}
	}

    // ハンドルネーム設定チェック.
    private IEnumerator CoroutineCheckHandleNameSetting()
    {
        // ハンドルネーム設定選択.
        HandleNameSettingManagerScript.instance.CheckHandleNameSetting();
        // Yields every frame while the handle-name check is still in progress.
        while (HandleNameSettingManagerScript.instance.EnableCheckHandleNameState)
        {
            yield return 0;
        }

        // ハンドルネーム設定しているか.
        if ( ! HandleNameSettingManagerScript.instance
            .EnableHandleNameSetting)
        {
			//フェードイン.
			ScreenFadeManagerScript.instance.FadeIn();

			// 結果を取得.
			// ウインドウが閉じた後に操作を行います。
			while(HandleNameSettingManagerScript.instance.IsOpenWindow){
				// Waits until the player closes the window, because only then is
				// ResultHandleNameSetting final.
				yield return 0;
			}

            // 設定してない場合、終了.
            if (HandleNameSettingManagerScript.instance.ResultHandleNameSetting
                == HandleNameSettingManagerScript.ResultHandleNameSettingState.NotSetting)
            {
                // Declining to set a handle name fails initialization, and Start then goes back to
                // the previous scene.
                initError = true;
            }

        }
        
    }

    // ランキングタイプ変更.
    public void ChangeRankingTypeInit(RankingCategoryID category, RankingTypeID rankingType, UserRanking.SortRankingKind sort)
    {
        // In normal mode the category argument does not choose the panel, because the user panel
        // is always shown, but categoryID still stores it. The sort comes from the caller, while
        // ChangeRankingType reuses UserRanking.SortKind.
        if (this.rankingBaseID == RankingBaseID.Normal)
        {
            this.characterRanking.Hide();
            this.userRanking.ChangeRankingType(rankingType);
            this.userRanking.Show(this.tabNumber, rankingType, sort, this.upperCount, this.lowerCount);
        }
        else if (this.rankingBaseID == RankingBaseID.Campaign)
        {
            if (category == RankingCategoryID.CharacterRanking)
            {
                this.characterRanking.Show(rankingType);
                this.userRanking.Hide();
            }
            else if (category == RankingCategoryID.UserRanking)
            {
                this.characterRanking.Hide();
                this.userRanking.ChangeRankingType(rankingType);
                this.userRanking.Show(this.tabNumber, rankingType, sort, this.upperCount, this.lowerCount);
            }
        }

        // Stored after the panels switch, so Update and later calls see the new category and type.
        this.categoryID = category;
        this.typeID = rankingType;
    }

    /// <summary>
    /// Switches panels the same way as ChangeRankingTypeInit but keeps the user panel's current
    /// sort kind.
    /// </summary>
    public void ChangeRankingType(RankingCategoryID category, RankingTypeID rankingType)
    {
        if (this.rankingBaseID == RankingBaseID.Normal)
        {
            this.characterRanking.Hide();
            this.userRanking.ChangeRankingType(rankingType);
            this.userRanking.Show(this.tabNumber, rankingType,
                this.userRanking.SortKind, this.upperCount, this.lowerCount);
        }
        else if (this.rankingBaseID == RankingBaseID.Campaign)
        {
            if (category == RankingCategoryID.CharacterRanking)
            {
                this.characterRanking.Show(rankingType);
                this.userRanking.Hide();
            }
            else if (category == RankingCategoryID.UserRanking)
            {
                this.characterRanking.Hide();
                this.userRanking.ChangeRankingType(rankingType);
                this.userRanking.Show(this.tabNumber, rankingType,
                    this.userRanking.SortKind, this.upperCount, this.lowerCount);
            }
        }

        this.categoryID = category;
        this.typeID = rankingType;
    }

    // 前画面に戻る.
    public void OnClickReturn()
    {
        // Clears the campaign request, so the next fresh entry to this scene starts in normal mode
        // unless it is set again.
        GameParameterManegerScript.instance.IsViewCampaignRanking = false;

        SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[0]);

        SceneManagerScript.instance.ChangeNextScene(resumeData.firstSceneName);
    }
	
	// キャラタイプを返す.
	public static CharacterType GetCharaType(string name) {
		// Unknown names return Haruka, and a match at index i is cast to CharacterType, so
		// CharacterKey must list keys in CharacterType order.
		CharacterType type = CharacterType.Haruka;
		for(int i = 0; i < defineManagerScript.CharacterKey.Length; ++i ) {
			if( name == defineManagerScript.CharacterKey[i] ) {
				type = (CharacterType)i;
				break; 
			}
		}
		return type;
	}

	// キャラキーを返す.
	public static string GetCharaKey(CharacterType type) {
		// Indexes CharacterKey by the enum value, so a value past the end of the array throws.
		return defineManagerScript.CharacterKey[(int)type];
	}

    // ユーザープロフィール画面へ変更前の確認.
    public IEnumerator CheckSceneChangeProfile(string id, string name)
    {
        // ウィンドウを開く.
        var titleText = string.Format(CHECK_CHANGE_PROFILE_TEXT, name);

        // プロフィールを開くボタン.
        SystemWindowManagerScript.instance.OpenWindow(CHECK_CHANGE_PROFILE_TITLE,
            titleText, SetButtonID.YESNO_BUTTON);

        ButtonID buttonID = SystemWindowManagerScript.instance.GetButtonID();
        // Polls once per frame until the YES/NO window reports OK or Cancel; any other ID keeps
        // waiting.
        while (buttonID != ButtonID.OK && buttonID != ButtonID.Cancel)
        {
            buttonID = SystemWindowManagerScript.instance.GetButtonID();
            yield return 0;
        }

        // 選択結果.
        if (buttonID == ButtonID.OK) {

			// 再開用エントリー.
			this.resumeFlag = true;

			// Snapshot of the current view. Type, tab, rank range, sort and scroll position come
			// from the user panel, so Start can rebuild the same list when the player returns.
			this.resumeData.baseID = this.RankingBaseId;

			this.resumeData.categoryID = this.RankingCategoryId;
			this.resumeData.typeID = userRanking.RankingTypeID;

			this.resumeData.tabNumber = userRanking.SelectTabNumber;
			this.resumeData.upperCount = userRanking.UpperRank;
			this.resumeData.lowerCount = userRanking.LowerRank;

			this.resumeData.sortKind = userRanking.SortKind;

			this.resumeData.scrollViewPosY = userRanking.ScrollViewLocalPositionY;
			this.resumeData.scrollVoewOffsetY = userRanking.ScrollViewOffsetY;

			// With RankingResumeFlag set, the next Start of this scene takes the resume path and
			// uses this snapshot.
			GameParameterManegerScript.instance.RankingResumeFlag = true;
			GameParameterManegerScript.instance.RankingResumeData = this.resumeData;

			SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[0]);

			//　検索操作IDを選択されたプレイヤーのものに変更.
			GameParameterManegerScript.instance.SetSearchUserID(id);

			// プロフィール画面へ変更.
			SceneManagerScript.instance.ChangeNextScene(SceneManagerScript.SceneName.Scene_Profile.ToString());
        }

        // ウィンドウを閉じる.
        SystemWindowManagerScript.instance.CloseWindow();

    }

    /// <summary>
    /// Waits for the shared loader to be idle before loading, then waits for this load to finish.
    /// The UITexture is resized to the texture's pixel size, and a null texture leaves the logo
    /// unchanged.
    /// </summary>
    private IEnumerator LoadTextureFooterLogo(string path)
    {
        while (this.resourceLoadForWWW.IsAccess)
        {
            yield return null;
        }
        this.resourceLoadForWWW.Load(path);
        while (this.resourceLoadForWWW.IsAccess)
        {
            yield return null;
        }
        var texture = this.resourceLoadForWWW.GetTexture2D();
        if (texture != null)
        {
            footerLogoTexture.mainTexture = texture;
            footerLogoTexture.width = texture.width;
            footerLogoTexture.height = texture.height;
        }
    }
}
