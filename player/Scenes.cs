// ホスト (player): シーン名からルートスクリプトを探す
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// This class supplies EngineHost with the lookup from scene name to root script and the rule for
/// which placeholder objects start active. Its SceneLoaded handlers then fill in the scene data the
/// loaded scene lacks.
/// </summary>
public static class Scenes
{
	// ルートスクリプトの名前がシーン名と違うもの
	static readonly Dictionary<string, string> otherNames = new Dictionary<string, string> {
		{ "Scene_EventLocMove", "Event_LocMoveScript" },
		{ "Scene_Option", "Scene_PlaySettingScript" },
		{ "Scene_TradeShop", "Scene_TradeCostumePlayScript" },
		{ "Scene_EventTouchMode", "Event_TouchMode" },
	};

	// シーンデータで子のオブジェクト (パスが空ならシーンのオブジェクト) に付いているスクリプト: シーン, 子のパス, 型
	static readonly (string scene, string path, Type type)[] childScripts = {
		("Scene_Title", "inputInvitationIDWindow", typeof(Scene_TitleInvitationIDScript)),
		("Scene_MyRoom", "", typeof(Scene_MyRoomInfomationScript)),
		("Scene_MyRoom", "", typeof(Scene_MyRoomMyDataScript)),
		("Scene_MyRoom", "", typeof(Scene_MyRoomLoginBonusScript)),
		("Scene_MyRoom", "", typeof(Scene_MyRoomTutorialScript)),
		("Scene_MyRoom", "", typeof(Scene_MyRoomPresentBoxScript)),
		("Scene_MyRoom", "", typeof(Scene_MyRoomCoinBuyHistoryScript)),
		("Scene_MyRoom", "", typeof(Scene_MyRoomInputSerialScript)),
		("Scene_MyRoom", "", typeof(Scene_MyRoomInquiryScript)),
		("Scene_MyRoom", "", typeof(Scene_MyRoomInviteFriendScript)),
		("Scene_ContinuousLogin", "", typeof(PlayLoginCompAnimeScript)),
		("Scene_TouchMode", "CharaCamera", typeof(Live2DCamera)),
		("Scene_GeneralForum", "", typeof(Scene_GeneralForumUseAllAgreementBbsScript)),
		("Scene_GeneralForum", "", typeof(Scene_GeralForumAllBbsThreadScript)),
		("Scene_GeneralForum", "", typeof(Scene_GeralForumAllBbsThreadDetailScript)),
		("Scene_GeneralForum", "", typeof(Scene_GeneralForumSubmissionScript)),
		("Scene_GeneralForum", "", typeof(Scene_GeneralForumSubmissionReplyScript)),
		("Scene_GeneralForum", "", typeof(Scene_GeneralForumStampScript)),
		("Scene_GeneralForum", "", typeof(Scene_GeneralForumReportScript)),
		("Scene_GeneralForum", "", typeof(Scene_GeneralForumDeleteScript)),
		("Scene_Profile", "CharaCamera", typeof(Live2DCamera)),
		("Scene_Profile", "BackGround", typeof(BackgroundTextureManager)),
		("Scene_Profile", "LayerManager", typeof(Utage.AdvLayerManager)),
		("Scene_Profile", "campaignPanelPrefab/ScrollView", typeof(UIScrollView)),
		("Scene_Profile", "campaignPanelPrefab/ScrollView/Grid", typeof(UIGrid)),
		("Scene_MemoryTouchMode", "CharaCamera", typeof(Live2DCamera)),
		("Scene_MemoryTouchMode", "LayerManager", typeof(Utage.AdvLayerManager)),
		("Scene_EventTouchMode", "CharaCamera", typeof(Live2DCamera)),
		("Scene_EventTop", "", typeof(Scene_EventTouchModeCostumePlayRankingScript)),
		("Scene_Debug", "MinigameDebug", typeof(MinigameDebug)),
	};

	// シーンデータで決まっている値 (配列の長さ、色、文字列): シーン, スクリプト, フィールド, 値 (プレースホルダーの値から)
	static readonly (string scene, Type type, string field, Func<object, object> value)[] fieldValues = {
		("Scene_MyRoom", typeof(Scene_MyRoomInquiryScript), "mailAdress", v => "support@example.com"),
		("Scene_MyRoom", typeof(Scene_MyRoomInviteFriendScript), "gameUrl", v => "https://example.com/hatsuuta/"),
		("Scene_LocationMove", typeof(Scene_LocationMoveScript), "STR_SELECT_LOCATION_MASSAGE", v => "に移動しますか？"),
		("Scene_EventLocMove", typeof(Event_LocMoveScript), "STR_SELECT_LOCATION_MASSAGE", v => "に移動しますか？"),
		("Scene_Ranking", typeof(UserRanking), "tabFrontSprites", v => ((Array)v).Cast<object>().Take(5).Cast<UISprite>().ToArray()),
		("Scene_Ranking", typeof(UserRanking), "tabBgButtons", v => ((Array)v).Cast<object>().Take(5).Cast<UIButton>().ToArray()),
		("Scene_Profile", typeof(Scene_ProfileScript), "charaColor", v => new[] { Color.red, Color.blue, Color.green, Color.gray, Color.black }),
		("Scene_Profile", typeof(UIInput), "label", v => GameObject.Find("Scene_Profile/serifLabel").GetComponent<UILabel>()),
		("Scene_Profile", typeof(Utage.AdvLayerManager), "Layers", v => { ((Dictionary<string, Utage.AdvLayer>)v)["中央"] = new Utage.AdvLayer(); return v; }),
		("Scene_MemoryTouchMode", typeof(Utage.AdvLayerManager), "Layers", v => { ((Dictionary<string, Utage.AdvLayer>)v)["中央"] = new Utage.AdvLayer(); return v; }),
	};

