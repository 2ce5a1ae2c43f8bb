/*
 * Drives the right-hand panel of the arena screen. Four tabs (opponents, battle history, season
 * rewards, rankings) each fill a scroll grid from the local user's arena data, and the server is
 * asked for fresh data first when the cached copy is older than 60 seconds. DelegateInit must run
 * first: it fills the tab-to-draw-method table and starts the opponent-list timer, and until then
 * a tab click only changes state. Each click stores its tab in SELECT_TAB, and the network
 * callbacks later redraw whatever SELECT_TAB holds. Update counts down to the next opponent-list
 * change and requests a new list when it ends, and MakeList lets the player spend an item to force
 * one.
 */
using UnityEngine;
using System;
using System.Text;

public class UI_PVP_RightView_EventHandler : CacheObject
{
	[SerializeField]
	private eArenaSelectTabType	m_SelectedTabType;
	[SerializeField]
	private ScrollGridView		m_Grid;
	[SerializeField]
	private GameObject          m_EnemyInfoGridItem;
	[SerializeField]
	private GameObject          m_BattleHistoryGridItem;
	[SerializeField]
	private GameObject          m_RewardInfoGridItem;	
	[SerializeField]
	private GameObject			m_RankingListGridItem;
	[SerializeField]
	private TimeChecker			m_TimeChecker;
	[SerializeField]
	private UILabel				m_TimeLabel;
	[SerializeField]
	private GameObject					m_MakeListMessageBox;
	[SerializeField]
	private UILabel				m_NoHistoryLabel;

	/// <summary>
	/// Must be assigned before any list tab is drawn, because the opponent, history and ranking
	/// views read StageTemplateData from it for each grid item.
	/// </summary>
	private UI_PVP_EventHandler		m_ParentHandler;
	
	// 버튼들
	[Header("[Toggle Button]")]
	[SerializeField]
	private UIToggle		m_EnemyListToggleButton;
	[SerializeField]
	private UIToggle		m_BattleHistoryListToggleButton;
	[SerializeField]
	private UIToggle		m_RewardListToggleButton;
	[SerializeField]
	private UIToggle		m_RnakingListToggleButton;

	[Header("[Bottom Object]")]
	[SerializeField]
	private UILabel		m_EnemyListBottomLabel;
	[SerializeField]
	private GameObject	m_NoEnemyListBottom;
	[SerializeField]
	private UILabel		m_NoEnemyListBottomLabel;
	[SerializeField]
	private GameObject	m_NoHighRankingObject;
	/// <summary>
	/// Only the ranking tab fills this grid; the other three tabs use m_Grid and activate
	/// m_NoHighRankingObject.
	/// </summary>
	[SerializeField]
	private ScrollGridView		m_HighRankingGrid;

	public UI_PVP_EventHandler ParentHandler
	{
		get { return m_ParentHandler; }
		set { m_ParentHandler = value; }
	}

	// 현재 선택된 탭버튼
	public eArenaSelectTabType SELECT_TAB
	{
		get { return m_SelectedTabType; }
		set { m_SelectedTabType = value; }
	}

	private int nDummyCount = 10;

	private long			_MakeListStartTime;
	private long			_MakeListRestTime;
	private TimeSpan		Addtime;
	private DateTime		ClickTime;
	private DateTime		AfterOneHour;
	/// <summary>
	/// Gates the countdown in Update. It is cleared before the automatic refresh request and set
	/// again only when the timer is restarted after a received list.
	/// </summary>
	private bool			bTimeCheck;

	private delegate void TabViewFunc();

	/// <summary>
	/// Draw methods indexed by the tab enum cast to int and filled by DelegateInit, so the four tab
	/// values must fall in 0 to 3. Callers check each slot for null, so a click before DelegateInit
	/// draws nothing.
	/// </summary>
	private TabViewFunc[] m_TabViewFunc = new TabViewFunc[4];
	string strKey = string.Empty;

