/*
 * Runs the friend and emergence-raid request handlers for one process: each handler runs its
 * request against the friend manager or EmergenceInstanceManager, packs the outcome into a JSON
 * string and hands it to a FriendServerMessage. Peers first connect to a P2P listener opened by
 * Init, which gives each one its own FriendServerMessage on a fresh port, sends that port over RPC
 * and closes the first connection. Those FriendServerMessage objects, keyed by peer, are the reply
 * channels: a handler either answers one of them or, given none, sends to all of them. Two loops
 * repeat every five seconds, one pushing changed friend data and one pushing raid modifier info to
 * every peer. PublicPacketResult works the other way, passing friend and raid changes on to
 * players through Server_GameManager. Handlers need m_FriendManager set first, by Awake outside
 * server mode or by Start once the database is connected.
 */
using uLink;
using System;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// Holds the peer-to-message map, the port counter and the active friend manager that every handler
/// method below shares.
/// </summary>
public class Server_FriendManager : ServerBaseManager<Server_FriendManager>
{
	/// <summary>
	/// Only hands out per-peer ports; it never carries friend or raid replies.
	/// </summary>
	private uLinkNetworkP2P m_firstNetworkP2P = null;
	/// <summary>
	/// Typed as the virtual manager but Start stores a RealFriendManager here in server mode. It
	/// stays null until Awake or Start sets it, and the Send_ handlers use it without a null check.
	/// </summary>
	private VirtualFriendManager m_FriendManager = null;
	/// <summary>
	/// Set only in server mode, where Start waits on its READY flag; raid data itself is read
	/// through EmergenceInstanceManager.
	/// </summary>
	private VirtualEmergenceRaidManager m_EmergenceRaidManager = null;
	/// <summary>
	/// One FriendServerMessage per connected peer; its values are the broadcast targets of
	/// _SendResult when no single reply channel is given.
	/// </summary>
	private Dictionary<NetworkPeer, FriendServerMessage> m_dicFriendServerMessage = new Dictionary<NetworkPeer, FriendServerMessage>();
	/// <summary>
	/// Port counter, pre-incremented for each connecting peer. With an init port of 7000 the
	/// listener takes 7001, the counter starts at 7002, the first peer gets 7003 and the second
	/// 7004; nothing in this class lowers it, so a reconnect takes a new port.
	/// </summary>
	private int p2pRankingPort = ServerInfoManager.GetInitPort(eGameMode.E_GAME_MODE_FRIEND) + 2;

	/// <summary>
	/// Goes true only at the end of the server-mode Start, after both real managers report READY;
	/// outside server mode it stays false.
	/// </summary>
	public bool IsReady { get; private set; }

	/// <summary>
	/// Opens the first listener one above the friend init port and starts both five-second loops.
	/// Outside server mode Awake starts its own _UpdateEmergence, so calling Init there as well
	/// runs that loop twice.
	/// </summary>
	public void Init()
	{
		m_firstNetworkP2P = gameObject.AddComponent<uLinkNetworkP2P>();
		m_firstNetworkP2P.listenPort = ServerInfoManager.GetInitPort(eGameMode.E_GAME_MODE_FRIEND) + 1;

        this.StartCoroutine(_UpdateChangeData());
        this.StartCoroutine(_UpdateEmergence());
	}

    /// <summary>
    /// Each pass takes a fresh enumerator over all raids, lets the instance manager update each
    /// one, and broadcasts any modifier info it builds to every peer as EMERGENCE_BROAD_CASTING.
    /// </summary>
    private IEnumerator _UpdateEmergence()
    {
        while(true)
        {
            var raidInfoEnum = BaseManager<EmergenceInstanceManager>.Instance.GetEmergenceEnumerator();


            while (raidInfoEnum.MoveNext())
            {
                // Raid slots holding null are skipped before UpdateCheck is called.
                if (raidInfoEnum.Current.Value == null)
                    continue;

                BaseManager<EmergenceInstanceManager>.Instance.UpdateCheck(raidInfoEnum.Current.Value);

                JSONObject dicSendMessage = BaseManager<EmergenceInstanceManager>.Instance.MakeModifierInfo(raidInfoEnum.Current.Value);

                // A null modifier object means this raid has nothing to broadcast on this pass.
                if (dicSendMessage == null)
                    continue;

                // Serialised before Dispose, since the object is released right after.
                string sendString = dicSendMessage.ToString();
                dicSendMessage.Dispose();
                // A null serverMessage makes _SendResult send to every peer, with an empty owner
                // nickname.
                _SendResult(eFriendMessageType.EMERGENCE_BROAD_CASTING, null, string.Empty, sendString);
            }

            // Runs once after every raid has been walked, including on passes with no raids.
            BaseManager<EmergenceInstanceManager>.Instance.EndRaidProcess();

            yield return new WaitForSeconds(5.0f);
        }
    }

	/// <summary>
	/// Every five seconds, sends each changed friend instance as its own message: owner data under
	/// its nickname plus a success FRIEND_RESULT, type NONE, to every peer.
	/// </summary>
	private IEnumerator _UpdateChangeData()
	{
		while(true)
		{
			// Still null in server mode until the database connects and Start adds the real
			// manager, so passes before then send nothing.
			if(m_FriendManager != null)
			{
				List<FriendInstanceManager> listChangeInstance = m_FriendManager.GetUpdateData();

				for (int i = 0; i < listChangeInstance.Count; ++i)
				{
					FriendInstanceManager updateManager = listChangeInstance[i];

					if (updateManager == null)
						continue;

                    JSONObject dicResult = JSONDataStruct.MakeDictionary();
                    // No target is passed, so the message holds only the changed owner's entry.
                    _MakeResultMessage(dicResult, updateManager, null);
                    _MakeResult(dicResult, ePacketResult.PACKET_RESULT_SUCCESSED);
					
                    string strResult = dicResult.ToString();
                    dicResult.Dispose();
                    _SendResult(eFriendMessageType.NONE, null, string.Empty, strResult);
				}
				// The returned list is emptied after the pass, so each change is sent once as long
				// as the manager hands back the same list.
				listChangeInstance.Clear();
			}
		    yield return new WaitForSeconds(5.0f);
		}
	}

	void uLink_OnPeerInitialized()
	{
	}

