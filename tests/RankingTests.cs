// ランキングとプロフィール: プレイヤーのランキング、ヒロインのランキング、プロフィール、自分のプロフィールの着せ替え
using System.Linq;
using GameManager;
using GameServer;
using UnityEngine;
using Xunit;

public class RankingTests : ServerTest
{
	// マイルームから (応援部のランキングボタンのように) ランキングを開く
	void OpenRanking(string playerId = "100001") {
		OpenMyRoom(playerId);
		// ChangeNextScene is sent with the scene name as its argument, which is what the room's
		// ranking button does.
		Command("send SceneManagerScript ChangeNextScene Scene_Ranking");
		EngineHost.Run(2f);
		Assert.Equal("Scene_Ranking", Application.loadedLevelName);
		Assert.Empty(EngineHost.Exceptions);
	}

	// 表示しているセルの名前 (色の記号は除く)
	static string[] Names() {
		// GetComponentsInChildren returns cells in hierarchy order, and the tests compare that
		// order. HandleName is the name without the color markup the label adds.
		return Program.Find("Scene_Ranking/objGridRanking").GetComponentsInChildren<UserRankingCell>().Select(c => c.HandleName).ToArray();
	}

	// ドロップリストで選ぶ
	static void Sort(string value) {
		// The select command picks a drop-list entry by its text. The 0.5 s lets the ranking
		// request it triggers come back.
		Command("select Scene_Ranking/objSortDropListTouchMode " + value);
		EngineHost.Run(0.5f);
	}

	[Fact]
	public void PlayerRankingListsPlayersWithOwnRankInChosenSortAndTab() {
		OpenRanking();
		// 遙香の好感度: 1〜100位、自分 (5位) は赤
		Assert.Equal(new[] { "ファン01", "ファン06", "ファン11", "ファン16", "Haruka fan", "ファン21", "ファン26" }, Names());
		// Index 4 is the fifth cell, which matches the player's own rank of 5.
		UserRankingCell me = Program.Find("Scene_Ranking/objGridRanking").GetComponentsInChildren<UserRankingCell>()[4];
		// NGUI color markup wraps the player's own name in red on the label; Names() reads the
		// plain HandleName instead.
		Assert.Equal("[FF0000]Haruka fan[-]", me.transform.Find("handleNameLabel").GetComponent<UILabel>().text);
		Assert.Equal("1〜100位", Label("Scene_Ranking/uiLabelSortDropListTouchMode"));

		// 自分の順位: 自分を中心に取り直す
		Sort("自分の順位");
		Assert.Equal("自分の順位", Label("Scene_Ranking/uiLabelSortDropListTouchMode"));
		// Each log line is the request path followed by the API_STATE the server answered with; a
		// refused purchase in ShopTests answers EN_014.
		Assert.Equal("ranking/start_impression_ranking.php EN_000", server.RequestLog.Last());

		// 美夢のタブ (ボタンがタブを渡す)、ミニゲームのスコア
		Command("send Scene_Ranking UserRanking.OnClickSelectTabCharacter Scene_Ranking/tabBgButtons (1)");
		EngineHost.Run(0.5f);
		Assert.Equal(new[] { "ファン02", "ファン07", "ファン12", "ファン17", "ファン22", "ファン27", "Miyu fan" }, Names());
		Command("send Scene_Ranking UserRanking.OnClickButtonScoreRanking");
		EngineHost.Run(0.5f);
		// Switching to score ranking sends a different request. The cells then carry scores in
		// descending order.
		Assert.Equal("ranking/scroll_rungame_ranking.php EN_000", server.RequestLog.Last());
		Assert.Equal(new[] { 1470, 1320, 1170, 1020, 900, 870, 720 },
			Program.Find("Scene_Ranking/objGridRanking").GetComponentsInChildren<UserRankingCell>().Select(c => c.Score));
	}

	[Fact]
	public void HeroineRankingListsHeroinesByPoints() {
		// キャンペーンのトップ (シーンにスクリプトが無い) のランキングボタンがするように
		GameParameterManegerScript.instance.IsViewCampaignRanking = true;
		GameParameterManegerScript.instance.CommonCampaignParameters.CampaignKey = "cp001";
		OpenRanking();
		Command("send Scene_Ranking UserRanking.OnClickButtonCharaRanking");
		EngineHost.Run(0.5f);
		CharacterRankingCell[] cells = Program.Find("Scene_Ranking/gridCostumeRanking").GetComponentsInChildren<CharacterRankingCell>();
		Assert.Equal(new[] { CharacterType.Haruka, CharacterType.Miyu, CharacterType.Sakumi, CharacterType.Hibiki, CharacterType.Kyouko },
			cells.OrderBy(c => c.transform.localPosition.x).ThenByDescending(c => c.transform.localPosition.y).Select(c => c.CharacterKey));
		// Scores are sorted on their own, because the check above fixes the on-screen order by
		// position, not by score.
		Assert.Equal(new[] { 2685, 2315, 2205, 2115, 2025 }, cells.Select(c => c.Score).OrderByDescending(s => s));
		Assert.Equal("[f0009a]12時 30分[-]", Label("Scene_Ranking/uiLabelRankingUpdateTime"));
	}

