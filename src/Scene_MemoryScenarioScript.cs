/*
 * Prepares the scenario memory scene. After the text adventure data has downloaded and the memory
 * BGM starts, it fetches the scenario history and adds each scenario key as a scene label in the
 * engine's gallery save data. It then loads character parameters from play_data and builds the
 * gallery's tag dictionary and its tabs for the current memory mode. Only after that does it
 * initialise, open and fill the scenario list and fade in. ReturnSequence sends the end request
 * and waits for it before returning to the previous scene.
 */
using UnityEngine;
using System.Collections;
using BaseClass;
using GameManager;

public class Scene_MemoryScenarioScript : Scene_BaseScript<Scene_MemoryScenarioScript> {
    //プロパティ=======================================
	public UIScenarioGalleryScript scenearioGallery;
	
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

        // The key dictionary and the tabs are built inside this sequence, so they exist before
        // ListCreate runs below.
        yield return StartCoroutine(AccessStratMemoryScenarioSequence());
		
		scenearioGallery.Init();
		scenearioGallery.OnOpen();
		scenearioGallery.ListCreate();
		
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
	private IEnumerator AccessStratMemoryScenarioSequence()
	{
		Hashtable param = new Hashtable();
		param.Add("get_playdata", "1");
		HttpAccessApiManagerScript.instance.HttpAccessStart(HTTPAccessType.StartScenarioHistory, param);
		
		//ローディングが終わるまで待つ
		while(!HttpAccessApiManagerScript.instance.AccessCheck())
		{
			yield return 0;
		}
		
		//データ受け取り
		JSONObject json = HttpAccessApiManagerScript.instance.GetDataToJson();
		if(json != null)
		{
			JSONObject ScenarioDataListJSON = json.GetField("scenario_datalist");
			JSONObject playDataJSON = json.GetField("play_data");


			//キー・新作フラグ付加
			if(ScenarioDataListJSON != null && playDataJSON != null)
			{
				for(int i = 0; i < ScenarioDataListJSON.Count; i++)
				{
					JSONObject ScenarioKeyJSON = ScenarioDataListJSON[i].GetField("scenario_key");
					JSONObject NewUnlocksJSON = ScenarioDataListJSON[i].GetField("new_flag"); 
					
					//null判定
					if(ScenarioKeyJSON != null && NewUnlocksJSON != null)
					{
						string ScenarioKey = (string)ScenarioKeyJSON.str;
						//新作判定
						string NewUnlocks = (string)NewUnlocksJSON.str;
						TextAdvManagerScript.instance.AdvEngine.SystemSaveData.GalleryData.AddSceneLabel(ScenarioKey);
					}
					 
				}
			
			
				if(GameParameterManegerScript.instance.SetCharcterDataFromJson(playDataJSON)) 
                {
				}

                // The dictionary coroutine is awaited, so TabListCreate runs only after it
                // completes. The tabs are chosen by the memory mode stored in SceneManagerScript.
                yield return StartCoroutine(scenearioGallery.CreateScenarioTagAndKeyDictionary());
                scenearioGallery.TabListCreate(SceneManagerScript.instance.sceneMemoryScenarioMode);

				// One more frame passes before control returns to Start.
				yield return 0;
			}
		}
	}

	//戻る: 終了を伝えてから前のシーンへ
	public IEnumerator ReturnSequence()
	{
		yield return StartCoroutine(AccessEndMemoryScenarioSequence());
		SceneManagerScript.instance.ChangeBeforeScene();
	}
	//HTTPアクセス終了
	private IEnumerator AccessEndMemoryScenarioSequence()
	{
		Hashtable param = new Hashtable();
		
		// The end request carries an empty table, and ChangeBeforeScene runs only after its
		// response arrives.
		HttpAccessApiManagerScript.instance.HttpAccessStart(HTTPAccessType.EndScenarioHistory, param);
		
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