	/// <summary>
	/// First-contact handshake. Builds a new message object for the peer, gives it the next port,
	/// tells the peer that port over RPC with type FRIEND_SERVER_PORT and then closes the peer's
	/// connection to this first listener.
	/// </summary>
	void uLink_OnPeerConnected(NetworkPeer peer)
	{
		int connectedPort = 0;
		FriendServerMessage serverMessage = null;

		// A peer already in the map has its old entry removed first, because Dictionary.Add throws
		// on a duplicate key.
		if (m_dicFriendServerMessage.ContainsKey(peer) == true)
		{
			serverMessage = m_dicFriendServerMessage[peer];
			m_dicFriendServerMessage.Remove(peer);
			// The GameObject it was created on goes too, with the port its receiver listens on.
			DestroyImmediate(serverMessage.gameObject);
		}
		GameObject thisObject = new GameObject();
        // The endpoint string becomes the GameObject name, one object per connected peer.
        thisObject.name = peer.endpoint.ToString();

		serverMessage = FriendServerMessage.Create(thisObject);
		// A null from Create ends the handler with an exception before the peer is stored or a
		// port is taken.
		if (null == serverMessage)
		{
            throw new Exception("MasterLobbyServerMessage is null");
		}
		m_dicFriendServerMessage.Add(peer, serverMessage);

		// Pre-increment, so the reported port is one above the counter's last value.
		connectedPort = ++p2pRankingPort;
		serverMessage.Init(connectedPort);
		
		JSONObject dicResult = JSONDataStruct.MakeDictionary();
		// The reply body is just {"Port": n}.
		dicResult.Add("Port", connectedPort);
		// The RPC is issued before CloseConnection; the owner argument is empty because this
		// message is not tied to a player.
		m_firstNetworkP2P.RPC("ReceivedFriendMessage", peer, string.Empty, eFriendMessageType.FRIEND_SERVER_PORT, dicResult.ToString());

        m_firstNetworkP2P.CloseConnection(peer, true);
	    dicResult.Dispose();
	}

	void Awake()
	{
		// Outside server mode (the virtual client) the friend side runs in the client's process on
		// the in-memory manager, from its first message on, with the raids' loop that Init starts
		// in the servers; the servers load theirs in Start.
		if (HavanaGlobal.SERVER_MODE == false)
		{
			m_FriendManager = gameObject.AddComponent<VirtualFriendManager>();
			StartCoroutine(_UpdateEmergence());
		}
	}

	/// <summary>
	/// Coroutine start. Outside server mode it returns at once; in server mode it waits frame by
	/// frame for the database, adds the real friend and raid managers, then waits for both READY
	/// flags before setting IsReady.
	/// </summary>
	IEnumerator Start()
	{
		if (HavanaGlobal.SERVER_MODE == false)
			yield break;

        while (false == BaseManager<GameDatabaseManager>.Instance.IsConnected)
            yield return null;

        // From here on m_FriendManager is set, but its READY flag may still be false while the
        // handlers can already reach it.
        m_FriendManager = gameObject.AddComponent<RealFriendManager>();
        m_EmergenceRaidManager = gameObject.AddComponent<RealEmergenceRaidManager>();

		while (m_FriendManager.READY == false)
			yield return null;

        while (m_EmergenceRaidManager.READY == false)
            yield return null;

		IsReady = true;
	}

	/// <summary>
	/// A null message gives false; otherwise the flag comes from the MODIFIER_CHECK field.
	/// </summary>
	void _ParseModifierCheck(JSONObject dicMessage, out bool bModifierCheck)
	{
		if (dicMessage == null)
		{
            bModifierCheck = false;
			return;
		}
        
        bModifierCheck = JSONDataStruct.GetDataBool(dicMessage, "MODIFIER_CHECK");
	}

	/// <summary>
	/// A null message gives empty owner and target. The OWNER read here names who the friend
	/// operation is about, while each handler's strOwnerNickName names who the reply is addressed
	/// to.
	/// </summary>
	void _ParseMessage(JSONObject dicMessage, out string strOwner, out string strTarget)
	{
		if (dicMessage == null)
		{
			strOwner = string.Empty;
			strTarget = string.Empty;
			return;
		}

		strOwner = JSONDataStruct.GetDataString(dicMessage, "OWNER");
		strTarget = JSONDataStruct.GetDataString(dicMessage, "TARGET");
	}

	/// <summary>
	/// Writes the recommended nicknames as a JSON array under RECOMMEND.
	/// </summary>
	void _MakeRecommandList(JSONObject dicResult, List<string> listRecommend)
	{
		JSONArray recommendArray = JSONDataStruct.ListToJSON(listRecommend);
		dicResult.Add("RECOMMEND", recommendArray);
	}

	/// <summary>
	/// Each given manager's full data goes in under its own nickname as the key, so the receiver
	/// can update both sides of a friendship from one message.
	/// </summary>
	void _MakeResultMessage(JSONObject dicResult, FriendInstanceManager ownerManager, FriendInstanceManager targetManager)
	{
		if (dicResult == null)
			return;

        if(ownerManager != null)
            dicResult.Add(ownerManager.OWNER_NICK_NAME, ownerManager.ToDictionary(true, true));
        if(targetManager != null)
		    dicResult.Add(targetManager.OWNER_NICK_NAME, targetManager.ToDictionary(true, true));
	}

	/// <summary>
	/// Adds the target's nickname under TARGET_FRIEND; a null target adds nothing.
	/// </summary>
	void _MakeTargetFriend(JSONObject dicResult, FriendInstanceManager targetManager)
	{
		if (dicResult == null)
			return;

		if (targetManager != null)
			dicResult.Add("TARGET_FRIEND", targetManager.OWNER_NICK_NAME);
	}

	/// <summary>
	/// Routing rule shared by every handler: a given serverMessage gets the reply alone, and null
	/// sends it to every peer in the map, each call with the same owner nickname and type.
	/// </summary>
	void _SendResult(eFriendMessageType friendMessageType, FriendServerMessage serverMessage, string strOwnerNickName, string strResultMessage)
	{
		if (serverMessage != null)
		{
			serverMessage.SendResult(strOwnerNickName, friendMessageType, strResultMessage);
		}
		else
		{
			foreach (KeyValuePair<NetworkPeer, FriendServerMessage> friendServerMessage in m_dicFriendServerMessage)
			{
				friendServerMessage.Value.SendResult(strOwnerNickName, friendMessageType, strResultMessage);
			}
		}
	}
#region >> 친구 데이터 및 액션 처리
	/// <summary>
	/// Fills the list through RecommendFriendList and always replies, so a failure code still
	/// arrives with a RECOMMEND array, possibly empty.
	/// </summary>
	public void Send_RecommendList(string strOwnerNickName, JSONObject dicMessage, FriendServerMessage serverMessage = null)
	{
		string strOwnerName, strTargetName;
		
		_ParseMessage(dicMessage, out strOwnerName, out strTargetName);

		List<string> listRecommend = new List<string>();
		ePacketResult packetResult = m_FriendManager.RecommendFriendList(strOwnerName, listRecommend);
		JSONObject dicResult = JSONDataStruct.MakeDictionary();
		_MakeRecommandList(dicResult, listRecommend);
		_MakeResult(dicResult, packetResult);

		string strResult = dicResult.ToString();
		dicResult.Dispose();
		_SendResult(eFriendMessageType.RECOMMEND_LIST, serverMessage, strOwnerNickName, strResult);
	}

