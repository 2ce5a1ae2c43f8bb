/// <summary>
/// Two toggle modes: TOGGLE_BY_BUTTON_IS_ENABLE is 0 and TOGGLE_BY_SCRIPT is 1.
/// </summary>
public enum eLabelToggleMode
{
    TOGGLE_BY_BUTTON_IS_ENABLE,
    TOGGLE_BY_SCRIPT,
}
