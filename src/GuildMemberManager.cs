/*
 * Keeps every user's guild record in memory and files each record into one of three per-guild
 * buckets chosen by its current rank: TYPE_RANK_1 to TYPE_RANK_4 as members, TYPE_APPLICATION as
 * applicants, and TYPE_NONE, banish, deny and normal quit as former members. A user-level
 * dictionary holds the same objects and serves all lookups by user. Every state change follows one
 * order: RemoveGuildMemberInfo while the old rank and guild id still locate the bucket, then
 * change the record, then AddGuildMemberInfo to file it again. Guild-level effects such as leader
 * names, dispersal and leave handling are passed to GuildManager.
 */
using System;
using System.Collections.Generic;

using MySql.Data.MySqlClient;
using SimpleJSON;

internal class GuildMemberManager : BaseManager<GuildMemberManager>
{
    // 체크 타이머 ( Guild와 동일 )
    DateTime m_CheckTime;

    // GuildUUID, List<GuildMemberUUID, GuildMemberInstanceinfo>
    Dictionary<string, Dictionary<string, GuildMemberInstanceInfo>> m_GuildMemberListDic = new Dictionary<string, Dictionary<string, GuildMemberInstanceInfo>>();
    /// <summary>
    /// Applicants by guild, holding records whose rank is TYPE_APPLICATION.
    /// </summary>
    Dictionary<string, Dictionary<string, GuildMemberInstanceInfo>> m_GuildApplyMemberListDic = new Dictionary<string, Dictionary<string, GuildMemberInstanceInfo>>();
    /// <summary>
    /// Former members by guild: records ranked TYPE_NONE, banished, denied or normally quit.
    /// </summary>
    Dictionary<string, Dictionary<string, GuildMemberInstanceInfo>> m_GuildQuitMemberListDic = new Dictionary<string, Dictionary<string, GuildMemberInstanceInfo>>();

    // UserUUID, GuildMemberInstanceInfo - User 개인 별 길드 정보
    Dictionary<string, GuildMemberInstanceInfo> m_GuildMemeberDic = new Dictionary<string, GuildMemberInstanceInfo>();

    /// <summary>
    /// Counts only the member bucket, so applicants and former members are not included; a null
    /// guild or a guild with no bucket gives 0.
    /// </summary>
    public int GetGuildMemberCount(GuildInstanceInfo guild)
    {
        if (guild == null)
            return 0;

        if (!m_GuildMemberListDic.ContainsKey(guild.UUID))
            return 0;

        return m_GuildMemberListDic[guild.UUID].Count;
    }

    /// <summary>
    /// Returns the live user index itself, so anything a caller changes in it changes here too.
    /// </summary>
    public Dictionary<string, GuildMemberInstanceInfo> GetTotalGuildMemberDic()
    {
        return m_GuildMemeberDic;
    }

    /// <summary>
    /// Returns null rather than an empty dictionary when the guild has no members, because
    /// RemoveGuildMemberInfo drops a bucket once its last entry leaves.
    /// </summary>
    public Dictionary<string, GuildMemberInstanceInfo> GetGuildMemberListDic(string guildUUID)
    {
        if (string.IsNullOrEmpty(guildUUID))
            return null;

        if (!m_GuildMemberListDic.ContainsKey(guildUUID))
            return null;

        return m_GuildMemberListDic[guildUUID];
    }

    /// <summary>
    /// Same null-for-empty rule as GetGuildMemberListDic, applied to the applicant buckets.
    /// </summary>
    public Dictionary<string, GuildMemberInstanceInfo> GetApplyMemberListDic(string guildUUID)
    {
        if (string.IsNullOrEmpty(guildUUID))
            return null;

        if (!m_GuildApplyMemberListDic.ContainsKey(guildUUID))
            return null;

        return m_GuildApplyMemberListDic[guildUUID];
    }

    /// <summary>
    /// Same null-for-empty rule, applied to the former-member buckets.
    /// </summary>
    public Dictionary<string, GuildMemberInstanceInfo> GetQuitMemberListDic(string guildUUID)
    {
        if (string.IsNullOrEmpty(guildUUID))
            return null;

        if (!m_GuildQuitMemberListDic.ContainsKey(guildUUID))
            return null;

        return m_GuildQuitMemberListDic[guildUUID];
    }

    #region GuildFoundation

    public ePacketResult IsAbleFoundationGuild(int emblemIndex, string guildName, ItemInstance inventoryData)
    {
        return GuildSettings.IsValidGuildFoundationData(emblemIndex, guildName, inventoryData);
    }

    /// <summary>
    /// The member's stored int rank is cast to the enum, and GuildSettings decides what that rank
    /// may do; a null member may do nothing.
    /// </summary>
    public bool IsAbleGuildAction(GuildMemberInstanceInfo member, eGuildPermissionType type)
    {
        if (member == null)
            return false;

        return GuildSettings.IsAbleGuildAction((eGuildMemberRank)member.GUILD_RANK, type);
    }

