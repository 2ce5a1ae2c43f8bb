/*
 * Internal enum with three values numbered 0, 1 and 2.
 */
using UnityEngine;

internal enum rouletteIndex
{
	a,b,c
}
