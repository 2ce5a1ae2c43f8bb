/*
 * Attack type value paired with a string label.
 */
using UnityEngine;

public struct sthavanaFactor
{
	public eFactorHavana_AttackType attack_type;

	public string label;
}
