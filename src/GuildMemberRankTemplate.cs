/// <summary>
/// 길드원 랭크별 권한
/// </summary>
public class GuildMemberRankTemplate
{
    public eGuildMemberRank    RankType;            // 랭크 타입
    public eGuildPermissionType PermissionFlag;     // 해당 랭크의 권한 플래그
    public string               RankStringKey;      // 랭크 String Key

    public GuildMemberRankTemplate()
    {
    }

    /// <summary>
    /// 길드원 랭크명을 반환
    /// </summary>
    /// <returns></returns>
    public string GetRankName()
    {
        return BaseManager<StringTable>.Instance.GetString(RankStringKey);
    }


    /// <summary>
    /// 권한 플래그 추가
    /// </summary>
    /// <param name="addFlag"></param>
    public void EnablePermission(eGuildPermissionType addFlag)
    {
        PermissionFlag |= addFlag;
    }

    /// <summary>
    /// 권한 플래그 삭제
    /// </summary>
    /// <param name="delFlag"></param>
    public void DisablePermission(eGuildPermissionType delFlag)
    {
        // Clearing uses the complement, so bits not in delFlag are kept.
        PermissionFlag &= ~(delFlag);
    }

    /// <summary>
    /// 해당 기능을 할 수 있는지 여부를 체크
    /// </summary>
    /// <param name="checkFlag"></param>
    /// <returns></returns>
    public bool IsAbleAction(eGuildPermissionType checkFlag)
    {
        // All bits of checkFlag must be set; a flag combining several permissions fails if any one
        // is missing, and an empty flag always passes.
        if ((PermissionFlag & checkFlag) != checkFlag)
            return false;

        return true;
    }
}
