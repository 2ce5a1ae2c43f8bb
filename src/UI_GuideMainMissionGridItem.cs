/*
 * Refreshes one main-mission grid cell through the base class, then sets its toggle label from the
 * mission state that the base class reports.
 */
using UnityEngine;

/// <summary>
/// 메인 미션 그리드 핸들러
/// </summary>
public class UI_GuideMainMissionGridItem : BaseGuideMissionGridItem
{
	//////////////////////////////////////////////
	#region [SerializeField 변수들]
	[SerializeField]
	private UIToggleLabel m_ToggleLabel;
	#endregion [SerializeField 변수들]
	//////////////////////////////////////////////

	//---------------------------------------------
	public override void Refresh ()
	{
		// If InitMission has not supplied mission data, the cell is left untouched, and this
		// includes skipping the base refresh.
		if ( m_missionInstaceData == null )
			return;

		base.Refresh();

		switch ( GetMissionState() )
		{
		case eMissionGridItemStateType.E_CLEAR : 
			{
				if ( m_ToggleLabel != null )
					m_ToggleLabel.ToggleLabel_By_Script( false, false );
			}
			break;

		case eMissionGridItemStateType.E_DOING :
			{
				if ( m_ToggleLabel != null )
					m_ToggleLabel.ToggleLabel_By_Script( true, false );
			}
			break;

		// A closed mission leaves the toggle label in whatever state it already had.
		case eMissionGridItemStateType.E_CLOSE :
			break;
		}
	}
	//---------------------------------------------
}
