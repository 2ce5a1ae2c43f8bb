/*
 * Drives a battle tutorial trigger from a movie step. It can set the trigger's Call flag, then
 * either waits for an end condition or advances the trigger once. WAIT polls TriggerWaitheck every
 * frame on Coroutiner and ends the step when the check returns true. NEXT calls TutorialPlay and
 * ends the step at once. WAIT_HAVANA_FULL_CHARGING and MAX start nothing here.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("MovieAction/MovieAction_TUTORIAL_BATTLE_TRIGGER")]
public class MovieAction_TUTORIAL_BATTLE_TRIGGER : MovieAction_Base
{
	public enum eBattleState
	{
		WAIT = 0,
		NEXT = 1,
		WAIT_HAVANA_FULL_CHARGING = 2,
		MAX,
	}

	public enum eEndCheckType
	{
		NONE = 0,
		STATE_INDEX = 1, 
		TRIGGER_END = 2,
	}

	public bool m_bBattleTutorialCall = false;
	public BattleTutorialTrigger m_BattleTutorialTrigger = null;
	public eBattleState m_eBattleState = eBattleState.WAIT;
	public eEndCheckType m_eWaitCheckType = eEndCheckType.NONE;
	public int m_nWaitIndex = -1;
	/// <summary>
	/// Holds the trigger index captured when waiting starts, and the NONE check compares against
	/// it.
	/// </summary>
	private int m_nPrevIdex = 0;

	public override IEnumerator StartMoiveAction()
	{
		yield return StartCoroutine(base.StartMoiveAction());

		if( m_bBattleTutorialCall && m_BattleTutorialTrigger != null )
		{
			m_BattleTutorialTrigger.Call = true;
		}

		switch(m_eBattleState)
		{
		case eBattleState.WAIT:
			// This is started without yielding, so OnGateKeeper below runs after one frame while
			// the polling continues.
			Coroutiner.StartCoroutine(WaitBattleTutorialTrigger() );
			break;
		case eBattleState.NEXT:
			NextBattleTutorialTrigger();
			break;
		case eBattleState.MAX:
			break;
		case eBattleState.WAIT_HAVANA_FULL_CHARGING:
			break;
		default:
			break;
		}

		yield return null;
		OnGateKeeper();
	}

	public override void EndMovieAction()
	{
		base.EndMovieAction();
	}

	IEnumerator WaitBattleTutorialTrigger()
	{
		if( m_BattleTutorialTrigger == null)
		{
			EndMovieAction();
			yield break;
		}

		m_nPrevIdex = m_BattleTutorialTrigger.m_nCurrentIndex;
		DebugCustom.Log("WaitBattleTutorialTrigger : " + m_nPrevIdex, DebugColor.red);
		while( TriggerWaitheck() == false)
		{
			yield return null;
		}
		EndMovieAction();
	}

	void NextBattleTutorialTrigger()
	{
		if( m_BattleTutorialTrigger != null )
		{
			m_BattleTutorialTrigger.TutorialPlay();
		}
		EndMovieAction();
	}


	void WaitHavanaFullChargingBattleTutorialTrigger()
	{
		if( m_BattleTutorialTrigger != null )
		{
			m_BattleTutorialTrigger.TutorialPlay();
		}
		EndMovieAction();
	}

	bool TriggerWaitheck()
	{
		if( m_BattleTutorialTrigger == null)
			return true;

		// NONE finishes as soon as the current state is not a tutorial-play state, or otherwise
		// when the state captured at the start has ended. STATE_INDEX waits on m_nWaitIndex, and
		// TRIGGER_END waits for the whole trigger to end. Any other value keeps waiting.
		switch(m_eWaitCheckType)
		{
		case eEndCheckType.NONE:
			{
				if( m_BattleTutorialTrigger.IsCurrentStateTutorialPlay() == false )
					return true;
				return m_BattleTutorialTrigger.StateEndCheck(m_nPrevIdex);
			}
		case eEndCheckType.STATE_INDEX:
			{
				return m_BattleTutorialTrigger.StateEndCheck(m_nWaitIndex);
			}
			
		case eEndCheckType.TRIGGER_END:
			{
				if( m_BattleTutorialTrigger == null)
					return true;

				return m_BattleTutorialTrigger.IsEnd();
			}
		}
		return false;
	}
}
