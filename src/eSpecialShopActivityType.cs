/// <summary>
/// Special shop activities: NONE = 0, slot increase = 1, login reward = 2 and create mission = 3.
/// </summary>
public enum eSpecialShopActivityType
{
    NONE,
    SLOT_INCREASE,
    LOGIN_REWARD,
    CREATE_MISSION
}
