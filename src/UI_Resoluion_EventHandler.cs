/*
 * Drives the item dismantle screen. It lists the player's non-equipment items for a chosen
 * category in an inventory grid and lets up to 10 be selected. It shows the picks with their
 * summed price and yield, and sends the picks through NetworkManager. Category handlers set
 * m_SelectCategory and rebuild the grid through MakeValidItemList and RefreshInventory. Slots call
 * SelectItem, which toggles an item in m_listResolutionItem and redraws the picks and totals. The
 * reply callback, OnReceivedResolutionItem, opens the result popup, clears the picks and redraws
 * everything.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UI_Resoluion_EventHandler : MonoBehaviour
{
	[SerializeField]
	private InvenStorage										m_InvenStorage = null;
	[SerializeField]
	private UILabel												m_soulItemCountLabel = null;
	[SerializeField]
	private UILabel												m_priceCountLabel = null;
	[SerializeField]
	private UILabel												m_SelectCountLabel = null;
	[SerializeField]
	private UI_ResolutionSelectItem_EventHandler[]				m_arrSelectItem = null;
	[SerializeField]
	private GameObject											m_prefabResultUI = null;
	[SerializeField]
	private GameObject											m_prefabAllButton = null;

	/// <summary>
	/// Starts at ALL; ResetResolutionCategory sets it back to ALL.
	/// </summary>
	private eResolutionCategory									m_SelectCategory = eResolutionCategory.E_RESOLUTION_CATEGORY_ALL;
	/// <summary>
	/// Picks in the order they were made. RefreshSelectItem shows them in this order, and
	/// SelectItem caps the count at 10.
	/// </summary>
	private List<ItemInstanceInfo>								m_listResolutionItem = new List<ItemInstanceInfo>();

	/// <summary>
	/// Each flag makes the first call of its category handler return without doing anything. The
	/// flag is then cleared, and nothing in this class sets it back.
	/// </summary>
	private bool													bFirstToggleWeapon = true;
	private bool													bFirstToggleDefence = true;
	private bool													bFirstToggleAcc = true;
	private bool													bFirstToggleFlag = true;
	private bool													bFirstToggleAll = true;

	public	void	ResetResolutionCategory()
	{
		m_SelectCategory = eResolutionCategory.E_RESOLUTION_CATEGORY_ALL;
		// The category is set to ALL before the message is sent, so it is ALL even if the handler
		// that receives the click returns early.
		if (m_prefabAllButton != null)
		{
			m_prefabAllButton.SendMessage("OnClick");
		}
	}

	private void OnEnable()
	{
		// On each enable the picks are dropped, then the grid, the selected row and the totals are
		// redrawn, in that order.
		m_listResolutionItem.Clear();
		RefreshInventory();
		RefreshSelectItem();
		RefreshWealth();
	}

	public	void	RefreshWealth()
	{
		int						priceWealthCount	= 0;
		int						soulItemCountLabel	= 0;
		// The argument pair for the package lookup: slot 0 is 0, and slot 1 is the class of the
		// self user's character at the selected tree index.
		int[]					arrArg				= new int[2];
		arrArg[0]				= 0;
		CharacterInstanceData	instanceData		= BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetCharacterData(BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex);
		arrArg[1]				= instanceData.CharacterTemplate.GetInteger(eCharacterTemplateDataType.TYPE_CLASS);

		// The price adds each item's ResolutionPriceCount. The yield adds the COUNT of every
		// package entry from the item's ResolutionID and ResolutionCount. For example, two items
		// priced 100 and 150 that yield 3 and 5 show 250 and 8.
		foreach (var item in m_listResolutionItem)
		{
			priceWealthCount	+= item.Template.ResolutionPriceCount;
			List<ItemPackageInstance>		arrResult			= BaseManager<ItemPackageManager>.Instance.GetPackageItem(item.Template.ResolutionID, arrArg, item.Template.ResolutionCount, false, ePackageDataType.E_ITEM_PACKAGE_DATA_RESOLUTION);
			foreach (var result in arrResult)
			{
				soulItemCountLabel	+= result.COUNT;
			}
		}

		if (m_soulItemCountLabel != null)
		{ 
			m_soulItemCountLabel.text	= soulItemCountLabel.ToString();
		}
		if (m_priceCountLabel != null)
		{
			m_priceCountLabel.text		= priceWealthCount.ToString();
		}
		if (m_SelectCountLabel != null)
		{
			// Picks over slots, for example 3 / 10.
			m_SelectCountLabel.text		= (m_listResolutionItem.Count.ToString() + " / " + m_arrSelectItem.Length.ToString());
		}
	}

	public	void	RefreshSelectItem()
	{
		if (m_arrSelectItem == null)
		{
			return;
		}

		// Everything is hidden first, so when there are fewer picks than before no stale entries
		// stay visible.
		foreach (var item in m_arrSelectItem)
		{
			item.gameObject.SetActive(false);
		}

		// Stops at the shorter of the two, so picks beyond the slot count stay selected but are
		// not shown.
		for (int i=0; i<m_listResolutionItem.Count && i<m_arrSelectItem.Length; ++i)
		{
			ItemInstanceInfo	instanceInfo		= m_listResolutionItem[i];
			GameObject			selectItemObject	= m_arrSelectItem[i].gameObject;
			selectItemObject.SetActive(true);

			m_arrSelectItem[i].SetItemInstanceInfo(instanceInfo);
		}
	}

	/// <summary>
	/// Every category adds the same restrict categories, and _IsValidCategory filters the items
	/// by the selected category.
	/// </summary>
	private void MakeValidItemList(out IEnumerable<ItemInstanceInfo> listValidItem)
	{
		HashSet<eItemRestrictCategory> rstrCategorySet = new HashSet<eItemRestrictCategory>();

		switch (m_SelectCategory)
		{
		case eResolutionCategory.E_RESOLUTION_CATEGORY_WEAPON:
		case eResolutionCategory.E_RESOLUTION_CATEGORY_DEFENCE:
		case eResolutionCategory.E_RESOLUTION_CATEGORY_ACC:
		case eResolutionCategory.E_RESOLUTION_CATEGORY_FLAG:
		case eResolutionCategory.E_RESOLUTION_CATEGORY_ALL:
			rstrCategorySet.Add(eItemRestrictCategory.ONLY_KEI);
			rstrCategorySet.Add(eItemRestrictCategory.ONLY_IRENE);
			rstrCategorySet.Add(eItemRestrictCategory.ONLY_LEAH);
			rstrCategorySet.Add(eItemRestrictCategory.COMMON_ACCESSORY);
			break;
		}

		// The list stays null only when the set is empty, which happens for a category with no
		// case above. RefreshInventory then leaves the grid untouched.
		listValidItem = null;
		foreach (var category in rstrCategorySet)
		{
			// Equipment is left out: the smith dismantles the other items, and the hero panel's
			// item info dismantles equipment.
			var listCurCategory = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemAll(category)
				.Where(iInfo => _IsValidCategory(m_SelectCategory, iInfo) && iInfo.Template.ItemType != eItemTypeData.E_ITEM_TYPE_EQUIP);

			// Union drops duplicates, so an item returned under more than one restrict category
			// appears once. The LINQ query is deferred and runs again on each enumeration,
			// including the Count in RefreshInventory.
			listValidItem = listValidItem != null ? listValidItem.Union(listCurCategory) : listCurCategory;
		}
	}

	/// <summary>
	/// ALL accepts every item. WEAPON, DEFENCE and ACC accept matching equip sub types. FLAG has no
	/// case here, so it ends in default, which returns false.
	/// </summary>
	private bool _IsValidCategory(eResolutionCategory resCategory, ItemInstanceInfo itemInfo)
	{
		switch(resCategory)
		{
		case eResolutionCategory.E_RESOLUTION_CATEGORY_ALL:
			return true;
		case eResolutionCategory.E_RESOLUTION_CATEGORY_WEAPON:
			if(itemInfo.Template.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_WEAPON)
			{
				return true;
			}
			return false;
		case eResolutionCategory.E_RESOLUTION_CATEGORY_DEFENCE:
			if(itemInfo.Template.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HEAD || itemInfo.Template.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BODY)
			{
				return true;
			}
			return false;
		case eResolutionCategory.E_RESOLUTION_CATEGORY_ACC:
			if(itemInfo.Template.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_NECK || itemInfo.Template.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RING)
			{
				return true;
			}
			return false;
		default:
			return false;
		}
	}

	public	void	RefreshInventory()
	{
		if (m_InvenStorage == null)
		{
			return;
		}

		IEnumerable<ItemInstanceInfo> listValidItem;
		MakeValidItemList(out listValidItem);
		if (listValidItem == null)
		{
			return;
		}

		// The storage is sized for the full count before filling. Items then fill slots by index
		// in enumeration order. When GetInven fails, the item is skipped and nIndex is not
		// advanced, so the next item tries the same index.
		m_InvenStorage.RefreshInventory(listValidItem.Count());

		int												nIndex			= 0;
		foreach (var itemInfo in listValidItem)
		{
			InvenStorage.stInvenSlotInfo					slotInfo;

			if (false == m_InvenStorage.GetInven(nIndex, out slotInfo))
			{
				continue;
			}

			slotInfo.m_SlotObject.SetActive(true);
			slotInfo.m_invenSlot.ItemInstance = itemInfo;
			slotInfo.m_slotTemplate.ItemInstance = itemInfo;

			// Refresh makes the slot's selection marker match the item just assigned.
			UI_ResolutionSlot_EventHandler					eventActor		= slotInfo.m_SlotObject.GetComponent<UI_ResolutionSlot_EventHandler>();
			if (eventActor != null)
			{
				eventActor.Refresh();
			}

			++nIndex;
		}
	}

	private	void	ResetScrollView()
	{
		UIScrollView				scrollView		= gameObject.GetComponentInChildren<UIScrollView>();
		if (scrollView != null)
		{
			scrollView.ResetPosition();
		}
	}

	/// <summary>
	/// Each category handler sets the category, rebuilds the grid and moves the scroll view back to
	/// its start. The picks are kept across category changes.
	/// </summary>
	public	void	OnClickCategoryAll()
	{
		if (bFirstToggleAll)
		{
			bFirstToggleAll = false;
			return;
		}

		m_SelectCategory = eResolutionCategory.E_RESOLUTION_CATEGORY_ALL;
		RefreshInventory();
		ResetScrollView();
	}

	public	void	OnClickCategoryWeapon()
	{
		if (bFirstToggleWeapon)
		{
			bFirstToggleWeapon = false;
			return;
		}

		m_SelectCategory = eResolutionCategory.E_RESOLUTION_CATEGORY_WEAPON;
		RefreshInventory();
		ResetScrollView();
	}

	public	void	OnClickCategoryDefence()
	{
		if (bFirstToggleDefence)
		{
			bFirstToggleDefence = false;
			return;
		}

		m_SelectCategory = eResolutionCategory.E_RESOLUTION_CATEGORY_DEFENCE;
		RefreshInventory();
		ResetScrollView();
	}

	public	void	OnClickCategoryAcc()
	{
		if (bFirstToggleAcc)
		{
			bFirstToggleAcc = false;
			return;
		}

		m_SelectCategory = eResolutionCategory.E_RESOLUTION_CATEGORY_ACC;
		RefreshInventory();
		ResetScrollView();
	}

	public	void	OnClickCategoryFlag()
	{
		if (bFirstToggleFlag)
		{
			bFirstToggleFlag = false;
			return;
		}

		m_SelectCategory = eResolutionCategory.E_RESOLUTION_CATEGORY_FLAG;
		RefreshInventory();
		ResetScrollView();
	}

	public	void	OnClickResolution()
	{
		// With no picks, nothing is sent.
		if (m_listResolutionItem.Count == 0)
		{
			return;
		}

		// The callback is named by a string, so OnReceivedResolutionItem must keep this exact
		// name.
		BaseManager<NetworkManager>.Instance.SendResolutionItem(m_listResolutionItem, this, "OnReceivedResolutionItem");
	}

	private	void	OnReceivedResolutionItem()
	{
		m_listResolutionItem.Clear();
		if (m_prefabResultUI != null)
		{
			GameObject						successPopup			= NGUITools.AddChild(null, m_prefabResultUI);
			UI_ResolutionResult_EventHandler	eventActor			= successPopup.GetComponent<UI_ResolutionResult_EventHandler>();
			if (eventActor != null)
			{				
				// The yield is read back from the label text. RefreshWealth has not run since the
				// picks were cleared above, so the label still holds the total from before the
				// send.
				int							nCount				= System.Convert.ToInt32(m_soulItemCountLabel.text);
				eventActor.Refresh(nCount);
			}
		}

		// refresh InventoryUI
		RefreshInventory();
		RefreshSelectItem();
		RefreshWealth();
	}

	/// <summary>
	/// Toggles an item. A picked item is removed, and a new one is added only while fewer than 10
	/// are picked, so an 11th pick is ignored. Either way the picked row and the totals are
	/// redrawn.
	/// </summary>
	public	void	SelectItem(ItemInstanceInfo itemInfo)
	{
		if (m_listResolutionItem.Contains(itemInfo))
		{
			m_listResolutionItem.Remove(itemInfo);
		}
		else
		{
			if (m_listResolutionItem.Count < 10)
			{
				m_listResolutionItem.Add(itemInfo);
			}
		}

		RefreshSelectItem();
		RefreshWealth();
	}
	public	bool	IsSelectItem(ItemInstanceInfo itemInfo)
	{
		return	m_listResolutionItem.Contains(itemInfo);
	}
}
