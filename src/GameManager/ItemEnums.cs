/// <summary>
/// ItemEnums.cs
/// アイテム・ショップの種類 (サーバーの category などの番号)
/// </summary>
namespace GameManager
{
	//アイテムの種類
	public enum Items_CategoryId {
		None,
		Amulet,
		Lottery,
		Loupe,
		ActionPoint,
		AddActionPoint,
		AddActionPointMax,
		ReviveAction = ActionPoint,	//体力回復 (アイテム画面での名前)
		Warp = 8,
		EncounterRate = Amulet,		//お守り (アイテム画面での名前)
		LovePoint = Present,		//プレゼント (アイテム画面での名前)
		Coin = 11,
		Costume,
		CostumePieces,
		CostumePlay = Costume,		//コスプレ衣装 (所持アイテム画面での名前)
		Scenario = 15,
		CampaignScenario,
		CG,
		BGM,
		Stamp,
		Pieces,
		Present,
		ClubFrame,
		SystemLimitOpen,
		CampaignRunItem,
		CampaignTouchItem,
	}

	//アイテムの対象のヒロイン (param の文字列と同じ名前、0から連番。場所移動は cha_hal を 2 として引く)
	public enum Items_TargetCharacterId {
		None,
		All,
		cha_hal,
		cha_miy,
		cha_sak,
		cha_hib,
		cha_kyo,
	}

	//ショップの商品の種類
	public enum ShopItems_CategoryId {
		None,
		ConsumableItem,
		Scenario,
		CG,
		Present,
		Expansion,
		LimitOpen,
	}

	//ショップの売り方
	public enum ShopItems_SaleType {
		Normal,
		NumBuyLimit,
	}

	//ショップの商品の販売状態
	public enum ShopItems_SaleStateType {
		Sale,
		NotSale,
		Hide,
	}

	//スロットの当たりの種類
	public enum SlotItemType {
		None,
		RecoverActionPoint,
		Fever,
	}
}
