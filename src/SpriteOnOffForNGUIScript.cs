using UnityEngine;

/// <summary>
/// スプライトのオンオフのスクリプト.
/// </summary>
public class SpriteOnOffForNGUIScript : MonoBehaviour
{
	//オンにするスプライト
	public GameObject OnSprite ;
	//オフにするスプライト
	public GameObject OffSprite ;
	
	/// <summary>
	/// スプライトのオンオフを切り替える
	/// </summary>
	/// <value><c>true</c> if sprite on; otherwise, <c>false</c>.</value>
	public bool SpriteOn
	{
		// Set-only. After any assignment exactly one of the two objects is active, and both must
		// be assigned.
		set
		{
			//値がオンなら
			if( value )
			{
				//オンのスプライトを表示
				OnSprite.SetActive( true ) ;
				//オフのスプライトを隠す
				OffSprite.SetActive( false ) ;
			}//オフなら
			else
			{
				//オンのスプライトを隠す
				OnSprite.SetActive( false ) ;
				//オフのスプライトを表示
				OffSprite.SetActive( true ) ;
			}
		}
	}
}
