using UnityEngine;
using GameManager;
using GameManager.Define;
using GameManager.definemanma;
using MinigameManager;

/// <summary>
/// ミニゲームのデバック管理
/// </summary>
public class MinigameDebug : SingletonMonoBehaviourScript<MinigameDebug>
{
	/// <summary>自ウィンドウ</summary>
	public GameObject window;
	/// <summary>エリアNO</summary>
	public UIInput areaNo;
	/// <summary>STEPNO</summary>
	public UIInput stageNo;

	private void Start()
	{
		Application.targetFrameRate = 30;	//アプリケーションのフレームレートを30fpsに設定
	}

	/// <summary>
	/// ウィンドウ初期化
	/// </summary>
	public void Init()
	{
		// The same 30 fps cap is set in Start and Init, so it holds whichever one runs first.
		Application.targetFrameRate = 30;	//アプリケーションのフレームレートを30fpsに設定
		//ウィンドウを表示する
		window.SetActive(true);
	}
	
	/// <summary>
	/// ミニゲームシーンへ移動する
	/// </summary>
	public void PlayStage()
	{
		window.SetActive(false);
		// The scene is loaded by name, so it must be listed in the build settings.
		Application.LoadLevel("Scene_Minigame");
	}
}
