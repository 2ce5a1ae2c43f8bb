/*
 * On death, stops movement without a flag, resets elapsed time, throws the die event, then sets
 * status and animation to die.
 */
using UnityEngine;

public class MainCharacterPVP_AI : MainCharacterAI
{
	protected override void ProcessDie ()
	{
		StopDestination (false);
		
		m_fElapsedTime = 0.0f;
		
		// Die에 관련된 무언가를 실행시킴.
		BaseObject.ThrowObject (Parent, eThrowEventType.E_THROW_EVENT_TYPE_CHARACTER_DIE);
		
		// 상태를 Die로 변경시킴.
		ChangeStatus (eAIStatus.E_AI_STATUS_DIE);
		ChangeAniState (eAIStatus.E_AI_STATUS_DIE);
	}
}
