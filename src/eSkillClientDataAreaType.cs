/// <summary>
/// Three client data area kinds: NONE = 0, CAST = 1 and SKILL = 2.
/// </summary>
public enum eSkillClientDataAreaType
{
    NONE,
    CAST,
    SKILL
}
