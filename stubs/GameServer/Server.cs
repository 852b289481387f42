// Stand-in for the game's PHP server: answers the client's "xxx/yyy.php" API on 127.0.0.1 over HTTP,
// from a small game's state kept in memory and seeded from the JSON files in Data/.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using System.Web;

namespace GameServer
{
	/// <summary>
	/// The game server stand-in.
	///
	/// Request: POST {header}/{path}, an HTML form (application/x-www-form-urlencoded) with the fields
	///   unique_code, player_id, now_date, client (and api_no for the HTTPAccessType calls) and the caller's own.
	///   Query-string fields are read too. Other content types answer EN_003.
	///
	/// Answer: one JSON object, UTF-8, non-ASCII characters written as they are (no \uXXXX).
	///   success: {"API_STATE":"EN_000", ...fields of the call...}
	///   error:   {"API_STATE":"EN_0xx","TITLE":"...","MESSAGE":"..."}
	///
	/// Shapes shared by many calls. Numbers are JSON strings (the client reads .str and parses them),
	/// except where marked "number" (the client reads .n):
	///   player_data       {"player_id":"100001","name":"Haruka fan","tutorial":"0","change_name_date":"null",
	///                      "invite_code":"HARUKA01","invited_code":""}
	///                       tutorial: TutorialProgressState as a number in a string;
	///                       change_name_date: when the name may change again, "null" = any time
	///   playerstatus_data {"hp":"10","max_hp":"10","next_uptime":0,"pay_coin":"0","free_coin":"300",
	///                      "coin":"300","play_days":"30"}
	///                       next_uptime: number, seconds until the next hp point; coin = pay_coin + free_coin
	///   item_list         [{"item_key":"itm_a006","category":"1","name":"...","remarks":"...","num":"2",
	///                       "unique_flag":"0","params1":"0","params2":"0","params3":"0"}, ...]
	///                       one entry per item the player holds (num > 0), the fields stItemsParameters.CreateItemJsonData reads
	///   config_list       {"text_speed":"5","animetion":"0","sound":"0","bgm_volume":"8","voice_volume":"8",
	///                      "se_volume":"8","woman_voice":"0","man_voice":"0","quality":"0","voice_state":"0"}
	///                       the fields config/set_scenario_config.php sends (volumes and speed 1..10, flags "0" on / "1" off)
	/// A call answers those parts whose flag is posted as "1": get_player -> player_data,
	/// get_playerstatus -> playerstatus_data, get_itemlist -> item_list, get_config -> config_list.
	///
	/// Error codes (TITLE/MESSAGE as the client's SystemMesssageManagerScript has them, unless said):
	///   EN_002 unknown API (a path the stand-in does not answer)
	///   EN_003 a field missing or wrong (empty ver, unknown agreement type, empty invite code, wrong content type)
	///   EN_004 an item the player does not hold (item/process_item.php)
	///   EN_010 the stand-in failed (the exception's message)
	///   EN_011 take-over: no player has that id/password (TITLE "引き継ぎエラー")
	///   EN_015 invite code that no player has
	///   EN_016 the player has already entered an invite code
	///   EN_017 too few action points for a move (adv/process_move.php)
	///   EN_018 player_id unknown (on the title the client turns it into "createnewplayer")
	///   EN_106 empty name
	///
	/// Web view: GET /webview/information.php, help.php, inquiry.php answer HTML pages (see MyRoomApi.cs).
	/// Voice data: GET /dl/voice/{quality}/list and the files it names (see OptionsApi.cs).
	/// Debug: GET /_state answers the players as JSON (not a game path).
	/// </summary>
	public partial class Server
	{
		//===============================================
		//	State
		//===============================================

		public int Port { get; }
		public string DataFolder { get; }
		public string Address { get { return "http://127.0.0.1:" + Port; } }

