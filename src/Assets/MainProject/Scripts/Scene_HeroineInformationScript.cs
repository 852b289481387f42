/*
 * Runs the heroine information screen, where each heroine has a love-gauge slider carrying a
 * LoveParamScript that the player can move and submit. Start shows a tutorial and starts
 * APIRequestHeroineInfo. Its response fills player and character data, copies each heroine's
 * level, clear flag and impression into her gauge, and may show a one-time scenario-clear message.
 * Moving a slider snaps and redraws that gauge, then shows the update button instead of the return
 * button while any gauge differs from its recorded default. The update button sends only the
 * changed levels, lists the successes in a result window and fetches again; isInitFlag makes that
 * second fetch keep the slider positions and adopt them as the new defaults.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// ヒロイン情報シーン操作クラス
public class Scene_HeroineInformationScript : BaseClass.Scene_BaseScript<Scene_HeroineInformationScript>
{
	// イベント全クリアフラグ関連
	private const string CLEAR_FLAG_COMPLETE = "1";
	/// <summary>
	/// Clear flags arrive as strings in play_data, so they are compared as text; "1" is also the
	/// value saved under the PlayerPrefs key once the message has been shown.
	/// </summary>
	private const string CLEAR_FLAG_NOT_COMPLETE = "0";
	
	/// <summary>
	/// The first PlayerPrefs key gates the whole first-clear check; CheckFirstScenarioCompleteState
	/// tests the per-heroine keys to leave out heroines already announced.
	/// </summary>
	private const string KEY_FIRST_SCENARIO_CLEAR = "KeyFirstScenarioClear";
	private const string KEY_FIRST_SCENARIO_CLEAR_HARUKA = "KeyFirstScenarioClearHaruka";
	private const string KEY_FIRST_SCENARIO_CLEAR_MIYU   = "KeyFirstScenarioClearMiyu";
	private const string KEY_FIRST_SCENARIO_CLEAR_SAKUMI = "KeyFirstScenarioClearSakumi";
	private const string KEY_FIRST_SCENARIO_CLEAR_HIBIKI = "KeyFirstScenarioClearHibiki";
	private const string KEY_FIRST_SCENARIO_CLEAR_KYOKO  = "KeyFirstScenarioClearKyoko";
	
	/// <summary>
	/// Compared with GameManager.defineManagerScript.CharacterKey entries to tell which heroine a
	/// play_data entry belongs to.
	/// </summary>
	private const string CHARA_KEY_HARUKA = "cha_hal";
	private const string CHARA_KEY_MIYU   = "cha_miy";
	private const string CHARA_KEY_SAKUMI = "cha_sak";
	private const string CHARA_KEY_HIBIKI = "cha_hib";
	private const string CHARA_KEY_KYOKO  = "cha_kyo";

	// 恋愛レベル更新結果ウィンドウのプレースホルダ
	private const string UPDATE_LOVE_LEVEL_RESULT_WINDOW_MESSAGE_PLACEHOLDER = "[ffffff]{0}の恋愛レベルをLv{1}に変更しました[-]\n";

	// フォーマット
	private const string FORMAT_FIRST_SCENARIO_COMPLETE_MESSAGE = "{0}をクリアしました。";

	// ヒロイン恋愛レベルの変更の成功、失敗
	private const int HEROINE_LOVE_LEVEL_CHANGE_SUCCESS = 0; 
	/// <summary>
	/// These are per-heroine result codes read from the update response; only the success code adds
	/// a line to the summary.
	/// </summary>
	private const int HEROINE_LOVE_LEVEL_CHANGE_FAILED = 1;

	private const string COLUMN_SEPARATOR = "、";
	
	// ヒロイン名
	public enum CharacterKind
	{
		/// <summary>
		/// The ordinals are also indices into sliderloveGauge and resultCharacterLoveLevelKeys, and
		/// ToString gives the name shown in messages, so the inspector list must follow this order.
		/// </summary>
		遙香 = 0,
		美夢 = 1, 
		咲美 = 2,
		響   = 3, 
		恭子 = 4,
	}

	//--------------------
	// インスペクタエディタ
	//--------------------

	// 恋愛度スライダー
	[ SerializeField ] private List<GameObject> sliderloveGauge;
	// 更新ボタン
	[ SerializeField ] private GameObject buttonUpdate;
	// 戻るボタン
	[ SerializeField ] private GameObject buttonReturn;

	// 恋愛レベル更新結果ウィンドウ
	[ SerializeField ] private GameObject updateLoveLevelResultWindow;
	// 恋愛レベル更新結果ウィンドウ操作対象のラベル
	[ SerializeField ] private UILabel uiLabelUpdateLoveLevelSummary;

	// 愛情ゲージ
	[ SerializeField ] private GameObject objLoveGauge;

	// 初回シナリオクリア確認ウィンドウ
	[ SerializeField ] private GameObject objWindowScenarioCompleMessage;
	// 初回シナリオクリア確認メッセージ
	[ SerializeField ] private UILabel uiLabelWindowScenarioCompleMessage;

//--------------------
// privateメンバ変数
//--------------------

// 対象HTTP連携すべき情報
private readonly string[] resultCharacterLoveLevelKeys = new string[] { 
																		"cha_hal_state",
																		"cha_miy_state",
																		"cha_sak_state",
																		"cha_hib_state",
																		"cha_kyo_state"
																		};

	// 恋愛レベル受信時の初期化フラグ
	private bool isInitFlag = false;
	
	public bool isReset = false;

// ==============================
// MonoBehaviourメソッド
// ==============================

//---------------------------------------------------------
void Start()
{
	// 初回チュートリアルウィンドウを表示
	SingletonMonoBehaviourScript<TutorialWindowManagerScript>.instance.OpenWindowFirstForTutorial( GameManager.TutorialFlgType.tut_005 );

	// Fetches the current config; the screen fades in only after that response has been applied
	// successfully.
	StartCoroutine( APIRequestHeroineInfo() );
}

	//---------------------------------------------------------
	void Update()
	{
		
	}
	
	// 恋愛レベルの変更をチェック
	public bool CheckChangeLoveLevel()
	{
		// 変更あり判定
		bool hitBorderFlag = false;
		// Stops at the first gauge that differs from its default, so the result is true if any
		// gauge changed. Through CheckChangeStateLoveLevel, each gauge it visits is also snapped
		// and re-levelled.
		foreach( GameObject loveParam in sliderloveGauge )
		{
			LoveParamScript scriptLoveParam = loveParam.GetComponent<LoveParamScript>();
			// 愛情レベルの変更をチェック
			hitBorderFlag = scriptLoveParam.CheckChangeStateLoveLevel();
			if( hitBorderFlag ) break;
		}
		
		return hitBorderFlag;
	}

//---------------------------------------------------------
// シーン条件に沿ったステート
//---------------------------------------------------------

	// 戻るボタン
	public void ReturnButton()
	{
		Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0]);
		
		// 前のシーンに移動処理
		SingletonMonoBehaviourScript<GameManager.SceneManagerScript>.instance.ChangeBeforeScene();
	}

	// 更新ボタン
	public void UpdateButton()
	{
		// 更新APIへのリクエスト
		StartCoroutine( APIRequestChangeHeroineInfo() );
	}
	
	// 指定した愛情スライドバーで変更があったら、再度更新ボタンを押せるようにする
	public void OnValueChangeLoveLevel( GameObject objLoveGauge )
	{
		// Objects without a LoveParamScript are ignored; for the rest, the update and return
		// buttons are swapped according to whether any gauge now differs from its default.
		LoveParamScript scriptLoveParam = objLoveGauge.GetComponent<LoveParamScript>();
		if( scriptLoveParam != null )
		{
			// Snapping and re-levelling come first, so the bubble redraw and the change check both
			// see the new level.
			scriptLoveParam.ConvertLovePointSliderToLovePoint();
			scriptLoveParam.ChangeFukidashiDirection();
			//-----
			// SE
			//-----
			Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[1]);
			//-----
			
			// 愛情レベルの変更をチェック
			bool hitBorderFlag = CheckChangeLoveLevel();
			// 愛情レベルの変更をしているかどうか
			if( hitBorderFlag )
			{
				// 恋愛レベル更新ボタンを有効に
				buttonUpdate.SetActive( true );
				// 戻るボタンを無効に
				buttonReturn.SetActive( false );
			} else {
				// 恋愛レベル表更新ボタンを無効に
				buttonUpdate.SetActive( false );
				// 戻るボタンを有効に
				buttonReturn.SetActive( true );
			}
		}
	}

// ==============================
// 独自メソッド
// ==============================

//---------------------------------------------------------
// 共通処理
//---------------------------------------------------------

	// ミッションAPIからのJsonによって、愛情レベルを作る
	private void SetHeroineLoveParams( JSONObject json )
	{
		// Entries are read from the "cosplay_config" array, one per slider, taken by position.
		List<LoveParamApiScript> arrayLoveParam = new List<LoveParamApiScript>();
		JSONObject missionStatus = json.GetField( "cosplay_config" );
		for( int i = 0; i < sliderloveGauge.Count; i++ )
		{
			// Array position i does not have to match gauge i, because SetHeroineLoveParamsSlider
			// later pairs entries with gauges by character key.
			JSONObject missionData = missionStatus[i];
			// 愛情レベルをJSONデータからセット
			LoveParamApiScript createLoveParam = new LoveParamApiScript();
			// Values arrive as strings and go through int.Parse, which throws on a non-numeric
			// value.
			createLoveParam.ClearFlag = int.Parse( missionData.GetField( "clear_flag" ).str );
			createLoveParam.CharacterKey = missionData.GetField( "character_key" ).str;
			createLoveParam.loveLevel = int.Parse( missionData.GetField( "impression_level" ).str );

			arrayLoveParam.Add( createLoveParam );
		}
		
		// Must run before isInitFlag is set, because SetHeroineLoveParamsSlider copies API data
		// and positions sliders only while the flag is still false.
		SetHeroineLoveParamsSlider( arrayLoveParam );
		
		// 初期化フラグを有効
		isInitFlag = true;
	}

	// 感情値をJsonデータからセット
	private void SetLoveImpression( JSONObject json )
	{
		// play_data is an object keyed by character key, and the loop runs over every defined key,
		// so sliderloveGauge needs at least that many entries and each key needs an "impression"
		// string.
		JSONObject missionStatus = json.GetField( "play_data" );
		for( int i = 0; i < GameManager.defineManagerScript.CharacterKey.Length; i++ )
		{
			LoveParamScript scriptLoveParam = sliderloveGauge[i].GetComponent<LoveParamScript>();
			JSONObject missionData = missionStatus.GetField( GameManager.defineManagerScript.CharacterKey[i] );
			scriptLoveParam.ImpressionPoint = int.Parse( missionData.GetField( "impression" ).str );
		}
	}
	
	// 恋愛度ゲージの情報をDBから作る
	private void SetHeroineLoveParamsSlider( List<LoveParamApiScript> arrayLoveParam )
	{
		// キャラクター数分
		for( int i = 0; i < GameManager.defineManagerScript.CharacterKey.Length; i ++ )
		{
			// 愛情
			LoveParamScript scriptLoveParam = sliderloveGauge[i].GetComponent<LoveParamScript>();
			// ゲージにセットする愛情を取得
			LoveParamApiScript setLoveParam = null;
			// キャラクター名に対応した愛情パラメータを全キャラより取得
			for( int j = 0; j < arrayLoveParam.Count; j++ )
			{
				// Finds this heroine's entry by key; the first pass needs a match, because Copy
				// reads every field from that entry.
				if( GameManager.defineManagerScript.CharacterKey[i] == arrayLoveParam[j].CharacterKey )
				{
					setLoveParam = arrayLoveParam[j];
					break;
				}
			}
			
			// API情報のコピー
			if( !isInitFlag )
			{
				// Only the first fetch copies API values; later fetches keep what the player has
				// set on the sliders.
				scriptLoveParam.Copy( setLoveParam );
			}

			// ##### 計算で使用するパラメータ #####
			// スライダーのコンポーネントを取得
			scriptLoveParam.UiSliderLovePoint = sliderloveGauge[i].GetComponent<UISlider>();
			// 初期化
			scriptLoveParam.InitLoveParams();

			// 初回のみ処理する
			if( !isInitFlag )
			{
				// 愛情度から愛情度スライダーへコンバート
				scriptLoveParam.ConvertLovePointTopLovePointSlider();
			}

			// フキダシの向きを変える
			scriptLoveParam.ChangeFukidashiDirection();
			// チェックボタンを切り替え
			if( !isInitFlag )
			{
				// The icon and touch block depend only on the clear flag, which only Copy sets
				// here, so they are updated on the first pass alone.
				scriptLoveParam.ShowToggleCompleteIcon();
			}
			// タッチブロック表示切り替え
			if( !isInitFlag )
			{
				scriptLoveParam.ToggleTouchBlockLoveSlider();
			}
			
			// 感情値
			scriptLoveParam.SetLoveImpressionPoint();

			// ##### #####
		}
	}
	
	// 愛情度スライダーのジャンプアイコンを押された
	public void OnPressLoveSliderIcon( GameObject obj )
	{
		foreach( GameObject loveParam in sliderloveGauge )
		{
			LoveParamScript scriptLoveParam = loveParam.GetComponent<LoveParamScript>();
			// The pressed icon is a direct child of its gauge, so the gauge is found by comparing
			// transforms, and the level at press time is kept in prevTouchLoveLevel.
			if( scriptLoveParam.transform.Equals( obj.transform.parent ) )
			{
				scriptLoveParam.prevTouchLoveLevel = scriptLoveParam.loveLevel;
				break;
			}
		}
	}

	// 愛情度の更新ウィンドウでOKボタンを押された
	public void OnPressOkUpdateLoveLevelResultWindow()
	{
		// 恋愛レベル更新結果ウィンドウを無効に
		updateLoveLevelResultWindow.SetActive( false );

		//----------------
		// SE
		//----------------
		Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[12]);
		//----------------

		// 戻るボタンを表示
		buttonReturn.SetActive( true );
		// 更新ボタンを無効に
		buttonUpdate.SetActive( false );
		// 愛情ゲージを有効に
		objLoveGauge.SetActive( true );
	}
	
	// 愛情レベル更新結果ウィンドウの中身を反映させる
	private IEnumerator SetUpdateLoveLevelResultWindowSummary( JSONObject json )
	{
		// Runs only for an OK response; other states leave the window closed. The label is looked
		// up again under the child named "Summary" and replaces the inspector reference.
		if( json.GetField( "API_STATE" ).str == GameManager.ErrorCode.OK.ToString() )
		{
			// ヒロイン
			uiLabelUpdateLoveLevelSummary = updateLoveLevelResultWindow.transform.FindChild( "Summary" ).gameObject.GetComponent<UILabel>();
			// リセット
			uiLabelUpdateLoveLevelSummary.text = string.Empty;
			
			bool updateLoveLevel = false;
			
			// Loops over all five heroines and reads the "<key>_state" numbers in CharacterKind
			// order; a missing key is skipped, and a failure code adds nothing.
			for( int i = 0; i < System.Enum.GetNames( typeof( CharacterKind ) ).Length; i++ )
			{
				// 成功、失敗、レベルアップしているかどうか
				if( json.GetField( resultCharacterLoveLevelKeys[i] ) != null )
				{
					int resultLoveLevelChange = (int)json.GetField( resultCharacterLoveLevelKeys[i] ).n;
					if( resultLoveLevelChange == HEROINE_LOVE_LEVEL_CHANGE_SUCCESS )
					{
						LoveParamScript tmpLoveparam = sliderloveGauge[i].GetComponent<LoveParamScript>();

						// Reports the gauge's current loveLevel, e.g.
						// "[ffffff]遙香の恋愛レベルをLv15に変更しました[-]\n".
						uiLabelUpdateLoveLevelSummary.text += string.Format( UPDATE_LOVE_LEVEL_RESULT_WINDOW_MESSAGE_PLACEHOLDER,
						                                      ((CharacterKind)i).ToString(),
						                                      tmpLoveparam.loveLevel );
						// One success is enough to open the window and fetch again. That fetch
						// runs inside this coroutine and, with isInitFlag already set, turns the
						// submitted levels into the new defaults.
						updateLoveLevel = true;
					}
				}
			}
			
			// 一回でも愛情レベルが更新されている場合
			if( updateLoveLevel )
			{
				// ##### 恋愛レベル情報が更新されたウインドウを表示 #####
				updateLoveLevelResultWindow.SetActive( true );
				
				//----------------
				// SE
				//----------------
				Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0]);
				//----------------

				yield return StartCoroutine( APIRequestHeroineInfo() );
				// #####
			}
		}
	}
	
//---------------------------------------------------------
// API条件に沿ったステート
//---------------------------------------------------------

	// 親密度APIへのリクエスト
	private IEnumerator APIRequestHeroineInfo()
	{
		// URL
		string url = "config/start_character_config.php";
		// パラメータ
		Hashtable param = new Hashtable();
		// Both flags ask the server to include player status and play data, which
		// SetLoveLevelGauge and the first-clear check read.
		param.Add( "get_playerstatus", "1" );
		param.Add( "get_playdata", "1" );
		// HTTP通信開始
		SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.HttpAccessStart( url, param );
		
		// 通信が完了するまで待機
		while( !SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.AccessCheck() )
		{
			// Yielding 0 waits one frame, so AccessCheck is polled once per frame with no timeout.
			yield return 0;
		}
		
		// 通信結果を取得
		JSONObject json = SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.GetDataToJson();
		
		// エラーチェック
		bool isError = true;

    	// A null response, or one without API_STATE, counts as a failure and leads to My Room; an
    	// API_STATE other than OK is handled in SetLoveLevelGauge, which goes back to the previous
    	// scene instead.
    	if (json != null && json.GetField("API_STATE") != null)
		{
			isError = false;
		}

		// エラーがない場合
		if( !isError )
		{
			// 恋愛レベルのゲージをセットする
			SetLoveLevelGauge( json );
			// 初回シナリオクリアチェック
			CheckFirstScenarioCompleteState( json );
		} else {
			// マイルームに移動処理
			SingletonMonoBehaviourScript<GameManager.SceneManagerScript>.instance.ChangeNextScene( GameManager.SceneManagerScript.SceneName.Scene_MyRoom.ToString() );
		}
	}

	// 恋愛ゲージをセット
	private void SetLoveLevelGauge( JSONObject json )
	{
		// プレイヤー状態を反映
		if( json.GetField( "API_STATE" ).str == GameManager.ErrorCode.OK.ToString() )
		{
			// プレイヤー情報
			JSONObject playerStatus = json.GetField( "playerstatus_data" );
			// キャラクター情報
			JSONObject characterData = json.GetField( "play_data" );
			// プレイヤー情報、キャラクター情報の格納が完了したかどうかをチェック
			if ( SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.SetPlayerStatusDataFromJson( playerStatus, false ) && SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.SetCharcterDataFromJson( characterData ) )
			{
				//----------------
				// 恋愛ゲージをセット
				//----------------
				SetHeroineLoveParams( json );
				// 感情値をセット
				SetLoveImpression( json );

				// 全ヒロインの恋愛ゲージスライダーのフキダシ方向を変える
				for( int i = 0; i < sliderloveGauge.Count; i++ )
				{
					// Bubbles are drawn a second time because SetLoveImpression ran after
					// SetHeroineLoveParamsSlider had already drawn them with the old impression
					// points. This block and the fade-in run only when both player and character
					// data were stored, and the && skips storing character data if storing player
					// status fails.
					LoveParamScript scriptLoveParam = sliderloveGauge[i].GetComponent<LoveParamScript>();
					// フキダシの向きを変える
					scriptLoveParam.ChangeFukidashiDirection();
				}

				// 画面をフェードイン
				SingletonMonoBehaviourScript<GameManager.ScreenFadeManagerScript>.instance.FadeIn();
			}
		} else {
			// 前のシーンに移動処理
			SingletonMonoBehaviourScript<GameManager.SceneManagerScript>.instance.ChangeBeforeScene();
		}
	}
	
	// 恋愛レベルを変更しようとする恋愛ゲージスライダーの中身からAPIリクエスト
	private IEnumerator APIRequestChangeHeroineInfo()
	{
		// URL
		string url = "config/set_character_config.php";
		// パラメータ
		Hashtable param = new Hashtable();
		
		// Only heroines whose gauge differs from its default are sent, each under its own
		// "<abbr>_level" key; with no changes the request carries no parameters.
		for( int i = 0; i < System.Enum.GetNames( typeof( CharacterKind ) ).Length; i++ )
		{
			// 申請する恋愛ゲージそれぞれの数だけループ
			LoveParamScript tmpLoveParam = sliderloveGauge[i].GetComponent<LoveParamScript>();

			// 愛情レベルの変更をチェック
			if( tmpLoveParam.CheckChangeStateLoveLevel() )
			{
				// キャラ名を割り出す
				switch( (CharacterKind)i ){
				case CharacterKind.遙香:
					param.Add( "hal_level", tmpLoveParam.loveLevel.ToString() );
					break;
					
				case CharacterKind.美夢:
					param.Add( "miy_level", tmpLoveParam.loveLevel.ToString() );
					break;
					
				case CharacterKind.咲美:
					param.Add( "sak_level", tmpLoveParam.loveLevel.ToString() );
					break;
					
				case CharacterKind.響:
					param.Add( "hib_level", tmpLoveParam.loveLevel.ToString() );
					break;
					
				case CharacterKind.恭子:
					param.Add( "kyo_level", tmpLoveParam.loveLevel.ToString() );
					break;
				}
			}
		}
		
		// HTTP通信開始
		SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.HttpAccessStart( url, param );
		
		// 通信が完了するまで待機
		while( !SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.AccessCheck() )
		{
			// Uses the same once-per-frame polling as APIRequestHeroineInfo.
			yield return 0;
		}
		
		// 通信結果を取得
		JSONObject json = SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.GetDataToJson();
		
		// エラーチェック
		bool isError = true;
		
    	// On success the summary coroutine is started but not awaited, so this coroutine ends
    	// before the window and the new fetch finish; a failure returns to the previous scene.
    	if (json != null && json.GetField("API_STATE") != null)
		{
			isError = false;
		}
		
		// エラーがない場合
		if( !isError )
		{
			// 恋愛レベルのゲージサマリー更新ウィンドウを操作
			StartCoroutine( SetUpdateLoveLevelResultWindowSummary( json ) );
		} else {
			// 前のシーンに移動処理
			SingletonMonoBehaviourScript<GameManager.SceneManagerScript>.instance.ChangeBeforeScene();
		}
	}
	
	// ##### 初回1ループシナリオクリア確認メッセージ処理 #####
	// 初回1ループシナリオクリアチェック
	private void CheckFirstScenarioCompleteState( JSONObject json )
	{
		// Runs only for OK responses, and only until OpenWindowScenarioCompleMessage saves the
		// global key; after that this method does nothing.
		if( json.GetField( "API_STATE" ).str == GameManager.ErrorCode.OK.ToString() )
		{
			// 初回1ループシナリオをPlayerPrefsでチェックし、初めてであればメッセージを表示
			if( !PlayerPrefs.HasKey( KEY_FIRST_SCENARIO_CLEAR ) )
			{
				// Collects the names of cleared heroines not yet recorded under their own key,
				// joined with "、". For example, Haruka and Kyoko cleared gives "遙香、恭子", shown as
				// "遙香、恭子をクリアしました。".
				string resultMessage = string.Empty;
				bool isExist = false;
				// 各キャラクターのクリアフラグを検証
				JSONObject json_play_data = json.GetField( "play_data" );
				for( int i = 0; i < GameManager.defineManagerScript.CharacterKey.Length; i++ )
				{
					// Each play_data entry must have a "clear_flag" string; keys other than the
					// five constants are ignored.
					string peakKeyCharacter = GameManager.defineManagerScript.CharacterKey[i];
					
					JSONObject json_character_data = json_play_data.GetField( peakKeyCharacter );
					string clearFlag = json_character_data.GetField( "clear_flag" ).str;
					if( clearFlag == CLEAR_FLAG_COMPLETE )
					{
						if( peakKeyCharacter == CHARA_KEY_HARUKA )
						{
							if( !PlayerPrefs.HasKey( KEY_FIRST_SCENARIO_CLEAR_HARUKA ) )
							{
								// The separator goes in only before the second and later names.
								if( resultMessage != string.Empty ) 
								{
									resultMessage += COLUMN_SEPARATOR;
								}
								isExist = true;
								resultMessage += CharacterKind.遙香.ToString();
							}
						} else if ( peakKeyCharacter == CHARA_KEY_MIYU ) {
							if( !PlayerPrefs.HasKey( KEY_FIRST_SCENARIO_CLEAR_MIYU ) )
							{
								if( resultMessage != string.Empty ) 
								{
									resultMessage += COLUMN_SEPARATOR;
								}
								isExist = true;
								resultMessage += CharacterKind.美夢.ToString();
							}
						} else if ( peakKeyCharacter == CHARA_KEY_SAKUMI ) {
							if( !PlayerPrefs.HasKey( KEY_FIRST_SCENARIO_CLEAR_SAKUMI ) )
							{
								if( resultMessage != string.Empty ) 
								{
									resultMessage += COLUMN_SEPARATOR;
								}
								isExist = true;
								resultMessage += CharacterKind.咲美.ToString();
							}
						} else if ( peakKeyCharacter == CHARA_KEY_HIBIKI ) {
							if( !PlayerPrefs.HasKey( KEY_FIRST_SCENARIO_CLEAR_HIBIKI ) )
							{
								if( resultMessage != string.Empty ) 
								{
									resultMessage += COLUMN_SEPARATOR;
								}
								isExist = true;
								resultMessage += CharacterKind.響.ToString();
							}
						} else if ( peakKeyCharacter == CHARA_KEY_KYOKO ) {
							if( !PlayerPrefs.HasKey( KEY_FIRST_SCENARIO_CLEAR_KYOKO ) )
							{
								if( resultMessage != string.Empty ) 
								{
									resultMessage += COLUMN_SEPARATOR;
								}
								isExist = true;
								resultMessage += CharacterKind.恭子.ToString();
							}
						}
					}
				}
				
				// キャラクターのクリアフラグを見て1ループでもフラグが出たことを記憶している場合はメッセージを表示
				if( isExist ) 
				{
					// With no newly cleared heroine, no window opens and no key is saved, so the
					// check runs again on the next fetch.
					OpenWindowScenarioCompleMessage( resultMessage );
				}
			}
		}
	}
	
	// 初回シナリオクリア確認ウィンドウを開く
	private void OpenWindowScenarioCompleMessage( string formatPreffix )
	{
		// 初回シナリオシナリオクリア確認ウィンドウを有効にする
		objWindowScenarioCompleMessage.SetActive( true );

		// メッセージウィンドウの中身を構成する
		uiLabelWindowScenarioCompleMessage.text = string.Format( FORMAT_FIRST_SCENARIO_COMPLETE_MESSAGE, formatPreffix );
		
		// エラー音を鳴らす
		Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[11]);
		
		// シナリオ1ループをクリアしたことをローカルに記憶しておく
		PlayerPrefs.SetString( KEY_FIRST_SCENARIO_CLEAR, CLEAR_FLAG_COMPLETE );
		// Save writes PlayerPrefs to disk right away, so the saved key survives even if the app is
		// closed abruptly.
		PlayerPrefs.Save();
	}
	
	// 初回シナリオクリア確認ウィンドウのOKボタンを押した時の処理
	public void OnClickButtonWindowScenarioCompleMessageOk()
	{
		// ウィンドウウィンドウを無効にする
		objWindowScenarioCompleMessage.SetActive( false );
		
		// OKボタンを押されたことを知らせるボタンを鳴らす
		Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[12]);
	}
	// ##### ここまで #####
}
