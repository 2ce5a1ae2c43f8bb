/*
 * Ends a goblin's AI after its exit animation. The HaObject is cached on state enter. Once the
 * state passes one full pass with SocialNumber at 501, m_bEndAI is set on its AI.
 */
using UnityEngine;

public class GoblinExitEvent : StateMachineBehaviour
{
    HaObject m_GoblinHaObject;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // With no HaObject, the earlier cached one is kept.
        HaObject haobject = animator.GetComponent<HaObject>();
        if (haobject != null)
        {
            this.m_GoblinHaObject = haobject;
        }
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (stateInfo.normalizedTime > 1.0f)
        {
            // The float is truncated, so 501.9 also matches.
            int number = (int)animator.GetFloat("SocialNumber");
            if (number != 501 )
            {
                return;
            }

            if ( m_GoblinHaObject != null && this.m_GoblinHaObject.AI != null )
            {
                this.m_GoblinHaObject.AI.m_bEndAI = true;
            }

        }
    }
}
