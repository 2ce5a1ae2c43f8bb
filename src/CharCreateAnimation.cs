/*
 * When this state exits after at least one full pass, State is set back to IDLE, and only if it
 * holds another value. An earlier exit leaves State unchanged.
 */
using UnityEngine;

public class CharCreateAnimation : StateMachineBehaviour
{
	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (stateInfo.normalizedTime >= 1.0f)
        {
			int stateHash = HavanaGlobal.GetAnimatorStringToHash("State");
			int state = animator.GetInteger(stateHash);
			if( state != (int)eCharacterCreateStateType.IDLE )
			{
				animator.SetInteger(stateHash, (int)eCharacterCreateStateType.IDLE);
			}
		}
	}
}
