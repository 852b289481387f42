/*
 * Drives the status panel of the item screen. When a list entry is picked, SetItemsParameter
 * clears the panel through ResetStatus, moves the highlight, loads the icon in a coroutine and
 * fills either the purchase view or the use view. Buying runs BuyItem, which checks coins and
 * opens a confirmation, then QuestionBuyItemOKButton, which runs BuyItemSequence to send the shop
 * request and show the result. Using runs UseItem, QuestionUseItemOKButton and UseItemSequence in
 * the same way. Update recomputes the total cost and the buy button state while the quantity list
 * is open. ListItem, coinPrice and itemNum carry the current selection between these calls, so the
 * handlers read whatever SetItemsParameter last stored.
 */
using UnityEngine;
using System.Collections;
using GameManager;
using Utage;

/// <summary>
/// アイテム選択画面のステータス領域スクリプトクラス
/// </summary>
public class ItemStatusViewScript : MonoBehaviour
{
	/// <summary>
	/// アイテム選択画面Nonoview.
	/// </summary>
	public Scene_ItemsScript scene_ItemsScript;

	/// <summary>
	/// 使用アイテム詳細表示Noview.
	/// </summary>
	public GameObject UseItemView;

	/// <summary>
	/// 購入アイテム詳細表示Noview.
	/// </summary>
	public GameObject BuyItemView;

	/// <summary>
	/// 使用ボタン.
	/// </summary>
	public UIButton useItemButton;

	/// <summary>
	/// 購入ボタン.
	/// </summary>
	public UIButton buyItemButton;

	/// <summary>
	/// アイテムアイコンUITemexture.
	/// </summary>
	public UITexture ItemTexture;

	/// <summary>
	/// 数値表示オブジェクト.
	/// </summary>
	public GameObject ValueViewForNoraml;

	/// <summary>
	/// お金価格:金額表示オブジェクト.
	/// </summary>
	public GameObject ValueViewForPiece;

	/// <summary>
	/// 数値表示オブジェクト.
	/// </summary>
	public GameObject OnBGForUseItemView;

	/// <summary>
	/// 数値表示オブジェクト.
	/// </summary>
	public GameObject OffBGForUseItemView;

	/// <summary>
	/// アイテムを使用しますか? ダイアログNonoview.
	/// </summary>
	public GameObject IsUseIItemWindow;

	/// <summary>
	/// [アイテム名]を使用しますか? ダイアログNonoview.
	/// </summary>
	public GameObject QuestionUseItemwindow;

	/// <summary>
	/// [アイテム名]は使用済みです。 ダイアログNonoview.
	/// </summary>
	public GameObject QuestionUseItemwindowForUsedItem;

	/// <summary>
	/// [アイテム名]を使用しました。 ダイアログNonoview.
	/// </summary>
	public GameObject OKUseItemwindow;

	/// <summary>
	/// 使用アイテム名.
	/// </summary>
	[SerializeField]
	private UILabel OKUseItemLabel = null;

	/// <summary>
	/// [アイテム使用]衣装がもらえました！ ダイアログ.
	/// </summary>
	public GameObject OKUseItemForCostumewindow;

	/// <summary>
	/// アイテムを購入しますか? ダイアログNonoview.
	/// </summary>
	public GameObject IsBuyIItemWindow;

	/// <summary>
	/// [アイテム名]を購入しますか? ダイアログNonoview.
	/// </summary>
	public GameObject QuestionBuyItemwindow;

	/// <summary>
	/// [アイテム名]を購入しました。 ダイアログNonoview.
	/// </summary>
	public GameObject OKBuyItemwindow;

	/// <summary>
	/// お金価格:金額表示オブジェクト.
	/// </summary>
	public GameObject PriceView;

	/// <summary>
	/// リアルマネー価格:金額表示オブジェクト.
	/// </summary>
	public GameObject YenPriceView;

	/// <summary>
	/// ピース価格:金額表示オブジェクト.
	/// </summary>
	public GameObject OnBGForPieceUseItemView;

	/// <summary>
	/// ピース価格:金額表示オブジェクト.
	/// </summary>
	public GameObject OffBGForPieceUseItemView;

