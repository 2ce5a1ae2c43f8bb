/*
 * Holds the tuning factors that decide how much the equipped Havana stone's skill cooldown shrinks
 * during combat, and applies them. Init asks for the factor table, and _LoadJSONData fills one
 * dictionary of named floats for each factor key. ResetMainChar must run before charging starts.
 * It caches the main character and the skill found on that character's Havana stone. Charge_By_Hit
 * and Charge_By_EnemyDie then turn each qualifying hit or kill into a percentage cut through the
 * private getters. Every getter returns 0 when its table or entry is absent, so missing data
 * weakens the effect instead of throwing.
 */
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

public class HavanaFactorManager : BaseManager<HavanaFactorManager>
{
    /// <summary>
    /// Set only by _LoadJSONData; stays false until the table arrives, so every getter returns 0
    /// before then.
    /// </summary>
    private bool m_isUsable = false;

    [SerializeField]    private HaObject m_main_HaObj;
    [SerializeField]    private GameCharacter m_main_GameChar;
    [SerializeField]    private ItemInstanceInfo m_Havanastone;         // 캐시 되는 Havana
    [SerializeField]    private SkillInstance m_HavanaSkillInstance;    // 감소하는 스킬

    /// <summary>
    /// One name-to-value table per factor key, rebuilt on every load.
    /// </summary>
    private Dictionary<eFactorKey, Dictionary<string, float>> m_dic_HavanaFactor     = new Dictionary<eFactorKey, Dictionary<string, float>>();
    /// <summary>
    /// Holds true or false for each key 0 to 5; the getters index it directly, so they rely on the
    /// load having entered every key they ask for.
    /// </summary>
    private Dictionary<eFactorKey, bool> m_dicUsable                                = new Dictionary<eFactorKey, bool>();

    private int nCount = 1;

    public GameCharacter MAIN_CHARACTER { get { return m_main_GameChar; } }
    public SkillInstance HAVANA_INSTANCE { get { return m_HavanaSkillInstance; } }

    public override void Init()
    {
        base.Init();
        // The factor dictionaries stay empty until _LoadJSONData runs as the callback.
        LoadDataFile("HAVANA_FACTOR_TEMPLATE", _LoadJSONData, eLoadDataPriority.NORMAL);
    }

    private void _LoadJSONData(JSONNode root)
    {
        // A root that is not a JSON object marks the whole manager unusable, and the previous
        // dictionaries are kept.
        JSONObject rootObject = root as JSONObject;
        if (rootObject == null)
        {
            m_isUsable      = false;
            return;
        }

        m_isUsable = true;

        m_dic_HavanaFactor  = new Dictionary<eFactorKey, Dictionary<string, float>>();
        m_dicUsable         = new Dictionary<eFactorKey, bool>();

        // Walks eFactorKey values 0 to 5 and reads the array whose JSON key is that enum's name.
        for (int i = 0; i < 6; ++i)
        {
            JSONArray array = rootObject[((eFactorKey)i).ToString()].AsArray;
            if (array == null)
            {
                // A key whose array is missing is recorded as unusable, so its getter returns 0.
                m_dicUsable.Add((eFactorKey)i, false);
                continue;
            }

            Dictionary<string, float> dicFactor = new Dictionary<string, float>();

            foreach (JSONNode factorJson in array)
            {
                JSONObject factorJsonObj = factorJson as JSONObject;
                // Entries from all objects in the array are merged into one table, so a name
                // repeated in another element makes Add throw.
                foreach (KeyValuePair<string, JSONNode> pair in factorJsonObj)
                {
                    float value = pair.Value.AsFloat;
                    dicFactor.Add(pair.Key, value);
                }
            }

            m_dicUsable.Add((eFactorKey)i, true);
            m_dic_HavanaFactor.Add((eFactorKey)i, dicFactor);
        }
    }

    // 몬스터가 죽을 때 마다
    public void Charge_By_EnemyDie(int deadman_Grade)
    {
        // A factor of 0, from a grade outside 0, 1 and 4 or from missing data, skips the cooldown
        // call.
        float factor = GetFactor_By_Grade(deadman_Grade);
        if (factor != 0 && m_HavanaSkillInstance != null)
            m_HavanaSkillInstance.DecreaseCoolTime_Percent(factor);
    }

