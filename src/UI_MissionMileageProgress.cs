/*
 * Draws the mileage bar of one mission. The fill is the current count divided by the count needed
 * for the last level. One reward box per level is placed along the bar at that level's share of
 * the width. Init binds the mission by id and lays out the boxes; Refresh recomputes the fill and
 * refreshes every box. Reward boxes call back through Refresh and RefreshRedPoint, and
 * RefreshRedPoint forwards to the parent guide mission window.
 */
using UnityEngine;

public class UI_MissionMileageProgress : CacheObject 
{
	/////////////////////////////////////////////////////
	#region [SerializeField 변수들]
	[SerializeField]
	private UISprite m_MileageProgress;

	[SerializeField]
	private UI_MissionProgressBoxEventHandler[] m_arrRewardBox;
	#endregion [SerializeField 변수들]
	/////////////////////////////////////////////////////
	
	////////////////////////////////////////////////////
	#region [ 변수들 ]	
	private MissionInstanceData m_MissionInstanceData;

	private UI_GuideMission m_ParendHandler = null;

	private string m_strMissionDataId = string.Empty;
	#endregion [ 변수들 ]
	///////////////////////////////////////////////////


	//--------------------------------------------
	void Awake ()
	{
		// The parent window is found once, in Awake; if there is none, RefreshRedPoint does
		// nothing.
		m_ParendHandler = base.GetComponentInParent<UI_GuideMission>();
	}

	//--------------------------------------------
	public void Init ( string strMissionDataID )
	{
		m_strMissionDataId = strMissionDataID;

		m_MissionInstanceData = BaseManager<UserManager>.Instance.GetSelf().Mission_Instance.GetMissionByDataId( m_strMissionDataId );
		if ( m_MissionInstanceData == null )
		{
			SelfObject.SetActive( false );
			return;
		}

		MissionData missionData = m_MissionInstanceData.MISSION_DATA;
		if ( missionData == null )
			return;

		int nMaxLevel = missionData.MAX_LEVEL;
		int nMaxRequireCount = m_MissionInstanceData.GetRequireCountByLevel( nMaxLevel );

		float fStartRewardIconX = 0.0f;
		float fWidth = 0.0f;
		if ( m_MileageProgress != null )
		{
			fStartRewardIconX = m_MileageProgress.transform.localPosition.x;
			fWidth = m_MileageProgress.width;

			// Clamp01 caps the fill at full once the count passes the last level's requirement; a
			// count of 45 against 30 fills the bar completely.
			m_MileageProgress.fillAmount = Mathf.Clamp01( (float)m_MissionInstanceData.COUNT / nMaxRequireCount);
		}

		for ( int i = 0; i < nMaxLevel; i++ )
		{
			int nRewardRequireCount = m_MissionInstanceData.GetRequireCountByLevel( i + 1 );
			// Example: with a width of 400 and a maximum requirement of 100, a level needing 25
			// sits 100 units to the right of the bar's local x.
			float fPosition = ((float)nRewardRequireCount/(float)nMaxRequireCount) * fWidth;

			// Levels beyond the configured boxes get no box, and boxes beyond MAX_LEVEL are not
			// positioned or bound here.
			if ( m_arrRewardBox == null || i >= m_arrRewardBox.Length )
				break;

			if ( m_arrRewardBox[i] == null )
				continue;

			Vector3 vPostion = m_arrRewardBox[i].SelfTransform.localPosition;
			vPostion.x = fStartRewardIconX + fPosition;
			m_arrRewardBox[i].SelfTransform.localPosition = vPostion;
			// Assigning the parent directly spares the box its own hierarchy lookup.
			m_arrRewardBox[i].PARANT_EVENTHANDLER = this;
			m_arrRewardBox[i].SetMission( m_MissionInstanceData, i+1 );            
		}

		Refresh();
	}

	//--------------------------------------------
	public void Refresh()
	{
		if ( m_MissionInstanceData == null 
			|| m_MissionInstanceData.MISSION_DATA == null )
		{
			return;
		}

		if ( m_MileageProgress != null )
		{
			var maxLevel = m_MissionInstanceData.MISSION_DATA.MAX_LEVEL;
			var requireCount = m_MissionInstanceData.GetRequireCountByLevel( maxLevel );

			m_MileageProgress.fillAmount = Mathf.Clamp01((float)m_MissionInstanceData.COUNT / (float)requireCount);			
		}

		if ( m_arrRewardBox != null )
		{
			for ( int i = 0; i < m_arrRewardBox.Length; i++ )
			{
				if ( m_arrRewardBox[i] == null )
					continue;
				m_arrRewardBox[i].Refresh();
			}
		}
	}

	//------------------------------------------
	private void OnClickReward ()
	{
	}

	//-------------------------------------------------
	public void RefreshRedPoint ()
	{
		if ( m_ParendHandler == null )
			return;

		m_ParendHandler.RefreshRedPoint();
	}
}
