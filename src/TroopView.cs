/*
 * Shows the roster of heroes as a selectable grid and keeps the selection in step with
 * TroopManager, whose CHARACTER_INST_DATA, IS_REAL_MASTER, TROOP_TAB and TROOP_VIEW_FIRST act as
 * shared state. OnEnable registers the view, switches to one column and calls ReloadMasterList.
 * ReloadMasterList gathers owned characters plus unowned placeholders, then _Refresh sorts,
 * filters by property and fills the grid. A click flows through ClickChar, ForceClickChar and
 * ChangeChar: these swap the current character, reopen the remembered tab and scroll the grid to
 * the chosen item. Red dots on the list icons and the tabs come from TroopManager's growth checks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// Grid fields such as m_Grid, m_MasterGridItem, m_listMasterInstaceData, m_SortTitleLabel and
/// m_eSortType are not declared here, so they come from BaseMasterList_EventHandler, as does the
/// fallback sort in base._SortComparer.
/// </summary>
public class TroopView : BaseMasterList_EventHandler
{
    [SerializeField]
    private UILabel m_labelName;
    [SerializeField]
    private UILabel m_labelLvl;
    [SerializeField]
    private UISprite m_StarsSprite;
    [SerializeField]
    private UISprite m_GuardianPlanetSprite;
    [SerializeField]
    private UILabel m_GuardianName;
    [SerializeField]
    private UISprite m_RaritySprite;

    /// <summary>
    /// Found on first use by TROOP_DETAIL_BASE_WINDOW, which searches up the parent hierarchy.
    /// </summary>
    private TroopDetail_BasePanel_EventHandler m_baseWindow;
    /// <summary>
    /// Filled once by LIST_STAT_NODES; while it stays empty, every access searches the children
    /// again.
    /// </summary>
    private List<StatNode> m_listStatNodes = new List<StatNode>();
    [SerializeField]
    private UI_Hero_CharInfo_EventHandler m_charInfoEventHandler;

    // [시작시 기본 세팅 탭 번호]
    private int m_selectedType;

    [SerializeField]
    private GameObject m_FoldButton;
    [SerializeField]
    private UILabel m_FoldButtonLabel;
    [SerializeField]
    private GameObject m_SpreadButton;
    [SerializeField]
    private GameObject m_Spread_Total_On;
    [SerializeField]
    private GameObject m_Spread_Total_Off;
    [SerializeField]
    private GameObject m_Spread_Fire_On;
    [SerializeField]
    private GameObject m_Spread_Water_On;
    [SerializeField]
    private GameObject m_Spread_Nature_On;
    [SerializeField]
    private GameObject m_Spread_Fire_Off;
    [SerializeField]
    private GameObject m_Spread_Water_Off;
    [SerializeField]
    private GameObject m_Spread_Nature_Off;

    [SerializeField]
    private TweenTransform m_Tween;
    [SerializeField]
    private Troop_VirtualController m_VirtualController;

    [SerializeField]
    private TroopTab m_TroopTab;
    /// <summary>
    /// Taken lazily from TroopManager through TROOP_TAB and used to open and close tabs in
    /// ChangeChar. The serialized m_TroopTab is used only for the tab red dots.
    /// </summary>
    private TroopTab m_tabs;

    const string TOTAL_KEY = "STRING_UI_CHA_CATEGORY_TEXT_ALL";
    /// <summary>
    /// The grid item shown as selected. _Refresh, ForceClickChar and EndTween set or read it.
    /// UpdateTroopTabDot reads its data without a null check, so it must be set before that method
    /// runs while m_TroopTab is assigned.
    /// </summary>
    private DeckSetting_MasterGridItem_EventHandler m_CurrentSelectGridItem;

    private bool isOnTween = false;
    private bool isFirst = false;

    [SerializeField]
    private UIScrollView m_ScrollView;
    /// <summary>
    /// Offsets in the single-column scroll formula of _SetDragAmount, amount = (index +
    /// fixAmountControll) / (count + dragAmountControll); with 10 items and index 3 this gives 3 /
    /// 6 = 0.5.
    /// </summary>
    private int dragAmountControll = -4;
    private int fixAmountControll = 0;

    #region Etc...
    [Header("[Etc...]")]
    [SerializeField]
    private UIToggle detailInfoToggle;
    [SerializeField]
    private TweenPosition detailInfoTweenPosion1;
    [SerializeField]
    private TweenPosition detailInfoTweenPosion2;
    [SerializeField]
    private GameObject m_UpButton;
    [SerializeField]
    private GameObject m_DownButton;
    private bool bFoldOpen;
    #endregion

    /// <summary>
    /// Starts as every index returned by GetImplementedMaster; ReloadMasterList removes owned ones,
    /// and each index left over gets a placeholder instance.
    /// </summary>
    private List<int> m_NonHavingMasterIdx = new List<int>();

    /// <summary>
    /// Handlers in the order they were pushed into the grid, with the tutorial item at the front
    /// when it applies. Scroll positioning and red-dot updates look items up here.
    /// </summary>
    private List<DeckSetting_MasterGridItem_EventHandler> m_HandlerList = new List<DeckSetting_MasterGridItem_EventHandler>();
    /// <summary>
    /// Cached after the first lookup; if TroopManager has no tab script yet, it is looked up again
    /// on the next access.
    /// </summary>
    public TroopTab TROOP_TAB
    {
        get
        {
            if (m_tabs == null)
            {
                m_tabs = BaseManager<TroopManager>.Instance.TroopTabScript;
            }

            return m_tabs;
        }
    }
    public List<StatNode> LIST_STAT_NODES
    {
        get
        {
            if (m_listStatNodes.Count == 0)
            {
                StatNode[] nodes = gameObject.GetComponentsInChildren<StatNode>();

                for (int i = 0; i < nodes.Length; ++i)
                {
                    m_listStatNodes.Add(nodes[i]);
                }
            }
            return m_listStatNodes;
        }
    }

    public TroopDetail_BasePanel_EventHandler TROOP_DETAIL_BASE_WINDOW
    {
        get
        {
            if (m_baseWindow == null)
            {
                m_baseWindow = gameObject.GetComponentInParent<TroopDetail_BasePanel_EventHandler>();
            }

            return m_baseWindow;
        }
    }
    protected override void Awake()
    {
        base.Awake();
    }

    /// <summary>
    /// Cycles the property filter 0 → 1 → 2 → 3 → 0; 0 shows all. TROOP_VIEW_FIRST is not set here,
    /// so _Refresh moves the selection to the first visible item.
    /// </summary>
    public void OnClickFoldButton()
    {
        m_selectedType = (m_selectedType + 1) % 4;
        _Refresh();
    }

    /// <summary>
    /// Plays the tween backwards and switches to one item per line. The grid is emptied here, and
    /// EndTween rebuilds it through _Refresh.
    /// </summary>
    public void StartFold()
    {
        if (isOnTween == true)
        {
            return;
        }

        if (m_Tween == null)
        {
            return;
        }

        m_Tween.PlayReverse();
        _SetFoldView();

        m_Grid.ClearData();
        m_Grid.maxPerLine = 1;
    }

    /// <summary>
    /// The mirror of StartFold: plays the tween forward and lays the grid out five per line.
    /// </summary>
    public void StartSpread()
    {
        if (isOnTween == true)
        {
            return;
        }

        if (m_Tween == null)
        {
            return;
        }

        m_Tween.PlayForward();
        _SetSpreadView();

        m_Grid.ClearData();
        m_Grid.maxPerLine = 5;
    }

    public void EndTween()
    {
        isOnTween = false;

        // Setting TROOP_VIEW_FIRST makes _Refresh keep the item that matches the current character
        // rather than jump to the first one. Afterwards the scroll view is reset and moved to that
        // item under the new layout.
        BaseManager<TroopManager>.Instance.TROOP_VIEW_FIRST = true;
        _Refresh();

        if (m_CurrentSelectGridItem != null)
        {
            m_ScrollView.ResetPosition();
            m_Grid.Reposition();
            _SetDragAmount(m_CurrentSelectGridItem);
        }
    }

    void _SetFoldView()
    {
        if (m_FoldButton != null)
        {
            m_FoldButton.SetActive(true);
        }

        if (m_SpreadButton != null)
        {
            m_SpreadButton.SetActive(false);
        }
    }

    void _SetSpreadView()
    {
        if (m_FoldButton != null)
        {
            m_FoldButton.SetActive(false);
        }

        if (m_SpreadButton != null)
        {
            m_SpreadButton.SetActive(true);
        }
    }

    public void ReloadMasterList()
    {
        // Rebuilt from scratch on each call, so placeholders made by an earlier call are dropped
        // and fresh ones with new uids are created below.
        m_listMasterInstaceData.Clear();

        UserManager user_mgr = BaseManager<UserManager>.Instance;
        CharTreeManager char_tree_mgr = BaseManager<CharTreeManager>.Instance;

        m_NonHavingMasterIdx = BaseManager<CharacterManager>.Instance.GetImplementedMaster();

        List<CharacterInstanceData> subCharList = user_mgr.GetSelf().Character_Instance.GetSubCharacterList(false);
        for (int i = 0; i < subCharList.Count; ++i)
        {
            CharacterInstanceData data = subCharList[i];

            if (data == null)
                continue;

            // The index is removed before the category check, so a category 3 character is neither
            // listed nor given a placeholder.
            m_NonHavingMasterIdx.Remove(data.TreeIndex);

            // 캐릭터에서 마스터가 INST_DATA 포함 순서로 옴
            if (data.CharacterTemplate.GetInteger(eCharacterTemplateDataType.TYPE_CATEGORY) == 3)    // (0.마스터 / 1.서브 / 2.가디언 / 3.아바타) 마스터 -> 리스트에서 제거, 출력x
                continue;

            m_listMasterInstaceData.Add(data);
        }

        // Heroes not yet owned get a placeholder instance with a fresh random uid, level 1 and
        // their initial rank, so they can be listed and previewed like owned ones; it is built
        // without being stored, so the player does not own it (IsHaving).
        for (int i = 0; i < m_NonHavingMasterIdx.Count; ++i)
        {
            Guid uid_temp = Guid.NewGuid();
            int rank = char_tree_mgr.GetInitialRank(m_NonHavingMasterIdx[i]);
            CharacterInstanceData data = user_mgr.GetSelf().Character_Instance.AddCharacterData(uid_temp.ToString(), m_NonHavingMasterIdx[i], 1, 0, rank, null, false);
            m_listMasterInstaceData.Add(data);
        }

        // The grid is built before RefreshView so that UpdateTroopTabDot, called from it, can read
        // the newly matched selection.
        _Refresh();
        RefreshView();

        // Re-clicking makes CHARACTER_INST_DATA the instance held by the rebuilt item (for an
        // unowned hero, the new placeholder). ForceClickChar returns early if the dummy character
        // is missing or still updating.
        if (m_CurrentSelectGridItem != null)
        {
            ForceClickChar(m_CurrentSelectGridItem);
        }
    }

    protected override void OnEnable()
    {
        if (BaseManager<ShortCutManager>.Instance.RETURN_COMPLETE == true)
        {
            isFirst = true;
        }

        // Registers this view with TroopManager and starts every opening in the folded, one-column
        // layout before the list is loaded.
        BaseManager<TroopManager>.Instance.TROOP_VIEW = this;
        _SetFoldView();

        m_Grid.ClearData();
        m_Grid.maxPerLine = 1;

        ReloadMasterList();
    }

    public void RefreshView()
    {
        // Without a current character nothing is refreshed, including the detail view and the tab
        // dots.
        if (BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA == null)
        {
            return;
        }

        if (BaseManager<TroopManager>.Instance.TROOP_DETAIL_VIEW != null)
        {
            BaseManager<TroopManager>.Instance.TROOP_DETAIL_VIEW.Refresh();
        }

        string strName = BaseManager<StringTable>.Instance.GetString(BaseManager<CharacterManager>.Instance.GetCharacterInfo(BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.CharacterTemplate, eCharacterInfoDataType.NAME));
        if (m_labelName != null)
        {
            m_labelName.text = strName;
        }

        if (m_StarsSprite != null)
        {
            // The sprite name is built from the rank, so rank 3 selects
            // "Ui_All_MasterStarGrade_3".
            m_StarsSprite.spriteName = "Ui_All_MasterStarGrade_" + BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.Rank.ToString();
        }

        UpdateTroopTabDot();
        Refresh_CharInfo();
    }

    /// <summary>
    /// Asks each child StatNode to redraw; nodes are found once by LIST_STAT_NODES.
    /// </summary>
    public void RefreshStats()
    {
        if (LIST_STAT_NODES.Count == 0)
        {
            return;
        }

        for (int i = 0; i < LIST_STAT_NODES.Count; ++i)
        {
            LIST_STAT_NODES[i].RefreshStat();
        }
    }

    public void Refresh_CharInfo()
    {
        if (m_charInfoEventHandler != null)
        {
            // The char-info panel is pointed at the current character before its Refresh, so it
            // never redraws stale data.
            m_charInfoEventHandler.INSTANCE_DATA = BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA;
            m_charInfoEventHandler.Refresh();
        }

        RefreshGuardianInfo();
    }

    private void RefreshGuardianInfo()
    {
        if (BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA == null)
        {
            return;
        }

        var templateBase = BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.CharacterTemplate;
        if (templateBase == null)
        {
            return;
        }

        // The planet and rarity enum names are used as lookup keys. An integer with no matching
        // member turns into its digits and will simply find no info, leaving the sprites
        // unchanged.
        eCharacterGuardianPlanet planetType = (eCharacterGuardianPlanet)templateBase.GetInteger(eCharacterTemplateDataType.GUARDIAN_PLANET);
        CharacterGuardianPlanetInfo planetInfo = BaseManager<CharacterManager>.Instance.GetGuardianPlanetInfo(planetType.ToString());
        if (planetInfo != null)
        {
            if (m_GuardianPlanetSprite != null)
            {
                m_GuardianPlanetSprite.spriteName = planetInfo.GetString(eCharacterGuardianPlanetInfo.ICON);
            }

            if (m_GuardianName != null)
            {
                m_GuardianName.text = BaseManager<StringTable>.Instance.GetString(planetInfo.GetString(eCharacterGuardianPlanetInfo.NAME));
            }
        }

        eCharacterRarity rarityType = (eCharacterRarity)templateBase.GetInteger(eCharacterTemplateDataType.RARITY);
        CharacterRarityInfo rarityInfo = BaseManager<CharacterManager>.Instance.GetRarityInfo(rarityType.ToString());
        if (rarityInfo != null && m_RaritySprite != null)
        {
            m_RaritySprite.spriteName = rarityInfo.GetString(eCharacterRarityInfo.ICON);
        }
    }

    /// <summary>
    /// Only acts while the detail panel is closed: it shows the up button and snaps both position
    /// tweens back to their start so the panel sits in its closed place.
    /// </summary>
    public void RefreshDetailInfo()
    {
        if (bFoldOpen == false)
        {
            if (m_UpButton != null)
            {
                m_UpButton.SetActive(true);
            }
            if (m_DownButton != null)
            {
                m_DownButton.SetActive(false);
            }

            detailInfoTweenPosion1.ResetToBeginning();
            detailInfoTweenPosion2.ResetToBeginning();
            detailInfoTweenPosion1.value = detailInfoTweenPosion1.from;
            detailInfoTweenPosion2.value = detailInfoTweenPosion2.from;
        }
    }

    public void OnClickDetailInfo()
    {
        // XOR with true flips the flag; the up button shows while the panel is closed and the down
        // button while it is open.
        bFoldOpen ^= true;

        if (bFoldOpen == false)
        {
            if (m_UpButton != null)
            {
                m_UpButton.SetActive(true);
            }
            if (m_DownButton != null)
            {
                m_DownButton.SetActive(false);
            }
        }
        else
        {
            if (m_UpButton != null)
            {
                m_UpButton.SetActive(false);
            }
            if (m_DownButton != null)
            {
                m_DownButton.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Finds the current character in LIST_ALL_TROOPS by TreeIndex and steps by indexJump, wrapping
    /// once at either end. With 5 entries, current 4 and +1 gives 5, which becomes 0; current 0 and
    /// −1 gives −1, which becomes 4. If the current character is not in the list, the index stays 0
    /// and the first entry is returned.
    /// </summary>
    private CharacterInstanceData GetNextCharData(int indexJump)
    {
        List<CharacterInstanceData> allTroopInstList = BaseManager<TroopManager>.Instance.LIST_ALL_TROOPS;
        if (allTroopInstList == null)
        {
            return null;
        }

        if (allTroopInstList.Count < 1)
        {
            return null;
        }

        if (BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA == null)
        {
            return null;
        }

        int jumpToIndex = 0;
        for (int i = 0; i < allTroopInstList.Count; ++i)
        {
            if (allTroopInstList[i].TreeIndex == BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.TreeIndex)
            {
                jumpToIndex = i + indexJump;
                break;
            }
        }

        if (jumpToIndex >= allTroopInstList.Count)
        {
            jumpToIndex = 0;
        }
        else if (jumpToIndex < 0)
        {
            jumpToIndex = allTroopInstList.Count - 1;
        }

        CharacterInstanceData targetData = allTroopInstList[jumpToIndex];
        return targetData;
    }

    private void ChangeChar(CharacterInstanceData data)
    {
        // The virtual controller is hidden first, even when data is null, and is shown again below
        // only for unowned heroes.
        if (m_VirtualController != null)
        {
            m_VirtualController.gameObject.SetActive(false);
        }

        CharacterInstanceData temp_data = data;
        if (temp_data == null)
        {
            return;
        }

        TroopManager troop_mgr = BaseManager<TroopManager>.Instance;

        // Called while CHARACTER_INST_DATA still holds the previously selected character.
        troop_mgr.SendTroopGrowDrink();

        troop_mgr.CHARACTER_INST_DATA = temp_data;
        troop_mgr.StartDummyUpdate();

        RefreshView();

        // The remembered tab is read before CloseAllTabs so the same tab can be reopened for the
        // new character.
        eTroopTab troopTab = troop_mgr.TROOP_TAB;

        if (TROOP_TAB == null)
        {
            return;
        }

        TROOP_TAB.CloseAllTabs();

        // For an unowned hero, the virtual controller is bound to the placeholder, the tabs are
        // limited to the virtual set and any open level-up page is closed.
        if (troop_mgr.IS_REAL_MASTER == false)
        {
            if (m_VirtualController != null)
            {
                m_VirtualController.gameObject.SetActive(true);
                m_VirtualController.CHAR_INST_DATA = troop_mgr.CHARACTER_INST_DATA;
            }

            // 가짜 마스터선택시 기능 분류
            TROOP_TAB.SetVirtualMaster();
            if ((troop_mgr.TROOP_LEVELUP_PAGE != null) == true)
            {
                BaseManager<TroopManager>.Instance.TROOP_LEVELUP_PAGE.OnClickExit();
            }
        }
        else
        {
            if (troop_mgr.CHARACTER_INST_DATA != null && troop_mgr.CHARACTER_INST_DATA.FACTOR_TABLE != null)
            {
                // Gives the new character's factor table its own instance data as the passive-grow
                // template.
                troop_mgr.CHARACTER_INST_DATA.FACTOR_TABLE.SetSubCharacterViewPassiveGrowTemplate(temp_data);
            }

            TROOP_TAB.SetRealMaster();
            // Reopens the remembered tab and refreshes its page if that page exists. Any other tab
            // value leaves all tabs closed.
            switch (troopTab)
            {
                case eTroopTab.INFO:
                    {
                        TROOP_TAB.OnClick_InfoTab();
                        if ((troop_mgr.TROOP_LEVELUP_PAGE != null) == true)
                        {
                            BaseManager<TroopManager>.Instance.TROOP_LEVELUP_PAGE.RefreshLevel();
                        }
                    }
                    break;
                case eTroopTab.LEVEL_UP:
                    {
                        TROOP_TAB.OnClick_LvlTab();
                        if ((troop_mgr.TROOP_LEVELUP_PAGE != null) == true)
                        {
                            BaseManager<TroopManager>.Instance.TROOP_LEVELUP_PAGE.RefreshLevel();
                        }
                    }
                    break;
                case eTroopTab.SKILLS:
                    {
                        TROOP_TAB.OnClick_SkillsTab();
                        if ((troop_mgr.TROOP_SKILL_PAGE != null) == true)
                        {
                            BaseManager<TroopManager>.Instance.TROOP_SKILL_PAGE.Refresh();
                        }
                    }
                    break;
                case eTroopTab.EVOLUTION:
                    {
                        TROOP_TAB.OnClick_EvolutionTab();
                        if ((troop_mgr.TROOP_RANK_UP_PAGE != null) == true)
                        {
                            BaseManager<TroopManager>.Instance.TROOP_RANK_UP_PAGE.Init();
                        }
                    }
                    break;
                case eTroopTab.RUNE:
                    {
                        TROOP_TAB.OnClick_RuneTab();
                    }
                    break;
                case eTroopTab.DESTINY:
                    {
                        TROOP_TAB.OnClick_DestinyTab();
                    }
                    break;
                case eTroopTab.AWAKENING:
                    {
                        TROOP_TAB.OnClick_AwakeningTab();
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// 가진 캐릭터 세팅, 강화됐을 경우 마스터를 처음부터 선택되게 하기.
    /// </summary>
    public void ReSelectCurCharacter()
    {
        // Runs the full change on the same character so the view, dummy and tab pages are rebuilt
        // after its data has changed.
        ChangeChar(BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA);
    }

    public void CurrentCharRefresh()
    {
        if (m_CurrentSelectGridItem == null)
            return;

        m_CurrentSelectGridItem.Refresh();
        m_CurrentSelectGridItem.SetSelect(true);
    }

    /// <summary>
    /// Convenience overload that forwards the grid item's instance data.
    /// </summary>
    public void ChangeVirInstData(DeckSetting_MasterGridItem_EventHandler selGrid, int nLevel = 1, int nReinforce = 0, int nRank = 1, int nAwakeningRank = 0)
    {
        ChangeVirInstData(selGrid.CHARACTER_INSTANCE_DATA, nLevel, nReinforce, nRank, nAwakeningRank);
    }

    public void ChangeVirInstData(CharacterInstanceData charInst, int nLevel = 1, int nReinforce = 0, int nRank = 1, int nAwakeningRank = 0)
    {
        // Owned characters are never altered; only unowned placeholders get a preview level,
        // reinforcement, rank and awakening rank, after which their stats are recalculated.
        if (IsHaving(charInst.TreeIndex))
        {
            return;
        }

        charInst.FACTOR_TABLE.ChangeLevel(nLevel, nReinforce, nRank, null, null, true, nAwakeningRank);
        charInst.FACTOR_TABLE.RecalcStatus();
    }

    protected override void _Refresh()
    {
        if (m_Grid == null || m_MasterGridItem == null)
        {
            return;
        }

        // The filter buttons are updated first so they are right even when the method returns
        // early.
        _RefreshSelectedButton();

        if (m_CurrentSelectGridItem != null)
        {
            // The old selection is cleared before its grid item is destroyed by ClearData.
            m_CurrentSelectGridItem.SetSelect(false);
        }

        m_Grid.ClearData();
        m_Grid.Reposition();

        m_HandlerList.Clear();

        if (m_listMasterInstaceData == null)
        {
            return;
        }

        if (m_SortTitleLabel != null)
        {
            m_SortTitleLabel.text = BaseManager<StringTable>.Instance.GetString(BaseManager<GameSetting>.Instance.GetMasterSortListInfo(m_eSortType.ToString(), eMasterSortList.SORT_STRING));
        }
        
        // With no current character the grid stays empty after the clear above.
        if (BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA == null)
        {
            return;
        }

        if (m_FoldButtonLabel != null)
        {
            // Filter 0 uses the all-categories key; any other value uses the eMasterPropertyStrKey
            // member name as the string key.
            m_FoldButtonLabel.text = m_selectedType == 0 ? BaseManager<StringTable>.Instance.GetString(TOTAL_KEY) : BaseManager<StringTable>.Instance.GetString(((eMasterPropertyStrKey)m_selectedType).ToString());
        }

        // Sorting happens in place, so m_listMasterInstaceData keeps the new order after this
        // method.
        m_listMasterInstaceData.Sort(_SortComparer);

        eTroopTutorialType tutorial = BaseManager<UITutorialManager>.Instance.CheckTroopTutorial();
        for (int i = 0; i < m_listMasterInstaceData.Count; ++i)
        {
            int nType = m_listMasterInstaceData[i].CharacterTemplate.GetInteger(eCharacterTemplateDataType.PROPERTY);
            if (nType != m_selectedType && m_selectedType != 0)        // 0이 전체 보기
            {
                continue;
            }

            GameObject item_temp = NGUITools.AddChild(m_Grid.gameObject, m_MasterGridItem);

            DeckSetting_MasterGridItem_EventHandler item_handler = item_temp.GetComponentInChildren<DeckSetting_MasterGridItem_EventHandler>();
            PressChecker pChecker = item_temp.GetComponentInChildren<PressChecker>();
            UIButton btn = item_temp.GetComponentInChildren<UIButton>(true);
            // The item's button is enabled, and when a button is present any PressChecker is
            // destroyed.
            if ((bool)btn)
                btn.enabled = true;
            if (btn && pChecker)
                Destroy(pChecker);
            if (item_handler != null)
            {
                item_handler.IGNORE_CAMP_INFO = true;

                // Ownership is decided by the saved data, not by the instance, so placeholders
                // come out as unowned.
                item_handler.IS_REAL_MASTER = IsHaving(m_listMasterInstaceData[i].TreeIndex);
                item_handler.CHARACTER_INSTANCE_DATA = m_listMasterInstaceData[i];
                
                // The item whose TreeIndex matches the current character becomes the selection;
                // all others are shown unselected.
                if (BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.TreeIndex == m_listMasterInstaceData[i].TreeIndex)
                {
                    m_CurrentSelectGridItem = item_handler;
                }
                else
                {
                    // 다른 마스터 선택 효과
                    item_handler.SetSelect(false);
                }

                item_handler.SetEventFunc(ClickChar);

                bool state = GetSelectedCharacterRedDotState(item_handler.CHARACTER_INSTANCE_DATA, item_handler.IS_REAL_MASTER);
                item_handler.ToggleDot(state);
                // During this tutorial, the item with TreeIndex 20120 is moved to the front of the
                // grid, the handler list and the sibling order, and its owned state is taken from
                // the tutorial's summon flag.
                if (tutorial == eTroopTutorialType.E_TROOP_TUTORIALTYPE_JOEL_SUMMON)
                {
                    if (m_listMasterInstaceData[i].TreeIndex == 20120)
                    {
                        item_handler.IS_REAL_MASTER = BaseManager<UITutorialManager>.Instance.VirtualTroopSummonEffect;
                        m_Grid.PushFront(item_temp);

                        m_HandlerList.Insert(0, item_handler);
                        item_temp.transform.SetSiblingIndex(0);
                    }
                    else
                    {
                        m_Grid.PushBack(item_temp);
                        m_HandlerList.Add(item_handler);
                    }
                }
                else
                {
                    m_Grid.PushBack(item_temp);
                    m_HandlerList.Add(item_handler);
                }
            }
        }

        m_Grid.Reposition();

        // When TROOP_VIEW_FIRST is false, the first grid item becomes the selection. When it is
        // true, the matched item is kept and the flag is cleared, so it affects only one rebuild.
        // Choosing the first item does not change TroopManager's current character here.
        if (BaseManager<TroopManager>.Instance.TROOP_VIEW_FIRST == false)
        {
            // GridItem 비어있는 경우 예외처리 필요
            if (m_Grid != null && m_Grid.GetGridCount() > 0)
            {
                BaseScrollItem tempItem = null;
                if (m_Grid.GetGridItem(0, ref tempItem))
                {
                    m_CurrentSelectGridItem = tempItem as DeckSetting_MasterGridItem_EventHandler;
                }
            }
        }
        else
        {
            BaseManager<TroopManager>.Instance.TROOP_VIEW_FIRST = false;
        }

        if (m_CurrentSelectGridItem != null)
        {
            m_CurrentSelectGridItem.SetSelect(true);
        }

        m_Grid.ResetDragAmount();
    }

    public void ClickChar(DeckSetting_MasterGridItem_EventHandler handler)
    {
        // Clicking the item that is already selected does nothing.
        if (handler == null || handler == m_CurrentSelectGridItem)
            return;

        ForceClickChar(handler);
    }

    /// <summary>
    /// In one column, the list index feeds the offset formula described at the fields. In several
    /// columns, maxViewCount = floor(viewSize / cellHeight) × perLine, e.g. 400 / 100 × 5 = 20.
    /// Fewer than 20 items scroll to 0; an index in the last 20 scrolls to 1. Otherwise the amount
    /// is index / (count − 1) / perLine, e.g. 10 / 39 / 5 ≈ 0.051, clamped to 0..1.
    /// </summary>
    private void _SetDragAmount(DeckSetting_MasterGridItem_EventHandler handler)
    {
        if (m_HandlerList == null || m_ScrollView == null)
            return;

        if (m_Grid.maxPerLine == 1)
        {
            for (int i = 0; i < m_HandlerList.Count; ++i)
            {
                if (handler.CHARACTER_INSTANCE_DATA.TreeIndex != m_HandlerList[i].CHARACTER_INSTANCE_DATA.TreeIndex)
                {
                    continue;
                }

                float amount = (float)(i + fixAmountControll) / (float)(m_HandlerList.Count + dragAmountControll);
                m_ScrollView.SetDragAmount(0.0f, amount, false);
            }
        }
        else
        {
            int gridIndex = _GetGridInex(handler);
            int maxPerLine = m_Grid.maxPerLine;

            UIPanel panel = m_ScrollView.gameObject.GetComponent<UIPanel>();

            float cellHeight = m_Grid.cellHeight;
            float viewSize = panel.GetViewSize().y;

            int maxViewCount = (int)(viewSize / cellHeight) * maxPerLine;

            float amount = 0.0f;
            if (m_HandlerList.Count < maxViewCount)
            {
                amount = 0.0f;
            }
            else if (m_HandlerList.Count - maxViewCount <= gridIndex)
            {
                amount = 1.0f;
            }
            else
            {
                amount = (float)gridIndex / (float)(m_HandlerList.Count - 1) / (float)maxPerLine;
            }

            amount = Mathf.Clamp01(amount);

            m_Grid.Reposition();

            m_ScrollView.SetDragAmount(0.0f, amount, false);
        }
    }

    /// <summary>
    /// Returns the item's position in m_HandlerList by TreeIndex. A null or unmatched item returns
    /// 0, the same as the first entry.
    /// </summary>
    private int _GetGridInex(DeckSetting_MasterGridItem_EventHandler handler)
    {
        if (handler == null)
            return 0;

        for (int i = 0; i < m_HandlerList.Count; ++i)
        {
            if (handler.CHARACTER_INSTANCE_DATA.TreeIndex != m_HandlerList[i].CHARACTER_INSTANCE_DATA.TreeIndex)
            {
                continue;
            }

            return i;
        }

        return 0;
    }
    public void ForceClickChar(DeckSetting_MasterGridItem_EventHandler handler)
    {
        if (handler == null)
            return;

        // No change happens while the dummy character is missing or still updating, which keeps a
        // second change from starting mid-update.
        if (BaseManager<TroopManager>.Instance.DUMMY_CHAR == null || BaseManager<TroopManager>.Instance.DUMMY_CHAR.IsUpdating() == true)
            return;

        if (m_CurrentSelectGridItem != null)
        {
            m_CurrentSelectGridItem.SetSelect(false);
        }

        m_CurrentSelectGridItem = handler;

        // IS_REAL_MASTER is set before ChangeChar, which uses it to choose the owned or virtual
        // tab set.
        BaseManager<TroopManager>.Instance.IS_REAL_MASTER = m_CurrentSelectGridItem.IS_REAL_MASTER;

        ChangeChar(m_CurrentSelectGridItem.CHARACTER_INSTANCE_DATA);
        // The string matches the name of ComplateCharacterChange on this view.
        BaseManager<TroopManager>.Instance.DUMMY_CHAR.UpdateDummyCharacterComplete(this, "ComplateCharacterChange");

        m_CurrentSelectGridItem.SetSelect(true);

        _SetDragAmount(handler);

        UpdateTroopTabDot();
    }

    /// <summary>
    /// Clears all tab dots, then sets them again. For an owned hero, five checks each set their own
    /// tab dot; if any passes, the hero's list icon gets a dot too. For an unowned hero, only the
    /// Info dot is set, from the soul check.
    /// </summary>
    public void UpdateTroopTabDot()
    {
        if (m_TroopTab != null)
        {
            m_TroopTab.ResetDot();
            bool result = BaseManager<TroopManager>.Instance.HasEnoughSoul(m_CurrentSelectGridItem.CHARACTER_INSTANCE_DATA);
            bool spread = false;
            if (m_CurrentSelectGridItem.IS_REAL_MASTER == true)
            {
                if (result == true)
                {
                    spread = true;
                }
                m_TroopTab.EvoDot(result);
                //소울스톤 체크

                result = BaseManager<TroopManager>.Instance.IsCanAwakeningRank();
                if (result == true)
                {
                    spread = true;
                }

                m_TroopTab.AwakeningDot(result);

                result = BaseManager<TroopManager>.Instance.IsCanDestiny();
                if (result == true)
                {
                    spread = true;
                }
                m_TroopTab.DestinyDot(result);
                //결속

                result = BaseManager<TroopManager>.Instance.IsCanRune();
                if (result == true)
                {
                    spread = true;
                }
                m_TroopTab.RuneDot(result);

                //룬

                result = BaseManager<TroopManager>.Instance.IsCanSkill();
                if (result == true)
                {
                    spread = true;
                }

                m_TroopTab.SkillDot(result);

                //스킬

                RefreshLeftIconRedPoint(m_CurrentSelectGridItem.CHARACTER_INSTANCE_DATA, spread);
            }
            else
            {
                m_TroopTab.InfoDot(result);
            }
            
        }
    }

    /// <summary>
    /// An owned character shows a dot when any of the five growth checks passes; an unowned one
    /// only when it has enough souls. A null target returns false.
    /// </summary>
    public bool GetSelectedCharacterRedDotState(CharacterInstanceData _Target, bool bRealMaster = true)
    {
        if (_Target == null)
        { return false; }

        if (bRealMaster)
        {
            if (BaseManager<TroopManager>.Instance.HasEnoughSoul(_Target) ||
                BaseManager<TroopManager>.Instance.IsCanAwakeningRank(_Target) ||
                BaseManager<TroopManager>.Instance.IsCanDestiny(_Target) ||
                BaseManager<TroopManager>.Instance.IsCanRune(_Target) ||
                BaseManager<TroopManager>.Instance.IsCanSkill(_Target))
            {
                return true;
            }
        }
        else
        {
            if ((BaseManager<TroopManager>.Instance.HasEnoughSoul(_Target)))
            {
                return true;
            }
        }

        return false;
    }

    public void ComplateCharacterChange()
    {
    }

    /// <summary>
    /// Null entries sort last. Owned entries come before unowned ones, except an unowned one with
    /// enough souls, which comes first. For example, an unowned hero with enough souls against an
    /// owned one returns −1. Two unowned heroes order by enough souls, then by higher initial rank.
    /// Remaining ties, and pairs of owned heroes, go to the base comparer.
    /// </summary>
    protected override int _SortComparer(CharacterInstanceData Data1, CharacterInstanceData Data2)
    {
        if (Data1 == Data2)
        {
            return 0;
        }
        else if (Data1 == null || Data2 == null)
        {
            return (Data1 == null) ? 1 : -1;
        }

        bool haveMasterData1 = this.IsHaving(Data1.TreeIndex);
        bool haveMasterData2 = this.IsHaving(Data2.TreeIndex);

        if (haveMasterData1 != haveMasterData2)
        {
            if (haveMasterData1 == false)   // 가상 마스터타입
            {
                bool hasEnough = BaseManager<TroopManager>.Instance.HasEnoughSoul(Data1);

                if (hasEnough == true)
                {
                    return -1;
                }
            }
            else
            {
                bool hasEnough = BaseManager<TroopManager>.Instance.HasEnoughSoul(Data2);

                if (hasEnough == true)
                {
                    return 1;
                }
            }

            return (haveMasterData1) ? -1 : 1;
        }

        int priority = 0;
        if (haveMasterData1 == false && haveMasterData2 == false)
        {
            bool hasEnoughData1 = BaseManager<TroopManager>.Instance.HasEnoughSoul(Data1);
            bool hasEnoughData2 = BaseManager<TroopManager>.Instance.HasEnoughSoul(Data2);

            if (hasEnoughData1 != hasEnoughData2)
            {
                return (hasEnoughData1 == true) ? -1 : 1;
            }
            else
            {
                priority = _SortStartRank(Data1, Data2);
            }
        }

        if (priority == 0)
        {
            priority = base._SortComparer(Data1, Data2);
        }

        return priority;
    }

    private int _SortSoulStone(CharacterInstanceData Data1, CharacterInstanceData Data2)
    {
        int data1CharCnt = BaseManager<CharTreeManager>.Instance.GetCurSoulCount(Data1);
        int data2CharCnt = BaseManager<CharTreeManager>.Instance.GetCurSoulCount(Data2);

        if (data1CharCnt != data2CharCnt)
        {
            return (data1CharCnt >= data2CharCnt) ? -1 : 1;
        }

        return 0;
    }

    /// <summary>
    /// Higher initial rank sorts first: ranks 5 and 3 return −1.
    /// </summary>
    private int _SortStartRank(CharacterInstanceData Data1, CharacterInstanceData Data2)
    {
        int rank1 = BaseManager<CharTreeManager>.Instance.GetInitialRank(Data1.TreeIndex);
        int rank2 = BaseManager<CharTreeManager>.Instance.GetInitialRank(Data2.TreeIndex);

        if (rank1 != rank2)
        {
            return (rank1 > rank2) ? -1 : 1;
        }

        return 0;
    }

    /// <summary>
    /// Owned means the user's character data holds an entry for this tree index.
    /// </summary>
    public bool IsHaving(int idx)
    {
        CharacterInstanceData temp = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetCharacterData(idx);

        return (temp == null) ? false : true;
    }

    public virtual void OnToggleSpread()
    {
    }

    /// <summary>
    /// Each filter value lights its own "On" object and shows the "Off" objects of the rest; for
    /// example, 2 turns on the Water pair and turns the Total, Fire and Nature ones off.
    /// </summary>
    private void _RefreshSelectedButton()
    {
        bool bTotal = m_selectedType == 0;
        bool bFire = m_selectedType == 1;
        bool bWater = m_selectedType == 2;
        bool bNature = m_selectedType == 3;

        if (m_Spread_Total_On != null)
        {
            m_Spread_Total_On.SetActive(bTotal);
        }
        if (m_Spread_Total_Off != null)
        {
            m_Spread_Total_Off.SetActive(!bTotal);
        }

        if (m_Spread_Fire_On != null)
        {
            m_Spread_Fire_On.SetActive(bFire);
        }
        if (m_Spread_Fire_Off != null)
        {
            m_Spread_Fire_Off.SetActive(!bFire);
        }

        if (m_Spread_Water_On != null)
        {
            m_Spread_Water_On.SetActive(bWater);
        }
        if (m_Spread_Water_Off != null)
        {
            m_Spread_Water_Off.SetActive(!bWater);
        }

        if (m_Spread_Nature_On != null)
        {
            m_Spread_Nature_On.SetActive(bNature);
        }
        if (m_Spread_Nature_Off != null)
        {
            m_Spread_Nature_Off.SetActive(!bNature);
        }
    }

    /// <summary>
    /// Sets TROOP_VIEW_FIRST so that, after the filter changes, the current character stays
    /// selected if it is still visible.
    /// </summary>
    private void ChangeTab(int tabNum)
    {
        m_selectedType = tabNum;

        BaseManager<TroopManager>.Instance.TROOP_VIEW_FIRST = true;
        _Refresh();
    }

    /// <summary>
    /// Button handlers mapping the four filter buttons to values 0 to 3.
    /// </summary>
    public void OnSelect_Total()
    {
        ChangeTab(0);
    }
    public void OnSelect_1()
    {
        ChangeTab(1);
    }
    public void OnSelect_2()
    {
        ChangeTab(2);
    }
    public void OnSelect_3()
    {
        ChangeTab(3);
    }

    //TroopView창이 닫힐때 호출됨
    public void OnDisable()
    {
        //마스터 선택화살표 첫번째 원래 위치로 돌리기
        if (m_Tween != null)
        {
            m_Tween.transform.position = m_Tween.from.position;
        }

        // Closing the detail panel on disable means the next opening starts with the panel
        // collapsed and its tweens at their start.
        bFoldOpen = false;
        RefreshDetailInfo();
    }

    /// <summary>
    /// Sets the dot only on the first list entry whose UUID matches the target; placeholders have
    /// their own random UUIDs.
    /// </summary>
    public void RefreshLeftIconRedPoint(CharacterInstanceData _targetCharacter, bool bRedDot)
    {
        if (m_HandlerList == null)
        { return; }

        if (_targetCharacter == null)
        { return; }

        for (int i = 0; i < m_HandlerList.Count; i++)
        {
            if (m_HandlerList[i] == null)
            { continue; }
            if (m_HandlerList[i].CHARACTER_INSTANCE_DATA.UUID.Equals(_targetCharacter.UUID))
            {
                m_HandlerList[i].ToggleDot(bRedDot);
                break;
            }
        }
    }

    /// <summary>
    /// Recomputes every list dot. The owned flag is left at its default of true here, so
    /// placeholders are judged by all five checks, whereas _Refresh passes each item's
    /// IS_REAL_MASTER.
    /// </summary>
    public void RefreshLeftIconRedPoint()
    {
        if (m_HandlerList == null)
        { return; }

        for (int i = 0; i < m_HandlerList.Count; i++)
        {
            if (m_HandlerList[i] == null)
            {
                continue;
            }

            bool state = GetSelectedCharacterRedDotState(m_HandlerList[i].CHARACTER_INSTANCE_DATA);
            m_HandlerList[i].ToggleDot(state);
        }
    }
}