	// コードが開け閉めするウィンドウは、シーンデータでは閉じている: 名前が window で始まる (obj の後でも) か終わるもの、Question・OK で始まり window を持つもの
	// (スクリプトのフィールドなら GameObject のもの。画面の部品の、枠 objUIWindow と掲示板の本体 objPanelMainWindow は開いている)。
	// ウィンドウのスクリプト (システムウィンドウ・ダウンロードの進み具合・シナリオクリア報酬) の付いたものも閉じている
	static readonly Regex windowName = new Regex(@"^(obj)?window(?![0-9_])|window$|^(Question|OK)\w*window", RegexOptions.IgnoreCase);
	/// <summary>
	/// These are exact names that match windowName but stay open.
	/// </summary>
	static readonly string[] screenParts = { "objUIWindow", "objPanelMainWindow" };
	/// <summary>
	/// Fields of these types are closed whatever their name, and this check runs before the name
	/// test.
	/// </summary>
	static readonly Type[] windowScripts = { typeof(SystemWindowScript), typeof(DownLoadProgressWindowScript), typeof(WindowGetScenarioClearRewardScript) };

	/// <summary>
	/// Only GameObject or Transform placeholders can start closed by name. "objWindowConfirm"
	/// matches because a letter follows window, and "ConfirmWindow" matches window$, so both start
	/// closed. "window_01" stays open. "objUIWindow" matches but is listed in screenParts, so it
	/// stays open. A UILabel field named "titleWindow" stays open because of its type.
	/// </summary>
	static bool PlaceholderActive(string name, Type type) {
		if (windowScripts.Contains(type)) return false;
		return !(type == typeof(GameObject) || type == typeof(Transform)) || !windowName.IsMatch(name) || screenParts.Contains(name);
	}

	// ほかにコードが開くまで閉じているもの: シーン, マネージャー (null はシーンのオブジェクト), 子のパス
	static readonly (string scene, Type manager, string[] paths)[] closedWindows = {
		("Scene_Title", null, new[] { "inputInvitationIDWindow/inputInvitationIDResultSuccess", "inputInvitationIDWindow/inputInvitationIDResultFailed" }),
		("Scene_MinigameResult", null, new[] { "newRecord" }),
		("Scene_Shop", typeof(GameManager.BillingManagerScript), new[] { "billingWindow/bg" }),	// コイン購入のウィンドウ
		("Scene_Minigame", null, new[] { "MinigameDebugManager/debugObject" }),
		("Scene_ContinuousLogin", null, new[] { "LoginCompAnime" }),
		("Scene_Option", null, new[] { "scenarioSetting/CompleteWindowDownload", "scenarioSetting/NotWindowDownloadForNotWIFI" }),
		("Scene_StaffRollDebug", typeof(GameManager.StaffRollManagerScript), new[] { "staffCredit", "bgSprite", "bgStaffRollTapArea" }),
		("Scene_LocationMove", typeof(EncountCharacterLateManagerScript), new[] { "objEncountCharacterLateManager" }),
		("Scene_EventLocMove", typeof(EncountCharacterLateManagerScript), new[] { "objEncountCharacterLateManager" }),
		("Scene_EventLocMove", null, new[] { "objMaster" }),	// 場所・アイテムのウィンドウ (Scene_LocationWindow, Scene_LocationWindowItem)
		("Scene_TouchMode", null, new[] { "objMaster" }),
		("Scene_EventTouchMode", null, new[] { "objMaster" }),
		("Scene_TouchDetail", null, new[] { "MainRate" }),
		("Scene_MemoryCG", null, new[] { "cgGallery/CgView" }),
		("Scene_CheerleadingClubSetting", null, new[] { "fukidashiDressUp" }),
	};

	// ゲームのスクリプト (Assembly-CSharp)
	static readonly System.Reflection.Assembly scripts = typeof(GameManager.SceneManagerScript).Assembly;

