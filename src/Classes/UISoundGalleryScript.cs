/*
 * Runs a sound gallery screen. Once the adventure engine finishes boot loading, it lists the
 * engine's sound room entries as buttons, checks each against the gallery save data, and plays a
 * tapped entry as BGM. Main mode filters entries by label and index. Other mode filters by a tab
 * taken from a tag-to-key table that CreateScenarioTagAndKeyDictionary loads from JSON;
 * TabListCreate builds those tabs, and each tab calls back into ChangeTab. Rebuilding sets flags
 * that LateUpdate consumes, and Update keeps the playing animation in step with the BGM stream.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Utage;
using System;
using GameManager;

public class UISoundGalleryScript : UtageUiView
{
	[SerializeField]
	private GameObject itemPrefab;

	public GameObject ItemPrefab
	{
		get
		{
			return this.itemPrefab;
		}
		set
		{
			this.itemPrefab = value;
		}
	}

	// スクロールビュー
	public UIScrollView scrollView;

	// UIGrid
	public UIGrid uigrid;

	[SerializeField]
	private GameObject tabItemPrefab;

	// スクロールビュー
	public UIScrollView tabscrollView;
	
	// UIGrid
	public UIGrid tabuigrid;

	/// <summary>
	/// Counts from the last ListCreate: buttons whose entry passed CreateItem's check, and all
	/// listed buttons. They are shown through soundRateNow and soundRateMax.
	/// </summary>
	private int nowrate = 0;// 現在再生率
	private int itemNum = 0;// ボイスの全数

	[SerializeField]
	private AdvEngine engine;// アドベンチャーエンジン

	// 位置修正を行うかどうか
	private bool reset = false;
	/// <summary>
	/// Both flags are consumed by LateUpdate, which repositions the matching grid and resets its
	/// scroll view once.
	/// </summary>
	private bool resettab = false;

	// リストを作ったかどうか
	private bool islistcreate = false;

	public AdvEngine Engine
	{
		get
		{
			// Falls back to FindObjectOfType and caches the result in the engine field. ListCreate
			// reads that field directly, so this getter must have run first, as CoWaitOpen does.
			return this.engine ?? (this.engine = FindObjectOfType<AdvEngine>());
		}
	}

	private List<AdvSoundSettingData> itemDataList = new List<AdvSoundSettingData>();

	public GameObject UI = null;

	public GameObject soundRate = null;// 再生率
	public CreateGraphicFontNumberObjectForNGUIScript soundRateNow = null;
	public CreateGraphicFontNumberObjectForNGUIScript soundRateMax = null;

	public GameObject SoundPlayAnime = null;// 再生アニメーション

	private VoiceGalleryTabScript voiceGalleryTabScript = null;
	
	public UIButton MainButtonScript = null;// メインボタン
	public UIButton OtheButtonrScript = null;// サブボタン
	
	// 表示するストーリー
	[SerializeField]
	private StoryType storytype = StoryType.Main;

	/// <summary>
	/// Puts the screen into the Main-mode state that OpenBGM's Main case sets: Main button hidden,
	/// Other button shown, tab strip hidden.
	/// </summary>
	public void Init()
	{
		MainButtonScript.gameObject.SetActive(false);
		OtheButtonrScript.gameObject.SetActive(true);
		OtherTab.SetActive(false);
	}

	[SerializeField]
	private string OtherSoundTab = string.Empty;

	[SerializeField]
	private Dictionary<string, string> dicScenarioTagAndKey = new Dictionary<string, string>();
	

	[SerializeField]
	private GameObject OtherTab = null;

	[SerializeField]
	private GameObject prekey = null;

	[SerializeField]
	private ResourceLoadForWWWScript resourceLoadForWWW;

	// シナリオビューワ用のタグ リース
	public IEnumerator CreateScenarioTagAndKeyDictionary()
	{
		// Cleared first so a rerun starts empty. Add still throws if the JSON repeats a tag.
		dicScenarioTagAndKey.Clear();
		
		resourceLoadForWWW.Load("/Resources/data/MemoryScenarioTagAndKeyTable.json", ResourceLoadForWWWScript.LoadType.Local);
		while (resourceLoadForWWW.IsAccess == true)
		{
			yield return 0;
		}
		JSONObject resourcejson = new JSONObject(resourceLoadForWWW.GetJsonText());
		yield return 0;
		
		Destroy(resourceLoadForWWW);
		
		if (resourcejson != null)
		{
			for (int cnt = 0; cnt < resourcejson.Count; ++cnt)
			{
				if (resourcejson[cnt] != null)
				{
					var jsonTag = resourcejson[cnt].GetField("tag");
					var jsonKey = resourcejson[cnt].GetField("key");
					// Entries that lack a tag or a key are skipped.
					if (jsonTag != null && jsonKey != null)
					{
						dicScenarioTagAndKey.Add(jsonTag.str, jsonKey.str);
					}
				}
			}
		}
	}


	void OnOpen()
	{
		// UI表示
		UI.SetActive(true);
		StartCoroutine(CoWaitOpen());
	}
	
	// 終了処理
	void OnClose()
	{
		SoundManager.GetInstance().PlayBGM(GameManager.BGM_No.MyRoom);// Galleryを閉じたら元の曲を流す
	}
	
	// 開く際の待機処理
	IEnumerator CoWaitOpen()
	{
		// Waits one second once if no engine has been found, then reads Engine again. The loop
		// below needs a non-null engine.
		if (Engine == null)
		{
			yield return new WaitForSeconds(1);
		}
		
		while (Engine.IsWaitBootLoading)
		{
			yield return 0;
		}
		
		// ListCreate indexes itemDataList by its loop counter, so the list must be fetched first.
		itemDataList = Engine.DataManager.SettingDataManager.SoundSetting.GetSoundRoomList();

		ListCreate();
	}

	private IEnumerator CoWaitSoundOpen(string path)
	{
		// ボイスを再生

		AssetFile file = AssetFileManager.Load(path, this);
		while (file.IsLoadEnd == false)
		{
			yield return 0;
		}				
		if(storytype == StoryType.Main)			
		{
			// Main mode loops the track, while Other mode plays it once. Unuse is called right
			// after Play is issued.
			Engine.SoundManager.Play(Utage.SoundManager.StreamType.Bgm, file, true);
		}
		else
		{
			Engine.SoundManager.Play(Utage.SoundManager.StreamType.Bgm, file, false);
		}
		file.Unuse(this);
		SoundPlayAnime.SetActive(true);
	}

	// 一覧を追加する
	void ListCreate()
	{
		if (islistcreate == false) 
		{
			ListClear();
		
			Transform trans = uigrid.transform;
			
			nowrate = 0;// 現在再生率
			itemNum = 0;// ボイスの全数
			
			// 一件ごとにボタンを作製
			for (int cnt = 0; cnt < itemDataList.Count; ++cnt)
			{
				int pos = -1;
				// Each button is later named after its index into itemDataList, which OnTap parses
				// back. Filtered entries leave gaps in the names.
				string voicename = engine.DataManager.SettingDataManager.SoundSetting.LabelToID(itemDataList[cnt].Key);

				// メイン
				if(storytype == StoryType.Main)			
				{
					string rule = "v";
					// Main mode skips IDs that start with "v" (IndexOf returns 0) and every entry
					// past index 28.
					pos = voicename.IndexOf(rule);
					if (pos == 0)
					{
						continue;
					}

					// コンフィグ以下は除外
					if (cnt > 28)
					{
						continue;
					}

				}
				// サイド
				else
				{
					// Other mode keeps IDs that contain the current tab's key plus "_".
					// OtherSoundTab must be a key of dicScenarioTagAndKey, or this lookup throws
					// KeyNotFoundException.
					string rule = dicScenarioTagAndKey[OtherSoundTab] + "_";
					pos = voicename.IndexOf(rule);
					if (pos < 0)
					{
						continue;
					}
				}
				
				GameObject go = Instantiate(ItemPrefab) as GameObject;					
				if(go != null && trans != null)
				{
					go.name = cnt.ToString();
					go.transform.parent = trans;
					go.transform.localScale = trans.localScale;
					go.transform.localPosition = trans.localPosition;
					go.transform.localRotation = Quaternion.identity;
					go.layer = trans.gameObject.layer;

					// CreateItem returns true only when CheckSoundLabels accepts the entry, so
					// nowrate counts those entries while itemNum counts every listed button.
					if(CreateItem(go, cnt))
					{
						nowrate++;// 再生済み
					}
					itemNum++;
				}
			}
			
			soundRate.SetActive(true);
			soundRateNow.ValueForInt = nowrate;// 現在再生率
			soundRateMax.ValueForInt = itemNum;// ボイスの全数

			// Layout is deferred to LateUpdate so the grid includes the buttons created this
			// frame.
			reset = true;
		}
	}
	
	public void TabListCreate()
	{
		TabListClear();
		
		Transform trans = tabuigrid.transform;

		List<string> dicKeys = new List<string>(dicScenarioTagAndKey.Keys);
			
		// ボタン個別の処理
		bool flag = true;
		for (int cnt = 0; cnt < dicKeys.Count ; ++cnt)
		{
			GameObject go = Instantiate(tabItemPrefab) as GameObject;					
			if(go != null && trans != null)
			{
				go.name = cnt.ToString();
				go.transform.parent = trans;
				go.transform.localScale = trans.localScale;
				go.transform.localPosition = trans.localPosition;
				go.transform.localRotation = Quaternion.identity;
				go.layer = trans.gameObject.layer;

				var cnst = go.GetComponent<VoiceGalleryTabScript>();
				cnst.CreateView(dicKeys[cnt], this);
				// The first key's tab is selected at once through ChangeTab, which also rebuilds
				// the sound list for that tab.
				if(flag)
				{
					ChangeTab(dicKeys[cnt], cnst);
					flag = false;
				}
			}
		}
		
		resettab = true;
	}
	
	// リストをクリアする
	public void TabListClear()
	{
		Transform trans = tabuigrid.transform;
		while (trans.childCount > 0)
		{
			Transform t = trans.GetChild(0);
			// The child is detached before Destroy because Destroy takes effect at the end of the
			// frame; without detaching, childCount would not drop and the loop would not end.
			t.parent = null;
			Destroy(t.gameObject);
		}
	}

	// 個別の中身を作る処理
	bool CreateItem(GameObject go, int index)
	{
		// イベントをセット
		go.GetComponent<UIButtonMessage>().target = this.gameObject;
		
		// 要素
		AdvSoundSettingData data = itemDataList[index];
		
		// すでにボイスを聞いているかどうか
		var bCheckSoundLabels = Engine.SystemSaveData.GalleryData.CheckSoundLabels(data.Key);
		// Entries that are not accepted get a disabled UIButtonMessage, so tapping them does
		// nothing, and they show OffBG; accepted ones show OnBG.
		go.GetComponent<UIButtonMessage>().enabled = bCheckSoundLabels;
		
		// 聞いていない場合は真っ暗
		if (bCheckSoundLabels == false)
		{
			go.transform.FindChild("SoundName").GetComponent<UILabel>().text = data.Title;
			go.transform.FindChild("OffBG").gameObject.SetActive(true);
			return false;
		}
		
		go.transform.FindChild("SoundName").GetComponent<UILabel>().text = data.Title;
		go.transform.FindChild("OnBG").gameObject.SetActive(true);
			
		return true;
	}
	
	// リストをクリアする
	public void ListClear()
	{
		Transform trans = uigrid.transform;
		while (trans.childCount > 0)
		{
			Transform t = trans.GetChild(0);
			// Same detach-before-Destroy step as TabListClear.
			t.parent = null;
			Destroy(t.gameObject);
		}
	}

	/// <summary>
	/// The playing animation follows the BGM stream every frame, whatever started the sound.
	/// </summary>
	void Update()
	{
		// ボタンアニメ
		if (Engine.SoundManager.IsStop(SoundManager.StreamType.Bgm) == true)
		{
			if (SoundPlayAnime.activeSelf == true)
			{
				SoundPlayAnime.SetActive(false);
			}
		}
		else
		{
			if (SoundPlayAnime.activeSelf == false)
			{
				SoundPlayAnime.SetActive(true);
			}
		}	
	}
	
	void LateUpdate()
	{
		// 位置修正
		if (reset == true)
		{
			uigrid.Reposition();
			scrollView.ResetPosition();
			reset = false;
			
			// リストを作ったフラグ
			islistcreate = false;
		}

		if (resettab == true)
		{
			tabuigrid.Reposition();
			tabscrollView.ResetPosition();
			resettab = false;
		}
	}

	public void ChangeTab(string title, VoiceGalleryTabScript script)
	{
		if(voiceGalleryTabScript != null)
		{
			voiceGalleryTabScript.IsOn = false;
		}
		// ListCreate below destroys the old buttons, so the highlighted-button reference is
		// dropped first for OnTap.
		prekey = null;
		voiceGalleryTabScript = script;
		voiceGalleryTabScript.IsOn = true;
		OtherSoundTab = title;
		ListCreate();
	}
	
	// メインボタンをタップ
	bool OpenBGM(StoryType type)
	{
		// Switches only when the mode differs and islistcreate is false, and returns whether it
		// switched.
		if (storytype != type && islistcreate == false)  
		{
			SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0], 1);// タップ音
			switch(type){
				case StoryType.Main:// メインに変更
					MainButtonScript.gameObject.SetActive(false);
					OtheButtonrScript.gameObject.SetActive(true);
					OtherTab.SetActive(false);
					break;
				case StoryType.Other://サブに変更
					MainButtonScript.gameObject.SetActive(true);
					OtheButtonrScript.gameObject.SetActive(false);
					OtherTab.SetActive(true);
					break;
			}
			storytype = type;
			ListCreate();// リストを再生成
			return true;
		}
		else
		{
			return false;
		}
	}
	
	// ボタンを押した
	void OnTap(GameObject button)
	{
		if (prekey != null)
		{
			// The previous button goes back to the "_02" sprite and the tapped one gets "_03", set
			// both on OnBG and as the button's normal sprite.
			var OnBG = prekey.transform.FindChild("OnBG").gameObject.GetComponent<UISprite>();
			OnBG.spriteName = "ui_kaisou_d_02";
			prekey.GetComponent<UIButton>().normalSprite = "ui_kaisou_d_02";	
		}
		
		// ボイスを再生
		int pos = 0;
		// Button names that do not parse as integers are ignored.
		if(int.TryParse(button.name, out pos) == true)
		{
			var OnBG = button.transform.FindChild("OnBG").gameObject.GetComponent<UISprite>();
			OnBG.spriteName = "ui_kaisou_d_03";
			button.GetComponent<UIButton>().normalSprite = "ui_kaisou_d_03";
		
			SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0], 1);// タップ音
			
			AdvSoundSettingData data = itemDataList[pos];
			prekey = button;
			//読み込むBGMパスの取得
			string path = Engine.DataManager.SettingDataManager.SoundSetting.LabelToFilePath(data.Key, Utage.SoundType.Bgm);
			
			StartCoroutine(CoWaitSoundOpen(path));
		}
	}

	// 停止処理
	void StopButton()
	{
		SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0], 1);// タップ音
		// Stops all engine streams with a 0.2 second fade and clears the highlight so the next
		// OnTap has nothing to revert.
		Engine.SoundManager.StopAll(0.2f);
		SoundPlayAnime.SetActive(false);
		if (prekey != null)
		{
			var OnBG = prekey.transform.FindChild("OnBG").gameObject.GetComponent<UISprite>();
			OnBG.spriteName = "ui_kaisou_d_02";
			prekey.GetComponent<UIButton>().normalSprite = "ui_kaisou_d_02";	
			prekey = null;
		}
	}
	
	//　メインBGMボタンを押した
	public void MainBGMButtonTap()
	{
		OpenBGM(StoryType.Main);
	}

	//　サブBGMボタンを押した
	public void SideBGMButtonTap()
	{
		OpenBGM(StoryType.Other);
	}
    
    // 戻るボタン
    void ReturnButton()
    {
		SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[1], 1);//取り消し音

		// OnClose switches back to the MyRoom BGM before the scene's return sequence starts.
		OnClose();
        Scene_MemorySoundScript.instance.StartCoroutine(Scene_MemorySoundScript.instance.ReturnSequence());
    }
}
