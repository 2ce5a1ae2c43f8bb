/*
 * Explore mode types, with GATHER explicitly 0 and ADVENTURE following as 1.
 */
using UnityEngine;

public enum eExploreModeType
{
	E_EXPLORE_MODE_TYPE_GATHER = 0,//채집
	E_EXPLORE_MODE_TYPE_ADVENTURE //무쌍
}
