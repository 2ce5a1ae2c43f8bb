/*
 * Guide mission page that lists the missions of the failure guide type.
 */
using UnityEngine;

public class UI_GuideFailureMissionPage : BaseGuideMissionPage
{
	public override eGuideMissionType GetMissionType()
	{
		return eGuideMissionType.GUIDE_MISSION_FAILURE;
	}
}
