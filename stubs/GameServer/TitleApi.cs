// Stand-in for the game's PHP server: the calls of the title scene
// (app state, login, terms of use, new player, take-over, name, invite code).
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		private void AddTitleHandlers()
		{
			handlers["general/check_app_state.php"] = CheckAppState;
			handlers["title/start_title.php"] = StartTitle;
			handlers["title/check_login.php"] = CheckLogin;
			handlers["general/check_agreement.php"] = CheckAgreement;
			handlers["regist/start_agreement.php"] = StartAgreement;
			handlers["regist/set_agreement.php"] = SetAgreement;
			handlers["regist/check_player.php"] = CheckPlayer;
			handlers["regist/set_newplayer.php"] = SetNewplayer;
			handlers["regist/process_change_player.php"] = ProcessChangePlayer;
			handlers["config/set_playername_config.php"] = SetPlayernameConfig;
			handlers["regist/set_invitecode.php"] = SetInviteCode;
		}

		//===============================================
		//	App state
		//===============================================

		// -> state (number, 0 OK), game_state {mail_type (number)}
		// app_ver, dldata_ver and maintenance are left out: the client would open update or maintenance windows
		private JsonObject CheckAppState(Request req)
		{
			JsonObject answer = Ok();
			answer["state"] = 0;
			answer["game_state"] = new JsonObject { ["mail_type"] = Settings.MailType };
			return answer;
		}

		// -> nothing more (the client does not read it)
		private JsonObject StartTitle(Request req)
		{
			return Ok();
		}

		//===============================================
		//	Login
		//===============================================

		// player_id known -> the parts asked for (get_*); set_tutorial (number) keeps the tutorial progress,
		// "number,heroine key" (the location move's tutorial amulet) also makes that heroine met for sure until the next move
		// unknown -> EN_018
		private JsonObject CheckLogin(Request req)
		{
			Player p = FindPlayer(req["player_id"]);
			if (p == null) {
				return Error("EN_018");
			}
			int tutorial;
			string[] setTutorial = req["set_tutorial"].Split(',');
			if (int.TryParse(setTutorial[0], out tutorial)) {
				p.Tutorial = tutorial;
			}
			if (setTutorial.Length == 2) {
				p.MoveItemCharacter = setTutorial[1];
				p.MoveItemPlus = 100;
			}
			return AddRequested(Ok(), req, p);
		}

		// -> the parts asked for (get_*)
		private JsonObject CheckPlayer(Request req)
		{
			Player p = FindPlayer(req["player_id"]);
			if (p == null) {
				return Error("EN_018");
			}
			return AddRequested(Ok(), req, p);
		}

		//===============================================
		//	Agreements (terms of use and the rest, by type)
		//===============================================

		// type -> state (number): 1 the player has not agreed to the current version, 0 agreed; ver (string);
		// agreement_state {check: [types (numbers) whose current version the player has not agreed to]}
		private JsonObject CheckAgreement(Request req)
		{
			Player p = FindPlayer(req["player_id"]);
			if (p == null) {
				return Error("EN_018");
			}
			Agreement a;
			if (!Agreements.TryGetValue(req["type"], out a)) {
				return Error("EN_003");
			}
			string agreed;
			p.Agreed.TryGetValue(a.Type, out agreed);
			JsonObject answer = Ok();
			answer["state"] = agreed == a.Ver ? 0 : 1;
			answer["ver"] = a.Ver;
			answer["agreement_state"] = new JsonObject { ["check"] = new JsonArray(Agreements.Values
				.Where(x => !p.Agreed.TryGetValue(x.Type, out string v) || v != x.Ver).Select(x => (JsonNode)int.Parse(x.Type)).ToArray()) };
			return answer;
		}

		// type -> agreement_list {ver, document, user_check ("1" agreed to this version, else "0")}
		private JsonObject StartAgreement(Request req)
		{
			Agreement a;
			if (!Agreements.TryGetValue(req["type"], out a)) {
				return Error("EN_003");
			}
			Player p = FindPlayer(req["player_id"]);
			string agreed = null;
			if (p != null) {
				p.Agreed.TryGetValue(a.Type, out agreed);
			}
			JsonObject answer = Ok();
			answer["agreement_list"] = new JsonObject {
				["ver"] = a.Ver,
				["document"] = a.Document,
				["user_check"] = agreed == a.Ver ? "1" : "0",
			};
			return answer;
		}

		// type, ver -> keeps the version agreed
		private JsonObject SetAgreement(Request req)
		{
			Player p = FindPlayer(req["player_id"]);
			if (p == null) {
				return Error("EN_018");
			}
			if (!Agreements.ContainsKey(req["type"]) || req["ver"].Length == 0) {
				return Error("EN_003");
			}
			p.Agreed[req["type"]] = req["ver"];
			return Ok();
		}

		//===============================================
		//	New player and take-over
		//===============================================

		// -> player_id (string) of a new player made from game.json's new_player
		private JsonObject SetNewplayer(Request req)
		{
			Player p = Copy(Settings.NewPlayer);
			int last = Players.Keys.Select(id => { int n; return int.TryParse(id, out n) ? n : 0; })
				.DefaultIfEmpty(0).Max();
			p.PlayerId = System.Math.Max(last + 1, Settings.FirstPlayerId).ToString();
			p.Password = "pw" + p.PlayerId;
			p.InviteCode = "INV" + p.PlayerId;
			p.UniqueCode = req["unique_code"];
			Players[p.PlayerId] = p;

			JsonObject answer = Ok();
			answer["player_id"] = p.PlayerId;
			return answer;
		}

		// login_password: the password or the id of the player to take over
		// -> player_id, name; the player is now on the posting device (unique_code)
		// empty -> EN_003, unknown -> EN_011 (not EN_018: on the title that would read as "make a new player")
		private JsonObject ProcessChangePlayer(Request req)
		{
			string login = req["login_password"].Trim();
			if (login.Length == 0) {
				return Error("EN_003", "引き継ぎエラー", "IDを入力してください。");
			}
			Player p = Players.Values.FirstOrDefault(x => x.Password == login)
				?? FindPlayer(login);
			if (p == null) {
				return Error("EN_011", "引き継ぎエラー", "入力されたIDのプレイヤーは存在しません。");
			}
			p.UniqueCode = req["unique_code"];

			JsonObject answer = Ok();
			answer["player_id"] = p.PlayerId;
			answer["name"] = p.Name;
			return answer;
		}

		//===============================================
		//	Name and invite code
		//===============================================

		// name, action (0 check only, 1 set) -> keeps the name; the parts asked for (get_*)
		// empty name to set -> EN_106
		private JsonObject SetPlayernameConfig(Request req)
		{
			Player p = FindPlayer(req["player_id"]);
			if (p == null) {
				return Error("EN_018");
			}
			if (req["action"] != "0") {
				string name = req["name"].Trim();
				if (name.Length == 0) {
					return Error("EN_106");
				}
				p.Name = name;
			}
			return AddRequested(Ok(), req, p);
		}

		// invite_code: another player's invite code -> kept as the player's invited_code; title, msg (strings)
		// empty -> EN_003, no player has it -> EN_015, already entered one -> EN_016
		private JsonObject SetInviteCode(Request req)
		{
			Player p = FindPlayer(req["player_id"]);
			if (p == null) {
				return Error("EN_018");
			}
			string code = req["invite_code"].Trim();
			if (code.Length == 0) {
				return Error("EN_003");
			}
			if (p.InvitedCode.Length > 0) {
				return Error("EN_016");
			}
			if (!Players.Values.Any(x => x != p && x.InviteCode == code)) {
				return Error("EN_015");
			}
			p.InvitedCode = code;

			JsonObject answer = Ok();
			answer["title"] = "招待コード登録完了";
			answer["msg"] = "招待コードを登録しました。";
			return answer;
		}
	}
}
