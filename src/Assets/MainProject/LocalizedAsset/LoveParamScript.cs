/*
 * Drives one heroine's love gauge: a UI slider whose 0..1 value maps to a love level 0..20 (level
 * = floor(value × 20)), plus the speech bubble that shows the level, its relationship tier and the
 * impression points. The scene script first fills it through Copy. It then calls InitLoveParams,
 * which records the current level as the default, converts the level to a slider position and
 * redraws the bubble. On each slider move, ConvertLovePointSliderToLovePoint snaps the slider to a
 * tier border when the clear flag is set and recomputes the level, and CheckChangeStateLoveLevel
 * compares that level with the recorded default. The clear flag also decides whether the complete
 * icon shows and whether a touch block covers the slider.
 */
using UnityEngine;
using System.Collections.Generic;

public class LoveParamScript : MonoBehaviour {

//--------------------
// コンスタント
//--------------------

// スライダーの値の初期値
private const float DEFAULT_SLIDER_VALUE_LOVE_GAUGE  = 0.0f;
// 恋人レベルの範囲
// 顔見
private const int MIN_LOVE_LEVEL_RANGE_KAOMISHIRI = 0;
/// <summary>
/// Tier ranges are inclusive and contiguous from 0 to 20, and ChangeFukidashiDirection tests them
/// in this order; a level outside 0..20 matches none of them.
/// </summary>
private const int MAX_LOVE_LEVEL_RANGE_KAOMISHIRI = 3;
// 友達
private const int MIN_LOVE_LEVEL_RANGE_TOMODACHI = 4;
private const int MAX_LOVE_LEVEL_RANGE_TOMODACHI = 9;
// 親友
private const int MIN_LOVE_LEVEL_RANGE_SHINYU = 10;
private const int MAX_LOVE_LEVEL_RANGE_SHINYU = 14;
// 恋人
private const int MIN_LOVE_LEVEL_RANGE_KOIBITO = 15;
private const int MAX_LOVE_LEVEL_RANGE_KOIBITO = 19;
// 嫁
private const int MIN_LOVE_LEVEL_RANGE_YOME = 20;
private const int MAX_LOVE_LEVEL_RANGE_YOME = 20;

// 恋人関係の境界線
// 顔見
private const float LOVER_RELATIONSHIP_BORDER_KAOMISHIRI = 0.0f;
// 友達
private const float LOVER_RELATIONSHIP_BORDER_TOMODACHI = 0.2f;
// 親友
private const float LOVER_RELATIONSHIP_BORDER_SHINYU = 0.5f;
// 恋人
private const float LOVER_RELATIONSHIP_BORDER_KOIBITO = 0.75f;
// 嫁
private const float LOVER_RELATIONSHIP_BORDER_YOME = 0.95f;

// フォーマット
private const string FORMAT_LOVE_LEVEL        = "Lv.{0} {1}";
private const string FORMAT_LOVE_IMPRESSION_LATE = "{0}/100";

// クリアフラグ
private const int CLEAR_FLAG     = 1;
/// <summary>
/// These are the clear flag values as received from the API; any other value leaves the complete
/// icon and the touch block in their current state.
/// </summary>
private const int NOT_CLEAR_FLAG = 0;

// 愛情スライダーの上限
private const float LOVE_SLIDER_LATE_MAX = 1.0f;

// 吹き出しの向きを変える境界値
private const int FUKIDASHI_DIRECTION_CHANGE_BORDER_VALUE = 15;

// 愛情値の上限
private const float LOVE_POINT_MAX = 20.0f;
// 愛情値の下限
private const float LOVE_POINT_MIN = 0.0f;

// 愛情値の変動範囲
private const float LOVE_POINT_CHANGE_RANGE = LOVE_POINT_MAX - LOVE_POINT_MIN;

// 吹き出しの向きを変える境界値のスライダー値
// ※　吹き出し表示がマックスの境界値:　ずんだ餅がウサギになるときの境界値:　吹き出しの向きが変わる境界値　と被せる
private const float FUKIDASHI_DIRECTION_CHANGE_BORDER_LATE = FUKIDASHI_DIRECTION_CHANGE_BORDER_VALUE / LOVE_POINT_CHANGE_RANGE;		// z(=0.75)

// フォーマット
private const string FORMAT_COLOR_KAOMISHIRI = "[0000FF]";
/// <summary>
/// Colour tags use the NGUI bracket syntax, where a hex colour opens a coloured run and [-] closes
/// it; the bride tier (level 20) has no tag of its own, so its text is not coloured.
/// </summary>
private const string FORMAT_COLOR_TOMODACHI = "[FF4500]";
private const string FORMAT_COLOR_SHINYU = "[2E8B57]";
private const string FORMAT_COLOR_KOIBITO = "[FF1493]";
private const string FORMAT_COLOR_SUFFIX = "[-]";

//--------------------
// インスペクタエディタ
//--------------------

