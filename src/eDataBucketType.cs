/// <summary>
/// 아래의 버킷타입은 
/// 나인하츠 데이터 테이블에 명시된 타입과 일치합니다.
/// </summary>
public enum eDataBucketType
{
    /// <summary>
    /// Members take implicit values from 0 in declaration order, so inserting or moving an entry
    /// renumbers every later bucket.
    /// </summary>
    Arena,
    ArenaDefenceTeam,
    ArenaHistory,
    ArenaSet,
    Camp,
    Character,
    CharacterSkill,
    Explore,
    Item,
    LoginReward,
    Mission,
    Post,
    Score,
    Shop,
    SkillTree,
    Stage,
    UserInfo,
    WorldBoss,
    WorldBossSet,
    WorldBossServerInfo,
    RepresentInfo,
	Disposable,
    GameFriend,
    GameFriendInfo,
    GameFriendDeletedRegisted,
    GameFriendReceivedRequest,
    GameFriendAcceptedRequest,
    GameFriendRefusedRequest,
    GameFriendCanceledRequest,
    GameFriendGift,
    EmergenceRaidInstance,
    EmergenceRaidReward,
    GuildInfo,
	GuildMemberInfo,
    KakaoFriendInvitationInfo,
    KakaoRewardInfo,
    OperateInfo,
    Boost,
    Withdraw,
    WorldBossInstanceInfo,
    GameEvent,
    Billing,
    /// <summary>
    /// Data_Bucket_Count is implicitly 42, one past Billing at 41, and so equals the number of
    /// bucket types declared before it.
    /// </summary>
    Data_Bucket_Count
}
