/*
 * Drives the runner on the download progress screen as a 2D physics body that jumps one jump at a
 * time. JumpButton records the request and plays a sound, and FixedUpdate turns it into a single
 * upward impulse. Landing on the object named GroundArea calls Init, which clears both flags and
 * resumes the run motion. Coins the runner touches are hidden.
 */
using UnityEngine;
using GameManager;

/// <summary>
/// 更新画面のキャラクター制御
/// </summary>
public class DownLoadProgressCharacter : MonoBehaviour {

	enum CharaMotion
	{
		Run,
		Jump1,
	}	
	
	const float JUMP_POWER = 150f;
	const string GROUND_AREA = "GroundArea";
	const string COIN_OBJECT = "Coin";

	[SerializeField]
	private Animation charaMotion;

	private bool isJumpButton = false;
	private bool isJump = false;

	// Use this for initialization
	void Start () {
	
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init()
	{
		isJumpButton = false;
		isJump = false;
		// モーション
		PlayMotion(CharaMotion.Run);
	}

	// Update is called once per frame
	void Update () {
	
	}

	void FixedUpdate(){
		if (isJumpButton && !isJump) {
			// Setting isJump stops the impulse from repeating on later physics steps while the
			// button flag is still set. Clearing the vertical velocity first gives every jump the
			// same starting speed.
			isJump = true;
			// 前のベロシティをリセット
            rigidbody2D.velocity = new Vector2(rigidbody2D.velocity.x,0f);
            rigidbody2D.AddForce(Vector2.up * JUMP_POWER);
			// モーション
			PlayMotion(CharaMotion.Jump1);
		}
	}

	/// <summary>
	/// モーション再生
	/// </summary>
	/// <param name="motion">モーションリスト付属値</param>
	private void PlayMotion(CharaMotion motion) {
		// The enum member name is used as the clip name, so the Animation needs clips named
		// exactly Run and Jump1.
		charaMotion.Play(motion.ToString());
	}

    public void JumpButton()
    {
        // Taps during a jump neither queue a second jump nor replay the sound, because the flag
        // stays true until landing.
        if (!isJumpButton)
        {
            isJumpButton = true;
			Utage.SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[(int)SoundState.SEState.Jump]);
        }
    }

	void OnCollisionEnter2D(Collision2D collision){
		// Contacts made before the jump impulse has been applied are ignored, so touching the
		// ground while running resets nothing.
		if (!isJumpButton || !isJump) {
			return;
		}
		if (collision.gameObject.name == GROUND_AREA) {
			Init();
		}
	}
	void OnTriggerEnter2D(Collider2D collider) {
		if (collider.gameObject.name == COIN_OBJECT) {
			collider.gameObject.SetActive(false);
			Utage.SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[(int)SoundState.SEState.CoinGet]);
		}
	}
}
