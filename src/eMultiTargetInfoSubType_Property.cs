/*
 * Target groups numbered so that ally groups use 0 to 4 and enemy groups use 10 to 13; the tens
 * digit tells the side.
 */
using UnityEngine;
using System;


/// <summary>
/// eMultiTargetInfoSubType_Property enum
/// </summary>
[Serializable]
public enum eMultiTargetInfoSubType_Property
{
    Ally_All = 0,
    Ally_MainCharacter = 1,
    Ally_MasterSelf = 2,
    Ally_OtherMaster = 3,
    Ally_MasterAll = 4,

    Enemy_All = 10,
    Enemy_Boss = 11,
    Enemy_Elite = 12,
    Enemy_Normal = 13
}
