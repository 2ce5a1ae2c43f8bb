/// <summary>
/// Operation orders from the web management tool (WebManagement.ManagementType); 0 is no order.
/// </summary>
public enum MANAGEMENT_TYPE
{
	MANAGEMENT_TYPE_NONE = 0,
	MANAGEMENT_TYPE_NOTICE = 1,
	MANAGEMENT_TYPE_KICK_USER = 2,
}
