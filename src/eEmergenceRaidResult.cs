/*
 * Emergence raid outcomes; None is 0 and the rest follow from 1 upward.
 */
using UnityEngine;

public enum eEmergenceRaidResult
{
	None,
	Successed,
	ClosedRaid,
	InvalidDamage,
	InvalidRaid
}
