/// <summary>
/// PresentDetaileScript.cs
/// プレゼントボックスの1件 (受け取るときのID、表示する名前・説明・個数・日時・画像)
/// </summary>
using UnityEngine;

public class PresentDetaileScript : MonoBehaviour
{
	/// <summary>
	/// Plain data filled from outside. String fields start as empty strings rather than null, and
	/// ReceiptCount starts at 0.
	/// </summary>
	public string PresentId = string.Empty;
	public string ItemKey = string.Empty;
	public string ItemName = string.Empty;
	public string Summary = string.Empty;
	public int ReceiptCount;
	public string ReceiptTime = string.Empty;
	public Texture2D Texture2dItem;
}
