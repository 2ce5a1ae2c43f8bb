/*
 * Holds one player's world boss ranking record for the current season and the previous one, and
 * converts it to and from JSON. Every property setter writes only when the value changes, and then
 * calls SetModifier(true), which also raises BaseData's FreshData flag. Score packs the cleared
 * wave and the damage ratio into one float as wave * 100 + ratio. Over a season, CheckAndUpdate
 * keeps the best run, SetRankStatistics fills in rank and percentile, and ResetSeasonStatistics
 * moves the current results into the Prev fields.
 */
using System;
using UnityEngine;
using SimpleJSON;

[Serializable]
public class WorldBossInstance : BaseData, System.IComparable<WorldBossInstance>
{
    /// <summary>
    /// Starts true, so a new instance counts as modified until SetModifier(false) is called.
    /// </summary>
    [NonSerialized] private bool m_bModifier = true;

    [SerializeField] private int m_WorldBossGrade = 0;
    [SerializeField] private int m_WorldBossEpisode = 0;

    [SerializeField] private string m_userUUID = string.Empty;
    [SerializeField] private string m_userNickName = string.Empty;
    [SerializeField] private string m_guildName = string.Empty;
    /// <summary>
    /// -1 marks an unranked record; IsEmpty tests for it, and Clear, SetRankStatistics and
    /// ResetSeasonStatistics put it back.
    /// </summary>
    [SerializeField] protected int m_ranking = -1;
    /// <summary>
    /// The default of 100 goes with Ranking -1 as the unranked pair.
    /// </summary>
    [SerializeField] protected float m_rankingRate = 100.0f;        //	실시간으로 계산 된 백분위 순위
    [SerializeField] private int m_topClearWave = 0;
    [SerializeField] private float m_topDamageRatio = 0.0f;
    [SerializeField] private long m_lastModifiedTime = 0;

    [SerializeField] private int m_prevRanking = -1;
    [SerializeField] private float m_prevRankingRate = 100.0f;      //	지난 시즌 최종 백분위 순위
    [SerializeField] private int m_prevTopClearWave = 0;            //	지난 시즌 최종 클리어 웨이브
    [SerializeField] private float m_prevTopDamageRatio = 0.0f;     //	지난 시즌 최종 데미지 기여도
    [SerializeField] private bool m_seasonRewardExists = false;     //	지난 시즌 보상이 남아있는 Flag

    [SerializeField] private float m_remainBossHP = 0.0f;           //	보스 남은 체력

    /// <summary>
    /// Not serialized and not touched by Parse, CopyTo or Clear; only ParseRepresent fills it.
    /// </summary>
    [NonSerialized]
    private RepresentInstance m_representInfo = new RepresentInstance();
    public WorldBossInstance()
    {
    }

    public bool IsModifier() { return m_bModifier; }
    /// <summary>
    /// Passing false only clears the local flag and leaves FreshData as it was; only true raises
    /// FreshData.
    /// </summary>
    public void SetModifier(bool bModifier)
    {
        m_bModifier = bModifier;
        if (bModifier)
        {
            FreshData = true;
        }
    }

    public string User_UUID
    {
        get { return m_userUUID; }
        // Assigning the value already held does nothing, so it neither marks the record modified
        // nor sets FreshData; all the setters below follow this pattern.
        set { if (value != m_userUUID) { m_userUUID = value; SetModifier(true); } }
    }

    public string UserNickName
    {
        get { return m_userNickName; }
        set { if (value != m_userNickName) { m_userNickName = value; SetModifier(true); } }
    }

    public string GuildName
    {
        get { return m_guildName; }
        set { if (value != m_guildName) { m_guildName = value; SetModifier(true); } }
    }
    public virtual int Ranking
    {
        get { return m_ranking; }
        set { if (value != m_ranking) { m_ranking = value; SetModifier(true); } }
    }

