/*
 * Shows one guide mission as a row in a scroll list: it picks which state page of objects is
 * visible, which of three buttons shows, and fills in the title, the progress text and the reward
 * item. InitMission must run before Refresh, which does nothing until mission data is set. The
 * state is worked out by comparing the instance's current level with the level this row displays.
 * The complete button sends a receive request, and the callback, named by string, redraws this
 * row, the parent page and its red point. The shortcut button checks the shortcut's conditions
 * before handing control to the shortcut manager.
 */
using UnityEngine;
using System.Collections.Generic;

public class BaseGuideMissionGridItem : BaseScrollItem {

	[SerializeField]
    protected UILabel m_MissionTitleLabel = null;
	[SerializeField]
    protected UILabel m_MissionTextLabel = null;
	[SerializeField]
    protected UISprite m_MissionRewardIcon = null;							//Sprite(Ref)

	[SerializeField]
    protected stMissionGuideGridInfo[] m_arrGridItemPage = null;
	[SerializeField]
    protected GameObject m_CloseButton = null;
	[SerializeField]
    protected GameObject m_ShortCutButton = null;
	[SerializeField]
    protected GameObject m_ComplateButton = null;
	
	[SerializeField]
    protected UILabel m_CloseButtonLabel = null;

	[SerializeField]
    protected WorldMap_StageInfo_StageReward_GridItem_Eventhandler m_ItemGrid = null;

	[SerializeField]																//Only Defence Master
	[Header("[Only Defence Master Gacha Tutorial]")]
	protected UI_TutorialCheck_EventHandler m_uiTutorialCheck_Eventhandler = null;

	/// <summary>
	/// Set by the owning page before InitMission; used to redraw the page after a reward and to
	/// give the mission type for shortcuts.
	/// </summary>
	public BaseGuideMissionPage PARENT_PAGE { get; set; }

	protected MissionInstanceData m_missionInstaceData = null;
	protected eMissionGridItemStateType m_eStateType;	
	/// <summary>
	/// Read only when m_LevelType is E_LEVEL_CUSTOM.
	/// </summary>
	int m_nMissionLevel = 0;
	protected eMissionGridItemLevelType m_LevelType = eMissionGridItemLevelType.E_LEVEL_AUTO;

	public void SetButtonType(eMissionGridItemStateType eType)
	{
		m_eStateType = eType;	
		Refresh();
	}

	/// <summary>
	/// Only stores the values; the caller must call Refresh afterwards to update what is shown.
	/// </summary>
	public void InitMission(MissionInstanceData missionInstanceData, eMissionGridItemLevelType levelType, int nLevel = 0)
	{	
		m_missionInstaceData = missionInstanceData;
		m_LevelType = levelType;
		m_nMissionLevel = nLevel;
	}

	/// <summary>
	/// Each step recomputes the state from the instance data, so the pages, the buttons and the
	/// text always agree.
	/// </summary>
	public virtual void Refresh()
    {
		if (m_missionInstaceData == null)
			return;

		RefreshGridPage();
		RefreshButton();
		RefreshMissionInfo();
	}

	protected virtual void RefreshMissionInfo()
    {
		if (m_missionInstaceData == null || m_missionInstaceData.MISSION_DATA == null)
			return;

		stMissionData tData = new stMissionData();
		// Data is looked up for the displayed level; if that level has no entry, the labels and
		// the item grid keep their previous contents.
		if (!m_missionInstaceData.MISSION_DATA.GetMissionData(GetMissionLevel(), ref tData))
			return;

		// Only the first item in the reward package is shown.
		List<ItemPackageInstance> listItemPackage = BaseManager<ItemPackageManager>.Instance.GetAllItemAtPackage(tData.m_PackageID, null);
		if (listItemPackage != null && listItemPackage.Count > 0 && m_ItemGrid != null)
		{
			ItemPackageInstance packageInstance = listItemPackage[0];
			if (packageInstance != null)
				m_ItemGrid.ITEM_TEMPLATE = BaseManager<ItemManager>.Instance.GetItemTemplate(packageInstance.DATA_ID_INT);
		}
		
		if (m_MissionTitleLabel != null)
        {
			m_MissionTitleLabel.text = BaseManager<StringTable>.Instance.GetString(tData.m_Title);
		}
		
		if( m_MissionTextLabel != null )
		{		
			int nRequireCount	= 0;
			int nCurrentCount	= 0;
			MissionTemplateData pMissionTemplate = BaseManager<MissionTemplateManager>.Instance.GetMissionTemplate(tData.m_MissionTemplateID);
			if( pMissionTemplate != null )
				nRequireCount = pMissionTemplate.REQUIRE_COUNT;
			
			// Progress follows the state, with the tooltip format taking current as {0} and
			// required as {1}: for a required count of 10 and an instance COUNT of 4, DOING gives
			// 4 and 10, CLEAR gives 10 and 10 whatever COUNT is, and CLOSE gives 0 and 10.
			switch(GetMissionState())
			{
			case eMissionGridItemStateType.E_CLOSE :
				nCurrentCount = 0;
				break;
			case eMissionGridItemStateType.E_CLEAR :
				nCurrentCount = nRequireCount;
				break;
			case eMissionGridItemStateType.E_DOING :
				nCurrentCount = m_missionInstaceData.COUNT;
				break;
			}
			
			m_MissionTextLabel.text = string.Format(BaseManager<StringTable>.Instance.GetString(tData.m_Tooltip), nCurrentCount, nRequireCount);
		}
	}


