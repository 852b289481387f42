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
	};

	// ゲームのスクリプト (Assembly-CSharp)
	static readonly System.Reflection.Assembly scripts = typeof(GameManager.SceneManagerScript).Assembly;

	public static void Register() {
		EngineHost.SceneScript = Find;
		EngineHost.SceneLoaded -= AddChildScripts;
		EngineHost.SceneLoaded += AddChildScripts;
	}

	static void AddChildScripts(string scene) {
		foreach (var entry in childScripts) {
			if (entry.scene == scene) {
				Transform root = GameObject.Find(scene).transform;
				(entry.path.Length == 0 ? root : root.Find(entry.path)).gameObject.AddComponent(entry.type);
			}
		}
		if (scene == "Scene_Shop") AddShopWindowPrefabData();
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
