/*
 * Shows the members of the guild manager's MyGuildData in a scrolling grid, sortable by donation,
 * level, rank or connect time, ascending or descending. OpenUI copies the members into m_ListData
 * and grows or shrinks the pooled grid rows to match. Refresh then sorts that list in place and
 * writes each entry into the row at the same index. The sort picker keeps the active type in one
 * label and the other three in a dropdown of buttons, and button clicks map back to enum values in
 * the same order that skips the active type. Clicking a row opens a detail view that can reload
 * the list through OpenUI.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 길드원 목록 화면 스크립트
/// </summary>
public class Ui_GuildMemberListPage : Ui_GuildMemberBasePage
{
    
    /// <summary>
    /// Parent of the spawned rows; it is repositioned and its drag reset after rows are added.
    /// </summary>
    [SerializeField]
    private ScrollGridView m_Grid;
    [SerializeField]
    private GameObject m_PrefabGrid;
    /// <summary>
    /// Caption of the currently active sort type.
    /// </summary>
    [SerializeField]
    private UILabel m_UsingSort;
    /// <summary>
    /// Labels of the three inactive sort types, in ascending enum order of the types they show; the
    /// handler for button N resolves slot N through GetNotUsingType.
    /// </summary>
    [SerializeField]
    private List<UILabel> m_ListNotUsingSort = new List<UILabel>();
    /// <summary>
    /// Only one of the two order buttons is active: the descend button while descending, the ascend
    /// button otherwise, and clicking the visible one flips the order.
    /// </summary>
    [SerializeField]
    private GameObject m_DescendButton;
    [SerializeField]
    private GameObject m_AscendButton;
    /// <summary>
    /// Dropdown tween for the inactive sort buttons; IsTweenSpread records whether it was last
    /// played forward, meaning open.
    /// </summary>
    [SerializeField]
    private TweenScale m_SortSpreadTween;
    [SerializeField]
    private Ui_GuildMemberDetailAction m_DetailView;

    /// <summary>
    /// Pooled row components, index-matched to m_ListData; _PrepareGrid resizes the pool and
    /// _FillGrid writes into it.
    /// </summary>
    private List<Ui_GuildMember_GridItem> m_ListGrid = new List<Ui_GuildMember_GridItem>();
    private List<GuildMemberData> m_ListData = new List<GuildMemberData>();
    
    /// <summary>
    /// COUNT means no type is active, which _SelectSort always treats as a change.
    /// </summary>
    private eGuildMemberSortType SortType;
    /// <summary>
    /// Starts true, matching the descending order InitUI asks for.
    /// </summary>
    private bool IsSortDescending = true;
    private bool IsTweenSpread;

    public override void InitUI()
    {
        base.InitUI();
        if(m_ListData == null)
        {
            m_ListData = new List<GuildMemberData>();
        }
        m_ListData.Clear();

        // SortType is cleared first so this call always writes the sort labels.
        SortType = eGuildMemberSortType.COUNT;
        _SelectSort(eGuildMemberSortType.Donation);
        // IsSortDescending already starts true, so this returns early and leaves both order
        // buttons as they are.
        _SetDescending(true);

        if(m_SortSpreadTween != null)
        {
            // PlayForward sets a forward direction so that ResetToBeginning samples the start
            // value; disabling then halts playback, leaving the dropdown collapsed to match
            // IsTweenSpread being false.
            m_SortSpreadTween.PlayForward();
            m_SortSpreadTween.ResetToBeginning();
            m_SortSpreadTween.enabled = false;
        }
        IsTweenSpread = false;

        if (m_DetailView != null)
        {
            m_DetailView.InitUI();
        }
    }

    /// <summary>
    /// Sorts before filling so each row receives the entry at its sorted position; it does not
    /// reread the guild data or resize the grid, which OpenUI does.
    /// </summary>
    public override void Refresh()
    {
        base.Refresh();
        _ApplySort();
        _FillGrid();
    }

    public override void OpenUI()
    {
        // Data is loaded first because _PrepareGrid sizes the pool from m_ListData.Count.
        _PrepareData();
        _PrepareGrid();
        if (m_SortSpreadTween != null)
        {
            m_SortSpreadTween.PlayForward();
            m_SortSpreadTween.ResetToBeginning();
            m_SortSpreadTween.enabled = false;
        }
        if (m_DetailView != null)
        {
            m_DetailView.gameObject.SetActive(false);
        }
        base.OpenUI();
    }

    #region Internal_Functions

    /// <summary>
    /// Makes sType the active sort and rewrites the labels, treating enum values 0 to 3 as the sort
    /// types: the active name goes into m_UsingSort and the other three fill m_ListNotUsingSort in
    /// ascending order. With value 2 active, slots 0, 1 and 2 get values 0, 1 and 3. Returns false
    /// without touching labels when sType is already active. A missing or null slot is skipped but
    /// still uses up its index, so later names keep their positions.
    /// </summary>
    private bool _SelectSort(eGuildMemberSortType sType)
    {
        if (SortType == sType)
        {
            return false;
        }

        if(m_ListNotUsingSort == null)
        {
            m_ListNotUsingSort = new List<UILabel>();
        }

        SortType = sType;
        int notUsingIndex = 0;
        for (int i = 0; i < 4; i++)
        {
            eGuildMemberSortType curType = (eGuildMemberSortType)i;
            if (curType == SortType)
            {
                if (m_UsingSort != null)
                {
                    m_UsingSort.text = _GetSortTypeString(curType);
                }
            }
            else
            {
                if (m_ListNotUsingSort.Count > notUsingIndex && m_ListNotUsingSort[notUsingIndex] != null)
                {
                    m_ListNotUsingSort[notUsingIndex].text = _GetSortTypeString(curType);
                }
                notUsingIndex++;
            }
        }

        return true;
    }

    /// <summary>
    /// Maps a sort type to its localized caption; any other value, such as COUNT, gives an empty
    /// string.
    /// </summary>
    private string _GetSortTypeString(eGuildMemberSortType nSortType)
    {
        switch (nSortType)
        {
            case eGuildMemberSortType.Donation:
                return HavanaString.GetCommonString(eHavanaStringKey.STRING_KEY_GUILD_SORT_DONATION);
            case eGuildMemberSortType.Level:
                return HavanaString.GetCommonString(eHavanaStringKey.STRING_KEY_GUILD_SORT_LEVEL);
            case eGuildMemberSortType.Rank:
                return HavanaString.GetCommonString(eHavanaStringKey.STRING_KEY_GUILD_SORT_RANK);
            case eGuildMemberSortType.ConnectTime:
                return HavanaString.GetCommonString(eHavanaStringKey.STRING_KEY_GUILD_SORT_CONNECT);
        }
        return string.Empty;
    }

    /// <summary>
    /// Stores the order and shows the descend button when descending and the ascend button
    /// otherwise; returns false and changes nothing when the order already matches.
    /// </summary>
    private bool _SetDescending(bool isDescending)
    {
        if (IsSortDescending == isDescending)
        {
            return false;
        }
        IsSortDescending = isDescending;
        if (m_DescendButton != null)
        {
            m_DescendButton.SetActive(IsSortDescending);
        }
        if (m_AscendButton != null)
        {
            m_AscendButton.SetActive(!IsSortDescending);
        }

        return true;
    }

    /// <summary>
    /// Reverses the label layout of _SelectSort. It walks values 0 to 3, adds one to the offset
    /// once it passes the active type, and returns the value whose position among the inactive ones
    /// equals button_index. With value 1 active, button 0 gives 0, button 1 gives 2 (i = 2 = 1 + 1)
    /// and button 2 gives 3. Returns COUNT, which the click handlers treat as no action, when the
    /// label list is absent, the index is past its count or no value matches.
    /// </summary>
    private eGuildMemberSortType GetNotUsingType(int button_index)
    {
        if (m_ListNotUsingSort == null)
        {
            return eGuildMemberSortType.COUNT;
        }
        if (button_index > m_ListNotUsingSort.Count)
        {
            return eGuildMemberSortType.COUNT;
        }
        int nowIndex = 0;
        for (int i = 0; i < 4; i++)
        {
            if ((int)SortType == i)
            {
                nowIndex++;
            }
            else if (i == button_index + nowIndex)
            {
                return (eGuildMemberSortType)i;
            }
        }
        return eGuildMemberSortType.COUNT;
    }

    #endregion

    #region OnClick_Functions

    /// <summary>
    /// Plays the tween forward to spread the dropdown and in reverse to collapse it, flipping
    /// IsTweenSpread each time.
    /// </summary>
    public void OnClickUsingButton()
    {
        if (m_SortSpreadTween != null)
        {
            if (IsTweenSpread)
            {
                m_SortSpreadTween.PlayReverse();
                IsTweenSpread = false;
            }
            else
            {
                m_SortSpreadTween.PlayForward();
                IsTweenSpread = true;
            }
        }
    }

    /// <summary>
    /// Switches to the type on the first inactive button, re-sorts and refills the rows, then
    /// toggles the dropdown, which collapses it when it was spread to make this choice.
    /// </summary>
    public void OnClickNotUsing_0()
    {
        eGuildMemberSortType sType = GetNotUsingType(0);
        if (sType == eGuildMemberSortType.COUNT)
        {
            return;
        }
        _SelectSort(sType);
        Refresh();
        OnClickUsingButton();
    }

    /// <summary>
    /// Same flow as OnClickNotUsing_0 for the second inactive button.
    /// </summary>
    public void OnClickNotUsing_1()
    {
        eGuildMemberSortType sType = GetNotUsingType(1);
        if (sType == eGuildMemberSortType.COUNT)
        {
            return;
        }
        _SelectSort(sType);
        Refresh();
        OnClickUsingButton();
    }

    /// <summary>
    /// Same flow as OnClickNotUsing_0 for the third inactive button.
    /// </summary>
    public void OnClickNotUsing_2()
    {
        eGuildMemberSortType sType = GetNotUsingType(2);
        if (sType == eGuildMemberSortType.COUNT)
        {
            return;
        }
        _SelectSort(sType);
        Refresh();
        OnClickUsingButton();
    }

    /// <summary>
    /// The descend button is visible only while descending, so clicking it switches to ascending
    /// and re-sorts.
    /// </summary>
    public void OnClickDescendButton()
    {
        _SetDescending(false);
        Refresh();
    }

    /// <summary>
    /// Mirror of OnClickDescendButton: the visible ascend button switches back to descending.
    /// </summary>
    public void OnClickAscendButton()
    {
        _SetDescending(true);
        Refresh();
    }

    #endregion

    #region Data&Grid_Controls

    /// <summary>
    /// Rebuilds m_ListData from the manager's member dictionary; entries come in dictionary
    /// enumeration order and stay unsorted until Refresh runs _ApplySort.
    /// </summary>
    private void _PrepareData()
    {
        if (m_ListData == null)
        {
            m_ListData = new List<GuildMemberData>();
        }

        m_ListData.Clear();

        foreach (KeyValuePair<string, GuildMemberData> each in BaseManager<ClientGuildManager>.Instance.MyGuildData.MemberList)
        {
            m_ListData.Add(each.Value);
        }
    }

    /// <summary>
    /// Resizes the row pool to m_ListData.Count without filling it. Growing instantiates the prefab
    /// under m_Grid; shrinking destroys rows from the end. With 12 members and 8 rows, 4 rows are
    /// added; with 5 members and 8 rows the loop runs for i = 8, 7, 6 and removes rows 7, 6 and 5.
    /// </summary>
    private void _PrepareGrid()
    {
        if (m_ListData == null)
        {
            m_ListData = new List<GuildMemberData>();
        }

        if (m_ListGrid == null)
        {
            m_ListGrid = new List<Ui_GuildMember_GridItem>();
        }

        if (m_ListData.Count > m_ListGrid.Count)
        {
            int addCount = m_ListData.Count - m_ListGrid.Count;
            // Without a prefab or grid nothing can be added, and the pool stays smaller than the
            // data.
            if (m_PrefabGrid == null || m_Grid == null)
            {
                return;
            }
            for (int i = 0; i < addCount; i++)
            {
                GameObject oAdded = NGUITools.AddChild(m_Grid.gameObject, m_PrefabGrid);
                // A failed spawn stops growth, and an instance without the row component is
                // destroyed so it does not linger in the grid; rows that were not created are
                // skipped by _FillGrid.
                if (oAdded == null)
                {
                    break;
                }
                Ui_GuildMember_GridItem adComp = oAdded.GetComponent<Ui_GuildMember_GridItem>();
                if (adComp == null)
                {
                    Destroy(oAdded);
                    break;
                }
                m_ListGrid.Add(adComp);
            }
            if (m_Grid != null)
            {
                m_Grid.Reposition();
                m_Grid.ResetDragAmount();
            }
        }
        else
        {
            for (int i = m_ListGrid.Count; i > m_ListData.Count; i--)
            {
                Destroy(m_ListGrid[i - 1].SelfObject);
                m_ListGrid.RemoveAt(i - 1);
            }
        }
    }

    /// <summary>
    /// Writes entry i of m_ListData into row i and redraws it, skipping members past the row count
    /// and null rows; each row gets _ShowDetailView as its click callback.
    /// </summary>
    private void _FillGrid()
    {
        if (m_ListData == null)
        {
            m_ListData = new List<GuildMemberData>();
        }
        if (m_ListGrid == null)
        {
            m_ListGrid = new List<Ui_GuildMember_GridItem>();
        }

        for (int i = 0; i < m_ListData.Count; i++)
        {
            if (m_ListGrid.Count <= i || m_ListGrid[i] == null)
            {
                continue;
            }
            m_ListGrid[i].SetData(m_ListData[i], _ShowDetailView);
            m_ListGrid[i].Refresh();
        }
    }

    #endregion

    #region Gird_Sub_Functions

    /// <summary>
    /// Hands the detail view OpenUI as ParentRefresh, so invoking that callback rereads the members
    /// and resizes the grid; rows are filled again only when Refresh runs.
    /// </summary>
    private void _ShowDetailView(GuildMemberData memData)
    {
        if (m_DetailView == null)
        {
            return;
        }
        m_DetailView.MemData = memData;
        m_DetailView.ParentRefresh = OpenUI;
        m_DetailView.OpenUI();
    }

    #endregion

    #region SortFunctions

    /// <summary>
    /// Sorts m_ListData in place with the comparer for SortType; COUNT or any other value leaves
    /// the order unchanged. List.Sort is not stable, so members with equal keys may change relative
    /// order between refreshes.
    /// </summary>
    private void _ApplySort()
    {
        if (m_ListData == null)
        {
            m_ListData = new List<GuildMemberData>();
        }
        switch (SortType)
        {
            case eGuildMemberSortType.Donation:
                m_ListData.Sort(_SortDonation);
                break;
            case eGuildMemberSortType.Level:
                m_ListData.Sort(_SortLevel);
                break;
            case eGuildMemberSortType.Rank:
                m_ListData.Sort(_SortRank);
                break;
            case eGuildMemberSortType.ConnectTime:
                m_ListData.Sort(_SortConnectTime);
                break;
        }
    }

    /// <summary>
    /// Descending puts higher DonateExp first and null members last; ascending reverses both. For
    /// DonateExp 5 against 9, descending returns 1, so 9 goes first.
    /// </summary>
    private int _SortDonation(GuildMemberData Data1, GuildMemberData Data2)
    {
        if (Data2 == null)
        {
            return Data1 == null ? 0 : (IsSortDescending ? -1 : 1);
        }
        if (Data1 == null)
        {
            return IsSortDescending ? 1 : -1;
        }

        if (Data1.DonateExp > Data2.DonateExp)
        {
            return IsSortDescending ? -1 : 1;
        }
        else if (Data1.DonateExp < Data2.DonateExp)
        {
            return IsSortDescending ? 1 : -1;
        }

        return 0;
    }
    /// <summary>
    /// Compares the account level of RepresentInfo; a member without RepresentInfo is placed like a
    /// null member, after the others when descending and before them when ascending.
    /// </summary>
    private int _SortLevel(GuildMemberData Data1, GuildMemberData Data2)
    {
        if (Data2 == null)
        {
            return Data1 == null ? 0 : (IsSortDescending ? -1 : 1);
        }
        if (Data1 == null)
        {
            return IsSortDescending ? 1 : -1;
        }
        if (Data2.RepresentInfo == null)
        {
            return Data1.RepresentInfo == null ? 0 : (IsSortDescending ? -1 : 1);
        }
        if (Data1.RepresentInfo == null)
        {
            return IsSortDescending ? 1 : -1;
        }

        if (Data1.RepresentInfo.GetAccountLevel() > Data2.RepresentInfo.GetAccountLevel())
        {
            return IsSortDescending ? -1 : 1;
        }
        else if (Data1.RepresentInfo.GetAccountLevel() < Data2.RepresentInfo.GetAccountLevel())
        {
            return IsSortDescending ? 1 : -1;
        }

        return 0;
    }
    /// <summary>
    /// Signs are reversed relative to the other comparers: descending puts lower Rank values and
    /// null members first. Ranks 3, 1, 2 sorted descending come out 1, 2, 3.
    /// </summary>
    private int _SortRank(GuildMemberData Data1, GuildMemberData Data2)
    {
        if (Data2 == null)
        {
            return Data1 == null ? 0 : (IsSortDescending ? 1 : -1);
        }
        if (Data1 == null)
        {
            return IsSortDescending ? -1 : 1;
        }

        if (Data1.Rank > Data2.Rank)
        {
            return IsSortDescending ? 1 : -1;
        }
        else if (Data1.Rank < Data2.Rank)
        {
            return IsSortDescending ? -1 : 1;
        }

        return 0;
    }
    /// <summary>
    /// Orders by LastLoginTicks, larger values first when descending; null members and members
    /// without RepresentInfo go last when descending and first when ascending.
    /// </summary>
    private int _SortConnectTime(GuildMemberData Data1, GuildMemberData Data2)
    {
        if (Data2 == null)
        {
            return Data1 == null ? 0 : (IsSortDescending ? -1 : 1);
        }
        if (Data1 == null)
        {
            return IsSortDescending ? 1 : -1;
        }
        if (Data2.RepresentInfo == null)
        {
            return Data1.RepresentInfo == null ? 0 : (IsSortDescending ? -1 : 1);
        }
        if (Data1.RepresentInfo == null)
        {
            return IsSortDescending ? 1 : -1;
        }

        if (Data1.RepresentInfo.LastLoginTicks > Data2.RepresentInfo.LastLoginTicks)
        {
            return IsSortDescending ? -1 : 1;
        }
        else if (Data1.RepresentInfo.LastLoginTicks < Data2.RepresentInfo.LastLoginTicks)
        {
            return IsSortDescending ? 1 : -1;
        }

        return 0;
    }

    #endregion
}
