// ミニゲーム (その2): ステージを走る、コンティニュー、リザルト、デバッグ
using System.Linq;
using GameManager;
using MinigameManager;
using UnityEngine;
using Xunit;

public class MinigamePlayTests : ServerTest
{
	/// <summary>
	/// M is the minigame scene's root object; the window and result paths below are built by
	/// appending child names to these roots.
	/// </summary>
	const string M = "Scene_Minigame";
	/// <summary>
	/// W is the root for the minigame's dialog window, and its children are reached by appending
	/// "/name". Continue, next-stage and prize prompts all share its labelList (0) label and its
	/// yes, no and OK buttons.
	/// </summary>
	const string W = M + "/MinigameWindowManager/minigameWindow";
	const string R = "Scene_MinigameResult";

	/// <summary>
	/// Run reads the singleton on every access, so assertions made after a scene reload see
	/// whichever instance is live at that moment.
	/// </summary>
	MinigameParameterManager Run { get { return MinigameParameterManager.instance; } }
	/// <summary>
	/// Haruka looks up the server-side heroine record for player 100001 on each access. Writing
	/// RunPoint through it changes the points the game reads when a stage starts.
	/// </summary>
	GameServer.HeroineState Haruka { get { return server.FindPlayer("100001").Heroines["cha_hal"]; } }

	// エリア選択でエリア (学校など) のステージと賭けを決めて来たように、ステージを読み込む (ステージ2からはワープのアイテムを使う)
	void Play(int stage = 1, int runPoint = 5, CheerleadingClubInfoScript.StageKind area = CheerleadingClubInfoScript.StageKind.学校) {
		// LogIn comes first so that the player parameters written below belong to the session the
		// scene will use.
		LogIn();
		Haruka.RunPoint = runPoint;
		// The item key is built from the stage number minus one. For example, stage 3 grants one
		// "itm_b012".
		if (stage > 1) server.FindPlayer("100001").Items["itm_b01" + (stage - 1)] = 1;
		var player = GameParameterManegerScript.instance.PlayerParameters;
		player.MiniGameStageKind = area;
		player.MinigameStageCount = stage;
		// The bet is always 1 here. With the default 5 points, starting a stage leaves 4, which is
		// what the stage test checks right after loading.
		player.MiniGameBetPoint = 1;
		EngineHost.LoadFirstScene(M);
		// Two seconds of simulated time let the scene finish its start-up and enter the Play state
		// before any assertion runs.
		EngineHost.Run(2f);
	}

	// クリア後、くじ引きをスワイプで回して景品の窓を閉じる
	void DrawLottery() {
		// Six seconds pass before the lottery accepts the swipe. The downward swipe from y 300 to
		// y 800 spins it, and ten more seconds let the prize window appear before OK closes it.
		EngineHost.Run(6f);
		Command("swipe 320 300 320 800");
		EngineHost.Run(10f);
		Command("send " + W + "/centerOKButton OnClick");
		EngineHost.Run(1f);
	}

