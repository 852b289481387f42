/*
 * Drives the minigame stage select scene. On Start it fetches the selected character's lottery
 * (fukubiki) points, its ticket and warp item stock and its favor data, then draws the point icons
 * and enables the buttons to match. Clicks step through windows held in the window array and
 * indexed by WindowID: bet point, stage level, then confirmation. These store betPoint,
 * selectStageNum and taskStageInfo, which OnClickCheckStageSelectWindowOk writes to the shared
 * player parameters before requesting the minigame scene. With no points, or from the ticket
 * button, the ticket windows let the player spend a gold or silver ticket through a second request
 * whose response redraws the same displays.
 */
using UnityEngine;
using System.Collections;

public class Scene_MinigameStageSelectScript : BaseClass.Scene_BaseScript<Scene_MinigameStageSelectScript>
{
	/// <summary>
	/// Indices into itemList and the warp button, count and count-root arrays, in the same order as
	/// ITEM_KEY_LIST; Max gives the array length of 4.
	/// </summary>
	private enum ItemKeyID
	{
		Warp2 = 0,
		Warp3,
		Warp4,
		Warp5,
		Max
	}
	/// <summary>
	/// Each value is the index of its GameObject in the window array, since ShowWindow activates
	/// window[(int)id], so the serialized array must follow this order.
	/// </summary>
	private enum WindowID
	{
		BetPoint = 0,
		SelectStageLevel,
		CheckStage,
		SelectTicket,
		CheckUseTicket,
		ResultTicket,
		
		Max,
	}
	
	[SerializeField] GameObject characterFace0 = null;
	[SerializeField] GameObject characterFace1 = null;
	/// <summary>
	/// Indexed by the CharacterName enum value in SetCharacterFace, so the entries must follow that
	/// enum's order.
	/// </summary>
	private readonly string[] SPRITE_CHARACTER_NAME = new string[]{"ui_minigame_b_02a", "ui_minigame_b_02b", "ui_minigame_b_02c", "ui_minigame_b_02d","ui_minigame_b_02e",};
	
	[SerializeField] CreateGraphicFontNumberObjectForNGUIScript itemGoldCountNumber;
	[SerializeField] CreateGraphicFontNumberObjectForNGUIScript itemSilverCountNumber;
	
	/// <summary>
	/// Parallel arrays: entry i of each is the same point slot, and SetFukubikiPointIcon enables
	/// exactly one of the two per slot.
	/// </summary>
	[SerializeField] UISprite[] fukubikiPointEnable = null;
	[SerializeField] UISprite[] fukubikiPointDisable = null;
	/// <summary>
	/// This one icon group is reparented between defaultPointViewRoot, useTicketPointViewRoot and
	/// checkTicketPointViewRoot so the points appear in whichever window is open.
	/// </summary>
	[SerializeField] GameObject fukubikiPointRoot = null;
	[SerializeField] GameObject defaultPointViewRoot = null;
	[SerializeField] GameObject useTicketPointViewRoot = null;
	[SerializeField] GameObject checkTicketPointViewRoot = null;
	
	[SerializeField]
	GameObject[] window = null;
	/// <summary>
	/// Points for the selected character, clamped to MIN_FUKUBIKI_PT..MAX_FUKUBIKI_PT from the
	/// server; zero sends stage clicks to the ticket window instead of the bet window.
	/// </summary>
	int stockFukubikiPt;
	
	private int ticketCountGold;
	private int ticketCountSilver;
	
	private int ticketPlusPointGold;
	private int ticketPlusPointSilver;
	private string ticketRemarksGold;
	private string ticketRemarksSilver;
	
	/// <summary>
	/// Ticket key chosen in the ticket window, read by ShowWindow, the use request and the result
	/// text; it stays null until a ticket button is clicked.
	/// </summary>
	string taskFukubikiTicketKey  = null;

	/// <summary>
	/// Indexed by selectCaracter to pick this character's point field in rungame_state, so the
	/// order must follow GameManager.CharacterType.
	/// </summary>
	private readonly string[] RUN_GAME_FUKUBIKI_PT_KEY = new string[] 	{
																		"hal_run_point", 
																		"miy_run_point", 
																		"sak_run_point", 
																		"hib_run_point", 
																		"kyo_run_point",
																	};	
	private const string FUKUBIKI_TICKET_KEY_GOLD = "itm_a007";
	private const string FUKUBIKI_TICKET_KEY_SILVER = "itm_a006";
	
	private string ticketNameGold;
	private string ticketNameSilver;
	
	[SerializeField] GameObject parent = null;
	[SerializeField] GameObject getLotteryItemWindow = null;
	
	/// <summary>
	/// Button i is enabled only when i &lt; stockFukubikiPt, so betting N points needs at least N
	/// points held.
	/// </summary>
	[SerializeField] GameObject[] betWindowButtons = null;
	
