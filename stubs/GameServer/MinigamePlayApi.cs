// Stand-in for the game's PHP server: the calls of the minigame's run (start, continue, end) and of a campaign's run.
// A run spends the bet fukubiki points, is known by its code, and ends with the rewards of the stages cleared.
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		// campaign fragments: coins for one fragment
		private const int RateFragment = 10;

		private void AddMinigamePlayHandlers()
		{
			handlers["rungame/start_run.php"] = StartRun;
			handlers["rungame/continue_run.php"] = ContinueRun;
			handlers["rungame/end_run.php"] = EndRun;
			handlers["campaign_gate/start_campaign_run.php"] = StartCampaignRun;
			handlers["campaign_gate/end_campaign_run.php"] = EndCampaignRun;
		}

		//===============================================
		//	Run
		//===============================================

		// character_key, area, use_ticket (the bet) -> the heroine's fukubiki points go down by the bet, a run opens: code (kept with the bet);
		// fewer points than the bet -> EN_003 (TITLE 福引ポイントエラー)
		private JsonObject StartRun(Request req)
		{
			Player p = FindPlayer(req["player_id"]);
			if (p == null) {
				return Error("EN_018");
			}
			JsonObject error = SpendRunPoint(p, req);
			if (error != null) {
				return error;
			}
			p.RunCode = "run" + p.PlayerId + DateTime.Now.Ticks;
			p.RunBet = Math.Max(1, ParseInt(req["use_ticket"]));
			JsonObject answer = Ok();
			answer["code"] = p.RunCode;
			return answer;
		}

		// character_key, area, use_ticket -> the bet is spent again to go on after a game over; fewer points -> EN_003
		private JsonObject ContinueRun(Request req)
		{
			Player p = FindPlayer(req["player_id"]);
			if (p == null) {
				return Error("EN_018");
			}
			return SpendRunPoint(p, req) ?? Ok();
		}

		// character_key, area, stage (the last stage cleared), scoa, code (the run's code + md5("app_" + bet))
		// -> reward_data [{name, num (string), rank (number), get_flag (number, 1: sent to the present box; never here)}],
		// one a stage of the area up to stage: the stage's reward of rank bet - 1 (gold at most); a reward that is an item is added to
		// the items. high_scoa_flag (number) 1 when scoa beats the area's best (kept). The run closes.
		// No open run or a code not the run's -> EN_003
		private JsonObject EndRun(Request req)
		{
			Player p = FindPlayer(req["player_id"]);
			if (p == null) {
				return Error("EN_018");
			}
			if (string.IsNullOrEmpty(p.RunCode) || req["code"] != p.RunCode + Md5("app_" + p.RunBet)) {
				return Error("EN_003");
			}
			int rank = Math.Min(2, p.RunBet - 1);
			int area = int.Parse(req["area"]);
			int stage = int.Parse(req["stage"]);
			var rewards = new JsonArray();
			for (int s = 0; s < stage && s < Minigame.RewardList[area - 1].Count; s++) {
				MinigameReward reward = Minigame.RewardList[area - 1][s].FirstOrDefault(r => r.Rank == rank) ?? Minigame.RewardList[area - 1][s][0];
				ItemData item = Items.Values.FirstOrDefault(i => i.Name == reward.Name);
				if (item != null) {
					AddItem(p, item.ItemKey, 1);
				}
				rewards.Add(new JsonObject { ["name"] = reward.Name, ["num"] = "1", ["rank"] = reward.Rank, ["get_flag"] = 0 });
			}
			long score = long.Parse(req["scoa"]);
			RunScore best = RunScoreOf(p, req["area"]);
			bool high = score > best.HighScore;
			if (high) {
				p.RunScores[req["area"]] = new RunScore { HighScore = (int)score, CharacterKey = req["character_key"] };
			}
			p.RunCode = string.Empty;
			JsonObject answer = Ok();
			answer["reward_data"] = rewards;
			answer["high_scoa_flag"] = high ? 1 : 0;
			return answer;
		}

		//===============================================
		//	Campaign run
		//===============================================

		// campaign_key, character_key, use_ticket -> the campaign's fukubiki points go down by the bet, a run opens: code;
		// fewer points -> EN_003
		private JsonObject StartCampaignRun(Request req)
		{
			Player p = FindPlayer(req["player_id"]);
			if (p == null) {
				return Error("EN_018");
			}
			int bet = Math.Max(1, ParseInt(req["use_ticket"]));
			int point = CampaignRunPoint(p, req["campaign_key"]);
			if (point < bet) {
				return Error("EN_003", "福引ポイントエラー", "福引ポイントが足りません。");
			}
			p.CampaignRunPoints[req["campaign_key"]] = point - bet;
			p.RunCode = "camp" + p.PlayerId + DateTime.Now.Ticks;
			p.RunBet = bet;
			JsonObject answer = Ok();
			answer["code"] = p.RunCode;
			return answer;
		}

		// campaign_key, character_key, code (the run's code + md5("app_" + coin)), scoa, coin, clear_flag -> the score goes to the heroine's points of the campaign,
		// the fragments (coin x magnification / 10) to her pieces.
		// fragment_info {rank (bet - 1 when cleared, else 0), magnification ("1.0", "1.5", "2.0": cleared), view_scoa, view_coin,
		// rate_fragment, fragment (numbers), use_ticket (string)}, total_scoa / total_rank (the player's points of the campaign and place),
		// chara_scoa / chara_rank (with this heroine), campaign_rungame_state {run_point}. No open run or another code -> EN_003
		private JsonObject EndCampaignRun(Request req)
		{
			Player p = FindPlayer(req["player_id"]);
			if (p == null) {
				return Error("EN_018");
			}
			if (string.IsNullOrEmpty(p.RunCode) || req["code"] != p.RunCode + Md5("app_" + req["coin"])) {
				return Error("EN_003");
			}
			string campaign = req["campaign_key"];
			string heroine = req["character_key"];
			bool clear = req.Flag("clear_flag");
			int rank = clear ? Math.Min(2, p.RunBet - 1) : 0;
			double magnification = clear ? 1 + rank * 0.5 : 1;
			int score = ParseInt(req["scoa"]);
			int coin = ParseInt(req["coin"]);
			int fragment = (int)(coin * magnification) / RateFragment;
			if (!p.CampaignPoints.ContainsKey(campaign)) {
				p.CampaignPoints[campaign] = new System.Collections.Generic.Dictionary<string, int>();
			}
			var points = p.CampaignPoints[campaign];
			int old;
			points.TryGetValue(heroine, out old);
			points[heroine] = old + score;
			Heroine(p, heroine).Piece += fragment;
			p.RunCode = string.Empty;
			Func<Player, int> total = other => other.CampaignPoints.TryGetValue(campaign, out var x) ? x.Values.Sum() : 0;
			Func<Player, int> chara = other => other.CampaignPoints.TryGetValue(campaign, out var x) && x.TryGetValue(heroine, out int v) ? v : 0;
			JsonObject answer = Ok();
			answer["fragment_info"] = new JsonObject {
				["rank"] = rank, ["magnification"] = magnification.ToString("0.0"), ["view_scoa"] = score, ["view_coin"] = coin,
				["rate_fragment"] = RateFragment, ["fragment"] = fragment, ["use_ticket"] = p.RunBet.ToString(),
			};
			answer["total_scoa"] = total(p);
			answer["total_rank"] = 1 + Players.Values.Count(other => total(other) > total(p));
			answer["chara_scoa"] = chara(p);
			answer["chara_rank"] = 1 + Players.Values.Count(other => chara(other) > chara(p));
			answer["campaign_rungame_state"] = new JsonObject { ["run_point"] = CampaignRunPoint(p, campaign) };
			return answer;
		}

		//===============================================
		//	Parts
		//===============================================

		// the heroine character_key spends use_ticket fukubiki points (null), or EN_003 when she has fewer
		private JsonObject SpendRunPoint(Player p, Request req)
		{
			if (!HeroineKeys.Contains(req["character_key"])) {
				return Error("EN_003");
			}
			HeroineState h = Heroine(p, req["character_key"]);
			int bet = Math.Max(1, ParseInt(req["use_ticket"]));
			if (h.RunPoint < bet) {
				return Error("EN_003", "福引ポイントエラー", "福引ポイントが足りません。");
			}
			h.RunPoint -= bet;
			return null;
		}

		private static int ParseInt(string s)
		{
			int n;
			return int.TryParse(s, out n) ? n : 0;
		}

		private static string Md5(string s)
		{
			return string.Concat(MD5.HashData(Encoding.UTF8.GetBytes(s)).Select(b => b.ToString("x2")));
		}
	}
}
