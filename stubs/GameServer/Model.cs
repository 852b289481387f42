// Stand-in for the game's PHP server: the state it keeps (players, items, agreements, settings).
// The data files in Data/ hold the same classes in snake_case (player_id, max_hp, ...).
using System.Collections.Generic;

namespace GameServer
{
	/// <summary>
	/// One player (a row of the PHP server's player table)
	/// </summary>
	public class Player
	{
		public string PlayerId { get; set; } = string.Empty;
		public string Name { get; set; } = string.Empty;
		// take-over password (the client's "login_password")
		public string Password { get; set; } = string.Empty;
		// the player's own invite code, to hand to friends
		public string InviteCode { get; set; } = string.Empty;
		// the invite code this player entered (empty: none yet)
		public string InvitedCode { get; set; } = string.Empty;
		// TutorialProgressState as a number
		public int Tutorial { get; set; }
		public int Hp { get; set; }
		public int MaxHp { get; set; }
		// seconds until the next hp point comes back
		public int NextUptime { get; set; }
		// when the next hp point comes back (null: hp is full; Server.Recover)
		public System.DateTime? NextUpDate { get; set; }
		public int PayCoin { get; set; }
		public int FreeCoin { get; set; }
		public int PlayDays { get; set; }
		// when the name may change again ("null": any time)
		public string ChangeNameDate { get; set; } = "null";
		// device the player was last registered or taken over on
		public string UniqueCode { get; set; } = string.Empty;
		// agreement type -> version agreed
		public Dictionary<string, string> Agreed { get; set; } = new Dictionary<string, string>();
		// item key -> number held
		public Dictionary<string, int> Items { get; set; } = new Dictionary<string, int>();
		// config key -> value (the fields of config/set_scenario_config.php)
		public Dictionary<string, string> Config { get; set; } = new Dictionary<string, string>();
		// heroine key (cha_hal ...) -> the player's state with her
		public Dictionary<string, HeroineState> Heroines { get; set; } = new Dictionary<string, HeroineState>();
		// the present box
		public List<Present> Presents { get; set; } = new List<Present>();
		// default present keys already given (mail_001, review_001, ...)
		public List<string> DefaultPresents { get; set; } = new List<string>();
		// how many of the news the player has read (the information page was opened)
		public int InfoRead { get; set; }
		// id of the login bonus panel the player has not claimed yet ("": none)
		public string LoginBonusPanel { get; set; } = string.Empty;
		// coins bought (pay) or given (free), oldest first
		public List<CoinRecord> CoinHistory { get; set; } = new List<CoinRecord>();
		// serial codes the player has entered
		public List<string> UsedSerials { get; set; } = new List<string>();
		// memories unlocked, by kind (cg, scenario, bgm) -> keys; and those not yet seen in their gallery (new)
		public Dictionary<string, List<string>> Memories { get; set; } = new Dictionary<string, List<string>>();
		public List<string> NewMemories { get; set; } = new List<string>();
		// the amulet that works until the next move: heroine key ("": none) and its encounter rate (percent)
		public string MoveItemCharacter { get; set; } = string.Empty;
		public int MoveItemPlus { get; set; }
		// the heroine met at the last move to touch mode
		public string EncountHeroine { get; set; } = string.Empty;
		// shop item id -> how many times the player has bought it
		public Dictionary<string, int> ShopPurchases { get; set; } = new Dictionary<string, int>();
		// rankings and profile: best minigame run by area ("1".."5"), points by campaign key and heroine, the profile's look
		public Dictionary<string, RunScore> RunScores { get; set; } = new Dictionary<string, RunScore>();
		public Dictionary<string, Dictionary<string, int>> CampaignPoints { get; set; } = new Dictionary<string, Dictionary<string, int>>();
		// campaign key -> heroine -> the chapters of her campaign story seen
		public Dictionary<string, Dictionary<string, int>> CampaignLevels { get; set; } = new Dictionary<string, Dictionary<string, int>>();
		public ProfileState Profile { get; set; } = new ProfileState();
		// how many heroines' cheering clubs the player may be in at once
		public int FanclubMax { get; set; } = 1;
		// campaign key -> fukubiki points of the campaign's minigame (not there: the points it starts with)
		public Dictionary<string, int> CampaignRunPoints { get; set; } = new Dictionary<string, int>();
		// touch mode reactions collected (hal_t01_0301 ...)
		public List<string> TouchReactions { get; set; } = new List<string>();
		// campaign rewards already put in the present box (campaign:heroine or total:kind:place)
		public List<string> CampaignRewards { get; set; } = new List<string>();
		// the minigame's run now open (its code, "": none) and the fukubiki points bet on it
		public string RunCode { get; set; } = string.Empty;
		public int RunBet { get; set; }
	}

	/// <summary>
	/// Coins that came in: Date "yyyy-MM-dd HH:mm:ss", Kind "pay" or "free"
	/// </summary>
	public class CoinRecord
	{
		public string Date { get; set; } = string.Empty;
		public string Kind { get; set; } = "pay";
		public int Coin { get; set; }
	}

