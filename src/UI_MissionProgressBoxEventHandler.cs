/*
 * Shows the reward box for one level on a mission mileage bar. The box shows either the first item
 * of that level's reward package, with its icon and count, or a secret box cover. It then applies
 * one of three button states. The state comes from comparing the mission's current level and
 * completion with this box's level. Clicking claims the reward when this box's level is current
 * and complete. The server reply then refreshes the box, the bar and the window's red dots.
 */
using UnityEngine;
using System.Collections.Generic;


//---------------------------------------------------
public class UI_MissionProgressBoxEventHandler : CacheObject
{
	///////////////////////////////////////////////
	#region [SerializeField 변수들] 
	[SerializeField]
	private eMissionRewardBoxType m_eRewardBoxType;

	[SerializeField]
	private UISprite m_RewardIcon;

	[SerializeField]
	private UILabel m_RewardCount;

	[SerializeField]
	private GameObject m_ScrectBoxObject;

	[SerializeField]
	private GameObject m_RewardObject;

	[SerializeField]
	private GameObject m_ComplateEffectObject;

	[SerializeField]
	private GameObject m_ClearObject;	
	#endregion [SerializeField 변수들]
	///////////////////////////////////////////////

	///////////////////////////////////////////////
	#region [일반 변수들]	
	private MissionInstanceData m_MissionInstanceData;

	private int m_nLevel;

	private UI_MissionMileageProgress m_ParentHandler = null;
	#endregion [일반 변수들]
	///////////////////////////////////////////////

	///////////////////////////////////////////////
	public UI_MissionMileageProgress PARANT_EVENTHANDLER
	{
		// When no parent has been assigned, the getter falls back to the nearest
		// UI_MissionMileageProgress up the hierarchy and caches it.
		get 
		{
			if ( m_ParentHandler == null )
			{
				m_ParentHandler = SelfObject.GetComponentInParent<UI_MissionMileageProgress>();
			}
			return m_ParentHandler; 
		}
		set
		{
			m_ParentHandler = value;	
		}
	}
	
	//-------------------------------------------------
	public void SetMission ( MissionInstanceData missionInstanceData, int nLevel )
	{
		m_MissionInstanceData = missionInstanceData;
		m_nLevel = nLevel;

		// A box for a level above MAX_LEVEL is hidden, for example level 9 on a mission with 8
		// levels.
		if ( m_MissionInstanceData == null || m_MissionInstanceData.MISSION_DATA == null || m_MissionInstanceData.MISSION_DATA.MAX_LEVEL < m_nLevel )
		{
			SelfObject.SetActive( false );
			return;
		}

		Refresh();
	}

	//-------------------------------------------------
	public void Refresh ()
	{
		if ( m_MissionInstanceData == null || m_MissionInstanceData.MISSION_DATA == null || m_MissionInstanceData.MISSION_DATA.MAX_LEVEL < m_nLevel )
		{
			SelfObject.SetActive( false );
			return;
		}

		switch ( m_eRewardBoxType )
		{
		case eMissionRewardBoxType.E_REWARD_BOX_ITEM :
			{
				if ( m_ScrectBoxObject != null )
					m_ScrectBoxObject.SetActive( false );

				// Only the first item of the level's package is shown. An empty package blanks the
				// icon and shows a count of 0.
				List<ItemPackageInstance> listItemPackageInstance = BaseManager<ItemPackageManager>.Instance.GetAllItemAtPackage(m_MissionInstanceData.GetPackageIDByLevel(m_nLevel), null, ePackageDataType.E_ITEM_PACKAGE_DATA_ITEM);
				if ( listItemPackageInstance == null || listItemPackageInstance.Count == 0 )
				{
					if ( m_RewardIcon != null )
						m_RewardIcon.spriteName = string.Empty;

					if ( m_RewardCount != null )
						m_RewardCount.text = "0";
				}
				else
				{
					int nItemID = HavanaGlobal.GetInteger( listItemPackageInstance[0].DATA_ID );
					BaseItemTemplate itemTemplate = BaseManager<ItemManager>.Instance.GetItemTemplate(nItemID);
					if ( itemTemplate != null )
					{
						if ( m_RewardIcon != null )
							m_RewardIcon.spriteName = BaseManager<ItemManager>.Instance.GetItemInfo( itemTemplate, eItemInfoDataType.ICON );

						// The "#,##0" format adds digit grouping, so 12500 shows as 12,500 under
						// comma grouping.
						if ( m_RewardCount != null )
							m_RewardCount.text = listItemPackageInstance[0].COUNT.ToString( "#,##0" );
					}
				}
			}				
			break;

		case eMissionRewardBoxType.E_REWARD_BOX_SECRET :
			{
				// The secret box only shows its cover; the icon and count keep whatever they held
				// before.
				if ( m_ScrectBoxObject != null )
					m_ScrectBoxObject.SetActive( true );
			}
			break;
		}

		RefreshButton();
	}

