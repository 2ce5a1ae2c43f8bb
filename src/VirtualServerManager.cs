/*
 * Acts as an in-process server for client messages: each TCP message type is routed to a handler
 * delegate, and the handler's bool result decides whether the virtual database is saved. Init must
 * run first. It shares one VirtualDatabase and one ServerDataSet among the cheat condition, body
 * maker and packet process, then registers the handlers. ReceivedMessage clears and refills the
 * data set for the message type, runs the handler, replaces the shared reply body and saves when
 * asked. UpdateUser runs time-based resets on a timer and pushes any changes to the client as an
 * ECHO body through the public handler. OnDestroy releases everything.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using SimpleJSON;
using uLink;

public partial class VirtualServerManager : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Maps each message type to its handler. RegisterTcp writes through the indexer, so
    /// registering a type twice keeps only the last handler. NONE is never stored here; it goes to
    /// m_TcpPublicHandler.
    /// </summary>
    private Dictionary<eTCP_MessageType, VirtualMessageHandler> m_TcpMessageHandler = new Dictionary<eTCP_MessageType, VirtualMessageHandler>();
    /// <summary>
    /// The handler registered under NONE. UpdateUser calls it with ECHO whenever its periodic
    /// checks find a change, so it has to be registered before that happens.
    /// </summary>
    private VirtualMessageHandler m_TcpPublicHandler;

    /// <summary>
    /// Set by Init. The cheat condition, body maker and packet process are all given this same
    /// instance.
    /// </summary>
    private VirtualDatabase m_DataBase;
    /// <summary>
    /// Shared scratch body for outgoing data. UpdateUser clears and refills it. ReceivedMessage
    /// disposes it after each handler and puts a fresh dictionary in its place, so a reference
    /// taken from DicBody before a message no longer points at the current body afterwards.
    /// </summary>
    private JSONObject m_dicBody = JSONDataStruct.MakeDictionary();

    private DailyItemInitManager m_ItemInitManager = new DailyItemInitManager();
    private WeeklyWorldBossManager m_WeeklyWorldBossManager = new WeeklyWorldBossManager();    
    private CheatCondition m_CheatCondition = new CheatCondition();

    /*--------------------------send Buffer----------------------*/
    private GamePacketData m_sendedPacket = new GamePacketData();
    /*-----------------------------------------------------------*/

    /*--------------------loading process ---------------------*/
    private GamePacketData m_afterLoadingProcessPacket = new GamePacketData();
    /*-----------------------------------------------------------*/

    private uint m_CurrProcessPacketSequence;


    private ServerBodyMaker m_BodyMaker = new ServerBodyMaker();
    private ServerPacketProcess m_PacketProcess = new ServerPacketProcess();
    /// <summary>
    /// One instance, handed by Init to both the body maker and the packet process, so what one
    /// stores in it the other sees. ReceivedMessage clears its packet data for the incoming type
    /// before each body is processed.
    /// </summary>
    private ServerDataSet m_DataSet = new ServerDataSet();

    public GuildJournal TempGuildJournal = new GuildJournal();

    /// <summary>
    /// Sequence of the message being handled. After a message whose handler asks for a save it
    /// reads 0; otherwise it keeps the last sequence received.
    /// </summary>
    public uint CurrProcessPacketSequence { get { return m_CurrProcessPacketSequence; } }
    public GamePacketData SendedPacket { get { return m_sendedPacket; } }
    public GamePacketData AfterLoadingProcessPacket { get { return m_afterLoadingProcessPacket; } }
    public VirtualDatabase DATA_BASE { get { return m_DataBase; } }
    public ServerBodyMaker BODY_MAKER { get { return m_BodyMaker; } }
    public JSONObject DicBody { get { return m_dicBody; } }
    public DailyItemInitManager DAILY_INIT_MANAGER { get { return m_ItemInitManager; } }

    public uLinkNetworkP2P MATCH_P2P { set; get; }


    /// <summary>
    /// Drops the references this component holds. The body maker, packet process and data set clear
    /// their own data before being released. No message or UpdateUser call may run after this, as
    /// the handler map and database are gone.
    /// </summary>
    void OnDestroy()
    {
        m_TcpMessageHandler.Clear();
        m_TcpMessageHandler = null;

        m_DataBase = null;

        m_ItemInitManager = null;

        m_CheatCondition = null;

        m_sendedPacket = null;

        m_afterLoadingProcessPacket = null;

        if (m_BodyMaker != null)
        {
            m_BodyMaker.ClearData();
            m_BodyMaker = null;
        }

        if (m_PacketProcess != null)
        {
            m_PacketProcess.ClearData();
            m_PacketProcess = null;
        }

        if (m_DataSet != null)
        {
            m_DataSet.ClearData();
            m_DataSet = null;
        }
    }

    /// <summary>
    /// Must run before any message or UpdateUser call. The database's InitData runs before it is
    /// given its server manager. SetServerModeData runs only after every helper holds the database
    /// and data set, and handlers are registered last.
    /// </summary>
    public void Init(VirtualDatabase database)
    {
        m_DataBase = database;
        m_WeeklyWorldBossManager.Init();


        m_DataBase.InitData();                
        m_DataBase.SetServerManager(this);        

        m_ItemInitManager.Init();
        m_CheatCondition.Database = m_DataBase;

        m_BodyMaker.Database = m_DataBase;
        m_BodyMaker.DataSet = m_DataSet;

        m_PacketProcess.DataSet = m_DataSet;
        m_PacketProcess.Database = m_DataBase;

        m_DataBase.SetServerModeData();


        InitHandler();
    }

    #region UpdateUser
    /// <summary>
    /// UpdateUser returns at once while this is false.
    /// </summary>
    private bool m_bLogin = false;
    private float m_fCheckElapsedTime = 0f;
    /// <summary>
    /// Adds Time.smoothDeltaTime on each call and runs the checks once m_fCheckLimitTime seconds
    /// have built up. Example: at 60 fps smoothDeltaTime is about 0.0167 s, so with the limit of 5
    /// the checks run about once every 300 calls.
    /// </summary>
    public void UpdateUser()
    {
        if (!m_bLogin)
            return;
        m_fCheckElapsedTime += Time.smoothDeltaTime;
        if (m_fCheckElapsedTime < m_fCheckLimitTime)
        {
            return;
        }

        // Restores the wiring Init sets up, should the body maker have no database.
        if (m_BodyMaker.Database == null)
        {
            m_BodyMaker.Database = this.DATA_BASE;
            m_BodyMaker.DataSet = m_DataSet;
        }


        // The timer restarts only when a check pass actually runs, so the checks below run at most
        // once per interval.
        m_fCheckElapsedTime = 0f;

        // Each check runs on every pass, whether or not an earlier one reported a change. Each
        // returns whether it changed data.
        bool bDailyInitManager = DAILY_INIT_MANAGER.CheckAndUpdate(DATA_BASE);

        bool bRemoveExpiredItem = DATA_BASE.Item_Instance.ProcessRemoveExpiredItem();

        bool bSpawReset = DATA_BASE.Stage_Info.ProcessGoblinSpawnDateReset();

        bool bFastReset = DATA_BASE.Stage_Info.ProcessFastClearDataReset();


        bool bBoosterDelete = DATA_BASE.Booster_Manager.CheckDeletData();
        // This result is read only inside the send block. A mission time clear on its own is not
        // in the test that opens that block, so by itself it causes no send or save.
        bool bMissionTimeClear = DATA_BASE.Mission_Instance.MissionTimeValidCheck(this.DATA_BASE);

        bool bEventList = false;
        
        
        // Event checks run at most once a minute. Sixty seconds is 600,000,000 ticks, so with
        // m_lastCheckTime at T the block runs once DateTime.Now.Ticks passes T + 600,000,000.
        if (DATA_BASE.GameEvent_Instance_Manager.m_lastCheckTime + TimeSpan.FromSeconds(60).Ticks < DateTime.Now.Ticks)
        {
            bEventList = DATA_BASE.User_Instance.CheckResetDayContents();
            // |= does not short-circuit, so every event check below still runs after an earlier
            // one returned true.
            bEventList |= DATA_BASE.GameEvent_Instance_Manager.CheckInitGameEventInstants();
            bEventList |= DATA_BASE.GameEvent_Instance_Manager.CheckApplyOnlineEvent(DATA_BASE.User_Instance.GetTotalDayConnectedTicks());
            bEventList |= DATA_BASE.GameEvent_Instance_Manager.CheckApplyTimeEvent(DateTime.Now.Ticks);
            bEventList |= DATA_BASE.GameEvent_Instance_Manager.CheckAccumulateOnlineEvent(DATA_BASE.User_Instance.GetTickFromLastLogin());
            // Stamped after all the event checks, so the next event pass waits a full minute from
            // this point.
            this.DATA_BASE.GameEvent_Instance_Manager.m_lastCheckTime = DateTime.Now.Ticks;
        }
        // Runs before the reply body below is assembled.
        if (bEventList)
            ProcessTimeEvent();

        if (bDailyInitManager || bSpawReset || bFastReset || bBoosterDelete || bEventList || bRemoveExpiredItem)
        {
            // Empties whatever the shared body still holds before the change sections are written
            // into it.
            DicBody.Clear();
            // Both the stage and the item changes are written (|, not ||): a daily reset of stages
            // comes with the item changes of the same pass (its reset time, a recovery).
            if (m_BodyMaker.SetChangeStage(DicBody) | m_BodyMaker.SetChangeItem(DicBody, true) || bBoosterDelete || bMissionTimeClear || bEventList || bRemoveExpiredItem)
            {
                // The result code goes in once any section is sent. Each optional section after it
                // is added only when its own check reported a change.
                m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_SUCCESSED);
                if (bBoosterDelete)
                    m_BodyMaker.SetChangeBooster(DicBody, true);
                if (bMissionTimeClear)
                    m_BodyMaker.SetChangeMission(DicBody, true);
                if(bEventList)
                    m_BodyMaker.SetEventList(DicBody);
                if (bRemoveExpiredItem)
                    m_BodyMaker.SetDeleteCharacterItem(DicBody);
               


                // The public handler receives ECHO together with the assembled body.
                m_TcpPublicHandler(eTCP_MessageType.ECHO, DicBody);

                // Tags the save as ECHO, the same way ReceivedMessage tags a save with the message
                // type it handled.
                DATA_BASE.CurrentProcessMessageType = eTCP_MessageType.ECHO;
                this.DATA_BASE.Save();
            }
        }
    }
    #endregion

    #region Virtual Message Handler
    /// <summary>
    /// NONE selects the public handler instead of a dictionary entry. Any other type replaces an
    /// earlier registration for that same type.
    /// </summary>
    public void RegisterTcp(eTCP_MessageType messageType, VirtualMessageHandler handler)
    {
        if (messageType != eTCP_MessageType.NONE)
        {
            m_TcpMessageHandler[messageType] = handler;
        }
        else
        {
            m_TcpPublicHandler = handler;
        }
    }

    /// <summary>
    /// Coroutine form. The first yield returns null, so when started with StartCoroutine the
    /// message is handled on the next frame rather than at once.
    /// </summary>
    public System.Collections.IEnumerator _ReceivedMessage(uint packetSequence, eTCP_MessageType messageType, string messageData)
    {
        yield return null;
        ReceivedMessage(packetSequence, messageType, messageData);
    }

    public void ReceivedMessage(uint packetSequence ,eTCP_MessageType messageType, string messageData)
    {
        // A message that does not parse to a JSON object becomes null through the as cast and is
        // passed on as null.
        JSONObject recvBody = JSON.Parse(messageData) as JSONObject;
        ReceivedMessage(packetSequence, messageType, recvBody);
    }

    /// <summary>
    /// Registers one handler per message type. Each handler returns a bool that ReceivedMessage
    /// uses to decide whether to save. Init calls this as its last step.
    /// </summary>
    public void InitHandler()
    {
        RegisterTcp(eTCP_MessageType.LOGIN_LOBBY, _LoginLobby);
        RegisterTcp(eTCP_MessageType.LOGIN_GAME, _LoginGame);

        RegisterTcp(eTCP_MessageType.ACCOUNT_CREATE, _AccountCreate);

        RegisterTcp(eTCP_MessageType.ADMIN_MAKE_ITEM, _AdminMakeItem);
        RegisterTcp(eTCP_MessageType.ADMIN_ADD_EXP, _AdminAddExp);

        RegisterTcp(eTCP_MessageType.ADMIN_CHEATCODE, _AdminCheatCode);

        RegisterTcp(eTCP_MessageType.TUTORIAL_STATE_SAVE, _Tutorial_State_Save);

        RegisterTcp(eTCP_MessageType.POSTBOX_REFRESH, _Refresh_PostBox);
        RegisterTcp(eTCP_MessageType.LOBBY_REFRESH, _Refresh_LobbyState);

        RegisterTcp(eTCP_MessageType.MAIN_CHARACTER_CHANGE, _MainCharacterChange);
        RegisterTcp(eTCP_MessageType.USER_CHANGE_REPRESENT_CHARACTER, _ChangerRepresentor);
        
        RegisterTcp(eTCP_MessageType.CHARACTER_CREATE, _CharacterCreate);
        RegisterTcp(eTCP_MessageType.CHARACTER_ENHANCE, _CharacterEnhance);
        RegisterTcp(eTCP_MessageType.CHARACTER_EX_ENHANCE, _CharacterExEnhance);
        RegisterTcp(eTCP_MessageType.CHARACTER_RANK_UP, _CharacterRankUp);
        RegisterTcp(eTCP_MessageType.CHARACTER_AWAKENING_RANK_UP, _CharacterAwakeningRankUp);

        RegisterTcp(eTCP_MessageType.CHARACTER_EQUIP_ITEM, _EquipItem);
        RegisterTcp(eTCP_MessageType.CHARACTER_EQUIP_ITEM_LIST, _EquipItemList);
        RegisterTcp(eTCP_MessageType.CHARACTER_UNEQUIP_ITEM, _UnequipItem);

        RegisterTcp(eTCP_MessageType.CHARACTER_EQUIP_ITEM_RUNE, _EquipItemRune);
        RegisterTcp(eTCP_MessageType.CHARACTER_EQUIP_ITEM_RUNE_ALL, _EquipItemRuneAll);
        RegisterTcp(eTCP_MessageType.CHARACTER_UNEQUIP_ITEM_RUNE, _UnequipItemRune);

        RegisterTcp(eTCP_MessageType.CHARACTER_COSTUME_VIEW_CHANGE, _CostumeViewChange);

        RegisterTcp(eTCP_MessageType.CHARACTER_SKILL_UPGRADE, _SkillUpgrade);
        RegisterTcp(eTCP_MessageType.CHARACTER_CAMP_DATA, _CharacterCampData);

        RegisterTcp(eTCP_MessageType.CHARACTER_DESTINY_UPDATE, _CHaracterDestinyUpdate);

        // 스킬 트리 관련
        RegisterTcp(eTCP_MessageType.CHARACTER_SKILL_TREE_UPGRADE, _CharacterSkillTreeUpgrade);
        RegisterTcp(eTCP_MessageType.CHARACTER_SKILL_TREE_INIT, _CharacterSkillTreeInit);
        RegisterTcp(eTCP_MessageType.CHARACTER_SKILL_TREE_SELECT, _CharacterSkillTreeSelect);
        RegisterTcp(eTCP_MessageType.CHARACTER_SKILL_TREE_MANY_UPGRADE, _CharacterSkillTreeManyUpgrade);
        RegisterTcp(eTCP_MessageType.CHARACTER_SKILL_TREE_BUY_POINT, _CharacterSkillTreeBuyPoint);

        RegisterTcp(eTCP_MessageType.CHARACTER_DEFENCETOWER_MANY_LEVEL_UP, _DefenceTowersManyLevelUp);

        RegisterTcp(eTCP_MessageType.INVENTORY_ITEM_LEVELUP, _InventoryItemLevelUp);
        RegisterTcp(eTCP_MessageType.INVENTORY_ITEM_ENHANCE, _InventoryItemEnhance);
        RegisterTcp(eTCP_MessageType.INVENTORY_ITEM_RANKUP, _InventoryItemRankup);
        RegisterTcp(eTCP_MessageType.INVENTORY_MASTER_ITEM_RANKUP, _InventoryMasterItemRankup);
        RegisterTcp(eTCP_MessageType.INVENTORY_CHANGE_LOCK_ITEM, _SaveChangeLockItem);
        RegisterTcp(eTCP_MessageType.INVENTORY_ITEM_OPTION_CHANGE, _InventoryItemOptionChange);
        RegisterTcp(eTCP_MessageType.INVENTORY_ITEM_DYNAMIC_OPTION_CHANGE, _InventoryItemDynamicOptionChange);
        RegisterTcp(eTCP_MessageType.INVENTORY_ITEM_DYNAMIC_OPTION_STAT_CHANGE, _InventoryItemDynamicOptionStatChange);

        RegisterTcp(eTCP_MessageType.INVENTORY_ITEM_RUNE_COMPOUND, _InventoryItemRuneCompound);
        RegisterTcp(eTCP_MessageType.INVENTORY_ITEM_RUNE_RANKUP, _InventoryItemRuneRankUp);

        RegisterTcp(eTCP_MessageType.INVENTORY_SELL_ITEM, _SellItem);
        RegisterTcp(eTCP_MessageType.INVENTORY_SELL_ITEM_LIST, _SellItemList);
        RegisterTcp(eTCP_MessageType.INVENTORY_BUY_SHOP_ITEM, _InventoryBuyShopItem);
        RegisterTcp(eTCP_MessageType.INVENTORY_BUY_SHOP_USEBLE_ITEM, _InventoryBuyShopUsebleItem);
        RegisterTcp(eTCP_MessageType.INVENTORY_BUY_SHOP_ROULETTE_ITEM, _InventoryBuyRouletteItem);
        RegisterTcp(eTCP_MessageType.IN_APP_PURCHASE_COMPLETE, _InAppPurchaseProcess);

        RegisterTcp(eTCP_MessageType.INVENTORY_RESET_SHOP_ITEM_LIST, _InventoryResetShopItemList);
        RegisterTcp(eTCP_MessageType.INVENTORY_REFRESH_SHOP_ITEM_LIST, _InventoryRefreshShopItemList);

        RegisterTcp(eTCP_MessageType.INVENTORY_BUY_RESET_TICKET, _InventoryResetTicket);
        RegisterTcp(eTCP_MessageType.INVENTORY_BUY_INFINITE_TICKET, _InventoryBuyInfiniteTicket);
        RegisterTcp(eTCP_MessageType.INVENTORY_BUY_WEEKLYBOSS_TICKET, _InventoryBuyWeeklyBossTicket);

        RegisterTcp(eTCP_MessageType.INVENTORY_REFINERY_ITEM, _InventoryRefineryItem);
        RegisterTcp(eTCP_MessageType.INVENTORY_RESOLUTION_ITEM, _InventoryResolutionItem);

        RegisterTcp(eTCP_MessageType.INVENTORY_EXP_ITEM_USE, _InventoryExpItemUse);

        RegisterTcp(eTCP_MessageType.INVENTORY_POSTBOX_RECV, _PostBoxRecv);
        RegisterTcp(eTCP_MessageType.INVENTORY_POSTBOX_GROUP_RECV, _PostBoxGroupRecv);

        RegisterTcp(eTCP_MessageType.INVENTORY_MISSION_RECV, _MissionRecv);
        RegisterTcp(eTCP_MessageType.INVENTORY_MISSION_GROUP_RECV, _MissionGroupRecv);
        RegisterTcp(eTCP_MessageType.INVENTORY_MISSION_MAXCLEAR_RECV, _MissionMaxClearRecv);

        RegisterTcp(eTCP_MessageType.INVENTORY_SLOT_INCREASE, _ItemSlotIncrease);
        
        RegisterTcp(eTCP_MessageType.DISPOSABLE_REWARD_ITEM, _DisposableRewardItem);

        RegisterTcp(eTCP_MessageType.GAME_START, _GameStart);
        RegisterTcp(eTCP_MessageType.GAME_COMPLETE, _GameEnd);
        RegisterTcp(eTCP_MessageType.GAME_GOBLIN_COMPLETE, _GoblinGameEnd);
        RegisterTcp(eTCP_MessageType.GAME_REVIVAL, _GameRevival);

        RegisterTcp(eTCP_MessageType.ARENA_ENEMY_LIST_CHANGE, _ArenaChangeEnemyList);
        RegisterTcp(eTCP_MessageType.ARENA_ENEMY_LIST_REFRESH, _ArenaRefreshEnemyList);
        RegisterTcp(eTCP_MessageType.ARENA_ENEMY_REFRESH, _ArenaRefreshEnemy);
        RegisterTcp(eTCP_MessageType.ARENA_HISTORY_UPDATE, _ArenaHistoryUpdate);        
        RegisterTcp(eTCP_MessageType.ARENA_RANKING_UPDATE, _ArenaRankingUpdate);
        
        RegisterTcp(eTCP_MessageType.ARENA_BATTLE_START, _ArenaBattleStart);
        RegisterTcp(eTCP_MessageType.ARENA_BATTLE_COMPLETE, _ArenaBattleEnd);

        RegisterTcp(eTCP_MessageType.WORLD_BOSS_INFO, _WorldBossInfo);
        RegisterTcp(eTCP_MessageType.WORLD_BOSS_RANKING_UPDATE, _WorldBossRankingUpdate);
        RegisterTcp(eTCP_MessageType.WORLD_BOSS_INFINITY_END, _WorldBossInfinityEnd);
        RegisterTcp(eTCP_MessageType.WORLD_BOSS_FRIEND_RANKING_UPDATE, _WorldBossFriendRankingUpdate);


        RegisterTcp(eTCP_MessageType.EMERGENCE_RAID_LIST_REFRESH, _EmergenceRaidListRefresh);
        RegisterTcp(eTCP_MessageType.EMERGENCE_RAID_OPEN_CHECK, _EmergenceRaidOpenCheck);
        RegisterTcp(eTCP_MessageType.EMERGENCE_RAID_START, _EmergenceRaidStart);
        RegisterTcp(eTCP_MessageType.EMERGENCE_RAID_COMPLETE, _EmergenceRaidEnd);
        
        RegisterTcp(eTCP_MessageType.GAME_FASTCLEAR, _GameFastClear);

        RegisterTcp(eTCP_MessageType.FRIEND_REFRESH, _GameFriend_Refresh);
        RegisterTcp(eTCP_MessageType.FRIEND_SEND_GIFT_ALL, _GameFriend_SendGiftAll);
        RegisterTcp(eTCP_MessageType.FRIEND_SEND_GIFT, _GameFriend_SendGift);
        RegisterTcp(eTCP_MessageType.FRIEND_DELETE_REGISTED, _GameFriend_DeleteRegisted);
        RegisterTcp(eTCP_MessageType.FRIEND_ACCEPT_REQUEST_ALL, _GameFriend_AcceptRequestAll);
        RegisterTcp(eTCP_MessageType.FRIEND_ACCEPT_REQUEST, _GameFriend_AcceptRequest);
        RegisterTcp(eTCP_MessageType.FRIEND_REFUSE_REQUEST, _GameFriend_RefuseRequest);
        RegisterTcp(eTCP_MessageType.FRIEND_SEND_REQUEST, _GameFriend_SendRequest);
        RegisterTcp(eTCP_MessageType.FRIEND_CANCEL_REQUEST, _GameFriend_CancelRequest);
        RegisterTcp(eTCP_MessageType.FRIEND_SEARCH, _GameFriend_Search);
        RegisterTcp(eTCP_MessageType.FRIEND_REFRESH_RECOMMENDED, _GameFriend_RefreshRecommendedList);

        RegisterTcp(eTCP_MessageType.GUILD_FOUNDATION, _GuildFoundation);
        RegisterTcp(eTCP_MessageType.GUILD_INFO_REFRESH, _GuildInfoRefresh);
        RegisterTcp(eTCP_MessageType.GUILD_EDIT_EMBLEM, _GuildEmblemChange);
        RegisterTcp(eTCP_MessageType.GUILD_EDIT_NOTICE, _GuildNoticeChange);
        RegisterTcp(eTCP_MessageType.GUILD_QUIT, _GuildQuit);
        RegisterTcp(eTCP_MessageType.GUILD_CHANGE_JOIN_RULE, _GuildJoinRuleChange);
        RegisterTcp(eTCP_MessageType.GUILD_ACCEPT_APPLY, _GuildApplyAccept);
        RegisterTcp(eTCP_MessageType.GUILD_DENY_APPLY, _GuildApplyDeny);
        RegisterTcp(eTCP_MessageType.GUILD_CHANGE_MEMBER_RANK, _GuildMemberRankChange);
        RegisterTcp(eTCP_MessageType.GUILD_BANISH_MEMBER, _GuildMemberBanish);
        RegisterTcp(eTCP_MessageType.GUILD_DISPERSE, _GuildDisperse);
        RegisterTcp(eTCP_MessageType.GUILD_DONATE, _GuildDonate);
        RegisterTcp(eTCP_MessageType.GUILD_UPDATE_RECOMMEND_LIST, _GuildRecommendListUpdate);
        RegisterTcp(eTCP_MessageType.GUILD_SEARCH_GUILDNAME, _GuildSearchByGuildName);
        RegisterTcp(eTCP_MessageType.GUILD_APPLY, _GuildApply);
        RegisterTcp(eTCP_MessageType.GUILD_APPLY_CANCEL, _GuildApplyCancle);
        RegisterTcp(eTCP_MessageType.GUILD_CHANGE_LEADER, _GuildChangeLeader);
        RegisterTcp(eTCP_MessageType.GUILD_SKILL_LEVEL_UP, _GuildSkillLevelUp);
        RegisterTcp(eTCP_MessageType.GUILD_SKILL_RESET, _GuildSkillReset);
        
        RegisterTcp(eTCP_MessageType.GUILD_SHRINE_CLAIM_REWARD, _GuildShrineClaimReward);
        RegisterTcp(eTCP_MessageType.GUILD_NOTICE_CONFIRM, _GuildNoticeConfirmed);

        RegisterTcp(eTCP_MessageType.KAKAO_INVITATION_UPDATE, KakaoFriendInvitationUpdate);
        RegisterTcp(eTCP_MessageType.KAKAO_INVITATION_SUCCESSED, KakaoFriendInvite);

        RegisterTcp(eTCP_MessageType.SECRET_SHOP_ENTER, _SecretShopEnter);
        RegisterTcp(eTCP_MessageType.SECRET_SHOP_RESET, _SecretShopReset);
        RegisterTcp(eTCP_MessageType.SECRET_SHOP_PURCHASE, _SecretShopBuy);

        RegisterTcp(eTCP_MessageType.MARKET_REVIEW_VISIT_UPDATE, _MarketReviewVisitUpdate);
        RegisterTcp(eTCP_MessageType.MARKET_REVIEW_VISIT_APPLY, _MarketReviewVisitApply);

        RegisterTcp(eTCP_MessageType.KAKAO_CONPON_USE, _KakaoConponUse);
        RegisterTcp(eTCP_MessageType.INVENROTY_BUY_FASTCLEAR_TICKET, _InventoryBuyFastClearTicket);

        RegisterTcp(eTCP_MessageType.INVENTORY_SELECT_STAGE_REWARD, _InventorySelectrewardItem);

        RegisterTcp(eTCP_MessageType.GAME_EVENT_ONLINE_REWARD, _GetGameEventOnLineRewardItem);
        RegisterTcp(eTCP_MessageType.GAME_EVENT_CHANGE_ROULETTE_TICKET, _ChangeRouletteTicket);

        RegisterTcp(eTCP_MessageType.LOG_BRANOVIK_SOCIAL, _WriteBranovikSocialLog);
    }
    #endregion

    #region Client Packet

    private long m_stageStartTicks = 0;
    /// <summary>
    /// Seconds that must build up between UpdateUser check passes.
    /// </summary>
    private float m_fCheckLimitTime = 5;
    /// <summary>
    /// Handles one client message in a fixed order: record the sequence, clear and refill the data
    /// set for this type, run the handler, replace the shared body, then save if the handler asked.
    /// </summary>
    public void ReceivedMessage(uint packetSequence, eTCP_MessageType messageType, JSONObject recvBody)
    {
        m_CurrProcessPacketSequence = packetSequence;
        
        // ProcessBody runs before the handler, for every message type, including types with no
        // handler. What an earlier message of this type left is dropped first, so a key this body
        // leaves out is not read from the last one.
        m_DataSet.ClearPacketData(messageType);
        m_PacketProcess.ProcessBody(messageType, recvBody);

        bool bSaving = false;

        // A type with no entry, or with a null entry, leaves bSaving false. Only the body
        // processing above happens, and nothing is saved.
        if (m_TcpMessageHandler.ContainsKey(messageType) && m_TcpMessageHandler[messageType] != null)
        {
            bSaving = m_TcpMessageHandler[messageType](messageType, recvBody);
        }


        try
        {
            // Exceptions from Dispose are caught so the message still completes. The fresh
            // dictionary below replaces the body either way.
            m_dicBody.Dispose();
        }
        catch(Exception e)
        {            
            string str = string.Format("{0}\n{1}\n{2}" , e, messageType, recvBody);
        }
        m_dicBody = JSONDataStruct.MakeDictionary();

        // Only a handler returning true leads to a save; UpdateUser saves on its own path.
        if (bSaving)
        {
            // The sequence is cleared before Save, so during and after the save
            // CurrProcessPacketSequence reads 0. The handled message type is stored on the
            // database before Save runs.
            m_CurrProcessPacketSequence = 0;
            DATA_BASE.CurrentProcessMessageType = messageType;

            this.DATA_BASE.Save();
        }
    }
    #endregion
}
