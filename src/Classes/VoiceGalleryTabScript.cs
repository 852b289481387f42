/*
 * One scenario tab in the sound gallery. CreateView sets its label and gallery reference, and
 * OnTap asks the gallery to switch to the tab named by that label.
 */
using UnityEngine;
using GameManager;
using Utage;

public class VoiceGalleryTabScript : MonoBehaviour
{
	[SerializeField]
	private UILabel TabName = null;// シナリオタイトル名
	
	[SerializeField]
	private UISprite OnBG = null;
	
	[SerializeField]
	private UISprite OffBG = null;

	[SerializeField]
	private UISoundGalleryScript SoundGalleryScript = null;

	[SerializeField]
	private bool isOn = false;

	/// <summary>
	/// When on, OnBG is hidden and OffBG is shown; when off, the reverse. ChangeTab turns the new
	/// tab on and the previous one off.
	/// </summary>
	public bool IsOn
	{
		set
		{
			this.isOn = value;
			if (isOn == false)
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
		get
		{
			return this.isOn;
		}
	}


	public void CreateView(string title, UISoundGalleryScript soundGalleryScript)
	{
		TabName.text = title;
		SoundGalleryScript = soundGalleryScript;		
	}
	
	public void OnTap()
	{
		SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0], 1);// タップ音
		SoundGalleryScript.ChangeTab(TabName.text, this);
	}
	
	// ----------------------------------------------------------------------------
	// Unityイベント
	// ----------------------------------------------------------------------------
	void Start()
	{

	}

	void Update()
	{

	}
}
