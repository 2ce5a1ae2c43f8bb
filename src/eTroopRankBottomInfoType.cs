/// <summary>
/// Five bottom-info modes: part and EX progress, plus normal, rank-up and EX enhance.
/// </summary>
public enum eTroopRankBottomInfoType
{
	PART_PROGRESS,
	ENHANCE_NORMAL,
	ENHANCE_RANKUP,
	EX_PROGRESS,
	EX_ENHANCE
}
