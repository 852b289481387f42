/// <summary>
/// WebViewManagerScript.cs
/// 画面の上に開くブラウザ (お知らせ・ヘルプ・お問い合わせ)
/// </summary>
using UnityEngine;

public class WebViewManagerScript : SingletonMonoBehaviourScript<WebViewManagerScript>
{
	private WebViewObject webViewObject;

	//開いているブラウザ (無ければ null)
	public WebViewObject WebView {
		get { return webViewObject; }
	}

	/// <summary>
	/// url をプレイヤーのIDを付けて開く (x, y, width, height は画面の上の位置と大きさ: この版の WebView は画面を持たない)
	/// </summary>
	public void OpenWebView(string url, int x, int y, int width, int height, string userId, string uniqueId, string mode) {
		if (webViewObject == null) {
			webViewObject = gameObject.AddComponent<WebViewObject>();
		}
		webViewObject.LoadURL(url + "?player_id=" + WWW.EscapeURL(userId) + "&unique_code=" + WWW.EscapeURL(uniqueId) + "&mode=" + mode);
		webViewObject.SetVisibility(true);
	}

	/// <summary>
	/// ブラウザを閉じる
	/// </summary>
	public void CloseWebView() {
		if (webViewObject != null) {
			Destroy(webViewObject);
			webViewObject = null;
		}
	}
}
