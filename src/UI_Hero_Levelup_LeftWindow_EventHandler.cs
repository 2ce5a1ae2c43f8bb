/*
 * Drives the left panel of a hero item level-up screen. It holds the chosen material items in two
 * index-aligned sets of grid slots (a simple layout and a detail layout), keeps running totals of
 * the experience and gold they add, and shows a simulated level and exp bar for the main item.
 * AddItem and RemoveItem (RemoveItem is also reached by clicking a slot through SelectedItem)
 * update the material list, the slots, the exp total and the cost, then re-simulate the level-up
 * and refresh labels and buttons. The level-up button checks gold, plays staggered slot effects
 * and sends the materials to the server; OnRecvItemLevelUp then shows the result, empties every
 * slot and resets the totals. The main item, the material list, the simulation and several labels
 * come from the base class and are shared with it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class UI_Hero_Levelup_LeftWindow_EventHandler : UI_Item_UpGrade_Base_EventHandler
{
    #region SerializeField var

    [Header("[UI_Hero_Levelup_LeftWindow_EventHandler(Child)]")]
    [SerializeField] private GameObject     m_SimpleGridItemPrefab;
    [SerializeField] private GameObject     m_DetailGridItemPrefab;
    [SerializeField] private UIGrid         m_Left_SimpleGridView;
    [SerializeField] private UIGrid         m_Left_DetailGridView;
    [SerializeField] private UILabel        m_SimulationLevelLabel;
    [SerializeField] private UILabel        m_SimulationExpValueLabel;
    [SerializeField] private UISprite       m_SimulationExpFillBar;

    [SerializeField] private UILabel        m_PrevLv_Label;
    [SerializeField] private UILabel        m_SimulationLv_Label;

    [SerializeField] private GameObject     m_Levelup_On_Button;
    [SerializeField] private GameObject     m_Levelup_Off_Button;

    [SerializeField] private GameObject     m_LevelUp_Result_Popup_Prefab;

    [SerializeField] private UILabel        m_Selected_Material_Label;

    [SerializeField]    private GameObject                          m_Quantity_Choose_Object;

    /// <summary>
    /// Parent objects for the material slots. Awake creates one grid item under each, so the number
    /// of entries here sets how many materials can be displayed.
    /// </summary>
    [SerializeField]
    private List<GameObject> m_listSimpleGridItemSlot = new List<GameObject>();
    [SerializeField]
    private List<GameObject> m_listDetailGridItemSlot = new List<GameObject>();

    #endregion

    #region Local var

    /// <summary>
    /// Slot n in both lists shows material n of m_listMaterialItemInstanceInfo. AddItem fills the
    /// slot at the list's old Count, and RemoveItem shifts later slots down, which keeps this
    /// alignment.
    /// </summary>
    private List<Hero_Item_GridItem> m_listSimpleGridItem = new List<Hero_Item_GridItem>();
    private List<Hero_Item_GridItem> m_listDetailGridItem = new List<Hero_Item_GridItem>();

    /// <summary>
    /// Simulated level after the selected materials are applied, not the item's current level.
    /// </summary>
    protected int                    m_nItemLevel = 0;
    /// <summary>
    /// Running sum of exp added by the selected materials. It is passed to SimulateLevelUp and
    /// reset to zero after the server reply.
    /// </summary>
    protected int                    m_nItemExp = 0;

    /// <summary>
    /// Raw result of GetRemainExptoPercent; m_fExpValue is the displayed fraction, with a -1 result
    /// replaced by 1 so the bar shows full.
    /// </summary>
    protected float                  m_fExpAmount;
    protected float                  m_fExpValue;      // SimulationExp Ani용

    /// <summary>
    /// Number of material units selected: a stacked material adds its whole count, a single item
    /// adds one.
    /// </summary>
    private int                      m_nItemCount = 0;

    #endregion

    private void Awake()
    {
        _CreateSimpleGridItem();
        _CreateDetailGridItem();
    }

    /// <summary>
    /// Creates one hidden grid item under each slot parent. If AddChild returns null the loop
    /// stops, leaving fewer grid items than slots.
    /// </summary>
    private void _CreateSimpleGridItem()
    {
        foreach (GameObject gridObj in m_listSimpleGridItemSlot)
        {
            GameObject newObj = NGUITools.AddChild(gridObj, m_SimpleGridItemPrefab);
            if (newObj == null)
                return;

            Hero_Item_GridItem equipItemGrid = newObj.GetComponent<Hero_Item_GridItem>();
            m_listSimpleGridItem.Add(equipItemGrid);
            equipItemGrid.gameObject.SetActive(false);
        }
    }
    private void _CreateDetailGridItem()
    {
        foreach (GameObject gridObj in m_listDetailGridItemSlot)
        {
            GameObject newObj = NGUITools.AddChild(gridObj, m_DetailGridItemPrefab);
            if (newObj == null)
                return;

            Hero_Item_GridItem detailItemGrid = newObj.GetComponent<Hero_Item_GridItem>();
            m_listDetailGridItem.Add(detailItemGrid);
            detailItemGrid.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Resets the panel to the item's current state. The level-up button starts off, and level and
    /// exp come from the real item rather than the simulation.
    /// </summary>
    protected override void _LabelInit()
    {
        if (m_Levelup_On_Button != null)
            m_Levelup_On_Button.SetActive(false);
        if (m_Levelup_Off_Button != null)
            m_Levelup_Off_Button.SetActive(true);
        if (MAIN_ITEM_INSTANCE != null)
        {
            m_nItemLevel = MAIN_ITEM_INSTANCE.ItemLevel;
            m_fExpAmount = MAIN_ITEM_INSTANCE.LEVEL_DATA.GetRemainExptoPercent(MAIN_ITEM_INSTANCE.ITEM_HAVE_EXP);
            m_fExpValue = m_fExpAmount;
            // A -1 percent is shown as a full bar (1.0).
            if (m_fExpValue == -1)
                m_fExpValue = 1;

            // CheckMaxLevel also builds the simulation if none exists yet. At max level the base
            // flag hides the simulated stats.
            if (CheckMaxLevel(MAIN_ITEM_INSTANCE))
                m_bShowSimulStat = false;

            _RefreshLabel();
        }
    }

    protected override void _RefreshLabel()
    {
        // Item Simulation Level Label
        base._RefreshLabel();
        if (m_SimulationLevelLabel != null)
        {
            // Shows "Lv. Max" when the simulated level is the maximum; otherwise shows
            // m_nItemLevel, which AddItem and RemoveItem copy from that same simulation.
            if (m_MainItemUpGradSimulInfo.LEVEL_DATA.IsMaxLevel(m_MainItemUpGradSimulInfo.ItemLevel))
                m_SimulationLevelLabel.text = "Lv. Max";
            else
                m_SimulationLevelLabel.text = StringUtils.Append("Lv. ", m_nItemLevel.ToString());
        }

        // Guard repeated here because RemoveItem sets m_fExpValue without it. The percentage is
        // truncated, e.g. 0.456 becomes "45%".
        if (m_fExpValue == -1)
            m_fExpValue = 1;
        // Item Simulation Exp Label
        if(m_SimulationExpValueLabel != null)
            m_SimulationExpValueLabel.text = ((int)(m_fExpValue * 100)).ToString() + "%";

        // Item Simulation Exp Fill Bar
        if(m_SimulationExpFillBar != null)
            m_SimulationExpFillBar.fillAmount = m_fExpValue;

        // Require Cost Color Label
        if (m_RequireCostColorEventHandler != null)
        {
            m_RequireCostColorEventHandler.SetWealthItem(1, (int)m_AddCost, true);
            m_RequireCostColorEventHandler.Refresh();
        }

        if(m_RequireCostLabel != null)
            m_RequireCostLabel.text = "x " + m_AddCost.ToString();

        if (m_PrevLv_Label != null)
        {
            if (MAIN_ITEM_INSTANCE != null)
                m_PrevLv_Label.text = MAIN_ITEM_INSTANCE.ItemLevel.ToString();
        }

        if (m_SimulationLv_Label != null)
        {
            if (MAIN_ITEM_INSTANCE != null)
            {
                // Shows the simulated level only when it differs from the current one, otherwise
                // "(-)".
                if (MAIN_ITEM_INSTANCE.ItemLevel != m_nItemLevel)
                    m_SimulationLv_Label.text = m_nItemLevel.ToString();
                else
                    m_SimulationLv_Label.text = "(-)";
            }
        }

        if (m_Selected_Material_Label != null)
        {
            // For example, 3 chosen materials with a limit of 5 give "(3/5)".
            m_Selected_Material_Label.text = string.Format("({0}/{1})", m_listMaterialItemInstanceInfo.Count, MAX_MATERIAL_ITEM_COUNT);
        }

    }

    protected override void _EnterLabel()
    {
    }

    /// <summary>
    /// Shows only the layout chosen by GRID_MODE and activates slots that hold an item. It never
    /// deactivates empty slots; RemoveItem and RemoveleftallItem hide those themselves.
    /// </summary>
    public override void RefreshLeftView()
    {
        if (GRID_MODE == eEquipGridMode.SIMPLE)
        {
            m_Left_SimpleGridView.gameObject.SetActive(true);
            m_Left_DetailGridView.gameObject.SetActive(false);
            for (int i = 0; i < m_listSimpleGridItem.Count; i++)
            {
                if (m_listSimpleGridItem[i].ITEM_INSTANCE != null)
                    m_listSimpleGridItem[i].SelfObject.SetActive(true);
            }
        }
        else
        {
            m_Left_SimpleGridView.gameObject.SetActive(false);
            m_Left_DetailGridView.gameObject.SetActive(true);
            for (int i = 0; i < m_listDetailGridItem.Count; i++)
            {
                if (m_listDetailGridItem[i].ITEM_INSTANCE != null)
                    m_listDetailGridItem[i].SelfObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Clears the selection flag on every chosen material so the items are not left marked after
    /// the panel goes away, and drops the simulation so the next CheckMaxLevel rebuilds it.
    /// </summary>
    private void OnDestroy()
    {
        if (m_listMaterialItemInstanceInfo.Count != 0)
        {
            for (int i = 0; i < m_listMaterialItemInstanceInfo.Count; i++)
            {
                if (m_listMaterialItemInstanceInfo[i] != null)
                    m_listMaterialItemInstanceInfo[i].MATERIAL_SELECTED = false;
            }
        }
        m_MainItemUpGradSimulInfo = null;
    }

    /// <summary>
    /// Same clean-up as OnDestroy, then hands the actual close to the main level-up handler.
    /// </summary>
    public override void CloseWindow()
    {
        // Power 관련 해제
        if (m_listMaterialItemInstanceInfo.Count != 0)
        {
            for (int i = 0; i < m_listMaterialItemInstanceInfo.Count; i++)
            {
                if (m_listMaterialItemInstanceInfo[i] != null)
                    m_listMaterialItemInstanceInfo[i].MATERIAL_SELECTED = false;
            }
        }
        m_MainItemUpGradSimulInfo = null;

        // Base Close 시행.
        m_LevelupMainEventHandler.CloseWindow();
    }

    /// <summary>
    /// 선택한 아이템들 호출.
    /// </summary>
    public void SelectedItem(Hero_Item_GridItem handler)
    {
        // Called when a filled slot is clicked; it removes that material from the panel.
        if (handler == null)
            return;

        if (m_LevelupMainEventHandler == null)
            return;

        // ITEM Variable Changed.
        m_LevelupMainEventHandler.TARGET_ITEM_INSTANCE = handler.ITEM_INSTANCE;
        m_LevelupMainEventHandler.CHARINSTANCE_DATA    = handler.CHARACTER_INSTANCE_DATA;
        // The clicked item is made the main handler's target first, so its flag is cleared through
        // that reference before the removal.
        m_LevelupMainEventHandler.TARGET_ITEM_INSTANCE.MATERIAL_SELECTED = false;
        handler.bSELECTED = false;

        RemoveItem(handler.ITEM_INSTANCE);
        // Tells the main handler about the removal after the panel's own state is already updated.
        m_LevelupMainEventHandler.CallRemoveItem(0);
    }

    /// <summary>
    /// 선택한 아이템이 있으면 선택 해제해줌.
    /// </summary>
    /// <param name="_ClickedItem"></param>
    public override void RemoveItem(ItemInstanceInfo _ClickedItem)
    {
        // Finds the material's index by reference. That index is also its slot in both grids. For
        // example, the third chosen material gives Selected = 2.
        int Selected = 0;
        foreach (ItemInstanceInfo temp in m_listMaterialItemInstanceInfo)
        {
            if (temp == _ClickedItem)
                break;

            Selected++;
        }

        m_listMaterialItemInstanceInfo.RemoveAt(Selected);


        // A stacked material subtracts Exp times its count. A single item subtracts the same
        // weighted value AddItem added, so the running total returns to its earlier value.
        if (m_listDetailGridItem[Selected].SelectedCount != 0)
        {
            m_nItemExp -= (int)(_ClickedItem.Template.Exp * m_listDetailGridItem[Selected].SelectedCount);
            m_nItemCount -= m_listDetailGridItem[Selected].SelectedCount;
        }
        else
        {
            int nExp = (int)_ClickedItem.Template.Exp;
            int nMul = 1;
            if (_ClickedItem.Template.ItemSubType == m_MainItemUpGradSimulInfo.Template.ItemSubType)
                nMul = 2;
            // Base exp plus 5% per enhance level plus 50% per level above 1, doubled when the
            // sub-type matches the main item. For example, Exp 100, enhance 2, level 3, matching
            // type: 2 * (100 + 10 + 100) = 420; with a different type it is 210.
            int _ItemExp = (int)(nMul * (nExp + ((nExp * 0.05f) * _ClickedItem.ITEM_ENHANCE_LEVEL + (nExp * 0.5f) * (_ClickedItem.ItemLevel - 1))));
            m_nItemExp -= _ItemExp;
            m_nItemCount--;
        }

        if (Selected != m_listDetailGridItem.Count || m_listMaterialGridItemInfo.Count != 0)
        {
            #region Detail GridItem
            List<Hero_Item_GridItem> tempGridItem = new List<Hero_Item_GridItem>();

            // tempGridItem refers to the same list, not a copy. The forward shift still works
            // because slot i+1 is read before the next step overwrites it.
            tempGridItem = m_listDetailGridItem;

            for (int i = Selected; i < m_listDetailGridItem.Count; i++)
            {
                if (i == m_listDetailGridItem.Count - 1)
                    break;

                m_listDetailGridItem[i].SelectedCount = tempGridItem[i + 1].SelectedCount;
                m_listDetailGridItem[i].ITEM_INSTANCE = tempGridItem[i + 1].ITEM_INSTANCE;
                m_listDetailGridItem[i].DETAIL_POPUP_TYPE = eItemDetailPopupType.NONE;
            }

            #region Manual Destruction of the Last GridItem
            // 맨마지막 그리드는 기존에 Refresh 를 하지 않았기에 임시로 FALSE 시키는 기능 추가함.
            m_listDetailGridItem[m_listMaterialItemInstanceInfo.Count].SelfObject.SetActive(false);
            // After RemoveAt the material count is one lower, so it indexes the slot that held the
            // last material before the shift. For example, with 4 materials and index 1 removed,
            // slots 1 and 2 take the contents of 2 and 3, and slot 3 is emptied.
            m_listDetailGridItem[m_listMaterialItemInstanceInfo.Count].ITEM_INSTANCE = null;
            #endregion

            #endregion

            #region Simple GridItem
            List<Hero_Item_GridItem> tempSimpleGridItem = new List<Hero_Item_GridItem>();

            tempSimpleGridItem = m_listSimpleGridItem;

            for (int i = Selected; i < m_listSimpleGridItem.Count; i++)
            {
                if (i == m_listSimpleGridItem.Count - 1)
                    break;

                m_listSimpleGridItem[i].SelectedCount = tempSimpleGridItem[i + 1].SelectedCount;
                m_listSimpleGridItem[i].ITEM_INSTANCE = tempSimpleGridItem[i + 1].ITEM_INSTANCE;
                m_listSimpleGridItem[i].DETAIL_POPUP_TYPE = eItemDetailPopupType.NONE;
            }

            #region Manual Destruction of the Last GridItem
            // 맨마지막 그리드는 기존에 Refresh 를 하지 않았기에 임시로 FALSE 시키는 기능 추가함.
            m_listSimpleGridItem[m_listMaterialItemInstanceInfo.Count].SelfObject.SetActive(false);
            m_listSimpleGridItem[m_listMaterialItemInstanceInfo.Count].ITEM_INSTANCE = null;
            #endregion

            #endregion
        }


        // Cost Count
        m_AddCost = 0;
        // Cost is rebuilt from scratch. Level-up materials pay per unit, any other item pays once.
        // For example, a material costing 10 with count 5 plus an item costing 30 gives 80.
        foreach(var grid in m_listSimpleGridItem)
        {
            if( grid.ITEM_INSTANCE == null )    continue;
            if( grid.ITEM_INSTANCE.Template == null )           continue;
            if( grid.ITEM_INSTANCE.Template.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_MATERIAL_LEVELUP )
                m_AddCost += grid.ITEM_INSTANCE.Template.LEVELUP_COST * grid.SelectedCount;
            else
                m_AddCost += grid.ITEM_INSTANCE.Template.LEVELUP_COST;
        }

        // Re-simulates from the pre-upgrade exp plus the running total. Without a previous
        // snapshot the earlier simulation is kept.
        if (m_prevItemInstanceInfo != null)
            m_MainItemUpGradSimulInfo = MAIN_ITEM_INSTANCE.SimulateLevelUp(m_prevItemInstanceInfo.ITEM_HAVE_EXP, (m_nItemExp));

        m_nItemLevel = m_MainItemUpGradSimulInfo.ItemLevel;

        m_fExpAmount = m_MainItemUpGradSimulInfo.LEVEL_DATA.GetRemainExptoPercent(m_MainItemUpGradSimulInfo.ITEM_HAVE_EXP);
        m_fExpValue = m_fExpAmount;

        // 지울때도 특수한거 같아서 추가 #PowerSingEffect
        Refresh();

        _RefreshLabel();
    }

    /// <summary>
    /// Besides the base refresh, this copies the main item and sets the button pair. The button is
    /// enabled only when at least one material is chosen and the quantity chooser is closed.
    /// </summary>
    public override void Refresh()
    {
        base.Refresh();
        _CopyItem(MAIN_ITEM_INSTANCE);

        // 버튼 토글 출력.
        if ( m_listMaterialItemInstanceInfo.Count == 0 || m_Quantity_Choose_Object.activeSelf )
        {
            if (m_Levelup_On_Button != null)
                m_Levelup_On_Button.SetActive(false);
            if (m_Levelup_Off_Button != null)
                m_Levelup_Off_Button.SetActive(true);
        }
        else
        {
            if (m_Levelup_On_Button != null)
                m_Levelup_On_Button.SetActive(true);
            if (m_Levelup_Off_Button != null)
                m_Levelup_Off_Button.SetActive(false);
        }
    }

    /// <summary>
    /// The answer depends only on the simulated state. It lazily builds a simulation with zero
    /// added exp when none exists, which is why _LabelInit can call it before any material is
    /// added.
    /// </summary>
    public bool CheckMaxLevel(ItemInstanceInfo _ClickedItem, int _SelectedCount = 0, bool bAdd = true)
    {
        if (m_MainItemUpGradSimulInfo == null)
        {
            m_MainItemUpGradSimulInfo = m_MainItemInstanceInfo.SimulateLevelUp(m_MainItemInstanceInfo.ITEM_HAVE_EXP, 0);
        }

        if (m_MainItemUpGradSimulInfo.LEVEL_DATA.IsMaxLevel(m_MainItemUpGradSimulInfo.ItemLevel))
            return true;

        return false;
    }

    /// <summary>
    /// Detail 창을 위한 갯수 세어줌.
    /// </summary>
    /// <param name="SelectedItemInfo"></param>
    public override void Refresh_SelectedLeftView(ItemInstanceInfo SelectedItemInfo, int nSelectedCount = 0)
    {
        // Index lookup by reference, as in RemoveItem. Slot n of each grid belongs to material n.
        int Selected = 0;

        foreach (ItemInstanceInfo temp in m_listMaterialItemInstanceInfo)
        {
            if (temp == SelectedItemInfo)
                break;

            Selected++;
        }

        // At max level an increase is rejected outright. A decrease or an unchanged count goes
        // through.
        if (CheckMaxLevel(SelectedItemInfo))
        {
            if (m_listDetailGridItem[Selected].SelectedCount < nSelectedCount)
            {
                return;
            }
        }
        else
        {
            if (m_listDetailGridItem[Selected].SelectedCount < nSelectedCount)
            {
                // When the stack would reach the remaining exp to max level, the count is lowered
                // to the smallest number of units whose exp still reaches it.
                if (SelectedItemInfo.Template.Exp * nSelectedCount >= MAIN_ITEM_INSTANCE.LEVEL_DATA.GetRemaintoMaxLevelExp())
                {
                    // For example, 230 exp remaining and 50 exp per unit with 6 requested: 300 >=
                    // 230, so the count becomes ceil(4.6) = 5.
                    int result = Mathf.CeilToInt((float)MAIN_ITEM_INSTANCE.LEVEL_DATA.GetRemaintoMaxLevelExp() / SelectedItemInfo.Template.Exp);

                    nSelectedCount = result;
                }
            }
        }

        // The running totals change by the difference between the new and previous counts.
        m_nItemExp += (int)(SelectedItemInfo.Template.Exp * (nSelectedCount - m_listDetailGridItem[Selected].SelectedCount));
        m_nItemCount += nSelectedCount - m_listDetailGridItem[Selected].SelectedCount;

        // Both layouts get the same count and item so switching GRID_MODE shows identical data.
        // The simulation and labels are not recomputed here, only the grid view.
        m_listDetailGridItem[Selected].SelectedCount = nSelectedCount;
        m_listDetailGridItem[Selected].ITEM_INSTANCE = SelectedItemInfo;


        m_listSimpleGridItem[Selected].SelectedCount = nSelectedCount;
        m_listSimpleGridItem[Selected].ITEM_INSTANCE = SelectedItemInfo;

        // 업데이트는 그리드 모드 변경시에만 해도 될듯 하다.
        RefreshLeftView();
    }

    /// <summary>
    /// Rejects the item with a popup when the simulation is already at max level; otherwise places
    /// it in the next free slot of both layouts and recomputes totals, cost, simulation and UI.
    /// </summary>
    public override bool AddItem(ItemInstanceInfo _ClickedItem, int SelectedCount = 0)
    {
        if (CheckMaxLevel(MAIN_ITEM_INSTANCE, SelectedCount))
        {
            BaseManager<UIManager>.Instance.ShowVolatilePopup(BaseManager<StringTable>.Instance.GetString("STRING_ITEM_LEVEL_UP_MAX_MESSAGE"), null);
            return false;
        }


        // The index is taken before Add, so the new material lands in slot n, matching its list
        // position.
        int nGridCount = m_listMaterialItemInstanceInfo.Count;
        m_listMaterialItemInstanceInfo.Add(_ClickedItem);

        Hero_Item_GridItem TempSimpleGridItem = m_listSimpleGridItem[nGridCount];
        TempSimpleGridItem.SetEventFunc(SelectedItem);
        TempSimpleGridItem.SelectedCount = SelectedCount;
        TempSimpleGridItem.ITEM_INSTANCE = _ClickedItem;
        TempSimpleGridItem.DETAIL_POPUP_TYPE = eItemDetailPopupType.NONE;
        TempSimpleGridItem.DETAIL_SELECTED_TYPE = eItemDetailSelectedType.SELECTED_MATERIAL;
        m_listSimpleGridItem[nGridCount] = TempSimpleGridItem;

        m_listDetailGridItem[nGridCount].SetEventFunc(SelectedItem);
        m_listDetailGridItem[nGridCount].SelectedCount = SelectedCount;
        m_listDetailGridItem[nGridCount].ITEM_INSTANCE = _ClickedItem;
        m_listDetailGridItem[nGridCount].DETAIL_POPUP_TYPE = eItemDetailPopupType.NONE;
        m_listDetailGridItem[nGridCount].DETAIL_SELECTED_TYPE = eItemDetailSelectedType.SELECTED_MATERIAL;

        if (SelectedCount != 0)
        {
            long MaxRemainExp = m_MainItemUpGradSimulInfo.LEVEL_DATA.GetRemaintoMaxLevelExp();
            // Caps a stack so it does not overshoot max level. For example, Exp 50, count 10,
            // previous exp 120, 400 remaining: 500 + 120 >= 400, so the count becomes ceil(280 /
            // 50) = 6, and both slots and the main handler get the new count.
            if (_ClickedItem.Template.Exp * SelectedCount + m_prevItemInstanceInfo.ITEM_HAVE_EXP >= MaxRemainExp)
            {
                int nNewCount = Mathf.CeilToInt((float)(MaxRemainExp - m_prevItemInstanceInfo.ITEM_HAVE_EXP) / _ClickedItem.Template.Exp);
                SelectedCount = nNewCount;
                m_listDetailGridItem[nGridCount].SelectedCount = SelectedCount;
                m_listSimpleGridItem[nGridCount].SelectedCount = SelectedCount;
                m_listDetailGridItem[nGridCount].Refresh();
                m_listSimpleGridItem[nGridCount].Refresh();
                m_LevelupMainEventHandler.CallRemoveItem(SelectedCount);

            }

            m_nItemExp += (int)(_ClickedItem.Template.Exp * SelectedCount);
            m_nItemCount += SelectedCount;
        }
        else
        {
            // Single items use the weighted formula with the same-sub-type doubling (see
            // RemoveItem); stacks above add plain Exp per unit.
            int nExp = (int)_ClickedItem.Template.Exp;
            int _nMul = 1;
            if (_ClickedItem.Template.ItemSubType == m_MainItemUpGradSimulInfo.Template.ItemSubType)
                _nMul = 2;
            int _ItemExp = (int)(_nMul * (nExp + ((nExp * 0.05f) * _ClickedItem.ITEM_ENHANCE_LEVEL + (nExp * 0.5f) * (_ClickedItem.ItemLevel - 1))));

            m_nItemExp += _ItemExp;
            m_nItemCount++;
        }

        // Cost Count
        m_AddCost = 0;
        foreach (var grid in m_listSimpleGridItem)
        {
            if( grid.ITEM_INSTANCE == null )    continue;
            if( grid.ITEM_INSTANCE.Template == null )           continue;
            if( grid.ITEM_INSTANCE.Template.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_MATERIAL_LEVELUP )
                m_AddCost += grid.ITEM_INSTANCE.Template.LEVELUP_COST * grid.SelectedCount;
            else
                m_AddCost += grid.ITEM_INSTANCE.Template.LEVELUP_COST;
        }

        if (m_prevItemInstanceInfo != null)
            m_MainItemUpGradSimulInfo = MAIN_ITEM_INSTANCE.SimulateLevelUp(m_prevItemInstanceInfo.ITEM_HAVE_EXP, (m_nItemExp));

        m_nItemLevel = m_MainItemUpGradSimulInfo.ItemLevel;

        m_fExpAmount = m_MainItemUpGradSimulInfo.LEVEL_DATA.GetRemainExptoPercent(m_MainItemUpGradSimulInfo.ITEM_HAVE_EXP);
        m_fExpValue = m_fExpAmount;

        // Unlike RemoveItem, the -1 guard is applied here as well as in _RefreshLabel.
        if (m_fExpAmount == -1)
            m_fExpValue = 1;

        // 지울때도 특수한거 같아서 추가 #PowerSingEffect
        Refresh();
        
        // Labels are set after Refresh, and the left view last so the newly filled slot becomes
        // visible.
        _RefreshLabel();
        RefreshLeftView();
        
        return true;
    }

    /// <summary>
    /// True means the material list has reached its limit.
    /// </summary>
    public override bool CheckGridCount(ItemInstanceInfo _ClickedItem)
    {
        if (m_listMaterialItemInstanceInfo.Count >= MAX_MATERIAL_ITEM_COUNT)
            return true;

        return false;
    }

    /// <summary>
    /// Reference match, so a different instance of the same template counts as not chosen.
    /// </summary>
    public override bool CheckItem(ItemInstanceInfo _ClickedItem)
    {
        foreach (ItemInstanceInfo temp in m_listMaterialItemInstanceInfo)
        {
            if (temp == _ClickedItem)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Blocks camera input, waits for the slot effects to finish, then builds and sends the
    /// request. Input is restored in OnRecvItemLevelUp.
    /// </summary>
    IEnumerator ClickLevelUpBtn()
    {
        // Camera Event Off
        SetCameraEventMaskNothing();

        yield return StartCoroutine(ShowLevelEffect());

        if (MAIN_ITEM_INSTANCE == null)
            yield break;

        // Each slot with a nonzero count is sent as a fresh copy of its item carrying that count,
        // and the original is taken out of the material list. Items added singly stay in the list
        // and are sent as they are.
        List<ItemInstanceInfo> listSoneInstance = new List<ItemInstanceInfo>();
        for (int i = 0; i < m_listDetailGridItem.Count; i++)
        {
            if( m_listDetailGridItem[i] == null )   continue;

            if (m_listDetailGridItem[i].SelectedCount != 0)
            {
                ItemInstanceInfo tempInstance = m_listDetailGridItem[i].ITEM_INSTANCE;
                if (tempInstance == null)
                    continue;

                m_listMaterialItemInstanceInfo.Remove(tempInstance);
                ItemInstanceInfo newInstance = BaseManager<ItemManager>.Instance.CreateItem(tempInstance.TemplateID, true);
                // Parse(ToDictionary()) copies the item's data into the new instance, and the
                // count is then overwritten with the selected amount.
                newInstance.Parse(tempInstance.ToDictionary());
                newInstance.Count = m_listDetailGridItem[i].SelectedCount;
                listSoneInstance.Add(newInstance);
            }
        }

        // Stops when there is nothing to send in either list.
        if( HavanaGlobal.IsNullOrEmpty( listSoneInstance ) 
            && HavanaGlobal.IsNullOrEmpty( m_listMaterialItemInstanceInfo ) )
            yield break;

        // The reply handler is passed by name as a string; it must stay in step with
        // OnRecvItemLevelUp below.
        BaseManager<NetworkManager>.Instance.SendLevelUpItem(CHARINSTANCE_DATA, MAIN_ITEM_INSTANCE, m_listMaterialItemInstanceInfo, listSoneInstance, 
            this, "OnRecvItemLevelUp");
    }

    #region Function Network Recv

    /// <summary>
    /// The gold check uses m_AddCost as last computed by AddItem or RemoveItem.
    /// </summary>
    public void OnClickLevelUpBtn()
    {
        var user = BaseManager<UserManager>.Instance.GetSelf();
        long nCurrentGold = user.Item_Instance.GetWealthItemCount(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_MONEY);
        if (nCurrentGold < m_AddCost)
        {
            ShowPopUp_NotEnoughMoney();
            return;
        }
        StartCoroutine(ClickLevelUpBtn());
    }

    private void OnRecvItemLevelUp(object objectData)
    {
        // A level gain opens the result popup; exp gained without a new level only shows a short
        // message.
        if (MAIN_ITEM_INSTANCE.ItemLevel > m_prevItemInstanceInfo.ItemLevel)
            ShowResultPopup();
        else
            BaseManager<UIManager>.Instance.ShowVolatilePopup(BaseManager<StringTable>.Instance.GetString("STRING_UI_ITEM_UPGRADE_MESSAGE"), null);

        // Slots and selection flags are cleared before the views refresh, so the right view no
        // longer sees these items as chosen.
        RemoveleftallItem();

        if (MAIN_GRIDITEM != null)
            MAIN_GRIDITEM.Refresh();

        m_LevelupMainEventHandler.RefreshRightView();

        // Totals are zeroed before _LabelInit and Refresh so the cost label and button read the
        // empty state.
        m_nItemCount = 0;
        m_nItemExp = 0;
        m_AddCost = 0;

        _LabelInit();
        Refresh();

        RestoreCameraEventMask();
    }

    private void ShowResultPopup()
    {
        GameObject Result_Popup_Object = BaseManager<PopupManager>.Instance.MakePopupObject(m_LevelUp_Result_Popup_Prefab);
        UI_Hero_Levelup_Result_Popup_EventHandler Result_Popup_EventHandler = Result_Popup_Object.GetComponent<UI_Hero_Levelup_Result_Popup_EventHandler>();

        if (Result_Popup_EventHandler != null)
        {
            // The popup gets this panel as parent and both the pre-upgrade snapshot and the
            // upgraded item for comparison.
            Result_Popup_EventHandler.PARENT_EVENTHANDLER = this;
            Result_Popup_EventHandler.Init(m_prevItemInstanceInfo, MAIN_ITEM_INSTANCE);
        }
    }

    /// <summary>
    /// Empties the material list, then resets every slot in both layouts. Simple slots also tell
    /// the main handler to drop their selected effect.
    /// </summary>
    private void RemoveleftallItem()
    {
        m_listMaterialItemInstanceInfo.Clear();

        for (int i = 0; i < m_listSimpleGridItem.Count; i++)
        {
            if (m_listSimpleGridItem[i].ITEM_INSTANCE != null)
            {
                m_LevelupMainEventHandler.RefreshSelectedEffect(m_listSimpleGridItem[i].ITEM_INSTANCE, 0);
                m_listSimpleGridItem[i].ITEM_INSTANCE.MATERIAL_SELECTED = false;
                m_listSimpleGridItem[i].bSELECTED = false;
            }

            m_listSimpleGridItem[i].ITEM_INSTANCE = null;
            m_listSimpleGridItem[i].SelectedCount = 0;
            m_listSimpleGridItem[i].SelfObject.SetActive(false);
        }

        for (int i = 0; i < m_listDetailGridItem.Count; i++)
        {
            if (m_listDetailGridItem[i].ITEM_INSTANCE != null)
            {
                m_listDetailGridItem[i].ITEM_INSTANCE.MATERIAL_SELECTED = false;
                m_listDetailGridItem[i].bSELECTED = false;
            }

            m_listDetailGridItem[i].ITEM_INSTANCE = null;
            m_listDetailGridItem[i].SelectedCount = 0;
            m_listDetailGridItem[i].SelfObject.SetActive(false);
        }
    }

    /// <summary>
    /// Adds an effect and plays a sound on each active slot, 0.1 s apart, so 5 filled slots take
    /// about 0.5 s, then adds one effect on the main item position.
    /// </summary>
    private IEnumerator ShowLevelEffect()
    {
        float delayTime = 0.1f;

        if (GRID_MODE == eEquipGridMode.SIMPLE)
        {
            if (m_GridEffectPrefab != null)
            {
                for (int i = 0; i < m_listSimpleGridItem.Count; i++)
                {
                    if (m_listSimpleGridItem[i].gameObject.activeSelf)
                    {
                        NGUITools.AddChild(m_listSimpleGridItem[i].gameObject, m_GridEffectPrefab);
                        HavanaSound.PlaySoundEvent("UI_Sound", UI_Sound_KeyName.Equipment_Level_UP_NO_CHANGE_ING.ToString());
                        yield return new WaitForSeconds(delayTime);
                    }
                }
            }
        }
        else
        {
            if (m_GridEffectPrefab != null)
            {
                for (int i = 0; i < m_listDetailGridItem.Count; i++)
                {
                    if (m_listSimpleGridItem[i].gameObject.activeSelf)
                    {
                        NGUITools.AddChild(m_listDetailGridItem[i].gameObject, m_GridEffectPrefab);
                        HavanaSound.PlaySoundEvent("UI_Sound", UI_Sound_KeyName.Equipment_Level_UP_NO_CHANGE_ING.ToString());
                        yield return new WaitForSeconds(delayTime);
                    }
                }
            }
        }

        GameObject detailGridEffect = null;
        if (m_DetailGridEffectPrefab != null)
            detailGridEffect = NGUITools.AddChild(m_MainItemPos, m_DetailGridEffectPrefab);

        // Waits frame by frame until the main effect object is destroyed; Unity's == treats a
        // destroyed object as null. With no effect prefab the loop exits at once.
        while (true)
        {
            if (detailGridEffect != null)
                yield return null;
            else
                break;
        }
    }

    #endregion
}
