/*
 * Three season property keys, implicitly numbered 0, 1 and 2.
 */
using UnityEngine;

public enum eWorldBossSeasonInfoProperty
{
	WORLDBOSS_GRADE,
	EPISODE_ID,
	PROPERTY,
}
