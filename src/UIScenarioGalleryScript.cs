/*
 * Builds and drives the scenario gallery screen: a tab strip of side-story categories read from a
 * local JSON table, a scrolling list of scenario items filtered by story type and character, and
 * the launch of a chosen scenario through the text-adventure engine.
 * CreateScenarioTagAndKeyDictionary has to complete before TabListCreate, because the tabs and the
 * Other-type filtering both read dicScenarioTagAndKey. List building runs as a coroutine guarded
 * by islistcreate, and LateUpdate lays out the grids after a rebuild and then clears that guard,
 * so tab and character switches are ignored while a rebuild is pending. Playing a scenario hides
 * the UI, waits on the engine, and restores the UI and the BGM when the scenario ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Utage;
public class UIScenarioGalleryScript : MonoBehaviour
{

    [SerializeField] private GameObject itemPrefab;
	public UIScrollView scrollView;
	public UIGrid	    uigrid;
	[SerializeField] private GameObject tabItemPrefab;
	public UIScrollView tabscrollView;
	public UIGrid	    tabuigrid;
	/// <summary>
	/// Number of items shown as readable in the current list, written to scenarioRateNow; it is
	/// also recomputed after a main scenario raises the level.
	/// </summary>
	private int nowrate;
	/// <summary>
	/// Position of the next created item among those passing the filter, not an index into
	/// itemDataList; after a build it equals the number of items shown.
	/// </summary>
	private int itemNum;
    /// リストデータ
    List<AdvSceneGallerySettingData> itemDataList = new List<AdvSceneGallerySettingData>();
    
	[SerializeField] private AdvEngine engine;
	/// <summary>
	/// Set when an item list has been built; LateUpdate consumes it to reposition the grid and
	/// reset the scroll view.
	/// </summary>
	private bool reset = false;
	private bool resettab = false;
	/// <summary>
	/// Guards ListCreate against overlapping rebuilds; stays true from the request until LateUpdate
	/// handles reset.
	/// </summary>
	private bool islistcreate = false;
	public GameObject UI;
	public GameObject scenarioRate;
	public CreateGraphicFontNumberObjectForNGUIScript scenarioRateNow;
	public CreateGraphicFontNumberObjectForNGUIScript scenarioRateMax;
	public UISprite CharacterSprite;
	public SpriteOnOffForNGUIScript harukaButtonScript;
	public SpriteOnOffForNGUIScript miyuButtonScript;
	public SpriteOnOffForNGUIScript sakumiButtonScript;
	public SpriteOnOffForNGUIScript hibikiButtonScript;
	public SpriteOnOffForNGUIScript kyoukoButtonScript;
	public UIButton MainButtonScript;
	public UIButton OtheButtonrScript;
	[SerializeField] private GameObject MainTab;
	[SerializeField] private GameObject OtherTab;
	/// <summary>
	/// Key into dicScenarioTagAndKey used to filter Other-type scenarios; set by ChangeTab.
	/// </summary>
	[SerializeField] private string OtherStoryTab=string.Empty;
	private string scenaioLabel;
	[SerializeField] private GameManager.StoryType storytype;
	[SerializeField] private GameManager.CharacterType storychractertype;
	[SerializeField] private ScenarioGalleryStoryTabScript scenarioGalleryStoryTabScript;
	[SerializeField] private Dictionary<string, string> dicScenarioTagAndKey = new Dictionary<string, string>();
	/// <summary>
	/// Blocks StartScenario while a launch is in progress; cleared when a gallery scenario ends or
	/// fails to start.
	/// </summary>
	[SerializeField] private bool isPlayScenario;

    public GameObject ItemPrefab
    {
		get{ return this.itemPrefab; }
		set{ this.itemPrefab = value; }
	}
	public AdvEngine Engine
    {
		// Lazily finds an AdvEngine in the scene when none was assigned, and caches it.
		get{ return this.engine ?? (this.engine = GameObject.FindObjectOfType<AdvEngine>()); }
	}

    /// <summary>
    /// Selects the Haruka button and picks the visible story tab and switch button from the scene
    /// mode; in Campaign mode it also sets storytype to Other without rebuilding the list.
    /// </summary>
    public void Init() {
		harukaButtonScript.SpriteOn = true;
		miyuButtonScript.SpriteOn =false;
		sakumiButtonScript.SpriteOn =false;
		hibikiButtonScript.SpriteOn =false;
		kyoukoButtonScript.SpriteOn =false;
		switch (GameManager.SceneManagerScript.instance.sceneMemoryScenarioMode) {
			case GameManager.SceneMemoryScenarioMode.Campaign:	//キャンペーンシナリオ
				storytype = GameManager.StoryType.Other;
				MainButtonScript.gameObject.SetActive(true);
				OtheButtonrScript.gameObject.SetActive(false);
				MainTab.SetActive(false);
				OtherTab.SetActive(true);
				break;
			default:
				MainButtonScript.gameObject.SetActive(false);
				OtheButtonrScript.gameObject.SetActive(true);
				MainTab.SetActive(true);
				OtherTab.SetActive(false);
				break;
		}
	}

	public IEnumerator CreateScenarioTagAndKeyDictionary()
	{
		//ラベルリスト取得
		dicScenarioTagAndKey.Clear();
		// Added before the table is read; TabListCreate selects whichever key its key list yields
		// first by default.
		dicScenarioTagAndKey.Add("オープニング","w_op");
		GameManager.ResourceLoadForWWWScript loadScript = gameObject.AddComponent<GameManager.ResourceLoadForWWWScript> ();
		loadScript.Load ("/Resources/data/MemoryScenarioTagAndKeyTable.json", GameManager.ResourceLoadForWWWScript.LoadType.Local);
		// Polls the loader each frame until IsAccess clears; the component is destroyed only after
		// its JSON text has been parsed.
		while (loadScript.IsAccess) {
			yield return 0;
		}
		JSONObject resourcejson = new JSONObject (loadScript.GetJsonText ());
		yield return 0;
		Destroy (loadScript);
		if (resourcejson != null) {
			//全ページを見る
			int cnt = 0;
			while (cnt < resourcejson.Count) {
				if (resourcejson [cnt] != null) {
					JSONObject tag = resourcejson [cnt].GetField ("tag");
					JSONObject key = resourcejson [cnt].GetField ("key");
					JSONObject type = resourcejson [cnt].GetField ("type");
					// Only rows with type 0 and both tag and key present are kept; a repeated tag
					// makes Dictionary.Add throw.
					if (tag != null && key != null && type.n == 0) {
						dicScenarioTagAndKey.Add (tag.str, key.str);
					}
				}
				cnt++;
			}
		}

	}

	// 開いたときの処理をおく
	public void OnOpen()
	{
		UI.SetActive(true);
	}
	
	// 戻ったタイミングで呼びだされる
	private void OnClose()
	{

	}

	/// <summary>
	/// Launches scenaioLabel: hides the gallery UI, waits for engine boot and the scenario
	/// download, fades the BGM out over one second and waits until it has stopped, then starts
	/// gallery playback.
	/// </summary>
	IEnumerator CoWaitScenearioOpen()
	{
		UI.SetActive(false);
		while (Engine.IsWaitBootLoading)
		{
			yield return 0;
		}
		// ダウンロードがまだだったらDLしておく
		GameManager.TextAdvManagerScript.instance.ScenarioDataDownloadStart (scenaioLabel);
		while (!GameManager.TextAdvManagerScript.instance.DownloadCheck ()) {
			yield return 0;
		}

		Engine.Config.IsSkip = false;
		SoundManager.GetInstance().Stop(SoundManager.StreamType.Bgm, 1.0f);
		while(!SoundManager.GetInstance().IsStop(SoundManager.StreamType.Bgm)) yield return 0;
		// If starting fails, the UI comes back at once so another scenario can be chosen.
		if (GameManager.TextAdvManagerScript.instance.StartSceneGallery (scenaioLabel)) {
			while (GameManager.TextAdvManagerScript.instance.IsWaitStartScenario) {
				yield return 0;
			}
			while (GameManager.TextAdvManagerScript.instance.AdvEngine.IsLoading) {
				yield return 0;
			}
			// The UI stays hidden for the whole scenario; this loop exits once the end handling
			// below reactivates it.
			while (!UI.activeSelf) {
				yield return 0;
				if (GameManager.TextAdvManagerScript.instance.AdvEngine.IsEndScenario == true) {
					if(GameManager.TextAdvManagerScript.instance.AdvEngine.IsSceneGallery == true){
						OnOpen ();
						UI.SetActive(false);
						OnOpen ();
						GameManager.TextAdvManagerScript.instance.AdvEngine.SoundManager.StopAll(0.2f);
						GameManager.TextAdvManagerScript.instance.AdvEngine.TransitionManager.FadeIn(0.3f,Color.black);
						GameManager.TextAdvManagerScript.instance.AdvEngine.SoundManager.PlayBGM(GameManager.BGM_No.Memory);
						// The level before the save is kept so that a change made by the server
						// save can be detected; for example 5 before and 6 after in a main
						// scenario sets the readable count to 6.
						int templevel = GameManager.GameParameterManegerScript.instance.CharacterParameters[(int)storychractertype].ScenarioLevel;
						yield return StartCoroutine(GameManager.TextAdvManagerScript.instance.SavetoServerForEndScenerio(true));
						if(GameManager.TextAdvManagerScript.instance.IsMainScenario && GameManager.GameParameterManegerScript.instance.CharacterParameters[(int)storychractertype].ScenarioLevel != templevel){
							nowrate = GameManager.GameParameterManegerScript.instance.CharacterParameters[(int)storychractertype].ScenarioLevel;
							// At level 20 or more with the scenario-21 flag set, the extra 21st
							// item is counted, so level 20 shows 21.
							if(GameManager.GameParameterManegerScript.instance.CharacterParameters[(int)storychractertype].ScenarioLevel >= 20 && GameManager.GameParameterManegerScript.instance.CharacterParameters[(int)storychractertype].IsOpenScenario21Flg){
								nowrate++;
							}
							scenarioRateNow.ValueForInt = nowrate;
						}
                        isPlayScenario = false;
                    }
                }
            }
		} else {
			isPlayScenario = false;
			UI.SetActive(true);
		}
	}

	/// <summary>
	/// Starts a rebuild only when none is pending; the flag is cleared in LateUpdate after the new
	/// list is laid out.
	/// </summary>
	public void ListCreate(){
		if (!islistcreate) {
			islistcreate = true;
			ListClear ();
			StartCoroutine (CoWaitListCreate ());
		}
	}
	//シナリオ項目を作る
	private IEnumerator CoWaitListCreate(){
		// When no engine is found, waits one second once; the Engine getter searches again on the
		// next access because the field is still null.
		if (Engine == null) {
			yield return new WaitForSeconds(1.0f);
		}
        while (Engine.IsWaitBootLoading) {
			yield return 0;
		}
		itemDataList = Engine.DataManager.SettingDataManager.SceneGallerySetting.List;
		// Returns at once because islistcreate is still set.
		ListCreate();
		Transform parent = uigrid.transform;
		nowrate=0;
		itemNum=0;
		// The first reachable but unread item gets WaitReading and later ones get
		// CanReadingBefore; this flag marks whether that first one has been placed.
		bool FirstCheckRead = true;
		for (int i = 0; i < itemDataList.Count; ++i)
		{
			int Search = -1;
			switch (storytype) {
				case GameManager.StoryType.Main:
				// Main stories match items whose label contains the story prefix followed by the
				// character prefix.
				string searchLabel = GameManager.defineManagerScript.StorySerchStr [(int)storytype] + GameManager.defineManagerScript.CharaSerchStr [(int)storychractertype];
					Search = itemDataList[i].ScenarioLabel.IndexOf(searchLabel);
					if (Search < 0) {
						continue;
					} else {
						// Only the first twenty matching items are listed, plus the twenty-first
						// when IsOpenScenario21Flg is set; later matches are skipped.
						if(itemNum >= 20){
							bool openScneario = false;

							if(itemNum == 20 && GameManager.GameParameterManegerScript.instance.CharacterParameters[(int)storychractertype].IsOpenScenario21Flg){
								openScneario = true;
							}

							if(!openScneario) continue;
						}
					}
					break;
				case GameManager.StoryType.Other:
				default:
				// Other stories match labels containing the key of the selected tab; OtherStoryTab
				// must be a key of the dictionary.
				Search = itemDataList[i].ScenarioLabel.IndexOf(dicScenarioTagAndKey [OtherStoryTab]);
				if (Search < 0) {
						continue;
					}
					break;
			}

			GameObject go = Instantiate(itemPrefab) as GameObject;
			if (go != null && parent != null)
			{
				// i is the index into itemDataList; it names the item and is passed to CreateView,
				// and StartScenario reads itemDataList by such an index.
				go.name = i.ToString();
				go.transform.parent = parent;
				go.transform.localScale = parent.localScale;
				go.transform.localPosition = parent.localPosition;
				go.transform.localRotation = Quaternion.identity;
				go.layer = parent.gameObject.layer;
				ScenarioGalleryItemScript itemscript = go.GetComponent<ScenarioGalleryItemScript>();
				AdvSceneGallerySettingData data = itemDataList[i];
				// isOpend is used only for Other stories.
				bool isOpend = Engine.SystemSaveData.GalleryData.CheckSceneLabels(data.ScenarioLabel);
				switch (storytype) {
					case GameManager.StoryType.Main:
					// Once the character's scenario is finished, items below ScenarioLevel are
					// readable and the first one at or above it waits; for example, level 3 makes
					// items 0–2 Reading, item 3 WaitReading and later items CanReadingBefore.
					if (GameManager.GameParameterManegerScript.instance.CharacterParameters [(int)storychractertype].ScenarioEndFlg) {
						if (GameManager.GameParameterManegerScript.instance.CharacterParameters [(int)storychractertype].ScenarioLevel > itemNum || itemNum >= 20 && GameManager.GameParameterManegerScript.instance.CharacterParameters [(int)storychractertype].ScenarioLevel >= 20 && GameManager.GameParameterManegerScript.instance.CharacterParameters [(int)storychractertype].IsOpenScenario21Flg) {
							nowrate += 1;
								itemscript.CreateView(i, itemNum,data.Title, data.ScenarioLabel, ScenarioGalleryItemMode.Reading, GameManager.StoryType.Main, storychractertype,this);
						} else if (FirstCheckRead) {
								itemscript.CreateView(i, itemNum, data.Title, data.ScenarioLabel, ScenarioGalleryItemMode.WaitReading, GameManager.StoryType.Main, storychractertype, this);
								FirstCheckRead=false;
							} else {
								itemscript.CreateView (i, itemNum, data.Title, data.ScenarioLabel, ScenarioGalleryItemMode.CanReadingBefore, GameManager.StoryType.Main, storychractertype, this);
							}
					} else if (GameManager.GameParameterManegerScript.instance.CharacterParameters [(int)storychractertype].ScenarioLevel > itemNum || itemNum >=20 && GameManager.GameParameterManegerScript.instance.CharacterParameters [(int)storychractertype].ScenarioLevel >= 20 && GameManager.GameParameterManegerScript.instance.CharacterParameters [(int)storychractertype].IsOpenScenario21Flg) {
							nowrate += 1;
							itemscript.CreateView(i, itemNum,data.Title, data.ScenarioLabel, ScenarioGalleryItemMode.Reading, GameManager.StoryType.Main, storychractertype,this);
					} else if (GameManager.GameParameterManegerScript.instance.CharacterParameters [(int)storychractertype].LoveLevel > itemNum) {
							if (FirstCheckRead) {
								itemscript.CreateView(i, itemNum, data.Title, data.ScenarioLabel, ScenarioGalleryItemMode.WaitReading, GameManager.StoryType.Main, storychractertype, this);
								FirstCheckRead=false;
							} else {
								itemscript.CreateView(i, itemNum, data.Title, data.ScenarioLabel, ScenarioGalleryItemMode.CanReadingBefore, GameManager.StoryType.Main, storychractertype, this);
							}
					}else {
						itemscript.CreateView(i, itemNum,data.Title, data.ScenarioLabel, ScenarioGalleryItemMode.NotReading, GameManager.StoryType.Main, storychractertype,this);
					}
					break;
				case GameManager.StoryType.Other:
					if(isOpend){
						nowrate++;
						itemscript.CreateView(i, itemNum, data.Title, data.ScenarioLabel, ScenarioGalleryItemMode.Reading, GameManager.StoryType.Other, storychractertype, this);
					}else{
						itemscript.CreateView(i, itemNum, data.Title, data.ScenarioLabel, ScenarioGalleryItemMode.NotReading, GameManager.StoryType.Other, storychractertype, this);
					}
					break;
				}
				// Advances only for created items, so both the item position and the total count
				// leave out filtered entries.
				itemNum ++;
			}
		}
		// Every branch shows the rate and writes the same readable and total counts.
		switch (storytype) {
			case GameManager.StoryType.Main:
				scenarioRate.SetActive(true);
				scenarioRateNow.ValueForInt = nowrate;
				scenarioRateMax.ValueForInt = itemNum;
			break;
			case GameManager.StoryType.Other:
				scenarioRate.SetActive(true);
				scenarioRateNow.ValueForInt = nowrate;
				scenarioRateMax.ValueForInt = itemNum;
				break;
			default:
				scenarioRate.SetActive(true);
				scenarioRateNow.ValueForInt = nowrate;
				scenarioRateMax.ValueForInt = itemNum;
				break;
		}
		// Handled in LateUpdate, which also releases islistcreate.
		reset = true;
	}
	//シナリオ項目を削除する
	public void ListClear(){
		Transform parent = uigrid.transform;
		while (parent.childCount > 0) {
			Transform item = parent.GetChild(0);
			item.parent = null;
			Destroy (item.gameObject);
		}
	}

	//シナリオタブリストを作る
	public void TabListCreate(GameManager.SceneMemoryScenarioMode mode) {
		TabListClear();
		Transform parent = tabuigrid.transform;
		List<string> keys = new List<string>(dicScenarioTagAndKey.Keys);
		bool creflg = true;
		string selkey = null;
		ScenarioGalleryStoryTabScript selscript = null;
		for (int i = 0; i < keys.Count; ++i)
		{
			
			GameObject go = Instantiate(tabItemPrefab) as GameObject;
			if (go != null && parent != null)
			{
				go.name = i.ToString();
				go.transform.parent = parent;
				go.transform.localScale = parent.localScale;
				go.transform.localPosition = parent.localPosition;
				go.transform.localRotation = Quaternion.identity;
				go.layer = parent.gameObject.layer;
				ScenarioGalleryStoryTabScript itemscript = go.GetComponent<ScenarioGalleryStoryTabScript>();
				itemscript.CreateView(keys [i],this);
				if(creflg){
					selkey = keys [i];
					selscript = itemscript;
					creflg=false;
				}else{
					if (mode == GameManager.SceneMemoryScenarioMode.Campaign) {
						if (GameManager.GameParameterManegerScript.instance.CampaignKeyParametersList.Count > 0) {
							if (GameManager.GameParameterManegerScript.instance.CampaignKeyParametersList [0].CampaignKey.Equals (dicScenarioTagAndKey [keys [i]])) {
								selkey = keys [i];
								selscript = itemscript;
							}
						}
					}	
				}
			}
		}
		if (selscript != null) {
			// ChangeTab also requests a list rebuild for the selected tab.
			ChangeTab (selkey, selscript);
		}
		resettab = true;
	}


	//シナリオタブリストを削除する
	public void TabListClear(){
		Transform parent = tabuigrid.transform;
		while (parent.childCount > 0) {
			Transform item = parent.GetChild(0);
			item.parent = null;
			Destroy (item.gameObject);
		}
	}

	void Update ()
	{
		
	}
	/// <summary>
	/// Grid and scroll resets run here, after the frame's updates have created the items; clearing
	/// islistcreate reopens tab and character switching.
	/// </summary>
	void LateUpdate() {
		if (reset)
		{
			uigrid.Reposition();
			
			scrollView.ResetPosition();
			reset = false;
			islistcreate =false;
		}
		if (resettab)
		{
			tabuigrid.Reposition();
			
			tabscrollView.ResetPosition();
			resettab = false;
		}
	}

	/// <summary>
	/// リストのindex番目を実行
	/// </summary>
	/// <param name="index"></param>
	public void StartScenario(int index)
	{
        // Taps are ignored while a scenario is starting or playing.
        if (isPlayScenario == false)
        {
            isPlayScenario = true;
            Engine.SaveManager.ClearCaptureTexture();
            scenaioLabel = itemDataList[index].ScenarioLabel;

            StartCoroutine(CoWaitScenearioOpen());
        }
	}
	private bool OpenStoryChracter(GameManager.CharacterType type)
	{
		// Ignored when the same character is chosen again or a rebuild is pending; returns whether
		// a switch happened.
		if (storychractertype != type && !islistcreate){
			Utage.SoundManager.GetInstance().PlaySE (GameManager.defineManagerScript.SEResourcePath [0], 1);
			switch (type){
			case GameManager.CharacterType.Haruka:
				harukaButtonScript.SpriteOn = true;
				miyuButtonScript.SpriteOn =false;
				sakumiButtonScript.SpriteOn =false;
				hibikiButtonScript.SpriteOn =false;
				kyoukoButtonScript.SpriteOn =false;
				break;
			case GameManager.CharacterType.Miyu:
				harukaButtonScript.SpriteOn = false;
				miyuButtonScript.SpriteOn =true;
				sakumiButtonScript.SpriteOn =false;
				hibikiButtonScript.SpriteOn =false;
				kyoukoButtonScript.SpriteOn =false;
				break;
			case GameManager.CharacterType.Sakumi:
				harukaButtonScript.SpriteOn = false;
				miyuButtonScript.SpriteOn =false;
				sakumiButtonScript.SpriteOn =true;
				hibikiButtonScript.SpriteOn =false;
				kyoukoButtonScript.SpriteOn =false;
				break;
			case GameManager.CharacterType.Hibiki:
				harukaButtonScript.SpriteOn = false;
				miyuButtonScript.SpriteOn =false;
				sakumiButtonScript.SpriteOn =false;
				hibikiButtonScript.SpriteOn =true;
				kyoukoButtonScript.SpriteOn =false;
				break;
			case GameManager.CharacterType.Kyouko:
				harukaButtonScript.SpriteOn = false;
				miyuButtonScript.SpriteOn =false;
				sakumiButtonScript.SpriteOn =false;
				hibikiButtonScript.SpriteOn =false;
				kyoukoButtonScript.SpriteOn =true;
				break;
			}
			CharacterSprite.spriteName = GameManager.defineManagerScript.CharacterSpriteName [(int)type];
			CharacterSprite.MakePixelPerfect ();
			// Set after MakePixelPerfect so that the fixed scale applies on top of the sprite's
			// native size.
			CharacterSprite.transform.localScale = new Vector3(0.7f,0.7f,0.7f);
			storychractertype = type;
			ListCreate();
			return true;
		} else {
			return false;
		}
	}
	private bool OpenStory(GameManager.StoryType type)
	{
		// Ignored when the same story type is chosen again or a rebuild is pending; returns
		// whether a switch happened.
		if (storytype != type && !islistcreate) {
			Utage.SoundManager.GetInstance().PlaySE (GameManager.defineManagerScript.SEResourcePath [0], 1);
			switch (type) {
			case GameManager.StoryType.Main:
				MainButtonScript.gameObject.SetActive(false);
				OtheButtonrScript.gameObject.SetActive(true);
				MainTab.SetActive(true);
				OtherTab.SetActive(false);
				CharacterSprite.gameObject.SetActive(true);
				break;
			case GameManager.StoryType.Other:
				MainButtonScript.gameObject.SetActive(true);
				OtheButtonrScript.gameObject.SetActive(false);
				MainTab.SetActive(false);
				OtherTab.SetActive(true);
				CharacterSprite.gameObject.SetActive(false);
				break;
			}

			storytype = type;
			ListCreate();
			return true;
		} else {
			return false;
		}
	}
	/// <summary>
	/// Unhighlights the previous tab, highlights the new one and rebuilds the list for its tag; the
	/// rebuild is skipped if one is already pending.
	/// </summary>
	public void ChangeTab(string title ,ScenarioGalleryStoryTabScript script){
		if (scenarioGalleryStoryTabScript != null) {
			scenarioGalleryStoryTabScript.IsOn = false;
		}
		scenarioGalleryStoryTabScript = script;
		scenarioGalleryStoryTabScript.IsOn = true;
		OtherStoryTab = title;
		ListCreate ();
	}
	public void HarukaButtonTap(){
		OpenStoryChracter (GameManager.CharacterType.Haruka);
	}
	public void MiyuButtonTap(){
		OpenStoryChracter (GameManager.CharacterType.Miyu);
	}
	public void SakumiButtonTap(){
		OpenStoryChracter (GameManager.CharacterType.Sakumi);
	}
	public void HibikiButtonTap(){
		OpenStoryChracter (GameManager.CharacterType.Hibiki);
	}
	public void KyoukoButtonTap(){
		OpenStoryChracter (GameManager.CharacterType.Kyouko);
	}
	public void MainStoryButtonTap(){
		OpenStory (GameManager.StoryType.Main);
	}
	public void SideStoryButtonTap(){
		OpenStory (GameManager.StoryType.Other);
	}
	public void ReturnButton(){
		Utage.SoundManager.GetInstance().PlaySE (GameManager.defineManagerScript.SEResourcePath [1], 1);
		// Clears the scenario mode so the next Init takes the default, non-campaign layout.
		GameManager.SceneManagerScript.instance.sceneMemoryScenarioMode = GameManager.SceneMemoryScenarioMode.None;
		Scene_MemoryScenarioScript.instance.StartCoroutine (Scene_MemoryScenarioScript.instance.ReturnSequence ());
	}
}
