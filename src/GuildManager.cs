/*
 * Keeps an in-memory registry of guilds, indexed by UUID and by name, plus a list of guild UUIDs
 * offered as recommendations. Most Process* methods follow one pattern. They look up the
 * requesting user through GuildMemberManager, check a guild permission, and report the first
 * failure through an ePacketResult out value. If the checks pass, they change a GuildInstanceInfo
 * and adjust the recommend list against the level's MaxMember. The JSON helpers move skills and
 * journals between text and guilds. Send* methods post to the guild or game server only when
 * HavanaGlobal.SERVER_MODE is true. The *ReturnPacket methods copy the guild name from a server
 * reply into a VirtualDatabase. Init must run before any path that uses the cached member manager.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// Reached as GuildManager.Instance and BaseManager&lt;GuildManager&gt;.Instance, and through this
/// inside its own methods.
/// </summary>
public class GuildManager : BaseManager<GuildManager>
{
    /// <summary>
    /// Filled by Init and null until then. The notice, rule, applicant, rank, disperse, apply and
    /// foundation paths call through it and throw NullReferenceException if Init has not run. Other
    /// methods call GuildMemberManager.Instance directly.
    /// </summary>
    private GuildMemberManager m_memberManager;
    /// <summary>
    /// Primary registry keyed by guild UUID. AddGuildInfo and RemoveGuildInfo keep it in step with
    /// the name map and the recommend list.
    /// </summary>
    private Dictionary<string, GuildInstanceInfo> m_dicGuild = new Dictionary<string, GuildInstanceInfo>();
    /// <summary>
    /// Second index keyed by GUILD_NAME. It serves duplicate-name checks, lookup by name and
    /// substring search. GuildInfoUpdateOnGameServer writes here without touching m_dicGuild.
    /// </summary>
    private Dictionary<string, GuildInstanceInfo> m_dicGuildByName = new Dictionary<string, GuildInstanceInfo>();
    /// <summary>
    /// UUIDs of guilds offered by FindRecommendGuildList. AddRecommendGuild keeps it free of
    /// duplicates. A guild is dropped when it reaches MaxMember and added back when its count falls
    /// below it.
    /// </summary>
    private List<string> m_listRecommend = new List<string>();

    /// <summary>
    /// Callback shape that takes a TCP message type and a parsed JSON node and returns a bool.
    /// </summary>
    public delegate bool GuildLoginCallback(eTCP_MessageType messageType, JSONNode node);

    public GuildManager()
    {
    }

    /// <summary>
    /// Assigns only while the field is still null, so repeated calls keep the first instance.
    /// </summary>
    public override void Init()
    {
        if (m_memberManager == null)
        {
            m_memberManager = GuildMemberManager.Instance;
        }
    }

    /// <summary>
    /// Recomputes remaining skill points for every registered guild and skips null entries.
    /// AdjustRemainSkillPoint can only raise the stored value.
    /// </summary>
    public void AllGuildAdjustSkillPoint()
    {
        var iter = m_dicGuild.GetEnumerator();
        while (iter.MoveNext())
        {
            if (iter.Current.Value == null)
                continue;

            AdjustRemainSkillPoint(iter.Current.Value);
        }
    }

    /// <summary>
    /// Removes every guild whose member dictionary is missing or empty. Candidates are collected
    /// first, because removing from m_dicGuild while its enumerator is live would invalidate the
    /// enumerator.
    /// </summary>
    public void AllGuildAdjustNotMemberGuild()
    {
        var iter = m_dicGuild.GetEnumerator();
        List<GuildInstanceInfo> listWaitDelete = new List<GuildInstanceInfo>();
        while (iter.MoveNext())
        {
            if (iter.Current.Value == null)
                continue;

            var dicMember = GuildMemberManager.Instance.GetGuildMemberListDic(iter.Current.Value.UUID);
            // A guild the member manager has no dictionary for is handled the same way as one with
            // zero members.
            if (dicMember == null)
            {
                listWaitDelete.Add(iter.Current.Value);
                continue;
            }

            if (dicMember.Count > 0)
                continue;

            listWaitDelete.Add(iter.Current.Value);

        }


        for (int i = 0; i < listWaitDelete.Count; i++)
        {
            // RemoveGuildInfo also drops the recommend entry. In server mode it also deletes the
            // guild's stored instance, journal and skill data.
            RemoveRecommendGuild(listWaitDelete[i]);
            RemoveGuildInfo(listWaitDelete[i]);
        }

    }

    #region 로그인 서버에서 관리자 권환 패킷 처리

    /// <summary>
    /// Reads a JSON object with GUILD_UUID, LINE, STEP and LEVEL, the same shape ToStringSkill
    /// writes, and adds the skill to a guild that is already registered. It returns false for empty
    /// text, JSON that is not an object, a missing UUID or an unknown guild, and changes nothing in
    /// those cases.
    /// </summary>
    public bool ParseSkill(string skillData)
    {
        if (string.IsNullOrEmpty(skillData))
        {
            return false;
        }

        JSONObject node = JSON.Parse(skillData) as JSONObject;
        if (node == null)
        {
            return false;
        }

        string guildUUID = JSONDataStruct.GetDataString(node, "GUILD_UUID");
        if (string.IsNullOrEmpty(guildUUID))
        {
            return false;
        }

        GuildInstanceInfo guild = GetGuildInfo(guildUUID);

        if (guild == null)
        {
            return false;
        }

        BaseGuildData.GuildSkillInfo skill = new BaseGuildData.GuildSkillInfo();
        skill.LineType = (eGuildSkillLineType)JSONDataStruct.GetDataInt(node, "LINE");
        skill.Step = JSONDataStruct.GetDataInt(node, "STEP");
        skill.Level = JSONDataStruct.GetDataInt(node, "LEVEL");

        guild.AddGuildSkill(skill);
        guild.SetModifierSkill(false);

        return true;
    }

    /// <summary>
    /// Writes the JSON shape ParseSkill reads. A null guild gives null instead of text.
    /// </summary>
    public string ToStringSkill(GuildInstanceInfo guild, BaseGuildData.GuildSkillInfo skill)
    {
        if (guild == null)
        {
            return null;
        }

        JSONObject node = JSONDataStruct.MakeDictionary();
        node["GUILD_UUID"] = guild.UUID;

        node["LINE"] = (int)skill.LineType;
        node["STEP"] = skill.Step;
        node["LEVEL"] = skill.Level;

        return node.ToString();
    }

    /// <summary>
    /// Follows the same steps as ParseSkill for a journal entry: find the guild by GUILD_UUID,
    /// rebuild the fields, then append through AddNewJournal. JOURNAL_INDEX is kept as stored,
    /// whereas UpdateGuildJournal assigns the index itself.
    /// </summary>
    public bool ParseJournal(string journalData)
    {
        if (string.IsNullOrEmpty(journalData))
            return false;

        JSONObject node = JSON.Parse(journalData) as JSONObject;
        if (node == null)
            return false;

        string guildUUID = JSONDataStruct.GetDataString(node, "GUILD_UUID");
        if (string.IsNullOrEmpty(guildUUID))
            return false;

        GuildInstanceInfo guild = GetGuildInfo(guildUUID);

        if (guild == null)
            return false;

        GuildJournal journal = new GuildJournal();
        journal.Index = JSONDataStruct.GetDataInt(node, "JOURNAL_INDEX");
        journal.Type = (eGuildJournalType)JSONDataStruct.GetDataInt(node, "JOURNAL_TYPE");
        journal.SubjectName = JSONDataStruct.GetDataString(node, "SUBJECT");
        // JOURNAL_TIME holds DateTime.ToBinary output, so FromBinary restores both the ticks and
        // the DateTimeKind that ToStringJournal wrote.
        journal.Time = DateTime.FromBinary(JSONDataStruct.GetDataLong(node, "JOURNAL_TIME"));
        journal.Data_0 = JSONDataStruct.GetDataInt(node, "DATA_0");
        journal.Data_1 = JSONDataStruct.GetDataInt(node, "DATA_1");

        guild.AddNewJournal(journal);
        guild.SetModifierJournal(false);

        return true;
    }

    /// <summary>
    /// If either argument is null the result is null.
    /// </summary>
    public string ToStringJournal(GuildInstanceInfo guild, GuildJournal journal)
    {
        if (journal == null || guild == null)
            return null;

        JSONObject node = JSONDataStruct.MakeDictionary();
        node["GUILD_UUID"] = guild.UUID;

        node["JOURNAL_INDEX"] = journal.Index;
        node["JOURNAL_TYPE"] = (int)journal.Type;
        node["SUBJECT"] = journal.SubjectName;
        // Written with ToBinary so ParseJournal can rebuild the Kind. SendGuildJournal sends Ticks
        // instead, so the two payloads are not interchangeable.
        node["JOURNAL_TIME"] = journal.Time.ToBinary();
        node["DATA_0"] = journal.Data_0;
        node["DATA_1"] = journal.Data_1;

        return node.ToString();
    }

    #endregion

    /// <summary>
    /// Returns the live dictionary, not a copy. Entries a caller adds or removes through it skip
    /// the name map and the recommend list.
    /// </summary>
    public Dictionary<string, GuildInstanceInfo> GetTotalGuildDic()
    {
        return m_dicGuild;
    }

    /// <summary>
    /// Exact match under the default string comparer, so names that differ only in letter case
    /// count as different. A null name makes Dictionary.ContainsKey throw ArgumentNullException;
    /// ProcessGuildFoundation rejects empty names before reaching here.
    /// </summary>
    public bool IsGuildNameDuplication(string strGuildName)
    {
        if (m_dicGuildByName.ContainsKey(strGuildName) == true)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Builds a guild from the factor; the master field receives the factor's nickname. It gives
    /// the guild a zeroed skill entry per template and then registers it, which also puts it on the
    /// recommend list.
    /// </summary>
    public GuildInstanceInfo CreateGuildInfo(GuildCreateFactor factor)
    {
        GuildInstanceInfo guildInstanceInfo = new GuildInstanceInfo();
        guildInstanceInfo.GUILD_MARK_INDEX = factor.nMarkIndex;
        guildInstanceInfo.GUILD_NAME = factor.strGuildName;
        guildInstanceInfo.GUILD_MASETER_PLAYER_ID = factor.strNickName;

        GuildSkillSetting(guildInstanceInfo);

        AddGuildInfo(guildInstanceInfo);

        return guildInstanceInfo;
    }

    public GuildInstanceInfo GetGuildInfoByName(string guildName)
    {
        if (string.IsNullOrEmpty(guildName))
        {
            return null;
        }

        if (m_dicGuildByName.ContainsKey(guildName) == false)
        {
            return null;
        }

        return m_dicGuildByName[guildName];
    }

    public GuildInstanceInfo GetGuildInfo(string strGuildUUID)
    {
        if (string.IsNullOrEmpty(strGuildUUID))
            return null;

        if (m_dicGuild.ContainsKey(strGuildUUID) == false)
        {
            return null;
        }

        return m_dicGuild[strGuildUUID];
    }

    /// <summary>
    /// Goes from the user's membership record to its GUILD_UUID. ProcessGuildApplyCancle needs this
    /// lookup to find a guild for a user who is still an applicant, so cancellation succeeds only
    /// if applicant records carry the guild UUID.
    /// </summary>
    public GuildInstanceInfo GetGuildInfoByUserID(string userUUID)
    {
        if (string.IsNullOrEmpty(userUUID))
        {
            return null;
        }

        GuildMemberInstanceInfo memberInfo = GuildMemberManager.Instance.GetGuildMemberInstanceInfo(userUUID);
        if (memberInfo == null)
        {
            return null;
        }

        return GetGuildInfo(memberInfo.GUILD_UUID);
    }

    /// <summary>
    /// Each map is filled only when its key is absent, and the method still returns true. Example:
    /// after guild "A" with UUID u1, a new object named "A" with UUID u2 is added to m_dicGuild,
    /// but the name map keeps pointing at the first object.
    /// </summary>
    public bool AddGuildInfo(GuildInstanceInfo guildInfo)
    {
        if (guildInfo == null)
        {
            return false;
        }

        if (m_dicGuild.ContainsKey(guildInfo.UUID) == false)
            m_dicGuild.Add(guildInfo.UUID, guildInfo);

        if (m_dicGuildByName.ContainsKey(guildInfo.GUILD_NAME) == false)
            m_dicGuildByName.Add(guildInfo.GUILD_NAME, guildInfo);

        AddRecommendGuild(guildInfo);

        return true;
    }

    /// <summary>
    /// Resolves the UUID first and returns false when it is empty or unknown.
    /// </summary>
    public bool RemoveGuildInfo(string strGuildUUID)
    {
        if (string.IsNullOrEmpty(strGuildUUID))
        {
            return false;
        }

        GuildInstanceInfo guildInfo = GetGuildInfo(strGuildUUID);
        if (guildInfo == null)
        {
            return false;
        }

        return RemoveGuildInfo(guildInfo);
    }

    /// <summary>
    /// Drops the guild from both maps and the recommend list, then in server mode deletes the
    /// stored instance, journal and skill data by UUID. It returns true for any non-null guild,
    /// registered or not.
    /// </summary>
    public bool RemoveGuildInfo(GuildInstanceInfo guildInfo)
    {
        if (guildInfo == null)
        {
            return false;
        }

        if (m_dicGuild.ContainsKey(guildInfo.UUID) == true)
        {
            m_dicGuild.Remove(guildInfo.UUID);
        }

        if (m_dicGuildByName.ContainsKey(guildInfo.GUILD_NAME) == true)
        {
            m_dicGuildByName.Remove(guildInfo.GUILD_NAME);
        }

        RemoveRecommendGuild(guildInfo);

        if (HavanaGlobal.SERVER_MODE == true)
        {
            // DB Remove
            ServerInterfaces.GameGuildManager.DeleteGuildInstanceData(guildInfo.UUID);
            ServerInterfaces.GameGuildManager.DeleteGuildJournalData(guildInfo.UUID);
            ServerInterfaces.GameGuildManager.DeleteGuildSkillData(guildInfo.UUID);
        }

        return true;
    }

    /// <summary>
    /// Replaces the object stored under an existing UUID. Unknown UUIDs are ignored, and the name
    /// map and recommend list are left as they were.
    /// </summary>
    public void UpdateGuildInfo(GuildInstanceInfo guild)
    {
        if (guild == null)
        {
            return;
        }

        if (m_dicGuild.ContainsKey(guild.UUID) == false)
        {
            return;
        }

        m_dicGuild[guild.UUID] = guild;
    }

    /// <summary>
    /// List.Contains is a linear scan, so each add or remove costs time in proportion to the number
    /// of recommended guilds.
    /// </summary>
    public void AddRecommendGuild(GuildInstanceInfo guildInfo)
    {
        if (guildInfo == null)
        {
            return;
        }

        if (m_listRecommend.Contains(guildInfo.UUID) == false)
        {
            m_listRecommend.Add(guildInfo.UUID);
        }
    }

    public void RemoveRecommendGuild(GuildInstanceInfo guildInfo)
    {
        if (guildInfo == null)
        {
            return;
        }

        if (m_listRecommend.Contains(guildInfo.UUID) == true)
        {
            m_listRecommend.Remove(guildInfo.UUID);
        }
    }

    public string GetGuildName(string guildUUID)
    {
        if (string.IsNullOrEmpty(guildUUID))
        {
            return null;
        }

        GuildInstanceInfo guildInfo = GetGuildInfo(guildUUID);
        if (guildInfo == null)
        {
            return null;
        }

        return guildInfo.GUILD_NAME;
    }

    /// <summary>
    /// A null guild gives 0. Otherwise GuildSettings supplies the value for the line at the skill's
    /// current step and level. GuildDonate reads the EXP bonus line from here as a percentage.
    /// </summary>
    public float GetGuildSkillValue(GuildInstanceInfo guild, eGuildSkillLineType _skillLineType)
    {
        if (guild == null)
        {
            return 0.0f;
        }

        BaseGuildData.GuildSkillInfo skill = guild.GetSkill(_skillLineType);

        float retval = GuildSettings.GetSkillAccumulateValue(_skillLineType, skill.Step, skill.Level);

        return retval;
    }

    #region Can Do From 로그인 서버 OR 게임서버에서 생성한 경우

    /// <summary>
    /// Steps run in order: empty-name check, CreateConditionCheck for a duplicate name and founder
    /// eligibility, create and register, then the member manager records the founder. The guild is
    /// registered before the member step runs. result carries the first failure code, passed
    /// through unchanged from CreateConditionCheck or the member step.
    /// </summary>
    public GuildInstanceInfo ProcessGuildFoundation(GuildCreateFactor factor, JSONObject dicRepresentInfo, out ePacketResult result)
    {
        result = ePacketResult.PACKET_RESULT_SUCCESSED;

        if (string.IsNullOrEmpty(factor.strGuildName))
        {
            result = ePacketResult.PACKET_RESULT_INVALID_PACKET;
            return null;
        }

        // 길드 creation 가능한지 Check
        if (CreateConditionCheck(factor, out result) == false)
        {
            return null;
        }

        // 길드 creation 및 등록
        GuildInstanceInfo guildInstanceInfo1 = CreateGuildInfo(factor);
        if (guildInstanceInfo1 == null)
        {
            return null;
        }

        // Member process.
        if (m_memberManager.GuildFoundationProcess(factor.strUserUUID, guildInstanceInfo1.UUID, dicRepresentInfo, out result) == false)
        {
            return null;
        }

        // success
        return guildInstanceInfo1;
    }

    /// <summary>
    /// Checks run in order: empty UUID, membership, EDIT_EMBLEM permission, guild existence.
    /// emblemIndex goes to ChangeGuildMark without a range check here.
    /// </summary>
    public bool ProcessGuildEmblemChange(string userUUID, int emblemIndex, out ePacketResult result)
    {
        result = ePacketResult.PACKET_RESULT_SUCCESSED;

        if (string.IsNullOrEmpty(userUUID))
        {
            result = ePacketResult.PACKET_RESULT_INVALID_PACKET;
            return false;
        }

        GuildMemberInstanceInfo myInfo = GuildMemberManager.Instance.GetGuildMemberInstanceInfo(userUUID);
        if (myInfo == null)
        {
            result = ePacketResult.PACKET_RESULT_GUILD_MEMBER_NOT_EXIST;
            return false;
        }

        if (GuildMemberManager.Instance.IsAbleGuildAction(myInfo, eGuildPermissionType.EDIT_EMBLEM) == false)
        {
            result = ePacketResult.PACKET_RESULT_GUILD_ACTION_NO_PERMISSION;
            return false;
        }

        GuildInstanceInfo guildInfo = GetGuildInfo(myInfo.GUILD_UUID);
        if (guildInfo == null)
        {
            result = ePacketResult.PACKET_RESULT_GUILDNAME_INVALID;
            return false;
        }

        guildInfo.ChangeGuildMark(emblemIndex);

        return true;
    }


    /// <summary>
    /// Same order as the emblem change, using EDIT_NOTICE. A missing guild is reported as
    /// NO_PERMISSION rather than as a guild error.
    /// </summary>
    public bool ProcessGuildNoticeChange(string userUUID, string notice, out ePacketResult result)
    {
        result = ePacketResult.PACKET_RESULT_SUCCESSED;

        if (string.IsNullOrEmpty(userUUID) == true)
        {
            result = ePacketResult.PACKET_RESULT_INVALID_PACKET;
            return false;
        }

        GuildMemberInstanceInfo myInfo = GuildMemberManager.Instance.GetGuildMemberInstanceInfo(userUUID);
        if (myInfo == null)
        {
            result = ePacketResult.PACKET_RESULT_GUILD_MEMBER_NOT_EXIST;
            return false;
        }

        if (m_memberManager.IsAbleGuildAction(myInfo, eGuildPermissionType.EDIT_NOTICE) == false)
        {
            result = ePacketResult.PACKET_RESULT_GUILD_ACTION_NO_PERMISSION;
            return false;
        }

        GuildInstanceInfo guildInstanceInfo = GetGuildInfo(myInfo.GUILD_UUID);
        if (guildInstanceInfo == null)
        {
            result = ePacketResult.PACKET_RESULT_GUILD_ACTION_NO_PERMISSION;
            return false;
        }

        guildInstanceInfo.ChangeGuildNotice(notice);

        return true;
    }

    // 출금시 길드정보 초기화
    public bool ProcessWithdrawGame(string userUUID)
    {
        // An unknown user returns false. Otherwise the member manager does the whole reset.
        GuildMemberInstanceInfo myInfo = GuildMemberManager.Instance.GetGuildMemberInstanceInfo(userUUID);
        if (myInfo == null)
        {
            return false;
        }

        return GuildMemberManager.Instance.ProcessWithdrawGame(myInfo);
    }

    /// <summary>
    /// Returns the member record that was looked up before the quit. After a successful quit, the
    /// guild may go back on the recommend list if it is now below capacity.
    /// </summary>
    public GuildMemberInstanceInfo ProcessGuildQuit(string userUUID, out ePacketResult result)
    {
        result = ePacketResult.PACKET_RESULT_SUCCESSED;

        GuildMemberInstanceInfo myInfo = GuildMemberManager.Instance.GetGuildMemberInstanceInfo(userUUID);
        if (myInfo == null)
        {
            result = ePacketResult.PACKET_RESULT_GUILD_MEMBER_NOT_EXIST;
            return null;
        }

        if (string.IsNullOrEmpty(userUUID))
        {
            result = ePacketResult.PACKET_RESULT_GUILD_MEMBER_NOT_EXIST;
            return null;
        }

        GuildInstanceInfo guildInstanceInfo = GetGuildInfoByUserID(userUUID);
        if (guildInstanceInfo == null)
        {
            result = ePacketResult.PACKET_RESULT_INVALID_PACKET;
            return null;
        }

        if (GuildMemberManager.Instance.ProcessGuildQuit(userUUID, out result) == false)
        {
            return null;
        }

        GuildMemberLeaveProcess(guildInstanceInfo);

        return myInfo;
    }

    /// <summary>
    /// The guild lookup runs before the member lookup, so a user with no record fails at the first
    /// check with GUILD_MEMBER_NOT_EXIST. EDIT_JOIN_RULE is required. key and value go to
    /// ChangeJoinRule as given, and the changed guild is returned.
    /// </summary>
    public GuildInstanceInfo ProcessChangeGuildRule(string userUUID, int key, int value, out ePacketResult result)
    {
        result = ePacketResult.PACKET_RESULT_SUCCESSED;

        GuildInstanceInfo guildInstanceInfo = GetGuildInfoByUserID(userUUID);
        if (guildInstanceInfo == null)
        {
            result = ePacketResult.PACKET_RESULT_GUILD_MEMBER_NOT_EXIST;
            return null;
        }

        GuildMemberInstanceInfo guildMemberInfo = GuildMemberManager.Instance.GetGuildMemberInstanceInfo(userUUID);
        if (guildMemberInfo == null)
        {
            result = ePacketResult.PACKET_RESULT_GUILD_MEMBER_NOT_EXIST;
            return null;
        }

        if (m_memberManager.IsAbleGuildAction(guildMemberInfo, eGuildPermissionType.EDIT_JOIN_RULE) == false)
        {
            result = ePacketResult.PACKET_RESULT_GUILD_ACTION_NO_PERMISSION;
            return null;
        }

        guildInstanceInfo.ChangeJoinRule(key, value);

        return guildInstanceInfo;
    }

    /// <summary>
    /// The master must hold ACCEPT_APPLY and resolve to a guild, and the applicant must currently
    /// be in applicant state. The guild returned is the master's; placing the applicant happens
    /// inside the member manager's ProcessGuildApplicantApply.
    /// </summary>
    public GuildInstanceInfo ProcessGuildApplicantApply(string master, string applicant, out ePacketResult result)
    {
        result = ePacketResult.PACKET_RESULT_SUCCESSED;

        if (string.IsNullOrEmpty(master) || string.IsNullOrEmpty(applicant))
        {
            result = ePacketResult.PACKET_RESULT_INVALID_PACKET;
            return null;
        }

        GuildMemberInstanceInfo masterInfo = GuildMemberManager.Instance.GetGuildMemberInstanceInfo(master);
        if (masterInfo == null)
        {
            result = ePacketResult.PACKET_RESULT_GUILD_MEMBER_NOT_EXIST;
            return null;
        }

        if (m_memberManager.IsAbleGuildAction(masterInfo, eGuildPermissionType.ACCEPT_APPLY) == false)
        {
            result = ePacketResult.PACKET_RESULT_GUILD_ACTION_NO_PERMISSION;
            return null;
        }

        GuildInstanceInfo guildInfo = GetGuildInfoByUserID(master);
        if (guildInfo == null)
        {
            result = ePacketResult.PACKET_RESULT_INVALID_PACKET;
            return null;
        }

        if (GuildMemberManager.Instance.IsApplicantMember(applicant) == false)
        {
            result = ePacketResult.PACKET_RESULT_GUILD_MEMBER_NOT_EXIST;
            return null;
        }

        if (m_memberManager.ProcessGuildApplicantApply(applicant, out result) == false)
        {
            return null;
        }

        GuildMemberInstanceInfo member = GuildMemberManager.Instance.GetGuildMemberInstanceInfo(applicant);
        if(member != null && member.REPRESENT_INFO != null)
        {
        }

        return guildInfo;
    }

    /// <summary>
    /// Mirrors the accept path with DENY_APPLY. No recommend-list change follows a denial.
    /// </summary>
    public GuildInstanceInfo ProcessGuildApplicantDeny(string master, string applicant, out ePacketResult result)
    {
        result = ePacketResult.PACKET_RESULT_SUCCESSED;

        if (string.IsNullOrEmpty(master) || string.IsNullOrEmpty(applicant))
        {
            result = ePacketResult.PACKET_RESULT_INVALID_PACKET;
            return null;
        }

        GuildMemberInstanceInfo masterInfo = GuildMemberManager.Instance.GetGuildMemberInstanceInfo(master);
        if (masterInfo == null)
        {
            result = ePacketResult.PACKET_RESULT_GUILD_MEMBER_NOT_EXIST;
            return null;
        }

        if (m_memberManager.IsAbleGuildAction(masterInfo, eGuildPermissionType.DENY_APPLY) == false)
        {
            result = ePacketResult.PACKET_RESULT_GUILD_ACTION_NO_PERMISSION;
            return null;
        }

        GuildInstanceInfo guildInfo = GetGuildInfoByUserID(master);
        if (guildInfo == null)
        {
            result = ePacketResult.PACKET_RESULT_INVALID_PACKET;
            return null;
        }

        if (GuildMemberManager.Instance.IsApplicantMember(applicant) == false)
        {
            result = ePacketResult.PACKET_RESULT_GUILD_MEMBER_NOT_EXIST;
            return null;
        }

        if (m_memberManager.ProcessGuildApplicantDeny(applicant, out result) == false)
        {
            return null;
        }

        return guildInfo;
    }

    public bool ProcessGuildMemberRankChange(string master, string member, int rank, out ePacketResult result)
    {
        result = ePacketResult.PACKET_RESULT_SUCCESSED;

        // rank must lie between 0 and 300 inclusive. A negative value or anything from 301 up
        // gives INVALID_PACKET.
        if (string.IsNullOrEmpty(master) || string.IsNullOrEmpty(member) || rank < 0 ||
            rank >= 301)
        {
            result = ePacketResult.PACKET_RESULT_INVALID_PACKET;
            return false;
        }

        eGuildMemberRank nextRank = (eGuildMemberRank)rank;
        eGuildPermissionType permissionType = eGuildPermissionType.CHANGE_RANK;
        // Moving a member to TYPE_APPLICATION_BANISH needs BANISH permission. Every other target
        // rank needs CHANGE_RANK.
        if (nextRank == eGuildMemberRank.TYPE_APPLICATION_BANISH)
        {
            permissionType = eGuildPermissionType.BANISH;
        }

        GuildInstanceInfo guildInfo = GetGuildInfoByUserID(master);
        if (guildInfo == null)
        {
            result = ePacketResult.PACKET_RESULT_INVALID_PACKET;
            return false;
        }

        GuildMemberInstanceInfo myInfo = GuildMemberManager.Instance.GetGuildMemberInstanceInfo(master);
        if (myInfo == null)
        {
            result = ePacketResult.PACKET_RESULT_GUILD_MEMBER_NOT_EXIST;
            return false;
        }

        if (m_memberManager.IsAbleGuildAction(myInfo, permissionType) == false)
        {
            result = ePacketResult.PACKET_RESULT_GUILD_ACTION_NO_PERMISSION;
            return false;
        }

        if (m_memberManager.ProcessGuildMemberRankChange(master, member, rank, out result) == false)
        {
            return false;
        }

        // Runs after every rank change, not only banishment. It rechecks capacity so a guild that
        // fell below MaxMember goes back on the recommend list.
        GuildMemberLeaveProcess(guildInfo);

        return true;
    }

    /// <summary>
    /// Dissolves the member's guild in order. All other members are processed, then all applicants,
    /// then the dispersing member with withdraw forwarded. Last, the guild is removed from every
    /// index and, in server mode, from storage. It returns false only when the member or its guild
    /// is missing.
    /// </summary>
    public bool DisperseGuild(GuildMemberInstanceInfo member, bool withdraw = false)
    {
        if (member == null)
        {
            return false;
        }

        GuildInstanceInfo guildInfo = GetGuildInfo(member.GUILD_UUID);
        if (guildInfo == null)
        {
            return false;
        }

        List<GuildMemberInstanceInfo> listMember = new List<GuildMemberInstanceInfo>();
        List<GuildMemberInstanceInfo> listApplicant = new List<GuildMemberInstanceInfo>();
        List<GuildMemberInstanceInfo> listQuit = new List<GuildMemberInstanceInfo>();

        Dictionary<string, GuildMemberInstanceInfo> memberDic = GuildMemberManager.Instance.GetGuildMemberListDic(member.GUILD_UUID);
        Dictionary<string, GuildMemberInstanceInfo> applyDic = GuildMemberManager.Instance.GetApplyMemberListDic(member.GUILD_UUID);
        Dictionary<string, GuildMemberInstanceInfo> quitDic = GuildMemberManager.Instance.GetQuitMemberListDic(member.GUILD_UUID);

        // Entries are copied into lists first, so the per-member dispersal calls below run only
        // after enumeration of the member manager's dictionaries has finished. The dispersing
        // member is skipped here and handled by GuildDisperseProcess.
        if (memberDic != null)
        {
            foreach (var pair in memberDic)
            {
                if (pair.Value != null)
                {
                    if (pair.Value.USER_UUID == member.USER_UUID) continue;

                    listMember.Add(pair.Value);
                }
            }

        }

        if (applyDic != null)
        {
            foreach (var pair in applyDic)
            {
                if (pair.Value != null)
                {
                    if (pair.Value.USER_UUID == member.USER_UUID) continue;

                    listApplicant.Add(pair.Value);
                }
            }
        }

        foreach (var pair in listMember)
        {
            GuildMemberManager.Instance.GuildMemberDisperseProcess(pair);
        }

        foreach (var pair in listApplicant)
        {
            GuildMemberManager.Instance.GuildApplicantDisperseProcess(pair);
        }

        GuildMemberManager.Instance.GuildDisperseProcess(member, withdraw);
        RemoveGuildInfo(guildInfo);

        return true;
    }

    #endregion

    /// <summary>
    /// Requires DISPERSE permission and a guild that resolves. Dispersal runs with withdraw left
    /// false.
    /// </summary>
    public bool ProcessGuildDisperse(string userUUID, out ePacketResult result)
    {
        result = ePacketResult.PACKET_RESULT_SUCCESSED;

        GuildMemberInstanceInfo myInfo = GuildMemberManager.Instance.GetGuildMemberInstanceInfo(userUUID);
        if (myInfo == null)
        {
            result = ePacketResult.PACKET_RESULT_GUILD_MEMBER_NOT_EXIST;
            return false;
        }

        if (m_memberManager.IsAbleGuildAction(myInfo, eGuildPermissionType.DISPERSE) == false)
        {
            result = ePacketResult.PACKET_RESULT_GUILD_ACTION_NO_PERMISSION;
            return false;
        }

        GuildInstanceInfo guildInstanceInfo = GetGuildInfoByUserID(myInfo.USER_UUID);
        if (guildInstanceInfo == null)
        {
            result = ePacketResult.PACKET_RESULT_INVALID_PACKET;
            return false;
        }

        DisperseGuild(myInfo);

        return true;
    }

    #region Only From 일반 유저

    /// <summary>
    /// Checks run in order: arguments, guild by exact name, join rule not Deny, REPRESENT_LEVEL at
    /// least GUILD_JOIN_LEVEL, room for one more. Missing arguments report GUILD_MEMBER_NOT_EXIST
    /// and an unknown name reports INVALID_PACKET.
    /// </summary>
    public bool ProcessGuildApply(string member, string guildName, JSONObject dicRepresent, out ePacketResult result)
    {
        result = ePacketResult.PACKET_RESULT_SUCCESSED;

        if (string.IsNullOrEmpty(member) || string.IsNullOrEmpty(guildName) || dicRepresent == null)
        {
            result = ePacketResult.PACKET_RESULT_GUILD_MEMBER_NOT_EXIST;
            return false;
        }

        GuildInstanceInfo guildInfo = GetGuildInfoByName(guildName);
        if (guildInfo == null)
        {
            result = ePacketResult.PACKET_RESULT_INVALID_PACKET;
            return false;
        }

        eGuildMemberJoinRule joinRule = (eGuildMemberJoinRule)guildInfo.GUILD_JOIN_RULE;
        if (joinRule == eGuildMemberJoinRule.Deny)
        {
            result = ePacketResult.PACKET_RESULT_GUILD_DENY_GUILD_APPLY;
            return false;
        }

        int level = JSONDataStruct.GetDataInt(dicRepresent, "REPRESENT_LEVEL");
        if (guildInfo.GUILD_JOIN_LEVEL > level)
        {
            result = ePacketResult.PACKET_RESULT_GUILD_APPLY_IMPOSSIBLE_LEVEL;
            return false;
        }

        GuildLevelTemplate levelTemplate = null;
        GuildSettings.TryGetLevelData(GuildManager.Instance.GetGuildLevel(guildInfo), out levelTemplate);


        // Example: with MaxMember 30 and 30 members, 30 < 31 holds, so MEMBER_FULL. A level with
        // no template is also reported as full.
        if(levelTemplate == null || levelTemplate.MaxMember < GuildMemberManager.Instance.GetGuildMemberCount(guildInfo) + 1)
        {
            result = ePacketResult.PACKET_RESULT_GUILD_MEMBER_FULL;
            return false;
        }

        // The join rule and represent data are forwarded so the member manager handles the
        // application under the guild's rule.
        if (m_memberManager.ProcessGuildApply(member, guildInfo.UUID, joinRule, dicRepresent, out result) == false)
        {
            return false;
        }

        // Takes the guild off the recommend list once its count reaches MaxMember.
        GuildMemberAddProcess(guildInfo);

        return true;
    }

    /// <summary>
    /// The user must resolve to a guild and still be an applicant. A user who is not an applicant
    /// gets NO_PERMISSION.
    /// </summary>
    public GuildMemberInstanceInfo ProcessGuildApplyCancle(string userUUID, out ePacketResult result)
    {
        result = ePacketResult.PACKET_RESULT_SUCCESSED;

        GuildMemberInstanceInfo myInfo = GuildMemberManager.Instance.GetGuildMemberInstanceInfo(userUUID);
        if (myInfo == null)
        {
            result = ePacketResult.PACKET_RESULT_GUILD_MEMBER_NOT_EXIST;
            return null;
        }

        GuildInstanceInfo guildInfo = GetGuildInfoByUserID(userUUID);
        if (guildInfo == null)
        {
            result = ePacketResult.PACKET_RESULT_INVALID_PACKET;
            return null;
        }

        if (GuildMemberManager.Instance.IsApplicantMember(userUUID) == false)
        {
            result = ePacketResult.PACKET_RESULT_GUILD_ACTION_NO_PERMISSION;
            return null;
        }

        if (m_memberManager.ProcessGuildApplyCancle(userUUID, out result) == false)
        {
            return null;
        }

        return myInfo;
    }

    /// <summary>
    /// string.Contains is an ordinal, case-sensitive substring test, so "ild" finds "Guild1" but
    /// "guild" does not. An empty query returns an empty list with INVALID_PACKET. No match returns
    /// an empty list with SUCCESSED.
    /// </summary>
    public List<GuildInstanceInfo> ProcessSearchGuild(string guildName, out ePacketResult result)
    {
        result = ePacketResult.PACKET_RESULT_SUCCESSED;

        List<GuildInstanceInfo> listInfo = new List<GuildInstanceInfo>();

        if (string.IsNullOrEmpty(guildName))
        {
            result = ePacketResult.PACKET_RESULT_INVALID_PACKET;
            return listInfo;
        }

        var iter = m_dicGuildByName.GetEnumerator();
        while (iter.MoveNext())
        {
            if (iter.Current.Key.Contains(guildName))
            {
                listInfo.Add(iter.Current.Value);
            }
        }

        return listInfo;
    }

    /// <summary>
    /// Calls AddGuildSkill once for every template in every skill line from GuildSettings, each
    /// with level 0 and step 0. Returns true for any non-null guild.
    /// </summary>
    public bool GuildSkillSetting(GuildInstanceInfo guild)
    {
        if (guild == null)
        {
            return false;
        }

        var iter = GuildSettings.SkillLineDictionary.GetEnumerator();

        while (iter.MoveNext())
        {
            List<GuildSkillTemplate> list = iter.Current.Value;

            foreach (GuildSkillTemplate template in list)
            {
                BaseGuildData.GuildSkillInfo newSkill = new BaseGuildData.GuildSkillInfo();
                newSkill.LineType = template.SkillLineType;
                newSkill.Level = 0;
                newSkill.Step = 0;

                guild.AddGuildSkill(newSkill);
            }
        }

        return true;
    }

    /// <summary>
    /// Takes the guild off recommendations once its member count reaches MaxMember for its current
    /// level. If that level has no template, nothing changes. guild must not be null, because
    /// GetGuildLevel reads it directly.
    /// </summary>
    public void GuildMemberAddProcess(GuildInstanceInfo guild)
    {
        int level = GetGuildLevel(guild);

        GuildLevelTemplate template;
        if (GuildSettings.TryGetLevelData(level, out template) == false)
        {
            return;
        }

        if (GuildMemberManager.Instance.GetGuildMemberCount(guild) >= template.MaxMember)
        {
            RemoveRecommendGuild(guild);
        }
    }

    /// <summary>
    /// Counterpart of GuildMemberAddProcess: puts the guild back on the recommend list while its
    /// count is below MaxMember. AddRecommendGuild ignores a UUID already present, so repeat calls
    /// add nothing.
    /// </summary>
    public void GuildMemberLeaveProcess(GuildInstanceInfo guild)
    {
        if (guild == null)
        {
            return;
        }

        int level = GetGuildLevel(guild);

        GuildLevelTemplate template;
        if (GuildSettings.TryGetLevelData(level, out template) == false)
        {
            return;
        }

        if (GuildMemberManager.Instance.GetGuildMemberCount(guild) < template.MaxMember)
        {
            AddRecommendGuild(guild);
        }
    }

    #endregion

    /// <summary>
    /// A user with no member record skips the founder eligibility check and passes as long as the
    /// name is free.
    /// </summary>
    public bool CreateConditionCheck(GuildCreateFactor stFactor, out ePacketResult result)
    {
        result = ePacketResult.PACKET_RESULT_SUCCESSED;

        //길드명 중복 체크
        if (IsGuildNameDuplication(stFactor.strGuildName))
        {
            result = ePacketResult.PACKET_RESULT_GUILDNAME_ALREADY_EXISTS;
            return false;
        }

        GuildMemberInstanceInfo myInfo = GuildMemberManager.Instance.GetGuildMemberInstanceInfo(stFactor.strUserUUID);
        //길드 창설 가능한지 체크
        if (myInfo != null && GuildMemberManager.Instance.IsAbleFoundationGuild(myInfo, out result) == false)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Uses up one donation count and grants the template's exp to both guild and member, scaled by
    /// the EXP bonus skill read as a percentage. Example: a bonus of 10 gives a multiplier of 1.1,
    /// so a 100-exp template adds 110 to the guild and to DONATION_EXP. A journal entry records the
    /// donated item and its amount.
    /// </summary>
    public bool GuildDonate(string userUUID, int templateIndex, out ePacketResult eResult)
    {
        eResult = ePacketResult.PACKET_RESULT_SUCCESSED;

        GuildMemberInstanceInfo memberInfo = GuildMemberManager.Instance.GetGuildMemberInstanceInfo(userUUID);
        if (memberInfo == null)
        {
            eResult = ePacketResult.PACKET_RESULT_GUILD_MEMBER_NOT_EXIST;
            return false;
        }

        GuildInstanceInfo guildInfo = GetGuildInfo(memberInfo.GUILD_UUID);
        if (guildInfo == null)
        {
            eResult = ePacketResult.PACKET_RESULT_GUILD_MEMBER_NOT_EXIST;
            return false;
        }

        if(memberInfo.REMAIN_DONATION_COUNT <= 0)
        {
            eResult = ePacketResult.PACKET_RESULT_GUILD_NO_REMAIN_DONATION_COUNT;
            return false;
        }

        if (GuildSettings.DonateDictionary.ContainsKey(templateIndex) == false)
        {
            eResult = ePacketResult.PACKET_RESULT_INVALID_PACKET;
            return false;
        }

        GuildDonateTemplate template = GuildSettings.DonateDictionary[templateIndex];
        if (template != null)
        {
            float value = 1.0f;
            if (guildInfo != null)
            {
                value = 1.0f + GetGuildSkillValue(guildInfo, eGuildSkillLineType.TYPE_GUILD_EXP_BONUS) * 0.01f;
            }
            // Goes through AddGuildExp rather than AddGuildExpAndLevelUp, so no skill points are
            // added on this path.
            guildInfo.AddGuildExp(template.RewardExpAmount * value);
            memberInfo.DONATION_EXP += template.RewardExpAmount * value;
            memberInfo.REMAIN_DONATION_COUNT--;

            GuildJournal journal = new GuildJournal();
            journal.Type = eGuildJournalType.Donation;
            journal.SubjectName = memberInfo.m_csRepresentInfo.VIEW_NICKNAME;
            // DateTime.Now carries Kind Local.
            journal.Time = System.DateTime.Now;
            journal.Data_0 = template.DonateItemTemplateID;
            journal.Data_1 = (int)template.DonateItemAmount;

            // UpdateGuildJournal assigns the index and trims the queue at GuildJournalMax.
            this.UpdateGuildJournal(guildInfo, journal);
        }

        return true;
    }

    /// <summary>
    /// The level is worked out from GUILD_EXP through GuildSettings on every call; nothing caches
    /// it.
    /// </summary>
    public int GetGuildLevel(GuildInstanceInfo guild)
    {
        return GuildSettings.GetLevel(guild.GUILD_EXP);
    }

    /// <summary>
    /// One point per guild level, minus points already spent across all skill lines. Example: level
    /// 10 with 7 spent gives 3. A stored 1 becomes 3, but a stored 5 stays 5, because the value is
    /// only ever raised.
    /// </summary>
    public void AdjustRemainSkillPoint(GuildInstanceInfo guild)
    {
        if (guild == null)
        {
            return;
        }

        int level = GetGuildLevel(guild);
        int calcPoint = 0;
        for (int i = 0; i < guild.SKILL_LIST.Count; i++)
        {
            int maxStep = guild.SKILL_LIST[i].Step;
            int maxLevel = guild.SKILL_LIST[i].Level;
            calcPoint += GuildSettings.GetTotalUsedPoint_InLine(guild.SKILL_LIST[i].LineType, maxStep, maxLevel);
        }

        int calcResult = level - calcPoint;

        if (calcResult > guild.REMAIN_SKILL_POINT)
        {
            guild.REMAIN_SKILL_POINT = calcResult;
        }
    }

    /// <summary>
    /// Grants one skill point per level crossed by the exp gain. Example: level 4 before and 6
    /// after adds 2; no level change adds 0. A non-null guild is always marked for broadcast.
    /// </summary>
    public bool AddGuildExpAndLevelUp(GuildInstanceInfo guild, int addExp)
    {
        if (guild == null)
        {
            return false;
        }

        int oldLevel = GetGuildLevel(guild);

        guild.AddGuildExp(addExp);

        // 여기서부터 LevelUp 
        int addPoint = 0;
        int nextLevel = GetGuildLevel(guild);
        int calcLevel = nextLevel - oldLevel;
        addPoint += calcLevel;

        guild.REMAIN_SKILL_POINT += addPoint;

        guild.SetModifierBroadCast(true);

        return true;
    }

    /// <summary>
    /// nCount is capped at the list size; for example, asking for 5 from 3 candidates gives 3.
    /// Random.Range with int arguments excludes the upper bound. A repeated index is drawn again
    /// without counting. An index whose UUID no longer resolves counts as a draw but adds nothing,
    /// so the result can be shorter than nCount.
    /// </summary>
    public List<GuildInstanceInfo> FindRecommendGuildList(int nCount)
    {
        List<GuildInstanceInfo> recommendList = new List<GuildInstanceInfo>();
        List<int> duplicationCheck = new List<int>();
        int nTempRandom = 0;

        int nRecommendCount = 0;

        if (m_listRecommend.Count < nCount)
            nCount = m_listRecommend.Count;

        while (nRecommendCount < nCount)
        {
            nTempRandom = UnityEngine.Random.Range(0, m_listRecommend.Count);

            if (duplicationCheck.Contains(nTempRandom) == true)
                continue;

            GuildInstanceInfo pInfo = BaseManager<GuildManager>.Instance.GetGuildInfo(m_listRecommend[nTempRandom]);

            if (pInfo != null)
            {
                recommendList.Add(pInfo);
                duplicationCheck.Add(nTempRandom);
            }

            nRecommendCount++;
        }

        return recommendList;
    }

    /// <summary>
    /// The payload is an empty JSON object sent as TYPE_CONNECTED. Outside server mode nothing is
    /// sent.
    /// </summary>
    public void LoginGuildMember(VirtualDatabase DATA_BASE)
    {
        if (DATA_BASE == null)
        {
            return;
        }

        JSONObject dicLogin = JSONDataStruct.MakeDictionary();

        if (HavanaGlobal.SERVER_MODE == true)
        {
            ServerInterfaces.GuildMessageManager.SendMessageToGuildServer(DATA_BASE.USER_UUID,
                DATA_BASE.PLAYER_ID, DATA_BASE.RepresentInfo_Instance.GuildName, eGuildMessageType.TYPE_CONNECTED, dicLogin.ToString());
        }
    }

    public void SendShrinePointInfo(VirtualDatabase DATA_BASE, int nShrinePoint)
    {
        if (DATA_BASE == null)
        {
            return;
        }

        // Only users with a non-empty guild name send. The point goes under key "S_P", and the
        // object is disposed whether or not it was sent.
        if (DATA_BASE.RepresentInfo_Instance.GuildName != string.Empty)
        {
            JSONObject jsonData = JSONDataStruct.MakeDictionary();
            jsonData.Add("S_P", nShrinePoint);

            if (HavanaGlobal.SERVER_MODE == true)
            {
                ServerInterfaces.GuildMessageManager.SendMessageToGuildServer(DATA_BASE.USER_UUID,
                    DATA_BASE.PLAYER_ID, DATA_BASE.RepresentInfo_Instance.GuildName, eGuildMessageType.TYPE_GUILD_SHRINE_POINT_DEDICATE, jsonData.ToString());
            }

            jsonData.Dispose();
        }
    }

    public void SendGuildJournal(VirtualDatabase DATA_BASE, GuildJournal journal)
    {
        if (DATA_BASE == null)
        {
            return;
        }

        // Time goes out as raw Ticks, not the ToBinary form ToStringJournal uses, and no journal
        // index is included.
        if (DATA_BASE.RepresentInfo_Instance.GuildName != string.Empty)
        {
            JSONObject jsonData = JSONDataStruct.MakeDictionary();
            jsonData.Add("SUBJECT", journal.SubjectName);
            jsonData.Add("TYPE", (int)journal.Type);
            jsonData.Add("TIME", journal.Time.Ticks);
            jsonData.Add("DATA_0", journal.Data_0);
            jsonData.Add("DATA_1", journal.Data_1);

            if (HavanaGlobal.SERVER_MODE == true)
            {
                ServerInterfaces.GuildMessageManager.SendMessageToGuildServer(DATA_BASE.USER_UUID,
                    DATA_BASE.PLAYER_ID, DATA_BASE.RepresentInfo_Instance.GuildName, eGuildMessageType.TYPE_GUILD_JOURNAL_UPDATE, jsonData.ToString());
            }

            jsonData.Dispose();
        }
    }

    /// <summary>
    /// The user is identified by UUID alone; player id, guild name and payload are all empty.
    /// </summary>
    public void Send_OutUser(string userUUID)
    {
        if (string.IsNullOrEmpty(userUUID))
        {
            return;
        }

        if (HavanaGlobal.SERVER_MODE == true)
        {
            ServerInterfaces.GuildMessageManager.SendMessageToGuildServer(userUUID,
                string.Empty, string.Empty, eGuildMessageType.TYPE_GUILD_WITHDRAW_GAME, string.Empty);
        }
    }

    /// <summary>
    /// Finds the position of the requested line in SKILL_LIST and looks up the template for its
    /// current step. If the skill sits at that step's MaxLevel, the conditions checked are those of
    /// the next step; otherwise they are those of the current step. A REMAIN_SKILL_POINT of zero or
    /// less is rejected, and LevelUpSkill makes the change.
    /// </summary>
    public GuildInstanceInfo ProcessGuildSkillLevelUp(string guildUUID, int lineType, out ePacketResult result)
    {
        result = ePacketResult.PACKET_RESULT_SUCCESSED;

        GuildInstanceInfo guildInfo = GetGuildInfo(guildUUID);
        if (guildInfo == null)
        {
            result = ePacketResult.PACKET_RESULT_INVALID_PACKET;
            return null;
        }

        if (guildInfo.REMAIN_SKILL_POINT <= 0)
        {
            result = ePacketResult.PACKET_RESULT_GUILD_SKILL_POINT_NOT_ENOUGH;
            return null;
        }

        // Find equals lineType to Step Index
        // 해당 타입의 스킬 라인이 있는지 체크.
        bool bCheckFind = false;
        // i stops at the first matching entry. When nothing matches, bCheckFind stays false and i
        // is not used.
        int i = 0;
        foreach (BaseGuildData.GuildSkillInfo ele in guildInfo.SKILL_LIST)
        {
            if ((int)ele.LineType == lineType)
            {
                // Find
                bCheckFind = true;
                break;
            }
            i++;
        }

        if (!bCheckFind)
        {
            //해당 길드 Type의 스킬라인이 없는 Exception 케이스
            result = ePacketResult.PACKET_RESULT_GUILD_SKILL_NOT_ENABLED;
            return null;
        }

        //강화 가능한 스킬인지 체크 .
        GuildSkillTemplate stGuildSkillInfo = GuildSettings.GetSkill((eGuildSkillLineType)lineType, guildInfo.SKILL_LIST[i].Step);
        if (stGuildSkillInfo == null)
        {
            result = ePacketResult.PACKET_RESULT_INVALID_PACKET;
            return null;
        }

        bool bMaxLevel = false;
        // Example: at step 1 with MaxLevel 5 and level 5, the step 2 requirements are tested next.
        if (guildInfo.SKILL_LIST[i].Level >= stGuildSkillInfo.MaxLevel)
        {
            // 최대 스킬 레벨에 도달한 경우.
            bMaxLevel = true;
        }

        // 최대 레벨에 도달한 경우는 다음 스텝에 대해 가능한지 조건을 검사 해야 하고, 아닌경우는 현재 스텝할 수 있는 조건인지 검사.
        if (bMaxLevel)
        {
            // 다음 스텝의 조건을 검사.
            if (!GuildSettings.IsGuildAbleImproveSkill((eGuildSkillLineType)lineType, (guildInfo.SKILL_LIST[i].Step + 1), GuildManager.Instance.GetGuildLevel(guildInfo), guildInfo.SKILL_LIST[i].Step, guildInfo.SKILL_LIST[i].Level))
            {
                //길드 스킬 레벨업에 실패
                result = ePacketResult.PACKET_RESULT_GUILD_SKILL_NOT_ENABLED;
                return null;
            }
        }
        else
        {
            // 현재 스텝조건을 검사.
            if (!GuildSettings.IsGuildAbleImproveSkill((eGuildSkillLineType)lineType, guildInfo.SKILL_LIST[i].Step, GuildManager.Instance.GetGuildLevel(guildInfo), guildInfo.SKILL_LIST[i].Step, guildInfo.SKILL_LIST[i].Level))
            {
                //길드 스킬 레벨업에 실패
                result = ePacketResult.PACKET_RESULT_GUILD_SKILL_NOT_ENABLED;
                return null;
            }
        }


        //--------------------------------- 여기까지 통과했으면, 강화가능한 스킬정보다 ------------------------


        // 길드 레벨업
        bool bReturn = guildInfo.LevelUpSkill(lineType, i);

        if (bReturn == false)
        {
            //길드 스킬 레벨업에 실패
            result = ePacketResult.PACKET_RESULT_GUILD_SKILL_NOT_ENABLED;
            return null;
        }

        // Marked for broadcast only after LevelUpSkill reports success.
        guildInfo.SetModifierBroadCast(true);

        return guildInfo;
    }

    /// <summary>
    /// Resets through SkillReset once the guild is found. An unknown guild reports
    /// GUILD_MEMBER_NOT_EXIST.
    /// </summary>
    public GuildInstanceInfo ProcessSkillReset(string guildUUID, out ePacketResult result)
    {
        result = ePacketResult.PACKET_RESULT_SUCCESSED;

        GuildInstanceInfo guildInfo = GetGuildInfo(guildUUID);
        if (guildInfo == null)
        {
            result = ePacketResult.PACKET_RESULT_GUILD_MEMBER_NOT_EXIST;
            return null;
        }

        // ResetSkill
        guildInfo.SkillReset();

        return guildInfo;
    }

    /// <summary>
    /// Empty and virtual, so a derived manager can override it.
    /// </summary>
    public virtual void ProcessShrinePointDedicate(string userUUID, int point)
    {
    }

    // Queue Update
    public void UpdateGuildJournal(GuildInstanceInfo guildInfo, GuildJournal journal)
    {
        if (guildInfo == null)
        {
            return;
        }

        // New journals take the queue count as their index until GuildJournalMax is reached. From
        // then on the oldest entry is dequeued and its index reused. Example: with a max of 50 and
        // 50 queued, an oldest index of 0 is handed to the new journal.
        int newIndex = guildInfo.JOURNAL_QUEUE.Count;
        if (newIndex >= GuildSettings.GuildJournalMax)
        {
            // Queue Limit 넘었다. 맨 첫 Journal은 dequeue.
            GuildJournal dequeueJournal = guildInfo.JOURNAL_QUEUE.Dequeue();
            newIndex = dequeueJournal.Index;
        }

        journal.Index = newIndex;
        guildInfo.AddNewJournal(journal);
    }

    /// <summary>
    /// Checks that the guild has enough shrine points and that the member has not claimed this
    /// reward; no points are deducted here. ObtainShrineReward returning false is reported as
    /// already obtained.
    /// </summary>
    public bool ProcessClaimShrineReward(GuildInstanceInfo guildInfo, GuildMemberInstanceInfo memberInfo, GuildShrineRewardTemplate template, out ePacketResult result)
    {
        result = ePacketResult.PACKET_RESULT_SUCCESSED;

        if (guildInfo == null || memberInfo == null || template == null)
        {
            result = ePacketResult.PACKET_RESULT_INVALID_PACKET;
            return false;
        }

        if (template.ReqPoint > guildInfo.SHRINE_POINT)
        {
            result = ePacketResult.PACKET_RESULT_GUILD_SHRINE_REWARD_NOT_ENOUGH_POINT;
            return false;
        }

        if (memberInfo.ObtainShrineReward(template.Index) == false)
        {
            result = ePacketResult.PACKET_RESULT_GUILD_SHRINE_REWARD_ALREADY_OBTAINED;
            return false;
        }

        return true;
    }

    // Game Server 에서 호출.
    public void GuildInfoUpdateOnGameServer(JSONNode nodeGuild)
    {
        if (nodeGuild == null)
        {
            return;
        }

        // Works only on the name map. An unknown name is parsed into a new instance and added, and
        // then the entry is filled through ParseGuildData, so a new instance is parsed twice.
        // m_dicGuild and the recommend list are not touched.
        JSONObject objGuild = JSONDataStruct.GetDataObject<JSONObject>(nodeGuild, "GUILD_INFO");
        if (objGuild != null)
        {
            string guildName = JSONDataStruct.GetDataString(objGuild, "GUILD_NAME");
            if (string.IsNullOrEmpty(guildName))
            {
                return;
            }

            if (m_dicGuildByName.ContainsKey(guildName) == false)
            {
                GuildInstanceInfo newGuildInstance = GuildInstanceInfo.ParseToInstance(objGuild);
                if (newGuildInstance == null)
                {
                    return;
                }

                Dictionary<string, GuildInstanceInfo> dic = new Dictionary<string, GuildInstanceInfo>();

                m_dicGuildByName.Add(guildName, newGuildInstance);
            }

            m_dicGuildByName[guildName].ParseGuildData(objGuild);
        }
    }

    /// <summary>
    /// On success, reads GUILD_NAME from the nested GUILD_INFO_UPDATE then GUILD_INFO object. It
    /// applies the name to the represent info and sets RepresentFresh only when the name differs
    /// from the current one.
    /// </summary>
    public void ProcessGuildServerLoginReturnPacket(VirtualDatabase database, JSONNode node)
    {
        if (node == null || database == null)
        {
            return;
        }

        ePacketResult packetResult = (ePacketResult)JSONDataStruct.GetDataInt(node, "PACKET_RESULT");
        if (packetResult == ePacketResult.PACKET_RESULT_SUCCESSED)
        {
           // The body key is the enum member's name, produced by ToString("F").
           JSONObject pGuildUpDate = JSONDataStruct.GetDataObject<JSONObject>(node, ePacket_BodyType_Server.GUILD_INFO_UPDATE.ToString("F"));
           if (pGuildUpDate != null)
           {
               JSONObject pGuildInfo = JSONDataStruct.GetDataObject<JSONObject>(pGuildUpDate, "GUILD_INFO");
               if (pGuildInfo != null)
               {
                   if (database.RepresentInfo_Instance.GuildName != JSONDataStruct.GetDataString(pGuildInfo, "GUILD_NAME"))
                   {
                       database.RepresentInfo_Instance.ApplyGuild(JSONDataStruct.GetDataString(pGuildInfo, "GUILD_NAME"));
                       database.RepresentFresh = true;
                   }
               }
           }
        }
    }

    /// <summary>
    /// Same path as the login handler, but the name is applied without comparing. Returns true only
    /// when a name was applied.
    /// </summary>
    public bool ProcessFoundationReturnPacket(VirtualDatabase database, JSONNode node)
    {
        if (node == null || database == null)
        {
            return false;
        }

        bool bChangeStateRepresent = false;
        ePacketResult packetResult = (ePacketResult)JSONDataStruct.GetDataInt(node, "PACKET_RESULT");
        if (packetResult == ePacketResult.PACKET_RESULT_SUCCESSED)
        {
            JSONObject pGuildUpDate = JSONDataStruct.GetDataObject<JSONObject>(node, ePacket_BodyType_Server.GUILD_INFO_UPDATE.ToString("F"));
            if (pGuildUpDate != null)
            {
                JSONObject pGuildInfo = JSONDataStruct.GetDataObject<JSONObject>(pGuildUpDate, "GUILD_INFO");
                if (pGuildInfo != null)
                {
                    database.RepresentInfo_Instance.ApplyGuild(JSONDataStruct.GetDataString(pGuildInfo, "GUILD_NAME"));
                    database.RepresentFresh = true;
                    bChangeStateRepresent = true;
                }
            }
        }

        return bChangeStateRepresent;
    }

    /// <summary>
    /// Same as the foundation handler but returns nothing.
    /// </summary>
    public void ProcessDisperseReturnPacket(VirtualDatabase database, JSONNode node)
    {
        if (node == null || database == null)
        {
            return;
        }

        ePacketResult packetResult = (ePacketResult)JSONDataStruct.GetDataInt(node, "PACKET_RESULT");
        if (packetResult == ePacketResult.PACKET_RESULT_SUCCESSED)
        {
            JSONObject pGuildUpDate = JSONDataStruct.GetDataObject<JSONObject>(node, ePacket_BodyType_Server.GUILD_INFO_UPDATE.ToString("F"));
            if (pGuildUpDate != null)
            {
                JSONObject pGuildInfo = JSONDataStruct.GetDataObject<JSONObject>(pGuildUpDate, "GUILD_INFO");
                if (pGuildInfo != null)
                {
                    database.RepresentInfo_Instance.ApplyGuild(JSONDataStruct.GetDataString(pGuildInfo, "GUILD_NAME"));
                    database.RepresentFresh = true;
                }
            }
        }
    }

    /// <summary>
    /// PACKET_RESULT is read from a nested RESULT object here. When RESULT or its PACKET_RESULT key
    /// is absent, the packet counts as a success. The guild update is still read from the top-level
    /// node.
    /// </summary>
    public bool ProcessGuildApplyReturnPacket(VirtualDatabase database, JSONNode node)
    {
        if (node == null || database == null)
        {
            return false;
        }
        bool bChangeStateRepresent = false;
        ePacketResult packetResult = ePacketResult.PACKET_RESULT_SUCCESSED;

        JSONObject result = null;
        if (JSONDataStruct.ContainsKey(node, "RESULT") == true)
        {
            result = JSONDataStruct.GetDataObject<JSONObject>(node, "RESULT");
            if (JSONDataStruct.ContainsKey(result, "PACKET_RESULT") == true)
            {
                packetResult = (ePacketResult)JSONDataStruct.GetDataInt(result, "PACKET_RESULT");
            }
        }

        if (packetResult == ePacketResult.PACKET_RESULT_SUCCESSED)
        {
            JSONObject pGuildUpDate = JSONDataStruct.GetDataObject<JSONObject>(node, ePacket_BodyType_Server.GUILD_INFO_UPDATE.ToString("F"));
            if (pGuildUpDate != null)
            {
                JSONObject pGuildInfo = JSONDataStruct.GetDataObject<JSONObject>(pGuildUpDate, "GUILD_INFO");
                if (pGuildInfo != null)
                {
                    database.RepresentInfo_Instance.ApplyGuild(JSONDataStruct.GetDataString(pGuildInfo, "GUILD_NAME"));
                    database.RepresentFresh = true;
                    bChangeStateRepresent = true;
                }
            }
        }

        return bChangeStateRepresent;
    }

    /// <summary>
    /// Builds an outer object holding, under the CHATTING_GUILD_NAME key, the guild name, player id
    /// and EXIT flag. It sends this to the game server only in server mode. Both objects are
    /// disposed afterwards, outer first, whether or not anything was sent.
    /// </summary>
    public void SendGuildChatChannel(VirtualDatabase database, bool bExit = false)
    {
        if (null == database || database.RepresentInfo_Instance == null)
        {
            return;
        }

        JSONObject youServer = JSONDataStruct.MakeDictionary();
        JSONObject idChatGuild = JSONDataStruct.MakeDictionary();

        idChatGuild["GUILD_NAME"] = database.RepresentInfo_Instance.GuildName;
        idChatGuild["PLAYER_ID"] = database.PLAYER_ID;
        idChatGuild["EXIT"] = bExit;

        youServer.Add(ePacket_BodyType_Server.CHATTING_GUILD_NAME.ToString("F"), idChatGuild);

        if (HavanaGlobal.SERVER_MODE == true)
        {
            ServerInterfaces.GameServerManager.SendGuildChatMessage(database.PLAYER_ID, youServer);
        }

        youServer.Dispose();
        idChatGuild.Dispose();
    }
}
