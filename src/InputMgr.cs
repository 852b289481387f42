/*
 * Gives game code one input API for both touch and mouse. Init picks a touch backend on Android
 * and iPhone players and a mouse backend on every other platform, and Start calls Init. The public
 * methods forward to that backend and return false or Vector3.zero until Init has run. GetPos also
 * returns zero while the camera or panel lookup fails, and GetWorldPos while the camera lookup
 * fails. Screen positions become world positions through the camera found by name, and GetPos then
 * turns them into the panel's local space. Only the first touch or the left mouse button is read.
 */
using UnityEngine;

public class InputMgr : MonoBehaviour {
    /// <summary>
    /// Each method is polled per frame and reports on a single pointer.
    /// </summary>
    private interface InputInterface
    {
        Vector3 GetPos(Camera camera, GameObject panel);
        Vector3 GetWorldPos(Camera camera);
        bool CheckBegin();
        bool CheckMoved();
        bool CheckStationary();
        bool CheckEnded();
        bool CheckCanceled();
    }

    // タッチイベントの管理
    private class TouchInterface : InputInterface
    {
        /// <summary>
        /// These cached positions persist between calls, so with no finger down GetPos and
        /// GetWorldPos return the last computed position, not zero.
        /// </summary>
        private Vector3 inputPos = Vector3.zero;
        private Vector3 worldPos = Vector3.zero;
        private Vector3 targetPos = Vector3.zero;

        public Vector3 GetPos(Camera camera, GameObject panel) 
        {
			if (Input.touchCount > 0) {
            	Touch touch = Input.GetTouch(0);
            
            	// Only touch index 0 is used; other fingers are ignored.
            	inputPos.Set(touch.position.x,touch.position.y,0);
            	worldPos = camera.ScreenToWorldPoint(inputPos); 
            	targetPos = panel.transform.InverseTransformPoint(worldPos);
			}
			return targetPos;
        }

        public Vector3 GetWorldPos(Camera camera) 
        {
			if (Input.touchCount > 0) {
	            Touch touch = Input.GetTouch(0);
	            
	            inputPos.Set(touch.position.x,touch.position.y,0);
	            worldPos = camera.ScreenToWorldPoint(inputPos); 
			}
			return worldPos;
        }

        public bool CheckBegin()
        {
			if (Input.touchCount > 0) {
				return (Input.GetTouch(0).phase == TouchPhase.Began);
			}
			return false;
        }
        public bool CheckMoved()
        {
			if (Input.touchCount > 0) {
            		return (Input.GetTouch(0).phase == TouchPhase.Moved);
			}
			return false;
        }
        public bool CheckStationary()
        {
			if (Input.touchCount > 0) {
	            return (Input.GetTouch(0).phase == TouchPhase.Stationary);
			}
			return false;
        }
        public bool CheckEnded()
        {
			if (Input.touchCount > 0) {
	            return (Input.GetTouch(0).phase == TouchPhase.Ended);
			}
			return false;
        }
        public bool CheckCanceled()
        {
			if (Input.touchCount > 0) {
	            return (Input.GetTouch(0).phase == TouchPhase.Canceled);
			}
			return false;
        }
    }

    // マウスイベントの管理
    private class MouseInterface : InputInterface
    {
        /// <summary>
        /// A mouse position always exists, so unlike the touch backend these values are recomputed
        /// on every call.
        /// </summary>
        private Vector3 worldPos = Vector3.zero;
        private Vector3 targetPos = Vector3.zero;

        public Vector3 GetPos(Camera camera, GameObject panel) 
        {

            worldPos = camera.ScreenToWorldPoint(Input.mousePosition);
            targetPos = panel.transform.InverseTransformPoint(worldPos);
            
            return targetPos;
        }

        public Vector3 GetWorldPos(Camera camera) 
        {

            worldPos = camera.ScreenToWorldPoint(Input.mousePosition);
            
            return worldPos;
        }

        public bool CheckBegin()
        {
            return Input.GetMouseButtonDown(0);
        }
        public bool CheckMoved()
        {
            // GetMouseButton is true on every frame the button is held, including the press frame,
            // so CheckBegin and CheckMoved can both be true at once, and the pointer does not have
            // to move.
            return Input.GetMouseButton(0);
        }
        public bool CheckStationary()
        {
            // A mouse has no stationary or cancelled phase, so both of these always report false.
            return false;
        }
        public bool CheckEnded()
        {
            return Input.GetMouseButtonUp(0);
        }
        public bool CheckCanceled()
        {
            return false;
        }
    }

    // カメラ
    private Camera targetCamera_ = null;
    /// <summary>
    /// The camera is found lazily by name and cached; while no object named SystemCamera with a
    /// Camera exists, every access repeats the Find.
    /// </summary>
    private Camera targetCamera
    {
        get 
        {
            if (targetCamera_ == null)
            {
                GameObject go = GameObject.Find("SystemCamera");
                if (go != null)
                {
                    targetCamera_ = go.GetComponent<Camera>();
                }
            }
            return targetCamera_;
        }
    }

    // パネル
    private GameObject targetPanel_ = null;
    /// <summary>
    /// The panel is resolved by the same name, SystemCamera, so GetPos gives positions in that
    /// object's local space.
    /// </summary>
    private GameObject targetPanel
    {
        get 
        {
            if (targetPanel_ == null)
            {
                targetPanel_ = GameObject.Find("SystemCamera");
            }
            return targetPanel_;
        }
    }
    
	// Use this for initialization
    private InputInterface inputInterface = null;
    /// <summary>
    /// Every platform other than Android and iPhone, the editor included, gets the mouse backend.
    /// </summary>
    public void Init()
    {
        if (
            (Application.platform == RuntimePlatform.Android) ||
            (Application.platform == RuntimePlatform.IPhonePlayer))
        {
            inputInterface = new InputMgr.TouchInterface();
        }
        else
        {
            inputInterface = new InputMgr.MouseInterface();
        }
    }

	void Start()
    {
        Init();
	}
	
	// Update is called once per frame
	void Update()
    {
	}

    /// <summary>
    /// Callers can't tell this zero result from a real position at the origin.
    /// </summary>
    public Vector3 GetPos()
    {
        if ((inputInterface == null) ||
            (targetCamera == null) ||
            (targetPanel == null))
        {
            return Vector3.zero;
        }

        return inputInterface.GetPos(targetCamera, targetPanel);
    }

    public Vector3 GetWorldPos()
    {
        if ((inputInterface == null) ||
            (targetCamera == null))
        {
            return Vector3.zero;
        }
        
        return inputInterface.GetWorldPos(targetCamera);
    }

    //-------------------------------------------
    // タッチ：開始
    public bool CheckBegin()
    {
        // Each check returns false until Init has run in Start, so queries made earlier in the
        // frame order miss input.
        if (inputInterface == null)
        {
            return false;
        }
        return inputInterface.CheckBegin();
    }

    // タッチ：移動
    public bool CheckMoved()
    {
        if (inputInterface == null)
        {
            return false;
        }
        return inputInterface.CheckMoved();
    }

    // タッチ：ストップ
    public bool CheckStationary()
    {
        if (inputInterface == null)
        {
            return false;
        }
        return inputInterface.CheckStationary();
    }

    // タッチ：終了
    public bool CheckEnded()
    {
        if (inputInterface == null)
        {
            return false;
        }
        return inputInterface.CheckEnded();
    }

    // タッチ：キャンセル
    public bool CheckCanceled()
    {
        if (inputInterface == null)
        {
            return false;
        }
        return inputInterface.CheckCanceled();
    }
}
