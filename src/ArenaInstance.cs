/*
 * Holds one player's arena statistics and serializes them to and from SimpleJSON: identity, win
 * and loss counts, current and previous season ranking, scores and streaks. Each property setter
 * calls SetModifier(true) only when the value changes, and SetModifier(true) also raises
 * FreshData. The battle and ranking helpers update the counters and cap streaks with a template
 * value. ResetSeasonStatistics rolls the current season into the previous-season fields and looks
 * up a reset score from the ranking table. CompareTo orders by arena score and then ranking, and
 * the represent variants add an optional REPRESENT_INFO section on top of the normal fields.
 */
using UnityEngine;
using SimpleJSON;

[System.Serializable]
public class ArenaInstance : BaseData, System.IComparable<ArenaInstance>
{
    [SerializeField]
    private string m_userNickName = string.Empty;           // 닉네임
    [SerializeField]
    private string m_guildName = string.Empty;              // 길드명
    [SerializeField]
    private int m_totalBattleCount = 0;                     // 총횟수
    [SerializeField]
    private int m_winCount = 0;                             // 승리
    [SerializeField]
    private int m_loseCount = 0;                            // 패배
    /// <summary>
    /// Starts at -1, and Clear and ResetSeasonStatistics set it back to -1. CompareRanking treats
    /// any value of 0 or below as unranked.
    /// </summary>
    [SerializeField]
    protected int m_currSeasonRanking = -1;                   // 랭킹 현재 시즌
    /// <summary>
    /// A percentage that starts at 100; SetRankStatistics derives it from the rank position.
    /// </summary>
    [SerializeField]
    protected float m_currSeasonRankingRate = 100f;                // 랭킹 백분위 : 현재 시즌
    [SerializeField]
    private bool m_currSeasonPlay = false;                  // 현재 시즌에 플레이 유무. 현재 시즌의 최초 1회 플레이시에만 true.
    [SerializeField]
    private float m_prevSeasonArenaScore = 0;               // 이전 시즌 아레나 점수
    [SerializeField]
    private int m_prevSeasonRanking = -1;                   // 랭킹 - 이전 시즌
    [SerializeField]
    private float m_prevSeasonRankingRate = 100f;                // 랭킹 백분위 - 이전 시즌
    [SerializeField]
    private bool m_seasonRewardExists = false;              // 시즌 보상 유무        
    [SerializeField]
    private float m_ladderPoint = 0;                        // 사다리 포인트
    [SerializeField]
    private float m_arenaScore = 0;                         // 아레나 점수
    [SerializeField]
    private int m_winningStreakCount = 0;                   // 연승횟수
    [SerializeField]
    private int m_losingStreakCount = 0;                    // 연패횟수

    /// <summary>
    /// Initialized from DateTime.Now.Ticks, so a new instance carries its local creation time in
    /// 100-nanosecond ticks. ResetSeasonStatistics stamps the field the same way.
    /// </summary>
    [SerializeField]
    private long m_lastModifiedTime = System.DateTime.Now.Ticks;   // 최근 갱신 시각

    private bool m_bModifier = true;

    #region Property

    public string UserNickName {
        get { return m_userNickName; }
        set {
            if (value != m_userNickName)
            {
                m_userNickName = value;
                SetModifier(true);
            }
        }
    }

    public string GuildName
    {
        get { return m_guildName; }
        set
        {
            if (value != m_guildName)
            {
                m_guildName = value;
                SetModifier(true);
            }
        }
    }

    public int TotalBattleCount
    {
        get { return m_totalBattleCount; }
        set
        {
            if (value != m_totalBattleCount)
            {
                m_totalBattleCount = value;
                SetModifier(true); 
            }
        }
    }
    public int WinCount
    {
        get { return m_winCount; }
        set
        {
            if (value != m_winCount)
            {
                m_winCount = value;
                SetModifier(true);
            }
        }
    }
    public int LoseCount
    {
        get { return m_loseCount; }
        set
        {
            if (value != m_loseCount)
            {
                m_loseCount = value;
                SetModifier(true);
            }
        }
    }

    /// <summary>
    /// The property is virtual, and CopyTo, ToDictionary and CompareTo all read it through the
    /// property rather than the field.
    /// </summary>
    public virtual int Ranking
    {
        get { return m_currSeasonRanking; }
        set
        {
            if (value != m_currSeasonRanking)
            {
                m_currSeasonRanking = value;
                SetModifier(true);
            }
        }
    }
    public virtual float RankingRate
    {
        get { return m_currSeasonRankingRate; }
        set
        {
            if (value != m_currSeasonRankingRate)
            {
                m_currSeasonRankingRate = value;
                SetModifier(true);
            }
        }
    }

