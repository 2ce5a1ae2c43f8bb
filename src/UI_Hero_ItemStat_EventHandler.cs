/*
 * Draws one stat row as a name label and a value label, colored and marked by whether the stat
 * went up, went down or changed. A row is set in one of three modes through the SetStat overloads,
 * and each overload stores its inputs and calls Refresh. Refresh resets the row, picks colors and
 * a +/- prefix from the state, then formats the row by mode. Copy replays another row's stored
 * mode and values, and the decoration objects are shown only while the row has text.
 */
using UnityEngine;

/// <summary>
/// UI_Hero_ItemStat_EventHandler.
/// </summary>
public class UI_Hero_ItemStat_EventHandler : CacheObject 
{
	[SerializeField] private UILabel m_StatNameLabel = null;
	[SerializeField] private UILabel m_StatValueLabel = null;
	[SerializeField] private GameObject m_StatUpSprite = null;
	[SerializeField] private GameObject m_StatDownSprite = null;

	// deco
	[SerializeField]
	private GameObject[] m_arrDecoObject = null;

	// 하바나 버블
	[SerializeField]
	private GameObject[] m_arrHavanaBubbleObject = null;

	/// <summary>
	/// Selects which of the three stored input sets Refresh and Copy use; it is set by whichever
	/// SetStat overload ran last.
	/// </summary>
	private eItemStatModeType m_StatModeType = eItemStatModeType.GROW_STATUS_TYPE;
	private eGrowStatusType m_statusType = eGrowStatusType.LVL;
	private ItemInstanceInfo m_ItemInstanceInfo = null;
	/// <summary>
	/// Overwritten with the rounded or truncated value on each display, so a later Refresh or Copy
	/// starts from the number that was shown.
	/// </summary>
	private float m_statusValue = 0f;

	// color
	[SerializeField] private Color m_StatUpColor = Color.green;
	[SerializeField] private Color m_StatDownColor = Color.red;
	[SerializeField] private Color m_StatChangeColor = new Color(1f, 0.937254902f, 0.533333333f);

	/// <summary>
	/// Captured from the labels in Awake so the NORMAL state can restore the colors the labels
	/// started with.
	/// </summary>
	private Color m_StatOriginalColor_Text = Color.white;
	private Color m_StatOriginalColor_Value = Color.white;

	private eItemStatStateType m_itemStatState = eItemStatStateType.ITEM_STAT_NORMAL;

	private string m_strStatName = string.Empty;

	private eStatCalcType m_StatCalcStat = eStatCalcType.TOTAL_DAMAGE;

	// 상승&하락 타입
	private string m_strUpDownType = string.Empty;

	#region [프로퍼티]
	public string NAME 
	{
		get
		{
			if (m_StatNameLabel != null)
			{
				return m_StatNameLabel.text;
			}
			return string.Empty;
		}
	}
	#endregion

	/// <summary>
	/// Destroys this row's GameObject instead of copying when follow is null or its name label is
	/// missing or empty.
	/// </summary>
	public void Copy(UI_Hero_ItemStat_EventHandler src, UI_Hero_ItemStat_EventHandler follow )
	{
		if ( follow == null || follow.m_StatNameLabel == null || string.IsNullOrEmpty( follow.m_StatNameLabel.text ) )
		{
			Destroy( gameObject );
			return;
		}

		Copy( src );
	}

	/// <summary>
	/// Replays src through SetStat with bUseUpDown false, so a copy never shows the + or - prefix.
	/// </summary>
	public void Copy(UI_Hero_ItemStat_EventHandler src)
	{
		m_StatModeType = src.m_StatModeType;

		switch (src.m_StatModeType)
		{
			case eItemStatModeType.GROW_STATUS_TYPE:
				{
					SetStat(src.m_statusType, src.m_statusValue, src.m_itemStatState, false);
					break;
				}
			case eItemStatModeType.STRING_VALUE_TYPE:
				{
					SetStat(src.m_strStatName, src.m_statusValue, src.m_itemStatState, false);
					break;
				}
			case eItemStatModeType.FORMULA_STAT_TYPE:
				{
					SetStat(src.m_ItemInstanceInfo, src.m_StatCalcStat, src.m_itemStatState, false);
					break;
				}
		}
	}

	void Awake()
	{
		if (m_StatNameLabel != null)
		{
			m_StatOriginalColor_Text = m_StatNameLabel.color;
		}
		if (m_StatValueLabel != null)
		{
			m_StatOriginalColor_Value = m_StatValueLabel.color;
		}

		_Init();
	}

	public void SetStat(eGrowStatusType statusType, float fValue, eItemStatStateType itemStatState = eItemStatStateType.ITEM_STAT_NORMAL, bool bUseUpDown = true)
	{
		m_StatModeType = eItemStatModeType.GROW_STATUS_TYPE;
		m_statusType = statusType;
		m_statusValue = fValue;
		m_itemStatState = itemStatState;
		Refresh(bUseUpDown);
	}