    /// <summary>
    /// Checks run in a fixed order, so the caller gets the first failing reason: rejoin cooldown,
    /// then current membership, then a pending application.
    /// </summary>
    public bool IsAbleFoundationGuild(GuildMemberInstanceInfo member, out ePacketResult result)
    {
        result = ePacketResult.PACKET_RESULT_SUCCESSED;

        if (member == null)
        {
            result = ePacketResult.PACKET_RESULT_GUILD_MEMBER_NOT_EXIST;
            return false;
        }

        // QUIT_TIME_STAMP is read as DateTime ticks, and 0 means no recorded leave. The cooldown
        // ends RestrictionReJoinTime minutes after that moment, compared against local time; for
        // example, with a 60-minute setting, a user who left at 10:00 is refused until 11:00.
        if (member.QUIT_TIME_STAMP != 0)
        {
            DateTime time = new DateTime(member.QUIT_TIME_STAMP).AddMinutes(GuildSettings.RestrictionReJoinTime);
            if (DateTime.Now < time)
            {
                result = ePacketResult.PACKET_RESULT_GUILD_APPLY_COOLTIME;
                return false;
            }
        }

        if (IsGuildMember(member.USER_UUID))
        {
            result = ePacketResult.PACKET_RESULT_GUILD_ACTION_NO_PERMISSION;
            return false;
        }

        if (IsApplicantMember(member.USER_UUID))
        {
            result = ePacketResult.PACKET_RESULT_GUILD_ALREADY_APPLIED;
            return false;
        }

        return true;
    }

    /// <summary>
    /// Makes the user the guild's TYPE_RANK_1. A user with no record gets a new one. An existing
    /// record is first pulled out of its old bucket and then reinitialised, because removal finds
    /// the bucket by the old rank and guild id.
    /// </summary>
    public bool GuildFoundationProcess(string userUUID, string guildUUID, JSONObject dicRepresentInfo, out ePacketResult result)
    {
        result = ePacketResult.PACKET_RESULT_SUCCESSED;

        if (string.IsNullOrEmpty(userUUID) || string.IsNullOrEmpty(guildUUID))
        {
            result = ePacketResult.PACKET_RESULT_INVALID_PACKET;
            return false;
        }

        GuildMemberInstanceInfo memberInfo = GetGuildMemberInstanceInfo(userUUID);

        if (memberInfo == null)
        {
            bool addResult = CreateGuildMemberInstanceInfo(userUUID, guildUUID, eGuildMemberRank.TYPE_RANK_1, dicRepresentInfo);
            if (!addResult)
            {
                result = ePacketResult.PACKET_RESULT_INVALID_PACKET;
                return false;
            }
        }
        else
        {
            RemoveGuildMemberInfo(userUUID);
            memberInfo.GuildMemberApplyInit(userUUID, guildUUID, eGuildMemberRank.TYPE_RANK_1, dicRepresentInfo);
            AddGuildMemberInfo(userUUID, memberInfo);
        }

        return true;
    }

    #endregion

    #region GuildRetire

    /// <summary>
    /// Removes a user who is leaving the game entirely. If they lead a guild that has other
    /// members, leadership passes to one of them first; if they are alone, the guild is dispersed.
    /// The record is then removed with deletion, so it also leaves the user index and, in server
    /// mode, the database.
    /// </summary>
    public bool ProcessWithdrawGame(GuildMemberInstanceInfo memberInfo)
    {
        if (memberInfo == null)
            return false;

        GuildInstanceInfo guildInfo = BaseManager<GuildManager>.Instance.GetGuildInfoByUserID(memberInfo.USER_UUID);

        bool disperse = false;

        if (memberInfo.GUILD_RANK == (int)eGuildMemberRank.TYPE_RANK_1)
        {
            guildInfo = BaseManager<GuildManager>.Instance.GetGuildInfoByUserID(memberInfo.USER_UUID);
            if (guildInfo == null)
                return false;

            // The count includes the leader, so a value above 1 means someone else remains.
            if (GetGuildMemberCount(guildInfo) > 1)
            {
                Dictionary<string, GuildMemberInstanceInfo> memberList = BaseManager<GuildMemberManager>.Instance.GetGuildMemberListDic(guildInfo.UUID);
                if (memberList.Count > 0)
                {
                    // The successor is whichever other member the dictionary enumerates first;
                    // Dictionary order is not defined, so no rank or seniority decides it.
                    foreach (KeyValuePair<string, GuildMemberInstanceInfo> member in memberList)
                    {
                        // member가 null일 수는 없지만 홀수 case 인 경우를 대비
                        if (member.Value == null)
                            continue;

                        // 예외, 같으면 탈퇴하는 인원
                        if (member.Value.USER_UUID == memberInfo.USER_UUID)
                            continue;

                        GuildMemberInstanceInfo newMaster = member.Value;
                        eGuildMemberRank result;
                        // Both ChangeRank calls target ranks that share the member bucket, so no
                        // remove and re-add is needed. The demoted leader is still found in that
                        // bucket by the removal below.
                        memberInfo.ChangeRank(eGuildMemberRank.TYPE_RANK_4, out result);
                        newMaster.ChangeRank(eGuildMemberRank.TYPE_RANK_1, out result);
                        guildInfo.ChangeGuildLeader(newMaster.REPRESENT_INFO.VIEW_NICKNAME);
                        AddGuildMemberAlert(newMaster, GuildMemberAlert.ALERT_TYPE.ALERT_TYPE_RANK, newMaster.GUILD_RANK, string.Empty);
                        break;
                    }
                }
            }
            // 본인 혼자라면 해체
            else
            {
                disperse = true;
                BaseManager<GuildManager>.Instance.DisperseGuild(memberInfo, true);
            }
        }

        // This removal runs for every withdrawing user, whether or not they lead a guild.
        RemoveGuildMemberInfo(memberInfo.USER_UUID, true);

        // After dispersal there is no guild left to notify. Otherwise, guildInfo, which was
        // fetched at the top for any rank, is passed on.
        if (!disperse)
            BaseManager<GuildManager>.Instance.GuildMemberLeaveProcess(guildInfo);

        return true;
    }