	protected virtual void RefreshGridPage()
    {
		if (m_arrGridItemPage == null || m_arrGridItemPage.Length == 0 )
			return;
		
		eMissionGridItemStateType eType = GetMissionState();
		
		// Stays -1 when no group matches. If several groups share the state, the last one wins.
		// Groups are turned off inside the loop and the match is turned on afterwards, so an
		// object listed in both ends up active.
		int PageIndex = -1;
		for( int i=0; i< m_arrGridItemPage.Length; ++i )
		{
			if( m_arrGridItemPage[i].m_eStateType == eType)
			{
				PageIndex = i;
			}
			else
			{
				if( m_arrGridItemPage[i].m_arrPageObject != null )
				{
					for( int j=0; j< m_arrGridItemPage[i].m_arrPageObject.Length; ++j ) {
						if( m_arrGridItemPage[i].m_arrPageObject[j] == null )
							continue;				
						m_arrGridItemPage[i].m_arrPageObject[j].SetActive(false);
					}
				}
			}
		}
		
		if( PageIndex >= 0 )
		{
			if( m_arrGridItemPage[PageIndex].m_arrPageObject != null )
			{
				for( int i=0; i< m_arrGridItemPage[PageIndex].m_arrPageObject.Length; ++i ) {
					if( m_arrGridItemPage[PageIndex].m_arrPageObject[i] == null )
						continue;					
					m_arrGridItemPage[PageIndex].m_arrPageObject[i].SetActive(true);
				}
			}
		}
	}

	protected virtual void RefreshButton()
    {
		eMissionGridButtonType eType = GetButtonType();
		
		if( m_CloseButton != null )
			m_CloseButton.SetActive(eType == eMissionGridButtonType.E_BUTTON_CLOSE);
		
		if( m_ShortCutButton != null ) {
			m_ShortCutButton.SetActive(eType == eMissionGridButtonType.E_BUTTON_SHORT_CUT);

			// The shortcut button stays visible but is greyed out while the shortcut's conditions
			// are not met.
			if( eType == eMissionGridButtonType.E_BUTTON_SHORT_CUT && m_missionInstaceData != null && m_missionInstaceData.MISSION_DATA != null )
			{
				string nShortCutGroupID = m_missionInstaceData.GetMissionShortIDbyLevel(GetMissionLevel());
				bool isConditionCheck = BaseManager<ShortCutManager>.Instance.IsConditionCheck(nShortCutGroupID);
				
				UIButton pUIButton = m_ShortCutButton.GetComponentInChildren<UIButton>();
				if( pUIButton != null )
					pUIButton.isEnabled = isConditionCheck;
			}
		}

		if( m_ComplateButton != null )
			m_ComplateButton.SetActive(eType == eMissionGridButtonType.E_BUTTON_COMPLATE);
	}

	/// <summary>
	/// Compares the player's instance LEVEL with the displayed level. With an instance at level 3,
	/// showing level 2 gives CLEAR, and showing level 4 gives CLOSE. Showing level 3 gives CLEAR if
	/// COMPLETE is 1 and DOING otherwise. With E_LEVEL_AUTO the two levels are equal, so only CLEAR
	/// or DOING can result.
	/// </summary>
	protected eMissionGridItemStateType	GetMissionState()
    {
		if( m_missionInstaceData == null )
			return eMissionGridItemStateType.E_CLOSE;
	
		int nMissionLevel	= GetMissionLevel();
		if( m_missionInstaceData.LEVEL > nMissionLevel )
			return eMissionGridItemStateType.E_CLEAR;
		
		if( m_missionInstaceData.LEVEL == nMissionLevel ) {
			if( m_missionInstaceData.COMPLETE == 1 )
				return eMissionGridItemStateType.E_CLEAR;
			return eMissionGridItemStateType.E_DOING;
		}
	
		return eMissionGridItemStateType.E_CLOSE;
	}

	/// <summary>
	/// A DOING mission whose goal is already met also gets the complete button, so its reward can
	/// be claimed.
	/// </summary>
	protected eMissionGridButtonType GetButtonType()
    {
		if( m_missionInstaceData == null )
			return eMissionGridButtonType.E_BUTTON_NONE;
		
		switch( GetMissionState() )
		{
		case eMissionGridItemStateType.E_CLOSE :
			return eMissionGridButtonType.E_BUTTON_CLOSE;
		case eMissionGridItemStateType.E_DOING :
			if( m_missionInstaceData.IsCurrentComplete() )
				return eMissionGridButtonType.E_BUTTON_COMPLATE;
			return eMissionGridButtonType.E_BUTTON_SHORT_CUT;
		case eMissionGridItemStateType.E_CLEAR :
			return eMissionGridButtonType.E_BUTTON_COMPLATE;
		}
		
		return eMissionGridButtonType.E_BUTTON_NONE;
	}