	//--------------------------------------------
	public eMssionRewardBoxState GetButtonState ()
	{
		if ( m_MissionInstanceData == null || m_MissionInstanceData.MISSION_DATA == null )
			return eMssionRewardBoxState.E_NONE;

		// 현재 미션 보상을 모두 받은 상태
		if ( m_MissionInstanceData.COMPLETE == 1 )
			return eMssionRewardBoxState.E_CLEAR;

		// 현재 미션 레벨보다 내가 작아.
		if ( m_MissionInstanceData.LEVEL < m_nLevel )
			return eMssionRewardBoxState.E_NORMAL;

		// 현재 미션 레벨과 일치 하는 보상들
		if ( m_MissionInstanceData.LEVEL == m_nLevel )
		{
			if ( m_MissionInstanceData.IsCurrentComplete() )
				return eMssionRewardBoxState.E_COMPLATE;
			return eMssionRewardBoxState.E_NORMAL;
		}

		// 현재 미션 레벨보다 이득으로 클때
		return eMssionRewardBoxState.E_CLEAR;
	}

	//-----------------------------------------------
	private void RefreshButton ()
	{
		switch ( GetButtonState() )
		{
		// E_NONE leaves all three objects as they were.
		case eMssionRewardBoxState.E_NONE :
			{
			}
			break;

		case eMssionRewardBoxState.E_NORMAL :
			{
				if ( m_RewardObject != null )
					m_RewardObject.SetActive( true );

				if ( m_ComplateEffectObject != null )
					m_ComplateEffectObject.SetActive( false );

				if ( m_ClearObject != null )
					m_ClearObject.SetActive( false );
			}
			break;

		// The requirement is met but the reward has not been claimed, so the reward stays visible
		// and the effect marks it as claimable.
		case eMssionRewardBoxState.E_COMPLATE :
			{
				if ( m_RewardObject != null )
					m_RewardObject.SetActive( true );

				if ( m_ComplateEffectObject != null )
					m_ComplateEffectObject.SetActive( true );

				if ( m_ClearObject != null )
					m_ClearObject.SetActive( false );
			}	
			break;

		case eMssionRewardBoxState.E_CLEAR :
			{
				if ( m_RewardObject != null )
					m_RewardObject.SetActive( false );

				if ( m_ComplateEffectObject != null )
					m_ComplateEffectObject.SetActive( false );

				if ( m_ClearObject != null )
					m_ClearObject.SetActive( true );

			}
			break;
		}
	}

	//---------------------------------------------
	public void OnClickReward()
	{
        if ( m_MissionInstanceData == null )
            return;

        // Only the box for the current level may claim, and only once its requirement is met and
        // the mission is not yet fully rewarded.
        if ( m_MissionInstanceData.LEVEL != m_nLevel )
            return;

        if ( m_MissionInstanceData.COMPLETE == 1 )
            return;

        if ( !m_MissionInstanceData.IsCompleteByLevel( m_nLevel ) )
            return;

		UIGateKeeper.SuperClose();

		// The reply handler is passed by its method name, OnReciveReward, with this object as its
		// target.
		BaseManager<NetworkManager>.Instance.SendMissionRecv( m_MissionInstanceData.UUID, this, "OnReciveReward" );
	}
     
	//------------------------------------------
	private void OnReciveReward (object recvData)
	{
		// The outcome is read from the last packet result stored on the player's data set, not
		// from recvData.
		ePacketResult eResult = (ePacketResult)BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult;
		if ( eResult != ePacketResult.PACKET_RESULT_SUCCESSED )
			return;

		// The reward window opens only when rewards were queued for immediate delivery or for the
		// post box; both lists are handed to it along with ClearMissionReward.
		if ( BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_listMissionImmediatelyReceiveReward.Count > 0 
			|| BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_listMissionSendPostBoxReceiveReward.Count > 0 )
		{
			BaseManager<UIManager>.Instance.OpenMissionRewardUI(
					   BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_listMissionImmediatelyReceiveReward, 
					   BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_listMissionSendPostBoxReceiveReward, 
					   BaseManager<UserManager>.Instance.GetSelf().DATA_SET.ClearMissionReward );
		}

		// The box redraws itself first. The bar then refreshes its fill and every box, and finally
		// the window's red dots are updated.
		Refresh();
		if ( PARANT_EVENTHANDLER != null )
		{
			PARANT_EVENTHANDLER.Refresh();
			PARANT_EVENTHANDLER.RefreshRedPoint();
		}

	}
}
