/// <summary>
/// ShopListItemPrefabScript.cs
/// ショップのリストの商品1つ (名前と値段。押すと購入確認ウィンドウ)
/// </summary>
using UnityEngine;
using GameManager;

public class ShopListItemPrefabScript : MonoBehaviour
{
	[SerializeField]
	private UILabel labelName;
	[SerializeField]
	private UILabel labelPrice;
	//売り切れ (買えない) の表示
	[SerializeField]
	private GameObject objSoldOut;
	[SerializeField]
	private UIButton button;

	private stShopItemsParameters itemParameter;
	public stShopItemsParameters ItemParameter { get { return itemParameter; } }

	/// <summary>
	/// 商品の見た目を作る (余白の商品は空)
	/// </summary>
	public void CreateView(stShopItemsParameters param) {
		itemParameter = param;
		// A blank entry gets empty labels. In NotBuyView it gets neither a sold-out mark nor an
		// enabled button.
		labelName.text = param.IsBlank ? string.Empty : param.ShopName;
		labelPrice.text = param.IsBlank ? string.Empty : param.CoinPrice.ToString() + "コイン";
		NotBuyView();
	}

	/// <summary>
	/// 買ったあとの見た目に戻す: 売っていないもの・買える数まで買ったものは押せない
	/// </summary>
	public void NotBuyView() {
		// A NumBuyLimit of 0 means no limit. With a limit of 3 and a PurchaseNum of 3, the item
		// counts as not on sale, so the sold-out mark shows and the button is disabled.
		bool isSale = !itemParameter.IsBlank
			&& itemParameter.ShopSalesState == ShopItems_SaleStateType.Sale
			&& (itemParameter.NumBuyLimit == 0 || itemParameter.PurchaseNum < itemParameter.NumBuyLimit);
		objSoldOut.SetActive(!itemParameter.IsBlank && !isSale);
		button.isEnabled = isSale;
	}

	//押されたら購入確認ウィンドウを開く (押せないときは何もしない)
	void OnClick() {
		// Checks the button's own state, so a disabled row never opens the purchase window.
		if (!button.isEnabled) {
			return;
		}
		ShopManagerScript.instance.OpenQuestionBuyWindow(this);
	}
}
