/*
 * Drives one item detail panel on the hero equipment screen. Assigning ITEM_INSTANCE_INFO stores
 * the item and calls Refresh, which pushes the lock state, main, sub and rank-option stats,
 * skills, set, experience bar, action buttons and material text into the serialized NGUI widgets.
 * When COMPARE_ITEM_INSTANCE_INFO is set, the same stat sections are filled a second time into the
 * compare widgets, this time as up or down differences against that item. Button handlers open the
 * upgrade, sell, resolution and option popups and register them with PARENT_SELECT_INFO, or send
 * equip, unequip and lock requests whose replies come back to methods named by string.
 * PARENT_SELECT_INFO must be assigned before the item, because Refresh reads it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Most widget references below are null-checked before use. The stat and skill arrays and
/// m_MainStatEventHandler are used without checks, so they must be assigned in the inspector.
/// </summary>
public class UI_Hero_ItemInfo_EventHandler : CacheObject
{
	#region inspector
	[SerializeField]
	UI_Hero_ItemStat_EventHandler	m_MainStatEventHandler;
	[SerializeField]
	UI_Hero_ItemStat_EventHandler[]	m_arrSubStatEventHandler;
	[SerializeField]
	UI_Hero_ItemStat_EventHandler[]	m_arrRankStatEventHandler;
	[SerializeField]
	UI_Hero_ItemStat_EventHandler	m_CompareStatEventHandler;
	[SerializeField]
	UI_Hero_ItemStat_EventHandler[]	m_arrCompareStatEventHandler;
	[SerializeField]
	UI_Hero_ItemStat_EventHandler[]	m_arrCompareRankStatEventHandler;
	[SerializeField]
	UI_Hero_ItemSkill_EventHandler[]m_arrItemSkillEventHandler;
	[SerializeField]
	UI_Hero_ItemSet_EventHandler	m_ItemSetEventHandler;
	[SerializeField]
	UI_Hero_ItemSpecial_EventHandler[]	m_arrItemSpecialEventHandler;

	/// <summary>
	/// Grid icon that mirrors the current item; it receives the item on every Refresh.
	/// </summary>
	[SerializeField]
	Hero_Item_GridItem	m_HeroItemInfo;

	[SerializeField]
	UISprite		m_ItemExpSprite;
	[SerializeField]
	UILabel			m_ItemExpLabel;
	[SerializeField]
	GameObject		m_prefabOptionChangePopup;
	[SerializeField]
	GameObject		m_prefabRankOptionChangePopup;
	[SerializeField]
	GameObject		m_prefabEnhancePopup;
	[SerializeField]
	GameObject		m_prefabSellPopup;
	[SerializeField]
	GameObject		m_prefabSellMaterialPopup;
	[SerializeField]
	GameObject		m_prefabResolutionPopup;
	[SerializeField]
	GameObject		m_prefabLevelUpPopup;
	[SerializeField]
	GameObject		m_prefabRankUpPopup;

	//무기 잠금.
	[SerializeField]
	GameObject		m_LockObject;

	/// <summary>
	/// m_LockToggle, m_LockObject and m_LockobjectMini all mirror ITEM_LOCK. Refresh sets all
	/// three, while the lock reply updates only the two objects.
	/// </summary>
	[SerializeField]
	UIToggle		m_LockToggle;
	[SerializeField]
	GameObject		m_LockobjectMini;

	/// <summary>
	/// Groups the action buttons so their available and unavailable visuals are switched from one
	/// place.
	/// </summary>
	[Header("Inner Class - Buttons")]
	[SerializeField]
	ButtonInteraction	m_ButtonInteraction;

	#endregion inspector

	/// <summary>
	/// Holds an On and an Off object for each action; the Off object is the form shown in place of
	/// the On one when the action is unavailable. The option objects have no Off form and are only
	/// shown or hidden.
	/// </summary>
	[Serializable]
	class ButtonInteraction
	{
		public GameObject	enHanceUpButton_On;
		public GameObject	enHanceUpButton_Off;
		public GameObject	levelUpButton_On;
		public GameObject	levelUpButton_Off;
		public GameObject	rankUpButton_On;
		public GameObject	rankUpButton_Off;
		public GameObject	sellButton_On;
		public GameObject	sellButton_Off;
		public GameObject	resolutionButton_On;
		public GameObject	resolutionButton_Off;
		public GameObject	optionChangeButton;
		public GameObject	optionStatChangeButton;
		public GameObject	optionChange;

		/// <summary>
		/// Each SetButtonActive method maps one action onto its On/Off pair through
		/// _ChangeButtonActive.
		/// </summary>
		public void SetButtonActive_Enhance( bool active )
		{
			_ChangeButtonActive(enHanceUpButton_On, enHanceUpButton_Off, active);
		}

		public void SetButtonActive_LevelUp( bool active )
		{
			_ChangeButtonActive( levelUpButton_On, levelUpButton_Off, active );
		}

		public void SetButtonActive_RankUp( bool active )
		{
			_ChangeButtonActive(rankUpButton_On, rankUpButton_Off, active);
		}

		public void SetButtonActive_Sell( bool active )
		{
			_ChangeButtonActive( sellButton_On, sellButton_Off, active );
		}

		public void SetButtonActive_Resolution( bool active )
		{
			_ChangeButtonActive(resolutionButton_On, resolutionButton_Off, active);
		}

		/// <summary>
		/// Both option buttons are single objects, so passing null as the Off object just shows or
		/// hides them.
		/// </summary>
		public void SetButtonActive_OptionChange(bool active)
		{
			_ChangeButtonActive(optionChangeButton, null, active);
			_ChangeButtonActive(optionStatChangeButton, null, active);
		}

		public void SetActive_Option(bool active)
		{
			_ChangeButtonActive(optionChange, null, active);
		}

		/// <summary>
		/// Sets the On object to bActive and the Off object to the opposite, skipping whichever is
		/// null, so exactly one of a fully assigned pair is visible.
		/// </summary>
		void _ChangeButtonActive(GameObject _OnbuttonObject, GameObject _OffbuttonObject, bool bActive)
		{
			if (_OnbuttonObject != null)
				_OnbuttonObject.SetActive(bActive);

			if (_OffbuttonObject != null)
				_OffbuttonObject.SetActive(!bActive);
		}

		/// <summary>
		/// Hides every Off object without touching any On object. The SetButtonActive calls that
		/// follow turn an Off form back on only for the actions they disable.
		/// </summary>
		public void Disable_AllButton_Off()
		{
			if( enHanceUpButton_Off != null )
				enHanceUpButton_Off.SetActive(false);
			if( levelUpButton_Off != null )
				levelUpButton_Off.SetActive(false);
			if (rankUpButton_Off != null)
				rankUpButton_Off.SetActive(false);
			if( sellButton_Off != null )
				sellButton_Off.SetActive(false);
			if (resolutionButton_Off != null)
				resolutionButton_Off.SetActive(false);
		}
	}

	/// <summary>
	/// The item shown in this panel; set it through ITEM_INSTANCE_INFO so the lock snapshot is
	/// taken and Refresh runs.
	/// </summary>
	ItemInstanceInfo		m_ItemInstanceInfo;
	/// <summary>
	/// Optional item the compare widgets measure against; while it is null they only get _Init.
	/// </summary>
	ItemInstanceInfo		m_CompareItemInstanceInfo;
	CharacterInstanceData	m_CharacterInstanceData;


	//아이템의 잠금 상태.
	bool					m_bprevItemLock;

	#region property
	/// <summary>
	/// Owning selection window. The rank-stat refresh and every popup handler read it without null
	/// checks, so it must be set before the item is assigned.
	/// </summary>
	public UI_Hero_Select_ItemInfo_EventHandler PARENT_SELECT_INFO { get; set; }

	/// <summary>
	/// Setting this does not refresh; assign it before ITEM_INSTANCE_INFO, or call Refresh
	/// afterwards, so the compare widgets use it.
	/// </summary>
	public ItemInstanceInfo COMPARE_ITEM_INSTANCE_INFO 
	{ 
		get { return m_CompareItemInstanceInfo; }
		set { m_CompareItemInstanceInfo = value; }
	}

	/// <summary>
	/// The setter reads ITEM_LOCK on the new value, so assigning null throws. Pass a real item and
	/// let the setter drive Refresh.
	/// </summary>
	public ItemInstanceInfo ITEM_INSTANCE_INFO 
	{ 
		get { return m_ItemInstanceInfo; }
		set 
		{
			m_ItemInstanceInfo = value;
			//아이템 초기화시의 잠금 상태임.
			m_bprevItemLock = m_ItemInstanceInfo.ITEM_LOCK;

			Refresh(); 
		}
	}
	
	/// <summary>
	/// Character that owns or would equip the item; equip, unequip and lock requests, the set
	/// widget and the upgrade popups all receive it.
	/// </summary>
	public CharacterInstanceData CHARACTER_INSTANCE_DATA 
	{
		get { return m_CharacterInstanceData; }
		set { m_CharacterInstanceData = value; }
	}
	#endregion property

	#region funcions
	void SaveLockItem()
	{
		if (m_bprevItemLock != m_ItemInstanceInfo.ITEM_LOCK)
		{
			BaseManager<NetworkManager>.Instance.SendChangeLockItem(m_CharacterInstanceData, m_ItemInstanceInfo, null, string.Empty);
		}
	}

	/// <summary>
	/// Rebuilds every section from the current item. Own stats are filled before compare stats, and
	/// _RefreshRankStat runs before _RefreshButton; the option buttons it shows or hides are not
	/// touched by _RefreshButton.
	/// </summary>
	public void Refresh()
	{
		if (ITEM_INSTANCE_INFO == null)
			return;

		if (m_HeroItemInfo != null)
		{
			m_HeroItemInfo.ITEM_INSTANCE = ITEM_INSTANCE_INFO;
		}

		// The toggle and both lock objects are set together from ITEM_LOCK on every refresh.
		if (ITEM_INSTANCE_INFO.ITEM_LOCK)
		{
			if (m_LockToggle != null)
				m_LockToggle.value = true;

			if (m_LockobjectMini != null)
				m_LockobjectMini.SetActive(true);

			if (m_LockObject != null)
				m_LockObject.SetActive(true);
		}
		else
		{
			if (m_LockToggle != null)
				m_LockToggle.value = false;

			if (m_LockobjectMini != null)
				m_LockobjectMini.SetActive(false);

			if (m_LockObject != null)
				m_LockObject.SetActive(false);
		}

		_RefreshMainStat();
		_RefreshSubStat();
		_RefreshRankStat();

		// The compare passes reuse the same stat logic with the compare widgets. Each one gives
		// its widgets _Init and stops when COMPARE_ITEM_INSTANCE_INFO is null.
		_RefreshMainStat(ITEM_INSTANCE_INFO, COMPARE_ITEM_INSTANCE_INFO, m_CompareStatEventHandler);
		_RefreshSubStat(ITEM_INSTANCE_INFO, COMPARE_ITEM_INSTANCE_INFO, m_arrCompareStatEventHandler);
		_RefreshRankStat(ITEM_INSTANCE_INFO, COMPARE_ITEM_INSTANCE_INFO, m_arrCompareRankStatEventHandler);

		_RefreshSkill();
		_RefreshSet();
		_RefreshSpecial();
		_RefreshItemExp();
		_RefreshButton();
		_RefreshMaterial();
	}

	#region buttons
	/// <summary>
	/// Decides which actions are available. Rank-up first follows RankupNextItem (0 means there is
	/// no next rank). When level data exists, rank-up is allowed only at max level and level-up
	/// only below it. Enhance is off once ITEM_ENHANCE_LEVEL equals the template's MAX_ENHANCE, and
	/// sell and resolution are off while the item is locked. Example: an unlocked max-level item
	/// with a next rank at enhance 3 of 10 shows rank-up, enhance, sell and resolution, with
	/// level-up in its Off form.
	/// </summary>
	void _RefreshButton()
	{
		// Off상태인 버튼을 On으로 바꿔주면서 시작한다.
		m_ButtonInteraction.Disable_AllButton_Off();

		if( ITEM_INSTANCE_INFO.Template.RankupNextItem == 0 )
		{
			m_ButtonInteraction.SetButtonActive_RankUp(false);
		}else
		{
			m_ButtonInteraction.SetButtonActive_RankUp( true );
		}

		if (ITEM_INSTANCE_INFO.LEVEL_DATA != null)
		{
			if (ITEM_INSTANCE_INFO.LEVEL_DATA.IsMaxLevel(ITEM_INSTANCE_INFO.ItemLevel))
			{
				if (ITEM_INSTANCE_INFO.Template.RankupNextItem != 0)
				{
					m_ButtonInteraction.SetButtonActive_RankUp(true);
				}
				m_ButtonInteraction.SetButtonActive_LevelUp(false);
			}
			else
			{
				m_ButtonInteraction.SetButtonActive_RankUp(false);
				m_ButtonInteraction.SetButtonActive_LevelUp(true);
			}
		}

		if( ITEM_INSTANCE_INFO.Template.MAX_ENHANCE == ITEM_INSTANCE_INFO.ITEM_ENHANCE_LEVEL )
		{
			m_ButtonInteraction.SetButtonActive_Enhance(false);
		}else
		{
			m_ButtonInteraction.SetButtonActive_Enhance(true);
		}

		if( ITEM_INSTANCE_INFO.ITEM_LOCK )
		{
			m_ButtonInteraction.SetButtonActive_Sell(false);
			m_ButtonInteraction.SetButtonActive_Resolution(false);
		}else
		{
			m_ButtonInteraction.SetButtonActive_Sell( true );
			m_ButtonInteraction.SetButtonActive_Resolution(true);
		}
	}
	#endregion 
	
	/// <summary>
	/// Fills the material labels with the localized name and tooltip looked up from the item
	/// template, plus the stack count; each label is optional.
	/// </summary>
	void _RefreshMaterial()
	{
		if (m_MaterialTitle != null)
		{
			m_MaterialTitle.text = BaseManager<StringTable>.Instance.GetString(BaseManager<ItemManager>.Instance.GetItemInfo(ITEM_INSTANCE_INFO.Template, eItemInfoDataType.NAME));
		}

		if (m_MaterialCount != null)
		{
			m_MaterialCount.text = ITEM_INSTANCE_INFO.Count.ToString();
		}

		if (m_MaterialDesc != null)
		{
			m_MaterialDesc.text = BaseManager<StringTable>.Instance.GetString(BaseManager<ItemManager>.Instance.GetItemInfo(ITEM_INSTANCE_INFO.Template, eItemInfoDataType.TOOLTIP));
		}
	}

	/// <summary>
	/// Shows the item's own main stat. Weapons show the WEAPON_ATTACK formula result as a float.
	/// Body, head and boots show the ITEM_DEFENCE result truncated to an integer, so 45.8 displays
	/// as 45.
	/// </summary>
	void _RefreshMainStat()
	{
		switch( ITEM_INSTANCE_INFO.Template.ItemSubType )
		{
			case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_WEAPON:
				{
					float value = BaseManager<FormulaTableManager>.Instance.CalcStat( eStatCalcType.WEAPON_ATTACK, ITEM_INSTANCE_INFO.ITEM_GROWTEMPLATE, null );
					// The label key is STRING_ followed by the enum name, which is then looked up
					// in StringTable.
					string LOCALKEY = "STRING_" + eGrowStatusType.ITEM_BASE_DAMAGE.ToString();
					string name = BaseManager<StringTable>.Instance.GetString(LOCALKEY);

					m_MainStatEventHandler.SetStat(name, value, eItemStatStateType.ITEM_STAT_NORMAL, true);
				}
				break;
			case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BODY :
			case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HEAD :
			case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BOOTS :
				{
					float value = BaseManager<FormulaTableManager>.Instance.CalcStat( eStatCalcType.ITEM_DEFENCE, ITEM_INSTANCE_INFO.ITEM_GROWTEMPLATE, null );
					string LOCALKEY = "STRING_" + eGrowStatusType.ITEM_BASE_DEFENSE.ToString();
					string name = BaseManager<StringTable>.Instance.GetString(LOCALKEY);
					
					m_MainStatEventHandler.SetStat(name, (int)value, eItemStatStateType.ITEM_STAT_NORMAL, true);
				}
				break;
			default:
			break;
		}
	}

	/// <summary>
	/// Lists the item's normal-grow stats in template order, combining each one with its level-grow
	/// and reinforce-grow values for the same status type.
	/// </summary>
	void _RefreshSubStat()
	{
		GrowTemplateData defaultGrowData = ITEM_INSTANCE_INFO.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_NORMAL);
		GrowTemplateData reinforceGrowData = ITEM_INSTANCE_INFO.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_REINFORCE);
		GrowTemplateData levelGrowData =  ITEM_INSTANCE_INFO.GetGrowTypeData( eItemGrowType.E_ITEM_GROW_TYPE_LEVEL );

		// Each non-null slot gets _Init before any slot is filled; the fill loop below writes only
		// as many slots as there are shown stats.
		for (int i = 0; i < m_arrSubStatEventHandler.Length; i++)
		{
			if (m_arrSubStatEventHandler[i] == null)
				continue;

			m_arrSubStatEventHandler[i]._Init();
		}

			// nodup을 수정할 경우 스탯의 표시 개수는 nodup 이하의 값이어야 함.
		for (int i = 0, idx = 0; i < defaultGrowData.VALUES.Count && idx < m_arrSubStatEventHandler.Length ; i++)
		{
			stGrowValue growStatus = defaultGrowData.VALUES[i];

			// All three grow tables are queried by the status type of the normal-grow entry, so
			// level and reinforce data only matter for types listed in the normal table.
			float fbaseValue = defaultGrowData.GetValue(growStatus.statusType);
			float freinforceValue = reinforceGrowData.GetValue(growStatus.statusType);
			float fLevelValue = levelGrowData.GetValue(growStatus.statusType);

			// 데미지의 경우 minum이 최대 1 ~ maxnum이 최대 데미지로 결정되는데
			// Minimum_Damage를 이용한 계산(최대값)만 표시한다. <= 기획 스펙
			if (growStatus.statusType == eGrowStatusType.ITEM_BASE_MAX_DAMAGE)
				continue;
			// Minimum damage stands in for the damage pair: its slot shows ATTACK_DAMAGE computed
			// from the normal and reinforce data, and the maximum-damage entry takes no slot. idx
			// advances only when a slot is written, so with VALUES of minimum damage, maximum
			// damage and a third stat, the slots become attack damage and then that third stat.
			if (growStatus.statusType == eGrowStatusType.ITEM_BASE_MIN_DAMAGE)
			{
				float fValue = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.ATTACK_DAMAGE, defaultGrowData, reinforceGrowData);
				string LOCALKEY = "STRING_" + eStatCalcType.ATTACK_DAMAGE.ToString("F");
				
				string name = BaseManager<StringTable>.Instance.GetString(LOCALKEY);

				m_arrSubStatEventHandler[idx].SetStat(name, fValue, eItemStatStateType.ITEM_STAT_NORMAL, true);
				++idx;
			}
			else
			{
				// Reinforce is a percentage bonus on base plus level. Example: base 100, level 20
				// and reinforce 15 give (100 + 20) × 1.15 = 138.
				float fValue = (fbaseValue + fLevelValue) * (1f + freinforceValue * 0.01f);
				string LOCALKEY = "STRING_" + growStatus.statusType.ToString("F");

				string name = BaseManager<StringTable>.Instance.GetString(LOCALKEY);

				// A null slot skips this stat without advancing idx.
				if (m_arrSubStatEventHandler[idx] == null)
					continue;

				m_arrSubStatEventHandler[idx].SetStat(name, fValue, eItemStatStateType.ITEM_STAT_NORMAL, true);
				++idx;
			}
		}
	}

    /// <summary>
    /// Fills one compare widget with the truncated difference between this item's main stat and the
    /// compare item's, using the same formula per sub type as the uncompared version. The delta is
    /// non-negative and the state carries the direction. Example: 152.7 against 140.2 gives 152 −
    /// 140 = 12 with ITEM_STAT_UP; 140.9 against 140.2 gives 0 with ITEM_STAT_NORMAL.
    /// </summary>
    void _RefreshMainStat(ItemInstanceInfo itemInfo, ItemInstanceInfo compareItemInfo, UI_Hero_ItemStat_EventHandler statEventHandler)
    {
        if (statEventHandler == null || itemInfo == null)
        {
            return;
        }
        // With nothing to compare against, the widget gets _Init and nothing else.
        if (compareItemInfo == null)
        {
            statEventHandler._Init();
            return;
        }
        switch (itemInfo.Template.ItemSubType)
        {
            case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_WEAPON:
                {
					// compareStatEventiHandler는 기본 무기의 영향을 받지 않기 때문에 0으로 초기화한다.
					float fDelta = 0;
					float value = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.WEAPON_ATTACK, itemInfo.ITEM_GROWTEMPLATE, null);
					string LOCALKEY = "STRING_" + eGrowStatusType.ITEM_BASE_DAMAGE.ToString();
					string name = BaseManager<StringTable>.Instance.GetString(LOCALKEY);
					eItemStatStateType _EItemStatStateType = eItemStatStateType.ITEM_STAT_NORMAL;


					if (compareItemInfo != null)
					{
						float compareWeaponValue = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.WEAPON_ATTACK, compareItemInfo.ITEM_GROWTEMPLATE, null);

						if ((int)value > (int)compareWeaponValue)
						{
							fDelta = (int)value - (int)compareWeaponValue;
							_EItemStatStateType = eItemStatStateType.ITEM_STAT_UP;
						}
						else if ((int)value < (int)compareWeaponValue)
						{
							fDelta = (int)compareWeaponValue - (int)value;
							_EItemStatStateType = eItemStatStateType.ITEM_STAT_DOWN;
						}
						else
						{
							fDelta = (int)compareWeaponValue - (int)value;
							_EItemStatStateType = eItemStatStateType.ITEM_STAT_NORMAL;
						}
					}
					else
					{
						_EItemStatStateType = eItemStatStateType.ITEM_STAT_UP;
						fDelta = (int)value;
					}

					statEventHandler.SetStat(name, fDelta, _EItemStatStateType, true);
                }
                break;
            case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BODY:
            case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HEAD:
            case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BOOTS:
                {
					float fDelta = 0;
					float value = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.ITEM_DEFENCE, itemInfo.ITEM_GROWTEMPLATE, null);
					string LOCALKEY = "STRING_" + eGrowStatusType.ITEM_BASE_DEFENSE.ToString();
					string name = BaseManager<StringTable>.Instance.GetString(LOCALKEY);
					eItemStatStateType _EItemStatStateType = eItemStatStateType.ITEM_STAT_NORMAL;
					if (compareItemInfo != null)
					{
						float compareTotalHeal = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.ITEM_DEFENCE, compareItemInfo.ITEM_GROWTEMPLATE, null);

						if ((int)value > (int)compareTotalHeal)
						{
							fDelta = (int)value - (int)compareTotalHeal;
							_EItemStatStateType = eItemStatStateType.ITEM_STAT_UP;
						}
						else if ((int)value < (int)compareTotalHeal)
						{
							fDelta = (int)compareTotalHeal - (int)value;
							_EItemStatStateType = eItemStatStateType.ITEM_STAT_DOWN;
						}
						else
						{
							fDelta = (int)compareTotalHeal - (int)value;
							_EItemStatStateType = eItemStatStateType.ITEM_STAT_NORMAL;
						}
					}
					else
					{
						_EItemStatStateType = eItemStatStateType.ITEM_STAT_UP;
						fDelta = (int)value;
					}

					statEventHandler.SetStat(name, fDelta, _EItemStatStateType, true);
                }
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Compare version of the sub-stat list. For each normal-grow stat it computes (base + level) ×
    /// (1 + reinforce%) for both items and shows the absolute difference with an up, down or normal
    /// state.
    /// </summary>
    void _RefreshSubStat(ItemInstanceInfo itemInfo, ItemInstanceInfo compareItemInfo, UI_Hero_ItemStat_EventHandler[] arrSubStat)
    {
		bool bPercent = true;

        if (arrSubStat == null || itemInfo == null)
        {
            return;
        }
        for (int i = 0; i < arrSubStat.Length; i++)
        {
            if (arrSubStat[i] == null)
                continue;
            arrSubStat[i]._Init();
        }
        // Slots already got _Init above, so clearing the compare item leaves them in that state.
        if (compareItemInfo == null)
        {
            return;
        }

        GrowTemplateData defaultGrowData = itemInfo.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_NORMAL);
        GrowTemplateData reinforceGrowData = itemInfo.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_REINFORCE);
		GrowTemplateData levelGrowData = ITEM_INSTANCE_INFO.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_LEVEL);

		GrowTemplateData compareDefaultGrowData = null;
		GrowTemplateData compareReinforceGrowData = null;
		GrowTemplateData compareLevelGrowData = null;
		if (compareItemInfo != null)
		{
			compareDefaultGrowData = compareItemInfo.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_NORMAL);
			compareReinforceGrowData = compareItemInfo.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_REINFORCE);
			compareLevelGrowData = compareItemInfo.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_LEVEL);
		}

        // nodup을 수정할 경우 스탯의 표시 개수는 nodup 이하의 값이어야 함.
		for (int i = 0, idx = 0; i < defaultGrowData.VALUES.Count && idx < arrSubStat.Length; i++)
		{
			stGrowValue growStatus = defaultGrowData.VALUES[i];

			float fbase = defaultGrowData.GetValue(growStatus.statusType);
			float freinforce = reinforceGrowData.GetValue(growStatus.statusType);
			float fLevelValue = levelGrowData.GetValue(growStatus.statusType);
			float fValue = (fbase + fLevelValue) * (1f + freinforce * 0.01f);

			if (growStatus.statusType == eGrowStatusType.ITEM_BASE_MAX_DAMAGE)
				continue;

			float fDelta = 0f;

			string LOCALKEY = "STRING_" + growStatus.statusType.ToString("F");
			eItemStatStateType _eItemStatStateType = eItemStatStateType.ITEM_STAT_NORMAL;

			// 수치가 퍼센테이지인 경우 소수점 한자리까지 비교합니다.
			// 정수인 경우 정수를 비교합니다.
			bool bOptionPercent = growStatus.statusType.ToString().Contains("PER") == bPercent ? true : false;

			// Stats whose type name contains PER are compared after rounding to one decimal; all
			// others are compared after truncation to integers. Example: 12.34 against 12.31
			// rounds to 12.3 on both sides and reads normal. 12.9 against 12.1 truncates to 12 on
			// both sides and also reads normal, with fDelta left at 0.
			if (compareDefaultGrowData != null && compareReinforceGrowData != null)
			{
				float compareBase = compareDefaultGrowData.GetValue(growStatus.statusType);
				float compareReinforce = compareReinforceGrowData.GetValue(growStatus.statusType);
				float compareLevelValue = compareLevelGrowData.GetValue(growStatus.statusType);

				compareBase += compareLevelValue;
				compareBase *= (1f + compareReinforce * 0.01f);

				if (bOptionPercent ? System.Math.Round(fValue, 1) > System.Math.Round(compareBase, 1) : 
					(int)fValue > (int)compareBase)
				{
					_eItemStatStateType = eItemStatStateType.ITEM_STAT_UP;
					// The delta itself is not rounded, so a percent stat of 12.46 against 12.31
					// reads up with a difference of about 0.15.
					fDelta = fValue - compareBase;
				}
				else if (bOptionPercent ? System.Math.Round(fValue, 1) < System.Math.Round(compareBase, 1) : (int)fValue < (int)compareBase)
				{
					_eItemStatStateType = eItemStatStateType.ITEM_STAT_DOWN;
					fDelta = compareBase - fValue;
				}
				else
				{
					_eItemStatStateType = eItemStatStateType.ITEM_STAT_NORMAL;
				}
			}
			else
			{
				_eItemStatStateType = eItemStatStateType.ITEM_STAT_UP;
				fDelta = fValue;
			}

			// A null slot skips this stat without consuming a slot.
			if (arrSubStat[idx] == null)
				continue;

			arrSubStat[idx].SetStat(LOCALKEY, fDelta, _eItemStatStateType, true);
			++idx;
		}
    }

	float _GetDigit_n(float _value, int digit)
	{
		return _value * Mathf.Pow(10, digit);
	}

    /// <summary>
    /// Compare version of the rank options: walks this item's dynamic-1 values slot by slot and
    /// measures each one against the same status type on the compare item.
    /// </summary>
    void _RefreshRankStat(ItemInstanceInfo itemInfo, ItemInstanceInfo compareItemInfo, UI_Hero_ItemStat_EventHandler[] arrRankStat)
    {
		bool bPercent = true;

        if (arrRankStat == null || itemInfo == null)
        {
            return;
        }

        if (compareItemInfo == null)
		{
			for (int i = 0; i < arrRankStat.Length; i++)
			{
				if (arrRankStat[i] == null)
					continue;

				arrRankStat[i]._Init();
			}
			return;
		}

		GrowTemplateData dynamic1GrowData = ITEM_INSTANCE_INFO.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_DYNAMIC_1);
        GrowTemplateData compareDynamic1GrowData = null;
        if (compareItemInfo != null)
        {
            compareDynamic1GrowData = compareItemInfo.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_DYNAMIC_1);
        }

		for (int i = 0; i < arrRankStat.Length ; i++)
		{
			if (arrRankStat[i] == null)
				continue;
			
			arrRankStat[i]._Init();
		}

		if (dynamic1GrowData != null && dynamic1GrowData.VALUES.Count > 0)
		{
			// i and idx advance together, so slot n always shows option n, up to whichever is
			// smaller of the option count and the slot count.
			for (int i = 0, idx = 0; i < dynamic1GrowData.VALUES.Count && idx < arrRankStat.Length; idx++, i++)
			{
				stGrowValue compareValues = dynamic1GrowData.VALUES[i];

				float delta = 0f;
				float value = dynamic1GrowData.GetValue(compareValues.statusType);

				delta = value;
				eItemStatStateType eItemState = eItemStatStateType.ITEM_STAT_NORMAL;
				if (compareDynamic1GrowData == null)
				{
					eItemState = eItemStatStateType.ITEM_STAT_UP;
					delta = value;
				}
				else
				{
					bool bOptionPercent = compareValues.statusType.ToString().Contains("PER") == bPercent ? true : false;
					float compareValue = compareDynamic1GrowData.GetValue(compareValues.statusType);

					// When the compare item's value for this type is 0, the option reads normal
					// with a delta of 0 rather than as an increase.
					if (compareValue == 0)
					{
						eItemState = eItemStatStateType.ITEM_STAT_NORMAL;
						delta = compareValue;
					}
					else if (bOptionPercent ? System.Math.Round(value, 1) > System.Math.Round(compareValue, 1)  : (int)value > (int)compareValue)
					{
						// This uses the same percent-versus-integer rule as the sub stats.
						// Example: 7.0 against 5.5 on a PER stat reads up by 1.5.
						eItemState = eItemStatStateType.ITEM_STAT_UP;
						delta = (value - compareValue);
					}
					else if (bOptionPercent ? System.Math.Round(value, 1) < System.Math.Round(compareValue, 1) : (int)value < (int)compareValue)
					{
						eItemState = eItemStatStateType.ITEM_STAT_DOWN;
						delta = (compareValue - value);
					}
					else
					{
						eItemState = eItemStatStateType.ITEM_STAT_NORMAL;
						delta = (compareValue - value);
					}
				}

				string LOCALKEY = "STRING_" + compareValues.statusType.ToString("F");

				arrRankStat[idx].SetStat(LOCALKEY, delta, eItemState, true);
			}
		}
    }
    /// <summary>
    /// Fills the item's own rank-option slots with raw dynamic-1 values and controls the option
    /// buttons. When options exist, both option buttons are shown. Afterwards, any item whose
    /// template rank is at or below the ITEM_GRADE_OPTION_LIMIT_LEVEL setting has them hidden
    /// again, so that check wins. Example: with a limit of 3, a rank-3 item never shows the option
    /// buttons, while a rank-4 item with options does.
    /// </summary>
    void _RefreshRankStat()
    {
        GrowTemplateData dynamic1GrowData = ITEM_INSTANCE_INFO.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_DYNAMIC_1);
		bool bUseHavana = false;
		// In the Havana-stone window, each option slot also gets a bubble count from
		// BubbleSystemManager for its status type.
		if (PARENT_SELECT_INFO.EquipWindowType == eEquipWindowType.EQUIP_WINDOW_HAVANASTONE)
		{
			bUseHavana = true;
		}

		for (int i = 0; i < m_arrRankStatEventHandler.Length; i++)
		{
			if (m_arrRankStatEventHandler[i] == null)
				continue;

			m_arrRankStatEventHandler[i]._Init();
		}

		if ( dynamic1GrowData != null && dynamic1GrowData.VALUES.Count > 0)
        {
			m_ButtonInteraction.SetButtonActive_OptionChange( true );
			m_ButtonInteraction.SetActive_Option( true );

			for (int i = 0, idx = 0; i < dynamic1GrowData.VALUES.Count && idx < m_arrRankStatEventHandler.Length ; idx++, i++)
			{
				stGrowValue growStatus = dynamic1GrowData.VALUES[i];

				string name = "STRING_" + growStatus.statusType.ToString("F");
				float fValue = dynamic1GrowData.GetValue(growStatus.statusType);
				m_arrRankStatEventHandler[idx].SetStat(name, fValue, eItemStatStateType.ITEM_STAT_NORMAL, true);

				if (bUseHavana)
				{
					int count = BaseManager<BubbleSystemManager>.Instance.GetHavanaOptionBubbleCount(growStatus.statusType);
					m_arrRankStatEventHandler[idx].OnHavanaBubbleCount(count);
				}
			}
		}

		// int.Parse throws when the setting is not an integer string.
		if (ITEM_INSTANCE_INFO.Template.ItemRank <= int.Parse(BaseManager<GameSetting>.Instance.GetGameData(eSettingData.ITEM_GRADE_OPTION_LIMIT_LEVEL)))
		{
			m_ButtonInteraction.SetActive_Option( false );
			m_ButtonInteraction.SetButtonActive_OptionChange(false);
		}
    }
    /// <summary>
    /// Hides every skill widget, then re-enables widgets 0 and 1 only for the skill indices that
    /// GetSkill reports; the structs start as new defaults and are filled by ref.
    /// </summary>
    void _RefreshSkill()
    {
        stItemSkillData skillData1;
        skillData1 = new stItemSkillData();
        stItemSkillData skillData2;
        skillData2 = new stItemSkillData();

        //turn off all skill icons.
        for (int i = 0; i < m_arrItemSkillEventHandler.Length; i++)
        {
            if (m_arrItemSkillEventHandler[i] == null)
                continue;

            m_arrItemSkillEventHandler[i].SelfObject.SetActive(false);
        }

        if (ITEM_INSTANCE_INFO.GetSkill(0, ref skillData1))
        {
            if (m_arrItemSkillEventHandler.Length > 0)
            {
                if (m_arrItemSkillEventHandler[0] != null)
                {
                    m_arrItemSkillEventHandler[0].SelfObject.SetActive(true);
                    m_arrItemSkillEventHandler[0].ITEM_SKILL_DATA = skillData1;
                }
            }
        }

        if (ITEM_INSTANCE_INFO.GetSkill(1, ref skillData2))
        {
            if (m_arrItemSkillEventHandler.Length > 1)
            {
                if (m_arrItemSkillEventHandler[1] != null)
                {
                    m_arrItemSkillEventHandler[1].SelfObject.SetActive(true);
                    m_arrItemSkillEventHandler[1].ITEM_SKILL_DATA = skillData2;
                }
            }
        }
    }
    /// <summary>
    /// Passes the character and the set template to the set widget. Items with no SetID, or whose
    /// set template is not found, return without touching the widget.
    /// </summary>
    void _RefreshSet()
    {
        string setItemId = ITEM_INSTANCE_INFO.Template.SetID;
        if (string.IsNullOrEmpty(setItemId))
        {
            return;
        }
        SetItemTemplate setItemData = BaseManager<SetItemManager>.Instance.GetSetItemTemplate(setItemId);
        if (setItemData == null)
        {
            return;
        }

        if (m_ItemSetEventHandler != null)
        {
            m_ItemSetEventHandler.SetCharacterAndSetItem(CHARACTER_INSTANCE_DATA, setItemData);
        }
    }
    void _RefreshSpecial()
    {
    }
    /// <summary>
    /// Updates the experience bar. At max level the label reads MAX and the bar is full. Otherwise
    /// the label shows ITEM_HAVE_EXP minus the current level's m_Require_Exp, over the next level's
    /// requirement minus the current one. Example: requirements of 100 and 250 with 180 experience
    /// show 80/150.
    /// </summary>
    void _RefreshItemExp()
    {
        if (ITEM_INSTANCE_INFO == null)
            return;
        if (ITEM_INSTANCE_INFO.LEVEL_DATA == null)
            return;

        if (ITEM_INSTANCE_INFO.LEVEL_DATA.IsMaxLevel(ITEM_INSTANCE_INFO.ItemLevel))
        {
            if (m_ItemExpLabel != null)
            {
                m_ItemExpLabel.text = "MAX";
            }
            if (m_ItemExpSprite != null)
            {
                m_ItemExpSprite.fillAmount = 1f;
            }
            return;
        }

        float percent =  ITEM_INSTANCE_INFO.LEVEL_DATA.GetRemainExptoPercent(ITEM_INSTANCE_INFO.ITEM_HAVE_EXP);
        // A missing current-level entry leaves curExp at 0, so the label then counts from zero.
        stItemLevelInfo? curLvData = ITEM_INSTANCE_INFO.LEVEL_DATA.GetItemLevelInfoByLevel(ITEM_INSTANCE_INFO.ItemLevel);
        stItemLevelInfo? nextLvData = ITEM_INSTANCE_INFO.LEVEL_DATA.GetItemLevelInfoByLevel(ITEM_INSTANCE_INFO.ItemLevel + 1);

        float fullExp = 0;
        float curExp = 0;
        if ( nextLvData.HasValue == false )
        {
            fullExp = -1f;
        }else
        {
            fullExp = nextLvData.Value.m_Require_Exp;
        }

        if (curLvData.HasValue)
        {
            curExp = curLvData.Value.m_Require_Exp;
        }

        // A percent of -1 from GetRemainExptoPercent is shown as a full bar.
        if (percent == -1)
        {
            percent = 1f;
        }

            

        if (m_ItemExpLabel != null)
        {
            m_ItemExpLabel.text = (ITEM_INSTANCE_INFO.ITEM_HAVE_EXP - curExp).ToString() + "/" + (fullExp - curExp);
        }
        if (m_ItemExpSprite != null)
        {
            m_ItemExpSprite.fillAmount = percent;
        }
    }

    /// <summary>
    /// Unequipping needs a free inventory slot in the item's RestrictCategory; with none left, the
    /// slot popup is shown and no request is sent.
    /// </summary>
    public void OnClickUnEquip()
    {
        if (CHARACTER_INSTANCE_DATA == null || ITEM_INSTANCE_INFO == null || ITEM_INSTANCE_INFO.Template == null)
            return;

        int remainSlot = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetRemainSlot(ITEM_INSTANCE_INFO.Template.RestrictCategory);
        if (remainSlot < 1)
        {
            BaseManager<UIManager>.Instance.ShowItemSlotPopup();
            return;
        }
        // The reply handler is named by string, so this text must keep matching OnRecvEquipItem.
        BaseManager<NetworkManager>.Instance.SendUnEquipItem(CHARACTER_INSTANCE_DATA, ITEM_INSTANCE_INFO, this, "OnRecvEquipItem");
    }

    public void OnClickEquip()
    {
        if (CHARACTER_INSTANCE_DATA == null || ITEM_INSTANCE_INFO == null)
            return;
        //착용, 탈착 패킷을 보냄.
        BaseManager<NetworkManager>.Instance.SendEquipItem(CHARACTER_INSTANCE_DATA, ITEM_INSTANCE_INFO, this, "OnRecvEquipItem");
    }

    /// <summary>
    /// Handles both equip and unequip replies. Weapons first rebuild the character's passive grow
    /// template. GetPartItem on the item's sub type returns an item when something is now worn
    /// there; that sends a use-item event and the put-on sound to each character object. A null
    /// result sends a detach event for this item with the wear-off sound instead.
    /// </summary>
    void OnRecvEquipItem(object objectData)
    {
        if (ITEM_INSTANCE_INFO.Template.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_WEAPON)
        {
            CHARACTER_INSTANCE_DATA.FACTOR_TABLE.SetMainCharacterViewPassiveGrowTemplate(CHARACTER_INSTANCE_DATA);
        }

        ItemInstanceInfo equipItem = CHARACTER_INSTANCE_DATA.GetPartItem(ITEM_INSTANCE_INFO.Template.ItemSubType);
        HaObject[] arrCharacter = BaseManager<HaObjectManager>.Instance.GetObject(CHARACTER_INSTANCE_DATA);
        if (arrCharacter != null)
        {
            for (int i = 0; i < arrCharacter.Length; i++)
            {
                HaObject curObject = arrCharacter[i];
                if (curObject == null)
                    continue;

                stGetCustomData customData;
                customData = new stGetCustomData();

                // 장착
                if (equipItem != null)
                {
                    customData.Temp_Object1 = equipItem;
                    customData.Temp_Bool1 = true;

                    BaseObject.ThrowObject(curObject, eThrowEventType.E_THROW_EVENT_TYPE_USE_ITEM, customData);
                    // 아이템 착용 사운드
                    HavanaSound.PlaySoundEvent("UI_Sound", UI_Sound_KeyName.Equipment_Put_On.ToString());
                }
                else //해제
                {
                    customData.Temp_Object1 = ITEM_INSTANCE_INFO;

                    BaseObject.ThrowObject(curObject, eThrowEventType.E_THROW_EVENT_TYPE_DETACH_EQUIP_ITEM_BY_INSTANCE, customData);
                    // 아이템 해제 사운드
                    HavanaSound.PlaySoundEvent("UI_Sound", UI_Sound_KeyName.Equipment_Wear_Off.ToString());
                }
            }
        }

        // The UI refresh runs in a coroutine so it can wait for the character models to finish
        // swapping parts.
        StartCoroutine(_RefreshData(arrCharacter));
    }

    /// <summary>
    /// For each character in turn it yields a frame at a time while CompletePartsLoaded stays true.
    /// It then refreshes the hero detail part and page, and closes every window of the parent
    /// selection.
    /// </summary>
    IEnumerator _RefreshData( HaObject[] arrCharacter)
    {
        if (arrCharacter != null)
        {
            //Wait a loading complete.
            for (int i = 0; i < arrCharacter.Length; i++)
            {
                HaObject haObjectCharacter = arrCharacter[i];
                if (haObjectCharacter == null)
                    continue;
                // 켜져있으면 계속 돈다 꺼지면 나간다.
                while (haObjectCharacter.CompletePartsLoaded)
                {
                    yield return null;
                }
            }
        }

        if (UI_HeroDetail_EventHandler.HERO_DETAIL_EVENTHANDLER != null)
            UI_HeroDetail_EventHandler.HERO_DETAIL_EVENTHANDLER.RefreshTargetPart(ITEM_INSTANCE_INFO.Template.ItemSubType);

        //Refresh after finish swap item.
        //장착 해제 후 UI를 갱신해준다.
        if (UI_HeroDetail_EventHandler.HERO_DETAIL_EVENTHANDLER != null)
            UI_HeroDetail_EventHandler.HERO_DETAIL_EVENTHANDLER.Refresh();

        //Hero Item to Item Collection Close
        if (PARENT_SELECT_INFO != null)
            PARENT_SELECT_INFO.CloseAllWindow();
    }

#region 버튼클릭 이벤트.

    /// <summary>
    /// Instantiates the resolution popup with no parent, hands it this panel and the item in
    /// RESOLUTION mode, and registers it as the parent's selected window.
    /// </summary>
    public void OnClickResolution()
    {
        if (m_prefabResolutionPopup == null)
            return;

        GameObject popup = NGUITools.AddChild(null, m_prefabResolutionPopup);
        if (popup != null)
        {
            UI_Hero_Item_Sell_Resolution_EventHandler uiAction = popup.GetComponentInChildren<UI_Hero_Item_Sell_Resolution_EventHandler>();
            if (uiAction != null)
            {
                uiAction.PARENT_EVENTHANDLER = this;
                uiAction.SetItem(ITEM_INSTANCE_INFO, UI_Hero_Item_Sell_Resolution_EventHandler.MODE.RESOLUTION);
            }

            PARENT_SELECT_INFO.SelectedWindow = popup;
        }
    }
    /// <summary>
    /// Same flow as resolution, with the popup in SELL mode.
    /// </summary>
    public void OnClickSell()
    {
        if (m_prefabSellPopup == null)
            return;

        GameObject popup = NGUITools.AddChild(null, m_prefabSellPopup);
        if (popup != null)
        {
            UI_Hero_Item_Sell_Resolution_EventHandler uiAction = popup.GetComponentInChildren<UI_Hero_Item_Sell_Resolution_EventHandler>();
            if (uiAction != null)
            {
                uiAction.PARENT_EVENTHANDLER = this;
                uiAction.SetItem(ITEM_INSTANCE_INFO, UI_Hero_Item_Sell_Resolution_EventHandler.MODE.SELL);
            }

            PARENT_SELECT_INFO.SelectedWindow = popup;
        }
    }

	/// <summary>
	/// Material sale uses its own popup type, which takes only the item.
	/// </summary>
	public void OnClickSellMaterial()
    {
        if (m_prefabSellMaterialPopup == null)
            return;

		GameObject popup = NGUITools.AddChild(null, m_prefabSellMaterialPopup);
        if (popup != null)
        {
			Pf_Ui_Hero_Sell_Material_Message_Popup_EventHandler uiAction = popup.GetComponentInChildren<Pf_Ui_Hero_Sell_Material_Message_Popup_EventHandler>();
            if (uiAction != null)
            {
                uiAction.PARENT_EVENTHANDLER = this;
				uiAction.SetItem(ITEM_INSTANCE_INFO);
            }

            PARENT_SELECT_INFO.SelectedWindow = popup;
        }
    }
    /// <summary>
    /// Opens the shared upgrade popup in E_TYPE_ENHANCE mode with the character and item, and sets
    /// this panel as its parent handler.
    /// </summary>
    public void OnClickEnhance()
    {
        if (m_prefabEnhancePopup == null)
            return;

        GameObject popup = NGUITools.AddChild(null,m_prefabEnhancePopup);
        if( popup != null )
        {
			UI_Hero_Item_UpGrade_EventHandler uiAction = popup.GetComponentInChildren<UI_Hero_Item_UpGrade_EventHandler>();
            if( uiAction != null )
            {
                uiAction.SetItem(CHARACTER_INSTANCE_DATA, ITEM_INSTANCE_INFO, eTypeWindowEvent.E_TYPE_ENHANCE);
                uiAction.ParentHandler = this;
            }

			PARENT_SELECT_INFO.SelectedWindow = popup;
		}
    }
    /// <summary>
    /// Level-up opens only when the item has level data and is below its max level.
    /// </summary>
    public void OnclickLevelUp()
    {
        if (m_prefabLevelUpPopup == null)
            return;

		if (ITEM_INSTANCE_INFO.LEVEL_DATA == null)
			return;

		if (ITEM_INSTANCE_INFO.LEVEL_DATA.IsMaxLevel(ITEM_INSTANCE_INFO.ItemLevel))
			return;


		GameObject popup = NGUITools.AddChild(null, m_prefabLevelUpPopup);
        if (popup != null)
        {
			UI_Hero_Item_UpGrade_EventHandler uiAction = popup.GetComponentInChildren<UI_Hero_Item_UpGrade_EventHandler>();
            if (uiAction != null)
            {
				uiAction.SetItem(CHARACTER_INSTANCE_DATA, ITEM_INSTANCE_INFO, eTypeWindowEvent.E_TYPE_LEVELUP);
				uiAction.ParentHandler = this;
			}

			PARENT_SELECT_INFO.SelectedWindow = popup;
		}
	}

    /// <summary>
    /// Same guards as level-up; only the window event type passed to the popup differs.
    /// </summary>
    public void OnClickMasterLevelUp()
    {
        if (m_prefabLevelUpPopup == null)
            return;

        if (ITEM_INSTANCE_INFO.LEVEL_DATA == null)
            return;

        if (ITEM_INSTANCE_INFO.LEVEL_DATA.IsMaxLevel(ITEM_INSTANCE_INFO.ItemLevel))
            return;


        GameObject popup = NGUITools.AddChild(null, m_prefabLevelUpPopup);
        if (popup != null)
        {
            UI_Hero_Item_UpGrade_EventHandler uiAction = popup.GetComponentInChildren<UI_Hero_Item_UpGrade_EventHandler>();
            if (uiAction != null)
            {
                uiAction.SetItem(CHARACTER_INSTANCE_DATA, ITEM_INSTANCE_INFO, eTypeWindowEvent.E_TYPE_MASTER_EQUIP_LEVELUP);
                uiAction.ParentHandler = this;
            }

            PARENT_SELECT_INFO.SelectedWindow = popup;
        }
    }

    /// <summary>
    /// Rank-up requires level data, max level and a non-null SimulateRankUp result. The simulated
    /// item serves only as that check; the popup receives the current item.
    /// </summary>
    public void OnClickRankUp()
    {
        // 랭크업을 할 수 없는 아이템인 경우.
        if (ITEM_INSTANCE_INFO == null || ITEM_INSTANCE_INFO.LEVEL_DATA == null)
            return;

        // 레벨업을 할 수 있는 아이템인 경우 리미트를 찍지 못하게 막음.
        if (!ITEM_INSTANCE_INFO.LEVEL_DATA.IsMaxLevel(ITEM_INSTANCE_INFO.ItemLevel))
            return;

        ItemInstanceInfo rankupItemInstance_Simulate = ITEM_INSTANCE_INFO.SimulateRankUp();
        if (rankupItemInstance_Simulate == null)
            return;

        if (m_prefabRankUpPopup == null)
            return;

		GameObject popup = NGUITools.AddChild(null, m_prefabRankUpPopup);
        if (popup != null)
        {
            UI_Hero_Item_UpGrade_EventHandler uiAction = popup.GetComponentInChildren<UI_Hero_Item_UpGrade_EventHandler>();
            if (uiAction != null)
            {
                uiAction.SetItem(CHARACTER_INSTANCE_DATA, ITEM_INSTANCE_INFO, eTypeWindowEvent.E_TYPE_RANKUP);
                uiAction.ParentHandler = this;
            }

            PARENT_SELECT_INFO.SelectedWindow = popup;
        }
    }

    /// <summary>
    /// Same checks as OnClickRankUp, but the popup opens in master-equip rank-up mode.
    /// </summary>
    public void OnClickMasterEquipRankUp()
    {
        // 랭크업을 할 수 없는 아이템인 경우.
        if (ITEM_INSTANCE_INFO == null || ITEM_INSTANCE_INFO.LEVEL_DATA == null)
            return;

        // 레벨업을 할 수 있는 아이템인 경우 리미트를 찍지 못하게 막음.
        if (!ITEM_INSTANCE_INFO.LEVEL_DATA.IsMaxLevel(ITEM_INSTANCE_INFO.ItemLevel))
            return;

        ItemInstanceInfo rankupItemInstance_Simulate = ITEM_INSTANCE_INFO.SimulateRankUp();
        if (rankupItemInstance_Simulate == null)
            return;

        if (m_prefabRankUpPopup == null)
            return;

        GameObject popup = NGUITools.AddChild(null, m_prefabRankUpPopup);
        if (popup != null)
        {
            UI_Hero_Item_UpGrade_EventHandler uiAction = popup.GetComponentInChildren<UI_Hero_Item_UpGrade_EventHandler>();
            if (uiAction != null)
            {
                uiAction.SetItem(CHARACTER_INSTANCE_DATA, ITEM_INSTANCE_INFO, eTypeWindowEvent.E_TYPE_MASTER_EQUIP_RANKUP);
                uiAction.ParentHandler = this;
            }

            PARENT_SELECT_INFO.SelectedWindow = popup;
        }
    }
    /// <summary>
    /// Option popups are created through PopupManager and are not registered with
    /// PARENT_SELECT_INFO. Completion calls back by name to OnRecvRankOptionChange, which rebuilds
    /// the panel.
    /// </summary>
    public void OnclickRankOptionChange()
    {
        if (m_prefabRankOptionChangePopup == null)
            return;

        GameObject popup = BaseManager<PopupManager>.Instance.MakePopupObject(m_prefabRankOptionChangePopup);
        if (popup != null)
        {
            UI_Hero_RankOptionChange_EventHandler uiAction = popup.GetComponentInChildren<UI_Hero_RankOptionChange_EventHandler>();
            if (uiAction != null)
            {
                uiAction.SetItem(CHARACTER_INSTANCE_DATA, ITEM_INSTANCE_INFO);
                uiAction.SetCompleteCallback(this, "OnRecvRankOptionChange");
            }
        }
    }
    /// <summary>
    /// Completion returns by name to OnRecvOptionStatChange, which calls Refresh.
    /// </summary>
    public void OnClickOptionStatChange()
    {
        if (m_prefabOptionChangePopup == null)
            return;

        GameObject popup = BaseManager<PopupManager>.Instance.MakePopupObject(m_prefabOptionChangePopup);
        if (popup != null)
        {
            UI_Hero_OptionStatChange_EventHandler uiAction = popup.GetComponentInChildren<UI_Hero_OptionStatChange_EventHandler>();
            if (uiAction != null)
            {
                uiAction.SetItem(CHARACTER_INSTANCE_DATA, ITEM_INSTANCE_INFO);
                uiAction.SetCompleteCallback(this, "OnRecvOptionStatChange");
            }
        }
    }

	/// <summary>
	/// 나가기 버튼
	/// </summary>
	public void OnClickExit()
	{
		// Refreshes the hero detail part for this item's sub type and the equip page, then closes
		// only this panel and refreshes the parent's main item and master item view.
		if (UI_HeroDetail_EventHandler.HERO_DETAIL_EVENTHANDLER != null)
			UI_HeroDetail_EventHandler.HERO_DETAIL_EVENTHANDLER.RefreshTargetPart(ITEM_INSTANCE_INFO.Template.ItemSubType);

		if (UI_HeroDetail_EventHandler.HERO_DETAIL_EVENTHANDLER != null)
			UI_HeroDetail_EventHandler.HERO_DETAIL_EVENTHANDLER.RefreshEquipPage();

		if (PARENT_SELECT_INFO != null)
		{
			PARENT_SELECT_INFO.CloseWindow(this);
			PARENT_SELECT_INFO.RefreshMainItem();
			PARENT_SELECT_INFO.ShowMasterItemRefresh();
		}
	}

	/// <summary>
	/// Same as OnClickExit, but closes every window of the parent instead of just this one.
	/// </summary>
	public void OnClickAllExit()
	{
		if (UI_HeroDetail_EventHandler.HERO_DETAIL_EVENTHANDLER != null)
			UI_HeroDetail_EventHandler.HERO_DETAIL_EVENTHANDLER.RefreshTargetPart(ITEM_INSTANCE_INFO.Template.ItemSubType);

		if (UI_HeroDetail_EventHandler.HERO_DETAIL_EVENTHANDLER != null)
			UI_HeroDetail_EventHandler.HERO_DETAIL_EVENTHANDLER.RefreshEquipPage();

		if (PARENT_SELECT_INFO != null)
		{
			PARENT_SELECT_INFO.CloseAllWindow();
			PARENT_SELECT_INFO.RefreshMainItem();
			PARENT_SELECT_INFO.ShowMasterItemRefresh();
		}
	}

    void OnRecvOptionStatChange(object objectData)
    {
        // 아이템 옵션 변경
        Refresh();
    }

	void OnRecvRankOptionChange(object objectData)
	{
		// 아이템 등급 옵션 변경
		Refresh();
	}
#endregion 버튼클릭 이벤트 끝.

	/// <summary>
	/// The lock flag is flipped locally before the request is sent, and the reply handler reads
	/// that flipped value to update the visuals.
	/// </summary>
	public void OnClickLock()
	{
		if (m_ItemInstanceInfo == null)
			return;

		m_ItemInstanceInfo.ITEM_LOCK = !m_ItemInstanceInfo.ITEM_LOCK;

		BaseManager<NetworkManager>.Instance.SendChangeLockItem(m_CharacterInstanceData, m_ItemInstanceInfo, this, "OnReciveOnItemLock");
	}

	/// <summary>
	/// Shows or hides both lock objects from ITEM_LOCK and refreshes the parent's left and right
	/// items so their icons match. It then re-runs _RefreshButton so sell and resolution follow the
	/// new lock state.
	/// </summary>
	void OnReciveOnItemLock(object objectData)
	{
		if (m_ItemInstanceInfo == null)
			return;

		bool bLock = m_ItemInstanceInfo.ITEM_LOCK;

		if (m_LockobjectMini != null)
			m_LockobjectMini.SetActive(bLock);

		if (m_LockObject)
			m_LockObject.SetActive(bLock);

		// 우측에 선택되어있는 아이템이 갱신된 경우.
		if (PARENT_SELECT_INFO.RightItem != null)
			PARENT_SELECT_INFO.RightItem.Refresh();
		// 좌측에 선택되어있는 아이템이 갱신된 경우.
		if (PARENT_SELECT_INFO.LeftItem != null)
			PARENT_SELECT_INFO.LeftItem.Refresh();

		_RefreshButton();

		if (m_LockToggle != null)
		{
			bool bLock2 = m_ItemInstanceInfo.ITEM_LOCK;
			if (m_LockObject != null)
			{
				m_LockObject.SetActive(bLock2);

				if (PARENT_SELECT_INFO.RightItem != null)
					PARENT_SELECT_INFO.RightItem.Refresh();
				if (PARENT_SELECT_INFO.LeftItem != null)
					PARENT_SELECT_INFO.LeftItem.Refresh();

				_RefreshButton();
			}
		}
	}

    public void OnClickMasterEquipExit()
    {

    }
	#endregion funcions


	#region 재료 display

	/// <summary>
	/// Material labels filled by _RefreshMaterial on every Refresh; each may be left unassigned.
	/// </summary>
	[SerializeField]
	UILabel	m_MaterialTitle;

	[SerializeField]
	UILabel	m_MaterialCount;

	[SerializeField]
	UILabel	m_MaterialDesc;

	#endregion
}
