/*
 * Forwards a touch action string to the touch scene script registered with SetUseObject, and mode
 * selects which component receives it: Scene_TouchMode, Event_TouchMode or
 * Scene_MemoryTouchModeScript.
 */
using UnityEngine;
using GameManager;

public class TouchAction : MonoBehaviour {

	//-----------------
	public enum MODE{
		TOUCH = 0,
		MEMORY,
        TOUCH_CP,
	};

	//--------------
	MODE			eMode;
	GameObject		oWork;

	// ------------
	void Start () {
	
	}
	
	// -----------
	void Update () {
	
	}

	/*
	 * SCRIPT
	 * */
	//-------------------
	public void SetTouchAction( string str)
	{
		// Does nothing until SetUseObject has stored an object; until then eMode holds its
		// default, TOUCH.
		if( oWork ) {
			switch(eMode) {
				case MODE.TOUCH:
				{
					Scene_TouchMode tm = oWork.GetComponent<Scene_TouchMode>();								// スクリプト用取得
					tm.TouchAction( str );

                    break;
				}

                case MODE.TOUCH_CP:
                {
                    Event_TouchMode scriptMain = oWork.GetComponent<Event_TouchMode>();
					scriptMain.TouchAction( str );

                    break;

                }

				case MODE.MEMORY:
				{
					Scene_MemoryTouchModeScript scriptMain = oWork.GetComponent<Scene_MemoryTouchModeScript>();
					scriptMain.TouchAction( str );
					break;
				}
			}
		}
	}

	//-------------------
	public void SetUseObject( MODE mode, GameObject obj)
	{
		eMode	= mode;
		oWork	= obj;
	}
}
