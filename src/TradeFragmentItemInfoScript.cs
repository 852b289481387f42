/*
 * Holds one item offered in the fragment trade shop, as properties that store whatever value they
 * are given. Nothing here checks or derives values, so rules such as the category codes listed on
 * Category are not enforced by this class. Being a MonoBehaviour, it is attached to a GameObject
 * rather than created with new.
 */
using UnityEngine;

// 交換屋さんのかけらのアイテム情報取得に使用するクラス
public class TradeFragmentItemInfoScript : MonoBehaviour
{
    private Texture2D texture2dItem;
    private int stockCount;
    private string fragment_item_id; // アイテム (トレード) ID
	private string item_key;         // アイテムキー
    private string fragmentItemName;
    private string shop_remarks;     // 説明文
	private string character_key;    // キャラID
    private int fragment_price;      // かけら数
    private int num;                // 交換済み数
    private int category;           // アイテムカテゴリー区分
    private int saleFlag;
	
    public int SaleFlag {
        get { return saleFlag;}
        set { saleFlag = value;}
    }

    public int StockCount {
        get { return stockCount; }
        set { stockCount = value; }
    }

    /// <summary>
    /// アイテムカテゴリー区分
    ///  1：コイン
    ///  2：かけら
    ///  3：プレミアムキャラ
    ///  4：通常キャラ
    ///  5：限定キャラ
    ///  6：アビリティ
    ///  7：ガチャチケット
    /// </summary>
    public int Category {
        // Accepts any int, not only the codes 1 to 7 listed above.
        get { return category; }
        set { category = value; }
    }

    public Texture2D Texture2dItem {
        get { return texture2dItem; }
        set { texture2dItem = value; }
    }

    /// <summary>
    /// アイテム(トレード)ID
    /// </summary>
    public string FragmentItemId {
        get { return fragment_item_id; }
        set { fragment_item_id = value; }
    }
	
	/// <summary>
	/// アイテムキー
	/// </summary>
	public string ItemKey
	{
		get { return item_key; }
		set { item_key = value; }
	}

    /// <summary>
    /// アイテム名
    /// </summary>
    public string Name
    {
        get { return fragmentItemName; }
        set { fragmentItemName = value; }
    }

    /// <summary>
    /// 説明文（交換時）
    /// </summary>
    public string ShopRemarks
    {
        get { return shop_remarks; }
        set { shop_remarks = value; }
    }
	
	/// <summary>
	/// キャラID
	/// </summary>
	public string CharacterKey
	{
		get { return character_key; }
		set { character_key = value; }
	}

    /// <summary>
    /// かけら数
    /// </summary>
    public int FragmentPrice
    {
        // The price and counts are plain ints with no bound check, so negative values are stored
        // as given.
        get { return fragment_price; }
        set { fragment_price = value; }
    }

    /// <summary>
    /// 交換済み数
    /// </summary>
    public int Num
    {
        get { return num; }
        // This traded count is not compared with StockCount anywhere in this class.
        set { num = value; }
    }

}
