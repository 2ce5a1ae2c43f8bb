/*
 * Makes the step's actor play a skill on a target actor for a cutscene. PlaySkillAni checks that
 * both actors exist and a skill index is set. PlaySkill then resolves the skill template, decides
 * whether it counts as a heal, and sends set-target and use-skill events to the actor. Separately,
 * WaitActorActionMove polls each frame and ends the step once the actor's AI is idle with nothing
 * queued, or the actor or its AI is gone.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("MovieAction/MovieAction_SKILL_ANI")]
public class MovieAction_SKILL_ANI : MovieAction_Base
{
    /// <summary>
    /// 타겟 액터 인덱스
    /// </summary>
    public int m_TargetActorIndex = -1;
    /// <summary>
    /// 스킬 에니메이션 인덱스
    /// </summary>
    public int m_SkillAniIndex = -1;

    public override IEnumerator StartMoiveAction()
    {
        yield return StartCoroutine(base.StartMoiveAction());

        PlaySkillAni();

        // The wait starts even when PlaySkillAni returned early; an idle actor then ends the step
        // on the first check.
        StartCoroutine(WaitActorActionMove());
        yield return null;

        OnGateKeeper();
    }

    public override void EndMovieAction()
    {
        base.EndMovieAction();
    }
    IEnumerator WaitActorActionMove()
    {
        while (m_ActorHaObject != null && m_ActorHaObject.AI != null)
        {
            if (m_ActorHaObject.AI.CurrentStatus == eAIStatus.E_AI_STATUS_IDLE
                && !m_ActorHaObject.AI.IsNextAI())
            {
                break;
            }

            yield return null;
        }

        EndMovieAction();
    }
    public void PlaySkillAni()
    {
        if (m_ActorHaObject == null)
        {
            return;
        }

        if (GetTargetActorHaObject(m_TargetActorIndex) == null)
        {
            return;
        }

        // -1 is the field's default and means no skill was chosen.
        if (m_SkillAniIndex == -1)
        {
            return;
        }

        PlaySkill(m_ActorHaObject, GetTargetActorHaObject(m_TargetActorIndex), m_SkillAniIndex);
    }
    void PlaySkill(HaObject haObject, HaObject haObjectTarget, int skillIndex)
    {
        if (haObjectTarget == null)
        {
            return;
        }

        // 타겟 정보 생성
        object targetData = haObjectTarget.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_CHARACTER_OBJECT);

        var agent = haObject.GetComponent<UnityEngine.AI.NavMeshAgent>();

        if (agent != null)
        {
            agent.enabled = true;
        }

        GameCharacter gameChar = haObject.OBJECT_DATA;
        SkillInstance skillInstance = gameChar.GetSkillInstanceBySkillIndex(skillIndex);
        Skill_TemplateData nowTemplate = null;

        if (skillInstance != null)
        {
            // Social skills carry their template as the first ID of the SKILL_START list in
            // DataSet, while other skills return it directly.
            if (skillInstance.SkillInstanceType == eSkillInstanceType.E_SKILL_INSTANCE_SOCIAL_SKILL)
            {
                if (skillInstance.DataSet != null)
                {
                    var actionList = skillInstance.DataSet.Value.SKILL_START;
                    if (actionList != null && actionList.Count > 0)
                    {
                        int nFirstID = actionList[0];
                        if (actionList.Count != 0)
                        {
                            nowTemplate = BaseManager<SkillManager>.Instance.GetTemplateData(nFirstID);
                        }
                    }
                }
            }
            else
            {
                nowTemplate = skillInstance.GetSkillTemplate();
            }
        }

        GrowTemplateData growDataValue = null;
        int skillDestValue = 0;
        // Without a template the grow data stays null and the destination value stays 0, so the
        // skill cannot count as a heal.
        if (nowTemplate != null)
        {
            growDataValue = BaseManager<SkillManager>.Instance.GetInstanceSkillAbility(skillInstance, nowTemplate);
            skillDestValue = nowTemplate.GetInteger(eSkillTemplateProperty.DEST);
        }

        // 아군의 HP를 증가시키는 스킬을 연출할경우 해당 타겟이 죽어있어도 스킬을 사용할 수 있어야 한다.
        bool isHealSkill = false;
        if (skillDestValue == 6 || skillDestValue == 2 || skillDestValue == 3)
        {
            isHealSkill = true;
        }

        // Any one heal or shield grow stat marks the skill as a heal. For example, a SKILL_HEAL
        // entry does so even when DEST is not one of the listed values.
        if (growDataValue != null)
        {
            for (int i = 0; i < growDataValue.VALUES.Count; i++)
            {
                // 힐에 대한 조건 체크
                if (growDataValue.VALUES[i].statusType == eGrowStatusType.SKILL_PER_HEAL_HP
                        || growDataValue.VALUES[i].statusType == eGrowStatusType.SKILL_HEAL
                        || growDataValue.VALUES[i].statusType == eGrowStatusType.SKILL_MAXHP_PER_SHIELD
                        || growDataValue.VALUES[i].statusType == eGrowStatusType.SKILL_VALUE_SHIELD)
                {
                    isHealSkill = true;
                    break;
                }
            }
        }

        if (isHealSkill)
        {
            // 힐 스킬의 경우 타겟이 죽어도 힐을 하려면 힐 스킬을 발동시켜야 한다.
            if (haObjectTarget == null)
            {
                return;
            }

            // isHealSkill can only be true when a template was found, which needs a skill
            // instance, so skillInstance is non-null here.
            if (skillInstance.SkillInstanceType == eSkillInstanceType.E_SKILL_INSTANCE_SOCIAL_SKILL)
            {
                // For heal-type social skills the target's game data is also stored on the
                // instance.
                skillInstance.m_Target = haObjectTarget.OBJECT_DATA;
            }

            stGetCustomData message;
            message = new stGetCustomData();

            // 1. 공격 타겟 설정
            message.Temp_Object1 = targetData;
            // The target is set before the use-skill event. Temp_Object1 is then overwritten with
            // the target object itself for the second event.
            BaseObject.ThrowObject(haObject, eThrowEventType.E_THROW_EVENT_TYPE_SET_TARGET, message);

            // 2. 스킬 사용 ( SkillUser에서 AI 변경 )
            message.Temp_Int1 = -100; // 기본 공격 스킬은 -100을 사용한다.
            message.Temp_Int2 = skillIndex;
            message.Temp_Object1 = haObjectTarget;
            BaseObject.ThrowObject(haObject, eThrowEventType.E_THROW_EVENT_TYPE_USE_SKILL, message);
        }
        else
        {
            stGetCustomData message;
            message = new stGetCustomData();

            // 1. 공격 타겟 설정
            message.Temp_Object1 = targetData;
            // The non-heal path sends the same pair of events without setting the social skill's
            // m_Target.
            BaseObject.ThrowObject(haObject, eThrowEventType.E_THROW_EVENT_TYPE_SET_TARGET, message);

            // 2. 스킬 사용 ( SkillUser에서 AI 변경 )
            message.Temp_Int1 = -100; // 기본 공격 스킬은 -100을 사용한다.
            message.Temp_Int2 = skillIndex;
            message.Temp_Object1 = haObjectTarget;
            BaseObject.ThrowObject(haObject, eThrowEventType.E_THROW_EVENT_TYPE_USE_SKILL, message);
        }
    }
}
