/// <summary>
/// Two waiting kinds, SEND_ONLY at 0 and REQUIRE_RESPONSE at 1.
/// </summary>
public enum eTCP_Message_Waiting_Type
{
	SEND_ONLY,
	REQUIRE_RESPONSE
}
