// Stand-in for the game's PHP server: the calls of the touch mode (a visit to the heroine met: her touch table,
// the touches counted into love points, reactions collected and surprises) and of the touch detail (the reactions
// collected per heroine). The tutorial step goes through title/check_login.php (TitleApi.cs).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	/// <summary>
	/// Data/touch.json: the touches a visit allows, the love points to the next level, the reaction counts that give the
	/// achievement reward, the love points of each part's reactions (3 a part) and of each place's talks (2 a place),
	/// the surprise (the item the n-th touch of a visit finds) and the achievement reward
	/// </summary>
	public class TouchSettings
	{
		public int TouchCount { get; set; } = 5;
		public int ImpressionMax { get; set; } = 100;
		public string AchievementCheckpoint { get; set; } = string.Empty;
		public List<int> PartUpPoints { get; set; } = new List<int>();
		public List<int> TalkUpPoints { get; set; } = new List<int>();
		public TouchSurprise Surprise { get; set; } = new TouchSurprise();
		public ScenarioReward AchievementReward { get; set; } = new ScenarioReward();
	}

	public class TouchSurprise
	{
		public int Touch { get; set; }
		public string ItemKey { get; set; } = string.Empty;
		public int Num { get; set; }
		public string Title { get; set; } = string.Empty;
		public string Msg { get; set; } = string.Empty;
	}

	/// <summary>
	/// A visit in touch mode (not kept in the data files): the heroine, the place, and level -> type -> (reaction key, up point)
	/// </summary>
	public class TouchVisit
	{
		public string Heroine = string.Empty;
		public string Place = string.Empty;
		public Dictionary<int, Dictionary<int, (string key, int up)>> Table = new Dictionary<int, Dictionary<int, (string, int)>>();
		// the achievement reward not yet answered (a surprise's answer keeps it for the reward's own call)
		public JsonObject Reward;
	}

	public partial class Server
	{
		// touch types: 3 head, 4 face, 5 torso, 6 foot, 7 arm (the parts), 8 talk; the detail's fields for the parts
		private static readonly string[] TouchPartFields = { "touch_head", "touch_face", "touch_body", "touch_foot", "touch_arm" };
		// the places whose talks the detail shows (map_1 .. map_7)
		private const int TouchDetailPlaces = 7;

		public TouchSettings TouchSettings { get; private set; }
		// player id -> the visit in touch mode
		public Dictionary<string, TouchVisit> TouchVisits { get; } = new Dictionary<string, TouchVisit>();

		private void AddTouchModeHandlers()
		{
			TouchSettings = ReadFile<TouchSettings>("touch.json");
			handlers["touch/start_touchmode.php"] = StartTouchMode;
			handlers["touch/process_touchmode.php"] = ProcessTouchMode;
			handlers["touch/end_touchmode.php"] = EndTouchMode;
			handlers["adv/start_touchstatus.php"] = StartTouchStatus;
		}

		// a reaction: hal_t01_0301 (heroine, rank t01..t05, part 03 reaction 01) or hal_t01_8021 (talk at map_2, reaction 1)
		private static string ReactionKey(string heroine, int rank, int type, int index, int place)
		{
			string number = type == 8 ? "8" + (place + 1).ToString("D2") + (index + 1) : type.ToString("D2") + (index + 1).ToString("D2");
			return heroine.Substring(4) + "_t" + (rank + 1).ToString("D2") + "_" + number;
		}

		// the love level's rank (the client's FavorabilityRatingRank)
		private static int TouchRank(int level)
		{
			return level >= 20 ? 4 : level >= 15 ? 3 : level >= 10 ? 2 : level >= 4 ? 1 : 0;
		}

		//===============================================
		//	Touch mode
		//===============================================

		// character_key (optional; else the heroine met at the last move, EncountHeroine), place_key (map_1 ..),
		// new_flag "0" (a new visit, from the location move) or "1" (back in the same visit)
		// -> the parts asked for (get_player, get_playerstatus, get_itemlist), now_date, character_key, touch_key (hal_t01),
		// impression_level, impression, impression_total (strings), impression_max, touch_count, reaction_count (numbers),
		// touch_root_data {level: {list: {type: {reaction_key, up_point (number)}}, surprise_item_id (the surprise's level only)}}:
		//   1/1 and 2/2 the greeting, 11 .. 10+touch_count the touches (types 3..8), 101/9 and 102/10 the farewell;
		//   each touch of a part takes its reactions not collected yet first,
		// reactionkey_list [collected reaction keys], achievement_checkpoint "3,10,30",
		// reaction_count_detail {"3".."7": {"not": reactions of the part collected at this rank}, "8": {place_key: talks}},
		// get_playdata -> play_data (Server.PlayData)
		private JsonObject StartTouchMode(Request req)
		{
			Player p = FindPlayer(req["player_id"]);
			if (p == null) {
				return Error("EN_018");
			}
			string heroine = req["character_key"].Length > 0 ? req["character_key"] : p.EncountHeroine;
			if (Array.IndexOf(HeroineKeys, heroine) < 0) {
				heroine = HeroineKeys[0];
			}
			int place = Math.Max(0, int.TryParse(req["place_key"].Replace("map_", ""), out int n) ? n - 1 : 0);
			HeroineState h = Heroine(p, heroine);
			p.Heroines[heroine] = h;
			int rank = TouchRank(h.ImpressionLevel);

			var visit = new TouchVisit { Heroine = heroine, Place = "map_" + (place + 1) };
			var table = new JsonObject();
			void Add(int level, int type, string key, int up) {
				if (!visit.Table.ContainsKey(level)) {
					visit.Table[level] = new Dictionary<int, (string, int)>();
					table[level.ToString()] = new JsonObject { ["list"] = new JsonObject() };
				}
				visit.Table[level][type] = (key, up);
				table[level.ToString()]["list"][type.ToString()] = new JsonObject { ["reaction_key"] = key, ["up_point"] = up };
			}
			Add(1, 1, heroine.Substring(4) + "_t" + (rank + 1).ToString("D2") + "_0001", 0);
			Add(2, 2, heroine.Substring(4) + "_t" + (rank + 1).ToString("D2") + "_0002", 0);
			for (int touch = 0; touch < TouchSettings.TouchCount; touch++) {
				for (int type = 3; type <= 8; type++) {
					List<int> ups = type == 8 ? TouchSettings.TalkUpPoints : TouchSettings.PartUpPoints;
					var order = Enumerable.Range(0, ups.Count)
						.OrderBy(i => p.TouchReactions.Contains(ReactionKey(heroine, rank, type, i, place)) ? 1 : 0).ToList();
					int index = order[touch % order.Count];
					Add(11 + touch, type, ReactionKey(heroine, rank, type, index, place), ups[index]);
				}
			}
			Add(101, 9, heroine.Substring(4) + "_t" + (rank + 1).ToString("D2") + "_0009", 0);
			Add(102, 10, heroine.Substring(4) + "_t" + (rank + 1).ToString("D2") + "_0010", 0);
			if (TouchSettings.Surprise.Touch > 0) {
				table[(10 + TouchSettings.Surprise.Touch).ToString()]["surprise_item_id"] = TouchSettings.Surprise.ItemKey;
			}
			TouchVisits[p.PlayerId] = visit;

			JsonObject answer = AddRequested(Ok(), req, p);
			answer["now_date"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
			answer["character_key"] = heroine;
			answer["touch_key"] = heroine.Substring(4) + "_t" + (rank + 1).ToString("D2");
			answer["impression_level"] = h.ImpressionLevel.ToString();
			answer["impression"] = h.Impression.ToString();
			answer["impression_max"] = TouchSettings.ImpressionMax;
			answer["impression_total"] = h.ImpressionTotal.ToString();
			answer["touch_count"] = TouchSettings.TouchCount;
			answer["touch_root_data"] = table;
			List<string> collected = p.TouchReactions.Where(k => k.StartsWith(heroine.Substring(4) + "_")).ToList();
			answer["reactionkey_list"] = new JsonArray(collected.Select(k => (JsonNode)k).ToArray());
			answer["achievement_checkpoint"] = TouchSettings.AchievementCheckpoint;
			answer["reaction_count"] = collected.Count;
			var detail = new JsonObject();
			for (int type = 3; type <= 7; type++) {
				int count = Enumerable.Range(0, TouchSettings.PartUpPoints.Count).Count(i => collected.Contains(ReactionKey(heroine, rank, type, i, 0)));
				detail[type.ToString()] = new JsonObject { ["not"] = count };
			}
			var talks = new JsonObject();
			for (int at = 0; at < TouchDetailPlaces; at++) {
				talks["map_" + (at + 1)] = Enumerable.Range(0, TouchSettings.TalkUpPoints.Count).Count(i => collected.Contains(ReactionKey(heroine, rank, 8, i, at)));
			}
			detail["8"] = talks;
			answer["reaction_count_detail"] = detail;
			if (req.Flag("get_playdata")) {
				answer["play_data"] = PlayData(p);
			}
			return answer;
		}

		// touch_root_data {level: {type, time}} (the touches since the last call) -> each touch costs one action point,
		// adds its up_point to her love points (at impression_max her love level goes up, to 20 at most, unless her story is
		// cleared: then heroine information sets it, config/set_character_config.php) and collects its
		// reaction; the touch that finds the surprise gives its item: surprise_data {type (number, 0), title, msg};
		// a collected count that reaches an achievement_checkpoint gives the reward: achievement_data {clear_reward [...]}
		// (answered again on the next call when the touch that reached it also found the surprise);
		// touch_end "1" ends the visit. -> the parts asked for (get_playerstatus)
		// no visit (touch/start_touchmode.php not called) -> EN_003; touch_root_data not JSON -> EN_003
		private JsonObject ProcessTouchMode(Request req)
		{
			Player p = FindPlayer(req["player_id"]);
			if (p == null) {
				return Error("EN_018");
			}
			TouchVisit visit;
			if (!TouchVisits.TryGetValue(p.PlayerId, out visit)) {
				return Error("EN_003");
			}
			JsonNode posted;
			try {
				posted = JsonNode.Parse(req["touch_root_data"].Length == 0 ? "{}" : req["touch_root_data"]);
			}
			catch (System.Text.Json.JsonException) {
				posted = null;
			}
			// no touches since the last call: the client sends an empty array
			JsonObject touches = posted is JsonArray empty && empty.Count == 0 ? new JsonObject() : posted as JsonObject;
			if (touches == null) {
				return Error("EN_003");
			}
			HeroineState h = p.Heroines[visit.Heroine];
			JsonObject answer = Ok();
			foreach (var touch in touches) {
				int level = int.Parse(touch.Key);
				int type = int.Parse((string)touch.Value["type"]);
				Dictionary<int, (string key, int up)> types;
				(string key, int up) reaction;
				if (level < 11 || level > 100 || !visit.Table.TryGetValue(level, out types) || !types.TryGetValue(type, out reaction)) {
					continue;
				}
				p.Hp = Math.Max(0, p.Hp - 1);
				h.Impression += reaction.up;
				h.ImpressionTotal += reaction.up;
				while (h.Impression >= TouchSettings.ImpressionMax && h.ImpressionLevel < 20 && h.ClearFlag == 0) {
					h.Impression -= TouchSettings.ImpressionMax;
					h.ImpressionLevel++;
				}
				h.Impression = Math.Min(h.Impression, TouchSettings.ImpressionMax);
				if (!p.TouchReactions.Contains(reaction.key)) {
					p.TouchReactions.Add(reaction.key);
					int count = p.TouchReactions.Count(k => k.StartsWith(visit.Heroine.Substring(4) + "_"));
					if (TouchSettings.AchievementCheckpoint.Split(',').Contains(count.ToString())) {
						visit.Reward = new JsonObject { ["clear_reward"] = new JsonArray(GiveTouchItem(p, TouchSettings.AchievementReward.ItemKey,
							TouchSettings.AchievementReward.Num, TouchSettings.AchievementReward.Title, TouchSettings.AchievementReward.Msg)) };
					}
				}
				if (level == 10 + TouchSettings.Surprise.Touch) {
					GiveTouchItem(p, TouchSettings.Surprise.ItemKey, TouchSettings.Surprise.Num, TouchSettings.Surprise.Title, TouchSettings.Surprise.Msg);
					answer["surprise_data"] = new JsonObject { ["type"] = 0, ["title"] = TouchSettings.Surprise.Title, ["msg"] = TouchSettings.Surprise.Msg };
				}
			}
			if (visit.Reward != null) {
				answer["achievement_data"] = visit.Reward.DeepClone();
				if (!answer.ContainsKey("surprise_data")) {
					visit.Reward = null;
				}
			}
			if (req.Flag("touch_end")) {
				TouchVisits.Remove(p.PlayerId);
			}
			return AddRequested(answer, req, p);
		}

		// the item added to the player's items -> the reward {title, item_key, name, num (number), msg}
		private JsonObject GiveTouchItem(Player p, string itemKey, int num, string title, string msg)
		{
			AddItem(p, itemKey, num);
			return new JsonObject { ["title"] = title, ["item_key"] = itemKey, ["name"] = Items[itemKey].Name, ["num"] = num, ["msg"] = msg };
		}

		// -> the visit ends (nothing more)
		private JsonObject EndTouchMode(Request req)
		{
			Player p = FindPlayer(req["player_id"]);
			if (p == null) {
				return Error("EN_018");
			}
			TouchVisits.Remove(p.PlayerId);
			return Ok();
		}

		//===============================================
		//	Touch detail
		//===============================================

		// get_playdata -> play_data (as above);
		// touchstatus_list [{character_key, touch_percent (string, 0..100: reactions collected of all 5 ranks),
		//   touch_list [{touch_key (hal_t01 .. hal_t05), touch_head, touch_face, touch_body, touch_foot, touch_arm (numbers:
		//   reactions of the part collected, 0..3), map_1 .. map_7 (talks collected at the place, 0..2)}]}] one per heroine
		private JsonObject StartTouchStatus(Request req)
		{
			Player p = FindPlayer(req["player_id"]);
			if (p == null) {
				return Error("EN_018");
			}
			JsonObject answer = Ok();
			var list = new JsonArray();
			int perRank = TouchPartFields.Length * TouchSettings.PartUpPoints.Count + TouchDetailPlaces * TouchSettings.TalkUpPoints.Count;
			foreach (string heroine in HeroineKeys) {
				var ranks = new JsonArray();
				int all = 0;
				for (int rank = 0; rank < 5; rank++) {
					var counts = new JsonObject { ["touch_key"] = heroine.Substring(4) + "_t" + (rank + 1).ToString("D2") };
					for (int part = 0; part < TouchPartFields.Length; part++) {
						int count = Enumerable.Range(0, TouchSettings.PartUpPoints.Count).Count(i => p.TouchReactions.Contains(ReactionKey(heroine, rank, part + 3, i, 0)));
						counts[TouchPartFields[part]] = count;
						all += count;
					}
					for (int at = 0; at < TouchDetailPlaces; at++) {
						int count = Enumerable.Range(0, TouchSettings.TalkUpPoints.Count).Count(i => p.TouchReactions.Contains(ReactionKey(heroine, rank, 8, i, at)));
						counts["map_" + (at + 1)] = count;
						all += count;
					}
					ranks.Add(counts);
				}
				list.Add(new JsonObject {
					["character_key"] = heroine, ["touch_percent"] = (all * 100 / (perRank * 5)).ToString(), ["touch_list"] = ranks,
				});
			}
			answer["touchstatus_list"] = list;
			if (req.Flag("get_playdata")) {
				answer["play_data"] = PlayData(p);
			}
			return answer;
		}
	}
}
