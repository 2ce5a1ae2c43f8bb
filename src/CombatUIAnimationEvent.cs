/*
 * Animator state behaviour that tells the Animator's CombatUIEndCheck, when one is present, that
 * the state is running on entry and that it has ended once it plays past one full cycle.
 */
using UnityEngine;

public class CombatUIAnimationEvent : StateMachineBehaviour {

    private CombatUIEndCheck    m_endCheck;

	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        m_endCheck = animator.GetComponent<CombatUIEndCheck>();
        bComplete = false;
        if (m_endCheck != null)
        {
            m_endCheck.ChangeState(eCombatUIEndCheckState.E_COMBAT_UI_ENDCHECK_RUNNING);
        }
    }

	override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // bComplete is reset on each state entry, so END is reported at most once per entry.
        if (bComplete)
            return;

        // normalizedTime passes 1.0 after the state has played through once; for a looping state
        // it keeps rising, so this fires after the first loop.
        if (stateInfo.normalizedTime > 1.0f)
        {
            if (m_endCheck != null)
            {
                m_endCheck.ChangeState(eCombatUIEndCheckState.E_COMBAT_UI_ENDCHECK_END);
            }
            bComplete = true;
        }
    }

    bool bComplete = false;
}
