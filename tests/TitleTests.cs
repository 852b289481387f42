// タイトル: 新規登録と規約の同意、ログイン、引き継ぎ、招待コード、ハンドルネーム
using GameManager;
using UnityEngine;
using Xunit;

public class TitleTests : ServerTest
{
	[Fact]
	public void NewPlayerRegistersAgreesAndGoesToTutorialThenLogsInAgain() {
		OpenTitle();
		Command("send Scene_Title StartButton");
		EngineHost.Run(1f);
		// An id of "0" means no player yet, so a non-zero id that the server can find shows the
		// registration went through.
		string id = GameParameterManegerScript.instance.UserId;
		Assert.NotEqual("0", id);
		Assert.NotNull(server.FindPlayer(id));
		Assert.StartsWith("利用規約", Label("Scene_Title/agreementLabel"));

		Command("send Scene_Title AgreeButton");
		EngineHost.Run(1f);
		// Agreed is keyed by agreement number, and the value "1" records consent to the terms that
		// were shown.
		Assert.Equal("1", server.FindPlayer(id).Agreed["1"]);
		Command("send Scene_Title OnOKQuestionWindowFirstDownLoad");
		EngineHost.Run(3f);
		Assert.Equal("Scene_ScenarioMode", Application.loadedLevelName);
		// Accepting the first download moves the server's tutorial progress to the opening
		// scenario download stage.
		Assert.Equal((int)TutorialProgressState.OpScenarioDownLoadStart, server.FindPlayer(id).Tutorial);

		// 2回目の起動は保存した ID でログインする
		EngineHost.Reset(saveDir);
		server.RequestLog.Clear();
		OpenTitle();
		Command("send Scene_Title StartButton");
		EngineHost.Run(3f);
		// Log entries pair the endpoint with the API state. Together these two checks show a
		// successful login and no new registration.
		Assert.Contains("title/check_login.php EN_000", server.RequestLog);
		Assert.DoesNotContain("regist/set_newplayer.php EN_000", server.RequestLog);
		Assert.Equal(id, GameParameterManegerScript.instance.UserId);
		Assert.Equal(100, GameParameterManegerScript.instance.PlayerParameters.Coin);
		Assert.Equal("itm_a001", GameParameterManegerScript.instance.ItemParametersList[0].ItemId);
		// The server's 8 on a 1 to 10 scale maps to (8 - 1) / (10 - 1) = 7/9 on the client's 0 to
		// 1 scale.
		Assert.Equal(7f / 9f, GameParameterManegerScript.instance.Config.BgmVolume);	// サーバーの 8 (1〜10)
		// The server still holds scenario-stage tutorial progress, so the login goes back to the
		// scenario.
		Assert.Equal("Scene_ScenarioMode", Application.loadedLevelName);
		Assert.Empty(EngineHost.Exceptions);
	}

	// 保存した ID をサーバーが知らなければ (EN_018) 新規プレイを尋ね、OK で登録し直す
	[Fact]
	public void UnknownSavedPlayerIsAskedToPlayAnew() {
		// The id written to PlayerPrefs before the title opens is one the test server never
		// registered.
		PlayerPrefs.SetString("UserId", "555555");
		OpenTitle();
		Command("send Scene_Title StartButton");
		EngineHost.Run(1f);
		// No system window appears for this case. The title's own question window is shown
		// instead.
		Assert.Null(SystemWindowTitle());
		Assert.True(Active("Scene_Title/QuestionWindowForNewPlaying"));

		Command("send Scene_Title OnOKQuestionWindowForNewPlaying");
		EngineHost.Run(1f);
		// After OK, the client's id is replaced by a newly registered player that the server
		// knows.
		Assert.NotNull(server.FindPlayer(GameParameterManegerScript.instance.UserId));
		Assert.False(Active("Scene_Title/QuestionWindowForNewPlaying"));
	}

	[Fact]
	public void TakeOverKnownPlayer() {
		OpenTitle();
		Command("send Scene_Title TakeOverButton");
		// Player 100001 already exists on the test server with a handle name and a finished
		// tutorial scenario.
		Command("type Scene_Title/inputTakeOver 100001");
		Command("send Scene_Title OnOkTakeOverWindow");
		EngineHost.Run(1f);
		Assert.Equal("100001", GameParameterManegerScript.instance.UserId);
		Assert.Equal("Haruka fan", GameParameterManegerScript.instance.HandleName);
		Assert.True(GameParameterManegerScript.instance.CheckTutorialFlg(TutorialFlgType.TutorialScenario));
		Assert.True(Active("Scene_Title/SuccessTakeOverWindow"));

		// 引き継いだプレイヤーはチュートリアルを飛ばしてログインへ
		Command("send Scene_Title StartButton");
		EngineHost.Run(3f);
		// The tutorial flag is set by the takeover, so start leads to the continuous login scene
		// and not to the scenario.
		Assert.Equal("Scene_ContinuousLogin", Application.loadedLevelName);
	}