	/// <summary>
	/// コインが足りません　ラベルスプライト.
	/// </summary>
	public GameObject NotenoughCoinLabelSprite;

	/// <summary>
	/// ###ADD20.
	/// </summary>
	public CreateGraphicFontNumberObjectForNGUIScript NumNow_ValueViewForNoraml;

	/// <summary>
	/// ###ADD20.
	/// </summary>
	public CreateGraphicFontNumberObjectForNGUIScript NumNow_ValueViewForPiece;

	/// <summary>
	/// ###ADD20.
	/// </summary>
	public CreateGraphicFontNumberObjectForNGUIScript NumMax_ValueViewForPiece;

	/// <summary>
	/// ###ADD20.
	/// </summary>
	public CreateGraphicFontNumberObjectForNGUIScript PriceView_ValueViewForNoraml;

	/// <summary>
	/// ###ADD20.
	/// </summary>
	public CreateGraphicFontNumberObjectForNGUIScript YenPriceView_ValueViewForNoraml;

	/// <summary>
	/// ###ADD20.
	/// </summary>
	public UILabel ItemNameLabel;

	/// <summary>
	/// ###ADD20.
	/// </summary>
	public UILabel ExampleLabelForUseItemView;

	/// <summary>
	/// ###ADD20.
	/// </summary>
	public UILabel ExampleLabelForBuyItemView;

	/// <summary>
	/// ###ADD20.
	/// </summary>
	public UIPopupList BuyNumList;

	/// <summary>
	/// ###ADD20.
	/// </summary>
	public CreateGraphicFontNumberObjectForNGUIScript UseCoinValue;

	/// <summary>
	/// 使用アイテム名.
	/// </summary>
	[SerializeField]
	private UILabel UseItemLabel = null;

	/// <summary>
	/// [アイテム名]を使用しますか? ダイアログテキスト.
	/// </summary>
	[SerializeField]
	private UILabel QuestionUseItemLabel = null;

	/// <summary>
	/// アイテム名.
	/// </summary>
	[SerializeField]
	private UILabel UseItemLabelForUsedItem = null;

	/// <summary>
	/// [アイテム名]を使用しますか? ダイアログテキスト.
	/// </summary>
	[SerializeField]
	private UILabel QuestionUseItemLabelForUsedItem = null;

	/// <summary>
	/// アイテム名.
	/// </summary>
	[SerializeField]
	private UILabel BuyItemLabel = null;

	/// <summary>
	/// リアルマネー価格:金額表示オブジェクト.
	/// </summary>
	[SerializeField]
	private UILabel BillingCoinNameLabel = null;

	/// <summary>
	/// ListItem参照.
	/// </summary>
	private GameObject ListItem;

	/// <summary>
	///###ADD20.
	/// </summary>
	private long coinPrice = 0;

	/// <summary>
	///###ADD20.
	/// </summary>
	private int itemNum = 0;

