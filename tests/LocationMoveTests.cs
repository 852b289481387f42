// 場所移動: 移動とヒロインとの出会い、道中のアイテム、遭遇テーブルと遭遇率、サイドメニュー
using System.Collections.Generic;
using GameManager;
using GameServer;
using UnityEngine;
using Xunit;

public class LocationMoveTests : ServerTest
{
	/// <summary>
	/// Path of the shared system window that confirmations and results are answered through.
	/// </summary>
	const string Window = "SystemWindowManagerScript/SystemWindow";

	// ログインしたプレイヤー (タイトルで日数を受け取り、チュートリアルのウィンドウは見た) でマイルームから場所移動へ
	void OpenLocationMove(string playerId = "100001") {
		OpenMyRoom(playerId);
		Command("send Scene_MyRoom LocationButton");
		EngineHost.Run(4f);
		Assert.Equal("Scene_LocationMove", Application.loadedLevelName);
		Assert.Empty(EngineHost.Exceptions);
	}

	/// <summary>
	/// Reads the action points shown on the location scene.
	/// </summary>
	static int ActionPoint() {
		return Program.Find("Scene_LocationMove/ObjLifePoit").GetComponent<CreateGraphicFontNumberObjectForNGUIScript>().ValueForInt;
	}

	// 送って少し進める
	static void Tap(string command) {
		Command(command);
		EngineHost.Run(0.5f);
	}

	[Fact]
	public void MoveCostsActionPointsAndMeetingLeadsToTouchModeOrScenario() {
		// Set before login, so 遙香's icon on the rooftop shows the next episode, 4話.
		server.FindPlayer("100001").Heroines["cha_hal"].ScenarioLevel = 3;
		OpenLocationMove();
		Assert.Equal(10, ActionPoint());

		// 誰もいない教室: 確かめて体力2でタッチモードへ
		Tap("send Scene_LocationMove ClassroomButton");
		Assert.Equal("場所選択の確認", SystemWindowTitle());
		Command("send " + Window + " TouchYes");
		// Only 0.1 seconds are run, so the display has already dropped from 10 to 8 before the
		// scene change, which takes the further 0.5 seconds.
		EngineHost.Run(0.1f);
		Assert.Equal(8, ActionPoint());
		EngineHost.Run(0.5f);
		Assert.Equal("Scene_TouchMode", Application.loadedLevelName);
		Assert.Equal(8, server.FindPlayer("100001").Hp);
		// In the empty classroom the server picks one of the five heroines as EncountHeroine.
		Assert.Contains(server.FindPlayer("100001").EncountHeroine, new[] { "cha_hal", "cha_miy", "cha_sak", "cha_hib", "cha_kyo" });

		// 屋上には遙香 (4話): 彼女のシナリオを最初から
		OpenLocationMove();
		Tap("send Scene_LocationMove RooftopButton");
		Assert.Equal("4話", Label("Scene_LocationMove/objUICharaIcon (0)/Label"));
		Tap("send Scene_LocationMove OnClick_01hal");
		Assert.Equal("[ef810f]柏木 遙香[-]のシナリオを読みますか？", Label("Scene_LocationMove/objUIText2"));
		Tap("send Scene_LocationMove OnClictStartScenarioNew");
		Assert.Equal("Scene_ScenarioMode", Application.loadedLevelName);
		Assert.Equal(CharacterType.Haruka, GameParameterManegerScript.instance.PlayerParameters.EncountHeroineType);
		Assert.True(TextAdvManagerScript.instance.IsFirstStartScenario);
		// Starting her scenario from the location costs no further Hp, so Hp is still 8.
		Assert.Equal(8, server.FindPlayer("100001").Hp);

		// 出会いのウィンドウからタッチモードへ
		OpenLocationMove();
		Tap("send Scene_LocationMove RooftopButton");
		Tap("send Scene_LocationMove OnClicGoTouchMode");
		Assert.Equal("Scene_TouchMode", Application.loadedLevelName);
		// Going to touch mode from the meeting window costs 2 more (8 to 6).
		Assert.Equal(6, server.FindPlayer("100001").Hp);
	}