	// 恋愛度コントロールスライダー
	[ SerializeField ] private UISlider uiSliderLovePoint;

	// 吹き出し（右）
	[ SerializeField ] private GameObject fukidashiRight;
	// 吹き出し（左）
	[ SerializeField ] private GameObject fukidashiLeft;

	// 吹き出し（右）最大愛情度
	[ SerializeField ] private GameObject fukidashiMaxRight;
	// 吹き出し（左）最大愛情度
	[ SerializeField ] private GameObject fukidashiMaxLeft;

	// 吹き出し（右）最大愛情度以外
	[ SerializeField ] private GameObject fukidashiRightNormal;
	// 吹き出し（左）最大愛情度以外
	[ SerializeField ] private GameObject fukidashiLeftNormal;

	// 愛情レベル（右）
	[ SerializeField ] private UILabel loveLevelNumberRight;
	// 愛情レベル（左）
	[ SerializeField ] private UILabel loveLevelNumberLeft;

	// 感情値（右）
	[ SerializeField ] private UILabel uiLabelLoveImpressionRight;
	// 感情値（左）
	[ SerializeField ] private UILabel uiLabelLoveImpressionLeft;

	// クリアアイコン
	[ SerializeField ] private GameObject clearIcon;

	// タッチブロック
	[ SerializeField ] private GameObject touchBlock;

	// 吹き出し（右）リスト
	[ SerializeField ] private List<GameObject> listFukidashiRight;
	// 吹き出し（左）リスト
	[ SerializeField ] private List<GameObject> listFukidashiLeft;

//--------------------
// privateメンバ変数
//--------------------

int curSliderLoveLevel = 0;
/// <summary>
/// Holds the level seen by the previous CheckChangeLoveLevel call, which overwrites it on every
/// call.
/// </summary>
int prevSilderLoveLevel = 0;
/// <summary>
/// Starts as not cleared, so the slider moves freely with no snapping until Copy brings in the API
/// value.
/// </summary>
int clearFlag = NOT_CLEAR_FLAG;
/// <summary>
/// Matched against GameManager.defineManagerScript.CharacterKey to find which character this gauge
/// belongs to.
/// </summary>
string characterKey;
// 愛情値
int impressionPoint = 0;

	// 愛情レベル
	[ SerializeField ] private int iloveLevel;
	// 愛情レベルデフォルト値
	[ SerializeField ] private int iloveLevelDefault;

//--------------------
// publicメンバ変数
//--------------------

	public int prevTouchLoveLevel;

// ========================================
// ライフサイクル
// ========================================

	// Use this for initialization
	void Start () {

	}

// ========================================
// プロパティ
// ========================================

	// 愛情値
	public int ImpressionPoint{
		get { return this.impressionPoint; }
		set { this.impressionPoint = value; }
	}
	
	// 現在の愛情レベル
	public int loveLevel {
		// Written by ConvertLovePointSliderToLovePoint and Copy; read to choose the tier, the
		// label text and the slider position.
		get { return this.iloveLevel; }
		set { this.iloveLevel = value; }
	}
	
	// 愛情レベルデフォルト値
	public int loveLevelDefault {
		get { return this.iloveLevelDefault; }
		set { this.iloveLevelDefault = value; }
	}

	// 恋愛度コントロールスライダー
	public UISlider UiSliderLovePoint {
		get { return this.uiSliderLovePoint; }
		set { this.uiSliderLovePoint = value; }
	}

	// キャラクター名キー
	public string CharacterKey {
		get { return this.characterKey; }
		set { this.characterKey = value; }
	}

	// イベント全クリアフラグ
	public int ClearFlag {
		get { return this.clearFlag; }
		set { this.clearFlag = value; }
	}

