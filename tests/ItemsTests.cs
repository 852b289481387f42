// アイテム: アイテム画面 (タブ・使う)、所持アイテム画面 (タブ・使う・お守りの確認)、コスプレ交換所 (カケラと衣装の交換)
using System.Linq;
using GameManager;
using GameServer;
using UnityEngine;
using Xunit;

public class ItemsTests : ServerTest
{
	/// <summary>
	/// Path prefixes for Command and Label. Status is a child object inside the item scene, while
	/// Stock and Trade are scene roots (Stock's name is spelled as the scene is).
	/// </summary>
	const string Status = "Scene_Items/ItemStatusView";
	const string Stock = "Scene_StockItmes";
	const string Trade = "Scene_TradeShop";

	// マイルームから (ボタンの無い画面はボタンがするように) 開く
	Player Open(string send, string scene, string playerId = "100001") {
		OpenMyRoom(playerId);
		Command(send);
		EngineHost.Run(2f);
		Assert.Equal(scene, Application.loadedLevelName);
		Assert.Empty(EngineHost.Exceptions);
		return server.FindPlayer(playerId);
	}

	/// <summary>
	/// Reads the labelName text of each direct child of a grid in child order, so assertions also
	/// check the order of the list.
	/// </summary>
	static string[] Names(string grid) {
		return Program.Find(grid).transform.Cast<Transform>().Select(t => t.Find("labelName").GetComponent<UILabel>().text).ToArray();
	}

	/// <summary>
	/// Reads the integer shown by a graphic-font number object at the given path.
	/// </summary>
	static int Value(string path) {
		return Program.Find(path).GetComponent<CreateGraphicFontNumberObjectForNGUIScript>().ValueForInt;
	}

	// アイテム画面: タブごとに持っているアイテムが並び、選んだものを使うとサーバーの在庫が減って体力が戻る
	[Fact]
	public void ItemsListByTabAndUseLowersStock() {
		Player p = Open("send Scene_MyRoom ItemButton", "Scene_Items");
		// Hp is lowered on the server after the scene has opened. The drink adds 3, so the
		// expected result after use is 5 + 3 = 8.
		p.Hp = 5;
		Assert.Equal(new[] { "体力回復ドリンク(小)", "福引券(銀)", "福引券(金)", "ルーペ", "遙香のおまじない", "美夢のおまじない(大)" }, Names("Scene_Items/uigrid"));
		Assert.Equal("体力が3回復します。", Label(Status + "/ExampleLabelForUseItemView"));
		Command("send Scene_Items PresentButton");
		EngineHost.Run(0.5f);
		Assert.Equal(new[] { "手作りクッキー" }, Names("Scene_Items/uigrid"));
		Command("send Scene_Items KosupureButton");
		EngineHost.Run(0.5f);
		// The costume tab lists 9 entries and the scenario CG tab lists none.
		Assert.Equal(9, Names("Scene_Items/uigrid").Length);
		Command("send Scene_Items ScenarioCGButton");
		EngineHost.Run(0.5f);
		Assert.Empty(Names("Scene_Items/uigrid"));

		// Switching back to the item tab makes the drink the selected item before Use is pressed.
		Command("send Scene_Items ItemButton");
		EngineHost.Run(0.5f);
		Command("send Scene_Items UseButton");
		Assert.True(Active(Status + "/IsUseIItemWindow"));
		Assert.Equal("体力を回復しますか?", Label(Status + "/QuestionUseItemLabel"));
		Command("send " + Status + " QuestionUseItemOKButton");
		EngineHost.Run(0.5f);
		Assert.True(Active(Status + "/OKUseItemwindow"));
		Assert.Equal("体力が回復しました!", Label(Status + "/OKUseItemLabel"));
		// The server stock of itm_a001 goes from 3 to 2, and the on-screen count shows the same 2.
		Assert.Equal(8, p.Hp);
		Assert.Equal(2, p.Items["itm_a001"]);
		Assert.Equal(2, Value(Status + "/NumNow_ValueViewForNoraml"));
	}

