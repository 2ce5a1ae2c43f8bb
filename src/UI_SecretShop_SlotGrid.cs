/*
 * A scroll-list cell for one secret shop slot. It shows the reward item and, while masked, buys
 * the slot on click. SetActive resets the cell to not-started, and AppearMaskAnim marks it masked.
 * A click on a masked cell checks storage room and currency, then sends a buy request. On success
 * it rebinds the cell to the bought slot's data and runs DisappearMaskAnimation, while clicks in
 * other states call the description delegate. The rotate tween and the unmask coroutine each raise
 * ParentHandler.iSemaphore and lower it when done, and every cell sharing that parent ignores
 * clicks while it is nonzero.
 */
using UnityEngine;
using System.Collections;

public class UI_SecretShop_SlotGrid : BaseScrollItem
{
	public UI_SecretShop_Market ParentHandler;

	/// <summary>
	/// Set only by SetData after its null check, so InitGrid leaves the last bound slot here.
	/// </summary>
	private SecretShopInstanceData	m_SlotData;
	private BaseItemTemplate	m_RewardItem;
	private OnDescMethod	m_DescMethod;

	/// <summary>
	/// CurrentState decides what OnClickGrid does: preview for not-started or unmasked, purchase
	/// for masked.
	/// </summary>
	private enum eGridState
	{
		eNotStarted,
		eMasked,
		eUnmasked
	}
	private eGridState CurrentState;

	/// <summary>
	/// Seconds the effect plays before the mask is hidden; m_AfterUnmask is the further wait before
	/// the effect ends and input unlocks.
	/// </summary>
	[SerializeField]
	private float m_BeforeUnmask;
	[SerializeField]
	private float m_AfterUnmask;

	[SerializeField]
	private UILabel	m_SlotTitle;
	[SerializeField]
	private CommonItemGrid	m_ItemIcon;

	// 시크릿 샵 슬롯 사용 가능 체크
	private bool buttonEnable
	{
		get
		{
			if (ParentHandler == null)
				return false;
			// Any running tween or unmask sequence on any cell of the same parent blocks clicks
			// here.
			if (ParentHandler.iSemaphore != 0)
				return false;
			return true;
		}
	}
	// 회전 관련 툴

	[SerializeField]
	private TweenRotation m_RotateTween;
	// 마스크 관련
	[SerializeField]
	private GameObject m_MaskObject;
	// 이펙트 오브젝트
	[SerializeField]
	private GameObject m_EffectObject;

	// 트윈 애니메이션 재생중 확인
	bool isTweening;

	// 디버깅용
	[SerializeField]
	private bool testBool;
	private bool savedBool;

	/// <summary>
	/// Unity 스크립트 수명 주기 (Messages)
	/// </summary>

	private void Update()
	{
	}

	// 트윈 애니메이션. 시크릿 샵 슬롯 뒤집는 연출
	public void RotateEffect()
	{
		// Without this guard a second call during a tween would raise iSemaphore twice, while
		// OnTweenRotateEnd lowers it only once.
		if (isTweening)
			return;
		if( m_RotateTween != null )
		{
			// Resetting first makes every flip start from the tween's start rotation, even after a
			// finished run.
			m_RotateTween.ResetToBeginning();
			m_RotateTween.PlayForward();
			isTweening = true;
			if (ParentHandler != null)
				ParentHandler.iSemaphore++;
		}
	}

	// 트윈 애니메이션 끝
	public void OnTweenRotateEnd()
	{
		// Lowers the counter only if RotateEffect raised it for this cell, so stray end callbacks
		// cannot push it below its paired value.
		if (!isTweening)
			return;
		if (ParentHandler != null)
			ParentHandler.iSemaphore--;
		isTweening = false;
	}

	/// <summary>
	/// Class 퍼블릭 인터페이스
	/// </summary>

	// 인스턴스 모드 초기화
	public void SetActive(bool bEnabled)
	{
		SelfObject.SetActive(bEnabled);
		if (bEnabled)
		{
			// Each re-enable returns the cell to preview-on-click until AppearMaskAnim is called.
			CurrentState = eGridState.eNotStarted;
			if (m_EffectObject != null)
				m_EffectObject.SetActive(false);
		}
		else
		{
		}
	}

	// 마스크 시 애니메이션
	public void AppearMaskAnim()
	{
		CurrentState = eGridState.eMasked;

		if (m_MaskObject != null)
			m_MaskObject.SetActive(true);
	}

	// 마스크 이동 애니메이션
	public void DisappearMask()
	{
		CurrentState = eGridState.eUnmasked;

		if (m_MaskObject != null)
			m_MaskObject.SetActive(false);
	}

	IEnumerator DisappearMaskAnimation()
	{
		// SuperClose and the iSemaphore increment are undone together at the end, so input stays
		// locked for the whole sequence.
		UIGateKeeper.SuperClose();
		if (ParentHandler != null)
			ParentHandler.iSemaphore++;

		HavanaSound.PlaySoundEvent("UI_Sound", UI_Sound_KeyName.Secret_Shop_Card_Open.ToString());

		var beforeUnmaskWaiter = new WaitForSeconds(m_BeforeUnmask);
		var afterUnmaskWaiter = new WaitForSeconds(m_AfterUnmask);

		if (m_EffectObject != null)
			m_EffectObject.SetActive(true);

		// With m_BeforeUnmask 0.5 and m_AfterUnmask 1.0, the mask disappears at 0.5s and the
		// effect and locks end at 1.5s.
		yield return beforeUnmaskWaiter;

		DisappearMask();

		yield return afterUnmaskWaiter;

		if (m_EffectObject != null)
			m_EffectObject.SetActive(false);

		if (ParentHandler != null)
			ParentHandler.iSemaphore--;
		UIGateKeeper.SuperOpen();
	}