	public void Charge_By_Hit(GameCharacter Attacker, Skill_TemplateData skillTemplate, SkillInstance skillInstance, stDamageInfo damageInfo)
    {
        // Every charge needs a cached main character and Havana skill, which ResetMainChar sets.
        if (m_main_HaObj == null || m_main_GameChar == null || m_HavanaSkillInstance == null) { return; }
		if (m_main_GameChar.ObjectState == eBaseObjectState.E_OBJECT_STATE_DIE) { return; }

        // 계수가 적용되는 캐릭터
        if (Attacker.CategoryType != eCharacterCategory.E_CHARACTER_CATEGORY_MAIN && Attacker.CategoryType != eCharacterCategory.E_CHARACTER_CATEGORY_SUB)
            return;

        bool            isCrit          = (damageInfo.damageTypeCheck == eAttackDamageTypeCheck.CRITICAL);
        // Level and hero key come from the main character even when a sub character made the hit.
        int             heroLevel       = m_main_GameChar.CHAR_INSTANCE_DATA.LEVEL;
        eFactorHavana_Hero heroKey      = (eFactorHavana_Hero)m_main_GameChar.CHAR_INSTANCE_DATA.TreeIndex;
        eFactorHavana_AttackType attackKey = eFactorHavana_AttackType.NONE;
        eFactorHavana_Crit factorCrit   = (isCrit == true ? eFactorHavana_Crit.CRIT : eFactorHavana_Crit.NONE);

        #region Hero 타입 설정
        // A hit counts only when its instance type matches a case below. For example, a sub
        // character's tree skill stays NONE and returns early.
        if (Attacker.CategoryType == eCharacterCategory.E_CHARACTER_CATEGORY_MAIN)
        {
            switch (skillInstance.SkillInstanceType)
            {
                case eSkillInstanceType.E_SKILL_INSTANCE_NORMAL:            attackKey = eFactorHavana_AttackType.HERO_NORMAL;   break;
                case eSkillInstanceType.E_SKILL_INSTANCE_SKILL:             attackKey = eFactorHavana_AttackType.HERO_ACTIVE;   break;
                case eSkillInstanceType.E_SKILL_INSTANCE_SKILL_TREE_USE:    attackKey = eFactorHavana_AttackType.HERO_ACTIVE;   break;
            }
        }
        else if (Attacker.CategoryType == eCharacterCategory.E_CHARACTER_CATEGORY_SUB)
        {
            switch (skillInstance.SkillInstanceType)
            {
                case eSkillInstanceType.E_SKILL_INSTANCE_NORMAL:            attackKey = eFactorHavana_AttackType.MASTER_NORMAL; break;
                case eSkillInstanceType.E_SKILL_INSTANCE_SKILL:             attackKey = eFactorHavana_AttackType.MASTER_ACTIVE; break;
                case eSkillInstanceType.E_SKILL_INSTANCE_SOCIAL_SKILL:      attackKey = eFactorHavana_AttackType.MASTER_SOCIAL; break;
            }
        }

        if (attackKey == eFactorHavana_AttackType.NONE)
            return;
        #endregion

        if (m_HavanaSkillInstance != null)
        {
            // Example: hero 1, gauge 0.5, damage 100, level factor 10, attack type 2, crit 1.5
            // gives 1 * (50 / 10 + 2 * 1.5) / 2 = 4 percent.
            float factor = GetFactor_By_Ally(heroKey, attackKey, factorCrit, damageInfo.nDamage, heroLevel);
            m_HavanaSkillInstance.DecreaseCoolTime_Percent(factor);
        }
    }

    public void ResetMainChar()
    {
        m_main_GameChar     = null;
        m_main_HaObj        = null;

        // Both references are cleared first, so a missing main character leaves them null.
        m_main_HaObj = BaseManager<CharacterManager>.Instance.MainCharacter;
        if (m_main_HaObj != null)
            m_main_GameChar = m_main_HaObj.OBJECT_DATA;

        // On this early return, the stone and skill fields keep whatever they held before.
        if (m_main_GameChar == null || m_main_GameChar.CHAR_INSTANCE_DATA == null)
            return;
        
        m_Havanastone               = null;
        m_HavanaSkillInstance       = null;
        m_Havanastone = m_main_GameChar.CHAR_INSTANCE_DATA.GetPartItem(eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HAVANASTONE);

        if (m_Havanastone != null)
        {
            stItemSkillData data;
            data = new stItemSkillData();
            // Only the stone's first skill slot is read to find the skill to reduce.
            m_Havanastone.GetSkill(0, ref data);

            int skillID = System.Convert.ToInt32(data.SKILL_ID);
            m_HavanaSkillInstance = m_main_GameChar.GetLanlefenSkill(skillID);
        }

        // Without a matching skill, all references are dropped so Charge_By_Hit's guard returns at
        // once.
        if (m_HavanaSkillInstance == null)
        {
            m_main_GameChar     = null;
            m_main_HaObj        = null;
            m_Havanastone       = null;
        }
    }

    #region 계수 계산 관련 함수
    #region 공격 계수
    private float GetFactor_By_Ally(eFactorHavana_Hero _hero, eFactorHavana_AttackType _attackType, eFactorHavana_Crit _crit, int nDamage, int nHeroLevel)
    {
        // Damage is scaled by the gauge constant, then divided by the level curve, so higher
        // levels gain less from the same damage. The attack-type and crit product is added, and
        // the result is weighted by hero and halved.
        float result = _GetFactorHero(_hero) * ((_GetGaugeConstFactor() * nDamage) / _GetFactor_HeroLevel(nHeroLevel) + _GetFactorAttackType(_attackType) * _GetFactorCrit(_crit)) / 2;
        return result;
    }

