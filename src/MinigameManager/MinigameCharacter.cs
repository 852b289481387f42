/// <summary>
/// MinigameCharacter.cs
/// ミニゲームで走るキャラクター (キャラクターのプレハブに付いている)
/// </summary>
using System.Collections;
using UnityEngine;

namespace MinigameManager
{
	public class MinigameCharacter : MonoBehaviour
	{
		//今のモーション
		private CharacterMotion stateMotion;
		//空中でジャンプした回数
		private int jumpCount;
		//らぶが危険な状態か
		private bool isDanger;
		//重なっている地面の数
		private int groundCount;

		public CharacterMotion StateMotion {
			get { return stateMotion; }
		}

		#region//状態
		//ステージ開始時の状態に戻す
		public void Init() {
			// Resets the motion, the jump and ground counters and the danger effect, and puts
			// position, rotation and collider back to their defaults. SetFall then makes the body
			// dynamic, so the character drops and lands through the ground trigger.
			PlayMotion(CharacterMotion.Idle);
			jumpCount = 0;
			groundCount = 0;
			EnableDanger(false);
			transform.localPosition = DefineMinigame.instance.DEFAULT_CHARACTER_POS;
			transform.localEulerAngles = DefineMinigame.instance.DEFAULT_CHARACTER_DIRECTION;
			BoxCollider2D box = GetComponent<BoxCollider2D>();
			box.size = DefineMinigame.instance.DEFAULT_CHARACTER_COLLIDER_SIZE;
			box.center = DefineMinigame.instance.DEFAULT_CHARACTER_COLLIDER_CENTER;
			SetFall();
			MinigameParameterManager.instance.IsCharacterFall = false;
		}

		public void SetActive(bool flag) {
			gameObject.SetActive(flag);
		}

		public void PlayMotion(CharacterMotion motion) {
			stateMotion = motion;
			// The Animator state is chosen by the enum name and restarted from time 0, so the
			// controller needs states named Idle and Happy on layer 0.
			GetComponent<Animator>().Play(motion.ToString(), 0, 0f);
		}

		//らぶが危険値以下の間、キャラクターを点滅させる
		public void EnableDanger(bool flag) {
			// Returning early on an unchanged flag keeps repeated calls from restarting the
			// blinking effect.
			if (isDanger == flag) {
				return;
			}
			isDanger = flag;
			if (flag) {
				GetComponent<EffectCharacterDanger>().PlayDanger();
			}
			else {
				GetComponent<EffectCharacterDanger>().Stop();
			}
		}

		//コンティニューで走り直す (コンティニューの位置から落ちて着地する)
		public void PlayContinue() {
			// Unlike Init, this leaves the transform and collider as placed, so the character
			// falls from the continue position.
			jumpCount = 0;
			groundCount = 0;
			EnableDanger(false);
			PlayMotion(CharacterMotion.Idle);
			SetFall();
			MinigameParameterManager.instance.IsCharacterFall = false;
		}

		//おねだり (くじ引きアイテムを貰って喜び、終わったら景品のウィンドウ)
		public void PlayGetLottertItem() {
			PlayMotion(CharacterMotion.Happy);
			StartCoroutine(WaitGetLotteryItemWindow());
		}

		private IEnumerator WaitGetLotteryItemWindow() {
			// Waiting one frame lets the Animator switch to Happy first. Reading at once could
			// still see the previous state, whose normalizedTime may already be past 1.
			yield return null;
			// normalizedTime reaches 1 after one full play of the clip, and only then is the prize
			// window requested.
			while (GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f) {
				yield return null;
			}
			MiniGameManager.instance.GetLotteryItemWindow();
		}
		#endregion//状態

		#region//ジャンプ
		//ジャンプボタン (プレイ中だけ、最大ジャンプ回数まで)
		public void CharacterJump() {
			// With MAX_JUMP_COUNT at 2, a jump from the ground and one in the air go through. A
			// third is ignored until Land resets the count.
			if (MinigameParameterManager.instance.StateGame != GameState.Play || jumpCount >= DefineMinigame.MAX_JUMP_COUNT) {
				return;
			}
			jumpCount++;
			Rigidbody2D body = GetComponent<Rigidbody2D>();
			body.isKinematic = false;
			// The body may be kinematic after landing and must be dynamic for the force to move
			// it. Zeroing the velocity first gives every jump the same rise, whatever the falling
			// speed.
			body.velocity = Vector2.zero;
			body.AddForce(Vector2.up * DefineMinigame.JUMP_POWER);
			MinigameEffectManager.instance.jumpEffect.Play(transform.position);
		}

		//地面から離れて落ちる
		private void SetFall() {
			Rigidbody2D body = GetComponent<Rigidbody2D>();
			body.isKinematic = false;
			body.velocity = Vector2.zero;
		}

		//地面に乗る (足元を地面の上に合わせて止まる)
		private void Land(BoxCollider2D ground) {
			BoxCollider2D box = GetComponent<BoxCollider2D>();
			// Converts the ground box's top edge and this box's bottom edge to world y and moves
			// by the difference. For example, a ground top of 2.0 with the foot at 1.8 lifts the
			// character by 0.2.
			float groundTop = ground.transform.TransformPoint(new Vector3(ground.offset.x, ground.offset.y + ground.size.y / 2, 0)).y;
			float foot = transform.TransformPoint(new Vector3(box.offset.x, box.offset.y - box.size.y / 2, 0)).y;
			transform.position += new Vector3(0, groundTop - foot, 0);
			Rigidbody2D body = GetComponent<Rigidbody2D>();
			body.velocity = Vector2.zero;
			// Kinematic with zero velocity keeps gravity from pulling the character through the
			// ground.
			body.isKinematic = true;
			jumpCount = 0;
		}
		#endregion//ジャンプ

