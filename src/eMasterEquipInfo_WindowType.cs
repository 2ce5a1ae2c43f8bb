/*
 * NONE is explicitly 0; WEAPON, ARMOR, ACC, SPECIAL and MATERIAL follow as 1 to 5.
 */
using UnityEngine;

public enum eMasterEquipInfo_WindowType
{
    E_MASTER_EQUIP_TYPE_NONE	= 0,
    E_MASTER_EQUIP_TYPE_WEAPON	,
    E_MASTER_EQUIP_TYPE_ARMOR	,
    E_MASTER_EQUIP_TYPE_ACC		,
    E_MASTER_EQUIP_TYPE_SPECIAL	,
    E_MASTER_EQUIP_TYPE_MATERIAL,
}
