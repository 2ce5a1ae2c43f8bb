/*
 * Manages friend relations against GameDatabaseManager. Most public calls start a coroutine that
 * reads either a target's friend info or this user's event lists, waits for the reply, updates a
 * caller-supplied GameFriendInstanceManager, and records an event under the target's nickname.
 * Target lookups go through _GetFriendInfo, which fills a GameFriendInstance slot that the
 * instance manager owns and caches the counts per nickname; GetRecommendedList draws its
 * candidates from that cache. The Update* coroutines apply the deleted, accepted, received,
 * canceled and refused lists and then clear them on the server. Gifts are buffered by SendGift and
 * written in one bulk call by ApplySendGift.
 */
using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

public class GameFriendManager : BaseManager<GameFriendManager>
                                , IGameFriendManager
{

    #region > Properties..

    /// <summary>
    /// Write buffer shared by every SendGift call; gift writes pile up here until ApplySendGift
    /// sends them in one bulk call and empties it.
    /// </summary>
    private StringBuilder m_dbStringBuilder = new StringBuilder();
    /// <summary>
    /// Set once by Start and never set back to false in this class.
    /// </summary>
    public bool IsReady { get; private set; }

    /// <summary>
    /// 서버에 등록된 전체 유저 중에 검색된 유저 정보 (자신을 제외한 모든 유저에 대한 친구 정보가 누적됨).
    /// </summary>
    private Dictionary<string, GameFriendInstance> m_dicWholeGameFriendInfo = new Dictionary<string, GameFriendInstance>();

    // 요청받은 코루틴 정보를 기억했다가, _AcceptRequestAll()에서 차례로 읽는다.
    private Dictionary<Coroutine, GameFriendInstance> tempCoroutineDic = new Dictionary<Coroutine, GameFriendInstance>();

    /// <summary>
    /// Scratch sets reused by GetRecommendedList; both are cleared at the start of each call, so
    /// their contents only hold between calls.
    /// </summary>
    private HashSet<string> m_tempNickNameSet = new HashSet<string>();
    /// <summary>
    /// GetRecommendedList returns this same set object, so a later call clears and refills what an
    /// earlier caller received; callers that keep it must copy it.
    /// </summary>
    private HashSet<GameFriendInstance> m_tempRecommendedSet = new HashSet<GameFriendInstance>();

    #endregion

    //------------------------------------------------------------------------------------------//


	IEnumerator Start()
	{
        // IsReady stays false until the database connects.
        while( !BaseManager<GameDatabaseManager>.Instance.IsConnected )
        {
            // Polls once per frame.
            yield return null;
        }
        IsReady = true;
    }


    /// <summary>
    /// Upserts a nickname into the whole-user cache. An unseen nickname gets a new instance typed
    /// RECOMMENDED; a known one keeps its instance and Type. Both get the fresh counts and a
    /// recomputed receptibility.
    /// </summary>
    private void UpdateWholeGameFriendInfo(string userNickName, int friendCount, int receivedRequestCount)
    {
        // Null or empty nicknames are never cached, so every dictionary key is non-empty.
        if ( string.IsNullOrEmpty( userNickName ) ) return;

        GameFriendInstance friendInstance = null;
        if ( !m_dicWholeGameFriendInfo.TryGetValue( userNickName, out friendInstance ) )
        {
            friendInstance = new GameFriendInstance
            {
                UserNickName = userNickName,
                Type = eGameFriendInstanceType.RECOMMENDED
            };
            m_dicWholeGameFriendInfo.Add( userNickName, friendInstance );
        }
        friendInstance.FriendCount = friendCount;
        friendInstance.ReceivedRequestCount = receivedRequestCount;
        // Recomputes IsRequestReceptible from the two counts just stored.
        friendInstance.RequestReceptible( friendCount, receivedRequestCount );
    }


    /// <summary>
    /// Runs processFunc after the given coroutine finishes and passes it completeFunc, so
    /// processFunc decides when completion fires; with a null processFunc, completeFunc is never
    /// called.
    /// </summary>
    public void WaitAndProcess( Coroutine coroutine, System.Action<System.Action> processFunc, System.Action completeFunc )
    {
        StartCoroutine( _WaitAndProcess( coroutine, processFunc, completeFunc ) );
    }

    IEnumerator _WaitAndProcess( Coroutine coroutine, System.Action<System.Action> processFunc, System.Action completeFunc )
    {
        // Yielding a Coroutine suspends this one until that coroutine has finished.
        yield return coroutine;
        if ( null != processFunc ) { processFunc( completeFunc ); }
    }


    /// <summary>
    /// targetNickName 에 해당하는 친구정보를 리턴한다.
    /// </summary>
    public Coroutine GetFriendInfo( string targetNickName, GameFriendInstance gameFriendInstance )
    {
        // Callers can yield the returned Coroutine to wait for the lookup; the result lands in
        // gameFriendInstance, not in a return value.
        return StartCoroutine( _GetFriendInfo( targetNickName, gameFriendInstance ) );
    }
    /// <summary>
    /// Fills output with the target's counts. On a null bucket, an unreadable reply, or JSON that
    /// is not an object, output is cleared and marked unable to receive requests, so callers can
    /// test it after yielding. A null output or an empty nickname returns at once and leaves
    /// everything untouched.
    /// </summary>
    private IEnumerator _GetFriendInfo( string targetNickName, GameFriendInstance output )
    {
        if ( string.IsNullOrEmpty( targetNickName ) ||
             null == output ) { yield break; }

        GameDBBucket bucket = BaseManager<GameDatabaseManager>.Instance.GetFriendInfo( targetNickName );
        if ( null != bucket )
        {
            // The bucket is yielded before TryGetValue, so the reply is read only after this
            // coroutine resumes.
            yield return bucket;

            // 정상적인 응답을 받았다면 문자열화된 JSON 데이터가 날아온다.
            string friendInfoString = string.Empty;
            if ( bucket.TryGetValue( out friendInfoString ) )
            {
                // The reply must parse to a JSON object; an array or a scalar falls through to the
                // clear below.
                JSONObject friendInfo = JSON.Parse( friendInfoString ) as JSONObject;
                if ( null != friendInfo )
                {
                    // Example: a reply of {"FRIEND_COUNT":3,"RECEIVED_REQUEST_COUNT":1} sets
                    // FriendCount to 3 and ReceivedRequestCount to 1, then derives
                    // IsRequestReceptible from them.
                    output.FriendCount = JSONDataStruct.GetDataInt( friendInfo, "FRIEND_COUNT" );
                    output.ReceivedRequestCount = JSONDataStruct.GetDataInt( friendInfo, "RECEIVED_REQUEST_COUNT" );
                    output.RequestReceptible( output.FriendCount, output.ReceivedRequestCount );

                    // Records the counts in the whole-user cache, which makes this nickname a
                    // candidate for GetRecommendedList.
                    UpdateWholeGameFriendInfo( targetNickName, output.FriendCount, output.ReceivedRequestCount );

                    // Returning here skips the failure reset at the end.
                    yield break;
                }
                else if ( null != friendInfo )
                {
                    friendInfo.Dispose();
                }
            }
        }

        // 데이터를 읽어오지 못했을 경우에 클리어해준다.
        output.Clear();
        output.IsRequestReceptible = false;
    }



	/// <summary>
	/// 서버와 클라이언트가 가지고 있는 친구 관계 이벤트에 대한 기억장치를 스캔해서 파싱/가공한다.
	/// 1. 상대가 내 친구 등록을 지운 상황.
	/// 2. 상대가 내 친구 등록 요청을 받아들인 상황.
	/// </summary>
	public Coroutine UpdateRegistedFriend( string selfNickName, GameFriendInstanceManager gameFriendInstanceManager )
	{
		return StartCoroutine( _UpdateRegistedFriend( selfNickName, gameFriendInstanceManager ) );
	}
	/// <summary>
	/// Both lists arrive as {"List":[nicknames]}. Each is cleared on the server only after a
	/// non-empty list has been applied, so an empty or missing List leaves the server copy
	/// unchanged.
	/// </summary>
	private IEnumerator _UpdateRegistedFriend( string selfNickName, GameFriendInstanceManager gameFriendInstanceManager )
	{
        if ( string.IsNullOrEmpty( selfNickName ) ||
             null == gameFriendInstanceManager )
        { yield break; }

        // 제거된 친구 이벤트를 읽어들인다.
        GameDBBucket deletedBucket = BaseManager<GameDatabaseManager>.Instance.GetFriendDeletedRegistedAll( selfNickName );
        // Both reads are issued before either is awaited, so the two database requests overlap.
        GameDBBucket acceptedBucket = BaseManager<GameDatabaseManager>.Instance.GetFriendAcceptedRequestAll( selfNickName );

        // 제거된 친구 이벤트 개수만큼 루프.
        if (null != deletedBucket)
        {
            yield return deletedBucket;

            // 정상적인 JSON 응답을 받았다면,
            string deletedRegistedListString = string.Empty;
            if (deletedBucket.TryGetValue(out deletedRegistedListString))
            {
                JSONObject deletedRegistedListObject = JSON.Parse(deletedRegistedListString) as JSONObject;
                if (null != deletedRegistedListObject)
                {
                    JSONArray deletedRegistedList = JSONDataStruct.GetDataObject<JSONArray>(deletedRegistedListObject, "List");
                    if ( null != deletedRegistedList &&
                         deletedRegistedList.Count != 0 )
                    {
                        // 리스트에 등록된 닉네임을 꺼내서 삭제처리.
                        for ( int i = 0, iMax = deletedRegistedList.Count; i < iMax; ++i )
                        {
                            // Example: {"List":["abc","def"]} removes abc and def from the
                            // registered friends, then clears the server list once.
                            string targetNickName = deletedRegistedList[i];
                            gameFriendInstanceManager.DeleteRegistedFriendByOther( targetNickName );
                        }

                        // 제거된 친구 이벤트 리스트를 DB에서 초기화한다.
                        BaseManager<GameDatabaseManager>.Instance.ClearFriendDeletedRegisted( selfNickName );
                    }

                    if (null != deletedRegistedListObject) { deletedRegistedListObject.Dispose(); }
                    deletedRegistedListObject = null;
                }
            }
        }

        // 수락된 이벤트 개수만큼 루프.
        if (null != acceptedBucket)
        {
            // _UpdateSentRequest reads and clears this same accepted list through the same calls,
            // so the two coroutines share one source of accept events.
            yield return acceptedBucket;

            // 정상적인 JSON 응답을 받았다면,
            string acceptorListString = string.Empty;
            if (acceptedBucket.TryGetValue(out acceptorListString))
            {
                JSONObject acceptedListObject = JSON.Parse(acceptorListString) as JSONObject;
                if (null != acceptedListObject)
                {
                    JSONArray acceptedList = JSONDataStruct.GetDataObject<JSONArray>(acceptedListObject, "List");
                    if ( null != acceptedList &&
                         acceptedList.Count != 0 )
                    {
                        // 리스트에 등록된 닉네임을 꺼내서 삭제처리.
                        for ( int i = 0, iMax = acceptedList.Count; i < iMax; ++i )
                        {
                            string targetNickName = acceptedList[i];
                            gameFriendInstanceManager.DeleteSendRequest( targetNickName );
                            // Each accepter's pending sent request is dropped first, then the
                            // accepter is added as a registered friend.
                            gameFriendInstanceManager.AddRegistedFriend( targetNickName );
                        }

                        // 수락된 이벤트 리스트를 DB에서 초기화한다.
                        BaseManager<GameDatabaseManager>.Instance.ClearFriendAcceptedRequest( selfNickName );
                    }

                    if (null != acceptedListObject) { acceptedListObject.Dispose(); }
                    acceptedListObject = null;
                }
            }
        }
    }


    /// <summary>
    /// 서버에 받은 요청 친구 이벤트를 폴링해서 파싱/가공한다.
    /// </summary>
    public Coroutine UpdateReceivedRequest( string selfNickName, GameFriendInstanceManager gameFriendInstanceManager )
    {
        return StartCoroutine( _UpdateReceivedRequest( selfNickName, gameFriendInstanceManager ) );
    }
    /// <summary>
    /// Received requests arrive as a JSON object keyed by sender nickname, with one tick value per
    /// sender. Canceled requests use the {"List":[...]} array shape.
    /// </summary>
    private IEnumerator _UpdateReceivedRequest( string selfNickName, GameFriendInstanceManager gameFriendInstanceManager )
    {
        if ( string.IsNullOrEmpty( selfNickName ) ||
             null == gameFriendInstanceManager )
        { yield break; }

        // 받은 요청 이벤트를 읽어들인다.
        GameDBBucket receivedBucket = BaseManager<GameDatabaseManager>.Instance.GetFriendReceivedRequestAll( selfNickName );
        // As in _UpdateRegistedFriend, both reads are in flight before either is awaited.
        GameDBBucket canceledBucket = BaseManager<GameDatabaseManager>.Instance.GetFriendCanceledRequestAll( selfNickName );

        // 받은 요청 이벤트 개수만큼 루프.
        if ( null != receivedBucket )
        {
            yield return receivedBucket;

            // 정상적인 JSON 응답을 받았다면,
            string receivedRequestListString = string.Empty;
            if ( receivedBucket.TryGetValue( out receivedRequestListString ) )
            {
                JSONObject requestSenderList = JSON.Parse( receivedRequestListString ) as JSONObject;
                // An empty object skips the loop and also leaves the server's received list
                // uncleared.
                if ( null != requestSenderList && 0 < requestSenderList.Count )
                {
                    // 리스트에 등록된 닉네임을 꺼내서 갯수만큼 구한다.
                    foreach ( KeyValuePair<string, JSONNode> requestSender in requestSenderList )
                    {
                        string senderNickName = requestSender.Key;
                        // Example: {"abc":100} becomes AddReceivedRequest("abc", 100, false).
                        long requestDeleteTimeTicks = requestSender.Value.AsLong;
                        gameFriendInstanceManager.AddReceivedRequest( senderNickName, requestDeleteTimeTicks, false );
                    }

                    // 받은 요청 이벤트 리스트를 DB에서 초기화한다.
                    BaseManager<GameDatabaseManager>.Instance.ClearFriendReceivedRequest( selfNickName );
                }
            }
        }

        // 취소된 받은 요청 이벤트 개수만큼 루프.
        if ( null != canceledBucket )
        {
            yield return canceledBucket;

            // 정상적인 JSON 응답을 받았다면,
            string canceledRequestListString = string.Empty;
            if ( canceledBucket.TryGetValue( out canceledRequestListString ) )
            {
                JSONObject canceledRequestListObject = JSON.Parse( canceledRequestListString ) as JSONObject;
                if ( null != canceledRequestListObject )
                {
                    JSONArray canceledRequestList = JSONDataStruct.GetDataObject<JSONArray>( canceledRequestListObject, "List" );
                    if ( null != canceledRequestList &&
                         canceledRequestList.Count != 0 )
                    {
                        // 리스트에 등록된 닉네임을 꺼내서 갯수만큼 구한다.
                        for ( int i = 0, iMax = canceledRequestList.Count; i < iMax; ++i )
                        {
                            string senderNickName = canceledRequestList[ i ];
                            // Each sender listed as canceled goes to CancelReceivedRequest; the
                            // server list is cleared only when it held at least one name.
                            gameFriendInstanceManager.CancelReceivedRequest( senderNickName );
                        }

                        // 취소된 이벤트 리스트를 DB에서 초기화한다.
                        BaseManager<GameDatabaseManager>.Instance.ClearFriendCanceledRequest( selfNickName );
                    }
                }
            }
        }
    }

    /// <summary>
    /// 서버에 보낸 요청 친구 이벤트를 폴링해서 파싱/가공한다.
    /// </summary>
    public Coroutine UpdateSentRequest( string selfNickName, GameFriendInstanceManager gameFriendInstanceManager )
    {
        return StartCoroutine( _UpdateSentRequest( selfNickName, gameFriendInstanceManager ) );
    }
    /// <summary>
    /// Applies rejections and acceptances of requests this user sent.
    /// </summary>
    private IEnumerator _UpdateSentRequest( string selfNickName, GameFriendInstanceManager gameFriendInstanceManager )
	{
        if ( string.IsNullOrEmpty( selfNickName ) ||
             null == gameFriendInstanceManager )
        { yield break; }

        // 거절된 친구 이벤트를 읽어들인다.
        GameDBBucket refusedBucket = BaseManager<GameDatabaseManager>.Instance.GetFriendRefusedRequestAll( selfNickName );
        // Both reads are started before waiting, as in the other Update coroutines.
        GameDBBucket acceptedBucket = BaseManager<GameDatabaseManager>.Instance.GetFriendAcceptedRequestAll( selfNickName );

        // 거절된 친구 이벤트 개수만큼 루프.
        if (null != refusedBucket)
        {
            yield return refusedBucket;

            // 정상적인 JSON 응답을 받았다면,
            string refuserListString = string.Empty;
            if (refusedBucket.TryGetValue(out refuserListString))
            {
                JSONObject refuserListObject = JSON.Parse(refuserListString) as JSONObject;
                if (null != refuserListObject)
                {
                    // The refused list is cleared on the server whenever the reply parsed as an
                    // object, even if List is missing or empty. The accepted list below is cleared
                    // only after a non-empty list has been applied.
                    JSONArray refuserList = JSONDataStruct.GetDataObject<JSONArray>(refuserListObject, "List");
                    if ( null != refuserList &&
                         refuserList.Count != 0 )
                    {
                        // 리스트에 등록된 닉네임을 꺼내서 삭제처리.
                        for ( int i = 0, iMax = refuserList.Count; i < iMax; ++i )
                        {
                            string targetNickName = refuserList[i];
                            gameFriendInstanceManager.DeleteSendRequest( targetNickName );
                        }
                    }

                    // 거절된 이벤트 리스트를 DB에서 초기화한다.
                    BaseManager<GameDatabaseManager>.Instance.ClearFriendRefusedRequest( selfNickName );
                }
            }
        }

        // 수락된 친구 이벤트 개수만큼 루프.
        if (null != acceptedBucket)
        {
            yield return acceptedBucket;

            // 정상적인 JSON 응답을 받았다면,
            string acceptorListString = string.Empty;
            if (acceptedBucket.TryGetValue(out acceptorListString))
            {
                JSONObject acceptedListObject = JSON.Parse(acceptorListString) as JSONObject;
                if (null != acceptedListObject)
                {
                    JSONArray acceptedList = JSONDataStruct.GetDataObject<JSONArray>(acceptedListObject, "List");
                    if ( null != acceptedList &&
                         acceptedList.Count != 0 )
                    {
                        // 리스트에 등록된 닉네임을 꺼내서 삭제처리.
                        for ( int i = 0, iMax = acceptedList.Count; i < iMax; ++i )
                        {
                            string targetNickName = acceptedList[i];
                            gameFriendInstanceManager.DeleteSendRequest( targetNickName );
                            gameFriendInstanceManager.AddRegistedFriend( targetNickName );
                        }

                        // 수락된 이벤트 리스트를 DB에서 초기화한다.
                        BaseManager<GameDatabaseManager>.Instance.ClearFriendAcceptedRequest( selfNickName );
                    }
                }
            }
        }
    }


    /// <summary>
    /// 나의 친구목록에서 특정 유저를 삭제처리한다(나만 삭제되고, 상대 리스트에는 내가 여전히 후보리스트에 있다).
    /// </summary>
    public Coroutine DeleteRegistedFriend( string selfNickName, string targetNickName, GameFriendInstanceManager gameFriendInstanceManager )
	{
		return StartCoroutine( _DeleteRegistedFriend( selfNickName, targetNickName, gameFriendInstanceManager ) );
	}
	/// <summary>
	/// Uses the manager's DeleteProcessingRegisted slot as both the lookup target and the result,
	/// so the caller must set it before starting; the slot is set back to null at the end.
	/// </summary>
	private IEnumerator _DeleteRegistedFriend( string selfNickName, string targetNickName, GameFriendInstanceManager gameFriendInstanceManager )
	{
        if ( string.IsNullOrEmpty( selfNickName ) ||
             string.IsNullOrEmpty( targetNickName ) ||
             null == gameFriendInstanceManager ) { yield break; }

        GameFriendInstance deletedFriend = gameFriendInstanceManager.DeleteProcessingRegisted;
        yield return StartCoroutine( _GetFriendInfo( targetNickName, deletedFriend ) );
        // Example: a refreshed FriendCount of 5 becomes 4; the clamp keeps 0 at 0.
        deletedFriend.FriendCount = Mathf.Max( 0, deletedFriend.FriendCount - 1 );

        // Argument order is target first, then self. The event is filed under the target's
        // nickname, the key that GetFriendDeletedRegistedAll reads when that user runs
        // _UpdateRegistedFriend.
        BaseManager<GameDatabaseManager>.Instance.SetFriendDeletedRegisted( targetNickName, selfNickName );
        gameFriendInstanceManager.DeleteProcessingRegisted = null;
    }


    /// <summary>
    /// 받은 요청목록에 요청된 닉네임들을 전부 친구등록 처리한다.
    /// </summary>
    public Coroutine AcceptRequestAll( string selfNickName, GameFriendInstanceManager gameFriendInstanceManager )
    {
        return StartCoroutine( _AcceptRequestAll( selfNickName, gameFriendInstanceManager ) );
    }
    /// <summary>
    /// All lookups are started first so they run concurrently, then they are awaited in dictionary
    /// order. Targets whose lookup failed or whose friend list is full are skipped; the first
    /// non-SUCCESS switch stops the whole batch.
    /// </summary>
    private IEnumerator _AcceptRequestAll( string selfNickName, GameFriendInstanceManager gameFriendInstanceManager )
    {
        // Only appends to AcceptRequestAllResultList and only assigns AcceptRequestAllResult;
        // neither is cleared here, so the caller resets both before a batch.
        if ( string.IsNullOrEmpty( selfNickName ) ||
             null == gameFriendInstanceManager ) { yield break; }

        // (1) 일단 모든 타겟에 대한 데이터를 호출한다.
        IList<GameFriendInstance> listTartgetInstance = gameFriendInstanceManager.GetReceivedRequestList();
        // With no received requests, no lookup starts and the result fields stay as they were.
        if ( null == listTartgetInstance || 0 == listTartgetInstance.Count ) { yield break; }

        // Shared field, emptied at the start of each batch; null entries in the request list are
        // skipped and never looked up.
        tempCoroutineDic.Clear();
        foreach ( var eachTarget in listTartgetInstance )
        {
            if ( null == eachTarget ) { continue; }

            // (1-1) 임시로 Coroutine을 기억해 놓는다.
            tempCoroutineDic.Add( StartCoroutine( _GetFriendInfo( eachTarget.UserNickName, eachTarget ) ), eachTarget );
        }

        // Every lookup is already running by now, so awaiting them one by one takes about as long
        // as the slowest lookup rather than the sum of all.
        foreach ( var eachTarget in tempCoroutineDic )
        {
            // (2) 모든 타겟 정보가 호출될 때 까지 기다린다.
            yield return eachTarget.Key;

            // (3) 모든 타겟이 차례대로 기억한 타겟에 대한 1회용 처리를 한다(친구 추가 갯수를 한계치에 맞게 추가했는지 확인).
            GameFriendInstance targetData = eachTarget.Value;
            // Example: if FRIEND_LIST_LIMIT were 50, a target with 50 friends is skipped and one
            // with 49 is accepted. A skip leaves AcceptRequestAllResult untouched.
            if ( null == targetData || targetData.IsEmpty ||
                 FriendSettings.FRIEND_LIST_LIMIT <= targetData.FriendCount ) { continue; } // 실패 아니고 건너뛰어.

            // (3-2) 수락 처리.
            gameFriendInstanceManager.AcceptRequestAllResult = gameFriendInstanceManager.SwitchReceivedRequestToRegisted( targetData );
            // A failing target gets no server event and is not added to the result list; targets
            // after it are left unprocessed.
            if (ePacketResult.PACKET_RESULT_SUCCESSED != gameFriendInstanceManager.AcceptRequestAllResult) { break; } //여기가 실패

            // (3-3) 최대 추가 가능한 친구 갯수 계산.
            targetData.FriendCount++;

            // (3-4) 상대방의 Request 리스트에 나의 닉네임 추가 요청한다(아이템 지급 포함).
            BaseManager<GameDatabaseManager>.Instance.SetFriendAcceptedRequest( targetData.UserNickName, selfNickName );

            // (3-5) 결과 리스트에 성공한 녀석 추가시켜준다.
            gameFriendInstanceManager.AcceptRequestAllResultList.Add( targetData );
        }
    }


    /// <summary>
    /// 받은 요청목록에 해당 닉네임을 친구등록 처리한다.
    /// </summary>
    public Coroutine AcceptRequest( string selfNickName, string targetNickName, GameFriendInstanceManager gameFriendInstanceManager )
    {
        return StartCoroutine( _AcceptRequest( selfNickName, targetNickName, gameFriendInstanceManager ) );
    }
	/// <summary>
	/// Uses the AcceptProcessingRequest slot as the lookup target. IsSuccessedAcceptRequest is only
	/// ever set to true here, so the caller resets it before each accept.
	/// </summary>
	private IEnumerator _AcceptRequest( string selfNickName, string targetNickName, GameFriendInstanceManager gameFriendInstanceManager )
	{
        if ( string.IsNullOrEmpty( selfNickName ) ||
             string.IsNullOrEmpty( targetNickName ) ||
             null == gameFriendInstanceManager ) { yield break; }

        GameFriendInstance acceptProcessingRequest = gameFriendInstanceManager.AcceptProcessingRequest;
        yield return StartCoroutine( _GetFriendInfo( targetNickName, acceptProcessingRequest ) );

        // A failed lookup (which clears the instance) or a full target list (FriendCount at or above
        // FRIEND_LIST_LIMIT) ends the accept silently; the success flag stays unchanged.
        if (acceptProcessingRequest.IsEmpty || FriendSettings.FRIEND_LIST_LIMIT <= acceptProcessingRequest.FriendCount) 
        { yield break; }

        // Set before the server write, so it signals that the target passed the checks, not that
        // the write went through.
        gameFriendInstanceManager.IsSuccessedAcceptRequest = true;

        // Counts the new friendship on the cached instance, so a later limit check on it includes
        // this friend.
        acceptProcessingRequest.FriendCount++;

        // 상대방의 Request 리스트에 나의 닉네임 추가 요청한다(아이템 지급 포함).
        BaseManager<GameDatabaseManager>.Instance.SetFriendAcceptedRequest( targetNickName, selfNickName );
    }


    /// <summary>
    /// 받은 요청목록에 해당 닉네임을 거절처리한다. 서버에 통보하는 단계까지만 수행한다.
    /// </summary>
    public void RefuseRequest( string selfNickName, string targetNickName )
    {
        // Only files the refusal under targetNickName; no lookup is made and no local list
        // changes.
        if ( string.IsNullOrEmpty( selfNickName ) ||
             string.IsNullOrEmpty( targetNickName ) ) { return; }

        BaseManager<GameDatabaseManager>.Instance.SetFriendRefusedRequest( targetNickName, selfNickName );
    }



    /// <summary>
    /// 상대방에게 친구등록 요청을 한다(실패 조건: 상대방의 친구목록이 꽉찬 경우).
    /// </summary>
    public Coroutine SendRequest( string selfNickName, string targetNickName, GameFriendInstanceManager gameFriendInstanceManager )
    {
        return StartCoroutine( _SendRequest( selfNickName, targetNickName, gameFriendInstanceManager ) );
    }
    /// <summary>
    /// Works on the RecentSendRequest slot. A failed lookup clears the slot and sets
    /// IsRequestReceptible to false, so the check below stops both on a target that cannot take
    /// more requests and on one that could not be read.
    /// </summary>
    private IEnumerator _SendRequest( string selfNickName, string targetNickName, GameFriendInstanceManager gameFriendInstanceManager )
    {
        if ( string.IsNullOrEmpty( selfNickName ) ||
             string.IsNullOrEmpty( targetNickName ) ||
             null == gameFriendInstanceManager ) { yield break; }

        // 상대방의 닉네임에 해당하는 친구정보를 읽어온다.
        yield return StartCoroutine( _GetFriendInfo( targetNickName, gameFriendInstanceManager.RecentSendRequest ) );

        // 상대방이 더이상 친구 요청을 받지 못할 경우.
        if ( null == gameFriendInstanceManager.RecentSendRequest ||
             !gameFriendInstanceManager.RecentSendRequest.IsRequestReceptible ) { yield break; }

        // Counts this request on the target locally, so a repeated send to the same instance sees
        // the raised count. RequestDeleteTimeTicks is taken from the slot as it stands after the
        // lookup.
        gameFriendInstanceManager.RecentSendRequest.ReceivedRequestCount++;

        // 상대방의 Request 리스트에 나의 닉네임 추가 요청한다(셀프 선물 보내기.).
        BaseManager<GameDatabaseManager>.Instance.SetFriendReceivedRequest( targetNickName, selfNickName, gameFriendInstanceManager.RecentSendRequest.RequestDeleteTimeTicks );
    }



    /// <summary>
    /// 보내기한 친구등록 요청을 취소한다.
    /// </summary>
    public Coroutine CancelRequest( string selfNickName, string targetNickName, GameFriendInstanceManager gameFriendInstanceManager )
    {
        return StartCoroutine( _CancelRequest( selfNickName, targetNickName, gameFriendInstanceManager ) );
    }
	/// <summary>
	/// Same pattern as _DeleteRegistedFriend on the RecentCanceledSendRequest slot: refresh the
	/// target, lower ReceivedRequestCount with a floor of 0 (2 becomes 1, 0 stays 0), file the
	/// cancel under the target, then null the slot.
	/// </summary>
	private IEnumerator _CancelRequest( string selfNickName, string targetNickName, GameFriendInstanceManager gameFriendInstanceManager )
	{
        if ( string.IsNullOrEmpty( selfNickName ) ||
             string.IsNullOrEmpty( targetNickName ) ||
             null == gameFriendInstanceManager ) { yield break; }

        GameFriendInstance canceledFriend = gameFriendInstanceManager.RecentCanceledSendRequest;
        yield return StartCoroutine( _GetFriendInfo( targetNickName, canceledFriend ) );
        canceledFriend.ReceivedRequestCount = Mathf.Max( 0, canceledFriend.ReceivedRequestCount - 1 );

        BaseManager<GameDatabaseManager>.Instance.SetFriendCanceledRequest( targetNickName, selfNickName );
        gameFriendInstanceManager.RecentCanceledSendRequest = null;
    }


    /// <summary>
    /// Builds the gift value as a quoted sender:ticks string. For example, sender abc with ticks
    /// 123 gives "abc:123" with the quotes included. An empty sender or non-positive ticks yields
    /// null.
    /// </summary>
    private string EncodeSendGiftValue( string senderNickName, long sendTimeTicks )
    {
        if ( string.IsNullOrEmpty( senderNickName ) ||
             0L >= sendTimeTicks )
        {
            return null;
        }

        return '"' + senderNickName + ':' + sendTimeTicks + '"';
    }

    private bool DecodeSendGiftValue( string value, out string senderNickName, out long sendTimeTicks )
    {
        senderNickName = string.Empty;
        sendTimeTicks = 0L;
        if ( string.IsNullOrEmpty( value ) ) { return false; }

        int lastIndexOf = value.LastIndexOf( ':' );
        if ( 0 >= lastIndexOf ) { return false; }

        int timeLength = value.Length - lastIndexOf - 1;
        if ( 0 >= timeLength ) { return false; }

        if ( !long.TryParse( value.Substring( lastIndexOf + 1, timeLength ), out sendTimeTicks ) ) { return false; }

        senderNickName = value.Substring( 0, lastIndexOf );

        return true;
    }


    /// <summary>
    /// The guards match EncodeSendGiftValue's, so sendValue is never null past them. Nothing is
    /// sent yet: the write goes through m_dbStringBuilder and waits for ApplySendGift.
    /// </summary>
    public void SendGift( string selfNickName, string targetNickName, long sendTimeTicks )
    {
        if ( string.IsNullOrEmpty( selfNickName ) ||
             string.IsNullOrEmpty( targetNickName ) ||
             0L >= sendTimeTicks )
        {
            return;
        }

        string sendValue = this.EncodeSendGiftValue( selfNickName, sendTimeTicks );
        BaseManager<GameDatabaseManager>.Instance.SetFriendGift( targetNickName, sendValue, m_dbStringBuilder );
    }

    /// <summary>
    /// Sends all buffered gifts as one bulk string, then empties the buffer by setting Length to 0.
    /// With nothing buffered, no call is made.
    /// </summary>
    public void ApplySendGift()
    {
        if ( 0 < m_dbStringBuilder.Length )
        {
            BaseManager<GameDatabaseManager>.Instance.SendBulkData( m_dbStringBuilder.ToString() );
            m_dbStringBuilder.Length = 0;
        }
    }


    /// <summary>
    /// Returns up to RECOMMENDED_FRIEND_LIST_LIMIT cached users who are neither self nor in any of
    /// the three lists, or null for an empty selfNickName. Null lists count as empty, but entries
    /// inside the lists must be non-null.
    /// </summary>
    public HashSet<GameFriendInstance> GetRecommendedList(string selfNickName, IList<GameFriendInstance> registedList, IList<GameFriendInstance> sendRequestList, IList<GameFriendInstance> receivedRequestList)
    {
        if ( string.IsNullOrEmpty( selfNickName ) ) return null;

        m_tempNickNameSet.Clear();
        m_tempNickNameSet.Add( selfNickName );
        if ( null != registedList )
        {
            for ( int i = 0; i < registedList.Count; ++i )
            {
                m_tempNickNameSet.Add( registedList[i].UserNickName );
            }
        }
        if ( null != sendRequestList )
        {
            for ( int i = 0; i < sendRequestList.Count; ++i )
            {
                m_tempNickNameSet.Add( sendRequestList[i].UserNickName );
            }
        }
        if ( null != receivedRequestList )
        {
            for ( int i = 0; i < receivedRequestList.Count; ++i )
            {
                m_tempNickNameSet.Add( receivedRequestList[i].UserNickName );
            }
        }

        m_tempRecommendedSet.Clear();
        // This is a lazy query: Count() and every ElementAtOrDefault below re-run it, so the
        // filter walks the cache afresh on each pick.
        var enumer = m_dicWholeGameFriendInfo.Where( pair => !m_tempNickNameSet.Contains( pair.Value.UserNickName ) );
        int availableCount = enumer.Count();
        // At or under the limit, every candidate is returned; for example, a limit of 5 with 3
        // candidates returns all 3.
        if ( availableCount <= FriendSettings.RECOMMENDED_FRIEND_LIST_LIMIT )
        {
            foreach ( var pair in enumer ) 
            {
                if ( null == pair.Value ) continue;

                m_tempRecommendedSet.Add( pair.Value );
            }
        }
        else
        {
            int addCount = 0;
            while ( FriendSettings.RECOMMENDED_FRIEND_LIST_LIMIT > addCount )
            {
                // Random.Range with int bounds excludes the upper bound, so randIndex runs from 0
                // to availableCount-1. Repeated picks are rejected by HashSet.Add and are not
                // counted, so the loop draws until the limit is reached with distinct users; with
                // a limit of 5 and 8 candidates it ends after 5 distinct picks.
                int randIndex = Random.Range( 0, availableCount );
                KeyValuePair<string, GameFriendInstance> randRecommend = enumer.ElementAtOrDefault( randIndex );
                if ( null == randRecommend.Value ) continue;

                if ( m_tempRecommendedSet.Add( randRecommend.Value ) ) addCount++;
            }
        }
        return m_tempRecommendedSet;
    }    
}
