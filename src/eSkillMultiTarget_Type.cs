/// <summary>
/// Side a multi target group is taken from (Skill_MulitTargetInfoData.TYPE): the caster's own team
/// or the other teams.
/// </summary>
public enum eSkillMultiTarget_Type
{
    MY = 0,
    ENEMY = 1,
}
