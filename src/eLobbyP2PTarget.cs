/*
 * Two P2P targets: MASTER_LOBBY is 0, the default value, and LOBBY is 1.
 */
using UnityEngine;

public enum eLobbyP2PTarget
{
    MASTER_LOBBY,
    LOBBY
}
