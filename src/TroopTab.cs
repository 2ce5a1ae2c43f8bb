/*
 * Drives a troop detail screen's tab bar: it shows one content panel at a time, keeps the toggle
 * buttons in step, and draws a notification dot on each tab. The selected tab is not stored here
 * but in TroopManager's shared TROOP_TAB value, which click handlers write and RefreshTab reads.
 * RefreshTab refreshes the top info and detail view, activates the matching panel, then calls
 * RefreshDot. Enabling the object resets the screen to the Skills tab and registers this instance
 * with TroopManager; disabling it hides every panel. Per-tab dot flags are held privately and
 * redrawn whenever one changes or the tab switches.
 */
using System.Collections.Generic;
using UnityEngine;

public class TroopTab : MonoBehaviour
{
	private TroopDetail_BasePanel_EventHandler m_baseWindow = null;

	/// <summary>
	/// Cache for ROOT_UI; filled on first access and reused after that.
	/// </summary>
	private Transform rootTest;
	public Transform ROOT_UI
	{
		get
		{
			if (rootTest == null)
			{
				// Transform.root is the topmost transform in this object's hierarchy, or this
				// transform itself when it has no parent.
				rootTest = this.gameObject.transform.root;
			}
			return rootTest;
		}
	}


	public TroopDetail_BasePanel_EventHandler TROOP_DETAIL_BASE_WINDOW
	{
		get
		{
			// The lookup is retried on every access while no handler has been found, since the
			// cached field stays null in that case.
			if (m_baseWindow == null)
			{
				// GetComponentInParent searches this object first and then its ancestors, so the
				// handler may sit on this object or on any parent.
				m_baseWindow = gameObject.GetComponentInParent<TroopDetail_BasePanel_EventHandler>();
			}
			return m_baseWindow;
		}
	}

	[SerializeField]
	GameObject m_MasterTopInfo;

	[SerializeField]
	GameObject m_InfoTab;

	[SerializeField]
	GameObject m_LevelTab;

	[SerializeField]
	GameObject m_SkillTab;

	[SerializeField]
	GameObject m_EvolutionTab;

	[SerializeField]
	GameObject m_DestinyTab;

	[SerializeField]
	GameObject m_AwakeningTab;

	[SerializeField]
	GameObject m_RuneTab;

    [SerializeField]
	UIToggle m_InfoToggle;

    [SerializeField]
	UIToggle m_LevelToggle;

    [SerializeField]
    UIToggle m_SkillToggle;

    [SerializeField]
    UIToggle m_EvoToggle;

    [SerializeField]
    UIToggle m_DestinyToggle;

    [SerializeField]
    UIToggle m_AwakeningToggle;

    [SerializeField]
    UIToggle m_RuneToggle;

    /// <summary>
    /// Per-tab "has something to show" flags; RefreshDot turns them into visible dots, and ResetDot
    /// clears them.
    /// </summary>
    private bool enableInfoDot = false;
	private bool enableSkillDot = false;
	private bool enableEvoDot = false;
	private bool enableDestinyDot = false;
	private bool enableAwakeningDot = false;
	private bool enableRuneDot = false;

    /// <summary>
    /// Dots shown on a tab that has a flag set while a different tab is selected.
    /// </summary>
    [SerializeField]
    GameObject m_InfoDot;

    [SerializeField]
    GameObject m_SkillDot;

    [SerializeField]
    GameObject m_EvoDot;

    [SerializeField]
    GameObject m_DestinyDot;

    [SerializeField]
    GameObject m_AwakeningDot;

    [SerializeField]
    GameObject m_RuneDot;

	/// <summary>
	/// Alternative dots shown instead of the plain ones when the flagged tab is the selected one.
	/// </summary>
	[SerializeField]
	GameObject m_InfoSelectDot;

	[SerializeField]
	GameObject m_SkillSelectDot;

	[SerializeField]
	GameObject m_EvoSelectDot;

	[SerializeField]
	GameObject m_DestinySelectDot;

	[SerializeField]
	GameObject m_AwakeningSelectDot;

	[SerializeField]
	GameObject m_RuneSelectDot;

    [SerializeField]
	Troop_TopInfo_EventHandler m_Troop_TopInfo_EventHandler;

