/// <summary>
/// DownloadManagerScript.cs
/// ダウンロードデータの管理 (基本パックのダウンロードと削除)
/// </summary>
using System.Collections;
using System.Collections.Generic;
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
			// Writes the current DLVersion into basepack.txt. StartUpdatePackDownLoad sets
			// DLVersion before calling this method, so in that case the file holds the new
			// version.
			File.WriteAllText(Path.Combine(DownloadPath, "basepack.txt"), GameParameterManegerScript.instance.DLVersion);
			SystemWindowManagerScript.instance.CloseDownLoadProgressWindow();
		}

		//サーバーに新しいデータ (追加パック) があるか
		public bool IsUpdatePackFlag { get; private set; }
		/// <summary>
		/// Set by CheckUpdatePackCoroutine and read by StartUpdatePackDownLoad, so the check must
		/// run first.
		/// </summary>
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
			// If any level of the response is missing, updatePackVersion falls back to the stored
			// DLVersion, so a failed check reports no update.
			JSONObject gameState = json != null ? json.GetField("game_state") : null;
			JSONObject version = gameState != null ? gameState.GetField("dldata_ver") : null;
			updatePackVersion = version != null ? version.str : GameParameterManegerScript.instance.DLVersion;
			// This is a plain string inequality, so any difference counts as an update. "1.0.1"
			// against a stored "1.0.0" counts, and so does an older value.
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
				// The delete is recursive, so it also removes the voice folders under
				// DownloadPath.
				Directory.Delete(DownloadPath, true);
			}
		}

		//===============================================
		//	ボイスデータ (設定画面の「音声データを全てダウンロード」)
		//===============================================

		//ボイスを全てダウンロードし終えているか
		public static bool IsEndAllDownload;

		//Wi-Fi (LAN) につながっているか
		public static bool IsWifi {
			get { return Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork; }
		}

		//音質ごとの置き場所 (サーバーと端末)
		private string VoiceQuality {
			// Changing SoundQuality changes both the server folder and the local folder. Files
			// saved under the other quality are then not counted by
			// CheckScenarioAndSoundPackALLDownLoad.
			get { return GameParameterManegerScript.instance.SoundQuality ? "high" : "normal"; }
		}
		private string VoiceURL {
			get { return defineManagerScript.HttpAPIHeader + "/dl/voice/" + VoiceQuality + "/"; }
		}
		public string VoicePath {
			get { return Path.Combine(DownloadPath, "voice", VoiceQuality); }
		}

		//サーバーのボイスのファイル名 (1行に1つ。読めなければ空)
		private IEnumerator LoadVoiceList(List<string> names) {
			// The names go into the caller's list because a coroutine cannot return a value. If
			// the request fails, only a warning is logged and the list is left unchanged, which is
			// empty for both callers.
			WWW www = new WWW(VoiceURL + "list");
			yield return www;
			if (www.error != null) {
				Debug.LogWarning("ボイスの一覧を読めません: " + www.error);
				yield break;
			}
			names.AddRange(www.text.Split(new[] { '\n' }, System.StringSplitOptions.RemoveEmptyEntries));
		}

		/// <summary>
		/// ボイスが全て端末にあるか調べる (isDownLoad なら足りない時にダウンロードする)
		/// </summary>
		public IEnumerator CheckScenarioAndSoundPackALLDownLoad(bool isDownLoad) {
			List<string> names = new List<string>();
			yield return StartCoroutine(LoadVoiceList(names));
			// An empty or unreadable list counts as not downloaded because of the Count check.
			// Otherwise every listed name must exist in the current quality folder.
			IsEndAllDownload = names.Count > 0 && names.TrueForAll(name => File.Exists(Path.Combine(VoicePath, name)));
			if (isDownLoad && !IsEndAllDownload) {
				yield return StartCoroutine(StartScenarioAndSoundPackALLDownLoad());
			}
		}

		/// <summary>
		/// ボイスを全てダウンロードする (進捗ウィンドウを出して、終わったら閉じる)
		/// </summary>
		public IEnumerator StartScenarioAndSoundPackALLDownLoad() {
			IsEndAllDownload = false;
			List<string> names = new List<string>();
			// The list is fetched again rather than shared with the check. An empty list ends the
			// method before any window opens, and IsEndAllDownload stays false.
			yield return StartCoroutine(LoadVoiceList(names));
			if (names.Count == 0) {
				yield break;
			}
			SystemWindowManagerScript.instance.OpenDownLoadProgressWindow();
			Directory.CreateDirectory(VoicePath);
			for (int i = 0; i < names.Count; i++) {
				WWW www = new WWW(VoiceURL + names[i]);
				yield return www;
				if (www.error != null) {
					Debug.LogWarning("ボイスのダウンロード失敗: " + names[i] + " " + www.error);
					SystemWindowManagerScript.instance.CloseDownLoadProgressWindow();
					// When a file fails, the window is closed and IsEndAllDownload stays false.
					// Files written before the failure remain on disk.
					yield break;
				}
				// Each file is written as soon as it arrives, and files already on disk are
				// fetched again. Progress is the share of files done: with four files it reads 25,
				// 50, 75 and 100.
				File.WriteAllBytes(Path.Combine(VoicePath, names[i]), www.bytes);
				SystemWindowManagerScript.instance.SetValueDownLoadProgressWindow(100f * (i + 1) / names.Count);
			}
			SystemWindowManagerScript.instance.CloseDownLoadProgressWindow();
			IsEndAllDownload = true;
		}

		/// <summary>
		/// ボイスを端末に残さない (消す)
		/// </summary>
		public void DeleteVoiceData() {
			string path = Path.Combine(DownloadPath, "voice");
			if (Directory.Exists(path)) {
				// Removes the high and normal quality folders together.
				Directory.Delete(path, true);
			}
		}
	}

	//ボイスの保存の設定
	public enum DownLoadSettingID {
		DownLoadSettingID_DownLoad,	//端末に保存する
		DownLoadSettingID_NODATA,	//保存しない
	}
}