	// キャラパラメータ取得
	private GameManager.stCharacterParameters GetCharacterParameter {
		get {
			GameManager.CharacterType charType = GameManager.CharacterType.Haruka;
			// Scans the first five character keys for this gauge's key; if none match, charType
			// stays Haruka, so an unknown key still returns Haruka's parameters.
			for( int i = 0 ; i < 5 ; i += 1 )
			{
				if( GameManager.defineManagerScript.CharacterKey[i].Equals( this.CharacterKey ) )
				{
					charType = (GameManager.CharacterType)i;
					break;
				}
			}
			
			return SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.GetCharacterParameter( charType );
		}
	}

// ========================================
// メソッド
// ========================================

	// 愛情値を設定
	public void SetLoveImpressionPoint()	
	{
		// Writes only the right-hand label and adds no colour tags; when the bubble is on the
		// right, ChangeFukidashiDirection overwrites the same label with the coloured form.
		uiLabelLoveImpressionRight.text = string.Format( FORMAT_LOVE_IMPRESSION_LATE, impressionPoint );
	}

	// 指定した愛情レベルに変更が有るかチェック（デフォルトのデータとの差分をチェック）
	public bool CheckChangeStateLoveLevel()
	{
	 	// The converter runs first, so the slider is snapped and loveLevel is refreshed before the
	 	// compare against the default that InitLoveParams recorded. Example: default 10, and a
	 	// cleared gauge dragged to 0.8 snaps to 0.75, giving level 15, so this returns true.
	 	if( ConvertLovePointSliderToLovePoint() != loveLevelDefault )
		{
	 		return true;
	 	} else {
	 		return false;
	 	}
	}
	
	// 吹き出しの向き を変更
	public void ChangeFukidashiDirection()
	{
		if( uiSliderLovePoint != null )
		{
			// Starts at the first tier with no colour, and keeps that when loveLevel falls outside
			// every range.
			LoverRelationship loverRelationship = LoverRelationship.顔見;
			string formatLoveParam = string.Empty;
			if( loveLevel >= MIN_LOVE_LEVEL_RANGE_KAOMISHIRI && 
				loveLevel <= MAX_LOVE_LEVEL_RANGE_KAOMISHIRI )
			{
				loverRelationship = LoverRelationship.顔見;
				formatLoveParam = FORMAT_COLOR_KAOMISHIRI;
			} else if (loveLevel >= MIN_LOVE_LEVEL_RANGE_TOMODACHI &&
						loveLevel <= MAX_LOVE_LEVEL_RANGE_TOMODACHI ) {
				loverRelationship = LoverRelationship.友達;
				formatLoveParam = FORMAT_COLOR_TOMODACHI;
			} else if (loveLevel >= MIN_LOVE_LEVEL_RANGE_SHINYU &&
						loveLevel <= MAX_LOVE_LEVEL_RANGE_SHINYU ) {
				loverRelationship = LoverRelationship.親友;
				formatLoveParam = FORMAT_COLOR_SHINYU;
			} else if (loveLevel >= MIN_LOVE_LEVEL_RANGE_KOIBITO &&
						loveLevel <= MAX_LOVE_LEVEL_RANGE_KOIBITO ) {
				loverRelationship = LoverRelationship.恋人;
				formatLoveParam = FORMAT_COLOR_KOIBITO;
			} else if (loveLevel >= MIN_LOVE_LEVEL_RANGE_YOME &&
						loveLevel <= MAX_LOVE_LEVEL_RANGE_YOME ) {
				// Level 20 leaves formatLoveParam empty, so the level and impression text carry no
				// colour tag.
				loverRelationship = LoverRelationship.嫁; 
			}

			// 	吹き出しの向きを決める
			if( uiSliderLovePoint.value > FUKIDASHI_DIRECTION_CHANGE_BORDER_LATE )
			{

				// The border is 15 / 20 = 0.75 and the test is strict, so a slider snapped to
				// exactly 0.75 (level 15) still shows the right bubble; on a cleared gauge only a
				// value snapped to 1.0 reaches the left side.
				fukidashiRight.SetActive( false );
				fukidashiLeft.SetActive( true );

				// At the slider's top only the max bubble is shown, and the level and impression
				// labels keep their previous text.
				if( uiSliderLovePoint.value >= LOVE_SLIDER_LATE_MAX ) {
					fukidashiMaxLeft.SetActive( true );
					fukidashiLeftNormal.SetActive( false );
				} else {
					fukidashiMaxLeft.SetActive( false );
					// The level label comes out as e.g. "[FF1493]Lv.16 恋人[-]" for level 16, and
					// the impression label as "[FF1493]52/100[-]".
					fukidashiLeftNormal.SetActive( true );

					// 愛情レベル表示
					loveLevelNumberLeft.text = string.Format( "{2}Lv.{0} {1}{3}", 
					                                           loveLevel,
					                                           loverRelationship.ToString(), 
					                                           formatLoveParam,
					                                           FORMAT_COLOR_SUFFIX );
					// 愛情状態
					for( int i = 0; i < listFukidashiLeft.Count; i++ )
					{
						// Child bubbles are indexed by the LoverRelationship ordinal, so the list
						// order must follow the enum; exactly the one entry at that index is
						// active, and a list shorter than the ordinal shows none.
						if( i == (int)loverRelationship )
						{
							listFukidashiLeft[i].SetActive( true );
						} else {
							listFukidashiLeft[i].SetActive( false );
						}
					}
					
					// 感情値
					uiLabelLoveImpressionLeft.text = string.Format( "{0}{1}/100{2}", formatLoveParam, impressionPoint, FORMAT_COLOR_SUFFIX );
				}

			} else {
				// The right bubble has no max variant and covers every slider value up to and
				// including 0.75.
				fukidashiRight.SetActive( true );
				fukidashiLeft.SetActive( false );

					// 愛情レベル表示
					loveLevelNumberRight.text = string.Format( "{2}Lv.{0} {1}{3}", 
					                                           loveLevel,
					                                           loverRelationship.ToString(), 
					                                           formatLoveParam,
					                                           FORMAT_COLOR_SUFFIX );
					// 愛情状態
					for( int i = 0; i < listFukidashiRight.Count; i++ )
					{
						if( i == (int)loverRelationship )
						{
							listFukidashiRight[i].SetActive( true );
						} else {
							listFukidashiRight[i].SetActive( false );
						}
					}
					
					// 感情値
					uiLabelLoveImpressionRight.text = string.Format( "{0}{1}/100{2}", formatLoveParam, impressionPoint, FORMAT_COLOR_SUFFIX );
			}

		}
	}