	[Fact]
	public void StageRunsCollectsItemsAndTheGoalLeadsToTheNextStage() {
		Play();
		Assert.Equal(GameState.Play, Run.StateGame);
		Assert.Equal(4, Haruka.RunPoint);
		Transform chara = Object.FindObjectOfType<MinigameCharacter>().transform;
		float ground = chara.localPosition.y;
		// The press goes to the touch area rather than calling the character directly. This
		// exercises the same input path a player uses.
		Command("send " + M + "/MinigameCharacterManager/touchJumpArea OnPress True");
		EngineHost.Run(0.1f);
		// One tenth of a second after the press, the character must be more than 30 units above
		// the ground height recorded before the jump.
		Assert.True(chara.localPosition.y > ground + 30);
		EngineHost.Run(12f);
		// The precision argument of 1 compares the two heights rounded to one decimal place, so
		// small physics settling does not fail the check.
		Assert.Equal(ground, chara.localPosition.y, 1);
		Assert.Equal(GameState.Clear, Run.StateGame);
		Assert.Equal(2, Run.ItemCount);
		Assert.Equal(2, Run.CoinCount);
		// The gauge label shows ScorePoint truncated to an integer, not rounded.
		Assert.Equal(((int)Run.ScorePoint).ToString(), Label(M + "/MinigameUIManager/scoreGaugeLabel"));
		Assert.StartsWith("次のステージに進みますか？", Label(W + "/labelList (0)"));
		// Answering yes loads the next stage within two seconds, so StageNum goes from 1 to 2 and
		// the state returns to Play.
		Command("send " + W + "/yesButton OnClick");
		EngineHost.Run(2f);
		Assert.Equal(2, Run.StageNum);
		Assert.Equal(GameState.Play, Run.StateGame);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void CarEndsTheGameAndRunPointsBuyAContinue() {
		// The car on stage 2 ends the run within six seconds. Points go from 5 to 4 for the bet,
		// which is the value the prompt shows.
		Play(stage: 2);
		EngineHost.Run(6f);
		Assert.Equal(GameState.GameOver, Run.StateGame);
		Assert.True(Active(W + "/window"));
		Assert.Equal("コンティニューしますか？\n残り福引ポイント：4ポイント\n必要ポイント：1", Label(W + "/labelList (0)"));
		// Yes spends one point at once. The OK that follows only closes the message, and
		// afterwards points are 3 (4 minus the continue cost of 1).
		Command("send " + W + "/yesButton OnClick");
		EngineHost.Run(0.5f);
		Assert.Equal("福引ポイントを使いました！\nミニゲームを再開します。", Label(W + "/labelList (0)"));
		Command("send " + W + "/centerOKButton OnClick");
		EngineHost.Run(1f);
		Assert.Equal(3, Haruka.RunPoint);
		Assert.Equal(GameState.Play, Run.StateGame);
		// A continue refills LovePoint to within 10 of MaxLovePoint. This check allows for a few
		// seconds of drain after the run resumes.
		Assert.InRange(Run.LovePoint, Run.MaxLovePoint - 10, Run.MaxLovePoint);
	}

	// 商店街のステージ1: 雨雲がらぶを奪って終わり、コンティニューの後は地面の切れ目に落ちて終わる
	[Fact]
	public void RainCloudTakesTheLoveAndAGapInTheGroundIsAFall() {
		// After eleven seconds the run is over with LovePoint at 0 and IsCharacterFall false. This
		// tells the rain-cloud ending apart from a fall.
		Play(area: CheerleadingClubInfoScript.StageKind.商店街);
		EngineHost.Run(11f);
		Assert.Equal(GameState.GameOver, Run.StateGame);
		Assert.Equal(0, Run.LovePoint);
		Assert.False(Run.IsCharacterFall);
		Command("send " + W + "/yesButton OnClick");
		EngineHost.Run(0.5f);
		Command("send " + W + "/centerOKButton OnClick");
		// After the continue, the run ends again within two seconds, this time with
		// IsCharacterFall set.
		EngineHost.Run(2f);
		Assert.Equal(GameState.GameOver, Run.StateGame);
		Assert.True(Run.IsCharacterFall);
	}

	[Fact]
	public void LastStageEndsInTheLotteryAndTheResult() {
		Play(stage: 3);
		// Removing the stage-1 score record forces the result to create a new high score entry.
		// The check further down reads that entry back.
		server.FindPlayer("100001").RunScores.Remove("1");
		EngineHost.Run(11f);
		Assert.Equal(GameState.Clear, Run.StateGame);
		DrawLottery();
		Assert.Equal(R, Application.loadedLevelName);
		EngineHost.Run(1f);
		// The first three prize rows in the result list the three prizes in order. Each row is
		// read through the first UILabel among its children.
		Assert.Equal(new[] { "「体力回復ドリンク(小)」×1", "「体力回復ドリンク(中)」×1", "「体力回復ドリンク(大)」×1" }, Enumerable.Range(0, 3).Select(i => Program.Find(R + "/itemObjectList (" + i + ")").GetComponentInChildren<UILabel>().text));
		// 知らせた景品はどれもアイテムに入る (3 + 1、1、1)
		Assert.Equal(new[] { 4, 1, 1 }, new[] { "itm_a001", "itm_a002", "itm_a003" }.Select(k => server.FindPlayer("100001").Items[k]));
		// A fourth row that is inactive shows that exactly three prizes are listed.
		Assert.False(Active(R + "/itemObjectList (3)"));
		long score = Program.Find(R + "/score").GetComponent<CreateGraphicFontNumberObjectForNGUIScript>().ValueForLong;
		Assert.True(score > 0);
		// The high score stored on the server equals the displayed long score cast to int.
		Assert.Equal((int)score, server.FindPlayer("100001").RunScores["1"].HighScore);
		Assert.True(Active(R + "/fukubikiPtEnable (3)"));
		Assert.False(Active(R + "/fukubikiPtEnable (4)"));
		// Retry sends the player back to the area and stage select scene, not straight into
		// another run.
		Command("send " + R + " OnClickRetry");
		EngineHost.Run(1f);
		Assert.Equal("Scene_MinigameStageSelect", Application.loadedLevelName);
		Assert.Empty(EngineHost.Exceptions);
	}

	// 最高記録に届かず、アイテムもあふれない走りのリザルトは新記録もあふれのウィンドウも出さない
	[Fact]
	public void ResultWithoutNewRecordOrOverflowKeepsThoseWindowsClosed() {
		Play(stage: 3);
		// A stored high score of 99999 keeps this run from setting a record, so the new-record
		// window must stay closed.
		server.FindPlayer("100001").RunScores["1"].HighScore = 99999;
		EngineHost.Run(11f);
		DrawLottery();
		EngineHost.Run(1f);
		Assert.Equal(R, Application.loadedLevelName);
		Assert.False(Active(R + "/newRecord"));
		Assert.False(Active(R + "/overItemWindow"));
	}

	[Fact]
	public void DebugWindowPlaysTheStageAndQTogglesThePanel() {
		// This path skips Play. It logs in and sets 5 points by hand, and the debug scene chooses
		// the stage instead.
		LogIn();
		Haruka.RunPoint = 5;
		EngineHost.LoadFirstScene("Scene_Debug");
		Command("send Scene_Debug/MinigameDebug Init");
		Assert.True(Active("Scene_Debug/MinigameDebug/window"));
		// The area number is typed into the debug input as text before PlayStage reads it.
		Command("type Scene_Debug/MinigameDebug/areaNo 1");
		Command("send Scene_Debug/MinigameDebug PlayStage");
		EngineHost.Run(2f);
		Assert.Equal(M, Application.loadedLevelName);
		Assert.Equal(GameState.Play, Run.StateGame);
		const string D = M + "/MinigameDebugManager";
		// Each Q key press toggles the debug panel, and the second press further down closes it
		// again.
		Command("key Q");
		Assert.True(Active(D + "/debugObject"));
		// NowSpeed and StageCount refresh their labels on request. At the start of stage 1 both
		// show 1.
		Command("send " + D + " NowSpeed");
		Command("send " + D + " StageCount");
		Assert.Equal("スピード : 1", Label(D + "/debugSpeed"));
		Assert.Equal("ステージ : 1", Label(D + "/debugStage"));
		Command("key Q");
		Assert.False(Active(D + "/debugObject"));
	}

	// ポーズの間はスクロールが止まり、再開で動き出す
	[Fact]
	public void PauseStopsTheScrollAndResumeRestartsIt() {
		Play();
		Command("send " + M + "/MiniGameManager Pause");
		Assert.True(Active(W + "/window"));
		// The camera's local x is the scroll position. Exact equality after one paused second
		// means it did not move at all.
		Transform camera = MinigameMoveManager.instance.cameraObject.transform;
		float x = camera.localPosition.x;
		EngineHost.Run(1f);
		Assert.Equal(x, camera.localPosition.x);
		// After the resume button, 1.5 seconds are enough for the state to return to Play and for
		// x to grow.
		Command("send " + W + "/pauseOkBUtton OnClick");
		EngineHost.Run(1.5f);
		Assert.Equal(GameState.Play, Run.StateGame);
		Assert.True(camera.localPosition.x > x);
	}

	// ジャンプは空中で2回まで、地面に着くと戻る。プレイ中でなければ跳ばない
	[Fact]
	public void JumpsAreTwoInTheAirAndOnlyWhilePlaying() {
		Play();
		var chara = Object.FindObjectOfType<MinigameCharacter>();
		Rigidbody2D body = chara.GetComponent<Rigidbody2D>();
		// Each jump is followed by one frame so that the jump count updates. The third call must
		// leave the vertical velocity unchanged, which shows the limit of two jumps.
		chara.CharacterJump();
		EngineHost.Frame();
		chara.CharacterJump();
		EngineHost.Frame();
		float v = body.velocity.y;
		chara.CharacterJump();
		Assert.Equal(v, body.velocity.y);
		// One second is long enough to land, and landing resets the count, so the next jump gives
		// upward velocity again.
		EngineHost.Run(1f);
		chara.CharacterJump();
		Assert.True(body.velocity.y > 0);
		EngineHost.Run(1f);
		Command("send " + M + "/MiniGameManager Pause");
		EngineHost.Run(1f);
		// While paused, the body is kinematic, and a jump call does not change that.
		chara.CharacterJump();
		Assert.True(body.isKinematic);
	}

	// 福引ポイントが賭けより少ないとき: 始めは断られてエリア選択へ戻り、コンティニューは福引券の窓を開く
	[Fact]
	public void TooFewRunPointsRefuseTheStartAndOfferTicketsForTheContinue() {
		// With 0 points the bet of 1 cannot be paid, so a system error window opens and its OK
		// leads back to area selection.
		Play(runPoint: 0);
		Assert.Equal("福引ポイントエラー", SystemWindowTitle());
		Command("send SystemWindowManagerScript/SystemWindow TouchOK");
		EngineHost.Run(1f);
		Assert.Equal("Scene_MinigameStageSelect", Application.loadedLevelName);

		// The second Play logs in again with 1 point. The bet leaves 0, so the continue prompt
		// shows 0 points and yes opens the ticket window instead of spending points.
		Play(stage: 2, runPoint: 1);
		EngineHost.Run(6f);
		Assert.Equal("コンティニューしますか？\n残り福引ポイント：0ポイント\n必要ポイント：1", Label(W + "/labelList (0)"));
		Command("send " + W + "/yesButton OnClick");
		Assert.True(Active(M + "/MinigameFukubikiTicketManager/fukubikiTicketWindow"));
		Assert.Equal(0, Haruka.RunPoint);
		// 金の福引券はショップの商品6を100コインで買う
		Command("send " + M + "/MinigameFukubikiTicketManager OnClickBuyYesButton");
		EngineHost.Run(1f);
		Assert.Equal("金の福引券を1つ購入しました", Label(W + "/labelList (0)"));
		// After the 100-coin purchase, 200 free coins are expected to remain on the server.
		Assert.Equal(200, server.FindPlayer("100001").FreeCoin);
		Assert.Equal(2, server.FindPlayer("100001").Items["itm_a007"]);
	}

	// 終わりの報告は開いたランのコードでなければ断る
	[Fact]
	public void EndRunNeedsTheOpenRunsCode() {
		// The form goes straight to the server handler without any scene. start_run must succeed
		// (EN_000) before end_run will check the code.
		var form = new System.Collections.Generic.Dictionary<string, string> { ["player_id"] = "100001", ["character_key"] = "cha_hal", ["area"] = "1", ["use_ticket"] = "2" };
		Assert.Equal("EN_000", server.Handle("rungame/start_run.php", form)["API_STATE"].ToString());
		form["stage"] = "2";
		form["scoa"] = "100";
		form["code"] = "wrong";
		// A code that does not match the open run is refused with EN_003.
		Assert.Equal("EN_003", server.Handle("rungame/end_run.php", form)["API_STATE"].ToString());
		// A valid code is the player's RunCode followed by the MD5 of "app_" and the stage value,
		// here "app_2".
		form["code"] = server.FindPlayer("100001").RunCode + MinigameAccessManager.ConvertMD5("app_2");
		var answer = server.Handle("rungame/end_run.php", form);
		Assert.Equal("福引券(銀)", answer["reward_data"][0]["name"].ToString());
		// The answer lists two rewards, and the first one is named 福引券(銀).
		Assert.Equal(2, answer["reward_data"].AsArray().Count);
		Assert.Equal(4, server.FindPlayer("100001").Items["itm_a006"]);
	}

	// キャンペーン: 選んだヒロインで走り、ゴールのくじ引きの後、キャンペーンのリザルトが点数と順位を出す
	[Fact]
	public void CampaignRunShowsTheCampaignResult() {
		LogIn();
		// The starting campaign score is read defensively and counts as 0 if either the campaign
		// key or the heroine key is missing.
		int before = server.FindPlayer("100001").CampaignPoints.TryGetValue("cp001", out var points) && points.TryGetValue("cha_hal", out int p) ? p : 0;
		GameParameterManegerScript.instance.CommonCampaignParameters.CampaignKey = "cp001";
		var player = GameParameterManegerScript.instance.PlayerParameters;
		// Campaign mode takes its heroine and campaign from these parameters, and no area or stage
		// is set.
		player.MiniGameMode = MiniGameModeKind.Campaign;
		player.MiniGameBetPoint = 1;
		EngineHost.LoadFirstScene(M);
		EngineHost.Run(1f);
		Assert.StartsWith("ルーペを使用しますか？", Label(W + "/labelList (0)"));
		// Declining the loupe offer starts the run. Thirteen seconds later it must be cleared.
		Command("send " + W + "/noButton OnClick");
		EngineHost.Run(13f);
		Assert.Equal(GameState.Clear, Run.StateGame);
		DrawLottery();
		Assert.Equal(R, Application.loadedLevelName);
		EngineHost.Run(8f);
		// The server total must equal the earlier total plus the score shown in the campaign
		// result label.
		Assert.Equal(before + int.Parse(Label(R + "/scoreLabel")), server.FindPlayer("100001").CampaignPoints["cp001"]["cha_hal"]);
		Assert.Equal("1", Label(R + "/totalScoreRankLabel"));
		Assert.Equal(2, server.FindPlayer("100001").CampaignRunPoints["cp001"]);
	}
}
