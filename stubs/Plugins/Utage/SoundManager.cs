// Utage の代役 (stand-in): SoundManager (頼まれた再生を記録し、鳴っているストリームを持つ) と AssetFileManager (すぐ読み終わる空のファイル)
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Utage
{
	public class SoundManager : MonoBehaviour
	{
		public enum StreamType { Bgm, Voice }

		static SoundManager instance;
		public readonly List<string> Played = new List<string>();	// "SE:path", "BGM:path", "VOICE:path"
		readonly Dictionary<StreamType, string> playing = new Dictionary<StreamType, string>();
		readonly Dictionary<StreamType, int> fading = new Dictionary<StreamType, int>();	// 止まるまでのフレーム数
		AdvEngine engine;

		// 無ければ作る (シーンをまたいで残る)
		public static SoundManager GetInstance() {
			if (instance == null) instance = FindObjectOfType<SoundManager>();
			if (instance == null) {
				var go = new GameObject("SoundManager");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<SoundManager>();
			}
			return instance;
		}
		void Awake() { if (instance == null) instance = this; }

		// 今の BGM のパス (止まっていれば null)
		public string CurrentBgm { get { return playing.TryGetValue(StreamType.Bgm, out string p) ? p : null; } }
		public AdvEngine Engine {
			get { if (engine == null) engine = FindObjectOfType<AdvEngine>(); return engine; }
		}

		/// <summary>
		/// Nothing is heard, and volume, isLoop, isReplay and isForceRestart are ignored. The path
		/// is only logged and kept as the stream's current one, whereas Utage plays the audio.
		/// </summary>
		public void Play(StreamType type, string path, bool isLoop, float volume = 1f, bool isReplay = false, bool isForceRestart = false) {
			Played.Add(type.ToString().ToUpperInvariant() + ":" + path);
			playing[type] = path;
			fading.Remove(type);
		}
		public void Play(StreamType type, AssetFile file, bool isLoop, float volume = 1f, bool isReplay = false, bool isForceRestart = false) {
			Play(type, file.FileName, isLoop, volume, isReplay, isForceRestart);
		}
		public void PlaySE(string path, float volume = 1f, int channel = 0) { Played.Add("SE:" + path); }

		// ゲームの BGM 番号で鳴らす (番号の名前を記録する)
		public void PlayBGM(Enum no) { Play(StreamType.Bgm, no.ToString(), true); }
		public IEnumerator CoPlayBGM(Enum no) { PlayBGM(no); yield break; }

		// fadeTime 秒かけて止まる
		public void Stop(StreamType type, float fadeTime = 0f) {
			if (!playing.ContainsKey(type)) return;
			int frames = Mathf.CeilToInt(fadeTime / Time.deltaTime - 0.001f);
			if (frames <= 0) { playing.Remove(type); fading.Remove(type); }
			else fading[type] = frames;
		}
		public void StopAll(float fadeTime) { foreach (StreamType t in playing.Keys.ToList()) Stop(t, fadeTime); }
		public void StopSeAll() { }		// SE は鳴らしきり (持っていない)
		public bool IsStop(StreamType type) { return !playing.ContainsKey(type); }

		void Update() {
			foreach (StreamType t in fading.Keys.ToList())
				if (--fading[t] <= 0) { fading.Remove(t); playing.Remove(t); }
		}
	}

	// 読み込みはすぐ終わる。中身は空
	public static class AssetFileManager
	{
		public static AssetFile Load(string path, object user) { return new AssetFile(path); }
	}
	public class AssetFile
	{
		public string FileName { get; private set; }
		public bool IsLoadEnd { get { return true; } }
		internal AssetFile(string path) { FileName = path; }
		public void Unuse(object user) { }
	}
}