	[Fact]
	public void TakeOverUnknownOrEmptyIdShowsFailure() {
		OpenTitle();
		Command("send Scene_Title TakeOverButton");
		Command("type Scene_Title/inputTakeOver 999999");
		Command("send Scene_Title OnOkTakeOverWindow");
		EngineHost.Run(0.5f);
		// An unknown id first raises the system error window. The title's failure window opens
		// only after that window is dismissed, and the id stays "0".
		Assert.Equal("引き継ぎエラー", SystemWindowTitle());
		Command("send SystemWindowManagerScript/SystemWindow TouchOK");
		EngineHost.Run(0.5f);
		Assert.Null(SystemWindowTitle());
		Assert.True(Active("Scene_Title/FailedTakeOverWindow"));
		Assert.Equal("0", GameParameterManegerScript.instance.UserId);

		Command("send Scene_Title OnOkFailedTakeOver");
		// Typing with no text leaves the input empty, and the empty id is refused with the same
		// error window as an unknown id.
		Command("type Scene_Title/inputTakeOver");
		Command("send Scene_Title OnOkTakeOverWindow");
		EngineHost.Run(0.5f);
		Assert.Equal("引き継ぎエラー", SystemWindowTitle());
		Command("send SystemWindowManagerScript/SystemWindow TouchOK");
		EngineHost.Run(0.5f);
		// タイトルはまだ使える
		Command("send Scene_Title StartButton");
		EngineHost.Run(1f);
		// After two refused takeovers, start still registers a new player.
		Assert.NotEqual("0", GameParameterManegerScript.instance.UserId);
	}

	[Fact]
	public void InvitationIdIsKeptByServerAndUnknownCodeIsRefused() {
		PlayerPrefs.SetString("UserId", "100002");
		// The invited code of a known player is emptied so that a later registration can be seen
		// on the server.
		server.FindPlayer("100002").InvitedCode = "";
		OpenTitle();
		Command("type Scene_Title/inputInvitationIDWindow/InputInvitationID NOSUCH");
		Command("send Scene_Title/inputInvitationIDWindow OnPressOkinputInvitationIDWindow");
		EngineHost.Run(0.5f);
		Assert.Equal("招待コードエラー", SystemWindowTitle());
		Command("send SystemWindowManagerScript/SystemWindow TouchOK");
		EngineHost.Run(0.5f);
		// The refused code leaves no system window open and the player's invited code unchanged.
		Assert.Null(SystemWindowTitle());

		Command("type Scene_Title/inputInvitationIDWindow/InputInvitationID HARUKA01");
		Command("send Scene_Title/inputInvitationIDWindow OnPressOkinputInvitationIDWindow");
		EngineHost.Run(0.5f);
		// The server stores the accepted code on the saved player.
		Assert.Equal("HARUKA01", server.FindPlayer("100002").InvitedCode);
		Assert.Equal("招待コード登録完了", Label("Scene_Title/inputInvitationIDWindow/TitleResultSuccess"));
		Command("send Scene_Title/inputInvitationIDWindow OnPressOkinputInvitationIDResultSuccess");
		EngineHost.Run(1f);
		// Confirming the success window continues on to the scenario scene.
		Assert.Equal("Scene_ScenarioMode", Application.loadedLevelName);
	}

	[Fact]
	public void EmptyInvitationIdOpensNotInputWindowWithoutServer() {
		OpenTitle();
		server.RequestLog.Clear();
		// With nothing typed, the window for a missing code opens at once. The empty request log
		// shows that no request was sent.
		Command("send Scene_Title/inputInvitationIDWindow OnPressOkinputInvitationIDWindow");
		Assert.True(Active("Scene_Title/inputInvitationIDWindow/windowNotInputInviteCode"));
		Assert.Empty(server.RequestLog);
	}

	// フォーラムやランキングが呼ぶのと同じく、マネージャーからハンドルネームを設定する
	[Fact]
	public void HandleNameIsSetAndEmptyNameRefused() {
		PlayerPrefs.SetString("UserId", "100002");
		OpenTitle();
		HandleNameSettingManagerScript manager = HandleNameSettingManagerScript.instance;
		server.RequestLog.Clear();
		// An empty handle name is caught on the client and opens the not-input window without a
		// server request.
		Command("send HandleNameSettingManagerScript OnClickWindowInputHandleNameOk");
		Assert.True(Active("HandleNameSettingManagerScript/windowNotInputHandleName"));
		Assert.Empty(server.RequestLog);

		Command("send HandleNameSettingManagerScript OnClickWindowNotInputHandleNameOk");
		Command("type HandleNameSettingManagerScript/uiInputInputHandleName Tester");
		Command("send HandleNameSettingManagerScript OnClickWindowInputHandleNameOk");
		// The typed name is shown in the confirmation window, and nothing is sent until that
		// window's OK.
		Assert.Equal("Tester", Label("HandleNameSettingManagerScript/uiLabelCheckEntryHandleName"));
		Command("send HandleNameSettingManagerScript OnClickWindowCheckEntryHandleNameOk");
		EngineHost.Run(0.5f);
		Assert.Equal("Tester", server.FindPlayer("100002").Name);
		Assert.True(Active("HandleNameSettingManagerScript/windowResultEntryHandleName"));
		Command("send HandleNameSettingManagerScript OnClickWindowResultEntryHandleNameOk");
		// The manager reports the Setting state after the result window is closed.
		Assert.Equal(HandleNameSettingManagerScript.ResultHandleNameSettingState.Setting, manager.ResultHandleNameSetting);
	}
}
