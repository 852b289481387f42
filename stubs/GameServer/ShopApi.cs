// Stand-in for the game's PHP server: the calls of the shop
// (the item shop bought with coins, the coin products of the app store and the store's receipts).
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	/// <summary>
	/// What the shop sells (Data/shop.json): the client's stShopItemsParameters fields;
	/// Type 1 is a buy limit of Params1 per player; Sale is ShopItems_SaleStateType (0 on sale)
	/// </summary>
	public class ShopItem
	{
		public string ShopitemId { get; set; } = string.Empty;
		public string ShopitemKey { get; set; } = string.Empty;
		public string Name { get; set; } = string.Empty;
		public string Category { get; set; } = "0";
		public string Price { get; set; } = "0";
		public string ShopRemarks { get; set; } = string.Empty;
		public string ShortRemarks { get; set; } = string.Empty;
		public string Type { get; set; } = "0";
		public string Params1 { get; set; } = "0";
		public string Params2 { get; set; } = "0";
		public string StartDate { get; set; } = string.Empty;
		public string EndDate { get; set; } = string.Empty;
		public string Sort { get; set; } = "0";
		public int Sale { get; set; }
		// the items one purchase gives (one each)
		public List<string> ItemList { get; set; } = new List<string>();
	}

	/// <summary>
	/// Blank cells of a shop category: Space "1,3" (the client's space_list)
	/// </summary>
	public class ShopSpace
	{
		public int Category { get; set; }
		public string Space { get; set; } = string.Empty;
	}

	/// <summary>
	/// A coin product of the app store (the client's stBillngItemsParameters): Num coins for Price yen
	/// </summary>
	public class CoinProduct
	{
		public string Id { get; set; } = string.Empty;
		public string CoinKey { get; set; } = string.Empty;
		public string Num { get; set; } = "0";
		public string Price { get; set; } = "0";
		public string PaymentId { get; set; } = string.Empty;
	}

	public class ShopData
	{
		public List<ShopItem> ShopItems { get; set; } = new List<ShopItem>();
		public List<ShopSpace> Spaces { get; set; } = new List<ShopSpace>();
		public List<CoinProduct> Coins { get; set; } = new List<CoinProduct>();
		// items the shop sells that items.json does not hold
		public List<ItemData> Items { get; set; } = new List<ItemData>();
	}

	public partial class Server
	{
		public ShopData Shop { get; private set; }

		private void AddShopHandlers()
		{
			handlers["item/start_itemshop.php"] = StartItemShop;
			handlers["item/process_itemshop.php"] = ProcessItemShop;
			handlers["shop/start_shop.php"] = StartShop;
			handlers["shop/process_shop.php"] = ProcessShop;
			handlers["shop/start_coinshop.php"] = StartCoinShop;
		}

		//===============================================
		//	Item shop (Scene_Shop)
		//===============================================

		// -> the parts asked for (get_playerstatus, get_itemlist, get_playdata -> play_data),
		// shopitem_list [{shopitem_id, shopitem_key, name, category, price, shop_remarks, short_remarks, type, params1, params2,
		// start_date, end_date, sort, sale (number), purchase_num (number, this player's), item_list [{item_key}]}],
		// space_list [{category (number), space ("1,3" or "")}]
		private JsonObject StartItemShop(Request req)
		{
			Player p = FindPlayer(req["player_id"]);
			if (p == null) {
				return Error("EN_018");
			}
			JsonObject answer = AddShopRequested(Ok(), req, p);
			answer["shopitem_list"] = new JsonArray(Shop.ShopItems.Select(s => (JsonNode)new JsonObject {
				["shopitem_id"] = s.ShopitemId, ["shopitem_key"] = s.ShopitemKey, ["name"] = s.Name, ["category"] = s.Category,
				["price"] = s.Price, ["shop_remarks"] = s.ShopRemarks, ["short_remarks"] = s.ShortRemarks, ["type"] = s.Type,
				["params1"] = s.Params1, ["params2"] = s.Params2, ["start_date"] = s.StartDate, ["end_date"] = s.EndDate,
				["sort"] = s.Sort, ["sale"] = s.Sale, ["purchase_num"] = Purchases(p, s),
				["item_list"] = new JsonArray(s.ItemList.Select(k => (JsonNode)new JsonObject { ["item_key"] = k }).ToArray()),
			}).ToArray());
			answer["space_list"] = new JsonArray(Shop.Spaces.Select(s => (JsonNode)new JsonObject {
				["category"] = s.Category, ["space"] = s.Space,
			}).ToArray());
			return answer;
		}

		// shopitem_id, num -> the coins go (free coins first), the items come, the purchase is counted;
		// answers the parts asked for (get_playerstatus, get_itemlist, get_playdata) and item_list always (the minigame's
		// gold ticket window, shopitem_id 6, reads it without asking); unknown or not on sale -> EN_003; too few coins or the buy limit reached -> EN_014
		private JsonObject ProcessItemShop(Request req)
		{
			Player p = FindPlayer(req["player_id"]);
			if (p == null) {
				return Error("EN_018");
			}
			ShopItem item = Shop.ShopItems.FirstOrDefault(s => s.ShopitemId == req["shopitem_id"]);
			int num;
			if (item == null || item.Sale != 0 || !int.TryParse(req["num"], out num) || num <= 0) {
				return Error("EN_003");
			}
			int price = int.Parse(item.Price) * num;
			if (p.FreeCoin + p.PayCoin < price) {
				return Error("EN_014", "課金エラー", "コインが足りません。");
			}
			if (item.Type == "1" && Purchases(p, item) + num > int.Parse(item.Params1)) {
				return Error("EN_014", "課金エラー", "購入できる数を超えています。");
			}
			int free = System.Math.Min(p.FreeCoin, price);
			p.FreeCoin -= free;
			p.PayCoin -= price - free;
			foreach (string key in item.ItemList) {
				AddItem(p, key, num);
			}
			p.ShopPurchases[item.ShopitemId] = Purchases(p, item) + num;
			JsonObject answer = AddShopRequested(Ok(), req, p);
			answer["item_list"] = ItemList(p);
			return answer;
		}

		private static int Purchases(Player p, ShopItem item)
		{
			int count;
			p.ShopPurchases.TryGetValue(item.ShopitemId, out count);
			return count;
		}

		// the parts asked for, and play_data (Server.PlayData) for get_playdata
		private JsonObject AddShopRequested(JsonObject answer, Request req, Player p)
		{
			AddRequested(answer, req, p);
			if (req.Flag("get_playdata")) {
				answer["play_data"] = PlayData(p);
			}
			return answer;
		}

		//===============================================
		//	Shop tab of the item screen, and the app store's coins
		//===============================================

		// -> the parts asked for, item_list [{shopitem_id, item_key, category (the item's), name, remarks, shop_remarks, price,
		// num ("1"), unique_flag, params1, params2, params3}]: the shop items of one item on sale
		private JsonObject StartShop(Request req)
		{
			Player p = FindPlayer(req["player_id"]);
			if (p == null) {
				return Error("EN_018");
			}
			var list = new JsonArray();
			foreach (ShopItem s in Shop.ShopItems.Where(s => s.Sale == 0 && s.ItemList.Count == 1)) {
				ItemData item;
				if (!Items.TryGetValue(s.ItemList[0], out item)) {
					continue;
				}
				list.Add(new JsonObject {
					["shopitem_id"] = s.ShopitemId, ["item_key"] = item.ItemKey, ["category"] = item.Category, ["name"] = item.Name,
					["remarks"] = item.Remarks, ["shop_remarks"] = s.ShopRemarks, ["price"] = s.Price, ["num"] = "1",
					["unique_flag"] = item.UniqueFlag, ["params1"] = item.Params1, ["params2"] = item.Params2, ["params3"] = item.Params3,
				});
			}
			JsonObject answer = AddRequested(Ok(), req, p);
			answer["item_list"] = list;
			return answer;
		}

		// receipt (the stand-in store's receipt: the payment_id of the coin product paid for) -> the coins are added
		// as paid coins (and to the coin history); unknown receipt -> EN_013
		// without a receipt: shopitem_id, num -> a purchase with coins, as item/process_itemshop.php
		private JsonObject ProcessShop(Request req)
		{
			if (req["receipt"].Length == 0) {
				return ProcessItemShop(req);
			}
			Player p = FindPlayer(req["player_id"]);
			if (p == null) {
				return Error("EN_018");
			}
			CoinProduct coin = Shop.Coins.FirstOrDefault(c => c.PaymentId == req["receipt"]);
			if (coin == null) {
				return Error("EN_013", "課金不正エラー", "レシートが不正");
			}
			p.PayCoin += int.Parse(coin.Num);
			p.CoinHistory.Add(new CoinRecord { Date = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), Kind = "pay", Coin = int.Parse(coin.Num) });
			return AddRequested(Ok(), req, p);
		}

		// -> the parts asked for, coinlist [{id, coin_key, num, price, payment_id}]
		private JsonObject StartCoinShop(Request req)
		{
			Player p = FindPlayer(req["player_id"]);
			if (p == null) {
				return Error("EN_018");
			}
			JsonObject answer = AddRequested(Ok(), req, p);
			answer["coinlist"] = new JsonArray(Shop.Coins.Select(c => (JsonNode)new JsonObject {
				["id"] = c.Id, ["coin_key"] = c.CoinKey, ["num"] = c.Num, ["price"] = c.Price, ["payment_id"] = c.PaymentId,
			}).ToArray());
			return answer;
		}
	}
}
