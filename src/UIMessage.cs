/*
 * Carries the payloads of one UI request: popup type, scroll touch targets, post box rewards,
 * item, character and text data. Setters fill single fields, and SetUpPostBoxRewardData builds a
 * reward table summed by item ID. eUIProcType names are the dictionary keys that UIUtil dispatches
 * on.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Names are matched to string keys in UIUtil.ProcessUI, and values index its handler array, so
/// renaming or renumbering a member changes dispatch.
/// </summary>
public enum eUIProcType
{
	NONE = -1,
	REFRESHITEM = 0,
	POPUP_WINDOW,
	SCROLLTOUCH,
	MAX
}

public class stScrollTouchInfo
{
	UIGrid m_targetGrid;
	GameObject m_targetWidget;
	/// <summary>
	/// Grid and widget are fixed at construction; only getters expose them.
	/// </summary>
	public stScrollTouchInfo(UIGrid targetGrid, GameObject targetWidget)
	{
		m_targetGrid = targetGrid;
		m_targetWidget = targetWidget;
	}
	
	public UIGrid TARGETGRID { get { return m_targetGrid; } }
	public GameObject TARGET_WIDGET { get { return m_targetWidget; } }
}

public class stPostBoxRewardData
{
	/// <summary>
	/// Maps an item ID to the total count across all post box entries for that ID.
	/// </summary>
	public Dictionary<int, int>					m_dicItemRewards = new Dictionary<int, int>();

	public stPostBoxRewardData()
	{
	}
}

public class stUIItem
{
	public ItemInstanceInfo m_itemInstanceInfo;
	public BaseItemTemplate m_itemTemplate;
	
	public UISprite m_spriteIcon;
	public UILabel m_labelName;
	public UILabel m_labelCount;
}

public class stStringMessageInfo
{
	public string	m_strValue;
	public bool		m_bBackGroundOn;
}


public class UIMessage
{
	stScrollTouchInfo			m_scrollTouchInfo;
	
	stUIItem					m_uiItem;
	stPostBoxRewardData			m_postBoxRewardData;
	ePopupType					m_ePopupType;
	
	stPopupCharacterInfo		m_CharacterInfo;
	
	stStringMessageInfo			m_stringMessage;
	
	// 아이템 Reward 메시지 박스 정보
	stMessageBoxDataInfo		m_stMessageBoxDataInfo;
	
	public Action				m_CallBackFunc;

	/// <summary>
	/// Lottery item sub types that AddToPostBoxItemsList keeps out of the reward table; the
	/// constructor refills the list with these six entries for each message.
	/// </summary>
	List<eItemSubTypeData> m_listIgnoreItemSubType =  new List<eItemSubTypeData>();
	public UIMessage()
	{
		if(m_listIgnoreItemSubType == null)
		{
			m_listIgnoreItemSubType = new List<eItemSubTypeData>();
		}
		m_listIgnoreItemSubType.Clear();
		m_listIgnoreItemSubType.Add(eItemSubTypeData.E_ITEM_SUB_TYPE_USABLE_LOTTERY_SOUL_STONE);
		m_listIgnoreItemSubType.Add(eItemSubTypeData.E_ITEM_SUB_TYPE_USABLE_LOTTERY_ITEM);
		m_listIgnoreItemSubType.Add(eItemSubTypeData.E_ITEM_SUB_TYPE_USABLE_LOTTERY_RUNE);
		m_listIgnoreItemSubType.Add(eItemSubTypeData.E_ITEM_SUB_TYPE_USABLE_LOTTERY_WEALTH);
		m_listIgnoreItemSubType.Add(eItemSubTypeData.E_ITEM_SUB_TYPE_USABLE_LOTTERY_MATERIAL);
		m_listIgnoreItemSubType.Add(eItemSubTypeData.E_ITEM_SUB_TYPE_USABLE_LOTTERY_BOX);
	}

	public ItemInstanceInfo		ITEMINSTANCEINFO { get; set; }
	public List<ItemInstanceInfo>		ITEMINSTANCEINFO_LIST { get; set; }
	
	public stStringMessageInfo	STRING_MESSAGE { get { return m_stringMessage; } }
	public ePopupType			POPUP_TYPE { get{ return m_ePopupType; } set { m_ePopupType = value; } }

	public stScrollTouchInfo	SCROLL_TOUCH_INFO { get{ return m_scrollTouchInfo; } }
	public stPostBoxRewardData	POST_BOX_REWARD_DATA { get { return m_postBoxRewardData; } }
	public stPopupCharacterInfo POPUP_CHARACTER_INFO { get { return m_CharacterInfo; } }
	public stUIItem				POPUP_ITEM_INFO { get { return m_uiItem; } }
	public stMessageBoxDataInfo	MESSAGEBOX_DATA_INFO { get { return m_stMessageBoxDataInfo; } }

	public void SetStringMessage(stStringMessageInfo _stringmessage)
	{
		m_stringMessage = _stringmessage;
	}
	
	public void SetPopupCharacterInfo(stPopupCharacterInfo _characterinfo)
	{
		m_CharacterInfo = _characterinfo;
	}

	/// <summary>
	/// Replaces any earlier reward data with a new table; repeated IDs in the list are summed, so
	/// entries (101, 2) and (101, 3) give item 101 a count of 5.
	/// </summary>
	public void SetUpPostBoxRewardData(List<PostBoxInstanceData> listItemInfo)
	{
		m_postBoxRewardData = new stPostBoxRewardData();
		if(listItemInfo.Count > 0)
		{
			foreach(PostBoxInstanceData data in listItemInfo)
			{
				AddToPostBoxItemsList(data.ITEM_TID, data.ITEM_COUNT);
			}
		}
	}
	
	public void SetUpItem(stUIItem uiItem)
	{
		m_uiItem = uiItem;
	}

	public stUIItem GetItemInfo()
	{
		return m_uiItem;
	}
	
	public void SetMessageBoxData(stMessageBoxDataInfo _stMessageBoxData)
	{
		m_stMessageBoxDataInfo = _stMessageBoxData;
	}
	
	/// <summary>
	/// A null grid keeps any earlier info, so SCROLL_TOUCH_INFO stays null if no grid was ever
	/// given.
	/// </summary>
	public void SetScrollTouchInfo(UIGrid targetGrid, GameObject targetWidget)
	{
		if(targetGrid == null) return;
		
		m_scrollTouchInfo = new stScrollTouchInfo(targetGrid, targetWidget);
	}
	
	void AddToPostBoxItemsList(int nItemID, int nCount)
	{
		if (m_postBoxRewardData == null)
		{
			return;
		}
		
		// Entries whose item ID or count is 0, that have no template, or that have an ignored sub
		// type add nothing.
		if (nItemID == 0 || nCount == 0)
		{
			return;
		}
		
		BaseItemTemplate itemTemplate = BaseManager<ItemManager>.Instance.GetItemTemplate(nItemID);
		
		if (itemTemplate == null)
		{
			return;
		}
		
		if(m_listIgnoreItemSubType != null && m_listIgnoreItemSubType.Contains(itemTemplate.ItemSubType))
			return;
		
		if (m_postBoxRewardData.m_dicItemRewards.ContainsKey(nItemID))
		{
			m_postBoxRewardData.m_dicItemRewards[nItemID] += nCount;
		}
		else
		{
			m_postBoxRewardData.m_dicItemRewards.Add(nItemID, nCount);
		}
	}

	/// <summary>
	/// Try-style access: returns false with a null out value when no scroll touch info was set.
	/// </summary>
	public bool GetScrollTouchInfo(out stScrollTouchInfo scrollTouchInfo)
	{
		if(m_scrollTouchInfo == null)
		{
			scrollTouchInfo = null;
			return false;
		}

		scrollTouchInfo = m_scrollTouchInfo;

		return true;
	}
}
