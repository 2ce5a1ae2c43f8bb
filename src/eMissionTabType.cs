/*
 * Mission tabs numbered 0 to 4; E_MISSION_TAB_COUNT is 5, the number of tabs before it.
 */
using UnityEngine;

public enum eMissionTabType
{
    E_MISSION_TAB_DAILY,
    E_MISSION_TAB_WEEK,
    E_MISSION_TAB_QUEST,
    E_MISSION_TAB_ACHIEVEMENT,
    E_MISSION_TAB_EVENT,

    E_MISSION_TAB_COUNT
}