	public void DelegateInit()
	{
		// 다음 갱신시각을 넘겨준다.
		// 지금 시간부터 얼마나 타이머를 돌려야 하는지 체크하고.
		_MakeListRestTime				= BaseManager<UserManager>.Instance.GetSelf().Arena_Instance.ArenaListChangeTime;
		// 36,000,000,000 ticks is one hour at 10,000,000 ticks per second, the same unit as the
		// DateTime.Ticks value that ArenaListChangeTime is compared with below.
		m_TimeChecker.SetTimeChecker(_MakeListRestTime, 36000000000L);
		if( m_TimeChecker.IsTimeChecking() )
		{
			bTimeCheck = true;
		}

		m_TabViewFunc[(int)eArenaSelectTabType.eSelectTab_BattleList]			= this._BattleList;
		m_TabViewFunc[(int)eArenaSelectTabType.eSelectTab_BattleHistoryList]	= this._BattleHistoryList;
		m_TabViewFunc[(int)eArenaSelectTabType.eSelectTab_RewardList]			= this._RewardList;
		m_TabViewFunc[(int)eArenaSelectTabType.eSelectTab_RankingList]			= this._RankingList;

		// A new opponent list is requested when the stored change time has passed or the cached
		// list is not fresh; otherwise the cached list is drawn at once. In every case the
		// opponent tab ends up selected, through RecvEnemyList in the first two.
		if ( BaseManager<UserManager>.Instance.GetSelf().Arena_Instance.ArenaListChangeTime <= DateTime.Now.Ticks )
			BaseManager<NetworkManager>.Instance.SendChangeArenaEnemyList(false, this.RecvEnemyList);
		else if ( BaseManager<UserManager>.Instance.GetSelf().Arena_Instance.IsFreshEnemyList() == false)
			BaseManager<NetworkManager>.Instance.SendChangeArenaEnemyList(false, this.RecvEnemyList);
		else
			this.OnClickBattleList();
	}

	// 패킷요청에 대한 콜백 받고 이어서 진행되어야 할 함수
	private void RecvEnemyList(object recvbody)
	{
		// A reset-time result makes the UI manager move on with Next and skips all drawing; every
		// receive callback except _RefreshEnemyList and _RefreshOneHourPVP checks this first.
		if( BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult == ePacketResult.PACKET_RESULT_ARENA_RESET_TIME )
		{
			BaseManager<UIManager>.Instance.Next();
			return;
		}
		// The season reward popup's Init clears this flag.
		if ( BaseManager<UserManager>.Instance.GetSelf().Arena_Instance.ArenaData.SeasonRewardExists)
		{
			ParentHandler.MakeSeasonRewardPopup();
		}

		// The timer restarts from the change time that this response just stored, then
		// OnClickBattleList applies its 60-second rule.
		m_TimeChecker.SetTimeChecker(BaseManager<UserManager>.Instance.GetSelf().Arena_Instance.ArenaListChangeTime, 36000000000L);
		if( m_TimeChecker.IsTimeChecking() )
		{
			bTimeCheck = true;
		}
		this.OnClickBattleList();
	}

	private void _RecvBattleList(object recvbody)
	{
		if( BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult == ePacketResult.PACKET_RESULT_ARENA_RESET_TIME )
		{
			BaseManager<UIManager>.Instance.Next();
			return;
		}

		// Draws whichever tab is selected now, which can differ from the tab that sent the request
		// if the player switched tabs while it was pending.
		if( m_TabViewFunc[(int)SELECT_TAB] != null )
			m_TabViewFunc[(int)SELECT_TAB]();
	}

