/*
 * Shows a game-over banner: Play slides the title to y = 0 over two seconds with iTween while
 * fading the title and background in, then sends a named message to a caller-given object when the
 * slide ends. iTween fades the SpriteRenderer materials, and Update copies those colours into the
 * NGUI widgets until both are opaque.
 */
using UnityEngine;
using System.Collections;

public class EffectGameOver : MonoBehaviour {
	
	public GameObject 		title;
	public GameObject 		background;
	public UIWidget 		titleWidget;
	public SpriteRenderer	titleRenderer;
	public UIWidget 		bgWidget;
	public SpriteRenderer	bgRenderer;
	
	private bool isMove;
	private Vector3 defaultTitlePos;
	private Hashtable table;
	private string callBack;
	private GameObject target;
	
	void Awake()
	{
		defaultTitlePos = title.transform.localPosition;
		
		table = new Hashtable();
		// Built once and reused on every Play; only y is given, so the title keeps its x and z.
		table.Add("y", 0);
		table.Add("time", 2.0f);
		table.Add("islocal", true);
		// iTween calls Complete by name, so renaming that method breaks the callback.
		table.Add("oncomplete", "Complete");
		table.Add("oncompletetarget", gameObject);
	}
	
	private void Init()
	{
		isMove = false;
		
		title.transform.localPosition = defaultTitlePos;
		
		titleWidget.color = new Color(1,1,1,0.0f);
		titleRenderer.material.color = new Color(1,1,1,0.0f);
		
		bgWidget.color = new Color(1,1,1,0.0f);
		bgRenderer.material.color = new Color(1,1,1,0.0f);
	}
	
	void Update()
	{
		if (isMove || titleWidget.color.a < 1.0f || bgWidget.color.a < 1.0f) {
			if (titleWidget.color.a < 1.0f) {
				// The widget follows the renderer's colour only until its alpha reaches 1, after
				// which copying stops.
				titleWidget.color = titleRenderer.material.color;
			}
			
			if (bgWidget.color.a < 1.0f) {
				bgWidget.color = bgRenderer.material.color;
			}
		}
	}
	
	public void Play(string str, GameObject obj)
	{
		Init();
		gameObject.SetActive(true);
		isMove = true;
		iTween.MoveTo (title, table);
		iTween.FadeTo (title, iTween.Hash ("alpha", 1f, "time", 0.3f));
		iTween.FadeTo (background, iTween.Hash ("alpha", 1f, "time", 0.6f));
		
		// The callback name and target are read only when the two-second move finishes, so storing
		// them after the tweens start still takes effect.
		callBack = str;
		target = obj;
	}
	
	private void Complete()
	{
		isMove = false;
		target.SendMessage(callBack);
	}
	
	void OnDisable()
	{
		// Stopping the tweens when the object is disabled keeps Complete from firing after the
		// banner is hidden.
		iTween.Stop(title, "MoveTo");
		iTween.Stop(title, "FadeTo");
		iTween.Stop(background, "FadeTo");
	}
}
