/*
 * Key plus shop template ID and popup template ID strings.
 */
using UnityEngine;

public struct stMainPackageTemplateData
{
	public string strKey;
	public string Shop_TemplateID;
	public string UI_PopupTemplateID;
}