	[SerializeField] UILabel selectTicketWindowLabel = null;

	private readonly string SELECT_TICKET_MESSAGE_1 = "[bd0000]福引Ptが足りません[-]";
	private readonly string SELECT_TICKET_MESSAGE_2 = "[bd0000]福引券を使用しますか？[-]";
	
	/// <summary>
	/// Indexed by ItemKeyID like itemList, one button per warp item.
	/// </summary>
	[SerializeField] GameObject[] warpWindowButtons = null;
	// アイテムを所持しているかどうか(ワープ渡し用)
	private readonly string[] ITEM_KEY_LIST = new string[] { "itm_b011",	// warp2
														     "itm_b012",	// warp3
														     "itm_b013",	// warp4
														     "itm_b014" };	// warp5
	
	[SerializeField] CreateGraphicFontNumberObjectForNGUIScript[] warpWindowCounts = null;
	[SerializeField] GameObject[] warpWindowCountRoots = null;
	
	[SerializeField] UILabel labelUseTicketCountGold = null;
	[SerializeField] UILabel labelUseTicketCountSilver = null;
	[SerializeField] UILabel labelCheckTicketCount = null;

	private const string FORMAT_CHECK_USE_TICKET = "[bd0000]{0}を使いますか？[-]";
	private const string FORMAT_RESULT_USE_TICKET = "[904500]福引ポイントが{0}回復しました![-]";
	private const string FORMAT_RESULT_USE_TICKET_MAX = "[904500]福引ポイントがMAX回復しました![-]";
	private const string FORMAT_USE_STOCK_TICKET_COUNT = "{0}枚";
	private const string FORMAT_CHECK_USE_STOCK_TICKET_COUNT = "[000000]所持数  {0}枚[-]";
	private const string FORMAT_ITEM_EFFECT = "[000000]{0}[-]";
	[SerializeField] GameObject objCheckUseTicketGold = null;
	[SerializeField] GameObject objCheckUseTicketSilver = null;
	
	[SerializeField] UILabel labelCheckUseTicketEffect = null;
	[SerializeField] UILabel labelCheckUseTicketSummary = null;
	
	[SerializeField] UILabel labelUseTicketPlusPoint = null;
	
	[SerializeField] GameObject objTicketGoldEnable = null;
	[SerializeField] GameObject objTicketGoldDisable = null;
	[SerializeField] GameObject objTicketSilverEnable = null;
	[SerializeField] GameObject objTicketSilverDisable = null;
	
	[SerializeField] UILabel checkStageSelectLabel = null;
	[SerializeField] UILabel checkStageSelectFavoriteLabel = null;
	[SerializeField] UILabel checkStageSelectWarpLabel = null;
	
	[SerializeField]
	TweenScale messageTween = null;

	/// <summary>
	/// Arguments are the bet point, the stage kind name and the stage number.
	/// </summary>
	private const string CHECK_STAGE_MESSAGE_1 = "{0}pt消費して{1}エリアの\nステージ{2}に行きますか？";
	private const string CHECK_STAGE_MESSAGE_2 = "{0}の累計好感度　{1}";
	private const string CHECK_STAGE_MESSAGE_3 = "{0}を消費します";
	
	
	/// <summary>
	/// Bounds used to clamp the server's point value in SetFukubikiPointIcon.
	/// </summary>
	private const int MIN_FUKUBIKI_PT = 0;
	private const int MAX_FUKUBIKI_PT = 5;
	
	private string selectCharacterName = string.Empty;
	
	private CheerleadingClubInfoScript taskStageInfo;
	
	private GameManager.CharacterType selectCaracter;
	private int betPoint;
	private int selectStageNum;
	private int favoritePoint;
	private int favoriteLevel;
	
	private GameManager.stItemsParameters[] itemList;	// ワープアイテムの情報を扱う変数
	
	private const int FPS = 30;
	
	/// <summary>
	/// HideWindow(false) runs first so every window starts closed without a close sound. The
	/// character is read before the request starts because the response handlers index arrays by
	/// selectCaracter.
	/// </summary>
	private void Start()
	{
		Application.targetFrameRate = FPS;
		itemList = new GameManager.stItemsParameters[(int)ItemKeyID.Max];// ワープアイテム(2〜5個)
		// ワープアイテムを使用可能かどうか初期化
		for(int i = 0; i < (int)ItemKeyID.Max; i++){
			itemList[i] = new GameManager.stItemsParameters();
		}
		
		HideWindow(false);
		StartCoroutine(PlayBGM());
		
		// The stored value is cast to CharacterType for array lookups here, while its ToString
		// gives the name shown in the stage confirmation text.
		selectCaracter = (GameManager.CharacterType)SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.MiniGameCharacterName;
		selectCharacterName = SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.MiniGameCharacterName.ToString();
		
		SetCharacterFace(SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.MiniGameCharacterName);
		
		StartCoroutine(APIRequestMiniGameData());
	}
	
