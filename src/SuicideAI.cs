/*
 * A death that can end as a suicide. A SET_DIE_TYPE event marks the death as suicide and queues
 * the die status. Die then either runs the normal base death or calls the suicide hook and ends
 * the AI.
 */
using UnityEngine;
using System.Collections;

public class SuicideAI:DefaultAI {
	
	private enum eDeathType
	{
		NORMAL = 0,
		SUICIDE,
	}
	private eDeathType m_givenDeath = eDeathType.NORMAL;
	
	void _ProcessSuicide( ) {
		m_givenDeath = eDeathType.SUICIDE;
		AddNextAI( eAIStatus.E_AI_STATUS_DIE );
		m_bUpdate = false;
	}
	
	public override void ThrowEvent( eAI_ThrowEventType eventType , params object[] parameters ){
		base.ThrowEvent( eventType , parameters );		
		
		switch( eventType )
		{
		case eAI_ThrowEventType.E_THROW_SET_DIE_TYPE:
			// Base handling runs first, then the suicide is marked and queued.
			_ProcessSuicide();
		break;
		}
	}
	
	public override System.Collections.IEnumerator Die()
	{
		switch( m_givenDeath ) {
		case eDeathType.NORMAL:
			yield return StartCoroutine( base.Die() );
			break;
		// Skips base.Die entirely and sets m_bEndAI to end the AI.
		case eDeathType.SUICIDE: {
			_SuicideEffect();
			m_bEndAI = true;
			m_bUpdate = false;
			break;
			}
		}
		yield break;
	}
	
	void _SuicideEffect( ) {
	}

}
