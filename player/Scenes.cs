// ホスト (player): シーン名からルートスクリプトを探す
using System;
using System.Collections.Generic;
using System.Linq;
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
		("Scene_Profile", "CharaCamera", typeof(Live2DCamera)),
		("Scene_Profile", "BackGround", typeof(BackgroundTextureManager)),
		("Scene_Profile", "LayerManager", typeof(Utage.AdvLayerManager)),
		("Scene_Profile", "campaignPanelPrefab/ScrollView", typeof(UIScrollView)),
		("Scene_Profile", "campaignPanelPrefab/ScrollView/Grid", typeof(UIGrid)),
	};

	// シーンデータで決まっている値 (配列の長さ、色): シーン, スクリプト, フィールド, 値 (プレースホルダーの値から)
	static readonly (string scene, Type type, string field, Func<object, object> value)[] fieldValues = {
		("Scene_Ranking", typeof(UserRanking), "tabFrontSprites", v => ((Array)v).Cast<object>().Take(5).Cast<UISprite>().ToArray()),
		("Scene_Ranking", typeof(UserRanking), "tabBgButtons", v => ((Array)v).Cast<object>().Take(5).Cast<UIButton>().ToArray()),
		("Scene_Profile", typeof(Scene_ProfileScript), "charaColor", v => new[] { Color.red, Color.blue, Color.green, Color.gray, Color.black }),
		("Scene_Profile", typeof(UIInput), "label", v => GameObject.Find("Scene_Profile/serifLabel").GetComponent<UILabel>()),
		("Scene_Profile", typeof(Utage.AdvLayerManager), "Layers", v => { ((Dictionary<string, Utage.AdvLayer>)v)["中央"] = new Utage.AdvLayer(); return v; }),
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
		foreach (var entry in fieldValues) {
			if (entry.scene == scene) {
				Component c = GameObject.Find(scene).GetComponentsInChildren<Component>().First(entry.type.IsInstanceOfType);
				var f = entry.type.GetField(entry.field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
				f.SetValue(c, entry.value(f.GetValue(c)));
			}
		}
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
