// 端末のブラウザ (WebView) の代役 (stand-in): 渡されたページを取ってきて、アドレスと中身を持つ。画面には出さない
using System.Collections;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	public string Url { get; private set; }
	public string Text { get; private set; }
	public bool IsVisible { get; private set; }

	public void LoadURL(string url) {
		Url = url;
		Text = null;
		StartCoroutine(CoLoad(url));
	}

	IEnumerator CoLoad(string url) {
		WWW www = new WWW(url);
		yield return www;
		Text = www.error == null ? www.text : www.error;
	}

	/// <summary>
	/// Stored only; the real plugin toggles its native view.
	/// </summary>
	public void SetVisibility(bool visible) { IsVisible = visible; }
}
