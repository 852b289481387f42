/*
 * A plain class, not a MonoBehaviour, holding one character's affection display state: level,
 * slider, left and right speech bubbles with their number renderers, clear flag, character key and
 * impression points. The constants set affection from 1 to 20, so the range constant is 20 - 1 =
 * 19. The bubble border of 15 equals 0.75 of the maximum 20. Only the character key, clear flag
 * and impression points are exposed as properties. The other fields are public or private fields
 * set directly.
 */
using UnityEngine;
using Utage;
using BaseClass;
using GameManager;

//Love好感度クラス
public class LoveParamApiScript {

	//好感度クリアフラグ：有り
	private const int	CLEAR_FLAG					= 1;							
	//好感度クリアフラグ：無し
	private const int	NOT_CLEAR_FLAG				= 0;							
	// 好感度スライダー最大値
	private const float LOVE_SLIDER_LATE_MAX		= 1f;
	//吹き出し方向を変える、好感度ポイントの境目
	private const int	FUKIDASHI_DIRECTION_CHANGE_BORDER_VALUE = 15;				
	//好感度上限値
	private const float LOVE_POINT_MAX		 	= 20F;							
	//好感度下限値
	private const float LOVE_POINT_MIN		 	=  1F;							
	//好感度上下限レンジ
	private const float LOVE_POINT_CHANGE_RANGE = 19F;							
	//吹き出し方向を変える、好感度ポイントの境目レート
	private const float FUKIDASHI_DIRECTION_CHANGE_BORDER_LATE = 0.75f;				

	//Level
	public int		loveLevel;
	public int		loveLevelDefault;
	//スライダー
	public UISlider					uiSliderLovePoint;				
	public GameObject				objRootTarget; 					//Targetのオブジェクトメニュー親
	//共通吹き出し
	public GameObject				fukidashiRight;					//右方向吹き出し
	public GameObject				fukidashiLeft;					//左方向吹き出し
	public int						prevTouchLoveLevel;				//前回タッチ時の好感度レベル
	public CreateGraphicFontNumberObjectForNGUIScript loveLevelNumberRight;
	public CreateGraphicFontNumberObjectForNGUIScript loveLevelNumberLeft;

	//キャラクタークリアフラグ
	private int		clearFlag;
	//キャラクターキー
	private string	characterKey;
	/// <summary>
	/// Since this class is not a Unity Object, this private field hides no inherited name member.
	/// </summary>
	private GameObject		name;							// 名前オブジェクト
	//クリアアイコンオブジェクト
	public GameObject		clearIcon;							// クリアアイコン
	//好意数値
	private int		impressionPoint;
	//タッチブロック
	private GameObject			touchBlock;						//タッチブロック
	
	
	/// <summary>
	/// キャラクターキーゲット.
	/// </summary>
	/// <value>キャラクターキー.</value>
    public string CharacterKey {
        get { return characterKey; }
		set { characterKey = value;}
    }
	/// <summary>
	/// クリアフラグゲット.
	/// </summary>
	/// <value>クリアフラグ値.</value>
	public int ClearFlag {
        // CLEAR_FLAG (1) and NOT_CLEAR_FLAG (0) name the expected values. The setter stores any
        // int without checking it.
        get { return clearFlag; }
		set { clearFlag = value;}
    }
	/// <summary>
	/// 好意ポイントゲット.
	/// </summary>
	/// <value>好意ポイント.</value>
	public int ImpressionPoint {
        get { return impressionPoint; }
		set { impressionPoint = value;}
    }   
}
