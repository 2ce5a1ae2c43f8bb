/*
 * Loads every guild, guild member, journal entry and guild skill from the database at startup, but
 * only on a server running in guild game mode, and then answers client guild requests. Each
 * Process handler checks its arguments and the expected message type, hands the rule logic to
 * GuildManager or GuildMemberManager, builds a reply with m_packetGenerator, and sends it back to
 * the requesting peer. Writes are not sent one by one. The Save and Delete helpers pass the shared
 * m_stringBuilder to the database layer, and Save later drains whatever has built up into one bulk
 * request. Init must run before any handler, and IsReady turns true only after the loading
 * coroutine finishes.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using SimpleJSON;
using uLink;

/// <summary>
/// Singleton reached through ServerBaseManager, implementing IGameGuildManager. It holds the two
/// pieces of state every handler shares: the packet generator and the write buffer.
/// </summary>
public class Server_GuildManager : ServerBaseManager<Server_GuildManager>, IGameGuildManager
{

    private const int CommunityDBIndex = 10; //커뮤니티서버는 index 10을 사용함
    private int BucketCnt = 0;

    /// <summary>
    /// Every database write and delete call in this class receives this same builder. GetSaveString
    /// empties it, so all writes staged between two Save calls leave in one bulk request.
    /// </summary>
    public StringBuilder m_stringBuilder = new StringBuilder();
    /// <summary>
    /// TcpGuildServer가 전체 초기화가 다 되었는지 체크
    /// </summary>
    public bool IsReady
    {
        get;
        // Only Start assigns this, and only after all loading phases have ended. When the game
        // mode is not guild, Start exits early and IsReady stays false.
        private set;
    }
    
    /// <summary>
    /// Created in Init. Every handler uses it to build replies, so Init must be called before any
    /// Process method runs.
    /// </summary>
    public Server_GuildPacketGenerator m_packetGenerator; //길드 패킷 만드는 클래스

    /// <summary>
    /// Callback shape with a player id, an int database index, a guild name, the message type, the
    /// JSON packet and the sending peer.
    /// </summary>
    public delegate void GuildCallBack(string strPlayerID, int nDBIndex, string strGuildName, eGuildMessageType messageType, JSONNode packet, NetworkPeer sender); // 길드 메시지 처리 콜백함수

    /// <summary>
    ///  초기화 throuput 최적화
    /// </summary>
    IEnumerator Start()
    {
        // 1. 디비 연결 대기
        while (false == BaseManager<GameDatabaseManager>.Instance.IsConnected)
        {
            // Polls once per coroutine step until the database reports a connection, so no query
            // below runs before that.
            yield return null;
        }
        
        // Any mode other than guild ends the coroutine here. The guild singletons stay empty and
        // IsReady stays false.
        if (StateManager.GameMode != eGameMode.E_GAME_MODE_GUILD)
        {
            yield break;
        }

        // 2. 길드 정보 디비에서 읽어서 싱글턴에 더하기
        long pageOffset = 0;
        // Page size for every loading phase. The offset grows by this amount each round, so the
        // first request reads offset 0, the second 100 and the third 200.
        long pageCount = 100;
        // This loop ends only through the break below, when a page request reports anything other
        // than Success. A page that returns zero values still just moves the offset on to the next
        // page.
        while (true)
        {
            var bucket = BaseManager<GameDatabaseManager>.Instance.GetGuildInfoAll(pageOffset, pageCount);
            // Yields the pending bucket to the coroutine scheduler before its error code and
            // values are read.
            yield return bucket;

            eDBErrorCode eErrorCode = eDBErrorCode.Failed;
            bucket.TryGetError(out eErrorCode);
            // Whatever the error, it ends only this phase. Rows after the failing page are not
            // loaded, and the next phase starts again from offset 0.
            if (eDBErrorCode.Success != eErrorCode)
            {
                // 성공 실패 여부 불문, 다음 단계로 넘어간다.
                break;
            }

            for (int bucketIndex = 0; bucketIndex < bucket.GetValueCount(); ++bucketIndex)
            {
                string result = string.Empty;
                // A row that cannot be read as a string is skipped, and the rest of the page is
                // still processed.
                bool bGetResult = bucket.TryGetValue(bucketIndex, out result);
                if (false == bGetResult)
                {
                    continue;
                }

                var item = new GuildInstanceInfo();
                // The guild object is built by parsing the raw row string into a fresh
                // GuildInstanceInfo.
                item.ParseGuild(result);

                BaseManager<GuildManager>.Instance.AddGuildInfo(item);

                // Runs after AddGuildInfo, so the guild enters the singleton with its modifier
                // flag cleared, as loaded rather than as a pending change.
                item.SetModifier(false);
            }

            pageOffset += pageCount;
            // Releases this page's values before the next request reuses a new bucket.
            bucket.ClearValue();
        }
        
        // 3. 멤버 정보 디비에서 읽어서 싱글턴에 더하기
        pageOffset = 0;
        // The member phase pages the same way, restarting at offset 0 with pages of 100.
        pageCount = 100;
        while (true)
        {
            var bucket = BaseManager<GameDatabaseManager>.Instance.GetGuildMemberAll(pageOffset, pageCount);
            yield return bucket;

            eDBErrorCode eErrorCode = eDBErrorCode.Failed;
            bucket.TryGetError(out eErrorCode);
            if (eDBErrorCode.Success != eErrorCode)
            {
                // 성공 실패 여부 불문, 다음 단계로 넘어간다.
                break;
            }

            for (int bucketIndex = 0; bucketIndex < bucket.GetValueCount(); ++bucketIndex)
            {
                string result = string.Empty;
                bool bGetResult = bucket.TryGetValue(bucketIndex, out result);
                if (false == bGetResult)
                {
                    continue;
                }

                // Members come from a static parser that returns null for a row it cannot turn
                // into an instance. Such rows are skipped.
                var item = GuildMemberInstanceInfo.ParseToInstance(result);
                if (item == null)
                {
                    continue;
                }

                // Members are keyed by USER_UUID. The request handlers look members up with that
                // same key through GetGuildMemberInstanceInfo(userUUID).
                BaseManager<GuildMemberManager>.Instance.AddGuildMemberInfo(item.USER_UUID, item);
                // Cleared after registration so the loaded member does not start out as modified.
                item.SetModifier(false);
            }

            pageOffset += pageCount;
            bucket.ClearValue();
        }
        
        // 4. 저널 정보 디비에서 읽어서 길드에 저널 큐 채우기
        pageOffset = 0;
        // Journals are loaded only after all guilds are registered, because each journal row fills
        // the queue of a guild that must already be in GuildManager.
        pageCount = 100;
        while (true)
        {
            var bucket = BaseManager<GameDatabaseManager>.Instance.GetGuildJournalAll(pageOffset, pageCount);
            yield return bucket;
            
            eDBErrorCode eErrorCode = eDBErrorCode.Failed;
            bucket.TryGetError(out eErrorCode);
            if (eDBErrorCode.Success != eErrorCode)
            {
                // 성공 실패 여부 불문, 다음 단계로 넘어간다.
                break;
            }

            for (int bucketIndex = 0; bucketIndex < bucket.GetValueCount(); ++bucketIndex)
            {
                string result = string.Empty;
                bool bGetResult = bucket.TryGetValue(bucketIndex, out result);
                if (false == bGetResult)
                {
                    continue;
                }
                
                // The raw row is passed as it is. Parsing it and finding the owning guild happen
                // inside GuildManager.ParseJournal.
                BaseManager<GuildManager>.Instance.ParseJournal(result);
            }

            pageOffset += pageCount;
            bucket.ClearValue();
        }

        // 5. 스킬 정보 디비에서 읽어서 길드에 스킬 리스트 채우기
        pageOffset = 0;
        // The skill phase runs last. It also depends on the guilds registered in the first phase.
        pageCount = 100;
        while (true)
        {
            var bucket = BaseManager<GameDatabaseManager>.Instance.GetGuildSkillAll(pageOffset, pageCount);
            yield return bucket;

            eDBErrorCode eErrorCode = eDBErrorCode.Failed;
            bucket.TryGetError(out eErrorCode);
            if (eDBErrorCode.Success != eErrorCode)
            {
                // 성공 실패 여부 불문, 다음 단계로 넘어간다.
                break;
            }

            for (int bucketIndex = 0; bucketIndex < bucket.GetValueCount(); ++bucketIndex)
            {
                string result = string.Empty;
                bool bGetResult = bucket.TryGetValue(bucketIndex, out result);
                if (false == bGetResult)
                {
                    continue;
                }
                // As with journals, GuildManager parses the row and attaches the skill to its
                // guild.
                BaseManager<GuildManager>.Instance.ParseSkill(result);
            }

            pageOffset += pageCount;
            bucket.ClearValue();
        }

        // 6. 초기화 완료
        // 6.1기존 스킬포인트 조정
        BaseManager<GuildManager>.Instance.AllGuildAdjustSkillPoint();
        // Like the skill point adjustment just above, this runs once, after all four loading
        // phases. It therefore works on the complete set of guilds, members, journals and skills.
        BaseManager<GuildManager>.Instance.AllGuildAdjustNotMemberGuild();
        // 6.2 서버 옵션에서 ready bool 값을 1
        IsReady = true;
    }
    

    /// <summary>
    /// One-time setup. It initialises the guild message channel, creates the packet generator the
    /// handlers depend on, and loads the GuildSettings template data that the permission and shrine
    /// lookups below read.
    /// </summary>
    public void Init()
    {
        Server_GuildMessage.Instance.Init();
        m_packetGenerator = new Server_GuildPacketGenerator();
        GuildSettings.LoadTemplateData();
        
    }
    #region Tcp
    public void ProcessRelayGuildPacketToAll(string strPlayerID, string strGuildName, eTCP_MessageType messageType, JSONNode packet)
    {
    }
    /// <summary>
    /// Forwards straight to GuildRelayManager without checking any of the arguments.
    /// </summary>
    public void ProcessRelayGuildPacketToClient(string userUUID, string userPlayerID, eTCP_MessageType messageType, JSONNode packet)
    {
        BaseManager<GuildRelayManager>.Instance.SendGuildMessageToClient(userUUID, userPlayerID, messageType, packet);
    }
    #endregion


    #region Guild
    /// <summary>
    /// Always replies with TYPE_CONNECTED. A user with no member record gets
    /// GUILD_MEMBER_NOT_EXIST. A member whose guild is not found still gets success, but with no
    /// refresh block in the body.
    /// </summary>
    public void ProcessConnect(string userUUID, string userPlayerID, string strGuildName, eGuildMessageType messageType, JSONNode packet, NetworkPeer sender)
    {
        JSONObject dicMiddle = JSONDataStruct.MakeDictionary();
        JSONObject dicBody = JSONDataStruct.MakeDictionary();

        ePacketResult eResult = ePacketResult.PACKET_RESULT_SUCCESSED;

        GuildMemberInstanceInfo memberInfo = BaseManager<GuildMemberManager>.Instance.GetGuildMemberInstanceInfo(userUUID);
        // The early return sends the error reply without building any guild data.
        if (memberInfo == null)
        {
            eResult = ePacketResult.PACKET_RESULT_GUILD_MEMBER_NOT_EXIST;
            
            m_packetGenerator.SetPacketResult(dicBody, eResult);
            Server_GuildMessage.Instance.SendGuildMessageToPeer(sender, userUUID, userPlayerID, eGuildMessageType.TYPE_CONNECTED, dicBody.ToString());
            return;
        }
        else
        {
            GuildInstanceInfo guildInfo = BaseManager<GuildManager>.Instance.GetGuildInfo(memberInfo.GUILD_UUID);
            if (guildInfo != null)
            {
                // Attendance experience is passed as 0 here, so connecting never runs
                // AttendanceCheck.
                m_packetGenerator.MakeGuildRefreshInfoPacket(dicMiddle, guildInfo, memberInfo, 0);
                m_packetGenerator.SetRefreshGuildInfo(dicBody, dicMiddle);
            }
            m_packetGenerator.SetPacketResult(dicBody, eResult);
            Server_GuildMessage.Instance.SendGuildMessageToPeer(sender, userUUID, userPlayerID, eGuildMessageType.TYPE_CONNECTED, dicBody.ToString());
        }


        dicBody.Dispose();
        packet.Dispose();
    }

    public void ProcessDisConnect(string userUUID, string userPlayerID, string strGuildName, eGuildMessageType messageType, JSONNode packet, NetworkPeer sender)
    {
        if (string.IsNullOrEmpty(userUUID) || messageType != eGuildMessageType.TYPE_DISCONNECTED || null == packet)
            return;

    }


    /// <summary>
    /// [클라에서 요청시 동작하는 프로세스]
    /// - 길드 결성
    /// - 엠블럼 변경
    /// - 길드 탈퇴
    /// - 멤버 등급 변경
    /// - 추방
    /// - 길드 장 양도
    /// - 길드 해체
    /// - 길드 가입 신청 승낙 거절
    /// : 북킬드에서는 길드 정보 변경시 바로 갱신을 해주는 방식을 사용하고 있다.
    /// - 길드 정보
    /// 
    /// </summary>
    public void ProcessGuildFoundation(string userUUID, string userPlayerID, eGuildMessageType messageType, JSONNode packet, NetworkPeer sender)
    {
        // Unlike most handlers, which return silently on bad input, foundation answers with
        // PACKET_RESULT_GUILDNAME_INVALID on the return-foundation message type. The sender
        // therefore always receives a reply.
        if (string.IsNullOrEmpty(userUUID) || string.IsNullOrEmpty(userPlayerID) || messageType != eGuildMessageType.TYPE_GUILD_FOUNDATION || null == packet)
        {
            JSONObject dicError = JSONDataStruct.MakeDictionary();
            m_packetGenerator.SetPacketResult(dicError, ePacketResult.PACKET_RESULT_GUILDNAME_INVALID);//만들때 이상한 애가 들어왔다. 그럼 에러를 보낸다
            Server_GuildMessage.Instance.SendGuildMessageToPeer(sender, userUUID, userPlayerID, eGuildMessageType.TYPE_GUILD_RETURN_FOUNDATION, dicError.ToString());
            return;
        }

        // The emblem index, guild name and rule object are read from the keys "E_I", "G_N" and
        // "R_I". The rule object goes to GuildManager unchanged along with the create factor.
        int emblemIndex = JSONDataStruct.GetDataInt(packet, "E_I");
        string strGuildName = JSONDataStruct.GetDataString(packet, "G_N");
        JSONObject jsonRuleInfo = JSONDataStruct.GetDataObject<JSONObject>(packet, "R_I");
        
        GuildCreateFactor createFactor = new GuildCreateFactor();
        createFactor.nMarkIndex = emblemIndex;
        createFactor.strGuildName = strGuildName;
        createFactor.strUserUUID = userUUID;
        // The nickname is optional. When the rule object has no NICKNAME key, strNickName keeps
        // its default value.
        if (JSONDataStruct.ContainsKey(jsonRuleInfo, "NICKNAME"))
        {
            createFactor.strNickName = JSONDataStruct.GetDataString((JSONNode)jsonRuleInfo, "NICKNAME");
        }
       
        JSONObject dicMiddle = JSONDataStruct.MakeDictionary();
        JSONObject dicBody = JSONDataStruct.MakeDictionary();

        ePacketResult eResult = ePacketResult.PACKET_RESULT_SUCCESSED;

        //길드 생성
        GuildInstanceInfo guildInfo = BaseManager<GuildManager>.Instance.ProcessGuildFoundation(createFactor, jsonRuleInfo, out eResult);

        // GuildManager returns null when it refuses to create the guild. The reason is already in
        // eResult, which is sent back in either case.
        if (guildInfo != null)//길드가 만들어졌을때 Send()
        {
            GuildMemberInstanceInfo memberInfo = BaseManager<GuildMemberManager>.Instance.GetGuildMemberInstanceInfo(userUUID);
            if (memberInfo != null)
            {
                // Founding counts as an attendance. The experience returned by AttendanceCheck is
                // put into the refresh packet instead of 0.
                long attendanceExp = memberInfo.AttendanceCheck();
                m_packetGenerator.MakeGuildRefreshInfoPacket(dicMiddle, guildInfo, memberInfo, attendanceExp);
                m_packetGenerator.SetRefreshGuildInfo(dicBody, dicMiddle);

                // Flags the new guild for the next ProcessBroadCastGuildInfo pass, which sends its
                // details to every peer and then clears the flag.
                guildInfo.SetModifierBroadCast(true);
            }
            
            // SaveGuildData writes the guild's changed members first and clears their FreshData.
            // If the founder is in one of those lists, the SaveGuildMemberData call below then
            // finds nothing left to write. A null memberInfo makes that call return false.
            SaveGuildData(guildInfo);
            SaveGuildMemberData(memberInfo);
        }

        m_packetGenerator.SetPacketResult(dicBody, eResult);
        Server_GuildMessage.Instance.SendGuildMessageToPeer(sender, userUUID, userPlayerID, eGuildMessageType.TYPE_GUILD_RETURN_FOUNDATION, dicBody.ToString());
        
        // The body has already been serialized by ToString for sending, so the JSON objects and
        // the incoming packet can be released.
        dicMiddle.Dispose();
        dicBody.Dispose();
        packet.Dispose();
    }

    public void ProcessGuildEmblemChange(string userUUID, string userPlayerID, string strGuildName, eGuildMessageType messageType, JSONNode packet, NetworkPeer sender)
    {
        // Invalid input returns without any reply.
        if (string.IsNullOrEmpty(userUUID) || string.IsNullOrEmpty(userPlayerID) || messageType != eGuildMessageType.TYPE_GUILD_EMBLEM_CHANGE || null == packet)
            return;

        JSONObject dicMiddle = JSONDataStruct.MakeDictionary();
        JSONObject dicBody = JSONDataStruct.MakeDictionary();

        // The key is the enum member's name, produced by the "F" format, and is read as the new
        // emblem index.
        int nEmblemIndex = JSONDataStruct.GetDataInt(packet, ePacket_BodyType_Client.TEMP_INTEGER_1.ToString("F"));

        ePacketResult eResult = ePacketResult.PACKET_RESULT_SUCCESSED;
        if(BaseManager<GuildManager>.Instance.ProcessGuildEmblemChange(userUUID, nEmblemIndex, out eResult))
        {
            // A successful emblem change implies the requester has a member record, so memberInfo
            // and its GUILD_UUID are used without a null check.
            GuildMemberInstanceInfo memberInfo = BaseManager<GuildMemberManager>.Instance.GetGuildMemberInstanceInfo(userUUID);

            //길드 정보
            GuildInstanceInfo guildInfo = BaseManager<GuildManager>.Instance.GetGuildInfo(memberInfo.GUILD_UUID);
            m_packetGenerator.MakeGuildRefreshInfoPacket(dicMiddle, guildInfo, memberInfo, 0);
            m_packetGenerator.SetRefreshGuildInfo(dicBody, dicMiddle);

            
            // Both the guild row and the requester's member row are staged. Each is written only
            // if its FreshData is set.
            SaveGuildData(guildInfo);
            SaveGuildMemberData(memberInfo);
        }

        m_packetGenerator.SetPacketResult(dicBody, eResult);
        Server_GuildMessage.Instance.SendGuildMessageToPeer(sender, userUUID, userPlayerID, eGuildMessageType.TYPE_GUILD_RETURN_EDIT_EMBLEM, dicBody.ToString());

        dicMiddle.Dispose();
        dicBody.Dispose();
        packet.Dispose();

    }
    public void ProcessGuildNoticeChange(string userUUID, string userPlayerID, string strGuildName, eGuildMessageType messageType, JSONNode packet, NetworkPeer sender)
    {
        if (string.IsNullOrEmpty(userUUID) || string.IsNullOrEmpty(userPlayerID) || messageType != eGuildMessageType.TYPE_GUILD_NOTICE_CHANGE || null == packet)
            return;

        JSONObject dicMiddle = JSONDataStruct.MakeDictionary();
        JSONObject dicBody = JSONDataStruct.MakeDictionary();

        // The new notice text is read from the TEMP_STRING_1 key.
        string strGuildNotice = JSONDataStruct.GetDataString(packet, ePacket_BodyType_Client.TEMP_STRING_1.ToString("F"));

        ePacketResult eResult = ePacketResult.PACKET_RESULT_SUCCESSED;
        if (BaseManager<GuildManager>.Instance.ProcessGuildNoticeChange(userUUID, strGuildNotice, out eResult))
        {
            //멤버 정보
            GuildMemberInstanceInfo memberInfo = BaseManager<GuildMemberManager>.Instance.GetGuildMemberInstanceInfo(userUUID);

            //길드 정보
            GuildInstanceInfo guildInfo = BaseManager<GuildManager>.Instance.GetGuildInfoByUserID(userUUID);
            m_packetGenerator.MakeGuildRefreshInfoPacket(dicMiddle, guildInfo, memberInfo, 0);
            m_packetGenerator.SetRefreshGuildInfo(dicBody, dicMiddle);

            // Only the guild is staged. Any changed members of that guild are also flushed,
            // because SaveGuildData walks the guild's member lists.
            SaveGuildData(guildInfo);

        }
        m_packetGenerator.SetPacketResult(dicBody, eResult);
        Server_GuildMessage.Instance.SendGuildMessageToPeer(sender, userUUID, userPlayerID, eGuildMessageType.TYPE_GUILD_RETURN_EDIT_NOTICE, dicBody.ToString());

        dicMiddle.Dispose();
        dicBody.Dispose();
        packet.Dispose();
    }
    public void ProcessGuildQuit(string userUUID, string userPlayerID, string strGuildName, eGuildMessageType messageType, JSONNode packet, NetworkPeer sender)
    {
        if (string.IsNullOrEmpty(userUUID) || string.IsNullOrEmpty(userPlayerID) || messageType != eGuildMessageType.TYPE_GUILD_QUIT || null == packet)
            return;

        JSONObject dicMiddle = JSONDataStruct.MakeDictionary();
        JSONObject dicBody = JSONDataStruct.MakeDictionary();

        ePacketResult eResult = ePacketResult.PACKET_RESULT_SUCCESSED;
        //길드멤버의 정보가 있음 
        GuildMemberInstanceInfo memberInfo = BaseManager<GuildManager>.Instance.ProcessGuildQuit(userUUID, out eResult);
        if (memberInfo != null)
        {
            // The reply after quitting carries only the member's own info packet, not a guild
            // refresh.
            m_packetGenerator.MakeGuildMemberInfoPacket(dicMiddle, memberInfo);
            m_packetGenerator.SetRefreshGuildInfo(dicBody, dicMiddle);
            // Only the member row is staged here. The guild row waits for a later save pass that
            // finds it flagged.
            SaveGuildMemberData(memberInfo);
        }
        m_packetGenerator.SetPacketResult(dicBody, eResult);
        Server_GuildMessage.Instance.SendGuildMessageToPeer(sender, userUUID, userPlayerID, eGuildMessageType.TYPE_GUILD_RETURN_QUIT, dicBody.ToString());

        dicMiddle.Dispose();
        dicBody.Dispose();
        packet.Dispose();
    }
     
    public void ProcessChangeGuildRule(string userUUID, string userPlayerID, string strGuildName, eGuildMessageType messageType, JSONNode packet, NetworkPeer sender)
    {
        if (string.IsNullOrEmpty(userUUID) || string.IsNullOrEmpty(userPlayerID) || messageType != eGuildMessageType.TYPE_GUILD_RULE_CHANGE || null == packet)
            return;

        JSONObject dicMiddle = JSONDataStruct.MakeDictionary();
        JSONObject dicBody = JSONDataStruct.MakeDictionary();

        ePacketResult eResult = ePacketResult.PACKET_RESULT_SUCCESSED;
        // TEMP_INTEGER_1 and TEMP_INTEGER_2 are passed to ProcessChangeGuildRule as nMark and
        // nLevel, in that order.
        int nMark = JSONDataStruct.GetDataInt(packet, ePacket_BodyType_Client.TEMP_INTEGER_1.ToString("F"));
        int nLevel = JSONDataStruct.GetDataInt(packet, ePacket_BodyType_Client.TEMP_INTEGER_2.ToString("F"));

        // A non-null guild means the rule change was applied. A null one leaves the body with only
        // the result code.
        GuildInstanceInfo guildInfo = BaseManager<GuildManager>.Instance.ProcessChangeGuildRule(userUUID, nMark, nLevel, out eResult);
        if (guildInfo != null)
        {
            GuildMemberInstanceInfo memberInfo = BaseManager<GuildMemberManager>.Instance.GetGuildMemberInstanceInfo(userUUID);

            //길드 정보
            m_packetGenerator.MakeGuildRefreshInfoPacket(dicMiddle, guildInfo, memberInfo, 0);
            m_packetGenerator.SetRefreshGuildInfo(dicBody, dicMiddle);
            SaveGuildData(guildInfo);
        }

        m_packetGenerator.SetPacketResult(dicBody, eResult);
        Server_GuildMessage.Instance.SendGuildMessageToPeer(sender, userUUID, userPlayerID, eGuildMessageType.TYPE_GUILD_RETURN_EDIT_JOIN_RULE, dicBody.ToString());
        
        dicMiddle.Dispose();
        dicBody.Dispose();
        packet.Dispose();
    }

    /// <summary>
    /// Handles both accepting and denying an applicant. The message type picks the GuildManager
    /// call and the reply type.
    /// </summary>
    public void ProcessApply(string userUUID, string userPlayerID, string strGuildName, eGuildMessageType messageType, JSONNode packet, NetworkPeer sender)
    {
        if (string.IsNullOrEmpty(userUUID) || string.IsNullOrEmpty(userPlayerID) || 
            (messageType != eGuildMessageType.TYPE_GUILD_APPLY_ACCEPT && messageType != eGuildMessageType.TYPE_GUILD_APPLY_DENY) || null == packet)
            return;
        // The applicant's UUID comes from TEMP_STRING_1. The requesting user, in userUUID, is the
        // one deciding.
        string applicantUUID = JSONDataStruct.GetDataString(packet, ePacket_BodyType_Client.TEMP_STRING_1.ToString("F"));

        JSONObject dicMiddle = JSONDataStruct.MakeDictionary();
        JSONObject dicBody = JSONDataStruct.MakeDictionary();

        ePacketResult eResult = ePacketResult.PACKET_RESULT_SUCCESSED;

        GuildInstanceInfo guildInfo = null;                 //길드
        GuildMemberInstanceInfo applicantMemberInfo = null; //신청자 정보

        // The requester's own record is used in the refresh packet, so the reply shows the guild
        // from the decider's point of view.
        GuildMemberInstanceInfo masterMemberInfo = BaseManager<GuildMemberManager>.Instance.GetGuildMemberInstanceInfo(userUUID);     //마스터 정보

        switch (messageType)
        {
            case eGuildMessageType.TYPE_GUILD_APPLY_ACCEPT:
                //정상적으로 만들어진 신청자만
                applicantMemberInfo = BaseManager<GuildMemberManager>.Instance.GetGuildMemberInstanceInfo(applicantUUID);
                // With no member record for the applicant, GuildManager is not called and eResult
                // keeps its initial success value.
                if (applicantMemberInfo != null)
                {
                    guildInfo = BaseManager<GuildManager>.Instance.ProcessGuildApplicantApply(userUUID, applicantUUID, out eResult);

                    if (guildInfo != null)
                    {
                        m_packetGenerator.MakeGuildRefreshInfoPacket(dicMiddle, guildInfo, masterMemberInfo, 0);
                        m_packetGenerator.SetRefreshGuildInfo(dicBody, dicMiddle);
                        
                       // Staging the guild also flushes every flagged member in the guild's
                       // member, applicant and quit lists. The applicant is then staged on its
                       // own, and that writes only if its FreshData is still set.
                       SaveGuildData(guildInfo);
                    }

                    // 신청자 처리
                    SaveGuildMemberData(applicantMemberInfo);
                }
                

                break;

            case eGuildMessageType.TYPE_GUILD_APPLY_DENY:
                
                applicantMemberInfo = BaseManager<GuildMemberManager>.Instance.GetGuildMemberInstanceInfo(applicantUUID);
                if (applicantMemberInfo != null)
                {
                    // Denial follows the same path as acceptance, but through
                    // ProcessGuildApplicantDeny.
                    guildInfo = BaseManager<GuildManager>.Instance.ProcessGuildApplicantDeny(userUUID, applicantUUID, out eResult);
                    if (guildInfo != null)
                    {
                        m_packetGenerator.MakeGuildRefreshInfoPacket(dicMiddle, guildInfo, masterMemberInfo, 0);
                        m_packetGenerator.SetRefreshGuildInfo(dicBody, dicMiddle);
                       
                        SaveGuildData(guildInfo);
                    }

                    // 신청자 처리
                    SaveGuildMemberData(applicantMemberInfo);
                }

                break;
        }

        m_packetGenerator.SetPacketResult(dicBody, eResult);
        // The reply type mirrors the request: accept gets RETURN_APPLY_ACCEPT and deny gets
        // RETURN_APPLY_DENY.
        if (messageType == eGuildMessageType.TYPE_GUILD_APPLY_ACCEPT)
        {
            Server_GuildMessage.Instance.SendGuildMessageToPeer(sender, userUUID, userPlayerID, eGuildMessageType.TYPE_GUILD_RETURN_APPLY_ACCEPT, dicBody.ToString());
        }
        else if(messageType == eGuildMessageType.TYPE_GUILD_APPLY_DENY)
        {
            Server_GuildMessage.Instance.SendGuildMessageToPeer(sender, userUUID, userPlayerID, eGuildMessageType.TYPE_GUILD_RETURN_APPLY_DENY, dicBody.ToString());
        }

        dicMiddle.Dispose();
        dicBody.Dispose();
        packet.Dispose();
    }

    public void ProcessRankChange(string userUUID, string userPlayerID, string strGuildName, eGuildMessageType messageType, JSONNode packet, NetworkPeer sender)
    {
        if (string.IsNullOrEmpty(userUUID) || string.IsNullOrEmpty(userPlayerID) || messageType != eGuildMessageType.TYPE_GUILD_MEMBER_RANK_CHANGE || null == packet)
            return;
        // The target member's UUID comes from TEMP_STRING_1 and the new rank from TEMP_INTEGER_1.
        // The requester in userUUID is the one making the change.
        string applicantUUID = JSONDataStruct.GetDataString(packet, ePacket_BodyType_Client.TEMP_STRING_1.ToString("F"));
        int nRank = JSONDataStruct.GetDataInt(packet, ePacket_BodyType_Client.TEMP_INTEGER_1.ToString("F"));
        JSONObject dicMiddle = JSONDataStruct.MakeDictionary();
        JSONObject dicBody = JSONDataStruct.MakeDictionary();

        ePacketResult eResult = ePacketResult.PACKET_RESULT_SUCCESSED;

        // True only when GuildManager applied the change. Otherwise eResult holds the reason and
        // no refresh is built.
        bool rankChangeResult = BaseManager<GuildManager>.Instance.ProcessGuildMemberRankChange(userUUID, applicantUUID, nRank, out eResult);
        //길드 정보
        if (rankChangeResult == true)
        {
            GuildInstanceInfo guildInfo = BaseManager<GuildManager>.Instance.GetGuildInfoByUserID(userUUID);
            GuildMemberInstanceInfo masterMemberInfo = BaseManager<GuildMemberManager>.Instance.GetGuildMemberInstanceInfo(userUUID);
            m_packetGenerator.MakeGuildRefreshInfoPacket(dicMiddle, guildInfo, masterMemberInfo, 0);
            m_packetGenerator.SetRefreshGuildInfo(dicBody, dicMiddle);

            SaveGuildData(guildInfo);
            // Only the requester is saved directly. The target member is written through
            // SaveGuildData's pass over the guild's member lists, if it is flagged and in one of
            // them.
            SaveGuildMemberData(masterMemberInfo);

        }

        m_packetGenerator.SetPacketResult(dicBody, eResult);
        // The requested rank alone picks the reply type, whether or not the change succeeded.
        // TYPE_RANK_1 answers as a leader change, TYPE_APPLICATION_BANISH as a banish, and any
        // other rank as a plain rank change.
        switch (nRank)
        {
            case (int)eGuildMemberRank.TYPE_RANK_1:
                Server_GuildMessage.Instance.SendGuildMessageToPeer(sender, userUUID, userPlayerID, eGuildMessageType.TYPE_GUILD_RETURN_CHANGE_LEADER, dicBody.ToString());
                break;
            case (int)eGuildMemberRank.TYPE_APPLICATION_BANISH:
                Server_GuildMessage.Instance.SendGuildMessageToPeer(sender, userUUID, userPlayerID, eGuildMessageType.TYPE_GUILD_RETURN_BANISH, dicBody.ToString());
                break;
            default:
                Server_GuildMessage.Instance.SendGuildMessageToPeer(sender, userUUID, userPlayerID, eGuildMessageType.TYPE_GUILD_RETURN_CHANGE_RANK, dicBody.ToString());
                break;
        }

        dicMiddle.Dispose();
        dicBody.Dispose();
        packet.Dispose();

    }

    public void ProcessGuildDisperse(string userUUID, string userPlayerID, string strGuildName, eGuildMessageType messageType, JSONNode packet, NetworkPeer sender)
    {
        if (string.IsNullOrEmpty(userUUID) || string.IsNullOrEmpty(userPlayerID) || messageType != eGuildMessageType.TYPE_GUILD_DISPERSE || null == packet)
            return;

        JSONObject dicMiddle = JSONDataStruct.MakeDictionary();
        JSONObject dicBody = JSONDataStruct.MakeDictionary();

        ePacketResult eResult = ePacketResult.PACKET_RESULT_SUCCESSED;
        // Without a member record, nothing is looked up or saved, and eResult stays at success.
        GuildMemberInstanceInfo memberInfo = BaseManager<GuildMemberManager>.Instance.GetGuildMemberInstanceInfo(userUUID);
        if (memberInfo != null)
        {
            GuildInstanceInfo guildInfo = BaseManager<GuildManager>.Instance.GetGuildInfoByUserID(memberInfo.USER_UUID);
            if (guildInfo != null)
            {
                // Dissolution is attempted only when the requester's guild exists. The outcome is
                // written into eResult for the reply.
                bool IsdisperseResult = BaseManager<GuildManager>.Instance.ProcessGuildDisperse(userUUID, out eResult);
                if(IsdisperseResult)
                {
                    m_packetGenerator.SetGuildQuitReason(dicMiddle, (int)eGuildQuitReason.Guild_Disperse);
                }
            }

            // Both saves run even when dissolution failed. Each writes only flagged data, and
            // SaveGuildData returns false when guildInfo is null.
            SaveGuildMemberData(memberInfo);
            
            SaveGuildData(guildInfo);
        }

        m_packetGenerator.SetPacketResult(dicBody, eResult);
        Server_GuildMessage.Instance.SendGuildMessageToPeer(sender, userUUID, userPlayerID, eGuildMessageType.TYPE_GUILD_RETURN_DISPERSE, dicBody.ToString());

        dicMiddle.Dispose();
        dicBody.Dispose();
        packet.Dispose();

    }

    public void ProcessGuildApply(string userUUID, string userPlayerID, string strGuildName, eGuildMessageType messageType, JSONNode packet, NetworkPeer sender)
    {
        if (string.IsNullOrEmpty(userUUID) || string.IsNullOrEmpty(userPlayerID) || messageType != eGuildMessageType.TYPE_GUILD_APPLY || null == packet)
            return;

        JSONObject dicMiddle = JSONDataStruct.MakeDictionary();
        JSONObject dicBody = JSONDataStruct.MakeDictionary();

        // The rule object under "R_I" and the target guild UUID under TEMP_STRING_1 are both
        // passed to GuildManager.
        JSONObject ruleInfo = JSONDataStruct.GetDataObject<JSONObject>(packet, "R_I");
        string guildUUID = JSONDataStruct.GetDataString(packet, ePacket_BodyType_Client.TEMP_STRING_1.ToString("F"));

        ePacketResult eResult = ePacketResult.PACKET_RESULT_SUCCESSED;
        bool applyResult = BaseManager<GuildManager>.Instance.ProcessGuildApply(userUUID, guildUUID, ruleInfo, out eResult);

        if (applyResult)
        {
            // After a successful apply, the guild is found through the applicant's own id, so the
            // apply must already link the user to that guild.
            GuildInstanceInfo guildInfo = BaseManager<GuildManager>.Instance.GetGuildInfoByUserID(userUUID);
            GuildMemberInstanceInfo memberInfo = BaseManager<GuildMemberManager>.Instance.GetGuildMemberInstanceInfo(userUUID);//신청자 인포

            m_packetGenerator.MakeGuildMemberInfoPacket(dicMiddle, memberInfo);
            // An applicant still at TYPE_APPLICATION rank gets the apply info packet. Any other
            // rank gets the full refresh with the experience returned by AttendanceCheck.
            if (memberInfo.GUILD_RANK == (int)eGuildMemberRank.TYPE_APPLICATION)
            {
                m_packetGenerator.MakeGuildApplyInfoPacket(dicMiddle, guildInfo);
            }
            else
            {
                long attendanceExp = memberInfo.AttendanceCheck();
                m_packetGenerator.MakeGuildRefreshInfoPacket(dicMiddle, guildInfo, memberInfo, attendanceExp);
            }
            m_packetGenerator.SetRefreshGuildInfo(dicBody, dicMiddle);

            SaveGuildData(guildInfo);
            SaveGuildMemberData(memberInfo);
        }

        m_packetGenerator.SetPacketResult(dicBody, eResult);
        Server_GuildMessage.Instance.SendGuildMessageToPeer(sender, userUUID, userPlayerID, eGuildMessageType.TYPE_GUILD_RETURN_APPLY, dicBody.ToString());


        dicMiddle.Dispose();
        dicBody.Dispose();
        packet.Dispose();

    }

    public void ProcessGuildApplyCancel(string userUUID, string userPlayerID, string strGuildName, eGuildMessageType messageType, JSONNode packet, NetworkPeer sender)
    {
        if (string.IsNullOrEmpty(userUUID) || string.IsNullOrEmpty(userPlayerID) || messageType != eGuildMessageType.TYPE_GUILD_APPLY_CANCEL || null == packet)
            return;

        JSONObject dicMiddle = JSONDataStruct.MakeDictionary();
        JSONObject dicBody = JSONDataStruct.MakeDictionary();

        ePacketResult eResult = ePacketResult.PACKET_RESULT_SUCCESSED;

        // Returns the member record after the cancel, or null when the cancel is refused.
        GuildMemberInstanceInfo memberInfo = BaseManager<GuildManager>.Instance.ProcessGuildApplyCancle(userUUID, out eResult);
        if (memberInfo != null)
        {
            GuildInstanceInfo guildInfo = BaseManager<GuildManager>.Instance.GetGuildInfo(memberInfo.USER_UUID);
            if (guildInfo != null)
            {
                SaveGuildData(guildInfo);
            }

            // The reply carries only the member's own info, and the member row is staged after any
            // guild save.
            m_packetGenerator.MakeGuildMemberInfoPacket(dicMiddle, memberInfo);
            m_packetGenerator.SetRefreshGuildInfo(dicBody, dicMiddle);

            SaveGuildMemberData(memberInfo);
        }
        m_packetGenerator.SetPacketResult(dicBody, eResult);
        Server_GuildMessage.Instance.SendGuildMessageToPeer(sender, userUUID, userPlayerID, eGuildMessageType.TYPE_GUILD_RETURN_APPLY_CANCEL, dicBody.ToString());

        dicMiddle.Dispose();
        dicBody.Dispose();
        packet.Dispose();

    }

    public void ProcessGuildDonate(string userUUID, string userPlayerID, string strGuildName, eGuildMessageType messageType, JSONNode packet, NetworkPeer sender)
    {
        if (string.IsNullOrEmpty(userUUID) || string.IsNullOrEmpty(userPlayerID) || messageType != eGuildMessageType.TYPE_GUILD_DONATE || null == packet)
            return;

        // The donated amount is read from TEMP_INTEGER_1. It is echoed under "D_I" in the reply
        // whether or not the donation succeeded.
        int exp = JSONDataStruct.GetDataInt(packet, ePacket_BodyType_Client.TEMP_INTEGER_1.ToString("F"));

        JSONObject dicMiddle = JSONDataStruct.MakeDictionary();
        JSONObject dicBody = JSONDataStruct.MakeDictionary();

        ePacketResult eResult = ePacketResult.PACKET_RESULT_SUCCESSED;

        if (BaseManager<GuildManager>.Instance.GuildDonate(userUUID, exp, out eResult))
        {

            GuildMemberInstanceInfo memberInfo = BaseManager<GuildMemberManager>.Instance.GetGuildMemberInstanceInfo(userUUID);
            GuildInstanceInfo guildInfo = BaseManager<GuildManager>.Instance.GetGuildInfoByUserID(userUUID);

            // The refresh and saves run only when both records exist after a successful donation.
            if (memberInfo != null && guildInfo != null)
            {
                

                //각 멤버별 정보
                m_packetGenerator.MakeGuildRefreshInfoPacket(dicMiddle, guildInfo, memberInfo, 0);
                m_packetGenerator.SetRefreshGuildInfo(dicBody, dicMiddle);
                SaveGuildData(guildInfo);
                SaveGuildMemberData(memberInfo);
                // The journal is flushed as well. SaveGuildJournal writes only when the guild's
                // journal modifier flag is set.
                SaveGuildJournal(guildInfo);
            }
        }
        dicBody.Add("D_I", exp);
        m_packetGenerator.SetPacketResult(dicBody, eResult);
        Server_GuildMessage.Instance.SendGuildMessageToPeer(sender, userUUID, userPlayerID, eGuildMessageType.TYPE_GUILD_RETURN_DONATE, dicBody.ToString());

        dicMiddle.Dispose();
        dicBody.Dispose();
        packet.Dispose();
    }
    
    public void ProcessSearchGuild(string userUUID, string userPlayerID, string strGuildName, eGuildMessageType messageType, JSONNode packet, NetworkPeer sender)
    {
        if (string.IsNullOrEmpty(userUUID) || string.IsNullOrEmpty(userPlayerID) || messageType != eGuildMessageType.TYPE_GUILD_SEARCH_GUILD_BY_NAME || null == packet)
            return;

        // The search keyword comes from TEMP_STRING_1 and is passed unchanged to GuildManager.
        string keyword = JSONDataStruct.GetDataString(packet, ePacket_BodyType_Client.TEMP_STRING_1.ToString("F"));

        JSONObject dicMiddle = JSONDataStruct.MakeDictionary();
        JSONObject dicBody = JSONDataStruct.MakeDictionary();
        JSONArray searchGuildList = JSONDataStruct.MakeArray();

        ePacketResult eResult = ePacketResult.PACKET_RESULT_SUCCESSED;

        BaseGuildPacketSTOC baseGuild = null;
        List<GuildInstanceInfo> li = BaseManager<GuildManager>.Instance.ProcessSearchGuild(keyword, out eResult);
        // An empty result replaces whatever eResult GuildManager produced with
        // SEARCH_RESULT_NOT_EXIST, and no list is attached.
        if (li.Count == 0)
        {
            eResult = ePacketResult.PACKET_RESULT_GUILD_SEARCH_RESULT_NOT_EXIST;
        }
        else
        {
            //만들어진 길드 리스트 중에서
            foreach (GuildInstanceInfo guildInstanceInfo in li)
            {
                //길드 정보 입력
                baseGuild = guildInstanceInfo.MakeGuildInfoPacket();
                // Each guild becomes a summary packet, which is then flattened to a dictionary
                // before going into the JSON array.
                searchGuildList.Add(baseGuild.ToDictionary());
            }

            // The array is nested into the middle object first, and that object is nested into the
            // body.
            m_packetGenerator.MakeGuildListApplyInfoPacket(dicMiddle, searchGuildList);
            m_packetGenerator.MakeSearchGuildInfoPacket(dicBody, dicMiddle);
        }
        m_packetGenerator.SetPacketResult(dicBody, eResult);
        Server_GuildMessage.Instance.SendGuildMessageToPeer(sender, userUUID, userPlayerID, eGuildMessageType.TYPE_GUILD_RETURN_SEARCH_GUILD, dicBody.ToString());

        dicMiddle.Dispose();
        dicBody.Dispose();
        packet.Dispose();

    }
    public void ProcessRecommandGuildList(string userUUID, string userPlayerID, string strGuildName, eGuildMessageType messageType, JSONNode packet, NetworkPeer sender)
    {
        if (string.IsNullOrEmpty(userUUID) || string.IsNullOrEmpty(userPlayerID) || messageType != eGuildMessageType.TYPE_GUILD_RECOMMEND_LIST || null == packet)
            return;

        JSONObject dicBody = JSONDataStruct.MakeDictionary();
        JSONArray recommandGuildList = JSONDataStruct.MakeArray();
        ePacketResult eResult = ePacketResult.PACKET_RESULT_SUCCESSED;

        //특정 개수에 맞춰서 리스트를 긁어온다.
        List<GuildInstanceInfo> recommandGuildInfo = BaseManager<GuildManager>.Instance.FindRecommendGuildList(5);
        foreach (GuildInstanceInfo info in recommandGuildInfo)
        {
            BaseGuildPacketSTOC baseGuild = info.MakeGuildInfoPacket();
            recommandGuildList.Add(baseGuild.ToDictionary());
        }

        m_packetGenerator.MakeRecommendGuildListPacket(dicBody, recommandGuildList);
        m_packetGenerator.SetPacketResult(dicBody, eResult);
        Server_GuildMessage.Instance.SendGuildMessageToPeer(sender, userUUID, userPlayerID, eGuildMessageType.TYPE_GUILD_RETURN_RECOMMEND_LIST, dicBody.ToString());
        
        // The array is released separately because it was created apart from the body it was added
        // to.
        recommandGuildList.Dispose();
        dicBody.Dispose();
        packet.Dispose();

    }


    /// <summary>
    /// 길드 대표 인물 정보 갱신을 할 길드를 받아서\n
    /// 길드 멤버 매니저 에서 모든 멤버의 정보를 찾아\n
    /// 대표계산에 필요한 강화수치 레벨수치 펫수치를 찾아내 정보를 넣는다.
    /// </summary>
    IEnumerator _RefreshGuildMemberRepresentInfo(GuildInstanceInfo guild)
    {
        // A null guild ends the coroutine at once, leaving every member's representative info
        // unchanged.
        if (null == guild)
        {
            yield break;
        }

        // Maps each member's NICK_NAME to the member. Dictionary.Add throws ArgumentException if
        // two members share a nickname, so nicknames must be unique within a guild.
        Dictionary<string, GuildMemberInstanceInfo> nickNameDic = new Dictionary<string, GuildMemberInstanceInfo>();
        Dictionary<string, GuildMemberInstanceInfo> memberDic = BaseManager<GuildMemberManager>.Instance.GetGuildMemberListDic(guild.UUID);

        if (null != memberDic)
        {
            foreach (KeyValuePair<string, GuildMemberInstanceInfo> item in memberDic)
            {
                if (null == item.Value)
                {
                    continue;
                }
                nickNameDic.Add(item.Value.NICK_NAME, item.Value);
            }

            List<RepresentInstance> representList = new List<RepresentInstance>();

            // Waits on GetRepresentInfoList, which receives the collected nicknames and fills
            // representList.
            yield return BaseManager<RepresentInfoManager>.Instance.GetRepresentInfoList(nickNameDic.Keys, representList);

            Dictionary<string, RepresentInstance> representDic = new Dictionary<string, RepresentInstance>();

            foreach (RepresentInstance item in representList)
            {
                if (null == item)
                {
                    continue;
                }
                // Keyed by the representative's NICKNAME so that it can be matched back to members
                // by nickname.
                representDic.Add(item.NICKNAME, item);
            }

            foreach (KeyValuePair<string, GuildMemberInstanceInfo> item in memberDic)
            {
                if (null == item.Value)
                {
                    continue;
                }

                // A member with no matching representative entry keeps whatever REPRESENT_INFO it
                // already had.
                if (representDic.ContainsKey(item.Value.NICK_NAME))
                {
                    item.Value.REPRESENT_INFO = representDic[item.Value.NICK_NAME];
                }
            }
        }
    }

    public void ProcessRequestRefreshGuildInfo(string userUUID, string userPlayerID, string strGuildName, eGuildMessageType messageType, JSONNode packet, NetworkPeer sender)
    {
        // Runs the handler as a coroutine so the reply can wait until the representative info
        // refresh has finished.
        StartCoroutine(_ProcessRequestRefreshGuildInfo(userUUID, userPlayerID, strGuildName, messageType, packet, sender));
    }

    IEnumerator _ProcessRequestRefreshGuildInfo(string userUUID,
                                                string userPlayerID,
                                                string strGuildName,
                                                eGuildMessageType messageType,
                                                JSONNode packet,
                                                NetworkPeer sender)
    { 
        // Invalid input ends the coroutine without a reply.
        if (string.IsNullOrEmpty(userUUID) || string.IsNullOrEmpty(userPlayerID) || messageType != eGuildMessageType.TYPE_GUILD_REQUEST_GUILD_INFO_REFRESH || null == packet)
            yield break ;

        JSONObject dicMiddle = JSONDataStruct.MakeDictionary();
        JSONObject dicBody = JSONDataStruct.MakeDictionary();

        ePacketResult eResult = ePacketResult.PACKET_RESULT_SUCCESSED;

        GuildInstanceInfo guildInfo = BaseManager<GuildManager>.Instance.GetGuildInfoByUserID(userUUID);
        // Both records are fetched up front. The member's rank then decides how much guild data
        // goes into the reply.
        GuildMemberInstanceInfo memberInfo = BaseManager<GuildMemberManager>.Instance.GetGuildMemberInstanceInfo(userUUID);   //이친구의 정보만 필요하다
        if (memberInfo != null)
        {
            //길드 멤버 상태에 따라서 길드 정보를 보낼수도 보내지 않을 수도 있다
            switch ((eGuildMemberRank)memberInfo.GUILD_RANK)
            {
                // Ranks 1 to 4 receive the full refresh with attendance experience, and only when
                // their guild is found.
                case eGuildMemberRank.TYPE_RANK_1:
                case eGuildMemberRank.TYPE_RANK_2:
                case eGuildMemberRank.TYPE_RANK_3:
                case eGuildMemberRank.TYPE_RANK_4:
                    if (guildInfo != null)
                    {
                        // Yielding the nested enumerator lets Unity run the representative refresh
                        // to completion before the packet is built, so the packet already contains
                        // the updated REPRESENT_INFO.
                        yield return _RefreshGuildMemberRepresentInfo(guildInfo);

                        long attendanceExp = memberInfo.AttendanceCheck();
                        m_packetGenerator.MakeGuildRefreshInfoPacket(dicMiddle, guildInfo, memberInfo, attendanceExp);
                        m_packetGenerator.SetRefreshGuildInfo(dicBody, dicMiddle);
                    }
                    break;

                case eGuildMemberRank.TYPE_APPLICATION:// 가입신청중인 길드로 자신의 정보만 보낸다 이떄는 어짜피 북마크를 보낼일이 없다
                    // An applicant gets the refresh packet with 0 attendance experience. guildInfo
                    // is passed as found, even if it is null.
                    m_packetGenerator.MakeGuildRefreshInfoPacket(dicMiddle, guildInfo, memberInfo, 0);
                    m_packetGenerator.SetRefreshGuildInfo(dicBody, dicMiddle);
                    break;

                case eGuildMemberRank.TYPE_NORMAL_QUIT:
                case eGuildMemberRank.TYPE_APPLICATION_DENY:
                case eGuildMemberRank.TYPE_APPLICATION_BANISH: // 추방 당한 상대
                    // Members who quit, were denied or were banished receive only their own member
                    // info.
                    m_packetGenerator.MakeGuildMemberInfoPacket(dicMiddle, memberInfo);
                    m_packetGenerator.SetRefreshGuildInfo(dicBody, dicMiddle);
                    break;

                    
            }
        }

        // A rank not listed above, or a missing member, gets a body holding only the result code.
        m_packetGenerator.SetPacketResult(dicBody, eResult);
        //자신에게 보내느 거라 Send
        Server_GuildMessage.Instance.SendGuildMessageToPeer(sender, userUUID, userPlayerID, eGuildMessageType.TYPE_GUILD_INFO_REFRESH, dicBody.ToString());

        dicMiddle.Dispose();
        dicBody.Dispose();
        packet.Dispose();

    }

    public void ProcessSkillLevelUp(string userUUID, string userPlayerID, string strGuildName, eGuildMessageType messageType, JSONNode packet, NetworkPeer sender)
    {
        if (string.IsNullOrEmpty(userUUID) || string.IsNullOrEmpty(userPlayerID) || messageType != eGuildMessageType.TYPE_GUILD_SKILL_LEVEL_UP || null == packet)
        {
            return;
        }

        // Reads the skill index with the GetDataInt overload that takes the enum itself rather
        // than its "F" name string.
        int skillIndex = JSONDataStruct.GetDataInt(packet, ePacket_BodyType_Client.TEMP_INTEGER_1);

        JSONObject dicMiddle = JSONDataStruct.MakeDictionary();
        JSONObject dicBody = JSONDataStruct.MakeDictionary();

        ePacketResult eResult = ePacketResult.PACKET_RESULT_SUCCESSED;

        GuildMemberInstanceInfo memberInfo = BaseManager<GuildMemberManager>.Instance.GetGuildMemberInstanceInfo(userUUID);
        if (memberInfo != null)
        {
            // The permission check is done here, from the member's rank, before GuildManager is
            // asked to level the skill.
            if(GuildSettings.IsAbleGuildAction((eGuildMemberRank)memberInfo.GUILD_RANK, eGuildPermissionType.EDIT_SKILL))
            {
                GuildInstanceInfo guildInfo = BaseManager<GuildManager>.Instance.ProcessGuildSkillLevelUp(memberInfo.GUILD_UUID, skillIndex, out eResult);
                if (guildInfo != null)
                {
                    m_packetGenerator.MakeGuildRefreshInfoPacket(dicMiddle, guildInfo, memberInfo, 0);
                    m_packetGenerator.SetRefreshGuildInfo(dicBody, dicMiddle);
                    SaveGuildData(guildInfo);
                    SaveGuildMemberData(memberInfo);
                    // Skills are saved after the guild and member rows. SaveGuildSkill writes only
                    // when the guild's skill modifier flag is set.
                    SaveGuildSkill(guildInfo);
                }
            }
            else
            {
                eResult = ePacketResult.PACKET_RESULT_GUILD_ACTION_NO_PERMISSION;
            }
        }
        else
        {
            eResult = ePacketResult.PACKET_RESULT_GUILD_MEMBER_NOT_EXIST;
        }

        m_packetGenerator.SetPacketResult(dicBody, eResult);
        Server_GuildMessage.Instance.SendGuildMessageToPeer(sender, userUUID, userPlayerID, eGuildMessageType.TYPE_GUILD_RETURN_SKILL_LEVEL_UP, dicBody.ToString());
        
        dicMiddle.Dispose();
        dicBody.Dispose();
        packet.Dispose();
    }

    public void ProcessSkillReset(string userUUID, string userPlayerID, string strGuildName, eGuildMessageType messageType, JSONNode packet, NetworkPeer sender)
    {
        if (string.IsNullOrEmpty(userUUID) || string.IsNullOrEmpty(userPlayerID) || messageType != eGuildMessageType.TYPE_GUILD_SKILL_RESET || null == packet)
        {
            return;
        }

        JSONObject dicMiddle = JSONDataStruct.MakeDictionary();
        JSONObject dicBody = JSONDataStruct.MakeDictionary();
        
        ePacketResult eResult = ePacketResult.PACKET_RESULT_SUCCESSED;

        GuildMemberInstanceInfo memberInfo = BaseManager<GuildMemberManager>.Instance.GetGuildMemberInstanceInfo(userUUID);
        if (memberInfo != null)
        {
            // Reset uses the same EDIT_SKILL permission as level up, and it also reports missing
            // members and missing permission separately.
            if(GuildSettings.IsAbleGuildAction((eGuildMemberRank)memberInfo.GUILD_RANK, eGuildPermissionType.EDIT_SKILL))
            {
                GuildInstanceInfo guildInfo = BaseManager<GuildManager>.Instance.ProcessSkillReset(memberInfo.GUILD_UUID, out eResult);
                if (guildInfo != null)
                {
                    m_packetGenerator.MakeGuildRefreshInfoPacket(dicMiddle, guildInfo, memberInfo, 0);
                    m_packetGenerator.SetRefreshGuildInfo(dicBody, dicMiddle);
                    SaveGuildData(guildInfo);
                    SaveGuildMemberData(memberInfo);
                    // The whole skill list is rewritten when the skill flag is set, after the
                    // guild and member rows.
                    SaveGuildSkill(guildInfo);
                }
            }
            else
            {
                eResult = ePacketResult.PACKET_RESULT_GUILD_ACTION_NO_PERMISSION;
            }
        }
        else
        {
            eResult = ePacketResult.PACKET_RESULT_GUILD_MEMBER_NOT_EXIST;
        }

        m_packetGenerator.SetPacketResult(dicBody, eResult);
        Server_GuildMessage.Instance.SendGuildMessageToPeer(sender, userUUID, userPlayerID, eGuildMessageType.TYPE_GUILD_RETURN_SKILL_RESET, dicBody.ToString());
        
        dicMiddle.Dispose();
        dicBody.Dispose();
        packet.Dispose();
    }

    public void ProcessShrinePointDedicate(string userUUID, string userPlayerID, string strGuildName, eGuildMessageType messageType, JSONNode packet, NetworkPeer sender)
    {
        if (string.IsNullOrEmpty(userUUID) || string.IsNullOrEmpty(userPlayerID) || messageType != eGuildMessageType.TYPE_GUILD_SHRINE_POINT_DEDICATE || null == packet)
            return;

        // The dedicated amount is read from the key "S_P".
        int shrinePoint = JSONDataStruct.GetDataInt(packet, "S_P");

        GuildMemberInstanceInfo memberInfo = BaseManager<GuildMemberManager>.Instance.GetGuildMemberInstanceInfo(userUUID);
        if (memberInfo != null)
        {
            GuildInstanceInfo guildInfo = BaseManager<GuildManager>.Instance.GetGuildInfoByUserID(memberInfo.USER_UUID);
            if (guildInfo != null)
            {
                // The actual dedication is done by RealGuildManager, keyed only by the user. This
                // handler sends no reply and only stages saves.
                BaseManager<RealGuildManager>.Instance.ProcessShrinePointDedicate(userUUID, shrinePoint);
                SaveGuildData(guildInfo);
                SaveGuildMemberData(memberInfo);
            }
        }

    }

    public void ProcessJournalUpdate(string userUUID, string userPlayerID, string strGuildName, eGuildMessageType messageType, JSONNode packet, NetworkPeer sender)
    {
        if (string.IsNullOrEmpty(userUUID) || string.IsNullOrEmpty(userPlayerID) || messageType != eGuildMessageType.TYPE_GUILD_JOURNAL_UPDATE || null == packet)
        {
            return;
        }

        // The guild is found by user id. A user without a guild gets no update and no reply.
        GuildInstanceInfo guildInfo = BaseManager<GuildManager>.Instance.GetGuildInfoByUserID(userUUID);

        if (null == guildInfo)
        {
            // 해당 길드가 존재하지 않으니 업데이트 할 수 없다
            return;
        }

        GuildJournal journal = new GuildJournal();

        journal.Type = (eGuildJournalType)JSONDataStruct.GetDataInt(packet, "TYPE");
        journal.SubjectName = JSONDataStruct.GetDataString(packet, "SUBJECT");
        // TIME is read as a long and turned back with DateTime.FromBinary, so it must have been
        // produced by DateTime.ToBinary.
        journal.Time = System.DateTime.FromBinary(JSONDataStruct.GetDataLong(packet, "TIME"));
        journal.Data_0 = JSONDataStruct.GetDataInt(packet, "DATA_0");
        journal.Data_1 = JSONDataStruct.GetDataInt(packet, "DATA_1");

        // The journal is handed to GuildManager first. The guild and journal saves below then
        // stage whatever it flagged.
        BaseManager<GuildManager>.Instance.UpdateGuildJournal(guildInfo, journal);

        SaveGuildData(guildInfo);
        SaveGuildJournal(guildInfo);
    }

    public void ProcessClaimReward(string userUUID, string userPlayerID, string strGuildName, eGuildMessageType messageType, JSONNode packet, NetworkPeer sender)
    {
        if (string.IsNullOrEmpty(userUUID) || string.IsNullOrEmpty(userPlayerID) || messageType != eGuildMessageType.TYPE_GUILD_CLAIM_REWARD || null == packet)
            return;

        // The reward slot index comes from TEMP_INTEGER_1 and is echoed under "INDEX" in every
        // reply.
        int rewardSlotIndex = JSONDataStruct.GetDataInt(packet, ePacket_BodyType_Client.TEMP_INTEGER_1.ToString("F"));

        JSONObject dicBody = JSONDataStruct.MakeDictionary();

        ePacketResult eResult = ePacketResult.PACKET_RESULT_SUCCESSED;

        GuildMemberInstanceInfo memberInfo = BaseManager<GuildMemberManager>.Instance.GetGuildMemberInstanceInfo(userUUID);
        GuildInstanceInfo guildInfo = BaseManager<GuildManager>.Instance.GetGuildInfoByUserID(userUUID);
        
        if (memberInfo != null && guildInfo != null)
        {
            GuildShrineRewardTemplate shrineData = null;
            GuildSettings.TryGetShrineData(rewardSlotIndex, out shrineData);
            
            // A slot index with no shrine data skips the claim entirely, and eResult keeps its
            // initial success value.
            if (null != shrineData)
            {
                // 길드 이벤트 클리어
                BaseManager<GuildManager>.Instance.ProcessClaimShrineReward(guildInfo, memberInfo, shrineData, out eResult);

                SaveGuildData(guildInfo);
                SaveGuildMemberData(memberInfo);
            }
        }
        dicBody.Add("INDEX", rewardSlotIndex);

        m_packetGenerator.SetPacketResult(dicBody, eResult);
        Server_GuildMessage.Instance.SendGuildMessageToPeer(sender, userUUID, userPlayerID, eGuildMessageType.TYPE_GUILD_RETURN_CLAIM_REWARD, dicBody.ToString());

        dicBody.Dispose();
        packet.Dispose();

        return;
    }

    public void ProcessGuildNoticeConfirm(string userUUID, string userPlayerID, string strGuildName, eGuildMessageType messageType, JSONNode packet, NetworkPeer sender)
    {
        // Unlike most handlers, this one does not require userPlayerID.
        if (string.IsNullOrEmpty(userUUID) || messageType != eGuildMessageType.TYPE_GUILD_NOTICE_CONFIRM || packet == null)
        {
            return;
        }

        JSONObject dicBody = JSONDataStruct.MakeDictionary();

        ePacketResult result = ePacketResult.PACKET_RESULT_SUCCESSED;


        GuildMemberInstanceInfo memberInfo = BaseManager<GuildMemberManager>.Instance.GetGuildMemberInstanceInfo(userUUID);
        // Without a member record, no confirmation is recorded and the reply still carries
        // success.
        if (memberInfo != null)
        {
            BaseManager<GuildMemberManager>.Instance.ProcessGuildNoticeConfirm(memberInfo, out result);
        }

        m_packetGenerator.SetPacketResult(dicBody, result);
        Server_GuildMessage.Instance.SendGuildMessageToPeer(sender, userUUID, userPlayerID, eGuildMessageType.TYPE_GUILD_RETURN_NOTICE_CONFIRM, dicBody.ToString());

        dicBody.Dispose();
        packet.Dispose();
    }

    public void ProcessCheatGuildExpIncrease(string userUUID, string userPlayerID, string strGuildName, eGuildMessageType messageType, JSONNode packet, NetworkPeer sender)
    {
        // Adds the experience from the "EXP" key to the user's guild through
        // AddGuildExpAndLevelUp. Only the guild row is staged, and no reply is sent.
        if (string.IsNullOrEmpty(userUUID) || messageType != eGuildMessageType.TYPE_GUILD_CHEAT_EXP_INCREASE || null == packet)
            return;

        int exp = JSONDataStruct.GetDataInt(packet, "EXP");

        GuildInstanceInfo guildInfo = BaseManager<GuildManager>.Instance.GetGuildInfoByUserID(userUUID);

        if (null == guildInfo)
        {
            return;
        }
        
        BaseManager<GuildManager>.Instance.AddGuildExpAndLevelUp(guildInfo, exp);

        SaveGuildData(guildInfo);
    }

    public void ProcessWithdrawGameProcess(string userUUID, string userPlayerID, string strGuildName, eGuildMessageType messageType, JSONNode packet, NetworkPeer sender)
    {
        // Does not require a packet. The result of ProcessWithdrawGame is kept in a local and not
        // used, and nothing is saved here.
        if (string.IsNullOrEmpty(userUUID) || messageType != eGuildMessageType.TYPE_GUILD_WITHDRAW_GAME)
        {
            return;
        }

        bool currentProcessWithdraw = BaseManager<GuildManager>.Instance.ProcessWithdrawGame(userUUID);
    }

    #endregion


    #region ETC

    /// <summary>
    /// Copies the shrine state from Server_GuildShrineManager into the guild. NextTime holds the
    /// next close time while the shrine is open, and the next open time while it is closed.
    /// </summary>
    public void SettingShrineInfo(GuildInstanceInfo guild)
    {
        if (null == guild)
        {
            return;
        }
        
        guild.m_shrineData.IsOpened = BaseManager<Server_GuildShrineManager>.Instance.IsOpened();
        // The reward setup receives the guild's TotalIdx before the open state is used to pick
        // NextTime.
        BaseManager<Server_GuildShrineManager>.Instance.SetShirineReward(guild.m_shrineData.TotalIdx);

        if (guild.m_shrineData.IsOpened == true)
        {
            guild.m_shrineData.NextTime = BaseManager<Server_GuildShrineManager>.Instance.GetNextCloseTime();
        }
        else
        {
            guild.m_shrineData.NextTime = BaseManager<Server_GuildShrineManager>.Instance.GetNextOpenTime();
        }
    }

    /// <summary>
    /// Returns false for a null member or one whose FreshData is not set. FreshData is cleared only
    /// when the database call returns non-null, so a failed write leaves the member flagged for the
    /// next save pass.
    /// </summary>
    public bool SaveGuildMemberData(GuildMemberInstanceInfo memberInfo)
    {
        if (memberInfo == null || memberInfo.FreshData == false)
            return false;

        
        if(BaseManager<GameDatabaseManager>.Instance.SetGuildMemberInfo(memberInfo, m_stringBuilder) == null)
        {
            return false;
        }
        
        memberInfo.FreshData = false;

        return true;
    }

    /// <summary>
    /// Stages every flagged record tied to the guild, in this order: regular members, applicants,
    /// members who quit, then the guild row. Returns true for any non-null guild.
    /// </summary>
    public bool SaveGuildData(GuildInstanceInfo guildInfo)
    {
        if (guildInfo == null)
            return false;

        var memberList = BaseManager<GuildMemberManager>.Instance.GetGuildMemberListDic(guildInfo.UUID);
        if (memberList != null)
        {
            foreach(var member in memberList)
            {
                if(member.Value == null)
                {
                    continue;
                }
                else if(member.Value.FreshData == true)
                {
                    // Here FreshData is cleared straight after the call, whatever the call
                    // returns.
                    BaseManager<GameDatabaseManager>.Instance.SetGuildMemberInfo(member.Value, m_stringBuilder);
                    member.Value.FreshData = false;
                }
                
            }
        }


        // Applicants are kept in their own list, separate from regular members, so they need their
        // own pass.
        var applyMemberList = BaseManager<GuildMemberManager>.Instance.GetApplyMemberListDic(guildInfo.UUID);

        if(applyMemberList != null)
        {
            foreach (var member in applyMemberList)
            {
                if(member.Value == null)
                {
                    continue;
                }
                else if(member.Value.FreshData == true)
                {
                    BaseManager<GameDatabaseManager>.Instance.SetGuildMemberInfo(member.Value, m_stringBuilder);
                    member.Value.FreshData = false;
                }
            }
        }


        // Members who left stay listed under the guild, so their changed rows are still written.
        var quitMemberList = BaseManager<GuildMemberManager>.Instance.GetQuitMemberListDic(guildInfo.UUID);
        if(quitMemberList != null)
        {
            foreach(var member in quitMemberList)
            {
                if(member.Value == null)
                {
                    continue;
                }
                else if(member.Value.FreshData == true)
                {
                    BaseManager<GameDatabaseManager>.Instance.SetGuildMemberInfo(member.Value, m_stringBuilder);
                    member.Value.FreshData = false;
                }
            }
        }

        if(guildInfo.FreshData == true)
        {
            // The guild row is written last, and only when the guild itself is flagged.
            BaseManager<GameDatabaseManager>.Instance.SetGuildInfo(guildInfo, m_stringBuilder);
            guildInfo.FreshData = false;
        }

        return true;
    }

    /// <summary>
    /// Whenever the journal flag is set, every entry in JOURNAL_QUEUE is written, not only the new
    /// ones. An entry whose write returns null is skipped, and the flag is cleared after the loop
    /// in either case.
    /// </summary>
    public bool SaveGuildJournal(GuildInstanceInfo guildInfo)
    {
        if (guildInfo == null || guildInfo.IsModifierJournal() == false)
            return false;

        foreach(var journal in guildInfo.JOURNAL_QUEUE)
        {

            string journalStr = BaseManager<GuildManager>.Instance.ToStringJournal(guildInfo, journal);

            if (BaseManager<GameDatabaseManager>.Instance.SetGuildJournal(journalStr, guildInfo.UUID, m_stringBuilder) == null)
            {
                continue;
            }
        }
        guildInfo.SetModifierJournal(false);
        return true;
    }

    public bool SaveGuildSkill(GuildInstanceInfo guildInfo)
    {
        if(guildInfo == null || guildInfo.IsModifierSkill() == false)
        {
            return false;
        }

        // Each skill is converted to a string by GuildManager and written on its own. The skill
        // flag is cleared once the whole list has been attempted.
        foreach(BaseGuildData.GuildSkillInfo info in guildInfo.SKILL_LIST)
        {
            if(BaseManager<GameDatabaseManager>.Instance.SetGuildSkill(BaseManager<GuildManager>.Instance.ToStringSkill(guildInfo, info), guildInfo.UUID, m_stringBuilder) == null)
            {
                continue;
            }
        }
        guildInfo.SetModifierSkill(false);
        return true;
    }

    /// <summary>
    /// 다음 신성 시간대 및 오픈시간 닫힘 시간을 데이터베이스에 넣는다.\n
    /// 신성이 끝나고 새로운 데이터를 호출할때 값으로 넣는다.
    /// </summary>
    public bool SaveShrinePeriod(List<GuildShrineRewardTemplate> list)
    {
        if(null == list || list.Count == 0)
        {
            return false;
        }
        
        foreach(GuildShrineRewardTemplate data in list)
        {
            string slotInfoString = data.ToString();
        }
        return true;
    }

    /// <summary>
    /// Deletes follow one pattern: an empty id or a null database result gives false. They share
    /// the same builder, so a delete goes out in the same bulk request as the pending saves.
    /// </summary>
    public bool DeleteGuildInstanceData(string guildUUID)
    {
        if (string.IsNullOrEmpty(guildUUID))
            return false;

        if(BaseManager<GameDatabaseManager>.Instance.DeleteGuildData(guildUUID, m_stringBuilder) == null)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Removes a single member's stored data, keyed by the user's UUID rather than the guild's.
    /// </summary>
    public bool DeleteGuildMemberInstanceData(string userUUID)
    {
        if (string.IsNullOrEmpty(userUUID))
            return false;

        if(BaseManager<GameDatabaseManager>.Instance.DeleteGuildMemberData(userUUID, m_stringBuilder) == null)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Removes all stored journal data for the guild.
    /// </summary>
    public bool DeleteGuildJournalData(string guildUUID)
    {
        if (string.IsNullOrEmpty(guildUUID))
            return false;

        if(BaseManager<GameDatabaseManager>.Instance.DeleteGuildJournalData(guildUUID, m_stringBuilder) == null)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Removes all stored skill data for the guild.
    /// </summary>
    public bool DeleteGuildSkillData(string guildUUID)
    {
        if (string.IsNullOrEmpty(guildUUID))
            return false;

        if(BaseManager<GameDatabaseManager>.Instance.DeleteGuildSkillData(guildUUID, m_stringBuilder) == null)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Stages a full pass over everything in memory. Members go first, so their flags are already
    /// cleared when the guild passes run, and SaveGuildData then mostly writes guild rows. Nothing
    /// is sent until Save drains the buffer.
    /// </summary>
    public bool SaveGuildDatabase()
    {
        Dictionary<string, GuildMemberInstanceInfo> totalMemberList = BaseManager<GuildMemberManager>.Instance.GetTotalGuildMemberDic();
        foreach (KeyValuePair<string, GuildMemberInstanceInfo> pair in totalMemberList)
        {
            SaveGuildMemberData(pair.Value);
        }

        Dictionary<string, GuildInstanceInfo> totalGuildList = BaseManager<GuildManager>.Instance.GetTotalGuildDic();

        foreach (KeyValuePair<string, GuildInstanceInfo> pair in totalGuildList)
        {
            SaveGuildData(pair.Value);
            SaveGuildJournal(pair.Value);
            SaveGuildSkill(pair.Value);
        }

        return true;
    }

    public string GetSaveString()
    {
        BucketCnt = 0;

        // Setting Length to 0 empties the builder but keeps its capacity. For example, three
        // staged writes come back as one combined string, and a second call right after returns
        // string.Empty.
        if (null != m_stringBuilder && 0 != m_stringBuilder.Length)
        {
            string strRequest = m_stringBuilder.ToString();

            m_stringBuilder.Length = 0;

            return strRequest;
        }

        return string.Empty;
    }

    public void Save()
    {
        // BucketCnt is reset before the buffer is read.
        BucketCnt = 0;

        string strRequest = GetSaveString();

        if (false == string.IsNullOrEmpty(strRequest))
        {
            // The drained batch goes to database index CommunityDBIndex in one bulk request.
            // Nothing is sent when the buffer is empty.
            var bucket = BaseManager<GameDatabaseManager>.Instance.SendBulkData(strRequest, CommunityDBIndex);
        }
        return;
    }

    
    /// <summary>
    /// 정보가 바뀌었을 때 길드 도감을 업데이트한다
    /// : 기존에는 길드관련된 정보가 바뀌었을때 일일이 다 물어온 대상에게 보내주는 방식으로 전송하였으나 오버헤드가 너무 많
    /// </summary>
    public void ProcessBroadCastGuildInfo()
    {
        Dictionary<string, GuildInstanceInfo> totalGuildDic = BaseManager<GuildManager>.Instance.GetTotalGuildDic();

        foreach (KeyValuePair<string, GuildInstanceInfo> pair in totalGuildDic)
        {
            GuildInstanceInfo guild = pair.Value;

            if (guild == null)
            {
                continue;
            }

            // Only guilds flagged for broadcast are sent, for example a guild flagged when it is
            // founded.
            if (guild.IsModifierBroadCast() == true)
            {
                JSONObject body = JSONDataStruct.MakeDictionary();
                m_packetGenerator.MakeGuildDetailInfoPacket(body, guild);
                // The detail packet goes to every connected peer, with an empty player id and the
                // guild's name.
                Server_GuildMessage.Instance.SendGuildMessageToAllPeer(string.Empty, guild.GUILD_NAME, eGuildMessageType.TYPE_GUILD_RETURN_GUILD_UPDATE_BROADCAST, body.ToString());
                // Clearing the flag means each change is broadcast once. The guild is skipped on
                // later passes until something flags it again.
                guild.SetModifierBroadCast(false);
            }
        }
    }

    public int GetPlayerDBIndex(string strPlayerID)
    {
        // Passes straight through to GameDatabaseManager.
        return BaseManager<GameDatabaseManager>.Instance.GetPlayerDBIndex(strPlayerID);
    }
    #endregion
}
