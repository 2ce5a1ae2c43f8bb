/*
 * Shared base for the mission tab pages. Setting MISSION_TAP_TYPE rebuilds the list of mission
 * info categories the page covers, GetMissionList gathers the visible missions in those
 * categories, and AllReciveComplateMission claims every completed reward in them with one network
 * request. The reply reaches OnReciveComplate, which adds up the reward lists left in the user's
 * data set, reports finished Google achievements, opens the reward popup, clears those shared
 * lists and refreshes through the mission tab. _SortComparer orders missions by claimed state,
 * claimability and open condition, and DetailSort breaks ties by tree, sort order and title.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_BaseMissionPage : CacheObject
{
	[SerializeField]
	protected UIReuseGrid m_ResueGrid;
	[SerializeField]
	protected GameObject m_RewardEffectObject;

	protected eMissionTabType m_eTapType;
	/// <summary>
	/// Setting the tab type is what fills m_listMissionInfoType, so it has to be assigned before
	/// GetMissionList or AllReciveComplateMission runs. With no tab set, GetMissionList returns
	/// nothing and a claim only shows the "no mission complete" notice.
	/// </summary>
	public eMissionTabType MISSION_TAP_TYPE
	{
		get { return m_eTapType; }
		set 
		{
			m_eTapType = value;
			ResetMissionType();
		}
	}
	protected UI_MissionTab m_MissionTab;
	/// <summary>
	/// Searches the scene for a UI_MissionTab on first read when none has been assigned. A null
	/// result is searched for again on the next read.
	/// </summary>
	public UI_MissionTab MISSION_TAB
	{
		get
		{
			if ( m_MissionTab == null )
			{
				m_MissionTab = FindObjectOfType< UI_MissionTab >();
			}
			return m_MissionTab;
		}
		set { m_MissionTab = value; }
	}

	/// <summary>
	/// These two pools collect the rewards of one group claim: items granted at once and items sent
	/// to the post box. They are cleared before each request and filled in OnReciveComplate.
	/// </summary>
	ItemInstance m_ImmediatelyMissionRewardItemInstace = new ItemInstance();
	ItemInstance m_SendPostBoxMissionRewardItemInstace = new ItemInstance();
	protected List< ItemInstanceInfo > m_listComplateMissionReward = new List< ItemInstanceInfo >();
	/// <summary>
	/// The mission info categories for the current tab, rebuilt by ResetMissionType.
	/// </summary>
	protected List< eMissionInfoType > m_listMissionInfoType = new List< eMissionInfoType >();
	/// <summary>
	/// The output of GetMissionList: the filtered missions to show.
	/// </summary>
	protected List< MissionInstanceData > m_listMissionInstaceData = new List< MissionInstanceData >();




	/// <summary>
	/// An empty hook for subclasses.
	/// </summary>
	public virtual void Init()
	{
	}
	/// <summary>
	/// The base refresh only forwards to the mission tab's event handler. OnReciveComplate calls it
	/// last so the page shows the claimed state.
	/// </summary>
	public virtual void Refresh()
	{
		MISSION_TAB.MISSION_EVENTHADLER.Refresh();
	}

	/// <summary>
	/// Maps the tab to its categories. Each listed tab adds one category, except achievements,
	/// which adds four history categories plus the Google featured category only while the user is
	/// logged in to Google Play. Any other tab value leaves the list empty.
	/// </summary>
	protected void ResetMissionType()
	{
		m_listMissionInfoType.Clear();

		switch ( m_eTapType )
		{
		case eMissionTabType.E_MISSION_TAB_DAILY:	m_listMissionInfoType.Add( eMissionInfoType.E_MISSION_INFO_TYPE_DAILY );			break;
		case eMissionTabType.E_MISSION_TAB_WEEK:	m_listMissionInfoType.Add( eMissionInfoType.E_MISSION_INFO_TYPE_WEEK );				break;
		case eMissionTabType.E_MISSION_TAB_QUEST:	m_listMissionInfoType.Add( eMissionInfoType.E_MISSION_INFO_TYPE_MAIN_QUEST );		break;
		case eMissionTabType.E_MISSION_TAB_ACHIEVEMENT:
			{
				m_listMissionInfoType.Add( eMissionInfoType.E_MISSION_INFO_TYPE_HISTORY_COLLECTION );
				m_listMissionInfoType.Add( eMissionInfoType.E_MISSION_INFO_TYPE_HISTORY_COMBAT );
				m_listMissionInfoType.Add( eMissionInfoType.E_MISSION_INFO_TYPE_HISTORY_CORPS );
				m_listMissionInfoType.Add( eMissionInfoType.E_MISSION_INFO_TYPE_HISTORY_SOCIAL );
				if(BaseManager< PublisherManager >.Instance.IsGooglePlayLogin())
				{
					m_listMissionInfoType.Add( eMissionInfoType.E_MISSION_INFO_TYPE_GOOGLE_FEATURED );
				}
			}
			break;
		case eMissionTabType.E_MISSION_TAB_EVENT:	m_listMissionInfoType.Add( eMissionInfoType.E_MISSION_INFO_TYPE_EVENT );			break;
		}
	}

	/// <summary>
	/// Rebuilds m_listMissionInstaceData from scratch, in category order. A category that returns
	/// no list is skipped. A mission is kept only if it has mission data, IsViewMission passes for
	/// the user's selected tree index, and it is not Google featured while the user is logged out
	/// of Google Play.
	/// </summary>
	protected void GetMissionList()
	{
		m_listMissionInstaceData.Clear();

		bool isGlay = false;
		isGlay = BaseManager< PublisherManager >.Instance.IsGooglePlayLogin();
		for ( int i = 0; i < m_listMissionInfoType.Count; i++ )
		{
			List< MissionInstanceData >	listMissionInstaceData = BaseManager< UserManager >.Instance.GetSelf().Mission_Instance.GetMissionList( m_listMissionInfoType[i] );
			if ( listMissionInstaceData == null )
				continue;

			for ( int j = 0; j < listMissionInstaceData.Count; j++ )
			{
				if ( listMissionInstaceData[ j ].MISSION_DATA == null )
					continue;
				if ( false == listMissionInstaceData[ j ].IsViewMission( BaseManager< UserManager >.Instance.GetSelf().User_Instance.SelectTreeIndex ) )
					continue;
				// This test uses the mission's own INFO_TYPE, not the category it was listed
				// under, so it filters Google featured missions in any category. The login state
				// is read once before the loops.
				if(listMissionInstaceData[ j ].INFO_TYPE == (int)eMissionInfoType.E_MISSION_INFO_TYPE_GOOGLE_FEATURED && isGlay == false)
					continue;
				m_listMissionInstaceData.Add( listMissionInstaceData[ j ] );
			}
		}
	}

	/// <summary>
	/// Claims all completed missions in the page's categories at once. It first scans for any
	/// category with at least one currently complete mission. If there is none, it shows a notice
	/// and returns without sending. Otherwise it clears the local pools and the data set's mission
	/// reward lists, so the reply is not mixed with an earlier claim, and then sends the whole
	/// category list.
	/// </summary>
	public void AllReciveComplateMission()
	{
		if ( null == m_listMissionInfoType )
			return;

		bool bHaveReceivable = false;
		for ( int i = 0; i < m_listMissionInfoType.Count; ++i )
		{
			List<MissionInstanceData> complateList = BaseManager<UserManager>.Instance.GetSelf().Mission_Instance.GetCurrentCompleteMissionList(m_listMissionInfoType[i]);
			if ( complateList != null && complateList.Count > 0 )
			{
				bHaveReceivable = true;
				break;
			}
		}

		if ( false == bHaveReceivable )
        {
            BaseManager<UIManager>.Instance.ShowVolatilePopup(BaseManager<StringTable>.Instance.GetString("STRING_NO_MISSION_COMPLETE"), null);
			UIGateKeeper.SuperOpen();
			return;
		}

		m_listComplateMissionReward.Clear();
        BaseManager<UserManager>.Instance.GetSelf().DATA_SET.ClearMissionReward();
		m_ImmediatelyMissionRewardItemInstace.ClearItem();
		m_SendPostBoxMissionRewardItemInstace.ClearItem();
		// The callback is passed by name as a string rather than as a delegate, so the compiler
		// will not catch a rename of OnReciveComplate.
		BaseManager<NetworkManager>.Instance.SendMissionGroupRecv( m_listMissionInfoType, this, "OnReciveComplate" );
	}

	/// <summary>
	/// Does nothing unless the last packet result is success. It adds each immediate and post-box
	/// reward's template and count to the matching pool and reports each non-null Google
	/// achievement. It then shows both pools in the reward popup and clears the achievement and
	/// reward lists, so the next claim starts empty. The refresh runs last.
	/// </summary>
	public void OnReciveComplate( object body )
	{
		ePacketResult eResult = BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult;
		if ( eResult != ePacketResult.PACKET_RESULT_SUCCESSED )
			return;

		List< ItemInstanceInfo > listImmediatelyReceiveReward = BaseManager< UserManager >.Instance.GetSelf().DATA_SET.m_listMissionImmediatelyReceiveReward;
		List< ItemInstanceInfo > listSendPostBoxReceiveReward = BaseManager< UserManager >.Instance.GetSelf().DATA_SET.m_listMissionSendPostBoxReceiveReward;
		List<MissionInstanceData> listCompleteGoogleArchievements = BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_listGoogleAchieveMission;
		for ( int i = 0; i < listImmediatelyReceiveReward.Count; i++ )
		{
			m_ImmediatelyMissionRewardItemInstace.AddItem( listImmediatelyReceiveReward[ i ].Template, listImmediatelyReceiveReward[ i ].Count );
		}
		for ( int i = 0; i < listSendPostBoxReceiveReward.Count; i++ )
		{
			m_SendPostBoxMissionRewardItemInstace.AddItem( listSendPostBoxReceiveReward[ i ].Template, listSendPostBoxReceiveReward[ i ].Count );
		}
		for ( int i = 0; i < listCompleteGoogleArchievements.Count; i++ )
		{
			if(listCompleteGoogleArchievements[ i ] == null)
			continue;
			if(false == BaseManager< PublisherManager >.Instance.ApplyGoogleAchieve(listCompleteGoogleArchievements[ i ]))
			{
				//失敗したばあい 
			}
		}

		ShowRewardEffect( m_ImmediatelyMissionRewardItemInstace.GetItemAll(), m_SendPostBoxMissionRewardItemInstace.GetItemAll() );
		BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_listGoogleAchieveMission.Clear();
		BaseManager<UserManager>.Instance.GetSelf().DATA_SET.ClearMissionReward();

		Refresh();
	}

	/// <summary>
	/// Opens the mission reward popup with both reward sets and the optional callback. It does so
	/// only when the page has a reward effect object assigned; the object itself is only checked
	/// here.
	/// </summary>
	public void ShowRewardEffect( IEnumerable< ItemInstanceInfo > immediatelylistItemInstaceInfo, IEnumerable< ItemInstanceInfo > sendPostBoxlistItemInstaceInfo = null , System.Action callback = null)
	{
		if ( null == m_RewardEffectObject)
			return;

		BaseManager< UIManager >.Instance.OpenMissionRewardUI( immediatelylistItemInstaceInfo, sendPostBoxlistItemInstaceInfo , callback);
	}

	/// <summary>
	/// Claimed missions (COMPLETE == 1) go last and claimable ones (IsCurrentComplete) go first.
	/// Among the rest, a mission whose level data is missing goes after the other, and one whose
	/// open condition fails goes after an open one. Ties at each stage go to DetailSort. Example:
	/// claimed versus claimable returns 1, so the claimable mission comes first.
	/// </summary>
	protected virtual int _SortComparer( MissionInstanceData data1, MissionInstanceData data2 )
	{
		if ( data1 == data2 )
			return 0;

		if ( data1.COMPLETE == 1 && data2.COMPLETE == 1 )
		{
			return DetailSort( data1, data2 );
		}

		if ( data1.COMPLETE == 1 )
			return 1;

		if ( data2.COMPLETE == 1 )
			return -1;

		bool bCanReceive1 = data1.IsCurrentComplete();
		bool bCanReceive2 = data2.IsCurrentComplete();

		if ( bCanReceive1 == true && bCanReceive2 == true )
		{
			return DetailSort( data1, data2 );
		}

		if ( bCanReceive1 == true )
			return -1;

		if ( bCanReceive2 == true )
			return 1;

		stMissionData missionData1 = stMissionData.Empty;
		if ( !data1.MISSION_DATA.GetMissionData( data1.LEVEL, ref missionData1 ) )
			return 1;

		stMissionData missionData2 = stMissionData.Empty;
		if ( !data2.MISSION_DATA.GetMissionData( data2.LEVEL, ref missionData2 ) )
			return -1;

		bool bOpen1 = true;
		bool bOpen2 = true;

		// An open condition of 0 counts as open. Any other value is checked against the user's
		// selected tree index.
		if ( 0 != missionData1.m_nOpenCondition )
		{
			bOpen1 = BaseManager<ConditionManager>.Instance.CheckCondition( missionData1.m_nOpenCondition, null, BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex );
		}

		if ( 0 != missionData2.m_nOpenCondition )
		{
			bOpen2 = BaseManager<ConditionManager>.Instance.CheckCondition( missionData2.m_nOpenCondition, null, BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex );
		}

		if ( bOpen1 == false && bOpen2 == false )
			return DetailSort( data1, data2 );

		if ( bOpen1 == false )
			return 1;

		if ( bOpen2 == false )
			return -1;

		return DetailSort( data1, data2 );
	}

	/// <summary>
	/// When the two condition tree indices differ, a mission on the user's selected tree comes
	/// first, then one on tree 0. Otherwise missions are ordered by ascending m_nSortOrder, and by
	/// localized title when the sort orders are equal. Example: with selected tree 2, trees 0 and 2
	/// return 1, so the tree-2 mission leads. Sort orders 5 and 3 return 1, so the 3 comes first.
	/// </summary>
	private int DetailSort( MissionInstanceData data1, MissionInstanceData data2 )
	{
		int nSelfTreeIndex = BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex;

		int nTreeIndex1 = data1.GetConTreeIndex();
		int nTreeIndex2 = data2.GetConTreeIndex();

		if ( nTreeIndex1 != nTreeIndex2 )
		{
			if ( nTreeIndex1 == nSelfTreeIndex )
				return -1;

			if ( nTreeIndex2 == nSelfTreeIndex )
				return 1;

			if ( nTreeIndex1 == 0 )
				return -1;

			if ( nTreeIndex2 == 0 )
				return 1;
		}

		stMissionData missionData1 = stMissionData.Empty;
		if ( !data1.MISSION_DATA.GetMissionData( data1.LEVEL, ref missionData1 ) )
			return 1;

		stMissionData missionData2 = stMissionData.Empty;
		if ( !data2.MISSION_DATA.GetMissionData( data2.LEVEL, ref missionData2 ) )
			return -1;

		int nSortOrder1 = missionData1.m_nSortOrder;
		int nSortOrder2 = missionData2.m_nSortOrder;
		if ( nSortOrder1 == nSortOrder2 )
		{
			string strTitle1 = BaseManager<StringTable>.Instance.GetString( missionData1.m_Title );
			string strTitle2 = BaseManager<StringTable>.Instance.GetString( missionData2.m_Title );
			// string.Compare with two strings uses the current culture's ordering.
			return string.Compare( strTitle1, strTitle2 );
		}
		else
		{
			return nSortOrder1 > nSortOrder2 ? 1 : -1;
		}
	}

}
