/// <summary>
/// SceneModeEnums.cs
/// シーン遷移・画面で使う種類
/// </summary>
namespace GameManager
{
	//ショップシーンの開き方
	public enum SceneShopMode {
		None,
		ItemShop,
		CoinShop,
		OpenConsumableItem,
	}

	//記憶の回廊 シナリオの開き方
	public enum SceneMemoryScenarioMode {
		None,
		Campaign,
	}

	//画面振動の向き
	public enum ScreenShakeType {
		All,
		Horizontally,
		Vertically,
	}

	//画面振動させるカメラ
	public enum ScreenShakeCameraType {
		ALL,
		Text,
		CharCG,
	}
}
