/*
 * Holds five effect instances and initialises each one in turn. Init only calls OnInitialize, so
 * outside callers can re-run the same setup the override performs.
 */
using UnityEngine;
using GameManager;
using GameManager.definemanma;
using MinigameManager;

namespace MinigameManager
{
	/// <summary>
	/// ミニゲームエフェクト全般を操作するクラス
	/// </summary>
public class MinigameEffectManager : SingletonMonoBehaviourScript<MinigameEffectManager>
{
	/// <summary>ジャンプエフェクト</summary>
	public InstanceEffect jumpEffect;
	/// <summary>スピードアップ取得時のエフェクト</summary>
	public InstanceEffect speedUpGetEffect;
	/// <summary>キャラクター障害物衝突時エフェクト</summary>
	public InstanceEffect crashCharacterEffect;
	/// <summary>障害物衝突時エフェクト</summary>
	public InstanceEffect crashEffect;
	/// <summary>ブロック撃破</summary>
	public InstanceEffect breakEffect;
	
	/// <summary>
	/// The order matters only if the effects depend on each other. All five fields must be
	/// assigned, or the first null one throws before the rest are initialised.
	/// </summary>
	public override void OnInitialize()
	{
		// 各エフェクトの初期化を呼び出す
		jumpEffect.Init();
		speedUpGetEffect.Init();
		crashCharacterEffect.Init();
		crashEffect.Init();
		breakEffect.Init();
	}

	/// <summary>
	/// 初期化処理
	/// </summary>
	public void Init()
	{
		OnInitialize();
	}
	
}
}
