/// <summary>
/// Farming kinds: NONE = 0, ITEM = 1, HAVANASTONE = 2, GOLD = 3 and EXP = 4.
/// </summary>
public enum eStageTemplateFarming
{
    NONE,
    ITEM,
    HAVANASTONE,
    GOLD,
    EXP
}
