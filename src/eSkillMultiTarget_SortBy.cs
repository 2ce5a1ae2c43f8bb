/// <summary>
/// Which end of a stat a multi target search picks (Skill_MulitTargetInfoData.SORT_BY: 0 ascending,
/// 1 descending).
/// </summary>
public enum eSkillMultiTarget_SortBy
{
    SMALL = 0,
    BIG = 1,
}
