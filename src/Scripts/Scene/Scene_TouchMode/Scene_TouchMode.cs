/*
 * Runs the touch-mode scene. The player spends action points to touch one heroine's body parts or
 * to start a talk, the server data held by APIPara picks the reaction script and the affection
 * gain, and animated counters show the gain and can start a level-up sequence. Start waits for
 * scenario data, item images and the fade-in, while APIReflectionUserInfo calls the start-touch
 * API, fills the player and character parameters and picks the first mode. Update then polls
 * eProgreMode every frame. Most mode changes go through ChangeProgreMode, which accepts a target
 * only from listed predecessor modes. Interrupt API calls are started on APIPara and then polled
 * with IsAPILoadEnd before the next mode is entered.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

// タッチモード
public class Scene_TouchMode : BaseClass.Scene_BaseScript<Scene_TouchMode>
{
	/// <summary>
	/// The wait modes increment WaitCount and act only when it exceeds this value, so after a reset
	/// to 0 they act on the third Update call (counts 1, 2, 3).
	/// </summary>
	private const int WaitCountMax = 2;					// 状態切り替え待ちカウント最大
	/// <summary>
	/// Number of Update frames the scale bar and its buttons stay at full alpha after a scale or
	/// move action, before SyncSclBarColor dims them.
	/// </summary>
	private const int SyncSclMax = 40;					// 拡大縮小バー表示カウント
	private const float SyncDefAlpha = 1f;				// 拡大縮小バー通常アルファ
	/// <summary>
	/// ColLovePointMax adds this to the displayed life value after a level-up, before the
	/// StaminaRecoveryMax check may overwrite it.
	/// </summary>
	private const int AddLifePoint = 10;				// レベルアップ時の体力回復量
	/// <summary>
	/// In ColLovePointMax, when the relevant maximum is below this value, the displayed life is set
	/// to that maximum. For example, with PreLifeMaxPoint 25 the display shows 25 whatever was
	/// added before.
	/// </summary>
	private const int StaminaRecoveryMax = 30;			// 体力表示上限

	/// <summary>
	/// Shared by TalkReactionWait, FarewellReactionWait and End. Code that enters one of these
	/// modes resets it to 0, so the frame delay starts fresh.
	/// </summary>
	private int WaitCount = 0;							// 状態切り替え待ちカウント

	// タッチ対象キャラの種類.
	private enum CharaID
	{
		/// <summary>
		/// Only the member names are used. StartReaction converts one with ToString, e.g. "hal",
		/// and passes it to the scenario as touch_chara.
		/// </summary>
		hal = 0,
		miy,
		sak,
        hib,
        kyo,
	}
	
	// タッチ可能場所の種類.
	public enum TOUCH_POINT_ID
	{
		HEAD = 0,
		FACE,
		TORSO,
		FOOT,
		ARM,
		NON,
	}

	// 進行状態
	private enum MODE_TYPE
	{
		Wait = 0,			// 待機中
		IntroJudgment,		// 導入判定
		IntroReaction,		// 導入リアクション
		TouchMode,			// タッチモード
		TouchReaction,		// タッチリアクション
		ScriptSetUp,		// スクリプトセットアップ
		ItemsUsed,			// アイテム使用
		TalkReaction,		// 会話リアクション
		TalkReactionWait,	// 会話リアクション待機
		CosplayReaction,	// コスプレリアクション
		FarewellReaction,	// お別れリアクション
		FarewellReactionWait,// お別れリアクション待ち
		FavorabilityRatingUp,// 好感度強制上げ
		FavorabilityMAX,	// 好感度最大
		InterruptWait,		// 中止待ち
		InterruptEndWait,	// 終了待ち
		SystemWindow,		// システムウィンドウ表示中
		Reward,				// 達成報酬
		RewardWait,			// 達成報酬待ち
		ReStart,			// 再開
		ReStartWait,		// 再開待ち
		End,				// 終了
		EndWait,			// 終了待ち
		DropEffect,			// ドロップエフェクト
		/// <summary>
		/// Non also means "no change". ChangeProgreMode never enters it, because its case leaves
		/// ChangeMode at Non, so only EndWait assigns it directly, to stop the Update switch.
		/// </summary>
		Non					// 非アクティブ
	}

    // 終わった後に飛ぶ先
	private enum NEXT_MODE
	{
		/// <summary>
		/// Read by InterruptWait once the interrupt API is done. The first three values leave for
		/// another scene; GO_RELOAD stays here and returns to TouchMode.
		/// </summary>
		GO_SHOP = 0,
		GO_ITEM,
		GO_DETAIL,
		GO_RELOAD,
	}
		
	/// <summary>
	/// Holds the mode that was requested when ReRodeCheck redirected to ReStart. ReStartWait
	/// requests it again after the interrupt API finishes.
	/// </summary>
	private MODE_TYPE tReStartMode = MODE_TYPE.Non;		// 再開復帰状態
	private MODE_TYPE eProgreMode = MODE_TYPE.Non;		// 進行状態
	/// <summary>
	/// While in ScriptSetUp, Update requests this mode and then resets it to Non.
	/// </summary>
	private MODE_TYPE tProgreModeNext = MODE_TYPE.Non;	// 次進行状態

	/// <summary>
	/// Points deducted by StartStaminaConsumption for each touch or talk.
	/// </summary>
	[SerializeField]
	private int iConsumptionStamina = 1;				// 消費行動力
	[SerializeField]
	private string sTouchCharaName = "hal";
	[SerializeField]
	private int iTouchLoveLevel = 1;				// 好感度レベル
	/// <summary>
	/// This field and the reaction-ID fields below are passed to the scenario by
	/// SetScriptParameters. SetReactionKey overwrites them before each reaction.
	/// </summary>
	[SerializeField]
	private string sTouchTalk = "start";
	[SerializeField]
	private string sTouchReactionID = "t01_0002";
	[SerializeField]
	private string sTouchReactionIDAdd = "t06_0002";
	[SerializeField]
	private GameObject ObjUiTimer = null;				// 行動力回復時間Obj
	[SerializeField]
	private GameManager.CharacterType tTouchCharaID =  GameManager.CharacterType.Haruka;		// タッチ対象キャラ

	[SerializeField]
	private float[] fTouchEndProbability = null;			// タッチタイム途中離脱割合

	// Obj系
	private GameObject AdvEng;
	/// <summary>
	/// Found by name in Start. AdvEng is assigned only in SetupTouchModeWindow, after the scenario
	/// data download, and until then Update skips its mode switch.
	/// </summary>
	private GameObject CharamMan;
	[SerializeField]
	GameObject ObjUiMain;					// UI全体のObj
	
	// Obj_UI系
	[SerializeField]
	private GameObject ObjLifePointMax = null;				// Lifepoint最大値ObjNUM
	[SerializeField]
	private GameObject ObjLifePoit = null;					// LifepointObjNUM
	[SerializeField]
	private GameObject ObjLoveLevel = null;					// 好感度レベルObjNUM
	[SerializeField]
	private GameObject ObjLovePoint = null;					// 好感度ポイントObjNUM
	[SerializeField]
	private GameObject ObjLoveNext = null;					// 好感度次ポイントObjNUM
	[SerializeField]
	private GameObject ObjLoveTotal = null;					// 獲得総好感度ビューObjNUM
    /// <summary>
    /// A second display of the total affection. Every place that writes ObjLoveTotal writes this
    /// one as well.
    /// </summary>
    [SerializeField]
    private GameObject ObjLoveTotalLand = null;					// 獲得総好感度ビューObjNUM

	/// <summary>
	/// SetButtonsActive toggles the BoxColliders of these four buttons, and GrayDownMenuButton
	/// tints three of them gray.
	/// </summary>
	[SerializeField]
	private GameObject TalkButton = null;				// トークボタン
	[SerializeField]
	private GameObject ItemButton = null;				// アイテムボタン
	[SerializeField]
	private GameObject MoveButton = null;				// 移動ボタン
	[SerializeField]
	private GameObject CollectionButton = null;				// タッチコレクション
	[SerializeField]
	private GameObject ItemUseButton = null;				// アイテム使用ボタン

	[SerializeField]
	private GameObject ObjUiTouchable = null;				// 拡大縮小ボタンObj
	[SerializeField]
	private GameObject ObjScaleScroll = null;				// バーObj
	[SerializeField]
	private GameObject ObjScalePlus = null;					// 拡大ボタンObj
	[SerializeField]
	private GameObject ObjScaleMinus = null;				// 縮小ボタンObj

	/// <summary>
	/// All of these are hidden when a touch or talk starts and shown again by GotoTouchMode.
	/// </summary>
	[SerializeField]
	private GameObject[] oTouchButton;				// タッチポイントボタン

	[SerializeField]
	private GameObject Effect01 = null;						// タッチエフェクト
	[SerializeField]
	private GameObject Effect02 = null;						// タッチエフェクト
	[SerializeField]
	private GameObject Effect03 = null;						// タッチエフェクト

	/// <summary>
	/// Set through SetIoBlock. TouchAction ignores every touch while it is true.
	/// </summary>
	private bool bTouchIoBlock = false;						// タッチ可能フラグ

	[SerializeField]
	private GameObject oTouchBlock = null;		// 操作不能

	/// <summary>
	/// APITouchEnd clears this at its start and sets it at its end, whether or not the API
	/// succeeded. EndWait polls it before leaving the scene.
	/// </summary>
	private bool bApiEnd = false;							// APIフラグ
	/// <summary>
	/// Records that entering FarewellReactionWait from portrait opened the network indicator and
	/// faded out. FarewellReaction undoes both only when this is set.
	/// </summary>
	private bool bAddFade = false;							// フェードセットフラグ

	/// <summary>
	/// TouchAction converts the touch position into this camera's local space only when the camera
	/// and the panel are both assigned. Otherwise the effect position stays at zero.
	/// </summary>
	[SerializeField]
	private Camera touchEffectTargetCamera;					// タッチエフェクト専用カメラ
	[SerializeField]
	private GameObject touchEffecttTargetPanel;				// タッチエフェクト専用パネル

	/// <summary>
	/// StartStaminaConsumption sets the flag and the Stamina values, and
	/// UpdateStaminaConsumptionProduction commits StaminaEnd to the display and the parameters a
	/// few frames later.
	/// </summary>
	private bool StaminEffectFlag = false;
	private int StaminaMax = 0;
	private int StaminaNow = 0;
	private int StaminaEnd = 0;
	private int NowFrame = 0;

	[SerializeField]
	private GameObject BackTex = null;	//背景用テクスチャ

	/// <summary>
	/// Copied from CharacterParameters after the start API and after a present is given. The
	/// level-up and counter code reads and updates LoveLevel, LovePoint and LovePointTotal through
	/// this field.
	/// </summary>
	private GameManager.stCharacterParameters HeroinePar;

	private TouchParam.Scene_TouchParam APIPara = null;
	private Scene_TouchScreenManager TouchScrMan = null;
	
	/// <summary>
	/// Replaced with HeroinePar.LovePointMax each time LovePointCheck runs. The counter clamps to
	/// it, and reaching it triggers the level-up path.
	/// </summary>
	private int LovePointMax = 100;							// 最大好感度
	private bool LovePointMaxStart = false;

	private Scene_TouchEffect EffectMan = null;

	private Scene_LocationWindowItem windowItem_Manager = null;

    private Utage.AssetFile assetFile = null;

    /// <summary>
    /// Each interrupting button sets this before entering InterruptWait, so the later branch knows
    /// where to go.
    /// </summary>
    private NEXT_MODE eGoShop = NEXT_MODE.GO_ITEM;
    private TouchInput cTouchInput;
    private GameObject oCharaLive2d = null;
    /// <summary>
    /// Read from the Live2D model when touch mode begins. Each scale change multiplies it by an
    /// input factor and by -1.
    /// </summary>
    private float fCharaBaseScale = 1f;
    /// <summary>
    /// Captured in SetUiMode. OnCharaMoveUp and OnCharaMoveDown offset from this base, not from the
    /// current position, so MoveAdd is an absolute offset.
    /// </summary>
    private Vector3 vCharaBasePos;
    /// <summary>
    /// Set by LovePointCheck. While it is true, Update runs the counter animation, and InputCheck
    /// blocks the buttons.
    /// </summary>
    private bool PointUpEffectFlag = false;
    private bool LoveEffectFlag = false;
    /// <summary>
    /// These values drive the counter animation. For example, with LovePointMax 100, LovePointNow
    /// 90 and a gain of 15, LovePointEnd is clamped to 100 and LoveNowAdd to 10, while LoveTotalAdd
    /// keeps 15 for the total.
    /// </summary>
    private int LovePointNow = 0;
    private int LovePointEnd = 0;
    private int LoveNowFrame = 0;
    private int LoveNowAdd = 0;
    private int LoveTotalAdd = 0;
    /// <summary>
    /// While true, TouchAction ignores touches and TalkEndNext does not return to touch mode; the
    /// level-up sequence in ColLovePointMax clears it when it finishes.
    /// </summary>
    private bool bLoveLevelUP = false;
    /// <summary>
    /// Set from the item number in APIReflectionItemInfo. SetReactionKey("presents") maps 2 to one
    /// reaction key and everything else to the other.
    /// </summary>
    private int iPresentsKey = 0;

	/// <summary>
	/// The action-point maximum before a level-up, -1 until first set. ColLovePointMax compares it
	/// with NextLifePoint to decide whether the maximum grew.
	/// </summary>
	private int PreLifeMaxPoint
	{
		get { return iPreLifeMaxPoint; }
		set { iPreLifeMaxPoint = value; }
	}
	private int iPreLifeMaxPoint = -1;
	
	/// <summary>
	/// The action-point maximum read after the level-up API or present API returns.
	/// </summary>
	private int NextLifePoint
	{
		get { return iNextLifePoint; }
		set { iNextLifePoint = value; }
	}
	private int iNextLifePoint = -1;

	private int CountLevelUpEffect
	{
		get { return iCountLevelUpEffect; }
		set { iCountLevelUpEffect = value; }
	}
	private int iCountLevelUpEffect = 0;

	/// <summary>
	/// The affection level before the level-up sequence. ColLovePointMax increments it once per
	/// level shown, until it reaches HeroinePar.LoveLevel.
	/// </summary>
	private int PreLevel
	{
		get { return iPreLevel; }
		set { iPreLevel = value; }
	}
	private int iPreLevel = -1;
	/// <summary>
	/// An overlay shown by GrayDownMenuButton during the tutorial, so the lower menu cannot be
	/// pressed.
	/// </summary>
	[SerializeField]
	private GameObject objTouchBlock = null;
	/// <summary>
	/// Starts true. APIReflectionUserInfo and APITouchEnd wait while it is true, and the tutorial
	/// methods clear it on every path, including API errors, so those waits end.
	/// </summary>
	private bool isTutorialProgressCheck = true;									// チュートリアルステート判定

    // Use this for initialization
	IEnumerator Start () 
    {
		// Unity runs Start as a coroutine. Entering Wait first matters, because the later API
		// result asks for IntroJudgment, which is accepted only from Wait, or for TouchMode, which
		// Wait also allows.
		CharamMan = GameObject.Find( "CharacterManager" );
        eGoShop = NEXT_MODE.GO_ITEM;

		ChangeProgreMode( MODE_TYPE.Wait );
		APIPara = base.gameObject.GetComponent<TouchParam.Scene_TouchParam>();
		TouchScrMan = base.gameObject.GetComponent<Scene_TouchScreenManager>();
		EffectMan = base.gameObject.GetComponent<Scene_TouchEffect>();
        cTouchInput = base.gameObject.GetComponent<TouchInput>();

        windowItem_Manager = base.gameObject.GetComponent<Scene_LocationWindowItem>();
		// The stamina button stays disabled until GotoTouchMode or the resume path of
		// APIReflectionUserInfo enables it.
		windowItem_Manager.SetStaminaButton( false );
	
		// トークウィンドウ位置を切り替え
		AdvUiMessageWindow.SetWindowMode(AdvUiMessageWindow.WindowMode.Normal);

		// 自キャラの位置制御用
		TouchAction TouchAct = base.gameObject.GetComponent<TouchAction>();
		// Registers this object with TouchAction for touch mode and gives CharacterManager the
		// same object as its touch manager.
		TouchAct.SetUseObject(global::TouchAction.MODE.TOUCH, base.gameObject);
		
		SingletonMonoBehaviourScript<CharacterManager>.instance.TextWindoOffFlag = false;
		SingletonMonoBehaviourScript<CharacterManager>.instance.SetTouchManager( TouchAct.gameObject );

		// Waits until the "TouchMode" scenario data is downloaded. Only after that does
		// SetupTouchModeWindow find the AdvEngine, which wakes the mode switch in Update.
		SingletonMonoBehaviourScript<GameManager.TextAdvManagerScript>.instance.InitDataDownloadStart("TouchMode");
		while (!SingletonMonoBehaviourScript<GameManager.TextAdvManagerScript>.instance.DownloadCheck())
		{
			yield return 0;
		}

		SetupTouchModeWindow();
		// Not awaited: the start-touch API runs alongside the item image loads and the fade-in
		// below.
		StartCoroutine(APIReflectionUserInfo());
		
		// The PRESENT and STAMINA images load one after the other, because both loads report
		// through the same IsEnd check.
		StartCoroutine( windowItem_Manager.ImageLoad( Scene_LocationWindowItem.ITEM_TYPE.PRESENT ) );
		while( !windowItem_Manager.IsEnd() )
		{
			yield return 0;
		}
		StartCoroutine( windowItem_Manager.ImageLoad( Scene_LocationWindowItem.ITEM_TYPE.STAMINA ) );
		while( !windowItem_Manager.IsEnd() )
		{
			yield return 0;
		}
		SingletonMonoBehaviourScript<GameManager.ScreenFadeManagerScript>.instance.FadeIn();
		while( SingletonMonoBehaviourScript<GameManager.ScreenFadeManagerScript>.instance.CheckFade() )
		{
			yield return 0;
		}
		yield return 0;
	}

	/// <summary>
	/// Moves to setNext only when the current mode is listed as a valid predecessor, and runs
	/// orientation and fade side effects for some targets. A rejected request leaves the mode
	/// unchanged and reports nothing; for example, asking for TouchReaction while in Wait is
	/// ignored. Targets whose case is empty (ItemsUsed, CosplayReaction, FavorabilityRatingUp,
	/// InterruptEndWait) can be entered only out of ReStartWait.
	/// </summary>
	private void ChangeProgreMode( MODE_TYPE setNext )
	{
		// When a restart is pending after app resume, the request is stored and the scene enters
		// ReStart instead. ReRodeCheck clears the pending flag before it calls back in, so it does
		// not loop.
		if( ReRodeCheck( setNext ) )
		{
			return;
		}
		MODE_TYPE ChangeMode = MODE_TYPE.Non;
		// Leaving ReStartWait accepts any target except Non, because the switch below only ever
		// sets ChangeMode, never clears it. The case conditions still decide whether side effects
		// run.
		if( eProgreMode == MODE_TYPE.ReStartWait )
		{
			ChangeMode = setNext;
		}
		switch( setNext )
		{
		case MODE_TYPE.Wait:
            if (eProgreMode == MODE_TYPE.Non || eProgreMode == MODE_TYPE.TouchMode || eProgreMode == MODE_TYPE.InterruptWait)
			{
				// Wait forces landscape; only the TouchMode target below enables auto-rotation.
				SingletonMonoBehaviourScript<GameManager.ScreenManagerScript>.instance.Orientation = ScreenOrientation.Landscape;
				ChangeMode = setNext;
			}
			break;
		case MODE_TYPE.IntroJudgment:
			if( eProgreMode == MODE_TYPE.Wait )
			{
				ChangeMode = setNext;
			}
			break;
		case MODE_TYPE.IntroReaction:
			if( eProgreMode == MODE_TYPE.ScriptSetUp )
			{
				ChangeMode = setNext;
			}
			break;
		case MODE_TYPE.TouchMode:
			if( eProgreMode == MODE_TYPE.IntroReaction				||
			    eProgreMode == MODE_TYPE.TouchReaction				||
			    eProgreMode == MODE_TYPE.SystemWindow				||
			    eProgreMode == MODE_TYPE.TalkReaction				||
			    eProgreMode == MODE_TYPE.Wait						||
			    eProgreMode == MODE_TYPE.RewardWait					||
			    eProgreMode == MODE_TYPE.ReStartWait				||
			    eProgreMode == MODE_TYPE.InterruptWait				||
			    eProgreMode == MODE_TYPE.ScriptSetUp				||
			    eProgreMode == MODE_TYPE.ReStart )
			{
				SingletonMonoBehaviourScript<GameManager.ScreenManagerScript>.instance.Orientation = ScreenOrientation.AutoRotation;
				ChangeMode = setNext;
			}
			break;
		case MODE_TYPE.TouchReaction:
			if( eProgreMode == MODE_TYPE.TouchMode ||
			    eProgreMode == MODE_TYPE.ScriptSetUp ||
			    eProgreMode == MODE_TYPE.DropEffect )
			{
				ChangeMode = setNext;
			}
			break;
		case MODE_TYPE.ScriptSetUp:
			if( eProgreMode == MODE_TYPE.IntroJudgment		||
			    eProgreMode == MODE_TYPE.TouchMode			||
			    eProgreMode == MODE_TYPE.FarewellReactionWait		||
			    eProgreMode == MODE_TYPE.TalkReactionWait			||
			    eProgreMode == MODE_TYPE.Wait					||
			    eProgreMode == MODE_TYPE.DropEffect )
			{
				ChangeMode = setNext;
			}
			break;
		case MODE_TYPE.ItemsUsed:
			break;
		case MODE_TYPE.TalkReaction:
			if( eProgreMode == MODE_TYPE.ScriptSetUp )
			{
				ChangeMode = setNext;
			}
			break;
		case MODE_TYPE.TalkReactionWait:
			if( eProgreMode == MODE_TYPE.TouchMode ||
			    eProgreMode == MODE_TYPE.DropEffect )
			{
				ChangeMode = setNext;
			}
			break;
		case MODE_TYPE.CosplayReaction:
			break;
		case MODE_TYPE.FarewellReaction:
			if( eProgreMode == MODE_TYPE.FarewellReactionWait ||
				eProgreMode == MODE_TYPE.ScriptSetUp )
			{
				// Reverses the portrait fade-out and the network indicator that
				// FarewellReactionWait set up.
				if( bAddFade )
				{
					SingletonMonoBehaviourScript<GameManager.SystemWindowManagerScript>.instance.CloseNetworkIndicator();
					SingletonMonoBehaviourScript<GameManager.ScreenFadeManagerScript>.instance.FadeSet(0);
				}
				ChangeMode = setNext;
			}
			break;
		case MODE_TYPE.FarewellReactionWait:
			if( eProgreMode == MODE_TYPE.FavorabilityMAX			||
				eProgreMode == MODE_TYPE.TouchReaction				||
			    eProgreMode == MODE_TYPE.TalkReaction				||
			    eProgreMode == MODE_TYPE.RewardWait				||
				eProgreMode == MODE_TYPE.TouchMode )
			{
				// In portrait, the screen is faded out and the network indicator is shown before
				// landscape is forced, and bAddFade records this for FarewellReaction to undo.
				bAddFade = false;
				switch( SingletonMonoBehaviourScript<GameManager.ScreenManagerScript>.instance.Orientation )
				{
					case ScreenOrientation.Portrait:
					case ScreenOrientation.PortraitUpsideDown:
						SingletonMonoBehaviourScript<GameManager.SystemWindowManagerScript>.instance.OpenNetworkIndicator();
						SingletonMonoBehaviourScript<GameManager.ScreenFadeManagerScript>.instance.FadeSet(1);
						bAddFade = true;
						break;
				}
				SingletonMonoBehaviourScript<GameManager.ScreenManagerScript>.instance.Orientation = ScreenOrientation.Landscape;
				AdvUiMessageWindow.SetWindowMode(AdvUiMessageWindow.WindowMode.Normal);

				ChangeMode = setNext;
			}
			break;
		case MODE_TYPE.FavorabilityRatingUp:
			break;
		case MODE_TYPE.FavorabilityMAX:
			if( eProgreMode == MODE_TYPE.TouchMode				||
			   eProgreMode == MODE_TYPE.Wait					||
			   eProgreMode == MODE_TYPE.TouchReaction			||
			   eProgreMode == MODE_TYPE.TalkReaction			||
			   eProgreMode == MODE_TYPE.RewardWait				||
			   eProgreMode == MODE_TYPE.ScriptSetUp )
			{
				ChangeMode = setNext;
			}
			break;
		case MODE_TYPE.InterruptWait:
			if( eProgreMode == MODE_TYPE.TouchMode ||
			    eProgreMode == MODE_TYPE.Wait )
			{
				ChangeMode = setNext;
			}
			break;
		case MODE_TYPE.InterruptEndWait:
			break;
		case MODE_TYPE.ReStart:
			// ReStart is accepted from any mode, so a pending restart can interrupt any state.
			ChangeMode = setNext;
			break;
		case MODE_TYPE.ReStartWait:
			if( eProgreMode == MODE_TYPE.ReStart )
			{
				ChangeMode = setNext;
			}
			break;
		case MODE_TYPE.SystemWindow:
			if( eProgreMode == MODE_TYPE.TouchMode )
			{
				ChangeMode = setNext;
			}
			break;
		case MODE_TYPE.Reward:
			if( eProgreMode == MODE_TYPE.TalkReaction ||
				eProgreMode == MODE_TYPE.TouchReaction )
			{
				ChangeMode = setNext;
			}
			break;
		case MODE_TYPE.RewardWait:
			if( eProgreMode == MODE_TYPE.Reward )
			{
				ChangeMode = setNext;
			}
			break;
		case MODE_TYPE.DropEffect:
			if( eProgreMode == MODE_TYPE.TouchMode ||
				eProgreMode == MODE_TYPE.TalkReactionWait )
			{
				ChangeMode = setNext;
			}
			break;
		case MODE_TYPE.End:
			if( eProgreMode == MODE_TYPE.FarewellReaction )
			{
				ChangeMode = setNext;
			}
			break;
		case MODE_TYPE.EndWait:
			if( eProgreMode == MODE_TYPE.End )
			{
				ChangeMode = setNext;
			}
			break;
		case MODE_TYPE.Non:
			break;
		}
		
		// Non here means the request was rejected, or that Non itself was asked for.
		if( ChangeMode == MODE_TYPE.Non )
		{
			return;
		}
		
		eProgreMode = ChangeMode;
	}

    // BGM読み込み
    IEnumerator LoadBGM( GameManager.CharacterType character )
	{
		// Waits for Utage's sound engine, maps the heroine to a BGM resource index (1 for any type
		// not listed) and starts loading it. assetFile is non-null from the moment Load returns,
		// not from when loading ends.
		while( Utage.SoundManager.GetInstance().Engine == null )
		{
			yield return 0;
		}
		int bgmNo = 1;		// 初期値は春香

		switch( character )
		{
		case GameManager.CharacterType.Haruka:
			bgmNo = 1;		// 春香
			break;
		case GameManager.CharacterType.Miyu:
			bgmNo = 2;		// 美雪
			break;
		case GameManager.CharacterType.Sakumi:
			bgmNo = 3;		// 朔未
			break;
		case GameManager.CharacterType.Hibiki:
			bgmNo = 4;		// 響
			break;
		case GameManager.CharacterType.Kyouko:
			bgmNo = 5;		// 響子
			break;
		}
        
		assetFile = Utage.AssetFileManager.Load( GameManager.defineManagerScript.BGMResourcePath[ bgmNo ] , Utage.SoundManager.GetInstance() );
	}

	/// <summary>
	/// Plays the heroine's BGM on a loop. It plays at once if the asset is loaded, waits for it if
	/// loading has started, or starts loading first; nothing happens while the sound engine is
	/// missing.
	/// </summary>
	public void PlayCharacterBGM()
    {
		if(Utage.SoundManager.GetInstance().Engine != null)
        {
            if (assetFile != null)
            {
                if (assetFile.IsLoadEnd)
                {
                    Utage.SoundManager.GetInstance().Play(Utage.SoundManager.StreamType.Bgm, assetFile, true, 1f, false, false);
                }
                else
                {
                    StartCoroutine( WaitPlayCharacterBGM() );
                }
            }
            else
            {
                // Because the engine check has already passed, LoadBGM does not yield and sets
                // assetFile inside this StartCoroutine call, so WaitPlayCharacterBGM sees a
                // non-null asset.
                StartCoroutine( LoadBGM( tTouchCharaID ) );
			    StartCoroutine( WaitPlayCharacterBGM() );
            }
		}
	}


	/// <summary>
	/// Polls every frame until the engine exists and assetFile has finished loading, then plays it
	/// as looping BGM.
	/// </summary>
	IEnumerator WaitPlayCharacterBGM()
	{
		while( Utage.SoundManager.GetInstance().Engine == null )
		{
			yield return 0;
		}
		while( !assetFile.IsLoadEnd )
		{
			yield return 0;
		}
		
		Utage.SoundManager.GetInstance().Play( Utage.SoundManager.StreamType.Bgm, assetFile, true, 1f, false, false );
	}

	
	//アップデート
	void Update ()
    {
		// While a stamina or affection counter is animating and the message window is closed, only
		// the counters advance. Recovery, the scale-bar fade and the mode switch are skipped for
		// that frame.
		if ( StaminEffectFlag || PointUpEffectFlag )
		{
			if( AdvUiMessageWindow.IsOpne() == false )
			{
				UpdateStaminaConsumptionProduction();
				UpdateLovePintProduction( ObjLovePoint );
				return;
			}
		}

		// Each expiry of the recovery timer adds one action point through StaminaRecovery.
		if( SingletonMonoBehaviourScript<GameManager.RecoveryTimerManager>.instance.CountEnd )
		{
			StaminaRecovery();
		}

		SyncSclBarColor();
		
		// AdvEng is null until the scenario data download ends, so the scene waits in its current
		// mode until then.
		if( AdvEng == null )
		{
			return;
		}

		switch( eProgreMode )
		{
		case MODE_TYPE.Wait:
			break;
		case MODE_TYPE.IntroJudgment:
			// Runs for one frame only, because StartReaction switches to ScriptSetUp before its
			// first yield.
			SetReactionKey("start",null);
			StartCoroutine( StartReaction( MODE_TYPE.IntroReaction ) );
			PlayCharacterBGM();
			break;
		case MODE_TYPE.IntroReaction:
			// After the intro scenario ends and its window closes, this fetches the heroine's
			// Live2D object, turns on the touch UI and records the model's base scale for pinch
			// zoom.
			if( IsEndScenarioAndWindowClose() )
			{
				string chara_id = SingletonMonoBehaviourScript<CharacterManager>.instance.CharaType2ID(tTouchCharaID);
				oCharaLive2d = CharamMan.GetComponent<CharacterManager>().GetCharaObject( chara_id, "制服");

				SetButtonsActive( true );
				SetUiMode( true );
				GotoTouchMode();
				fCharaBaseScale = oCharaLive2d.GetComponent<LAppModelProxy>().GetScale();

				AdvUiMessageWindow.SetWindowMode(AdvUiMessageWindow.WindowMode.TouchLandscape);
            }
			break;
		case MODE_TYPE.TouchMode:
			UpdateCharaScale();
			break;
		case MODE_TYPE.ScriptSetUp:
			if( tProgreModeNext != MODE_TYPE.Non )
			{
				ChangeProgreMode( tProgreModeNext );
				tProgreModeNext = MODE_TYPE.Non;
			}
			break;
		case MODE_TYPE.TouchReaction:
			// CheckReward is evaluated only once the scenario is done. It also updates collection
			// progress, and when an achievement is cleared it enters Reward instead of going back.
			if( IsEndScenarioAndWindowClose() &&
			    CheckReward() == false )
			{
				TalkEndNext();
			}
			break;
		case MODE_TYPE.ItemsUsed:
			break;
		case MODE_TYPE.TalkReaction:
			// Unlike TouchReaction, this checks only that the scenario has ended, not that the
			// message window is closed.
			if( AdvEng.GetComponent<Utage.AdvEngine>().IsEndScenario && 
				CheckReward() == false )
			{
				TalkEndNext();
			}
			break;
		case MODE_TYPE.TalkReactionWait:
			WaitCount++;
			if( WaitCount > WaitCountMax )
			{
				WaitCount = 0;
				// Chooses the talk reaction and increments the shared TouchCount. The two numbers
				// after upValue are the x and y values for the point display, with one pair for
				// portrait and the landscape pair for every other orientation.
				bool bDrop = SetReactionKey("talk", null);
				int upValue = APIPara.GetUpPoint();
				if( SingletonMonoBehaviourScript<GameManager.ScreenManagerScript>.instance.Orientation == ScreenOrientation.Landscape ||
				    SingletonMonoBehaviourScript<GameManager.ScreenManagerScript>.instance.Orientation == ScreenOrientation.LandscapeLeft ||
				    SingletonMonoBehaviourScript<GameManager.ScreenManagerScript>.instance.Orientation == ScreenOrientation.LandscapeRight )
				{
					this.GetComponent<Scene_TouchPointControl>().Set(upValue, 202, 48);
				}
				else if( SingletonMonoBehaviourScript<GameManager.ScreenManagerScript>.instance.Orientation == ScreenOrientation.Portrait ||
				         SingletonMonoBehaviourScript<GameManager.ScreenManagerScript>.instance.Orientation == ScreenOrientation.PortraitUpsideDown )
				{
					this.GetComponent<Scene_TouchPointControl>().Set(upValue, 94, 30);
				}
				else
				{
					this.GetComponent<Scene_TouchPointControl>().Set(upValue, 202, 48);
				}
				
				//会話のドロップ告知
				if( !bDrop )
				{
					// With no voice drop the reaction starts directly. Otherwise the drop notice
					// runs first and then starts the TalkReaction.
					StartCoroutine( StartReaction( MODE_TYPE.TalkReaction ) );
				}
				else
				{
					StartCoroutine( StartDropVoiceEffect( MODE_TYPE.DropEffect, MODE_TYPE.TalkReaction ) );
				}
			}
			break;
		case MODE_TYPE.CosplayReaction:
			break;
		case MODE_TYPE.FarewellReaction:
			if( IsEndScenarioAndWindowClose() )
			{
				// Sends the touch-end request through APIPara, then End waits until that request
				// finishes.
				StartCoroutine(APIPara.ApiTouchEnd());
				ChangeProgreMode(MODE_TYPE.End);
				WaitCount = 0;
			}
			break;
		case MODE_TYPE.FarewellReactionWait:
			WaitCount++;
			if( WaitCount > WaitCountMax )
			{
				WaitCount = 0;
				// After the three-frame wait, the farewell script is picked and started.
				SetReactionKey( "end" );
				StartCoroutine( StartReaction( MODE_TYPE.FarewellReaction ) );
			}
			break;
		case MODE_TYPE.FavorabilityRatingUp:
			break;
		case MODE_TYPE.FavorabilityMAX:
			// Waits until the affection counter and the level-up sequence have both finished, then
			// moves to the farewell.
			if( LoveEffectFlag == false &&
				bLoveLevelUP == false )
			{
				ChangeProgreMode( MODE_TYPE.FarewellReactionWait );
			}
			break;
		case MODE_TYPE.ReStart:
			// Runs once: the interrupt API starts and the mode moves straight to ReStartWait,
			// which polls for the result.
			StartCoroutine( APIPara.Interrupt() );
			ChangeProgreMode( MODE_TYPE.ReStartWait );
			break;
		case MODE_TYPE.ReStartWait:
			if( APIPara.IsAPILoadEnd() )
			{
                // When the server reports no recovery time, the timer is set to 0 and CountEnd
                // cleared, so Update adds no point.
                if (SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.ActionPointRecoverTime > 0)
				    SingletonMonoBehaviourScript<GameManager.RecoveryTimerManager>.instance.SetTimer( SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.ActionPointRecoverTime );
				else
                {
                    SingletonMonoBehaviourScript<GameManager.RecoveryTimerManager>.instance.SetTimer(0);
                    SingletonMonoBehaviourScript<GameManager.RecoveryTimerManager>.instance.CountEnd = false;
				}
                
                SetParam();

				// The flag is cleared before the saved mode is requested, so ChangeProgreMode does
				// not redirect to ReStart again.
				mReStartFlag = false;

				ChangeProgreMode( tReStartMode );
			}
			break;
		case MODE_TYPE.InterruptWait:
			if( APIPara.IsAPILoadEnd() )
			{
				switch( eGoShop )
				{
					// アイテム画面へ
				case NEXT_MODE.GO_ITEM:
					{
						End();
						SingletonMonoBehaviourScript<GameManager.SceneManagerScript>.instance.ChangeNextScene(GameManager.SceneManagerScript.SceneName.Scene_Items.ToString());
						ChangeProgreMode(MODE_TYPE.Wait);
					}
				
					break;
				
					case NEXT_MODE.GO_SHOP:
					{
						End();
						SingletonMonoBehaviourScript<GameManager.SceneManagerScript>.instance.ChangeNextScene(GameManager.SceneManagerScript.SceneName.Scene_Shop.ToString(), GameManager.SceneShopMode.ItemShop);
						ChangeProgreMode(MODE_TYPE.Wait);
					}
						break;

					case NEXT_MODE.GO_DETAIL:
					{
						End();
						SingletonMonoBehaviourScript<GameManager.SceneManagerScript>.instance.ChangeNextScene(GameManager.SceneManagerScript.SceneName.Scene_TouchDetail.ToString());
						ChangeProgreMode(MODE_TYPE.Wait);
					}
						break;
						// リスタート
					case NEXT_MODE.GO_RELOAD:
                        // GO_RELOAD is set on app resume during touch mode. The timer and displays
                        // are refreshed from the player parameters, and play continues in this
                        // scene.
                        if (SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.ActionPointRecoverTime > 0)
						    SingletonMonoBehaviourScript<GameManager.RecoveryTimerManager>.instance.SetTimer( SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.ActionPointRecoverTime );
                        else
                        {
                            SingletonMonoBehaviourScript<GameManager.RecoveryTimerManager>.instance.SetTimer(0);
                            SingletonMonoBehaviourScript<GameManager.RecoveryTimerManager>.instance.CountEnd = false;
                        }
						SetParam();
						ChangeProgreMode(MODE_TYPE.TouchMode);
						break;
				}
			}
			break;
		case MODE_TYPE.InterruptEndWait:
			if( APIPara.IsAPILoadEnd() )
			{
				ChangeProgreMode(MODE_TYPE.FarewellReactionWait);
				WaitCount = 0;
			}
			break;
		case MODE_TYPE.Reward:
			// Runs once, because SetReward moves to RewardWait at once, and EndReward then
			// finishes the sequence.
			SetReward();
			break;
		case MODE_TYPE.RewardWait:
			break;
		case MODE_TYPE.DropEffect:

			break;
		case MODE_TYPE.End:
			// Every three frames this checks whether the end API has finished. If it has not, the
			// counter resets and it checks again three frames later (frames 3, 6, 9, ...).
			WaitCount++;
			if( WaitCount > WaitCountMax )
			{
				WaitCount = 0;
				if( APIPara.IsAPILoadEnd() )
				{
					End();
					bApiEnd = false;
					StartCoroutine( APITouchEnd() );
					ChangeProgreMode( MODE_TYPE.EndWait );
				}
			}
			break;
		case MODE_TYPE.EndWait:
			if( bApiEnd )
			{
				// Set directly to Non, so the switch does nothing more while the scene change
				// happens.
				eProgreMode = MODE_TYPE.Non;
				SingletonMonoBehaviourScript<GameManager.SceneManagerScript>.instance.ChangeNextScene(GameManager.SceneManagerScript.SceneName.Scene_LocationMove.ToString() );
			}
			break;
		}
	}

	// トークエンド処理
	private void TalkEndNext()
	{
		// Starts the affection animation for the server's gain. If LovePointCheck flags a
		// level-up, nothing more happens here, and the level-up runs from UpdateLovePintProduction
		// once the counter ends.
		int upValue = APIPara.GetUpPoint();
		LovePointCheck(upValue);
	
		if( bLoveLevelUP == false )
		{
			// When the server says the touch session is over, the UI is hidden and the farewell
			// starts. Otherwise touch mode resumes.
			if( EndCheck() == false )
			{
				SetButtonsActive( true );
				GotoTouchMode();
			}
			else
			{
				SetUiMode(false);
				ChangeProgreMode( MODE_TYPE.FarewellReactionWait );
				WaitCount = 0;
			}
		}
	}
	
	// シナリオが終了していてウィンドウが閉じている
	private bool IsEndScenarioAndWindowClose()
	{
		// Reactions end only when the Utage scenario has finished and the message window has
		// closed.
		return ( AdvEng.GetComponent<Utage.AdvEngine>().IsEndScenario && !AdvUiMessageWindow.IsOpne() );
	}
	
	private void SetupTouchModeWindow()
	{
		// Looked up by name. Update's mode switch depends on this being non-null.
		AdvEng = GameObject.Find( "AdvEngine" );
		
		SetButtonsActive( false );
	}
	
	// ボタンの押下可能状態を設定
	private void SetButtonsActive( bool flag )
	{
		TalkButton.GetComponent<BoxCollider>().enabled = flag;
		ItemButton.GetComponent<BoxCollider>().enabled = flag;
		MoveButton.GetComponent<BoxCollider>().enabled = flag;
		CollectionButton.GetComponent<BoxCollider>().enabled = flag;
	}

	/// <summary>
	/// Leaves only from TouchMode: hides the UI and the scale controls and starts the farewell
	/// sequence.
	/// </summary>
	public void OnClickMoveButton()
	{
		if( !InputCheck() )
		{
			return;
		}
		if( eProgreMode == MODE_TYPE.TouchMode )
		{
			Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[ 0 ],1);
			ChangeProgreMode(MODE_TYPE.FarewellReactionWait);
			SetUiMode( false );
			ObjUiTouchable.SetActive( false );
			ObjScaleScroll.SetActive( false );
		}
	}
	
	/// <summary>
	/// Starts a talk from TouchMode. If no action points are left, the no-stamina handling opens
	/// instead and the mode stays unchanged.
	/// </summary>
	public void StartScriptEnd()
	{
		if(eProgreMode == MODE_TYPE.TouchMode)
		{
			if( !StartStaminaConsumption( iConsumptionStamina, false ) )
			{
				return;
			}
			Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[3],1);
			ChangeProgreMode( MODE_TYPE.TalkReactionWait );
			ObjUiTouchable.SetActive( false );
			ObjScaleScroll.SetActive( false );
			for( int ii =0; ii < oTouchButton.Length; ii++ )
			{
				oTouchButton[ii].SetActive(false);
			}
			WaitCount = 0;
			// 5 marks a talk for CollectionUISet.
			touch_type = 5;
		}
	}
	
	// アイテムタッチ
	public void ClickItemButton()
	{
		if( !InputCheck() )
		{
			return;
		}
		if(eProgreMode == MODE_TYPE.TouchMode)
		{
			SingletonMonoBehaviourScript<GameManager.ScreenFadeManagerScript>.instance.FadeSet(1);

			eGoShop = NEXT_MODE.GO_ITEM;
			StartCoroutine( APIPara.Interrupt() );
			ChangeProgreMode( MODE_TYPE.InterruptWait );
		}
	}

	// ショップタッチ
	public void ClickShopButton()
	{
		if( !InputCheck() )
		{
			return;
		}
		// Unlike the other buttons, this one acts only in Wait mode.
		if(eProgreMode == MODE_TYPE.Wait)
		{
			SingletonMonoBehaviourScript<GameManager.ScreenFadeManagerScript>.instance.FadeSet(1);

			// 移動ショップ用
			eGoShop = NEXT_MODE.GO_SHOP;
			StartCoroutine( APIPara.Interrupt() );
			ChangeProgreMode( MODE_TYPE.InterruptWait );
		}
	}

	// 詳細タッチ
	public void ClickDetail()
	{
		if( !InputCheck() )
		{
			return;
		}
        if (eProgreMode == MODE_TYPE.TouchMode)
        {
			SingletonMonoBehaviourScript<GameManager.ScreenFadeManagerScript>.instance.FadeSet(1);
			Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0], 1);

			eGoShop = NEXT_MODE.GO_DETAIL;
            StartCoroutine( APIPara.Interrupt() );
			ChangeProgreMode( MODE_TYPE.InterruptWait );
		}
	}

	/// <summary>
	/// Skipped entirely while a counter or level-up effect runs. Otherwise it ends touch on
	/// CharacterManager, forces landscape and clears the character data before the scene changes.
	/// </summary>
	private void End()
	{
		if( !InputCheck() )
		{
			return;
		}
		GameObject.Find( "CharaCamera" ).GetComponent<Live2DCamera>().SetProjection( false );
		
		SingletonMonoBehaviourScript<CharacterManager>.instance.EndTouch();

        if( SingletonMonoBehaviourScript<GameManager.ScreenManagerScript>.instance != null )
			SingletonMonoBehaviourScript<GameManager.ScreenManagerScript>.instance.Orientation = ScreenOrientation.Landscape;

        GameObject obj = GameObject.Find("CharacterManager");
        if (obj != null)
            obj.GetComponent<CharacterManager>().CleanData();

        obj = GameObject.Find("CharaCamera");
        if (obj != null)
            obj.GetComponent<Live2DCamera>().SetProjection(true);
	}
	
	// タッチ行動
	public void TouchAction( string str )
	{
		// Touches are ignored while the item window is open, a level-up is pending or running, or
		// input is blocked.
		if( windowItem_Manager.IsOpenWindow )
		{
			return;
		}
		if( LoveEffectFlag )
		{
			return;
		}
		
		if( bLoveLevelUP )
		{
			return;
		}
		
		if( bTouchIoBlock == true )
		{
			return;
		}
		
		if(eProgreMode == MODE_TYPE.TouchMode)
		{
			// 行動力消費
			if( !StartStaminaConsumption( iConsumptionStamina, true ) )
			{
				return;
			}

			Vector3 localPos = Vector3.zero;
			// localPos comes from a touch in the Began phase in this frame. It stays zero when
			// none is found or a fade is running, and the effect and point display then appear at
			// the panel origin.
			foreach (Touch touch in Input.touches)
			{
				if( SingletonMonoBehaviourScript<GameManager.ScreenFadeManagerScript>.instance.CheckFade() )
				{
					break;
				}
				// タッチフェーズのタイプを確認
				switch (touch.phase)
				{
					case TouchPhase.Began:
					if( touchEffectTargetCamera != null &&
						touchEffecttTargetPanel != null )
					{
						Vector3 pos = touchEffectTargetCamera.ScreenToWorldPoint(touch.position);
						localPos = touchEffectTargetCamera.transform.InverseTransformPoint(pos);
					}
					break;
					case TouchPhase.Ended:
					break;
				}
			}

			// This also increments TouchCount, which picks the next reaction key on the server
			// side.
			bool drop = SetReactionKey("touch", str);

			int upValue = APIPara.GetUpPoint();
			// For example, a gain of 7 gives effect id 1 and sound-effect entry 4.
			int IDNumber = GetEffectID( upValue );
			PlayEffect(IDNumber, localPos.x, localPos.y);

			// The level-up is predicted before the counter animates. PreLifeMaxPoint and PreLevel
			// keep the pre-level-up values that ColLovePointMax compares against later.
			if( HeroinePar.LovePoint + upValue > HeroinePar.LovePointMax )
			{
				if( HeroinePar.LoveLevel < 20 && isLevelUpEffect() == false )
				{
					PreLifeMaxPoint = SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.ActionPointMax;
					PreLevel = HeroinePar.LoveLevel;
					bLoveLevelUP = true;
				}
			}
			
			this.GetComponent<Scene_TouchPointControl>().Set(upValue, localPos.x, localPos.y);
			if( !drop )				
			{
				StartCoroutine( StartReaction( MODE_TYPE.TouchReaction ) );
			}
			else
			{
				StartCoroutine( StartDropVoiceEffect( MODE_TYPE.DropEffect, MODE_TYPE.TouchReaction ) );
			}
			
			ObjUiTouchable.SetActive(false);
			ObjScaleScroll.SetActive(false);

			for( int ii =0; ii < oTouchButton.Length; ii++ )
			{
				oTouchButton[ii].SetActive(false);
			}

			// Picks the sound-effect entry from the effect id: 0 gives 5, 1 gives 4, and 2 or
			// anything else gives 3.
			int iSeNo = 3;
			if( IDNumber == 0 )
			{
				iSeNo = 5;
			}
			else if( IDNumber == 1 )
			{
				iSeNo = 4;
			}
			else if( IDNumber == 2 )
			{
				iSeNo = 3;
			}
			Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[iSeNo],1);
			WaitCount = 0;
			windowItem_Manager.SetStaminaButton( false );
		}
	}

	// ドロップボイス演出
	private IEnumerator StartDropVoiceEffect( MODE_TYPE next, MODE_TYPE back )
	{
		// Enters DropEffect, runs the interrupt API to fetch the drop data, and shows the result
		// before the reaction starts.
		ChangeProgreMode(next);
		StartCoroutine( APIPara.Interrupt() );
		while( !APIPara.IsAPILoadEnd() )
		{
			yield return (int)0;
		}

		yield return new WaitForSeconds(0.3f);

		TouchParam.SurpriseData DropData = APIPara.SurpriseData();
		// A type of -1 means there is nothing to show. Type 0 also plays the voice-drop effect and
		// sound, and any other type shows only the message window.
		if( DropData.type != -1 )
		{
			if( DropData.type == 0 )
			{
                Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[ 22 ],1);
                EffectMan.Play( Scene_TouchEffect.TOUCH_EFFECT.VOICE_DROP );
				while( EffectMan.IsPlaying( Scene_TouchEffect.TOUCH_EFFECT.VOICE_DROP ) )
				{
					yield return (int)0;
				}
				yield return new WaitForSeconds(0.5f);
				EffectMan.Stop( Scene_TouchEffect.TOUCH_EFFECT.VOICE_DROP );
			}
			
			SingletonMonoBehaviourScript<GameManager.SystemWindowManagerScript>.instance.OpenWindow(DropData.title, DropData.msg, GameManager.SetButtonID.OK_BUTTON);
			while (SingletonMonoBehaviourScript<GameManager.SystemWindowManagerScript>.instance.GetButtonID() != GameManager.ButtonID.OK)
			{
				yield return (int)0;
			}
			SingletonMonoBehaviourScript<GameManager.SystemWindowManagerScript>.instance.CloseWindow();
		}
		// Starting the reaction moves from DropEffect to ScriptSetUp, which ChangeProgreMode
		// allows.
		StartCoroutine( StartReaction( back ) );
	}
	
	// リアクション開始
	private IEnumerator StartReaction( MODE_TYPE next )
	{
		// Moves to ScriptSetUp before its first yield, so the calling Update branch does not fire
		// again. If the scenario cannot start, the scene returns to the previous scene and next is
		// never entered.
		SetButtonsActive( false );
		
		ChangeProgreMode( MODE_TYPE.ScriptSetUp );
		if( SingletonMonoBehaviourScript<GameManager.TextAdvManagerScript>.instance.StartScenario("TouchMode") )
		{
			while( SingletonMonoBehaviourScript<GameManager.TextAdvManagerScript>.instance.IsWaitStartScenario )
			{
				yield return (int)0;
			}
			// Maps the heroine type to the short name the scenario expects, with "hal" as the
			// fallback.
			switch( (int)tTouchCharaID )
			{
				case (int)GameManager.CharacterType.Haruka:
					sTouchCharaName = CharaID.hal.ToString();
					break;
					
				case (int)GameManager.CharacterType.Kyouko:
					sTouchCharaName = CharaID.kyo.ToString();
					break;
						
				case (int)GameManager.CharacterType.Hibiki:
					sTouchCharaName = CharaID.hib.ToString();
					break;
					
				case (int)GameManager.CharacterType.Miyu:
					sTouchCharaName = CharaID.miy.ToString();
					break;
					
				case (int)GameManager.CharacterType.Sakumi:
					sTouchCharaName = CharaID.sak.ToString();
					break;
					
				default:
					sTouchCharaName = "hal";
					break;
			}

			SetScriptParameters(sTouchCharaName, iTouchLoveLevel, sTouchTalk, sTouchReactionID, sTouchReactionIDAdd );

			// Non is passed for presents; that caller waits for the scenario itself and keeps the
			// current mode.
			if( next != MODE_TYPE.Non )
			{
				ChangeProgreMode( next );
			}
		}
		else
		{
			SingletonMonoBehaviourScript<GameManager.SceneManagerScript>.instance.ChangeBeforeScene();
		}
	}
	
	// シナリオ開始
	private void SetScriptParameters(string par1, int par2, string par3, string par4, string par5 )
	{
		// Each value is written under a fixed parameter name that the scenario reads.
		AdvEng.GetComponent<Utage.AdvEngine>().Param.TrySetParameter("touch_chara", par1 );
		AdvEng.GetComponent<Utage.AdvEngine>().Param.TrySetParameter("touch_lovelevel", par2 );
		AdvEng.GetComponent<Utage.AdvEngine>().Param.TrySetParameter("touch_talk", par3 );
		AdvEng.GetComponent<Utage.AdvEngine>().Param.TrySetParameter("touch_reaction_id", par4 );
		AdvEng.GetComponent<Utage.AdvEngine>().Param.TrySetParameter("touch_reaction_id_add", par5 );
	}
	
	// 達成報酬の確認と待機
	private bool CheckReward()
	{
		// The achievement key joins the character short name and the reaction ID with an
		// underscore, e.g. "hal_" followed by the ID.
		int clear = APIPara.CheckAchievement( sTouchCharaName + "_" + sTouchReactionID );
	
		CollectionUISet();
		
		if( clear > 0 )
		{
			ChangeProgreMode(MODE_TYPE.Reward);
			return true;
		}
		return false;
	}

	private void SetReward()
	{
		// Fetches the achievement through the interrupt API. EndReward shows the reward window
		// once the result arrives.
		StartCoroutine( APIPara.Interrupt() );
		ChangeProgreMode(MODE_TYPE.RewardWait);
		StartCoroutine( EndReward() );
	}
	
	private IEnumerator EndReward()
	{
		while (!APIPara.IsAPILoadEnd())
		{
			yield return 0;
		}
		JSONObject jsonAchievementData = APIPara.GetAchievement();
		if( jsonAchievementData != null )
        {
			yield return StartCoroutine( SingletonMonoBehaviourScript<GameManager.SystemWindowManagerScript>.instance.CoOpenWindowGetScenarioClearReward(jsonAchievementData ) );
		}
		
		// After the reward, control goes back through TalkEndNext as if no reward had come.
		TalkEndNext();
	}

	// タッチエフェクトデータ取得
	private int GetEffectID( int point )
	{
		// Maps a point gain to an effect tier: 5 or less (including negatives) gives 0, 6 to 9
		// gives 1, and 10 or more gives 2.
		int id = 0;

		if( point <= 5 )
		{
			id = 0;
		}
		else if( point > 5 && point < 10 )
		{
			id = 1;
		}
		else if( point >= 10 )
		{
			id = 2;
		}
        return id;
	}

	// エフェクトを起動
	private void PlayEffect( int id, float posx, float posy )
	{
		// Ids outside 0 to 2 show nothing. The position is applied only when the effect camera and
		// panel are assigned, and ResetToBeginning restarts the sprite animation.
		GameObject obj = null;
		if( id == 0 )
		{
			obj = Effect01;
		}
		else if( id == 1 )
		{
			obj = Effect01;
		}
		else if( id == 2 )
		{
			obj = Effect03;
		}

		if( obj != null )
		{
			obj.SetActive( true );
			
			if( touchEffectTargetCamera != null &&
				touchEffecttTargetPanel != null )
			{
				obj.transform.localPosition = new Vector3( posx, posy, 0 );
				obj.transform.localRotation = Quaternion.identity;
				obj.transform.localScale = obj.transform.localScale;

				obj.GetComponent<UISpriteAnimation>().ResetToBeginning();
			}
		}
	}

	/// <summary>
	/// Clears both reaction IDs first, so an unknown talk type or an unmatched touch point leaves
	/// them empty. Touch and talk keys are looked up with 11 + TouchCount and a per-type number
	/// from 3 to 8; for example, TouchCount 2 and "face" give GetTouchkey(13, 4). Returns whether
	/// that reaction carries a voice drop.
	/// </summary>
	private bool SetReactionKey( string talk, string point = null )
	{
		bool drop = false;
		sTouchReactionID = string.Empty;
		sTouchReactionIDAdd = string.Empty;

		switch( talk )
		{
		case "start":
				sTouchTalk = talk;
				sTouchReactionID = APIPara.GetTouchkey(1,1);
				sTouchReactionIDAdd = APIPara.GetTouchkey(2,2);
			break;
			
		case "end":
				sTouchTalk = talk;
				sTouchReactionID = APIPara.GetTouchkey(101,9);
				sTouchReactionIDAdd = APIPara.GetTouchkey(102,10);
			break;
			
		case "touch":
		int iTouchCount = SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.TouchCount;
			sTouchTalk = talk;
			switch (point) 
			{
			case "head":
				sTouchReactionID = APIPara.GetTouchkey(11 + iTouchCount, 3);
				drop = APIPara.GetVoiceDropFlag(11 + iTouchCount, 3);
				touch_type = 0;
				break;
				
			case "face":
				sTouchReactionID = APIPara.GetTouchkey(11 + iTouchCount, 4);
				drop = APIPara.GetVoiceDropFlag(11 + iTouchCount, 4);
				touch_type = 1;
				break;
				
			case "torso":
				sTouchReactionID = APIPara.GetTouchkey(11 + iTouchCount, 5);
				drop = APIPara.GetVoiceDropFlag(11 + iTouchCount, 5);
				touch_type = 2;
				break;
				
			case "foot":
				sTouchReactionID = APIPara.GetTouchkey(11 + iTouchCount, 6);
				drop = APIPara.GetVoiceDropFlag(11 + iTouchCount, 6);
				touch_type = 3;
				break;
				
			case "arm_l_a":
			case "arm_l_b":
			case "arm_l_c":
			case "arm_r_a":
			case "arm_r_b":
			case "arm_r_c":
				sTouchReactionID = APIPara.GetTouchkey(11 + iTouchCount, 7);
				drop = APIPara.GetVoiceDropFlag(11 + iTouchCount, 7);
				touch_type = 4;
				break;
			}
			// Touches and talks share TouchCount, and it goes up even when the point name matched
			// nothing.
			SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.TouchCount += 1;
			break;
			
		case "talk":
			int iTalkCount = SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.TouchCount;
			sTouchTalk = talk;
			sTouchReactionID = APIPara.GetTouchkey(11 + iTalkCount, 8);
			drop = APIPara.GetVoiceDropFlag(11 + iTalkCount, 8);
			SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.TouchCount += 1;
			touch_type = 5;
			break;
		
		case "cosplay":
			sTouchTalk = talk;
			break;
		
		case "presents":
			sTouchTalk = talk;

			switch( iPresentsKey )
			{
			case 1 :
				sTouchReactionID = "t07_0015";
				break;
				
			case 2 :
				sTouchReactionID = "t07_0016";
				break;
			default :
				sTouchReactionID = "t07_0015";
				break;
			}
			
			sTouchReactionIDAdd = string.Empty;
			// A present reaction is sent with love level 0. APIReflectionItemInfo restores the
			// saved level once the scenario ends.
			iTouchLoveLevel = 0;
			break;
		}
		return drop;
	}
	
	// ランダム選択
	private string randselect(string str1, string str2)
	{
		string retStr = str1;
		// Range(0, 10) returns 0 to 9, so % 2 gives an even 50/50 choice between the two strings.
		int retRand = UnityEngine.Random.Range(0, 10) % 2;
		if( retRand == 1 )
		{
			retStr = str2;
		}
		return retStr;
	}
	
	// 入力チェック
	private bool InputCheck()
	{
		//エフェクト処理中は処理しない
		if( PointUpEffectFlag )
		{
			return false;
		}
		
		//スクリプト処理中は処理しない
		if( LoveEffectFlag )
		{
			return false;
		}
		// Button handlers and End act only when neither the affection counter nor the level-up
		// sequence is running.
		return true;
	}
	
	// 退席のチェック
	private bool EndCheck()
	{
		if (APIPara.IsTouchEnd())
		{
			return true;
		}

		return false;
	}
	
	//　タッチ終了のAPIを投げて終了
	private IEnumerator APITouchEnd()
	{
		// Sends the end-touch request. On success it also waits for the tutorial-state update,
		// then sets bApiEnd whatever the outcome.
		bApiEnd = false;
		
		Hashtable param = null;
		
		param = new Hashtable();
		
		SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.HttpAccessStart(GameManager.HTTPAccessType.EndTouchMode, param);
		while (!SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.AccessCheck())
		{
			yield return 0;
		}
		
		// JSON形式に変換
		JSONObject json = SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.GetDataToJson();
		
		bool isError = true;
		
		if (json != null)
			if (json.GetField("API_STATE") != null)
			{
				isError = false;
            }
         
		if (!isError)
		{
			CheckTutorialProgressStateTouchModeEnd();
			while (isTutorialProgressCheck)
			{
				yield return (int)0;
			}
		}

        bApiEnd = true;
        
    }
	
	//　起動時のAPI関連
	private IEnumerator APIReflectionUserInfo()
	{
		//チュートリアルカットin
		if( SingletonMonoBehaviourScript<TutorialWindowManagerScript>.instance.OpenWindowFirstForTutorial( GameManager.TutorialFlgType.tut_009 ) )
		{
			// A first-time tutorial window may open before the start API; the coroutine waits
			// until it is closed.
			while( SingletonMonoBehaviourScript<TutorialWindowManagerScript>.instance.isOpend )
			{
				yield return (int)0;
			}
		}
		
		// Builds the start-touch request, then copies player status, items, the heroine and
		// affection values into GameParameterManegerScript, and finally picks the intro path or
		// the resume path.
		Hashtable param = null;
		
		// APIにアクセスする際に必要なパラメータ情報を格納する
		param = new Hashtable();
		param.Add("get_playerstatus","1");//サーバから要求しているのはget_playerstatus,get_itemlist,get_player,new_flag.
		
		param.Add("get_itemlist","1");
		
		param.Add("get_player","1");

		bool bIslandCheckLocation = false;

		// Arriving from location move, event location move or init counts as a new visit: new_flag
		// 0, TouchCount reset and the intro played. Any other previous scene resumes with new_flag
		// 1, loads the character here and enters touch mode directly.
		if( SingletonMonoBehaviourScript<GameManager.SceneManagerScript>.instance.BeforeScene == GameManager.SceneManagerScript.SceneName.Scene_LocationMove.ToString() ||
			SingletonMonoBehaviourScript<GameManager.SceneManagerScript>.instance.BeforeScene == GameManager.SceneManagerScript.SceneName.Scene_EventLocMove.ToString() ||
			SingletonMonoBehaviourScript<GameManager.SceneManagerScript>.instance.BeforeScene == GameManager.SceneManagerScript.SceneName.Scene_Init.ToString() )
		{
			bIslandCheckLocation = true;
		}
		else
		{
			bIslandCheckLocation = false;
		}

		if( bIslandCheckLocation )
		{
			param.Add("new_flag","0");
            SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.TouchCount = 0;
		}
		else
		{
			param.Add("new_flag","1");
		}

		// タッチモード開始API使用時は必ず指定
		if( SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.SelectEncountLateCharacterKey != "no_body" )
		{
			param.Add("character_key",SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.SelectEncountLateCharacterKey);//"no_body"以外が入っていれば指定する
		}

		int locNo = (int)SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.LocationID;
		// A negative location ID is clamped to 0 before it indexes LocationKey.
		if( locNo < 0 )
		{
			locNo = 0;
		}
		string lockey = GameManager.defineManagerScript.LocationKey[locNo];

		// タッチモード開始API使用時は必ず指定
		param.Add("place_key", lockey);
		
		APIPara.SetStartTime(DateTime.Now);
		
		SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.HttpAccessStart(GameManager.HTTPAccessType.StartTouchMode, param);
		while (!SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.AccessCheck())
		{
			yield return 0;
		}
		
		// JSON形式に変換
		JSONObject json = SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.GetDataToJson();
		
		bool isError = true;
		
		if (json != null)
			if (json.GetField("API_STATE") != null)
				isError = false;
		
		if (!isError)
		{
			APIPara.SetServerTime( json.GetField("now_date") );
			
			// 結果取得
			JSONObject jsonPlayerStatus = json.GetField("playerstatus_data");
			
			// プレイヤーパラメーターにセット
			SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.SetPlayerDataFromJson(jsonPlayerStatus);
			
			// hp and max_hp arrive as strings and are parsed, while next_uptime is read as a
			// number.
			SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.ActionPoint = int.Parse(jsonPlayerStatus.GetField("hp").str);
			SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.ActionPointMax = int.Parse(jsonPlayerStatus.GetField("max_hp").str);

            // 行動力回復回復時間をセット
            int RecoveryTime = (int)jsonPlayerStatus.GetField("next_uptime").n;
			SingletonMonoBehaviourScript<GameManager.RecoveryTimerManager>.instance.SetObject(ObjUiTimer);
            SingletonMonoBehaviourScript<GameManager.RecoveryTimerManager>.instance.SetTimer(RecoveryTime);
            
			APIPara.SetUp( json );

			APIPara.SetTouchCount(SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.TouchCount);
			
			// The heroine comes from the server response; tTouchCharaID, the BGM and all
			// CharacterParameters indexing below use it.
			tTouchCharaID = APIPara.GetCharacter();
			
            StartCoroutine(LoadBGM(tTouchCharaID));
            
			int charano = (int)tTouchCharaID;
			// アイテムパラメーター取得
			JSONObject item_list = json.GetField("item_list");
			
			// アイテムパラメーターにセット
			SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.CreateItemList(item_list);
			
			SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.EncountHeroineType = tTouchCharaID;
			
			if( !bIslandCheckLocation )
			{
				string charatype = SingletonMonoBehaviourScript<CharacterManager>.instance.CharaType2ID(tTouchCharaID);

				CharamMan.GetComponent<CharacterManager>().Load_Chara( charatype, "制服" );
			}
			// 現在の好感度の値を受け取り
			SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.CharacterParameters[charano].LoveLevel 			= int.Parse(json.GetField("impression_level").str);
			// Level, points and total are parsed from string fields, while impression_max is read
			// as a number.
			SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.CharacterParameters[charano].LovePoint 			= int.Parse(json.GetField("impression").str);
			SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.CharacterParameters[charano].LovePointMax		= (int)json.GetField("impression_max").n;
			SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.CharacterParameters[charano].LovePointTotal 		= long.Parse(json.GetField("impression_total").str);

			// ヒロイン格納
			HeroinePar = SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.CharacterParameters[charano];
			
			// 各データを受け取る
			iTouchLoveLevel = SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.CharacterParameters[charano].LoveLevel;
			
			PreLifeMaxPoint = SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.ActionPointMax;

			SetParam();

			CollectionUISet( json.GetField("reaction_count_detail") );

			// Processes tutorial state from player_data; the loop below waits until that, and any
			// tutorial API call it starts, has finished.
			SetTutorialProgressState(json);

			while (isTutorialProgressCheck)
			{
				yield return (int)0;
			}
		}
		else
		{
			// After an API error, a scene change is requested, and execution still continues to
			// the mode selection below.
			SingletonMonoBehaviourScript<GameManager.SceneManagerScript>.instance.ChangeNextScene(GameManager.SceneManagerScript.SceneName.Scene_LocationMove.ToString());
		}

		if( bIslandCheckLocation )
		{
			ChangeProgreMode(MODE_TYPE.IntroJudgment);
		}
		else
		{
			if( CharamMan != null )
			{
				string charatype = SingletonMonoBehaviourScript<CharacterManager>.instance.CharaType2ID(tTouchCharaID);
				
				CharamMan.GetComponent<CharacterManager>().SetDisp( charatype, "制服", true );
				CharamMan.GetComponent<CharacterManager>().SetPosition_L2D( charatype, "制服", "中央", string.Empty, string.Empty );

				oCharaLive2d = CharamMan.GetComponent<CharacterManager>().GetCharaObject(charatype, "制服");
				windowItem_Manager.SetStaminaButton( true );
				SetButtonsActive( true );
				SetUiMode( true );
				fCharaBaseScale = oCharaLive2d.GetComponent<LAppModelProxy>().GetScale();
			}
            // The resume path enables auto-rotation before TouchMode is entered.
            SingletonMonoBehaviourScript<GameManager.ScreenManagerScript>.instance.Orientation = ScreenOrientation.AutoRotation;
			ChangeProgreMode(MODE_TYPE.TouchMode);
		}
	}
    
	/// <summary>
	/// Cleared when APIReflectionItemInfo starts and set when it ends, on success or failure.
	/// GetEndAPIRestartTouch exposes it.
	/// </summary>
	public bool bItemAPI = false;
	//ひとまずタッチAPI それぞれ　アイテムタイプ　gettype
	public IEnumerator APIReflectionItemInfo( int usetype = 0, int use_itme = 0 )
	{
		// Re-runs the start-touch API after an item is used. usetype 0 only refreshes the shared
		// data, 1 also reloads player status and the displays, and 2 plays the present reaction
		// and animates affection. use_itme selects the present reaction key.
		bItemAPI = false;
		Hashtable param = null;
        param = new Hashtable();
		param.Add("new_flag","1");
		
		if( SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.SelectEncountLateCharacterKey != "no_body" )
		{
			param.Add("character_key",SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.SelectEncountLateCharacterKey);
		}
		
		int locNo = (int)SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.LocationID;
		if( locNo < 0 )
		{
			locNo = 0;
		}
		string lockey = GameManager.defineManagerScript.LocationKey[locNo];
		
		param.Add("place_key", lockey);
		param.Add("get_playerstatus","1");
		param.Add("get_itemlist","1");
		param.Add("get_playdata","1");
		APIPara.SetStartTime(DateTime.Now);
		
		SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.HttpAccessStart(GameManager.HTTPAccessType.StartTouchMode, param);
		while (!SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.AccessCheck())
		{
			yield return 0;
		}
		
		// JSON形式に変換
		JSONObject json = SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.GetDataToJson();
		
		bool isError = true;
		
		if (json != null)
			if (json.GetField("API_STATE") != null)
				isError = false;
		
		if (!isError)
		{
			PreLifeMaxPoint = SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.ActionPointMax;
			APIPara.SetServerTime( json.GetField("now_date") );

			// The level before the present is kept, so a level gained from the present can be
			// detected after the data reloads.
			int preLevel = HeroinePar.LoveLevel;
			PreLevel = preLevel;
			// 結果取得
			JSONObject jsonPlayerStatus = json.GetField("playerstatus_data");
			
			// アイテムパラメーター取得
			JSONObject item_list 		= json.GetField("item_list");
			JSONObject play_data 		= json.GetField("play_data");
			int charano = (int)tTouchCharaID;
			
			SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.CreateItemList(item_list);
		
			// 各データを受け取る
			iTouchLoveLevel = SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.CharacterParameters[charano].LoveLevel;

            // 行動力回復回復時間をセット
            int RecoveryTime = (int)jsonPlayerStatus.GetField("next_uptime").n;
            SingletonMonoBehaviourScript<GameManager.RecoveryTimerManager>.instance.SetObject(ObjUiTimer);
            SingletonMonoBehaviourScript<GameManager.RecoveryTimerManager>.instance.SetTimer(RecoveryTime);

			APIPara.SetUp( json );

			APIPara.SetTouchCount(SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.TouchCount);

			if( usetype == 0 )//LifeUsed
			{
			}
			else if( usetype == 1 )//AmuletUsed
			{
				SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.SetPlayerStatusDataFromJson(jsonPlayerStatus, false);
				
				SetParam();
			}
			else if( usetype == 2 ) //アイテム贈呈
			{
				// The love level is saved here, because SetReactionKey("presents") sets it to 0.
				int iTouchLoveLevelSave = iTouchLoveLevel;

				ObjUiTouchable.SetActive( false );
				ObjScaleScroll.SetActive( false );

				SetUiMode( false );

				iPresentsKey = use_itme;
				
				SetReactionKey("presents");

				// StartReaction(Non) returns once the scenario has started. The loop then waits
				// for the scenario to end and its window to close.
				yield return StartCoroutine( StartReaction( MODE_TYPE.Non ) );

				while( IsEndScenarioAndWindowClose() == false )
				{
					yield return 0;
				}
				ObjUiTouchable.SetActive( true );
				ObjScaleScroll.SetActive( true );
				
				SetUiMode( true );

				iTouchLoveLevel = iTouchLoveLevelSave;

				// The scenario-end flag is read before the character data reloads, so a heroine
				// who was already cleared does not start a level-up.
				bool clearflag = HeroinePar.ScenarioEndFlg;
				
				SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.SetPlayerStatusDataFromJson(jsonPlayerStatus, false);

				SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.SetCharcterDataFromJson( play_data );

				HeroinePar = SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.CharacterParameters[charano];

				// A level gained from the present starts the level-up sequence without the
				// interrupt API, since the new maximum is already known. Otherwise the point
				// counter animates to the new value.
				if( preLevel < HeroinePar.LoveLevel && !clearflag )
				{
					NextLifePoint = SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.ActionPointMax;
					ChangeProgreMode( MODE_TYPE.FavorabilityMAX );
					LoveEffectFlag = true;

					bLoveLevelUP = true;

					StartCoroutine( ColLovePointMax( false ) );
				}
				else
				{
					StartCoroutine( ColPointUpSync( HeroinePar.LovePoint ) );
					while( !bEndPointUpSync )
					{
						yield return (int)0;
					}

					SetButtonsActive( true );

					ObjLoveTotal.GetComponent<CreateGraphicFontNumberObjectForNGUIScript>().ValueForLong = HeroinePar.LovePointTotal;
                    ObjLoveTotalLand.GetComponent<CreateGraphicFontNumberObjectForNGUIScript>().ValueForLong = HeroinePar.LovePointTotal;
				}
			}
		}
		else
		{
			SingletonMonoBehaviourScript<GameManager.SceneManagerScript>.instance.ChangeNextScene(GameManager.SceneManagerScript.SceneName.Scene_LocationMove.ToString());
		}
		bItemAPI = true;
	}
	
	public bool GetEndAPIRestartTouch()
	{
		return bItemAPI;
	}

	// カメラの拡大縮小制御
	private void UpdateCharaScale()
	{
        // Pinch zoom applies while the Live2D object exists, and the scroll bar is kept in step
        // with the pinch value.
        if (oCharaLive2d != null)
        {
			if (cTouchInput.IsPinched())
			{
				float setScale = fCharaBaseScale * cTouchInput.GetScale() * -1;
				ObjScaleScroll.GetComponent<UIScrollBar>().value = cTouchInput.GetParam();
				oCharaLive2d.GetComponent<LAppModelProxy>().SetScale(setScale);
			}
        }
	}

	// ウィンドウバーの値変更
	public void ScaleScrollValChage()
	{
		// Applies a scroll-bar change to the model scale and brings the bar and buttons back to
		// full alpha for SyncSclMax frames.
		cTouchInput.SetParam( ObjScaleScroll.GetComponent<UIScrollBar>().value );
		if( oCharaLive2d != null )
		{
			float setScale = fCharaBaseScale * cTouchInput.GetScale2() * -1;
			oCharaLive2d.GetComponent<LAppModelProxy>().SetScale(setScale);

			SclBarColor = SyncSclMax;
			ObjScaleScroll.GetComponent<UIScrollBar>().alpha = SyncDefAlpha;
			ObjScalePlus.GetComponent<UISprite>().alpha = SyncDefAlpha;
			ObjScaleMinus.GetComponent<UISprite>().alpha = SyncDefAlpha;
		}
	}
	
	private void SyncSclBarColor()
	{
		// Counts SclBarColor down once per Update and dims the bar and both buttons to 0.3 alpha
		// when it reaches 0.
		float SyncEndAlpha = 0.3f;
		if( 0 < SclBarColor )
		{
			SclBarColor--;
			if( SclBarColor == 0 )
			{
				ObjScaleScroll.GetComponent<UIScrollBar>().alpha = SyncEndAlpha;
				ObjScalePlus.GetComponent<UISprite>().alpha = SyncEndAlpha;
				ObjScaleMinus.GetComponent<UISprite>().alpha = SyncEndAlpha;
			}
		}
	}
	
	/// <summary>
	/// Copies stamina and affection values from the shared parameters into every number display at
	/// once.
	/// </summary>
	private void SetParam()
	{
		StaminaMax = SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.ActionPointMax;
		StaminaNow = SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.ActionPoint;
		ObjLifePoit.GetComponent<CreateGraphicFontNumberObjectForNGUIScript>().ValueForInt = StaminaNow;
		ObjLifePointMax.GetComponent<CreateGraphicFontNumberObjectForNGUIScript>().ValueForInt = StaminaMax;
		ObjLoveLevel.GetComponent<CreateGraphicFontNumberObjectForNGUIScript>().ValueForInt = HeroinePar.LoveLevel;
		ObjLovePoint.GetComponent<CreateGraphicFontNumberObjectForNGUIScript>().ValueForInt = HeroinePar.LovePoint;
		ObjLoveNext.GetComponent<CreateGraphicFontNumberObjectForNGUIScript>().ValueForInt = HeroinePar.LovePointMax;
        ObjLoveTotal.GetComponent<CreateGraphicFontNumberObjectForNGUIScript>().ValueForLong = HeroinePar.LovePointTotal;
        ObjLoveTotalLand.GetComponent<CreateGraphicFontNumberObjectForNGUIScript>().ValueForLong = HeroinePar.LovePointTotal;
	}
	
	//タッチ制御
	private bool StartStaminaConsumption( int val, bool seplay = true )
	{
		// Succeeds only when the current points are above 0 and the deduction would not go below
		// 0; for example, 5 points and a cost of 1 leaves 4. On failure, landscape opens the
		// stamina item window, and any other orientation shows a message in SystemWindow mode.
		StaminaMax = SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.ActionPointMax;
		StaminaNow = SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.ActionPoint;
		
		StaminaEnd = StaminaNow - val;
		if( StaminaNow > 0 && StaminaEnd >= 0 )
		{
			StaminEffectFlag = true;
			SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.ActionPoint = StaminaEnd;
		}
		else
		{
			if( SingletonMonoBehaviourScript<GameManager.ScreenManagerScript>.instance.Orientation == ScreenOrientation.Landscape ||
			    SingletonMonoBehaviourScript<GameManager.ScreenManagerScript>.instance.Orientation == ScreenOrientation.LandscapeLeft ||
			    SingletonMonoBehaviourScript<GameManager.ScreenManagerScript>.instance.Orientation == ScreenOrientation.LandscapeRight )
			{
				NotingStamina();
			}
			else
			{
				StartCoroutine( ColNotingStamina() );
			}
			return false;
		}
		
		return true;
	}
	
	private void StaminaRecovery()
	{
		// Adds one point up to the maximum. At the maximum CountEnd is cleared, and below it the
		// timer restarts with 600.
		int nowPoint = SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.ActionPoint;
		if( nowPoint >= SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.ActionPointMax )
		{
			SingletonMonoBehaviourScript<GameManager.RecoveryTimerManager>.instance.CountEnd = false;
		}
		else
		{
			nowPoint++;
		}

		SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.ActionPoint = nowPoint;
		ObjLifePoit.GetComponent<CreateGraphicFontNumberObjectForNGUIScript>().ValueForInt = nowPoint;
		
		if( nowPoint < SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.ActionPointMax )
		{
			SingletonMonoBehaviourScript<GameManager.RecoveryTimerManager>.instance.SetObject(ObjUiTimer);
			SingletonMonoBehaviourScript<GameManager.RecoveryTimerManager>.instance.SetTimer(600);
		}
	}
	
	private void UpdateStaminaConsumptionProduction()
	{
		if( StaminEffectFlag )
		{
			// With Start and End both 1, the counter commits on the third call (NowFrame 3, since
			// 1 + 1 < 3).
			int Start	= 1;
			int End		= 1;
			NowFrame++;

			if( Start > NowFrame )
			{
				return;
			}
			else if( End + Start < NowFrame )
			{
				NowFrame											= 0;
				StaminEffectFlag									= false;
				ObjLifePointMax.GetComponent<CreateGraphicFontNumberObjectForNGUIScript>().ValueForInt			= StaminaMax;

				ObjLifePoit.GetComponent<CreateGraphicFontNumberObjectForNGUIScript>().ValueForInt				= StaminaEnd;

				// The recovery timer starts only when this deduction drops the points from full to
				// one below full.
				if( StaminaEnd == StaminaMax - 1 )
				{
					SingletonMonoBehaviourScript<GameManager.RecoveryTimerManager>.instance.SetTimer(600);
				}

				SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.ActionPoint		= StaminaEnd;
			}
		}
	}

	// 愛情ポイントチェック
	private void LovePointCheck( int val )
	{
		// A gain of 0 or less does nothing. A gain that would pass the maximum is clamped, and a
		// level-up is flagged only below level 20 and when the scenario-end flag is not set.
		if( val > 0 )
		{
			PointUpEffectFlag = true;
			LovePointMax = HeroinePar.LovePointMax;
			LovePointNow = HeroinePar.LovePoint;
			LovePointEnd = LovePointNow + val;
			LoveNowAdd = val;
			
			if( LovePointEnd >= LovePointMax )
			{
				LovePointEnd = LovePointMax;
				LoveNowAdd = LovePointMax - LovePointNow;
				
				if( HeroinePar.LoveLevel < 20 && isLevelUpEffect() == false )
				{
					bLoveLevelUP = true;
				}
				else
				{
					bLoveLevelUP = false;
				}
			}
			LoveTotalAdd = val;
			LoveNowFrame = 0;
			EffectMan.Play( Scene_TouchEffect.TOUCH_EFFECT.POINTUP );
		}
	}

	// パーセンテージ生成
	private void UpdateLovePintProduction( GameObject objbar )
	{
		// Over frames 1 to 19 the counter shows LovePointNow plus a fraction of LoveNowAdd; for
		// example, 90 + 10 * 10/20 = 95 at frame 10. On frame 21 it commits the final values.
		if( ObjLovePoint == null )
		{
			return;
		}
		
		if(PointUpEffectFlag)
		{
			float Percent;
			int Start	= 0;
			int End		= 20;
			LoveNowFrame++;
			
			if( End > LoveNowFrame )
			{
				Percent				= (float)LoveNowFrame / (float)End;

				objbar.GetComponent<CreateGraphicFontNumberObjectForNGUIScript>().ValueForInt = (int)(LovePointNow + LoveNowAdd * Percent);
			}
			else if( End + Start < LoveNowFrame )
			{
				LoveNowFrame									= 0;
				PointUpEffectFlag								= false;
				objbar.GetComponent<CreateGraphicFontNumberObjectForNGUIScript>().ValueForInt = LovePointEnd;
				HeroinePar.LovePoint							= LovePointEnd;
				
				HeroinePar.LovePointTotal += LoveTotalAdd;
                ObjLoveTotal.GetComponent<CreateGraphicFontNumberObjectForNGUIScript>().ValueForLong = HeroinePar.LovePointTotal;
                ObjLoveTotalLand.GetComponent<CreateGraphicFontNumberObjectForNGUIScript>().ValueForLong = HeroinePar.LovePointTotal;
				EffectMan.Stop( Scene_TouchEffect.TOUCH_EFFECT.POINTUP );
				// Reaching the maximum below level 20 bumps HeroinePar.LoveLevel and starts the
				// level-up sequence with the API refresh.
				if( HeroinePar.LovePoint == LovePointMax &&
					LovePointMaxStart == false &&
					HeroinePar.LoveLevel < 20 )
				{
					if( isLevelUpEffect() == false )
					{
						ChangeProgreMode( MODE_TYPE.FavorabilityMAX );
						
						PlayEffect(0, Input.mousePosition.x, Input.mousePosition.y);
						
						PreLevel = HeroinePar.LoveLevel;
						
						HeroinePar.LoveLevel += 1;
						
						StartCoroutine( ColLovePointMax( true ) );
					}
				}
				else
				{
					ObjLovePoint.GetComponent<CreateGraphicFontNumberObjectForNGUIScript>().ValueForInt = LovePointEnd;
					EffectMan.Stop( Scene_TouchEffect.TOUCH_EFFECT.POINTUP );
				}
			}
		}
	}

	// メモ演出
	private IEnumerator ColLovePointMax( bool api )
	{
		// Shows one level-up; it is re-entered once per level gained. The counter target is
		// (PreLevel + 1) * 20 capped at 100; for example, PreLevel 2 gives 60, and PreLevel 5
		// gives 120, capped to 100.
		LoveEffectFlag = true;
		
		windowItem_Manager.SetStaminaButton( false );
		SetButtonsActive(false);
		int end = (PreLevel + 1) * 20;
		if( end >= 100 )
		{
			end = 100;
		}
		
		StartCoroutine( ColPointUpSync(end) );
		while( !bEndPointUpSync )
		{
			yield return (int)0;
		}

		PlayEffect(0, Input.mousePosition.x, Input.mousePosition.y);
		// When called from the counter path, the interrupt API refreshes the player data so the
		// new action-point maximum can be read.
		if( api )
		{
			StartCoroutine( APIPara.Interrupt() );
			while( !APIPara.IsAPILoadEnd() )
			{
				yield return (int)0;
			}
			NextLifePoint = SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.ActionPointMax;
		}

		EffectMan.Play( Scene_TouchEffect.TOUCH_EFFECT.LEVELUP );
		Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[15],1);
		while( EffectMan.IsPlaying(Scene_TouchEffect.TOUCH_EFFECT.LEVELUP) )
		{
			yield return (int)0;
		}
		// Raises the displayed level by one, and the mini-game check below reads this value back.
		ObjLoveLevel.GetComponent<CreateGraphicFontNumberObjectForNGUIScript>().ValueForInt += 1;
		
		yield return new WaitForSeconds(0.8f);
		EffectMan.Stop( Scene_TouchEffect.TOUCH_EFFECT.LEVELUP );
		
		// The +2 offset into TargetCharacterNameString is the one the inline comment describes.
		int charanameID = (int)tTouchCharaID + 2;//主人公を言わない属性で設定。
		string charaname = GameManager.defineManagerScript.TargetCharacterNameString[ charanameID ];
		string title;
		int next_level;
		bool bLifeUp = false;
		PreLevel += 1;
		next_level = PreLevel;
		int scenario_level = next_level;
		
		// The stamina-bonus window shows only when next_level > PreLifeMaxPoint - 10; for example,
		// a maximum of 25 and a new level of 16.
		if( next_level > PreLifeMaxPoint - 10 )
		{
			bLifeUp = true;
		}

		// チュートリアルカットin
		if( !SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.CheckTutorialFlg( GameManager.TutorialFlgType.tut_003 ) )
		{
			if( SingletonMonoBehaviourScript<GameManager.ScreenManagerScript>.instance.Orientation == ScreenOrientation.Portrait ||
			    SingletonMonoBehaviourScript<GameManager.ScreenManagerScript>.instance.Orientation == ScreenOrientation.PortraitUpsideDown )
			{
				SingletonMonoBehaviourScript<GameManager.ScreenManagerScript>.instance.Orientation = ScreenOrientation.Landscape;
			}
			
			if( SingletonMonoBehaviourScript<TutorialWindowManagerScript>.instance.OpenWindowFirstForTutorial( GameManager.TutorialFlgType.tut_003 ) )
			{
				while( SingletonMonoBehaviourScript<TutorialWindowManagerScript>.instance.isOpend )
				{
					yield return (int)0;
				}
			}
		}
		
			string word = string.Format("{0}の好感度レベルが{1}に上がりました。\nシナリオ {2}話が開放されました。", charaname, next_level, scenario_level );
			SingletonMonoBehaviourScript<GameManager.SystemWindowManagerScript>.instance.OpenWindow("レベルアップ", word, GameManager.SetButtonID.OK_BUTTON);
		
		while (SingletonMonoBehaviourScript<GameManager.SystemWindowManagerScript>.instance.GetButtonID() != GameManager.ButtonID.OK)
		{
			yield return (int)0;
		}
		
		SingletonMonoBehaviourScript<GameManager.SystemWindowManagerScript>.instance.CloseWindow();
		
		// ミニゲーム解放を通知
		int NowLevel = ObjLoveLevel.GetComponent<CreateGraphicFontNumberObjectForNGUIScript>().ValueForInt;
		if( HeroinePar.CheerClubFlg &&
			NowLevel == 3 )
		{
			title = string.Format("ミニゲーム解放");
			word = string.Format("「{0}」のミニゲームが解放されました。\n各キャラの「応援部情報」画面より\nプレイできます。", charaname );
			SingletonMonoBehaviourScript<GameManager.SystemWindowManagerScript>.instance.OpenWindow(title, word, GameManager.SetButtonID.OK_BUTTON);
		
			while (SingletonMonoBehaviourScript<GameManager.SystemWindowManagerScript>.instance.GetButtonID() != GameManager.ButtonID.OK)
			{
				yield return 0;
			}
			
			SingletonMonoBehaviourScript<GameManager.SystemWindowManagerScript>.instance.CloseWindow();
		}
		
		//行動力ボーナスポイント獲得
		SingletonMonoBehaviourScript<GameManager.TextAdvManagerScript>.instance.LoginBonusWindowForActionPointScript.SetSize(1);
		
		// The bonus window appears only when the server maximum grew beyond the pre-level-up
		// maximum, and then advances PreLifeMaxPoint by one.
		if( PreLifeMaxPoint < NextLifePoint )
		{
			if( bLifeUp )
			{
				int now		= PreLifeMaxPoint;
				int next	= PreLifeMaxPoint + 1;
				SingletonMonoBehaviourScript<GameManager.TextAdvManagerScript>.instance.LoginBonusWindowForActionPointScript.OpenWindow(now, next);
				
				if( SingletonMonoBehaviourScript<GameManager.ScreenManagerScript>.instance.Orientation == ScreenOrientation.Portrait ||
				   SingletonMonoBehaviourScript<GameManager.ScreenManagerScript>.instance.Orientation == ScreenOrientation.PortraitUpsideDown )
				{
					SingletonMonoBehaviourScript<GameManager.TextAdvManagerScript>.instance.LoginBonusWindowForActionPointScript.SetSize(0.4f);
				}

				ObjLifePoit.GetComponent<CreateGraphicFontNumberObjectForNGUIScript>().ValueForInt += AddLifePoint;
				if( next < StaminaRecoveryMax )
				{
					ObjLifePoit.GetComponent<CreateGraphicFontNumberObjectForNGUIScript>().ValueForInt = next;
				}

				ObjLifePointMax.GetComponent<CreateGraphicFontNumberObjectForNGUIScript>().ValueForInt = next;

				while (SingletonMonoBehaviourScript<GameManager.TextAdvManagerScript>.instance.LoginBonusWindowForActionPointScript.IsOpen)
				{
					yield return (int)0;
				}
				PreLifeMaxPoint += 1;
			}
		}
		
		// 好感度Lv20到達時の機能開放通知
		if( next_level == 20 )
		{
			int count = 0;
			// Counts the five heroines at level 20 or higher. The feature notice shows only when
			// this is the first one.
			for( int ii = 0; ii < 5; ii++ )
			{
				if( SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.CharacterParameters[ii].LoveLevel >= 20 )
				{
					count++;
				}
			}
			
			if( count == 1 )
			{
				SingletonMonoBehaviourScript<GameManager.SystemWindowManagerScript>.instance.OpenWindow("機能開放", "好感度Lvを20にすると\n【ヒロイン情報画面】で、そのヒロインの\n好感度Lvが変更できるようになります。", 100, 100);
				
				
				while (SingletonMonoBehaviourScript<GameManager.SystemWindowManagerScript>.instance.GetButtonID() != GameManager.ButtonID.OK)
				{
					yield return (int)0;
				}
				
				SingletonMonoBehaviourScript<GameManager.SystemWindowManagerScript>.instance.CloseWindow();
			}
		}
		
		SingletonMonoBehaviourScript<GameManager.SystemWindowManagerScript>.instance.OpenWindow("体力回復", "体力を10回復しました", 100, 100);
		while( SingletonMonoBehaviourScript<GameManager.SystemWindowManagerScript>.instance.GetButtonID() != GameManager.ButtonID.OK )
		{
			yield return (int)0;
		}
		SingletonMonoBehaviourScript<GameManager.SystemWindowManagerScript>.instance.CloseWindow();

		// Stops once the maximum has caught up and PreLevel has reached the heroine's level, then
		// starts the farewell. Otherwise the next 20-point step is shown and the sequence runs
		// again; for example, PreLevel 3 against LoveLevel 5 loops again.
		if( PreLifeMaxPoint >= NextLifePoint && PreLevel >= HeroinePar.LoveLevel )
		{
			SetUiMode(false);

			ObjLoveNext.GetComponent<CreateGraphicFontNumberObjectForNGUIScript>().ValueForInt = HeroinePar.LovePointMax;
			
			ObjLifePoit.GetComponent<CreateGraphicFontNumberObjectForNGUIScript>().ValueForInt += AddLifePoint;
			if( PreLifeMaxPoint < StaminaRecoveryMax )
			{
				ObjLifePoit.GetComponent<CreateGraphicFontNumberObjectForNGUIScript>().ValueForInt = PreLifeMaxPoint;
			}
			
			ChangeProgreMode( MODE_TYPE.FarewellReactionWait );
			LoveEffectFlag = false;
			bLoveLevelUP = false;
		}
		else
		{
			end += 20;
			if( end >= 100 )
			{
				end = 100;
			}
			
			ObjLovePoint.GetComponent<CreateGraphicFontNumberObjectForNGUIScript>().ValueForInt = 0;
			ObjLoveNext.GetComponent<CreateGraphicFontNumberObjectForNGUIScript>().ValueForInt = end;
			
			ObjLifePoit.GetComponent<CreateGraphicFontNumberObjectForNGUIScript>().ValueForInt += AddLifePoint;
			if( PreLifeMaxPoint < StaminaRecoveryMax )
			{
				ObjLifePoit.GetComponent<CreateGraphicFontNumberObjectForNGUIScript>().ValueForInt = PreLifeMaxPoint;
			}
			
			ObjLifePointMax.GetComponent<CreateGraphicFontNumberObjectForNGUIScript>().ValueForInt = PreLifeMaxPoint;
			StartCoroutine( ColLovePointMax( false ) );
			
		}
	}
	
	private bool bEndPointUpSync = true;
	// ポイント同期
	private IEnumerator ColPointUpSync( int end )
	{
		// Moves the point and total displays toward end in ten steps, one per frame; for example,
		// start 40 and end 60 step by 2 to 60. bEndPointUpSync lets callers wait for the end.
		bEndPointUpSync = false;
		float start = ObjLovePoint.GetComponent<CreateGraphicFontNumberObjectForNGUIScript>().ValueForInt;
		float StartTotal = ObjLoveTotal.GetComponent<CreateGraphicFontNumberObjectForNGUIScript>().ValueForInt;
		float fadd = ((float)end - start)/10;
		
		float count = 0;
		while( count != 10 )
		{
			count++;
			
			start		+= fadd;
			StartTotal	+= fadd;

			ObjLoveTotal.GetComponent<CreateGraphicFontNumberObjectForNGUIScript>().ValueForLong	= (long)StartTotal;
            ObjLoveTotalLand.GetComponent<CreateGraphicFontNumberObjectForNGUIScript>().ValueForLong = (long)StartTotal;
			ObjLovePoint.GetComponent<CreateGraphicFontNumberObjectForNGUIScript>().ValueForInt = (int)start;
			yield return 0.1f;
		}
		bEndPointUpSync = true;
	}

	// スタミナ無し
	private IEnumerator ColNotingStamina()
	{
		// Used outside landscape: blocks the mode in SystemWindow until OK is pressed, then
		// returns to TouchMode.
		ChangeProgreMode( MODE_TYPE.SystemWindow );
		SingletonMonoBehaviourScript<GameManager.SystemWindowManagerScript>.instance.OpenWindow("体力がありません。\nアイテムを使用してください。", GameManager.SetButtonID.OK_BUTTON);
		
		GameManager.ButtonID buttonID = GameManager.ButtonID.Empty;
		
		do
		{
			buttonID = SingletonMonoBehaviourScript<GameManager.SystemWindowManagerScript>.instance.GetButtonID();
			yield return 0;
		}
		while( buttonID != GameManager.ButtonID.OK );
		
		SingletonMonoBehaviourScript<GameManager.SystemWindowManagerScript>.instance.CloseWindow();
		ChangeProgreMode( MODE_TYPE.TouchMode );
	}
	
	/// <summary>
	/// Lets other components run the interrupt API and poll GetEndAPIProcessTouch for the result.
	/// </summary>
	public void APIProcessTouch()
	{
		StartCoroutine( APIPara.Interrupt() );
	}
	
	public bool GetEndAPIProcessTouch()
	{
		return APIPara.IsAPILoadEnd();
	}
	
	// メニュー開く
	private void NotingStamina()
	{
		// Blocks touch input, which also moves to Wait, then opens the stamina item window for
		// use.
		SetIoBlock(true);
		windowItem_Manager.IsHaveStamina();
		windowItem_Manager.OpneWindowUseItem( Scene_LocationWindowItem.ITEM_TYPE.STAMINA, true, GameManager.CharacterType.Haruka );
	}
	
	// タッチモードへ移行
	private void GotoTouchMode()
	{
		// Restores the touch controls and the stamina button and enters TouchMode, if the current
		// mode allows it.
		ObjUiTouchable.SetActive(true);
		ObjScaleScroll.SetActive(true);
		ChangeProgreMode( MODE_TYPE.TouchMode );
		windowItem_Manager.SetStaminaButton( true );
		for( int ii =0; ii < oTouchButton.Length; ii++ )
		{
			oTouchButton[ii].SetActive(true);
		}
	}

	// 進行状態に応じてUIの制御
	private void SetUiMode( bool flag )
	{
        // flag true shows the touch UI and the landscape touch message window, and turns Live2D
        // projection off. false does the reverse. The base position for up/down moves is captured
        // here.
        if (tutorialProgressState == GameManager.TutorialProgressState.TouchModeStart)
        {
            GrayDownMenuButton();
        }
		// キャラ動かすとき
		if( flag )
		{
			AdvUiMessageWindow.SetWindowMode(AdvUiMessageWindow.WindowMode.TouchLandscape);
		}
		else
		{
			AdvUiMessageWindow.SetWindowMode(AdvUiMessageWindow.WindowMode.Normal);
		}
		
		TouchScrMan.ModeFlag = flag;
		
		// 消す
		ObjUiMain.SetActive( flag );
		
		SingletonMonoBehaviourScript<CharacterManager>.instance.SetTouchDisp( flag );

        if (CharamMan != null && oCharaLive2d != null)
                vCharaBasePos = oCharaLive2d.GetComponent<LAppModelProxy>().GetLocalPosition();

		GameObject.Find( "CharaCamera" ).GetComponent<Live2DCamera>().SetProjection( !flag );
	}

	/// <summary>
	/// Opens the stamina item flow only from TouchMode when no effect is running.
	/// </summary>
	public void OnClicLifeItmeUsed()
	{
		if( !InputCheck() )
		{
			return;
		}
		if( eProgreMode != MODE_TYPE.TouchMode )
		{
			return;
		}
		UseItem();
	}

	private void UseItem()
	{
		SetIoBlock(true);

		// Only landscape orientations open the item window, showing the stamina list or the empty
		// variant.
		if( SingletonMonoBehaviourScript<GameManager.ScreenManagerScript>.instance.Orientation == ScreenOrientation.LandscapeLeft ||
		    SingletonMonoBehaviourScript<GameManager.ScreenManagerScript>.instance.Orientation == ScreenOrientation.LandscapeRight ||
		    SingletonMonoBehaviourScript<GameManager.ScreenManagerScript>.instance.Orientation == ScreenOrientation.Landscape )
		{
			bool exist = windowItem_Manager.IsHaveStamina();
			Scene_LocationWindowItem.ITEM_TYPE type = Scene_LocationWindowItem.ITEM_TYPE.STAMINA;
			if( !exist )
			{
				type = Scene_LocationWindowItem.ITEM_TYPE.NON_STAMINA;
			}
			
			windowItem_Manager.OpneWindowUseItem( type, false, GameManager.CharacterType.Haruka );
		}
	}

	/// <summary>
	/// Opens the present flow only from TouchMode when no effect is running.
	/// </summary>
	public void OnClicAmuletItmeUsed()
	{
		if( !InputCheck() )
		{
			return;
		}
		if( eProgreMode != MODE_TYPE.TouchMode )
		{
			return;
		}
		PresentGift();
	}

	private void PresentGift()
	{
		SetIoBlock(true);
		
		// The values before a present are saved, so a level-up it causes can be compared
		// afterwards.
		PreLifeMaxPoint = SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.ActionPointMax;
		PreLevel = HeroinePar.LoveLevel;
		bool exist = windowItem_Manager.IsHavePresent( tTouchCharaID );
		Scene_LocationWindowItem.ITEM_TYPE type = Scene_LocationWindowItem.ITEM_TYPE.PRESENT;
		if( !exist )
		{
			type = Scene_LocationWindowItem.ITEM_TYPE.NON_PRESENT;
		}
		
		windowItem_Manager.OpneWindowUseItem( type, false, tTouchCharaID );
	}

	private int SclBarColor = 0;
	/// <summary>
	/// MoveAdd stays in the range -MoveMin to MoveMax (-1 to 4) and changes in steps of MoveOff
	/// (0.5).
	/// </summary>
	private float MoveAdd = 0.0f;
	private float MoveOff = 0.5f;
	private float MoveMax = 4;
	private float MoveMin = 1;

	// キャラ上へ
	public void OnCharaMoveUp()
	{
		// For example, MoveAdd 3.5 becomes 4 and moves the model up 4 from its base. The next
		// press gives 4.5, which is clamped back to 4, plays a different sound and does not move
		// the model.
		if( !InputCheck() )
		{
			return;
		}
		if(eProgreMode == MODE_TYPE.TouchMode)
		{
			Vector3 vNextPos = vCharaBasePos;
			MoveAdd += MoveOff;
			if( MoveMax < MoveAdd )
			{
				MoveAdd = MoveMax;
				SclBarColor = SyncSclMax;
				Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[1],1);
			}
			else
			{
				Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[ 0 ],1);
				vNextPos.y += MoveAdd;
				SclBarColor = SyncSclMax;
				ObjScalePlus.GetComponent<UISprite>().alpha = SyncDefAlpha;
				oCharaLive2d.GetComponent<LAppModelProxy>().SetPosition( vNextPos );
			}
		}
	}
	
	// キャラ下へ
	public void OnCharaMoveDown()
	{
		if( !InputCheck() )
		{
			return;
		}
		if(eProgreMode == MODE_TYPE.TouchMode)
		{
			// Mirrors OnCharaMoveUp: below -MoveMin it clamps and plays the limit sound without
			// moving.
			Vector3 vNextPos = vCharaBasePos;
			MoveAdd -= MoveOff;
			
			if( -MoveMin > MoveAdd )
			{
				MoveAdd = -MoveMin;
				SclBarColor = SyncSclMax;
				Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[1],1);
			}
			else
			{
				Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[ 0 ],1);
				vNextPos.y += MoveAdd;
				SclBarColor = SyncSclMax;
				ObjScaleMinus.GetComponent<UISprite>().alpha = SyncDefAlpha;
				oCharaLive2d.GetComponent<LAppModelProxy>().SetPosition( vNextPos );
			}
		}
	}
	
	public void ResetMovePos()
	{
		// Clears the offset, so the next move starts from the base position again.
		MoveAdd = 0.0f;
	}
	
	// キャラのスケール変更
	private void CharaScaleChange( float val )
	{
		// Moves the scroll bar by val and applies the resulting scale to the model in the same way
		// as ScaleScrollValChage.
		ObjScaleScroll.GetComponent<UIScrollBar>().value += val;
		cTouchInput.SetParam( ObjScaleScroll.GetComponent<UIScrollBar>().value );
		if( oCharaLive2d != null )
		{
			float setScale = fCharaBaseScale * cTouchInput.GetScale2() * -1;
			oCharaLive2d.GetComponent<LAppModelProxy>().SetScale(setScale);
		}
	}
	
	public void OnClicCloseItemWindow()
	{
		// Plays a sound and closes the item window.
		Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[ 12 ],1);
		windowItem_Manager.CloseWindowUseItem();
	}
	
	private void OnGUI()
	{
	}
	
	// 操作ブロックの設定
	public void SetIoBlock( bool flag )
	{
		// Blocking input moves to Wait. Unblocking returns to TouchMode unless a level-up is in
		// progress in FavorabilityMAX.
		bTouchIoBlock = flag;
		oTouchBlock.SetActive(flag);
		if( !flag )
		{
			if( eProgreMode != MODE_TYPE.FavorabilityMAX )
			{
				ChangeProgreMode(MODE_TYPE.TouchMode);
			}
		}
		else
		{
			ChangeProgreMode(MODE_TYPE.Wait);
		}
	}
	
	/// <summary>
	/// Each button passes the touch-point name that SetReactionKey matches.
	/// </summary>
	public void onClicTouchButton01()
	{
		TouchAction( "head" );
	}
	
	public void onClicTouchButton02()
	{
		TouchAction( "face" );
	}
	
	public void onClicTouchButton03()
	{
		TouchAction( "torso" );
	}
	
	public void onClicTouchButton04()
	{
		TouchAction( "foot" );
	}
	
	public void onClicTouchButton05()
	{
		TouchAction( "arm_l_a" );
	}

	private bool isLevelUpEffect()
	{
		// Level-ups are suppressed once the heroine's scenario-end flag is set.
		bool bRide = false;
		
		if(HeroinePar.ScenarioEndFlg)
		{
				bRide = true;
		}
		
		return bRide;
	}
	
	private bool mReStartFlag = false;
	
	/// <summary>
	/// Resuming in TouchMode reloads the data through the interrupt API. Resuming in any other mode
	/// except the ending ones sets a pending restart, which the next ChangeProgreMode call carries
	/// out.
	/// </summary>
	void OnApplicationPause(bool pauseStatus)
	{
		if( pauseStatus == true )
		{
			mReStartFlag = false;
		}
		else if( eProgreMode == MODE_TYPE.TouchMode )
		{
			eGoShop = NEXT_MODE.GO_RELOAD;
            StartCoroutine( APIPara.Interrupt() );
			ChangeProgreMode( MODE_TYPE.InterruptWait );
		}
		else
		{
			if( eProgreMode != MODE_TYPE.End &&
				eProgreMode != MODE_TYPE.EndWait &&
				eProgreMode != MODE_TYPE.FarewellReaction &&
				eProgreMode != MODE_TYPE.FarewellReactionWait )
			{
				mReStartFlag = true;
			}
		}
	}

	// コレクション状況の反映
	private void CollectionUISet( JSONObject reaction_count_detail )
	{
		// Reads the server's per-category reaction counts. Keys 3 to 7 map to collection IDs 0 to
		// 4 and read the "not" field, while key 8 maps to ID 5 and reads the current location's
		// field. A category counts as newly completed when its count equals 3, or 2 for key 8.
		int postCount		= 3;
		int postTorsoCount	= 2;
		string locNo = "not";

		bool newTouch = false;
		for( int keyNo = 0; keyNo < reaction_count_detail.Count; keyNo ++ )
		{
			int CollectionID = -1;
			int iTouchCount = 0;
			JSONObject nextJson = reaction_count_detail[ keyNo ];
			
			// Keys arrive as numeric strings and are parsed, so each one must be an integer.
			int jsonCountKey = int.Parse( reaction_count_detail.keys[ keyNo ] );
			newTouch = false;
			switch( jsonCountKey )
			{
				case 3:
					CollectionID = 0;
					iTouchCount = (int)nextJson.GetField( locNo ).n;
					APIPara.SetDetailCount( CollectionID, iTouchCount );
					if( iTouchCount == postCount )
					{
						newTouch = true;
					}
					break;
				case 4:
					CollectionID = 1;
					iTouchCount = (int)nextJson.GetField( locNo ).n;
					APIPara.SetDetailCount( CollectionID, iTouchCount );
					if( iTouchCount == postCount )
					{
						newTouch = true;
					}
					break;
				case 5:
					CollectionID = 2;
					iTouchCount = (int)nextJson.GetField( locNo ).n;
					APIPara.SetDetailCount( CollectionID, iTouchCount );
					if( iTouchCount == postCount )
					{
						newTouch = true;
					}
					break;
				case 6:
					CollectionID = 3;
					iTouchCount = (int)nextJson.GetField( locNo ).n;
					APIPara.SetDetailCount( CollectionID, iTouchCount );
					if( iTouchCount == postCount )
					{
						newTouch = true;
					}
					break;
				case 7:
					CollectionID = 4;
					iTouchCount = (int)nextJson.GetField( locNo ).n;
					APIPara.SetDetailCount( CollectionID, iTouchCount );
					if( iTouchCount == postCount )
					{
						newTouch = true;
					}
					break;
				case 8:
					string local = GameManager.defineManagerScript.LocationKey[ (int)SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.LocationID ];
					CollectionID = 5;
					if( nextJson.GetField( local ) != null )		// 現在の場所のデータがあるかチェック
					{
						iTouchCount = (int)nextJson.GetField( local ).n;
						APIPara.SetDetailCount( CollectionID, iTouchCount );
						if( iTouchCount == postTorsoCount )
						{
							newTouch = true;
						}
					}
					break;
			}
			
			if( newTouch )
			{
				TouchScrMan.ChangeCollectionTouchButton( CollectionID );
			}
		}
	}
	
	private void CollectionUISet()
	{
		// Adds the last touch or talk to its collection count once, then resets touch_type to -1,
		// so later calls do nothing until a new touch. The threshold is at least 3, or at least 2
		// for talks.
		if( APIPara.IsNewTouch() &&
		    touch_type != -1 )
		{
			int AddDetail = APIPara.AddDetailCount( touch_type );
		    int postCount = 3;
		    int postTorsoCount = 2;
			if( touch_type == 5 )
			{
				if( AddDetail >= postTorsoCount )
				{
					TouchScrMan.ChangeCollectionTouchButton( touch_type );
				}
			}
			else
			{
				if( AddDetail >= postCount )
				{
					TouchScrMan.ChangeCollectionTouchButton( touch_type );
				}
			}
			touch_type = -1;
		}
	}
	
	/// <summary>
	/// Returns true when a pending restart took over the transition, so the caller skips its own
	/// change.
	/// </summary>
	private bool ReRodeCheck( MODE_TYPE mode )
	{
		if( mReStartFlag )
		{
			mReStartFlag = false;
			ChangeProgreMode( MODE_TYPE.ReStart );
			tReStartMode = mode;
			return true;
		}
		return false;	
	}
	
	private GameManager.TutorialProgressState tutorialProgressState = GameManager.TutorialProgressState.BootStart;
	private bool checkEnableTutorialState = false;									// チュートリアルの判定基準となるステータスの判定実行済みフラグ
	/// <summary>
	/// 0 to 4 are the body-part touches, 5 is a talk, and -1 means nothing is waiting to be
	/// counted.
	/// </summary>
	private int touch_type = -1;

	/// <summary>
	/// Sets the state of the tutorial progress.
	/// </summary>
	/// <param name="json">Json.</param>
	private void SetTutorialProgressState( JSONObject json )
	{
		// Only the first call parses the tutorial state. Each later call just clears the wait
		// flag.
		if (!checkEnableTutorialState)
		{
			isTutorialProgressCheck = true;
			
			JSONObject playerData = json.GetField("player_data");
			
			tutorialProgressState = (GameManager.TutorialProgressState)int.Parse(playerData.GetField("tutorial").str);
			
			// In this state the tutorial API is called and the flag stays set until its result is
			// handled.
			if (tutorialProgressState == GameManager.TutorialProgressState.FirstLocationMoveUseAmulet)
			{
				// TouchModeStart状態に変更
				StartCoroutine(APIRequestTutorialFirstTouchModeStart());
			}
			else if (tutorialProgressState == GameManager.TutorialProgressState.TouchModeStart)
			{
				// 下部メニューボタングレーアウト化が必要な場合はここで実施
				GrayDownMenuButton();
				isTutorialProgressCheck = false;
			}
			else
			{
				isTutorialProgressCheck = false;
			}
			
			checkEnableTutorialState = true;
		}
		else
		{
			isTutorialProgressCheck = false;
		}
	}

	/// <summary>
	/// Checks the tutorial progress state in touch mode end.
	/// </summary>
	private void CheckTutorialProgressStateTouchModeEnd()
	{
		// The tutorial advances only from TouchModeStart; every other state clears the wait flag
		// at once.
		isTutorialProgressCheck = true;
		
		if (tutorialProgressState == GameManager.TutorialProgressState.TouchModeStart)
		{
			// ShopIntroductionStartにするAPI発行
			StartCoroutine(APIRequestTutorialFirstTouchModeEnd());
		}
		else
		{
			isTutorialProgressCheck = false;
		}
	}

	/// <summary>
	/// 「チュートリアルのステートをTouchModeStartにする」APIを発行
	/// </summary>
	/// <returns></returns>
	private IEnumerator APIRequestTutorialFirstTouchModeStart()
	{
		Hashtable param = new Hashtable();
		// The state is sent as its integer value in string form.
		param.Add("set_tutorial", ((int)GameManager.TutorialProgressState.TouchModeStart).ToString());
		SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.HttpAccessStart(GameManager.HTTPAccessType.CheckLogin, param);
		while (!SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.AccessCheck())
		{
			yield return 0;
		}
		
		// JSON形式に変換
		JSONObject json = SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.GetDataToJson();
		
		bool isError = true;
		
		if (json != null)
			if (json.GetField("API_STATE") != null)
				isError = false;
		
		if (!isError)
		{
			CheckResultStateTutorialFirstTouchModeStart(json);
		}
		else
		{
			isTutorialProgressCheck = false;
		}
	}

	/// <summary>
	/// 「チュートリアルのステートを次に進める」APIを発行
	/// </summary>
	/// <returns></returns>
	private IEnumerator APIRequestTutorialFirstTouchModeEnd()
	{
		Hashtable param = new Hashtable();
		param.Add("set_tutorial", ((int)GameManager.TutorialProgressState.ShopIntroductionStart).ToString());
		SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.HttpAccessStart(GameManager.HTTPAccessType.CheckLogin, param);
		while (!SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.AccessCheck())
		{
			yield return 0;
		}
		
		// JSON形式に変換
		JSONObject json = SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.GetDataToJson();
		
		bool isError = true;
		
		if (json != null)
			if (json.GetField("API_STATE") != null)
				isError = false;
		
		if (!isError)
		{
			CheckResultTutorialFirstTouchModeStateEnd(json);
		}
		else
		{
			isTutorialProgressCheck = false;
		}
	}

	/// <summary>
	/// 「チュートリアルのステートをTouchModeStartにする」APIを発行結果を処理
	/// </summary>
	/// <param name="json"></param>
	private void CheckResultStateTutorialFirstTouchModeStart(JSONObject json)
	{
		// The local state and the gray-out change only when the server answers OK; the wait flag
		// is cleared either way.
		if (json.GetField("API_STATE").str == GameManager.ErrorCode.OK.ToString())
		{
			// 下部メニューをグレーアウト
			GrayDownMenuButton();
			tutorialProgressState = GameManager.TutorialProgressState.TouchModeStart;
		}
		isTutorialProgressCheck = false;
	}

	/// <summary>
	/// 「チュートリアルのステートを次に進める」APIを発行結果を処理
	/// </summary>
	/// <param name="json"></param>
	private void CheckResultTutorialFirstTouchModeStateEnd(JSONObject json)
	{
		// Both branches clear the flag, so the end sequence continues whether or not the state
		// advanced.
		if (json.GetField("API_STATE").str == GameManager.ErrorCode.OK.ToString())
		{
			isTutorialProgressCheck = false;
		}
		else
		{
			isTutorialProgressCheck = false;
		}
	}

	/// <summary>
	/// 下部メニューを押せなくする
	/// </summary>
	private void GrayDownMenuButton()
	{
		// 表層にブロック用のビューを表示
		objTouchBlock.SetActive(true);
		
		// 下部メニューをグレーアウト
		MoveButton.GetComponent<UISprite>().color = Color.gray;
		// Besides the button itself, the move button's first child sprite is also tinted gray.
		MoveButton.transform.GetChild(0).GetComponent<UISprite>().color = Color.gray;
		ItemButton.GetComponent<UISprite>().color = Color.gray;
		CollectionButton.GetComponent<UISprite>().color = Color.gray;
	}
}
