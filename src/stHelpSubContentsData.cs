/*
 * Help entry: key, texture name, title and a list of tooltip strings.
 */
using UnityEngine;
using System.Collections.Generic;

public struct stHelpSubContentsData
{
	public string strKey;
	public string strTextureName;
	public string strToolTie_Title;
	public List<string> listToolTip;
}