	/// <summary>
	/// Each handler is removed before it is added, so a second Register call does not subscribe any
	/// handler twice.
	/// </summary>
	public static void Register() {
		EngineHost.SceneScript = Find;
		EngineHost.PlaceholderActive = PlaceholderActive;
		EngineHost.SceneLoaded -= CloseWindows;
		EngineHost.SceneLoaded += CloseWindows;
		EngineHost.SceneLoaded -= AddChildScripts;
		EngineHost.SceneLoaded += AddChildScripts;
		EngineHost.SceneLoaded -= WireLoveSliders;
		EngineHost.SceneLoaded += WireLoveSliders;
		EngineHost.SceneLoaded -= CheerleadingClubSceneData;
		EngineHost.SceneLoaded += CheerleadingClubSceneData;
		EngineHost.SceneLoaded -= AddMinigameAreas;
		EngineHost.SceneLoaded += AddMinigameAreas;
		EngineHost.SceneLoaded -= OptionsSceneData;
		EngineHost.SceneLoaded += OptionsSceneData;
		EngineHost.SceneLoaded -= AddMinigameStage;
		EngineHost.SceneLoaded += AddMinigameStage;
	}

	// 閉じているウィンドウを閉じる。画面のマネージャー (プレハブ) の画面の向きは、作られるときの画面の向き
	static void CloseWindows(string scene) {
		// Only entries for the loaded scene apply.
		foreach (var entry in closedWindows) {
			if (entry.scene != scene) continue;
			// With no manager type, paths are resolved under the scene root. Otherwise they are
			// resolved under the object of the manager's public static "instance" property.
			// FlattenHierarchy lets an instance property declared on a base class be found. For
			// example, Scene_Shop hides "billingWindow/bg" under BillingManagerScript.instance.
			Transform owner = entry.manager == null ? GameObject.Find(scene).transform
				: ((Component)entry.manager.GetProperty("instance", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.FlattenHierarchy).GetValue(null)).transform;
			foreach (string path in entry.paths) owner.Find(path).gameObject.SetActive(false);
		}
		// When no ScreenManagerScript object is found in the scene, the current Screen.orientation
		// is written into the instance's orientation field.
		if (UnityEngine.Object.FindObjectOfType<GameManager.ScreenManagerScript>() == null)
			SetField(GameManager.ScreenManagerScript.instance, "screenorietntation", Screen.orientation);
	}

	//-------------------------------------------------
	// シーンデータ: 設定画面とスタッフロール
	//-------------------------------------------------
	// 設定画面: タブは3つ (シナリオ設定・ハンドルネーム・コスチューム/プレイ設定 (CostumePlaySettingScript)) で点くのは1つ、変わると ToggleCheck。最初はシナリオ設定だけが見える。
	// シナリオ設定のスイッチは押すと SwitchXxx を呼んでから切り替わり、ハンドルネームの入力は変わると InputUpdate。
	// スタッフロール: staffRoll はスタッフロールのマネージャー、絵のプレハブはフェードインとフェードアウトの TweenColor を持つ
	static void OptionsSceneData(string scene) {
		// Of the placeholder tabs only index 1 and of the setting panels only index 2 are kept.
		// They are renamed, and the others are destroyed.
		if (scene == "Scene_Option") {
			var root = GameObject.Find(scene).GetComponent<Scene_PlaySettingScript>();
			var scenario = (ScenarioSetting)Field(root, "scenarioSetting");
			var handleName = (HandleNameSettingScript)Field(root, "handleNameSetting");
			var tabs = (UIToggle[])Field(root, "toggles");
			var settings = (GameObject[])Field(root, "SettingObj");
			tabs[1].name = "toggleHandleNameSetting";
			settings[2].name = "costumePlaySetting";
			foreach (Component extra in tabs.Where((tab, i) => i != 1)) UnityEngine.Object.Destroy(extra.gameObject);
			foreach (GameObject extra in settings.Where((setting, i) => i != 2)) UnityEngine.Object.Destroy(extra);
			// The new tab order is scenario, handle name, costume/play, and SettingObj is rebuilt
			// in the same order, so tab i shows panel i.
			tabs = new[] { (UIToggle)Field(root, "toggleScenarioSetting"), tabs[1], (UIToggle)Field(root, "toggleCostumePlaySetting") };
			foreach (UIToggle tab in tabs) {
				// A shared group 1 keeps only one tab on at a time.
				tab.group = 1;
				tab.onChange.Add(new EventDelegate(root, "ToggleCheck"));
			}
			SetField(root, "toggles", tabs);
			SetField(root, "SettingObj", new[] { scenario.gameObject, handleName.gameObject, settings[2] });
			// Hiding the handle-name and costume panels leaves only the scenario panel visible at
			// first.
			handleName.gameObject.SetActive(false);
			settings[2].SetActive(false);
			settings[2].AddComponent<CostumePlaySettingScript>();
			foreach (string kind in new[] { "sound", "animation", "voiceSave", "highResolution", "femaleVoice", "maleVoice" })
				((ToggleSpriteButton)Field(scenario, kind + "ToggleButton")).onClick.Add(new EventDelegate(scenario, "Switch" + char.ToUpper(kind[0]) + kind.Substring(1)));
			handleName.inputLabel.onChange.Add(new EventDelegate(handleName, "InputUpdate"));
		}
		if (scene == "Scene_StaffRollDebug") {
			GameManager.StaffRollManagerScript manager = GameManager.StaffRollManagerScript.instance;
			var debug = GameObject.Find(scene).GetComponent<Scene_StaffRollDebugScript>();
			// The placeholder staff-roll object is destroyed and replaced with the manager's own
			// object.
			UnityEngine.Object.Destroy(debug.staffRoll);
			debug.staffRoll = manager.gameObject;
			var texture = (GameObject)Field(manager, "prefabTextureStaffRoll");
			// The tweens are added only when the prefab has no TweenColor yet, so loading the
			// scene again does not stack more. They are added disabled, fade-in first and then
			// fade-out, each calling its StaffRollScript method when finished.
			if (texture.GetComponents<TweenColor>().Length == 0)
				foreach (string end in new[] { "OnEndFadeIn", "OnEndFadeOut" })
				{
					var fade = texture.AddComponent<TweenColor>();
					fade.enabled = false;
					fade.onFinished.Add(new EventDelegate(texture.GetComponent<StaffRollScript>(), end));
				}
		}
	}

