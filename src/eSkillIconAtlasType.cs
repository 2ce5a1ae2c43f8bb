/// <summary>
/// Two skill icon atlas kinds: COLORED = 0 and GRAYSCALE = 1.
/// </summary>
public enum eSkillIconAtlasType
{
    COLORED,
    GRAYSCALE
}
