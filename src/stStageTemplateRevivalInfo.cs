/*
 * Stage template type paired with a revival key string.
 */
using UnityEngine;

public struct stStageTemplateRevivalInfo
{
	public eStageTemplateTypeData typeData;

	public string RevivalKey;
}