		// player id -> player
		public Dictionary<string, Player> Players { get; private set; }
		// item key -> item
		public Dictionary<string, ItemData> Items { get; private set; }
		// agreement type -> document
		public Dictionary<string, Agreement> Agreements { get; private set; }
		public GameSettings Settings { get; private set; }
		// "path API_STATE" of each request answered, in order
		public List<string> RequestLog { get; } = new List<string>();
		// held while a request is answered; take it to read the state while the server runs
		public object StateLock { get; } = new object();
		// where each request is logged (null: quiet)
		public TextWriter Log { get; set; }

		public delegate JsonObject Handler(Request req);
		// path -> handler
		private readonly Dictionary<string, Handler> handlers = new Dictionary<string, Handler>();

		private HttpListener listener;
		private Thread thread;

		public static readonly JsonSerializerOptions FileJson = new JsonSerializerOptions {
			PropertyNamingPolicy = JsonNamingPolicy.SnakeCaseLower,
			WriteIndented = true,
			Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
		};
		private static readonly JsonSerializerOptions AnswerJson = new JsonSerializerOptions {
			Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
		};

		//===============================================
		//	Start and stop
		//===============================================

		/// <summary>
		/// port: loopback port; dataFolder: the seed files (default: Data/ beside this assembly)
		/// </summary>
		public Server(int port = 8080, string dataFolder = null)
		{
			Port = port;
			DataFolder = dataFolder ?? Path.Combine(Path.GetDirectoryName(typeof(Server).Assembly.Location), "Data");
			Reset();
			AddTitleHandlers();
			AddMyRoomHandlers();
			AddHeroineInformationHandlers();
			AddScenarioHandlers();
			AddGeneralForumHandlers();
			AddMemoryHandlers();
			AddLocationMoveHandlers();
			AddShopHandlers();
			AddRankingHandlers();
			AddCheerleadingClubHandlers();
			AddMinigameHandlers();
			AddTouchModeHandlers();
			AddOptionsHandlers();
			AddItemsHandlers();
			AddCampaignEventHandlers();
			AddMinigamePlayHandlers();
		}

		/// <summary>
		/// Loads the seed data again (the state goes back to the start)
		/// </summary>
		public void Reset()
		{
			lock (StateLock) {
				Settings = ReadFile<GameSettings>("game.json");
				Players = new Dictionary<string, Player>();
				foreach (Player p in ReadFile<List<Player>>("players.json")) {
					Players[p.PlayerId] = p;
				}
				Shop = ReadFile<ShopData>("shop.json");
				Trade = ReadFile<TradeData>("trade.json");
				// the item table: items.json, the costumes, and the items the shop and the costume trade bring
				Items = new Dictionary<string, ItemData>();
				foreach (ItemData item in ReadFile<List<ItemData>>("items.json").Concat(ReadFile<List<ItemData>>("costumes.json"))
						.Concat(Shop.Items).Concat(Trade.Items)) {
					Items[item.ItemKey] = item;
				}
				Agreements = new Dictionary<string, Agreement>();
				foreach (Agreement a in ReadFile<List<Agreement>>("agreement.json")) {
					Agreements[a.Type] = a;
				}
				Threads = ReadFile<List<BbsThread>>("bbs.json");
				ReadRankingData();
				RequestLog.Clear();
			}
		}

		public void Start()
		{
			listener = new HttpListener();
			listener.Prefixes.Add(Address + "/");
			listener.Start();
			thread = new Thread(Loop) { IsBackground = true, Name = "GameServer" };
			thread.Start();
		}

		public void Stop()
		{
			if (listener == null) {
				return;
			}
			listener.Stop();
			listener.Close();
			thread.Join();
			listener = null;
		}

		/// <summary>
		/// A loopback port nobody listens on (for tests)
		/// </summary>
		public static int FreePort()
		{
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			return port;
		}

		public Player FindPlayer(string playerId)
		{
			Player p;
			return playerId != null && Players.TryGetValue(playerId, out p) ? p : null;
		}

		// the player's state with a heroine (cha_hal ...); a blank one is kept for her the first time
		public static HeroineState Heroine(Player p, string key)
		{
			HeroineState h;
			if (!p.Heroines.TryGetValue(key, out h)) {
				h = p.Heroines[key] = new HeroineState();
			}
			return h;
		}

