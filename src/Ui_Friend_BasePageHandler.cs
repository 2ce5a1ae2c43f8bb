using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A page of the friend window (friends, sent requests, ...): takes its list from the window
/// (SetFriendList), sorts it with _SortComparer and puts one row per friend, made from
/// m_GridItemPrefab, into the grid. An empty list shows GetEmptyFriendString instead.
/// </summary>
public abstract class Ui_Friend_BasePageHandler : MonoBehaviour
{
    [SerializeField]
    protected Ui_Friend_EventHandler Parent_Handler;

    [SerializeField]
    protected ScrollGridView m_Grid;
    [SerializeField]
    protected GameObject m_GridItemPrefab;
    [SerializeField]
    protected UILabel m_EmptyLabel;

    protected List<FriendInstanceData> m_FriendList;

    // Called once a Refresh has redrawn the page.
    protected Action m_OnRefreshEnd;

    public abstract void Refresh(Action onRefreshEndMethod = null);

    // Sets the page's refresh throttle.
    protected abstract void SetDataSetting();

    // Fills m_FriendList from Parent_Handler.
    protected abstract void SetFriendList();

    protected abstract string GetEmptyFriendString();

    public virtual void Awake()
    {
        SetDataSetting();
    }

    /// <summary>Empties the grid and hides the empty-list message.</summary>
    public void InitView()
    {
        if (m_Grid != null)
            m_Grid.ClearData(true);

        if (m_EmptyLabel != null)
            m_EmptyLabel.gameObject.SetActive(false);
    }

    public virtual void RefreshView()
    {
        InitView();

        if (Parent_Handler != null)
            SetFriendList();

        bool isEmpty = (m_FriendList == null || m_FriendList.Count == 0);
        if (m_EmptyLabel != null)
        {
            m_EmptyLabel.gameObject.SetActive(isEmpty);
            if (isEmpty)
                m_EmptyLabel.text = GetEmptyFriendString();
        }

        if (isEmpty || m_Grid == null || m_GridItemPrefab == null)
            return;

        m_FriendList.Sort(_SortComparer);

        for (int i = 0; i < m_FriendList.Count; ++i)
        {
            GameObject child = NGUITools.AddChild(m_Grid.gameObject, m_GridItemPrefab);
            Ui_Friend_BaseGridItem gridItem = child.GetComponent<Ui_Friend_BaseGridItem>();
            if (gridItem == null)
            {
                Destroy(child);
                continue;
            }

            gridItem.InitView();
            gridItem.SetData(m_FriendList[i]);
            gridItem.Parent_Handler = this;
            gridItem.Ancestor_Handler = Parent_Handler;
            m_Grid.PushBack(gridItem);
        }

        m_Grid.Reposition();
        m_Grid.ResetDragAmount();
    }

    /// <summary>By nickname, in ordinal order; null entries last.</summary>
    protected virtual int _SortComparer(FriendInstanceData Data1, FriendInstanceData Data2)
    {
        if (ReferenceEquals(Data1, Data2)) return 0;
        if (Data1 == null) return 1;
        if (Data2 == null) return -1;

        return string.CompareOrdinal(Data1.FRIEND_NICK_NAME, Data2.FRIEND_NICK_NAME);
    }
}