	/// <summary>
	/// Both owner and target entries are added whatever the result, so a failure reply still
	/// carries whichever managers AcceptFriend returned.
	/// </summary>
	public void Send_Accept(string strOwnerNickName, JSONObject dicMessage, FriendServerMessage serverMessage = null)
	{
		string strOwnerName, strTargetName;
		_ParseMessage(dicMessage, out strOwnerName, out strTargetName);

		FriendInstanceManager ownerInstanceManager = null;
		FriendInstanceManager targetInstanceManager = null;
		ePacketResult packetResult = m_FriendManager.AcceptFriend(strOwnerName, strTargetName, out ownerInstanceManager, out targetInstanceManager);
		JSONObject dicResult = JSONDataStruct.MakeDictionary();
		_MakeResultMessage(dicResult, ownerInstanceManager, targetInstanceManager);
        _MakeResult(dicResult, packetResult);

		string strResult = dicResult.ToString();
        dicResult.Dispose();
		_SendResult(eFriendMessageType.ACCEPT, serverMessage, strOwnerNickName, strResult);
	}

	/// <summary>
	/// Like Send_Accept, but every accepted target's data is written beside the owner's, each under
	/// its own nickname.
	/// </summary>
	public void SendAcceptAll(string strOwnerNickName, JSONObject dicMessage, FriendServerMessage serverMessage = null)
	{
		string strOwnerName, strTargetName;
		_ParseMessage(dicMessage, out strOwnerName, out strTargetName);

		FriendInstanceManager ownerInstanceManager = null;
        List<FriendInstanceManager> listTargetManager = null;
		ePacketResult packetResult = m_FriendManager.AcceptFriendAll(strOwnerName, out ownerInstanceManager, out listTargetManager);
		JSONObject dicResult = JSONDataStruct.MakeDictionary();
        _MakeResultListMessage(dicResult, ownerInstanceManager, listTargetManager);
		_MakeResult(dicResult, packetResult);

		string strResult = dicResult.ToString();
		dicResult.Dispose();
		_SendResult(eFriendMessageType.ACCEPT_ALL, serverMessage, strOwnerNickName, strResult);
	}

    /// <summary>
    /// Writes the owner and then each target under its nickname; a null list adds only the owner.
    /// </summary>
    void _MakeResultListMessage(JSONObject dicResult, FriendInstanceManager ownerManager, List<FriendInstanceManager> listTargetManager)
    {
        if (dicResult == null)
            return;

        if(ownerManager != null)
            dicResult.Add(ownerManager.OWNER_NICK_NAME, ownerManager.ToDictionary(true, true));
        if (listTargetManager != null)
        {
            for (int i = 0; i < listTargetManager.Count; ++i)
            {
                FriendInstanceManager targetManager = listTargetManager[i];
                dicResult.Add(targetManager.OWNER_NICK_NAME, listTargetManager[i].ToDictionary(true, true));
            }
        }
    }

	/// <summary>
	/// Owner data and GIFT_TARGET are added only on success; any other result sends a body holding
	/// just FRIEND_RESULT.
	/// </summary>
	public void Send_GiftAll(string strOwnerNickName, JSONObject dicMessage, FriendServerMessage serverMessage = null)
	{
		string strOwnerName, strTargetName;
		_ParseMessage(dicMessage, out strOwnerName, out strTargetName);

		FriendInstanceManager ownerInstanceManager = null;
        List<string> listSnedGift = null;
        ePacketResult packetResult = m_FriendManager.SendGiftAll(strOwnerName, out ownerInstanceManager, out listSnedGift);
		JSONObject dicResult = JSONDataStruct.MakeDictionary();
        if (packetResult == ePacketResult.PACKET_RESULT_SUCCESSED)
        {
            _MakeResultMessage(dicResult, ownerInstanceManager, null);
            _MakeSendGiftTarget(dicResult, listSnedGift);
        }
		_MakeResult(dicResult, packetResult);

		string strResult = dicResult.ToString();
		dicResult.Dispose();
		_SendResult(eFriendMessageType.SEND_GIFT_ALL, serverMessage, strOwnerNickName, strResult);
	}

	/// <summary>
	/// Single-target form of Send_GiftAll: on success GIFT_TARGET holds one nickname string, not an
	/// array.
	/// </summary>
	public void Send_Gift(string strOwnerNickName, JSONObject dicMessage, FriendServerMessage serverMessage = null)
	{
		string strOwnerName, strTargetName;
		_ParseMessage(dicMessage, out strOwnerName, out strTargetName);

		FriendInstanceManager ownerInstanceManager = null;
		ePacketResult packetResult = m_FriendManager.SendGift(strOwnerName, strTargetName, out ownerInstanceManager);
		JSONObject dicResult = JSONDataStruct.MakeDictionary();
        if (packetResult == ePacketResult.PACKET_RESULT_SUCCESSED)
        {
            _MakeResultMessage(dicResult, ownerInstanceManager, null);
            _MakeSendGiftTarget(dicResult, strTargetName);
        }
		_MakeResult(dicResult, packetResult);

		string strResult = dicResult.ToString();
		dicResult.Dispose();
		_SendResult(eFriendMessageType.SEND_GIFT, serverMessage, strOwnerNickName, strResult);
	}

	/// <summary>
	/// List form: writes an array under GIFT_TARGET; a null list or body adds nothing.
	/// </summary>
	void _MakeSendGiftTarget(JSONObject dicBody, List<string> listGiftTarget)
	{
		if (dicBody == null)
			return;

		if (listGiftTarget == null)
			return;
	
        JSONArray friendArray = JSONDataStruct.ListToJSON(listGiftTarget);
        dicBody.Add("GIFT_TARGET", friendArray);
	}

    /// <summary>
    /// String form: writes the nickname itself under GIFT_TARGET and skips null or empty names.
    /// </summary>
    void _MakeSendGiftTarget(JSONObject dicBody, string strGiftTarget)
    {
        if (dicBody == null)
            return;

        if (string.IsNullOrEmpty(strGiftTarget))
            return;
    
        dicBody.Add("GIFT_TARGET", strGiftTarget);
    }

	/// <summary>
	/// Friend replies carry the enum as an int under FRIEND_RESULT; raid replies use
	/// EMERGENCE_RESULT instead.
	/// </summary>
	void _MakeResult(JSONObject dicBody, ePacketResult packetResult)
	{
		if (dicBody == null)
			return;

		dicBody.Add("FRIEND_RESULT", (int)packetResult);
	}

    void _MakeEmergenceResult(JSONObject dicBody, ePacketResult packetResult)
    {
        if (dicBody == null)
            return;

        dicBody.Add("EMERGENCE_RESULT", (int)packetResult);
    }

    /// <summary>
    /// Writes the raid under the same EMERGENCE_RAID_INFO key as _MakeEmergenceInfo.
    /// </summary>
    void _MakeEmergenceRegister(JSONObject dicBody, EmergenceRaidInfo raidInfo)
    {
        if (dicBody == null || raidInfo == null)
            return;

        dicBody.Add("EMERGENCE_RAID_INFO", raidInfo.ToDictionary());
    }

    void _MakeEmergenceInfo(JSONObject dicBody, EmergenceRaidInfo raidInfo)
    {
        if (dicBody == null || raidInfo == null)
            return;

        dicBody.Add("EMERGENCE_RAID_INFO", raidInfo.ToDictionary());
    }