		//===============================================
		//	Requests
		//===============================================

		/// <summary>
		/// The fields of one request
		/// </summary>
		public class Request
		{
			public string Path;
			public Dictionary<string, string> Form = new Dictionary<string, string>();

			// the field, or "" when not posted
			public string this[string name] {
				get {
					string v;
					return Form.TryGetValue(name, out v) && v != null ? v : string.Empty;
				}
			}
			public bool Flag(string name) { return this[name] == "1"; }
		}

		/// <summary>
		/// Answers one call without HTTP (what the listener does with each request)
		/// </summary>
		public JsonObject Handle(string path, IDictionary<string, string> form)
		{
			var req = new Request { Path = NormalizePath(path) };
			if (form != null) {
				foreach (var kv in form) {
					req.Form[kv.Key] = kv.Value;
				}
			}
			JsonObject answer;
			lock (StateLock) {
				Handler handler;
				if (!handlers.TryGetValue(req.Path, out handler)) {
					answer = Error("EN_002");
				}
				else {
					Player player = FindPlayer(req["player_id"]);
					try {
						if (player != null) {
							Recover(player);
						}
						answer = handler(req);
						if (player != null) {
							Recover(player);
						}
					}
					catch (Exception e) {
						answer = Error("EN_010", null, e.Message);
					}
				}
				RequestLog.Add(req.Path + " " + answer["API_STATE"]);
			}
			Log?.WriteLine(req.Path + " player_id=" + req["player_id"] + " -> " + answer["API_STATE"]);
			return answer;
		}

		private void Loop()
		{
			while (true) {
				HttpListenerContext ctx;
				try {
					ctx = listener.GetContext();
				}
				catch (Exception) {
					// stopped
					break;
				}
				try {
					Serve(ctx);
				}
				catch (Exception e) {
					Log?.WriteLine(e);
					try { ctx.Response.Abort(); } catch (Exception) { }
				}
			}
		}

		private void Serve(HttpListenerContext ctx)
		{
			HttpListenerRequest http = ctx.Request;
			string path = NormalizePath(http.Url.AbsolutePath);
			string text;
			string contentType = "application/json; charset=utf-8";

			if (path.StartsWith("webview/") && (text = WebPage(path, http.Url.Query)) != null) {
				contentType = "text/html; charset=utf-8";
			}
			else if (path.StartsWith("dl/") && (text = DownloadFile(path)) != null) {
				contentType = "text/plain; charset=utf-8";
			}
			else if (path == "_state") {
				lock (StateLock) {
					text = JsonSerializer.Serialize(new { players = Players.Values }, FileJson);
				}
			}
			else {
				var form = new Dictionary<string, string>();
				AddFields(form, http.Url.Query.TrimStart('?'));
				string formType = http.ContentType ?? string.Empty;
				string body;
				using (var reader = new StreamReader(http.InputStream, Encoding.UTF8)) {
					body = reader.ReadToEnd();
				}
				if (body.Length > 0 && !formType.StartsWith("application/x-www-form-urlencoded", StringComparison.OrdinalIgnoreCase)) {
					text = Error("EN_003", null, "フォームは application/x-www-form-urlencoded で送ってください (" + formType + ")").ToJsonString(AnswerJson);
				}
				else {
					AddFields(form, body);
					text = Handle(path, form).ToJsonString(AnswerJson);
				}
			}

			byte[] bytes = Encoding.UTF8.GetBytes(text);
			ctx.Response.StatusCode = 200;
			ctx.Response.ContentType = contentType;
			ctx.Response.ContentLength64 = bytes.Length;
			ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
			ctx.Response.Close();
		}

		private static void AddFields(Dictionary<string, string> form, string encoded)
		{
			if (string.IsNullOrEmpty(encoded)) {
				return;
			}
			var fields = HttpUtility.ParseQueryString(encoded, Encoding.UTF8);
			foreach (string key in fields.AllKeys) {
				if (key != null) {
					form[key] = fields[key];
				}
			}
		}

