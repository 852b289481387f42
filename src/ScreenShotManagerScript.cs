/// <summary>
/// ScreenShotManagerScript.cs
/// スクリーンショットをがきます
/// </summary>
using UnityEngine;
using System.IO;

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
		string dir = Application.persistentDataPath + SCREEN_SHOT_PATH;
		Directory.CreateDirectory(dir);
#if UNITY_ANDROID || UNITY_IOS
		Application.CaptureScreenshot(SCREEN_SHOT_PATH.TrimStart('/') + fileName + ".png");
#else
		Application.CaptureScreenshot(dir + fileName + ".png");
#endif
	}
}
