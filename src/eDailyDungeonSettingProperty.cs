/// <summary>
/// Implicit 0 to 9; the three tooltip entries are 7, 8 and 9.
/// </summary>
public enum eDailyDungeonSettingProperty
{
	RECOVERY_ID,		// 회복 템지정
	RECOVERY_COUNT,		// 회복템 갯수증가량
	TICKET_ID,			// 입장권 템지정
	TICKET_MAX_COUNT,	// 입장권 횟수 정보
	RESET_TICKET_ID,	// 횟수 리셋권
	RESET_TICKET_MAX_COUNT,	// 횟수 리셋권 사용 횟수
	TICKET_DAILY_RECOVERY_NAME,
	TICKET_DAILY_RECOVERY_TOOLTIP_1,
	TICKET_DAILY_RECOVERY_TOOLTIP_2,
	TICKET_DAILY_RECOVERY_TOOLTIP_3,
}
