// タッチモード: ヒロインに触れる (リアクション・好感度・サプライズ・終わり)、アイテムとショップ、タッチの記録 (詳細)
using System.Collections.Generic;
using System.Linq;
using GameManager;
using GameServer;
using UnityEngine;
using Xunit;

public class TouchModeTests : ServerTest
{
	/// <summary>
	/// Paths of the shared system window and of the reward window, both used by several tests
	/// below.
	/// </summary>
	const string Window = "SystemWindowManagerScript/SystemWindow";
	const string Reward = "SystemWindowManagerScript/windowGetScenarioClearRewardScript";

	// 場所移動で遙香に会い (おまじないで必ず)、教室からタッチモードへ。導入のシナリオが終わるまで待つ
	void OpenTouchMode() {
		// These two player fields decide which heroine the location move brings up. The second
		// wait of three seconds below lets the intro scenario finish before any tap.
		server.FindPlayer("100001").MoveItemCharacter = "cha_hal";
		server.FindPlayer("100001").MoveItemPlus = 100;
		OpenMyRoom();
		Command("send Scene_MyRoom LocationButton");
		EngineHost.Run(4f);
		Command("send Scene_LocationMove ClassroomButton");
		EngineHost.Run(0.5f);
		Command("send " + Window + " TouchYes");
		EngineHost.Run(1f);
		Assert.Equal("Scene_TouchMode", Application.loadedLevelName);
		EngineHost.Run(3f);
	}

	static int Number(string path) {
		// Counters are read from the graphic font number component's integer value, not from a
		// label.
		return Program.Find(path).GetComponent<CreateGraphicFontNumberObjectForNGUIScript>().ValueForInt;
	}

	// 画面の頭 (上の方) をタップして、リアクションが終わるまで進める
	static void TapHead() {
		Command("click 320 1000");
		EngineHost.Run(3f);
	}

	[Fact]
	public void TouchingHeroineCountsReactionsSurpriseAndEndsBackToLocationMove() {
		Screen.orientation = ScreenOrientation.Portrait;	// 端末は縦で始まり、タッチモードは初めから横
		OpenTouchMode();
		Assert.True(Active("Scene_TouchMode/MoveButton"));
		Player p = server.FindPlayer("100001");
		Assert.Contains("touch/start_touchmode.php EN_000", server.RequestLog);
		// Life 8 and affection 85 come from the server's start data. Each tap costs one life, so
		// life reads 7 after the first tap.
		Assert.Equal(8, Number("Scene_TouchMode/ObjLifePoit"));
		Assert.Equal(85, Number("Scene_TouchMode/ObjLovePoint"));

		// 頭: 1回目は +3 (表の1つ目)、体力が1減る
		TapHead();
		Assert.Equal("+3", Label("Scene_TouchMode/objPointUI"));
		Assert.Equal(7, Number("Scene_TouchMode/ObjLifePoit"));
		Assert.Equal(88, Number("Scene_TouchMode/ObjLovePoint"));
		TapHead();
		// The second head tap takes the table's second entry, bringing affection to 85 + 3 + 6 =
		// 94.
		Assert.Equal("+6", Label("Scene_TouchMode/objPointUI"));

		// 3回目はサプライズ: サーバーに送り、題と本文のウィンドウ
		Command("click 320 1000");
		EngineHost.Run(1.5f);
		Assert.Equal("サプライズ！", SystemWindowTitle());
		// Holding 5 means two were added to a stock of 3.
		Assert.Equal(2, p.Items["itm_a001"] - 3);	// サプライズと達成報酬 (3つ集めた) で1つずつ
		Command("send " + Window + " TouchOK");
		EngineHost.Run(3f);
		Assert.True(Active(Reward));
		Command("send " + Reward + " TouchOK");
		EngineHost.Run(1f);
		// Reactions are stored in the order touched, one for each head tap.
		Assert.Equal(new[] { "hal_t02_0301", "hal_t02_0302", "hal_t02_0303" }, p.TouchReactions);
		// Hp is 8 minus the three taps.
		Assert.Equal(5, p.Hp);

		// 残りの2回で終わり: 別れのリアクションのあと終了を送り、場所移動へ
		TapHead();
		TapHead();
		// The extra six seconds cover the farewell reaction, the end request and the scene change.
		EngineHost.Run(6f);
		Assert.Equal("Scene_LocationMove", Application.loadedLevelName);
		Assert.Contains("touch/end_touchmode.php EN_000", server.RequestLog);
		// Five taps from 8 leave 3.
		Assert.Equal(3, p.Hp);
		// 85 + 3 + 6 + 10 + 3 + 6 = 113: クリアした遙香のレベルは画面と同じく上がらず (ヒロイン情報で決める)、好感度は 100 で止まる
		Assert.Equal(4, p.Heroines["cha_hal"].ImpressionLevel);
		Assert.Equal(100, p.Heroines["cha_hal"].Impression);
		Assert.Empty(EngineHost.Exceptions);
	}

