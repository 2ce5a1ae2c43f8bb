/*
 * Matches instance-ready announcements from the lobby to waiting requests. WaitForServerReady
 * registers a request keyed by instance ID; the InstanceReady RPC finds it and completes it with
 * the sender's peer and game end point.
 */
using System;
using System.Net;
using UnityEngine;
using uLink;
using uLobby;

public class WaitForServerManager : RequestManagerBase
{
    //////////////////////////////////////////////////////////////////////////
    // Unity

    void Awake()
    {
        // Registers with the lobby so its RPCs are delivered here.
        Lobby.AddListener(this);
    }

    //////////////////////////////////////////////////////////////////////////
    // 멤버 함수

    public WaitForServerRequest WaitForServerReady(string instanceID)
    {
        WaitForServerRequest request = new WaitForServerRequest(this, instanceID);
        AddRequest(request);

        return request;
    }

    //////////////////////////////////////////////////////////////////////////
    // RPC 함수

    [RPC]
    void InstanceReady(string strInstanceID, int gameServerPort, LobbyMessageInfo info)
    {
        // An ID with no pending request throws.
        WaitForServerRequest request = (WaitForServerRequest)FindRequest(r => ((WaitForServerRequest)r).INSTANCE_ID == strInstanceID);
        if (request == null)
            throw new Exception("Unable InstanceID");

        // The address comes from the sending peer, and the port is the one it reported.
        IPEndPoint instanceEndPoint = new IPEndPoint(info.sender.endpoint.ipAddress, gameServerPort);
        request.MakeDone(info.sender, instanceEndPoint);
    }
}
