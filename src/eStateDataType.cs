/// <summary>
/// Three keys for stored character state, valued 0 to 2.
/// </summary>
public enum eStateDataType
{
	CHARACTER_STATE_CAMP_INDEX,
	CHARACTER_STATE_PREV_STATE,
	CHARACTER_STATE_PREV_OBJECT
}
