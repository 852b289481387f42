/*
 * Shows the campaign character ranking panel for touch-mode and mini-game campaign events.
 * Enabling the panel picks a header by event type and, until a fetch has succeeded, starts a
 * coroutine that polls the HTTP manager for the ranking response. It then builds one row per
 * ranking entry from a prefab, fills labels and face and name sprites from the character key,
 * sorts the rows by point under a grid and formats the aggregate time label. The campaign logo
 * loads in a parallel coroutine. The button handlers hide this panel and pass the cached
 * ranking_data node to sibling panels by SendMessage.
 */
using UnityEngine;
using System.Collections;

using System;
using System.Collections.Generic;

using GameManager;

public class Scene_EventTouchModeCostumePlayRankingScript : MonoBehaviour {

	/* ランキングロゴテクスチャパス */
	const string FORMAT_CAMPAGIN_LOGO_TEXTURE_PATH = "/Resources/texture/ui_{0}_title.png";

	/// <summary>
	/// NGUI colour markup wraps the text. {0} and {1} get the two characters after the first space
	/// and after the next colon of aggregate_time, so a value whose time part is 13:45:00 shows 13時
	/// 45分.
	/// </summary>
	const string FORMAT_RANKING_UPDATE_TIME = "[f0009a]{0}時 {1}分[-]";

	/// <summary>
	/// These keys are compared with each row's character_key, and each one pairs with the face and
	/// caption sprite of the same name suffix in the chain in SetCampaginRainkinInfo.
	/// </summary>
	const string KEY_CHARA_HARUKA = "cha_hal";
	const string KEY_CHARA_MIYU = "cha_miy";
	const string KEY_CHARA_SAKUMI = "cha_sak";
	const string KEY_CHARA_HIBIKI = "cha_hib";
	const string KEY_CHARA_KYOKO = "cha_kyo";
	
	const string CHARA_FACE_HARUKA = "ui_campaign_g_31";
	const string CHARA_FACE_MIYU = "ui_campaign_g_32";
	const string CHARA_FACE_SAKUMI = "ui_campaign_g_33";
	const string CHARA_FACE_HIBIKI = "ui_campaign_g_34";
	const string CHARA_FACE_KYOKO = "ui_campaign_g_35";
	
	const string CHARA_NAME_HARUKA = "ui_campaign_c_11";
	const string CHARA_NAME_MIYU = "ui_campaign_c_12";
	const string CHARA_NAME_SAKUMI = "ui_campaign_c_13";
	const string CHARA_NAME_HIBIKI = "ui_campaign_c_14";
	const string CHARA_NAME_KYOKO = "ui_campaign_c_15";

	[SerializeField]
	private GameObject contentsTouchModeCostumePlayRanking; 
	[SerializeField]
	private List<GameObject> listCostumeRankingInfoCharacter;		//	ランキングリスト要素キャラクター情報
	[SerializeField]
	private GameObject gridCostumeRanking;				//	ランキング要素Grid
	[SerializeField]
	private GameObject headerTouchModeRanking;
	[SerializeField]
	private GameObject headerMiniGameRanking;
	[SerializeField]
	private GameObject prefabEventCampaginRanking;
	[SerializeField]
	private UILabel uiLabelRankingUpdateTime;
	[SerializeField]
	private GameObject objTextureCampaginLogo;
	[SerializeField]
	private GameObject objRankingUpdateDate;
	
	/// <summary>
	/// Set only after a successful response, so later openings of the panel skip the request and
	/// keep the rows already built.
	/// </summary>
	private bool isUpdateRankingApiRequest;
	private string lastRankingUpdateTime;
	private DateTime lastRankingUpdateTimeDate;
	
	private ResourceLoadForWWWScript resourceLoadForWWW;
	private UITexture uiTextureCampaginLogo;
	/// <summary>
	/// Holds the ranking_data node; it stays null until a fetch succeeds and is what the buttons
	/// send to the other ranking panels.
	/// </summary>
	private JSONObject jsonCampaignPlayerInfo;

