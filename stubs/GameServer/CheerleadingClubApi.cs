// Stand-in for the game's PHP server: the calls of the cheerleading (cheering) club
// (each heroine's club: joining and quitting it, the costumes the player has for her, the costumes she wears).
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		private void AddCheerleadingClubHandlers()
		{
			handlers["aid/start_aid.php"] = StartAid;
			handlers["aid/process_aid.php"] = ProcessAid;
			handlers["aid/start_aid_config.php"] = StartAidConfig;
			handlers["config/set_cosplay_config.php"] = SetCosplayConfig;
		}

		//===============================================
		//	Club top
		//===============================================

		// clubs the player may still join: FanclubMax less the clubs joined or being quitted
		private static int FanclubNum(Player p)
		{
			return System.Math.Max(0, p.FanclubMax - HeroineKeys.Count(key => Heroine(p, key).FanclubFlag != 0));
		}

		// -> the parts asked for (get_player: the tutorial), play_data (Server.PlayData) when get_playdata is "1",
		// fanclub_num (number, clubs the player may still join),
		// fanclub_list [{character_key, fanclub_flag (number), member_num, impression_total}] (one per heroine, in CharacterKey order):
		// member_num = players in her club, impression_total = their love points with her
		private JsonObject StartAid(Request req)
		{
			Player p = FindPlayer(req["player_id"]);
			if (p == null) {
				return Error("EN_018");
			}
			JsonObject answer = AddRequested(Ok(), req, p);
			var list = new JsonArray();
			foreach (string key in HeroineKeys) {
				var members = Players.Values.Where(other => Heroine(other, key).FanclubFlag == 1).ToList();
				list.Add(new JsonObject {
					["character_key"] = key,
					["fanclub_flag"] = Heroine(p, key).FanclubFlag,
					["member_num"] = members.Count.ToString(),
					["impression_total"] = members.Sum(m => (long)Heroine(m, key).Impression).ToString(),
				});
			}
			if (req.Flag("get_playdata")) {
				answer["play_data"] = PlayData(p);
			}
			answer["fanclub_num"] = FanclubNum(p);
			answer["fanclub_list"] = list;
			return answer;
		}

		// character_key, action "0" join / "1" quit -> state (number): 0 joined, 1 quit (she may be joined again), 3 refused
		// (joining a club the player is in or with no club left to join, quitting a club the player is not in)
		// unknown character_key or action -> EN_003
		private JsonObject ProcessAid(Request req)
		{
			Player p = FindPlayer(req["player_id"]);
			if (p == null) {
				return Error("EN_018");
			}
			string key = req["character_key"];
			if (!HeroineKeys.Contains(key) || (req["action"] != "0" && req["action"] != "1")) {
				return Error("EN_003");
			}
			HeroineState h = Heroine(p, key);
			JsonObject answer = Ok();
			if (req["action"] == "0") {
				bool joined = h.FanclubFlag == 0 && FanclubNum(p) > 0;
				if (joined) {
					h.FanclubFlag = 1;
				}
				answer["state"] = joined ? 0 : 3;
			}
			else {
				bool quit = h.FanclubFlag == 1;
				if (quit) {
					h.FanclubFlag = 0;
				}
				answer["state"] = quit ? 1 : 3;
			}
			return answer;
		}

		//===============================================
		//	Club setting and costume play setting
		//===============================================

		// whether the player holds the item and it is one of her costumes (category 12, params1 her key)
		private bool IsCostumeOf(Player p, string itemKey, string key)
		{
			ItemData item;
			int num;
			return Items.TryGetValue(itemKey, out item) && item.Category == "12" && item.Params1 == key && p.Items.TryGetValue(itemKey, out num) && num > 0;
		}

		// character_key -> cosplay_list [{item_key, get_date}]: her costumes the player holds, in the order they came
		// (get_date is not kept: "")
		// unknown character_key -> EN_003
		private JsonObject StartAidConfig(Request req)
		{
			Player p = FindPlayer(req["player_id"]);
			if (p == null) {
				return Error("EN_018");
			}
			string key = req["character_key"];
			if (!HeroineKeys.Contains(key)) {
				return Error("EN_003");
			}
			var list = new JsonArray();
			foreach (string itemKey in p.Items.Keys.Where(itemKey => IsCostumeOf(p, itemKey, key))) {
				list.Add(new JsonObject { ["item_key"] = itemKey, ["get_date"] = "" });
			}
			JsonObject answer = Ok();
			answer["cosplay_list"] = list;
			return answer;
		}

		// cosplay_2[cha_hal] (uniform), cosplay_3[cha_hal] (standard cloth), ... for each heroine: the costume she wears
		// ("" keeps what she wears) -> kept as HeroineState.Uniform / StandardCloth; nothing more
		// a costume the player does not hold, or not hers -> EN_003 (nothing kept)
		private JsonObject SetCosplayConfig(Request req)
		{
			Player p = FindPlayer(req["player_id"]);
			if (p == null) {
				return Error("EN_018");
			}
			foreach (string key in HeroineKeys) {
				foreach (string field in new[] { "cosplay_2[" + key + "]", "cosplay_3[" + key + "]" }) {
					if (req[field].Length > 0 && !IsCostumeOf(p, req[field], key)) {
						return Error("EN_003");
					}
				}
			}
			foreach (string key in HeroineKeys) {
				if (req["cosplay_2[" + key + "]"].Length > 0) {
					Heroine(p, key).Uniform = req["cosplay_2[" + key + "]"];
				}
				if (req["cosplay_3[" + key + "]"].Length > 0) {
					Heroine(p, key).StandardCloth = req["cosplay_3[" + key + "]"];
				}
			}
			return Ok();
		}
	}
}
