/*
 * Serves as the base for item upgrade windows. It holds a main item and a simulated copy of that
 * item after the upgrade, and shows the current and simulated stats in paired rows. Assigning
 * MAIN_ITEM_INSTANCE spawns a grid item through SetMainItem. It then calls Refresh, which redraws
 * the main stat, then the sub stats, then the labels. The material lists, counters and most
 * virtual methods are left for subclasses; in the base they do nothing, return false or return -1.
 * The camera mask helpers close and reopen this window's input through UIGateKeeper.
 */
using System.Collections.Generic;
using UnityEngine;

public class UI_Item_UpGrade_Base_EventHandler : CacheObject
{
    [Header("[UI_Item_UpGrade_Base_EventHandler(Parent)]")]
    [SerializeField]
    protected GameObject m_MainItemPos;
    [SerializeField]
    protected UI_Hero_ItemStat_EventHandler m_MainStatEventHandler;
    [SerializeField]
    protected UI_Hero_ItemStat_EventHandler m_MainSimulStatEventHandler;
    /// <summary>
    /// The current and simulated sub-stat rows are paired by index. The simulated array may be
    /// shorter; rows past its end simply get no simulated value.
    /// </summary>
    [SerializeField]
    protected UI_Hero_ItemStat_EventHandler[] m_arrSubStatEventHandler;
    [SerializeField]
    protected UI_Hero_ItemStat_EventHandler[] m_arrSubSimulStatEventHandler;
    [SerializeField]
    private GameObject m_SimpleGridObjectPrefab;
    [SerializeField]
    private GameObject m_DetailGridObjectPrefab;
    [SerializeField]
    protected UILabel m_RequireCostLabel;
    [SerializeField]
    protected UICamera m_EnhanceCamera;
    protected LayerMask m_EnhanceCameraOriLayerMask;
    [SerializeField]
    protected GameObject m_DetailGridEffectPrefab;
    [SerializeField]
    protected GameObject m_GridEffectPrefab;
    [SerializeField]
    protected UI_WealthColorEnable m_RequireCostColorEventHandler;
    [SerializeField]
    protected UILabel m_PageDescToolTip;
    [SerializeField]
    protected UILabel m_PageDescToolTip_2;

    protected eEquipGridMode m_eGridMode;
    protected eTypeWindowEvent m_eWindowType;


    protected UI_Hero_Item_UpGrade_EventHandler m_LevelupMainEventHandler;

    /// <summary>
    /// Upper limit on material items. It defaults to 10, and subclasses can change it through
    /// MAX_MATERIAL_ITEM_COUNT.
    /// </summary>
    protected int m_MaxMaterialItemCount = 10;
    protected long m_AddTotalExp = 0;
    protected long m_AddCost = 0;

    protected Hero_Item_GridItem m_MainItemGridItem;

    protected ItemEnhanceData m_ItemEnhanceData;
    protected ItemInstanceInfo m_MainItemInstanceInfo;
    /// <summary>
    /// SetMainItem fills this only while it is null. A later SetMainItem call keeps the existing
    /// simulation unless something clears it.
    /// </summary>
    protected ItemInstanceInfo m_MainItemUpGradSimulInfo;
    /// <summary>
    /// Holds the copy made by _CopyItem. A null source leaves it unchanged.
    /// </summary>
    protected ItemInstanceInfo m_prevItemInstanceInfo;
    CharacterInstanceData m_CharacterInstanceData;

    /// <summary>
    /// Material items paired with their grid cells. Subclasses maintain both lists.
    /// </summary>
    protected List<ItemInstanceInfo> m_listMaterialItemInstanceInfo = new List<ItemInstanceInfo>();
    protected List<Hero_Item_GridItem> m_listMaterialGridItemInfo = new List<Hero_Item_GridItem>();
	
	// 이펙트 여부.....
    public bool m_bShowSimulStat = true;

    #region #Properties

