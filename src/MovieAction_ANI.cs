/*
 * Plays one character animation as a movie step. After the base start, PlayAni sets Animator
 * parameters chosen by m_Tag and crossfades the actor to m_SubAniName on m_LayerIndex.
 * WaitResultAni then polls that layer until the clip nears the end of a loop. SetNextAniIdle can
 * then queue an idle AI state, and it ends the step. A missing actor, sub-animation name or layer
 * ends the step at once.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("MovieAction/MovieAction_ANI")]
public class MovieAction_ANI : MovieAction_Base
{
	private int m_AnimationingCount;

	public int m_AniSelectIndex;

	/// <summary>
	/// Float written to the blend parameter that belongs to the tag (SocialNumber, SkillNumber or
	/// EventNumber); the NONE tag ignores it.
	/// </summary>
	public float m_BlendTreeStatus;

	/// <summary>
	/// Only NONE, SOCIAL, SKILL and OUTRO set parameters and crossfade; any other value skips
	/// straight to waiting.
	/// </summary>
	public string m_Tag = string.Empty;

	/// <summary>
	/// -1 means unset, and PlayAni then ends the step without playing anything.
	/// </summary>
	public int m_LayerIndex = -1;

	public string m_CharacterAniName = string.Empty;

	public string m_SubAniName = string.Empty;

	public float m_TransitionDuration = 0.2f;

	public bool m_IsAutoIdle = true;

	private IEnumerator StartMovieAction_coroutine()
	{
		return base.StartMoiveAction();
	}

	public override IEnumerator StartMoiveAction()
	{
		yield return base.StartCoroutine(this.StartMovieAction_coroutine());
		this.PlayAni();
		yield return null;
		this.OnGateKeeper();
		yield break;
	}

	public override void EndMovieAction()
	{
		base.EndMovieAction();
	}

	public void PlayAni()
	{
		// Any one missing input ends the step immediately.
		if (this.m_ActorHaObject == null || this.m_SubAniName == string.Empty || this.m_LayerIndex == -1)
		{
			this.EndMovieAction();
		}
		else if (this.m_SubAniName == string.Empty)
		{
			return;
		}
		else if (this.m_LayerIndex == -1)
		{
			return;
		}
		else
		{
			this.PlayAni(this.m_ActorHaObject);
			return;
		}
	}

	private void PlayAni(HaObject haObject)
	{
		if (haObject.AI != null)
		{
			// Queued AI states are cleared so that the Animator is driven only by this step.
			haObject.AI.ClearNextAI(eAIStatus.E_AI_STATUS_NONE);
			string tag = this.m_Tag;
			switch (tag)
			{
			case "NONE":
			{
				haObject.CharacterAnimator.SetInteger(HavanaGlobal.GetAnimatorStringToHash("State"), -1);
				haObject.CharacterAnimator.CrossFade(this.m_SubAniName, this.m_TransitionDuration, this.m_LayerIndex);
				break;
			}
			case "SOCIAL":
			{
				haObject.CharacterAnimator.SetInteger(HavanaGlobal.GetAnimatorStringToHash("State"), 8);
				haObject.CharacterAnimator.SetInteger(HavanaGlobal.GetAnimatorStringToHash("Lobby"), 1000);
				haObject.CharacterAnimator.SetFloat(HavanaGlobal.GetAnimatorStringToHash("SocialNumber"), this.m_BlendTreeStatus);
				haObject.CharacterAnimator.CrossFade(this.m_SubAniName, this.m_TransitionDuration, this.m_LayerIndex);
				break;
			}
			case "SKILL":
			{
				haObject.CharacterAnimator.SetInteger(HavanaGlobal.GetAnimatorStringToHash("State"), 6);
				haObject.CharacterAnimator.SetInteger(HavanaGlobal.GetAnimatorStringToHash("SkillType"), 0);
				haObject.CharacterAnimator.SetFloat(HavanaGlobal.GetAnimatorStringToHash("SkillNumber"), this.m_BlendTreeStatus);
				haObject.CharacterAnimator.CrossFade(this.m_SubAniName, this.m_TransitionDuration, this.m_LayerIndex);
				break;
			}
			case "OUTRO":
			{
				haObject.CharacterAnimator.SetInteger(HavanaGlobal.GetAnimatorStringToHash("State"), 13);
				haObject.CharacterAnimator.SetInteger(HavanaGlobal.GetAnimatorStringToHash("SkillType"), 0);
				haObject.CharacterAnimator.SetFloat(HavanaGlobal.GetAnimatorStringToHash("EventNumber"), this.m_BlendTreeStatus);
				haObject.CharacterAnimator.CrossFade(this.m_SubAniName, this.m_TransitionDuration, this.m_LayerIndex);
				break;
			}
			}
		}
		// Waiting starts even when the actor has no AI and no crossfade was issued, so the step
		// then ends on the current state's loop.
		base.StartCoroutine(this.WaitResultAni(haObject, this.m_IsAutoIdle, this.m_LayerIndex));
	}

	private IEnumerator WaitResultAni(HaObject haObject, bool isAutoIdle, int layerIndex)
	{
		Animator animator = haObject.CharacterAnimator;
		// normalizedTime % 1 is the progress within the current loop, e.g. 2.97 gives 0.97. This
		// first loop lets a tail already above 0.95 pass, so that tail is not taken as the end.
		while (animator != null && animator.GetCurrentAnimatorStateInfo(layerIndex).normalizedTime % 1f > 0.95f)
		{
			yield return null;
		}
		// Waits until progress reaches 0.95: 0.40 keeps waiting, 0.96 stops.
		while (animator != null && animator.GetCurrentAnimatorStateInfo(layerIndex).normalizedTime % 1f < 0.95f)
		{
			yield return null;
		}
		// If the Animator is destroyed while waiting, the step is not ended here.
		if (animator != null)
		{
			this.SetNextAniIdle(haObject, isAutoIdle);
		}
		yield break;
	}

	private void SetNextAniIdle(HaObject haObject, bool isAutoIdle)
	{
		// Idle is queued only when m_IsAutoIdle is set and the actor has an AI; the step ends in
		// either case.
		if (isAutoIdle && haObject.AI != null)
		{
			haObject.AI.AddNextAI(eAIStatus.E_AI_STATUS_IDLE, default(stGetCustomData));
		}
		this.EndMovieAction();
	}
}
