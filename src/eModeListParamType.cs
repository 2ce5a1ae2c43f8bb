/*
 * Game modes and their deck setting screens used as a mode list parameter; NONE is 0 and so is the
 * default.
 */
using UnityEngine;

public enum eModeListParamType
{
    NONE,

    DAILY_MODE,
    GOBLINE_GOLD_DUNGEON_MODE,
    PVP_MODE,

    INFINITE_MODE,//지하감옥
    INFINITE_2_MODE,//히어로 선발전

    WORLD_BOSS_MODE,
    EMERGENCE_RAID_MODE,

     GOBLINE_GOLD_DUNGEON_DECKSETTING,
    DAILY_DECKSETTING,
    PVP_DECKSETTING,
    WORLD_BOSS_DECKSETTING,

}
