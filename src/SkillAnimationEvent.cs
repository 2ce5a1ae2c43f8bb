/*
 * Drives one skill over an animator state. Entering calls BeginSkill with the state's hash, reads
 * how the skill ends, and caches the effects timed by animation with their normalized invoke
 * times. Each update decides whether the end condition is met, spawns each due effect once and
 * drops it from the cache, and calls EndSkill on exit. Leaving the state always calls EndSkill as
 * well.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkillAnimationEvent : StateMachineBehaviour
{
    /// <summary>
    /// SEC_ANIMATION or SEC_ELAPSED_TIME. m_fEndTime is the absolute Time.time deadline taken from
    /// m_fEndConditionTime.
    /// </summary>
    private int m_nEndCondition;
    private float m_fEndConditionTime;
    private float m_fEndTime;

    private SkillInstance skillInstance;
    private List<BaseObject> listcharacter = new List<BaseObject>();
    /// <summary>
    /// Effects still to spawn, keyed by client effect index, with the normalized state time at
    /// which each fires. listDeleteData is reused scratch space for keys fired in one update.
    /// </summary>
    private Dictionary<eHavanaSkillEffect, float> m_dicEffectInvokeTime = new Dictionary<eHavanaSkillEffect, float>();
    private List<eHavanaSkillEffect> listDeleteData = new List<eHavanaSkillEffect>();

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Clearing on each entry lets re-entry start fresh and keeps Add from meeting a key left
        // from the last entry.
        m_dicEffectInvokeTime.Clear();

        HaObject haobject = animator.GetComponent<HaObject>();
        if (haobject != null)
        {
            skillInstance = haobject.BeginSkill(stateInfo.fullPathHash);
            if (skillInstance != null)
            {
                if (skillInstance.ClientDataSet != null)
                {
                    // These fields are assigned only when ClientDataSet is present; otherwise they
                    // keep their earlier values.
                    m_nEndCondition = skillInstance.ClientDataSet.Value.END_CONDITION;
                    m_fEndConditionTime = skillInstance.ClientDataSet.Value.END_CONDITION_TIME;
                    // Example: entering at Time.time 10.0 with END_CONDITION_TIME 2.5 gives a
                    // deadline of 12.5, and the skill ends on the first update after 12.5.
                    m_fEndTime = Time.time + m_fEndConditionTime;


                    // Inclusive up to EFFECT_SPAWN, so EFFECT_SPAWN itself is queried.
                    for (int i = (int)eSkillClientDataProperty.EFFECT_SKILL_1; i <= (int)eSkillClientDataProperty.EFFECT_SPAWN; i++)
                    {
                        // The effect index is the offset from EFFECT_SKILL_1, so EFFECT_SKILL_1 +
                        // 2 becomes effect 2. Each property appears once per loop, so keys never
                        // repeat within one entry.
                        stEffectArray? data = skillInstance.ClientDataSet.Value.GetIndexedSkillEffect((eSkillClientDataProperty)i);

                        // 비었으면 패스
                        if (data == null)
                            continue;

                        // 소환 시점이 애니메이션 기준이 아니면 패스
                        if (data.Value.InvokeType != eSkillEffectIvokeType.E_SKILL_EFFECT_INVOKE_TYPE_ANIMATION_TIME)
                            continue;

                        // 소환시간 캐싱
                        float invoketime = data.Value.InvokeTime;

                        // 인덱스 서비스 값에서 Client 값으로 변환
                        int effectIndex = i - (int)eSkillClientDataProperty.EFFECT_SKILL_1;

                        // 캐싱
                        m_dicEffectInvokeTime.Add((eHavanaSkillEffect)effectIndex, invoketime);
                    }
                }
            }
        }


    }

    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
           
        bool isExit = false;
        // SEC_ANIMATION ends from 99% of the state. SEC_ELAPSED_TIME ends after the deadline. Any
        // other value leaves isExit false, so only OnStateExit ends the skill.
        if (m_nEndCondition == (int)eSkillEndCondition.SEC_ANIMATION)
        {
            if (stateInfo.normalizedTime >= 0.99f)
            {
                isExit = true;
            }
        }
        else if(m_nEndCondition == (int)eSkillEndCondition.SEC_ELAPSED_TIME)
        {
            if (m_fEndTime < Time.time)
            {
                isExit = true;
            }
        }

        listDeleteData.Clear();

        // Due keys are collected and removed after the loop, because a Dictionary cannot be
        // changed while it is enumerated.
        Dictionary<eHavanaSkillEffect, float>.Enumerator enumerator = m_dicEffectInvokeTime.GetEnumerator();
          
        while (enumerator.MoveNext())
        {
            // Example: an invoke time of 0.3 fires on the first update at or past 30% of the
            // state.
            if( enumerator.Current.Value <= stateInfo.normalizedTime )
            {
                HaObject haobject = animator.GetComponent<HaObject>();
                if (haobject != null)
                {
                    haobject.SkillEffectStart(enumerator.Current.Key);
                }

                listDeleteData.Add(enumerator.Current.Key);
            }
        }

        
        for( int i = 0; i < listDeleteData.Count; ++i )
        {
            m_dicEffectInvokeTime.Remove(listDeleteData[i]);
        }
            

        // EndSkill runs on every frame while the condition holds, and once more on exit.
        if ( isExit )
        {
            HaObject haobject = animator.GetComponent<HaObject>();
            if (haobject != null)
            {
                haobject.EndSkill(stateInfo.fullPathHash);
            }
        }
    }

    override public void OnStateExit ( Animator animator , AnimatorStateInfo stateInfo , int layerIndex )
    {
        HaObject haobject = animator.GetComponent<HaObject>();
        if ( haobject != null )
        {
            haobject.EndSkill ( stateInfo.fullPathHash );
        }
    }

}
