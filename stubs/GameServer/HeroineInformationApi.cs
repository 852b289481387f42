// Stand-in for the game's PHP server: the calls of the heroine information
// (each heroine's love level, love points and clear flag, and the love level the player sets).
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		private void AddHeroineInformationHandlers()
		{
			handlers["config/start_character_config.php"] = StartCharacterConfig;
			handlers["config/set_character_config.php"] = SetCharacterConfig;
		}

		//===============================================
		//	Heroine information
		//===============================================

		// -> the parts asked for (get_player: the handle name check, get_playerstatus),
		// play_data (Server.PlayData) when get_playdata is "1",
		// cosplay_config [{character_key, clear_flag, impression_level}, ...] (one per heroine, in CharacterKey order)
		private JsonObject StartCharacterConfig(Request req)
		{
			Player p = FindPlayer(req["player_id"]);
			if (p == null) {
				return Error("EN_018");
			}
			JsonObject answer = AddRequested(Ok(), req, p);
			var config = new JsonArray();
			foreach (string key in HeroineKeys) {
				HeroineState h = Heroine(p, key);
				config.Add(new JsonObject {
					["character_key"] = key, ["clear_flag"] = h.ClearFlag.ToString(), ["impression_level"] = h.ImpressionLevel.ToString(),
				});
			}
			if (req.Flag("get_playdata")) {
				answer["play_data"] = PlayData(p);
			}
			answer["cosplay_config"] = config;
			return answer;
		}

		// hal_level, miy_level, sak_level, hib_level, kyo_level (only those the player changed): the love level 0..20
		// -> cha_hal_state ... (number) for each posted: 0 kept, 1 refused (her scenarios are not cleared, or out of range)
		// a level that is not a number -> EN_003
		private JsonObject SetCharacterConfig(Request req)
		{
			Player p = FindPlayer(req["player_id"]);
			if (p == null) {
				return Error("EN_018");
			}
			JsonObject answer = Ok();
			foreach (string key in HeroineKeys) {
				string field = key.Substring(4) + "_level";
				if (!req.Form.ContainsKey(field)) {
					continue;
				}
				int level;
				if (!int.TryParse(req[field], out level)) {
					return Error("EN_003");
				}
				HeroineState h;
				p.Heroines.TryGetValue(key, out h);
				bool kept = h != null && h.ClearFlag == 1 && level >= 0 && level <= 20;
				if (kept) {
					h.ImpressionLevel = level;
				}
				answer[key + "_state"] = kept ? 0 : 1;
			}
			return answer;
		}
	}
}