	[Fact]
	public void ProfileOpensFromRankingAndReturnResumesIt() {
		OpenRanking();
		Sort("自分の順位");
		// Program.Find returns a single object, so this reaches one spawned cell, whose profile
		// shows as ファン01 below.
		Command("send Scene_Ranking/objGridRanking/cellPrefab(Clone) OnClickButton");
		Assert.Equal("確認", SystemWindowTitle());
		Command("send SystemWindowManagerScript/SystemWindow TouchOK");
		// Three seconds cover the scene change and the profile request.
		EngineHost.Run(3f);
		Assert.Equal("Scene_Profile", Application.loadedLevelName);
		Assert.Equal("ファン01", Label("Scene_Profile/nameLabel"));
		// 1960 is the rank-1 score. ServerRanksTiesAndUnranked gives another player these same
		// points to make a tie.
		Assert.Equal("1960pt", Label("Scene_Profile/balloonRoot/favoritePanelPrefab(Clone)/Haruka/Score"));
		Assert.Equal("1位", Label("Scene_Profile/balloonRoot/favoritePanelPrefab(Clone)/Haruka/Rank"));

		// 戻ると、離れたときの並びと範囲で続きから
		Command("send Scene_Profile OnClickReturnButton");
		EngineHost.Run(2f);
		Assert.Equal("Scene_Ranking", Application.loadedLevelName);
		Assert.Equal("自分の順位", Label("Scene_Ranking/uiLabelSortDropListTouchMode"));
		// The scroll request, not start, shows the list was resumed at the range it was left at,
		// under the same sort label.
		Assert.Equal("ranking/scroll_impression_ranking.php EN_000", server.RequestLog.Last());
		Assert.Equal(7, Names().Length);
		// The resume flag is cleared once it has been used, so a later visit starts fresh.
		Assert.False(GameParameterManegerScript.instance.RankingResumeFlag);
		Assert.Empty(EngineHost.Exceptions);
	}

