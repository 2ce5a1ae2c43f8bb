/*
 * Builds the player's character list for a deck-setting screen, sorts it and fills a scroll grid
 * with one item per character. Awake fills a table of comparison functions indexed by sort type
 * and reads from game settings the order in which the other sort types break ties. OnEnable
 * collects the characters. _Refresh runs when the camp index, sort type or direction changes; it
 * sorts the list and rebuilds every grid item. The comparison uses the selected key first, then
 * the configured tie-break keys, then the character name.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

/// <summary>
/// Orders tie-break priorities by plain integer value, so the SortedDictionary below is walked from
/// the smallest configured order number upward.
/// </summary>
internal class MasterGridItemSortComparer : IComparer<int>
{
    public int Compare(int x, int y)
    {
        if (x == y)
        {
            return 0;
        }
        return x < y ? -1 : 1;
    }
}

public class BaseMasterList_EventHandler : CacheObject
{
    [SerializeField]
    protected GameObject m_MasterGridItem = null;

    [SerializeField]
    protected ScrollGridView m_Grid = null;

    [SerializeField]
    protected UILabel m_SortTitleLabel = null;

    [SerializeField]
    protected UIToggle m_AscendingSortBtn = null; //오름차순 내림차순 선택용

    /// <summary>
    /// The sort button whose type is currently selected; it is kept hidden while the other buttons
    /// are shown.
    /// </summary>
    protected DeckSetting_SortBtn_GridItem m_CurrentSortBtn = null;

    private BaseDeckSetting_EventHandler m_Parent = null;
    public BaseDeckSetting_EventHandler PARENT
    {
        get
        {
            return m_Parent;
        }
        set
        {
            m_Parent = value;
        }
    }

    protected eCampIndexType m_eCampIndex = eCampIndexType.CAMP_INDEX_STORY_1;

    /// <summary>
    /// Setting the camp index rebuilds the grid at once, because each grid item copies the index
    /// when it is created.
    /// </summary>
    public eCampIndexType CAMP_INDEX
    {
        get
        {
            return m_eCampIndex;
        }
        set
        {
            m_eCampIndex = value;
            _Refresh();
        }
    }

    /// <summary>
    /// false gives sortOption 1 in _SortComparer, which keeps each key's own direction; true
    /// negates every result, including the name tie-break.
    /// </summary>
    private bool m_bAscendingSort = false; //오름차순

    protected List<CharacterInstanceData> m_listMasterInstaceData = new List<CharacterInstanceData>();

    public List<CharacterInstanceData> LIST_INSTANCE
    {
        get
        {
            return m_listMasterInstaceData;
        }
    }

    //제일 처음에 들어가는 정렬 기준
    protected eMasterGridItemSortType m_eSortType = eMasterGridItemSortType.E_MASTER_SORT_TYPE_RANK;

    /// <summary>
    /// One slot per sort type, indexed by the enum value; slots not filled in InitSortFunction stay
    /// null.
    /// </summary>
    private SortFunction[] m_SortFunction = new SortFunction[(int)eMasterGridItemSortType.E_MASTER_SORT_TYPE_MAX_COUNT];

    public eMasterGridItemSortType SORT_TYPE
    {
        get
        {
            return m_eSortType;
        }
    }


    /// <summary>
    /// Maps a configured order number to a sort type; its iteration order is the tie-break order
    /// used by _SortComparer.
    /// </summary>
    private SortedDictionary<int, eMasterGridItemSortType> m_dicSortType = new SortedDictionary<int, eMasterGridItemSortType>(new MasterGridItemSortComparer());

    protected virtual void Awake()
    {
        InitSortFunction();
    }

    protected void InitSortFunction()
    {
        m_SortFunction[(int)eMasterGridItemSortType.E_MASTER_SORT_TYPE_ATK] = _SortATK;
        m_SortFunction[(int)eMasterGridItemSortType.E_MASTER_SORT_TYPE_DEF] = _SortDef;
        m_SortFunction[(int)eMasterGridItemSortType.E_MASTER_SORT_TYPE_HP] = _SortHp;
        m_SortFunction[(int)eMasterGridItemSortType.E_MASTER_SORT_TYPE_LV] = _SortLv;
        m_SortFunction[(int)eMasterGridItemSortType.E_MASTER_SORT_TYPE_PROPERTY] = _SortProperty;
        m_SortFunction[(int)eMasterGridItemSortType.E_MASTER_SORT_TYPE_RANK] = _SortRANK;
        m_SortFunction[(int)eMasterGridItemSortType.E_MASTER_SORT_TYPE_RARITY] = _SortRarity;
        m_SortFunction[(int)eMasterGridItemSortType.E_MASTER_SORT_TYPE_SOLDIER] = _SortSolderType;
        m_SortFunction[(int)eMasterGridItemSortType.E_MASTER_SORT_TYPE_TOTAL_DAMAGE] = _SortTotalDamage;

        // Cleared before refilling so that a second call does not leave stale priorities behind.
        m_dicSortType.Clear();

        foreach (var iterator in Enum.GetValues(typeof(eMasterGridItemSortType)))
        {
            // The enum value's name is the settings key; a type with no configured order is left
            // out of the tie-break chain.
            var strOrder = BaseManager<GameSetting>.Instance.GetMasterSortListInfo(iterator.ToString(), eMasterSortList.SORT_LIST);

            if (String.IsNullOrEmpty(strOrder)) continue;

            var iOrder = HavanaGlobal.GetInteger(strOrder);

            // When two types share an order number, the one met first in Enum.GetValues keeps the
            // slot. Example: RANK set to "1" and LV set to "2" means ties are broken by rank, then
            // by level.
            if (m_dicSortType.ContainsKey(iOrder))
                continue;

            m_dicSortType.Add(iOrder, (eMasterGridItemSortType)iterator);
        }
    }

    private delegate int SortFunction(CharacterInstanceData Data1, CharacterInstanceData Data2);

    protected virtual void OnEnable()
    {
        GetMasterList();
    }

    protected virtual void GetMasterList()
    {
        // The list is rebuilt from scratch each time the handler is enabled; a null source list
        // leaves it empty.
        m_listMasterInstaceData.Clear();

        var playarSelfCharacterInfo = BaseManager<UserManager>.Instance.GetSelf().Character_Instance;

        var allData = playarSelfCharacterInfo.GetSubCharacterList(false);

        if (null == allData)
            return;

        for (int iInstanceCount = 0; iInstanceCount < allData.Count; ++iInstanceCount)
        {
            CharacterInstanceData instanceData = allData[iInstanceCount];

            if (instanceData == null)
                continue;

            // Characters of category TOWER are left out of the list.
            if (instanceData.CharacterTemplate.GetInteger(eCharacterTemplateDataType.TYPE_CATEGORY) == (int)eCharacterCategory.E_CHARACTER_CATEGORY_TOWER)
                continue;

            // Entries without a factor table are still listed; only the preparation call is
            // skipped.
            if (instanceData.FACTOR_TABLE != null)
            {
                instanceData.FACTOR_TABLE.SetSubCharacterViewPassiveGrowTemplate(instanceData);
            }

            m_listMasterInstaceData.Add(instanceData);
        }
    }

    /// <summary>
    /// Rebuilds the grid. It needs both the grid and the item prefab, updates the sort title from
    /// settings and the string table, sorts the list in place, then creates one child per entry and
    /// wires each child back to this handler for clicks.
    /// </summary>
    protected virtual void _Refresh()
    {
        if ((m_Grid == null) || (m_MasterGridItem == null))
        {
            return;
        }

        if (null == m_listMasterInstaceData)
            return;

        if (m_SortTitleLabel != null)
        {
            m_SortTitleLabel.text = BaseManager<StringTable>.Instance.GetString(BaseManager<GameSetting>.Instance.GetMasterSortListInfo(m_eSortType.ToString(), eMasterSortList.SORT_STRING));
        }

        // Existing items are cleared first, so repeated refreshes do not stack duplicates.
        m_Grid.ClearData();

        // The sort changes m_listMasterInstaceData itself, so LIST_INSTANCE callers see the
        // displayed order afterwards.
        m_listMasterInstaceData.Sort(_SortComparer);

        for (int iInstanceCount = 0; iInstanceCount < m_listMasterInstaceData.Count; ++iInstanceCount)
        {
            var iObject = NGUITools.AddChild(m_Grid.SelfObject, m_MasterGridItem);

            if (iObject != null)
            {
                var handler = iObject.GetComponent<DeckSetting_MasterGridItem_EventHandler>();

                if (handler != null)
                {
                    handler.CampIndex = m_eCampIndex;
                    handler.CHARACTER_INSTANCE_DATA = m_listMasterInstaceData[iInstanceCount];
                    handler.PARENT_MASTER_LIST = this;
                    // Clicks on the item are routed to OnClickGridItem, which subclasses override.
                    handler.SetEventFunc(OnClickGridItem);
                }


                m_Grid.PushBack(iObject);
            }
        }

        // Reposition lays out all the newly added children in one pass after the loop.
        m_Grid.Reposition();
        m_Grid.ResetDragAmount();
    }

    /// <summary>
    /// Selecting the type that is already active does not re-sort; it only adopts SelectSortBtn as
    /// the current button when none is recorded yet. A new type shows the previous button again,
    /// hides the chosen one and rebuilds the grid. With a null button the type still changes and
    /// m_CurrentSortBtn is left as it is.
    /// </summary>
    public void RefreshSort(eMasterGridItemSortType eType, DeckSetting_SortBtn_GridItem SelectSortBtn = null)
    {
        if (m_eSortType == eType)
        {
            if (m_CurrentSortBtn == null && SelectSortBtn != null)
            {
                m_CurrentSortBtn = SelectSortBtn;
                m_CurrentSortBtn.HideBtn();
            }

            return;
        }

        if (SelectSortBtn != null)
        {
            if (m_CurrentSortBtn != null)
            {
                m_CurrentSortBtn.ShowBtn();
            }

            m_CurrentSortBtn = SelectSortBtn;
            SelectSortBtn.HideBtn();
        }
            

        m_eSortType = eType;

        _Refresh();
    }

    /// <summary>
    /// Same as the overload above, but the type is read from the button; a null button does
    /// nothing.
    /// </summary>
    public void RefreshSort(DeckSetting_SortBtn_GridItem SelectSortBtn)
    {
        if(SelectSortBtn == null)
        {
            return;
        }

        if (m_eSortType == SelectSortBtn.SORT_TYPE)
        {
            if (m_CurrentSortBtn == null)
            {
                m_CurrentSortBtn = SelectSortBtn;
                m_CurrentSortBtn.HideBtn();
            }
            return;

        }
        else
        {
            if (m_CurrentSortBtn != null)
            {
                m_CurrentSortBtn.ShowBtn();
            }

            m_eSortType = SelectSortBtn.SORT_TYPE;
            SelectSortBtn.HideBtn();
            m_CurrentSortBtn = SelectSortBtn;

            _Refresh();

        }
    }

    public virtual void OnClickGridItem(DeckSetting_MasterGridItem_EventHandler ClickItem)
    {

    }

    /// <summary>
    /// A negative result places Data1 first. Nulls go last in either direction because they return
    /// before sortOption applies. Example with the default descending order: ranks 5 and 3 give
    /// _SortRANK -1, times 1, so rank 5 comes first; with ascending set the result becomes 1 and
    /// rank 3 comes first.
    /// </summary>
    protected virtual int _SortComparer(CharacterInstanceData Data1, CharacterInstanceData Data2)
    {
        if (Data1 == Data2)
        {
            return 0;
        }
        if (Data1 == null)
        {
            return 1;
        }
        if (Data2 == null)
        {
            return -1;
        }

        var sortOption = (m_bAscendingSort == false) ? 1 : -1;

        // The selected sort type needs a comparison function registered in InitSortFunction, since
        // this slot is called directly.
        var ireturn = m_SortFunction[(int)m_eSortType](Data1, Data2);

        if (ireturn != 0)
            return ireturn * sortOption;

        //기존 정렬 실패시 설정되어있는 정렬 순서대로 정렬

        foreach (var iterator in m_dicSortType)
        {
            // The primary key is skipped here because it already compared equal.
            if (iterator.Value == m_eSortType)
            {
                continue;
            }

            if (m_SortFunction[(int)iterator.Value] != null)
            {
                ireturn = m_SortFunction[(int)iterator.Value](Data1, Data2);

                if (ireturn != 0)
                {
                    return ireturn * sortOption;
                }
            }

        }

        //그래도 같으면 이름 순 오름차순 정렬
        var data1Name = BaseManager<CharacterManager>.Instance.GetCharacterInfo(Data1.CharacterTemplate, eCharacterInfoDataType.NAME);
        var data2Name = BaseManager<CharacterManager>.Instance.GetCharacterInfo(Data2.CharacterTemplate, eCharacterInfoDataType.NAME);

        // The name comparison is reduced to sortOption or its negative. With sortOption 1, "A"
        // against "B" gives -1, so A comes first; the ascending toggle reverses that.
        var iComparerResult = data1Name.CompareTo(data2Name);
        if (iComparerResult > 0)
        {
            return sortOption;
        }
        if (iComparerResult < 0)
        {
            return -sortOption;
        }

        return 0;
    }

    /// <summary>
    /// Reads the toggle's state, so m_AscendingSortBtn must be assigned, then rebuilds the grid in
    /// the new direction.
    /// </summary>
    public void AscendingSortClicked()
    {
        m_bAscendingSort = m_AscendingSortBtn.value;

        _Refresh();
    }


    #region Mater Sorting Define

    /// <summary>
    /// Higher rarity comes first, before the direction flag is applied.
    /// </summary>
    private int _SortRarity(CharacterInstanceData Data1, CharacterInstanceData Data2)
    {
        var rarity1 = Data1.CharacterTemplate.GetInteger(eCharacterTemplateDataType.RARITY);
        var rarity2 = Data2.CharacterTemplate.GetInteger(eCharacterTemplateDataType.RARITY);
        if (rarity1 > rarity2)
        {
            return -1;
        }
        if (rarity1 < rarity2)
        {
            return 1;
        }
        return 0;
    }

    private int _SortRANK(CharacterInstanceData Data1, CharacterInstanceData Data2)
    {
        if (Data1.Rank > Data2.Rank)
        {
            return -1;        
        }
        if (Data1.Rank < Data2.Rank)
        {
            return 1;          
        }
        return 0;
    }

    /// <summary>
    /// Property and soldier type put the lower enum value first, the opposite of the stat-style
    /// keys around them.
    /// </summary>
    private int _SortProperty(CharacterInstanceData Data1, CharacterInstanceData Data2)
    {
        var ePropertyType1 = (eCharacterProperty)Data1.CharacterTemplate.GetInteger(eCharacterTemplateDataType.PROPERTY);
        var ePropertyType2 = (eCharacterProperty)Data2.CharacterTemplate.GetInteger(eCharacterTemplateDataType.PROPERTY);

        if (ePropertyType1 > ePropertyType2)
        {
            return 1;
        }
        if (ePropertyType1 < ePropertyType2)
        {
            return -1;
        }
        return 0;
    }

    private int _SortSolderType(CharacterInstanceData Data1, CharacterInstanceData Data2)
    {
        var eSolderType1 = (eCharacterSoldier)Data1.CharacterTemplate.GetInteger(eCharacterTemplateDataType.TYPE_SOLDIER);
        var eSolderType2 = (eCharacterSoldier)Data2.CharacterTemplate.GetInteger(eCharacterTemplateDataType.TYPE_SOLDIER);

        if (eSolderType1 > eSolderType2)
        {
            return 1;
        }
        if (eSolderType1 < eSolderType2)
        {
            return -1;
        }
        return 0;
    }
    private int _SortLv(CharacterInstanceData Data1, CharacterInstanceData Data2)
    {
        if (Data1.LEVEL > Data2.LEVEL)
        {
            return -1;
        }
        if (Data1.LEVEL < Data2.LEVEL)
        {
            return 1;
        }

        return 0;
    }

    /// <summary>
    /// Total damage adds GetAttackValueWeight to the TOTAL_DAMAGE stat, and the higher sum comes
    /// first.
    /// </summary>
    private int _SortTotalDamage(CharacterInstanceData Data1, CharacterInstanceData Data2)
    {
        var fTotalDamage1 = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.TOTAL_DAMAGE, Data1.FACTOR_TABLE) +
                            BaseManager<FormulaTableManager>.Instance.GetAttackValueWeight(Data1);

        var fTotalDamage2 = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.TOTAL_DAMAGE, Data2.FACTOR_TABLE) +
                            BaseManager<FormulaTableManager>.Instance.GetAttackValueWeight(Data2);

        if (fTotalDamage1 > fTotalDamage2)
        {
            return -1;
        }
        if (fTotalDamage1 < fTotalDamage2)
        {
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// ATK, DEF and HP each compare one CalcStat value from the factor table, with the higher value
    /// first.
    /// </summary>
    private int _SortATK(CharacterInstanceData Data1, CharacterInstanceData Data2)
    {
        var fAtk1 = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.ATTACK_DAMAGE, Data1.FACTOR_TABLE);
        var fAtk2 = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.ATTACK_DAMAGE, Data2.FACTOR_TABLE);

        if (fAtk1 > fAtk2)
        {
            return -1;
        }
        if (fAtk1 < fAtk2)
        {
            return 1;
        }
        return 0;
    }
    private int _SortDef(CharacterInstanceData Data1, CharacterInstanceData Data2)
    {
        var fDef1 = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.TOTAL_DEFENCE, Data1.FACTOR_TABLE);
        var fDef2 = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.TOTAL_DEFENCE, Data2.FACTOR_TABLE);

        if (fDef1 > fDef2)
        {
            return -1;
        }
        if (fDef1 < fDef2)
        {
            return 1;
        }
        return 0;
    }
    private int _SortHp(CharacterInstanceData Data1, CharacterInstanceData Data2)
    {
        var fHp1 = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.DEFENCE_MAX_HP, Data1.FACTOR_TABLE);
        var fHp2 = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.DEFENCE_MAX_HP, Data2.FACTOR_TABLE);

        if (fHp1 > fHp2)
        {
            return -1;
        }
        if (fHp1 < fHp2)
        {
            return 1;
        }

        return 0;
    }
    #endregion
}
