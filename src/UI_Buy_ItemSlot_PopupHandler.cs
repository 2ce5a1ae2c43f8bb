/*
 * A popup for buying extra item slots in one restrict category. SetData loads the category's
 * limits and works out how many slots can still be bought (stepNum). It closes the popup if the
 * category is unknown, infinite or already at its maximum. The slider and the plus and minus
 * buttons move buyingPoint between 0 and stepNum, and Refresh redraws the labels and the cost from
 * it. Submit checks the amount, the cost and the target slot count before sending the request, and
 * the reply closes the popup, running the purchase callback only on success.
 */
using UnityEngine;

public class UI_Buy_ItemSlot_PopupHandler : CacheObject
{
	public delegate void PurchaseCB();

	private const string TitleStringKey = "STRING_ITEM_SLOT_BUY_POPUP_TITLE";
	private const string AnnounceStringKey = "STRING_ITEM_SLOT_BUY_POPUP_TOOLTIP";
	private const string ApplyRangeStringPrefix = "STRING_ITEM_RESTRICT_RANGE_ANNOUNCE_";
	
	[SerializeField]	private UISlider m_SpriteSlider;
	[SerializeField]	private UILabel m_TitleLabel;
	[SerializeField]	private UILabel m_AnnounceLabel;
	[SerializeField]	private UILabel m_SlotApplyRangeLabel;
	[SerializeField]	private UILabel m_CurrentApplied;
	[SerializeField]	private UILabel m_MaxApply;
	[SerializeField]	private UILabel m_BuyingNumber;
	[SerializeField]	private UILabel m_InitialSlot;
	[SerializeField]	private UILabel m_MaximumSlot;
	[SerializeField]	private UISprite m_ActiveCostIcon;
	[SerializeField]	private UILabel m_ActiveCostAmount;
	[SerializeField]	private UI_WealthColorEnable m_WealthColorEnable;


	private eItemRestrictCategory _CurrentCategory = eItemRestrictCategory.COMMON_WEALTH;
	private stItemRestrictInfo m_stRestrictInfo;

	/// <summary>
	/// An optional callback, run only after a successful purchase reply.
	/// </summary>
	private PurchaseCB m_OnPurchase;

	/// <summary>
	/// The number of slots chosen, from 0 to stepNum.
	/// </summary>
	int buyingPoint = 0;
	/// <summary>
	/// The slots still buyable: the maximum minus the current count. It also sets the slider's
	/// range.
	/// </summary>
	int stepNum = 0;



	public void SetData( eItemRestrictCategory slotCategory, PurchaseCB cbMethod = null )
	{
		_CurrentCategory = slotCategory;
		if ( false == BaseManager<ItemManager>.Instance.TryGetRestrictInfo( slotCategory, out m_stRestrictInfo ) )
		{
			OnClickExit();
			return;
		}

		if ( true == BaseManager<ItemManager>.Instance.InfiniteSlotCategories.Contains( m_stRestrictInfo.Category ) )
		{
			OnClickExit();
			return;
		}

		m_OnPurchase = cbMethod;
		// Example: a maximum of 50 and a current count of 45 give stepNum 5, so the slider gets 6
		// steps for the values 0 to 5.
		stepNum = m_stRestrictInfo.MaximumSlot - BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetRestrictCount( m_stRestrictInfo.Category );
		if ( stepNum <= 0 )
		{
			// 더이상 확장할 수 있는 슬롯이 없음으로 끈다.
			OnClickExit();
			return; 
		}
		if ( null != m_SpriteSlider )
			m_SpriteSlider.numberOfSteps = stepNum+1;
	}

