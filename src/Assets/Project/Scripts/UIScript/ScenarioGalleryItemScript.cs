/*
 * Drives one entry of the scenario gallery list. CreateView writes the title and turns on the
 * sprites for the item's mode. OnTap plays the button sound and passes the stored index to the
 * gallery's StartScenario. For main-story items only, Update checks the character's saved scenario
 * progress each frame and moves the item from CanReadingBefore to WaitReading to Reading, calling
 * Reset and redrawing at each step. Mode, scenarioLevel and eCharacterType are set by CreateView,
 * and the per-frame checks read them, so CreateView must run first.
 */
using UnityEngine;
using GameManager;
using Utage;

public class ScenarioGalleryItemScript : MonoBehaviour {
	
	[SerializeField]
	private ScenarioGalleryItemMode Mode;
	
	//シナリオ。
	[SerializeField]
	private UILabel ScenarioName;
	[SerializeField]
	private UISprite OnBG;
	[SerializeField]
	private UISprite OffBG;
	[SerializeField]
	private UISprite WaitReadingBG;
	[SerializeField]
	private UISprite NewView;
	[SerializeField]
	private UISprite CanReadingBeforeView;
	
	//各アイテムに設定するインデックス（サブストーリー用。不明な場合は-1を入れておく）
	[SerializeField]
	private int Index = -1;
	
	//メインストーリーの時に設定するレベル
	[SerializeField]
	private int scenarioLevel = -1;

	[SerializeField]
	private UIButton ButtonWaitReadingBG;
	
	[SerializeField]
	private UIScenarioGalleryScript ScenarioGalleryScript;

	
	//ストーリー種別（メイン or サブ）
	private StoryType eStoryType = StoryType.Other;

	[SerializeField]
	private CharacterType eCharacterType = CharacterType.Other;
	
	private string scenarioTitleHeader = string.Empty;
	private string scenarioTitle = string.Empty;
	
	/// <summary>
	/// Hides every state sprite so that the next mode can turn on only its own. The label text, the
	/// label colour and the button's enabled state are left as they are.
	/// </summary>
	public void Reset()
	{
		OffBG.gameObject.SetActive(false);
		WaitReadingBG.gameObject.SetActive(false);
		CanReadingBeforeView.gameObject.SetActive(false);
		NewView.gameObject.SetActive(false);
		OnBG.gameObject.SetActive(false);		
	}
	 
	
	//アイテム作成
	public void CreateView(int index, int num, string title, string scenarioLabel, ScenarioGalleryItemMode mode, StoryType storyType, CharacterType characterType, UIScenarioGalleryScript scenarioGalleryScript)
	{
		//ストーリー種別（メイン or サブ）の設定
		eStoryType = storyType;

		// OnTap later passes this value unchanged to StartScenario.
		Index = index;
		ScenarioGalleryScript = scenarioGalleryScript;
		
		//メインストーリー
		scenarioTitleHeader = string.Empty;
		scenarioTitle = title;
		if(eStoryType == StoryType.Main)
		{
			//レベルを設定
			scenarioLevel = num + 1;
			scenarioTitleHeader = string.Format(defineManagerScript.GalleryNameHeader[5], scenarioLevel.ToString());
		}
		ScenarioName.text = scenarioTitleHeader + scenarioTitle;
		
		//キャラクタータイプを設定
		eCharacterType = characterType;

		Mode = mode;	
		// CreateView only switches sprites on and never off, so sprites left on by an earlier call
		// stay visible unless Reset runs first.
		switch (Mode)
		{
		case ScenarioGalleryItemMode.NotReading://読んでない。						
			OffBG.gameObject.SetActive(true);
			
			//ネタバレ防止に薄く表示
			if(eStoryType == StoryType.Main)
			{
				// Only the alpha is changed, to 0.6; the RGB is whatever the label already has.
				Color col = ScenarioName.color;
				col.a = 0.6f;
				ScenarioName.color = col;
			}
			
			break;
		case ScenarioGalleryItemMode.CanReadingBefore://まだ読めないよ。
			WaitReadingBG.gameObject.SetActive(true);
			CanReadingBeforeView.gameObject.SetActive(true);
			NewView.gameObject.SetActive(true);
			// In this mode the button is disabled, so the item shows as new but cannot be tapped
			// until Update promotes it to WaitReading.
			ButtonWaitReadingBG.isEnabled = false;
			
			break;
		case ScenarioGalleryItemMode.WaitReading://Newが出てる状態
			ScenarioName.text = scenarioTitleHeader + scenarioTitle;
			
			WaitReadingBG.gameObject.SetActive(true);
			NewView.gameObject.SetActive(true);
			ButtonWaitReadingBG.isEnabled = true;
			
			break;
		case ScenarioGalleryItemMode.Reading://読んだ。
			ScenarioName.text = scenarioTitleHeader + scenarioTitle;
			
			OnBG.gameObject.SetActive(true);
			
			break;

		default:
			break;
		}
	}
	
