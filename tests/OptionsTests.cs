// 設定画面 (ハンドルネーム・シナリオ設定・ボイスのダウンロード)、ヘルプ、スタッフロール、パーティクルエフェクト
using System.IO;
using System.Linq;
using GameManager;
using UnityEngine;
using Xunit;

public class OptionsTests : ServerTest
{
	/// <summary>
	/// Root object name of the options screen; Name and Scenario build paths under it, so every
	/// path in this class starts at the loaded scene's root.
	/// </summary>
	const string Option = "Scene_Option";
	const string Name = Option + "/handleNameSetting";
	const string Scenario = Option + "/scenarioSetting";

	// タイトルでログインした (名前はサーバーのもの) プレイヤーでマイルームを開く
	void OpenMyRoom(string playerId) {
		// Copies the server's name into the client's handle name, as a title login would.
		// EmptyOrUnchangedNameIsRefused relies on this: "Haruka fan" only counts as unchanged
		// because it matches this copied name.
		GameParameterManegerScript.instance.HandleName = server.FindPlayer(playerId).Name;
		// The base prefix is needed to reach ServerTest's version. Without it, the one-argument
		// call resolves to this method and recurses.
		base.OpenMyRoom(playerId);
	}

	// マイルームの設定ボタンで設定画面を開く (シーンデータでは閉じているウィンドウは閉じておく)
	void OpenOption(string playerId = "100001") {
		OpenMyRoom(playerId);
		Command("send Scene_MyRoom OptionButton");
		// Gives the scene change and the requests it starts 1.5 s of engine time before the scene
		// name is checked.
		EngineHost.Run(1.5f);
		Assert.Equal(Option, Application.loadedLevelName);
		Assert.Empty(EngineHost.Exceptions);
	}

	// ハンドルネームのタブを開く
	void OpenNameTab() {
		// Switching tabs hides the scenario panel and shows the name panel; the first test asserts
		// both sides of that switch.
		Command("send " + Option + "/toggleHandleNameSetting OnClick");
	}

	/// <summary>
	/// Takes a child name relative to the scenario panel and reads the switch's on state from its
	/// ToggleSpriteButton.
	/// </summary>
	static bool IsOn(string toggle) {
		return Program.Find(Scenario + "/" + toggle).GetComponent<ToggleSpriteButton>().IsEnabled;
	}

	// 名前のタブで入力して確認すると名前が変わり、シナリオ設定のスイッチとスライダーは戻るときにサーバーへ
	[Fact]
	public void OptionChangesNameAndKeepsScenarioSettings() {
		OpenOption();
		// The scenario tab is the one showing when the screen opens.
		Assert.True(Active(Scenario));
		OpenNameTab();
		Assert.True(Active(Name));
		Assert.False(Active(Scenario));
		// Typing only fills the input. The button then opens a confirmation whose summary quotes
		// the typed name.
		Command("type " + Name + "/inputLabel はるか推し");
		Command("send " + Name + " ChangeHandleNameButton");
		Assert.Equal("ハンドルネームを「はるか推し」に変更しますか？", Label(Name + "/summary"));
		Command("send " + Name + " OKButtonForCheckChangeHandleNameWindow");
		// The new name goes to the server, so time has to pass before the result window shows and
		// both copies of the name can be compared.
		EngineHost.Run(0.5f);
		Assert.True(Active(Name + "/CheckResultWindow"));
		Assert.Equal("はるか推し", server.FindPlayer("100001").Name);
		Assert.Equal("はるか推し", GameParameterManegerScript.instance.HandleName);

		// Three changes, all made on the scenario tab: sound off, animation off, and the BGM
		// slider moved to 0.2.
		Command("send " + Option + "/toggleScenarioSetting OnClick");
		Command("send " + Scenario + "/soundToggleButton OnClick");
		Command("send " + Scenario + "/animationToggleButton OnClick");
		Command("slide " + Scenario + "/bgmSlider 0.2");
		Assert.False(IsOn("soundToggleButton"));
		// Switching sound off zeroes the master volume on the client at once, long before anything
		// reaches the server.
		Assert.Equal(0f, GameParameterManegerScript.instance.Config.SoundMasterVolume);
		Assert.False(GameParameterManegerScript.instance.Live2DAnime);
		// The scenario settings are sent only on leaving, so the server's config is read only
		// after ReturnButton and the scene change.
		Command("send " + Option + " ReturnButton");
		EngineHost.Run(1.5f);
		Assert.Equal("Scene_MyRoom", Application.loadedLevelName);
		var config = server.FindPlayer("100001").Config;
		// The server keeps these values as strings under its own keys, including the spelling
		// "animetion". Both switched-off toggles become "1", and the slider at 0.2 arrives as "2".
		Assert.Equal(new[] { "1", "1", "2" }, new[] { config["sound"], config["animetion"], config["bgm_volume"] });
	}

