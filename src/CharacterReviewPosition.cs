/*
 * Stages a one-on-one demo: a monster set up in the scene is initialized as a monster-team object
 * when the component awakens, and the first entry of m_listCharacter can use its normal attack or
 * its first two skills on it. Each action sends the character two events, first setting the
 * monster as target and then using the chosen skill, and is skipped if the character, its game
 * data or the skill is missing or its AI is busy. Assigning INSTANCE_DATA stores the data and
 * calls RefreshCharacter, which destroys the listed character objects.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class CharacterReviewPosition : MonoBehaviour
{
    [SerializeField]
    private Transform m_CharacterPosition = null;
    [SerializeField]
    private Transform m_MonsterPosition = null;
    
    [SerializeField]
    private HaObject m_MonsterHaObject;

    private CharacterInstanceData m_CharacterInstanceData;

    private List<HaObject> m_listCharacter = new List<HaObject>();
    
    public CharacterInstanceData INSTANCE_DATA
    {
        get
        {
            return m_CharacterInstanceData;
        }
        set
        {
            m_CharacterInstanceData = value;
            RefreshCharacter();
        }
    }
    
    void Awake()
    {
        // The monster's own serialized template ID, level and difficulty drive its growth factor
        // table; reinforcement 0 and rank 1 are fixed here.
        CharacterTemplateData characterTemplateData = BaseManager<CharacterManager>.Instance.GetTemplate(m_MonsterHaObject.CharacterTemplateID);

        string GROW_factor_table_id = characterTemplateData.GetString(eCharacterTemplateDataType.GROW_TEMPLATE_ID);

        CharacterFactorTable mainFactorCharacter = new CharacterFactorTable(GROW_factor_table_id, m_MonsterHaObject.MonsterLevel, nReinforce: 0, nRank: 1, groupList: null,
            exGroupList: null, difficulty: m_MonsterHaObject.MonsterDifficulty);

        m_MonsterHaObject.InitObject(mainFactorCharacter, m_MonsterHaObject.CharacterTemplateID, eHavanaTeamType.E_TEAM_MONSTER, eLanlefenObjectType.E_OBJECT_TYPE_MONSTER, eAIType.E_AI_TYPE_CREATE_MAIN, true);

        // Turns off the agent's avoidance steering, so its navigation does not steer around other
        // agents.
        m_MonsterHaObject.GetComponent<NavMeshAgent>().obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;
    }

    void OnDestroy()
    {
        if (m_listCharacter != null)
        {
            foreach (HaObject haObject in m_listCharacter)
            {
                if (haObject == null)
                    continue;

                Destroy(haObject);
            }
            m_listCharacter.Clear();
        }
    }

    /// <summary>
    /// Destroys each listed object; Unity's null test skips entries already destroyed.
    /// </summary>
    public void RefreshCharacter()
    {
        foreach (HaObject haObject in m_listCharacter)
        {
            if (haObject == null)
                continue;

            Destroy(haObject);
        }
    }

    /// <summary>
    /// The acting character is always the first list entry; null when the list is empty.
    /// </summary>
    public HaObject GetCharacter()
    {
        if (m_listCharacter.Count > 0)
        {
            return m_listCharacter[0];
        }
        return null;
    }

    public void NormalAttack()
    {
        HaObject normalObject = GetCharacter();
        if (normalObject == null)
            return;

        // A character without an AI still acts; one whose AI is in any state other than idle is
        // left alone, so a second press during an attack does nothing.
        BaseAI baseAi = normalObject.GetAI();
        if (baseAi != null)
        {
            if (baseAi.CurrentStatus != eAIStatus.E_AI_STATUS_IDLE)
                return;
        }

        GameCharacter normalGameCharacter = normalObject.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_CHARACTER_OBJECT) as GameCharacter;
        if (normalGameCharacter == null)
            return;

        SkillInstance normalSkill = normalGameCharacter.GetNormalAttackSkill(1);
        if (normalSkill == null)
            return;

        // The target event takes the monster's game character object, while the skill event below
        // takes the monster HaObject itself; the same tg is reused, so Temp_Object1 is overwritten
        // between the two calls.
        object monsterGameCharacter = m_MonsterHaObject.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_CHARACTER_OBJECT);

        stGetCustomData tg = new stGetCustomData();
        tg.Temp_Object1 = monsterGameCharacter;

        BaseObject.ThrowObject(normalObject, eThrowEventType.E_THROW_EVENT_TYPE_SET_TARGET, tg);

        tg.Temp_Int1        = -100;
        // Temp_Int2 carries the data index of the skill to use.
        tg.Temp_Int2        = normalSkill.SkillDataIndex;
        tg.Temp_Object1     = m_MonsterHaObject;

        BaseObject.ThrowObject(normalObject, eThrowEventType.E_THROW_EVENT_TYPE_USE_SKILL, tg);
    }

    /// <summary>
    /// Same sequence as NormalAttack, using skill instance 1 instead of the normal attack skill.
    /// </summary>
    public void Skill_1()
    {
        HaObject skill_1_Object = GetCharacter();
        if (skill_1_Object == null)
            return;

        BaseAI baseAi = skill_1_Object.GetAI();
        if (baseAi != null)
        {
            if (baseAi.CurrentStatus != eAIStatus.E_AI_STATUS_IDLE)
                return;
        }

        GameCharacter skill_1_GameCharacter = skill_1_Object.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_CHARACTER_OBJECT) as GameCharacter;
        if (skill_1_GameCharacter == null)
            return;

        SkillInstance skill_1 = skill_1_GameCharacter.GetSkillInstance(1);
        if (skill_1 == null)
            return;

        object monsterGameCharacter = m_MonsterHaObject.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_CHARACTER_OBJECT);

        stGetCustomData tg = new stGetCustomData();
        tg.Temp_Object1 = monsterGameCharacter;

        BaseObject.ThrowObject(skill_1_Object, eThrowEventType.E_THROW_EVENT_TYPE_SET_TARGET, tg);

        tg.Temp_Int1        = -100;
        tg.Temp_Int2        = skill_1.SkillDataIndex;
        tg.Temp_Object1     = m_MonsterHaObject;

        BaseObject.ThrowObject(skill_1_Object, eThrowEventType.E_THROW_EVENT_TYPE_USE_SKILL, tg);
    }

    /// <summary>
    /// Same sequence as NormalAttack, using skill instance 2.
    /// </summary>
    public void Skill_2()
    {
        HaObject skill_2_Object = GetCharacter();
        if (skill_2_Object == null)
            return;

        BaseAI baseAi = skill_2_Object.GetAI();
        if (baseAi != null)
        {
            if (baseAi.CurrentStatus != eAIStatus.E_AI_STATUS_IDLE)
                return;
        }

        GameCharacter skill_2_GameCharacter = skill_2_Object.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_CHARACTER_OBJECT) as GameCharacter;
        if (skill_2_GameCharacter == null)
            return;

        SkillInstance skill_2 = skill_2_GameCharacter.GetSkillInstance(2);
        if (skill_2 == null)
            return;

        object monsterGameCharacter = m_MonsterHaObject.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_CHARACTER_OBJECT);

        stGetCustomData tg = new stGetCustomData();
        tg.Temp_Object1 = monsterGameCharacter;

        BaseObject.ThrowObject(skill_2_Object, eThrowEventType.E_THROW_EVENT_TYPE_SET_TARGET, tg);

        tg.Temp_Int1        = -100;
        tg.Temp_Int2        = skill_2.SkillDataIndex;
        tg.Temp_Object1     = m_MonsterHaObject;

        BaseObject.ThrowObject(skill_2_Object, eThrowEventType.E_THROW_EVENT_TYPE_USE_SKILL, tg);
    }
}
