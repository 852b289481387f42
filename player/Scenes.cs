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

	// シーンデータで子のオブジェクトに付いているスクリプト: シーン, 子のパス, 型
	static readonly string[][] childScripts = {
		new[] { "Scene_Title", "inputInvitationIDWindow", "Scene_TitleInvitationIDScript" },
	};

	public static void Register() {
		EngineHost.SceneScript = Find;
		EngineHost.SceneLoaded -= AddChildScripts;
		EngineHost.SceneLoaded += AddChildScripts;
	}

	static void AddChildScripts(string scene) {
		var assembly = typeof(GameManager.SceneManagerScript).Assembly;
		foreach (string[] entry in childScripts) {
			if (entry[0] == scene) {
				GameObject.Find(scene).transform.Find(entry[1]).gameObject.AddComponent(assembly.GetType(entry[2]));
			}
		}
	}

	// シーン X のスクリプトは XScript か X (無ければ空のシーン)
	public static Type Find(string scene) {
		var assembly = typeof(GameManager.SceneManagerScript).Assembly;
		string other;
		if (otherNames.TryGetValue(scene, out other)) {
			return assembly.GetType(other);
		}
		Type type = assembly.GetType(scene + "Script") ?? assembly.GetType(scene);
		return type != null && typeof(MonoBehaviour).IsAssignableFrom(type) ? type : null;
	}
}
