/*
 * Holds guild data that moves between JSON and in-memory state. The member, member-detail and
 * reference types build JSON dictionaries, and their ToString renders that dictionary and then
 * disposes it. GuildInstanceInfo is the mutable guild record. Its property setters raise the
 * general dirty flag only when a value actually changes, and the parse methods write through those
 * setters. Mutators such as AddGuildExp, LevelUpSkill and AddNewJournal update state and raise the
 * matching flag. The Make...Packet methods assemble outbound packets and pull member counts,
 * levels and member lists from the GuildManager and GuildMemberManager singletons.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;

public class GuildMeberPacketSTOC : BaseData
{
    public GuildMeberPacketSTOC()
    {
    }

    public string userUUID = string.Empty;
    public string nickName = string.Empty;
    public eGuildMemberType MemberType;
    public eGuildMemberRank Rank = eGuildMemberRank.TYPE_NONE;
    public float DonateExp;
    public int RemainedDonationCount;
    public eGuildQuitReason Reason;
    public RepresentInstance RepresentInfo = new RepresentInstance();
    public List<GuildMemberAlert> alertList = new List<GuildMemberAlert>();
    public int ShrinePoint;
    
    /// <summary>
    /// ToDictionary builds a new dictionary on every call, so disposing it after rendering does not
    /// touch anything a caller holds.
    /// </summary>
    public override string ToString()
    {
        JSONObject data = ToDictionary();
        string strData = data.ToString();
        data.Dispose();
        return strData;
    }
    
    /// <summary>
    /// Each field goes under an upper-case key, and enums are sent as their int values. DonateExp
    /// is cast to long, so any fraction is dropped: 12.9 is sent as 12. The alerts become a nested
    /// array, which is empty when alertList has no entries.
    /// </summary>
    public override JSONObject ToDictionary()
    {
        JSONObject dicData = JSONDataStruct.MakeDictionary();
        dicData["NICK_NAME"] = nickName;
        dicData["USER_UUID"] = userUUID;
        dicData["TYPE"] = (int)MemberType;
        dicData["DONATE_EXP"] = (long)DonateExp;
        dicData["RANK"] = (int)Rank;
        dicData["DONATE_REMAIN_COUNT"] = RemainedDonationCount;
        dicData["QUIT_REASON"] = (int)Reason;
        dicData["SHRINE_POINT"] = ShrinePoint;
        // RepresentInfo starts as a new instance; if it were set to null, this call would throw a
        // NullReferenceException.
        dicData["DIC_REPRESENT"] = RepresentInfo.ToDictionary();

        JSONArray alertArray = JSONDataStruct.MakeArray();
        foreach (var alert in alertList)
        {
            alertArray.Add(alert.ToDictionary());
        }
        dicData["ALERT"] = alertArray;
        
        return dicData;
    }    
}

public class GuildMemberDetailPacketSTOC : BaseData
{
    public GuildMemberDetailPacketSTOC() {}
    /// <summary>
    /// Sent as a raw long under LAST_ATTENDANCE; ToString follows the same render-then-dispose
    /// pattern as the member packet.
    /// </summary>
    public long LastAttendance;

    public override string ToString()
    {
        JSONObject data = ToDictionary();
        string strData = data.ToString();
        data.Dispose();
        return strData;
    }
    
    public override JSONObject ToDictionary()
    {
        JSONObject dicData = JSONDataStruct.MakeDictionary();
        dicData["LAST_ATTENDANCE"] = LastAttendance;
        return dicData;
    }
}


public class GuildMemberReference : BaseData
{
    public GuildMemberReference() { }
    public string memberID;
    public int nDBIndex;

    /// <summary>
    /// Pairs the member ID with its DB index under the keys ID and DB_INDEX.
    /// </summary>
    public override JSONObject ToDictionary()
    {
        var obj = JSONDataStruct.MakeDictionary();
        obj["ID"] = memberID;
        obj["DB_INDEX"] = nDBIndex;
        return obj;
    }

    public override string ToString()
    {
        JSONObject obj = ToDictionary();
        string result = obj.ToString();
        obj.Dispose();
        return result;
    }
}

/// <summary>
/// m_bModifier is marked NonSerialized, so a serialized copy does not carry the general dirty
/// state; the other flags and fields are carried.
/// </summary>
[Serializable]
public class GuildInstanceInfo : BaseData
{
    private float m_fGuildExp = 0;
    private int m_nGuildMarkIndex = 0;
    private int m_nGuildRank = 0;
    private int m_nJoinRule = 2;
    private int m_nJoinLevel = GuildSettings.JoinRestrictionMinLevel;
    private int m_nRemainSkillPoint = 1;    

    [NonSerialized]
    private bool m_bModifier = true;
    private string m_strGuildName = string.Empty;
    private string m_strGuildMaster = string.Empty;
    private string m_strGuildSubMaster = string.Empty;
    private string m_strGuildNotice = string.Empty;
    
    /// <summary>
    /// SHRINE_POINT reads and writes this object's AccumulatePoint, so writing AccumulatePoint
    /// directly does not raise the dirty flag.
    /// </summary>
    public GuildShrineData m_shrineData = new GuildShrineData();
    private List<BaseGuildData.GuildSkillInfo> m_listSkill = new List<BaseGuildData.GuildSkillInfo>();
    /// <summary>
    /// The constructor argument only sets the queue's initial capacity; it does not limit how many
    /// journals Enqueue accepts.
    /// </summary>
    private readonly Queue<GuildJournal> m_queueJournal = new Queue<GuildJournal>(GuildSettings.GuildJournalMax);
    /// <summary>
    /// The journal, skill and shrine flags start true, so a new instance reports those areas as
    /// changed until someone clears them. The broadcast flag starts false, and only AddGuildExp
    /// raises it.
    /// </summary>
    private bool m_bModifierJournal = true;
    private bool m_bModifierSkill = true;
    private bool m_bModifierShrine = true;
    private bool m_bModifierBroadCast = false;

    public GuildInstanceInfo()
    {
    }

    
    public bool IsModifier()
    {
        return m_bModifier;
    }

    public bool IsModifierJournal()
    {
        return m_bModifierJournal;
    }

    public bool IsModifierSkill()
    {
        return m_bModifierSkill;
    }

    public bool IsModifierShrine()
    {
        return m_bModifierShrine;
    }

    public bool IsModifierBroadCast()
    {
        return m_bModifierBroadCast;
    }

    public void InitShrineData()
    {
        SHRINE_POINT = 0;
    }

    /// <summary>
    /// Passing true also sets the inherited FreshData. Passing false clears only this flag and
    /// leaves FreshData as it is; the journal, skill and shrine setters behave the same way.
    /// </summary>
    public void SetModifier(bool bModifier)
    {
        m_bModifier = bModifier;

        if (bModifier)
        {
            FreshData = true;
        }
    }

    public void SetModifierJournal(bool bModifier)
    {
        m_bModifierJournal = bModifier;

        if (bModifier)
        {
            FreshData = true;
        }
    }

    public void SetModifierSkill(bool bModifier)
    {
        m_bModifierSkill = bModifier;

        if (bModifier)
        {
            FreshData = true;
        }
    }

    public void SetModifierShrine(bool bModifier)
    {
        m_bModifierShrine = bModifier;
        if (bModifier == true)
        {
            FreshData = true;
        }
    }

    /// <summary>
    /// Unlike the other flag setters, this one never touches FreshData.
    /// </summary>
    public void SetModifierBroadCast(bool bModifier)
    {
        m_bModifierBroadCast = bModifier;
    }
    /// <summary>
    /// Every property setter compares before it assigns, so writing an equal value raises no flag.
    /// For example, parsing the same emblem twice marks the guild modified only once.
    /// </summary>
    public int GUILD_MARK_INDEX
    {
        get { return m_nGuildMarkIndex; }
        set 
        {
            if (value != m_nGuildMarkIndex)
            {
                m_nGuildMarkIndex = value;
                SetModifier(true);
            }
        }
    }

    public string GUILD_NAME
    {
        get { return m_strGuildName; }
        set
        {
            if (value != m_strGuildName)
            {
                m_strGuildName = value;
                SetModifier(true);
            }
        }
    }
    
    public string GUILD_MASETER_PLAYER_ID
    {
        get { return m_strGuildMaster; }
        set
        {
            if (value != m_strGuildMaster)
            {
                m_strGuildMaster = value;
                SetModifier(true);
            }    
        }
    }

    public string GUILD_SUB_MASTER_PLAYER_ID
    {
        get { return m_strGuildSubMaster; }
        set
        {
            if (value != m_strGuildSubMaster)
            {
                m_strGuildSubMaster = value;
                SetModifier(true);
            }    
        }
    }
    
    public string GUILD_NOTICE
    {
        get { return m_strGuildNotice; }
        set
        {
            if (value != m_strGuildNotice)
            {
                m_strGuildNotice = value;
                SetModifier(true);
            }
        }
    }
    
    
    public float GUILD_EXP
    {
        get { return m_fGuildExp; }
        set
        {
            if (value != m_fGuildExp)
            {
                m_fGuildExp = value;
                SetModifier(true);
            }
        }
    }

    public int GUILD_JOIN_RULE
    {
        get { return m_nJoinRule; }
        set 
        {
            if (value != m_nJoinRule)
            {
                m_nJoinRule = value;
                SetModifier(true);
            }
        }
    }

    public int GUILD_JOIN_LEVEL
    {
        get { return m_nJoinLevel; }
        set
        {
            if (value != m_nJoinLevel)
            {
                m_nJoinLevel = value;
                SetModifier(true);
            }
        }
    }

    public int GUILD_RANK
    {
        get { return m_nGuildRank; }
        set
        {
            if (value != m_nGuildRank)
            {
                m_nGuildRank = value;
                SetModifier(true);
            }
        }
    }

    public int REMAIN_SKILL_POINT
    {
        get { return m_nRemainSkillPoint; }
        set
        {
            if( value != m_nRemainSkillPoint)
            {
                m_nRemainSkillPoint = value;
                SetModifier(true);
            }
        }
    }
    
    /// <summary>
    /// Backed by the shrine data's AccumulatePoint, which the setter writes as an int after
    /// comparing the values as long.
    /// </summary>
    public long SHRINE_POINT
    {
        get { return m_shrineData.AccumulatePoint; }
        set
        {
            if (value != m_shrineData.AccumulatePoint)
            {
                m_shrineData.AccumulatePoint = (int)value;
                SetModifier(true);
            }
        }
    }
    
    /// <summary>
    /// Returns the live list, so callers that add or remove entries through it bypass the skill
    /// dirty flag.
    /// </summary>
    public List<BaseGuildData.GuildSkillInfo> SKILL_LIST
    {
        get { return m_listSkill; }
    }

    /// <summary>
    /// Returns the live queue; entries enqueued directly here do not raise the journal flag, unlike
    /// AddNewJournal.
    /// </summary>
    public Queue<GuildJournal> JOURNAL_QUEUE
    {
        get { return m_queueJournal; }
    }
    
    /// <summary>
    /// The "as" cast turns any non-object JSON, such as an array, into null, and Parse(JSONObject)
    /// then returns false. The parsed dictionary is disposed once its values have been read into
    /// fields.
    /// </summary>
    public override bool Parse(string jsonData)
    {
        JSONObject dicData = JSON.Parse(jsonData) as JSONObject;
        bool bRes = Parse(dicData);

        if (dicData != null)
        {
            dicData.Dispose();
        }

        return bRes;
    }
    
    /// <summary>
    /// Unlike Parse(string), this overload returns no success value and does not dispose the parsed
    /// dictionary.
    /// </summary>
    public void ParseGuild(string jsonData)
    {
        JSONObject dicData = JSON.Parse(jsonData) as JSONObject ;
        ParseGuild(dicData);
    }
    
    /// <summary>
    /// A partial update: only keys present in the dictionary are applied, and absent keys keep
    /// their current values. It reads GUILD_CUR_EXP, GUILD_JOIN_LEVEL and GUILD_SKILL_INFO, whereas
    /// ParseGuild reads EXP and GUILD_JOIN_LV, so the two parsers take differently shaped payloads.
    /// </summary>
    public void ParseGuildData(JSONObject dicData)
    {
        if (null == dicData)
            return;
        
        if(JSONDataStruct.ContainsKey(dicData, "GUILD_UUID") == true)
            UUID = JSONDataStruct.GetDataString(dicData, "GUILD_UUID");

        if (JSONDataStruct.ContainsKey(dicData, "GUILD_NAME") == true)
            GUILD_NAME = JSONDataStruct.GetDataString(dicData, "GUILD_NAME");

        if (JSONDataStruct.ContainsKey(dicData, "GUILD_EMBLEM") == true)
            GUILD_MARK_INDEX = JSONDataStruct.GetDataInt(dicData, "GUILD_EMBLEM");

        if (JSONDataStruct.ContainsKey(dicData, "GUILD_LEADER") == true)
            GUILD_MASETER_PLAYER_ID = JSONDataStruct.GetDataString(dicData, "GUILD_LEADER");
        
        if (JSONDataStruct.ContainsKey(dicData, "GUILD_RANKING") == true)
            GUILD_RANK = JSONDataStruct.GetDataInt(dicData, "GUILD_RANKING");

        if (JSONDataStruct.ContainsKey(dicData, "GUILD_CUR_EXP") == true)
            GUILD_EXP = JSONDataStruct.GetDataFloat(dicData, "GUILD_CUR_EXP");

        if (JSONDataStruct.ContainsKey(dicData, "GUILD_SKILL_INFO") == true)
        {
            // The list is cleared before the array is checked, so a GUILD_SKILL_INFO value that is
            // not an array leaves the skill list empty. These list changes do not raise the skill
            // flag.
            SKILL_LIST.Clear();

            JSONArray jsonArrSkillInfo = JSONDataStruct.GetDataObject<JSONArray>(dicData, "GUILD_SKILL_INFO");

            if (jsonArrSkillInfo != null)
            {
                for (int i = 0; i < jsonArrSkillInfo.Count; i++)
                {
                    BaseGuildData.GuildSkillInfo skill_info;
                    skill_info = new BaseGuildData.GuildSkillInfo();
                    
                    JSONNode skillInfo = jsonArrSkillInfo[i];
                    // A null entry still adds a default skill, which keeps list positions equal to
                    // array indices; LevelUpSkill relies on that position.
                    if (skillInfo != null)
                    {
                        int lineType = JSONDataStruct.GetDataInt(skillInfo, "LINE_TYPE");
                        // Line types with no matching enum member become TYPE_NONE; an undefined
                        // value such as 99 is never stored.
                        if (Enum.IsDefined(typeof(eGuildSkillLineType), lineType))
                        {
                            skill_info.LineType = (eGuildSkillLineType)lineType;
                        }
                        else
                        {
                            skill_info.LineType = eGuildSkillLineType.TYPE_NONE;
                        }
                        skill_info.Step = JSONDataStruct.GetDataInt(skillInfo, "STEP");
                        skill_info.Level = JSONDataStruct.GetDataInt(skillInfo, "LEVEL");
                    }

                    SKILL_LIST.Add(skill_info);
                }
            }
        }

        if (JSONDataStruct.ContainsKey(dicData, "GUILD_JOIN_RULE") == true)
            GUILD_JOIN_RULE = JSONDataStruct.GetDataInt(dicData, "GUILD_JOIN_RULE");

        if (JSONDataStruct.ContainsKey(dicData, "GUILD_JOIN_LEVEL") == true)
            GUILD_JOIN_LEVEL = JSONDataStruct.GetDataInt(dicData, "GUILD_JOIN_LEVEL");
    }
    
    /// <summary>
    /// A full overwrite: absent keys are not skipped, so each field takes whatever JSONDataStruct
    /// returns for a missing key. It reads the same twelve keys that ToString writes, so ToString
    /// output parses back through this method.
    /// </summary>
    public void ParseGuild(JSONObject dicData)
    {
        UUID = JSONDataStruct.GetDataString(dicData, "GUILD_UUID");
        GUILD_NAME = JSONDataStruct.GetDataString(dicData, "GUILD_NAME");
        GUILD_EXP = JSONDataStruct.GetDataFloat(dicData, "EXP");
        GUILD_MARK_INDEX = JSONDataStruct.GetDataInt(dicData, "GUILD_EMBLEM");
        GUILD_MASETER_PLAYER_ID = JSONDataStruct.GetDataString( dicData, "GUILD_LEADER" );
        GUILD_SUB_MASTER_PLAYER_ID = JSONDataStruct.GetDataString(dicData, "SUB_MASTER");
        GUILD_NOTICE = JSONDataStruct.GetDataString(dicData, "NOTICE");

        GUILD_JOIN_RULE = JSONDataStruct.GetDataInt(dicData, "GUILD_JOIN_RULE");
        GUILD_JOIN_LEVEL = JSONDataStruct.GetDataInt(dicData, "GUILD_JOIN_LV");

        GUILD_RANK = JSONDataStruct.GetDataInt(dicData, "GUILD_RANKING");
        
        REMAIN_SKILL_POINT = JSONDataStruct.GetDataInt(dicData, "REMAIN_SKILL_POINT");
        SHRINE_POINT = JSONDataStruct.GetDataInt(dicData, "SHRINE_POINT");
    }
    
    /// <summary>
    /// A null dictionary returns false and leaves every field as it was.
    /// </summary>
    public override bool Parse(JSONObject dicData)
    {
        if (null == dicData)
        {
            return false;
        }

        ParseGuild(dicData);
        return true;
    }

    /// <summary>
    /// The parse result is ignored, so bad input yields a default instance whose flags keep their
    /// initial values.
    /// </summary>
    public static GuildInstanceInfo ParseToInstance(string strData)
    {
        GuildInstanceInfo instance = new GuildInstanceInfo();
        instance.Parse(strData);
        return instance;
    }
    
    public static GuildInstanceInfo ParseToInstance(JSONObject dicData)
    {
        GuildInstanceInfo  instance = new GuildInstanceInfo();
        instance.Parse(dicData);
        return instance;
    }
    
    /// <summary>
    /// The object initializer runs both setters, which raises the dirty flag unless the name is
    /// empty and the exp is 0. The long exp is converted to float.
    /// </summary>
    public static GuildInstanceInfo ParseToInstance(string strGuildName, long lExp)
    {
        var instance = new GuildInstanceInfo
        {
            GUILD_NAME = strGuildName,
            GUILD_EXP = lExp
        };

        return instance;
    }
    
    /// <summary>
    /// Writes only the scalar fields that ParseGuild reads; skills, journals and shrine data other
    /// than the point total are left out.
    /// </summary>
    public override string ToString()
    {
        JSONObject dicData = JSONDataStruct.MakeDictionary();
        dicData["GUILD_UUID"] = UUID;
        dicData["GUILD_NAME"] = GUILD_NAME;
        dicData["EXP"] = GUILD_EXP;
        dicData["GUILD_EMBLEM"] = GUILD_MARK_INDEX;
        dicData["GUILD_LEADER"] = GUILD_MASETER_PLAYER_ID;
        dicData["SUB_MASTER"] = GUILD_SUB_MASTER_PLAYER_ID;
        dicData["REMAIN_SKILL_POINT"] = REMAIN_SKILL_POINT;
        dicData["NOTICE"] = GUILD_NOTICE;

        dicData["GUILD_JOIN_RULE"] = GUILD_JOIN_RULE;
        dicData["GUILD_JOIN_LV"] = GUILD_JOIN_LEVEL;

        dicData["GUILD_RANKING"] = GUILD_RANK;
        dicData["SHRINE_POINT"] = SHRINE_POINT;

        string strData= dicData.ToString();

        dicData.Dispose();
        return strData;
    }

    /// <summary>
    /// Queue enumeration goes oldest first, so the array is in enqueue order. TIME is sent as
    /// DateTime ticks.
    /// </summary>
    public JSONArray MakeGuildJournalList()
    {
        JSONArray jsonJournalArr = JSONDataStruct.MakeArray();
        foreach (GuildJournal journal in m_queueJournal)
        {
            JSONObject jsonDic = JSONDataStruct.MakeDictionary();
            jsonDic["TYPE"] = (int)journal.Type;
            jsonDic["SUBJECT"] = journal.SubjectName;
            jsonDic["TIME"] = journal.Time.Ticks;
            jsonDic["DATA_0"] = journal.Data_0;
            jsonDic["DATA_1"] = journal.Data_1;
            jsonJournalArr.Add(jsonDic);
        }

        return jsonJournalArr;
    }
    
    /// <summary>
    /// nKey becomes the join rule and nValue the minimum join level; each setter raises the flag
    /// only if its value changes.
    /// </summary>
    public void ChangeJoinRule(int nKey, int nValue)
    {
        GUILD_JOIN_RULE = nKey;
        GUILD_JOIN_LEVEL = nValue;
    }

    public void ChangeGuildLeader(string leaderNickName)
    {
        GUILD_MASETER_PLAYER_ID = leaderNickName;
    }

    public void AddGuildSkill(BaseGuildData.GuildSkillInfo skillInfo)
    {
        if (!m_listSkill.Contains(skillInfo))
        {
            m_listSkill.Add(skillInfo);
            SetModifierSkill(true);
        }
    }

    public BaseGuildData.GuildSkillInfo GetSkill(eGuildSkillLineType type)
    {
        BaseGuildData.GuildSkillInfo info;
        info = new BaseGuildData.GuildSkillInfo();

        foreach (var si in SKILL_LIST)
        {
            if (si.LineType == type)
            {
                info = si;
                break;
            }
        }

        return info; 
    }

    /// <summary>
    /// The required exp comes from the level that applies before the add. Once the total reaches
    /// that requirement, a skill point is granted if a template exists for the next level.
    /// GetGuildLevel is queried again after the exp changes, so those checks use whatever level it
    /// reports for the new total. At most one point is granted per call, however much exp is added.
    /// </summary>
    public float AddGuildExp(float lAddExp)
    {
        int nGuildLevel = BaseManager<GuildManager>.Instance.GetGuildLevel(this);
        long lReqExp = GuildSettings.GetReqExp(nGuildLevel);

        GUILD_EXP += lAddExp;

        if (GUILD_EXP >= lReqExp)
        {
            GuildLevelTemplate template;
            if (GuildSettings.TryGetLevelData(BaseManager<GuildManager>.Instance.GetGuildLevel(this) + 1, out template))
            {
                REMAIN_SKILL_POINT++;
            }

            if (BaseManager<GuildManager>.Instance.GetGuildLevel(this) == GuildSettings.GetMaxLevel())
            {
                // At max level the exp is pinned just above the previous level's requirement: if
                // GetReqExp(max - 1) were 1000, GUILD_EXP becomes 1001.
                GUILD_EXP = GuildSettings.GetReqExp(BaseManager<GuildManager>.Instance.GetGuildLevel(this) - 1) + 1;
            }
        }

        // Raised on every call, even when lAddExp is 0.
        SetModifierBroadCast(true);
        return GUILD_EXP;
    }

    public void ChangeGuildNotice(string strGuildNotice)
    {
        GUILD_NOTICE = strGuildNotice;
    }

    public void ChangeGuildMark(int nMarkIndex)
    {
        GUILD_MARK_INDEX = nMarkIndex;
    }

    /// <summary>
    /// Rebuilds the skill list with one entry at level 0 and step 0 for each template in every
    /// skill line. AddGuildSkill skips entries that List.Contains reports as equal. The remaining
    /// points are reset to the guild level, so a level-5 guild gets 5 points. The method always
    /// returns true.
    /// </summary>
    public bool SkillReset()
    {
        m_listSkill.Clear();
        foreach (var item in GuildSettings.SkillLineDictionary)
        {
            var list = item.Value;
            foreach (var template in list)
            {
                BaseGuildData.GuildSkillInfo skillInfo = new BaseGuildData.GuildSkillInfo();
                skillInfo.LineType = template.SkillLineType;
                skillInfo.Level = 0;
                skillInfo.Step = 0;
                AddGuildSkill(skillInfo);
            }
        }

        REMAIN_SKILL_POINT = BaseManager<GuildManager>.Instance.GetGuildLevel(this);
        return true;
    }
    
    public bool LevelUpSkill(int lineType, int index)
    {
        // index is a position in m_listSkill and must be in range, or the list indexer throws
        // ArgumentOutOfRangeException. lineType, not the stored LineType, chooses the templates.
        BaseGuildData.GuildSkillInfo skillInfo = m_listSkill[index];
        var curSkill = GuildSettings.GetSkill((eGuildSkillLineType)lineType, skillInfo.Step);
        var nextSkill = GuildSettings.GetSkill((eGuildSkillLineType)lineType, skillInfo.Step + 1);

        if (curSkill != null)
        {
            // With no next step, going past the current step's MaxLevel returns false and spends
            // no point.
            if (nextSkill == null)
            {
                if (skillInfo.Level + 1 > curSkill.MaxLevel)
                {
                    if (skillInfo.Step == 0)
                    {
                        return false;
                    }
                    return false;
                }
            }
            else if (skillInfo.Level == curSkill.MaxLevel)
            {
                skillInfo.Step += 1;
                skillInfo.Level = 0;
            }
            skillInfo.Level += 1;
            m_listSkill[index] = skillInfo;
        }
        
        // The point is spent through the property setter, so the general dirty flag is raised
        // together with the skill flag.
        REMAIN_SKILL_POINT--;
        SetModifierSkill(true);
        return true;
    }

    public void AddNewJournal(GuildJournal journal)
    {
        // A null journal is ignored and raises no flag.
        if (null == journal)
        {
            return;
        }
        JOURNAL_QUEUE.Enqueue(journal);
        SetModifierJournal(true);
    }

    public void AddShrinePoint(int point)
    {
        // Goes through the property, so adding 0 leaves the value and the flags unchanged.
        SHRINE_POINT += point;
    }

    public BaseGuildPacketSTOC MakeGuildInfoPacket()
    {
        BaseGuildPacketSTOC guildInfo = new BaseGuildPacketSTOC();
        guildInfo.CurMember = BaseManager<GuildMemberManager>.Instance.GetGuildMemberCount(this);
        guildInfo.EmblemIndex = GUILD_MARK_INDEX;
        guildInfo.JoinRule.Type = (eGuildMemberJoinRule)GUILD_JOIN_RULE;
        guildInfo.JoinRule.RestrictionLv = GUILD_JOIN_LEVEL;
        guildInfo.LeaderName = GUILD_MASETER_PLAYER_ID;
        guildInfo.Level = BaseManager<GuildManager>.Instance.GetGuildLevel(this);
        guildInfo.Name = GUILD_NAME;
        guildInfo.Ranking = GUILD_RANK;
        
        // An empty skill list is filled by GuildManager.GuildSkillSetting before it goes into the
        // packet.
        if (SKILL_LIST.Count == 0)
        {
            BaseManager<GuildManager>.Instance.GuildSkillSetting(this);
        }
        
        // The packet holds this instance's own list object, not a copy.
        guildInfo.ListSkill = SKILL_LIST;
        return guildInfo;
    }

    public DetailGuildPacketSTOC MakeDetailGuildInfoPacket()
    {
        DetailGuildPacketSTOC detailGuildInfo = new DetailGuildPacketSTOC();
        detailGuildInfo.CurMember = BaseManager<GuildMemberManager>.Instance.GetGuildMemberCount(this);
        detailGuildInfo.EmblemIndex = GUILD_MARK_INDEX;
        detailGuildInfo.JoinRule.Type = (eGuildMemberJoinRule)GUILD_JOIN_RULE;
        detailGuildInfo.JoinRule.RestrictionLv = GUILD_JOIN_LEVEL;
        detailGuildInfo.LeaderName = GUILD_MASETER_PLAYER_ID;
        detailGuildInfo.Level = BaseManager<GuildManager>.Instance.GetGuildLevel(this);
        detailGuildInfo.Name = GUILD_NAME;
        detailGuildInfo.Ranking = GUILD_RANK;
        
        if (SKILL_LIST.Count == 0)
        {
            BaseManager<GuildManager>.Instance.GuildSkillSetting(this);
        }
        
        detailGuildInfo.ListSkill = SKILL_LIST;
        detailGuildInfo.CurExp = GUILD_EXP;
        detailGuildInfo.Level = BaseManager<GuildManager>.Instance.GetGuildLevel(this);
        detailGuildInfo.Notice = GUILD_NOTICE;
        detailGuildInfo.RemainedSkillPoint = REMAIN_SKILL_POINT;
        // The member list includes both members and applicants, and the journal list is built from
        // the journal queue.
        detailGuildInfo.memberList = MakeGuildMemberListPacket();
        detailGuildInfo.journalList = MakeGuildJournalList();
        return detailGuildInfo;
    }

    /// <summary>
    /// Members come first and applicants after them, each in their dictionary's enumeration order.
    /// Entries are added only when SERVER_MODE is true, so otherwise the list is empty.
    /// </summary>
    public List<GuildMeberPacketSTOC> MakeGuildMemberListPacket()
    {
        List<GuildMeberPacketSTOC> memberList = new List<GuildMeberPacketSTOC>();

        var memberDic = BaseManager<GuildMemberManager>.Instance.GetGuildMemberListDic(UUID);
        var memberApplyDic = BaseManager<GuildMemberManager>.Instance.GetApplyMemberListDic(UUID);

        if (memberDic != null && memberDic.Count > 0)
        {
            foreach (var iter in memberDic)
            {
                var member = iter.Value;
                if (member != null && HavanaGlobal.SERVER_MODE == true)
                {
                    var memberInfo = member.MakeGuildMemberInfoPacket();
                    memberList.Add(memberInfo);
                }
            }
        }
        
        if (memberApplyDic != null && memberApplyDic.Count > 0)
        {
            foreach (var iter in memberApplyDic)
            {
                var member = iter.Value;
                if (member != null && HavanaGlobal.SERVER_MODE == true)
                {
                    var memberInfo = member.MakeGuildMemberInfoPacket();
                    memberList.Add(memberInfo);
                }
            }
        }
        
        return memberList;
    }
    
}
