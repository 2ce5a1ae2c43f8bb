/*
 * Sixteen fields of a mission record, each pinned to an explicit index from 0 to 15 so the
 * numbering stays fixed even if members are reordered.
 */
using UnityEngine;

// web 'quest_data' table

[System.Serializable]
public enum eMissionDataType
{
    LEVEL = 0,
    SUCCESSION_TYPE = 1,
    MISSION_TEMPLATE_ID = 2,
    PACKAGE_ID = 3,
    PACKAGE_COUNT = 4,
    TITLE = 5,
    TOOLTIP = 6,
    REWARD_TITLE = 7,
    REWARD_DESC = 8,
    ICON_NAME = 9,
    COUNT_TYPE = 10,
    SORT_ORDER = 11,
    OPEN_CONDITION = 12,
    VIEW_TREEINDEX = 13,
    SHORTCUT_ID = 14,
    GOOGLE_ACHIEVE_ID = 15
}
