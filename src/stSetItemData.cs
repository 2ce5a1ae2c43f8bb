/*
 * Set item entry: template type, invoke count, ability strings, and set icon, string and name.
 */
using UnityEngine;
using System.Collections.Generic;

public struct stSetItemData
{
	public eSetItemTemplateType		m_eSetItemTemplateType;
	public int							nInvokeCount;
	public List<string>			arrayAbility;
	public string				strSet_Icon;
	public string				strSet_String;
	public string				strSet_Name;
}
