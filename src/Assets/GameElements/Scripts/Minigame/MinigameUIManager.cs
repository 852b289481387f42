/*
 * Drives the minigame's on-screen layer: the countdown, Ready Go and stage clear animations, the
 * segmented love gauge, the score and coin readouts, the danger and game over effects, and the
 * lottery. Update reads the shared game state each frame. In Start it advances the opening
 * sequence, in Pause it handles the campaign refill, and in Clear it runs the post-clear score
 * tally. FixedUpdate does nothing in the Pause, Start, Clear and GameOver states; in any other
 * state it drains love points and adds score. Each gauge slider holds 1000 points: SetLoveGauge
 * builds the slider stack for a value, and NextSetLoveGauge swaps in the next slider whenever the
 * current one, held in loveGauge, empties. OnInitialize must run before FirstStart or any gauge
 * call, because it builds the slider lists and the lottery object. Points and state live in
 * MinigameParameterManager, and flow changes are handed back to MiniGameManager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using Utage;

namespace MinigameManager
{
	public class MinigameUIManager : SingletonMonoBehaviourScript<MinigameUIManager>
	{
		//===================================
		//	定数
		//===================================
		const int LOVE_GAUGE_RED_INDEX 			= 0;				// 愛情値ケージ(赤網)のリストインデックス
		const int LOVE_GAUGE_YELLOW_INDEX 		= 1;				// 愛情値ゲージ(黄色網)のリストインデックス

		/// <summary>
		/// Indices into loveGaugeLoopList, matching its fill order in OnInitialize; the loop
		/// sliders are shown as green and blue back/front pairs that alternate as loops are used
		/// up.
		/// </summary>
		const int LOVE_GAUGE_GREEN_BACK_INDEX 	= 0;			// 愛情値ゲージ(緑背網)のリストインデックス
		const int LOVE_GAUGE_BLUE_BACK_INDEX 	= 1;			// 愛情値ゲージ(青背網)のリストインデックス
		const int LOVE_GAUGE_GREEN_FRONT_INDEX 	= 2;			// 愛情値ゲージ(緑表網)のリストインデックス
		const int LOVE_GAUGE_BLUE_FRONT_INDEX 	= 3;			// 愛情値ゲージ(青表網)のリストインデックス

		/// <summary>
		/// Full value of one slider; a full slider stands for 1000 love points.
		/// </summary>
		const float SLIDER_MAX_VALUE 		= 1.0f;				// ケージのMAX値
		/// <summary>
		/// Number of countdown sounds to play, one per second, with the first on the first counted
		/// frame.
		/// </summary>
		const int COUNT_DOWN_COUNT 		= 3;				// カウントダウン時の最初SE再生に必要なカウント


		//===================================
		//	Public
		//===================================
		public UISpriteAnimation countdown;							// Ready Go Stage Clear アニメーション
		public UISpriteAnimation readyGo;							// Ready Go Stage Clear アニメーション
		public UISpriteAnimation stageClear;						// Ready Go Stage Clear アニメーション
		public EffectGameOver gameOverEffect;						// GameOverエフェクト
		public AnimationLottery lottery;								// 抽選アニメーション

		public UISlider loveGaugeRed;								// 愛情ゲージケージ(赤網)
		public UISlider loveGaugeYellow;							// 愛情ゲージケージ(黄色網)

		public UISlider loveGaugeGreenBack;						// 愛情値ケージ(緑背網)
		public UISlider loveGaugeBlueBack;						// 愛情値ケージ(青背網)
		public UISlider loveGaugeGreenFront;						// 愛情値ケージ(緑表網)
		public UISlider loveGaugeBlueFront;						// 愛情値ケージ(青表網)

		public UISpriteAnimationManager glitter;						// 愛情ゲージMAXのキラキラ
		public EffectDangerLoveGauge dangerEffect;					// 愛情ゲージ警告エフェクト
		public CreateGraphicFontNumberObjectForNGUIScript nowLoveGauge;		// 愛情ゲージの愛情値
		public CreateGraphicFontNumberObjectForNGUIScript maxLoveGauge;		// 愛情ゲージの最大値

		public CreateGraphicFontNumberObjectForNGUIScript scoreGauge;			// スコアの数値
		public GameObject getLotteryItemListButton;					// マイガチャボタン
		public GameObject parent;										// 抽選リスト呼び出し親オブジェクトObjA_PanelGirlRoot
		public GameObject getLotteryItemWindow;						// 抽選リスト初期表示オブジェクト
		public UILabel scoreGaugeLabel;								// スコアの数値

		//===================================
		//	SerializeField
		//===================================
		[SerializeField]
		private GameObject coinGaugeView;						// コインゲージ用ビュー
		[SerializeField]
		private CreateGraphicFontNumberObjectForNGUIScript coinGauge;	// コインの数値
		[SerializeField]
		private GameObject lotteryRoot;								// 抽選アニメーションのオブジェクトルート

		[SerializeField]
		private UIButton	hiSpeedButton;							// HiSpeed切り替えボタン
		[SerializeField]
		private UISprite	hiSpeedButtonSprite;					// HiSpeed切り替えスプライト

		//===================================
		//	Private
		//===================================
		private bool isPause;									// Puase状態の管理
		/// <summary>
		/// Set by PlayCountScore and cleared by Update once the post-clear tally has drained the
		/// love points, which then starts the lottery.
		/// </summary>
		private bool isCount;									// 滞在時間によるスコア計算中の管理

		/// <summary>
		/// Love points moved into score each frame during the tally; fixed once by PlayCountScore.
		/// </summary>
		private float minusScoreLovePoint;						// 滞在時間によるスコア計算で使う値

		/// <summary>
		/// Countdown sounds still to play; seInterval is the time left until the next one.
		/// </summary>
		private int coutdownCount;								// countdown再生時のSE再生用管理
		private float seInterval;								// countdown再生時のSE再生用管理

		/// <summary>
		/// Amount added to MaxLovePoint each frame while the campaign refill runs;
		/// lastCampaignPoint is the target at which it stops.
		/// </summary>
		private float campaignPoint;							// キャンペーンアイテム使用時の計算用
		private bool isUseCampaignItem;							// キャンペーンアイテム使用時の開始管理
		private float lastCampaignPoint;						// キャンペーンアイテム使用時の計算用

		/// <summary>
		/// Slider currently draining; FixedUpdate lowers it and NextSetLoveGauge replaces it when
		/// it reaches zero.
		/// </summary>
		private UISlider loveGauge;								// 愛情ゲージの管理
		private List<UISlider> loveGaugeList;					// 愛情ゲージの通常リスト
		private List<UISlider> loveGaugeLoopList;				// 愛情ゲージのループ時のリスト

		/// <summary>
		/// loveGaugeCount is the number of base sliders in use, at most two; loveGaugeLoopCount is
		/// the number of loop sliders, the current one included, left before the gauge falls back
		/// to yellow and red.
		/// </summary>
		private int loveGaugeCount;								// 必要な愛情ゲージのケージ数
		private int loveGaugeLoopCount;							// 現在のループ数

		/// <summary>
		/// Initializes a new instance of the <see cref="MinigameUIManager"/> class.
		/// </summary>
		public MinigameUIManager() : base()
		{

		}

		/// <summary>
		/// Executed at the first update method of MonoBehaviour.(Lazy class initialization.Called before first use.)
		/// </summary>
		public override void OnInitialize()
		{
			isPause = false;
			isCount = false;

			minusScoreLovePoint = 0.0f;

			coutdownCount = COUNT_DOWN_COUNT;
			seInterval = 0.0f;

			campaignPoint = 0.0f;
			isUseCampaignItem = false;

			loveGaugeCount = 0;
			loveGaugeLoopCount = 0;

			// 愛情ケージリストの設定
			loveGaugeList = new List<UISlider>();
			// Order must match the index constants above; SetLoveGauge fills these from index 0
			// upward.
			loveGaugeList.Add( loveGaugeRed );
			loveGaugeList.Add( loveGaugeYellow );

			// 愛情ケージループ時の管理リストの設定
			loveGaugeLoopList = new List<UISlider>();
			// Order must match the back/front index constants used by SetLoveGauge and
			// NextSetLoveGauge.
			loveGaugeLoopList.Add( loveGaugeGreenBack );
			loveGaugeLoopList.Add( loveGaugeBlueBack );
			loveGaugeLoopList.Add( loveGaugeGreenFront );
			loveGaugeLoopList.Add( loveGaugeBlueFront );


			// The lottery prefab is loaded from Resources and placed under lotteryRoot with its
			// position, scale and rotation reset. It stays hidden until PlayLottery shows it in
			// campaign mode.
			GameObject obj = Instantiate( Resources.Load( "MinigameData/Prefabs/Lottery" ) ) as GameObject;
			obj.transform.parent = lotteryRoot.transform;
			obj.transform.localPosition = Vector3.zero;
			obj.transform.localScale    = Vector3.one;
			obj.transform.eulerAngles   = Vector3.zero;	

			lottery = obj.GetComponent<AnimationLottery>();
			lottery.gameObject.SetActive( false );
		}

		/// <summary>
		/// 初回起動時の初期化
		/// </summary>
		public void FirstStart()
		{
			// Both readouts and the gauge are drawn from MaxLovePoint, not LovePoint.
			SetLovePoint();
			SetLoveGauge();

			// The score is shown truncated to an int.
			scoreGaugeLabel.text = ((int)MinigameParameterManager.instance.ScorePoint).ToString();

			// The coin display appears only in campaign runs and starts at zero; FixedUpdate then
			// shows CoinCount.
			if( MinigameParameterManager.instance.IsCampaign )
			{
				coinGaugeView.SetActive( true );
				coinGauge.ValueForLong = 0;
			}
			else
			{
				coinGaugeView.SetActive( false );
			}
		}

		/// <summary>
		/// ミニゲーム開始
		/// </summary>
		public void Init()
		{
			// Clears the pause flag and the countdown sound timer, so Update's Start branch does
			// not treat a fresh countdown as resuming from pause. Also hides every animation and
			// effect left over from an earlier run.
			isPause = false;
			isCount = false;

			coutdownCount = COUNT_DOWN_COUNT;
			seInterval = 0.0f;

			if( countdown.gameObject.activeSelf )
				countdown.gameObject.SetActive( false );

			if( readyGo.gameObject.activeSelf )
				readyGo.gameObject.SetActive( false );

			if( stageClear.gameObject.activeSelf )
				stageClear.gameObject.SetActive( false );

			if( gameOverEffect.gameObject.activeSelf )
				gameOverEffect.gameObject.SetActive( false );

			if( dangerEffect.tweenAlpha.enabled )
				dangerEffect.Stop();

			if( MinigameParameterManager.instance.IsCampaign )
			{
				coinGaugeView.SetActive( true );
				coinGauge.ValueForLong = 0;
			}
			else
			{
				coinGaugeView.SetActive( false );
			}
		}

		/// <summary>
		/// Update this instance.
		/// </summary>
		private void Update()
		{
			// Pauseの場合
			if( MinigameParameterManager.instance.StateGame == GameState.Pause )
			{
				// CampaignItem使用時の愛情ゲージ値の計算
				if( isUseCampaignItem )
				{
					// Campaign refill: MaxLovePoint climbs by campaignPoint each frame while
					// paused. With a CampaignItemPlusLife of 600 it rises 10 per frame and reaches
					// lastCampaignPoint after 60 frames. At that point both the maximum and the
					// current points are set to the target, and the stage is restarted.
					MinigameParameterManager.instance.MaxLovePoint += campaignPoint;
					if( MinigameParameterManager.instance.MaxLovePoint >= lastCampaignPoint )
					{
						MinigameParameterManager.instance.MaxLovePoint = lastCampaignPoint;
						MinigameParameterManager.instance.LovePoint = lastCampaignPoint;

						isUseCampaignItem = false;

						MiniGameManager.instance.StageStart();
					}

					// During the refill both readouts show the growing maximum.
					nowLoveGauge.ValueForInt = (int)MinigameParameterManager.instance.MaxLovePoint;
					maxLoveGauge.ValueForInt = (int)MinigameParameterManager.instance.MaxLovePoint;
				}
				else
				{
					// カウントダウン表示中の処理
					if( countdown.gameObject.activeSelf && countdown.isPlaying )
					{
						// isPause marks the animation as stopped by a pause, so the Start branch
						// resumes it instead of treating it as finished.
						isPause = true;
						countdown.Pause();
					}
	
					// スタートゴー中の処理
					if( readyGo.gameObject.activeSelf && readyGo.isPlaying )
					{
						isPause = true;
						readyGo.Pause();
					}
				}
			}
			// Start時の場合
			else if( MinigameParameterManager.instance.StateGame == GameState.Start )
			{
				// カウントダウン中の処理
				if( countdown.gameObject.activeSelf && !countdown.isPlaying )
				{
					// ポーズ解除時の再生再開
					if( isPause )
					{
						// A stopped countdown means either a pause has ended or the countdown has
						// finished; isPause tells the two apart.
						isPause = false;
						countdown.Play();
					}
					// ゲーム開始の場合の処理
					else
					{
						// Countdown finished: hide it so this runs once, and hand over to Ready
						// Go, whose end starts the game below.
						countdown.gameObject.SetActive( false );
						PlayReadyGo();
					}
				}
				
				// スタートゴー中の処理
				if( readyGo.gameObject.activeSelf && !readyGo.isPlaying )
				{
					// ポーズ解除時の再生再開
					if( isPause )
					{
						isPause = false;
						readyGo.Play();
					}
					// ゲーム開始の場合の処理
					else
					{
						// Ready Go finished: hiding it keeps StartGame from being called again on
						// later frames.
						readyGo.gameObject.SetActive( false );
						MiniGameManager.instance.StartGame();
					}
				}

				if( countdown.gameObject.activeSelf && countdown.isPlaying )
				{
					// seInterval starts at 0, so the first sound plays on the first frame and then
					// one per second until coutdownCount reaches zero. The timer only runs while
					// the countdown plays, so a pause holds it.
					if( coutdownCount > 0 )
					{
						seInterval -= Time.deltaTime;
						if( seInterval < 0 )
						{
							SoundManager.GetInstance().PlaySE( GameManager.defineManagerScript.SEResourcePath[24], 1 );
							coutdownCount--;
							seInterval = 1.0f;
						}
					}
				}
			}
			// Clear時の処理
			else if( MinigameParameterManager.instance.StateGame == GameState.Clear )
			{
				// オーバァーのアニメーションの再生終了で
				if( stageClear.gameObject.activeSelf && !stageClear.isPlaying )
				{
					// Hiding the object makes this block run once for each stage clear animation.
					stageClear.gameObject.SetActive( false );

					MinigameCharacterManager.instance.PlayMotion( CharacterMotion.Idle );
					MiniGameManager.instance.CheckClearWindow();
				}

				// Scoreのカウントが終わっていない場合の処理
				if( MinigameParameterManager.instance.LovePoint > 0.0f )
				{
					// Each frame minusScoreLovePoint is taken from LovePoint. While more remains,
					// it is added to the score multiplied by SCORE_RATE; the final step adds only
					// what is left, without the rate. For example, 5000 points give 50 per frame
					// over about 100 frames.
					if( isCount )
					{
						float scorePoint = 0.0f;
						if( MinigameParameterManager.instance.LovePoint - minusScoreLovePoint > 0 )
						{
							scorePoint = minusScoreLovePoint * DefineMinigame.instance.SCORE_RATE;
						}
						else
						{
							scorePoint = MinigameParameterManager.instance.LovePoint;
						}

						MinigameParameterManager.instance.LovePoint -= minusScoreLovePoint;
						MinigameParameterManager.instance.ScorePoint += scorePoint;

						nowLoveGauge.ValueForInt = (int)MinigameParameterManager.instance.LovePoint;
						scoreGaugeLabel.text = ((int)MinigameParameterManager.instance.ScorePoint).ToString();
					}
				}
				// Scoreのカウントが終っている場合の処理
				else if( isCount )
				{
					// Tally done, or nothing to tally: clearing isCount first keeps the lottery
					// from starting again on later frames. The lottery begins after a 2 second
					// wait.
					isCount = false;
					StartCoroutine( MinigameUIManager.instance.PlayLottery( 2 ) );
				}
			}
		}

		/// <summary>
		/// 物理計算更新
		/// </summary>
		private void FixedUpdate()
		{
			// 何もしない状態
			if( 	MinigameParameterManager.instance.StateGame == GameState.Pause ||
					MinigameParameterManager.instance.StateGame == GameState.Start ||
					MinigameParameterManager.instance.StateGame == GameState.Clear ||
					MinigameParameterManager.instance.StateGame == GameState.GameOver )
				return;


			// Each fixed step drains MinusLovePoint from the points and MinusLovePoint/1000 from
			// the current slider.
			if( MinigameParameterManager.instance.LovePoint > 0.0f )
			{
				// LovePointの定期的な減算
				MinigameParameterManager.instance.LovePoint -= MinigameParameterManager.instance.MinusLovePoint;

				// Clamp so the readout and the danger check never see a negative value.
				if( MinigameParameterManager.instance.LovePoint < 0 )
				{
					MinigameParameterManager.instance.LovePoint = 0;
				}

				if( MinigameParameterManager.instance.LovePoint > 0 )
				{
					// One slider holds 1000 points, so a MinusLovePoint of 5 lowers it by 0.005
					// per step. Any amount below zero is dropped at the clamp rather than carried
					// into the next slider.
					loveGauge.value -= MinigameParameterManager.instance.MinusLovePoint / 1000;
					if( loveGauge.value < 0 )
					{
						loveGauge.value = 0;
					}
					
					// An emptied slider is swapped for the next one in the stack.
					if( loveGauge.value == 0 )
					{
						NextSetLoveGauge();
					}
				}

				nowLoveGauge.ValueForInt = (int)MinigameParameterManager.instance.LovePoint;

				// 危険値(赤色ゲージ)に設定されている場合の処理
				if( MinigameParameterManager.instance.DangerLovePoint >= (int)MinigameParameterManager.instance.LovePoint )
				{
					// Danger applies when the integer part of LovePoint is at or below
					// DangerLovePoint; the effect is started only when its tween is not already
					// enabled.
					if( !dangerEffect.tweenAlpha.enabled )
						dangerEffect.PlayDanger();

					MinigameCharacterManager.instance.EnableDanger( true );
				}
				else
				{
					if( dangerEffect.tweenAlpha.enabled )
						dangerEffect.Stop();

					MinigameCharacterManager.instance.EnableDanger( false );
				}
				// Scoreの加算
				MinigameParameterManager.instance.ScorePoint += ((long)(DefineMinigame.instance.PLUS_LOVE_POINT * MinigameParameterManager.instance.MoveSpeed));

				// The addition above grows the score each step by PLUS_LOVE_POINT times MoveSpeed,
				// truncated to a whole number first.
				scoreGaugeLabel.text = ((int)MinigameParameterManager.instance.ScorePoint).ToString();					// スコアを表示する

				// コインの値を表示する
				if( MinigameParameterManager.instance.IsCampaign )
				{
					coinGauge.ValueForLong = MinigameParameterManager.instance.CoinCount;
				}
			}
			else
			{
				// Out of points: the slider is emptied, danger is cleared and GameOver is
				// requested. This branch repeats on each fixed step for as long as the state stays
				// outside the skipped ones.
				if( loveGauge != null )
					loveGauge.value = 0;
				if( dangerEffect.tweenAlpha.enabled )
					dangerEffect.Stop();
				MinigameCharacterManager.instance.EnableDanger( false );

				MiniGameManager.instance.GameOver();
			}
		}

		/// <summary>
		/// 愛情ゲージの設定
		/// </summary>
		public void SetLovePoint()
		{
			// Shows MaxLovePoint as both the current and maximum value, as for a full gauge.
			nowLoveGauge.ValueForInt = (int)MinigameParameterManager.instance.MaxLovePoint;
			maxLoveGauge.ValueForInt = (int)MinigameParameterManager.instance.MaxLovePoint;
		}

		/// <summary>
		/// 愛情ゲージリストの設定
		/// </summary>
		public void SetLoveGauge()
		{
			// Builds the gauge for a full MaxLovePoint, truncated to an int.
			SetLoveGauge( (int)MinigameParameterManager.instance.MaxLovePoint );
		}
	
		/// <summary>
		/// 愛情ゲージリストの設定
		/// </summary>
		/// <param name="value">愛情値</param>
		private void SetLoveGauge( int value )
		{
			// 全体を100で設定して初期化 
			for( int i = 0; i < loveGaugeList.Count; i++ )
			{
				// Every slider is hidden and refilled first, so the rebuild starts from nothing
				// whatever was shown before.
				if( loveGaugeList[i].gameObject.activeSelf )
					loveGaugeList[i].gameObject.SetActive( false );

				loveGaugeList[i].value = SLIDER_MAX_VALUE;
			}

			// ループ回数を考慮して初期化
			for( int i = 0; i < loveGaugeLoopList.Count; i++ )
			{
				if( loveGaugeLoopList[i].gameObject.activeSelf )
					loveGaugeLoopList[i].gameObject.SetActive( false );

				loveGaugeLoopList[i].value = SLIDER_MAX_VALUE;
			}

			// 開始点での愛情値からゲージの描画を設定
			int gaugeCount = (int)(value / 1000);
			float count = value % 1000;
			if( count > 0 )
			{
				gaugeCount++;
			}
			
			// Only two base sliders exist; anything beyond them is drawn with loop sliders.
			if( gaugeCount > loveGaugeList.Count )
			{
				loveGaugeCount = loveGaugeList.Count;
			}
			else
			{
				loveGaugeCount = gaugeCount;
			}

			// Base sliders are filled from red upward, which leaves loveGauge on the last one
			// shown.
			if( loveGaugeCount > 0)
			{
				for( int i = 0; i < loveGaugeCount; i++ )
				{
					if( !loveGaugeList[i].gameObject.activeSelf )
						loveGaugeList[i].gameObject.SetActive( true );

					loveGaugeList[i].value = SLIDER_MAX_VALUE;
					loveGauge = loveGaugeList[i];
				}
			}

			// Four or more sliders: loveGaugeLoopCount is the count beyond the base two, and its
			// parity picks the top pair. For example, 4200 gives 5 sliders and 3 loops; 3 is odd,
			// so blue back and green front are shown and green front becomes current.
			if( gaugeCount > 3 )
			{
				loveGaugeLoopCount = gaugeCount - loveGaugeCount;
				if( loveGaugeLoopCount % 2 == 1 )
				{
					if( !loveGaugeLoopList[LOVE_GAUGE_BLUE_BACK_INDEX].gameObject.activeSelf )
						loveGaugeLoopList[LOVE_GAUGE_BLUE_BACK_INDEX].gameObject.SetActive( true );
					if( !loveGaugeLoopList[LOVE_GAUGE_GREEN_FRONT_INDEX].gameObject.activeSelf )
						loveGaugeLoopList[LOVE_GAUGE_GREEN_FRONT_INDEX].gameObject.SetActive( true );

					loveGaugeLoopList[LOVE_GAUGE_GREEN_FRONT_INDEX].value = SLIDER_MAX_VALUE;
					loveGauge = loveGaugeLoopList[LOVE_GAUGE_GREEN_FRONT_INDEX];
				}
				else if( loveGaugeLoopCount % 2 == 0 )
				{
					if( !loveGaugeLoopList[LOVE_GAUGE_GREEN_BACK_INDEX].gameObject.activeSelf )
						loveGaugeLoopList[LOVE_GAUGE_GREEN_BACK_INDEX].gameObject.SetActive( true );
					if( !loveGaugeLoopList[LOVE_GAUGE_BLUE_FRONT_INDEX].gameObject.activeSelf )
						loveGaugeLoopList[LOVE_GAUGE_BLUE_FRONT_INDEX].gameObject.SetActive( true );

					loveGaugeLoopList[LOVE_GAUGE_BLUE_FRONT_INDEX].value = SLIDER_MAX_VALUE;
					loveGauge = loveGaugeLoopList[LOVE_GAUGE_BLUE_FRONT_INDEX];
				}
			}
			else if( gaugeCount > 2 )
			{
				// Exactly three sliders: one loop, drawn with green back alone over the base pair.
				loveGaugeLoopCount = gaugeCount - loveGaugeCount;
				if( !loveGaugeLoopList[LOVE_GAUGE_GREEN_BACK_INDEX].gameObject.activeSelf )
					loveGaugeLoopList[LOVE_GAUGE_GREEN_BACK_INDEX].gameObject.SetActive( true );

				loveGaugeLoopList[LOVE_GAUGE_GREEN_BACK_INDEX].value = SLIDER_MAX_VALUE;
				loveGauge = loveGaugeLoopList[LOVE_GAUGE_GREEN_BACK_INDEX];
			}

			// The remainder sets the top slider, so 500 left gives 0.5; an exact multiple of 1000
			// leaves it full. With a value of 0 no slider is shown, and loveGauge keeps its
			// earlier reference.
			if( count > 0 )
			{
				loveGauge.value = count / 1000;
			}
		}

		/// <summary>
		/// ループ時の愛情ゲージの設定
		/// </summary>
		private void NextSetLoveGauge()
		{
			// While more than one loop remains, the pairs alternate and the count drops by one. An
			// even count switches to blue back with green front, and an odd count to green back
			// with blue front. Tracing 3 loops gives green front, then blue front, then green
			// front, then yellow and finally red.
			if( loveGaugeLoopCount > 1 )
			{
				if( loveGaugeLoopCount % 2 == 0 )
				{
					if( loveGaugeLoopList[LOVE_GAUGE_GREEN_BACK_INDEX].gameObject.activeSelf )
						loveGaugeLoopList[LOVE_GAUGE_GREEN_BACK_INDEX].gameObject.SetActive( false );
					if( loveGaugeLoopList[LOVE_GAUGE_BLUE_FRONT_INDEX].gameObject.activeSelf )
						loveGaugeLoopList[LOVE_GAUGE_BLUE_FRONT_INDEX].gameObject.SetActive( false );

					if( !loveGaugeLoopList[LOVE_GAUGE_BLUE_BACK_INDEX].gameObject.activeSelf )
						loveGaugeLoopList[LOVE_GAUGE_BLUE_BACK_INDEX].gameObject.SetActive( true );
					if( !loveGaugeLoopList[LOVE_GAUGE_GREEN_FRONT_INDEX].gameObject.activeSelf )
						loveGaugeLoopList[LOVE_GAUGE_GREEN_FRONT_INDEX].gameObject.SetActive( true );

					loveGaugeLoopList[LOVE_GAUGE_BLUE_BACK_INDEX].value = SLIDER_MAX_VALUE;
					loveGaugeLoopList[LOVE_GAUGE_GREEN_FRONT_INDEX].value = SLIDER_MAX_VALUE;
					loveGauge = loveGaugeLoopList[LOVE_GAUGE_GREEN_FRONT_INDEX];
				}
				else if( loveGaugeLoopCount % 2 == 1)
				{
					if( loveGaugeLoopList[LOVE_GAUGE_BLUE_BACK_INDEX].gameObject.activeSelf )
						loveGaugeLoopList[LOVE_GAUGE_BLUE_BACK_INDEX].gameObject.SetActive( false );
					if( loveGaugeLoopList[LOVE_GAUGE_GREEN_FRONT_INDEX].gameObject.activeSelf )
						loveGaugeLoopList[LOVE_GAUGE_GREEN_FRONT_INDEX].gameObject.SetActive( false );

					if( !loveGaugeLoopList[LOVE_GAUGE_GREEN_BACK_INDEX].gameObject.activeSelf )
						loveGaugeLoopList[LOVE_GAUGE_GREEN_BACK_INDEX].gameObject.SetActive( true );
					if( !loveGaugeLoopList[LOVE_GAUGE_BLUE_FRONT_INDEX].gameObject.activeSelf )
						loveGaugeLoopList[LOVE_GAUGE_BLUE_FRONT_INDEX].gameObject.SetActive( true );

					loveGaugeLoopList[LOVE_GAUGE_GREEN_BACK_INDEX].value = SLIDER_MAX_VALUE;
					loveGaugeLoopList[LOVE_GAUGE_BLUE_FRONT_INDEX].value = SLIDER_MAX_VALUE;
					loveGauge = loveGaugeLoopList[LOVE_GAUGE_BLUE_FRONT_INDEX];
				}
				loveGaugeLoopCount--;
			}
			else if( loveGaugeLoopCount > 0 )
			{
				// Last loop used up: blue back and green front are hidden, red and yellow are
				// refilled, and yellow becomes current.
				if( loveGaugeLoopList[LOVE_GAUGE_BLUE_BACK_INDEX].gameObject.activeSelf )
					loveGaugeLoopList[LOVE_GAUGE_BLUE_BACK_INDEX].gameObject.SetActive( false );
				if( loveGaugeLoopList[LOVE_GAUGE_GREEN_FRONT_INDEX].gameObject.activeSelf )
					loveGaugeLoopList[LOVE_GAUGE_GREEN_FRONT_INDEX].gameObject.SetActive( false );

				if( !loveGaugeList[LOVE_GAUGE_RED_INDEX].gameObject.activeSelf )
					loveGaugeList[LOVE_GAUGE_RED_INDEX].gameObject.SetActive( true );
				if( !loveGaugeList[LOVE_GAUGE_YELLOW_INDEX].gameObject.activeSelf )
					loveGaugeList[LOVE_GAUGE_YELLOW_INDEX].gameObject.SetActive( true );

				loveGaugeList[LOVE_GAUGE_RED_INDEX].value = SLIDER_MAX_VALUE;
				loveGaugeList[LOVE_GAUGE_YELLOW_INDEX].value = SLIDER_MAX_VALUE;
				loveGauge = loveGaugeList[LOVE_GAUGE_YELLOW_INDEX];
				loveGaugeLoopCount--;
			}
			else
			{
				// No loops left: yellow is hidden and red, the last slider, becomes current.
				if( loveGaugeList[LOVE_GAUGE_YELLOW_INDEX].gameObject.activeSelf )
					loveGaugeList[LOVE_GAUGE_YELLOW_INDEX].gameObject.SetActive( false );
				if( !loveGaugeList[LOVE_GAUGE_RED_INDEX].gameObject.activeSelf )
					loveGaugeList[LOVE_GAUGE_RED_INDEX].gameObject.SetActive( true );
				loveGaugeList[LOVE_GAUGE_RED_INDEX].value = SLIDER_MAX_VALUE;
				loveGauge = loveGaugeList[LOVE_GAUGE_RED_INDEX];
			}
		}

		/// <summary>
		/// カウントダウンアニメーションの再生
		/// </summary>
		public void PlayCountdown()
		{
			// Restarts the countdown from its first frame; Update's Start branch drives its sounds
			// and the hand-over to Ready Go once it stops.
			if( !countdown.gameObject.activeSelf )
				countdown.gameObject.SetActive( true );
			countdown.ResetToBeginning();
		}

		/// <summary>
		/// ReadyGoアニメーションの再生
		/// </summary>
		public void PlayReadyGo()
		{
			// Ready Go also starts the character background music.
			if( !readyGo.gameObject.activeSelf )
				readyGo.gameObject.SetActive( true );

			readyGo.ResetToBeginning();
			
			MiniGameManager.instance.PlayCharacterBGM();
		}

		/// <summary>
		/// ステージクリア画像の表示アニメーションの再生
		/// </summary>
		public void PlayStageClear()
		{
			// Stage clear stops the background music, plays its sound and clears any danger
			// display; Update's Clear branch hides it once it stops playing.
			if( !stageClear.gameObject.activeSelf )
				stageClear.gameObject.SetActive( true );

			stageClear.ResetToBeginning();
			SoundManager.GetInstance().Stop(SoundManager.StreamType.Bgm);
			SoundManager.GetInstance().PlaySE( GameManager.defineManagerScript.SEResourcePath[15], 1 );

			// 警告エフェクトの解除
			if( dangerEffect.tweenAlpha.enabled )
				dangerEffect.Stop();
			MinigameCharacterManager.instance.EnableDanger( false );
		}

		/// <summary>
		/// マイガチャボタンの抽選リスト表示
		/// </summary>
		public void OpenGetLotteryItemListWindow()
		{
			// Plays a button sound, then loads the item list into getLotteryItemWindow under
			// parent.
			SoundManager.GetInstance().PlaySE( GameManager.defineManagerScript.SEResourcePath[11], 1 );
			StartCoroutine( MinigameAccessManager.instance.GetItemListAccess( parent, getLotteryItemWindow ) );
		}

		/// <summary>
		/// ゲームオーバーエフェクトの表示
		/// </summary>
		/// <param name="callBack">呼び出し元関数</param>
		/// <param name="target">呼び出し先オブジェクト</param>
		public void PlayGameOver( string callBack, GameObject target )
		{
			// callBack and target are passed to the effect unchanged, and the danger display is
			// cleared.
			gameOverEffect.Play( callBack, target );

			// 警告エフェクトの解除
			if( dangerEffect.tweenAlpha.enabled )
				dangerEffect.Stop();
			MinigameCharacterManager.instance.EnableDanger( false );
		}

		/// <summary>
		/// コンテニュー項目の実行
		/// </summary>
		public void PlayContinue()
		{
			// ゲーム再開時のBGM再生
			MiniGameManager.instance.PlayCharacterBGM();

			// ゲームオーバー画面を隠す
			gameOverEffect.gameObject.SetActive( false );

			// ゲージの設定
			MinigameParameterManager.instance.LovePoint = MinigameParameterManager.instance.MaxLovePoint;
			// Points are refilled to MaxLovePoint and the whole gauge is rebuilt, so a continue
			// always starts from a full gauge.
			SetLoveGauge();
			nowLoveGauge.ValueForInt = (int)MinigameParameterManager.instance.MaxLovePoint;
		}

		/// <summary>
		/// マイガチャ抽選
		/// </summary>
		/// <returns>実行時間</returns>
		/// <param name="time">Time.</param>
		public IEnumerator PlayLottery( float time )
		{
			// Waits the given number of seconds; Update passes 2 after the tally.
			yield return new WaitForSeconds( time );

			// 最終ステージ手前まで抽選実行
			if( MinigameParameterManager.instance.StageNum != MinigameParameterManager.instance.MaxAreaNum )
				SoundManager.GetInstance().PlaySE( GameManager.defineManagerScript.SEResourcePath[12], 1 );

			// 通常モードの場合、リザルト表示アクセス
			if( GameManager.GameParameterManegerScript.instance.PlayerParameters.MiniGameMode == GameManager.MiniGameModeKind.Normal )
				StartCoroutine( MinigameAccessManager.instance.EndAccess() );
			// キャンペーンモードの場合、新しいレベルの更新お知らせアクセス
			else if ( GameManager.GameParameterManegerScript.instance.PlayerParameters.MiniGameMode == GameManager.MiniGameModeKind.Campaign )
			{
				// In campaign mode the lottery animation is shown only after the campaign end
				// access finishes. In normal mode EndAccess runs without waiting, and the lottery
				// object is not shown here.
				yield return StartCoroutine( MinigameAccessManager.instance.EndCampaignRunAccess() );
				MinigameUIManager.instance.lottery.gameObject.SetActive( true );
			}
		}

		/// <summary>
		/// スコア計算中の管理
		/// </summary>
		public void PlayCountScore()
		{
			// マイガチャボタンを消す
			if( (bool)MinigameUIManager.instance.getLotteryItemListButton )
				MinigameUIManager.instance.getLotteryItemListButton.SetActive( false );

			if( MinigameParameterManager.instance.StageNum != MinigameParameterManager.instance.MaxAreaNum )
				SoundManager.GetInstance().PlaySE( GameManager.defineManagerScript.SEResourcePath[12], 1 );

			if( MinigameCharacterManager.instance.StateMotion != CharacterMotion.Happy )
				MinigameCharacterManager.instance.PlayMotion( CharacterMotion.Happy );

			// Starts the tally that Update's Clear branch carries out frame by frame.
			isCount = true;

			if( MinigameParameterManager.instance.LovePoint > 0 )
			{
				// The tally step is a hundredth of the love points when there are at least 100, so
				// 5000 drains in about 100 frames; below 100, everything goes in one frame. With
				// no points the step is 0, and the Clear branch moves to the lottery on its next
				// frame.
				if( MinigameParameterManager.instance.LovePoint >= 100  )
				{
					minusScoreLovePoint = MinigameParameterManager.instance.LovePoint / 100;
				}
				else
				{
					minusScoreLovePoint = MinigameParameterManager.instance.LovePoint;
				}
			}
			else
			{
				minusScoreLovePoint = 0;
			}
		}

		/// <summary>
		/// デバッグ用に愛情をセットする(正の値でも負の値でも加算減算可能)
		/// </summary>
		public void SetLovePoint( int point )
		{
			// Adds a signed amount, clamps the result to 0 through MaxLovePoint, and rebuilds the
			// gauge from it rather than draining it.
			MinigameParameterManager.instance.LovePoint += point;
			MinigameParameterManager.instance.LovePoint = Mathf.Clamp( MinigameParameterManager.instance.LovePoint, 0.0f, MinigameParameterManager.instance.MaxLovePoint );

			SetLoveGauge( (int)MinigameParameterManager.instance.LovePoint );

			nowLoveGauge.ValueForInt = (int)MinigameParameterManager.instance.LovePoint;

			// 愛情ゲージMaxの場合
			if( (int)MinigameParameterManager.instance.LovePoint == (int)MinigameParameterManager.instance.MaxLovePoint )
			{
				// Glitter plays when the whole-number points equal the whole-number maximum.
				glitter.Play();
			}
			
			// 危険値(赤色ゲージ)に設定されている場合は強制的に処理をする
			if( MinigameParameterManager.instance.DangerLovePoint >= (int)MinigameParameterManager.instance.LovePoint )
			{
				if( !dangerEffect.tweenAlpha.enabled )
					dangerEffect.PlayDanger();

				MinigameCharacterManager.instance.EnableDanger( true );
			}
			else
			{
				if( dangerEffect.tweenAlpha.enabled )
					dangerEffect.Stop();

				MinigameCharacterManager.instance.EnableDanger( false );
			}

			// ゲーム終了の処理
			if( MinigameParameterManager.instance.LovePoint == 0.0f )
			{
				// At zero the slider is emptied and GameOver is requested directly, without
				// waiting for FixedUpdate.
				loveGauge.value = 0.0f;
				if( dangerEffect.tweenAlpha.enabled )
					dangerEffect.Stop();
				MinigameCharacterManager.instance.EnableDanger( true );
				MiniGameManager.instance.GameOver();
			}
		}

		/// <summary>
		/// スコアをセットする(正の値でも負の値でも加算減算可能)
		/// </summary>
		public void SetScorePoint( int point )
		{
			// Adds a signed amount and keeps the score within 0 to 9999999999.
			MinigameParameterManager.instance.ScorePoint += point;

			if( MinigameParameterManager.instance.ScorePoint > 9999999999.0 )
				MinigameParameterManager.instance.ScorePoint = 9999999999.0;
			else if( MinigameParameterManager.instance.ScorePoint < 0 )
				MinigameParameterManager.instance.ScorePoint = 0;

			scoreGaugeLabel.text = ((int)MinigameParameterManager.instance.ScorePoint).ToString();					// スコアを表示する
		}

		/// <summary>
		/// キャンペーンアイテム効果実行
		/// </summary>
		public void UseCampaignItem()
		{
			// Only flags and rates are set here; the refill itself runs in Update while the state
			// is Pause. campaignPoint spreads CampaignItemPlusLife over 60 frames, and
			// lastCampaignPoint is the new maximum; a maximum of 3000 with a bonus of 600 gives 10
			// per frame towards 3600.
			MiniGameManager.instance.IsUseCampaignItem = true;
			SoundManager.GetInstance().PlaySE( GameManager.defineManagerScript.SEResourcePath[0], 1 );
			isUseCampaignItem = true;

			campaignPoint = MinigameParameterManager.instance.CampaignItemPlusLife / 60.0f;
			lastCampaignPoint = MinigameParameterManager.instance.MaxLovePoint + MinigameParameterManager.instance.CampaignItemPlusLife;
		}

		/// <summary>
		/// Swaps the hi-speed button art: true picks one sprite and false the other. The button's
		/// normal sprite and the sprite's name are set together so both show the same image.
		/// </summary>
		public void ChangeHiSpeedButton( bool flag )
		{
			if( flag )
			{
				hiSpeedButton.normalSprite	= "ui_minigame_i_18";
				hiSpeedButtonSprite.spriteName	= "ui_minigame_i_18";
			}
			else
			{
				hiSpeedButton.normalSprite	= "ui_minigame_i_17";
				hiSpeedButtonSprite.spriteName	= "ui_minigame_i_17";
			}
		}
	}
}
