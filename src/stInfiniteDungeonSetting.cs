/*
 * Ticket ID and maximum count, a recovery grow table name and a title string, followed by recovery
 * popup and reward key UI text.
 */
using UnityEngine;

public struct stInfiniteDungeonSetting
{
	public int TICKET_ID;
	public int TICKET_MAX_COUNT;
	public string RECOVERY_GROW_TABLE;
	public string INFINITE_TITLE;

	// 무한 던전 티켓 회복 팝업 UI
	public string TICKET_INFINITE_RECOVERY_NAME;
	public string TICKET_INFINITE_RECOVERY_TOOLTIP_1;
	public string TICKET_INFINITE_RECOVERY_TOOLTIP_2;
	public string TICKET_INFINITE_RECOVERY_TOOLTIP_3;

	// 보상열쇠 UI
	public string REWARD_KEY_ICON;

	public string REWARD_KEY_TOOLTIP;
}
