/// <summary>
/// The arena screens' sprite names and string keys, read from the ARENA_UI_INFO table
/// (ArenaTemplateManager.SpriteNameInfo).
/// </summary>
public struct ArenaPVP_UISpriteInfo
{
	public string ENEMY_LIST_TOOLTIP;
	public string BATTLE_HISTORY_TOOLTIP;
	public string REWARD_LIST_TOOLTIP;
	public string REWARD_POPUP_TITLE;
	public string REWARD_POPUP_TOOLTIP_1;
	public string REWARD_POPUP_TOOLTIP_2;
	public string ATTACK_TEAM_INFO_TITLE;
	public string DEFENCE_TEAM_INFO_TITLE;
	public string ATTACK_TEAM_FORMATION;
	public string DEFENCE_TEAM_FORMATION;
	public string ARENA_AUTO_PLAY_TOOLTIP;
	public string WIN_POPUP_TITLE;
	public string WIN_POPUP_TOOLTIP;
	public string LIST_RESET_POPUP_TITLE;
	public string LIST_RESET_POPUP_TOOLTIP;
	public string LIST_RESET_POPUP_TOOLTIP_2;
	public string FORCE_QUIT_TITLE;
	public string FORCE_QUIT_TOOLTIP;
	public string DEFENCE_TEAM_SAVE_CONFIRM_TITLE;
	public string DEFENCE_TEAM_SAVE_CONFIRM_TOOLTIP;
	public string ATTACK_SUCCESS_ICON;
	public string ATTACK_FAIL_ICON;
	public string DEFENCE_SUCCESS_ICON;
	public string DEFENCE_FAIL_ICON;
	public string REVENGE_SUCCESS_ICON;
	public string REVENGE_FAIL_ICON;
	public string TROPHY_RANK_1;
	public string TROPHY_RANK_2;
	public string TROPHY_RANK_3;
	public string ARENA_REVENGE_BUTTON_ICON;
	public string ARENA_ATTACK_BUTTON_ICON;
	public string ARENA_WIN_ICON;
	public string ARENA_LOSE_ICON;
	public string ARENA_RETRY_ICON;
	public string ARENA_ATTACK_TEAM_INFO_ICON;
	public string ARENA_DEFENCE_TEAM_INFO_ICON;
	public string ARENA_TOWER_FIRE_GAGE;
	public string ARENA_TOWER_WATER_GAGE;
	public string ARENA_TOWER_NATURE_GAGE;
	public string HERO_LEVEL_LIMIT;
	public string DEFENCE_TEAM_SAVE_TITLE;
	public string DEFENCE_TEAM_SAVE_TOOLTIP;
	public string BATTLE_HISTORY_BLANK_TOOLTIP;
	public string NO_GUILD_TOOLTIP;
	public string SPECIFIC_RANK_TOOLTIP;
	public string SPECIFIC_RANK_OVER_TOOLTIP;
	public string RANK_CALCULATION_TOOLTIP;
	public string ARENA_TOWER_LEVELUP_CANCEL_TITLE;
	public string ARENA_TOWER_LEVELUP_CANCEL_TOOLTIP;
}
