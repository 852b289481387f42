using UnityEngine;
using Utage;						// Utage名前空間

public class AutoButtonScript : MonoBehaviour {
	// AdvEngineを取得
	// Get AdvEngine
	[SerializeField]
	AdvEngine engine;
	public AdvEngine Engine { get { return engine ?? (engine = GameObject.FindObjectOfType<AdvEngine>()); } }

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    public CheckBox checkAuto;

	void LateUpdate(){
		// Checked every frame so the checkbox also follows auto-page changes made outside this
		// button.
		if(checkAuto.IsChecked != Engine.Config.IsAutoBrPage){
			checkAuto.IsChecked = Engine.Config.IsAutoBrPage;
		}
        
	}
	void OnTapAuto(){
		// Skip is turned off before auto is toggled, so one tap does not leave both running.
		if(engine.Config.IsSkip){
			engine.Config.ToggleSkip();
		}
		Engine.Config.ToggleAuto();
		
	}
}
