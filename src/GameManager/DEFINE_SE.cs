/// <summary>
/// DEFINE_SE.cs
/// 回想のタッチモードで鳴らすSE (SEResourcePath の添字)
/// </summary>
namespace GameManager
{
	public enum DEFINE_SE {
		DECIDE = 0,			//決定
		TOUCH_REACTION = 3,	//タッチのリアクション (タッチモードと同じ音)
		WINDOW_IN = 11,		//ウィンドウを開く
		CANCEL = 12,		//キャンセル
		WINDOW_OUT = 12,	//ウィンドウを閉じる
	}
}
