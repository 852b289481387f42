/*
 * Controls the download progress window. A clamped percentage drives the slider, and a cancel
 * press is held until it is polled. Enabling the window restarts the runner and the coin scroller.
 * Start raises the render queue of the character's materials once.
 */
using UnityEngine;
using Data;
using GameManager;
using SoundState;

/// <summary>
/// ダウンロード進捗ウィンドウ制御
/// </summary>
public class DownLoadProgressWindowScript : MonoBehaviour
{
    /// <summary>
    /// プログレスバー
    /// </summary>
    public UISlider slider;
    [SerializeField]
    private float progressValue;
    [SerializeField]
    private ButtonID buttonID;
    public GameObject CancelButton;
    [SerializeField]
    private DownLoadProgressCharacter downLoadProgressCharacter;
    [SerializeField]
    private DownLoadProgressObject downLoadProgressObject;
    
    public float ProgressValue
    {
        get { return progressValue; }
        set
        {
            // Values are clamped to 0..100 and the slider gets a 0..1 fraction; for example 150 is
            // stored as 100 and fills the bar, and 37.5 gives 0.375.
            if (value < 0) {
                value = 0;
            } else if (value > 100) {
                value = 100;
            }
            progressValue = value; 
            slider.value = progressValue / 100;
        }
    }
	
	// Use this for initialization
	void Start () {
		// 半透明レンダリング不具合修正
        SkinnedMeshRenderer renderer = downLoadProgressCharacter.GetComponentInChildren<SkinnedMeshRenderer>();
        
        if (renderer != null)
        {
            for (int i = 0; i < renderer.materials.Length; i++)
            {
                if (renderer.materials[i] != null)
                {
                    // 4000 is Unity's Overlay queue, after Transparent at 3000, so these materials
                    // draw later than ordinary transparent objects.
                    renderer.materials[i].renderQueue = 4000;
                }
            }
        }
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public ButtonID GetButtonID()
	{
		// Read-and-clear: a press is reported once, and later calls return Empty until TouchCancel
		// sets it again.
		ButtonID buttonid_ = buttonID;
		buttonID = ButtonID.Empty;
		return buttonid_;
	}
	
	void TouchCancel()
	{
		buttonID = ButtonID.Cancel;
	}

	void OnEnable()
	{
		downLoadProgressCharacter.Init ();
		downLoadProgressObject.Init ();
	}
}