	[SerializeField]
	UI_Hero_CharInfo_EventHandler m_Troop_Infomation_EventHandler;
    /// <summary>
    /// Checkers refreshed on each enable; null entries in the list are skipped.
    /// </summary>
    [SerializeField]
    private List<UI_ContentsConditionChecker> m_listContentsChecker = new List<UI_ContentsConditionChecker>();

    public void Awake()
	{
        // Starts with every dot hidden; the flags all start false, so nothing shows until a setter
        // such as SkillDot turns a flag on.
        InitDot();

        // Publishes the detail view to TroopManager so code outside this component can reach it.
        BaseManager<TroopManager>.Instance.TROOP_DETAIL_VIEW = m_Troop_Infomation_EventHandler;
    }

    private void OnEnable()
    {
        // Each enable resets the toggles to Skills on and the others off, matching the SKILLS tab
        // assigned below. Every reference is null-checked, so toggles left unassigned in the
        // inspector are skipped.
        if (m_LevelToggle != null)
        {
            m_LevelToggle.Set(false, true);
        }
        if (m_SkillToggle != null)
        {
            m_SkillToggle.Set(true, true);
        }
        if (m_EvoToggle != null)
        {
            m_EvoToggle.Set(false, true);
        }
        if (m_DestinyToggle != null)
        {
            m_DestinyToggle.Set(false, true);
        }
        if (m_AwakeningToggle != null)
        {
            m_AwakeningToggle.Set(false, true);
        }
        if (m_RuneToggle != null)
        {
            m_RuneToggle.Set(false, true);
        }

        for (int i = 0; i < m_listContentsChecker.Count; i++)
        {
            if (m_listContentsChecker[i] == null)
                continue;

            m_listContentsChecker[i].Refresh();
        }

        // TROOP_TAB must be set before RefreshTab, because RefreshTab picks the panel by reading
        // it back.
        BaseManager<TroopManager>.Instance.TROOP_TAB = eTroopTab.SKILLS;
        // Registers this instance so TroopManager can call back into it, for example to set dot
        // flags.
        BaseManager<TroopManager>.Instance.TroopTabScript = this;

        RefreshTab();
    }

    private void OnDisable()
    {
        // Hides every content panel; the next OnEnable chooses the panel again.
        CloseAllTabs();
    }

    public void Refresh_Troop_Info()
    {
        // Neither handler is null-checked here, unlike the tab panels, so both must be assigned
        // before any tab refresh runs.
        m_Troop_TopInfo_EventHandler.Init();

        m_Troop_Infomation_EventHandler.Refresh();
    }

