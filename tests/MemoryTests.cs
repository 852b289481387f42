// 記憶の回廊: CG・シナリオ・サウンドのギャラリー (マイルームの思い出ウィンドウから)
using System.Linq;
using GameManager;
using UnityEngine;
using Utage;
using Xunit;

public class MemoryTests : ServerTest
{
	// ログインしたプレイヤーのマイルーム (遷移してきたことにする) から思い出ウィンドウのボタンで開く
	void OpenMemory(string button, string scene) {
		// Logs in to MyRoom and presses a memory-window button. It runs 3 seconds for the scene
		// change, then checks the scene and that no exceptions were thrown.
		OpenMyRoom();
		Command("send Scene_MyRoom " + button);
		EngineHost.Run(3f);
		Assert.Equal(scene, Application.loadedLevelName);
		Assert.Empty(EngineHost.Exceptions);
	}

	/// <summary>
	/// Returns the one direct child with this name. Single throws when no child or more than one
	/// child has it.
	/// </summary>
	static GameObject Item(string grid, string name) {
		return Program.Find(grid).transform.Cast<Transform>().Single(t => t.name == name).gameObject;
	}

	/// <summary>
	/// Reads the integer shown by a graphic-font number object.
	/// </summary>
	static int Number(string path) {
		return Program.Find(path).GetComponent<CreateGraphicFontNumberObjectForNGUIScript>().ValueForInt;
	}

	[Fact]
	public void CgGalleryShowsUnlockedCgsOpensOneAndReportsTheEnd() {
		OpenMemory("OnClickMemoryWindowCg", "Scene_MemoryCG");
		const string grid = "Scene_MemoryCG/cgGallery/uigrid";
		Assert.Equal(3, Program.Find(grid).transform.childCount);
		// 差分 2 枚のうち 1 枚が開いている CG、開いていない CG は押せず絵も出ない
		Assert.Equal("1", Label(grid + "/0/CGNum"));
		Assert.Equal("2", Label(grid + "/0/CGMaxNum"));
		Assert.True(Item(grid, "0").GetComponent<UIButtonMessage>().enabled);
		Assert.False(Item(grid, "2").GetComponent<UIButtonMessage>().enabled);
		// A locked CG is drawn with alpha 0, so its picture does not show.
		Assert.Equal(0f, Program.Find(grid + "/2/Texture").GetComponent<Sprite2D>().LocalAlpha);
		// The rate counts variants across the gallery: 2 unlocked out of 4 in total.
		Assert.Equal(2, Number("Scene_MemoryCG/cgGallery/cgRateNow"));
		Assert.Equal(4, Number("Scene_MemoryCG/cgGallery/cgRateMax"));

		Assert.False(Active("Scene_MemoryCG/CgView"));
		// OnTap takes the tapped grid entry's path as its argument. Entry 1 opens cg_hal_02 in the
		// viewer and hides the gallery UI.
		Command("send Scene_MemoryCG/cgGallery OnTap " + grid + "/1");
		EngineHost.Run(0.5f);
		UtageUiCgGalleryViewer viewer = Program.Find("Scene_MemoryCG/CgView").GetComponent<UtageUiCgGalleryViewer>();
		Assert.Equal("cg_hal_02", viewer.Data.ThumbnailPath);
		Assert.True(Active("Scene_MemoryCG/CgView"));
		Assert.False(Active("Scene_MemoryCG/cgGallery/UI"));

		// 戻ると終わりを伝え、新しい CG は新しくなくなる
		Assert.Contains("cg_hal_02", server.FindPlayer("100001").NewMemories);
		Command("send Scene_MemoryCG/CgView Back");
		EngineHost.Run(0.5f);
		Command("send Scene_MemoryCG/cgGallery ReturnButton");
		EngineHost.Run(2f);
		Assert.Equal("Scene_MyRoom", Application.loadedLevelName);
		Assert.Empty(server.FindPlayer("100001").NewMemories);
	}

	// ヒロインのタブはそのヒロインの CG だけ、CG の思い出が開いていなければ閉じた表示。サブストーリーはいつも開いている
	[Fact]
	public void CgGalleryTabsFilterByHeroineAndStory() {
		OpenMemory("OnClickMemoryWindowCg", "Scene_MemoryCG");
		Assert.False(Active("Scene_MemoryCG/cgGallery/NotOpenCG"));
		Command("send Scene_MemoryCG/cgGallery MiyuButtonTap");
		EngineHost.Run(0.5f);
		// The Miyu tab holds one entry, named 3, and shows the closed mark together with her
		// character sprite.
		Assert.Equal("3", Program.Find("Scene_MemoryCG/cgGallery/uigrid").transform.Cast<Transform>().Single().name);
		Assert.True(Active("Scene_MemoryCG/cgGallery/NotOpenCG"));
		Assert.Equal("chara_miy", Program.Find("Scene_MemoryCG/cgGallery/CharacterSprite").GetComponent<UISprite>().spriteName);
		Command("send Scene_MemoryCG/cgGallery SideStoryButtonTap");
		EngineHost.Run(0.5f);
		// The side-story tab hides both the closed mark and the rate.
		Assert.False(Active("Scene_MemoryCG/cgGallery/NotOpenCG"));
		Assert.False(Active("Scene_MemoryCG/cgGallery/cgRate"));
	}

