/*
 * Three side menu red point names, numbered 0 to 2 in declared order.
 */
using UnityEngine;

public enum eLobbySideMenuRedPointName
{
    GuideMission,
    LobbyLeftSideMenu,
    AttendanceSideMenu
}
