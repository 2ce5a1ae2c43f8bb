/*
 * Holds per-request result data on the client as public fields that callers read and write
 * directly: reward item lists grouped by source, mission lists, the last packet outcome, newly
 * created items and friend-related values. The Clear methods empty chosen groups with Clear()
 * rather than new lists, so any reference a caller already holds to one of these lists stays valid
 * across resets.
 */
using System.Collections.Generic;

public class ClientDataSet 
{
    public ClientDataSet()
    {

    }
    public StageBaseTemplateData m_StageSelectTemplateData;
    public bool m_bGoblinSpawn;
    public bool m_bLastPacketSuccess;
    public int m_nChangeScore;
    public int m_nGetHonorPoint;
    /// <summary>
    /// Each list here is created with the object and no method in this class reassigns it, so it is
    /// never null and callers can add to it without a null check.
    /// </summary>
    public List<ItemInstanceInfo> m_listGoblinReward = new List<ItemInstanceInfo>();
    public List<ItemInstanceInfo> m_listStageReward = new List<ItemInstanceInfo>();
    public List<ItemInstanceInfo> m_listStageFirstReward = new List<ItemInstanceInfo>();
    public List<ItemInstanceInfo> m_listLotteryReward = new List<ItemInstanceInfo>();
    public List<int> m_listLotterySummonCardIndex = new List<int>();
    public List<ItemInstanceInfo> m_listShopReward = new List<ItemInstanceInfo>();
    public List<ItemInstanceInfo> m_listExploreReward = new List<ItemInstanceInfo>();
    public List<ItemInstanceInfo> m_listExploreAdditionalReward = new List<ItemInstanceInfo>();
    public List<ItemInstanceInfo> m_listMissionImmediatelyReceiveReward = new List<ItemInstanceInfo>();
    public List<ItemInstanceInfo> m_listMissionSendPostBoxReceiveReward = new List<ItemInstanceInfo>();
    public List<MissionInstanceData> m_listNewComplateMission = new List<MissionInstanceData>();
    public List<MissionInstanceData> m_listGoogleAchieveMission = new List<MissionInstanceData>();
    public List<ItemInstanceInfo> m_listPostAllRecvReward = new List<ItemInstanceInfo>();

    public ePacketResult LastPacketResult { get; set; }
    public List<ItemInstanceInfo> m_CreateNewItemList = new List<ItemInstanceInfo>();
    public ItemInstanceInfo m_CreateNewItem = new ItemInstanceInfo();
    /// <summary>
    /// These friend fields start null, unlike the lists above, until a caller assigns them.
    /// </summary>
    public List<GameFriendInstance> m_tempListFriendInstance;
    public List<GameFriendInstance> m_tempDeleteListFriendInstance;
    public GameFriendInstance m_tempFriendInstance;
    public int m_FriendSendUserCount;
    public int m_FriendRewardCount;

    /// <summary>
    /// Also resets both counters to zero, so a change score of 150 left from one stage does not
    /// carry into the next.
    /// </summary>
    public void ClearStageReward()
    {
        m_listStageReward.Clear();
        m_listStageFirstReward.Clear();
        m_listGoblinReward.Clear();
        m_nChangeScore = 0;
        m_nGetHonorPoint = 0;
    }
    public void ClearExploreReward()
    {
        m_listExploreAdditionalReward.Clear();
        m_listExploreReward.Clear();
    }
    /// <summary>
    /// Leaves m_listNewComplateMission untouched; that list has its own clear method below.
    /// </summary>
    public void ClearMissionReward()
    {
        m_listMissionImmediatelyReceiveReward.Clear();
        m_listMissionSendPostBoxReceiveReward.Clear();
    }
    public void ClearNewComplateMission()
    {
        m_listNewComplateMission.Clear();
    }
    /// <summary>
    /// Only the list is emptied; m_CreateNewItem keeps its last value.
    /// </summary>
    public void ClearCreateItemList()
    {
        m_CreateNewItemList.Clear();
    }
}
