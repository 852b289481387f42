/*
 * Hides its own object when an End message reaches it.
 */
using UnityEngine;

public class Scene_TouchPointEnd : MonoBehaviour {

    //--------------
    private void End()
    {
        gameObject.SetActive( false );
    }

    
}
