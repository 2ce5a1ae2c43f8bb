/*
 * Fills an infinite-dungeon stage info panel from a stage template. Setting STAGE_TEMPLATE or
 * switching prison toggles runs _Refresh, which updates the first-clear reward, the monster list,
 * the open-condition state of the sortie button, the clear check and the daily challenge count.
 * _Refresh also calls _RefreshRewardList and _RefreshAchieveIcon to fill the reward grid and the
 * star rating. Player state is re-read on every refresh from the self user's stage info for the
 * selected tree index. The sortie button opens the deck-setting UI, or, once daily entries are
 * used up, a popup to buy a reset, whose server reply triggers another refresh.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_InfiniteDungeon_StageInfo_EventHandler : CacheObject
{
	// Unity Editor 퍼블 참조//-------------------------------------------------------------
	[SerializeField]
	private UIButton m_DeckSettingBtn = null;		// [Unity Editor Object Pub] 출격 버튼

	[SerializeField]
	private UISprite											m_RewardIcon;					// 보상 아이콘 스프라이트
	[SerializeField]
	private CommonItemGrid m_RewardItemIcon;
	[SerializeField]
	private GameObject										m_GetRewardCheckSprite;		// 보상 획득 체크 스프라이트
	[SerializeField]
	private UILabel												m_RewardTooltip;				//보상 툴팁

	[SerializeField]
	private BaseStageMonsterInfo					m_MonsterList;
	[SerializeField]
	private	UIToggle[]										m_arrPrisonToggle;
	[SerializeField]
	private GameObject												m_BuyTicketPopup;

	// Unity Editor 퍼블 참조//-------------------------------------------------------------
	[SerializeField]
	private Transform												m_GuardLimitCountPos;	//보스
	[SerializeField]
	private Transform												m_PrisonLimitCountPos;	//일반
	[SerializeField]
	private GameObject											m_LimitCountObject;		//오브젝트 이동용	

	[SerializeField]
	private GameObject											m_TooltipObject;		
	[SerializeField]
	private GameObject											m_FirstClearLabelObject;

	[SerializeField]
	private ScrollGridView										m_RewardGrid;			// 보상 리스트 그리드
	[SerializeField]
	private GameObject											m_RewardGridItem;		// 보상 그리드 아이템
	[SerializeField]
	private UISprite												m_ClearIcon = null;		// 헌터 클리어 아이콘
	[SerializeField]
	private UI_InfiniteDungeon_Guard_AchieveIcon	m_AchieveRate;
	[SerializeField]
	private UILabel												m_ChallenageCount;

	// 변수---------------------------------------------------------------------------------
	private int					m_nSelectToggleIndex;	// 선택한 토글 인덱스
	private UI_InfiniteDungeon_EventHandler m_Parent = null;
	/// <summary>
	/// Found lazily with GetComponentInParent on the first read while unset. OnPrisonBtnChange does
	/// nothing while it stays null.
	/// </summary>
	public UI_InfiniteDungeon_EventHandler PARENT
	{
		get
		{
			if (m_Parent == null)
				m_Parent = this.SelfObject.GetComponentInParent<UI_InfiniteDungeon_EventHandler>();
			return m_Parent;
		}
		set
		{
			m_Parent = value;
		}
	}
	
	private StageBaseTemplateData m_StageTemplate;
	/// <summary>
	/// Assigning a non-null template refreshes the whole panel at once. Assigning null only clears
	/// the field and leaves the UI showing the previous stage.
	/// </summary>
	public StageBaseTemplateData STAGE_TEMPLATE
	{
		set
		{
			m_StageTemplate = value;

			if (m_StageTemplate == null)
				return;

			_Refresh();
		}
		get { return m_StageTemplate; }
	}

	//-------------------------------------------------------------------------------------
	/// <summary>
	/// 갱신
	/// </summary>
	//-------------------------------------------------------------------------------------
	private void _Refresh()
	{
		if (m_StageTemplate == null)
			return;

		// The check mark and both reward icons start hidden, so whichever branch runs below only
		// turns on what applies to this stage.
		if (m_GetRewardCheckSprite != null)
			m_GetRewardCheckSprite.SetActive(false);

		int stageID = m_StageTemplate.STAGE_ID;

		if( m_RewardItemIcon != null )
			m_RewardItemIcon.gameObject.SetActive(false);

		if (m_RewardIcon != null)
			m_RewardIcon.gameObject.SetActive(false);
		// With no first-clear reward package, the panel shows the dungeon-wide key reward icon and
		// tooltip from the dungeon setting. Otherwise only the first item of the package is shown.
		if (string.IsNullOrEmpty(m_StageTemplate.STAGE_FIRST_REWARD_ID) == true)
		{
			stInfiniteDungeonSetting setting = BaseManager<InfiniteDungeonManager>.Instance.GetInfiniteDungeonSetting();

			//보석 보상
			if (m_RewardIcon != null)
			{
				m_RewardIcon.gameObject.SetActive(true);
				m_RewardIcon.spriteName = setting.REWARD_KEY_ICON;
			}			
			
			if (m_RewardTooltip != null)
			{
				m_RewardTooltip.text = BaseManager<StringTable>.Instance.GetString(setting.REWARD_KEY_TOOLTIP);
			}
		}
		else
		{

            List<ItemPackageInstance> list = BaseManager<ItemPackageManager>.Instance.GetPackageItem(m_StageTemplate.STAGE_FIRST_REWARD_ID, null);
			string rewardIconName = string.Empty;
			string rewardTooltipText = string.Empty;
			// An empty or missing package leaves the tooltip empty and the item icon hidden. The
			// tooltip format receives the item's localized name and the package count; for
			// example, a count of 5 fills the second placeholder with 5.
			if (list != null && list.Count > 0)
			{
				BaseItemTemplate itemInfo = BaseManager<ItemManager>.Instance.GetItemTemplate(list[0].DATA_ID_INT);
				if (itemInfo != null)
				{
					rewardIconName = BaseManager<ItemManager>.Instance.GetItemInfo(itemInfo, eItemInfoDataType.ICON);
					rewardTooltipText = string.Format(BaseManager<StringTable>.Instance.GetString("STRING_INFINITE_DUNGEON_FIRST_REWARD_TOOLTIP"),
													  BaseManager<StringTable>.Instance.GetString(BaseManager<ItemManager>.Instance.GetItemInfo(itemInfo, eItemInfoDataType.NAME)),
													  list[0].COUNT);

					if(m_RewardItemIcon != null )
					{
						m_RewardItemIcon.SetData(itemInfo);
						m_RewardItemIcon.gameObject.SetActive( true );
					}
				}
			}

			if (m_RewardTooltip != null)
				m_RewardTooltip.text = rewardTooltipText;
		}


		// 몬스터
		if (m_MonsterList != null)
			m_MonsterList.STAGE_TEMPLATE	=	m_StageTemplate;

		// 출격 버튼
		bool canAction = true;
		// The sortie button stays enabled only if every open condition passes for the selected
		// tree index, and the first failing condition stops the loop. An empty condition list
		// leaves the button enabled.
		int selectTreeIndex = BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex;
		for (int i = 0; i < m_StageTemplate.OPEN_CONDITION.Count; i++)
		{
			if (BaseManager<ConditionManager>.Instance.CheckCondition(HavanaGlobal.GetInteger(m_StageTemplate.OPEN_CONDITION[i])
															, null, selectTreeIndex) == false)
			{
				canAction = false;
				break;
			}
		}

		// 클리어 상태
		StageInfoData stageInfoData = BaseManager<UserManager>.Instance.GetSelf().STAGE_INFO.GetStageInfo(m_StageTemplate, BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex);


		if (m_ClearIcon != null)
			m_ClearIcon.gameObject.SetActive(false);

		// Stage ID 1 gets the boss layout: the limit-count object moves under the guard anchor,
		// the reward check means three stars, and the star-rate icon and tooltip are shown. Other
		// stages use the prison anchor and show the check once the stage is cleared.
		if (stageID == 1)
		{
			// 보상위치변경
			if (m_GuardLimitCountPos != null && m_LimitCountObject != null)
			{
				m_LimitCountObject.transform.SetParent(m_GuardLimitCountPos);
				// Zeroing the local position after reparenting snaps the object onto its new
				// anchor.
				m_LimitCountObject.transform.localPosition = Vector3.zero;
			}			

			// 보상 수령
			if (stageInfoData != null && stageInfoData.STAR_COUNT == 3)
			{
				if (m_GetRewardCheckSprite != null)
					m_GetRewardCheckSprite.SetActive(true);
			}
			else
			{
				if (m_GetRewardCheckSprite != null)
					m_GetRewardCheckSprite.SetActive(false);
			}

			// '파멸의 수호자(보스)' [5/10]
			if(m_ChallenageCount != null)
				m_ChallenageCount.text = string.Empty;
			// 보상도전
			if (m_AchieveRate != null)
				m_AchieveRate.SelfObject.SetActive(true);
			// 툴팁-표시
			if (m_TooltipObject != null)
				m_TooltipObject.SetActive(true);

			if (m_FirstClearLabelObject != null )
				m_FirstClearLabelObject.SetActive( false );

			_RefreshAchieveIcon();
		}
		else
		{
			// 보상도전
			if (m_AchieveRate != null)
				m_AchieveRate.SelfObject.SetActive(false);
			// 툴팁-숨김
			if (m_TooltipObject != null)
				m_TooltipObject.SetActive(false);

			if (m_FirstClearLabelObject != null)
				m_FirstClearLabelObject.SetActive(true);

			// 보상위치변경
			if(m_PrisonLimitCountPos != null && m_LimitCountObject != null)
			{
				m_LimitCountObject.transform.SetParent(m_PrisonLimitCountPos);
				m_LimitCountObject.transform.localPosition = Vector3.zero;
			}

			// 보상 수령
			if (m_GetRewardCheckSprite != null)
				m_GetRewardCheckSprite.SetActive(BaseManager<UserManager>.Instance.GetSelf().STAGE_INFO.IsStageClear(m_StageTemplate, BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex));
		}

		// '파멸의 감옥 1' [1/10]
		if (m_ChallenageCount != null)
			m_ChallenageCount.text = string.Empty;

		// 보상
		_RefreshRewardList();

		// 일일 스테이지 횟수 감소
		int maxCount = m_StageTemplate.DAILY_JOIN_MAX_COUNT;
		// The remaining entries are the template's daily maximum minus today's joins; for example,
		// a maximum of 10 with 3 joins shows (7/10). With no stage info, the full maximum is
		// shown.
		int curCount = maxCount;
		if (stageInfoData != null)
		{
			curCount -= stageInfoData.DAILY_JOIN_COUNT;
		}
		if (m_ChallenageCount != null)
			m_ChallenageCount.text = string.Format("({0}/{1})", curCount, maxCount);

		if (m_DeckSettingBtn != null)
			m_DeckSettingBtn.isEnabled = canAction;
	}
	
	//-------------------------------------------------------------------------------------
	/// <summary>
	/// 보상 목록 갱신
	/// </summary>
	//-------------------------------------------------------------------------------------
	private void _RefreshRewardList()
	{
		if (m_StageTemplate == null)
			return;

		if (m_RewardGrid == null || m_RewardGridItem == null)
			return;

		// Existing grid entries are cleared first, so repeated refreshes do not stack duplicate
		// rewards.
		m_RewardGrid.ClearData(true, false);

		// The class filter passed to group lookups holds 0 and the class of the character at the
		// selected tree index.
		int[] arrClassFilter = new int[2];
		arrClassFilter[0] = 0;
		// ClassA제거로 인해 캐릭이랑 맞춤
		CharacterInstanceData characterInfo = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetCharacterData(BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex);
		arrClassFilter[1] = characterInfo.CharacterTemplate.GetInteger(eCharacterTemplateDataType.TYPE_CLASS);

		List<ItemPackageInfo> itemPackageInfo = BaseManager<ItemPackageManager>.Instance.GetPackageItemList(m_StageTemplate.STAGE_REWARD_ID, ePackageDataType.E_ITEM_PACKAGE_DATA_ITEM);
		List<int> ignoreList = m_StageTemplate.VIEW_IGNORE_ITEMSUBTYPE;
		List<int> addList = m_StageTemplate.VIEW_ITEM_ID;

		// This check runs after the lists are read. When the reward package yields no list,
		// neither package items nor the extra view items are added, and the grid is not
		// repositioned.
		if (itemPackageInfo == null)
			return;

		for (int i = 0; i < itemPackageInfo.Count; ++i)
		{
			if (itemPackageInfo[i] == null)
				continue;

			// A group entry expands into every template from the group that passes the class
			// filter, minus those whose sub type is on the stage's ignore list. A single item is
			// added directly, except item ID 1.
			if (itemPackageInfo[i].TYPE == eItemPackageType.E_ITEM_PACKAGE_ITEM_GROUP)
			{
				List<BaseItemTemplate> itemTemaplteList = BaseManager<ItemManager>.Instance.GetGroupItemTemplate(itemPackageInfo[i].DATA_ID, arrClassFilter);
				if (itemTemaplteList == null)
					continue;

				for (int j = 0; j < itemTemaplteList.Count; ++j)
				{
					if (itemTemaplteList[j] == null)
						continue;

					BaseItemTemplate itemTemplate = itemTemaplteList[j];
					if (ignoreList.Contains((int)itemTemplate.ItemSubType) == true)
						continue;

					GameObject newObject = NGUITools.AddChild(m_RewardGrid.SelfObject, m_RewardGridItem);
					if (newObject == null)
						continue;

					// Each entry is scaled to 70% of the prefab's scale; for example, a scale of 1
					// becomes 0.7.
					newObject.transform.localScale = newObject.transform.localScale * 0.7f;
					WorldMap_StageInfo_StageReward_GridItem_Eventhandler itemEventhandler = newObject.GetComponent<WorldMap_StageInfo_StageReward_GridItem_Eventhandler>();
					if (itemEventhandler == null)
						continue;

					itemEventhandler.ITEM_TEMPLATE	=	itemTemplate;

					m_RewardGrid.PushBack(newObject);
				}
			}
			else if (itemPackageInfo[i].TYPE == eItemPackageType.E_ITEM_PACKAGE_ITEM)
			{
				int itemID = HavanaGlobal.GetInteger(itemPackageInfo[i].DATA_ID);
				if (itemID == 1)
					continue;

				BaseItemTemplate itemTemplate = BaseManager<ItemManager>.Instance.GetItemTemplate(itemID);
				GameObject newObject = NGUITools.AddChild(m_RewardGrid.SelfObject, m_RewardGridItem);
				if (newObject == null)
					continue;

				newObject.transform.localScale = newObject.transform.localScale * 0.7f;
				WorldMap_StageInfo_StageReward_GridItem_Eventhandler itemEventhandler = newObject.GetComponent<WorldMap_StageInfo_StageReward_GridItem_Eventhandler>();
				if (itemEventhandler == null)
					continue;

				itemEventhandler.ITEM_TEMPLATE = itemTemplate;

				m_RewardGrid.PushBack(newObject);
			}
		}

		// Items listed in VIEW_ITEM_ID are appended after the package rewards, skipping IDs that
		// have no template. Reposition then lays out the grid once, after all additions.
		if (addList == null)
		{
			m_RewardGrid.Reposition();
			return;
		}

		for (int i = 0; i < addList.Count; i++)
		{
			BaseItemTemplate itemTemplate = BaseManager<ItemManager>.Instance.GetItemTemplate(addList[i]);
			if (itemTemplate == null)
				continue;

			GameObject newObject = NGUITools.AddChild(m_RewardGrid.SelfObject, m_RewardGridItem);
			if (newObject == null)
				continue;

			newObject.transform.localScale = newObject.transform.localScale * 0.7f;
			WorldMap_StageInfo_StageReward_GridItem_Eventhandler itemEventhandler = newObject.GetComponent<WorldMap_StageInfo_StageReward_GridItem_Eventhandler>();
			if (itemEventhandler == null)
				continue;

			itemEventhandler.ITEM_TEMPLATE = itemTemplate;

			m_RewardGrid.PushBack(newObject);
		}

		m_RewardGrid.Reposition();
	}
	
	//-------------------------------------------------------------------------------------
	/// <summary>
	/// 별 달성실 아이콘 갱신
	/// </summary>
	//-------------------------------------------------------------------------------------
	private void _RefreshAchieveIcon()
	{
		if (m_StageTemplate == null)
			return;

		StageInfoData		stageInfoData	=	BaseManager<UserManager>.Instance.GetSelf().STAGE_INFO.GetStageInfo(m_StageTemplate, BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex);
		// Stars come from the player's stage info, so a stage that has never been played shows
		// zero stars.
		if (stageInfoData == null)
		{
			if (m_AchieveRate != null)
				m_AchieveRate.SetAchieve(0);
		}
		else
		{
			if (m_AchieveRate != null)
				m_AchieveRate.SetAchieve(stageInfoData.STAR_COUNT);
		}
	}

	//-------------------------------------------------------------------------------------
	/// <summary>
	/// 토글 버튼 변경
	/// </summary>
	//-------------------------------------------------------------------------------------
	public void OnPrisonBtnChange()
	{
		if(m_StageTemplate != null)
		{
        	// Toggle events also fire for the toggle being turned off. Only the event of a toggle
        	// turning on goes any further.
        	if ((UIToggle.current != null) && !UIToggle.current.value)
            	return;
	
			if (m_arrPrisonToggle == null || PARENT == null)
				return;

			for(int i = 0; i < m_arrPrisonToggle.Length; ++i)
			{
				if (m_arrPrisonToggle[i] == null)
					continue;

				// The first checked toggle decides the index. If that index is already selected,
				// nothing is reloaded, which keeps repeated events from refreshing twice.
				if(m_arrPrisonToggle[i].value)
				{
					if(m_nSelectToggleIndex == i)
						return;
	
					m_nSelectToggleIndex = i;
	
					break;
				}
			}

			// The new stage is looked up in the same grade and episode by one-based stage number;
			// for example, toggle index 2 loads stage 3. The field is set directly rather than
			// through STAGE_TEMPLATE, so _Refresh must be called explicitly.
			m_StageTemplate	= BaseManager<StageTemplateManager>.Instance.GetStage(m_StageTemplate.GRADE_ID, m_StageTemplate.EPISODE_ID, m_nSelectToggleIndex + 1);
	
			_Refresh();
		}
	}
	
	//-------------------------------------------------------------------------------------
	/// <summary>
	/// 토글 버튼 설정
	/// </summary>
	//-------------------------------------------------------------------------------------
	private void SetPrisonToggle(int selectIndex)
	{
		// A negative or out-of-range index, or a null toggle, leaves both the stored index and the
		// toggle states untouched.
		if (selectIndex < 0)
			return;

		if (m_arrPrisonToggle == null || m_arrPrisonToggle.Length <= selectIndex)
			return;

		if (m_arrPrisonToggle[selectIndex] == null)
			return;

		m_nSelectToggleIndex = selectIndex;

		//---------------------------------------------------------------------------------
		// 한명이서 내 기록을 갱신하면 UI를 새로 만들고, 그걸 받으면서 다시 생성하는
		// 버그가 발생해서 체크 효과가 나오지 않기 때문에 명시적 체크를 해준다.
		//---------------------------------------------------------------------------------
		if (m_arrPrisonToggle != null)
		{
			// Every toggle is cleared before the chosen one is set, so only the selected toggle
			// ends up checked.
			for (int i = 0; i < m_arrPrisonToggle.Length; ++i)
				m_arrPrisonToggle[i].value	=	false;

			m_arrPrisonToggle[selectIndex].value = true;
		}

	}

	//-------------------------------------------------------------------------------------
	/// <summary>
	/// 스테이지 설정
	/// </summary>
	//-------------------------------------------------------------------------------------
	public void SetStage(int nStage)
	{
		// Stage numbers are one-based while toggles are zero-based, so stage 1 checks toggle 0.
		SetPrisonToggle(nStage - 1);

		// SetPrisonToggle has already stored the index, so the toggle handler returns early here;
		// the callers set STAGE_TEMPLATE, which refreshes the panel, before calling this.
		OnPrisonBtnChange();
	}

	// 버튼 이벤트-------------------------------------------------------------------------
	//-------------------------------------------------------------------------------------
	/// <summary>
	/// 스테이지 출격 버튼
	/// </summary>
	//-------------------------------------------------------------------------------------
	public void OnClickDeckSetting()
	{
		if(m_StageTemplate == null)
			return;

		stRecoveryTicketData recoveryTicketData;
		// Entry is blocked only when the template has a positive daily limit and today's joins
		// have reached it. With no stage info, or a limit of 0, the deck-setting UI opens
		// directly.
		StageInfoData stageInfoData = BaseManager<UserManager>.Instance.GetSelf().STAGE_INFO.GetStageInfo(m_StageTemplate, BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex);
		// 일일 스테이지 횟수 확인
		if (stageInfoData != null && m_StageTemplate.DAILY_JOIN_MAX_COUNT > 0 && stageInfoData.DAILY_JOIN_COUNT >= m_StageTemplate.DAILY_JOIN_MAX_COUNT)
		{
			// Once the daily reset purchases reach their maximum, the click does nothing.
			// Otherwise the reset-purchase popup is built.
			if (stageInfoData.DAILY_INIT_COUNT >= m_StageTemplate.DAILY_INIT_MAX_COUNT) // 초기화 체크
			{
				return;
			}
			else
			{
				GameObject buyTicketObj = NGUITools.AddChild(null, m_BuyTicketPopup);
				UI_Buy_Recovery_Ticket_Popup recoveryPopup = buyTicketObj.GetComponent<UI_Buy_Recovery_Ticket_Popup>();
				if (recoveryPopup != null)
				{
					recoveryTicketData = new stRecoveryTicketData();
					recoveryTicketData.m_strTitle = BaseManager<InfiniteDungeonManager>.Instance.GetInfiniteDungeonSetting().TICKET_INFINITE_RECOVERY_NAME;
					recoveryTicketData.m_strToolTip_1 = BaseManager<InfiniteDungeonManager>.Instance.GetInfiniteDungeonSetting().TICKET_INFINITE_RECOVERY_TOOLTIP_1;
					recoveryTicketData.m_strToolTip_2 = BaseManager<InfiniteDungeonManager>.Instance.GetInfiniteDungeonSetting().TICKET_INFINITE_RECOVERY_TOOLTIP_2;
					// This is the number of resets still purchasable; for example, a maximum of 3
					// with 1 already used gives 2.
					int buyCount = m_StageTemplate.DAILY_INIT_MAX_COUNT - stageInfoData.DAILY_INIT_COUNT;
					BuyGrowTable buyGrowTable = BaseManager<BuyGrowTableManager>.Instance.GetBuyGrow(BaseManager<InfiniteDungeonManager>.Instance.GetInfiniteDungeonSetting().RECOVERY_GROW_TABLE);
					if (buyGrowTable != null)
					{
						// The price item and amount are read from the grow table at the current
						// reset count, so the cost can differ for each purchase.
						recoveryTicketData.m_ItemIconName = BaseManager<ItemManager>.Instance.GetItemInfo(buyGrowTable.GetWealthTID(stageInfoData.DAILY_INIT_COUNT), eItemInfoDataType.ICON);
						recoveryTicketData.m_nRecoveryCount = buyGrowTable.GetWealthCount(stageInfoData.DAILY_INIT_COUNT);
					}
					recoveryTicketData.m_LimitToopTip = BaseManager<DailyStageManager>.Instance.GetDungeonSetting().TICKET_DAILY_RECOVERY_TOOLTIP_3;
					recoveryTicketData.m_eRecoveryType = eRecoveryType.E_RECOVERY_LIMIT;
					recoveryTicketData.m_nBuyCount = buyCount;
					recoveryTicketData.m_nRecoveryLimit = m_StageTemplate.DAILY_INIT_MAX_COUNT;
					// OnBuyResetTicket expects the template, the grow-table ID and the reset count
					// at indexes 0, 1 and 2, matching the arguments passed here.
					recoveryPopup.SetRecovryData(recoveryTicketData, OnBuyResetTicket, null, m_StageTemplate, BaseManager<InfiniteDungeonManager>.Instance.GetInfiniteDungeonSetting().RECOVERY_GROW_TABLE, stageInfoData.DAILY_INIT_COUNT);
				}
				return;
			}
		}
		// 출격 UI표시(공간)
		BaseManager<UIManager>.Instance.ShowStackUI(eUIName.Pf_Ui_Underground_prison_DeckSetting, eUIPriority.Pf_Ui_Priority_1, OnLoadDeckSettingUI, m_StageTemplate);
	}

	//-------------------------------------------------------------------------------------
	//UI_DeckSetting
	private void OnLoadDeckSettingUI(GameObject uiObject, object[] paramData)
	{
		// Runs once the deck-setting UI has loaded. paramData[0] is the template given to
		// ShowStackUI, which is handed on to the deck-setting handler.
		if (uiObject == null)
			return;

		StageBaseTemplateData stageTemplate = paramData[0] as StageBaseTemplateData;
		if(stageTemplate == null)
			return;

		BaseDeckSetting_EventHandler objSetting = uiObject.GetComponent<BaseDeckSetting_EventHandler>();
		if (objSetting == null)
			return;
		objSetting.STAGE_TEMPLATE	=	stageTemplate;
	}

	/// <summary>
	/// 초기화 구매 확인하는 부분
	/// </summary>
	/// <param name="popupObject"></param>
	/// <param name="paramData"></param>
	//-------------------------------------------------------------------------------------
	private void OnBuyResetTicket(GameObject popupObject, object[] paramData)
	{
		// Short parameter arrays are rejected before the casts. The price is then checked against
		// how many of the price item the player owns.
		if (paramData == null || paramData.Length < 3)
			return;

		StageBaseTemplateData stageBaseTemplate = (StageBaseTemplateData)paramData[0];
		string buyGrowTableID = (string)paramData[1];
		int resetCurrent = (int)paramData[2];

		if (stageBaseTemplate == null || string.IsNullOrEmpty(buyGrowTableID))
			return;

		BuyGrowTable buyGrowTable = BaseManager<BuyGrowTableManager>.Instance.GetBuyGrow(buyGrowTableID);
		if (buyGrowTable == null)
			return;

		int itemTID = buyGrowTable.GetWealthTID(resetCurrent);
		int price = buyGrowTable.GetWealthCount(resetCurrent);
		int own_count = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemCount(itemTID);
		// When funds are insufficient, a shortage message is shown and the popup stays open.
		// Otherwise the reset request is sent and the popup is destroyed without waiting for the
		// reply.
		if (price > own_count)
		{
			BaseManager<UIManager>.Instance.ShowVolatilePopup(BaseManager<StringTable>.Instance.GetString("STRING_CASH_SHORTAGE"), null);
			return;
		}
		// The string names the reply handler below, so it must match OnReciveBuyTicket.
		BaseManager<NetworkManager>.Instance.SendResetInfiniteItem(stageBaseTemplate, buyGrowTableID, this, "OnReciveBuyTicket");
		NGUITools.Destroy(popupObject);
	}

	private void OnReciveBuyTicket(object recvBody)
	{
		// Success is read from the user data's last packet result rather than from the body. Only
		// a successful reset redraws the panel with the new counts.
		ePacketResult result = BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult;
		if (result != ePacketResult.PACKET_RESULT_SUCCESSED)
			return;

		_Refresh();
	}
}
