/*
 * Tree index string plus item and skill lists, null by default.
 */
using UnityEngine;

using System.Collections.Generic;

public struct stBattleTutorialMainInfo
{
	public string m_strTreeIndex;
	public List<int> m_listItem;
	public List<int> m_listSkill;
}
