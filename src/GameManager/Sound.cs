/// <summary>
/// Sound.cs
/// 音の定義 (SE の番号は defineManagerScript.SEResourcePath の添字)
/// </summary>
namespace GameManager
{
	public class Sound
	{
		//SE
		public enum SE_ID {
			USE_ITEM = 0,	//アイテムを使う (決定音)
			CALL_MENU = 11,	//ウィンドウを開く
		}
	}
}
