/// <summary>
/// WindowGetScenarioClearRewardScript.cs
/// シナリオクリア報酬の獲得ウィンドウ
/// </summary>
using UnityEngine;

public class WindowGetScenarioClearRewardScript : MonoBehaviour
{
	[SerializeField]
	private UILabel titleLabel;
	[SerializeField]
	private UILabel reasonLabel;
	[SerializeField]
	private UILabel messageLabel;

	private bool isOpen;

	//開いているか
	public bool IsOpen {
		get { return isOpen; }
	}

	/// <summary>
	/// Fills the three labels, sets the open flag and shows the object. A caller polls IsOpen,
	/// which stays true until TouchOK hides the window again.
	/// </summary>
	public void OpenWindow(string titleText, string reasonText, string messageText, string itemKey) {
		titleLabel.text = titleText;
		reasonLabel.text = reasonText;
		messageLabel.text = messageText;
		isOpen = true;
		gameObject.SetActive(true);
	}

	//OKボタン
	void TouchOK() {
		// The flag is cleared together with hiding, so IsOpen reads false once the window is gone.
		isOpen = false;
		gameObject.SetActive(false);
	}
}