	// Left View 설정하고 Right View에 전투상대 목록 붙여넣기
	public void OnClickBattleList()
	{
		// Set before any request so that the receive callback draws this tab.
		SELECT_TAB = eArenaSelectTabType.eSelectTab_BattleList;

		if(m_EnemyListToggleButton != null)
			m_EnemyListToggleButton.Set(true, true);

		// 600,000,000 ticks is 60 seconds, so data fetched less than a minute ago is drawn from
		// the cache. If the list was refreshed at tick T, a click 30 seconds later draws
		// immediately and one 90 seconds later sends a request.
		if (BaseManager<UIManager>.Instance.ArenaEnemyInfoRefreshTime + 600000000L <= DateTime.Now.Ticks)
		{
			// With fewer than 10 cached opponents a list change is requested, otherwise a refresh
			// of the current opponents; both redraw through _RecvBattleList.
			if (BaseManager<UserManager>.Instance.GetSelf().Arena_Instance.GetArenaEnemyArray().Length < 10)
				BaseManager<NetworkManager>.Instance.SendChangeArenaEnemyList(false, this._RecvBattleList);
			else
				BaseManager<NetworkManager>.Instance.SendRefreshArenaEnemyList(this._RecvBattleList);
		}
		else
			if( m_TabViewFunc[(int)SELECT_TAB] != null )
				m_TabViewFunc[(int)SELECT_TAB]();
	}

	// 전투 기록 조회 이후 작업
	private void _RecvHistoryList(object recvbody)
	{
		if( BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult == ePacketResult.PACKET_RESULT_ARENA_RESET_TIME )
		{
			BaseManager<UIManager>.Instance.Next();
			return;
		}

		if( m_TabViewFunc[(int)SELECT_TAB] != null )
			m_TabViewFunc[(int)SELECT_TAB]();
	}

	public	void	OnClickBattleHistoryList()
	{
		SELECT_TAB = eArenaSelectTabType.eSelectTab_BattleHistoryList;

		if(m_BattleHistoryListToggleButton != null)
			m_BattleHistoryListToggleButton.Set(true, true);
		// Same 60-second cache rule as the opponent list, keyed on the history refresh time.
		if (BaseManager<UIManager>.Instance.ArenaHistoryRefreshTime + 600000000L <= DateTime.Now.Ticks)
		{
			BaseManager<NetworkManager>.Instance.SendArenaBattleHistoryList(this._RecvHistoryList);
		}
		else
		{
			if( m_TabViewFunc[(int)SELECT_TAB] != null )
				m_TabViewFunc[(int)SELECT_TAB]();
		}
	}

	public	void	OnClickRewardList()
	{
		// Reward tiers come from local template data, so this tab draws without a request.
		SELECT_TAB = eArenaSelectTabType.eSelectTab_RewardList;

		if(m_RewardListToggleButton != null)
			m_RewardListToggleButton.Set(true, true);
		if( m_TabViewFunc[(int)SELECT_TAB] != null )
			m_TabViewFunc[(int)SELECT_TAB]();
	}

	private void _RecvRankingList(object recvbody)
	{
		if( BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult == ePacketResult.PACKET_RESULT_ARENA_RESET_TIME )
		{
			BaseManager<UIManager>.Instance.Next();
			return;
		}

		if( m_TabViewFunc[(int)SELECT_TAB] != null )
			m_TabViewFunc[(int)SELECT_TAB]();
	}
		
	public	void	OnClickRankingList()
	{
		SELECT_TAB = eArenaSelectTabType.eSelectTab_RankingList;
	
		if(m_RnakingListToggleButton != null)
			m_RnakingListToggleButton.Set(true, true);
		// Same 60-second cache rule, keyed on the ranking refresh time.
		if (BaseManager<UIManager>.Instance.ArenaRankingRefreshTime + 600000000L <= DateTime.Now.Ticks)
		{
			BaseManager<NetworkManager>.Instance.SendArenaRankingList(this._RecvRankingList);
		}
		else
		{
			if( m_TabViewFunc[(int)SELECT_TAB] != null )
				m_TabViewFunc[(int)SELECT_TAB]();
		}
	}