		#region//当たり判定
		private void OnTriggerEnter2D(Collider2D other) {
			string objName = other.gameObject.name;
			// Ground is handled before the game state check, so landing works in every state. It
			// snaps only while falling or still (y velocity at most 0), so touching a platform
			// while rising counts it without landing.
			if (DefineMinigame.instance.GroundName.Contains(objName)) {
				groundCount++;
				if (GetComponent<Rigidbody2D>().velocity.y <= 0) {
					// The cast needs every collider named in GroundName to be a BoxCollider2D.
					Land((BoxCollider2D)other);
				}
				return;
			}
			// Goals, items and obstacles count only during Play.
			if (MinigameParameterManager.instance.StateGame != GameState.Play) {
				return;
			}
			if (objName == DefineMinigame.AREA_NAME_GOAL) {
				//ゴール
				MiniGameManager.instance.GameClear();
				MinigameUIManager.instance.PlayStageClear();
				PlayMotion(CharacterMotion.Happy);
			}
			else if (objName == DefineMinigame.AREA_NAME_GAMEOVER || objName == DefineMinigame.AREA_NAME_FALL) {
				//落下
				MinigameParameterManager.instance.IsCharacterFall = true;
				MiniGameManager.instance.GameOver();
			}
			else if (DefineMinigame.instance.FoodKindName.Contains(objName)) {
				//食べ物 (好物はらぶが回復する)
				other.gameObject.SetActive(false);
				MinigameParameterManager.instance.ItemCount++;
				// The favourite food also restores love. Any other food only adds NormalItemScore.
				if (objName == MinigameParameterManager.instance.FavoriteFood) {
					MinigameUIManager.instance.SetLovePoint(MinigameParameterManager.instance.FavoriteItemHealLife);
					MinigameUIManager.instance.SetScorePoint(MinigameParameterManager.instance.FavoriteItemScore);
					MinigameObjectManager.instance.SetMoveEraseObject(other.transform.position, 0.5f);
				}
				else {
					MinigameUIManager.instance.SetScorePoint(MinigameParameterManager.instance.NormalItemScore);
				}
			}
			else if (objName == DefineMinigame.ITEM_NAME_COIN) {
				// Picked-up objects are deactivated rather than destroyed, so they cannot trigger
				// again while inactive.
				other.gameObject.SetActive(false);
				MinigameParameterManager.instance.CoinCount++;
				MinigameUIManager.instance.SetScorePoint(MinigameParameterManager.instance.CoinScore);
			}
			else if (objName == DefineMinigame.ITEM_NAME_SPEED_UP) {
				other.gameObject.SetActive(false);
				MinigameEffectManager.instance.speedUpGetEffect.Play(transform.position);
				StartCoroutine(SpeedUp());
			}
			else if (objName == DefineMinigame.CAR_NAME || objName == DefineMinigame.CLOUR_RAIN_NAME || DefineMinigame.instance.CloudName.Contains(objName)) {
				//障害物 (ぶつかるとらぶが減る)
				other.gameObject.SetActive(false);
				MinigameEffectManager.instance.crashCharacterEffect.Play(transform.position + DefineMinigame.instance.CLASH_CHARACTER_OFFSET);
				// The amount is negated and taken off the love gauge: cars take CarDamge, and
				// every rain or cloud obstacle takes CloudDamge.
				MinigameUIManager.instance.SetLovePoint(-(objName == DefineMinigame.CAR_NAME ? MinigameParameterManager.instance.CarDamge : MinigameParameterManager.instance.CloudDamge));
			}
			else if (objName == DefineMinigame.CLOUD_NAME_BREAK) {
				//壊せる雨雲
				other.gameObject.SetActive(false);
				MinigameEffectManager.instance.breakEffect.Play(other.transform.position);
			}
		}

		private void OnTriggerExit2D(Collider2D other) {
			// Each ground left lowers the count, and the body turns dynamic and falls only when
			// the last overlapping ground is left. Standing across two platforms (count 2) and
			// leaving one keeps the character standing. The count is clamped to 0 if exits
			// outnumber enters.
			if (DefineMinigame.instance.GroundName.Contains(other.gameObject.name) && --groundCount <= 0) {
				groundCount = 0;
				GetComponent<Rigidbody2D>().isKinematic = false;
			}
		}

		//スピードアップ (しばらく速く走る)
		private IEnumerator SpeedUp() {
			MinigameParameterManager.instance.SpeedUpMode = true;
			// Speed becomes MoveSpeedBase times DASH_SPEED for SPEED_UP_TIME seconds, then is set
			// back to MoveSpeedBase.
			MinigameParameterManager.instance.MoveSpeed = MinigameParameterManager.instance.MoveSpeedBase * DefineMinigame.instance.DASH_SPEED;
			yield return new WaitForSeconds(DefineMinigame.instance.SPEED_UP_TIME);
			MinigameParameterManager.instance.SpeedUpMode = false;
			MinigameParameterManager.instance.MoveSpeed = MinigameParameterManager.instance.MoveSpeedBase;
		}
		#endregion//当たり判定
	}
}
