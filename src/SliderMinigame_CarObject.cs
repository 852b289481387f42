/*
 * Drives a car leftward at a constant speed only while the game is running and the car is within a
 * slightly widened view, and freezes it otherwise. Update measures visibility each frame, and
 * FixedUpdate reads that flag together with MinigameParameterManager's game state.
 */
using UnityEngine;

public class CarObject : MonoBehaviour {
	
	private bool			isOutOfScreen;				//画面外判定
	// Use this for initialization
	void Start () {
		// Starts as off screen, so a physics step that runs before the first Update keeps the car
		// frozen until its position has been measured.
		isOutOfScreen = true;		
	}
	
	// Update is called once per frame
	void Update () {
		//画面領域判定
		Vector3 viewportPos = SingletonMonoBehaviourScript<MinigameManager.MiniGameManager>.instance.mainCamera.WorldToViewportPoint(transform.position);
		// A 0.1 margin on each side counts the car as on screen from viewport x -0.1 to 1.1, so it
		// starts moving just before it comes into view.
		if (viewportPos.x <= -0.1f || viewportPos.x >= 1.1f) {
			isOutOfScreen = true;
		}else{
			isOutOfScreen = false;
		}
	}
	
	void FixedUpdate()
	{
		if (SingletonMonoBehaviourScript<MinigameManager.MinigameParameterManager>.instance.StateGame == MinigameManager.GameState.Pause ||
		    SingletonMonoBehaviourScript<MinigameManager.MinigameParameterManager>.instance.StateGame == MinigameManager.GameState.Start || 
		    SingletonMonoBehaviourScript<MinigameManager.MinigameParameterManager>.instance.StateGame == MinigameManager.GameState.Clear ||
		    SingletonMonoBehaviourScript<MinigameManager.MinigameParameterManager>.instance.StateGame == MinigameManager.GameState.GameOver ||
		    isOutOfScreen) 
		{
			
			// Making the body kinematic stops gravity and collisions from pushing a frozen car.
			if(!rigidbody2D.isKinematic){
				rigidbody2D.isKinematic = true;
			}
			if(rigidbody2D.velocity != Vector2.zero){
				rigidbody2D.velocity = Vector2.zero;
			}
			return;
		}
		
		if (!isOutOfScreen) {
			// Each step overwrites the velocity with (-1, 0), so the speed is a constant one unit
			// per second whatever hit the car.
			rigidbody2D.velocity = Vector2.zero;
			rigidbody2D.velocity -= Vector2.right;
		}
		
	}
	
}
