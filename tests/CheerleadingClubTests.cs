// 応援部: TOP (ヒロインの部の一覧、回して選ぶ、入部・退部)、設定 (持っている衣装の一覧)、コスプレ設定 (着る衣装をサーバーへ)
using System.Linq;
using GameManager;
using UnityEngine;
using Xunit;

public class CheerleadingClubTests : ServerTest
{
	/// <summary>
	/// Both names are the scene's root object as well, so paths are built as Top + "/child".
	/// </summary>
	const string Top = "Scene_CheerleadingClubTop";
	const string Setting = "Scene_CheerleadingClubSetting";

	// マイルームの応援部ボタンで TOP を開く (シーンデータでは閉じているウィンドウは閉じておく)
	void OpenClubTop(string playerId) {
		OpenMyRoom(playerId);
		// The first run loads the club top. The second lets its opening finish before any window
		// is read.
		Command("send Scene_MyRoom CheeringButton");
		EngineHost.Run(1f);
		Assert.Equal(Top, Application.loadedLevelName);
		EngineHost.Run(1f);
		Assert.Empty(EngineHost.Exceptions);
	}

	// サーバーの部員 (ランキングのライバルも含む)
	System.Collections.Generic.IEnumerable<GameServer.Player> Members(string key) {
		// Only FanclubFlag 1 counts as a member, so a player at flag 2 (quitting) is left out.
		// Expected counts follow the server data instead of a fixed number.
		return server.Players.Values.Where(p => GameServer.Server.Heroine(p, key).FanclubFlag == 1);
	}

	static int FanclubFlag(GameServer.Server server, string playerId, string key) {
		// The flag is read straight from the server's player, so a request that did not go through
		// shows up as an unchanged value.
		return server.FindPlayer(playerId).Heroines[key].FanclubFlag;
	}

	// 部の一覧は start_aid.php から。回すと正面のヒロインの部が出て、入部 (はい) でサーバーの部員になり結果が出て、退部で抜ける
	[Fact]
	public void ClubTopShowsClubsTurnsJoinsAndQuits() {
		OpenClubTop("100002");
		// Player 100002 starts with one free slot, and the label keeps its color markup.
		Assert.Equal("[ff3c00]入部可能数 [-][000000]1[-]", Label(Top + "/uiLabelFanClubNum"));
		Assert.True(Active(Top + "/windowJoinClubInfo"));
		Assert.Equal(Members("cha_hal").Count().ToString(), Label(Top + "/uiLabelMemberCountJoinClub"));
		// The expected total is the Impression summed over the same members, so both labels are
		// checked against the server.
		Assert.Equal(Members("cha_hal").Sum(p => p.Heroines["cha_hal"].Impression).ToString(), Label(Top + "/uiLabelAllLovePointJoinClub"));

		// One right turn moves the front heroine from 遙香 to 美夢, which shows as
		// MiniGameCharacterName.
		Command("send " + Top + " CharacterSelectTurnRight");
		EngineHost.Run(2f);
		Assert.Equal(CheerleadingClubInfoScript.CharacterName.美夢, GameParameterManegerScript.instance.PlayerParameters.MiniGameCharacterName);
		Assert.Equal(Members("cha_miy").Count().ToString(), Label(Top + "/uiLabelMemberCountJoinClub"));

		Command("send " + Top + " OnClickJoinClub");
		Assert.Equal("美夢の応援部に入部しますか？", Label(Top + "/uiLabelCheckJoinClubSummary"));
		// Yes is sent before Run, so the join request is answered during the following second.
		Command("send " + Top + " OnClickJoinClubYes");
		EngineHost.Run(1f);
		Assert.True(Active(Top + "/windowResultJoinClub"));
		Assert.Equal(1, FanclubFlag(server, "100002", "cha_miy"));
		Command("send " + Top + " OnClickButtonResultJoinClubOk");
		EngineHost.Run(1f);
		Assert.True(Active(Top + "/windowActionClubInfo"));
		// After OK the action window replaces the join window. The count is read again because it
		// now includes this player.
		Assert.Equal(Members("cha_miy").Count().ToString(), Label(Top + "/uiLabelMemberCountActionClub"));

		Command("send " + Top + " OnClickQuittingClub");
		Command("send " + Top + " OnClickQuittingClubYes");
		EngineHost.Run(1f);
		Assert.True(Active(Top + "/windowResultQuitClub"));
		Assert.Equal(0, FanclubFlag(server, "100002", "cha_miy"));

		// 戻るとマイルームへ、最後に選んだヒロインは端末に残る
		Command("send " + Top + " ReturnButton");
		EngineHost.Run(1f);
		Assert.Equal("Scene_MyRoom", Application.loadedLevelName);
		Assert.Equal("美夢", PlayerPrefs.GetString("KeySelectLastCharacter"));
		Assert.Empty(EngineHost.Exceptions);
	}

