using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A scrolling list that makes only as many cells (from m_CellPrefab) as the view shows, plus one
/// for a row cut in half, and reuses them as the view scrolls: the rows stay in a list, and the cell
/// standing on row i is given row i through UpdateData.
/// Rows run downwards from the grid's origin, or rightwards when the scroll view moves horizontally.
/// </summary>
public class UIReuseGrid : MonoBehaviour
{
    [SerializeField]
    GameObject m_CellPrefab;

    [SerializeField]
    UIScrollView m_ScrollView;

    // Height of a row (width of a column when the view moves horizontally).
    [SerializeField]
    float m_fCellSize = 100f;

    // How many rows the view shows at once.
    [SerializeField]
    int m_nViewCellCount = 5;

    List<IReuseCellData> m_listData = new List<IReuseCellData>();
    List<UIReuseScrollViewCell> m_listCell = new List<UIReuseScrollViewCell>();
    int m_nFirstIndex = -1;
    Vector2 m_StartClipOffset;
    bool m_bStartKept;

    bool IsHorizontal
    {
        get { return m_ScrollView != null && m_ScrollView.movement == UIScrollView.Movement.Horizontal; }
    }

    // How far the view has scrolled from its start, along the rows.
    float ScrollOffset
    {
        get
        {
            if (m_ScrollView == null || m_ScrollView.panel == null)
                return 0f;
            KeepStart();
            Vector2 co = m_ScrollView.panel.clipOffset;
            return IsHorizontal ? co.x - m_StartClipOffset.x : m_StartClipOffset.y - co.y;
        }
    }

    void KeepStart()
    {
        if (!m_bStartKept && m_ScrollView != null && m_ScrollView.panel != null)
        {
            m_StartClipOffset = m_ScrollView.panel.clipOffset;
            m_bStartKept = true;
        }
    }

    int FirstShownIndex()
    {
        int nIndex = m_fCellSize > 0f ? Mathf.FloorToInt(ScrollOffset / m_fCellSize) : 0;
        return Mathf.Clamp(nIndex, 0, Mathf.Max(0, m_listData.Count - 1));
    }

    /// <summary>Puts the rows in at once (null: no rows); each row's Index becomes its place.</summary>
    public void InitData(List<IReuseCellData> listData)
    {
        m_listData = listData != null ? listData : new List<IReuseCellData>();
        for (int i = 0; i < m_listData.Count; ++i)
            m_listData[i].Index = i;
        m_nFirstIndex = -1;
    }

    public void AddItem(IReuseCellData data, bool bUpdate)
    {
        data.Index = m_listData.Count;
        m_listData.Add(data);
        if (bUpdate)
            UpdateAllCellData();
    }

    /// <summary>Drops every row; with bRemoveCell the cells go too, else they stay for the next rows.</summary>
    public void ClearItem(bool bRemoveCell)
    {
        m_listData.Clear();
        m_nFirstIndex = -1;
        if (bRemoveCell)
            RemoveCellAll();
    }

    public void RemoveCellAll()
    {
        for (int i = 0; i < m_listCell.Count; ++i)
        {
            if (m_listCell[i] != null)
                Destroy(m_listCell[i].gameObject);
        }
        m_listCell.Clear();
        m_nFirstIndex = -1;
    }

    /// <summary>Scrolls the view so that row nIndex is the first shown.</summary>
    public void SetPostion(int nIndex)
    {
        nIndex = Mathf.Clamp(nIndex, 0, Mathf.Max(0, m_listData.Count - 1));
        if (m_ScrollView != null && m_ScrollView.panel != null)
        {
            float fMove = nIndex * m_fCellSize - ScrollOffset;
            if (fMove != 0f)
                m_ScrollView.MoveRelative(IsHorizontal ? new Vector3(-fMove, 0f, 0f) : new Vector3(0f, fMove, 0f));
        }
        m_nFirstIndex = -1;
    }

    /// <summary>Puts each cell on its row from the first one shown and gives it that row.</summary>
    public void UpdateAllCellData()
    {
        int nFirst = FirstShownIndex();
        int nNeed = Mathf.Min(m_nViewCellCount + 1, m_listData.Count);
        while (m_listCell.Count < nNeed && m_CellPrefab != null)
        {
            GameObject cellObject = NGUITools.AddChild(gameObject, m_CellPrefab);
            UIReuseScrollViewCell cell = cellObject.GetComponent<UIReuseScrollViewCell>();
            if (cell == null)
            {
                Destroy(cellObject);
                break;
            }
            m_listCell.Add(cell);
        }

        for (int i = 0; i < m_listCell.Count; ++i)
        {
            UIReuseScrollViewCell cell = m_listCell[i];
            int nDataIndex = nFirst + i;
            if (nDataIndex >= m_listData.Count)
            {
                cell.m_nDataIndex = -1;
                cell.gameObject.SetActive(false);
                continue;
            }
            cell.gameObject.SetActive(true);
            float fPos = nDataIndex * m_fCellSize;
            cell.transform.localPosition = IsHorizontal ? new Vector3(fPos, 0f, 0f) : new Vector3(0f, -fPos, 0f);
            cell.m_nDataIndex = nDataIndex;
            cell.UpdateData(m_listData[nDataIndex]);
        }
        m_nFirstIndex = nFirst;
    }

    /// <summary>Redraws the cells shown from the rows they already have.</summary>
    public void RefreshAllCellData()
    {
        for (int i = 0; i < m_listCell.Count; ++i)
        {
            if (m_listCell[i] != null && m_listCell[i].gameObject.activeSelf)
                m_listCell[i].Refresh();
        }
    }

    void Update()
    {
        // The view was scrolled onto other rows: move the cells there.
        if (m_nFirstIndex >= 0 && m_listData.Count > 0 && FirstShownIndex() != m_nFirstIndex)
            UpdateAllCellData();
    }
}