    public virtual float RankingRate
    {
        get { return m_rankingRate; }
        set { if (value != m_rankingRate) { m_rankingRate = value; SetModifier(true); } }
    }

    public int TopClearWave
    {
        get { return m_topClearWave; }
        set { if (value != m_topClearWave) { m_topClearWave = value; SetModifier(true); } }
    }

    public float TopDamageRatio
    {
        get { return m_topDamageRatio; }
        set { if (value != m_topDamageRatio) { m_topDamageRatio = value; SetModifier(true); } }
    }

    public long LastModifiedTime
    {
        get { return m_lastModifiedTime; }
        set { if (value != m_lastModifiedTime) { m_lastModifiedTime = value; SetModifier(true); } }
    }

    public int PrevRanking
    {
        get { return m_prevRanking; }
        set { if (value != m_prevRanking) { m_prevRanking = value; SetModifier(true); } }
    }

    public float PrevRankingRate
    {
        get { return m_prevRankingRate; }
        set { if (value != m_prevRankingRate) { m_prevRankingRate = value; SetModifier(true); } }
    }

    public int PrevTopClearWave
    {
        get { return m_prevTopClearWave; }
        set { if (value != m_prevTopClearWave) { m_prevTopClearWave = value; SetModifier(true); } }
    }

    public float PrevTopDamageRatio
    {
        get { return m_prevTopDamageRatio; }
        set { if (value != m_prevTopDamageRatio) { m_prevTopDamageRatio = value; SetModifier(true); } }
    }

    public bool SeasonRewardExists
    {
        get { return m_seasonRewardExists; }
        set { if (value != m_seasonRewardExists) { m_seasonRewardExists = value; SetModifier(true); } }
    }

    public int SeasonGrade
    {
        get { return m_WorldBossGrade; }
        set { if (value != m_WorldBossGrade) { m_WorldBossGrade = value; SetModifier(true); } }
    }

    public int WorldBossEpisode
    {
        get { return m_WorldBossEpisode; }
        set { if (value != m_WorldBossEpisode) { m_WorldBossEpisode = value; SetModifier(true); } }
    }

    public float RemainBossHP
    {
        get { return m_remainBossHP; }
        set { if (value != m_remainBossHP) { m_remainBossHP = value; SetModifier(true); } }
    }

    public bool IsEmpty { get { return Ranking == -1; } }
    /// <summary>
    /// True once either part of Score is nonzero, for example after CheckAndUpdate records a
    /// cleared wave.
    /// </summary>
    public bool PlayedCurrentSeason { get { return (0 != Score); } }

    public float Score
    {
        // Wave 12 with ratio 37.5 reads as 1237.5, so more cleared waves always outweigh a ratio
        // below 100.
        get { return TopClearWave * 100 + TopDamageRatio; }
        set
        {
            // A negative value is ignored and leaves both parts unchanged.
            if (value < 0.0f)
            {
                return;
            }

            // Convert.ToInt32 throws when the quotient is outside the int range or NaN; in that
            // case the setter returns with both parts left as they were.
            try
            {
                // Flooring keeps the wave from rounding up; e.g. 1237.5
                // gives floor(12.375) = 12, so TopClearWave is 12 and TopDamageRatio is 37.5.
                TopClearWave = Convert.ToInt32(Math.Floor(value / 100.0f));
            }
            catch (Exception)
            {
                return;
            }

            // The remainder uses the TopClearWave that was just stored, so the two parts always
            // add back up to the value that was set.
            TopDamageRatio = value - (TopClearWave * 100);
        }
    }

    public float PrevScore
    {
        get { return PrevTopClearWave * 100 + PrevTopDamageRatio; }
        set
        {
            if (value < 0.0f)
            {
                return;
            }

            try
            {
                // Same unpacking as Score; e.g. 550 gives floor(5.5) = 5 and a ratio of 50.
                PrevTopClearWave = Convert.ToInt32(Math.Floor(value / 100.0f));
            }
            catch (Exception)
            {
                return;
            }

            PrevTopDamageRatio = value - (PrevTopClearWave * 100);
        }
    }

