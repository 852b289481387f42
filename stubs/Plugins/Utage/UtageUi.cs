// Utage の代役 (stand-in): UI 画面 (UtageUiView, CG ビューア), Sprite2D, メッセージウィンドウ
using System.Linq;
using UnityEngine;

namespace Utage
{
	// 画面: 開くと有効にして OnOpen、閉じると OnClose して無効に
	public class UtageUiView : MonoBehaviour
	{
		UtageUiView prevView;
		public virtual void Open() { Open(null); }
		public virtual void Open(UtageUiView prevView) {
			if (prevView != null) this.prevView = prevView;
			gameObject.SetActive(true);
			gameObject.SendMessage("OnOpen", SendMessageOptions.DontRequireReceiver);
		}
		public virtual void Close() {
			gameObject.SendMessage("OnClose", SendMessageOptions.DontRequireReceiver);
			gameObject.SetActive(false);
		}
		// 閉じて前の画面に戻る
		public virtual void Back() {
			Close();
			if (prevView != null) prevView.Open();
		}
	}

	// CG ビューア: 開いた CG を持つ
	public class UtageUiCgGalleryViewer : UtageUiView
	{
		public AdvCgGalleryData Data { get; private set; }
		public void Open(UtageUiView prevView, AdvCgGalleryData data) {
			Data = data;
			Open(prevView);
		}
	}

	// 2D スプライト: テクスチャはすぐ読み終わる (空)
	public class Sprite2D : MonoBehaviour
	{
		public float LocalAlpha { get; set; } = 1f;
		public Sprite Sprite { get; private set; }
		/// <summary>
		/// No file is loaded: the sprite only carries the path as its name, whereas Utage loads the
		/// texture from that path.
		/// </summary>
		public void SetTextureFile(string path) { Sprite = new Sprite { name = path }; }
	}
}

// メッセージウィンドウ (ゲームが手を入れた版: 名前空間なしで呼ばれる)。シナリオを再生している間は開いている
public class AdvUiMessageWindow : MonoBehaviour
{
	public enum WindowMode { Normal, TouchLandscape }
	public static WindowMode Mode { get; private set; }
	public static void SetWindowMode(WindowMode mode) { Mode = mode; }
	public static bool IsOpne() { return FindObjectsOfType<Utage.AdvEngine>().Any(e => !e.IsEndScenario); }
}