	// 体力が足りなければ移動せず、回復アイテムを勧める (持っていなければそう言う)
	[Fact]
	public void WithoutActionPointsMoveIsRefusedAndLifeItemOffered() {
		// 1 Hp is below the cost of 2 that a move takes (10 to 8 above), so the move is refused
		// without the confirmation window.
		server.FindPlayer("100001").Hp = 1;
		OpenLocationMove();
		Tap("send Scene_LocationMove ClassroomButton");
		Assert.Null(SystemWindowTitle());
		Assert.Equal("\u3000\u3000 \u3000体力がありません！\n使用するアイテムを選んでください。", Label("Scene_LocationMove/objMaster/Summary1"));
		Assert.Equal("3個", Label("Scene_LocationMove/ObjItem (0)/StockCount"));
		Assert.Equal("Scene_LocationMove", Application.loadedLevelName);

		// The drink key is removed entirely, not set to 0, and the window then says no recovery
		// item is held.
		server.FindPlayer("100001").Items.Remove("itm_a001");
		OpenLocationMove();
		Tap("send Scene_LocationMove ClassroomButton");
		Assert.Equal("体力回復アイテムを\n持っていません。", Label("Scene_LocationMove/objMaster/Summary1"));
		Assert.Equal(1, server.FindPlayer("100001").Hp);
	}

	[Fact]
	public void LifeItemRestoresActionPointsAndAmuletRaisesHeroinesRate() {
		Player p = server.FindPlayer("100001");
		p.Hp = 4;
		OpenLocationMove();
		Assert.False(Active("EncountCharacterLateManagerScript/objEncountCharacterLateManager"));	// チュートリアルが Complete でなければ出ない
		Tap("send Scene_LocationMove OnClicLifeItmeUsed");
		Tap("send Scene_LocationMove OnClic_itm_a001");
		Assert.Equal("体力回復ドリンク(小)を使用しますか?", Label(Window + "/MessageText"));
		Tap("send " + Window + " TouchYes");
		Tap("send " + Window + " TouchOK");
		EngineHost.Run(1f);
		// The drink adds 3 to the Hp of 4 set above, giving 7, and its stock drops from 3 to 2.
		Assert.Equal(7, p.Hp);
		Assert.Equal(2, p.Items["itm_a001"]);
		Assert.Equal(7, ActionPoint());

		Tap("send Scene_LocationMove OnClicAmuletItmeUsed");
		Assert.Equal("50%", Label("Scene_LocationMove/ObjItem (3)/Ability"));
		Tap("send Scene_LocationMove OnClic_itm_b001");
		Tap("send " + Window + " TouchYes");
		Tap("send " + Window + " TouchOK");
		EngineHost.Run(1f);
		Assert.Equal(0, p.Items["itm_b001"]);
		Assert.Equal("cha_hal", p.MoveItemCharacter);
		// After the amulet, the rate list appears even though the tutorial is not Complete. Its
		// first entry reads 50% and its second 12%.
		Assert.True(Active("Scene_LocationMove/UPSprite"));
		Assert.True(Active("EncountCharacterLateManagerScript/objEncountCharacterLateManager"));
		Assert.Equal("50%", Label("EncountCharacterLateManagerScript/labelEncountLate (0)"));
		Assert.Equal("12%", Label("EncountCharacterLateManagerScript/labelEncountLate (1)"));
	}

	// システムウィンドウはシーンデータでは閉じていて、そのボタンは押せない: おまじないは確かめてから使う
	[Fact]
	public void ClosedSystemWindowCannotBeAnsweredAndAmuletAsksFirst() {
		OpenLocationMove();
		// Command returns a "not active" line when the target is inactive. \r is stripped so the
		// comparison holds with either line ending.
		Assert.Equal("not active: " + Window + "\n", Command("send " + Window + " TouchOK").Replace("\r", ""));
		Tap("send Scene_LocationMove OnClicAmuletItmeUsed");
		Tap("send Scene_LocationMove OnClic_itm_b001");
		Assert.Equal("遙香のおまじないを使用しますか?", Label(Window + "/MessageText"));
		// Choosing the amulet only asks first, and the stock stays at 1.
		Assert.Equal(1, server.FindPlayer("100001").Items["itm_b001"]);
	}

