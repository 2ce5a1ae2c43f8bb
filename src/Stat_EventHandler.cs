/*
 * Formats one stat row, either as a single stat shown as "+value" or as a min–max range shown as
 * "a ~ b". The name label comes from a string-table key built from the enum name or names. The
 * mode follows whichever SetStat overload was called last.
 */
using UnityEngine;

public class Stat_EventHandler : MonoBehaviour {
	
	[SerializeField] private UILabel		m_NameLabel;
	[SerializeField] private UILabel		m_ValueLabel;

	private enum eStatEventHandlerType
	{
		E_STAT_TYPE_NORMAL,
		E_STAT_TYPE_MIN_MAX,
	}

	[System.NonSerialized]
	private eGrowStatusType m_statusMinType;
	[System.NonSerialized]
	private eGrowStatusType m_statusMaxType;
	private float			m_fMinValue;
	private float			m_fMaxValue;

	/// <summary>
	/// Chooses the branch in _Refresh, and only the overload that was called sets it.
	/// </summary>
	private eStatEventHandlerType m_eventHandlerType;

	public Stat_EventHandler()
	{
	}

	public void SetStat(eGrowStatusType statusType, float fValue)
	{
		m_eventHandlerType = eStatEventHandlerType.E_STAT_TYPE_NORMAL;

		m_statusMinType		= statusType;
		m_fMinValue			= fValue;

		_Refresh();
	}

	public void SetStat(eGrowStatusType statusMinType, float fMinValue, eGrowStatusType statusMaxType, float fMaxValue)
	{
		m_eventHandlerType = eStatEventHandlerType.E_STAT_TYPE_MIN_MAX;
		
		m_statusMinType = statusMinType;
		m_fMinValue		= fMinValue;

		m_statusMaxType = statusMaxType;
		m_fMaxValue = fMaxValue;
		_Refresh();
	}

	private void _Refresh()
	{
		if (m_eventHandlerType == eStatEventHandlerType.E_STAT_TYPE_NORMAL)
		{
			// ToString("F") gives the enum member's name, so a member ATK produces the key
			// "STRING_ATK".
			string strKey = "STRING_" + m_statusMinType.ToString("F");
			
			if (m_NameLabel != null)
			{
				m_NameLabel.text = BaseManager<StringTable>.Instance.GetString(strKey);
			}

			// Percent formatting is chosen by a "PER" substring anywhere in the key. For example,
			// 12.34 shows "+12.3%" while a non-percent 12.6 shows "+13".
			bool bIsPercent = strKey.Contains("PER");
			if (m_ValueLabel != null)
			{
				string strValue;

				if (bIsPercent)
					strValue = "+" + m_fMinValue.ToString("0.#") + "%";
				else
					strValue = "+" + m_fMinValue.ToString("0");

				m_ValueLabel.text = strValue;
			}
		}
		else if (m_eventHandlerType == eStatEventHandlerType.E_STAT_TYPE_MIN_MAX)
		{
			// Joins both names, so members A and B give "STRING_A_B".
			string strKey = "STRING_" + m_statusMinType.ToString("F") + "_" + m_statusMaxType.ToString("F");

			if (m_NameLabel != null)
			{
				m_NameLabel.text = BaseManager<StringTable>.Instance.GetString(strKey);
			}

			if (m_ValueLabel != null)
			{
				// The range has no plus sign and keeps at most one decimal; for example, 1.5 and 3
				// show "1.5 ~ 3".
				m_ValueLabel.text = m_fMinValue.ToString("0.#") + " ~ " + m_fMaxValue.ToString("0.#");
			}
		}
	}
}
