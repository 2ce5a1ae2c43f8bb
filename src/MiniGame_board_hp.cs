/*
 * HP bar board with a delayed drain bar. SetData stores max or current HP and flags a refresh.
 * After base positioning succeeds, UpdateBoard sets the progress bar to the HP ratio and queues a
 * drain entry. The animation bar then eases toward the progress value once the head entry's start
 * time is reached. The tween runs only while entries are queued.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MiniGame_board_hp : MiniGame_board_base
{
	private struct stHPAnimation
	{
		public float START_TIME;

		public float START_VALUE;

		public float END_VALUE;
	}

	private int m_nMaxHP;

	private int m_nCurrentHP;

	[SerializeField]
	private UIProgressBar m_progressBar;

	[SerializeField]
	private UISprite m_animationBar;

	[SerializeField]
	private UITweener m_animationTween;

	private List<stHPAnimation> m_listHPAnimation = new List<stHPAnimation>();

	private bool m_bRefresh = true;

	public override eBoardType GetBoardType()
	{
		return eBoardType.E_BOARD_TYPE_HP;
	}

	public override void Init()
	{
		base.Init();
	}

	private void _RefreshHPAnimation()
	{
		if (!(m_progressBar == null) && !(m_animationBar == null))
		{
			float value = m_progressBar.value;
			float fillAmount = m_animationBar.fillAmount;
			// Healing makes the trailing bar jump up and drops pending drains. A loss is queued:
			// the first waits 1 s and later ones 0.2 s, so a hit at realtime 10 starts draining at
			// 11.
			if (value > fillAmount)
			{
				m_animationBar.fillAmount = value;
				m_listHPAnimation.Clear();
			}
			else
			{
				stHPAnimation hpAnimation = default(stHPAnimation);
				float startDelay = 1f;
				if (m_listHPAnimation.Count > 0)
				{
					startDelay = 0.2f;
				}
				hpAnimation.START_TIME = Time.realtimeSinceStartup + startDelay;
				hpAnimation.START_VALUE = fillAmount;
				hpAnimation.END_VALUE = value;
				m_listHPAnimation.Add(hpAnimation);
			}
		}
	}

	public override void SetData(eBoardDataType boardDataType, stGetCustomData stSetData = default(stGetCustomData))
	{
		base.SetData(boardDataType, stSetData);
		switch (boardDataType)
		{
		case eBoardDataType.E_BOARD_DATA_SET_MAX_HP:
		{
			SelfObject.SetActive(true);
			int? maxHP = stSetData.Temp_Int1;
			if (maxHP.HasValue)
			{
				m_nMaxHP = maxHP.Value;
				m_bRefresh = true;
			}
			break;
		}
		case eBoardDataType.E_BOARD_DATA_SET_CURRENT_HP:
		{
			int? currentHP = stSetData.Temp_Int1;
			if (currentHP.HasValue)
			{
				// The Damage bool is set only on a decrease while the board is active. The first
				// value, compared against 0, never triggers it.
				if (m_nCurrentHP > currentHP.Value && SELF_ANIMATOR != null && SelfObject.activeSelf)
				{
					SELF_ANIMATOR.SetBool("Damage", true);
				}
				m_nCurrentHP = currentHP.Value;
				m_bRefresh = true;
			}
			break;
		}
		}
	}

	public override bool UpdateBoard()
	{
		if (!base.UpdateBoard())
		{
			return false;
		}
		if (m_bRefresh)
		{
			float hpRatio = (float)m_nCurrentHP / (float)m_nMaxHP;
			// A max of 0 would make the ratio NaN or infinite, so zero or negative HP forces 0.
			if (m_nCurrentHP <= 0 || m_nMaxHP <= 0)
			{
				hpRatio = 0f;
			}
			m_progressBar.value = hpRatio;
			_RefreshHPAnimation();
			m_bRefresh = false;
		}
		if (m_listHPAnimation.Count > 0)
		{
			if (m_animationTween != null && !m_animationTween.enabled)
			{
				m_animationTween.enabled = true;
			}
			if (m_listHPAnimation[0].START_TIME <= Time.realtimeSinceStartup)
			{
				// The drain is proportional to the gap. A gap of 0.4 with dt 0.02 removes 0.008,
				// so the bar eases in, and the head entry is dropped once the gap is under 0.01.
				float drainStep = m_animationBar.fillAmount - m_progressBar.value;
				drainStep *= Time.smoothDeltaTime;
				m_animationBar.fillAmount -= drainStep;
				float remainingGap = m_animationBar.fillAmount - m_progressBar.value;
				if (Math.Abs(remainingGap) < 0.01f)
				{
					m_listHPAnimation.RemoveAt(0);
				}
			}
		}
		else if (m_animationTween != null && m_animationTween.enabled)
		{
			m_animationTween.enabled = false;
		}
		// The board hides itself at zero HP. A later max-HP SetData reactivates it.
		if (m_nCurrentHP <= 0)
		{
			SelfObject.SetActive(false);
		}
		return true;
	}
}
