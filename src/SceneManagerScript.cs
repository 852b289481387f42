/// <summary>
/// SceneManagerScript.cs
/// 各シーンへの移動を管理する
/// </summary>
using UnityEngine;
using System.Collections;

namespace GameManager
{
	public class SceneManagerScript : SingletonMonoBehaviourScript<SceneManagerScript>
	{
        
		/// <summary>
		/// Members are turned into scene names with ToString and passed to Application.LoadLevel.
		/// Each name must match a scene in the build, and renaming a member renames the target
		/// scene.
		/// </summary>
		public enum SceneName {
            Scene_Init,
            Scene_Debug,
            Scene_TitleLogo,
            Scene_Title,
			Scene_ContinuousLogin,
			Scene_Tutorial,

			//マイルーム
			Scene_MyRoom,

			//ロケーション
			Scene_LocationMove,

			//タッチモード
			Scene_TouchMode,
			Scene_TouchDetail,

			//シナリオモード
			Scene_ScenarioMode,

			//ヒロイン情報
			Scene_HeroineInformation,
			Scene_HeroineInformationCampagin,

			//アイテム屋
			Scene_Items,

			//ショップ
			Scene_Shop,

			//記憶の回廊
			Scene_MemoryCG,
			Scene_MemoryScenario,
			Scene_MemorySound,
			Scene_MemoryTouchMode,

			//チア部
			Scene_CheerleadingClubTop,
			Scene_CheerleadingClubInformation,
			Scene_CheerleadingClubSetting,

			//掲視板
			Scene_GeneralForum,

			//イベント
			Scene_EventTop,

			//へるぷ
			Scene_Help,

			//オプション
			Scene_Option,
			
			//チア
			Scene_EventCheerBattleRanking,
			Scene_EventCheerBattleRankingReward,
			
			//ロケーション
			Scene_EventLocMove,
			
			//タッチモード
			Scene_EventTouchMode,
			
			//ミニゲーム
			Scene_Minigame,
			Scene_MinigameTitle,
			Scene_MinigameStageSelect,
			Scene_MinigameCharacterSelect,
			Scene_MinigameResult,
			
			//トレードショップ
			Scene_TradeShop,
			
			//ふたば掲示板
			Scene_GeneralForumPortLate,
			
			//ランキング
			Scene_Ranking,

			//プロフィール
			Scene_Profile
		};
		//シーンに遷移時に初期化を行うかどうか
		[SerializeField] static bool scene_inited = false;

		public SceneShopMode sceneShopMode;
		public SceneMemoryScenarioMode sceneMemoryScenarioMode;

		//それぞれのシーン判別用
		[SerializeField]	private string beforescene = SceneName.Scene_Debug.ToString ();
		[SerializeField]	private string nowscene = SceneName.Scene_Init.ToString ();
		[SerializeField]	private string nextscene = SceneName.Scene_Init.ToString ();
		[SerializeField]	private string keepscene = SceneName.Scene_Init.ToString ();

		//初期化
		public override void OnInitialize ()
		{

		}

		public override void OnFinalize ()
		{

		}

		// Use this for initialization
		void Start ()
		{
		}

		// Update is called once per frame
		void Update ()
		{	

		}

		//DontDestroyOnLoadしているので一番下でまとめておく＆音楽のFadeが同時に行われるので注意
		void LateUpdate(){

		}

		/// <summary>
		/// シーン遷移に遷移時に初期化を行うかどうか
		/// </summary>
		/// <value>シーンに遷移時に初期化を行うかどうか.</value>
		public static bool SceneInited {
			get {
				return scene_inited;
			}
			set {
				SceneManagerScript.scene_inited = value;
			}
		}

