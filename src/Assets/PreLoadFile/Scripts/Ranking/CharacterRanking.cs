/*
 * Shows the campaign's per-character ranking panel. Show picks the header for the current campaign
 * type and, until one load has succeeded, starts a coroutine that posts the campaign key to the
 * ranking API and waits for the reply. A reply whose API_STATE is OK fills one pooled
 * CharacterRankingCell per entry, and the grid sorts the cells by score, highest first. The
 * aggregate time from that reply is shown as hour and minute. The campaign logo loads alongside
 * from a path built from the campaign key, and FinishInit tells callers that the first request has
 * completed, whatever its outcome.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using GameManager;


public class CharacterRanking : MonoBehaviour {
	private const string FORMAT_CAMPAGIN_LOGO_TEXTURE_PATH = "/Resources/texture/ui_{0}_title.png";
	private const string FORMAT_RANKING_UPDATE_TIME = "[f0009a]{0}時 {1}分[-]";
	
	// キャンペーン【ふぁんふぁん☆ドリーム】で使うコンテンツTouchMode
	[SerializeField]
	private GameObject	contentsTouchModeCostumePlayRanking = null;

	// キャラ情報オブジェクト
	[SerializeField]
	private List<GameObject> listCostumeRankingInfoCharacter = null;
	
	[SerializeField]
	private GameObject gridCostumeRanking = null;

	[SerializeField]
	private GameObject headerTouchModeRanking = null;
	
	[SerializeField]
	private GameObject headerMiniGameRanking = null;
	
	[SerializeField]
	private CharacterRankingCell cellPrefab;
	
	/// <summary>
	/// Pool of cell instances reused across loads; CreateCellList grows it and hides surplus
	/// entries, and index i is filled with ranking entry i.
	/// </summary>
	private List<CharacterRankingCell> cellList = new List<CharacterRankingCell>();
	
	[SerializeField]
	private UILabel uiLabelRankingUpdateTime = null;

	[SerializeField]
	private GameObject objTextureCampaginLogo = null;
	[SerializeField]
	private GameObject objRankingUpdateDate = null;

	/// <summary>
	/// Becomes true only after a reply with API_STATE OK has been shown; while it is false, each
	/// Show sends a new request, so a failed load is retried on the next Show.
	/// </summary>
	private bool					isUpdateRankingApiRequest	= false;
	private string 					lastRankingUpdateTime;
	private GameManager.ResourceLoadForWWWScript resourceLoadForWWW;
	private UITexture uiTextureCampaginLogo;

	public bool FinishInit { get { return this.finishInit; } }
	/// <summary>
	/// Set at the end of the request coroutine whether or not the reply was valid, and never reset.
	/// </summary>
	private bool finishInit;

	private Scene_Ranking.RankingTypeID typeID;
	
	void Start(){
		// Cached here because LoadTextureCampaginLogo writes to it, so that coroutine expects
		// Start to have run first.
		this.uiTextureCampaginLogo = objTextureCampaginLogo.GetComponent<UITexture>();
	}

	void Update() {
	}

	public void Show(Scene_Ranking.RankingTypeID type) {
		this.objRankingUpdateDate.SetActive(true);
		this.contentsTouchModeCostumePlayRanking.SetActive(true);
		// For a campaign type other than TouchMode or MiniGame, both headers keep their previous
		// active state.
		if(GameParameterManegerScript.instance.CommonCampaignParameters.CampaignEventType == CampaignEventKind.TouchMode)
		{
			this.headerTouchModeRanking.SetActive(true);
			this.headerMiniGameRanking.SetActive(false);
		}
		else if(GameParameterManegerScript.instance.CommonCampaignParameters.CampaignEventType == CampaignEventKind.MiniGame)
		{
			this.headerTouchModeRanking.SetActive(false);
			this.headerMiniGameRanking.SetActive(true);
		}
		
		CheckRequestRankingUpdateTime();
		// Stored before the request starts so the cells built from the reply use this type to
		// choose their unit sprite.
		this.typeID = type;
		if(!isUpdateRankingApiRequest)
		{
			this.StartCoroutine(this.APIRequestRankingData());
		}
	}

	public void Hide() {
		this.contentsTouchModeCostumePlayRanking.SetActive(false);
	}
	
	/// <summary>
	/// rankingを取得.
	/// </summary>
	/// <returns>The request ranking data.</returns>
	private IEnumerator APIRequestRankingData()
	{
		string url = "campaign/start_campaign_character_ranking.php";
		Hashtable param = new Hashtable();
		param.Add("campaign_key", GameParameterManegerScript.instance.CommonCampaignParameters.CampaignKey);
		param.Add("get_campaigndata",GameParameterManegerScript.instance.CommonCampaignParameters.CampaignKey);
		HttpAccessApiManagerScript.instance.HttpAccessStart(url, param, HttpAccessApiManagerScript.IndicatorViewType.DEFAULT);
		
		// Polls once per frame until the HTTP manager reports the access finished.
		while (!HttpAccessApiManagerScript.instance.AccessCheck()) {
			yield return 0;
		}
		
		JSONObject json = HttpAccessApiManagerScript.instance.GetDataToJson();
		
		// A null reply or one without API_STATE counts as an error; then nothing is shown, but
		// finishInit is still set.
		bool isError = true;
		if (json != null && json.GetField("API_STATE") != null) {
			isError = false;
		}

		if(!isError)
		{
			SetCampaginRainkingInfo(json);
		}

		this.finishInit = true;
	}
	
	/// <summary>
	/// キャンペーンランキング情報セットする
	/// </summary>
	/// <param name="json">load json data.</param>
	private void SetCampaginRainkingInfo(JSONObject json)
	{
		// The logo load starts for every reply that has API_STATE, even one that is not OK.
		StartCoroutine(LoadTextureCampaginLogo());
		
		if (json.GetField("API_STATE").str == ErrorCode.OK.ToString())
		{
			JSONObject	listJson	= json.GetField("ranking_list");

			SingletonMonoBehaviourScript<GameManager.PageNoManagerScript>.instance.DetachGridRootChildObject(this.gridCostumeRanking, true);
			
			// Cells are filled in server order; the grid sort below reorders them by score.
			this.CreateCellList(listJson.Count);
			for(int i = 0; i < listJson.Count; i++)
			{
				JSONObject rankingData = listJson[i];
				CharacterType charaType = Scene_Ranking.GetCharaType(rankingData.GetField("character_key").str);
				int score = (int)rankingData.GetField("point").n;
				int peopleCount = (int)rankingData.GetField("fanclub_member_num").n;
				this.cellList[i].SetDataAndView(charaType, score, peopleCount, this.typeID);
			}

			// The custom sort puts higher scores first, then Reposition lays the active cells out
			// in that order.
			this.gridCostumeRanking.GetComponent<UIGrid>().onCustomSort = SortRankingScore;
			this.gridCostumeRanking.GetComponent<UIGrid>().Reposition();
			
			//ランキングの集計時刻をセット
			this.lastRankingUpdateTime = json.GetField("aggregate_time").str;

			//文字埋め込み
			var format = FORMAT_RANKING_UPDATE_TIME;

			//日付はいらないので時刻部分だけ取得
			int key = this.lastRankingUpdateTime.IndexOf(" ");
			
			// Takes the two characters after the first space as the hour and the two after the
			// next colon as the minutes; for a time part of 14:05:30 this gives 14 and 05, shown
			// as 14時 05分. The += inside each call moves the index past the separator.
			string hour = this.lastRankingUpdateTime.Substring(key += 1 , 2);//時間
			int key2 = this.lastRankingUpdateTime.IndexOf(":", key);
			string minites = this.lastRankingUpdateTime.Substring(key2 += 1, 2);//分

			this.uiLabelRankingUpdateTime.text = String.Format(format, hour, minites);
			this.isUpdateRankingApiRequest = true;
		}
	}
	
	/// <summary>
	/// ランキングスコアによってソートする.
	/// </summary>
	/// <returns>The ranking score.</returns>
	/// <param name="objRanking1">Object ranking1.</param>
	/// <param name="objRanking2">Object ranking2.</param>
	private static int SortRankingScore(Transform objRanking1, Transform objRanking2)
	{
		CharacterRankingCell cell1 = objRanking1.GetComponent<CharacterRankingCell>();
		CharacterRankingCell cell2 = objRanking2.GetComponent<CharacterRankingCell>();
		// Returns a negative value when cell1 scores higher, so higher scores sort first: scores
		// 300 and 120 give 120 - 300 = -180, which places the 300 cell ahead.
		return cell2.Score - cell1.Score; // cell1 より cell2 が大きいとき正になる
	}

	/// <summary>
	/// セルのリスト更新
	/// </summary>
	/// <param name="cellCount">The count of cell.</param>
	private void CreateCellList(int cellCount)
	{
		// When cellCount equals the pool size nothing changes, and every cell keeps its current
		// active state.
		if(cellCount > this.cellList.Count)
		{
			for(int i = 0; i < this.cellList.Count; i++)
			{
				this.cellList[i].gameObject.SetActive(true);
			}

			// 作成数足りない場合は足りない数作る
			while(cellCount > this.cellList.Count)
			{
				// New cells are parented under the grid with zero offset and unit scale so the
				// grid can position them.
				CharacterRankingCell cell = (CharacterRankingCell)Instantiate(this.cellPrefab);
				cell.transform.parent = this.gridCostumeRanking.transform;
				cell.transform.localPosition = Vector3.zero;
				cell.transform.localScale = Vector3.one;
				this.cellList.Add(cell);
			}

		}
		else if(cellCount < this.cellList.Count)
		{
			// Example: with 5 pooled cells and cellCount 3, cells 0 to 2 are shown, and cells 3
			// and 4 are hidden but kept for later reuse.
			for(int i = 0; i < this.cellList.Count; i++)
			{
				if(i < cellCount)
				{
					this.cellList[i].gameObject.SetActive(true);
				}
				else
				{
					this.cellList[i].gameObject.SetActive(false);
				}
			}
		}
	}

	private void CheckRequestRankingUpdateTime()
	{
		
	}

	/// <summary>
	/// キャラ別ランキングセット
	/// </summary>
	/// <param name="json">load json data.</param>
	private void SetCostumePlayCharacterRanking(JSONObject json) {
		
		SingletonMonoBehaviourScript<GameManager.PageNoManagerScript>.instance.DetachGridRootChildObject(gridCostumeRanking, false);
		
		// For each ranking entry, matches its character_key against
		// defineManagerScript.CharacterKey to find the object at the same index. It writes point
		// and fanclub_member_num into that object's labels and moves the object under the grid.
		for( int i=0; i<this.listCostumeRankingInfoCharacter.Count; i++ ){
			
			GameObject objCostumeRankingInfoCharacter = null;
			string strCharacterKey = json.GetField("ranking_list")[i].GetField("character_key").str;
			for( int num=0; num < GameManager.defineManagerScript.CharacterKey.Length; num++ ){
				if(GameManager.defineManagerScript.CharacterKey[num] == strCharacterKey ){
					objCostumeRankingInfoCharacter = listCostumeRankingInfoCharacter[num];
					objCostumeRankingInfoCharacter.transform.FindChild("RunDistance").GetComponent<UILabel>().text = ((int)json.GetField("ranking_list")[i].GetField("point").n).ToString();
					objCostumeRankingInfoCharacter.transform.FindChild("CheeringCount").GetComponent<UILabel>().text = ((int)json.GetField("ranking_list")[i].GetField("fanclub_member_num").n).ToString();
					break;
				}
			}
			objCostumeRankingInfoCharacter.transform.parent = gridCostumeRanking.transform;
			objCostumeRankingInfoCharacter.transform.localScale = Vector3.one;
		}
		
		gridCostumeRanking.GetComponent<UIGrid>().Reposition();
	}
	
	/// <summary>
	/// キャンペーン情報のロゴ画像をロードする
	/// </summary>
	/// <returns>The texture campagin logo.</returns>
	private IEnumerator LoadTextureCampaginLogo(){
		// Loads the logo through the ResourceLoadForWWWScript on this same GameObject, polling
		// IsAccess each frame until the load ends.
		this.resourceLoadForWWW = base.gameObject.GetComponent<GameManager.ResourceLoadForWWWScript>();
		string urlCampaginLogo = string.Format(FORMAT_CAMPAGIN_LOGO_TEXTURE_PATH, GameParameterManegerScript.instance.CommonCampaignParameters.CampaignKey);
		resourceLoadForWWW.Load(urlCampaginLogo);
		while(resourceLoadForWWW.IsAccess)
		{
			yield return 0;
		}
		Texture2D tex2dItem = resourceLoadForWWW.GetTexture2D();
		// On a failed load the logo widget keeps its previous texture; on success it is resized to
		// the texture's pixel size.
		if((tex2dItem != null))
		{
			this.uiTextureCampaginLogo.mainTexture = tex2dItem;
			this.uiTextureCampaginLogo.width = tex2dItem.width;
			this.uiTextureCampaginLogo.height = tex2dItem.height;
		}
	}

	/// <summary>
	/// Pt がクリックされたとき.
	/// </summary>
	public void OnClickButtonMunekyunPoint() {
			// Plays the first sound effect, then switches the ranking scene to the user ranking
			// with the touch type.
			Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0], 1);
		
			Scene_Ranking.instance.ChangeRankingType(Scene_Ranking.RankingCategoryID.UserRanking, Scene_Ranking.RankingTypeID.CpTouch);	
	}
	
	/// <summary>
	/// スコアランキングがクリックされたとき.
	/// </summary>
	public void OnClickButtonScoreRanking() {
			Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0], 1);
		
			// Plays the same sound effect but selects the run-game ranking type.
			Scene_Ranking.instance.ChangeRankingType(Scene_Ranking.RankingCategoryID.UserRanking, Scene_Ranking.RankingTypeID.CpRungame);
	}
}
