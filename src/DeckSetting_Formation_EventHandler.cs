/*
 * Runs the team formation panel of a deck-setting screen for one camp. The camp's slot data is
 * read from the user's swap data and each slot's character is pushed into the formation slot
 * views. The panel keeps the main character registered in the camp and shows a team combat power
 * figure, coloured against the parent's stage recommendation. Add, remove, clear and auto-place
 * each edit the camp data, then call _Refresh, which redraws the slots, the skill item and the
 * power label in that order. Clicking a filled slot removes its character through the callback
 * that OnEnable registers on every slot.
 */
using UnityEngine;
using System.Collections.Generic;

public class DeckSetting_Formation_EventHandler : CacheObject
{
    /// <summary>
    /// The six formation positions. The int value is used directly as an index into
    /// m_MasterGridItem and as the camp slot index when a clicked character is removed.
    /// </summary>
    public enum eFormationPosType
    {
        E_POS_1 = 0,
        E_POS_2,
        E_POS_3,
        E_POS_4,
        E_POS_5,
        E_POS_6,
        E_POS_MAX,
    }

    [SerializeField] protected UISprite m_MainCharacterIcon;
    [SerializeField] protected UILabel m_Team_AttackStat_Label;
    [SerializeField] private UIAtlas m_Colored_Atlas;
    [SerializeField] private UIAtlas m_GrayScale_Atlas;

    /// <summary>
    /// Slot views indexed by eFormationPosType. Team refresh and AddCharacter use only the first
    /// six, and fewer if the array is shorter.
    /// </summary>
    [SerializeField] protected DeckSetting_Master_FormationGridItem[] m_MasterGridItem;
    /// <summary>
    /// One toggle per camp. Each carries a Formation_Deck_State_EventHandler whose CAMP_INDEX
    /// identifies the camp it selects.
    /// </summary>
    [SerializeField] protected UIToggle[] m_FormationToggleBtn;
    [SerializeField] protected DeckSetting_HavanaSkillGridItem_EventHandler m_HavanaSkillGridItem;

    // 메인 캐릭터
    protected CharacterInstanceData m_Maincharacter = null;    

    private BaseDeckSetting_EventHandler m_Parent;
    protected eCampIndexType m_eCampIndex;

    // 전투력 색 설정 관련
    // 최대추천전투력 기준퍼센트
    protected float m_fMaxAttackValuePer = 1.2f;
    // 최저추천전투력 기준퍼센트
    protected float m_fMinAttackValuePer = 0.8f;
    /// <summary>
    /// The label is coloured by comparing the team total with the recommended power times the
    /// ratios. With a recommendation of 10000 and the default ratios, a total of 12000 or more is
    /// upper, 8000 or less is lower, and anything between is normal. OnEnable may replace both the
    /// ratios and the colours from game settings.
    /// </summary>
    protected Color m_UpperRecommendColor = Color.green;            // 최대추천전투력이상
    protected Color m_NormalRecommendColor = Color.yellow;          // 추천
    protected Color m_LowerRecommendColor = Color.red;              // 최저추천전투력이하

    public UIAtlas COLOR_ICON_ATLAS    {   get { return m_Colored_Atlas;   }       }
	public UIAtlas GRAYSCALE_ICON_ATLAS    {   get { return m_GrayScale_Atlas;   }       }
	
    public CharacterInstanceData MAIN_CHARACTER
    {
        get { return m_Maincharacter; }
        set { m_Maincharacter = value; }
    }

    public BaseDeckSetting_EventHandler PARENT
    {
        get { return m_Parent; }
        set { m_Parent = value; }
    }

    public DeckSetting_Master_FormationGridItem[] SelectedMaster
    {
        get { return m_MasterGridItem; }
    }

    /// <summary>
    /// Assigning a camp reloads the whole panel at once, unlike OnToggleValueChange, which writes
    /// the field directly.
    /// </summary>
    public eCampIndexType CAMP_INDEX
    {
        get { return m_eCampIndex; }
        set
        {
            m_eCampIndex = value;
            _Refresh();
        }
    }

