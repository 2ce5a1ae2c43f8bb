/*
 * Switches a post box between three pages (gift, claw and the community page tagged as booster)
 * and keeps the tab buttons and red-dot markers in step with the selected tab. Each time it is
 * enabled, it resets to the gift tab, gives each page a link back to this object and calls
 * Refresh. Refresh shows the chosen page, records it as the current page, then refreshes the
 * parent post-box handler and that page. The three click handlers change the tab and refresh, and
 * ignore clicks on the tab that is already selected.
 */
using UnityEngine;
using UnityEngine.UI;
using uLink;

public class UI_PostBoxTab : CacheObject
{
	#region Var

	[SerializeField]
	private UI_BasePostBoxPage m_GiftTab;

	[SerializeField]
	private UI_BasePostBoxPage m_ClawTab;

	[SerializeField]
	private UI_BasePostBoxPage m_CommunityTab;
	
	/// <summary>
	/// The arrays are indexed by the numeric value of ePostBoxTabType; each holds one slot per tab,
	/// with separate objects for the selected and unselected look.
	/// </summary>
	[SerializeField]
	private GameObject[] m_NonActiveRedPointIcon = new GameObject[3];
	[SerializeField]
	private GameObject[] m_ActiveRedPointIcon = new GameObject[3];

	[SerializeField]
	private GameObject[] m_NonActiveTabButton = new GameObject[3];
	[SerializeField]
	private GameObject[] m_ActiveTabButton = new GameObject[3];

	private ePostBoxTabType m_eCurrentTab;
	public UI_BasePostBoxPage CURRNET_PAGE { get { return m_CurrentPage; } }


	private UI_BasePostBoxPage m_CurrentPage;

	private UI_PostBox_EventHandler m_postboxEventHandler;

	/// <summary>
	/// Searches the parent objects for the handler on first use and caches the result; a value can
	/// also be assigned directly.
	/// </summary>
	public UI_PostBox_EventHandler POSTBOX_EVENTHADLER
	{
		get 
		{
			if (m_postboxEventHandler == null)
				m_postboxEventHandler = SelfObject.GetComponentInParent<UI_PostBox_EventHandler>();

			return m_postboxEventHandler;
		}

		set
		{
			m_postboxEventHandler = value;
		}
	}
	#endregion

	#region Function

	private void OnEnable()
	{	

		m_eCurrentTab = ePostBoxTabType.E_POSTBOX_GIFT;

		if (m_GiftTab != null)
		{
			m_GiftTab.POSTBOX_TAB = this;
		}

		if (m_ClawTab != null)
		{
			m_ClawTab.POSTBOX_TAB = this;
		}
		if (m_CommunityTab != null)
		{
			m_CommunityTab.POSTBOX_TAB = this;
		}
		
		Refresh();
	}

	void OnDisable()
	{
	}
	private void Refresh()
	{

		// Indices 0 to 2 are cast to tab types. Each tab shows its active button if it is the
		// current tab and its inactive button otherwise.
		for (int i = 0; i < 3; ++i)
		{
			SetActiveTabButton((ePostBoxTabType)i, true);
		}

		// SetActiveTab updates m_CurrentPage only for the page it activates, so the page that
		// Refresh refreshes below is the one chosen by this switch.
		switch(m_eCurrentTab)
		{
		case ePostBoxTabType.E_POSTBOX_GIFT:
		{
			SetActiveTab(m_GiftTab, true);
			SetActiveTab(m_ClawTab, false);
			SetActiveTab(m_CommunityTab, false);

			if (m_GiftTab != null)
			{
				m_GiftTab.POSTBOX_TAP_TYPE = ePostBoxTabType.E_POSTBOX_GIFT;
			}

			break;
		}

		case ePostBoxTabType.E_POSTBOX_CLAW:
		{
			SetActiveTab(m_GiftTab, false);
			SetActiveTab(m_ClawTab, true);
			SetActiveTab(m_CommunityTab, false);

			if (m_ClawTab != null)
			{
				m_ClawTab.POSTBOX_TAP_TYPE = ePostBoxTabType.E_POSTBOX_CLAW;
			}

			break;
		}

		case ePostBoxTabType.E_POSTBOX_BOOSTER:
		{
			SetActiveTab(m_GiftTab, false);
			SetActiveTab(m_ClawTab, false);
			SetActiveTab(m_CommunityTab, true);

				if (m_CommunityTab != null)
				{
					m_CommunityTab.POSTBOX_TAP_TYPE = ePostBoxTabType.E_POSTBOX_BOOSTER;
				}

				break;
		}
		}

		POSTBOX_EVENTHADLER.Refresh();
		m_CurrentPage.Refresh();
	}

	
	/// <summary>
	/// The marker follows the button look: the current tab's dot goes on the active button, and
	/// other tabs' dots go on the inactive button. For example, with gift selected,
	/// ShowRedPoint(CLAW) hides the active claw dot and shows the inactive one. Types outside the
	/// array bounds are skipped.
	/// </summary>
	public void ShowRedPoint(ePostBoxTabType eType, bool bActive = true)
	{
		if (m_ActiveRedPointIcon.Length > (int)eType)
		{
			if (m_ActiveRedPointIcon[(int)eType] != null)
			{
				m_ActiveRedPointIcon[(int)eType].SetActive(m_eCurrentTab == eType ? bActive : false);
			}
		}

		if (m_NonActiveRedPointIcon.Length > (int)eType)
		{
			if (m_NonActiveRedPointIcon[(int)eType] != null)
			{
				m_NonActiveRedPointIcon[(int)eType].SetActive(m_eCurrentTab == eType ? false : bActive);
			}
		}
	}

	private void SetActiveTabButton(ePostBoxTabType eType, bool bActive)
	{
		if(m_NonActiveTabButton.Length > (int)eType)
		{
			if(m_NonActiveTabButton[(int)eType] != null)
			{
				m_NonActiveTabButton[(int)eType].SetActive(m_eCurrentTab == eType ? false : bActive);
			}
		}

		if (m_ActiveTabButton.Length > (int)eType)
		{
			if (m_ActiveTabButton[(int)eType] != null)
			{
				m_ActiveTabButton[(int)eType].SetActive(m_eCurrentTab == eType ? bActive : false);
			}
		}
	}

	private void SetActiveTab(UI_BasePostBoxPage page, bool bActive)
	{
		if (page == null)
			return;

		page.SelfObject.SetActive(bActive);

		if (bActive == true)
			m_CurrentPage = page;

	}
	#endregion


	#region event

	/// <summary>
	/// Clicking the tab that is already shown returns early without refreshing the page again.
	/// </summary>
	public void OnClickGift()
	{
		if (m_eCurrentTab == ePostBoxTabType.E_POSTBOX_GIFT)
			return;

		m_eCurrentTab = ePostBoxTabType.E_POSTBOX_GIFT;
		
		Refresh();
	}

	public void OnClickClaw()
	{
		if (m_eCurrentTab == ePostBoxTabType.E_POSTBOX_CLAW)
			return;

		m_eCurrentTab = ePostBoxTabType.E_POSTBOX_CLAW;
		
		Refresh();
	}

	public void OnClickCommunity()
	{
		if (m_eCurrentTab == ePostBoxTabType.E_POSTBOX_BOOSTER)
			return;

		m_eCurrentTab = ePostBoxTabType.E_POSTBOX_BOOSTER;

		Refresh();
	}
	#endregion
}
