// マイルーム: 状態とヒロイン、メニュー、ログインボーナス、お知らせ、マイデータ、チュートリアル、レビュー依頼
using System.Linq;
using GameManager;
using GameServer;
using UnityEngine;
using Xunit;

public class MyRoomTests : ServerTest
{
	/// <summary>
	/// Counter reads the integer value of a graphic number object under the My Room scene.
	/// </summary>
	static int Counter(string name) {
		return Program.Find("Scene_MyRoom/" + name).GetComponent<CreateGraphicFontNumberObjectForNGUIScript>().ValueForInt;
	}

	[Fact]
	public void RoomShowsServerStateAndHeroineAndMenusWork() {
		// InfoRead set to 2 counts as already read, so the news window does not open over the
		// room.
		server.FindPlayer("100002").InfoRead = 2;
		OpenMyRoom("100002");
		Assert.Equal(7, Counter("numberStaminaCounterCurrent"));
		Assert.Equal(12, Counter("numberStaminaCounterMax"));
		Assert.Equal(0, Counter("presentNumberCounter"));
		Assert.Equal("02:59", Label("Scene_MyRoom/uiMaster/RecoveryTimer"));
		Assert.True(CharacterManager.instance.GetDisp("遙香", "制服"));
		Assert.False(Active("TutorialWindowManagerScript/windowTutorial"));
		Command("send TutorialWindowManagerScript OnClickButtonNext");	// 閉じたウィンドウのボタン
		Assert.Empty(EngineHost.Exceptions);

		// バナーは左右に送れる
		UICenterOnChild center = Program.Find("Scene_MyRoom/uiCenterOnChildBanner").GetComponent<UICenterOnChild>();
		// Three banners are in the grid. Moving right and then left centers each neighbour in
		// turn.
		Assert.Equal(3, Program.Find("Scene_MyRoom/objGridCampaignBanner").transform.childCount);
		Command("send Scene_MyRoom OnClickBannerCursorRight");
		Assert.Equal("prefabCampaignBanner(Clone)", center.centeredObject.name);
		Command("send Scene_MyRoom OnClickBannerCursorLeft");
		Assert.Equal("prefabSerialCodeBanner(Clone)", center.centeredObject.name);

		// Each menu is opened through the scene's own handlers. The shop button changes the scene
		// after half a second.
		Command("send Scene_MyRoom OtherMenuButton");
		Assert.True(Active("Scene_MyRoom/otherMenuWindow"));
		Command("send Scene_MyRoom OtherMenuCloseButton");
		Assert.False(Active("Scene_MyRoom/otherMenuWindow"));
		Command("send Scene_MyRoom ShopButton");
		EngineHost.Run(0.5f);
		Assert.Equal("Scene_Shop", Application.loadedLevelName);
	}

	// 体力はタイマーが終わるごとに1回復し、次のタイマーが掛かる
	[Fact]
	public void ActionPointRecoversWhenTimerEnds() {
		OpenMyRoom("100002");
		// The timer starts at 2:59, so 180 seconds finish it. Stamina rises from 7 to 8 and a
		// fresh timer of about 600 seconds starts.
		EngineHost.Run(180f);
		Assert.Equal(8, GameParameterManegerScript.instance.PlayerParameters.ActionPoint);
		Assert.Equal(8, Counter("numberStaminaCounterCurrent"));
		Assert.InRange(RecoveryTimerManager.instance.GetRecoveryTime(), 595, 600);
	}

	// 体力が減るとサーバーは次の1回復の時刻を持って残りの秒数を答え、経った時間の分を最大まで戻す
	[Fact]
	public void ServerGivesSpentActionPointsBackWithTime() {
		// Calling the move handler directly spends one action point, leaving 8 and starting the
		// server's next-recovery time.
		server.Handle("adv/process_move.php", new System.Collections.Generic.Dictionary<string, string> { ["player_id"] = "100001", ["type"] = "0" });
		OpenMyRoom();
		Assert.Equal(8, Counter("numberStaminaCounterCurrent"));
		Assert.InRange(RecoveryTimerManager.instance.GetRecoveryTime(), 590, 600);
		Player p = server.FindPlayer("100001");
		// Moving the next-update time five recovery periods into the past makes the reload recover
		// several points at once. The counter stops at 10 and NextUpDate is cleared.
		p.NextUpDate = System.DateTime.Now.AddSeconds(-5 * Server.RecoverSeconds);
		Command("send SceneManagerScript ChangeNextScene Scene_MyRoom");
		EngineHost.Run(1.5f);
		Assert.Equal(10, Counter("numberStaminaCounterCurrent"));
		Assert.Null(p.NextUpDate);
	}