	// ショップのコインのタブは、コインの商品をコインストアと同じ円の値段で並べる
	[Fact]
	public void CoinTabShowsYenPrices() {
		Open("send Scene_MyRoom ItemButton", "Scene_Items");
		Command("send Scene_Items ShopButton");
		EngineHost.Run(1f);
		Command("send Scene_Items BuyCoinButton");
		EngineHost.Run(1f);
		// The labelNum texts of the coin items are yen prices, in grid order.
		Assert.Equal(new[] { "￥120", "￥480", "￥1800" }, Program.Find("Scene_Items/uigrid").transform.Cast<Transform>().Select(t => t.Find("labelNum").GetComponent<UILabel>().text));
	}

	// プレゼントは対象のヒロインの好感度を上げ、お守りはヒロインを送る。使い切ると一覧から消え、何も選ばれていなければ使えない
	[Fact]
	public void TargetedItemsGoToTheirHeroineAndNoneLeftCannotBeUsed() {
		Player p = Open("send Scene_MyRoom ItemButton", "Scene_Items");
		// Impression is read before the present is used, so the check after use can be computed
		// from it.
		int love = Server.Heroine(p, "cha_hal").Impression;
		// Child 4 of the grid is 遙香のおまじない, the fifth name in the list checked by the first test.
		// Using it sets MoveItemCharacter to cha_hal.
		Command("send Scene_Items ItemListItemOnTap Scene_Items/uigrid/4");
		Command("send Scene_Items UseButton");
		Command("send " + Status + " QuestionUseItemOKButton");
		EngineHost.Run(0.5f);
		Assert.Equal("遙香と出会いやすくなりました!", Label(Status + "/OKUseItemLabel"));
		Assert.Equal("cha_hal", p.MoveItemCharacter);

		Command("send Scene_Items PresentButton");
		EngineHost.Run(0.5f);
		Command("send Scene_Items UseButton");
		Command("send " + Status + " QuestionUseItemOKButton");
		EngineHost.Run(0.5f);
		// The present adds 5 to Impression, capped at 100. For example, a start of 97 gives 100,
		// not 102.
		Assert.Equal(System.Math.Min(100, love + 5), Server.Heroine(p, "cha_hal").Impression);
		Assert.Equal(0, p.Items["itm_c001"]);
		Assert.Empty(Names("Scene_Items/uigrid"));
		Command("send " + Status + " OKUseItemOKButton");
		// The request count is taken once the list is empty. Pressing Use with nothing selected
		// must open no window, and the unchanged count shows that no request was sent.
		int requests = server.RequestLog.Count;
		Command("send Scene_Items UseButton");
		EngineHost.Run(0.5f);
		Assert.False(Active(Status + "/IsUseIItemWindow"));
		Assert.Equal(requests, server.RequestLog.Count);
	}

	/// <summary>
	/// Reads the StockCount label of one item under the stock scene.
	/// </summary>
	static string StockCount(string item) {
		return Label(Stock + "/" + item + "/StockCount");
	}

