/// <summary>
/// 길드심볼 배경마크 템플릿
/// </summary>
public class GuildEmblemTemplate
{
    /// <summary>
    /// LEVEL unlocks at or above Restriction, RANKING at or below it, since a smaller rank number
    /// is better.
    /// </summary>
    public enum eConditionType
    {
        NONE = 0,
        LEVEL = 1,
        RANKING = 2
    }

    public int EmblemIndex;             // 인덱스
    public eConditionType ConditionType;        // 조건타입
    public string SpriteName;               // 조건완료시 지급될 Sprinte 명
    public int Restriction;             // 조건 제한값

    public GuildEmblemTemplate()
    {}

    #region 조건에 대한 처리
    /// <summary>
    /// 조건이 만족된 심볼인지 체크.
    /// 해당길드에게는 오픈되어 있는 심볼인지 체크
    /// </summary>
    /// <returns></returns>
    public bool IsConditionTrue(BaseGuildData guildData)
    {
        if (guildData == null)
            return false;

        int checkFactor = 0;                // 체크할 값

        // Only LEVEL and RANKING read from the guild data; any other type is never unlocked.
        switch (ConditionType)
        {
            case eConditionType.LEVEL:          // 길드 레벨 체크
                checkFactor = guildData.Level;
                break;
            case eConditionType.RANKING:        // 길드 랭킹 체크
                checkFactor = guildData.Ranking;
                break;
            default:
                return false;                   // 조건이 만족됬는지 체크할 수 없는 값
        }

        return IsConditionTrue(checkFactor);
    }

    /// <summary>
    /// 조건값으로 체크 형태
    /// </summary>
    /// <returns></returns>
    public bool IsConditionTrue(int cFactor)
    {
        switch (ConditionType)
        {
            case eConditionType.LEVEL:          // 길드 레벨 체크
                if (cFactor >= Restriction)     // 제한조건 이상이면 해금
                    return true;
                break;
            case eConditionType.RANKING:        // 길드 랭킹 체크
                // A ranking of 0 or below also passes; callers must treat unranked guilds
                // accordingly.
                if (cFactor <= Restriction)     // 제한조건 이하면 해금
                    return true;
                break;
            default:
                return false;                   // 조건이 만족됬는지 체크할 수 없는 값
        }

        return false;
    }
    #endregion
}