    public void RefreshTab()
    {
        // The top info and detail view are refreshed on every tab change, before the panel switch.
        Refresh_Troop_Info();

        switch (BaseManager<TroopManager>.Instance.TROOP_TAB)
        {
            // INFO hides all six content panels. m_InfoTab is not toggled here, so Info content
            // relies only on the always-refreshed detail view.
            case eTroopTab.INFO:
                {
                    if (m_LevelTab != null)
                    {
                        m_LevelTab.SetActive(false);
                    }
                    if (m_SkillTab != null)
                    {
                        m_SkillTab.SetActive(false);
                    }
                    if (m_EvolutionTab != null)
                    {
                        m_EvolutionTab.SetActive(false);
                    }
                    if (m_DestinyTab != null)
                    {
                        m_DestinyTab.SetActive(false);
                    }
                    if (m_AwakeningTab != null)
                    {
                        m_AwakeningTab.SetActive(false);
                    }
                    if (m_RuneTab != null)
                    {
                        m_RuneTab.SetActive(false);
                    }
                }
                break;
            case eTroopTab.LEVEL_UP:
                {
                    if (m_LevelTab != null)
                    {
                        m_LevelTab.SetActive(true);
                    }
                    if (m_SkillTab != null)
                    {
                        m_SkillTab.SetActive(false);
                    }
                    if (m_EvolutionTab != null)
                    {
                        m_EvolutionTab.SetActive(false);
                    }
                    if (m_DestinyTab != null)
                    {
                        m_DestinyTab.SetActive(false);
                    }
                    if (m_AwakeningTab != null)
                    {
                        m_AwakeningTab.SetActive(false);
                    }
                    if (m_RuneTab != null)
                    {
                        m_RuneTab.SetActive(false);
                    }
                }
                break;
            case eTroopTab.SKILLS:
                {
                    if (m_LevelTab != null)
                    {
                        m_LevelTab.SetActive(false);
                    }
                    if (m_SkillTab != null)
                    {
                        m_SkillTab.SetActive(true);
                    }
                    if (m_EvolutionTab != null)
                    {
                        m_EvolutionTab.SetActive(false);
                    }
                    if (m_DestinyTab != null)
                    {
                        m_DestinyTab.SetActive(false);
                    }
                    if (m_AwakeningTab != null)
                    {
                        m_AwakeningTab.SetActive(false);
                    }
                    if (m_RuneTab != null)
                    {
                        m_RuneTab.SetActive(false);
                    }
                }
                break;
            case eTroopTab.EVOLUTION:
                {
                    if (m_LevelTab != null)
                    {
                        m_LevelTab.SetActive(false);
                    }
                    if (m_SkillTab != null)
                    {
                        m_SkillTab.SetActive(false);
                    }
                    if (m_EvolutionTab != null)
                    {
                        m_EvolutionTab.SetActive(true);
                    }
                    if (m_DestinyTab != null)
                    {
                        m_DestinyTab.SetActive(false);
                    }
                    if (m_AwakeningTab != null)
                    {
                        m_AwakeningTab.SetActive(false);
                    }
                    if (m_RuneTab != null)
                    {
                        m_RuneTab.SetActive(false);
                    }
                }
                break;
            case eTroopTab.DESTINY:
                {
                    if (m_LevelTab != null)
                    {
                        m_LevelTab.SetActive(false);
                    }
                    if (m_SkillTab != null)
                    {
                        m_SkillTab.SetActive(false);
                    }
                    if (m_EvolutionTab != null)
                    {
                        m_EvolutionTab.SetActive(false);
                    }
                    if (m_DestinyTab != null)
                    {
                        m_DestinyTab.SetActive(true);
                    }
                    if (m_AwakeningTab != null)
                    {
                        m_AwakeningTab.SetActive(false);
                    }
                    if (m_RuneTab != null)
                    {
                        m_RuneTab.SetActive(false);
                    }
                }
                break;
            case eTroopTab.AWAKENING:
                {
                    if (m_LevelTab != null)
                    {
                        m_LevelTab.SetActive(false);
                    }
                    if (m_SkillTab != null)
                    {
                        m_SkillTab.SetActive(false);
                    }
                    if (m_EvolutionTab != null)
                    {
                        m_EvolutionTab.SetActive(false);
                    }
                    if (m_DestinyTab != null)
                    {
                        m_DestinyTab.SetActive(false);
                    }
                    if (m_AwakeningTab != null)
                    {
                        m_AwakeningTab.SetActive(true);
                    }
                    if (m_RuneTab != null)
                    {
                        m_RuneTab.SetActive(false);
                    }
                }
                break;
            // The same result as the explicit cases: CloseAllTabs hides all six panels, then only
            // the rune panel is turned back on. A TROOP_TAB value with no case leaves the panels
            // as they were.
            case eTroopTab.RUNE:
                {
                    CloseAllTabs();
                    if (m_RuneTab != null)
                    {
                        m_RuneTab.SetActive(true);
                    }
                }
                break;
        }

        // Dots are redrawn last, because whether a tab shows its plain or its selected dot depends
        // on the tab chosen above.
        RefreshDot();
    }

    public void OnClick_InfoTab()
    {
        BaseManager<TroopManager>.Instance.TROOP_TAB = eTroopTab.INFO;

        RefreshTab();
        // Each tab click sets TROOP_TAB, refreshes, then sends this request, so the request is
        // made after the panel has switched.
        BaseManager<TroopManager>.Instance.SendTroopGrowDrink();
    }


    public void OnClick_LvlTab()
	{
		BaseManager<TroopManager>.Instance.TROOP_TAB = eTroopTab.LEVEL_UP;

		RefreshTab();
        BaseManager<TroopManager>.Instance.SendTroopGrowDrink();
    }

    public void OnClick_SkillsTab()
    {
        BaseManager<TroopManager>.Instance.TROOP_TAB = eTroopTab.SKILLS;

        RefreshTab();
        BaseManager<TroopManager>.Instance.SendTroopGrowDrink();
    }

    public void OnClick_EvolutionTab()
	{
		BaseManager<TroopManager>.Instance.TROOP_TAB = eTroopTab.EVOLUTION;

		RefreshTab();
        BaseManager<TroopManager>.Instance.SendTroopGrowDrink();
    }

