// マイルームのウィンドウ: プレゼントボックス、コイン購入履歴、シリアルコード、お問い合わせ、友達招待
using System.Linq;
using GameManager;
using GameServer;
using UnityEngine;
using Xunit;

public class MyRoomWindowsTests : ServerTest
{
	const string Room = "Scene_MyRoom/";

	// お知らせは読んだプレイヤーでマイルームを開く
	Player OpenMyRoom() {
		Player p = server.FindPlayer("100001");
		p.InfoRead = 2;
		OpenMyRoom(p.PlayerId);
		return p;
	}

	static int Count(string path) {
		// Count adds up the children of every row under a grid, giving the number of entries
		// rather than the number of rows.
		return Program.Find(Room + path).transform.Cast<Transform>().Sum(row => row.childCount);
	}

	// 未受領は10件ずつのページ。最後のページより先へは進まない。1件・一括で受け取るとアイテムになり、受領済みに並ぶ
	[Fact]
	public void PresentBoxPagesReceivesOneOrAllAndListsReceived() {
		Player p = OpenMyRoom();
		// Eleven presents are added. The first page shows 10 and the second shows 2, so 12 are
		// unreceived in all.
		for (int i = 0; i < 11; i++) server.GivePresent(p, "itm_a006", 1, "お詫び");
		Command("send Scene_MyRoom OnClickPresent");
		EngineHost.Run(1f);
		Assert.Equal(10, Count("rootGridNotReceiptListContents"));
		Command("send " + Room + "objYajirushiIncriment OnClick");
		EngineHost.Run(1f);
		Assert.Equal(2, Count("rootGridNotReceiptListContents"));
		// The request log is cleared before the next tap on the last page. The page must then
		// still hold the same 2 entries.
		server.RequestLog.Clear();
		Command("send " + Room + "objYajirushiIncriment OnClick");
		EngineHost.Run(1f);
		Assert.Equal(2, Count("rootGridNotReceiptListContents"));

		// 1件だけ受け取る
		Command("send " + Room + "rootGridNotReceiptListContents/prefabGridLinePresent(Clone)/prefabPresentDetailNot(Clone)/ButtonReceiptIcon OnClick");
		EngineHost.Run(0.5f);
		Assert.Equal("プレゼントを受け取りました", Label(Room + "uiLabelPresentResultRecipt"));
		Assert.Single(p.Presents, x => x.Received);
		// After one present has been received, the bulk receipt takes the remaining 11, which is
		// the count the result message reports.
		Command("send Scene_MyRoom OnClickPackageReceipt");
		EngineHost.Run(0.5f);
		Assert.Equal("プレゼントを11件受け取りました\n", Label(Room + "uiLabelPresentResultRecipt"));
		Assert.Equal(13, p.Items["itm_a006"]);
		Assert.Equal(5, p.Items["itm_a001"]);
		Assert.All(p.Presents, x => Assert.True(x.Received));

		Command("send Scene_MyRoom OnClickButtonPresentResultReciptOk");
		EngineHost.Run(0.5f);
		Command("send Scene_MyRoom OnClickTabRecipt");
		EngineHost.Run(1f);
		// The received tab shows a first page of 10, and the unreceived list is now empty.
		Assert.Equal(10, Count("rootGridReceiptListContents"));
		Assert.Equal(0, Count("rootGridNotReceiptListContents"));
	}

	[Fact]
	public void CoinHistoryListsMonthsAndEachMonthsCoins() {
		OpenMyRoom();
		Command("send Scene_MyRoom CoinPurchaseHistoryButton");
		EngineHost.Run(0.5f);
		Transform months = Program.Find(Room + "gridCoinHistoryDate").transform;
		// Four months are listed, and the month is picked by its label text instead of its
		// position.
		Assert.Equal(4, months.childCount);
		Transform december = months.Cast<Transform>().First(m => m.Find("Years").GetComponent<UILabel>().text == "2016年12月");
		december.gameObject.SendMessage("OnClick");
		EngineHost.Run(0.5f);
		// The chosen month shows two detail rows, with paid and free totals given separately.
		Assert.Equal(2, Count("gridCoinHistoryDateDetail"));
		Assert.Equal("500コイン", Label(Room + "uiLabelCoinCountTotalPay"));
		Assert.Equal("30コイン", Label(Room + "uiLabelCoinCountTotalFree"));
	}

	// 履歴は12か月ずつのページ: 空でも開き、12か月ちょうどは1ページ (次へでも同じ12か月)、13か月目は2ページ目に1つ
	[Fact]
	public void CoinHistoryPagesTwelveMonthsEach() {
		Player p = OpenMyRoom();
		p.CoinHistory.Clear();
		// Each pass tops the history up to 0, 12 or 13 monthly records. Pressing next then expects
		// 0, 12 (there is no second page) and 1, which is 13 mod 12.
		foreach (int months in new[] { 0, 12, 13 }) {
			while (p.CoinHistory.Count < months) p.CoinHistory.Add(new CoinRecord { Date = (2000 + p.CoinHistory.Count) + "-01-01 00:00:00", Coin = 1 });
			Command("send Scene_MyRoom CoinPurchaseHistoryButton");
			EngineHost.Run(0.5f);
			Command("send Scene_MyRoom OnClickButtonPageNext Scene_MyRoom");
			Assert.Equal(months == 12 ? 12 : months % 12, Program.Find(Room + "gridCoinHistoryDate").transform.childCount);
		}
		Assert.Empty(EngineHost.Exceptions);
	}