    public bool CurrentSeasonPlay
    {
        get { return m_currSeasonPlay; }
        set
        {
            if (value != m_currSeasonPlay)
            {
                m_currSeasonPlay = value;
                SetModifier(true);
            }
        }
    }

    public float PrevSeasonArenaScore
    {
        get { return m_prevSeasonArenaScore; }
        set
        {
            if (value != m_prevSeasonArenaScore)
            {
                m_prevSeasonArenaScore = value;
                SetModifier(true);
            }
        }
    }

    public int PrevSeasonRanking
    {
        get { return m_prevSeasonRanking; }
        set
        {
            if (value != m_prevSeasonRanking)
            {
                m_prevSeasonRanking = value;
                SetModifier(true);
            }
        }
    }
    public float PrevSeasonRankingRate
    {
        get { return m_prevSeasonRankingRate; }
        set
        {
            if (value != m_prevSeasonRankingRate)
            {
                m_prevSeasonRankingRate = value;
                SetModifier(true);
            }
        }
    }

    public bool SeasonRewardExists
    {
        get { return m_seasonRewardExists; }
        set
        {
            if (value != m_seasonRewardExists)
            {
                m_seasonRewardExists = value;
                SetModifier(true);
            }
        }
    }

    public float LadderPoint
    {
        get { return m_ladderPoint; }
        set
        {
            if (value != m_ladderPoint)
            {
                m_ladderPoint = value;
                SetModifier(true);
            }
        }
    }

    public float ArenaScore
    {
        get { return m_arenaScore; }
        set
        {
            if (value != m_arenaScore)
            {
                m_arenaScore = value;
                SetModifier(true);
            }
        }
    }

    public int WinningStreakCount
    {
        get { return m_winningStreakCount; }
        set
        {
            if (value != m_winningStreakCount)
            {
                m_winningStreakCount = value;
                SetModifier(true);
            }
        }
    }
    public int LosingStreakCount
    {
        get { return m_losingStreakCount; }
        set
        {
            if (value != m_losingStreakCount)
            {
                m_losingStreakCount = value;
                SetModifier(true);
            }
        }
    }

    public long LastModifiedTime
    {
        get { return m_lastModifiedTime; }
        set
        {
            if (value != m_lastModifiedTime)
            {
                m_lastModifiedTime = value;
                SetModifier(true);
            }
        }
    }

    #endregion

    #region virtual Function

    public bool IsModifier()
    {
        // Reports only this object's own flag, which starts true.
        return m_bModifier;
    }

    /// <summary>
    /// SetModifier
    /// </summary>
    /// <param name="bModifier"></param>
    public void SetModifier(bool bModifier)
    {
        m_bModifier = bModifier;
        // Clearing the flag leaves FreshData unchanged.
        if (bModifier == true)
            FreshData = true;
    }

    public bool IsEmpty
    {
        get
        {
            bool bEmpty = true;
            // A player counts as empty when the nickname is null or "". bEmpty is a constant true
            // used for the comparison.
            return bEmpty == string.IsNullOrEmpty(UserNickName);
        }
    }

    public bool IsFirstUser
    {
        get
        {
            // A player with zero recorded battles counts as new. SetBattleStatistics is what
            // raises TotalBattleCount.
            return (0 == TotalBattleCount);
        }
    }

    public bool CopyTo(ArenaInstance other, bool bCopyUUID = false)
    {
        if (other == null)
        {
            return false;
        }

        // UUID is copied only on request; SetData in the history code passes true.
        if (bCopyUUID)
        {
            other.UUID                   = UUID;
        }

        // Most fields are written through the target's setters, so the target marks itself
        // modified only for values that differ. PrevSeasonArenaScore goes directly into its field,
        // and RepresentInfo is not copied.
        other.UserNickName               = UserNickName;
        other.GuildName                  = GuildName;
        other.TotalBattleCount           = TotalBattleCount;
        other.WinCount                   = WinCount;
        other.LoseCount                  = LoseCount;
        other.Ranking                    = Ranking;
        other.RankingRate                = RankingRate;

        other.CurrentSeasonPlay          = CurrentSeasonPlay;
        other.m_prevSeasonArenaScore     = PrevSeasonArenaScore;
        other.PrevSeasonRanking          = PrevSeasonRanking;
        other.PrevSeasonRankingRate      = PrevSeasonRankingRate;
        other.SeasonRewardExists         = SeasonRewardExists;
        other.LadderPoint                = LadderPoint;
        other.ArenaScore                 = ArenaScore;
        other.WinningStreakCount         = WinningStreakCount;
        other.LosingStreakCount          = LosingStreakCount;
        other.LastModifiedTime = LastModifiedTime;

        return true;
    }

