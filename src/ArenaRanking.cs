/*
 * Keeps a registry of arena instance managers keyed by arena UUID and sends ranking requests for
 * them, then stores the replies that belong to the whole arena: the top-ranker list and the
 * season-initialisation stop flag. Every Send method checks its inputs and passes its arguments to
 * SendRankingMessage. That method serialises the arguments into one JSON string and forwards it
 * only when the requester is registered. After a reply, UpdateRepresentInfo starts a coroutine. It
 * collects enemy nicknames from that requester's manager, waits for RepresentInfoManager to load
 * them, and only then calls RankingServerMessage.ProcessCallback. ArenaSimpleCustomYield is a
 * Unity yield instruction that holds a coroutine until SetResult supplies a JSON result.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using SimpleJSON;

public class ArenaRanking : BaseManager<ArenaRanking>
{
    /// <summary>
    /// Each arena UUID maps to one manager. SendRankingMessage and UpdateRepresentInfo refuse any
    /// requester that is not in this map, so a manager must be added before its requests are sent.
    /// </summary>
    private Dictionary<String, ArenaInstanceManager> m_dicArenaInstanceManager = new Dictionary<string, ArenaInstanceManager>();
    /// <summary>
    /// RecvRefreshArenaRankingList replaces this list as a whole. GetHighRankerList returns a new
    /// array, so callers cannot reorder or shrink the stored list.
    /// </summary>
    private List<ArenaTeamInstance> m_listHighRanker = new List<ArenaTeamInstance>();

    // 1018 1차 버그 FIX 리스트..
    // Refresh 과정에서 만난 RepresentInfo 중 아직 SubScribe되지 않은 닉네임 리스트..
    // RepresentInfoManager에서 사용.
    private List<String> m_listTempEnemyNickName = new List<string>();

    public ArenaRanking()
    {
    }

    public override void Init() 
    {
        // Outside server mode, the ranking message processor gets
        // VirtualArenaRankingManager.Instance as its arena ranking manager. In server mode the
        // processor is left unchanged.
        if( !HavanaGlobal.SERVER_MODE ){
            RankingServerMessageProcess.ArenaRankingManager = VirtualArenaRankingManager.Instance;
        }
    }

    /// <summary>
    /// In this class it is set only by RecvArenaSeasonInit, from the message's ArenaInitProcess
    /// value.
    /// </summary>
    public bool StopRequest
    {
        get; private set; 
    }

    public ArenaTeamInstance[] GetHighRankerList()
    {
        return m_listHighRanker.ToArray();
    }

    #region ArenaInstanceManager

    public void AddArenaInstanceManager(String arenaUUID, ArenaInstanceManager arenaInstanceManager)
    {
        // A null or empty UUID, or a null manager, is ignored without an error. Adding a UUID that
        // is already registered replaces the earlier manager.
        if (String.IsNullOrEmpty(arenaUUID) || arenaInstanceManager == null) { return; }
        m_dicArenaInstanceManager[arenaUUID] = arenaInstanceManager;
    }

    public ArenaInstanceManager GetArenaInstanceManager(String arenaUUID)
    {
        // Returns null both for an empty key and for a UUID that was never registered or was
        // removed.
        if (String.IsNullOrEmpty(arenaUUID)) { return null; }
        ArenaInstanceManager instanceManager = null;
        m_dicArenaInstanceManager.TryGetValue(arenaUUID, out instanceManager);
        return instanceManager;
    }

    public void RemoveArenaInstanceManager(String arenaUUID)
    {
        if (String.IsNullOrEmpty(arenaUUID)) { return; }
        if ( m_dicArenaInstanceManager != null && m_dicArenaInstanceManager.ContainsKey( arenaUUID ) ) {
            m_dicArenaInstanceManager.Remove(arenaUUID);
        }
    }
    
    #endregion//ArenaInstanceManager

    #region Send

    /// <summary>
    /// The requester is the routing key; most callers also repeat it as the first payload argument.
    /// For example, SendEnemySimpleInfo("A", "B") serialises ["B"] and sends it for requester "A".
    /// With no arguments an empty string is sent. Returns false, without sending, when the
    /// requester has no registered manager.
    /// </summary>
    public bool SendRankingMessage(String requester, eRankingMessageType messageType, Action callbackMethod, params object[] args)
    {
        String strJsonArgs = String.Empty;
        if (args != null && 0 < args.Length) {
            strJsonArgs = MiniJSON.Json.Serialize(args);
        }
        if (!m_dicArenaInstanceManager.ContainsKey(requester)) {
            return false;
        }
        return RankingServerMessage.Instance.SendRankingMessage(requester, messageType, strJsonArgs, callbackMethod);
    }

    // 전체 대상 초기화
    public bool SendCreateArenaInstance(String arenaUUID, String nickName, String guildName = "", Action callbackMethod = null)
    {
        if (String.IsNullOrEmpty(arenaUUID) || String.IsNullOrEmpty(nickName)) { return false; }
        // Creating and getting an instance use the same ArenaGetInstance message type. They differ
        // only in the payload: this call sends a real nickname and guild name, while
        // SendGetArenaInstance sends two empty strings.
        return SendRankingMessage(arenaUUID, eRankingMessageType.ArenaGetInstance, callbackMethod, arenaUUID, nickName, guildName);
    }

    // 신규유저에 대한 Simple 초기화, 전적만 있는 유저에 대한 초기화는 보내지 않음.
    public bool SendGetArenaInstance( String arenaUUID , Action callbackMethod = null)
    {
        if (String.IsNullOrEmpty(arenaUUID)) { return false; }
        return SendRankingMessage(arenaUUID, eRankingMessageType.ArenaGetInstance, callbackMethod, arenaUUID, string.Empty , string.Empty);
    }

    public bool SendDefenceTeam(String arenaUUID , ArenaTeam defenceTeam, Action callbackMethod = null)
    {
        if (String.IsNullOrEmpty(arenaUUID) || defenceTeam == null || defenceTeam.IsEmpty) { return false; }
        // Sends the full team form (USER_UUID plus CHARACTER_n objects). An empty team is refused
        // because IsEmpty counts only the simple summaries.
        return SendRankingMessage(arenaUUID, eRankingMessageType.ArenaDefenceTeam, callbackMethod, arenaUUID, defenceTeam.ToDictionary());
    }

    public bool SendChangeEnemyList(String arenaUUID, Action callbackMethod = null)
    {
        if (String.IsNullOrEmpty(arenaUUID)) { return false; }
        return SendRankingMessage(arenaUUID , eRankingMessageType.ArenaChangeEnemyList, callbackMethod, arenaUUID);
    }

    public bool SendRefreshEnemyList(String arenaUUID, String[] enemyArenaUUIDArray, Action callbackMethod = null)
    {
        if (String.IsNullOrEmpty(arenaUUID) || enemyArenaUUIDArray == null || enemyArenaUUIDArray.Length == 0) { return false; }
        return SendRankingMessage(arenaUUID, eRankingMessageType.ArenaRefreshEnemyList, callbackMethod, arenaUUID , enemyArenaUUIDArray);
    }

    public bool SendEnemySimpleInfo(String arenaUUID, String enemyArenaUUID, Action callbackMethod = null)
    {
        if (String.IsNullOrEmpty(arenaUUID) || String.IsNullOrEmpty(enemyArenaUUID)) { return false; }
        // The arena UUID here only picks the requester. The payload holds just the enemy's UUID,
        // and the same is true for SendEnemyDetailInfo.
        return SendRankingMessage(arenaUUID, eRankingMessageType.ArenaTeamSimpleInfo, callbackMethod, enemyArenaUUID);
    }

    public bool SendEnemyDetailInfo(String arenaUUID, String enemyArenaUUID, Action callbackMethod = null)
    {
        if (String.IsNullOrEmpty(arenaUUID) || String.IsNullOrEmpty(enemyArenaUUID)) { return false; }
        return SendRankingMessage(arenaUUID, eRankingMessageType.ArenaTeamDetailInfo, callbackMethod , enemyArenaUUID);
    }

    public bool SendRefreshHistoryList( String arenaUUID, Action callbackMethod = null)
    {
        if (String.IsNullOrEmpty(arenaUUID)) { return false; }
        return SendRankingMessage(arenaUUID, eRankingMessageType.ArenaHistoryList, callbackMethod , arenaUUID );
    }

    public bool SendBattleResult(String arenaUUID , String enemyArenaUUID , eArenaBattleAttackType attackType , eArenaBattleResult result, ArenaTeam attackTeam, ArenaTeam defenceTeam, Action callbackMethod = null)
    {
        // A result of NONE, or an empty or missing attacking or defending team, is refused before
        // anything is serialised.
        if (String.IsNullOrEmpty(arenaUUID) || String.IsNullOrEmpty(enemyArenaUUID) || attackTeam == null || attackTeam.IsEmpty
            || defenceTeam == null || defenceTeam.IsEmpty || result == eArenaBattleResult.NONE) 
        {
            return false; 
        }
        // The enums are cast to int so the JSON carries plain numbers. Both teams go in their
        // simple form (USER_UUID plus LIST_TEAM_SIMPLE_INFO) and in a fixed order: attacker first,
        // then defender.
        return SendRankingMessage(arenaUUID, eRankingMessageType.ArenaBattleResult, callbackMethod, arenaUUID, enemyArenaUUID, (int)attackType , (int)result, attackTeam.ToDictionarySimple(), defenceTeam.ToDictionarySimple());
    }

    public bool SendSeasonReward(String arenaUUID, Action callbackMethod = null)
    {
        if (String.IsNullOrEmpty(arenaUUID)) { return false; }
        return SendRankingMessage(arenaUUID, eRankingMessageType.ArenaSeasonReward, callbackMethod , arenaUUID);
    }

    #endregion//Send

    #region Recv
    
    // 1:15
    // 상위권 랭킹 리스트..
    public void RecvRefreshArenaRankingList( JSONObject dicMessage )
    {
        if ( null == dicMessage ){ return; }
        JSONArray arrayData = JSONDataStruct.GetDataObject<JSONArray>(dicMessage, eRankingMessageBody.ArenaEnemyList.ToString() );
        // A missing or empty array returns before Clear, so an empty reply keeps the previous
        // top-ranker list.
        if ( null == arrayData || arrayData.Count == 0 ){ return; }
        m_listHighRanker.Clear();
        for (int i = 0; i < arrayData.Count; i++) {
            JSONObject objectObject = arrayData[i] as JSONObject;
            // Entries that are not objects, fail to parse or have empty arena info are skipped
            // without affecting the rest.
            if(null == objectObject){ continue; }
            ArenaTeamInstance enemyInfo = ArenaTeamInstance.ParseToInstanceSimple(objectObject);
            if (enemyInfo != null && !enemyInfo.ArenaInfo.IsEmpty) 
            {
                m_listHighRanker.Add(enemyInfo);
                // 1018 1차 버그 FIX
                if (HavanaGlobal.SERVER_MODE) {
                    // In server mode, each accepted ranker's nickname is also passed to
                    // RepresentInfoManager for refreshing.
                    ServerInterfaces.RepresentInfoManager.RefreshRepresentInfo(enemyInfo.ArenaInfo.UserNickName);
                }
            }
        }
        // The list is sorted once, after every entry has been added, using
        // ArenaInstance.CompareRanking.
        m_listHighRanker.Sort(ArenaInstance.CompareRanking);
    }

    // 1:23
    // 시즌 초기화 프로세스
    public void RecvArenaSeasonInit(JSONObject dicMessage)
    {
        if (null == dicMessage) { return; }
        StopRequest = JSONDataStruct.GetDataBool(dicMessage, eRankingMessageBody.ArenaInitProcess.ToString());
    }
    #endregion//Recv

    #region 1018 1차 버그 FIX RepresentInfo
    /// <summary>
    /// Returns true as soon as the coroutine has started. The caller's callback fires later, from
    /// the coroutine, after the represent info has loaded.
    /// </summary>
    public bool UpdateRepresentInfo(String requester , eRankingMessageType messageType )
    {
        if (String.IsNullOrEmpty(requester)) { return false; }
        ArenaInstanceManager arenaInstanceManager = GetArenaInstanceManager(requester);
        if (arenaInstanceManager == null) { return false; }
        StartCoroutine(_UpdateRepresentInfo(requester, messageType, arenaInstanceManager));
        return true;
    }

    IEnumerator _UpdateRepresentInfo(string requester, eRankingMessageType messageType, ArenaInstanceManager arenaInstanceManager)
    {
        if (String.IsNullOrEmpty(requester) || arenaInstanceManager == null) 
        {
            // Even for invalid input the callback is still processed, so the request waiting on
            // this message type does not stay pending.
            RankingServerMessage.Instance.ProcessCallback(requester, messageType);
            yield break; 
        }
        // This one buffer is shared by every run and cleared at the start of each. Message types
        // not listed in the switch leave it empty, but still wait and call back.
        m_listTempEnemyNickName.Clear();
        switch (messageType)
        {
            case eRankingMessageType.ArenaChangeEnemyList:
            case eRankingMessageType.ArenaRefreshEnemyList:
                foreach (ArenaTeamInstance enemyData in arenaInstanceManager.DicEnemyInfo.Values)
                {
                    m_listTempEnemyNickName.Add(enemyData.ArenaInfo.UserNickName);
                }
                break;

            case eRankingMessageType.ArenaTeamSimpleInfo:
                m_listTempEnemyNickName.Add(arenaInstanceManager.ReceivedTeamSimpleInfo.ArenaInfo.UserNickName);
                break;

            case eRankingMessageType.ArenaHistoryList:
                foreach (ArenaHistoryInstance historyData in arenaInstanceManager.ListHistory)
                {
                    m_listTempEnemyNickName.Add(historyData.EnemyData.ArenaInfo.UserNickName);
                }
                break;
        }
        // The coroutine waits on whatever GetRepresentInfoList returns before signalling
        // completion, so callback code sees the nicknames' represent info already requested.
        yield return ServerInterfaces.RepresentInfoManager.GetRepresentInfoList(m_listTempEnemyNickName, null);
        RankingServerMessage.Instance.ProcessCallback(requester, messageType);
    }
    #endregion//1018 1차 버그 FIX RepresentInfo
}

/// <summary>
/// keepWaiting stays true until SetResult runs. ClearData drops the stored result but not the
/// completion flag, so once set the instance no longer waits.
/// </summary>
public class ArenaSimpleCustomYield : UnityEngine.CustomYieldInstruction
{
    bool m_bComplete;
    SimpleJSON.JSONNode m_Result;
    public ArenaSimpleCustomYield()
    {
    }
    public override bool keepWaiting
    {
        get { return !m_bComplete; }
    }

    public void SetResult(SimpleJSON.JSONNode result)
    {
        m_Result = result;
        m_bComplete = true;
    }

    public SimpleJSON.JSONNode GetResult()
    {
        return m_Result;
    }

    public void ClearData()
    {
        m_Result = null;
    }
}
