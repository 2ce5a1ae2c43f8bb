/// <summary>
/// Login reward kinds; none is zero.
/// </summary>
public enum eLogInRewardType
{
    NONE = 0,
    LOGIN_REWARD_TYPE_MONTHLY, //월간 출첵
    LOGIN_REWARD_WEEKLY_FLAT_RATE_1, //공정보상1(주간)
    LOGIN_REWARD_WEEKLY_FLAT_RATE_2, //공정보상2
    LOGIN_REWARD_WEEKLY_FLAT_RATE_3, //공정보상3
    LOGIN_REWARD_MONTHLY_FLAT_RATE_1, //공정보상1(월간)
    LOGIN_REWARD_MONTHLY_FLAT_RATE_2, //공정보상2
    LOGIN_REWARD_TYPE_MONTHLY_SPECIAL_1, //! 월간 스페셜 출첵 사용자 입력 일자 출첵
    LOGIN_REWARD_MEMBER_CARD_7DAY_1, //멤버쉽 카드(초급)
    LOGIN_REWARD_MEMBER_CARD_30DAY_1, //멤버쉽 카드(특급)
    LOGIN_REWARD_HAPPY_TIME, //열정보너스 1
    LOGIN_REWARD_ONLINE_REWARD, //온라인 보상
    /// <summary>
    /// One past the last kind; use for bounds and array sizes.
    /// </summary>
    MAX, //최대
	
}
