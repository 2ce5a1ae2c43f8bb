/*
 * Hot time UI entry: integer key, string, icon and contents list.
 */
using UnityEngine;
using System.Collections.Generic;

public struct stHotTime_UIData {
	public int Key;
	public string HOT_TIME_STRING;
	public string HOT_TIME_ICON;
	public List<int> HOT_TIME_CONTENTS;
}
