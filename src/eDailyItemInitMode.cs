/// <summary>
/// E_ITEM_INIT_MODE_DAILY_INIT is 0, so it is the mode when nothing is set.
/// </summary>
public enum eDailyItemInitMode
{
	E_ITEM_INIT_MODE_DAILY_INIT,
	E_ITEM_INIT_MODE_RECOVERY_TIME, // 해당 시간 마다 회복
	E_ITEM_INIT_MODE_RESET, // 기능 사용시 리셋
	E_ITEM_INIT_MODE_RECOVERY_TIME_LIMIT, // 해당 시간 마다 회복(Max치 존재)
}
