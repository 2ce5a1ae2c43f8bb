/*
 * Keeps one player's friend state and applies the game's friend rules to it. Registered friends,
 * received requests and sent requests are held in dictionaries keyed by nickname, alongside daily
 * counters and the set of nicknames gifted since the last reset. Each action checks the
 * FriendSettings limits, changes the dictionaries, marks CHANGE_DATA and passes network work to
 * ServerInterfaces.GameFriendManager through WaitAndProcess. The completion method then reads
 * fields that were set during that call, such as IsSuccessedAcceptRequest or RecentSendRequest,
 * before chaining to RepresentInfoManager and finally the caller's callback. Expired requests are
 * removed only when a lookup runs CleanUpRequests. The four typed lists at the end are kept by
 * their own methods, which search them by nickname and never touch the dictionaries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class GameFriendInstanceManager : BaseInstanceManager
{
    /// <summary>
    /// Field initializers build every collection, so a new instance starts empty. ClearData later
    /// sets most of them to null, and only SearchedFriend rebuilds its object when it is next read.
    /// </summary>
    public GameFriendInstanceManager()
    {

    }

    //-- implement
    public override eInstanceManagerType MANAGER_TYPE { get { return eInstanceManagerType.GAME_FRIEND; } }
    /// <summary>
    /// Friend requests sent since the last reset point. SendRequest compares it with
    /// DAILY_FRIEND_REQUEST_LIMIT, and _SendRequestComplete raises it only after the server accepts
    /// a request.
    /// </summary>
    [UnityEngine.SerializeField]
    private int m_sendRequestCount = 0;
    /// <summary>
    /// Received requests accepted since the last reset point. SwitchReceivedRequestToRegisted
    /// raises it, and CheckDailyRequestAcceptable compares it with DAILY_FRIEND_ADD_LIMIT.
    /// </summary>
    [UnityEngine.SerializeField]
    private int m_acceptRequestCount = 0;
    /// <summary>
    /// Gifts sent since the last reset point, raised once for each successful SendGift.
    /// </summary>
    [UnityEngine.SerializeField]
    private int m_giftSendCount = 0;
    /// <summary>
    /// DateTime ticks of the reset point applied most recently. A computed reset point always has
    /// positive ticks, so the starting value of 0 makes the first CheckAndUpdateLimit call reset
    /// the counters.
    /// </summary>
    [UnityEngine.SerializeField]
    private Int64 m_lastFriendLimitResetDate = 0;
    /// <summary>
    /// Nicknames that have received a gift since the last reset. Being in this set blocks a second
    /// gift and makes AddRegistedFriend mark that friend as not giftable.
    /// </summary>
    [UnityEngine.SerializeField]
    private HashSet<string> m_setGiftSentFriends = new HashSet<string>();


    /// <summary>
    /// Holds the result of SearchFriend. Data is copied into this object rather than the reference
    /// being replaced, so callers can keep the reference.
    /// </summary>
    [System.NonSerialized]
    private GameFriendInstance m_searchedFriend = new GameFriendInstance();

    /// <summary>
    /// Registered friends keyed by UserNickName. CheckRequestToRegisted caps accepting new friends
    /// by comparing its count with FRIEND_LIST_LIMIT.
    /// </summary>
    [UnityEngine.SerializeField]
    private Dictionary<string, GameFriendInstance> m_dicRegistedFriend = new Dictionary<string, GameFriendInstance>();

    /// <summary>
    /// Received requests keyed by sender nickname. An entry is dropped by CleanUpRequests once the
    /// current time reaches its RequestDeleteTimeTicks.
    /// </summary>
    [UnityEngine.SerializeField]
    private Dictionary<string, GameFriendInstance> m_dicReceivedRequest = new Dictionary<string, GameFriendInstance>();

    /// <summary>
    /// Sent requests keyed by target nickname, with the same expiry rule as received requests.
    /// </summary>
    [UnityEngine.SerializeField]
    private Dictionary<string, GameFriendInstance> m_dicSendRequest = new Dictionary<string, GameFriendInstance>();

    [System.NonSerialized]
    private List<RepresentInstance> m_receivedRepresentInfoList = new List<RepresentInstance>();
    [System.NonSerialized]
    private RepresentInstance m_receivedRepresentInfo = new RepresentInstance();

    /// <summary>
    /// The four typed lists below are selected by eGameFriendInstanceType in AddFriend, GetFriend
    /// and UpdateFriend. They are kept apart from the dictionaries above.
    /// </summary>
    [UnityEngine.SerializeField]
    private List<GameFriendInstance> m_listGameFriendInstance = new List<GameFriendInstance>();
    [UnityEngine.SerializeField]
    private List<GameFriendInstance> m_listRecvRequest = new List<GameFriendInstance>();

    [UnityEngine.SerializeField]
    private List<GameFriendInstance> m_listSendRequest = new List<GameFriendInstance>();

    [UnityEngine.SerializeField]
    private List<GameFriendInstance> m_listRecommendFriend = new List<GameFriendInstance>();

    /// <summary>
    /// AcceptRequestAll empties this list before it starts its server call. No method in this class
    /// adds to it.
    /// </summary>
    public List<GameFriendInstance> AcceptRequestAllResultList = new List<GameFriendInstance>();
    /// <summary>
    /// Calls ClearData on each held instance, then empties the set, the search holder, the three
    /// dictionaries and the represent info and sets them to null. The four typed lists are only
    /// emptied, so they stay usable afterwards.
    /// </summary>
    public override void ClearData()
    {
        if (null != m_setGiftSentFriends)
        {
            m_setGiftSentFriends.Clear();
            m_setGiftSentFriends = null;
        }
        
        if (null != m_searchedFriend)
        {
            m_searchedFriend.ClearData();
            m_searchedFriend = null;
        }
        if (null != m_dicRegistedFriend)
        {
            var ptr = m_dicRegistedFriend.GetEnumerator();
            while (ptr.MoveNext())
            {
                ptr.Current.Value.ClearData();
            }
            m_dicRegistedFriend.Clear();
            m_dicRegistedFriend = null;
        }
        if (null != m_dicSendRequest)
        {
            var ptr = m_dicSendRequest.GetEnumerator();
            while (ptr.MoveNext())
            {
                ptr.Current.Value.ClearData();
            }
            m_dicSendRequest.Clear();
            m_dicSendRequest = null;
        }
        if (null != m_dicReceivedRequest)
        {
            var ptr = m_dicReceivedRequest.GetEnumerator();
            while (ptr.MoveNext())
            {
                ptr.Current.Value.ClearData();
            }
            m_dicReceivedRequest.Clear();
            m_dicReceivedRequest = null;
        }
        if (null != m_receivedRepresentInfoList)
        {
            for (int i = 0; i < m_receivedRepresentInfoList.Count; ++i)
            {
                m_receivedRepresentInfoList[i].ClearData();
            }
            m_receivedRepresentInfoList.Clear();
            m_receivedRepresentInfoList = null;
        }
        if (null != m_receivedRepresentInfo)
        {
            m_receivedRepresentInfo.ClearData();
            m_receivedRepresentInfo = null;
        }

        // These lists are emptied but not set to null, so the List properties still return a
        // working list after ClearData.
        if (null != m_listGameFriendInstance)
            m_listGameFriendInstance.Clear();
        if (null != m_listRecvRequest)
            m_listRecvRequest.Clear();
        if (null != m_listSendRequest)
            m_listSendRequest.Clear();
        if (null != m_listRecommendFriend)
            m_listRecommendFriend.Clear();
    }
    /// <summary>
    /// Each counter setter marks CHANGE_DATA only when the value really changes, so assigning the
    /// same value leaves the flag alone. The ++ and += used elsewhere go through these setters.
    /// </summary>
    public int SendRequestCount { get { return m_sendRequestCount; } set { if (value != m_sendRequestCount) { m_sendRequestCount = value; CHANGE_DATA = true; } } }
    public int AcceptRequestCount { get { return m_acceptRequestCount; } set { if (value != m_acceptRequestCount) { m_acceptRequestCount = value; CHANGE_DATA = true; } } }
    public int GiftSendCount { get { return m_giftSendCount; } set { if (value != m_giftSendCount) { m_giftSendCount = value; CHANGE_DATA = true; } } }
    public Int64 LastFriendLimitResetDate { get { return m_lastFriendLimitResetDate; } set { if (value != m_lastFriendLimitResetDate) { m_lastFriendLimitResetDate = value; CHANGE_DATA = true; } } }

    /// <summary>
    /// The getter rebuilds the holder if ClearData set it to null. The setter copies a non-null
    /// value into the existing holder, and assigning null clears the holder instead of dropping it.
    /// </summary>
    public GameFriendInstance SearchedFriend { get { if (null == m_searchedFriend) m_searchedFriend = new GameFriendInstance(); return m_searchedFriend; } set { if (null != value) value.CopyTo(SearchedFriend, true); else SearchedFriend.Clear(); } }


    //-- generic methods
    public bool CheckRequestToRegisted()
    {
        // Uses a strict comparison on the count before the new friend is added. For a limit of N,
        // one more friend is allowed at N-1 friends and none at N.
        return FriendSettings.FRIEND_LIST_LIMIT > m_dicRegistedFriend.Count;
    }
    public bool CheckGiftSendable()
    {
        // True while fewer than DAILY_TICKET_SEND_LIMIT gifts have been sent since the last reset
        // point.
        return FriendSettings.DAILY_TICKET_SEND_LIMIT > GiftSendCount;
    }
    public bool CheckRequestSendable()
    {
        return FriendSettings.DAILY_FRIEND_REQUEST_LIMIT > SendRequestCount;
    }
    public bool CheckDailyRequestAcceptable()
    {
        return FriendSettings.DAILY_FRIEND_ADD_LIMIT > AcceptRequestCount;
    }


    //-- save & load
    public override string ToString()
    {
        // Only the four counters and the reset ticks go into this JSON. Friends and requests are
        // not written.
        SimpleJSON.JSONObject jsonOBJ = JSONDataStruct.MakeDictionary();
        SimpleJSON.JSONObject jsonSendRequestList = JSONDataStruct.MakeDictionary();
        SimpleJSON.JSONObject jsonAcceptRequestList = JSONDataStruct.MakeDictionary();

        jsonOBJ["SEND_REQUEST_COUNT"] = SendRequestCount;
        jsonOBJ["ACCEPT_REQUEST_COUNT"] = AcceptRequestCount;
        jsonOBJ["GIFT_SEND_COUNT"] = GiftSendCount;
        jsonOBJ["LAST_FRIEND_LIMIT_RESET_DATE"] = LastFriendLimitResetDate;

        // The JSON object is turned into a string before Dispose is called, so the returned text
        // is not affected by disposing it.
        string ret = jsonOBJ.ToString(); jsonOBJ.Dispose();
        return ret;
    }
    public string ToStringFriendInfo()
    {
        SimpleJSON.JSONObject jsonOBJ = JSONDataStruct.MakeDictionary();
        // Reports only the two dictionary sizes. Expired received requests still count until
        // CleanUpRequests has run.
        jsonOBJ["FRIEND_COUNT"] = m_dicRegistedFriend.Count;
        jsonOBJ["RECEIVED_REQUEST_COUNT"] = m_dicReceivedRequest.Count;
        string ret = jsonOBJ.ToString(); jsonOBJ.Dispose();
        return ret;
    }


    //-- method
    private void _PassComplete(System.Action completeFunc)
    {
        // Has the shape that WaitAndProcess expects for a completion step, and ends a chain by
        // calling the caller's callback when one was given. A null callback is ignored.
        if (null != completeFunc)
        {
            completeFunc();
        }
    }
    /// <summary>
    /// The reset point is the last local FRIEND_FUNCTION_RESET_TIME hour that has passed. For
    /// example, with 5 it is today at 05:00, or yesterday at 05:00 before then. The counters and the
    /// gift-sent set reset when that point is later than the stored one. The stored value then
    /// equals that point, so later calls before the next reset return false.
    /// </summary>
    public bool CheckAndUpdateLimit()
    {
        // DateTime.Now is local time, so the reset hour follows the machine's time zone. Both
        // values compared here are Ticks counts.
        DateTime resetTime = DateTime.Now.Date.AddHours((double)FriendSettings.FRIEND_FUNCTION_RESET_TIME);
        if (DateTime.Now < resetTime)
            resetTime = resetTime.AddDays(-1);
        Int64 FRIEND_FUNCTION_RESET_DATE = resetTime.Ticks;
        if (FRIEND_FUNCTION_RESET_DATE > LastFriendLimitResetDate)
        {
            SendRequestCount = 0;
            AcceptRequestCount = 0;
            GiftSendCount = 0;
            // Emptying the set lets every friend receive a gift again. AddRegistedFriend reads
            // this set when it decides whether a friend is giftable.
            m_setGiftSentFriends.Clear();

            LastFriendLimitResetDate = FRIEND_FUNCTION_RESET_DATE;
            CHANGE_DATA = true;
            return true;
        }
        return false;
    }
    /// <summary>
    /// Removes sent and received requests whose RequestDeleteTimeTicks has been reached. A value of
    /// 0 counts as already expired. It is called at the start of each single-request lookup, so
    /// lookups never return an expired request.
    /// </summary>
    public void CleanUpRequests()
    {
        // CleanUpSend
        var cleanupList = m_dicSendRequest.Keys.ToArray(); 
        // The loop runs over a copy of the keys, because removing entries while enumerating the
        // dictionary's own Keys would throw InvalidOperationException.
        foreach (var key in cleanupList)
        {
            if (string.IsNullOrEmpty(key)) 
                continue;
            if (System.DateTime.Now.Ticks >= m_dicSendRequest[key].RequestDeleteTimeTicks)
            {
                m_dicSendRequest.Remove(key);
                CHANGE_DATA = true;
            }
        }

        //CleanUp Received
        cleanupList = m_dicReceivedRequest.Keys.ToArray();
        foreach (var key in cleanupList)
        {
            if (string.IsNullOrEmpty(key))
                continue;
            if (System.DateTime.Now.Ticks >= m_dicReceivedRequest[key].RequestDeleteTimeTicks)
            {
                m_dicReceivedRequest.Remove(key);
                CHANGE_DATA = true;
            }
        }
    }
    public void ProcessReceivedGift(string sender, long sendTimeTicks, VirtualDatabase database)
    {
        // Returns without doing anything on an empty sender, a non-positive send time, or a
        // missing database or post box.
        if (string.IsNullOrEmpty(sender) || 0 >= sendTimeTicks || null == database || database.PostBox_Instance == null)
            return;

        // Check TID
        PostTemplateData template = BaseManager<PostTemplateManager>.Instance.GetFriendPostTemplate("SEND_TO_FRIEND_TICKET");
        if (null == template)
            return;

        // Make PostBoxInstanceData
        PostBoxInstanceData[] postboxDatas = database.PostBox_Instance.CreatePostBox(template, database, ePostReasonType.FriendshipPoint);

        if (HavanaGlobal.SERVER_MODE)
        {
            //	메일로그-보낸다
            if (postboxDatas != null)
            {
                for (int i = 0; i < postboxDatas.Length; i++)
                {
                    PostBoxInstanceData postboxdata = postboxDatas[i];
                    if (postboxdata == null)
                        continue;

                    //메일 로그
                    ServerInterfaces.GameLogManager.AddMailLog(database, eMailLogType.PostCreate, postboxdata.TITLE, postboxdata.ITEM_TID, postboxdata.ITEM_COUNT, string.Empty, string.Empty);
                }
            }
        }
    }
    /// <summary>
    /// Set by DeleteRegistedFriend to the removed friend just before the server call that receives
    /// this manager.
    /// </summary>
    public GameFriendInstance DeleteProcessingRegisted { get; set; }
    /// <summary>
    /// Works out IsSendableGift from the gift-sent set, which overrides whatever
    /// CheckAndUpdateSendableGift set. A new nickname stores the given object itself. A known
    /// nickname has the incoming data copied into the stored object, and that stored object is
    /// returned. No friend-count limit is checked here.
    /// </summary>
    public GameFriendInstance AddRegistedFriend(GameFriendInstance gameFriendInstance)
    {
        if (null == gameFriendInstance)
            return null;

        gameFriendInstance.CheckAndUpdateSendableGift();
        gameFriendInstance.IsSendableGift = m_setGiftSentFriends.Contains(gameFriendInstance.UserNickName) ? false : true;
        GameFriendInstance targetInstance = GetRegistedFriend(gameFriendInstance.UserNickName);
        if (null == targetInstance)
        {
            targetInstance = gameFriendInstance;
            m_dicRegistedFriend.Add(gameFriendInstance.UserNickName, gameFriendInstance);
        }
        else
        {
            gameFriendInstance.CopyTo(targetInstance, false);
        }
        CHANGE_DATA = true;
        return targetInstance;
    }
    /// <summary>
    /// An empty nickname returns null. A known nickname returns the existing entry unchanged.
    /// Otherwise a bare REGISTED_FRIEND instance is created and added through the overload above.
    /// </summary>
    public GameFriendInstance AddRegistedFriend(string nickName)
    {
        if (string.IsNullOrEmpty(nickName))
            return null;
        GameFriendInstance serviceInstance = GetRegistedFriend(nickName);
        if (null != serviceInstance)
            return serviceInstance;
        serviceInstance = new GameFriendInstance();
        serviceInstance.Type = eGameFriendInstanceType.REGISTED_FRIEND;
        serviceInstance.UserNickName = nickName;
        return AddRegistedFriend(serviceInstance);
    }
    /// <summary>
    /// Removes the friend locally after the other user deleted this one, without any server call.
    /// It returns the removed instance, or null if the nickname was not registered.
    /// </summary>
    public GameFriendInstance DeleteRegistedFriendByOther(string deleterNickName)
    {
        GameFriendInstance findOutInstance = GetRegistedFriend(deleterNickName);
        if (null != findOutInstance)
        {
            m_dicRegistedFriend.Remove(deleterNickName);
            CHANGE_DATA = true;
        }
        return findOutInstance;
    }
    /// <summary>
    /// Removes the friend locally first, records it in DeleteProcessingRegisted, then tells the
    /// server. Once the target is found, the result is always success, whatever the server later
    /// does.
    /// </summary>
    public ePacketResult DeleteRegistedFriend(string selfNickName, string targetNickName, out GameFriendInstance deletedInstance)
    {
        deletedInstance = GetRegistedFriend(targetNickName);
        if (null == deletedInstance)
            return ePacketResult.PACKET_RESULT_FRIEND_UNKNOWN_TARGET;

        m_dicRegistedFriend.Remove(targetNickName);
        DeleteProcessingRegisted = deletedInstance;
        ServerInterfaces.GameFriendManager.DeleteRegistedFriend(selfNickName, targetNickName, this);
        CHANGE_DATA = true;

        return ePacketResult.PACKET_RESULT_SUCCESSED;
    }
    public GameFriendInstance GetRegistedFriend(string targetNickName)
    {
        GameFriendInstance findOutInstance = null;
        // TryGetValue leaves null when the nickname is missing. A null nickname makes the
        // dictionary throw ArgumentNullException, so callers must not pass null.
        m_dicRegistedFriend.TryGetValue(targetNickName, out findOutInstance);
        return findOutInstance;
    }
    public IList<GameFriendInstance> GetRegistedFriendList()
    {
        // Returns an array snapshot, so later changes to the dictionary do not show up in it.
        // Registered friends have no expiry, so no cleanup runs here.
        return m_dicRegistedFriend.Values.ToArray();
    }
    public void RefreshRegistedList(string selfNickName, System.Action completeFunc = null)
    {
        // Runs as a chain: the server updates the registered friends, then
        // _UpdateDeletedRegistedFriendComplete fetches represent info, and finally completeFunc
        // runs.
        ServerInterfaces.GameFriendManager.WaitAndProcess(ServerInterfaces.GameFriendManager.UpdateRegistedFriend(selfNickName, this), _UpdateDeletedRegistedFriendComplete, completeFunc);
    }
    void _UpdateDeletedRegistedFriendComplete(System.Action completeFunc)
    {
        // The keys are read when this step runs, so represent info is requested for the friend
        // list as it stands after the server update.
        ServerInterfaces.RepresentInfoManager.WaitAndProcess(ServerInterfaces.RepresentInfoManager.GetRepresentInfoList(m_dicRegistedFriend.Keys, null), _PassComplete, completeFunc);
    }
    public bool AddGiftSentSet(string targetNickName)
    {
        // Returns false for an empty nickname or one already gifted since the last reset. Only a
        // true result adds the nickname and marks CHANGE_DATA.
        if ( string.IsNullOrEmpty(targetNickName) || m_setGiftSentFriends.Contains(targetNickName) )
            return false;
        m_setGiftSentFriends.Add(targetNickName);
        CHANGE_DATA = true;
        return true;
    }
    public ePacketResult SendGift(VirtualDatabase database, string targetNickName, out int rewardCount, bool bSave)
    {
        rewardCount = 0;
        if (null == database)
            return ePacketResult.PACKET_RESULT_FRIEND_NOT_EXISTS_SENDABLE;
        string selfNickName = database.User_Instance.NICKNAME;
        ItemInstance itemInstance = database.Item_Instance;
        if (string.IsNullOrEmpty(selfNickName) || string.IsNullOrEmpty(targetNickName) || null == itemInstance)
            return ePacketResult.PACKET_RESULT_FRIEND_UNKNOWN_TARGET;
        // The limits are reset before the daily check, so counts left over from before the latest
        // reset point do not block a gift.
        CheckAndUpdateLimit();
        if (false == CheckGiftSendable())
            return ePacketResult.PACKET_RESULT_FRIEND_SEND_GIFT_DAILY_LIMIT; // 당일 최대치를 넘어섬
        GameFriendInstance friendInstance = GetRegistedFriend(targetNickName);
        if (null == friendInstance)
            return ePacketResult.PACKET_RESULT_FRIEND_UNKNOWN_TARGET;
        // The short-circuit means friendInstance.SendGift runs only when the nickname was newly
        // added to the set. If the set accepts the nickname but the friend refuses the gift, the
        // nickname stays in the set and ALREADY_SEND_GIFT is returned.
        if (false == AddGiftSentSet(targetNickName) || false == friendInstance.SendGift())
        {
            // 이번달 받은적이 있음
            return ePacketResult.PACKET_RESULT_FRIEND_ALREADY_SEND_GIFT;
        }
        else
        {
            GiftSendCount++;
            // The sender's reward is the fixed REWARD_SEND_GIFT for each gift. SendGiftAll adds
            // these rewards up.
            rewardCount = FriendSettings.REWARD_SEND_GIFT;

            // Send Post To Target
            ServerInterfaces.GameFriendManager.SendGift(selfNickName, targetNickName, System.DateTime.Now.Ticks);
            // SendGiftAll passes false so that ApplySendGift runs once after the whole batch
            // rather than once per friend.
            if (bSave)
                ServerInterfaces.GameFriendManager.ApplySendGift();

            if (HavanaGlobal.SERVER_MODE)
            {
                ServerInterfaces.GameLogManager.AddSocialLog(database, eSocialLogType.FriendSendGift, eSocialLogStateFriend.None, targetNickName, string.Empty);
            }
            return ePacketResult.PACKET_RESULT_SUCCESSED;
        }
    }
    /// <summary>
    /// Walks the typed friend list, but SendGift looks each friend up in the registered dictionary.
    /// Names missing from the dictionary fail with UNKNOWN_TARGET and are skipped.
    /// </summary>
    public ePacketResult SendGiftAll(VirtualDatabase database, out int sendUserCount, out int rewardCount)
    {
        sendUserCount = 0;
        rewardCount = 0;
        if (null == database)
            return ePacketResult.PACKET_RESULT_FRIEND_NOT_EXISTS_SENDABLE;
        string selfNickName = database.User_Instance.NICKNAME;
        ItemInstance itemInstance = database.Item_Instance;
        if (string.IsNullOrEmpty(selfNickName) || null == itemInstance)
            return ePacketResult.PACKET_RESULT_FRIEND_NOT_EXISTS_SENDABLE;
        ePacketResult retValue = ePacketResult.PACKET_RESULT_SUCCESSED;
        // For example, three friends with two gifts left for today: the first two succeed, the
        // third hits DAILY_LIMIT and the loop stops. That gives sendUserCount 2, one ApplySendGift
        // call, and DAILY_LIMIT as the return value.
        foreach (var iter in ListGameFriendInstance)
        {
            int rewarded = 0;
            retValue = SendGift(database, iter.UserNickName, out rewarded, false);
            if (ePacketResult.PACKET_RESULT_SUCCESSED == retValue)
            {
                sendUserCount++;
                rewardCount += rewarded;
            }
            else if (ePacketResult.PACKET_RESULT_FRIEND_SEND_GIFT_DAILY_LIMIT == retValue)
            {
                // 일일 최대치 넘었음
                break;
            }
        }
        // When nothing was sent, NOT_EXISTS_SENDABLE is returned even if the daily limit was the
        // reason, and ApplySendGift is skipped.
        if (0 == sendUserCount)
            return ePacketResult.PACKET_RESULT_FRIEND_NOT_EXISTS_SENDABLE;
        ServerInterfaces.GameFriendManager.ApplySendGift();

        // Any other failure on the last friend tried, such as ALREADY_SEND_GIFT, is not reported.
        // The batch then counts as a success.
        if (ePacketResult.PACKET_RESULT_FRIEND_SEND_GIFT_DAILY_LIMIT == retValue)
            return retValue;

        return ePacketResult.PACKET_RESULT_SUCCESSED;
    }

    /// <summary>
    /// AcceptRequest sets these two before its server call. _AcceptRequestComplete moves the
    /// request into the registered friends only if IsSuccessedAcceptRequest is true once the call
    /// ends.
    /// </summary>
    public GameFriendInstance AcceptProcessingRequest { get; set; }
    public bool IsSuccessedAcceptRequest { get; set; }
    public ePacketResult AcceptRequestAllResult { get; set; }
    public GameFriendInstance GetReceivedRequestFriend(string targetNickName)
    {
        if (string.IsNullOrEmpty(targetNickName))
            return null;
        // Cleans both request dictionaries before the lookup, so an expired request is reported as
        // missing.
        CleanUpRequests();
        GameFriendInstance findOutInstance = null;
        m_dicReceivedRequest.TryGetValue(targetNickName, out findOutInstance);
        return findOutInstance;
    }
    public IList<GameFriendInstance> GetReceivedRequestList()
    {
        // Unlike the single lookup, this does not run CleanUpRequests. Expired entries stay in the
        // snapshot until another call removes them.
        return m_dicReceivedRequest.Values.ToArray();
    }
    public void RefreshReceivedRequestList(string selfNickName, System.Action completeFunc = null)
    {
        ServerInterfaces.GameFriendManager.WaitAndProcess(ServerInterfaces.GameFriendManager.UpdateReceivedRequest(selfNickName, this), _UpdateReceivedRequestComplete, completeFunc);
    }
    void _UpdateReceivedRequestComplete(System.Action completeFunc)
    {
        ServerInterfaces.RepresentInfoManager.WaitAndProcess(ServerInterfaces.RepresentInfoManager.GetRepresentInfoList(m_dicReceivedRequest.Keys, null), _PassComplete, completeFunc);
    }
    /// <summary>
    /// The registered and daily limits are checked once for the whole batch, using the counts
    /// before any accept. Success here only means the server call was started with
    /// AcceptRequestAllResult preset to success and its list emptied.
    /// </summary>
    public ePacketResult AcceptRequestAll(string selfNickName, System.Action completeFunc = null)
    {
        if (string.IsNullOrEmpty(selfNickName))
            return ePacketResult.PACKET_RESULT_FRIEND_UNKNOWN_TARGET;
        if (0 == m_dicReceivedRequest.Count)
            return ePacketResult.PACKET_RESULT_FRIEND_NOT_EXISTS_RECEIVED_REQUEST;
        if (false == CheckRequestToRegisted())
            return ePacketResult.PACKET_RESULT_FRIEND_REGISTED_LIST_FULL;
        if (false == CheckDailyRequestAcceptable())
            return ePacketResult.PACKET_RESULT_FRIEND_REGIST_DAILY_LIMIT;
        AcceptRequestAllResult = ePacketResult.PACKET_RESULT_SUCCESSED;
        AcceptRequestAllResultList.Clear();
        // A completion step of _PassComplete means this class moves no request itself when the
        // batch ends.
        ServerInterfaces.GameFriendManager.WaitAndProcess(ServerInterfaces.GameFriendManager.AcceptRequestAll(selfNickName, this), _PassComplete, completeFunc);
        return ePacketResult.PACKET_RESULT_SUCCESSED;
    }
    /// <summary>
    /// The limits are checked before the lookup, so a full friend list reports REGISTED_LIST_FULL
    /// even when the request does not exist.
    /// </summary>
    public ePacketResult AcceptRequest(string selfNickName, string targetNickName, System.Action completeFunc = null)
    {
        if (string.IsNullOrEmpty(selfNickName))
            return ePacketResult.PACKET_RESULT_FRIEND_UNKNOWN_TARGET;
        if (false == CheckRequestToRegisted())
            return ePacketResult.PACKET_RESULT_FRIEND_REGISTED_LIST_FULL;
        if (false == CheckDailyRequestAcceptable())
            return ePacketResult.PACKET_RESULT_FRIEND_REGIST_DAILY_LIMIT;
        GameFriendInstance targetInstance = GetReceivedRequestFriend(targetNickName);
        if (null == targetInstance)
            return ePacketResult.PACKET_RESULT_FRIEND_NOT_EXISTS_RECEIVED_REQUEST;
        // The flag is reset before each call so that a result from an earlier accept cannot
        // trigger a move.
        IsSuccessedAcceptRequest = false;
        AcceptProcessingRequest = targetInstance;
        ServerInterfaces.GameFriendManager.WaitAndProcess(ServerInterfaces.GameFriendManager.AcceptRequest(selfNickName, targetNickName, this), _AcceptRequestComplete, completeFunc);
        return ePacketResult.PACKET_RESULT_SUCCESSED;
    }
    void _AcceptRequestComplete(System.Action completeFunc)
    {
        if (IsSuccessedAcceptRequest)
        {
            SwitchReceivedRequestToRegisted(AcceptProcessingRequest);
        }
        _PassComplete(completeFunc);
    }
    /// <summary>
    /// Checks the limits again, because they may have changed while the server call ran. It then
    /// takes the request out of the received dictionary, retypes it as a registered friend, clears
    /// its expiry and adds it. The AcceptRequestCount increment marks CHANGE_DATA through its
    /// setter.
    /// </summary>
    public ePacketResult SwitchReceivedRequestToRegisted(GameFriendInstance gameFriendInstance)
    {
        if (null == gameFriendInstance)
            return ePacketResult.PACKET_RESULT_FRIEND_UNKNOWN_TARGET;
        if (false == CheckRequestToRegisted())
            return ePacketResult.PACKET_RESULT_FRIEND_REGISTED_LIST_FULL;
        if (false == CheckDailyRequestAcceptable())
            return ePacketResult.PACKET_RESULT_FRIEND_REGIST_DAILY_LIMIT;

        m_dicReceivedRequest.Remove(gameFriendInstance.UserNickName);
        gameFriendInstance.Type = eGameFriendInstanceType.REGISTED_FRIEND;
        // A delete time of 0 would count as expired if the object ever went back into a request
        // dictionary. Registered friends are never checked for expiry.
        gameFriendInstance.RequestDeleteTimeTicks = 0;
        AddRegistedFriend(gameFriendInstance);
        AcceptRequestCount++;
        return ePacketResult.PACKET_RESULT_SUCCESSED;
    }
    /// <summary>
    /// Removes the request locally, then notifies the server. The refused instance is returned
    /// through the out parameter, and is null on a bad nickname or a missing request.
    /// </summary>
    public ePacketResult RefuseRequest(string selfNickName, string targetNickName, out GameFriendInstance refusedInstance)
    {
        refusedInstance = null;
        if (string.IsNullOrEmpty(selfNickName) || string.IsNullOrEmpty(targetNickName))
            return ePacketResult.PACKET_RESULT_FRIEND_UNKNOWN_TARGET;
        refusedInstance = GetReceivedRequestFriend(targetNickName);
        if (null == refusedInstance)
            return ePacketResult.PACKET_RESULT_FRIEND_NOT_EXISTS_RECEIVED_REQUEST;
        m_dicReceivedRequest.Remove(targetNickName);
        ServerInterfaces.GameFriendManager.RefuseRequest(selfNickName, targetNickName);
        CHANGE_DATA = true;
        return ePacketResult.PACKET_RESULT_SUCCESSED;
    }
    /// <summary>
    /// Adds an instance as given, with no expiry or count-limit check. It returns false when the
    /// sender is already listed, and it does not mark CHANGE_DATA.
    /// </summary>
    public bool AddReceivedRequest(GameFriendInstance recvFriend)
    {
        if (null == recvFriend)
            return false;
        GameFriendInstance gameFriend = GetReceivedRequestFriend(recvFriend.UserNickName);
        if (null != gameFriend)
            return false;
        m_dicReceivedRequest[recvFriend.UserNickName] = recvFriend;
        return true;
    }
    public GameFriendInstance AddReceivedRequest(string senderNickName, long requestDeleteTimeTicks, bool bCheckLimit = true)
    {
        // Rejects an empty sender and any delete time that is not in the future, so a request that
        // has already expired is never stored.
        if (string.IsNullOrEmpty(senderNickName) || 0 >= requestDeleteTimeTicks || DateTime.Now.Ticks >= requestDeleteTimeTicks)
            return null;
        GameFriendInstance findOutInstance = GetReceivedRequestFriend(senderNickName);
        if (null == findOutInstance)
        {
            // The receive limit applies only to new senders. For a limit of N with N requests
            // stored, a new sender gets null, but a sender already listed still has its expiry
            // updated.
            if (bCheckLimit && FriendSettings.FRIEND_RECEIVE_LIST_LIMIT <= m_dicReceivedRequest.Count)
                return null;
            findOutInstance = new GameFriendInstance();
            findOutInstance.Type = eGameFriendInstanceType.RECEIVED_REQUEST;
            findOutInstance.UserNickName = senderNickName;
            m_dicReceivedRequest[findOutInstance.UserNickName] = findOutInstance;
        }
        findOutInstance.RequestDeleteTimeTicks = requestDeleteTimeTicks;
        // CHANGE_DATA is set to the instance's FreshData value instead of being set to true.
        CHANGE_DATA = findOutInstance.FreshData;
        return findOutInstance;
    }
    /// <summary>
    /// Drops a received request after its sender withdrew it. This is a local change only.
    /// </summary>
    public void CancelReceivedRequest(string cancelerNickName)
    {
        GameFriendInstance findOutInstance = GetReceivedRequestFriend(cancelerNickName);
        if (null != findOutInstance)
        {
            m_dicReceivedRequest.Remove(cancelerNickName);
            CHANGE_DATA = true;
        }
    }

    public GameFriendInstance RecentSendRequest { get; set; }
    public GameFriendInstance RecentCanceledSendRequest { get; set; }
    /// <summary>
    /// False when no request is pending. Otherwise it reads IsRequestReceptible, which SendRequest
    /// presets to false, so it turns true only if the server call sets it.
    /// </summary>
    public bool IsSuccessedRecentSendRequest { get { if (null == RecentSendRequest) return false; else return RecentSendRequest.IsRequestReceptible; } }
    public bool AddSendRequest(GameFriendInstance sendFriend)
    {
        if (null == sendFriend)
            return false;
        GameFriendInstance gameFriend = GetSendRequestFriend(sendFriend.UserNickName);
        if (null != gameFriend)
            return false;
        m_dicSendRequest[sendFriend.UserNickName] = sendFriend;
        return true;
    }
    /// <summary>
    /// Same checks as the received-request version, except that sent requests have no count limit.
    /// </summary>
    public GameFriendInstance AddSendRequest(string targetNickName, long requestDeleteTimeTicks)
    {
        if (string.IsNullOrEmpty(targetNickName) || 0 >= requestDeleteTimeTicks || DateTime.Now.Ticks >= requestDeleteTimeTicks)
            return null;
        GameFriendInstance findOutInstance = GetSendRequestFriend(targetNickName);
        if (null == findOutInstance)
        {
            findOutInstance = new GameFriendInstance();
            findOutInstance.Type = eGameFriendInstanceType.SEND_REQUEST;
            findOutInstance.UserNickName = targetNickName;
            m_dicSendRequest[findOutInstance.UserNickName] = findOutInstance;
        }
        findOutInstance.RequestDeleteTimeTicks = requestDeleteTimeTicks;
        CHANGE_DATA = findOutInstance.FreshData;
        return findOutInstance;
    }
    public GameFriendInstance DeleteSendRequest(string targetNickName)
    {
        if (string.IsNullOrEmpty(targetNickName))
            return null;
        GameFriendInstance findOutInstance = null;
        // Uses TryGetValue directly without running CleanUpRequests, so an expired entry can still
        // be removed and returned here.
        if (m_dicSendRequest.TryGetValue(targetNickName, out findOutInstance))
        {
            m_dicSendRequest.Remove(targetNickName);
            CHANGE_DATA = true;
        }
        return findOutInstance;
    }
    public GameFriendInstance GetSendRequestFriend(string targetNickName)
    {
        if (string.IsNullOrEmpty(targetNickName))
            return null;
        CleanUpRequests();
        GameFriendInstance findOutInstance = null;
        m_dicSendRequest.TryGetValue(targetNickName, out findOutInstance);
        return findOutInstance;
    }
    public IList<GameFriendInstance> GetSendRequestList()
    {
        return m_dicSendRequest.Values.ToArray();
    }
    public void RefreshSendRequestList(string selfNickName, System.Action completeFunc = null)
    {
        // The same two-step chain as the other refreshes: the server updates the sent requests,
        // then represent info is fetched for the resulting keys.
        ServerInterfaces.GameFriendManager.WaitAndProcess(ServerInterfaces.GameFriendManager.UpdateSentRequest(selfNickName, this), _RefreshSendRequestListComplete, completeFunc);
    }
    void _RefreshSendRequestListComplete(System.Action completeFunc)
    {
        ServerInterfaces.RepresentInfoManager.WaitAndProcess(ServerInterfaces.RepresentInfoManager.GetRepresentInfoList(m_dicSendRequest.Keys, null), _PassComplete, completeFunc);
    }
    /// <summary>
    /// Removes the request locally first and records it in RecentCanceledSendRequest, then passes
    /// this manager to the server cancel call.
    /// </summary>
    public ePacketResult CancelSendRequest(string selfNickName, string targetNickName, out GameFriendInstance canceledInstance)
    {
        canceledInstance = null;
        if (string.IsNullOrEmpty(selfNickName) || string.IsNullOrEmpty(targetNickName))
            return ePacketResult.PACKET_RESULT_FRIEND_UNKNOWN_TARGET;
        canceledInstance = GetSendRequestFriend(targetNickName);
        if (null == canceledInstance)
            return ePacketResult.PACKET_RESULT_FRIEND_NOT_EXISTS_SEND_REQUEST;
        m_dicSendRequest.Remove(targetNickName);
        RecentCanceledSendRequest = canceledInstance;
        ServerInterfaces.GameFriendManager.CancelRequest(selfNickName, targetNickName, this);
        CHANGE_DATA = true;
        return ePacketResult.PACKET_RESULT_SUCCESSED;
    }

    public void SearchFriend(string targetNickName, System.Action completeFunc)
    {
        GameFriendInstance findOutInstance = null;
        // Searches the local data in a fixed order: registered, then received, then sent. The
        // first match is copied into SearchedFriend with no server request. The second and third
        // lookups also run CleanUpRequests.
        if ((findOutInstance = GetRegistedFriend(targetNickName)) != null || (findOutInstance = GetReceivedRequestFriend(targetNickName)) != null || (findOutInstance = GetSendRequestFriend(targetNickName)) != null)
        {
            findOutInstance.CopyTo(SearchedFriend, false);
            _SearchFriendComplete(completeFunc);
            return;
        }
        // A nickname not held locally is marked RECOMMENDED with the searched name before the
        // server call fills in SearchedFriend.
        SearchedFriend.Type = eGameFriendInstanceType.RECOMMENDED;
        SearchedFriend.UserNickName = targetNickName;
        ServerInterfaces.GameFriendManager.WaitAndProcess(ServerInterfaces.GameFriendManager.GetFriendInfo(targetNickName, SearchedFriend), _SearchFriendComplete, completeFunc);
    }
    void _SearchFriendComplete(System.Action completeFunc)
    {
        // When the holder is empty after the search, the represent-info request is skipped and the
        // callback runs straight away.
        if (SearchedFriend.IsEmpty)
        {
            _PassComplete(completeFunc);
            return;
        }
        ServerInterfaces.RepresentInfoManager.WaitAndProcess(ServerInterfaces.RepresentInfoManager.GetRepresentInfo(SearchedFriend.UserNickName, null), _PassComplete, completeFunc);
    }

    /// <summary>
    /// Checks in this order: empty name, already a friend, a request pending in either direction,
    /// then the daily limit after the reset update. The first failing check decides the result.
    /// </summary>
    public ePacketResult SendRequest(string selfNickName, string targetNickName, System.Action completeFunc)
    {
        if (string.IsNullOrEmpty(targetNickName))
            return ePacketResult.PACKET_RESULT_FRIEND_UNKNOWN_TARGET;

        if (null != GetRegistedFriend(targetNickName))
            return ePacketResult.PACKET_RESULT_FRIEND_ALREADY_REGISTED;

        if (null != GetSendRequestFriend(targetNickName) || null != GetReceivedRequestFriend(targetNickName))
            return ePacketResult.PACKET_RESULT_FRIEND_ALREADY_EXIST_REQUEST;

        CheckAndUpdateLimit();
        // Same test as CheckRequestSendable, written inline.
        if (FriendSettings.DAILY_FRIEND_REQUEST_LIMIT <= SendRequestCount)
            return ePacketResult.PACKET_RESULT_FRIEND_SEND_REQUEST_DAILY_LIMIT;

        RecentSendRequest = new GameFriendInstance();
        RecentSendRequest.Type = eGameFriendInstanceType.SEND_REQUEST;
        RecentSendRequest.UserNickName = targetNickName;
        // Expiry is the current time plus FRIEND_RECEIVE_LIST_STORE_TIME hours in ticks. For
        // example, 72 hours adds 72 × 36,000,000,000 ticks.
        RecentSendRequest.RequestDeleteTimeTicks = System.DateTime.Now.Ticks + FriendSettings.FRIEND_RECEIVE_LIST_STORE_TIME * TimeSpan.TicksPerHour;
        RecentSendRequest.IsRequestReceptible = false;
        // The request is not stored and not counted yet. Both happen only in _SendRequestComplete.
        ServerInterfaces.GameFriendManager.WaitAndProcess(ServerInterfaces.GameFriendManager.SendRequest(selfNickName, targetNickName, this), _SendRequestComplete, completeFunc);
        return ePacketResult.PACKET_RESULT_SUCCESSED;
    }
    void _SendRequestComplete(System.Action completeFunc)
    {
        // A request the server accepted is stored, replacing any entry for that nickname, and
        // counted. Otherwise RecentSendRequest becomes null, so IsSuccessedRecentSendRequest reads
        // false afterwards.
        if (IsSuccessedRecentSendRequest)
        {
            m_dicSendRequest[RecentSendRequest.UserNickName] = RecentSendRequest;
            SendRequestCount += 1;
            CHANGE_DATA = true;
        }
        else
        {
            RecentSendRequest = null;
        }
        _PassComplete(completeFunc);
    }
    /// <summary>
    /// These return the live lists. UpdateList replaces the list objects, so a reference taken
    /// earlier no longer reflects this manager after that.
    /// </summary>
    public List<GameFriendInstance> ListGameFriendInstance { get { return m_listGameFriendInstance; } }
    public List<GameFriendInstance> ListReceivedRequest { get { return m_listRecvRequest; } }
    public List<GameFriendInstance> ListSendRequest { get { return m_listSendRequest; } }
    public List<GameFriendInstance> ListRecommendedFriend { get { return m_listRecommendFriend; } }
    /// <summary>
    /// List-only cancel: removes the first sent entry with the same nickname, leaving
    /// m_dicSendRequest as it is.
    /// </summary>
    public bool CancelSendRequest(GameFriendInstance friendInstance)
    {
        if (friendInstance == null)
            return false;

        // 보냈던 친구 요청 찾기 
        GameFriendInstance GameFriendInstanceFind = GetFriend(eGameFriendInstanceType.SEND_REQUEST, friendInstance.UserNickName);
        if (GameFriendInstanceFind == null)
            return false;

        ListSendRequest.Remove(GameFriendInstanceFind);
        return true;
    }
    /// <summary>
    /// The result reflects only the removal from the sent list. AddFriend runs either way and
    /// places the instance by its own Type, so it reaches the friend list only if that Type is
    /// REGISTED_FRIEND.
    /// </summary>
    public bool AcceptedSendRequest(GameFriendInstance friendInstance)
    {
        if (friendInstance == null)
            return false;

        // 보냈던 친구 요청 리스트에서 삭제 (친구 요청이 받아들여졌으니까요.)
        GameFriendInstance GameFriendInstanceFind = GetFriend(eGameFriendInstanceType.SEND_REQUEST, friendInstance.UserNickName);

        bool retValue = false;

        if (GameFriendInstanceFind != null)
            retValue = ListSendRequest.Remove(GameFriendInstanceFind);
        AddFriend(friendInstance);

        return retValue;
    }
    /// <summary>
    /// Returns false when no sent entry has this nickname. Nothing is added anywhere.
    /// </summary>
    public bool RefusedSendRequest(GameFriendInstance friendInstance)
    {
        if (friendInstance == null)
            return false;

        // 보냈던 친구 요청 리스트에서 삭제
        GameFriendInstance GameFriendInstanceFind = GetFriend(eGameFriendInstanceType.SEND_REQUEST, friendInstance.UserNickName);

        bool retValue = false;
        if (GameFriendInstanceFind != null)
            retValue = ListSendRequest.Remove(GameFriendInstanceFind);

        return retValue;
    }
    /// <summary>
    /// Removes the first received entry whose nickname matches. It returns false when there is
    /// none.
    /// </summary>
    public bool DeleteReceivedRequest(GameFriendInstance friendInstance)
    {
        if (friendInstance == null)
            return false;

        // 받은 요청 리스트에서 삭제
        GameFriendInstance GameFriendInstanceFind = GetFriend(eGameFriendInstanceType.RECEIVED_REQUEST, friendInstance.UserNickName);
        if (GameFriendInstanceFind == null)
            return false;

        ListReceivedRequest.Remove(GameFriendInstanceFind);
        return true;
    }
    /// <summary>
    /// Always returns true for a non-null instance, whether or not a received entry was found and
    /// removed. The instance is added to the list matching its own Type.
    /// </summary>
    public bool ApplyReceivedRequest(GameFriendInstance friendInstance)
    {
        if (friendInstance == null)
            return false;

        // 적용
        GameFriendInstance GameFriendInstanceFind = GetFriend(eGameFriendInstanceType.RECEIVED_REQUEST, friendInstance.UserNickName);
        if (GameFriendInstanceFind != null)
            ListReceivedRequest.Remove(GameFriendInstanceFind);
        AddFriend(friendInstance);
        return true;
    }
    /// <summary>
    /// Adds with no duplicate check, so calling it twice for the same friend gives two entries. A
    /// Type not covered by the switch is ignored.
    /// </summary>
    public void AddFriend(GameFriendInstance friendInstance)
    {
        if (friendInstance == null)
            return;

        List<GameFriendInstance> listInstance = null;

        switch(friendInstance.Type)
        {
            case eGameFriendInstanceType.REGISTED_FRIEND:       listInstance = ListGameFriendInstance;      break;
            case eGameFriendInstanceType.RECEIVED_REQUEST:      listInstance = ListReceivedRequest;         break;
            case eGameFriendInstanceType.SEND_REQUEST:          listInstance = ListSendRequest;             break;
            case eGameFriendInstanceType.RECOMMENDED:           listInstance = ListRecommendedFriend;       break;
        }
        if (listInstance == null)
            return;
        listInstance.Add(friendInstance);
    }
    /// <summary>
    /// A linear search using ordinal string equality that returns the first entry with the
    /// nickname, or null. A Type not covered by the switch also returns null.
    /// </summary>
    public GameFriendInstance GetFriend(eGameFriendInstanceType friendType, string targetNickName)
    {   
        List<GameFriendInstance> listInstance = null;

        switch (friendType)
        {
            case eGameFriendInstanceType.REGISTED_FRIEND:       listInstance = ListGameFriendInstance; break;
            case eGameFriendInstanceType.RECEIVED_REQUEST:      listInstance = ListReceivedRequest; break;
            case eGameFriendInstanceType.SEND_REQUEST:          listInstance = ListSendRequest; break;
            case eGameFriendInstanceType.RECOMMENDED:           listInstance = ListRecommendedFriend; break;
        }

        if (listInstance == null)
            return null;

        foreach(var GameFriendInstance in listInstance)
        {
            if (GameFriendInstance.UserNickName != targetNickName)
                continue;
            
            return GameFriendInstance;
        }
        return null;
    }
    /// <summary>
    /// Each item goes through ApplyReceivedRequest, so each one is removed from the received list
    /// if present and added by its own Type.
    /// </summary>
    public void ApplyAllReceivedRequest(List<GameFriendInstance> newGameFriendList)
    {
        if (newGameFriendList == null)
            return;

        foreach(GameFriendInstance newInstance in newGameFriendList)
        {
            ApplyReceivedRequest(newInstance);
        }
    }
    /// <summary>
    /// List-only removal of a friend, separate from the dictionary overload that also calls the
    /// server.
    /// </summary>
    public bool DeleteRegistedFriend(GameFriendInstance friendInstance)
    {
        if (friendInstance == null)
            return false;

        GameFriendInstance findInstance = GetFriend(eGameFriendInstanceType.REGISTED_FRIEND, friendInstance.UserNickName);
        if (null == findInstance)
            return false;

        ListGameFriendInstance.Remove(findInstance);

        return true;
    }
    /// <summary>
    /// Stores the given list object itself, not a copy, so later changes the caller makes to it
    /// show up here. A null list leaves the current one in place.
    /// </summary>
    public void UpdateList(eGameFriendInstanceType listType, List<GameFriendInstance> newGameFriendList)
    {
        if (newGameFriendList == null)
            return;

        switch (listType)
        {
            case eGameFriendInstanceType.REGISTED_FRIEND:       m_listGameFriendInstance = newGameFriendList; break;
            case eGameFriendInstanceType.RECEIVED_REQUEST:      m_listRecvRequest = newGameFriendList; break;
            case eGameFriendInstanceType.SEND_REQUEST:          m_listSendRequest = newGameFriendList; break;
            case eGameFriendInstanceType.RECOMMENDED:           m_listRecommendFriend = newGameFriendList; break;
        }
    }
    /// <summary>
    /// Matches on UUID, not on nickname, and replaces the first matching slot with the new object.
    /// Null slots are skipped, and false is returned when nothing matched or the Type has no list.
    /// </summary>
    public bool UpdateFriend(GameFriendInstance newInstance)
    {
        if (newInstance == null)
            return false;

        List<GameFriendInstance> listFriend = null;
        
        switch(newInstance.Type)
        {
            case eGameFriendInstanceType.REGISTED_FRIEND:       listFriend = ListGameFriendInstance; break;
            case eGameFriendInstanceType.RECEIVED_REQUEST:      listFriend = ListReceivedRequest; break;
            case eGameFriendInstanceType.SEND_REQUEST:          listFriend = ListSendRequest; break;
            case eGameFriendInstanceType.RECOMMENDED:           listFriend = ListRecommendedFriend; break;
        }

        if (listFriend == null)
            return false;

        for (int i = 0; i < listFriend.Count; i++)
        {
            if (listFriend[i] == null)
                continue;

            if (listFriend[i].UUID == newInstance.UUID)
            {
                listFriend[i] = newInstance;
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Moves a nickname from the recommended list into the sent list. friendInstance must be
    /// non-null, because its nickname is read before any check.
    /// </summary>
    public void AddSentRequest(GameFriendInstance friendInstance)
    {
        // 이전에 많이 알 수도 있는 친구가 아니라 친구 요청 리스트로 넘어감.
        GameFriendInstance findInstance = GetFriend(eGameFriendInstanceType.RECOMMENDED, friendInstance.UserNickName);
        if (findInstance != null) 
            ListRecommendedFriend.Remove(findInstance);

        ListSendRequest.Add(friendInstance);
    }
    /// <summary>
    /// Returns false when the nickname is not among the recommended entries. Otherwise the first
    /// matching entry is removed.
    /// </summary>
    public bool DeleteRecommend(GameFriendInstance friendInstance)
    {
        if (friendInstance == null)
            return false;

        GameFriendInstance findInstance = GetFriend(eGameFriendInstanceType.RECOMMENDED, friendInstance.UserNickName);
        
        if (findInstance == null)
            return false;

        ListRecommendedFriend.Remove(findInstance);
        return true;
    }
}