	/// <summary>
	/// リスト項目選択.
	/// </summary>
	/// <param name="listItem">参照するリスト項目.</param>
	/// <param name="isShop">ショップかどうか.</param>
	public void SetItemsParameter(GameObject listItem, bool isShop, bool isCoin)
	{
		// Everything is cleared first, so the use button stays disabled unless the default
		// use-view branch below enables it, and the buy button starts enabled unless the coin
		// check below turns it off.
		ResetStatus();

		// テクスチャ表示.
		ItemTexture.enabled = true;

		// 以前選択した画像を非表示にして参照を新しくする.
		if (ListItem != null)
		{
			// The previous entry loses its highlight before the reference is replaced; on the
			// first selection ListItem is null and this step is skipped.
			ItemListItemPrefabScript OldListItemPrefab = ListItem.GetComponent<ItemListItemPrefabScript>();
			OldListItemPrefab.Select(false);
		}
		// ListItem is the shared selection that CreateItemIcon, BuyItem, UseItem, BuyCoin and both
		// HTTP sequences read the item parameters from.
		ListItem = listItem;

		// 選択した画像を表示
		ItemListItemPrefabScript ListItemPrefab = ListItem.GetComponent<ItemListItemPrefabScript>();
		ListItemPrefab.Select(true);

		// アイテムアイコンを作る.
		StartCoroutine(CreateItemIcon());

		// ショップ購入時.
		if (isShop)
		{
			// Purchase mode: the unit price and usage description come from the entry's
			// ItemParameter.
			BuyItemView.SetActive(true);
			PriceView_ValueViewForNoraml.ValueForLong = ListItemPrefab.ItemParameter.CoinPrice;
			ExampleLabelForBuyItemView.text = ListItemPrefab.ItemParameter.UseDescription;
			// The unit price is kept in coinPrice so Update can recompute the total whenever the
			// quantity popup changes.
			coinPrice = ListItemPrefab.ItemParameter.CoinPrice;
			// The quantity is parsed from the popup's text; for example, a unit price of 120 with
			// a quantity of 3 gives itemPrice 360, which is shown in UseCoinValue.
			long BuyItemNum = CalcManagerScript.GetLongFromString(BuyNumList.value);
			long itemPrice = coinPrice * BuyItemNum;
			UseCoinValue.ValueForLong = itemPrice;

			//リアルマネー判別.
			YenPriceView_ValueViewForNoraml.ValueForLong = ListItemPrefab.ItemParameter.YenPrice;
			//リアルマネー判別.
			if(isCoin)
			{
				// For real-money items the label shows the item name, and the yen price replaces
				// the coin price, the quantity popup and the total.
				BillingCoinNameLabel.text = ListItemPrefab.ItemParameter.ItemName;
			
				// No coin check is made in this branch, so the buy button keeps the enabled state
				// set by ResetStatus.
				UseCoinValue.gameObject.SetActive(false);
				BuyNumList.gameObject.SetActive(false);
				PriceView.SetActive(false);
				YenPriceView.SetActive(true);
				BillingCoinNameLabel.gameObject.SetActive(true);
			}
			else
			{
				UseCoinValue.gameObject.SetActive(true);
				// Only the categories listed here let the player pick a quantity. Any other
				// category hides the popup, but itemPrice above was still computed from the
				// popup's current value.
				switch (ListItemPrefab.ItemParameter.CategoryId)
				{
					//回復アイテム.
					case Items_CategoryId.ActionPoint:
					//交友度UPアイテム.
					case Items_CategoryId.ClubFrame:
					//くじ券.
					case Items_CategoryId.Lottery:
					case Items_CategoryId.EncounterRate:
					case Items_CategoryId.LovePoint:
					case Items_CategoryId.Loupe:
						case Items_CategoryId.CostumePieces:
						//さとりのメガネ.
						case Items_CategoryId.AddActionPointMax:

						//個数表示.
						BuyNumList.gameObject.SetActive(true);
						break;
					
					//衣装,シナリオ,CG,BGM,監督スタンプ.
					default:
						BuyNumList.gameObject.SetActive(false);
						break;
				}

				PriceView.SetActive(true);
				YenPriceView.SetActive(false);
				BillingCoinNameLabel.gameObject.SetActive(false);

				//アイテム金額にゲームでのコイン所持数が足りない場合.
				//購入ボタン無効.
				if(itemPrice > GameManager.GameParameterManegerScript.instance.PlayerParameters.Coin)
				{
					// Because the comparison is strict, a total equal to the player's coins is
					// still allowed. Update re-runs this check each frame while the popup is open.
					NotenoughCoinLabelSprite.SetActive(true);
					buyItemButton.isEnabled = false;
				}
			}
		}
		else
		{
			// Use mode: itemNum keeps the owned count so UseItem can refuse when none are left.
			UseItemView.SetActive(true);
			itemNum = ListItemPrefab.ItemParameter.Num;
			ItemNameLabel.text = ListItemPrefab.ItemParameter.ItemName;
			ExampleLabelForUseItemView.text = ListItemPrefab.ItemParameter.ItemDescription;

			// Costume pieces skip this whole block, so no count or background is shown and the use
			// button stays disabled.
			if( ListItemPrefab.ItemParameter.CategoryId != Items_CategoryId.CostumePieces)
			{
				OnBGForUseItemView.SetActive(true);

				switch (ListItemPrefab.ItemParameter.CategoryId)
				{
					//衣装.
					case Items_CategoryId.Costume:

						// Costumes show their count next to the cloth sprite instead of the number
						// sprite; the use button is never enabled for them here.
						ValueViewForNoraml.SetActive(true);

						NumNow_ValueViewForNoraml.ValueForInt = ListItemPrefab.ItemParameter.Num;
						ValueViewForNoraml.transform.FindChild("NumSprite").gameObject.SetActive(false);
						ValueViewForNoraml.transform.FindChild("ClothSprite").gameObject.SetActive(true);
						break;

					// Scenario, campaign scenario, CG, BGM and stamp items show no count and
					// cannot be used from this panel.
					case Items_CategoryId.Scenario:
					case Items_CategoryId.CampaignScenario:
					case Items_CategoryId.CG:
					case Items_CategoryId.BGM:
					case Items_CategoryId.Stamp:
						break;

					default:

						// Null LoupeItems means no item is excluded; otherwise the item whose
						// ItemId matches it is never made usable here.
						bool IsLoupe = false;
						if (GameManager.GameParameterManegerScript.instance.LoupeItems != null && GameManager.GameParameterManegerScript.instance.LoupeItems.ItemId.Equals(ListItemPrefab.ItemParameter.ItemId))
						{
							IsLoupe = true;
						}

						// For example, a count of 3 that is not the loupe item enables the button,
						// while a count of 0 leaves it disabled.
						if ( ListItemPrefab.ItemParameter.Num > 0 && IsLoupe == false)
						{
							useItemButton.isEnabled = true;
						}

						ValueViewForNoraml.SetActive(true);
						NumNow_ValueViewForNoraml.ValueForInt = ListItemPrefab.ItemParameter.Num;
						// Other categories show the count with the number sprite and hide the
						// cloth sprite, the reverse of the costume case.
						ValueViewForNoraml.transform.FindChild("NumSprite").gameObject.SetActive(true);
						ValueViewForNoraml.transform.FindChild("ClothSprite").gameObject.SetActive(false);
						break;
				}
			}
		}
	}

