/*
 * Drives a hero skill-tree screen where the player raises or lowers skill levels and only later
 * commits them to the server. Each upgrade changes the shared skill-tree and point data at once.
 * It also pushes one history entry for that skill into a Modified_Dict, and a degrade pops it, so
 * only levels gained since the last apply or reset can be undone. A lock table keyed by parent
 * skill stops a parent from dropping below a level that an upgraded child needed. Apply sends the
 * history as a flat list of skill ids; disabling the screen hands that list and the session point
 * count to DecreaseSkillTreeData, then clears every piece of session state.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_Hero_SkillTree_EventHandler : CacheObject {

    /// <summary>
    /// Flat copy of the history, rebuilt from m_dictUpgradeData by GetListForm just before it is
    /// sent in PopupEvent_Apply or OnDisable.
    /// </summary>
    private List<int> m_listUpgradeData = new List<int>();
    /// <summary>
    /// Keeps a stack of entries per skill id, with one entry pushed for each upgrade in this
    /// session, so the stack depth is how many levels of that skill can still be undone. A key
    /// exists only while its stack is non-empty, so Count is the number of distinct skills with
    /// pending changes.
    /// </summary>
    public class Modified_Dict {
        private Dictionary<int, List<Dictionary<eItemSubTypeData, int>>> m_Dic_Diff = new Dictionary<int, List<Dictionary<eItemSubTypeData, int>>>();
        public int Count { get { return m_Dic_Diff.Count; } }
        public bool wasModified(int skill_id) {
            return m_Dic_Diff.ContainsKey(skill_id);
        }
        /// <summary>
        /// Repeats each skill id once per stack entry, in the dictionary's enumeration order.
        /// Example: skill 101 upgraded twice and skill 205 once gives [101, 101, 205].
        /// </summary>
        public List<int> GetListForm() {
            List<int> ret = new List<int>();
            ret.Clear();
            foreach (var dic in m_Dic_Diff) {
                for (int i = 0; i < dic.Value.Count; i++) {
                    ret.Add(dic.Key);
                }
            }
            return ret;
        }
        /// <summary>
        /// Creates the stack on first use for a skill and appends to it afterwards. The dictionary
        /// reference is stored, not copied.
        /// </summary>
        public void Add(int skill_id, Dictionary<eItemSubTypeData, int> necessary) {
            if (!m_Dic_Diff.ContainsKey(skill_id)) {
                List<Dictionary<eItemSubTypeData, int>> newListData = new List<Dictionary<eItemSubTypeData, int>>();
                newListData.Add(necessary);
                m_Dic_Diff.Add(skill_id, newListData);
            } else {
                m_Dic_Diff[skill_id].Add(necessary);
            }
        }
        /// <summary>
        /// Pops the newest entry and ignores unknown ids. It removes the key once the stack
        /// empties, so wasModified turns false and Count drops.
        /// </summary>
        public void Delete(int skill_id) {
            if (!m_Dic_Diff.ContainsKey(skill_id))
                return;
            if (m_Dic_Diff[skill_id].Count == 0)
                return;

            m_Dic_Diff[skill_id].RemoveAt(m_Dic_Diff[skill_id].Count - 1);
            if (m_Dic_Diff[skill_id].Count == 0)
                m_Dic_Diff.Remove(skill_id);
        }
        /// <summary>
        /// Peeks at the newest entry without removing it. The indexer throws KeyNotFoundException
        /// for a skill with no stack, so callers must check wasModified first.
        /// </summary>
        public Dictionary<eItemSubTypeData, int> GetLastOf( int skill_id) {
            return m_Dic_Diff[skill_id][m_Dic_Diff[skill_id].Count - 1];
        }
        public void Clear() {
            m_Dic_Diff.Clear();
        }
    }
    
    /// <summary>
    /// Inner map goes from child skill id to the parent level that the child's last upgrade
    /// required. is_Skill_Degrade_Locked looks a skill up here as a parent and refuses to lower it
    /// while a child's required level equals its current level.
    /// </summary>
    private Dictionary<int, Dictionary<int, int>> m_dicSkillLock = new Dictionary<int, Dictionary<int, int>>(); // parent_skill_id, dict(skill_id, parent_skill_lv)
    private Modified_Dict m_dictUpgradeData = new Modified_Dict(); // skill_data_id, List<Dict<subItemType, count>>
    /// <summary>
    /// Item counts that the top menu reads through _GetVirtualRequireItemCount. OnClickDegrade
    /// subtracts from it only for keys already present. Apply, reset and OnDisable each clear it.
    /// </summary>
    private Dictionary<eItemSubTypeData, int> m_dicRequireItem = new Dictionary<eItemSubTypeData, int>();

    [SerializeField]
    private UI_Hero_SkillTree_SkillDesc m_skillTreeDescription;
    [SerializeField]
    private UI_Hero_SKillTree_HavanaDesc m_HavanaDescription;
    [SerializeField]
    private UIButton m_buyButton;
    [SerializeField]
    private UIButton m_initButton;
    [SerializeField]
    private UIButton m_upgradeButton;
    [SerializeField]
    private UIButton m_MinusButton;
    [SerializeField]
    private UIButton m_applyButton;

    [SerializeField]
    private UILabel m_totalSkillPointLabel;
    [SerializeField]
    private UILabel m_restSkillPointLabel;

    [SerializeField]
    private UI_Hero_SkillTree_BasePage [] m_arrTabPage = null;
    [SerializeField]
    private GameObject m_ActiveApply;
    [SerializeField]
    private GameObject m_DisableApply;

    [SerializeField]GameObject m_prefabApplyPopup;
    [SerializeField]GameObject m_prefabBackPopup;
    [SerializeField]GameObject m_resetPopup;
    [SerializeField]GameObject m_buyPopup;

    [SerializeField]Transform m_transformSkillUpPosition;
    [SerializeField]GameObject m_prefabSkillUpEffect;

    [SerializeField]GameObject m_RightBottomUI; //하바나 버튼 Active처리
    [SerializeField]GameObject m_ToggleTabs;

    [SerializeField]UIAtlas m_Colored_Atlas;
    [SerializeField]UIAtlas m_GrayScale_Atlas;

    public UIAtlas COLOR_ICON_ATLAS { get { return m_Colored_Atlas; } } 
    public UIAtlas GRAYSCALE_ICON_ATLAS { get { return m_GrayScale_Atlas; } } 

    [SerializeField]GameObject [] m_DisableTabButtons;
    /// <summary>
    /// Set by SelectSkillInstance. While it is null, upgrade and degrade do nothing and the
    /// button-state checks in RefreshSkillPoint are skipped.
    /// </summary>
    private UI_Hero_SkillTree_InstanceInfo m_SelectInstanceInfo = null;

    /// <summary>
    /// Index into both m_arrTabPage and m_DisableTabButtons: 0 for camp passive, 1 for passive and
    /// 2 for active, as chosen by the Select methods.
    /// </summary>
    private int m_nSelectPage = 0;

    /// <summary>
    /// Net points spent this session: +1 per upgrade and -1 per degrade. OnClickInit subtracts it
    /// from the used points so that only committed points count toward allowing a reset.
    /// </summary>
    private int m_nUsePointCount = 0;

    private int m_Select_tree_index = 0;
    public bool wasModified(int skill_id) {
        return m_dictUpgradeData.wasModified(skill_id);
    }

    public Dictionary<eItemSubTypeData, int> DIC_REQUIRE_ITEM { get { return m_dicRequireItem; } }

    /// <summary>
    /// A stored index of 0 reads back as null. The setter calls value.Value, so assigning null
    /// throws. Each assignment reloads m_char_ins_data for the new index, which is how the
    /// "CHAR_INSTANCE_DATA == null" fallbacks below retry the lookup.
    /// </summary>
    public int? SELECT_TREE_INDEX
    {
        get
        {
            if (m_Select_tree_index == 0) { return null; }
            return m_Select_tree_index;
        }

        set
        {
            m_Select_tree_index = value.Value;
            m_char_ins_data = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetCharacterData(m_Select_tree_index);
        }
    }

    private CharacterInstanceData m_char_ins_data = null;
    public CharacterInstanceData CHAR_INSTANCE_DATA { get { return m_char_ins_data; } }

	/// <summary>
	/// Gives every assigned page its back reference to this handler before any page is initialised
	/// or refreshed.
	/// </summary>
	private void Awake()
	{
		if(m_arrTabPage != null)
		{
			for(int i = 0;  i < m_arrTabPage.Length; ++i)
			{
				if(m_arrTabPage[i] == null)
				{
					continue;
				}

				m_arrTabPage[i].EVENT_HANDLER = this;
			}
		}
	}

    /// <summary>
    /// The tree index must be loaded before SelectActive, because the pages and point totals depend
    /// on CHAR_INSTANCE_DATA.
    /// </summary>
    public void Init()
    {
        SELECT_TREE_INDEX = BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex;
        SelectActive();
		
        UIToggle[] toggleTabs = null;
        if(m_ToggleTabs != null)
        {
            toggleTabs = m_ToggleTabs.GetComponentsInChildren<UIToggle>();
        }

        if(toggleTabs != null)
        {
            // All toggles are switched off first, then the third is switched on, so the only
            // checked tab is the one for page 2, which SelectActive opened.
            for(int i = 0; i < toggleTabs.Length; ++i)
            {
                toggleTabs[i].Set(false, true);
            }
            if( toggleTabs.Length > 2 )
                toggleTabs[2].value = true;
        }
        BaseManager<UIManager>.Instance.SetBackButtonMode( new CB_Back( OnClickBack ) );
        RefreshSkillPoint();
    }

    /// <summary>
    /// Hands the flattened history and the session point count to DecreaseSkillTreeData whenever
    /// the screen is disabled. After an apply or reset the history is empty and the count is zero.
    /// It then clears session state and detaches the top menu's back and item-count delegates.
    /// </summary>
    private void OnDisable()
    {
        // Skips all cleanup when the user manager instance is already gone.
        if (BaseManager<UserManager>.Instance == null)
            return;

        if (CHAR_INSTANCE_DATA == null) {
            SELECT_TREE_INDEX = BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex;
            if (CHAR_INSTANCE_DATA == null) return;
        }

        m_listUpgradeData = m_dictUpgradeData.GetListForm();

        BaseManager<UserManager>.Instance.GetSelf().Skill_Tree_Instance.DecreaseSkillTreeData(CHAR_INSTANCE_DATA.UUID, m_listUpgradeData, m_nUsePointCount);

        m_nUsePointCount = 0;

        m_dicRequireItem.Clear();
        m_listUpgradeData.Clear();
        m_dictUpgradeData.Clear();

        UI_TopMenu_EventHandler topMenuEvent = UI_TopMenu_EventHandler.TOP_MENU_EVENT;
        if (topMenuEvent != null) {
            topMenuEvent.BACK_DELEGATE = null;
            topMenuEvent.VIRTUAL_REQUIRE_ITEM_COUNT = null;
            topMenuEvent.Refresh();
        }
    }

    /// <summary>
    /// Returns 0 for a missing item type, because TryGetValue leaves the out value at its default.
    /// </summary>
    private int _GetVirtualRequireItemCount(eItemSubTypeData itemSubType)
    {
        int nCount = 0;

        m_dicRequireItem.TryGetValue(itemSubType, out nCount);

        return nCount;
    }

    /// <summary>
    /// Does nothing when the page index is out of range or the slot is empty. Otherwise it
    /// reapplies the handler, refreshes the page and restores the current selection highlight.
    /// </summary>
    public void RefreshCurrentTabPage()
    {
        if (m_arrTabPage == null)
        {
            return;
        }

        if (m_arrTabPage.Length <= m_nSelectPage)
        {
            return;
        }

        if (m_arrTabPage[m_nSelectPage] == null)
        {
            return;
        }

        m_arrTabPage[m_nSelectPage].EVENT_HANDLER = this;
        m_arrTabPage[m_nSelectPage].Refresh();
        m_arrTabPage[m_nSelectPage].RefreshSelect(m_SelectInstanceInfo);
    }

    /// <summary>
    /// Blanks both labels first, so that a missing character leaves them empty rather than stale.
    /// Total = level + bought points + initial points, and rest = total - used. Example: level 30,
    /// 2 bought, 3 initial and 20 used give total 35 and rest 15. Both show 0 when there is no
    /// point data.
    /// </summary>
    public void RefreshSkillPoint()
    {
        if (m_totalSkillPointLabel != null)
        {
            m_totalSkillPointLabel.text = string.Empty;
        }

        if (m_restSkillPointLabel != null)
        {
            m_restSkillPointLabel.text = string.Empty;
        }

        if (CHAR_INSTANCE_DATA == null) {
            SELECT_TREE_INDEX = BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex;
            if (CHAR_INSTANCE_DATA == null) return;
        }

        SkillTreePointData pointData = BaseManager<UserManager>.Instance.GetSelf().Skill_Tree_Instance.GetSkillTreePointData(CHAR_INSTANCE_DATA.UUID);
        int nTotalSkillPoint = 0;
        int nRestSkillPoint = 0;

        if (pointData != null)
        {
			stCharacterCreateData Createata;
			BaseManager<CharacterCreateManager>.Instance.GetCreateData(SELECT_TREE_INDEX.Value, out Createata);

			nTotalSkillPoint = CHAR_INSTANCE_DATA.LEVEL + BaseManager<UserManager>.Instance.GetSelf().Skill_Tree_Instance.BUY_SKILL_POINT + Createata.INIT_SKILLPOINT;
			nRestSkillPoint = nTotalSkillPoint - pointData.USE_SKILL_POINT;
        }

		if (m_totalSkillPointLabel != null)
		{
			m_totalSkillPointLabel.text = nTotalSkillPoint.ToString();
		}

		if (m_restSkillPointLabel != null)
		{
			m_restSkillPointLabel.text = nRestSkillPoint.ToString();
		}

        // 다운그레이드 락 처리를 위한 체킹
        if (m_MinusButton != null && m_SelectInstanceInfo != null)
        {
            // With no instance the level stays 0, and is_Skill_Degrade_Locked returns true for
            // level 0, so the minus button is disabled for unlearned skills.
            int SKILL_LEVEL = 0;

            if (m_SelectInstanceInfo.SKILL_TREE_INSTANCE != null)
            {
                SKILL_LEVEL = m_SelectInstanceInfo.SKILL_TREE_INSTANCE.SKILL_LEVEL;
            }
            
            if (is_Skill_Degrade_Locked(m_SelectInstanceInfo.SKILL_TREE_TEMPLATE.SKILL_DATA_ID, SKILL_LEVEL))
            {
                m_MinusButton.isEnabled = false;
            }
            else
            {
                m_MinusButton.isEnabled = true;
            }
        }

        // 업그레이드 락 처리
        if (m_upgradeButton != null && m_SelectInstanceInfo != null)
        {
            // Enabled only when every gate in is_Skill_Upgrade_Locked passes, which keeps the
            // button in step with what OnClickUpgrade would accept.
            if (is_Skill_Upgrade_Locked())
            {
                m_upgradeButton.isEnabled = false;
            }
            else
            {
                m_upgradeButton.isEnabled = true;
            }
        }

        if (m_buyButton != null)
        {
            // The buy button is hidden once the number of bought points reaches the template's
            // BUY_MAX_COUNT.
            if (BaseManager<SkillTreeTemplateManager>.Instance.BUY_MAX_COUNT <= BaseManager<UserManager>.Instance.GetSelf().Skill_Tree_Instance.BUY_SKILL_POINT)
            {
                m_buyButton.gameObject.SetActive(false);
            }
            else
            {
                m_buyButton.gameObject.SetActive(true);
            }
        }

        RefreshApplyButton();
    }

    /// <summary>
    /// Hides every page without changing m_nSelectPage or the tab buttons.
    /// </summary>
    private void _DisablePage()
    {
        if (m_arrTabPage == null)
        {
            return;
        }

        for (int i = 0; i < m_arrTabPage.Length; i++)
        {
            if (m_arrTabPage[i] == null)
            {
                continue;
            }

            m_arrTabPage[i].SelfObject.SetActive(false);
        }
    }

    /// <summary>
    /// Shows the bottom-right UI and the skill description, hides the Havana description, and opens
    /// page 2.
    /// </summary>
    public void SelectActive()
    {
        if(m_RightBottomUI != null)
        {
            m_RightBottomUI.SetActive(true);
        }

        if(m_skillTreeDescription != null)
        {
            m_skillTreeDescription.gameObject.SetActive(true);    
        }                             

        if(m_HavanaDescription != null)
        {
            m_HavanaDescription.gameObject.SetActive(false);   
        }               

        _SelectPage( 2 );
    }

    /// <summary>
    /// Same panel layout as SelectActive, but opens page 1.
    /// </summary>
    public void SelectPassive()
    {
        if(m_RightBottomUI != null)
        {
            m_RightBottomUI.SetActive(true);
        }

        if(m_skillTreeDescription != null)
        {
            m_skillTreeDescription.gameObject.SetActive(true);    
        }                             

        if(m_HavanaDescription != null)
        {
            m_HavanaDescription.gameObject.SetActive(false);   
        }           

        _SelectPage(1);
    }

    /// <summary>
    /// The reverse layout: hides the bottom-right UI and the skill description, shows the Havana
    /// description, and opens page 0.
    /// </summary>
    public void SelectCampPassive()
    {
        if(m_RightBottomUI != null)
        {
            m_RightBottomUI.SetActive(false);
        }

        if(m_skillTreeDescription != null)
        {
            m_skillTreeDescription.gameObject.SetActive(false);    
        }                             

        if(m_HavanaDescription != null)
        {
            m_HavanaDescription.gameObject.SetActive(true);   
        }    

        _SelectPage( 0 );
    }

    /// <summary>
    /// An index out of range is ignored, leaving the current page as it was. The chosen page is
    /// reinitialised and refreshed with a null selection, which clears its highlight, while
    /// m_SelectInstanceInfo here is left unchanged. m_nSelectPage must be updated before
    /// HideDisabledButton, which reads it.
    /// </summary>
    public void _SelectPage(int nSelectPage)
    {
        if (m_arrTabPage == null || m_arrTabPage.Length <= nSelectPage)
        {
            return;
        }

        for (int i = 0; i < m_arrTabPage.Length; i++)
        {
            if (m_arrTabPage[i] == null)
            {
                continue;
            }

            if (i == nSelectPage)
            {
                m_arrTabPage[i].SelfObject.SetActive(true);
                m_arrTabPage[i].Init(); // clear on deactive
                m_arrTabPage[i].EVENT_HANDLER = this;
                m_arrTabPage[i].Refresh();
                m_arrTabPage[i].RefreshSelect(null);
            }
            else
            {
                m_arrTabPage[i].SelfObject.SetActive(false);
            }
        }

        m_nSelectPage = nSelectPage;
        HideDisabledButton();
    }

    /// <summary>
    /// Wires the popup buttons by method name, so renaming PopupEvent_Apply or ExitWindow breaks
    /// this popup without a compile error.
    /// </summary>
    public void OnClickBack()
    {
        // 변경점이 있다면
        if (m_dictUpgradeData.Count > 0)
        {
            if (m_prefabBackPopup == null) { return; }
            GameObject applyPopupObject = NGUITools.AddChild(null, m_prefabBackPopup);
            if (applyPopupObject == null) { return; }
            MessageBox_EventHandler ApplyMessageBox = applyPopupObject.GetComponentInChildren<MessageBox_EventHandler>();
            ApplyMessageBox.OKButtonEvent(this, "PopupEvent_Apply", true, eMessageBoxExitMode.OnClickDestroy);
            ApplyMessageBox.CancelButtonEvent(this, "ExitWindow", true, eMessageBoxExitMode.OnClickDestroy);
        }
        else
        {
            // 그렇지 않으면 raw종료
            ExitWindow();
        }
    }
    public void ExitWindow()
    {
        BaseManager<UIManager>.Instance.Next();
    }

    /// <summary>
    /// Opens the buy popup with BuyPointUIInit as its setup callback.
    /// </summary>
    public void OnClickBuy()
    {
        BaseManager<UIManager>.Instance.ShowStackUI(eUIName.Pf_Ui_Hero_Buy_SkillPoint_Popup, eUIPriority.Pf_Ui_Priority_2, BuyPointUIInit);
    }

    public void BuyPointUIInit(GameObject uiObject, object[] paramData) 
    {
        if (uiObject == null) 
        { 
            return; 
        }

        UI_Hero_SkillTree_PointBuy_Popup pointBuy = uiObject.GetComponentInChildren<UI_Hero_SkillTree_PointBuy_Popup>();

        if (pointBuy != null) 
        {
            pointBuy.CB_COMPLETE = this.OnReceivedBuy;
        }
    }

    private void OnReceivedBuy ()
    {
        RefreshSkillPoint ();
    }

    /// <summary>
    /// Runs the same gates as is_Skill_Upgrade_Locked, in the same order, then changes the shared
    /// skill and point data at once. It does not contact the server; the change stays local until
    /// PopupEvent_Apply sends the history.
    /// </summary>
    public void OnClickUpgrade()
    {
        if (CHAR_INSTANCE_DATA == null) {
            SELECT_TREE_INDEX = BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex;
            if (CHAR_INSTANCE_DATA == null) return;
        }

        if (m_SelectInstanceInfo == null)
        {
            return;
        }

       SkillTreeInstance treeInstance = m_SelectInstanceInfo.SKILL_TREE_INSTANCE;
       SkillTreeTemplate treeTemplate = m_SelectInstanceInfo.SKILL_TREE_TEMPLATE;

        if (treeTemplate == null)
        {
            return;
        }

       int nSkillLevel = 0;
       bool isFirstUp = true;

        if (treeInstance != null)
        {
            nSkillLevel = treeInstance.SKILL_LEVEL;
        }

		if ( false == isSkill_Level_not_Max(treeInstance, treeTemplate) )
		{
			return;
		}

		SkillTreePointData pointData = BaseManager<UserManager>.Instance.GetSelf().Skill_Tree_Instance.GetSkillTreePointData(CHAR_INSTANCE_DATA.UUID);

		if (false == isSkill_Point_Enough(pointData))
		{
			return;
		}

		stSkillTreeTemplateData	templateData;
		// The row for the current level holds the requirements of the next step, so a first
		// upgrade reads row 0. OnClickDegrade reads one row lower.
		treeTemplate.GetSkillTreeTemplateData(nSkillLevel, out templateData);

        if (treeInstance != null)
        {
            isFirstUp = false;
        }

        if (false == isParentSkill_Satisfied(CHAR_INSTANCE_DATA, treeTemplate, templateData)) { return; }

        if (false == isCondition_Satisfied(templateData)) { return; }

        Dictionary<eItemSubTypeData, int> ConsumeItem = new Dictionary<eItemSubTypeData, int>();

        // No instance means the skill is unlearned, so AddSkillTreeData creates it. Otherwise the
        // instance is fetched again from the user data and its level is raised by one.
        if (isFirstUp)
        {
            BaseManager<UserManager>.Instance.GetSelf().Skill_Tree_Instance.AddSkillTreeData(CHAR_INSTANCE_DATA.UUID, treeTemplate.SKILL_DATA_ID);
        }
        else
        {
            treeInstance = BaseManager<UserManager>.Instance.GetSelf().Skill_Tree_Instance.GetSkillTreeData(CHAR_INSTANCE_DATA.UUID, treeTemplate.SKILL_DATA_ID);

            if (treeInstance != null)
            {
                treeInstance.SKILL_LEVEL = treeInstance.SKILL_LEVEL + 1;
            }
        }

        if (pointData != null)
        {
            // The shared point data is raised directly, which is why the following
            // RefreshSkillPoint shows fewer remaining points.
            pointData.USE_SKILL_POINT = pointData.USE_SKILL_POINT + 1;
        }

        m_nUsePointCount = m_nUsePointCount + 1;

        m_dictUpgradeData.Add(treeTemplate.SKILL_DATA_ID, ConsumeItem);

        // Records the child's need for its parent. Example: child 205 needing parent 101 at level
        // 3 sets m_dicSkillLock[101][205] = 3, which then blocks degrading 101 while it is at
        // level 3. A later upgrade overwrites the entry with the newer step's required level.
        if (treeTemplate.PARENT_SKILL_DATA_ID != 0 && templateData.CON_PARENT_TREE_DATA_LEVEL != 0)
        {
            if (m_dicSkillLock == null)
            {
                m_dicSkillLock = new Dictionary<int, Dictionary<int, int>>();
            }

            if (!m_dicSkillLock.ContainsKey(treeTemplate.PARENT_SKILL_DATA_ID))
            {
                Dictionary<int, int> newDict = new Dictionary<int, int>();
                newDict.Add(treeTemplate.SKILL_DATA_ID, templateData.CON_PARENT_TREE_DATA_LEVEL);
                m_dicSkillLock.Add(treeTemplate.PARENT_SKILL_DATA_ID, newDict);
            } else {
                Dictionary<int, int> dicInside = m_dicSkillLock[treeTemplate.PARENT_SKILL_DATA_ID];
                if (dicInside.ContainsKey(treeTemplate.SKILL_DATA_ID))
                {
                    dicInside[treeTemplate.SKILL_DATA_ID] = templateData.CON_PARENT_TREE_DATA_LEVEL;
                }
                else
                {
                    dicInside.Add(treeTemplate.SKILL_DATA_ID, templateData.CON_PARENT_TREE_DATA_LEVEL);
                }
            }
        }

        // Points are refreshed first so the button states match the new level, then the page, then
        // the top menu's item-count delegate.
        RefreshSkillPoint();
        
        if (m_arrTabPage != null && m_arrTabPage.Length > m_nSelectPage && m_arrTabPage[m_nSelectPage] != null)
        {
            m_arrTabPage[m_nSelectPage].EVENT_HANDLER = this;
            m_arrTabPage[m_nSelectPage].Refresh();
            m_arrTabPage[m_nSelectPage].RefreshSelect(m_SelectInstanceInfo);
        }

        UI_TopMenu_EventHandler topMenuEvent = UI_TopMenu_EventHandler.TOP_MENU_EVENT;
        if (topMenuEvent != null)
        {
            topMenuEvent.VIRTUAL_REQUIRE_ITEM_COUNT = new VirtualRequireItemCount(_GetVirtualRequireItemCount);
            topMenuEvent.Refresh();
        }

        if (m_prefabSkillUpEffect != null && m_transformSkillUpPosition != null)
        {
            GameObject skillUpEffect = Instantiate<GameObject>(m_prefabSkillUpEffect);
            if (skillUpEffect != null)
            {
                // Passing false keeps the effect's local transform, so it appears relative to the
                // anchor.
                skillUpEffect.transform.SetParent(m_transformSkillUpPosition, false);
            }
        }

        HavanaSound.PlaySoundEvent("UI_Sound", UI_Sound_KeyName.Character_Hero_Skill_Up.ToString()); //MSC14593323
    }

    /// <summary>
    /// Only skills with history can be lowered. The gates check the parent requirement, the lock
    /// table and the conditions of the step being undone, and the method then reverses what
    /// OnClickUpgrade changed.
    /// </summary>
    public void OnClickDegrade()
    {
        if (CHAR_INSTANCE_DATA == null) {
            SELECT_TREE_INDEX = BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex;
            if (CHAR_INSTANCE_DATA == null) return;
        }

        if (m_SelectInstanceInfo == null)
        {
            return;
        }

        SkillTreeInstance treeInstance = m_SelectInstanceInfo.SKILL_TREE_INSTANCE;
        SkillTreeTemplate treeTemplate = m_SelectInstanceInfo.SKILL_TREE_TEMPLATE;

        if (treeTemplate == null)
        {
            return;
        }

        int nSkillLevel = 0;

        if (treeInstance != null)
        {
            nSkillLevel = treeInstance.SKILL_LEVEL;
        }

        // check history
        if (!m_dictUpgradeData.wasModified(treeTemplate.SKILL_DATA_ID))
        {
            // no modified
            return;
        }

        SkillTreePointData pointData = BaseManager<UserManager>.Instance.GetSelf().Skill_Tree_Instance.GetSkillTreePointData(CHAR_INSTANCE_DATA.UUID);

        stSkillTreeTemplateData templateData;
        // The row read is the one for the level below the current one, meaning the requirements
        // of the step being undone, not of the next step.
        treeTemplate.GetSkillTreeTemplateData(nSkillLevel > 0 ? nSkillLevel - 1 : 0, out templateData);

        // If the parent is now below the level the undone step required, the degrade is silently
        // refused.
        if (treeTemplate.PARENT_SKILL_DATA_ID != 0 && templateData.CON_PARENT_TREE_DATA_LEVEL != 0)
        {
            SkillTreeInstance parentInstance = BaseManager<UserManager>.Instance.GetSelf().Skill_Tree_Instance.GetSkillTreeData(CHAR_INSTANCE_DATA.UUID, treeTemplate.PARENT_SKILL_DATA_ID);

            if (parentInstance == null || parentInstance.SKILL_LEVEL < templateData.CON_PARENT_TREE_DATA_LEVEL)
            {
                return;
            }
        }

        // 레벨 락 체크
        if (is_Skill_Degrade_Locked(treeTemplate.SKILL_DATA_ID, nSkillLevel))
        {
            _On_Hit_Invalid_Degrade();
            return;
        }

        if (templateData.ARR_REQUIRE_CONDITION != null && templateData.ARR_REQUIRE_CONDITION.Length > 0)
        {
            for (int i = 0; i < templateData.ARR_REQUIRE_CONDITION.Length; ++i)
            {
                if (!BaseManager<ConditionManager>.Instance.CheckCondition(templateData.ARR_REQUIRE_CONDITION[i]))
                {
                    return;
                }
            }
        }

        // GetLastOf cannot throw here, because wasModified was checked above. Item types not
        // already in m_dicRequireItem are skipped.
        Dictionary<eItemSubTypeData, int> ConsumeItem = m_dictUpgradeData.GetLastOf(treeTemplate.SKILL_DATA_ID);

        foreach(var item in ConsumeItem)
        {
            if (m_dicRequireItem.ContainsKey(item.Key))
            {
                m_dicRequireItem[item.Key] -= item.Value;
            }
        }

        treeInstance = BaseManager<UserManager>.Instance.GetSelf().Skill_Tree_Instance.GetSkillTreeData(CHAR_INSTANCE_DATA.UUID, treeTemplate.SKILL_DATA_ID);

        if (treeInstance != null)
        {
            treeInstance.SKILL_LEVEL = treeInstance.SKILL_LEVEL - 1;
            // Reaching level 0 removes the instance from the character's list, matching the
            // no-instance state that OnClickUpgrade treats as a first upgrade.
            if (treeInstance.SKILL_LEVEL == 0)
            {
                List<SkillTreeInstance> treeInstanceList = BaseManager<UserManager>.Instance.GetSelf().Skill_Tree_Instance.GetSkillTreeDatas(CHAR_INSTANCE_DATA.UUID);
                if (treeInstanceList != null)
                {
                    treeInstanceList.Remove(treeInstance);
                }
            }
        }

        if (pointData != null)
        {
            pointData.USE_SKILL_POINT = pointData.USE_SKILL_POINT - 1;
        }

        m_nUsePointCount = m_nUsePointCount - 1;

        // Pops one history entry. When the last one goes, the skill is no longer counted as
        // modified.
        m_dictUpgradeData.Delete(treeTemplate.SKILL_DATA_ID);

        // The child's lock entry is dropped only when the skill falls to level 0. At higher levels
        // it keeps the required level from its latest upgrade. The parent key is removed once no
        // children remain.
        if (treeInstance == null || treeInstance.SKILL_LEVEL == 0) 
        {
            if (m_dicSkillLock != null && m_dicSkillLock.ContainsKey (treeTemplate.PARENT_SKILL_DATA_ID))
			{
				var dicInside = m_dicSkillLock[treeTemplate.PARENT_SKILL_DATA_ID];
				if (dicInside != null) 
				{
					if (dicInside.ContainsKey (treeTemplate.SKILL_DATA_ID))
					{
						dicInside.Remove (treeTemplate.SKILL_DATA_ID);
					}
					if (dicInside.Count == 0)
					{
						m_dicSkillLock.Remove (treeTemplate.PARENT_SKILL_DATA_ID);
					}
				}	
			}
        }

        RefreshSkillPoint();

        if (m_arrTabPage != null && m_arrTabPage.Length > m_nSelectPage && m_arrTabPage[m_nSelectPage] != null)
        {
            m_arrTabPage[m_nSelectPage].EVENT_HANDLER = this;
            m_arrTabPage[m_nSelectPage].Refresh();
            m_arrTabPage[m_nSelectPage].RefreshSelect(m_SelectInstanceInfo);
        }

        UI_TopMenu_EventHandler topMenuEvent = UI_TopMenu_EventHandler.TOP_MENU_EVENT;
        if (topMenuEvent != null)
        {
            topMenuEvent.VIRTUAL_REQUIRE_ITEM_COUNT = new VirtualRequireItemCount(_GetVirtualRequireItemCount);
            topMenuEvent.Refresh();
        }

        if (m_prefabSkillUpEffect != null && m_transformSkillUpPosition != null)
        {
            // The upgrade effect prefab is reused for the level-down effect.
            GameObject skillDownEffect = Instantiate<GameObject>(m_prefabSkillUpEffect);
            if (skillDownEffect != null)
            {
                skillDownEffect.transform.SetParent(m_transformSkillUpPosition, false);
            }
        }

        HavanaSound.PlaySoundEvent("UI_Sound", UI_Sound_KeyName.Character_Hero_Skill_Down.ToString()); // MSC14593324
    }

    /// <summary>
    /// Swaps the active and disabled Apply visuals based on whether any skill has pending history.
    /// </summary>
    public void RefreshApplyButton()
    {
        if (m_dictUpgradeData.Count > 0)
        {
            if (m_ActiveApply != null)
            {
                m_ActiveApply.SetActive(true);
            }

            if (m_DisableApply != null)
            {
                m_DisableApply.SetActive(false);
            }
        }
        else
        {
            if (m_ActiveApply != null)
            {
                m_ActiveApply.SetActive(false);
            }

            if (m_DisableApply != null)
            {
                m_DisableApply.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Only the OK button is wired, by method name. With no pending changes, a transient message is
    /// shown instead.
    /// </summary>
    public void OnClickApply()
    {
        if (m_dictUpgradeData.Count > 0)
        {
            if (m_prefabApplyPopup == null) { return; }
            GameObject applyPopupObject = NGUITools.AddChild(null, m_prefabApplyPopup);
            if (applyPopupObject == null) { return; }
            MessageBox_EventHandler ApplyMessageBox = applyPopupObject.GetComponentInChildren<MessageBox_EventHandler>();
            ApplyMessageBox.OKButtonEvent(this, "PopupEvent_Apply", true, eMessageBoxExitMode.OnClickDestroy);
        }
        else
        {
            string strMessage = HavanaString.GetCommonString(eHavanaStringKey.STRING_KEY_HERO_SKILL_NOTHING_CHANGED);
            BaseManager<UIManager>.Instance.ShowVolatilePopup(strMessage);
        }
    }

    /// <summary>
    /// The history is kept until the server reply arrives, since only _OnReceivedSkillTreeApply
    /// clears it.
    /// </summary>
    public void PopupEvent_Apply()
    {
        if (CHAR_INSTANCE_DATA == null) {
            SELECT_TREE_INDEX = BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex;
            if (CHAR_INSTANCE_DATA == null) return;
        }

        m_listUpgradeData = m_dictUpgradeData.GetListForm();

        BaseManager<NetworkManager>.Instance.SendSkillTreeApply(CHAR_INSTANCE_DATA.UUID, m_listUpgradeData, _OnReceivedSkillTreeApply);
    }

    /// <summary>
    /// Clearing the history and lock table here means levels that were just applied can no longer
    /// be degraded. The passive grow template is then recomputed for the character.
    /// </summary>
    private void _OnReceivedSkillTreeApply(object objectData)
    {
        m_listUpgradeData.Clear();
        m_dictUpgradeData.Clear();
        m_nUsePointCount = 0;
        m_dicRequireItem.Clear();
        m_dicSkillLock.Clear();

        UI_TopMenu_EventHandler topMenuEvent = UI_TopMenu_EventHandler.TOP_MENU_EVENT;
        if (topMenuEvent != null)
        {
            topMenuEvent.VIRTUAL_REQUIRE_ITEM_COUNT = new VirtualRequireItemCount(_GetVirtualRequireItemCount);
            topMenuEvent.Refresh();
        }

        RefreshSkillPoint();

        if (m_arrTabPage != null && m_arrTabPage.Length > m_nSelectPage && m_arrTabPage[m_nSelectPage] != null)
        {
            m_arrTabPage[m_nSelectPage].EVENT_HANDLER = this;
            m_arrTabPage[m_nSelectPage].Refresh();
            m_arrTabPage[m_nSelectPage].RefreshSelect(m_SelectInstanceInfo);
        }


        if (CHAR_INSTANCE_DATA != null)
        {
            CHAR_INSTANCE_DATA.FACTOR_TABLE.SetMainCharacterViewPassiveGrowTemplate(CHAR_INSTANCE_DATA);
        }

        HavanaSound.PlaySoundEvent("UI_Sound", UI_Sound_KeyName.Character_Hero_Skill_Save.ToString()); // MSC14593321
    }

    /// <summary>
    /// Reset is disabled when the committed points (used minus session points) are zero. Example:
    /// 20 used with 5 from this session leaves 15 committed, so reset stays allowed.
    /// </summary>
    public void OnClickInit()
    {
        if (m_resetPopup == null) { return; }
        GameObject popupObject = BaseManager<PopupManager>.Instance.MakePopupObject(m_resetPopup);
        if (popupObject == null) { return; }

        SkillTreePointData pointData = BaseManager<UserManager>.Instance.GetSelf().Skill_Tree_Instance.GetSkillTreePointData(CHAR_INSTANCE_DATA.UUID);

        UI_Hero_SkillTree_Reset_Popup resetPopup = popupObject.GetComponentInChildren<UI_Hero_SkillTree_Reset_Popup>();
        if (resetPopup != null)
        {
            resetPopup.CB_COMPLETE = this.OnRecvSkillInit;

            if (pointData == null || pointData.USE_SKILL_POINT - m_nUsePointCount == 0)
            {
                resetPopup.IsAbleReset = false;
            }
        }
    }

    /// <summary>
    /// Wipes the character's tree data, then all session state, then refreshes the top menu, grow
    /// template, points and page in that order.
    /// </summary>
    private void OnRecvSkillInit()
    {
        if (CHAR_INSTANCE_DATA == null) {
            SELECT_TREE_INDEX = BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex;
            if (CHAR_INSTANCE_DATA == null) return;
        }

        BaseManager<UserManager>.Instance.GetSelf().Skill_Tree_Instance.ClearSkillTreeData(CHAR_INSTANCE_DATA.UUID);
        m_listUpgradeData.Clear();
        m_dictUpgradeData.Clear();
        m_nUsePointCount = 0;
        m_dicRequireItem.Clear();
        m_dicSkillLock.Clear();

        UI_TopMenu_EventHandler topMenuEvent = UI_TopMenu_EventHandler.TOP_MENU_EVENT;
        if (topMenuEvent != null)
        {
            topMenuEvent.VIRTUAL_REQUIRE_ITEM_COUNT = new VirtualRequireItemCount(_GetVirtualRequireItemCount);
            topMenuEvent.Refresh();
        }

        if (CHAR_INSTANCE_DATA != null)
        {
            CHAR_INSTANCE_DATA.FACTOR_TABLE.SetMainCharacterViewPassiveGrowTemplate(CHAR_INSTANCE_DATA);   
        }

        RefreshSkillPoint();
        RefreshCurrentTabPage();

        // 스킬초기화시 사운드
        HavanaSound.PlaySoundEvent("UI_Sound", UI_Sound_KeyName.System_Success.ToString());
    }

    /// <summary>
    /// RefreshSkillPoint recomputes whether the minus and upgrade buttons are enabled for the newly
    /// selected skill.
    /// </summary>
    public void SelectSkillInstance(UI_Hero_SkillTree_InstanceInfo skillTreeInstanceInfo)
    {
        m_SelectInstanceInfo = skillTreeInstanceInfo;

        if (m_skillTreeDescription != null)
        {
            m_skillTreeDescription.SKILL_TREE_INSTANCE_INFO = skillTreeInstanceInfo;
        }

        RefreshSkillPoint();
    }

    private void _On_Hit_Invalid_Degrade()
    {
    }

    /// <summary>
    /// Locked when the level is 0, when the skill has no history this session, or when a child's
    /// required level equals the current level. Example: with m_dicSkillLock[101] = {205: 3}, skill
    /// 101 at level 3 is locked, but at level 4 it may drop to 3. A null inner map counts as
    /// unlocked.
    /// </summary>
    public bool is_Skill_Degrade_Locked(int skill_id, int cur_level)
    {
        if (cur_level == 0) { return true; }
        if (!m_dictUpgradeData.wasModified(skill_id)) { return true; }

        if (m_dicSkillLock != null && m_dicSkillLock.ContainsKey (skill_id))
		{
			var dicInside = m_dicSkillLock[skill_id];
			if (dicInside == null) return false;

			foreach (var inItem in dicInside)
			{
				if (inItem.Value == cur_level)
				{
					return true;
				}
			}
		}
        return false;
    }

	/// <summary>
	/// Strictly greater: total 35 with 35 used returns false. A null pointData also returns false.
	/// </summary>
	protected bool isSkill_Point_Enough(SkillTreePointData pointData)
	{
		if (pointData != null)
		{
			stCharacterCreateData Createata;
			BaseManager<CharacterCreateManager>.Instance.GetCreateData(SELECT_TREE_INDEX.Value, out Createata);

			if (CHAR_INSTANCE_DATA.LEVEL + BaseManager<UserManager>.Instance.GetSelf().Skill_Tree_Instance.BUY_SKILL_POINT + Createata.INIT_SKILLPOINT > pointData.USE_SKILL_POINT)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Compares for equality with MAX_LEVEL. A missing instance counts as level 0, and a null
	/// template counts as maxed.
	/// </summary>
	protected bool isSkill_Level_not_Max (SkillTreeInstance treeInstance, SkillTreeTemplate treeTemplate)
	{
		if (treeTemplate == null) {
			return false;
		}
		
		int nSkillLevel = 0;
		if (treeInstance != null)
		{
			nSkillLevel = treeInstance.SKILL_LEVEL;
		}
		
		if (treeTemplate.MAX_LEVEL == nSkillLevel)
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// Checked only when the template names a parent and the row requires a nonzero parent level. A
	/// parent with no instance fails the check.
	/// </summary>
	public static bool isParentSkill_Satisfied (CharacterInstanceData charData, SkillTreeTemplate treeTemplate, stSkillTreeTemplateData treeTemplateData)
	{
		if (charData == null) {
			return false;
		}
		if (treeTemplate.PARENT_SKILL_DATA_ID != 0 && treeTemplateData.CON_PARENT_TREE_DATA_LEVEL != 0)
		{
			SkillTreeInstance parentInstance = BaseManager<UserManager>.Instance.GetSelf().Skill_Tree_Instance.GetSkillTreeData(charData.UUID, treeTemplate.PARENT_SKILL_DATA_ID);
			
			if (parentInstance == null || parentInstance.SKILL_LEVEL < treeTemplateData.CON_PARENT_TREE_DATA_LEVEL)
			{
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// Every listed condition must pass; a null or empty list passes.
	/// </summary>
	public static bool isCondition_Satisfied (stSkillTreeTemplateData treeTemplateData)
	{
		if (treeTemplateData.ARR_REQUIRE_CONDITION != null && treeTemplateData.ARR_REQUIRE_CONDITION.Length > 0)
		{
			for (int i = 0; i < treeTemplateData.ARR_REQUIRE_CONDITION.Length; ++i)
			{
				if (!BaseManager<ConditionManager>.Instance.CheckCondition(treeTemplateData.ARR_REQUIRE_CONDITION[i]))
				{
					return false;
				}
			}
		}

		return true;
	}

	/// <summary>
	/// Mirrors the gates of OnClickUpgrade and returns true at the first one that fails, so the
	/// button state and the click result agree.
	/// </summary>
	public bool is_Skill_Upgrade_Locked ()
	{
		if (CHAR_INSTANCE_DATA == null) {
			SELECT_TREE_INDEX = BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex;
			if (CHAR_INSTANCE_DATA == null) return true;
		}
		
		if (m_SelectInstanceInfo == null)
		{
			return true;
		}
		
		SkillTreeInstance treeInstance = m_SelectInstanceInfo.SKILL_TREE_INSTANCE;
		SkillTreeTemplate treeTemplate = m_SelectInstanceInfo.SKILL_TREE_TEMPLATE;
		
		if (treeTemplate == null)
		{
			return true;
		}

		if (false == isSkill_Level_not_Max(treeInstance, treeTemplate) )
		{
			return true;
		}
		
		SkillTreePointData pointData = BaseManager<UserManager>.Instance.GetSelf().Skill_Tree_Instance.GetSkillTreePointData(CHAR_INSTANCE_DATA.UUID);
		
		if (false == isSkill_Point_Enough(pointData))
		{
			return true;
		}
		
		int nSkillLevel = 0;
		if (treeInstance != null)
		{
			nSkillLevel = treeInstance.SKILL_LEVEL;
		}

		stSkillTreeTemplateData	templateData;
		treeTemplate.GetSkillTreeTemplateData(nSkillLevel, out templateData);

		if (false == isParentSkill_Satisfied(CHAR_INSTANCE_DATA, treeTemplate, templateData))
		{
			return true;
		}
		if (false == isCondition_Satisfied (templateData))
		{
			return true;
		}

		return false;
	}

    /// <summary>
    /// Shows every tab cover, then hides only the one at the selected page. If the array is shorter
    /// than the index, every cover stays shown.
    /// </summary>
    public void HideDisabledButton()
    {
        if (m_DisableTabButtons == null)
        {
            return;
        }

        for (int i = 0; i < m_DisableTabButtons.Length; ++i)
        {
            m_DisableTabButtons[i].SetActive(true);
        }

        if (m_DisableTabButtons.Length <= m_nSelectPage)
        {
            return;
        }

        m_DisableTabButtons[m_nSelectPage].SetActive(false);
    }
}
