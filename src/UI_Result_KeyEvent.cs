/*
 * Sets a result animator's integer State from the stage's rank conditions and plays the star
 * pickup sound.
 */
using UnityEngine;

public class UI_Result_KeyEvent : MonoBehaviour 
{
	[SerializeField]
	private	Animator					m_Animator;
	[SerializeField]
	private	Animation					m_Animation;
	[SerializeField]
	private	AnimationClip[]				m_arrAnimationClips;

	private	StageBaseTemplateData sTemplate;
	public StageBaseTemplateData STAGE_TEMPLATE
	{
		get
		{
			return sTemplate;
		}
		set
		{
			sTemplate = value;
		}
	}

	public void Teststar()
	{
		if (m_Animator == null)
		{
			return;
		}

		// Sets State to 2 directly, without checking any conditions.
		m_Animator.SetInteger(HavanaGlobal.GetAnimatorStringToHash("State"), 2);
	}
	public void UpdateStars()
	{
		if (sTemplate == null)
		{
			return;
		}

		// Starts at 3 and loses one star for each failed rank condition, so one failure out of
		// three conditions gives 2. A count below 0 becomes 1. A count of exactly 0 leaves the
		// animator unchanged.
		int nStar = 3;
		for (int i=0; i<sTemplate.RANK_CONDITION.Count; i++)
		{
			if(!BaseManager<ConditionManager>.Instance.CheckCondition(sTemplate.RANK_CONDITION[i], null, BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex) )
			{
				nStar--;
			}
		}

		if( nStar < 0 )
		{
			nStar = 1;
		}
		if (m_Animator != null && nStar >= 1)
		{ 
			m_Animator.SetInteger(HavanaGlobal.GetAnimatorStringToHash("State"), nStar);
		}
	}

	public void PlayStarGettingSound()
	{
		HavanaSound.PlaySoundEvent("UI_Sound", UI_Sound_KeyName.Content_Clear_Get_Star.ToString());
	}
}