	/// <summary>
	/// Treats _tooltip as a string-table key and writes the looked-up text; a missing label is
	/// skipped.
	/// </summary>
	void	_BottomLabelRefresh(UILabel _label, string _tooltip)
	{
		if(_label != null)
			_label.text = BaseManager<StringTable>.Instance.GetString(_tooltip);
	}

	#region Tab별 View 정보

	// 대전 상대 리스트 보여주기
	void	_BattleList()
	{
		if(ParentHandler != null)
			ParentHandler.RefreshLeftView();
		
		if(m_NoHighRankingObject != null)
			m_NoHighRankingObject.SetActive(true);
		// The opponent tab hides the alternate bottom panel and writes its tooltip into the
		// regular bottom label; the history and reward tabs show that panel instead.
		if(m_NoEnemyListBottom != null)
		{
			m_NoEnemyListBottom.SetActive(false);
			_BottomLabelRefresh(m_EnemyListBottomLabel, BaseManager<ArenaTemplateManager>.Instance.SpriteNameInfo.ENEMY_LIST_TOOLTIP);
		}

		// 기존 리스트 초기화
		if(m_Grid == null) return;		
		// Cleared before the emptiness checks so an empty opponent list leaves an empty grid
		// rather than the previous tab's items.
		m_Grid.ClearData(true, false);

		// 넣어 줄 정보가 없으면 보여줄 필요가 없음
		if(m_EnemyInfoGridItem == null) return;
		if(BaseManager<UserManager>.Instance.GetSelf().Arena_Instance.DicEnemyInfo.Count == 0) return;

		ArenaTeamInstance[] ListEnemyInfo = BaseManager<UserManager>.Instance.GetSelf().Arena_Instance.GetArenaEnemyArray();

		if(ListEnemyInfo == null) return;

		// 리스트 내 갯수만큼 반복 생성해서 넣어주기
		for(int i = 0; i < ListEnemyInfo.Length; ++i)
		{
			// Each opponent gets its own instance of the item prefab as a child of the grid.
			GameObject NewObject = NGUITools.AddChild(this.m_Grid.gameObject, this.m_EnemyInfoGridItem);
			if(NewObject == null) continue;

			UI_PVP_CharacterBaseInfo_EventHandler NewItem = NewObject.GetComponent<UI_PVP_CharacterBaseInfo_EventHandler>();
			if(NewItem == null) continue;

			NewItem.ParentHandler = this;
			NewItem.ARENA_ENEMY_INSTANCE = ListEnemyInfo[i];
			NewItem.STAGE_TEMPLATE = this.ParentHandler.StageTemplateData; 
			
			m_Grid.PushBack(NewItem);
		}
		// Scrolls back to the start before Reposition lays out the new items.
		m_Grid.SCROLL_VIEW.SetDragAmount(0.0f, 0.0f, false);
		m_Grid.Reposition();
	}