	/// <summary>
	/// 選択をリセットする.
	/// </summary>
	public void ResetStatus()
	{
		// Both views and every background and value object are hidden, so SetItemsParameter only
		// has to switch on the parts the chosen mode needs.
		UseItemView.SetActive(false);
		BuyItemView.SetActive(false);
		NotenoughCoinLabelSprite.SetActive(false);
		ItemTexture.enabled = false;
		useItemButton.isEnabled = false;
		//購入ボタン有効にしないとボタン押せないまま.
		buyItemButton.isEnabled = true;
		ValueViewForNoraml.SetActive(false);
		ValueViewForPiece.SetActive(false);
		OnBGForUseItemView.SetActive(false);
		OffBGForUseItemView.SetActive(false);
		OnBGForPieceUseItemView.SetActive(false);
		OffBGForPieceUseItemView.SetActive(false);


		// The number displays are zeroed so no value from the previous selection remains visible.
		NumNow_ValueViewForNoraml.ValueForInt = 0;
		NumNow_ValueViewForPiece.ValueForInt = 0;
		NumMax_ValueViewForPiece.ValueForInt = 0;
		PriceView_ValueViewForNoraml.ValueForInt = 0;

		ItemNameLabel.text = string.Empty;

		ExampleLabelForUseItemView.text = string.Empty;
		ExampleLabelForBuyItemView.text = string.Empty;

		// The quantity popup returns to its one-unit entry, which SetItemsParameter then reads
		// when it computes the first total.
		BuyNumList.value = "１個";

	}
	
	/// <summary>
	/// アイテムアイコン画像.
	/// ResourceLoadForWWW使用.
	/// </summary>
	/// <returns>否定.</returns>
	private IEnumerator CreateItemIcon()
	{
		//画像リソース名.
		string url_path = GameManager.defineManagerScript.ItemIconResourcePath + ListItem.GetComponent<ItemListItemPrefabScript>().ItemParameter.ItemIconId + ".png";

		//画像テクスチャの生成.
		ResourceLoadForWWWScript _ResourceLoadForWWW = gameObject.AddComponent<ResourceLoadForWWWScript>();
		// The path is the item icon resource path, then the icon id, then ".png". A new loader
		// component is added to this GameObject on each call.
		_ResourceLoadForWWW.Load(url_path);
		// The coroutine waits one frame at a time while the loader reports it is still accessing.
		while(_ResourceLoadForWWW.IsAccess)
		{
			yield return 0;
		}

		// The texture is read only after loading has finished and is then shown on the icon.
		Texture2D texture = _ResourceLoadForWWW.GetTexture2D();
		//アイテムテクスチャー設定.
		ItemTexture.mainTexture = texture;

		yield break;
	}

