/*
 * Resets the integer animator parameter named by m_strKeyName to m_nReturnStateIndex once the
 * current state reaches 99% of its normalized time.
 */
using UnityEngine;

public class UIAnimationEvent : StateMachineBehaviour 
{
 	[SerializeField]
	private int m_nReturnStateIndex = 0;
	[SerializeField]
	private bool m_StartOnActive = false;
	[SerializeField]
	private bool m_EndOffActive = false;
	[SerializeField]
	private int m_nSelfStateIndex = -1;
	[SerializeField]
	private string m_strKeyName = string.Empty;

	public override void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (m_StartOnActive == true) 
		{
		}
	}
	
	public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		// OnStateUpdate runs every frame in the state, so the reset repeats on each frame past
		// this point.
		if(stateInfo.normalizedTime >= 0.99f)
		{
			bool bChange = true;

			// With m_nSelfStateIndex set, the reset happens only while the parameter still equals
			// it. For example, with self 3 and return 0, a value of 3 becomes 0 and a value of 5
			// is left alone.
			if( m_nSelfStateIndex != -1 )
			{
				int nCurState = animator.GetInteger( HavanaGlobal.GetAnimatorStringToHash( m_strKeyName ) );

				if( nCurState != m_nSelfStateIndex )
				{
					bChange = false;
				}
			}

			if (bChange == true && string.IsNullOrEmpty(m_strKeyName) == false)
			{
				animator.SetInteger (HavanaGlobal.GetAnimatorStringToHash( m_strKeyName) , m_nReturnStateIndex);
			}

			if (m_EndOffActive == true) 
			{
				
			}
		}
	}
}