	public void SetStat(string strStatName, float fValue, eItemStatStateType itemStatState = eItemStatStateType.ITEM_STAT_NORMAL, bool bUseUpDown = true)
	{
		m_StatModeType = eItemStatModeType.STRING_VALUE_TYPE;
		m_strStatName = strStatName;
		m_statusValue = fValue;
		m_itemStatState = itemStatState;
		Refresh(bUseUpDown);
	}

	public void SetStat(ItemInstanceInfo itemInstanceInfo, eStatCalcType statCalcType, eItemStatStateType itemStatState = eItemStatStateType.ITEM_STAT_NORMAL, bool bUseUpDown = true)
	{
		m_StatModeType = eItemStatModeType.FORMULA_STAT_TYPE;
		m_ItemInstanceInfo = itemInstanceInfo;
		m_StatCalcStat = statCalcType;
		m_itemStatState = itemStatState;
		Refresh(bUseUpDown);
	}

	/// <summary>
	/// Clears only the two texts; arrows, bubbles, colors and decoration keep their current state.
	/// </summary>
	public void SetEmpty()
	{
		if (m_StatNameLabel != null)
		{
			m_StatNameLabel.text = string.Empty;
		}

		if (m_StatValueLabel != null)
		{
			m_StatValueLabel.text = string.Empty;
		}
	}

	public void _Init()
	{
		if (m_StatNameLabel != null)
		{
			m_StatNameLabel.text = string.Empty;
		}

		if (m_StatValueLabel != null)
		{
			m_StatValueLabel.text = string.Empty;
		}

		if (m_StatUpSprite != null)
		{
			m_StatUpSprite.SetActive(false);
		}

		if (m_StatDownSprite != null)
		{
			m_StatDownSprite.SetActive(false);
		}

		SetDecoOnOff(false);

		for (int a = 0; a < m_arrHavanaBubbleObject.Length; a++)
		{
			if (m_arrHavanaBubbleObject[a] == null)
			{
				continue;
			}

			m_arrHavanaBubbleObject[a].SetActive(false);
		}
	}

	public void Refresh(bool bUseUpDown = true)
	{
		_Init();

		Color StatColor = m_StatOriginalColor_Text;
		Color ValueColor = m_StatOriginalColor_Value;

		m_strUpDownType = string.Empty;

		// UP gives the up color, a "+" prefix and the up arrow. DOWN gives the down color, a "-"
		// prefix and the down arrow. CHANGE gives the change color and "+" with no arrow. NORMAL
		// keeps the original colors and no prefix. The prefix is applied only when bUseUpDown is
		// true.
		switch (m_itemStatState)
		{
			case eItemStatStateType.ITEM_STAT_UP:
				{
					StatColor = m_StatUpColor;
					ValueColor = m_StatUpColor;

					if (bUseUpDown == true)
						m_strUpDownType = "+";

					if (m_StatUpSprite != null)
					{
						m_StatUpSprite.SetActive(true);
					}

					break;
				}
			case eItemStatStateType.ITEM_STAT_DOWN:
				{
					StatColor = m_StatDownColor;
					ValueColor = m_StatDownColor;

					if (bUseUpDown == true)
						m_strUpDownType = "-";

					if (m_StatDownSprite != null)
					{
						m_StatDownSprite.SetActive(true);
					}
					break;
				}
			case eItemStatStateType.ITEM_STAT_CHANGE:
				{
					StatColor = m_StatChangeColor;
					ValueColor = m_StatChangeColor;

					if (bUseUpDown == true)
						m_strUpDownType = "+";

					break;
				}
		}

		switch (m_StatModeType)
		{
			case eItemStatModeType.GROW_STATUS_TYPE:
				{
					_RefreshGrowStatusType(StatColor, ValueColor);
					break;
				}
			case eItemStatModeType.STRING_VALUE_TYPE:
				{
					_RefreshStringValueType(StatColor, ValueColor);
					break;
				}
			case eItemStatModeType.FORMULA_STAT_TYPE:
				{
					_RefreshFormulaStatType(StatColor, ValueColor);
					break;
				}
		}

		// && binds tighter than ||, so decoration is hidden when either present label has empty
		// text, and a missing label does not count as empty. A zero value shows "(-)", which still
		// counts as text.
		if (m_StatNameLabel != null && m_StatNameLabel.text == string.Empty || m_StatValueLabel != null && m_StatValueLabel.text == string.Empty)
		{
			SetDecoOnOff(false);
		}
		else
		{
			SetDecoOnOff(true);
		}
	}

	// 데코레이션 온 오프
	private void SetDecoOnOff(bool isOnOff)
	{
		if (m_arrDecoObject != null)
		{
			for (int a = 0; a < m_arrDecoObject.Length; a++)
			{
				if (m_arrDecoObject[a] == null)
				{
					continue;
				}
				m_arrDecoObject[a].SetActive(isOnOff);
			}
		}
	}

