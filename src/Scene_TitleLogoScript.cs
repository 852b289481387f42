/*
 * Plays a two-logo splash sequence and then asks the scene manager to load the title scene. Start
 * points the shared tweenAlphaWork at the first logo and starts a coroutine that waits and then
 * fades it in. Each tween's onFinished handler then alternates between starting a timed fade-out
 * and, once fadeoutState shows the fade-out has run, moving on: the first logo hands over to the
 * second, and the end of the second logo's fade-out changes scene. A click or touch, checked every
 * frame, jumps straight to the second logo or, on the second logo, starts its fade-out and changes
 * scene at once. routineWorck holds the running coroutine so it can be stopped before the next one
 * starts.
 */
using UnityEngine;
using System.Collections;

public class Scene_TitleLogoScript : BaseClass.Scene_BaseScript<Scene_TitleLogoScript> {

//-----------------------------------------------------
// 変数
//-----------------------------------------------------
	[SerializeField]
	private TweenAlpha	tweenAlphaLogoEldaTra;				//ロゴ：表示
	
	[SerializeField]
	private TweenAlpha	tweenAlphaLogoLive2D;					//ロゴ：表示
	
	[SerializeField]
	private float		betweenTimeShowLogo;					//ロゴ：表示
	
	[SerializeField]
	private float		fadeTimeShowLogo;						//ロゴ：表示
	
	[SerializeField]
	private float		showTimeLogo;							//ロゴ：表示

	private bool		skipLogoState;							//ロゴ：スキップ状態

	private bool		fadeoutState;							//ロゴ：フェードアウト状態

	/// <summary>
	/// Tween of the logo currently in its cycle; the handlers and the click check compare it
	/// against the two logo tweens to tell which stage is running.
	/// </summary>
	private TweenAlpha		tweenAlphaWork;						//汎用：TweenAlpha
	private IEnumerator		routineWorck;

//-----------------------------------------------------
// プロジェクト独自：初期化処理
//-----------------------------------------------------

	/*!
	 * @brief [Start] 初期化処理
	 */
	private void Start(){

		// 初期化
		tweenAlphaWork	= tweenAlphaLogoEldaTra;

		// フェード終了時の処理を登録
		EventDelegate.Add( tweenAlphaLogoEldaTra.onFinished, EndFadeOutEldaTra );
		EventDelegate.Add( tweenAlphaLogoLive2D.onFinished, EndFadeOutLive2D );

		routineWorck = FadeIn( tweenAlphaWork );
		StartCoroutine( routineWorck );
	}


//-----------------------------------------------------
// プロジェクト独自：描画処理
//-----------------------------------------------------

	/*!
	 * @brief フェードIn
	 */
	private IEnumerator FadeIn( TweenAlpha tweenAlpha ){

		// ロゴ表示の間隔
		yield return new WaitForSeconds( betweenTimeShowLogo );

		tweenAlpha.duration	= fadeTimeShowLogo;
		tweenAlpha.PlayForward();
	}
	
	/*!
	 * @brief フェードOut
	 */
	private IEnumerator FadeOut( TweenAlpha tweenAlpha ){
		
		// ロゴを表示する時間
		yield return new WaitForSeconds( showTimeLogo );
		
		tweenAlpha.duration	= fadeTimeShowLogo;
		tweenAlpha.PlayReverse();
		// Set as soon as PlayReverse starts, so the onFinished that follows is read as the end of
		// the fade-out rather than the end of a fade-in.
		fadeoutState		= true;
	}
	
	/*!
	 * @brief フェードOut共通
	 */
	public void EndFadeOutEldaTra(){
		
		if( fadeoutState == false ){
			// Ignores a finish event from the first logo once the work tween has already moved on
			// to the second logo, as happens after a click skip.
			if( tweenAlphaWork != tweenAlphaLogoEldaTra ) return;
			StopCoroutine( routineWorck );
			routineWorck = FadeOut( tweenAlphaWork );
			StartCoroutine( routineWorck );
		} else {
			// フェードOut完了
			tweenAlphaWork	= tweenAlphaLogoLive2D;
			fadeoutState	= false;
			
			StopCoroutine( routineWorck );
			routineWorck = FadeIn( tweenAlphaWork );
			StartCoroutine( routineWorck );
			
		}
	}
	
	/*!
	 * @brief フェードOut共通
	 */
	public void EndFadeOutLive2D(){
		
		if( fadeoutState == false ){
			StopCoroutine( routineWorck );
			routineWorck = FadeOut( tweenAlphaWork );
			StartCoroutine( routineWorck );
		} else {
			// After a click skip the scene change has already been requested, so skipLogoState
			// keeps it from being requested a second time.
			if ( skipLogoState == false ){
				// フェードOut完了
				SingletonMonoBehaviourScript<GameManager.SceneManagerScript>.instance.ChangeNextScene( GameManager.SceneManagerScript.SceneName.Scene_Title.ToString() );
				fadeoutState	= true;
			}
		}
	}


//-----------------------------------------------------
// 毎フレームの入力検知制御
//-----------------------------------------------------

	/*!
	 * @brief エントリー
	 */
	void Update() {
		InputTouchTask();
	}


//-----------------------------------------------------
// タッチ・キー入力制御
//-----------------------------------------------------

	/*!
	 * @brief スキップタスク
	 */
	public void InputTouchTask(){

		if(Input.GetMouseButtonDown(0)){
			
			if( tweenAlphaWork.Equals(tweenAlphaLogoEldaTra) == true ){

				// フェードアウトさせてから次のロゴを表示させるならば
				tweenAlphaWork.from	= 0;		// フェードイン完了済み位置で終了位置を設定するため
				tweenAlphaWork.to	= 0;		// フェードイン完了済み位置で終了位置を設定するため
				tweenAlphaWork.PlayForward();
				
				// 現行処理を終了
				StopCoroutine( routineWorck );

				// 次のロゴ表示とフェードイン処理に切り替える
				tweenAlphaWork	= tweenAlphaLogoLive2D;
				routineWorck	= FadeIn( tweenAlphaWork );
				StartCoroutine( routineWorck );
				
			} else

			if( tweenAlphaWork.Equals(tweenAlphaLogoLive2D) == true ){
				if ( skipLogoState == false ){
					skipLogoState = true;

					// タッチしたときにすぐに表示を切り替えるならば
					tweenAlphaWork.PlayReverse();
					
					StopCoroutine( routineWorck );
					routineWorck = FadeOut( tweenAlphaWork );
					StartCoroutine( routineWorck );
					
					// フェードOut完了
					SingletonMonoBehaviourScript<GameManager.SceneManagerScript>.instance.ChangeNextScene( GameManager.SceneManagerScript.SceneName.Scene_Title.ToString() );
				}
			}
		}
	}



}
