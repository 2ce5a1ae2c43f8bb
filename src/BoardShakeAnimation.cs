/*
 * Clears the Damage bool once the shake state completes one full pass (normalized time 1), and
 * again on every exit, including an early one.
 */
using UnityEngine;

public class BoardShakeAnimation : StateMachineBehaviour
{
    public override void OnStateUpdate ( Animator animator , AnimatorStateInfo stateInfo , int layerIndex )
    {
	    if(stateInfo.normalizedTime >= 1.0f )
	    {
		    animator.SetBool ( "Damage" , false );
	    }
    }

	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
		animator.SetBool("Damage", false);
	}
}
