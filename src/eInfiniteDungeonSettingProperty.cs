/// <summary>
/// Ten setting properties numbered zero to nine; the three numbered recovery tooltip entries sit
/// consecutively at five, six and seven.
/// </summary>
public enum eInfiniteDungeonSettingProperty
{
	TICKET_ID = 0,
	TICKET_MAX_COUNT = 1,
	RECOVERY_GROW_TABLE = 2,
	INFINITE_TITLE = 3,
	TICKET_INFINITE_RECOVERY_NAME = 4,
	TICKET_INFINITE_RECOVERY_TOOLTIP_1 = 5,
	TICKET_INFINITE_RECOVERY_TOOLTIP_2 = 6,
	TICKET_INFINITE_RECOVERY_TOOLTIP_3 = 7,
	REWARD_KEY_ICON = 8,
	REWARD_KEY_TOOLTIP = 9,
}