    void _MakeEmergenceListInfo(JSONObject dicBody, JSONArray raidArray)
    {
        if (dicBody == null || raidArray == null)
            return;

        dicBody.Add("EMERGENCE_RAID_LIST", raidArray);
    }

    /// <summary>
    /// Turns raid UUIDs into their dictionaries, skipping any UUID the instance manager no longer
    /// knows; a null list gives an empty array.
    /// </summary>
    JSONArray _MakeEmergenceList(List<string> raidList)
    {
        JSONArray retArray = JSONDataStruct.MakeArray();

        if (raidList != null)
        {
            
            foreach (string raidUUID in raidList)
            {
                EmergenceRaidInfo raidInfo = BaseManager<EmergenceInstanceManager>.Instance.GetEmergenceRaidInfo(raidUUID);

                if (raidInfo == null)
                    continue;

                retArray.Add(raidInfo.ToDictionary());
            }
        }

        return retArray;
    }


	/// <summary>
	/// Sends a friend request from OWNER to TARGET and replies with both sides' data and the result
	/// code.
	/// </summary>
	public void Send_SendRequest(string strOwnerNickName, JSONObject dicMessage, FriendServerMessage serverMessage = null)
	{
		string strOwnerName, strTargetName;
		_ParseMessage(dicMessage, out strOwnerName, out strTargetName);

		FriendInstanceManager ownerInstanceManager = null;
		FriendInstanceManager targetInstanceManager = null;
		ePacketResult packetResult = m_FriendManager.SendRequestFriend(strOwnerName, strTargetName, out ownerInstanceManager, out targetInstanceManager);
		JSONObject dicResult = JSONDataStruct.MakeDictionary();
		_MakeResultMessage(dicResult, ownerInstanceManager, targetInstanceManager);
		_MakeResult(dicResult, packetResult);

		string strResult = dicResult.ToString();
		dicResult.Dispose();
		_SendResult(eFriendMessageType.SEND_REQUEST, serverMessage, strOwnerNickName, strResult);
	}

	/// <summary>
	/// Refusing a received request goes through CancelRecvRequestFriend; the reply also names the
	/// refused user under TARGET_FRIEND.
	/// </summary>
	public void Send_RefuseRequest(string strOwnerNickName, JSONObject dicMessage, FriendServerMessage serverMessage = null)
	{
		string strOwnerName, strTargetName;
		_ParseMessage(dicMessage, out strOwnerName, out strTargetName);

		FriendInstanceManager ownerInstanceManager = null;
		FriendInstanceManager targetInstanceManager = null;
		ePacketResult packetResult = m_FriendManager.CancelRecvRequestFriend(strOwnerName, strTargetName, out ownerInstanceManager, out targetInstanceManager);
		JSONObject dicResult = JSONDataStruct.MakeDictionary();
		_MakeResultMessage(dicResult, ownerInstanceManager, targetInstanceManager);
		_MakeTargetFriend(dicResult, targetInstanceManager);
		_MakeResult(dicResult, packetResult);

		string strResult = dicResult.ToString();
		dicResult.Dispose();
		_SendResult(eFriendMessageType.REFUSE_REQUEST, serverMessage, strOwnerNickName, strResult);
	}

	/// <summary>
	/// Only tells the friend manager the owner has left; no reply is sent.
	/// </summary>
	public void Send_OutUser(string strOwnerNickName, JSONObject dicMessage, FriendServerMessage serverMessage = null)
	{
		string strOwnerName, strTargetName;
		_ParseMessage(dicMessage, out strOwnerName, out strTargetName);

		m_FriendManager.OutUser(strOwnerName);
	}

	/// <summary>
	/// Withdraws a request the owner sent; the reply has the same shape as Send_RefuseRequest.
	/// </summary>
	public void Send_CancelSendRequest(string strOwnerNickName, JSONObject dicMessage, FriendServerMessage serverMessage = null)
	{
		string strOwnerName, strTargetName;
		_ParseMessage(dicMessage, out strOwnerName, out strTargetName);

		FriendInstanceManager ownerInstanceManager = null;
		FriendInstanceManager targetInstanceManager = null;
		ePacketResult packetResult = m_FriendManager.CancelSendRequestFriend(strOwnerName, strTargetName, out ownerInstanceManager, out targetInstanceManager);
		JSONObject dicResult = JSONDataStruct.MakeDictionary();
		_MakeResultMessage(dicResult, ownerInstanceManager, targetInstanceManager);
		_MakeTargetFriend(dicResult, targetInstanceManager);
		_MakeResult(dicResult, packetResult);

		string strResult = dicResult.ToString();
		dicResult.Dispose();
		_SendResult(eFriendMessageType.CANCEL_REQUEST, serverMessage, strOwnerNickName, strResult);
	}

	/// <summary>
	/// Login lookup: finds or creates the owner's friend data, refreshes its login time and replies
	/// with it.
	/// </summary>
	public void Send_GetUserFriend(string strOwnerNickName, JSONObject dicMessage, FriendServerMessage serverMessage = null)
	{
		string strOwnerName, strTargetName;
		bool bModifierCheck;

		_ParseMessage(dicMessage, out strOwnerName, out strTargetName);
		_ParseModifierCheck(dicMessage, out bModifierCheck);

		FriendInstanceManager ownerInstanceManager = null;

		bool newUser = bModifierCheck;
		ownerInstanceManager = m_FriendManager.GetGameFriendManager(strOwnerName);
		// An owner not yet known gets a new entry, so UNKNOWN_TARGET is sent only if
		// AddGameFriendManager also returns null.
		if (ownerInstanceManager == null)
        {
			ownerInstanceManager = m_FriendManager.AddGameFriendManager(strOwnerName);
		}
		m_FriendManager.RefreshLoginTime(strOwnerName);

		JSONObject dicResult = JSONDataStruct.MakeDictionary();

		_MakeGetuserFriend(dicResult, ownerInstanceManager, bModifierCheck);
		if (ownerInstanceManager != null)
		{
			_MakeResult(dicResult, ePacketResult.PACKET_RESULT_SUCCESSED);
		}
		else
		{
			_MakeResult(dicResult, ePacketResult.PACKET_RESULT_FRIEND_UNKNOWN_TARGET);
		}

		string strResult = dicResult.ToString();
		dicResult.Dispose();
		_SendResult(eFriendMessageType.GET_USER_FRIEND, serverMessage, strOwnerNickName, strResult);
	}

	/// <summary>
	/// The modifier flag from the request becomes the second ToDictionary argument, unlike the
	/// fixed true, true used elsewhere.
	/// </summary>
	void _MakeGetuserFriend(JSONObject dicResult, FriendInstanceManager ownerManager, bool bModifierCheck)
	{
		if (dicResult == null)
			return;

		if (ownerManager != null)
			dicResult.Add(ownerManager.OWNER_NICK_NAME, ownerManager.ToDictionary(true, bModifierCheck));
	}

