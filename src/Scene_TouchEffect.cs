using UnityEngine;

public class Scene_TouchEffect : MonoBehaviour
{
	#region SerializeField
	/// <summary>
	/// エフェクト
	/// </summary>
	[SerializeField] private GameObject[] Effects;
	#endregion

	#region PUBLIC_STRUCT
	/// <summary>
	/// エフェクト種類
	/// </summary>
	public enum TOUCH_EFFECT
	{
		/// <summary>
		/// Values index Effects, so the array must follow this order and hold at least five
		/// entries.
		/// </summary>
		LIFEDOWN	= 0,
		POINTUP		= 1,
		POINTMAX	= 2,
		LEVELUP		= 3,
		VOICE_DROP	= 4,
	}
	#endregion

	#region MONOVEHAVIOUR_METHOD
	// Use this for initialization
	void Start ()
	{
		// Enlarges the LEVELUP and VOICE_DROP effects, whose indices follow TOUCH_EFFECT.
		Effects[3].transform.localScale	= new Vector3(2.0f,2.0f,2.0f);
		Effects[4].transform.localScale	= new Vector3(4.0f,4.0f,4.0f);
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	#endregion

	#region PUBLIC_METHOD
	/// <summary>
	/// テスト用
	/// </summary>
	public void EffectTest()
	{
		// 全てのエフェクトを再生する
		TOUCH_EFFECT[] eSets = TOUCH_EFFECT.GetValues (typeof(TOUCH_EFFECT)) as TOUCH_EFFECT[];
		// Every effect starts in the same frame.
		foreach (TOUCH_EFFECT e in eSets) {
			this.Play(e);
		}
	}

	/// <summary>
	/// エフェクト再生
	/// </summary>
	/// <param name="no"></param>
	public void Play(TOUCH_EFFECT no)
	{
		Effects[(int)no].SetActive(true);
		// Restarting lets a replay begin from the first frame even if the effect was already
		// active.
		Effects[(int)no].GetComponent<UISpriteAnimation>().ResetToBeginning();
	}

	/// <summary>
	/// エフェクト終了
	/// </summary>
	/// <param name="no"></param>
	public void Stop(TOUCH_EFFECT no)
	{
		Effects[(int)no].SetActive(false);
	}
	public bool IsPlaying(TOUCH_EFFECT no)
	{
		return Effects [(int)no].GetComponent<UISpriteAnimation>().isPlaying;
	}
	#endregion
}