	/// <summary>
	/// ミニゲームに必要な情報を取得
	/// </summary>
	private IEnumerator APIRequestMiniGameData()
	{
		// Both flags ask the server to include run-game state and play data; the response feeds
		// the point icons, ticket and warp stock and favor values.
		string API_URL = "item/start_item.php";
		System.Collections.Hashtable param = new System.Collections.Hashtable();
		param.Add("get_rungame", "1");
		param.Add("get_playdata", "1");
		
		SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.HttpAccessStart(API_URL, param);
		
		// Yields one frame per check until the HTTP manager reports the request finished.
		while(SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.AccessCheck() == false){	yield return 0;	}
		
		JSONObject json = SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.GetDataToJson();
		
		// A response counts as usable when it is non-null and has an API_STATE field. Each Set
		// method then checks that the state is OK by itself, so an error state changes nothing on
		// screen.
		bool isError = true;
		if(json != null){
			if(json.GetField("API_STATE") != null){
				isError = false;
			}
		}
		
		if(!isError){
			SetFukubikiPointIcon(json);
			SetStockTicketData(json);
			SetFavoriteData(json);
		}
	}
	
	/// <summary>
	/// Spends the given ticket for the selected character, asking for run-game state and the item
	/// list back so points and stock can be redrawn before the result window opens.
	/// OnClickCheckFukubikiUse closes all windows before starting it.
	/// </summary>
	private IEnumerator APIRequestUseFukubikiPoint(string ticketKey)
	{
		string API_URL = "item/process_item.php";
		System.Collections.Hashtable param = new System.Collections.Hashtable();
		param.Add("item_key", ticketKey);
		param.Add("get_rungame", "1");
		param.Add("get_itemlist", "1");
		// The character key is indexed by the same selectCaracter value that picks the point
		// field.
		param.Add("parameter1", GameManager.defineManagerScript.CharacterKey[(int)selectCaracter]);
		
		SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.HttpAccessStart(API_URL, param);
		
		while(SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.AccessCheck() == false){	yield return 0;	}
		
		JSONObject json = SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.GetDataToJson();
		
		bool isError = true;
		if(json != null){
			if(json.GetField("API_STATE") != null){
				isError = false;
			}
		}
		
		if(!isError){
			SetFukubikiPointIcon(json);
			SetStockTicketData(json);
			
			// The plus-point values read here were just updated by SetStockTicketData from this
			// same item list, when the ticket appears in it.
			CheckResultUseFukubikiPoint(json);
			
			// This opens whenever API_STATE exists, even if it is not OK; in that case the result
			// label keeps its earlier text.
			ShowWindow(WindowID.ResultTicket, true);
		}
		
	}
	
	/// <summary>
	/// ステージを開始したときに
	/// 景品情報を受信するAPI通信
	/// </summary>
	private IEnumerator GetItemListAccess()
	{
		// Asks for the reward list and opens the prize window for the stage kind in taskStageInfo,
		// which OpenWindow sets just before starting this coroutine.
		System.Collections.Hashtable param = new System.Collections.Hashtable();
		param.Add("reward_flag", "1");
	
		SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.HttpAccessStart("rungame/start_rungame.php", param);
		
		while(SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.AccessCheck() == false){	yield return 0;	}
		
		JSONObject json = SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.GetDataToJson();
		
		// Unlike the other requests, this one needs API_STATE to equal OK, and it treats a null
		// response as an error.
		bool isError = false;
		
		if(json != null)
		{
			if(json.GetField("API_STATE").str != GameManager.ErrorCode.OK.ToString())
			{
				isError = true;
			}
		}
		else{
			isError = true;
		}
		
		if(!isError)
		{
			JSONObject reward_list = json.GetField("reward_list");
			// 各部活、難易度ごとに設定されている情報を受信して自部活(taskStageInfo.StageKindName)に等しい情報を取得（インスペクター上で設定する場合が多いのでいちいちSettingデータによる判別が必要）
			for(int i = 0; i < reward_list.Count; i++)
			{
				// インスペクタで設定されている情報のを参照(taskStageInfo)
				// stagekind（難易度）まで合致するものを先に探しましょう！！
				if((int)taskStageInfo.StageKindName == i && parent != null) 
				{
					// Rewards are matched by position: entry i belongs to the stage kind whose
					// enum value is i, so StageKindName value 2 uses reward_list[2]. The window is
					// cloned from the prefab under parent.
					GameObject obj = NGUITools.AddChild(parent, getLotteryItemWindow);
					// The clone keeps the prefab's active state, so it is switched on before Init
					// runs.
					if(!obj.activeSelf){
						obj.SetActive(true);
					}
					if(obj != null){
						obj.GetComponent<GetLotteryItemListWindow>().Init(taskStageInfo.StageKindName.ToString(), reward_list[i], 0);
						// Stops after the first match, so at most one prize window opens per
						// request.
						break;
					}
				}
			}
		}
		else// 通信失敗
		{
			// On failure the coroutine waits until the HTTP manager's own window closes before it
			// ends.
			while(SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.isOpenWindow) { yield return 0; }
		}
	}
	
