/*
 * A coupon entry popup. OK sends the label's text as a coupon code, but only when it is not empty.
 * On failure the reply shows the server's error popup; on success it shows a notice and closes
 * this popup.
 */
using UnityEngine;

public class UI_CouponPopup_Handler : BasePopup 
{
	[SerializeField]
	UILabel m_CouponNumLabel;

	protected override void Refresh()
	{
	}

	public override void OnOkClick()
	{
		if ( null == m_CouponNumLabel || true == string.IsNullOrEmpty(m_CouponNumLabel.text))
			return;
		// The base OK handling runs before the request is sent.
		base.OnOkClick();

		BaseManager< NetworkManager >.Instance.SendCouponCodeUse( m_CouponNumLabel.text, this.OnReciveCoupon );
	}

	public override void OnCancleClick()
	{
		base.OnCancleClick();
	}

	void OnReciveCoupon( object recvbody )
	{
		if ( BaseManager< UserManager >.Instance.GetSelf().DATA_SET.LastPacketResult != ePacketResult.PACKET_RESULT_SUCCESSED )
		{
			BaseManager<PacketResultDataManager>.Instance.ShowPopup(BaseManager< UserManager >.Instance.GetSelf().DATA_SET.LastPacketResult);
			return;		
		}

		BaseManager< UIManager >.Instance.ShowVolatilePopup(HavanaString.GetCommonString(eHavanaStringKey.STRING_RESULT_COUPON_SUCCESS));
		DeleteSelfObject();
	}
}
