// 応援部: TOP (ヒロインの部の一覧、回して選ぶ、入部・退部)、設定 (持っている衣装の一覧)、コスプレ設定 (着る衣装をサーバーへ)
using GameManager;
using UnityEngine;
using Xunit;

public class CheerleadingClubTests : ServerTest
{
	const string Top = "Scene_CheerleadingClubTop";
	const string Setting = "Scene_CheerleadingClubSetting";

	// マイルームの応援部ボタンで TOP を開く (シーンデータでは閉じているウィンドウは閉じておく)
	void OpenClubTop(string playerId) {
		PlayerPrefs.SetString("UserId", playerId);
		GameParameterManegerScript.instance.SetTutorialFlgALL();
		EngineHost.LoadFirstScene("Scene_MyRoom");
		EngineHost.Run(1.5f);
		Command("send Scene_MyRoom CheeringButton");
		EngineHost.Run(1f);
		Assert.Equal(Top, Application.loadedLevelName);
		Hide(Top + "/windowCheckJoinClub", Top + "/windowOverlabJoinClub", Top + "/windowResultJoinClub", Top + "/windowCheckQuittingClub",
			Top + "/windowResultQuitClub", Top + "/objWindowNotJoinClubQuitingProcedure", Top + "/windowCheckUsePermit");
		EngineHost.Run(1f);
		Assert.Empty(EngineHost.Exceptions);
	}

	static int FanclubFlag(GameServer.Server server, string playerId, string key) {
		return server.FindPlayer(playerId).Heroines[key].FanclubFlag;
	}

	// 部の一覧は start_aid.php から。回すと正面のヒロインの部が出て、入部 (はい) でサーバーの部員になり結果が出て、退部で抜ける
	[Fact]
	public void ClubTopShowsClubsTurnsJoinsAndQuits() {
		OpenClubTop("100002");
		Assert.Equal("[ff3c00]入部可能数 [-][000000]1[-]", Label(Top + "/uiLabelFanClubNum"));
		Assert.True(Active(Top + "/windowJoinClubInfo"));
		Assert.Equal("1", Label(Top + "/uiLabelMemberCountJoinClub"));
		Assert.Equal("85", Label(Top + "/uiLabelAllLovePointJoinClub"));

		Command("send " + Top + " CharacterSelectTurnRight");
		EngineHost.Run(2f);
		Assert.Equal(CheerleadingClubInfoScript.CharacterName.美夢, GameParameterManegerScript.instance.PlayerParameters.MiniGameCharacterName);
		Assert.Equal("0", Label(Top + "/uiLabelMemberCountJoinClub"));

		Command("send " + Top + " OnClickJoinClub");
		Assert.Equal("美夢の応援部に入部しますか？", Label(Top + "/uiLabelCheckJoinClubSummary"));
		Command("send " + Top + " OnClickJoinClubYes");
		EngineHost.Run(1f);
		Assert.True(Active(Top + "/windowResultJoinClub"));
		Assert.Equal(1, FanclubFlag(server, "100002", "cha_miy"));
		Command("send " + Top + " OnClickButtonResultJoinClubOk");
		EngineHost.Run(1f);
		Assert.True(Active(Top + "/windowActionClubInfo"));
		Assert.Equal("1", Label(Top + "/uiLabelMemberCountActionClub"));

		Command("send " + Top + " OnClickQuittingClub");
		Command("send " + Top + " OnClickQuittingClubYes");
		EngineHost.Run(1f);
		Assert.True(Active(Top + "/windowResultQuitClub"));
		Assert.Equal(0, FanclubFlag(server, "100002", "cha_miy"));
		Assert.Empty(EngineHost.Exceptions);
	}
}
