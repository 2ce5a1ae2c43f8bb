/// <summary>
/// Four tree modes: ADD = 0, USE = 1, PASSIVE = 2 and TEAM_PASSIVE = 3.
/// </summary>
public enum eSkillTreeTemplateDataModeType
{
    ADD,
    USE,
    PASSIVE,
    TEAM_PASSIVE
}