    public override string ToString()
    {
        var dic = ToDictionary();
        // The JSON text is taken before Dispose, so the returned string survives disposal of the
        // dictionary.
        var serializeData = dic.ToString();
        dic.Dispose();
        return serializeData;
    }

    public override JSONObject ToDictionary()
    {
        var dicData = JSONDataStruct.MakeDictionary();

        // UUID is written under USER_UUID, the same key Parse reads it from.
        dicData["USER_UUID"]             = UUID;
        dicData["NICKNAME"]              = UserNickName;
        dicData["GUILD_NAME"]            = GuildName;
        dicData["TOTAL_BATTLE_COUNT"]    = TotalBattleCount;
        dicData["WIN_COUNT"]             = WinCount;
        dicData["LOSE_COUNT"]            = LoseCount;
        dicData["RANKING"]               = Ranking;
        dicData["RANKING_RATE"]          = RankingRate;
        dicData["CURRENT_SEASON_PLAY"] = CurrentSeasonPlay;
        dicData["PREV_SEASON_ARENA_SCORE"] = PrevSeasonArenaScore;
        dicData["PREV_SEASON_RANKING"] = PrevSeasonRanking;
        dicData["PREV_SEASON_RANKING_RATE"] = PrevSeasonRankingRate;
        dicData["SEASON_REWARD_EXISTS"] = SeasonRewardExists;
        dicData["LADDER_POINT"] = LadderPoint;
        dicData["ARENA_SCORE"] = ArenaScore;
        dicData["WINNING_STREAK_COUNT"] = WinningStreakCount;
        dicData["LOSING_STREAK_COUNT"] = LosingStreakCount;
        dicData["LAST_MODIFIED_TIME"] = LastModifiedTime;

        return dicData;
    }

    /// <param name="dicData"></param>
    public override bool Parse(SimpleJSON.JSONObject dicData)
    {
        if (null == dicData)
        {
            return false;
        }

        // A non-null object always succeeds. Each field is assigned through its setter, so only
        // changed values mark the instance modified.
        UUID = JSONDataStruct.GetDataString(dicData, "USER_UUID");
        UserNickName = JSONDataStruct.GetDataString(dicData, "NICKNAME");
        GuildName = JSONDataStruct.GetDataString(dicData, "GUILD_NAME");
        TotalBattleCount = JSONDataStruct.GetDataInt(dicData, "TOTAL_BATTLE_COUNT");
        WinCount = JSONDataStruct.GetDataInt(dicData, "WIN_COUNT");
        LoseCount = JSONDataStruct.GetDataInt(dicData, "LOSE_COUNT");
        Ranking = JSONDataStruct.GetDataInt(dicData, "RANKING");
        RankingRate = JSONDataStruct.GetDataFloat(dicData, "RANKING_RATE");
        CurrentSeasonPlay = JSONDataStruct.GetDataBool(dicData, "CURRENT_SEASON_PLAY");
        PrevSeasonArenaScore = JSONDataStruct.GetDataFloat(dicData, "PREV_SEASON_ARENA_SCORE");
        PrevSeasonRanking = JSONDataStruct.GetDataInt(dicData, "PREV_SEASON_RANKING");
        PrevSeasonRankingRate = JSONDataStruct.GetDataFloat(dicData, "PREV_SEASON_RANKING_RATE");
        SeasonRewardExists = JSONDataStruct.GetDataBool(dicData, "SEASON_REWARD_EXISTS");
        LadderPoint = JSONDataStruct.GetDataFloat(dicData, "LADDER_POINT");
        ArenaScore = JSONDataStruct.GetDataFloat(dicData, "ARENA_SCORE");
        WinningStreakCount = JSONDataStruct.GetDataInt(dicData, "WINNING_STREAK_COUNT");
        LosingStreakCount = JSONDataStruct.GetDataInt(dicData, "LOSING_STREAK_COUNT");
        LastModifiedTime = JSONDataStruct.GetDataLong(dicData, "LAST_MODIFIED_TIME");

        return true;
    }

