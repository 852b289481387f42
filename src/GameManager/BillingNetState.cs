/// <summary>
/// BillingNetState.cs
/// 課金のストアとのやり取りの状態 (BillingManagerScript.billingNetState)
/// </summary>
namespace GameManager
{
	public enum BillingNetState {
		None,
		//ストアで課金できるか確認中
		WaitBillingCheck,
		BillingOK,
		BillingNG,
		//ストアに商品を問い合わせ中
		WaitLineUpShopList,
		//商品がそろい、買える
		Shopping,
		//ストアに買える商品が無い
		NotShoping,
		//購入の結果待ち
		WaitBuy,
		OKToBuy,
		CancellToBuy,
	}
}
