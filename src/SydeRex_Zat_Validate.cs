/// <summary>
/// Checks a player's zat access token: SetHeaderData requires both playerId and zat, and because
/// the constructor enables both optional headers, SetHeaders sends them with the base headers; no
/// body fields are added.
/// </summary>
public class SydeRex_Zat_Validate : SydeRexBase
{
    public SydeRex_Zat_Validate() : base(usePlayerId: true, useZat: true)
    {
        // 응답 초기화
        m_response = new KGResponse_Zat_Validate();
    }

    protected override string GetAPIName()
    {
        return "zat/validate";
    }

    /// <summary>
    /// 응답 객체
    /// </summary>
    /// <returns></returns>
    public new KGResponse_Zat_Validate GetResponse()
    {
        return m_response as KGResponse_Zat_Validate;
    }

    public bool SetHeaderData(string playerId, string zat)
    {
        if (string.IsNullOrEmpty(playerId) || string.IsNullOrEmpty(zat))
        {
            return false;
        }

        PlayerId = playerId;
        Zat = zat;

        return true;
    }
}
