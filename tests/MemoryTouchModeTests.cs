// 回想のタッチモード: 衣装・場所・好感度を選んで、集めたリアクションでヒロインにもう一度触れる (マイルームの思い出ウィンドウから)
using System.Collections.Generic;
using System.Linq;
using GameManager;
using GameServer;
using UnityEngine;
using Xunit;

public class MemoryTouchModeTests : ServerTest
{
	/// <summary>
	/// Root path of the memory touch scene, used to build every command and label path.
	/// </summary>
	const string S = "Scene_MemoryTouchMode";

	// 遙香のリアクションを集めたプレイヤーのマイルームから、思い出ウィンドウのタッチのボタンで開く
	void OpenMemoryTouchMode() {
		// Four 遙香 reactions are added on the server before login, so her counts and head reactions
		// exist when the scene opens.
		server.FindPlayer("100001").TouchReactions.AddRange(new[] { "hal_t01_0301", "hal_t02_0301", "hal_t02_0302", "hal_t02_0401" });
		OpenMyRoom();
		Command("send Scene_MyRoom OnClickMemoryWindowTouch");
		EngineHost.Run(3f);
		Assert.Equal(S, Application.loadedLevelName);
	}

	static int Number(string path) {
		return Program.Find(path).GetComponent<CreateGraphicFontNumberObjectForNGUIScript>().ValueForInt;
	}

	/// <summary>
	/// Returns the single heroine model in the scene. Single throws when there is none or more than
	/// one.
	/// </summary>
	static LAppModelProxy Heroine() {
		return Object.FindObjectsOfType<LAppModelProxy>().Single();
	}

	// 回るリストを steps だけ送って OK
	static void Choose(string open, string rollList, int steps, string ok) {
		Command("send " + S + " " + open);
		EngineHost.Run(0.2f);
		for (int i = 0; i < steps; i++) Command("send " + S + "/" + rollList + "/RollList UICenterOnChild.NextCenterOn");
		Command("send " + S + " " + ok);
		EngineHost.Run(0.5f);
	}

	/// <summary>
	/// Reads a parameter that the scenario engine passes to the touch scenario.
	/// </summary>
	static object ScenarioParameter(string name) {
		return TextAdvManagerScript.instance.AdvEngine.Param.GetParameter(name);
	}

	[Fact]
	public void TouchModeMemoryChoosesCostumePlaceAndFavourAndTouchesHerAgain() {
		OpenMemoryTouchMode();
		// 遙香: 集めたリアクション 4 / 145、達成率 2%
		Assert.Equal(4, Number(S + "/oRecCount"));
		Assert.Equal(145, Number(S + "/oRecCountMax"));
		// 4 of 145 is about 2.76%, and the rate shown is 2.
		Assert.Equal(2, Number(S + "/RatePercent"));
		Assert.False(Active(S + "/oBlockWindow"));

		// 衣装: ウィンドウの間は隠れ、持っている衣装 (私服, 制服, 水着, メイド服) から水着を選ぶと着替えて出る
		Command("send " + S + " OnClicCostume");
		Assert.True(Active(S + "/ChangeCostumeWindow"));
		Assert.False(Heroine().GetVisible());
		Command("send " + S + " CancellButtonForChangeCostumeWindow");
		Assert.False(Active(S + "/ChangeCostumeWindow"));
		Assert.True(Heroine().GetVisible());
		// Two steps from 私服 pass 制服 and land on 水着, which loads the hal004 model.
		Choose("OnClicCostume", "rollListForNGUIScript", 2, "OKButtonForChangeCostumeWindow");
		Assert.Equal("夏の水着", Label(S + "/itemLabel"));
		Assert.Equal("live2d/01hal/hal004.model.json", Heroine().GetModel().ModelPath);

		// 場所と好感度 (本編を見終わった遙香は全部から選べる: 2つ目は 友達)
		Choose("OnClicLocation", "rollListForLoc", 1, "OKButtonForChangeLocationWindow");
		Assert.Equal("屋上", Label(S + "/LocLabel"));
		Choose("OnClicFavorab", "rollListForFav", 1, "OKButtonForChangeFavorabWindow");
		Assert.Equal("友達", Label(S + "/FavLabel"));

		// 頭に触れると、その好感度 (t02) で集めた頭のリアクションを順に台詞へ渡す
		Command("click 320 1000");
		EngineHost.Run(0.5f);
		Assert.Equal("TouchMode", TextAdvManagerScript.instance.AdvEngine.Played.Last());
		Assert.Equal("t02_0301", ScenarioParameter("touch_reaction_id"));
		Assert.Equal(4, ScenarioParameter("touch_lovelevel"));
		// Waiting 3 seconds lets the first reaction finish, so the second click passes the next
		// reaction, 0302.
		EngineHost.Run(3f);
		Command("click 320 1000");
		EngineHost.Run(0.5f);
		Assert.Equal("t02_0302", ScenarioParameter("touch_reaction_id"));
		Assert.Contains("history/start_touch_history.php EN_000", server.RequestLog);

		Command("send " + S + " ReturnButton");
		EngineHost.Run(2f);
		Assert.Equal("Scene_MyRoom", Application.loadedLevelName);
		Assert.Empty(EngineHost.Exceptions);
	}

