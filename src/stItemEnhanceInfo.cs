/*
 * Grade, ability type and increase factor string lists, and gold cost.
 */
using UnityEngine;
using System.Collections.Generic;

public struct stItemEnhanceInfo
{
	public int m_Grade;
	public List<string> m_listAbilityType;
	public List<string> m_listIncreaseFactor;
	public int m_Require_Gold;
}
