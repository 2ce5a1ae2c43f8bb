/*
 * Fills a stage item-info popup from one item template. Init blanks every bound widget, then
 * Refresh_BaseInfo draws the icon, grade, rank, name, owned count and tooltip. Equipment items
 * also get Refresh_EquipItem, which builds two item instances through ItemManager, one at the
 * minimum and one at the maximum ability roll, and feeds them to paired stat widgets so a low and
 * a high value show side by side. Every widget is optional and is skipped when unbound, and the
 * base Refresh override does nothing, so the popup is drawn only through Init.
 */
using UnityEngine;

public class StageInfo_ItemPopupInfo_EventHandler : BasePopup
{
	[SerializeField]
	private UISprite m_IconSprite;
	[SerializeField]
	private UISprite m_RankBackSprite;
	[SerializeField]
	private UISprite m_RankGradeOutLine;

	[SerializeField]
	private UISprite m_RankGradeIcon;
	[SerializeField]
	private UILabel m_RankLabel;

	[SerializeField]
	private UISprite m_MasterEquipRankGradeIcon;
	[SerializeField]
	private UILabel m_MasterEquipRankLabel;

	[SerializeField]
	private CommonItemGrid m_ItemGrid;

	[SerializeField]
	private GameObject Requireobj;	

	[SerializeField]
	private UILabel m_ItemSetNameLabel;
	[SerializeField]
	private UILabel m_ItemNameLabel;
	[SerializeField]
	private UILabel m_ItemRequireLabel;
	
	[SerializeField]
	private UILabel m_ItemDescLabel;

	[SerializeField]
	private UI_Hero_ItemStat_EventHandler m_MinMainStatEventHandler;
	[SerializeField]
	private UI_Hero_ItemStat_EventHandler m_MaxMainStatEventHandler;
	/// <summary>
	/// Each array sets how many sub-stat rows can be shown; _RefreshSubStat stops writing once a
	/// slot array is full, so values beyond its length get no row.
	/// </summary>
	[SerializeField]
	private UI_Hero_ItemStat_EventHandler[] m_MinSubStatEventHandler;
	[SerializeField]
	private UI_Hero_ItemStat_EventHandler[] m_MaxSubStatEventHandler;
	[SerializeField]
	private UILabel m_PlusOption_CountLabel;

	/// <summary>
	/// Built by Refresh_EquipItem at the MIN and MAX ability modes; neither is built for
	/// non-equipment templates.
	/// </summary>
	private ItemInstanceInfo m_itemMinInfo;
	private ItemInstanceInfo m_itemMaxInfo;
	
	private BaseItemTemplate m_ItemTemplate;

	protected override void Refresh()
    {
    }
	/// <summary>
	/// Clears every widget first, so a reused popup shows no leftovers when a later lookup fails or
	/// a branch writes nothing. Refresh_BaseInfo runs after the clearing, and the equipment pass
	/// runs only for E_ITEM_TYPE_EQUIP templates.
	/// </summary>
	public void Init(BaseItemTemplate _ItemTemplateData)
	{
		m_ItemTemplate = _ItemTemplateData;

		if(null != m_IconSprite)
		{
			m_IconSprite.spriteName = string.Empty;
		}
		if(null != m_RankBackSprite)
		{
			m_RankBackSprite.spriteName = string.Empty;
		}
		if(null != m_RankGradeOutLine)
		{
			m_RankGradeOutLine.spriteName = string.Empty;
		}
		if(null != m_RankGradeIcon)
		{
			m_RankGradeIcon.spriteName = string.Empty;
		}
		if(null != m_RankLabel)
		{
			m_RankLabel.text = string.Empty;
		}

		if(null != m_MasterEquipRankGradeIcon)
		{
			m_MasterEquipRankGradeIcon.spriteName = string.Empty;
		}
		if(null != m_MasterEquipRankLabel)
		{
			m_MasterEquipRankLabel.text = string.Empty;
		}

		if(null != Requireobj)
		{
			Requireobj.SetActive(false);
		}

		if(null != m_ItemNameLabel)
		{
			m_ItemNameLabel.text = string.Empty;
		}
		if(null != m_ItemRequireLabel)
		{
			m_ItemRequireLabel.text = string.Empty;
		}
		if(null != m_ItemDescLabel)
		{
			m_ItemDescLabel.text = string.Empty;
		}

		if(null != m_ItemSetNameLabel)
		{
			m_ItemSetNameLabel.text = string.Empty;
		}
	
		if(null != m_PlusOption_CountLabel)
		{
			m_PlusOption_CountLabel.text = string.Empty;
		}

		if(null != m_ItemGrid)
		{
			m_ItemGrid.Init();
		}

		Refresh_BaseInfo();

		if(m_ItemTemplate.ItemType == eItemTypeData.E_ITEM_TYPE_EQUIP)
		{
			Refresh_EquipItem();
		}
	}

