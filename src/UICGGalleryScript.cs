/*
 * Shows CG thumbnails for one character and one story type at a time. Each switch of character or
 * story type runs OnOpen. For Main stories OnOpen sets the locked cover from the character's
 * IsOpenMemoryCGFlg; it then waits for the engine to finish booting, gets the gallery list built
 * from the save data and rebuilds the grid. ListCreate filters entries by a character search
 * string and by a number in the thumbnail path, and loads each thumbnail in its own coroutine. A
 * tap opens the CG viewer with the list index stored in the item's name, then hides this gallery.
 */
using UnityEngine;
using Utage;
using System.Collections;
using System.Collections.Generic;
using GameManager;

public class UICGGalleryScript : UtageUiView {

	[SerializeField]
	private GameObject itemPrefab;
	public GameObject ItemPrefab
	{
		get
		{
			return itemPrefab;
		}
		set
		{
			itemPrefab = value;
		}
	}
	public UIScrollView scrollView;
	public UIGrid uigrid;
	//所持率
	private int nowrate = 0;
	//カウント
	private int itemNum = 0;

	/// <summary>
	/// Item GameObjects are named by their index into this list, and OnTap parses that name back.
	/// The list and the grid must therefore be rebuilt together, as CoWaitOpen does.
	/// </summary>
	private List<AdvCgGalleryData> itemDataList = new List<AdvCgGalleryData>();

	[SerializeField]
	private AdvEngine engine;

	public AdvEngine Engine 
	{
		get
		{
			// When no engine is assigned, the scene is searched and the result is cached in
			// engine. A null result leaves it null, so the next access searches again.
			return engine ?? (engine=FindObjectOfType<AdvEngine>());
		}
	}

	public UtageUiCgGalleryViewer CgView;
		
	/// <summary>
	/// ListCreate sets this flag, and LateUpdate then repositions the grid and the scroll view once
	/// the new children exist.
	/// </summary>
	private bool reset = false;
	

	[SerializeField]
	private GameObject NotOpenCG = null;

	//上のUIをまとめて
	public GameObject UI;
	
	public GameObject cgRate;
	public CreateGraphicFontNumberObjectForNGUIScript cgRateNow;
	public CreateGraphicFontNumberObjectForNGUIScript cgRateMax;
	//キャラクター表示
	public UISprite CharacterSprite;
	public SpriteOnOffForNGUIScript harukaButtonScript;
	public SpriteOnOffForNGUIScript miyuButtonScript;
	public SpriteOnOffForNGUIScript sakumiButtonScript;
	public SpriteOnOffForNGUIScript hibikiButtonScript;
	public SpriteOnOffForNGUIScript kyoukoButtonScript;
	
	//ストーリータイプ
	public UIButton MainButtonScript;
	public UIButton OtheButtonrScript;
	[SerializeField]
	private StoryType storytype;
	[SerializeField]
	private CharacterType storychractertype;

	/// <summary>
	/// Sets only button visuals and shows the locked cover; storytype and storychractertype keep
	/// their serialized values, and the list is built later by OnOpen.
	/// </summary>
	public void Init()
	{
		harukaButtonScript.SpriteOn = true;
		miyuButtonScript.SpriteOn = false;
		sakumiButtonScript.SpriteOn = false;
		hibikiButtonScript.SpriteOn = false;
		kyoukoButtonScript.SpriteOn = false;
		MainButtonScript.isEnabled = false;
		OtheButtonrScript.isEnabled = true;
		
		//初期起動じはハルカ表示
		NotOpenCG.SetActive(true);
	}
	
