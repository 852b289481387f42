// Stand-in for the game's PHP server: the calls of my room
// (the room's data, the tutorial step, the take-over password, the one-time presents, the login bonus panels, the news page)
// and of its windows (present box, coin history, serial codes, inquiry, inviting friends).
using System;
using System.Collections.Generic;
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
			handlers["myroom/start_presentbox.php"] = StartPresentBox;
			handlers["myroom/process_present.php"] = ProcessPresent;
			handlers["history/start_coin_history.php"] = StartCoinHistory;
			handlers["regist/start_code.php"] = StartCode;
			handlers["regist/set_code.php"] = SetCode;
			handlers["myroom/start_mail.php"] = StartFriend;
			handlers["regist/start_friend.php"] = StartFriend;
		}

		//===============================================
		//	My room
		//===============================================

		// -> the parts asked for (get_player, get_playerstatus), info_num (number, unread news), present_num (string,
		// presents not received), bbs_flag (number), code [{code_id (number), code_key, url}],
		// campaign [{id (number), campaign_key, type (string), open_flag (number)}],
		// play_data (Server.PlayData), rungame_state {hal_run_point (number), ...}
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
			var rungame = new JsonObject();
			foreach (string key in HeroineKeys) {
				rungame[key.Substring(4) + "_run_point"] = Heroine(p, key).RunPoint;
			}
			answer["play_data"] = PlayData(p);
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
		//	Present box
		//===============================================

		// deliveried_flag ("0" not received, "1" received), offset, row_count
		// -> total (string), present_list [{present_id, item_key, item_name, msg, num, created}] (strings), newest first
		private JsonObject StartPresentBox(Request req)
		{
			Player p = FindPlayer(req["player_id"]);
			if (p == null) {
				return Error("EN_018");
			}
			int offset, rowCount;
			if (!int.TryParse(req["offset"], out offset) || !int.TryParse(req["row_count"], out rowCount)) {
				return Error("EN_003");
			}
			bool received = req["deliveried_flag"] == "1";
			List<Present> presents = p.Presents.Where(x => x.Received == received).OrderByDescending(x => x.Id).ToList();
			JsonObject answer = Ok();
			answer["total"] = presents.Count.ToString();
			answer["present_list"] = new JsonArray(presents.Skip(offset).Take(rowCount).Select(x => (JsonNode)new JsonObject {
				["present_id"] = x.Id.ToString(), ["item_key"] = x.ItemKey, ["item_name"] = ItemName(x.ItemKey),
				["msg"] = x.Message, ["num"] = x.Num.ToString(), ["created"] = x.Created,
			}).ToArray());
			return answer;
		}

		// present_id ("0": all not received) -> the presents go to the player's items; ok, ng (numbers)
		// an id that is not in the box, or already received -> EN_004
		private JsonObject ProcessPresent(Request req)
		{
			Player p = FindPlayer(req["player_id"]);
			if (p == null) {
				return Error("EN_018");
			}
			string id = req["present_id"];
			List<Present> presents = p.Presents.Where(x => !x.Received && (id == "0" || x.Id.ToString() == id)).ToList();
			if (id != "0" && presents.Count == 0) {
				return Error("EN_004", "プレゼントエラー", "このプレゼントは受け取れません。");
			}
			int ng = 0;
			foreach (Present x in presents) {
				if (!Items.ContainsKey(x.ItemKey)) {
					ng++;
					continue;
				}
				AddItem(p, x.ItemKey, x.Num);
				x.Received = true;
				x.Created = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
			}
			JsonObject answer = Ok();
			answer["ok"] = presents.Count - ng;
			answer["ng"] = ng;
			return answer;
		}

		private string ItemName(string itemKey)
		{
			ItemData item;
			return Items.TryGetValue(itemKey, out item) ? item.Name : itemKey;
		}

		//===============================================
		//	Coin history
		//===============================================

		// -> pay_coin_history, free_coin_history: {"yyyy-MM": [{date, pay_coin or free_coin (string)}, ...], ...}
		private JsonObject StartCoinHistory(Request req)
		{
			Player p = FindPlayer(req["player_id"]);
			if (p == null) {
				return Error("EN_018");
			}
			JsonObject answer = Ok();
			foreach (string kind in new[] { "pay", "free" }) {
				var months = new JsonObject();
				foreach (CoinRecord r in p.CoinHistory.Where(x => x.Kind == kind)) {
					string month = r.Date.Substring(0, 7);
					if (!months.ContainsKey(month)) {
						months[month] = new JsonArray();
					}
					months[month].AsArray().Add(new JsonObject { ["date"] = r.Date, [kind + "_coin"] = r.Coin.ToString() });
				}
				answer[kind + "_coin_history"] = months;
			}
			return answer;
		}

		//===============================================
		//	Serial codes
		//===============================================

		// -> code_list [{code_id (number), code_key}]: the serial code campaigns
		private JsonObject StartCode(Request req)
		{
			JsonObject answer = Ok();
			answer["code_list"] = new JsonArray(Settings.Codes.Select(c => (JsonNode)new JsonObject {
				["code_id"] = c.CodeId, ["code_key"] = c.CodeKey,
			}).ToArray());
			return answer;
		}

		// code_id, code -> the code's item goes to the player's items; achievement_data [{name, num (number)}]
		// a code the campaign does not know, or one the player has entered already -> EN_004
		private JsonObject SetCode(Request req)
		{
			Player p = FindPlayer(req["player_id"]);
			if (p == null) {
				return Error("EN_018");
			}
			string code = req["code"].Trim();
			SerialCode campaign = Settings.Codes.FirstOrDefault(c => c.CodeId.ToString() == req["code_id"] && c.Serials.Contains(code));
			if (campaign == null) {
				return Error("EN_004", "シリアルコードエラー", "入力されたシリアルコードは使えません。");
			}
			if (p.UsedSerials.Contains(code)) {
				return Error("EN_004", "シリアルコードエラー", "このシリアルコードはすでに使われています。");
			}
			p.UsedSerials.Add(code);
			AddItem(p, campaign.ItemKey, campaign.Num);
			JsonObject answer = Ok();
			answer["achievement_data"] = new JsonArray(new JsonObject { ["name"] = ItemName(campaign.ItemKey), ["num"] = campaign.Num });
			return answer;
		}

		//===============================================
		//	Inquiry and inviting friends
		//===============================================

		// -> invite_code (the player's own, to hand to friends), and the parts asked for (get_player)
		private JsonObject StartFriend(Request req)
		{
			Player p = FindPlayer(req["player_id"]);
			if (p == null) {
				return Error("EN_018");
			}
			JsonObject answer = AddRequested(Ok(), req, p);
			answer["invite_code"] = p.InviteCode;
			return answer;
		}

		//===============================================
		//	The news page (opened in the web view; not JSON)
		//===============================================

		// GET webview/help.php, webview/inquiry.php -> a page saying what it is and who asks (the query)
		public string WebPage(string path, string query)
		{
			var fields = System.Web.HttpUtility.ParseQueryString(query);
			if (path == "webview/information.php") {
				return InformationPage(fields["player_id"]);
			}
			string title = path == "webview/help.php" ? "ヘルプ" : path == "webview/inquiry.php" ? "お問い合わせ" : null;
			if (title == null) {
				return null;
			}
			return "<html><body><h1>" + title + "</h1><p>" + WebUtility.HtmlEncode(string.Join(" ", fields.AllKeys.Select(k => k + "=" + fields[k]))) + "</p></body></html>";
		}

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
