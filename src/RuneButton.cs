/*
 * Switches a pair of on/off button objects among three visible states and can fill a cost label
 * with RequireMoneyCount. Refresh does nothing unless both button objects are assigned. The cost
 * label and wealth color are refreshed only on the ENABLE path, and only when the caller passes
 * true.
 */
using System;
using UnityEngine;

[Serializable]
public class RuneButton
{
	public enum eButtonState
	{
		ENABLE,
		DISABLE,
		NOEXIST,
		MAX
	}

	public UI_WealthColorEnable m_LabelColorHandler;

	public GameObject m_ButtonOn;

	public GameObject m_ButtonOff;

	public UILabel m_RequireCost;

	public int RequireMoneyCount
	{
		get;
		set;
	}

	public void Refresh(RuneButton.eButtonState _eButtonState, bool bRefreshRequireLabel = false)
	{
		if (this.m_ButtonOn == null || this.m_ButtonOff == null)
		{
			return;
		}
		switch (_eButtonState)
		{
		case RuneButton.eButtonState.ENABLE:
			this.m_ButtonOn.SetActive(true);
			if (bRefreshRequireLabel)
			{
				this.RefreshRequireLabel();
			}
			this.m_ButtonOff.SetActive(false);
			break;
		case RuneButton.eButtonState.DISABLE:
			this.m_ButtonOn.SetActive(false);
			this.m_ButtonOff.SetActive(true);
			break;
		case RuneButton.eButtonState.NOEXIST:
			this.m_ButtonOn.SetActive(false);
			this.m_ButtonOff.SetActive(false);
			break;
		}
	}

	private void RefreshRequireLabel()
	{
		if (this.m_RequireCost != null)
		{
			// The "#,##0" format groups thousands, so a RequireMoneyCount of 12500 shows as "X
			// 12,500".
			this.m_RequireCost.text = string.Format("X {0}", this.RequireMoneyCount.ToString("#,##0"));
		}
		if (this.m_LabelColorHandler != null)
		{
			this.m_LabelColorHandler.SetWealthItem(1, this.RequireMoneyCount, true);
			this.m_LabelColorHandler.Refresh();
		}
	}
}
