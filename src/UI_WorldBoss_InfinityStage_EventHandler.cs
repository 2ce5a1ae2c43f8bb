/*
 * Shows the infinity-mode world boss panel: a header with the wave reached and the damage dealt,
 * plus a ranking list under one of three tabs. Init registers one redraw delegate per tab, fills
 * the header, then opens the total-ranking tab. That tab redraws at once from the cached ranking
 * list, or, when the last refresh is at least a minute old, it asks the server for a refresh and
 * redraws from the reply callback. The redraw merges the player's own entry into the server list,
 * sorts by score with the highest first, and shows at most 100 rows.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UI_WorldBoss_InfinityStage_EventHandler : UI_WorldBoss_StageInfo_Base
{
    [Header("[WorldBoss_InfinityMode]")]
    [SerializeField]
    private UI_WorldBoss_InfinityMode_UserInfo_EventHandler m_SelfInfoEventHandler = null;
    [SerializeField]
    private eWorldBossInfinityStageTabType m_SelectedTabType = eWorldBossInfinityStageTabType.eSelectTap_TotalRanking;

    [SerializeField]
    private ScrollGridView m_Grid = null;

    [SerializeField]
    private GameObject m_GridItemPrefab = null;

    [SerializeField]
    private UILabel m_TodayRecord_Value_Label = null;

    [Header("[Toggle Button]")]
    [SerializeField]
    private UIToggle m_TotalRankingToggleButton = null;
    [SerializeField]
    private UIToggle m_FriendRankingToggleButton = null;
    [SerializeField]
    private UIToggle m_GuildRankingToggleButton = null;

    private StageBaseTemplateData m_StageTemplate = null;
	
	private delegate void TabViewFunc();
    /// <summary>
    /// Indexed by casting eWorldBossInfinityStageTabType to int, so the three tab values must map
    /// to 0, 1 and 2. The slots stay null until Init fills them.
    /// </summary>
    private TabViewFunc[] m_TabViewFunc = new TabViewFunc[3];
    
    private List<WorldBossInstance> listTotalRanking = new List<WorldBossInstance>();

    /// <summary>
    /// Returned by _SortComparer when the first score is higher, so -1 puts higher scores first.
    /// </summary>
    protected int OrderValue = -1;
    
    public StageBaseTemplateData STAGE_TEMPLATE
    {
        get { return m_StageTemplate; }
        // A null template clears this field but leaves the base class's selected template as it
        // was.
        set
        {
            m_StageTemplate = value;
            if (m_StageTemplate != null)
            { 
                m_SelectedStageTemplate = m_StageTemplate;
            }
        }
    }

    public eWorldBossInfinityStageTabType SELECT_TAB
    {
        get { return m_SelectedTabType; }
        set { m_SelectedTabType = value;}
    }

    public void OnClickTotalRankingTab()
    {
        SELECT_TAB = eWorldBossInfinityStageTabType.eSelectTap_TotalRanking;
        if(m_TotalRankingToggleButton != null)
        {
            m_TotalRankingToggleButton.Set(true, true);
        }
        // A tick is 100 ns, so 600000000 ticks is 60 seconds. The server is asked again only when
        // the last refresh is at least a minute old, and in that case the redraw waits for
        // _RecvTotalRankingRefresh.
        if(BaseManager<WorldBossManager>.Instance.WorldBossTotalRankingRefreshTime + 600000000L <= DateTime.Now.Ticks)
        {
            BaseManager<NetworkManager>.Instance.SendWorldBossTotalRankingRefresh(0,0, new OnCBMethod(_RecvTotalRankingRefresh));
            return;
        }
        if(m_TabViewFunc[(int)SELECT_TAB] != null)
            m_TabViewFunc[(int)SELECT_TAB]();
    }

    private void _RecvTotalRankingRefresh(object recvbody)
    {
        // When the reply reports the reset-time result, the panel moves on through UIManager.Next
        // and does not draw the list.
        if(BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult == ePacketResult.PACKET_RESULT_WORLDBOSS_RESET_TIME)
        {
            BaseManager<UIManager>.Instance.Next();
            return;
        }
        if (m_TabViewFunc[(int)SELECT_TAB] != null)
            m_TabViewFunc[(int)SELECT_TAB]();

    }

    public void OnClickFriendRankingTab()
    {
        BaseManager<UIManager>.Instance.ShowVolatilePopup(BaseManager<StringTable>.Instance.GetString("STRING_UPDATE_PLANNED"), null);
    }

    public void OnClickGuildRankingTab()
    {
        BaseManager<UIManager>.Instance.ShowVolatilePopup(BaseManager<StringTable>.Instance.GetString("STRING_UPDATE_PLANNED"), null);
    }

    /// <summary>
    /// Besides answering, this copies the player's latest wave, damage ratio and rate into the
    /// matching entry, so a server row for the player shows current values.
    /// </summary>
    bool IsContainSelfInfo(WorldBossInstance selfWorldbossInstance)
    {
        for (int idx = 0; idx < listTotalRanking.Count; idx++)
        {
            if (listTotalRanking[idx] == null)
                continue;

            if (listTotalRanking[idx].UUID.Equals(selfWorldbossInstance.UUID) == true)
            {
                listTotalRanking[idx].TopClearWave = selfWorldbossInstance.TopClearWave;
                listTotalRanking[idx].TopDamageRatio = selfWorldbossInstance.TopDamageRatio;
                listTotalRanking[idx].RankingRate = selfWorldbossInstance.RankingRate;
                return true;
            }
        }
        return false;
    }
    private void _RefreshTotalRanking()
    {
        if(m_Grid == null || m_GridItemPrefab == null)
        {
            return;
        }
        m_Grid.ClearData(true, false);
        listTotalRanking.Clear();
        listTotalRanking.AddRange(BaseManager<UserManager>.Instance.GetSelf().WorldBoss_Instance_Manager.ListRanking);

        // The player's own entry is appended only when its Ranking is not -1 and no entry with the
        // same UUID is already present.
        if (m_SelfInfoEventHandler.UserWorldBossInstance.Ranking != -1
            && (IsContainSelfInfo(m_SelfInfoEventHandler.UserWorldBossInstance) == false))
        {
            listTotalRanking.Add(m_SelfInfoEventHandler.UserWorldBossInstance);
        }

        // Sorting happens before the 100-row cut, so the cut keeps the highest scores.
        listTotalRanking.Sort(_SortComparer);

        int count = listTotalRanking.Count;
        if (listTotalRanking.Count > 100)
            count = 100;
        for(int i = 0; i < count; i++)
        {
            if (listTotalRanking[i] == null)
                continue;

            GameObject itemObject = NGUITools.AddChild(m_Grid.gameObject, m_GridItemPrefab);
            if(itemObject == null)
            {
                continue;
            }
            UI_WorldBoss_InfinityMode_UserInfo_EventHandler itemEventhandler = itemObject.GetComponent<UI_WorldBoss_InfinityMode_UserInfo_EventHandler>();
            if(itemEventhandler != null)
            {
                if (m_SelfInfoEventHandler != null && m_SelfInfoEventHandler.UserWorldBossInstance != null
                    && listTotalRanking[i].UUID.Equals(m_SelfInfoEventHandler.UserWorldBossInstance.UUID) == true)
                {
                    itemEventhandler.SetUserType(eWorldBossGridItemUserType.E_WORLDBOSS_GRID_USER_TYPE_TOTALUSER_PREV_SELFINFO);
                }
                

                // The rank shown is the row's position after sorting, not a value from the server.
                // Null entries skipped above still use up a position.
                itemEventhandler.Ranking = i + 1;
                itemEventhandler.UserWorldBossInstance = listTotalRanking[i];

                m_Grid.PushBack(itemEventhandler);
            }
        }
        // The scroll is reset to the top before Reposition lays out the new rows.
        m_Grid.SCROLL_VIEW.SetDragAmount(0, 0, false);
        m_Grid.Reposition();
    }

    private void _RefreshFriendRanking()
    {
        for(int i = 0;i <= BaseManager<UserManager>.Instance.GetSelf().WorldBoss_Instance_Manager.ListFriendWorldBossData.Count; i++)
        {

        }

    }

    private void _RefreshGuildRanking()
    {

    }
    public override void Init()
    {
        m_eWorldBossStageType = eWorldBossStageType.E_WORLDBOSS_STAGETYPE_INFINITY;
        base.Init();
        // The delegates must be registered before the OnClickTotalRankingTab call at the end of
        // Init, because that call invokes the slot for the selected tab.
        m_TabViewFunc[(int)eWorldBossInfinityStageTabType.eSelectTap_TotalRanking] = _RefreshTotalRanking;
        m_TabViewFunc[(int)eWorldBossInfinityStageTabType.eSelectTap_FriendRanking] = _RefreshFriendRanking;
        m_TabViewFunc[(int)eWorldBossInfinityStageTabType.eSelectTap_GuildRanking] = _RefreshGuildRanking;

        if (m_TodayRecord_Value_Label != null)
        {
            float WorldBoss_TotalHP_Ratio = 100.0f - BaseManager<WorldBossManager>.Instance.WorldBossCurrentHPRatio;

            // Truncates to one decimal so the f1 format cannot round up. A current ratio of 37.46
            // gives 62.54, then 625.4, which truncates to 625 and is shown as 62.5%.
            WorldBoss_TotalHP_Ratio = (float)Math.Truncate(WorldBoss_TotalHP_Ratio * 10) / 10;
            m_TodayRecord_Value_Label.text = string.Format("WAVE{0} {1:f1}%", BaseManager<WorldBossManager>.Instance.WorldBossEndStateWave, WorldBoss_TotalHP_Ratio);
        }
        OnClickTotalRankingTab();
    }

    /// <summary>
    /// Orders by Score alone. Equal scores return 0, and List.Sort is unstable, so tied players may
    /// appear in any order.
    /// </summary>
    protected int _SortComparer(WorldBossInstance Data1, WorldBossInstance Data2)
    {
        if (Data1.Score > Data2.Score)
            return OrderValue;
        else if (Data1.Score < Data2.Score)
            return -OrderValue;


        return 0;
    }
}