    public virtual eEquipGridMode GRID_MODE
    {
        get { return m_eGridMode; }
        set { m_eGridMode = value; }
    }
    public eTypeWindowEvent WINDOW_TYPE
    {
        get { return m_eWindowType; }
        set { m_eWindowType = value; }
    }
    public int MAX_MATERIAL_ITEM_COUNT
    {
        set { m_MaxMaterialItemCount = value; }
        get { return m_MaxMaterialItemCount; }
    }
    public UI_Hero_Item_UpGrade_EventHandler LevelUpMain_EventHandler
    {
        get { return m_LevelupMainEventHandler; }
        set { m_LevelupMainEventHandler = value; }
    }
    public Hero_Item_GridItem MAIN_GRIDITEM
    {
        get { return m_MainItemGridItem; }
        set { m_MainItemGridItem = value; }
    }
    public ItemEnhanceData MAIN_ITEM_ENHANCE_DATA
    {
        get { return m_ItemEnhanceData; }
        set { m_ItemEnhanceData = value; }
    }
    public ItemInstanceInfo MAIN_ITEM_INSTANCE
    {
        get { return m_MainItemInstanceInfo; }
        // The field is assigned before SetMainItem because SetMainItem reads the field, not its
        // parameter, to build the simulation.
        set
        {
            m_MainItemInstanceInfo = value;

            SetMainItem(m_MainItemInstanceInfo);
            Refresh();
        }
    }
    /// <summary>
    /// Read-only; the simulation is set only inside this class.
    /// </summary>
    public ItemInstanceInfo MAINITEMUPGRADESIMULINFO
    {
        get { return m_MainItemUpGradSimulInfo; }
    }

    public CharacterInstanceData CHARINSTANCE_DATA
    {
        get { return m_CharacterInstanceData; }
        set { m_CharacterInstanceData = value; }
    }
    #endregion

    #region #Function
    public GameObject GetEquipSimpleObject()
    {
        return m_SimpleGridObjectPrefab;
    }

    /// <summary>
    /// Template that SetMainItem copies for the main item; the simple prefab is only returned to
    /// callers.
    /// </summary>
    public GameObject GetEquipDetailObject()
    {
        return m_DetailGridObjectPrefab;
    }

    /// <summary>
    /// The main stat, sub stats and labels are redrawn in that order. Both stat steps read
    /// m_MainItemInstanceInfo.
    /// </summary>
    public virtual void Refresh()
    {
        _RefreshMainStat();
        _RefreshSubStat();
        _RefreshLabel();
    }
    public virtual void CloseWindow()
    {

    }

    public void SetMainItem(ItemInstanceInfo itemInstanceInfo)
    {
        if (m_MainItemPos == null) return;
        if (m_MainItemPos.transform.childCount > 0) NGUITools.DestroyChildren(m_MainItemPos.transform);

        if (m_MainItemPos != null)
        {
            GameObject itemgridtemplate = GetEquipDetailObject();
            GameObject sourceobject = NGUITools.AddChild(m_MainItemPos, itemgridtemplate);
            sourceobject.GetComponent<Hero_Item_GridItem>().ITEM_INSTANCE = itemInstanceInfo;
            sourceobject.GetComponent<BoxCollider>().enabled = false;
            m_MainItemGridItem = sourceobject.GetComponent<Hero_Item_GridItem>();
            // Clears the cost label each time a new main item is shown.
            _LabelInit();
        }

        // The simulation starts from the item's own ITEM_HAVE_EXP with 0 as the second argument.
        // Because it calls through m_MainItemInstanceInfo, a null main item throws here.
        if (m_MainItemUpGradSimulInfo == null)
        {
            m_MainItemUpGradSimulInfo = m_MainItemInstanceInfo.SimulateLevelUp(m_MainItemInstanceInfo.ITEM_HAVE_EXP, 0);
        }

    }

    public virtual void Refresh_SelectedLeftView(ItemInstanceInfo SelectedItemInfo, int nSelectedCount = 0)
    {

    }
    public virtual void RefreshLeftView()
    {

    }

    /// <summary>
    /// Base defaults reject every item. Subclasses supply the real material rules.
    /// </summary>
    public virtual bool IsValidMaterial_MasterEquipRankup(ItemInstanceInfo _ClickedItem)
    {
        return false;
    }

