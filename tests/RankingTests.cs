// ランキングとプロフィール
using System.Linq;
using GameManager;
using GameServer;
using UnityEngine;
using Xunit;

public class RankingTests : ServerTest
{
	// マイルームから (応援部のランキングボタンのように) ランキングを開く
	void OpenRanking(string playerId = "100001") {
		PlayerPrefs.SetString("UserId", playerId);
		GameParameterManegerScript.instance.SetTutorialFlgALL();
		EngineHost.LoadFirstScene("Scene_MyRoom");
		EngineHost.Run(1.5f);
		Command("send SceneManagerScript ChangeNextScene Scene_Ranking");
		EngineHost.Run(2f);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void Explore() {
		OpenRanking();
		System.Console.WriteLine(string.Join("\n", logs));
		System.Console.WriteLine(string.Join("\n", server.RequestLog));
		System.Console.WriteLine(Command("dump Scene_Ranking"));
	}
}