    /// <summary>
    /// Records that are null or have a ranking of 0 or less sort first, and two such records
    /// compare equal; ranked records sort ascending. For example, x at rank 0 and y at rank 3 gives
    /// -1, while ranks 2 and 5 give -1 through CompareTo.
    /// </summary>
    public static int CompareRanking(WorldBossInstance x, WorldBossInstance y)
    {
        if (x == null || 0 >= x.Ranking)
        {
            if (y == null || 0 >= y.Ranking)
            {
                return 0;
            }
            else
            {
                return -1;
            }
        }
        else if (y == null || 0 >= y.Ranking)
        {
            return 1;
        }

        return x.Ranking.CompareTo(y.Ranking);
    }

    //	For Sorting
    public int CompareTo(WorldBossInstance other)
    {
        if (other == null)
        {
            return 1;
        }

        // Sorts ascending by Score, and a null other counts as smaller. When scores tie, the
        // comparison is reversed on Ranking: this at rank 5 against other at rank 2 gives
        // 2.CompareTo(5) = -1, so the larger rank number sorts first.
        int scoreResult = Score.CompareTo(other.Score);

        if (scoreResult == 0)
        {
            return other.Ranking.CompareTo(Ranking);
        }
        else
        {
            return scoreResult;
        }
    }

    /// <summary>
    /// Returns null for a null or empty string, or when BaseData's Parse(string) reports false;
    /// otherwise it returns a new instance.
    /// </summary>
    public static WorldBossInstance ParseToInstance(string strData)
    {
        if (String.IsNullOrEmpty(strData) == true)
        {
            return null;
        }

        WorldBossInstance pkWorldBossInstance = new WorldBossInstance();
        if (pkWorldBossInstance.Parse(strData) == false)
        {
            return null;
        }

        return pkWorldBossInstance;
    }

    public static WorldBossInstance ParseToInstance(JSONObject dicData)
    {
        if (null == dicData)
        {
            return null;
        }

        WorldBossInstance pkWorldBossInstance = new WorldBossInstance();
        if (pkWorldBossInstance.Parse(dicData) == false)
        {
            return null;
        }

        return pkWorldBossInstance;
    }

    /// <summary>
    /// Writes every field through its property, so each value that changes marks the record
    /// modified. The JSON key REMAIN_BOSS_HP_PER feeds RemainBossHP. RepresentInfo is left
    /// unchanged.
    /// </summary>
    public override bool Parse(JSONObject dicData)
    {
        if (null == dicData)
        {
            return false;
        }

        UUID = JSONDataStruct.GetDataString(dicData, "UUID");
        User_UUID = JSONDataStruct.GetDataString(dicData, "USER_UUID");
        UserNickName = JSONDataStruct.GetDataString(dicData, "NICKNAME");
        GuildName = JSONDataStruct.GetDataString(dicData, "GUILD_NAME");
        Ranking = JSONDataStruct.GetDataInt(dicData, "RANKING");
        RankingRate = JSONDataStruct.GetDataFloat(dicData, "RANKING_RATE");
        TopClearWave = JSONDataStruct.GetDataInt(dicData, "TOP_CLEAR_WAVE");
        TopDamageRatio = JSONDataStruct.GetDataFloat(dicData, "TOP_DAMAGE_RATIO");
        LastModifiedTime = JSONDataStruct.GetDataLong(dicData, "LAST_MODIFIED_TIME");
        PrevRanking = JSONDataStruct.GetDataInt(dicData, "PREV_RANKING");
        PrevRankingRate = JSONDataStruct.GetDataFloat(dicData, "PREV_RANKING_RATE");
        PrevTopClearWave = JSONDataStruct.GetDataInt(dicData, "PREV_TOP_CLEAR_WAVE");
        PrevTopDamageRatio = JSONDataStruct.GetDataFloat(dicData, "PREV_TOP_DAMAGE_RATIO");
        SeasonRewardExists = JSONDataStruct.GetDataBool(dicData, "SEASON_REWARD_EXISTS");

        SeasonGrade = JSONDataStruct.GetDataInt(dicData, "SEASON_GRADE");
        WorldBossEpisode = JSONDataStruct.GetDataInt(dicData, "WORLD_BOSS_EPISODE");
        RemainBossHP = JSONDataStruct.GetDataFloat(dicData, "REMAIN_BOSS_HP_PER");

        return true;
    }

