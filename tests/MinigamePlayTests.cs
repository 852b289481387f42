// ミニゲーム (その2): ステージを走る、コンティニュー、リザルト、デバッグ
using System.Linq;
using GameManager;
using MinigameManager;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class MinigamePlayTests : ServerTest
{
	const string M = "Scene_Minigame";
	readonly ITestOutputHelper output;
	public MinigamePlayTests(ITestOutputHelper output) { this.output = output; }

	void Play(int stage = 1, int bet = 1) {
		LogIn();
		server.FindPlayer("100001").Heroines["cha_hal"].RunPoint = 5;
		var player = GameParameterManegerScript.instance.PlayerParameters;
		player.MiniGameStageKind = CheerleadingClubInfoScript.StageKind.学校;
		player.MinigameStageCount = stage;
		player.MiniGameBetPoint = bet;
		EngineHost.LoadFirstScene(M);
	}

	[Fact]
	public void Scratch() {
		Play();
		EngineHost.Run(0.1f);
		var om = MinigameObjectManager.instance;
		for (int k = 0; k < 3; k++) foreach (Transform t in om.objectParent[k].transform) { var b = t.GetComponent<BoxCollider2D>(); output.WriteLine($"{k} {t.name} {t.gameObject.activeInHierarchy} pos={t.position} size={b?.size} off={b?.offset} enabled={b?.enabled}"); }
		var ch = Object.FindObjectOfType<MinigameCharacter>();
		output.WriteLine($"chara {ch.transform.position} {ch.GetComponent<BoxCollider2D>().size} {ch.GetComponent<BoxCollider2D>().isTrigger} {ch.transform.lossyScale}");
		for (int i = 0; i < 40; i++) {
			EngineHost.Run(0.5f);
			var c = Object.FindObjectOfType<MinigameCharacter>();
			output.WriteLine($"{Time.time:0.0} {MinigameParameterManager.instance.StateGame} love={MinigameParameterManager.instance.LovePoint:0.0} score={MinigameParameterManager.instance.ScorePoint} items={MinigameParameterManager.instance.ItemCount} coins={MinigameParameterManager.instance.CoinCount} cam={MinigameMoveManager.instance.cameraObject.transform.localPosition.x:0} chara={(c==null?"-":c.transform.localPosition.ToString())} scene={Application.loadedLevelName}");
		}
		foreach (var e in EngineHost.Exceptions.Take(3)) output.WriteLine(e.ToString());
		foreach (var l in logs.Take(20)) output.WriteLine(l);
	}
}
