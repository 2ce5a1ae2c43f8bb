/// <summary>
/// Four implicit keys, NAME 0 to TOOLTIP_2 3, for stage detail info.
/// </summary>
public enum eDailyStageDetailInfoProperty
{
	NAME,
	LEVEL_LIMIT,
	TOOLTIP_1,
	TOOLTIP_2,
}