	// 福引ポイントのアイコンを加工して入れておく
	private void SetFukubikiPointIcon(JSONObject json)
	{
		// Fills point slots from the left. With five slots and 3 points, slots 0 to 2 show enabled
		// and slots 3 and 4 show disabled. A server value of 7 would be clamped to 5.
		if(json.GetField("API_STATE").str == GameManager.ErrorCode.OK.ToString())
		{
			JSONObject rungameState = json.GetField("rungame_state");
			// rungame_state must contain the character's field; its numeric value is truncated to
			// int.
			stockFukubikiPt = (int)rungameState.GetField(RUN_GAME_FUKUBIKI_PT_KEY[(int)selectCaracter]).n;
			
			stockFukubikiPt = Mathf.Clamp(stockFukubikiPt, MIN_FUKUBIKI_PT, MAX_FUKUBIKI_PT);
			
			int count = stockFukubikiPt;

			for(int i = 0; i < fukubikiPointEnable.Length; i++)
			{
				if(count > 0)
				{
					fukubikiPointEnable[i].enabled = true;
					fukubikiPointDisable[i].enabled = false;
					count--;
				}
				else {
					fukubikiPointEnable[i].enabled = false;
					fukubikiPointDisable[i].enabled = true;
				}
			}
			// リセットかけないとレイヤーがかさなっちゃう・・・
			fukubikiPointRoot.SetActive(false);
			fukubikiPointRoot.SetActive(true);
			
			// レベル毎の有効無効
			for(int i = 0; i < betWindowButtons.Length; i++)
			{
				// Bet button i costs i+1 points. With 2 points, buttons 0 and 1 stay white and
				// usable, while the rest turn gray and lose their UIButton and collider, which
				// blocks clicks.
				if(i < stockFukubikiPt)
				{
					betWindowButtons[i].GetComponent<UISprite>().color = Color.white;
					betWindowButtons[i].GetComponent<UIButton>().defaultColor = Color.white;
					betWindowButtons[i].GetComponent<UIButton>().enabled = true;
					betWindowButtons[i].GetComponent<BoxCollider>().enabled = true;
				}
				else {
					betWindowButtons[i].GetComponent<UISprite>().color = Color.gray;
					betWindowButtons[i].GetComponent<UIButton>().defaultColor = Color.gray;
					betWindowButtons[i].GetComponent<UIButton>().enabled = false;
					betWindowButtons[i].GetComponent<BoxCollider>().enabled = false;
				}
			}
		}
	}
	
	// 福引券を使用した場合の結果
	private void CheckResultUseFukubikiPoint(JSONObject json)
	{
		// For gold, a plus-point value of exactly 5 shows the MAX text and any other value shows
		// the number. Silver always shows the number. A null or other key leaves the label as it
		// was.
		if(json.GetField("API_STATE").str == GameManager.ErrorCode.OK.ToString())
		{
			if(taskFukubikiTicketKey == FUKUBIKI_TICKET_KEY_GOLD)
			{
				if(ticketPlusPointGold == 5)// 福引ポイントMAXなら
				{
					labelUseTicketPlusPoint.text = FORMAT_RESULT_USE_TICKET_MAX;
				}
				else
				{
					labelUseTicketPlusPoint.text = string.Format(FORMAT_RESULT_USE_TICKET, ticketPlusPointGold.ToString());
				}
			}
			else if(taskFukubikiTicketKey == FUKUBIKI_TICKET_KEY_SILVER)
			{
				labelUseTicketPlusPoint.text = string.Format(FORMAT_RESULT_USE_TICKET, ticketPlusPointSilver.ToString());
			}
		}
	}
	