    /// <summary>
    /// Handles a normal leave. A leader may leave only when alone, and then the guild is dispersed
    /// with the non-withdraw flag. If no dispersal happens, the record leaves its bucket and
    /// QuitInit resets it; it is not re-filed into a bucket here.
    /// </summary>
    public bool ProcessGuildQuit(string userUUID, out ePacketResult result)
    {
        result = ePacketResult.PACKET_RESULT_SUCCESSED;

        GuildMemberInstanceInfo memberInfo = GetGuildMemberInstanceInfo(userUUID);

        if (memberInfo == null)
        {
            result = ePacketResult.PACKET_RESULT_GUILD_MEMBER_NOT_EXIST;
            return false;
        }

        if (!IsGuildMember(userUUID))
        {
            result = ePacketResult.PACKET_RESULT_GUILD_ACTION_NO_PERMISSION;
            return false;
        }

        bool disperse = false;

        if (memberInfo.GUILD_RANK == (int)eGuildMemberRank.TYPE_RANK_1)
        {
            GuildInstanceInfo myGuildInfo = BaseManager<GuildManager>.Instance.GetGuildInfoByUserID(userUUID);
            if (myGuildInfo == null)
            {
                result = ePacketResult.PACKET_RESULT_INVALID_PACKET;
                return false;
            }
            // 길드원이 한 명 이상 남아있다면 해체 불가.
            if (GetGuildMemberCount(myGuildInfo) > 1)
            {
                result = ePacketResult.PACKET_RESULT_GUILD_MEMBER_REMAINED;
                return false;
            }

            // The return value of DisperseGuild decides whether the plain-leave path below still
            // runs.
            disperse = BaseManager<GuildManager>.Instance.DisperseGuild(memberInfo, false);
        }

        if (!disperse)
        {
            // 해체 활성화가 아니면 그냥 탈퇴
            RemoveGuildMemberInfo(memberInfo.USER_UUID);
            memberInfo.QuitInit();
        }

        return true;
    }
    #endregion

    #region GuildApply
    /// <summary>
    /// Accepts an applicant by moving the record into the member bucket as TYPE_RANK_4: remove it
    /// under the old rank, change the rank, then add it under the new one.
    /// </summary>
    public bool ProcessGuildApplicantApply(string applicant, out ePacketResult result)
    {
        result = ePacketResult.PACKET_RESULT_SUCCESSED;

        GuildMemberInstanceInfo memberInfo = BaseManager<GuildMemberManager>.Instance.GetGuildMemberInstanceInfo(applicant);

        if (memberInfo == null)
        {
            result = ePacketResult.PACKET_RESULT_GUILD_MEMBER_NOT_EXIST;
            return false;
        }

        RemoveGuildMemberInfo(memberInfo.USER_UUID);
        // This starting value is overwritten by the out parameter of ChangeRank.
        eGuildMemberRank result2 = (eGuildMemberRank)memberInfo.GUILD_RANK;
        memberInfo.ChangeRank(eGuildMemberRank.TYPE_RANK_4, out result2);
        AddGuildMemberInfo(memberInfo.USER_UUID, memberInfo);

        return true;
    }