	// 전투 기록 보여주기
	void	_BattleHistoryList()
	{
		// Hidden first and shown again only when the history turns out to be empty.
		if(m_NoHistoryLabel != null)
			m_NoHistoryLabel.gameObject.SetActive(false);

		if(ParentHandler != null)
			ParentHandler.RefreshLeftView();

		if(m_NoHighRankingObject != null)
			m_NoHighRankingObject.SetActive(true);
		if(m_NoEnemyListBottom != null)
		{
			m_NoEnemyListBottom.SetActive(true);
			_BottomLabelRefresh(m_NoEnemyListBottomLabel, BaseManager<ArenaTemplateManager>.Instance.SpriteNameInfo.BATTLE_HISTORY_TOOLTIP);
		}

		// 기존 리스트 초기화
		if(m_Grid == null) return;
		m_Grid.ClearData(true, false);

		// 기록내역 없으면 null일수 있으니 null일때도 체크해준다.
		if(BaseManager<UserManager>.Instance.GetSelf().Arena_Instance.ListHistory == null || BaseManager<UserManager>.Instance.GetSelf().Arena_Instance.ListHistory.Count == 0)
		{
			if(m_NoHistoryLabel != null)
			{	
				m_NoHistoryLabel.gameObject.SetActive(true);
				m_NoHistoryLabel.text = BaseManager<StringTable>.Instance.GetString(BaseManager<ArenaTemplateManager>.Instance.SpriteNameInfo.BATTLE_HISTORY_BLANK_TOOLTIP);
			}

			return;
		}

		if(m_BattleHistoryGridItem == null) return;

		// 리스트 내 갯수만큼 반복 생성해서 넣어주기


		for(int i = 0; i < BaseManager<UserManager>.Instance.GetSelf().Arena_Instance.ListHistory.Count; ++i)
		{
			GameObject NewObject = NGUITools.AddChild(this.m_Grid.gameObject, this.m_BattleHistoryGridItem);
			if(NewObject == null) continue;

			UI_PVP_BattleHistoryInfo_EventHandler NewItem = NewObject.GetComponent<UI_PVP_BattleHistoryInfo_EventHandler>();
			if(NewItem == null) continue;
			
			if (BaseManager<UserManager>.Instance.GetSelf().Arena_Instance.ListHistory[i] == null)
			{
				return;
			}

			NewItem.STAGE_TEMPLATE = this.ParentHandler.StageTemplateData;
			NewItem.BATTLE_HISTORY = BaseManager<UserManager>.Instance.GetSelf().Arena_Instance.ListHistory[i];
			
			NewItem.Refresh();
			m_Grid.PushBack(NewItem);
		}
		m_Grid.SCROLL_VIEW.SetDragAmount(0.0f, 0.0f, false);
		m_Grid.Reposition();
	}

	// 현재 진행중인 아레나의 보상 리스트
	void	_RewardList()
	{
		if(m_NoHighRankingObject != null)
			m_NoHighRankingObject.SetActive(true);
		if(m_NoEnemyListBottom != null)
		{
			m_NoEnemyListBottom.SetActive(true);
			_BottomLabelRefresh(m_NoEnemyListBottomLabel, BaseManager<ArenaTemplateManager>.Instance.SpriteNameInfo.REWARD_LIST_TOOLTIP);
		}

		// 기존 리스트 초기화
		if(m_Grid == null) return;		
		if(m_RewardInfoGridItem == null) return;

		// Rows are one per tier from the score template, not from user data.
		ArenaScoreDataInfo ArenaTierInfo = BaseManager<ArenaTemplateManager>.Instance.ScoreData;
		if(ArenaTierInfo == null) return;
		
		m_Grid.ClearData(true, false);

		// Counts down so the highest tier is listed first: with a max tier of 5 the rows are 5, 4,
		// 3, 2, 1, and a max below 1 adds no rows.
		for(int i = ArenaTierInfo.GetMaxTierLevel(); i >= 1; --i)
		{
			GameObject NewObject = NGUITools.AddChild(this.m_Grid.gameObject, this.m_RewardInfoGridItem);
			if(NewObject == null) continue;

			ArenaIconInfo IconInfo = ArenaTierInfo.GetIconInfo(i);
			
			UI_PVP_RankingRewardInfo_EventHandler NewItem = NewObject.GetComponent<UI_PVP_RankingRewardInfo_EventHandler>();
			if(NewItem == null) continue;

			NewItem.Refresh(IconInfo);
			m_Grid.PushBack(NewItem);
		}
		m_Grid.SCROLL_VIEW.SetDragAmount(0.0f, 0.0f, false);
		m_Grid.Reposition();
	}