	[Fact]
	public void ScenarioGalleryListsChaptersAndReplaysAReadOne() {
		server.FindPlayer("100001").Heroines["cha_hal"].ClearFlag = 0;	//今の話はまだ読み終えていない
		OpenMemory("OnClickMemoryWindowScenario", "Scene_MemoryScenario");
		const string grid = "Scene_MemoryScenario/scenearioGallery/uigrid";
		// 遙香: 2 話まで見た (読んだ)、親密度 4 なので 3 話が New、4 話はまだ、5 話は読んでいない
		Assert.Equal(2, Number("Scene_MemoryScenario/scenearioGallery/scenarioRateNow"));
		Assert.Equal(5, Number("Scene_MemoryScenario/scenearioGallery/scenarioRateMax"));
		Assert.Equal("第1話 桜の下で", Label(grid + "/1/ScenarioName"));
		Assert.True(Program.Find(grid + "/3/ButtonWaitReadingBG").GetComponent<UIButton>().isEnabled);
		Assert.False(Program.Find(grid + "/4/ButtonWaitReadingBG").GetComponent<UIButton>().isEnabled);
		Assert.Equal(0.6f, Program.Find(grid + "/5/ScenarioName").GetComponent<UILabel>().color.a, 3);

		// Replaying a read chapter plays w_hal001 in gallery mode with the gallery UI hidden.
		// After AdvEngine.PlaySeconds the UI is back and the scene has not changed.
		Command("send " + grid + "/1 OnTap");
		EngineHost.Run(1.5f);
		AdvEngine engine = TextAdvManagerScript.instance.AdvEngine;
		Assert.Equal("w_hal001", engine.Played.Last());
		Assert.True(engine.IsSceneGallery);
		Assert.False(Active("Scene_MemoryScenario/scenearioGallery/UI"));
		EngineHost.Run(AdvEngine.PlaySeconds);
		Assert.True(Active("Scene_MemoryScenario/scenearioGallery/UI"));
		Assert.Equal("Scene_MemoryScenario", Application.loadedLevelName);

		// 美夢の章は遭遇表のとおり
		Command("send Scene_MemoryScenario/scenearioGallery MiyuButtonTap");
		EngineHost.Run(0.5f);
		// Miyu's episode 2 is entry 7 of the grid.
		Assert.Equal("第2話 屋上の秘密", Label(grid + "/7/ScenarioName"));
		Assert.Empty(EngineHost.Exceptions);
	}

	// サブストーリー: タブごとのシナリオ、サーバーが見たと言うもの (オープニング) だけ読んだ表示
	[Fact]
	public void ScenarioGallerySideStoriesFollowTheServersHistory() {
		OpenMemory("OnClickMemoryWindowScenario", "Scene_MemoryScenario");
		const string gallery = "Scene_MemoryScenario/scenearioGallery";
		Command("send " + gallery + " SideStoryButtonTap");
		EngineHost.Run(0.5f);
		// On the first side-story tab only the opening counts as read, so the rate is 1.
		Assert.Equal("入学式の朝", Label(gallery + "/uigrid/0/ScenarioName"));
		Assert.Equal(1, Number(gallery + "/scenarioRateNow"));
		// Tab 1 is the Valentine story. Its one entry, named 11, is unread, so the rate is 0.
		Command("send " + gallery + "/tabuigrid/1 OnTap");
		EngineHost.Run(0.5f);
		Assert.Equal("バレンタイン", Label(gallery + "/tabuigrid/1/TabName"));
		Assert.Equal("11", Program.Find(gallery + "/uigrid").transform.Cast<Transform>().Single().name);
		Assert.Equal(0, Number(gallery + "/scenarioRateNow"));
	}

	[Fact]
	public void SoundGalleryListsBgmAndVoicesAndPlaysOne() {
		OpenMemory("OnClickMemoryWindowSound", "Scene_MemorySound");
		const string gallery = "Scene_MemorySound/soundGallery";
		Assert.Equal(12, Program.Find(gallery + "/uigrid").transform.childCount);
		Assert.Equal("いつもの教室", Label(gallery + "/uigrid/1/SoundName"));
		Command("send " + gallery + " OnTap " + gallery + "/uigrid/1");
		EngineHost.Run(0.5f);
		// Playing an entry sets the current BGM, starts the playing animation, and switches the
		// entry's background sprite.
		Assert.Equal("bgm_02", SoundManager.GetInstance().CurrentBgm);
		Assert.True(Active(gallery + "/SoundPlayAnime"));
		Assert.Equal("ui_kaisou_d_03", Program.Find(gallery + "/uigrid/1/OnBG").GetComponent<UISprite>().spriteName);

		// 遙香のボイス: サーバーが聞いたと言うものだけ押せる
		Command("send " + gallery + " SideBGMButtonTap");
		EngineHost.Run(0.5f);
		Assert.Equal("遙香", Label(gallery + "/tabuigrid/0/TabName"));
		// The voice tab for 遙香 lists entries 12 and 13. Only 12, the one the server reports as
		// heard, can be tapped.
		Assert.Equal(new[] { "12", "13" }, Program.Find(gallery + "/uigrid").transform.Cast<Transform>().Select(t => t.name));
		Assert.True(Item(gallery + "/uigrid", "12").GetComponent<UIButtonMessage>().enabled);
		Assert.False(Item(gallery + "/uigrid", "13").GetComponent<UIButtonMessage>().enabled);
		Command("send " + gallery + " OnTap " + gallery + "/uigrid/12");
		EngineHost.Run(0.5f);
		// A voice plays through the same current-BGM slot as the music does.
		Assert.Equal("v_hal_01", SoundManager.GetInstance().CurrentBgm);

		Command("send " + gallery + " ReturnButton");
		EngineHost.Run(2f);
		Assert.Equal("Scene_MyRoom", Application.loadedLevelName);
		Assert.Empty(EngineHost.Exceptions);
	}
}
