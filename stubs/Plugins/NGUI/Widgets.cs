// NGUI の置き換え (replacement): 表示部品 UIRect / UIWidget / UISprite / UITexture / UI2DSprite / UILabel / UIPanel / UIRoot / UIAtlas / NGUIText
// 絵は描かない。コードが設定した値 (文字、色、大きさ、スプライト名...) を持つ
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

//-------------------------------------------------
// 基底: alpha を持つもの
//-------------------------------------------------
public abstract class UIRect : MonoBehaviour
{
	public abstract float alpha { get; set; }
}

public class UIWidget : UIRect
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected Pivot mPivot = Pivot.Center;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] protected int mDepth;
	public bool autoResizeBoxCollider;

	public Color color { get { return mColor; } set { mColor = value; } }
	public override float alpha { get { return mColor.a; } set { mColor.a = value; } }
	public Pivot pivot { get { return mPivot; } set { mPivot = value; } }
	public virtual int width { get { return mWidth; } set { mWidth = Math.Max(value, 2); } }
	public virtual int height { get { return mHeight; } set { mHeight = Math.Max(value, 2); } }
	public int depth { get { return mDepth; } set { mDepth = value; } }
	public Vector2 localSize { get { return new Vector2(width, height); } }

	public void SetDimensions(int w, int h) { width = w; height = h; }
	// 絵の本来の大きさに合わせる (分かるときだけ)
	public virtual void MakePixelPerfect() { }
}

// スプライト類の共通の基底
public abstract class UIBasicSprite : UIWidget { }

//-------------------------------------------------
// アトラス: スプライトの一覧 (絵は無い)
//-------------------------------------------------
[Serializable]
public class UISpriteData
{
	public string name = "Sprite";
	public int x, y, width, height;
}

public class UIAtlas : MonoBehaviour
{
	[SerializeField] List<UISpriteData> mSprites = new List<UISpriteData>();

	public List<UISpriteData> spriteList { get { return mSprites; } set { mSprites = value ?? new List<UISpriteData>(); } }
	public UISpriteData GetSprite(string name) { return mSprites.FirstOrDefault(s => s != null && s.name == name); }
}

public class UISprite : UIBasicSprite
{
	// 型を Object にしておくのは、プレースホルダーで子が作られないため (Instantiate では複製される)
	[SerializeField] Object mAtlas;
	[SerializeField] string mSpriteName;

	public UIAtlas atlas { get { return mAtlas as UIAtlas; } set { mAtlas = value; } }
	public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }

	// アトラスに無ければ (絵が無いので) 今の大きさの空のデータ
	public UISpriteData GetAtlasSprite() {
		UISpriteData data = atlas != null ? atlas.GetSprite(mSpriteName) : null;
		// NGUI returns null for a name missing from the atlas. Here the caller always gets an
		// entry: the atlas's entry when the name is found, otherwise a new one with the widget's
		// current size.
		return data ?? new UISpriteData { name = mSpriteName, width = width, height = height };
	}
	public override void MakePixelPerfect() {
		UISpriteData data = atlas != null ? atlas.GetSprite(mSpriteName) : null;
		if (data != null && data.width > 0 && data.height > 0) SetDimensions(data.width, data.height);
	}
}

public class UITexture : UIBasicSprite
{
	[SerializeField] Texture mTexture;

	public Texture mainTexture { get { return mTexture; } set { mTexture = value; } }
	public override void MakePixelPerfect() {
		if (mTexture != null) SetDimensions(mTexture.width, mTexture.height);
	}
}

public class UI2DSprite : UIBasicSprite
{
	[SerializeField] Sprite mSprite;

	public Sprite sprite2D { get { return mSprite; } set { mSprite = value; } }
	public override void MakePixelPerfect() {
		if (mSprite != null && mSprite.texture != null) SetDimensions(mSprite.texture.width, mSprite.texture.height);
	}
}

//-------------------------------------------------
// 文字
//-------------------------------------------------
public static class NGUIText
{
	public enum Alignment { Automatic, Left, Center, Right, Justified }

	// 幅で折り返した行 (文字はどれも fontSize の幅とみなす)
	internal static List<string> WrapText(string text, int width, int fontSize) {
		var lines = new List<string>();
		if (string.IsNullOrEmpty(text)) return lines;
		int perLine = Math.Max(1, width / Math.Max(1, fontSize));
		foreach (string raw in StripSymbols(text).Replace("\r\n", "\n").Split('\n')) {
			if (raw.Length == 0) { lines.Add(raw); continue; }
			for (int i = 0; i < raw.Length; i += perLine) lines.Add(raw.Substring(i, Math.Min(perLine, raw.Length - i)));
		}
		return lines;
	}

	// [ff0000] や [-] などの色記号を除く
	internal static string StripSymbols(string text) {
		return text == null ? null : System.Text.RegularExpressions.Regex.Replace(text, @"\[(?:[0-9a-fA-F]{6}|[0-9a-fA-F]{8}|-|[biusBIUS]|/[biusBIUS]|sub|/sub|sup|/sup|url=[^\]]*|/url)\]", "");
	}
}

public class UILabel : UIWidget
{
	[SerializeField] string mText = "";
	[SerializeField] int mFontSize = 16;
	[SerializeField] NGUIText.Alignment mAlignment = NGUIText.Alignment.Automatic;
	// 高さは文字に合わせて伸び縮みする (NGUI の ResizeHeight)。シーンのデータが無いので既定で有効
	[SerializeField] bool mResizeHeight = true;

	public string text { get { return mText; } set { mText = value ?? ""; } }
	public int fontSize { get { return mFontSize; } set { mFontSize = Math.Max(value, 0); } }
	public NGUIText.Alignment alignment { get { return mAlignment; } set { mAlignment = value; } }

	public override int height {
		get {
			if (!mResizeHeight || string.IsNullOrEmpty(mText)) return mHeight;
			// The line count times fontSize replaces NGUI's font measurement, so heights ignore
			// real glyph widths and line spacing.
			int lines = NGUIText.WrapText(mText, mWidth, mFontSize).Count;
			return Math.Max(2, lines * mFontSize);
		}
		set { mHeight = Math.Max(value, 2); }
	}
}

//-------------------------------------------------
// パネル・ルート
//-------------------------------------------------
public class UIPanel : UIRect
{
	[SerializeField] float mAlpha = 1f;
	[SerializeField] Vector2 mClipOffset;
	[SerializeField] Vector4 mClipRange;

	public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
	public Vector2 clipOffset { get { return mClipOffset; } set { mClipOffset = value; } }
	// x, y: 中心 / z, w: 幅と高さ
	public Vector4 baseClipRegion { get { return mClipRange; } set { mClipRange = value; } }
	public void SetRect(float x, float y, float width, float height) {
		mClipRange = new Vector4(x + width * 0.5f, y + height * 0.5f, width, height);
	}
}

public class UIRoot : MonoBehaviour
{
	/// <summary>
	/// These are only values. Nothing scales the root's transform to fit the screen, as NGUI's
	/// UIRoot does.
	/// </summary>
	public int manualHeight = 1136;
	public int minimumHeight = 320;
	public int maximumHeight = 1536;
}
