/// <summary>
/// When a skill's animator state ends (SkillClientDataSet.END_CONDITION): at the end of its clip, or
/// once END_CONDITION_TIME seconds have passed.
/// </summary>
public enum eSkillEndCondition
{
    SEC_ANIMATION = 0,
    SEC_ELAPSED_TIME = 1,
}