	/// <summary>
	/// Removes the friendship and replies with both sides' data plus TARGET_FRIEND, like the cancel
	/// handlers.
	/// </summary>
	public void Send_RemoveFriend(string strOwnerNickName, JSONObject dicMessage, FriendServerMessage serverMessage = null)
	{
		string strOwnerName, strTargetName;
		_ParseMessage(dicMessage, out strOwnerName, out strTargetName);

		FriendInstanceManager ownerInstanceManager = null;
		FriendInstanceManager targetInstanceManager = null;
		ePacketResult packetResult = m_FriendManager.RemoveFriend(strOwnerName, strTargetName, out ownerInstanceManager, out targetInstanceManager);
		JSONObject dicResult = JSONDataStruct.MakeDictionary();
		_MakeResultMessage(dicResult, ownerInstanceManager, targetInstanceManager);
		_MakeTargetFriend(dicResult, targetInstanceManager);
		_MakeResult(dicResult, packetResult);

		string strResult = dicResult.ToString();
		dicResult.Dispose();
		_SendResult(eFriendMessageType.REMOVE_FRIEND, serverMessage, strOwnerNickName, strResult);
	}

	/// <summary>
	/// Looks up TARGET, not OWNER, and never creates an entry, so an unknown nickname gives
	/// UNKNOWN_TARGET and no TARGET field.
	/// </summary>
	public void Send_SearchFriend(string strOwnerNickName, JSONObject dicMessage, FriendServerMessage serverMessage = null)
	{
		string strOwnerName, strTargetName;
		_ParseMessage(dicMessage, out strOwnerName, out strTargetName);

		FriendInstanceManager targetInstanceManager = null;
		targetInstanceManager = m_FriendManager.GetGameFriendManager(strTargetName);

		JSONObject dicResult = JSONDataStruct.MakeDictionary();
		_MakeSearchFriend(dicResult, targetInstanceManager);
		if (targetInstanceManager != null)
		{
			_MakeResult(dicResult, ePacketResult.PACKET_RESULT_SUCCESSED);
		}
		else
		{
			_MakeResult(dicResult, ePacketResult.PACKET_RESULT_FRIEND_UNKNOWN_TARGET);
		}

		string strResult = dicResult.ToString();
		dicResult.Dispose();
		_SendResult(eFriendMessageType.SEARCH_FRIEND, serverMessage, strOwnerNickName, strResult);
	}

	/// <summary>
	/// The found user goes under TARGET with both ToDictionary flags false.
	/// </summary>
	void _MakeSearchFriend(JSONObject dicResult, FriendInstanceManager searchManager)
	{
		if (dicResult == null)
			return;

		if (searchManager != null)
			dicResult.Add("TARGET", searchManager.ToDictionary(false, false));
	}
#endregion
	/// <summary>
	/// Drops a peer's reply channel; an unknown peer is a no-op. Destroy here waits until the end
	/// of the frame, unlike DestroyImmediate in uLink_OnPeerConnected.
	/// </summary>
	public void RemoveFriendServerMessage(NetworkPeer peer)
	{
		FriendServerMessage findFriendServerMessage = null;

		if (m_dicFriendServerMessage.TryGetValue(peer, out findFriendServerMessage) == true)
		{
			m_dicFriendServerMessage.Remove(peer);
			Destroy(findFriendServerMessage.gameObject);
		}
	}

	/// <summary>
	/// Coroutine. Each top-level key of the message is a player nickname; every player other than
	/// the requester who has a peer on this server gets an ECHO message built from their entry and
	/// the represent info of the friends listed in its UPDATE_DATA.
	/// </summary>
	IEnumerator _BroadCastChangeData(string requester, eFriendMessageType messageType, JSONObject dicMessage)
	{
		if (dicMessage == null)
			yield break;

		foreach (KeyValuePair<string, JSONNode> keyValue in dicMessage)
		{
			if (keyValue.Key == requester)
				continue;
		
			JSONObject dicFriendInfo = keyValue.Value as JSONObject;

			NetworkPlayer findUserPeer;
			if (BaseManager<ServerUserManager>.Instance.GetUserPeerByNickName(keyValue.Key, out findUserPeer))
			{
				JSONArray arrUpdateData = JSONDataStruct.GetDataObject<JSONArray>(dicFriendInfo, BaseInstanceManager.UPDATE_DATA);
				JSONObject dicBody = JSONDataStruct.MakeDictionary();

				// Pooled lists are cleared first because they come back reused. They stay held
				// across the yield below until the represent lookup finishes.
				using (ContainerObject<List<string>> tempList1 = RecycledObjectPool.GetContainer<List<string>>())
				using (ContainerObject<List<RepresentInstance>> tempList2 = RecycledObjectPool.GetContainer<List<RepresentInstance>>())
				{
					List<string> listFriend = tempList1;
					List<RepresentInstance> listRepresent = tempList2;
					listFriend.Clear();
					listRepresent.Clear();

					if (arrUpdateData != null)
					{
						for (int i = 0; i < arrUpdateData.Count; ++i)
						{
                            JSONObject dicUpdateData = arrUpdateData[i] as JSONObject;

                            if (dicUpdateData == null)
                                continue;

							string strTarget = JSONDataStruct.GetDataString(dicUpdateData, "NICKNAME");
							// Entries with no NICKNAME are left out of the represent lookup.
							if (string.IsNullOrEmpty(strTarget))
								continue;

							FriendInstanceData friendData = FriendInstanceData.ParseToInstance(dicUpdateData);
                            
							listFriend.Add(strTarget);
						}
					}

					// With no nicknames the lookup coroutine is skipped and listRepresent stays
					// empty.
					if (listFriend.Count > 0)
					{
						Coroutine tempCoroutine = ServerInterfaces.RepresentInfoManager.GetRepresentInfoList(listFriend, listRepresent);
						yield return tempCoroutine;
					}

					ServerBodyMaker.SetFriendData(dicBody, dicFriendInfo, listRepresent);
				}

				// Sent with message id 0 as an ECHO through the game server, not through a
				// FriendServerMessage.
				ServerBaseManager<Server_GameManager>.Instance.SendGameMessage(findUserPeer, 0u, eTCP_MessageType.ECHO, dicBody.ToString());
			}			
		}
	}

    /// <summary>
    /// Synchronous fan-out of raid changes. For each player key other than the requester, a raid
    /// list takes precedence over a single raid, and an entry with neither is skipped before any
    /// peer lookup.
    /// </summary>
    void _BroadCastEmergenceData(string requester, eFriendMessageType messageType, JSONObject dicMessage)
    {
        if(dicMessage == null)
        { return; }

        foreach(KeyValuePair<string, JSONNode> keyValue in dicMessage)
        {
            if(keyValue.Key == requester)
            { continue; }

            JSONObject dicFriendInfo = keyValue.Value as JSONObject;

            JSONObject dicSendPacket = JSONDataStruct.MakeDictionary();

            if (JSONDataStruct.ContainsKey(dicFriendInfo, "EMERGENCE_RAID_LIST"))
            {
                JSONArray raidList = JSONDataStruct.GetDataObject<JSONArray>(dicFriendInfo, "EMERGENCE_RAID_LIST");

                // The body key is the enum member's name, produced by ToString("F").
                dicSendPacket.Add(ePacket_BodyType_Server.EMERGENCE_RAID_MANY_UPDATE.ToString("F"), raidList);
            }
            else if(JSONDataStruct.ContainsKey(dicFriendInfo, "EMERGENCE_RAID_INFO"))
            {
                JSONObject raidInfo = JSONDataStruct.GetDataObject<JSONObject>(dicFriendInfo, "EMERGENCE_RAID_INFO");

                dicSendPacket.Add(ePacket_BodyType_Server.EMERGENCE_RAID_UPDATE.ToString("F"), raidInfo);
            }
            else
            {
                continue;
            }

            NetworkPlayer findUserPeer;
            if (BaseManager<ServerUserManager>.Instance.GetUserPeerByNickName(keyValue.Key, out findUserPeer))
            {
                ServerBaseManager<Server_GameManager>.Instance.SendGameMessage(findUserPeer, 0u, eTCP_MessageType.ECHO, dicSendPacket.ToString());
            }
        }
    }

