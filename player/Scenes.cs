// ホスト (player): シーン名からルートスクリプトを探す
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Scenes
{
	// ルートスクリプトの名前がシーン名と違うもの
	static readonly Dictionary<string, string> otherNames = new Dictionary<string, string> {
		{ "Scene_EventLocMove", "Event_LocMoveScript" },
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
		("Scene_GeneralForum", "", typeof(Scene_GeneralForumUseAllAgreementBbsScript)),
		("Scene_GeneralForum", "", typeof(Scene_GeralForumAllBbsThreadScript)),
		("Scene_GeneralForum", "", typeof(Scene_GeralForumAllBbsThreadDetailScript)),
		("Scene_GeneralForum", "", typeof(Scene_GeneralForumSubmissionScript)),
		("Scene_GeneralForum", "", typeof(Scene_GeneralForumSubmissionReplyScript)),
		("Scene_GeneralForum", "", typeof(Scene_GeneralForumStampScript)),
		("Scene_GeneralForum", "", typeof(Scene_GeneralForumReportScript)),
		("Scene_GeneralForum", "", typeof(Scene_GeneralForumDeleteScript)),
	};

	// ゲームのスクリプト (Assembly-CSharp)
	static readonly System.Reflection.Assembly scripts = typeof(GameManager.SceneManagerScript).Assembly;

	public static void Register() {
		EngineHost.SceneScript = Find;
		EngineHost.SceneLoaded -= AddChildScripts;
		EngineHost.SceneLoaded += AddChildScripts;
		EngineHost.SceneLoaded -= WireLoveSliders;
		EngineHost.SceneLoaded += WireLoveSliders;
		EngineHost.SceneLoaded -= AddMinigameAreas;
		EngineHost.SceneLoaded += AddMinigameAreas;
	}

	// シーンデータ: ミニゲームのエリア選択はエリアの数だけ、ステージへ行くボタン (StageN) と景品一覧のボタン (RewardN) が並び、
	// 押すとボタン自身を渡す (CheerleadingClubInfoScript にエリア)。景品一覧の窓は UICenterOnChild をグリッドに持つ
	static void AddMinigameAreas(string scene) {
		if (scene != "Scene_MinigameStageSelect") return;
		GameObject root = GameObject.Find(scene);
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
		var center = grid.gameObject.AddComponent<UICenterOnChild>();
		typeof(GetLotteryItemListWindow).GetField("centerOnChild", flags).SetValue(window, center);
		var numView = (ScrollNumViewScript)typeof(GetLotteryItemListWindow).GetField("scrollNumView", flags).GetValue(window);
		typeof(ScrollNumViewScript).GetField("centerOnChild", flags).SetValue(numView, center);
	}

	// シーンデータ: ヒロイン情報の恋愛度スライダーはヒロインの数だけ並び、動かすと OnValueChangeLoveLevel (そのスライダー) を呼ぶ
	static void WireLoveSliders(string scene) {
		if (scene != "Scene_HeroineInformation") return;
		var root = GameObject.Find(scene).GetComponent<Scene_HeroineInformationScript>();
		var gauges = (List<GameObject>)typeof(Scene_HeroineInformationScript)
			.GetField("sliderloveGauge", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(root);
		int count = GameManager.defineManagerScript.CharacterKey.Length;
		foreach (GameObject extra in gauges.GetRange(count, gauges.Count - count)) UnityEngine.Object.Destroy(extra);
		gauges.RemoveRange(count, gauges.Count - count);
		foreach (GameObject gauge in gauges) {
			var call = new EventDelegate(root, "OnValueChangeLoveLevel");
			call.parameters[0].obj = gauge;
			gauge.GetComponent<UISlider>().onChange.Add(call);
		}
	}

	static void AddChildScripts(string scene) {
		foreach (var entry in childScripts) {
			if (entry.scene == scene) {
				Transform root = GameObject.Find(scene).transform;
				(entry.path.Length == 0 ? root : root.Find(entry.path)).gameObject.AddComponent(entry.type);
			}
		}
		if (scene == "Scene_ScenarioMode") AddScenarioButtons(GameObject.Find(scene).transform);
	}

	// シナリオのオート・スキップボタン (Utage の UI): engine はシーンデータで空 (Engine がエンジンを探すので、エンジンを持つマネージャーを先に置く)、
	// チェックボックスはシーンの子
	static void AddScenarioButtons(Transform root) {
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
		if (otherNames.TryGetValue(scene, out other)) {
			return scripts.GetType(other);
		}
		Type type = scripts.GetType(scene + "Script") ?? scripts.GetType(scene);
		return type != null && typeof(MonoBehaviour).IsAssignableFrom(type) ? type : null;
	}
}
