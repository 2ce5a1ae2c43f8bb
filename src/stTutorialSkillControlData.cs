/*
 * Serializable pair of a tutorial key and a skill index.
 */
using UnityEngine;

[System.Serializable]
public struct stTutorialSkillControlData
{
	public string TargetTutorialKey;
	public int nSkillIndex;
}
