/*
 * Key, a list of mission data strings and a mileage mission ID string.
 */
using UnityEngine;

using System.Collections.Generic;

public struct stGuideMissionData
{
	public string m_strKey;
	public List<string> m_listMissionData;
	public string m_strMileageMissionId;
}
