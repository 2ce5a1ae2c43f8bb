/*
 * Holds one game server's mode, its ServerInfo and its connection counts, with null-safe getters
 * for the peer, host and port, plus Clear and CopyTo.
 */
using UnityEngine;
using uLobby;
using System.ComponentModel;

public class ServerInfoData
{
    /// <summary>
    /// DefaultValue is metadata only and does not set these properties; Clear assigns the same
    /// values.
    /// </summary>
    [DefaultValue( eGameMode.E_GAME_MODE_NONE )]
    public eGameMode Mode{ get; set; }
    [DefaultValue( null )]
    public ServerInfo Server{ get; set; }
    [DefaultValue( 0 )]
    public int MaxConnection{ get; set; }
    [DefaultValue( 0 )]
    public int CurrentConnection{ get; set; }

    public LobbyPeer Peer
    {
        get
        {
            // Without a Server, Peer is null, Host is empty and Port is 0.
            if(null == Server)
            {
                return null;
            }

            return Server.peer;
        }
    }

    public string Host
    {
        get
        {
            if ( null == Server )
            {
                return string.Empty;
            }

            return Server.host;
        }
    }

    public int Port
    {
        get
        {
            if ( null == Server )
            {
                return 0;
            }

            return Server.port;
        }
    }

    public int AvailableConnection
    {
        // For example, MaxConnection 100 and CurrentConnection 40 give 60. The result is negative
        // if the current count goes above the max.
        get { return MaxConnection - CurrentConnection; }
    }

    public bool AlertConnection
    {
        get { return false; }
    }

    public void Clear()
    {
        Mode = eGameMode.E_GAME_MODE_NONE;
        Server = null;
        MaxConnection = 0;
        CurrentConnection = 0;
    }

    /// <summary>
    /// Copies all four properties onto the target, and does nothing if the target is null.
    /// </summary>
    public void CopyTo( ServerInfoData serverInfoData )
    {
        if ( null == serverInfoData )
        {
            return;
        }

        serverInfoData.Mode = Mode;
        serverInfoData.Server = Server;
        serverInfoData.MaxConnection = MaxConnection;
        serverInfoData.CurrentConnection = CurrentConnection;
    }

}
