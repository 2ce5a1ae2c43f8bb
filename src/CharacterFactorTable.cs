/*
 * Computes a character's final stats from a grow-table row plus several bonus layers, and rebuilds
 * them only when a dirty flag is set. The first two constructors, ChangeLevel, ChangeDifficulty,
 * WorldBossChangeLevel and ChangeAttribute choose DefaultStatus, while rank, reinforce and
 * awakening setters and the Add/Remove/Clear methods only mark the table changed. GetValue and the
 * base-stat getters call RecalcStatus. RecalcStatus resets the final status from DefaultStatus,
 * scales attack, defense and HP by rank and reinforce when an enhance template is set, adds
 * ability grows and percentage bonuses, then stacks custom, rune, set-item, skill and view-passive
 * grows. The view-passive setters rebuild their list from skill data and then recalculate
 * immediately.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CharacterFactorTable
{
	private int m_nLevel = 1; //이 객체를 사용하는 개체의 레벨 정보
	private int m_nReinforce = 0; //이 객체를 사용하는 개체의 강화 정보
    private int m_nRank; //이 객체를 사용하는 개체의 계급 정보
    private int m_nAwakeningRank; //이 객체를 사용하는 개체의 각성 랭크 정보
    /// <summary>
    /// Only read and written through TotalSkillLevel; no calculation in this class uses it.
    /// </summary>
    private int m_nTotalSkillLevel;
	private int m_nDifficulty; //난이도
    private string m_growTableId; //그로스 테이블 이름

    /// <summary>
    /// Enhance level groups passed with RANK to ENHANCE_TEMPLATE to find unlocked abilities; the
    /// constructor and ChangeLevel fill it with a fresh copy of the caller's list.
    /// </summary>
    private List<stEnhanceLevelGroup> m_enhanceGroupList = new List<stEnhanceLevelGroup>();
    /// <summary>
    /// Same as m_enhanceGroupList but passed to EX_ENHANCE_TEMPLATE, which splits the result into
    /// two extra ability lists.
    /// </summary>
    private List<stEnhanceLevelGroup> m_enhanceExGroupList = new List<stEnhanceLevelGroup>();

    private CharacterEnhanceTemplate m_enhanceTemplate; //강화 비례 정보가 있는 템플릿 (강화전용 Grow라고 볼 수 있다)
    private CharacterEnhanceTemplate m_exEnhanceTemplate;
    private CharacterEnhanceTemplate m_AwakeningEnhanceTemplate;

	private BaseObject m_SelfObject;

	private GrowTemplateData m_DefaultStatus; //캐릭터의 기본 기본 정보

	/// <summary>
	/// Rebuilt from DefaultStatus on every RecalcStatus that runs its body, so values written here
	/// directly survive only until the next rebuild, except CURRENT_HP.
	/// </summary>
	private GrowTemplateData m_status = new GrowTemplateData(); //계산이 완료된 최종 수치
	private GrowTemplateData m_AbilityGrow = new GrowTemplateData();
	
    /// <summary>
    /// Starts true so the first GetValue always computes; RecalcStatus clears it and runs its body
    /// only while it is true.
    /// </summary>
    private bool m_bChanged = true; //캐릭터의 정보가 변경되었는지 확인한다.

	/// <summary>
	/// Attack, defense and HP captured after rank, reinforce and ability grows but before
	/// percentage bonuses; null until RecalcStatus first runs its body.
	/// </summary>
	private System.Nullable<float> m_baseChaATK;
    private System.Nullable<float> m_baseChaDEF;
    private System.Nullable<float> m_baseChaHP;

    /// <summary>
    /// Keyed bonus layers; a key that is already present is ignored by AddGrowTemplateData, so the
    /// first data added under a key is kept.
    /// </summary>
    private Dictionary<string, GrowTemplateData> m_dicGrowTemplateData = new Dictionary<string, GrowTemplateData>();
    private Dictionary<string, GrowTemplateData> m_dicGrowTemplateDataSetAbility = new Dictionary<string, GrowTemplateData>();
    /// <summary>
    /// Rune bonuses are kept in a list, so the same data added twice is counted twice.
    /// </summary>
    private List <GrowTemplateData> m_RuneItemGrowTemplateDataList = new List<GrowTemplateData>();
    /// <summary>
    /// Passive-skill bonuses added only when IsViewPassive finds this list non-empty.
    /// </summary>
    private List<GrowTemplateData> m_ViewPassiveGrowTemplateDataList= new List<GrowTemplateData>();

    public CharacterFactorTable (string growTableId,
        int level = 1,
        int nReinforce = 0,
        int nRank = 1,
        List<stEnhanceLevelGroup> groupList = null,
        List<stEnhanceLevelGroup> exGroupList = null,
        int difficulty = 0,
        int nAwakeningRank = 1)
	{
		m_nLevel = level;
		m_nReinforce = nReinforce;
		m_nRank = nRank;
        m_nAwakeningRank = nAwakeningRank;
		m_growTableId = growTableId;

        // Both lists are copied into new lists, so later changes to the caller's lists do not
        // affect this table.
        if (groupList == null)
        {
            m_enhanceGroupList = new List<stEnhanceLevelGroup>();
        }
        else
        {
            m_enhanceGroupList = new List<stEnhanceLevelGroup>();
            for (int i = 0; i < groupList.Count; ++i)
            {
                m_enhanceGroupList.Add(groupList[i]);
            }
        }

        if (exGroupList == null)
        {
            m_enhanceExGroupList = new List<stEnhanceLevelGroup>();
        }
        else
        {
            m_enhanceExGroupList = new List<stEnhanceLevelGroup>();
            for (int i = 0; i < exGroupList.Count; ++i)
            {
                m_enhanceExGroupList.Add(exGroupList[i]);
            }
        }
		
		m_nDifficulty = difficulty;
		// The grow-table row is chosen by level and difficulty and becomes the base that every
		// RecalcStatus starts from.
		GrowTemplates templates = GrowTable.Get(growTableId);
		
		DefaultStatus = templates.Get(level, m_nDifficulty);
		// Seeds the status with the default row so CURRENT_HP has a value to preserve on the first
		// recalculation.
		m_status.SetValue(DefaultStatus);
		m_bChanged = true;
	}

    /// <summary>
    /// Uses the given data as the base directly; level stays 1, difficulty 0 and the grow table id
    /// null, so a later refresh from the grow table has no id to look up.
    /// </summary>
    public CharacterFactorTable(GrowTemplateData defaultTemplateData)
	{
		DefaultStatus = defaultTemplateData;
		m_status.SetValue(DefaultStatus);
		m_bChanged = true;
	}
	
	public CharacterFactorTable()
	{
	}

    public List<GrowTemplateData> ViewPassiveGrowTemplateDataList
    {
        get
        {
            return m_ViewPassiveGrowTemplateDataList;
        }
    }

	/// <summary>
	/// Clears and nulls every list and both status objects without marking the table changed.
	/// Afterwards IsViewPassive returns false and the view-passive setters return early, but the
	/// status, rune and add methods have no null checks.
	/// </summary>
	public void ClearData()
	{
		m_enhanceTemplate = null;
        m_exEnhanceTemplate = null;
        m_AwakeningEnhanceTemplate = null;

        if (m_enhanceGroupList != null)
        {
            m_enhanceGroupList.Clear();
            m_enhanceGroupList = null;
        }

        if (m_enhanceExGroupList != null)
        {
            m_enhanceExGroupList.Clear();
            m_enhanceExGroupList = null;
        }

        if (m_status != null)
        {
            m_status.ClearData();
            m_status = null;
        }

        if (m_AbilityGrow != null)
        {
            m_AbilityGrow.ClearData();
            m_AbilityGrow = null;
        }

        if (m_dicGrowTemplateData != null)
        {
            m_dicGrowTemplateData.Clear();
            m_dicGrowTemplateData = null;
        }

        if (m_dicGrowTemplateDataSetAbility != null)
        {
            m_dicGrowTemplateDataSetAbility.Clear();
            m_dicGrowTemplateDataSetAbility = null;
        }
        if(m_RuneItemGrowTemplateDataList != null)
        {
            m_RuneItemGrowTemplateDataList.Clear();
            m_RuneItemGrowTemplateDataList = null;
        }
        if(m_ViewPassiveGrowTemplateDataList !=null)
        {
            m_ViewPassiveGrowTemplateDataList.Clear();
            m_ViewPassiveGrowTemplateDataList = null;
        }
	}

	/// <summary>
	/// Changing reinforce only marks the table dirty; the new exponent is applied on the next
	/// RecalcStatus.
	/// </summary>
	public int REINFORCE 
	{
		get 
		{
			return m_nReinforce;
		} 
		set 
		{
			m_nReinforce = value;
			Change();
		}
	}

    public int RANK
    {
        get
        {
            return m_nRank;
        }
        set
        {
            m_nRank = value;
            Change();
        }
    }

    public int AWAKENING_RANK
    {
        get
        {
            return m_nAwakeningRank;
        }
        set
        {
            m_nAwakeningRank = value;
            Change();
        }
    }

    public int LEVEL
    {
        get
        {
            return m_nLevel;
        }
    }

    public int DIFFICULTY
	{
		get
		{
			return m_nDifficulty;
		}
	}

    public string GROW_TABLE_ID
    {
        get
        {
            return m_growTableId;
        }
    }

    /// <summary>
    /// 부모를 따른다.
    /// </summary>
    public CharacterInstanceData PARENT
    {
        get;
        set;
    }

	/// <summary>
	/// 연결되어있는 Object
	/// </summary>
	public BaseObject Self
	{
		get
		{
			return m_SelfObject;
		}
		set
		{
			m_SelfObject = value;
		}
	}

	/// <summary>
	/// 캐릭터 강화 유형, 인게임 설정 데이터를 참조함 
	/// </summary>
    public CharacterEnhanceTemplate ENHANCE_TEMPLATE
	{
		get
		{
			return m_enhanceTemplate;
		}
		set
		{
			m_enhanceTemplate = value;
		}
	}

    public CharacterEnhanceTemplate EX_ENHANCE_TEMPLATE
    {
        get
        {
            return m_exEnhanceTemplate;
        }
        set
        {
            m_exEnhanceTemplate = value;
        }
    }

    public CharacterEnhanceTemplate AWAKENING_ENHANCE_TEMPLATE
    {
        get
        {
            return m_AwakeningEnhanceTemplate;
        }
        set
        {
            m_AwakeningEnhanceTemplate = value;
        }
    }

    /// <summary>
    /// 캐릭터의 기본 정보, 디폴트 그로스 정보
    /// </summary>
	public GrowTemplateData DefaultStatus
	{
		get
		{
			return m_DefaultStatus;
		}
		set
		{
			m_DefaultStatus = value;
			m_bChanged = true;
		}
	}

	public int TotalSkillLevel
	{
		get
		{
			return m_nTotalSkillLevel;
		}
		set
		{
			m_nTotalSkillLevel = value;
		}
	}

	/// <summary>
	/// May rebuild the whole status first, so each read reflects every change made since the last
	/// rebuild.
	/// </summary>
	public float GetValue(eGrowStatusType type)
	{
		RecalcStatus();
		return m_status.GetValue(type);
	}

	/// <summary>
	/// Marking the table changed makes the next GetValue rebuild from DefaultStatus, which discards
	/// this write unless the type is CURRENT_HP.
	/// </summary>
	public void SetValue(eGrowStatusType type, float val)
	{
		m_status.SetValue(type, val);
		m_bChanged = true;
	}

	public void SetValue(GrowTemplateData data)
	{
		m_status.SetValue(data);
		m_bChanged = true;
	}

	/// <summary>
	/// Recalculates only while the cached base is null. Once set, the base is not cleared, so later
	/// calls return the base from the last RecalcStatus that ran, even if the table is dirty.
	/// </summary>
	public float GetChaBaseATK()
	{
		if (m_baseChaATK.HasValue == false)
		{
			RecalcStatus();
		}

		return m_baseChaATK.Value;
	}

	public float GetChaBaseDEF()
	{
		if (m_baseChaDEF.HasValue == false)
		{
			RecalcStatus();
		}
		
		return m_baseChaDEF.Value;
	}
	
	public float GetChaBaseHP()
	{
		if (m_baseChaHP.HasValue == false)
		{
			RecalcStatus();
		}
		
		return m_baseChaHP.Value;
	}

    /// <summary>
    /// 강화 & 랭크 정보, 갱신 가능여부로 결과값 캐릭터의 정보를 갱신한다.
    /// </summary>
	public void RecalcStatus()
	{
		if (m_bChanged == true)
		{
			m_bChanged = false;

			// Current HP is read before the reset so the rebuild keeps the character's present HP
			// instead of the table default.
			float currentHP = m_status.GetValue(eGrowStatusType.CURRENT_HP);
			m_status.SetValue(DefaultStatus);

			/// 테이블 기본 기본(허허) 정보들과 강화, 계급 비례 적용
            if (ENHANCE_TEMPLATE != null)
            {

                for (int i = 0; i < m_status.VALUES.Count; ++i)
                {
                    stGrowValue value = m_status.VALUES[i];

                    // Only CHA_DAMAGE, CHA_DEFENSE and CHA_HP are scaled by rank and reinforce;
                    // every other status type keeps its table value here.
                    if (value.statusType != eGrowStatusType.CHA_DAMAGE)
                        if (value.statusType != eGrowStatusType.CHA_DEFENSE)
                            if (value.statusType != eGrowStatusType.CHA_HP)
                                continue;

                    float defaultValue = 0.0f;
                    switch (value.statusType)
                    {
                        case eGrowStatusType.CHA_DAMAGE:
                            defaultValue = ENHANCE_TEMPLATE.GetRankAtkValue();
                            break;
                        case eGrowStatusType.CHA_DEFENSE:
                            defaultValue = ENHANCE_TEMPLATE.GetRankDefValue();
                            break;
                        case eGrowStatusType.CHA_HP:
                            defaultValue = ENHANCE_TEMPLATE.GetRankHpValue();
                            break;
                    }

                    float factor = ENHANCE_TEMPLATE.GetReinforceValue();
                    // Rank adds linearly and reinforce compounds. Example: value 100, rank value
                    // 0.1, RANK 3, factor 0.05, REINFORCE 2 gives 100 * (1 + 0.1 * 2) * 1.05^2 =
                    // 100 * 1.2 * 1.1025 = 132.3. RANK 1 and REINFORCE 0 leave the value
                    // unchanged.
                    float valS = value.fValue * (1 + defaultValue * (RANK - 1)) * Mathf.Pow(1 + factor, REINFORCE);

                    m_status.SetValue(value.statusType, valS);
                }

                /// 캐릭터 강화에 따라 잠금해제된 Ability를 더해준다.
                List<int> listEnhancedAbility = this.ENHANCE_TEMPLATE.GetEnhancedAbilityByGroupList(this.RANK, m_enhanceGroupList);


                /// 딸린 AwakeningAbility
                _AddDestinyAbility(ref listEnhancedAbility);
                if (this.AWAKENING_ENHANCE_TEMPLATE != null)
                {
                    // Awakening abilities join the same ability list, and only when an awakening
                    // template is set; without an enhance template none of these abilities are
                    // applied.
                    List<int> awakeningAbilitys = this.AWAKENING_ENHANCE_TEMPLATE.GetAwakeningAbilityList(this.AWAKENING_RANK);
                    listEnhancedAbility.AddRange(awakeningAbilitys);
                }

                // These stay null when there is no EX template, and the ability grow is then built
                // from the main list alone.
                List<int> abilityExOne = null;
                List<int> abilityExTwo = null;
                if (EX_ENHANCE_TEMPLATE != null)
                {
                    EX_ENHANCE_TEMPLATE.GetExEnhancedAbilityByGroupList(this.RANK, m_enhanceExGroupList, out abilityExOne, out abilityExTwo);
                }

                // All unlocked ability ids become one character-type grow that is added onto the
                // scaled status.
                GrowTemplateData exGrow = new GrowTemplateData(listEnhancedAbility, eGrowAbilityTableType.E_ABILITY_TABLE_TYPE_CHARACTER, abilityExOne, abilityExTwo);
                CalcGrow(exGrow);

                // 이 분기 안에서만 base사용
                m_baseChaATK = m_status.GetValue(eGrowStatusType.CHA_DAMAGE);
                m_baseChaDEF = m_status.GetValue(eGrowStatusType.CHA_DEFENSE);
                m_baseChaHP = m_status.GetValue(eGrowStatusType.CHA_HP);

                using (var pair = RecycledObjectPool.GetContainer<Dictionary<eGrowStatusType, float>>())
				{
					Dictionary<eGrowStatusType, float> dicPercentageBase = pair;
					// Collects each percentage status type present in the status. The value added
					// is the full status value for that type, read through GetValue.
					for (int i = 0; i < m_status.VALUES.Count; ++i)
	                {
	                    stGrowValue value = m_status.VALUES[i];
	                    switch (value.statusType)
	                    {
	                        case eGrowStatusType.PART_RANK_ENHANCE_PER_ATK:
	                        case eGrowStatusType.PART_RANK_ENHANCE_PER_DEF:
	                        case eGrowStatusType.PART_RANK_ENHANCE_PER_HP:
	                        case eGrowStatusType.AWAKENING_ENHANCE_PER_ATK:
	                        case eGrowStatusType.AWAKENING_ENHANCE_PER_DEF:
	                        case eGrowStatusType.AWAKENING_ENHANCE_PER_HP:
	                        case eGrowStatusType.DESTINY_ENHANCE_PER_ATK:
	                        case eGrowStatusType.DESTINY_ENHANCE_PER_DEF:
	                        case eGrowStatusType.DESTINY_ENHANCE_PER_HP:

	                            float vdPer = 0.0f;
	                            if (dicPercentageBase.ContainsKey(value.statusType))
	                            {
	                                vdPer = dicPercentageBase[value.statusType];
	                            }
	                            vdPer = vdPer + m_status.GetValue(value.statusType);
	                            dicPercentageBase[value.statusType] = vdPer;

	                            break;
	                    }
	                }

	                float baseAtk = m_baseChaATK.Value;
	                float baseDef = m_baseChaDEF.Value;
	                float baseHp = m_baseChaHP.Value;

	                // Each percentage type multiplies the base separately, so different sources
	                // compound rather than add. Example: base attack 1000 with PART_RANK 10 and
	                // AWAKENING 20 gives 1000 * 1.1 * 1.2 = 1320, not 1300.
	                foreach (var kvp in dicPercentageBase)
	                {
	                    switch (kvp.Key)
	                    {
	                        case eGrowStatusType.PART_RANK_ENHANCE_PER_ATK:
	                        case eGrowStatusType.AWAKENING_ENHANCE_PER_ATK:
	                        case eGrowStatusType.DESTINY_ENHANCE_PER_ATK:
	                            baseAtk = baseAtk * ((100 + kvp.Value) * 0.01f);
	                            break;
	                        case eGrowStatusType.PART_RANK_ENHANCE_PER_DEF:
	                        case eGrowStatusType.AWAKENING_ENHANCE_PER_DEF:
	                        case eGrowStatusType.DESTINY_ENHANCE_PER_DEF:
	                            baseDef = baseDef * ((100 + kvp.Value) * 0.01f);
	                            break;
	                        case eGrowStatusType.PART_RANK_ENHANCE_PER_HP:
	                        case eGrowStatusType.AWAKENING_ENHANCE_PER_HP:
	                        case eGrowStatusType.DESTINY_ENHANCE_PER_HP:
	                            baseHp = baseHp * ((100 + kvp.Value) * 0.01f);
	                            break;

	                    }
	                }

	                // Overwrites the three main stats with the percentage-adjusted values; the
	                // percentage types themselves stay in the status.
	                m_status.SetValue(eGrowStatusType.CHA_DAMAGE, baseAtk);
	                m_status.SetValue(eGrowStatusType.CHA_DEFENSE, baseDef);
	                m_status.SetValue(eGrowStatusType.CHA_HP, baseHp);
				}
            }
            else
            {
                // Without an enhance template the bases are the raw table values, and no rank,
                // ability or percentage step runs.
                m_baseChaATK = m_status.GetValue(eGrowStatusType.CHA_DAMAGE);
                m_baseChaDEF = m_status.GetValue(eGrowStatusType.CHA_DEFENSE);
                m_baseChaHP = m_status.GetValue(eGrowStatusType.CHA_HP);
            }

            /// HP 는 현재 유지하였다가 변경된 template에 집어넣는다.
			m_status.SetValue(eGrowStatusType.CURRENT_HP, currentHP);

            /// Custom한 GrowTemplateData 계산
            foreach (var kv in m_dicGrowTemplateData)
            {
                this.CalcGrow(kv.Value);
            }

            /// Rune Item 계산
            foreach(GrowTemplateData tmd in m_RuneItemGrowTemplateDataList)
            {
                this.CalcGrow(tmd);
            }

            /// SetItem 계산
            foreach (var kv in m_dicGrowTemplateDataSetAbility)
            {
                this.CalcGrow(kv.Value);
            }

            // The skill manager supplies skill-derived stats for the linked object, added after
            // all equipment layers.
            GrowTemplateData data = BaseManager<SkillManager>.Instance.GetCalcSkillStat(this.Self);
            this.CalcGrow(data);

            // View-passive grows are added last, and only when the list is non-null and non-empty.
            if(this.IsViewPassive())
            {
                foreach (GrowTemplateData _GrowTemplateData in m_ViewPassiveGrowTemplateDataList)
                {
                    this.CalcGrow(_GrowTemplateData);
                }
            }
        }
	}

    

    /// <summary>
    /// Appends the parent's destiny abilities in place. With no PARENT, nothing is added.
    /// </summary>
    private void _AddDestinyAbility(ref List<int> listAbility)
    {
        if (this.PARENT != null)
        {
            List<int> startList = this.PARENT.GetDestinyAbillity();

            listAbility.AddRange(startList);
        }
    }




    /// <summary>
    /// Out-of-range indexes are ignored instead of throwing. This and the other group edits do not
    /// mark the table changed.
    /// </summary>
    public void ChangeEnhanceGroup(int index, stEnhanceLevelGroup newData)
    {
        if (this.m_enhanceGroupList == null || this.m_enhanceGroupList.Count <= index) return;
        this.m_enhanceGroupList[index] = newData;
    }


    /// <summary>
    /// Unlike Add and Change, this has no null check, so it throws after ClearData.
    /// </summary>
    public void ClearEnhanceGroup()
    {
        this.m_enhanceGroupList.Clear();
    }

    public void AddEnhanceGroup(stEnhanceLevelGroup groupData)
    {
        if (this.m_enhanceGroupList == null) return;
        this.m_enhanceGroupList.Add(groupData);
    }



    public void ChangeExEnhanceGroup(int index, stEnhanceLevelGroup newData)
    {
        if (this.m_enhanceExGroupList == null || this.m_enhanceExGroupList.Count <= index) return;
        this.m_enhanceExGroupList[index] = newData;
    }

    public void ClearExEnhanceGroup()
    {
        this.m_enhanceExGroupList.Clear();
    }

    public void AddExEnhanceGroup(stEnhanceLevelGroup groupData)
    {
        if (this.m_enhanceExGroupList == null) return;
        this.m_enhanceExGroupList.Add(groupData);
    }

    /// <summary>
    /// 캐릭터의 강화 또는 계급업 시 정보를 갱신해준다.
    /// </summary>
    public void ChangeLevel(int level, int nReinforce, int nRank, List<stEnhanceLevelGroup> groupList, List<stEnhanceLevelGroup> exGroupList, bool bRefreshDefaultStatus = true, int nAwakeningRank = 0)
	{
		m_nLevel = level;
		m_nReinforce = nReinforce;
		m_nRank = nRank;
        m_nAwakeningRank = nAwakeningRank;

        if (groupList == null)
        {
            m_enhanceGroupList = new List<stEnhanceLevelGroup>();
        }
        else
        {
            m_enhanceGroupList = new List<stEnhanceLevelGroup>();
            for (int i = 0; i < groupList.Count; ++i)
            {
                m_enhanceGroupList.Add(groupList[i]);
            }
        }

        if (exGroupList == null)
        {
            m_enhanceExGroupList = new List<stEnhanceLevelGroup>();
        }
        else
        {
            m_enhanceExGroupList = new List<stEnhanceLevelGroup>();
            for (int i = 0; i < exGroupList.Count; ++i)
            {
                m_enhanceExGroupList.Add(exGroupList[i]);
            }
        }

		if (bRefreshDefaultStatus)
		{
			DefaultStatus = GrowTable.Get(GROW_TABLE_ID).Get(level, m_nDifficulty);
		}
		
		m_bChanged = true;
    }
	/// <summary>
	/// Rebuilds the base from the level 1, difficulty 0 row no matter what the current level or
	/// difficulty is, then grows damage and defense exponentially by wave. Example: wave 2
	/// multiplies damage by 1.6^2 = 2.56 and defense by 1.25^2 = 1.5625. The leading RecalcStatus
	/// runs before the new base is set, so a new rebuild is still needed.
	/// </summary>
	public void WorldBossChangeLevel(int nWave)
	{
		RecalcStatus();
		GrowTemplateData data = new GrowTemplateData();
		data.SetValue(GrowTable.Get(GROW_TABLE_ID).Get(1, 0));
		
		float damage = data.GetValue(eGrowStatusType.CHA_DAMAGE) * Mathf.Pow(1.6f, nWave);
		float defense = data.GetValue(eGrowStatusType.CHA_DEFENSE) * Mathf.Pow(1.25f, nWave);
		
		data.SetValue(eGrowStatusType.CHA_DAMAGE, damage);
		data.SetValue(eGrowStatusType.CHA_DEFENSE, defense);
		
		DefaultStatus = data;
		m_bChanged = true;
	}

	public void ChangeDifficulty(int difficulty, bool bRefreshDefaultStatus = true)
	{
		m_nDifficulty = difficulty;
		if (bRefreshDefaultStatus)
		{
			DefaultStatus = GrowTable.Get(GROW_TABLE_ID).Get(m_nLevel, m_nDifficulty);
		}
		m_bChanged = true;
	}

	public void ChangeAttribute(int attribute)
	{
		// Re-reads the row for the current level and difficulty, so any earlier
		// WorldBossChangeLevel base is replaced before the team property is written.
		DefaultStatus = GrowTable.Get(GROW_TABLE_ID).Get(m_nLevel, m_nDifficulty);
		DefaultStatus.SetValue(eGrowStatusType.CHA_TEAM_PROPERTY, (float)attribute);
		m_bChanged = true;
	}

    public void AddGrowTemplateData(string strKey, GrowTemplateData templateData)
    {
        if (!m_dicGrowTemplateData.ContainsKey(strKey))
        {
            m_dicGrowTemplateData.Add(strKey, templateData);
            m_bChanged = true;
        }
    }

    public void AddRuneGrowTemplateData(GrowTemplateData templateData)
    {
        this.m_RuneItemGrowTemplateDataList.Add(templateData);
        m_bChanged = true;
    }

    public void AddSetItemData(string strkey, GrowTemplateData templateData)
    {
        if (!m_dicGrowTemplateDataSetAbility.ContainsKey(strkey))
        {
            m_dicGrowTemplateDataSetAbility.Add(strkey, templateData);
            m_bChanged = true;
        }
    }

    public void AddViewPassiveGrowTemplateData(GrowTemplateData templateData)
    {
        this.m_ViewPassiveGrowTemplateDataList.Add(templateData);
        m_bChanged = true;
    }

    /// <summary>
    /// A null or empty key returns early, and a missing key leaves the changed flag untouched.
    /// </summary>
    public void RemoveSetItemData(string strKey)
    {
        if (string.IsNullOrEmpty(strKey))
        {
            return;
        }

        if (m_dicGrowTemplateDataSetAbility.ContainsKey(strKey))
        {
            m_dicGrowTemplateDataSetAbility.Remove(strKey);
            m_bChanged = true;
        }
    }

    public void ClearSetItemData()
    {
        // Keys are copied first because removing entries while enumerating a Dictionary throws.
        List<string> listRemoveKey = new List<string>();

        foreach (KeyValuePair<string, GrowTemplateData> kv in m_dicGrowTemplateDataSetAbility)
        {
            listRemoveKey.Add(kv.Key);
        }

        foreach (var key in listRemoveKey)
        {
            RemoveSetItemData(key);
        }
    }

    public GrowTemplateData GetGrowTemplateData(string strKey)
    {
        GrowTemplateData reval = null;

        // Returns null for a missing key; a null key makes TryGetValue throw.
        if (m_dicGrowTemplateData.TryGetValue(strKey, out reval))
            return reval;

        return null;
    }

    public void RemoveGrowTemplateData(string strKey)
    {
        if (string.IsNullOrEmpty(strKey))
        {
            return;
        }

        if (m_dicGrowTemplateData.ContainsKey(strKey))
        {
            m_dicGrowTemplateData.Remove(strKey);
            m_bChanged = true;
        }
    }

    public void ClearRuneGrowTemplateData()
    {
        this.m_RuneItemGrowTemplateDataList.Clear();
        m_bChanged = true;
    }

    public void ClearViewPassiveGrowTemplateData()
    {
        this.m_ViewPassiveGrowTemplateDataList.Clear();
        m_bChanged = true;
    }

    /// <summary>
    /// Despite the name, keys are matched with Contains, so "A_" also removes "X_A_1".
    /// </summary>
    public void RemoveGrowTemplateDataPrefix(string strPrefix)
    {
        List<string> listRemoveKey = new List<string>();

        foreach (KeyValuePair<string, GrowTemplateData> kv in m_dicGrowTemplateData)
        {
            if (kv.Key.Contains(strPrefix))
            {
                listRemoveKey.Add(kv.Key);
            }

        }
        foreach (var key in listRemoveKey)
        {
            RemoveGrowTemplateData(key);
        }
    }

   

    /// <summary>
    /// Adds each of the first 187 status type indexes from the given data onto the current status,
    /// so layers stack additively in call order.
    /// </summary>
    private void CalcGrow(GrowTemplateData templateData)
    {
        for (int i = 0; i < 187; ++i)
        {
            float value = this.m_status.GetValue((eGrowStatusType)i) + templateData.GetValue((eGrowStatusType)i);
            this.m_status.SetValue((eGrowStatusType)i, value);
        }
    }

	public void Change()
	{
		m_bChanged = true;
	}

    /// <summary>
    /// Only main characters are handled here. Sub characters go through
    /// SetSubCharacterViewPassiveGrowTemplate, which returns early for main ones.
    /// </summary>
    public void SetMainCharacterViewPassiveGrowTemplate(CharacterInstanceData _InstanceData)
    {
        if(_InstanceData == null)
        {
            return;
        }
        if(!_InstanceData.IsMain)
        {
            return;
        }
        List<SkillTreeInstance> listPassiveSkillTreeInstance = BaseManager<UserManager>.Instance.GetSelf().Skill_Tree_Instance.GetPassiveSkills(_InstanceData.UUID);
        List<SkillTreeInstance> listTeamPassiveSkillTreeInstance = BaseManager<UserManager>.Instance.GetSelf().Skill_Tree_Instance.GetTeamPassiveSkills(_InstanceData.UUID);
        ItemInstanceInfo weaponInstance = _InstanceData.GetPartItem(eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_WEAPON);

        SetMainCharacterViewPassiveGrowTemplate(listPassiveSkillTreeInstance, listTeamPassiveSkillTreeInstance, weaponInstance);
    }

    /// <summary>
    /// Replaces the whole view-passive list and then recalculates at once. Skill-tree passives are
    /// added without the type filter, but the weapon skill in slot 0 passes through
    /// FilterViewPassiveType.
    /// </summary>
    public void SetMainCharacterViewPassiveGrowTemplate(List<SkillTreeInstance> listPassiveSkillTreeInstance, List<SkillTreeInstance> listTeamPassiveSkillTreeInstance, ItemInstanceInfo _weaponInstance)
    {
        if (m_ViewPassiveGrowTemplateDataList == null)
        {
            return;
        }

        this.ClearViewPassiveGrowTemplateData();

        if (listPassiveSkillTreeInstance != null)
        {
            for (int i = 0; i < listPassiveSkillTreeInstance.Count; i++)
            {
                SetMainCharacterViewPassiveGrowTemplate(listPassiveSkillTreeInstance[i]);
            }
        }

        if (listTeamPassiveSkillTreeInstance != null)
        {
            for (int i = 0; i < listTeamPassiveSkillTreeInstance.Count; i++)
            {
                SetMainCharacterViewPassiveGrowTemplate(listTeamPassiveSkillTreeInstance[i]);
            }
        }

        if (_weaponInstance != null)
        {
            
            stItemSkillData _stItemSkillData = new stItemSkillData();
            if (_weaponInstance.GetSkill(0, ref _stItemSkillData) == true)
            {
                SetMainCharacterViewWeaponOptionGrowTemplate(_stItemSkillData.SKILL_ID, _stItemSkillData.SKILL_LEVEL);
            }
        }
        this.RecalcStatus();
    }

    private void SetMainCharacterViewWeaponOptionGrowTemplate(string strSkillID, int nSkillLevel)
    {
        if (string.IsNullOrEmpty(strSkillID))
        {
            return;
        }

        // The skill id string is converted by HavanaGlobal.GetInteger before the skill lookups.
        int nSkillDataid = HavanaGlobal.GetInteger(strSkillID);
        SkillInstance _SkillInstance = BaseManager<SkillManager>.Instance.MakeInstanceSkill(nSkillDataid);

        if (_SkillInstance == null)
        {
            return;
        }

        SkillDataSet _SkillDataSet = new SkillDataSet();
        if (!BaseManager<SkillManager>.Instance.TryGetSkillDataSet(nSkillDataid, out _SkillDataSet))
        {
            return;
        }
        List<int> _SkillStartList = _SkillDataSet.SKILL_START;
        if (_SkillStartList == null || _SkillStartList.Count <= 0)
        {
            return;
        }
        // Only the first entry of SKILL_START is used to build the ability.
        Skill_TemplateData _TemplateData = BaseManager<SkillManager>.Instance.GetTemplateData(_SkillStartList[0]);

        if (_TemplateData == null)
        {
            return;
        }
        GrowTemplateData templateData = BaseManager<SkillManager>.Instance.GetInstanceSkillAbility(_SkillInstance, _TemplateData, nSkillLevel);
        if (templateData != null)
        {
            bool bCheckStatus = true;
            // One excluded status type rejects the whole weapon-skill grow, not just that value.
            foreach (stGrowValue stValue in templateData.VALUES)
            {
                if (FilterViewPassiveType(stValue.statusType) == false)
                {
                    bCheckStatus = false;
                    break;
                }

            }
            if(bCheckStatus == true)
                this.AddViewPassiveGrowTemplateData(templateData);
        }



    }

    /// <summary>
    /// Any missing skill, data set, start list or template silently skips this passive.
    /// </summary>
    private void SetMainCharacterViewPassiveGrowTemplate(SkillTreeInstance _skillTreeinstance)
    {
        if (_skillTreeinstance == null)
        {
            return;
        }

        int nSkillDataid = _skillTreeinstance.SKILL_DATA_ID;
        SkillInstance _SkillInstance = BaseManager<SkillManager>.Instance.MakeInstanceSkill(nSkillDataid);

        if (_SkillInstance == null)
        {
            return;
        }

        SkillDataSet _SkillDataSet = new SkillDataSet();
        if (!BaseManager<SkillManager>.Instance.TryGetSkillDataSet(nSkillDataid, out _SkillDataSet))
        {
            return;
        }
        List<int> _SkillStartList = _SkillDataSet.SKILL_START;
        if (_SkillStartList == null || _SkillStartList.Count <= 0)
        {
            return;
        }
        Skill_TemplateData _TemplateData = BaseManager<SkillManager>.Instance.GetTemplateData(_SkillStartList[0]);
        if (_TemplateData == null)
        {
            return;
        }
        GrowTemplateData templateData = BaseManager<SkillManager>.Instance.GetInstanceSkillAbility(_SkillInstance, _TemplateData, _skillTreeinstance.SKILL_LEVEL);
        if (templateData != null)
        {
            this.AddViewPassiveGrowTemplateData(templateData);
        }
    }

    //점수 캐릭패시브 관련
    public void SetSubCharacterViewPassiveGrowTemplate(CharacterInstanceData _InstanceData)
    {
        if (_InstanceData == null)
        {
            return;
        }
        if (_InstanceData.IsMain)
        {
            return;
        }

        CharacterTemplateData _CharacterTemplateData = _InstanceData.CharacterTemplate;
        if (_CharacterTemplateData == null)
        {
            return;
        }

        string SkillTable = _InstanceData.CharacterTemplate.GetString(eCharacterTemplateDataType.CHARACTER_SKILL);
        CharacterSkillData _CharacterSkillData = BaseManager<CharacterManager>.Instance.GetCharacterSkill(SkillTable);

        if(_CharacterSkillData == null)
        {
            return;
        }
        List<string> listPassiveSkillIndex = _CharacterSkillData.GetListString(eCharacterSkillProperty.PASSIVE);
        List<string> listPassiveSkillCondition = _CharacterSkillData.GetListString(eCharacterSkillProperty.PASSIVE_CONDITION);
        if(listPassiveSkillIndex == null || listPassiveSkillCondition == null)
        {
            return;
        }

        SetSubCharacterViewPassiveGrowTemplate(listPassiveSkillIndex, listPassiveSkillCondition, _InstanceData.TreeIndex, _InstanceData.UUID);


    }

    /// <summary>
    /// Clears the list, then for each passive index that passes its condition, builds the skill
    /// ability at the level stored for that character, then recalculates. Convert.ToInt32 throws on
    /// a non-numeric index.
    /// </summary>
    public void SetSubCharacterViewPassiveGrowTemplate(List<string> listPassiveSkillIndex, List<string> listPassiveSkillCondition, int nTreeIndex, string strCharacterUUID)
    {
        if (m_ViewPassiveGrowTemplateDataList == null)
        {
            return;
        }
        this.ClearViewPassiveGrowTemplateData();

        for (int i = 0; i < listPassiveSkillIndex.Count; i++)
        {
            //조건검사
            if(!this.ArrayConditionCheck(listPassiveSkillIndex, listPassiveSkillCondition, i, nTreeIndex))
            {
                continue;
            }
            int nSkillDataid = Convert.ToInt32(listPassiveSkillIndex[i]);

            SkillDataSet _SkillDataSet = new SkillDataSet();
            if (!BaseManager<SkillManager>.Instance.TryGetSkillDataSet(nSkillDataid, out _SkillDataSet))
            {
                continue;
            }
            List<int> _SkillStartList = _SkillDataSet.SKILL_START;
            if (_SkillStartList == null || _SkillStartList.Count <= 0)
            {
                continue;
            }
            Skill_TemplateData _TemplateData = BaseManager<SkillManager>.Instance.GetTemplateData(_SkillStartList[0]);
            if (_TemplateData == null)
            {
                continue;
            }
            SkillInstance _SKillInstance = BaseManager<SkillManager>.Instance.MakeInstanceSkill(nSkillDataid);
            if (_SKillInstance == null)
            {
                continue;
            }

            // Tags are 1-based, so index 0 is looked up as "PASSIVE_1".
            string strSkillTag = "PASSIVE_" + (i+1).ToString();
            SkillInstanceData _SkillInstanceData = BaseManager<UserManager>.Instance.GetSelf().Skill_Instance.GetSkillDataBySkillTag(strCharacterUUID, strSkillTag);
            if(_SkillInstanceData == null)
            {
                continue;
            }
            // The instance level is set from saved data and also passed explicitly to
            // GetInstanceSkillAbility.
            _SKillInstance.SkillLevel = _SkillInstanceData.SKILL_LEVEL;
            GrowTemplateData templateData = BaseManager<SkillManager>.Instance.GetInstanceSkillAbility(_SKillInstance, _TemplateData, _SkillInstanceData.SKILL_LEVEL);
            if (templateData == null)
            {
                continue;
            }
            bool bCheckStatus = true;
            foreach (stGrowValue stValue in templateData.VALUES)
            {

                if(FilterViewPassiveType(stValue.statusType) == false)
                {
                    bCheckStatus = false;
                    break;
                }
            }
            if (bCheckStatus == true)
                this.AddViewPassiveGrowTemplateData(templateData);
        }
        this.RecalcStatus();
    }

    /// <summary>
    /// Returns false for shield, on-attack drain or element, and weapon-option drain, cooldown and
    /// skill-damage types; callers reject the whole template when any value fails.
    /// </summary>
    private bool FilterViewPassiveType(eGrowStatusType _statusType)
    {

        //캐릭터 스킬 관련
        if (_statusType == eGrowStatusType.SKILL_MAXHP_PER_SHIELD)
        {
            return false;
        }
        if (_statusType == eGrowStatusType.SKILL_PER_PASSIVE_ATTACK_DRAIN)
        {
            return false;
        }
        if (_statusType == eGrowStatusType.SKILL_PER_PASSIVE_ATTACK_FIRE)
        {
            return false;
        }
        if (_statusType == eGrowStatusType.SKILL_PER_PASSIVE_ATTACK_ICE)
        {
            return false;
        }
        if (_statusType == eGrowStatusType.SKILL_PER_PASSIVE_ATTACK_POISON)
        {
            return false;
        }
        if (_statusType == eGrowStatusType.SKILL_MAXHP_PER_SHIELD_PROPERTY)
        {
            return false;
        }


        //무기 옵션 스킬 관련
        if (_statusType == eGrowStatusType.ITEM_OPTION_PER_ATTACK_DRAIN_PROPERTY)
        {
            return false;
        }
        if (_statusType == eGrowStatusType.ITEM_OPTION_PER_ATTACK_DRAIN)
        {
            return false;
        }
        if (_statusType == eGrowStatusType.ITEM_OPTION_PER_COOLTIME_BYKILL)
        {
            return false;
        }
        if (_statusType == eGrowStatusType.ITEM_OPTION_PER_DAMAGE_BYSKILL)
        {
            return false;
        }

        return true;
    }

    //점수 캐릭패시브 관련

    private bool ArrayConditionCheck(List<string> skillArray, List<string> conditionArray, int i, int _TreeIndex)
    {
        if (skillArray == null)
            return true;

        if (conditionArray == null)
            return true;

        if (skillArray.Count != conditionArray.Count)
            return true;

        if (conditionArray[i] == null)
            return true;

        int nConditionDataID = Convert.ToInt32(conditionArray[i]);
        int nvalue = _TreeIndex;

        if (!BaseManager<ConditionManager>.Instance.CheckCondition(nConditionDataID, null, nvalue))
            return false;

        return true;
    }

    public bool IsViewPassive()
    {
        if (this.m_ViewPassiveGrowTemplateDataList == null)
            return false;

        if (this.m_ViewPassiveGrowTemplateDataList.Count == 0)
            return false;

        return true;

    }


    /// <summary>
    /// Copies the other table's view-passive entries through an array, so copying from itself still
    /// works because the snapshot is taken before Clear. The entries themselves are shared, and the
    /// table is not marked changed, so the copied passives apply only once something else triggers
    /// a rebuild.
    /// </summary>
    public void CopyPassiveStat(CharacterFactorTable _Copyvalue)
    {
        if (_Copyvalue == null)
            return;

        if (this.m_ViewPassiveGrowTemplateDataList == null || _Copyvalue.ViewPassiveGrowTemplateDataList == null)
            return;

       GrowTemplateData[] GrowData = new GrowTemplateData[_Copyvalue.ViewPassiveGrowTemplateDataList.Count];

       _Copyvalue.ViewPassiveGrowTemplateDataList.CopyTo(GrowData);
       this.m_ViewPassiveGrowTemplateDataList.Clear();
       this.m_ViewPassiveGrowTemplateDataList.AddRange(GrowData);
    }

}
