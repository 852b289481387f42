// エンジンの代役が拠り所にしている規則: コルーチン、ライフサイクル、シーン切り替え、プレースホルダー
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class EngineTests : GameTest
{
	class Recorder : MonoBehaviour
	{
		public List<string> calls = new List<string>();
		public float resumedAt = -1;
		void Awake() { calls.Add("Awake"); }
		void OnEnable() { calls.Add("OnEnable"); }
		void Start() { calls.Add("Start"); }
		void Update() { if (!calls.Contains("Update")) calls.Add("Update"); }
		void OnDestroy() { calls.Add("OnDestroy"); }
		public IEnumerator WaitHalfSecond() {
			yield return new WaitForSeconds(0.5f);
			resumedAt = Time.time;
		}
	}

	[Fact]
	public void CoroutineWaitsForSecondsInFrames() {
		var r = new GameObject("r").AddComponent<Recorder>();
		float started = Time.time;
		r.StartCoroutine(r.WaitHalfSecond());
		EngineHost.Run(0.4f);
		Assert.Equal(-1, r.resumedAt);
		EngineHost.Run(0.2f);
		Assert.InRange(r.resumedAt - started, 0.49f, 0.54f);
	}

	[Fact]
	public void AwakeAndOnEnableOnAddStartBeforeFirstUpdate() {
		var r = new GameObject("r").AddComponent<Recorder>();
		Assert.Equal(new[] { "Awake", "OnEnable" }, r.calls);
		EngineHost.Frame();
		Assert.Equal(new[] { "Awake", "OnEnable", "Start", "Update" }, r.calls);
	}

	[Fact]
	public void InactiveObjectWakesWhenActivatedAndStopsCoroutines() {
		var go = new GameObject("r");
		go.SetActive(false);
		var r = go.AddComponent<Recorder>();
		Assert.Empty(r.calls);
		go.SetActive(true);
		Assert.Equal(new[] { "Awake", "OnEnable" }, r.calls);
		r.StartCoroutine(r.WaitHalfSecond());
		go.SetActive(false);
		EngineHost.Run(1f);
		Assert.Equal(-1, r.resumedAt);
	}

	[Fact]
	public void SceneChangeDestroysSceneObjectsButKeepsManagers() {
		EngineHost.LoadFirstScene("Scene_TitleLogo");
		var manager = GameManager.SceneManagerScript.instance;
		var sceneObject = new GameObject("in scene").AddComponent<Recorder>();
		Application.LoadLevel("Scene_Title");
		Assert.True(sceneObject != null);		// フレームの終わりまでは生きている
		EngineHost.Frame();
		Assert.True(sceneObject == null);
		Assert.Contains("OnDestroy", sceneObject.calls);
		Assert.True(manager != null);
		Assert.Same(manager, GameManager.SceneManagerScript.instance);
		Assert.Equal(new[] { "Scene_TitleLogo", "Scene_Title" }, loadedScenes);
	}

	[Fact]
	public void SceneRootScriptGetsPlaceholderFields() {
		EngineHost.LoadFirstScene("Scene_TitleLogo");
		GameObject root = GameObject.Find("Scene_TitleLogo");
		var script = root.GetComponent<Scene_TitleLogoScript>();
		Assert.NotNull(script);
		Transform logo = root.transform.Find("tweenAlphaLogoEldaTra");
		Assert.NotNull(logo.GetComponent<TweenAlpha>());
		// 自分で作ったオブジェクトは Unity と同じ (プレースホルダーではない)
		Assert.Null(new GameObject("plain").transform.Find("child"));
	}

	[Fact]
	public void InstantiateCopiesTreeAndPointsInsideAtTheCopy() {
		var prefab = (GameObject)Resources.Load("SomePrefab");
		var holder = prefab.GetComponent<ScreenManagerHolder>();
		var copy = Object.Instantiate(prefab);
		var copied = copy.GetComponent<ScreenManagerHolder>();
		Assert.NotSame(holder, copied);
		Assert.NotNull(copied.label);
		Assert.Same(copy.transform, copied.label.transform.parent);
		Assert.Equal(new[] { "Awake" }, copied.calls.GetRange(0, 1));
	}

	class ScreenManagerHolder : MonoBehaviour
	{
		public UILabel label;
		public List<string> calls = new List<string>();
		void Awake() { calls.Add("Awake"); }
	}
}