	// マイルームに何度入っても (入るたびに遙香を読み込む)、次のタッチモードで会ったヒロインを読み込んで触れる
	[Fact]
	public void ManyMyRoomEntriesLeaveRoomForTheHeroineMet() {
		OpenMyRoom();
		// Each entry reloads my room and the heroine in it. Five entries check that touch mode can
		// still load and touch the heroine met afterwards.
		for (int i = 0; i < 5; i++) {
			Command("send SceneManagerScript ChangeNextScene Scene_MyRoom");
			EngineHost.Run(1.5f);
		}
		OpenTouchMode();
		TapHead();
		Assert.Empty(EngineHost.Exceptions);
		Assert.Equal("+3", Label("Scene_TouchMode/objPointUI"));
	}

	[Fact]
	public void ItemWindowLifeAndAmuletItemsAndShopButton() {
		OpenTouchMode();
		// 体力のアイテム: 持っているドリンクのウィンドウ、閉じるとタッチに戻る
		Command("send Scene_TouchMode OnClicLifeItmeUsed");
		Assert.True(Active("Scene_TouchMode/objMaster"));
		Assert.True(Active("Scene_TouchMode/objIconStamina"));
		Command("send Scene_TouchMode OnClicCloseItemWindow");
		Assert.False(Active("Scene_TouchMode/objMaster"));
		TapHead();
		// Closing the item window returns to touching, and the first head tap still gives the
		// table's first value.
		Assert.Equal("+3", Label("Scene_TouchMode/objPointUI"));

		// プレゼント (おまじない) のウィンドウからショップへ: それまでのタッチを送ってから
		Command("send Scene_TouchMode OnClicAmuletItmeUsed");
		Assert.True(Active("Scene_TouchMode/objMaster"));
		Command("send Scene_TouchMode ClickShopButton");
		EngineHost.Run(2f);
		Assert.Equal("Scene_Shop", Application.loadedLevelName);
		// The shop button sends the single pending touch before leaving, so the server holds
		// exactly that reaction.
		Assert.Equal(new[] { "hal_t02_0301" }, server.FindPlayer("100001").TouchReactions);

		// アイテムボタンはアイテム画面へ
		OpenTouchMode();
		Command("send Scene_TouchMode ClickItemButton");
		EngineHost.Run(2f);
		Assert.Equal("Scene_Items", Application.loadedLevelName);
	}

