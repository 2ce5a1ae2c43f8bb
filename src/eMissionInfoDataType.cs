/*
 * Sixteen fields of a mission info record, indexed 0 to 15. They cover reset timing, repeat rules,
 * static and dynamic mission data, quick clear messages and creation conditions.
 */
using UnityEngine;
// web mission info data table

public enum eMissionInfoDataType
{

    INFO_TYPE = 0,
    MAX_COUNT = 1,
    INIT_TIME_HOUR = 2,
    INIT_TIME_MIN = 3,
    MDAY = 4,
    WDAY = 5,
    CHECK_REPEAT = 6,
    MAX_CLEAR_PACKAGE = 7,
    STATIC_MISSION_DATA = 8,
    DYNAMIC_MISSION_DATA = 9,
    CLEAR_QUICK_MESSAGE_USE = 10,
    CLEAR_QUICK_MESSAGE_SHORTCUT = 11,
    CLEAR_QUICK_MESSAGE = 12,
    PACKAGE_MISSION_UI_KEY = 13,
    CREATE_CONDITION = 14,
    IS_FREE_MISSION = 15
}
