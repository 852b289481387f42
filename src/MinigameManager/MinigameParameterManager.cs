/*
 * Holds the per-run values of the minigame scene: the selection, game state, speed, love gauge,
 * score and campaign values, all stored in serialized fields behind plain properties. FirstStart
 * fills everything at scene start from GameParameterManegerScript and DefineMinigame, and Init
 * resets only the per-stage values for the current stageNum. SetSpeed is the single place that
 * derives moveSpeed, moveSpeedBase and minusLovePoint from hiSpeedFlag, speedUpMode and
 * minusLovePointBase, so minusLovePointBase must be set before SetSpeed runs for its drain value
 * to stick. The stage tables map stages 1 to 5 to a drain divisor and a danger threshold.
 */
using UnityEngine;
using GameManager;

namespace MinigameManager
{
	// Minigameシーンで動的に変更し続けるパラメータはここで管理する
	// シーン遷移の際にDestroyしちゃう
	public class MinigameParameterManager : SingletonMonoBehaviourScript<MinigameParameterManager> {

		// 操作キャラクター
		[SerializeField]
		private int selectCharacter;
		// 選択地域
		[SerializeField]
		private int selectArea;
		// 選択ステージ
		[SerializeField]
		private int stageNum;
		// 選択ステージのタイプ
		[SerializeField]
		private int selectStageType;
		// 選択エリアの最大ステージ番号
		[SerializeField]
		private int maxAreaNum;
		// 10/17追加
		// 選択ステージの最終チェックポイント
		[SerializeField]
		private int stageLastNum;
		// ゲーム進行状況
		[SerializeField]
		private GameState stateGame;
		// ゲーム開始からの経過時間
		[SerializeField]
		private float timer;
		// ステージのエンド判定
		[SerializeField]
		private int stageEndCount;
		// 自機の移動速度
		[SerializeField]
		private float moveSpeed;
        // スピードアップを除いた基礎移動速度
        [SerializeField]
        private float moveSpeedBase;
		// 現時点でのらぶレベル(目標らぶ？)
		[SerializeField]
		private float lovePoint;
		// 限界らぶ値(最大らぶ)
		[SerializeField]
		private float maxLovePoint;
		// 要求らぶ値(1mあたりの減少らぶ値)
		[SerializeField]
		private float minusLovePoint;
        // らぶの基準値
        [SerializeField]
        private float minusLovePointBase;
		// 危険信重の下限値(これ以下は危険)
		[SerializeField]
		private int dangerLovePoint;
		// スコアポイント
		[SerializeField]
		private double scorePoint;
        // スピードアップ中かどうか
        [SerializeField]
        private bool speedUpMode;
        // プレイヤーが落下(気絶)処理中かどうか
        [SerializeField]
        private bool isCharacterFall;
		// プレイしたキャラクターの好きな食べ物
		[SerializeField]
		private string favoriteFood;
		// アイテム抽選で当たったアイテム
		[SerializeField]
		private string lotteryItem;
        // プレイしたキャラクターの拾ったアイテム数
        [SerializeField]
        private int itemCount;
        // 高速モード判定
        [SerializeField]
        private bool hiSpeedFlag;
        // プレイしたキャラクターの拾ったコイン数
        [SerializeField]
        private int coinCount;
		// キャンペーン動的パラメータ
		[SerializeField]
		private string campaignItemKey = string.Empty;
		/// <summary>
		/// Like campaignItemKey, this starts as an empty string rather than null and is only
		/// changed through its property.
		/// </summary>
		[SerializeField]
		private string campaignDataCode = string.Empty;
		// キャンペーン遊ぶエリア
		[SerializeField]
		private int campaignAreaNumber;
		// アイテム抽選で当たったアイテムのライフ回復数
		[SerializeField]
		private int campaignItemPlusLife;
		// ゲームクリア判定
		[SerializeField]
		private bool gameClearFlag;
		// スコア計算
		// 好きなものを食べた際に回復するらぶ値
		[SerializeField]
		private int favoriteItemHealLife;
		// 雲に触れたらマイナスするらぶ値
		[SerializeField]
		private int cloudDamge;
		// 車に触れたらマイナスするらぶ値
		[SerializeField]
		private int carDamge;
		// 好きなものを食べたらプラスするスコア
		[SerializeField]
		private int favoriteItemScore;
		// 普通のアイテムを食べたらプラスするスコア
		[SerializeField]
		private int normalItemScore;
		// コインを取ったらプラスするスコア
		[SerializeField]
		private int coinScore;
		/// <summary>
		/// FirstStart copies this from the character's parameters only in CampSelect mode; in other
		/// modes it keeps its serialized or earlier value.
		/// </summary>
		[SerializeField]
		private int loveLevel;
		[SerializeField]
		private int gameCoin;

