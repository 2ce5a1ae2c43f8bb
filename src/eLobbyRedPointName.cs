/*
 * Six red point names numbered 0 to 5; Count equals 6, their number.
 */
using UnityEngine;

public enum eLobbyRedPointName
{
    MissionRedPoint,
    MasterRedPoint,
    MainSkillRedPoint,
    GachaShopRedPoint,
    HeroEquipRedPoint,
    FriendRecvRequestRedPoint,

    Count,
}
