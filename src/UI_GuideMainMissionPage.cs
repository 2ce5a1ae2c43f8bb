/*
 * Drives the main guide mission page. On enable it initializes the base page and points the
 * mileage bar at the mileage mission id taken from the guide mission data. RefreshGridList fills
 * one grid cell per level of the first mission instance. It then scrolls so the row holding the
 * current level is visible, and finally refreshes the mileage bar.
 */
using UnityEngine;
using System;

public class UI_GuideMainMissionPage : BaseGuideMissionPage 
{
	////////////////////////////////////////////
	#region [SerializeField 변수들]
	[SerializeField]
	private BaseGuideMissionGridItem[] m_arrGridItem;

	[SerializeField]
	UIScrollView m_ScrollView;

	[SerializeField]
	private UI_MissionMileageProgress m_MileageProgress;
	#endregion [SerializeField 변수들]
	////////////////////////////////////////////

	//--------------------------------------------
	public override eGuideMissionType GetMissionType()
	{
		return eGuideMissionType.GUIDE_MISSION_MAIN;
	}

	//--------------------------------------------
	// 패널 Enable 시점에 실행
	void OnEnable ()
	{
		Init();
	}

	//--------------------------------------------
	public override void Init ()
	{
		base.Init();

		if ( m_MileageProgress != null )
		{
			// The "F" format gives the enum's name, which serves as the lookup key into the guide
			// mission data.
			stGuideMissionData? guideMissionData = BaseManager<GuideMissionDataManager>.Instance.GetGuidMissionData(GetMissionType().ToString("F") );
			if ( guideMissionData.HasValue == false )
				return;

			m_MileageProgress.Init( guideMissionData.Value.m_strMileageMissionId );
		}
	}

	//--------------------------------------------
	protected override void RefreshGridList ()
	{
		if ( !BaseManager<GuideMissionDataManager>.Instance.IsGuideMissionData( GetMissionType().ToString("F") ) )
			return;

		if ( m_ListMissionInstanceData == null || m_ListMissionInstanceData.Count == 0 )
			return;

		if ( m_arrGridItem == null )
			return;

		// 메인 미션 중 하나의 미션 데이터를 MissionInstanceData 형식으로 보유중. - m_ListMissionInstanceData[0]
		MissionInstanceData missionInstanceData = m_ListMissionInstanceData[0];
		if ( missionInstanceData == null || missionInstanceData.MISSION_DATA == null )
			return;

		// 각 Grid 에 대한 정보 Setting.
		for ( int i = 0; i < m_arrGridItem.Length; i++ )
		{
			if ( m_arrGridItem[i] == null )
				continue;

			// 예외 처리. m_arrGridItem의 길이 만큼 Array 를 순회하는데 메인 미션 최대 레벨이 더 작을경우 순회하지 않도록 처리.
			if ( missionInstanceData.MISSION_DATA.MAX_LEVEL <= i )
				break;
			

			// UI_GuideMainMissionGridItem InitMission 부분 호출. 
			m_arrGridItem[i].PARENT_PAGE = this;
			// Every cell shows the same mission, each at a fixed level of i+1, so cell 0 shows
			// level 1.
			m_arrGridItem[i].InitMission( missionInstanceData, eMissionGridItemLevelType.E_LEVEL_CUSTOM, i + 1 );
			m_arrGridItem[i].Refresh();
		}

		if ( m_ScrollView != null )
		{
			int nPerLine = 5;			//기본.
			if ( m_Grid != null && m_Grid.maxPerLine > 0 )
				nPerLine = m_Grid.maxPerLine;

			// Example with 5 cells per line, LEVEL 7 and MAX_LEVEL 20: currentRow is 1, lastRow is
			// 3, and the drag amount is 1/3. With MAX_LEVEL 5, lastRow is 0 and the view stays at
			// the top.
			int currentRow = (missionInstanceData.LEVEL - 1) / nPerLine;
			int lastRow = missionInstanceData.MISSION_DATA.MAX_LEVEL / nPerLine - 1;

			float fValue = lastRow > 0 ? (float)currentRow / (float)lastRow : 0f;

			m_ScrollView.ResetPosition();
			m_ScrollView.SetDragAmount(0, fValue, false);
		}
		if ( m_MileageProgress != null )
		{
			m_MileageProgress.Refresh();
		}

	}
}
