/*
 * Serializable pair of a skill ID string and a skill level.
 */
using UnityEngine;


[System.Serializable]
public struct stItemSkillData
{
	[SerializeField]
	public string SKILL_ID;
	[SerializeField]
	public int SKILL_LEVEL;
}
