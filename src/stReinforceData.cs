/*
 * Standard reinforce, probability, required item dictionary and ability integer list.
 */
using UnityEngine;
using System.Collections.Generic;

public struct stReinforceData
{
	public int				nStandardReinforce;
	public float			fProbability;
	public Dictionary<int, int>		dicRequireItem;
	public List<int>		listAbility;
}
