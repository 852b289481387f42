/// <summary>
/// GameParameterManegerScript.cs
/// プレイヤーのデータを保持する (サーバーから受け取ったもの・端末に保存するもの)
/// </summary>
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GameManager
{
	/// <summary>
	/// プレイヤーの状態 (playerstatus_data)
	/// </summary>
	public class stPlayerParameters
	{
		public int ActionPoint;					//体力
		public int ActionPointMax;				//体力の最大値
		/// <summary>
		/// Filled from next_uptime. SetPlayerStatusDataFromJson sets it even when isRecoverTimeOnly
		/// is true.
		/// </summary>
		public float ActionPointRecoverTime;	//次に体力が回復するまでの秒数
		public long Coin;						//コイン
		public CheerleadingClubInfoScript.CharacterName MiniGameCharacterName;	//ミニゲーム・応援部で選んだヒロイン
		/// <summary>
		/// Starts at NON until a location is set.
		/// </summary>
		public LocationType LocationID = LocationType.NON;	//いる場所
		public CharacterType EncountHeroineType;			//出会ったヒロイン (シナリオモードで見る)
		//ミニゲーム (選んだもの・結果)
		public MiniGameModeKind MiniGameMode;										//遊び方
		public CheerleadingClubInfoScript.StageKind MiniGameStageKind;				//エリア
		public int MinigameStageCount;												//ステージ
		public int MiniGameBetPoint;												//賭けた福引pt
		public List<MinigameRewardData> MinigameRewardList = new List<MinigameRewardData>();	//貰った景品
		public int MiniGameGetItemRank;												//くじの景品ランク
		public long MiniGameScore;
		public int MiniGameHighScoreFlag;
		public int MiniGameGetFlag;
		public bool MiniGameClearFlag;
		public int MiniGameGetCoin;
		public int MiniGameUsePoint;
		public float MiniGameConvertRate = 1f;
		public int MiniGameConvertPieces;
		public int MiniGameGetPieces;
		public long MiniGameTotalScore;
		public int MiniGameTotalRank;
		public long MiniGameCharaScore;
		public int MiniGameCharaScoreRank;
		public int CampaignRunPoint;
		public JSONObject MiniGameAchievementData;
		public int TouchCount;					//このタッチモードで触った回数 (場所移動から来ると0)
	}

	/// <summary>
	/// キャンペーン全体で使う状態
	/// </summary>
	public class stCommonCampaignParameters
	{
		public string CampaignKey = string.Empty;
		public CampaignEventKind CampaignEventType;
		public CheerleadingClubTransitionSourceSceneKind CheerleadingClubTransitionSourceScene;
	}

	/// <summary>
	/// 開催中のキャンペーン (campaign_list)
	/// </summary>
	public class stCampaignKeyParameters
	{
		public string CampaignKey = string.Empty;
		public string ScenarioKeyForOP = string.Empty;	//最初に見るシナリオ
	}

	/// <summary>
	/// 設定 (config_list)。速さと音量は 0〜1 (サーバーは 1〜10)
	/// </summary>
	public class stConfigParameters
	{
		/// <summary>
		/// MessageSpeed and the three volumes are filled by SetConfigDataFromJson through
		/// ConfigRate.
		/// </summary>
		public float MessageSpeed;
		public float AutoBrPageSpeed;			//オートで次のページへ進む速さ (端末だけ)
		public float SoundMasterVolume = 1f;	//0 で消音
		public float BgmVolume;
		public float VoiceVolume;
		public float SeVolume;
		public bool FemaleVoiceActive;
		public bool MaleVoiceActive;
	}

	/// <summary>
	/// ヒロインごとの状態
	/// </summary>
	public class stCharacterParameters
	{
		public int LoveLevel;					//親密度
		public string ItemIdForUniform = string.Empty;			//制服として着る衣装のアイテムID
		public string ItemIdForStandardCloth = string.Empty;	//私服として着る衣装のアイテムID
		public int ScenarioLevel;				//見終わったシナリオの話数
		public bool ScenarioEndFlg;				//本編を見終わった
		public bool IsOpenScenario21Flg;		//外伝 (21話) が開いている
		public bool IsOpenMemoryCGFlg;			//CG の回想が開いている
		public int CpLevel;						//キャンペーンの親密度
		public int CpScenarioLevel;				//キャンペーンのシナリオの話数
		public int Piece;						//アイドルピースの数
		//好感度のランク (タッチのリアクション t01..t05 と詳細のタブ: Lv.0-3, 4-9, 10-14, 15-19, 20)
		public int FavorabilityRatingRank {
			// The rank goes from 0 to 4 by the thresholds named in the comment above. For example,
			// LoveLevel 12 fails the 20 and 15 tests and passes 10, giving rank 2. Any level below
			// 4, negatives included, gives 0.
			get { return LoveLevel >= 20 ? 4 : LoveLevel >= 15 ? 3 : LoveLevel >= 10 ? 2 : LoveLevel >= 4 ? 1 : 0; }
		}
		public int LovePoint;					//好感度ポイント (impression)
		public int LovePointMax;				//次のレベルまでのポイント
		public long LovePointTotal;				//獲得した好感度の合計
		public bool CheerClubFlg;				//応援部に入っている
		public bool IsOpenMemoryTouchFflg;		//タッチモードの回想が開いている
		public float TouchAchievementRate;		//タッチの達成率 (0..100)
		public int CpPoint;						//キャンペーンの好感度ポイント (レベルの中の 0..99)
		public long CpPointTotal;				//キャンペーンで獲得した好感度の合計 (100 で1レベル)
	}

	public class GameParameterManegerScript : SingletonMonoBehaviourScript<GameParameterManegerScript>
	{
		//端末に保存するキー
		private const string KEY_USER_ID = "UserId";
		private const string KEY_UNIQUE_ID = "UniqueId";
		private const string KEY_DL_VERSION = "DLVersion";
		private const string KEY_TUTORIAL_FLG = "TutorialFlg_";

		//===============================================
		//	端末・アプリの情報
		//===============================================

		//アプリのバージョン
		public string AppVersion = "1.13";
		public string AppStoreVersion = "1.13";

		//機種名・OS
		public string DeviceModelName {
			get { return SystemInfo.deviceModel; }
		}
		public string OSName {
			get { return SystemInfo.operatingSystem; }
		}

		//端末の固有ID (初回に作って保存する)
		public string UniqueId {
			get {
				if (!PlayerPrefs.HasKey(KEY_UNIQUE_ID)) {
					// The first read creates a GUID in "N" format (32 hex digits, no hyphens) and
					// stores it under UniqueId. Later reads return that stored value.
					PlayerPrefs.SetString(KEY_UNIQUE_ID, Guid.NewGuid().ToString("N"));
				}
				return PlayerPrefs.GetString(KEY_UNIQUE_ID);
			}
		}

		//プレイヤーID ("0" は未登録)
		public string UserId {
			get { return PlayerPrefs.GetString(KEY_USER_ID, "0"); }
			// Saves PlayerPrefs at once, unlike the DLVersion setter. SetPlayerDataFromJson writes
			// the server's player_id here.
			set { PlayerPrefs.SetString(KEY_USER_ID, value); PlayerPrefs.Save(); }
		}

		//通信した日時
		public string NowDate {
			// Local device time in yyyy-MM-dd HH:mm:ss form, using a 24-hour clock.
			get { return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"); }
		}

		//ダウンロードしたデータのバージョン
		public string DLVersion {
			get { return PlayerPrefs.GetString(KEY_DL_VERSION, "1.0.0"); }
			// Does not call PlayerPrefs.Save. DownloadManagerScript compares this value with the
			// server's dldata_ver and writes it into basepack.txt.
			set { PlayerPrefs.SetString(KEY_DL_VERSION, value); }
		}

		//===============================================
		//	プレイヤーのデータ
		//===============================================

		public string HandleName = string.Empty;
		public int InquiryMode = defineManagerScript.INPUIRY_MODE_MAIL;
		public stPlayerParameters PlayerParameters = new stPlayerParameters();
		public stConfigParameters Config = new stConfigParameters();
		public List<stItemsParameters> ItemParametersList = new List<stItemsParameters>();
		public List<stRewordParameters> RewordParametersList = new List<stRewordParameters>();
		//ヒロインごと (CharacterKey の並び。マネージャーのプレハブに5人分ある)
		public List<stCharacterParameters> CharacterParameters = new List<stCharacterParameters>(Array.ConvertAll(defineManagerScript.CharacterKey, key => new stCharacterParameters()));

		//シナリオのエンジン
		public Utage.AdvEngine UtageEngine {
			// Read through TextAdvManagerScript on each access instead of being cached, so it
			// follows whatever engine that manager holds.
			get { return TextAdvManagerScript.instance.AdvEngine; }
		}

		/// <summary>
		/// 持っているアイテム (無ければ null)
		/// </summary>
		public stItemsParameters GetItemParameter(string itemKey) {
			// Returns the first match by ItemId. If IDs repeat in the list, the earliest one wins.
			return ItemParametersList.Find(item => item.ItemId == itemKey);
		}

		/// <summary>
		/// ヒロインの状態
		/// </summary>
		public stCharacterParameters GetCharacterParameter(CharacterType type) {
			// Pads the list with blank entries so that any CharacterType can be used as an index.
			// For example, with five entries, Other (5) appends one blank entry and returns it.
			while (CharacterParameters.Count <= (int)type) {
				CharacterParameters.Add(new stCharacterParameters());
			}
			return CharacterParameters[(int)type];
		}

		//起動してから一度だけの処理のフラグ
		public bool InitPassContinuousLoginFlag;
		public bool InitOpenOPMovieFlag;

		//===============================================
		//	マイルーム・キャンペーン
		//===============================================

		//プロフィールを見るプレイヤー
		public string SearchUserID = string.Empty;
		//前回マイルームで数えた未読のお知らせの数
		public int InitOpenInformationNum;
		//ログインボーナスの一覧から選んだパネル (連続ログイン画面で見る)
		public bool ContinuousLoginPanelFlag;
		public LoginPanelData loginPanelData;

		public stCommonCampaignParameters CommonCampaignParameters = new stCommonCampaignParameters();
		public List<stCampaignKeyParameters> CampaignKeyParametersList = new List<stCampaignKeyParameters>();
		//キャンペーンの準備ができているか (OPのシナリオを見ずに進める)
		public bool isReadyCampaign;
		public string CampaignScenarioKey = string.Empty;
		public bool IsPlayCampaignScenario;
		public bool IsCampaignScenarioOP;

		public void SetSearchUserID(string userId) {
			SearchUserID = userId;
		}

		/// <summary>
		/// campaign_list (開催中のキャンペーンが無ければ false)
		/// </summary>
		public bool CreateCampaignKeyParametersList(JSONObject json) {
			// The list is rebuilt from scratch on each call. Entries without campaign_key are
			// skipped, and a missing op_scenario_key becomes empty. json must not be null, since
			// its Count is read directly.
			CampaignKeyParametersList.Clear();
			for (int i = 0; i < json.Count; i++) {
				JSONObject key = json[i].GetField("campaign_key");
				JSONObject op = json[i].GetField("op_scenario_key");
				if (key != null) {
					CampaignKeyParametersList.Add(new stCampaignKeyParameters { CampaignKey = key.str, ScenarioKeyForOP = op != null ? op.str : string.Empty });
				}
			}
			return CampaignKeyParametersList.Count > 0;
		}

		/// <summary>
		/// player_data
		/// </summary>
		public bool SetPlayerDataFromJson(JSONObject json) {
			// Both player_id and name must be present before anything is written, so a partial
			// record changes nothing.
			if (json == null) {
				return false;
			}
			JSONObject playerId = json.GetField("player_id");
			JSONObject name = json.GetField("name");
			if (playerId == null || name == null) {
				return false;
			}
			UserId = playerId.str;
			HandleName = name.str;
			return true;
		}

		/// <summary>
		/// playerstatus_data
		/// </summary>
		public bool SetPlayerStatusDataFromJson(JSONObject json, bool isRecoverTimeOnly) {
			if (json == null) {
				return false;
			}
			JSONObject nextUptime = json.GetField("next_uptime");
			if (nextUptime != null) {
				// next_uptime is optional and is applied first, so a call with isRecoverTimeOnly
				// returns true even when it is absent.
				PlayerParameters.ActionPointRecoverTime = nextUptime.n;
			}
			if (isRecoverTimeOnly) {
				return true;
			}
			JSONObject hp = json.GetField("hp");
			JSONObject maxHp = json.GetField("max_hp");
			JSONObject coin = json.GetField("coin");
			// hp, max_hp and coin are all required. If one is missing the method returns false,
			// but a next_uptime value has already been stored. play_days is optional and feeds
			// LoginDays.
			if (hp == null || maxHp == null || coin == null) {
				return false;
			}
			PlayerParameters.ActionPoint = CalcManagerScript.GetIntFromString(hp.str);
			PlayerParameters.ActionPointMax = CalcManagerScript.GetIntFromString(maxHp.str);
			PlayerParameters.Coin = CalcManagerScript.GetIntFromString(coin.str);
			JSONObject playDays = json.GetField("play_days");
			if (playDays != null) {
				LoginDays = CalcManagerScript.GetIntFromString(playDays.str);
			}
			return true;
		}

		/// <summary>
		/// item_list (持っているアイテム一覧を作り直す)
		/// </summary>
		public bool CreateItemList(JSONObject json) {
			if (json == null) {
				return false;
			}
			// A null json returns false and leaves the old list intact. Otherwise the list is
			// rebuilt and items that CreateItemJsonData rejects are dropped. The method returns
			// true even when the new list is empty.
			ItemParametersList.Clear();
			for (int i = 0; i < json.Count; i++) {
				stItemsParameters item = new stItemsParameters();
				if (item.CreateItemJsonData(json[i])) {
					ItemParametersList.Add(item);
				}
			}
			return true;
		}

		/// <summary>
		/// config_list
		/// </summary>
		public bool SetConfigDataFromJson(JSONObject json) {
			if (json == null) {
				return false;
			}
			JSONObject textSpeed = json.GetField("text_speed");
			JSONObject bgm = json.GetField("bgm_volume");
			JSONObject voice = json.GetField("voice_volume");
			JSONObject se = json.GetField("se_volume");
			JSONObject woman = json.GetField("woman_voice");
			JSONObject man = json.GetField("man_voice");
			// All six core fields are checked before any write, so an incomplete config leaves
			// Config unchanged.
			if (textSpeed == null || bgm == null || voice == null || se == null || woman == null || man == null) {
				return false;
			}
			Config.MessageSpeed = ConfigRate(textSpeed.str);
			Config.BgmVolume = ConfigRate(bgm.str);
			Config.VoiceVolume = ConfigRate(voice.str);
			Config.SeVolume = ConfigRate(se.str);
			//"0" が有効
			Config.FemaleVoiceActive = woman.str == "0";
			Config.MaleVoiceActive = man.str == "0";
			// The four optional flags read as empty when absent, which gives full volume,
			// animation on, high quality and voice download on. Only "1" switches each one the
			// other way.
			Config.SoundMasterVolume = Field(json, "sound") == "1" ? 0f : 1f;
			Live2DAnime = Field(json, "animetion") != "1";
			SoundQuality = Field(json, "quality") != "1";
			VoiceDownloadSetting = Field(json, "voice_state") == "1" ? DownLoadSettingID.DownLoadSettingID_NODATA : DownLoadSettingID.DownLoadSettingID_DownLoad;
			return true;
		}

		//サーバーの 1〜10 を 0〜1 に (設定画面が送るときの逆)
		private static float ConfigRate(string value) {
			// Maps 1..10 onto 0..1 in a straight line: "1" gives 0, "10" gives 1 and "5" gives
			// 4/9, about 0.44.
			return (CalcManagerScript.GetIntFromString(value) - 1) / 9f;
		}

		//高音質で再生するか
		public bool SoundQuality = true;
		//ボイスを端末に保存するか
		public DownLoadSettingID VoiceDownloadSetting;

		/// <summary>
		/// clear_reward (シナリオの報酬一覧)
		/// </summary>
		public bool CreateRewordParametersListFromJSON(JSONObject json) {
			// The list is cleared before the null checks, so a failed call also leaves it empty. A
			// false result means no valid reward was read.
			RewordParametersList.Clear();
			JSONObject list = json != null ? json.GetField("clear_reward") : null;
			if (list == null) {
				return false;
			}
			for (int i = 0; i < list.Count; i++) {
				stRewordParameters param = new stRewordParameters();
				if (param.CreateParamFromJsonData(list[i])) {
					RewordParametersList.Add(param);
				}
			}
			return RewordParametersList.Count > 0;
		}

		//===============================================
		//	チュートリアル・初回ダウンロードのフラグ (端末に保存)
		//===============================================

		public bool CheckTutorialFlg(TutorialFlgType type) {
			// Each key is the prefix plus the enum member name; for example, Invitation uses
			// TutorialFlg_Invitation. A missing key counts as not set.
			return PlayerPrefs.GetInt(KEY_TUTORIAL_FLG + type, 0) != 0;
		}

		public void SetTutorialFlg(TutorialFlgType type) {
			PlayerPrefs.SetInt(KEY_TUTORIAL_FLG + type, 1);
			PlayerPrefs.Save();
		}

		public void SetTutorialFlgALL() {
			// Covers every member below Max, which depends on the members being numbered from 0
			// with no gaps.
			for (int i = 0; i < (int)TutorialFlgType.Max; i++) {
				SetTutorialFlg((TutorialFlgType)i);
			}
		}

		public void ClearTutorialFlgALL() {
			for (int i = 0; i < (int)TutorialFlgType.Max; i++) {
				// Deletes the keys without calling PlayerPrefs.Save, unlike SetTutorialFlg.
				PlayerPrefs.DeleteKey(KEY_TUTORIAL_FLG + (TutorialFlgType)i);
			}
		}

		public bool CheckFirstDLFlg() {
			return CheckTutorialFlg(TutorialFlgType.FirstDownLoad);
		}

		public void SetFirstDLFlg() {
			SetTutorialFlg(TutorialFlgType.FirstDownLoad);
		}

		//===============================================
		//	立ち絵 (Live2D)
		//===============================================

		//Live2D のアニメーションをするか (設定)
		public bool Live2DAnime = true;
		//衣装の一覧
		public List<CostumeParameters> CostumeParametersList = new List<CostumeParameters>();

		//===============================================
		//	場所移動
		//===============================================

		//ログインした日数 (playerstatus_data の play_days。増えていれば連続ログインの画面へ)
		public int LoginDays;

		//===============================================
		//	ヒロインの状態 (play_data)
		//===============================================

		/// <summary>
		/// play_data {cha_hal: {impression_level, ...}, ...} (ヒロインが欠けていれば false)
		/// </summary>
		public bool SetCharcterDataFromJson(JSONObject json) {
			if (json == null) {
				return false;
			}
			// Heroines are read in CharacterKey order, with index i used as the CharacterType, so
			// the two must follow the same order. A heroine without impression_level returns false
			// at once, after the heroines before it have already been overwritten.
			for (int i = 0; i < defineManagerScript.CharacterKey.Length; i++) {
				JSONObject character = json.GetField(defineManagerScript.CharacterKey[i]);
				JSONObject level = character != null ? character.GetField("impression_level") : null;
				if (level == null) {
					return false;
				}
				GetCharacterParameter((CharacterType)i).LoveLevel = CalcManagerScript.GetIntFromString(level.str);
				//記憶の回廊: シナリオの話数と開いているもの
				stCharacterParameters param = GetCharacterParameter((CharacterType)i);
				// Every field except impression_level is optional. A missing one reads as empty,
				// which gives 0 for numbers, false for flags and an empty costume ID.
				param.ScenarioLevel = CalcManagerScript.GetIntFromString(Field(character, "scenario_level"));
				param.ScenarioEndFlg = Field(character, "clear_flag") == "1";
				param.IsOpenScenario21Flg = Field(character, "scenario21_flag") == "1";
				param.IsOpenMemoryCGFlg = Field(character, "memory_cg_flag") == "1";
				//好感度ポイント (タッチモードでプレゼントを贈ったあとに読む)
				param.LovePoint = CalcManagerScript.GetIntFromString(Field(character, "impression"));
				//ショップ: アイドルピースの数
				param.Piece = CalcManagerScript.GetIntFromString(Field(character, "piece"));
				//回想のタッチモード: 開いているか・達成率
				param.IsOpenMemoryTouchFflg = Field(character, "memory_touch_flag") == "1";
				// touch_percent is parsed as an integer and then stored in the float rate field.
				param.TouchAchievementRate = CalcManagerScript.GetIntFromString(Field(character, "touch_percent"));
				//コスプレ設定: 制服・私服として着ている衣装
				param.ItemIdForUniform = Field(character, "cosplay_2");
				param.ItemIdForStandardCloth = Field(character, "cosplay_3");
			}
			return true;
		}

		//文字列の項目 (無ければ空)
		private static string Field(JSONObject json, string name) {
			// Used wherever a missing field should read as empty rather than cause failure.
			JSONObject field = json.GetField(name);
			return field != null ? field.str : string.Empty;
		}

		//===============================================
		//	ランキング・プロフィール
		//===============================================

		//ランキングからプロフィールへ移ったとき、戻って続きから見せる
		public bool RankingResumeFlag;
		public RankingResumeData RankingResumeData = new RankingResumeData();
		//キャンペーンのランキングを見るか
		public bool IsViewCampaignRanking;

		//背景・表情・ポーズの一覧 (表情とポーズはヒロインごと)。衣装の一覧と一緒にマスターデータから読む
		private const string MASTER_DATA_PATH = "Master/master_list.json";
		private List<LocationParameters> locationParametersList;
		private List<List<FaceParameters>> faceParametersList;
		private List<List<PoseParameters>> poseParametersList;

		public List<LocationParameters> LocationParametersList {
			// Each of these getters calls LoadMasterData, which reads the file only on first use.
			get { LoadMasterData(); return locationParametersList; }
		}
		public List<List<FaceParameters>> FaceParametersList {
			get { LoadMasterData(); return faceParametersList; }
		}
		public List<List<PoseParameters>> PoseParametersList {
			get { LoadMasterData(); return poseParametersList; }
		}

		private void LoadMasterData() {
			// locationParametersList serves as the loaded flag. All the lists are built in the
			// same call, so a non-null value means the others are ready too.
			if (locationParametersList != null) {
				return;
			}
			JSONObject json = new JSONObject(System.IO.File.ReadAllText(System.IO.Path.Combine(Application.streamingAssetsPath, MASTER_DATA_PATH)));
			locationParametersList = ReadMasterList<LocationParameters>(json.GetField("location_list"), (p, j) => p.CreateParamFromJsonData(j));
			// Costumes are added only while the list is still empty, so entries put there before
			// the first load are kept and are not added twice.
			if (CostumeParametersList.Count == 0) {
				CostumeParametersList.AddRange(ReadMasterList<CostumeParameters>(json.GetField("costume_list"), (p, j) => p.CreateParamFromJsonData(j)));
			}
			faceParametersList = new List<List<FaceParameters>>();
			poseParametersList = new List<List<PoseParameters>>();
			// The inner lists follow CharacterKey order, so FaceParametersList[(int)type] is that
			// heroine's list. In the master data, poses are stored under pause_list.
			foreach (string key in defineManagerScript.CharacterKey) {
				faceParametersList.Add(ReadMasterList<FaceParameters>(json.GetField("face_list").GetField(key), (p, j) => p.CreateParamFromJsonData(j)));
				poseParametersList.Add(ReadMasterList<PoseParameters>(json.GetField("pause_list").GetField(key), (p, j) => p.CreateParamFromJsonData(j)));
			}
		}

		private static List<T> ReadMasterList<T>(JSONObject list, Func<T, JSONObject, bool> create) where T : new() {
			// Entries whose create call returns false are dropped, so positions in the result can
			// differ from positions in the JSON array.
			List<T> result = new List<T>();
			for (int i = 0; i < list.Count; i++) {
				T param = new T();
				if (create(param, list[i])) {
					result.Add(param);
				}
			}
			return result;
		}

		/// <summary>
		/// 持っている衣装 (そのヒロインのもの)
		/// </summary>
		public List<stItemsParameters> GetCostumeListItemsParameters(CharacterType type) {
			// Maps CharacterType to Items_TargetCharacterId by its offset from cha_hal; for
			// example, Sakumi (2) becomes cha_hal + 2. Both enums must list the heroines in the
			// same order.
			return ItemParametersList.FindAll(item => item.CategoryId == Items_CategoryId.Costume && item.TargetCharacter == (Items_TargetCharacterId)((int)type + (int)Items_TargetCharacterId.cha_hal));
		}

		//===============================================
		//	ヒロインの衣装 (コスプレ設定)
		//===============================================

		/// <summary>
		/// ヒロインが制服・私服として着ている衣装 (着ていなければ null)
		/// </summary>
		public stItemsParameters GetItemParameterForEquipCharCostume(CharacterType type, CharacterCostumeType costumeType) {
			stCharacterParameters param = GetCharacterParameter(type);
			// An empty or unowned item ID finds no match, so the result is null.
			return GetItemParameter(costumeType == CharacterCostumeType.Uniform ? param.ItemIdForUniform : param.ItemIdForStandardCloth);
		}

		/// <summary>
		/// ヒロインに衣装を着せる (持っていない・ヒロインの衣装でなければ false)
		/// </summary>
		public bool EquipCostumeForCharacter(CharacterType type, CharacterCostumeType costumeType, string itemId) {
			// Accepts only costume items owned for this heroine. On success, only the local field
			// changes.
			if (!GetCostumeListItemsParameters(type).Exists(item => item.ItemId == itemId)) {
				return false;
			}
			if (costumeType == CharacterCostumeType.Uniform) {
				GetCharacterParameter(type).ItemIdForUniform = itemId;
			}
			else {
				GetCharacterParameter(type).ItemIdForStandardCloth = itemId;
			}
			return true;
		}

		//===============================================
		//	タッチモード
		//===============================================

		//遭遇率で選んだヒロインのキー ("no_body" は選んでいない。タッチモードの開始で character_key として送る)
		public string SelectEncountLateCharacterKey = "no_body";

		//===============================================
		//	アイテム画面
		//===============================================

		//持っているアイテム (item_list。ItemParametersList と同じもの)
		public List<stItemsParameters> ItemsParameters {
			get { return ItemParametersList; }
		}

		//持っているルーペ (ログインボーナスの画面で使う。持っていなければ null)
		public stItemsParameters LoupeItems {
			// Returns the first Loupe item found.
			get { return ItemParametersList.Find(item => item.CategoryId == Items_CategoryId.Loupe); }
		}

		//===============================================
		//	キャンペーンのタッチモード
		//===============================================

		//スロットのアイテム (タッチごとにサーバーが決めたもの。1回目のタッチから順に)
		public List<stSlotParameters> SlotParametersList = new List<stSlotParameters>();

		/// <summary>
		/// slot_list [{slot_item_key, slot_item_type, texture}]
		/// </summary>
		public bool CreateSlotParametersList(JSONObject json) {
			SlotParametersList.Clear();
			// A null json gives an empty list and returns false. slot_item_type is read as a
			// number and cast to SlotItemType. Each entry needs all three fields.
			for (int i = 0; json != null && i < json.Count; i++) {
				SlotParametersList.Add(new stSlotParameters {
					Id = json[i].GetField("slot_item_key").str,
					slotItemType = (SlotItemType)(int)json[i].GetField("slot_item_type").n,
					TextureResourcePath = json[i].GetField("texture").str,
				});
			}
			return SlotParametersList.Count > 0;
		}
	}
}
