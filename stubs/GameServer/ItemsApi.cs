// Stand-in for the game's PHP server: the calls of the item screens that no other screen answers
// (the costume trade: costume pieces exchanged for costumes). The item list, using an item and the shop tab
// are answered by the calls the other screens share (item/start_item.php, item/process_item.php, shop/*.php).
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	/// <summary>
	/// A costume of the trade (Data/trade.json): FragmentPrice pieces of her costume piece item give Num of ItemKey
	/// (name, remarks, heroine and category are the item's)
	/// </summary>
	public class FragmentItem
	{
		public string FragmentItemId { get; set; } = string.Empty;
		public string ItemKey { get; set; } = string.Empty;
		public string FragmentPrice { get; set; } = "0";
		public string Num { get; set; } = "1";
	}

	public class TradeData
	{
		// presents, costume pieces and the costumes of the trade that the other data files do not hold
		public List<ItemData> Items { get; set; } = new List<ItemData>();
		public List<FragmentItem> FragmentItems { get; set; } = new List<FragmentItem>();
	}

	public partial class Server
	{
		// the item category of costume pieces (the client's Items_CategoryId.CostumePieces); params1 is the heroine
		private const string CostumePiecesCategory = "13";

		public TradeData Trade { get; private set; }

		private void AddItemsHandlers()
		{
			handlers["fragment/start_fragment.php"] = StartFragment;
			handlers["fragment/process_fragment.php"] = ProcessFragment;
		}

		//===============================================
		//	Costume trade (Scene_TradeShop)
		//===============================================

		// -> fragment_item_list [{fragment_item_id, item_key, name, shop_remarks, character_key, fragment_price, num,
		// category (number), sale_flag (number: 0 can be exchanged, 1 the player holds it)}],
		// play_data {cha_hal: {fragment_point (her costume pieces held)}, ...} when get_playdata is "1",
		// and the parts asked for (get_itemlist)
		private JsonObject StartFragment(Request req)
		{
			Player p = FindPlayer(req["player_id"]);
			if (p == null) {
				return Error("EN_018");
			}
			JsonObject answer = AddRequested(Ok(), req, p);
			answer["fragment_item_list"] = new JsonArray(Trade.FragmentItems.Select(f => {
				ItemData item = Items[f.ItemKey];
				return (JsonNode)new JsonObject {
					["fragment_item_id"] = f.FragmentItemId, ["item_key"] = f.ItemKey, ["name"] = item.Name,
					["shop_remarks"] = item.Remarks, ["character_key"] = item.Params1, ["fragment_price"] = f.FragmentPrice,
					["num"] = f.Num, ["category"] = int.Parse(item.Category), ["sale_flag"] = Held(p, f.ItemKey) > 0 ? 1 : 0,
				};
			}).ToArray());
			if (req.Flag("get_playdata")) {
				var playData = new JsonObject();
				foreach (string key in HeroineKeys) {
					playData[key] = new JsonObject { ["fragment_point"] = Held(p, PieceKey(key)).ToString() };
				}
				answer["play_data"] = playData;
			}
			return answer;
		}

		// fragment_item_id -> her costume pieces go down by fragment_price and the costume comes (num of it);
		// answers the parts asked for. Unknown id -> EN_003; too few pieces or the costume already held -> EN_004
		private JsonObject ProcessFragment(Request req)
		{
			Player p = FindPlayer(req["player_id"]);
			if (p == null) {
				return Error("EN_018");
			}
			FragmentItem f = Trade.FragmentItems.FirstOrDefault(x => x.FragmentItemId == req["fragment_item_id"]);
			if (f == null) {
				return Error("EN_003");
			}
			string piece = PieceKey(Items[f.ItemKey].Params1);
			int price = int.Parse(f.FragmentPrice);
			if (Held(p, piece) < price || Held(p, f.ItemKey) > 0) {
				return Error("EN_004", "交換エラー", "カケラが足りないか、すでに持っています。");
			}
			p.Items[piece] = Held(p, piece) - price;
			p.Items[f.ItemKey] = int.Parse(f.Num);
			return AddRequested(Ok(), req, p);
		}

		// the costume piece item of a heroine (cha_hal ...)
		private string PieceKey(string heroine)
		{
			ItemData item = Items.Values.FirstOrDefault(i => i.Category == CostumePiecesCategory && i.Params1 == heroine);
			return item != null ? item.ItemKey : string.Empty;
		}

		// moveitem_data {character_key, plus_probability} while an amulet works, else {} (item/start_item.php, adv/start_move.php)
		public static JsonObject MoveItemData(Player p)
		{
			return p.MoveItemCharacter.Length == 0 ? new JsonObject() : new JsonObject {
				["character_key"] = p.MoveItemCharacter, ["plus_probability"] = p.MoveItemPlus.ToString(),
			};
		}
	}
}