	private void _RefreshGrowStatusType(Color fontColor, Color valueColor)
	{
		// 스트링
		string strStat = StringUtils.Append("STRING_", m_statusType.ToString("F"));

		// 퍼센트 적용
		bool bPer = strStat.Contains("PER");

		// The "PER" test ran on the built key before this line replaces it with localized text, so
		// the percent check never depends on the translation.
		strStat = BaseManager<StringTable>.Instance.GetString(strStat);
		if (m_StatNameLabel != null)
		{
			m_StatNameLabel.text = strStat;

			m_StatNameLabel.color = fontColor;
		}

		if (m_StatValueLabel != null)
		{
			string strMergeValue;

			// 퍼 있으면 실수 아니면 정수
			if ( bPer == true )
			{
				// Percent stats keep one decimal: the value is scaled by 10, rounded to a whole
				// number by HavanaGlobal.RoundToInt, scaled back by 0.1, then formatted with "0.#"
				// and "%". For example, 25 shows as "25%", or "+25%" in the UP state with the
				// prefix on.
				m_statusValue = HavanaGlobal.RoundToInt( m_statusValue * 10f , eRoundingType.OFF );
				
				m_statusValue = m_statusValue * 0.1f;

				strMergeValue = StringUtils.Append(m_strUpDownType, m_statusValue.ToString("0.#"), "%");
			}
			else
			{
				// Other stats are truncated toward zero, e.g. 1234.9 becomes 1234 and, in the UP
				// state with the prefix on, shows "+1,234".
				m_statusValue = (float)System.Math.Truncate(m_statusValue);
				strMergeValue = StringUtils.Append(m_strUpDownType, m_statusValue.ToString("#,##0"));
			}

			// 0일 경우 빼기
			if (m_statusValue == 0)
			{
				// Checked after rounding, so a value that ends up zero, e.g. 0.4 for a non-percent
				// stat, shows "(-)" with no prefix or unit.
				strMergeValue = "(-)";
			}

			m_StatValueLabel.text = strMergeValue;

			m_StatValueLabel.color = valueColor;
		}
	}

	private void _RefreshStringValueType(Color fontColor, Color valueColor)
	{
		// Same formatting as the grow-status path, except that the caller's string is used both
		// for the "PER" test and as the string-table key.
		bool bPer = m_strStatName.Contains("PER");

		if (m_StatNameLabel != null)
		{
			m_StatNameLabel.text = BaseManager<StringTable>.Instance.GetString(m_strStatName);

			m_StatNameLabel.color = fontColor;
		}

		if (m_StatValueLabel != null)
		{
			string strMergeValue;

			if (bPer == true)
			{
				m_statusValue = HavanaGlobal.RoundToInt(m_statusValue * 10f, eRoundingType.OFF);

				m_statusValue = m_statusValue * 0.1f;

				strMergeValue = StringUtils.Append(m_strUpDownType, m_statusValue.ToString("0.#"), "%");
			}
			else
			{
				m_statusValue = (float)System.Math.Truncate(m_statusValue);
				strMergeValue = StringUtils.Append(m_strUpDownType, m_statusValue.ToString("#,##0"));
			}

			// 0일 경우 빼기
			if (m_statusValue == 0)
			{
				strMergeValue = "(-)";
			}

			m_StatValueLabel.text = strMergeValue;

			m_StatValueLabel.color = valueColor;
		}
	}

	private void _RefreshFormulaStatType(Color fontColor, Color valueColor)
	{
	
		eStatCalcType type = m_StatCalcStat;

		switch (type)
		{
		case eStatCalcType.TOTAL_DAMAGE:
			{
			}
			break;
		}
	}

	// 버블 갯수 표시
	public void OnHavanaBubbleCount( int nCount )
	{
		// Does nothing when nCount exceeds the array length; otherwise all bubbles are hidden
		// first.
		if ( m_arrHavanaBubbleObject == null || m_arrHavanaBubbleObject.Length < nCount )
		{
			return;
		}

		for (int i = 0; i < m_arrHavanaBubbleObject.Length; i++)
		{
			if ( m_arrHavanaBubbleObject[i] == null )
			{
				continue;
			}
			
			m_arrHavanaBubbleObject[i].SetActive( false );
		}

		// 0개는 루프를 안바줌.
		if (nCount == 0)
		{
			return;
		}
		
		// Only counts 1 and 2 light bubbles, the first nCount in order; 0 and counts above 2 leave
		// every bubble hidden.
		if (nCount == 1 || nCount == 2)
		{
			// 1, 2개는 하나씩 바꿈.
			for (int i = 0; i < nCount; i++)
			{
				if (m_arrHavanaBubbleObject[i] == null)
				{
					continue;
				}

				m_arrHavanaBubbleObject[i].SetActive(true);
			}
		}
	}
}
