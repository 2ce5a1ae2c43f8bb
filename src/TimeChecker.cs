using System;
using UnityEngine;

/// <summary>
/// Count-down to an end time, for the UI's remaining-time labels. SetTimeChecker(start, span) sets
/// the end at start + span (times in DateTime ticks of the local clock); the checker runs while the
/// end is still ahead of DateTime.Now, and the GetRest* parts are those of the time left.
/// </summary>
public class TimeChecker : MonoBehaviour
{
	private long m_lEndTicks = 0;
	private eStartTimeType m_eStartTimeType = eStartTimeType.NONE;

	public void SetStartTimeType(eStartTimeType startTimeType)
	{
		m_eStartTimeType = startTimeType;
	}

	public void SetTimeChecker(long lStartTicks, long lSpanTicks = 0)
	{
		m_lEndTicks = lStartTicks + lSpanTicks;
	}

	/// <summary>True while the end time is still ahead.</summary>
	public bool IsTimeChecking()
	{
		return m_lEndTicks > DateTime.Now.Ticks;
	}

	/// <summary>The time left; zero once the end has passed.</summary>
	public TimeSpan GetTimeSpan()
	{
		long lRestTicks = m_lEndTicks - DateTime.Now.Ticks;
		return lRestTicks > 0 ? new TimeSpan(lRestTicks) : TimeSpan.Zero;
	}

	public int GetRestDay()
	{
		return GetTimeSpan().Days;
	}

	public int GetRestHours()
	{
		return GetTimeSpan().Hours;
	}

	public int GetRestMinutes()
	{
		return GetTimeSpan().Minutes;
	}

	public int GetRestSeconds()
	{
		return GetTimeSpan().Seconds;
	}

	/// <summary>
	/// The time left as "HH:MM:SS" or "HH:MM" (hours counted over days, so 1 day 2 hours is 26).
	/// </summary>
	public string CustomTimeLabel(eCustomLabelType labelType)
	{
		TimeSpan restTime = GetTimeSpan();
		int nTotalHours = (int)restTime.TotalHours;

		switch (labelType)
		{
			case eCustomLabelType.CustomLabel_HH_MM_SS:
			case eCustomLabelType.CustomLabel_HH_MM_SS_REST:
				return string.Format("{0:00}:{1:00}:{2:00}", nTotalHours, restTime.Minutes, restTime.Seconds);
			case eCustomLabelType.CustomLabel_HH_MM:
			case eCustomLabelType.CustomLabel_HH_MM_REST:
				return string.Format("{0:00}:{1:00}", nTotalHours, restTime.Minutes);
		}
		return string.Empty;
	}
}