	private void Start()
	{
	}

	/// <summary>
	///###ADD20.
	/// </summary>
	private void Update()
	{

		// Only while the quantity popup is open, the total is rebuilt from coinPrice and the
		// chosen amount; for example, 50 × 4 = 200 against 150 coins disables buying.
		if (BuyNumList.isOpen)
		{
			long BuyItemNum = CalcManagerScript.GetLongFromString(BuyNumList.value);
			long itemPrice = coinPrice * BuyItemNum;

			UseCoinValue.ValueForLong = itemPrice;

			if(itemPrice > GameManager.GameParameterManegerScript.instance.PlayerParameters.Coin)
			{
				NotenoughCoinLabelSprite.SetActive(true);
				buyItemButton.isEnabled = false;
			}
			//プレイヤーの所持額足りれば購入ボタン有効.
			else
			{
				// Unlike SetItemsParameter, this branch also clears the warning and re-enables the
				// button once the total fits the player's coins.
				NotenoughCoinLabelSprite.SetActive(false);
				buyItemButton.isEnabled = true;
			}

		}

	}

	/// <summary>
	/// 選択中アイテムの購入.
	/// </summary>
	public void BuyItem()
	{
		// UseCoinValue holds the total for the chosen quantity. If it exceeds the player's coins
		// or nothing is selected, only sound effect 1 plays and no dialog opens.
		if (UseCoinValue.ValueForLong > GameManager.GameParameterManegerScript.instance.PlayerParameters.Coin || ListItem == null)
		{
			Utage.SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[1],1);
		
			return;
		}

