/*
 * One tutorial step in a chain with links to the previous and next steps, driven by UpdateTutorial
 * each frame. A step waits until its CALL flag is set, then checks its end condition. When that
 * condition is met it either calls the next step by setting that step's CALL, or reports the end.
 * Tooltip pages from m_arrTooltipInfo are shown by index through the string table. Running past
 * the last page marks the tooltips as ended, which the tooltip end condition reads. A click sets a
 * flag read by the click conditions and runs a configurable EventDelegate.
 */
using UnityEngine;

public class BaseTutorial : CacheObject
{
	protected eTutorialType m_eTutorialType;

	[SerializeField]
	protected GameObject m_BackGround;

	[SerializeField]
	private UISprite m_TooltipBack;

	[SerializeField]
	private GameObject m_TooltipObject;

	[SerializeField]
	private UILabel m_TooltipTitleLabel;

	[SerializeField]
	private UILabel m_TooltipLabel;

	[SerializeField]
	private stTutorialTooltip[] m_arrTooltipInfo;

	[SerializeField]
	protected bool m_bSkipEnable;

	protected BaseTutorial m_PrevTutorial;

	protected BaseTutorial m_NextTutorial;

	[SerializeField]
	protected eTutorialEndConditionType m_eEndType = eTutorialEndConditionType.E_END_CONDITION_CLICK;

	protected float m_fElaspedtime;

	[SerializeField]
	protected float m_fEndTime;

	[SerializeField]
	protected EventDelegate m_ClickEvent;

	private bool m_bEnd;

	public bool m_bPause;

	private bool m_bEndTooltip;

	private int m_nCurrentTooltipIndex;

	private bool m_bClick;

	public eTutorialType TUTORIAL_TYPE
	{
		get
		{
			return m_eTutorialType;
		}
	}

	public eTutorialEndConditionType TUTORIAL_END_CONDITION
	{
		get
		{
			return m_eEndType;
		}
	}

	public BaseTutorial NEXT_TUTORIAL
	{
		get
		{
			return m_NextTutorial;
		}
	}

	public BaseTutorial PREV_TUTORIAL
	{
		get
		{
			return m_PrevTutorial;
		}
	}

	/// <summary>
	/// The gate read by Condition; ShowNextTutorial sets it on the following step to start it.
	/// </summary>
	public bool CALL { get; set; }

	public virtual void Init()
	{
	}

	public virtual void DestoryTutorial()
	{
	}

