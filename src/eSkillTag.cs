/// <summary>
/// Five SKILL slots (0 to 4), five PASSIVE slots (5 to 9), CAMP_PASSIVE = 10 and four SOCIAL slots
/// (11 to 14); COUNT is 15.
/// </summary>
public enum eSkillTag
{
    SKILL_1,
    SKILL_2,
    SKILL_3,
    SKILL_4,
    SKILL_5,
    PASSIVE_1,
    PASSIVE_2,
    PASSIVE_3,
    PASSIVE_4,
    PASSIVE_5,
    CAMP_PASSIVE,
    SOCIAL_SKILL_1,
    SOCIAL_SKILL_2,
    SOCIAL_SKILL_3,
    SOCIAL_SKILL_4,
    COUNT
}
