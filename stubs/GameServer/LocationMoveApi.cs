// Stand-in for the game's PHP server: the calls of the location move
// (the move screen's data, a move, the encounter rates, using an item).
using System;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		// action points a move to touch mode costs (the client's iConsumptionStamina)
		public const int MoveCost = 2;

		private readonly Random encountRandom = new Random();

		private void AddLocationMoveHandlers()
		{
			handlers["adv/start_move.php"] = StartMove;
			handlers["adv/process_move.php"] = ProcessMove;
			handlers["adv/start_encount_late.php"] = StartEncountLate;
			handlers["item/process_item.php"] = ProcessItem;
		}

		//===============================================
		//	The move screen
		//===============================================

		// -> the parts asked for (get_player, get_playerstatus, get_itemlist),
		// get_playdata -> play_data (Server.PlayData),
		// get_moveitem -> moveitem_data {character_key, plus_probability} while an amulet works, else {}
		private JsonObject StartMove(Request req)
		{
			Player p = FindPlayer(req["player_id"]);
			if (p == null) {
				return Error("EN_018");
			}
			JsonObject answer = AddRequested(Ok(), req, p);
			if (req.Flag("get_playdata")) {
				answer["play_data"] = PlayData(p);
			}
			if (req.Flag("get_moveitem")) {
				answer["moveitem_data"] = p.MoveItemCharacter.Length == 0 ? new JsonObject() : new JsonObject {
					["character_key"] = p.MoveItemCharacter, ["plus_probability"] = p.MoveItemPlus.ToString(),
				};
			}
			return answer;
		}

		// type "0" (touch mode): costs MoveCost action points (too few: EN_017), the heroine met is drawn
		// by the encounter rates and kept (EncountHeroine), the amulet is used up;
		// type "1" (a heroine's scenario): costs nothing
		// -> the parts asked for (get_playerstatus), encount_data {character_key} (the heroine met)
		private JsonObject ProcessMove(Request req)
		{
			Player p = FindPlayer(req["player_id"]);
			if (p == null) {
				return Error("EN_018");
			}
			if (req["type"] == "0") {
				if (p.Hp < MoveCost) {
					return Error("EN_017");
				}
				p.Hp -= MoveCost;
				int[] lates = EncountLates(p);
				int draw = encountRandom.Next(lates.Sum());
				int index = 0;
				while (draw >= lates[index]) {
					draw -= lates[index++];
				}
				p.EncountHeroine = HeroineKeys[index];
				p.MoveItemCharacter = string.Empty;
				p.MoveItemPlus = 0;
			}
			JsonObject answer = AddRequested(Ok(), req, p);
			answer["encount_data"] = new JsonObject { ["character_key"] = p.EncountHeroine };
			return answer;
		}

		// -> encount_late_list [{character_key, late (percent)}] in HeroineKeys order
		private JsonObject StartEncountLate(Request req)
		{
			Player p = FindPlayer(req["player_id"]);
			if (p == null) {
				return Error("EN_018");
			}
			int[] lates = EncountLates(p);
			JsonObject answer = Ok();
			answer["encount_late_list"] = new JsonArray(HeroineKeys.Select((key, i) => (JsonNode)new JsonObject {
				["character_key"] = key, ["late"] = lates[i].ToString(),
			}).ToArray());
			return answer;
		}

		// the encounter rates (percent, HeroineKeys order): the amulet's heroine has its plus_probability,
		// the others share the rest; without an amulet all are equal
		public int[] EncountLates(Player p)
		{
			int amulet = Array.IndexOf(HeroineKeys, p.MoveItemCharacter);
			int others = amulet < 0 ? 100 / HeroineKeys.Length : (100 - p.MoveItemPlus) / (HeroineKeys.Length - 1);
			return HeroineKeys.Select((key, i) => i == amulet ? p.MoveItemPlus : others).ToArray();
		}

		//===============================================
		//	Items
		//===============================================

		// item_key held -> used up by one: category 4 (action point) adds params1 action points (up to max_hp),
		// category 1 (amulet) makes the heroine params1 met at params2 percent (moveitem_data) until the next move,
		// category 21 (present, the item screens) adds params2 love points (impression, up to 100) to the heroine params1
		// not held -> EN_004
		private JsonObject ProcessItem(Request req)
		{
			Player p = FindPlayer(req["player_id"]);
			if (p == null) {
				return Error("EN_018");
			}
			string key = req["item_key"];
			int held;
			ItemData item;
			if (!p.Items.TryGetValue(key, out held) || held <= 0 || !Items.TryGetValue(key, out item)) {
				return Error("EN_004");
			}
			p.Items[key] = held - 1;
			if (item.Category == "4") {
				p.Hp = Math.Min(p.MaxHp, p.Hp + int.Parse(item.Params1));
			}
			else if (item.Category == "1") {
				p.MoveItemCharacter = item.Params1;
				p.MoveItemPlus = int.Parse(item.Params2);
			}
			else if (item.Category == "21" && HeroineKeys.Contains(item.Params1)) {
				HeroineState h = Heroine(p, item.Params1);
				int up = Math.Min(100, h.Impression + int.Parse(item.Params2)) - h.Impression;
				h.Impression += up;
				h.ImpressionTotal += up;
			}
			return AddRequested(Ok(), req, p);
		}
	}
}