	// 音声データを全てダウンロード: 目安時間を聞き、OK でサーバーのファイルを端末へ落とし、完了のウィンドウ。ボタンは押せなくなる
	[Fact]
	public void VoiceDataDownloadsAfterQuestionAndShowsCompletion() {
		OpenOption();
		// The button opens a question window first; nothing is downloaded until its OK is sent.
		Command("send " + Scenario + " VoiceDataDownLoadAllButton");
		Assert.True(Active(Scenario + "/QuestionWindowVoiceDataDownLoadAll"));
		// StartsWith is used because the label goes on past the estimate for the first line type.
		Assert.StartsWith("ダウンロードの目安時間\n3G回線 約60分", Label(Scenario + "/LabelForWindowVoiceDataDownLoadAll"));
		Command("send " + Scenario + " OKButtonForQuestionWindowVoiceDataDownLoadAll");
		// The download runs over engine time, so the completion window and the files appear only
		// after this run.
		EngineHost.Run(1f);
		Assert.True(Active(Scenario + "/CompleteWindowDownload"));
		// This is the sprite the button shows once the full download is done. The no-save test
		// expects a different sprite after the files are deleted.
		Assert.Equal("ui_setup_c_11", Program.Find(Scenario + "/voiceDataDownLoadAllButtonTextSprite").GetComponent<UISprite>().spriteName);
		// The file on disk holds exactly the text the server serves for that voice key.
		Assert.Equal("遙香のボイス (高音質)", File.ReadAllText(Path.Combine(DownloadManagerScript.instance.VoicePath, "voice_cha_hal.dat")));
		// Five files in the voice folder show that the whole set was fetched, not just one voice.
		Assert.Equal(5, Directory.GetFiles(DownloadManagerScript.instance.VoicePath).Length);
	}

	// ヘルプはサーバーのヘルプのページをプレイヤーのIDで開き、戻ると閉じて前の画面へ
	[Fact]
	public void HelpOpensHelpPageAndReturns() {
		OpenMyRoom("100001");
		Command("send Scene_MyRoom HelpButton");
		EngineHost.Run(1.5f);
		Assert.Equal("Scene_Help", Application.loadedLevelName);
		WebViewObject web = WebViewManagerScript.instance.WebView;
		// The player id is sent as a query parameter; StartsWith leaves room for further
		// parameters after it.
		Assert.StartsWith(server.Address + "/webview/help.php?player_id=100001", web.Url);
		Assert.Contains("<h1>ヘルプ</h1>", web.Text);
		Command("send Scene_Help ReturnButton");
		EngineHost.Run(1f);
		Assert.Equal("Scene_MyRoom", Application.loadedLevelName);
		Assert.Null(WebViewManagerScript.instance.WebView);
	}

	// スタッフロール: 遙香のデータを読み、暗転のあとクレジットが上へ流れて絵が出る。タップで止まって消える
	[Fact]
	public void StaffRollScrollsCreditsAndTapStopsIt() {
		// The debug scene is loaded directly, so no login or room is needed to start a staff roll.
		EngineHost.LoadFirstScene("Scene_StaffRollDebug");
		Command("send Scene_StaffRollDebug OnClickScrollHaruka");
		// Five seconds covers the fade to black that comes before the credits appear.
		EngineHost.Run(5f);
		GameObject credit = Program.Find("StaffRollManagerScript/staffCredit");
		Assert.True(credit.activeInHierarchy);
		Assert.StartsWith("スタッフロール", credit.GetComponent<UILabel>().text);
		Assert.Equal(24, credit.GetComponent<UILabel>().fontSize);
		// The y position is sampled here and compared after 2 more seconds; a larger local y means
		// the credits have moved up.
		float y = credit.transform.localPosition.y;
		EngineHost.Run(2f);
		Assert.True(credit.transform.localPosition.y > y);
		// Pictures spawned at run time carry Unity's "(Clone)" suffix. Filtering on it leaves out
		// any StaffRollScript objects placed in the scene itself.
		var textures = Program.Find("StaffRollManagerScript").GetComponentsInChildren<StaffRollScript>().Where(t => t.name.EndsWith("(Clone)")).ToList();
		Assert.Equal(new[] { 250f, 250f }, textures.Select(t => t.transform.localPosition.x));
		// Only the first picture's texture is checked for being enabled; both are checked for
		// their x position.
		Assert.True(textures[0].GetComponent<UITexture>().enabled);

		// The tap stops the roll early; after 1.5 s the credits and every spawned picture are
		// inactive and the play state is back to None.
		Command("send StaffRollManagerScript OnClickTapAreaStopEnding");
		EngineHost.Run(1.5f);
		Assert.False(credit.activeInHierarchy);
		Assert.All(textures, t => Assert.False(t.gameObject.activeSelf));
		Assert.Equal(StaffRollManagerScript.StaffRollPlayState.None, StaffRollManagerScript.instance.CheckPlayStarffRollState());
		Assert.Empty(EngineHost.Exceptions);
	}

