/// <summary>
/// BillingManagerScript.cs
/// 課金の管理 (ストアのレシートをサーバーへ送る)
/// </summary>
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace GameManager
{
	public class BillingManagerScript : SingletonMonoBehaviourScript<BillingManagerScript>
	{
		/// <summary>
		/// まだサーバーへ送っていないレシートをすべて送る
		/// </summary>
		public IEnumerator SendReceiptToServerALLCheck() {
			// Receipts are sent one at a time, and the shared HTTP manager must be idle before and
			// after each one. A receipt whose response does not parse to JSON stays unfinished, so
			// a later call, such as CheckReceiptList, sends it again.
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

		//===============================================
		//	コインの購入
		//===============================================

		//課金ウィンドウ
		[SerializeField]
		private BillingWindowScript billingWindow;
		//コインの商品 (サーバーの coinlist)
		[SerializeField]
		private List<stBillngItemsParameters> billingShopList = new List<stBillngItemsParameters>();
		public List<stBillngItemsParameters> BillingShopList { get { return billingShopList; } }
		//ストアが売っている商品のID
		private List<string> validPaymentIds = new List<string>();
		//ストアとのやり取りの状態
		public BillingNetState billingNetState;

		/// <summary>
		/// 課金ウィンドウを開く (コインの商品をサーバーから取り、ストアに確かめてから)
		/// </summary>
		public void OpenWindow() {
			StartCoroutine(CoOpenWindow());
		}

		public void CloseWindow() {
			billingWindow.CloseWindow();
		}

		/// <summary>
		/// The steps are: fetch the coin list and the full player status, rebuild billingShopList,
		/// ask the store whether payments work, then ask which IDs it sells. If either store check
		/// fails, an EA_020 or EA_021 error window opens instead of the billing window. A null
		/// response or a missing coinlist stops here with no window at all.
		/// </summary>
		private IEnumerator CoOpenWindow() {
			Hashtable param = new Hashtable();
			param.Add("get_playerstatus", "1");
			HttpAccessApiManagerScript.instance.HttpAccessStart(HTTPAccessType.StartCoinShop, param, HttpAccessApiManagerScript.IndicatorViewType.DEFAULT);
			while (!HttpAccessApiManagerScript.instance.AccessCheck()) {
				yield return 0;
			}
			JSONObject json = HttpAccessApiManagerScript.instance.GetDataToJson();
			if (json == null) {
				yield break;
			}
			JSONObject coinlist = json.GetField("coinlist");
			if (coinlist == null || !GameParameterManegerScript.instance.SetPlayerStatusDataFromJson(json.GetField("playerstatus_data"), false)) {
				yield break;
			}
			// The list is cleared only after the response has checked out, so a failed request
			// keeps the previous list. Entries that CreateBillngItemJsonData rejects are dropped.
			billingShopList.Clear();
			for (int i = 0; i < coinlist.Count; i++) {
				stBillngItemsParameters item = new stBillngItemsParameters();
				if (item.CreateBillngItemJsonData(coinlist[i])) {
					billingShopList.Add(item);
				}
			}

			//ストアで課金できるか
			CheckBillingSupported();
			while (billingNetState == BillingNetState.WaitBillingCheck) {
				yield return 0;
			}
			if (billingNetState == BillingNetState.BillingNG) {
				yield return StartCoroutine(CoOpenErrorWindow(ErrorCode.EA_020));
				yield break;
			}
			//ストアに商品を問い合わせる
			string[] idArray = new string[billingShopList.Count];
			for (int i = 0; i < idArray.Length; i++) {
				idArray[i] = billingShopList[i].PaymentId;
			}
			CheckBillingList(idArray);
			while (billingNetState == BillingNetState.WaitLineUpShopList) {
				yield return 0;
			}
			if (billingNetState == BillingNetState.NotShoping) {
				yield return StartCoroutine(CoOpenErrorWindow(ErrorCode.EA_021));
				yield break;
			}
			billingWindow.OpenWindow();
		}

		/// <summary>
		/// ストアで課金できるか確かめる (結果は billingNetState)
		/// </summary>
		public void CheckBillingSupported() {
			// Store.CanMakePayments is called synchronously. When this method returns, the state
			// is already BillingOK or BillingNG, so the wait loop in CoOpenWindow ends at once.
			billingNetState = BillingNetState.WaitBillingCheck;
			billingNetState = Store.CanMakePayments() ? BillingNetState.BillingOK : BillingNetState.BillingNG;
		}

		/// <summary>
		/// ストアに商品を問い合わせる (問い合わせられたら true、結果は billingNetState)
		/// </summary>
		public bool CheckBillingList(string[] idArray) {
			// validPaymentIds is replaced by the IDs the store returns. For example, if three IDs
			// are sent and two come back, the state is Shopping and only those two pass
			// CheckBillingItem. The method returns true in every case.
			billingNetState = BillingNetState.WaitLineUpShopList;
			validPaymentIds = new List<string>(Store.RequestProducts(idArray));
			billingNetState = validPaymentIds.Count > 0 ? BillingNetState.Shopping : BillingNetState.NotShoping;
			return true;
		}

		/// <summary>
		/// ストアが売っている商品か
		/// </summary>
		public bool CheckBillingItem(string paymentId) {
			// Before CheckBillingList first runs, the list is empty, so every ID is rejected.
			return validPaymentIds.Contains(paymentId);
		}

		/// <summary>
		/// コインを買う: ストアで払われたらレシートをサーバーへ送る。払われなければそう伝える
		/// </summary>
		public void buyBillingItem(string paymentId) {
			StartCoroutine(CoBuyBillingItem(paymentId));
		}

		private IEnumerator CoBuyBillingItem(string paymentId) {
			billingNetState = BillingNetState.WaitBuy;
			// After a completed purchase, every unfinished receipt is sent, not just this one. On
			// failure the window is told through SendMessage. Either way the state returns to
			// Shopping, so the next purchase starts from the same state.
			billingNetState = Store.Purchase(paymentId) ? BillingNetState.OKToBuy : BillingNetState.CancellToBuy;
			if (billingNetState == BillingNetState.OKToBuy) {
				yield return StartCoroutine(SendReceiptToServerALLCheck());
			} else {
				billingWindow.SendMessage("NotBuyCoinForError");
			}
			billingNetState = BillingNetState.Shopping;
		}

		private IEnumerator CoOpenErrorWindow(ErrorCode code) {
			SystemWindowManagerScript.instance.OpenWindow(SystemMesssageManagerScript.instance.GetErrorCodeTitle(code), SystemMesssageManagerScript.instance.GetErrorCodeMessageText(code));
			// Holds the calling coroutine until the window reports the OK button, then closes the
			// window.
			while (SystemWindowManagerScript.instance.GetButtonID() != ButtonID.OK) {
				yield return 0;
			}
			SystemWindowManagerScript.instance.CloseWindow();
		}

		//===============================================
		//	アイテム画面のコイン購入タブ
		//===============================================

		/// <summary>
		/// コインの商品を選ぶ (ストアが売っていなければ false)
		/// </summary>
		public bool selectBillingItem(string paymentId) {
			return CheckBillingItem(paymentId);
		}

		/// <summary>
		/// まだサーバーへ送っていないレシートを送る
		/// </summary>
		public void CheckReceiptList() {
			StartCoroutine(SendReceiptToServerALLCheck());
		}
	}
}
