// Utage の代役 (stand-in): ギャラリーの一覧。Utage はシナリオの設定シートにある CG・シーン回想・サウンドを一覧にするが、
// シートは同梱されないので、その一覧を StreamingAssets/Utage/gallery.json (ゲームのデータ) から読む。
// 開いているかどうかはゲームがギャラリーに登録したラベルで決まり、一覧に無い登録ラベルは後ろに足す
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;

namespace Utage
{
	internal static class AdvGalleryCatalog
	{
		// 種類 (cg, scene, sound) ごとの項目: cg {thumbnail, files []}, scene {label, title}, sound {key, title}
		internal static List<JsonObject> Items(string kind) {
			string path = Path.Combine(Application.streamingAssetsPath, "Utage", "gallery.json");
			if (!File.Exists(path)) return new List<JsonObject>();
			JsonArray list = JsonNode.Parse(File.ReadAllText(path))[kind] as JsonArray;
			return list == null ? new List<JsonObject>() : list.OfType<JsonObject>().ToList();
		}

		// 一覧の項目のあとに、一覧に無い登録ラベル
		internal static List<T> WithRegistered<T>(List<T> items, IEnumerable<string> catalogLabels, List<string> registered, System.Func<string, T> make) {
			var known = new HashSet<string>(catalogLabels);
			items.AddRange(registered.Where(l => !known.Contains(l)).Select(make));
			return items;
		}
	}
}
