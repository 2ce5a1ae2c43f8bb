/*
 * Carries the state of one database or friend-server request, and routes friend messages by type.
 * CommonDBBucket is a yield instruction: a coroutine that yields it keeps waiting until
 * IsResponsed becomes true, while Result, Sender and key travel with the request.
 * AccountInfoBucket adds the account fields that CommonDatabaseManager's account queries read and
 * fill in place. Its Clear returns it to an empty, not-responded state for reuse.
 * FriendServerMessageProcess checks the requester and message object, then hands the parsed
 * message to the matching Server_FriendManager send method for its type.
 */
using System;

/// <summary>
/// Base for the request objects passed to CommonDatabaseManager, whose Process sets IsResponsed
/// false and Result to NotResponsed before each query starts.
/// </summary>
public abstract class CommonDBBucket : UnityEngine.CustomYieldInstruction
{
    protected CommonDBBucket() { }

    #region Buckey Precess
    /// <summary>
    /// Drives keepWaiting. Nothing in this type sets it true, so whoever finishes the request must
    /// set it, or a coroutine yielding the bucket never resumes.
    /// </summary>
    public bool IsResponsed
    {
        get;
        set;
    }

    /// <summary>
    /// Unity polls this while a coroutine yields the bucket; returning true holds the coroutine for
    /// another check.
    /// </summary>
    public override bool keepWaiting
    {
        get { return !IsResponsed; }
    }

    /// <summary>
    /// Outcome of the query. The database callbacks write Success or Failed, and it stays
    /// NotResponsed until one of them does.
    /// </summary>
    public eDBErrorCode Result
    {
        get;
        set;
    }

    public bool QueryResult
    {
        get;
        set;
    }
    #endregion

    #region Request Information
    public uLobby.LobbyPeer Sender
    {
        get;
        set;
    }

    /// <summary>
    /// Request key; zero after construction and after every Clear.
    /// </summary>
    public Int64 key
    {
        get;
        set;
    }
    #endregion
}

public class AccountInfoBucket : CommonDBBucket
{
    /// <summary>
    /// GameServer has to exist before Clear runs, because Clear calls GameServer.Clear() and would
    /// throw on a null reference.
    /// </summary>
    public AccountInfoBucket()
    {
        GameServer = new ServerInfoData();

        Sender = null;
        key = 0;
        
        Clear();
    }

    /// <summary>
    /// The caller must assign this before an account query. The CommonDatabaseManager account
    /// methods refuse a null AccountInfo and write the query's columns into this object in place.
    /// </summary>
    public AccountInfoData AccountInfo
    {
        get;
        set;
    }

    public string DeviceId
    {
        get;
        set;
    }

    public ServerInfoData GameServer
    {
        get;
        set;
    }

    /// <summary>
    /// Resets the bucket for reuse. AccountInfo becomes null, so it must be set again before the
    /// next account query, and IsResponsed false makes the bucket wait again when yielded.
    /// </summary>
    public void Clear()
    {
        AccountInfo = null;
        DeviceId = string.Empty;
        GameServer.Clear();

        IsResponsed = false;

        Sender = null;
        key = 0;
    }
}
#region FriendServerMessageProcess
public class FriendServerMessageProcess
{
	public FriendServerMessageProcess()
	{
	}
	
