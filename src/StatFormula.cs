/*
 * Works out character stat values from a CharacterFactorTable. CalcData picks the table from the
 * source character's custom data, or else from the table passed in, then switches on eStatCalcType
 * to one private formula. Most formulas add up grow-status entries read through GetValue and apply
 * percentages as (1 + p * 0.01) multipliers. The composite formulas (total damage, total defence,
 * HP view) are built from the smaller ones. m_srcCharacter is set only for the length of one
 * CalcData call, and a second group of helpers adds up skill levels from the user's skill data,
 * gated by char-tree conditions.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

public class StatFormula : BaseFormula
{
    /// <summary>
    /// Stored by Init and read only by TableData.
    /// </summary>
    private JSONDataStruct m_dataTable;

    float m_fHPWeight = 1.0f;

    /// <summary>
    /// Source character of the CalcData call in progress. Only CalcData sets it and clears it, and
    /// IsValidStateFromSrc reads it.
    /// </summary>
    private BaseObject m_srcCharacter;

    public StatFormula() : base()
    {
        
    }

    public override void Init(JSONDataStruct dataTable)
    {
        m_dataTable = dataTable;
    }

    /// <summary>
    /// Returns 0 when the data set has no row for key. Otherwise it reads the float in the column
    /// named by subKey's decimal text, so subKey 3 reads column "3".
    /// </summary>
    private float TableData(int key, int subKey)
    {
        JSONNode node = m_dataTable.GetDataSet(key, false);
        if(node != null)
        {
            return m_dataTable.GetDataFloat(key, subKey.ToString());
        }
        return 0f;
    }
    public void StatHPWeight(float fWeight)
    {
        m_fHPWeight = fWeight;
    }



    /// <summary>
    /// Returns false when there is no source character. A value of 100 or more is taken as a
    /// dot-state index offset by 100, so 105 asks GetCustomDataBool about dot state 5. Below 100
    /// the value of nState is not consulted: the result is true only when the parent's state
    /// lifetime custom data is above 0.
    /// </summary>
    private bool IsValidStateFromSrc(int nState)
    {
        if (m_srcCharacter == null)
            return false;

        if (nState >= 100)
        {
            stGetCustomData stCustomData = new stGetCustomData();
            stCustomData.Temp_Int1 = nState - 100;
            return m_srcCharacter.Parent.GetCustomDataBool(eCustomDataType.E_CUSTOM_DATA_TYPE_DOT_STATE, stCustomData);            
        }
        else
        {
            float fLifeTime = m_srcCharacter.Parent.GetCustomDataFloat(eCustomDataType.E_CUSTOM_DATA_TYPE_STATE_LIFE_TIME, new stGetCustomData());
            if (fLifeTime > 0.0f)
                return true;
            else
                return false;
        }
    }


    /// <summary>
    /// A non-null srcCharacter wins over factorTable. Its parent's custom data is cast with 'as',
    /// so a result that is not a CharacterFactorTable becomes null and the method returns 0. With
    /// no character, factorTable is used and its Self becomes the source character. A calcType with
    /// no case here also returns 0.
    /// </summary>
    public float CalcData(eStatCalcType calcType, BaseObject srcCharacter, CharacterFactorTable factorTable)
    {
        // Cleared first so the character from an earlier call cannot carry into this one when both
        // arguments are null.
        m_srcCharacter = null;
        CharacterFactorTable src = null;

        if(srcCharacter != null)
        {
            m_srcCharacter = srcCharacter;
            src = srcCharacter.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_FACTOR_TABLE, null, null, null) as CharacterFactorTable;
        }
        else
        {
            src = factorTable;
            if(src != null)
                m_srcCharacter = src.Self;
        }

        if (src == null)
            return 0.0f;

        float fValue = 0f;
        // Nothing is cached between formulas, so composite types recompute their parts on every
        // call. TOTAL_DAMAGE, for example, evaluates CalcAttackDamage once directly and again
        // inside CalcMaxHPView.
        switch (calcType)
        {
            case eStatCalcType.TOTAL_DAMAGE: fValue = CalcTotalDamage(src); break;
            case eStatCalcType.ATTACK_DAMAGE: fValue = CalcAttackDamage(src); break;
            case eStatCalcType.CHARACTER_ATTACK: fValue = CalcCharacterDamage(src); break;
            case eStatCalcType.WEAPON_ATTACK: fValue = CalcWeaponDamage(src); break;
            case eStatCalcType.ATTACK_INCREASE_PER: fValue = calcAttackPerIncrease(src); break;
            case eStatCalcType.ATTACK_SPEED_INCREASE_PER: fValue = CalcAttackSpeedPer(src); break;
            case eStatCalcType.ATTACK_CRITICAL_RATE_PER: fValue = CalcCriticalRatePer(src); break;
            case eStatCalcType.ATTACK_CRITICAL_DAMAGE_PER: fValue = CalcCriticalDamagePer(src); break;
            case eStatCalcType.ATTACK_NORMAL_DAMAGE_PER: fValue = CalcNormalDamagePer(src); break;
            case eStatCalcType.ATTACK_SKILL_DAMAGE_PER: fValue = CalcSkillDamagePer(src); break;
            case eStatCalcType.ELITE_MONSTER_DAMAGE_INCREASE_PER: fValue = CalcEliteDamagePer(src); break;
            case eStatCalcType.TOTAL_DEFENCE: fValue = CalcTotalDefence(src); break;
            case eStatCalcType.CHARACTER_DEFENCE: fValue = CalcCharacterDefence(src); break;
            case eStatCalcType.ITEM_DEFENCE: fValue = calcItemDefence(src); break;
            case eStatCalcType.DEFENCE_INCREASE_PER: fValue = calcDefenceIncreasePer(src); break;
            case eStatCalcType.DEFENCE_EVADE_PER: fValue = CalcEvadePer(src); break;
            case eStatCalcType.DEFENCE_MELEE_DAMAGE_DECREASE_PER: fValue = CalcMeleeDamageDecreasePer(src); break;
            case eStatCalcType.DEFENCE_RANGE_DAMAGE_DECREASE_PER: fValue = CalcRangeDamageDecreasePer(src); break;
            case eStatCalcType.DEFENCE_ELITE_DAMAGE_DECREASE_PER: fValue = CalcEliteDamageDecreasePer(src); break;
            case eStatCalcType.DEFENCE_FIRE_DAMAGE_DECREASE_PER: fValue = CalcFireDamageDecreasePer(src); break;
            case eStatCalcType.DEFENCE_ICE_DAMAGE_DECREASE_PER: fValue = CalcIceDamageDecreasePer(src); break;
            case eStatCalcType.DEFENCE_NATURE_DAMAGE_DECREASE_PER: fValue = CalcNatureDamageDecreasePer(src); break;
            case eStatCalcType.DEFENCE_MAX_HP_VIEW: fValue = CalcMaxHPView(src); break;
            case eStatCalcType.DEFENCE_MAX_HP: fValue = CalcMaxHP(src); break;
            case eStatCalcType.CHARACTER_HP: fValue = CalcCharacterHP(src); break;
            case eStatCalcType.ITEM_HP: fValue = CalcItemHP(src); break;
            case eStatCalcType.HP_INCREASE_PER: fValue = CalcPerHp(src); break;
            case eStatCalcType.HP_DRAIN_PER: fValue = CalcDrainPerHp(src); break;
            case eStatCalcType.HP_RECOVERY_PER: fValue = CalcRecoveryPerHp(src); break;
            case eStatCalcType.SKILL_COOLTIME_DECREASE_PER: fValue = CalcSkillCoolTime(src); break;
            case eStatCalcType.DEFENCE_FIRE_RESIST: fValue = CalcFireResist(src); break;
            case eStatCalcType.DEFENCE_ICE_RESIST: fValue = CalcIceResist(src); break;
            case eStatCalcType.DEFENCE_POISON_RESIST: fValue = CalcPoisonResist(src); break;
            case eStatCalcType.DEFENCE_STUN_RESIST: fValue = CalcStunResist(src); break;
            case eStatCalcType.DEFENCE_DOWN_RESIST: fValue = CalcDownResist(src); break;
            case eStatCalcType.DEFENCE_CURSE_RESIST: fValue = CalcCurseResist(src); break;
            case eStatCalcType.DEFENCE_SILENCE_RESIST: fValue = CalcSilenceResist(src); break;
            case eStatCalcType.DEFENCE_BONDAGE_RESIST: fValue = CalcBondageResist(src); break;
            case eStatCalcType.ATTACK_PVP_DAMAGE_INCREASE_PER: fValue = CalcPvpDamagePer(src); break;
            case eStatCalcType.DEFENCE_PVP_DAMAGE_DECREASE_PER: fValue = CalcPvpDamageDecreasePer(src); break;
            case eStatCalcType.SPECIAL_BOSS_DAMAGE_INCREASE_PER: fValue = CalcSpecialBossDamageIncrease(src); break;
            case eStatCalcType.SPECIAL_BOSS_DAMAGE_DECREASE_PER: fValue = CalcSpecialBossDamageDecrease(src); break;

            // The auto-equip types return a sorting score built only from item base values in the
            // table.
            case eStatCalcType.AUTO_EQUIP_WEAPON: fValue = CalcAutoEquipSort_Weapon(src); break;
            case eStatCalcType.AUTO_EQUIP_HEAD: fValue = CalcAutoEquipSort_Head(src); break;
            case eStatCalcType.AUTO_EQUIP_BODY: fValue = CalcAutoEquipSort_Body(src); break;
            case eStatCalcType.AUTO_EQUIP_PART: fValue = CalcAutoEquipSort_Parts(src); break;
            case eStatCalcType.AUTO_EQUIP_RING: fValue = CalcAutoEquipSort_Ring(src); break;
            case eStatCalcType.AUTO_EQUIP_NECK: fValue = CalcAutoEquipSort_Neck(src); break;
            case eStatCalcType.AUTO_EQUIP_HAVANASTONE: fValue = CalcAutoEquipSort_HavanaStone(src); break;
            case eStatCalcType.SPECIAL_MOVE_SPEED: fValue = CalcMoveSpeed(src); break;

        }
        // Reset so the field points at a character only while a calculation is running.
        m_srcCharacter = null;
        return fValue;
    }



    /// <summary>
    /// 종합전투력
    /// </summary>
    private float CalcTotalDamage(CharacterFactorTable src)
    {
        // Takes roughly a cube root (exponent 0.33) of attack × HP view × total defence and
        // truncates toward zero. For example, 100 × 1000 × 10 = 1,000,000 raised to 0.33 is about
        // 95.5, which gives 95 rather than the exact cube root of 100. A zero in any factor gives
        // 0.
        float fAttack = CalcAttackDamage(src);
        float fHp = CalcMaxHPView(src);
        float fDefence = CalcTotalDefence(src);

        float fValue = Mathf.Pow((fAttack * fHp * fDefence), 0.33f);
        return (float)System.Math.Truncate(fValue);
    }


    /// <summary>
    /// 캐릭터방어력
    /// </summary>
    private float CalcDefence(CharacterFactorTable src)
    {
        // Adds character, item base and item option defence, then multiplies by three skill
        // percentage factors, each as (1 + p * 0.01), and truncates. For example, a base of 100
        // with 10% and 20% and 0% gives 100 × 1.1 × 1.2 = 132.
        float fValue = (src.GetValue(eGrowStatusType.CHA_DEFENSE) 
            + src.GetValue(eGrowStatusType.ITEM_BASE_DEFENSE)
            + src.GetValue(eGrowStatusType.ITEM_OPTION_DEFENSE));

        fValue = (fValue) 
            * (1f + (src.GetValue(eGrowStatusType.SKILL_CHA_PER_ENHANCE_DEFENSE) * 0.01f))
            * (1f + (src.GetValue(eGrowStatusType.SKILL_PER_PASSIVE_DEFENSE) * 0.01f))
            * (1f + (src.GetValue(eGrowStatusType.SKILL_PER_ACTIVE_DEFENSE) * 0.01f));

        return (float)System.Math.Truncate(fValue);
    }

    /// <summary>
    /// Scales RUN_SPEED by the active and passive move-speed percentages, then lowers it by the ice
    /// slow percentage. For example, a run speed of 5, 20% active and 0% passive gives 6, and an
    /// ice factor of 50 halves that to 3. An ice factor of 100 gives 0.
    /// </summary>
    private float CalcMoveSpeed(CharacterFactorTable src)
    {
        //이속
        float fValue = src.GetValue(eGrowStatusType.RUN_SPEED);

        float fRet = (1f + (src.GetValue(eGrowStatusType.SKILL_PER_ACTIVE_EFFECT_MOVE_SPEED) * 0.01f))
                * (1f + (src.GetValue(eGrowStatusType.SKILL_PER_PASSIVE_MOVE_SPEED) * 0.01f));

        fValue *= fRet;

        //dot.. 
        fValue *= (1.0f - src.GetValue(eGrowStatusType.ICE_SPEED_DECREASE_FACTOR) * 0.01f);

        if (fValue > 1.6f)
            fRet = 1.6f;

        if (fRet < 0.2f)
            fRet = 0.2f;
        return fValue;
    }

    /// <summary>
    /// 전체 공격력
    /// </summary>
    private float CalcAttackDamage(CharacterFactorTable src)
    {
        // Multiplies (character + weapon attack) by six factors. These are the attack %, the
        // attack speed %, an expected-critical factor 1 + rate × damage (both as fractions), an
        // even 50/50 blend of the normal and skill bonuses, and an elite bonus that weighs 0.7
        // with 0.3 left unscaled. For example, a base of 100, 10% attack, 20% crit rate, 50% crit
        // damage and nothing else gives 100 × 1.1 × 1.1 = 121. This result is not truncated.
        float fValue = (CalcCharacterDamage(src) + CalcWeaponDamage(src))
            * (1f + (calcAttackPerIncrease(src) * 0.01f))
            * (1f + (CalcAttackSpeedPer(src) * 0.01f))
            * (1f + ((CalcCriticalRatePer(src) * 0.01f) * (CalcCriticalDamagePer(src) * 0.01f)))
            * (0.5f * (1f + (CalcNormalDamagePer(src) * 0.01f)) + 0.5f * (1f + (CalcSkillDamagePer(src) * 0.01f)))
            * (0.3f + (0.7f) * (1f + (CalcEliteDamagePer(src) * 0.01f)));

        return fValue;
    }
    /// <summary>
    /// 캐릭터공격력
    /// </summary>
    private float CalcCharacterDamage(CharacterFactorTable src)
    {
        float fValue = src.GetValue(eGrowStatusType.CHA_DAMAGE);

        return fValue;
    }
    /// <summary>
    /// 무기 공격력
    /// </summary>
    private float CalcWeaponDamage(CharacterFactorTable src)
    {
        float fValue = src.GetValue(eGrowStatusType.ITEM_BASE_DAMAGE);

        return fValue;
    }
    /// <summary>
    /// 공격치 증폭%
    /// </summary>
    private float calcAttackPerIncrease(CharacterFactorTable src)
    {
        // Five bonuses are added and the active damage decrease is subtracted. A total below -100
        // makes the (1 + p * 0.01) factor in CalcAttackDamage negative.
        float fValue = (src.GetValue(eGrowStatusType.ENHANCE_PER_ATK)
            + src.GetValue(eGrowStatusType.SKILL_PER_PASSIVE_ENHANCE_ATK)
            + src.GetValue(eGrowStatusType.ITEM_OPTION_PER_DAMAGE_BYSKILL)
            + src.GetValue(eGrowStatusType.SKILL_PER_ACTIVE_DAMAGE)
            + src.GetValue(eGrowStatusType.SKILL_PER_PASSIVE_DAMAGE)
            + src.GetValue(eGrowStatusType.SKILL_PER_ACTIVE_EFFECT_INCREASE_DAMAGE)
            - src.GetValue(eGrowStatusType.SKILL_PER_ACTIVE_EFFECT_DECREASE_DAMAGE));

        return fValue;
    }
    /// <summary>
    /// 공격속도 증가%
    /// </summary>
    private float CalcAttackSpeedPer(CharacterFactorTable src)
    {
        float fValue = (src.GetValue(eGrowStatusType.ITEM_BASE_PER_ATTACK_SPEED)
            + src.GetValue(eGrowStatusType.SKILL_PER_PASSIVE_ATK_SPEED)
            + src.GetValue(eGrowStatusType.ITEM_OPTION_PER_ATTACK_SPEED)
            + src.GetValue(eGrowStatusType.SKILL_PER_ACTIVE_EFFECT_ATK_SPEED));

        return fValue;
    }
    /// <summary>
    /// 치명타 확율 증가%
    /// </summary>
    private float CalcCriticalRatePer(CharacterFactorTable src)
    {
        // No cap here. A rate above 100 still grows the expected-critical factor in a straight
        // line.
        float fValue = (src.GetValue(eGrowStatusType.CHA_PER_CRITICAL)
            + src.GetValue(eGrowStatusType.ITEM_BASE_PER_CRI)
            + src.GetValue(eGrowStatusType.ITEM_OPTION_PER_CRITICAL)
            + src.GetValue(eGrowStatusType.SKILL_PER_PASSIVE_CRITICAL)
            + src.GetValue(eGrowStatusType.SKILL_PER_ACTIVE_EFFECT_CRITICAL));

        return fValue;
    }
    /// <summary>
    /// 치명타 데미지 증가%
    /// </summary>
    private float CalcCriticalDamagePer(CharacterFactorTable src)
    {
        float fValue = (src.GetValue(eGrowStatusType.CHA_PER_CRITICAL_DAMAGE)
            + src.GetValue(eGrowStatusType.ITEM_BASE_PER_CRITICAL_DAMAGE)
            + src.GetValue(eGrowStatusType.ITEM_OPTION_PER_CRITICAL_DAMAGE)
            + src.GetValue(eGrowStatusType.SKILL_PER_PASSIVE_CRITICAL_DAMAGE)
            + src.GetValue(eGrowStatusType.SKILL_PER_ACTIVE_EFFECT_CRITICAL_DAMAGE));

        return fValue;
    }
    /// <summary>
    /// 일반 공격 데미지 증가%
    /// </summary>
    private float CalcNormalDamagePer(CharacterFactorTable src)
    {
        float fValue = (src.GetValue(eGrowStatusType.ITEM_OPTION_PER_COMMON_DAMAGE) // 기존
            + src.GetValue(eGrowStatusType.SKILL_PER_PASSIVE_COMMON_DAMAGE));// 공통 스킬
        return fValue;
    }
    /// <summary>
    /// 스킬공격 데미지 증가%
    /// </summary>
    private float CalcSkillDamagePer(CharacterFactorTable src)
    {
        float fValue = (src.GetValue(eGrowStatusType.ITEM_OPTION_PER_SKILL_DAMAGE) // 기존
                    + src.GetValue(eGrowStatusType.SKILL_PER_PASSIVE_SKILL_DAMAGE));// 공통 스킬
        return fValue;
    }
    /// <summary>
    /// 정예 몬스터 공격 데미지 증가%
    /// </summary>
    private float CalcEliteDamagePer(CharacterFactorTable src)
    {
        float fValue = (src.GetValue(eGrowStatusType.ITEM_OPTION_PER_ELITE_DAMAGE) // 기존
                        + src.GetValue(eGrowStatusType.SKILL_PER_PASSIVE_ELITE_DAMAGE));

        return fValue;
    }

    /// <summary>
    /// 전체방어력
    /// </summary>
    private float CalcTotalDefence(CharacterFactorTable src)
    {
        // Turns damage reductions and evasion into effective-durability factors of the form 1 / (1
        // - reduction). Melee and range reductions weigh 0.5 each and elite reduction weighs 0.7.
        // For example, a base of 100 with 20% melee, 20% range and 50% evade gives 100 × 1/(1 -
        // 0.2) × 1/(1 - 0.5) = 250. Each factor grows without bound as its weighted reduction
        // nears 100%.
        float fValue = (CalcCharacterDefence(src) + calcItemDefence(src))
            * (1f + (calcDefenceIncreasePer(src) * 0.01f))
            * (1f / (1f - ((0.5f) * (CalcMeleeDamageDecreasePer(src) * 0.01f)) - ((0.5f) * (CalcRangeDamageDecreasePer(src) * 0.01f))))
            * (1f / (1f - ((0.7f) * (CalcEliteDamageDecreasePer(src) * 0.01f))))
            * (1f / (1f - (CalcEvadePer(src) * 0.01f)));

        return fValue;
    }
    /// <summary>
    /// 캐릭터방어력
    /// </summary>
    private float CalcCharacterDefence(CharacterFactorTable src)
    {
        float fValue = src.GetValue(eGrowStatusType.CHA_DEFENSE);

        return fValue;
    }
    /// <summary>
    /// 아이템방어력
    /// </summary>
    private float calcItemDefence(CharacterFactorTable src)
    {
        // Only ITEM_BASE_DEFENSE is read. Option defence counts in CalcDefence but not in this
        // total.
        float fValue = src.GetValue(eGrowStatusType.ITEM_BASE_DEFENSE);

        return fValue;
    }
    /// <summary>
    /// 방어력 증가%
    /// </summary>
    private float calcDefenceIncreasePer(CharacterFactorTable src)
    {
        // The active defence decrease is subtracted, so the percentage can go negative and shrink
        // total defence.
        float fValue = (src.GetValue(eGrowStatusType.ENHANCE_PER_DEF)
            + src.GetValue(eGrowStatusType.SKILL_PER_PASSIVE_ENHANCE_DEFENSE)
            + src.GetValue(eGrowStatusType.SKILL_PER_ACTIVE_DEFENSE)
            - src.GetValue(eGrowStatusType.SKILL_PER_ACTIVE_DECREASE_DEFENSE));

        return fValue;
    }
    /// <summary>
    /// 회피 증가%
    /// </summary>
    private float CalcEvadePer(CharacterFactorTable src)
    {
        // Treats the four evasion sources as independent chances: 1 minus the product of the miss
        // chances. For example, 20% and 50% give 1 - 0.8 × 0.5 = 0.6, which returns 60. The result
        // is scaled back to percent so callers can apply their own * 0.01. It stays below 100
        // while every input is below 100.
        float fValue = 1f -
            ((1f - (src.GetValue(eGrowStatusType.CHA_PER_EVADE) * 0.01f))
            * (1f - (src.GetValue(eGrowStatusType.ITEM_OPTION_PER_EVADE) * 0.01f))
            * (1f - (src.GetValue(eGrowStatusType.SKILL_PER_PASSIVE_EVADE) * 0.01f))
            * (1f - (src.GetValue(eGrowStatusType.SKILL_PER_ACTIVE_EFFECT_EVADE) * 0.01f)));

        float fRet = fValue * 100.0f;

        return fRet;
    }
    /// <summary>
    /// 근거리 피해 감소%
    /// </summary>
    private float CalcMeleeDamageDecreasePer(CharacterFactorTable src)
    {
        // The general damage-decrease entries are added into both melee and range. With the 0.5
        // weights in CalcTotalDefence, they count once in full there.
        float fValue = (src.GetValue(eGrowStatusType.ITEM_OPTION_PER_MELEE_DEFENSE) // gi
                        + src.GetValue(eGrowStatusType.SKILL_PER_PASSIVE_MELEE_DEFENSE)// pa
                        + src.GetValue(eGrowStatusType.ITEM_OPTION_PER_DECREASE_DAMAGE) // gi
                        + src.GetValue(eGrowStatusType.SKILL_PER_PASSIVE_DECREASE_DAMAGE));// pa
        return fValue;
    }
    /// <summary>
    /// 원거리 피해 감소%
    /// </summary>
    private float CalcRangeDamageDecreasePer(CharacterFactorTable src)
    {
        float fValue = (src.GetValue(eGrowStatusType.ITEM_OPTION_PER_RANGE_DEFENSE) // gi
                        + src.GetValue(eGrowStatusType.SKILL_PER_PASSIVE_RANGE_DEFENSE) // pa
                        + src.GetValue(eGrowStatusType.ITEM_OPTION_PER_DECREASE_DAMAGE) // gi
                        + src.GetValue(eGrowStatusType.SKILL_PER_PASSIVE_DECREASE_DAMAGE));//pa
        return fValue;
    }
    /// <summary>
    /// 정예 몬스터 피해 감소%
    /// </summary>
    private float CalcEliteDamageDecreasePer(CharacterFactorTable src)
    {
        float fValue = (src.GetValue(eGrowStatusType.ITEM_OPTION_PER_ELITE_DEFENSE) // gi
                        + src.GetValue(eGrowStatusType.SKILL_PER_PASSIVE_ELITE_DEFENSE));// pa
        return fValue;
    }
    /// <summary>
    /// 화염 데미지 감소%
    /// </summary>
    private float CalcFireDamageDecreasePer(CharacterFactorTable src)
    {
        // Only the item option value is used, with no skill source. The ice and nature versions
        // below read their own single entry in the same way.
        float fValue = src.GetValue(eGrowStatusType.ITEM_OPTION_PER_FIRE_DEFENSE);
        return fValue;
    }
    /// <summary>
    /// 냉기 데미지 감소%
    /// </summary>
    private float CalcIceDamageDecreasePer(CharacterFactorTable src)
    {
        float fValue = src.GetValue(eGrowStatusType.ITEM_OPTION_PER_ICE_DEFENSE);
        return fValue;
    }
    /// <summary>
    /// 자연 데미지 감소%
    /// </summary>
    private float CalcNatureDamageDecreasePer(CharacterFactorTable src)
    {
        float fValue = src.GetValue(eGrowStatusType.ITEM_OPTION_PER_NATURE_DEFENSE);
        return fValue;
    }

    /// <summary>
    /// VIEW생멍력
    /// </summary>
    private float CalcMaxHPView(CharacterFactorTable src)
    {
        // Adds the HP drained from attacks (attack × drain%) to character and item HP, then
        // applies the HP % and a recovery factor weighted 0.3. For example, 1000 HP, an attack of
        // 121 and 10% drain give 1012.1, and 50% recovery multiplies that by 0.7 + 0.3 × 1.5 =
        // 1.15, giving about 1163.9.
        float fValue = (CalcCharacterHP(src) + CalcItemHP(src) + CalcAttackDamage(src) * (CalcDrainPerHp(src) * 0.01f))
            * (1f + (CalcPerHp(src) * 0.01f))
            * (0.7f + (0.3f) * (1f + (CalcRecoveryPerHp(src) * 0.01f)));

        return fValue;
    }
    /// <summary>
    /// 생멍력
    /// </summary>
    private float CalcMaxHP(CharacterFactorTable src)
    {
        // Same HP base and percentage as the view value, but without drain or recovery. The
        // example above gives 1000 here.
        float fValue = (CalcCharacterHP(src) + CalcItemHP(src))
            * (1f + (CalcPerHp(src) * 0.01f));

        return fValue;
    }
    /// <summary>
    /// 캐릭터 생명력
    /// </summary>
    private float CalcCharacterHP(CharacterFactorTable src)
    {
        // The character skill HP percentage applies to character HP only, before item HP is added.
        // The general HP % in the callers then multiplies again, so the two compound: 1000 with
        // 10% gives 1100 here.
        float fValue = src.GetValue(eGrowStatusType.CHA_HP) * (1f + (src.GetValue(eGrowStatusType.SKILL_CHA_PER_ENHANCE_HP) * 0.01f));

        return fValue;
    }
    /// <summary>
    /// 아이템 생명력
    /// </summary>
    private float CalcItemHP(CharacterFactorTable src)
    {
        float fValue = (src.GetValue(eGrowStatusType.ITEM_BASE_HP)
            + src.GetValue(eGrowStatusType.ITEM_OPTION_HP));

        return fValue;
    }
    /// <summary>
    /// 생멍력증가%
    /// </summary>
    private float CalcPerHp(CharacterFactorTable src)
    {
        float fValue = (src.GetValue(eGrowStatusType.ENHANCE_PER_HP)
            + src.GetValue(eGrowStatusType.SKILL_PER_PASSIVE_ENHANCE_HP)
            + src.GetValue(eGrowStatusType.SKILL_PER_ACTIVE_EFFECT_MAX_HP)
            + src.GetValue(eGrowStatusType.SKILL_PER_PASSIVE_MAX_HP)
            );

        return fValue;
    }
    /// <summary>
    /// 생멍흡수%
    /// </summary>
    private float CalcDrainPerHp(CharacterFactorTable src)
    {
        float fValue = (src.GetValue(eGrowStatusType.ITEM_BASE_PER_ATTACK_DRAIN)
            + src.GetValue(eGrowStatusType.SKILL_PER_PASSIVE_ATTACK_DRAIN)
            );

        return fValue;
    }
    /// <summary>
    /// 생멍회복%
    /// </summary>
    private float CalcRecoveryPerHp(CharacterFactorTable src)
    {
        float fValue = (src.GetValue(eGrowStatusType.ITEM_BASE_PER_HP_RECOVERY)
            + src.GetValue(eGrowStatusType.SKILL_PER_PASSIVE_HP_RECOVERY)
            );



        return fValue;
    }

    /// <summary>
    /// 재사용시간 감소%
    /// </summary>
    private float CalcSkillCoolTime(CharacterFactorTable src)
    {
        // The item and passive cooldown percentages are simply added, with no cap.
        float fValue = (src.GetValue(eGrowStatusType.ITEM_OPTION_PER_COOLTIME) + src.GetValue(eGrowStatusType.SKILL_PER_PASSIVE_COOLTIME_REDUCE));
        return fValue;
    }

    #region Resist

    /// <summary>
    /// Each resist adds its own item and passive values plus the general CC resist item and passive
    /// values. CC resist therefore raises every resist type in this region by the same amount.
    /// </summary>
    private float CalcFireResist(CharacterFactorTable src)
    {
        float fValue = src.GetValue(eGrowStatusType.ITEM_OPTION_PER_FIRE_RESIST) 
            + src.GetValue(eGrowStatusType.SKILL_PER_PASSIVE_FIRE_RESIST)
            + src.GetValue(eGrowStatusType.ITEM_OPTION_PER_CC_RESIST)
            + src.GetValue(eGrowStatusType.SKILL_PER_PASSIVE_CC_RESIST);
        return fValue;
    }

    private float CalcIceResist(CharacterFactorTable src)
    {
        float fValue = src.GetValue(eGrowStatusType.ITEM_OPTION_PER_ICE_RESIST) 
            + src.GetValue(eGrowStatusType.SKILL_PER_PASSIVE_ICE_RESIST)
            + src.GetValue(eGrowStatusType.ITEM_OPTION_PER_CC_RESIST)
            + src.GetValue(eGrowStatusType.SKILL_PER_PASSIVE_CC_RESIST);

        return fValue;
    }
    private float CalcPoisonResist(CharacterFactorTable src)
    {
        float fValue = src.GetValue(eGrowStatusType.ITEM_OPTION_PER_POISON_RESIST) 
            + src.GetValue(eGrowStatusType.SKILL_PER_PASSIVE_POISON_RESIST)
            + src.GetValue(eGrowStatusType.ITEM_OPTION_PER_CC_RESIST)
            + src.GetValue(eGrowStatusType.SKILL_PER_PASSIVE_CC_RESIST);

        return fValue;
    }
    private float CalcStunResist(CharacterFactorTable src)
    {
        float fValue = src.GetValue(eGrowStatusType.ITEM_OPTION_PER_STUN_RESIST) 
            + src.GetValue(eGrowStatusType.SKILL_PER_PASSIVE_STUN_RESIST)
            + src.GetValue(eGrowStatusType.ITEM_OPTION_PER_CC_RESIST)
            + src.GetValue(eGrowStatusType.SKILL_PER_PASSIVE_CC_RESIST);

        return fValue;
    }
    private float CalcDownResist(CharacterFactorTable src)
    {
        float fValue = src.GetValue(eGrowStatusType.ITEM_OPTION_PER_DOWN_RESIST) 
            + src.GetValue(eGrowStatusType.SKILL_PER_PASSIVE_DOWN_RESIST)
            + src.GetValue(eGrowStatusType.ITEM_OPTION_PER_CC_RESIST)
            + src.GetValue(eGrowStatusType.SKILL_PER_PASSIVE_CC_RESIST);

        return fValue;
    }
    private float CalcCurseResist(CharacterFactorTable src)
    {
        float fValue = src.GetValue(eGrowStatusType.ITEM_OPTION_PER_CURSE_RESIST) 
            + src.GetValue(eGrowStatusType.SKILL_PER_PASSIVE_CURSE_RESIST)
            + src.GetValue(eGrowStatusType.ITEM_OPTION_PER_CC_RESIST)
            + src.GetValue(eGrowStatusType.SKILL_PER_PASSIVE_CC_RESIST);

        return fValue;
    }
    private float CalcSilenceResist(CharacterFactorTable src)
    {
        float fValue = src.GetValue(eGrowStatusType.ITEM_OPTION_PER_SILENCE_RESIST) 
            + src.GetValue(eGrowStatusType.SKILL_PER_PASSIVE_SILENCE_RESIST)
            + src.GetValue(eGrowStatusType.ITEM_OPTION_PER_CC_RESIST)
            + src.GetValue(eGrowStatusType.SKILL_PER_PASSIVE_CC_RESIST);

        return fValue;
    }
    private float CalcBondageResist(CharacterFactorTable src)
    {
        float fValue = src.GetValue(eGrowStatusType.ITEM_OPTION_PER_BONDAGE_RESIST) 
            + src.GetValue(eGrowStatusType.SKILL_PER_PASSIVE_BONDAGE_RESIST)
            + src.GetValue(eGrowStatusType.ITEM_OPTION_PER_CC_RESIST)
            + src.GetValue(eGrowStatusType.SKILL_PER_PASSIVE_CC_RESIST);

        return fValue;
    }
    #endregion
    private float CalcPvpDamagePer(CharacterFactorTable src)
    {
        float fValue = 0f;
        return fValue;
    }

    private float CalcPvpDamageDecreasePer(CharacterFactorTable src)
    {
        float fValue = 0f;
        return fValue;
    }
    /// <summary>
    /// 스페셜 보스 몬스터 공격 데미지 증가 %
    /// </summary>
    private float CalcSpecialBossDamageIncrease(CharacterFactorTable src)
    {
        return 0.0f;
    }
    /// <summary>
    /// 스페셜 보스 몬스터 피해 감소 %
    /// </summary>
    private float CalcSpecialBossDamageDecrease(CharacterFactorTable src)
    {
        return 0.0f;
    }
    /// <summary>
    /// 무기 자동 등록
    /// </summary>
    private float CalcAutoEquipSort_Weapon(CharacterFactorTable src)
    {
        // Base damage is scaled by the item's own attack-speed factor and expected-critical
        // factor. For example, damage 100, 10% speed, 20% crit and 50% crit damage give 100 × 1.1
        // × 1.1 = 121.
        return (
            src.GetValue(eGrowStatusType.ITEM_BASE_DAMAGE) *
            (1f + src.GetValue(eGrowStatusType.ITEM_BASE_PER_ATTACK_SPEED) * 0.01f) *
            (1f + src.GetValue(eGrowStatusType.ITEM_BASE_PER_CRI) * 0.01f * src.GetValue(eGrowStatusType.ITEM_BASE_PER_CRITICAL_DAMAGE) * 0.01f)
            );
    }
    /// <summary>
    /// 헬멧 자동 등록
    /// </summary>
    private float CalcAutoEquipSort_Head(CharacterFactorTable src)
    {
        return (
            src.GetValue(eGrowStatusType.ITEM_BASE_DEFENSE) *
            (1f + src.GetValue(eGrowStatusType.ENHANCE_PER_ATK) * 0.01f)
            );
    }
    /// <summary>
    /// 상의 자동 등록
    /// </summary>
    private float CalcAutoEquipSort_Body(CharacterFactorTable src)
    {
        // Defence and HP are each scaled by 0.01 and multiplied, then raised by the CC resist %.
        // For example, defence 200 and HP 500 give 2 × 5 = 10. Zero in either one gives 0.
        return (
            src.GetValue(eGrowStatusType.ITEM_BASE_DEFENSE) * 0.01f *
            (src.GetValue(eGrowStatusType.ITEM_BASE_HP) * 0.01f) *
            (1f + src.GetValue(eGrowStatusType.ITEM_OPTION_PER_CC_RESIST) * 0.01f)
            );
    }
    /// <summary>
    /// 하의 자동 등록
    /// </summary>
    private float CalcAutoEquipSort_Parts(CharacterFactorTable src)
    {
        // Base defence is raised by the item option evade percentage.
        return (
            src.GetValue(eGrowStatusType.ITEM_BASE_DEFENSE) *
            (1f + src.GetValue(eGrowStatusType.ITEM_OPTION_PER_EVADE) * 0.01f)
            );
    }
    /// <summary>
    /// 반지 자동 등록
    /// </summary>
    private float CalcAutoEquipSort_Ring(CharacterFactorTable src)
    {
        return src.GetValue(eGrowStatusType.ITEM_BASE_DAMAGE);
    }
    /// <summary>
    /// 목걸이 자동 등록
    /// </summary>
    private float CalcAutoEquipSort_Neck(CharacterFactorTable src)
    {
        return src.GetValue(eGrowStatusType.ITEM_BASE_DEFENSE);
    }
    /// <summary>
    /// 아바나 스톤 자동 등록
    /// </summary>
    private float CalcAutoEquipSort_HavanaStone(CharacterFactorTable src)
    {
        // The product of the three square roots equals the square root of damage × defence × HP.
        // For example, 4, 9 and 16 give 2 × 3 × 4 = 24. Any zero value gives 0.
        return (
            Mathf.Sqrt(src.GetValue(eGrowStatusType.ITEM_BASE_DAMAGE)) *
            Mathf.Sqrt(src.GetValue(eGrowStatusType.ITEM_BASE_DEFENSE)) *
            Mathf.Sqrt(src.GetValue(eGrowStatusType.ITEM_BASE_HP))
            );
    }


    /// <summary>
    /// 유저 전체 레벨 구하기
    /// </summary>
    private int GetMainCharacterTotalSkillLevel(string strCharUUID)
    {
        // Adds SKILL_LEVEL over the local user's skill tree entries for the given character UUID.
        // A null or empty list gives 0, and null entries are skipped.
        List<SkillTreeInstance> stList = BaseManager<UserManager>.Instance.GetSelf().Skill_Tree_Instance.GetSkillTreeDatas(strCharUUID);
        if (stList == null || stList.Count == 0)
            return 0;

        int nTotalLevel = 0;
        for (int i = 0; i < stList.Count; i++)
        {
            if (stList[i] == null)
                continue;
            nTotalLevel += stList[i].SKILL_LEVEL;
        }

        return nTotalLevel;
    }

    /// <summary>
    /// 스킬 레벨 합 구하기
    /// </summary>
    private int GetSkillLevelValue(CharacterInstanceData _characterInstanceData)
    {
        // Adds the levels of unlocked social skills, skills and passives. Any missing prerequisite
        // (instance, template, skill data or skill list) returns 1 at once, and a sum of 0 also
        // becomes 1.
        int nSkillLv = 0;
        if (_characterInstanceData == null)
            return 1;
        if (_characterInstanceData.CharacterTemplate == null)
            return 1;
        List<SkillInstanceData> senuiInstanceData = BaseManager<UserManager>.Instance.GetSelf().Skill_Instance.GetSkillDataList(_characterInstanceData.UUID);
        if (senuiInstanceData == null)
            return 1;
        string skillIDdata = _characterInstanceData.CharacterTemplate.GetString(eCharacterTemplateDataType.CHARACTER_SKILL);
        CharacterSkillData characterskillData = BaseManager<CharacterManager>.Instance.GetCharacterSkillList(skillIDdata);
        if (characterskillData == null)
            return 1;
        // 사회형 연출
        var SocialSkillOpenCondition = characterskillData.GetListString(eCharacterSkillProperty.SOCIAL_SKILL_OPEN_CONDITION);
        var SocialSkill = characterskillData.GetListString(eCharacterSkillProperty.SOCIAL_SKILL);
        string character_Template_Index = _characterInstanceData.CharacterTemplate.TEMPLATE_INDEX;
        // Slots run in list order. The first id that is not in the skill table ends the whole
        // loop, so later slots are not counted even if they are valid. A slot whose condition
        // fails is skipped and the loop goes on.
        for (int i = 0; i < SocialSkill.Count; i++)
        {
            
            int socialSkillVel = 0;
            // A string that is not numeric leaves the id at 0, and the skill table lookup for 0
            // then decides whether the loop stops.
            int.TryParse(SocialSkill[i], out socialSkillVel); // 2101001,
            SkillDataSet Skill_data;
            if (!BaseManager<SkillManager>.Instance.TryGetSkillDataSet(socialSkillVel, out Skill_data)) // 스킬 테이블
                break;

            // A length mismatch stops the loop here. ArrayConditionCheck would otherwise treat
            // every slot as open.
            if (SocialSkill.Count != SocialSkillOpenCondition.Count)
                break;


            if (ArrayConditionCheck(SocialSkill, SocialSkillOpenCondition, i, character_Template_Index) == false)
                continue;

            // Every instance of the character is scanned, so two instances with the same tag both
            // add their level.
            foreach (SkillInstanceData senuiInstance in senuiInstanceData)
            {
                int skillValue = System.Convert.ToInt32(SocialSkill[i]);
                // Each unlocked social skill entry adds the instance of its own slot, tagged by
                // list position (SOCIAL_SKILL_1, SOCIAL_SKILL_2, ...).
                if (senuiInstance.SKILL_TAG == "SOCIAL_SKILL_" + (i + 1))//SOCIAL_SKILL
                {
                    nSkillLv = nSkillLv + senuiInstance.SKILL_LEVEL;
                }
            }
        }
        // 스킬
        var skillOpenCondition = characterskillData.GetListString(eCharacterSkillProperty.SKILL_CONDITION);
        var skill = characterskillData.GetListString(eCharacterSkillProperty.SKILL);
        // Same pattern as the social loop: break on an unknown id or a length mismatch, skip on a
        // failed condition.
        for (int i = 0; i < skill.Count; i++)
        {
            int skillValue = 0;
            int.TryParse(skill[i], out skillValue); // 2101001,
            SkillDataSet Skill_data;
            if (!BaseManager<SkillManager>.Instance.TryGetSkillDataSet(skillValue, out Skill_data)) // 스킬 테이블
                break;

            if (skill.Count != skillOpenCondition.Count)
                break;
            if (ArrayConditionCheck(skill, skillOpenCondition, i, character_Template_Index) == false)
                continue;

            foreach (SkillInstanceData skillSenuiInstance in senuiInstanceData)
            {
                int skillValue1 = System.Convert.ToInt32(skill[i]);
                // Likewise each unlocked skill entry adds its own SKILL_n instance.
                if (skillSenuiInstance.SKILL_TAG == "SKILL_" + (i + 1))//SKILL
                {
                    nSkillLv = nSkillLv + skillSenuiInstance.SKILL_LEVEL;
                }
            }
        }
        // 패시브
        var passiveOpenCondition = characterskillData.GetListString(eCharacterSkillProperty.PASSIVE_CONDITION);
        var passive = characterskillData.GetListString(eCharacterSkillProperty.PASSIVE);
        // Passives follow the same break and skip rules, but the tag comes from ePopUpInfoSkillTag
        // instead of a built string.
        for (int i = 0; i < passive.Count; i++)
        {
            int passiveValue = 0;
            int.TryParse(passive[i], out passiveValue); // 2101001,
            SkillDataSet PassiveSkill_data;
            if (!BaseManager<SkillManager>.Instance.TryGetSkillDataSet(passiveValue, out PassiveSkill_data)) // 스킬 테이블
                break;

            if (passive.Count != passiveOpenCondition.Count)
                break;

            if (ArrayConditionCheck(passive, passiveOpenCondition, i, character_Template_Index) == false)
                continue;


            
            foreach (SkillInstanceData passiveSenuiInstance in senuiInstanceData)
            {
                int passiveValue1 = System.Convert.ToInt32(passive[i]);
                var passiveTAG = string.Empty;
                // Only slots 0 to 2 get PASSIVE_1 to PASSIVE_3. From slot 3 on the tag stays empty
                // and matches only instances whose SKILL_TAG is empty.
                if (i == 0)
                {
                    passiveTAG = ePopUpInfoSkillTag.PASSIVE_1.ToString();
                }
                else if (i == 1)
                {
                    passiveTAG = ePopUpInfoSkillTag.PASSIVE_2.ToString();
                }
                else if (i == 2)
                {
                    passiveTAG = ePopUpInfoSkillTag.PASSIVE_3.ToString();
                }
                if (passiveSenuiInstance.SKILL_TAG == passiveTAG)//PASSIVE
                {
                    nSkillLv = nSkillLv + passiveSenuiInstance.SKILL_LEVEL;
                }
            }
        }
        // The result is never 0, so a character with no counted levels reports 1.
        return (nSkillLv != 0) ? nSkillLv : 1;
    }

    /// <summary>
    /// Missing data counts as open: it returns true for null lists, lists of different lengths, a
    /// null condition entry or an empty template index. It returns false only when the template has
    /// no char-tree node or the condition check fails. The index i must be within conditionArray.
    /// Convert.ToInt32 and int.Parse throw on text that is not numeric.
    /// </summary>
    private bool ArrayConditionCheck(List<string> skillArray, List<string> conditionArray, int i, string template_Index)
    {
        // 데이터가 없거나 값이 부족할시 
        if (skillArray == null)
            return true;
        if (conditionArray == null)
            return true;
        if (skillArray.Count != conditionArray.Count)
            return true;

        // 조건확인
        if (conditionArray[i] == null)
            return true;
        int condition_Index = System.Convert.ToInt32(conditionArray[i]);

        string strIndex = template_Index;
        if (strIndex == string.Empty)
            return true;
        int templateIndex = int.Parse(strIndex);
        // The tree node's m_nIndex is the value the condition is checked against, so a template
        // with no node always counts as locked.
        CharTreeNode node = BaseManager<CharTreeManager>.Instance.GetCharTreeByTemplateID(templateIndex);
        if (node == null)
            return false;

        int treeNodeIndex = node.m_nIndex;
        bool CheckValue = BaseManager<ConditionManager>.Instance.CheckCondition(condition_Index, null, treeNodeIndex, null);
        if (CheckValue == false)
            return false;

        return true;
    }
}
