/*
 * Makes an AI that only changes status and animation on request: its Idle, Move and Die coroutines
 * clear m_bUpdate and end at once, and each Process method resets the elapsed timer before
 * switching status and animation together.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AnimationToolAI : BaseAI
{
	/// <summary>
	/// Idle 상태 시작
	/// </summary>
	public override IEnumerator Idle()
	{
		m_bUpdate = false;
		yield break;
	}

	/// <summary>
	/// Move 상태 시작
	/// </summary>
	public override IEnumerator Move()
	{
		m_bUpdate = false;
		yield break;
	}

	/// <summary>
	/// Die 상태 시작
	/// </summary>
	public override IEnumerator Die()
	{
		m_bUpdate = false;
		yield break;
	}

	protected override void ProcessIdle()
	{
		m_fElapsedTime = 0.0f;

		ChangeStatus(eAIStatus.E_AI_STATUS_IDLE);
		ChangeAniState(eAIStatus.E_AI_STATUS_IDLE);
	}

	protected override void ProcessDie()
	{
		m_fElapsedTime = 0.0f;

		ChangeStatus(eAIStatus.E_AI_STATUS_DIE);

		ChangeAniState(eAIStatus.E_AI_STATUS_DIE);
	}

	public override void ProcessMove(Vector3 vectorPosition, bool bCollisionMove = false, bool bDelayAfterMove = false)
	{
		// When auto mode is enabled, collision-driven moves are ignored and leave the state
		// untouched.
		if (m_autoType == eAIAutoType.E_AI_AUTO_ENABLE && bCollisionMove == true)
			return;

		m_fElapsedTime = 0.0f;

		m_movePosition = vectorPosition;

		ChangeStatus(eAIStatus.E_AI_STATUS_MOVE);
		ChangeAniState(eAIStatus.E_AI_STATUS_MOVE);
	}
}
