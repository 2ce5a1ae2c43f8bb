/*
 * Tracks a request waiting for an instance server with a given ID. MakeDone stores the lobby peer
 * and the server endpoint for later readers.
 */
using System.Net;
using uLobby;
using UnityEngine;

public class WaitForServerRequest : RequestBase
{
	private LobbyPeer m_LobbyPeer;

	private IPEndPoint m_InstanceEndPoint;

	public string INSTANCE_ID
	{
		get;
		private set;
	}

	public WaitForServerRequest(RequestManagerBase Owner, string strInstanceID) : base(Owner)
	{
		this.INSTANCE_ID = strInstanceID;
	}

	public void MakeDone(LobbyPeer lobbyPeer, IPEndPoint instanceEndPoint)
	{
		// Marks the request as done before storing the peer and endpoint.
		this.MakeDoneBase();
		this.m_LobbyPeer = lobbyPeer;
		this.m_InstanceEndPoint = instanceEndPoint;
	}

	public LobbyPeer GetLobbyPeer()
	{
		return this.m_LobbyPeer;
	}

	public IPEndPoint GetInstanceServerEndPoint()
	{
		// Asserts that the request is done, so this must be read only after MakeDone. GetLobbyPeer
		// has no such check.
		base.AssertDone();
		return this.m_InstanceEndPoint;
	}

	protected override string MembersToString()
	{
		return StringUtils.Append(new string[]
		{
			"InstanceID : ",
			this.INSTANCE_ID
		});
	}
}
