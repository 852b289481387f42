using UnityEngine;
using Utage;

/// <summary>
/// スキップボタンスクリプト.
/// </summary>
public class SkipButtonScript : MonoBehaviour {

	[SerializeField()]
	AdvEngine engine;

    /// <summary>
    /// Mirrors Engine.Config.IsSkip. LateUpdate resets it every frame, so the box never keeps a
    /// state the engine does not have.
    /// </summary>
    public CheckBox checkSkip;

	/// <summary>
	/// Uses the assigned engine. Otherwise it finds the first AdvEngine in the scene once and
	/// caches it.
	/// </summary>
	public AdvEngine Engine { get { return engine ?? (engine = FindObjectOfType(typeof(AdvEngine)) as AdvEngine); } }
	/// <summary>
	/// Raises the start event.
	/// 最初の処理.
	/// </summary>
	void Start ()
	{		
	}
	
	void Update () 
	{		
	}
	
	/// <summary>
	/// Raises the late update event.
	/// 最後の処理.
	/// </summary>
	void LateUpdate()
	{
		//チェックの状態とスキップフラグが違う時
		if ( checkSkip.IsChecked != Engine.Config.IsSkip )
		{
			//チェックをスキップフラグに合わせる
			checkSkip.IsChecked = Engine.Config.IsSkip ;
		}
	}
	
	/// <summary>
	/// スキップボタンを押した時の処理
	/// </summary>
	void OnTapSkip()
	{
		//もしオートモードだったら
		if( Engine.Config.IsAutoBrPage )
			{
			//オートモードを切る
			Engine.Config.ToggleAuto( );
		}
		//スキップする
        Engine.Config.ToggleSkip() ;
	}
}
