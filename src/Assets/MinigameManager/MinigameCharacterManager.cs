/*
 * Spawns the one minigame character the player selected and passes every later control call on to
 * it. FirstStart reads the character index from the player parameters. It uses that index to pick
 * both the prefab, which it creates under parent, and the favourite-food entry it stores in
 * MinigameParameterManager, so characterPrefab and FoodKindName must be in the same order. It then
 * binds the jump button and the touch area to the character's jump. The property and all the other
 * methods use the stored MinigameCharacter, so FirstStart must run before any of them.
 */
using UnityEngine;
using GameManager;
using GameManager.definemanma;
using MinigameManager;

namespace MinigameManager
{
	/// <summary>
	/// ミニゲームキャラクター全般を操作するクラス
	/// </summary>
	public class MinigameCharacterManager : SingletonMonoBehaviourScript<MinigameCharacterManager>
	{
		//キャラクターデータ群
		public GameObject[] characterPrefab = null;
		//キャラクター置き場
		public GameObject parent;
		public GameObject groundArea;
		/// <summary>
		/// Screen-space anchor that PlayContinue converts to a world position to place the
		/// character.
		/// </summary>
		public Transform continueTransform;
		
		/// <summary>
		/// Its onPress is bound to the character's jump in FirstStart, as is touchJumpArea's.
		/// </summary>
		public UIEventTrigger jumpButton;
		public UIEventTrigger touchJumpArea;

		//操作キャラクター
		private MinigameCharacter character;
		//操作キャラ
		private Character selectCharacter;

		/// <summary>キャラクターの現在状況</summary>
		public CharacterMotion StateMotion
		{
			get
			{
				// The character field is only assigned in FirstStart, so reading this earlier
				// throws a NullReferenceException.
				return character.StateMotion;
			}
		}

		/// <summary>
		/// キャラクターを生成する
		/// 何回もキャラが切り替わる際に生成不可にエラーが出る為、インスタンス化直後に当該キャラのみを生成する
		/// ビルド更新の際に何度も使われるStart関数などは使用してはならない
		/// </summary>
		public void FirstStart()
		{
			// 選択されているキャラを初期化時に代入
			selectCharacter = (Character)SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.PlayerParameters.MiniGameCharacterName;
			// キャラクター準備
			GameObject character = NGUITools.AddChild(parent, characterPrefab[(int)selectCharacter]);
			character.transform.localPosition = SingletonMonoBehaviourScript<DefineMinigame>.instance.DEFAULT_CHARACTER_POS;
			// Unity appends "(Clone)" to instantiated objects, so a prefab named "Foo" gives
			// "Foo(Clone)", and this restores "Foo".
			character.name = character.name.Replace("(Clone)", string.Empty);
			// The local variable shadows the field, so the field must be written through
			// this.character.
			this.character = character.GetComponent<MinigameCharacter>();

			//favoriteFoodに操作キャラの好物を格納しておく
			SingletonMonoBehaviourScript<MinigameParameterManager>.instance.FavoriteFood
				= SingletonMonoBehaviourScript<DefineMinigame>.instance.FoodKindName[(int)selectCharacter];

			//ジャンプイベント指定
			EventDelegate.Add(jumpButton.onPress, this.character.CharacterJump);
			EventDelegate.Add(touchJumpArea.onPress, this.character.CharacterJump);
		}
		
		/// <summary>
		/// 初期化処理
		/// </summary>
		public void Init()
		{
			//キャラクター初期化
			character.Init();
		}
		
		/// <summary>
		/// キャラクター表示
		/// </summary>
		public void Show()
		{
			character.SetActive(true);
		}
		
		/// <summary>
		/// キャラクター非表示
		/// </summary>
		public void Hide()
		{
			character.SetActive(false);
		}
		
		/// <summary>
		/// キャラクターモーション再生
		/// </summary>
		public void PlayMotion(CharacterMotion motion)
		{
			character.PlayMotion(motion);
		}
		
		/// <summary>
		/// キャラクターダメージ
		/// </summary>
		public void EnableDanger(bool flag)
		{
			character.EnableDanger(flag);
		}
		
		/// <summary>
		/// キャラクターコンティニューモーション再生
		/// </summary>
		public void PlayContinue()
		{
			// カンティニューボタンの所まで移動する
			Vector3 basePos = DefineMinigame.instance.ScreenToWorldPoint(continueTransform.position);
			// Moves the character onto the continue button's converted world position first, and
			// then resets the local z to 0 so it stays on the parent's plane.
			character.transform.position = basePos;
			// Zの値を固定する
			character.transform.localPosition = new Vector3(character.transform.localPosition.x,character.transform.localPosition.y,0);
			character.PlayContinue();
		}

		/// <summary>
		/// おねだりキャラクターモーション、演出アイテム追加再生
		/// </summary>
		public void GetLotteryItem()
		{
			character.PlayGetLottertItem();
		}
	}
}
