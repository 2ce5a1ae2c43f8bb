/// <summary>
/// Implicit close modes, where NONE is 0 and the three disable variants are 1 to 3.
/// </summary>
public enum eContentsUICloseType
{
	E_CLOSE_TYPE_NONE,
	E_CLOSE_TYPE_BUTTON_DISABLE,
	E_CLOSE_TYPE_TOGGLE_DISABLE,
	E_CLOSE_TYPE_COLLIDER_DISABLE,
}
