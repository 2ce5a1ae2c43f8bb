/*
 * Relays a JSON packet of a given TCP message type to a connected player identified by player ID.
 * The ID is resolved to a network peer through ServerUserManager, the peer to its ServerUserInfo,
 * and the packet goes out through that user's SERVER_MANAGER.SendRelayPacket.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

internal class GuildRelayManager : BaseManager<GuildRelayManager>
{
    public GuildRelayManager() { }

    // userKey를 갖는 userPlayeID의 구조 : <UUID>_<PlayerID>
    public void SendGuildMessageToClient( string userUUID, string userPlayerID, eTCP_MessageType messageType, JSONNode packet )
    {
        // Both parts of the key must be present, although only userPlayerID is used for the
        // lookup.
        if ( string.IsNullOrEmpty( userUUID ) || string.IsNullOrEmpty( userPlayerID ) )
        {
            return;
        }

        uLink.NetworkPlayer networkPlayer;
        // A player who is not connected, or whose peer has no user info, gets nothing, and no
        // error is reported.
        if ( BaseManager<ServerUserManager>.Instance.GetUserPeerByPlayerId( userPlayerID, out networkPlayer ) )
        {
            ServerUserInfo userInfo = BaseManager<ServerUserManager>.Instance.GetUser( networkPlayer );
            if ( userInfo == null )
            {
                return;
            }
            userInfo.SERVER_MANAGER.SendRelayPacket( messageType, packet );
        }
    }

    // 길드 메시지는 각자 문파 마스터가 서버에서 길드 메시지를 받을 때 해당 메시지를 문파원 모두가 받을 수 있게 동일한 패킷을 전송해줌
    public void SendGuildMessageToAllMember( string strPlayerID, string strGuildName, eTCP_MessageType messageType, JSONNode packet )
    {
        List<string> listPlayerID = null;

        if ( listPlayerID != null )
        {            
            foreach( string strPlayerKey in listPlayerID )
            {
                uLink.NetworkPlayer networkPlayer;
                if ( BaseManager<ServerUserManager>.Instance.GetUserPeerByPlayerId( strPlayerKey, out networkPlayer ) )
                {
                    ServerUserInfo userInfo = BaseManager<ServerUserManager>.Instance.GetUser( networkPlayer );
                    if ( userInfo == null )
                    {
                        continue;
                    }
                    userInfo.SERVER_MANAGER.SendRelayPacket( messageType, packet );
                }
            }
        }
    }
}