    public void OnClick_DestinyTab()
    {
        BaseManager<TroopManager>.Instance.TROOP_TAB = eTroopTab.DESTINY;

        RefreshTab();
        BaseManager<TroopManager>.Instance.SendTroopGrowDrink();
    }

    public void OnClick_AwakeningTab()
	{
		BaseManager<TroopManager>.Instance.TROOP_TAB = eTroopTab.AWAKENING;

		RefreshTab();
        BaseManager<TroopManager>.Instance.SendTroopGrowDrink();
    }

    public void OnClick_RuneTab()
    {
        // Unlike the other handlers, this one does not assign TROOP_TAB itself. RefreshTab then
        // shows whatever tab TROOP_TAB holds once OnClickRune returns. If no parent handler was
        // found, TROOP_DETAIL_BASE_WINDOW is null here.
        TROOP_DETAIL_BASE_WINDOW.OnClickRune();

        RefreshTab();
        BaseManager<TroopManager>.Instance.SendTroopGrowDrink();
    }

    /// <summary>
    /// Null-checked hide of all six panels, shared by OnDisable and the RUNE case of RefreshTab.
    /// </summary>
    public void CloseAllTabs()
	{
		if (m_LevelTab != null)
		{
			m_LevelTab.SetActive(false);
		}
		if (m_SkillTab != null)
		{
			m_SkillTab.SetActive(false);
		}
		if (m_EvolutionTab != null)
		{
			m_EvolutionTab.SetActive(false);
		}
		if (m_DestinyTab != null)
		{
			m_DestinyTab.SetActive(false);
		}
		if (m_AwakeningTab != null)
		{
			m_AwakeningTab.SetActive(false);
		}
		if (m_RuneTab != null)
		{
			m_RuneTab.SetActive(false);
		}
	}
    
	/// <summary>
	/// Restricts the tab bar to Skills: every other tab's toggle object except Info is deactivated,
	/// then the Skills tab is forced on.
	/// </summary>
	public void SetVirtualMaster()
	{
		if (m_LevelToggle != null)
		{			
			m_LevelToggle.gameObject.SetActive(false);
		}
		if (m_EvoToggle != null)
		{
			m_EvoToggle.gameObject.SetActive(false);
		}
        if (m_AwakeningToggle != null)
        {
            m_AwakeningToggle.gameObject.SetActive(false);
        }
        if (m_DestinyToggle != null)
        {
            m_DestinyToggle.gameObject.SetActive(false);
        }
        if (m_RuneToggle != null)
        {
            m_RuneToggle.gameObject.SetActive(false);
        }

		// Switches the panel and TROOP_TAB to SKILLS before the toggle states below are set. The
		// hidden toggles are still set to off, so they come back unselected when SetRealMaster
		// shows them again.
		OnClick_SkillsTab();

		if (m_SkillToggle != null)
		{
			m_SkillToggle.Set(true, true);
		}
        if (m_RuneToggle != null)
        {
            m_RuneToggle.Set(false, true);
        }
        if (m_AwakeningToggle != null)
		{
			m_AwakeningToggle.Set(false, true);
		}
        if (m_DestinyToggle != null)
        {
            m_DestinyToggle.Set(false, true);
        }
        if (m_LevelToggle != null)
        {
            m_LevelToggle.Set(false, true);
        }
        if (m_EvoToggle != null)
        {
            m_EvoToggle.Set(false, true);
        }
    }

