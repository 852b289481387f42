// キャンペーン: 場所移動、タッチモードとスロット、コスプレランキング、チアバトルの報酬
using System.Collections.Generic;
using System.Linq;
using GameManager;
using GameServer;
using UnityEngine;
using Xunit;

public class CampaignEventTests : ServerTest
{
	/// <summary>
	/// Path of the shared system window: commands send TouchYes or TouchOK to it, and assertions
	/// read its title and its MessageText label.
	/// </summary>
	const string Window = "SystemWindowManagerScript/SystemWindow";
	/// <summary>
	/// Path of the reward window that follows the surprise window in touch mode. It has to be
	/// dismissed with TouchOK before the slot can be checked.
	/// </summary>
	const string Reward = "SystemWindowManagerScript/windowGetScenarioClearRewardScript";

	// マイルームの開催中のキャンペーン (cp001) のバナーから、キャンペーンのトップ (空のシーン) へ
	void OpenEventTop() {
		// InfoRead is set to the full news count before the room loads, so player 100001 is
		// counted as having read every news item.
		server.FindPlayer("100001").InfoRead = server.Settings.News.Count;
		OpenMyRoom();
		Command("send Scene_MyRoom OnClickCampaignBanner Scene_MyRoom/objGridCampaignBanner/prefabCampaignBanner(Clone)");
		// The scene change must finish within this one second of engine time, or the scene
		// assertion fails.
		EngineHost.Run(1f);
		Assert.Equal("Scene_EventTop", Application.loadedLevelName);
	}

	// トップのボタンのようにキャンペーンの場所移動へ (遙香のおまじないで必ず遙香に会う)
	void OpenEventLocMove() {
		// The corridor move in the first test relies on these two values when it expects the
		// server to set EncountHeroine to cha_hal.
		server.FindPlayer("100001").MoveItemCharacter = "cha_hal";
		server.FindPlayer("100001").MoveItemPlus = 100;
		OpenEventTop();
		// Sends the scene change straight to the scene manager, then allows four seconds for the
		// load.
		Command("send SceneManagerScript ChangeNextScene Scene_EventLocMove");
		EngineHost.Run(4f);
		Assert.Equal("Scene_EventLocMove", Application.loadedLevelName);
	}

	// 誰もいない廊下からタッチモードへ。導入のシナリオが終わるまで待つ
	void OpenEventTouchMode() {
		OpenEventLocMove();
		Command("send Scene_EventLocMove CorridorButton");
		EngineHost.Run(0.5f);
		Command("send " + Window + " TouchYes");
		EngineHost.Run(1f);
		Assert.Equal("Scene_EventTouchMode", Application.loadedLevelName);
		// Callers click right after this returns, so they depend on these extra three seconds.
		EngineHost.Run(3f);
	}

	/// <summary>
	/// Reads the integer shown by the graphic-font number component at the path, so assertions
	/// check what the screen displays, not player state.
	/// </summary>
	static int Number(string path) {
		return Program.Find(path).GetComponent<CreateGraphicFontNumberObjectForNGUIScript>().ValueForInt;
	}

	/// <summary>
	/// Each child under ClipTransformParent counts as one slot item: the count is 2 after two
	/// touches and 0 after the surprise.
	/// </summary>
	static int SlotItems() {
		return Program.Find("Scene_EventTouchMode/ClipTransformParent").transform.childCount;
	}

