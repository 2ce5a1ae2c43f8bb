/*
 * Shows a summary of the first main guide mission: its title, progress text and clear mark.
 * OnEnable looks up that mission among the player's mission instances. It hides the board when the
 * guide data, the mission list or the instance is missing. Refresh hides it again for a fully
 * rewarded mission or when level data is missing. Clicking opens the guide mission window on the
 * main page through a stack UI callback.
 */
using UnityEngine;

public class UI_GuideMissionNoticeBoard : CacheObject
{
	[SerializeField]
	private UILabel m_TitleLabel;

	[SerializeField]
	private UILabel m_MissionText;

	[SerializeField]
	private UISprite m_ClearSprite;

	private MissionInstanceData m_MissionInstaceData;

	//------------------------------------------------------
	void OnEnable ()
	{
		stGuideMissionData? guideMissionData = BaseManager<GuideMissionDataManager>.Instance.GetGuidMissionData( eGuideMissionType.GUIDE_MISSION_MAIN.ToString("F") );
		if ( guideMissionData.HasValue == false )
		{
			SelfObject.SetActive( false );
			return;
		}

		if ( guideMissionData.Value.m_listMissionData == null || guideMissionData.Value.m_listMissionData.Count == 0 )
		{
			SelfObject.SetActive( false );
			return;			
		}

		// The instance is fetched again on every enable, so the board reflects current progress
		// whenever it is shown.
		m_MissionInstaceData  = BaseManager<UserManager>.Instance.GetSelf().Mission_Instance.GetMissionByDataId( guideMissionData.Value.m_listMissionData[0] );
		if ( m_MissionInstaceData == null )
		{
			// 미션이 완료가 되서 pf_ui_mission_instance 에 제거 된 것.
			SelfObject.SetActive( false );
			return;
		}

		Refresh();
	}

	//------------------------------------------------------
	private void Refresh ()
	{
		// A COMPLETE value of 1 marks a mission whose rewards have all been received, so the board
		// hides instead of showing it.
		if ( m_MissionInstaceData == null || m_MissionInstaceData.COMPLETE == 1 || m_MissionInstaceData.MISSION_DATA == null )
		{
			SelfObject.SetActive( false );
			return;
		}

		stMissionData stMissionData = new stMissionData();
		bool bResult = m_MissionInstaceData.MISSION_DATA.GetMissionData( m_MissionInstaceData.LEVEL, ref stMissionData );
		if ( !bResult )
		{
			SelfObject.SetActive( false );
			return;
		}

		if ( m_TitleLabel != null )
		{
			m_TitleLabel.text = BaseManager<StringTable>.Instance.GetString( stMissionData.m_Title );
		}

		if ( m_MissionText != null )
		{
			int nReqCount = m_MissionInstaceData.GetRequireCount();
			int nCount = m_MissionInstaceData.COUNT;

			// The tooltip text is used as a format string, with the current count as argument 0
			// and the required count as argument 1.
			m_MissionText.text = string.Format( BaseManager<StringTable>.Instance.GetString( stMissionData.m_Tooltip ), nCount, nReqCount );
		}

		if ( m_ClearSprite != null )
		{
			bool bComplete = m_MissionInstaceData.IsCurrentComplete();
			m_ClearSprite.gameObject.SetActive( bComplete );
		}
	}

	//----------------------------------------------------------------
	public void OnClickGuide ()
	{
		// The mission type travels as the callback parameter, so OpenGuideMissionUI can select
		// that page once the window object exists.
		BaseManager<UIManager>.Instance.ShowStackUI( eUIName.Pf_Ui_EventMission, eUIPriority.Pf_Ui_Priority_1, OpenGuideMissionUI, new object[] { eGuideMissionType.GUIDE_MISSION_MAIN } );
	}

	//----------------------------------------------------------------
	private void OpenGuideMissionUI ( GameObject uiObject, object[] paramData )
	{
		if ( uiObject == null )
			return;

		if ( paramData == null || paramData.Length == 0 )
			return;

		UI_GuideMission uiMission = uiObject.GetComponent<UI_GuideMission>();
		if ( uiMission == null )
			return;

		eGuideMissionType eType = (eGuideMissionType)paramData[0];

		uiMission.SetPage( eType );
	}
}