	// 랭킹 목록 보여주기
	void	_RankingList()
	{
		// Ranking is the only tab that hides both bottom objects; the other tabs show
		// m_NoHighRankingObject.
		if(m_NoEnemyListBottom != null)
			m_NoEnemyListBottom.SetActive(false);

		if(m_NoHighRankingObject != null)
			m_NoHighRankingObject.SetActive(false);
		
		// 기존 리스트 초기화
		if(m_HighRankingGrid == null) return;		
		m_HighRankingGrid.ClearData(true, false);
		
		if(m_RankingListGridItem == null) return;
		if (null == BaseManager<UserManager>.Instance.GetSelf().Arena_Instance.ListRanking)
			return;

		// Numbers count only the added items while the list is walked from its end. For a 3-entry
		// list whose middle entry is null, the last entry gets 1 and the first entry gets 2.
		int GridNumber = 1;
		for(int i = BaseManager<UserManager>.Instance.GetSelf().Arena_Instance.ListRanking.Count - 1; i >=0 ; --i)
		{
			if (null == BaseManager<UserManager>.Instance.GetSelf().Arena_Instance.ListRanking[i])
				continue;
			UI_PVP_HighRankingInfo_EventHandler NewItem;
			GameObject NewObject = NGUITools.AddChild(this.m_HighRankingGrid.gameObject, this.m_RankingListGridItem);
			NewItem = NewObject.GetComponent<UI_PVP_HighRankingInfo_EventHandler>();
			if(NewItem == null) continue;

			NewItem.GridNumber = GridNumber;
			NewItem.ARENA_ENEMY_INSTANCE = BaseManager<UserManager>.Instance.GetSelf().Arena_Instance.ListRanking[i];
			NewItem.STAGE_TEMPLATE = this.ParentHandler.StageTemplateData;
			m_HighRankingGrid.PushBack(NewItem);
			++GridNumber;
		}

		m_HighRankingGrid.SCROLL_VIEW.SetDragAmount(0.0f, 0.0f, false);
		m_HighRankingGrid.Reposition();
	}
	#endregion Tab별 내용

	// [1시간]
	// 다음 리스트 갱신시각을 전투상대 목록을 보고있을때만 체크해서 알려준다.
	void Update()
	{
		if(bTimeCheck && m_TimeLabel != null && m_SelectedTabType == eArenaSelectTabType.eSelectTab_BattleList)
		{
			int RestMinute			= m_TimeChecker.GetRestMinutes();
			int RestSecond			= m_TimeChecker.GetRestSeconds();
			// Minutes are unpadded and seconds are padded to two digits, so 5 minutes 7 seconds
			// shows 5:07.
			m_TimeLabel.text		= string.Format("{0:0}:{1:00}", RestMinute, RestSecond);

			// Negative remaining values return before the expiry check, so no request is sent in
			// that frame.
			if( RestMinute < 0 || RestSecond < 0 )
				return;

			if( !m_TimeChecker.IsTimeChecking() )
			{
				// Cleared before sending so that later frames do not send again while the response
				// is pending.
				bTimeCheck = false;
				BaseManager<NetworkManager>.Instance.SendChangeArenaEnemyList(false, this._RefreshOneHourPVP);
			}
		}
	}

	private void _MakeForceExitMessage()
	{
		// Builds a transient popup with the season start hour from the contents template filled
		// into the rank-calculation tooltip.
		ContentsInitTemplate template = BaseManager<ContentsTemplateManager>.Instance.GetContentsInitTemplate(eStageTemplateTypeData.STAGE_TYPE_ARENA_PVP);
		int calculateTime = template.GetInteger(ContentsInitDataType.SEASON_START_HOUR);

		string adviseTooltip = string.Format(BaseManager<StringTable>.Instance.GetString(BaseManager<ArenaTemplateManager>.Instance.SpriteNameInfo.RANK_CALCULATION_TOOLTIP), calculateTime.ToString());
		BaseManager<UIManager>.Instance.ShowVolatilePopup(adviseTooltip, null);
	}