	//-------------------------------------------------
	// シーンデータ: 応援部
	//-------------------------------------------------
	static readonly System.Reflection.BindingFlags fieldFlags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;
	/// <summary>
	/// Field and SetField look up an instance field, public or not, on the runtime type. Private
	/// fields declared on a base class are not found this way. A missing name makes GetField return
	/// null, and the following call then throws.
	/// </summary>
	static object Field(object target, string name) { return target.GetType().GetField(name, fieldFlags).GetValue(target); }
	static void SetField(object target, string name, object value) { target.GetType().GetField(name, fieldFlags).SetValue(target, value); }

	static void CheerleadingClubSceneData(string scene) {
		if (scene == "Scene_CheerleadingClubTop") AddClubTurntable(GameObject.Find(scene).GetComponent<Scene_CheerleadingClubTopScript>());
		if (scene == "Scene_CheerleadingClubSetting") AddClubSettingData(GameObject.Find(scene).GetComponent<Scene_CheerleadingClubSettingScript>());
	}

	// 応援部TOP: 5人のヒロイン (名前・部の情報・箱) が cheerleadingClubTop の中で円く並び (中心はメニューより上)、
	// 正面に ShowTriggerBoxScript の箱がある。回る・並び・絵のリストは同じ5人
	static void AddClubTurntable(Scene_CheerleadingClubTopScript top) {
		string[] names = { "Haruka", "Miyu", "Sakumi", "Hibiki", "Kyoko" };
		var heroines = (List<GameObject>)Field(top, "arraySelectCharacter");
		// Only the first five list entries are kept. The rest are destroyed and removed, so the
		// list must hold at least five.
		foreach (GameObject extra in heroines.GetRange(names.Length, heroines.Count - names.Length)) UnityEngine.Object.Destroy(extra);
		heroines.RemoveRange(names.Length, heroines.Count - names.Length);
		foreach (string list in new[] { "arraySelectCharacterOrder", "heroinObjects" })
			foreach (GameObject placeholder in (List<GameObject>)Field(top, list)) UnityEngine.Object.Destroy(placeholder);
		// After this, all three fields refer to one list object, so a change made through one
		// field shows through the others.
		SetField(top, "arraySelectCharacterOrder", heroines);
		SetField(top, "heroinObjects", heroines);
		Transform turntable = ((GameObject)Field(top, "cheerleadingClubTop")).transform;
		Vector3 center = new Vector3(0f, 3f, 0f);
		SetField(top, "turnCenterBasePos", center);
		for (int i = 0; i < names.Length; i++) {
			heroines[i].name = names[i];
			heroines[i].transform.parent = turntable;
			// The CharacterName value is cast from the list index 0 to 4, matching the order of
			// the names above.
			heroines[i].GetComponent<CheerleadingClubInfoScript>().CharaName = (CheerleadingClubInfoScript.CharacterName)i;
			heroines[i].AddComponent<BoxCollider>().size = new Vector3(0.3f, 0.3f, 1f);
		}
		var front = new GameObject("showTriggerBox");
		front.transform.parent = turntable;
		// The box is placed in world space after parenting, at (0, 3, 0) + (0, -0.5, 0) = (0, 2.5,
		// 0), just below the turn centre.
		front.transform.position = center + new Vector3(0f, -0.5f, 0f);
		BoxCollider box = front.AddComponent<BoxCollider>();
		box.size = new Vector3(0.3f, 0.3f, 1f);
		box.isTrigger = true;
		front.AddComponent<ShowTriggerBoxScript>();
	}

