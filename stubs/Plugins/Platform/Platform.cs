// 端末の機能の代役 (stand-in): アプリ内課金のストア、SNS の共有、iOS の通知バッジ
using System.Collections.Generic;

// ストア (アプリ内課金) の代役: 払われたものは何も無い。変わるのはテストが自分で呼んだときだけ
public static class Store
{
	static readonly List<string> receipts = new List<string>();

	// サーバーへ送り終えていないレシート
	public static string[] UnfinishedReceipts() { return receipts.ToArray(); }
	public static void FinishReceipt(string receipt) { receipts.Remove(receipt); }
	// テスト専用: 支払いがあったことにする
	public static void AddReceiptForTest(string receipt) { receipts.Add(receipt); }

	// 購入を頼まれた商品 (頼まれた順)
	public static readonly List<string> PurchaseRequests = new List<string>();
	// この端末で課金できるか (できる)
	public static bool CanMakePayments() { return true; }
	// 商品の問い合わせ: 聞かれた商品をすべて売っている
	public static string[] RequestProducts(string[] productIds) { return productIds; }
	// 購入: 払われない (false)。レシートは増えない
	public static bool Purchase(string productId) { PurchaseRequests.Add(productId); return false; }
}

// SNS 共有の代役: 頼まれたものを記録し、ログに出す (Application.OpenURL の代役と同じく)
public static class SocialConnector
{
	public enum ServiceType { Twitter, Facebook, Line }
	public static readonly List<string> Posted = new List<string>();
	public static void PostMessage(ServiceType type, string text) { Posted.Add(type + ": " + text); UnityEngine.Debug.Log("PostMessage " + type + " " + text); }
}

// iOS の通知バッジ消去の代役
public static class IOSIconBadgeCleaner
{
	public static int CleanCount;
	public static void Clean() { CleanCount++; }
}
