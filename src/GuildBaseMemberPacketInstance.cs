/*
 * Reads one guild member's summary (id, nickname, level, rank, last login time and mark index)
 * into plain fields. The static ParseToInstance overloads build a fresh instance and return null
 * when the input is missing or Parse fails. Parse fills the fields from JSON, Clear resets them to
 * defaults, and CopyTo writes them into an existing instance. GuildMemberPacketInstance adds a
 * donation experience value on top.
 */
using SimpleJSON;
using MySql.Data.MySqlClient;

internal class GuildBaseMemberPacketInstance : BaseData
{
    public int m_nLevel = 0;
    public int m_nMarkIndex = 0;
    public long m_lLastLoginTime = 0;
    public string m_strNickName = string.Empty;
    public eGuildMemberRank m_eRank = eGuildMemberRank.TYPE_APPLICATION;

    public GuildBaseMemberPacketInstance() { }
    public static GuildBaseMemberPacketInstance ParseToInstance(string strData)
    {
        if (string.IsNullOrEmpty(strData))
            return null;

        GuildBaseMemberPacketInstance _pInstance = new GuildBaseMemberPacketInstance();
        if (!_pInstance.Parse(strData))
            return null;
        return _pInstance;
    }

    public static GuildBaseMemberPacketInstance ParseToInstance(JSONObject dicData)
    {
        if (null == dicData)
            return null;
        GuildBaseMemberPacketInstance _pInstance = new GuildBaseMemberPacketInstance();
        if (!_pInstance.Parse(dicData))
            return null;
        return _pInstance;
    }

    public override bool Parse(JSONObject dicData)
    {
        if (null == dicData)
            return false;

        UUID = JSONDataStruct.GetDataString(dicData, "UUID");
        m_strNickName = JSONDataStruct.GetDataString(dicData, "NICKNAME");
        m_nLevel = JSONDataStruct.GetDataInt(dicData, "LEVEL");
        // RANK is read as an integer and cast straight to the enum, so a number with no named rank
        // passes through unchanged.
        m_eRank = (eGuildMemberRank)JSONDataStruct.GetDataInt(dicData, "RANK");
        m_lLastLoginTime = JSONDataStruct.GetDataLong(dicData, "LASTLOGINTIME");
        m_nMarkIndex = JSONDataStruct.GetDataInt(dicData, "MARKINDEX");
        return true;
    }

    /// <summary>
    /// UUID is not reset here, so a cleared instance keeps its identity.
    /// </summary>
    public void Clear()
    {
        m_eRank = eGuildMemberRank.TYPE_APPLICATION;
        m_strNickName = string.Empty;
        m_nLevel = 0;
        m_nMarkIndex = 0;
        m_lLastLoginTime = 0;
    }

    public bool CopyTo(GuildBaseMemberPacketInstance other)
    {
        other.UUID = UUID;
        other.m_eRank = m_eRank;
        other.m_strNickName = m_strNickName;
        other.m_nLevel = m_nLevel;
        other.m_eRank = m_eRank;
        other.m_nMarkIndex = m_nMarkIndex;
        other.m_lLastLoginTime = m_lLastLoginTime;
        return true;
    }
}

internal class GuildMemberPacketInstance : GuildBaseMemberPacketInstance
{
    /// <summary>
    /// Parse does not read this field, so it stays 0 unless it is set elsewhere.
    /// </summary>
    public long m_lDonationExp = 0;

    public GuildMemberPacketInstance() { }
}
