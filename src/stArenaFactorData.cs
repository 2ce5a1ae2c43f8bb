/*
 * Arena tuning values: float factors for wins, losses and successive results, a MAX_SUCCESSIVE
 * integer, and integer crystal counts for wins and losses.
 */
using UnityEngine;

public struct stArenaFactorData
{
	public float WIN_LP_FACTOR;
	public float SUCCESSIVE_WIN_LP_FACTOR;
	public float LOSE_LP_FACTOR;
	public float SUCCESSIVE_LOSE_LP_FACTOR;
	public int MAX_SUCCESSIVE;
	public float WIN_ARENA_POINT_FACTOR_A;
	public float WIN_ARENA_POINT_FACTOR_B;
	public float WIN_ARENA_POINT_FACTOR_C;
	public float LOSE_ARENA_POINT_FACTOR;
	public int WIN_ARENA_CRYSTAL;
	public int LOSE_ARENA_CRYSTAL;
}