		Utage.SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[11],1);

		// The confirmation dialog opens with the question shown and the completion window hidden.
		IsBuyIItemWindow.SetActive(true);
		QuestionBuyItemwindow.SetActive(true);
		OKBuyItemwindow.SetActive(false);

		// The label shows the item name followed directly by the popup's quantity text.
		BuyItemLabel.text = ListItem.GetComponent<ItemListItemPrefabScript>().ItemParameter.ItemName + BuyNumList.value;
	}

	/// <summary>
	/// 購入アイテム選択画面にOKボタン押下.
	/// </summary>
	public void QuestionBuyItemOKButton()
	{
		Utage.SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[9],1);
		// The dialog stays open until BuyItemSequence swaps or closes it.
		StartCoroutine(BuyItemSequence());
	}

	/// <summary>
	/// 購入アイテム選択画面にキャンセルボタン押下.
	/// </summary>
	public void QuestionBuyItemCancelButton()
	{
		Utage.SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[12],1);
		IsBuyIItemWindow.SetActive(false);
		QuestionBuyItemwindow.SetActive(false);
	}

	/// <summary>
	/// 購入完了画面にOKボタン押下.
	/// </summary>
	public void OKBuyItemOKButton()
	{
		Utage.SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[12],1);
		IsBuyIItemWindow.SetActive(false);
		QuestionBuyItemwindow.SetActive(false);
		OKBuyItemwindow.SetActive(false);
	}

	/// <summary>
	/// アイテムを購入する.
	/// </summary>
	private IEnumerator BuyItemSequence()
	{
		// HTTP問い合わせ.
		// 共通部分はAPI通信クラスへ移動
		Hashtable param = new Hashtable();
		// The request carries the shop id and the quantity as a string, and sets get_playerstatus
		// to "1"; the response's playerstatus_data field is read below.
		param.Add("shopitem_id", ListItem.GetComponent<ItemListItemPrefabScript>().ItemParameter.ShopId);
		param.Add("num",GameManager.CalcManagerScript.GetLongFromString(BuyNumList.value).ToString());
		param.Add("get_playerstatus","1");

		HttpAccessApiManagerScript.instance.HttpAccessStart(HTTPAccessType.ProcessShop, param, HttpAccessApiManagerScript.IndicatorViewType.DEFAULT);

		// HTTPアクセス完了まで待機
		while (true)
		{
			// The coroutine polls once per frame until the API manager reports that the access has
			// finished.
			if (HttpAccessApiManagerScript.instance.AccessCheck())
			{
				break;
			}
			yield return 0;
		}

		// A null JSON result is treated as failure; any non-null result counts as success.
		JSONObject json = HttpAccessApiManagerScript.instance.GetDataToJson();
		bool isError = true;
		if (json != null)
		{
			JSONObject playerstatus_data = json.GetField("playerstatus_data");
			isError = false;

			// 共通部分及びレスポンス処理部分への変更.
			if (GameManager.GameParameterManegerScript.instance.SetPlayerStatusDataFromJson(playerstatus_data, false) == true)
			{
			}

			// アイテム追加に伴い、アイテムリスト表示を再描画する.UniqueFlagがtrueのものだけリスト再描画.
			if(ListItem.GetComponent<ItemListItemPrefabScript>().ItemParameter.UniqueFlag)
			{
				// The item list is rebuilt only when the bought item has UniqueFlag set.
				StartCoroutine(scene_ItemsScript.CreateView());
			}

		}

		if (!isError)
		{
			Utage.SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[11],1);

			// On success the question is replaced by the completion window, which
			// OKBuyItemOKButton later closes.
			QuestionBuyItemwindow.SetActive(false);
			OKBuyItemwindow.SetActive(true);
		}
		else{
			// On failure both dialogs close and no completion window is shown.
			IsBuyIItemWindow.SetActive(false);
			QuestionBuyItemwindow.SetActive(false);
		}



		yield break;
	}
	
	/// <summary>
	/// 選択中アイテムの使用.
	/// </summary>
	public void UseItem()
	{
		// itemNum is the count captured by the last SetItemsParameter. A count of zero or less, or
		// no selection, plays sound effect 1 and stops.
		if (0 >= itemNum || ListItem == null)
		{
			Utage.SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[1],1);
			return;
		}

		Utage.SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[11],1);
		IsUseIItemWindow.SetActive(true);
		OKUseItemwindow.SetActive(false);
		OKUseItemForCostumewindow.SetActive(false);
		
		stItemsParameters itemsParam = ListItem.GetComponent<ItemListItemPrefabScript>().ItemParameter;
		QuestionUseItemwindow.SetActive(true);
		UseItemLabel.text = itemsParam.ItemName;
		// The question text is chosen by casting the category id to an index into
		// UseItemBeforeText.
		QuestionUseItemLabel.text = defineManagerScript.UseItemBeforeText[(int)itemsParam.CategoryId];
	}

	/// <summary>
	/// クエスチョンWindow非表示するOKボタン.
	/// </summary>
	public void QuestionUseItemOKButton()
	{
		Utage.SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[8],1);
		StartCoroutine(UseItemSequence());
	}

	/// <summary>
	/// クエスチョンWindow非表示するキャンセルボタン.
	/// </summary>
	public void QuestionUseItemCancelButton()
	{
		Utage.SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[12],1);
		IsUseIItemWindow.SetActive(false);
		QuestionUseItemwindow.SetActive(false);
		QuestionUseItemwindowForUsedItem.SetActive(false);
	}

	/// <summary>
	/// アイテム使用完了画面のOKボタン.
	/// </summary>
	public void OKUseItemOKButton()
	{
		Utage.SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[12],1);
		IsUseIItemWindow.SetActive(false);
		QuestionUseItemwindow.SetActive(false);
		QuestionUseItemwindowForUsedItem.SetActive(false);
		OKUseItemwindow.SetActive(false);
	}
		
	/// <summary>
	/// アイテムを使用する.
	/// </summary>
	private IEnumerator UseItemSequence()
	{
		// HTTP問い合わせ.
		// 入力情報作成
		System.Collections.Hashtable param = new System.Collections.Hashtable();
		// The item id is always sent; parameter1 holds the target character's enum name only when
		// the target is not None.
		param.Add("item_key",ListItem.GetComponent<ItemListItemPrefabScript>().ItemParameter.ItemId);
		if(ListItem.GetComponent<ItemListItemPrefabScript>().ItemParameter.TargetCharacter != Items_TargetCharacterId.None)
		{
			param.Add("parameter1",ListItem.GetComponent<ItemListItemPrefabScript>().ItemParameter.TargetCharacter.ToString());
		}

			// Access is started with the default indicator, and the loop below waits for it to
			// finish before the result is read.
			HttpAccessApiManagerScript.instance.HttpAccessStart(HTTPAccessType.ProcessItem, param, HttpAccessApiManagerScript.IndicatorViewType.DEFAULT);

		// HTTPアクセス完了まで待機
		while (true)
		{
			if (HttpAccessApiManagerScript.instance.AccessCheck())
			{
				break;
			}
			yield return 0;
		}

		// 処理自体は共通化したが、処理後の挙動が異なる為ここに残す
		// JSON解析
		JSONObject json = HttpAccessApiManagerScript.instance.GetDataToJson();
		// Any non-null JSON counts as success; no fields of the response are read in this
		// sequence.
		bool isError = true;
		if (json != null)
		{
			isError = false;
		}

		if (!isError)
		{
			Utage.SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[11],1);
			QuestionUseItemwindow.SetActive(false);
			QuestionUseItemwindowForUsedItem.SetActive(false);

			OKUseItemwindow.SetActive(true);

			//使用アイテムカテゴリに寄って確認ダイアログの違うメッセージの入力切り変え.
			switch (ListItem.GetComponent<ItemListItemPrefabScript>().ItemParameter.CategoryId)
			{
				// For EncounterRate items the completion text is a format string that receives the
				// target character's name, looked up by the TargetCharacter index.
				case Items_CategoryId.EncounterRate:
					OKUseItemLabel.text = string.Format(
						defineManagerScript.UsedItemText[(int)ListItem.GetComponent<ItemListItemPrefabScript>().ItemParameter.CategoryId],
						defineManagerScript.TargetCharacterNameString[(int)ListItem.GetComponent<ItemListItemPrefabScript>().ItemParameter.TargetCharacter]
					);
					break;
				default:
					// All other categories use the completion text indexed by their category id as
					// it is.
					OKUseItemLabel.text = defineManagerScript.UsedItemText[(int)ListItem.GetComponent<ItemListItemPrefabScript>().ItemParameter.CategoryId];
					break;
			}

			//欠けていないかどうか確認する為追加.
			if( OnBGForPieceUseItemView.activeSelf == false)
			{

				// When the piece background is inactive, the displayed and stored counts drop by
				// one locally. For example, 2 becomes 1 with no list rebuild, while 1 becomes 0
				// and triggers CreateView.
				NumNow_ValueViewForNoraml.ValueForInt -= 1;
				ListItem.GetComponent<ItemListItemPrefabScript>().ItemParameter.Num -= 1;

				if (ListItem.GetComponent<ItemListItemPrefabScript>().ItemParameter.Num <= 0)
				{
					StartCoroutine(scene_ItemsScript.CreateView());
				}

			}
			else
			{
				// When the piece background is active, the list is always rebuilt instead of being
				// adjusted locally.
				StartCoroutine(scene_ItemsScript.CreateView());
			}
		}
		//エラーの場合、ウィンドウ非表示にする.
		else{
			// On failure all use dialogs close and no completion window is shown.
			IsUseIItemWindow.SetActive(false);
			QuestionUseItemwindow.SetActive(false);
			QuestionUseItemwindowForUsedItem.SetActive(false);
		}

		yield break;
	}
	
	/// <summary>
	/// 購入ボタン押下時.
	/// </summary>
	public void BuyCoin()
	{

		// ListItem is dereferenced with no null check, so this needs a prior selection. No coin
		// check is made; the payment id goes straight to the billing manager.
		ItemListItemPrefabScript ListItemPrefab = ListItem.GetComponent<ItemListItemPrefabScript>();

		Utage.SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[9],1);

		BillingManagerScript.instance.buyBillingItem(ListItemPrefab.ItemParameter.PaymentId);
	}

}
