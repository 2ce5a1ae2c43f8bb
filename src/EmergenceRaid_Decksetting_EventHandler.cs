/*
 * Deck setting screen for an emergence raid stage. OnEnable sets the camp to the emergence raid
 * camp and points the master list, appearance and formation handlers back at this handler.
 * OnClickStart sends the raid start request with that camp and RaidInfo's EmergenceID.
 * OnReceivedStage checks the packet result and reloads RaidInfo from EmergenceRaid_Manager. It
 * then stores the boss HP at entry and switches to the stage scene.
 */
using System;
using UnityEngine;

/// <summary>
/// EventHandler Class.
/// </summary>
public class EmergenceRaid_Decksetting_EventHandler : BaseDeckSetting_EventHandler
{
	[Header("[EmergenceRaid_Decksetting_EventHandler]"), SerializeField]
	private Formation_Deck_State_EventHandler m_Selected_DeckSetting_EventHandler;

	public EmergenceRaidInfo RaidInfo;


	protected override void OnEnable()
	{
		m_eCampIndex = eCampIndexType.CAMP_INDEX_EMERGENCE_RAID;

		if( m_MasterList_EventHandler != null )
			m_MasterList_EventHandler.PARENT = this;

		if( m_Appearance_EventHandler != null )
			m_Appearance_EventHandler.PARENT = this;

		if( m_Formation_EventHandler != null )
		{
			m_Formation_EventHandler.PARENT = this;
			// The formation toggle is set from the camp index assigned above, so that assignment
			// has to come first.
			m_Formation_EventHandler.SetToggle( m_eCampIndex );
		}
	}

	public override void OnClickStart()
	{
		CampDataInfo campinfo = BaseManager<UserManager>.Instance.GetSelf().SwapDataInfo.GetCamp( eCampIndexType.CAMP_INDEX_EMERGENCE_RAID, true );
		// If the camp cannot be obtained, no request is sent and nothing changes on screen.
		if( null == campinfo )
			return;

		BaseManager<NetworkManager>.Instance.SendEmergenceRaidStart( STAGE_TEMPLATE, campinfo, this.RaidInfo.EmergenceID, OnReceivedStage );
	}

	private void OnReceivedStage( object recvBody )
	{
		// A locked raid returns without any screen change. An invalid raid advances the UI with
		// Next before returning.
		if( BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult == ePacketResult.PACKET_RESULT_LOCKED_EMERGENCE_RAID )
		{
			// 해당 참전에 다른 유저가 입장해있습니다.
			return;
		}
		else if( BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult == ePacketResult.PACKET_RESULT_INVALID_EMERGENCE_RAID )
		{
			// 참전 요청이 실패했습니다.
			BaseManager<UIManager>.Instance.Next();
			return;
		}

		if( this.RaidInfo == null )
			return;

		if( m_StageBaseTemplate != null )
		{
			// Entry goes ahead only when the manager's selected raid is the one this screen asked
			// for; otherwise the UI advances and the scene does not change.
			if( BaseManager<EmergenceRaid_Manager>.Instance.SelectedEmergenceRaidID.Equals( this.RaidInfo.EmergenceID ) )
			{
				this.RaidInfo = BaseManager<EmergenceRaid_Manager>.Instance.GetStartEmergenceRaidInfo( this.RaidInfo.EmergenceID );
				if( this.RaidInfo == null )
				{
					BaseManager<UIManager>.Instance.Next();	// 예상치 않은 상황이 발생했습니다.
					return;
				}

				// 입장했을 때 보스 정보
				BaseManager<EmergenceRaid_Manager>.Instance.EmergenceRaidBoss_StartHP			= this.RaidInfo.CurrentBossHP;
				BaseManager<EmergenceRaid_Manager>.Instance.SelectedRaidBoss_CurrentHPRatio	= this.RaidInfo.GetBossHPRatio();
			}
			else
			{
				BaseManager<UIManager>.Instance.Next();
				return;
			}

			BaseManager<StateManager>.Instance.SceneNameChange( eStateType.E_STATE_TYPE_STAGE, m_StageBaseTemplate );		
		}
	}
}