    /// <param name="strData"></param>
    public static ArenaInstance ParseToInstance(string strData) 
    {
        if (string.IsNullOrEmpty(strData))
        {
            return null;
        }

        var arenaInstance = new ArenaInstance();
        // Uses the string overload of Parse inherited from BaseData.
        if(false == arenaInstance.Parse(strData))
        {
            return null;
        }

        return arenaInstance;
    }

    /// <param name="dicData"></param>
    public static ArenaInstance ParseToInstance(JSONObject dicData) 
    {
        if (null == dicData)
            return null;

        var arenaInstance = new ArenaInstance();

        if (false == arenaInstance.Parse(dicData))
            return null;

        return arenaInstance;
    }

    #endregion

    #region IComparable
    /// <param name="other"></param>
    public int CompareTo(ArenaInstance other)
    {
        // A null other counts as smaller than this instance.
        if (other == null)
            return 1;

        // A higher score compares greater. On a tie the ranking comparison is reversed, so the
        // smaller ranking number compares greater: with equal scores, this at ranking 3 and other
        // at 5 gives 5.CompareTo(3) = 1.
        int nCompareResult = ArenaScore.CompareTo(other.ArenaScore);
        if (nCompareResult == 0)
        {
            // 기존처럼 점수가 같다면??
            // 랭킹으로 비교
            return other.Ranking.CompareTo(Ranking);
        }

        return nCompareResult;
    }

    public static int CompareRanking(ArenaTeamInstance x, ArenaTeamInstance y)
    {
        // A null team or a ranking of 0 or below counts as unranked and sorts before any ranked
        // team, and two unranked teams compare equal. For example, x at 0 and y at 4 returns -1,
        // and x at 2 and y at 4 returns 2.CompareTo(4) = -1.
        if (x == null || 0 >= x.ArenaInfo.Ranking)
        {
            if (y == null || 0 >= y.ArenaInfo.Ranking)
            {
                return 0;
            }
            else
            {
                return -1;
            }
        }

        if (y == null || 0 >= y.ArenaInfo.Ranking)
        {
            return 1;
        }
        else
        {
            return x.ArenaInfo.Ranking.CompareTo(y.ArenaInfo.Ranking);
        }
    }
    #endregion

    public void Clear()
    {
        // Restores the field initial values except LastModifiedTime, which becomes 0 rather than
        // the current time. UUID and RepresentInfo are not touched.
        UserNickName = string.Empty;
        GuildName = string.Empty;
        TotalBattleCount = 0;
        WinCount = 0;
        LoseCount = 0;
        Ranking = -1;
        RankingRate = 100;
        CurrentSeasonPlay = false;
        PrevSeasonArenaScore = 0;
        PrevSeasonRanking = -1;
        PrevSeasonRankingRate = 100;
        SeasonRewardExists = false;
        LadderPoint = 0;
        ArenaScore = 0;
        WinningStreakCount = 0;
        LosingStreakCount = 0;
        LastModifiedTime = 0;
    }

    /// <summary>
    /// [NonSerialized] keeps this out of field serialization, and ToDictionary does not write it;
    /// only ParseRepresent fills it.
    /// </summary>
    [System.NonSerialized]
    private RepresentInstance m_representInfo = new RepresentInstance();

    public RepresentInstance RepresentInfo
    {
        get { return m_representInfo; }
    }

    /// <param name="dicData"></param>
    public static ArenaInstance ParseToInstanceRepresent(JSONObject dicData)
    {
        if (null == dicData)
            return null;

        var arenaInstance = new ArenaInstance();

        // ParseRepresent runs the normal Parse first, so this fails under the same conditions as
        // ParseToInstance.
        if (false == arenaInstance.ParseRepresent(dicData))
            return null;

        return arenaInstance;
    }

    /// <summary>
    /// 배틀 통계 정보 셋팅
    /// </summary>
    /// <param name="bWin">승리 여부</param>
    public void SetBattleStatistics(bool bWin)
    {
        // Each call counts exactly one battle. A win raises WinCount and the winning streak and
        // zeroes the losing streak, and a loss does the reverse.
        if (bWin)
        {
            IncreaseWinningStreakCount();

            WinCount++;
        }
        else
        {
            IncreaseLosingStreakCount();

            LoseCount++;
        }

        TotalBattleCount++;
    }

    /// <summary>
    /// 연승 증가
    /// </summary>
    private void IncreaseWinningStreakCount()
    {
        // MAX_SUCCESSIVE from the arena template caps the streak. With a cap of 5, a streak
        // already at 5 stays 5, while the losing streak still drops to 0.
        var maxCount = BaseManager<ArenaTemplateManager>.Instance.ArenaFactorData.MAX_SUCCESSIVE;

        WinningStreakCount = Mathf.Min(WinningStreakCount + 1, maxCount);
        LosingStreakCount = 0;
    }

