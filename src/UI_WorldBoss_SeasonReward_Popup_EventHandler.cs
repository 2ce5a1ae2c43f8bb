/*
 * Shows the world boss reward popup with two tabs: per-wave rewards and season rewards by grade.
 * Init registers one redraw delegate per tab and then opens the wave tab. Each tab click sets its
 * toggle, records the tab and calls the matching delegate. Both redraws clear the grid, build one
 * row per reward entry from the world boss tables, give each row its tooltip and reward package
 * list, and reset the scroll before laying out.
 */
using System.Collections.Generic;
using UnityEngine;

public class UI_WorldBoss_SeasonReward_Popup_EventHandler : BasePopup
{
    [SerializeField]
    private ScrollGridView m_Grid = null;
    [SerializeField]
    private GameObject m_GridItemPrefab = null;

    [SerializeField]
    private UIToggle m_WaveReward_Toggle = null;
    [SerializeField]
    private UIToggle m_SeasonReward_Toggle = null;

    private eWorldBossRewardSelectTabType m_RewardType = eWorldBossRewardSelectTabType.E_REWARD_TYPE_WAVE_REWARD;

    private delegate void TabViewFunc();
    /// <summary>
    /// Indexed by casting eWorldBossRewardSelectTabType to int. A click before Init finds a null
    /// slot and only updates the toggle.
    /// </summary>
    private TabViewFunc[] m_TabViewFunc = new TabViewFunc[2];

    /// <summary>
    /// Holds only the package list of the row being built. Each row overwrites it right before
    /// passing it to RefreshRewardItem.
    /// </summary>
    private List<ItemPackageInfo> m_listRewardPakage = new List<ItemPackageInfo>();

    protected override void Refresh()
    {
    }


    public void Init()
    {
        m_TabViewFunc[(int)eWorldBossRewardSelectTabType.E_REWARD_TYPE_WAVE_REWARD] = _RefreshWaveReward;
        m_TabViewFunc[(int)eWorldBossRewardSelectTabType.E_REWARD_TYPE_SEASON_REWARD] = _RefreshSeasonReward;
        OnClickWaveReward();
    }

    private void _RefreshWaveReward()
    {
        if(m_Grid == null || m_GridItemPrefab == null)
        {
            return;
        }
        m_Grid.ClearData(true, false);
        // create grid
        int rewardCount = BaseManager<WorldBossManager>.Instance.WorldBossInfinityWaveRewardInfo.GetWorldBossWaveRewardInfoCount();

        // Wave reward entries are read by 1-based index up to the reported count. Entries without
        // a package ID get no row.
        for (int i = 1; i <= rewardCount; i++)
        {
            stWorldBossInfinityWaveRewardInfoData _data = BaseManager<WorldBossManager>.Instance.WorldBossInfinityWaveRewardInfo.GetWorldBossWaveRewardInfo(i);
            if (string.IsNullOrEmpty(_data.REWARD_PACKAGE_ID) == true)
                continue;

            string rewardID = _data.REWARD_PACKAGE_ID;

            m_listRewardPakage = BaseManager<ItemPackageManager>.Instance.GetPackageItemList(rewardID, ePackageDataType.E_ITEM_PACKAGE_DATA_ITEM);

            GameObject itemObject = NGUITools.AddChild(m_Grid.gameObject, m_GridItemPrefab);
            if(itemObject == null)
            {
                continue;
            }

            UI_WorldBoss_RewardPopup_GridItem_EventHandler itemEventHandler = itemObject.GetComponent<UI_WorldBoss_RewardPopup_GridItem_EventHandler>();
            if(itemEventHandler == null)
            {
                continue;
            }

            string tooltip =    BaseManager<WorldBossManager>.Instance.WorldBossUIInfo.WORLDBOSS_CLEAR_REWARD_TOOLTIP;
            // The tooltip key comes from the world boss UI info, and its text is formatted with
            // the wave number, so entry 3 fills {0} with 3.
            string strToltip =  string.Format(BaseManager<StringTable>.Instance.GetString(tooltip), i.ToString());
            


            itemEventHandler.RefreshToolTip(strToltip);
            itemEventHandler.RefreshRewardItem(m_listRewardPakage);

            m_Grid.PushBack(itemEventHandler);


        }
        // The scroll is reset to the top, then Reposition lays out the rows pushed above.
        m_Grid.SCROLL_VIEW.SetDragAmount(0, 0, false);
        m_Grid.Reposition();
    }

    private void _RefreshSeasonReward()
    {
        if (m_Grid == null || m_GridItemPrefab == null)
        {
            return;
        }
        m_Grid.ClearData(true, false);

        int count = BaseManager<WorldBossManager>.Instance.WorldBossInfinityInfo.GetBossInfinityCount();

        // Counting down puts the highest grade at the top of the list. An entry is used only when
        // its grade equals its index.
        for (int i = count; i >= 1; i--)
        {
            stWorldBossInfinityInfoData _RankingData = BaseManager<WorldBossManager>.Instance.WorldBossInfinityInfo.GetInfinityInfo(i);
            if (_RankingData.WORLD_BOSS_GRADE != i)
                continue;

            WorldBossRankingData ranking_data = BaseManager<ContentsTemplateManager>.Instance.GetWorldBossRankingData();
            // Missing ranking data ends the redraw at once. Rows already added stay, and the
            // scroll reset and Reposition below are not run.
            if (ranking_data == null)
                return;

            WorldBossRankingDataInfo rankingInfo = ranking_data.GetRankingDataInfo(_RankingData.WORLD_BOSS_GRADE);
            // The season reward package for this grade is taken from the ranking info's POST_ID.
            string rewardID = rankingInfo.POST_ID;

            m_listRewardPakage = BaseManager<ItemPackageManager>.Instance.GetPackageItemList(rewardID, ePackageDataType.E_ITEM_PACKAGE_DATA_ITEM);

            GameObject itemObject = NGUITools.AddChild(m_Grid.gameObject, m_GridItemPrefab);
            if (itemObject == null)
            {
                continue;
            }

            UI_WorldBoss_RewardPopup_GridItem_EventHandler itemEventHandler = itemObject.GetComponent<UI_WorldBoss_RewardPopup_GridItem_EventHandler>();
            if (itemEventHandler == null)
            {
                continue;
            }

            string strToltip = BaseManager<StringTable>.Instance.GetString(_RankingData.GRADE_TOOLTIP);



            itemEventHandler.RefreshToolTip(strToltip);
            itemEventHandler.RefreshRewardItem(m_listRewardPakage);

            m_Grid.PushBack(itemEventHandler);


        }
        m_Grid.SCROLL_VIEW.SetDragAmount(0, 0, false);
        m_Grid.Reposition();

    }
    public void OnClickWaveReward()
    {
        if(m_WaveReward_Toggle != null)
        {
            m_WaveReward_Toggle.Set(true, true);
        }
        m_RewardType = eWorldBossRewardSelectTabType.E_REWARD_TYPE_WAVE_REWARD;
        if(m_TabViewFunc[(int)m_RewardType] != null)
        {
            m_TabViewFunc[(int)m_RewardType]();
        }
    }

    public void OnClickSeasonReward()
    {
        if(m_SeasonReward_Toggle != null)
        {
            m_SeasonReward_Toggle.Set(true, true);
        }
        m_RewardType = eWorldBossRewardSelectTabType.E_REWARD_TYPE_SEASON_REWARD;
        if (m_TabViewFunc[(int)m_RewardType] != null)
        {
            m_TabViewFunc[(int)m_RewardType]();
        }

    }

    
}