	// パラメータ初期化
	public void InitLoveParams()
	{
		// スライダーを自身のオブジェクトに持たせる
		uiSliderLovePoint = gameObject.GetComponent<UISlider>();

		// デフォルト愛情レベルをセット
		loveLevelDefault = loveLevel;
	}
	
	// 愛情表示を更新
	public int ConvertLovePointSliderToLovePoint()
	{
		// クリアフラグ判定
		// クリアしていない場合はロックがかかる
		if( clearFlag == CLEAR_FLAG )
		{
			// On a cleared gauge the slider snaps down to the nearest tier border (0, 0.2, 0.5 or
			// 0.75), or up to 1.0 from 0.95, so the level lands on 0, 4, 10, 15 or 20, the first
			// level of each tier. Example: 0.6 snaps to 0.5 and gives level 10; 0.97 snaps to 1.0
			// and gives level 20.
			if( uiSliderLovePoint.value >= LOVER_RELATIONSHIP_BORDER_YOME )
			{
				uiSliderLovePoint.value = LOVE_SLIDER_LATE_MAX;
			} else if ( uiSliderLovePoint.value >= LOVER_RELATIONSHIP_BORDER_KOIBITO )
			{
				uiSliderLovePoint.value = LOVER_RELATIONSHIP_BORDER_KOIBITO;
			} else if ( uiSliderLovePoint.value >= LOVER_RELATIONSHIP_BORDER_SHINYU )
			{
				uiSliderLovePoint.value = LOVER_RELATIONSHIP_BORDER_SHINYU;
			} else if ( uiSliderLovePoint.value >= LOVER_RELATIONSHIP_BORDER_TOMODACHI )
			{
				uiSliderLovePoint.value = LOVER_RELATIONSHIP_BORDER_TOMODACHI;
			} else if ( uiSliderLovePoint.value >= LOVER_RELATIONSHIP_BORDER_KAOMISHIRI )
			{
				uiSliderLovePoint.value = LOVER_RELATIONSHIP_BORDER_KAOMISHIRI;
			} else {
				// Values below 0 are also pulled to 0.
				uiSliderLovePoint.value = LOVER_RELATIONSHIP_BORDER_KAOMISHIRI;
			}
		}

		// Uncleared gauges skip the snapping and map directly, e.g. 0.37 × 20 = 7.4, which floors
		// to level 7. With no slider, loveLevel keeps its previous value and is returned as it is.
		if( uiSliderLovePoint != null )
		{
			// 愛情度のコンバート
			loveLevel = UnityEngine.Mathf.FloorToInt( uiSliderLovePoint.value * LOVE_POINT_CHANGE_RANGE );
		}
		
		return loveLevel;
	}