    /// <summary>
    /// Grants a friend-post reward: needs a non-empty player id and POST_ID, a player found on this
    /// server and a matching friend post template, or nothing happens.
    /// </summary>
    void _ParseRewardPacket(string userPlayerID, JSONObject dicMessage)
    {
        if (null == dicMessage || string.IsNullOrEmpty(userPlayerID))
            return;

        if(false == JSONDataStruct.ContainsKey(dicMessage, "POST_ID"))
        { return; }

        string strPostID = JSONDataStruct.GetDataString(dicMessage, "POST_ID");

        if(string.IsNullOrEmpty(strPostID))
        { return; }

        ServerUserInfo findUserInfo = null;
        BaseManager<ServerUserManager>.Instance.GetUserInfoByPlayerId(userPlayerID, out findUserInfo);

        if(findUserInfo != null)
        {
            PostTemplateData friendPost = BaseManager<PostTemplateManager>.Instance.GetFriendPostTemplate(strPostID);

            if(friendPost != null)
            {
                // Reward posts are created with the contribution reward reason in the player's own
                // post box.
                PostBoxInstanceData[] createResult = findUserInfo.DATA_BASE.PostBox_Instance.CreatePostBox(friendPost, findUserInfo.DATA_BASE, ePostReasonType.EmergenceRaidReward_Contribution);
            }
        }
    }

    /// <summary>
    /// Replies with EMERGENCE_INFO_UPDATE carrying EMERGENCE_RAID_LIST built from retList and a
    /// FRIEND_RESULT success code, not EMERGENCE_RESULT.
    /// </summary>
    public void SendEmergenceRaidUpdate(string requester, JSONObject dicMessage, FriendServerMessage serverMessage = null)
    {
        List<EmergenceRaidInfo> retList = new List<EmergenceRaidInfo>();

        FriendInstanceManager fiManager   = m_FriendManager.GetGameFriendManager(requester);
        if(fiManager != null)
        {
            var fiEnumerator = fiManager.DIC_FRIEND_INSTANCE_DATA.GetEnumerator();

            while(fiEnumerator.MoveNext())
            {
            }
        }

        JSONObject dicResult = JSONDataStruct.MakeDictionary();
        _MakeEmergenceInfoList(dicResult, retList);
        _MakeResult(dicResult, ePacketResult.PACKET_RESULT_SUCCESSED);

        string strResult = dicResult.ToString();
        dicResult.Dispose();
        _SendResult(eFriendMessageType.EMERGENCE_INFO_UPDATE, serverMessage, requester, strResult);
    }

    /// <summary>
    /// Registers a new raid from EPISODE, STAGE, BOSS_HP and REPRESENT_INFO, then adds the
    /// requester's FRIEND-type friends to it.
    /// </summary>
    public void SendRegisterEmergenceInfo(string requester, JSONObject dicMessage, FriendServerMessage serverMessage = null)
    {
        int episd = JSONDataStruct.GetDataInt(dicMessage, "EPISODE");
        int stage = JSONDataStruct.GetDataInt(dicMessage, "STAGE");
        int bossHP = JSONDataStruct.GetDataInt(dicMessage, "BOSS_HP");
        JSONObject representInfo = JSONDataStruct.GetDataObject<JSONObject>(dicMessage, "REPRESENT_INFO");
        RepresentInstance representInfoInstance = RepresentInstance.ParseToInstance(representInfo);

        EmergenceRaidInfo raidInstance = BaseManager<EmergenceInstanceManager>.Instance.RegistNewEmergenceInstance(episd, stage, bossHP, requester, representInfoInstance);

        List<FriendInstanceData> syncList = null;
        FriendInstanceManager fiManager = m_FriendManager.GetGameFriendManager(requester);

        if(fiManager != null)
        {
            syncList = fiManager.GetFriendDataList(eFriendInstanceType.FRIEND);
            // Friends come only from the requester's friend manager; a requester with none leaves
            // the raid without friends added.
            for(int i = 0; i < syncList.Count; ++i)
            {
                raidInstance.AddFriendList(syncList[i]);
            }
        }

        JSONObject dicResult = JSONDataStruct.MakeDictionary();
        JSONArray allRaidList = JSONDataStruct.MakeArray();
        // The reply lists every raid MakeEmergenceRaidList gives for the requester, not just the
        // new one.
        allRaidList = BaseManager<EmergenceInstanceManager>.Instance.MakeEmergenceRaidList(requester);
        _MakeEmergenceListInfo(dicResult, allRaidList);
        _MakeEmergenceResult(dicResult, ePacketResult.PACKET_RESULT_SUCCESSED);

        string strResult = dicResult.ToString();
        dicResult.Dispose();
        _SendResult(eFriendMessageType.EMERGENCE_REGISTER, serverMessage, requester, strResult);
    }