	// 所持アイテム画面: タブごとに全アイテムと所持数が並び、アイテムのウィンドウから使うとサーバーの在庫が減る
	[Fact]
	public void StockTabsListStockAndItemWindowUsesIt() {
		Player p = Open("send SceneManagerScript ChangeNextScene Scene_StockItmes", Stock);
		p.Hp = 5;
		const string drink = "gridItemListUse/prefabGridLine(Clone)/prefabBaseItem(Clone)";
		// Counts are NGUI colour-tagged text, so the whole markup string is compared, not just the
		// number.
		Assert.Equal("[1e72fb]3個[-]", StockCount(drink));
		Assert.Equal("[1e72fb]0個[-]", StockCount("gridItemListUse/prefabGridLine(Clone)/prefabBaseItem(Clone)#1"));
		Command("send " + Stock + "/" + drink + "/ButtonItem OnClick");
		Assert.True(Active(Stock + "/windowItemStock"));
		Assert.Equal("[ff0000]体力回復ドリンク(小)[-]", Label(Stock + "/uiLabelItemStockName"));
		Assert.Equal("アイテムを使用しますか?", Label(Stock + "/uiLabelStockItemSummary"));
		Command("send " + Stock + " OnClickWindowUseItem");
		EngineHost.Run(0.5f);
		Assert.True(Active(Stock + "/windowResultUseItem"));
		Assert.Equal("体力が3回復しました", Label(Stock + "/uiLabelItemUseResult"));
		// The drink adds 3 to the Hp of 5 set above, giving 8.
		Assert.Equal(8, p.Hp);
		Command("send " + Stock + " OnClickWindowResultItemUseOk");
		EngineHost.Run(0.5f);
		// The on-screen count is checked after the result window's OK, when it shows the lowered
		// stock of 2.
		Assert.Equal("[1e72fb]2個[-]", StockCount(drink));

		Command("send " + Stock + " OnClickTabButtonPresent");
		EngineHost.Run(0.5f);
		Assert.True(Active(Stock + "/gridItemListPresent"));
		Assert.Equal("[1e72fb]1個[-]", StockCount("gridItemListPresent/prefabGridLine(Clone)/prefabBaseItem(Clone)#1"));
		Command("send " + Stock + " OnClickTabButtonCostumePlay");
		EngineHost.Run(2f);
		// On the costume tab only items with a stock above zero are kept, and they are compared by
		// item key rather than by label.
		Assert.Equal(new[] { "itm_d026", "itm_d031" }, Program.Find(Stock + "/gridItemListCostumePlay").GetComponentsInChildren<ItemBaseInfoScript>().Where(i => i.StockCount > 0).Select(i => i.ItemKey).ToArray());
		Command("send " + Stock + " OnClickTabButtonOther");
		EngineHost.Run(0.5f);
		Assert.Equal("[1e72fb]30個[-]", StockCount("gridItemListOther/prefabGridLine(Clone)/prefabBaseItem(Clone)"));
	}

	// お守りの効果が出ている間に別のお守りを使うときは、効いているヒロインを示して確かめてから使う
	[Fact]
	public void AmuletAsksWhileAnotherWorks() {
		// Set on the server before the scene opens, so the client starts with a cha_miy amulet
		// already in effect at 50.
		server.FindPlayer("100001").MoveItemCharacter = "cha_miy";
		server.FindPlayer("100001").MoveItemPlus = 50;
		Player p = Open("send SceneManagerScript ChangeNextScene Scene_StockItmes", Stock);
		Command("send " + Stock + "/gridItemListUse/prefabGridLine(Clone)#1/prefabBaseItem(Clone)/ButtonItem OnClick");
		Command("send " + Stock + " OnClickWindowUseItem");
		EngineHost.Run(0.5f);
		Assert.True(Active(Stock + "/windowCheckUseItemAmulet"));
		// The confirmation names the heroine whose amulet is in effect. Until OK, nothing changes:
		// MoveItemCharacter is still cha_miy.
		Assert.StartsWith("[ff0000]美夢のお守り効果が発動中です!", Label(Stock + "/uiLabelCheckUseItemAmulet"));
		Assert.Equal("cha_miy", p.MoveItemCharacter);
		Command("send " + Stock + " OnClickWindowCheckUseAmuletOk");
		EngineHost.Run(0.5f);
		Assert.Equal("遙香との遭遇率が50％になりました！", Label(Stock + "/uiLabelItemUseResult"));
		Assert.Equal("cha_hal", p.MoveItemCharacter);
		// After OK the 遙香 amulet is used up (stock 0) and replaces the one that was in effect.
		Assert.Equal(0, p.Items["itm_b001"]);
	}

