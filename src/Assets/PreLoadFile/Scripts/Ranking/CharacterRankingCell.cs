/*
 * Displays one character's campaign ranking entry. SetDataAndView stores the character, score and
 * member count, writes the two numbers into labels, picks the name and face sprites for the
 * character, and shows either the pt or the m unit sprite depending on the ranking type. The
 * stored Score is what CharacterRanking's grid sort reads to order cells.
 */
using UnityEngine;
using GameManager;

public class CharacterRankingCell : MonoBehaviour 
{
	[SerializeField]
	private UISprite nameSprite;
	
	[SerializeField]
	private UILabel scoreLabel;
	
	[SerializeField]
	private UISprite numberUnitSprite_pt;

	[SerializeField]
	private UISprite numberUnitSprite_m;
	
	[SerializeField]
	private UILabel peopleCountLabel;
	
	[SerializeField]
	private UISprite faceSprite;

	public CharacterType CharacterKey { get { return this.characterKey_;}}
	private CharacterType characterKey_;
	public string Rank { get { return this.rank_;}}
	private string rank_ = string.Empty;
	/// <summary>
	/// Read by CharacterRanking.SortRankingScore to order cells from highest to lowest.
	/// </summary>
	public int Score { get { return this.score_;}}
	private int score_;

	public int PeopleCount { get { return this.peopleCount_;}}
	private int peopleCount_;

	private readonly string CHARA_NAME_HARUKA = "ui_campaign_c_11";
	private readonly string CHARA_NAME_MIYU = "ui_campaign_c_12";
	private readonly string CHARA_NAME_SAKUMI = "ui_campaign_c_13";
	private readonly string CHARA_NAME_HIBIKI = "ui_campaign_c_14";
	private readonly string CHARA_NAME_KYOKO = "ui_campaign_c_15";

	private readonly string CHARA_FACE_HARUKA = "ui_campaign_g_31";
	private readonly string CHARA_FACE_MIYU = "ui_campaign_g_32";
	private readonly string CHARA_FACE_SAKUMI = "ui_campaign_g_33";
	private readonly string CHARA_FACE_HIBIKI = "ui_campaign_g_34";
	private readonly string CHARA_FACE_KYOKO = "ui_campaign_g_35";

	public void SetDataAndView(CharacterType charaType, int score, int peopleCount, Scene_Ranking.RankingTypeID type)
	{
		// 受け取った値で初期化
		this.characterKey_ = charaType;
		this.score_ = score;
		this.peopleCount_ = peopleCount;
		this.scoreLabel.text = score.ToString();
		this.peopleCountLabel.text = peopleCount.ToString();
		
		// Cells are reused, so a character type outside these five leaves the sprite names from
		// the previous call.
		if(charaType == CharacterType.Haruka)
		{
			this.nameSprite.spriteName = this.CHARA_NAME_HARUKA;
			this.faceSprite.spriteName = this.CHARA_FACE_HARUKA;
		}
		else if(charaType == CharacterType.Miyu)
		{
			this.nameSprite.spriteName = this.CHARA_NAME_MIYU;
			this.faceSprite.spriteName = this.CHARA_FACE_MIYU;
		}
		else if(charaType == CharacterType.Sakumi)
		{
			this.nameSprite.spriteName = this.CHARA_NAME_SAKUMI;
			this.faceSprite.spriteName = this.CHARA_FACE_SAKUMI;
		}
		else if(charaType == CharacterType.Hibiki)
		{
			this.nameSprite.spriteName = this.CHARA_NAME_HIBIKI;
			this.faceSprite.spriteName = this.CHARA_FACE_HIBIKI;
		}
		else if(charaType == CharacterType.Kyouko)
		{
			this.nameSprite.spriteName = this.CHARA_NAME_KYOKO;
			this.faceSprite.spriteName = this.CHARA_FACE_KYOKO;
		}
		// Resized after the sprite names change so each widget matches its new sprite.
		CommonCheerleadingSceneScript.ResizeUiSprite(this.nameSprite);
		CommonCheerleadingSceneScript.ResizeUiSprite(this.faceSprite);

		// Any type other than CpTouch or CpRungame leaves both unit sprites as they were.
		if(type == Scene_Ranking.RankingTypeID.CpTouch)
		{
			this.numberUnitSprite_pt.enabled = true;
			this.numberUnitSprite_m.enabled = false;
		}
		else if(type == Scene_Ranking.RankingTypeID.CpRungame)
		{
			this.numberUnitSprite_pt.enabled = false;
			this.numberUnitSprite_m.enabled = true;
		}
	}
}
