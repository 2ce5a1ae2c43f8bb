using System.Collections.Generic;
using System;

/// <summary>
/// Keeps the owner's friend entries keyed by friend nickname, the daily counters and their reset
/// date, and the recommendation list.
/// </summary>
public class FriendInstanceManager : BaseInstanceManager {
    //--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//
    private int m_nDailyFriendRequestCount = 0;  // 친구에게 보낸 요청수
    private int m_nDailyGiftSendCount = 0;       // 친구에게 보낸 선물수
    private int m_nDailyAcceptRequestCount = 0;  // 수락한 친구 요청수.

    private long m_lLastFriendLimitResetDate;  // 친구 제한 초기화 기록 날자.

    // 오브젝트 삭제 유무. 삭제 되는 리스트에 추가 하지 않기 위해서.
    private bool m_bDeleteManager = false;


    private string m_strOwnerNickName = string.Empty;
    /// <summary>
    /// The key is the friend nickname, so each nickname can have only one entry regardless of its
    /// type: friend, received request or sent request.
    /// </summary>
    private Dictionary<string, FriendInstanceData> m_dicFriendInstanceData = new Dictionary<string, FriendInstanceData>();

    private List<FriendInstanceData> m_listRecommend = new List<FriendInstanceData>();


    /// <summary>
    /// Names of expired entries are collected here first because removing from the dictionary while
    /// enumerating it would throw.
    /// </summary>
    private List<string> m_listTempDelete = new List<string>();



    //--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//
    // 생성자 & 소멸자
    public FriendInstanceManager() {

    }
    public override eInstanceManagerType MANAGER_TYPE {
        get {
            return eInstanceManagerType.GAME_FRIEND;
        }
    }
    /// <summary>
    /// 매니저 삭제 인지 체크함.
    /// </summary>
    public bool DELETE_MANAGER {
        get {
            return m_bDeleteManager;
        }
        set {
            m_bDeleteManager = value;
        }
    }

    //--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//
    // get & set 함수들.
    //--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//

    /// <summary>
    /// 친구 목록
    /// </summary>
    /// <returns></returns>
    public Dictionary<string, FriendInstanceData> DIC_FRIEND_INSTANCE_DATA {
        get {
            return m_dicFriendInstanceData;
        }
    }
    /// <summary>
    /// 소유자 닉네임
    /// </summary>
    public string OWNER_NICK_NAME {
        get {
            return m_strOwnerNickName;
        }
        set {
            m_strOwnerNickName = value;
            CHANGE_DATA = true;
        }
    }
    /// <summary>
    /// 최종 기록일(서버와 시간 차이에 의해 충돌됨을 방지. 항상 서버 시간임.)
    /// </summary>
    public long LAST_FRIEND_LIMIT_RESET_DATE {
        get {
            return m_lLastFriendLimitResetDate;
        }
        set {
            m_lLastFriendLimitResetDate = value;
            CHANGE_DATA = true;
        }
    }
    /// <summary>
    /// 친구에게 보낸 선물 갯수
    /// </summary>
    public int DAILY_GIFT_SEND_COUNT {
        get {
            return m_nDailyGiftSendCount;
        }
        set {
            m_nDailyGiftSendCount = value;
            CHANGE_DATA = true;
        }
    }
    /// <summary>
    /// 친구에게 보낸 요청수
    /// </summary>
    public int DAILY_FRIEND_REQUEST_COUNT {
        get {
            return m_nDailyFriendRequestCount;
        }
        set {
            m_nDailyFriendRequestCount = value;
            CHANGE_DATA = true;
        }
    }
    /// <summary>
    /// 수락한 친구 요청수
    /// </summary>
    public int DAILY_ACCEPT_REQUEST_COUNT {
        get {
            return m_nDailyAcceptRequestCount;
        }
        set {
            m_nDailyAcceptRequestCount = value;
            CHANGE_DATA = true;
        }
    }
    //--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//

    /// <summary>
    /// 친구 요청 허용 검사.
    /// </summary>
    /// <returns></returns>
    public bool CheckRequestToRegisted() {
        // True while the number of FRIEND-type entries is below the limit; requests in either
        // direction are not counted.
        return FriendSettings.FRIEND_LIST_LIMIT > GetFriendCount(eFriendInstanceType.FRIEND);
    }

