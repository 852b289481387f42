/// <summary>
/// SEKind.cs
/// 掲示板のSEの種類 (SEResourcePath の添字)
/// </summary>
namespace GameManager
{
	//掲示板のSE (開く 11・閉じる 12 は番号で鳴らす所と同じ)
	public enum SEKind {
		SE_DECIDE_BUTTON = 0,
		Window_Open = 11,
		SE_SLIDE_OPEN = 11,
		Window_Close = 12,
		SE_SLIDE_CLOSE = 12,
	}
}
