/*
 * Holds one heroine's love-gauge data as a plain object rather than a component, with public
 * references to the slider, bubbles and number renderers and private level, flag, key and
 * impression values. The only logic is in the LoveLevel setter, which clamps to the scenario level
 * range.
 */
using UnityEngine;

/// <summary>
/// Because it derives from object, it cannot be added as a component; instances are made with new.
/// </summary>
public class LoveParamCampaginApiScript : object {
//--------------------
// コンスタント
//--------------------

// 恋愛レベルの範囲
private const int MAX_INTERNAL_SCENARIO_LEVEL = 99;	// 100番目のシナリオを終えている状態
/// <summary>
/// Levels 0..99 bound LoveLevel, while the slider constants below use a separate 1..99 point range
/// with a span of 98, and their bubble border works out to 15 / 99 ≈ 0.152.
/// </summary>
private const int MIN_INTERNAL_SCENARIO_LEVEL = 0;	// 0番目のシナリオを終えている状態

// 愛情スライダーの上限
private const float LOVE_SLIDER_LATE_MAX = 1.0f;

// 吹き出しの向きを変える境界値
private const int FUKIDASHI_DIRECTION_CHANGE_BORDER_VALUE = 15;

// 愛情値の上限
private const float LOVE_POINT_MAX = 99.0f;
// 愛情値の下限
private const float LOVE_POINT_MIN = 1.0f;

// 愛情値の変動範囲
private const float LOVE_POINT_CHANGE_RANGE = LOVE_POINT_MAX - LOVE_POINT_MIN;

// 吹き出しの向きを変える境界値のスライダー値
// ※　吹き出し表示がマックスの境界値:　ずんだ餅がウサギになるときの境界値:　吹き出しの向きが変わる境界値　と被せる
private const float FUKIDASHI_DIRECTION_CHANGE_BORDER_LATE = FUKIDASHI_DIRECTION_CHANGE_BORDER_VALUE / LOVE_POINT_MAX;

//--------------------
// privateメンバ変数
//--------------------

	// 恋愛レベル
	private int loveLevel;
	
//--------------------
// publicメンバ変数
//--------------------

	// 恋愛レベルデフォルト値
	public int loveLevelDefault;
	// 恋愛度コントロールスライダー
	public UISlider uiSliderLovePoint;
	
	// 吹き出し（右）、（左）
	public GameObject objRootTarget;
	public GameObject fukidashiRight;
	public GameObject fukidashiLeft;
	// ログ用
	public int prevTouchLoveLevel;
	
	// 愛情レベル（右）、（左）
	public CreateGraphicFontNumberObjectForNGUIScript loveLevelNumberRight;
	public CreateGraphicFontNumberObjectForNGUIScript loveLevelNumberLeft;
	
//--------------------
// privateメンバ変数
//--------------------
	
	// クリアフラグ
	// クリア：1
	// クリアしていない：0
	private int clearFlag;
	// キャラクター名キー
	private string characterKey;
	// キャラアイコン親オブジェクト名
	private GameObject name;
	// クリアアイコン
	public GameObject clearIcon;
	// タッチブロック
	private GameObject touchBlock;
	
	// 愛情値
	private int impressionPoint = 0;
	
	// --------------------
	// プロパティ
	// --------------------
	
	// キャラクター名キー
	public string CharacterKey { 
		get { return characterKey; }
		set { characterKey = value; }
	}
	
	// 愛情値
	public int ImpressionPoint{
		get { return impressionPoint; }
		set { impressionPoint = value; }
	}
	
	public int LoveLevel {
		get { return this.loveLevel; }
		
		// Out-of-range input is clamped, not rejected: 150 becomes 99 and -3 becomes 0.
		set { loveLevel = Mathf.Clamp(value, MIN_INTERNAL_SCENARIO_LEVEL, MAX_INTERNAL_SCENARIO_LEVEL); }
	}
}