		// "/title//check_login.php" -> "title/check_login.php"
		private static string NormalizePath(string path)
		{
			path = (path ?? string.Empty).Replace('\\', '/');
			while (path.Contains("//")) {
				path = path.Replace("//", "/");
			}
			return path.Trim('/');
		}

		//===============================================
		//	Answers
		//===============================================

		public static JsonObject Ok()
		{
			return new JsonObject { ["API_STATE"] = "EN_000" };
		}

		// title and message of each error code, as the client's SystemMesssageManagerScript has them
		private static readonly Dictionary<string, string[]> ErrorTexts = new Dictionary<string, string[]> {
			{ "EN_002", new[] { "ネットワークエラー", "指定されたAPIが存在しません" } },
			{ "EN_003", new[] { "ネットワークエラー", "パラメータに不備があります" } },
			{ "EN_004", new[] { "ネットワークエラー", "データが不正です" } },
			{ "EN_010", new[] { "ネットワークエラー", "システムエラー" } },
			{ "EN_011", new[] { "ネットワークエラー", "ユーザーが存在しません" } },
			{ "EN_015", new[] { "招待コードエラー", "招待コードが一致しません。" } },
			{ "EN_016", new[] { "招待コード多重登録エラー", "すでに登録済みの招待コードです。" } },
			{ "EN_017", new[] { "体力不足", "体力が不足しています。" } },
			{ "EN_018", new[] { "ネットワークエラー", "プレイヤーが存在しません" } },
			{ "EN_106", new[] { "ユーザー入力エラー", "内容が入力されていません。" } },
		};

		public static JsonObject Error(string code, string title = null, string message = null)
		{
			string[] texts;
			if (!ErrorTexts.TryGetValue(code, out texts)) {
				texts = new[] { "ネットワークエラー", "予期しないエラー" };
			}
			return new JsonObject {
				["API_STATE"] = code,
				["TITLE"] = title ?? texts[0],
				["MESSAGE"] = message ?? texts[1],
			};
		}

		/// <summary>
		/// Adds the parts of the player the request asks for (get_player, get_playerstatus, get_itemlist, get_config)
		/// </summary>
		public JsonObject AddRequested(JsonObject answer, Request req, Player p)
		{
			if (req.Flag("get_player")) {
				answer["player_data"] = PlayerData(p);
			}
			if (req.Flag("get_playerstatus")) {
				answer["playerstatus_data"] = PlayerStatusData(p);
			}
			if (req.Flag("get_itemlist")) {
				answer["item_list"] = ItemList(p);
			}
			if (req.Flag("get_config")) {
				answer["config_list"] = ConfigList(p);
			}
			return answer;
		}

		public JsonObject PlayerData(Player p)
		{
			return new JsonObject {
				["player_id"] = p.PlayerId,
				["name"] = p.Name,
				["tutorial"] = p.Tutorial.ToString(),
				["change_name_date"] = p.ChangeNameDate,
				["invite_code"] = p.InviteCode,
				["invited_code"] = p.InvitedCode,
			};
		}

		public JsonObject PlayerStatusData(Player p)
		{
			Recover(p);
			return new JsonObject {
				["hp"] = p.Hp.ToString(),
				["max_hp"] = p.MaxHp.ToString(),
				["next_uptime"] = p.NextUptime,
				["pay_coin"] = p.PayCoin.ToString(),
				["free_coin"] = p.FreeCoin.ToString(),
				["coin"] = (p.PayCoin + p.FreeCoin).ToString(),
				["play_days"] = p.PlayDays.ToString(),
			};
		}

		// seconds for one hp point to come back (the game counts 600 s: Scene_LocationMoveScript, Scene_TouchMode)
		public const int RecoverSeconds = 600;