	// 持っているプレゼントは会ったヒロインのものが並び、贈ると (アイテム画面で使うのと同じく) サーバーで好感度が上がってアイテムから無くなる
	[Fact]
	public void PresentHeldIsListedAndGivenToHeroineMet() {
		OpenTouchMode();
		Player p = server.FindPlayer("100001");
		// The running total is read before the gift so that the check below can measure an
		// increase of 5.
		long total = p.Heroines["cha_hal"].ImpressionTotal;
		Command("send Scene_TouchMode OnClicAmuletItmeUsed");
		// Slot (3) of the present window shows the one held present.
		Assert.Equal("1個", Label("Scene_TouchMode/ObjItem (3)/StockCount"));
		Command("send Scene_TouchMode OnClic_itm_c001");
		EngineHost.Run(0.5f);
		Assert.Equal("アイテム使用", SystemWindowTitle());
		Command("send " + Window + " TouchYes");
		EngineHost.Run(0.5f);
		Command("send " + Window + " TouchOK");
		EngineHost.Run(8f);
		// 85 + 5 = 90, both on the server and on the displayed counter, and the single present is
		// used up.
		Assert.Equal(90, p.Heroines["cha_hal"].Impression);
		Assert.Equal(total + 5, p.Heroines["cha_hal"].ImpressionTotal);
		Assert.Equal(0, p.Items["itm_c001"]);
		Assert.Equal(90, Number("Scene_TouchMode/ObjLovePoint"));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void TouchDetailShowsCollectedReactionsAndRateAndSwitchesView() {
		Player p = server.FindPlayer("100001");
		// 遙香の t02 (好感度 Lv.4: 友達) で頭を3つ、顔を1つ集めている
		p.TouchReactions.AddRange(new[] { "hal_t02_0301", "hal_t02_0302", "hal_t02_0303", "hal_t02_0401" });
		OpenTouchMode();
		Command("send Scene_TouchMode ClickDetail");
		EngineHost.Run(2f);
		Assert.Equal("Scene_TouchDetail", Application.loadedLevelName);
		Assert.Contains("adv/start_touchstatus.php EN_000", server.RequestLog);
		// 遙香のタブ (友達) に頭は3つ (コンプリート)、顔は1つ。達成率は 4 / 145
		Assert.True(Active("Scene_TouchDetail/oUI_HEAD/oComp"));
		Assert.True(Active("Scene_TouchDetail/oUI_HEAD/oHarts (2)"));
		Assert.False(Active("Scene_TouchDetail/oUI_HEAD/oNulls (0)"));
		Assert.True(Active("Scene_TouchDetail/oUI_FACE/oHarts (0)"));
		Assert.False(Active("Scene_TouchDetail/oUI_FACE/oHarts (1)"));
		// 4 / 145 is about 2.76 percent, and the displayed 2 shows the rate is cut down to a whole
		// number.
		Assert.Equal(2, Number("Scene_TouchDetail/RatePercent"));

		// The detail view is shown first, and onClickChangeMode swaps it for the rate view.
		Assert.False(Active("Scene_TouchDetail/MainRate"));
		Command("send Scene_TouchDetail onClickChangeMode");
		Assert.True(Active("Scene_TouchDetail/MainRate"));
		Assert.False(Active("Scene_TouchDetail/MainDetail"));
		Command("send Scene_TouchDetail onClickReturnButton");
		EngineHost.Run(2f);
		Assert.Equal("Scene_TouchMode", Application.loadedLevelName);
	}

	// 一度のタッチの送信: 同じ部位は集めていないリアクションから並び、レベル 11.. が触った順。訪問が無ければ EN_003、
	// JSON でなければ EN_003。好感度はレベル 20 で止まる
	[Fact]
	public void ServerTouchTableOrderVisitAndLevelCap() {
		Player p = server.FindPlayer("100002");
		p.TouchReactions.Add("miy_t01_0301");
		var form = new Dictionary<string, string> { ["player_id"] = "100002" };
		// Without a character and place key there is no visit, so the server answers EN_003.
		Assert.Equal("EN_003", (string)server.Handle("touch/process_touchmode.php", form)["API_STATE"]);

		form["character_key"] = "cha_miy";
		form["place_key"] = "map_2";
		p.Heroines["cha_miy"].ImpressionLevel = 3;
		var start = server.Handle("touch/start_touchmode.php", form);
		Assert.Equal("miy_t01", (string)start["touch_key"]);
		// For part 3, level 11 holds the uncollected 0302, while the collected 0301 is pushed back
		// to level 13.
		Assert.Equal("miy_t01_0302", (string)start["touch_root_data"]["11"]["list"]["3"]["reaction_key"]);
		Assert.Equal("miy_t01_0301", (string)start["touch_root_data"]["13"]["list"]["3"]["reaction_key"]);
		Assert.Equal("miy_t01_8021", (string)start["touch_root_data"]["11"]["list"]["8"]["reaction_key"]);
		Assert.Equal(1, (int)start["reaction_count_detail"]["3"]["not"]);

		// A touch body that is not JSON is refused with EN_003 even when the visit is valid.
		form["touch_root_data"] = "{oops";
		Assert.Equal("EN_003", (string)server.Handle("touch/process_touchmode.php", form)["API_STATE"]);
		p.Heroines["cha_miy"].ImpressionLevel = 20;
		p.Heroines["cha_miy"].Impression = 95;
		// One touch at level 13 raises affection from 95, but it is capped at 100, and the level
		// stays at 20.
		form["touch_root_data"] = "{\"13\":{\"type\":\"5\",\"time\":\"2016-01-01 00:00:00\"}}";
		Assert.Equal("EN_000", (string)server.Handle("touch/process_touchmode.php", form)["API_STATE"]);
		Assert.Equal(20, p.Heroines["cha_miy"].ImpressionLevel);
		Assert.Equal(100, p.Heroines["cha_miy"].Impression);
	}
}