	// 愛情レベル表示の変更をチェック
	public bool CheckChangeLoveLevel()
	{
		// 変更あり判定
		bool hitBorderFlag = false;

		// クリアフラグ判定
		if( clearFlag == CLEAR_FLAG )
		{
			// 境界値を超えた場合
			if( loveLevel != prevSilderLoveLevel )
			{
				// Only a cleared gauge can report a change; an uncleared gauge always returns
				// false.
				hitBorderFlag = true;
			}
		} else {
			// 境界値を超えていない場合
			hitBorderFlag = false;
		}
		
		// 現在の愛情度を保存
		prevSilderLoveLevel = loveLevel;
		
		// prevSilderLoveLevel was updated whatever the clear flag, so the next call compares
		// against this call's level.
		return hitBorderFlag;
	}

	// 愛情度から愛情度スライダーへコンバート
	public float ConvertLovePointTopLovePointSlider()
	{
		// 愛情度のコンバート
		int tmpLovePoint = loveLevel;
		// 愛情度スライダーにコンバートした値をセット
		uiSliderLovePoint.value = tmpLovePoint / LOVE_POINT_CHANGE_RANGE;
		
		// This is the inverse of the slider-to-level conversion: level 15 gives 15 / 20 = 0.75, a
		// float division because the range is a float. The value is read back from the slider
		// after the assignment.
		return uiSliderLovePoint.value;
	}

	// API結果からコピー
	public void Copy( LoveParamApiScript loveParam )
	{
		// Copies five fields: level, default, touch level, clear flag and key; impressionPoint is
		// not copied and is set separately.
		this.loveLevel 				= loveParam.loveLevel;
		this.loveLevelDefault		= loveParam.loveLevelDefault;
		this.prevTouchLoveLevel		= loveParam.prevTouchLoveLevel;
		this.clearFlag				= loveParam.ClearFlag;
		this.characterKey			= loveParam.CharacterKey;
	}

	// 完了アイコン表示切り替え
	public void ShowToggleCompleteIcon()
	{
		// イベント全クリアフラグ判定
		if( clearFlag == CLEAR_FLAG )
		{
			clearIcon.SetActive( true );
		} else if ( clearFlag == NOT_CLEAR_FLAG ) {
			clearIcon.SetActive( false );
		}
	}

	// 愛情度スライダーのタッチブロックの表示切り替え
	public void ToggleTouchBlockLoveSlider()
	{
		// イベント全クリアフラグ判定
		if( clearFlag == CLEAR_FLAG )
		{
			// A cleared gauge hides the touch block so the slider can be dragged; an uncleared
			// gauge keeps the slider covered.
			touchBlock.SetActive( false );
		} else if ( clearFlag == NOT_CLEAR_FLAG ) {
			touchBlock.SetActive( true );
		}
	}
	
	// 愛情度スライダー値を初期化
	public void ResetSliderLoveGauge()
	{
		// Sets the slider to 0 without recomputing loveLevel or redrawing the bubble.
		uiSliderLovePoint.value = DEFAULT_SLIDER_VALUE_LOVE_GAUGE;
	}
	
	//--------------------
	// 列挙型
	//--------------------
	
	// 恋人関係
	private enum LoverRelationship
	{
		/// <summary>
		/// Ordinals 0..4 are indices into listFukidashiRight and listFukidashiLeft, and ToString of
		/// a member is the tier name shown in the level label.
		/// </summary>
		顔見 = 0,
		友達,
		親友,
		恋人,
		嫁
	}
}
