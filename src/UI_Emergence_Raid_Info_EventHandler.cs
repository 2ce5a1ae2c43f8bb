/*
 * Fills the raid info popup with three fixed labels from the string table, a reward grid for
 * EpisodeID and a ranking grid of join members sorted by total damage. Assigning RaidInfo runs the
 * whole Refresh, so EpisodeID must be set first, as the stage card's popup callback does. The
 * reward grid is rebuilt on every refresh. When there are no members, the ranking grid is emptied
 * instead of rebuilt. Each ranking row gets a rank number, a damage share of the boss's max HP,
 * and represent info taken from the local user, a friend entry or the member record itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using uLink;
public class UI_Emergence_Raid_Info_EventHandler : CacheObject
{
    [SerializeField]private GameObject m_RankingGridItem;
    [SerializeField]private GameObject m_RewardGridItem;

    [SerializeField]private ScrollGridView m_RankingGrid;
    [SerializeField]private ScrollGridView m_RewardGrid;

    [SerializeField]private UILabel m_TitleLabel;
    [SerializeField]private UILabel m_RankLabel;
    [SerializeField]private UILabel m_AttributionLabel;
    [SerializeField]private UILabel m_EmptyLabel;
    public int EpisodeID { get; set; }
    private EmergenceRaidInfo m_RaidInfo;
    /// <summary>
    /// The setter redraws the whole popup, so any field Refresh reads, EpisodeID above all, has to
    /// be assigned before this property.
    /// </summary>
    public EmergenceRaidInfo RaidInfo
    {
        get { return m_RaidInfo; }
        set
        {
            m_RaidInfo = value;
            Refresh();
        }
    }
    /// <summary>
    /// A working copy that is sorted in place, so the order of JOIN_MEMEBER_LIST on the raid info
    /// is left untouched.
    /// </summary>
    private List<EmergenceJoinMember> m_listJoinMember = new List<EmergenceJoinMember>();
    /// <summary>
    /// Read by _SortComparer. At -1 the higher total damage sorts first, giving a descending
    /// ranking.
    /// </summary>
    private int OrderValue = -1;
    private void ClearRaidInfoData()
    {
        if (m_RankingGrid != null)
        {
            NGUITools.DestroyChildren(m_RankingGrid.transform);
            m_RankingGrid.ClearData(true, true);
        }
    }

    private void Refresh()
    {
        if (m_TitleLabel != null)
        {
            m_TitleLabel.text = BaseManager<StringTable>.Instance.GetString(BaseManager<EmergenceRaid_Manager>.Instance.EmergenceRaid_UIInfo.ATTRIBUTION_RANKING_INFO_TITLE);
        }

        if (m_RankLabel != null)
        {
            m_RankLabel.text = BaseManager<StringTable>.Instance.GetString(BaseManager<EmergenceRaid_Manager>.Instance.EmergenceRaid_UIInfo.RANKING_INFO_TOOLTIP);
        }

        if (m_AttributionLabel != null)
        {
            m_AttributionLabel.text = BaseManager<StringTable>.Instance.GetString(BaseManager<EmergenceRaid_Manager>.Instance.EmergenceRaid_UIInfo.ATTRIBUTION_INFO_TOOLTIP);
        }
        SetRewardGrid();

        // A null raid or an empty member list clears the ranking grid and stops here. The reward
        // grid above has already been rebuilt either way.
        if (m_RaidInfo == null || m_RaidInfo.JOIN_MEMEBER_LIST.Count == 0)
        {
            ClearRaidInfoData();
            return;
        }

        SetRankGrid();
    }

    private void SetRankGrid()
    {
        if(m_RankingGridItem == null || m_RankingGrid == null)
        {
            return;
        }


        // The empty label is hidden before building. It is shown again below only if no row ends
        // up in the grid.
        m_EmptyLabel.enabled = false;
        NGUITools.DestroyChildren(m_RankingGrid.transform);
        m_RankingGrid.DestroyData();
        m_listJoinMember.Clear();
        m_listJoinMember.AddRange(m_RaidInfo.JOIN_MEMEBER_LIST);
        m_listJoinMember.Sort(_SortComparer);
        // The rank counts only rows actually pushed. With sorted members [A, null, B], A gets rank
        // 1 and B gets rank 2, with no gap for the skipped entry.
        int nRank = 1;
        for (int i = 0; i < m_listJoinMember.Count; i++)
        {
            if(m_listJoinMember[i] == null)
            {
                continue;
            }
            GameObject objRankItem = NGUITools.AddChild(m_RankingGrid.gameObject, m_RankingGridItem);
            if(objRankItem == null)
            {
                continue;
            }

            UI_Emergence_Raid_Info_RankingGridItem_EventHandler eventhandler = objRankItem.GetComponent<UI_Emergence_Raid_Info_RankingGridItem_EventHandler>();
            if(eventhandler != null)
            {
                float fAttributionValue = GetAttributionValue(m_listJoinMember[i].TOTAL_DAMAGE);
                // The player's own entry is drawn from the local user data rather than from the
                // friend list or the member record.
                if (m_listJoinMember[i].USER_UUID.Equals(BaseManager<UserManager>.Instance.GetSelf().User_Instance.PLAYER_ID))
                {
                    eventhandler.SetRepresetInstanceSelf();
                }
                else
                {
                    // Friend data is preferred when the member is a friend. Otherwise the
                    // represent instance carried by the member is used.
                    FriendInstanceData friendInstanceData = BaseManager<UserManager>.Instance.GetSelf().Friend_Instance.GetFriendData(m_listJoinMember[i].USER_UUID);
                    if (friendInstanceData != null)
                    {
                        eventhandler.RepresentInstance = friendInstanceData.REPRESENT_INSTANCE;
                    }
                    else
                    {
                        eventhandler.RepresentInstance = m_listJoinMember[i].GetRepresentInstance();
                    }
                }
                
                eventhandler.SetRankingLabel(nRank);
                eventhandler.SetAttributionLabel(fAttributionValue);
                nRank++;
                m_RankingGrid.PushBack(eventhandler);
            }
        }

        // This covers the case where members existed but every entry was null or produced no
        // usable row.
        if(m_RankingGrid.GetChildList().Count == 0)
        {
            m_EmptyLabel.text = BaseManager<StringTable>.Instance.GetString(BaseManager<EmergenceRaid_Manager>.Instance.EmergenceRaid_UIInfo.NO_RAID_RANKING_USER_TOOLTIP);
            m_EmptyLabel.enabled = true;
        }

        m_RankingGrid.Reposition();
        
    }

    private void SetRewardGrid()
    {
        if (m_RewardGrid == null || m_RewardGridItem == null)
        {
            return;
        }
        NGUITools.DestroyChildren(m_RewardGrid.transform);
        m_RewardGrid.DestroyData();
        EmergenceRaid_Rank_RewardInfo rewardInfo = BaseManager<EmergenceRaid_Manager>.Instance.GetRankingRewardInfoByEpisodeID(EpisodeID);
        if(rewardInfo == null)
        {
            return;
        }

        // Grades are one-based and inclusive of GetRewardCount. Each index i is passed on as
        // RewardGrade, so the item tooltip can pick its rank key.
        for(int i = 1; i <= rewardInfo.GetRewardCount(); i++)
        {
            GameObject RewardItem = NGUITools.AddChild(m_RewardGrid.gameObject, m_RewardGridItem);
            if(RewardItem == null)
            {
                continue;
            }

            UI_Emergence_Raid_Info_Reward_GridItem_EventHandler eventHandler = RewardItem.GetComponent<UI_Emergence_Raid_Info_Reward_GridItem_EventHandler>();
            stEmergenceRaid_RewardInfoData RankRewardInfo;
            if (rewardInfo.GetEmergenceRaid_RankReward(i, out RankRewardInfo) && eventHandler != null)
            {
                // A reward without POST_ID is still pushed, but Init is not called, so the cell
                // keeps its prefab defaults.
                if(!string.IsNullOrEmpty(RankRewardInfo.POST_ID))
                {
                    eventHandler.POST_ID = RankRewardInfo.POST_ID;
                    eventHandler.RewardType = eEmergenceRaid_RewardType.RankReward;
                    eventHandler.RewardGrade = i;
                    eventHandler.Init();
                }
                m_RewardGrid.PushBack(eventHandler);
            }
        }

        // One discoverer cell always follows the rank rewards. If no discoverer reward is found,
        // the created child stays under the grid but is not pushed into its data.
        GameObject DiscovererRewardItem = NGUITools.AddChild(m_RewardGrid.gameObject, m_RewardGridItem);
        if(DiscovererRewardItem != null)
        {
            UI_Emergence_Raid_Info_Reward_GridItem_EventHandler eventHandler = DiscovererRewardItem.GetComponent<UI_Emergence_Raid_Info_Reward_GridItem_EventHandler>();
            stEmergenceRaid_RewardInfoData rewardItemData;
            if (eventHandler != null && BaseManager<EmergenceRaid_Manager>.Instance.GetDiscovererRewardInfoByEpisodeID(EpisodeID, out rewardItemData))
            {
                if(!string.IsNullOrEmpty(rewardItemData.POST_ID))
                {
                    eventHandler.POST_ID = rewardItemData.POST_ID;
                    eventHandler.RewardType = eEmergenceRaid_RewardType.DiscovererReward;
                    eventHandler.RewardGrade = 0;
                    eventHandler.Init();
                }
                m_RewardGrid.PushBack(eventHandler);
            }
        }

        m_RewardGrid.Reposition();
    }

    public void OnClickXButton()
    {
        BaseManager<UIManager>.Instance.Next();
    }

    /// <summary>
    /// With OrderValue at -1, damage 500 against 300 returns -1, so 500 comes first. Equal damage
    /// returns 0, and List.Sort does not keep the order of ties.
    /// </summary>
    protected int _SortComparer(EmergenceJoinMember data1, EmergenceJoinMember data2)
    {
        if (data1.TOTAL_DAMAGE > data2.TOTAL_DAMAGE)
            return OrderValue;
        else if (data1.TOTAL_DAMAGE < data2.TOTAL_DAMAGE)
            return -OrderValue;

        return 0;
    }

    /// <summary>
    /// Returns damage as a percentage of MaxBossHP. For example, 2500 of 10000 gives 25. A zero
    /// MaxBossHP returns -1, which the row label shows as "-1.0%".
    /// </summary>
    public float GetAttributionValue(int nDamage)
    {
        float fAttrValue = -1f;
        if(m_RaidInfo.MaxBossHP == 0)
        {
            return fAttrValue;
        }
        fAttrValue = ((float)nDamage / (float)m_RaidInfo.MaxBossHP) * 100f;
        return fAttrValue;
       
    }
}