    /// <summary>
    /// Only reactivates the toggle objects hidden by SetVirtualMaster; the selected tab, panels and
    /// toggle states are left as they are.
    /// </summary>
    public void SetRealMaster()
    {
        if (m_LevelToggle != null)
        {
            m_LevelToggle.gameObject.SetActive(true);
        }
        if (m_EvoToggle != null)
        {
            m_EvoToggle.gameObject.SetActive(true);
        }
        if (m_DestinyToggle != null)
        {
            m_DestinyToggle.gameObject.SetActive(true);
        }
        if (m_AwakeningToggle != null)
        {
            m_AwakeningToggle.gameObject.SetActive(true);
        }
        if (m_RuneToggle != null)
        {
            m_RuneToggle.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Hides both the plain and the selected dot for every tab except Info; RefreshDot relies on
    /// this to start from a clean state.
    /// </summary>
    public void InitDot()
    {
        if (m_SkillDot != null)
        {
            m_SkillDot.SetActive(false);
        }
        if (m_EvoDot != null)
        {
            m_EvoDot.SetActive(false);
        }
        if (m_DestinyDot != null)
        {
            m_DestinyDot.SetActive(false);
        }
        if (m_AwakeningDot != null)
        {
            m_AwakeningDot.SetActive(false);
        }
        if (m_RuneDot != null)
        {
            m_RuneDot.SetActive(false);
        }
        if (m_SkillSelectDot != null)
        {
            m_SkillSelectDot.SetActive(false);
        }
        if (m_EvoSelectDot != null)
        {
            m_EvoSelectDot.SetActive(false);
        }
        if (m_DestinySelectDot != null)
        {
            m_DestinySelectDot.SetActive(false);
        }
        if (m_AwakeningSelectDot != null)
        {
            m_AwakeningSelectDot.SetActive(false);
        }
        if (m_RuneSelectDot != null)
        {
            m_RuneSelectDot.SetActive(false);
        }
    }

    public void RefreshDot()
    {
        // Clearing first means a flag turned off, or a tab that has just been selected, loses the
        // dot it showed before.
        InitDot();
        eTroopTab tab = BaseManager<TroopManager>.Instance.TROOP_TAB;

        // Each flagged tab shows exactly one of its two dots. For example, with enableSkillDot
        // true: on the Skills tab m_SkillSelectDot shows; on the Evolution tab m_SkillDot shows.
        // With the flag false, both stay hidden by InitDot.
        if (enableSkillDot)
        {
            if (tab != eTroopTab.SKILLS)
            {
                if (m_SkillDot != null)
                {
                    m_SkillDot.SetActive(enableSkillDot);
                }
            }
            else
            {
                if (m_SkillSelectDot != null)
                {
                    m_SkillSelectDot.SetActive(true);
                }
            }
        }
        if (enableEvoDot)
        {
            if (tab != eTroopTab.EVOLUTION)
            {
                if (m_EvoDot != null)
                {
                    m_EvoDot.SetActive(enableEvoDot);
                }
            }
            else
            {
                if (m_EvoSelectDot != null)
                {
                    m_EvoSelectDot.SetActive(true);
                }
            }
        }
        if (enableDestinyDot)
        {
            if (tab != eTroopTab.DESTINY)
            {
                if (m_DestinyDot != null)
                {
                    m_DestinyDot.SetActive(enableDestinyDot);
                }
            }
            else
            {
                if (m_DestinySelectDot != null)
                {
                    m_DestinySelectDot.SetActive(true);
                }
            }
        }
        if (enableAwakeningDot)
        {
            if (tab != eTroopTab.AWAKENING)
            {
                if (m_AwakeningDot != null)
                {
                    m_AwakeningDot.SetActive(enableAwakeningDot);
                }
            }
            else
            {
                if (m_AwakeningSelectDot != null)
                {
                    m_AwakeningSelectDot.SetActive(true);
                }
            }
        }
        if (enableRuneDot)
        {
            if (tab != eTroopTab.RUNE)
            {
                if (m_RuneDot != null)
                {
                    m_RuneDot.SetActive(enableRuneDot);
                }
            }
            else
            {
                if (m_RuneSelectDot != null)
                {
                    m_RuneSelectDot.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Clears the flags without calling RefreshDot, so dots already on screen stay visible until
    /// the next RefreshDot, such as a tab switch or a dot setter call.
    /// </summary>
    public void ResetDot()
    {
        enableInfoDot = false;
        enableSkillDot = false;
        enableEvoDot = false;
        enableDestinyDot = false;
        enableAwakeningDot = false;
        enableRuneDot = false;
    }

    /// <summary>
    /// Each setter stores its flag and redraws every dot at once against the current TROOP_TAB.
    /// </summary>
    public void InfoDot(bool enabled)
    {
        enableInfoDot = enabled;
        RefreshDot();
    }
    public void SkillDot(bool enabled)
    {
        enableSkillDot = enabled;
        RefreshDot();
    }
    public void EvoDot(bool enabled)
    {
        enableEvoDot = enabled;
        RefreshDot();
    }
    public void DestinyDot(bool enabled)
    {
        enableDestinyDot = enabled;
        RefreshDot();
    }
    public void AwakeningDot(bool enabled)
    {
        enableAwakeningDot = enabled;
        RefreshDot();
    }
    public void RuneDot(bool enabled)
    {
        enableRuneDot = enabled;
        RefreshDot();
    }
}
