/// <summary>
/// CommonCheerleadingSceneScript.cs
/// 応援部の画面で共通に使う処理
/// </summary>
using UnityEngine;

public class CommonCheerleadingSceneScript : MonoBehaviour
{
	/// <summary>
	/// スプライトを画像の大きさに合わせる
	/// </summary>
	public static void ResizeUiSprite(UISprite sprite) {
		sprite.MakePixelPerfect();
	}
}
