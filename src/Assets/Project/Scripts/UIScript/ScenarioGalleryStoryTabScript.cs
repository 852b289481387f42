/*
 * One tab of the scenario gallery. CreateView stores the tab's label and its gallery, and a tap
 * plays the button sound and forwards the label text and the tab itself to ChangeTab.
 */
using UnityEngine;
using GameManager;
using Utage;

public class ScenarioGalleryStoryTabScript : MonoBehaviour {
	
	//タブ名称表示
	[SerializeField]
	private UILabel TabName;
	[SerializeField]
	private UISprite OnBG;
	[SerializeField]
	private UISprite OffBG;
	
	[SerializeField]
	private UIScenarioGalleryScript ScenarioGalleryScript;
	
	//タブOnオフ判定用
	[SerializeField]
	private bool isOn;
	public bool IsOn
	{
		// Setting false shows OnBG, and setting true shows OffBG.
		set 
		{
			isOn = value;
			if(isOn == false)
			{
				OnBG.gameObject.SetActive(true);
				OffBG.gameObject.SetActive(false);
			}
			else
			{
				OnBG.gameObject.SetActive(false);
				OffBG.gameObject.SetActive(true);
			}
					
		}
		get{ return isOn; }
	
	}

	//タブを作成
	public void CreateView(string title, UIScenarioGalleryScript scenarioGalleryScript)
	{
		TabName.text = title;	
		ScenarioGalleryScript = scenarioGalleryScript;
	}
	
	
    public void OnTap()
    {
		//タブ内容更新
		SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[(int)SEType.BUTTON]);
		ScenarioGalleryScript.ChangeTab(TabName.text, this);
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
