/*
 * Builds a claim request for message rewards: SetHeaderData sets the playerId header, SetBodyData
 * stores the message id list, and the base class serializes both when MakePostRequest runs.
 */
using System.Collections.Generic;

/// <summary>
/// 메시지 보상 수령 요청 (최대 100개)
/// </summary>
public class SydeRex_Message_ClaimItems : SydeRexBase
{
    public SydeRex_Message_ClaimItems() : base(usePlayerId:true, useZat:false)
    {
        // 응답 초기화
        m_response = new KGResponse_Message_ClaimItems();
    }

    protected override string GetAPIName()
    {
        return "message/claimItems";
    }

    /// <summary>
    /// 응답 객체
    /// </summary>
    public new KGResponse_Message_ClaimItems GetResponse()
    {
        return m_response as KGResponse_Message_ClaimItems;
    }

    public bool SetHeaderData(string playerId)
    {
        if (string.IsNullOrEmpty(playerId))
            return false;

        PlayerId = playerId;

        return true;
    }

    public bool SetBodyData(IList<string> messageIds)
    {
        // An empty list passes this check; only null is rejected.
        if (messageIds == null)
            return false;

        AddBody("messageIds", messageIds);

        return true;
    }
}