		public int SelectCharacter 
        {
			get 
            {
				return selectCharacter;
			}
			set 
            {
				selectCharacter = value;
			}
		}

		public int SelectArea 
        {
			get
            {
				return selectArea;
			}
			set 
            {
				selectArea = value;
			}
		}

		public int StageNum 
        {
			get 
            {
				return stageNum;
			}

			set 
            {
				stageNum = value;
			}
		}

		public int SelectStageType 
        {
			get 
            {
				return selectStageType;
			}
			set 
            {
				selectStageType = value;
			}
		}

		public int MaxAreaNum 
        {
			get 
            {
				return maxAreaNum;
			}
			set 
            {
				maxAreaNum = value;
			}
		}

		public int StageLastNum {
			get {
				return stageLastNum;
			}
			set {
				stageLastNum = value;
			}
		}

		public GameState StateGame 
        {
			get 
            {
				return stateGame;
			}
			set 
            {
				stateGame = value;
			}
		}

		/// <summary>
		/// Read-only from outside; FirstStart and Init reset it to 0.
		/// </summary>
		public float Timer 
        {
			get 
            {
				return timer;
			}
		}

		public int StageEndCount 
        {
			get 
            {
				return stageEndCount;
			}
			set 
            {
				stageEndCount = value;
			}
		}

		public float MoveSpeed 
        {
			get 
            {
				return moveSpeed;
			}
			set 
            {
				moveSpeed = value;
			}
		}
        // スピードアップを除いた基礎移動速度
        public float MoveSpeedBase
        {
            // Read-only; SetSpeed writes it as 1 in normal mode or HISPEED_NORMAL_SPEED in
            // hi-speed mode.
            get
            {
                return moveSpeedBase;
            }
        }

		public float LovePoint 
        {
			get 
            {
				return lovePoint;
			}
			set 
            {
				lovePoint = value;
			}
		}

		public float MaxLovePoint 
        {
			get 
            {
				return maxLovePoint;
			}
			set 
            {
				maxLovePoint = value;
			}
		}

		public float MinusLovePoint 
        {
			get 
            {
				return minusLovePoint;
			}
			set 
            {
				minusLovePoint = value;
			}
		}
        // らぶの基準値
        public float MinusLovePointBase
        {
            get
            {
                return minusLovePointBase;
            }
            set
            {
                minusLovePointBase = value;
            }
        }

		public int DangerLovePoint 
        {
			get 
            {
				return dangerLovePoint;
			}
			set 
            {
				dangerLovePoint = value;
			}
		}

		public double ScorePoint 
        {
			get 
            {
				return scorePoint;
			}
			set 
            {
				scorePoint = value;
			}
		}

        /// <summary>
        /// Setting this flag does not change MoveSpeed by itself; the dash speed is applied only
        /// when SetSpeed next runs, for example through ChangeHiSpeed.
        /// </summary>
        public bool SpeedUpMode 
        {
			get 
            {
				return speedUpMode;
			}
			set 
            {
				speedUpMode = value;
			}
		}

        public bool IsCharacterFall 
        {
			get 
            {
				return isCharacterFall;
			}
			set 
            {
				isCharacterFall = value;
			}
		}

		public string FavoriteFood 
        {
			get 
            {
				return favoriteFood;
			}
			set 
            {
				favoriteFood = value;
			}
		}

		public string LotteryItem 
        {
			get 
            {
				return lotteryItem;
			}
			set 
            {
				lotteryItem = value;
			}
		}

        public int ItemCount
        {
            get
            {
                return itemCount;
            }
            set
            {
                itemCount = value;
            }
        }

        // 高速モードかどうか
        public bool HiSpeedFlag
        {
            // There is no setter; only ChangeHiSpeed flips the backing field.
            get
            {
                return hiSpeedFlag;
            }
        }

        public int CoinCount
        {
            get
            {
                return coinCount;
            }
            set
            {
                coinCount = value;
            }
        }

		/// <summary>
		/// Reads the global player parameters on every call instead of caching, so it follows
		/// whatever mode GameParameterManegerScript currently holds.
		/// </summary>
		public bool IsCampaign {
			get {
				return GameParameterManegerScript.instance.PlayerParameters.MiniGameMode == MiniGameModeKind.Campaign;
			}
		}

		/// <summary>
		/// Also read straight from GameParameterManegerScript's shared campaign parameters, not
		/// from a field of this class.
		/// </summary>
		public string CampaignKey {
			get {
				return GameParameterManegerScript.instance.CommonCampaignParameters.CampaignKey;
			}
		}

		public int CampaignAreaNumber {
			get {
				return campaignAreaNumber;
			}
			set {
				campaignAreaNumber = value;
			}
		}

