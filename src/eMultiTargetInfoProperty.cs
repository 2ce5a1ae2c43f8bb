/*
 * Column indices 0 to 6 of a multi target info record, set explicitly so stored data keeps
 * matching them.
 */
using UnityEngine;
using System;

/// <summary>
/// eMultiTargetInfoProperty enum
/// </summary>
[Serializable]
public enum eMultiTargetInfoProperty
{
    TYPE = 0,
    SUB_TYPE = 1,
    ORDER = 2,
    STAT_TYPE = 3,
    SORT_BY = 4,
    STATE = 5,
    SOLDIER_TYPE = 6,
}
