/*
 * Only string fields: world boss screen tooltips, popups, mode and season names, image names,
 * weekly boss buff titles, and ticket recovery popup text.
 */
using UnityEngine;

public struct stWorldBossUIInfo
{
	public string NOT_OPEN_WORLDBOSS_STAGE_TOOLTIP;
	public string WORLDBOSS_STAGE_MODE;
	public string WORLDBOSS_INFINITE_MODE;
	public string NOT_OPEN_WORLDBOSS_STAGE_POPUP;
	public string REMAIN_SEASON_TIME;
	/// <summary>
	/// Fields tied to a season exist only for season 1.
	/// </summary>
	public string WORLDBOSS_SEASON_1_BOSS_NAME;
	public string WORLDBOSS_SEASON_1_BOSS_TOOLTIP;
	public string WORLDBOSS_SEASON_1_BOSS_TIP_1;
	public string WORLDBOSS_PREVIOUS_STAGE_UNCLEAR_POPUP;
	public string NOT_ENOUGH_WORLDBOSS_TICKET_POPUP;
	public string WORLDBOSS_SEASON_1_BOSS_TIP_2;
	public string WORLDBOSS_BEST_PROGRESS;
	public string WORLDBOSS_CLEAR_REWARD_TOOLTIP;
	public string WORLDBOSS_SEASON_REWARD_POPUP;
	public string WORLDBOSS_SEASON_1_NORMAL_MODE_IMAGE_NAME;
	public string WORLDBOSS_SEASON_1_INFINITY_MODE_IMAGE_NAME;
	public string WORLDBOSS_NO_GUILD;
	public string WORLDBOSS_SELF_RANKING_RATE;
	public string WORLDBOSS_SEASON_1_NAME;
	/// <summary>
	/// Buff titles for the weekly boss attack, utility and defence categories.
	/// </summary>
	public string WEEKLY_BOSS_ATTACK_BUFF_TITLE;
	public string WEEKLY_BOSS_UTILITY_BUFF_TITLE;
	public string WEEKLY_BOSS_DEFENCE_BUFF_TITLE;
	/// <summary>
	/// Grow table name, followed by the ticket recovery popup title and three tooltips.
	/// </summary>
	public string RECOVERY_GROW_TABLE;
	public string TICKET_WEEKLYBOSS_RECOVERY_TITLE;
	public string TICKET_WEEKLYBOSS_RECOVERY_TOOLTIP_1;
	public string TICKET_WEEKLYBOSS_RECOVERY_TOOLTIP_2;
	public string TICKET_WEEKLYBOSS_RECOVERY_TOOLTIP_3;
}
