/// <summary>
/// A single key, ICON 0, which is also the enum's default value.
/// </summary>
public enum eCharacterRarityInfo
{
    ICON,
}
