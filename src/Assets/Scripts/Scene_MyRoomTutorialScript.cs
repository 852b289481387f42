/*
 * Builds and shows the tutorial list window. The first open loads the tutorial JSON through
 * ResourceLoadForWWWScript, keeps only entries for which CheckTutorialFlg returns true, and
 * instantiates one button per entry; later opens reuse those buttons. Clicking a button opens that
 * tutorial through the tutorial window manager. The other menu windows are disabled and re-enabled
 * around this window via SendMessage.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameManager;
using Utage;

public class Scene_MyRoomTutorialScript : MonoBehaviour
{
	/// <summary>
	/// ボタンを押したときに呼ばれるメソッド名
	/// </summary>
	private const string METHOD_NAME_ON_CLICK_BUTTON_TUTORIAL = "OnClickButtonTutorial";

	#region SerializeField
	[SerializeField]
	private GameObject windowTutorial = null;
	[SerializeField]
	private GameObject objGridTutorial = null;
	[SerializeField]
	private GameObject prefabButtonTutorial = null;
	[SerializeField]
	private UIScrollView uiScrollViewTutorialList = null;
	#endregion

	/// <summary>
	/// Tutorial全リストのUIGrid
	/// </summary>
	private UIGrid uiGridTutorial = null;
	/// <summary>
	/// resource読み込み
	/// </summary>
	private ResourceLoadForWWWScript resourceLoadForWWW = null;
	/// <summary>
	/// Tutorialリスト
	/// </summary>
	private JSONObject jsonTutorialList = null;
	/// <summary>
	/// Tutorialリスト
	/// </summary>
	private List<string> listKeysTutorial = null;

	/// <summary>
	/// 初期化処理
	/// </summary>
	void Start()
	{
		// Both references are set here, so OpenWindowTutorial must not be called before Start has
		// run.
		this.resourceLoadForWWW = this.gameObject.GetComponent<ResourceLoadForWWWScript>();
		this.uiGridTutorial = this.objGridTutorial.GetComponent<UIGrid>();
	}
	/// <summary>
	/// 毎フレーム処理
	/// </summary>
	void Update ()
	{}
	/// <summary>
	/// Tutorialリストを開く
	/// </summary>
	public void OpenWindowTutorial()
	{
		// An empty grid means the list has never been built. Once children exist, reopening only
		// repositions them and does not reload the JSON.
		if(this.objGridTutorial.transform.childCount <= 0)
		{
			StartCoroutine(CoLoadTutorialList());
		}
		else
		{
			this.gameObject.SendMessage("DisableOtherMenuWindow");
			this.windowTutorial.SetActive(true);
			this.uiGridTutorial.Reposition();
			this.uiScrollViewTutorialList.ResetPosition();
		}
	}
	/// <summary>
	/// ウィンドウをを閉じる
	/// </summary>
	public void OnClickButtonCloseWindow()
	{
		this.windowTutorial.SetActive(false);
		SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[12], 1);
		this.gameObject.SendMessage("EnableOtherMenuWindow");
	}

    /// <summary>
	/// Tutorialリストを作成
	/// </summary>
	private IEnumerator CoLoadTutorialList()
	{
		this.resourceLoadForWWW.Load(defineManagerScript.TutorialJsonResourcePath, ResourceLoadForWWWScript.LoadType.Local);
		// Waits one frame at a time until the load finishes.
		while(this.resourceLoadForWWW.IsAccess){yield return 0;}
		this.jsonTutorialList = new JSONObject(this.resourceLoadForWWW.GetJsonText(),-2,false,false);
		this.listKeysTutorial = this.jsonTutorialList.keys;

        this.gameObject.SendMessage("DisableOtherMenuWindow");
		this.windowTutorial.SetActive(true);
		CreateTutorialList();
	}
	/// <summary>
	/// Tutorialリストを作成
	/// </summary>
	private void CreateTutorialList()
	{
		foreach(string key in this.listKeysTutorial)
		{
			JSONObject idTutrorial = this.jsonTutorialList.GetField(key);
			// Each key must parse as a TutorialFlgType member name; System.Enum.Parse throws for a
			// key with no matching member.
			TutorialFlgType tutrialFlg = (TutorialFlgType)System.Enum.Parse(typeof(TutorialFlgType), key );

            // Login時に伝えられたTutorial表示フラグの確認
		    if(SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.CheckTutorialFlg(tutrialFlg))
            {
				// listへ追加
			    GameObject obj = Instantiate(this.prefabButtonTutorial) as GameObject;
			    obj.transform.parent = this.objGridTutorial.transform; 
			    obj.transform.localScale = Vector3.one;
			    UILabel label = obj.transform.FindChild("Title").gameObject.GetComponent<UILabel>();
			    // The title is read from the first element of the key's value.
			    label.text = idTutrorial[0].GetField("title").str;
			    label.color = Color.black;
			    TutorialInfoScript tutorialInfo = obj.GetComponent<TutorialInfoScript>();
			    // The key is stored on the button so OnClickButtonTutorial can pass it on.
			    tutorialInfo.TypeTutorial = key;

			    // ボタン押下時イベント
			    SingletonMonoBehaviourScript<PageNoManagerScript>.instance.SetEventListener(obj, this, METHOD_NAME_ON_CLICK_BUTTON_TUTORIAL);
            }
		}
		this.uiGridTutorial.Reposition();
		this.uiScrollViewTutorialList.ResetPosition();
	}
	/// <summary>
	/// Tutorialリストから表示するTutorialを選ぶときに呼ばれる
	/// </summary>
	public void OnClickButtonTutorial(GameObject objButton)
	{
        // SoundManager
        SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[11], 1);
		TutorialInfoScript tutorialInfo = objButton.GetComponent<TutorialInfoScript>();
        // Opens the tutorial using the same JSON resource path and the key stored on the clicked
        // button.
        SingletonMonoBehaviourScript<TutorialWindowManagerScript>.instance.OpenWindow(defineManagerScript.TutorialJsonResourcePath, tutorialInfo.TypeTutorial);
	}
}
