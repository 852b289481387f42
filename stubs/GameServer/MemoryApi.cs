// Stand-in for the game's PHP server: the calls of the memories (the CG, scenario and sound galleries):
// what the player has unlocked, shown as new until the gallery is left.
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
		}

		//===============================================
		//	Memories
		//===============================================

		// start_cg_history: cg_datalist [{cg_key, new_flag}]; start_scenario_history: scenario_datalist [{scenario_key, new_flag}]
		// (the unlocked ones, and for the scenarios also each heroine's chapters seen: w_hal001 ... up to her scenario_level);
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
			answer[listName] = new JsonArray(keys.Select(k => (JsonNode)new JsonObject {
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
	}
}
