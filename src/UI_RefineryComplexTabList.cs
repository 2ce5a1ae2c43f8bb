/*
 * Keeps the complex page's tab toggles and its current tab in step. Each button handler calls
 * SelectTab, which first tells the parent page to change tab, then switches on the toggle whose
 * tab type matches and switches off the rest.
 */
using System;
using UnityEngine;

public class UI_RefineryComplexTabList : CacheObject
{
	[Serializable]
	public class TabInfo
	{
		public eRefineryComplexTabType m_eTabType;

		public UIToggle m_Toggle;
	}

	[SerializeField]
	private TabInfo[] m_arrTab;

	[SerializeField]
	private UI_RefineryComplexPage m_Parent;

	/// <summary>
	/// When not set in the inspector, this is resolved from the object's parents on first use.
	/// </summary>
	public UI_RefineryComplexPage PARENT
	{
		get
		{
			if (m_Parent == null)
			{
				m_Parent = SelfObject.GetComponentInParent<UI_RefineryComplexPage>();
			}
			return m_Parent;
		}
		set
		{
			m_Parent = value;
		}
	}

	public void SelectTab(eRefineryComplexTabType TabType)
	{
		if (PARENT != null)
		{
			PARENT.ChangeTab(TabType);
		}
		if (m_arrTab != null)
		{
			for (int i = 0; i < m_arrTab.Length; i++)
			{
				if (m_arrTab[i] != null && m_arrTab[i].m_Toggle != null)
				{
					if (m_arrTab[i].m_eTabType == TabType)
					{
						// Entries with no toggle are skipped; if several entries share a tab type,
						// all of them are switched on.
						m_arrTab[i].m_Toggle.Set(true, false);
					}
					else
					{
						m_arrTab[i].m_Toggle.Set(false, false);
					}
				}
			}
		}
	}

	public void OnClickFireEssence()
	{
		SelectTab(eRefineryComplexTabType.E_TAB_FIRE_ESSENCE);
	}

	public void OnClickWaterEssence()
	{
		SelectTab(eRefineryComplexTabType.E_TAB_WATER_ESSENCE);
	}

	public void OnClickNatrueEssence()
	{
		SelectTab(eRefineryComplexTabType.E_TAB_NATURE_ESSENCE);
	}

	public void OnClickAbrasiveStone()
	{
		SelectTab(eRefineryComplexTabType.E_TAB_ABRASIVE_STONE);
	}

	public void OnClickEvent()
	{
		SelectTab(eRefineryComplexTabType.E_TAB_EVENT);
	}
}
