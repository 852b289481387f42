/// <summary>
/// ItemListItemPrefabScript.cs
/// アイテム画面のリストのアイテム1つ (名前と所持数・値段。押すと UIButtonMessage でアイテム画面へ)
/// </summary>
using UnityEngine;
using GameManager;

public class ItemListItemPrefabScript : MonoBehaviour
{
	[SerializeField]
	private UILabel labelName;
	//所持数 (ショップでは値段)
	[SerializeField]
	private UILabel labelNum;
	//選んでいるときの枠
	[SerializeField]
	private GameObject objSelect;

	private stItemsParameters itemParameter;
	public stItemsParameters ItemParameter { get { return itemParameter; } }

	/// <summary>
	/// アイテムの見た目を作る
	/// </summary>
	public void CreateView(stItemsParameters param, bool isBuy) {
		itemParameter = param;
		labelName.text = param.ItemName;
		// When not buying, the row shows the stock, e.g. 3 as "3個". When buying, a Coin category
		// item shows its yen price, e.g. "￥120", and any other item shows its coin price, e.g.
		// "50コイン".
		labelNum.text = !isBuy ? param.Num.ToString() + "個" : param.CategoryId == Items_CategoryId.Coin ? "￥" + param.YenPrice.ToString() : param.CoinPrice.ToString() + "コイン";
		// Clears the selection frame, so every freshly filled row starts unselected.
		Select(false);
	}

	/// <summary>
	/// 選んでいる表示の切り替え
	/// </summary>
	public void Select(bool isSelect) {
		objSelect.SetActive(isSelect);
	}
}
