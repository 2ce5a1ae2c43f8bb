/*
 * Tracks the members of one multiplayer room and relays their traffic. Joining adds a user to the
 * member list, to a ready map keyed by UUID and to two per-player packet queues keyed by the
 * network player id as a string; leaving removes all of these. The first member becomes host, and
 * a departing host is replaced by the earliest remaining member. GameStart sends READY to everyone
 * and enables BroadCastData, which sends each member the others' queued packets and then empties
 * the queues. Spawn data, by contrast, is relayed as soon as it is added.
 */
using System.Collections.Generic;
using uLink;
using UnityEngine;
using SimpleJSON;

public class GameRoom
{
	private Dictionary<string, bool> m_dicReady = new Dictionary<string, bool>();
	private JSONObject m_dicPacketData = new JSONObject();
	private JSONObject m_dicPacketSpawnData = new JSONObject();

	public bool KILL_ROOM { get; private set; }

	private StageBaseTemplateData m_StageTemplateData;

	private string m_strRoomID = string.Empty;

	public GameUser HOST_USER { get { return m_hostUser; } }
	private GameUser m_hostUser;

	public string GAME_ROOM_ID { get { return m_strRoomID; } set { m_strRoomID = value; } }

	public StageBaseTemplateData STAGE_TEMPLATE_DATA { get { return m_StageTemplateData; } set { m_StageTemplateData = value; } }

	private bool m_bStartRoom;

	private NetworkViewID m_NetworkViewID;
	
	private List<GameUser> m_listJoinUser = new List<GameUser>();
	public List<GameUser> LIST_JOIN_USER { get { return m_listJoinUser; } }

	public GameUser GetJoinUser(string userUUID)
	{
		for (int i = 0; i < m_listJoinUser.Count; ++i)
		{
			if (m_listJoinUser[i].USER_UUID == userUUID)
			{
				return m_listJoinUser[i];
			}
		}
		return null;
	}

    public void CheckHostUser()
    {
        if (!_IsValidHostUser())
        {
            _ChangeHostUser();
        }
    }

