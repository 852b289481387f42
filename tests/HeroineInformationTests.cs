// ヒロイン情報: 恋愛ゲージの表示、恋愛レベルの変更と結果ウィンドウ、初回シナリオクリアのお知らせ
using GameManager;
using UnityEngine;
using Xunit;

public class HeroineInformationTests : ServerTest
{
	const string Scene = "Scene_HeroineInformation";

	// ログインしたプレイヤーでヒロイン情報を開く
	void OpenHeroineInformation(string playerId = "100001") {
		// The player logs in first, then the scene is loaded directly.
		LogIn(playerId);
		EngineHost.LoadFirstScene(Scene);
		EngineHost.Run(1f);
		Assert.Empty(EngineHost.Exceptions);
	}

	// ヒロイン (CharacterKey の順) の恋愛ゲージの中
	static string Gauge(int heroine, string child = null) {
		// The result is the slider's path, or one of its children. For example, Gauge(0,
		// "clearIcon") gives Scene_HeroineInformation/sliderloveGauge (0)/clearIcon.
		return Scene + "/sliderloveGauge (" + heroine + ")" + (child != null ? "/" + child : "");
	}

	// マイルームからロケーションへ行き、そのサイドメニューから開くと、ヒロインごとの恋愛レベルと感情値をサーバーから出し、戻るで元の画面へ
	[Fact]
	public void ViewFromLocationMenuShowsEachHeroinesLoveGaugeAndReturnGoesBack() {
		OpenMyRoom();
		Command("send Scene_MyRoom LocationButton");
		// Five seconds are given for the location scene to load.
		EngineHost.Run(5f);
		Command("send Scene_LocationMove ClickHeroineInfoButton");
		EngineHost.Run(1.5f);
		Assert.Equal(Scene, Application.loadedLevelName);
		// Heroine 0 shows Lv.4 with 85/100, and heroine 1 shows Lv.3 with 40/100, each with its
		// own color code.
		Assert.Equal("[FF4500]Lv.4 友達[-]", Label(Gauge(0, "loveLevelNumberRight")));
		Assert.Equal("[FF4500]85/100[-]", Label(Gauge(0, "uiLabelLoveImpressionRight")));
		Assert.Equal("[0000FF]Lv.3 顔見[-]", Label(Gauge(1, "loveLevelNumberRight")));
		Assert.Equal("[0000FF]40/100[-]", Label(Gauge(1, "uiLabelLoveImpressionRight")));
		Assert.Equal(4, GameParameterManegerScript.instance.GetCharacterParameter(CharacterType.Haruka).LoveLevel);
		// The client parameters hold the loaded level 4 and the player's ActionPoint 10.
		Assert.Equal(10, GameParameterManegerScript.instance.PlayerParameters.ActionPoint);

		Command("send " + Scene + " ReturnButton");
		EngineHost.Run(1f);
		Assert.Equal("Scene_LocationMove", Application.loadedLevelName);
	}

	// スライダーで恋愛レベルを変えると更新ボタンが出て、更新するとサーバーが覚え、結果ウィンドウとパラメータが変わる
	[Fact]
	public void MovingSliderToNewLevelAndUpdatingKeepsItOnServer() {
		OpenHeroineInformation();
		Assert.False(Active(Scene + "/buttonUpdate"));
		// A value of 1 is the far end of the slider, which the update below stores as level 20.
		Command("slide " + Gauge(0) + " 1");
		Assert.True(Active(Scene + "/buttonUpdate"));
		// Return hides while an update is pending.
		Assert.False(Active(Scene + "/buttonReturn"));

		Command("send " + Scene + " UpdateButton");
		EngineHost.Run(1f);
		// The server keeps the new level as cha_hal's ImpressionLevel.
		Assert.Equal(20, server.FindPlayer("100001").Heroines["cha_hal"].ImpressionLevel);
		Assert.True(Active(Scene + "/updateLoveLevelResultWindow"));
		Assert.Equal("[ffffff]遙香の恋愛レベルをLv20に変更しました[-]\n", Label(Scene + "/updateLoveLevelResultWindow/Summary"));
		Assert.Equal(20, GameParameterManegerScript.instance.GetCharacterParameter(CharacterType.Haruka).LoveLevel);

		Command("send " + Scene + " OnPressOkUpdateLoveLevelResultWindow");
		Assert.False(Active(Scene + "/updateLoveLevelResultWindow"));
		Assert.False(Active(Scene + "/buttonUpdate"));
		Assert.True(Active(Scene + "/buttonReturn"));
	}