	/// <summary>
	/// Resets both ticket counts to zero, then scans item_list. A ticket missing from the list
	/// stays at zero and shows as disabled, while its name, remarks and plus-point keep their
	/// earlier values. Warp items are matched against ITEM_KEY_LIST and loaded into itemList at the
	/// same index.
	/// </summary>
	private void SetStockTicketData(JSONObject json)
	{
		if(json.GetField("API_STATE").str == GameManager.ErrorCode.OK.ToString())
		{
			JSONObject item_list = json.GetField("item_list");
			
			ticketCountGold = 0;
			ticketCountSilver = 0;
			
			for(int i = 0; i < item_list.Count; i++)
			{
				JSONObject item_data = item_list[i];
				
				// 福引券ゴールドの情報をセット
				if(item_data.GetField("item_key").str == FUKUBIKI_TICKET_KEY_GOLD)
				{
					// num and params1 arrive as strings and go through int.Parse, which throws on
					// text that is not a number, unlike IntParse below.
					ticketCountGold = int.Parse(item_data.GetField("num").str);
					ticketRemarksGold = item_data.GetField("remarks").str;
					ticketPlusPointGold = int.Parse(item_data.GetField("params1").str);
					ticketNameGold = item_data.GetField("name").str;
				}
				
				// 福引券シルバーの情報をセット
				if(item_data.GetField("item_key").str == FUKUBIKI_TICKET_KEY_SILVER)
				{
					ticketCountSilver = int.Parse(item_data.GetField("num").str);
					ticketRemarksSilver = item_data.GetField("remarks").str;
					ticketPlusPointSilver = int.Parse(item_data.GetField("params1").str);
					ticketNameSilver = item_data.GetField("name").str;
				}
				
				// A warp entry found in the list goes to that slot's CreateItemJsonData. Slots
				// whose key is absent are not touched by this call.
				for(int j = 0; j < ITEM_KEY_LIST.Length; j++)
				{
					if(GetFieldSafe(item_data, "item_key").str == ITEM_KEY_LIST[j]){
						itemList[j].CreateItemJsonData(item_data);
						break;
					}
				}
			}
			if(ticketCountGold > 0){
				objTicketGoldEnable.SetActive(true);
				objTicketGoldDisable.SetActive(false);
			}
			else {
				objTicketGoldEnable.SetActive(false);
				objTicketGoldDisable.SetActive(true);
			}
			if(ticketCountSilver > 0){
				objTicketSilverEnable.SetActive(true);
				objTicketSilverDisable.SetActive(false);
			}
			else {
				objTicketSilverEnable.SetActive(false);
				objTicketSilverDisable.SetActive(true);
			}
			
			labelUseTicketCountGold.text = string.Format(FORMAT_CHECK_USE_STOCK_TICKET_COUNT, ticketCountGold);
			labelUseTicketCountSilver.text = string.Format(FORMAT_CHECK_USE_STOCK_TICKET_COUNT, ticketCountSilver);

			// 福引券の所持数(ゴールド・シルバー)を表示
			itemGoldCountNumber.ValueForInt = ticketCountGold;
			itemSilverCountNumber.ValueForInt = ticketCountSilver;
			
			/// ワープアイテム関連の表示
			for(int i = 0; i < itemList.Length; i++)
			{
				// Warp button i is usable only while at least one of warp item i is held.
				if(itemList[i].Num > 0)
				{
					warpWindowButtons[i].GetComponent<UISprite>().color = Color.white;
					warpWindowButtons[i].GetComponent<UIButton>().defaultColor = Color.white;
					warpWindowButtons[i].GetComponent<UIButton>().enabled = true;
					warpWindowButtons[i].GetComponent<BoxCollider>().enabled = true;
				}
				else {
					warpWindowButtons[i].GetComponent<UISprite>().color = Color.gray;
					warpWindowButtons[i].GetComponent<UIButton>().defaultColor = Color.gray;
					warpWindowButtons[i].GetComponent<UIButton>().enabled = false;
					warpWindowButtons[i].GetComponent<BoxCollider>().enabled = false;
				}
				
				warpWindowCounts[i].ValueForInt = itemList[i].Num;
				// The count root moves from x 45 to x 32 once the count reaches 10, so two-digit
				// counts sit further left.
				Vector3[] posDatas = new Vector3[]{new Vector3(45, -48, 0), new Vector3(32, -48, 0)};
				warpWindowCountRoots[i].transform.localPosition = itemList[i].Num >= 10 ? posDatas[1] : posDatas[0];
			}
			
		}
	}

	/// <summary>
	/// ミニゲームに使用するキャラクターの好感度情報を取得する
	/// </summary>
	/// <param name="json">Json.</param>
	private void SetFavoriteData(JSONObject json)
	{
		// Uses GetFieldSafe and IntParse, so missing play data gives empty objects and a value of
		// 0 instead of an exception. The level is also copied into the shared character parameters
		// for this character.
		if(CheckJson(json))
		{
			JSONObject play_data = GetFieldSafe(json, "play_data");
			JSONObject character_data = GetFieldSafe(play_data, GameManager.defineManagerScript.CharacterKey[(int)selectCaracter]);
			favoritePoint = IntParse(GetFieldSafe(character_data, "impression_total").str);
			favoriteLevel = IntParse(GetFieldSafe(character_data, "impression_level").str);
			
			SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.CharacterParameters[(int)selectCaracter].LoveLevel = IntParse(GetFieldSafe(character_data, "impression_level").str);
		}

	}
	
