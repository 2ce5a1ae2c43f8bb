/// <summary>
/// Explicit codes 0 to 3 selecting a disconnect-duration string by elapsed span.
/// </summary>
public enum eConnectTimeString
{
    STRING_DISCONNECT_UNDER_A_MINUTE = 0,
	STRING_DISCONNECT_UNDER_AN_HOUR = 1,
	STRING_DISCONNECT_UNDER_A_DAY = 2,	
    STRING_DISCONNECT_DAYS = 3,		
}
