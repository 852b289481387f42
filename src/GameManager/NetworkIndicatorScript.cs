/// <summary>
/// NetworkIndicatorScript.cs
/// 通信中の表示
/// </summary>
using UnityEngine;

public class NetworkIndicatorScript : MonoBehaviour
{
	/// <summary>
	/// SetActiveSprites shows or hides every object in this inspector-set list together.
	/// </summary>
	[SerializeField]
	private GameObject[] sprites;

	//表示の切り替え
	public void SetActiveSprites(bool active) {
		foreach (GameObject sprite in sprites) {
			sprite.SetActive(active);
		}
	}
}
