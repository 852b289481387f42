/*
 * Fills one row of the ranking list from the values passed to SetDataAndView: the character face
 * icon, the handle name in a colour picked by rank and by whether the row is the current user, the
 * score, and the rank badge. It also stores the owning UserRanking, so OnClickButton only acts
 * after SetDataAndView has run. All rank-based display keys off DefaultRank. Ranks 1 to 3 get the
 * upper frame and a high-rank sprite, ranks 4 to 10 get sprite digits, higher ranks get a text
 * label, and -1 shows the out-of-range text. The touch or minigame variant of each frame follows
 * the ranking type and, for synthetic campaign rankings, the current campaign event type.
 */
using GameManager;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ユーザーランキングの個別セルの表示スクリプト
/// </summary>
public class UserRankingCell : MonoBehaviour
{

  /// <summary>
  /// Face sprite names, picked by CharacterType in SetDataAndView; a character type matching none
  /// of the five leaves the face sprite name as it was.
  /// </summary>
  private const string CHARA_FACE_HARUKA = "ui_std_ic_i_01";
  private const string CHARA_FACE_MIYU = "ui_std_ic_i_02";
  private const string CHARA_FACE_SAKUMI = "ui_std_ic_i_03";
  private const string CHARA_FACE_HIBIKI = "ui_std_ic_i_04";
  private const string CHARA_FACE_KYOKO = "ui_std_ic_i_05";

  /// <summary>
  /// Indexed by DefaultRank - 1, so entry 0 is used for rank 1 and entry 2 for rank 3.
  /// </summary>
  private readonly string[] ARRAY_RANKING_HIGH_ICON_NAME =
  {
    "ui_campaign_h_01",
    "ui_campaign_h_02",
    "ui_campaign_h_03",
  };

  /// <summary>
  /// Indexed directly by rank for ranks 4 to 9; rank 10 uses entry 1 as its first digit and shows a
  /// second digit sprite.
  /// </summary>
  private readonly string[] ARRAY_RANKING_MIDDLE_ICON_NAME =
  {
    "ui_campaign_i_00",
    "ui_campaign_i_01",
    "ui_campaign_i_02",
    "ui_campaign_i_03",
    "ui_campaign_i_04",
    "ui_campaign_i_05",
    "ui_campaign_i_06",
    "ui_campaign_i_07",
    "ui_campaign_i_08",
    "ui_campaign_i_09",
  };

  /// <summary>
  /// NGUI label colour markup: [rrggbb] starts a colour and [-] ends it, and {0} is filled with the
  /// rank or handle name.
  /// </summary>
  private const string FORMAT_RANKING_NORMAL = "[ffce00]{0}[-]";
  private const string FORMAT_RANKING_OUT_RANGE = "[ffce00]圏外[-]";
  private const string FORMAT_HANDLE_NAME = "[000080]{0}[-]";
  private const string FORMAT_HANDLE_NAME_MY = "[FF0000]{0}[-]";
  private const string FORMAT_HANDLE_NAME_NORMAL = "[000080]{0}[-]";
  private const string FORMAT_HANDLE_NAME_HIGH = "[8B0000]{0}[-]";

  // トップ3としての順位枠に描画する境界数
  private const int TOP_RANKING_NO_BORDER = 3;
  // 順位が圏外だった場合の定義
  private const int RANKING_OUT_RANGE = -1;
  // 通常順位かつ順位枠に順位を描画する境界数
  private const int NORMAL_RANKING_NO_BORDER = 10;
  [SerializeField]
  private UISprite charaFaceSprite;
  [SerializeField]
  private UILabel handleNameLabel;
  [SerializeField]
  private CreateGraphicFontNumberObjectForNGUIScript scoreObject;

  [SerializeField]
  private GameObject rankingFormatUpper = null;
  [SerializeField]
  private GameObject rankingFormatNormal = null;
  
  private CharacterType characterKey_;
  private int score_ = 0;
  private int rankNo_ = 0;
  private int defaultRank_ = 0;
  private int playerID_ = 0;

  private string handleName_;
  [SerializeField]
  private GameObject objGridRankNo = null;
  [SerializeField]
  private GameObject objRankNoLabel = null;

  [SerializeField]
  private GameObject objUpperLevelMiniGame = null;
  [SerializeField]
  private GameObject objUpperLevelTouchMode = null;

  [SerializeField]
  private GameObject objNormalLevelMiniGame = null;
  [SerializeField]
  private GameObject objNormalLevelTouchMode = null;

  [SerializeField]
  private UISprite spriteRankingHigh = null;

  public CharacterType CharacterKey
  {
    get
    {
      return this.characterKey_;
    }
  }

  public int Score
  {
    get
    {
      return this.score_;
    }
  }

  public int RankNo
  {
    get
    {
      return this.rankNo_;
    }
  }
  
  public int DefaultRank
  {
    get
    {
      return this.defaultRank_;
    }
  }

  public int PlayerID
  {
    get
    {
      return this.playerID_;
    }
  }

  public string HandleName
  {
    get
    {
      return this.handleName_;
    }
  }