	private void Refresh_EquipItem()
	{
		// The same template is instanced twice, so the min and max widget sets are filled by the
		// same helpers with different data.
		m_itemMinInfo = BaseManager<ItemManager>.Instance.CreateItem(m_ItemTemplate, true, eGetAbilityMode.MIN);
		m_itemMaxInfo = BaseManager<ItemManager>.Instance.CreateItem(m_ItemTemplate, true, eGetAbilityMode.MAX);

		_RefreshMainStat(m_itemMinInfo, m_MinMainStatEventHandler);
		_RefreshMainStat(m_itemMaxInfo, m_MaxMainStatEventHandler);

		_RefreshSubStat(m_itemMinInfo, m_MinSubStatEventHandler);
		_RefreshSubStat(m_itemMaxInfo, m_MaxSubStatEventHandler);

		_RefreshOptionPlus();

		//장비세트
		if(null != m_ItemSetNameLabel)
		{
			// With no set template the method returns and the set-name label keeps the empty text
			// from Init; this is the last step, so nothing else is skipped.
			string strSetID = m_ItemTemplate.SetID;
			SetItemTemplate setItemData = BaseManager<SetItemManager>.Instance.GetSetItemTemplate(strSetID);
			if(null == setItemData)
				return;
			
			string strItemSetName = setItemData.GetSetName();
			m_ItemSetNameLabel.text = BaseManager<StringTable>.Instance.GetString(strItemSetName);
		}
	}

	/// <summary>
	/// Shows the template's option count as a plus label only for the six equipment subtypes
	/// listed, e.g. an OptionCount of 3 becomes "+3"; any other subtype leaves the label empty.
	/// </summary>
	private void _RefreshOptionPlus()
	{
		if(null == m_ItemTemplate)
			return;

		int nCount = 0;
		nCount = m_ItemTemplate.OptionCount;

		if(null != m_PlusOption_CountLabel)
		{
			switch(m_ItemTemplate.ItemSubType)
			{
			case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_WEAPON:
			case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BODY:
			case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HEAD:
			case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BOOTS:
			case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RING:
			case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_NECK:		
				m_PlusOption_CountLabel.text = StringUtils.Append("+",nCount.ToString());
				break;
			}
		}

	}

	/// <summary>
	/// Picks one headline stat by subtype: weapons show TOTAL_DAMAGE under the DPS string, the five
	/// armour and accessory subtypes show ITEM_DEFENCE, and any other subtype leaves the widget
	/// untouched.
	/// </summary>
	private void _RefreshMainStat(ItemInstanceInfo itemInfo, UI_Hero_ItemStat_EventHandler statEventHandler)
	{
		if(null == statEventHandler || null == itemInfo)
			return;

		switch(itemInfo.Template.ItemSubType)
		{
		case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_WEAPON:
		{
			eStatCalcType statType = eStatCalcType.TOTAL_DAMAGE;

			float fCalcValue = BaseManager<FormulaTableManager>.Instance.CalcStat(statType, itemInfo.ITEM_GROWTEMPLATE, null);
			string strDesc = BaseManager<StringTable>.Instance.GetString("STRING_DPS");
			eItemStatStateType eStat = eItemStatStateType.ITEM_STAT_NORMAL;

			statEventHandler.SetStat(strDesc, fCalcValue, eStat, true);
		}
			break;
		case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BODY:
		case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HEAD:
		case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BOOTS:
		case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RING:
		case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_NECK:
		{
			eStatCalcType statType = eStatCalcType.ITEM_DEFENCE;

			float fCalcValue = BaseManager<FormulaTableManager>.Instance.CalcStat(statType, itemInfo.ITEM_GROWTEMPLATE, null);
			string strDesc = BaseManager<StringTable>.Instance.GetString("STRING_ITEM_BASE_DEFENSE");
			
			statEventHandler.SetStat(strDesc, fCalcValue, eItemStatStateType.ITEM_STAT_NORMAL, true);
		}
			break;
		}
	}