    /// <summary>
    /// Checks the toggle whose handler matches the camp and unchecks every other toggle. Toggles
    /// with no handler are left untouched. The value returned is false on every path.
    /// </summary>
    public bool SetToggle(eCampIndexType campIndex)
    {
        if (m_FormationToggleBtn == null || m_FormationToggleBtn.Length == 0)
        {
            return false;
        }

        for (int i = 0; i < m_FormationToggleBtn.Length; i++)
        {
            if (m_FormationToggleBtn[i] == null)
            {
                continue;
            }

            Formation_Deck_State_EventHandler toggleHandler = m_FormationToggleBtn[i].gameObject.GetComponent<Formation_Deck_State_EventHandler>();
            if (toggleHandler == null)
            {
                continue;
            }

            if (toggleHandler.CAMP_INDEX == campIndex)
            {
                m_FormationToggleBtn[i].Set(true, true);   
            }
            else
            {
                m_FormationToggleBtn[i].Set(false, false);
            }
        }    
        return false;
    }    

    /// <summary>
    /// Resolves the main character from the user's selected tree index and wires every slot's click
    /// to OnClickFormationItem. Both must be in place before _RefreshAttackStat can show anything,
    /// because it returns early while the main character is null.
    /// </summary>
    protected virtual void OnEnable()
    {
        int iSelectedCharacterTreeIndex = BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex;
        CharacterInstanceData characterData = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetCharacterData(iSelectedCharacterTreeIndex);
        MAIN_CHARACTER = characterData;


        if(m_MasterGridItem != null)
        {
            for (int i = 0; i < m_MasterGridItem.Length; ++i)
            {
                if (m_MasterGridItem[i] != null)
                {
                    m_MasterGridItem[i].SetCallBack(OnClickFormationItem);
                }                
            }
        }

        if (m_MainCharacterIcon != null && MAIN_CHARACTER != null)
        {
            m_MainCharacterIcon.spriteName = BaseManager<CharacterManager>.Instance.GetCharacterInfo(MAIN_CHARACTER.CharacterTemplate.GetString(eCharacterTemplateDataType.CHARACTER_INFO_ID), eCharacterInfoDataType.ICON);
        }

        // 전투력 색상처리 관련 처리부분
        string strUpperRecommendCombatPowerRatio = BaseManager<GameSetting>.Instance.GetGameData(eSettingData.UPPER_RECOMMEND_COMBAT_POWER);
        string strLowerRecommendCombatPowerRatio = BaseManager<GameSetting>.Instance.GetGameData(eSettingData.LOWER_RECOMMEND_COMBAT_POWER);

        if (!string.IsNullOrEmpty(strUpperRecommendCombatPowerRatio))
        {
            // An empty setting keeps the default ratio of 1.2 (upper) or 0.8 (lower).
            m_fMaxAttackValuePer = HavanaGlobal.GetFloat(strUpperRecommendCombatPowerRatio);
        }

        if (!string.IsNullOrEmpty(strLowerRecommendCombatPowerRatio))
        {
            m_fMinAttackValuePer = HavanaGlobal.GetFloat(strLowerRecommendCombatPowerRatio);
        }

        string strColor = BaseManager<GameSetting>.Instance.GetGameData(eSettingData.UPPER_RECOMMEND_COMBAT_POWER_COLOR);
        if (!string.IsNullOrEmpty(strColor))
        {
            // Colour settings store 0–255 components, and dividing by 255 maps them to Unity's 0–1
            // range. For example, (255, 128, 0) becomes roughly (1, 0.5, 0).
            Vector3 vTempColor = HavanaGlobal.GetVector3(strColor);
            m_UpperRecommendColor = new Color(vTempColor.x / 255.0f, vTempColor.y / 255.0f, vTempColor.z / 255.0f);
        }

        strColor = BaseManager<GameSetting>.Instance.GetGameData(eSettingData.RECOMMEND_COMBAT_POWER_COLOR);
        if (!string.IsNullOrEmpty(strColor))
        {
            Vector3 vTempColor = HavanaGlobal.GetVector3(strColor);
            m_NormalRecommendColor = new Color(vTempColor.x / 255.0f, vTempColor.y / 255.0f, vTempColor.z / 255.0f);
        }                    

        strColor = BaseManager<GameSetting>.Instance.GetGameData(eSettingData.LOWER_RECOMMEND_COMBAT_POWER_COLOR);
        if (!string.IsNullOrEmpty(strColor))
        {
            Vector3 vTempColor = HavanaGlobal.GetVector3(strColor);
            m_LowerRecommendColor = new Color(vTempColor.x / 255.0f, vTempColor.y / 255.0f, vTempColor.z / 255.0f);
        }                                
    }