	// リアクションを集めていないヒロインは閉じた表示で触れない。好感度は親密度までのものだけ、同じヒロインを選び直しても何もしない
	[Fact]
	public void HeroineWithoutReactionsIsClosedAndFavoursFollowHerLoveLevel() {
		OpenMemoryTouchMode();
		Command("send " + S + " onClicChara_02miy");
		Assert.True(Active(S + "/oBlockWindow"));
		// Miyu has no collected reactions, so the counts are 0 and no model is loaded.
		Assert.Equal(0, Number(S + "/oRecCount"));
		Assert.Equal(0, Number(S + "/RatePercent"));
		Assert.Empty(Object.FindObjectsOfType<LAppModelProxy>());
		Command("click 320 1000");
		EngineHost.Run(0.5f);
		// With no model, the click plays nothing new and the last scenario played is still Start.
		Assert.Equal("Start", TextAdvManagerScript.instance.AdvEngine.Played.Last());

		// 美夢は親密度 3: 顔見知りだけ (3つ以下なので並べ直して4つ)
		Command("send " + S + " OnClicFavorab");
		EngineHost.Run(0.2f);
		Assert.Equal(Enumerable.Repeat("顔見知り", 4), Program.Find(S + "/rollListForFav/RollList").transform.Cast<Transform>()
			.Select(t => t.Find("LocationNameLabel").GetComponent<UILabel>().text));

		// 遙香に戻ると開いた表示、もう一度遙香を選んでも読み込み直さない
		Command("send " + S + " onClicChara_01Hal");
		Assert.False(Active(S + "/oBlockWindow"));
		LAppModelProxy haruka = Heroine();
		Command("send " + S + " onClicChara_01Hal");
		// Choosing 遙香 again keeps the same model instance.
		Assert.Same(haruka, Heroine());
		Assert.Empty(EngineHost.Exceptions);
	}

	// 回想の記録: ヒロインと好感度のランクごとに集めたリアクション (部位と会話)、play_data の開いているかと達成率
	[Fact]
	public void ServerAnswersCollectedReactionsPerHeroineAndRank() {
		Player p = server.FindPlayer("100001");
		// Four reactions are added directly and the handler is called without the client, so the
		// answer can be checked field by field.
		p.TouchReactions.AddRange(new[] { "hal_t02_0301", "hal_t02_8021", "hal_t05_0701", "miy_t01_0401" });
		var form = new Dictionary<string, string> { ["player_id"] = "100001", ["get_playdata"] = "1" };
		var answer = server.Handle("history/start_touch_history.php", form);
		var list = answer["touch_datalist"].AsArray();
		// Reactions are grouped by heroine and rank, giving three groups. The hal_t02 group holds
		// both of its reactions, with types 3 and 8.
		Assert.Equal(new[] { "hal_t02", "hal_t05", "miy_t01" }, list.Select(e => (string)e["touch_key"]));
		Assert.Equal(new[] { 3, 8 }, list[0]["reaction_list"].AsArray().Select(r => (int)r["type"]));
		Assert.Equal("hal_t05_0701", (string)list[1]["reaction_list"][0]["reaction_key"]);
		// play_data marks 遙香 as open with a rate of 2, while a heroine with no reactions is marked
		// closed.
		Assert.Equal("1", (string)answer["play_data"]["cha_hal"]["memory_touch_flag"]);
		Assert.Equal("2", (string)answer["play_data"]["cha_hal"]["touch_percent"]);
		Assert.Equal("0", (string)answer["play_data"]["cha_sak"]["memory_touch_flag"]);

		// An unknown player id makes the same call answer EN_018.
		form["player_id"] = "999999";
		Assert.Equal("EN_018", (string)server.Handle("history/start_touch_history.php", form)["API_STATE"]);
	}
}