	/// <summary>
	/// The player's state with one heroine (my room's play_data and rungame_state)
	/// </summary>
	public class HeroineState
	{
		public int ClearFlag { get; set; }
		public int ImpressionLevel { get; set; }
		public int RunPoint { get; set; }
		// love points with her (0..100, the heroine information's impression)
		public int Impression { get; set; }
		// the last chapter of her story the player has seen (0: none)
		public int ScenarioLevel { get; set; }
		// her side story (chapter 21) and her CG memories are open (0/1)
		public int Scenario21 { get; set; }
		public int MemoryCg { get; set; }
		// idol pieces of this heroine (the shop's play_data "piece")
		public int Piece { get; set; }
		// love points (the love point ranking)
		public int ImpressionPoint { get; set; }
		// her cheering club: 0 the player may join, 1 member, 2 quitting
		public int FanclubFlag { get; set; }
		// item keys of the costumes she wears as uniform and as standard cloth ("": none)
		public string Uniform { get; set; } = string.Empty;
		public string StandardCloth { get; set; } = string.Empty;
		// all love points ever got from her (touch mode)
		public long ImpressionTotal { get; set; }
	}

	/// <summary>
	/// A present in the player's box
	/// </summary>
	public class Present
	{
		public int Id { get; set; }
		public string ItemKey { get; set; } = string.Empty;
		public int Num { get; set; }
		public string Message { get; set; } = string.Empty;
		public bool Received { get; set; }
		// when it was received ("yyyy-MM-dd HH:mm:ss")
		public string Created { get; set; } = string.Empty;
	}

	/// <summary>
	/// A news article (the information page) or a login bonus panel
	/// </summary>
	public class News
	{
		public string Date { get; set; } = string.Empty;
		public string Title { get; set; } = string.Empty;
		public string Body { get; set; } = string.Empty;
	}

	/// <summary>
	/// A campaign (my room's banner); Type is CampaignEventKind, OpenFlag 0 before, 1 open, 2 closed
	/// </summary>
	public class Campaign
	{
		public int Id { get; set; }
		public string CampaignKey { get; set; } = string.Empty;
		public int Type { get; set; }
		public int OpenFlag { get; set; }
	}

	/// <summary>
	/// A serial code campaign (my room's banner)
	/// </summary>
	public class SerialCode
	{
		public int CodeId { get; set; }
		public string CodeKey { get; set; } = string.Empty;
		public string Url { get; set; } = string.Empty;
		// the codes players may enter, and the item each gives
		public List<string> Serials { get; set; } = new List<string>();
		public string ItemKey { get; set; } = string.Empty;
		public int Num { get; set; }
	}

	public class LoginPanel
	{
		public string Id { get; set; } = string.Empty;
		public string CgKey { get; set; } = string.Empty;
		public string FilePath { get; set; } = string.Empty;
		public string OpenDate { get; set; } = string.Empty;
		public string CloseDate { get; set; } = string.Empty;
		public string PanelList { get; set; } = string.Empty;
	}

	/// <summary>
	/// An item of the master table (what an item is; how many a player holds is Player.Items)
	/// </summary>
	public class ItemData
	{
		public string ItemKey { get; set; } = string.Empty;
		public string Category { get; set; } = "0";
		public string Name { get; set; } = string.Empty;
		public string Remarks { get; set; } = string.Empty;
		public string UniqueFlag { get; set; } = "0";
		public string Params1 { get; set; } = "0";
		public string Params2 { get; set; } = "0";
		public string Params3 { get; set; } = "0";
	}

	/// <summary>
	/// A document to agree to (terms of use, purchase rules, BBS rules), by type
	/// </summary>
	public class Agreement
	{
		public string Type { get; set; } = string.Empty;
		public string Ver { get; set; } = string.Empty;
		public string Document { get; set; } = string.Empty;
	}

	/// <summary>
	/// Settings of the whole game (Data/game.json)
	/// </summary>
	public class GameSettings
	{
		// general/check_app_state.php game_state.mail_type: 0 mail, else form
		public int MailType { get; set; }
		// the first id handed to a new player when no player has a larger one
		public int FirstPlayerId { get; set; } = 100001;
		// what a new player starts with (id, password and invite code are made)
		public Player NewPlayer { get; set; } = new Player();
		// my room: the BBS button (0 shown, 1 hidden), the banners, the news and the login bonus panels
		public int BbsFlag { get; set; }
		public List<Campaign> Campaigns { get; set; } = new List<Campaign>();
		public List<SerialCode> Codes { get; set; } = new List<SerialCode>();
		public List<News> News { get; set; } = new List<News>();
		public List<LoginPanel> LoginPanels { get; set; } = new List<LoginPanel>();
		// default present key -> the present it gives once
		public Dictionary<string, Present> DefaultPresents { get; set; } = new Dictionary<string, Present>();
	}
}
