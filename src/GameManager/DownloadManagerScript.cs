/// <summary>
/// DownloadManagerScript.cs
/// ダウンロードデータの管理 (基本パックのダウンロードと削除)
/// </summary>
using System.Collections;
using System.IO;
using UnityEngine;

namespace GameManager
{
	public class DownloadManagerScript : SingletonMonoBehaviourScript<DownloadManagerScript>
	{
		//1フレームに進む割合 (%)
		[SerializeField]
		private float progressPerFrame = 10f;

		//ダウンロードデータの置き場所
		public string DownloadPath {
			get { return Path.Combine(Application.persistentDataPath, "DownloadData"); }
		}

		/// <summary>
		/// 基本パックのダウンロード (進捗ウィンドウを出して、終わったら閉じる)
		/// </summary>
		public IEnumerator StartBasePackDownLoad() {
			SystemWindowManagerScript.instance.OpenDownLoadProgressWindow();
			Directory.CreateDirectory(DownloadPath);
			for (float progress = 0; progress < 100; progress += progressPerFrame) {
				SystemWindowManagerScript.instance.SetValueDownLoadProgressWindow(progress);
				yield return null;
			}
			SystemWindowManagerScript.instance.SetValueDownLoadProgressWindow(100);
			File.WriteAllText(Path.Combine(DownloadPath, "basepack.txt"), GameParameterManegerScript.instance.DLVersion);
			SystemWindowManagerScript.instance.CloseDownLoadProgressWindow();
		}

		//サーバーに新しいデータ (追加パック) があるか
		public bool IsUpdatePackFlag { get; private set; }
		private string updatePackVersion;

		/// <summary>
		/// サーバーのデータのバージョン (game_state の dldata_ver) と端末のものを比べる
		/// </summary>
		public IEnumerator CheckUpdatePackCoroutine() {
			while (!HttpAccessApiManagerScript.instance.AccessCheck()) {
				yield return null;
			}
			HttpAccessApiManagerScript.instance.HttpAccessStart(HTTPAccessType.CheckAppState, new Hashtable());
			while (!HttpAccessApiManagerScript.instance.AccessCheck()) {
				yield return null;
			}
			JSONObject json = HttpAccessApiManagerScript.instance.GetDataToJson();
			JSONObject gameState = json != null ? json.GetField("game_state") : null;
			JSONObject version = gameState != null ? gameState.GetField("dldata_ver") : null;
			updatePackVersion = version != null ? version.str : GameParameterManegerScript.instance.DLVersion;
			IsUpdatePackFlag = updatePackVersion != GameParameterManegerScript.instance.DLVersion;
		}

		/// <summary>
		/// 追加パックがあればダウンロードする
		/// </summary>
		public IEnumerator StartUpdatePackDownLoad() {
			if (!IsUpdatePackFlag) {
				yield break;
			}
			GameParameterManegerScript.instance.DLVersion = updatePackVersion;
			yield return StartCoroutine(StartBasePackDownLoad());
			IsUpdatePackFlag = false;
		}

		/// <summary>
		/// ダウンロードデータの削除
		/// </summary>
		public void DeleteDownloadData() {
			if (Directory.Exists(DownloadPath)) {
				Directory.Delete(DownloadPath, true);
			}
		}
	}
}
