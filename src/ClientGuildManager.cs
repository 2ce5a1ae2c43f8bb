/*
 * Client-side holder of the local player's guild state: the recommended and searched guild lists,
 * the guild being applied to, the player's own guild and member record, and the guild flag shown
 * on screen. Server payloads arrive as SimpleJSON nodes and are parsed into these objects through
 * the Set, Update, Add and Delete methods. Each Action_ method first checks permission, cooldown
 * and cost locally and reports any failure code to its optional callback without sending anything;
 * if the checks pass, it sends a request through NetworkManager, and the response handler reads
 * the outcome from the user's LastPacketResult. Whether a guild or an application exists is
 * decided only by a non-empty UUID on the stored data, and Init clears that state whenever the
 * manager is reset. Pending member alerts are shown newest group first, and each popup's
 * confirmation re-enters the alert routine until the list is empty.
 */
#pragma warning disable 1591

using System;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

public class ClientGuildManager : BaseManager<ClientGuildManager>
{
    /// <summary>
    /// Replaced wholesale by SetRecommendGuildData; the property getter recreates it if it has
    /// become null, so readers never get null.
    /// </summary>
    private List<BaseGuildData> m_RecommendGuildData = new List<BaseGuildData>();
    private List<BaseGuildData> m_SearchGuildData = new List<BaseGuildData>();

    /// <summary>
    /// Reference time for the guild info refresh cooldown in Action_SendGuildInfoRefresh;
    /// DateTime.MinValue lets the first refresh through at once.
    /// </summary>
    public DateTime LastGuildInfoRefresh = DateTime.MinValue;

    /// <summary>
    /// Both timestamps start at DateTime.MinValue so the first recommend refresh and the first
    /// search are never blocked; the Set methods stamp them when data is applied.
    /// </summary>
    public DateTime LastRecommendRefresh = DateTime.MinValue;
    public DateTime LastGuildSearch = DateTime.MinValue;

    /// <summary>
    /// Holds the guild with a pending application; an empty UUID on it means there is no
    /// application, as checked by IsApplyingGuildExist.
    /// </summary>
    private BaseGuildData m_ApplyingGuildData = new BaseGuildData();
    private DetailGuildData m_MyGuildData = new DetailGuildData();
    private GuildMemberData m_MyMemberData = new GuildMemberData();

    /// <summary>
    /// Stays null until the MyGuildFlag setter assigns it; UpdateGuildFlag does nothing while it is
    /// null.
    /// </summary>
    private GuildFlag m_MyGuildFlag = null;

    public long AttendanceGainedExp = 0L;

    /// <summary>
    /// Scratch stack reused by ActivateSpecialPopupUI to collect alerts to remove; it is cleared at
    /// the start of each pass and emptied again before any popup is shown.
    /// </summary>
    private Stack<GuildMemberAlert> m_sameTypeAlert = new Stack<GuildMemberAlert>();

    #region Get Set Method
    /// <summary> 추천 길드 리스트 </summary>
    public List<BaseGuildData> RecommendGuildData
    {
        // Lazily recreated with no Init call, because an empty list is already the cleared state.
        get
        {
            if (m_RecommendGuildData == null)
                m_RecommendGuildData = new List<BaseGuildData>();
            return m_RecommendGuildData;
        }
    }

    /// <summary> 검색 길드 리스트 </summary>
    public List<BaseGuildData> SearchGuildData
    {
        get
        {
            if (m_SearchGuildData == null)
                m_SearchGuildData = new List<BaseGuildData>();
            return m_SearchGuildData;
        }
    }

    /// <summary> 내 길드 데이터 </summary>
    public DetailGuildData MyGuildData
    {
        get
        {
            // A recreated instance gets Init so its UUID is empty and IsGuildExist reports no
            // guild instead of failing on null.
            if (m_MyGuildData == null)
            {
                m_MyGuildData = new DetailGuildData();
                m_MyGuildData.Init();
            }

            return m_MyGuildData;
        }
    }

    /// <summary> 내 길드 멤버 데이터 </summary>
    public GuildMemberData MyMemberData
    {
        get
        {
            if (m_MyMemberData == null)
            {
                m_MyMemberData = new GuildMemberData();
                m_MyMemberData.Init();
            }

            return m_MyMemberData;
        }
    }

    /// <summary> 내 길드 마크 </summary>
    public GuildFlag MyGuildFlag
    {
        get
        {
            return m_MyGuildFlag;
        }
        // Assigning a flag immediately syncs its visibility and sprite with the current guild
        // state.
        set
        {
            m_MyGuildFlag = value;
            UpdateGuildFlag();
        }
    }
    #endregion

    /// <summary>
    /// Hides the flag when the player has no guild; otherwise picks the sprite for the guild's
    /// EmblemIndex and shows it. IsGuildExist runs first, so m_MyGuildData is non-null by the time
    /// its EmblemIndex is read.
    /// </summary>
    public void UpdateGuildFlag()
    {
        if (m_MyGuildFlag != null)
        {
            if (!IsGuildExist())
            {
                m_MyGuildFlag.SelfObject.SetActive(false);
                return;
            }

            m_MyGuildFlag.SelectSprite = GuildSettings.GetEmblemString(m_MyGuildData.EmblemIndex);
            m_MyGuildFlag.SelfObject.SetActive(true);
        }
    }

    /// <summary> 길드 데이터 리셋 </summary>
    public override void Init()
    {
        // Each field is null-checked and then Init is called on it, so the existing instances are
        // cleared in place rather than swapped. The search list, LastGuildInfoRefresh and the flag
        // are not touched here.
        if (m_RecommendGuildData == null)
            m_RecommendGuildData = new List<BaseGuildData>();
        m_RecommendGuildData.Clear();

        if (m_ApplyingGuildData == null)
            m_ApplyingGuildData = new BaseGuildData();
        m_ApplyingGuildData.Init();

        if (m_MyGuildData == null)
            m_MyGuildData = new DetailGuildData();
        m_MyGuildData.Init();

        if (m_MyMemberData == null)
            m_MyMemberData = new GuildMemberData();
        m_MyMemberData.Init();

        LastRecommendRefresh = DateTime.MinValue;
        LastGuildSearch = DateTime.MinValue;
    }

    #region Boolean Methods

    /// <summary> 추천 길드 리스트를 갱신할 수 있는지 확인하는 함수 </summary>
    public bool IsAbleRefreshRecommendList()
    {
        // DateTime ticks are 100-nanosecond units. For example, a cooldown of 100,000,000 ticks is
        // 10 seconds, so a refresh stamped at 12:00:00 allows the next one at 12:00:10 or later.
        // The comparison uses local DateTime.Now.
        if (LastRecommendRefresh.AddTicks(GuildSettings.RecommendGuildRefreshCooltimeTicks) <= DateTime.Now)
            return true;
        else
            return false;
    }

