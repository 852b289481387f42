/// <summary>
/// CheckBox.cs
/// チェックボックス (シナリオのオート・スキップ)。チェックの印の表示がチェックの状態
/// </summary>
using UnityEngine;

public class CheckBox : MonoBehaviour
{
	[SerializeField]
	private GameObject objCheckMark;	//チェックの印

	//チェックされているか
	public bool IsChecked {
		get { return objCheckMark.activeSelf; }
		set { objCheckMark.SetActive(value); }
	}
}
