/*
 * Movement methods: NAV_MESH_TYPE is 0 and so is the default, and APEX_TYPE is 1.
 */
using UnityEngine;

public enum eMovingType
{
    NAV_MESH_TYPE = 0,
    APEX_TYPE,
}
