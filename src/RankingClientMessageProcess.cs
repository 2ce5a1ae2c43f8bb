/*
 * Routes each incoming ranking message to the code that handles its type. A port message retargets
 * the ranking connector. Refresh and season messages go to the ArenaRanking or WorldBossRanking
 * singletons. Per-instance arena messages go to the requester's ArenaInstanceManager, and
 * world-boss instance messages are relayed to the manager stored by Init. Until Init has supplied
 * that manager, world-boss instance messages are dropped without notice, and message types with no
 * case are ignored.
 */
using UnityEngine;
using SimpleJSON;

public static class RankingClientMessageProcess  {
	/// <summary>
	/// Set only through Init; while it is null, the world-boss instance cases below do nothing.
	/// </summary>
	static public VirtualWorldBossMessageManager WORLD_BOSS_MESSAGE_MANAGER = null;


	public static void Init(VirtualWorldBossMessageManager messageManager)
	{
		WORLD_BOSS_MESSAGE_MANAGER = messageManager;
	}
	
    public static void ReceivedRankingMessage(string requester, eRankingMessageType messageType, JSONObject dicMessage)
    {
        // dicMessage can be null, because _ReceivedRankingMessage produces it with an as cast.
        // Only the port case checks for null; every other case passes it on unchecked.
        switch (messageType)
        {
            case eRankingMessageType.RankingServerPort:
                _RecvRankingServerPort(messageType, dicMessage);
                break;

            case eRankingMessageType.ArenaRefreshRanking:
                BaseManager<ArenaRanking>.Instance.RecvRefreshArenaRankingList(dicMessage);
                break;

            case eRankingMessageType.ArenaSeasonInit:
                BaseManager<ArenaRanking>.Instance.RecvArenaSeasonInit(dicMessage);
                break;

            case eRankingMessageType.WorldBossRefreshRanking:
            case eRankingMessageType.worldBossGetRanking:
                BaseManager<WorldBossRanking>.Instance.RecvRefreshWorldBossRankingList(dicMessage);
                break;

            case eRankingMessageType.WorldBossSeasonInit:
                BaseManager<WorldBossRanking>.Instance.RecvWorldBossSeasonInit(dicMessage);
                break;

            case eRankingMessageType.WorldBossSeasonInfo:
                BaseManager<WorldBossRanking>.Instance.RecvWorldBossSeasonInfo(dicMessage);
                break;

            // ArenaGetInstance has no body of its own, so it falls through to the shared
            // arena-instance handling below.
            case eRankingMessageType.ArenaGetInstance:

            case eRankingMessageType.ArenaChangeEnemyList:
            case eRankingMessageType.ArenaRefreshEnemyList:
            case eRankingMessageType.ArenaTeamSimpleInfo:
            case eRankingMessageType.ArenaTeamDetailInfo:
            case eRankingMessageType.ArenaHistoryList:
            case eRankingMessageType.ArenaBattleResult:
                // The instance manager is chosen by requester, so the same message type is
                // processed against a different manager for each requester.
                ArenaInstanceManager arenaInstanceManager = BaseManager<ArenaRanking>.Instance.GetArenaInstanceManager(requester);
                ArenaRankingClientProcess.Process(messageType, dicMessage, arenaInstanceManager);
                break;

            case eRankingMessageType.WorldBossGetInstance:
            case eRankingMessageType.WorldBossGetInstanceList:
            case eRankingMessageType.WorldBossUpdateInstance:
            case eRankingMessageType.WorldBossSeasonReward:
			case eRankingMessageType.WorldBossGetInstanceByUserUUID:
				if(WORLD_BOSS_MESSAGE_MANAGER != null)
				{
					WORLD_BOSS_MESSAGE_MANAGER.ProcessRelayWorldBossRankPacket(requester, messageType, dicMessage);
				}
				break;
        }
    }

    static void _RecvRankingServerPort(eRankingMessageType messageType, JSONObject dicMessage)
    {
        if (null == dicMessage)
            return;

        // A missing or non-positive Port leaves the connector port unchanged. For example, Port 0
        // returns here, while Port 7001 is applied.
        int nPort = JSONDataStruct.GetDataInt(dicMessage, "Port");
        if (0 >= nPort)
            return;

        // Goes through the Instance singleton, which creates a new GameObject if none exists yet.
        // ChangeConnectionPort itself does nothing until Connect has created the connector.
        RankingServerMessage.Instance.ChangeConnectionPort(nPort);
    }
}
