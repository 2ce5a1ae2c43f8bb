/*
 * Resets the Hit integer to 0 once the hit state runs past one full pass, and repeats this on each
 * later frame.
 */
using UnityEngine;

public class HitEvent : StateMachineBehaviour
{
    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (stateInfo.normalizedTime > 1.0f)
        {
            animator.SetInteger(HavanaGlobal.GetAnimatorStringToHash("Hit"), 0);
        }
    }
}