	// 応援部設定: ヒロインのキーと絵、着せ替えボタンの表 (ヒロイン5人 x 衣装9種: 制服 itm_d016〜, 私服 itm_d021〜 (ゲームの決まり)、
	// 3種目からは itm_d026 から5つずつ。種類は 01 私服 .. 09 ウェディングドレス)、
	// 並べ替えのポップアップ (入手順 / ID順)、コスプレ設定のタブ (costumePlaySetting)
	static void AddClubSettingData(Scene_CheerleadingClubSettingScript setting) {
		setting.arrayCharacterKey = new List<string>(GameManager.defineManagerScript.CharacterKey);
		SetField(setting, "arrayHeroineTopImage", new List<string> { "ui_club_a_01", "ui_club_a_02", "ui_club_a_03", "ui_club_a_04", "ui_club_a_05" });
		SetField(setting, "arrayHeroineProfile", new List<string> { "ui_club_b_01", "ui_club_b_02", "ui_club_b_03", "ui_club_b_04", "ui_club_b_05" });
		var keys = new List<string>();
		var kinds = new List<CostumeInfoScript.CostumeButtonKind>();
		var sprites = new List<string>();
		for (int heroine = 1; heroine <= 5; heroine++)
			for (int kind = 0; kind < 9; kind++) {
				// Kind 0 starts at 21 and kind 1 at 16, and kind k ≥ 2 starts at 16 + 5k. Heroine
				// h adds h − 1. For example, heroine 1 kind 2 gives itm_d026, heroine 5 kind 0
				// gives itm_d025, and heroine 3 kind 8 gives itm_d058.
				keys.Add("itm_d" + ((kind == 0 ? 21 : kind == 1 ? 16 : 16 + 5 * kind) + heroine - 1).ToString("000"));
				kinds.Add((CostumeInfoScript.CostumeButtonKind)kind);
				// The sprite name is the heroine number followed by the two-digit kind + 1, so
				// heroine 2 kind 0 gives ui_cos_201. All three lists hold 45 entries at index
				// (heroine − 1) × 9 + kind.
				sprites.Add("ui_cos_" + heroine + (kind + 1).ToString("00"));
			}
		SetField(setting, "arrayButtonCostumeName", keys);
		SetField(setting, "arrayCostumeButtonKind", kinds);
		SetField(setting, "arrayButtonCostumeAtrasId", sprites);
		var sort = new GameObject("popupListSortCostume").AddComponent<UIPopupList>();
		sort.transform.parent = setting.transform;
		sort.items = new List<string> { "入手順", "ID順" };
		sort.onChange.Add(new EventDelegate(setting, "OnChangeSortButtonCostume"));
		// The setting object must already have a costumePlaySetting child.
		setting.transform.Find("costumePlaySetting").gameObject.AddComponent<CostumePlaySettingScript>();
	}

	// シーンデータ: ミニゲームのエリア選択はエリアの数だけ、ステージへ行くボタン (StageN) と景品一覧のボタン (RewardN) が並び、
	// 押すとボタン自身を渡す (CheerleadingClubInfoScript にエリア)。景品一覧の窓は UICenterOnChild をグリッドに持つ
	static void AddMinigameAreas(string scene) {
		if (scene != "Scene_MinigameStageSelect") return;
		GameObject root = GameObject.Find(scene);
		// For each StageKind value, two buttons are made and numbered from value + 1, so value 0
		// gives Stage1 and Reward1. Each button carries its own area, and its UIButtonMessage
		// calls the root script's method.
		foreach (CheerleadingClubInfoScript.StageKind kind in Enum.GetValues(typeof(CheerleadingClubInfoScript.StageKind))) {
			foreach (var (name, method) in new[] { ("Stage", "OnClickStageGo"), ("Reward", "OpenWindow") }) {
				var button = new GameObject(name + ((int)kind + 1));
				button.transform.parent = root.transform;
				button.AddComponent<CheerleadingClubInfoScript>().StageKindName = kind;
				var message = button.AddComponent<UIButtonMessage>();
				message.target = root;
				message.functionName = method;
			}
		}
		var flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
		var window = ((GameObject)typeof(Scene_MinigameStageSelectScript).GetField("getLotteryItemWindow", flags).GetValue(root.GetComponent<Scene_MinigameStageSelectScript>()))
			.GetComponent<GetLotteryItemListWindow>();
		var grid = (UIGrid)typeof(GetLotteryItemListWindow).GetField("uiGrid", flags).GetValue(window);
		// One UICenterOnChild on the grid is stored in both the window and its
		// ScrollNumViewScript, so both use the same component.
		var center = grid.gameObject.AddComponent<UICenterOnChild>();
		typeof(GetLotteryItemListWindow).GetField("centerOnChild", flags).SetValue(window, center);
		var numView = (ScrollNumViewScript)typeof(GetLotteryItemListWindow).GetField("scrollNumView", flags).GetValue(window);
		typeof(ScrollNumViewScript).GetField("centerOnChild", flags).SetValue(numView, center);
	}