	public void Refresh()
	{
		if ( null != m_TitleLabel )
			m_TitleLabel.text = BaseManager<StringTable>.Instance.GetString( TitleStringKey );

		if ( null != m_AnnounceLabel )
			m_AnnounceLabel.text = BaseManager<StringTable>.Instance.GetString( AnnounceStringKey );

		if ( null != m_SlotApplyRangeLabel )
		{
			if ( _CurrentCategory == eItemRestrictCategory.ONLY_MASTER )
				// 오직 마스터만 적용되는 특이한 예외이다.
				m_SlotApplyRangeLabel.text = string.Empty;
			else
				m_SlotApplyRangeLabel.text = BaseManager<StringTable>.Instance.GetString( ApplyRangeStringPrefix + ( (int)m_stRestrictInfo.Category ).ToString() );
		}

		// Shows the slots bought beyond the initial amount against the purchasable total. For
		// example, current 45 and initial 40 show 5, out of 50 - 40 = 10.
		if ( null != m_CurrentApplied )
			m_CurrentApplied.text = ( BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetRestrictCount( m_stRestrictInfo.Category ) - m_stRestrictInfo.InitialSlot ).ToString();

		if ( null != m_MaxApply )
			m_MaxApply.text = ( m_stRestrictInfo.MaximumSlot - m_stRestrictInfo.InitialSlot ).ToString();

		if ( null != m_BuyingNumber )
			m_BuyingNumber.text = buyingPoint.ToString();

		// This label shows the current slot count, not the initial one.
		if ( null != m_InitialSlot )
			m_InitialSlot.text = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetRestrictCount( m_stRestrictInfo.Category ).ToString();

		if ( null != m_MaximumSlot )
			m_MaximumSlot.text = m_stRestrictInfo.MaximumSlot.ToString();

		if ( null != m_ActiveCostIcon )
			m_ActiveCostIcon.spriteName = BaseManager<ItemManager>.Instance.GetItemInfo( m_stRestrictInfo.ExpandCostID, eItemInfoDataType.ICON );

		// The cost is the per-slot cost times buyingPoint; for example, 100 per slot for 3 slots
		// shows x300. The wealth widget gets the same total.
		if ( null != m_ActiveCostAmount )
			m_ActiveCostAmount.text = "x" + ( m_stRestrictInfo.ExpandCostCount * buyingPoint );
		
		
		if (null != m_WealthColorEnable)
		{
			m_WealthColorEnable.SetWealthItem(m_stRestrictInfo.ExpandCostID, m_stRestrictInfo.ExpandCostCount * buyingPoint );
			m_WealthColorEnable.Refresh();
		}
	}

	/// <summary>
	/// Turns the 0–1 slider value into a whole count by rounding value × stepNum; for example, 0.62
	/// × 5 = 3.1 gives 3. Then it redraws.
	/// </summary>
	public void OnSlider()
	{
		if ( null != m_SpriteSlider )
			buyingPoint = Mathf.RoundToInt( m_SpriteSlider.value * stepNum );

		Refresh();
	}

	/// <summary>
	/// Plus and minus keep buyingPoint within 0..stepNum and move the slider to match. Neither
	/// calls Refresh itself.
	/// </summary>
	public void OnClickPlus()
	{
		if ( buyingPoint >= stepNum )
			return;

		buyingPoint++;

		if ( null != m_SpriteSlider )
			m_SpriteSlider.value = (float)buyingPoint / (float)stepNum;
	}
	public void OnClickMinus()
	{
		if ( buyingPoint <= 0 )
			return;

		buyingPoint--;

		if ( null != m_SpriteSlider )
			m_SpriteSlider.value = (float)buyingPoint / (float)stepNum;
	}

	/// <summary>
	/// True only when buyingPoint is positive and the owned count of the cost item covers the
	/// per-slot cost times buyingPoint.
	/// </summary>
	private bool _CheckEnoughCost()
	{
		if ( buyingPoint <= 0 )
			return false;

		int cost = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemCount( m_stRestrictInfo.ExpandCostID );
		if ( cost >= m_stRestrictInfo.ExpandCostCount * buyingPoint )
			// 비용 충족함.
			return true;
		return false;
	}


	/// <summary>
	/// The checks run in order. If nothing is chosen, the popup closes. If there is too little of
	/// the cost item, a not-enough popup shows and this one closes. If the item store refuses the
	/// new slot count, the popup closes. Only then is the request sent with the category and the
	/// number of slots.
	/// </summary>
	public void OnClickSubmit()
	{
		if ( buyingPoint < 1 )
		{
			OnClickExit();
			return;
		}
		if ( false == _CheckEnoughCost() )
		{
			BaseManager<PopupManager>.Instance.MakePopupNotEnoughObject( m_stRestrictInfo.ExpandCostID );
			OnClickExit();
			return;
		}
		
		int curSlotNum = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetRestrictCount( m_stRestrictInfo.Category );
		int expandSlotNum = curSlotNum + buyingPoint;
		if ( false == BaseManager<UserManager>.Instance.GetSelf().Item_Instance.IsAble_SetRestrictCount( m_stRestrictInfo.Category, expandSlotNum ) )
		{
			OnClickExit();
			return;
		}

		// 구매 시스템 요청
		BaseManager<NetworkManager>.Instance.SendItemSlotIncrease( (int)m_stRestrictInfo.Category, buyingPoint, _OnReceiveSlotChange );
	}

	/// <summary>
	/// On failure the popup closes without calling the purchase callback.
	/// </summary>
	private void _OnReceiveSlotChange( object recvBody )
	{
		ePacketResult eResult = BaseManager< UserManager >.Instance.GetSelf().DATA_SET.LastPacketResult;
		if ( eResult != ePacketResult.PACKET_RESULT_SUCCESSED )
		{
			OnClickExit();
			return;
		}

		if ( null != m_OnPurchase )
			// 구매로 인한 UI 변화가 필요한 경우 팝업창을 닫는 방법으로 처리함.
			m_OnPurchase();

		OnClickExit();
	}



	public void OnClickExit()
	{
		BaseManager< PopupManager >.Instance.DeletePopupPrefab();
	}
}