    // level^2 * x2 + level * x1 + x0
    private float _GetFactor_HeroLevel(int _HeroLevel)
    {
        if (!m_isUsable) { return 0; }
        if (!m_dicUsable[eFactorKey.FACTOR_HERO_LEVEL]) { return 0; }
        Dictionary<string, float> dicLevel = m_dic_HavanaFactor[eFactorKey.FACTOR_HERO_LEVEL];
        float coef_2 = 0;
        float coef_1 = 0;
        float coef_0 = 0;

        if (!dicLevel.TryGetValue(eFactorHavana_HeroLevel.FACTOR_POWER_2.ToString(), out coef_2)) { return 0; }
        if (!dicLevel.TryGetValue(eFactorHavana_HeroLevel.FACTOR_POWER_1.ToString(), out coef_1)) { return 0; }
        if (!dicLevel.TryGetValue(eFactorHavana_HeroLevel.FACTOR_POWER_0.ToString(), out coef_0)) { return 0; }

        // Example: coefficients 0.1, 1 and 5 at level 10 give 10 + 10 + 5 = 25. If any coefficient
        // is missing, the result is 0.
        float fBalanceFactor = coef_2 * _HeroLevel * _HeroLevel + coef_1 * _HeroLevel + coef_0;
        return fBalanceFactor;
    }
    #endregion

    #region 죽을 때 계수
    private float GetFactor_By_Grade(int _grade)
    {
        // Grades 0, 1 and 4 fall through to one lookup keyed by the grade cast to
        // eFactorHavana_EnemyDie.
        switch(_grade)
        {
            case 0:
            case 1:
            case 4: return _GetFactorGrade((eFactorHavana_EnemyDie)_grade);
            default: return 0;
        }
    }
    #endregion
    #endregion

    #region 상수 가져오기
    private float _GetGaugeConstFactor()
    {
        if (!m_isUsable) { return 0; }
        if (!m_dicUsable[eFactorKey.FACTOR_GAUGE]) { return 0; }
        Dictionary<string, float> dic = m_dic_HavanaFactor[eFactorKey.FACTOR_GAUGE];
        float factor = 0.0f;
        // Missing entries return 0, which zeroes the damage term of the hit formula.
        if (!dic.TryGetValue(eFactorHavana_Contant.GAUGE.ToString(), out factor)) { return 0; }

        return factor;
    }
    #endregion

    private float _GetFactorHero(eFactorHavana_Hero _type)
    {
        if (!m_isUsable) { return 0; }
        if (!m_dicUsable[eFactorKey.FACTOR_HERO])            { return 0; }
        Dictionary<string, float> dic = m_dic_HavanaFactor[eFactorKey.FACTOR_HERO];
        float factor = 0.0f;
        // Entries are keyed by the enum value's name, so the table keys must spell the names
        // exactly.
        if (!dic.TryGetValue(_type.ToString(), out factor))  { return 0; }

        return factor;
    }

    private float _GetFactorAttackType(eFactorHavana_AttackType _type)
    {
        if (!m_isUsable) { return 0; }
        if (!m_dicUsable[eFactorKey.FACTOR_ATTACK_TYPE])            { return 0; }
        Dictionary<string, float> dic = m_dic_HavanaFactor[eFactorKey.FACTOR_ATTACK_TYPE];
        float factor = 0.0f;
        if (!dic.TryGetValue(_type.ToString(), out factor))         { return 0; }

        return factor;
    }

    private float _GetFactorCrit(eFactorHavana_Crit _type)
    {
        if (!m_isUsable) { return 0; }
        if (!m_dicUsable[eFactorKey.FACTOR_CRIT])       { return 0; }
        Dictionary<string, float> dic = m_dic_HavanaFactor[eFactorKey.FACTOR_CRIT];
        float factor = 0.0f;
        // A non-crit hit looks up the NONE entry; if that entry is absent, the whole attack-type
        // term becomes 0.
        if (!dic.TryGetValue(_type.ToString(), out factor))       { return 0; }

        return factor;
    }

    private float _GetFactorGrade(eFactorHavana_EnemyDie _type)
    {
        if (!m_isUsable) { return 0; }
        if (!m_dicUsable[eFactorKey.FACTOR_ENEMY_GRADE])            { return 0; }
        Dictionary<string, float> dic = m_dic_HavanaFactor[eFactorKey.FACTOR_ENEMY_GRADE];
        float factor = 0.0f;
        if (!dic.TryGetValue(_type.ToString(), out factor))         { return 0; }

        return factor;
    }
}
