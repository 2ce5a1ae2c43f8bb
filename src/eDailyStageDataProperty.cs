/// <summary>
/// Five implicit keys, GRADE 0 to STAGE_DETAIL_INFO 4, for daily stage data.
/// </summary>
public enum eDailyStageDataProperty
{
	GRADE,
	EPISODE,
	OR_CONDITION,
	EPISODE_DETAIL_INFO,
	STAGE_DETAIL_INFO,
}