    /// <summary>
    /// 선물 보내기 제한 검사.
    /// </summary>
    /// <returns></returns>
    public bool ValidGiftSend() {
        // The check is strictly less than: with a limit of 5, sending is allowed at counts 0 to 4
        // and refused at 5.
        return FriendSettings.DAILY_TICKET_SEND_LIMIT > this.DAILY_GIFT_SEND_COUNT;
    }
    /// <summary>
    /// 친구 요청 보내기 검사.
    /// </summary>
    /// <returns></returns>
    public bool CheckRequestSendable() {
        return FriendSettings.DAILY_FRIEND_REQUEST_LIMIT > this.DAILY_FRIEND_REQUEST_COUNT;
    }
    /// <summary>
    /// 친구 요청 받아들이기 검사.
    /// </summary>
    /// <returns></returns>
    public bool CheckDailyRequestAcceptable() {
        return FriendSettings.DAILY_FRIEND_ADD_LIMIT > DAILY_ACCEPT_REQUEST_COUNT;
    }

    /// <summary>
    /// 매니저 정보를 읽어 들인다.
    /// </summary>
    /// <param name="dicData"></param>
    /// <returns></returns>
    public bool Parse(SimpleJSON.JSONObject dicData) {
        if (null == dicData) {
            return false;
        }

        this.OWNER_NICK_NAME = JSONDataStruct.GetDataString(dicData, "USER_UUID");                    // OWNER 정보
        this.DAILY_ACCEPT_REQUEST_COUNT = JSONDataStruct.GetDataInt(dicData, "ACCEPT_REQUEST_COUNT");              // 오늘 받아 들인 요청수.
        this.DAILY_FRIEND_REQUEST_COUNT = JSONDataStruct.GetDataInt(dicData, "SEND_REQUEST_COUNT");               // 오늘 보낸 요청수.
        this.DAILY_GIFT_SEND_COUNT = JSONDataStruct.GetDataInt(dicData, "GIFT_SEND_COUNT");
        this.LAST_FRIEND_LIMIT_RESET_DATE = JSONDataStruct.GetDataLong(dicData, "LAST_FRIEND_LIMIT_RESET_DATE");

        return true;
    }

    /// <summary>
    /// 정보의 갯수를 가져옴.
    /// </summary>
    /// <param name="friendInstanceType"></param>
    /// <returns></returns>
    public int GetFriendCount(eFriendInstanceType friendInstanceType = eFriendInstanceType.FRIEND) {
        if (friendInstanceType == eFriendInstanceType.NONE) {
            //@ 전부 가져옴.
            return m_dicFriendInstanceData.Count;
        }
        //@ 조건이 맞는 것만 가져옴.
        int nResult = 0;
        Dictionary<string, FriendInstanceData>.Enumerator enFriend = m_dicFriendInstanceData.GetEnumerator();
        while (enFriend.MoveNext()) {
            if (enFriend.Current.Value.FRIEND_INSTANCE_TYPE != friendInstanceType) {
                continue;
            }
            ++nResult;
        }

        return nResult;
    }

