// Stand-in for the game's PHP server: the calls of my room
// (the room's data, the tutorial step, the take-over password, the one-time presents, the login bonus panels, the news page).
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		private void AddMyRoomHandlers()
		{
			handlers["myroom/start_myroom.php"] = StartMyRoom;
			handlers["general/set_tutorial.php"] = SetTutorial;
			handlers["regist/start_password.php"] = StartPassword;
			handlers["regist/set_default_present.php"] = SetDefaultPresent;
			handlers["regist/check_default_present.php"] = CheckDefaultPresent;
			handlers["title/start_listpanel.php"] = StartListPanel;
		}

		//===============================================
		//	My room
		//===============================================

		// -> the parts asked for (get_player, get_playerstatus), info_num (number, unread news), present_num (string,
		// presents not received), bbs_flag (number), code [{code_id (number), code_key, url}],
		// campaign [{id (number), campaign_key, type (string), open_flag (number)}],
		// play_data {cha_hal: {clear_flag, impression_level}, ...}, rungame_state {hal_run_point (number), ...}
		private JsonObject StartMyRoom(Request req)
		{
			Player p = FindPlayer(req["player_id"]);
			if (p == null) {
				return Error("EN_018");
			}
			JsonObject answer = AddRequested(Ok(), req, p);
			answer["info_num"] = System.Math.Max(0, Settings.News.Count - p.InfoRead);
			answer["present_num"] = p.Presents.Count(x => !x.Received).ToString();
			answer["bbs_flag"] = Settings.BbsFlag;
			answer["code"] = new JsonArray(Settings.Codes.Select(c => (JsonNode)new JsonObject {
				["code_id"] = c.CodeId, ["code_key"] = c.CodeKey, ["url"] = c.Url,
			}).ToArray());
			answer["campaign"] = new JsonArray(Settings.Campaigns.Select(c => (JsonNode)new JsonObject {
				["id"] = c.Id, ["campaign_key"] = c.CampaignKey, ["type"] = c.Type.ToString(), ["open_flag"] = c.OpenFlag,
			}).ToArray());
			var playData = new JsonObject();
			var rungame = new JsonObject();
			foreach (string key in HeroineKeys) {
				HeroineState h;
				if (!p.Heroines.TryGetValue(key, out h)) {
					h = new HeroineState();
				}
				playData[key] = new JsonObject { ["clear_flag"] = h.ClearFlag.ToString(), ["impression_level"] = h.ImpressionLevel.ToString() };
				rungame[key.Substring(4) + "_run_point"] = h.RunPoint;
			}
			answer["play_data"] = playData;
			answer["rungame_state"] = rungame;
			return answer;
		}

		// the heroines' keys (the client's defineManagerScript.CharacterKey)
		private static readonly string[] HeroineKeys = { "cha_hal", "cha_miy", "cha_sak", "cha_hib", "cha_kyo" };

		// tutorial (number in a string) -> kept as the player's tutorial progress
		private JsonObject SetTutorial(Request req)
		{
			Player p = FindPlayer(req["player_id"]);
			if (p == null) {
				return Error("EN_018");
			}
			int tutorial;
			if (!int.TryParse(req["tutorial"], out tutorial)) {
				return Error("EN_003");
			}
			p.Tutorial = tutorial;
			return Ok();
		}

		//===============================================
		//	My data: the take-over password and the one-time presents
		//===============================================

		// -> login_password
		private JsonObject StartPassword(Request req)
		{
			Player p = FindPlayer(req["player_id"]);
			if (p == null) {
				return Error("EN_018");
			}
			JsonObject answer = Ok();
			answer["login_password"] = p.Password;
			return answer;
		}

		// default_present_key -> its present goes to the box the first time; later claims change nothing
		// unknown key -> EN_003
		private JsonObject SetDefaultPresent(Request req)
		{
			Player p = FindPlayer(req["player_id"]);
			if (p == null) {
				return Error("EN_018");
			}
			string key = req["default_present_key"];
			Present present;
			if (!Settings.DefaultPresents.TryGetValue(key, out present)) {
				return Error("EN_003");
			}
			if (!p.DefaultPresents.Contains(key)) {
				p.DefaultPresents.Add(key);
				GivePresent(p, present.ItemKey, present.Num, present.Message);
			}
			return Ok();
		}

		// default_present_key_list "a,b" -> check_default_present_list [{default_present_key, state (number: 0 not yet, 1 given)}]
		private JsonObject CheckDefaultPresent(Request req)
		{
			Player p = FindPlayer(req["player_id"]);
			if (p == null) {
				return Error("EN_018");
			}
			var list = new JsonArray();
			foreach (string key in req["default_present_key_list"].Split(',').Where(k => k.Length > 0)) {
				list.Add(new JsonObject { ["default_present_key"] = key, ["state"] = p.DefaultPresents.Contains(key) ? 1 : 0 });
			}
			JsonObject answer = Ok();
			answer["check_default_present_list"] = list;
			return answer;
		}

		public void GivePresent(Player p, string itemKey, int num, string message)
		{
			int id = p.Presents.Count == 0 ? 1 : p.Presents.Max(x => x.Id) + 1;
			p.Presents.Add(new Present { Id = id, ItemKey = itemKey, Num = num, Message = message });
		}

		//===============================================
		//	Login bonus panels
		//===============================================

		// -> panel_data [{id, cg_key, file_path, open_date, close_date, panel_list, type ("1": the bonus the player has not claimed)}]
		private JsonObject StartListPanel(Request req)
		{
			Player p = FindPlayer(req["player_id"]);
			if (p == null) {
				return Error("EN_018");
			}
			JsonObject answer = Ok();
			answer["panel_data"] = new JsonArray(Settings.LoginPanels.Select(x => (JsonNode)new JsonObject {
				["id"] = x.Id, ["cg_key"] = x.CgKey, ["file_path"] = x.FilePath, ["open_date"] = x.OpenDate,
				["close_date"] = x.CloseDate, ["panel_list"] = x.PanelList, ["type"] = x.Id == p.LoginBonusPanel ? "1" : "0",
			}).ToArray());
			return answer;
		}

		//===============================================
		//	The news page (opened in the web view; not JSON)
		//===============================================

		// GET webview/information.php?player_id=... -> an HTML page of the news; the player has read them all
		private string InformationPage(string playerId)
		{
			var html = new StringBuilder("<html><body><h1>お知らせ</h1>");
			lock (StateLock) {
				foreach (News n in Settings.News) {
					html.Append("<h2>" + WebUtility.HtmlEncode(n.Date + " " + n.Title) + "</h2><p>" + WebUtility.HtmlEncode(n.Body) + "</p>");
				}
				Player p = FindPlayer(playerId);
				if (p != null) {
					p.InfoRead = Settings.News.Count;
				}
			}
			return html.Append("</body></html>").ToString();
		}
	}
}
