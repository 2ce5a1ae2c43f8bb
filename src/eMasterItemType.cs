/*
 * Four restriction values numbered explicitly 1 to 4, so no member has value 0.
 */
using UnityEngine;

public enum eMasterItemType
{
    MASTER_EQUIP_RESTRICTION_1 = 1,
    MASTER_EQUIP_RESTRICTION_2 = 2,
    MASTER_EQUIP_RESTRICTION_3 = 3,
    MASTER_EQUIP_RESTRICTION_4 = 4,
}
