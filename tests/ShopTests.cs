// ショップ: 商品のリスト、コインで買う、コインの購入 (ストアは払わない)
using System.Linq;
using GameManager;
using GameServer;
using UnityEngine;
using Xunit;

public class ShopTests : ServerTest
{
	/// <summary>
	/// The shop window is spawned at run time under ShopManagerScript, hence the "(Clone)" in its
	/// path.
	/// </summary>
	const string Window = "ShopManagerScript/CreateTargetParent/ShopWindowPrefab(Clone)";
	const string Billing = "BillingManagerScript/billingWindow";

	// マイルームのショップボタンからショップを開く (シーンデータでは閉じているウィンドウを閉じておく)
	Player OpenShop(string playerId = "100001") {
		OpenMyRoom(playerId);
		Command("send Scene_MyRoom ShopButton");
		EngineHost.Run(2f);
		Assert.Equal("Scene_Shop", Application.loadedLevelName);
		return server.FindPlayer(playerId);
	}

	static string[] Names(string grid) {
		// Casting the grid's transform lists its direct children in hierarchy order. Each child
		// must have a labelName child with a UILabel.
		return Program.Find(grid).transform.Cast<Transform>().Select(t => t.Find("labelName").GetComponent<UILabel>().text).ToArray();
	}

	static long CoinLabel(string window) {
		// The coin count is shown in a graphic font; ValueForLong reads the number it displays.
		return Program.Find(window + "/CoinValueView").GetComponent<CreateGraphicFontNumberObjectForNGUIScript>().ValueForLong;
	}

	static string Centered() {
		// Grid children are named by index ("0", "1", ...), so the centered name is the page
		// position.
		return Program.Find(Window + "/scrollView").GetComponent<UIScrollView>().centerOnChild.centeredObject.name;
	}

	// カテゴリごとにサーバーの商品が値段つきで並び、次へ・戻るで送る
	[Fact]
	public void CategoriesListServerItemsAndPage() {
		OpenShop();
		Assert.True(Active(Window + "/top"));
		Command("send " + Window + " ConsumableItemButton");
		Assert.False(Active(Window + "/top"));
		Assert.Equal(new[] { "体力回復ドリンク(小)", "体力回復ドリンク(中)", "体力回復ドリンク(大)", "福引券(銀)", "福引券(金)", "ルーペ", "体力回復ドリンクセット" }, Names(Window + "/uigrid"));
		Assert.Equal("250コイン", Label(Window + "/uigrid/2/labelPrice"));
		// Two Next presses move from "0" to "2", and Back returns to "1".
		Assert.Equal("0", Centered());
		Command("send " + Window + " NextButtonForShopList");
		Command("send " + Window + " NextButtonForShopList");
		Assert.Equal("2", Centered());
		Command("send " + Window + " BackButtonForShopList");
		Assert.Equal("1", Centered());

		Command("send " + Window + " PresentButton");
		Assert.Equal(new[] { "花束" }, Names(Window + "/uigrid"));
		Command("send " + Window + " ExpansionItemButton");
		Assert.Equal(new[] { "体力の上限+1" }, Names(Window + "/uigrid"));
		Command("send " + Window + " ScenarioButton");
		Assert.Equal(new[] { "遙香 第2話" }, Names(Window + "/uigrid"));
		Command("send " + Window + " CGButton");
		Assert.Equal(new[] { "遙香 CG1" }, Names(Window + "/uigrid"));
		Command("send " + Window + " LimitOpenItemButton");
		Assert.Equal(new[] { "体力回復ドリンク(大) 期間限定" }, Names(Window + "/uigrid"));
		Assert.Empty(EngineHost.Exceptions);
	}

	// 商品は sort の大きい順に並ぶ
	[Fact]
	public void ItemsAreOrderedBySortGreaterFirst() {
		// Sort is stored as a string. Setting it to "99" moves this item to the top of its
		// category.
		server.Shop.ShopItems.Single(s => s.ShopitemKey == "itm_a008").Sort = "99";
		OpenShop();
		Command("send " + Window + " ConsumableItemButton");
		Assert.Equal("ルーペ", Names(Window + "/uigrid")[0]);
	}

