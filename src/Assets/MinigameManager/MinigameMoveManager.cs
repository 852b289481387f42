/*
 * Scrolls the minigame by setting a Rigidbody2D camera's velocity on each physics step, using
 * MinigameParameterManager's game state and speed. Init puts the camera back at the origin with no
 * velocity. FixedUpdate holds it still while the game is paused, starting, cleared, over, or while
 * the character is falling. Otherwise it moves the camera along +x at MoveSpeed.
 */
using UnityEngine;
using GameManager;
using GameManager.definemanma;
using MinigameManager;

namespace MinigameManager
{
	/// <summary>
	/// ミニゲームの画面スクロールを操作するクラス
	/// </summary>
	public class MinigameMoveManager : SingletonMonoBehaviourScript<MinigameMoveManager>
	{

		/// <summary>動くカメラのオブジェクト</summary>
		public Rigidbody2D cameraObject;
		
		/// <summary>
		/// ミニゲームの初期化処理
		/// </summary>
		public void Init( )
		{	
			//カメラの位置調整
			cameraObject.transform.localPosition = Vector3.zero;	//初期位置に戻す
			// Rigidbody2D keeps its velocity, so without this, motion from a previous run would
			// carry into the first step.
			cameraObject.velocity = Vector2.zero;	//カメラのベロシティ初期化
		}
	
		//********************************************************************************
		// FixedUpdate
		//--------------------------------------------------------------------------------
		/// <summary>
		/// カメラの移動処理
		/// </summary>
		//********************************************************************************
		void FixedUpdate()
		{
			//ポーズ状態、ゲームスタート時、クリア時のスクロール停止処理
			if(SingletonMonoBehaviourScript<MinigameParameterManager>.instance.StateGame == GameState.Pause ||
				SingletonMonoBehaviourScript<MinigameParameterManager>.instance.StateGame == GameState.Start	||
				SingletonMonoBehaviourScript<MinigameParameterManager>.instance.StateGame == GameState.Clear	||
				SingletonMonoBehaviourScript<MinigameParameterManager>.instance.StateGame == GameState.GameOver||
				SingletonMonoBehaviourScript<MinigameParameterManager>.instance.IsCharacterFall)
			{
				// Only writes when the camera is moving, then returns so no speed is applied in
				// stopped states.
				if(cameraObject.velocity != Vector2.zero){

					cameraObject.velocity = Vector2.zero;
				}

				return;
			}
		
			//現在溜まっているスピードをリセットして再ベロシティ代入
			cameraObject.velocity = Vector2.zero;
			// Zeroing first makes the result exactly (MoveSpeed, 0) each step, discarding any y
			// motion. A MoveSpeed of 1.0 gives 1 unit per second to the right, and a negative
			// value would move it left.
			cameraObject.velocity += Vector2.right * SingletonMonoBehaviourScript<MinigameParameterManager>.instance.MoveSpeed;	//カメラは常に左にスクロールしているようにみえる
		}
	}
}