    /// <summary>
    /// json initial data to FriendData
    /// 애초에 특정 객체 정보를 알 수 없을 때 넣어 주는 내용.
    /// </summary>
    /// <param name="dicFriendData"></param>
    /// <returns></returns>
    public FriendInstanceData AddFriendDataFromJson(SimpleJSON.JSONObject dicFriendData) {
        // The dictionary key comes from NICKNAME; when the key is absent the default string
        // becomes the key.
        string strFriendNickName = JSONDataStruct.GetDataString(dicFriendData, "NICKNAME");              // 친구의 닉네임.
        FriendInstanceData friendData = GetFriendData(strFriendNickName);
        if (null != friendData) {
            // An existing entry is updated in place, so references held elsewhere stay valid.
            friendData.Parse(dicFriendData);
        }
        else {
            friendData = FriendInstanceData.ParseToInstance(dicFriendData);
            if (null == friendData) {
                return null;
            }
            m_dicFriendInstanceData.Add(strFriendNickName, friendData);
        }

        return friendData;
    }
    /// <summary>
    /// string to SimpleJson then to FriendData
    /// </summary>
    /// <param name="strParseData"></param>
    /// <returns></returns>
    public FriendInstanceData AddFriendDataFromJson(string strParseData) {
        if (string.IsNullOrEmpty(strParseData)) {
            return null;
        }

        SimpleJSON.JSONObject dicParseData = SimpleJSON.JSON.Parse(strParseData) as SimpleJSON.JSONObject;
        if (null == dicParseData) {
            return null;
        }
        FriendInstanceData friendData = AddFriendDataFromJson(dicParseData);
        if (null != dicParseData) {
            dicParseData.Dispose();
        }
        return friendData;
    }
    /// <summary>
    /// 친구 정보 자체가 등록 된다.
    /// </summary>
    /// <param name="friendInstanceData"></param>
    /// <returns></returns>
    public bool AddFriendData(FriendInstanceData friendInstanceData) {
        if (null == friendInstanceData) {
            return false;
        }

        // A duplicate nickname is rejected and the existing entry is left unchanged.
        if (m_dicFriendInstanceData.ContainsKey(friendInstanceData.FRIEND_NICK_NAME)) {
            return false;
        }

        m_dicFriendInstanceData.Add(friendInstanceData.FRIEND_NICK_NAME, friendInstanceData);
        return true;
    }
    /// <summary>
    /// 새로운 친구 정보를 만든다. 타입 기본은 친구 상태이며, 이것을 기준으로 기준 변경 시간을 변경 한다.
    /// ADD이면 다음 호출은 하루 후가 기준이 된다.
    /// </summary>
    /// <param name="strFriendNickName"></param>
    /// <returns></returns>
    public FriendInstanceData AddFriendData(string strFriendNickName) {
        if (string.IsNullOrEmpty(strFriendNickName)) {
            return null;
        }

        //@ 이미 친구 임.
        FriendInstanceData newFriendInstanceData = GetFriendData(strFriendNickName);
        // Any existing entry, including a pending request, is returned unchanged; it is not turned
        // into a friend here.
        if (null != newFriendInstanceData) {
            return newFriendInstanceData;
        }

        if (null == newFriendInstanceData) {
            newFriendInstanceData = new FriendInstanceData();
        }
        newFriendInstanceData.OWNER_NICK_NAME = OWNER_NICK_NAME;
        newFriendInstanceData.FRIEND_NICK_NAME = strFriendNickName;
        newFriendInstanceData.FRIEND_INSTANCE_TYPE = eFriendInstanceType.FRIEND;
        // VALID_TIME is set to the start of today in local time, so SendGift accepts a gift to the
        // new friend straight away.
        newFriendInstanceData.VALID_TIME = DateTime.Now.Date.Ticks;
        m_dicFriendInstanceData.Add(strFriendNickName, newFriendInstanceData);
        return newFriendInstanceData;
    }
    /// <summary>
    /// 받은 요청            _RECEIVED_FRIEND_REQUEST(받은요청함)
    /// 새로운 받은 요청 정보를 만든다. 유지 시간이 지나면 삭제된다.
    /// </summary>
    /// <param name="strFriendNickName"></param>
    /// <returns></returns>
    public FriendInstanceData AddRecvRequestData(string strFriendNickName) {
        if (string.IsNullOrEmpty(strFriendNickName)) {
            return null;
        }

        //@ 이미 친구 임.
        FriendInstanceData newFriendInstanceData = GetFriendData(strFriendNickName);
        if (null != newFriendInstanceData) {
            return newFriendInstanceData;
        }

        newFriendInstanceData = new FriendInstanceData();
        newFriendInstanceData.OWNER_NICK_NAME = OWNER_NICK_NAME;
        newFriendInstanceData.FRIEND_NICK_NAME = strFriendNickName;
        newFriendInstanceData.FRIEND_INSTANCE_TYPE = eFriendInstanceType.RECV_REQUEST;
        // The expiry is now plus FRIEND_RECEIVE_LIST_STORE_TIME hours; with 48, a request received
        // at 10:00 expires two days later at 10:00.
        newFriendInstanceData.VALID_TIME = DateTime.Now.Ticks + TimeSpan.FromHours(FriendSettings.FRIEND_RECEIVE_LIST_STORE_TIME).Ticks;
        m_dicFriendInstanceData.Add(strFriendNickName, newFriendInstanceData);
        return newFriendInstanceData;
    }
    /// <summary>
    /// 보낸 요청 정보를 만든다. 유지 시간이 지나면 삭제된다.
    /// </summary>
    /// <param name="strFriendNickName"></param>
    /// <returns></returns>
    public FriendInstanceData AddSendRequestData(string strFriendNickName) {
        if (string.IsNullOrEmpty(strFriendNickName)) {
            return null;
        }

        //@ 이미 친구 임.
        FriendInstanceData newFriendInstanceData = GetFriendData(strFriendNickName);
        if (null != newFriendInstanceData) {
            return newFriendInstanceData;
        }

        newFriendInstanceData = new FriendInstanceData();
        newFriendInstanceData.OWNER_NICK_NAME = OWNER_NICK_NAME;
        newFriendInstanceData.FRIEND_NICK_NAME = strFriendNickName;
        newFriendInstanceData.FRIEND_INSTANCE_TYPE = eFriendInstanceType.SEND_REQUEST;
        // Sent requests also use the receive-list store time for their expiry.
        newFriendInstanceData.VALID_TIME = DateTime.Now.Ticks + TimeSpan.FromHours(FriendSettings.FRIEND_RECEIVE_LIST_STORE_TIME).Ticks;
        m_dicFriendInstanceData.Add(strFriendNickName, newFriendInstanceData);
        return newFriendInstanceData;
    }