		/// <summary>
		/// 直前のシーン情報
		/// </summary>
		/// <value>The before scene.</value>
		public string BeforeScene {
			get {
				return this.beforescene;
			}
		}
		/// <summary>
		/// 現在のシーン情報
		/// </summary>
		/// <value>The now scene.</value>
		public string NowScene {//現在のシーン
			get {
				return this.nowscene;
			}
			set {
				this.nowscene = value;
			}
		}
		/// <summary>
		/// 次シーン情報
		/// </summary>
		/// <value>The next scene.</value>
		public string NextScene {//次シーン
			set {
				this.nextscene = value;
			}
		}
		/// <summary>
		/// メインのシーン情報
		/// </summary>
		/// <value>The keep scene.</value>
		public string KeepScene {
			get {
				return this.keepscene;
			}
			set {
				this.keepscene = value;
			}
		}
		/// <summary>
		/// シーン遷移実行
		/// </summary>
		/// <param name="name">Name.</param>
		void ChangeScene(string name){
			// Must run before nowscene is overwritten. Calling ChangeBeforeScene twice toggles
			// between two scenes: after Title to MyRoom, going back leaves before=MyRoom and
			// now=Title.
			beforescene = nowscene;
			nowscene = name;
			//画面振動とめる
			ScreenManagerScript.instance.ResetShake ();
			StartCoroutine(this.LoadLevelToWaitFade(name));
		}
		/// <summary>
		/// 画面フェードアウト後シーン遷移をさせる
		/// </summary>
		/// <returns>The level to wait fade.</returns>
		/// <param name="name">Name.</param>
		IEnumerator LoadLevelToWaitFade(string name){

			ScreenFadeManagerScript.instance.FadeOut ();
			// If a fade is already running, FadeOut returns false without starting a new one. This
			// wait still ends when that fade finishes, and loading then proceeds.
			while (ScreenFadeManagerScript.instance.CheckFade ()) {
				yield return 0;	
			}
			Application.LoadLevel (name);

		}
		/// <summary>
		/// 直前のシーン遷移する
		/// </summary>
		public void ChangeBeforeScene(){
			ChangeScene (beforescene);
		}
		/// <summary>
		/// 次のシーンに遷移する
		/// </summary>
		/// <param name="name">Name.</param>
		public void ChangeNextScene(string name){
			
			//お買い物シーン以外から遷移してきた場合
			if (!NowScene.Equals(SceneName.Scene_Items.ToString()) 
			    && !NowScene.Equals(SceneName.Scene_Shop.ToString())
			    && !NowScene.Equals(SceneName.Scene_TradeShop.ToString())
			    && !NowScene.Equals(SceneName.Scene_Option.ToString())
			   ) {
				// Items, Shop, TradeShop and Option never become keepscene. Going MyRoom to Shop
				// to Items keeps MyRoom, so ChangeKeepScene returns there.
				keepscene = nowscene;
			}
			nextscene = name;
			ChangeScene (this.nextscene);
		}
		/// <summary>
		/// 次のシーンに遷移する
		/// </summary>
		/// <param name="name">Name.</param>
		/// <param name="mode">Mode.</param>
		public void ChangeNextScene(string name, SceneShopMode mode)
		{
			// The mode is stored before the transition so the target scene can read it once
			// loaded.
			sceneShopMode = mode;
			ChangeNextScene (name);
		}
		/// <summary>
		/// 次のシーンに遷移する
		/// </summary>
		/// <param name="name">Name.</param>
		public void ChangeNextScene(string name, SceneMemoryScenarioMode mode)
		{
			sceneMemoryScenarioMode = mode;
			ChangeNextScene (name);
		}
		/// <summary>
		/// KeepSceneを元にメインに戻る
		/// </summary>
		public void ChangeKeepScene(){
			ChangeScene (this.keepscene);
		}

		//シーンで鳴らすSEの種類 (SEResourcePath の添字)
		public enum SceneSeType {
			SE_DECIDE = 0,
			/// <summary>
			/// SE_CANCEL and SE_CLOSE share index 12, so they play the same sound and compare
			/// equal.
			/// </summary>
			SE_CANCEL = 12,
			SE_CLOSE = 12,
		}
	}
}