    public virtual bool CheckItem(ItemInstanceInfo _ClickedItem)
    {
        bool bRet = false;
        return bRet;
    }

    public virtual bool CheckGridCount(ItemInstanceInfo _ClickedItem)
    {
        bool bRet = false;
        return bRet;
    }
    #endregion

    #region #Label

    /// <summary>
    /// Empties the required-cost label; subclasses can extend this.
    /// </summary>
    protected virtual void _LabelInit()
    {
        if (m_RequireCostLabel != null)
        {
            m_RequireCostLabel.text = string.Empty;
        }
    }

    protected virtual void _RefreshLabel()
    {

    }

    protected virtual void _EnterLabel()
    {

    }

    #endregion

    /// <summary>
    /// Draws one main stat row chosen by subtype: WEAPON_ATTACK for weapons, ITEM_DEFENCE for body,
    /// head and boots. Rings, necklaces and other subtypes leave the row untouched. Requires a
    /// non-null main item.
    /// </summary>
    void _RefreshMainStat()
    {
        if (m_MainStatEventHandler == null) return;

        switch (m_MainItemInstanceInfo.Template.ItemSubType)
        {
            case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_WEAPON:
                {
                    float fMainStat = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.WEAPON_ATTACK, m_MainItemInstanceInfo.ITEM_GROWTEMPLATE);
                    // The string key is built from the enum name, giving "STRING_ITEM_BASE_DAMAGE"
                    // here.
                    string sKey = "STRING_" + eGrowStatusType.ITEM_BASE_DAMAGE.ToString();
                    string sFormat = BaseManager<StringTable>.Instance.GetString(sKey);
                    m_MainStatEventHandler.SetStat(sFormat, fMainStat, eItemStatStateType.ITEM_STAT_NORMAL, true);

                    if( m_bShowSimulStat && m_MainSimulStatEventHandler != null )
                    {
                        m_MainSimulStatEventHandler.SelfObject.SetActive(true);
                        float fMainSimulStat = fMainStat;
                        // With no simulation, the simulated stat equals the current one, so the
                        // row falls to the NORMAL case with a value of 0.
                        if (m_MainItemUpGradSimulInfo != null)
                        {
                            fMainSimulStat = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.WEAPON_ATTACK, m_MainItemUpGradSimulInfo.ITEM_GROWTEMPLATE);
                        }

                        // 시뮬을 사용하는데..계산값이 변하지 않을때..
                        if (fMainStat > fMainSimulStat)
                        {
                            m_MainSimulStatEventHandler.SetStat(sFormat, fMainStat, eItemStatStateType.ITEM_STAT_DOWN, false);
                        }
                        else if (fMainStat < fMainSimulStat)
                        {
                            m_MainSimulStatEventHandler.SetStat(sFormat, fMainSimulStat, eItemStatStateType.ITEM_STAT_UP, false);
                        }
                        else
                        {
                            m_MainSimulStatEventHandler.SetStat(sFormat, fMainSimulStat - fMainStat, eItemStatStateType.ITEM_STAT_NORMAL, false);
                        }
                    }
                    else if (m_MainSimulStatEventHandler != null)
                    {
                        m_MainSimulStatEventHandler.SelfObject.SetActive(false);
                    }
                        
                    
                }
                break;
            case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BODY:
            case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HEAD:
            case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BOOTS:
                {
                    // Same flow as the weapon branch, but with the defence formula and the
                    // ITEM_BASE_DEFENSE label key.
                    float fMainStat = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.ITEM_DEFENCE, m_MainItemInstanceInfo.ITEM_GROWTEMPLATE);

                    string sKey = "STRING_" + eGrowStatusType.ITEM_BASE_DEFENSE.ToString();
                    string sFormat = BaseManager<StringTable>.Instance.GetString(sKey);
                    m_MainStatEventHandler.SetStat(sFormat, fMainStat, eItemStatStateType.ITEM_STAT_NORMAL, true);

                    if( m_bShowSimulStat && m_MainSimulStatEventHandler != null )
                    {
                        m_MainSimulStatEventHandler.SelfObject.SetActive(true);
                        float fMainSimulStat = fMainStat;
                        if (m_MainItemUpGradSimulInfo != null)
                        {
                            fMainSimulStat = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.ITEM_DEFENCE, m_MainItemUpGradSimulInfo.ITEM_GROWTEMPLATE);
                        }