    /// <summary>
    /// 
    /// ProcessGuildApplicantDeny
    /// 
    /// 길드 운영진이 길드 가입신청을 거부했을 시 호출된다.
    /// 
    /// </summary>
    public bool ProcessGuildApplicantDeny(string applicant, out ePacketResult result)
    {
        result = ePacketResult.PACKET_RESULT_SUCCESSED;

        GuildMemberInstanceInfo memberInfo = BaseManager<GuildMemberManager>.Instance.GetGuildMemberInstanceInfo(applicant);

        if (memberInfo == null)
        {
            result = ePacketResult.PACKET_RESULT_GUILD_MEMBER_NOT_EXIST;
            return false;
        }

        // Only a pending application can be denied; any other rank gets a no-permission result.
        if (memberInfo.GUILD_RANK != (int)eGuildMemberRank.TYPE_APPLICATION)
        {
            result = ePacketResult.PACKET_RESULT_GUILD_ACTION_NO_PERMISSION;
            return false;
        }

        RemoveGuildMemberInfo(memberInfo.USER_UUID);
        // The record is then re-filed in the former-member bucket as TYPE_APPLICATION_DENY. The
        // alert's guild name is looked up from GUILD_UUID as it stands after InitMemberInfo.
        memberInfo.InitMemberInfo(eGuildMemberRank.TYPE_APPLICATION_DENY, eGuildQuitReason.None);
        AddGuildMemberAlert(memberInfo, GuildMemberAlert.ALERT_TYPE.ALERT_TYPE_DENIED, 0, BaseManager<GuildManager>.Instance.GetGuildName(memberInfo.GUILD_UUID));
        AddGuildMemberInfo(memberInfo.USER_UUID, memberInfo);

        return true;
    }



    #endregion

    #region GuildMemberRank
    /// <summary>
    /// Applies a rank change to a member. TYPE_RANK_1 to TYPE_RANK_4 share one block and banish has
    /// its own; any other in-range value changes nothing and still reports success.
    /// </summary>
    public bool ProcessGuildMemberRankChange(string master, string member, int rank, out ePacketResult result)
    {
        result = ePacketResult.PACKET_RESULT_SUCCESSED;

        // The rank must lie between 0 and 300 inclusive before it is cast to the enum.
        if (string.IsNullOrEmpty(master) || string.IsNullOrEmpty(member) || rank < 0 || rank >= 301)
        {
            result = ePacketResult.PACKET_RESULT_INVALID_PACKET;
            return false;
        }

        GuildMemberInstanceInfo masterInfo = GetGuildMemberInstanceInfo(master);
        GuildMemberInstanceInfo memberInfo = GetGuildMemberInstanceInfo(member);

        if (masterInfo == null || memberInfo == null)
        {
            result = ePacketResult.PACKET_RESULT_GUILD_MEMBER_NOT_EXIST;
            return false;
        }

        switch ((eGuildMemberRank)rank)
        {
            case eGuildMemberRank.TYPE_RANK_2:
            case eGuildMemberRank.TYPE_RANK_3:

            case eGuildMemberRank.TYPE_RANK_1:

            case eGuildMemberRank.TYPE_RANK_4:
                {
                    eGuildMemberRank result2 = eGuildMemberRank.TYPE_NONE;
                    // The four member ranks share one bucket, so no bucket move is needed here.
                    // The alert carries the rank the member actually ends up with.
                    memberInfo.ChangeRank((eGuildMemberRank)rank, out result2);
                    AddGuildMemberAlert(memberInfo, GuildMemberAlert.ALERT_TYPE.ALERT_TYPE_RANK, memberInfo.GUILD_RANK, string.Empty);

                    // Promoting someone to TYPE_RANK_1 hands over leadership. The requesting
                    // master drops to TYPE_RANK_4 and the guild's leader name becomes the new
                    // leader's nickname, so the two are not both TYPE_RANK_1.
                    if (memberInfo.GUILD_RANK == (int)eGuildMemberRank.TYPE_RANK_1)
                    {
                        masterInfo.ChangeRank(eGuildMemberRank.TYPE_RANK_4, out result2);
                        GuildInstanceInfo guildInfo = BaseManager<GuildManager>.Instance.GetGuildInfoByUserID(masterInfo.USER_UUID);
                        if (guildInfo != null)
                        {
                            guildInfo.ChangeGuildLeader(memberInfo.REPRESENT_INFO.VIEW_NICKNAME);
                        }
                    }
                    break;
                }

            case eGuildMemberRank.TYPE_APPLICATION_BANISH:
                {
                    // The record leaves the member bucket before BanashiInit changes its rank,
                    // then it is re-filed under the new rank.
                    RemoveGuildMemberInfo(memberInfo.USER_UUID);
                    memberInfo.BanashiInit();
                    AddGuildMemberAlert(memberInfo, GuildMemberAlert.ALERT_TYPE.ALERT_TYPE_QUIT, memberInfo.GUILD_RANK, string.Empty);
                    AddGuildMemberInfo(memberInfo.USER_UUID, memberInfo);
                    break;
                }
        }


        return true;
    }
    #endregion

