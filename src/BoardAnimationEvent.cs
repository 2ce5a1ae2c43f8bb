/*
 * Links a damage board's animator state to the board: entering the state shows the DamageBoard on
 * the same object, and leaving it resets DamageType to 0.
 */
using UnityEngine;

public class BoardAnimationEvent : StateMachineBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
		DamageBoard damageboard = animator.GetComponent<DamageBoard>();
		if (damageboard != null)
		{
			damageboard.ShowBoard(true);
		}
	}

	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
		animator.SetInteger(HavanaGlobal.GetAnimatorStringToHash("DamageType"), 0);
	}
}
