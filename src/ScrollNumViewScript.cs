/// <summary>
/// ScrollNumViewScript.cs
/// スクロールビューで今見ている項目の番号
/// </summary>
using UnityEngine;

public class ScrollNumViewScript : MonoBehaviour
{
	//スクロールビューの子を中央に寄せるもの
	[SerializeField] private UICenterOnChild centerOnChild;

	//中央にある項目の番号 (0 から)
	public int TargetNum {
		get { return centerOnChild.Index; }
	}
}
