/*
 * Three frozen states in order: e_FREE 0, e_MELT 1, e_FROZEN 2.
 */
using UnityEngine;

public enum eFrozenMode
{
	e_FREE,
	e_MELT,
	e_FROZEN
}
