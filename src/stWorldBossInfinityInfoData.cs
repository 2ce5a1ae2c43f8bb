/*
 * World boss grade paired with its grade tooltip string.
 */
using UnityEngine;

public struct stWorldBossInfinityInfoData
{
	public int WORLD_BOSS_GRADE;
	public string GRADE_TOOLTIP;
}