    /// <summary>
    /// Checks in order that the raid exists, is not locked and that the player is invited, already
    /// joined or the discoverer. Any failure replies with EMERGENCE_RESULT alone; on success the
    /// player is joined if needed and the raid is locked to them.
    /// </summary>
    public void SendStartEmergenceStage(string requester, JSONObject dicMessage, FriendServerMessage serverMessage = null)
    {
        string raidUUID = JSONDataStruct.GetDataString(dicMessage, "UUID");
        string playerUUID = JSONDataStruct.GetDataString(dicMessage, "PLAYER_UUID");
        JSONObject representInfo = JSONDataStruct.GetDataObject<JSONObject>(dicMessage, "REPRESENT_INFO");
        RepresentInstance representInfoInstance = RepresentInstance.ParseToInstance(representInfo);
        ePacketResult packetResult = ePacketResult.PACKET_RESULT_SUCCESSED;

        JSONObject dicResult = JSONDataStruct.MakeDictionary();

        EmergenceRaidInfo findRaid = BaseManager<EmergenceInstanceManager>.Instance.GetEmergenceRaidInfo(raidUUID);
        if (findRaid == null)
        {
            packetResult = ePacketResult.PACKET_RESULT_INVALID_EMERGENCE_RAID;
            _MakeEmergenceResult(dicResult, packetResult);
            string strResult1 = dicResult.ToString();
            dicResult.Dispose();
            _SendResult(eFriendMessageType.EMERGENCE_START, serverMessage, requester, strResult1);
            return;
        }

        if (findRaid.IsLocked)
        {
            packetResult = ePacketResult.PACKET_RESULT_LOCKED_EMERGENCE_RAID;
            _MakeEmergenceResult(dicResult, packetResult);
            string strResult2 = dicResult.ToString();
            dicResult.Dispose();
            _SendResult(eFriendMessageType.EMERGENCE_START, serverMessage, requester, strResult2);
            return;
        }

        bool invalidMember = findRaid.IsInvitedMember(playerUUID);
        // The single | evaluates all three membership tests, and any one being true lets the
        // player in.
        invalidMember = invalidMember | findRaid.IsEmergenceRaidJointMember(playerUUID);
        invalidMember = invalidMember | findRaid.IsDiscoverer(playerUUID);
        
        if (invalidMember == false)
        {
            packetResult = ePacketResult.PACKET_RESULT_INVALID_EMERGENCE_RAID;
            _MakeEmergenceResult(dicResult, packetResult);
            string strResult3 = dicResult.ToString();
            dicResult.Dispose();
            _SendResult(eFriendMessageType.EMERGENCE_START, serverMessage, requester, strResult3);
            return;
        }

        // An invited player or discoverer entering for the first time becomes a join member; a
        // returning member is not added twice.
        if (findRaid.IsEmergenceRaidJointMember(playerUUID) == false)
        {
            EmergenceJoinMember newMember =new EmergenceJoinMember();
            newMember.SetUser(findRaid.UUID, playerUUID, representInfoInstance);
            findRaid.AddJoinMember(newMember);
        }

        // Records the player as Locker; SendEndEmergenceStage accepts an end only from that same
        // player.
        findRaid.LockRaid(playerUUID);
        
        _MakeEmergenceInfo(dicResult, findRaid);
        _MakeEmergenceResult(dicResult, packetResult);
        string strResult = dicResult.ToString();
        dicResult.Dispose();
        _SendResult(eFriendMessageType.EMERGENCE_START, serverMessage, requester, strResult);
    }

    public void SendGetEmergenceInfo(string requester, JSONObject dicMessage, FriendServerMessage serverMessage = null)
    {
        ePacketResult packetResult = ePacketResult.PACKET_RESULT_SUCCESSED;

        JSONObject dicResult = JSONDataStruct.MakeDictionary();
        JSONArray raidArray = JSONDataStruct.MakeArray();

        List<string> findList = BaseManager<EmergenceInstanceManager>.Instance.GetUserRaidUUIDList(requester);

        if(findList != null)
        {
            foreach(string strUUID in findList)
            {
                EmergenceRaidInfo raidInfo = BaseManager<EmergenceInstanceManager>.Instance.GetEmergenceRaidInfo(strUUID);

                if (raidInfo == null)
                    continue;

                raidArray.Add(raidInfo.ToDictionary());
            }
        }

        _MakeEmergenceResult(dicResult, packetResult);
        _MakeEmergenceListInfo(dicResult, raidArray);

        string strResult = dicResult.ToString();
        dicResult.Dispose();
        _SendResult(eFriendMessageType.EMERGENCE_INFO_GET, serverMessage, requester, strResult);
    }

    /// <summary>
    /// Ends a stage run: the raid must exist, not be in TIMEOVER or END state, and the player must
    /// be a join member holding the lock. It then applies the damage, unlocks and on a clear builds
    /// reward packets.
    /// </summary>
    public void SendEndEmergenceStage(string requester, JSONObject dicMessage, FriendServerMessage serverMessage = null)
    {
        string raidUUID = JSONDataStruct.GetDataString(dicMessage, "UUID");
        string playerUUID = JSONDataStruct.GetDataString(dicMessage, "PLAYER_UUID");
        int damage = JSONDataStruct.GetDataInt(dicMessage, "DAMAGE");
        ePacketResult packetResult = ePacketResult.PACKET_RESULT_SUCCESSED;

        JSONObject dicResult = JSONDataStruct.MakeDictionary();

        EmergenceRaidInfo findRaid = BaseManager<EmergenceInstanceManager>.Instance.GetEmergenceRaidInfo(raidUUID);
        if (findRaid == null)
        {
            packetResult = ePacketResult.PACKET_RESULT_INVALID_EMERGENCE_RAID;
            _MakeEmergenceResult(dicResult, packetResult);
            string strResult1 = dicResult.ToString();
            dicResult.Dispose();
            _SendResult(eFriendMessageType.EMERGENCE_END, serverMessage, requester, strResult1);
            return;
        }

        if(findRaid.RAID_STATE == eEmergenceRaidState.EMERGENCE_RAID_STATE_TIMEOVER ||
           findRaid.RAID_STATE == eEmergenceRaidState.EMERGENCE_RAID_STATE_END)
        {
            packetResult = ePacketResult.PACKET_RESULT_INVALID_EMERGENCE_RAID;
            _MakeEmergenceResult(dicResult, packetResult);
            string strResult1 = dicResult.ToString();
            dicResult.Dispose();
            _SendResult(eFriendMessageType.EMERGENCE_END, serverMessage, requester, strResult1);
            return;
        }


        EmergenceJoinMember findUser = findRaid.GetEmergenceRaidJointMember(playerUUID);
        if(findUser == null || findRaid.Locker != playerUUID)
        {
            packetResult = ePacketResult.PACKET_RESULT_INVALID_EMERGENCE_RAID;
            _MakeEmergenceResult(dicResult, packetResult);
            string strResult1 = dicResult.ToString();
            dicResult.Dispose();
            _SendResult(eFriendMessageType.EMERGENCE_END, serverMessage, requester, strResult1);
            return;
        }


        // The state returned here decides whether rewards are built; the raid is unlocked whatever
        // that state is.
        eEmergenceRaidState processResult = findRaid.ProcessEmergenceEnd(playerUUID, damage);
        findRaid.UnlockRaid();
        // Added before the ranking sort below, so this run's damage counts toward the player's
        // rank.
        findUser.TOTAL_DAMAGE += damage;

        if (processResult == eEmergenceRaidState.EMERGENCE_RAID_STATE_CLEAR)
        {
            JSONObject clearRewardResult;
            clearRewardResult = JSONDataStruct.MakeDictionary();

            //아래의 보상지급 로직은 1일버전은 일위 N명 및 발견자에게 지급한다는 가정하에 처리함.
            EmergenceRaid_Rank_RewardInfo rewardType = BaseManager<EmergenceRaid_Manager>.Instance.GetRankingRewardInfoByEpisodeID(findRaid.EpisodeID);

            if (rewardType != null)
            {
                // Sorts the raid's own member list in place, so index i is rank i + 1.
                findRaid.JOIN_MEMEBER_LIST.Sort(EmergenceJoinMember.CompareRanking);

                JSONArray rewardGiftPostList = JSONDataStruct.MakeArray();

                for (int i = 0; i < findRaid.JOIN_MEMEBER_LIST.Count; ++i)
                {
                    stEmergenceRaid_RewardInfoData tempRankRewardInfo;

                    // Only ranks the reward table covers get a packet. With three members and
                    // rewards for ranks 1 and 2, the first two sorted members get REWARD_TYPE 0
                    // and the third gets none.
                    if (rewardType.GetEmergenceRaid_RankReward(i + 1, out tempRankRewardInfo))
                    {
                        JSONObject rewardPostPacket = _MakeClearRewardPacket(findRaid.JOIN_MEMEBER_LIST[i].USER_UUID, tempRankRewardInfo.POST_ID, 0, findRaid.EpisodeID, findRaid.StageID);
                        rewardGiftPostList.Add(rewardPostPacket);
                    }
                }

                stEmergenceRaid_RewardInfoData discovereRewardInfo;

                // The discoverer gets a separate REWARD_TYPE 1 packet, on top of any rank reward
                // they earned.
                if(BaseManager<EmergenceRaid_Manager>.Instance.GetDiscovererRewardInfoByEpisodeID(findRaid.EpisodeID, out discovereRewardInfo))
                {
                    JSONObject rewardPostPacket = _MakeClearRewardPacket(findRaid.Discoverer_UUID, discovereRewardInfo.POST_ID, 1, findRaid.EpisodeID, findRaid.StageID);
                    rewardGiftPostList.Add(rewardPostPacket);
                }

                // CLEAR_GIFT_LIST is added only when the episode has rank reward info; otherwise a
                // clear carries no gift list.
                dicResult.Add("CLEAR_GIFT_LIST", rewardGiftPostList);
            }
        }

        _MakeEmergenceInfo(dicResult, findRaid);
        _MakeEmergenceResult(dicResult, packetResult);
        string strResult = dicResult.ToString();
        dicResult.Dispose();
        _SendResult(eFriendMessageType.EMERGENCE_END, serverMessage, requester, strResult);
    }

