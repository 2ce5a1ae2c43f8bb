/*
 * Drives a UI Animator through an integer parameter named "state" and keeps that value in
 * m_AniState. Each frame, while auto-return is on and the state is nonzero, it waits for a
 * non-looping clip on layer 0 to finish with no transition pending, then sets the state back to 0.
 * Show and Hide switch the GameObject on or off and set the play flag.
 */
using UnityEngine;
using System.Security.Cryptography;

public class BaseUIAnimation : CacheObject 
{
    protected Animator m_Animator;

	protected bool bEnd;
	protected bool m_bPlay;

	private int m_AniState;
	/// <summary>
	/// Defaults to true; when false, UpdateUI never moves the state back to 0, so the last state
	/// set stays.
	/// </summary>
	protected bool m_bEndOfReturnIdle = true;

	public BaseUIAnimation()
	{
	}

    public bool IS_PLAY
    {
        get { return m_bPlay; }
        set { m_bPlay = value; }
    }

	public int ANI_STATE
	{
		get { return m_AniState; }
	}

	public Animator ANIMATOR
	{
		get
		{
            // The first read looks up the Animator on the same GameObject and caches it, so later
            // reads skip GetComponent.
            if (m_Animator == null)
            {
			m_Animator = SelfObject.GetComponent<Animator>();
            }
            return m_Animator;
		}
        set
        {
            m_Animator = value;
        }
	}

	void Update()
	{
		UpdateUI();
	}

	protected virtual void UpdateUI()
	{
		if (ANIMATOR == null)
			return;

		if(m_bEndOfReturnIdle == true && m_AniState != 0)
		{
			AnimatorStateInfo current = m_Animator.GetCurrentAnimatorStateInfo(0);
			AnimatorStateInfo next = m_Animator.GetNextAnimatorStateInfo(0);

			/// 무한 루프시는 체크하지 않는다.
			if (current.loop == true)
				return;				

			// 현재 모션의 진행율이 100%에서 Line에서 한계치 변경
			if (current.normalizedTime >= 1.0f && next.length == 0)
			{ 
				_ChangeAniState(0);
			}
		}
	}

	protected virtual void _ChangeAniState(int state)
	{
		if(ANIMATOR != null)
			m_Animator.SetInteger(HavanaGlobal.GetAnimatorStringToHash("state"), state);

		// The state is recorded even when no Animator exists, so ANI_STATE always holds the last
		// requested value.
		m_AniState = state;
	}

	public virtual void Show()
	{
		if (SelfObject.activeSelf == false)
		{
			SelfObject.SetActive(true);
		}

		m_bPlay = true;
	}

	public virtual void Hide(bool bActive = false)
	{
		SelfObject.SetActive(bActive);
		m_bPlay = false;
	}
}
