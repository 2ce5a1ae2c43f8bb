/// <summary>
/// Attack speed class of a character (CharacterTemplateData TYPE_SPEED).
/// </summary>
public enum eAttackSpeedType
{
    NONE = 0,
    FAST,
    NORMAL,
    SLOW,
}
