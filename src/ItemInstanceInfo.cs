/*
 * Holds the state of one item instance, caches the item template and the level and enhance tables
 * it uses, and builds its final stats. Each persisted setter calls SetModifier(true) only when the
 * value changes, which also raises FreshData. Stats sit in seven grow sets, one per eItemGrowType.
 * RefreshTotalStat sums them into one derived total, then scales that total by the reinforce
 * percentages. ToDictionary and Parse turn the instance into a JSON dictionary and back, and Parse
 * assigns keys in a set order so that derived sets rebuild from the parsed values. The Simulate
 * methods run an enhance, level-up or rank-up on a fresh copy and leave this instance untouched.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

[System.Serializable]
public class ItemInstanceInfo : BaseData
{
	/// <summary>
	/// Cached template that is not serialized; the Template getter and the TemplateID setter fill
	/// it from ItemManager using m_ItemTemplateID.
	/// </summary>
	[System.NonSerialized]
	BaseItemTemplate	m_ItemTemplate;

	[SerializeField]
	int					m_ItemTemplateID;				//템플릿 ID

	/// <summary>
	/// Starts at 1, so a new instance counts as a single item until Count or Parse changes it.
	/// </summary>
	[SerializeField]
	int					m_nItemCount		= 1;		//개수

	[SerializeField]
	eItemInstanceState	m_InstanceState;				//상태

	[SerializeField]
	eItemPositionType	m_ItemPositionType;

	//레벨
	[SerializeField]
	int					m_nItemLevel;					//아이템 레벨

	[SerializeField]
	long				m_lHaveExp;						//보유 아이템 경험치

	/// <summary>
	/// Level table that is not serialized; LEVEL_DATA assigns it, and m_nItemLevel is recomputed
	/// from m_lHaveExp through it.
	/// </summary>
	[System.NonSerialized]
	ItemLevelData		m_LevelData;

	//강화
	[SerializeField]
	int					m_nEnhanceExp;
	[SerializeField]
	int					m_nEnhanceLevel;
	[SerializeField]
	int					m_nExEnhanceLevel;

	[SerializeField]
	long				m_lInitTime;					//생성시간	
	[SerializeField]
	long				m_lRecoveryTime;				//마지막 복구시간
	[SerializeField]
	int					m_nRecoveryCount;				//마지막 복구횟수

	[SerializeField]
	long				m_lExpireTime;					//사용기간


	/// <summary>
	/// Set by SetModifier and read by IsModifier; because it is NonSerialized, it is lost on
	/// serialization.
	/// </summary>
	[System.NonSerialized]
	bool				m_bModifier;
	/// <summary>
	/// This flag and m_bAutoFilter change only through their plain properties, do not mark the item
	/// modified, and are left out of ToDictionary.
	/// </summary>
	[System.NonSerialized]
	bool				m_bMaterialSelected;			
	[System.NonSerialized]
	bool				m_bAutoFilter;

	/// <summary>
	/// GetGrowTypeData picks one of these sets by eItemGrowType; RefreshTotalStat adds all of them
	/// except the reinforce set into m_ItemTotalGrowTemplate.
	/// </summary>
	[SerializeField]
	GrowTemplateData	m_ItemGrowTemplate = new GrowTemplateData();
	[SerializeField]
	GrowTemplateData	m_ItemGrowTemplateDynamic1 = new GrowTemplateData();
	[SerializeField]
	GrowTemplateData	m_ItemGrowTemplateDynamic2 = new GrowTemplateData();
	[SerializeField]
	GrowTemplateData	m_ItemGrowTemplateDynamic3 = new GrowTemplateData();
	[SerializeField]
	GrowTemplateData	m_ItemGrowTemplateDynamic4 = new GrowTemplateData();
	
	/// <summary>
	/// Values here act as percentage rates, not flat stats: RefreshTotalStat and
	/// MakeVirtualStat_Level_Reinforce multiply totals by (1 + value * 0.01).
	/// </summary>
	[SerializeField]
	GrowTemplateData	m_ItemGrowTemplateReinforce = new GrowTemplateData();

	[SerializeField]
	GrowTemplateData	m_ItemGrowTemplateLevel = new GrowTemplateData();	
	
	/// <summary>
	/// Derived total that is not serialized; ITEM_GROWTEMPLATE creates it on demand and
	/// RefreshTotalStat rebuilds it.
	/// </summary>
	[System.NonSerialized]
	GrowTemplateData	m_ItemTotalGrowTemplate;

	/// <summary>
	/// Entries are SKILL_ID and SKILL_LEVEL pairs, packed as "id#level" strings under the SKILL
	/// key.
	/// </summary>
	[SerializeField]
	List<stItemSkillData>	m_listItemSkill = new List<stItemSkillData>();

	//강화
	[System.NonSerialized]
	ItemEnhanceData		m_EnhanceData;
	
	[SerializeField]
	bool				m_bItemLock;					//템 잠김 여부

	[SerializeField]
	int					m_nRuneSlot;

    public ItemInstanceInfo()
	{
	}

	/// <summary>
	/// Fields become null rather than empty, so after this GetGrowTypeData returns null for every
	/// grow type and the null checks in the grow methods skip those sets.
	/// </summary>
	public override void ClearData()
	{
		m_ItemTemplate = null;
		m_LevelData = null;
		m_EnhanceData = null;

		if(m_listItemSkill != null) { m_listItemSkill.Clear(); m_listItemSkill = null; }
		if(m_ItemGrowTemplate != null) { m_ItemGrowTemplate.ClearData(); m_ItemGrowTemplate = null; }
		if(m_ItemGrowTemplateDynamic1 != null) { m_ItemGrowTemplateDynamic1.ClearData(); m_ItemGrowTemplateDynamic1 = null; }
		if(m_ItemGrowTemplateDynamic2 != null) { m_ItemGrowTemplateDynamic2.ClearData(); m_ItemGrowTemplateDynamic2 = null; }
		if(m_ItemGrowTemplateDynamic3 != null) { m_ItemGrowTemplateDynamic3.ClearData(); m_ItemGrowTemplateDynamic3 = null; }
		if(m_ItemGrowTemplateDynamic4 != null) { m_ItemGrowTemplateDynamic4.ClearData(); m_ItemGrowTemplateDynamic4 = null; }

		if(m_ItemGrowTemplateReinforce != null) { m_ItemGrowTemplateReinforce.ClearData(); m_ItemGrowTemplateReinforce = null; }
		if(m_ItemGrowTemplateLevel != null) { m_ItemGrowTemplateLevel.ClearData(); m_ItemGrowTemplateLevel = null; }
		if(m_ItemTotalGrowTemplate != null) { m_ItemTotalGrowTemplate.ClearData(); m_ItemTotalGrowTemplate = null; }
	}

	#region accessor

	/// <summary>
	/// Changing the ID reloads the cached template at once, so Template, IS_COSTUME and the
	/// Announce checks use the new template; setting the same ID does nothing.
	/// </summary>
	public int TemplateID
	{
		get
		{
			return m_ItemTemplateID;
		}
		set
		{
			if (m_ItemTemplateID != value)
			{
				m_ItemTemplateID = value;
				// ItemManager looks up the template here; an unknown ID leaves the cache null, and
				// the Template getter retries that lookup on its next read.
				m_ItemTemplate = BaseManager<ItemManager>.Instance.GetItemTemplate(m_ItemTemplateID);				
				SetModifier(true);
			}
		}
	}

	/// <summary>
	/// m_UUID belongs to BaseData; this override only adds the change check and the modified flag.
	/// </summary>
	public override string UUID
	{
		get
		{
			return m_UUID;
		}
		set
		{
			if (m_UUID != value)
			{
				m_UUID = value;
				SetModifier(true);
			}
		}
	}

	public int Count
	{
		get
		{
			return m_nItemCount;
		}
		set
		{
			if (m_nItemCount != value)
			{
				m_nItemCount = value;
				SetModifier(true);
			}
		}
	}

	public eItemInstanceState ItemState
	{
		get
		{
			return m_InstanceState;
		}
		set
		{
			if (m_InstanceState != value)
			{
				m_InstanceState = value;
				SetModifier(true);
			}
		}
	}

	/// <summary>
	/// The setter compares before marking modified but recomputes the level on every assignment.
	/// </summary>
	public long ITEM_HAVE_EXP
	{
		get
		{
			return m_lHaveExp;
		}
		set
		{
			if(m_lHaveExp != value)
			{
				m_lHaveExp = value;
				SetModifier(true);
			}
			// Because this runs even when the exp is unchanged, assigning the same exp again
			// brings m_nItemLevel in line with the current LEVEL_DATA; the level grow set is not
			// rebuilt here.
			if(LEVEL_DATA != null)
			{
				m_nItemLevel = LEVEL_DATA.GetLevel(m_lHaveExp);
			}
		}
	}	

	public int ITEM_ENHANCE_LEVEL
	{
		get
		{
			return m_nEnhanceLevel;
		}
		set
		{
			if(m_nEnhanceLevel != value)
			{
				m_nEnhanceLevel = value;
				SetModifier(true);
			}
		}
	}

	public int ITEM_EX_ENHANCE_LEVEL
	{
		get
		{
			return m_nExEnhanceLevel;
		}
		set
		{
			if(m_nExEnhanceLevel != value)
			{
				m_nExEnhanceLevel = value;
				SetModifier(true);
			}
		}
	}

	public bool ITEM_LOCK
	{
		get
		{
			return m_bItemLock;
		}
		set
		{
			if(m_bItemLock != value)
			{
				m_bItemLock = value;
				SetModifier(true);
			}
		}
	}

	public int RUNE_SLOT
	{
		get
		{
			return m_nRuneSlot;
		}
		set
		{
			if(m_nRuneSlot != value)
			{
				m_nRuneSlot = value;
				SetModifier(true);
			}
		}
	}
	
	//생성시간. 초단위. 제작된 시간
	public System.Int64 INIT_TIME
	{
		get
		{
			return m_lInitTime;
		}
		set
		{
			if(m_lInitTime != value)
			{
				m_lInitTime = value;
				SetModifier(true);
			}
		}
	}

	//마지막 회복시간. 
	public System.Int64 RECOVERY_TIME
	{
		get
		{
			return m_lRecoveryTime;
		}
		set
		{
			if (m_lRecoveryTime != value)
			{
				m_lRecoveryTime = value;
				SetModifier(true);
			}
		}
	}

	//마지막 회복횟수
	public int RECOVERY_COUNT
	{
		get
		{
			return m_nRecoveryCount;
		}
		set
		{
			if (m_nRecoveryCount != value)
			{
				m_nRecoveryCount = value;
				SetModifier(true);
			}
		}
	}

	//사용기간
	public long EXPIRE_TIME
	{
		get
		{
			return m_lExpireTime;
		}
		set
		{
			if(m_lExpireTime != value)
			{
				m_lExpireTime = value;
				SetModifier(true);
			}
		}
	}

	/// <summary>
	/// All four checks must pass: the type is equip, the sub type is costume, the template is a
	/// CostumeItemTemplate, and its replace sub type list has at least one entry.
	/// </summary>
	public bool IS_COSTUME
	{
		get
		{
			if(Template == null) return false;
			
			if(Template.ItemType != eItemTypeData.E_ITEM_TYPE_EQUIP || Template.ItemSubType != eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_COSTUME)
				return false;

			CostumeItemTemplate	cTemplate = Template as CostumeItemTemplate;
			if(cTemplate == null)
				return false;

			if(cTemplate.LIST_REPLACE_SUB_TYPE == null || cTemplate.LIST_REPLACE_SUB_TYPE.Count == 0)
				return false;

			return true;
		}
	}
	#endregion

	/// <summary>
	/// Passing false clears only m_bModifier; FreshData stays as it is, because it is set here and
	/// never cleared here.
	/// </summary>
	public void SetModifier(bool bModifier)
	{
		m_bModifier = bModifier;
		if (bModifier)
		{
			FreshData = true;
		}
	}

	public bool IsModifier()
	{
		return m_bModifier;
	}

	/// <summary>
	/// The getter returns the cached level; the setter works through experience, so it does nothing
	/// while LEVEL_DATA is null and does not rebuild the level grow set.
	/// </summary>
	public int ItemLevel
	{
		get { return m_nItemLevel; }
		set 
		{ 
			if(LEVEL_DATA != null)
			{
				// The requested level is capped at the table's maximum before its required exp is
				// looked up. For example, with a maximum of 30, a request for 40 stores the exp
				// needed for level 30, and any negative requirement becomes 0.
				long lNeedExp = LEVEL_DATA.GetRequireExpByLevel(System.Math.Min(value, LEVEL_DATA.GetMaxLevel()));
				ITEM_HAVE_EXP = System.Math.Max(lNeedExp, 0);
			}
		}
	}

	/// <summary>
	/// Transient UI state: unlike the persisted properties, setting it does not call SetModifier.
	/// </summary>
	public bool AUTO_FILTER
	{
		get
		{
			return m_bAutoFilter;
		}
		set
		{
			m_bAutoFilter = value;
		}
	}

	public bool MATERIAL_SELECTED
	{
		get
		{
			return m_bMaterialSelected;
		}
		set
		{
			m_bMaterialSelected = value;
		}
	}

	/// <summary>
	/// Assigning a position type does not mark the item modified, and ToDictionary does not write
	/// it.
	/// </summary>
	public eItemPositionType POSITION_TYPE
	{
		get
		{
			return m_ItemPositionType;
		}
		set
		{
			m_ItemPositionType = value;
		}
	}

	/// <summary>
	/// Reads lazily reload the template whenever the cache is null. Assignments go through
	/// TemplateID, so a null template stores ID 0 and a non-null one stores its ItemTemplateID.
	/// </summary>
	public BaseItemTemplate Template
	{
		get
		{
			if(m_ItemTemplate == null)
			{
				m_ItemTemplate = BaseManager<ItemManager>.Instance.GetItemTemplate(m_ItemTemplateID);
			}
			
			return m_ItemTemplate;
		}
		set
		{
			if(value == null)
			{
				TemplateID = 0;
			}
			else
			{
				TemplateID = value.ItemTemplateID;
			}
		}
	}

	/// <summary>
	/// Creates the total set on first access so that RefreshTotalStat can call InitValue on it
	/// without a null check.
	/// </summary>
	public GrowTemplateData ITEM_GROWTEMPLATE
	{
		get
		{
			if(m_ItemTotalGrowTemplate == null)
			{
				m_ItemTotalGrowTemplate = new GrowTemplateData();
			}
			
			return m_ItemTotalGrowTemplate;
		}
	}

	/// <summary>
	/// Assigning rebuilds the reinforce set from the current ITEM_ENHANCE_LEVEL, so set the enhance
	/// level first; a null value leaves the reinforce set as it was.
	/// </summary>
	public ItemEnhanceData ENHANCE_DATA
	{
		get
		{
			return m_EnhanceData;
		}
		set
		{
			m_EnhanceData = value;
			RefreshEnhanceGrowTemplate();
			SetModifier(true);
		}
	}

	/// <summary>
	/// Assigning recomputes m_nItemLevel from the stored exp, then rebuilds the level grow set from
	/// level 1 up to that level; a null table skips both steps but still marks the item modified.
	/// </summary>
	public ItemLevelData LEVEL_DATA
	{
		get
		{
			return m_LevelData;
		}
		set
		{
			m_LevelData = value;
			if(m_LevelData != null)
			{
				m_nItemLevel = m_LevelData.GetLevel(m_lHaveExp);
			}
			RefreshItemLevelGrowTemplate();
			SetModifier(true);
		}
	}	

	/// <summary>
	/// Any value outside the seven listed grow types returns null, and callers treat null as "no
	/// such set".
	/// </summary>
	public GrowTemplateData GetGrowTypeData(eItemGrowType itemGrowType)
	{
		GrowTemplateData growTemplateData = null;

		switch(itemGrowType)
		{
		case eItemGrowType.E_ITEM_GROW_TYPE_NORMAL:
			growTemplateData = m_ItemGrowTemplate;
			break;
		case eItemGrowType.E_ITEM_GROW_TYPE_DYNAMIC_1:
			growTemplateData = m_ItemGrowTemplateDynamic1;
			break;
		case eItemGrowType.E_ITEM_GROW_TYPE_DYNAMIC_2:
			growTemplateData = m_ItemGrowTemplateDynamic2;
			break;
		case eItemGrowType.E_ITEM_GROW_TYPE_DYNAMIC_3:
			growTemplateData = m_ItemGrowTemplateDynamic3;
			break;
		case eItemGrowType.E_ITEM_GROW_TYPE_DYNAMIC_4:
			growTemplateData = m_ItemGrowTemplateDynamic4;
			break;
		case eItemGrowType.E_ITEM_GROW_TYPE_REINFORCE:
			growTemplateData = m_ItemGrowTemplateReinforce;
			break;
		case eItemGrowType.E_ITEM_GROW_TYPE_LEVEL:
			growTemplateData = m_ItemGrowTemplateLevel;
			break;
		default:
			break;
		}

		return growTemplateData;
	}

	//장비 아이템의 능력치를 복사 ex)드롭상점, 확률향상
	public void CopyGrowData(ItemInstanceInfo srcItemInfo)
	{
        // For every grow type from 0 to LEVEL, this set is cleared and refilled with the source
        // item's values, so the result mirrors the source set by set; the total is rebuilt
        // afterward.
        GrowTemplateData myGrowData = null;
        GrowTemplateData srcGrowData = null;
		stGrowValue sgrowValue;
		for(int i = 0; i <=(int)eItemGrowType.E_ITEM_GROW_TYPE_LEVEL; i++)
		{
			myGrowData = GetGrowTypeData( (eItemGrowType)i );
			srcGrowData = srcItemInfo.GetGrowTypeData( (eItemGrowType)i );
			// Clearing before adding keeps values this item had that the source lacks from
			// surviving the copy.
			myGrowData.InitValue();
			for(int j = 0; j < srcGrowData.VALUES.Count; j++)
			{
				sgrowValue = srcGrowData.VALUES[j];
				//널 테스팅 불필요, 서버상에서 잘못된 복사는 없다.
				myGrowData.AddValue(sgrowValue);
			}
		}
		RefreshTotalStat();
	}

	//복한 능력치 변경
	public void ChangeEqualGrowData(ItemInstanceInfo srcItemInfo)
	{
		// Only takes effect when the source item's template is an EquipItemTemplate; otherwise the
		// method returns before any set or the total is touched.
		GrowTemplateData growData = null;
		EquipItemTemplate srcItemInfoTemplate = srcItemInfo.Template as EquipItemTemplate;
		if (srcItemInfoTemplate == null) return;

		for (int i = 0; i <= (int)eItemGrowType.E_ITEM_GROW_TYPE_LEVEL; i++)
		{
			growData = GetGrowTypeData((eItemGrowType)i);
			// The source's dynamic options are read again for each grow type; each option is
			// compared with every stat already in this item's set.
			List<stDynamicAbilityInfo> allDynamicOption = srcItemInfoTemplate.GetAllDynamicOption();
			for (int j = 0; j < growData.VALUES.Count; j++)
			{
				stGrowValue sgrowValue = growData.VALUES[j];

				for (int k = 0; k < allDynamicOption.Count; k++)
				{
					stDynamicAbilityInfo sDynamicAbilityInfo = allDynamicOption[k];

					int nType = 0;
					// GetCalcAbility turns an ability index into a value and writes its status
					// type into nType; the RANDOM mode is passed through unchanged.
					float fAbilityValue = BaseManager<ItemManager>.Instance.GetCalcAbility(sDynamicAbilityInfo.nAbilityIndex, out nType, eGetAbilityMode.RANDOM);

					// Only stats this item already has are overwritten, and when several options
					// share a type, the last matching option's value wins.
					if ((int)sgrowValue.statusType == nType)
					{
						growData.SetValue(sgrowValue.statusType, fAbilityValue);
					}
				}
			}
		}

		RefreshTotalStat();
	}	

	//스킬 목록 지우기
	public void ClearSkill()
	{
		// Removes all skills from the list but keeps the list object, so the list is emptied
		// rather than set to null.
		m_listItemSkill.Clear();
	}

	//스킬 추가하기
	public void	AddSkill(string skill_ID, int nSkillLevel)
	{
		// A null or empty skill ID is ignored; duplicate IDs are not checked and each is added as
		// its own entry.
		if(string.IsNullOrEmpty(skill_ID) == true)	return;

		stItemSkillData			itemSkillData;

		itemSkillData			= new stItemSkillData();
		itemSkillData.SKILL_ID	= skill_ID;
		itemSkillData.SKILL_LEVEL	= nSkillLevel;

		m_listItemSkill.Add(itemSkillData);
	}

	//아이템에 붙어 있는 스킬이 있는지?
	public bool	HasSkill()
	{
		// A null list and an empty list both count as having no skills.
		if(m_listItemSkill == null || m_listItemSkill.Count == 0)
		{
			return false;
		}
		return true;
	}

	//아이템에 붙어있는 스킬이 몇개나?
	public int GetSkillCount()
	{
		if(m_listItemSkill == null)
		{
			return 0;
		}
		return m_listItemSkill.Count;
	}

	//아이템에 붙어 있는 스킬이 있는지?
	public bool GetSkill(int nIndex, ref stItemSkillData itemSkillData)
	{
		// An index at or past Count returns false and leaves itemSkillData as the caller passed
		// it.
		if(m_listItemSkill.Count <= nIndex)
		{
			return false;
		}

		itemSkillData = m_listItemSkill[nIndex];
		return true;
	}

	#region grow

	/// <summary>
	/// Walks every integer from 0 to E_ITEM_GROW_TYPE_LEVEL; InitGrow skips any value that has no
	/// matching set.
	/// </summary>
	public void InitAllGrow()
	{
		for(int i = 0; i <=(int)eItemGrowType.E_ITEM_GROW_TYPE_LEVEL; i++)
		{
			InitGrow((eItemGrowType)i);
		}
	}

	/// <summary>
	/// Clears one set and marks the item modified, but does not rebuild the total; call
	/// RefreshTotalStat when the total is needed.
	/// </summary>
	public void InitGrow(eItemGrowType itemGrowType)
	{
		GrowTemplateData growTemplateData = GetGrowTypeData(itemGrowType);
		if(growTemplateData == null) return;

		growTemplateData.InitValue();
		SetModifier(true);
	}

	/// <summary>
	/// Adds fValue to the stat's current value in one grow set. For example, a NORMAL value of 10
	/// with fValue 5 becomes 15. The total is not refreshed here.
	/// </summary>
	public void AddStat (eItemGrowType itemGrowType, int nType, float fValue)
	{
		//한 세팅에서만 하기
		GrowTemplateData	growTemplateData = GetGrowTypeData(itemGrowType);
		if(growTemplateData == null)
		{
			return;
		}
		float				fCurGrow = growTemplateData.GetValue( (eGrowStatusType)nType);

		growTemplateData.SetValue((eGrowStatusType)nType, fCurGrow + fValue);
		SetModifier(true);
	}

	/// <summary>
	/// Overwrites the stat in one grow set, with no change to the other sets and no rebuild of the
	/// total.
	/// </summary>
	public void SetStat (eItemGrowType itemGrowType, int nType, float fValue)
	{
		//한 세팅에서만 하기
		GrowTemplateData growTemplateData = GetGrowTypeData(itemGrowType);
		if(growTemplateData == null)
		{
			return;
		}
		
		growTemplateData.SetValue((eGrowStatusType)nType, fValue);
		SetModifier(true);
	}	

	/// <summary>
	/// Returns 0 when the grow type has no set; otherwise it returns whatever
	/// GrowTemplateData.GetValue reports for that status type.
	/// </summary>
	public float GetStat(eItemGrowType itemGrowType, int nType)
	{
		GrowTemplateData growTemplateData = GetGrowTypeData(itemGrowType);
		if(growTemplateData == null)
		{
			return 0f;
		}
		return growTemplateData.GetValue( (eGrowStatusType)nType );
	}

	/// <summary>
	/// First sums every set except reinforce into the total, then scales each reinforce stat
	/// already in the total. The reinforce pass has to come second, because it multiplies the
	/// finished sums.
	/// </summary>
	public void RefreshTotalStat()
	{
		ITEM_GROWTEMPLATE.InitValue();
		
		stGrowValue sgrowValue;
		GrowTemplateData growTemplateData = null;

		for(int i = 0; i <=(int)eItemGrowType.E_ITEM_GROW_TYPE_LEVEL; i++)
		{
			// The reinforce set holds rates, so adding it here would mix percentages into flat
			// stats.
			if(i == (int)eItemGrowType.E_ITEM_GROW_TYPE_REINFORCE)
				continue;

			growTemplateData = GetGrowTypeData( (eItemGrowType)i );
			if(growTemplateData == null)
			{
				continue;
			}
			
			for(int j = 0; j < growTemplateData.VALUES.Count; j++)
			{
				sgrowValue = growTemplateData.VALUES[j];
				ITEM_GROWTEMPLATE.AddValue( sgrowValue );
			}
		}

		growTemplateData = GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_REINFORCE);
		if(growTemplateData == null)
			return;

		//강화 능력치 값 곱해주기
		for(int j = 0; j < growTemplateData.VALUES.Count; j++)
		{
			eGrowStatusType statusType		= growTemplateData.VALUES[j].statusType;
			float fIncreaseRate				= growTemplateData.VALUES[j].fValue;

			float fGrowVal					= ITEM_GROWTEMPLATE.GetValue(statusType);
			// A stat whose total is 0 is skipped, so a reinforce rate alone never creates a stat.
			if(fGrowVal == 0)
				continue;
			
			// For example, a total of 200 with a rate of 15 becomes 200 * (1 + 15 * 0.01) = 230.
			float fIncreaseGrowVal 			= fGrowVal * (1 + fIncreaseRate * 0.01f);
			ITEM_GROWTEMPLATE.SetValue(statusType, fIncreaseGrowVal);
		}
	}

//--------------------------------------------------------------------------------------
	public GrowTemplateData MakeVirtualStat_Level_Reinforce()
	{
		// Builds a separate total from only the NORMAL and LEVEL sets, then applies the reinforce
		// rates the same way RefreshTotalStat does; the dynamic sets and ITEM_GROWTEMPLATE are
		// left out.
		GrowTemplateData	totalGrowTemplate	= new GrowTemplateData();

		totalGrowTemplate.InitValue();
		
		stGrowValue sgrowValue;
		GrowTemplateData growTemplateData = null;

		//성장 보정치
		growTemplateData = GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_NORMAL);
		if(growTemplateData != null)
		{
			for(int j = 0; j < growTemplateData.VALUES.Count; j++)
			{
				sgrowValue = growTemplateData.VALUES[j];
				totalGrowTemplate.AddValue( sgrowValue );
			}
		}

		//레벨 능력치
		growTemplateData = GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_LEVEL);
		if(growTemplateData != null)
		{
			for(int j = 0; j < growTemplateData.VALUES.Count; j++)
			{
				sgrowValue = growTemplateData.VALUES[j];
				totalGrowTemplate.AddValue( sgrowValue );
			}
		}

		//강화 능력치
		growTemplateData = GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_REINFORCE);
		if(growTemplateData != null)
		{
			for(int j = 0; j < growTemplateData.VALUES.Count; j++)
			{
				eGrowStatusType statusType		= growTemplateData.VALUES[j].statusType;
				float fIncreaseRate				= growTemplateData.VALUES[j].fValue;

				float fGrowVal					= totalGrowTemplate.GetValue(statusType);
				if(fGrowVal == 0)
					continue;
				
				float fIncreaseGrowVal 			= fGrowVal * (1 + fIncreaseRate * 0.01f);

				totalGrowTemplate.SetValue(statusType, fIncreaseGrowVal);
			}
		}
		return totalGrowTemplate;
	}

	//강화 테이블 참조해서 능력치에 강화능력치 해당값 추가
	//ex)Grade 별로 AbilityType, IncreaseFactor 참조해서 성장(Grow) 값에 추가해줌
	void RefreshEnhanceGrowTemplate()
	{
		// Rebuilds the reinforce set from the enhance table for the current enhance level, then
		// refreshes the total; it does nothing while the set or ENHANCE_DATA is null.
		GrowTemplateData growTemplateData = GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_REINFORCE);
		if(growTemplateData == null)
		{
			return;
		}
		if(ENHANCE_DATA == null)
		{
			return;
		}

		growTemplateData.InitValue();

		// Counts down from the current level and applies at most one grade: the first grade with
		// an entry, found by the break below.
		for(int i = ITEM_ENHANCE_LEVEL; i >= 0; i-- )
		{
			// When the enhance level is above MAX_GRADE, this exits on the first pass, so the
			// reinforce set stays empty.
			if(i > ENHANCE_DATA.MAX_GRADE )
			{
				break;
			}

			stItemEnhanceInfo? spEnhanceInfo = ENHANCE_DATA.GetEnhanceInfoByGrade(i);
            if (!spEnhanceInfo.HasValue)
            {
                continue;
            }
			List<string> listAbilityType = spEnhanceInfo.Value.m_listAbilityType;
			List<string> listIncreaseFactor = spEnhanceInfo.Value.m_listIncreaseFactor;

			if(listAbilityType != null && listIncreaseFactor != null)
			{
				for(int j = 0; j < listAbilityType.Count; j++)
				{
					// Ability types and increase factors are parallel string lists that
					// HavanaGlobal.GetInteger parses, one stat per index.
					eGrowStatusType growStatusType = (eGrowStatusType)HavanaGlobal.GetInteger(listAbilityType[j]);
					int nIncreaseFactor = 0;
					// A type with no matching factor at the same index gets 0.
					if(listIncreaseFactor.Count > j)
					{
						nIncreaseFactor = HavanaGlobal.GetInteger(listIncreaseFactor[j]);
					}

					// SetValue, not AddValue, so a type listed twice keeps its last factor.
					growTemplateData.SetValue(growStatusType, nIncreaseFactor);
				}
			}

			// Only one grade's values are used; lower grades are not added on top.
			break;
		}

		RefreshTotalStat();
	}

	//아이템 레벨 참조해서 능력치에 아이템 레벨 능력치 해당값 추가
	//ex)장비아이템 AbilityType 참조해서 성장(Grow) 값에 추가해줌
	void RefreshItemLevelGrowTemplate()
	{
		// Unlike the reinforce set, the level set adds up contributions from every level from 1 to
		// the current level; nothing is rebuilt while LEVEL_DATA is null.
		GrowTemplateData growTemplateData = GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_LEVEL);
		if(growTemplateData == null)
		{
			return;
		}

		if(LEVEL_DATA == null)
		{
			return;
		}

		growTemplateData.InitValue();

		// For example, at level 3 the abilities of levels 1, 2 and 3 all add to the set; levels
		// with no table entry are skipped.
		for(int nLevel = 1; nLevel <= ItemLevel; nLevel++ )
		{
			stItemLevelInfo? spLevelInfo = LEVEL_DATA.GetItemLevelInfoByLevel(nLevel);
            if (!spLevelInfo.HasValue)
            {
                continue;
            }
			List<string> listAbility = spLevelInfo.Value.m_listAbility;

			if(listAbility != null)
			{
				for(int j = 0; j < listAbility.Count; j++)
				{
					int nType = 0;
					// Each entry is an ability index string that GetCalcAbility turns into a
					// status type and a value.
					float fAbilityValue = BaseManager<ItemManager>.Instance.GetCalcAbility(HavanaGlobal.GetInteger(listAbility[j]), out nType, eGetAbilityMode.RANDOM);
					// A reported type of 0 is treated as an unknown ability and skipped.
					if(nType == 0)
						continue;

					growTemplateData.AddValue((eGrowStatusType)nType, fAbilityValue);
				}
			}
		}		

		RefreshTotalStat();
	}
	#endregion
	
	#region Item use
	/// <summary>
	/// Fails when there is no template, the count is not positive, or customData1 is not a
	/// BaseObject; on success it sends the use event and returns true.
	/// </summary>
	public bool UseItem(object customData1 = null, object customData2 = null)
	{
		if(Template == null) return false;

		if(Count <= 0)
			return false;

		BaseObject caller = customData1 as BaseObject;
		if(caller == null)
			return false;

		stGetCustomData sCustomData = new stGetCustomData();
		sCustomData.Temp_Object1 = this;
		sCustomData.Temp_Bool1 = true;
		// Passes this item and Temp_Bool1 = true to the caller's Parent through the USE_ITEM
		// event; Count is not changed here.
		BaseObject.ThrowObject(caller.Parent, eThrowEventType.E_THROW_EVENT_TYPE_USE_ITEM, sCustomData);

		// No item type has its own action in this switch, so every type that passes the checks
		// above returns true.
		switch(Template.ItemType)
		{
		case eItemTypeData.E_ITEM_TYPE_EQUIP:
			break;
		case eItemTypeData.E_ITEM_TYPE_NORMAL:
			break;
		case eItemTypeData.E_ITEM_TYPE_USABLE:
			break;
		case eItemTypeData.E_ITEM_TYPE_WEALTH:
			break;
		}
		return true;
	}
	#endregion
	
	//---------------------------------------------------------------------------------------------------
	JSONObject _PackItemSkill()
	{
		// Returns null for no skills, and ToDictionary then leaves out the SKILL key.
		if(m_listItemSkill == null || m_listItemSkill.Count == 0)
			return null;

		JSONObject	dicSkill	= JSONDataStruct.MakeDictionary();
		for(int i = 0; i < m_listItemSkill.Count; i++)
		{
			stItemSkillData	skillData	= m_listItemSkill[i];
			// Keys are the list indexes "0", "1" and so on; for example, skill "S10" at level 3 is
			// stored as "S10#3".
			string	strSkillInfo		= StringUtils.Append(skillData.SKILL_ID, "#", skillData.SKILL_LEVEL.ToString() );
			dicSkill.Add(i.ToString(), strSkillInfo);			
		}
		return dicSkill;
	}

	void _UnpackItemSkill(JSONObject dicSkill)
	{
		// Replaces the whole skill list with the parsed entries; the dictionary key order decides
		// the list order.
		m_listItemSkill.Clear();

        foreach (KeyValuePair<string, JSONNode> rValue in dicSkill)
        {
            string strSkillInfo = (string)rValue.Value;
            string[] arrSkill = strSkillInfo.Split('#');

			// Entries without a '#' are skipped; with extra '#' parts, only the first two parts
			// are used.
			if(arrSkill == null || arrSkill.Length < 2)
				continue;

			stItemSkillData	itemSkillData;

			itemSkillData					= new stItemSkillData();
			itemSkillData.SKILL_ID			= arrSkill[0];
			// A level part that is not a number makes Convert.ToInt32 throw, and the exception is
			// not caught in this method.
			itemSkillData.SKILL_LEVEL		= System.Convert.ToInt32(arrSkill[1]);			

			m_listItemSkill.Add(itemSkillData);
		}
	}	

	/// <summary>
	/// Writes a nested dictionary: the outer key is the grow type index, the inner key is the
	/// status type as an int, and the value is a float.
	/// </summary>
	public JSONObject _PackGrowDic()
	{
		JSONObject dicGrow = JSONDataStruct.MakeDictionary();

        GrowTemplateData growTemplateData = GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_NORMAL);
        stGrowValue sgrowValue;

		for(int i = 0; i <= (int)eItemGrowType.E_ITEM_GROW_TYPE_LEVEL; i++)
		{
			growTemplateData = GetGrowTypeData( (eItemGrowType)i );
			if(growTemplateData != null)
			{
				JSONObject	dicGrowData	= JSONDataStruct.MakeDictionary();
				for(int j = 0; j < growTemplateData.VALUES.Count; j++)
				{
					sgrowValue = growTemplateData.VALUES[j];
					// For example, a DYNAMIC_1 set holding status 4 = 12.5 becomes "1": { "4":
					// 12.5 } if DYNAMIC_1 is enumerated as 1.
					dicGrowData.Add(((int)sgrowValue.statusType).ToString(), sgrowValue.fValue);
				}

				// Empty sets are left out, so ToDictionary can skip the whole GROW key when every
				// set is empty.
				if(dicGrowData.Count > 0)
				{
					dicGrow.Add(i.ToString(), dicGrowData);
				}
			}
		}		
		return dicGrow;
	}

	/// <summary>
	/// Same layout as _PackGrowDic, but each value becomes a string rounded to two decimals.
	/// </summary>
	public JSONObject _PackGrowOption()
	{
		JSONObject dicGrow = JSONDataStruct.MakeDictionary();

        GrowTemplateData growTemplateData = GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_NORMAL);
        stGrowValue sgrowValue;

		for(int i = 0; i <= (int)eItemGrowType.E_ITEM_GROW_TYPE_LEVEL; i++)
		{
			growTemplateData = GetGrowTypeData( (eItemGrowType)i );
			if(growTemplateData != null)
			{
				JSONObject dicGrowData	= JSONDataStruct.MakeDictionary();
				for(int j = 0; j < growTemplateData.VALUES.Count; j++)
				{
					sgrowValue = growTemplateData.VALUES[j];
					// For example, 3.14159 becomes 3.14 and is written as "3.14".
					float fValue = (float)System.Math.Round(sgrowValue.fValue, 2);
					dicGrowData.Add(((int)sgrowValue.statusType).ToString(), fValue.ToString("F2"));
				}

				if(dicGrowData.Count > 0)
				{
					dicGrow.Add(i.ToString(), dicGrowData);
				}
			}
		}		
		return dicGrow;
	}
	
	/// <summary>
	/// Only the grow types listed in dicGrow are cleared and refilled; other sets keep their
	/// current values, and the total is rebuilt even when dicGrow is null.
	/// </summary>
	void _UnpackGrowDic(JSONObject dicGrow)
	{
		if(null != dicGrow)
		{
			foreach(KeyValuePair<string, JSONNode> v in dicGrow)
			{
				eItemGrowType itemGrowType = eItemGrowType.E_ITEM_GROW_TYPE_NORMAL;

				try
				{
					// A key that is not a number leaves the default, so its data loads into the
					// NORMAL set; a number with no set is skipped below.
					itemGrowType = (eItemGrowType) System.Convert.ToInt32(v.Key);
				}
				catch (System.Exception)
				{
					
				}

				GrowTemplateData growTemplateData = GetGrowTypeData( itemGrowType );
				if(growTemplateData == null)
				{
					continue;
				}

				// The set is cleared before its stats are read, so the stored data replaces it
				// instead of adding to it.
				growTemplateData.InitValue();

				JSONObject dicGrowData = v.Value as JSONObject;
				foreach(KeyValuePair<string, JSONNode> v1 in dicGrowData)
				{
					try
					{
						// Each stat is parsed in its own try, so one bad key drops only that stat
						// and the rest still load.
						eGrowStatusType eStatus	= (eGrowStatusType) System.Convert.ToInt32(v1.Key);
						float fValue = v1.Value.AsFloat;
						
						growTemplateData.SetValue( eStatus, fValue);
					}
					catch (System.Exception)
					{
						
					}
				}

				//성장보정치 하위 능력치는 아이템 종류별 능력치 순서를 체크해서 재정렬한다.
				if(itemGrowType == eItemGrowType.E_ITEM_GROW_TYPE_NORMAL && Template != null)
				{
					// Runs after the NORMAL set is filled, so Template must already be resolved;
					// Parse sets TemplateID before unpacking GROW for this reason.
					_ReSortGrowTemplate(growTemplateData, Template);	
				}
			}

		}
		RefreshTotalStat();
	}

	/// <summary>
	/// Reorders NORMAL stats to follow a weapon template's static ability order; other sub types
	/// and non-equip templates are left as they are.
	/// </summary>
	void _ReSortGrowTemplate(GrowTemplateData _growData, BaseItemTemplate _template)
	{
		//지금은 템플릿 정보의 변경, 능력치 정보 변경으로 인해서 정렬을 체크한다. (검으로 바뀌었을시 마법 능력치가 검 능력치로 변경됨..)
		if(_template == null)
			return;

		eItemSubTypeData itemSubType = _template.ItemSubType;

		switch(itemSubType)
		{
			case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_WEAPON:
			{
				EquipItemTemplate	equipItemTemplate	= _template as EquipItemTemplate;
				if(equipItemTemplate == null)
				{
					break;
				}

				// Nothing is reordered unless the number of template abilities equals the number
				// of stored stats.
				List<int> abilityList 					= equipItemTemplate.GetStaticAbility();

				//능력치 갯수가 다르면 넘어간다.
				if(abilityList.Count != _growData.VALUES.Count)
					break;
				
				// A copy is taken before the clear below, because InitValue empties
				// _growData.VALUES.
				List<stGrowValue> backupValues			= new List<stGrowValue>();
				backupValues.AddRange(_growData.VALUES);

				bool isEqualSortedValue					= false;
				// Every ability must resolve to a type before anything is cleared; one failure
				// returns and leaves the set in its stored order.
				for(int i = 0; i < abilityList.Count; i++)
				{
					int nType;
					isEqualSortedValue					= BaseManager<ItemManager>.Instance.GetAbilityType(abilityList[i], out nType);
					//능력치 타입을 알 수 없으면 넘어간다.
					if(isEqualSortedValue == false)
						return;
				}
				
				// The set is refilled in template order: for example, stored [DEF, ATK] with
				// template order [ATK, DEF] becomes [ATK, DEF].
				_growData.InitValue();
				for(int i = 0; i < abilityList.Count; i++)
				{
					int nType;
					bool isGetAbilityType					= BaseManager<ItemManager>.Instance.GetAbilityType(abilityList[i], out nType);
					if(isGetAbilityType == true)
					{
						// Takes only the first stored value of the matching type; stored stats
						// that match no template ability are dropped.
						foreach(stGrowValue growValue in backupValues)
						{
							if(nType == (int)growValue.statusType)
							{
								_growData.AddValue(growValue);
								break;
							}
						}
					}
				}
			}
				break;
			default:
				break;
		}
	}
	
	#region sync struct

	/// <summary>
	/// Serializes the ToDictionary output and disposes the temporary JSON object before returning
	/// the string.
	/// </summary>
	public override string ToString()
	{
		JSONObject dicJson = ToDictionary();
		string		 strJson = dicJson.ToString();
		dicJson.Dispose();
		return strJson;
	}

	//아래 두개는 디비에 조작을 가하거나, 네트웍 싱크시에만 사용해라
	public override JSONObject ToDictionary()
	{
		// Writes the keys that Parse reads; the ex-enhance level, position type and transient
		// flags are not included.
		JSONObject dicItemInstance = JSONDataStruct.MakeDictionary();
		
		dicItemInstance["UUID"]					= UUID;
		dicItemInstance["TEMPLATE_ID"]			= TemplateID;		
		dicItemInstance["STATE"]				= (int)ItemState;
		dicItemInstance["COUNT"]				= Count;

		dicItemInstance["EXP"]					= ITEM_HAVE_EXP;
		dicItemInstance["ENHANCE_LEVEL"]		= ITEM_ENHANCE_LEVEL;

		dicItemInstance["INIT_TIME"]			= INIT_TIME;
		dicItemInstance["RECOVERY_TIME"]		= RECOVERY_TIME;
		dicItemInstance["RECOVERY_COUNT"]		= RECOVERY_COUNT;

		// SKILL and GROW are added only when there is content, and Parse treats missing keys as
		// "leave these as they are".
		JSONObject dicSkill = _PackItemSkill();
		if(dicSkill != null && dicSkill.Count > 0)
		{
			dicItemInstance.Add("SKILL", dicSkill);
		}

		JSONObject dicGrow = _PackGrowDic();
		if(dicGrow.Count > 0)
		{
			dicItemInstance.Add("GROW", dicGrow);
		}
		
		dicItemInstance["LOCK"]				= ITEM_LOCK;
		dicItemInstance["RUNE_SLOT"]		= RUNE_SLOT;

		dicItemInstance["EXPIRE_TIME"]		= EXPIRE_TIME;
		
		return dicItemInstance;
	}

	/// <summary>
	/// Returns the new instance even when Parse fails, so check the result fields rather than
	/// expect a null.
	/// </summary>
	public static ItemInstanceInfo ParseToInstance(string strData)
	{
		ItemInstanceInfo	instanceInfo = new ItemInstanceInfo();
		instanceInfo.Parse(strData);
		return instanceInfo;
	}
	
	public static ItemInstanceInfo ParseToInstance(JSONObject dicData)
	{
		ItemInstanceInfo	instanceInfo = new ItemInstanceInfo();
		instanceInfo.Parse(dicData);
		return instanceInfo;
	}
	
	/// <summary>
	/// JSON that is not an object turns into null here, and Parse(JSONObject) then returns false.
	/// </summary>
	public override bool Parse(string jsonData)
	{
		JSONObject dicData = JSON.Parse(jsonData) as JSONObject;
		return Parse(dicData);
	}
	
	/// <summary>
	/// Assigns through the public setters, so parsing marks the item modified wherever a value
	/// differs from the current one, and the assignment order matters for the derived data.
	/// </summary>
	public override bool Parse(JSONObject dicData)
	{
		if(dicData == null)
		{
			return false;
		}

		//---------
		
		UUID							= JSONDataStruct.GetDataString(dicData, "UUID");

		// TemplateID is set first so that Template resolves before GROW unpacking reorders the
		// NORMAL set and before the level and enhance lookups.
		TemplateID						= JSONDataStruct.GetDataInt(dicData, "TEMPLATE_ID");		
		ItemState						= (eItemInstanceState)JSONDataStruct.GetDataInt(dicData, "STATE");
		Count							= JSONDataStruct.GetDataInt(dicData, "COUNT");
		
		// Exp and enhance level are assigned before LEVEL_DATA and ENHANCE_DATA, so those setters
		// rebuild the level and reinforce sets from the parsed values.
		ITEM_HAVE_EXP					= JSONDataStruct.GetDataLong(dicData, "EXP");
		ITEM_ENHANCE_LEVEL				= JSONDataStruct.GetDataInt(dicData, "ENHANCE_LEVEL");
		
		INIT_TIME						= JSONDataStruct.GetDataLong(dicData, "INIT_TIME");
		RECOVERY_TIME					= JSONDataStruct.GetDataLong(dicData, "RECOVERY_TIME");
		RECOVERY_COUNT					= JSONDataStruct.GetDataInt(dicData, "RECOVERY_COUNT");

		if(JSONDataStruct.ContainsKey(dicData, "SKILL"))
		{
			JSONObject dicSkill = dicData["SKILL"] as JSONObject;
			if(dicSkill != null)
			{
				_UnpackItemSkill(dicSkill);
			}
		}

		// A GROW value that is not a dictionary is ignored, and the existing sets stay as they
		// were.
		if(JSONDataStruct.ContainsKey(dicData, "GROW"))
		{
			JSONObject dicGrow = dicData["GROW"] as JSONObject;
			if(dicGrow != null)
			{
				_UnpackGrowDic(dicGrow);
			}
		}

		ITEM_LOCK						= JSONDataStruct.GetDataBool(dicData, "LOCK");

		//아이템 레벨
		if(Template != null)
		{
			// When the tables are found, these setters rebuild the LEVEL and REINFORCE sets from
			// the tables and replace those sets as unpacked from GROW; a null table keeps the
			// unpacked set.
			LEVEL_DATA = BaseManager<ItemManager>.Instance.GetItemLevelData(Template.LevelUpTableID);
			ENHANCE_DATA = BaseManager<ItemManager>.Instance.GetItemEnhanceData(Template.ItemEnhanceID);
		}

		RUNE_SLOT						= JSONDataStruct.GetDataInt(dicData, "RUNE_SLOT");

		EXPIRE_TIME						= JSONDataStruct.GetDataLong(dicData, "EXPIRE_TIME");

		return true;
	}

	//아이템 재료로 제공할때 제공할 경험치
	public int GetMaterialExp()
	{
		// Reads the exp value straight from the template, with no change for this instance's level
		// or count.
		int nRet = Template.Exp;

		return nRet;
	}
	#endregion

#pragma warning restore 0612	

	//레벨변화가 있으면 true
	public bool	AddItemExp(long lExp)
	{
		// Without a level table, the exp is not added at all and false is returned.
		if(LEVEL_DATA == null)
			return false;
		
		//EXP UP
		int beforeLevel = ItemLevel;
		// Goes through the setter, which recomputes m_nItemLevel. For example, if the table puts
		// level 4 at 1000 exp, adding 200 to 900 changes the level and rebuilds the level set.
		ITEM_HAVE_EXP += lExp;

		//변경있음
		if(ItemLevel != beforeLevel)
		{
			RefreshItemLevelGrowTemplate();
			return true;
		}

		return false;
	}

	#region Simulate

	/// <summary>
	/// Works on a new item from ItemManager, so this instance's level, sets and modified flag stay
	/// unchanged.
	/// </summary>
	public ItemInstanceInfo	SimulateEnhanceUp()
	{
		ItemInstanceInfo	itemInfo		= BaseManager<ItemManager>.Instance.CreateItem(TemplateID,true);
		if(itemInfo != null)
		{
			// The copy goes through ToDictionary and Parse, so it only carries fields that
			// ToDictionary writes.
			itemInfo.Parse(ToDictionary());
			itemInfo.ITEM_ENHANCE_LEVEL++;
			// Assigning ENHANCE_DATA already rebuilds the reinforce set at the raised level; the
			// explicit call after it runs the same rebuild again.
			itemInfo.ENHANCE_DATA			= BaseManager<ItemManager>.Instance.GetItemEnhanceData(itemInfo.Template.ItemEnhanceID);
			itemInfo.RefreshEnhanceGrowTemplate();
		}
		return itemInfo;
	}

	/// <summary>
	/// lAddExp is applied to the copy's parsed exp, and the level set is rebuilt whether or not the
	/// level changes.
	/// </summary>
	public ItemInstanceInfo SimulateLevelUp(long	lExp, long lAddExp)
	{
		ItemInstanceInfo	itemInfo		= BaseManager<ItemManager>.Instance.CreateItem(TemplateID,true);
		// Negative gains become 0, so the simulation never lowers the level.
		if(lAddExp < 0)
			lAddExp = 0;

		if(itemInfo != null)
		{
			itemInfo.Parse(ToDictionary());
			itemInfo.LEVEL_DATA				=  BaseManager<ItemManager>.Instance.GetItemLevelData(itemInfo.Template.LevelUpTableID);
			itemInfo.AddItemExp(lAddExp);
			itemInfo.RefreshItemLevelGrowTemplate();
		}
		return itemInfo;
	}

	/// <summary>
	/// Returns null when there is no template or the rank-up target ID is 0; otherwise it returns a
	/// new item of the next template.
	/// </summary>
	public ItemInstanceInfo SimulateRankUp()
	{
		if(Template == null) return null;

		int nNextTemplateID = Template.RankupNextItem;
		if(nNextTemplateID == 0)
			return null;

		ItemInstanceInfo	itemInfo		= BaseManager<ItemManager>.Instance.CreateItem(nNextTemplateID,true);
		if(itemInfo != null)
		{
			// Only the enhance level carries over, and the reinforce set is rebuilt only if the
			// new item already has ENHANCE_DATA, because the rebuild returns early without it.
			itemInfo.ITEM_ENHANCE_LEVEL		= ITEM_ENHANCE_LEVEL;
			itemInfo.RefreshEnhanceGrowTemplate();
		}
		return itemInfo;
	}

	/// <summary>
	/// The sub type must fall in the enum range from WEAPON to CHARM_GLASSES, both ends included,
	/// and the rank must be at least 6.
	/// </summary>
	public bool DoesAnnounceRank()
	{
		if(Template == null)
			return false;

		if(Template.ItemSubType >= eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_WEAPON 
			&& Template.ItemSubType <= eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_CHARM_GLASSES
			&& Template.ItemRank >= 6)
			return true;

		return false;
	}

	/// <summary>
	/// Same sub type range, with an enhance level of 12 or more; for example, an enhance level of
	/// 12 passes and 11 does not.
	/// </summary>
	public bool DoesAnnounceEnhance()
	{
		if(Template == null)
			return false;

		if(Template.ItemSubType >= eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_WEAPON 
			&& Template.ItemSubType <= eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_CHARM_GLASSES
			&& ITEM_ENHANCE_LEVEL >= 12)
			return true;

		return false;
	}

	/// <summary>
	/// Same range with a lower threshold of 9, so an enhance level of 10 counts for the guild check
	/// but not for DoesAnnounceEnhance.
	/// </summary>
	public bool DoesAnnounceGuildEnhance()
	{
		if(Template == null)
			return false;

		if(Template.ItemSubType >= eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_WEAPON 
			&& Template.ItemSubType <= eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_CHARM_GLASSES
			&& ITEM_ENHANCE_LEVEL >= 9)
			return true;

		return false;
	}	

	#endregion
}