    /// <summary>
    /// 친구에게 선물 보내기.
    /// 
    /// 1. 하루에 한 번 보낼 수 있음.
    /// </summary>
    /// <param name="strFriendNickName"></param>
    /// <returns></returns>
    public ePacketResult SendGift(string strFriendNickName) {
        FriendInstanceData friendInstanceData = GetFriendData(strFriendNickName);
        if (null == friendInstanceData) {
            return ePacketResult.PACKET_RESULT_FRIEND_UNKNOWN_TARGET;
        }

        // For friends, VALID_TIME is the start of the next day a gift is allowed, compared against
        // local midnight today.
        long lNowTimeTicks = DateTime.Now.Date.Ticks;
        if (friendInstanceData.VALID_TIME > lNowTimeTicks) {
            return ePacketResult.PACKET_RESULT_FRIEND_ALREADY_SEND_GIFT;
        }
        if (false == ValidGiftSend()) {
            return ePacketResult.PACKET_RESULT_FRIEND_SEND_GIFT_DAILY_LIMIT;
        }

        ++DAILY_GIFT_SEND_COUNT;
        // The next gift is allowed from local midnight tomorrow; a gift sent at 23:59 unlocks one
        // minute later.
        friendInstanceData.VALID_TIME = lNowTimeTicks + TimeSpan.FromDays(1).Ticks;

        return ePacketResult.PACKET_RESULT_SUCCESSED;
    }
    /// <summary>
    /// 친구에게 선물 모두 보내기.
    /// 
    /// 보낸 만큼 DAILY_GIFT_SEND_COUNT 를 늘리고, 제한에 걸리면 멈춘다.
    /// </summary>
    /// <param name="listGiftFriend"></param>
    /// <returns></returns>
    public ePacketResult SendGiftAll(out List<string> listGiftFriend) {
        // Returns a null list at the limit, but an empty list with success when no friend was
        // eligible.
        if (false == ValidGiftSend()) {
            listGiftFriend = null;
            return ePacketResult.PACKET_RESULT_FRIEND_SEND_GIFT_DAILY_LIMIT;
        }

        long lNowTimeTicks = DateTime.Now.Date.Ticks;
        listGiftFriend = new List<string>();
        // Dictionary enumeration order is not defined, so which friends receive gifts when the
        // limit is hit is not predictable.
        Dictionary<string, FriendInstanceData>.Enumerator enFriend = m_dicFriendInstanceData.GetEnumerator();
        while (enFriend.MoveNext()) {
            FriendInstanceData friendInstanceData = enFriend.Current.Value;
            if (friendInstanceData.FRIEND_INSTANCE_TYPE != eFriendInstanceType.FRIEND) {
                continue;
            }
            if (friendInstanceData.VALID_TIME > lNowTimeTicks) {
                continue;
            }

            friendInstanceData.VALID_TIME = lNowTimeTicks + TimeSpan.FromDays(1).Ticks;
            listGiftFriend.Add(friendInstanceData.FRIEND_NICK_NAME);
            ++DAILY_GIFT_SEND_COUNT;
            // Stops once the counter reaches the limit; with a limit of 5 and 3 already sent, at
            // most 2 more friends receive gifts.
            if (false == ValidGiftSend()) {
                break;
            }
        }

        return ePacketResult.PACKET_RESULT_SUCCESSED;
    }
    /// <summary>
    /// UUID로 친구 정보를 찾아 삭제한다.
    /// </summary>
    /// <param name="strUUID"></param>
    /// <returns></returns>
    public bool RemoveFriendUUID(string strUUID) {
        Dictionary<string, FriendInstanceData>.Enumerator enFriend = m_dicFriendInstanceData.GetEnumerator();
        while (enFriend.MoveNext()) {
            FriendInstanceData friendInstanceData = enFriend.Current.Value;
            // Only the first entry with a matching UUID is removed; breaking right away keeps the
            // enumerator from running past the change. Nothing is queued for deletion here.
            if (friendInstanceData.UUID != strUUID) {
                continue;
            }
            m_dicFriendInstanceData.Remove(friendInstanceData.FRIEND_NICK_NAME);
            break;
        }
        return true;
    }
    /// <summary>
    /// 친구를 삭제 한다.
    /// </summary>
    /// <param name="strFriendNickName"></param>
    /// <returns></returns>
    public bool RemoveFriend(string strFriendNickName, eFriendInstanceType friendInstanceType = eFriendInstanceType.NONE) {
        string strFriendUUID = string.Empty;
        FriendInstanceData friendInstanceData = null;
        bool bResult = m_dicFriendInstanceData.TryGetValue(strFriendNickName, out friendInstanceData);
        // With NONE the entry is removed whatever its type; otherwise it is removed only if its
        // type matches.
        if (friendInstanceType == eFriendInstanceType.NONE) {
            m_dicFriendInstanceData.Remove(strFriendNickName);
        }
        else if (true == bResult && friendInstanceData.FRIEND_INSTANCE_TYPE == friendInstanceType) {
            bResult = m_dicFriendInstanceData.Remove(strFriendNickName);
        }
        // A successful removal queues the UUID for deletion, so the server learns of it on the
        // next ToDictionary.
        if (true == bResult) {
            _AddDeleteData(friendInstanceData.UUID, true);
        }
        return bResult;
    }
    /// <summary>
    /// 친구 정보가 있는 지 확인.
    /// </summary>
    /// <param name="strFriendNickName"></param>
    /// <returns></returns>
    public bool HasFriendData(string strFriendNickName) {
        return m_dicFriendInstanceData.ContainsKey(strFriendNickName);
    }
    /// <summary>
    /// 친구 정보를 가져온다.
    /// </summary>
    /// <returns></returns>
    public FriendInstanceData GetFriendData(string strFriendNickName) {
        FriendInstanceData friendData = null;
        m_dicFriendInstanceData.TryGetValue(strFriendNickName, out friendData);
        return friendData;
    }