		public int CampaignItemPlusLife {
			get {
				return campaignItemPlusLife;
			}
			set {
				campaignItemPlusLife = value;
			}
		}

		public string CampaignItemKey {
			get {
				return campaignItemKey;
			}
			set {
				campaignItemKey = value;
			}
		}

		public string CampaignDataCode {
			get {
				return campaignDataCode;
			}
			set {
				campaignDataCode = value;
			}
		}

		public bool GameClearFlag {
			get {
				return gameClearFlag;
			}
			set {
				gameClearFlag = value;
			}
		}

		public int FavoriteItemHealLife {
			get {
				return favoriteItemHealLife;
			}
			set {
				favoriteItemHealLife = value;
			}
		}

		public int CloudDamge {
			get {
				return cloudDamge;
			}
			set {
				cloudDamge = value;
			}
		}

		public int CarDamge {
			get {
				return carDamge;
			}
			set {
				carDamge = value;
			}
		}

		public int FavoriteItemScore {
			get {
				return favoriteItemScore;
			}
			set {
				favoriteItemScore = value;
			}
		}

		public int NormalItemScore {
			get {
				return normalItemScore;
			}
			set {
				normalItemScore = value;
			}
		}

		public int CoinScore {
			get {
				return coinScore;
			}
			set {
				coinScore = value;
			}
		}

		public int LoveLevel {
			get {
				return loveLevel;
			}
			set {
				loveLevel = value;
			}
		}

		public int GameCoin {
			get {
				return gameCoin;
			}
			set {
				gameCoin = value;
			}
		}

		/// <summary>
		/// Full setup for a new run: character and area come from the global player parameters, the
		/// area being MiniGameStageKind plus 1 so it is 1-based, and play always begins at stage 1
		/// in the Pause state.
		/// </summary>
		public void FirstStart() {
			selectCharacter = (int)GameParameterManegerScript.instance.PlayerParameters.MiniGameCharacterName;
			selectArea = (int)GameParameterManegerScript.instance.PlayerParameters.MiniGameStageKind + 1;
			stageNum = 1;
			MinigameParameterManager.instance.StateGame = GameState.Pause;
			timer = 0f;
            stageEndCount = 1;
            // SetSpeed runs before minusLovePointBase is recomputed below, so the drain it writes
            // here is overwritten; the hi-speed check further down applies the rate to the new
            // base.
            SetSpeed();
			if (GameParameterManegerScript.instance.PlayerParameters.MiniGameMode == MiniGameModeKind.CampSelect) {
				// キャンペーンセレクト
				lovePoint = (float)GameParameterManegerScript.instance.CharacterParameters[
					(int)GameParameterManegerScript.instance.PlayerParameters.MiniGameCharacterName].LovePointTotal;
				// The total is kept between MIN_VALUE_LOVEGAUGE and 999999, and the cast through
				// long drops the fraction for the maximum, e.g. 1234.7 gives a maximum of 1234.
				lovePoint = Mathf.Clamp(lovePoint, DefineMinigame.instance.MIN_VALUE_LOVEGAUGE, 999999f);
				maxLovePoint = (long)lovePoint;
				// The divisor is integer division, then the float divide: stage 1 gives 100 / 15 =
				// 6, and 6 / 50 = 0.12.
				minusLovePoint = (100 / GetMinusLovePoint(stageNum)) / 50f;
				loveLevel = GameParameterManegerScript.instance.CharacterParameters[
					(int)GameParameterManegerScript.instance.PlayerParameters.MiniGameCharacterName].LoveLevel;
			} else if (GameParameterManegerScript.instance.PlayerParameters.MiniGameMode == MiniGameModeKind.Campaign) {
				// キャンペーン
				lovePoint = DefineMinigame.instance.CAMPAIGN_LOVE_POINT;
				// In campaign mode the gauge starts full at CAMPAIGN_LOVE_POINT, and the drain
				// depends only on the stage, as in CampSelect.
				maxLovePoint = lovePoint;
				minusLovePoint = (100 / GetMinusLovePoint(stageNum)) / 50f;	// キャンペーンはらぶ100固定
			}
			// In a mode other than CampSelect or Campaign, lovePoint, maxLovePoint and
			// minusLovePoint keep their previous values, and the base copies whatever
			// minusLovePoint held.
			minusLovePointBase = minusLovePoint;
            // 高速かどうか
            if (hiSpeedFlag)
            {
                minusLovePoint = minusLovePointBase * DefineMinigame.instance.HISPEED_MINUS_RATE;
            }
			scorePoint = 0;
			// Only the lottery result is cleared here; the campaign item key, data code and life
			// bonus keep their values.
			LotteryItem = string.Empty;
			FavoriteItemScore = DefineMinigame.instance.GET_FOOD_POINT;
			NormalItemScore = DefineMinigame.instance.GET_ITEM_POINT;
			CoinScore = DefineMinigame.instance.GET_COIN_POINT;
			// Healing uses GET_FOOD_POINT, the same constant as FavoriteItemScore, so changing it
			// moves both.
			FavoriteItemHealLife = DefineMinigame.instance.GET_FOOD_POINT;
			// Cloud and car damage are fixed at 100 and 200 here rather than read from
			// DefineMinigame.
			CloudDamge = 100;
			CarDamge = 200;
			// Stage 1 gives a danger threshold of 30.
			dangerLovePoint = GetDangerLovePoint(stageNum);
		}

