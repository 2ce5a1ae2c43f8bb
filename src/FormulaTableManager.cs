/*
 * Builds five formula calculators from one loaded combat table and routes combat, stat, aggro and
 * enhancement queries to them. It also computes a character's power index from its skill levels.
 * Init requests the table file, and LoadTable constructs each formula and hands it the same parsed
 * data struct. Until that runs, the formula fields are null, so each wrapper that forwards to a
 * formula returns a zero, false or empty default instead. Enhancement lookups read ability data
 * from the character manager, and the power index sums skill levels from the local user's skill
 * records, gated by per-slot unlock conditions.
 */
using System.Collections.Generic;
using SimpleJSON;

public class FormulaTableManager : BaseManager<FormulaTableManager>
{
    private CombatFormula m_combatFormula;
    private StatFormula m_statFormula;
    private OppositionFormula m_oppositionFormula;
    private ScoreFormula m_ScoreFormula;
    private AggroFormula m_AggroFormula;

    private Dictionary<eFormulaType, BaseFormula> m_dicFormula = new Dictionary<eFormulaType, BaseFormula>();
    /// <summary>
    /// Scratch factor table reused by the GrowTemplateData overload of CalcStat, so that overload
    /// builds no new table per call.
    /// </summary>
    CharacterFactorTable m_TempFactorTable = new CharacterFactorTable();
    public FormulaTableManager()
    {
    }
    public bool MakeDamage0 { set; get; }
    public override void Init()
    {
        // LoadTable is passed as the callback that receives the parsed root, and the formula
        // fields stay null until it runs.
        LoadDataFile("COMBAT_TABLE", LoadTable);
    }
    JSONDataStruct dataStruct = new JSONDataStruct();
    private void LoadTable(JSONNode root)
    {
        // The node is turned back into text and reparsed into this field, and all five formulas
        // below are handed this same instance in a fixed order.
        dataStruct.LoadJSONText(root.ToString());

        m_combatFormula = new CombatFormula();
        m_combatFormula.Init(dataStruct);

        m_statFormula = new StatFormula();
        m_statFormula.Init(dataStruct);

        m_oppositionFormula = new OppositionFormula();
        m_oppositionFormula.Init(dataStruct);

        m_ScoreFormula = new ScoreFormula();
        m_ScoreFormula.Init(dataStruct);

        m_AggroFormula = new AggroFormula();
        m_AggroFormula.Init(dataStruct);
    }
    /// <summary>
    /// Reads the table file directly into a fresh data struct and returns it without building any
    /// formula.
    /// </summary>
    private JSONDataStruct LoadTable()
    {
        JSONDataStruct dataStruct = new JSONDataStruct();
        dataStruct.LoadJSONFile("COMBAT_TABLE");
        return dataStruct;
    }
    public stDamageInfo CalcDamage(BaseObject srcCharacter, BaseObject dstCharacter, SkillInstance skill_Instance, Skill_TemplateData skillTemplate, float fAnimationLength)
    {
        if (m_combatFormula != null)
            return m_combatFormula.CalcDamage(srcCharacter, dstCharacter, skill_Instance, skillTemplate, fAnimationLength);

        return new stDamageInfo();
    }
    public float CalcAttackCoolTime(BaseObject srcCharacter)
    {
        if (m_combatFormula != null)
            return m_combatFormula.CalcAttackCoolTime(srcCharacter);

        return 0.0f;
    }
    public float CalcAttackSpeed(BaseObject srcCharacter, SkillInstance skillInstance)
    {
        if (m_combatFormula != null)
            return m_combatFormula.CalcAttackSpeed(srcCharacter, skillInstance);

        return 0.0f;
    }
    public float CalcHeal(BaseObject srcCharacter, BaseObject dstCharacter, SkillInstance skill_Instance, Skill_TemplateData skillTemplate, bool bFirstDot)
    {
        if (m_combatFormula != null)
            return m_combatFormula.CalcHealData(srcCharacter, dstCharacter, skill_Instance, skillTemplate, bFirstDot);

        return 0.0f;
    }
    public bool CalcCrowdControl_1(BaseObject srcCharacter, eHavanaObjectState state)
    {
        if (m_combatFormula != null)
            return m_combatFormula.CalcCrowdControl_1(srcCharacter, state);

        return false;
    }

