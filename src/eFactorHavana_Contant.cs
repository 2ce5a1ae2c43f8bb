/*
 * Single-member enum whose only value, GAUGE, is 0.
 */
using UnityEngine;

public enum eFactorHavana_Contant
{
	GAUGE,
}
