/*
 * Enhance level, extra enhance, gold, item and experience requirements, and ability strings.
 */
using UnityEngine;
using System.Collections.Generic;

public struct stItemEnhanceData
{
	public int		nEnhance;
	public int		nExEnhance;
	public int		nRequireGoldCost;
	public int		nRequireItem;
	public int		nRequireExp;
	public List<string>	arrayAbility;
}