    #region GuildJoin
    /// <summary>
    /// Handles a join request. Under the Auto join rule the user becomes TYPE_RANK_4 at once;
    /// otherwise they become an applicant.
    /// </summary>
    public bool ProcessGuildApply(string userUUID, string guildUUID, eGuildMemberJoinRule rule, JSONObject represent, out ePacketResult result)
    {
        result = ePacketResult.PACKET_RESULT_SUCCESSED;

        if (represent == null || string.IsNullOrEmpty(guildUUID) || string.IsNullOrEmpty(userUUID))
        {
            result = ePacketResult.PACKET_RESULT_INVALID_PACKET;
            return false;
        }

        eGuildMemberRank rank = eGuildMemberRank.TYPE_APPLICATION;

        if (rule == eGuildMemberJoinRule.Auto)
            rank = eGuildMemberRank.TYPE_RANK_4;

        GuildMemberInstanceInfo memberInfo = GetGuildMemberInstanceInfo(userUUID);

        // A user with no record has no membership or cooldown to check, so a new record is made
        // directly.
        if (memberInfo == null)
        {
            bool addResult = CreateGuildMemberInstanceInfo(userUUID, guildUUID, rank, represent);
            if (!addResult)
            {
                result = ePacketResult.PACKET_RESULT_UNKNOWN_CHARACTER;
                return false;
            }
        }
        else
        {
            // An existing record is refused while it is a member or applicant of any guild. It is
            // then checked against the rejoin cooldown in the same way as IsAbleFoundationGuild.
            if (IsGuildMember(userUUID) || IsApplicantMember(userUUID))
            {
                result = ePacketResult.PACKET_RESULT_GUILD_ACTION_NO_PERMISSION;
                return false;
            }

            // 길드 가입 쿨 타임 체크
            if (memberInfo.QUIT_TIME_STAMP != 0)
            {
                DateTime time = new DateTime(memberInfo.QUIT_TIME_STAMP);
                time = time.AddMinutes(GuildSettings.RestrictionReJoinTime);
                if (DateTime.Now < time)
                {
                    result = ePacketResult.PACKET_RESULT_GUILD_APPLY_COOLTIME;
                    return false;
                }
            }

            RemoveGuildMemberInfo(userUUID);
            memberInfo.GuildMemberApplyInit(userUUID, guildUUID, rank, represent);
            AddGuildMemberInfo(memberInfo.USER_UUID, memberInfo);
        }

        return true;
    }

    /// <summary>
    /// Withdraws an application by resetting the record to TYPE_NONE, which files it in the
    /// former-member bucket. The reset runs for whatever rank the record currently holds.
    /// </summary>
    public bool ProcessGuildApplyCancle(string userUUID, out ePacketResult result)
    {
        result = ePacketResult.PACKET_RESULT_SUCCESSED;

        if (string.IsNullOrEmpty(userUUID))
        {
            result = ePacketResult.PACKET_RESULT_GUILD_MEMBER_NOT_EXIST;
            return false;
        }

        GuildMemberInstanceInfo memberInfo = GetGuildMemberInstanceInfo(userUUID);
        if (memberInfo == null)
        {
            result = ePacketResult.PACKET_RESULT_GUILD_MEMBER_NOT_EXIST;
            return false;
        }
        RemoveGuildMemberInfo(memberInfo.USER_UUID);
        memberInfo.InitMemberInfo(eGuildMemberRank.TYPE_NONE);
        AddGuildMemberInfo(memberInfo.USER_UUID, memberInfo);

        return true;
    }
    #endregion

    #region GuildNoticeConfirm

    /// <summary>
    /// Confirms notices by clearing the member's whole alert list, which AddGuildMemberAlert fills.
    /// </summary>
    public bool ProcessGuildNoticeConfirm(GuildMemberInstanceInfo member, out ePacketResult result)
    {
        result = ePacketResult.PACKET_RESULT_SUCCESSED;

        if (member == null)
        {
            result = ePacketResult.PACKET_RESULT_INVALID_PACKET;
            return false;
        }

        member.AlertClear();

        return true;
    }

    #endregion

    #region GuildDisperseProcess

    /// <summary>
    /// Called for each member when a guild is dispersed. The record leaves the member bucket,
    /// BanashiInit resets it, it is re-filed under its new rank, and an alert carries the quit
    /// reason as an int.
    /// </summary>
    public void GuildMemberDisperseProcess(GuildMemberInstanceInfo member)
    {
        if (member == null)
            return;

        RemoveGuildMemberInfo(member.USER_UUID);
        member.BanashiInit();
        AddGuildMemberInfo(member.USER_UUID, member);
        AddGuildMemberAlert(member, GuildMemberAlert.ALERT_TYPE.ALERT_TYPE_QUIT, (int)member.GUILD_QUIT_REASON, string.Empty);
    }

    /// <summary>
    /// Dispersal for a pending applicant is handled like a denial: the record is re-filed as
    /// TYPE_APPLICATION_DENY and gets a denied alert that names the guild.
    /// </summary>
    public void GuildApplicantDisperseProcess(GuildMemberInstanceInfo applicant)
    {
        if (applicant == null)
            return;

        RemoveGuildMemberInfo(applicant.USER_UUID);
        applicant.InitMemberInfo(eGuildMemberRank.TYPE_APPLICATION_DENY, eGuildQuitReason.None);
        AddGuildMemberInfo(applicant.USER_UUID, applicant);
        AddGuildMemberAlert(applicant, GuildMemberAlert.ALERT_TYPE.ALERT_TYPE_DENIED, 0, BaseManager<GuildManager>.Instance.GetGuildName(applicant.GUILD_UUID));
    }

