// アイテム: アイテム画面 (タブ・使う)、所持アイテム画面、コスプレ交換所
using System.Linq;
using GameManager;
using GameServer;
using UnityEngine;
using Xunit;

public class ItemsTests : ServerTest
{
	[Fact]
	public void Explore() {
		LogIn();
		EngineHost.LoadFirstScene("Scene_MyRoom");
		EngineHost.Run(1.5f);
		Command("send Scene_MyRoom ItemButton");
		EngineHost.Run(2f);
		Assert.Equal("Scene_Items", Application.loadedLevelName);
		System.Console.WriteLine(Command("dump Scene_Items"));
		System.Console.WriteLine(string.Join("\n", EngineHost.Exceptions.Select(e => e.ToString())));
	}
}
