/*
 * HP and damage weights stored for each stage template type.
 */
using UnityEngine;

public struct stStageStatWeightInfo
{
	public eStageTemplateTypeData typeData;
	public float HPWeight;
	public float StageDamageWeight;
}