	/// <summary>
	/// Waits frame by frame until the sound engine exists, so the BGM is requested only after the
	/// sound manager is ready.
	/// </summary>
	IEnumerator PlayBGM()
	{
		while(Utage.SoundManager.GetInstance().Engine == null){	yield return 0;	}
		Utage.SoundManager.GetInstance().PlayBGM(GameManager.BGM_No.MinigameTitleAndAreaSelect);
	}
	
	/// <summary>
	/// ウィンドウの表示
	/// </summary>
	private void ShowWindow(WindowID id, bool isSound = true)
	{
		// Fills the texts for the window being opened and moves the point icons into it where
		// needed. It then activates only window[id] and deactivates the rest. The message tween
		// stops while a window is open, and HideWindow turns it back on.
		if(isSound){
			Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[(int)GameManager.SE_No.Open_Menu]);
		}
		if(id == WindowID.CheckStage)
		{
			checkStageSelectLabel.text = string.Format(CHECK_STAGE_MESSAGE_1, betPoint, taskStageInfo.StageKindName, selectStageNum);
			checkStageSelectFavoriteLabel.text = string.Format(CHECK_STAGE_MESSAGE_2, selectCharacterName, favoritePoint);
			
			// The warp item index is the stage number minus 2, so stage 3 uses itemList[1]. Stage
			// 1 is out of range and gets an empty warp line.
			if(selectStageNum - 2 >= 0 && selectStageNum - 2 < itemList.Length && itemList[selectStageNum - 2] != null){
				checkStageSelectWarpLabel.text = string.Format(CHECK_STAGE_MESSAGE_3, itemList[selectStageNum - 2].ItemName);
			}
			else {
				checkStageSelectWarpLabel.text = string.Empty;
			}
		}
		else if(id == WindowID.SelectTicket)
		{
			// After reparenting, the local transform is reset so the icons sit exactly on the new
			// anchor with no leftover offset, scale or rotation.
			fukubikiPointRoot.transform.parent = useTicketPointViewRoot.transform;
			fukubikiPointRoot.transform.localPosition = Vector3.zero;
			fukubikiPointRoot.transform.localScale = Vector3.one;
			fukubikiPointRoot.transform.eulerAngles = Vector3.zero;
			
			if(ticketCountGold > 0){
				objTicketGoldEnable.SetActive(true);
				objTicketGoldDisable.SetActive(false);
			}
			else {
				objTicketGoldEnable.SetActive(false);
				objTicketGoldDisable.SetActive(true);
			}
			if(ticketCountSilver > 0){
				objTicketSilverEnable.SetActive(true);
				objTicketSilverDisable.SetActive(false);
			}
			else {
				objTicketSilverEnable.SetActive(false);
				objTicketSilverDisable.SetActive(true);
			}
		}
		else if(id == WindowID.CheckUseTicket)
		{
			fukubikiPointRoot.transform.parent = checkTicketPointViewRoot.transform;
			fukubikiPointRoot.transform.localPosition = Vector3.zero;
			fukubikiPointRoot.transform.localScale = Vector3.one;
			fukubikiPointRoot.transform.eulerAngles = Vector3.zero;
			
			// Shows the chosen ticket's name, stock and effect text. With no key set, these labels
			// keep their previous text.
			if(taskFukubikiTicketKey == FUKUBIKI_TICKET_KEY_GOLD)
			{
				labelCheckUseTicketSummary.text = string.Format(FORMAT_CHECK_USE_TICKET, ticketNameGold);
				labelCheckTicketCount.text = string.Format(FORMAT_CHECK_USE_STOCK_TICKET_COUNT, ticketCountGold);
				labelCheckUseTicketEffect.text = string.Format(FORMAT_ITEM_EFFECT, ticketRemarksGold);
				
				objCheckUseTicketGold.SetActive(true);
				objCheckUseTicketSilver.SetActive(false);
			}
			else if(taskFukubikiTicketKey == FUKUBIKI_TICKET_KEY_SILVER)
			{
				labelCheckUseTicketSummary.text = string.Format(FORMAT_CHECK_USE_TICKET, ticketNameSilver);
				labelCheckTicketCount.text = string.Format(FORMAT_CHECK_USE_STOCK_TICKET_COUNT, ticketCountSilver);
				labelCheckUseTicketEffect.text = string.Format(FORMAT_ITEM_EFFECT, ticketRemarksSilver);
				
				objCheckUseTicketGold.SetActive(false);
				objCheckUseTicketSilver.SetActive(true);
			}
		}
		else if(id == WindowID.ResultTicket)
		{
			fukubikiPointRoot.transform.parent = defaultPointViewRoot.transform;
			fukubikiPointRoot.transform.localPosition = Vector3.zero;
			fukubikiPointRoot.transform.localScale = Vector3.one;
			fukubikiPointRoot.transform.eulerAngles = Vector3.zero;
		}
		