	// 空のコードはサーバーへ送らず確認ウィンドウ、知らないコードと二度目はサーバーのメッセージで断られる
	[Fact]
	public void SerialCodeGivesRewardOnceAndEmptyOrUnknownIsRefused() {
		Player p = OpenMyRoom();
		Command("send Scene_MyRoom InputInvitationCodeButton");
		EngineHost.Run(0.5f);
		// An empty code opens the validation window, and the cleared request log shows that
		// nothing was sent.
		server.RequestLog.Clear();
		Command("send Scene_MyRoom OnClickButtonInputSerialCodeOk");
		Assert.True(Active(Room + "windowValidationEmptySerialCode"));
		Assert.Empty(server.RequestLog);

		Command("type " + Room + "uiInputSerialCode NOPE");
		Command("send Scene_MyRoom OnClickButtonInputSerialCodeOk");
		EngineHost.Run(0.5f);
		Assert.Equal("シリアルコードエラー", SystemWindowTitle());
		Command("send SystemWindowManagerScript/SystemWindow TouchOK");

		// A valid code grants 2 items. Submitting it again is refused with the server's message,
		// and the count stays at 2.
		Command("type " + Room + "uiInputSerialCode HARU2016");
		Command("send Scene_MyRoom OnClickButtonInputSerialCodeOk");
		EngineHost.Run(0.5f);
		Assert.Equal("体力回復ドリンク(大)を2個GETしました\n", Label(Room + "uiLabelResultAuthSerialCode"));
		Assert.Equal(2, p.Items["itm_a003"]);
		Command("send Scene_MyRoom OnClickButtonInputSerialCodeOk");
		EngineHost.Run(0.5f);
		Assert.Equal("このシリアルコードはすでに使われています。", SystemWindowManagerScript.instance.SystemWindow.MessageText.text);
		Assert.Equal(2, p.Items["itm_a003"]);
	}

	// お問い合わせ: ヘルプをプレイヤーのIDで開き、同意のチェックが無ければ送らない。送るとメールに招待コードが付く
	[Fact]
	public void InquiryOpensHelpWithPlayerIdAndMailsOnlyWhenAgreed() {
		OpenMyRoom();
		Command("send Scene_MyRoom ContactButton");
		EngineHost.Run(0.5f);
		Assert.True(Active(Room + "windowSelectInquiry"));
		Command("send Scene_MyRoom OnClickImpressions");
		EngineHost.Run(0.5f);
		// The help page opens in the web view with the player id in its query string.
		Assert.StartsWith(server.Address + "/webview/help.php?player_id=100001", WebViewManagerScript.instance.WebView.Url);
		Assert.Contains("ヘルプ", WebViewManagerScript.instance.WebView.Text);

		// Choosing the input form closes the web view.
		Command("send Scene_MyRoom OnClickInputInquiry");
		Assert.Null(WebViewManagerScript.instance.WebView);
		// Without the agreement toggle, the mail button only warns and opens no URL.
		int opened = Application.OpenedURLs.Count;
		Command("send Scene_MyRoom OnClickSendMail");
		Assert.True(Active(Room + "windowNotToggleCheckAgreement"));
		Assert.Equal(opened, Application.OpenedURLs.Count);
		Command("send " + Room + "uiToggleAgreement OnClick");
		Command("send Scene_MyRoom OnClickSendMail");
		// Once agreed, the mailto link carries the invite code in brackets.
		Assert.Contains(Application.OpenedURLs, u => u.StartsWith("mailto:") && System.Uri.UnescapeDataString(u).Contains("【HARUKA01】"));
	}

	[Fact]
	public void InviteFriendShowsInviteCodeAndSharesIt() {
		OpenMyRoom();
		Command("send Scene_MyRoom InviteFriendButton");
		EngineHost.Run(0.5f);
		// The invite code label is filled from the player's data.
		Assert.Equal("HARUKA01", Label(Room + "inviteCode"));
		// Sharing by mail puts the code in the mailto link, and the social button records a post
		// that contains it.
		Command("send Scene_MyRoom SendInviteFriendButton");
		Command("send Scene_MyRoom FacebookButton");
		Assert.Contains(Application.OpenedURLs, u => u.StartsWith("mailto:") && System.Uri.UnescapeDataString(u).Contains("招待コード：HARUKA01"));
		Assert.Contains("Facebook: HARUKA01", SocialConnector.Posted);
	}
}
