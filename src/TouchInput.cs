/*
 * Turns a two-finger pinch into movement of this object along its own forward axis. It reports the
 * pinch as a parameter from 0 to 1 and as a scale derived from that parameter. The parameter is
 * saved when a pinch ends, so the next pinch continues from it.
 */
using UnityEngine;

public class TouchInput : MonoBehaviour {


    const float ZOOM_SPEED = 200f;

    private bool isPinched;
    private float interval;
    private float intervalStart;
    private Vector3 original;
    private float fParam = 0.5f;

	void Start () {
        // Position expressed in the object's rotated frame, so changing z moves the object along
        // its forward axis.
        original = Quaternion.Inverse(transform.rotation) * transform.position;
	}
	
	void Update () {
        PinchedUpdate();
	}

    //---------------------------
    private void PinchedUpdate()
    {
        if (Input.touchCount == 2)
        {
            if (Input.touches[0].phase == TouchPhase.Began || Input.touches[1].phase == TouchPhase.Began)
            {
                // Resets the reference distance when either finger lands, so that first frame adds
                // no movement.
                interval = Vector2.Distance(Input.touches[0].position, Input.touches[1].position);
            }

            float tempInterval = Vector2.Distance(Input.touches[0].position, Input.touches[1].position);
            // Each frame adds the change in finger distance divided by 200, so spreading the
            // fingers 100 pixels moves z by 0.5; z is capped at 0.
            original.z += (tempInterval - interval) / ZOOM_SPEED;
            if (original.z > 0.0f ) original.z = 0.0f;

            interval = tempInterval;
            transform.position = transform.rotation * original;

            if( !isPinched ) {
                intervalStart = interval;
            }

            isPinched = true;
        }

        //ピンチ終わり
        else if (isPinched) {
            // GetParam is read while isPinched is still true, so the final pinch value becomes the
            // new base.
            fParam      = GetParam();
            isPinched   = false;
        }
    }

    //---------------------------
    public bool IsPinched()
    {
        return isPinched;
    }

    //-------------
    public float GetParam()
    {
        float val = fParam;

        if( isPinched ) {
            // Maps the distance change since the pinch began onto a window of 80 centred on the
            // saved value. With fParam at 0.5, spreading the fingers 20 gives length -20 and (-20
            // + 40) / 80 = 0.25, and closing them 20 gives 0.75. Changes beyond 40 either way
            // clamp to 0 or 1.
            float length    = intervalStart - interval;
            float rength    = 80.0f;
            float diff      = rength * (1.0f - fParam);
            float limits    = rength * (-fParam);

            if( length < limits ) {         //これ以上縮まない
                val = 0.0f;
            } else if( length > diff ) {    //これ以上離れない
                val = 1.0f;
            } else {
                val = (length - limits) / rength;
            }
        }

        return val;
    }

    //--------------------------
    public void SetParam( float val )
    {
        fParam = val;
    }

    //------------------
    public float GetScale()
    {
        float sca = 1.0f;
        float iniVal = 0.8f;                                                //縮小した時でのサイズ
        float terg   = 0.4f;                                                //縮小した時でのサイズ

        // Outside a pinch this returns 1. During a pinch it runs from 1.2 at parameter 0 down to
        // 0.8 at parameter 1, so 0.25 gives 1.1.
        if( isPinched ) {
            float length = 1.0f - GetParam();
            sca = iniVal + (terg * (length));
        }

        return sca;
    }
    public float GetScale2()
    {
        float sca = 1.0f;
        float iniVal = 0.8f;                                                //縮小した時でのサイズ
        float terg   = 0.4f;                                                //縮小した時でのサイズ

        // Unlike GetScale, this also applies the saved parameter outside a pinch, so a parameter
        // of 0.5 gives 1.0.
        float length = 1.0f - GetParam();
        sca = iniVal + (terg * (length));

        return sca;
    }

}