    private bool _IsValidHostUser()
    {
        if (m_hostUser == null)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Duplicates are detected by object reference only. Two GameUser objects with the same UUID
    /// must not both join, because Dictionary.Add on m_dicReady throws on a repeated key.
    /// </summary>
    public void JoinUser(GameUser player)
	{
		if (IsInJoin(player))
			return;

		JSONArray arrDataPlayer = new JSONArray();
		JSONArray arrSpawnPlayer = new JSONArray();

		m_dicPacketData.Add(player.NETWORK_PLAYER.id.ToString(), arrDataPlayer);
		m_dicPacketSpawnData.Add(player.NETWORK_PLAYER.id.ToString(), arrSpawnPlayer);

		m_dicReady.Add(player.USER_UUID, false);

		m_listJoinUser.Add(player);            

        // Only the first arrival becomes host here; later joins leave the host unchanged.
        if (m_listJoinUser.Count == 1)
        {
            _ChangeHostUser();
        }
    }

	/// <summary>
	/// The host is cleared before removal, so the CheckHostUser call below promotes the first
	/// remaining member; with nobody left the host stays null. The remaining members then receive
	/// the updated room info.
	/// </summary>
	public void LeaveUser(GameUser player)
	{
		if (!IsInJoin(player))
			return;

		GameUser user = null;
		for (int i = 0; i < m_listJoinUser.Count; ++i)
		{
			user = m_listJoinUser[i];
			if (user == player)
			{
				if (m_hostUser == user)
				{
					m_hostUser = null;
				}

				m_dicPacketData.Remove(user.NETWORK_PLAYER.id.ToString());
				m_dicReady.Remove(user.USER_UUID);
				m_dicPacketSpawnData.Remove(user.NETWORK_PLAYER.id.ToString());

				m_listJoinUser.Remove(user);
								
				break;
			}
		}

		CheckHostUser();

		SendRoomSearchAll();

	}

	public bool IsEmpty()
	{
		return (m_listJoinUser.Count == 0) ? true : false;
	}

	/// <summary>
	/// An empty room counts as all ready, because there are no entries to reject.
	/// </summary>
	public bool IsAllReady()
	{
		Dictionary<string, bool>.Enumerator isReady = m_dicReady.GetEnumerator();

		while (isReady.MoveNext())
		{
			if (isReady.Current.Value == false)
				return false;
		}

		return true;
	}

	/// <summary>
	/// Players who have not joined are ignored. Readiness is only ever set to true here and lasts
	/// until the player leaves.
	/// </summary>
	public void Ready(GameUser player)
	{		
		if (!IsInJoin(player))
			return;
		
		if (m_dicReady.ContainsKey(player.USER_UUID))
		{
			m_dicReady[player.USER_UUID] = true;
		}
	}

	public void Ready(string userUUID)
	{
		if (!IsInJoin(userUUID))
			return;

		if (m_dicReady.ContainsKey(userUUID))
		{
			m_dicReady[userUUID] = true;
		}
	}

	/// <summary>
	/// Runs once: m_bStartRoom blocks repeat calls and also acts as the switch that lets
	/// BroadCastData send.
	/// </summary>
	public void GameStart()
	{
		if (true == m_bStartRoom)
			return;

		for (int i = 0; i < m_listJoinUser.Count; ++i)
		{
			GameUser player = m_listJoinUser[i];

			ServerBaseManager<RealServerManager>.Instance.SendMessage(player.NETWORK_PLAYER, "READY");
		}

		m_bStartRoom = true;
	}

	public bool IsInJoin(GameUser player)
	{
		GameUser user = null;
		for (int i = 0; i < m_listJoinUser.Count; ++i)
		{
			user = m_listJoinUser[i];
			if (user == player)
				return true;
		}

		return false;
	}

	public bool IsInJoin(string userUUID)
	{
		GameUser user = null;
		for (int i = 0; i < m_listJoinUser.Count; ++i)
		{
			user = m_listJoinUser[i];
			if (user.USER_UUID == userUUID)
				return true;
		}

		return false;
	}	
	
	public void KillRoom()
	{
		KILL_ROOM = true;
	}

	/// <summary>
	/// Picks the first member in join order who is not the current host. For example, members [A,
	/// B] with host A gives B; a null host gives A; a room whose only member is the host keeps that
	/// host.
	/// </summary>
	private void _ChangeHostUser()
	{
		GameUser user = null;
		for (int i = 0; i < m_listJoinUser.Count; ++i)
		{
			user = m_listJoinUser[i];
			if (user != m_hostUser)
			{
				m_hostUser = user;
				break;
			}
		}
	}

	/// <summary>
	/// Nothing is sent before GameStart or with fewer than two members. In those cases the queues
	/// are not cleared either, so packets keep accumulating until a broadcast goes out.
	/// </summary>
	public void BroadCastData() 
	{
        if (false == m_bStartRoom)
            return;

        if (m_listJoinUser.Count <= 1)
            return;

        for (int i = 0; i < m_listJoinUser.Count; ++i)
        {
            bool isExistPacket = false;
            GameUser mainPlayer = m_listJoinUser[i];

            JSONObject dicRootBody = JSONDataStruct.MakeDictionary();

			// Each recipient gets only the other players' non-empty queues, keyed by network id. A
			// recipient whose peers queued nothing gets no message.
			foreach (KeyValuePair<string, JSONNode> item in m_dicPacketData)
			{                
				if (mainPlayer.NETWORK_PLAYER.id.ToString() == item.Key)
					continue;

				if (0 < item.Value.Count)
				{
					dicRootBody.Add(item.Key, item.Value);
					isExistPacket = true;
				}
            }

			if (true == isExistPacket)
			{
				JSONObject rootNode = JSONDataStruct.MakeDictionary();
				rootNode.Add(ePacket_BodyType_Server.ROOM_MANY_SYNC.ToString("F"), dicRootBody);
				ServerBaseManager<RealServerManager>.Instance.SendMessage(mainPlayer.NETWORK_PLAYER, rootNode.ToString());
			}
            
        }

        // Queues are emptied only after every recipient has been sent its message, so all
        // recipients see the same batch of packets.
        foreach (KeyValuePair<string, JSONNode> item in m_dicPacketData)
        {
			JSONArray array = item.Value as JSONArray;
			if (array == null)
				continue;

			array.Clear();
        }
    }

	/// <summary>
	/// Packets from a player who has no queue entry, meaning one who has not joined, are dropped
	/// silently.
	/// </summary>
	public void AddPacketData(GameUser player, JSONObject PacketData)
	{
		if (player == null)
			return;

		if (JSONDataStruct.ContainsKey(m_dicPacketData, player.NETWORK_PLAYER.id.ToString()))
		{
			JSONArray arrPlayerPacket = JSONDataStruct.GetDataObject<JSONArray>(m_dicPacketData, player.NETWORK_PLAYER.id.ToString());
			arrPlayerPacket.Add(PacketData);
		}
	}

	/// <summary>
	/// An unknown UUID yields a null user, which the overload above ignores.
	/// </summary>
	public void AddPacketData(string userUUID, JSONObject PacketData)
	{
		GameUser user = GetJoinUser(userUUID);		
		AddPacketData(user, PacketData);
	}

	/// <summary>
	/// Spawn arrays are not cleared after sending, so each call resends every other player's full
	/// spawn history to each member. A player with no spawn entry causes nothing to be sent.
	/// </summary>
	public void AddSpawnData(GameUser player, string strPacketData)
	{
		JSONArray arrPlayerSpawnPacket = null;
		arrPlayerSpawnPacket = JSONDataStruct.GetDataObject<JSONArray>(m_dicPacketSpawnData, player.NETWORK_PLAYER.id.ToString());

		if (arrPlayerSpawnPacket == null)
			return;

		arrPlayerSpawnPacket.Add(strPacketData);
	

		for (int i = 0; i < m_listJoinUser.Count; ++i)
		{
			bool isExistPacket = false;
			GameUser mainPlayer = m_listJoinUser[i];

			JSONObject dicRootBody = JSONDataStruct.MakeDictionary();

			foreach (KeyValuePair<string, JSONNode> item in m_dicPacketSpawnData)
			{
				if (mainPlayer.NETWORK_PLAYER.id.ToString() == item.Key)
					continue;

				if (0 < item.Value.Count)
				{
					dicRootBody.Add(item.Key, item.Value);
					isExistPacket = true;
				}
			}

			if (true == isExistPacket)
			{
				JSONObject rootNode = JSONDataStruct.MakeDictionary();
				rootNode.Add(ePacket_BodyType_Server.ROOM_MANY_SYNC.ToString(), dicRootBody);
				ServerBaseManager<RealServerManager>.Instance.SendMessage(mainPlayer.NETWORK_PLAYER, rootNode.ToString());
			}
		}
	}

	/// <summary>
	/// Returns null when no stage template is set. Otherwise it returns a ROOM_INFO object holding
	/// the stage ids, the host UUID (empty when there is no host) and each member's dictionary.
	/// </summary>
	public override string ToString()
	{
		if (STAGE_TEMPLATE_DATA == null)
			return null;

		JSONObject dicRootBody = JSONDataStruct.MakeDictionary();
		JSONObject dicDataSet = JSONDataStruct.MakeDictionary();

		dicDataSet.Add("GRADE", STAGE_TEMPLATE_DATA.GRADE_ID);
		dicDataSet.Add("EPISODE", STAGE_TEMPLATE_DATA.EPISODE_ID);
		dicDataSet.Add("STAGE", STAGE_TEMPLATE_DATA.STAGE_ID);

		JSONArray arrUser = new JSONArray();
		for (int i = 0; i < LIST_JOIN_USER.Count; ++i)
		{
			GameUser user = LIST_JOIN_USER[i];			
			arrUser.Add(user.ToDictionary());
		}		
		dicDataSet.Add("HOST", HOST_USER != null ? HOST_USER.USER_UUID : string.Empty);
		dicDataSet.Add("USER", arrUser);

		JSONObject jsonRoot = JSONDataStruct.MakeDictionary();		
		jsonRoot.Add(ePacket_BodyType_Server.ROOM_INFO.ToString("F"), dicDataSet);
		
		string json = jsonRoot.ToString();
		jsonRoot.Dispose();		

		return json;
	}

	/// <summary>
	/// Goes out as a uLink RPC named ROOM_SEARCH to one player, whereas SendRoomSearchAll uses the
	/// server manager's SendMessage.
	/// </summary>
	public void SendRoomSearch(GameUser player)
	{
		uLink.Network.RPC(m_NetworkViewID, "ROOM_SEARCH", player.NETWORK_PLAYER, ToString());
	}

	public void SendRoomSearchAll()
	{
		GameUser user = null;
		// Serialized once and reused for every member.
		string userInfoData = ToString();
		for (int i = 0; i < LIST_JOIN_USER.Count; ++i)
		{
			user = LIST_JOIN_USER[i];
			ServerBaseManager<RealServerManager>.Instance.SendMessage(user.NETWORK_PLAYER, userInfoData);
		}
	}
}
