/*
 * Fills caller-owned JSON body objects with guild sections, such as member info, guild info and
 * search or recommend lists, each under a fixed key. Most methods return without touching the body
 * when an argument is null. MakeGuildRefreshInfoPacket picks sections from the member's rank, and
 * for ranked members it uses MakeShrinePacket to fill in shrine state from
 * Server_GuildShrineManager before the guild info is written. ShrineTemplate holds the shrine's
 * open time and days.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SimpleJSON;

public class Server_GuildPacketGenerator
{
    public Server_GuildPacketGenerator()
    {
    }

    /// <summary>
    /// 길드 서치 리스트
    /// </summary>
    public void MakeSearchGuildInfoPacket(SimpleJSON.JSONObject dicBody, SimpleJSON.JSONObject guildInfo)
    {
        if (dicBody == null || guildInfo == null)
            return;

        // The key is the enum member name, because enum ToString("F") gives names rather than
        // numbers. GUILD_SEARCH_LIST is written as that text.
        dicBody.Add(ePacket_BodyType_Server.GUILD_SEARCH_LIST.ToString("F"), guildInfo);
    }

    /// <summary>
    /// 길드 리스트
    /// </summary>
    public void MakeRecommendGuildListPacket(SimpleJSON.JSONObject dicBody, SimpleJSON.JSONArray guildInfos)
    {
        if (dicBody == null || guildInfos == null)
            return;

        dicBody.Add(ePacket_BodyType_Server.GUILD_RECOMMEND_LIST.ToString("F"), guildInfos);
    }

    /// <summary>
    /// 유저의 현재 길드 정보
    /// </summary>
    public void MakeGuildApplyInfoPacket(SimpleJSON.JSONObject dicBody, GuildInstanceInfo guildInfo)
    {
        if (dicBody == null || guildInfo == null)
            return;

        SimpleJSON.JSONObject JsonGuildInfoPacket = JSONDataStruct.MakeDictionary();
        BaseGuildPacketSTOC guildInfoPacket = guildInfo.MakeGuildInfoPacket();
        JsonGuildInfoPacket.Add("APPLYING_GUILD_INFO", guildInfoPacket.ToDictionary());
        // Only the body from guildInfo's MakeGuildInfoPacket reaches dicBody, under
        // APPLYING_GUILD_INFO, through _SetApplyGuildInfo.
        _SetApplyGuildInfo(dicBody, guildInfoPacket);
    }

    public void MakeGuildListApplyInfoPacket(SimpleJSON.JSONObject dicBody, SimpleJSON.JSONArray guildList)
    {
        if (dicBody == null || guildList == null)
            return;

        // Uses the same APPLYING_GUILD_INFO key as MakeGuildApplyInfoPacket, but with an array of
        // guilds instead of one object.
        _SetApplyGuildListInfo(dicBody, guildList);
    }

    private void _SetApplyGuildListInfo(SimpleJSON.JSONObject dicBody, SimpleJSON.JSONArray guildList)
    {
        if (dicBody == null || guildList == null)
            return;

        ///Add:APPLYING_GUILD_INFO
        dicBody.Add("APPLYING_GUILD_INFO", guildList);
    }

    /// <summary>
    /// 길드 상세 정보
    /// </summary>
    public void MakeGuildDetailInfoPacket(SimpleJSON.JSONObject dicBody, GuildInstanceInfo guildInfo)
    {
        if (dicBody == null || guildInfo == null)
            return;

        DetailGuildPacketSTOC guildInfoPacket = guildInfo.MakeDetailGuildInfoPacket();   
        // Writes the detailed guild packet under GUILD_INFO, without the shrine values that
        // MakeGuildRefreshInfoPacket adds.
        _SetGuildInfo(dicBody, guildInfoPacket);
    }

    /// <summary>
    /// 길드 멤버 정보
    /// </summary>
    public void MakeGuildMemberInfoPacket(SimpleJSON.JSONObject dicBody, GuildMemberInstanceInfo memberInfo)
    {
        if (dicBody == null || memberInfo == null)
            return;

        GuildMeberPacketSTOC guildMemberInfoPacket = memberInfo.MakeGuildMemberInfoPacket();
        _SetGuildMemberInfo(dicBody, guildMemberInfoPacket);
    }

    private void _SetGuildMemberInfo(SimpleJSON.JSONObject dicBody, GuildMeberPacketSTOC packet)
    {
        if (dicBody == null || packet == null)
            return;

        dicBody.Add("MY_MEMBER_INFO", packet.ToDictionary());
    }

    private void _SetApplyGuildInfo(SimpleJSON.JSONObject dicBody, BaseGuildPacketSTOC packet)
    {
        if (dicBody == null || packet == null)
            return;

        dicBody.Add("APPLYING_GUILD_INFO", packet.ToDictionary());
    }

    private void _SetGuildInfo(SimpleJSON.JSONObject dicBody, DetailGuildPacketSTOC packet)
    {
        if (dicBody == null || packet == null)
            return;
        dicBody.Add("GUILD_INFO", packet.ToDictionary());
    }

    private void _SetAttendanceInfo(SimpleJSON.JSONObject dicBody, long attendanceExp)
    {
        if (dicBody == null)
            return;

        // The attendance amount is written as a plain number under ATTENDANCE_EXP.
        dicBody.Add("ATTENDANCE_EXP", attendanceExp);
    }

    public void SetRefreshGuildInfo(SimpleJSON.JSONObject body, SimpleJSON.JSONObject middleBody)
    {
        if (null == body || null == middleBody)
            return;

        ///길드 정보 리프레쉬 응답
        body.Add(ePacket_BodyType_Server.GUILD_INFO_UPDATE.ToString("F"), middleBody);
    }

    /// <summary>
    /// Adds a RESULT section holding the result enum as its integer value under PACKET_RESULT.
    /// </summary>
    public void SetPacketResult(SimpleJSON.JSONNode body, ePacketResult packetResult)
    {
        SimpleJSON.JSONObject dicResult = JSONDataStruct.MakeDictionary();
        dicResult.Add("PACKET_RESULT", (int)packetResult);
        body.Add(ePacket_BodyType_Server.RESULT.ToString("F"), dicResult);
    }

    public void SetGuildQuitReason(SimpleJSON.JSONObject body, int nReason)
    {
        if (null == body)
            return;

        // Stores the quit reason as an integer under GUILD_QUIT.
        body.Add("GUILD_QUIT", nReason);
    }


    #region GuildInfo Refresh Packet

    /// <summary>
    /// 플레이어가 gameserver에서 길드 정보 요청할때 내가 가지고 있는 상태에 따라 
    /// 각각 다른 길드 정보만 전송한다.
    /// </summary>
    public void MakeGuildRefreshInfoPacket(SimpleJSON.JSONObject dicBody, GuildInstanceInfo guildInfo, GuildMemberInstanceInfo guildMemberInfo, long attendanceExp = 0)
    {
        if (guildInfo == null || guildMemberInfo == null)
            return;

        // The stored rank number is cast to eGuildMemberRank. Ranks not listed below add nothing
        // to dicBody.
        switch ((eGuildMemberRank)guildMemberInfo.GUILD_RANK)
        {
            // An applicant gets their member info plus only the basic info of the guild applied
            // to, under APPLYING_GUILD_INFO.
            case eGuildMemberRank.TYPE_APPLICATION:
                {
                    GuildMeberPacketSTOC guiildMemberPacket = guildMemberInfo.MakeGuildMemberInfoPacket();
                    _SetGuildMemberInfo(dicBody, guiildMemberPacket);
                    BaseGuildPacketSTOC baseGuild = guildInfo.MakeGuildInfoPacket();
                    _SetApplyGuildInfo(dicBody, baseGuild);
                }
                break;

            case eGuildMemberRank.TYPE_RANK_2:
            case eGuildMemberRank.TYPE_RANK_3:
            case eGuildMemberRank.TYPE_RANK_1:
            case eGuildMemberRank.TYPE_RANK_4:
                {
                    GuildMeberPacketSTOC guiildMemberPacket = guildMemberInfo.MakeGuildMemberInfoPacket();
                    _SetGuildMemberInfo(dicBody, guiildMemberPacket);

                    // ##길드 제단 정보
                    DetailGuildPacketSTOC detailGuild = guildInfo.MakeDetailGuildInfoPacket();
                    // The shrine fields must be filled before _SetGuildInfo serializes detailGuild
                    // below, or the body would hold the packet without them.
                    MakeShrinePacket(guildInfo, detailGuild);

                    // ##개인 제단 정보
                    guildMemberInfo.MakeIndivisualShrinePacket(detailGuild);

                    _SetGuildInfo(dicBody, detailGuild);

                    // ##길드출석
                    if (attendanceExp > 0)
                        _SetAttendanceInfo(dicBody, attendanceExp);
                }
                break;

            case eGuildMemberRank.TYPE_APPLICATION_BANISH:
            case eGuildMemberRank.TYPE_APPLICATION_DENY:
            case eGuildMemberRank.TYPE_NORMAL_QUIT:
                {
                    //길드 정보가 없음에도 불구하고 길드 탭에 진입하면
                    //길드 ID가 없는 마이 길드정보를 날려서 업데이트 해줌
                    GuildMeberPacketSTOC guiildMemberPacket = guildMemberInfo.MakeGuildMemberInfoPacket();
                    _SetGuildMemberInfo(dicBody, guiildMemberPacket);
                }
                break;
        }
    }

    public void MakeShrinePacket(GuildInstanceInfo guild, DetailGuildPacketSTOC packet)
    {
        if (guild == null)
            return;

        // If the detailed packet carries no shrine section, the method leaves it unchanged.
        if (packet.shrineData == null)
            return;

        packet.shrineData.IsOpened = BaseManager<Server_GuildShrineManager>.Instance.IsOpened();
        // The guild's shrine point total is cast to int for the packet.
        packet.shrineData.AccumulatePoint = (int)guild.SHRINE_POINT;
        // NextTime holds the next state change: the close time while the shrine is open, the open
        // time while it is closed.
        if (packet.shrineData.IsOpened == true)
        {
            packet.shrineData.NextTime = BaseManager<Server_GuildShrineManager>.Instance.GetCloseTime();
        }
        else
        {
            packet.shrineData.NextTime = BaseManager<Server_GuildShrineManager>.Instance.GetOpenTime();
        }

        // Passes the packet's TotalIdx value to the shrine manager's SetShirineReward.
        BaseManager<Server_GuildShrineManager>.Instance.SetShirineReward(packet.shrineData.TotalIdx);
    }
    
    #endregion

    public void RepresentCallback()
    {
    }
}

/// <summary>
/// Plain data holder for shrine scheduling, with public fields and an open-days list that starts
/// empty.
/// </summary>
public class ShrineTemplate
{
    public DateTime m_timeOpenTime;
    public List<int> m_listOpenDaysOfWeek = new List<int>();
}
