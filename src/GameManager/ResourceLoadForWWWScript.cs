/// <summary>
/// ResourceLoadForWWWScript.cs
/// ダウンロードしたデータ (StreamingAssets) を WWW で読み込む
/// </summary>
using System.Collections;
using System.IO;
using UnityEngine;

namespace GameManager
{
	public class ResourceLoadForWWWScript : MonoBehaviour
	{
		private WWW www;
		private bool isAccess;

		//読み込み中か
		public bool IsAccess {
			get { return isAccess; }
		}

		//読み込む場所: ダウンロードしたデータかアプリに入っているデータ (この版ではどちらも StreamingAssets)
		public enum LoadType {
			DownLoad,
			Local,
		}

		/// <summary>
		/// The load type is ignored, so both kinds read from StreamingAssets.
		/// </summary>
		public bool Load(string path, LoadType type) {
			return Load(path);
		}

		/// <summary>
		/// 読み込み開始 (読み込み中なら false)
		/// </summary>
		public bool Load(string path) {
			// A second call while loading is refused, since it would replace the single www the
			// getters read.
			if (isAccess) {
				return false;
			}
			isAccess = true;
			// Leading slashes are trimmed so Path.Combine keeps the StreamingAssets root, e.g.
			// "/data/a.json" becomes streamingAssetsPath/data/a.json; a path that already holds
			// "://" is used as is.
			string fullPath = Path.Combine(Application.streamingAssetsPath, path.TrimStart('/'));
			StartCoroutine(CoLoad(fullPath.Contains("://") ? fullPath : "file://" + fullPath));
			return true;
		}

		private IEnumerator CoLoad(string url) {
			www = new WWW(url);
			yield return www;
			if (www.error != null) {
				Debug.LogWarning("読み込み失敗: " + url + " " + www.error);
			}
			// Cleared on success and failure alike; callers wait for IsAccess to drop, then read
			// the result.
			isAccess = false;
		}

		//読み込んだテキスト (失敗したら空)
		public string GetJsonText() {
			// Empty before any load and after a failure.
			return www != null && www.error == null ? www.text : string.Empty;
		}

		//読み込んだテキスト (CSV など)
		public string GetText() {
			return GetJsonText();
		}

		//読み込んだ画像 (絵はこの版に無いので、無いファイルも空の画像)
		public Texture2D GetTexture2D() {
			return www != null ? www.texture : null;
		}
	}
}
