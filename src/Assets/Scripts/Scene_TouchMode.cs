/*
 * Runs the campaign character-touch scene as a mode machine kept in eProgreMode. Start downloads
 * the TouchMode scenario data, finds the scenario engine and runs APIReflectionUserInfo, which
 * asks the server for player, item, slot and affection data and then enters either the intro talk
 * or touch mode. Each Update advances the current mode, while public handlers and coroutines
 * request new modes through ChangeProgreMode, which accepts a target only from listed predecessor
 * modes and otherwise ignores it. Touches and talks spend stamina, pick a reaction key for the
 * scenario engine and start a reaction. The affection points reported by the helper component are
 * then animated, and filling the gauge runs the level-up sequence before the farewell talk and the
 * end API.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TouchParam;

using Utage;

/// <summary>
/// タッチモード
/// </summary>
public class Event_TouchMode : BaseClass.Scene_BaseScript<Event_TouchMode>
{
	/// <summary>
	/// 進行フラグ管理
	/// </summary>
	private enum MODE_TYPE
	{
		/// <summary>
		/// Modes change only through ChangeProgreMode, except in EndWait, which writes Non straight
		/// into eProgreMode. A target that is not allowed from the current mode is dropped, so
		/// callers cannot assume the change took effect.
		/// </summary>
		Wait = 0,			// 待機
		IntroJudgment,	// 導入処理判定
		IntroReaction,	// 導入処理
		TouchMode,		// タッチ画面
		TouchReaction,	// タッチ時の反応
		ScriptSetUp,		// シナリオ準備
		ItemsUsed,		// アイテム使用
		TalkReaction,	// 会話反応
		TalkReactionWait,	// 会話反応
		CosplayReaction,	// コスプレ反応
		FarewellReaction,	// 親愛度離脱
		FarewellReactionWait,	// 親愛度離脱
		FavorabilityRatingUp,		// 親愛度ランク上昇
		FavorabilityMAX,	// 親愛度最大
		InterruptWait,	// 中断API待ち
		InterruptEndWait,
		SystemWindow,
		Reward,
		RewardWait,
		ReStart,
		ReStartWait,
		/// <summary>
		/// End waits for the touch-end helper API and then starts the end API; EndWait leaves the
		/// scene once that API has finished.
		/// </summary>
		End,	// 離脱待機
		EndWait,
		DropEffect,		// 隠し要素表示前エフェクト
		Non,		// なし
	}

	/// <summary>
	/// Destination chosen before an interrupt API call, held in eGoShop and read by the
	/// InterruptWait mode once the call finishes; GO_RELOAD stays in the scene and only refreshes
	/// stamina.
	/// </summary>
	private enum NEXT_MODE
	{
		GO_SHOP ,
		GO_ITEM ,
		GO_DETAIL ,
		GO_RELOAD ,
	}

	/// <summary>
	/// キャラ
	/// </summary>	
	private enum CharaID
	{
		/// <summary>
		/// StartReaction turns the numeric character type 0 to 4 into these names in this order.
		/// The result becomes the touch_chara scenario parameter and the prefix of the achievement
		/// key.
		/// </summary>
		hal = 0,
		miy,
		sak,
		hib,
		kyo,
	}

	/// <summary>
	/// タッチ部位
	/// </summary>
	public enum TOUCH_POINT_ID
	{
		HEAD = 0,
		FACE,
		TORSO,
		FOOT,
		ARM,
		NON,
	}

	/// <summary>
	/// Set by SetupTouchModeWindow; until it is found, Update runs none of the mode logic.
	/// </summary>
	private GameObject AdvEng;
	/// <summary>
	/// Scene object found in Start; its CharacterManager component loads, shows and positions the
	/// character model.
	/// </summary>
	private GameObject CharamMan;
	/// <summary>
	/// Mode that was requested while a resume restart was pending; ReStartWait applies it once the
	/// interrupt API finishes.
	/// </summary>
	private MODE_TYPE tReStartMode = MODE_TYPE.Non;
	/// <summary>
	/// Set when the app resumes outside touch mode and the ending modes. The next ChangeProgreMode
	/// call then diverts into ReStart.
	/// </summary>
	private bool mReStartFlag = false;
	
	/// <summary>
	/// 消費スタミナ
	/// </summary>
	[SerializeField]
	private int iConsumptionStamina = 1;

	/// <summary>
	/// Cap on the campaign level computed from the total affection points, and on PreLevel during
	/// the level-up sequence.
	/// </summary>
	int CAMPAGIN_LEVEL_MAX = 99;
	/// <summary>
	/// Levels up to this value also announce an unlocked campaign scenario in the level-up window.
	/// </summary>
	int CAMPAGIN_SSCENARIO_MAX = 10;

	/// <summary>
	/// Item key whose image is loaded after the main API. It is replaced by campaign_item_key from
	/// the server when the response has that field.
	/// </summary>
	string cp_item_key = "itm_a100";

	/// <summary>
	/// Frame counter for the delayed modes. With WaitCountMax 2, the test WaitCount &gt;
	/// WaitCountMax passes on the third Update, so TalkReactionWait, FarewellReactionWait and End
	/// each wait three frames.
	/// </summary>
	private int WaitCount = 0;
	private const int WaitCountMax = 2;


	/// <summary>
	/// 進行監理モード
	/// </summary>
	private MODE_TYPE eProgreMode = MODE_TYPE.Non;
	/// <summary>
	/// Queued target for the ScriptSetUp mode; Update applies it once and clears it back to Non.
	/// </summary>
	private MODE_TYPE tProgreModeNext = MODE_TYPE.Non;
	/// <summary>
	/// ライフUI
	/// </summary>
	[SerializeField]
	private GameObject ObjUiTimer;

	/// <summary>
	/// スタートキャラID
	/// </summary>
	[SerializeField]
	private GameManager.CharacterType tTouchCharaID;
	

	/// <summary>
	/// Affection data of the touched character, read from the shared CharacterParameters entry
	/// after the API response is written there. The gauge animations write CpPoint and CpPointTotal
	/// on it.
	/// </summary>
	private GameManager.stCharacterParameters HeroinePar;
	/// <summary>
	/// Helper component on the same object that holds the touch API state: reaction keys, earned
	/// points, interrupt and end calls, and collection counts.
	/// </summary>
	private TouchParam.Event_TouchParam APIPara;

	/// <summary>
	/// キャラ名
	/// </summary>
	[SerializeField]
	private string sTouchCharaName = "hal";
	/// <summary>
	/// 親愛度LV
	/// </summary>
	[SerializeField]
	private int iTouchLoveLevel = 1;
	[SerializeField]
	private float[] fTouchEndProbability ;

	/// <summary>
	/// メインUI
	/// </summary>
	[SerializeField]
	private GameObject ObjUiMain;
	/// <summary>
	/// スタミナ最大値Obj
	/// </summary>
	[SerializeField]
	private GameObject ObjLifePointMax;
	/// <summary>
	/// スタミナ現在値
	/// </summary>
	[SerializeField]
	private GameObject ObjLifePoit;
	[SerializeField]
	private GameObject ObjLoveLevel;
	[SerializeField]
	private GameObject ObjLovePoint;
	[SerializeField]
	private GameObject ObjLoveNext;
	[SerializeField]
	private GameObject ObjLoveTotal;
	[SerializeField]
	private GameObject ObjLoveTotalLand;

	/// <summary>
	/// メニューボタン
	/// </summary>
	[SerializeField]
	private GameObject TalkButton;
	[SerializeField]
	private GameObject ItemButton;
	[SerializeField]
	private GameObject MoveButton;
	[SerializeField]
	private GameObject CollectionButton;

	[SerializeField]
	private GameObject ObjUiTouchable;
	[SerializeField]
	private GameObject ObjScaleScroll;
	[SerializeField]
	private GameObject ObjScalePlus;
	[SerializeField]
	private GameObject ObjScaleMinus;
	[SerializeField]
	private GameObject[] oTouchButton;

	/// <summary>
	/// タッチエフェクト
	/// </summary>
	[SerializeField]
	private GameObject Effect01;
	[SerializeField]
	private GameObject Effect02;
	[SerializeField]
	private GameObject Effect03;

	/// <summary>
	/// Set by SetIoBlock together with the blocking overlay; while true, TouchAction ignores input.
	/// </summary>
	private bool bTouchIoBlock = false;
	[SerializeField]
	private GameObject oTouchBlock;

	[SerializeField]
	private Camera touchEffectTargetCamera;
	[SerializeField]
	private GameObject touchEffecttTargetPanel;

	/// <summary>
	/// スタミナ演出
	/// </summary>
	private bool StaminEffectFlag = false;
	/// <summary>
	/// Stamina snapshot used by the consumption effect: StaminaEnd is the value after spending, and
	/// NowFrame counts the effect's frames.
	/// </summary>
	private int StaminaMax;
	private int StaminaNow;
	private int StaminaEnd;
	private int NowFrame;

	[SerializeField]
	private GameObject BackTex;

	/// <summary>
	/// 会話シナリオ
	/// </summary>
	[SerializeField]
	private string sTouchTalk = "start";
	/// <summary>
	/// リアクションシナリオ
	/// </summary>
	[SerializeField]
	private string sTouchReactionID = "t01_0002";
	/// <summary>
	/// リアクションシナリオ追加
	/// </summary>
	[SerializeField]
	private string sTouchReactionIDAdd = "t06_0002";

	/// <summary>
	/// 親愛度最大
	/// </summary>
	private int LovePointMax = 100;
	/// <summary>
	/// Max stamina captured before a level-up; -1 means it has not been captured yet.
	/// ColLovePointMax compares it with NextLifePoint to decide whether to show the max-stamina
	/// window and whether to run another pass.
	/// </summary>
	private int iPreLifeMaxPoint = -1;
	private int PreLifeMaxPoint{ get { return iPreLifeMaxPoint; } set{iPreLifeMaxPoint = value;} }
	private int iNextLifePoint = -1;
	private int NextLifePoint{ get { return iNextLifePoint; } set{iNextLifePoint = value;} }
	/// <summary>
	/// Campaign level before the current level-up. ColLovePointMax raises it one step per pass
	/// until it reaches HeroinePar.CpLevel.
	/// </summary>
	private int iPreLevel = -1;
	private int iCountLevelUpEffect = 0;
	private int CountLevelUpEffect{ get { return iCountLevelUpEffect; } set{iCountLevelUpEffect = value;} }
	private int PreLevel{ get { return iPreLevel; } set{iPreLevel = value;} }

	/// <summary>
	/// Components fetched from this object in Start; they are null until Start has run.
	/// </summary>
	private Scene_TouchScreenManager TouchScrMan;
	private Scene_TouchEffect EffectMan;
	private Scene_LocationWindowItem windowItem_Manager;
	/// <summary>
	/// BGM asset loaded by LoadBGM and played by PlayCharacterBGM or WaitPlayCharacterBGM.
	/// </summary>
	private Utage.AssetFile assetFile;
	private TouchInput cTouchInput;

	/// <summary>
	/// 親愛度演出
	/// </summary>
	private bool PointUpEffectFlag = false;
	/// <summary>
	/// LoveEffectFlag is true while the level-up sequence runs and blocks input. bLoveLevelUP marks
	/// that the current gain fills the gauge, which stops TalkEndNext from returning to touch mode.
	/// </summary>
	private bool LoveEffectFlag = false;
	private int LovePointNow;
	private int LovePointEnd;
	private int LoveNowFrame;
	private int LoveNowAdd;
	private int LoveTotalAdd;
	private bool bLoveLevelUP = false;
	/// <summary>
	/// False while ColPointUpSync is counting, and callers poll it until the count finishes. It
	/// starts true so that a wait before any count does not block.
	/// </summary>
	private bool bEndPointUpSync = true;

	/// <summary>
	/// プレゼントキー
	/// </summary>
	private int iPresentsKey;

	/// <summary>
	/// False while APIReflectionItemInfo runs; GetEndAPIRestartTouch reports it to callers.
	/// </summary>
	public bool bItemAPI;

	/// <summary>
	/// キャラ移動量
	/// </summary>
	private float MoveAdd;
	/// <summary>
	/// MoveAdd is the vertical offset of the character from vCharaBasePos. Each move button step
	/// adds or subtracts MoveOff, and the sum is held between -MoveMin and MoveMax.
	/// </summary>
	private float MoveOff = 0.5f;
	private float MoveMax = 4f;
	private float MoveMin = 1f;

	/// <summary>
	/// タッチ入力タイプ
	/// </summary>
	private int touch_type = -1;

	/// <summary>
	/// Checked together with a full gauge in UpdateLovePintProduction; while false, the level-up
	/// sequence may start there.
	/// </summary>
	bool LovePointMaxStart = false;

	/// <summary>
	/// Overlay that GrayDownMenuButton activates during the first-location-move tutorial state.
	/// </summary>
	[SerializeField]
	GameObject objTouchBlock;
	/// <summary>
	/// 移動ボタン
	/// </summary>
	[SerializeField]
	GameObject objButtonMove;

	/// <summary>
	/// タッチ回復率
	/// </summary>
	[SerializeField]
	GameObject objButtonTouchRecoveryRate;

	/// <summary>
	/// プレゼントアイコン
	/// </summary>
	[SerializeField]
	GameObject objButtonPresentIcon;

	/// <summary>
	/// メイン画面メニューの使用不可状態表示
	/// </summary>
	void GrayDownMenuButton ()
	{
		// Turns on the blocking overlay first, then tints the move button, its child icon, the
		// present icon and the recovery-rate button gray.
		objTouchBlock.SetActive (true);

		objButtonMove.transform.GetChild (0).GetComponent<UISprite> ().color = Color.gray;
		objButtonMove.transform.GetChild (0).GetChild (0).GetComponent<UISprite> ().color = Color.gray;
		objButtonPresentIcon.GetComponent<UISprite> ().color = Color.gray;
		objButtonTouchRecoveryRate.GetComponent<UISprite> ().color = Color.gray;


	}

	/// <summary>
	/// APIからメイン情報取得
	/// </summary>
	/// <returns></returns>
	IEnumerator APIReflectionUserInfo ()
	{
		// Cleared first, so Start keeps waiting until this coroutine reaches its last line, after
		// the mode has been chosen.
		this.bMainApiEndFlag = false;

		//初回チュートリアル開始前チェック
		if (SingletonMonoBehaviourScript<TutorialWindowManagerScript>.instance.OpenWindowFirstForTutorial (GameManager.TutorialFlgType.tut_009)) {
			// The tutorial window opened for tut_009 must close before the start request is sent.
			while (SingletonMonoBehaviourScript<TutorialWindowManagerScript>.instance.isOpend) {
				yield return 0;
			}
		}



		// The flags ask the server to return player status, the item list and player data along
		// with the campaign touch start.
		System.Collections.Hashtable param = null;
		param = new System.Collections.Hashtable ();
		string cp_key = SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.CommonCampaignParameters.CampaignKey;
		param.Add ("campaign_key", cp_key);
		param.Add ("get_playerstatus", "1");
		param.Add ("get_itemlist", "1");
		param.Add ("get_player", "1");


		bool newFlag = false;
		// Coming from a location move or the init scene counts as a new session, and any other
		// previous scene counts as a resume. A new session sends new_flag 0 and resets the local
		// touch count that SetReactionKey uses to index reactions.
		if (SingletonMonoBehaviourScript<GameManager.SceneManagerScript>.instance.BeforeScene == GameManager.SceneManagerScript.SceneName.Scene_LocationMove.ToString() ||
            SingletonMonoBehaviourScript<GameManager.SceneManagerScript>.instance.BeforeScene == GameManager.SceneManagerScript.SceneName.Scene_EventLocMove.ToString() ||
			SingletonMonoBehaviourScript<GameManager.SceneManagerScript>.instance.BeforeScene == GameManager.SceneManagerScript.SceneName.Scene_Init.ToString()) {
			newFlag = true;
		} else {
			newFlag = false;
		}

		//新規リスタートチェック
		// 新規 = 0  reatart = 1
		if (newFlag) {
			param.Add ("new_flag", "0");
			SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.TouchCount = 0;
		} else {
			param.Add ("new_flag", "1");
		}

		// The character key is sent only when the selection is not no_body; the character actually
		// used is read back from the response below through APIPara.
		if (SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.SelectEncountLateCharacterKey != "no_body") {
			param.Add ("character_key", SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.SelectEncountLateCharacterKey);
		}

		// A negative location ID is clamped to 0 so it can index LocationKey.
		int locNo = (int)SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.LocationID;
		if (locNo < 0) {
			locNo = 0;
		}
		string lockey = GameManager.defineManagerScript.LocationKey [locNo]; //field
		param.Add ("place_key", lockey);

		// The local start time is stored on the helper before the request goes out.
		APIPara.SetStartTime (System.DateTime.Now);
		SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.HttpAccessStart (GameManager.HTTPAccessType.StartCampaignTouch, param, GameManager.HttpAccessApiManagerScript.IndicatorViewType.DEFAULT);
		// AccessCheck is polled once per frame, and the response is read only after it reports
		// completion.
		while (!SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.AccessCheck()) {
			yield return 0;
		}


		JSONObject json = SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.GetDataToJson ();
		// A response counts as a success only when it parses and carries an API_STATE field;
		// otherwise the scene switches back to the event location move.
		bool isError = true;
		if (json != null && json.GetField ("API_STATE") != null) {
			isError = false;
		}
		if (!isError) {

			APIPara.SetServerTime (json.GetField ("now_date"));

			// A present_item_flag of 0 disables item use on the touch screen manager; any other
			// value enables it.
			int present_item_flag = (int)json.GetField ("present_item_flag").n;
			TouchScrMan.UseItemFlag = true;
			if (present_item_flag == 0) {
				TouchScrMan.UseItemFlag = false;
			}


			// The player status block sets stamina and its max from string fields, and next_uptime
			// seeds the stamina recovery timer bound to ObjUiTimer.
			JSONObject jsonPlayerStatus = json.GetField ("playerstatus_data");
			SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.SetPlayerDataFromJson (jsonPlayerStatus);
			SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.ActionPoint = int.Parse (jsonPlayerStatus.GetField ("hp").str);
			SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.ActionPointMax = int.Parse (jsonPlayerStatus.GetField ("max_hp").str);
			int RecoveryTime = (int)jsonPlayerStatus.GetField ("next_uptime").n;
			SingletonMonoBehaviourScript<GameManager.RecoveryTimerManager>.instance.SetObject (ObjUiTimer);
			SingletonMonoBehaviourScript<GameManager.RecoveryTimerManager>.instance.SetTimer (RecoveryTime);

			// 選択したキャラ
			APIPara.SetUp (json);
			APIPara.SetTouchCount (SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.TouchCount);
			// キャンペーンのスロット: タッチごとのアイテムはサーバーが決める。空のスロットから回す
			SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.CreateSlotParametersList (json.GetField ("slot_list"));
			// The view gets an empty list here; TouchAction later passes it one entry of the
			// shared slot list per touch.
			this.GetComponent<TouchCampaignSlotViewScript> ().SetSlotParametersList (new List<GameManager.stSlotParameters> ());
			tTouchCharaID = APIPara.GetCharacter ();
			// BGM loading starts as soon as the character is known, ahead of the intro that plays
			// it.
			StartCoroutine (LoadBGM (tTouchCharaID));

			int charano = (int)tTouchCharaID;
			//
			JSONObject item_list = json.GetField ("item_list");
			SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.CreateItemList (item_list);

			SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.EncountHeroineType = tTouchCharaID;

			//再開時はキャラデータを作成
			if (!newFlag) {
				//キャラデータを作成
                string charatype = SingletonMonoBehaviourScript<CharacterManager>.instance.CharaType2ID (tTouchCharaID);
				// On resume the character model is loaded in uniform here, and it is shown further
				// down once the mode is chosen.
				CharamMan.GetComponent<CharacterManager> ().Load_Chara (charatype, "制服");
			}

			// The level is the total points divided by the per-level maximum, capped at
			// CAMPAGIN_LEVEL_MAX. With a total of 250 and impression_max 100 the level is 2, and a
			// total of 0 leaves level 0.
			long pointtotal = long.Parse(json.GetField("c_impression_total").str);
			int pointmax =  (int)json.GetField("impression_max").n;
			//レベルからゲージ値を計算して表示する
			//レベル１ゲージ値０
			int cp_level = 0;
			if (pointtotal > 0) {
				cp_level = (int)(pointtotal / pointmax);	
				if (cp_level >= CAMPAGIN_LEVEL_MAX) {
					cp_level = CAMPAGIN_LEVEL_MAX;
				}
			}

			// The shared entry is written first, so HeroinePar, read afterwards, carries the new
			// level, points, total and gauge maximum.
			SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.CharacterParameters [charano].CpLevel = cp_level;
			SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.CharacterParameters [charano].CpPoint = (int)json.GetField ("c_impression").n;
			SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.CharacterParameters [charano].CpPointTotal = pointtotal;
			SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.CharacterParameters [charano].LovePointMax = pointmax;

			HeroinePar = SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.CharacterParameters [charano];


			iTouchLoveLevel = SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.CharacterParameters [charano].LoveLevel;
			// Max stamina is captured as the baseline for a later level-up comparison.
			PreLifeMaxPoint = SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.ActionPointMax;

			// SetParam fills the stamina and affection number widgets from the values just stored.
			SetParam ();

			if (json.HasField ("campaign_item_key")) {
				cp_item_key = json.GetField ("campaign_item_key").str;
			} else {
				cp_item_key = "itm_a100";
			}

			// Reaction counts from the response decide which collection buttons are switched, and
			// the tutorial state may gray out the menu.
			CollectionUISet (json.GetField ("reaction_count_detail"));
			SetTutorialProgressState (json);

		} else {
			SingletonMonoBehaviourScript<GameManager.SceneManagerScript>.instance.ChangeNextScene (GameManager.SceneManagerScript.SceneName.Scene_EventLocMove.ToString ());
		}


		// A new session enters IntroJudgment, which Update turns into the intro talk. A resume
		// shows the character at center in uniform, records its base scale for pinch zoom, enables
		// the UI, and goes straight to touch mode with auto rotation.
		if( newFlag ) {
			ChangeProgreMode (MODE_TYPE.IntroJudgment);
		} else  {
			//キャラ表示
			if( CharamMan != null) {
				string charatype = SingletonMonoBehaviourScript<CharacterManager>.instance.CharaType2ID (tTouchCharaID);
                CharamMan.GetComponent<CharacterManager>().SetDisp(charatype, "制服", true);
				CharamMan.GetComponent<CharacterManager> ().SetPosition_L2D (charatype, "制服", "中央", string.Empty, string.Empty);
                oCharaLive2d = CharamMan.GetComponent<CharacterManager>().GetCharaObject(charatype, "制服");

				windowItem_Manager.SetStaminaButton (true);

				SetButtonsActive (true);
				SetUiMode (true);
				fCharaBaseScale = oCharaLive2d.GetComponent<LAppModelProxy>().GetScale();
			}

			SingletonMonoBehaviourScript<GameManager.ScreenManagerScript>.instance.Orientation = ScreenOrientation.AutoRotation;
			ChangeProgreMode (MODE_TYPE.TouchMode);
		}

		// Set last, after the mode change, so Start goes on to load the campaign item image using
		// cp_item_key from this response.
		this.bMainApiEndFlag = true;
	}


	/// <summary>
	/// スタートキャラ膨張変数
	/// </summary>
	private GameObject oCharaLive2d;
	private float fCharaBaseScale;

	/// <summary>
	/// スタートキャラ初期座標変数
	/// </summary>
	private Vector3 vCharaBasePos;

	/// <summary>
	/// APIからメイン情報取得完了判定フラグ
	/// </summary>
	private bool bMainApiEndFlag = false;

	/// <summary>
	/// アイテム使用
	/// </summary>
	/// <returns></returns>
	public IEnumerator APIReflectionItemInfo (int usetype = 0,int use_itme = 0)
	{
		// Called with usetype 0 for a plain refresh, 1 to also reload stamina into the UI, and 2
		// after a present item is used. bItemAPI stays false until the end so
		// GetEndAPIRestartTouch can be polled.
		bItemAPI = false;
		System.Collections.Hashtable param = null;
		param = new System.Collections.Hashtable ();

		// new_flag is 1 here, the value APIReflectionUserInfo sends for a resumed session.
		param.Add ("new_flag", "1");

		if (SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.SelectEncountLateCharacterKey != "no_body") {
			param.Add ("character_key", SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.SelectEncountLateCharacterKey);
		}

		int locNo = (int)SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.LocationID;
		if (locNo < 0) {
			locNo = 0;
		}
		string lockey = GameManager.defineManagerScript.LocationKey [locNo]; //field
		param.Add ("place_key", lockey);

		string cp_key = SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.CommonCampaignParameters.CampaignKey;
		param.Add ("campaign_key", cp_key);

		param.Add ("get_playerstatus", "1");

		param.Add ("get_itemlist", "1");

		// Unlike the start call, this one asks for play_data, which the present path writes into
		// the character parameters.
		param.Add ("get_playdata", "1");

		APIPara.SetStartTime (System.DateTime.Now);
		SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.HttpAccessStart (GameManager.HTTPAccessType.StartCampaignTouch, param, GameManager.HttpAccessApiManagerScript.IndicatorViewType.DEFAULT);
		while (!SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.AccessCheck()) {
			yield return 0;
		}

		JSONObject json = SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.GetDataToJson ();
		bool isError = true;
		if (json != null && json.GetField ("API_STATE") != null) {
			isError = false;
		}
		if (!isError) {

			PreLifeMaxPoint = SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.ActionPointMax;

			APIPara.SetServerTime (json.GetField ("now_date"));

			// The level before the present is derived from the old total with a fixed divisor of
			// 100. It is compared later with the level from the new total.
			int preLevel = (int)(HeroinePar.CpPointTotal / 100L);
			PreLevel = HeroinePar.CpLevel;
			JSONObject jsonPlayerStatus = json.GetField ("playerstatus_data");

			JSONObject item_list = json.GetField ("item_list");
			SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.CreateItemList (item_list);


			JSONObject play_data = json.GetField ("play_data");
			int charano = (int)tTouchCharaID;

			iTouchLoveLevel = SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.CharacterParameters [charano].LoveLevel;


			int RecoveryTime = (int)jsonPlayerStatus.GetField ("next_uptime").n;
			SingletonMonoBehaviourScript<GameManager.RecoveryTimerManager>.instance.SetObject (ObjUiTimer);
			SingletonMonoBehaviourScript<GameManager.RecoveryTimerManager>.instance.SetTimer (RecoveryTime);

			// 選択したキャラ
			APIPara.SetUp (json);
			APIPara.SetTouchCount (SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.TouchCount);


			// Usetype 0 only refreshes the shared data written above.
			if (usetype == 0) { //通常スタート
			} else if (usetype == 1) {  //再読み込みあとにAPI

				SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.SetPlayerStatusDataFromJson (jsonPlayerStatus, false);
				this.SetParam ();

			} else if (usetype == 2) { //プレゼント使用
			
				//現在のレベルを保存
				int iTouchLoveLevelSave = this.iTouchLoveLevel;
				ObjUiTouchable.SetActive (false);
				ObjScaleScroll.SetActive (false);

				SetUiMode (false);
				iPresentsKey = use_itme;
				SetReactionKey ("presents");
				// StartReaction is given Non, which ChangeProgreMode drops, so the mode stays at
				// ScriptSetUp while this coroutine waits for the scenario and window to close.
				yield return StartCoroutine (StartReaction (MODE_TYPE.Non));

				while (!IsEndScenarioAndWindowClose ()) {
					yield return 0;
				}
				ObjUiTouchable.SetActive (true);
				ObjScaleScroll.SetActive (true);

				SetUiMode (true);

				//シナリオ終了時に戻す
				iTouchLoveLevel = iTouchLoveLevelSave;



				// The new level is recomputed from the returned total. now_level keeps the
				// uncapped value for the comparison, while the stored CpLevel is capped.
				long pointtotal = long.Parse (json.GetField ("c_impression_total").str);
				int pointmax = (int)json.GetField ("impression_max").n;
				//レベルからゲージ値を計算して表示する
				//レベル１ゲージ値０
				int cp_level = 0;
				if (pointtotal > 0) {
					cp_level = (int)(pointtotal / pointmax);	
				}
				// Player status and play_data are applied before HeroinePar is reread, so it
				// reflects the server's state after the present.
				SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.SetPlayerStatusDataFromJson (jsonPlayerStatus, false);
				SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.SetCharcterDataFromJson (play_data);

				HeroinePar = SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.CharacterParameters [charano];

				int now_level = cp_level;
				if (cp_level >= CAMPAGIN_LEVEL_MAX) {
					cp_level = CAMPAGIN_LEVEL_MAX;
				}

				SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.CharacterParameters [charano].CpLevel = cp_level;
				int cpPint = (int)json.GetField ("c_impression").n;
				SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.CharacterParameters [charano].CpPoint = cpPint;
				SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.CharacterParameters [charano].CpPointTotal = pointtotal;

				// Example: an old total of 180 gives preLevel 1, and a new total of 230 with
				// impression_max 100 gives 2, so the level-up sequence runs without another API
				// call. Otherwise the point display counts up to the new CpPoint and the menu
				// buttons are re-enabled.
				if (preLevel < now_level) {
					NextLifePoint = SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.ActionPointMax;
					ChangeProgreMode (MODE_TYPE.FavorabilityMAX);
					LoveEffectFlag = true;
					bLoveLevelUP = true;
					StartCoroutine (ColLovePointMax (false));
				} else {
					StartCoroutine (ColPointUpSync (HeroinePar.CpPoint));
					while (!bEndPointUpSync) {
						yield return 0;
					}
					SetButtonsActive (true);
					ObjLoveTotal.GetComponent<CreateGraphicFontNumberObjectForNGUIScript> ().ValueForLong = HeroinePar.CpPointTotal;
					ObjLoveTotalLand.GetComponent<CreateGraphicFontNumberObjectForNGUIScript> ().ValueForLong = HeroinePar.CpPointTotal;
				}
			}

		} else {
			SingletonMonoBehaviourScript<GameManager.SceneManagerScript>.instance.ChangeNextScene (GameManager.SceneManagerScript.SceneName.Scene_EventLocMove.ToString ());
		}



		// Set on every path, including the error path that changes scene.
		this.bItemAPI = true;

	}

	/// <summary>
	/// API完了か
	/// </summary>
	/// <returns></returns>
	public bool GetEndAPIRestartTouch() {
		// True once the last APIReflectionItemInfo run has finished.
		return this.bItemAPI;
	}



	/// <summary>
	/// スタートキャラ拡大.
	/// </summary>
	private void UpdateCharaScale ()
	{
		// Acts only while a pinch is in progress. The base scale recorded when the character
		// appeared is multiplied by the input's scale and its sign flipped before SetScale, and
		// the scroll bar is moved to the input's normalized value so the bar follows the fingers.
		if (oCharaLive2d != null && cTouchInput.IsPinched ()) {

			//スタートキャラLive2dの膨張座標
			float fScaleSyncKyara = fCharaBaseScale * cTouchInput.GetScale() * -1;

			//ピンチアウト/インの指数値を制限範囲値に設定
			ObjScaleScroll.GetComponent<UIScrollBar>().value = cTouchInput.GetParam();
			
			//スタートキャラに膨張値を反映
			oCharaLive2d.GetComponent<LAppModelProxy> ().SetScale (fScaleSyncKyara);

		}
	}


	/// <summary>
	/// Frames left before the scale bar returns to its resting alpha; 0 means it is already
	/// resting.
	/// </summary>
	private int SclBarColor = 0;
	/// <summary>
	/// 膨張バーボタンの指数値をピンチアウト値として反映
	/// </summary>
	public void ScaleScrollValChage ()
	{
		//ピンチアウト/インの指数値をバーボタン値として指定
		cTouchInput.SetParam (ObjScaleScroll.GetComponent<UIScrollBar>().value);
		
		// The bar drives the input parameter the other way round from UpdateCharaScale and uses
		// GetScale2 for the scale. Setting SclBarColor to 40 shows the bar and its plus and minus
		// icons fully opaque until SyncSclBarColor fades them back.
		if (oCharaLive2d != null) {

			//バーボタン値を元にした膨張値
			float fScaleSyncKyara = fCharaBaseScale * cTouchInput.GetScale2() * -1;

			oCharaLive2d.GetComponent<LAppModelProxy>().SetScale(fScaleSyncKyara);
			SclBarColor = 40;
			ObjScaleScroll.GetComponent<UIScrollBar>().alpha = 1;
			ObjScalePlus.GetComponent<UISprite> ().alpha = 1;
			ObjScaleMinus.GetComponent<UISprite> ().alpha = 1;

		}
	}


	void SyncSclBarColor ()
	{
		//0.3fで通常状態
		float barAlpha = 0.3f;
		// Counts down once per Update and restores alpha 0.3 when it reaches 0. For example, a
		// value of 40 set by a move resets the bar on the 40th Update after.
		if (SclBarColor > 0) {
			SclBarColor--;
			if (SclBarColor == 0) {
				ObjScaleScroll.GetComponent<UIScrollBar>().alpha = barAlpha;
				ObjScalePlus.GetComponent<UISprite> ().alpha = barAlpha;
				ObjScaleMinus.GetComponent<UISprite> ().alpha = barAlpha;
			}
		}
	}


	/// <summary>
	/// ライフパラメータセット
	/// </summary>
	private void SetParam ()
	{
		// Reads stamina from the shared player parameters and affection values from HeroinePar, so
		// HeroinePar must already be set. The callers run it after the API has filled both.
		StaminaMax = SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.ActionPointMax;
		StaminaNow = SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.ActionPoint;

		ObjLifePoit.GetComponent<CreateGraphicFontNumberObjectForNGUIScript> ().ValueForInt = StaminaNow;
		ObjLifePointMax.GetComponent<CreateGraphicFontNumberObjectForNGUIScript> ().ValueForInt = StaminaMax;

        ObjLoveLevel.GetComponent<CreateGraphicFontNumberObjectForNGUIScript>().ValueForInt = HeroinePar.CpLevel;
        ObjLovePoint.GetComponent<CreateGraphicFontNumberObjectForNGUIScript>().ValueForInt = HeroinePar.CpPoint;
        ObjLoveNext.GetComponent<CreateGraphicFontNumberObjectForNGUIScript>().ValueForInt = HeroinePar.LovePointMax;
        ObjLoveTotal.GetComponent<CreateGraphicFontNumberObjectForNGUIScript>().ValueForLong = HeroinePar.CpPointTotal;
		ObjLoveTotalLand.GetComponent<CreateGraphicFontNumberObjectForNGUIScript> ().ValueForLong = HeroinePar.CpPointTotal;

	}


	/// <summary>
	/// 開始タッチシーン
	/// </summary>
	private System.Collections.IEnumerator Start ()
	{
		// Order matters here. Components are fetched before anything uses them, and scenario data
		// finishes downloading before the window setup and the main API. The campaign item image
		// loads only after bMainApiEndFlag, because cp_item_key comes from that API.
		CharamMan = GameObject.Find ("CharacterManager");

		// GO_ITEM is the default interrupt destination until a button or a resume sets another.
		this.eGoShop = NEXT_MODE.GO_ITEM;

		// The initial mode is Non, from which Wait is accepted, which locks the screen to
		// landscape.
		ChangeProgreMode (MODE_TYPE.Wait);

		APIPara = this.gameObject.GetComponent<TouchParam.Event_TouchParam> ();

		
		TouchScrMan = this.gameObject.GetComponent<Scene_TouchScreenManager> ();
		EffectMan = this.gameObject.GetComponent<Scene_TouchEffect> ();
		cTouchInput = this.gameObject.GetComponent<TouchInput> ();
		windowItem_Manager = this.gameObject.GetComponent<Scene_LocationWindowItem>();


		windowItem_Manager.SetStaminaButton (false);

		AdvUiMessageWindow.SetWindowMode(AdvUiMessageWindow.WindowMode.Normal);

		TouchAction TouchAct = this.gameObject.GetComponent<TouchAction> ();
		
		TouchAct.SetUseObject (global::TouchAction.MODE.TOUCH_CP, this.gameObject);
		
		SingletonMonoBehaviourScript<CharacterManager>.instance.TextWindoOffFlag = false;
		
		//キャラタッチの設定
		SingletonMonoBehaviourScript<CharacterManager>.instance.SetTouchManager (TouchAct.gameObject);


		SingletonMonoBehaviourScript<GameManager.TextAdvManagerScript>.instance.InitDataDownloadStart("TouchMode");

		while (!SingletonMonoBehaviourScript<GameManager.TextAdvManagerScript>.instance.DownloadCheck()) {
			yield return 0;
		}


		SetupTouchModeWindow();

		// Runs in parallel with the present and stamina image loads below; the loop on
		// bMainApiEndFlag joins them.
		StartCoroutine (APIReflectionUserInfo ()); 

		StartCoroutine (windowItem_Manager.ImageLoad (Scene_LocationWindowItem.ITEM_TYPE.PRESENT));
		while (!windowItem_Manager.IsEnd()) {
			yield return 0;
		}
		StartCoroutine (windowItem_Manager.ImageLoad (Scene_LocationWindowItem.ITEM_TYPE.STAMINA));
		while (!windowItem_Manager.IsEnd()) {
			yield return 0;
		}

		while (!this.bMainApiEndFlag) {
			yield return 0;
		}
		
		StartCoroutine (windowItem_Manager.ImageLoad (cp_item_key));
		while (!windowItem_Manager.IsEnd()) {
			yield return 0;
		}


		//フェードイン
		SingletonMonoBehaviourScript<GameManager.ScreenFadeManagerScript>.instance.FadeIn ();


		while (SingletonMonoBehaviourScript<GameManager.ScreenFadeManagerScript>.instance.CheckFade ()) {
			yield return 0;
		}

		// One extra frame passes after the fade before the touch screen manager is put in campaign
		// mode.
		yield return 0;
		

		TouchScrMan.bCPMode = true;
	}


	/// <summary>
	/// 監理モード切り替え
	/// </summary>
	/// <param name="setNext">切り替え先</param>
	private void ChangeProgreMode (MODE_TYPE setNext)
	{
		// A pending resume restart diverts the request: ReRodeCheck stores the target and switches
		// to ReStart instead.
		if (ReRodeCheck (setNext)) {
			return;
		}



		// PreValueRoad stays Non unless a case approves the target. From ReStartWait it is
		// pre-approved, so any target, including the one saved before the restart, is accepted.
		MODE_TYPE PreValueRoad = MODE_TYPE.Non;
		if (eProgreMode == MODE_TYPE.ReStartWait) {
			PreValueRoad = setNext;
		}

		// Each case lists the modes it may be entered from, and some also change orientation or
		// the fade. ItemsUsed, CosplayReaction, FavorabilityRatingUp, InterruptEndWait and Non
		// have no approving code, so they are accepted only from ReStartWait.
		switch (setNext) {
		case MODE_TYPE.Wait:
			if (eProgreMode == MODE_TYPE.Non ||
				eProgreMode == MODE_TYPE.TouchMode ||
                eProgreMode == MODE_TYPE.InterruptWait ) {
				// Entering Wait from Non, touch mode or an interrupt locks the screen to
				// landscape.
				SingletonMonoBehaviourScript<GameManager.ScreenManagerScript>.instance.Orientation = ScreenOrientation.Landscape;
				PreValueRoad = setNext;
			}
			break;
		case MODE_TYPE.IntroJudgment:
			if (eProgreMode == MODE_TYPE.Wait) {
				PreValueRoad = setNext;
			}
			break;
		case MODE_TYPE.IntroReaction:
			if (eProgreMode == MODE_TYPE.ScriptSetUp) {
				PreValueRoad = setNext;
			}
			break;
		case MODE_TYPE.TouchMode:
			if (eProgreMode == MODE_TYPE.IntroReaction ||
				eProgreMode == MODE_TYPE.TouchReaction ||
				eProgreMode == MODE_TYPE.SystemWindow ||
			    eProgreMode == MODE_TYPE.TalkReaction ||
				eProgreMode == MODE_TYPE.Wait||
				eProgreMode == MODE_TYPE.RewardWait||
				eProgreMode == MODE_TYPE.ReStartWait||
				eProgreMode == MODE_TYPE.InterruptWait ||
				eProgreMode == MODE_TYPE.ScriptSetUp ||
				eProgreMode == MODE_TYPE.ReStart
			    ){
				// Returning to touch mode re-enables auto rotation.
				SingletonMonoBehaviourScript<GameManager.ScreenManagerScript>.instance.Orientation = ScreenOrientation.AutoRotation;
				PreValueRoad = setNext;
			}
			break;

		case MODE_TYPE.TouchReaction:
			if (eProgreMode == MODE_TYPE.TouchMode ||
				eProgreMode == MODE_TYPE.ScriptSetUp ||
                eProgreMode == MODE_TYPE.DropEffect) {
				PreValueRoad = setNext;
			}
			break;
		case MODE_TYPE.ItemsUsed:
			//アイテム使用
			break;
		case MODE_TYPE.ScriptSetUp:

			if (eProgreMode == MODE_TYPE.IntroJudgment ||
				eProgreMode == MODE_TYPE.TouchMode ||
				eProgreMode == MODE_TYPE.FarewellReactionWait ||
				eProgreMode == MODE_TYPE.TalkReactionWait ||
				eProgreMode == MODE_TYPE.Wait ||
                eProgreMode == MODE_TYPE.DropEffect)
            {
				PreValueRoad = setNext;
			}
			break;
		case MODE_TYPE.TalkReaction:
			if (eProgreMode == MODE_TYPE.ScriptSetUp) {
				PreValueRoad = setNext;
			}
			break;
		case MODE_TYPE.TalkReactionWait:
			if (eProgreMode == MODE_TYPE.TouchMode) {  
				PreValueRoad = setNext;
			}
			break;
		case MODE_TYPE.CosplayReaction:
			//コスプレ
			break;
		case MODE_TYPE.FarewellReaction:
			//退出処理
			if (eProgreMode == MODE_TYPE.FarewellReactionWait||
				eProgreMode == MODE_TYPE.ScriptSetUp) {
				
				// Undoes the fade and network indicator that FarewellReactionWait raised when it
				// left portrait.
				if( bAddFade ){
					SingletonMonoBehaviourScript<GameManager.SystemWindowManagerScript>.instance.CloseNetworkIndicator ();
					SingletonMonoBehaviourScript<GameManager.ScreenFadeManagerScript>.instance.FadeSet(0.0f);
				}

				PreValueRoad = setNext;
			}
			break;
		case MODE_TYPE.FarewellReactionWait:
			//退出画面
			if (eProgreMode == MODE_TYPE.FavorabilityMAX ||
			    eProgreMode == MODE_TYPE.TouchReaction ||
				eProgreMode == MODE_TYPE.TalkReaction ||
				eProgreMode == MODE_TYPE.RewardWait ||
				eProgreMode == MODE_TYPE.TouchMode) {
				// In portrait the screen is faded out and the network indicator shown before
				// landscape is forced. bAddFade records this so FarewellReaction can reverse it,
				// and landscape orientations skip both steps.
				bAddFade = false;
				switch( SingletonMonoBehaviourScript<GameManager.ScreenManagerScript>.instance.Orientation ){
				case ScreenOrientation.Portrait:
				case ScreenOrientation.PortraitUpsideDown:
					SingletonMonoBehaviourScript<GameManager.SystemWindowManagerScript>.instance.OpenNetworkIndicator ();
					SingletonMonoBehaviourScript<GameManager.ScreenFadeManagerScript>.instance.FadeSet(1.0f);
					bAddFade = true;
					break;
				}
				SingletonMonoBehaviourScript<GameManager.ScreenManagerScript>.instance.Orientation = ScreenOrientation.Landscape;
				
				AdvUiMessageWindow.SetWindowMode (AdvUiMessageWindow.WindowMode.Normal);

				PreValueRoad = setNext;
			}
			break;
		case MODE_TYPE.FavorabilityRatingUp:
			//好感度レベル上昇時画面
			break;
		case MODE_TYPE.FavorabilityMAX:
			//好感度レベル最大
			
			if (eProgreMode == MODE_TYPE.TouchMode ||
				eProgreMode == MODE_TYPE.Wait ||
				eProgreMode == MODE_TYPE.TouchReaction ||
				eProgreMode == MODE_TYPE.TalkReaction ||
				eProgreMode == MODE_TYPE.RewardWait ||
				eProgreMode == MODE_TYPE.ScriptSetUp) {
				PreValueRoad = setNext;
			}
			break;
		case MODE_TYPE.InterruptWait:
			//中断API終了待ち
			
			if (eProgreMode == MODE_TYPE.TouchMode ||
				eProgreMode == MODE_TYPE.Wait) {
				PreValueRoad = setNext;
			}
			break;
		case MODE_TYPE.InterruptEndWait:
			break;


			
		// ReStart is accepted from any mode.
		case MODE_TYPE.ReStart :
			PreValueRoad = setNext;
			break;
		case MODE_TYPE.ReStartWait :
			if (eProgreMode == MODE_TYPE.ReStart ) {
				PreValueRoad = setNext;
			}
			break;
			
		case MODE_TYPE.SystemWindow:
			if (eProgreMode == MODE_TYPE.TouchMode ) {
				PreValueRoad = setNext;
			}
			break;

		case MODE_TYPE.Reward:
			if (eProgreMode == MODE_TYPE.TalkReaction ||
				eProgreMode == MODE_TYPE.TouchReaction ) {
				PreValueRoad = setNext;
			}
			break;
		case MODE_TYPE.RewardWait:
			
			if (eProgreMode == MODE_TYPE.Reward ) {
				PreValueRoad = setNext;
			}
			break;
		case MODE_TYPE.DropEffect:
			
			if (eProgreMode == MODE_TYPE.TouchMode ||
		    	eProgreMode == MODE_TYPE.TalkReactionWait ) {
				PreValueRoad = setNext;
			}
			break;
		case MODE_TYPE.End:
			if (eProgreMode == MODE_TYPE.FarewellReaction) {
				PreValueRoad = setNext;
			}
			break;
		case MODE_TYPE.EndWait:
			if (eProgreMode == MODE_TYPE.End) {
				PreValueRoad = setNext;
			}
			break;
		}



		//処理が見つからなかったのでここで抜ける
		if (PreValueRoad == MODE_TYPE.Non) {
			return;
		}
		
		eProgreMode = PreValueRoad;
	}
	
	/// <summary>
	/// キャラ毎のBGMロード処理
	/// </summary>
	/// <returns></returns>
	IEnumerator LoadBGM (GameManager.CharacterType character)
	{

		// Waits for the sound engine, then maps the character to a BGM table index; types not
		// listed keep index 1.
		while( SoundManager.GetInstance().Engine == null ){
			yield return 0;
		}

		int bgmNo = 1;
		
		switch (character) {
		case GameManager.CharacterType.Haruka:
			bgmNo = 1;
			break;
		case GameManager.CharacterType.Miyu:
			bgmNo = 2;
			break;
		case GameManager.CharacterType.Sakumi:
			bgmNo = 3;
			break;
		case GameManager.CharacterType.Hibiki:
			bgmNo = 4;
			break;
		case GameManager.CharacterType.Kyouko:
			bgmNo = 5;
			break;
		}

		// Only starts the load; PlayCharacterBGM checks IsLoadEnd before playing.
		assetFile = AssetFileManager.Load (GameManager.defineManagerScript.BGMResourcePath [bgmNo], SoundManager.GetInstance());
	}
	
	/// <summary>
	/// キャラ毎のBGMを再生
	/// </summary>
	public void PlayCharacterBGM ()
	{
		// Does nothing until the sound engine exists. A loaded asset plays on the BGM stream at
		// once, and one still loading is handed to WaitPlayCharacterBGM.
		if (SoundManager.GetInstance ().Engine != null) {
			if (assetFile != null) {
				if (assetFile.IsLoadEnd) {
					SoundManager.GetInstance ().Play (SoundManager.StreamType.Bgm, assetFile, true, 1.0f, false, false);
				} else {
					StartCoroutine (WaitPlayCharacterBGM ());
				}
			} else {
				// With the engine present, LoadBGM runs to its assignment without yielding, so
				// assetFile is set before WaitPlayCharacterBGM starts reading it.
				StartCoroutine (LoadBGM (tTouchCharaID));
				StartCoroutine (WaitPlayCharacterBGM ());
			}
		}
		
	}
	
	IEnumerator WaitPlayCharacterBGM ()
	{

		while( SoundManager.GetInstance().Engine == null ){
			yield return 0;
		}

		while (!assetFile.IsLoadEnd) {
			yield return 0;
		}
		SoundManager.GetInstance ().Play (SoundManager.StreamType.Bgm, assetFile, true, 1.0f, false, false);
	}
	
	/// <summary>
	/// 更新
	/// </summary>
	private void Update ()
	{
		// While the stamina or point effect runs and no message window is open, only the effects
		// advance, and the mode logic is skipped for that frame.
		if (StaminEffectFlag ||
		    PointUpEffectFlag) {
			//演出中
			if (!AdvUiMessageWindow.IsOpne ()) {
				UpdateStaminaConsumptionProduction ();
				UpdateLovePintProduction (ObjLovePoint);
				return;
			} 
		}

		//スタミナタイムカウント終了時
		if (SingletonMonoBehaviourScript<GameManager.RecoveryTimerManager>.instance.CountEnd) {
			StaminaRecovery ();
		}
		SyncSclBarColor ();



		//AdvEngが立ち上がっているなら
		if (AdvEng) {
			switch (eProgreMode) {
			case MODE_TYPE.Wait:
				break;
			// Runs once: StartReaction switches to ScriptSetUp before its first yield, so the next
			// Update no longer lands here.
			case MODE_TYPE.IntroJudgment:
				
				//会話スタートタッチをトリガーとし導入会話
				SetReactionKey ("start");

				//導入会話終了に切り替え
				StartCoroutine (StartReaction (MODE_TYPE.IntroReaction));

				//キャラごとのBGM再生
				PlayCharacterBGM ();
				break;
			// After the intro the character object is fetched again, and its base scale is
			// recorded before pinch zoom can use it.
			case MODE_TYPE.IntroReaction:
				//会話終了
				if (IsEndScenarioAndWindowClose ()) {

                    //リアクション画面へ切り替え
                    string charaName = SingletonMonoBehaviourScript<CharacterManager>.instance.CharaType2ID (tTouchCharaID);
                    oCharaLive2d = CharamMan.GetComponent<CharacterManager> ().GetCharaObject (charaName, "制服");


					SetButtonsActive (true);
					SetUiMode (true);

					//タッチモードに切り替え
					GotoTouchMode();

                    //スタートキャラ膨張値初期化
                    fCharaBaseScale = oCharaLive2d.GetComponent<LAppModelProxy>().GetScale();
					AdvUiMessageWindow.SetWindowMode(AdvUiMessageWindow.WindowMode.TouchLandscape);
				}
				break;

			case MODE_TYPE.TouchMode:
				
				UpdateCharaScale ();

				break;

			case MODE_TYPE.ScriptSetUp:
				// A target queued in tProgreModeNext is applied once and cleared.
				if (tProgreModeNext != MODE_TYPE.Non) {
					ChangeProgreMode (tProgreModeNext);
					tProgreModeNext = MODE_TYPE.Non;
				}
				break;

			// Ends when the scenario and window are done and CheckReward finds nothing. A reward
			// switches to Reward instead, and EndReward calls TalkEndNext later.
			case MODE_TYPE.TouchReaction:
				//反応タッチ会話終了
				if (IsEndScenarioAndWindowClose () &&
				    !CheckReward ()) {
					TalkEndNext ();
				}
				break;
			case MODE_TYPE.ItemsUsed:
				break;
			// The talk ends on the scenario alone, without waiting for the window to close.
			case MODE_TYPE.TalkReaction:
				//会話シナリオ終了
				if( AdvEng.GetComponent<Utage.AdvEngine> ().IsEndScenario &&
				   !CheckReward() ) {
					TalkEndNext ();
				}
				break;
			// After the three-frame delay the talk reaction key is chosen and the earned points
			// are shown at a position that depends on orientation. Then either the reaction or the
			// voice drop effect starts.
			case MODE_TYPE.TalkReactionWait:
				
				WaitCount++;
				if (WaitCount > WaitCountMax) {
					WaitCount = 0;
					
					bool dropflag = SetReactionKey ("talk");
					
					//スコアUI
					int point = this.APIPara.GetUpPoint ();
					if (SingletonMonoBehaviourScript<GameManager.ScreenManagerScript>.instance.Orientation == ScreenOrientation.Landscape ||
					    SingletonMonoBehaviourScript<GameManager.ScreenManagerScript>.instance.Orientation == ScreenOrientation.LandscapeLeft ||
					    SingletonMonoBehaviourScript<GameManager.ScreenManagerScript>.instance.Orientation == ScreenOrientation.LandscapeRight ) {
						this.GetComponent<Scene_TouchPointControl> ().Set (point, 202f, 48f);
					} else if (SingletonMonoBehaviourScript<GameManager.ScreenManagerScript>.instance.Orientation == ScreenOrientation.Portrait ||
					           SingletonMonoBehaviourScript<GameManager.ScreenManagerScript>.instance.Orientation == ScreenOrientation.PortraitUpsideDown) {
						this.GetComponent<Scene_TouchPointControl> ().Set (point, 94f, 30f);
					} else {
						this.GetComponent<Scene_TouchPointControl> ().Set (point, 202f, 48f);
					}

					
					if (!dropflag) {
						StartCoroutine (StartReaction (MODE_TYPE.TalkReaction));
					} else {
						StartCoroutine (StartDropVoiceEffect (MODE_TYPE.DropEffect, MODE_TYPE.TalkReaction));
					}
					
				}

				break;
			case MODE_TYPE.CosplayReaction:
				break;
			// The end helper API starts when the farewell talk ends, and End waits for it before
			// starting the end API.
			case MODE_TYPE.FarewellReaction:
				//退出会話終了
				if (IsEndScenarioAndWindowClose ()) {
					
					StartCoroutine (APIPara.ApiTouchEnd ());
					ChangeProgreMode (MODE_TYPE.End);
					WaitCount = 0;
				}
				break;
			case MODE_TYPE.FarewellReactionWait:

				WaitCount++;
				if (WaitCount > WaitCountMax) {
					WaitCount = 0;
					this.SetReactionKey ("end");
					StartCoroutine (StartReaction (MODE_TYPE.FarewellReaction));
				}
				break;
			case MODE_TYPE.FavorabilityRatingUp:
				break;
			// Waits until the level-up sequence has cleared both flags, then moves to the
			// farewell.
			case MODE_TYPE.FavorabilityMAX:
				
				if (!LoveEffectFlag && !bLoveLevelUP) {
					ChangeProgreMode (MODE_TYPE.FarewellReactionWait);
				}
				break;


			// The interrupt API starts once, and ReStartWait then waits for it.
			case MODE_TYPE.ReStart:
				StartCoroutine (APIPara.Interrupt());
				ChangeProgreMode(MODE_TYPE.ReStartWait);
				break;
			case MODE_TYPE.ReStartWait:
				
				// A positive recovery time restarts the timer; otherwise the timer is zeroed and
				// its end flag cleared so StaminaRecovery does not fire. The UI is then refreshed
				// and the saved mode restored.
				if (APIPara.IsAPILoadEnd ()) {


					if ( SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.ActionPointRecoverTime > 0) {
						SingletonMonoBehaviourScript<GameManager.RecoveryTimerManager>.instance.SetTimer( SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.ActionPointRecoverTime );
					} else {
						SingletonMonoBehaviourScript<GameManager.RecoveryTimerManager>.instance.SetTimer( 0 );
						SingletonMonoBehaviourScript<GameManager.RecoveryTimerManager>.instance.CountEnd = false;
					}

					this.SetParam();
					mReStartFlag = false;
					ChangeProgreMode(tReStartMode);

				}

			
				break;

			case MODE_TYPE.InterruptWait:

				if (APIPara.IsAPILoadEnd ()) {

					// The three scene exits tear down the touch setup with End before changing
					// scene, then return to Wait. GO_RELOAD, set on resume in touch mode,
					// refreshes stamina and goes back to touch mode.
					switch (eGoShop) {
					case NEXT_MODE.GO_ITEM:
						End ();
						SingletonMonoBehaviourScript<GameManager.SceneManagerScript>.instance.ChangeNextScene (GameManager.SceneManagerScript.SceneName.Scene_Items.ToString ());
                        ChangeProgreMode(MODE_TYPE.Wait);
						break;
					case NEXT_MODE.GO_SHOP:
						End ();
						SingletonMonoBehaviourScript<GameManager.SceneManagerScript>.instance.ChangeNextScene (GameManager.SceneManagerScript.SceneName.Scene_Shop.ToString (), GameManager.SceneShopMode.ItemShop);
                        ChangeProgreMode(MODE_TYPE.Wait);
						break;
					case NEXT_MODE.GO_DETAIL:
						End ();
						SingletonMonoBehaviourScript<GameManager.SceneManagerScript>.instance.ChangeNextScene (GameManager.SceneManagerScript.SceneName.Scene_TouchDetail.ToString ());
                        ChangeProgreMode(MODE_TYPE.Wait);
						break;
					case NEXT_MODE.GO_RELOAD:
						//再読み込み後はタッチ入力
						if ( SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.ActionPointRecoverTime > 0) {
							SingletonMonoBehaviourScript<GameManager.RecoveryTimerManager>.instance.SetTimer( SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.ActionPointRecoverTime );
						} else {
							SingletonMonoBehaviourScript<GameManager.RecoveryTimerManager>.instance.SetTimer( 0 );
							SingletonMonoBehaviourScript<GameManager.RecoveryTimerManager>.instance.CountEnd = false;
						}

						this.SetParam();
						ChangeProgreMode (MODE_TYPE.TouchMode);

						break;
					}
				}

				break;






			case MODE_TYPE.InterruptEndWait:
				
				//退出用API再読み込み
				if (APIPara.IsAPILoadEnd ()) {
					ChangeProgreMode(MODE_TYPE.FarewellReactionWait);
					WaitCount = 0;
				}

				break;

			case MODE_TYPE.Reward:

				// SetReward switches to RewardWait, so it runs only once.
				SetReward ();

				break;
			
			case MODE_TYPE.RewardWait:
				break;

			case MODE_TYPE.DropEffect:
				break;
			
			// After three frames, and only once the helper API has loaded, the scene is torn down
			// and the end API starts. If the API is still loading, the count restarts and the
			// check repeats three frames later.
			case MODE_TYPE.End:
				WaitCount++;
				if (WaitCount > WaitCountMax) {
					WaitCount = 0;
					if (APIPara.IsAPILoadEnd()) {
						End ();
						bApiEnd = false;
						StartCoroutine(APITouchEnd());
						ChangeProgreMode (MODE_TYPE.EndWait);
					}
				}

				break;
			case MODE_TYPE.EndWait:
				
				// eProgreMode is set straight to Non, bypassing ChangeProgreMode, so no case runs
				// again and the scene change is requested only once.
				if (bApiEnd) {
                    eProgreMode = MODE_TYPE.Non;
					SingletonMonoBehaviourScript<GameManager.SceneManagerScript>.instance.ChangeNextScene (GameManager.SceneManagerScript.SceneName.Scene_EventLocMove.ToString ());
				}

				break;
			}
		}
	}


	/// <summary>
	/// 会話終了時の行動決定
	/// </summary>
	private void TalkEndNext ()
	{
		// Starts the point animation for the points just earned. If they fill the gauge,
		// bLoveLevelUP is set and the level-up sequence decides what follows; otherwise the
		// helper's end flag chooses between touch mode and the farewell.
		int point = this.APIPara.GetUpPoint ();
		
		//ポイント変更時アニメーション開始
		LovePointCheck (point);
		
		//レベルアップ会話がないか確認 会話なし
		if (!bLoveLevelUP) {
			//終了確認
			if (!EndCheck ()) {
				SetButtonsActive (true);
				GotoTouchMode();
			} else {
				SetUiMode (false);
				ChangeProgreMode (MODE_TYPE.FarewellReactionWait);
				WaitCount = 0;
			}
		}

	}

	/// <summary>
	/// シナリオ終了＋ウインドウクローズ
	/// </summary>
	/// <returns></returns>
	private bool IsEndScenarioAndWindowClose ()
	{
		// A reaction is finished only when the scenario has ended and the message window has
		// closed.
		return AdvEng.GetComponent<Utage.AdvEngine> ().IsEndScenario && !AdvUiMessageWindow.IsOpne ();
	}

	/// <summary>
	/// タッチモード用ウインドウ準備
	/// </summary>
	private void SetupTouchModeWindow ()
	{
		// Update does nothing until AdvEng is set here, and the menu buttons stay disabled until
		// the character is shown.
		AdvEng = GameObject.Find ("AdvEngine");
		SetButtonsActive (false);
	}

	/// <summary>
	/// メニューボタンの有効切り替え
	/// </summary>
	private void SetButtonsActive (bool flag)
	{
		// Toggles only the colliders, so the buttons stay visible but stop receiving clicks.
		TalkButton.GetComponent<BoxCollider> ().enabled = flag;
		ItemButton.GetComponent<BoxCollider> ().enabled = flag;
		MoveButton.GetComponent<BoxCollider> ().enabled = flag;
		CollectionButton.GetComponent<BoxCollider> ().enabled = flag;
	}

	/// <summary>
	/// シナリオ開始変数設定
	/// </summary>
	/// <param name="par1"></param>
	/// <param name="par2"></param>
	/// <param name="par3"></param>
	/// <param name="par4"></param>
	/// <param name="par5"></param>
	private void SetScriptParameters (string par1, int par2, string par3, string par4, string par5)
	{
		// The TouchMode scenario reads these five parameters; StartReaction sets them only after
		// StartScenario has finished waiting.
		AdvEng.GetComponent<Utage.AdvEngine> ().Param.TrySetParameter ("touch_chara", par1);
		AdvEng.GetComponent<Utage.AdvEngine> ().Param.TrySetParameter ("touch_lovelevel", par2);
		AdvEng.GetComponent<Utage.AdvEngine> ().Param.TrySetParameter ("touch_talk", par3);
		AdvEng.GetComponent<Utage.AdvEngine> ().Param.TrySetParameter ("touch_reaction_id", par4);
		AdvEng.GetComponent<Utage.AdvEngine> ().Param.TrySetParameter ("touch_reaction_id_add", par5);
	}



	bool CheckReward ()
	{

		// The achievement key joins the character short name and the reaction ID, for example
		// hal_t01_0002. A positive result switches to Reward, and the collection counts are
		// updated in either case.
		int party = APIPara.CheckAchievement (sTouchCharaName + "_" + sTouchReactionID);
			


		CollectionUISet ();

		if (party > 0 ) {
			ChangeProgreMode (MODE_TYPE.Reward);
			return true;
		}


		return false;
	}


    void SetReward() {
		
		// RewardWait is entered right after the interrupt API starts, so Update does not call
		// SetReward twice; EndReward waits for the API.
		StartCoroutine (APIPara.Interrupt());
		ChangeProgreMode (MODE_TYPE.RewardWait);
		StartCoroutine (EndReward());
    }

	IEnumerator EndReward() {
		while (!this.APIPara.IsAPILoadEnd()) {
			yield return 0;
		}

		// The reward window opens only when the helper returns achievement data, and TalkEndNext
		// runs in both cases.
		JSONObject jsonAchievementData = APIPara.GetAchievement ();
		if (jsonAchievementData != null) {
			yield return StartCoroutine(SingletonMonoBehaviourScript<GameManager.SystemWindowManagerScript>.instance.CoOpenWindowGetScenarioClearReward(jsonAchievementData));
		}
		TalkEndNext ();


	}

	/// <summary>
	/// ポイントからエフェクトID取得
	/// </summary>
	private int GetEffectID (int point)
	{
		// Example: 5 points give 0, 7 give 1, and 12 give 2; zero or negative points also give 0.
		int effectID = 0;
		if (point <= 5) {
			effectID = 0;
		} else if (point > 5 && point < 10) {
			effectID = 1;
		} else if (point >= 10) {
			effectID = 2;
		}
		return effectID;
	}

	/// <summary>
	/// タッチエフェクト表示
	/// </summary>
	private void PlayEffect (int id, float posx, float posy)
	{
		// An unknown id leaves effect null, and nothing is shown. Positioning and the animation
		// reset apply only when the target camera and panel are assigned.
		GameObject effect = null;
		if (id == 0) {
			effect = Effect01;
		} else if (id == 1) {
			effect = Effect01;
		} else if (id == 2) {
			effect = Effect03;
		}

		if (effect != null) {
			effect.SetActive (true);
			if (touchEffectTargetCamera != null && touchEffecttTargetPanel != null) {
				effect.transform.localPosition = new Vector3 (posx, posy, 0f);
				effect.transform.localRotation = Quaternion.identity;
				effect.transform.localScale = effect.transform.localScale;
				effect.GetComponent<UISpriteAnimation> ().ResetToBeginning ();
			}
		}
	}

	/// <summary>
	/// リアクションキー設定
	/// </summary>
	/// <param name="talk">会話種別</param>
	/// <param name="point">タッチ部位</param>
	/// <returns>ボイスドロップの有無</returns>
	private bool SetReactionKey (string talk, string point = null)
	{
		// Both reaction IDs are cleared first, so a talk type or touch part with no case leaves
		// them empty.
		bool dropflag = false;
		sTouchReactionID = string.Empty;
		sTouchReactionIDAdd = string.Empty;

		switch (talk) {
		case "start":
			sTouchTalk = talk;
			sTouchReactionID = APIPara.GetTouchkey (1, 1);
			sTouchReactionIDAdd = APIPara.GetTouchkey (2, 2);
			break;
		case "end":
			sTouchTalk = talk;
			sTouchReactionID = APIPara.GetTouchkey (101, 9);
			sTouchReactionIDAdd = APIPara.GetTouchkey (102, 10);
			break;
		// Touch keys are indexed by 1001 plus the local touch count, with the body part as the
		// second argument; with a count of 4, a head touch asks for GetTouchkey(1005, 3). The
		// count rises by one per touch even when the part string matches no case, and arm touches
		// never set the drop flag.
		case "touch":
			int touchCount = SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.TouchCount;
			sTouchTalk = talk;
			switch (point) {
			case "head":
				sTouchReactionID = APIPara.GetTouchkey (1001 + touchCount, 3);
				dropflag = APIPara.GetVoiceDropFlag (1001 + touchCount, 3);
				touch_type = 0;
				break;
			case "face":
				sTouchReactionID = APIPara.GetTouchkey (1001 + touchCount, 4);
				dropflag = APIPara.GetVoiceDropFlag (1001 + touchCount, 4);
				touch_type = 1;
				break;
			case "torso":
				sTouchReactionID = APIPara.GetTouchkey (1001 + touchCount, 5);
				dropflag = APIPara.GetVoiceDropFlag (1001 + touchCount, 5);
				touch_type = 2;
				break;
			case "foot":
				sTouchReactionID = APIPara.GetTouchkey (1001 + touchCount, 6);
				dropflag = APIPara.GetVoiceDropFlag (1001 + touchCount, 6);
				touch_type = 3;
				break;
			case "arm_l_a":
			case "arm_l_b":
			case "arm_l_c":
			case "arm_r_a":
			case "arm_r_b":
			case "arm_r_c":
				sTouchReactionID = APIPara.GetTouchkey (1001 + touchCount, 7);
				touch_type = 4;
				break;
			}
			SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.TouchCount += 1;
			break;
		// Talks use the same counter as touches, so both share one sequence of reaction indices.
		case "talk":
			int talkCount = SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.TouchCount;
			sTouchTalk = talk;
			sTouchReactionID = APIPara.GetTouchkey (1001 + talkCount, 8);
			dropflag = APIPara.GetVoiceDropFlag (1001 + talkCount, 8);
			SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.TouchCount += 1;
			touch_type = 5;
			break;
		case "cosplay":
			sTouchTalk = talk;
			break;
		// A present uses a fixed ID chosen by iPresentsKey, where 2 selects the second ID and any
		// other value the first. It also zeroes the love level parameter, which
		// APIReflectionItemInfo restores afterwards.
		case "presents":
			sTouchTalk = talk;
			sTouchReactionID = "t07_0015";
			if (iPresentsKey == 1) {
				sTouchReactionID = "t07_0015";
			} else if (iPresentsKey == 2) {
				sTouchReactionID = "t07_0016";
			}
			sTouchReactionIDAdd = string.Empty;
			iTouchLoveLevel = 0;
			break;
		}

		return dropflag;
	}


	/// <summary>
	/// ボイスドロップ演出
	/// </summary>
	private IEnumerator StartDropVoiceEffect (MODE_TYPE next, MODE_TYPE back)
	{
		// Switches to the drop mode and runs the interrupt API, then shows the surprise result
		// after a 0.3 second pause. Type -1 shows nothing, type 0 also plays the drop sound and
		// effect, and any other type shows only the window; the reaction then starts with the back
		// mode in every case.
		ChangeProgreMode (next);
		StartCoroutine (APIPara.Interrupt());

		while (!this.APIPara.IsAPILoadEnd ()) {
			yield return 0;
		}
		yield return new WaitForSeconds (0.3f);

		SurpriseData data = this.APIPara.SurpriseData ();
		if( data.type != -1 ) {
			if( data.type == 0) {
				SoundManager.GetInstance ().PlaySE (GameManager.defineManagerScript.SEResourcePath [22], 1);
				EffectMan.Play (Scene_TouchEffect.TOUCH_EFFECT.VOICE_DROP);
				while (EffectMan.IsPlaying(Scene_TouchEffect.TOUCH_EFFECT.VOICE_DROP)) {
					yield return 0;
				}
				yield return new WaitForSeconds (0.5f);
				EffectMan.Stop (Scene_TouchEffect.TOUCH_EFFECT.VOICE_DROP);
			}

			SingletonMonoBehaviourScript<GameManager.SystemWindowManagerScript>.instance.OpenWindow (data.title, data.msg , GameManager.SetButtonID.OK_BUTTON);
			
			while(SingletonMonoBehaviourScript<GameManager.SystemWindowManagerScript>.instance.GetButtonID() != GameManager.ButtonID.OK){
				yield return 0;
			}

			
			SingletonMonoBehaviourScript<GameManager.SystemWindowManagerScript>.instance.CloseWindow ();

		}



		StartCoroutine (StartReaction (back));
	}
	/// <summary>
	/// 会話スタート
	/// </summary>
	/// <param name="next">次モード</param>
	private IEnumerator StartReaction (MODE_TYPE next)
	{
		
		// Buttons are disabled and ScriptSetUp is entered before the first yield, which stops the
		// calling mode from starting the reaction again. If the scenario cannot start, the scene
		// goes back to the previous one.
		SetButtonsActive (false);
		ChangeProgreMode (MODE_TYPE.ScriptSetUp);

		if (SingletonMonoBehaviourScript<GameManager.TextAdvManagerScript>.instance.StartScenario ("TouchMode")) {
			


			while (SingletonMonoBehaviourScript<GameManager.TextAdvManagerScript>.instance.IsWaitStartScenario) {
				yield return 0;
			}

			// Numeric character types 0 to 4 map to short names, and any other value falls back to
			// hal.
			switch ((int)this.tTouchCharaID) {
			case 0:
				sTouchCharaName = CharaID.hal.ToString ();
				break;
			case 4:
				sTouchCharaName = CharaID.kyo.ToString ();
				break;
			case 3:
				sTouchCharaName = CharaID.hib.ToString ();
				break;
			case 1:
				sTouchCharaName = CharaID.miy.ToString ();
				break;
			case 2:
				sTouchCharaName = CharaID.sak.ToString ();
				break;
			default:
				sTouchCharaName = "hal";
				break;
			}
			SetScriptParameters (sTouchCharaName, iTouchLoveLevel, sTouchTalk, sTouchReactionID, sTouchReactionIDAdd);
			// next is requested from ScriptSetUp; Non is dropped there and leaves the mode at
			// ScriptSetUp.
			ChangeProgreMode (next);
		} else {
			SingletonMonoBehaviourScript<GameManager.SceneManagerScript>.instance.ChangeBeforeScene();
		}

	}

	//値の何れかを選択する
	string randselect (string str1, string str2)
	{
		string backstr = str1;
		// Range(0, 10) yields 0 to 9, so the five odd values return str2 and the five even values
		// return str1.
		int rand = UnityEngine.Random.Range (0, 10) % 2;
		if (rand == 1) {
			backstr = str2;
		}

		return backstr;
	}



	/// <summary>
	/// 入力可否判定
	/// </summary>
	/// <returns></returns>
	private bool InputCheck ()
	{
		// Input is refused while the point count-up or the level-up sequence runs.
		if (PointUpEffectFlag) {
			return false;
		}
		
		if (LoveEffectFlag) {
			return false;
		}
		return true;
	}


	bool EndCheck ()
	{
		if (APIPara.IsTouchEnd ()) {
			return true;
		}
		return false;
	}

	
	/// <summary>
	/// APIからタッチ終了
	/// </summary>
	/// <returns></returns>
	private IEnumerator APITouchEnd ()
	{
		// bApiEnd becomes true at the end whether or not the request succeeded, and EndWait then
		// leaves the scene.
		bApiEnd = false;

		System.Collections.Hashtable param = null;
		param = new System.Collections.Hashtable ();

		string cp_key = SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.CommonCampaignParameters.CampaignKey;
		param.Add ("campaign_key", cp_key);

		SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.HttpAccessStart (GameManager.HTTPAccessType.EndCampaignTouch, param, GameManager.HttpAccessApiManagerScript.IndicatorViewType.DEFAULT);
		while (!SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.AccessCheck()) {
			yield return 0;
		}
		
		JSONObject json = SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.GetDataToJson ();
		bool isError = true;
		if (json != null && json.GetField ("API_STATE") != null) {
			isError = false;
		}

        if (!isError) {
            // The tutorial progress request, when one is needed, must finish before the
            // achievement window opens.
            CheckTutorialProgressState();
            while (isTutorialProgressCheck) yield return 0;

            JSONObject jsonAchievementData = json.GetField("achievement_data");


			// The reward window opens only for a non-empty achievement block.
			if (jsonAchievementData != null && jsonAchievementData.Count > 0 ) {
				yield return StartCoroutine(SingletonMonoBehaviourScript<GameManager.SystemWindowManagerScript>.instance.CoOpenWindowGetScenarioClearReward(jsonAchievementData));
			}
		}
		bApiEnd = true;
	}

	/// <summary>
	/// Starts the interrupt API; GetEndAPIProcessTouch reports when it has loaded.
	/// </summary>
	public void APIProcessTouch () {
		StartCoroutine (APIPara.Interrupt());
	}

	public bool GetEndAPIProcessTouch () {
		return this.APIPara.IsAPILoadEnd();
	}





	/// <summary>
	/// bApiEnd is the completion flag of APITouchEnd, and bAddFade records that the farewell faded
	/// out from portrait.
	/// </summary>
	private bool bApiEnd = false;
	private bool bAddFade = false;

	private void End ()
	{
		
		// Returns without tearing anything down while an affection effect runs.
		if (!InputCheck ()) {
			return;
		}
		


		// The character camera's projection is turned off around EndTouch and turned on again
		// after the character data is cleaned.
		GameObject.Find ("CharaCamera").GetComponent<Live2DCamera>().SetProjection(false);

		SingletonMonoBehaviourScript<CharacterManager>.instance.EndTouch ();

		if (SingletonMonoBehaviourScript<GameManager.ScreenManagerScript>.instance != null) {
			SingletonMonoBehaviourScript<GameManager.ScreenManagerScript>.instance.Orientation = ScreenOrientation.Landscape;
		}


		GameObject temp = GameObject.Find ("CharacterManager");
		if (temp != null) {
			temp.GetComponent<CharacterManager> ().CleanData ();
		}
		temp = GameObject.Find ("CharaCamera");
		if (temp != null) {
			temp.GetComponent<Live2DCamera> ().SetProjection (true);
		}

		TouchScrMan.bCPMode = false;

	}



	/// <summary>
	/// タッチトリガー
	/// </summary>
	public void TouchAction (string str)
	{
		// Input is ignored while the item window is open, during the level-up sequence or while it
		// is pending, behind the input block, and outside touch mode.
		if( windowItem_Manager.IsOpenWindow ){
			return;
		}
		
		if ( LoveEffectFlag ) {
			return;
		}
		
		if ( bLoveLevelUP ) {
			return;
		}
		
		if (bTouchIoBlock) {
			return;
		}

		if (eProgreMode == MODE_TYPE.TouchMode) {

			//操作判定
			if(!StartStaminaConsumption (iConsumptionStamina, true)){
				return;
			}


			Vector3 effectpos = Vector3.zero;
			// The effect position comes from the last touch that began this frame, converted to
			// the camera's local space. With no such touch it stays at zero, and an active fade
			// stops the scan.
			foreach(Touch touch in Input.touches) {
				
				//フェードを勘案
				if(  SingletonMonoBehaviourScript<GameManager.ScreenFadeManagerScript>.instance.CheckFade () ){
					break;
				}

				
				switch (touch.phase) {
				case TouchPhase.Began:
					if (touchEffectTargetCamera != null && touchEffecttTargetPanel != null) {
						Vector3 TouchPos = touchEffectTargetCamera.ScreenToWorldPoint (touch.position);
						effectpos = touchEffectTargetCamera.transform.InverseTransformPoint (TouchPos);
					}
					
					break;
				case TouchPhase.Ended:
					break;
				}
			}



			// SetReactionKey raises the touch count, so count minus one is this touch's zero-based
			// index, and taking it modulo the slot count cycles the slots. For example, the fourth
			// touch with three slots uses slot 0; the list must not be empty.
			bool dropflag = SetReactionKey ("touch", str);
			// このタッチのスロットのアイテムを回す
			List<GameManager.stSlotParameters> slotList = SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.SlotParametersList;
			this.GetComponent<TouchCampaignSlotViewScript> ().SetSlotParameters (slotList [(SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.TouchCount - 1) % slotList.Count], effectpos);
		
			//スコアUI
			int point = this.APIPara.GetUpPoint ();

			int score = this.GetEffectID (point);
		
		
			//エフェクト表示
			PlayEffect (score, effectpos.x, effectpos.y);
			// If the earned points will fill the gauge, the stamina max and level are captured
			// now, before the animation, and bLoveLevelUP blocks further touches.
			if (HeroinePar.CpPoint + point >= HeroinePar.LovePointMax && !isLevelUpEffect ()) {
				PreLifeMaxPoint = SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.ActionPointMax;
				PreLevel = HeroinePar.CpLevel;

				bLoveLevelUP = true;
			}
		

			this.GetComponent<Scene_TouchPointControl> ().Set (point, effectpos.x, effectpos.y);

			if (!dropflag) {
				StartCoroutine (StartReaction (MODE_TYPE.TouchReaction));
			} else {
				StartCoroutine (StartDropVoiceEffect (MODE_TYPE.DropEffect, MODE_TYPE.TouchReaction));
			}
		
		
			ObjUiTouchable.SetActive (false);
			ObjScaleScroll.SetActive(false);

			for (int i = 0; i < oTouchButton.Length; i++) {
				oTouchButton [i].SetActive (false);
			}
		
		
		
			// Scores 0, 1 and 2 select sound entries 5, 4 and 3.
			int voiceNo = 3;	//弱
		
			if (score == 0) {
				voiceNo = 5;	//強
			} else if (score == 1) {
				voiceNo = 4;	//中
			} else if (score == 2) {
				voiceNo = 3;	//弱
			}

		
			SoundManager.GetInstance ().PlaySE (GameManager.defineManagerScript.SEResourcePath [voiceNo], 1);


			// The frame counter is reset, and the stamina button stays hidden until GotoTouchMode
			// shows it again.
			WaitCount = 0;
			windowItem_Manager.SetStaminaButton (false);

		}

	}
	
	
	/// <summary>
	/// 移動ボタンのトリガー
	/// </summary>
	public void OnClickMoveButton ()
	{
		
		if (!InputCheck ()) {
			return;
		}
		
		// Leaving enters FarewellReactionWait, which Update turns into the end talk after three
		// frames.
		if (eProgreMode == MODE_TYPE.TouchMode) {
			//SE
			SoundManager.GetInstance().PlaySE (GameManager.defineManagerScript.SEResourcePath [0], 1);
			//内部的なモード切替
			ChangeProgreMode (MODE_TYPE.FarewellReactionWait);

			//UI設定切替
			SetUiMode (false);
			ObjUiTouchable.SetActive (false);
			ObjScaleScroll.SetActive (false);
		}
	}
	
	/// <summary>
	///  会話スタートボタン
	/// </summary>
	public void StartScriptEnd()
	{
		// A talk costs the same stamina as a touch, and touch_type 5 marks it for the collection
		// count.
		if (eProgreMode == MODE_TYPE.TouchMode) {	
			
			//体力減少
			if(!StartStaminaConsumption (iConsumptionStamina, false)){
				return;
			}
			//SE
			SoundManager.GetInstance ().PlaySE (GameManager.defineManagerScript.SEResourcePath [3], 1);
			ChangeProgreMode (MODE_TYPE.TalkReactionWait);
			
			ObjUiTouchable.SetActive (false);
			ObjScaleScroll.SetActive(false);
			for (int i = 0; i < oTouchButton.Length; i++) {
				oTouchButton [i].SetActive (false);
			}
			
			WaitCount = 0;
			touch_type = 5;
		}
	}

	/// <summary>
	/// Destination read by InterruptWait; the item, shop and detail handlers and a resume in touch
	/// mode set it.
	/// </summary>
	private NEXT_MODE eGoShop;

	/// <summary>
	/// アイテムボタン押下
	/// </summary>
	public void ClickItemButton ()
	{
		
		if (!InputCheck ()) {
			return;
		}

		
		if (eProgreMode == MODE_TYPE.TouchMode) {	
			
			
			// The screen is fully faded before the interrupt API starts, and InterruptWait changes
			// scene once the API loads.
			SingletonMonoBehaviourScript<GameManager.ScreenFadeManagerScript>.instance.FadeSet (1.0f);
			eGoShop = NEXT_MODE.GO_ITEM;
			StartCoroutine (APIPara.Interrupt());
			ChangeProgreMode (MODE_TYPE.InterruptWait);
		}
	}



	/// <summary>
	/// ショップボタン押下
	/// </summary>
	public void ClickShopButton ()
	{

		if (!InputCheck ()) {
			return;
		}
		
		// Unlike the item and detail buttons, this acts only from Wait.
		if (eProgreMode == MODE_TYPE.Wait) {
			SingletonMonoBehaviourScript<GameManager.ScreenFadeManagerScript>.instance.FadeSet (1.0f);
			eGoShop = NEXT_MODE.GO_SHOP;
			StartCoroutine (APIPara.Interrupt());
			ChangeProgreMode (MODE_TYPE.InterruptWait);
		}
	}


	/// <summary>
	/// 詳細
	/// </summary>
	public void ClickDetail ()
	{
		
		if (!InputCheck ()) {
			return;
		}
		
		if (eProgreMode == MODE_TYPE.TouchMode) {
		
			SingletonMonoBehaviourScript<GameManager.ScreenFadeManagerScript>.instance.FadeSet (1.0f);
			SoundManager.GetInstance ().PlaySE (GameManager.defineManagerScript.SEResourcePath [0], 1);
			eGoShop = NEXT_MODE.GO_DETAIL;
			StartCoroutine (APIPara.Interrupt());
			ChangeProgreMode (MODE_TYPE.InterruptWait);
		}
	}

	/// <summary>
	/// スタミナ消費開始
	/// </summary>
	private bool StartStaminaConsumption (int val, bool seplay = true)
	{
		// Example: 5 stamina and a cost of 1 leave 4, which is stored at once and then shown by
		// the effect. A stamina of 0, or a cost above the current value, fails; landscape then
		// opens the stamina item window, any other orientation a system window, and the caller
		// stops.
		StaminaMax = SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.ActionPointMax;
		StaminaNow = SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.ActionPoint;
		StaminaEnd = StaminaNow - val;

		if (StaminaNow > 0 && StaminaEnd >= 0) {
			StaminEffectFlag = true;
			SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.ActionPoint = StaminaEnd;
		} else {
			if (SingletonMonoBehaviourScript<GameManager.ScreenManagerScript>.instance.Orientation == ScreenOrientation.Landscape ||
			    SingletonMonoBehaviourScript<GameManager.ScreenManagerScript>.instance.Orientation == ScreenOrientation.LandscapeLeft ||
			    SingletonMonoBehaviourScript<GameManager.ScreenManagerScript>.instance.Orientation == ScreenOrientation.LandscapeRight) {
				NotingStamina ();
			} else {
				StartCoroutine (ColNotingStamina ());
			}
			return false;
		}
		return true;
	}

	/// <summary>
	/// スタミナ回復
	/// </summary>
	private void StaminaRecovery ()
	{
		// At or above the max, the timer's end flag is cleared and stamina stays the same. Below
		// it, one point is added, and the timer restarts with 600 while stamina is still below the
		// max.
		int point = SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.ActionPoint;
		if (point >= SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.ActionPointMax) {
			SingletonMonoBehaviourScript<GameManager.RecoveryTimerManager>.instance.CountEnd = false;
		} else {
			point++;
		}
		SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.ActionPoint = point;
		ObjLifePoit.GetComponent<CreateGraphicFontNumberObjectForNGUIScript> ().ValueForInt = point;

		if (point < SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.ActionPointMax) {
			SingletonMonoBehaviourScript<GameManager.RecoveryTimerManager>.instance.SetObject (ObjUiTimer);
			SingletonMonoBehaviourScript<GameManager.RecoveryTimerManager>.instance.SetTimer (600);
		}
	}

	/// <summary>
	/// スタミナ消費演出
	/// </summary>
	private void UpdateStaminaConsumptionProduction ()
	{
		// With one wait frame and one effect frame, the effect finishes on the third call, when
		// NowFrame 3 exceeds 2. The widgets then show the new values and the flag clears.
		if (StaminEffectFlag) {
			int waitFrame = 1;
			int effectFrame = 1;
			NowFrame++;
			if (waitFrame > NowFrame) {
				return;
			}

			if (waitFrame + effectFrame < NowFrame) {
				NowFrame = 0;
				StaminEffectFlag = false;
				ObjLifePointMax.GetComponent<CreateGraphicFontNumberObjectForNGUIScript> ().ValueForInt = StaminaMax;
				ObjLifePoit.GetComponent<CreateGraphicFontNumberObjectForNGUIScript> ().ValueForInt = StaminaEnd;
				// The recovery timer starts when this spend took stamina from full to one below
				// the max.
				if (StaminaEnd == StaminaMax - 1) {
					SingletonMonoBehaviourScript<GameManager.RecoveryTimerManager>.instance.SetTimer (600);
				}
				SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.ActionPoint = StaminaEnd;
			}
		}
	}

	/// <summary>
	/// 親愛度ポイント加算開始
	/// </summary>
	private void LovePointCheck (int val)
	{
		// Zero or negative gains do nothing. Example: CpPoint 95, LovePointMax 100 and a gain of 8
		// cap the gauge end at 100 and add 5 to the gauge, while the total still adds 8.
		// bLoveLevelUP is set because isLevelUpEffect returns false.
		if (val > 0) {
			PointUpEffectFlag = true;
			LovePointMax = HeroinePar.LovePointMax;
			LovePointNow = HeroinePar.CpPoint;
			LovePointEnd = LovePointNow + val;
			LoveNowAdd = val;

			if (LovePointEnd >= LovePointMax) {
				LovePointEnd = LovePointMax;
				LoveNowAdd = LovePointMax - LovePointNow;
				if (!isLevelUpEffect ()) {
					bLoveLevelUP = true;
				} else {
					bLoveLevelUP = false;
				}
			}

			LoveTotalAdd = val;
			LoveNowFrame = 0;
			EffectMan.Play (Scene_TouchEffect.TOUCH_EFFECT.POINTUP);
		}
	}

	/// <summary>
	/// 親愛度ポイント加算演出
	/// </summary>
	private void UpdateLovePintProduction (GameObject objbar)
	{
		if (ObjLovePoint == null) {
			return;
		}

		// Frames 1 to 19 interpolate, frame 20 matches neither branch, and frame 21 commits.
		// Example: from 95 adding 5, frame 10 has rate 0.5 and shows 97.
		if (PointUpEffectFlag) {
			float rate = 0f;
			int effectFrame = 20;
			int waitFrame = 0;
			LoveNowFrame++;

			if (effectFrame > LoveNowFrame) {
				rate = (float)LoveNowFrame / (float)effectFrame;
				objbar.GetComponent<CreateGraphicFontNumberObjectForNGUIScript> ().ValueForInt = (int)(LovePointNow + LoveNowAdd * rate);
				ObjLoveTotal.GetComponent<CreateGraphicFontNumberObjectForNGUIScript> ().ValueForLong = (long)(HeroinePar.CpPointTotal + LoveTotalAdd * rate);
				ObjLoveTotalLand.GetComponent<CreateGraphicFontNumberObjectForNGUIScript> ().ValueForLong = (long)(HeroinePar.CpPointTotal + LoveTotalAdd * rate);
			} else if (effectFrame + waitFrame < LoveNowFrame) {
				LoveNowFrame = 0;
				PointUpEffectFlag = false;
				objbar.GetComponent<CreateGraphicFontNumberObjectForNGUIScript> ().ValueForInt = LovePointEnd;
				// The committed values are written into HeroinePar. A full gauge then starts the
				// level-up: the mode becomes FavorabilityMAX, the level rises with the cap
				// applied, and ColLovePointMax runs with the API call.
				HeroinePar.CpPoint = LovePointEnd;
				HeroinePar.CpPointTotal += LoveTotalAdd;
				ObjLoveTotal.GetComponent<CreateGraphicFontNumberObjectForNGUIScript> ().ValueForLong = HeroinePar.CpPointTotal;
				ObjLoveTotalLand.GetComponent<CreateGraphicFontNumberObjectForNGUIScript> ().ValueForLong = HeroinePar.CpPointTotal;
				EffectMan.Stop (Scene_TouchEffect.TOUCH_EFFECT.POINTUP);

				if (HeroinePar.CpPoint == LovePointMax && !LovePointMaxStart) {
					if (!isLevelUpEffect ()) {
						ChangeProgreMode (MODE_TYPE.FavorabilityMAX);
						PlayEffect (0, Input.mousePosition.x, Input.mousePosition.y);
						PreLevel = HeroinePar.CpLevel;
						HeroinePar.CpLevel += 1;
						if (HeroinePar.CpLevel >= CAMPAGIN_LEVEL_MAX) {
							HeroinePar.CpLevel = CAMPAGIN_LEVEL_MAX;
						}
						StartCoroutine (ColLovePointMax (true));
					}
				} else {
					ObjLovePoint.GetComponent<CreateGraphicFontNumberObjectForNGUIScript> ().ValueForInt = LovePointEnd;
					EffectMan.Stop (Scene_TouchEffect.TOUCH_EFFECT.POINTUP);
				}
			}
		}
	}

	/// <summary>
	/// 親愛度最大時の演出
	/// </summary>
	private IEnumerator ColLovePointMax (bool api)
	{
		// Runs one level step per pass and starts itself again until the displayed level and
		// stamina max reach the values the server returned. Input and buttons stay blocked
		// meanwhile.
		LoveEffectFlag = true;
		windowItem_Manager.SetStaminaButton (false);
		SetButtonsActive (false);

		// The point display counts up to 100 before the level-up effect.
		int end = 100;
		StartCoroutine (ColPointUpSync (end));
		while (!bEndPointUpSync) {
			yield return 0;
		}

		PlayEffect (0, Input.mousePosition.x, Input.mousePosition.y);

		// Only the first pass calls the API, and its refreshed max stamina becomes NextLifePoint.
		if (api) {
			StartCoroutine (APIPara.Interrupt ());
			while (!APIPara.IsAPILoadEnd ()) {
				yield return 0;
			}
			NextLifePoint = SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.ActionPointMax;
		}

		EffectMan.Play (Scene_TouchEffect.TOUCH_EFFECT.LEVELUP);
		SoundManager.GetInstance ().PlaySE (GameManager.defineManagerScript.SEResourcePath [15], 1);
		while (EffectMan.IsPlaying (Scene_TouchEffect.TOUCH_EFFECT.LEVELUP)) {
			yield return 0;
		}

		bool bLifeUp = false;
		// PreLevel is raised first. Going past CAMPAGIN_LEVEL_MAX sets maxUpFlag, which skips the
		// level display and the level-up window.
		PreLevel += 1;
		bool maxUpFlag = false;
		if (PreLevel > CAMPAGIN_LEVEL_MAX) {
			PreLevel = CAMPAGIN_LEVEL_MAX;
			maxUpFlag = true;
		}

		if (!maxUpFlag) {
			ObjLoveLevel.GetComponent<CreateGraphicFontNumberObjectForNGUIScript> ().ValueForInt += 1;
		}

		yield return new WaitForSeconds (0.8f);
		EffectMan.Stop (Scene_TouchEffect.TOUCH_EFFECT.LEVELUP);

		// The character name table is indexed by the character type plus 2.
		int charanameID = (int)tTouchCharaID + 2;
		string charaname = GameManager.defineManagerScript.TargetCharacterNameString [charanameID];
		int next_level = PreLevel;
		int scenario_level = next_level;

		// Example: with a captured max stamina of 20, level 11 or above passes the test against 20
		// minus 10 and allows the max-stamina window.
		if (next_level > PreLifeMaxPoint - 10) {
			bLifeUp = true;
		}

		if (SingletonMonoBehaviourScript<TutorialWindowManagerScript>.instance.OpenWindowFirstForTutorial (GameManager.TutorialFlgType.tut_003)) {
			while (SingletonMonoBehaviourScript<TutorialWindowManagerScript>.instance.isOpend) {
				yield return 0;
			}
		}

		string word = string.Empty;
		// Levels up to CAMPAGIN_SSCENARIO_MAX also announce the unlocked campaign scenario,
		// numbered by the level.
		if (scenario_level <= CAMPAGIN_SSCENARIO_MAX) {
			word = string.Format ("{0}の胸キュンレベルが{1}に上がりました\nキャンペーンシナリオ {2}話が開放されました", charaname, next_level, scenario_level);
		} else if (!maxUpFlag) {
			word = string.Format ("{0}の胸キュンレベルが{1}に上がりました", charaname, next_level);
		}

		if (!maxUpFlag) {
			SingletonMonoBehaviourScript<GameManager.SystemWindowManagerScript>.instance.OpenWindow ("胸キュンレベルアップ", word, GameManager.SetButtonID.OK_BUTTON);
			while (SingletonMonoBehaviourScript<GameManager.SystemWindowManagerScript>.instance.GetButtonID () != GameManager.ButtonID.OK) {
				yield return 0;
			}
			SingletonMonoBehaviourScript<GameManager.SystemWindowManagerScript>.instance.CloseWindow ();
		}

		// Shown only when the server raised max stamina and bLifeUp holds. The widget shows one
		// point more and PreLifeMaxPoint advances by one, so repeated passes step toward
		// NextLifePoint.
		if (PreLifeMaxPoint < NextLifePoint) {
			if (bLifeUp) {
				int now = PreLifeMaxPoint;
				int next = PreLifeMaxPoint + 1;
				SingletonMonoBehaviourScript<GameManager.TextAdvManagerScript>.instance.LoginBonusWindowForActionPointScript.OpenWindow (now, next);
				ObjLifePointMax.GetComponent<CreateGraphicFontNumberObjectForNGUIScript> ().ValueForInt = next;
				while (SingletonMonoBehaviourScript<GameManager.TextAdvManagerScript>.instance.LoginBonusWindowForActionPointScript.IsOpen) {
					yield return 0;
				}
				PreLifeMaxPoint += 1;
			}
		}

		SingletonMonoBehaviourScript<GameManager.SystemWindowManagerScript>.instance.OpenWindow ("体力回復", "体力を10回復しました", 100, 100);
		while (SingletonMonoBehaviourScript<GameManager.SystemWindowManagerScript>.instance.GetButtonID () != GameManager.ButtonID.OK) {
			yield return 0;
		}
		SingletonMonoBehaviourScript<GameManager.SystemWindowManagerScript>.instance.CloseWindow ();

		// The sequence is done when both stamina max and level have caught up: the UI is hidden,
		// the gauge maximum shown, the flags cleared and the farewell entered. Otherwise the gauge
		// resets to 0 and stamina shows 10 more, or the stored max when that max is below 30, and
		// another pass runs without the API.
		if (PreLifeMaxPoint >= NextLifePoint && PreLevel >= HeroinePar.CpLevel) {
			SetUiMode (false);
			ObjLoveNext.GetComponent<CreateGraphicFontNumberObjectForNGUIScript> ().ValueForInt = HeroinePar.LovePointMax;
			ChangeProgreMode (MODE_TYPE.FarewellReactionWait);
			LoveEffectFlag = false;
			bLoveLevelUP = false;
		} else {
			end = LovePointMax;
			ObjLovePoint.GetComponent<CreateGraphicFontNumberObjectForNGUIScript> ().ValueForInt = 0;
			ObjLoveNext.GetComponent<CreateGraphicFontNumberObjectForNGUIScript> ().ValueForInt = end;
			ObjLifePoit.GetComponent<CreateGraphicFontNumberObjectForNGUIScript> ().ValueForInt += 10;
			if (PreLifeMaxPoint < 30) {
				ObjLifePoit.GetComponent<CreateGraphicFontNumberObjectForNGUIScript> ().ValueForInt = PreLifeMaxPoint;
			}
			ObjLifePointMax.GetComponent<CreateGraphicFontNumberObjectForNGUIScript> ().ValueForInt = PreLifeMaxPoint;
			StartCoroutine (ColLovePointMax (false));
		}
	}

	/// <summary>
	/// 親愛度ポイント表示の同期
	/// </summary>
	private IEnumerator ColPointUpSync (int end)
	{
		// Counts the point display from its current value to end in ten equal steps, one frame
		// each, and gives the total widgets the same step. Example: from 40 to 100 each step adds
		// 6, and the final write sets end exactly.
		bEndPointUpSync = false;
		float start = ObjLovePoint.GetComponent<CreateGraphicFontNumberObjectForNGUIScript> ().ValueForInt;
		float StartTotal = ObjLoveTotal.GetComponent<CreateGraphicFontNumberObjectForNGUIScript> ().ValueForInt;
		float fadd = (float)(end - start) / 10f;
		float count = 0f;

		while (count != 10f) {
			count++;
			start += fadd;
			StartTotal += fadd;
			ObjLoveTotal.GetComponent<CreateGraphicFontNumberObjectForNGUIScript> ().ValueForLong = Mathf.CeilToInt (StartTotal);
			ObjLoveTotalLand.GetComponent<CreateGraphicFontNumberObjectForNGUIScript> ().ValueForLong = Mathf.CeilToInt (StartTotal);
			ObjLovePoint.GetComponent<CreateGraphicFontNumberObjectForNGUIScript> ().ValueForInt = (int)start;
			// In a Unity coroutine a plain float yield waits one frame, not 0.1 seconds.
			yield return 0.1f;
		}

		ObjLovePoint.GetComponent<CreateGraphicFontNumberObjectForNGUIScript> ().ValueForInt = end;
		ObjLoveTotal.GetComponent<CreateGraphicFontNumberObjectForNGUIScript> ().ValueForLong = Mathf.CeilToInt (StartTotal);
		ObjLoveTotalLand.GetComponent<CreateGraphicFontNumberObjectForNGUIScript> ().ValueForLong = Mathf.CeilToInt (StartTotal);
		bEndPointUpSync = true;
	}

	/// <summary>
	/// 体力不足ウインドウ
	/// </summary>
	private IEnumerator ColNotingStamina ()
	{
		// Enters SystemWindow from touch mode, waits for OK, closes the window and returns to
		// touch mode.
		ChangeProgreMode (MODE_TYPE.SystemWindow);
		SingletonMonoBehaviourScript<GameManager.SystemWindowManagerScript>.instance.OpenWindow ("体力がありません。\nアイテムを使用してください。", GameManager.SetButtonID.OK_BUTTON);
		GameManager.ButtonID buttonID = GameManager.ButtonID.Empty;
		while (buttonID != GameManager.ButtonID.OK) {
			buttonID = SingletonMonoBehaviourScript<GameManager.SystemWindowManagerScript>.instance.GetButtonID ();
			yield return 0;
		}
		SingletonMonoBehaviourScript<GameManager.SystemWindowManagerScript>.instance.CloseWindow ();
		ChangeProgreMode (MODE_TYPE.TouchMode);
	}

	/// <summary>
	/// 体力不足時のアイテム使用画面
	/// </summary>
	private void NotingStamina ()
	{
		// The input block switches to Wait before the stamina item window opens.
		SetIoBlock (true);
		windowItem_Manager.IsHaveStamina ();
		windowItem_Manager.IsHaveCampaignItem ();
		windowItem_Manager.OpneWindowUseItem (Scene_LocationWindowItem.ITEM_TYPE.STAMINA, true, GameManager.CharacterType.Haruka);
	}

	/// <summary>
	/// タッチモードへ移行
	/// </summary>
	private void GotoTouchMode ()
	{
		// Restores the touchable UI, the scale bar, the body-part buttons and the stamina button
		// that were hidden during a reaction.
		ObjUiTouchable.SetActive (true);
		ObjScaleScroll.SetActive (true);
		ChangeProgreMode (MODE_TYPE.TouchMode);
		windowItem_Manager.SetStaminaButton (true);
		for (int i = 0; i < oTouchButton.Length; i++) {
			oTouchButton [i].SetActive (true);
		}
	}

	/// <summary>
	/// UI表示切り替え
	/// </summary>
	private void SetUiMode (bool flag)
	{
		// true shows the touch UI with the touch-landscape message window, and false hides it for
		// a scenario. The character's current position is stored as the base for the move buttons,
		// and the camera projection is off while the touch UI is up.
		if (flag) {
			AdvUiMessageWindow.SetWindowMode (AdvUiMessageWindow.WindowMode.TouchLandscape);
		} else {
			AdvUiMessageWindow.SetWindowMode (AdvUiMessageWindow.WindowMode.Normal);
		}
		TouchScrMan.ModeFlag = flag;
		ObjUiMain.SetActive (flag);
		SingletonMonoBehaviourScript<CharacterManager>.instance.SetTouchDisp (flag);
		if (CharamMan && oCharaLive2d) {
			vCharaBasePos = oCharaLive2d.GetComponent<LAppModelProxy> ().GetLocalPosition ();
		}
		GameObject.Find ("CharaCamera").GetComponent<Live2DCamera> ().SetProjection (!flag);
	}

	/// <summary>
	/// 体力回復アイテムボタン
	/// </summary>
	public void OnClicLifeItmeUsed ()
	{
		if (!InputCheck ()) {
			return;
		}
		if (eProgreMode != MODE_TYPE.TouchMode) {
			return;
		}
		UseItem ();
	}

	private void UseItem ()
	{
		SetIoBlock (true);
		// The stamina window is offered when the player has either stamina or campaign items;
		// otherwise the empty variant opens.
		if (SingletonMonoBehaviourScript<GameManager.ScreenManagerScript>.instance.Orientation == ScreenOrientation.Landscape ||
		    SingletonMonoBehaviourScript<GameManager.ScreenManagerScript>.instance.Orientation == ScreenOrientation.LandscapeRight ||
		    SingletonMonoBehaviourScript<GameManager.ScreenManagerScript>.instance.Orientation == ScreenOrientation.LandscapeLeft) {
			bool haveItem = windowItem_Manager.IsHaveStamina ();
			bool haveCampaignItem = windowItem_Manager.IsHaveCampaignItem ();
			if (!haveItem) {
				haveItem = haveCampaignItem;
			}
			Scene_LocationWindowItem.ITEM_TYPE type = Scene_LocationWindowItem.ITEM_TYPE.STAMINA;
			if (!haveItem) {
				type = Scene_LocationWindowItem.ITEM_TYPE.NON_STAMINA;
			}
			windowItem_Manager.OpneWindowUseItem (type, false, GameManager.CharacterType.Haruka);
		}
	}

	/// <summary>
	/// プレゼントボタン
	/// </summary>
	public void OnClicAmuletItmeUsed ()
	{
		if (!InputCheck ()) {
			return;
		}
		if (eProgreMode != MODE_TYPE.TouchMode) {
			return;
		}
		PresentGift ();
	}

	private void PresentGift ()
	{
		SetIoBlock (true);
		// Stamina max and level are captured before the present, as the baseline for the level-up
		// check after it.
		PreLifeMaxPoint = SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.ActionPointMax;
		PreLevel = HeroinePar.CpLevel;
		bool haveItem = windowItem_Manager.IsHavePresent (tTouchCharaID);
		bool haveCampaignItem = windowItem_Manager.IsHaveCampaignItem ();
		if (!haveItem) {
			haveItem = haveCampaignItem;
		}
		Scene_LocationWindowItem.ITEM_TYPE type = Scene_LocationWindowItem.ITEM_TYPE.PRESENT;
		if (!haveItem) {
			type = Scene_LocationWindowItem.ITEM_TYPE.NON_PRESENT;
		}
		windowItem_Manager.OpneWindowUseItem (type, false, tTouchCharaID);
	}

	/// <summary>
	/// キャラ上移動
	/// </summary>
	public void OnCharaMoveUp ()
	{
		if (!InputCheck ()) {
			return;
		}
		if (eProgreMode == MODE_TYPE.TouchMode) {
			// Offsets are applied to vCharaBasePos, not added to the current position. Example:
			// from 3.5 a step reaches 4 and moves; the next step would reach 4.5, so it is clamped
			// to 4 and only the limit sound plays.
			Vector3 pos = vCharaBasePos;
			MoveAdd += MoveOff;
			if (MoveMax < MoveAdd) {
				MoveAdd = MoveMax;
				SclBarColor = 40;
				SoundManager.GetInstance ().PlaySE (GameManager.defineManagerScript.SEResourcePath [1], 1);
			} else {
				SoundManager.GetInstance ().PlaySE (GameManager.defineManagerScript.SEResourcePath [0], 1);
				pos.y = pos.y + MoveAdd;
				SclBarColor = 40;
				ObjScalePlus.GetComponent<UISprite> ().alpha = 1f;
				oCharaLive2d.GetComponent<LAppModelProxy> ().SetPosition (pos);
			}
		}
	}

	/// <summary>
	/// キャラ下移動
	/// </summary>
	public void OnCharaMoveDown ()
	{
		if (!InputCheck ()) {
			return;
		}
		if (eProgreMode == MODE_TYPE.TouchMode) {
			// The lower limit is -MoveMin: from -0.5 a step reaches -1 and moves, and the next
			// step clamps to -1 without moving.
			Vector3 pos = vCharaBasePos;
			MoveAdd -= MoveOff;
			if (-MoveMin > MoveAdd) {
				MoveAdd = -MoveMin;
				SclBarColor = 40;
				SoundManager.GetInstance ().PlaySE (GameManager.defineManagerScript.SEResourcePath [1], 1);
			} else {
				SoundManager.GetInstance ().PlaySE (GameManager.defineManagerScript.SEResourcePath [0], 1);
				pos.y = pos.y + MoveAdd;
				SclBarColor = 40;
				ObjScaleMinus.GetComponent<UISprite> ().alpha = 1f;
				oCharaLive2d.GetComponent<LAppModelProxy> ().SetPosition (pos);
			}
		}
	}

	public void ResetMovePos ()
	{
		// The next move button step then starts from the base position.
		MoveAdd = 0f;
	}

	/// <summary>
	/// キャラ拡大率変更
	/// </summary>
	private void CharaScaleChange (float val)
	{
		// Shifts the scroll bar by val and applies the same bar-to-scale path as
		// ScaleScrollValChage, without the alpha change.
		ObjScaleScroll.GetComponent<UIScrollBar> ().value += val;
		cTouchInput.SetParam (ObjScaleScroll.GetComponent<UIScrollBar> ().value);
		if (oCharaLive2d != null) {
			float fScaleSyncKyara = fCharaBaseScale * cTouchInput.GetScale2 () * -1;
			oCharaLive2d.GetComponent<LAppModelProxy> ().SetScale (fScaleSyncKyara);
		}
	}

	/// <summary>
	/// アイテムウインドウを閉じる
	/// </summary>
	public void OnClicCloseItemWindow ()
	{
		SoundManager.GetInstance ().PlaySE (GameManager.defineManagerScript.SEResourcePath [12], 1);
		windowItem_Manager.CloseWindowUseItem ();
	}

	/// <summary>
	/// 入力ブロック切り替え
	/// </summary>
	public void SetIoBlock (bool flag)
	{
		// Blocking enters Wait. Releasing returns to touch mode unless the mode is
		// FavorabilityMAX, where the level-up sequence picks the next mode.
		bTouchIoBlock = flag;
		oTouchBlock.SetActive (flag);
		if (!flag) {
			if (eProgreMode != MODE_TYPE.FavorabilityMAX) {
				ChangeProgreMode (MODE_TYPE.TouchMode);
			}
		} else {
			ChangeProgreMode (MODE_TYPE.Wait);
		}
	}

	/// <summary>
	/// Each button sends a fixed part string; button 05 sends the first left-arm key, which
	/// SetReactionKey handles like every arm key.
	/// </summary>
	public void onClicTouchButton01 ()
	{
		this.TouchAction ("head");
	}

	public void onClicTouchButton02 ()
	{
		this.TouchAction ("face");
	}

	public void onClicTouchButton03 ()
	{
		this.TouchAction ("torso");
	}

	public void onClicTouchButton04 ()
	{
		this.TouchAction ("foot");
	}

	public void onClicTouchButton05 ()
	{
		this.TouchAction ("arm_l_a");
	}

	private bool isLevelUpEffect ()
	{
		// Returns false, so the level-up checks in TouchAction, LovePointCheck and
		// UpdateLovePintProduction go ahead.
		bool flag = false;
		return flag;
	}

	void OnApplicationPause(bool pauseStatus) {
		// Pausing clears any pending restart. Resuming in touch mode reloads through InterruptWait
		// with GO_RELOAD, the end and farewell modes do nothing, and in any other mode the next
		// ChangeProgreMode call becomes a restart.
		if (pauseStatus) {
			mReStartFlag = false;
		} else {
			if (eProgreMode == MODE_TYPE.TouchMode) {
				eGoShop = NEXT_MODE.GO_RELOAD;
				StartCoroutine (APIPara.Interrupt());
				ChangeProgreMode (MODE_TYPE.InterruptWait);
			} else if(eProgreMode == MODE_TYPE.End ||
				eProgreMode == MODE_TYPE.EndWait ||
				eProgreMode == MODE_TYPE.FarewellReaction ||
				eProgreMode == MODE_TYPE.FarewellReactionWait) {
				//リスタート除外
			} else {
				mReStartFlag = true;
			}
		}
	}

	/// <summary>
	/// 初期化時の図鑑UI初期化
	/// </summary>
	/// <param name="reaction_count_detail">Reaction_count_detail.</param>
	private void CollectionUISet (JSONObject reaction_count_detail) {
		// Keys 3 to 7 map to collection types 0 to 4 and count as complete at exactly 3. Key 8 is
		// talk type 5, counted per location and complete at exactly 2; complete types switch their
		// collection button, and keys must parse as integers.
		string charaname = "not";

		int maxnum = 3;
		int maxnum2 = 2;
		bool flag = false;

		for (int i = 0; i < reaction_count_detail.Count; i++) {
			int tyoeID = -1;
			int count = 0;
			JSONObject json = reaction_count_detail [i];
			int getKey = int.Parse (reaction_count_detail.keys [i]);

			flag = false; //default
			switch (getKey) {
			case 3:
				tyoeID = 0;
				count = (int)json.GetField (charaname).n;
				APIPara.SetDetailCount (tyoeID, count);
				if (count == maxnum) {
					flag = true;
				}
				break;
			case 4:
				tyoeID = 1;
				count = (int)json.GetField (charaname).n;
				APIPara.SetDetailCount (tyoeID, count);
				if (count == maxnum) {
					flag = true;
				}
				break;
			case 5:
				tyoeID = 2;
				count = (int)json.GetField (charaname).n;
				APIPara.SetDetailCount (tyoeID, count);
				if (count == maxnum) {
					flag = true;
				}
				break;
			case 6:
				tyoeID = 3;
				count = (int)json.GetField (charaname).n;
				APIPara.SetDetailCount (tyoeID, count);
				if (count == maxnum) {
					flag = true;
				}
				break;
			case 7:
				tyoeID = 4;
				count = (int)json.GetField (charaname).n;
				APIPara.SetDetailCount (tyoeID, count);
				if (count == maxnum) {
					flag = true;
				}


				break;
			case 8:
				// The location count is read only when the response has a field for the current
				// location.
				string name = GameManager.defineManagerScript.LocationKey[(int)SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.LocationID] ;
				tyoeID = 5;
				if (json.GetField (name) != null) {
					count = (int)json.GetField (name).n;
					APIPara.SetDetailCount (tyoeID, count);
					if (count == maxnum2) {
						flag = true;
					}


				}

				break;
			}


			if (flag) {
				this.TouchScrMan.ChangeCollectionTouchButton (tyoeID);

			}

		}

	}

	/// <summary>
	/// タッチ図鑑使用時のUI描画
	/// </summary>
	private void CollectionUISet () {
		// Runs only for a new reaction after a touch or talk has set touch_type, and here the
		// thresholds compare with at-least. touch_type returns to -1 so the same touch is not
		// counted twice.
		if (APIPara.IsNewTouch () && touch_type != -1) {
			int pointnum = APIPara.AddDetailCount(touch_type);
			int maxnum = 3;
			int maxnum2 = 2;
			if( touch_type == 5 ) {
				if (pointnum >= maxnum2) {
					this.TouchScrMan.ChangeCollectionTouchButton (touch_type);
				}
			} else {
				if (pointnum >= maxnum) {
					this.TouchScrMan.ChangeCollectionTouchButton (touch_type);
				}
			}
			touch_type = -1;
		}


	}

	/// <summary>
	/// Clears the flag before calling ChangeProgreMode, so the nested call is not diverted again,
	/// and stores the requested mode for ReStartWait.
	/// </summary>
	private bool ReRodeCheck (MODE_TYPE mode) {
		if (mReStartFlag) {
			mReStartFlag = false;

			ChangeProgreMode (MODE_TYPE.ReStart);
			tReStartMode = mode;
			return true;
		}

		return false;
	}




	#region Tutorial
	/// <summary>
	/// True while the tutorial request runs; APITouchEnd waits on it.
	/// </summary>
	private bool isTutorialProgressCheck = false;
	// チュートリアル進行状態
	GameManager.TutorialProgressState tutorialProgressState;
	/// <summary>
	/// チュートリアル進行状態をサーバーデータにセット
	/// </summary>
	/// <param name="json">JSON.</param>
	private void SetTutorialProgressState(JSONObject json) {
		// The tutorial field arrives as a string and is parsed into the progress enum; the
		// first-location-move state grays the menu.
		JSONObject player_data = json.GetField ("player_data");
		tutorialProgressState = (GameManager.TutorialProgressState)int.Parse(player_data.GetField("tutorial").str);

		if (tutorialProgressState == GameManager.TutorialProgressState.FirstLocationMove) {
			this.GrayDownMenuButton ();
		}
	}
	/// <summary>
	/// チュートリアル進行状態チェック
	/// </summary>
	private void CheckTutorialProgressState() {
		// Only the first-location-move state starts the request. Any other state leaves the flag
		// false, so the caller does not wait.
		isTutorialProgressCheck = false;

		// 場所移動チュートリアル完了
		// チュートリアルタッチモード
		if(tutorialProgressState == GameManager.TutorialProgressState.FirstLocationMove) {
			this.isTutorialProgressCheck = true;
		    StartCoroutine (APIRequestTutorialFirstTouchMode()); 
		}
	}

	// チュートリアルタッチモードAPIリクエスト
	private IEnumerator APIRequestTutorialFirstTouchMode() {
		// Sends the tutorial step value to the general endpoint and clears the wait flag once the
		// call completes, whether or not it succeeded.
		string url = "general/set_tutorial.php";
		System.Collections.Hashtable param = new System.Collections.Hashtable ();
		param.Add ("tutorial", 1300.ToString());
		SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.HttpAccessStart (url, param, GameManager.HttpAccessApiManagerScript.IndicatorViewType.DEFAULT);
		while (!SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.AccessCheck()) {
			yield return 0;
		}

		// サーバーチェック
		JSONObject json = SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.GetDataToJson ();
		bool isError = true;
		if (json != null && json.GetField ("API_STATE") != null) {
			isError = false;
		}
		if (!isError) {
			// 通信成功
			// 結果チェック
			CheckResultTutorialFirstTouchModeState(json);
		}
        isTutorialProgressCheck = false;
	}

	/// <summary>
	/// タッチモードチュートリアルリクエスト結果状態チェック
	/// </summary>
	private void CheckResultTutorialFirstTouchModeState (JSONObject json) {
		if (json.GetField ("API_STATE").str == GameManager.ErrorCode.OK.ToString ()) {
			// 成功
		}
	}
	#endregion
}