    /// <summary> 길드 검색을 할 수 있는지 확인하는 함수 </summary>
    public bool IsAbleGuildSearch()
    {
        // Same rule as the recommend cooldown, but measured from LastGuildSearch and
        // GuildSearchCooltimeTicks.
        if (LastGuildSearch.AddTicks(GuildSettings.GuildSearchCooltimeTicks) <= DateTime.Now)
            return true;
        else
            return false;
    }

    #endregion

    /// <summary>
    /// Calls the base reset first, then clears the guild data through Init.
    /// </summary>
    protected override void OnResetManager()
    {
        base.OnResetManager();
        Init();
    }

    /// <summary> 추천 길드 리스트 셋팅 </summary>
    public void SetRecommendGuildData(JSONArray guildArray)
    {
        // The timestamp is set and the list cleared before the null check, so a null array still
        // starts the cooldown and leaves an empty list.
        LastRecommendRefresh = DateTime.Now;
        RecommendGuildData.Clear();

        if (guildArray == null)
            return;

        // Null entries are skipped. Every other entry is parsed into a fresh BaseGuildData, so the
        // list keeps the server's order minus the skipped nulls.
        for (int i = 0; i < guildArray.Count; i++)
        {
            JSONNode guildNode = guildArray[i];

            if (guildNode == null)
                continue;

            BaseGuildData newGuildData = new BaseGuildData();
            newGuildData.ParseData(guildNode);

            RecommendGuildData.Add(newGuildData);
        }
    }

    /// <summary>
    /// Same flow as SetRecommendGuildData, but for the search result list and LastGuildSearch.
    /// </summary>
    public void SetSearchGuildData(JSONArray guildArray)
    {
        LastGuildSearch = DateTime.Now;
        SearchGuildData.Clear();

        if (guildArray == null)
            return;

        for (int i = 0; i < guildArray.Count; i++)
        {
            JSONNode guildNode = guildArray[i];

            if (guildNode == null)
                continue;

            BaseGuildData newGuildData = new BaseGuildData();
            newGuildData.ParseData(guildNode);

            SearchGuildData.Add(newGuildData);
        }
    }

    /// <summary> 신청중 길드 데이터 리셋 </summary>
    public void ResetApplyingGuild()
    {
        // Clears the pending application in place, which makes IsApplyingGuildExist return false.
        if (m_ApplyingGuildData == null)
            m_ApplyingGuildData = new BaseGuildData();
        m_ApplyingGuildData.Init();
    }

    /// <summary> 신청중인 길드가 존재하는지 체크 </summary>
    public bool IsApplyingGuildExist()
    {
        // Repairs a null field before reading it, so the check never fails on null.
        if (m_ApplyingGuildData == null)
        {
            m_ApplyingGuildData = new BaseGuildData();
            m_ApplyingGuildData.Init();
        }

        return (string.IsNullOrEmpty(m_ApplyingGuildData.UUID) == false);
    }

    /// <summary> 신청중 길드 데이터 </summary>
    public BaseGuildData GetApplyingGuildData()
    {
        // Callers get null rather than the empty placeholder object when no application is
        // pending.
        if (IsApplyingGuildExist() == false)
            return null;

        return m_ApplyingGuildData;
    }

    /// <summary> 신청중 길드 데이터 갱신 </summary>
    public void UpdateApplyingGuildData(JSONNode guildData)
    {
        if (m_ApplyingGuildData == null)
        {
            m_ApplyingGuildData = new BaseGuildData();
            m_ApplyingGuildData.Init();
        }

        // Parses into the existing object rather than creating a new one.
        m_ApplyingGuildData.ParseData(guildData);
    }

    /// <summary> 길드 데이터 리셋 </summary>
    public void ResetGuild()
    {
        // Clearing in place empties the UUID, which is what IsGuildExist and GetGuildData test.
        if (m_MyGuildData == null)
            m_MyGuildData = new DetailGuildData();
        m_MyGuildData.Init();
    }

    /// <summary> 길드가 존재하는지 체크 </summary>
    public bool IsGuildExist()
    {
        // Lazily rebuilds the guild data before the UUID test; any caller can use this as a
        // non-null guard on m_MyGuildData.
        if (m_MyGuildData == null)
        {
            m_MyGuildData = new DetailGuildData();
            m_MyGuildData.Init();
        }

        return (string.IsNullOrEmpty(m_MyGuildData.UUID) == false);
    }

    /// <summary> 길드 데이터 </summary>
    public DetailGuildData GetGuildData()
    {
        // Returns null instead of the empty placeholder when the player has no guild.
        if (IsGuildExist() == false)
            return null;

        return m_MyGuildData;
    }

    /// <summary> 길드 데이터 갱신 </summary>
    public void UpdateGuildData(JSONNode guildData)
    {
        if (m_MyGuildData == null)
        {
            m_MyGuildData = new DetailGuildData();
            m_MyGuildData.Init();
        }

        m_MyGuildData.ParseData(guildData);
    }

    /// <summary> 자신의 멤버 데이터 갱신 </summary>
    public void UpdateMyMemberData(JSONNode memberData)
    {
        // Creates the record on demand so the parse always has a target.
        if (m_MyMemberData == null)
        {
            m_MyMemberData = new GuildMemberData();
            m_MyMemberData.Init();
        }

        m_MyMemberData.ParseData(memberData, false);

        // A MemberType of None after parsing means the player is neither member nor applicant, so
        // both the guild and the pending application are cleared.
        if (m_MyMemberData.MemberType == eGuildMemberType.None)
        {   // 길드를 탈퇴한것으로 판단.
            ResetGuild();
            ResetApplyingGuild();
        }

        // After a reset IsGuildExist is false, so this write is skipped. Otherwise the player's
        // own record replaces or adds the MemberList entry keyed by the player's RepresentInfo
        // UUID.
        if (IsGuildExist() == true)
            MyGuildData.MemberList[m_MyMemberData.RepresentInfo.UUID] = m_MyMemberData;
    }

