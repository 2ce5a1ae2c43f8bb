/*
 * Grid entry for the receive-all reward list: Init shows an item and its count, and a click opens
 * an item info popup for it.
 */
using UnityEngine;

public class UI_Reward_All_Recive_GridItem_EventHandler : MonoBehaviour
{
	[SerializeField]
	private UISprite		m_IconSprite = null;
	[SerializeField]
	private CommonItemGrid	m_ItemGrid = null;
	[SerializeField]
	private UILabel			m_CountLabel = null;
	private ItemInstanceInfo	m_ItemInstanceInfo = null;

	/// <summary>
	/// The message and the item holder are reused on every click and are overwritten with the
	/// current item each time.
	/// </summary>
	private UIMessage		m_uiMessage = new UIMessage();
	private stUIItem		m_stUIItem = new stUIItem();

	public void Init(ItemInstanceInfo itemInstanceInfo)
	{
		if(itemInstanceInfo == null || itemInstanceInfo.Template == null)
		{
			return;
		}
		
		m_ItemGrid.Init();
		// Soul items are drawn through the item grid and the plain icon is hidden. Other items set
		// the icon sprite from the item's ICON info. A null info or template returns before
		// anything changes.
		if(itemInstanceInfo.Template.ItemType == eItemTypeData.E_ITEM_TYPE_SOUL)
		{
			if(m_ItemGrid != null)
			{
				m_ItemGrid.SetData(itemInstanceInfo.Template, false);
			}
			m_IconSprite.enabled = false;
		}
		else
		{
			m_IconSprite.spriteName = BaseManager<ItemManager>.Instance.GetItemInfo(itemInstanceInfo.Template, eItemInfoDataType.ICON);
		}

		m_ItemInstanceInfo = itemInstanceInfo;
		m_CountLabel.text = itemInstanceInfo.Count.ToString();
	}

	/// <summary>
	/// Needs a successful Init first, because it reads m_ItemInstanceInfo.Template.
	/// </summary>
	public void OnClickItemInfoPopup()
	{
		m_stUIItem.m_itemInstanceInfo = m_ItemInstanceInfo;
		m_stUIItem.m_itemTemplate = m_ItemInstanceInfo.Template;

		// Equipment opens the equipment info popup and anything else opens the goods popup. In
		// both cases the popup opens only when SetUpItem leaves a template in the message.
		if(m_ItemInstanceInfo.Template.ItemType == eItemTypeData.E_ITEM_TYPE_EQUIP)
		{ 
			m_uiMessage.SetUpItem(m_stUIItem);
			if(m_uiMessage.POPUP_ITEM_INFO.m_itemTemplate != null)
			{
				BaseManager<PopupManager>.Instance.MakePopupObject(eUIName.Pf_Popup_Equipment_Item_Info, m_uiMessage);
			}
		}
		else
		{ 
			m_uiMessage.SetUpItem(m_stUIItem);
			if(m_uiMessage.POPUP_ITEM_INFO.m_itemTemplate != null)
			{
				BaseManager<PopupManager>.Instance.MakePopupObject(eUIName.Pf_Popup_Goods_Item_Info, m_uiMessage);
			}
		}
	}
}
