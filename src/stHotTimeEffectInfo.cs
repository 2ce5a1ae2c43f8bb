/*
 * Hot time effect: key, type, effect, stage type list, UI key.
 */
using UnityEngine;
using System.Collections.Generic;

public struct stHotTimeEffectInfo {
	public string Key;
	public int HOT_TIME_TYPE;
	public int HOT_TIME_EFFECT;
	public List<int> HOT_TIME_STAGE_TYPE;
	public int HOT_TIME_UI_KEY;
}