		/// <summary>
		/// Per-stage reset that keeps the selection, love gauge, score and item count but clears
		/// coinCount; it works from the current stageNum, so StageNum has to be set before calling
		/// it.
		/// </summary>
		public void Init() {
			MinigameParameterManager.instance.StateGame = GameState.Pause;
			timer = 0f;
            stageEndCount = 1;
            // The dash is cleared before SetSpeed, so moveSpeed comes out equal to moveSpeedBase.
            speedUpMode = false;
            SetSpeed();
			// Same formula as FirstStart, e.g. stage 4 gives 100 / 7 = 14, then 14 / 50 = 0.28.
			minusLovePoint = (100 / GetMinusLovePoint(stageNum)) / 50f;
			minusLovePointBase = minusLovePoint;
            if (hiSpeedFlag)
            {
                minusLovePoint = minusLovePointBase * DefineMinigame.instance.HISPEED_MINUS_RATE;
            }
			dangerLovePoint = GetDangerLovePoint(stageNum);
            coinCount = 0;
		}

		void Update() 
        {

		}

		// ゲームの進行状況を変更
		public void ChangeGameState(GameState state) 
        {
			// Only the five listed states are copied; any other value leaves StateGame unchanged.
			switch(state)
			{
				case GameState.Pause:
				StateGame = GameState.Pause;
					break;

				case GameState.Start:
				StateGame = GameState.Start;
					break;

				case GameState.Play:
				StateGame = GameState.Play;
					break;

				case GameState.Clear:
				StateGame = GameState.Clear;
					break;

				case GameState.GameOver:
				StateGame = GameState.GameOver;
					break;
			}
		}

		/// <summary>
		/// Drain divisor per stage; stages outside 1 to 5 give 0, and the callers divide 100 by
		/// this value, so stageNum has to stay in 1 to 5.
		/// </summary>
		private int GetMinusLovePoint(int stageNo) {
			int ret = 0;
			switch (stageNo) {
			case 1:
				ret = 15;
				break;
			case 2:
				ret = 12;
				break;
			case 3:
				ret = 9;
				break;
			case 4:
				ret = 7;
				break;
			case 5:
				ret = 6;
				break;
			}
			return ret;
		}

		/// <summary>
		/// Danger threshold per stage, rising from 30 to 100; stages outside 1 to 5 give 0.
		/// </summary>
		private int GetDangerLovePoint(int stageNo) {
			int ret = 0;
			switch (stageNo) {
			case 1:
				ret = 30;
				break;
			case 2:
				ret = 40;
				break;
			case 3:
				ret = 60;
				break;
			case 4:
				ret = 80;
				break;
			case 5:
				ret = 100;
				break;
			}
			return ret;
		}

        // 高速モードを切り替える
        public void ChangeHiSpeed()
        {
            // SetSpeed runs right after the toggle, so the speed and drain change at once, even
            // mid-stage.
            hiSpeedFlag = hiSpeedFlag ? false : true;
            SetSpeed();
        }

        // 高速モードなどを考慮したスピード設定をする
        void SetSpeed()
        {
            // There are four cases: normal gives 1, or 2 while dashing; hi-speed gives
            // HISPEED_NORMAL_SPEED, or HISPEED_DASH_SPEED while dashing.
            if (hiSpeedFlag)
            {
                moveSpeedBase = DefineMinigame.instance.HISPEED_NORMAL_SPEED;
                minusLovePoint = minusLovePointBase * DefineMinigame.instance.HISPEED_MINUS_RATE;
            }
            else
            {
                moveSpeedBase = 1f;
                // The drain is always rebuilt from minusLovePointBase rather than scaled in place,
                // so toggling hi-speed twice restores the original drain.
                minusLovePoint = minusLovePointBase;
            }

            if (speedUpMode)
            {
                if (hiSpeedFlag)
                {
                    moveSpeed = DefineMinigame.instance.HISPEED_DASH_SPEED;
                }
                else
                {
                    moveSpeed = 2f;
                }

            }
            else
            {
                moveSpeed = moveSpeedBase;
            }
            
        }
	}
}