	// 部に入っていて空きが無ければ、別の部への入部は重複入部ウィンドウで止まる。退部処理中で空きが無ければ入部ボタンで止まる
	[Fact]
	public void JoiningWithNoClubLeftIsStoppedByTheClient() {
		// Player 100001 is already in a club and has 0 slots, so the top opens on the action
		// window.
		OpenClubTop("100001");
		Assert.True(Active(Top + "/windowActionClubInfo"));
		Assert.Equal("[ff3c00]入部可能数 [-][000000]0[-]", Label(Top + "/uiLabelFanClubNum"));
		Command("send " + Top + " CharacterSelectTurnRight");
		EngineHost.Run(2f);
		Command("send " + Top + " OnClickJoinClub");
		Command("send " + Top + " OnClickJoinClubYes");
		EngineHost.Run(1f);
		// The overlap window opens and the server flag stays 0, so no join reached the server.
		Assert.True(Active(Top + "/windowOverlabJoinClub"));
		Assert.Equal(0, FanclubFlag(server, "100001", "cha_miy"));

		// Reset keeps the same save directory, so the second case starts from a fresh engine.
		EngineHost.Reset(saveDir);
		// Flag 2 on cha_hib shows as one quitting club. The join button alone then opens the
		// quitting-procedure window, and the confirm window never opens, so no Yes step follows.
		server.FindPlayer("100002").Heroines["cha_hib"].FanclubFlag = 2;
		OpenClubTop("100002");
		Assert.Equal("[ff3c00]退部処理中 [-][000000]1[-]", Label(Top + "/uiLabelQuitingJoinCount"));
		Command("send " + Top + " OnClickJoinClub");
		Assert.True(Active(Top + "/objWindowNotJoinClubQuitingProcedure"));
		Assert.False(Active(Top + "/windowCheckJoinClub"));
	}

	// シナリオを見終えたばかりのプレイヤーには応援部がチュートリアルの段階になり、入部でチュートリアルが終わる
	[Fact]
	public void TutorialPlayerJoinsClubAndFinishesTutorial() {
		// The server tutorial value is expected to go from FirstPlayScenarioEnd to
		// FirstCheerleadingClub when the scene opens, and then to final after the join.
		server.FindPlayer("100002").Tutorial = (int)TutorialProgressState.FirstPlayScenarioEnd;
		PlayerPrefs.SetString("UserId", "100002");
		GameParameterManegerScript.instance.SetTutorialFlgALL();
		// The club top is loaded directly rather than from my room, with UserId and the tutorial
		// flags already set.
		EngineHost.LoadFirstScene(Top);
		EngineHost.Run(1.5f);
		Assert.Equal((int)TutorialProgressState.FirstCheerleadingClub, server.FindPlayer("100002").Tutorial);
		Assert.True(Active(Top + "/windowTutorialClubSummary"));
		// The return button is covered by a touch block during the tutorial.
		Assert.True(Active(Top + "/touchBlockButtonReturn"));

		Command("send " + Top + " OnClickButtonWindowTutorialClubSummaryOk");
		Command("send " + Top + " OnClickJoinClub");
		Command("send " + Top + " OnClickJoinClubYes");
		EngineHost.Run(1f);
		Assert.Equal((int)TutorialProgressState.final, server.FindPlayer("100002").Tutorial);
		Assert.Equal(1, FanclubFlag(server, "100002", "cha_hal"));
		Command("send " + Top + " OnClickButtonResultJoinClubOk");
		// The completion window only appears after the join result's OK.
		Assert.True(Active(Top + "/objWindowTutorialComplete"));
		Assert.Empty(EngineHost.Exceptions);
	}

