/// <summary>
/// Header
/// playerId	flexible
/// <para>(not compatible with "zat")</para>
/// </summary>
public class SydeRex_Coupon_Use : SydeRexBase
{
    /// <summary>
    /// playerId is sent as a header on every request; until SetHeaderData succeeds it holds the
    /// empty string set by the base constructor.
    /// </summary>
    public SydeRex_Coupon_Use() : base(usePlayerId:true, useZat:false)
    {
        // 응답 초기화
        m_response = new KGRespones_Coupon_Use();
    }

    protected override string GetAPIName()
    {
        return "coupon/use";
    }

    /// <summary>
    /// 응답 객체
    /// </summary>
    public new KGRespones_Coupon_Use GetResponse()
    {
        return m_response as KGRespones_Coupon_Use;
    }

    public bool SetHeaderData(string playerId)
    {
        if (string.IsNullOrEmpty(playerId))
            return false;

        // Only stored here; SetHeaders copies it into the header dictionary when MakePostRequest
        // runs.
        PlayerId = playerId;
           return true;
    }

    public bool SetBodyData(string couponCode)
    {
        if (string.IsNullOrEmpty(couponCode)) return false;

        // Replaces any earlier couponCode in the body.
        AddBody("couponCode", couponCode);
        return true;
    }
}