    /// <summary>
    /// A former member only leaves the former-member bucket; the record itself stays in the user
    /// index.
    /// </summary>
    public void GuildQuitMemberDisperseProcess(GuildMemberInstanceInfo quitMember)
    {
        if (quitMember == null)
            return;

        RemoveGuildMemberInfo(quitMember.USER_UUID);
    }

    #endregion

    #region GM

    /// <summary>
    /// Builds and files a new record. AddGuildMemberInfo never replaces an existing user-index
    /// entry, so callers check for an existing record first, as the Process methods here do.
    /// </summary>
    public bool CreateGuildMemberInstanceInfo(string userUUID, string guildUUID, eGuildMemberRank rank, JSONObject dicRepresentInfo)
    {
        if (string.IsNullOrEmpty(userUUID) || string.IsNullOrEmpty(guildUUID))
            return false;

        GuildMemberInstanceInfo memberInfo = new GuildMemberInstanceInfo();
        memberInfo.GuildMemberApplyInit(userUUID, guildUUID, rank, dicRepresentInfo);
        AddGuildMemberInfo(userUUID, memberInfo);

        return true;
    }

    /// <summary>
    /// Files a record under its current rank and guild id and creates the guild's bucket on first
    /// use. Duplicate user ids are ignored in both the user index and the bucket. Ranks outside the
    /// listed cases reach only the user index.
    /// </summary>
    public void AddGuildMemberInfo(string userUUID, GuildMemberInstanceInfo memberInfo)
    {
        if (memberInfo == null || string.IsNullOrEmpty(userUUID)) 
            return;

        // User 개인별 길드 정보에 추가
        if (!m_GuildMemeberDic.ContainsKey(userUUID))
        {
            m_GuildMemeberDic.Add(userUUID, memberInfo);
        }

        switch ((eGuildMemberRank)memberInfo.GUILD_RANK)
        {
            case eGuildMemberRank.TYPE_RANK_1:
            case eGuildMemberRank.TYPE_RANK_2:
            case eGuildMemberRank.TYPE_RANK_3:
            case eGuildMemberRank.TYPE_RANK_4:
                {
                    if (!m_GuildMemberListDic.ContainsKey(memberInfo.GUILD_UUID))
                    {
                        Dictionary<string, GuildMemberInstanceInfo> temp = new Dictionary<string, GuildMemberInstanceInfo>();
                        m_GuildMemberListDic.Add(memberInfo.GUILD_UUID, temp);
                    }

                    if (!m_GuildMemberListDic[memberInfo.GUILD_UUID].ContainsKey(userUUID))
                    {
                        m_GuildMemberListDic[memberInfo.GUILD_UUID].Add(userUUID, memberInfo);
                    }

                    break;
                }
            case eGuildMemberRank.TYPE_APPLICATION:
                {
                    if (!m_GuildApplyMemberListDic.ContainsKey(memberInfo.GUILD_UUID))
                    {
                        Dictionary<string, GuildMemberInstanceInfo> temp = new Dictionary<string, GuildMemberInstanceInfo>();
                        m_GuildApplyMemberListDic.Add(memberInfo.GUILD_UUID, temp);
                    }

                    if (!m_GuildApplyMemberListDic[memberInfo.GUILD_UUID].ContainsKey(userUUID))
                    {
                        m_GuildApplyMemberListDic[memberInfo.GUILD_UUID].Add(userUUID, memberInfo);
                    }

                    break;
                }
            case eGuildMemberRank.TYPE_NONE:
            case eGuildMemberRank.TYPE_APPLICATION_BANISH:
            case eGuildMemberRank.TYPE_APPLICATION_DENY:
            case eGuildMemberRank.TYPE_NORMAL_QUIT:
                {
                    if (!m_GuildQuitMemberListDic.ContainsKey(memberInfo.GUILD_UUID))
                    {
                        Dictionary<string, GuildMemberInstanceInfo> temp = new Dictionary<string, GuildMemberInstanceInfo>();
                        m_GuildQuitMemberListDic.Add(memberInfo.GUILD_UUID, temp);
                    }

                    if (!m_GuildQuitMemberListDic[memberInfo.GUILD_UUID].ContainsKey(userUUID))
                    {
                        m_GuildQuitMemberListDic[memberInfo.GUILD_UUID].Add(userUUID, memberInfo);
                    }

                    break;
                }
        }
    }