	/// <summary>
    /// 開いたら呼ばれる
    /// </summary>
    void OnOpen() 
	{
		// Only Main stories check the per-character unlock flag; for Other stories the cover is
		// always hidden.
		if(storytype == StoryType.Other)
		{
			//サブストーリーは常に表示
			NotOpenCG.SetActive(false);
		}
		else
		{
		   if(GameParameterManegerScript.instance.CharacterParameters[(int)storychractertype].IsOpenMemoryCGFlg)
		   {
			   //開いている
			   NotOpenCG.SetActive(false);
		   }
		   else
		   {
			   NotOpenCG.SetActive(true);
		   }	
		}
		UI.SetActive(true);
		// リストの取得をコルーチンで実装
		StartCoroutine(CoWaitOpen());
	}

	// 閉じたら呼ばれる
	void OnClose() 
	{
		
	}
	
	/// <summary>
	/// 開かれたら呼ばれる
	/// </summary>
	/// <returns>The wait open.</returns>
	IEnumerator CoWaitOpen()
	{
		// If no engine is found, the code waits one second once. The loop below then reads Engine
		// again, which repeats the scene search.
		if (Engine==null)
		{
			// UTAGE本体がまだ起動していなかったら、起動するのを待つ
			yield return new WaitForSeconds(1);
		}

		// Utageの起動が終わっていなかったら、起動し終わるまで待つ
		while(Engine.IsWaitBootLoading)
		{
			yield return 0;
		}
		//CGギャラリーリストを取得
		itemDataList = Engine.DataManager.SettingDataManager.TextureSetting.CreateCgGalleryList(Engine.SystemSaveData.GalleryData);
		//リスト作成
		ListCreate();
	}
	
	IEnumerator CoWaitCGOpen()
	{
		//CGを起動するまで待つ

		//Utageの起動が終わっていなかったら、起動し終わるまで待つ
		while(Engine.IsWaitBootLoading)
		{
			yield return 0;
		}
		// Once the engine is ready, the gallery's top UI is hidden and this view is closed,
		// leaving the CG viewer opened in OnTap.
		UI.SetActive(false);
		Close();
	}

	//リスト作成
	private void ListCreate()
	{
		//消去
		ListClear();
		//生成されたらグリットの子オブジェクトに入れる
		Transform trans = uigrid.transform;
		// Both counters restart on each rebuild. They sum NumOpen and NumTotal over the items that
		// pass both filters.
		nowrate = 0;
		itemNum = 0;
		for(int i=0; i<itemDataList.Count; ++i)
		{

			//CGキャラ振り分け文字列を検索
			int iPath = itemDataList[i].ThumbnailPath.IndexOf(defineManagerScript.CharaSerchStr[(int)storychractertype]);
			// An entry whose thumbnail path lacks the selected character's search string is
			// skipped.
			if(iPath < 0)
			{
				continue;
			}
			
			//ストーリー振り分け設定
			iPath = CalcManagerScript.GetIntFromString(itemDataList[i].ThumbnailPath);
			// The number taken from the path decides the story type. For Main a value of 15 is
			// kept and 25 skipped; any other type keeps 25 and skips 15. A value of exactly 20
			// counts as Main.
			switch(storytype)
			{
			    case StoryType.Main:	
					if(iPath > 20)
					{
						continue;
					}
					break;		
				case StoryType.Other:
				default:
					if(iPath <= 20)
					{
						continue;
					}
					break;
			}

			GameObject o=Instantiate(itemPrefab) as GameObject;
			if (o!=null && trans!=null)
			{
				o.name = i.ToString();//タップ時にどのアイテムがタップされたか分かるようにする
				o.transform.parent = trans;
				o.transform.localScale = trans.localScale;
				o.transform.localPosition = trans.localPosition;
				o.transform.localRotation = Quaternion.identity;
				o.layer = trans.gameObject.layer;
				//中身を作成		
				StartCoroutine(CreateItem(o, i));
				// Counts are added only when the item was actually created, so the rate counts
				// displayed items only.
				nowrate += itemDataList[i].NumOpen;
				itemNum += itemDataList[i].NumTotal;
			}
		}
		//メインストーリーの時だけ取得率を表示
		switch(storytype)
		{
		    case StoryType.Main:	
				cgRate.SetActive(true);
				cgRateNow.ValueForInt = nowrate;
				cgRateMax.ValueForInt = itemNum;
				break;
			case StoryType.Other:
			default:
				//メインストーリー以外はCGコンプ入らない
				cgRate.SetActive(false);
				break;
		}

		reset = true;
	}
	
