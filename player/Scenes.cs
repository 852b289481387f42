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
	}

	// シーン X のスクリプトは XScript か X (無ければ、またはまだビルドしていない abstract の宣言なら空のシーン)
	public static Type Find(string scene) {
		string other;
		Type type = otherNames.TryGetValue(scene, out other) ? scripts.GetType(other) : scripts.GetType(scene + "Script") ?? scripts.GetType(scene);
		return type != null && !type.IsAbstract && typeof(MonoBehaviour).IsAssignableFrom(type) ? type : null;
	}
}
