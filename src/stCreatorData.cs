/*
 * Tree index, description, skill and graph icon strings, an m_nNotMake integer, and two integer
 * item set lists.
 */
using UnityEngine;

using System.Collections.Generic;

public struct stCreatorData {
	public int m_nTreeIndex;
	public string m_Description;
	public string m_DetailDescription;
	public string m_AttackDescription;
	public string m_Skill_1_Description;
	public string m_Skill_2_Description;
	public string m_GraphIcon;
	public int m_nNotMake;
	public List<int> m_listItemSet_1;
	public List<int> m_listItemSet_2;
}
