/*
 * Tracks running instance servers per zone and hands out player slots. ServerInstance holds one
 * instance's zone ID, process, lobby peer, end point and player counts. InstanceCollection keeps
 * them in a list, adds one per started process and removes them by process id. TryGetInstance
 * reserves a slot in the first matching instance that is not full.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;

using uLobby;
using uZone;

public class ServerInstance
{
    public ServerInstance(string strZoneID,
                            InstanceProcess instanceProcess, 
                            LobbyPeer lobbyPeer,
                            IPEndPoint InstanceServerEndPoint,
                            int nPlayerMaxCount)
    {
        ZONE_ID = strZoneID;
        INSTANCE_PROCESS = instanceProcess;
        LOBBY_PEER = lobbyPeer;
        INSTANCE_SERVER_END_POINT = InstanceServerEndPoint;
        PLAYER_MAX = nPlayerMaxCount;
        // New instances start with no reserved slots; only TryGetInstance raises PLAYER_COUNT.
        PLAYER_COUNT = 0;
    }

    public string ZONE_ID
    {
        get;
        private set;
    }

    public InstanceProcess INSTANCE_PROCESS
    {
        get;
        private set;
    }

    public LobbyPeer LOBBY_PEER
    {
        get;
        private set;
    }

    public IPEndPoint INSTANCE_SERVER_END_POINT
    {
        get;
        private set;
    }

    public int PLAYER_MAX
    {
        get;
        private set;
    }

    public int PLAYER_COUNT
    {
        get;
        set;
    }

    public override string ToString()
    {
        // The printed form is just the zone ID.
        return StringUtils.Append(ZONE_ID);
    }
}

public class InstanceCollection : IEnumerable<ServerInstance>
{
    private readonly List<ServerInstance> m_listServerInstance = new List<ServerInstance>();

    public InstanceCollection()
    {
    }

    /// <summary>
    /// Scans in insertion order and returns the first instance whose ZONE_ID matches and whose
    /// count is below PLAYER_MAX. It increments that count, so each true result reserves one slot.
    /// </summary>
    public bool TryGetInstance(string strZoneID, out ServerInstance serverInstance)
    {
        ServerInstance instance = null;
        for (int i = 0; i < m_listServerInstance.Count; ++i)
        {
            instance = m_listServerInstance[i];
            if (instance.ZONE_ID == strZoneID)
            {
                // A full instance is skipped rather than ending the search; with PLAYER_MAX 5000
                // and PLAYER_COUNT 5000 the loop moves on to the next instance of the same zone.
                if (instance.PLAYER_COUNT >= instance.PLAYER_MAX)
                    continue;

                ++instance.PLAYER_COUNT;

                serverInstance = instance;
                return true;
            }
        }

        serverInstance = null;
        return false;
    }

    public void AddInstance(InstanceProcess instanceProcess, string strZoneID, int nPlayerCountMax, LobbyPeer lobbyPeer, IPEndPoint instanceServerEndPoint)
    {
        ServerInstance instance = new ServerInstance(strZoneID, instanceProcess, lobbyPeer, instanceServerEndPoint, nPlayerCountMax);
        m_listServerInstance.Add(instance);
    }

    public void RemoveInstance(InstanceProcess instanceProcess)
    {
        // Removes every entry whose process id equals the given one, so duplicate registrations of
        // one process all go.
        m_listServerInstance.RemoveAll(i => i.INSTANCE_PROCESS.id == instanceProcess.id);
    }

    IEnumerator<ServerInstance> IEnumerable<ServerInstance>.GetEnumerator()
    {
        return m_listServerInstance.GetEnumerator();
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return ((IEnumerable<ServerInstance>)this).GetEnumerator();
    }
}
