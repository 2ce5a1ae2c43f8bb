/// <summary>
/// Ten effect kinds numbered zero to nine, with NONE as the default zero.
/// </summary>
public enum eHotTimeEffectType
{
	NONE = 0,
	EXP = 1,
	ITEM_COUNT = 2,
	ACTION_POINT = 3,
	GOLD = 4,
	TINY_BUBBLE_COUNT = 5,
	TINY_BUBBLE_SINGLE = 6,
	DROP_COIN = 7,
	NORMAL_BUBBLE = 8,
	REWARD_STAGE_RANK_EXP = 9,
}