	// 슬롯 초기화
	public void InitGrid()
	{
		if (m_SlotTitle != null)
		{
			m_SlotTitle.text = string.Empty;
		}
		m_RewardItem = null;
		m_DescMethod = null;
	}

	/// <summary>
	/// 데이터 세팅
	/// </summary>
	/// <param name="slotData">데이터 인스턴스</param>
	public void SetData(SecretShopInstanceData slotData, OnDescMethod onClick)
	{
		// Clears title, reward and delegate first, so a null slotData leaves the cell blank with
		// no preview action.
		InitGrid();
		if( slotData == null )
		{
			return;
		}

		m_SlotData = slotData;
		// The reward comes from the slot's selected pack, and the title is that item's name key
		// passed through the string table.
		m_RewardItem = BaseManager<ItemManager>.Instance.GetItemTemplate(m_SlotData.SelectedPack.DATA_ID_INT);
		m_DescMethod = onClick;
		
		if( m_SlotTitle != null )
		{			
			m_SlotTitle.text = BaseManager<StringTable>.Instance.GetString(BaseManager<ItemManager>.Instance.GetItemInfo(m_RewardItem, eItemInfoDataType.NAME));
		}

		// 그리드 버튼
		if (m_ItemIcon != null)
		{
			m_ItemIcon.SetData(m_RewardItem, false);
			m_ItemIcon.SetCount(true, m_SlotData.SelectedPack.COUNT);
		}
	}

	// 슬롯 그리드 클릭
	public void OnClickGrid()
	{
		if (!buttonEnable)
			return;
		switch(CurrentState)
		{
			// 첫 생성시 (코드용 엘리먼트)
			case eGridState.eNotStarted:
			// The not-started and unmasked states share the preview path.
			case eGridState.eUnmasked:
			if (m_DescMethod != null)
				m_DescMethod(m_RewardItem);
			break;

			// 마스크 되어있을 때
			case eGridState.eMasked:
			// The record is reset before sending, and the callback reads it back as the index of
			// the bought slot.
			BaseManager<UserManager>.Instance.GetSelf().Shop_Instance.ResetSecretShopRecentBuy();

			// The storage check is skipped when SecretShop is null; a remaining count of zero or
			// less shows the unavailable popup and sends nothing.
			if (BaseManager<UserManager>.Instance.GetSelf().Shop_Instance.SecretShop != null)
				if(BaseManager<UserManager>.Instance.GetSelf().Shop_Instance.SecretShop.RemainSlot <= 0) //보관함이 가득차있을 때.
				{
					BaseManager<PacketResultDataManager>.Instance.ShowPopup(ePacketResult.PACKET_RESULT_SECRET_SHOP_UNAVAILABLE);
					return;
				}
			//스테레(비키니) 재화 개수 체크
			int nOwnCount = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemCount(BaseManager<ShopDataManager>.Instance.SecretShopSettings.PurchaseCostID);
			// 샵 비용 체크
			int nCost = BaseManager<UserManager>.Instance.GetSelf().Shop_Instance.GetCostSecretShop();

			// With cost 50 and 30 owned, the not-enough popup opens for the cost item and no
			// request is sent.
			if( nCost > nOwnCount )
			{
				 _LinkCrystalShop(BaseManager<ShopDataManager>.Instance.SecretShopSettings.PurchaseCostID);
				 return;
			}

			BaseManager<NetworkManager>.Instance.SendBuySecretShop((object result) =>
	        {
				// Success is read from the user's last packet result, not from the callback
				// argument.
				if (BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult == ePacketResult.PACKET_RESULT_SUCCESSED)
				{
					try
					{
						var resultSlotIndex = BaseManager<UserManager>.Instance.GetSelf().Shop_Instance.GetSecretShopRecentBuy();
						// Rebinds with the same delegate. CurrentState stays masked until
						// DisappearMask runs after m_BeforeUnmask, and an exception in these steps
						// ends the callback with nothing further done.
						SetData(BaseManager<UserManager>.Instance.GetSelf().Shop_Instance.SecretShop.SlotData[resultSlotIndex], m_DescMethod);

						StartCoroutine(DisappearMaskAnimation());

						if (ParentHandler != null)
							ParentHandler.RefreshInfoLabel();
					}
					catch (System.Exception)
					{
						
					}
				}
			});
			break;
		}
	}

    /// <summary>
    // NOT ENOUGH Popup
    /// </summary>
    private void _LinkCrystalShop(int itemTID)
    {
        BaseManager<PopupManager>.Instance.MakePopupNotEnoughObject(itemTID);
    }
    /// <summary>
    /// Delegate
    /// </summary>

    /// <summary>
    /// 클릭시 호출될 델리게이트 정의
    /// 내용은 UI_SecretShop_Market에 정의되어 있으며 미리보기를 수행한다.
    /// </summary>
    /// <param name="itemTemplate"> 보상 아이템 템플릿 </param>
    public delegate void OnDescMethod(BaseItemTemplate itemTemplate);
}
