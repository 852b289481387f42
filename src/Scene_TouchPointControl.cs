/*
 * Shows a floating "+points" label at a given local position and moves it upward with iTween. When
 * the tween completes, iTween sends End to the label's object, where Scene_TouchPointEnd hides it.
 */
using UnityEngine;
using System.Collections;

public class Scene_TouchPointControl : MonoBehaviour {

    //---------------------------------------
    private enum PROCESS_TYPE
    {
        NON         = 0,
        UPDATE      = 1,
        INDEX       = 2,
    }

    //----------------
    [SerializeField]
    private GameObject              objPointUI;
    [SerializeField]
    private PROCESS_TYPE            iProcess;
    [SerializeField]
    private Vector2                 vPostion;
    /// <summary>
    /// Tween duration in seconds; fMoveY below is the distance added to the label's y position.
    /// </summary>
    [SerializeField]
    private float                   fTime;
    [SerializeField]
    private float                   fMoveY;

    //----------------------------------------
	void Start () {
        Init();
	}

    //----------------------------------------
	void Update () {
        // Neither state does per-frame work, because iTween drives the movement entirely.
        switch( iProcess )
        {
        case PROCESS_TYPE.NON:
            break;

        case PROCESS_TYPE.UPDATE:
            break;
        }
	}

    //-----------------------------
    private void Init()
    {
        iProcess = PROCESS_TYPE.NON;
        vPostion.Set(0.0f,          0.0f);
    }

    //-------------------
    public void End()
    {
        objPointUI.SetActive(false);
        iProcess = PROCESS_TYPE.NON;

    }

    public void Set( int point, Vector2 postion )
    {
        // A label still in flight is hidden and restarted at the new position rather than stacked.
        if( iProcess != PROCESS_TYPE.NON )  End();

        iProcess = PROCESS_TYPE.UPDATE;
        vPostion = postion;

        Hashtable       ht = new Hashtable();

        objPointUI.SetActive(true);
        float px = postion.x;
        float py = postion.y;
        objPointUI.transform.localPosition = new Vector3(px, py, 0.0f);

        objPointUI.GetComponent<UILabel>().text = "+" + point.ToString();            // UI設定初期化

        // MoveAdd moves relative to where Set placed the label, so an fMoveY of 50 ends it 50
        // units higher; oncomplete names the End method that is called on the label's object.
        ht.Add( "y",            fMoveY );
        ht.Add( "easeType",     "easeInOutExpo" );
        ht.Add( "time",         fTime );
        ht.Add( "oncomplete",   "End" );
        iTween.MoveAdd( objPointUI, ht );
    }
    public void Set( int point, float posx, float posy )
    {
        Set( point, new Vector2( posx, posy ) );
    }
}
