/*
 * Declares the guide mission categories, red-point names and mission property kinds; Count is 3,
 * the number of categories before it.
 */
using UnityEngine;

public enum eGuideMissionType
{
    GUIDE_MISSION_MAIN,
    GUIDE_MISSION_CONTENT,
    GUIDE_MISSION_FAILURE,
    Count,
}

public enum eGuideMissionRedPointName
{
    Revolution,
    Expedition,
    Unsuccessful,
    Revolution_Mileage_1,
    Revolution_Mileage_2,
    Revolution_Mileage_3
}

public enum eGuideMissionProperty
{
    MISSION_DATA,
    MILEAGE_MISSION
}
