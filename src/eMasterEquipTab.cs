/*
 * Five tabs numbered 0 to 4; TAB_MAX equals 5, their count.
 */
using UnityEngine;

public enum eMasterEquipTab
{
    TAB_WEAPON = 0,
    TAB_ARMOR,
    TAB_ACC,
    TAB_SPECIAL,
    TAB_MATERIAL,
    TAB_MAX,
}
