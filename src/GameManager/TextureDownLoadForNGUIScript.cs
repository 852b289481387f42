/// <summary>
/// TextureDownLoadForNGUIScript.cs
/// resourcePath の画像をダウンロードしたデータから読み込み、同じオブジェクトの UITexture に貼る
/// </summary>
using System.Collections;
using UnityEngine;

namespace GameManager
{
	public class TextureDownLoadForNGUIScript : MonoBehaviour
	{
		private string path = string.Empty;

		//画像のパス (入れると読み込みを始める)
		public string resourcePath {
			get { return path; }
			set {
				path = value;
				if (!string.IsNullOrEmpty(path)) {
					// Each non-empty assignment starts its own load. An empty or null path only
					// stores the value and leaves the current texture in place.
					StartCoroutine(LoadTexture(path));
				}
			}
		}

		/// <summary>
		/// Adds a fresh loader component and polls IsAccess once per frame. It then hands the
		/// texture to the UITexture on this object and removes the loader.
		/// </summary>
		private IEnumerator LoadTexture(string loadPath) {
			ResourceLoadForWWWScript loader = gameObject.AddComponent<ResourceLoadForWWWScript>();
			loader.Load(loadPath);
			while (loader.IsAccess) {
				yield return null;
			}
			GetComponent<UITexture>().mainTexture = loader.GetTexture2D();
			Destroy(loader);
		}
	}
}