	// Use this for initialization
	void Start () {
		// Cached here for LoadTextureCampaginLogo, which writes the downloaded texture into it.
		uiTextureCampaginLogo = objTextureCampaginLogo.GetComponent<UITexture>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// SendMessage calls the named method on every component of this GameObject that has it,
	/// handing over the cached ranking_data node.
	/// </summary>
	public void OnClickButtonAllLovePointRanking(){
		contentsTouchModeCostumePlayRanking.SetActive(false);
		gameObject.SendMessage("EnableContentsAllLovePointRanking", jsonCampaignPlayerInfo);
		Utage.SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[0],1);
	}
	public void OnClickButtonScoreRanking(){
		gameObject.SendMessage("EnableContentsScoreRanking", jsonCampaignPlayerInfo);
		contentsTouchModeCostumePlayRanking.SetActive(false);
		Utage.SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[0],1);
	}
	
	public void EnableContentsTouchModeCostumePlayRanking(){
		
		// If the event type is neither TouchMode nor MiniGame, both headers keep their previous
		// active state.
		objRankingUpdateDate.SetActive(true);
		contentsTouchModeCostumePlayRanking.SetActive(true);
		
		if(SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.CommonCampaignParameters.CampaignEventType == CampaignEventKind.TouchMode){
			headerTouchModeRanking.SetActive(true);
			headerMiniGameRanking.SetActive(false);
		}else if(SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.CommonCampaignParameters.CampaignEventType == CampaignEventKind.MiniGame){
			headerTouchModeRanking.SetActive(false);
			headerMiniGameRanking.SetActive(true);		
		}
		
		CheckRequestRankingUpdateTime();
		// Only the flag decides whether to fetch here.
		if(!isUpdateRankingApiRequest){
			StartCoroutine(APIRequestCampaginRanking());
		}
	}

	
	void CheckRequestRankingUpdateTime(){

	}

	/**
	 *	コスチュームプレイでのキャラクター別ランキングセット
	 */
	private void SetCostumePlayCharacterRanking(JSONObject json){
		
		// Clears the grid before the fixed character objects are laid out again in ranking order.
		SingletonMonoBehaviourScript<PageNoManagerScript>.instance.DetachGridRootChildObject(gridCostumeRanking, false);
		
		// Entry i of ranking_list is matched to a slot by finding its key in CharacterKey. The
		// list must have at least as many entries as slots, and every key must be found; otherwise
		// objCharacter stays null and the reparenting below throws.
		for(int i=0; i<listCostumeRankingInfoCharacter.Count; i++){
			
			GameObject objCharacter = null;
			string charaKey = json["ranking_list"][i]["character_key"].str;
			for(int j=0; j<defineManagerScript.CharacterKey.Length; j++){
				if(defineManagerScript.CharacterKey[j] == charaKey){
					objCharacter = listCostumeRankingInfoCharacter[j];
					
					// The JSON numbers are cast to int, so any fraction is cut off before display.
					objCharacter.transform.FindChild("RunDistance").GetComponent<UILabel>().text = ((int)json["ranking_list"][i]["point"].n).ToString();				//	走った距離
					objCharacter.transform.FindChild("CheeringCount").GetComponent<UILabel>().text = ((int)json["ranking_list"][i]["fanclub_member_num"].n).ToString();		//	応援人数
					break;
				}
			}
			
			// Objects are attached in ranking order, which the grid keeps when it repositions.
			objCharacter.transform.parent = gridCostumeRanking.transform;
			objCharacter.transform.localScale = Vector3.one;
		}
		gridCostumeRanking.GetComponent<UIGrid>().Reposition ();
		
	}
	
	/// <summary>
	/// APIリクエスト
	/// </summary>
	/// <returns>The campagin ranking.</returns>
	IEnumerator APIRequestCampaginRanking(){
		
		string url = "campaign/start_campaign_character_ranking.php";
		Hashtable param = new Hashtable();
		// Both parameters carry the same campaign key.
		param.Add ("campaign_key",SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.CommonCampaignParameters.CampaignKey);
		param.Add ("get_campaigndata",SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.CommonCampaignParameters.CampaignKey);

		SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.HttpAccessStart (url, param, HttpAccessApiManagerScript.IndicatorViewType.DEFAULT);
		// Yielding 0 resumes the coroutine on the next frame, so AccessCheck is polled once per
		// frame until the request finishes.
		while(true){
			if(SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.AccessCheck () == true)
			{
				break;
			}
			yield return 0;
		}

		JSONObject json = SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.GetDataToJson ();
		
		bool IsError = true;
		// A response counts as an error only when it is null or has no API_STATE. A non-OK
		// API_STATE still goes on to SetCampaginRainkinInfo, which then only starts the logo load.
		if(json != null && json["API_STATE"] != null){
			IsError = false;
		}
		if(IsError == false)
		{
			SetCampaginRainkinInfo(json);
		}else{
			SingletonMonoBehaviourScript<ScreenFadeManagerScript>.instance.FadeIn ();
		}
	}
	
	private void SetCampaginRainkinInfo(JSONObject json){
		
		// The logo load starts before the state check, so it runs even when API_STATE is not OK.
		StartCoroutine(LoadTextureCampaginLogo());
		
		if(json["API_STATE"].str == ErrorCode.OK.ToString()){
			jsonCampaignPlayerInfo = json["ranking_data"];
			JSONObject jsonCampaignRankingList = json["ranking_list"];
			SingletonMonoBehaviourScript<PageNoManagerScript>.instance.DetachGridRootChildObject(gridCostumeRanking,true);
			
			List<GameObject> listCostumeRankingInfo = new List<GameObject>();
			// The first pass creates each row and stores its data on the component. The second
			// pass reads that data back to set labels and sprites.
			for(int i=0; i<jsonCampaignRankingList.Count; i++){
				JSONObject jsonCampaignRankingInfo = jsonCampaignRankingList[i];
				GameObject objCampaignCampaginRanking = Instantiate(prefabEventCampaginRanking) as GameObject;
				CampaginRankingInfoScript campaginRankingInfo = objCampaignCampaginRanking.GetComponent<CampaginRankingInfoScript>();
				campaginRankingInfo.CharacterKey = jsonCampaignRankingInfo["character_key"].str;
				campaginRankingInfo.Rank = jsonCampaignRankingInfo["rank"].str;
				campaginRankingInfo.Point = (int)jsonCampaignRankingInfo["point"].n;
				campaginRankingInfo.FanClubMemberNum = (int)jsonCampaignRankingInfo["fanclub_member_num"].n;
				listCostumeRankingInfo.Add(objCampaignCampaginRanking);
			}
			
			foreach(GameObject objCostumeRankingInfo in listCostumeRankingInfo)
			{
				CampaginRankingInfoScript campaginRankingInfo = objCostumeRankingInfo.GetComponent<CampaginRankingInfoScript>();
				
				/* ラベル表示 */
				objCostumeRankingInfo.transform.FindChild("Point").GetComponent<UILabel>().text = campaginRankingInfo.Point.ToString();
				objCostumeRankingInfo.transform.FindChild("CheeringCount").GetComponent<UILabel>().text = campaginRankingInfo.FanClubMemberNum.ToString();
				
				/* キャラクター関連 */
				string characterFaceSpriteName = string.Empty;
				string characterCaptionSpriteName = string.Empty;
				// A key that matches none of the five constants leaves both sprite names empty.
				if(campaginRankingInfo.CharacterKey == KEY_CHARA_HARUKA)
				{
					characterFaceSpriteName = CHARA_FACE_HARUKA;
					characterCaptionSpriteName = CHARA_NAME_HARUKA;
				}else if(campaginRankingInfo.CharacterKey == KEY_CHARA_MIYU){
					characterFaceSpriteName = CHARA_FACE_MIYU;
					characterCaptionSpriteName = CHARA_NAME_MIYU;
				}else if(campaginRankingInfo.CharacterKey == KEY_CHARA_SAKUMI){
					characterFaceSpriteName = CHARA_FACE_SAKUMI;
					characterCaptionSpriteName = CHARA_NAME_SAKUMI;
				}else if(campaginRankingInfo.CharacterKey == KEY_CHARA_HIBIKI){
					characterFaceSpriteName = CHARA_FACE_HIBIKI;
					characterCaptionSpriteName = CHARA_NAME_HIBIKI;
				}else if(campaginRankingInfo.CharacterKey == KEY_CHARA_KYOKO){
					characterFaceSpriteName = CHARA_FACE_KYOKO;
					characterCaptionSpriteName = CHARA_NAME_KYOKO;
				}
				
				UISprite characterFaceUISprite = objCostumeRankingInfo.transform.FindChild("CharaFace").GetComponent<UISprite>();
				characterFaceUISprite.spriteName = characterFaceSpriteName;
				CommonCheerleadingSceneScript.ResizeUiSprite (characterFaceUISprite);
				
				UISprite characterCaptionUISprite = objCostumeRankingInfo.transform.FindChild("Name").GetComponent<UISprite>();
				characterCaptionUISprite.spriteName = characterCaptionSpriteName;
				CommonCheerleadingSceneScript.ResizeUiSprite (characterCaptionUISprite);
				// Only the count object that fits the current event type is shown on each row.
				if(SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.CommonCampaignParameters.CampaignEventType == CampaignEventKind.TouchMode){
					objCostumeRankingInfo.transform.FindChild("CheeringClubCountMiniGame").gameObject.SetActive(false);
					objCostumeRankingInfo.transform.FindChild("CheeringClubCountTouchMode").gameObject.SetActive(true);
				}else if(SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.CommonCampaignParameters.CampaignEventType == CampaignEventKind.MiniGame){
					objCostumeRankingInfo.transform.FindChild("CheeringClubCountMiniGame").gameObject.SetActive(true);
					objCostumeRankingInfo.transform.FindChild("CheeringClubCountTouchMode").gameObject.SetActive(false);
				}
			}
			
			foreach(GameObject objCostumeRankingInfo in listCostumeRankingInfo)
			{
				// Reparenting keeps the world scale, so localScale is reset to one. The layer is
				// copied from the grid because Instantiate keeps the prefab's layer.
				objCostumeRankingInfo.transform.parent = gridCostumeRanking.transform;
				objCostumeRankingInfo.transform.localScale = Vector3.one;
				objCostumeRankingInfo.layer = gridCostumeRanking.layer;
			}
			
			// The comparer must be set before Reposition so that the grid orders the rows by
			// point.
			gridCostumeRanking.GetComponent<UIGrid>().onCustomSort = SortRankingScore;
			gridCostumeRanking.GetComponent<UIGrid>().Reposition ();

			
			// The time substrings are cut by position: two characters after the first space, then
			// two after the next colon. A string without a space or colon, or one that is too
			// short, makes Substring throw.
			lastRankingUpdateTime = json["aggregate_time"].str;
			int indexStartCharecterMonth = lastRankingUpdateTime.IndexOf(" ");
			indexStartCharecterMonth = indexStartCharecterMonth + 1;
			string monthString = lastRankingUpdateTime.Substring (indexStartCharecterMonth, 
			                                                      2);
			
			int indexStartCharecterHour = lastRankingUpdateTime.IndexOf (":",indexStartCharecterMonth);
			indexStartCharecterHour = indexStartCharecterHour + 1;
			string hourString = lastRankingUpdateTime.Substring (indexStartCharecterHour, 
			                                                     2);
			
			uiLabelRankingUpdateTime.text = string.Format(FORMAT_RANKING_UPDATE_TIME,monthString,hourString);
			// DateTime.Parse throws FormatException on text it cannot read. In that case the label
			// is already set, but the flag and the fade-in below are skipped.
			lastRankingUpdateTimeDate = DateTime.Parse(lastRankingUpdateTime);

			// Marks the ranking as loaded, so EnableContentsTouchModeCostumePlayRanking will not
			// start another request.
			isUpdateRankingApiRequest = true;
			
			SingletonMonoBehaviourScript<ScreenFadeManagerScript>.instance.FadeIn ();
			
		}
	}
	
	/// <summary>
	/// The result is positive when the second row has more points, so higher points sort first. For
	/// points 120 and 300 it returns 180, and the 300 row goes ahead. Equal points return 0.
	/// </summary>
	private static int SortRankingScore(Transform objRanking1,Transform objRanking2){
		
		CampaginRankingInfoScript campaginRankingInfo1 = objRanking1.GetComponent<CampaginRankingInfoScript>();
		CampaginRankingInfoScript campaginRankingInfo2 = objRanking2.GetComponent<CampaginRankingInfoScript>();
		
		return campaginRankingInfo2.Point - campaginRankingInfo1.Point;
		
	}

	IEnumerator LoadTextureCampaginLogo(){
		resourceLoadForWWW = gameObject.GetComponent<ResourceLoadForWWWScript>();
		// For campaign key abc the path is /Resources/texture/ui_abc_title.png.
		string urlCampaginLogo = string.Format(FORMAT_CAMPAGIN_LOGO_TEXTURE_PATH,SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.CommonCampaignParameters.CampaignKey);
		resourceLoadForWWW.Load(urlCampaginLogo);
		while(true){
			// The loop waits until the loader reports it is no longer busy. A null texture leaves
			// the current logo unchanged. Otherwise the widget is resized to the texture's pixel
			// size.
			if(resourceLoadForWWW.IsAccess == false){
				Texture2D tex2dItem = resourceLoadForWWW.GetTexture2D();
				if(tex2dItem != null){
					uiTextureCampaginLogo.mainTexture = tex2dItem;
					uiTextureCampaginLogo.width = tex2dItem.width;
					uiTextureCampaginLogo.height = tex2dItem.height;
				}
				break;
			}
			yield return 0;
		}
	}
	
}
