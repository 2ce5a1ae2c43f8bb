/*
 * Integer raid settings: stage timing, discovery limit and cooldown, boss count and maximum level,
 * and fixed first discovery grade, episode and stage.
 */
using UnityEngine;

public struct stEmergenceRaid_TemplateData
{
	public int STAGE_REMAIN_TIME;
	public int STAGE_REOPEN_TIME;
	public int STAGE_DISCOVER_LIMIT;
	public int STAGE_DISCOVER_COOLTIME;
	public int DISCOVERER_ENTRANCE_TIME;
	public int BOSS_COUNT;
	public int BOSS_MAX_LEVEL;
	public int FIXED_FIRST_DISCOVER_GRADE;
	public int FIXED_FIRST_DISCOVER_EPISODE;
	public int FIXED_FIRST_DISCOVER_STAGE;
}
