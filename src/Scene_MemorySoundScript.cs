/*
 * Boots the memory sound screen as one chain of coroutines. It waits for the text-adventure data
 * download, plays the memory BGM and asks the server for the BGM history. It then registers sound
 * labels in the gallery save data, builds and opens the sound gallery, and fades the screen in.
 * Leaving reverses this: an end-of-history request is sent, and the scene switches back only after
 * it returns.
 */
using System.Collections;
using BaseClass;


/// <summary>
/// 思い出サウンド画面管理
/// </summary>
public class Scene_MemorySoundScript : Scene_BaseScript<Scene_MemorySoundScript> {

    public UISoundGalleryScript soundGallery;

	/// <summary>
	/// 起動時処理
	/// </summary>
	/// <returns></returns>
	IEnumerator Start()
	{
		// Passes an empty string; the polling loop below yields one frame at a time until
		// DownloadCheck reports completion, so nothing after it runs before the data is ready.
		GameManager.TextAdvManagerScript.instance.InitDataDownloadStart (string.Empty);
		while (!GameManager.TextAdvManagerScript.instance.DownloadCheck ()) {
			yield return 0;
		}
		yield return StartCoroutine(GameManager.TextAdvManagerScript.instance.AdvEngine.SoundManager.CoPlayBGM (GameManager.BGM_No.Memory));
		
		// Must finish before the gallery is built so that keys reported by the server are already
		// registered in GalleryData when the gallery reads it.
		yield return StartCoroutine (AccessStratMemorySoundSequence());

		// Registers the first twelve entries of BGMLabelKey; the array needs at least twelve
		// entries or the indexing throws.
		for (int i = 0; i < 12; i++) {
			GameManager.GameParameterManegerScript.instance.UtageEngine.SystemSaveData.GalleryData.AddSoundLabel (GameManager.defineManagerScript.BGMLabelKey [i]);
		}
		yield return StartCoroutine(soundGallery.CreateScenarioTagAndKeyDictionary ());
		soundGallery.TabListCreate();
		soundGallery.Init();
		soundGallery.Open();
		GameManager.ScreenFadeManagerScript.instance.FadeIn();
	}

	/// <summary>
	/// 更新処理
	/// </summary>
	void Update()
	{
	}

	/// <summary>
	/// シーン始めの条件監視処理
	/// </summary>
	private IEnumerator AccessStratMemorySoundSequence()
	{
		//音楽履歴表示
		Hashtable param = new Hashtable();
		
		GameManager.HttpAccessApiManagerScript.instance.HttpAccessStart (GameManager.HTTPAccessType.StartBgmHistory, param, GameManager.HttpAccessApiManagerScript.IndicatorViewType.DEFAULT);
		while (!GameManager.HttpAccessApiManagerScript.instance.AccessCheck ()) {
			yield return 0;
		}
		
		JSONObject json = GameManager.HttpAccessApiManagerScript.instance.GetDataToJson ();
		if (json != null) {
			JSONObject bgm_datalist = json.GetField ("bgm_datalist");
			if (bgm_datalist != null) {
				for (int i = 0; i <  bgm_datalist.Count; i++) {
					JSONObject bgm_key = bgm_datalist [i].GetField ("bgm_key");
					JSONObject new_flag = bgm_datalist [i].GetField ("new_flag");
					// An entry is registered only when both fields are present; the value of
					// new_flag itself is not checked.
					if (bgm_key != null && new_flag  != null) {
						GameManager.TextAdvManagerScript.instance.AdvEngine.SystemSaveData.GalleryData.AddSoundLabelForID (bgm_key.str);
					}
				}
			}
		}
	}
	
	//戻る: 終了を伝えてから前のシーンへ
	public IEnumerator ReturnSequence()
	{
		// Waits for the end request to complete so the scene change happens only after the server
		// call has returned.
		yield return StartCoroutine(AccessEndMemorySoundSequence());
		GameManager.SceneManagerScript.instance.ChangeBeforeScene();
	}

	/// <summary>
	/// シーン終了の条件監視処理
	/// </summary>
	private IEnumerator AccessEndMemorySoundSequence()
	{
		//音楽履歴表示
		Hashtable param = new Hashtable();
		
		GameManager.HttpAccessApiManagerScript.instance.HttpAccessStart (GameManager.HTTPAccessType.EndBgmHistory, param, GameManager.HttpAccessApiManagerScript.IndicatorViewType.DEFAULT);
		while (!GameManager.HttpAccessApiManagerScript.instance.AccessCheck ()) {
			yield return 0;
		}
		
		JSONObject json = GameManager.HttpAccessApiManagerScript.instance.GetDataToJson ();
		if (json != null) {
			
		}
	}
}
