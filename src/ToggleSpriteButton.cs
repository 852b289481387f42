/// <summary>
/// ToggleSpriteButton.cs
/// 押すたびにオン・オフが切り替わるボタン (設定画面のスイッチ)。オンとオフの絵の表示が状態
/// </summary>
using System.Collections.Generic;
using UnityEngine;

public class ToggleSpriteButton : MonoBehaviour
{
	[SerializeField]
	private GameObject spriteOn;	//オンの絵
	[SerializeField]
	private GameObject spriteOff;	//オフの絵

	//押されたときに呼ぶもの (切り替わる前の状態を読む)
	public List<EventDelegate> onClick = new List<EventDelegate>();

	//オンか
	public bool IsEnabled {
		// The state is spriteOn's own active flag, so activating that object elsewhere changes
		// IsEnabled too.
		get { return spriteOn.activeSelf; }
		set {
			spriteOn.SetActive(value);
			spriteOff.SetActive(!value);
		}
	}

	//押されたら知らせてから切り替える
	void OnClick() {
		// Handlers run before the flip, so they read the old state: when pressed while on, they
		// see true.
		EventDelegate.Execute(onClick);
		IsEnabled = !IsEnabled;
	}
}
