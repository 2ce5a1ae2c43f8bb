/*
 * Nullable skill effect entries with an invoke type and invoke time.
 */
using UnityEngine;
using System.Collections.Generic;

public struct stEffectArray
{
    public List<stSkillEffectData?> EffectData;
    public eSkillEffectIvokeType InvokeType;
	public float InvokeTime;
}
