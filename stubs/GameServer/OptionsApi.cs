// Stand-in for the game's PHP server: the calls of the option screen (Scene_Option): the settings and the
// heroines' state it opens with, the scenario settings it keeps, and the voice data it downloads (files, not JSON).
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		private void AddOptionsHandlers()
		{
			handlers["config/start_config.php"] = StartConfig;
			handlers["config/set_scenario_config.php"] = SetScenarioConfig;
		}

		// the fields of the player's config (config_list) that config/set_scenario_config.php sends
		private static readonly string[] ConfigKeys = {
			"text_speed", "animetion", "sound", "bgm_volume", "voice_volume", "se_volume", "woman_voice", "man_voice", "quality", "voice_state",
		};

		//===============================================
		//	Settings
		//===============================================

		// -> the config fields at the top (text_speed ... voice_state, as config_list), the parts asked for
		// (get_player: change_name_date, get_itemlist), play_data (Server.PlayData) when get_playdata is "1"
		private JsonObject StartConfig(Request req)
		{
			Player p = FindPlayer(req["player_id"]);
			if (p == null) {
				return Error("EN_018");
			}
			JsonObject answer = AddRequested(Ok(), req, p);
			foreach (var kv in p.Config) {
				answer[kv.Key] = kv.Value;
			}
			if (req.Flag("get_playdata")) {
				answer["play_data"] = PlayData(p);
			}
			return answer;
		}

		// text_speed, bgm_volume, voice_volume, se_volume (1..10), animetion, sound, woman_voice, man_voice, quality,
		// voice_state ("0"/"1") -> kept as the player's config (config_list); nothing more
		// a field missing or out of its range -> EN_003 (nothing kept)
		private JsonObject SetScenarioConfig(Request req)
		{
			Player p = FindPlayer(req["player_id"]);
			if (p == null) {
				return Error("EN_018");
			}
			foreach (string key in ConfigKeys) {
				int value;
				bool rate = key == "text_speed" || key.EndsWith("_volume");
				if (!int.TryParse(req[key], out value) || value < (rate ? 1 : 0) || value > (rate ? 10 : 1)) {
					return Error("EN_003");
				}
			}
			foreach (string key in ConfigKeys) {
				p.Config[key] = req[key];
			}
			return Ok();
		}

		//===============================================
		//	Voice data (GET, not JSON)
		//===============================================

		// GET dl/voice/{normal|high}/list -> the voice files of that quality, one name a line;
		// GET dl/voice/{normal|high}/{name} -> the file (Data/voice.json: quality -> name -> contents); other paths: null
		public string DownloadFile(string path)
		{
			string[] parts = path.Split('/');
			if (parts.Length != 4 || parts[1] != "voice") {
				return null;
			}
			Dictionary<string, string> files;
			if (!ReadFile<Dictionary<string, Dictionary<string, string>>>("voice.json").TryGetValue(parts[2], out files)) {
				return null;
			}
			string text;
			return parts[3] == "list" ? string.Join("\n", files.Keys) : files.TryGetValue(parts[3], out text) ? text : null;
		}
	}
}
