/*
 * Server connection kinds numbered 0 to 4; E_NETWORK_CONNECT_MAX is 5, one past the last real
 * kind.
 */
using System;

[Serializable]
public enum eNetworkConnectType
{
    E_NETWORK_CONNECT_NONE = 0,
    E_NETWORK_CONNECT_LOBBY_SERVER,
    E_NETWORK_CONNECT_GAME_SERVER,
    E_NETWORK_CONNECT_COMBAT_SERVER,
    E_NETWORK_CONNECT_CHATTING_SERVER,
    E_NETWORK_CONNECT_MAX
}
