/*
 * Serializable pairing of an int state with a list of UI objects.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public struct stCombatUIData
{
	[SerializeField]
	public int nState;
	[SerializeField]
	public List<GameObject>		ListUIObject;
}
