/*
 * Plain data holder for a keyed time window stored as separate start and end hour and minute
 * values, plus a list of effect template keys. It checks no ranges and does not compare start with
 * end.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

public class HotTimeData
{
	public string		DATA_KEY				= string.Empty;
	int					m_nStartHour			= 0;
	int					m_nStartMinute			= 0;
	int					m_nEndHour				= 0;
	int					m_nEndMinute			= 0;
	List<string>		m_listEffectTemplateKey	= new List<string>();

	public int			START_HOUR				{ get { return m_nStartHour; } set { m_nStartHour = value; } }
	public int			START_MINUTE			{ get { return m_nStartMinute; } set { m_nStartMinute = value; } }
	public int			END_HOUR				{ get { return m_nEndHour; } set { m_nEndHour = value; } }
	public int			END_MINUTE				{ get { return m_nEndMinute; } set { m_nEndMinute = value; } }

	/// <summary>
	/// Starts as an empty list; the setter replaces the list object instead of copying into it.
	/// </summary>
	public List<string>	EFFECT_TEMPLATE_KEY		{ get { return m_listEffectTemplateKey; } set { m_listEffectTemplateKey = value; } }
}