	[Fact]
	public void LoginBonusListHandsOnPastPanelOrGoesToTodaysBonus() {
		OpenMyRoom();
		Command("send Scene_MyRoom OnClickButtonLogin");
		EngineHost.Run(0.5f);
		Assert.Equal("2016年 11月", Label("Scene_MyRoom/objGridLoginBonus/0/Title"));
		// Entry 0 is a past month, so it opens the continuous login scene in panel mode with that
		// month's id.
		Command("send Scene_MyRoom/objGridLoginBonus/0 OnClick");
		EngineHost.Run(0.5f);
		Assert.Equal("Scene_ContinuousLogin", Application.loadedLevelName);
		Assert.True(GameParameterManegerScript.instance.ContinuousLoginPanelFlag);
		Assert.Equal("201611", GameParameterManegerScript.instance.loginPanelData.id);

		// まだ受け取っていない今月のボーナスは連続ログイン画面でそのまま受け取る
		GameParameterManegerScript.instance.ContinuousLoginPanelFlag = false;
		Command("send SceneManagerScript ChangeNextScene Scene_MyRoom");
		EngineHost.Run(1.5f);
		Command("send Scene_MyRoom OnClickButtonLogin");
		EngineHost.Run(0.5f);
		// Entry 1 is the current month, which loads the same scene without panel mode.
		Command("send Scene_MyRoom/objGridLoginBonus/1 OnClick");
		EngineHost.Run(0.5f);
		Assert.Equal("Scene_ContinuousLogin", Application.loadedLevelName);
		Assert.False(GameParameterManegerScript.instance.ContinuousLoginPanelFlag);
		PlayLoginCompAnimeScript anime = Program.Find("Scene_ContinuousLogin").GetComponent<PlayLoginCompAnimeScript>();
		// Play starts the completion animation, the particle is playing 1.5 seconds later, and
		// after three more seconds IsPlay is false again.
		Command("send Scene_ContinuousLogin Play");
		Assert.True(anime.IsPlay);
		EngineHost.Run(1.5f);
		Assert.True(anime.LoginCompParticle.isPlaying);
		EngineHost.Run(3f);
		Assert.False(anime.IsPlay);
	}

	// 未読のお知らせがあれば開き、WebView でプレイヤーのIDを付けたページを見る。閉じると両方閉じる
	[Fact]
	public void UnreadNewsOpensInformationInWebViewAndCloseClosesBoth() {
		OpenMyRoom();
		// The web view opens on its own because the news is unread. Viewing it moves the server's
		// InfoRead to 2.
		WebViewObject web = WebViewManagerScript.instance.WebView;
		Assert.Equal(server.Address + "/webview/information.php?player_id=100001&unique_code=" + GameParameterManegerScript.instance.UniqueId + "&mode=0", web.Url);
		Assert.Contains("12月のログインボーナス", web.Text);
		Assert.Equal(2, server.FindPlayer("100001").InfoRead);

		// The close handler is named with its script's class, because several scripts on the scene
		// object may share the method name.
		Command("send Scene_MyRoom Scene_MyRoomInfomationScript.OnClickButtonCloseWindow");
		Assert.Null(WebViewManagerScript.instance.WebView);
		Assert.False(Active("Scene_MyRoom/windowInfomation"));
		EngineHost.Run(0.5f);
		Command("send Scene_MyRoom OnClickInfomation");
		EngineHost.Run(0.5f);
		// Reopening through the menu must show both the window and a visible web view.
		Assert.True(Active("Scene_MyRoom/windowInfomation") && WebViewManagerScript.instance.WebView.IsVisible);
	}

