/*
 * Tree index, description and image strings, icon names, three integer set lists, initial skill
 * points and initial skill IDs.
 */
using UnityEngine;

using System.Collections.Generic;

public struct stCharacterCreateData
{
	public int TREE_INDEX;
	public string CLASS_DESCRIPTION;
	public string DIALOGUE_DESCRIPTION;
	public string DESCRIPTION;
	public string STAT_IMAGE;
	public List<string> LIST_ITEM_ICON;
	public List<int> LIST_SET_1;
	public List<int> LIST_SET_2;
	public List<int> LIST_SET_3;
	public int INIT_SKILLPOINT;
	public List<int> LIST_INIT_SKILLID;
}
