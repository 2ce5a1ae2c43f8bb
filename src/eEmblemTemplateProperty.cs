/*
 * Emblem template property indices, numbered 0 to 2 in declared order.
 */
using UnityEngine;

public enum eEmblemTemplateProperty
{
	EMBLEM_ID = 0,
	DATA_TYPE,
	ICON_NAME,
}