                        // 시뮬을 사용하는데..계산값이 변하지 않을때..
                        if (fMainStat > fMainSimulStat)
                        {
                            m_MainSimulStatEventHandler.SetStat(sFormat,fMainStat, eItemStatStateType.ITEM_STAT_DOWN, false);
                        }
                        else if (fMainStat < fMainSimulStat)
                        {
                            m_MainSimulStatEventHandler.SetStat(sFormat, fMainSimulStat, eItemStatStateType.ITEM_STAT_UP, false);
                        }
                        else
                        {
                            m_MainSimulStatEventHandler.SetStat(sFormat, fMainSimulStat - fMainStat, eItemStatStateType.ITEM_STAT_NORMAL, false);
                        }
                    }
                    else if (m_MainSimulStatEventHandler != null)
                    {
                        m_MainSimulStatEventHandler.SelfObject.SetActive(false);
                    }
                }
                break;
            // Rings and necklaces get no main stat row change.
            case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RING:
            case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_NECK:
                break;
        }
    }



    #region #Child_Override_Function
    public virtual void RemoveEquipedItem()
    {

    }

    /// <summary> 아이템 제거 </summary>
    public virtual void RemoveItem(ItemInstanceInfo _ClickedItem)
    {

    }

    /// <summary>
    /// The base returns -1; subclasses give the material count needed to reach max level.
    /// </summary>
    public virtual int GetMaxLevelRequireCount(ItemInstanceInfo _ClickedItem, int SelectedCount = 0)
    {
        return -1;
    }

    /// <summary> 아이템 추가 </summary>
    public virtual bool AddItem(ItemInstanceInfo _ClickedItem, int SelectedCount = 0)
    {
        bool bRet = false;
        return bRet;
    }
    #endregion
    // val구조체 Copy에는 무리가 없지만 ItemInstance가 class라서......
    // ItemInstanceInfo객체를 만들고 한번 Parse를 거친다
    protected void _CopyItem(ItemInstanceInfo srcItemInfo)
    {
        // A null source returns early, so the previous copy is kept.
        if (srcItemInfo == null)
            return;
        ItemInstanceInfo newItemInfo = BaseManager<ItemManager>.Instance.CreateItem(srcItemInfo.TemplateID, true);
        // The new item is created from the same template and then filled from the source's
        // dictionary form.
        newItemInfo.Parse(srcItemInfo.ToDictionary());
        m_prevItemInstanceInfo = newItemInfo;
    }

    /// <summary>
    /// Walks the current grow values and fills sub rows in order. iPos counts only the rows
    /// actually used, so skipped stats leave no gap, and the loop stops once the rows run out.
    /// Exits early if either item or either grow template is missing.
    /// </summary>
    void _RefreshSubStat()
    {
        if (m_arrSubSimulStatEventHandler == null)
            return;
        if (m_arrSubStatEventHandler == null || m_arrSubSimulStatEventHandler == null || m_MainItemInstanceInfo == null || m_MainItemUpGradSimulInfo == null)
        {
            return;
        }

        GrowTemplateData originGrowTemplateData = m_MainItemInstanceInfo.MakeVirtualStat_Level_Reinforce();
        GrowTemplateData simulGrowTemplateData = m_MainItemUpGradSimulInfo.MakeVirtualStat_Level_Reinforce();

        if (originGrowTemplateData == null || simulGrowTemplateData == null || originGrowTemplateData.VALUES == null)
        {
            return;
        }

        for (int i = 0, iPos = 0; i < originGrowTemplateData.VALUES.Count && iPos < m_arrSubStatEventHandler.Length; i++)
        {
            stGrowValue stValue = originGrowTemplateData.VALUES[i];

            // ITEM_BASE_MAX_DAMAGE는 ITEM_BASE_DAMAGE에 포함되므로 건너뛴다
            if (stValue.statusType == eGrowStatusType.ITEM_BASE_MAX_DAMAGE)
            {
                continue;
            }

            float originValue = 0;
            float simulValue = 0;
            string sFormat = string.Empty;

            originValue = stValue.fValue;
            // The current row gets a string key, while the simulated rows below are given the
            // status type itself.
            sFormat = "STRING_" + stValue.statusType.ToString("F");

			if( m_arrSubStatEventHandler[iPos] != null )
            	m_arrSubStatEventHandler[iPos].SetStat(sFormat, originValue, eItemStatStateType.ITEM_STAT_NORMAL, true);

            simulValue = originValue;
            if( m_bShowSimulStat )
            {
                // The simulated value is looked up by status type rather than by index, so the two
                // value lists need not share an order.
                simulValue = simulGrowTemplateData.GetValue(stValue.statusType);

                if ( m_arrSubSimulStatEventHandler.Length > iPos && m_arrSubSimulStatEventHandler[iPos] != null)
                {
                    // final 비교하기 전에 올림,내림,반올림 처리를 해준다( 소숫점 2째 자리)
                    if (m_arrSubSimulStatEventHandler[iPos].SelfObject != null)
                        m_arrSubSimulStatEventHandler[iPos].SelfObject.SetActive(true);

                    // Both values are scaled by 10, rounded with eRoundingType.OFF and scaled
                    // back, so the compare works on one decimal place.
                    originValue = HavanaGlobal.RoundToInt(originValue * 10, eRoundingType.OFF);
                    simulValue = HavanaGlobal.RoundToInt(simulValue * 10, eRoundingType.OFF);

                    originValue = originValue * 0.1f;
                    simulValue = simulValue * 0.1f;

                    // A positive result means the current value is larger and shows as DOWN; a
                    // negative result shows the simulated value as UP; equality shows 0 as NORMAL.
                    int ivalue = HavanaGlobal.CompareFloat(originValue, simulValue, 1);
                    if (ivalue > 0)
                    {
                        m_arrSubSimulStatEventHandler[iPos].SetStat(stValue.statusType, originValue, eItemStatStateType.ITEM_STAT_DOWN, false);
                    }
                    else if (ivalue < 0)
                    {
                        m_arrSubSimulStatEventHandler[iPos].SetStat(stValue.statusType, simulValue, eItemStatStateType.ITEM_STAT_UP, false);
                    }
                    else
                    {
                        m_arrSubSimulStatEventHandler[iPos].SetStat(stValue.statusType, 0, eItemStatStateType.ITEM_STAT_NORMAL, false);
                    }
                }
            }
            else
            {
                // With simulation off, each paired simulated row is hidden instead of being
                // filled.
                if( m_arrSubSimulStatEventHandler.Length > iPos 
                    && m_arrSubSimulStatEventHandler[iPos] != null
                    && m_arrSubSimulStatEventHandler[iPos].SelfObject != null
                    )
                {
                    m_arrSubSimulStatEventHandler[iPos].SelfObject.SetActive(false);
                }
            }

            // Advanced only for stats that were shown, keeping rows and values aligned.
            iPos++;
        }
    }

    /// <summary>
    /// Closes this window and its UI camera in UIGateKeeper. RestoreCameraEventMask makes the
    /// matching Open calls with the same key.
    /// </summary>
    public void SetCameraEventMaskNothing()
    {
        UIGateKeeper.Close(this);
        UIGateKeeper.CloseUICamera(this);
    }

    public void RestoreCameraEventMask()
    {
        UIGateKeeper.Open(this);
        UIGateKeeper.OpenUICamera(this);
    }

    /// <summary>
    /// Goes through the MAIN_ITEM_INSTANCE getter and does nothing without an item template.
    /// Otherwise it shows the not-enough popup for the rank-up wealth ID.
    /// </summary>
    protected void ShowPopUp_NotEnoughMoney()
    {
        if (MAIN_ITEM_INSTANCE == null || MAIN_ITEM_INSTANCE.Template == null)
            return;
        BaseManager<PopupManager>.Instance.MakePopupNotEnoughObject(MAIN_ITEM_INSTANCE.Template.RankupRequireWealthID);
    }


}