    /// <summary>
    /// Restores the field defaults but keeps UUID and User_UUID, so the record still identifies its
    /// owner.
    /// </summary>
    public void Clear()
    {
        UserNickName = string.Empty;
        GuildName = string.Empty;
        Ranking = -1;
        RankingRate = 100.0f;
        TopClearWave = 0;
        TopDamageRatio = 0.0f;
        LastModifiedTime = 0;
        PrevRanking = -1;
        PrevRankingRate = 100.0f;
        PrevTopClearWave = 0;
        PrevTopDamageRatio = 0.0f;
        SeasonRewardExists = false;

        SeasonGrade = 0;
        WorldBossEpisode = 0;
        RemainBossHP = 0.0f;
    }

    /// <summary>
    /// Copies every value except User_UUID and RepresentInfo, but does copy UUID; it returns false
    /// only when other is null.
    /// </summary>
    public bool CopyTo(WorldBossInstance other)
    {
        if (other == null)
        {
            return false;
        }

        other.UUID = UUID;
        other.UserNickName = UserNickName;
        other.GuildName = GuildName;
        other.Ranking = Ranking;
        other.RankingRate = RankingRate;
        other.TopClearWave = TopClearWave;
        other.TopDamageRatio = TopDamageRatio;
        other.LastModifiedTime = LastModifiedTime;
        other.PrevRanking = PrevRanking;
        other.PrevRankingRate = PrevRankingRate;
        other.PrevTopClearWave = PrevTopClearWave;
        other.PrevTopDamageRatio = PrevTopDamageRatio;
        other.SeasonRewardExists = SeasonRewardExists;

        other.SeasonGrade = SeasonGrade;
        other.WorldBossEpisode = WorldBossEpisode;
        other.RemainBossHP = RemainBossHP;

        return true;
    }

    /// <summary>
    /// The temporary JSONObject is disposed once it has been turned into a string.
    /// </summary>
    public override string ToString()
    {
        JSONObject jsonData = ToDictionary();
        string strResult = jsonData.ToString();
        jsonData.Dispose();
        return strResult;
    }

    /// <summary>
    /// Uses the same keys that Parse reads, so Parse(ToDictionary()) restores the same values,
    /// apart from RepresentInfo.
    /// </summary>
    public override JSONObject ToDictionary()
    {
        JSONObject dicData = JSONDataStruct.MakeDictionary();

        dicData["UUID"] = UUID;
        dicData["USER_UUID"] = User_UUID;
        dicData["NICKNAME"] = UserNickName;
        dicData["GUILD_NAME"] = GuildName;
        dicData["RANKING"] = Ranking;
        dicData["RANKING_RATE"] = RankingRate;
        dicData["TOP_CLEAR_WAVE"] = TopClearWave;
        dicData["TOP_DAMAGE_RATIO"] = TopDamageRatio;
        dicData["LAST_MODIFIED_TIME"] = LastModifiedTime;
        dicData["PREV_RANKING"] = PrevRanking;
        dicData["PREV_RANKING_RATE"] = PrevRankingRate;
        dicData["PREV_TOP_CLEAR_WAVE"] = PrevTopClearWave;
        dicData["PREV_TOP_DAMAGE_RATIO"] = PrevTopDamageRatio;
        dicData["SEASON_REWARD_EXISTS"] = SeasonRewardExists;

        dicData["SEASON_GRADE"] = SeasonGrade;
        dicData["WORLD_BOSS_EPISODE"] = WorldBossEpisode;
        dicData["REMAIN_BOSS_HP_PER"] = RemainBossHP;

        return dicData;
    }

