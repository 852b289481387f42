/// <summary>
/// Carries the same five ranking values as the component version, but as a plain C# object rather
/// than a MonoBehaviour, so it can be created with new without attaching it to a scene object. Each
/// property passes its field through unchanged.
/// </summary>
public class CampaginRankingUserInfoWorkScript {

    int rankNo;

    int playerId;

    string handleNameRanking;

    int point;

    int defaultRank;
    /// <summary>
    /// 貢献度順位
    /// </summary>
    public int RankNo
    {
        get { return rankNo; }
        set { rankNo = value; }
    }


    /// <summary>
    /// プレイヤーID
    /// </summary>
    public int PlayerId
    {
        get { return playerId; }
        set { playerId = value; }
    }

    /// <summary>
    /// ランキングハンドルネーム
    /// </summary>
    public string HandleNameRanking
    {
        // Returns null until assigned, while the int properties read 0 until set.
        get { return handleNameRanking; }
        set { handleNameRanking = value; }
    }

    /// <summary>
    /// 貢献度
    /// </summary>
    public int Point
    {
        get { return point; }
        set { point = value; }
    }

    /// <summary>
    /// キャンペーン実施前の順位
    /// </summary>
    public int DefaultRank
    {
        get { return defaultRank; }
        set { defaultRank = value; }
    }

}