	//アイテム作成
	IEnumerator CreateItem(GameObject go, int index)
	{
		UIButtonMessage button = go.GetComponent<UIButtonMessage>();
		button.target = this.gameObject;
		AdvCgGalleryData data = itemDataList[index];
		// Locked CGs (NumOpen 0) keep UIButtonMessage disabled, so taps on them are ignored.
		bool isOpend = data.NumOpen>0;
		go.GetComponent<UIButtonMessage>().enabled = isOpend;

		// The counter labels appear only for entries that group more than one CG. A single-image
		// entry hides both counters and the bar.
		if (data.NumTotal>1)
		{
			go.transform.FindChild("CGNum").GetComponent<UILabel>().text = (data.NumOpen).ToString();
			go.transform.FindChild("CGMaxNum").GetComponent<UILabel>().text = (data.NumTotal).ToString();
		}
		else
		{
			go.transform.FindChild("CGNum").gameObject.SetActive(false);
			go.transform.FindChild("CGMaxNum").gameObject.SetActive(false);
			go.transform.FindChild("BarName").gameObject.SetActive(false);
		}
		Sprite2D texture = go.transform.FindChild("Texture").GetComponent<Sprite2D>();
		var nguitexture = go.transform.FindChild("Texture").GetComponent<UI2DSprite>();

		if (!isOpend) 
		{
			// A locked item gets an invisible texture instead of loading its thumbnail.
			texture.LocalAlpha = 0;			
		} 
		else 
		{
			// The thumbnail load starts one frame later and is polled each frame until the sprite
			// exists; the sprite is then handed to the UI2DSprite.
			yield return 0;
			texture.SetTextureFile(data.ThumbnailPath);
			while(texture.Sprite == null)
			{
				yield return 0;
			}
			nguitexture.sprite2D=texture.Sprite;
		}
			
	}
	
	//表示アイテム消去
	public void ListClear()
	{
		Transform trans = uigrid.transform;
		// Each child is detached before Destroy because Destroy is deferred to the end of the
		// frame. Without unparenting, childCount would never drop and the loop would not end.
		while(trans.childCount > 0)
		{
			Transform children = trans.GetChild(0);
			children.parent = null;
			Destroy(children.gameObject);
		}
	}

	// Update is called once per frame
	void Update () {
	
	}

	// LateUpdateチェック
	void LateUpdate()
	{
		if (reset)
		{
			uigrid.Reposition();
			scrollView.ResetPosition();
			reset = false;
		}
	}