	/// <summary>
	/// An empty requester or a null friendServerMessage drops the message. parsedMessage is cast
	/// with as, so a node that is not a JSON object reaches the handler as null. Message types
	/// without a case here are ignored.
	/// </summary>
	public static void	ReceivedFriendMessage(string requester, eFriendMessageType messageType, SimpleJSON.JSONNode parsedMessage, FriendServerMessage friendServerMessage)
	{
		if (string.IsNullOrEmpty(requester) || null == friendServerMessage)
			return;
		
		SimpleJSON.JSONObject	jsonObj = parsedMessage as SimpleJSON.JSONObject;
		switch (messageType)
		{
		case eFriendMessageType.ACCEPT:
			_Accept(requester, jsonObj, friendServerMessage);
			break;
			
		case eFriendMessageType.ACCEPT_ALL:
			_AcceptAll(requester, jsonObj, friendServerMessage);
			break;
			
		case eFriendMessageType.RECOMMEND_LIST:
			_RecommendList(requester, jsonObj, friendServerMessage);
			break;
			
		case eFriendMessageType.SEND_REQUEST:
			_SendRequest(requester, jsonObj, friendServerMessage);
			break;
			
		case eFriendMessageType.SEND_GIFT:
			_SendGift(requester, jsonObj, friendServerMessage);
			break;
			
		case eFriendMessageType.SEND_GIFT_ALL:
			_SendGiftAll(requester, jsonObj, friendServerMessage);
			break;
			
		case eFriendMessageType.GET_USER_FRIEND:
			_GetUserFriend(requester, jsonObj, friendServerMessage);
			break;
			
		case eFriendMessageType.SEARCH_FRIEND:
			_SearchFriend(requester, jsonObj, friendServerMessage);
			break;
			
		case eFriendMessageType.REMOVE_FRIEND:
			_RemoveFriend(requester, jsonObj, friendServerMessage);
			break;
			
		case eFriendMessageType.CANCEL_REQUEST:
			_CancelRequest(requester, jsonObj, friendServerMessage);
			break;
			
		case eFriendMessageType.REFUSE_REQUEST:
			_RefuseRequest(requester, jsonObj, friendServerMessage);
			break;
			
		case eFriendMessageType.OUT_USER:
			_OutUser(requester, jsonObj, friendServerMessage);
			break;
            
        case eFriendMessageType.EMERGENCE_INFO_UPDATE:
            _UpdateEmergenceInfo(requester, jsonObj, friendServerMessage);
            break;

        case eFriendMessageType.EMERGENCE_REGISTER:
            _RegisterEmergenceInfo(requester, jsonObj, friendServerMessage);
            break;

        case eFriendMessageType.EMERGENCE_START:
            _StartEmergenceStage(requester, jsonObj, friendServerMessage);
            break;

        case eFriendMessageType.EMERGENCE_END:
            _EndEmergenceStage(requester, jsonObj, friendServerMessage);
            break;

        case eFriendMessageType.EMERGENCE_INFO_GET:
            _GetEmergenceInfo(requester, jsonObj, friendServerMessage);
            break;

        case eFriendMessageType.EMERGENCE_SET_TIME:
            _AddEmergenceTime(requester, jsonObj, friendServerMessage);
            break;
        }
	}
	
	static SimpleJSON.JSONObject s_tempDic = new SimpleJSON.JSONObject();
	static SimpleJSON.JSONArray	s_tempListDic = new SimpleJSON.JSONArray();
	
	/// <summary>
	/// Accept, accept-all, send-request, remove, cancel, refuse and out-user pass null to the
	/// manager in place of serverMessage. Recommend-list, gift, get-friend, search and all
	/// emergence handlers forward it.
	/// </summary>
	static private void	_Accept(string strOwnerName, SimpleJSON.JSONObject parsedMessage, FriendServerMessage serverMessage)
	{
		ServerBaseManager<Server_FriendManager>.Instance.Send_Accept(strOwnerName, parsedMessage, null);
	}
	
	static private void	_AcceptAll(string strOwnerName, SimpleJSON.JSONObject parsedMessage, FriendServerMessage serverMessage)
	{
		ServerBaseManager<Server_FriendManager>.Instance.SendAcceptAll(strOwnerName, parsedMessage, null);
	}
	
	static private void	_RecommendList(string strOwnerName, SimpleJSON.JSONObject parsedMessage, FriendServerMessage serverMessage)
	{
		ServerBaseManager<Server_FriendManager>.Instance.Send_RecommendList(strOwnerName, parsedMessage, serverMessage);
	}
	
	static private void _SendRequest(string strOwnerName, SimpleJSON.JSONObject parsedMessage, FriendServerMessage serverMessage)
	{
		ServerBaseManager<Server_FriendManager>.Instance.Send_SendRequest(strOwnerName, parsedMessage, null);
	}
	
	static private void _SendGift(string strOwnerName, SimpleJSON.JSONObject parsedMessage, FriendServerMessage serverMessage)
	{
		ServerBaseManager<Server_FriendManager>.Instance.Send_Gift(strOwnerName, parsedMessage, serverMessage);
	}
	
