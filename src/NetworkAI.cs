/*
 * Drives a character's AI state by state on the client, without autonomous decisions. ProcessIdle
 * and ProcessSocial only switch the status, and the matching coroutines (Idle, Social, Move,
 * Attack, Skill, Die, Spawn) do the per-state work. Each coroutine clears m_bUpdate when it
 * finishes. Most of them pick the following state through AddNextAI or ForceNextAI. Social, Spawn
 * and Die wait on the Animator that the parent object exposes as custom data.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NetworkAI : BaseAI
{


	#region << Virtual function >>

	public NetworkAI()
	{}


	/// <summary>
	/// 클라이언트에서만 동작하는 AI삽입 여부
	/// </summary>
	public override eAIType GetAIType()			{ return eAIType.E_AI_TYPE_NETWORK; }


	public override void InitAI()
	{
		m_bAutoObstacleMode = false;
    }

	protected override void ProcessIdle()
	{
		// Resetting here restarts the timer that Die accumulates toward its 5-second end.
		m_fElapsedTime = 0.0f;
		ChangeStatus(eAIStatus.E_AI_STATUS_IDLE);
		ChangeAniState(eAIStatus.E_AI_STATUS_IDLE);
    }

	/// <summary>
	/// The arguments are ignored, so the Social coroutine works only from m_socialType and the
	/// other state already stored.
	/// </summary>
	protected override void ProcessSocial(eSocialType socialType, int nSocialNumber = 0, GameCharacter targetCharacter = null)
	{
		ChangeStatus(eAIStatus.E_AI_STATUS_SOCIAL);
	}

	public override IEnumerator Social()
	{
		// Any destination in progress is cleared before the social action starts.
		StopDestination(true);

		if (m_socialType == eSocialType.E_SOCIAL_TYPE_NORMAL)
		{
			// These four frames let the animator move into the social state before polling begins,
			// so a previous state's finished clip is not taken as the end.
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();
			Animator animator	= Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_ANIMATOR) as Animator;
			if(animator != null)
			{
				AnimatorStateInfo	currentInfo		= animator.GetCurrentAnimatorStateInfo(0);
				AnimatorStateInfo	nextInfo		= animator.GetNextAnimatorStateInfo(0);
				while(true)
				{
					currentInfo = animator.GetCurrentAnimatorStateInfo(0);
					nextInfo = animator.GetNextAnimatorStateInfo(0);
					// The loop exits only in a SOCIAL-tagged state with no pending transition that
					// has played at least once through (normalizedTime 1.0 or more). If no such
					// state is reached, it waits indefinitely.
					if(currentInfo.IsTag("SOCIAL") && nextInfo.length == 0.0f && currentInfo.normalizedTime >= 1.0f)
						break;
					yield return new WaitForEndOfFrame();
				}
			}
			AddNextAI(eAIStatus.E_AI_STATUS_IDLE);
		}
		else if(m_socialType == eSocialType.E_SOCIAL_TYPE_ACTION)
		{
			SkillInstance skillInstance		= Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_SELECT_SKILL) as SkillInstance;
			if (skillInstance != null)
			{
				eSkillAction	actionType		= skillInstance.SkillAction;
				if(skillInstance.ClientDataSet != null)
				{
					SkillClientDataSet	stDataSet		= skillInstance.ClientDataSet.Value;
					int					nMoveType		= 0;
					int					nType			= -1;
					Vector3				movePosition	= Vector3.zero;
					float				fMoveSpeed		= 1.0f;
					float				fMoveDelay		= 0;


					// For any other action type, nType stays -1 and movePosition stays zero, so no
					// movement starts and no end branch runs.
					if(actionType == eSkillAction.E_SKILL_ACTION_FIRST)
					{
						nType			= (int)stDataSet.FIRST_SOCIAL_END_TYPE;
						nMoveType		= (int)stDataSet.FIRST_SOCIAL_MOVE_TYPE;
						fMoveSpeed		= stDataSet.FIRST_SOCIAL_MOVE_SPEED;
						movePosition	= stDataSet.FIRST_SOCIAL_MOVE_POS;
						fMoveDelay = stDataSet.FIRST_SOCIAL_MOVE_DELAY;
					}
					else if(actionType == eSkillAction.E_SKILL_ACTION_LAST)
					{
						nType			= (int)stDataSet.LAST_SOCIAL_END_TYPE;
						nMoveType		= (int)stDataSet.LAST_SOCIAL_MOVE_TYPE;
						fMoveSpeed		= stDataSet.LAST_SOCIAL_MOVE_SPEED;
						movePosition	= stDataSet.LAST_SOCIAL_MOVE_POS;
						fMoveDelay = stDataSet.LAST_SOCIAL_MOVE_DELAY;
					}

					bSocialEnd = false;

					//자신의 위치를 기준으로 이동을 한다.
					if(nMoveType == 0 && movePosition.magnitude > 1.0f)
					{
						// LockMove is raised before the move coroutine starts, because the
						// movement-based end (nType 2) waits for it to drop back to false.
						LockMove = true;
						StartCoroutine(SocialSelfMoveStart((eSkillActionEndType)nType, movePosition, fMoveSpeed, fMoveDelay));
					}
					//타겟을 기준으로 이동을 한다.
					else if(nMoveType == 1 && m_socialTarget != null)				
					{
						LockMove	= true;
						StartCoroutine(SocialTargetMoveStart((eSkillActionEndType)nType, movePosition, fMoveSpeed, fMoveDelay));
					}
					

					//애니메이션을 기준으로 종료를 한다.
					if(nType == 0)
					{
						yield return new WaitForEndOfFrame();
						yield return new WaitForEndOfFrame();
						Animator animator	= Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_ANIMATOR) as Animator;
						if(animator != null)
						{
							AnimatorStateInfo	currentInfo		= animator.GetCurrentAnimatorStateInfo(0);
							AnimatorStateInfo	nextInfo		= animator.GetNextAnimatorStateInfo(0);
							while(true)
							{
								currentInfo = animator.GetCurrentAnimatorStateInfo(0);
								nextInfo = animator.GetNextAnimatorStateInfo(0);
								if(currentInfo.IsTag("SOCIAL") && nextInfo.length == 0.0f && currentInfo.normalizedTime >= 1.0f)
									break;
								yield return new WaitForEndOfFrame();
							}
						}
						bSocialEnd = true;
					}

					//이동을 기준으로 종료를 한다.
					else if(nType == 2 )				
					{
						// If no move was started, LockMove may already be false and the loop ends
						// at once.
						while(true)
						{
							if(LockMove == false)
								break;
							yield return new WaitForEndOfFrame();
						}
						bSocialEnd = true;
						StopDestination(true);
					}

					//시간을 기준으로 종료를 한다.
					else if(nType == 1)
					{
						float	fTime = 0.0f;
						if(actionType == eSkillAction.E_SKILL_ACTION_FIRST)
						{
							fTime = stDataSet.FIRST_SOCIAL_END_TIME;
						}
						else if(actionType == eSkillAction.E_SKILL_ACTION_LAST)
						{
							fTime = stDataSet.LAST_SOCIAL_END_TIME;
						}
						yield return new WaitForSeconds(fTime);
						bSocialEnd = true;
					}
				}

			}
		}
		
		// Idle is forced at every exit, including the normal path that already queued it and a
		// missing skill or data set.
		ForceNextAI(eAIStatus.E_AI_STATUS_IDLE);
		m_bUpdate = false;
		yield break;
	}

	public override IEnumerator Idle()
	{
		// A dead self queues the die state instead of idling.
		if (CheckInvalidSelf(m_baseObject) == eAiStateType.E_AI_STATE_TYPE_DIE)
		{
			AddNextAI(eAIStatus.E_AI_STATUS_DIE);
			m_bUpdate	= false;
			yield break;
		}

		m_bUpdate = false;
    }

    public override IEnumerator Move()
    {
		Vector3 dist1 = m_baseObject.SelfTransform.position;
		Vector3 dist2 = m_movePosition;
		// The y values are zeroed so that only horizontal distance decides arrival.
		dist1.y = 0.0f;
		dist2.y = 0.0f;

		// A zero horizontal distance counts as arrival and switches to idle without issuing a
		// move.
		if(System.Math.Abs((dist1 - dist2).magnitude) < float.Epsilon)
		{
			AddNextAI(eAIStatus.E_AI_STATUS_IDLE);
			m_bUpdate	= false;
			yield break;
		}

		// The value returned by MoveDestination replaces the stored target for later passes.
		m_movePosition = MoveDestination(m_movePosition);
		m_bUpdate = false;
    }

    public override IEnumerator Attack()
    {
        yield return StartCoroutine(base.Attack());
    }

    public override IEnumerator Skill()
    {
        m_bUpdate = false;
        yield break;
    }

    public override IEnumerator Die()
	{
		Animator	animator	= Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_ANIMATOR) as Animator;
		if(animator != null)
		{
			animator.SetInteger(HavanaGlobal.GetAnimatorStringToHash("State"), (int)eAIStatus.E_AI_STATUS_DIE);
		}

		// This runs once per Die pass. For example, at about 0.016 s per frame, passes made every
		// frame reach over 5 seconds after roughly 313 frames and then set m_bEndAI.
		m_fElapsedTime	+= Time.smoothDeltaTime;
		if (m_fElapsedTime > 5.0f)
			m_bEndAI	= true;

		m_bUpdate	= false;
		yield break;
    }

    public override IEnumerator Spawn()
    {
        // A spawn animation value of 0 skips the animation and goes straight to idle.
        if (m_MonsterSpawnAni != 0)
        {
			ChangeAniState(eAIStatus.E_AI_STATUS_SPAWN, m_MonsterSpawnAni);
			var animator = m_baseObject.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_ANIMATOR) as Animator;
			if (animator != null)
			{
				while (true)
				{
					AnimatorStateInfo currentInfo = animator.GetCurrentAnimatorStateInfo(0);
					AnimatorStateInfo nextInfo = animator.GetNextAnimatorStateInfo(0);
					// Unlike Social, this does not check a tag: any state past one full play
					// (normalizedTime above 1) with no transition ends the wait.
					if (currentInfo.normalizedTime > 1 && nextInfo.length == 0)
						break;
					yield return new WaitForEndOfFrame();
				}
			}
		}
		ForceNextAI(eAIStatus.E_AI_STATUS_IDLE);
		m_bUpdate				= false;
		// This flag is set only after idle has been forced, and it stays unset while the spawn
		// animation is still playing.
		m_SpawnComplete			= true;
    }

	#endregion
}
