/*
 * Sets up the CG memory scene in a fixed order. It waits for the text adventure data download,
 * starts the memory BGM, requests the CG history from the server, then initialises and opens the
 * CG gallery and fades the screen in. The response adds each listed cg_key to the engine's gallery
 * save data and updates character parameters from play_data. ReturnSequence sends the matching end
 * request and waits for its response before switching back to the previous scene.
 */
using UnityEngine;
using System.Collections;
using BaseClass;
using GameManager;

public class Scene_MemoryCGScript : Scene_BaseScript<Scene_MemoryCGScript> {
    //プロパティ=======================================
	public UICGGalleryScript cgGallery;
    #region 協力者
    #endregion
    #region --- internal 集合クラス ---
    #region --- internal 定数 ---
    #endregion
    #region --- internal フィールド---
    #endregion
    #region --- internal プロパティ---
    #endregion
    #region --- internal メソッド---
    #endregion
    #endregion
    //インターフェイス動作実装=======================================
    #region 
    #endregion
    //デリゲード用メソッド=======================================
    #region
    #endregion
    //外部通信実装=======================================
    #region
    #endregion
    //MonoBehaviour基本動作=======================================
    #region
	// Use this for initialization
	IEnumerator Start () {
        TextAdvManagerScript.instance.InitDataDownloadStart();
        while (!TextAdvManagerScript.instance.DownloadCheck())
        {
            yield return 0;
        }
        yield return StartCoroutine(TextAdvManagerScript.instance.AdvEngine.SoundManager.CoPlayBGM(BGM_No.Memory));


        // The history request finishes before Init and Open run, so the gallery reads the CG
        // labels and character flags this request has just stored.
        yield return StartCoroutine(AccessStratMemoryCGSequence());
		
		cgGallery.Init();
		cgGallery.Open();
		
        ScreenFadeManagerScript.instance.FadeIn();
	}
	
	// Update is called once per frame
	void Update () {
	}
	#endregion
	//Original動作=======================================
	#region
	
	#endregion
	//Function内部処理=======================================
	#region
	#endregion
	//Ienumerator内部処理=======================================
	#region
	//HTTPアクセススタート
	private IEnumerator AccessStratMemoryCGSequence()
	{
		Hashtable param = new Hashtable();
		// get_playdata is sent as "1"; the play_data field of the response is read below.
		param.Add("get_playdata", "1");
		HttpAccessApiManagerScript.instance.HttpAccessStart(HTTPAccessType.StartCgHistory, param);
		
		//ローディングが終わるまで待つ
		while(!HttpAccessApiManagerScript.instance.AccessCheck())
		{
			yield return 0;
		}
		
		//データ受け取り
		JSONObject json = HttpAccessApiManagerScript.instance.GetDataToJson();
		if(json != null)
		{

			JSONObject cgDataListJSON = json.GetField("cg_datalist");
			JSONObject playDataJSON = json.GetField("play_data");


			//キー付加
			if(cgDataListJSON != null)
			{
				for(int i = 0; i < cgDataListJSON.Count; i++)
				{
					JSONObject CgKeyJSON = cgDataListJSON[i].GetField("cg_key");
					JSONObject NewUnlocksJSON = cgDataListJSON[i].GetField("new_flag"); 
					
					//null判定
					if(CgKeyJSON != null && NewUnlocksJSON != null)
					{
						string CgKey = (string)CgKeyJSON.str;
						//新作判定
						string NewUnlocks = (string)NewUnlocksJSON.str;					
						TextAdvManagerScript.instance.AdvEngine.SystemSaveData.GalleryData.AddCgLabel(CgKey);
					}
					 
				}
			}
			// When play_data is absent, null is passed here.
			if(GameParameterManegerScript.instance.SetCharcterDataFromJson(playDataJSON)) 
            {
			}
		
		}

	}
	//戻る: 終了を伝えてから前のシーンへ
	public IEnumerator ReturnSequence()
	{
		yield return StartCoroutine(AccessEndMemoryCGSequence());
		SceneManagerScript.instance.ChangeBeforeScene();
	}
	//HTTPアクセス終了
	private IEnumerator AccessEndMemoryCGSequence()
	{
		Hashtable param = new Hashtable();
		
		// The end request sends an empty parameter table, and ReturnSequence waits for its
		// response before changing scene.
		HttpAccessApiManagerScript.instance.HttpAccessStart(HTTPAccessType.EndCgHistory, param);
		
		//ローディングが終わるまで待つ
		while(!HttpAccessApiManagerScript.instance.AccessCheck())
		{
			yield return 0;
		}
		
		//データ受け取り
		JSONObject json = HttpAccessApiManagerScript.instance.GetDataToJson();
		if(json != null)
		{
		}
		
	}
	#endregion
	#region デバック用メソッド

	#endregion
}