    /// <summary>
    /// Extends a raid's end time by ADD_TIME minutes after checking only that the raid exists, then
    /// replies with all raids of PLAYER_UUID.
    /// </summary>
    public void SendAddEmergenceTime(string requester, JSONObject dicMessage, FriendServerMessage serverMessage = null)
    {
        string raidUUID = JSONDataStruct.GetDataString(dicMessage, "UUID");
        string playerUUID = JSONDataStruct.GetDataString(dicMessage, "PLAYER_UUID");
        int addTime = JSONDataStruct.GetDataInt(dicMessage, "ADD_TIME");
        ePacketResult packetResult = ePacketResult.PACKET_RESULT_SUCCESSED;

        JSONObject dicResult = JSONDataStruct.MakeDictionary();

        EmergenceRaidInfo findRaid = BaseManager<EmergenceInstanceManager>.Instance.GetEmergenceRaidInfo(raidUUID);
        if (findRaid == null)
        {
            packetResult = ePacketResult.PACKET_RESULT_INVALID_EMERGENCE_RAID;
            _MakeEmergenceResult(dicResult, packetResult);
            string strResult1 = dicResult.ToString();
            dicResult.Dispose();
            _SendResult(eFriendMessageType.EMERGENCE_SET_TIME, serverMessage, requester, strResult1);
            return;
        }

        // The constructor takes hours, minutes and seconds, so ADD_TIME counts minutes: 30 gives
        // 1,800 seconds, or 18,000,000,000 ticks at 10,000,000 ticks per second. A negative value
        // moves the end earlier.
        TimeSpan addTimeSpan = new TimeSpan(0, addTime, 0);
        findRaid.EndTimeTicks += addTimeSpan.Ticks;

        JSONArray sendArray = JSONDataStruct.MakeArray();
        // The list is looked up by PLAYER_UUID, while the reply goes to requester.
        List<string> findList = BaseManager<EmergenceInstanceManager>.Instance.GetUserRaidUUIDList(playerUUID);

        if(findList != null)
        {
            foreach(string strUUID in findList)
            {
                EmergenceRaidInfo raidInfo = BaseManager<EmergenceInstanceManager>.Instance.GetEmergenceRaidInfo(strUUID);

                if(raidInfo == null)
                    continue;

                sendArray.Add(raidInfo.ToDictionary());
            }
        }

        _MakeEmergenceResult(dicResult, packetResult);
        _MakeEmergenceListInfo(dicResult, sendArray);
        string strResult = dicResult.ToString();

        dicResult.Dispose();
        _SendResult(eFriendMessageType.EMERGENCE_SET_TIME, serverMessage, requester, strResult);
    }

    /// <summary>
    /// Builds one reward entry with type, player id, post id, episode and stage; an empty post id
    /// or player id gives null.
    /// </summary>
    JSONObject _MakeClearRewardPacket(string playerUUID, string postID, int rewardType, int episodeID, int stageID)
    {
        if (string.IsNullOrEmpty(postID) || string.IsNullOrEmpty(playerUUID))
        { return null; }

        JSONObject retPacket = JSONDataStruct.MakeDictionary();
        retPacket.Add("REWARD_TYPE", rewardType);
        retPacket.Add("PLAYER_ID", playerUUID);
        retPacket.Add("POST_ID", postID);
        retPacket.Add("EPISODE_ID", episodeID);
        retPacket.Add("STAGE_ID", stageID);

        return retPacket;
    }

    /// <summary>
    /// Writes each raid's dictionary into an array under EMERGENCE_RAID_LIST, the same key
    /// _MakeEmergenceListInfo uses.
    /// </summary>
    void _MakeEmergenceInfoList(JSONObject dicResult, List<EmergenceRaidInfo> el)
    {
        JSONArray emergenceInfoList = JSONDataStruct.MakeArray();

        foreach (EmergenceRaidInfo retInfo in el)
        {
            emergenceInfoList.Add(retInfo.ToDictionary());
        }

        dicResult.Add("EMERGENCE_RAID_LIST", emergenceInfoList);

    }

    /// <summary>
    /// Entry point for results pushed out to players. Friend change types run through the
    /// _BroadCastChangeData coroutine because the represent lookup can span frames, raid broadcasts
    /// run at once, and any other type is ignored.
    /// </summary>
    public void PublicPacketResult(string requester, eFriendMessageType messageType, JSONObject dicMessage)
	{
		switch (messageType)
		{
		case eFriendMessageType.NONE:  case eFriendMessageType.ACCEPT:
		case eFriendMessageType.ACCEPT_ALL:	case eFriendMessageType.SEND_REQUEST:
		case eFriendMessageType.RECV_REQUEST:  case eFriendMessageType.CANCEL_REQUEST:
		case eFriendMessageType.REFUSE_REQUEST: case eFriendMessageType.REMOVE_FRIEND:
				StartCoroutine(_BroadCastChangeData(requester, messageType, dicMessage)); 
				break;
		case eFriendMessageType.EMERGENCE_BROAD_CASTING:
                _BroadCastEmergenceData(requester, messageType, dicMessage);
			break;
		}
	}
}