	// 入部している部の行動ボタンから部の情報 (シーンのスクリプトが無い) へ行き、そのボタンのように設定を開く
	void OpenClubSetting() {
		Command("send " + Top + " OnClickActionClub");
		EngineHost.Run(1f);
		Assert.Equal("Scene_CheerleadingClubInformation", Application.loadedLevelName);
		// ChangeNextScene is sent to SceneManagerScript as the information scene's button would.
		// Runs of 0.5 and then 1 second pass before the scene name is checked.
		Command("send SceneManagerScript ChangeNextScene " + Setting);
		EngineHost.Run(0.5f);
		EngineHost.Run(1f);
		Assert.Equal(Setting, Application.loadedLevelName);
	}

	static string CostumeButton(string name) {
		// Costume buttons in the grid are named by their position, 1 to 4 for this player.
		return Setting + "/gridCostume/" + name;
	}

	// 設定は選んだヒロインの持っている衣装を start_aid_config.php から入手順に並べ、選んで確かめると結果が出る
	[Fact]
	public void ClubSettingListsOwnedCostumesSortedAndConfirmsChoice() {
		OpenClubTop("100001");
		OpenClubSetting();

		// Player 100001 owns four costumes. In the default order, button 1 holds itm_d021 and
		// button 4 is the メイド服 kind with sprite ui_cos_104.
		Assert.Equal(4, Program.Find(Setting + "/gridCostume").transform.childCount);
		Assert.Equal("itm_d021", Program.Find(CostumeButton("1")).GetComponent<CostumeInfoScript>().CostumeItemKey);
		Assert.Equal("ui_cos_104", Program.Find(CostumeButton("4") + "/Summary").GetComponent<UISprite>().spriteName);
		Assert.Equal(CostumeInfoScript.CostumeButtonKind.メイド服, Program.Find(CostumeButton("4")).GetComponent<CostumeInfoScript>().CostumeKind);

		// Setting the popup's value re-sorts the grid without any Run. Under ID順 the third button
		// holds itm_d026.
		Program.Find(Setting + "/popupListSortCostume").GetComponent<UIPopupList>().value = "ID順";
		Assert.Equal("itm_d026", Program.Find(CostumeButton("3")).GetComponent<CostumeInfoScript>().CostumeItemKey);

		Command("send " + CostumeButton("3") + " OnClick");
		Assert.True(Active(Setting + "/fukidashiDressUp"));
		// Selecting a costume clears its NewIcon.
		Assert.False(Active(CostumeButton("3") + "/NewIcon"));
		Command("send " + Setting + " OnClickCosutumePlayEnter");
		Assert.True(Active(Setting + "/windowCheckCosutumeChange"));
		Command("send " + Setting + " OnClickCheckCostumeChangeYes");
		Assert.True(Active(Setting + "/windowResultCosutumeChange"));
		Assert.Empty(EngineHost.Exceptions);
	}

	// タイトルでログインし (持っている衣装と着ている衣装を知る)、応援部からコスプレ設定のある設定を開く
	void LogInAndOpenClubSetting() {
		PlayerPrefs.SetString("UserId", "100001");
		GameParameterManegerScript.instance.SetTutorialFlgALL();
		OpenTitle();
		Command("send Scene_Title StartButton");
		// Three seconds cover the login, and two cover the club top, before OpenClubSetting goes
		// on from that scene.
		EngineHost.Run(3f);
		Command("send SceneManagerScript ChangeNextScene Scene_CheerleadingClubTop");
		EngineHost.Run(2f);
		OpenClubSetting();
	}

