/*
 * Runs the touch-detail screen, which shows per-character touch counts by favorability level and a
 * recovery-rate view with collection lines, rewards and stamps. Start fetches sibling components
 * and starts a coroutine that requests touch status from the server. Once the parsed data is
 * ready, Update runs InitParameters and then InitUiSetting a single time and fades the screen in.
 * eMode, eSelectChara and iNowFavorable hold the current selection. The button handlers change
 * them through ExchangeChara and onClickFavorableChange, which push the matching data to the UI
 * manager, the parameter store and the character model script.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameManager;

public class Scene_TouchDetailScript : BaseClass.Scene_BaseScript<Scene_TouchDetailScript>
{
	// タッチデータ参照用
	private Scene_TouchDetaiManagerScript ObjMng;
	private Scene_TouchDetailCharaScript ObjChara;
	private Scene_TouchDetailParamScript ObjPara;

	public TouchTabSDChara	ObjSDChara;

	// 状態
	private bool charaDisp;

	// 変数
	public enum eTouchDetailMode
	{
		Load,
		Detail,
		RecoveryRate
	};
	/// <summary>
	/// Starts in Detail mode with no character selected, so the first ExchangeChara call from
	/// InitUiSetting is never treated as a repeat.
	/// </summary>
	private eTouchDetailMode eMode = eTouchDetailMode.Detail;
	private GameManager.CharacterType eSelectChara = GameManager.CharacterType.Other;
	private int iNowFavorable;

	// オブジェクト
	public GameObject oUI_HEAD;
	public GameObject oUI_FACE;
	public GameObject oUI_TORSO;
	public GameObject oUI_FOOT;
	public GameObject oUI_ARM;
	public GameObject oUI_TALK_01;
	public GameObject oUI_TALK_02;
	public GameObject oUI_TALK_03;
	public GameObject oUI_TALK_04;
	public GameObject oUI_TALK_05;
	public GameObject oUI_TALK_06;
	public GameObject oUI_TALK_07;
	public GameObject oUI_Comp;

	public GameObject[] oUI_CharaIcon;
	public GameObject[] oUI_FaveIcon;
	public GameObject[] oUI_FaveButton;

	/// <summary>
	/// Completion percentage per character, indexed by character value 0 to 4; filled by
	/// InitParameters and read by ExchangeChara.
	/// </summary>
	private RecoverRateDate[] RateDetaS;
	private struct RecoverRateDate{
		public float fRate;
	}

	// Use this for initialization
	void Start ()
	{
		ObjChara = gameObject.GetComponent<Scene_TouchDetailCharaScript> ();
		ObjMng = gameObject.GetComponent<Scene_TouchDetaiManagerScript>();
		ObjPara = gameObject.GetComponent<Scene_TouchDetailParamScript> ();
		ObjChara.Init ();
		APIReflectionUserInfo ();
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Setup waits for the server data; if the response had no API_STATE, SetUp is not called
		// and this block does not run.
		if (ObjPara.IsSetUp () == true) {
			if (EndSetup == false) {
				// InitParameters must come first because the ExchangeChara call in InitUiSetting
				// reads RateDetaS.
				InitParameters();
				InitUiSetting();
				EndSetup = true;
				SingletonMonoBehaviourScript<GameManager.ScreenFadeManagerScript>.instance.FadeIn();
			}
		}
	}

	/// <summary>
	/// Set once the one-time setup has run, so it is not repeated on later frames.
	/// </summary>
	private bool EndSetup;
	// API通信で情報を取得する
	private void APIReflectionUserInfo() {
		StartCoroutine(APIReflectionInfo());
	}

	private void InitUiSetting(){
		// An encountered heroine whose value is not 0 and is not one of the four listed types
		// falls back to Haruka with a sound; otherwise that heroine is selected silently.
		ObjMng.SetGetLinePos();

		// UIの初期化
		if ((int)SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.EncountHeroineType != 0
		    && SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.EncountHeroineType != GameManager.CharacterType.Hibiki
		    && SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.EncountHeroineType != GameManager.CharacterType.Kyouko
		    && SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.EncountHeroineType != GameManager.CharacterType.Sakumi
		    && SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.EncountHeroineType != GameManager.CharacterType.Miyu
		    ) {
			// 遭遇ヒロインがいないならはるかを表示
			ExchangeChara (GameManager.CharacterType.Haruka, true);
		} else {
			ExchangeChara (SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.EncountHeroineType, false);
		}

		// 好感度カットイン情報
		GameManager.stCharacterParameters parameter_work = SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.GetCharacterParameter (eSelectChara);
		// Opens on the character's favorability rank; when that rank is 0, the current value,
		// onClickFavorableChange returns at once and the level-0 data already drawn by
		// ExchangeChara stays.
		if (parameter_work != null) {
			onClickFavorableChange ((int)parameter_work.FavorabilityRatingRank, false);
		}
	} // InitUiSetting

	private void InitParameters(){
		// スキルパラメーターの初期化
		int cnt_ = 5;
		RateDetaS = new RecoverRateDate[cnt_];
		for(int ii=0; ii<cnt_; ii++){
			RateDetaS[ii].fRate = ObjPara.GetTouchPercent(ii);//全埋めのパーセンテージ
			// Passes each rate to the collection record on the matching detail button.
			ObjMng.SetCollectionRecord(ii, RateDetaS[ii].fRate);
		}
	} // InitParameters

	// ボタンを押した際のタスク
	public void onClickReturnButton(){
		// Deletes the loaded model before leaving; charaDisp gates both places in this script that
		// touch the model.
		if (charaDisp == true) {
			ObjChara.DeleteChara (eSelectChara);
		}
		Utage.SoundManager.GetInstance ().PlaySE (GameManager.defineManagerScript.SEResourcePath [0], 1);
		SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.SetTutorialFlg(GameManager.TutorialFlgType.Invitation);
		SingletonMonoBehaviourScript<GameManager.SceneManagerScript>.instance.ChangeBeforeScene();
	}

	public void onClickFavorable00(){
		onClickFavorableChange (0);
	}
	public void onClickFavorable01(){
		onClickFavorableChange (1);
	}
	public void onClickFavorable02(){
		onClickFavorableChange (2);
	}
	public void onClickFavorable03(){
		onClickFavorableChange (3);
	}
	public void onClickFavorable04(){
		onClickFavorableChange (4);
	}

	// SEのオンオフ付き
	private void onClickFavorableChange(int val, bool se_play=true){
		// Choosing the level already shown only plays sound index 1, when se_play is true, and
		// changes nothing else.
		if (val == iNowFavorable) {
			if (se_play == true)
				Utage.SoundManager.GetInstance ().PlaySE (GameManager.defineManagerScript.SEResourcePath [1], 1);
			return;
		}
		for (int ii = 0; ii < oUI_FaveButton.Length; ii++) {
			// Every button is reset to depth 4 and the chosen one is raised to 6 so that it draws
			// above the rest.
			oUI_FaveButton [ii].GetComponent<UISprite>().depth = 4;
			oUI_FaveButton [ii].SetActive (true);
		}
		iNowFavorable = val;
		oUI_FaveButton [iNowFavorable].GetComponent<UISprite>().depth = 6;
		oUI_FaveButton [iNowFavorable].SetActive (true);

		SetUIDisp ();
		if (se_play == true)
			Utage.SoundManager.GetInstance ().PlaySE (GameManager.defineManagerScript.SEResourcePath [0], 1);
	} // onClickFavorableChange

	private void SetUIDisp(){
		// Favoriteアイコンの設定
		for(int ii=0;ii<oUI_FaveIcon.Length ; ii++){
			if(iNowFavorable == ii){
				oUI_FaveIcon[ii].SetActive(true);
			}else{
				oUI_FaveIcon[ii].SetActive(false);
			}
		}	

		// 部位ボタンデータの設定
		oUI_HEAD.GetComponent<TouchDetailIcon>().Disp(0,ObjPara.GetCountTouch (eSelectChara,iNowFavorable,0));	//頭
		// The third argument is a position in the stored counts: 0 to 4 are body parts shown with
		// type 0, and 5 to 11 are talk actions shown with type 1.
		oUI_FACE.GetComponent<TouchDetailIcon>().Disp(0,ObjPara.GetCountTouch (eSelectChara,iNowFavorable,1));	//顔
		oUI_TORSO.GetComponent<TouchDetailIcon>().Disp(0,ObjPara.GetCountTouch (eSelectChara,iNowFavorable,2));	//体幹・おへそ
		oUI_FOOT.GetComponent<TouchDetailIcon>().Disp(0,ObjPara.GetCountTouch (eSelectChara,iNowFavorable,3));	//脚
		oUI_ARM.GetComponent<TouchDetailIcon>().Disp(0,ObjPara.GetCountTouch (eSelectChara,iNowFavorable,4));	//腕

		oUI_TALK_01.GetComponent<TouchDetailIcon>().Disp(1,ObjPara.GetCountTouch (eSelectChara,iNowFavorable,5));	//見つめる
		oUI_TALK_02.GetComponent<TouchDetailIcon>().Disp(1,ObjPara.GetCountTouch (eSelectChara,iNowFavorable,6));	//お願い
		oUI_TALK_03.GetComponent<TouchDetailIcon>().Disp(1,ObjPara.GetCountTouch (eSelectChara,iNowFavorable,7));	//喜ぶ
		oUI_TALK_04.GetComponent<TouchDetailIcon>().Disp(1,ObjPara.GetCountTouch (eSelectChara,iNowFavorable,8));	//照れる
		oUI_TALK_05.GetComponent<TouchDetailIcon>().Disp(1,ObjPara.GetCountTouch (eSelectChara,iNowFavorable,9));	//甘える
		oUI_TALK_06.GetComponent<TouchDetailIcon>().Disp(1,ObjPara.GetCountTouch (eSelectChara,iNowFavorable,10));	//つつく
		oUI_TALK_07.GetComponent<TouchDetailIcon>().Disp(1,ObjPara.GetCountTouch (eSelectChara,iNowFavorable,11));	//感謝

		ObjSDChara.SetData ((int)eSelectChara);


		// スキル体験情報を表示する処理
		float ftouchComp = ObjPara.GetTouchComp (eSelectChara, iNowFavorable);
		// The complete marker appears once GetTouchComp reaches 1, which needs a touch total of at
		// least 29 for this level.
		if (ftouchComp >= 1.0f) {
			oUI_Comp.SetActive (true);
		} else {
			oUI_Comp.SetActive (false);
		}
	} // SetUIDisp

	public void onClickChangeMode()
	{
		GameManager.CharacterType chara = eSelectChara;
		switch(eMode){
		case eTouchDetailMode.Load:
			break;
		case eTouchDetailMode.Detail:
			eMode = eTouchDetailMode.RecoveryRate;
			// Clearing the selection before ExchangeChara(chara) stops its same-character check
			// from returning early, so the new mode's widgets are refilled for the same character.
			eSelectChara = GameManager.CharacterType.Other;
			ExchangeChara(chara,true);
			ObjMng.SetDispMain(eTouchDetailMode.RecoveryRate);
			ObjMng.SetCharaButton(eTouchDetailMode.RecoveryRate, eSelectChara); 
			Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0],1);
			break;
		case eTouchDetailMode.RecoveryRate:
			eMode = eTouchDetailMode.Detail;
			int fav = iNowFavorable;
			eSelectChara = GameManager.CharacterType.Other;
			ExchangeChara(chara,true);
			// Setting -1 likewise forces onClickFavorableChange to redraw the previous level
			// instead of returning early as a repeat.
			iNowFavorable = -1;
			onClickFavorableChange(fav,true);
			// By this point ExchangeChara has set eSelectChara back to chara, so the button for
			// that character is lit.
			ObjMng.SetCharaButton(eTouchDetailMode.Detail, eSelectChara); 
			ObjMng.SetDispMain(eTouchDetailMode.Detail);
			Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0],1);
			break;
		}
	}

	private void ExchangeChara(GameManager.CharacterType type,bool se_off=true){
		bool turn = false;
		// Reselecting the current character plays sound index 1 when se_off is true and changes
		// nothing else.
		if (type == eSelectChara) {
			if(se_off==true)
				Utage.SoundManager.GetInstance().PlaySE (GameManager.defineManagerScript.SEResourcePath [1], 1);
			return;
		}
		switch(eMode){
		case eTouchDetailMode.Detail:
			// Set before SetUIDisp, which reads eSelectChara for its lookups.
			eSelectChara = type;
			turn = true;
			SetUIDisp();
			ObjMng.SetCharaButton(eTouchDetailMode.Detail, type);
			ObjMng.SetRatePercent(RateDetaS[(int)type].fRate);
			for(int ii=0;ii<oUI_CharaIcon.Length;ii++){
				if(ii == (int)type){
					oUI_CharaIcon[ii].SetActive(true);
				}else{
					oUI_CharaIcon[ii].SetActive(false);
				}
			}
			break;
		case eTouchDetailMode.RecoveryRate:
			turn = true;
			ObjMng.SetRewards(type);
			ObjMng.SetCharaButton(eTouchDetailMode.RecoveryRate, type);
			ObjMng.SetGetLine(RateDetaS[(int)type].fRate);
			ObjMng.SetRatePercent(RateDetaS[(int)type].fRate);
			// The stamp shows only for a rate of 100 or more, the same threshold at which the
			// percentage is replaced by the complete marker.
			ObjMng.SetRatePercent(type,(RateDetaS[(int)type].fRate >= 100.0f)?true:false);
			// The character model is loaded, shown and positioned only while charaDisp is true.
			if (charaDisp) {
				ObjChara.LoadChara(type);
				ObjChara.DispChara(type);
				ObjChara.SetPostion(type);
			}
			// In this mode the selection is stored after the updates, which take the type
			// directly.
			eSelectChara = type;
			break;
		}
		// Both mode branches set turn, so sound index 0 plays on a real change when se_off is
		// true; in Load mode nothing changes and no sound plays.
		if (turn == true) {
			if(se_off==true)
				Utage.SoundManager.GetInstance ().PlaySE (GameManager.defineManagerScript.SEResourcePath [0], 1);
		}
	} // ExchangeChara

	public void onClickExchangeChara_1Hal(){
		ExchangeChara (GameManager.CharacterType.Haruka,true);
	}
	public void onClickExchangeChara_2Miy(){
		ExchangeChara (GameManager.CharacterType.Miyu,true);
	}
	public void onClickExchangeChara_3Sak(){
		ExchangeChara (GameManager.CharacterType.Sakumi,true);
	}
	public void onClickExchangeChara_4Hib(){
		ExchangeChara (GameManager.CharacterType.Hibiki,true);
	}
	public void onClickExchangeChara_5Kyo(){
		ExchangeChara (GameManager.CharacterType.Kyouko,true);
	}

	/// <summary>
	/// スキル体験情報情報取得APIを叩く
	/// 遷移時にスキル体験状況の情報を読み込むため、いらないと思うが消すと他のところにも影響がでるため読み込みを行っておく。
	/// </summary>
	private IEnumerator APIReflectionInfo()
	{
		string url = null;
		System.Collections.Hashtable param = null;
		
		////////////////////////////////////////////////////////
		// 
		//opotionにget_playdataを一緒に送ると
		// リクエスト元画面にとって必要なゲームデータの同期を行うことができます
		//
		///////////////////////////////////////////////////////
		
		//通信
		url = "adv/start_touchstatus.php";
		param = new System.Collections.Hashtable ();
		param.Add ("get_playdata", "1");
		
		
		//ローディング表示ON
		SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance
			.HttpAccessStart (url, param, GameManager.HttpAccessApiManagerScript.IndicatorViewType.DEFAULT);
		
		//この場合、APISが帰ってくるまで待つ
		while (SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.AccessCheck () == false) {
			// Polls once per frame until the request reports that it has finished.
			yield return 0;
		}
		
		
		JSONObject json = SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.GetDataToJson ();
		
		// The response counts as valid only if it was parsed and has an API_STATE field; the
		// field's value is not checked.
		bool isError = true;
		
		if (json != null) {			
			if (json.GetField ("API_STATE") != null) {
				isError = false;
			}
		}
		
		
		if (isError == false) {
			JSONObject alllist = json.GetField ("touchstatus_list");
			// SetUp marks the parameter store as ready, which lets Update run the one-time setup.
			ObjPara.SetUp (alllist);
			JSONObject play_data = json.GetField ("play_data");
			//プレイデータを更新
			SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.SetCharcterDataFromJson (play_data);
			
			yield return 0;
		}
		yield return 0;
	}//APIReflectionInfo

}
