/*
 * Holds the slider minigame's tuning numbers, object and area names, message templates, and
 * character and ground size presets. Compile-time constants can be read without an instance. The
 * readonly vectors, name lists and private tuning fields need the DefineMinigame singleton, and
 * the private fields are read only through properties, of which DASH_SPEED alone can also be
 * written. The message templates carry string.Format slots such as {0} and {1}. The one method
 * maps a point through MiniGameManager's main camera, so that manager and its camera must exist
 * before it is called.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MinigameManager{
	public class DefineMinigame : SingletonMonoBehaviourScript<DefineMinigame> {

		#region 【定数】便利
		public const float	SCREE_WIDHTH = 1136.0f;												//画面横幅
		#endregion


		#region 【定数】ゲーム内パラメーター値
		public const int 	MAX_VALUE_LOVEGAUGE = 999999;										//ラブゲージの最大値
		public const int	MAX_VALUE_LOVEGAUGE_BAR_SINGLE = 1000;								//ラブゲージバーの最大値(割切用)
		public const int	GAMEOVER_VALUE_LOVEGAUGE = 0;										//ラブゲージの0
		public const int	MIN_VALUE_SCORE = 0;												//スコアの最低値
		/// <summary>
		/// Declared long because 9999999999 is above int's maximum of 2147483647, so this cap
		/// cannot be held in an int.
		/// </summary>
		public const long   MAX_VALUE_SCORE = 9999999999L;										//スコアの最大値
		public const float	COUNTDONW_INTERVAL = 1.0f;											//次回数表示までの間隔(カウントダウン、ゲームオーバーなどに使用)
		public const float	MIN_GAME_SPEED = 1.0f;												//ミニゲームの最低スピード
		public const float	MAX_GAME_SPEED = 2.0f;												//ミニゲームの最高スピード
		/// <summary>
		/// Ten additions of 0.1 take the speed from the 1.0 minimum to the 2.0 maximum.
		/// </summary>
		public const float	PLUS_GAME_SPEED = 0.1f;												//ミニゲームの加算スピード
		public const float	MOVE_BG_SKY_SPEED = 0.4f;											//ミニゲームの背景(スカイ)移動スピード

		public const int 	MAX_JUMP_COUNT = 2;													//最大ジャンプ回数
		public const float 	JUMP_POWER = 150f;													//ジャンプ力

        public const float CHANGE_CHARACTER_SCALE_TIME = 0.5f;                                  // 拡大に要する時間

		public const float OBJECT_WIDTH = 35.8f;												//オブジェクトの幅
        /// <summary>
        /// Kept negative, so adding it to a y coordinate moves downward in Unity's y-up space.
        /// </summary>
        public const float OBJECT_HEIGHT = -35.5f;                                              //オブジェクトの高さ
		public const int DAMAGE_CAR_POINT = 200;												//車に当たった時のダメージ
		public const int DAMAGE_RAIN_CLOUD_POINT = 100;											//雨雲に当たった時のダメージ
		public const string CLOUD_NAME_BREAK = "Cloud_Only";									//破壊できる雨雲名
		public const string ITEM_NAME_COIN = "Coin";											//コインアイテム名
		public const string ITEM_NAME_SPEED_UP = "SpeedUp";										//スピードアップアイテム名
		public const string CLOUR_RAIN_NAME = "Cloud_Rain";										//降りやめる雨雲名
		public const string CAR_NAME = "Car";													//車の名前
		#endregion
		
		#region 【定数】エリア名
		public const string AREA_NAME_START = "StartArea";										//スタートエリア
		public const string AREA_NAME_DEFAULT = "DefaultArea";									//デフォルトエリア
		public const string AREA_NAME_FALL = "FallArea";										//落下エリア
		public const string AREA_NAME_GOAL = "Goal";											//ゴールエリア
		public const string AREA_NAME_GAMEOVER = "GameOver";									//オーバーエリア
		#endregion
		
		#region 【定数】背景座標
		public const int MAX_FRAME_SET_OBJECT = 20;												//オブジェクトをセットする間隔
		#endregion
		
		#region 【定数】リソースパス
		/// <summary>
		/// {0} is a string.Format slot, so the path is only complete once a value is substituted
		/// into it.
		/// </summary>
		public const string RESOURCE_PATH_STAGE_EDIT = "/Resources/data/Minigame_StageEdit_{0}.csv";	//ミニゲームステージ情報CSV
		#endregion
		
		#region 【メソッド】ウィンドウのメッセージ内容
		
		//キャンペーン対象決定ポップアップ
		public const string MESSAGE_CAMPAIGN_WINDOW = "{0}を使用しますか？\n残り：{1}個";
		
		//ポーズ決定ポップアップ
		public const string MESSAGE_PAUSE_WINDOW = "ゲームを再開しますか？";
		
		//コンティニュー確認ポップアップ
		public const string MESSAGE_CHECK_COUNTINUE_WINDOW = "コンティニューしますか？\n残り福引ポイント：{0}ポイント\n必要ポイント：{1}";
		
		//コンティニュー確認ポップアップ
		public const string MESSAGE_CONFIRMATION_COUNTINUE_WINDOW = "福引ポイントを使いました！\nミニゲームを再開します。";
		
		//福引ポイント使った確認ポップアップ
		public const string MESSAGE_USE_TICKET = "福引ポイントが{0}回復しました！";

		//福引ポイント使ってMAXチェック確認ポップアップ
		public const string MESSAGE_USE_TICKET_MAX = "福引ポイントがMAX回復しました！";
		
		//福引レアリティ
		public const string FUKUBIKI_TICKET_KEY_GOLD = "itm_a007";
		public const string FUKUBIKI_TICKET_KEY_SILVER = "itm_a006";

		//次のステージに進む確認ポップアップ
		public const string MESSAGE_NEXT_STAGE_WINDOW = "次のステージに進みますか？\n推奨好感度レベル：{0}〜{1}";
		/// <summary>
		/// Unlike the first variant, this one shows a single recommended level, with the current
		/// value in {1}; the bracketed tags are NGUI colour markup around that value.
		/// </summary>
		public const string MESSAGE_NEXT_STAGE_WINDOW2 = "次のステージに進みますか？\n推奨好感度Lv：{0}\n\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000[000000]（現在：{1}）[-]";
		
		//報酬ポップアップ
		public const string ITEM_MESSAGE_1 = "「{0}」×{1}\n";
		public const string ITEM_MESSAGE_2 = "をゲットしました！！";
		/// <summary>
		/// ITEM_MESSAGE_1 followed by ITEM_MESSAGE_2 gives exactly this text, and the split form
		/// lets several item lines be stacked before one closing phrase.
		/// </summary>
		public const string MESSAGE_GET_ITEM_WINDOW = "「{0}」×{1}\nをゲットしました！！";
		public const string MESSAGE_GET_ITEM_RESULT = "「{0}」×{1}";
		
		//次のステージに進む確認(キャンペーン)ポップアップ
		public const string MESSAGE_CAMPAIGN_CLEAR_WINDOW_ONE = "カケラの獲得数は等倍です";
		/// <summary>
		/// {0} receives the multiplier; the 1x case has its own text just above.
		/// </summary>
		public const string MESSAGE_CAMPAIGN_CLEAR_WINDOW = "カケラの獲得数が{0}倍になりました！！";
		
		#endregion
		
		#region 【メンバ変数】ゲーム内パラメーター値
		
		// 最低値
		private int		MIN_VALUE_LOVEGAUGE_NUM = DAMAGE_RAIN_CLOUD_POINT;						//雨雲と車が同じ値想定
		
		// ラブポイント加算
		private int		PLUS_LOVE_POINT_NUM = 1;												//取得単位

		// スコアレート
		private float	SCORE_RATE_NUM = 1.0f;													//ボーナス時に加算する倍率
		
		#endregion
		
		#region 【定数】キャラクターパラメーター値
		
		//キャラクター座標
		public readonly Vector3 DEFAULT_CHARACTER_POS = new Vector3(-250, -175, 0);				//デフォルト座標
		public readonly Vector3 DEFAULT_CHARACTER_DIRECTION = new Vector3(0, 0, 0);				//デフォルト方向
		public readonly Vector3 CLEAR_CHARACTER_DIRECTION = new Vector3(0, 90, 0);				//ゲームクリア時の方向(90°回転)
		public readonly Vector3 CLASH_CHARACTER_OFFSET = new Vector3(0, 50f, 0f);				//衝突時のオフセット
		
		//ジャンプ
		private	float DASH_SPEED_NUM = 1.3f;													//ダッシュ中のスピード
		
		//キャラクターサイズ
		public readonly Vector3 DEFAULT_CHARACTER_SCALE = Vector3.one * 180; 					//デフォルトのサイズ
		public readonly Vector3 BIG_CHARACTER_SCALE = Vector3.one * 700;						//拡大時のサイズ

		//キャラクターのコライダー
		public readonly Vector2 DEFAULT_CHARACTER_COLLIDER_SIZE = new Vector2(16f, 82f);		//デフォルトのサイズ
		public readonly Vector2 DEFAULT_CHARACTER_COLLIDER_CENTER = new Vector2(2f, 52f);		//デフォルトの座標
		public readonly Vector2  BIG_CHARACTER_COLLIDER_SIZE = new Vector2(160f, 380f);			//大きいサイズ
		public readonly Vector2 BIG_CHARACTER_COLLIDER_CENTER = new Vector2(2f, 200f);			//大きい座標

		//アイテム効果
		private float	SPEED_UP_TIME_NUM = 3.0f;												//スピードアップの継続時間
		private int		GET_FOOD_POINT_NUM = 50;												//ミニゲーム中常時取得
		private int		GET_COIN_POINT_NUM = 30;												//コイン取得時の取得
		private int		GET_ITEM_POINT_NUM = 30;												//アイテム取得時の取得
		private float 	CAMPAIGN_ITEM_PLUS_POINT_NUM = 500.0f;									//キャンペーンゲームッ界のItemのPlusPoint
		
		#endregion
		
		#region 【定数】地面パラメーター値
		
		//地面のコライダー情報
		public readonly Vector2	DEFAULT_GROUND_COLLIDER_SIZE = new Vector2(36f, 36f);			//デフォルトのサイズ
		/// <summary>
		/// A centre of (18,-18) with a size of 36 spans x from 0 to 36 and y from -36 to 0, so the
		/// object's origin is the box's top-left corner.
		/// </summary>
		public readonly Vector2	DEFAULT_GROUND_COLLIDER_CENTER = new Vector2(18f, -18f);		//デフォルトの座標

		#endregion
		
		#region 【定数】オブジェクトの死
		
		//死因名リスト
		public readonly List<string>	FoodKindName = new List<string>{"Cheese","Saba","Hamburger","Omurice","Cake"};	//食べ物リスト
		public readonly List<string>	GroundName = new List<string>{"Ground_Center","Ground_Left","Ground_Right",	//地面リスト
			"Block","Block_Top","Block_Under","GroundArea"};
		public readonly List<string>	CloudName = new List<string>{"Cloud_Center","Cloud_Left","Cloud_Right"};		//雨雲リスト

		#endregion

		// 高速 通常時のスピード
		public readonly float HISPEED_NORMAL_SPEED = 2.0f;

		// 高速 ダッシュ時のスピード
		public readonly float HISPEED_DASH_SPEED = 3.0f;
		
		// 高速 スピードの削る割合
		public readonly float HISPEED_MINUS_RATE =	2.0f;

		// キャンペーン対象のラブポイント数値
		public readonly int CAMPAIGN_LOVE_POINT = 10000;

		#region 【プロパティ】変数集

		/// <summary>
		/// Read-only accessors over the private tuning fields, so callers cannot reassign them.
		/// </summary>
		public int MIN_VALUE_LOVEGAUGE{
			get{return MIN_VALUE_LOVEGAUGE_NUM;}
		}
		public int PLUS_LOVE_POINT{
			get{return PLUS_LOVE_POINT_NUM;}
		}
		public float SCORE_RATE{
			get{return SCORE_RATE_NUM;}
		}

		public float DASH_SPEED {
			get {
				return DASH_SPEED_NUM;
			}
			set {
				DASH_SPEED_NUM = value;
			}
		}

		public float SPEED_UP_TIME {
			get {
				return SPEED_UP_TIME_NUM;
			}
		}
		public int GET_FOOD_POINT {
			get {
				return GET_FOOD_POINT_NUM;
			}
		}
		public int GET_COIN_POINT {
			get {
				return GET_COIN_POINT_NUM;
			}
		}
		public int GET_ITEM_POINT {
			get {
				return GET_ITEM_POINT_NUM;
			}
		}
		public float CAMPAIGN_ITEM_PLUS_POINT {
			get {
				return CAMPAIGN_ITEM_PLUS_POINT_NUM;
			}
		}

		#endregion
		
		#region 【メソッド】変数集
		
		/// <summary>
		/// スクリーン座標をワールド座標に変換して返す処理
		/// </summary>
		/// <returns>ワールド座標(ブロックの中心座標)</returns>
		/// <param name="pos">スクリーン座標.</param>
		public Vector3 ScreenToWorldPoint(Vector3 pos)
		{
			// The point is treated as a world position: it is projected to viewport space and back
			// through the same camera, where the viewport z keeps its depth from the camera, so
			// the second call lands on the same world position.
			pos = SingletonMonoBehaviourScript<MiniGameManager>.instance.mainCamera.WorldToViewportPoint(pos);
			pos = SingletonMonoBehaviourScript<MiniGameManager>.instance.mainCamera.ViewportToWorldPoint(pos);
			// Zeroing z places the result on the z = 0 plane whatever depth came in.
			pos = new Vector3(pos.x, pos.y, 0);
			return pos;
		}

		#endregion
	}
}
