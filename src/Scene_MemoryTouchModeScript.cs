/*
 * Runs a Unity touch-interaction scene. Start works through a fixed chain of waits: it loads
 * dialogue data, then reaction data, then the first background, then play data from the server.
 * After that it plays an opening scenario, wires up touch input, loads the first character and
 * fades in. Afterwards, buttons open roll-list windows that change the character, costume,
 * background or favorability level. Each choice updates shared fields such as mCharaType,
 * CostumeName, LocationKey and FavorabType. Each touch is turned into a body-position number, used
 * to look up a reaction key and passed into the adventure engine through scenario variables.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using GameManager;


/// <summary>
/// Scene controller; the private fields below hold the current selection that the windows, the
/// touch handler and the scenario parameters all read.
/// </summary>
public class Scene_MemoryTouchModeScript : BaseClass.Scene_BaseScript<Scene_MemoryTouchModeScript>
{
		/// <summary>
		/// Character on screen; its int value indexes oCharaBtn, CharacterParameters and
		/// CharaSerchStr, and ChangeChara compares against it to ignore re-selecting the same
		/// character.
		/// </summary>
		private GameManager.CharacterType mCharaType;
		/// <summary>
		/// Zero until a favorability is chosen; TouchAction passes FavorabType + 1 to the reaction
		/// lookup, while TouchReaction passes it unchanged to GetFavorabToLevel.
		/// </summary>
		private int FavorabType;
		/// <summary>
		/// Read through GetCostumeName whenever the character is loaded or shown, so it must hold
		/// the wanted costume before LoadCharacter runs.
		/// </summary>
		private string CostumeName = string.Empty;
		/// <summary>
		/// Background key; ".png" is appended to it to form the texture file name, and
		/// OKButtonForChangeLocationWindow compares against it to skip reloading the same
		/// background.
		/// </summary>
		private string LocationKey = string.Empty;
		/// <summary>
		/// Last chosen favorability key as a string; only a different key is parsed into
		/// FavorabType.
		/// </summary>
		private string FavorabKey = string.Empty;
	
		/// <summary>
		/// Found by name in Start; used to load, position and show characters.
		/// </summary>
		private GameObject CharamMan;
		/// <summary>
		/// Assigned only once Start finds the AdvEngine object; SetScriptParameters reads it.
		/// </summary>
		private GameObject AdvEng;
		/// <summary>
		/// Both components are fetched from this same GameObject in Start, so they must be attached
		/// alongside this script.
		/// </summary>
		private MemoryTouchParam objParam;
		private BackgroundTextureManager objBgTex;
		
		/// <summary>
		/// Costume window group: roll list, window, item prefab and the label showing the current
		/// costume name.
		/// </summary>
		public RollListForNGUIScript rollListForNGUIScript;
		public GameObject ChangeCostumeWindow;
		public GameObject itemPrefab;
		public UILabel itemLabel;
		
		/// <summary>
		/// Background window group, built from objParam's location list.
		/// </summary>
		public RollListForNGUIScript rollListForLoc;
		public GameObject ChangeLocatioWindow;
		public GameObject itemPrefabLoc;
		public UILabel LocLabel;
	
		/// <summary>
		/// Favorability window group; its items also use LocationRollItemPrefabScript, whose
		/// LocationKey holds the favorability key here.
		/// </summary>
		public RollListForNGUIScript rollListForFav;
		public GameObject ChangeFavorabWindow;
		public GameObject itemPrefabFav;
		public UILabel FavLabel;
		
		
		/// <summary>
		/// Numeric displays for the record count and its maximum, both set through
		/// CreateGraphicFontNumberObjectForNGUIScript.
		/// </summary>
		public GameObject oRecCount;
		public GameObject oRecCountMax;

		/// <summary>
		/// ChangeChara lights the button whose index equals (int)mCharaType, so the order must
		/// follow the CharacterType values, as the comment there notes.
		/// </summary>
		[SerializeField]
		private GameObject[] oCharaBtn;
		
		/// <summary>
		/// Shown when the selected character's memory touch is not unlocked; LoadCharacter hides it
		/// otherwise.
		/// </summary>
		public GameObject	oBlockWindow;
		/// <summary>
		/// SetRatePercent shows either the percent number with its digit object or RateComplete,
		/// never both.
		/// </summary>
		[SerializeField]
		private GameObject	RatePercent;
		[SerializeField]
		private GameObject	RatePercentDigit;
		[SerializeField]
		private GameObject	RateComplete;


		/// <summary>
		/// Set true only on the success path of APIReflectionUserInfo; on a server error Start
		/// keeps waiting while the scene is changed.
		/// </summary>
		private bool isEnd = false;

		/// <summary>
		/// Values handed to the scenario as touch_* variables; TouchReaction overwrites all five on
		/// each touch.
		/// </summary>
		private string sTouchCharaName = "hal";
		private int iTouchLoveLevel = 1;
		private string sTouchTalk  = "start";
		private string sTouchReactionID = "t01_0002";
		private string sTouchReactionIDAdd = "t06_0002";






		// Use this for initialization
		IEnumerator Start ()
		{

                //　台詞のデフォルトはハルカ制服
                this.SetCostumeName ("制服");

                // Costume is set before the character type, and the character itself is loaded
                // further down once data is ready.
                this.mCharaType = GameManager.CharacterType.Haruka;
				this.objParam = this.gameObject.GetComponent<MemoryTouchParam> ();
				this.objBgTex = this.gameObject.GetComponent<BackgroundTextureManager> ();
				this.CharamMan = GameObject.Find ("CharacterManager");

				//システムデータの設定
				AdvUiMessageWindow.SetWindowMode (AdvUiMessageWindow.WindowMode.Normal);
				// Touch manager is first set to this object and later replaced with the
				// TouchAction object.
				CharacterManager.instance.SetTouchManager (this.gameObject);
				CharacterManager.instance.TextWindoOffFlag = true;

				//台詞データの読み込み開始
				TextAdvManagerScript.instance.InitDataDownloadStart ("TouchMode");
				// Each loop yields one frame; there is no timeout, so Start stays here until
				// DownloadCheck returns true.
				while (TextAdvManagerScript.instance.DownloadCheck () == false) {
						yield return 0;
				}

				//リアクション情報のダウンロード
				StartCoroutine (this.objParam.JsonDownLoad ());
				// Reaction data must be ready here, because GetBgTex and GetTouchReactionKey read
				// it.
				while (this.objParam.IsSetupEnd () == false) {
						yield return 0;
				}

				//背景情報を取得
				this.LocationKey = this.objParam.GetBgTex (0);
				string locTex = this.LocationKey + ".png";
				StartCoroutine (this.objBgTex.ImageLoad (locTex));

				//背景イメージの読み込みおわる
				while (this.objBgTex.IsLoadEnd == false) {
						// Play data is requested only after the background has finished loading.
						yield return 0;
				}

				//プレイデータのダウンロード開始
				this.isEnd = false;
				// isEnd is reset just before the request so that the loop below waits for this
				// request only.
				StartCoroutine (this.APIReflectionUserInfo ());
				while (this.isEnd == false) {
						yield return 0;
				}

				//台詞初期再生
				StartCoroutine (this.StartReaction ());

				//アクション情報を初期化
				TouchAction TouchAct = this.gameObject.GetComponent<TouchAction> ();
				// Puts TouchAction in MEMORY mode with this object as its target, which is how
				// touches reach TouchAction(string) below.
				TouchAct.SetUseObject (global::TouchAction.MODE.MEMORY, this.gameObject);
	
				//キャラ画面タッチの設定
				CharacterManager.instance.SetTouchManager (TouchAct.gameObject);
	
				//キャラ情報の読み込み開始
				this.LoadCharacter (this.mCharaType); 


				//ハルカ始め
				this.oCharaBtn [0].GetComponent<SpriteOnOffForNGUIScript> ().SpriteOn = true;

				//カメラをTOP画面に合わせる
				GameObject.Find ("CharaCamera").GetComponent<Live2DCamera> ().SetProjection (false);

				//メッセージアドベンチャーのオブジェクトを探す
				while (GameObject.Find ("AdvEngine") == null) {
						yield return 0;
				}
				// AdvEngine may appear some frames later, hence the wait loop above before it is
				// stored.
				this.AdvEng = GameObject.Find ("AdvEngine");

                // GetCharacterParameter can return null, in which case the rate stays 0 and the
                // percent display shows 0.
                GameManager.stCharacterParameters charparam = GameParameterManegerScript.instance.GetCharacterParameter(this.mCharaType);
                float rate = 0.0f;
                if (charparam != null)
                {
                    rate = charparam.TouchAchievementRate;
                }
                // Rate 0 or anything below 100 shows the number; 100 or more shows the complete
                // marker.
                this.SetRatePercent(rate);

                //シーン全体の準備ができたのでフェードイン
                ScreenFadeManagerScript.instance.FadeIn();

				//フェードインが終わるのを待つ
				while (ScreenFadeManagerScript.instance.CheckFade ()) {
						// Start ends once the fade-in is done.
						yield return 0;
				}
		}
	
		// Update is called once per frame
		void Update ()
		{
				// Per-frame work is empty; all flow is driven by coroutines and button callbacks.
				return;
		}


		//キャラを呼ぶ(ハルカ)
		public void onClicChara_01Hal()
		{
				// ChangeChara's bool result is not used by the buttons; it plays a decide or
				// cancel sound itself.
				this.ChangeChara (GameManager.CharacterType.Haruka);
		}
		//キャラを呼ぶ(ミユ)
		public void onClicChara_02miy()
		{
				this.ChangeChara (GameManager.CharacterType.Miyu);
		}
		//キャラを呼ぶ(サクミ)
		public void onClicChara_03sak()
		{
				this.ChangeChara (GameManager.CharacterType.Sakumi);
		}
		//キャラを呼ぶ(ヒビキ)
		public void onClicChara_04hib()
		{
				this.ChangeChara (GameManager.CharacterType.Hibiki);
		}
		//キャラを呼ぶ(キョウコ)
		public void onClicChara_05kyo()
		{
				this.ChangeChara (GameManager.CharacterType.Kyouko);
		}
		
	/// <summary>
	/// End stops voice, resets the camera and clears touch data before the previous scene is
	/// requested.
	/// </summary>
	public void ReturnButton()
	{
				this.End();
				Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath [(int)GameManager.DEFINE_SE.DECIDE], 1);
				SceneManagerScript.instance.ChangeBeforeScene();
	}



	/// <summary>
	/// Reads the parameter array directly by (int)type. When the character is locked, only the
	/// block window is shown and nothing is loaded.
	/// </summary>
	private void LoadCharacter(GameManager.CharacterType type)
	{				
		//キャラの読み込みとキャラの呼び出し開始
		GameManager.stCharacterParameters charparam = GameParameterManegerScript.instance.CharacterParameters [(int)type];
		// Unlocked path: load, position at the "中央" anchor with the current costume, then show.
		if (charparam.IsOpenMemoryTouchFflg) {
						
						//キャラの読み込み
						string chara = CharacterManager.instance.CharaType2ID (type);
						// Uses CostumeName as it is now, so callers set the costume first.
						this.CharamMan.GetComponent<CharacterManager> ().Load_Chara (chara, this.GetCostumeName ());
						this.CharamMan.GetComponent<CharacterManager> ().SetPosition_L2D (chara, this.GetCostumeName (), "中央", string.Empty, string.Empty);

						//キャラを描画
						this.SetCharaDisp (true);
			
						//解放済みの表示
						this.oBlockWindow.SetActive (false);
						
			
						//他のキャラの音声が流れないように・・
						Utage.SoundManager.GetInstance().Stop(Utage.SoundManager.StreamType.Voice);
	
		} else {
			
						//解放されていないフラグがたつ
						this.oBlockWindow.SetActive (true);
	
		}
						
	}
	
	/// <summary>
	/// Called with a body-part name; unknown names become position 0, and an empty reaction key
	/// means no sound and no scenario.
	/// </summary>
	public void TouchAction(string touchpos)
	{
		int TouchNo = this.ChangePointToNo (touchpos);
		// Example: "arm_r_c" maps to Pos.HAND; with FavorabType 0 the lookup is made at level
		// argument 1 for the current character.
		string ReactionKey = this.objParam.GetTouchReactionKey (this.mCharaType, TouchNo, (this.FavorabType + 1));

		if (ReactionKey.Length > 0) {
			Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath [(int)GameManager.DEFINE_SE.TOUCH_REACTION], 1);
			StartCoroutine(this.TouchReaction(ReactionKey));
		}
	}


	/// <summary>
	/// Undoes what Start set up: voice, camera projection, touch resources and the text-window
	/// flag.
	/// </summary>
	private void End()
	{
				//音声停止
				Utage.SoundManager.GetInstance().Stop (Utage.SoundManager.StreamType.Voice);
				//カメラをストーリー用に
				GameObject.Find ("CharaCamera").GetComponent<Live2DCamera> ().SetProjection (true);

				//タッチ用のリソースを削除
				CharacterManager.instance.EndTouch ();
				CharacterManager.instance.CleanData ();
				CharacterManager.instance.TextWindoOffFlag = false;			
	}	



	/// <summary>
	/// Switches to a new character and refreshes buttons, counts and rate; returns false and plays
	/// the cancel sound if that character is already shown.
	/// </summary>
	private bool ChangeChara(GameManager.CharacterType type)
	{
			if (this.mCharaType != type) {

					//制服に戻しておく
					this.SetCostumeName ("制服");

					//今までのキャラを消す
					CharacterManager.instance.CleanData ();
	
					// mCharaType must change before LoadCharacter, which reads it for the
					// parameter index and ID.
					this.mCharaType = type; 
					this.LoadCharacter (this.mCharaType); 
	
		
					//ハルカから順に並んでいる
					for (int i = 0; i < this.oCharaBtn.Length; i++) {
							// Exactly one button is lit, the one matching the new type.
							if (i == (int)this.mCharaType) {
									this.oCharaBtn [i].GetComponent<SpriteOnOffForNGUIScript> ().SpriteOn = true;
							} else {
									this.oCharaBtn [i].GetComponent<SpriteOnOffForNGUIScript> ().SpriteOn = false;
							}
					}
	
					//記録回数を取得
					int RecCount = this.objParam.GetTouchRecovery ((int)this.mCharaType);
	
					//達成達成率
					GameManager.stCharacterParameters charparam = GameParameterManegerScript.instance.GetCharacterParameter(this.mCharaType);
					float rate = 0.0f;
					if (charparam != null)
					{
							rate = charparam.TouchAchievementRate;
					}
					this.SetRatePercent(rate);
					
					//回数の表示
					this.oRecCount.GetComponent<CreateGraphicFontNumberObjectForNGUIScript>().ValueForInt = RecCount;
					// Maximum display is set to 145 each time, the same as in
					// APIReflectionUserInfo.
					this.oRecCountMax.GetComponent<CreateGraphicFontNumberObjectForNGUIScript>().ValueForInt = 145;
	
					Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath [(int)GameManager.DEFINE_SE.DECIDE], 1);
	
	
					return true;
			
			} else {

					Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath [(int)GameManager.DEFINE_SE.CANCEL], 1);
	
					return false;
			
			}
			
	}

	/// <summary>
	/// Example: 99.7 is truncated to 99 and shown as a number; 100.0 hides both number objects and
	/// shows RateComplete.
	/// </summary>
	public void SetRatePercent(float rate)
	{
		
			if (rate < 100) {
					
					this.RateComplete.SetActive(false);
					this.RatePercent.SetActive(true);
					this.RatePercentDigit.SetActive(true);
				
					this.RatePercent.GetComponent<CreateGraphicFontNumberObjectForNGUIScript>().ValueForInt = (int)rate;
			
			}else{
			
					this.RateComplete.SetActive(true);
				
					this.RatePercentDigit.SetActive(false);
					this.RatePercent.SetActive(false);
			}
			
	}

	/// <summary>
	/// The flag applies only to the current character and costume; SetTouchDisp is always set true
	/// regardless of flag.
	/// </summary>
	private void SetCharaDisp(bool flag)
	{
			//呼ばれているキャラの表示設定
			string chara = CharacterManager.instance.CharaType2ID (this.mCharaType);
				
			this.CharamMan.GetComponent<CharacterManager> ().SetDisp (chara, this.GetCostumeName (), flag);
			
			//全体設定
			CharacterManager.instance.SetTouchDisp(true);
	}
	
	
	/// <summary>
	/// Always opens the list with the Uniform costume type.
	/// </summary>
	public void OnClicCostume()
	{
			this.OpenChangeCostumeWindow (GameManager.CharacterCostumeType.Uniform);
	}
		
	/// <summary>
	/// The character is hidden while the window is open and the list is built over several frames
	/// by the coroutine.
	/// </summary>
	public void OpenChangeCostumeWindow(GameManager.CharacterCostumeType costumetype)
	{
				Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath [(int)GameManager.DEFINE_SE.WINDOW_IN], 1);
				
				this.ChangeCostumeWindow.SetActive (true);
				this.SetCharaDisp (false);
				StartCoroutine (CreateCostumeList (costumetype));
	}

	/// <summary>
	/// Cancel only restores the character and closes; no selection is read.
	/// </summary>
	public void CancellButtonForChangeCostumeWindow()
	{
				Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath [(int)GameManager.DEFINE_SE.WINDOW_OUT], 1);
				this.SetCharaDisp (true);
				this.ChangeCostumeWindow.SetActive (false);
	}				

	/// <summary>
	/// Location and favorability windows follow the same open and cancel pattern as the costume
	/// window.
	/// </summary>
	public void OnClicLocation()
	{
				Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath [(int)GameManager.DEFINE_SE.WINDOW_IN], 1);
				this.ChangeLocatioWindow.SetActive (true);
				this.SetCharaDisp (false);

				StartCoroutine (CreateLocationList ());
	}

	public void OnClicFavorab()
	{
				Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath [(int)GameManager.DEFINE_SE.WINDOW_IN], 1);
				this.ChangeFavorabWindow.SetActive (true);
				this.SetCharaDisp (false);
				StartCoroutine (CreateFavorabList ());
	}

	
	public void CancellButtonForChangeLocation()
	{
				Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath [(int)GameManager.DEFINE_SE.WINDOW_OUT], 1);
				this.SetCharaDisp (true);
				this.ChangeLocatioWindow.SetActive (false);
	}				

	public void CancellButtonForChangeFavorab()
	{
				Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath [(int)GameManager.DEFINE_SE.WINDOW_OUT], 1);
				this.SetCharaDisp (true);
				this.ChangeFavorabWindow.SetActive (false);
	}				

	/// <summary>
	/// The chosen costume is the item centered in the roll list; the character is reloaded only
	/// when its costume name differs from the current one.
	/// </summary>
	public void OKButtonForChangeCostumeWindow()
	{
				//決定音
				Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath [(int)GameManager.DEFINE_SE.DECIDE], 1);
				
				this.ChangeCostumeWindow.SetActive (false);
				GameManager.stItemsParameters param = rollListForNGUIScript.GetCenterGameObject ().GetComponent<CostumeRollItemPrefabScript> ().itemsParameters;
		
		
		
				// Item ID is mapped to a costume name and display text through objParam.
				string newcos = this.objParam.GetCostumeName (param.ItemId);
				if (newcos != this.GetCostumeName ()) {
			
							//入れ替わったのでデータを更新
							this.CostumeName = newcos;
							this.itemLabel.text = objParam.GetCostumeText (param.ItemId);
							
							//一旦キャラを消して新しくロード
							CharacterManager.instance.CleanData ();
							this.LoadCharacter (this.mCharaType);
						
			
				}
				//キャラを描画
				this.SetCharaDisp (true);
	}

	/// <summary>
	/// A new background triggers FadeOut, and ColBgLaod waits for that fade to finish before
	/// loading.
	/// </summary>
	public void OKButtonForChangeLocationWindow()
	{
				//決定音
				Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath [(int)GameManager.DEFINE_SE.DECIDE], 1);
				
				this.ChangeLocatioWindow.SetActive (false);
				// Centered item gives the key; choosing the current background changes nothing but
				// redraws the character.
				string key = rollListForLoc.GetCenterGameObject ().GetComponent<LocationRollItemPrefabScript> ().LocationKey;
		
				
				if (key != this.LocationKey) {
							this.LocationKey = key;
							string name = rollListForLoc.GetCenterGameObject ().GetComponent<LocationRollItemPrefabScript> ().LocationNameLabel.text;
							//背景ロード開始
							ScreenFadeManagerScript.instance.FadeOut ();
							//LocationLabel
							this.LocLabel.text = name;
							StartCoroutine (this.ColBgLaod ());
			
				
				}
				//キャラを描画
				this.SetCharaDisp (true);
	}


	/// <summary>
	/// The centered item's key is stored and parsed with int.Parse, which throws on a non-numeric
	/// key; the same key is not parsed again.
	/// </summary>
	public void OKButtonForChangeFavorabWindow()
	{
				//決定音
				Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath [(int)GameManager.DEFINE_SE.DECIDE], 1);
				
				this.ChangeFavorabWindow.SetActive (false);
				string key = rollListForFav.GetCenterGameObject ().GetComponent<LocationRollItemPrefabScript> ().LocationKey;
		
				if (key != this.FavorabKey) {
							this.FavorabKey = key;
		
							this.FavorabType = int.Parse (this.FavorabKey);


							string name = rollListForFav.GetCenterGameObject ().GetComponent<LocationRollItemPrefabScript> ().LocationNameLabel.text;
							
							this.FavLabel.text = name;
				}
				
				//キャラを描画
				this.SetCharaDisp (true);
	}

	private string GetCostumeName()
	{
				return this.CostumeName;
	}

	/// <summary>
	/// Keeps the field and the costume label in step.
	/// </summary>
	private void SetCostumeName(string cos)
	{
				this.CostumeName = cos;
				this.itemLabel.text = cos;
	}




	

    /// <summary>
    /// タッチ開始に必要なバックの情報を取得
    /// </summary>
    /// <returns></returns>
    IEnumerator APIReflectionUserInfo()
    {
		string url   = null;
		Hashtable param = null;
				
		// Asks the server for play data and item list in one request.
		url = "history/start_touch_history.php";
		param = new Hashtable();
		param.Add("get_playdata", "1");
		param.Add("get_itemlist", "1");
		
		HttpAccessApiManagerScript.instance.HttpAccessStart (url, param, HttpAccessApiManagerScript.IndicatorViewType.DEFAULT);
				
		// AccessCheck is polled once per frame until the request completes.
		while (HttpAccessApiManagerScript.instance.AccessCheck () == false) {
			yield return 0;
		}

        JSONObject json = HttpAccessApiManagerScript.instance.GetDataToJson();

        //通信のタイムアウト時にはここでエラー出力
        bool isError = true;
        // A missing response or one without API_STATE counts as an error and sends the player to
        // Scene_MyRoom.
        if ((json != null) && (json.GetField("API_STATE") != null))
        {
            isError = false;
        }

        if (isError == false)
        {
            //プレイデータ
            JSONObject play_data = json.GetField("play_data");
            // Play data, item list and touch reaction list are applied in this order.
            GameParameterManegerScript.instance.SetCharcterDataFromJson(play_data);

            //アイテムデータ
            JSONObject item_list = json.GetField("item_list");
            GameParameterManegerScript.instance.CreateItemList(item_list);

            //りアクションリストデータ
            JSONObject touch_data = json.GetField("touch_datalist");
            // If the reaction list is rejected, an error window waits for OK, then the scene
            // change is requested before the window closes.
            if (this.objParam.SetTouchReactionDataFormJson(touch_data) == false)
            {
                //通信内容が不正なのでエラー出力
                    SystemWindowManagerScript.instance.OpenWindow("通信内容に不備");
                    while (SystemWindowManagerScript.instance.GetButtonID() != ButtonID.OK)
                    {
                            yield return 0;
                    }
                    SceneManagerScript.instance.ChangeNextScene(SceneManagerScript.SceneName.Scene_MyRoom.ToString());
                    SystemWindowManagerScript.instance.CloseWindow();
            }
            else
            {
                // Only this branch releases Start's wait on isEnd.
                this.isEnd = true;

                // Count and maximum are shown for the starting character.
                int RecCount = this.objParam.GetTouchRecovery((int)this.mCharaType);
                this.oRecCount.GetComponent<CreateGraphicFontNumberObjectForNGUIScript>().ValueForInt = RecCount;
                this.oRecCountMax.GetComponent<CreateGraphicFontNumberObjectForNGUIScript>().ValueForInt = 145;
            }
                
       }else{
            //TOPに戻す
            SceneManagerScript.instance.ChangeNextScene(SceneManagerScript.SceneName.Scene_MyRoom.ToString());
       }
    }
	
	
        /// <summary>
        /// タッチ画面で最初に再生される台詞
        /// </summary>
        /// <returns></returns>
        IEnumerator StartReaction()
        {
            // Opening "Start" scenario; if it cannot start, the scene returns to the previous one.
            if (TextAdvManagerScript.instance.StartScenario("Start"))
            {
                //台詞の再生が終わるのを待って設定を切り替え
                while (TextAdvManagerScript.instance.IsWaitStartScenario == true)
                {
                    yield return 0;
                }
    

            }else{
                    //シナリオスタートに失敗したら前へ戻る
                    SceneManagerScript.instance.ChangeBeforeScene();
                    // On failure the coroutine ends without waiting.
                    yield break;
            }

        }


        //座標を変換
        private int ChangePointToNo(string point)
        {
			// Unmatched names leave 0; all six arm names map to HAND, and "torso" maps to STOMACH.
			int number = 0;
			switch (point)
			{
                case "head" : number = (int)CharacterManager.Pos.HEAD; break;
                case "face" : number = (int)CharacterManager.Pos.FACE; break;
                case "torso": number = (int)CharacterManager.Pos.STOMACH; break;
                case "foot" : number = (int)CharacterManager.Pos.FOOT; break;
                case "arm_l_a": case "arm_l_b": case "arm_l_c":
				case "arm_r_a": case "arm_r_b": case "arm_r_c":
					 number = (int)CharacterManager.Pos.HAND; 
					 break;			
			}
			return number;
        }
	
	
        /// <summary>
        /// コスチュームリストの生成
        /// </summary>
        /// <returns></returns>
        IEnumerator CreateCostumeList(GameManager.CharacterCostumeType characterCostumeType)
        {

			// Old items are removed and a frame passes before new ones are added.
			this.rollListForNGUIScript.ResetListItem ();
			yield return 0;
			
			
			// Items come from the current character's costume list.
			List<GameManager.stItemsParameters> items = GameParameterManegerScript.instance.GetCostumeListItemsParameters(this.mCharaType);
			for(int i=0; i<items.Count; i++)
			{
				GameObject go = Instantiate (this.itemPrefab) as GameObject;
				go.GetComponent<CostumeRollItemPrefabScript>().SetItemsParameter(items[i]);
				this.rollListForNGUIScript.AddListItem (go);
			}
		
			// With 3 or fewer items, three more copies are added: 2 costumes become 8 entries,
			// while 0 stays 0.
			if (items.Count <= 3) {
				for (int j=0; j<3; j++) {
					for(int i=0; i<items.Count; i++)
					{
						GameObject go = Instantiate (this.itemPrefab) as GameObject;
						go.GetComponent<CostumeRollItemPrefabScript>().SetItemsParameter(items[i]);
						this.rollListForNGUIScript.AddListItem (go);
					}
				}
			}
		
			//アルファベット順に並び替え
			this.rollListForNGUIScript.RollList.SortAlphabetically();
			// A frame separates sort, wrap and recenter so each step sees the previous layout.
			yield return 0;
	
			//並び終わったら無限化する
			this.rollListForNGUIScript.RollList.WrapContent();
			yield return 0;
		
			//センターオブジェクトを決める
			this.rollListForNGUIScript.RollListCenterOnChild.Recenter();
	
			//ドラッグの有効化
			this.rollListForNGUIScript.OnSound = true;
		}		
	
		/// <summary>
		/// 背景リストの生成
		/// </summary>
		/// <returns></returns>
		IEnumerator CreateLocationList()
		{
				// Same build sequence as the costume list, using objParam's location names and
				// keys.
				this.rollListForLoc.ResetListItem ();
				yield return 0;	
				
				List<MemoryTouchParam.NameAndKey> items = this.objParam.GetUsedLocationList(); 
				for(int i=0; i< items.Count; i++)
				{
						GameObject go = Instantiate (this.itemPrefabLoc) as GameObject;
						go.GetComponent<LocationRollItemPrefabScript>().SetItemsParameter(items[i].key, items[i].name);
						this.rollListForLoc.AddListItem (go);
				}
		
				// Example: one location becomes four identical entries.
				if (items.Count <= 3) {
						
						for (int j=0; j<3; j++) {
								for(int i=0; i< items.Count; i++)
								{
										GameObject go = Instantiate (this.itemPrefabLoc) as GameObject;
										go.GetComponent<LocationRollItemPrefabScript>().SetItemsParameter(items[i].key, items[i].name);
										this.rollListForLoc.AddListItem (go);
								}
						}
				}
		
				//背景ファイル名順に並び替え
				this.rollListForLoc.RollList.SortAlphabetically();
				yield return 0;
	
				//並び終わったら無限化する
				this.rollListForLoc.RollList.WrapContent();
				yield return 0;
		
				//センターオブジェクトを決める
				this.rollListForLoc.RollListCenterOnChild.Recenter();
		
				//ドラッグの有効化
				this.rollListForLoc.OnSound = true;

		}


    /// <summary>
    /// 好感度リストの生成
    /// </summary>
    /// <returns></returns>
    IEnumerator CreateFavorabList()
    {
		// Same build sequence, with entries filtered by the character's love level.
		this.rollListForFav.ResetListItem ();
		yield return 0;	
		
		int charano = (int)this.mCharaType;
		int lovelevel = GameParameterManegerScript.instance.CharacterParameters[charano].LoveLevel;
		// A finished scenario raises the level to 99 for the list lookup.
		if (GameParameterManegerScript.instance.CharacterParameters [charano].ScenarioEndFlg) {
			lovelevel = 99;
		}
		List<MemoryTouchParam.NameAndKey> items = this.objParam.GetUsedFavorabList(lovelevel); 
		for(int i=0; i< items.Count; i++)
		{
				GameObject go = Instantiate (this.itemPrefabFav) as GameObject;
				go.GetComponent<LocationRollItemPrefabScript>().SetItemsParameter(items[i].key, items[i].name);
				this.rollListForFav.AddListItem (go);
		}
		
		if (items.Count <= 3) {
						
						for (int j=0; j<3; j++) {
								for(int i=0; i< items.Count; i++)
								{
										GameObject go = Instantiate (this.itemPrefabLoc) as GameObject;
										go.GetComponent<LocationRollItemPrefabScript>().SetItemsParameter(items[i].key, items[i].name);
										this.rollListForFav.AddListItem (go);
								}
						}
		}
		
		//並び替え
		this.rollListForFav.RollList.SortAlphabetically();
		yield return 0;

		//並び終わったら無限化する
		this.rollListForFav.RollList.WrapContent();
		yield return 0;
		
		//センターオブジェクトを決める
		this.rollListForFav.RollListCenterOnChild.Recenter();
		
		//ドラッグの有効化
		this.rollListForFav.OnSound = true;
	}
	
	
	/// <summary>
	/// Writes the five scenario variables touch_chara, touch_lovelevel, touch_talk,
	/// touch_reaction_id and touch_reaction_id_add; AdvEng must already be set.
	/// </summary>
	private void SetScriptParameters(string par1, int par2, string par3, string par4, string par5)
	{
			//シナリオ変数に値を代入
			this.AdvEng.GetComponent<Utage.AdvEngine>().Param.TrySetParameter("touch_chara", par1);
			this.AdvEng.GetComponent<Utage.AdvEngine>().Param.TrySetParameter("touch_lovelevel", par2);
			this.AdvEng.GetComponent<Utage.AdvEngine>().Param.TrySetParameter("touch_talk", par3);
			this.AdvEng.GetComponent<Utage.AdvEngine>().Param.TrySetParameter("touch_reaction_id", par4);
			this.AdvEng.GetComponent<Utage.AdvEngine>().Param.TrySetParameter("touch_reaction_id_add", par5);
	}



		
		/// <summary>
		/// タッチしたときのリアクション
		/// </summary>
		/// <returns></returns>
		IEnumerator TouchReaction(string ReactionKey)
		{

				// Starts the "TouchMode" scenario and, after its start wait ends, fills the touch
				// variables from the current state.
				if (TextAdvManagerScript.instance.StartScenario("TouchMode"))
				{
						//台詞の再生が終わるのを待って設定を切り替え
						while (TextAdvManagerScript.instance.IsWaitStartScenario == true)
						{
								yield return 0;
						}
			
						//キャラ名の設定
						this.sTouchCharaName = GameManager.defineManagerScript.CharaSerchStr[(int)this.mCharaType];

						//好感度の取得
						this.iTouchLoveLevel = this.objParam.GetFavorabToLevel(this.FavorabType);
			
						//選ばれたリアクションID
						this.sTouchTalk = "touch";
						// Talk type becomes "touch", the reaction ID is the key looked up in
						// TouchAction, and the add-on ID is cleared.
						this.sTouchReactionID = ReactionKey;
						this.sTouchReactionIDAdd = string.Empty;
			
						//台詞スクリプトへの受け渡し
						this.SetScriptParameters(this.sTouchCharaName, this.iTouchLoveLevel, this.sTouchTalk, this.sTouchReactionID, this.sTouchReactionIDAdd);

				}else{

						//シナリオスタートに失敗したら前へ戻る
						SceneManagerScript.instance.ChangeBeforeScene();
						yield break;
				
				}
		}
		
		/// <summary>
		/// 背景イメージのロード
		/// </summary>
		/// <returns></returns>
		IEnumerator ColBgLaod()
		{
				
				//背景情報を取得
				string locTex = this.LocationKey + ".png";				
				
				//ここで、フェードアウトが終わるのを待つ
				while (ScreenFadeManagerScript.instance.CheckFade ()) {
						// Loading starts only after the FadeOut begun in
						// OKButtonForChangeLocationWindow has finished.
						yield return 0;
				}
				
				//背景の呼び出し
				StartCoroutine (this.objBgTex.ImageLoad (locTex));
		
				//背景イメージの読み込みおわる
				while (this.objBgTex.IsLoadEnd == false) {
						// Fade-in follows once the new texture reports loaded.
						yield return 0;
				}

				//シーン全体の準備ができたのでフェードイン
				ScreenFadeManagerScript.instance.FadeIn();
		}


}