	static private void _SendGiftAll(string strOwnerName, SimpleJSON.JSONObject parsedMessage, FriendServerMessage serverMessage)
	{
		ServerBaseManager<Server_FriendManager>.Instance.Send_GiftAll(strOwnerName, parsedMessage, serverMessage);
	}
	
	static private void	_GetUserFriend(string strOwnerName, SimpleJSON.JSONObject parsedMessage, FriendServerMessage serverMessage)
	{
		ServerBaseManager<Server_FriendManager>.Instance.Send_GetUserFriend(strOwnerName, parsedMessage, serverMessage);
	}
	
	static private void	_SearchFriend(string strOwnerName, SimpleJSON.JSONObject parsedMessage, FriendServerMessage serverMessage)
	{
		ServerBaseManager<Server_FriendManager>.Instance.Send_SearchFriend(strOwnerName, parsedMessage, serverMessage);
	}
	
	static private void	_RemoveFriend(string strOwnerName, SimpleJSON.JSONObject parsedMessage, FriendServerMessage serverMessage)
	{
		ServerBaseManager<Server_FriendManager>.Instance.Send_RemoveFriend(strOwnerName, parsedMessage, null);
	}
	
	static private void	_CancelRequest(string strOwnerName, SimpleJSON.JSONObject parsedMessage, FriendServerMessage serverMessage)
	{
		ServerBaseManager<Server_FriendManager>.Instance.Send_CancelSendRequest(strOwnerName, parsedMessage, null);
	}
	
	static private void	_RefuseRequest(string strOwnerName, SimpleJSON.JSONObject parsedMessage, FriendServerMessage serverMessage)
	{
		ServerBaseManager<Server_FriendManager>.Instance.Send_RefuseRequest(strOwnerName, parsedMessage, null);
	}
	
	static private void	_OutUser(string strOwnerName, SimpleJSON.JSONObject parsedMessage, FriendServerMessage serverMessage)
	{
		ServerBaseManager<Server_FriendManager>.Instance.Send_OutUser(strOwnerName, parsedMessage, null);
	}

    /// <summary>
    /// Each emergence handler forwards the requester, the parsed object and serverMessage unchanged
    /// to its Server_FriendManager method.
    /// </summary>
    static private void _UpdateEmergenceInfo(string strRequester, SimpleJSON.JSONObject parseMessage, FriendServerMessage serverMessage)
    {
        ServerBaseManager<Server_FriendManager>.Instance.SendEmergenceRaidUpdate(strRequester, parseMessage, serverMessage);
    }

    static private void _RegisterEmergenceInfo(string strRequester, SimpleJSON.JSONObject parseMessage, FriendServerMessage serverMessage)
    {
        ServerBaseManager<Server_FriendManager>.Instance.SendRegisterEmergenceInfo(strRequester, parseMessage, serverMessage);
    }

    static private void _StartEmergenceStage(string strRequester, SimpleJSON.JSONObject parseMessage, FriendServerMessage serverMessage)
    {
        ServerBaseManager<Server_FriendManager>.Instance.SendStartEmergenceStage(strRequester, parseMessage, serverMessage);
    }

    static private void _EndEmergenceStage(string strRequester, SimpleJSON.JSONObject parseMessage, FriendServerMessage serverMessage)
    {
        ServerBaseManager<Server_FriendManager>.Instance.SendEndEmergenceStage(strRequester, parseMessage, serverMessage);
    }

    static private void _GetEmergenceInfo(string strRequester, SimpleJSON.JSONObject parseMessage, FriendServerMessage serverMessage)
    {
        ServerBaseManager<Server_FriendManager>.Instance.SendGetEmergenceInfo(strRequester, parseMessage, serverMessage);
    }

    static private void _AddEmergenceTime(string strRequester, SimpleJSON.JSONObject parseMessage, FriendServerMessage serverMessage)
    {
        ServerBaseManager<Server_FriendManager>.Instance.SendAddEmergenceTime(strRequester, parseMessage, serverMessage);
    }
}
#endregion
