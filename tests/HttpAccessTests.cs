// HttpAccessApiManagerScript が拠り所にしている規則: 結果コードの扱いと、サーバーの答えの読み取り
using System.Collections;
using System.Collections.Generic;
using GameManager;
using UnityEngine;
using Xunit;

public class HttpAccessTests : ServerTest
{
	/// <summary>
	/// Starts a request through the shared HttpAccessApiManagerScript instance, passing an empty
	/// Hashtable when param is null. It then advances the engine by 0.2 seconds so the answer is
	/// handled before the caller asserts. Steps that need longer, such as the retry after OK, run
	/// the engine again themselves.
	/// </summary>
	static void Access(string path, Hashtable param = null) {
		HttpAccessApiManagerScript.instance.HttpAccessStart(path, param ?? new Hashtable());
		EngineHost.Run(0.2f);
	}

	[Fact]
	public void ErrorCodeShowsServerTitleAndMessageAndOkCloses() {
		OpenTitle();
		// An API path the server does not know gets an error code back. The window title is the
		// fixed network-error text, while the message body is the text the server sent.
		Access("no/such_api.php");
		Assert.Equal("ネットワークエラー", SystemWindowTitle());
		Assert.Equal("指定されたAPIが存在しません", SystemWindowManagerScript.instance.SystemWindow.MessageText.text);
		Command("send SystemWindowManagerScript/SystemWindow TouchOK");
		EngineHost.Run(0.2f);
		Assert.Null(SystemWindowTitle());
		// After OK, AccessCheck returns true and GetDataToJson is null, so a failed call leaves no
		// parsed data for the next reader.
		Assert.True(HttpAccessApiManagerScript.instance.AccessCheck());
		Assert.Null(HttpAccessApiManagerScript.instance.GetDataToJson());
	}

	// EN_018 はタイトルでは新規作成の印、ほかのシーンではウィンドウの後タイトルへ
	[Fact]
	public void UnknownPlayerOutsideTitleReturnsToTitle() {
		OpenTitle();
		// A user id the server does not have gets EN_018. On the title scene that answer opens no
		// window and only adds a createnewplayer field to the parsed data.
		PlayerPrefs.SetString("UserId", "555555");
		Access("title/check_login.php");
		Assert.Null(SystemWindowTitle());
		Assert.True(HttpAccessApiManagerScript.instance.GetDataToJson().HasField("createnewplayer"));

		// Only NowScene is changed and no scene is loaded, yet the same EN_018 answer now opens a
		// window, and OK loads Scene_Title.
		SceneManagerScript.instance.NowScene = "Scene_MyRoom";
		Access("title/check_login.php");
		Assert.NotNull(SystemWindowTitle());
		Command("send SystemWindowManagerScript/SystemWindow TouchOK");
		// Cleared here so the final assertion sees only the scenes loaded after OK.
		loadedScenes.Clear();
		EngineHost.Run(1f);
		Assert.Equal(new[] { "Scene_Title" }, loadedScenes);
	}

	// つながらなければネットワークエラー、OK で同じ要求をやり直す
	[Fact]
	public void NetworkErrorRetriesAfterOk() {
		OpenTitle();
		// Nothing listens on a free port, so the first request cannot connect and shows the
		// network-error window.
		int port = GameServer.Server.FreePort();
		defineManagerScript.HttpAPIHeader = "http://127.0.0.1:" + port;
		Access("general/check_app_state.php");
		Assert.Equal("ネットワークエラー", SystemWindowTitle());
		Assert.Equal("APIが指定されてない", SystemWindowManagerScript.instance.SystemWindow.MessageText.text);

		// A server started on the same port only after the failure answers the retried request.
		// The request log proves OK resent the same path.
		var second = new GameServer.Server(port);
		second.Start();
		try {
			Command("send SystemWindowManagerScript/SystemWindow TouchOK");
			EngineHost.Run(0.5f);
			Assert.Null(SystemWindowTitle());
			Assert.Equal(0f, HttpAccessApiManagerScript.instance.GetDataToJson().GetField("state").n);
			Assert.Contains("general/check_app_state.php EN_000", second.RequestLog);
		} finally {
			// Stopped in finally so the port is released even when an assertion above fails.
			second.Stop();
		}
	}

	// サーバーの答え (日本語は \uXXXX、改行は \n) を Unescape して JSONObject で読む
	[Fact]
	public void ServerAnswerIsReadAfterUnescape() {
		string text = server.Handle("regist/start_agreement.php", new Dictionary<string, string> { { "type", "1" }, { "player_id", "100001" } })
			.ToJsonString(new System.Text.Json.JsonSerializerOptions());
		Assert.Contains("\\u", text);
		var json = new JSONObject(StringManagerScript.Unescape(text), -2, false, false);
		Assert.Equal("EN_000", json.GetField("API_STATE").str);
		JSONObject list = json.GetField("agreement_list");
		Assert.StartsWith("利用規約", list.GetField("document").str);
		Assert.Contains("\n", list.GetField("document").str);
		Assert.Equal("1", list.GetField("user_check").str);
		// GetField returns null for a field the object does not have.
		Assert.Null(list.GetField("missing"));
		Assert.Equal("a\\u0022b", StringManagerScript.Unescape("a\\u0022b"));
	}
}
