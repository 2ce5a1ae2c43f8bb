/// <summary>
/// What an item template's PostType makes of a mailbox entry, numbered as ePostBoxModeType: a plain
/// item, a box that draws its reward (lottery), or a box that summons (booster).
/// </summary>
public enum ePostBoxType
{
	ITEM_Normal = 0,
	ITEM_PosyBox = 1,
	ITEM_SummonBox = 2,
}
