// Unity エンジンの代役 (stand-in): Time, Input, Screen, Application, PlayerPrefs, Debug, Resources, 属性
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
	//-------------------------------------------------
	// ホスト (player) がエンジンを動かす入口
	//-------------------------------------------------
	public static class EngineHost
	{
		// シーン名からルートスクリプトの型を返す (player が登録する)
		public static Func<string, Type> SceneScript;
		// 子のプレースホルダー (名前, フィールドの型) がシーンデータで開いているか (player が登録する。無ければ開いている)
		public static Func<string, Type, bool> PlaceholderActive;
		public static event Action<string> SceneLoaded;
		public static event Action<string> Logged;
		public static event Action FrameEnded;
		public static readonly List<Exception> Exceptions = new List<Exception>();
		public static bool QuitRequested;

		internal static void OnSceneLoaded(string name) { SceneLoaded?.Invoke(name); }
		internal static void OnLog(string text) { Logged?.Invoke(text); }
		internal static void OnFrameEnded() { FrameEnded?.Invoke(); }

		// 最初のシーンを読み込む
		public static void LoadFirstScene(string name) { Engine.pendingScene = name; Engine.LoadScene(); }
		public static void Frame() { Engine.Frame(); }
		public static void Run(float seconds) {
			for (int i = Mathf.CeilToInt(seconds / Time.deltaTime - 0.001f); i > 0; i--) Engine.Frame();
		}
		public static IEnumerable<GameObject> RootObjects { get { return Engine.roots.ToList(); } }

		// 入力 (次のフレームだけ)
		public static void MouseDown(Vector3 pos) { Input.Press(pos); }
		public static void MouseUp() { Input.Release(); }
		public static void MouseMove(Vector3 pos) { Input.Move(pos); }
		public static void KeyDown(KeyCode key) { Input.keysDown.Add(key); }

		// すべてを捨てて最初からにする (テスト用)
		public static void Reset(string persistentDataPath) {
			// 破棄のときに作られたもの (OnDestroy からマネージャーを呼ぶなど) もなくなるまで
			while (Engine.roots.Count > 0) foreach (GameObject go in Engine.roots.ToList()) Engine.DestroyNow(go);
			Engine.invokes.Clear();
			Engine.destroys.Clear();
			Engine.pendingScene = null;
			Exceptions.Clear();
			QuitRequested = false;
			Time.time = Time.realtimeSinceStartup = 0;
			Time.frameCount = 0;
			Input.Release();
			Input.EndFrame();
			Application.persistentDataPath = persistentDataPath;
			PlayerPrefs.Load();
		}
	}

	public static class Time
	{
		public static float time, realtimeSinceStartup;
		public static float deltaTime = 1f / 30f;		// 固定ステップ
		public static float fixedDeltaTime = 1f / 30f;
		public static float unscaledDeltaTime { get { return deltaTime; } }
		public static float timeScale = 1f;
		public static int frameCount;
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public Vector2 deltaPosition;
		public TouchPhase phase;
		public int tapCount;
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		Mouse0 = 323, Mouse1, Mouse2,
	}

	public static class Input
	{
		static bool held, down, up, moved;
		static Vector3 position;
		internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		internal static void Press(Vector3 pos) { position = pos; held = down = true; }
		internal static void Release() { if (held) up = true; held = false; }
		internal static void Move(Vector3 pos) { if (held) { position = pos; moved = true; } }
		internal static void EndFrame() { down = up = moved = false; keysDown.Clear(); }

		public static Vector3 mousePosition { get { return position; } }
		/// <summary>
		/// Only button 0 is tracked, so buttons 1 and 2 always give false here, unlike Unity, which
		/// reports the right and middle mouse buttons too.
		/// </summary>
		public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
		public static bool GetMouseButton(int button) { return button == 0 && held; }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
		/// <summary>
		/// GetKey is true only in the frame a key was sent through KeyDown, because keysDown is
		/// emptied at each EndFrame, unlike Unity, where GetKey stays true for as long as the key
		/// is held.
		/// </summary>
		public static bool GetKey(KeyCode key) { return keysDown.Contains(key); }
		public static bool anyKeyDown { get { return down || keysDown.Count > 0; } }
		// 一本指のタッチとしても見える
		public static int touchCount { get { return held || up ? 1 : 0; } }
		public static Touch GetTouch(int index) {
			return new Touch { position = position, tapCount = 1, phase = down ? TouchPhase.Began : up ? TouchPhase.Ended : moved ? TouchPhase.Moved : TouchPhase.Stationary };
		}
		public static Touch[] touches { get { return touchCount == 0 ? new Touch[0] : new[] { GetTouch(0) }; } }
		public static bool multiTouchEnabled;
	}

	public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation, Landscape = LandscapeLeft }
	public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }

	public static class Screen
	{
		public static int width = 640, height = 1136;
		// 自動回転にしても端末は回らないので、今の向きのまま
		static ScreenOrientation current = ScreenOrientation.Portrait;
		public static ScreenOrientation orientation {
			get { return current; }
			set { if (value != ScreenOrientation.AutoRotation) current = value; }
		}
		public static bool autorotateToPortrait, autorotateToPortraitUpsideDown, autorotateToLandscapeLeft, autorotateToLandscapeRight;
		public static int sleepTimeout;
		public static float dpi = 326;
	}

	public enum RuntimePlatform { OSXEditor = 0, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
	public enum SystemLanguage { Japanese = 22, English = 10 }

	public static class Application
	{
		public static int targetFrameRate = -1;
		public static string loadedLevelName = "";
		public static RuntimePlatform platform = RuntimePlatform.Android;
		public static bool isPlaying = true;
		public static bool isEditor;
		public static string version = "1.13";
		public static SystemLanguage systemLanguage = SystemLanguage.Japanese;
		public static string dataPath = Path.Combine(AppContext.BaseDirectory, "Assets");
		public static string persistentDataPath = Path.Combine(AppContext.BaseDirectory, "save");
		public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }
		public static string temporaryCachePath { get { return Path.Combine(persistentDataPath, "cache"); } }
		public static readonly List<string> OpenedURLs = new List<string>();
		// この PC は LAN (Wi-Fi と同じ扱い) につながっている
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

		// フレームの終わりに切り替わる
		public static void LoadLevel(string name) { Engine.pendingScene = name; }
		/// <summary>
		/// Loading by index is ignored in this stub and no scene changes, unlike Unity, which loads
		/// the scene at that build index.
		/// </summary>
		public static void LoadLevel(int index) { }
		public static void Quit() { EngineHost.QuitRequested = true; }
		public static void OpenURL(string url) { OpenedURLs.Add(url); Debug.Log("OpenURL " + url); }
		/// <summary>
		/// Nothing is written here, unlike Unity, which saves a PNG image of the screen to the
		/// given file.
		/// </summary>
		public static void CaptureScreenshot(string file) { }
	}

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	// ファイルに保存される (Application.persistentDataPath)
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }
		internal static void Load() {
			values = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
		}
		static Dictionary<string, string> Values { get { if (values == null) Load(); return values; } }
		public static void Save() {
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
		}
		/// <summary>
		/// Each Set writes the whole JSON file to disk at once, unlike Unity, which keeps changes
		/// in memory until Save is called or the application quits.
		/// </summary>
		static void Set(string key, string value) { Values[key] = value; Save(); }
		static string Get(string key) { return Values.TryGetValue(key, out string v) ? v : null; }
		public static void SetString(string key, string value) { Set(key, value); }
		public static void SetInt(string key, int value) { Set(key, value.ToString()); }
		public static void SetFloat(string key, float value) { Set(key, value.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
		public static string GetString(string key, string defaultValue = "") { return Get(key) ?? defaultValue; }
		public static int GetInt(string key, int defaultValue = 0) { return int.TryParse(Get(key), out int v) ? v : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0f) { return float.TryParse(Get(key), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float v) ? v : defaultValue; }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { Values.Remove(key); Save(); }
		public static void DeleteAll() { Values.Clear(); Save(); }
	}

	public static class Debug
	{
		public static bool isDebugBuild;
		public static void Log(object message) { EngineHost.OnLog(message?.ToString()); }
		public static void LogWarning(object message) { EngineHost.OnLog("Warning: " + message); }
		public static void LogError(object message) { EngineHost.OnLog("Error: " + message); }
		public static void LogException(Exception e) { EngineHost.Exceptions.Add(e); EngineHost.OnLog("Exception: " + e); }
		public static void DrawLine(Vector3 a, Vector3 b, Color c) { }
	}

	public static class SystemInfo
	{
		public static string deviceModel = "StandIn Phone";
		public static string operatingSystem = "Android OS 9";
		public static string deviceUniqueIdentifier = "standin-device-0001";
	}

	public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput, Hidden }

	public static class Handheld
	{
		public static readonly List<string> PlayedMovies = new List<string>();
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode mode) { PlayedMovies.Add(path); return true; }
		public static void Vibrate() { }
	}

	// ゲームに同梱されるファイル (Assets/Resources) を読む。無い絵は空の代わりを返す
	public static class Resources
	{
		static string Find(string path) {
			string dir = Path.Combine(Application.dataPath, "Resources", Path.GetDirectoryName(path) ?? "");
			if (!Directory.Exists(dir)) return null;
			return Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault();
		}
		public static Object Load(string path) { return Load(path, typeof(GameObject)); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		public static Object Load(string path, Type type) {
			string name = Path.GetFileName(path);
			if (type == typeof(TextAsset)) {
				string file = Find(path);
				return file == null ? null : new TextAsset(File.ReadAllText(file)) { name = name };
			}
			// A GameObject or Object request gives a new placeholder even when nothing exists at
			// that path, unlike Unity, which returns null for a missing resource.
			if (type == typeof(GameObject) || type == typeof(Object))
				return Engine.MakePlaceholder(name, null, 0);
			// A component request also gives a fresh placeholder's component whether or not a file
			// exists, where Unity returns null for a missing resource.
			if (typeof(Component).IsAssignableFrom(type))
				return Engine.MakePlaceholder(name, null, 0).GetComponent(type);
			if (type.IsAbstract) return null;
			var asset = (Object)Activator.CreateInstance(type, true);
			asset.name = name;
			return asset;
		}
		public static void UnloadUnusedAssets() { }
	}

	//-------------------------------------------------
	// 属性
	//-------------------------------------------------
	[AttributeUsage(AttributeTargets.All)] public sealed class SerializeField : Attribute { }	// Unity の属性はプロパティにも付けられる (何もしない)
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menu) { } }
	[AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1;
		public RequireComponent(Type type) { m_Type0 = type; }
		public RequireComponent(Type type, Type type2) { m_Type0 = type; m_Type1 = type2; }
	}
}