	// 商品を選ぶと購入確認、OK でサーバーがコインを取ってアイテムを足し、コインの表示が追い、完了ウィンドウが開く
	[Fact]
	public void BuyingWithCoinsTakesCoinsAndAddsItem() {
		Player p = OpenShop();
		Command("send " + Window + " ConsumableItemButton");
		Command("send " + Window + "/uigrid/0 OnClick");
		Assert.True(Active(Window + "/QuestionBuyWindow"));
		// The price is wrapped in NGUI color markup; the stock line shows the 3 held before
		// buying.
		Assert.Equal("[ffa000]100コイン[ffffff]で購入しますか？", Label(Window + "/MessageTextForQuestionBuyItemWindow"));
		Assert.Equal("3個", Label(Window + "/StockCountForQuestionBuyItemWindow"));
		Command("send " + Window + " OKButtonForQuestionBuyWindow");
		EngineHost.Run(0.5f);
		// The player starts with 300 free coins, so paying 100 leaves 200. The display and stock
		// count follow the server.
		Assert.Equal(200, p.FreeCoin);
		Assert.Equal(4, p.Items["itm_a001"]);
		Assert.Equal(200, CoinLabel(Window));
		Assert.True(Active(Window + "/QuestionOKBuyWindow"));
		Assert.Equal("4個", Label(Window + "/StockCountForQuestionBuyItemWindow"));
		Command("send " + Window + " OKButtonForQuestionOKBuyWindow");
		Assert.False(Active(Window + "/QuestionOKBuyWindow"));
		Assert.False(Active(Window + "/QuestionBuyWindow"));
		Assert.Empty(EngineHost.Exceptions);
	}

	// コインの購入: 商品と規約が出る。買おうとするとストアに届くが払われず、コインは増えず、そう伝えて使い続けられる
	[Fact]
	public void CoinStoreListsProductsAndTermsAndPurchaseStaysUnpaid() {
		Player p = OpenShop();
		Assert.False(Active(Billing + "/bg"));
		Command("send " + Window + " CoinChargeButton");
		EngineHost.Run(0.5f);
		Assert.True(Active(Billing + "/bg"));
		Assert.Equal(new[] { "50コイン", "250コイン", "1000コイン" }, Names(Billing + "/uigrid"));
		Assert.Equal("￥480", Label(Billing + "/uigrid/1/labelPrice"));
		Command("send " + Billing + " RuleButton");
		EngineHost.Run(0.5f);
		Assert.True(Active(Billing + "/ruleWindow"));
		Assert.Contains("資金決済法に基づく表示", Label(Billing + "/ruleText"));
		Command("send " + Billing + " ReturnButtonForRuleWindow");

		// The count is taken first, so the check shows exactly one new request reaching the store.
		int requests = Store.PurchaseRequests.Count;
		Command("send " + Billing + "/uigrid/1 OnClick");
		EngineHost.Run(0.5f);
		Assert.Equal(requests + 1, Store.PurchaseRequests.Count);
		// This is the product id of the second grid entry, the 250-coin product priced ¥480.
		Assert.Equal("jp.p31.coin250", Store.PurchaseRequests.Last());
		// The store never completes the payment, so the billing state stays at Shopping and an
		// error window is shown.
		Assert.Equal(BillingNetState.Shopping, BillingManagerScript.instance.billingNetState);
		Assert.Equal("アプリケーションエラー", SystemWindowTitle());
		Command("send SystemWindowManagerScript/SystemWindow TouchOK");
		EngineHost.Run(0.5f);
		Assert.Null(SystemWindowTitle());
		// Free plus paid coins stay at 300, the same as before the attempt.
		Assert.Equal(300, p.FreeCoin + p.PayCoin);
		Assert.Equal(300, CoinLabel(Billing));
		Assert.DoesNotContain(server.RequestLog, r => r.StartsWith("shop/process_shop.php"));

		Command("send " + Billing + " ReturnButton");
		EngineHost.Run(0.5f);
		Assert.False(Active(Billing + "/bg"));
		Assert.False(BillingManagerScript.instance.GetComponentInChildren<BillingWindowScript>().IsOpen);
		Assert.Empty(EngineHost.Exceptions);
	}

