using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class CombatFormula : BaseFormula
{
    protected Queue<stDamageInfo> m_queueDamageInfo = new Queue<stDamageInfo>();

    protected void InitDamageInfo(int nMaxCount)
    {
        for (int i = 0; i < nMaxCount; i++)
        {
            m_queueDamageInfo.Enqueue(new stDamageInfo());
        }
    }

    protected stDamageInfo GetDamageInfo()
    {
        stDamageInfo _info = m_queueDamageInfo.Dequeue();

        m_queueDamageInfo.Enqueue(_info);

        _info.InitData();

        return _info;
    }

    JSONDataStruct m_dataTable = null;

    Dictionary<int, SimpleJSON.JSONNode> m_dicTableNodeData = new Dictionary<int, SimpleJSON.JSONNode>();

    BaseObject m_srcCharacter = null;
    BaseObject m_DstCharacter = null;

    CharacterTemplateData m_srcNode = null;
    CharacterTemplateData m_dstNode = null;

    Skill_TemplateData m_skillNode = null;
    SkillDataSet? m_SkillData = null;

    GameCharacter srcCharacter = null;

    float fStageDamageWeight = 1.0f;
    bool m_bCalcDayDungeon = false;

    public void StageDamageWeight(float fWeight)
    {
        if (fWeight == 0.0f)
        {
            fWeight = 1.0f;
        }

        fStageDamageWeight = fWeight;
    }

    public override void Init(JSONDataStruct dataTable)
    {
        m_dataTable = dataTable;

        if (m_dataTable == null)
        {
            return;
        }

        InitDamageInfo(20);
        SimpleJSON.JSONObject root = m_dataTable.RootNode as SimpleJSON.JSONObject;

        foreach (KeyValuePair<string, SimpleJSON.JSONNode> table in root)
        {
            SimpleJSON.JSONObject tableNode = table.Value as SimpleJSON.JSONObject;

            foreach (KeyValuePair<string, SimpleJSON.JSONNode> node in tableNode)
            {
                int keyValue = Convert.ToInt32(node.Key);

                m_dicTableNodeData.Add(keyValue, node.Value);
            }
        }

        _CalSkillPropertyAdvanFun[(int)eSkillProperty.NONE] = _PropertyNone;
        _CalSkillPropertyAdvanFun[(int)eSkillProperty.FIRE] = _PropertyFire;
        _CalSkillPropertyAdvanFun[(int)eSkillProperty.ICE] = _PropertyIce;
        _CalSkillPropertyAdvanFun[(int)eSkillProperty.NATURE] = _PropertyNature;

        _CalcAccSetOptionFun[(int)eCharacterProperty.E_CHARACTER_PROPERTY_NONE] = _AttackerPropertyNone;
        _CalcAccSetOptionFun[(int)eCharacterProperty.E_CHARACTER_PROPERTY_FIRE] = _AttackerPropertyFire;
        _CalcAccSetOptionFun[(int)eCharacterProperty.E_CHARACTER_PROPERTY_WATER] = _AttackerPropertyWater;
        _CalcAccSetOptionFun[(int)eCharacterProperty.E_CHARACTER_PROPERTY_NATURE] = _AttackerPropertyNature;
    }

    float TableData(int key, int subKey)
    {
        SimpleJSON.JSONNode data = null;

        if (m_dicTableNodeData.TryGetValue(key, out data) == false)
        {
            return 0.0f;
        }

        return JSONDataStruct.GetDataFloat(data, subKey.ToString());
    }

    void _InitData()
    {
        m_srcCharacter = null;
        m_DstCharacter = null;

        m_srcNode = null;
        m_dstNode = null;
        m_skillNode = null;

        m_SkillData = null;
    }

    bool IsValidStateFromSrc(int nState)
    {
        if (m_srcCharacter == null)
        {
            return false;
        }

        if (nState < 100)
        {
            float time = m_srcCharacter.Parent.GetCustomDataFloat(eCustomDataType.E_CUSTOM_DATA_TYPE_STATE_LIFE_TIME);

            if (time > 0.0f)
            {
                return true;
            }

            return false;
        }

        stGetCustomData getData = new stGetCustomData();
        getData.Temp_Int1 = nState - 100;

        return m_srcCharacter.Parent.GetCustomDataBool(eCustomDataType.E_CUSTOM_DATA_TYPE_DOT_STATE, getData);
    }

    bool IsValidStateFromDst(int nState)
    {
        if (m_DstCharacter == null)
        {
            return false;
        }

        if (nState < 100)
        {
            float time = m_DstCharacter.Parent.GetCustomDataFloat(eCustomDataType.E_CUSTOM_DATA_TYPE_STATE_LIFE_TIME);

            if (time > 0.0f)
            {
                return true;
            }

            return false;
        }

        stGetCustomData getData = new stGetCustomData();
        getData.Temp_Int1 = nState - 100;

        return m_DstCharacter.Parent.GetCustomDataBool(eCustomDataType.E_CUSTOM_DATA_TYPE_DOT_STATE, getData);
    }

    /// <summary> 공격속도의 쿨타임을 계산. 값이 낮을수록 공속이 높음 </summary>
    public float CalcAttackCoolTime(BaseObject srcCharacter)
    {
        m_srcCharacter = srcCharacter;
        m_srcNode = srcCharacter.ObjectData;

        CharacterFactorTable src = srcCharacter.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_FACTOR_TABLE) as CharacterFactorTable;

        float value = _CalcAttackCooltimeValue(src);

        _InitData();

        return value;
    }

    /// <summary> 데미지 계산. src = 공격자, dst = 공격대상 </summary>
    public stDamageInfo CalcDamage(BaseObject srcCharacter, BaseObject dstCharacter, SkillInstance skill_Instance,
        Skill_TemplateData skillTemplate, float fAnimationLength)
    {
        m_srcCharacter = srcCharacter;
        m_DstCharacter = dstCharacter;

        m_srcNode = srcCharacter.ObjectData;
        m_dstNode = dstCharacter.ObjectData;
        m_skillNode = skillTemplate;

        if (skill_Instance != null)
        {
            m_SkillData = skill_Instance.DataSet;
        }
        else
        {
            m_SkillData = null;
        }

        stDamageInfo damage = _Damage(srcCharacter, dstCharacter, skill_Instance, skillTemplate, fAnimationLength);

        _InitData();

        return damage;
    }

    public float CalcAttackSpeed(BaseObject srcCharacter, SkillInstance skillInstance)
    {
        if (srcCharacter == null)
        {
            return 0.0f;
        }

        m_srcCharacter = srcCharacter;
        m_srcNode = srcCharacter.ObjectData;

        if (skillInstance != null)
        {
            m_SkillData = skillInstance.DataSet;
        }

        float fAttackSpeed = _AttackSpeed(srcCharacter);

        _InitData();

        return fAttackSpeed;
    }

    public float CalcHealData(BaseObject srcCharacter, BaseObject dstCharacter, SkillInstance skill_Instance, Skill_TemplateData skillTemplate, bool bFisrtDot)
    {
        m_srcCharacter = srcCharacter;
        m_DstCharacter = dstCharacter;

        int nMaxCombo = 0;

        if (skillTemplate != null)
        {
            nMaxCombo = skillTemplate.GetInteger(eSkillTemplateProperty.COMBO);
        }

        _InitData();

        CharacterFactorTable src = srcCharacter.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_FACTOR_TABLE) as CharacterFactorTable;
        CharacterFactorTable dst = dstCharacter.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_FACTOR_TABLE) as CharacterFactorTable;

        return CalcHeal(src, dst, nMaxCombo, skillTemplate, skill_Instance, srcCharacter, dstCharacter, bFisrtDot);
    }

    public bool CalcCrowdControl_1(BaseObject srcCharacter, eHavanaObjectState state)
    {
        m_srcCharacter = srcCharacter;
        m_srcNode = srcCharacter.ObjectData;

        CharacterFactorTable src = srcCharacter.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_FACTOR_TABLE) as CharacterFactorTable;

        bool bValue = _CalcCrowdControl_1(src, state);

        _InitData();

        return bValue;
    }

    public bool CalcCrowdControl_2(BaseObject srcCharacter, eCharacterState state)
    {
        m_srcCharacter = srcCharacter;
        m_srcNode = srcCharacter.ObjectData;

        CharacterFactorTable src = srcCharacter.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_FACTOR_TABLE) as CharacterFactorTable;

        bool bValue = _CalcCrowdControl_2(src, state);

        _InitData();

        return bValue;
    }

    float _AttackSpeed(BaseObject srcCharacter)
    {
        CharacterFactorTable src = srcCharacter.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_FACTOR_TABLE) as CharacterFactorTable;

        float fAttackSpeed = CalcAttackSpeed(src);

        return fAttackSpeed;
    }

    stDamageInfo _Damage(BaseObject srcCharacter, BaseObject dstCharacter, SkillInstance skill_Instance,
        Skill_TemplateData skillTemplate, float fAnimationLength)
    {
        CharacterFactorTable src = srcCharacter.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_FACTOR_TABLE) as CharacterFactorTable;
        CharacterFactorTable dst = dstCharacter.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_FACTOR_TABLE) as CharacterFactorTable;

        int nMaxCombo = skillTemplate.GetInteger(eSkillTemplateProperty.COMBO);


        stDamageInfo damageInfo = GetDamageInfo();

        eAttackSuccessCheck bSuccess = AttackSuccessCheck(src, dst, nMaxCombo, fAnimationLength);

        damageInfo.successCheck = bSuccess;

        if (bSuccess == eAttackSuccessCheck.SUCCESS)
        {
            eAttackDamageTypeCheck bCritical = CriticalCheck(src, dst, nMaxCombo, fAnimationLength);

            stGetCustomData getData = new stGetCustomData();
            getData.Temp_Object3 = skill_Instance;
            getData.Temp_Object4 = skillTemplate;

            if (bCritical == eAttackDamageTypeCheck.CRITICAL)
            {
                if (skill_Instance.NormalIndex != 0)
                {
                    getData.Temp_Object1 = dstCharacter;
                    getData.Temp_Object2 = eConditionSkillCheckData.E_CONDITION_SKILL_ENEMY_CRITICAL_HIT_AND_ENEMY_HP;
                    BaseObject.ThrowObject(srcCharacter.Parent, eThrowEventType.E_THROW_EVENT_TYPE_RUN_CONDITION_SKILL, getData);

                    getData.Temp_Object2 = eConditionSkillCheckData.E_CONDITION_SKILL_ENEMY_CRITICAL_HIT;
                    BaseObject.ThrowObject(srcCharacter.Parent, eThrowEventType.E_THROW_EVENT_TYPE_RUN_CONDITION_SKILL, getData);

                    getData.Temp_Object1 = srcCharacter;
                    getData.Temp_Object2 = eConditionSkillCheckData.E_CONDITION_SKILL_SELF_CRITICAL_HIT;
                    BaseObject.ThrowObject(dstCharacter.Parent, eThrowEventType.E_THROW_EVENT_TYPE_RUN_CONDITION_SKILL, getData);

                    damageInfo.attackTypeCheck = eAttackType.NORMAL;
                }
                else
                {
                    getData.Temp_Object1 = dstCharacter;
                    getData.Temp_Object2 = eConditionSkillCheckData.E_CONDITION_SKILL_ENEMY_SKILL_CRITICAL_HIT_AND_ENEMY_HP;
                    BaseObject.ThrowObject(srcCharacter.Parent, eThrowEventType.E_THROW_EVENT_TYPE_RUN_CONDITION_SKILL, getData);

                    getData.Temp_Object2 = eConditionSkillCheckData.E_CONDITION_SKILL_ENEMY_SKILL_CRITICAL_HIT;
                    BaseObject.ThrowObject(srcCharacter.Parent, eThrowEventType.E_THROW_EVENT_TYPE_RUN_CONDITION_SKILL, getData);

                    getData.Temp_Object1 = srcCharacter;
                    getData.Temp_Object2 = eConditionSkillCheckData.E_CONDITION_SKILL_SELF_SKILL_CRITICAL_HIT;
                    BaseObject.ThrowObject(dstCharacter.Parent, eThrowEventType.E_THROW_EVENT_TYPE_RUN_CONDITION_SKILL, getData);

                    damageInfo.attackTypeCheck = eAttackType.SKILL;
                }
            }
            else
            {
                if (skill_Instance.NormalIndex != 0)
                {
                    getData.Temp_Object1 = dstCharacter;
                    getData.Temp_Object2 = eConditionSkillCheckData.E_CONDITION_SKILL_ENEMY_HIT_AND_ENEMY_HP;
                    BaseObject.ThrowObject(srcCharacter.Parent, eThrowEventType.E_THROW_EVENT_TYPE_RUN_CONDITION_SKILL, getData);

                    getData.Temp_Object2 = eConditionSkillCheckData.E_CONDITION_SKILL_ENEMY_HIT;
                    BaseObject.ThrowObject(srcCharacter.Parent, eThrowEventType.E_THROW_EVENT_TYPE_RUN_CONDITION_SKILL, getData);

                    getData.Temp_Object1 = srcCharacter;
                    getData.Temp_Object2 = eConditionSkillCheckData.E_CONDITION_SKILL_SELF_HIT;
                    BaseObject.ThrowObject(dstCharacter.Parent, eThrowEventType.E_THROW_EVENT_TYPE_RUN_CONDITION_SKILL, getData);

                    damageInfo.attackTypeCheck = eAttackType.NORMAL;
                }
                else
                {
                    getData.Temp_Object1 = dstCharacter;
                    getData.Temp_Object2 = eConditionSkillCheckData.E_CONDITION_SKILL_ENEMY_SKILL_HIT_AND_ENEMY_HP;
                    BaseObject.ThrowObject(srcCharacter.Parent, eThrowEventType.E_THROW_EVENT_TYPE_RUN_CONDITION_SKILL, getData);

                    getData.Temp_Object2 = eConditionSkillCheckData.E_CONDITION_SKILL_ENEMY_SKILL_HIT;
                    BaseObject.ThrowObject(srcCharacter.Parent, eThrowEventType.E_THROW_EVENT_TYPE_RUN_CONDITION_SKILL, getData);

                    getData.Temp_Object1 = srcCharacter;
                    getData.Temp_Object2 = eConditionSkillCheckData.E_CONDITION_SKILL_SELF_SKILL_HIT;
                    BaseObject.ThrowObject(dstCharacter.Parent, eThrowEventType.E_THROW_EVENT_TYPE_RUN_CONDITION_SKILL, getData);

                    damageInfo.attackTypeCheck = eAttackType.SKILL;
                }
            }

            int nDamage = CalcDamage(src, dst, bCritical, nMaxCombo, fAnimationLength, skillTemplate);

            damageInfo.nDamage = nDamage;
            damageInfo.damageTypeCheck = bCritical;
        }

        return damageInfo;
    }
    
    bool _CalcCrowdControl_1(CharacterFactorTable src, eHavanaObjectState state)
    {
        bool bValue = true;

        switch(state)
        {
            case eHavanaObjectState.E_HAVANA_STATE_STUN:
                {
                    bValue = _CalcStun(src);
                }
                break;

            case eHavanaObjectState.E_HAVANA_STATE_CANNOT_MOVE:
                {
                    bValue = _CalcCannotMove(src);
                }
                break;

            case eHavanaObjectState.E_HAVANA_STATE_DOWN:
                {
                    bValue = _CalcDown(src);
                }
                break;

            case eHavanaObjectState.E_HAVANA_STATE_PARALYSIS:
                {
                    bValue = _CalcParalysis(src);
                }
                break;
        }

        return bValue;
    }

    bool _CalcCrowdControl_2(CharacterFactorTable src, eCharacterState state)
    {
        bool bValue = true;

        switch (state)
        {
            case eCharacterState.E_CHARACTER_STATE_FIRE:
                {
                    bValue = _CalcFire(src);
                }
                break;

            case eCharacterState.E_CHARACTER_STATE_ICE:
                {
                    bValue = _CalcIce(src);
                }
                break;

            case eCharacterState.E_CHARACTER_STATE_POISON:
                {
                    bValue = _CalcPoison(src);
                }
                break;

            case eCharacterState.E_CHARACTER_STATE_CURSE:
                {
                    bValue = _CalcCurse(src);
                }
                break;

            case eCharacterState.E_CHARACTER_STATE_SILENCE:
                {
                    bValue = _CalcSilence(src);
                }
                break;

            case eCharacterState.E_CHARACTER_STATE_SLOW:
                {
                    bValue = _CalcSlow(src);
                }
                break;
        }

        return bValue;
    }

    #region Damage Advatage & Disadvantage

    // 추가 공격력 계산
    bool AttributeAdvantageCheck(CharacterFactorTable src, CharacterFactorTable dst)
    {
        return false;
    }

    // 추가 데미지 감소 계산
    bool AttributeDisAdvantageCheck(CharacterFactorTable src, CharacterFactorTable dst)
    {
        return false;
    }

    #endregion

    #region Damage Advantage & Disadvantage

    // 공격 성공율 체크
    eAttackSuccessCheck AttackSuccessCheck(CharacterFactorTable src, CharacterFactorTable dst, int nMaxCombo, float fAnimationLength)
    {
        if (m_SkillData.HasValue == false)
        {
            return eAttackSuccessCheck.MISS;
        }

        int attackType = m_SkillData.Value.TYPE;

        if (attackType == (int)eSkillType.NORMAL_ATTACK)
        {
            float f_avoid = 1 - ((1 - (dst.GetValue(eGrowStatusType.CHA_PER_EVADE) * 0.01f))
                 * (1 - (dst.GetValue(eGrowStatusType.ITEM_OPTION_PER_EVADE) * 0.01f))
                 * (1 - (dst.GetValue(eGrowStatusType.SKILL_PER_PASSIVE_EVADE) * 0.01f))
                 * (1 - (dst.GetValue(eGrowStatusType.SKILL_PER_ACTIVE_EFFECT_EVADE) * 0.01f)));

            float n_avoid = f_avoid * 100.0f;

            if (UnityEngine.Random.Range(0, 100) < n_avoid)
            {
                return eAttackSuccessCheck.MISS;
            }
        }

        return eAttackSuccessCheck.SUCCESS;
    }

    // Critical 계수
    float CriticalRate(CharacterFactorTable src)
    {
        float cri = (src.GetValue(eGrowStatusType.CHA_PER_CRITICAL) +
           src.GetValue(eGrowStatusType.ITEM_OPTION_PER_CRITICAL) +
           src.GetValue(eGrowStatusType.ITEM_BASE_PER_CRI) +
           src.GetValue(eGrowStatusType.SKILL_PER_ACTIVE_EFFECT_CRITICAL) +
           src.GetValue(eGrowStatusType.SKILL_PER_PASSIVE_CRITICAL)) * 0.01f;

        return cri;
    }

    // Critical 체크
    eAttackDamageTypeCheck CriticalCheck(CharacterFactorTable src, CharacterFactorTable dst, int nMaxCombo, float fAnimationLength)
    {
        float criRate = CriticalRate(src) * 100;

        if (UnityEngine.Random.Range(0, 100) < criRate)
        {
            return eAttackDamageTypeCheck.CRITICAL;
        }

        return eAttackDamageTypeCheck.NORMAL;
    }

    float CalcCriticalPercent(CharacterFactorTable src)
    {
        float percent = 1.0f + (src.GetValue(eGrowStatusType.CHA_PER_CRITICAL_DAMAGE) +
            src.GetValue(eGrowStatusType.ITEM_BASE_PER_CRITICAL_DAMAGE) +
            src.GetValue(eGrowStatusType.ITEM_OPTION_PER_CRITICAL_DAMAGE) +
            src.GetValue(eGrowStatusType.SKILL_PER_ACTIVE_EFFECT_CRITICAL_DAMAGE) +
            src.GetValue(eGrowStatusType.SKILL_PER_PASSIVE_CRITICAL_DAMAGE)) * 0.01f;

        return percent;
    }


    // 캐릭터 무기 계수
    float CharacterWeaponDamage(CharacterFactorTable src)
    {
        float value = src.GetValue(eGrowStatusType.ITEM_BASE_DAMAGE);

        return value;
    }

    #endregion


    #region public data

    /// <summary> 캐릭터 기본 공격력 </summary>
    float BaseMinDamage(CharacterFactorTable src)
    {
        float value = src.GetValue(eGrowStatusType.CHA_DAMAGE) * src.GetValue(eGrowStatusType.CHA_PER_DAMAGE_RANGE) * 0.01f;

        return value;
    }
    /// <summary> 무기의 최소 기본 공격력 </summary>
    float WeaponMinDamage(CharacterFactorTable src)
    {
        float value = src.GetValue(eGrowStatusType.ITEM_BASE_MIN_DAMAGE) + src.GetValue(eGrowStatusType.ITEM_OPTION_DPS) + src.GetValue(eGrowStatusType.ITEM_OPTION_DAMAGE) + src.GetValue(eGrowStatusType.ITEM_BASE_DAMAGE);

        return value;
    }
    /// <summary> 무기의 최대 기본 공격력 </summary>
    float WeaponMaxDamage(CharacterFactorTable src)
    {
        float value = src.GetValue(eGrowStatusType.ITEM_BASE_MAX_DAMAGE) + src.GetValue(eGrowStatusType.ITEM_OPTION_DPS) + src.GetValue(eGrowStatusType.ITEM_OPTION_DAMAGE) + src.GetValue(eGrowStatusType.ITEM_BASE_DAMAGE);

        return value;
    }
    /// <summary> 캐릭터 최대 공격력 </summary>
    float BaseMaxDamage(CharacterFactorTable src)
    {
        float value = src.GetValue(eGrowStatusType.CHA_DAMAGE) * (2.0f - (src.GetValue(eGrowStatusType.CHA_PER_DAMAGE_RANGE) * 0.01f));

        return value;
    }

    /// <summary> 캐릭터 전투력 </summary>
    float BattlePower(CharacterFactorTable src)
    {
        float weaponATK = src.GetValue(eGrowStatusType.CHA_DAMAGE) + src.GetValue(eGrowStatusType.ITEM_OPTION_DPS);

        float dmgATK = src.GetValue(eGrowStatusType.ITEM_BASE_DAMAGE) +
            src.GetValue(eGrowStatusType.ITEM_OPTION_DAMAGE) +
            ( src.GetValue(eGrowStatusType.ITEM_BASE_MIN_DAMAGE) + src.GetValue(eGrowStatusType.ITEM_BASE_MAX_DAMAGE) )* 0.5f;

        dmgATK *= BaseAttackSpeed(src);

        float AtkPower = (dmgATK + weaponATK) * (1 + CriticalRate(src) * CalcCriticalPercent(src)) *
            (1 + src.GetValue(eGrowStatusType.ITEM_OPTION_PER_ATTACK_SPEED) * 0.01f) *
            (1 + src.GetValue(eGrowStatusType.SKILL_PER_ACTIVE_EFFECT_ATK_SPEED) * 0.01f) *
            (1 + src.GetValue(eGrowStatusType.SKILL_PER_PASSIVE_ATK_SPEED) * 0.01f);

        return AtkPower;
    }

    /// <summary> 캐릭터 기본 공격 속도</summary>
    float BaseAttackSpeed(CharacterFactorTable src)
    {
        float value = src.GetValue(eGrowStatusType.CHA_PER_ATK_SPEED) * 0.01f;

        if (src.GetValue(eGrowStatusType.ITEM_BASE_PER_ATTACK_SPEED) != 0.0f)
        {
            value = src.GetValue(eGrowStatusType.CHA_PER_ATK_SPEED) * 0.01f;
        }

        return value;
    }

    /// <summary> 캐릭터 방어력 적용 편차 </summary>
    float TargetDefenseRate(CharacterFactorTable src, CharacterFactorTable dst)
    {
        float def = dst.GetValue(eGrowStatusType.CHA_DEFENSE) + 
            dst.GetValue(eGrowStatusType.ITEM_BASE_DEFENSE) + 
            dst.GetValue(eGrowStatusType.ITEM_OPTION_DEFENSE);

        def = def * (1.0f + (dst.GetValue(eGrowStatusType.SKILL_CHA_PER_ENHANCE_DEFENSE) * 0.01f)) *
            (1.0f + (dst.GetValue(eGrowStatusType.SKILL_PER_PASSIVE_DEFENSE) * 0.01f));

        def = def * (1.0f + (dst.GetValue(eGrowStatusType.SKILL_PER_ACTIVE_DEFENSE) * 0.01f));

        def = def * (1.0f - ((src.GetValue(eGrowStatusType.SKILL_PER_PENETRATE) * 0.01f)));

        float value = def / (2500 + def);

        return value;
    }

    // 냉기 피해량 (실존하지 않음)
    float IceDamage(CharacterFactorTable src)
    {
        float dmg = src.GetValue(eGrowStatusType.SKILL_PASSIVE_ICE_DAMAGE);

        return dmg;
    }

    // 화염 피해량 (실존하지 않음)
    float FireDamage(CharacterFactorTable src)
    {
        float dmg = src.GetValue(eGrowStatusType.SKILL_PASSIVE_FIRE_DAMAGE);

        return dmg;
    }

    float NatureDamage(CharacterFactorTable src)
    {
        float dmg = src.GetValue(eGrowStatusType.SKILL_PASSIVE_NATURE_DAMAGE);

        return dmg;
    }

    #endregion

    float _AttackPower(CharacterFactorTable src)
    {
        // 공격력
        float dmg = 1.0f;

        dmg = src.GetValue(eGrowStatusType.CHA_DAMAGE);

        float weaponDmg = CharacterWeaponDamage(src);

        dmg = dmg + weaponDmg;

        dmg = dmg * 
            (
                100.0f +
                src.GetValue(eGrowStatusType.SKILL_PER_PASSIVE_DAMAGE) +
                src.GetValue(eGrowStatusType.SKILL_PER_ACTIVE_DAMAGE) +
                src.GetValue(eGrowStatusType.SKILL_PER_PASSIVE_ENHANCE_ATK) +
                src.GetValue(eGrowStatusType.ENHANCE_PER_ATK) +
                src.GetValue(eGrowStatusType.SKILL_PER_ACTIVE_EFFECT_INCREASE_DAMAGE) +
                src.GetValue(eGrowStatusType.ITEM_OPTION_PER_DAMAGE_BYSKILL)
            ) * 0.01f * (100.0f - src.GetValue(eGrowStatusType.SKILL_PER_ACTIVE_EFFECT_DECREASE_DAMAGE)) * 0.01f;

        return dmg;
    }

    // 피격 대미지 계산
    int CalcDamage(CharacterFactorTable src, CharacterFactorTable dst, eAttackDamageTypeCheck damageTypeCheck, int nMaxCombo, float fAnimationLength, Skill_TemplateData skillTemplate)
    {
        if (FormulaTableManager.Instance.MakeDamage0)
        {
            return 0;
        }

        if(BattleTutorialManager.Instance.PLAY_BATTLE_TUTORIAL && BattleTutorialManager.Instance.INVINCIBILITY_MODE)
        {
            return 0;
        }

        if (m_SkillData.HasValue == false)
        {
            return 0;
        }

        float returnValue = 0.0f;

        int skillType = skillTemplate.GetInteger(eSkillTemplateProperty.DAMAGE_TYPE);

        float fDotTime = skillTemplate.GetFloat(eSkillTemplateProperty.DOT_TIME);
        float fDotInterval = skillTemplate.GetFloat(eSkillTemplateProperty.DOT_INTERVAL);

        float skillDotTime = 1.0f; // 도트성 스킬인지 체크한다.

        if (skillType >= 10 && skillType < 100)
        {
            skillDotTime = fDotTime / fDotInterval;
        }

        int nTargetGrade = m_dstNode.GetInteger(eCharacterTemplateDataType.TYPE_GRADE);
        int nTargetProperty = m_dstNode.GetInteger(eCharacterTemplateDataType.PROPERTY);

        int nAttackerProperty = m_srcNode.GetInteger(eCharacterTemplateDataType.PROPERTY);

        int nAttackerGrade = m_srcNode.GetInteger(eCharacterTemplateDataType.TYPE_GRADE);
        int attackType = m_SkillData.Value.TYPE;

        int nSolderType = m_srcNode.GetInteger(eCharacterTemplateDataType.TYPE_SOLDIER);

        if(m_srcCharacter != null)
        {
            srcCharacter = m_srcCharacter.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_CHARACTER_OBJECT) as GameCharacter;
        }

        float StageDamageFactor = 1;

        if (srcCharacter != null)
        {
            StageDamageFactor = srcCharacter.StageDamageFactor;
        }

        // 공격력
        float dmg = _AttackPower(src);

        dmg = ((dmg * (src.GetValue(eGrowStatusType.SKILL_PER_DAMAGE) * 0.01f)) + src.GetValue(eGrowStatusType.SKILL_DAMAGE)) / nMaxCombo / skillDotTime;

        dmg += (src.GetValue(eGrowStatusType.SKILL_PER_ACTIVE_DAMAGE_PER_DEF) * 0.01f) * CalcCurrentDEF(src);

        dmg = dmg * (1 - (src.GetValue(eGrowStatusType.FIRE_ATTACK_DECREASE_FACTOR) * 0.01f)) * UnityEngine.Random.Range(src.GetValue(eGrowStatusType.CHA_PER_DAMAGE_RANGE) * 0.01f, 2.0f - (src.GetValue(eGrowStatusType.CHA_PER_DAMAGE_RANGE) * 0.01f));

        // 방어력
        float deffPoint = 1.0f;

        float dEffVal = dst.GetValue(eGrowStatusType.CHA_DEFENSE) + dst.GetValue(eGrowStatusType.ITEM_BASE_DEFENSE);

        dEffVal *= 1.0f + ((dst.GetValue(eGrowStatusType.ENHANCE_PER_DEF) + 
            dst.GetValue(eGrowStatusType.SKILL_PER_PASSIVE_ENHANCE_DEFENSE) + 
            dst.GetValue(eGrowStatusType.SKILL_PER_ACTIVE_DEFENSE) -
            dst.GetValue(eGrowStatusType.SKILL_PER_ACTIVE_DECREASE_DEFENSE)) * 0.01f);

        dEffVal *= 1 - (dst.GetValue(eGrowStatusType.NATURE_DEFENSE_DECREASE_FACTOR) * 0.01f);

        deffPoint = 1000 / dEffVal;

        // 계수값
        float damagePer = 1.0f;

        // 스킬 타입
        if (attackType == (int)eSkillType.NORMAL_ATTACK)
        {
            damagePer = 1.0f + ((src.GetValue(eGrowStatusType.ITEM_OPTION_PER_COMMON_DAMAGE) +
                src.GetValue(eGrowStatusType.SKILL_PER_PASSIVE_COMMON_DAMAGE)) * 0.01f);
        }
        else if (attackType == (int)eSkillType.SKILL)
        {
            damagePer = 1.0f + ((src.GetValue(eGrowStatusType.ITEM_OPTION_PER_SKILL_DAMAGE) +
                src.GetValue(eGrowStatusType.SKILL_PER_PASSIVE_SKILL_DAMAGE)) * 0.01f);
        }

        // 크리티컬 계수
        if (damageTypeCheck == eAttackDamageTypeCheck.CRITICAL)
        {
            float percent = CalcCriticalPercent(src);

            dmg = dmg * percent;
        }

        /*******************************계수표*************************/
        // 특정 캐릭터 타입 정수 추가 대미지 계수
        if (nTargetGrade == (int)eCharacterType.BOSS ||
            nTargetGrade == (int)eCharacterType.ELETE)
        {
            dmg = dmg * (1 + ((src.GetValue(eGrowStatusType.ITEM_OPTION_PER_ELITE_DAMAGE) +
                src.GetValue(eGrowStatusType.SKILL_PER_PASSIVE_ELITE_DAMAGE)) * 0.01f));
        }

        // 적 캐릭터 타입 정수 추가 방어 계수
        float f_SolderType = 1.0f;

        if (nSolderType == (int)eSoldierType.Warrior ||
            nSolderType == (int)eSoldierType.Knight
            )
        {
            f_SolderType = 1 - ((dst.GetValue(eGrowStatusType.ITEM_OPTION_PER_MELEE_DEFENSE) +
                dst.GetValue(eGrowStatusType.SKILL_PER_PASSIVE_MELEE_DEFENSE)) * 0.01f);
        }
        else if (nSolderType == (int)eSoldierType.Fencing ||
            nSolderType == (int)eSoldierType.Archer
            )
        {
            f_SolderType = 1 - ((dst.GetValue(eGrowStatusType.ITEM_OPTION_PER_RANGE_DEFENSE) +
                dst.GetValue(eGrowStatusType.SKILL_PER_PASSIVE_RANGE_DEFENSE)) * 0.01f);
        }

        // 공격자 캐릭터 타입에 따른 추가 방어 계수
        float f_bossGradeValue = 1.0f;

        if (nAttackerGrade == (int)eCharacterType.BOSS ||
            nAttackerGrade == (int)eCharacterType.ELETE)
        {
            f_bossGradeValue = 1 - ((dst.GetValue(eGrowStatusType.ITEM_OPTION_PER_ELITE_DEFENSE) +
                                    dst.GetValue(eGrowStatusType.SKILL_PER_PASSIVE_ELITE_DEFENSE)) * 0.01f);
        }

        // 받는 대미지 감소 계수
        float f_decDamage = 1.0f;

        f_decDamage = 1 - ((dst.GetValue(eGrowStatusType.SKILL_PER_PASSIVE_DECREASE_DAMAGE) +
                   dst.GetValue(eGrowStatusType.ITEM_OPTION_PER_DECREASE_DAMAGE)) * 0.01f);

        returnValue = (dmg) * deffPoint * (f_SolderType * f_bossGradeValue * damagePer * f_decDamage);

        // 상성
        int nSkillProperty = m_SkillData.Value.SKILL_PROPERTY;

        float propertyValue = _CalSkillPropertyAdvanFun[nSkillProperty](nTargetProperty);

        if(StageDamageFactor != 1.0f) // 매일 훈련 던전
        {
            propertyValue = 1.0f;
        }

        returnValue = returnValue * propertyValue * StageDamageFactor;

        returnValue = returnValue * fStageDamageWeight;

        float attackerProperValue = 1.0f;

        if (_CalcAccSetOptionFun[nAttackerProperty] != null)
        {
            attackerProperValue = _CalcAccSetOptionFun[nAttackerProperty](dst);
        }

        returnValue *= attackerProperValue;

        return (int)returnValue;
    }

    delegate float CalSkillPropertyAdvan(int _TargetProperty);

    CalSkillPropertyAdvan[] _CalSkillPropertyAdvanFun = new CalSkillPropertyAdvan[(int)eSkillProperty.NATURE + 1];

    delegate float CalcAccSetOption(CharacterFactorTable _dst);

    CalcAccSetOption[] _CalcAccSetOptionFun = new CalcAccSetOption[(int)eCharacterProperty.E_CHARACTER_PROPERTY_NATURE + 1];

    // 무속성 스킬 - 모든 적
    float _AttackerPropertyNone(CharacterFactorTable _dst)
    {
        return 1.0f;
    }

    // 공격자의 '공격속성'이 불일 때
    float _AttackerPropertyFire(CharacterFactorTable _dst)
    {
        return 1 - (_dst.GetValue(eGrowStatusType.ITEM_OPTION_PER_FIRE_DEFENSE) * 0.01f);
    }

    // 공격자의 '공격속성'이 얼음일 때
    float _AttackerPropertyWater(CharacterFactorTable _dst)
    {
        return 1 - (_dst.GetValue(eGrowStatusType.ITEM_OPTION_PER_ICE_DEFENSE) * 0.01f);
    }

    // 공격자의 '공격속성'이 대자연일 때
    float _AttackerPropertyNature(CharacterFactorTable _dst)
    {
        return 1 - (_dst.GetValue(eGrowStatusType.ITEM_OPTION_PER_NATURE_DEFENSE) * 0.01f);
    }

    // 무속성 스킬 - 모든 적
    float _PropertyNone(int nTargetProperty)
    {
        return 1.0f;
    }

    // 스킬 속성에 따른 불 타입 대미지
    float _PropertyFire(int nTargetProperty)
    {
        float propertyValue = 1.0f;

        switch(nTargetProperty)
        {
            case 0:
                {
                    propertyValue = 1.0f;
                }
                break;

            case 1:
                {
                    propertyValue = 1.0f;
                }
                break;

            case 2:
                {
                    propertyValue = 0.67f;
                }
                break;

            case 3:
                {
                    propertyValue = 1.5f;
                }
                break;
        }

        return propertyValue;
    }

    // 스킬 속성에 따른 얼음 타입 대미지
    float _PropertyIce(int nTargetProperty)
    {
        float propertyValue = 1.0f;

        switch (nTargetProperty)
        {
            case 0:
                {
                    propertyValue = 1.0f;
                }
                break;

            case 1:
                {
                    propertyValue = 1.5f;
                }
                break;

            case 2:
                {
                    propertyValue = 1.0f;
                }
                break;

            case 3:
                {
                    propertyValue = 0.67f;
                }
                break;
        }

        return propertyValue;
    }


    // 스킬 속성에 따른 대자연 타입 대미지
    float _PropertyNature(int nTargetProperty)
    {
        float propertyValue = 1.0f;

        switch (nTargetProperty)
        {
            case 0:
                {
                    propertyValue = 1.0f;
                }
                break;

            case 1:
                {
                    propertyValue = 0.67f;
                }
                break;

            case 2:
                {
                    propertyValue = 1.5f;
                }
                break;

            case 3:
                {
                    propertyValue = 1.0f;
                }
                break;
        }

        return propertyValue;

    }

    // 적 속성에 따른 저항 타입 적용 (화염)
    float TargetResistFire(CharacterFactorTable dst)
    {
        float fValue = 0.0f;

        if (m_dstNode.GetInteger(eCharacterTemplateDataType.TYPE_GRADE) == (int)eCharacterType.ELETE ||
            m_dstNode.GetInteger(eCharacterTemplateDataType.TYPE_GRADE) == (int)eCharacterType.BOSS ||
            m_dstNode.GetInteger(eCharacterTemplateDataType.TYPE_GRADE) == (int)eCharacterType.NPC ||
            m_dstNode.GetInteger(eCharacterTemplateDataType.TYPE_GRADE) == (int)eCharacterType.BANGMU)
        {
            fValue = TableData(m_dstNode.GetInteger(eCharacterTemplateDataType.PROPERTY_RESIST_ID), 
                (int)eAttributesType.RESIST_FIRE) * 0.01f;
        }
        else if (m_dstNode.GetInteger(eCharacterTemplateDataType.TYPE_GRADE) == (int)eCharacterType.CHARACTER)
        {
            float def = dst.GetValue(eGrowStatusType.SKILL_PASSIVE_FIRE_DEFENSE);
            float lvl = TableData((int)dst.GetValue(eGrowStatusType.LVL), (int)eAttributesType.LEVEL_RESIST_FIRE);

            // 적용 공식
            fValue = def / (def + lvl);
        }

        return fValue;
    }

    // 적 속성에 따른 저항 타입 적용 (냉기)
    float TargetResistIce(CharacterFactorTable dst)
    {
        float fValue = 0.0f;

        if (m_dstNode.GetInteger(eCharacterTemplateDataType.TYPE_GRADE) == (int)eCharacterType.ELETE ||
            m_dstNode.GetInteger(eCharacterTemplateDataType.TYPE_GRADE) == (int)eCharacterType.BOSS ||
            m_dstNode.GetInteger(eCharacterTemplateDataType.TYPE_GRADE) == (int)eCharacterType.NPC ||
            m_dstNode.GetInteger(eCharacterTemplateDataType.TYPE_GRADE) == (int)eCharacterType.BANGMU)
        {
            fValue = TableData(m_dstNode.GetInteger(eCharacterTemplateDataType.PROPERTY_RESIST_ID), 
                (int)eAttributesType.RESIST_ICE) * 0.01f;
        }
        else if (m_dstNode.GetInteger(eCharacterTemplateDataType.TYPE_GRADE) == (int)eCharacterType.CHARACTER)
        {
            float def = dst.GetValue(eGrowStatusType.SKILL_PASSIVE_ICE_DEFENSE);
            float lvl = TableData((int)dst.GetValue(eGrowStatusType.LVL), (int)eAttributesType.LEVEL_RESIST_FIRE);

            // 적용 공식
            fValue = def / (def + lvl);

        }

        return fValue;
    }

    // 적 속성에 따른 저항 타입 적용 (대자연)
    float TargetResistNature(CharacterFactorTable dst)
    {
        float fValue = 0.0f;

        if (m_dstNode.GetInteger(eCharacterTemplateDataType.TYPE_GRADE) == (int)eCharacterType.ELETE ||
            m_dstNode.GetInteger(eCharacterTemplateDataType.TYPE_GRADE) == (int)eCharacterType.BOSS ||
            m_dstNode.GetInteger(eCharacterTemplateDataType.TYPE_GRADE) == (int)eCharacterType.NPC ||
            m_dstNode.GetInteger(eCharacterTemplateDataType.TYPE_GRADE) == (int)eCharacterType.BANGMU)
        {
            fValue = TableData(m_dstNode.GetInteger(eCharacterTemplateDataType.PROPERTY_RESIST_ID), 
                (int)eAttributesType.RESIST_NATURE) * 0.01f;
        }
        else if (m_dstNode.GetInteger(eCharacterTemplateDataType.TYPE_GRADE) == (int)eCharacterType.CHARACTER)
        {
            float def = dst.GetValue(eGrowStatusType.SKILL_PASSIVE_NATURE_DEFENSE);
            float lvl = TableData((int)dst.GetValue(eGrowStatusType.LVL), (int)eAttributesType.LEVEL_RESIST_FIRE);

            // 적용 공식
            fValue = def / (def + lvl);
        }

        return fValue;
    }

    // 공속
    float CalcAttackSpeed(CharacterFactorTable src)
    {
        float fNormalCooltime = BaseAttackSpeed(src);
        
        if (m_SkillData.HasValue == false)
        {
            return fNormalCooltime;
        }

        int attackType = m_SkillData.Value.TYPE;

        if (attackType == (int)eSkillType.NORMAL_ATTACK)
        {
            fNormalCooltime *= 1 + ((src.GetValue(eGrowStatusType.ITEM_BASE_PER_ATTACK_SPEED) +
                                     src.GetValue(eGrowStatusType.ITEM_OPTION_PER_ATTACK_SPEED) +
                                     src.GetValue(eGrowStatusType.SKILL_PER_ACTIVE_EFFECT_ATK_SPEED) +
                                     src.GetValue(eGrowStatusType.SKILL_PER_PASSIVE_ATK_SPEED)) * 0.01f);

            fNormalCooltime *= 1 - ((src.GetValue(eGrowStatusType.ICE_SPEED_DECREASE_FACTOR) * 0.01f));
        }

        if (fNormalCooltime < 0.2f)
        {                
            fNormalCooltime = 0.2f;
        }

        return fNormalCooltime;
    }

    // 현재 대미지의 방어력
    float CalcCurrentDEF(CharacterFactorTable src)
    {
        float currentDEF = (src.GetValue(eGrowStatusType.CHA_DEFENSE) + src.GetValue(eGrowStatusType.ITEM_BASE_DEFENSE)) *
            (1.0f + ((src.GetValue(eGrowStatusType.ENHANCE_PER_DEF) +
            src.GetValue(eGrowStatusType.SKILL_PER_PASSIVE_ENHANCE_DEFENSE)) * 0.01f)) *
            (1.0f - (src.GetValue(eGrowStatusType.SKILL_PER_ACTIVE_DECREASE_DEFENSE) * 0.01f));

        return currentDEF;

    }

    // 치유력
    float CalcHeal(CharacterFactorTable src, CharacterFactorTable dst, int nMaxCombo,
        Skill_TemplateData skillTemplate, SkillInstance skill_Instance, BaseObject srcCharacter, BaseObject targetCharacter, bool bFirstDot)
    {
        //==============================================================
        // 힐의 수치는 체력과 공격력에 항상 비례하게 계산된다.
        //==============================================================

        // 체력 = 현재체력 + 현재체력 * 훈련단계별체력증가 + 아이템체력 + 해당아이템의 체력옵션 총합
        float dstMaxHP;
        dstMaxHP = dst.GetValue(eGrowStatusType.CHA_HP);
        dstMaxHP *= 1 + dst.GetValue(eGrowStatusType.SKILL_CHA_PER_ENHANCE_HP) * 0.01f;
        dstMaxHP = dstMaxHP + dst.GetValue(eGrowStatusType.ITEM_BASE_HP) + dst.GetValue(eGrowStatusType.ITEM_OPTION_HP);
        dstMaxHP *= 1 + (dst.GetValue(eGrowStatusType.SKILL_PER_ACTIVE_EFFECT_MAX_HP) +
                         dst.GetValue(eGrowStatusType.SKILL_PER_PASSIVE_MAX_HP) +
                         dst.GetValue(eGrowStatusType.ENHANCE_PER_HP) +
                         dst.GetValue(eGrowStatusType.SKILL_PER_PASSIVE_ENHANCE_HP)) * 0.01f;

        int skillType = skillTemplate.GetInteger(eSkillTemplateProperty.DAMAGE_TYPE);

        float fDotTime = skillTemplate.GetFloat(eSkillTemplateProperty.DOT_TIME);
        float fDotInterval = skillTemplate.GetFloat(eSkillTemplateProperty.DOT_INTERVAL);

        float skillDotTime = 1.0f; // 도트성 스킬인지 체크한다.

        if (skillType >= 10 && skillType < 100)
        {
            skillDotTime = fDotTime / fDotInterval;
        }

        /*======================================================================================
         * 스킬로 인한 회복량
         * (대상 최대체력 * hp_per + heal + 공격력 * atk_per) * 회복 증감 비율 / combo / 도트 횟수
         * ======================================================================================= */
        float fAttackPower = _AttackPower(src);  /* 공격력 */
        float _DecreaseHealPer = 1.0f - dst.GetValue(eGrowStatusType.SKILL_PER_ACTIVE_EFFECT_DECREASE_HEAL) * 0.01f; /* 회복량 감소 퍼센트 */
        float _HpRecoveryPer = 1.0f + ( dst.GetValue(eGrowStatusType.SKILL_PER_PASSIVE_HP_RECOVERY) + dst.GetValue(eGrowStatusType.ITEM_BASE_PER_HP_RECOVERY) ) * 0.01f; /* HP 회복 퍼센트*/

        float _TotalHeal = _DecreaseHealPer * _HpRecoveryPer * ( dstMaxHP * ( src.GetValue(eGrowStatusType.SKILL_PER_HEAL_HP) * 0.01f) +
        src.GetValue(eGrowStatusType.SKILL_HEAL) + (fAttackPower * (src.GetValue(eGrowStatusType.SKILL_PER_HEAL_ATK) * 0.01f)));

        _TotalHeal = _TotalHeal / nMaxCombo / skillDotTime;

        stGetCustomData getData = new stGetCustomData();
        getData.Temp_Object3 = skill_Instance;
        getData.Temp_Object4 = skillTemplate;
        getData.Temp_Object1 = targetCharacter;
        getData.Temp_Object2 = eConditionSkillCheckData.E_CONDITION_SKILL_ENEMY_SKILL_HIT;

        if (bFirstDot == false)
        {
            BaseObject.ThrowObject(srcCharacter.Parent, eThrowEventType.E_THROW_EVENT_TYPE_RUN_CONDITION_SKILL, getData);
        }
        /*======================================================================================*/

        return _TotalHeal;
    }

    // 무기 방어구 정보 형식
    // 일반 공격력
    // 기본 공격력
    float WeaponDamage(CharacterFactorTable src)
    {
        return 0.0f;
    }

    #region 행동 상태 제약

    // 기절
    bool _CalcStun(CharacterFactorTable src)
    {
        int nDefResist = (int)TableData(m_srcNode.GetInteger(eCharacterTemplateDataType.PROPERTY_RESIST_ID), (int)eAttributesType.RESIST_STUN);

        float fAddProb = src.GetValue(eGrowStatusType.ITEM_OPTION_PER_STUN_RESIST) +
            src.GetValue(eGrowStatusType.SKILL_PER_PASSIVE_STUN_RESIST)  +
            src.GetValue(eGrowStatusType.ITEM_OPTION_PER_CC_RESIST)  +
            src.GetValue(eGrowStatusType.SKILL_PER_PASSIVE_CC_RESIST);

        fAddProb = nDefResist + fAddProb;

        if(UnityEngine.Random.Range(0.0f, 100.0f) > fAddProb)
        {
            return true;
        }

        return false;
    }

    // 속박
    bool _CalcCannotMove(CharacterFactorTable src)
    {
        int nDefResist = (int)TableData(m_srcNode.GetInteger(eCharacterTemplateDataType.PROPERTY_RESIST_ID),
            (int)eAttributesType.RESIST_HOLD);

        float fAddProb = src.GetValue(eGrowStatusType.ITEM_OPTION_PER_BONDAGE_RESIST) +
            src.GetValue(eGrowStatusType.SKILL_PER_PASSIVE_BONDAGE_RESIST) +
            src.GetValue(eGrowStatusType.ITEM_OPTION_PER_CC_RESIST) +
            src.GetValue(eGrowStatusType.SKILL_PER_PASSIVE_CC_RESIST);

        fAddProb = nDefResist + fAddProb;

        if (UnityEngine.Random.Range(0.0f, 100.0f) > fAddProb)
        {
            return true;
        }

        return false;
    }

    // 강제 넉백
    bool _CalcDown(CharacterFactorTable src)
    {
        int nDefResist = (int)TableData(m_srcNode.GetInteger(eCharacterTemplateDataType.PROPERTY_RESIST_ID),
            (int)eAttributesType.RESIST_KNOCKBACK_A);

        float fAddProb = src.GetValue(eGrowStatusType.ITEM_OPTION_PER_DOWN_RESIST) +
            src.GetValue(eGrowStatusType.SKILL_PER_PASSIVE_DOWN_RESIST) +
            src.GetValue(eGrowStatusType.ITEM_OPTION_PER_CC_RESIST) +
            src.GetValue(eGrowStatusType.SKILL_PER_PASSIVE_CC_RESIST);

        fAddProb = nDefResist + fAddProb;

        if (UnityEngine.Random.Range(0.0f, 100.0f) > fAddProb)
        {
            return true;
        }

        return false;
    }

    // 마비
    bool _CalcParalysis(CharacterFactorTable src)
    {
        int nDefResist = (int)TableData(m_srcNode.GetInteger(eCharacterTemplateDataType.PROPERTY_RESIST_ID), (int)eAttributesType.RESIST_KNOCKBACK_A);

        float fAddProb = src.GetValue(eGrowStatusType.SKILL_PER_PASSIVE_CC_RESIST) +
            src.GetValue(eGrowStatusType.ITEM_OPTION_PER_CC_RESIST);

        fAddProb = nDefResist + fAddProb;

        if (UnityEngine.Random.Range(0.0f, 100.0f) > fAddProb)
        {
            return true;
        }

        return false;
    }

    #endregion

    #region 속성 상태 이상

    /****************************************
     * 속성 상태 이상은 Fire, Cold(Ice), Poison, Curse, Silence, Slow가 있다.
     ****************************************/


    bool _CalcFire(CharacterFactorTable src)
    {
        int nDefFlashResist = (int)TableData(m_srcNode.GetInteger(eCharacterTemplateDataType.PROPERTY_RESIST_ID), (int)eAttributesType.RESIST_FLASH);
        if(nDefFlashResist == (int)eConditionStateResist.E_CONDITION_STATE_RESIST_IMUNE)
        {
            return false;
        }

        int nDefResist = (int)TableData(m_srcNode.GetInteger(eCharacterTemplateDataType.PROPERTY_RESIST_ID), (int)eAttributesType.RESIST_FIRE);

        float fAddProb = src.GetValue(eGrowStatusType.ITEM_OPTION_PER_FIRE_RESIST) +
            src.GetValue(eGrowStatusType.SKILL_PER_PASSIVE_FIRE_RESIST) +
            src.GetValue(eGrowStatusType.ITEM_OPTION_PER_CC_RESIST) +
            src.GetValue(eGrowStatusType.SKILL_PER_PASSIVE_CC_RESIST);

        fAddProb = nDefResist + fAddProb;

        if (UnityEngine.Random.Range(0.0f, 100.0f) > fAddProb)
        {
            return true;
        }

        return false;
    }

    bool _CalcIce(CharacterFactorTable src)
    {
        int nDefSleepResist = (int)TableData(m_srcNode.GetInteger(eCharacterTemplateDataType.PROPERTY_RESIST_ID), (int)eAttributesType.RESIST_SLEEP);
        if (nDefSleepResist == (int)eConditionStateResist.E_CONDITION_STATE_RESIST_IMUNE)
        {
            return false;
        }

        int nDefResist = (int)TableData(m_srcNode.GetInteger(eCharacterTemplateDataType.PROPERTY_RESIST_ID), (int)eAttributesType.RESIST_ICE);

        float fAddProb = src.GetValue(eGrowStatusType.ITEM_OPTION_PER_ICE_RESIST) +
            src.GetValue(eGrowStatusType.SKILL_PER_PASSIVE_ICE_RESIST) +
            src.GetValue(eGrowStatusType.ITEM_OPTION_PER_CC_RESIST) +
            src.GetValue(eGrowStatusType.SKILL_PER_PASSIVE_CC_RESIST);

        fAddProb = nDefResist + fAddProb;

        if (UnityEngine.Random.Range(0.0f, 100.0f) > fAddProb)
        {
            return true;
        }

        return false;
    }

    bool _CalcPoison(CharacterFactorTable src)
    {
        int nDefBlindResist = (int)TableData(m_srcNode.GetInteger(eCharacterTemplateDataType.PROPERTY_RESIST_ID), (int)eAttributesType.RESIST_BLIND);
        if (nDefBlindResist == (int)eConditionStateResist.E_CONDITION_STATE_RESIST_IMUNE)
        {
            return false;
        }

        int nDefResist = (int)TableData(m_srcNode.GetInteger(eCharacterTemplateDataType.PROPERTY_RESIST_ID), (int)eAttributesType.RESIST_POISON);

        float fAddProb = src.GetValue(eGrowStatusType.ITEM_OPTION_PER_POISON_RESIST) +
            src.GetValue(eGrowStatusType.SKILL_PER_PASSIVE_POISON_RESIST) +
            src.GetValue(eGrowStatusType.ITEM_OPTION_PER_CC_RESIST) +
            src.GetValue(eGrowStatusType.SKILL_PER_PASSIVE_CC_RESIST);

        fAddProb = nDefResist + fAddProb;

        if (UnityEngine.Random.Range(0.0f, 100.0f) > fAddProb)
        {
            return true;
        }

        return false;
    }

    bool _CalcCurse(CharacterFactorTable src)
    {
        int nDefResist = (int)TableData(m_srcNode.GetInteger(eCharacterTemplateDataType.PROPERTY_RESIST_ID), (int)eAttributesType.RESIST_CURSE);

        float fAddProb = src.GetValue(eGrowStatusType.ITEM_OPTION_PER_CURSE_RESIST) +
            src.GetValue(eGrowStatusType.SKILL_PER_PASSIVE_CURSE_RESIST) +
            src.GetValue(eGrowStatusType.ITEM_OPTION_PER_CC_RESIST) +
            src.GetValue(eGrowStatusType.SKILL_PER_PASSIVE_CC_RESIST);

        fAddProb = nDefResist + fAddProb;

        if (UnityEngine.Random.Range(0.0f, 100.0f) > fAddProb)
        {
            return true;
        }

        return false;
    }

    bool _CalcSilence(CharacterFactorTable src)
    {
        int nDefResist = (int)TableData(m_srcNode.GetInteger(eCharacterTemplateDataType.PROPERTY_RESIST_ID), (int)eAttributesType.RESIST_CURSE);

        float fAddProb = src.GetValue(eGrowStatusType.ITEM_OPTION_PER_SILENCE_RESIST) +
            src.GetValue(eGrowStatusType.SKILL_PER_PASSIVE_SILENCE_RESIST) +
            src.GetValue(eGrowStatusType.ITEM_OPTION_PER_CC_RESIST) +
            src.GetValue(eGrowStatusType.SKILL_PER_PASSIVE_CC_RESIST);

        fAddProb = nDefResist + fAddProb;

        if (UnityEngine.Random.Range(0.0f, 100.0f) > fAddProb)
        {
            return true;
        }

        return false;
    }

    bool _CalcSlow(CharacterFactorTable src)
    {
        // 이동 속도 감소 저항은 따로 없어서 무조건 감소된다.

        return true;
    }

    #endregion

    #region 일반 상태 이상

    float _CalcAttackCooltimeValue(CharacterFactorTable src)
    {
        int nAttackSpeed = m_srcNode.GetInteger(eCharacterTemplateDataType.TYPE_SPEED);

        switch((eAttackSpeedType)nAttackSpeed)
        {
            case eAttackSpeedType.FAST:
                {
                    return 0.25f;
                }

            case eAttackSpeedType.NORMAL:
                {
                    return 0.45f;
                }

            case eAttackSpeedType.SLOW:
                {
                    return 0.6f;
                }

            case eAttackSpeedType.NONE:
                {
                    return 0.3f;
                }
        }

        return 0.0f;
    }

    #endregion
}