	[Fact]
	public void MyDataShowsTakeOverCodeAndMailGivesPresentOnce() {
		OpenMyRoom();
		Command("send Scene_MyRoom MyDataButton");
		EngineHost.Run(0.5f);
		Assert.Equal("haruka0001", Label("Scene_MyRoom/labelTakingOver"));
		// Saving twice opens two mailto links, but the present is given only once.
		Command("send Scene_MyRoom OnClickMailSave");
		EngineHost.Run(0.5f);
		Command("send Scene_MyRoom OnClickMailSave");
		EngineHost.Run(0.5f);
		Assert.Equal(2, Application.OpenedURLs.Count(u => u.StartsWith("mailto:") && u.EndsWith("haruka0001")));
		Assert.Single(server.FindPlayer("100001").Presents, p => p.Message == "初恋の歌");
	}

	// 連続ログインを終えた新しいプレイヤー: マイルームのチュートリアルに進み、ロケーション以外のボタンは使えない
	[Fact]
	public void NewPlayersTutorialStepsInOrderAndFinishedTutorialIsNotShownAgain() {
		Player p = server.FindPlayer("100001");
		// A player who has finished the first continuous login advances to the My Room tutorial
		// step as soon as the room opens.
		p.Tutorial = (int)TutorialProgressState.FirstContinueLogin;
		p.InfoRead = 2;
		OpenMyRoom(tutorialSeen: false);
		Assert.Equal((int)TutorialProgressState.FirstMyRoom, p.Tutorial);
		Assert.True(TutorialWindowManagerScript.instance.isOpend);
		Assert.Equal("マイルーム", Label("TutorialWindowManagerScript/labelTitle"));
		// Two Next clicks go through the window's pages and close it. The cursor then points at
		// the one usable button.
		Command("send TutorialWindowManagerScript OnClickButtonNext");
		Command("send TutorialWindowManagerScript OnClickButtonNext");
		EngineHost.Run(0.5f);
		Assert.False(TutorialWindowManagerScript.instance.isOpend);
		Assert.True(Active("Scene_MyRoom/objTutorialCursor"));
		// The button at index 0 is disabled and the one at index 6 stays enabled.
		Assert.False(Program.Find("Scene_MyRoom/buttons (0)").GetComponent<BoxCollider>().enabled);
		Assert.True(Program.Find("Scene_MyRoom/buttons (6)").GetComponent<BoxCollider>().enabled);

		// 次の段階 (ロケーション移動) ではマイルームからロケーションへ
		p.Tutorial = (int)TutorialProgressState.FirstLocationMove;
		OpenMyRoom(tutorialSeen: false);
		Assert.Equal("Scene_LocationMove", Application.loadedLevelName);

		// 終わったプレイヤーには何も出ない
		p.Tutorial = (int)TutorialProgressState.AllFinished;
		OpenMyRoom(tutorialSeen: false);
		Assert.False(TutorialWindowManagerScript.instance.isOpend);
		Assert.False(Active("Scene_MyRoom/objTutorialCursor"));
	}

	// 体力が無いとき5回に1回レビューを頼む。「今後表示しない」はサーバーに残り、次からは出ない
	[Fact]
	public void ReviewRequestShownWhenOutOfActionPointsAndNeverShowIsKept() {
		server.FindPlayer("100001").Hp = 0;
		server.FindPlayer("100001").InfoRead = 2;
		// Seeding Unity's Random with 0 makes the request roll repeatable. The loop reopens the
		// room up to 30 times until the window shows.
		Random.InitState(0);
		for (int i = 0; i < 30 && !Active("RequestWriteReviewManagerScript/windowRequestWriteReview"); i++) OpenMyRoom();
		Assert.True(Active("RequestWriteReviewManagerScript/windowRequestWriteReview"));
		// Choosing never-show stores review_002 in the server's DefaultPresents, so a direct
		// recheck keeps the window closed.
		Command("send RequestWriteReviewManagerScript OnClickButtonInvisible");
		EngineHost.Run(1f);
		Assert.Contains("review_002", server.FindPlayer("100001").DefaultPresents);
		Assert.False(Active("RequestWriteReviewManagerScript/windowRequestWriteReview"));

		RequestWriteReviewManagerScript.instance.CheckRequestReviewWriteState();
		EngineHost.Run(0.5f);
		Assert.False(Active("RequestWriteReviewManagerScript/windowRequestWriteReview"));
	}
}
