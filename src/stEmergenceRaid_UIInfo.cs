/*
 * Only string fields, holding tooltip, title, popup and icon name text for the emergence raid
 * screens; nothing here computes or validates them.
 */
using UnityEngine;

public struct stEmergenceRaid_UIInfo
{
	public string STAGE_REMAIN_TIME_TOOLTIP;

	public string STAGE_REMAIN_TIME_TOOLTIP_2;

	/// <summary>
	/// Five stage titles, one field for each stage from 1 to 5.
	/// </summary>
	public string STAGE_1_TITLE;

	public string STAGE_2_TITLE;

	public string STAGE_3_TITLE;

	public string STAGE_4_TITLE;

	public string STAGE_5_TITLE;

	public string USER_OVERLAP_LIMIT_POPUP_TOOLTIP;

	public string TEAM_SETTING_BUTTON_NAME;

	public string ATTRIBUTION_RANKING_INFO_TITLE;

	public string RANKING_INFO_TOOLTIP;

	public string ATTRIBUTION_INFO_TOOLTIP;

	/// <summary>
	/// Separate reward tooltip fields exist only for rank limits 1, 2, 3 and 10.
	/// </summary>
	public string RANK_LIMIT_1_REWARD_TOOLTIP;

	public string RANK_LIMIT_2_REWARD_TOOLTIP;

	public string RANK_LIMIT_3_REWARD_TOOLTIP;

	public string RANK_LIMIT_10_REWARD_TOOLTIP;

	public string DISCOVERER_REWARD_TOOLTIP;

	/// <summary>
	/// Rank icons exist for ranks 1 to 3 only.
	/// </summary>
	public string RANK_1_ICON;

	public string RANK_2_ICON;

	public string RANK_3_ICON;

	public string RANK_TOOLTIP;

	public string REMAIN_HP_TOOLTIP;

	public string NO_RAID_TOOLTIP;

	public string NO_RAID_RANKING_USER_TOOLTIP;

	public string EXIT_EMERGENCE_RAID_TITLE;

	public string EXIT_EMERGENCE_RAID_TOOLTIP;

	public string RESULT_CLOSED_EMERGENCE_RAID;

	public string TIME_EXCEED_EMERGENCE_RAID_FAIL;

	public string DISCOVER_REMAIN_TIME;

	public string DISCOVER_AVAILABLE_TOOLTIP;

	public string EMERGENCE_RAID_RESET_TIME_TOOLTIP;
}