    /// <summary>
    /// Embeds the representInfo passed in, not this record's own m_representInfo; a null argument
    /// leaves out the REPRESENT_INFO key.
    /// </summary>
    public JSONObject ToDictionaryRepresent(RepresentInstance representInfo)
    {
        JSONObject dicData = ToDictionary();

        if(representInfo != null)
        {
            dicData["REPRESENT_INFO"] = representInfo.ToDictionary();
        }

        return dicData;
    }

    /// <summary>
    /// currentWave is the wave being played, so only currentWave - 1 waves count as cleared. A run
    /// replaces the best when it clears more waves, or the same number with a higher ratio. For
    /// example, with a best of wave 4 at 20, (5, 30.0) updates because 4 equals 4 and 20 is less
    /// than 30, while (4, 99.0) does not because 3 is less than 4.
    /// </summary>
    public bool CheckAndUpdate(int currentWave, float damageRatio)
    {
        int completedWave = currentWave - 1;

        if (TopClearWave < completedWave || (TopClearWave == completedWave && TopDamageRatio < damageRatio))
        {
            TopClearWave = completedWave;
            TopDamageRatio = damageRatio;
            return true;
        }

        return false;
    }

    /// <summary>
    /// A user count of zero or less leaves the record unchanged. A ranking of 0 resets it to
    /// unranked. Otherwise the rate is (ranking - 1) / count * 100: rank 1 of 200 gives 0, and rank
    /// 51 of 200 gives 25.
    /// </summary>
    public void SetRankStatistics(int ranking, int maxWorldBossUserCount)
    {
        if (0 >= maxWorldBossUserCount)
        {
            return;
        }

        if (0 == ranking)
        {
            Ranking = -1;
            RankingRate = 100.0f;
        }
        else
        {
            Ranking = ranking;
            RankingRate = (float)(ranking - 1) / (float)maxWorldBossUserCount * 100.0f;
        }
    }

    /// <summary>
    /// The Prev fields are copied before the current ones are cleared; doing it the other way round
    /// would archive only the defaults. SeasonGrade, WorldBossEpisode and LastModifiedTime are
    /// kept, and SeasonRewardExists is set true so the archived results can be claimed.
    /// </summary>
    public void ResetSeasonStatistics()
    {
        PrevTopClearWave = TopClearWave;
        PrevTopDamageRatio = TopDamageRatio;
        PrevRanking = Ranking;
        PrevRankingRate = RankingRate;

        Ranking = -1;
        RankingRate = 100.0f;
        TopDamageRatio = 0.0f;
        TopClearWave = 0;
        RemainBossHP = 0.0f;
        SeasonRewardExists = true;
    }

    public RepresentInstance RepresentInfo
    {
        get { return m_representInfo; }
    }

    /// <summary>
    /// Returns null for null input or when ParseRepresent fails.
    /// </summary>
    public static WorldBossInstance ParseToInstanceRepresent(JSONObject dicData)
    {
        if (null == dicData)
        {
            return null;
        }

        WorldBossInstance pkWorldBossInstance = new WorldBossInstance();

        if (pkWorldBossInstance.ParseRepresent(dicData) == false)
        {
            return null;
        }

        return pkWorldBossInstance;
    }

    /// <summary>
    /// Represent info is parsed only after the base fields parse successfully, so a null dictionary
    /// returns false without touching m_representInfo.
    /// </summary>
    public bool ParseRepresent(JSONObject dicData)
    {
        if (Parse(dicData) == false)
        {
            return false;
        }

        m_representInfo.Parse(JSONDataStruct.GetDataObject<JSONObject>(dicData, "REPRESENT_INFO"));

        return true;
    }
}
