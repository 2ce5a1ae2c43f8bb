/*
 * Names sixteen manager buckets numbered 0 to 15, from ArenaInfo to WorldBossInstanceInfo.
 */
using UnityEngine;

public enum eManagerBucketType
{
    ArenaInfo = 0,
    ArenaHistory_List,
    Item_List,
    MissionInfo,
    Shop_List,
    SkillTree_List,
    WorldBossInfo,
    Game_Friend_Manager,
    Guild,
    GuildMemberInstanceInfo,
    Operate,
    Login_Reward_List,
    Booster_List,
    EmergenceRaid,
    LoginReward,
    WorldBossInstanceInfo,

    /// <summary>
    /// Equals 16, the number of buckets above, while new ones go before it.
    /// </summary>
    Manager_Bucket_Count,
}