	// エフェクト: 一度きりのものは親の下に作られ、再生し終わると消える。ループは止めて作り、再生・一時停止・停止して消す
	[Fact]
	public void EffectsAreCreatedPlayedPausedStoppedAndDestroyed() {
		var effects = ParticleEffectManager.instance;
		var parent = new GameObject("parent");
		// The effect is created as a child of the new parent at local x 10 and starts playing
		// straight away.
		effects.CreateOneShotEffect((OneShotEffectID)0, parent, new Vector3(10f, 0f, 0f), false);
		// GetChild(0) works because the parent is fresh and the effect is its only child.
		GameObject oneShot = parent.transform.GetChild(0).gameObject;
		Assert.Equal(10f, oneShot.transform.localPosition.x);
		Assert.True(oneShot.particleSystem.isPlaying);
		// Within 1.5 s the one-shot effect finishes and removes itself, leaving the parent with no
		// children.
		EngineHost.Run(1.5f);
		Assert.Equal(0, parent.transform.childCount);

		GameObject loop = effects.CreateLoopEffect((LoopEffectID)1, parent, new Vector3(0f, 5f, 0f), false, false);
		// Looping is forced on so the effect is still alive after the 2 s run below, whatever the
		// asset's own setting is.
		loop.particleSystem.loop = true;
		// A loop effect is created stopped.
		Assert.False(loop.particleSystem.isPlaying);
		Assert.Equal(5f, loop.transform.localPosition.y);
		effects.EffectPlay(loop);
		// Pausing the whole loop list pauses this effect. IsAlive still being true shows it was
		// paused, not stopped.
		effects.EffectListPause(EffectListID.LoopEffectList);
		Assert.False(loop.particleSystem.isPlaying);
		Assert.True(loop.particleSystem.IsAlive());
		// Resuming every list restarts the paused effect.
		effects.AllEffectListPlay();
		EngineHost.Run(2f);
		Assert.True(loop.particleSystem.isPlaying);
		effects.LoopEffectStopDestroy(loop);
		// Destroying takes effect in a later frame, so 0.1 s passes before the parent is checked
		// for children.
		EngineHost.Run(0.1f);
		Assert.Equal(0, parent.transform.childCount);
		Assert.Empty(EngineHost.Exceptions);
	}

	// 空の名前・今と同じ名前はエラー音だけで、確認もサーバーへの送信もしない
	[Fact]
	public void EmptyOrUnchangedNameIsRefused() {
		OpenOption();
		OpenNameTab();
		// The first name is empty. The second equals the name the overridden OpenMyRoom copied
		// from the server for 100001.
		foreach (string name in new[] { "", "Haruka fan" }) {
			Command("type " + Name + "/inputLabel " + name);
			Command("send " + Name + " ChangeHandleNameButton");
			Assert.False(Active(Name + "/ConfirmChangeHandleNameWindow"));
			// The last sound played, minus its first three characters, must be the second SE path,
			// the error sound.
			Assert.Equal(defineManagerScript.SEResourcePath[1], Utage.SoundManager.GetInstance().Played.Last().Substring(3));
		}
		// Every request is logged as its API path first. No name-change request means neither
		// input reached the server.
		Assert.DoesNotContain(server.RequestLog, line => line.StartsWith("config/set_playername_config.php"));
	}

	// 名前を入力したまま戻ると確認が出て画面に留まる。OK で名前が変わり、もう一度戻ると出ていく
	[Fact]
	public void LeavingWithUnconfirmedNameAsksFirst() {
		OpenOption();
		OpenNameTab();
		Command("type " + Name + "/inputLabel 新しい名前");
		// Leaving with a typed but unconfirmed name stops at the confirmation window instead of
		// changing scene.
		Command("send " + Option + " ReturnButton");
		EngineHost.Run(0.5f);
		Assert.True(Active(Name + "/ConfirmChangeHandleNameWindow"));
		Command("send " + Name + " OKButtonForCheckChangeHandleNameWindow");
		EngineHost.Run(1f);
		// After OK the name is saved but the screen stays open; only the second ReturnButton
		// leaves.
		Assert.Equal(Option, Application.loadedLevelName);
		Assert.Equal("新しい名前", server.FindPlayer("100001").Name);
		Command("send " + Option + " ReturnButton");
		EngineHost.Run(1.5f);
		Assert.Equal("Scene_MyRoom", Application.loadedLevelName);
	}