	// マイルームのプロフィールボタンで自分のプロフィールを開く
	void OpenMyProfile() {
		OpenMyRoom();
		Command("send Scene_MyRoom OnClickProfile");
		EngineHost.Run(3f);
		Assert.Equal("Scene_Profile", Application.loadedLevelName);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void MyProfileChangesLookAndMessageKeptOnServer() {
		OpenMyProfile();
		Command("send Scene_Profile OnClickVisualButton");
		// 場所: 回るリストを一つ送って OK
		Command("send Scene_Profile OnClickLocationButton");
		// The roll list needs a short run to open before it can be moved.
		EngineHost.Run(0.2f);
		// NextCenterOn moves the roll list on by one entry; OK then takes the centered entry.
		Command("send Scene_Profile/rollListForLoc/RollList UICenterOnChild.NextCenterOn");
		Command("send Scene_Profile OnClickOKLocationButton");
		EngineHost.Run(0.5f);
		Assert.Equal("屋上", Label("Scene_Profile/LocLabel"));
		// 衣装と表情
		Command("send Scene_Profile OnClickCostumeButton");
		EngineHost.Run(0.2f);
		Command("send Scene_Profile/rollListForNGUIScript/RollList UICenterOnChild.NextCenterOn");
		Command("send Scene_Profile OnClickOKCostumeButton");
		Command("send Scene_Profile OnClickFaceButton");
		EngineHost.Run(0.2f);
		Command("send Scene_Profile/rollListForFace/RollList UICenterOnChild.NextCenterOn");
		Command("send Scene_Profile OnClickOKFaceButton");
		// The costume and face labels show the choices at once, before anything is saved.
		Assert.Equal("夏の水着", Label("Scene_Profile/itemLabel"));
		Assert.Equal("笑顔", Label("Scene_Profile/FaceLabel"));
		// 保存を確かめて OK
		Command("send Scene_Profile OnClickReturnMenuButton");
		Assert.Equal("確認", SystemWindowTitle());
		Command("send SystemWindowManagerScript/SystemWindow TouchOK");
		EngineHost.Run(0.5f);
		ProfileState look = server.FindPlayer("100001").Profile;
		// The server stores the look as keys for background, item, face and pose.
		Assert.Equal(new[] { "bac_a013", "itm_d026", "2", "1" }, new[] { look.BackcgKey, look.ItemKey, look.FaceKey, look.PauseKey });

		// ひとこと
		Command("send Scene_Profile OnClickSerifButton");
		Command("type Scene_Profile/serifInput また明日");
		// Closing the message input sends the text; no save confirmation is asked for it.
		Command("send Scene_Profile OnClickSerifReturnButton");
		EngineHost.Run(0.5f);
		Assert.Equal("また明日", server.FindPlayer("100001").Profile.Msg);
		Assert.Empty(EngineHost.Exceptions);
	}

	// キャンセルは選ぶ前に戻し、サーバーには送らない
	[Fact]
	public void CancelKeepsLookAndServer() {
		OpenMyProfile();
		Command("send Scene_Profile OnClickVisualButton");
		Command("send Scene_Profile OnClickPoseButton");
		EngineHost.Run(0.2f);
		Command("send Scene_Profile/rollListForPose/RollList UICenterOnChild.NextCenterOn");
		// Cancel puts the label back to the pose held before the list moved and closes the pose
		// window.
		Command("send Scene_Profile OnClickCancelPoseButton");
		Assert.Equal("立ち", Label("Scene_Profile/PoseLabel"));
		Assert.False(Active("Scene_Profile/ChangePoseWindow"));

		Command("send Scene_Profile OnClickLocationButton");
		EngineHost.Run(0.2f);
		Command("send Scene_Profile/rollListForLoc/RollList UICenterOnChild.NextCenterOn");
		Command("send Scene_Profile OnClickOKLocationButton");
		EngineHost.Run(0.5f);
		Command("send Scene_Profile OnClickReturnMenuButton");
		// Answering No to the save question drops the new location. The label goes back, and no
		// set_profile request is logged.
		Command("send SystemWindowManagerScript/SystemWindow TouchNo");
		EngineHost.Run(0.5f);
		Assert.Equal("教室", Label("Scene_Profile/LocLabel"));
		Assert.DoesNotContain(server.RequestLog, r => r.StartsWith("profile/set_profile.php"));
		Assert.Equal("bac_a012", server.FindPlayer("100001").Profile.BackcgKey);
	}

	// 居ないプレイヤーのプロフィールは知らせて前の画面へ
	[Fact]
	public void UnknownPlayerProfileSaysSoAndGoesBack() {
		// The profile scene loads the searched id; 999999 is not a player on the server.
		GameParameterManegerScript.instance.SetSearchUserID("999999");
		OpenMyRoom();
		Command("send SceneManagerScript ChangeNextScene Scene_Profile");
		EngineHost.Run(2f);
		Assert.Equal("確認", SystemWindowTitle());
		// The message comes from the server finding no player for that id.
		Assert.Equal("ユーザー情報がありませんでした。", SystemWindowManagerScript.instance.SystemWindow.MessageText.text);
		Command("send SystemWindowManagerScript/SystemWindow TouchOK");
		EngineHost.Run(1f);
		Assert.Equal("Scene_MyRoom", Application.loadedLevelName);
	}

	// 順位: 同点は同じ順位、点の無いプレイヤーは圏外 (-1)、範囲は head_no..tail_no
	[Fact]
	public void ServerRanksTiesAndUnranked() {
		// This matches the 1960 points of the rank-1 player, so player 100002 ties with them.
		server.FindPlayer("100002").Heroines["cha_hal"].ImpressionPoint = 1960;
		var form = new System.Collections.Generic.Dictionary<string, string> {
			["player_id"] = "100002", ["character_key"] = "cha_hal", ["head_no"] = "1", ["tail_no"] = "2",
		};
		// Handle calls the server's handler directly with the form, without going through HTTP.
		var answer = server.Handle("ranking/scroll_impression_ranking.php", form);
		// Tied players share rank 1, while default_rank keeps their list positions 1 and 2.
		Assert.Equal(new[] { 1, 1 }, answer["ranking_list"].AsArray().Select(r => (int)r["rank"]));
		Assert.Equal(new[] { 1, 2 }, answer["ranking_list"].AsArray().Select(r => (int)r["default_rank"]));
		// ranking_data is the asking player's own entry.
		Assert.Equal(1, (int)answer["ranking_data"]["rank"]);
		form["player_id"] = "100001";
		form["character_key"] = "cha_kyo";
		// Player 100001 has no points with cha_kyo, so its own entry comes back as -1, outside the
		// ranking.
		Assert.Equal(-1, (int)server.Handle("ranking/scroll_impression_ranking.php", form)["ranking_data"]["rank"]);
	}
}
