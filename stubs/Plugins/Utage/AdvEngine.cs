// Utage の代役 (stand-in): AdvEngine とその持ち物 (設定, パラメータ, フェード, セーブ, ギャラリー)。シナリオは作り直さない
// (ゲーム独自のコマンドだけ、同梱のデータから受け手に渡す)
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace Utage
{
	// シナリオエンジン: ラベルを一定時間「再生」して終わる
	public class AdvEngine : MonoBehaviour
	{
		public const float PlaySeconds = 2f;			// 1 シナリオを再生している長さ
		public readonly List<string> Played = new List<string>();	// 始めたラベル (順に)

		int framesLeft;
		bool isSceneGallery;
		AdvConfig config;
		readonly AdvParamManager param = new AdvParamManager();
		readonly AdvDataManager dataManager = new AdvDataManager();
		readonly AdvTransitionManager transitionManager = new AdvTransitionManager();
		readonly AdvSaveManager saveManager = new AdvSaveManager();

		public AdvParamManager Param { get { return param; } }
		public AdvDataManager DataManager { get { return dataManager; } }
		public AdvTransitionManager TransitionManager { get { return transitionManager; } }
		public AdvSaveManager SaveManager { get { return saveManager; } }
		public AdvSystemSaveData SystemSaveData { get { return AdvSystemSaveData.Shared; } }
		public SoundManager SoundManager { get { return SoundManager.GetInstance(); } }
		public AdvConfig Config {
			get {
				if (config == null) config = GetComponent<AdvConfig>();
				if (config == null) config = gameObject.AddComponent<AdvConfig>();
				return config;
			}
		}

		// 起動データ・シナリオデータはすぐ読み終わる (中身は空)
		public bool IsWaitBootLoading { get { return false; } }
		public bool IsLoading { get { return false; } }

		public bool IsEndScenario { get { return framesLeft <= 0; } }
		/// <summary>
		/// A pause is never reported, so this equals IsEndScenario; in Utage it is also true while
		/// a scenario is paused.
		/// </summary>
		public bool IsEndOrPauseScenario { get { return IsEndScenario; } }
		public bool IsSceneGallery { get { return isSceneGallery; } }

		// ラベルのシナリオを始める
		public void JumpScenario(string label) {
			Played.Add(label);
			commandsLabel = label;
			framesLeft = Mathf.CeilToInt(PlaySeconds / Time.deltaTime - 0.001f);
			isSceneGallery = false;
		}
		// シーン回想として始める
		public void StartSceneGallery(string label) {
			JumpScenario(label);
			isSceneGallery = true;
		}
		public void WriteSystemData() { SystemSaveData.Write(); }

		void Update() {
			if (config != null && config.IsSkip) framesLeft = 0;	// スキップ中は最後まで飛ばす
			if (framesLeft > 0) framesLeft--;
			if (framesLeft == 0 && commandsLabel != null) RunCommands();
			transitionManager.Update();
		}

		// シナリオのゲーム独自のコマンド (CharaLoad など) を、ゲームのコマンドの受け手 (ReceiveCommand を持つもの) に渡す。
		// シナリオのシートは同梱されないので、ラベルごとのコマンドを StreamingAssets/Utage/scenario.json から読む:
		// {label: [{if: "変数=値" (& で並べるとすべて。無ければいつも), command: [名前, 引数...]}]}。終わるまでに実行される
		string commandsLabel;
		void RunCommands() {
			string label = commandsLabel;
			commandsLabel = null;
			string path = Path.Combine(Application.streamingAssetsPath, "Utage", "scenario.json");
			if (!File.Exists(path)) return;
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path))) {
				if (!doc.RootElement.TryGetProperty(label, out JsonElement lines)) return;
				foreach (JsonElement line in lines.EnumerateArray()) {
					if (line.TryGetProperty("if", out JsonElement cond)
						&& !cond.GetString().Split('&').Select(c => c.Split('=')).All(kv => param.GetParameter(kv[0])?.ToString() == kv[1])) continue;
					var args = new object[7];
					int i = 0;
					foreach (JsonElement a in line.GetProperty("command").EnumerateArray()) args[i++] = a.GetString();
					for (; i < 7; i++) args[i] = string.Empty;
					foreach (MonoBehaviour receiver in FindObjectsOfType<MonoBehaviour>()) {
						var m = receiver.GetType().GetMethod("ReceiveCommand", new[] { typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string) });
						if (m != null) m.Invoke(receiver, args);
					}
				}
			}
		}
	}

	// 起動役: 起動データはすぐ読み終わるので、することはない
	public class AdvEngineStarter : MonoBehaviour { }

	// 設定 (スキップ, オート)
	public class AdvConfig : MonoBehaviour
	{
		public bool IsSkip { get; set; }
		public bool IsAutoBrPage { get; private set; }
		public void ToggleSkip() { IsSkip = !IsSkip; }
		public void ToggleAuto() { IsAutoBrPage = !IsAutoBrPage; }
		public void InitDefaultAll() { IsSkip = IsAutoBrPage = false; }
	}

	// シナリオの変数
	public class AdvParamManager
	{
		readonly Dictionary<string, object> values = new Dictionary<string, object>();
		/// <summary>
		/// Every key is accepted and stored, so this returns true each time; Utage returns false
		/// for a name its parameter sheet does not define.
		/// </summary>
		public bool TrySetParameter(string key, object value) { values[key] = value; return true; }
		public object GetParameter(string key) { return values.TryGetValue(key, out object v) ? v : null; }
	}

	// フェード: 指定の時間だけ待ち状態になる
	public class AdvTransitionManager
	{
		int framesLeft;
		public bool IsWait { get { return framesLeft > 0; } }
		/// <summary>
		/// The color is ignored and nothing is drawn; unlike Utage's screen fade, only IsWait is
		/// set for the given time.
		/// </summary>
		public void FadeIn(float time, Color color) { Wait(time); }
		public void FadeOut(float time, Color color) { Wait(time); }
		void Wait(float time) { framesLeft = Mathf.CeilToInt(time / Time.deltaTime - 0.001f); }
		internal void Update() { if (framesLeft > 0) framesLeft--; }
	}

	// 中断セーブ: 代役はセーブ枠もキャプチャも持たない
	public class AdvSaveManager
	{
		/// <summary>
		/// Both bodies are empty: Utage would clear the capture texture and delete the save files
		/// here.
		/// </summary>
		public void ClearCaptureTexture() { }
		public void DeleteAllSaveData() { }
	}

	// システムセーブ (ギャラリー): 端末に 1 つ。persistentDataPath ごとに共有し、WriteSystemData でファイルに書く
	public class AdvSystemSaveData
	{
		static AdvSystemSaveData shared;
		static string sharedPath;
		readonly string path;
		public AdvGallerySaveData GalleryData { get; private set; }

		AdvSystemSaveData(string path) {
			this.path = path;
			GalleryData = File.Exists(path)
				? new AdvGallerySaveData(JsonSerializer.Deserialize<Dictionary<string, List<string>>>(File.ReadAllText(path)))
				: new AdvGallerySaveData(null);
		}
		internal static AdvSystemSaveData Shared {
			get {
				if (shared == null || sharedPath != Application.persistentDataPath) {
					sharedPath = Application.persistentDataPath;
					shared = new AdvSystemSaveData(Path.Combine(sharedPath, "utage_system.json"));
				}
				return shared;
			}
		}
		internal void Write() {
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllText(path, JsonSerializer.Serialize(GalleryData.labels));
		}
		// ファイルを消して空に戻す
		public void Delete() {
			if (File.Exists(path)) File.Delete(path);
			GalleryData.AllClear();
		}
	}

	// ギャラリー: ゲームが登録したラベルの集合 (CG, シーン回想, サウンド)
	public class AdvGallerySaveData
	{
		internal readonly Dictionary<string, List<string>> labels;
		internal AdvGallerySaveData(Dictionary<string, List<string>> saved) {
			labels = saved ?? new Dictionary<string, List<string>>();
			foreach (string kind in new[] { "cg", "scene", "sound" }) if (!labels.ContainsKey(kind)) labels[kind] = new List<string>();
		}
		void Add(string kind, string label) { if (!labels[kind].Contains(label)) labels[kind].Add(label); }
		internal List<string> Labels(string kind) { return labels[kind]; }

		public void AddCgLabel(string label) { Add("cg", label); }
		public bool CheckCgLabel(string label) { return labels["cg"].Contains(label); }
		public void AddSceneLabel(string label) { Add("scene", label); }
		public bool CheckSceneLabels(string label) { return labels["scene"].Contains(label); }
		public void AddSoundLabel(string label) { Add("sound", label); }
		public void AddSoundLabelForID(string id) { Add("sound", id); }		// ID とラベルは同じ (LabelToID)
		public bool CheckSoundLabels(string label) { return labels["sound"].Contains(label); }
		public void AllClear() { foreach (List<string> l in labels.Values) l.Clear(); }
	}
}
