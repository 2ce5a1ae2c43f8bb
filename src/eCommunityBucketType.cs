/// <summary>
/// 아래의 버킷타입은 
/// 나인하츠 커뮤니티 버킷 테이블에 명시된 타입과 일치합니다.
/// </summary>
public enum eCommunityBucketType
{
    guild = 0,
    guildjournal = 1,
    guildmember = 2,
    guildskill = 3,
    shrine = 4,
    shrineperiod = 5,
    Game_Friend_Manager = 6,
    GameFriend = 7,
    KakaoFriendInvite = 8,
    KakaoReward = 9,
    PaymentReceipt = 10,
    PaymentResult = 11,
    /// <summary>
    /// Bucket_Count is 12, one past PaymentResult, so it counts every bucket above.
    /// </summary>
    Bucket_Count
}