    public void OnTap()
    {
		SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[(int)SEType.BUTTON]);
		ScenarioGalleryScript.StartScenario(Index);
	}
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {	
		//ストーリー表示シーケンス
		if(eStoryType == StoryType.Main)
		{
			// When a case fires, it changes Mode, so on the next frame the new case is checked. An
			// item can therefore step from CanReadingBefore to WaitReading to Reading over
			// successive frames.
			switch (Mode)
			{
			case ScenarioGalleryItemMode.NotReading://表示されてないものがread状態になっているかチェック
					
				//もしここにいたら外伝の読了フラグをチェック
				if(scenarioLevel == 21 && GameParameterManegerScript.instance.CharacterParameters[(int)eCharacterType].ScenarioLevel >= 20 && GameParameterManegerScript.instance.CharacterParameters[(int)eCharacterType].IsOpenScenario21Flg == true)
				{
					// Promotion here needs all three conditions: this item's level is exactly 21,
					// the character's ScenarioLevel is at least 20, and IsOpenScenario21Flg is
					// true.
					Mode = ScenarioGalleryItemMode.Reading;
					Reset();
					ScenarioName.text = scenarioTitleHeader + scenarioTitle;
					OnBG.gameObject.SetActive(true);	
				}
					
			break;
					
			//Canreadingは、BEFORE（今まで行けなかった最新）が出るのかWAITing（今回追加分）が出るのか条件を整理して移動		
			case ScenarioGalleryItemMode.CanReadingBefore:
					
				//外伝の読了フラグをチェック
				if(scenarioLevel == 21 && GameParameterManegerScript.instance.CharacterParameters[(int)eCharacterType].ScenarioLevel >= 20 && GameParameterManegerScript.instance.CharacterParameters[(int)eCharacterType].IsOpenScenario21Flg == true)
				{
					Mode = ScenarioGalleryItemMode.Reading;

					Reset();
						
					ScenarioName.text = scenarioTitleHeader + scenarioTitle;
					OnBG.gameObject.SetActive(true);	
				}
				else
				{
					//表示されているレベル+１
					if(scenarioLevel == GameParameterManegerScript.instance.CharacterParameters[(int)eCharacterType].ScenarioLevel + 1)
					{
						// Example: with a character ScenarioLevel of 4, only the item at level 5
						// becomes WaitReading. Items at 6 and above stay CanReadingBefore.
						Mode = ScenarioGalleryItemMode.WaitReading;	
						Reset();

						ScenarioName.text = scenarioTitleHeader + scenarioTitle;
						
						WaitReadingBG.gameObject.SetActive(true);
						NewView.gameObject.SetActive(true);	
						ButtonWaitReadingBG.isEnabled = true;
					}				
				}
					
				break;
					
			case ScenarioGalleryItemMode.WaitReading:
					
				//表示されているレベル以下をチェック
				if(scenarioLevel <=  GameParameterManegerScript.instance.CharacterParameters[(int)eCharacterType].ScenarioLevel)
				{							
					// An item waiting at level 5 becomes Reading once the character's
					// ScenarioLevel reaches 5 or more.
					Mode = ScenarioGalleryItemMode.Reading;						
					Reset();
					ScenarioName.text = scenarioTitleHeader + scenarioTitle;

					OnBG.gameObject.SetActive(true);
				}
				

					
				break;
			default:
				break;
			}
		}
	}
}
