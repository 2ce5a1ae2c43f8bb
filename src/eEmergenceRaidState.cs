/*
 * Emergence raid states numbered 0 to 5 in declared order, NONE first and END last.
 */
using UnityEngine;

public enum eEmergenceRaidState
{
	EMERGENCE_RAID_STATE_NONE,
	EMERGENCE_RAID_STATE_REGISTGER,
	EMERGENCE_RAID_STATE_REST_HP,
	EMERGENCE_RAID_STATE_CLEAR,
	EMERGENCE_RAID_STATE_TIMEOVER,
	EMERGENCE_RAID_STATE_END,
}
