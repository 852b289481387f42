/// <summary>
/// LoginBonusWindowForActionPointScript.cs
/// 体力の最大値が上がったことを知らせるウィンドウ (今の最大値 → 次の最大値)
/// </summary>
using UnityEngine;

public class LoginBonusWindowForActionPointScript : MonoBehaviour
{
	[SerializeField]
	private UILabel labelNow;
	[SerializeField]
	private UILabel labelNext;

	private bool isOpen;

	//開いているか
	public bool IsOpen {
		get { return isOpen; }
	}

	//ウィンドウの大きさ (縦画面では小さくする)
	public void SetSize(float size) {
		// Only x and y are scaled and z stays 1. A size of 0.8 draws the window at 80 percent.
		transform.localScale = new Vector3(size, size, 1f);
	}

	/// <summary>
	/// Both values are shown as plain integers. IsOpen stays true until TouchOK hides the window.
	/// </summary>
	public void OpenWindow(int now, int next) {
		labelNow.text = now.ToString();
		labelNext.text = next.ToString();
		isOpen = true;
		gameObject.SetActive(true);
	}

	//OKボタン
	void TouchOK() {
		isOpen = false;
		gameObject.SetActive(false);
	}
}
