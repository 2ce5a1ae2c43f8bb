/*
 * Two integers pairing a dynamic key with an ability index.
 */
using UnityEngine;

public struct stDynamicAbilityInfo
{
	public int nDynamicKey;
	public int nAbilityIndex;
}