	// サーバーの 1〜10 と「0 が有効」の設定がスイッチとスライダーに出て、何も変えずに戻ると同じ値が送られる
	[Fact]
	public void ServerConfigShowsOnSwitchesAndComesBackUnchanged() {
		// ToDictionary makes a separate copy, so the before values survive even if the server
		// changes its dictionary in place.
		var before = server.FindPlayer("100002").Config.ToDictionary(kv => kv.Key, kv => kv.Value);
		OpenOption("100002");
		// With ten values from 1 to 10 there are nine steps between the slider's ends, so
		// positions come in ninths; voice at 1f is the top value.
		Assert.Equal(4f / 9f, Program.Find(Scenario + "/bgmSlider").GetComponent<UISlider>().value);
		Assert.Equal(1f, Program.Find(Scenario + "/voiceSlider").GetComponent<UISlider>().value);
		Assert.False(IsOn("animationToggleButton"));
		Assert.False(IsOn("maleVoiceToggleButton"));
		Assert.True(IsOn("femaleVoiceToggleButton"));
		Assert.False(IsOn("highResolutionToggleButton"));
		Command("send " + Option + " ReturnButton");
		EngineHost.Run(1.5f);
		// xUnit compares the dictionaries by content. Every key must come back with the same
		// string value.
		Assert.Equal(before, server.FindPlayer("100002").Config);
	}

	// Wi-Fi でなければダウンロードを断る。「保存しない」にすると落としたボイスを消し、戻るとサーバーへ
	[Fact]
	public void VoiceDownloadNeedsWifiAndNotSavingDeletesVoices() {
		OpenOption();
		// Mobile data makes the download button refuse. The finally restores LAN reachability even
		// if the command throws, so later steps and tests do not run on mobile data.
		Application.internetReachability = NetworkReachability.ReachableViaCarrierDataNetwork;
		try {
			Command("send " + Scenario + " VoiceDataDownLoadAllButton");
		} finally {
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		}
		Assert.True(Active(Scenario + "/NotWindowDownloadForNotWIFI"));
		Assert.False(Active(Scenario + "/QuestionWindowVoiceDataDownLoadAll"));

		// The question window's OK is sent directly, past the refused button, so voice files exist
		// for the no-save switch to delete.
		Command("send " + Scenario + " OKButtonForQuestionWindowVoiceDataDownLoadAll");
		EngineHost.Run(1f);
		Assert.True(Directory.Exists(DownloadManagerScript.instance.VoicePath));
		// Switching saving off asks first. Its OK deletes the whole voice folder and sets the
		// button's sprite back.
		Command("send " + Scenario + "/voiceSaveToggleButton OnClick");
		Assert.True(Active(Scenario + "/QuestionWindowChangeVoiceDataStyleForNoData"));
		Command("send " + Scenario + " OKButtonForQuestionWindowChangeVoiceDataStyleForNoData");
		Assert.False(Directory.Exists(DownloadManagerScript.instance.VoicePath));
		Assert.Equal("ui_setup_c_12", Program.Find(Scenario + "/voiceDataDownLoadAllButtonTextSprite").GetComponent<UISprite>().spriteName);
		Command("send " + Option + " ReturnButton");
		EngineHost.Run(1.5f);
		// The choice not to save reaches the server only when leaving, as voice_state "1".
		Assert.Equal("1", server.FindPlayer("100001").Config["voice_state"]);
	}

	// スタッフロールはクレジットと絵が終わると自分で閉じる
	[Fact]
	public void StaffRollEndsByItself() {
		EngineHost.LoadFirstScene("Scene_StaffRollDebug");
		Command("send Scene_StaffRollDebug OnClickScrollMiyu");
		// Thirty seconds is long enough for the credits and pictures to run out without any tap.
		EngineHost.Run(30f);
		Assert.False(Program.Find("StaffRollManagerScript/staffCredit").activeInHierarchy);
		Assert.False(Program.Find("StaffRollManagerScript/bgStaffRollTapArea").activeInHierarchy);
		Assert.Empty(EngineHost.Exceptions);
	}
}
