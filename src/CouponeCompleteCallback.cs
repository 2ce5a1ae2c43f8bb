/// <summary>
/// Told how a coupon use ended.
/// </summary>
public delegate void CouponeCompleteCallback(KGRespones_Coupon_Use.CouponResponeStausCode statusCode);