    /// <summary>
    /// Does nothing if the camp cannot be fetched. Otherwise it makes sure the main character is in
    /// the camp's main list, then redraws. _RefreshTeamInfo must run before _RefreshAttackStat,
    /// because the power total is read from the slot views it fills.
    /// </summary>
    protected virtual void _Refresh()
    {
        CampDataInfo campInfo = BaseManager<UserManager>.Instance.GetSelf().SwapDataInfo.GetCamp(m_eCampIndex, true);
        if (campInfo == null)
        {
            return;
        }

        List<string> listMainCharacterUUID = campInfo.GetMainCharacter();

        if (MAIN_CHARACTER != null && !listMainCharacterUUID.Contains(MAIN_CHARACTER.UUID))
        {
            campInfo.ChangeMainCharacter(MAIN_CHARACTER.UUID);
        }

        _RefreshTeamInfo(campInfo);
        _RefreshHavanaSkillInfo(campInfo);
        _RefreshAttackStat();
    }

    /// <summary>
    /// Shows the camp's selected main character in the skill item, or clears the item when none is
    /// selected. If no camp is passed, it fetches the current one.
    /// </summary>
    protected void _RefreshHavanaSkillInfo(CampDataInfo campInfo = null)
    {
        if (campInfo == null)
        {
            campInfo = BaseManager<UserManager>.Instance.GetSelf().SwapDataInfo.GetCamp(m_eCampIndex, true);
        }

        if (campInfo == null)
        {
            return;
        }

        if (m_HavanaSkillGridItem != null)
        {
            if (string.IsNullOrEmpty(campInfo.GetSelectedMainCharacter()))
            {
                m_HavanaSkillGridItem.CHARACTER_INSTANCE_DATA = null;
            }
            else
            {
                CharacterInstanceData selectedMasterCharacterInstanceData = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetCharacterData(campInfo.GetSelectedMainCharacter());
                m_HavanaSkillGridItem.CHARACTER_INSTANCE_DATA = selectedMasterCharacterInstanceData;
            }
        }
    }

    private void _RefreshTeamInfo(CampDataInfo campInfo = null)
    {
        if (campInfo == null)
        {
            campInfo = BaseManager<UserManager>.Instance.GetSelf().SwapDataInfo.GetCamp(m_eCampIndex, true);
        }

        if (campInfo == null)
        {
            return;
        }

        // A sub-slot value of 0 means the slot is empty and its view is reset. Any other value is
        // a character tree index, which is resolved to instance data for that slot.
        for (int i = 0; i < 6; ++i )
        {
            if (m_MasterGridItem.Length - 1 < i)
            {
                break;
            }
                
            int iSubCharacterIndex = campInfo.GetSubSlot(i);

            if (iSubCharacterIndex == 0)
            {    
                m_MasterGridItem[i].Reset();
                continue;
            }
            
            CharacterInstanceData characterInstanceData = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetCharacterData(iSubCharacterIndex);
            m_MasterGridItem[i].CHARACTER_INSTACE_DATA = characterInstanceData;            
        }
    }

    /// <summary>
    /// Places the character in the camp's first empty sub slot, keyed by its TreeIndex. It returns
    /// false when there is no empty slot, the slot lies past six or past the grid, or the character
    /// is already in this camp. On success it refreshes and returns true.
    /// </summary>
    public virtual bool AddCharacter(CharacterInstanceData characterData)
    {
        CampDataInfo campInfo = BaseManager<UserManager>.Instance.GetSelf().SwapDataInfo.GetCamp(m_eCampIndex, true);
        if (campInfo == null)
        {
            return false;
        }

        int iSlotIdx = campInfo.GetSubSlotEmptyIndex();
        if (iSlotIdx < 0 || iSlotIdx >= 6)
        {
            return false;
        }

        if (iSlotIdx >= m_MasterGridItem.Length)
        {                        
            return false;
        }        

        if (campInfo.HasSubCharacter(characterData.TreeIndex) == true)
        {
            return false;
        }

        campInfo.SetSubSlot(characterData.TreeIndex, iSlotIdx);
        _Refresh();
        return true;
    }

