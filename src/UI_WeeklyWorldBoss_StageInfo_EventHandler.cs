/*
 * Drives the weekly world boss stage panel. It shows the ticket count, the stage name and tip, a
 * boss tint and effect chosen by episode, the boss's skills, and a grid that switches between
 * ranking and reward tabs. STAGE_TEMPLATE must be set before Init. Init then either asks the
 * server for fresh boss info (at most once a minute for the same episode) or goes straight to
 * _Init, which binds the player's own record, refreshes the labels and skills, and opens the
 * ranking tab. The deck button either offers a recovery-ticket purchase once the daily joins are
 * used up, or stacks the deck setting UI and passes this stage to it.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

public class UI_WeeklyWorldBoss_StageInfo_EventHandler : CacheObject
{
    [SerializeField] private TimeChecker m_TimeChecker;
    [SerializeField] private UILabel m_SeasonRestTime_Label;
    [SerializeField] private UILabel m_ChallengeCount_Label;
    [SerializeField] private UILabel m_StageNameLabel;
    [SerializeField] private UILabel m_WorldBossTip_1_Label;
    [SerializeField] private UITexture m_WorldBossTexture;
    [SerializeField] private StageInfoColor[] m_StageInfoColor;
    [SerializeField] private CharacterSkillInfo_Popup_EventHandler[] m_SkillInfo;

    [Header("[Tab]")]
    [SerializeField] private UI_WorldBoss_InfinityMode_UserInfo_EventHandler m_SelfInfoEventHandler;
    [SerializeField] private ScrollGridView m_Grid;
    [SerializeField] private GameObject m_RankingGridItemPrefab;
    [SerializeField] private GameObject m_RewardGridItemPrefab;

    [SerializeField] private UIToggle m_TotalRankingToggleButton;
    [SerializeField] private UIToggle m_RewardToggleButton;

    [SerializeField] private GameObject m_BuyTicketPopup;

    /// <summary>
    /// Sign used by _SortComparer. At -1, higher scores sort first.
    /// </summary>
    protected int OrderValue = -1;

    private eWeeklyWorldBossTabType m_SelectedTabType = eWeeklyWorldBossTabType.E_TAB_RANKING;
    private StageBaseTemplateData m_StageTemplate = null;
    /// <summary>
    /// Overwritten through the out parameter on every _SetLabel call.
    /// </summary>
    private stDailyStageData m_StageData = new stDailyStageData();
    /// <summary>
    /// Rebuilt on each _RefreshRanking from the cached rank list plus, when needed, the player's
    /// own entry.
    /// </summary>
    private List<WorldBossInstance> listTotalRanking = new List<WorldBossInstance>();
    private List<ItemPackageInfo> m_listRewardPakage = new List<ItemPackageInfo>();
    /// <summary>
    /// DateTime ticks of the last boss-info reply. Starting at 0 means the first Init always sends
    /// a request.
    /// </summary>
    private long checkTermTime = 0;
    /// <summary>
    /// Fetched in Init and read by _SetLabel. It stays null when the player has no world boss
    /// ticket, and the count label is then left untouched.
    /// </summary>
    private ItemInstanceInfo m_TicketInstanceInfo = null;
    private BaseItemTemplate m_TicketTemplate = null;

    private bool m_bTimeCheck;
    private float m_fElapsedTime;

    /// <summary>
    /// A null template makes Init, Refresh, _SetLabel and the deck button do nothing.
    /// </summary>
    public StageBaseTemplateData STAGE_TEMPLATE
    {
        get { return m_StageTemplate; }
        set { m_StageTemplate = value; }
    }

    /// <summary>
    /// Searches the list linearly by UUID and skips null entries. On a match it also copies the
    /// player's latest top wave, damage ratio and ranking rate onto that list entry. The caller
    /// relies on this side effect, so the existing row is updated instead of a second row being
    /// added.
    /// </summary>
    bool IsContainSelfInfo(WorldBossInstance selfWorldbossInstance)
    {
        for (int i = 0; i < listTotalRanking.Count; ++i)
        {
            if (listTotalRanking[i] == null) continue;

            if (listTotalRanking[i].UUID.Equals(selfWorldbossInstance.UUID))
            {
                listTotalRanking[i].TopClearWave = selfWorldbossInstance.TopClearWave;
                listTotalRanking[i].TopDamageRatio = selfWorldbossInstance.TopDamageRatio;
                listTotalRanking[i].RankingRate = selfWorldbossInstance.RankingRate;
                return true;
            }
        }
        return false;
    }

    public void Init()
    {
        if (m_StageTemplate == null)
            return;

        //우선 이펙트 오브젝트는 모두 끄기
        if (m_StageInfoColor != null)
        {
            // Turns every episode effect off first, so Refresh can switch on only the current
            // episode's effect.
            for (int i = 0; i < m_StageInfoColor.Length; i++)
            {
                if (m_StageInfoColor[i].m_EffectObject != null)
                {
                    m_StageInfoColor[i].m_EffectObject.SetActive(false);
                }
            }
        }


        m_TicketInstanceInfo = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetWealthItem(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_WORLD_BOSS);
        if (m_TicketInstanceInfo != null)
        {
            m_TicketTemplate = BaseManager<ItemManager>.Instance.GetItemTemplate(m_TicketInstanceInfo.TemplateID);
        }

        if (m_SeasonRestTime_Label != null)
        {
            m_SeasonRestTime_Label.text = BaseManager<StringTable>.Instance.GetString(BaseManager<WorldBossManager>.Instance.WorldBossUIInfo.REMAIN_SEASON_TIME);
        }

        // 10000000L * 60 is one minute in DateTime ticks (10,000,000 per second). Example: a reply
        // at time T, then Init again 30 seconds later for the same episode, goes to _Init(false)
        // and uses the cached data.
        if (System.DateTime.Now.Ticks >= checkTermTime + (10000000L * 60) || m_StageTemplate.EPISODE_ID != BaseManager<WorldBossManager>.Instance.EnterWeeklyEpisode)
        {
            // The episode is stored before the request is sent, so the next Init compares against
            // the episode asked for.
            BaseManager<WorldBossManager>.Instance.EnterWeeklyEpisode = m_StageTemplate.EPISODE_ID;
            BaseManager<NetworkManager>.Instance.SendWorldBossInfo(m_StageTemplate.GRADE_ID, m_StageTemplate.EPISODE_ID, new OnCBMethod(_recvWorldBossInfo));
        }
        else
        {
            _Init(false);
        }
    }

    void _Init(bool bfirstInit)
    {
        if (m_SelfInfoEventHandler != null)
        {
            // Reads the player's own record for this grade and episode from the user data.
            // _RefreshRanking later inserts or updates it in the list.
            m_SelfInfoEventHandler.UserWorldBossInstance
                 = BaseManager<UserManager>.Instance.GetSelf().WorldBoss_Instance_Manager.GetWorldBossInstance(
                    m_StageTemplate.GRADE_ID, m_StageTemplate.EPISODE_ID);
        }

        Refresh();

        // Always opens on the ranking tab, which may send its own refresh request.
        OnClickRankingTab();
    }

    void Update()
    {
    }

    void _recvWorldBossInfo(object recvBody)
    {
        // During the reset period the reply handler stamps the time and moves to the next UI
        // without calling _Init. A repeat Init for the same episode within a minute then takes the
        // cached path.
        if (BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult == ePacketResult.PACKET_RESULT_WORLDBOSS_RESET_TIME)
        {
            // 초기화기간이므로 다시 Ui 호출
            checkTermTime = System.DateTime.Now.Ticks;
            BaseManager<UIManager>.Instance.Next();
            return;
        }

        // The season reward popup is shown once, and the flag is cleared so later replies do not
        // repeat it.
        if (BaseManager<WorldBossManager>.Instance.ExistRankingReward)
        {
            BaseManager<WorldBossManager>.Instance.MakePopupLabel(eWorldBossPopupLabelType.E_EXIST_SEASON_REWARD);
            BaseManager<WorldBossManager>.Instance.ExistRankingReward = false;
        }

        BaseManager<WorldBossManager>.Instance.bDayCheck = true;

        checkTermTime = System.DateTime.Now.Ticks;
        _Init(true);
    }

    void Refresh()
    {
        if (m_StageTemplate == null)
            return;

        // 기존 에피소드 만으로 월드보스 이미지를 결정하였으나
        // 월드보스 일반모드와 전혀 다른 이미지를 사용하기로 하였으므로..
        // 이미지도 그냥 단순하게 배열로 관리하도록 수정
        int nEpisode = m_StageTemplate.EPISODE_ID - 1;
        // Episodes 1 to 3 map to array indices 0 to 2. Any other episode keeps the current tint,
        // with no effect switched on.
        if(nEpisode >= 0 && nEpisode <= 2)
        {
            if(m_StageInfoColor != null
                && m_StageInfoColor.Length > nEpisode)
            {
                if(m_WorldBossTexture != null)
                {
                    m_WorldBossTexture.color = m_StageInfoColor[nEpisode].m_Color;
                }

                if(m_StageInfoColor[nEpisode].m_EffectObject != null)
                {
                    m_StageInfoColor[nEpisode].m_EffectObject.SetActive(true);
                }
            }
        }

        _SetLabel();
        _SkillInfo();
    }

    void _SetLabel()
    {
        if (m_StageTemplate == null)
            return;
        
        // Example: 3 tickets held with a template maximum of 5 shows "3/5".
        if (m_ChallengeCount_Label != null && m_TicketInstanceInfo != null && m_TicketTemplate != null)
        {
            int maxCount = m_TicketTemplate.MaxCount;
            int currentCount = m_TicketInstanceInfo.Count;
            m_ChallengeCount_Label.text = string.Format("{0}/{1}", currentCount, maxCount);
        }

        // 스테이지 정보를 얻어온다.
        if (BaseManager<DailyStageManager>.Instance.GetWeeklyWorldBossStageData(m_StageTemplate.GRADE_ID, m_StageTemplate.EPISODE_ID, out m_StageData) == false)
            return;
        
        if (m_StageData.LIST_DETAIL_INFO == null || m_StageData.LIST_DETAIL_INFO.Count <= 0)
            return;

        // Only the first detail entry supplies the stage name and tip.
        string DetailInfoStage = m_StageData.LIST_DETAIL_INFO[0];

        stDailyStageDetailInfo stageDetailInfo = new stDailyStageDetailInfo();
        BaseManager<DailyStageManager>.Instance.GetStageDetailInfo(DetailInfoStage, out stageDetailInfo);

        if (m_StageNameLabel != null)
        {
            m_StageNameLabel.text = BaseManager<StringTable>.Instance.GetString(stageDetailInfo.NAME);
        }

        if (m_WorldBossTip_1_Label != null)
        {
            m_WorldBossTip_1_Label.text = BaseManager<StringTable>.Instance.GetString(stageDetailInfo.TOOLTIP_1);
        }
    }

    void _SkillInfo()
    {
        // Every slot is hidden first, so slots beyond the boss's skill count stay hidden.
        if (m_SkillInfo != null)
        {
            for (int i = 0; i < m_SkillInfo.Length; i++)
            {
                if (m_SkillInfo[i] == null)
                    continue;

                m_SkillInfo[i].SelfObject.SetActive(false);
            }
        }

        if (m_StageTemplate == null)
            return;

        List<int> list_ViewBossTid = m_StageTemplate.VIEW_BOSS_TID;
        int nBossTid = 0;
        if (list_ViewBossTid != null && list_ViewBossTid.Count > 0)
        {
            nBossTid = list_ViewBossTid[0];
        }

        // A zero id means the template lists no boss to show. The method logs it and leaves all
        // skill slots hidden.
        if (nBossTid == 0)
        {
            DebugCustom.Log("BossTID = 0", DebugColor.red);
            return;
        }

        // 넣어준다.
        CharacterTemplateData TemporaryChar = BaseManager<CharacterManager>.Instance.GetTemplate(nBossTid);
        if (TemporaryChar == null)
            return;
        
        string skillInfo = TemporaryChar.GetString(eCharacterTemplateDataType.CHARACTER_SKILL);

        CharacterSkillData CharSkillList = BaseManager<CharacterManager>.Instance.GetCharacterSkillList(skillInfo);

        if (CharSkillList != null)
        {
            List<string> skillList = CharSkillList.GetListString(eCharacterSkillProperty.SKILL);
            for (int i = 0; i < skillList.Count; i++)
            {
                // Skills beyond the number of slots, or aimed at a null slot, are skipped.
                if (m_SkillInfo.Length <= i || m_SkillInfo[i] == null)
                    continue;

                int skillID = 0;
                // A string that does not parse leaves skillID at 0. The slot is filled only when
                // the skill manager returns a data set.
                int.TryParse(skillList[i], out skillID);
                SkillDataSet dataSet;
                if (BaseManager<SkillManager>.Instance.TryGetSkillDataSet(skillID, out dataSet))
                {
                    m_SkillInfo[i].SkillDataNode = dataSet;
                    m_SkillInfo[i].Init(false);
                }
            }
        }
    }

    #region 이벤트
    public void OnClickDeckSetting()
    {
        if (m_StageTemplate == null)
            return;

        int nTotalJoinCount = BaseManager<UserManager>.Instance.GetSelf().STAGE_INFO.GetTotalWeeklyBossJoinCount(m_StageTemplate.GRADE_ID);
        // Only when every daily join is used does the button turn into a ticket purchase. When the
        // purchase limit is also reached, the click does nothing.
        if (nTotalJoinCount >= m_StageTemplate.DAILY_JOIN_MAX_COUNT)
        {
            int nInitCount = BaseManager<UserManager>.Instance.GetSelf().STAGE_INFO.GetTotalWeeklyBossInitCount(m_StageTemplate.GRADE_ID);
            if (nInitCount >= m_StageTemplate.DAILY_INIT_MAX_COUNT)
                return;

            GameObject popupObject = NGUITools.AddChild(null, m_BuyTicketPopup);
            UI_Buy_Recovery_Ticket_Popup popup = popupObject.GetComponent<UI_Buy_Recovery_Ticket_Popup>();
            if (popup != null)
            {
                stRecoveryTicketData recoveryData = new stRecoveryTicketData();
                recoveryData.m_strTitle = BaseManager<WorldBossManager>.Instance.WorldBossUIInfo.TICKET_WEEKLYBOSS_RECOVERY_TITLE;
                recoveryData.m_strToolTip_1 = BaseManager<WorldBossManager>.Instance.WorldBossUIInfo.TICKET_WEEKLYBOSS_RECOVERY_TOOLTIP_1;
                recoveryData.m_strToolTip_2 = BaseManager<WorldBossManager>.Instance.WorldBossUIInfo.TICKET_WEEKLYBOSS_RECOVERY_TOOLTIP_2;


                // Purchases left today. Example: a limit of 3 with 1 used gives 2.
                int buyCount = m_StageTemplate.DAILY_INIT_MAX_COUNT - nInitCount;
                string strGrowID = BaseManager<WorldBossManager>.Instance.WorldBossUIInfo.RECOVERY_GROW_TABLE;
                
                BuyGrowTable GrowInfo = BaseManager<BuyGrowTableManager>.Instance.GetBuyGrow(strGrowID);
                
                if (GrowInfo != null)
                {
                    // The cost shown is indexed by the number of purchases already made, the same
                    // index OnBuyResetTicket works back to.
                    recoveryData.m_ItemIconName = BaseManager<ItemManager>.Instance.GetItemInfo(GrowInfo.GetWealthTID(nInitCount), eItemInfoDataType.ICON);
                    recoveryData.m_nRecoveryCount = GrowInfo.GetWealthCount(nInitCount);
                }

                recoveryData.m_LimitToopTip = BaseManager<WorldBossManager>.Instance.WorldBossUIInfo.TICKET_WEEKLYBOSS_RECOVERY_TOOLTIP_3;

                recoveryData.m_eRecoveryType = eRecoveryType.E_RECOVERY_LIMIT;
                recoveryData.m_nBuyCount = buyCount;
                recoveryData.m_nRecoveryLimit = m_StageTemplate.DAILY_INIT_MAX_COUNT;

                // The parameter array order (template, grow id, buyCount) must match the casts in
                // OnBuyResetTicket.
                popup.SetRecovryData(recoveryData, OnBuyResetTicket, null, new object[] { m_StageTemplate, strGrowID, buyCount });
            }

            return;
        }

        // With joins left, the deck setting UI is stacked, and _WorldBossStageDeckLoad receives it
        // once loaded.
        BaseManager<UIManager>.Instance.ShowStackUI(eUIName.Pf_Ui_WorldBoss_DeckSetting, eUIPriority.Pf_Ui_Priority_1,
            _WorldBossStageDeckLoad, new object[0]);
    }

    void OnBuyResetTicket(GameObject popupObject, object[] paramData)
    {
        // Checks the length before the casts below, which expect exactly the types packed when the
        // popup was built.
        if (paramData == null || paramData.Length < 3)
            return;

        StageBaseTemplateData stageTemplateData = (StageBaseTemplateData)paramData[0];
        string strGrowID = (string)paramData[1];
        int buyCount = (int)paramData[2];

        if (stageTemplateData == null || string.IsNullOrEmpty(strGrowID))
            return;

        BuyGrowTable TemporaryGrowInfo = BaseManager<BuyGrowTableManager>.Instance.GetBuyGrow(strGrowID);
        if(TemporaryGrowInfo == null)
            return;

        // Despite its name this holds the item id of the currency to pay with, indexed by the
        // used count.
        int nInitCount = TemporaryGrowInfo.GetWealthTID(stageTemplateData.DAILY_INIT_MAX_COUNT - buyCount);
        // DAILY_INIT_MAX_COUNT - buyCount gives back the used count. Example: 3 - 2 = 1, the same
        // index the popup used for its cost.
        int nCount = TemporaryGrowInfo.GetWealthCount(stageTemplateData.DAILY_INIT_MAX_COUNT - buyCount);

        int myCount = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemCount(nInitCount);

        // 재화가 부족하면 패킷을 보내지 않는다.
        if (nCount > myCount)
        {
            // When the player cannot pay, the popup stays open so they can close it or try again.
            BaseManager<UIManager>.Instance.ShowVolatilePopup(BaseManager<StringTable>.Instance.GetString("STRING_CASH_SHORTAGE"));
            return;
        }

        BaseManager<NetworkManager>.Instance.SendResetWeeklyTicketItem(stageTemplateData, strGrowID, this, "OnReciveBuyTicket");

        // The popup is destroyed right after the request is sent, without waiting for the reply.
        NGUITools.Destroy(popupObject);
        return;
    }

    void OnReciveBuyTicket(object recvBody)
    {
        ePacketResult TemporaryResult = BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult;
        if (TemporaryResult != ePacketResult.PACKET_RESULT_SUCCESSED)
            return;

        // Only the labels are refreshed on success, which updates the ticket count text.
        _SetLabel();
    }

    public void OnClickRankingTab()
    {
        m_SelectedTabType = eWeeklyWorldBossTabType.E_TAB_RANKING;

        if (m_TotalRankingToggleButton != null)
        {
            m_TotalRankingToggleButton.Set(true, true);
        }

        // In virtual network mode the ranking grid is just emptied, and no request is made.
        if (BaseManager<NetworkManager>.Instance.NETWORK_MODE == eNetworkMode.E_NETWORK_MODE_VIRTUAL)
        {
            m_Grid.ClearData(true, false);
            return;
        }

        // Uses the same one-minute window as Init, but based on the world boss manager's stored
        // ranking refresh time.
        if (BaseManager<WorldBossManager>.Instance.WorldBossTotalRankingRefreshTime + (10000000L * 60) <= System.DateTime.Now.Ticks)
        {
            BaseManager<NetworkManager>.Instance.SendWorldBossTotalRankingRefresh(m_StageTemplate.GRADE_ID, m_StageTemplate.EPISODE_ID, new OnCBMethod(_RecvTotalRankingRefresh));
        }
        else
        {
            _RefreshRanking();
        }
    }

    public void OnClickRewardTab()
    {
        m_SelectedTabType = eWeeklyWorldBossTabType.E_TAB_REWARD;

        if (m_RewardToggleButton != null)
        {
            m_RewardToggleButton.Set(true, true);
        }

        _RefreshRewardTab();
    }

    void _RefreshRewardTab()
    {
        if (m_Grid == null || m_RewardGridItemPrefab == null)
            return;

        m_Grid.ClearData(true, false);

        int nMaxInfinityCount = BaseManager<WorldBossManager>.Instance.WorldBossInfinityInfo.GetBossInfinityCount();
        // Runs from the highest grade down to 1, so the highest grade appears at the top. Entries
        // whose grade does not match the index are skipped.
        for (int i = nMaxInfinityCount; i >= 1; --i)
        {
            stWorldBossInfinityInfoData InfinityInfo = BaseManager<WorldBossManager>.Instance.WorldBossInfinityInfo.GetInfinityInfo(i);
            if (InfinityInfo.WORLD_BOSS_GRADE != i)
                continue;
            WorldBossRankingData Rankingdata = BaseManager<ContentsTemplateManager>.Instance.GetWorldBossRankingData();
            // With no ranking data, the method returns immediately and skips the scroll reset and
            // reposition below.
            if (Rankingdata == null)
                return;
            WorldBossRankingDataInfo rankdatainfo = Rankingdata.GetRankingDataInfo(InfinityInfo.WORLD_BOSS_GRADE);
            string postid = rankdatainfo.POST_ID;

            // Overwritten for each row. Each grid item receives the reward package for its own
            // grade.
            m_listRewardPakage = BaseManager<ItemPackageManager>.Instance.GetPackageItemList(postid, ePackageDataType.E_ITEM_PACKAGE_DATA_ITEM);

            GameObject newGridItem = NGUITools.AddChild(m_Grid.gameObject, m_RewardGridItemPrefab);
            if (newGridItem == null)
                continue;
            UI_WorldBoss_RewardPopup_GridItem_EventHandler eventHandler = newGridItem.GetComponent<UI_WorldBoss_RewardPopup_GridItem_EventHandler>();
            if (eventHandler == null)
                continue;
            string str_tooltip = BaseManager<StringTable>.Instance.GetString(InfinityInfo.GRADE_TOOLTIP);
            eventHandler.RefreshToolTip(str_tooltip);
            eventHandler.RefreshRewardItem(m_listRewardPakage);
            m_Grid.PushBack(eventHandler);
        }

        // Resets the scroll to the start before Reposition lays out the new items. _RefreshRanking
        // does the same.
        m_Grid.SCROLL_VIEW.SetDragAmount(0.0f, 0.0f);
        m_Grid.Reposition();
    }

    void _RecvTotalRankingRefresh(object recvbody)
    {
        if (BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult == ePacketResult.PACKET_RESULT_WORLDBOSS_RESET_TIME)
        {
            BaseManager<UIManager>.Instance.Next();
            return;
        }

        _RefreshRanking();
    }

    void _RefreshRanking()
    {
        if (m_Grid == null || m_RankingGridItemPrefab == null)
            return;

        m_Grid.ClearData(true, false);

        listTotalRanking.Clear();

        // Key into the user's cached rank lists. Example: grade 2, episode 3 gives 2 * 10 + 3 =
        // 23.
        int kk = m_StageTemplate.GRADE_ID * 10 + m_StageTemplate.EPISODE_ID;
        if (BaseManager<UserManager>.Instance.GetSelf().WorldBoss_Instance_Manager.DicRanklist.ContainsKey(kk) == true)
        {
            listTotalRanking.AddRange(BaseManager<UserManager>.Instance.GetSelf().WorldBoss_Instance_Manager.DicRanklist[kk]);
        }

        // The player's own record is added only when it has a ranking (not -1) and is not already
        // in the list. When it is already there, IsContainSelfInfo has updated that entry instead.
        if (m_SelfInfoEventHandler != null && m_SelfInfoEventHandler.UserWorldBossInstance != null
            && m_SelfInfoEventHandler.UserWorldBossInstance.Ranking != -1
            && !IsContainSelfInfo(m_SelfInfoEventHandler.UserWorldBossInstance))
        {
            listTotalRanking.Add(m_SelfInfoEventHandler.UserWorldBossInstance);
        }

        listTotalRanking.Sort(_SortComparer);

        int nCountLimit = listTotalRanking.Count;

        // At most 100 rows are created, even when the cached list is longer.
        if (listTotalRanking.Count > 100)
            nCountLimit = 100;

        for (int i = 0; i < nCountLimit; ++i)
        {
            if (listTotalRanking[i] == null) continue;

            GameObject gridItem = NGUITools.AddChild(m_Grid.gameObject, m_RankingGridItemPrefab);
            if (gridItem == null) continue;

            UI_WorldBoss_InfinityMode_UserInfo_EventHandler eventHandler = gridItem.GetComponent<UI_WorldBoss_InfinityMode_UserInfo_EventHandler>();
            if (eventHandler != null)
            {
                if (m_SelfInfoEventHandler != null && m_SelfInfoEventHandler.UserWorldBossInstance != null && listTotalRanking[i].UUID.Equals(m_SelfInfoEventHandler.UserWorldBossInstance.UUID))
                {
                    // The player's own row is flagged with a separate user type so it can be shown
                    // differently from the others.
                    eventHandler.SetUserType(eWorldBossGridItemUserType.E_WORLDBOSS_GRID_USER_TYPE_TOTALUSER_PREV_SELFINFO);
                }

                // Rank is the position after sorting plus one. Equal scores therefore get
                // consecutive numbers, and a skipped null entry still uses up its number.
                eventHandler.Ranking = i + 1;
                eventHandler.UserWorldBossInstance = listTotalRanking[i];
                m_Grid.PushBack(eventHandler);
            }
        }

        m_Grid.SCROLL_VIEW.SetDragAmount(0.0f, 0.0f);
        m_Grid.Reposition();
    }


    void _WorldBossStageDeckLoad(GameObject uiObject, object[] paramData)
    {
        if (uiObject == null)
            return;

        // Looks in the children because the deck setting handler may sit below the loaded UI's
        // root object.
        UI_WorldBoss_Decksetting_EventHandler eventHandler = uiObject.GetComponentInChildren<UI_WorldBoss_Decksetting_EventHandler>();
        if (eventHandler == null)
            return;

        if (m_StageTemplate != null)
        {
            eventHandler.CAMP_INDEX = m_StageTemplate.CAMP_INDEX;
            eventHandler.STAGE_TEMPLATE = m_StageTemplate;
        }

        // After the deck UI is configured, null is passed as the stack UI callback for the deck
        // setting screen.
        BaseManager<UIManager>.Instance.SetStackUI_CBMethod(eUIName.Pf_Ui_WorldBoss_DeckSetting, null);
    }

    /// <summary>
    /// Compares by Score only, with OrderValue setting the direction. Example: scores of 500 and
    /// 300 return -1, so 500 comes first. Equal scores return 0, and because List.Sort is unstable,
    /// the order of tied entries is not fixed.
    /// </summary>
    protected int _SortComparer(WorldBossInstance Data1, WorldBossInstance Data2)
    {
        if (Data1.Score > Data2.Score)
        {
            return OrderValue;
        }
        else if (Data1.Score < Data2.Score)
        {
            return -OrderValue;
        }

        return 0;
    }
    #endregion
}
