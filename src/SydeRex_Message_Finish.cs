/*
 * Marks messages as finished for one player: the playerId header comes from SetHeaderData and the
 * messageIds list from SetBodyData, both read by the base class when the POST request is built.
 */
using System.Collections.Generic;

/// <summary>
/// 메시지 확인 처리 (최대 100개)
/// </summary>
public class SydeRex_Message_Finish : SydeRexBase
{
    public SydeRex_Message_Finish() : base(usePlayerId:true, useZat:false)
    {
        // 응답 초기화
        m_response = new KGResponse_Message_Finish();
    }

    protected override string GetAPIName()
    {
        return "message/finish";
    }

    /// <summary>
    /// 응답 객체
    /// </summary>
    public new KGResponse_Message_Finish GetResponse()
    {
        return m_response as KGResponse_Message_Finish;
    }

    public bool SetHeaderData(string playerId)
    {
        if (string.IsNullOrEmpty(playerId))
            return false;

        PlayerId = playerId;

        return true;
    }

    public bool SetBodyData(List<string> messageIds)
    {
        // Only null is rejected; an empty list still goes into the body.
        if (messageIds == null)
            return false;

        AddBody("messageIds", messageIds);

        return true;
    }
}
