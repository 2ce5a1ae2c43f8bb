/*
 * Runs a story character as a queue-driven state machine. AddNextAI appends status requests,
 * NextAI turns each one into a status and animation change, and the coroutines wait on the
 * animator before queuing idle and clearing m_bUpdate. The Skill and Social waits poll every frame
 * and end early when m_IsStopCoroutine is set.
 */
using System.Collections;
using UnityEngine;

public class StoryAI : BaseAI
{
	/// <summary>
	/// When set, the running Skill or Social wait clears it and exits without queuing idle or
	/// clearing m_bUpdate.
	/// </summary>
	public bool m_IsStopCoroutine;

	public override eAIType GetAIType()
	{
		return eAIType.E_AI_TYPE_STORY;
	}

	protected override void NextAI(stNextAI nextAI)
	{
		switch (nextAI.nextStatus)
		{
		case eAIStatus.E_AI_STATUS_IDLE:
			ProcessIdle();
			break;
		case eAIStatus.E_AI_STATUS_ATTACK:
			ChangeStatus(eAIStatus.E_AI_STATUS_ATTACK);
			ChangeAniState(eAIStatus.E_AI_STATUS_ATTACK);
			break;
		case eAIStatus.E_AI_STATUS_MOVE:
			ChangeStatus(eAIStatus.E_AI_STATUS_MOVE);
			ChangeAniState(eAIStatus.E_AI_STATUS_MOVE);
			break;
		case eAIStatus.E_AI_STATUS_SKILL:
		{
			// Temp_Float1 is cast to float?, which cannot be null, so .Value always succeeds. The
			// animator parameters are set only when an animator is present.
			float? skillNumber = (float?)nextAI.stSetAiData.Temp_Float1;
			ChangeStatus(eAIStatus.E_AI_STATUS_SKILL);
			Animator animator = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_ANIMATOR) as Animator;
			if (animator != null)
			{
				animator.SetInteger(HavanaGlobal.GetAnimatorStringToHash("State"), 6);
				animator.SetInteger(HavanaGlobal.GetAnimatorStringToHash("SkillType"), 0);
				animator.SetFloat(HavanaGlobal.GetAnimatorStringToHash("SkillNumber"), skillNumber.Value);
			}
			break;
		}
		case eAIStatus.E_AI_STATUS_DIE:
			ProcessDie();
			break;
		case eAIStatus.E_AI_STATUS_SOCIAL:
		{
			// Temp_Object1 is unboxed as a social type, and anything else falls back to a normal
			// social.
			eSocialType? socialType = nextAI.stSetAiData.Temp_Object1 as eSocialType?;
			int socialValue = nextAI.stSetAiData.Temp_Int1;
			GameCharacter socialTarget = nextAI.stSetAiData.Temp_Object2 as GameCharacter;
			ProcessSocial((!socialType.HasValue) ? eSocialType.E_SOCIAL_TYPE_NORMAL : socialType.Value, socialValue, socialTarget);
			break;
		}
		case eAIStatus.E_AI_STATUS_CROWD_CONTROL:
			ProcessCrowdControl();
			break;
		case eAIStatus.E_AI_STATUS_SPAWN:
			ProcessSpawn();
			break;
		case eAIStatus.E_AI_STATUS_WIN:
			ProcessWin();
			break;
		case eAIStatus.E_AI_STATUS_REST:
			ProcessRest();
			break;
		case eAIStatus.E_AI_STATUS_INTRO:
		{
			Transform introTarget = nextAI.stSetAiData.Temp_Object1 as Transform;
			ProcessIntro(introTarget);
			break;
		}
		case eAIStatus.E_AI_STATUS_OUTRO:
		{
			Transform outroTarget = nextAI.stSetAiData.Temp_Object1 as Transform;
			// outroAnimation stays true unless Bool1 supplies a value.
			bool? outroFlag = nextAI.stSetAiData.Temp_Bool1;
			bool outroAnimation = true;
			if (outroFlag.HasValue)
			{
				outroAnimation = outroFlag.Value;
			}
			ProcessOutro(outroTarget, outroAnimation);
			break;
		}
		}
	}

	/// <summary>
	/// Only clears m_bUpdate and ends.
	/// </summary>
	public override IEnumerator Idle()
	{
		m_bUpdate = false;
		yield break;
	}

	protected override void ProcessIdle()
	{
		m_fElapsedTime = 0f;
		ChangeStatus(eAIStatus.E_AI_STATUS_IDLE);
		ChangeAniState(eAIStatus.E_AI_STATUS_IDLE);
	}

	/// <summary>
	/// Polls once per frame until the animation has played through with no transition pending, then
	/// queues idle. Without an animator, idle is queued at once.
	/// </summary>
	public override IEnumerator Skill()
	{
		Animator animator = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_ANIMATOR) as Animator;
		if (animator != null)
		{
			AnimatorStateInfo currentInfo = animator.GetCurrentAnimatorStateInfo(0);
			AnimatorStateInfo nextInfo = animator.GetNextAnimatorStateInfo(0);
			while (true)
			{
				currentInfo = animator.GetCurrentAnimatorStateInfo(0);
				nextInfo = animator.GetNextAnimatorStateInfo(0);
				if (nextInfo.length == 0f && currentInfo.normalizedTime >= 1f)
				{
					break;
				}
				if (m_IsStopCoroutine)
				{
					m_IsStopCoroutine = false;
					yield break;
				}
				yield return null;
			}
		}
		AddNextAI(eAIStatus.E_AI_STATUS_IDLE);
		m_bUpdate = false;
	}

	public override IEnumerator Social()
	{
		// For other social types the coroutine ends at once without touching m_bUpdate.
		if (m_socialType == eSocialType.E_SOCIAL_TYPE_NORMAL)
		{
			yield return null;
			Animator animator = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_ANIMATOR) as Animator;
			if (animator != null)
			{
				AnimatorStateInfo currentInfo = animator.GetCurrentAnimatorStateInfo(0);
				AnimatorStateInfo nextInfo = animator.GetNextAnimatorStateInfo(0);
				while (true)
				{
					currentInfo = animator.GetCurrentAnimatorStateInfo(0);
					nextInfo = animator.GetNextAnimatorStateInfo(0);
					if (currentInfo.IsTag("SOCIAL") && nextInfo.length == 0f && currentInfo.normalizedTime >= 1f)
					{
						break;
					}
					if (m_IsStopCoroutine)
					{
						m_IsStopCoroutine = false;
						yield break;
					}
					yield return null;
				}
			}
			// A missing animator goes back to idle like an ordinary social. Social numbers
			// 102 and 103 do not go back to idle, so the pose stays held.
			float socialNumber = (animator != null) ? animator.GetFloat("SocialNumber") : 0f;
			if (socialNumber != 102f && socialNumber != 103f)
			{
				AddNextAI(eAIStatus.E_AI_STATUS_IDLE);
			}
			m_bUpdate = false;
		}
	}

	protected override void ProcessDie()
	{
		m_fElapsedTime = 0f;
		// Stores a point half a unit behind the character's facing.
		m_DiePosition = SelfTransform.position + SelfTransform.forward * -0.5f;
		ChangeStatus(eAIStatus.E_AI_STATUS_DIE);
		ChangeAniState(eAIStatus.E_AI_STATUS_DIE);
	}

	/// <summary>
	/// Move requests are dropped while LockMove is set. An idle request during social, skill or win
	/// is dropped only when the queue is non-empty. For example, in skill with an attack queued,
	/// idle is ignored, but with an empty queue it is added.
	/// </summary>
	public override void AddNextAI(eAIStatus aiStatus, stGetCustomData stAiData = default(stGetCustomData))
	{
		if (LockMove && aiStatus == eAIStatus.E_AI_STATUS_MOVE)
		{
			return;
		}
		stNextAI item = default(stNextAI);
		item.nextStatus = aiStatus;
		item.stSetAiData = stAiData;
		bool addToQueue = true;
		if (_IsExceptionState(aiStatus) && m_listNextAI.Count != 0)
		{
			addToQueue = false;
		}
		if (addToQueue)
		{
			m_listNextAI.Add(item);
		}
	}

	private bool _IsExceptionState(eAIStatus aiStatus)
	{
		if (aiStatus == eAIStatus.E_AI_STATUS_IDLE)
		{
			if (m_eStatus == eAIStatus.E_AI_STATUS_SOCIAL)
			{
				return true;
			}
			if (m_eStatus == eAIStatus.E_AI_STATUS_SKILL)
			{
				return true;
			}
			if (m_eStatus == eAIStatus.E_AI_STATUS_WIN)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Clears the parent's skills, starts the win animation, waits 0.2 seconds, then polls at end
	/// of frame until normalized time passes 1 with no transition pending. If the status is still
	/// win and the queue is non-empty, the final idle request is dropped.
	/// </summary>
	public override IEnumerator Win()
	{
		if (Parent != null)
		{
			((HaObject)(object)Parent).ClearAllSkill();
		}
		ChangeAniState(eAIStatus.E_AI_STATUS_WIN, 201);
		yield return new WaitForSeconds(0.2f);
		Animator animator = m_baseObject.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_ANIMATOR) as Animator;
		if (animator != null)
		{
			while (true)
			{
				AnimatorStateInfo currentInfo = animator.GetCurrentAnimatorStateInfo(0);
				AnimatorStateInfo nextInfo = animator.GetNextAnimatorStateInfo(0);
				if (currentInfo.normalizedTime > 1f && nextInfo.length == 0f)
				{
					break;
				}
				yield return new WaitForEndOfFrame();
			}
		}
		AddNextAI(eAIStatus.E_AI_STATUS_IDLE);
		m_bUpdate = false;
	}
}
