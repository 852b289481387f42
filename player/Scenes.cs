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
		("Scene_TouchMode", "CharaCamera", typeof(Live2DCamera)),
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
		if (scene == "Scene_Shop") AddShopWindowPrefabData();
		if (scene == "Scene_TouchMode") AddTouchModeSceneData(GameObject.Find(scene));
	}

	// タッチモード: 画面の向きを見るマネージャーの oMainManager はシーンのオブジェクト、Utage のエンジンのオブジェクトの名前は AdvEngine、
	// Utage の LayerManager に立ち絵のレイヤー 中央
	static void AddTouchModeSceneData(GameObject root) {
		root.transform.Find("LayerManager").gameObject.AddComponent<Utage.AdvLayerManager>().Layers["中央"] = new Utage.AdvLayer();
		typeof(Scene_TouchScreenManager).GetField("oMainManager", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
			.SetValue(root.GetComponent<Scene_TouchScreenManager>(), root);
		GameManager.TextAdvManagerScript.instance.AdvEngine.gameObject.name = "AdvEngine";
	}

	// ショップのウィンドウのプレハブのデータ: 商品は1列に並び、uigrid の UICenterOnChild で中央の商品から送る
	static void AddShopWindowPrefabData() {
		Transform prefab = GameManager.ShopManagerScript.instance.transform.Find("ShopWindowPrefab");
		UIGrid grid = prefab.Find("uigrid").GetComponent<UIGrid>();
		grid.maxPerLine = 1;
		UIScrollView scrollView = prefab.Find("scrollView").GetComponent<UIScrollView>();
		UnityEngine.Object.DestroyImmediate(scrollView.centerOnChild.gameObject);
		scrollView.centerOnChild = grid.gameObject.AddComponent<UICenterOnChild>();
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

	// シーン X のスクリプトは XScript か X (無ければ、またはまだビルドしていない abstract の宣言なら空のシーン)
	public static Type Find(string scene) {
		string other;
		Type type = otherNames.TryGetValue(scene, out other) ? scripts.GetType(other) : scripts.GetType(scene + "Script") ?? scripts.GetType(scene);
		return type != null && !type.IsAbstract && typeof(MonoBehaviour).IsAssignableFrom(type) ? type : null;
	}
}
