/*
 * Overrides main-character death: stops movement, resets the timer, throws a character-die event,
 * then sets die status and animation.
 */
using UnityEngine;


public class MainCharacter_ContentsAI : MainCharacterAI
{
	public MainCharacter_ContentsAI()
	{

	}
    protected override void ProcessDie()
    {
		StopDestination( false );
		m_fElapsedTime = 0.0f;
		BaseObject.ThrowObject(Parent, eThrowEventType.E_THROW_EVENT_TYPE_CHARACTER_DIE);
		ChangeStatus( eAIStatus.E_AI_STATUS_DIE );
		ChangeAniState( eAIStatus.E_AI_STATUS_DIE, 0 );
    }
}