    /// <summary>
    /// Routes a single member update: if USER_UUID matches the local player's UUID, the payload
    /// goes to UpdateMyMemberData; otherwise its RANK decides whether the entry is added as an
    /// applicant, removed as a member, removed as an applicant, or added as a member.
    /// </summary>
    public void UpdateMemberData(JSONNode memberData)
    {
        if (m_MyMemberData == null)
        {
            m_MyMemberData = new GuildMemberData();
            m_MyMemberData.Init();
        }

        // memberUUID comes from DIC_REPRESENT.UUID and is the key used for deletions; it stays
        // empty when that object or key is missing.
        bool isMyIndex = false;
        string memberUUID = string.Empty;
        if (JSONDataStruct.ContainsKey(memberData, "DIC_REPRESENT"))
        {
            JSONNode compactInfo = JSONDataStruct.GetDataObject(memberData, "DIC_REPRESENT");
            if (compactInfo != null && JSONDataStruct.ContainsKey(compactInfo, "UUID"))
            {
                memberUUID = JSONDataStruct.GetDataString(compactInfo, "UUID");
            }
        }

        if (JSONDataStruct.ContainsKey(memberData, "USER_UUID"))
        {
            string userUUID = JSONDataStruct.GetDataString(memberData, "USER_UUID");
            // An empty USER_UUID never counts as the local player, even if the player's own UUID
            // is also empty.
            if((string.Empty != userUUID) && (userUUID == m_MyMemberData.RepresentInfo.UUID))
            {
                isMyIndex = true;
            }
        }

        if (isMyIndex == true)
        {   // 자기자신의 정보가 수정됐을 때
            UpdateMyMemberData(memberData);
        }
        else
        {
            // A payload for another player without RANK changes nothing.
            if (JSONDataStruct.ContainsKey(memberData, "RANK") == true)
            {
                // The integer is cast straight to the enum, so any value not named in the cases
                // below falls through to default.
                eGuildMemberRank rank = (eGuildMemberRank)JSONDataStruct.GetDataInt(memberData, "RANK");
                switch (rank)
                {
                    case eGuildMemberRank.TYPE_APPLICATION:
                        // The whole payload is handed to AddGuildApplicant, which parses it.
                        m_MyGuildData.AddGuildApplicant(memberData);
                        break;
                    case eGuildMemberRank.TYPE_APPLICATION_BANISH:
                        // The BANISH rank removes the player from the member list, and the DENY
                        // rank removes them from the applicant list; both use the DIC_REPRESENT
                        // UUID.
                        m_MyGuildData.DeleteGuildMember(memberUUID);
                        break;
                    case eGuildMemberRank.TYPE_APPLICATION_DENY:
                        m_MyGuildData.DeleteGuildApplicant(memberUUID);
                        break;
                    // Any other rank is treated as a member. If the same UUID is still listed as a
                    // TYPE_APPLICATION applicant, that entry is removed first. For example, an
                    // accepted applicant arriving with a member rank leaves ApplicantList and
                    // joins MemberList.
                    default:
                        if (m_MyGuildData.ApplicantList.ContainsKey(memberUUID) == true)
                        {
                            GuildMemberData memInfo = null;
                            memInfo = m_MyGuildData.ApplicantList[memberUUID];
                            if (memInfo.Rank == eGuildMemberRank.TYPE_APPLICATION)
                            {
                                m_MyGuildData.DeleteGuildApplicant(memberUUID);
                            }
                        }
                        m_MyGuildData.AddGuildMember(memberData);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// A null array is ignored. Each element is passed to AddGuildMember without a null check.
    /// </summary>
    public void AddGuildMembers(JSONArray memList)
    {
        if (memList == null)
            return;

        if (m_MyGuildData == null)
        {
            m_MyGuildData = new DetailGuildData();
            m_MyGuildData.Init();
        }

        for (int i = 0; i < memList.Count; i++)
        {
            var memData = memList[i];
            m_MyGuildData.AddGuildMember(memData);
        }
    }

    /// <summary>
    /// Each element is converted to a string through SimpleJSON's string conversion, and all the
    /// UUIDs are removed in one DeleteGuildMember call.
    /// </summary>
    public void DeleteGuildMembers(JSONArray memList)
    {
        if (memList == null)
            return;

        if (m_MyGuildData == null)
        {
            m_MyGuildData = new DetailGuildData();
            m_MyGuildData.Init();
        }

        // The list is borrowed from RecycledObjectPool and used here only inside the using block.
        using (ContainerObject<List<string>> usingObject = RecycledObjectPool.GetContainer<List<string>>())
        {
            List<string> uidList = usingObject;
            for (int i = 0; i < memList.Count; i++)
            {
                var uid = (string)memList[i];
                uidList.Add(uid);
            }
            m_MyGuildData.DeleteGuildMember(uidList);
        }
    }

    public void AddGuildApplicants(JSONArray memList)
    {
        if (memList == null)
            return;

        if (m_MyGuildData == null)
        {
            m_MyGuildData = new DetailGuildData();
            m_MyGuildData.Init();
        }

        for (int i = 0; i < memList.Count; i++)
        {
            var memData = memList[i];
            m_MyGuildData.AddGuildApplicant(memData);
        }
    }

    /// <summary>
    /// Mirrors DeleteGuildMembers but removes the UUIDs from the applicant list.
    /// </summary>
    public void DeleteGuildApplicants(JSONArray memList)
    {
        if (memList == null)
            return;

        if (m_MyGuildData == null)
        {
            m_MyGuildData = new DetailGuildData();
            m_MyGuildData.Init();
        }

        using (ContainerObject<List<string>> usingObject = RecycledObjectPool.GetContainer<List<string>>())
        {
            List<string> uidList = usingObject;
            for (int i = 0; i < memList.Count; i++)
            {
                var uid = (string)memList[i];
                uidList.Add(uid);
            }
            m_MyGuildData.DeleteGuildApplicant(uidList);
        }
    }

    /// <summary>
    /// Local checks pass their own failure code; network responses pass the user's
    /// LastPacketResult.
    /// </summary>
    public delegate void GuildActionCB(ePacketResult resultCode);

    /// <summary> 길드 생성 액션 </summary>
    public void Action_GuildFoundation(int emblemIndex, string guildName, GuildActionCB cbMethod = null)
    {
        // Name, emblem and the player's items are validated by GuildSettings before anything is
        // sent; any non-success code goes straight to the callback.
        var nowPacketCode = GuildSettings.IsValidGuildFoundationData(emblemIndex, guildName, BaseManager<UserManager>.Instance.GetSelf().Item_Instance);
        if (nowPacketCode != ePacketResult.PACKET_RESULT_SUCCESSED)
        {
            if (cbMethod != null)
                cbMethod(nowPacketCode);
            return;
        }

        // A re-apply restriction time still in the future also blocks founding a guild.
        if (BaseManager<ClientGuildManager>.Instance.MyMemberData.ReApplyRestrictionTime > DateTime.Now)
        {
            if (cbMethod != null)
                cbMethod(ePacketResult.PACKET_RESULT_GUILD_APPLY_COOLTIME);
            return;
        }

        BaseManager<NetworkManager>.Instance.SendGuildFoundation(emblemIndex, guildName
            , (objectBody) =>
            {
                if (cbMethod == null)
                    return;

                // For the three not-enough results and INVALID_PACKET the callback is not invoked;
                // every other result, including success, is forwarded.
                switch (BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult)
                {
                    case ePacketResult.PACKET_RESULT_NOT_ENOUGH_MONEY:
                    case ePacketResult.PACKET_RESULT_NOT_ENOUGH_CASH:
                    case ePacketResult.PACKET_RESULT_NOT_ENOUGH_COST:
                    case ePacketResult.PACKET_RESULT_INVALID_PACKET:
                        break;

                    default:
                        cbMethod(BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult);
                        break;
                }
            }
        );
    }

    /// <summary> 길드 마크 수정 액션 </summary>
    public void Action_EditGuildEmblem(int emblemIndex, GuildActionCB cbMethod = null)
    {
        // Permission comes from the player's Rank checked against the EDIT_EMBLEM entry in
        // GuildSettings.
        if (GuildSettings.IsAbleGuildAction(m_MyMemberData.Rank, eGuildPermissionType.EDIT_EMBLEM) == false)
        {
            if (cbMethod != null)
                cbMethod(ePacketResult.PACKET_RESULT_GUILD_ACTION_NO_PERMISSION);
            return;
        }

        GuildEmblemTemplate emblemTemplate;
        bool ret = GuildSettings.TryGetEmblem(emblemIndex, out emblemTemplate);
        if (ret == false || emblemTemplate == null)
        {
            if (cbMethod != null)
                cbMethod(ePacketResult.PACKET_RESULT_EMBLEM_INVALID);
            return;
        }

        // The value tested depends on the emblem's condition type: LEVEL uses the guild's Level
        // and RANKING uses its Ranking. For example, a LEVEL emblem with a guild at level 5 calls
        // IsConditionTrue(5). Any other condition type is rejected as invalid.
        int myGuildData = 0;
        if (emblemTemplate.ConditionType == GuildEmblemTemplate.eConditionType.LEVEL)
        {
            myGuildData = m_MyGuildData.Level;
        }
        else if (emblemTemplate.ConditionType == GuildEmblemTemplate.eConditionType.RANKING)
        {
            myGuildData = m_MyGuildData.Ranking;
        }
        else
        {
            if (cbMethod != null)
                cbMethod(ePacketResult.PACKET_RESULT_EMBLEM_INVALID);
            return;
        }

        if (emblemTemplate.IsConditionTrue(myGuildData) == false)
        {
            if (cbMethod != null)
                cbMethod(ePacketResult.PACKET_RESULT_GUILD_EMBLEM_NOT_USABLE);
            return;
        }

        BaseManager<NetworkManager>.Instance.SendGuildEmblemChange(emblemIndex
            , (objectBody) =>
            {
                if (cbMethod == null)
                    return;
                cbMethod(BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult);
            }
        );
    }

    /// <summary> 길드 공지사항 갱신 액션 </summary>
    public void Action_EditGuildNotice(string noticeStr, GuildActionCB cbMethod = null)
    {
        if (GuildSettings.IsAbleGuildAction(m_MyMemberData.Rank, eGuildPermissionType.EDIT_NOTICE) == false)
        {
            if (cbMethod != null)
                cbMethod(ePacketResult.PACKET_RESULT_GUILD_ACTION_NO_PERMISSION);
            return;
        }

        // A null notice returns without calling the callback.
        if (noticeStr == null)
            return;

        // The limit is compared with string.Length, which counts UTF-16 code units.
        if (noticeStr.Length > GuildSettings.GuildNoticeStringLengthRestriction)
        {
            if (cbMethod != null)
                cbMethod(ePacketResult.PACKET_RESULT_GUILD_NOTICE_TOO_LONG);
            return;
        }

        BaseManager<NetworkManager>.Instance.SendGuildNoticeChange(noticeStr,
            (objectBody) =>
            {
                if (cbMethod == null)
                    return;
                cbMethod(BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult);
            }
        );
    }

    /// <summary> 길드 탈퇴하기 액션 </summary>
    public void Action_QuitGuild(GuildActionCB cbMethod = null)
    {
        // Anyone who is not a full member, applicants included, returns silently with no callback.
        if (MyMemberData.MemberType != eGuildMemberType.Member)
            return;

        // A guild master may leave only when alone: either CurMember above 1 or more than one
        // MemberList entry blocks the quit. For example, CurMember 1 with 2 list entries is still
        // rejected.
        if (MyMemberData.Rank == eGuildMemberRank.TYPE_RANK_1)
        {   // 길드장이라면
            // 마스터 양도가 선행되어 잇어야함.
            if (MyGuildData.CurMember > 1 || MyGuildData.MemberList.Count > 1)
            {
                if (cbMethod != null)
                    cbMethod(ePacketResult.PACKET_RESULT_GUILD_MEMBER_REMAINED);
                return;
            }
        }

        BaseManager<NetworkManager>.Instance.SendGuildQuit(
            (objectBody) =>
            {
                // Local guild data is cleared only when the server reports success; the callback
                // receives the result either way.
                if (BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult == ePacketResult.PACKET_RESULT_SUCCESSED)
                {
                    ResetGuild();
                }

                if (cbMethod == null)
                    return;
                cbMethod(BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult);
            }
        );
    }

    /// <summary> 길드 가입 조건 변경 액션 </summary>
    public void Action_ChangeGuildJoinRule(eGuildMemberJoinRule ruleType, int restrictionLv, GuildActionCB cbMethod = null)
    {
        // Only the permission is checked here; ruleType and restrictionLv are sent as given.
        if (GuildSettings.IsAbleGuildAction(m_MyMemberData.Rank, eGuildPermissionType.EDIT_JOIN_RULE) == false)
        {
            if (cbMethod != null)
                cbMethod(ePacketResult.PACKET_RESULT_GUILD_ACTION_NO_PERMISSION);
            return;
        }

        BaseManager<NetworkManager>.Instance.SendGuildJoinRuleChange((int)ruleType, restrictionLv
            , (objectBody) =>
            {
                if (cbMethod == null)
                    return;
                cbMethod(BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult);
            }
        );
    }

    /// <summary> 가입 신청 수락 액션 </summary>
    public void Action_AcceptGuildApply(GuildMemberData memData, GuildActionCB cbMethod = null)
    {
        // A target without a UUID returns silently, with no callback.
        if (memData == null || memData.RepresentInfo == null || string.IsNullOrEmpty(memData.RepresentInfo.UUID) == true)
            return;

        // The capacity check runs before the permission check, so a full guild reports MEMBER_FULL
        // even to a member without the right to accept.
        if (m_MyGuildData.CurMember >= m_MyGuildData.MaxMember)
        {
            if (cbMethod != null)
                cbMethod(ePacketResult.PACKET_RESULT_GUILD_MEMBER_FULL);
            return;
        }

        if (GuildSettings.IsAbleGuildAction(m_MyMemberData.Rank, eGuildPermissionType.ACCEPT_APPLY) == false)
        {
            if (cbMethod != null)
                cbMethod(ePacketResult.PACKET_RESULT_GUILD_ACTION_NO_PERMISSION);
            return;
        }

        BaseManager<NetworkManager>.Instance.SendGuildApplyAccept(memData.RepresentInfo.UUID
            , (objectBody) =>
            {
                if (cbMethod == null)
                    return;
                cbMethod(BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult);
            }
        );
    }

    /// <summary> 가입 신청 거절 액션 </summary>
    public void Action_DenyGuildApply(GuildMemberData memData, GuildActionCB cbMethod = null)
    {
        // Same silent guard as the accept action; only DENY_APPLY permission is checked.
        if (memData == null || memData.RepresentInfo == null || string.IsNullOrEmpty(memData.RepresentInfo.UUID) == true)
            return;

        if (GuildSettings.IsAbleGuildAction(m_MyMemberData.Rank, eGuildPermissionType.DENY_APPLY) == false)
        {
            if (cbMethod != null)
                cbMethod(ePacketResult.PACKET_RESULT_GUILD_ACTION_NO_PERMISSION);
            return;
        }

        BaseManager<NetworkManager>.Instance.SendGuildApplyDeny(memData.RepresentInfo.UUID
            , (objectBody) =>
            {
                if (cbMethod == null)
                    return;
                cbMethod(BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult);
            }
        );
    }

    /// <summary> 멤버 직급 변경 액션 </summary>
    public void Action_ChangeMemberRank(GuildMemberData guildMember, eGuildMemberRank toRankType, GuildActionCB cbMethod = null)
    {
        // Unlike accept and deny, a missing target here reports INVALID_PACKET to the callback.
        if (guildMember == null || guildMember.RepresentInfo == null || string.IsNullOrEmpty(guildMember.RepresentInfo.UUID) == true)
        {
            if (cbMethod != null)
                cbMethod(ePacketResult.PACKET_RESULT_INVALID_PACKET);
            return;
        }

        if (GuildSettings.IsAbleGuildAction(m_MyMemberData.Rank, eGuildPermissionType.CHANGE_RANK) == false)
        {
            if (cbMethod != null)
                cbMethod(ePacketResult.PACKET_RESULT_GUILD_ACTION_NO_PERMISSION);
            return;
        }

        // The ranks are compared as enum values. The action is allowed only when the player's
        // value is strictly lower than the target's: own 1 against target 3 passes, while own 2
        // against target 2 is rejected.
        if (m_MyMemberData.Rank >= guildMember.Rank)
        {
            if (cbMethod != null)
                cbMethod(ePacketResult.PACKET_RESULT_GUILD_ACTION_NO_PERMISSION);
            return;
        }

        // Only TYPE_RANK_2 and TYPE_RANK_4 are accepted as new ranks.
        if (toRankType != eGuildMemberRank.TYPE_RANK_2 && toRankType != eGuildMemberRank.TYPE_RANK_4)
        {
            if (cbMethod != null)
                cbMethod(ePacketResult.PACKET_RESULT_INVALID_PACKET);
            return;
        }

        // Asking for the target's current rank returns silently without sending.
        if (guildMember.Rank == toRankType)
            return;

        BaseManager<NetworkManager>.Instance.SendGuildMemberRankChange(guildMember.RepresentInfo.UUID, (int)toRankType
            , (objectBody) =>
            {
                if (cbMethod == null)
                    return;
                cbMethod(BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult);
            }
        );
    }

    /// <summary> 길드장 양도 액션 </summary>
    public void Action_ChangeGuildMaster(GuildMemberData userData, GuildActionCB cbMethod = null)
    {
        // The player's own entry is recognised by comparing nicknames, not UUIDs; that case, a
        // null target and an empty UUID all return without a callback.
        if (userData == null || userData.RepresentInfo == null
            || userData.RepresentInfo.NICKNAME == BaseManager<UserManager>.Instance.GetSelf().User_Instance.NICKNAME
            || string.IsNullOrEmpty(userData.RepresentInfo.UUID) == true)
        {
            return;
        }

        // Only TYPE_RANK_1 may hand over the guild; GuildSettings permissions are not consulted
        // here.
        if (m_MyMemberData.Rank != eGuildMemberRank.TYPE_RANK_1)
        {
            if (cbMethod != null)
                cbMethod(ePacketResult.PACKET_RESULT_GUILD_ACTION_NO_PERMISSION);
            return;
        }

        BaseManager<NetworkManager>.Instance.SendGuildMasterChange(userData.RepresentInfo.UUID
            , (objectBody) =>
            {
                if (cbMethod == null)
                    return;
                cbMethod(BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult);
            }
        );
    }

    /// <summary> 길드원 추방 액션 </summary>
    public void Action_BanishMember(GuildMemberData guildMember, GuildActionCB cbMethod = null)
    {
        if (guildMember == null || guildMember.RepresentInfo == null || string.IsNullOrEmpty(guildMember.RepresentInfo.UUID) == true)
        {
            if (cbMethod != null)
                cbMethod(ePacketResult.PACKET_RESULT_INVALID_PACKET);
            return;
        }

        // Uses the same two-step check as the rank change: the BANISH permission, then a strictly
        // lower own rank value than the target's.
        if (GuildSettings.IsAbleGuildAction(m_MyMemberData.Rank, eGuildPermissionType.BANISH) == false)
        {
            if (cbMethod != null)
                cbMethod(ePacketResult.PACKET_RESULT_GUILD_ACTION_NO_PERMISSION);
            return;
        }

        if (m_MyMemberData.Rank >= guildMember.Rank)
        {
            if (cbMethod != null)
                cbMethod(ePacketResult.PACKET_RESULT_GUILD_ACTION_NO_PERMISSION);
            return;
        }

        BaseManager<NetworkManager>.Instance.SendGuildMemberBanish(guildMember.RepresentInfo.UUID
            , (objectBody) =>
            {
                if (cbMethod == null)
                    return;
                cbMethod(BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult);
            }
        );
    }

    /// <summary> 길드 해체 액션 </summary>
    public void Action_DisperseGuild(GuildActionCB cbMethod = null)
    {
        if (GuildSettings.IsAbleGuildAction(m_MyMemberData.Rank, eGuildPermissionType.DISPERSE) == false)
        {
            if (cbMethod != null)
                cbMethod(ePacketResult.PACKET_RESULT_GUILD_ACTION_NO_PERMISSION);
            return;
        }

        BaseManager<NetworkManager>.Instance.SendGuildDisperse(
            (objectBody) =>
            {
                // On success the guild is cleared, MemberType is set to None and the flag is
                // refreshed, which hides it because the guild UUID is now empty.
                if (BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult == ePacketResult.PACKET_RESULT_SUCCESSED)
                {
                    ResetGuild();
                    MyMemberData.MemberType = eGuildMemberType.None;
                    UpdateGuildFlag();
                }

                if (cbMethod == null)
                    return;
                cbMethod(BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult);
            }
        );
    }

    /// <summary> 길드에 기부 액션 </summary>
    public void Action_Donate(int donateTemplateID, GuildActionCB cbMethod = null)
    {
        // Only full members can donate; applicants and non-members get NO_PERMISSION.
        if (m_MyMemberData.MemberType != eGuildMemberType.Member)
        {
            if (cbMethod != null)
                cbMethod(ePacketResult.PACKET_RESULT_GUILD_ACTION_NO_PERMISSION);
            return;
        }

        if (m_MyMemberData.RemainedDonationCount <= 0)
        {
            if (cbMethod != null)
                cbMethod(ePacketResult.PACKET_RESULT_GUILD_NO_REMAIN_DONATION_COUNT);
            return;
        }

        GuildDonateTemplate donateTemp = null;
        // An unknown donation template ID is reported as INVALID_PACKET.
        if (GuildSettings.DonateDictionary.TryGetValue(donateTemplateID, out donateTemp) == false)
        {
            if (cbMethod != null)
                cbMethod(ePacketResult.PACKET_RESULT_INVALID_PACKET);
            return;
        }

        // Checks the player's own count of the template's donation item against the required
        // amount.
        if (BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItem(donateTemp.DonateItemTemplateID).Count < donateTemp.DonateItemAmount)
        {
            if (cbMethod != null)
            {   // 재화 종류에 따라 결과 값이 다름.
                // Item template 1 maps to NOT_ENOUGH_MONEY and 2 to NOT_ENOUGH_CASH; for any other
                // item ID the callback is not invoked, though the action still stops.
                if (donateTemp.DonateItemTemplateID == 1)
                    cbMethod(ePacketResult.PACKET_RESULT_NOT_ENOUGH_MONEY);
                else if (donateTemp.DonateItemTemplateID == 2)
                    cbMethod(ePacketResult.PACKET_RESULT_NOT_ENOUGH_CASH);
            }
            return;
        }

        BaseManager<NetworkManager>.Instance.SendGuildDonate(donateTemplateID
            , (objectBody) =>
            {
                if (cbMethod == null)
                    return;
                cbMethod(BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult);
            }
        );
    }

    /// <summary> 추천 길드 리스트 업데이트 액션 </summary>
    public void Action_UpdateRecommendGuild(GuildActionCB cbMethod = null)
    {
        // While the cooldown is running the call reports success without sending, so the caller
        // keeps showing the cached list. LastRecommendRefresh is stamped only when
        // SetRecommendGuildData applies new data.
        if (IsAbleRefreshRecommendList() == false)
        {
            if (cbMethod != null)
                cbMethod(ePacketResult.PACKET_RESULT_SUCCESSED);
            return;
        }

        // Players who already belong to a guild are refused; applicants and players with no guild
        // may refresh.
        if (m_MyMemberData.MemberType == eGuildMemberType.Member)
        {
            if (cbMethod != null)
                cbMethod(ePacketResult.PACKET_RESULT_GUILD_ACTION_NO_PERMISSION);
            return;
        }

        BaseManager<NetworkManager>.Instance.SendGuildRecommendListUpdate(
            (objectBody) =>
            {
                if (cbMethod == null)
                    return;
                cbMethod(BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult);
            }
        );
    }

    /// <summary> 길드 검색 액션 </summary>
    public void Action_SearchGuild(string guildStr, GuildActionCB cbMethod = null)
    {
        // During the search cooldown the call returns without calling the callback.
        if (IsAbleGuildSearch() == false)
            return;

        // Only a search string that GuildSettings accepts as a guild name is sent.
        if (GuildSettings.IsValidGuildNameString(guildStr) == false)
        {
            if (cbMethod != null)
                cbMethod(ePacketResult.PACKET_RESULT_GUILDNAME_INVALID);
            return;
        }

        BaseManager<NetworkManager>.Instance.SendGuildSearchName(guildStr,
            (objectBody) =>
            {
                if (cbMethod == null)
                    return;
                cbMethod(BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult);
            }
        );
    }

    /// <summary> 길드에 가입 신청 액션 </summary>
    public void Action_SendGuildApply(BaseGuildData guildData, GuildActionCB cbMethod = null)
    {
        if (guildData == null)
            return;

        // Both applicants and members are rejected with ALREADY_APPLIED; only a player with
        // MemberType None may apply.
        if (m_MyMemberData.MemberType != eGuildMemberType.None)
        {
            if (cbMethod != null)
                cbMethod(ePacketResult.PACKET_RESULT_GUILD_ALREADY_APPLIED);
            return;
        }

        if (m_MyMemberData.ReApplyRestrictionTime > DateTime.Now)
        {
            if (cbMethod != null)
                cbMethod(ePacketResult.PACKET_RESULT_GUILD_APPLY_COOLTIME);
            return;
        }

        // The application is sent with the guild's Name, not its UUID.
        BaseManager<NetworkManager>.Instance.SendGuildApply(guildData.Name,
            (objectBody) =>
            {
                if (cbMethod == null)
                    return;
                cbMethod(BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult);
            }
        );
    }

    /// <summary> 길드 가입 신청 취소 액션 </summary>
    public void Action_SendGuildApplyCancel(GuildActionCB cbMethod = null)
    {
        if (m_MyMemberData.MemberType != eGuildMemberType.Applicant)
        {
            if (cbMethod != null)
                cbMethod(ePacketResult.PACKET_RESULT_GUILD_ACTION_NO_PERMISSION);
            return;
        }

        BaseManager<NetworkManager>.Instance.SendGuildApplyCancel(
            (objectBody) =>
            {
                // The local pending application is cleared only on success; the callback still
                // receives any result.
                if (BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult == ePacketResult.PACKET_RESULT_SUCCESSED)
                {
                    ResetApplyingGuild();
                }

                if (cbMethod == null)
                    return;

                cbMethod(BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult);
            }
        );
    }

    public void Action_SendGuildInfoRefresh(Action onFinishRefresh)
    {
        // While the cooldown is running, onFinishRefresh is still invoked, so callers continue the
        // same way whether or not a request was sent. LastGuildInfoRefresh is not updated in this
        // method.
        if (LastGuildInfoRefresh.AddTicks(GuildSettings.GuildInfoRefreshCooltimeTicks) > DateTime.Now)
        {   // 아직 갱신할 수 없는 상태
            if (onFinishRefresh != null)
                onFinishRefresh();
            return;
        }

        BaseManager<NetworkManager>.Instance.SendGuildInfoRefresh(
            (objectBody) =>
            {
                if (onFinishRefresh != null)
                    onFinishRefresh();
            }
        );
    }

    public void Action_NoticeConfirmed(Action onFinishConfirm)
    {
        // Sends the confirmation with no local checks; the callback runs once the response handler
        // is called.
        BaseManager<NetworkManager>.Instance.SendGuildNoticeConfirmed(
            (objectBody) =>
            {
                if (onFinishConfirm != null)
                    onFinishConfirm();
            }
        );
    }

    /// <summary> 스킬 레벨업 액션 </summary>
    public void Action_SendSkillImprove(eGuildSkillLineType lineType, GuildActionCB cbMethod = null)
    {
        // Requires an existing guild and the member's EDIT_SKILL permission before skill levels
        // are read.
        if (IsGuildExist() == false)
        {
            if (cbMethod != null)
                cbMethod(ePacketResult.PACKET_RESULT_GUILD_ACTION_NO_PERMISSION);
            return;
        }

        if (m_MyMemberData.IsAbleAction(eGuildPermissionType.EDIT_SKILL) == false)
        {
            if (cbMethod != null)
                cbMethod(ePacketResult.PACKET_RESULT_GUILD_ACTION_NO_PERMISSION);
            return;
        }

        int nowLevel = 0, targetLevel = 0;
        // nowLevel and targetLevel for the skill line come from the guild data; if they cannot be
        // found, INVALID_PACKET is reported.
        if (m_MyGuildData.GetSkillData(lineType, out nowLevel, out targetLevel) == false)
        {
            if (cbMethod != null)
                cbMethod(ePacketResult.PACKET_RESULT_INVALID_PACKET);
            return;
        }

        GuildSkillTemplate nowSkillTemp = GuildSettings.GetSkill(lineType, nowLevel);
        if (nowSkillTemp == null)
        {
            if (cbMethod != null)
                cbMethod(ePacketResult.PACKET_RESULT_INVALID_PACKET);
            return;
        }

        bool isMaxLevel = false;
        // The final-level case is chosen by comparing targetLevel with the MaxLevel of the current
        // level's template. For example, nowLevel 3, targetLevel 5 and MaxLevel 5 take the first
        // branch below, and the check is made with level 4.
        if (targetLevel >= nowSkillTemp.MaxLevel)
        {   // 최종 스킬레벨 의 경우
            isMaxLevel = true;
        }

        if (isMaxLevel)
        {
            // In the final-level branch the level passed is nowLevel + 1; otherwise nowLevel
            // itself is passed, with the guild level and both current values.
            if (GuildSettings.IsGuildAbleImproveSkill(lineType, nowLevel + 1, m_MyGuildData.Level, nowLevel, targetLevel) == false)
            {
                if (cbMethod != null)
                    cbMethod(ePacketResult.PACKET_RESULT_GUILD_SKILL_NOT_ENABLED);
                return;
            }
        }
        else
        {
            // 레벨업이 가능한지
            if (GuildSettings.IsGuildAbleImproveSkill(lineType, nowLevel, m_MyGuildData.Level, nowLevel, targetLevel) == false)
            {
                if (cbMethod != null)
                    cbMethod(ePacketResult.PACKET_RESULT_GUILD_SKILL_NOT_ENABLED);
                return;
            }
        }

        // At least one unspent guild skill point is required.
        if (m_MyGuildData.GetRemainedSkillPoint() < 1)
        {
            if (cbMethod != null)
                cbMethod(ePacketResult.PACKET_RESULT_GUILD_SKILL_POINT_NOT_ENOUGH);
            return;
        }

        BaseManager<NetworkManager>.Instance.SendGuildSkillImprove((int)lineType,
            (objectBody) =>
            {
                if (cbMethod == null)
                    return;

                cbMethod(BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult);
            }
        );
    }

    /// <summary> 스킬 초기화 액션 </summary>
    public void Action_SendSkillReset(GuildActionCB cbMethod = null)
    {
        // Same existence and EDIT_SKILL guards as skill improvement.
        if (IsGuildExist() == false)
        {
            if (cbMethod != null)
                cbMethod(ePacketResult.PACKET_RESULT_GUILD_ACTION_NO_PERMISSION);
            return;
        }

        if (m_MyMemberData.IsAbleAction(eGuildPermissionType.EDIT_SKILL) == false)
        {
            if (cbMethod != null)
                cbMethod(ePacketResult.PACKET_RESULT_GUILD_ACTION_NO_PERMISSION);
            return;
        }

        // Remaining points equal to the guild level are taken to mean that no point has been
        // spent. For example, a level-7 guild with 7 remaining points reports ALREADY_INITIALIZED.
        if (m_MyGuildData.GetRemainedSkillPoint() == m_MyGuildData.Level)
        {
            if (cbMethod != null)
                cbMethod(ePacketResult.PACKET_RESULT_GUILD_SKILL_ALREADY_INITIALIZED);
            return;
        }

        // The reset cost is read from the player's stock of the configured item; the failure code
        // depends on the item's subtype: money, cash, or any other cost.
        var cost = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItem(GuildSettings.SkillResetReq_TemplateID);
        if (cost.Count < GuildSettings.SkillResetReq_ItemAmount)
        {
            // With no callback there is nothing to report, so the action just stops.
            if (cbMethod == null)
                return;

            if (cost.Template.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_MONEY)
                cbMethod(ePacketResult.PACKET_RESULT_NOT_ENOUGH_MONEY);
            else if (cost.Template.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_CASH)
                cbMethod(ePacketResult.PACKET_RESULT_NOT_ENOUGH_CASH);
            else
                cbMethod(ePacketResult.PACKET_RESULT_NOT_ENOUGH_COST);
            return;
        }

        BaseManager<NetworkManager>.Instance.SendGuildSkillReset(
            (objectBody) =>
            {
                if (cbMethod == null)
                    return;

                cbMethod(BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult);
            }
        );
    }

    /// <summary> 제단 보상 획득 액션 </summary>
    public void Action_SendClaimShrineReward(int idx, GuildActionCB cbMethod = null)
    {
        if (IsGuildExist() == false)
        {
            if (cbMethod != null)
                cbMethod(ePacketResult.PACKET_RESULT_GUILD_ACTION_NO_PERMISSION);
            return;
        }

        GuildShrineRewardTemplate tempData;
        // The reward index must exist in GuildSettings and the guild's accumulated shrine points
        // must reach its ReqPoint.
        if (GuildSettings.TryGetShrineData(idx, out tempData) == false)
        {
            if (cbMethod != null)
                cbMethod(ePacketResult.PACKET_RESULT_INVALID_PACKET);
            return;
        }

        if (m_MyGuildData.ShrineData.AccumulatePoint < tempData.ReqPoint)
        {
            if (cbMethod != null)
                cbMethod(ePacketResult.PACKET_RESULT_GUILD_SHRINE_REWARD_NOT_ENOUGH_POINT);
            return;
        }

        // Only rewards listed in TotalIdx count as opened; null entries there are skipped.
        bool isContain = false;
        for (int i = 0; i < m_MyGuildData.ShrineData.TotalIdx.Count; i++)
        {
            GuildShrineRewardTemplate temp = m_MyGuildData.ShrineData.TotalIdx[i];
            if (temp == null)
                continue;

            if (temp.Index == idx)
            {
                isContain = true;
                break;
            }
        }

        if (isContain == false)
        {
            if (cbMethod != null)
                cbMethod(ePacketResult.PACKET_RESULT_GUILD_SHRINE_REWARD_NOT_OPENED);
            return; ;
        }

        // An index already in ObtainedIdx is rejected before sending.
        if (m_MyGuildData.ShrineData.ObtainedIdx.Contains(idx) == true)
        {
            if (cbMethod != null)
                cbMethod(ePacketResult.PACKET_RESULT_GUILD_SHRINE_REWARD_ALREADY_OBTAINED);
            return;
        }

        BaseManager<NetworkManager>.Instance.SendGuildClaimShrineReward(idx,
            (objectBody) =>
            {
                // The response body is read as a JSONNode and its INDEX is recorded in
                // ObtainedIdx; the Contains check keeps the list free of duplicates.
                var packData = objectBody as JSONNode;

                int obtainedIdx = JSONDataStruct.GetDataInt(packData, "INDEX");
                if (MyGuildData != null && MyGuildData.ShrineData != null && MyGuildData.ShrineData.ObtainedIdx != null)
                {
                    if (MyGuildData.ShrineData.ObtainedIdx.Contains(obtainedIdx) == false)
                    {
						MyGuildData.ShrineData.ObtainedIdx.Add(obtainedIdx);
                    }
                }

                
                if (cbMethod == null)
                    return;

                cbMethod(BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult);
            }
        );
    }

    /// <summary> 길드 내 멤버 관련 특수 팝업 보여주는 함수 </summary>
    /// <param name="isAfterShowingPopup"> 팝업 창 표시 이후 공지 확인 처리 여부 </param>
    public void ActivateSpecialPopupUI(bool isAfterShowingPopup, System.Action afterConfirmNotice = null)
    {
        // notice 탈퇴, 가입거부 , 강퇴 순차적으로 체크 및 처리
        if (MyMemberData.AlertList.Count == 0)
        {
            // With no alerts left, a pass reached after showing a popup sends the notice
            // confirmation and runs afterConfirmNotice once it completes; a first call with
            // nothing to show runs afterConfirmNotice directly.
            if (isAfterShowingPopup == true)
            {
                BaseManager<ClientGuildManager>.Instance.Action_NoticeConfirmed(() =>
                {
                    if (afterConfirmNotice != null)
                        afterConfirmNotice();
                });
            }
            else
            {
                if (afterConfirmNotice != null)
                    afterConfirmNotice();
            }
            return;
        }

        // 무조건 최근 것부터 처리. 마지막 인덱스를 뽑아옴
        GuildMemberAlert notice = MyMemberData.AlertList[MyMemberData.AlertList.Count - 1];
        // A null entry at the end is dropped and the routine starts over.
        if (notice == null)
        {   // 말도 안되는 경우지만, 만에하나 발생했을 경우 초기화
            MyMemberData.AlertList.RemoveAt(MyMemberData.AlertList.Count - 1);
            ActivateSpecialPopupUI(isAfterShowingPopup: false, afterConfirmNotice: afterConfirmNotice);
            return;
        }

        // Collects every alert in the same group as the newest one: DENIED alerts form one group,
        // and QUIT and RANK alerts form another. The newest alert itself matches its group, so it
        // is collected too. For example, with [RANK, DENIED, QUIT] and QUIT newest, RANK and QUIT
        // are collected and DENIED is left for a later pass.
        m_sameTypeAlert.Clear();
        for (int i = 0; i < MyMemberData.AlertList.Count; i++)
        {
            switch (notice.m_alert)
            {
                case GuildMemberAlert.ALERT_TYPE.ALERT_TYPE_DENIED:
                    if (MyMemberData.AlertList[i].m_alert == GuildMemberAlert.ALERT_TYPE.ALERT_TYPE_DENIED)
                    {
                        m_sameTypeAlert.Push(MyMemberData.AlertList[i]);
                    }
                    break;
                case GuildMemberAlert.ALERT_TYPE.ALERT_TYPE_QUIT:
                case GuildMemberAlert.ALERT_TYPE.ALERT_TYPE_RANK:
                    if (MyMemberData.AlertList[i].m_alert == GuildMemberAlert.ALERT_TYPE.ALERT_TYPE_QUIT ||
                        MyMemberData.AlertList[i].m_alert == GuildMemberAlert.ALERT_TYPE.ALERT_TYPE_RANK)
                    {
                        m_sameTypeAlert.Push(MyMemberData.AlertList[i]);
                    }
                    break;
            }
        }

        // Removal happens after the scan, so the loop's indices were not shifted while it ran.
        while (m_sameTypeAlert.Count > 0)
        {
            GuildMemberAlert sameTypeNotice = m_sameTypeAlert.Pop();
            MyMemberData.AlertList.Remove(sameTypeNotice);
        }


        // The next alert is processed only from the popup's confirm delegate. Without a
        // Ui_GuildEventHandler instance no popup is shown, and the remaining alerts stay in the
        // list until the next call.
        switch (notice.m_alert)
        {
            case GuildMemberAlert.ALERT_TYPE.ALERT_TYPE_DENIED:
                if (Ui_GuildEventHandler.Instance != null)
                {
                    Ui_GuildEventHandler.Instance.ShowDeniedPopup(notice.m_stringValue,
                                                 delegate
                                                 {
                                                     ActivateSpecialPopupUI(isAfterShowingPopup: true, afterConfirmNotice: afterConfirmNotice);
                                                 });
                }
                // The pending application is cleared right away, without waiting for the popup to
                // be confirmed.
                ResetApplyingGuild();
                break;
            case GuildMemberAlert.ALERT_TYPE.ALERT_TYPE_QUIT:
                if (Ui_GuildEventHandler.Instance != null)
                {
                    Ui_GuildEventHandler.Instance.ShowBanishedPopup(delegate
                    {
                        ActivateSpecialPopupUI(isAfterShowingPopup: true, afterConfirmNotice: afterConfirmNotice);
                    });
                }
                // A QUIT alert clears the local guild data immediately after the popup is
                // requested.
                ResetGuild();
                break;
            case GuildMemberAlert.ALERT_TYPE.ALERT_TYPE_RANK:
                if (Ui_GuildEventHandler.Instance != null)
                {
                    // The rank text is read from the player's current member data when the popup
                    // is built.
                    Ui_GuildEventHandler.Instance.ShowRankChangedPopup(MyMemberData.GetMemberRankString(), delegate
                    {
                        ActivateSpecialPopupUI(isAfterShowingPopup: true, afterConfirmNotice: afterConfirmNotice);
                    });
                }
                break;
            default:
                ActivateSpecialPopupUI(isAfterShowingPopup: true, afterConfirmNotice: afterConfirmNotice);
                break;
        }
    }

    /// <summary>
    /// A popup is shown only when resultCode differs from the user's LastPacketResult. Codes that
    /// Action_ callbacks forward straight from LastPacketResult therefore show nothing here, while
    /// locally generated failure codes do.
    /// </summary>
    public void ShowGuildResultUI(ePacketResult resultCode)
    {
        if (BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult == resultCode)
            return;

        BaseManager<PacketResultDataManager>.Instance.ShowPopup(resultCode, null, null, null);
    }
}

#pragma warning restore 1591