		// hp below max_hp comes back one point each RecoverSeconds: the points that time has earned are added (up to max_hp);
		// NextUpDate keeps when the next one comes (the first after a full hp: next_uptime seconds if the seed has them),
		// NextUptime its seconds left (0: hp is full)
		public static void Recover(Player p)
		{
			DateTime now = DateTime.Now;
			if (p.Hp >= p.MaxHp) {
				p.NextUpDate = null;
			}
			else if (p.NextUpDate == null) {
				p.NextUpDate = now.AddSeconds(p.NextUptime > 0 ? p.NextUptime : RecoverSeconds);
			}
			while (p.NextUpDate <= now) {
				p.Hp++;
				p.NextUpDate = p.Hp < p.MaxHp ? p.NextUpDate.Value.AddSeconds(RecoverSeconds) : null;
			}
			p.NextUptime = p.NextUpDate == null ? 0 : (int)Math.Ceiling((p.NextUpDate.Value - now).TotalSeconds);
		}

		// play_data {cha_hal: {...}, ...}: the player's state with each heroine, every field the client's scenes read (strings):
		// clear_flag (her current chapter read to its end: 1), impression_level (love level), scenario_level (chapters seen),
		// scenario21_flag, memory_cg_flag (her side story and CG memories open: 1), impression (love points), impression_total (all ever got),
		// piece (idol pieces), fanclub_flag (her cheering club: 0 may join, 1 member, 2 quitting),
		// memory_touch_flag (her touch-mode memory open: 1), touch_percent (touch achievement rate 0..100; MemoryApi.cs)
		// cosplay_2, cosplay_3 (item keys of the costumes she wears as uniform and standard cloth, "" none)
		public JsonObject PlayData(Player p)
		{
			var playData = new JsonObject();
			foreach (string key in HeroineKeys) {
				HeroineState h = Heroine(p, key);
				playData[key] = new JsonObject {
					["clear_flag"] = h.ClearFlag.ToString(), ["impression_level"] = h.ImpressionLevel.ToString(),
					["scenario_level"] = h.ScenarioLevel.ToString(), ["scenario21_flag"] = h.Scenario21.ToString(),
					["memory_cg_flag"] = h.MemoryCg.ToString(), ["impression"] = h.Impression.ToString(),
					["impression_total"] = h.ImpressionTotal.ToString(), ["piece"] = h.Piece.ToString(), ["fanclub_flag"] = h.FanclubFlag.ToString(),
					["memory_touch_flag"] = MemoryTouchOpen(p, key) ? "1" : "0", ["touch_percent"] = TouchPercent(p, key).ToString(),
					["cosplay_2"] = h.Uniform, ["cosplay_3"] = h.StandardCloth,
				};
			}
			return playData;
		}

		// how many of an item the player holds
		public static int Held(Player p, string itemKey)
		{
			int held;
			p.Items.TryGetValue(itemKey, out held);
			return held;
		}

		// num of an item go to the player's items
		public static void AddItem(Player p, string itemKey, int num)
		{
			p.Items[itemKey] = Held(p, itemKey) + num;
		}

		public JsonArray ItemList(Player p)
		{
			var list = new JsonArray();
			foreach (var held in p.Items) {
				ItemData item;
				if (held.Value <= 0 || !Items.TryGetValue(held.Key, out item)) {
					continue;
				}
				list.Add(new JsonObject {
					["item_key"] = item.ItemKey,
					["category"] = item.Category,
					["name"] = item.Name,
					["remarks"] = item.Remarks,
					["num"] = held.Value.ToString(),
					["unique_flag"] = item.UniqueFlag,
					["params1"] = item.Params1,
					["params2"] = item.Params2,
					["params3"] = item.Params3,
				});
			}
			return list;
		}

		public JsonObject ConfigList(Player p)
		{
			var config = new JsonObject();
			foreach (var kv in p.Config) {
				config[kv.Key] = kv.Value;
			}
			return config;
		}

		//===============================================
		//	Data files
		//===============================================

		private T ReadFile<T>(string name)
		{
			string path = Path.Combine(DataFolder, name);
			return JsonSerializer.Deserialize<T>(File.ReadAllText(path), FileJson);
		}

		// a deep copy through JSON (a new player from the template)
		private static T Copy<T>(T value)
		{
			return JsonSerializer.Deserialize<T>(JsonSerializer.Serialize(value, FileJson), FileJson);
		}
	}
}
