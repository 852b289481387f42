/// <summary>
/// RankingResumeData.cs
/// ランキングを離れたときの状態 (プロフィールから戻ったら続きから見せる)
/// </summary>
public class RankingResumeData
{
	//ランキングの前にいたシーン (戻るボタンの行き先)
	public string firstSceneName = string.Empty;

	/// <summary>
	/// Which ranking list was open, restored with the tab, rank range and sort when returning from
	/// a profile.
	/// </summary>
	public Scene_Ranking.RankingBaseID baseID;
	public Scene_Ranking.RankingCategoryID categoryID;
	public Scene_Ranking.RankingTypeID typeID;

	//選んでいたタブ
	public int tabNumber;
	//表示していた順位の範囲
	public int upperCount;
	public int lowerCount;
	public UserRanking.SortRankingKind sortKind;

	//スクロールの位置
	public float scrollViewPosY;
	/// <summary>
	/// Kept with scrollViewPosY so the list reopens where it was.
	/// </summary>
	public float scrollVoewOffsetY;
}
