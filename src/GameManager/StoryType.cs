/// <summary>
/// StoryType.cs
/// シナリオの種類 (シナリオ名の作り方が変わる)
/// </summary>
namespace GameManager
{
	public enum StoryType {
		Main,	//ヒロインの本編 (w_hal001 ...)
		Other,	//それ以外
	}
}
