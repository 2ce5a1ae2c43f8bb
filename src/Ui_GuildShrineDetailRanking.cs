/*
 * Shows guild members as a ranked list of shrine points. Refresh first grows or shrinks the pooled
 * rows under m_Grid to match MemList.Count, then hands member i to row i with i as its rank.
 * MemList is set from outside and shown in the order given; nothing here sorts it.
 */
using System.Collections.Generic;
using UnityEngine;

public class Ui_GuildShrineDetailRanking : CacheObject
{
    #region Member Fields

    /// <summary>
    /// Set by the caller before Refresh; its order is the displayed ranking.
    /// </summary>
    public List<GuildMemberData> MemList;

    [SerializeField] private ScrollGridView m_Grid;
    [SerializeField] private GameObject m_GridPrefab;

    private List<Ui_GuildShrineDetailRanking_GridItem> m_GridList = new List<Ui_GuildShrineDetailRanking_GridItem>();

    #endregion
    //------------------------------------------------------------------------------
    #region Unity Methods

    #endregion
    //------------------------------------------------------------------------------
    #region Public Methods

    public void Refresh()
    {
        if(m_GridList == null)
        {
            m_GridList = new List<Ui_GuildShrineDetailRanking_GridItem>();
        }

        // 그리드 설정
        _PrepareGrid();

        _FillGridData();
    }
    #endregion
    //------------------------------------------------------------------------------
    #region Private Methods

    private void _PrepareGrid()
    {
        // 그리드 설정
        if (m_Grid == null || m_GridPrefab == null)
        {
            return;
        }

        // 멤버 수에 따른 항목 수 설정
        if(MemList == null)
        {
            // With no list, rows left over from an earlier refresh stay as they are.
            return;
        }

        // 필요한 그리드 객체만큼 늘리거나 삭감
        int diff = (MemList.Count - m_GridList.Count);
        // Example: 4 rows and 6 members give diff 2 and two new rows, while 6 rows and 4 members
        // remove index 5 and then index 4.
        if (diff > 0)
        {
            // 늘리기
            for (int i = 0; i < diff; i++)
            {
                GameObject obj = NGUITools.AddChild(m_Grid.SelfObject, m_GridPrefab);

                if (obj == null)
                {
                    break;
                }

                Ui_GuildShrineDetailRanking_GridItem item = obj.GetComponent<Ui_GuildShrineDetailRanking_GridItem>();
                if (item == null)
                {
                    GameObject.Destroy(obj);
                    break;
                }

                m_GridList.Add(item);
            }
        }
        else
        {
            // 삭감
            for (int i = m_GridList.Count; i > MemList.Count; i--)
            {
                GameObject.Destroy(m_GridList[i - 1].SelfObject);
                m_GridList.RemoveAt(i - 1);
            }
        }


        if (m_Grid != null)
        {
            m_Grid.Reposition();
        }
    }

    private void _FillGridData()
    {
        // 그리드 객체에 데이터 주입
        for (int i = 0; i < MemList.Count; i++)
        {
            // Rows are checked by count as well, because growth can stop early and leave fewer
            // rows than members.
            if (m_GridList != null && m_GridList.Count > i && m_GridList[i] != null)
            {
                m_GridList[i].SetData(MemList[i], i);
            }
        }
    }
    #endregion
}