    /// <summary>
    /// 추천 친구 목록.
    /// </summary>
    /// <returns></returns>
    public List<FriendInstanceData> GetRecommendList() {
        return m_listRecommend;
    }
    /// <summary>
    /// 중복된 데이터 찾기
    /// </summary>
    /// <param name="strNickName"></param>
    /// <returns></returns>
    public FriendInstanceData GetRecommendInstanceData(string strNickName) {
        FriendInstanceData resultFriendData = null;
        for (int i = 0; i < m_listRecommend.Count; ++i) {
            FriendInstanceData curInstance = m_listRecommend[i];
            // Entries without represent data cannot be matched, because matching uses the
            // displayed nickname.
            if (null == curInstance || null == curInstance.REPRESENT_INSTANCE) {
                continue;
            }
            if (curInstance.REPRESENT_INSTANCE.VIEW_NICKNAME == strNickName) {
                resultFriendData = curInstance;
                break;
            }
        }
        return resultFriendData;
    }


    /// <summary>
    /// 타입에 맞는 친구 정보 목록을 만든다.
    /// </summary>
    /// <param name="friendInstanceType"></param>
    /// <returns></returns>
    public List<FriendInstanceData> GetFriendDataList(eFriendInstanceType friendInstanceType) {
        List<FriendInstanceData> listResult = new List<FriendInstanceData>();
        Dictionary<string, FriendInstanceData>.Enumerator enFriend = m_dicFriendInstanceData.GetEnumerator();
        while (enFriend.MoveNext()) {
            FriendInstanceData friendData = enFriend.Current.Value;
            // NONE returns every entry; the list is a new copy, but the entries in it are shared.
            if (friendInstanceType != eFriendInstanceType.NONE && friendData.FRIEND_INSTANCE_TYPE != friendInstanceType) {
                continue;
            }
            listResult.Add(friendData);
        }

        return listResult;
    }
    /// <summary>
    /// 친구 정보를 모두 삭제 한다.
    /// </summary>
    public void ClearFriendData() {
        Dictionary<string, FriendInstanceData>.Enumerator enFriend = m_dicFriendInstanceData.GetEnumerator();
        while (enFriend.MoveNext()) {
            FriendInstanceData friendData = enFriend.Current.Value;
            // Every UUID is queued for deletion before the dictionary is cleared, so that the
            // server drops them too.
            _AddDeleteData(friendData.UUID, true);
        }
        m_dicFriendInstanceData.Clear();
    }
    /// <summary>
    /// 유지 시간 검사(ticks으로 검사한다.)
    /// 검사 후 유지 시간이 초과 되면 요청을 삭제.
    /// 하루가 지나면 일일 제한을 초기화.
    /// </summary>
    /// <returns></returns>
    public bool TimeCheck() {
        bool bResult = false;
        Dictionary<string, FriendInstanceData>.Enumerator enFriend = m_dicFriendInstanceData.GetEnumerator();
        // Request expiry uses the current time, while the daily reset compares calendar dates in
        // local time.
        long lNowTime = DateTime.Now.Ticks;
        long lNowDate = DateTime.Now.Date.Ticks;
        while (enFriend.MoveNext()) {
            FriendInstanceData friendData = enFriend.Current.Value;
            // FRIEND entries never expire here; their VALID_TIME is only a gift cooldown.
            if (friendData.FRIEND_INSTANCE_TYPE == eFriendInstanceType.FRIEND) {
                continue;
            }
            if (friendData.VALID_TIME > lNowTime) {
                continue;
            }

            m_listTempDelete.Add(friendData.FRIEND_NICK_NAME);
            bResult = true;
        }

        for (int i = 0; i < m_listTempDelete.Count; ++i) {
            string strDelNickName = m_listTempDelete[i];
            // RemoveFriend with NONE also queues the UUID for deletion.
            RemoveFriend(strDelNickName);
        }
        m_listTempDelete.Clear();

        //@ 하루 경과시 초기화 해줌.
        if (LAST_FRIEND_LIMIT_RESET_DATE < lNowDate) {
            DAILY_GIFT_SEND_COUNT = 0;
            DAILY_FRIEND_REQUEST_COUNT = 0;
            DAILY_ACCEPT_REQUEST_COUNT = 0;
            LAST_FRIEND_LIMIT_RESET_DATE = lNowDate;
            bResult = true;
        }

        // True when anything was removed or reset, meaning the state should be saved.
        return bResult;
    }
    //--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//
    //@ DB 저장시 DB 포맷에 맞게 내용을 만들어야 하기 때문에 별도의 함수를 둠.
    //--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//
    /// <summary>
    /// 친구와 연관 된 데이터를 제외한 데이터만 넣는다.
    /// </summary>
    public SimpleJSON.JSONObject ToOriginalDictionary() {
        SimpleJSON.JSONObject dicResult = JSONDataStruct.MakeDictionary();
        dicResult.Add("USER_UUID", OWNER_NICK_NAME);                              // OWNER 정보. 실제 UUID가 들어 가야 하나 OWNER의 NickName이 들어간다.
        dicResult.Add("ACCEPT_REQUEST_COUNT", DAILY_ACCEPT_REQUEST_COUNT);        // 오늘 받아들인 요청수.
        dicResult.Add("SEND_REQUEST_COUNT", DAILY_FRIEND_REQUEST_COUNT);          // 오늘 보낸 요청수.
        dicResult.Add("GIFT_SEND_COUNT", DAILY_GIFT_SEND_COUNT);                  // 친구에게 선물을 보낸 수.
        dicResult.Add("LAST_FRIEND_LIMIT_RESET_DATE", LAST_FRIEND_LIMIT_RESET_DATE);

        return dicResult;
    }
    /// <summary>
    /// DB Result _FLAG_DB_RESULT_FRIEND_DATA
    /// </summary>
    /// <param name="bIncludeChild"></param>
    /// <returns></returns>
    public SimpleJSON.JSONObject ToDictionary(bool bIncludeChild = true, bool bModifierCheck = true) {
        SimpleJSON.JSONObject dicResult = JSONDataStruct.MakeDictionary();
        SimpleJSON.JSONObject dicOriginData = ToOriginalDictionary();
        dicResult.Add(MANAGER_DATA, dicOriginData);

        if (bIncludeChild) {
            SimpleJSON.JSONArray listFriendData = JSONDataStruct.MakeArray();
            Dictionary<string, FriendInstanceData>.Enumerator enFriend = m_dicFriendInstanceData.GetEnumerator();
            while (enFriend.MoveNext()) {
                FriendInstanceData friendData = enFriend.Current.Value;
                // With bModifierCheck, only changed entries are sent, and sending clears their
                // flag; a failed send does not set it back.
                if (bModifierCheck && false == friendData.MODIFIER) {
                    //@ 변경사항이 있는 것만 보낸다.
                    continue;
                }
                listFriendData.Add(friendData.ToDictionary());
                friendData.MODIFIER = false;
            }
            // The deletion queue is drained into the array, so each deletion is sent only once.
            SimpleJSON.JSONArray dicDeleteItems = ClientDeleteDataToArray(true);  // 삭제 된 아이템들.(마지막에 DELETE_DATA로 하지 않으면 오류남.
            dicResult.Add(UPDATE_DATA, listFriendData);
            dicResult.Add(DELETE_DATA, dicDeleteItems);
        }

        return dicResult;
    }