	// コインが足りなければ買わずにコイン購入の確認を出し、OK で課金ウィンドウへ
	[Fact]
	public void TooFewCoinsAsksToBuyCoins() {
		OpenShop("100002");
		// BillingManagerScript must already exist, because the charge prompt's OK opens its
		// window.
		Assert.NotNull(BillingManagerScript.instance);
		Command("send " + Window + " ConsumableItemButton");
		Command("send " + Window + "/uigrid/0 OnClick");
		// The log is cleared here, so only requests caused by the OK below are counted.
		server.RequestLog.Clear();
		Command("send " + Window + " OKButtonForQuestionBuyWindow");
		EngineHost.Run(0.5f);
		Assert.True(Active(Window + "/QuestionCoinChargeWindow"));
		Assert.False(Active(Window + "/QuestionOKBuyWindow"));
		// The shortage is found on the client, so no purchase request is sent at all.
		Assert.Empty(server.RequestLog);
		Command("send " + Window + " OKButtonForCoinQuestionCoinChargeWindow");
		EngineHost.Run(0.5f);
		Assert.False(Active(Window + "/QuestionCoinChargeWindow"));
		Assert.True(Active(Billing + "/bg"));
	}

	// 買える数に達した商品は押せない (買ったあとも)。本編シナリオは買うと無料の販売しない商品になる。サーバーも上限を断る
	[Fact]
	public void BuyLimitAndBoughtScenarioCannotBeBoughtAgain() {
		Player p = OpenShop();
		Command("send " + Window + " LimitOpenItemButton");
		Assert.False(Active(Window + "/uigrid/11/objSoldOut"));
		Command("send " + Window + "/uigrid/11 OnClick");
		Command("send " + Window + " OKButtonForQuestionBuyWindow");
		EngineHost.Run(0.5f);
		Command("send " + Window + " OKButtonForQuestionOKBuyWindow");
		// The purchase is counted under shop item id "12", the same id the direct server call
		// below uses.
		Assert.Equal(1, p.ShopPurchases["12"]);
		Assert.True(Active(Window + "/uigrid/11/objSoldOut"));
		Command("send " + Window + "/uigrid/11 OnClick");
		Assert.False(Active(Window + "/QuestionBuyWindow"));
		// Calling the handler directly skips the client's sold-out check, and the server still
		// refuses with EN_014.
		var again = server.Handle("item/process_itemshop.php", new System.Collections.Generic.Dictionary<string, string> {
			{ "player_id", "100001" }, { "shopitem_id", "12" }, { "num", "1" } });
		Assert.Equal("EN_014", (string)again["API_STATE"]);

		Command("send " + Window + " ScenarioButton");
		Command("send " + Window + "/uigrid/9 OnClick");
		Command("send " + Window + " OKButtonForQuestionBuyWindow");
		EngineHost.Run(0.5f);
		Command("send " + Window + " OKButtonForQuestionOKBuyWindow");
		// The extra 0.1 s lets the list refresh after closing, so the new price and sold-out mark
		// are shown.
		EngineHost.Run(0.1f);
		Assert.Equal(1, p.Items["itm_e001"]);
		Assert.Equal("0コイン", Label(Window + "/uigrid/9/labelPrice"));
		Assert.True(Active(Window + "/uigrid/9/objSoldOut"));
	}

	// ストアのレシートはサーバーが有料コインにし、送り終えたものは消える。知らないレシートは断られて残る
	[Fact]
	public void ReceiptsBecomePaidCoinsOnServer() {
		Player p = OpenShop();
		// One receipt names a known coin product and one names a product the server does not know.
		Store.AddReceiptForTest("jp.p31.coin050");
		Store.AddReceiptForTest("unknown");
		// The check is started by hand rather than waiting for the game to start it.
		BillingManagerScript.instance.StartCoroutine(BillingManagerScript.instance.SendReceiptToServerALLCheck());
		EngineHost.Run(1f);
		// The known receipt becomes 50 paid coins and is recorded in the coin history.
		Assert.Equal(50, p.PayCoin);
		Assert.Equal(50, p.CoinHistory.Last().Coin);
		Assert.Equal(new[] { "unknown" }, Store.UnfinishedReceipts());
		Assert.Equal("課金不正エラー", SystemWindowTitle());
		// Store is reached through static members, so the leftover receipt is finished here, where
		// later tests will not see it.
		Store.FinishReceipt("unknown");
	}
}