    void OnTap(GameObject button)
	{
        //効果音
        int index = 0;
		// Names that do not parse as an int are ignored. A parsed value indexes itemDataList
		// directly.
		if (int.TryParse(button.name, out index))
		{
            SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[(int)SEType.BUTTON]);
			CgView.Open(this, itemDataList[index]);
			StartCoroutine(CoWaitCGOpen());
		}	
	}
	#region ヒロイン選択関数---------
	//ヒロイン選択したときに動く関数
	private bool OpenStoryChracter(CharacterType type)
	{
		// Tapping the character that is already selected plays no sound and returns false.
		if(storychractertype != type)
		{
		    //効果音
            SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[(int)SEType.BUTTON]);
			//ヒロインタブを切り替えにボタンのオンオフ切り替え
			switch(type)
			{
			   case CharacterType.Haruka:
				   harukaButtonScript.SpriteOn = true;
		           miyuButtonScript.SpriteOn = false;
		           sakumiButtonScript.SpriteOn = false;
		           hibikiButtonScript.SpriteOn = false;
		           kyoukoButtonScript.SpriteOn = false;
				   break;
			   case CharacterType.Miyu:
				   harukaButtonScript.SpriteOn = false;
		           miyuButtonScript.SpriteOn = true;
		           sakumiButtonScript.SpriteOn = false;
		           hibikiButtonScript.SpriteOn = false;
		           kyoukoButtonScript.SpriteOn = false;
				   break;
				case CharacterType.Sakumi:
				   harukaButtonScript.SpriteOn = false;
		           miyuButtonScript.SpriteOn = false;
		           sakumiButtonScript.SpriteOn = true;
		           hibikiButtonScript.SpriteOn = false;
		           kyoukoButtonScript.SpriteOn = false;
				   break;
				case CharacterType.Hibiki:
				   harukaButtonScript.SpriteOn = false;
		           miyuButtonScript.SpriteOn = false;
		           sakumiButtonScript.SpriteOn = false;
		           hibikiButtonScript.SpriteOn = true;
		           kyoukoButtonScript.SpriteOn = false;
				   break;
				case CharacterType.Kyouko:
				   harukaButtonScript.SpriteOn = false;
		           miyuButtonScript.SpriteOn = false;
		           sakumiButtonScript.SpriteOn = false;
		           hibikiButtonScript.SpriteOn = false;
		           kyoukoButtonScript.SpriteOn = true;
				   break;
			}
			
			//キャラクター表示を切り替え
			CharacterSprite.spriteName = defineManagerScript.CharacterSpriteName[(int)type];
			CharacterSprite.MakePixelPerfect();
			CharacterSprite.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
			
			//キャラクタータイプ切り替え
			storychractertype = type;
			//表示を切り替え
			OnOpen();
			//何か変更したら
			return true;
		}
		//何も変更してはいない
		return false;
	}
	#endregion
	// ストーリータイプ切り替え---------
	private bool OpenStory(StoryType type)
	{
		// The button of the chosen type is disabled and the other one enabled. Choosing the
		// current type again changes nothing and returns false.
		if(storytype != type)
		{
		    //効果音
            SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[(int)SEType.BUTTON]);
			switch(type)
			{
				case StoryType.Main:
				   MainButtonScript.isEnabled = false;
		           OtheButtonrScript.isEnabled = true;
				break;
				
				case StoryType.Other:
				   MainButtonScript.isEnabled = true;
		           OtheButtonrScript.isEnabled = false;
				break;
			}
			
			//ストーリータイプ変更
			storytype = type;

			//表示を切り替え
			OnOpen();
			//何か変更したら
			return true;
		}
		//何も変更してはいない
		return false;
	
	}
    #region メソッド
    #region ボタン等
    /// <summary>
    /// Parameterless tap handlers. Each passes a fixed value to the shared switch methods and
    /// discards the bool they return.
    /// </summary>
    private void HarukaButtonTap()
    {
        OpenStoryChracter(CharacterType.Haruka);


    }
    private void MiyuButtonTap()
    {
		OpenStoryChracter(CharacterType.Miyu);
    }

    private void SakumiButtonTap()
    {
        OpenStoryChracter(CharacterType.Sakumi);
    }

    private void HibikiButtonTap()
    {
		OpenStoryChracter(CharacterType.Hibiki);
    }
    private void KyoukoButtonTap()
    {
		OpenStoryChracter(CharacterType.Kyouko);
    }
	
	private void MainStoryButtonTap()
	{
		OpenStory(StoryType.Main);
	}
	
	private void SideStoryButtonTap()
	{
		OpenStory(StoryType.Other);
	}
	
    private void ReturnButton()
    {
        SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[(int)SEType.CANCEL]);
        // Runs ReturnSequence on the scene's own instance, which sends the end request before
        // changing scene.
        Scene_MemoryCGScript.instance.StartCoroutine(Scene_MemoryCGScript.instance.ReturnSequence());
    }
    #endregion
    #endregion
}
