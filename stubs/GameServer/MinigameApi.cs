// Stand-in for the game's PHP server: the calls of the minigame's stage select, character select and lottery tickets
// (fukubiki points, the tickets that bring them back, warp items, the rewards of each stage).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer
{
	/// <summary>
	/// The minigame's master data (Data/minigame.json)
	/// </summary>
	public class MinigameSettings
	{
		// rewards: area -> stage -> [{rank (0 normal, 1 silver, 2 gold), name}]
		public List<List<List<MinigameReward>>> RewardList { get; set; } = new List<List<List<MinigameReward>>>();
		// fukubiki points of a campaign's run before any is used, and the campaign's lottery item
		public int CampaignRunPoint { get; set; }
		public string CampaignItemKey { get; set; } = string.Empty;
	}

	public class MinigameReward
	{
		public int Rank { get; set; }
		public string Name { get; set; } = string.Empty;
	}

	public partial class Server
	{
		// the most fukubiki points one heroine (or a campaign) holds
		private const int MaxRunPoint = 5;
		// the lottery tickets: silver and gold (params1: the points they bring back)
		private static readonly string[] FukubikiTickets = { "itm_a006", "itm_a007" };

		public MinigameSettings Minigame { get; private set; }

		private void AddMinigameHandlers()
		{
			Minigame = JsonSerializer.Deserialize<MinigameSettings>(File.ReadAllText(Path.Combine(DataFolder, "minigame.json")), FileJson);
			handlers["item/start_item.php"] = StartItem;
			handlers["rungame/start_rungame.php"] = StartRunGame;
			handlers["campaign_gate/start_campaign_rungame.php"] = StartCampaignRunGame;
			Handler other;
			handlers.TryGetValue("item/process_item.php", out other);
			handlers["item/process_item.php"] = req => ProcessMinigameItem(req, other);
			Handler login = handlers["title/check_login.php"];
			handlers["title/check_login.php"] = req => AddRunGameParts(login(req), req);
		}

		//===============================================
		//	Stage select and character select
		//===============================================

		// -> item_list (always), rungame_state {hal_run_point (number), ...} when get_rungame is "1",
		// play_data (Server.PlayData) when get_playdata is "1",
		// moveitem_data (the amulet at work, as adv/start_move.php) when get_moveitem is "1"
		private JsonObject StartItem(Request req)
		{
			Player p = FindPlayer(req["player_id"]);
			if (p == null) {
				return Error("EN_018");
			}
			JsonObject answer = AddRunGameParts(AddRequested(Ok(), req, p), req);
			answer["item_list"] = ItemList(p);
			if (req.Flag("get_playdata")) {
				answer["play_data"] = PlayData(p);
			}
			if (req.Flag("get_moveitem")) {
				answer["moveitem_data"] = MoveItemData(p);
			}
			return answer;
		}

		// -> reward_list [area][stage][{rank (number), name}] when reward_flag is "1";
		// character_list [{character_key, fanclub_flag}] and rungame_state when get_rungame is "1"
		private JsonObject StartRunGame(Request req)
		{
			Player p = FindPlayer(req["player_id"]);
			if (p == null) {
				return Error("EN_018");
			}
			JsonObject answer = AddRunGameParts(Ok(), req, p);
			if (req.Flag("reward_flag")) {
				answer["reward_list"] = JsonSerializer.SerializeToNode(Minigame.RewardList, FileJson);
			}
			if (req.Flag("get_rungame")) {
				answer["character_list"] = CharacterList(p);
			}
			return answer;
		}

		// campaign_key -> character_list [{character_key, fanclub_flag}], campaign_rungame_state {run_point (number)},
		// campaign_item_key, and item_list when get_itemlist is "1"
		private JsonObject StartCampaignRunGame(Request req)
		{
			Player p = FindPlayer(req["player_id"]);
			if (p == null) {
				return Error("EN_018");
			}
			JsonObject answer = AddRequested(Ok(), req, p);
			answer["character_list"] = CharacterList(p);
			answer["campaign_rungame_state"] = new JsonObject { ["run_point"] = CampaignRunPoint(p, req["campaign_key"]) };
			answer["campaign_item_key"] = Minigame.CampaignItemKey;
			return answer;
		}

		//===============================================
		//	Items
		//===============================================

		// item_key held -> used up by one. A lottery ticket brings back params1 fukubiki points (up to 5) to the heroine
		// parameter1 (cha_hal ...) or to the campaign parameter1; other items (warp items, the campaign's item) are only used.
		// Items the minigame does not know go to the call answered before (the other screens' items).
		// -> item_list when get_itemlist, rungame_state when get_rungame, campaign_rungame_state when get_campaign_rungame
		// (the campaign key) is posted; not held -> EN_004
		private JsonObject ProcessMinigameItem(Request req, Handler other)
		{
			Player p = FindPlayer(req["player_id"]);
			if (p == null) {
				return Error("EN_018");
			}
			string key = req["item_key"];
			bool minigameItem = FukubikiTickets.Contains(key) || key.StartsWith("itm_b01") || key == Minigame.CampaignItemKey;
			if (!minigameItem && other != null) {
				return other(req);
			}
			int held;
			ItemData item;
			if (!p.Items.TryGetValue(key, out held) || held <= 0 || !Items.TryGetValue(key, out item)) {
				return Error("EN_004", "アイテムエラー", "アイテムを持っていません。");
			}
			p.Items[key] = held - 1;
			if (FukubikiTickets.Contains(key)) {
				int plus = int.Parse(item.Params1);
				string target = req["parameter1"];
				if (HeroineKeys.Contains(target)) {
					HeroineState h = Heroine(p, target);
					h.RunPoint = Math.Max(h.RunPoint, Math.Min(MaxRunPoint, h.RunPoint + plus));
				}
				else {
					int point = CampaignRunPoint(p, target);
					p.CampaignRunPoints[target] = Math.Max(point, Math.Min(MaxRunPoint, point + plus));
				}
			}
			JsonObject answer = AddRunGameParts(AddRequested(Ok(), req, p), req);
			if (req["get_campaign_rungame"].Length > 0) {
				answer["campaign_rungame_state"] = new JsonObject { ["run_point"] = CampaignRunPoint(p, req["get_campaign_rungame"]) };
			}
			return answer;
		}

		//===============================================
		//	Parts
		//===============================================

		// rungame_state {hal_run_point (number), ...} when get_rungame is "1";
		// item_data_list (every item's key, name, remarks, category and listview_flag "0": shown in the stock items' list)
		// when get_itemdata is posted (the minigame's continue check and the stock items post "0" and read it)
		private JsonObject AddRunGameParts(JsonObject answer, Request req)
		{
			Player p = FindPlayer(req["player_id"]);
			if (p == null || answer["API_STATE"]?.ToString() != "EN_000") {
				return answer;
			}
			return AddRunGameParts(answer, req, p);
		}

		private JsonObject AddRunGameParts(JsonObject answer, Request req, Player p)
		{
			if (req.Flag("get_rungame")) {
				var state = new JsonObject();
				foreach (string key in HeroineKeys) {
					state[key.Substring(4) + "_run_point"] = Heroine(p, key).RunPoint;
				}
				answer["rungame_state"] = state;
			}
			if (req.Form.ContainsKey("get_itemdata")) {
				answer["item_data_list"] = new JsonArray(Items.Values.Select(i => (JsonNode)new JsonObject {
					["item_key"] = i.ItemKey, ["name"] = i.Name, ["remarks"] = i.Remarks,
					["category"] = i.Category, ["listview_flag"] = "0",
				}).ToArray());
			}
			return answer;
		}

		// [{character_key, fanclub_flag}] (one per heroine, in CharacterKey order)
		private JsonArray CharacterList(Player p)
		{
			return new JsonArray(HeroineKeys.Select(key => (JsonNode)new JsonObject {
				["character_key"] = key, ["fanclub_flag"] = Heroine(p, key).FanclubFlag.ToString(),
			}).ToArray());
		}

		private int CampaignRunPoint(Player p, string campaignKey)
		{
			int point;
			return p.CampaignRunPoints.TryGetValue(campaignKey, out point) ? point : Minigame.CampaignRunPoint;
		}
	}
}
