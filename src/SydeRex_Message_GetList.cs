/*
 * Requests a page of a player's messages: SetBodyData writes the query, and once a response
 * arrives SetNextPageKey replaces only nextPageKey so the same object can fetch the next page.
 */
using System.Collections.Generic;

/// <summary>
/// 메시지 목록 조회 (최대 100개)
/// </summary>
public class SydeRex_Message_GetList : SydeRexBase
{
    public SydeRex_Message_GetList() : base(usePlayerId:true, useZat:false)
    {
        // 응답 초기화
        m_response = new KGResponse_Message_GetList();
    }

    /// <summary>
    /// 기본 API 이름 반환
    /// </summary>
    protected override string GetAPIName()
    {
        return "message/getList";
    }

    /// <summary>
    /// 응답 객체
    /// </summary>
    public new KGResponse_Message_GetList GetResponse()
    {
        return m_response as KGResponse_Message_GetList;
    }

    public bool SetHeaderData(string playerId)
    {
        if (string.IsNullOrEmpty(playerId))
            return false;

        PlayerId = playerId;

        return true;
    }

    public bool SetBodyData(string messageBoxId = "inbox"
                          , int count = CountMax
                          , long nextPageKey = long.MaxValue
                          , List<string> states = null)
    {
        // Only counts above CountMax fail, for example count 101 returns false while count 100
        // passes.
        if (string.IsNullOrEmpty(messageBoxId) || CountMax < count)
            return false;

        AddBody("messageBoxId", messageBoxId);
        AddBody("count", count);
        AddBody("nextPageKey", nextPageKey);
        // AddBody skips null values, so with the default states the key is left out of the body.
        AddBody("states", states);

        return true;
    }

    public bool SetNextPageKey()
    {
        var rs = GetResponse();
        if(rs == null || rs.nextPageKey == -1)
            return false;

        // The body dictionary keeps its other keys, so the next request repeats messageBoxId,
        // count and states; a nextPageKey of -1 in the response ends paging above.
        AddBody("nextPageKey", rs.nextPageKey);
        return true;
    }

    public const int CountMax = 100;
}