    /// <summary>
    /// Returns false unless the character is in this camp at a valid slot. The removal is keyed by
    /// the tree index as a string plus that slot index, followed by a full refresh.
    /// </summary>
    public virtual bool RemoveCharacter(CharacterInstanceData characterData)
    {
        CampDataInfo campInfo = BaseManager<UserManager>.Instance.GetSelf().SwapDataInfo.GetCamp(m_eCampIndex, true);
        if (campInfo == null)
        {
            return false;
        }

        if (campInfo.HasSubCharacter(characterData.TreeIndex) == false)
        {
            return false;
        }

        int iSlotIdx = campInfo.GetSubSlotIndex(characterData.TreeIndex);
        if (iSlotIdx < 0)
        {
            return false;
        }
        
        campInfo.RemoveSlot(characterData.TreeIndex.ToString(), iSlotIdx);
        _Refresh();
        return true;
    }

    /// <summary>
    /// Empties every sub slot of the current camp, then redraws.
    /// </summary>
    public void RemoveAllCharacter()
    {
        CampDataInfo campInfo = BaseManager<UserManager>.Instance.GetSelf().SwapDataInfo.GetCamp(m_eCampIndex, true);
        if (campInfo == null)
        {
            return;
        }

        campInfo.ClearSubCharacter();
        _Refresh();
    }
   
    /// <summary>
    /// Called by a slot view with its position. Clicks on an empty slot, or on a character not in
    /// this camp, are ignored. Otherwise the position is used as the slot index for removal, and
    /// the view is cleared before the refresh.
    /// </summary>
    private void OnClickFormationItem(DeckSetting_Formation_EventHandler.eFormationPosType ePosType, DeckSetting_MasterGridItem_EventHandler gridItem)
    {
        CampDataInfo campInfo = BaseManager<UserManager>.Instance.GetSelf().SwapDataInfo.GetCamp(m_eCampIndex, true);
        if (campInfo == null)
        {
            return;
        }

        // 마스터가 없는 곳을 클릭 할 경우 처리안함.
        if (gridItem == null || gridItem.CHARACTER_INSTANCE_DATA == null)
        {
            return;
        }

        // 다른 포메이션에 추가된 캐릭터일 경우 처리 안함.
        if (campInfo.HasSubCharacter(gridItem.CHARACTER_INSTANCE_DATA.TreeIndex) == false)
        {
            return;
        }

        // 포메이션에서 제거한다.
        campInfo.RemoveSlot(gridItem.CHARACTER_INSTANCE_DATA.TreeIndex.ToString(), (int)ePosType);

        if (m_MasterGridItem[(int)ePosType] != null)
        {
            m_MasterGridItem[(int)ePosType].CHARACTER_INSTACE_DATA = null;
        }
        _Refresh();    
    }

    /// <summary>
    /// Reacts only when a toggle turns on and names a different camp. The field is set directly, so
    /// no local refresh happens here, and the change is passed on to the parent's CAMP_INDEX.
    /// </summary>
    public void OnToggleValueChange(UIToggle toggle, Formation_Deck_State_EventHandler handler)
    {
        if (toggle == null || handler == null)
        {
            return;
        }

        if (toggle.value == false)
        {
            return;
        }
        
        if ( m_eCampIndex != handler.CAMP_INDEX)
        {
            m_eCampIndex = handler.CAMP_INDEX;

            if (PARENT != null)            
                PARENT.CAMP_INDEX = handler.CAMP_INDEX;
        }



    }

    /// <summary>
    /// Clears the camp, sorts the user's sub characters strongest first, and adds the first entries
    /// up to six or the grid length. Each AddCharacter fills the next empty slot and refreshes, so
    /// a full placement redraws up to six times.
    /// </summary>
    public virtual void OnAutoPlace()
    {
        RemoveAllCharacter();
        List<CharacterInstanceData> listMaster = GetAutoPlaceMasters(BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetSubCharacterList(false));
        
        if (listMaster == null || listMaster.Count == 0)
        {
            return;
        }
        
        for (int i = 0; i < 6; ++i )
        {
            if (i >= m_MasterGridItem.Length)
            {
                break;
            }

            if (listMaster.Count > i && listMaster[i] != null)
            {
                AddCharacter(listMaster[i]);
            }
        }    
    }

