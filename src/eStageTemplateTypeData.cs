/// <summary>
/// Stage types start at 1, so zero matches no member and is the default.
/// </summary>
public enum eStageTemplateTypeData
{
	STAGE_TYPE_NORMAL = 1,
	STAGE_TYPE_ATTRIBUTE,
	STAGE_TYPE_WORLD_BOSS,
	STAGE_TYPE_INFINITY,
	STAGE_TYPE_ARENA_PVP,
	STAGE_TYPE_ALL_PVP,
	STAGE_TYPE_EXPLORE,
	STAGE_TYPE_TEMP,
	STAGE_TYPE_GOBLIN,
	STAGE_TYPE_RAID,
	STAGE_TYPE_TUTORIAL,
	STAGE_TYPE_INFINITY_2,
	/// <summary>
	/// Explicitly 15, so 13 and 14 stay unassigned and later members count on from here.
	/// </summary>
	STAGE_TYPE_EMERGENCE_RAID = 15,
	STAGE_TYPE_GUILD_SHRINE,
	STAGE_TYPE_GUILD_DONATION,
	STAGE_TYPE_EVENT_ONLINE,
	/// <summary>
	/// COUNT is 19, one past the highest value, not the number of stage types, which is 16.
	/// </summary>
	STAGE_TYPE_COUNT
}
