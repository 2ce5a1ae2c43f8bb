/*
 * Four integer fields: tree index, level, reinforce and rank values.
 */
using UnityEngine;

public struct stArenaDefenceTowerData
{
	public int TREE_INDEX;
	public int LEVEL;
	public int REINFORCE;
	public int RANK;
}