	// 전투상대 재도전 시각 1시간 자동새로고침 성공시 기록내역의 시간표시 최신화
	private void _RefreshOneHourPVP(object recvbody)
	{
		// 새로고침 성공했을때만 시간을 초기화 그런것이 아닌경우 1시간 뒤에 새롭게 갱신된 리스트를 가져우기 때문에 문제는 없음.
		if(BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_bLastPacketSuccess == true)
		{
			m_TimeChecker.SetTimeChecker(BaseManager<UserManager>.Instance.GetSelf().Arena_Instance.ArenaListChangeTime, 36000000000L);
			// OnClickBattleList runs before bTimeCheck is set again, and its own 60-second rule
			// decides whether to fetch.
			this.OnClickBattleList();
			bTimeCheck = true;
		}
	}



	private void	ExitWindow(GameObject UIObject, System.Object[] arrParams = null)
	{
		// Cancel callback for the reset popup; it destroys the popup object it is handed.
		GameObject.Destroy(UIObject);
	}

	// [대전상대목록 새로고침 하기]
	public void	MakeList()
	{
		// 전투상대목록탭이 아닌경우 return
		if(SELECT_TAB != eArenaSelectTabType.eSelectTab_BattleList) return;

		if(m_MakeListMessageBox != null)
		{
			// A null parent places the popup outside this view rather than inside its hierarchy.
			GameObject NewObject = NGUITools.AddChild(null, this.m_MakeListMessageBox);
			if(NewObject == null) return;

			Popup_GoodsUse_EventHandler NewItem = NewObject.GetComponent<Popup_GoodsUse_EventHandler>();
			if(NewItem != null)
			{
				string title		= BaseManager<ArenaTemplateManager>.Instance.SpriteNameInfo.LIST_RESET_POPUP_TITLE;
				string tooltip		= BaseManager<ArenaTemplateManager>.Instance.SpriteNameInfo.LIST_RESET_POPUP_TOOLTIP;
				string tooltip_2	= BaseManager<ArenaTemplateManager>.Instance.SpriteNameInfo.LIST_RESET_POPUP_TOOLTIP_2;

				stGoodsUsePopupData GoodsPopupData = new stGoodsUsePopupData();
				GoodsPopupData.m_strTitle							= title;
				GoodsPopupData.m_strToolTip_1						= tooltip;
				GoodsPopupData.m_strToolTip_2						= tooltip_2;
				// The item ID and count for a forced reset come from the arena settings, and the
				// icon is looked up for that same ID.
				GoodsPopupData.m_nRequireGoodsItemID				= BaseManager<ArenaTemplateManager>.Instance.ArenaSettingData.ENEMY_LIST_RESET_ITEM;
				GoodsPopupData.m_GoodsIconName						= BaseManager<ItemManager>.Instance.GetItemInfo( BaseManager<ArenaTemplateManager>.Instance.ArenaSettingData.ENEMY_LIST_RESET_ITEM, eItemInfoDataType.ICON );
				GoodsPopupData.m_nRequireGoodsCount					= BaseManager<ArenaTemplateManager>.Instance.ArenaSettingData.ENEMY_LIST_RESET_ITEM_COUNT;

				NewItem.SetGoods(GoodsPopupData);
				// OK runs _MakeList and cancel runs ExitWindow; both receive the popup object and
				// destroy it.
				NewItem.SetOkCallBack(this._MakeList);
				NewItem.SetCancleCallBack(this.ExitWindow);
			}
		}
	}

	private void	_MakeList(GameObject UIObject, System.Object[] arrParams = null)
	{
		GameObject.Destroy(UIObject);

			// This request passes true, where every other list-change request in this class passes
			// false.
			BaseManager<NetworkManager>.Instance.SendChangeArenaEnemyList(true, this._RefreshEnemyList);
	}
	private void	_RefreshEnemyList(System.Object objectData)
	{
		// Restarts the timer and redraws the opponent tab directly, without the reset-time check
		// or the 60-second rule that the other paths apply.
		m_TimeChecker.SetTimeChecker(BaseManager<UserManager>.Instance.GetSelf().Arena_Instance.ArenaListChangeTime, 36000000000L);
		bTimeCheck = true;
		this._BattleList();
	}
}
