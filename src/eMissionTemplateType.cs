/*
 * Mission template categories start at 1, so none of them has the value 0 that an unset field of
 * this type would hold.
 */
using UnityEngine;

public enum eMissionTemplateType
{
    E_MISSION_TEMPLATE_TYPE_ITEM = 1,
    E_MISSION_TEMPLATE_TYPE_CHARACTER = 2,
    E_MISSION_TEMPLATE_TYPE_STAGE = 3,
    E_MISSION_TEMPLATE_TYPE_ETC = 4,
    E_MISSION_TEMPLATE_TYPE_GACHA = 5,
    E_MISSION_TEMPLATE_TYPE_MONSTER = 6,
    E_MISSION_TEMPLATE_TYPE_MISSION = 7,
    E_MISSION_TEMPLATE_TYPE_SHOP = 8,
}
