// ゲームサーバーの代役をテストの中で空いているポートに立て、クライアントの接続先をそこへ向ける
using GameManager;
using GameServer;
using UnityEngine;
using Xunit;

public abstract class ServerTest : GameTest
{
	/// <summary>
	/// xUnit creates a new instance for each test, so every test gets its own server on a free port
	/// and state never carries between tests.
	/// </summary>
	protected readonly Server server = new Server(Server.FreePort());

	protected ServerTest() {
		server.Start();
		// The client's API base address points at the test server. It is set in the constructor,
		// before any scene loads.
		defineManagerScript.HttpAPIHeader = server.Address;
	}

	public override void Dispose() {
		base.Dispose();
		server.Stop();
	}

	// 起動してロゴからタイトルへ進み、通信が落ち着くまで待つ
	protected void OpenTitle() {
		EngineHost.LoadFirstScene("Scene_TitleLogo");
		EngineHost.Run(2f);
		Assert.Equal("Scene_Title", Application.loadedLevelName);
	}

	// タイトルで新しいプレイヤーを登録し、規約に同意して基本データをダウンロードする (チュートリアルのシナリオへ進む)
	protected void RegisterNewPlayer() {
		OpenTitle();
		Command("send Scene_Title StartButton");
		EngineHost.Run(1f);
		Command("send Scene_Title AgreeButton");
		EngineHost.Run(1f);
		Command("send Scene_Title OnOKQuestionWindowFirstDownLoad");
		EngineHost.Run(3f);
	}

	// タイトルでログインし終えたのと同じ状態にする: 保存したプレイヤーID、見たチュートリアル、ログイン日数
	protected void LogIn(string playerId = "100001", bool tutorialSeen = true) {
		// The client reads the saved player id from this PlayerPrefs key.
		PlayerPrefs.SetString("UserId", playerId);
		if (tutorialSeen) GameParameterManegerScript.instance.SetTutorialFlgALL();
		GameParameterManegerScript.instance.LoginDays = server.FindPlayer(playerId).PlayDays;
	}

	// ログインしてマイルームを開き、通信が落ち着くまで待つ (ほかの画面へはマイルームのボタンから行く)
	protected void OpenMyRoom(string playerId = "100001", bool tutorialSeen = true) {
		LogIn(playerId, tutorialSeen);
		EngineHost.LoadFirstScene("Scene_MyRoom");
		// The room is loaded directly rather than through a scene change, so the scene manager's
		// current scene is set by hand to match.
		SceneManagerScript.instance.NowScene = "Scene_MyRoom";
		EngineHost.Run(1.5f);
		Assert.Empty(EngineHost.Exceptions);
	}

	protected static bool Active(string path) {
		GameObject go = Program.Find(path);
		// A missing object counts as inactive. activeInHierarchy is also false when any parent is
		// inactive.
		return go != null && go.activeInHierarchy;
	}

	protected static string Label(string path) {
		// The object must exist and carry a UILabel; otherwise this throws.
		return Program.Find(path).GetComponent<UILabel>().text;
	}

	// システムウィンドウのタイトル (開いていなければ null)
	protected static string SystemWindowTitle() {
		return SystemWindowManagerScript.IsOpenWindow ? SystemWindowManagerScript.instance.SystemWindow.TitleText.text : null;
	}
}