	// シーンデータ: ミニゲームのステージ。走りを動かすマネージャーはシーンに置かれ (シーンと一緒に消える)、
	// UIRoot の大きさ (高さ 640 が 2) の中で、動くカメラ (cameraObject) がキャラクター置き場・ステージを作る箱 (左端)・落下エリアを連れて進む。
	// ステージは3つの区画 (1138 ずつ並び、左端に StartArea、左上からオブジェクトを置く親)。
	// プレハブは名前・2D の箱 (地面は左上基準の 36 四方のウィジェット) を持ち、車は CarObject、キャラクターは重力のある体と箱の当たり判定、
	// くじ引きのスワイプは SystemCamera で読む
	static readonly Type[] minigameManagers = {
		typeof(MinigameManager.DefineMinigame), typeof(MinigameManager.MinigameParameterManager), typeof(MinigameManager.MinigameStageManager),
		typeof(MinigameManager.MinigameAccessManager), typeof(MinigameManager.MinigameWindowManager), typeof(MinigameManager.MinigameFukubikiTicketManager),
		typeof(MinigameManager.MinigameEffectManager), typeof(MinigameManager.MinigameUIManager), typeof(MinigameManager.MinigameObjectManager),
		typeof(MinigameManager.MinigameMoveManager), typeof(MinigameManager.MinigameCharacterManager), typeof(MinigameManager.MinigameDebugManager),
		typeof(MinigameManager.MiniGameManager),
	};
	/// <summary>
	/// These pairs map each prefab field of MinigameObjectManager to the object name given to that
	/// prefab.
	/// </summary>
	static readonly (string field, string name)[] minigamePrefabs = {
		("groundCPrefab", "Ground_Center"), ("groundLPrefab", "Ground_Left"), ("groundRPrefab", "Ground_Right"), ("blockPrefab", "Block"),
		("blockTopPrefab", "Block_Top"), ("blockUnderPrefab", "Block_Under"), ("cloudCPrefab", "Cloud_Center"), ("cloudLPrefab", "Cloud_Left"),
		("cloudRPrefab", "Cloud_Right"), ("cloudOnlyPrefab", "Cloud_Only"), ("cloudRainPrefab", "Cloud_Rain"), ("carPrefab", "Car"),
		("cheesePrefab", "Cheese"), ("sabaPrefab", "Saba"), ("hamburgerPrefab", "Hamburger"), ("omuricePrefab", "Omurice"), ("cakePrefab", "Cake"),
		("coinPrefab", "Coin"), ("speedUpPrefab", "SpeedUp"), ("goalPrefab", "Goal"),
	};

	static void AddMinigameStage(string scene) {
		if (scene != "Scene_Minigame") return;
		Transform root = GameObject.Find(scene).transform;
		// Scaling by 2/640 makes a 640-unit-tall layout 2 world units high.
		root.localScale = Vector3.one * (2f / 640f);
		// Each manager is added to the scene child named after its type, in the order of
		// minigameManagers.
		foreach (Type type in minigameManagers) root.Find(type.Name).gameObject.AddComponent(type);
		root.Find("SystemCamera").gameObject.AddComponent<Camera>();
		UnityEngine.Object.Destroy(root.Find("MinigameUIManager/lottery").gameObject);	// くじ引きはプレハブから作られる (シーンには無い)
		// 動くカメラ: ステージを作る箱 (画面の左端) と落下エリア (画面の下)
		Rigidbody2D camera = MinigameManager.MinigameMoveManager.instance.cameraObject;
		// The camera body is kinematic, so physics does not move it. Its trigger box is 4 × 640 at
		// x = −568, the left edge of a 1136-wide screen.
		camera.isKinematic = true;
		camera.gameObject.AddComponent<TriggerCreateStage>();
		AddBox(camera.gameObject, new Vector2(4f, 640f), new Vector2(-568f, 0f), true);
		var fall = new GameObject(MinigameManager.DefineMinigame.AREA_NAME_GAMEOVER);
		fall.transform.SetParent(camera.transform, false);
		// The fall area spans y −470 to −370, fully below the screen bottom at −320.
		AddBox(fall, new Vector2(1136f, 100f), new Vector2(0f, -420f), true);
		// キャラクター置き場とコンティニューの位置はカメラと一緒に動く
		var characters = MinigameManager.MinigameCharacterManager.instance;
		characters.parent.transform.SetParent(camera.transform, false);
		characters.continueTransform.SetParent(camera.transform, false);
		characters.continueTransform.localPosition = MinigameManager.DefineMinigame.instance.DEFAULT_CHARACTER_POS + new Vector3(0f, 150f, 0f);
		foreach (GameObject chara in characters.characterPrefab) {
			// Character prefabs are parked far below the view. Their bodies get gravity 3 but
			// start kinematic.
			chara.transform.localPosition = new Vector3(0f, -100000f, 0f);	// プレハブ (シーンの外)
			chara.AddComponent<BoxCollider2D>().isTrigger = true;
			Rigidbody2D body = chara.AddComponent<Rigidbody2D>();
			body.gravityScale = 3f;
			body.isKinematic = true;
		}
		// ステージの3つの区画
		var objects = MinigameManager.MinigameObjectManager.instance;
		// Each of the three area lists is cut to its first three entries, and the extras are
		// destroyed.
		foreach (string list in new[] { "stageObject", "objectParent", "startArea" }) {
			var array = (GameObject[])Field(objects, list);
			foreach (GameObject extra in array.Skip(3)) UnityEngine.Object.Destroy(extra);
			SetField(objects, list, array.Take(3).ToArray());
		}
		for (int i = 0; i < 3; i++) {
			// The areas sit at x 0, 1138 and 2276. Each object parent is at (−568, 320), the
			// top-left of its area, and each StartArea is a solid 4 × 640 box at the left edge.
			// Only the middle area's StartArea starts active.
			objects.stageObject[i].transform.localPosition = new Vector3(i * 1138f, 0f, 0f);
			objects.objectParent[i].transform.SetParent(objects.stageObject[i].transform, false);
			objects.objectParent[i].transform.localPosition = new Vector3(-568f, 320f, 0f);
			GameObject start = objects.startArea[i];
			start.name = MinigameManager.DefineMinigame.AREA_NAME_START;
			start.transform.SetParent(objects.stageObject[i].transform, false);
			start.transform.localPosition = new Vector3(-568f, 0f, 0f);
			AddBox(start, new Vector2(4f, 640f), Vector2.zero, false);
			start.SetActive(i == 1);
		}
		// OnInitialize runs after the areas are laid out and before the prefabs are set up below.
		objects.OnInitialize();
		foreach (var (field, name) in minigamePrefabs) {
			var prefab = (GameObject)Field(objects, field);
			prefab.name = name;
			bool goal = name == MinigameManager.DefineMinigame.AREA_NAME_GOAL;
			// An offset of (18, −18) makes the 36 box cover x 0..36 and y −36..0, the same square
			// as the top-left-pivoted 36 × 36 widget. The prefab named AREA_NAME_GOAL instead gets
			// a tall box covering y −640..640.
			AddBox(prefab, goal ? new Vector2(36f, 1280f) : new Vector2(36f, 36f), goal ? new Vector2(18f, 0f) : new Vector2(18f, -18f), false);
			UIWidget widget = prefab.GetComponent<UIWidget>();
			widget.pivot = UIWidget.Pivot.TopLeft;
			widget.SetDimensions(36, 36);
			prefab.SetActive(false);	// プレハブ (シーンの外)
		}
		objects.carPrefab.AddComponent<Rigidbody2D>().isKinematic = true;
		objects.carPrefab.AddComponent<CarObject>();
		((GameObject)Field(objects, "favoriteEffectPrefab")).AddComponent<MoveObject>();
	}