	[Fact]
	public void EventLocationMoveCostsActionPointsAndLeadsToTouchModeOrCampaignScenario() {
		OpenEventLocMove();
		Player p = server.FindPlayer("100001");
		Assert.Equal("cp001", GameParameterManegerScript.instance.CommonCampaignParameters.CampaignKey);
		// Life starts at 10 on screen. The corridor move costs 2, which gives the Hp of 8 checked
		// after the move.
		Assert.Equal(10, Number("Scene_EventLocMove/ObjLifePoit"));
		Assert.Equal(3, GameParameterManegerScript.instance.GetCharacterParameter(CharacterType.Haruka).CpLevel);	// 300 Pt

		// 誰もいない廊下: 確かめて体力2、会うヒロインはサーバーが決める (おまじないの遙香)
		Command("send Scene_EventLocMove CorridorButton");
		EngineHost.Run(0.5f);
		Assert.Equal("場所選択の確認", SystemWindowTitle());
		Assert.Equal("「廊下」に移動しますか？", Label(Window + "/MessageText"));
		Command("send " + Window + " TouchYes");
		EngineHost.Run(1f);
		Assert.Equal("Scene_EventTouchMode", Application.loadedLevelName);
		Assert.Equal(8, p.Hp);
		Assert.Equal("cha_hal", p.EncountHeroine);
		// The request log holds the endpoint together with its API state. EN_000 appears here,
		// while the rejected server calls in the last test return EN_003.
		Assert.Contains("campaign/start_campaign_touch.php EN_000", server.RequestLog);

		// 教室には遙香 (キャンペーンのレベル3、1話目): キャンペーンのシナリオへ
		OpenEventLocMove();
		Command("send Scene_EventLocMove ClassroomButton");
		EngineHost.Run(0.5f);
		Command("send Scene_EventLocMove OnClick_01hal");
		EngineHost.Run(0.5f);
		Command("send Scene_EventLocMove OnClictStartScenarioNew");
		EngineHost.Run(0.5f);
		Assert.Equal("Scene_ScenarioMode", Application.loadedLevelName);
		Assert.True(GameParameterManegerScript.instance.IsPlayCampaignScenario);
		Assert.Equal("cp001_hal001", GameParameterManegerScript.instance.CampaignScenarioKey);
		// Hp stays at 8: entering the classroom scenario takes nothing more, unlike the corridor
		// move.
		Assert.Equal(8, p.Hp);

		// 見終えた章はキャンペーンとヒロインごとに残り、次は2話が廊下に (IzumiEncounterTableCp.json)
		EngineHost.Run(Utage.AdvEngine.PlaySeconds + 4f);
		Assert.Equal("Scene_EventLocMove", Application.loadedLevelName);
		// CampaignLevels is keyed by campaign, then heroine. One finished chapter gives 1.
		Assert.Equal(1, p.CampaignLevels["cp001"]["cha_hal"]);
		Command("send Scene_EventLocMove CorridorButton");
		EngineHost.Run(0.5f);
		Assert.Equal("CP2話", Label("Scene_EventLocMove/objUICharaIcon (0)/Label"));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void EventTouchModeCountsCampaignPointsSpinsSlotAndEndsBackToEventLocationMove() {
		OpenEventTouchMode();
		Player p = server.FindPlayer("100001");
		// A shown life of 8 is 10 minus the corridor cost of 2. Love level 3 comes from the 300
		// starting points.
		Assert.Equal(8, Number("Scene_EventTouchMode/ObjLifePoit"));
		Assert.Equal(3, Number("Scene_EventTouchMode/ObjLoveLevel"));
		Assert.Equal(0, Number("Scene_EventTouchMode/ObjLovePoint"));

		// 頭を2回: 表の +3, +6、スロットに回復のアイテムが2つ
		Command("click 320 1000");
		EngineHost.Run(3f);
		Assert.Equal("+3", Label("Scene_EventTouchMode/objPointUI"));
		Command("click 320 1000");
		EngineHost.Run(3f);
		// 9 is the total of the two touches, 3 plus 6.
		Assert.Equal(9, Number("Scene_EventTouchMode/ObjLovePoint"));
		Assert.Equal(2, SlotItems());

		// 3回目はサプライズ: サーバーに送ると3つ揃った回復のアイテムが体力を1戻し、スロットは空に
		Command("click 320 1000");
		EngineHost.Run(1.5f);
		Assert.Equal("サプライズ！", SystemWindowTitle());
		// Each of the three touches so far took one point (8 - 3), and the matched recovery items
		// gave one back, for 6.
		Assert.Equal(8 - 3 + 1, p.Hp);
		Command("send " + Window + " TouchOK");
		EngineHost.Run(3f);
		Command("send " + Reward + " TouchOK");
		EngineHost.Run(1f);
		Assert.Equal(0, SlotItems());

		// 残りの2回で終わり: 別れのあと送って終え、キャンペーンの場所移動へ
		Command("click 320 1000");
		EngineHost.Run(3f);
		Command("click 320 1000");
		// The nine seconds cover the farewell, the end request and the return to the location
		// move.
		EngineHost.Run(9f);
		Assert.Equal("Scene_EventLocMove", Application.loadedLevelName);
		Assert.Contains("campaign/end_campaign_touch.php EN_000", server.RequestLog);
		// 4 is 8 minus five touches plus the one point restored by the surprise.
		Assert.Equal(4, p.Hp);
		// Starts from 300, then adds the touch values in order: 3, 6, the surprise's 10, then 3
		// and 6 again. That makes 328.
		Assert.Equal(300 + 3 + 6 + 10 + 3 + 6, p.CampaignPoints["cp001"]["cha_hal"]);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void CostumePlayRankingListsHeroinesByCampaignPoints() {
		OpenEventTop();
		Command("send Scene_EventTop EnableContentsTouchModeCostumePlayRanking");
		EngineHost.Run(1f);
		Assert.Contains("campaign/start_campaign_character_ranking.php EN_000", server.RequestLog);
		Assert.True(Active("Scene_EventTop/headerTouchModeRanking"));
		Transform grid = Program.Find("Scene_EventTop/gridCostumeRanking").transform;
		// One row per grid child, kept in child order.
		List<CampaginRankingInfoScript> rows = Enumerable.Range(0, grid.childCount).Select(i => grid.GetChild(i).GetComponent<CampaginRankingInfoScript>()).ToList();
		Assert.Equal(5, rows.Count);
		// 遙香: ライバル6人 (585 .. 210) と 100001 の 300
		CampaginRankingInfoScript haruka = rows.First(r => r.CharacterKey == "cha_hal");
		// Six rival totals, each 75 below the one before, plus the player's 300: 2385 + 300 =
		// 2685.
		Assert.Equal(585 + 510 + 435 + 360 + 285 + 210 + 300, haruka.Point);
		Assert.Equal("1", haruka.Rank);
		// The Point label must show the same number as the row's Point field.
		Assert.Equal(haruka.Point.ToString(), haruka.transform.Find("Point").GetComponent<UILabel>().text);
		Assert.Equal("[f0009a]12時 30分[-]", Label("Scene_EventTop/uiLabelRankingUpdateTime"));
		// スコアランキングのボタンは総合ラブポイントのランキングを開かない
		Command("send Scene_EventTop OnClickButtonScoreRanking");
		// The logs are checked right after the send, with no engine run in between.
		Assert.DoesNotContain(logs, l => l.Contains("EnableContentsAllLovePointRanking"));
	}

	[Fact]
	public void CheerBattleRewardShowsRankAndPutsEarnedRewardsInPresentBoxOnce() {
		Player p = server.FindPlayer("100001");
		int presents = p.Presents.Count;
		// The flag is changed on the server settings before the top opens, and the reward scene
		// below is reached with cp001 under value 2.
		server.Settings.Campaigns.First(c => c.CampaignKey == "cp001").OpenFlag = 2;
		OpenEventTop();
		Command("send SceneManagerScript ChangeNextScene Scene_EventCheerBattleRankingReward");
		EngineHost.Run(2f);
		const string S = "Scene_EventCheerBattleRankingReward";
		Assert.Equal(S, Application.loadedLevelName);
		Assert.Equal("[ff0000]2016-12-01 〜[-]", Label(S + "/uiLabelStartDate"));
		Assert.Equal("[ff0000]5位[-]", Label(S + "/uiLabelCurrentRanking"));
		Assert.Equal("[ff0000]300Pt[-]", Label(S + "/uiLabelCurrentScore"));

		// 遙香の 100, 300 Pt の報酬、遙香 5位・美夢 7位 (4-10位)、総合の報酬がプレゼントボックスへ
		Assert.Equal(new[] { "itm_a001", "itm_a002", "itm_a002", "itm_a002", "itm_a001" }, p.Presents.Skip(presents).Select(x => x.ItemKey));
		// もう一度開いても同じ報酬は入らない
		Command("send " + S + " OnClickReturn");
		EngineHost.Run(1f);
		Command("send SceneManagerScript ChangeNextScene Scene_EventCheerBattleRankingReward");
		EngineHost.Run(2f);
		// The count is still the starting count plus 5 after reopening, so the reward scene adds
		// nothing a second time.
		Assert.Equal(presents + 5, p.Presents.Count);
		Assert.Empty(EngineHost.Exceptions);
	}

	// 体力が移動の2に足りなければ確かめずに体力のアイテムのウィンドウ
	[Fact]
	public void EventMoveWithTooFewActionPointsOpensItemWindow() {
		server.FindPlayer("100001").Hp = 1;
		OpenEventLocMove();
		Command("send Scene_EventLocMove CorridorButton");
		EngineHost.Run(0.5f);
		Assert.Null(SystemWindowTitle());
		Assert.True(Active("Scene_EventLocMove/objMaster"));
		Assert.Equal("Scene_EventLocMove", Application.loadedLevelName);
	}

	// サーバーのキャンペーンのタッチ: 訪問なし・JSON でない・知らないキャンペーンは EN_003。フィーバーが揃うとスロットは止まる。
	// 開催中はポイントの報酬だけが届き、順位の報酬は終わってから
	[Fact]
	public void ServerCampaignTouchSlotFeverAndRewardsWhileRunning() {
		Player p = server.FindPlayer("100002");
		var form = new Dictionary<string, string> { ["player_id"] = "100002", ["campaign_key"] = "cp001", ["character_key"] = "cha_miy" };
		// No touch visit has been started for 100002 yet, so processing is rejected.
		Assert.Equal("EN_003", (string)server.Handle("campaign/process_campaign_touch.php", form)["API_STATE"]);
		// cp999 is not a known campaign, so starting a move is rejected.
		Assert.Equal("EN_003", (string)server.Handle("campaign/start_campaign_move.php", new Dictionary<string, string> { ["player_id"] = "100002", ["campaign_key"] = "cp999" })["API_STATE"]);

		// With fever as the only slot entry, the first slot in the start response has item type 2.
		server.CampaignEventSettings.SlotOrder = new List<string> { "slot_fever" };
		var start = server.Handle("campaign/start_campaign_touch.php", form);
		Assert.Equal(2, (int)start["slot_list"][0]["slot_item_type"]);
		// Touch data is keyed by touch point, then by list index, and each entry gives a reaction
		// key.
		Assert.Equal("miy_t01_0301", (string)start["c_touch_root_data"]["1001"]["list"]["3"]["reaction_key"]);
		// Malformed JSON is rejected even though the visit now exists.
		form["c_touch_root_data"] = "{oops";
		Assert.Equal("EN_003", (string)server.Handle("campaign/process_campaign_touch.php", form)["API_STATE"]);
		// Four touches, on points 1001 to 1004, all of type 3.
		form["c_touch_root_data"] = "{\"1001\":{\"type\":\"3\"},\"1002\":{\"type\":\"3\"},\"1003\":{\"type\":\"3\"},\"1004\":{\"type\":\"3\"}}";
		server.Handle("campaign/process_campaign_touch.php", form);
		Assert.True(server.CampaignTouchVisits["100002"].Fever);
		// The slot holds three fever items and stops filling once fever is set.
		Assert.Equal(3, server.CampaignTouchVisits["100002"].Slot.Count);
		// Hp starts at 7 for this player, and the four touches cost one each.
		Assert.Equal(7 - 4, p.Hp);
		// The same point table as in touch mode: 3, 6, then 10 on the third touch, then 3.
		Assert.Equal(3 + 6 + 10 + 3, p.CampaignPoints["cp001"]["cha_miy"]);

		// Points are overwritten to 150, which reaches the first point reward but not the second.
		p.CampaignPoints["cp001"]["cha_miy"] = 150;
		var reward = server.Handle("campaign/start_campaign_reward.php", form);
		Assert.Equal(1, (int)reward["character_reward_list"]["cha_miy"]["point_reward_list"][0]["get_state"]);
		Assert.Equal(0, (int)reward["character_reward_list"]["cha_miy"]["point_reward_list"][1]["get_state"]);
		// Only the reached point reward goes to the present box. No ranking reward is given while
		// the campaign runs.
		Assert.Equal(new[] { "itm_a001" }, p.Presents.Select(x => x.ItemKey));
	}
}
