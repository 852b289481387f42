/// <summary>
/// ExpressionInfoScript.cs
/// 応援部設定の表情ボタンの情報 (種類はシーンで設定)
/// </summary>
using UnityEngine;

public class ExpressionInfoScript : MonoBehaviour
{
	//表情の種類
	public enum ExpressionIconKind {
		Expression1,
		Expression2,
		Expression3,
		Expression4,
		Expression5,
		Expression6,
		Expression7,
		Expression8,
		Expression9,
		Expression10,
		Expression11,
	}

	/// <summary>
	/// Set in the scene to tell which of the eleven expression buttons this is.
	/// </summary>
	public ExpressionIconKind ExpressionKind;
}
