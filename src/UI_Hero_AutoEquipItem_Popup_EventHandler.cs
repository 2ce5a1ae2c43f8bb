/*
 * Builds and runs a popup that proposes an automatic equipment change for one hero and applies it
 * through the network. ShowAutoEquip collects the candidate items the hero's class may wear.
 * AutoEquipSortItem then picks the best item for each slot, scoring with _SortAutoEquipComparer,
 * and keeps only the picks that differ from what is already worn. Refresh merges those picks with
 * the untouched worn items into the "after" loadout. It then draws slot icons, before and after
 * stat totals and the before and after skill of the HAVANASTONE slot. OnClickOK sends the picks,
 * and OnRecvEquipItemList applies the server's reply, refreshes the hero detail view and closes
 * the popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using System;


public class UI_Hero_AutoEquipItem_Popup_EventHandler : CacheObject
{
	/// <summary>
	/// Parent objects for the seven slot icons; _RefreshGridItem replaces each one's children with
	/// a fresh copy of m_SimpleGridObjectPrefab.
	/// </summary>
	[SerializeField]
	private GameObject	m_EquipItem_Weapon_Pos		= null;
	[SerializeField]
	private GameObject	m_EquipItem_Neck_Pos		= null;
	[SerializeField]
	private GameObject	m_EquipItem_Ring_Pos		= null;
	[SerializeField]
	private GameObject	m_EquipItem_Head_Pos		= null;
	[SerializeField]
	private GameObject	m_EquipItem_Body_Pos		= null;
	[SerializeField]
	private GameObject	m_EquipItem_Boots_Pos		= null;
	[SerializeField]
	private GameObject	m_EquipItem_Havana_Pos		= null;


	/// <summary>
	/// Per-slot markers that light up when the slot's item in the after loadout is not currently
	/// worn; Init switches all of them off and only _RefreshGridItem turns them on.
	/// </summary>
	[SerializeField]
	private GameObject	m_Weapon_SelectOn			= null;
	[SerializeField]
	private GameObject	m_Neck_SelectOn				= null;
	[SerializeField]
	private GameObject	m_Ring_SelectOn				= null;
	[SerializeField]
	private GameObject	m_Head_SelectOn				= null;
	[SerializeField]
	private GameObject	m_Body_SelectOn				= null;
	[SerializeField]
	private GameObject	m_Boots_SelectOn			= null;
	[SerializeField]
	private GameObject	m_Havana_SelectOn			= null;

	/// <summary>
	/// Prefab instantiated under each slot position to show one item.
	/// </summary>
	[SerializeField]
	private GameObject	m_SimpleGridObjectPrefab	= null;

	/// <summary>
	/// Stat rows for the current totals; _RefreshStat writes index 0 as damage, 1 as defense and 2
	/// as HP, so the array needs at least three entries.
	/// </summary>
	[SerializeField]
	private UI_Hero_ItemStat_EventHandler[]	ItemStat_Eventhandler		= null;

	/// <summary>
	/// Stat rows for the after totals, marked up, down or normal against the current totals, with
	/// the same three-index layout.
	/// </summary>
	[SerializeField]
	private UI_Hero_ItemStat_EventHandler[]	CompareItemStat_Eventhandler	= null;

	// 자동 장착 전, 해바라기 스킬
	[SerializeField]
	private GameObject	m_PrevHavanaObject			= null;
	[SerializeField]
	private UISprite	m_PrevHavanaIcon			= null;
	[SerializeField]
	private UILabel		m_PrevHavanaName			= null;

	// 자동 장착 후, 해바라기 스킬
	[SerializeField]
	private GameObject	m_AfterHavanaObject			= null;
	[SerializeField]
	private UISprite	m_AfterHavanaIcon			= null;
	[SerializeField]
	private UILabel		m_AfterHavanaName			= null;

	/// <summary>
	/// Hero whose equipment is examined; reloaded from the user manager in Init and IsCanAutoEquip,
	/// so it is the live character record rather than the caller's object.
	/// </summary>
	private CharacterInstanceData		m_charInstanceData			= null;
	private UI_HeroDetail_EventHandler	m_HeroDetail_Eventhandler	= null;
	/// <summary>
	/// Scoring mode read by _SortAutoEquipComparer; AutoEquipSortItem sets it before comparing a
	/// slot's candidates, so it must be assigned before any comparison runs.
	/// </summary>
	private eAutoEquipSortType			m_eAutoEquipSortType;

	/// <summary>
	/// Last HAVANASTONE found among the worn items and among the picks, filled by
	/// _RefreshHavanaSkill.
	/// </summary>
	private ItemInstanceInfo	m_EquipHavanaStoneInfo		= null;
	private ItemInstanceInfo	m_AfterEquipHavanaStoneInfo	= null;

	/// <summary>
	/// Candidate lists per slot, rebuilt by ShowAutoEquip; the "Part" list holds boots.
	/// </summary>
	private List<ItemInstanceInfo>	m_listWeaponItemInstanceInfo		= new List<ItemInstanceInfo>();
	private List<ItemInstanceInfo>	m_listBodyItemInstanceInfo			= new List<ItemInstanceInfo>();
	private List<ItemInstanceInfo>	m_listPartItemInstanceInfo			= new List<ItemInstanceInfo>();
	private List<ItemInstanceInfo>	m_listHeadItemInstanceInfo			= new List<ItemInstanceInfo>();
	private List<ItemInstanceInfo>	m_listNeckItemInstanceInfo			= new List<ItemInstanceInfo>();
	private List<ItemInstanceInfo>	m_listRingItemInstanceInfo			= new List<ItemInstanceInfo>();
	private List<ItemInstanceInfo>	m_listHavanaStoneItemInstanceInfo	= new List<ItemInstanceInfo>();
	/// <summary>
	/// Items the hero wears now, taken from the character's ListItemInfo.
	/// </summary>
	private List<ItemInstanceInfo>	m_listEquipedItemInstanceInfo		= new List<ItemInstanceInfo>();
	/// <summary>
	/// Best item per slot when it differs from the worn one; this is exactly what OnClickOK sends,
	/// and an empty list means there is nothing to change.
	/// </summary>
	private List<ItemInstanceInfo>	m_listAutoEquipedItemInstanceInfo	= new List<ItemInstanceInfo>();

	/// <summary>
	/// Full loadout after the change: every pick plus each worn item whose slot has no pick.
	/// </summary>
	private List<ItemInstanceInfo> listAfterAutoEquip = new List<ItemInstanceInfo>();
	/// <summary>
	/// Slot subtype name to picked item, so Refresh can tell which worn slots are being replaced.
	/// </summary>
	private Dictionary<string, ItemInstanceInfo> m_dicAfterAutoEquip = new Dictionary<string, ItemInstanceInfo>();

	private UISprite m_WeaponSprite = null;
	private UISprite m_PartsSprite = null;

	/// <summary>
	/// Sign returned when the first item scores higher; with -1 the better item compares as
	/// "smaller", which is the result AutoEquipSortItem's "order &lt;= 0 keeps current" test relies
	/// on.
	/// </summary>
	protected int OrderValue = -1;

	/// <summary>
	/// Prepares the popup for a hero; it returns silently on a null hero or a null detail handler,
	/// leaving the popup untouched.
	/// </summary>
	public void Init(CharacterInstanceData charInstanceData, UI_HeroDetail_EventHandler herodetail_eventhandler)
	{
		if(charInstanceData == null)
		{
			return;
		}

		if(herodetail_eventhandler == null)
		{
			return;
		}

		// Hidden until Refresh decides there is something to show.
		SelfObject.SetActive(false);

		m_charInstanceData			= charInstanceData;
		m_HeroDetail_Eventhandler	= herodetail_eventhandler;
		
		// Only the TreeIndex of the passed hero is used; the data actually shown comes from the
		// user's own character list.
		m_charInstanceData = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetCharacterData(m_charInstanceData.TreeIndex);
		
		eCharacterClass charClass	= (eCharacterClass)m_charInstanceData.CharacterTemplate.GetInteger(eCharacterTemplateDataType.TYPE_CLASS);	
		CharacterClassInfo classInfo = BaseManager<CharacterManager>.Instance.GetClassInfo(charClass.ToString());

		// Class info supplies sprite names for the weapon and parts icons; a missing class entry
		// or missing value leaves the sprite as it was.
		if(m_WeaponSprite != null && classInfo != null)
		{		
			string value = classInfo.GetString(eCharacterClassInfo.WEAPON);
			if(value != null)
			{
				m_WeaponSprite.spriteName = value;
			}
		}

		if(m_PartsSprite != null && classInfo != null)
		{		
			string value = classInfo.GetString(eCharacterClassInfo.PARTS);
			if(value != null)
			{
				m_PartsSprite.spriteName = value;
			}
		}

		// Markers are cleared here because _RefreshGridItem only ever switches them on.
		if(m_Weapon_SelectOn != null)
		{ m_Weapon_SelectOn.SetActive(false); }
		
		if(m_Ring_SelectOn != null)
		{ m_Ring_SelectOn.SetActive(false); }
		
		if(m_Neck_SelectOn != null)
		{ m_Neck_SelectOn.SetActive(false); }
		
		if(m_Body_SelectOn != null)
		{ m_Body_SelectOn.SetActive(false); }
		
		if(m_Boots_SelectOn != null)
		{ m_Boots_SelectOn.SetActive(false); }
		
		if(m_Head_SelectOn != null)
		{ m_Head_SelectOn.SetActive(false); }
		
		if(m_Havana_SelectOn != null)
		{ m_Havana_SelectOn.SetActive(false); }

		// Runs the selection and either shows the popup or closes it with a message.
		Refresh();
	}
		
	/// <summary>
	/// Returns the prefab asset itself; callers instantiate it with NGUITools.AddChild.
	/// </summary>
	public GameObject GetEquipSimpleObject()
	{
		return m_SimpleGridObjectPrefab;
	}

	/// <summary>
	/// Sums the damage, defense and HP of the current list and, if given, the after list, then
	/// writes the after totals to arrSubStat. A null after list copies the current totals, so every
	/// row shows as normal. Each stat is (normal + level) times (1 + reinforce percent / 100);
	/// damage adds the option part computed the same way. For example, HP base 100, level 20 and
	/// reinforce 10 give 120 * 1.1 = 132.
	/// </summary>
	private void _RefreshStat(List<ItemInstanceInfo> listCurrentItem, List<ItemInstanceInfo> listAfterItem, UI_Hero_ItemStat_EventHandler[] arrSubStat)
	{
		float fDmgDBSum = 0;
		float fDefDBSum = 0;
		float fHpDBSum	= 0;
		
		float fADmgDBSum = 0;
		float fADefDBSum = 0;
		float fAHpDBSum	= 0;

		for(int i = 0; i < listCurrentItem.Count; i++)
		{
			GrowTemplateData normalGrow = listCurrentItem[i].GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_NORMAL);
			GrowTemplateData reinforceGrow = listCurrentItem[i].GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_REINFORCE);
			GrowTemplateData levelGrow = listCurrentItem[i].GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_LEVEL);
			
			float fHpBase = normalGrow.GetValue(eGrowStatusType.ITEM_BASE_HP);
			float fHpReinforceBase = reinforceGrow.GetValue(eGrowStatusType.ITEM_BASE_HP);
			float fHpLevelBase = levelGrow.GetValue(eGrowStatusType.ITEM_BASE_HP);
			
			float fDmgBase = normalGrow.GetValue(eGrowStatusType.ITEM_BASE_DAMAGE);
			float fDmgReinforceBase = reinforceGrow.GetValue(eGrowStatusType.ITEM_BASE_DAMAGE);
			float fDmgLevelBase = levelGrow.GetValue(eGrowStatusType.ITEM_BASE_DAMAGE);
			
			float fDmgOpt = normalGrow.GetValue(eGrowStatusType.ITEM_OPTION_DAMAGE);
			float fDmgReinforceOpt = reinforceGrow.GetValue(eGrowStatusType.ITEM_OPTION_DAMAGE);
			float fDmgLevelOpt = levelGrow.GetValue(eGrowStatusType.ITEM_OPTION_DAMAGE);

			float fDefBase = normalGrow.GetValue(eGrowStatusType.ITEM_BASE_DEFENSE);
			float fDefReinforceBase = reinforceGrow.GetValue(eGrowStatusType.ITEM_BASE_DEFENSE);
			float fDefLevelBase = levelGrow.GetValue(eGrowStatusType.ITEM_BASE_DEFENSE);
			
			fHpDBSum += (fHpBase + fHpLevelBase) * ( 1.0f + fHpReinforceBase * 0.01f );
			fDefDBSum += (fDefBase + fDefLevelBase) * ( 1.0f + fDefReinforceBase * 0.01f );
			fDmgDBSum += ((fDmgOpt + fDmgLevelOpt) * (1.0f + fDmgReinforceOpt * 0.01f)) + ((fDmgBase + fDmgLevelBase) * (1.0f + fDmgReinforceBase * 0.01f));
		}

		if(listAfterItem != null)
		{
			for(int i = 0; i < listAfterItem.Count; i++)
			{
				GrowTemplateData normalGrow = listAfterItem[i].GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_NORMAL);
				GrowTemplateData reinforceGrow = listAfterItem[i].GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_REINFORCE);
				GrowTemplateData levelGrow = listAfterItem[i].GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_LEVEL);
				
				float fHpBase = normalGrow.GetValue(eGrowStatusType.ITEM_BASE_HP);
				float fHpReinforceBase = reinforceGrow.GetValue(eGrowStatusType.ITEM_BASE_HP);
				float fHpLevelBase = levelGrow.GetValue(eGrowStatusType.ITEM_BASE_HP);
				
				float fDmgBase = normalGrow.GetValue(eGrowStatusType.ITEM_BASE_DAMAGE);
				float fDmgReinforceBase = reinforceGrow.GetValue(eGrowStatusType.ITEM_BASE_DAMAGE);
				float fDmgLevelBase = levelGrow.GetValue(eGrowStatusType.ITEM_BASE_DAMAGE);
				
				float fDmgOpt = normalGrow.GetValue(eGrowStatusType.ITEM_OPTION_DAMAGE);
				float fDmgReinforceOpt = reinforceGrow.GetValue(eGrowStatusType.ITEM_OPTION_DAMAGE);
				float fDmgLevelOpt = levelGrow.GetValue(eGrowStatusType.ITEM_OPTION_DAMAGE);
				
				float fDefBase = normalGrow.GetValue(eGrowStatusType.ITEM_BASE_DEFENSE);
				float fDefReinforceBase = reinforceGrow.GetValue(eGrowStatusType.ITEM_BASE_DEFENSE);
				float fDefLevelBase = levelGrow.GetValue(eGrowStatusType.ITEM_BASE_DEFENSE);
				
				fAHpDBSum += (fHpBase + fHpLevelBase) * ( 1.0f + fHpReinforceBase * 0.01f );
				fADefDBSum += (fDefBase + fDefLevelBase) * ( 1.0f + fDefReinforceBase * 0.01f );
				fADmgDBSum += ((fDmgOpt + fDmgLevelOpt) * (1.0f + fDmgReinforceOpt * 0.01f)) + ((fDmgBase + fDmgLevelBase) * (1.0f + fDmgReinforceBase * 0.01f));
			}
		}
		else
		{
			fAHpDBSum = fHpDBSum;
			fADefDBSum = fDefDBSum;
			fADmgDBSum = fDmgDBSum;
		}

		// The difference is truncated to int before the sign test, so any change smaller than 1 in
		// either direction, such as 0.7, is shown as normal.
		if(arrSubStat[0] != null)
		{
			if((int)(fADmgDBSum - fDmgDBSum) > 0)
			{
				arrSubStat[0].SetStat(eGrowStatusType.ITEM_BASE_DAMAGE, fADmgDBSum, eItemStatStateType.ITEM_STAT_UP, true);
			}
			else if((int)(fADmgDBSum - fDmgDBSum) < 0)
			{
				arrSubStat[0].SetStat(eGrowStatusType.ITEM_BASE_DAMAGE, fADmgDBSum, eItemStatStateType.ITEM_STAT_DOWN, true);
			}
			else
			{
				arrSubStat[0].SetStat(eGrowStatusType.ITEM_BASE_DAMAGE, fADmgDBSum, eItemStatStateType.ITEM_STAT_NORMAL, true);
			}
		}

		if(arrSubStat[1] != null)
		{
			if((int)(fADefDBSum - fDefDBSum) > 0)
			{
				arrSubStat[1].SetStat(eGrowStatusType.ITEM_BASE_DEFENSE, fADefDBSum, eItemStatStateType.ITEM_STAT_UP, true);
			}
			else if((int)(fADefDBSum - fDefDBSum) < 0)
			{
				arrSubStat[1].SetStat(eGrowStatusType.ITEM_BASE_DEFENSE, fADefDBSum, eItemStatStateType.ITEM_STAT_DOWN, true);
			}
			else
			{
				arrSubStat[1].SetStat(eGrowStatusType.ITEM_BASE_DEFENSE, fADefDBSum, eItemStatStateType.ITEM_STAT_NORMAL, true);
			}
		}

		if(arrSubStat[2] != null)
		{
			if((int)(fAHpDBSum - fHpDBSum) > 0)
			{
				arrSubStat[2].SetStat(eGrowStatusType.ITEM_BASE_HP, fAHpDBSum, eItemStatStateType.ITEM_STAT_UP, true);
			}
			else if((int)(fAHpDBSum - fHpDBSum) < 0)
			{
				arrSubStat[2].SetStat(eGrowStatusType.ITEM_BASE_HP, fAHpDBSum, eItemStatStateType.ITEM_STAT_DOWN, true);
			}
			else
			{
				arrSubStat[2].SetStat(eGrowStatusType.ITEM_BASE_HP, fAHpDBSum, eItemStatStateType.ITEM_STAT_NORMAL, true);
			}
		}
	}

	/// <summary>
	/// For each item, puts a fresh icon under that item's slot position, replacing any previous
	/// icon, and lights the slot marker when the item is not currently worn. Subtypes without a
	/// case, or slots whose position is unassigned, get no icon. A null list does nothing.
	/// </summary>
	private void _RefreshGridItem(List<ItemInstanceInfo> listRefreshItem = null)
	{
		if(listRefreshItem == null) return;

		GameObject obj = null;

		foreach(ItemInstanceInfo itemInstanceInfo in listRefreshItem)
		{
			Hero_Item_GridItem heroItemGridItem = null;

			obj = GetEquipSimpleObject();
			
			switch(itemInstanceInfo.Template.ItemSubType)
			{
			case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_WEAPON :
			{
				if(m_EquipItem_Weapon_Pos != null)
				{
					if(m_listEquipedItemInstanceInfo.Contains(itemInstanceInfo) == false)
					{
						if(m_Weapon_SelectOn != null)
						{
							m_Weapon_SelectOn.SetActive(true);
						}
					}

					// Old children are destroyed first, so a slot always holds a single icon even
					// when Refresh runs again.
					NGUITools.DestroyChildren(m_EquipItem_Weapon_Pos.transform);
					GameObject itemObj = NGUITools.AddChild(m_EquipItem_Weapon_Pos, obj);
					heroItemGridItem = itemObj.GetComponent<Hero_Item_GridItem>();
				}
			}
				break;
			case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_NECK :
			{
				if(m_EquipItem_Neck_Pos != null)
				{
					if(m_listEquipedItemInstanceInfo.Contains(itemInstanceInfo) == false)
					{
						if(m_Neck_SelectOn != null)
						{
							m_Neck_SelectOn.SetActive(true);
						}
					}

					NGUITools.DestroyChildren(m_EquipItem_Neck_Pos.transform);
					GameObject itemObj = NGUITools.AddChild(m_EquipItem_Neck_Pos, obj);
					heroItemGridItem = itemObj.GetComponent<Hero_Item_GridItem>();
				}
			}
				break;
			case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RING :
			{
				if(m_EquipItem_Ring_Pos != null)
				{
					if(m_listEquipedItemInstanceInfo.Contains(itemInstanceInfo) == false)
					{
						if(m_Ring_SelectOn != null)
						{
							m_Ring_SelectOn.SetActive(true);
						}
					}

					NGUITools.DestroyChildren(m_EquipItem_Ring_Pos.transform);
					GameObject itemObj = NGUITools.AddChild(m_EquipItem_Ring_Pos, obj);
					heroItemGridItem = itemObj.GetComponent<Hero_Item_GridItem>();
				}
			}
				break;
			case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HEAD :
			{
				if(m_EquipItem_Head_Pos != null)
				{
					if(m_listEquipedItemInstanceInfo.Contains(itemInstanceInfo) == false)
					{
						if(m_Head_SelectOn != null)
						{
							m_Head_SelectOn.SetActive(true);
						}
					}

					NGUITools.DestroyChildren(m_EquipItem_Head_Pos.transform);
					GameObject itemObj = NGUITools.AddChild(m_EquipItem_Head_Pos, obj);
					heroItemGridItem = itemObj.GetComponent<Hero_Item_GridItem>();
				}
			}
				break;
			case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BODY :
			{
				if(m_EquipItem_Body_Pos != null)
				{
					if(m_listEquipedItemInstanceInfo.Contains(itemInstanceInfo) == false)
					{
						if(m_Body_SelectOn != null)
						{
							m_Body_SelectOn.SetActive(true);
						}
					}

					NGUITools.DestroyChildren(m_EquipItem_Body_Pos.transform);
					GameObject itemObj = NGUITools.AddChild(m_EquipItem_Body_Pos, obj);
					heroItemGridItem = itemObj.GetComponent<Hero_Item_GridItem>();
				}
			}
				break;
			case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BOOTS :
			{
				if(m_EquipItem_Boots_Pos != null)
				{
					if(m_listEquipedItemInstanceInfo.Contains(itemInstanceInfo) == false)
					{
						if(m_Boots_SelectOn != null)
						{
							m_Boots_SelectOn.SetActive(true);
						}
					}

					NGUITools.DestroyChildren(m_EquipItem_Boots_Pos.transform);
					GameObject itemObj = NGUITools.AddChild(m_EquipItem_Boots_Pos, obj);
					heroItemGridItem = itemObj.GetComponent<Hero_Item_GridItem>();
				}
			}
				break;
			case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HAVANASTONE :
			{
				if(m_EquipItem_Havana_Pos != null)
				{
					if(m_listEquipedItemInstanceInfo.Contains(itemInstanceInfo) == false)
					{
						if(m_Havana_SelectOn != null)
						{
							m_Havana_SelectOn.SetActive(true);
						}
					}

					NGUITools.DestroyChildren(m_EquipItem_Havana_Pos.transform);
					GameObject itemObj = NGUITools.AddChild(m_EquipItem_Havana_Pos, obj);
					heroItemGridItem = itemObj.GetComponent<Hero_Item_GridItem>();
				}
			}
				break;
			}

			// The icon is bound to the item and hero with no detail popup type, so tapping it in
			// this popup is inert by design of that setting.
			if(heroItemGridItem != null)
			{
				heroItemGridItem.ITEM_INSTANCE = itemInstanceInfo;
				heroItemGridItem.CHARACTER_INSTANCE_DATA = m_charInstanceData;
				heroItemGridItem.DETAIL_POPUP_TYPE = eItemDetailPopupType.NONE;
			}
		}
	}

	/// <summary>
	/// Fills the before and after panels for the HAVANASTONE slot. Each panel shows the icon and
	/// localized name of the stone's first skill (index 0). When no new stone is picked, the after
	/// panel repeats the worn stone. When neither a worn nor a picked stone exists, both panels are
	/// hidden and show the "none" text.
	/// </summary>
	private void _RefreshHavanaSkill()
	{
		// 현재 장착중인 해바라기 스킬
		foreach(ItemInstanceInfo itemInstanceInfo in m_listEquipedItemInstanceInfo)
		{
			if(itemInstanceInfo.Template.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HAVANASTONE)
			{
				m_EquipHavanaStoneInfo = itemInstanceInfo;
			}
		}

		// 자동 장착 후 장착이 될 해바라기 스킬
		foreach(ItemInstanceInfo itemInstanceInfo in m_listAutoEquipedItemInstanceInfo)
		{
			if(itemInstanceInfo.Template.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HAVANASTONE)
			{
				m_AfterEquipHavanaStoneInfo = itemInstanceInfo;
			}
		}

		if(m_EquipHavanaStoneInfo == null)
		{
			if(m_PrevHavanaObject != null)
			{ 
				m_PrevHavanaObject.SetActive(false);
			}

			if(m_PrevHavanaName != null)
			{ 
				m_PrevHavanaName.text = HavanaString.GetCommonString(eHavanaStringKey.STRING_ITEM_NONE);
			}
		}
		else
		{
			stItemSkillData itemSkillData = new stItemSkillData();
			
			// A skill ID that fails to parse stays 0 and is then looked up as skill 0; if the
			// lookup fails the panel keeps whatever it showed before.
			if(m_EquipHavanaStoneInfo.GetSkill(0, ref itemSkillData))
			{
				int skillID = 0;
				int.TryParse(itemSkillData.SKILL_ID, out skillID);

				SkillDataSet skillDataSet;
				
				if(BaseManager<SkillManager>.Instance.TryGetSkillDataSet(skillID, out skillDataSet) == true)
				{
					string data1 = skillDataSet.ICON;
					string data2 = skillDataSet.NAME;

					if(m_PrevHavanaObject != null)
					{ 
						m_PrevHavanaObject.SetActive(true);
					}

					if(m_PrevHavanaIcon != null)
					{ 
						m_PrevHavanaIcon.spriteName = data1;
					}
					
					if(m_PrevHavanaName != null)
					{ 
						m_PrevHavanaName.text = BaseManager<StringTable>.Instance.GetString(data2);
					}
				}
			}
		}

		// No new stone picked: the after panel mirrors the currently worn stone, since it stays
		// equipped.
		if(m_AfterEquipHavanaStoneInfo == null)
		{
			if(m_EquipHavanaStoneInfo == null)
			{
				if(m_AfterHavanaObject != null)
				{ 
					m_AfterHavanaObject.SetActive(false);
				}

				if(m_AfterHavanaName != null)
				{ 
					m_AfterHavanaName.text = HavanaString.GetCommonString(eHavanaStringKey.STRING_ITEM_NONE);
				}
			}
			else
			{
				stItemSkillData itemSkillData = new stItemSkillData();
				
				if(m_EquipHavanaStoneInfo.GetSkill(0, ref itemSkillData))
				{
					int skillID = 0;
					int.TryParse(itemSkillData.SKILL_ID, out skillID);

					SkillDataSet skillDataSet;
					
					if(BaseManager<SkillManager>.Instance.TryGetSkillDataSet(skillID, out skillDataSet) == true)
					{
						string data1 = skillDataSet.ICON;
						string data2 = skillDataSet.NAME;

						if(m_AfterHavanaObject != null)
						{ 
							m_AfterHavanaObject.SetActive(true);
						}
						
						if(m_AfterHavanaIcon != null)
						{ 
							m_AfterHavanaIcon.spriteName = data1;
						}
						
						if(m_AfterHavanaName != null)
						{ 
							m_AfterHavanaName.text = BaseManager<StringTable>.Instance.GetString(data2);
						}
					}
				}
			}
		}
		else
		{
			stItemSkillData itemSkillData = new stItemSkillData();
			
			if(m_AfterEquipHavanaStoneInfo.GetSkill(0, ref itemSkillData))
			{
				int skillID = 0;
				int.TryParse(itemSkillData.SKILL_ID, out skillID);

				SkillDataSet skillDataSet;
				
				if(BaseManager<SkillManager>.Instance.TryGetSkillDataSet(skillID, out skillDataSet) == true)
				{
					string data1 = skillDataSet.ICON;
					string data2 = skillDataSet.NAME;

					if(m_AfterHavanaObject != null)
					{ 
						m_AfterHavanaObject.SetActive(true);
					}
					
					if(m_AfterHavanaIcon != null)
					{ 
						m_AfterHavanaIcon.spriteName = data1;
					}
					
					if(m_AfterHavanaName != null)
					{ 
						m_AfterHavanaName.text = BaseManager<StringTable>.Instance.GetString(data2);
					}
				}
			}
		}
	}

	/// <summary>
	/// Runs the selection, closes the popup with a short message when there are no candidates or no
	/// change, and otherwise builds the after loadout and draws everything. The picks go first,
	/// then worn items whose slot has no pick. For example, worn W1 and B1 with only W2 picked
	/// gives [W2, B1].
	/// </summary>
	private void Refresh()
	{
		ShowAutoEquip();

		if(_IsHaveEquipItem() == false)
		{
			string noHaveString = "STRING_" + ePopupMessageValue.UI_ITEM_NOHAVE_EQUIPMENT.ToString();
			BaseManager<UIManager>.Instance.ShowVolatilePopup(BaseManager<StringTable>.Instance.GetString(noHaveString), null);
			// The popup removes itself here, so callers must not expect it to exist after Init in
			// this case.
			BaseManager<PopupManager>.Instance.DeletePopupPrefab(SelfObject);
			return;
		}

		if(m_listAutoEquipedItemInstanceInfo.Count == 0)
		{
			string equipString = "STRING_" + ePopupMessageValue.UI_ITEM_NOCHANGE_EQUIPMENT.ToString();
			BaseManager<UIManager>.Instance.ShowVolatilePopup(BaseManager<StringTable>.Instance.GetString(equipString), null);
			BaseManager<PopupManager>.Instance.DeletePopupPrefab(SelfObject);
			return;
		}

		SelfObject.SetActive(true);

		listAfterAutoEquip.Clear();
		m_dicAfterAutoEquip.Clear();

		foreach(ItemInstanceInfo itemInstanceInfo in m_listAutoEquipedItemInstanceInfo)
		{
			if(listAfterAutoEquip.Contains(itemInstanceInfo) == false)
			{
				listAfterAutoEquip.Add(itemInstanceInfo);
			}

			string strSubType = itemInstanceInfo.Template.ItemSubType.ToString();

			// Only the first pick per subtype is recorded; each subtype gets at most one pick,
			// since AutoEquipSortItem returns one item per slot.
			if(m_dicAfterAutoEquip.ContainsKey(strSubType) == false)
			{
				m_dicAfterAutoEquip.Add(strSubType, itemInstanceInfo);
			}
		}

		for(int i = 0; i < m_listEquipedItemInstanceInfo.Count; i++)
		{
			if(m_listEquipedItemInstanceInfo[i] == null) continue;

			ItemInstanceInfo itemInstanceInfo = m_listEquipedItemInstanceInfo[i]; 
			string strSubType = itemInstanceInfo.Template.ItemSubType.ToString();

			if(m_dicAfterAutoEquip.ContainsKey(strSubType) == false)
			{
				if(listAfterAutoEquip.Contains(itemInstanceInfo) == false)
				{
					listAfterAutoEquip.Add(itemInstanceInfo);
				}
			}
		}

		_RefreshGridItem(listAfterAutoEquip);
		// Current totals compared against themselves (null after list), so this row set always
		// shows normal.
		_RefreshStat(m_listEquipedItemInstanceInfo, null, ItemStat_Eventhandler);
		// After totals compared against the current ones for the up and down markers.
		_RefreshStat(m_listEquipedItemInstanceInfo, listAfterAutoEquip, CompareItemStat_Eventhandler);
		_RefreshHavanaSkill();
	}

	/// <summary>
	/// True when at least one slot has a candidate item.
	/// </summary>
	private bool _IsHaveEquipItem()
	{
		if(m_listWeaponItemInstanceInfo.Count == 0 && m_listBodyItemInstanceInfo.Count == 0 && m_listPartItemInstanceInfo.Count == 0 && m_listHeadItemInstanceInfo.Count == 0 && m_listNeckItemInstanceInfo.Count == 0 && m_listRingItemInstanceInfo.Count == 0 && m_listHavanaStoneItemInstanceInfo.Count == 0) 
		{
			return false;
		}

		return true;
	}

	public void OnClickCancel()
	{
		BaseManager<PopupManager>.Instance.DeletePopupPrefab(SelfObject);
	}
	
	/// <summary>
	/// Sends only the changed items; the reply arrives at OnRecvEquipItemList, which is looked up
	/// by the string name given here, so renaming that method breaks the callback.
	/// </summary>
	public void OnClickOK()
	{
		BaseManager<NetworkManager>.Instance.SendEquipItemList(m_charInstanceData, m_listAutoEquipedItemInstanceInfo, this, "OnRecvEquipItemList");
	}

	/// <summary>
	/// Rebuilds the candidate lists and the picks from the user's inventory. Class-restricted items
	/// fill weapon, body, boots, head and HAVANASTONE, and common accessories fill neck and ring. A
	/// class with no mapping returns after clearing, so every list stays empty and the popup
	/// reports no items.
	/// </summary>
	private void ShowAutoEquip()
	{
		if(m_charInstanceData == null)
		{ 
			return; 
		}

		m_listWeaponItemInstanceInfo.Clear();
		m_listBodyItemInstanceInfo.Clear();
		m_listPartItemInstanceInfo.Clear();
		m_listHeadItemInstanceInfo.Clear();
		
		m_listNeckItemInstanceInfo.Clear();
		m_listRingItemInstanceInfo.Clear();
		m_listHavanaStoneItemInstanceInfo.Clear();
		
		m_listAutoEquipedItemInstanceInfo.Clear();

		// Taken before the class check, so the worn list is current even when no candidates are
		// gathered.
		m_listEquipedItemInstanceInfo = m_charInstanceData.ListItemInfo;

		System.Nullable<eItemRestrictCategory> restrictCategory = new System.Nullable<eItemRestrictCategory>();

		int charClass = m_charInstanceData.CharacterTemplate.GetInteger(eCharacterTemplateDataType.TYPE_CLASS);

		switch((eCharacterClass)charClass)
		{
		case eCharacterClass.E_CHARACTER_CLASS_KNIGHT :
			restrictCategory = eItemRestrictCategory.ONLY_KEI;
			break;
		case eCharacterClass.E_CHARACTER_CLASS_ARCHER :
			restrictCategory = eItemRestrictCategory.ONLY_IRENE;
			break;
		case eCharacterClass.E_CHARACTER_CLASS_MAGE :
			restrictCategory = eItemRestrictCategory.ONLY_LEAH;
			break;
		}
		
		if(restrictCategory.HasValue == false)
		{
			return;
		}
		
		IEnumerable<ItemInstanceInfo> itemInstanceInfoList = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemAll(restrictCategory.Value);

		// Subtypes other than the five handled here are ignored in this query; neck and ring come
		// only from the accessory query below.
		foreach(ItemInstanceInfo itemInstanceInfo in itemInstanceInfoList)
		{
			switch(itemInstanceInfo.Template.ItemSubType)
			{
			case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_WEAPON :
				m_listWeaponItemInstanceInfo.Add(itemInstanceInfo);
				break;
			case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BODY :
				m_listBodyItemInstanceInfo.Add(itemInstanceInfo);
				break;
			case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BOOTS :
				m_listPartItemInstanceInfo.Add(itemInstanceInfo);
				break;
			case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HEAD :
				m_listHeadItemInstanceInfo.Add(itemInstanceInfo);
				break;
			case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HAVANASTONE :
				m_listHavanaStoneItemInstanceInfo.Add(itemInstanceInfo);
				break;
			}
		}

		IEnumerable<ItemInstanceInfo> itemInstanceInfoList2 = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemAll(eItemRestrictCategory.COMMON_ACCESSORY);
		
		foreach(ItemInstanceInfo itemInstanceInfo in itemInstanceInfoList2)
		{
			switch(itemInstanceInfo.Template.ItemSubType)
			{
			case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_NECK :
				m_listNeckItemInstanceInfo.Add(itemInstanceInfo);
				break;
			case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RING :
				m_listRingItemInstanceInfo.Add(itemInstanceInfo);
				break;
			}
		}

		// Each call sets m_eAutoEquipSortType for its slot and adds at most one pick to
		// m_listAutoEquipedItemInstanceInfo.
		AutoEquipSortItem(m_listWeaponItemInstanceInfo, eAutoEquipSortType.E_AUTO_EQUIP_SORT_TYPE_WEAPON, eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_WEAPON);
		AutoEquipSortItem(m_listBodyItemInstanceInfo, eAutoEquipSortType.E_AUTO_EQUIP_SORT_TYPE_BODY, eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BODY);
		AutoEquipSortItem(m_listPartItemInstanceInfo, eAutoEquipSortType.E_AUTO_EQUIP_SORT_TYPE_PARTS, eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BOOTS); 
		AutoEquipSortItem(m_listHeadItemInstanceInfo, eAutoEquipSortType.E_AUTO_EQUIP_SORT_TYPE_HEAD, eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HEAD); 
		AutoEquipSortItem(m_listNeckItemInstanceInfo, eAutoEquipSortType.E_AUTO_EQUIP_SORT_TYPE_NECK, eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_NECK); 
		AutoEquipSortItem(m_listRingItemInstanceInfo, eAutoEquipSortType.E_AUTO_EQUIP_SORT_TYPE_RING, eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RING); 
		AutoEquipSortItem(m_listHavanaStoneItemInstanceInfo, eAutoEquipSortType.E_AUTO_EQUIP_SORT_TYPE_HAVANASTONE, eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HAVANASTONE); 
	}

	/// <summary>
	/// Handles the equip reply: it needs a JSONObject, a successful last packet result and an
	/// "ITEM_MANY_UPDATE" object, and returns early with the popup still open if any is missing.
	/// For each ID in "DELETE", it raises an event on the hero's world object. The event is
	/// USE_ITEM when the ID resolves to one of the hero's part items, and DETACH otherwise. It then
	/// refreshes the detail view and closes the popup.
	/// </summary>
	private void OnRecvEquipItemList(object objectData)
	{
		JSONObject jsonObject = objectData as JSONObject;
		
		if(jsonObject == null)
		{
			return;
		}
		
		ePacketResult packetResult = BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult;
		if(packetResult != ePacketResult.PACKET_RESULT_SUCCESSED)
		{
			return;
		}
		
		JSONObject itemData = JSONDataStruct.GetDataObject(jsonObject, "ITEM_MANY_UPDATE") as JSONObject;
		
		if (itemData == null)
		{
			return;
		}

		List<string>	list	= JSONDataStruct.GetDataArrayString(itemData, "DELETE");
		// Without a world object for the hero, or without a "DELETE" array, no events are raised,
		// but the view still refreshes and the popup closes.
		HaObject		object1 = BaseManager<HaObjectManager>.Instance.GetObject(m_charInstanceData.UUID);

		if(object1 != null && list != null)
		{
			for(int i = 0; i < list.Count; i++)
			{
				ItemInstanceInfo	item		= m_charInstanceData.GetPartItem(list[i].ToString());
				stGetCustomData		customData	= new stGetCustomData();

				if(item != null)
				{
					customData.Temp_Object1 = item;
					customData.Temp_Bool1	= true;

					BaseObject.ThrowObject(object1, eThrowEventType.E_THROW_EVENT_TYPE_USE_ITEM, customData);
				}
				else
				{
					customData.Temp_Object1 = item;
					BaseObject.ThrowObject(object1, eThrowEventType.E_THROW_EVENT_TYPE_DETACH_EQUIP_ITEM_BY_INSTANCE, customData);
				}
			}	
		}

		if(m_HeroDetail_Eventhandler != null)
		{
			m_HeroDetail_Eventhandler.Refresh();
		}
		
		BaseManager<PopupManager>.Instance.DeletePopupPrefab(SelfObject);
	}
	
	/// <summary>
	/// Compares two items under the current m_eAutoEquipSortType and returns OrderValue when the
	/// first scores higher, its negation when lower, and 0 when both the slot score and the
	/// sub-stat value tie. Attack and defense bases are (normal + level) times (1 + reinforce
	/// percent / 100). The DPS, attack, defense and battle modes truncate scores to int, so 10.2
	/// and 10.8 tie there and fall to the sub-stat comparison.
	/// </summary>
	protected int _SortAutoEquipComparer(ItemInstanceInfo Data1, ItemInstanceInfo Data2)
	{
		if(Data1 == Data2)
		{
			return 0;
		}

		int iOrder = this.OrderValue;
		
		GrowTemplateData normalGrow1 = Data1.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_NORMAL);
		GrowTemplateData normalGrow2 = Data2.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_NORMAL);
		
		GrowTemplateData levelGrow1 = Data1.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_LEVEL);
		GrowTemplateData levelGrow2 = Data2.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_LEVEL);
		
		GrowTemplateData reinforceGrow1 = Data1.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_REINFORCE);
		GrowTemplateData reinforceGrow2 = Data2.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_REINFORCE);
		
		float fAttackBase	= normalGrow1.GetValue(eGrowStatusType.ITEM_BASE_DAMAGE) + levelGrow1.GetValue(eGrowStatusType.ITEM_BASE_DAMAGE);
		float fAttackBase2	= normalGrow2.GetValue(eGrowStatusType.ITEM_BASE_DAMAGE) + levelGrow2.GetValue(eGrowStatusType.ITEM_BASE_DAMAGE);
		
		float fDiffenceBase = normalGrow1.GetValue(eGrowStatusType.ITEM_BASE_DEFENSE) + levelGrow1.GetValue(eGrowStatusType.ITEM_BASE_DEFENSE);
		float fDiffenceBase2 = normalGrow2.GetValue(eGrowStatusType.ITEM_BASE_DEFENSE) + levelGrow2.GetValue(eGrowStatusType.ITEM_BASE_DEFENSE);

		fAttackBase		*= ( 1.0f + reinforceGrow1.GetValue(eGrowStatusType.ITEM_BASE_DAMAGE)  * 0.01f );
		fAttackBase2	*= ( 1.0f + reinforceGrow2.GetValue(eGrowStatusType.ITEM_BASE_DAMAGE)  * 0.01f );
		
		fDiffenceBase	*= ( 1.0f + reinforceGrow1.GetValue(eGrowStatusType.ITEM_BASE_DEFENSE) * 0.01f );
		fDiffenceBase2	*= ( 1.0f + reinforceGrow2.GetValue(eGrowStatusType.ITEM_BASE_DEFENSE) * 0.01f );
		
		float fValue = 0;
		float fValue2 = 0;

		switch(m_eAutoEquipSortType)
		{
		case eAutoEquipSortType.E_AUTO_EQUIP_SORT_TYPE_DPS :
		{
			fValue = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.TOTAL_DAMAGE, Data1.ITEM_GROWTEMPLATE, null );
			fValue2 = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.TOTAL_DAMAGE, Data2.ITEM_GROWTEMPLATE, null );

			if((int)fValue > (int)fValue2 )
			{ return iOrder; }
			else if((int)fValue < (int)fValue2 )
			{ return -iOrder; }
		}
			break;
		case eAutoEquipSortType.E_AUTO_EQUIP_SORT_TYPE_ATTACK :
		{
			fValue = fAttackBase;
			fValue2 = fAttackBase2;
			
			if((int)fValue > (int)fValue2 )
			{ return iOrder; }
			else if((int)fValue < (int)fValue2 )
			{ return -iOrder; }
		}
			break;
		case eAutoEquipSortType.E_AUTO_EQUIP_SORT_TYPE_DEFFENCE :
		{
			fValue = fDiffenceBase;
			fValue2 = fDiffenceBase2;

			if((int)fValue > (int)fValue2 )
			{ return iOrder; }
			else if((int)fValue < (int)fValue2 )
			{ return -iOrder; }	
		}
			break;
		case eAutoEquipSortType.E_AUTO_EQUIP_SORT_TYPE_BATTLE :
		{
			// Battle mode compares the first normal grow value plus the reinforce value for the
			// same status; if either item has no values, both scores stay 0 and the sub-stat
			// decides.
			if(normalGrow1.VALUES.Count > 0 && normalGrow2.VALUES.Count > 0)
			{
				stGrowValue gv1 = normalGrow1.VALUES[0];
				stGrowValue gv2 = normalGrow2.VALUES[0];
				
				float fReinforceValue  = reinforceGrow1.GetValue(gv1.statusType);
				float fReinforceValue2 = reinforceGrow2.GetValue(gv2.statusType);

				fValue = gv1.fValue + fReinforceValue;
				fValue2 = gv2.fValue + fReinforceValue2;
			}

			if((int)fValue > (int)fValue2 )
			{ return iOrder; }
			else if((int)fValue < (int)fValue2 )
			{ return -iOrder; }
		}
			break;
		case eAutoEquipSortType.E_AUTO_EQUIP_SORT_TYPE_WEAPON :
		{
			// Weapon score is attack times (1 + speed%) times (1 + crit% * critdamage%). For
			// example, attack 100, speed 10, crit 20 and crit damage 150 give 100 * 1.1 * (1 + 0.2
			// * 1.5) = 143.
			fValue = fAttackBase
				* (1f + (normalGrow1.GetValue(eGrowStatusType.ITEM_BASE_PER_ATTACK_SPEED) + levelGrow1.GetValue(eGrowStatusType.ITEM_BASE_PER_ATTACK_SPEED)) * 0.01f)
					* (1f + (normalGrow1.GetValue(eGrowStatusType.ITEM_BASE_PER_CRI) + levelGrow1.GetValue(eGrowStatusType.ITEM_BASE_PER_CRI)) * 0.01f 
					 * (normalGrow1.GetValue(eGrowStatusType.ITEM_BASE_PER_CRITICAL_DAMAGE) + levelGrow1.GetValue(eGrowStatusType.ITEM_BASE_PER_CRITICAL_DAMAGE)) * 0.01f);
			
			fValue2 = fAttackBase2
				* (1f + (normalGrow2.GetValue(eGrowStatusType.ITEM_BASE_PER_ATTACK_SPEED) + levelGrow2.GetValue(eGrowStatusType.ITEM_BASE_PER_ATTACK_SPEED)) * 0.01f)
					* (1f + (normalGrow2.GetValue(eGrowStatusType.ITEM_BASE_PER_CRI) + levelGrow2.GetValue(eGrowStatusType.ITEM_BASE_PER_CRI)) * 0.01f 
					 * (normalGrow2.GetValue(eGrowStatusType.ITEM_BASE_PER_CRITICAL_DAMAGE) + levelGrow2.GetValue(eGrowStatusType.ITEM_BASE_PER_CRITICAL_DAMAGE)) * 0.01f);
			
			if(fValue > fValue2 )
			{ return iOrder; }
			else if(fValue < fValue2 )
			{ return -iOrder; }
		}
			break;
		case eAutoEquipSortType.E_AUTO_EQUIP_SORT_TYPE_BODY :
		{
			// Body score is defense times HP/100 times (1 + CC resist%). For example, defense 50,
			// HP 200 and resist 10 give 50 * 2 * 1.1 = 110; an HP of 0 makes the score 0 whatever
			// the defense.
			fValue = fDiffenceBase
				* ((normalGrow1.GetValue(eGrowStatusType.ITEM_BASE_HP) + levelGrow1.GetValue(eGrowStatusType.ITEM_BASE_HP)) * 0.01f)
					* (1f + (normalGrow1.GetValue(eGrowStatusType.ITEM_OPTION_PER_CC_RESIST) + levelGrow1.GetValue(eGrowStatusType.ITEM_OPTION_PER_CC_RESIST)) * 0.01f);
			
			fValue2 = fDiffenceBase2
				* ((normalGrow2.GetValue(eGrowStatusType.ITEM_BASE_HP) + levelGrow2.GetValue(eGrowStatusType.ITEM_BASE_HP)) * 0.01f)
					* (1f + (normalGrow2.GetValue(eGrowStatusType.ITEM_OPTION_PER_CC_RESIST) + levelGrow2.GetValue(eGrowStatusType.ITEM_OPTION_PER_CC_RESIST)) * 0.01f);
			
			if(fValue > fValue2 )
			{ return iOrder; }
			else if(fValue < fValue2 )
			{ return -iOrder; }
		}
			break;
		case eAutoEquipSortType.E_AUTO_EQUIP_SORT_TYPE_HEAD :
		{
			// Head score scales defense by the ENHANCE_PER_ATK percentage.
			fValue = fDiffenceBase
				* (1f + (normalGrow1.GetValue(eGrowStatusType.ENHANCE_PER_ATK) + levelGrow1.GetValue(eGrowStatusType.ENHANCE_PER_ATK)) * 0.01f);
			
			fValue2 = fDiffenceBase2
				* (1f + (normalGrow2.GetValue(eGrowStatusType.ENHANCE_PER_ATK) + levelGrow2.GetValue(eGrowStatusType.ENHANCE_PER_ATK)) * 0.01f);
			
			if(fValue > fValue2 )
			{ return iOrder; }
			else if(fValue < fValue2 )
			{ return -iOrder; }
		}
			break;
		case eAutoEquipSortType.E_AUTO_EQUIP_SORT_TYPE_PARTS :
		{
			// Boots score scales defense by the evade percentage.
			fValue = fDiffenceBase
				* (1f + (normalGrow1.GetValue(eGrowStatusType.ITEM_OPTION_PER_EVADE) + levelGrow1.GetValue(eGrowStatusType.ITEM_OPTION_PER_EVADE)) * 0.01f);
			
			fValue2 = fDiffenceBase2
				* (1f + (normalGrow2.GetValue(eGrowStatusType.ITEM_OPTION_PER_EVADE) + levelGrow2.GetValue(eGrowStatusType.ITEM_OPTION_PER_EVADE)) * 0.01f);
			
			if(fValue > fValue2 )
			{ return iOrder; }
			else if(fValue < fValue2 )
			{ return -iOrder; }
		}
			break;
		case eAutoEquipSortType.E_AUTO_EQUIP_SORT_TYPE_RING :
		{
			fValue = fAttackBase;
			fValue2 = fAttackBase2;
			
			if(fValue > fValue2 )
			{ return iOrder; }
			else if(fValue < fValue2 )
			{ return -iOrder; }
		}
			break;
		case eAutoEquipSortType.E_AUTO_EQUIP_SORT_TYPE_NECK :
		{
			fValue = fDiffenceBase;
			fValue2 = fDiffenceBase2;
			
			if(fValue > fValue2 )
			{ return iOrder; }
			else if(fValue < fValue2 )
			{ return -iOrder; }
		}
			break;
		case eAutoEquipSortType.E_AUTO_EQUIP_SORT_TYPE_HAVANASTONE :
		{
			fValue = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.AUTO_EQUIP_HAVANASTONE, Data1.ITEM_GROWTEMPLATE, null);
			fValue2 = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.AUTO_EQUIP_HAVANASTONE, Data2.ITEM_GROWTEMPLATE, null);
			
			if(fValue > fValue2 )
			{ return iOrder; }
			else if(fValue < fValue2 )
			{ return -iOrder; }
		}
			break;
		}
		
		// Tie-break on the items' sub-stat value, used whenever the mode's score does not decide.
		float fValue1 = BaseManager<ItemManager>.Instance.GetSubStatValue(Data1, Data1.ITEM_GROWTEMPLATE);
		float fValue3 = BaseManager<ItemManager>.Instance.GetSubStatValue(Data2, Data2.ITEM_GROWTEMPLATE);
		
		if(fValue1 > fValue3 )
		{ return iOrder; }
		else if(fValue1 < fValue3 )
		{ return -iOrder; }
		
		return 0;
	}

	/// <summary>
	/// Picks the best item for one slot and records it only when it differs from what is worn
	/// there. It starts from the worn item and walks the candidates, switching only when a
	/// candidate strictly beats the current best, so on a tie the worn item, or else the earlier
	/// candidate, stays. It returns null when nothing would change.
	/// </summary>
	private ItemInstanceInfo AutoEquipSortItem(List<ItemInstanceInfo> Itemlist, eAutoEquipSortType SortType, eItemSubTypeData SubType)
	{
		// Must be set before the loop, since every comparison reads it.
		m_eAutoEquipSortType = SortType;

		ItemInstanceInfo pItem = null;
		
		if(m_charInstanceData != null)
		{
			pItem = m_charInstanceData.GetPartItem(SubType);
		}
		
		if(Itemlist != null)
		{
			foreach(ItemInstanceInfo info in Itemlist)
			{
				if(pItem == null)
				{
					pItem = info;
				}
				else
				{
					int order = _SortAutoEquipComparer(pItem, info);
					
					// With OrderValue -1, a positive order means the candidate scored higher, so
					// only then is it taken.
					pItem = order <= 0 ? pItem : info;
				}
			}
		}

		if(pItem != null)
		{
			// Winning with the already-worn item means no change for this slot.
			if(pItem == m_charInstanceData.GetPartItem(SubType))
			{
				pItem = null;
			}
		}

		if(pItem != null)
		{
			if(m_listAutoEquipedItemInstanceInfo.Contains(pItem) == false)
			{
				m_listAutoEquipedItemInstanceInfo.Add(pItem);
			}
		}

		return pItem;
	}

	/// <summary>
	/// Checks without showing anything whether auto-equip would change the selected hero. It
	/// reloads the hero from the user's SelectTreeIndex and runs the same selection as Refresh. It
	/// returns false when there are no candidates or no differing picks. It leaves the picks in
	/// place but does not set the detail handler, so Init is still needed before the popup is
	/// shown.
	/// </summary>
	public bool IsCanAutoEquip()
	{
		SelfObject.SetActive(false);
		
		m_charInstanceData = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetCharacterData(BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex);

		ShowAutoEquip();
		
		if(_IsHaveEquipItem() == false)
		{
			return false;
		}
		
		if(m_listAutoEquipedItemInstanceInfo.Count == 0)
		{
			return false;
		}

		return true;
	}
}
