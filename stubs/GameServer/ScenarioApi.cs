// Stand-in for the game's PHP server: the calls of the scenario mode (the end of a scenario: the heroine's
// chapter moves on, the clear reward, the scenario memories). The tutorial progress goes through title/check_login.php (TitleApi.cs).
using System.Collections.Generic;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace GameServer
{
	/// <summary>
	/// Data/scenario.json: the reward for seeing a heroine's next chapter for the first time
	/// </summary>
	public class ScenarioSettings
	{
		public ScenarioReward ClearReward { get; set; } = new ScenarioReward();
	}

	public class ScenarioReward
	{
		public string Title { get; set; } = string.Empty;
		public string ItemKey { get; set; } = string.Empty;
		public int Num { get; set; }
		public string Msg { get; set; } = string.Empty;
	}

	public partial class Server
	{
		public ScenarioSettings ScenarioSettings { get; private set; }

		private void AddScenarioHandlers()
		{
			ScenarioSettings = ReadFile<ScenarioSettings>("scenario.json");
			handlers["adv/end_scenario.php"] = EndScenario;
		}

		// a heroine's chapter: w_ + hal/miy/sak/hib/kyo + level (the client's Scene_ScenarioStartManager.MakeScenarioName);
		// a campaign's chapter: campaign key + _hal ... + level (MakeScenarioNameCp)
		private static readonly Regex MainScenarioKey = new Regex("^w_(hal|miy|sak|hib|kyo)([0-9]{3})$");
		private static readonly Regex CampaignScenarioKey = new Regex("^(.+)_(hal|miy|sak|hib|kyo)([0-9]{3})$");

		// scenario_key (the label played) -> for a heroine's chapter: character_key (cha_hal ...), scenario_level (string,
		// her last chapter seen); the next chapter moves scenario_level on and gives the clear reward once:
		// clear_reward [{title, item_key, name, num (number), msg}], the item added to the player's items.
		// A campaign's next chapter of a heroine moves her campaign level on (CampaignLevels; campaign/start_campaign_move.php);
		// other labels (w_op, ...) -> nothing more. A scenario seen the first time joins the scenario memories, new
		// (history/start_scenario_history.php). Empty scenario_key -> EN_003
		private JsonObject EndScenario(Request req)
		{
			Player p = FindPlayer(req["player_id"]);
			if (p == null) {
				return Error("EN_018");
			}
			if (req["scenario_key"].Length == 0) {
				return Error("EN_003");
			}
			JsonObject answer = Ok();
			Match m = MainScenarioKey.Match(req["scenario_key"]);
			if (!m.Success) {
				Match cp = CampaignScenarioKey.Match(req["scenario_key"]);
				if (cp.Success && FindCampaign(cp.Groups[1].Value) != null) {
					if (!p.CampaignLevels.ContainsKey(cp.Groups[1].Value)) {
						p.CampaignLevels[cp.Groups[1].Value] = new Dictionary<string, int>();
					}
					Dictionary<string, int> levels = p.CampaignLevels[cp.Groups[1].Value];
					levels.TryGetValue("cha_" + cp.Groups[2].Value, out int level);
					if (int.Parse(cp.Groups[3].Value) == level + 1) {
						levels["cha_" + cp.Groups[2].Value] = level + 1;
					}
				}
				AddScenarioMemory(p, req["scenario_key"]);
				return answer;
			}
			string key = "cha_" + m.Groups[1].Value;
			HeroineState h = Heroine(p, key);
			if (int.Parse(m.Groups[2].Value) == h.ScenarioLevel + 1) {
				h.ScenarioLevel++;
				AddScenarioMemory(p, req["scenario_key"]);
				ScenarioReward reward = ScenarioSettings.ClearReward;
				AddItem(p, reward.ItemKey, reward.Num);
				answer["clear_reward"] = new JsonArray(new JsonObject {
					["title"] = reward.Title, ["item_key"] = reward.ItemKey, ["name"] = Items[reward.ItemKey].Name,
					["num"] = reward.Num, ["msg"] = reward.Msg,
				});
			}
			answer["character_key"] = key;
			answer["scenario_level"] = h.ScenarioLevel.ToString();
			return answer;
		}

		// a scenario not among the player's scenario memories joins them, new until the gallery is left
		private static void AddScenarioMemory(Player p, string key)
		{
			if (!p.Memories.ContainsKey("scenario")) {
				p.Memories["scenario"] = new List<string>();
			}
			if (!p.Memories["scenario"].Contains(key)) {
				p.Memories["scenario"].Add(key);
				p.NewMemories.Add(key);
			}
		}
	}
}
