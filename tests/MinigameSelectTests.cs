// ミニゲーム (その1): エリア・ステージ・賭けの選択、キャラクター選択、景品一覧、福引券
using GameManager;
using UnityEngine;
using Xunit;

public class MinigameSelectTests : ServerTest
{
	const string S = "Scene_MinigameStageSelect";

	// ミニゲームタイトル (スクリプトが無く空) のスタートボタンのようにエリア選択を開く
	void OpenStageSelect(string playerId = "100001", CheerleadingClubInfoScript.CharacterName heroine = CheerleadingClubInfoScript.CharacterName.遙香) {
		PlayerPrefs.SetString("UserId", playerId);
		GameParameterManegerScript.instance.PlayerParameters.MiniGameCharacterName = heroine;
		EngineHost.LoadFirstScene(S);
		EngineHost.Run(1f);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void StageAndBetAreKeptAndTheGameStarts() {
		server.FindPlayer("100001").Heroines["cha_hal"].RunPoint = 3;
		OpenStageSelect();
		Command("send " + S + "/Stage2 OnClick");
		Assert.True(Active(S + "/window (0)"));
		Command("send " + S + " OnClickBetButton3");
		Command("send " + S + " OnClickStageButton2");
		Assert.True(Active(S + "/window (2)"));
		Assert.Equal("3pt消費して商店街エリアの\nステージ2に行きますか？", Label(S + "/checkStageSelectLabel"));
		Assert.Equal("遙香の累計好感度　385", Label(S + "/checkStageSelectFavoriteLabel"));
		Command("send " + S + " OnClickCheckStageSelectWindowOk");
		EngineHost.Run(1f);
		var player = GameParameterManegerScript.instance.PlayerParameters;
		Assert.Equal(CheerleadingClubInfoScript.StageKind.商店街, player.MiniGameStageKind);
		Assert.Equal(2, player.MinigameStageCount);
		Assert.Equal(3, player.MiniGameBetPoint);
		Assert.Equal("Scene_Minigame", Application.loadedLevelName);
	}

	// 賭けられるのは持っている福引ptまで。無ければ福引券の窓が開く
	[Fact]
	public void BetsBeyondThePointsAreShutAndNoPointsOpensTheTickets() {
		server.FindPlayer("100001").Heroines["cha_hal"].RunPoint = 2;
		OpenStageSelect();
		Assert.True(Program.Find(S + "/betWindowButtons (1)").GetComponent<BoxCollider>().enabled);
		Assert.False(Program.Find(S + "/betWindowButtons (2)").GetComponent<BoxCollider>().enabled);
		Assert.False(Program.Find(S + "/betWindowButtons (4)").GetComponent<UIButton>().enabled);
		Assert.True(Program.Find(S + "/fukubikiPointEnable (1)").GetComponent<UISprite>().enabled);
		Assert.False(Program.Find(S + "/fukubikiPointEnable (2)").GetComponent<UISprite>().enabled);

		OpenStageSelect(heroine: CheerleadingClubInfoScript.CharacterName.美夢);
		Command("send " + S + "/Stage1 OnClick");
		Assert.False(Active(S + "/window (0)"));
		Assert.True(Active(S + "/window (3)"));
		Assert.Equal("[bd0000]福引Ptが足りません[-]", Label(S + "/selectTicketWindowLabel"));
	}

	[Fact]
	public void CharacterSelectStartsTheGameWithTheHeroine() {
		PlayerPrefs.SetString("UserId", "100001");
		EngineHost.LoadFirstScene("Scene_MinigameCharacterSelect");
		EngineHost.Run(1.5f);
		Assert.Empty(EngineHost.Exceptions);
		const string C = "Scene_MinigameCharacterSelect";
		Assert.True(Program.Find(C + "/characterButtonList (0)").GetComponent<BoxCollider>().enabled);
		Assert.False(Program.Find(C + "/characterButtonList (1)").GetComponent<BoxCollider>().enabled);
		Assert.False(Program.Find(C + "/window0_buttons (3)").GetComponent<BoxCollider>().enabled);
		Command("send " + C + " OnClickHaruka");
		Assert.True(Active(C + "/betPointWindow"));
		Command("send " + C + " OnClickBet2");
		Assert.Equal("2pt消費して遙香でプレイしますか？", Label(C + "/window1_MessageLabel"));
		Command("send " + C + " OnClickNextScene");
		EngineHost.Run(1f);
		var player = GameParameterManegerScript.instance.PlayerParameters;
		Assert.Equal(MiniGameModeKind.Campaign, player.MiniGameMode);
		Assert.Equal(CheerleadingClubInfoScript.CharacterName.遙香, player.MiniGameCharacterName);
		Assert.Equal(2, player.MiniGameBetPoint);
		Assert.Equal("Scene_Minigame", Application.loadedLevelName);
	}

	[Fact]
	public void RewardListShowsTheAreasStagesAndPages() {
		OpenStageSelect();
		Command("send " + S + "/Reward1 OnClick");
		EngineHost.Run(0.5f);
		string w = S + "/parent/getLotteryItemWindow(Clone)";
		Assert.Equal("学校エリア", Label(w + "/titleLabel"));
		Transform grid = Program.Find(w + "/uiGrid").transform;
		Assert.Equal(3, grid.childCount);
		Assert.Equal("【ステージ2】", grid.GetChild(1).Find("stageNoLabel").GetComponent<UILabel>().text);
		Assert.Equal("金賞\nワープ3", grid.GetChild(1).Find("goldItemLabel").GetComponent<UILabel>().text);
		UICenterOnChild center = grid.GetComponent<UICenterOnChild>();
		Command("send " + w + " OnTapNextItem");
		Command("send " + w + " OnTapNextItem");
		Assert.Equal(2, center.Index);
		Command("send " + w + " OnTapBeforeItem");
		Assert.Equal(1, center.Index);
	}

	[Fact]
	public void GoldTicketBringsThePointsBack() {
		OpenStageSelect(heroine: CheerleadingClubInfoScript.CharacterName.美夢);
		Command("send " + S + " OnClickTicketButton");
		Command("send " + S + " OnClickFukubikiUseGoldTicket");
		Assert.True(Active(S + "/window (4)"));
		Assert.Equal("[bd0000]福引券(金)を使いますか？[-]", Label(S + "/labelCheckUseTicketSummary"));
		Command("send " + S + " OnClickCheckFukubikiUse");
		EngineHost.Run(0.5f);
		Assert.True(Active(S + "/window (5)"));
		Assert.Equal("[904500]福引ポイントがMAX回復しました![-]", Label(S + "/labelUseTicketPlusPoint"));
		Assert.Equal(5, server.FindPlayer("100001").Heroines["cha_miy"].RunPoint);
		Assert.Equal(0, server.FindPlayer("100001").Items["itm_a007"]);
		Assert.True(Program.Find(S + "/betWindowButtons (4)").GetComponent<BoxCollider>().enabled);
	}

	// 初期データの福引ptも上限 (5) まで: 金の福引券が見えて効く
	[Fact]
	public void SeededPointsStayWithinTheMaximum() {
		foreach (var p in server.Players.Values)
			foreach (var h in p.Heroines.Values) Assert.InRange(h.RunPoint, 0, 5);
	}

	// 券が無ければ使えない印が出て、それでも使うとサーバーが断る
	[Fact]
	public void WithoutTicketTheWindowSaysSoAndTheServerRefuses() {
		OpenStageSelect("100002");
		Command("send " + S + " OnClickTicketButton");
		Assert.True(Active(S + "/objTicketGoldDisable"));
		Assert.False(Active(S + "/objTicketGoldEnable"));
		Assert.Equal("[000000]所持数  0枚[-]", Label(S + "/labelUseTicketCountGold"));
		Command("send " + S + " OnClickFukubikiUseGoldTicket");
		Command("send " + S + " OnClickCheckFukubikiUse");
		EngineHost.Run(0.5f);
		Assert.Equal("アイテムエラー", SystemWindowTitle());
		Assert.Equal(0, server.FindPlayer("100002").Heroines["cha_hal"].RunPoint);
	}
}