    /// <summary>
    /// Takes a record out of the bucket that its current rank and guild id point to, so it must run
    /// before either of them changes; otherwise the entry stays behind in the old bucket. The
    /// record stays in the user index unless bDelete is set.
    /// </summary>
    public void RemoveGuildMemberInfo(string userUUID, bool bDelete = false)
    {
        if (string.IsNullOrEmpty(userUUID))
        {
            return;
        }

        GuildMemberInstanceInfo memberInfo = GetGuildMemberInstanceInfo(userUUID);
        if (memberInfo == null)
            return;

        switch ((eGuildMemberRank)memberInfo.GUILD_RANK)
        {
            case eGuildMemberRank.TYPE_RANK_1:
            case eGuildMemberRank.TYPE_RANK_2:
            case eGuildMemberRank.TYPE_RANK_3:
            case eGuildMemberRank.TYPE_RANK_4:
                {
                    if (!m_GuildMemberListDic.ContainsKey(memberInfo.GUILD_UUID))
                        break;

                    m_GuildMemberListDic[memberInfo.GUILD_UUID].Remove(userUUID);
                    // Empty buckets are dropped, which is why the list getters return null for a
                    // guild with no entries.
                    if (m_GuildMemberListDic[memberInfo.GUILD_UUID].Count <= 0)
                    {
                        m_GuildMemberListDic.Remove(memberInfo.GUILD_UUID);
                    }

                    break;
                }
            case eGuildMemberRank.TYPE_APPLICATION:
                {
                    if (!m_GuildApplyMemberListDic.ContainsKey(memberInfo.GUILD_UUID))
                        break;

                    m_GuildApplyMemberListDic[memberInfo.GUILD_UUID].Remove(userUUID);
                    if (m_GuildApplyMemberListDic[memberInfo.GUILD_UUID].Count <= 0)
                    {
                        m_GuildApplyMemberListDic.Remove(memberInfo.GUILD_UUID);
                    }

                    break;
                }
            case eGuildMemberRank.TYPE_NONE:
            case eGuildMemberRank.TYPE_APPLICATION_BANISH:
            case eGuildMemberRank.TYPE_APPLICATION_DENY:
            case eGuildMemberRank.TYPE_NORMAL_QUIT:
                {
                    if (!m_GuildQuitMemberListDic.ContainsKey(memberInfo.GUILD_UUID))
                        break;

                    m_GuildQuitMemberListDic[memberInfo.GUILD_UUID].Remove(userUUID);
                    if (m_GuildQuitMemberListDic[memberInfo.GUILD_UUID].Count <= 0)
                    {
                        m_GuildQuitMemberListDic.Remove(memberInfo.GUILD_UUID);
                    }

                    break;
                }
        }

        // Deletion removes the user-index entry and, in server mode, the database data, then calls
        // Destory on the object.
        if (bDelete)
        {
            DeleteGuildMemberInfo(userUUID);
            memberInfo.Destory();
            memberInfo = null;
        }
    }

    /// <summary>
    /// In server mode the database delete runs even when the user was not in the index.
    /// </summary>
    public void DeleteGuildMemberInfo(string userUUID)
    {
        // User 개인별 길드 정보에서 삭제
        if (m_GuildMemeberDic.ContainsKey(userUUID))
        {
            m_GuildMemeberDic.Remove(userUUID);
        }

        // 소속되어 있는 길드 정보가 사라지면 DB에도 제거
        if (HavanaGlobal.SERVER_MODE)
            ServerInterfaces.GameGuildManager.DeleteGuildMemberInstanceData(userUUID);
    }

    /// <summary>
    /// Replaces an already filed record with another object for the same user, choosing the bucket
    /// by the new object's rank, so a rank change still needs the remove-and-add path. The user
    /// index is replaced before the bucket checks, so a false return can still leave that change in
    /// place. For TYPE_NONE, TYPE_NORMAL_QUIT and any unlisted rank, only the user index is
    /// replaced.
    /// </summary>
    public bool UpdateGuildMemberInfo(GuildMemberInstanceInfo member)
    {
        if (member == null)
            return false;

        if (!m_GuildMemeberDic.ContainsKey(member.USER_UUID))
            return false;

        m_GuildMemeberDic[member.USER_UUID] = member;

        switch ((eGuildMemberRank)member.GUILD_RANK)
        {
            case eGuildMemberRank.TYPE_RANK_1:
            case eGuildMemberRank.TYPE_RANK_2:
            case eGuildMemberRank.TYPE_RANK_3:
            case eGuildMemberRank.TYPE_RANK_4:
                {
                    if (!m_GuildMemberListDic.ContainsKey(member.GUILD_UUID))
                        return false;

                    if (!m_GuildMemberListDic[member.GUILD_UUID].ContainsKey(member.USER_UUID))
                        return false;

                    m_GuildMemberListDic[member.GUILD_UUID][member.USER_UUID] = member;

                    break;
                }
            case eGuildMemberRank.TYPE_APPLICATION:
                {
                    if (!m_GuildApplyMemberListDic.ContainsKey(member.GUILD_UUID))
                        return false;

                    if (!m_GuildApplyMemberListDic[member.GUILD_UUID].ContainsKey(member.USER_UUID))
                        return false;

                    m_GuildApplyMemberListDic[member.GUILD_UUID][member.USER_UUID] = member;

                    break;
                }
            case eGuildMemberRank.TYPE_APPLICATION_BANISH:
            case eGuildMemberRank.TYPE_APPLICATION_DENY:
                {
                    if (!m_GuildQuitMemberListDic.ContainsKey(member.GUILD_UUID))
                        return false;

                    if (!m_GuildQuitMemberListDic[member.GUILD_UUID].ContainsKey(member.USER_UUID))
                        return false;

                    m_GuildQuitMemberListDic[member.GUILD_UUID][member.USER_UUID] = member;

                    break;
                }
        }

        return true;
    }