	/// <summary>
	/// Resets every slot, then walks the grow values in order and writes one row per value until
	/// the values or the slots run out. Runes read their base values from the DYNAMIC_1 grow type
	/// and other items from NORMAL, while reinforcement always comes from REINFORCE.
	/// </summary>
	private void _RefreshSubStat(ItemInstanceInfo itemInfo, UI_Hero_ItemStat_EventHandler[] arrSubStat)
	{
		if(null == arrSubStat || null == itemInfo)
			return;

		for(int i=0; i<arrSubStat.Length; ++i)
		{
			arrSubStat[i]._Init();
		}

		GrowTemplateData growData_Normal = null;
		if(BaseManager<ItemManager>.Instance.IsCheckSubTypeRune(itemInfo.Template.ItemSubType))
		{
			growData_Normal = itemInfo.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_DYNAMIC_1);
		}
		else
		{
			growData_Normal = itemInfo.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_NORMAL);	
		}
		GrowTemplateData growData_Reinforce = itemInfo.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_REINFORCE);	

		// statCount advances only when a row is written, so a skipped value leaves no gap in the
		// slots.
		for (int j = 0, statCount = 0; j < growData_Normal.VALUES.Count && statCount < arrSubStat.Length; ++j)
		{
			stGrowValue growValue = growData_Normal.VALUES[j];
			float fReinforceValue = growData_Reinforce.GetValue(growValue.statusType);
			// Max damage gets no row of its own; the min damage entry stands for the damage pair
			// through the ATTACK_DAMAGE formula, which takes both the normal and the reinforce
			// grow data.
			if (growValue.statusType == eGrowStatusType.ITEM_BASE_MAX_DAMAGE)
			{
				continue;
			}
			//Item Option
			float fCalcValue = 0;
			string statTypeKey = string.Empty;
			eItemStatStateType eStat = eItemStatStateType.ITEM_STAT_NORMAL;
			// Other stats scale by the reinforcement percent: a base of 100 with a reinforce value
			// of 20 gives 100 * (1 + 0.2) = 120. The label key is "STRING_" plus the enum name.
			if(growValue.statusType == eGrowStatusType.ITEM_BASE_MIN_DAMAGE)
			{
				fCalcValue = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.ATTACK_DAMAGE, growData_Normal, growData_Reinforce);
				statTypeKey = StringUtils.Append("STRING_",eStatCalcType.ATTACK_DAMAGE.ToString("F"));
			}
			else
			{
				//0.01f * fReinforceValue = PlusValue(%)
				fCalcValue =  growValue.fValue *(1f + 0.01f *fReinforceValue);
				statTypeKey = StringUtils.Append("STRING_",growValue.statusType.ToString("F"));
			}

			arrSubStat[statCount].SetStat(statTypeKey, fCalcValue, eStat);
			statCount++;
		}
	}

	/// <summary>
	/// Returns early when there is no UI data, leaving the widgets as Init cleared them. When a
	/// CommonItemGrid is bound, the grid is given the template; otherwise the icon sprite is set
	/// directly from ItemManager, with the atlas assigned before the sprite name.
	/// </summary>
	private void Refresh_BaseInfo()
	{
		if(null == m_ItemTemplate)
			return;

		ItemUIData itemUIData = BaseManager<ItemManager>.Instance.GetUIData(m_ItemTemplate);
		if(null == itemUIData)
			return;

		if( null != m_RankGradeOutLine )
		{
			m_RankGradeOutLine.spriteName = itemUIData.GRADE_OUTLINE;
		}

		if(null != m_ItemGrid)
		{
			m_ItemGrid.SetData(m_ItemTemplate, false);	

			//Soul은 등급 아웃라인 없음
			if(m_ItemTemplate.ItemType == eItemTypeData.E_ITEM_TYPE_SOUL)
			{
				m_RankGradeOutLine.spriteName = string.Empty;
			}
		}
		else
		{
			string strItemIcon = BaseManager<ItemManager>.Instance.GetItemInfo(m_ItemTemplate.ItemTemplateID, eItemInfoDataType.ICON);
			if(null != m_IconSprite)
			{
				m_IconSprite.atlas = UI_Atlas_EventHandler.INSTANCE.GetAtlasIcon(m_ItemTemplate);
				m_IconSprite.spriteName = strItemIcon;
			}
		}

		if(null != m_RankBackSprite)
		{
			m_RankBackSprite.spriteName = itemUIData.BACK_IMAGE;
		}

		//주인공/가신 장비 일때를 체크해야한다.
		if(eItemRestrictCategory.ONLY_MASTER == m_ItemTemplate.RestrictCategory)
		{
			// ONLY_MASTER items use the master rank icon and label and hide the hero rank icon.
			// All other items do the reverse, and their rank text appears only when GameSetting
			// allows it for the subtype.
			_RefreshRankIcon(false);

			if(null != m_MasterEquipRankGradeIcon)
			{
				m_MasterEquipRankGradeIcon.spriteName = itemUIData.GRADE_ICON;
			}
			if(null != m_MasterEquipRankLabel)
			{
				BaseManager<GameSetting>.Instance.SetItemRankString(m_MasterEquipRankLabel, m_ItemTemplate.ItemRank);
			}
		}
		else
		{
			_RefreshRankIcon(true);

			if(null != m_RankGradeIcon)
			{
				m_RankGradeIcon.spriteName = itemUIData.GRADE_ICON;
			}

			if(BaseManager<GameSetting>.Instance.IsViewItemRankLabel(m_ItemTemplate.ItemSubType))
			{
				if(null != m_RankLabel)
				{
					BaseManager<GameSetting>.Instance.SetItemRankString(m_RankLabel, m_ItemTemplate.ItemRank);
				}
			}
		}

		// Name and tooltip are two-step lookups: ItemManager returns a string key, and StringTable
		// turns it into display text.
		if(null != m_ItemNameLabel)
		{	
			string strName = BaseManager<ItemManager>.Instance.GetItemInfo(m_ItemTemplate, eItemInfoDataType.NAME);
			strName = BaseManager<StringTable>.Instance.GetString(strName);

			m_ItemNameLabel.text = strName;
		}

		if(null != m_ItemRequireLabel)
		{
			// Shows how many items with this template ID the local user holds.
			int itemCount = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemCount(this.m_ItemTemplate.ItemTemplateID);
			m_ItemRequireLabel.text = itemCount.ToString();
		}
		
		if(null != m_ItemDescLabel)
		{
			string strTooltip = BaseManager<ItemManager>.Instance.GetItemInfo(m_ItemTemplate, eItemInfoDataType.TOOLTIP);
			strTooltip = BaseManager<StringTable>.Instance.GetString(strTooltip);

			m_ItemDescLabel.text = strTooltip;
		}


	}

	/// <summary>
	/// Enables exactly one of the two rank icons: the hero icon when the flag is true, the
	/// master-equipment icon when it is false.
	/// </summary>
	private void _RefreshRankIcon(bool bActiveHeroEquip)
	{
		if(null != m_RankGradeIcon)
		{
			m_RankGradeIcon.enabled = bActiveHeroEquip;
		}
		if(null != m_MasterEquipRankGradeIcon)
		{
			m_MasterEquipRankGradeIcon.enabled = !bActiveHeroEquip;
		}
	}

	#region Event
	/// <summary>
	/// Adds nothing to the base close handling.
	/// </summary>
	public override void OnCancleClick()
	{
		base.OnCancleClick();
	}
	#endregion

}
