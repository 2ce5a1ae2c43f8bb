/*
 * Stage type paired with a boolean ShareType value.
 */
using UnityEngine;

public struct  stStageShareData
{
	public eStageTemplateTypeData StageType;
	public bool ShareType;
}