    public bool CalcCrowdControl_2(BaseObject srcCharacter,  eCharacterState state)
    {
        if (m_combatFormula != null)
            return m_combatFormula.CalcCrowdControl_2(srcCharacter, state);

        return false;
    }

    public float CalcStat(eStatCalcType calcType, BaseObject srcCharacter)
    {
        if (m_statFormula != null)
            return m_statFormula.CalcData(calcType, srcCharacter, null);

        return 0f;
    }
    public float CalcStat(eStatCalcType calcType, CharacterFactorTable factorTable)
    {
        if (m_statFormula != null)
            return m_statFormula.CalcData(calcType, null, factorTable);

        return 0f;
    }

    /// <summary>
    /// Wraps one or two grow templates in the scratch table: the first becomes the default status,
    /// and the optional second is added under the GROW_2 key only for this calculation.
    /// </summary>
    public float CalcStat(eStatCalcType calcType, GrowTemplateData growTemplate, GrowTemplateData growTemplate2 = null)
    {
        if (m_TempFactorTable == null) { return 0; }
        m_TempFactorTable.DefaultStatus = growTemplate;
        if (growTemplate2 != null)
        {
            m_TempFactorTable.AddGrowTemplateData("GROW_2", growTemplate2);
        }
        var ret = CalcStat(calcType, m_TempFactorTable);
        // Removing GROW_2 after computing keeps a second template from one call out of a later
        // call that passes only one; it runs even when nothing was added.
        m_TempFactorTable.RemoveGrowTemplateData("GROW_2");
        return ret;
    }

    /// <summary>
    /// The weight is forwarded only once the stat formula exists, so a call made before the table
    /// loads has no effect.
    /// </summary>
    public void StatHPWeight(float fWeight)
    {
        if (m_statFormula != null)
            m_statFormula.StatHPWeight(fWeight);
    }

    public void StageDamageWeight(float fWeight)
    {
        if (m_combatFormula != null)
            m_combatFormula.StageDamageWeight(fWeight);
    }

    // 이렇게 CalcAggro에, AggroInfo를 넘겨 Aggro를 계산할 수 있게 한다
    public float CalcAggro(eAggroCalcType _eAggroCalcType, AggroInfo aggroInfo)
    {
        if( null != m_AggroFormula )
            return m_AggroFormula.CalcAggro( _eAggroCalcType, aggroInfo );

        return 0.0f;
    }
    public float CalcEnhanceAmount(int nAbilityID, BaseObject srcCharacter)
    {
        // The factor table is looked up in the character's parent custom data; a null character,
        // or an entry that is missing or of another type, yields 0.
        CharacterFactorTable factorTable = null;
        if (srcCharacter != null)
            factorTable = srcCharacter.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_FACTOR_TABLE) as CharacterFactorTable;

        if (factorTable == null)
            return 0;

