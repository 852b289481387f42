/*
 * Shows the login-bonus history as a scrollable list. A server request returns panel entries,
 * which are copied into reused LoginPanelData objects and shown in a pool of cells that only
 * grows, with surplus cells hidden. Each cell is named by its index so the click handler can map
 * it back to its data. Clicking the current bonus goes straight to the continuous-login scene,
 * while any other entry first stores its data and ContinuousLoginPanelFlag in
 * GameParameterManegerScript.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using GameManager;
using Utage;

public class Scene_MyRoomLoginBonusScript : MonoBehaviour
{
	#region consts
	/// <summary>
	/// OnClickButtonLoginBonus is registered by this name through
	/// PageNoManagerScript.SetEventListener, so renaming that method breaks the cell clicks.
	/// </summary>
	private const string METHOD_NAME_ON_CLICK_BUTTON = "OnClickButtonLoginBonus";
	#endregion
	

	#region serializeFields
	[SerializeField]
	private GameObject windowLoginBonus;
	[SerializeField]
	private GameObject objGridLoginBonus;
	[SerializeField]
	private GameObject cellPrefab;
	[SerializeField]
	private UIScrollView uiScrollViewLoginBonusList;
	#endregion

	#region private fields
	private UIGrid uiGridLoginBonus;
	private List<GameObject> cellList = new List<GameObject> ();
	private List<LoginPanelData> panelDataList = new List<LoginPanelData> ();
	
	private ResourceLoadForWWWScript resourceLoadForWWW;
	private JSONObject jsonLoginBonusList;

	private readonly string LABEL_FORMAT = "{0}年 {1}月";
	/// <summary>
	/// Value of a panel's type field that marks it as the current bonus.
	/// </summary>
	private readonly string NOW_BONUS_FLAG = "1";

	/// <summary>
	/// Index of the current bonus among the loaded panels. It stays -1 until a load finds one, and
	/// when several panels match, the last one wins.
	/// </summary>
	private int nowBonusNumber = -1;
	#endregion

	#region methods
	// Use this for initialization
	private void Start (){
		resourceLoadForWWW = gameObject.GetComponent<ResourceLoadForWWWScript> ();
		uiGridLoginBonus = objGridLoginBonus.GetComponent<UIGrid>();
	}
	
	// Update is called once per frame
	private void Update (){
	
	}
	
	public void OpenWindowLoginBonus ()	{
		StartCoroutine (CoLoadLoginBonusList ());
	}
	
	public void OnClickButtonCloseWindow ()	{
		windowLoginBonus.SetActive (false);
		SoundManager.GetInstance ().PlaySE (
			defineManagerScript.SEResourcePath [(int)defineManagerScript.GameSEKind.CANCEL],
			1);
		
		gameObject.SendMessage ("EnableOtherMenuWindow", null, SendMessageOptions.DontRequireReceiver);
	}

	#region PrivateMothods
	/// <summary>
	/// Waits for any request already in flight, starts its own, then waits again. Nothing is shown
	/// unless API_STATE is present and equals OK.
	/// </summary>
	private IEnumerator CoLoadLoginBonusList(){
		//ログインタグを表示
		while (!SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.AccessCheck ()) {
			yield return null;
		}
		Hashtable param = new Hashtable ();
		SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.HttpAccessStart ("title/start_listpanel.php", param, HttpAccessApiManagerScript.IndicatorViewType.DEFAULT);
		while (!SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.AccessCheck ()) {
			yield return null;
		}
		
		JSONObject json = SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.GetDataToJson ();
		bool isError = true;
		if (json != null) {
			if (json.GetField ("API_STATE") != null && json.GetField ("API_STATE").str == ErrorCode.OK.ToString()) {
				JSONObject panel_data = json.GetField ("panel_data");
				// Other menu windows are disabled only on success, and OnClickButtonCloseWindow
				// enables them again. DontRequireReceiver keeps both messages silent when nothing
				// handles them.
				gameObject.SendMessage ("DisableOtherMenuWindow", null, SendMessageOptions.DontRequireReceiver);
				windowLoginBonus.SetActive (true);
				
				//ログインタグセルを追加
				while(cellList.Count < panel_data.Count){
					// Cells are only ever added, never destroyed, so the pool keeps its largest
					// size across loads.
					GameObject cell = Instantiate(cellPrefab) as GameObject;
					cell.transform.parent = objGridLoginBonus.transform;
					cell.transform.localScale = Vector3.one;
					cellList.Add(cell);
				}

				// Example: with 5 pooled cells and 3 panels, cells 0 to 2 are shown and cells 3
				// and 4 are hidden.
				for(int i =0; i < cellList.Count; i++){
					if(i<panel_data.Count){
						cellList[i].SetActive(true);
					}else{
						cellList[i].SetActive(false);
					}
				}
				
				//ログインタグのデータを追加
				while(panelDataList.Count < panel_data.Count){
					// These objects are also reused and overwritten field by field, so an entry
					// stored earlier in loginPanelData changes on the next load.
					panelDataList.Add(new LoginPanelData());
				}
				
				for(int i = 0; i < panel_data.Count; i ++){
					//タグの初期化
					panelDataList[i].id = panel_data[i].GetField("id").str;
					panelDataList[i].cg_key = panel_data[i].GetField("cg_key").str;
					panelDataList[i].file_path = panel_data[i].GetField("file_path").str;
					panelDataList[i].open_date = panel_data[i].GetField("open_date").str;
					panelDataList[i].close_date = panel_data[i].GetField("close_date").str;
					panelDataList[i].panel_list = panel_data[i].GetField("panel_list").str;
					
					// OnClickButtonLoginBonus parses this index name back with int.TryParse.
					cellList[i].name = i.ToString();
					
					if(panel_data[i].GetField("type").str == NOW_BONUS_FLAG){
						nowBonusNumber = i;
					}
					
					UILabel label = cellList[i].transform.FindChild("Title").gameObject.GetComponent<UILabel>();
					DateTime dt = new DateTime ();
					// A parsable open_date gives year and month without zero padding, so month 4
					// shows as "4月". If parsing fails, the label text is left as it was.
					if(DateTime.TryParse(panelDataList[i].open_date, out dt)){
						label.text = string.Format(LABEL_FORMAT, dt.Year, dt.Month);
					}
					label.color = Color.black;
					//ボタンクリックイベントをセット
					SingletonMonoBehaviourScript<PageNoManagerScript>.instance.SetEventListener(cellList[i], this, METHOD_NAME_ON_CLICK_BUTTON);
				}

				// Reposition lays out the grid after cells were shown or hidden, and ResetPosition
				// returns the scroll view to its start.
				uiGridLoginBonus.Reposition ();
				uiScrollViewLoginBonusList.ResetPosition();
			}
		}
	}

	/// <summary>
	/// Maps the clicked cell to its panel through its index name; names that do not parse, or that
	/// point past the loaded data, are ignored. Both branches switch to the continuous-login scene,
	/// through Scene_MyRoomScript's ChangeScene coroutine when in the my-room scene and through
	/// SceneManagerScript.ChangeNextScene otherwise.
	/// </summary>
	public void OnClickButtonLoginBonus(GameObject objButton){
		SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[(int)defineManagerScript.GameSEKind.ENTER_NAVI], 1);
		
		int clickedButtonNumber = 0;
		if(int.TryParse(objButton.name, out clickedButtonNumber)){
			if(clickedButtonNumber < panelDataList.Count){
				if(clickedButtonNumber == nowBonusNumber){
					if(SingletonMonoBehaviourScript<SceneManagerScript>.instance.NowScene == SceneManagerScript.SceneName.Scene_MyRoom.ToString()){
						StartCoroutine(SingletonMonoBehaviourScript<Scene_MyRoomScript>.instance.ChangeScene(SceneManagerScript.SceneName.Scene_ContinuousLogin.ToString()));
					}else{
						SingletonMonoBehaviourScript<SceneManagerScript>.instance.ChangeNextScene(SceneManagerScript.SceneName.Scene_ContinuousLogin.ToString());
					}
				}else{
					// For a non-current panel, the flag and selected data are stored in
					// GameParameterManegerScript before the scene change starts.
					SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.ContinuousLoginPanelFlag = true;
					SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.loginPanelData = panelDataList[clickedButtonNumber];
					
					if(SingletonMonoBehaviourScript<SceneManagerScript>.instance.NowScene == SceneManagerScript.SceneName.Scene_MyRoom.ToString()){
						StartCoroutine(SingletonMonoBehaviourScript<Scene_MyRoomScript>.instance.ChangeScene(SceneManagerScript.SceneName.Scene_ContinuousLogin.ToString()));
					}else{
						SingletonMonoBehaviourScript<SceneManagerScript>.instance.ChangeNextScene(SceneManagerScript.SceneName.Scene_ContinuousLogin.ToString());
					}
				}
			}
		}
	}
	#endregion
	#endregion
}
