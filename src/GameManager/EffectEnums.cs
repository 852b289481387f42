/// <summary>
/// EffectEnums.cs
/// パーティクルエフェクトの種類 (ParticleEffectManager)
/// </summary>
namespace GameManager
{
	//エフェクトのリスト
	public enum EffectListID {
		OneShotEffectList,
		LoopEffectList,
	}

	//一度だけ再生するエフェクト (OneShotEffectPrefabs の並び。名前で呼ぶ所はまだ無い)
	public enum OneShotEffectID {
	}

	//ループするエフェクト (LoopEffectPrefabs の並び。名前で呼ぶ所はまだ無い)
	public enum LoopEffectID {
	}

	//画面の上下左右・中央
	public enum WindowPositionID {
		Top,
		TopLeft,
		TopRight,
		Center,
		CenterLeft,
		CenterRight,
		Bottom,
		BottomLeft,
		BottomRight,
	}
}
