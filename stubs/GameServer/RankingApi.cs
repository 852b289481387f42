// Stand-in for the game's PHP server: the calls of the rankings and the profiles
// (the players' rankings of love points, minigame scores and campaign points, the heroines' ranking,
// a player's profile and the heroine the player shows on it), computed from the players the server holds.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		// the campaigns' titles and dates, and when the heroines' ranking was last counted (Data/ranking.json)
		public RankingSettings RankingSettings { get; private set; }

		private void AddRankingHandlers()
		{
			Handler login = handlers["title/check_login.php"];
			handlers["title/check_login.php"] = req => AddRankingParts(login(req), req);
			handlers["ranking/start_impression_ranking.php"] = req => AroundRanking(req, ImpressionScore(req["character_key"]));
			handlers["ranking/scroll_impression_ranking.php"] = req => RangeRanking(req, ImpressionScore(req["character_key"]));
			handlers["ranking/start_rungame_ranking.php"] = req => AroundRanking(req, RunGameScore(req["area"]));
			handlers["ranking/scroll_rungame_ranking.php"] = req => RangeRanking(req, RunGameScore(req["area"]));
			handlers["campaign/process_campaign_ranking.php"] = req => AroundRanking(req, CampaignScore(req["campaign_key"], req["character_key"]));
			handlers["campaign/process_campaign_ranking_scroll.php"] = req => RangeRanking(req, CampaignScore(req["campaign_key"], req["character_key"]));
			handlers["campaign/process_campaign_total_ranking.php"] = req => AroundRanking(req, CampaignScore(req["campaign_key"], null));
			handlers["campaign/process_campaign_total_ranking_scroll.php"] = req => RangeRanking(req, CampaignScore(req["campaign_key"], null));
			handlers["campaign/start_campaign_character_ranking.php"] = StartCampaignCharacterRanking;
			handlers["profile/start_profile.php"] = StartProfile;
			handlers["profile/set_profile.php"] = SetProfile;
			handlers["profile/set_profile_msg.php"] = SetProfileMsg;
		}

		// the rivals of the rankings join the players; the campaigns' titles and dates (called by Reset)
		private void ReadRankingData()
		{
			RankingSettings = ReadFile<RankingSettings>("ranking.json");
			foreach (Player p in RankingSettings.Players) {
				Players[p.PlayerId] = p;
			}
		}

		//===============================================
		//	Login: the player's club flags and whether the player is ranked
		//===============================================

		// title/check_login.php, besides the title's parts:
		// get_playdata -> play_data (Server.PlayData)
		// get_ranking -> ranking_data {impression_list [{character_key, point}] (heroine order),
		//                rungame_list [{play_area, high_scoa, character_key}] (areas 1..5)} (strings)
		// get_campaign -> campaign_list [{campaign_key, player_state ("1": the player has points in it)}] (open campaigns)
		// get_campaigndata (campaign key) -> campaigndata_list {cha_hal: {point (string)}, ...}
		private JsonObject AddRankingParts(JsonObject answer, Request req)
		{
			Player p = FindPlayer(req["player_id"]);
			if (p == null || answer["API_STATE"].ToString() != "EN_000") {
				return answer;
			}
			if (req.Flag("get_playdata")) {
				answer["play_data"] = PlayData(p);
			}
			if (req.Flag("get_ranking")) {
				var impressions = new JsonArray();
				foreach (string key in HeroineKeys) {
					impressions.Add(new JsonObject { ["character_key"] = key, ["point"] = Heroine(p, key).ImpressionPoint.ToString() });
				}
				var runs = new JsonArray();
				for (int area = 1; area <= 5; area++) {
					RunScore run = RunScoreOf(p, area.ToString());
					runs.Add(new JsonObject { ["play_area"] = area.ToString(), ["high_scoa"] = run.HighScore.ToString(), ["character_key"] = run.CharacterKey });
				}
				answer["ranking_data"] = new JsonObject { ["impression_list"] = impressions, ["rungame_list"] = runs };
			}
			if (req.Flag("get_campaign")) {
				answer["campaign_list"] = new JsonArray(Settings.Campaigns.Where(c => c.OpenFlag == 1).Select(c => (JsonNode)new JsonObject {
					["campaign_key"] = c.CampaignKey,
					["player_state"] = CampaignPoints(p, c.CampaignKey).Values.Sum() > 0 ? "1" : "0",
				}).ToArray());
			}
			if (req["get_campaigndata"].Length > 0) {
				var data = new JsonObject();
				foreach (string key in HeroineKeys) {
					int point;
					CampaignPoints(p, req["get_campaigndata"]).TryGetValue(key, out point);
					data[key] = new JsonObject { ["point"] = point.ToString() };
				}
				answer["campaigndata_list"] = data;
			}
			return answer;
		}

		//===============================================
		//	Players' rankings
		//===============================================

		// A player's score in one ranking (0: not ranked), and the heroine shown beside the name
		private delegate int Score(Player p, out string characterKey);

		private Score ImpressionScore(string heroine)
		{
			return (Player p, out string chara) => { chara = heroine; return Heroine(p, heroine).ImpressionPoint; };
		}

		private Score RunGameScore(string area)
		{
			return (Player p, out string chara) => { RunScore run = RunScoreOf(p, area); chara = run.CharacterKey; return run.HighScore; };
		}

		// heroine null: the total of the campaign (shown with the heroine the player gave most to)
		private Score CampaignScore(string campaignKey, string heroine)
		{
			return (Player p, out string chara) => {
				Dictionary<string, int> points = CampaignPoints(p, campaignKey);
				int point;
				if (heroine != null) {
					chara = heroine;
					return points.TryGetValue(heroine, out point) ? point : 0;
				}
				chara = points.Count > 0 ? points.OrderByDescending(x => x.Value).First().Key : HeroineKeys[0];
				return points.Values.Sum();
			};
		}

		// The ranked players (score > 0), best first (equal scores: smaller id first).
		// rank: equal scores share a rank; default_rank: the place in the list (1, 2, 3, ...)
		private List<JsonObject> Ranking(Score score)
		{
			var rows = new List<JsonObject>();
			foreach (Player p in Players.Values) {
				string chara;
				int point = score(p, out chara);
				if (point > 0) {
					rows.Add(new JsonObject { ["player_id"] = int.Parse(p.PlayerId), ["name"] = p.Name, ["point"] = point, ["character_key"] = chara });
				}
			}
			rows = rows.OrderByDescending(r => (int)r["point"]).ThenBy(r => (int)r["player_id"]).ToList();
			for (int i = 0; i < rows.Count; i++) {
				bool tie = i > 0 && (int)rows[i]["point"] == (int)rows[i - 1]["point"];
				rows[i]["rank"] = tie ? (int)rows[i - 1]["rank"] : i + 1;
				rows[i]["default_rank"] = i + 1;
			}
			return rows;
		}

		// -> ranking_data {rank (number, -1: the player is not ranked)}, ranking_list [{player_id, name, point, rank,
		// default_rank (numbers), character_key}] of places from..to
		private JsonObject RankingAnswer(Request req, List<JsonObject> rows, int from, int to)
		{
			JsonObject me = rows.FirstOrDefault(r => r["player_id"].ToString() == req["player_id"]);
			JsonObject answer = Ok();
			answer["ranking_data"] = new JsonObject { ["rank"] = me != null ? (int)me["rank"] : -1 };
			answer["ranking_list"] = new JsonArray(rows.Where(r => (int)r["default_rank"] >= from && (int)r["default_rank"] <= to).Select(r => (JsonNode)r.DeepClone()).ToArray());
			return answer;
		}

		// check_player_id ("0": the player asking), up_num, down_num -> the places from up_num above that player
		// to down_num below (from the top when the player is not ranked)
		private JsonObject AroundRanking(Request req, Score score)
		{
			if (FindPlayer(req["player_id"]) == null) {
				return Error("EN_018");
			}
			List<JsonObject> rows = Ranking(score);
			string id = req["check_player_id"] == "0" || req["check_player_id"].Length == 0 ? req["player_id"] : req["check_player_id"];
			JsonObject center = rows.FirstOrDefault(r => r["player_id"].ToString() == id);
			int place = center != null ? (int)center["default_rank"] : 1;
			int up, down;
			int.TryParse(req["up_num"], out up);
			int.TryParse(req["down_num"], out down);
			return RankingAnswer(req, rows, Math.Max(1, place - up), place + down);
		}

		// head_no, tail_no -> the places head_no..tail_no
		private JsonObject RangeRanking(Request req, Score score)
		{
			if (FindPlayer(req["player_id"]) == null) {
				return Error("EN_018");
			}
			int head, tail;
			if (!int.TryParse(req["head_no"], out head) || !int.TryParse(req["tail_no"], out tail)) {
				return Error("EN_003");
			}
			return RankingAnswer(req, Ranking(score), head, tail);
		}

		//===============================================
		//	Heroines' ranking
		//===============================================

		// campaign_key -> ranking_list [{character_key, point (number, all players' points for her),
		// fanclub_member_num (number, players in her club), rank (string, her place by point)}], aggregate_time "yyyy-MM-dd HH:mm:ss",
		// ranking_data {cha_hal: (number, the asking player's points for her), ...}
		private JsonObject StartCampaignCharacterRanking(Request req)
		{
			JsonObject answer = Ok();
			answer["ranking_list"] = new JsonArray(HeroineKeys.Select(key => (JsonNode)new JsonObject {
				["character_key"] = key,
				["point"] = Players.Values.Sum(p => CampaignScore(req["campaign_key"], key)(p, out _)),
				["fanclub_member_num"] = Players.Values.Count(p => Heroine(p, key).FanclubFlag == 1),
			}).ToArray());
			List<JsonNode> byPoint = answer["ranking_list"].AsArray().OrderByDescending(h => (int)h["point"]).ToList();
			foreach (JsonNode heroine in byPoint) {
				heroine["rank"] = (byPoint.IndexOf(heroine) + 1).ToString();
			}
			Player asking = FindPlayer(req["player_id"]);
			answer["ranking_data"] = new JsonObject(HeroineKeys.Select(key => KeyValuePair.Create(key, (JsonNode)(asking != null ? CampaignScore(req["campaign_key"], key)(asking, out _) : 0))));
			answer["aggregate_time"] = RankingSettings.AggregateTime;
			return answer;
		}

		//===============================================
		//	Profile
		//===============================================

		// check_player_id ("0": the player asking), get_itemlist (the asking player's items) ->
		// state (number, 1: no such player), name, impression_list [{character_key, fanclub_flag, point, rank}],
		// rungame_list [{area, point, rank}], campaign_list [{campaign_key, title, start_date, end_date,
		// chara_ranking_list [{character_key, point, rank}], total_ranking {rank}}] (campaigns with the player's points),
		// cosplay_list [{item_key, name}] (costumes held), option_list {character_key, backcg_key, item_key, face_key,
		// pause_key, msg}, profback_list [{profback_key}], face_list [{face_key}], pause_list [{pause_key}];
		// point, rank, area are numbers, rank -1 out of the ranking
		private JsonObject StartProfile(Request req)
		{
			Player me = FindPlayer(req["player_id"]);
			if (me == null) {
				return Error("EN_018");
			}
			JsonObject answer = AddRequested(Ok(), req, me);
			Player p = req["check_player_id"] == "0" ? me : FindPlayer(req["check_player_id"]);
			if (p == null) {
				answer["state"] = 1;
				return answer;
			}
			answer["state"] = 0;
			answer["name"] = p.Name;
			answer["impression_list"] = new JsonArray(HeroineKeys.Select(key => (JsonNode)new JsonObject {
				["character_key"] = key,
				["fanclub_flag"] = Heroine(p, key).FanclubFlag.ToString(),
				["point"] = Heroine(p, key).ImpressionPoint,
				["rank"] = RankOf(p, ImpressionScore(key)),
			}).ToArray());
			answer["rungame_list"] = new JsonArray(Enumerable.Range(1, 5).Select(area => (JsonNode)new JsonObject {
				["area"] = area,
				["point"] = RunScoreOf(p, area.ToString()).HighScore,
				["rank"] = RankOf(p, RunGameScore(area.ToString())),
			}).ToArray());
			answer["campaign_list"] = new JsonArray(p.CampaignPoints.Keys.Where(RankingSettings.Campaigns.ContainsKey).Select(key => (JsonNode)new JsonObject {
				["campaign_key"] = key,
				["title"] = RankingSettings.Campaigns[key].Title,
				["start_date"] = RankingSettings.Campaigns[key].StartDate,
				["end_date"] = RankingSettings.Campaigns[key].EndDate,
				["chara_ranking_list"] = new JsonArray(HeroineKeys.Select(chara => (JsonNode)new JsonObject {
					["character_key"] = chara,
					["point"] = CampaignScore(key, chara)(p, out _),
					["rank"] = RankOf(p, CampaignScore(key, chara)),
				}).ToArray()),
				["total_ranking"] = new JsonObject { ["rank"] = RankOf(p, CampaignScore(key, null)) },
			}).ToArray());
			answer["cosplay_list"] = new JsonArray(p.Items.Where(x => x.Value > 0 && Items.ContainsKey(x.Key) && Items[x.Key].Category == CostumeCategory)
				.Select(x => (JsonNode)new JsonObject { ["item_key"] = x.Key, ["name"] = Items[x.Key].Name }).ToArray());
			ProfileState look = p.Profile;
			answer["option_list"] = new JsonObject {
				["character_key"] = look.CharacterKey, ["backcg_key"] = look.BackcgKey, ["item_key"] = look.ItemKey,
				["face_key"] = look.FaceKey, ["pause_key"] = look.PauseKey, ["msg"] = look.Msg,
			};
			answer["profback_list"] = new JsonArray(look.Backs.Select(k => (JsonNode)new JsonObject { ["profback_key"] = k }).ToArray());
			answer["face_list"] = new JsonArray(look.Faces.Select(k => (JsonNode)new JsonObject { ["face_key"] = k }).ToArray());
			answer["pause_list"] = new JsonArray(look.Pauses.Select(k => (JsonNode)new JsonObject { ["pause_key"] = k }).ToArray());
			return answer;
		}

		// character_key, backcg_key, item_key, face_key, pause_key -> kept as the player's profile look
		// an unknown heroine -> EN_003
		private JsonObject SetProfile(Request req)
		{
			Player p = FindPlayer(req["player_id"]);
			if (p == null) {
				return Error("EN_018");
			}
			if (!HeroineKeys.Contains(req["character_key"])) {
				return Error("EN_003");
			}
			p.Profile.CharacterKey = req["character_key"];
			p.Profile.BackcgKey = req["backcg_key"];
			p.Profile.ItemKey = req["item_key"];
			p.Profile.FaceKey = req["face_key"];
			p.Profile.PauseKey = req["pause_key"];
			return Ok();
		}

		// msg -> kept as the profile's message
		private JsonObject SetProfileMsg(Request req)
		{
			Player p = FindPlayer(req["player_id"]);
			if (p == null) {
				return Error("EN_018");
			}
			p.Profile.Msg = req["msg"];
			return Ok();
		}

		//===============================================
		//	The player's ranking data
		//===============================================

		// the item category of costumes (the client's Items_CategoryId.Costume)
		private const string CostumeCategory = "12";

		private static RunScore RunScoreOf(Player p, string area)
		{
			RunScore run;
			return p.RunScores.TryGetValue(area, out run) ? run : new RunScore { CharacterKey = HeroineKeys[0] };
		}

		private static Dictionary<string, int> CampaignPoints(Player p, string campaignKey)
		{
			Dictionary<string, int> points;
			return p.CampaignPoints.TryGetValue(campaignKey, out points) ? points : new Dictionary<string, int>();
		}

		private int RankOf(Player p, Score score)
		{
			JsonObject row = Ranking(score).FirstOrDefault(r => r["player_id"].ToString() == p.PlayerId);
			return row != null ? (int)row["rank"] : -1;
		}
	}

	/// <summary>
	/// A player's best minigame run in one area (Player.RunScores, by area "1".."5")
	/// </summary>
	public class RunScore
	{
		public int HighScore { get; set; }
		public string CharacterKey { get; set; } = "cha_hal";
	}

	/// <summary>
	/// What a player's profile shows: the heroine, background, costume, face and pose ids, the message,
	/// and the backgrounds, faces and poses the player has beyond the defaults
	/// </summary>
	public class ProfileState
	{
		public string CharacterKey { get; set; } = "cha_hal";
		public string BackcgKey { get; set; } = "bac_a012";
		public string ItemKey { get; set; } = "itm_d016";
		public string FaceKey { get; set; } = "1";
		public string PauseKey { get; set; } = "1";
		public string Msg { get; set; } = string.Empty;
		public List<string> Backs { get; set; } = new List<string>();
		public List<string> Faces { get; set; } = new List<string>();
		public List<string> Pauses { get; set; } = new List<string>();
	}

	/// <summary>
	/// Data/ranking.json: the rivals in the rankings (players nobody plays), the campaigns' titles and dates
	/// by campaign key, and when the heroines' ranking was last counted
	/// </summary>
	public class RankingSettings
	{
		public List<Player> Players { get; set; } = new List<Player>();
		public Dictionary<string, CampaignInfo> Campaigns { get; set; } = new Dictionary<string, CampaignInfo>();
		public string AggregateTime { get; set; } = string.Empty;
	}

	public class CampaignInfo
	{
		public string Title { get; set; } = string.Empty;
		public string StartDate { get; set; } = string.Empty;
		public string EndDate { get; set; } = string.Empty;
	}
}
