// Stand-in for the game's PHP server: the calls of the memories (the CG, scenario and sound galleries):
// what the player has unlocked, shown as new until the gallery is left; and the touch-mode memory: the reactions
// collected in touch mode (TouchModeApi.cs), touched again.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		private void AddMemoryHandlers()
		{
			handlers["history/start_cg_history.php"] = req => StartHistory(req, "cg", "cg_datalist", "cg_key");
			handlers["history/end_cg_history.php"] = req => EndHistory(req, "cg");
			handlers["history/start_scenario_history.php"] = req => StartHistory(req, "scenario", "scenario_datalist", "scenario_key");
			handlers["history/end_scenario_history.php"] = req => EndHistory(req, "scenario");
			handlers["history/start_bgm_history.php"] = req => StartHistory(req, "bgm", "bgm_datalist", "bgm_key");
			handlers["history/end_bgm_history.php"] = req => EndHistory(req, "bgm");
			handlers["history/start_touch_history.php"] = StartTouchHistory;
		}

		//===============================================
		//	Memories
		//===============================================

		// start_cg_history: cg_datalist [{cg_key, new_flag}]; start_scenario_history: scenario_datalist [{scenario_key, new_flag}]
		// (the unlocked ones, with the scenarios ended since (adv/end_scenario.php), and for the scenarios also each heroine's
		// chapters seen: w_hal001 ... up to her scenario_level);
		// start_bgm_history: bgm_datalist [{bgm_key, new_flag}]. new_flag "1" until the gallery is left, else "0".
		// get_playdata -> play_data (Server.PlayData)
		private JsonObject StartHistory(Request req, string kind, string listName, string keyName)
		{
			Player p = FindPlayer(req["player_id"]);
			if (p == null) {
				return Error("EN_018");
			}
			List<string> keys;
			keys = p.Memories.TryGetValue(kind, out keys) ? keys.ToList() : new List<string>();
			if (kind == "scenario") {
				foreach (var h in p.Heroines) {
					for (int level = 1; level <= h.Value.ScenarioLevel; level++) {
						keys.Add(string.Format("w_{0}{1:D3}", h.Key.Substring(4), level));
					}
				}
			}
			JsonObject answer = Ok();
			answer[listName] = new JsonArray(keys.Distinct().Select(k => (JsonNode)new JsonObject {
				[keyName] = k, ["new_flag"] = p.NewMemories.Contains(k) ? "1" : "0",
			}).ToArray());
			if (req.Flag("get_playdata")) {
				answer["play_data"] = PlayData(p);
			}
			return answer;
		}

		// the gallery is left: its kind's memories are no longer new
		private JsonObject EndHistory(Request req, string kind)
		{
			Player p = FindPlayer(req["player_id"]);
			if (p == null) {
				return Error("EN_018");
			}
			List<string> keys;
			if (p.Memories.TryGetValue(kind, out keys)) {
				p.NewMemories.RemoveAll(keys.Contains);
			}
			return Ok();
		}

		//===============================================
		//	Touch-mode memory
		//===============================================

		// get_playdata -> play_data (Server.PlayData: memory_touch_flag, touch_percent); get_itemlist -> item_list;
		// touch_datalist [{character_key, touch_key (hal_t01 .. hal_t05), reaction_list [{type (number: 3 head .. 7 arm, 8 talk),
		//   reaction_key (hal_t01_0301)}]}]: the reactions collected in touch mode, one entry per heroine and rank with any
		private JsonObject StartTouchHistory(Request req)
		{
			Player p = FindPlayer(req["player_id"]);
			if (p == null) {
				return Error("EN_018");
			}
			var list = new JsonArray();
			foreach (string heroine in HeroineKeys) {
				for (int rank = 0; rank < 5; rank++) {
					var reactions = new JsonArray();
					foreach (var (type, key) in TouchReactionKeys(heroine, rank).Where(r => p.TouchReactions.Contains(r.key))) {
						reactions.Add(new JsonObject { ["type"] = type, ["reaction_key"] = key });
					}
					if (reactions.Count > 0) {
						list.Add(new JsonObject {
							["character_key"] = heroine, ["touch_key"] = heroine.Substring(4) + "_t" + (rank + 1).ToString("D2"), ["reaction_list"] = reactions,
						});
					}
				}
			}
			JsonObject answer = AddRequested(Ok(), req, p);
			answer["touch_datalist"] = list;
			if (req.Flag("get_playdata")) {
				answer["play_data"] = PlayData(p);
			}
			return answer;
		}

		// every reaction of her rank: the parts' (types 3..7) and each place's talks (type 8)
		private IEnumerable<(int type, string key)> TouchReactionKeys(string heroine, int rank)
		{
			for (int type = 3; type <= 7; type++) {
				for (int i = 0; i < TouchSettings.PartUpPoints.Count; i++) {
					yield return (type, ReactionKey(heroine, rank, type, i, 0));
				}
			}
			for (int at = 0; at < TouchDetailPlaces; at++) {
				for (int i = 0; i < TouchSettings.TalkUpPoints.Count; i++) {
					yield return (8, ReactionKey(heroine, rank, 8, i, at));
				}
			}
		}

		// the touch-mode memory is open once a reaction of hers is collected; touch_percent as the touch detail's
		private bool MemoryTouchOpen(Player p, string heroine)
		{
			return p.TouchReactions.Any(k => k.StartsWith(heroine.Substring(4) + "_"));
		}

		private int TouchPercent(Player p, string heroine)
		{
			var all = Enumerable.Range(0, 5).SelectMany(rank => TouchReactionKeys(heroine, rank)).ToList();
			return all.Count(r => p.TouchReactions.Contains(r.key)) * 100 / all.Count;
		}
	}
}