        return CalcEnhanceAmount(nAbilityID, factorTable);
    }

    public float CalcEnhanceAmount(int nAbilityID, CharacterFactorTable factorTable)
    {
        if (factorTable == null)
            return 0;

        int nType = 0;
        float fValue = 0f;

        // StatusTypeCount serves as the not-found marker: it stays when the ability lookup fails,
        // and 0 is then returned.
        eGrowStatusType type = eGrowStatusType.StatusTypeCount;

        if (BaseManager<CharacterManager>.Instance.GetAbilityData(nAbilityID, out nType, out fValue))
            type = (eGrowStatusType)nType;

        if (type == eGrowStatusType.StatusTypeCount)
            return 0;

        // The factor table is only checked for null. The result is the ability's raw value for the
        // three flat character stats and the three ENHANCE_PER types, and 0 for every other status
        // type; for example, an ability mapped to CHA_HP with value 150 returns 150.
        switch (type)
        {
            case eGrowStatusType.CHA_DEFENSE:
            case eGrowStatusType.CHA_HP:
            case eGrowStatusType.CHA_DAMAGE:
                {
                    return fValue;
                }
            case eGrowStatusType.ENHANCE_PER_ATK:
                {
                    return fValue;
                }
            case eGrowStatusType.ENHANCE_PER_DEF:
                {
                    return fValue;
                }
            case eGrowStatusType.ENHANCE_PER_HP:
                {
                    return fValue;
                }
        }

        return 0;
    }

    public string CalcEnhanceAmountString(int nAbilityID, CharacterFactorTable factorTable)
    {
        if (factorTable == null)
            return string.Empty;

        int nType = 0;
        float fValue = 0f;

        // Uses the same lookup as CalcEnhanceAmount, but a failed lookup yields the literal text
        // "0000" instead of a number, and any found type is formatted.
        eGrowStatusType type = eGrowStatusType.StatusTypeCount;
        if (BaseManager<CharacterManager>.Instance.GetAbilityData(nAbilityID, out nType, out fValue))
            type = (eGrowStatusType)nType;

        if (type == eGrowStatusType.StatusTypeCount)
            return "0000";

        // ceil을 floor나 roundtoint로 바꾸시 스텟 변경되었을 때 표기 숫자에 차이가 발생하므로 여기서만 변경하지 마세요.
        int value = UnityEngine.Mathf.CeilToInt(fValue);
        // The rounded value is formatted with group separators and no decimals under the current
        // culture, so 1234.2 becomes 1235 and prints as "1,235" in an English culture.
        string sv = string.Format("{0:n0}", value);
        // Percent-based growth types get a trailing % sign, while flat types such as CHA_HP come
        // back as the bare number.
        switch (type)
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
            case eGrowStatusType.ENHANCE_PER_ATK:
            case eGrowStatusType.ENHANCE_PER_DEF:
            case eGrowStatusType.ENHANCE_PER_HP:
                sv = StringUtils.Append(sv, "%");
                break;
        }
        return sv;
    }

    /// <summary>
    /// 전력 지수 계산 (국가대표 선수)
    /// </summary>
    public int GetAttackValueWeight(CharacterInstanceData _characterInstanceData)
    {
        // A null instance or template scores 0. Category 1 scores the summed skill-tree levels
        // times a fixed global weight, category 2 scores the summed unlocked slot levels times a
        // weight looked up by that same sum, and any other category scores 0.
        if (_characterInstanceData == null)
        {
            return 0;
        }

        if (_characterInstanceData.CharacterTemplate == null)
        {
            return 0;
        }

        // 메인 캐릭터
        if (_characterInstanceData.CharacterTemplate.GetInteger(eCharacterTemplateDataType.TYPE_CATEGORY) == 1)
        {
            return GetMainCharacterTotalSkillLevel(_characterInstanceData) * HavanaGlobal.ATTACK_VAULE_MAIN_SKILL_WEIGHT;
        }

        // 계승 캐릭터
        if (_characterInstanceData.CharacterTemplate.GetInteger(eCharacterTemplateDataType.TYPE_CATEGORY) == 2)
        {
            int skillLevelValue = GetSkillLevelValue(_characterInstanceData);
            // Example: a sum of 12 returns 12 times whatever weight the game settings give for 12.
            return skillLevelValue * BaseManager<GameSetting>.Instance.GetWeight_AttackValue(skillLevelValue);
        }

        return 0;
    }

    /// <summary>
    /// 메인 캐릭터 스킬레벨 총 합계
    /// </summary>
    public int GetMainCharacterTotalSkillLevel(CharacterInstanceData _characterInstanceData)
    {
        // Reads the local user's skill-tree entries for this character's UUID. Null entries are
        // skipped, so levels 3, null and 5 sum to 8.
        List<SkillTreeInstance> _instance = BaseManager<UserManager>.Instance.GetSelf().Skill_Tree_Instance.GetSkillTreeDatas(_characterInstanceData.UUID);
        if (_instance == null || _instance.Count == 0)
        {
            return 0;
        }

        int level = 0;
        for (int i = 0; i < _instance.Count; i++)
        {
            if (_instance[i] == null)
            {
                continue;
            }

            level += _instance[i].SKILL_LEVEL;
        }

        return level;
    }

    public int GetSkillLevelValue(CharacterInstanceData _characterInstanceData)
    {
        int value = 0;

        if (_characterInstanceData == null)
        {
            return value;
        }

        if (_characterInstanceData.CharacterTemplate == null)
        {
            return value;
        }

        // Levels come from the local user's skill instances for this UUID; a null instance list,
        // template or skill list gives 0.
        List<SkillInstanceData> _instance = BaseManager<UserManager>.Instance.GetSelf().Skill_Instance.GetSkillDataList(_characterInstanceData.UUID);
        if (_instance == null)
        {
            return value;
        }

        var skillLists = BaseManager<CharacterManager>.Instance.GetCharacterSkillList(_characterInstanceData.CharacterTemplate.GetString(eCharacterTemplateDataType.CHARACTER_SKILL));
        if (skillLists == null)
        {
            return value;
        }

        // Social skills, active skills and passives are summed in three passes of the same shape,
        // where each list entry is a template id paired by position with an unlock condition.
        List<string> SOCIAL_SKILL_OPEN_CONDITION_SKILL_LIST = skillLists.GetListString(eCharacterSkillProperty.SOCIAL_SKILL_OPEN_CONDITION);
        List<string> SOCIAL_SKILL_LIST = skillLists.GetListString(eCharacterSkillProperty.SOCIAL_SKILL);
        var templateIndex = _characterInstanceData.CharacterTemplate.TEMPLATE_INDEX;
        for (int i = 0; i < SOCIAL_SKILL_LIST.Count; i++)
        {
            int skill_template_id = 0;
            // The parse result is ignored, so a non-numeric entry becomes id 0 and goes on to the
            // lookup below.
            int.TryParse(SOCIAL_SKILL_LIST[i], out skill_template_id);
            {
                SkillDataSet templateData;
                // The first id with no skill data set ends the whole pass, so later entries in
                // this list are not counted.
                if (BaseManager<SkillManager>.Instance.TryGetSkillDataSet(skill_template_id, out templateData) == false)
                    break;

                // Conditions are matched to skills by index, so lists of different lengths end the
                // pass at once.
                if (SOCIAL_SKILL_LIST.Count != SOCIAL_SKILL_OPEN_CONDITION_SKILL_LIST.Count)
                {
                    break;
                }

                // A slot whose condition fails is skipped, but later slots in the same list are
                // still checked.
                if (ArrayConditionCheck(SOCIAL_SKILL_LIST, SOCIAL_SKILL_OPEN_CONDITION_SKILL_LIST, i, templateIndex) == false)
                {
                    continue;
                }

                // Each listed social skill that passes its condition adds the level of its own
                // slot, tagged by list position (SOCIAL_SKILL_1, SOCIAL_SKILL_2, ...).
                foreach (var data in _instance)
                {
                    int skill_templateID = System.Convert.ToInt32(SOCIAL_SKILL_LIST[i]);
                    if (data.SKILL_TAG == "SOCIAL_SKILL_" + (i + 1))
                    {
                        value += data.SKILL_LEVEL;
                    }
                }
            }
        }

        List<string> SKILL_CONDITION_SKILL_LIST = skillLists.GetListString(eCharacterSkillProperty.SKILL_CONDITION);
        List<string> SKILL_LIST = skillLists.GetListString(eCharacterSkillProperty.SKILL);
        // Active slots use one-based tags, so index 0 sums the instances tagged SKILL_1.
        for (int i = 0; i < SKILL_LIST.Count; i++)
        {
            int skill_template_id = 0;
            int.TryParse(SKILL_LIST[i], out skill_template_id);
            {
                SkillDataSet templateData;
                if (BaseManager<SkillManager>.Instance.TryGetSkillDataSet(skill_template_id, out templateData) == false)
                    break;

                if (SKILL_LIST.Count != SKILL_CONDITION_SKILL_LIST.Count)
                {
                    break;
                }

                if (ArrayConditionCheck(SKILL_LIST, SKILL_CONDITION_SKILL_LIST, i, templateIndex) == false)
                {
                    continue;
                }

                foreach (var data in _instance)
                {
                    int skill_templateID = System.Convert.ToInt32(SKILL_LIST[i]);
                    if (data.SKILL_TAG == "SKILL_" + (i + 1))
                    {
                        value += data.SKILL_LEVEL;
                    }
                }
            }
        }

        List<string> PASSIVE_CONDITION_SKILL_LIST = skillLists.GetListString(eCharacterSkillProperty.PASSIVE_CONDITION);
        List<string> PASSIVE_LIST = skillLists.GetListString(eCharacterSkillProperty.PASSIVE);
        for (int i = 0; i < PASSIVE_LIST.Count; i++)
        {
            int skill_template_id = 0;
            int.TryParse(PASSIVE_LIST[i], out skill_template_id);
            {
                SkillDataSet templateData;
                if (BaseManager<SkillManager>.Instance.TryGetSkillDataSet(skill_template_id, out templateData) == false)
                    break;

                if (PASSIVE_LIST.Count != PASSIVE_CONDITION_SKILL_LIST.Count)
                {
                    break;
                }

                if (ArrayConditionCheck(PASSIVE_LIST, PASSIVE_CONDITION_SKILL_LIST, i, templateIndex) == false)
                {
                    continue;
                }

                foreach (var data in _instance)
                {
                    int skill_templateID = System.Convert.ToInt32(PASSIVE_LIST[i]);
                    string popupTag = string.Empty;
                    // Passive slots are matched through the popup tag names, with indices 0 to 2
                    // mapping to PASSIVE_1 to PASSIVE_3.
                    if (i == 0)
                    {
                        popupTag = ePopUpInfoSkillTag.PASSIVE_1.ToString();
                    }
                    else if (i == 1)
                    {
                        popupTag = ePopUpInfoSkillTag.PASSIVE_2.ToString();
                    }
                    else if (i == 2)
                    {
                        popupTag = ePopUpInfoSkillTag.PASSIVE_3.ToString();
                    }

                    if (data.SKILL_TAG == popupTag)
                    {
                        value += data.SKILL_LEVEL;
                    }
                }
            }
        }

        if (value != 0)
        {
            return value;
        }

        return value;
    }

    /// <summary>
    /// Decides whether slot i is unlocked. Missing lists, mismatched lengths, a null condition or
    /// an empty template index count as unlocked; a template index with no char tree node, or a
    /// failing condition, counts as locked.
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

        //스킬에 해당하는 조건값
        int result = System.Convert.ToInt32(conditionArray[i]);
        string templateStringIndex = template_Index;
        if (templateStringIndex == string.Empty)
        {
            return true;
        }
        // The template index must be numeric text, because int.Parse throws on anything else. It
        // selects the char tree node, and that node's own index is what the condition check
        // receives.
        int templateIndex = int.Parse(templateStringIndex);
        CharTreeNode node = BaseManager<CharTreeManager>.Instance.GetCharTreeByTemplateID(templateIndex);
        if (node == null)
        {
            return false;
        }
        int characterIndex = node.m_nIndex;
        if (BaseManager<ConditionManager>.Instance.CheckCondition(result, null, characterIndex, null) == false)
        {
            return false;
        }

        return true;
    }
}