	// 持っていないアイテムは所持していないウィンドウを開き、コスプレ衣装なら交換所へ行ける
	[Fact]
	public void ItemNotHeldLeadsToShopOrTrade() {
		Open("send SceneManagerScript ChangeNextScene Scene_StockItmes", Stock);
		// An item with zero stock opens the not-in-stock window instead of the item window, and
		// that window shows the shop button.
		Command("send " + Stock + "/gridItemListUse/prefabGridLine(Clone)/prefabBaseItem(Clone)#1/ButtonItem OnClick");
		Assert.True(Active(Stock + "/windowItemNotStock"));
		Assert.False(Active(Stock + "/windowItemStock"));
		Assert.True(Active(Stock + "/windowItemNotStock/GridButtons/ButtonShop"));
		Command("send " + Stock + " OnClickButtonNotStockItemCancel");
		Command("send " + Stock + " OnClickTabButtonCostumePlay");
		EngineHost.Run(2f);
		// A costume the player does not hold shows the exchange button in place of the shop
		// button, and that button leads to the trade scene.
		Command("send " + Stock + "/gridItemListCostumePlay/prefabGridLine(Clone)/prefabBaseItem(Clone)#2/ButtonItem OnClick");
		Assert.True(Active(Stock + "/windowItemNotStock/GridButtons/ButtonCostumePlayExchange"));
		Assert.False(Active(Stock + "/windowItemNotStock/GridButtons/ButtonShop"));
		Command("send " + Stock + " OnClickCostumePlayExchangeButton");
		EngineHost.Run(1.5f);
		Assert.Equal(Trade, Application.loadedLevelName);
	}

	// コスプレ交換所: ヒロインのカケラで衣装と交換すると、サーバーでカケラが衣装になり結果が出る
	[Fact]
	public void TradeExchangesPiecesForCostume() {
		Player p = Open("send Scene_MyRoom OnClickButtonShopExchange", Trade);
		const string pajamas = Trade + "/gridExchangeItemHaruka/prefabGridLine(Clone)/prefabExchangeItem(Clone)#2";
		Assert.Equal("30", Label(Trade + "/uiLabelFragmentStock"));
		// The first item in 遙香's grid already shows the ExchangeAlready mark when the scene opens.
		Assert.True(Active(Trade + "/gridExchangeItemHaruka/prefabGridLine(Clone)/prefabExchangeItem(Clone)/ExchangeAlready"));
		Assert.Equal("30カケラ", Label(pajamas + "/Enable/FragmentCount"));
		Command("send " + pajamas + "/Enable/ButtonItem OnClick");
		Assert.True(Active(Trade + "/windowItemInfo"));
		Assert.Equal("[ff0000]遙香のパジャマ[-]", Label(Trade + "/uiLabelItemExchangeName"));
		Command("send " + Trade + " OnClickExchangeOkButton");
		EngineHost.Run(0.5f);
		Assert.True(Active(Trade + "/windowResultExchangeItem"));
		// The result text contains a line break between the piece count and the costume name.
		Assert.Equal("遙香のカケラ「30個」と\n「遙香のパジャマ」を交換しました!", Label(Trade + "/uiLableResultExchangeSummary"));
		// The exchange spends all 30 pieces (30 to 0) and adds one 遙香のパジャマ on the server.
		Assert.Equal(0, p.Items["itm_f001"]);
		Assert.Equal(1, p.Items["itm_d036"]);
		Command("send " + Trade + " OnClickWindowResultExchangeItemOk");
		EngineHost.Run(0.5f);
		Assert.Equal("0", Label(Trade + "/uiLabelFragmentStock"));
		// After OK the piece count label shows 0 and the pajamas entry also shows the
		// ExchangeAlready mark.
		Assert.True(Active(pajamas + "/ExchangeAlready"));
	}

	// カケラが足りなければ交換できないウィンドウが開き、何も送らない
	[Fact]
	public void TooFewPiecesCannotExchange() {
		Player p = Open("send Scene_MyRoom OnClickButtonShopExchange", Trade);
		Command("send " + Trade + " OnClickTabButtonMiyu");
		EngineHost.Run(0.5f);
		// Miyu has 5 pieces. Her first item needs 10, so the not-enough window opens instead of
		// the item window and the server stock stays at 5.
		Assert.Equal("5", Label(Trade + "/uiLabelFragmentStock"));
		Command("send " + Trade + "/gridExchangeItemMiyu/prefabGridLine(Clone)/prefabExchangeItem(Clone)/Enable/ButtonItem OnClick");
		Assert.True(Active(Trade + "/windowNotExchangeFragmentItem"));
		Assert.False(Active(Trade + "/windowItemInfo"));
		Assert.Contains("交換必要数: [-][ff0000]10[-]", Label(Trade + "/uiLabelFragmentNotExchangeCount"));
		Assert.Equal(5, p.Items["itm_f002"]);
	}
}
