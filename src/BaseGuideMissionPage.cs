/*
 * Builds a scrolling list of guide mission rows for one guide mission type, which subclasses
 * choose by overriding GetMissionType. Refresh looks up the type's enum name in
 * GuideMissionDataManager. It then maps each listed mission id to the player's mission instance
 * and rebuilds the grid with one row per instance. Each row keeps a link back to this page and
 * calls its Refresh after a reward arrives.
 */
using UnityEngine;
using System.Collections.Generic;

public class BaseGuideMissionPage : CacheObject
{
	[SerializeField]
    protected ScrollGridView m_Grid=null;
	[SerializeField]
    protected GameObject m_GridItem=null;

	protected List<MissionInstanceData> m_ListMissionInstanceData = new List<MissionInstanceData>();

	public virtual eGuideMissionType GetMissionType()
    {
		return eGuideMissionType.GUIDE_MISSION_MAIN;
	}

    public UI_GuideMission RedPointEventHandler { get; set; }

	public virtual void Init()
    {
	}

	public virtual void Refresh()
    {
		// The key is the enum name from ToString("F"); if no data exists for that name, nothing
		// changes.
		if( BaseManager<GuideMissionDataManager>.Instance.IsGuideMissionData(GetMissionType().ToString("F")) == false )
			return;
		
		RefreshMissionInstanceData();
		RefreshGridList();
	}

	protected void RefreshMissionInstanceData()
    {
		stGuideMissionData? guidData = BaseManager<GuideMissionDataManager>.Instance.GetGuidMissionData(GetMissionType().ToString("F"));
		if (!guidData.HasValue)
			return;
		
		// The list is cleared only once data is found. Ids the player has no instance for, and
		// repeated instances, are skipped.
		m_ListMissionInstanceData.Clear();
		if (guidData.Value.m_listMissionData != null)
        {
			for (int i=0; guidData.Value.m_listMissionData.Count > i; ++i)
			{
				MissionInstanceData missonInstanceData = BaseManager<UserManager>.Instance.GetSelf().Mission_Instance.GetMissionByDataId(guidData.Value.m_listMissionData[i]);
				if (missonInstanceData == null || m_ListMissionInstanceData.Contains(missonInstanceData) == true)
					continue;
				
				m_ListMissionInstanceData.Add(missonInstanceData);
			}
		}
	}
	
	protected virtual void RefreshGridList()
    {
		// An empty list returns before ClearData, so rows already in the grid stay.
		if (m_ListMissionInstanceData == null || m_ListMissionInstanceData.Count == 0)
			return;
		
		if (m_Grid == null || m_GridItem == null)
			return;
		
		m_Grid.ClearData(true, false);
		for( int i=0; i<m_ListMissionInstanceData.Count; ++i )
		{
			MissionInstanceData missonInstanceData = m_ListMissionInstanceData[i];
			if (missonInstanceData == null || missonInstanceData.MISSION_DATA == null )
				continue;
		
			GameObject girdItem = NGUITools.AddChild(m_Grid.gameObject, m_GridItem);
			m_Grid.PushBack(girdItem);
			
			BaseGuideMissionGridItem guideItem = girdItem.GetComponent<BaseGuideMissionGridItem>();
			if (guideItem == null)
				continue;
			
			guideItem.PARENT_PAGE = this;
			// E_LEVEL_AUTO makes the row follow the instance's own level, so the level argument 1
			// is not read.
			guideItem.InitMission(missonInstanceData, eMissionGridItemLevelType.E_LEVEL_AUTO, 1);
			guideItem.Refresh();
		}
		
		m_Grid.ResetDragAmount();
	}
	
}
