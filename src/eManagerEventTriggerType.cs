/*
 * Holds a single trigger kind, COMPLETE, explicitly 0 and so the default.
 */
using UnityEngine;

public enum eManagerEventTriggerType
{
	COMPLETE = 0,
}
