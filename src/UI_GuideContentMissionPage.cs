/*
 * Guide mission page that lists the missions of the content guide type.
 */
using UnityEngine;

public class UI_GuideContentMissionPage : BaseGuideMissionPage
{
	public override eGuideMissionType GetMissionType()
	{
		return eGuideMissionType.GUIDE_MISSION_CONTENT;
	}
}