	// コスプレ設定: タイトルでログインして持っている衣装を知り、遙香の制服を選んで更新すると set_cosplay_config.php でサーバーが覚え、OK のウィンドウが出る
	[Fact]
	public void CostumePlaySettingChoosesCostumeAndServerKeepsIt() {
		LogInAndOpenClubSetting();
		string tab = Setting + "/costumePlaySetting";
		// Update starts disabled and only turns on once a slot choice has been made.
		Assert.False(Program.Find(tab + "/updateCostumeButton").GetComponent<UIButton>().isEnabled);

		Command("send " + tab + " HarukaButtonForUniform");
		EngineHost.Run(0.5f);
		Assert.True(Active(tab + "/ChangeCostumeWindow"));
		// The roll list offers four entries for 遙香's uniform slot.
		Assert.Equal(4, Program.Find(tab + "/rollListForNGUIScript/RollList").transform.childCount);
		Command("send " + tab + " OKButtonForChangeCostumeWindow");
		// OK without moving the roll list sets the slot to 遙香の私服 and enables Update.
		Assert.Equal("遙香の私服", Label(tab + "/LabelHarukaButtonForUniform"));
		Assert.True(Program.Find(tab + "/updateCostumeButton").GetComponent<UIButton>().isEnabled);

		Command("send " + tab + " UpdateCostumeButton");
		EngineHost.Run(1f);
		// The server stores the item key itm_d021 for that label, in cha_hal's Uniform field.
		Assert.Equal("itm_d021", server.FindPlayer("100001").Heroines["cha_hal"].Uniform);
		Assert.True(Active(tab + "/OKWindowForUpdateButton"));
		Command("send " + tab + " OKButtonForOKWindowForUpdateButton");
		// After the OK window, Update is disabled again until the next change.
		Assert.False(Program.Find(tab + "/updateCostumeButton").GetComponent<UIButton>().isEnabled);
		Assert.Empty(EngineHost.Exceptions);
	}

	// 新しいプレイヤーもヒロインたちの制服を持っていて、オプションのコスプレ設定で遙香の制服を選べる
	[Fact]
	public void NewPlayerChoosesUniformInCostumePlaySetting() {
		RegisterNewPlayer();
		// Registration gets five seconds, and the costume tab in the option scene is opened
		// through its toggle.
		EngineHost.Run(5f);
		Command("send SceneManagerScript ChangeNextScene Scene_Option");
		EngineHost.Run(2f);
		string tab = "Scene_Option/costumePlaySetting";
		Command("send Scene_Option/toggleCostumePlaySetting OnClick");
		Command("send " + tab + " HarukaButtonForUniform");
		EngineHost.Run(0.5f);
		Command("send " + tab + " OKButtonForChangeCostumeWindow");
		// For a new player the same OK gives 遙香の制服 instead of 私服.
		Assert.Equal("遙香の制服", Label(tab + "/LabelHarukaButtonForUniform"));
		Assert.Empty(EngineHost.Exceptions);
	}

	// 着ている衣装はログインでサーバーから知ってタブに出る。美夢の私服だけ変えて更新しても、ほかのヒロインの衣装 (クライアントの知らないものも) は残る
	[Fact]
	public void WornCostumesComeWithLoginAndUpdateKeepsOthers() {
		GameServer.Player p = server.FindPlayer("100001");
		// This is set before login so the client learns it. The label then reads 遙香の私服, the name
		// for itm_d021 in the test above.
		p.Heroines["cha_hal"].Uniform = "itm_d021";
		LogInAndOpenClubSetting();
		string tab = Setting + "/costumePlaySetting";
		Assert.Equal("遙香の私服", Label(tab + "/LabelHarukaButtonForUniform"));
		// This changes on the server after login, so the client never sees itm_d025, and the
		// update must still leave it in place.
		p.Heroines["cha_kyo"].StandardCloth = "itm_d025";
		Command("send " + tab + " MiyuButtonForStandardCloth");
		EngineHost.Run(0.5f);
		Command("send " + tab + " OKButtonForChangeCostumeWindow");
		Command("send " + tab + " UpdateCostumeButton");
		EngineHost.Run(1f);
		// 遙香 keeps itm_d021, 美夢's StandardCloth becomes itm_d022, and cha_kyo keeps the
		// server-side itm_d025.
		Assert.Equal(new[] { "itm_d021", "itm_d022", "itm_d025" }, new[] { p.Heroines["cha_hal"].Uniform, p.Heroines["cha_miy"].StandardCloth, p.Heroines["cha_kyo"].StandardCloth });
	}
}
