/*
 * Maps the HTTP status held by the shared response base onto coupon-specific outcome codes for the
 * coupon-use call.
 */
using UnityEngine;

public class KGRespones_Coupon_Use : KGResponseBase {
    public enum CouponResponeStausCode
    {
        None = 0,
        Success = 200,
        InvalidCoupon = 403,
        UsedCoupon = 460,
        SoldOutCoupon = 461,
        ExpiredCoupon = 462,
        UseCountLimitCoupon = 463,
        OtherPlayerCoupon = 464,
        InProcessedCoupon = 465,
        ExceededInputCount = 469,
        InternalServerError = 500,
        ServiceUnavailable = 503,
    }


    public CouponResponeStausCode GetCouponStatus()
    {
        // Any code outside the enum, for example 404, becomes None instead of being cast to an
        // unnamed value.
        if( false == System.Enum.IsDefined(typeof(CouponResponeStausCode), this.Status) )
            return CouponResponeStausCode.None;
        
        return (CouponResponeStausCode)this.Status;
    }
}
