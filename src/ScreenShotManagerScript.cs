/// <summary>
/// ScreenShotManagerScript.cs
/// スクリーンショットをがきます
/// </summary>
using UnityEngine;

public class ScreenShotManagerScript : SingletonMonoBehaviourScript<ScreenShotManagerScript> {

    //パス名
    private const string SCREEN_SHOT_PATH = "/ScreenShot/";

	// Use this for initialization
	void Start () {
	
	}

	// Update is called once per frame
	void Update () {
	
	}
    //スクリーンショット取得
	public void GetScreenShot(string fileName)
    {
		Application.CaptureScreenshot(Application.dataPath + SCREEN_SHOT_PATH + fileName + ".png");
	}
}
