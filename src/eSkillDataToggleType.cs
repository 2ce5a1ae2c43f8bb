/// <summary>
/// Six toggle kinds: E_TYPE_TOGGLE_NONE = 0, then TAP and the four TAPTAP variants at 1 to 5.
/// </summary>
public enum eSkillDataToggleType
{
    E_TYPE_TOGGLE_NONE,
    E_TYPE_TOGGLE_TAP,
    E_TYPE_TOGGLE_TAPTAP_ALLY,
    E_TYPE_TOGGLE_TAPTAP_ENEMY,
    E_TYPE_TOGGLE_TAPTAP_DRAG_AREA,
    E_TYPE_TOGGLE_TAPTAP_DRAG_AREA_TARGET
}
