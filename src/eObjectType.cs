/*
 * Object kinds begin with E_OBJECT_TYPE_NONE at 0. The rest take implicit values from 1 upward, so
 * adding a member in the middle shifts every value after it.
 */
using UnityEngine;

/// <summary>
/// 오브젝트의 종류
/// </summary>
public enum eObjectType
{
    E_OBJECT_TYPE_NONE = 0,

    E_OBJECT_TYPE_HA_OBJECT,
    E_OBJECT_TYPE_CHARACTER,
    E_OBJECT_TYPE_AI,
    E_OBJECT_TYPE_ITEM,
    E_OBJECT_TYPE_SKILL,

    E_OBJECT_TYPE_BACK_OBJECT,
    E_OBJECT_TYPE_EFFECT,
    E_OBJECT_TYPE_MISSILE,
    E_OBJECT_TYPE_MANAGER,
    E_OBJECT_TYPE_SWAP,
    E_OBJECT_TYPE_BOARD,
    E_OBJECT_TYPE_TRIGGER,
    E_OBJECT_TYPE_MINI,
}
