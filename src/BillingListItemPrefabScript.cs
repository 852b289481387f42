/// <summary>
/// BillingListItemPrefabScript.cs
/// 課金ウィンドウのコインの商品1つ (コインの数と値段。押すとストアで買う)
/// </summary>
using UnityEngine;
using GameManager;

public class BillingListItemPrefabScript : MonoBehaviour
{
	[SerializeField]
	private UILabel labelName;
	[SerializeField]
	private UILabel labelPrice;

	private stBillngItemsParameters itemParameter;

	/// <summary>
	/// Keeps param so that OnClick can buy by its PaymentId later. The price label is the yen sign
	/// followed by YenPrice's plain ToString text.
	/// </summary>
	public void CreateView(stBillngItemsParameters param) {
		itemParameter = param;
		labelName.text = param.ShopName;
		labelPrice.text = "￥" + param.YenPrice.ToString();
	}

	//押されたらストアで買う
	void OnClick() {
		// Uses the parameter from the last CreateView call.
		BillingManagerScript.instance.buyBillingItem(itemParameter.PaymentId);
	}
}
