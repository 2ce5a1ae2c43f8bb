/// <summary>
/// Starts at 1 with no zero member, so default(eCharacterRarity) matches no name.
/// </summary>
public enum eCharacterRarity
{
    Normal = 1,
    Rare = 2,
    Legendary = 3,
}
