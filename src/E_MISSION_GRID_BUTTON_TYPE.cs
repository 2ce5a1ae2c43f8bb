/// <summary>
/// The button a mission grid row shows: in progress, receive the reward, or go straight to the mission's place.
/// </summary>
public enum E_MISSION_GRID_BUTTON_TYPE
{
    E_BTN_TYPE_ING,
    E_BTN_TYPE_RECEIVE,
    E_BTN_TYPE_STRAIGHT,
}