  // Use this for initialization
  private void Start()
  {
  }

  // Update is called once per frame
  private void Update()
  {
  }

  private UserRanking userRanking;

  /// <summary>
  /// Stores every value for the getters, then sets the face, name colour, score, frame layout and
  /// rank badge in that order. Only DefaultRank drives the rank display; rankNo is stored for
  /// RankNo and not used here.
  /// </summary>
  public void SetDataAndView(
    UserRanking ranking,
    CharacterType charaType,
    int rankNo,
    int defaultNo,
    int playerID,
    string handleName,
    int score,
    UserRanking.SortRankingKind sortkind, Scene_Ranking.RankingTypeID typeID)
  {
    userRanking = ranking;

    this.characterKey_ = charaType;
    this.score_ = score;
    this.rankNo_ = rankNo;
    this.defaultRank_ = defaultNo;
    this.playerID_ = playerID;
    this.handleName_ = handleName;

    if (charaType == CharacterType.Haruka)
    {
      this.charaFaceSprite.spriteName = CHARA_FACE_HARUKA;
    }
    else if (charaType == CharacterType.Miyu)
    {
      this.charaFaceSprite.spriteName = CHARA_FACE_MIYU;
    }
    else if (charaType == CharacterType.Sakumi)
    {
      this.charaFaceSprite.spriteName = CHARA_FACE_SAKUMI;
    }
    else if (charaType == CharacterType.Hibiki)
    {
      this.charaFaceSprite.spriteName = CHARA_FACE_HIBIKI;
    }
    else if (charaType == CharacterType.Kyouko)
    {
      this.charaFaceSprite.spriteName = CHARA_FACE_KYOKO;
    }
    // The face sprite is resized after its name changes, as is each rank sprite below.
    CommonCheerleadingSceneScript.ResizeUiSprite(this.charaFaceSprite);
    // In the MyRank sort the current user's row is tested first, so their name stays red even
    // inside the top 10. Example: the user at rank 5 is red in MyRank and dark red in any other
    // sort.
    if (sortkind == UserRanking.SortRankingKind.MyRank)
    {
      // UserId must parse as an int, or int.Parse throws and the row is not filled.
      if (PlayerID == int.Parse(SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.UserId))  // ハンドルネーム赤文字
      {
        this.handleNameLabel.text = string.Format(FORMAT_HANDLE_NAME_MY, this.HandleName);
      }
      else if (this.DefaultRank >= 1 && this.DefaultRank <= NORMAL_RANKING_NO_BORDER)  // ハンドルネーム濃い赤文字
      {
        this.handleNameLabel.text = string.Format(FORMAT_HANDLE_NAME_HIGH, this.HandleName);
      }
      else
      {
        this.handleNameLabel.text = string.Format(FORMAT_HANDLE_NAME, this.HandleName);  // ハンドルネーム青文字
      }
    }
    else
    {
      if (this.DefaultRank >= 1 && this.DefaultRank <= NORMAL_RANKING_NO_BORDER)  // ハンドルネーム濃い赤文字
      {
        this.handleNameLabel.text = string.Format(FORMAT_HANDLE_NAME_HIGH, this.HandleName);
      }
      else
      {
        this.handleNameLabel.text = string.Format(FORMAT_HANDLE_NAME, this.HandleName);  // ハンドルネーム青文字
      }
    }

    this.scoreObject.ValueForInt = score;
    
    // タッチ回数・ スコア (上位3こ)
    if ((this.DefaultRank <= TOP_RANKING_NO_BORDER) && (this.DefaultRank >= 1))
    {
      // Only DefaultRank 1 to 3 gets the upper frame; -1 and ranks above 3 take the normal frame
      // in the else branch.
      this.rankingFormatUpper.SetActive(true);
      this.rankingFormatNormal.SetActive(false);

      // favorite and CpTouch show the touch variant, MinigameScore and CpRungame the minigame
      // variant. CpSynthetic follows the campaign event type, and any other type ID leaves both
      // objects as they were.
      if (typeID == Scene_Ranking.RankingTypeID.favorite || typeID == Scene_Ranking.RankingTypeID.CpTouch)
      {
        objUpperLevelTouchMode.SetActive(true);
        objUpperLevelMiniGame.SetActive(false);
      }
      else if (typeID == Scene_Ranking.RankingTypeID.MinigameScore || typeID == Scene_Ranking.RankingTypeID.CpRungame)
      {
        objUpperLevelTouchMode.SetActive(false);
        objUpperLevelMiniGame.SetActive(true);
      }
      else if(typeID == Scene_Ranking.RankingTypeID.CpSynthetic)
      {
        // A campaign event type other than TouchMode or MiniGame changes neither object.
        if (SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.CommonCampaignParameters.CampaignEventType == CampaignEventKind.TouchMode)
        {
          objUpperLevelTouchMode.SetActive(true);
          objUpperLevelMiniGame.SetActive(false);
        }
        else if (SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.CommonCampaignParameters.CampaignEventType == CampaignEventKind.MiniGame)
        {
          objUpperLevelTouchMode.SetActive(false);
          objUpperLevelMiniGame.SetActive(true);
        }
      }
    }
    else
    {
      // Mirrors the upper-frame branch for the normal frame objects.
      this.rankingFormatUpper.SetActive(false);
      this.rankingFormatNormal.SetActive(true);

      if (typeID == Scene_Ranking.RankingTypeID.favorite || typeID == Scene_Ranking.RankingTypeID.CpTouch)
      {
        objNormalLevelTouchMode.SetActive(true);
        objNormalLevelMiniGame.SetActive(false);
      }
      else if (typeID == Scene_Ranking.RankingTypeID.MinigameScore || typeID == Scene_Ranking.RankingTypeID.CpRungame)
      {
        objNormalLevelTouchMode.SetActive(false);
        objNormalLevelMiniGame.SetActive(true);
      }
      else if (typeID == Scene_Ranking.RankingTypeID.CpSynthetic)
      {
        if (SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.CommonCampaignParameters.CampaignEventType == CampaignEventKind.TouchMode)
        {
          objNormalLevelTouchMode.SetActive(true);
          objNormalLevelMiniGame.SetActive(false);
        }
        else if (SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.CommonCampaignParameters.CampaignEventType == CampaignEventKind.MiniGame)
        {
          objNormalLevelTouchMode.SetActive(false);
          objNormalLevelMiniGame.SetActive(true);
        }
      }
    }
    
    // -1 is tested first because it also satisfies DefaultRank <= 3 and would otherwise reach the
    // top-3 branch. The later branches then split ranks into 1 to 3, 4 to 10 and above 10.
    if (this.DefaultRank == RANKING_OUT_RANGE)
    {
      // 圏外の場合は順位ラベルに圏外と表示する
      this.objGridRankNo.SetActive(false);
      this.objRankNoLabel.SetActive(true);
      this.objRankNoLabel.GetComponent<UILabel>().text = FORMAT_RANKING_OUT_RANGE;
    }
    else if (this.DefaultRank <= TOP_RANKING_NO_BORDER)
    {
      // 順位枠のランキング表示フォーマットを上位にする
      this.rankingFormatUpper.SetActive(true);
      this.rankingFormatNormal.SetActive(false);

      // Example: DefaultRank 2 picks entry 1 of the high-rank icon array.
      this.spriteRankingHigh.spriteName = ARRAY_RANKING_HIGH_ICON_NAME[this.DefaultRank - 1];
      CommonCheerleadingSceneScript.ResizeUiSprite(this.spriteRankingHigh);

      // 順位フォーマットを非表示
      this.objRankNoLabel.SetActive(false);
    }
    else if (this.DefaultRank <= NORMAL_RANKING_NO_BORDER)
    {
      // 順位枠に描画する順位を2桁表示用(10枠)のスプライトに切替える
      this.objGridRankNo.SetActive(true);
      // The grid must contain children named RankNoSpriteFirst and RankNoSpriteSecond, since
      // FindChild looks them up by name.
      UISprite spriteRankNoFirst =
        this.objGridRankNo.transform.FindChild("RankNoSpriteFirst").GetComponent<UISprite>();
      // Rank 10 needs two digits: entry 1 is used as the first digit and the second digit sprite
      // is shown. Rank 7 instead uses entry 7 and hides the second digit.
      if (this.DefaultRank == NORMAL_RANKING_NO_BORDER)
      {
        spriteRankNoFirst.spriteName = ARRAY_RANKING_MIDDLE_ICON_NAME[1];
        this.objGridRankNo.transform.FindChild("RankNoSpriteSecond").gameObject.SetActive(true);
      }
      else
      {
        spriteRankNoFirst.spriteName = ARRAY_RANKING_MIDDLE_ICON_NAME[this.DefaultRank];
        this.objGridRankNo.transform.FindChild("RankNoSpriteSecond").gameObject.SetActive(false);
      }
      CommonCheerleadingSceneScript.ResizeUiSprite(spriteRankNoFirst);
      // Reposition runs after the second digit is toggled so that the grid lays out only the
      // children that are now visible.
      this.objGridRankNo.GetComponent<UIGrid>().Reposition();

      // 順位フォーマットを非表示
      this.objRankNoLabel.SetActive(false);
    }
    else
    {
      // 順位スプライトを非表示にし、順位ラベルを表示
      this.objGridRankNo.SetActive(false);
      // Ranks above 10 are shown as text. Example: rank 25 gives "[ffce00]25[-]".
      this.objRankNoLabel.SetActive(true);

      // 順位枠のランキング表示フォーマットを通常にする
      this.objRankNoLabel.GetComponent<UILabel>().text = string.Format(FORMAT_RANKING_NORMAL, this.DefaultRank);
    }
  }

  // セルをタッチした際に呼ばれる処理
  public void OnClickButton()
  {
    // userRanking is null until SetDataAndView stores it, so a tap on an unfilled cell does
    // nothing.
    if (userRanking != null)
    {
      userRanking.ChangeSceneProfile(this.PlayerID.ToString(),this.HandleName);
    }
  }


}