	// 持っていないアイテムのウィンドウ。キャンセルすれば何も使わない
	[Fact]
	public void AmuletWindowSaysNoneInStockAndCancelUsesNothing() {
		// Player 100002 holds no amulet but does hold itm_a002.
		OpenLocationMove("100002");
		Tap("send Scene_LocationMove OnClicAmuletItmeUsed");
		Assert.Equal("おまじないアイテムを\n持っていません。", Label("Scene_LocationMove/objMaster/Summary1"));
		Tap("send Scene_LocationMove OnClicLifeItmeUsed");
		Tap("send Scene_LocationMove OnClic_itm_a002");
		Tap("send " + Window + " TouchNo");
		// No closes the window with the Cancel result. Both the item count and Hp stay as they
		// were.
		Assert.False(ItemUseManagerScript.instance.IsOpenWindow);
		Assert.Equal(ItemUseManagerScript.ItemUseResult.Cancel, ItemUseManagerScript.instance.ItemUseResultState);
		Assert.Equal(1, server.FindPlayer("100002").Items["itm_a002"]);
		Assert.Equal(7, server.FindPlayer("100002").Hp);
	}

	// 遭遇テーブルで次のシナリオの場所にヒロインが立ち、遭遇率の一覧はサーバーの値
	[Fact]
	public void EncounterTableAndLateListShowWhereHeroinesAreMet() {
		// With the tutorial Complete, the heroine figure and the rate list are shown when the
		// scene opens.
		server.FindPlayer("100001").Tutorial = (int)TutorialProgressState.Complete;
		OpenLocationMove();
		Assert.True(Active("Scene_LocationMove/ObjSDChara (0)"));
		// The heroine figure stands at the same x as location button 3, and that button is
		// enabled.
		Assert.Equal(Program.Find("Scene_LocationMove/LocButtons (3)").transform.localPosition.x, Program.Find("Scene_LocationMove/ObjSDChara (0)").transform.localPosition.x);
		Assert.True(Program.Find("Scene_LocationMove/LocButtons (3)").GetComponent<UIButton>().isEnabled);
		Assert.True(Active("EncountCharacterLateManagerScript/objEncountCharacterLateManager"));
		Assert.Equal("20%", Label("EncountCharacterLateManagerScript/labelEncountLate (4)"));
		Assert.Contains("adv/start_encount_late.php EN_000", server.RequestLog);

		// 場所を離れると一覧も消える
		Tap("send Scene_LocationMove ClickReturnButton");
		Assert.Equal("Scene_MyRoom", Application.loadedLevelName);
		Assert.False(Active("EncountCharacterLateManagerScript/objEncountCharacterLateManager"));
	}

	[Fact]
	public void SideMenuButtonsChangeToTheirScenes() {
		// Maps each side-menu button to the scene it must load.
		var buttons = new Dictionary<string, string> {
			{ "ClickHeroineInfoButton", "Scene_HeroineInformation" },
			{ "ClickMemoryScenarioButton", "Scene_MemoryScenario" },
			{ "ClickShopButton", "Scene_Shop" },
			{ "ClickTouchDataButton", "Scene_TouchDetail" },
			{ "ClickReturnButton", "Scene_MyRoom" },
		};
		foreach (var button in buttons) {
			// The scene is reopened for every button because each press leaves the location scene.
			OpenLocationMove();
			Tap("send Scene_LocationMove " + button.Key);
			Assert.Equal(button.Value, Application.loadedLevelName);
		}
	}

	// 次のシナリオの話数: 親密度が読んだ話数より上なら次の話、同じなら読み終えていれば次、最後 (20話) の後は無し
	[Theory]
	[InlineData(3, 4, false, 4)]
	[InlineData(3, 3, false, 0)]
	[InlineData(3, 3, true, 4)]
	[InlineData(0, 0, false, 0)]
	[InlineData(20, 21, true, 0)]
	public void NextScenarioLevelFollowsLoveLevelAndEndFlag(int scenarioLevel, int loveLevel, bool end, int next) {
		// The method is called directly on a component added to a bare GameObject, with no scene
		// or server involved. Traced through the rows: (3,4,false) gives 4 because love is above
		// the read level. (3,3,false) gives 0, and (3,3,true) gives 4 because the episode is
		// finished. (20,21,true) gives 0 because episode 20 is the last.
		var table = new GameObject("table").AddComponent<Scene_LocationEncounterTable>();
		Assert.Equal(next, table.GetScenarioNowLv(scenarioLevel, loveLevel, end));
	}

