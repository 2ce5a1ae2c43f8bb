/// <summary>
/// Friend instance kinds: NONE is 0, then REGISTED_FRIEND, RECEIVED_REQUEST, SEND_REQUEST and
/// RECOMMENDED are 1 to 4.
/// </summary>
public enum eGameFriendInstanceType
{
	NONE = 0,

	REGISTED_FRIEND,

	RECEIVED_REQUEST,
	SEND_REQUEST,
	RECOMMENDED,
}
