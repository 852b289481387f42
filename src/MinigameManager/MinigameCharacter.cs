/// <summary>
/// MinigameCharacter.cs
/// ミニゲームで走るキャラクター (キャラクターのプレハブに付いている)
/// </summary>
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

		public CharacterMotion StateMotion {
			get { return stateMotion; }
		}

		//ステージ開始時の状態に戻す
		public void Init() {
			stateMotion = CharacterMotion.Idle;
			jumpCount = 0;
			isDanger = false;
			transform.localPosition = DefineMinigame.instance.DEFAULT_CHARACTER_POS;
			transform.localScale = DefineMinigame.instance.DEFAULT_CHARACTER_SCALE;
		}

		public void SetActive(bool flag) {
			gameObject.SetActive(flag);
		}

		public void PlayMotion(CharacterMotion motion) {
			stateMotion = motion;
		}

		public void EnableDanger(bool flag) {
			isDanger = flag;
		}

		//ジャンプボタン (プレイ中だけ、最大ジャンプ回数まで)
		public void CharacterJump() {
			if (MinigameParameterManager.instance.StateGame != GameState.Play || jumpCount >= DefineMinigame.MAX_JUMP_COUNT) {
				return;
			}
			jumpCount++;
			Rigidbody2D body = GetComponent<Rigidbody2D>();
			body.velocity = new Vector2(body.velocity.x, DefineMinigame.JUMP_POWER);
		}

		//コンティニューで走り直す
		public void PlayContinue() {
			jumpCount = 0;
			isDanger = false;
			PlayMotion(CharacterMotion.Idle);
		}

		//おねだり (くじ引きアイテムを貰って喜ぶ)
		public void PlayGetLottertItem() {
			PlayMotion(CharacterMotion.Happy);
		}
	}
}