	// マイルームのチュートリアルを終えた人: お守りを選んで使い (サーバーは "1000,ヒロイン")、場所をタップする案内へ
	[Fact]
	public void TutorialPicksAmuletHeroineAndServerKeepsStep() {
		Player p = server.FindPlayer("100002");
		p.Tutorial = (int)TutorialProgressState.FirstMyRoom;
		PlayerPrefs.SetString("UserId", "100002");
		// LoginDays matches the server's PlayDays, so the scene stays on the tutorial instead of
		// going to Scene_ContinuousLogin as in the next test.
		GameParameterManegerScript.instance.LoginDays = p.PlayDays;
		EngineHost.LoadFirstScene("Scene_LocationMove");
		EngineHost.Run(4f);
		// Loading the scene alone moves the server's tutorial step to FirstLocationMove.
		Assert.Equal((int)TutorialProgressState.FirstLocationMove, p.Tutorial);
		Assert.True(Active("Scene_LocationMove/objTouchBlockSideMenuLeft"));
		Tap("send Scene_LocationMove OnClickIconTutorialSelectAmuletKyoko");
		Assert.Equal("恭子のおまじないを使用しますか?", Label("Scene_LocationMove/uiLabelWindowTutorialCheckUseAmulet"));
		Tap("send Scene_LocationMove OnClickButtonWindowTutorialCheckUseAmuletOk");
		Assert.Equal((int)TutorialProgressState.FirstLocationMoveUseAmulet, p.Tutorial);
		Assert.Equal("cha_kyo", p.MoveItemCharacter);
		Assert.True(Active("Scene_LocationMove/objWindowTutorialMoveToTapLocation"));
		// The chosen heroine's name is also kept locally in PlayerPrefs.
		Assert.Equal("恭子", PlayerPrefs.GetString("KeySelectLastCharacter"));
	}

	// 場所移動の間に日が変わった (ログイン日数が増えた) なら連続ログインの画面へ
	[Fact]
	public void NewLoginDayGoesToContinuousLogin() {
		// The server's day count is raised while the client holds 30, and the scene moves on to
		// Scene_ContinuousLogin within 1 second.
		server.FindPlayer("100001").PlayDays++;
		PlayerPrefs.SetString("UserId", "100001");
		GameParameterManegerScript.instance.LoginDays = 30;
		EngineHost.LoadFirstScene("Scene_LocationMove");
		EngineHost.Run(1f);
		Assert.Equal("Scene_ContinuousLogin", Application.loadedLevelName);
	}

	// 遭遇率の一覧の開閉ボタン: 開き終わると次のボタンを開き、閉じ終わると元の位置へ戻って次を閉じる
	[Fact]
	public void ScrollButtonsOpenAndCloseInChain() {
		ScrollEncountLateButtonScript[] buttons = new ScrollEncountLateButtonScript[2];
		for (int i = 0; i < 2; i++) {
			var go = new GameObject("scroll" + i);
			// Each button gets two TweenPosition components, group 0 and group 1, which the chain
			// turns on separately.
			go.AddComponent<TweenPosition>().tweenGroup = 0;
			go.AddComponent<TweenPosition>().tweenGroup = 1;
			go.SetActive(true);
			buttons[i] = go.AddComponent<ScrollEncountLateButtonScript>();
		}
		// The private links to the next button are set by reflection, so button 0 chains to button
		// 1 for both opening and closing.
		typeof(ScrollEncountLateButtonScript).GetField("objNextScrollButtonOpen", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(buttons[0], buttons[1].gameObject);
		typeof(ScrollEncountLateButtonScript).GetField("objNextScrollButtonClose", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(buttons[0], buttons[1].gameObject);
		TweenPosition[] next = buttons[1].GetComponents<TweenPosition>();
		// The next button's tweens start disabled, so the asserts show which one the chain
		// enables.
		foreach (TweenPosition t in next) t.enabled = false;

		buttons[0].ScrollEndOpen();
		// The end of opening enables the next button's group 1 tween and leaves group 0 off.
		Assert.True(next[1].enabled);
		Assert.False(next[0].enabled);
		buttons[0].transform.localPosition = new Vector3(5, 0, 0);
		// The end of closing moves the button from (5,0,0) back to the origin and enables the next
		// button's group 0 tween.
		buttons[0].ScrollEndClose();
		Assert.True(next[0].enabled);
		Assert.Equal(Vector3.zero, buttons[0].transform.localPosition);
	}
}
