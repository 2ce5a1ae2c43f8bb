/// <summary>
/// Twenty-seven manager kinds numbered zero to twenty-six with no gaps, so each value matches its
/// declaration position; NONE holds the default zero.
/// </summary>
public enum eInstanceManagerType
{
	NONE = 0,
	ITEM = 1,
	CHARACTER = 2,
	CHARACTER_SKILL = 3,
	CHARACTER_SKILL_TREE = 4,
	POST = 5,
	CAMP = 6,
	SHOP = 7,
	EXPLORE = 8,
	STAGE = 9,
	MISSION = 10,
	SCORE = 11,
	ARENA = 12,
	ARENA_HISTORY = 13,
	LOGIN_REWARD = 14,
	GAME_FRIEND = 15,
	WORLD_BOSS = 16,
	GUILD = 17,
	DESTINY = 18,
	DISPOSABLE_ITEM = 19,
	OPERATE = 20,
	BOOSTER = 21,
	EMERGENCE_RAID = 22,
	WORLD_BOSS_INFO = 23,
	GAME_EVENT = 24,
	BILLING = 25,
	TIME_MANAGEMENT = 26,
}
