/// <summary>
/// BillingManagerScript.cs
/// 課金の管理 (ストアのレシートをサーバーへ送る)
/// </summary>
using System.Collections;
using UnityEngine;

namespace GameManager
{
	public class BillingManagerScript : SingletonMonoBehaviourScript<BillingManagerScript>
	{
		/// <summary>
		/// まだサーバーへ送っていないレシートをすべて送る
		/// </summary>
		public IEnumerator SendReceiptToServerALLCheck() {
			foreach (string receipt in Store.UnfinishedReceipts()) {
				while (!HttpAccessApiManagerScript.instance.AccessCheck()) {
					yield return null;
				}
				Hashtable param = new Hashtable();
				param.Add("receipt", receipt);
				HttpAccessApiManagerScript.instance.HttpAccessStart(HTTPAccessType.ProcessShop, param);
				while (!HttpAccessApiManagerScript.instance.AccessCheck()) {
					yield return null;
				}
				//受け付けられたら完了にする
				if (HttpAccessApiManagerScript.instance.GetDataToJson() != null) {
					Store.FinishReceipt(receipt);
				}
			}
		}
	}
}
