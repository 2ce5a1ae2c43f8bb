/// <summary>
/// Four stage properties: NORMAL = 0, FIRE = 1, WATER = 2 and NATURE = 3.
/// </summary>
public enum eStageProperty
{
    E_STAGE_PROPERTY_NORMAL,
    E_STAGE_PROPERTY_FIRE,
    E_STAGE_PROPERTY_WATER,
    E_STAGE_PROPERTY_NATURE
}