	/// <summary>
	/// This adds a BoxCollider2D with the given size, offset and trigger flag. Sizes and offsets
	/// are in the object's local units.
	/// </summary>
	static void AddBox(GameObject go, Vector2 size, Vector2 offset, bool trigger) {
		BoxCollider2D box = go.AddComponent<BoxCollider2D>();
		box.size = size;
		box.offset = offset;
		box.isTrigger = trigger;
	}

	// シーンデータ: ヒロイン情報の恋愛度スライダーはヒロインの数だけ並び、動かすと OnValueChangeLoveLevel (そのスライダー) を呼ぶ
	static void WireLoveSliders(string scene) {
		if (scene != "Scene_HeroineInformation") return;
		var root = GameObject.Find(scene).GetComponent<Scene_HeroineInformationScript>();
		var gauges = (List<GameObject>)typeof(Scene_HeroineInformationScript)
			.GetField("sliderloveGauge", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(root);
		// The sliders are cut to the number of character keys, and the extras are destroyed.
		int count = GameManager.defineManagerScript.CharacterKey.Length;
		foreach (GameObject extra in gauges.GetRange(count, gauges.Count - count)) UnityEngine.Object.Destroy(extra);
		gauges.RemoveRange(count, gauges.Count - count);
		foreach (GameObject gauge in gauges) {
			var call = new EventDelegate(root, "OnValueChangeLoveLevel");
			// Each slider's delegate gets the slider object as its first parameter, so
			// OnValueChangeLoveLevel knows which gauge moved.
			call.parameters[0].obj = gauge;
			gauge.GetComponent<UISlider>().onChange.Add(call);
		}
	}

	static void AddChildScripts(string scene) {
		foreach (var entry in childScripts) {
			if (entry.scene == scene) {
				Transform root = GameObject.Find(scene).transform;
				// An empty path means the scene object itself. The host is activated before the
				// script is added, even if it started closed.
				GameObject host = (entry.path.Length == 0 ? root : root.Find(entry.path)).gameObject;
				host.SetActive(true);	// スクリプトを持つオブジェクトは開いている (招待IDのスクリプトが開け閉めするウィンドウはその中)
				host.AddComponent(entry.type);
			}
		}
		if (scene == "Scene_ScenarioMode") AddScenarioButtons(GameObject.Find(scene).transform);
		if (scene == "Scene_Shop") AddShopWindowPrefabData();
		// fieldValues runs after the child scripts are added, so fields on those added scripts can
		// be set. The value function gets the current value and returns the new one: the ranking
		// arrays are cut to five, and a layer dictionary gets an entry and is returned as the same
		// object. A matching component must exist under the scene.
		foreach (var entry in fieldValues) {
			if (entry.scene == scene) {
				Component c = GameObject.Find(scene).GetComponentsInChildren<Component>().First(entry.type.IsInstanceOfType);
				var f = entry.type.GetField(entry.field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
				f.SetValue(c, entry.value(f.GetValue(c)));
			}
		}
		if (scene == "Scene_TouchMode" || scene == "Scene_EventTouchMode") AddTouchModeSceneData(GameObject.Find(scene));
		// This runs after fieldValues has cut tabBgButtons to five, so five tabs are wired.
		if (scene == "Scene_Ranking") AddRankingTabsAndSort(GameObject.Find(scene).GetComponent<UserRanking>());
		if (scene == "Scene_MemoryCG") GameObject.Find(scene).transform.Find("cgGallery/CgView").parent = GameObject.Find(scene).transform;	// CG ビューはギャラリーの外
		if (scene == "Scene_GeneralForum") SetField(GameManager.PageNoManagerScript.instance, "rangePagingLinkRange", 2);	// ページリンクは前後2ページまで
		if (scene == "Scene_MemoryTouchMode") GameManager.TextAdvManagerScript.instance.AdvEngine.gameObject.name = "AdvEngine";
	}

	// ランキング: ヒロインのタブ (tabBgButtons) はそれぞれのヒロインを持ち、押すとタブを OnClickSelectTabCharacter に渡す。
	// 並べ替えのドロップリスト (好感度・スコア) は変わると OnValueChangeSortRankingDropList (そのリスト)
	static void AddRankingTabsAndSort(UserRanking ranking) {
		var tabs = (UIButton[])Field(ranking, "tabBgButtons");
		for (int i = 0; i < tabs.Length; i++) {
			// Tab i gets CharacterType cast from i, and its click passes its own GameObject.
			tabs[i].gameObject.AddComponent<EventRankingCharacterInfo>().TabCharacterSelectKind = (GameManager.CharacterType)i;
			var call = new EventDelegate(ranking, "OnClickSelectTabCharacter");
			call.parameters[0].obj = tabs[i].gameObject;
			tabs[i].onClick.Add(call);
		}
		foreach (string list in new[] { "objSortDropListTouchMode", "objSortDropListMiniGame" }) {
			var popup = ((GameObject)Field(ranking, list)).AddComponent<UIPopupList>();
			var call = new EventDelegate(ranking, "OnValueChangeSortRankingDropList");
			// Each sort popup passes itself to OnValueChangeSortRankingDropList.
			call.parameters[0].obj = popup;
			popup.onChange.Add(call);
		}
	}

	// タッチモード: 画面の向きを見るマネージャーの oMainManager はシーンのオブジェクト、Utage のエンジンのオブジェクトの名前は AdvEngine、
	// Utage の LayerManager に立ち絵のレイヤー 中央
	static void AddTouchModeSceneData(GameObject root) {
		// The LayerManager child gets a new AdvLayerManager, with the 中央 layer added to its
		// Layers.
		root.transform.Find("LayerManager").gameObject.AddComponent<Utage.AdvLayerManager>().Layers["中央"] = new Utage.AdvLayer();
		typeof(Scene_TouchScreenManager).GetField("oMainManager", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
			.SetValue(root.GetComponent<Scene_TouchScreenManager>(), root);
		GameManager.TextAdvManagerScript.instance.AdvEngine.gameObject.name = "AdvEngine";
	}

	// ショップのウィンドウのプレハブのデータ: 商品は1列に並び、uigrid の UICenterOnChild で中央の商品から送る
	static void AddShopWindowPrefabData() {
		Transform prefab = GameManager.ShopManagerScript.instance.transform.Find("ShopWindowPrefab");
		UIGrid grid = prefab.Find("uigrid").GetComponent<UIGrid>();
		// With maxPerLine set to 1, the grid puts one item per line.
		grid.maxPerLine = 1;
		UIScrollView scrollView = prefab.Find("scrollView").GetComponent<UIScrollView>();
		// The object holding the old UICenterOnChild is removed at once, and a new one on the grid
		// takes its place.
		UnityEngine.Object.DestroyImmediate(scrollView.centerOnChild.gameObject);
		scrollView.centerOnChild = grid.gameObject.AddComponent<UICenterOnChild>();
	}

	// シナリオのオート・スキップボタン (Utage の UI): engine はシーンデータで空 (Engine がエンジンを探すので、エンジンを持つマネージャーを先に置く)、
	// チェックボックスはシーンの子
	static void AddScenarioButtons(Transform root) {
		// Reading the instance first puts the manager in place before the buttons are made.
		_ = GameManager.TextAdvManagerScript.instance;
		var auto = new GameObject("AutoButton").AddComponent<AutoButtonScript>();
		auto.transform.parent = root;
		auto.checkAuto = root.Find("checkAuto").GetComponent<CheckBox>();
		var skip = new GameObject("SkipButton").AddComponent<SkipButtonScript>();
		skip.transform.parent = root;
		skip.checkSkip = root.Find("checkSkip").GetComponent<CheckBox>();
	}

	// シーン X のスクリプトは XScript か X (無ければ空のシーン)
	public static Type Find(string scene) {
		string other;
		// `??` binds tighter than `?:`, so a name listed in otherNames uses only its mapped name.
		// Otherwise X + "Script" is tried and then X. For example, Scene_Option gives
		// Scene_PlaySettingScript.
		Type type = otherNames.TryGetValue(scene, out other) ? scripts.GetType(other) : scripts.GetType(scene + "Script") ?? scripts.GetType(scene);
		// Types that do not derive from MonoBehaviour are treated as not found and give null.
		return type != null && typeof(MonoBehaviour).IsAssignableFrom(type) ? type : null;
	}
}
