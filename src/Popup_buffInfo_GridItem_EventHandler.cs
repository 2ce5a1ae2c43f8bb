/*
 * One row of the buff grid, with an icon, a title looked up in the string table and a time label.
 * The string overload of SetGrid shows fixed text. The long overload starts m_TimeChecker, after
 * which Update rewrites the time label every frame until the checker stops.
 */
using UnityEngine;



public class Popup_buffInfo_GridItem_EventHandler : CacheObject
{
	[SerializeField]
	UISprite	m_BuffIcon;
	[SerializeField]
	UILabel		m_BuffTitle_Label;
	[SerializeField]
	UILabel		m_BuffTime_Label;
	[SerializeField]
	TimeChecker	m_TimeChecker;

	private eBuffType	m_BuffType;
	/// <summary>
	/// Set only by the countdown overload of SetGrid while the checker is running; it gates all
	/// work in Update.
	/// </summary>
	private bool		m_bTimeCheck;


	public eBuffType BUFF_TYPE
	{
		get { return m_BuffType; }
		set { m_BuffType = value; }
	}

	public void SetGrid(string _strTime,string _iconName, string _TitleTooltip)
	{
		if (m_BuffTime_Label != null)
			m_BuffTime_Label.text = _strTime;

		if (m_BuffIcon != null)
			m_BuffIcon.spriteName = _iconName;

		if (m_BuffTitle_Label != null)
			m_BuffTitle_Label.text = BaseManager<StringTable>.Instance.GetString(_TitleTooltip);
	}
	
	public void SetTimeChecker()
	{
		if (m_TimeChecker != null)
			m_TimeChecker.SetStartTimeType(eStartTimeType.START_TO_RESTTIME);
	}

	public void SetGrid(long _StartTime, long _RemainTime,string _iconName, string _TitleTooltip)
	{
		if (m_BuffIcon != null)
			m_BuffIcon.spriteName = _iconName;

		if (m_BuffTitle_Label != null)
			m_BuffTitle_Label.text = BaseManager<StringTable>.Instance.GetString(_TitleTooltip);

		if (m_TimeChecker != null)
		{
			m_TimeChecker.SetTimeChecker(_StartTime, _RemainTime);
			if (m_TimeChecker.IsTimeChecking())
				m_bTimeCheck = true;
			else
			{
				m_BuffTime_Label.text = "End";
				m_bTimeCheck = false;
			}
		}
	}

	void Update()
	{
		if (m_bTimeCheck && m_BuffTime_Label != null)
		{
			int nRestDay = m_TimeChecker.GetRestDay();
			// With whole days left, the localised format gets days, hours and minutes as arguments
			// 0, 1 and 2; under a day, the checker's HH:MM:SS label is shown.
			if (nRestDay != 0)
			{
				int nHours = m_TimeChecker.GetRestHours();
				int nMinutes = m_TimeChecker.GetRestMinutes();
				string		strRemainTime = HavanaString.GetCommonString(eHavanaStringKey.STRING_WORLDBOSS_REMAIN_TIME);
				m_BuffTime_Label.text = string.Format(strRemainTime, nRestDay, nHours, nMinutes);
			}
			else
			{
				m_BuffTime_Label.text = m_TimeChecker.CustomTimeLabel(eCustomLabelType.CustomLabel_HH_MM_SS);
			}

			// Checked after writing the time, so the final frame shows "end" and polling stops.
			if (!m_TimeChecker.IsTimeChecking())
			{
				m_BuffTime_Label.text = "end";
				m_bTimeCheck = false;
			}
		}
	}

}