    /// <summary>
    /// Sorts the given list in place and returns that same list. Returns null for a null or empty
    /// list.
    /// </summary>
    public List<CharacterInstanceData> GetAutoPlaceMasters(List<CharacterInstanceData> listMaster)
    {
        if (listMaster == null || listMaster.Count == 0)	
        {
            return null;
        }

        listMaster.Sort(_SortComparer);
        return listMaster;
    }

    /// <summary>
    /// Orders characters by descending score, where score is the TOTAL_DAMAGE stat plus the attack
    /// value weight. Nulls sort last. For example, scores of 500 and 300 give -1, so the 500
    /// character comes first.
    /// </summary>
    private int _SortComparer(CharacterInstanceData Data1, CharacterInstanceData Data2)
    {
        if (Data1 == Data2)
        {
            return 0;
        }

        if (Data1 == null)
        {
            return 1;
        }

        if (Data2 == null)
        {
            return -1;
        }

        float fCalcData1Stat = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.TOTAL_DAMAGE, Data1.FACTOR_TABLE) + BaseManager<FormulaTableManager>.Instance.GetAttackValueWeight(Data1);
        float fCalcData2Stat = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.TOTAL_DAMAGE, Data2.FACTOR_TABLE) + BaseManager<FormulaTableManager>.Instance.GetAttackValueWeight(Data2);
        

		if (fCalcData1Stat > fCalcData2Stat)
		{
			return -1;
		}
		else if (fCalcData1Stat < fCalcData2Stat)
		{
			return 1;
		}

		return 0;
    }    

    // 전투력
    private void _RefreshAttackStat()
    {        
        // 적정전투력 기준
        int iRecommendedCombatPower = 0;

        // 전투력 색상 처리 관련
        if (PARENT != null)
        {
            // With a parent but no stage template, the label is left unchanged. With no parent,
            // the recommendation stays 0, so any total of 0 or more gets the upper colour.
            if(PARENT.STAGE_TEMPLATE == null)   return;
            iRecommendedCombatPower = PARENT.STAGE_TEMPLATE.RECOMMEND_DAMAGE;            
        }        

        if (m_Maincharacter == null)
        {
            return;
        }

        float fTotalAttackValue = 0;

        if (m_MasterGridItem.Length != 0)
        {
            for (int i = 0; i < m_MasterGridItem.Length; ++ i)
            {
                if (m_MasterGridItem[i] == null || m_MasterGridItem[i].CHARACTER_INSTACE_DATA == null)
                {
                    continue;
                }

                if (m_MasterGridItem[i].CHARACTER_INSTACE_DATA.CharacterTemplate == null )
                {
                    continue;
                }
                
                int iSkillLevel = BaseManager<FormulaTableManager>.Instance.GetSkillLevelValue(m_MasterGridItem[i].CHARACTER_INSTACE_DATA);
                int iWeight = BaseManager<GameSetting>.Instance.GetWeight_AttackValue(iSkillLevel);
                // The stat is truncated to int before the weight is added. For example, 1234.9
                // with a weight of 50 counts as 1284.
                int iFactor = (int)BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.TOTAL_DAMAGE, m_MasterGridItem[i].CHARACTER_INSTACE_DATA.FACTOR_TABLE) + BaseManager<FormulaTableManager>.Instance.GetAttackValueWeight(m_MasterGridItem[i].CHARACTER_INSTACE_DATA);
                fTotalAttackValue += iFactor;
            }
        }

        // Prepares the main character's factor table before its own score is computed and added to
        // the slot total.
        m_Maincharacter.FACTOR_TABLE.SetMainCharacterViewPassiveGrowTemplate(m_Maincharacter);
		
		int mainFactor = ( int )BaseManager<FormulaTableManager>.Instance.CalcStat( eStatCalcType.TOTAL_DAMAGE , m_Maincharacter.FACTOR_TABLE ) + BaseManager<FormulaTableManager>.Instance.GetAttackValueWeight( m_Maincharacter );

        fTotalAttackValue += mainFactor;

        if (m_Team_AttackStat_Label != null)
        {
            // The "#,##0" format adds thousands separators and no decimals, so 12345 shows as
            // "12,345".
            m_Team_AttackStat_Label.text = fTotalAttackValue.ToString("#,##0");

            if (fTotalAttackValue >= ( iRecommendedCombatPower * m_fMaxAttackValuePer))
            {
                m_Team_AttackStat_Label.color = m_UpperRecommendColor;
            }
            else if (fTotalAttackValue <= ( iRecommendedCombatPower * m_fMinAttackValuePer))
            {
                m_Team_AttackStat_Label.color = m_LowerRecommendColor;
            }
            else
            {
                m_Team_AttackStat_Label.color = m_NormalRecommendColor;
            }
        }
    }

    /// <summary>
    /// Sums SKILL_LEVEL over the skill tree entries stored for the UUID, skipping null entries.
    /// Returns 0 when there are none.
    /// </summary>
    private int GetMainCharacterTotalSkillLevel(string strCharUUID)
    {
        List<SkillTreeInstance> listSTI = BaseManager<UserManager>.Instance.GetSelf().Skill_Tree_Instance.GetSkillTreeDatas(strCharUUID);

        if (listSTI == null || listSTI.Count == 0)
        {
            return 0;
        }

        int iLevelSum = 0;
        for (int i = 0; i < listSTI.Count; ++ i)
        {
            if (listSTI[i] == null)
            {
                continue;
            }

            iLevelSum += listSTI[i].SKILL_LEVEL;
        }

        return iLevelSum;
    }


    /// <summary>
    /// Adds up the levels of the character's social, active and passive skill instances whose open
    /// conditions pass. Returns 1 instead of 0 when any lookup is missing or nothing is counted.
    /// </summary>
    private int GetSkillLevelValue(CharacterInstanceData _characterInstanceData)
    {
		int iStat = 0;
		if (_characterInstanceData == null)
		{
			return 1;
		}

		if (_characterInstanceData.CharacterTemplate == null)
		{
			return 1;
		}

		List<SkillInstanceData> instanceDataList = BaseManager<UserManager>.Instance.GetSelf().Skill_Instance.GetSkillDataList(_characterInstanceData.UUID);
		if (instanceDataList == null)
		{
			return 1;
		}

		string characterSkillIndex = _characterInstanceData.CharacterTemplate.GetString(eCharacterTemplateDataType.CHARACTER_SKILL);
		CharacterSkillData skillData = BaseManager<CharacterManager>.Instance.GetCharacterSkillList(characterSkillIndex);
		if (skillData == null)
		{
			return 1;
		}

		//Condition Array for Other Skill
		List<string> arrayOtherSkillCondition = skillData.GetListString(eCharacterSkillProperty.SOCIAL_SKILL_OPEN_CONDITION);
		List<string> arrayOtherSkill = skillData.GetListString(eCharacterSkillProperty.SOCIAL_SKILL);
		string childNodeIndex = _characterInstanceData.CharacterTemplate.TEMPLATE_INDEX;
		// Index i pairs a skill id with its condition. The loop stops at the first id unknown to
		// SkillManager, or if the two lists differ in length. Matching instances carry the tag
		// "SOCIAL_SKILL_" plus i+1, so i=0 matches "SOCIAL_SKILL_1".
		for (int i = 0; i < arrayOtherSkill.Count; ++i)
		{
			int skillId = 0;
			int.TryParse(arrayOtherSkill[i], out skillId);
			SkillDataSet TM;
			if (BaseManager<SkillManager>.Instance.TryGetSkillDataSet(skillId, out TM) == false)
			{
				break;
			}

			if (arrayOtherSkill.Count != arrayOtherSkillCondition.Count)
			{
				break;
			}
			
			if (!ArrayConditionCheck(arrayOtherSkill, arrayOtherSkillCondition, i, childNodeIndex))
			{
				continue;
			}

			foreach (SkillInstanceData Data in instanceDataList)
			{
				int value = System.Convert.ToInt32(arrayOtherSkill[i]);
				if (Data.SKILL_TAG == "SOCIAL_SKILL_" + (i + 1))
				{
					iStat += Data.SKILL_LEVEL;
				}
			}
		}

		//Condition Array for 안히든
		List<string> arrayActiveCondition = skillData.GetListString(eCharacterSkillProperty.SKILL_CONDITION);
		List<string> arrayActiveSkill = skillData.GetListString(eCharacterSkillProperty.SKILL);
		// Follows the same rules as the social loop, but matches tags "SKILL_1", "SKILL_2" and so
		// on.
		for (int i = 0; i < arrayActiveSkill.Count; ++i)
		{
			int skillId = 0;
			int.TryParse(arrayActiveSkill[i], out skillId);
			SkillDataSet TM;
			if (BaseManager<SkillManager>.Instance.TryGetSkillDataSet(skillId, out TM) == false)
			{
				break;
			}

			if (arrayActiveSkill.Count != arrayActiveCondition.Count)
			{
				break;
			}

			if (!ArrayConditionCheck(arrayActiveSkill, arrayActiveCondition, i, childNodeIndex))
			{
				continue;
			}

            foreach (SkillInstanceData Data in instanceDataList)
			{
				int value = System.Convert.ToInt32(arrayActiveSkill[i]);
				if (Data.SKILL_TAG == "SKILL_" + (i + 1))
				{
					iStat += Data.SKILL_LEVEL;
				}
			}
		}

		//Condition Array for 숨겨진
		List<string> arrayPassiveCondition = skillData.GetListString(eCharacterSkillProperty.PASSIVE_CONDITION);
		List<string> arrayPassiveSkill = skillData.GetListString(eCharacterSkillProperty.PASSIVE);
		// Passive tags come from ePopUpInfoSkillTag PASSIVE_1 to PASSIVE_3 for i of 0 to 2. Higher
		// indexes get no tag of their own.
		for (int i = 0; i < arrayPassiveSkill.Count; ++i)
		{
			int skillId = 0;
			int.TryParse(arrayPassiveSkill[i], out skillId);
			SkillDataSet TM;
			if (BaseManager<SkillManager>.Instance.TryGetSkillDataSet(skillId, out TM) == false)
			{
				break;
			}

			if (arrayPassiveSkill.Count != arrayPassiveCondition.Count)
			{
				break;
			}

			if (!ArrayConditionCheck(arrayPassiveSkill, arrayPassiveCondition, i, childNodeIndex))
			{
				continue;
			}

            foreach (SkillInstanceData Data in instanceDataList)
			{
				int value = System.Convert.ToInt32(arrayPassiveSkill[i]);
				string strPassiveSkillTag = string.Empty;
				if (i == 0)
				{
					strPassiveSkillTag = ePopUpInfoSkillTag.PASSIVE_1.ToString();
				}
				else if (i == 1)
				{
					strPassiveSkillTag = ePopUpInfoSkillTag.PASSIVE_2.ToString();
				}
				else if (i == 2)
				{
					strPassiveSkillTag = ePopUpInfoSkillTag.PASSIVE_3.ToString();
				}

				if (Data.SKILL_TAG == strPassiveSkillTag)
				{
					iStat += Data.SKILL_LEVEL;
				}
			}
		}

		if (iStat != 0)
		{
			return iStat;
		}

		return 1;
    }
	/// <summary>
	/// Treats missing lists, mismatched lengths, a null entry or an empty template index as
	/// passing. It fails only when no character tree node exists for the template, or when
	/// ConditionManager rejects the condition id for that node's m_nIndex. Non-numeric condition or
	/// template text throws from Convert.ToInt32 or int.Parse.
	/// </summary>
	private bool ArrayConditionCheck(List<string> skillArray, List<string> conditionArray, int i, string template_Index)
	{
		if (skillArray == null)
		{
			return true;
		}

		if (conditionArray == null)
		{
			return true;
		}

		if (skillArray.Count != conditionArray.Count)
		{
			return true;
		}

		if (conditionArray[i] == null)
		{
			return true;
		}

		int value = System.Convert.ToInt32(conditionArray[i]);

		string childNodeIndex = template_Index;
		if (childNodeIndex == string.Empty)
		{
			return true;
		}

		int childTemplateIndex = int.Parse(childNodeIndex);

		CharTreeNode treeNode = BaseManager<CharTreeManager>.Instance.GetCharTreeByTemplateID(childTemplateIndex);

		if (treeNode == null)
		{
			return false;
		}

		int databaseIndex = treeNode.m_nIndex;

		if (!BaseManager<ConditionManager>.Instance.CheckCondition(value, null, databaseIndex))
		{
			return false;
		}

		return true;
	}

}
