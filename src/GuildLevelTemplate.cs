/// <summary>
/// 길드 레벨별 정보
/// </summary>
public class GuildLevelTemplate
{
    public int          Level;              // 길드 레벨
    public int          MaxMember = 20;     // 길드원 수용 가능 수
    /// <summary>
    /// -1 marks the top level with no further level-up.
    /// </summary>
    public long         ExpToNext = -1;     // 다음 레벨업에 필요한 경험치 (-1 이면 , next level 없음)
    public eGuildContent ContentFlag;      // 해당 레벨에서 제공되는 컨텐츠 체크 플래그

    public int          ShopSlotCount;      // 길드 상점의 슬롯수

    public GuildLevelTemplate()
    {
    }

    #region 컨텐츠 개방여부 체크 관련
    /// <summary>
    /// 컨텐츠 개방 권한 플래그 추가
    /// </summary>
    /// <param name="addFlag"></param>
    public void EnablePermission(eGuildContent addFlag)
    {
        ContentFlag |= addFlag;
    }

    /// <summary>
    /// 해당 컨텐츠의 사용여부를 체크
    /// </summary>
    /// <param name="checkFlag"></param>
    /// <returns></returns>
    public bool IsAbleContent(eGuildContent checkFlag)
    {
        // True only if every bit of checkFlag is open at this level; an empty flag always passes.
        return (ContentFlag & checkFlag) == checkFlag;
    }
    #endregion
}
