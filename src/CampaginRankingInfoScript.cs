/// <summary>
/// CampaginRankingInfoScript.cs
/// キャンペーンのヒロイン別ランキングの1行 (ヒロイン・順位・ポイント・応援部の人数)
/// </summary>
using UnityEngine;

public class CampaginRankingInfoScript : MonoBehaviour
{
	public string CharacterKey = string.Empty;
	/// <summary>
	/// Rank is held as text, unlike Point and FanClubMemberNum, which are integers.
	/// </summary>
	public string Rank = string.Empty;
	public int Point;
	public int FanClubMemberNum;
}
