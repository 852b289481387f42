/// <summary>
/// CampaignBannerInfoScript.cs
/// マイルームのキャンペーンバナーの情報
/// </summary>
using UnityEngine;

public class CampaignBannerInfoScript : MonoBehaviour
{
	public int Id;
	public string CampaignKey = string.Empty;
	public int CampaignType;	//CampaignEventKind
}