    /// <summary>
    /// 연패 증가
    /// </summary>
    private void IncreaseLosingStreakCount()
    {
        // The same cap applies to losing streaks, and any winning streak is reset to 0.
        var maxCount = BaseManager<ArenaTemplateManager>.Instance.ArenaFactorData.MAX_SUCCESSIVE;

        LosingStreakCount = Mathf.Min(LosingStreakCount + 1, maxCount);
        WinningStreakCount = 0;
    }

    /// <summary>
    /// 순위와 백분위 값 셋팅
    /// </summary>
    /// <param name="ranking"></param>
    /// <param name="maxArenaUserCount"></param>
    public void SetRankStatistics(int ranking, int maxArenaUserCount)
    {
        // A population of zero or below leaves both values unchanged, which also keeps the
        // division below from dividing by zero.
        if (0 >= maxArenaUserCount)
        {
            return;
        }

        // Ranking 0 sets both the ranking and the rate to 0 instead of computing a rate.
        if(0 == ranking)
        {
            Ranking = 0;
            RankingRate = 0;
        }
        else
        {
            Ranking = ranking;
            // The rate is the share of players ranked above this one: ranking 1 of 200 gives 0,
            // and ranking 51 of 200 gives 50 / 200 * 100 = 25.
            RankingRate = ((float)(ranking - 1) / maxArenaUserCount) * 100f;
        }
    }

    /// <summary>
    /// 시즌 초기화
    /// </summary>
    public void ResetSeasonStatistics()
    {
        // Only a player who played this season has the season archived and the counters reset.
        // TotalBattleCount is kept on both paths.
        if (CurrentSeasonPlay)
        {
            PrevSeasonArenaScore = ArenaScore;
            PrevSeasonRanking = Ranking;
            PrevSeasonRankingRate = RankingRate;

            Ranking = -1;
            LosingStreakCount = WinningStreakCount = LoseCount = WinCount = 0;
            RankingRate = 100;

            // ResetArenaScore runs while CurrentSeasonPlay is still true, so it grades from the
            // values just archived without the one-grade drop. Moving the CurrentSeasonPlay =
            // false line above this call would lower the grade.
            ResetArenaScore();

            CurrentSeasonPlay = false;
            SeasonRewardExists = true;
        }
        else
        {
            // A player who did not play keeps the archived previous-season values and gets the
            // reset score of one grade lower.
            ResetArenaScore();
        }
        
        // Both paths stamp the time with local DateTime ticks.
        LastModifiedTime = System.DateTime.Now.Ticks;
    }

    /// <summary>
    /// 아레나 스코어 리셋
    /// </summary>
    private void ResetArenaScore()
    {
        var arenaTable = BaseManager<ContentsTemplateManager>.Instance.GetArenaRankingData();
        // When the ranking table is missing, or has no data for the grade, ArenaScore stays as it
        // was.
        if (arenaTable == null)
            return;

        var nLevel = arenaTable.GetArenaGrade(PrevSeasonArenaScore, PrevSeasonRanking);
        // The grade drops by one with a floor of 1. For example, grade 4 becomes 3, while grade 1
        // or 0 gives Mathf.Max(1, ...) = 1.
        if (false == CurrentSeasonPlay)
            nLevel = Mathf.Max(1, nLevel - 1);

        var data = arenaTable.GetRankingDataInfo(nLevel);
        if (data == null)
            return;

        // ArenaScore becomes that grade's RESET_SCORE.
        ArenaScore = data.RESET_SCORE;
    }

    /// <param name="dicData"></param>
    public bool ParseRepresent(JSONObject dicData)
    {
        if (false == Parse(dicData))
        {
            return false;
        }

        // When the value is not a JSONObject the cast gives null, and that is passed on to
        // RepresentInstance.Parse. Its result is ignored, so the method still reports success.
        var elem = JSONDataStruct.GetDataObject(dicData, "REPRESENT_INFO") as JSONObject;

        m_representInfo.Parse(elem);

        return true;
    }

    public JSONObject ToDictionaryRepresent(RepresentInstance representInfo)
    {
        var dicData = ToDictionary();
        // REPRESENT_INFO comes from the argument, not from this instance's RepresentInfo. A null
        // argument produces the plain dictionary.
        if (representInfo != null)
        {
            dicData["REPRESENT_INFO"] = representInfo.ToDictionary();
        }

        return dicData;
    }
}
