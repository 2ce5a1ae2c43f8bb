/*
 * Shows one card in a choice reward grid. Shared state lives on the parent handler: the buy count,
 * the first-select flag, the selected index and the stage template. A click either buys at once on
 * the first pick or marks this card selected on the parent. OnClickBuy checks the crystal cost for
 * later picks and the limit of three purchases, closes the UI gate and sends the choice. The reply
 * reopens the gate and, on success, records the reward, plays the flip tween, updates the parent's
 * buy count and marks this card opened.
 */
using UnityEngine;

public class UI_Additional_Reward_GridItem_EventHandler : CacheObject
{
	[SerializeField] private UI_Additional_Reward_EventHandler m_Parent_Handler = null;
	[SerializeField] private TweenRotation m_TweenRotation = null;
	[SerializeField] private GameObject m_MaskObject = null;
	[SerializeField] private WorldMap_StageInfo_StageReward_GridItem_Eventhandler m_RewardItem = null;
	[SerializeField] private UILabel m_ItemName = null;
	[SerializeField] private GameObject m_SelectedObject = null;

	private ItemInstanceInfo m_ItemInstanceInfoData = null;
	/// <summary>
	/// Index this card reports to the parent as SelectedIndex.
	/// </summary>
	private int m_nIndex = 0;
	/// <summary>
	/// Set after a successful purchase, it blocks further selection or buying of this card.
	/// </summary>
	private bool m_bOpen = false;

	public int Index
	{
		get { return m_nIndex; }
		set { m_nIndex = value; }
	}

	public void Init()
	{
		SelfObject.SetActive(false);
	}

	public void RefreshSelectItem()
	{
		SetSelected(false);
	}

	public void SetGridItem(ItemInstanceInfo _itemInstanceData)
	{
		m_ItemInstanceInfoData = _itemInstanceData;
		// A null item hides the card.
		if (m_ItemInstanceInfoData == null)
		{
			SelfObject.SetActive(false);
			return;
		}

		if (m_RewardItem != null)
		{
			SelfObject.SetActive(true);
			m_RewardItem.Refresh(m_ItemInstanceInfoData, false, true);
			if (m_MaskObject != null)
				m_MaskObject.gameObject.SetActive(true);
		}

		if (m_ItemName != null)
			m_ItemName.text = BaseManager<StringTable>.Instance.GetString(BaseManager<ItemManager>.Instance.GetItemInfo(m_ItemInstanceInfoData.TemplateID, eItemInfoDataType.NAME));
	}

	public void OnClickSelect()
	{
		if (m_Parent_Handler != null)
		{
			// At exactly three purchases the parent selection is reset to -1 and the rebuy tooltip
			// shows.
			if(m_Parent_Handler.TotalBuyCount == 3)
			{
				m_Parent_Handler.SelectedIndex = -1;
				BaseManager<UIManager>.Instance.ShowVolatilePopup(HavanaString.GetCommonString(eHavanaStringKey.STRING_REBUY_CHOICE_REWARD_TOOLTIP));
				return;
			}

			// The first pick buys straight away, with no crystal check.
			if (m_Parent_Handler.ISFirstSelect)
			{
				OnClickBuy();
			}
			else
			{
				// An already opened card is not made the selected one.
				if(m_bOpen)
				{
					return;
				}
				m_Parent_Handler.SelectedIndex = m_nIndex;
				m_Parent_Handler.SetSelectedItem();
			}
		}
	}

	public void SetSelected(bool bActive)
	{
		if (m_SelectedObject != null)
			m_SelectedObject.SetActive(bActive);
	}

	public void OnClickBuy()
	{
		if(m_bOpen)
		{
			return;
		}

		// Only later picks cost crystals. The item ID and the required count come from game
		// settings; for example, needing 50 while holding 30 shows the tooltip and sends nothing.
		if (m_Parent_Handler != null && !m_Parent_Handler.ISFirstSelect)
		{
			int crystalNumber = HavanaGlobal.GetInteger(BaseManager<GameSetting>.Instance.GetGameData(eSettingData.CHOICE_REWARD_COST_ID));
			int crystalNecessaryCount = HavanaGlobal.GetInteger(BaseManager<GameSetting>.Instance.GetGameData(eSettingData.CHOICE_REWARD_COST_COUNT));
			int totalCrystalCount = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemCount(crystalNumber);

			if (totalCrystalCount < crystalNecessaryCount)
			{
				BaseManager<UIManager>.Instance.ShowVolatilePopup(HavanaString.GetCommonString(eHavanaStringKey.STRING_NOT_ENOUGH_CRYSTAL_TOOLTIP));

				return;
			}
		}

		if (m_Parent_Handler != null)
		{
			if(m_Parent_Handler.TotalBuyCount >= 3)
			{
				BaseManager<UIManager>.Instance.ShowVolatilePopup(HavanaString.GetCommonString(eHavanaStringKey.STRING_REBUY_CHOICE_REWARD_TOOLTIP));
				return;
			}

			// The gate is closed before sending. _RecvSelectRewardID reopens it before checking
			// the result, so it reopens on failure too.
			UIGateKeeper.SuperClose();
			BaseManager<NetworkManager>.Instance.SendSelectStageRewardID(m_Parent_Handler.STAGE_TEMPLATE,
                                                                         m_ItemInstanceInfoData.TemplateID,
                                                                         m_ItemInstanceInfoData.Count,
                                                                         m_Parent_Handler.ISFirstSelect,
                                                                         new OnCBMethod(this._RecvSelectRewardID));
		}
	}

	private void _RecvSelectRewardID(object recvBody)
	{
        ePacketResult result = BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult;
        // Reopened before the result check, matching the SuperClose in OnClickBuy.
        UIGateKeeper.SuperOpen();

        if (result != ePacketResult.PACKET_RESULT_SUCCESSED)
        {
            return;
        }

        stChoiceRewardInfo temp = new stChoiceRewardInfo();
        temp.m_nTemplateID = m_ItemInstanceInfoData.TemplateID;
        temp.m_nCount = m_ItemInstanceInfoData.Count;
        // The choice is recorded locally only after the server reports success.
        BaseManager<ItemManager>.Instance.ChoiceRewardInfo.Add(temp);

        if (m_TweenRotation != null)
        {
            m_TweenRotation.ResetToBeginning();
            m_TweenRotation.PlayForward();
        }

        if (m_Parent_Handler != null)
        {
            StageInfoData stageInfoData = BaseManager<UserManager>.Instance.GetSelf().STAGE_INFO.GetStageInfo(m_Parent_Handler.STAGE_TEMPLATE, BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex);
            // The buy count is read back from the player's stage info rather than counted here.
            m_Parent_Handler.TotalBuyCount = stageInfoData.CHOICE_REWARD_BUY_COUNT;

            // The button is activated only for the first purchase, checked before the flag is
            // cleared just below.
            if (m_Parent_Handler.ISFirstSelect)
                m_Parent_Handler.SetActiveButton(true);

            m_Parent_Handler.ISFirstSelect = false;
            m_bOpen = true;
            m_Parent_Handler.SetSelectItemRefresh();
            m_Parent_Handler.SetSelectedEffect(false);
        }
	}

	public void FinishedTween()
	{
		// Hides the mask that SetGridItem turned on.
		if (m_MaskObject != null)
			m_MaskObject.SetActive(false);
	}
}
