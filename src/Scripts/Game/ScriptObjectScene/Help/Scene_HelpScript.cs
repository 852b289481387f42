using UnityEngine;
using System.Collections;
using Utage;
using BaseClass;
using GameManager;

/// <summary>
/// ヘルプ.
/// </summary>
public class Scene_HelpScript : Scene_BaseScript<Scene_HelpScript> {
	
	/// <summary>
	/// Raises the initialize event.
	/// </summary>
	public override void OnInitialize(){
	}

	/// <summary>
	/// Raises the finalize event.
	/// </summary>
	public override void OnFinalize(){
	}

	// Use this for initialization
	void Start () {
		SoundManager.GetInstance().PlayBGM(BGM_No.MyRoom);
		// Started as a coroutine, so the web view opens only after the fade has finished.
		StartCoroutine(CoWaitOpen());
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	/// <summary>
	/// フェード待機後にヘルプのWebViewを開く.
	/// </summary>
	private IEnumerator CoWaitOpen(){
		// 画面をフェードインし、終了を待つ
		ScreenFadeManagerScript.instance.FadeIn();
		// Waits one frame per check until the fade completes.
		while(ScreenFadeManagerScript.instance.CheckFade()){
			yield return 0;
		}
		string Userid = GameParameterManegerScript.instance.UserId;
		string UniqueId = GameParameterManegerScript.instance.UniqueId;
		// The user ID and unique ID are passed along with the help URL and a fixed rectangle of 0,
		// 30, 970, 460.
		WebViewManagerScript.instance.OpenWebView(defineManagerScript.HelpURLPath, 0, 30, 970, 460, Userid, UniqueId, 0.ToString());
	}
	
	/// <summary>
	/// Return Button Event.
	/// </summary>
	public void ReturnButton(){
		// The web view is closed before the sound and the scene change.
		WebViewManagerScript.instance.CloseWebView();
		SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[1], 1);
		SceneManagerScript.instance.ChangeBeforeScene();
	}
}