		for(int i = 0; i < window.Length; i++)
		{
			if(i != (int)id){
				window[i].SetActive(false);
			}
			else {
				window[i].SetActive(true);
			}
		}
		
		messageTween.enabled = false;
	}
	
	/// <summary>
	/// ウィンドウを閉じる
	/// </summary>
	private void HideWindow(bool isSound = true)
	{
		// Returns the point icons to their default anchor and closes every window, which undoes
		// any reparenting done by ShowWindow.
		if(isSound){
			Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[(int)GameManager.SE_No.Close_Menu]);
		}
		fukubikiPointRoot.transform.parent = defaultPointViewRoot.transform;
		fukubikiPointRoot.transform.localPosition = Vector3.zero;
		fukubikiPointRoot.transform.localScale = Vector3.one;
		fukubikiPointRoot.transform.eulerAngles = Vector3.zero;
		
		for(int i = 0; i < window.Length; i++)
		{
			window[i].SetActive(false);
		}
		
		messageTween.enabled = true;
	}
	
	#region Click Event
	public void OnClickCloseWindow()
	{
		HideWindow(true);
	}
	
	public void OnClickTicketButton()
	{
		// The same ticket window opens with a different message depending on the path: a prompt to
		// use a ticket here, and a shortage message from OnClickStageGo.
		selectTicketWindowLabel.text = SELECT_TICKET_MESSAGE_2;
		ShowWindow(WindowID.SelectTicket);
	}
	
	// ゲームシーンへの遷移確認
	public void OnClickStageGo(GameObject obj)
	{
		// A stage click opens the bet window only while at least one point remains. The clicked
		// object must carry CheerleadingClubInfoScript, which later supplies the stage kind.
		if(stockFukubikiPt > 0)
		{
			taskStageInfo = obj.GetComponent<CheerleadingClubInfoScript>();
			
			ShowWindow(WindowID.BetPoint);
		}
		else {	// 福引ポイントを回復
			selectTicketWindowLabel.text = SELECT_TICKET_MESSAGE_1;
			ShowWindow(WindowID.SelectTicket);
		}
	}
	
	public void OnClickReturn()
	{
		Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[(int)GameManager.SE_No.Close_Menu]);
		SingletonMonoBehaviourScript<GameManager.SceneManagerScript>.instance.ChangeNextScene(GameManager.SceneManagerScript.SceneName.Scene_MinigameTitle.ToString());
	}
	
	///
	///　レベル選択ウィンドウ
	///
	public void OnClickBetButton1()
	{
		// The bet equals the button number, and SetFukubikiPointIcon enables button N only when at
		// least N points are held.
		betPoint = 1;
		ShowWindow(WindowID.SelectStageLevel);
	}
	public void OnClickBetButton2()
	{
		betPoint = 2;
		ShowWindow(WindowID.SelectStageLevel);
	}
	public void OnClickBetButton3()
	{
		betPoint = 3;
		ShowWindow(WindowID.SelectStageLevel);
	}
	public void OnClickBetButton4()
	{
		betPoint = 4;
		ShowWindow(WindowID.SelectStageLevel);
	}
	public void OnClickBetButton5()
	{
		betPoint = 5;
		ShowWindow(WindowID.SelectStageLevel);
	}
	
	///
	///　ステージ選択確認ウィンドウ
	///
	public void OnClickStageButton1()
	{
		// The stage number feeds the confirmation text and picks the warp item at index stage
		// minus 2.
		selectStageNum = 1;
		ShowWindow(WindowID.CheckStage);
	}
	public void OnClickStageButton2()
	{
		selectStageNum = 2;
		ShowWindow(WindowID.CheckStage);
	}
	public void OnClickStageButton3()
	{
		selectStageNum = 3;
		ShowWindow(WindowID.CheckStage);
	}
	public void OnClickStageButton4()
	{
		selectStageNum = 4;
		ShowWindow(WindowID.CheckStage);
	}
	public void OnClickStageButton5()
	{
		selectStageNum = 5;
		ShowWindow(WindowID.CheckStage);
	}
	
	public void OnClickReturnBetWindow()
	{
		Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[(int)GameManager.SE_No.Close_Menu]);
		// isSound is false because the close sound has just played.
		ShowWindow(WindowID.BetPoint, false);
	}
	
	public void OnClickCheckStageSelectWindowOk()
	{
		// The choices made across the bet, level and confirmation windows are stored in the shared
		// player parameters before the next scene is requested.
		SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.MiniGameStageKind = taskStageInfo.StageKindName;
		SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.MinigameStageCount = selectStageNum;
		SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.MiniGameBetPoint = betPoint;
		
		SingletonMonoBehaviourScript<GameManager.SceneManagerScript>.instance.ChangeNextScene(GameManager.SceneManagerScript.SceneName.Scene_Minigame.ToString());
		Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[(int)GameManager.SE_No.Decide]);
	}
	
	public void OnClickReturnSelectLevelWindow()
	{
		Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[(int)GameManager.SE_No.Close_Menu]);
		ShowWindow(WindowID.SelectStageLevel, false);
	}
	
	public void OnClickFukubikiShop()
	{
		Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[(int)GameManager.SE_No.Close_Menu]);
		// Opens the shop scene in its consumable item mode.
		SingletonMonoBehaviourScript<GameManager.SceneManagerScript>.instance.ChangeNextScene(GameManager.SceneManagerScript.SceneName.Scene_Shop.ToString(), GameManager.SceneShopMode.OpenConsumableItem);
	}
	
	public void OnClickFukubikiUseGoldTicket()
	{
		// The key is kept for the confirmation text, the use request and the result message.
		taskFukubikiTicketKey = FUKUBIKI_TICKET_KEY_GOLD;
		ShowWindow(WindowID.CheckUseTicket);
	}
	public void OnClickFukubikiUseSilverTicket()
	{
		taskFukubikiTicketKey = FUKUBIKI_TICKET_KEY_SILVER;
		ShowWindow(WindowID.CheckUseTicket);
	}
	
	public void OnClickReturnSelectTicketWindow()
	{
		Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[(int)GameManager.SE_No.Close_Menu]);
		ShowWindow(WindowID.SelectTicket, false);
	}
	
	public void OnClickCheckFukubikiUse()
	{
		Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[(int)GameManager.SE_No.Decide]);
		// Windows close silently before the request. The coroutine opens the result window once a
		// response with API_STATE arrives.
		HideWindow(false);
		StartCoroutine(APIRequestUseFukubikiPoint(taskFukubikiTicketKey));
	}
	
	public void OnClickResultFukubikiOk()
	{
		HideWindow(true);
	}
	
	public void OpenWindow(GameObject obj)
	{
		Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[(int)GameManager.SE_No.Open_Menu]);
		// Sets taskStageInfo from the clicked object, then starts the prize list request that uses
		// its stage kind.
		taskStageInfo = obj.GetComponent<CheerleadingClubInfoScript>();
		StartCoroutine(GetItemListAccess());
	}
	#endregion
	
	#region UTIL
	/// <summary>
	/// キャラクターの顔情報セット
	/// </summary>
	private void SetCharacterFace(CheerleadingClubInfoScript.CharacterName charaName)
	{
		// Three characters use characterFace0 and two use characterFace1. The sprite name is
		// chosen by enum value, and the sprite is then resized. Any other value leaves both
		// objects unchanged.
		switch(charaName)
		{
			case CheerleadingClubInfoScript.CharacterName.遙香:
			case CheerleadingClubInfoScript.CharacterName.咲美:
			case CheerleadingClubInfoScript.CharacterName.響:// trueで良い
			{
				characterFace0.SetActive(true);
				characterFace1.SetActive(false);
				characterFace0.GetComponent<UISprite>().spriteName = SPRITE_CHARACTER_NAME[(int)charaName];
				CommonCheerleadingSceneScript.ResizeUiSprite(characterFace0.GetComponent<UISprite>());
			}
			break;
			case CheerleadingClubInfoScript.CharacterName.美夢:
			case CheerleadingClubInfoScript.CharacterName.恭子:// falseで良い
			{
				characterFace0.SetActive(false);
				characterFace1.SetActive(true);
				characterFace1.GetComponent<UISprite>().spriteName = SPRITE_CHARACTER_NAME[(int)charaName];
				CommonCheerleadingSceneScript.ResizeUiSprite(characterFace1.GetComponent<UISprite>());
			}
			break;
		}
	}
	
	/// <summary>
	/// Returns true only for a non-null response whose API_STATE string equals the name of
	/// ErrorCode.OK.
	/// </summary>
	private static bool CheckJson(JSONObject json){
		if(json != null)
		{
			if(json.GetField("API_STATE") != null)
			{
				if(json.GetField("API_STATE").str == GameManager.ErrorCode.OK.ToString())
				{
					return true;
				}
			}
		}
		return false;
	}
	
	/// <summary>
	/// Never returns null: a null parent or a missing field yields a new empty JSONObject, so
	/// chained lookups such as play_data, then character data, do not throw.
	/// </summary>
	private JSONObject GetFieldSafe(JSONObject json, string fieldName)
	{
		JSONObject buf = null;
		if(json != null)
		{
			JSONObject field = json.GetField(fieldName);
			if(field != null)
			{
				buf = field;
			}
		}
		if(buf == null)
		{
			buf = new JSONObject();
		}
		
		return buf;
	}
	
	/// <summary>
	/// Returns 0 when the text does not parse, null included, because TryParse sets its out value
	/// to 0 on failure.
	/// </summary>
	private int IntParse(string str){
		int index = 0;
		if(!int.TryParse(str, out index)){}
		return index;
	}
	
	#endregion
}