    public override string ToString() {
        // The string form leaves out friend entries and deletions, so ToString never clears
        // MODIFIER or the deletion queue.
        SimpleJSON.JSONObject dicParam = ToDictionary(false);
        string strResult = dicParam.ToString();
        dicParam.Dispose();
        return strResult;
    }
    //--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//
    /// <summary>
    /// 추천 친구 안에 가지고 있는 내용을 지운다.
    /// </summary>
    public void ClearRecommend() {
        m_listRecommend.Clear();
    }
    /// <summary>
    /// 추천 친구 목록을 추가한다.
    /// </summary>
    /// <param name="recommendFriendData"></param>
    public void AddRecommend(FriendInstanceData recommendFriendData) {
        if (null == recommendFriendData || null == recommendFriendData.REPRESENT_INSTANCE) {
            return;
        }
        // Recommendations are matched by displayed nickname but removed by FRIEND_NICK_NAME, which
        // may be a different name.
        FriendInstanceData findFriendData = GetRecommendInstanceData(recommendFriendData.REPRESENT_INSTANCE.VIEW_NICKNAME);
        if (null != findFriendData) {
            RemoveRecommend(recommendFriendData.FRIEND_NICK_NAME);
        }
        m_listRecommend.Add(recommendFriendData);
    }
    /// <summary>
    /// NickName으로 지운다.
    /// </summary>
    /// <param name="strNickName"></param>
    public void RemoveRecommend(string strNickName) {
        for (int i = 0; i < m_listRecommend.Count; ++i) {
            if (m_listRecommend[i].FRIEND_NICK_NAME != strNickName) {
                continue;
            }
            m_listRecommend.RemoveAt(i);
            break;
        }
    }
    public void AddSearchFriend(FriendInstanceData friendInstanceData) {
        if (null == friendInstanceData) {
            return;
        }

        // Names that already have an entry of any type are not added to the list.
        if (true == HasFriendData(friendInstanceData.FRIEND_NICK_NAME)) {
            return;
        }

        AddRecommend(friendInstanceData);
    }
    //--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//
}
