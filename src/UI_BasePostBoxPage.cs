/*
 * Base class for post box tab pages. It holds the tab type, which has no side effect when set, and
 * finds the scene's UI_PostBoxTab on first use.
 */
using UnityEngine;

public class UI_BasePostBoxPage : CacheObject
{
	protected ePostBoxTabType m_eTapType;
	public ePostBoxTabType POSTBOX_TAP_TYPE
	{
		get { return m_eTapType; }
		set 
		{
			m_eTapType = value;
		}
	}

	protected UI_PostBoxTab m_PostBoxTab;
	public UI_PostBoxTab POSTBOX_TAB
	{
		get
		{
			if ( m_PostBoxTab == null )
			{
				m_PostBoxTab = FindObjectOfType< UI_PostBoxTab >();
			}
			return m_PostBoxTab;
		}
		set { m_PostBoxTab = value; }
	}

	public void Refresh()
	{
	}
}
