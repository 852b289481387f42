// シナリオモード: ヒロインの章の再生と終わりの報告、オート・スキップ、新しいプレイヤーのチュートリアルのシナリオ
using System.Linq;
using GameManager;
using GameServer;
using UnityEngine;
using Xunit;

public class ScenarioModeTests : ServerTest
{
	/// <summary>
	/// The reward window lives under the system window manager, not in the scenario scene.
	/// </summary>
	const string RewardWindow = "SystemWindowManagerScript/windowGetScenarioClearRewardScript";

	/// <summary>
	/// This is the Utage engine owned by TextAdvManagerScript. Played lists the scenario keys it
	/// started, and the tests check the last one.
	/// </summary>
	static Utage.AdvEngine Engine {
		get { return TextAdvManagerScript.instance.AdvEngine; }
	}

	// マイルームにいるプレイヤーが、ロケーション移動の画面 (まだ作られていない) がするようにヒロインのシナリオへ進む
	void OpenScenario(CharacterType heroine, string playerId = "100001") {
		OpenMyRoom(playerId);
		// The encountered heroine decides which scenario the scene plays.
		GameParameterManegerScript.instance.PlayerParameters.EncountHeroineType = heroine;
		Command("send SceneManagerScript ChangeNextScene Scene_ScenarioMode");
		EngineHost.Run(1f);
		Assert.Equal("Scene_ScenarioMode", Application.loadedLevelName);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ChapterPlaysThenLevelMovesOnRewardShowsAndGameGoesBack() {
		Player p = server.FindPlayer("100001");
		// With level 0 the next chapter is the first, w_miy001.
		p.Heroines["cha_miy"].ScenarioLevel = 0;
		// The item count is read before playing, so the reward can be checked as exactly one more.
		int amulets = p.Items["itm_a001"];
		OpenScenario(CharacterType.Miyu);
		Assert.Equal("w_miy001", Engine.Played.Last());
		Assert.False(Engine.IsEndScenario);

		// PlaySeconds is how long a scenario plays. The extra 0.5 s lets the end report reach the
		// server.
		EngineHost.Run(Utage.AdvEngine.PlaySeconds + 0.5f);
		Assert.Equal(1, p.Heroines["cha_miy"].ScenarioLevel);
		Assert.Contains("w_miy001", p.NewMemories);	//シナリオの思い出に New で加わる
		Assert.Equal(amulets + 1, p.Items["itm_a001"]);
		// The client's copy of the level moves along with the server's.
		Assert.Equal(1, GameParameterManegerScript.instance.GetCharacterParameter(CharacterType.Miyu).ScenarioLevel);
		Assert.True(Active(RewardWindow));
		Assert.Equal("シナリオクリア報酬", Label(RewardWindow + "/titleLabel"));
		Assert.Equal("体力回復ドリンク(小)\n獲得！", Label(RewardWindow + "/messageLabel"));
		// The scene stays in scenario mode until the reward window's OK.
		Assert.Equal("Scene_ScenarioMode", Application.loadedLevelName);

		Command("send " + RewardWindow + " TouchOK");
		EngineHost.Run(1f);
		Assert.Equal("Scene_MyRoom", Application.loadedLevelName);

		// 次は2話
		OpenScenario(CharacterType.Miyu);
		// Level 1 now leads to chapter two.
		Assert.Equal("w_miy002", Engine.Played.Last());
	}

	[Fact]
	public void AutoAndSkipCheckBoxesFollowTheEngine() {
		OpenScenario(CharacterType.Haruka);
		CheckBox auto = Program.Find("Scene_ScenarioMode/checkAuto").GetComponent<CheckBox>();
		CheckBox skip = Program.Find("Scene_ScenarioMode/checkSkip").GetComponent<CheckBox>();
		Assert.False(auto.IsChecked);
		Assert.False(skip.IsChecked);

		// The button sets the engine's auto mode, and the check box follows the engine's state.
		Command("send Scene_ScenarioMode/AutoButton OnTapAuto");
		Assert.True(Engine.Config.IsAutoBrPage);
		Assert.True(auto.IsChecked);

		// スキップはオートを切る (逆も)
		Command("send Scene_ScenarioMode/SkipButton OnTapSkip");
		Assert.True(Engine.Config.IsSkip);
		Assert.False(Engine.Config.IsAutoBrPage);
		Assert.True(skip.IsChecked);
		Assert.False(auto.IsChecked);
		Command("send Scene_ScenarioMode/AutoButton OnTapAuto");
		Assert.False(Engine.Config.IsSkip);
		Assert.True(Engine.Config.IsAutoBrPage);
		Assert.False(skip.IsChecked);
		Assert.True(auto.IsChecked);
	}

	[Fact]
	public void NewPlayersTutorialScenarioLeadsToMyRoomTutorial() {
		// Registering a new player goes straight into the opening scenario, with no login or room.
		RegisterNewPlayer();
		Assert.Equal("Scene_ScenarioMode", Application.loadedLevelName);
		Assert.Equal("w_op", Engine.Played.Last());
		// UserId is the id the server gave at registration; it is used to find the new player's
		// record.
		Player p = server.FindPlayer(GameParameterManegerScript.instance.UserId);

		// After the opening scenario ends, the game moves to the consecutive-login scene and the
		// server's tutorial state advances.
		EngineHost.Run(Utage.AdvEngine.PlaySeconds + 1f);
		Assert.Equal("Scene_ContinuousLogin", Application.loadedLevelName);
		Assert.True(GameParameterManegerScript.instance.CheckTutorialFlg(TutorialFlgType.TutorialScenario));
		Assert.Equal((int)TutorialProgressState.FirstContinueLogin, p.Tutorial);

		Command("send SceneManagerScript ChangeNextScene Scene_MyRoom");
		EngineHost.Run(1.5f);
		// Only entering the room moves the tutorial on to FirstMyRoom and opens the tutorial
		// window.
		Assert.Equal((int)TutorialProgressState.FirstMyRoom, p.Tutorial);
		Assert.True(TutorialWindowManagerScript.instance.isOpend);
	}

	// 20話より先は20話。見たことのある章は進まず、報酬も無い (話数はサーバーのもの)
	[Fact]
	public void ChapterPastTheLastIsTheLastAndSeenChapterGivesNoReward() {
		server.FindPlayer("100001").Heroines["cha_hal"].ScenarioLevel = 20;
		// The client's level is set to match as well, so both sides agree that chapter 20 was
		// already seen.
		GameParameterManegerScript.instance.GetCharacterParameter(CharacterType.Haruka).ScenarioLevel = 20;
		OpenScenario(CharacterType.Haruka);
		Assert.Equal("w_hal020", Engine.Played.Last());
		EngineHost.Run(Utage.AdvEngine.PlaySeconds + 1.5f);
		Assert.Equal("Scene_MyRoom", Application.loadedLevelName);
		// A chapter already seen gives no reward window, so the game goes straight back to the
		// room.
		Assert.False(Active(RewardWindow));
		Assert.Equal(20, server.FindPlayer("100001").Heroines["cha_hal"].ScenarioLevel);
		Assert.Equal(20, GameParameterManegerScript.instance.GetCharacterParameter(CharacterType.Haruka).ScenarioLevel);
	}

	// キャンペーンのシナリオはそのキーで再生し、ヒロインの章は進まない
	[Fact]
	public void CampaignScenarioPlaysItsKey() {
		// With these set, the campaign key plays instead of the heroine's next chapter.
		GameParameterManegerScript.instance.IsPlayCampaignScenario = true;
		GameParameterManegerScript.instance.CampaignScenarioKey = "cp01_hal001";
		int level = server.FindPlayer("100001").Heroines["cha_hal"].ScenarioLevel;
		OpenScenario(CharacterType.Haruka);
		Assert.Equal("cp01_hal001", Engine.Played.Last());
		EngineHost.Run(Utage.AdvEngine.PlaySeconds + 1.5f);
		Assert.Equal("Scene_MyRoom", Application.loadedLevelName);
		Assert.Equal(level, server.FindPlayer("100001").Heroines["cha_hal"].ScenarioLevel);
	}

	// チュートリアルでタッチモードを終えたプレイヤー: 最初のシナリオの始めと終わりがサーバーに残る
	[Fact]
	public void TutorialFirstScenarioStartAndEndAreKept() {
		Player p = server.FindPlayer("100001");
		// At this tutorial state, opening a scenario moves the server to FirstPlayScenario before
		// the chapter plays.
		p.Tutorial = (int)TutorialProgressState.TouchModeEnd;
		OpenScenario(CharacterType.Haruka);
		Assert.Equal((int)TutorialProgressState.FirstPlayScenario, p.Tutorial);
		EngineHost.Run(Utage.AdvEngine.PlaySeconds + 0.5f);
		// The chapter has not been seen, so the reward window shows. Its OK moves the tutorial to
		// FirstPlayScenarioEnd.
		Command("send " + RewardWindow + " TouchOK");
		EngineHost.Run(1f);
		Assert.Equal((int)TutorialProgressState.FirstPlayScenarioEnd, p.Tutorial);
	}
}
