/// <summary>
/// RankingEnums.cs
/// ランキング・プロフィールで使う種類
/// </summary>
namespace GameManager
{
}

//ミニゲームのエリア (サーバーの area は 1 から)
public enum RunGameAreaID {
	Area1,
	Area2,
	Area3,
	Area4,
	Area5,
}

//SE の番号 (SEResourcePath の添字)
public enum SoundResourceID {
	SE_UI_TOUCH = 0,
}