	// 恋愛ゲージ: シナリオをクリアしたヒロインだけ動かせ (クリアアイコン)、関係の境目に止まり、嫁 (最大) でフキダシが左へ向く
	[Fact]
	public void LoveGaugeStopsAtRelationshipBordersAndTurnsAtMax() {
		OpenHeroineInformation();
		Assert.True(Active(Gauge(0, "clearIcon")) && !Active(Gauge(0, "touchBlock")));
		Assert.True(!Active(Gauge(1, "clearIcon")) && Active(Gauge(1, "touchBlock")));

		Command("slide " + Gauge(0) + " 0.6");
		// A slide to 0.6 ends at 0.5, the Lv.10 親友 border, and 0.8 shows Lv.15 恋人.
		Assert.Equal(0.5f, Program.Find(Gauge(0)).GetComponent<UISlider>().value);
		Assert.Equal("[2E8B57]Lv.10 親友[-]", Label(Gauge(0, "loveLevelNumberRight")));
		Command("slide " + Gauge(0) + " 0.8");
		Assert.Equal("[FF1493]Lv.15 恋人[-]", Label(Gauge(0, "loveLevelNumberRight")));
		Assert.False(Active(Gauge(0, "fukidashiLeft")));
		Command("slide " + Gauge(0) + " 1");
		// At the maximum the bubble moves to the left side and uses its max variant.
		Assert.True(Active(Gauge(0, "fukidashiLeft")) && !Active(Gauge(0, "fukidashiRight")));
		Assert.True(Active(Gauge(0, "fukidashiMaxLeft")) && !Active(Gauge(0, "fukidashiLeftNormal")));
	}

	// 更新ボタンはレベルが本当に変わるときだけ: 同じ境目の中で動かしても、元のレベルに戻しても出ない
	[Fact]
	public void UpdateButtonOnlyWhereLevelReallyChanges() {
		OpenHeroineInformation();
		// A slide to 0.3 leaves the level as it was, so Update stays hidden, while 0.6 changes it.
		Command("slide " + Gauge(0) + " 0.3");
		Assert.False(Active(Scene + "/buttonUpdate"));
		Command("slide " + Gauge(0) + " 0.6");
		Assert.True(Active(Scene + "/buttonUpdate"));
		// Going back to 0.2 restores the original level, so Update hides and Return shows again.
		Command("slide " + Gauge(0) + " 0.2");
		Assert.False(Active(Scene + "/buttonUpdate"));
		Assert.True(Active(Scene + "/buttonReturn"));
	}

	// 初めてシナリオをクリアしたヒロインがいると一度だけお知らせが出る (クリアしたヒロインがいなければ出ず、あとで出る)
	[Fact]
	public void FirstScenarioClearMessageShowsOnceWhenAHeroineIsCleared() {
		OpenHeroineInformation("100002");
		// Player 100002 has no cleared heroine, so no message is shown.
		Assert.False(Active(Scene + "/objWindowScenarioCompleMessage"));

		// Two heroines are marked cleared on the server, and the message lists both joined by 、.
		server.FindPlayer("100002").Heroines["cha_miy"].ClearFlag = 1;
		server.FindPlayer("100002").Heroines["cha_sak"].ClearFlag = 1;
		OpenHeroineInformation("100002");
		Assert.True(Active(Scene + "/objWindowScenarioCompleMessage"));
		Assert.Equal("美夢、咲美をクリアしました。", Label(Scene + "/uiLabelWindowScenarioCompleMessage"));
		Command("send " + Scene + " OnClickButtonWindowScenarioCompleMessageOk");
		Assert.False(Active(Scene + "/objWindowScenarioCompleMessage"));

		// A third visit shows nothing, so after OK the message counts as already shown.
		OpenHeroineInformation("100002");
		Assert.False(Active(Scene + "/objWindowScenarioCompleMessage"));
	}
}
