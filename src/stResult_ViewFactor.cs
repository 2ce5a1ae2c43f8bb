/*
 * Integer totals: damage dealt and received, heals, skill, normal and drain amounts, and critical
 * count.
 */
using UnityEngine;

public struct stResult_ViewFactor
{
	public int TotalDamage;
	public int TotalHeal;
	public int TotalReceivedDamage;
	public int TotalReceivedHeal;
    public int TotalSkillDamage;
    public int TotalNormalDamage;
    public int TotalDrainHeal;
    public int nTotalCriticalCount;
}