	public bool IsNextTutorial()
	{
		if (m_NextTutorial == null)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Only this step's own links are set, so each step in the chain needs its own call.
	/// </summary>
	public void RegisterChild(BaseTutorial prevTutorial, BaseTutorial nextTutorial)
	{
		m_PrevTutorial = prevTutorial;
		m_NextTutorial = nextTutorial;
	}

	protected virtual void PrevUpdateTutorial()
	{
	}

	public virtual eTutorialStateType UpdateTutorial()
	{
		if (!Condition())
		{
			return eTutorialStateType.E_TUTORIAL_WAIT;
		}
		// The end check runs before elapsed time is added. With a TIME condition and m_fEndTime 0,
		// 0 >= 0 holds, so the step ends on its first called frame without running
		// PrevUpdateTutorial.
		if (EndCehck())
		{
			m_bEnd = true;
			if (IsNextTutorial())
			{
				// The current step is torn down before the next one is called. The next step then
				// starts on its own next UpdateTutorial call.
				DestoryTutorial();
				ShowNextTutorial();
				return eTutorialStateType.E_TUTORIAL_NEXT_TUTORIAL_PLAY;
			}
			return eTutorialStateType.E_TUTORIAL_END;
		}
		PrevUpdateTutorial();
		// Time accumulates only on frames where the step is called and not yet ended, using
		// Unity's smoothed frame delta.
		m_fElaspedtime += Time.smoothDeltaTime;
		return eTutorialStateType.E_TUTORIAL_PLAY;
	}

	public bool ShowNextTooltip()
	{
		// With 3 tooltip entries and current index 2, index 3 fails the length check, so
		// m_bEndTooltip becomes true and false is returned; the tooltip object stays visible.
		bool shown = ShowTooltip(m_nCurrentTooltipIndex + 1);
		if (!shown)
		{
			m_bEndTooltip = true;
		}
		return shown;
	}

	public bool ShowTooltip(int nIndex)
	{
		if (m_arrTooltipInfo == null || m_arrTooltipInfo.Length == 0)
		{
			return false;
		}
		// Indexes at or past the array length are rejected without changing
		// m_nCurrentTooltipIndex.
		if (nIndex >= m_arrTooltipInfo.Length)
		{
			return false;
		}
		m_nCurrentTooltipIndex = nIndex;
		// An empty title or tooltip key leaves that label's text as it was on the previous page.
		if (!(m_TooltipTitleLabel == null) && !string.IsNullOrEmpty(m_arrTooltipInfo[nIndex].m_strTitle))
		{
			m_TooltipTitleLabel.text = BaseManager<StringTable>.Instance.GetString(m_arrTooltipInfo[nIndex].m_strTitle);
		}
		if (!(m_TooltipLabel == null) && !string.IsNullOrEmpty(m_arrTooltipInfo[nIndex].m_strTooltip))
		{
			m_TooltipLabel.text = BaseManager<StringTable>.Instance.GetString(m_arrTooltipInfo[nIndex].m_strTooltip);
		}
		// The background sprite changes only when the entry asks for it; otherwise the previous
		// sprite stays.
		if (!(m_TooltipBack == null) && m_arrTooltipInfo[nIndex].m_bChangeBackground)
		{
			m_TooltipBack.spriteName = m_arrTooltipInfo[nIndex].m_strBackGroundSpriteName;
		}
		return true;
	}

	public void ShowFirstTooltip()
	{
		bool show = ShowTooltip(0);
		if (m_TooltipObject != null)
		{
			m_TooltipObject.SetActive(show);
		}
		// Set when no tooltip could be shown, so a tooltip-end step ends at once only when no
		// tooltip exists.
		m_bEndTooltip = !show;
	}

	public void HideTooltip()
	{
		if (m_TooltipObject != null)
		{
			m_TooltipObject.SetActive(false);
		}
	}

	private void ShowNextTutorial()
	{
		if (m_NextTutorial != null)
		{
			m_NextTutorial.CALL = true;
		}
	}

	private void HideAllNextTutorial()
	{
		if (m_NextTutorial != null)
		{
			m_NextTutorial.HideAllNextTutorial();
			m_NextTutorial.SelfObject.SetActive(false);
		}
	}

	public void ClearClickEvent()
	{
		if (m_ClickEvent != null)
		{
			m_ClickEvent.Clear();
		}
	}

	protected bool Condition()
	{
		return CALL;
	}

	public bool EndCehck()
	{
		// TIME_AND_CLICK needs both: with end time 2 and a click at 1s, the step ends once elapsed
		// time reaches 2, because the click flag stays set. TIME_OR_CLICK ends on whichever comes
		// first. Unlisted types never end.
		switch (m_eEndType)
		{
		case eTutorialEndConditionType.E_END_CONDITION_TIME:
			if (m_fElaspedtime >= m_fEndTime)
			{
				return true;
			}
			break;
		case eTutorialEndConditionType.E_END_CONDITION_CLICK:
			return m_bClick;
		case eTutorialEndConditionType.E_END_CONDITION_TIME_AND_CLICK:
			if (m_fElaspedtime < m_fEndTime)
			{
				return false;
			}
			return m_bClick;
		case eTutorialEndConditionType.E_END_CONDITION_TIME_OR_CLICK:
			if (m_fElaspedtime >= m_fEndTime)
			{
				return true;
			}
			return m_bClick;
		case eTutorialEndConditionType.E_END_CONDITION_TOOLTIP_END:
			if (m_bEndTooltip)
			{
				return true;
			}
			break;
		}
		return false;
	}

	public void SetClickEvent(MonoBehaviour target, string strMethodName)
	{
		// An empty method name returns early and leaves any existing delegate untouched.
		if (string.IsNullOrEmpty(strMethodName))
		{
			return;
		}
		if (target == null)
		{
			target = this;
		}
		// An existing delegate is retargeted with Set instead of replaced.
		if (m_ClickEvent == null)
		{
			m_ClickEvent = new EventDelegate(target, strMethodName);
		}
		else
		{
			m_ClickEvent.Set(target, strMethodName);
		}
	}

	public virtual void OnClickEvent()
	{
		// m_bClick is private and only set here, so one click satisfies the click conditions for
		// the rest of this step's life. The flag is set before the delegate runs.
		m_bClick = true;
		if (m_ClickEvent != null)
		{
			m_ClickEvent.Execute();
		}
	}

	public void OnSkipClick()
	{
		// Skip requests are ignored unless this step allows skipping.
		if (m_bSkipEnable)
		{
			BaseManager<TutorialManager>.Instance.Skip();
		}
	}
}