	/// <summary>
	/// AUTO follows the instance's level and CUSTOM uses the stored level; any other value gives 0.
	/// </summary>
	protected int GetMissionLevel()
    {
		if (m_missionInstaceData == null)
			return 0;
		
		switch(m_LevelType)
		{
		case eMissionGridItemLevelType.E_LEVEL_AUTO :
			return m_missionInstaceData.LEVEL;
		case eMissionGridItemLevelType.E_LEVEL_CUSTOM :
			return m_nMissionLevel;
		}
		
		return 0;
	}

	/// <summary>
	/// Acts only on a DOING mission whose goal is met and that is not yet marked complete, so the
	/// complete button on a CLEAR row sends nothing.
	/// </summary>
	public void OnClickComplate()
    {
		if (m_missionInstaceData == null || GetMissionState() != eMissionGridItemStateType.E_DOING)
			return;
		
		if( m_missionInstaceData.IsCurrentComplete() == false )
			return;
		
		if( m_missionInstaceData.COMPLETE == 1 )
			return;
		
		// The gate is closed before the request is sent; OnReceivedMission reopens it only on
		// failure.
		UIGateKeeper.SuperClose();

		// The callback is given by method name, so renaming OnReceivedMission breaks this link.
		BaseManager<NetworkManager>.Instance.SendMissionRecv(m_missionInstaceData.UUID, this, "OnReceivedMission");
	}
	
	void OnReceivedMission(object recvData)
	{
		// The outcome is read from the self user's last packet result, not from recvData.
		ePacketResult eResult = BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult;
		if( eResult != ePacketResult.PACKET_RESULT_SUCCESSED )	{
			BaseManager<UIManager>.Instance.ShowVolatilePopup(BaseManager<StringTable>.Instance.GetString("STRING_SHORTCUT_NOT_ENOUGH_CONDITION"));
			
			if( UIGateKeeper.IsClosed )
				UIGateKeeper.SuperOpen();
			
			return;
		}
		
		// The reward UI opens only when either reward list has entries, and it is given
		// ClearMissionReward as its callback.
		if (BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_listMissionImmediatelyReceiveReward.Count > 0
			|| BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_listMissionSendPostBoxReceiveReward.Count > 0)
		{
			BaseManager<UIManager>.Instance.OpenMissionRewardUI(BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_listMissionImmediatelyReceiveReward,
				BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_listMissionSendPostBoxReceiveReward,
				BaseManager<UserManager>.Instance.GetSelf().DATA_SET.ClearMissionReward);
		}

		// This row is redrawn first, then the parent page, which rebuilds the whole grid.
		Refresh();
		
		if (PARENT_PAGE != null)
        {
			PARENT_PAGE.Refresh();

			//Refresh UI_RedPoint
            if(PARENT_PAGE.RedPointEventHandler != null)
                PARENT_PAGE.RedPointEventHandler.RefreshRedPoint();
		}
		
		//Only Defence Master Gacha Tutorial
		if (m_uiTutorialCheck_Eventhandler != null)
			m_uiTutorialCheck_Eventhandler.PlayTutorial();
	}
	
	public void OnClickShortCut()
	{
		if (m_missionInstaceData == null || m_missionInstaceData.MISSION_DATA == null)
			return;
		
		stMissionData tData = new stMissionData();
		if (!m_missionInstaceData.MISSION_DATA.GetMissionData(GetMissionLevel(), ref tData))
			return;
		
		// A mission with no shortcut id does nothing when clicked.
		if( string.IsNullOrEmpty(tData.m_ShortCutID) )
			return;
		
		ShortCutData pShortCutData = BaseManager<ShortCutManager>.Instance.GetShortCutData(tData.m_ShortCutID);
		if( pShortCutData == null )
            return;
		
		if( BaseManager<ShortCutManager>.Instance.IsConditionCheck( pShortCutData ) == false )
		{
			// The message is shown and the shortcut is not followed.
			BaseManager<UIManager>.Instance.ShowVolatilePopup(BaseManager<StringTable>.Instance.GetString("STRING_SHORTCUT_NOT_ENOUGH_CONDITION"));
			return;
		}

		// Next runs first, then the shortcut runs with ReturnFunc as its callback, tagged with the
		// guide mission UI type and the parent page's mission type.
		BaseManager<UIManager>.Instance.Next();
		BaseManager<ShortCutManager>.Instance.ShortCutFunction(pShortCutData, new ShortCutManager.SHORTCUT_CB(BaseManager<ShortCutManager>.Instance.ReturnFunc),
            eShortCutUIType.E_UI_GUIDE_MISSION,PARENT_PAGE.GetMissionType());
	}
}
