/// <summary>
/// ItemUseManagerScript.cs
/// アイテムを使う (確認のウィンドウ、サーバーでの使用、結果のウィンドウ)。場所移動などのアイテムのウィンドウから呼ぶ
/// </summary>
using System.Collections;
using UnityEngine;
using GameManager;

public class ItemUseManagerScript : SingletonMonoBehaviourScript<ItemUseManagerScript>
{
	private const string TEXT_TITLE = "アイテム使用";
	private const string FORMAT_CHECK_USE_ITEM = "{0}を使用しますか?";
	private const string FORMAT_RESULT_USE_ITEM = "{0}を使用しました";

	//使った結果
	public enum ItemUseResult {
		None,
		Success,
		Cancel,
		Failure,
	}

	//ウィンドウを開いているか (閉じたら ItemUseResultState を見る)
	public bool IsOpenWindow;
	public ItemUseResult ItemUseResultState;
	//キャンペーンのタッチモードから使う
	public bool isCampaignMode;

	/// <summary>
	/// itemKey のアイテムを使うか確かめ、使うならサーバーで使う
	/// </summary>
	public void OpenWindowItemUse(string itemKey) {
		IsOpenWindow = true;
		// Resetting to None lets a caller wait for IsOpenWindow to turn false and then read the
		// result of this use only.
		ItemUseResultState = ItemUseResult.None;
		StartCoroutine(CoItemUse(itemKey));
	}

	private IEnumerator CoItemUse(string itemKey) {
		stItemsParameters item = GameParameterManegerScript.instance.GetItemParameter(itemKey);
		// An item missing from the parameters falls back to showing its raw key in both windows.
		string name = item != null ? item.ItemName : itemKey;

		//確認
		SystemWindowManagerScript.instance.OpenWindow(TEXT_TITLE, string.Format(FORMAT_CHECK_USE_ITEM, name), SetButtonID.YESNO_BUTTON);
		ButtonID button = ButtonID.Empty;
		// Polls once per frame until the system window reports a button. Any button other than OK
		// counts as Cancel, and no request is sent.
		while (button == ButtonID.Empty) {
			yield return 0;
			button = SystemWindowManagerScript.instance.GetButtonID();
		}
		SystemWindowManagerScript.instance.CloseWindow();
		if (button != ButtonID.OK) {
			ItemUseResultState = ItemUseResult.Cancel;
			IsOpenWindow = false;
			yield break;
		}

		//使用 (エラーは通信のウィンドウが出す)
		Hashtable param = new Hashtable();
		param.Add("item_key", itemKey);
		HttpAccessApiManagerScript.instance.HttpAccessStart(HTTPAccessType.ProcessItem, param);
		while (!HttpAccessApiManagerScript.instance.AccessCheck()) {
			yield return 0;
		}
		JSONObject json = HttpAccessApiManagerScript.instance.GetDataToJson();
		// A null response, a missing API_STATE, or any value other than the name of ErrorCode.OK
		// ends as Failure with no result window.
		if (json == null || json.GetField("API_STATE") == null || json.GetField("API_STATE").str != ErrorCode.OK.ToString()) {
			ItemUseResultState = ItemUseResult.Failure;
			IsOpenWindow = false;
			yield break;
		}

		//結果
		SystemWindowManagerScript.instance.OpenWindow(TEXT_TITLE, string.Format(FORMAT_RESULT_USE_ITEM, name));
		// The result window can only be left through OK.
		while (SystemWindowManagerScript.instance.GetButtonID() != ButtonID.OK) {
			yield return 0;
		}
		SystemWindowManagerScript.instance.CloseWindow();
		ItemUseResultState = ItemUseResult.Success;
		// IsOpenWindow is cleared last on each exit, after ItemUseResultState already has its
		// final value.
		IsOpenWindow = false;
	}
}
