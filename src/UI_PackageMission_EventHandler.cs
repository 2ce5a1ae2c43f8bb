/*
 * Shows the missions of one mission info type in a scroll grid chosen by how many missions there
 * are. Awake sorts the configured grids by ascending capacity and hides them. Each
 * SetMissionInfoType call stores the type and rebuilds the view. Refresh sorts the player's
 * missions, switches to the smallest grid that fits, and spawns one item per mission.
 */
using System.Collections.Generic;
using UnityEngine;

public class UI_PackageMission_EventHandler : CacheObject
{
    [System.Serializable]
    public struct stGridInfo
    {
        /// <summary>
        /// Largest mission count this grid is meant for; GetGrid picks the first entry whose value
        /// reaches the count.
        /// </summary>
        public int nMaxCount;
        public ScrollGridView m_Grid;
    }

    [SerializeField]
    private UILabel m_TitleLebel = null;

    [SerializeField]
    private GameObject m_GridItem = null;

    [SerializeField]
    private UISprite m_BackGround = null;

    [SerializeField]
    private List<stGridInfo> m_listGridInfo = null;

    private ScrollGridView m_CurrentGrid = null;
    private eMissionInfoType m_eMissionInfoType = eMissionInfoType.E_MISSION_INFO_TYPE_DAILY;
    protected void Awake()
    {
        if (m_listGridInfo == null)
            return;

        // Sorting ascending by nMaxCount is what makes GetGrid's first match the smallest fitting
        // grid; the list is reordered in place.
        m_listGridInfo.Sort(SortComperar);

        for (int i = 0; i < m_listGridInfo.Count; i++)
        {
            if (m_listGridInfo[i].m_Grid == null)
                continue;

            // All grids start hidden; Refresh activates only the one in use.
            m_listGridInfo[i].m_Grid.SelfObject.SetActive(false);

        }
    }
    /// <summary>
    /// Example with capacities 4, 8 and 12: 6 missions returns the 8 grid, and 15 missions finds no
    /// match and falls back to the 12 grid. Returns null when no grids are configured.
    /// </summary>
    ScrollGridView GetGrid(int nMissionCount)
    {
        if (m_listGridInfo == null || m_listGridInfo.Count == 0)
            return null;

        for (int i = 0; i < m_listGridInfo.Count; i++)
        {
            if ( m_listGridInfo[i].nMaxCount >=  nMissionCount )
                 return m_listGridInfo[i].m_Grid;
            
        }

        return m_listGridInfo[m_listGridInfo.Count - 1].m_Grid;
    }

    public void SetMissionInfoType(eMissionInfoType missionInfoType) 
    {
        m_eMissionInfoType = missionInfoType;
        Refresh();

    }

    protected void Refresh()
    {
        MissionUIInfo missionUIInfo = BaseManager<MissionTemplateManager>.Instance.GetMissionUiInfo((int)m_eMissionInfoType);
        // The title is set even if the mission list turns out empty.
        if (missionUIInfo != null && m_TitleLebel != null)
            m_TitleLebel.text = BaseManager<StringTable>.Instance.GetString(missionUIInfo.m_strTitle);


       List<MissionInstanceData> missionList = BaseManager<UserManager>.Instance.GetSelf().Mission_Instance.GetMissionList(m_eMissionInfoType);
        // An empty or missing list clears and hides the previous grid, then returns before the grid swap.
        if (missionList == null || missionList.Count == 0)
        {
            if (m_CurrentGrid != null)
            {
                m_CurrentGrid.ClearData(true, false);
                m_CurrentGrid.SelfObject.SetActive(false);
                m_CurrentGrid = null;
            }
            return;
        }

        // Sorts the returned list in place, so display order follows SortComperarMissionData.
        missionList.Sort(SortComperarMissionData);

       ScrollGridView prevGrid = m_CurrentGrid;

        m_CurrentGrid = GetGrid(missionList.Count);

        // The old grid is cleared and hidden before the new one is cleared and shown, so if
        // GetGrid returns the same grid it still ends up active.
        if (prevGrid != null)
        {
            prevGrid.ClearData(true,false);
            prevGrid.SelfObject.SetActive(false);
        }
        
        if (m_CurrentGrid == null)
            return;


        m_CurrentGrid.ClearData(true, false);
        m_CurrentGrid.SelfObject.SetActive(true);
 

        for (int i = 0; i < missionList.Count; i++)
        {
            if (missionList[i] == null)
                continue;

            // 인스턴스
            GameObject obj = NGUITools.AddChild(m_CurrentGrid.gameObject, m_GridItem);
            // Each item is pushed into the grid even without a UI_OwnMissionGridItem component, in
            // which case it stays uninitialized.
            m_CurrentGrid.PushBack(obj);

            UI_OwnMissionGridItem gridItem = obj.GetComponent<UI_OwnMissionGridItem>();
            if (gridItem == null)
                continue;

            gridItem.Init(missionList[i], missionList[i].LEVEL);
        }
    }

    public void OnClickExit()
    {
        BaseManager<UIManager>.Instance.Next();

    }


    /// <summary>
    /// Orders null entries last, then entries whose level data is missing after those that have it,
    /// then by ascending m_nSortOrder, with ties broken by comparing localized titles.
    /// </summary>
    private int SortComperarMissionData(MissionInstanceData data1, MissionInstanceData data2)
    {
        if (data1 == null)
            return data2 == null ? 0 : 1;

        if (data2 == null)
            return -1;

        if (data1 == data2)
            return 0;

        stMissionData missionData1 = stMissionData.Empty;


        bool bHasData1 = data1.MISSION_DATA.GetMissionData(data1.LEVEL, ref missionData1);
        stMissionData missionData2 = stMissionData.Empty;


        bool bHasData2 = data2.MISSION_DATA.GetMissionData(data2.LEVEL, ref missionData2);
        if (bHasData1 == false || bHasData2 == false)
        {

            return bHasData1 == bHasData2 ? 0 : (bHasData1 ? -1 : 1);
        }

        int order1 = missionData1.m_nSortOrder;
        int order2 = missionData2.m_nSortOrder;

        if (order1 == order2)
        {
            string str1 = BaseManager<StringTable>.Instance.GetString(missionData1.m_Title);
            string str2 = BaseManager<StringTable>.Instance.GetString(missionData2.m_Title);
            return string.Compare(str1, str2);
        }
        else
        {
            if (order1 > order2)
                return 1;

            return -1;
        }
    }
    /// <summary>
    /// Ascending by nMaxCount; equal capacities compare as 0, so their relative order after
    /// List.Sort is not guaranteed.
    /// </summary>
    private int SortComperar(stGridInfo data1, stGridInfo data2)
    {
        if (data1.nMaxCount > data2.nMaxCount)
            return 1;

        if (data1.nMaxCount < data2.nMaxCount)
            return -1;

        return 0;
    }

}
