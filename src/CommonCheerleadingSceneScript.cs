/// <summary>
/// CommonCheerleadingSceneScript.cs
/// 応援部・ランキングの画面で共通の処理
/// </summary>
public static class CommonCheerleadingSceneScript
{
	/// <summary>
	/// スプライトの大きさをアトラスの絵に合わせる
	/// </summary>
	public static void ResizeUiSprite(UISprite sprite) {
		UISpriteData data = sprite.GetAtlasSprite();
		sprite.SetDimensions(data.width, data.height);
	}
}
