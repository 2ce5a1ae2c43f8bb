/*
 * Drives the panel that turns a chosen character's soul stones into joker soul stones. Setting
 * CHARACTER_INSTANCE_DATA fills in the name, owned counts and icons, and finds the refinery
 * recipe. OnSumitLabel clamps the typed stone count and asks RefineryManager how many joker stones
 * it yields. OnClickApply checks rank, counts and cost and sends the request, and OnReciveRefinery
 * shows the reward and refreshes. The use count, extraction count and recipe are shared by these
 * steps and reset on each refresh, and a null recipe makes both input handlers do nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_RefineryMasterSoulStoneInfo : CacheObject
{
    [SerializeField] private UILabel		m_MasterName = null;

	[SerializeField] private UISprite[]		m_arrMasterSoulStoneIcon = null;
    [SerializeField] private UISprite[] m_arrJokerSoulStoneIcon = null;
    [SerializeField] private UILabel		m_HasMasterSoulStoneCoutLabel = null;
    [SerializeField] private UILabel		m_HasJokerSoulSoneCountLabel = null;
	
	[SerializeField] private UILabel		m_ExtractionItemCount = null;
	[SerializeField] private UIInput		m_UseSoulStoneCount = null;

	[SerializeField] private GameObject		m_NoneCostObject = null;
	[SerializeField] private GameObject		m_CostObject = null;
	[SerializeField] private UISprite		m_CostIcon = null;
	[SerializeField] private UILabel		m_CostCount = null;
    [SerializeField] private UI_WealthColorEnable m_WealthColorEnable = null;

    [SerializeField]
    private UILabel m_hasSoulStoneCountTitleLabel = null;
    [SerializeField]
    private UILabel m_hasJokerCountTitleLabel = null;
    [SerializeField]
    private UILabel m_ExtractionTitle_Label = null;
    [SerializeField]
    private UILabel m_GetJokerTitle_Label = null;
    [SerializeField]
    private UILabel m_ToolTip1_Label = null;
    [SerializeField]
    private UILabel m_ToolTip2_Label = null;

    BaseItemTemplate m_CurrentCharacterSoulTemplate = null;
    /// <summary>
    /// Loaded on the first full refresh that needs it and kept across characters, since Refresh
    /// never clears it.
    /// </summary>
    BaseItemTemplate m_JokerSoulStoneTemplate = null;
	RefineryTemplate m_RefineryTemplate = null;

	/// <summary>
	/// Stones the player chose to spend, clamped to what is owned; the extraction count below is
	/// RefineryManager's result for it. Both feed the cost display and the apply checks.
	/// </summary>
	int m_nUseCount = 0;
	int m_nExtractionCount = 0;

	UI_RefinerySoulStonePage m_Parent = null;
    CharacterInstanceData m_CharacterInstanceData = null;
	public CharacterInstanceData CHARACTER_INSTANCE_DATA
	{
		get { return m_CharacterInstanceData; }
		// Assigning the character already shown only resets the owned count and the two inputs; a
		// different value runs the full Refresh.
		set
		{
			if(m_CharacterInstanceData == value)
			{
				RefreshSoulStoneCount();
				return;
			}
			m_CharacterInstanceData = value;
			Refresh();
		}
	}
	/// <summary>
	/// Stores the parent page and fills the fixed title and tooltip texts; each label is optional
	/// and is skipped when unassigned.
	/// </summary>
	public void Init(UI_RefinerySoulStonePage parent)
	{
		m_Parent = parent;
        _RefreshLabel();
	}

    private void _RefreshLabel()
    {
        if (m_hasSoulStoneCountTitleLabel != null)
        {
            m_hasSoulStoneCountTitleLabel.text = HavanaString.GetCommonString(eHavanaStringKey.STRING_TEMP_526);
        }

        if (m_hasJokerCountTitleLabel != null)
        {
            m_hasJokerCountTitleLabel.text = HavanaString.GetCommonString(eHavanaStringKey.STRING_TEMP_757);
        }

        if (m_ExtractionTitle_Label != null)
        {
            m_ExtractionTitle_Label.text = HavanaString.GetCommonString(eHavanaStringKey.STRING_TEMP_758);
        }

        if (m_GetJokerTitle_Label != null)
        {
            m_GetJokerTitle_Label.text = HavanaString.GetCommonString(eHavanaStringKey.STRING_TEMP_759);
        }

        if (m_ToolTip1_Label != null)
        {
            m_ToolTip1_Label.text = HavanaString.GetCommonString(eHavanaStringKey.STRING_TEMP_760);
        }

        if (m_ToolTip2_Label != null)
        {
            m_ToolTip2_Label.text = HavanaString.GetCommonString(eHavanaStringKey.STRING_TEMP_761);
        }

    }

	/// <summary>
	/// Lighter refresh for the same character: re-resolves the soul stone template, updates its
	/// owned count and zeroes both inputs. It leaves the icons, the joker count and the recipe as
	/// they were.
	/// </summary>
	void RefreshSoulStoneCount()
	{
		if(m_CharacterInstanceData == null || m_CharacterInstanceData.ENHANCE_TEMPLATE == null)
			return;

		m_CurrentCharacterSoulTemplate = BaseManager<ItemManager>.Instance.GetItemTemplate(m_CharacterInstanceData.ENHANCE_TEMPLATE.GetDefaultStoneID());
		if(m_CurrentCharacterSoulTemplate == null)
			return;

		if(m_HasMasterSoulStoneCoutLabel != null)
		{
			m_HasMasterSoulStoneCoutLabel.text = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemCount(m_CurrentCharacterSoulTemplate).ToString("#,##0");
		}

		m_nUseCount = 0;
		if(m_UseSoulStoneCount != null)
		{
			m_UseSoulStoneCount.Set(m_nUseCount.ToString("#,##0"), true);
		}

		m_nExtractionCount = 0;
		if(m_ExtractionItemCount != null)
		{
			m_ExtractionItemCount.text = m_nExtractionCount.ToString("#,##0");
		}
	}

	void Refresh()
	{
		// Clearing the template, recipe and counts first means any early return below leaves the
		// input handlers disabled rather than working on the previous character.
		m_CurrentCharacterSoulTemplate = null;
		m_RefineryTemplate = null;
		m_nUseCount = 0;
		m_nExtractionCount = 0;
		if(m_CharacterInstanceData == null || m_CharacterInstanceData.ENHANCE_TEMPLATE == null)
			return;

		// 캐릭터 이름.
		if(m_MasterName != null)
		{
            string strStringKey = BaseManager<CharacterManager>.Instance.GetCharacterInfo(m_CharacterInstanceData.CharacterTemplate, eCharacterInfoDataType.NAME);
            m_MasterName.text = BaseManager<StringTable>.Instance.GetString(strStringKey);
		}

		m_CurrentCharacterSoulTemplate = BaseManager<ItemManager>.Instance.GetItemTemplate(m_CharacterInstanceData.ENHANCE_TEMPLATE.GetDefaultStoneID());
		if(m_CurrentCharacterSoulTemplate == null)
			return;

		if(m_HasMasterSoulStoneCoutLabel != null)
		{
			m_HasMasterSoulStoneCoutLabel.text = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemCount(m_CurrentCharacterSoulTemplate).ToString("#,##0");
		}

        if (m_arrMasterSoulStoneIcon != null)
        {
            // Every master icon gets the stone's BACK_IMAGE sprite, or an empty name when the
            // stone has no UI data.
            ItemUIData itemUiData = BaseManager<ItemManager>.Instance.GetUIData(m_CurrentCharacterSoulTemplate);
            string strSpritName = string.Empty;
            if (itemUiData != null)
            {
                strSpritName = itemUiData.BACK_IMAGE;
            }

            for (int i = 0; i < m_arrMasterSoulStoneIcon.Length; i++)
                m_arrMasterSoulStoneIcon[i].spriteName = strSpritName;
        }

        if(m_JokerSoulStoneTemplate == null)
		{
			// If the joker stone cannot be resolved, the method returns before the recipe lookup,
			// so m_RefineryTemplate stays null.
			m_JokerSoulStoneTemplate = BaseManager<ItemManager>.Instance.GetItemTemplate(BaseManager<RefineryShopDataManager>.Instance.GetRefineryShopSoulStoneData().nJokerSoulStoneID);
			if(m_JokerSoulStoneTemplate == null)
				return;
		}

		if(m_HasJokerSoulSoneCountLabel != null)
		{
			m_HasJokerSoulSoneCountLabel.text = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemCount(m_JokerSoulStoneTemplate).ToString("#,##0");
		}

        if (m_arrJokerSoulStoneIcon != null)
        {
            string strSpritName = BaseManager<ItemManager>.Instance.GetItemInfo(m_JokerSoulStoneTemplate, eItemInfoDataType.ICON);
            for (int i = 0; i < m_arrJokerSoulStoneIcon.Length; i++)
            {
                m_arrJokerSoulStoneIcon[i].spriteName = strSpritName;
            }
        }

		m_nUseCount = 0;
		if(m_UseSoulStoneCount != null)
		{
			m_UseSoulStoneCount.Set(m_nUseCount.ToString("#,##0"), true);
		}

		m_nExtractionCount = 0;
		if(m_ExtractionItemCount != null)
		{
			m_ExtractionItemCount.text = m_nExtractionCount.ToString("#,##0");
		}

		// The recipe must be found before RefreshCost, which decides from it whether a cost is
		// shown.
		GetRefineryTemplate();
		RefreshCost();
	}

	/// <summary>
	/// Shows the cost block only for a recipe with a cost and the no-cost block otherwise; with no
	/// recipe, the no-cost block is shown.
	/// </summary>
	void RefreshCost()
	{
		bool bHasCost = false;
		if(m_RefineryTemplate != null)
		{
			bHasCost = m_RefineryTemplate.HasCost();
		}

		if(m_NoneCostObject != null)
		{
			m_NoneCostObject.SetActive(!bHasCost);
		}
		if(m_CostObject != null)
		{
			m_CostObject.SetActive(bHasCost);
		}

		if(bHasCost)
		{
			if(m_CostIcon != null)
			{
				m_CostIcon.spriteName = BaseManager<ItemManager>.Instance.GetItemInfo(m_RefineryTemplate.COST_ITEM_ID, eItemInfoDataType.ICON);
			}

			// Cost is charged per whole batch of EXTRACTION_ITEM_COUNT, which must be non-zero
			// here. With COST_COUNT 100, a batch size of 5 and 12 extracted items, integer
			// division gives 12 / 5 = 2, so 200 is shown; 4 items would show 0.
			int nCost = m_RefineryTemplate.COST_COUNT * (m_nExtractionCount / m_RefineryTemplate.EXTRACTION_ITEM_COUNT);
			if(m_CostCount != null)
			{
				m_CostCount.text = nCost.ToString("#,##0");
			}

            if (m_WealthColorEnable != null)
            {
                // The same computed cost is handed to the wealth widget before it refreshes.
                m_WealthColorEnable.SetWealthItem(m_RefineryTemplate.COST_ITEM_ID, nCost, true);
                m_WealthColorEnable.Refresh();
            }
		}
	}

	/// <summary>
	/// Only writes the current counters to the input and the result label; it recomputes nothing.
	/// </summary>
	void RefreshCount()
	{
		if(m_UseSoulStoneCount != null)
		{
			m_UseSoulStoneCount.Set(m_nUseCount.ToString("#,##0"), true);
		}

		if(m_ExtractionItemCount != null)
		{
			m_ExtractionItemCount.text = m_nExtractionCount.ToString("#,##0");
		}
	}

	/// <summary>
	/// Gathers the refinery templates for every item group of the soul stone and keeps the first
	/// whose extraction item is the joker stone; with no match the recipe stays null.
	/// </summary>
	void GetRefineryTemplate()
	{
		m_RefineryTemplate = null;
		if(m_CurrentCharacterSoulTemplate == null)
			return;

		List<string> listItemGroup = m_CurrentCharacterSoulTemplate.ITEM_GROUP_ID;
		List<RefineryTemplate> listRefineryTemplate = new List<RefineryTemplate>();
		if(listItemGroup != null)
		{
			List<RefineryTemplate> listTrmplateByGroup = null;
			for(int i = 0; i < listItemGroup.Count; i++)
			{
				listTrmplateByGroup = BaseManager<RefineryManager>.Instance.GetRefineryTemplateByRequireItemGroup(listItemGroup[i]);
				if(listTrmplateByGroup.Count > 0)
				{
					listRefineryTemplate.AddRange(listTrmplateByGroup);
				}
			}
		}

		for(int i = 0; i < listRefineryTemplate.Count; i++)
		{
			if(listRefineryTemplate[i].EXTRACTION_ITEM_ID == BaseManager<RefineryShopDataManager>.Instance.GetRefineryShopSoulStoneData().nJokerSoulStoneID)
			{
				m_RefineryTemplate = listRefineryTemplate[i];
				return;
			}
		}
	}

	public void OnSumitLabel()
	{
		if(m_UseSoulStoneCount == null || m_RefineryTemplate == null)
			return;

		// The typed count is clamped to the range 0 through the owned amount: with 30 owned, 50
		// becomes 30 and -3 becomes 0.
		int nUseCount = HavanaGlobal.GetInteger(m_UseSoulStoneCount.text);
		int nHaveCount = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemCount(m_CurrentCharacterSoulTemplate);

		if(nUseCount > nHaveCount)
		{
			nUseCount = nHaveCount;
		}
		else if(nUseCount < 0)
		{
			nUseCount = 0;
		}

		m_nUseCount = nUseCount;

		int nExtractionCount;
		int nRest;
		int nRefineryPayableCount;
		// A failed lookup counts as zero extractions.
		bool bResult = BaseManager<RefineryManager>.Instance.GetExtractionItemCount(m_RefineryTemplate, m_CurrentCharacterSoulTemplate, m_nUseCount, out nExtractionCount, out nRest, out nRefineryPayableCount);
		if(bResult == false)
		{
			nExtractionCount = 0;
		}
		m_nExtractionCount = nExtractionCount;
		// Writes the clamped value back into the input field, then updates the cost for the new
		// extraction count.
		RefreshCount();
		RefreshCost();
	}

	public void OnClickApply()
	{
		if(m_RefineryTemplate == null)
			return;

		// Checks run in order: minimum rank, then non-zero counts that the player still owns, then
		// the cost, then the stone instance. Each failure shows its message and sends nothing.
		if(m_CharacterInstanceData.Rank < BaseManager<RefineryShopDataManager>.Instance.GetRefineryShopSoulStoneData().nRefineryMinRank)
		{
			string strFormat = BaseManager<StringTable>.Instance.GetString(BaseManager<RefineryShopDataManager>.Instance.GetSettingData().strNotReachedMasterMessage);

			string strMessage = string.Format(strFormat, BaseManager<RefineryShopDataManager>.Instance.GetRefineryShopSoulStoneData().nRefineryMinRank);
			BaseManager<UIManager>.Instance.ShowVolatilePopup(strMessage);
			return;
		}

		// Owned stones are read again because the count may have dropped since the amount was
		// entered.
		if(m_nExtractionCount <= 0 || m_nUseCount <= 0 || BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemCount(m_CurrentCharacterSoulTemplate) < m_nUseCount)
		{
			BaseManager<UIManager>.Instance.ShowVolatilePopup(BaseManager<StringTable>.Instance.GetString(BaseManager<RefineryShopDataManager>.Instance.GetSettingData().strNotEnoughMessage));
			return;
		}

		if(m_RefineryTemplate.HasCost())
		{
			// Affordability uses RefineryManager's cost for the extraction count rather than the
			// figure computed for display.
			int nCostCount = BaseManager<RefineryManager>.Instance.GetCostCount(m_RefineryTemplate, m_nExtractionCount);
			int nHasElementCount = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemCount(m_RefineryTemplate.COST_ITEM_ID);
			if(nHasElementCount < nCostCount)
			{
				 BaseManager<PopupManager>.Instance.MakePopupNotEnoughObject(m_RefineryTemplate.COST_ITEM_ID);
				return;
			}
		}

		ItemInstanceInfo instanceItem = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItem(m_CurrentCharacterSoulTemplate);
		if(instanceItem == null)
		{
			BaseManager<UIManager>.Instance.ShowVolatilePopup(BaseManager<StringTable>.Instance.GetString(BaseManager<RefineryShopDataManager>.Instance.GetSettingData().strIncorrectItemMessage));
			return;
		}

		// The reply handler is given by name together with this object, so renaming
		// OnReciveRefinery requires changing this string too.
		BaseManager<NetworkManager>.Instance.SendRefineryItem(m_RefineryTemplate.TEMPLATE_ID, instanceItem, m_nUseCount, this, "OnReciveRefinery");
	}

	/// <summary>
	/// The reward shown is built locally from the recipe's extraction item and the stored
	/// extraction count, and the final Refresh reloads owned counts and resets the inputs. If the
	/// item cannot be created, nothing is shown and no refresh runs.
	/// </summary>
	void OnReciveRefinery(object recvBody)
	{
        List<ItemInstanceInfo> listReward = new List<ItemInstanceInfo>();
        
        ItemInstanceInfo resultItem = BaseManager<ItemManager>.Instance.CreateItem(m_RefineryTemplate.EXTRACTION_ITEM_ID, true);
        if (resultItem == null)
        {
            return;
        }
        resultItem.Count = m_nExtractionCount;
        listReward.Add(resultItem);

        BaseManager<UIManager>.Instance.OpenMissionRewardUI(listReward);
		Refresh();
	}
}
