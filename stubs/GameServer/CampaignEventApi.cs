// Stand-in for the game's PHP server: the calls of the campaign events (the campaign's location move, the campaign's
// touch mode with its slot, and the cheer battle's rewards). The move itself is adv/process_move.php (LocationMoveApi.cs),
// the heroines' ranking campaign/start_campaign_character_ranking.php (RankingApi.cs), the tutorial general/set_tutorial.php (MyRoomApi.cs).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	/// <summary>
	/// Data/campaign.json: the slot's items and the item each touch of a visit gets (in order, again from the start
	/// after the last), the action points three recovery items give, and each campaign's rewards
	/// </summary>
	public class CampaignEventSettings
	{
		public List<SlotItem> SlotItems { get; set; } = new List<SlotItem>();
		public List<string> SlotOrder { get; set; } = new List<string>();
		public int SlotRecover { get; set; } = 1;
		public Dictionary<string, CampaignRewards> Rewards { get; set; } = new Dictionary<string, CampaignRewards>();
	}

	// SlotItemType: 1 RecoverActionPoint, 2 Fever
	public class SlotItem
	{
		public string SlotItemKey { get; set; } = string.Empty;
		public int SlotItemType { get; set; }
		public string Texture { get; set; } = string.Empty;
	}

	public class CampaignRewards
	{
		public string PresentDate { get; set; } = string.Empty;
		// a heroine's points reached (each heroine the same), her rank, the rank of all points
		public List<CampaignReward> PointRewards { get; set; } = new List<CampaignReward>();
		public List<CampaignReward> RankRewards { get; set; } = new List<CampaignReward>();
		public List<CampaignReward> TotalRankRewards { get; set; } = new List<CampaignReward>();
	}

	public class CampaignReward
	{
		public int Point { get; set; }
		public int MaxRank { get; set; }
		public int MinRank { get; set; }
		public string ItemKey { get; set; } = string.Empty;
		public int Num { get; set; }
	}

	/// <summary>
	/// A visit in the campaign's touch mode: the touch mode's visit, the campaign, and the slot (item types in it, fever)
	/// </summary>
	public class CampaignTouchVisit : TouchVisit
	{
		public string Campaign = string.Empty;
		public List<int> Slot = new List<int>();
		public bool Fever;
	}

	public partial class Server
	{
		// the campaign's touches are levels 1001.. (the touch mode's 11..)
		private const int CampaignTouchLevels = 990;

		public CampaignEventSettings CampaignEventSettings { get; private set; }
		// player id -> the visit in the campaign's touch mode
		public Dictionary<string, CampaignTouchVisit> CampaignTouchVisits { get; } = new Dictionary<string, CampaignTouchVisit>();

		private void AddCampaignEventHandlers()
		{
			CampaignEventSettings = ReadFile<CampaignEventSettings>("campaign.json");
			handlers["campaign/start_campaign_move.php"] = StartCampaignMove;
			handlers["campaign/start_campaign_touch.php"] = StartCampaignTouch;
			handlers["campaign/process_campaign_touch.php"] = ProcessCampaignTouch;
			handlers["campaign/end_campaign_touch.php"] = EndCampaignTouch;
			handlers["campaign/start_campaign_reward.php"] = StartCampaignReward;
		}

		// a campaign the game has (Data/game.json campaigns), or null
		private Campaign FindCampaign(string key)
		{
			return Settings.Campaigns.FirstOrDefault(c => c.CampaignKey == key);
		}

		//===============================================
		//	The campaign's location move
		//===============================================

		// campaign_key -> as adv/start_move.php (the parts asked for, play_data, moveitem_data), and
		// character_list [{character_key, level (number, chapters of her campaign story seen, adv/end_scenario.php), point (number, the
		// player's campaign points with her; 100 a level)}]; a campaign the game does not have -> EN_003
		private JsonObject StartCampaignMove(Request req)
		{
			if (FindCampaign(req["campaign_key"]) == null) {
				return Error("EN_003");
			}
			JsonObject answer = StartMove(req);
			Player p = FindPlayer(req["player_id"]);
			if (p == null) {
				return answer;
			}
			Dictionary<string, int> points = CampaignPoints(p, req["campaign_key"]);
			p.CampaignLevels.TryGetValue(req["campaign_key"], out Dictionary<string, int> levels);
			answer["character_list"] = new JsonArray(HeroineKeys.Select(key => (JsonNode)new JsonObject {
				["character_key"] = key, ["level"] = levels != null && levels.TryGetValue(key, out int level) ? level : 0,
				["point"] = points.TryGetValue(key, out int point) ? point : 0,
			}).ToArray());
			return answer;
		}

		//===============================================
		//	The campaign's touch mode
		//===============================================

		// campaign_key and the fields of touch/start_touchmode.php -> its answer (TouchModeApi.cs) with the touches
		// moved from touch_root_data to c_touch_root_data as levels 1001 .. 1000+touch_count, and
		// c_impression_level, c_impression (numbers: her campaign points / impression_max and the rest), c_impression_total
		// (string: her campaign points), present_item_flag (number, 1: presents may be given),
		// slot_list [{slot_item_key, slot_item_type (number), texture}] the slot item of each touch (level 1001 first);
		// a campaign the game does not have -> EN_003
		private JsonObject StartCampaignTouch(Request req)
		{
			Player p = FindPlayer(req["player_id"]);
			if (p == null) {
				return Error("EN_018");
			}
			if (FindCampaign(req["campaign_key"]) == null) {
				return Error("EN_003");
			}
			JsonObject answer = StartTouchMode(req);
			TouchVisit touch = TouchVisits[p.PlayerId];
			TouchVisits.Remove(p.PlayerId);
			var visit = new CampaignTouchVisit { Heroine = touch.Heroine, Place = touch.Place, Campaign = req["campaign_key"] };
			JsonObject table = answer["touch_root_data"].AsObject();
			var campaignTable = new JsonObject();
			foreach (var level in touch.Table) {
				bool isTouch = level.Key >= 11 && level.Key <= 100;
				visit.Table[isTouch ? level.Key + CampaignTouchLevels : level.Key] = level.Value;
				if (isTouch) {
					JsonNode node = table[level.Key.ToString()];
					table.Remove(level.Key.ToString());
					campaignTable[(level.Key + CampaignTouchLevels).ToString()] = node;
				}
			}
			CampaignTouchVisits[p.PlayerId] = visit;

			int points = CampaignPoints(p, visit.Campaign).TryGetValue(visit.Heroine, out int point) ? point : 0;
			answer["c_touch_root_data"] = campaignTable;
			answer["c_impression_level"] = points / TouchSettings.ImpressionMax;
			answer["c_impression"] = points % TouchSettings.ImpressionMax;
			answer["c_impression_total"] = points.ToString();
			answer["present_item_flag"] = 1;
			answer["slot_list"] = new JsonArray(Enumerable.Range(0, TouchSettings.TouchCount).Select(i => {
				SlotItem item = SlotItemOf(1001 + i);
				return (JsonNode)new JsonObject { ["slot_item_key"] = item.SlotItemKey, ["slot_item_type"] = item.SlotItemType, ["texture"] = item.Texture };
			}).ToArray());
			return answer;
		}

		private SlotItem SlotItemOf(int level)
		{
			string key = CampaignEventSettings.SlotOrder[(level - 1001) % CampaignEventSettings.SlotOrder.Count];
			return CampaignEventSettings.SlotItems.First(s => s.SlotItemKey == key);
		}

		// c_touch_root_data {level: {type, time}} (the touches since the last call) -> each touch costs one action point,
		// adds its up_point to her campaign points and collects its reaction (an achievement_checkpoint reached gives
		// achievement_data, as touch/process_touchmode.php); the touch that finds the surprise gives its item (surprise_data);
		// each touch of a part (types 3..7) puts its slot item in the slot (three at most, the oldest goes): three
		// RecoverActionPoint give slot_recover action points back and the slot empties, three Fever stop the slot for the
		// visit; touch_end "1" ends the visit. -> the parts asked for (get_playerstatus)
		// no visit -> EN_003; c_touch_root_data not JSON -> EN_003
		private JsonObject ProcessCampaignTouch(Request req)
		{
			Player p = FindPlayer(req["player_id"]);
			if (p == null) {
				return Error("EN_018");
			}
			CampaignTouchVisit visit;
			if (!CampaignTouchVisits.TryGetValue(p.PlayerId, out visit)) {
				return Error("EN_003");
			}
			JsonNode posted;
			try {
				posted = JsonNode.Parse(req["c_touch_root_data"].Length == 0 ? "{}" : req["c_touch_root_data"]);
			}
			catch (System.Text.Json.JsonException) {
				posted = null;
			}
			JsonObject touches = posted is JsonArray empty && empty.Count == 0 ? new JsonObject() : posted as JsonObject;
			if (touches == null) {
				return Error("EN_003");
			}
			if (!p.CampaignPoints.ContainsKey(visit.Campaign)) {
				p.CampaignPoints[visit.Campaign] = new Dictionary<string, int>();
			}
			Dictionary<string, int> points = p.CampaignPoints[visit.Campaign];
			JsonObject answer = Ok();
			foreach (var touch in touches.OrderBy(t => int.Parse(t.Key))) {
				int level = int.Parse(touch.Key);
				int type = int.Parse((string)touch.Value["type"]);
				Dictionary<int, (string key, int up)> types;
				(string key, int up) reaction;
				if (level <= 1000 || !visit.Table.TryGetValue(level, out types) || !types.TryGetValue(type, out reaction)) {
					continue;
				}
				p.Hp = Math.Max(0, p.Hp - 1);
				points.TryGetValue(visit.Heroine, out int point);
				points[visit.Heroine] = point + reaction.up;
				if (!p.TouchReactions.Contains(reaction.key)) {
					p.TouchReactions.Add(reaction.key);
					int count = p.TouchReactions.Count(k => k.StartsWith(visit.Heroine.Substring(4) + "_"));
					if (TouchSettings.AchievementCheckpoint.Split(',').Contains(count.ToString())) {
						visit.Reward = new JsonObject { ["clear_reward"] = new JsonArray(GiveTouchItem(p, TouchSettings.AchievementReward.ItemKey,
							TouchSettings.AchievementReward.Num, TouchSettings.AchievementReward.Title, TouchSettings.AchievementReward.Msg)) };
					}
				}
				if (level == 1000 + TouchSettings.Surprise.Touch) {
					GiveTouchItem(p, TouchSettings.Surprise.ItemKey, TouchSettings.Surprise.Num, TouchSettings.Surprise.Title, TouchSettings.Surprise.Msg);
					answer["surprise_data"] = new JsonObject { ["type"] = 0, ["title"] = TouchSettings.Surprise.Title, ["msg"] = TouchSettings.Surprise.Msg };
				}
				if (type >= 3 && type <= 7 && !visit.Fever) {
					SpinSlot(p, visit, SlotItemOf(level).SlotItemType);
				}
			}
			if (visit.Reward != null) {
				answer["achievement_data"] = visit.Reward.DeepClone();
				if (!answer.ContainsKey("surprise_data")) {
					visit.Reward = null;
				}
			}
			if (req.Flag("touch_end")) {
				CampaignTouchVisits.Remove(p.PlayerId);
			}
			return AddRequested(answer, req, p);
		}

		// the slot as the client's TouchCampaignSlotViewScript turns it
		private void SpinSlot(Player p, CampaignTouchVisit visit, int slotItemType)
		{
			if (visit.Slot.Count == 3) {
				visit.Slot.RemoveAt(0);
			}
			visit.Slot.Add(slotItemType);
			if (visit.Slot.Count < 3 || visit.Slot.Distinct().Count() > 1) {
				return;
			}
			if (slotItemType == 1) {
				p.Hp = Math.Min(p.MaxHp, p.Hp + CampaignEventSettings.SlotRecover);
				visit.Slot.Clear();
			}
			else if (slotItemType == 2) {
				visit.Fever = true;
			}
		}

		// -> the visit ends (nothing more)
		private JsonObject EndCampaignTouch(Request req)
		{
			Player p = FindPlayer(req["player_id"]);
			if (p == null) {
				return Error("EN_018");
			}
			CampaignTouchVisits.Remove(p.PlayerId);
			return Ok();
		}

		//===============================================
		//	The cheer battle's rewards
		//===============================================

		// campaign_key -> campaign_data {view_start_date, view_end_date, view_present_date},
		// character_reward_list {cha_hal: {ranking_data {rank (-1: not ranked), point}, point_reward_list [{point, get_state
		// (1: the player's points with her reached it), item_list [{item_name, num}]}], rank_reward_list [{max_rank, min_rank,
		// item_list}]}, ...}, total_rank_reward_list [...], total_ranking_data {rank, point} (numbers);
		// the rewards the player has earned go to the present box, each once: a point reward when reached, the rank rewards
		// (her rank and the total rank within a reward's places) when the campaign has ended (open_flag 2).
		// A campaign without rewards -> EN_003
		private JsonObject StartCampaignReward(Request req)
		{
			Player p = FindPlayer(req["player_id"]);
			if (p == null) {
				return Error("EN_018");
			}
			Campaign campaign = FindCampaign(req["campaign_key"]);
			CampaignRewards rewards;
			if (campaign == null || !CampaignEventSettings.Rewards.TryGetValue(campaign.CampaignKey, out rewards)) {
				return Error("EN_003");
			}
			RankingSettings.Campaigns.TryGetValue(campaign.CampaignKey, out CampaignInfo info);
			info = info ?? new CampaignInfo();
			bool ended = campaign.OpenFlag == 2;
			JsonObject answer = Ok();
			answer["campaign_data"] = new JsonObject { ["view_start_date"] = info.StartDate, ["view_end_date"] = info.EndDate, ["view_present_date"] = rewards.PresentDate };

			var characters = new JsonObject();
			foreach (string heroine in HeroineKeys) {
				JsonObject mine = MyCampaignRanking(p, CampaignScore(campaign.CampaignKey, heroine));
				var pointRewards = new JsonArray();
				foreach (CampaignReward reward in rewards.PointRewards) {
					bool reached = (int)mine["point"] >= reward.Point;
					if (reached) {
						GiveCampaignReward(p, campaign.CampaignKey + ":" + heroine + ":point:" + reward.Point, reward);
					}
					pointRewards.Add(new JsonObject { ["point"] = reward.Point, ["get_state"] = reached ? 1 : 0, ["item_list"] = RewardItems(reward) });
				}
				characters[heroine] = new JsonObject {
					["ranking_data"] = mine, ["point_reward_list"] = pointRewards,
					["rank_reward_list"] = RankRewards(p, rewards.RankRewards, (int)mine["rank"], ended, campaign.CampaignKey + ":" + heroine),
				};
			}
			answer["character_reward_list"] = characters;
			JsonObject total = MyCampaignRanking(p, CampaignScore(campaign.CampaignKey, null));
			answer["total_rank_reward_list"] = RankRewards(p, rewards.TotalRankRewards, (int)total["rank"], ended, campaign.CampaignKey + ":total");
			answer["total_ranking_data"] = total;
			return answer;
		}

		// {rank (-1: not ranked), point} of the player in a ranking
		private JsonObject MyCampaignRanking(Player p, Score score)
		{
			return new JsonObject { ["rank"] = RankOf(p, score), ["point"] = score(p, out _) };
		}

		private JsonArray RewardItems(CampaignReward reward)
		{
			return new JsonArray(new JsonObject { ["item_name"] = Items[reward.ItemKey].Name, ["num"] = reward.Num });
		}

		// the rank rewards; the one whose places hold the player's rank goes to the box once the campaign has ended
		private JsonArray RankRewards(Player p, List<CampaignReward> rewards, int rank, bool ended, string key)
		{
			var list = new JsonArray();
			foreach (CampaignReward reward in rewards) {
				if (ended && rank >= reward.MaxRank && rank <= reward.MinRank) {
					GiveCampaignReward(p, key + ":rank:" + reward.MaxRank, reward);
				}
				list.Add(new JsonObject { ["max_rank"] = reward.MaxRank, ["min_rank"] = reward.MinRank, ["item_list"] = RewardItems(reward) });
			}
			return list;
		}

		private void GiveCampaignReward(Player p, string rewardKey, CampaignReward reward)
		{
			if (!p.CampaignRewards.Contains(rewardKey)) {
				p.CampaignRewards.Add(rewardKey);
				GivePresent(p, reward.ItemKey, reward.Num, "キャンペーンの報酬です。");
			}
		}
	}
}