    /// <summary>
    /// A record stays in the user index across bucket moves, so this finds users in any state,
    /// including applicants and former members.
    /// </summary>
    public GuildMemberInstanceInfo GetGuildMemberInstanceInfo(string userUUID)
    {
        if (string.IsNullOrEmpty(userUUID))
            return null;

        if (!m_GuildMemeberDic.ContainsKey(userUUID))
            return null;

        return m_GuildMemeberDic[userUUID];
    }

    /// <summary>
    /// Membership means being in the member bucket of the guild the record points to, which the
    /// record enters only under TYPE_RANK_1 to TYPE_RANK_4.
    /// </summary>
    public bool IsGuildMember(string userUUID)
    {
        if (string.IsNullOrEmpty(userUUID))
            return false;

        GuildMemberInstanceInfo memberInfo = GetGuildMemberInstanceInfo(userUUID);

        if (memberInfo == null)
            return false;

        if (!m_GuildMemberListDic.ContainsKey(memberInfo.GUILD_UUID))
            return false;

        if (!m_GuildMemberListDic[memberInfo.GUILD_UUID].ContainsKey(userUUID))
            return false;

        return true;
    }

    /// <summary>
    /// The same lookup as IsGuildMember, applied to the applicant bucket.
    /// </summary>
    public bool IsApplicantMember(string userUUID)
    {
        if (string.IsNullOrEmpty(userUUID))
            return false;

        GuildMemberInstanceInfo memberInfo = GetGuildMemberInstanceInfo(userUUID);

        if (memberInfo == null)
            return false;

        if (!m_GuildApplyMemberListDic.ContainsKey(memberInfo.GUILD_UUID))
            return false;

        if (!m_GuildApplyMemberListDic[memberInfo.GUILD_UUID].ContainsKey(userUUID))
            return false;

        return true;
    }

    /// <summary>
    /// The same lookup, applied to the former-member bucket.
    /// </summary>
    public bool IsQuitMember(string userUUID)
    {
        if (string.IsNullOrEmpty(userUUID))
            return false;

        GuildMemberInstanceInfo memberInfo = GetGuildMemberInstanceInfo(userUUID);

        if (memberInfo == null)
            return false;

        if (!m_GuildQuitMemberListDic.ContainsKey(memberInfo.GUILD_UUID))
            return false;

        if (!m_GuildQuitMemberListDic[memberInfo.GUILD_UUID].ContainsKey(userUUID))
            return false;

        return true;
    }

    /// <summary>
    /// Finds only member-ranked records within the named guild; applicants and former members give
    /// null.
    /// </summary>
    public GuildMemberInstanceInfo GetUserGuildMemberInstanceData(string guildUUID, string userUUID)
    {
        if (string.IsNullOrEmpty(userUUID) || string.IsNullOrEmpty(guildUUID))
            return null;

        if (!m_GuildMemberListDic.ContainsKey(guildUUID))
            return null;

        if (!m_GuildMemberListDic[guildUUID].ContainsKey(userUUID))
            return null;

        return m_GuildMemberListDic[guildUUID][userUUID];
    }
    #endregion

    /// <summary>
    /// Alerts build up on the record until ProcessGuildNoticeConfirm clears them. Depending on the
    /// alert type, numberValue and stringValue carry a rank, a quit reason or a guild name.
    /// </summary>
    public void AddGuildMemberAlert(GuildMemberInstanceInfo memberInfo, GuildMemberAlert.ALERT_TYPE type, int numberValue, string stringValue)
    {
        if (memberInfo == null)
            return;

        GuildMemberAlert alert = new GuildMemberAlert();
        alert.m_alert = type;
        alert.m_numberValue = numberValue;
        alert.m_stringValue = stringValue;

        memberInfo.ALERT.Add(alert);
    }

    /// <summary>
    /// Removal runs first so the bucket is found under the rank held before dispersal. With
    /// withdraw set, the record is also deleted from the index and, in server mode, the database.
    /// </summary>
    public void GuildDisperseProcess(GuildMemberInstanceInfo member, bool withdraw = false)
    {
        if (member == null)
            return;

        RemoveGuildMemberInfo(member.USER_UUID, withdraw);
        member.DisperseInit();
    }

}
