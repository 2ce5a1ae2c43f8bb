/*
 * Integer recovery, ticket and reset ticket IDs with counts or maxima, plus a recovery popup name
 * and three tooltip strings.
 */
using UnityEngine;

public struct stDailyDungeonSetting
{
	public int RECOVERY_ID;
	public int RECOVERY_COUNT;
	public int TICKET_ID;
	public int TICKET_MAX_COUNT;
	public int RESET_TICKET_ID;
	public int RESET_TICKET_MAX_COUNT;
	public string TICKET_DAILY_RECOVERY_NAME;
	public string TICKET_DAILY_RECOVERY_TOOLTIP_1;
	public string TICKET_DAILY_RECOVERY_TOOLTIP_2;
	public string TICKET_DAILY_RECOVERY_TOOLTIP_3;
}
