/*
 * Tower AI that reports the tower type and runs the base idle, attack and move coroutines
 * unchanged.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TowerAI : BaseAI
{

	public override eAIType GetAIType ()
	{
		return eAIType.E_AI_TYPE_TOWER;
	}

	public override IEnumerator Idle ()
	{
		yield return StartCoroutine (base.Idle ());
	}
	
	public override IEnumerator Attack ()
	{
                yield return StartCoroutine (base.Attack ());
	}
	
	public override IEnumerator Move ()
	{
                yield return StartCoroutine (base.Move ());
	}
	
	/// <summary>
	/// Each Die call adds one smoothed frame time unless FIX_ELAPSE_TIME is set. The AI is ended
	/// once more than 3 seconds have accumulated.
	/// </summary>
	public override IEnumerator Die ()
	{
		if ( FIX_ELAPSE_TIME == false)
		{
			m_fElapsedTime += Time.smoothDeltaTime;
		}
		
		if ( m_fElapsedTime > 3f )
		{
			m_bEndAI = true;
		}
		
		m_bUpdate = false;
		
		yield break;
	}
}
