/// <summary>
/// ProfileData.cs
/// プロフィール画面に出すプレイヤーのデータ (profile/start_profile.php)
/// </summary>
using System.Collections.Generic;
using GameManager;

/// <summary>
/// Because this is a struct, a default value leaves every array and list null. Copying one copies
/// only the references, so copies share the same arrays and lists.
/// </summary>
public struct ProfileData
{
	public string handleName;

	//ヒロインごとの好感度 (CharacterType の並び)
	public bool[] fanclubList;
	/// <summary>
	/// Points and ranks are held as strings, so they need parsing before any arithmetic.
	/// </summary>
	public string[] favoritePointList;
	public string[] favoritePointRankList;

	//ミニゲームのエリアごとのスコア (RunGameAreaID の並び)
	public string[] rungamePointList;
	public string[] rungamePointRankList;

	//参加したキャンペーン
	public List<string> campaignKeyList;
	public List<string> campaignNameList;
	public List<string> campaignDayList;
	public List<string> campaignTotalRankList;
	public List<string[]> campaignPointList;
	public List<string[]> campaignPointRankList;

	//集めた衣装
	public List<stItemsParameters> costumeCollectList;

	//見せるヒロインの着せ替え
	public CharacterType charaType;
	public string bgKey;
	public string costumeKey;
	public string faceKey;
	public string poseKey;

	//使える背景・表情・ポーズ
	public List<string> bgList;
	public List<string> faceList;
	public List<string> poseList;

	//ひとこと
	public string serif;
}
