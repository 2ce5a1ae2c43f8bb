/*
 * Shows up to two stat lines for a numbered set; each line is either one stat with a bonus value
 * or a pair of stats with a min-max range. Each SetStat overload stores one slot's types and
 * values, marks the slot filled and redraws every filled slot along with SET_NUMBER. SET_NUMBER
 * should therefore be assigned before the first SetStat for its label to be current. Filled slots
 * stay filled, since nothing clears m_bSetData.
 */
using UnityEngine;


//===============================================================================================================================
public class SetStat_EventHandler : MonoBehaviour
{
	/// <summary>
	/// Fixes the slot count. nIndex in either SetStat must be 0 or 1, or the array write throws
	/// IndexOutOfRangeException.
	/// </summary>
	private const int MAX_SIZE = 2;

	[SerializeField] private UILabel m_SetNumberLabel;
	[SerializeField] private UILabel[] m_NameLabel;
	[SerializeField] private UILabel[] m_ValueLabel;

	eGrowStatusType[] m_statusMinType = new eGrowStatusType[MAX_SIZE];
	eGrowStatusType[] m_statusMaxType = new eGrowStatusType[MAX_SIZE];

	float[] m_fMinValue				= new float[MAX_SIZE];
	float[] m_fMaxValue				= new float[MAX_SIZE];

	bool[] m_bSetData				= new bool[MAX_SIZE];

	private enum eStatEventHandlerType
	{
		E_STAT_TYPE_NORMAL = 0,
		E_STAT_TYPE_MIN_MAX = 1
	}

	eStatEventHandlerType[] m_eventHandlerType = new eStatEventHandlerType[MAX_SIZE];

	//---------------------------------------------------------------------------------------------------------------------------
	public int SET_NUMBER
	{
		get;
		set;
	}

	//---------------------------------------------------------------------------------------------------------------------------
	/// <summary>
	/// SetStat()
	/// </summary>
	public void SetStat(int nIndex, eGrowStatusType statusType, float fValue)
	{
		m_eventHandlerType[nIndex]	= eStatEventHandlerType.E_STAT_TYPE_NORMAL;

		// A normal slot reuses the min fields and leaves the max fields from any earlier call
		// untouched.
		m_statusMinType[nIndex]				= statusType;
		m_fMinValue[nIndex]					= fValue;

		m_bSetData[nIndex] = true;
		_Refresh();
	}

	//---------------------------------------------------------------------------------------------------------------------------
	public void SetStat(int nIndex, eGrowStatusType statusMinType, float fMinValue, eGrowStatusType statusMaxType, float fMaxValue)
	{
		m_eventHandlerType[nIndex]			= eStatEventHandlerType.E_STAT_TYPE_MIN_MAX;

		m_statusMinType[nIndex]				= statusMinType;
		m_fMinValue[nIndex]					= fMinValue;

		m_statusMaxType[nIndex]				= statusMaxType;
		m_fMaxValue[nIndex]					= fMaxValue;

		m_bSetData[nIndex] = true;
		_Refresh();
	}

	//---------------------------------------------------------------------------------------------------------------------------
	private void _Refresh()
	{
		m_SetNumberLabel.text = SET_NUMBER.ToString();

		for (int i = 0; i < MAX_SIZE; ++i )
		{
			if (!m_bSetData[i])
				continue;

			// The string-table key is "STRING_" plus the enum name from ToString("F"). A key
			// containing "PER" marks a percentage, so 12.34 shows as +12.3% while a flat 12.6
			// shows as +13.
			if( m_eventHandlerType[i] == eStatEventHandlerType.E_STAT_TYPE_NORMAL )
			{
				// 이름
				string sMinNameText = "STRING_" + m_statusMinType[i].ToString("F");
				if (m_NameLabel[i] != null)
				{
					m_NameLabel[i].text = BaseManager<StringTable>.Instance.GetString(sMinNameText);
				}

				// 수치
				bool isPER = sMinNameText.Contains("PER");
				if (m_ValueLabel[i] != null)
				{
					string sMinValueText;
					if (isPER)
						sMinValueText = "+" + m_fMinValue[i].ToString("0.#") + "%";
					else
						sMinValueText = "+" + m_fMinValue[i].ToString("0");

					m_ValueLabel[i].text = sMinValueText;
				}
			}
			else if( m_eventHandlerType[i] == eStatEventHandlerType.E_STAT_TYPE_MIN_MAX )
			{
				//----------------------------------------------------------------------------------------------------------------------
				// 이름
				string sNameText = "STRING_" + m_statusMinType[i].ToString("F") + "_" + m_statusMaxType[i].ToString("F");
				if (m_NameLabel != null)
				{
					// Here the key joins both enum names as STRING_<min>_<max>.
					m_NameLabel[i].text = BaseManager<StringTable>.Instance.GetString(sNameText);
				}

				//----------------------------------------------------------------------------------------------------------------------
				// 수치
				if (m_ValueLabel != null)
				{
					// Both ends use "0.#", e.g. 1.5 and 3.0 give "1.5 ~ 3". The range gets no sign
					// or percent.
					string sValueText = m_fMinValue[i].ToString("0.#") + " ~ " + m_fMaxValue[i].ToString("0.#");

					m_ValueLabel[i].text = sValueText;
				}
			}
		}
	}

}
