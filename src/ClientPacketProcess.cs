/*
 * Turns the JSON body of each server packet into changes to client state held by the singleton
 * managers reached through BaseManager<T>.Instance. The constructor fills a handler table indexed
 * by ePacket_BodyType_Server. ProcessBody then walks every top-level key of a received body, maps
 * the key to that enum and passes the key's value to the registered handler. Handlers read fields
 * through JSONDataStruct and create, update or delete instances in the local user's data
 * (UserManager.GetSelf or GetSelf_Temp), or set flags and refresh times on other managers. They
 * share helpers: _ParseData splits UPDATE_DATA from DELETE_DATA, the _UpdateDic* methods apply one
 * record each, and _AddRewardItem merges reward stacks. Each reward handler clears its target list
 * in DATA_SET before parsing, so that list holds only the latest packet's rewards.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

public class ClientPacketProcess 
{
    /// <summary>
    /// Signature shared by every entry in the handler table. The handler receives the node stored
    /// under one body key, which is an object, an array or a plain scalar depending on the packet
    /// type, so each handler casts it to the shape it expects.
    /// </summary>
    private delegate void PacketDelegate(JSONNode recvBody);
    /// <summary>
    /// Handler table indexed by the integer value of ePacket_BodyType_Server. Slots the constructor
    /// never assigns stay null, and ProcessBody skips a key whose slot is null.
    /// </summary>
    private PacketDelegate[] m_Delegate;

    private KakaoReward tempReward = new KakaoReward();

    /// <summary>
    /// Builds the dispatch table once per instance. Each registration is a plain assignment, so
    /// registering the same enum member twice keeps only the later handler.
    /// </summary>
    public ClientPacketProcess()
    {
        // The array gets one slot per declared enum member. Indexing by (int) therefore assumes
        // every member's value lies between 0 and the member count minus one; a member with a
        // larger value would throw IndexOutOfRangeException on its assignment here.
        int nArraySize = Enum.GetValues(typeof(ePacket_BodyType_Server)).Length;
        m_Delegate = new PacketDelegate[nArraySize];

        // RESULT carries the outcome code of the request the client just sent. _ResultPacket
        // records it in DATA_SET, where other code can read it after processing.
        m_Delegate[(int)ePacket_BodyType_Server.RESULT] = _ResultPacket;

        // 최초 접속 시 불리워지는 계열
        m_Delegate[(int)ePacket_BodyType_Server.ACCOUNT_INFO] = _AccountInfo;
        // ACCOUNT_INFO and GAME_SERVER_INFO each fill one part of the connection data.
        // LOGIN_RESULT carries both in one body and writes the same fields.
        m_Delegate[(int)ePacket_BodyType_Server.GAME_SERVER_INFO] = _GameServerInfo;
        // LOGIN_RESULT writes the account info and the game server IP and port, but not the game
        // mode. Only GAME_SERVER_INFO sets the mode.
        m_Delegate[(int)ePacket_BodyType_Server.LOGIN_RESULT] = _LoginResult;

        // 중복 로그인 알림
        m_Delegate[(int)ePacket_BodyType_Server.DUPLICATED_LOGIN] = _DuplicatedLogin;

        // 유실된 메시지 재전송
        m_Delegate[(int)ePacket_BodyType_Server.RESEND_PACKET] = _ResendPacket;

        // Stage
        m_Delegate[(int)ePacket_BodyType_Server.S_REWARD] = _StageReward;
        // Stage, first-clear and goblin rewards share the ITEM / ITEM_INFO layout. Each writes its
        // own DATA_SET list, so one kind of reward packet never replaces another kind's list.
        m_Delegate[(int)ePacket_BodyType_Server.S_F_REWARD] = _StageFirstReward;

        // Goblin rewards go to m_listGoblinReward under the same merge rules as the regular stage
        // reward.
        m_Delegate[(int)ePacket_BodyType_Server.S_G_REWARD] = _StageGoblinReward;

        //Lotter
        m_Delegate[(int)ePacket_BodyType_Server.LOTTERY_REWARD] = _LotteryReward;
        // STAGE_SELECT_INFO resolves the chosen stage template as soon as it arrives.
        // StageTemplateManager must already be able to answer GetStage at that point.
        m_Delegate[(int)ePacket_BodyType_Server.STAGE_SELECT_INFO] = _StageSelectInfo;
        
        // 이어달리기 부활여부
        m_Delegate[(int)ePacket_BodyType_Server.STAGE_REVIVAL_RESULT] = _StageRevivalResult;

        // 재화 업데이트
        m_Delegate[(int)ePacket_BodyType_Server.WEALTH_UPDATE] = _WealthUpdate;

        // 아이템 업데이트
        m_Delegate[(int)ePacket_BodyType_Server.ITEM_UPDATE] = _ItemUpdate;
        // ITEM_UPDATE handles one item object. ITEM_MANY_UPDATE handles an UPDATE_DATA /
        // DELETE_DATA body and then finalizes the inventory and refreshes the goods display once.
        m_Delegate[(int)ePacket_BodyType_Server.ITEM_MANY_UPDATE] = _ItemManyUpdate;

        // 우편함
        m_Delegate[(int)ePacket_BodyType_Server.POST_MANY_UPDATE] = _PostManyUpdate;
        // The grouped post receive writes its rewards to m_listPostAllRecvReward, apart from the
        // post list that POST_MANY_UPDATE maintains.
        m_Delegate[(int)ePacket_BodyType_Server.POST_GROUP_RECIVE_REWARD] = _PostGroupReciveReward;

        // 미션
        m_Delegate[(int)ePacket_BodyType_Server.MISSION_MANY_UPDATE] = _MissionManyUpdate;
        // Both mission reward packets use the stage-reward layout. Each fills its own DATA_SET
        // list, so rewards claimed directly and rewards sent to the post box stay apart.
        m_Delegate[(int)ePacket_BodyType_Server.MISSION_IMMEDIATELY_RECEIVE_REWARD] = _MissionImmediatelyReceiveReward;
        // Rewards sent to the post box are still listed here, in
        // m_listMissionSendPostBoxReceiveReward, separate from the immediate-claim list.
        m_Delegate[(int)ePacket_BodyType_Server.MISSION_SEND_POST_BOX_RECEIVE_REWARD] = _MissionSendPostBoxReceiveReward;

        // 캐릭터
        m_Delegate[(int)ePacket_BodyType_Server.CHARACTER_MANY_UPDATE] = _CharacterManyUpdate;
        // Equipped-item updates and deletes are keyed by character UUID. They change the
        // character's equipped parts, not the inventory.
        m_Delegate[(int)ePacket_BodyType_Server.CHARACTER_ITEM_MANY_UPDATE] = _CharacterItemManyUpdate;
        // Each deletion names a character UUID and the item UUIDs to take off that character's
        // part list.
        m_Delegate[(int)ePacket_BodyType_Server.CHARACTER_ITEM_MANY_DELETE] = _CharacterItemManyDelete;
        // Skill records are matched by owner character UUID plus TAG; see _UpdateDicSkill.
        m_Delegate[(int)ePacket_BodyType_Server.CHARACTER_SKILL_MANY_UPDATE] = _CharacterSkillManyUpdate;
        // Skill-tree nodes use the UPDATE_DATA / DELETE_DATA split. Point data arrives as a
        // separate plain array.
        m_Delegate[(int)ePacket_BodyType_Server.CHARACTER_SKILL_TREE_MANY_UPDATE] = _CharacterSkillTreeManyUpdate;
        // A point-data entry either sets the account's purchased skill points or one character's
        // used points, depending on the keys it contains.
        m_Delegate[(int)ePacket_BodyType_Server.CHARACTER_SKILL_TREE_POINT_DATA] = _CharacterSkillTreePointData;

        // 진영 정보
        m_Delegate[(int)ePacket_BodyType_Server.CAMP_INFO_MANY_UPDATE] = _CampInfoManyUpdate;

        // 소대 정보
        m_Delegate[(int)ePacket_BodyType_Server.CORPS_MEMBER_DATA] = _CorpsMemberData;

        // 자신의 정보
        m_Delegate[(int)ePacket_BodyType_Server.ITEM_ENHANCE_UPDATE] = _ItemEnhanceUpdate;
        m_Delegate[(int)ePacket_BodyType_Server.ITEM_ENHANCE_REQUEST] = _ItemEnhanceInfo;
        // Stage progress records use the array form of the update/delete split. Each record may
        // also trigger first-clear tracking outside login.
        m_Delegate[(int)ePacket_BodyType_Server.STAGE_MANY_UPDATE] = _StageManyUpdate;
        // SELF_USER_INFO replaces the local user's info, can track an account level change, and
        // enables purchases.
        m_Delegate[(int)ePacket_BodyType_Server.SELF_USER_INFO] = _SelfUserInfo;
        // Shop updates group purchase records by page, and each page also carries its next reset
        // time.
        m_Delegate[(int)ePacket_BodyType_Server.SHOP_MANY_UPDATE] = _ShopManyUpdate;

        // 듀얼
        m_Delegate[(int)ePacket_BodyType_Server.ROOM_MANY_SYNC] = _RoomManySync;
        // ROOM_MANY_SYNC delivers batches of per-user synchronisation data during shared play.
        // ROOM_INFO carries the room's stage coordinates and host.
        m_Delegate[(int)ePacket_BodyType_Server.ROOM_INFO] = _RoomInfo;
        // 아레나 관련
        m_Delegate[(int)ePacket_BodyType_Server.ARENA_SELF_INFO] = _ArenaSelfInfoUpdate;
        // The simple enemy list replaces the whole enemy dictionary. The detail and simple
        // single-enemy packets each set the battle target.
        m_Delegate[(int)ePacket_BodyType_Server.ARENA_ENEMY_SIMPLE_LIST] = _ArenaEnemySimpleListUpdate;
        // The list-change time arrives as a relative tick count and is stored as an absolute local
        // time.
        m_Delegate[(int)ePacket_BodyType_Server.ARENA_ENEMY_LIST_CHANGE_REMAINING_TIME] = _ArenaEnemyListInitTimeUpdate;
        // The full parse (ParseToInstance) is used here; ARENA_ENEMY_SIMPLE below uses
        // ParseToInstanceSimple for the same target slot.
        m_Delegate[(int)ePacket_BodyType_Server.ARENA_ENEMY_DETAIL] = _ArenaEnemyDetailInfoUpdate;
        m_Delegate[(int)ePacket_BodyType_Server.ARENA_ENEMY_SIMPLE] = _ArenaEnemySimpleUpdate;
        // History and ranking lists are each cleared, refilled, and stamped with a local refresh
        // time on UIManager.
        m_Delegate[(int)ePacket_BodyType_Server.ARENA_HISTORY_LIST] = _ArenaHistoryListUpdate;
        m_Delegate[(int)ePacket_BodyType_Server.ARENA_RANKING_LIST] = _ArenaRankingUpdate;
        // Only a boolean EXISTS flag is read and stored on ArenaData.
        m_Delegate[(int)ePacket_BodyType_Server.ARENA_SEASON_REWARD_EXISTS] = _ArenaSeasonRewardExistsUpdate;
        

        // 첫 접속시 제공하는 보상 체크
        m_Delegate[(int)ePacket_BodyType_Server.LOGIN_REWARD_DATA] = _FirstLoginUpdate;

        // 집중 토벌 관련 SeasonInfo
        m_Delegate[(int)ePacket_BodyType_Server.WORLD_BOSS_SEASON_INFO] = _WorldBossSeasonInfoUpdate;
        // 집중 토벌 자기 레코드
        m_Delegate[(int)ePacket_BodyType_Server.WORLD_BOSS_SELF_INFO] = _WorldBossSelfInfoUpdate;
        // 집중 토벌 무한 최신기록 On/Off
        m_Delegate[(int)ePacket_BodyType_Server.WORLD_BOSS_INFINITY_NEW_RECORD] = _WorldBossInfinity_New_Record_Update;
        // Inventory Updates
        m_Delegate[(int)ePacket_BodyType_Server.INVENTORY_SLOT_CHANGED] = _Inventory_Slot_Change;
        // 집중 토벌 랭커 정보 전송
        m_Delegate[(int)ePacket_BodyType_Server.WORLD_BOSS_RANKING_LIST] = _WorldBossRankingUpdate;
        // 집중 토벌 친구 랭커 정보 전송
        m_Delegate[(int)ePacket_BodyType_Server.WORLD_BOSS_FRIEND_RANKING_LIST] = _WorldBossFriendRankingUpdate;
        // 집중 토벌 결과 창 HP 게이지 데이터 매 프레임 마다 전송
        m_Delegate[(int)ePacket_BodyType_Server.WORLD_BOSS_END_STATE] = _WorldBossEndStateUpdate;

        // Friend List Managenemnt
        m_Delegate[(int)ePacket_BodyType_Server.FRIEND_RECOMMEND_LIST] = _FriendRecommendList;
        // FRIEND_INSTANCE_LIST and FRIEND_DELETED_INSTANCE_LIST build fresh temporary lists in
        // DATA_SET rather than changing Friend_Instance.
        m_Delegate[(int)ePacket_BodyType_Server.FRIEND_INSTANCE_LIST] = _FriendListTemp;
        // The deleted-friend list is rebuilt from scratch with the same parsing as the friend
        // list, into m_tempDeleteListFriendInstance.
        m_Delegate[(int)ePacket_BodyType_Server.FRIEND_DELETED_INSTANCE_LIST] = _FriendDeleteListTemp;
        // A single found friend from a nickname search is added through AddSearchFriend.
        m_Delegate[(int)ePacket_BodyType_Server.FRIEND_INSTANCE] = _FriendInstanceTemp;
        // SEND_GIFT_ALL carries both the send count and the reward count. SEND_GIFT carries only
        // the reward count, as a bare number.
        m_Delegate[(int)ePacket_BodyType_Server.FRIEND_SEND_GIFT_ALL_REWARD] = _FriendGiftRewardProcess_All;
        m_Delegate[(int)ePacket_BodyType_Server.FRIEND_SEND_GIFT_REWARD] = _FriendGiftRewardProcess;
        // FRIEND_MANY_UPDATE combines manager data, update and delete sections, and representative
        // data matched by nickname.
        m_Delegate[(int)ePacket_BodyType_Server.FRIEND_MANY_UPDATE] = _FriendManyUpdate;

        // 긴급토벌 Discovery
        m_Delegate[(int)ePacket_BodyType_Server.EMERGENCE_RAID_DISCOVERY] = _EmergenceRaidDiscoveryUpdate;
        // 긴급토벌 Status On Running
        m_Delegate[(int)ePacket_BodyType_Server.EMERGENCE_RAID_MANY_UPDATE] = _EmergenceRaidManyUpdate;
        // 긴급토벌 Ranking List Update
        m_Delegate[(int)ePacket_BodyType_Server.EMERGENCE_RAID_RANKING_LIST] = _EmergenceRaidRankingListUpdate;
        // 긴급토벌 EmergenceID
        m_Delegate[(int)ePacket_BodyType_Server.EMERGENCE_RAID_ID] = _EmergenceRaidIDUpdate;
        // 긴급토벌 Played Result Information
        m_Delegate[(int)ePacket_BodyType_Server.EMERGENCE_RAID_RESULT] = _EmergenceRaidResultUpdate;
        // 긴급토벌 EmergenceInfo
        m_Delegate[(int)ePacket_BodyType_Server.EMERGENCE_RAID_UPDATE] = _EmergenceRaidInfoUpdate;

        // DB_TASK_RESULT
        m_Delegate[(int)ePacket_BodyType_Server.DB_SAVE_RESULT] = _DBSaveResult;

        // 현재 조건 충족치 전송
        m_Delegate[(int)ePacket_BodyType_Server.CHEAT_CONDITION] = _CheatCondition;

        // CREATE_NEW_ITEM_LIST and CREATE_NEW_ITEM do not return their result. They store it in
        // DATA_SET fields (m_CreateNewItemList, m_CreateNewItem), which callers read after the
        // packet has been processed.
        m_Delegate[(int)ePacket_BodyType_Server.CREATE_NEW_ITEM_LIST] = _CreateNewItemList;
        // The single-item form resolves the stored instance from the inventory or from the owning
        // character's parts.
        m_Delegate[(int)ePacket_BodyType_Server.CREATE_NEW_ITEM] = _CreateNewItem;

        // Tutorial progress arrives as a Base64 string of bits.
        m_Delegate[(int)ePacket_BodyType_Server.TUTORIAL_STATE] = _TutorialState;

        // TopMenu 공지
        m_Delegate[(int)ePacket_BodyType_Server.ANNOUNCE_NEWS] = _Announce_TopMenu;

        // SystemMessage 공지
        m_Delegate[(int)ePacket_BodyType_Server.ANNOUNCE_SYSTEM] = _Announce_SystemMsg;

        // Channel 변경 알림
        m_Delegate[(int)ePacket_BodyType_Server.CHAT_CHANNEL_CHANGE] = _Chat_ChannelChange;

        // Channel 채팅 메세지
        m_Delegate[(int)ePacket_BodyType_Server.CHAT_CHANNEL] = _Chat_ChannelMsg;

        // Guild 채팅 메세지
        m_Delegate[(int)ePacket_BodyType_Server.CHAT_GUILD] = _Chat_GuildMsg;

        // 현재 핫타임 이벤트 키 업데이트
        m_Delegate[(int)ePacket_BodyType_Server.HOT_TIME_KEY] = _HotTimeKeyUpdate;

        // 길드 관련...
        m_Delegate[(int)ePacket_BodyType_Server.GUILD_RECOMMEND_LIST] = _GuildRecommendUpdate;

        // The search result is handed over only when it contains APPLYING_GUILD_INFO.
        m_Delegate[(int)ePacket_BodyType_Server.GUILD_SEARCH_LIST] = _GuildSearchResult;

        // GUILD_INFO_UPDATE is a composite body. _GuildInfoUpdate checks each section key on its
        // own and applies only the sections present.
        m_Delegate[(int)ePacket_BodyType_Server.GUILD_INFO_UPDATE] = _GuildInfoUpdate;

        m_Delegate[(int)ePacket_BodyType_Server.KAKAO_INVITATION_UPDATE] = _KakaoInviteUpdate;

        // 마켓 In-App-Purchase 구입처리
        m_Delegate[(int)ePacket_BodyType_Server.IN_APP_PURCHASE_CONFIRMED] = _InAppPurchaseConfirmed;

        // 비밀상점 업데이트
        m_Delegate[(int)ePacket_BodyType_Server.SECRET_SHOP_UPDATE] = _UpdateSecretShop;

        // 마켓 리뷰 정보 전송
        m_Delegate[(int)ePacket_BodyType_Server.MARKET_REVIEW_UPDATE] = _UpdateMarKetReviewState;

        // 마켓 리뷰 방문 정보 저장
        m_Delegate[(int)ePacket_BodyType_Server.MARKET_REVIEW_SAVE] = _SaveMarketReviewVisit;

        // 부스터 업데이트
        m_Delegate[(int)ePacket_BodyType_Server.BOOSTER_MANY_UPDATE] = _ChangeBoosterUpdate;

        // 공지 가운데에 표시
        m_Delegate[(int)ePacket_BodyType_Server.ANNOUNCE_CENTER_MESSAGE] = _Announce_CenterString;
        // 긴급토벌 정보 전송
        m_Delegate[(int)ePacket_BodyType_Server.EMERGENCE_RAID_INSTANCE] = _EmergenceInstanceUpdate;

        // Keys for chat server connection
        m_Delegate[(int)ePacket_BodyType_Server.CHAT_SERVER_INFO] = _ChatServerInfo;

        //Store Kakao GameEvent Info
        m_Delegate[(int)ePacket_BodyType_Server.GAME_EVENTS_INSTANCE] = _GameEventInstance;

        //Set Existing flag of ranking Reward
        m_Delegate[(int)ePacket_BodyType_Server.WORLD_BOSS_SET_RANKING_REWARD] = _SetExistWorldBossRankingReward;

        // Kakao billing Info
        m_Delegate[(int)ePacket_BodyType_Server.BILLING_INSTANCE] = _BillingInstance;
    }

    /// <summary>
    /// Body의 내용을 분석하여 각 타입에 맞는 Body용 함수 호출
    /// </summary>
    /// <param name="recvBody">수신받은 Body</param>
    public void ProcessBody(JSONObject recvBody)
    {
        // A null body is ignored. An empty object runs no handler.
        if (null == recvBody)
        {
            return;
        }

        // Each top-level key names one body type, so one packet can trigger several handlers. They
        // run in the order the body object enumerates its keys, and later handlers see the state
        // earlier ones left behind.
        foreach (KeyValuePair<string, JSONNode> pair in recvBody)
        {
            // 파싱한 Body Type이 스크립트 내에 정의되어 있는지 확인.
            if (!Enum.IsDefined(typeof(ePacket_BodyType_Server), pair.Key))
            {
                // Keys that are not member names of the enum are skipped, so a body type this
                // client does not know does not stop the other keys from being processed.
                continue;
            }

            // Enum.IsDefined with a string argument matches case-sensitively, so only exact member
            // names get this far. The ignoreCase flag of Enum.Parse therefore makes no difference
            // for the keys that reach this line.
            ePacket_BodyType_Server _BodyType = (ePacket_BodyType_Server)Enum.Parse(typeof(ePacket_BodyType_Server), pair.Key, true);

            // A defined type with no registered handler has a null slot and is dropped. There is
            // no try/catch, so an exception inside a handler leaves ProcessBody and the remaining
            // keys of the body are not dispatched.
            PacketDelegate body = m_Delegate[(int)_BodyType];
            if (null != body)
                body(pair.Value);
        }
    }

    /// <summary>
    /// DB 상태값 전송
    /// </summary>
    /// <param name="objectData"></param>
    private void _DBSaveResult(JSONNode recvBody)
    {
        JSONObject body = recvBody as JSONObject;

        // RESULT reports whether the server-side save succeeded. MESSAGE_TYPE names the request it
        // belongs to.
        bool _bSuccess = JSONDataStruct.GetDataBool(body, "RESULT");
        string _strMsg = JSONDataStruct.GetDataString(body, "MESSAGE_TYPE");

        string strLog = string.Format("DB_SAVE_RESULT : {0}, MESSAGE_TYPE : {1}", _bSuccess, _strMsg);

        // Only a failed save shows anything. A successful result changes no state.
        if (false == _bSuccess)
        {
            // Title and body are looked up by key in the string table, so the displayed wording
            // comes from there.
            string _strTitle = BaseManager<StringTable>.Instance.GetString(StringUtils.Append("STRING_NOTICE_TITLE"));
            string _strBody = BaseManager<StringTable>.Instance.GetString(StringUtils.Append("STRING_WRONG_APPROACH"));

            // The notice uses the same message box as the duplicate-login shutdown: UIManager as
            // the target and "OnOkButtonClick_ShutDownMessageBox" as the method name handed over
            // for the OK button.
            BaseManager<UIManager>.Instance.ShowMessageBox_OK(_strTitle, _strBody, BaseManager<UIManager>.Instance, "OnOkButtonClick_ShutDownMessageBox", false);
        }
    }

    /// <summary>
    /// 현재 밸런스 패치 값 전송
    /// </summary>
    /// <param name="objectData"></param>
    private void _CheatCondition(JSONNode recvBody)
    {
        JSONObject body = recvBody as JSONObject;

        // Two daily-open flags are read from the body, one global and one per user.
        bool bGlobalDailyOpened = JSONDataStruct.GetDataBool(body, "GlobalDailyOpened");
        bool bDailyOpened = JSONDataStruct.GetDataBool(body, "DailyOpened");

        // Both flags are passed to CheatData in one SetData call, so it always receives them as a
        // pair.
        BaseManager<ConditionManager>.Instance.CheatData.SetData(bGlobalDailyOpened, bDailyOpened);
    }

    /// <summary>
    /// 새로 생성한 아이템들 List로 전송
    /// </summary>
    /// <param name="recvBody"></param>
    private void _CreateNewItemList(JSONNode recvBody)
    {
        // The list is cleared before the cast check. A body that is not an array therefore leaves
        // it empty instead of holding the previous packet's items.
        BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_CreateNewItemList.Clear();

        JSONArray arrayBody = recvBody as JSONArray;

        if (null == arrayBody) {
            return;
        }

        for( int i = 0; i < arrayBody.Count; i++ ) {
            // Each element is parsed into a new ItemInstanceInfo and appended in array order.
            // Nothing is added to the inventory here.
            JSONObject body = arrayBody[i].AsObject;
            ItemInstanceInfo item = ItemInstanceInfo.ParseToInstance(body);

            BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_CreateNewItemList.Add(item);
        }
    }

    private void _CreateNewItem(JSONNode recvBody) {

        if( null == recvBody) {
            return;
        }

        JSONObject body = recvBody as JSONObject;

        if (null == body) {
            return;
        }

        // Item_Data holds the created item. Character_UUID names the owner to search when the item
        // is not in the inventory.
        JSONObject jsonItemInfo = JSONDataStruct.GetDataObject<JSONObject>(body, "Item_Data");
        string strCharUUID = JSONDataStruct.GetDataString(body, "Character_UUID");

        ItemInstanceInfo instItem = ItemInstanceInfo.ParseToInstance(jsonItemInfo);
        // The freshly parsed instance is used only for its UUID. The stored field points at the
        // instance the inventory or the character already holds, so later changes to that object
        // are visible through m_CreateNewItem.
        ItemInstanceInfo itemExists = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItem(instItem.UUID);

        // If the inventory does not hold the UUID, the owner character's equipped parts are
        // searched. If neither holds it, m_CreateNewItem ends up null.
        if( null == itemExists ) {

            CharacterInstanceData charInst = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetCharacterData(strCharUUID);
            itemExists = charInst.GetPartItem(instItem.UUID);
        }

        BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_CreateNewItem = itemExists;
    }

    /// <summary>
    /// 몬스터 처치 보상 전송
    /// </summary>
    /// <param name="objectData"></param>
    private void _StageMonsterReward(JSONNode recvBody)
    {
    }

    private void _StageMonsterRandomReward(JSONNode recvBody)
    {
    }

    private void _AddRewardData(ref List<ItemInstanceInfo> listItemInstanceInfo, JSONNode recvBody)
    {
    }

    private void _ExploreReward(JSONNode recvBody)
    {
    }

    private void _ExploreAdditionalReward(JSONNode recvBody)
    {
    }

    private void _StageFastReward(JSONNode recvBody)
    {

    }

    /// <summary>
    /// 스테이지 클리어 보상 전송
    /// </summary>
    /// <param name="objectData"></param>
    private void _StageGoblinReward(JSONNode recvBody)
    {
        // The goblin reward list is cleared before any validation, so a null or malformed body
        // leaves no stale goblin rewards.
        BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_listGoblinReward.Clear();

        if (null == recvBody) {
            return;
        }

        JSONObject _body = recvBody as JSONObject;
        if (null == _body) {
            return;
        }

        // Regular Reward
        JSONArray _listReward = JSONDataStruct.GetDataObject<JSONArray>(_body, "ITEM");
        // ITEM holds compact reward strings that _RewardDicItem decodes. ITEM_INFO holds full item
        // objects.
        JSONArray _listRewardItem = JSONDataStruct.GetDataObject<JSONArray>(_body, "ITEM_INFO");

        if (null != _listReward)
        {
            for (int i = 0; i < _listReward.Count; ++i)
            {
                // Stackable rewards go through _AddRewardItem with summing on. For example, two
                // ITEM strings of the same template with counts 3 and 4 become one entry of 7 when
                // the template's MaxCount allows it.
                ItemInstanceInfo _itemInfo = _RewardDicItem(_listReward[i]);
                if (null != _itemInfo)
                {
                    _AddRewardItem(ref BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_listGoblinReward, _itemInfo);
                }
            }
        }

        if (null != _listRewardItem) {

            for( int i = 0; i < _listRewardItem.Count; ++i ) {

                ItemInstanceInfo info = ItemInstanceInfo.ParseToInstance(_listRewardItem[i].AsObject);

                // Only equipment is taken from ITEM_INFO. Each piece is appended as its own entry
                // with summing off, because every equipment instance is distinct.
                if( null != info && null != info.Template) {

                    if( info.Template.ItemType == eItemTypeData.E_ITEM_TYPE_EQUIP ) {

                        _AddRewardItem(ref BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_listGoblinReward, info, false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Applies a NEW block for another user in the room: that user's camp info first, then that
    /// user's characters, and finally the camp is applied.
    /// </summary>
    private void _NewUserSync(JSONNode objectData, string strID)
    {
        JSONObject _body = objectData as JSONObject;
        if( null == _body)
        {
            return;
        }

        CampDataInfo _camp = null;
        // The camp returned by _UpdateDicCampInfo is kept so it can be applied after the
        // characters are in place.
        if (JSONDataStruct.ContainsKey(_body, "CAMP_INFO"))
        {
            _camp = _UpdateDicCampInfo(_body["CAMP_INFO"], strID);
        }

        if (JSONDataStruct.ContainsKey(_body, "CHARACTER"))
        {
            // Each character entry goes through _UpdateDicCharacter with the room user's ID.
            JSONArray _arrayCharacter = _body["CHARACTER"] as JSONArray;
            for(int i = 0; i < _arrayCharacter.Count; ++i)
            {
                _UpdateDicCharacter(_arrayCharacter[i], strID);
            }
        }

        //전투참여 캐릭터 정보 확인 -> 보스관련?
        _camp.Apply(false, false);
    }

    /// <summary>
    /// Room Info
    /// </summary>
    /// <param name="recvBody"></param>
    private void _RoomInfo(JSONNode recvBody)
    {
        JSONObject _bodyInfo = recvBody as JSONObject;

        if (null == _bodyInfo)
        {
            return;
        }

        // 등급
        int nGrade = JSONDataStruct.GetDataInt(_bodyInfo, "GRADE");
        // 에피소드
        int nEpisode = JSONDataStruct.GetDataInt(_bodyInfo, "EPISODE");
        // 스테이지
        int nStage = JSONDataStruct.GetDataInt(_bodyInfo, "STAGE");

        // 방을 생성한 사람
        string strHostID = JSONDataStruct.GetDataString(_bodyInfo, "HOST");
        // The host's login ID and the room's grade, episode and stage are stored on UserManager
        // for the code that sets up the shared stage.
        BaseManager<UserManager>.Instance.m_HostUser = strHostID;

        BaseManager<UserManager>.Instance.m_nRoomGrade = nGrade;
        BaseManager<UserManager>.Instance.m_nRoomEpisode = nEpisode;
        BaseManager<UserManager>.Instance.m_nRoomStage = nStage;

        // The joined-user list is emptied on every ROOM_INFO, so it holds only what this packet
        // provides.
        BaseManager<UserManager>.Instance.m_listJoinUser.Clear();

        if (JSONDataStruct.ContainsKey(_bodyInfo, "USER"))
        {
            JSONArray _listUser = _bodyInfo["USER"] as JSONArray;
            
            // 유저 정보
            if (null != _listUser)
            {
                for (int i = 0; i < _listUser.Count; ++i)
                {
                }
            }
        }

        // 정보 반영
        BaseManager<UserManager>.Instance.m_bRoomInfoApply = true;
    }

    /// <summary>
    /// 다수 알림
    /// </summary>
    /// <param name="objectData"></param>
    private void _RoomManySync(JSONNode recvBody)
    {
        JSONObject dicBody = recvBody as JSONObject;
        if (null == dicBody)
        {
            return;
        }

        string strRoomUserID = string.Empty;

        // Each top-level value is an array of per-user entries. The key itself is not read.
        foreach (KeyValuePair<string, JSONNode> pairRU in dicBody)
        {
            // 유저 리스트
            JSONArray listRU = pairRU.Value as JSONArray;

            for (int i = 0; i < listRU.Count; ++i)
            {
                JSONObject objectRU = listRU[i] as JSONObject;
                // LOGIN_ID identifies the room user whose data follows. It is passed to every
                // section handler below.
                strRoomUserID = JSONDataStruct.GetDataString(objectRU, "LOGIN_ID");

                // ID가 없는 경우는 스킵한다
                if (string.IsNullOrEmpty(strRoomUserID))
                {
                    // An entry without LOGIN_ID returns from the whole method. Entries after it,
                    // in this array and in any later array, are not processed.
                    return;
                }

                // bNewUserSync starts false for every entry and becomes true only when a NEW block
                // was applied. Its value is passed to the TRANSFORM updates.
                Boolean bNewUserSync = false;
                // 유저 동기화 및 신규
                if (false == bNewUserSync)
                {
                    if (JSONDataStruct.ContainsKey(objectRU, "NEW"))
                    {
                        _NewUserSync(objectRU["NEW"], strRoomUserID);
                        bNewUserSync = true;
                    }
                }

                // Operation
                if (JSONDataStruct.ContainsKey(objectRU, "OPERATION"))
                {
                    // Sections are applied in a fixed order: NEW, OPERATION, TRANSFORM,
                    // MON_TRANSFORM, TRIGGER, INCREASEHP. A character swap from OPERATION
                    // therefore happens before that entry's HP changes are applied.
                    JSONArray listOP = objectRU["OPERATION"] as JSONArray;
                    for (int j = 0; j < listOP.Count; j++)
                    {
                        // Each operation record is applied on its own, in array order.
                        _UpdateOperation(listOP[j], strRoomUserID);
                    }
                }

                // Transform
                if (JSONDataStruct.ContainsKey(objectRU, "TRANSFORM"))
                {
                    JSONArray listTF = objectRU["TRANSFORM"] as JSONArray;
                    for (int j = 0; j < listTF.Count; j++)
                    {
                        _UpdateTransformCharacter(listTF[j], strRoomUserID, bNewUserSync);
                    }
                }

                // MonTransform
                if (JSONDataStruct.ContainsKey(objectRU, "MON_TRANSFORM"))
                {
                    JSONArray listMTF = objectRU["MON_TRANSFORM"] as JSONArray;
                    for (int j = 0; j < listMTF.Count; j++)
                    {
                        // Monster transforms are keyed by object UUID inside each record; see
                        // _UpdateMonTransformCharacter.
                        _UpdateMonTransformCharacter(listMTF[j], strRoomUserID);
                    }
                }

                // Trigger
                if (JSONDataStruct.ContainsKey(objectRU, "TRIGGER"))
                {
                    JSONArray listTG = objectRU["TRIGGER"] as JSONArray;
                    for (int j = 0; j < listTG.Count; j++)
                    {
                        // Trigger entries are plain strings, forwarded one by one.
                        _UpdateTriggerData(listTG[j], strRoomUserID);
                    }
                }

                // IncreaseHP
                if (JSONDataStruct.ContainsKey(objectRU, "INCREASEHP"))
                {
                    JSONArray listIHP = objectRU["INCREASEHP"] as JSONArray;
                    for (int j = 0; j < listIHP.Count; j++)
                    {
                        // Each HP record names its target by UUID, so one user's entry can hit
                        // several objects.
                        _UpdateIncreaseHP(listIHP[j], strRoomUserID);
                    }
                }
            }
        }
    }

    private void _UpdateOperation(JSONNode objectData, string strID)
    {
        JSONObject arrData = objectData as JSONObject;

        if (null == arrData)
        {
            return;
        }

        // Only operation type 1 is handled. Every other value falls to default and does nothing.
        int nType = JSONDataStruct.GetDataInt(arrData, "OPERATION");
        switch (nType)
        {
            case 1:
                {
                    // INDEX defaults to -1 when absent, and -1 means no swap, so an operation
                    // without an index changes nothing.
                    int nIndex = -1;
                    if (JSONDataStruct.ContainsKey(arrData, "INDEX"))
                    {
                        nIndex = JSONDataStruct.GetDataInt(arrData, "INDEX");
                    }

                    if (-1 != nIndex)
                    {
                        // The swap character is looked up by the room user's ID. NextSwapCharacter
                        // receives that character, the index and 0 as its third argument.
                        BaseSwapCharacter _swapCharacter = BaseManager<SwapCharacterManager>.Instance.GetSwapCharacterByName(strID);
                        if (null != _swapCharacter)
                        {
                            BaseManager<SwapCharacterManager>.Instance.NextSwapCharacter(_swapCharacter, nIndex, 0);
                        }
                    }
                }
                break;

            default:
                break;
        }
    }

    private void _UpdateIncreaseHP(JSONNode objectData, string strID)
    {
        JSONObject arrData = objectData as JSONObject;
        if (null == arrData)
        {
            return;
        }

        string strUUID = string.Empty;
        // The target is identified by UUID. A missing UUID, or an object that HaObjectManager does
        // not hold, makes the whole record a no-op.
        strUUID = JSONDataStruct.GetDataString(arrData, "UUID");
        if (string.IsNullOrEmpty(strUUID))
        {
            return;
        }

        HaObject _haObject = BaseManager<HaObjectManager>.Instance.GetObject(strUUID);
        if (null == _haObject)
        {
            return;
        }

        // These defaults apply when a field is absent: success, normal damage type, damage 0 and
        // state 0. For example, a record with only UUID and DAMAGE 30 calls HitProcess(SUCCESS,
        // NORMAL, 30, 0).
        eAttackSuccessCheck attackSuccessCheck = eAttackSuccessCheck.SUCCESS;
        eAttackDamageTypeCheck attackDamageTypeCheck = eAttackDamageTypeCheck.NORMAL;
        int nDamage = 0;
        int nDamageState = 0;

        if (JSONDataStruct.ContainsKey(arrData, "ATTACK_CHECK")) {
            // The integer is cast straight to the enum, so a value outside the declared members is
            // passed on unchanged.
            attackSuccessCheck = (eAttackSuccessCheck)JSONDataStruct.GetDataInt(arrData, "ATTACK_CHECK");
        }
        if (JSONDataStruct.ContainsKey(arrData, "DAMAGE_TYPE")) {
            attackDamageTypeCheck = (eAttackDamageTypeCheck)JSONDataStruct.GetDataInt(arrData, "DAMAGE_TYPE");
        }
        if (JSONDataStruct.ContainsKey(arrData, "DAMAGE")) {
            nDamage = JSONDataStruct.GetDataInt(arrData, "DAMAGE");
        }
        if (JSONDataStruct.ContainsKey(arrData, "DAMAGE_STATE")) {
            nDamageState = JSONDataStruct.GetDataInt(arrData, "DAMAGE_STATE");
        }


        _haObject.HitProcess(attackSuccessCheck, attackDamageTypeCheck, nDamage, nDamageState);
    }

    private void _UpdateTriggerData(JSONNode objectData, string strID)
    {
        // The node is a plain string naming the trigger. It is forwarded to TriggerManager as
        // received, and strID is not passed on.
        string strTrigger = (string)objectData;
        BaseManager<TriggerManager>.Instance.NetworkCallTrigger(strTrigger);
    }

    private void _UpdateTransformCharacter(JSONNode objectData, string strID, bool bNew = false)
    {
        JSONObject arrData = objectData as JSONObject;

        if (null == arrData)
        {
            return;
        }

        foreach (KeyValuePair<string, JSONNode> pairArr in arrData)
        {
            // Sync 데이터
            JSONArray arrSync = pairArr.Value as JSONArray;
            if (null == arrSync)
            {
                continue;
            }

            for (int i = 0; i < arrSync.Count; i++)
            {
            }
        }
    }

    private void _UpdateMonTransformCharacter(JSONNode objectData, string strID)
    {
        JSONObject arrData = objectData as JSONObject;

        if (null == arrData)
        {
            return;
        }

        foreach (KeyValuePair<string, JSONNode> pairArr in arrData)
        {
            // Each key is a monster object's UUID, and its value is an array of sync snapshots for
            // that object.
            string strUUID = pairArr.Key;

            HaObject _haObject = BaseManager<HaObjectManager>.Instance.GetObject(strUUID);
            // Objects the client does not hold locally are skipped together with all their
            // snapshots.
            if (null == _haObject)
            {
                continue;
            }

            // Sync 데이터
            JSONArray arrSync = pairArr.Value as JSONArray;
            if (null == arrSync)
            {
                continue;
            }

            for (int i = 0; i < arrSync.Count; i++)
            {
                // Snapshots are applied in array order, so the object ends in the state of the
                // last one. Entries that are not objects are skipped.
                JSONObject objChar = arrSync[i] as JSONObject;
                if (null == objChar)
                {
                    continue;
                }

                // The second argument is passed as false for every monster snapshot.
                _haObject.SyncData(objChar, false);
            }
        }
    }

    /// <summary>
    /// Stage Key, Data 서버 싱크
    /// </summary>
    /// <param name="objectData"></param>
    private void _StageReward(JSONNode recvBody)
    {
        // Regular stage rewards follow the goblin handler's flow and write m_listStageReward. The
        // list is cleared first, so a malformed body leaves it empty.
        BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_listStageReward.Clear();

        if (null == recvBody) {
            return;
        }

        JSONObject _body = recvBody as JSONObject;
        if (null == _body) {
            return;
        }

        // Regular Reward
        JSONArray _listReward			= JSONDataStruct.GetDataObject<JSONArray>(_body, "ITEM");
        JSONArray _listRewardItem		= JSONDataStruct.GetDataObject<JSONArray>(_body, "ITEM_INFO");

        if (null != _listReward)
        {
            for (int i = 0; i < _listReward.Count; ++i)
            {
                // ITEM entries that do not decode, or that resolve to non-rune equipment, come
                // back null and are skipped.
                ItemInstanceInfo _itemInfo = _RewardDicItem(_listReward[i]);
                if( null != _itemInfo ) {
                    _AddRewardItem(ref BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_listStageReward, _itemInfo);
                }
            }
        }

        if( null != _listRewardItem ) {

            for( int i = 0; i < _listRewardItem.Count; ++i )
            {
                // Equipment from ITEM_INFO is appended one instance per entry. Other item types in
                // this array are ignored.
                ItemInstanceInfo _itemInfo = ItemInstanceInfo.ParseToInstance(_listRewardItem[i].AsObject);

                if (null != _itemInfo && null != _itemInfo.Template)
                {
                    if (_itemInfo.Template.ItemType == eItemTypeData.E_ITEM_TYPE_EQUIP)
                    {
                        _AddRewardItem(ref BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_listStageReward, _itemInfo, false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 상점 구매 보상 전송
    /// </summary>
    /// <param name="recvBody"></param>
    private void _ShopReward(JSONNode recvBody)
    {

    }

    private void _LotteryReward(JSONNode recvBody)
    {
        // The reward list and the fixed summon-card index list are reset together, so both always
        // describe the same draw.
        BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_listLotteryReward.Clear();
        BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_listLotterySummonCardIndex.Clear();

        if (null == recvBody)
        {
            return;
        }

        JSONObject _body = recvBody as JSONObject;
        if (null == _body)
        {
            return;
        }

        // Regular Reward
        JSONArray _listLotteryReward			= JSONDataStruct.GetDataObject<JSONArray>(_body, "ITEM");
        JSONArray _listLotteryRewardItem		= JSONDataStruct.GetDataObject<JSONArray>(_body, "ITEM_INFO");
        // SUMMON_FIXED is an array of integers copied in server order into
        // m_listLotterySummonCardIndex.
        JSONArray _listSummonCardFixedIndex		= JSONDataStruct.GetDataObject<JSONArray>(_body, "SUMMON_FIXED");

        // Reward
        if (null != _listLotteryReward)
        {
            for (int i = 0; i < _listLotteryReward.Count; ++i)
            {
                // Unlike the stage handlers, lottery ITEM rewards are added with summing off, so
                // each drawn result stays its own entry even when templates repeat.
                ItemInstanceInfo _itemInfo = _RewardDicItem(_listLotteryReward[i]);
                if( null != _itemInfo ) {
                    _AddRewardItem(ref BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_listLotteryReward, _itemInfo, false);
                }
            }
        }

        // Reward Item
        if (null != _listLotteryRewardItem)
        {
            for( int i = 0; i < _listLotteryRewardItem.Count; ++i )
            {
                ItemInstanceInfo _itemInfo = ItemInstanceInfo.ParseToInstance(_listLotteryRewardItem[i].AsObject);
                if (null != _itemInfo && null != _itemInfo.Template)
                {
                    if (_itemInfo.Template.ItemType == eItemTypeData.E_ITEM_TYPE_EQUIP)
                    {
                        // Equipment results are appended the same way as the ITEM results, one
                        // entry each.
                        _AddRewardItem(ref BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_listLotteryReward, _itemInfo, false);
                    }
                }
            }
        }

        // SummonCard fixed Result
        if (null != _listSummonCardFixedIndex)
        {
            int _indexList = 0;
            for (int i = 0; i < _listSummonCardFixedIndex.Count; ++i)
            {
                // AsInt converts each entry. The list keeps the server's order and duplicates.
                _indexList = _listSummonCardFixedIndex[i].AsInt;
                BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_listLotterySummonCardIndex.Add(_indexList);
            }
        }
    }

    /// <summary>
    /// 스테이지 클리어 보상 전송
    /// </summary>
    /// <param name="objectData"></param>
    private void _StageFirstReward(JSONNode recvBody)
    {
        // First-clear rewards have their own list, m_listStageFirstReward, kept apart from
        // m_listStageReward. They follow the same ITEM / ITEM_INFO rules.
        BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_listStageFirstReward.Clear();

        if( null == recvBody ) {
            return;
        }

        JSONObject _body = recvBody as JSONObject;
        if( null == _body ) {
            return;
        }

        // Regular Reward
        JSONArray _listReward = JSONDataStruct.GetDataObject<JSONArray>(_body, "ITEM");
        JSONArray _listRewardItem = JSONDataStruct.GetDataObject<JSONArray>(_body, "ITEM_INFO");

        if( null != _listReward ) {
            for( int i = 0; i < _listReward.Count; ++i ) {
                // Same stackable path as the regular stage reward: decode, drop nulls, merge by
                // template.
                ItemInstanceInfo _itemInfo = _RewardDicItem(_listReward[i]);
                if( null != _itemInfo ) {
                    _AddRewardItem(ref BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_listStageFirstReward, _itemInfo);
                }
            }
        }

        if( null != _listRewardItem ) {
            for( int i = 0; i < _listRewardItem.Count; ++i ) {
                ItemInstanceInfo _itemInfo = ItemInstanceInfo.ParseToInstance(_listRewardItem[i].AsObject);

                if( null != _itemInfo && null != _itemInfo.Template ) {
                    if( _itemInfo.Template.ItemType == eItemTypeData.E_ITEM_TYPE_EQUIP ) {
                        _AddRewardItem(ref BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_listStageFirstReward, _itemInfo, false);
                    }
                }
            }
        }
    }

    private void _MissionImmediatelyReceiveReward(JSONNode recvBody)
    {
        // Rewards claimed directly from missions. The list is cleared first and filled with the
        // same decode-and-merge rules as stage rewards.
        BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_listMissionImmediatelyReceiveReward.Clear();

        if (null == recvBody)
        {
            return;
        }

        JSONObject _body = recvBody as JSONObject;
        if (null == _body)
        {
            return;
        }

        // Regular Reward
        JSONArray _listReward = JSONDataStruct.GetDataObject<JSONArray>(_body, "ITEM");
        JSONArray _listRewardItem = JSONDataStruct.GetDataObject<JSONArray>(_body, "ITEM_INFO");

        if (null != _listReward)
        {
            for (int i = 0; i < _listReward.Count; ++i)
            {
                // Decoded stackable rewards are merged into existing entries of the same template
                // up to MaxCount.
                ItemInstanceInfo _itemInfo = _RewardDicItem(_listReward[i]);
                if (null != _itemInfo) {
                    _AddRewardItem(ref BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_listMissionImmediatelyReceiveReward, _itemInfo);
                }
            }
        }

        if (null != _listRewardItem)
        {
            for( int i = 0; i < _listRewardItem.Count; ++i ) {
                ItemInstanceInfo _itemInfo = ItemInstanceInfo.ParseToInstance(_listRewardItem[i].AsObject);

                if (null != _itemInfo && null != _itemInfo.Template)
                {
                    if (_itemInfo.Template.ItemType == eItemTypeData.E_ITEM_TYPE_EQUIP)
                    {
                        _AddRewardItem(ref BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_listMissionImmediatelyReceiveReward, _itemInfo, false);
                    }
                }
            }
        }
    }

    private void _MissionSendPostBoxReceiveReward(JSONNode recvBody)
    {
        // Rewards routed to the post box are recorded in their own list with the same rules, so
        // the UI can present them apart from directly claimed ones.
        BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_listMissionSendPostBoxReceiveReward.Clear();

        if (null == recvBody)
        {
            return;
        }

        JSONObject _body = recvBody as JSONObject;
        if (null == _body)
        {
            return;
        }

        // Regular Reward
        JSONArray _listReward = JSONDataStruct.GetDataObject<JSONArray>(_body, "ITEM");
        JSONArray _listRewardItem = JSONDataStruct.GetDataObject<JSONArray>(_body, "ITEM_INFO");

        if (null != _listReward)
        {
            for (int i = 0; i < _listReward.Count; ++i)
            {
                ItemInstanceInfo _itemInfo = _RewardDicItem(_listReward[i]);
                if (null != _itemInfo) {
                    _AddRewardItem(ref BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_listMissionSendPostBoxReceiveReward, _itemInfo);
                }
            }
        }

        if (null != _listRewardItem)
        {
            for( int i = 0; i < _listRewardItem.Count; ++i )
            {
                // Only equipment from ITEM_INFO is added, never merged.
                ItemInstanceInfo _itemInfo = ItemInstanceInfo.ParseToInstance(_listRewardItem[i].AsObject);
                if (null != _itemInfo && null != _itemInfo.Template)
                {
                    if (_itemInfo.Template.ItemType == eItemTypeData.E_ITEM_TYPE_EQUIP)
                    {
                        _AddRewardItem(ref BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_listMissionSendPostBoxReceiveReward, _itemInfo, false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 재화
    /// </summary>
    /// <param name="objectData"></param>
    private void _WealthUpdate(JSONNode recvBody)
    {
        // Wealth arrives as an array of item objects. Each is created or updated in the inventory
        // through _UpdateDicItem with inventory add on. A body that is not an array is ignored.
        JSONArray arrBody = recvBody as JSONArray;
        // try cast
        if (null == arrBody) {
            return;
        }

        for (int i = 0; i < arrBody.Count; ++i) {
            _UpdateDicItem(arrBody[i]);
        }
    }

    private void _CharacterSkillManyUpdate(JSONNode recvBody)
    {
        JSONArray arrBody = recvBody as JSONArray;
        // try cast
        if (null == arrBody) {
            return;
        }

        for (int i = 0; i < arrBody.Count; ++i) {
            // Skills in this packet always belong to the local user, so SELF_LOGIN_ID is passed.
            _UpdateDicSkill(arrBody[i], BaseManager<UserManager>.Instance.SELF_LOGIN_ID);
        }
    }

    private void _CharacterSkillTreeManyUpdate(JSONNode recvBody)
    {
        JSONArray arrUpdate;
        JSONArray arrDelete;

        // The _ParseData overload is picked by the out variables' types. Here the array form is
        // used because skill-tree updates arrive as an array.
        _ParseData(recvBody, out arrUpdate, out arrDelete);

        if (null != arrUpdate) {
            for (int i=0; i < arrUpdate.Count; ++i) {
                _UpdateDicSkillTree(arrUpdate[i], BaseManager<UserManager>.Instance.SELF_LOGIN_ID);
            }
        }

        if (null != arrDelete) {
            for( int i = 0; i < arrDelete.Count; ++i ) {
                // Delete entries are plain UUID strings, cast straight from the node.
                BaseManager<UserManager>.Instance.GetSelf().Skill_Tree_Instance.RemoveInstanceData((string)arrDelete[i]);
            }
        }
    }

    private void _CharacterSkillTreePointData(JSONNode recvBody)
    {
        JSONArray arrBody = recvBody as JSONArray;
        if (null == arrBody) {
            return;
        }

        for (int i = 0; i < arrBody.Count; ++i) {
            // Each entry either sets purchased points or one owner's used points; see
            // _UpdateDicSkillTreePointData.
            _UpdateDicSkillTreePointData(arrBody[i], BaseManager<UserManager>.Instance.SELF_LOGIN_ID);
        }
    }

    private void _ShopManyUpdate(JSONNode recvBody)
    {
        JSONObject dicBody = recvBody as JSONObject;

        JSONObject dicUpdate;
        JSONArray arrDelete;
        // Shop updates arrive as an object keyed by page, so the JSONObject overload of _ParseData
        // is used.
        _ParseData(recvBody, out dicUpdate, out arrDelete);

        if (null != dicUpdate) {
            foreach (KeyValuePair<string, JSONNode> pairBP in dicUpdate) {
                string _strPageKey = pairBP.Key;

                JSONObject dicUnitBP = JSONDataStruct.GetDataObject<JSONObject>(dicUpdate, _strPageKey);
                if (null == dicUnitBP) {
                    continue;
                }

                // NEXT_INIT_TIME is stored before the instance list is checked. A page with no
                // INSTANCE_LIST still gets its reset time.
                long _lNextInitTime = JSONDataStruct.GetDataLong(dicUnitBP, "NEXT_INIT_TIME");
                BaseManager<UserManager>.Instance.GetSelf().Shop_Instance.SetNextInitTime(_strPageKey, _lNextInitTime);

                JSONArray arrBuyUnit = JSONDataStruct.GetDataObject<JSONArray>(dicUnitBP, "INSTANCE_LIST");
                if (null == arrBuyUnit) {
                    continue;
                }

                for (int i = 0; i < arrBuyUnit.Count; ++i) {
                    // Each purchase record is created or updated under its own page type; see
                    // _UpdateDicShop.
                    _UpdateDicShop(arrBuyUnit[i]);
                }
            }
        }

        if (null != arrDelete) {
            for (int i = 0; i < arrDelete.Count; ++i) {
                string strUUID = (string)arrDelete[i];
                // Deleted purchase records are removed by UUID without naming a page.
                BaseManager<UserManager>.Instance.GetSelf().Shop_Instance.RemoveInstanceData(strUUID);
            }
        }
    }

    private void _ExploreManyUpdate(JSONNode recvBody)
    {
    }

    private void _StageManyUpdate(JSONNode recvBody)
    {
        JSONArray arrUpdate;
        JSONArray arrDelete;
        _ParseData(recvBody, out arrUpdate, out arrDelete);

        if (null != arrUpdate) {
            for (int i = 0; i < arrUpdate.Count; ++i) {
                // Each stage record updates its stored progress and may record a first clear.
                _UpdateDicStage(arrUpdate[i]);
            }
        }

        if (null != arrDelete) {
            for( int i = 0; i < arrDelete.Count; ++i ) {
                // Stages are removed by the UUID string given in DELETE_DATA.
                BaseManager<UserManager>.Instance.GetSelf().STAGE_INFO.RemoveStage((string)arrDelete[i]);
            }
        }
    }

    private void _FriendManyUpdate(JSONNode recvBody)
    {
        // FRIEND_INFO carries the manager, update and delete sections. REPRESENT carries
        // representative data that is matched to friends afterwards.
        JSONObject dicFriendInfo    = JSONDataStruct.GetDataObject<JSONObject>(recvBody, "FRIEND_INFO");
        JSONArray arrRepresent      = JSONDataStruct.GetDataObject<JSONArray>(recvBody, "REPRESENT");

        JSONObject dicManager;
        JSONArray arrUpdate;
        JSONArray arrDelete;
        // The array form is used because friend updates come as an array of friend objects.
        _ParseDataAndManager(dicFriendInfo, out arrUpdate, out arrDelete, out dicManager);

        // Manager-level data is parsed first. dicManager stays null when the section is absent and
        // is passed to Parse as it is.
        BaseManager<UserManager>.Instance.GetSelf().Friend_Instance.Parse(dicManager);

        if (null != arrUpdate) {
            for (int i = 0; i < arrUpdate.Count; ++i) {

                JSONObject dicUpdateData = arrUpdate[i] as JSONObject;

                if (null == dicUpdateData) {
                    continue;
                }

                // Each update object is handed to AddFriendDataFromJson; entries that are not
                // objects are skipped.
                BaseManager<UserManager>.Instance.GetSelf().Friend_Instance.AddFriendDataFromJson(dicUpdateData);
            }
        }

        if (null != arrDelete) {
            for (int i = 0; i < arrDelete.Count; ++i) {

                // Friends are removed by UUID string.
                BaseManager<UserManager>.Instance.GetSelf().Friend_Instance.RemoveFriendUUID((string)arrDelete[i]);
            }
        }

        // Representative entries are applied after updates and deletes, so friends added by this
        // same packet can already receive one.
        if (null != arrRepresent) {

            for (int i = 0; i < arrRepresent.Count; ++i) {

                JSONObject dicRepresent = arrRepresent[i] as JSONObject;

                if (null == dicRepresent) {
                    continue;
                }

                RepresentInstance inst = RepresentInstance.ParseToInstance(dicRepresent);

                if( null == inst ) {
                    continue;
                }

                // Matching is by NICKNAME. An entry whose nickname matches no friend is dropped.
                FriendInstanceData friend = BaseManager<UserManager>.Instance.GetSelf().Friend_Instance.GetFriendData(inst.NICKNAME);

                if( null == friend ) {
                    continue;
                }

                friend.REPRESENT_INSTANCE = inst;
            }
        }
    }

	private void _CharacterManyUpdate(JSONNode recvBody)
    {
        JSONArray arrUpdate;
        JSONArray arrDelete;
        _ParseData(recvBody, out arrUpdate, out arrDelete);

        if (null != arrUpdate) {
            for (int i = 0; i < arrUpdate.Count; ++i) {
                // New and changed characters of the local user are created or updated, including
                // their nested items, skills, destiny and costume data.
                _UpdateDicCharacter(arrUpdate[i], BaseManager<UserManager>.Instance.SELF_LOGIN_ID);
            }
        }

        if (null != arrDelete) {
            for (int i=0; i < arrDelete.Count; ++i) {
                // Characters are removed by UUID string.
                BaseManager<UserManager>.Instance.GetSelf().Character_Instance.DelCharacterData((string)arrDelete[i]);
            }
        }
    }

    private void _CampInfoManyUpdate(JSONNode recvBody)
    {
        JSONArray arrBody = recvBody as JSONArray;
        if (null == arrBody) {
            return;
        }

        for (int i = 0; i < arrBody.Count; ++i) {
            // Each array element rebuilds one camp of the local user.
            _UpdateDicCampInfo(arrBody[i], BaseManager<UserManager>.Instance.SELF_LOGIN_ID);
        }
    }

    private void _ItemUpdate(JSONNode recvBody)
    {
        // A single item object, added to the inventory if it is new. Unlike _ItemManyUpdate, this
        // path does not call CompleteModifiedItems or RefreshGoods.
        _UpdateDicItem(recvBody);
    }

    /// <summary>
    /// 아이템 업데이트
    /// </summary>
    /// <param name="objectData"></param>
    private void _CharacterItemManyDelete(JSONNode recvBody)
    {
        JSONObject dicBody = recvBody as JSONObject;
        if (null == dicBody)
        {
            return;
        }

        IEnumerator itBody = dicBody.GetEnumerator();
        foreach (KeyValuePair<string, JSONNode> pairBody in dicBody)
        {
            // The body maps a character UUID to an array of item UUID strings to remove from that
            // character's equipped parts.
            string _charUuid = pairBody.Key;
            JSONArray arrDelete = pairBody.Value.AsArray;
            for (int i = 0; i < arrDelete.Count; ++i)
            {
                _DeleteDicCharacterItem(_charUuid, arrDelete[i]);
            }
        }
    }

    private void _CharacterItemManyUpdate(JSONNode recvBody)
    {
        JSONObject dicBody = recvBody as JSONObject;
        if (null == dicBody) {
            return;
        }

        IEnumerator itBody = dicBody.GetEnumerator();
        foreach (KeyValuePair<string, JSONNode> pairBody in dicBody)
        {
            // The body maps a character UUID to an array of item objects. Each element is created
            // or updated on that character, and the character's factors are refreshed after each
            // one.
            string _charUuid = pairBody.Key;
            JSONArray arrDelete = pairBody.Value.AsArray;
            for (int i = 0; i < arrDelete.Count; ++i)
            {
                _UpdateDicCharacterItem(_charUuid, arrDelete[i], true);
            }
        }
    }

    /// <summary>
    /// Splits a many-update body into its UPDATE_DATA object and DELETE_DATA array. Both outputs
    /// start as null, so a missing section or a body that is not an object yields null, and callers
    /// test for null before looping.
    /// </summary>
    private static void _ParseData(JSONNode recvBody, out JSONObject dicUpdate, out JSONArray arrDelete)
    {
        dicUpdate = null;
        arrDelete = null;

        JSONObject ret = recvBody as JSONObject;
        if (null == ret) {
            return;
        }

        if (true == ret.ContainsKey(BaseInstanceManager.UPDATE_DATA)) {
            dicUpdate = JSONDataStruct.GetDataObject<JSONObject>(ret, BaseInstanceManager.UPDATE_DATA);
        }

        if (true == ret.ContainsKey(BaseInstanceManager.DELETE_DATA)) {
            arrDelete = JSONDataStruct.GetDataObject<JSONArray>(ret, BaseInstanceManager.DELETE_DATA);
        }
    }

    /// <summary>
    /// Same split, for bodies whose UPDATE_DATA is an array of records instead of an object keyed
    /// by group.
    /// </summary>
    private static void _ParseData(JSONNode recvBody, out JSONArray arrUpdate, out JSONArray arrDelete)
    {
        arrUpdate = null;
        arrDelete = null;

        JSONObject ret = recvBody as JSONObject;
        if (null == ret) {
            return;
        }

        if (true == ret.ContainsKey(BaseInstanceManager.UPDATE_DATA)) {
            arrUpdate = JSONDataStruct.GetDataObject<JSONArray>(ret, BaseInstanceManager.UPDATE_DATA);
        }

        if (true == ret.ContainsKey(BaseInstanceManager.DELETE_DATA)) {
            arrDelete = JSONDataStruct.GetDataObject<JSONArray>(ret, BaseInstanceManager.DELETE_DATA);
        }
    }

    /// <summary>
    /// Extends the array split with MANAGER_DATA. _ParseData runs before the null check, so every
    /// out parameter is assigned on both return paths. dicManager stays null when MANAGER_DATA is
    /// absent.
    /// </summary>
    private static void _ParseDataAndManager(JSONNode recvBody, out JSONArray arrUpdate, out JSONArray arrDelete, out JSONObject dicManager)
    {
        dicManager = null;

        JSONObject ret = recvBody as JSONObject;

        _ParseData(ret, out arrUpdate, out arrDelete);

        if (null == ret) {
            return;
        }

        if (true == ret.ContainsKey(BaseInstanceManager.MANAGER_DATA)) {
            dicManager = JSONDataStruct.GetDataObject<JSONObject>(ret, BaseInstanceManager.MANAGER_DATA);
        }
    }

    /// <summary>
    /// Object-keyed variant of the same split plus MANAGER_DATA. It has the same assignment order
    /// and the same null behaviour.
    /// </summary>
    private static void _ParseDataAndManager(JSONNode recvBody, out JSONObject dicUpdate, out JSONArray arrDelete, out JSONObject dicManager)
    {
        dicManager = null;

        JSONObject ret = recvBody as JSONObject;

        _ParseData(ret, out dicUpdate, out arrDelete);

        if (null == ret) {
            return;
        }

        if (true == ret.ContainsKey(BaseInstanceManager.MANAGER_DATA)) {
            dicManager = JSONDataStruct.GetDataObject<JSONObject>(ret, BaseInstanceManager.MANAGER_DATA);
        }
    }

    /// <summary>
    /// 아이템
    /// </summary>
    /// <param name="objectData"></param>
    private void _ItemManyUpdate(JSONNode recvBody)
    {
        JSONArray arrUpdate;
        JSONArray arrDelete;

        _ParseData(recvBody, out arrUpdate, out arrDelete);

        if (null != arrUpdate) {
            for (int i = 0; i < arrUpdate.Count; ++i) {
                // Each update record creates a new inventory item or re-parses an existing one
                // with the same UUID.
                _UpdateDicItem(arrUpdate[i]);
            }
        }

        if (null != arrDelete) {
            for (int i = 0; i < arrDelete.Count; ++i) {
                // Removal is by UUID string. The inventory is finalized below only once per
                // packet.
                BaseManager<UserManager>.Instance.GetSelf().Item_Instance.RemoveItem((string)arrDelete[i]);
            }
        }

        // CompleteModifiedItems runs once after all adds and removals, then the goods display is
        // refreshed, so the changes are finalized as one batch.
        BaseManager<UserManager>.Instance.GetSelf().Item_Instance.CompleteModifiedItems();
        BaseManager<UIManager>.Instance.RefreshGoods();
    }

    private void _MissionManyUpdate(JSONNode recvBody)
    {
        JSONObject dicBody = recvBody as JSONObject;
        if (null == dicBody) {
            return;
        }

        // Every eMissionInfoType member is tried as a key. ToString("F") gives the member's name,
        // and that name is the key under which the mission array for that type is expected.
        Array arrMissionInfoType = Enum.GetValues(typeof(eMissionInfoType));
        foreach (var eInfoType in arrMissionInfoType) {
            JSONArray arrManyMission = JSONDataStruct.GetDataObject<JSONArray>(dicBody, ((eMissionInfoType)eInfoType).ToString("F"));

            if (null == arrManyMission) {
                // Types that are missing from the body are skipped without touching their
                // missions.
                continue;
            }

            for (int i = 0; i < arrManyMission.Count; ++i) {
                _UpdateDicMission(arrManyMission[i]);
            }
        }

        // Missions under NEW_COMPLATAE are updated like the others and also appended to
        // m_listNewComplateMission. That list is not cleared here, so its entries accumulate
        // across packets until other code clears it.
        JSONArray arrNewComplateMission = JSONDataStruct.GetDataObject<JSONArray>(dicBody, "NEW_COMPLATAE");
        if (null != arrNewComplateMission) {
            for( int i = 0; i < arrNewComplateMission.Count; ++i ) {

                MissionInstanceData _mid = _UpdateDicMission(arrNewComplateMission[i]);
                BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_listNewComplateMission.Add(_mid);
            }
        }      
        
        JSONArray arrNewGoogleAchieveMission = JSONDataStruct.GetDataObject<JSONArray>(dicBody, "NEW_GOOGLE_ACHIEVE");
        if (null != arrNewGoogleAchieveMission)
        {
            // The Google achievement list is cleared only when its key is present, then refilled
            // with the updated missions.
            BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_listGoogleAchieveMission.Clear();

            for (int i = 0; i < arrNewGoogleAchieveMission.Count; ++i)
            {
                MissionInstanceData _mid = _UpdateDicMission(arrNewGoogleAchieveMission[i]);
                BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_listGoogleAchieveMission.Add(_mid);
            }
        }

        JSONArray arrUpdate;
        JSONArray arrDelete;
        JSONObject dicManager;

        // Only the manager and delete sections are used after this split. Mission records
        // themselves come from the per-type arrays above.
        _ParseDataAndManager(dicBody, out arrUpdate, out arrDelete, out dicManager);

        // Manager data goes to Mission_Instance.Parse before any deletions are applied.
        BaseManager<UserManager>.Instance.GetSelf().Mission_Instance.Parse(dicManager);

        if (null != arrDelete) {
            for( int i = 0; i < arrDelete.Count; ++i ) {
                BaseManager<UserManager>.Instance.GetSelf().Mission_Instance.RemoveInstanceData((string)arrDelete[i]);
            }
        }
    }

    private void _PostManyUpdate(JSONNode recvBody)
    {
        JSONArray arrUpdate;
        JSONArray arrDelete;

        _ParseData(recvBody, out arrUpdate, out arrDelete);

        if (null != arrUpdate) {
            for (int i = 0; i < arrUpdate.Count; ++i) {
                // Each post record is created or updated. Attached items are parsed without
                // entering the inventory.
                _UpdateDicPost(arrUpdate[i]);
            }
        }

        if (null != arrDelete) {
            for (int i = 0; i < arrDelete.Count; ++i) {
                // Posts are removed by UUID string.
                BaseManager<UserManager>.Instance.GetSelf().PostBox_Instance.RemovePostBox((string)arrDelete[i]);
            }
        }

        // DateTime.Now.Ticks is recorded as the post news refresh time after every post update,
        // whether or not anything changed.
        BaseManager<NewsCheckManager>.Instance.SetNewsRefreshed(eNewsType.POST, DateTime.Now.Ticks);
    }

    private void _PostGroupReciveReward(JSONNode recvBody)
    {
        // Grouped post rewards are cleared first, like the other reward lists.
        BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_listPostAllRecvReward.Clear();

        if (null == recvBody)
        {
            return;
        }

        JSONObject _body = recvBody as JSONObject;
        if (null == _body)
        {
            return;
        }

        // Regular Reward
        JSONArray _listReward = JSONDataStruct.GetDataObject<JSONArray>(_body, "ITEM");
        JSONArray _listRewardItem = JSONDataStruct.GetDataObject<JSONArray>(_body, "ITEM_INFO");

        if (null != _listReward)
        {
            for (int i = 0; i < _listReward.Count; ++i)
            {
                ItemInstanceInfo _itemInfo = _RewardDicItem(_listReward[i]);
                if (null != _itemInfo) {
                    _AddRewardItem(ref BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_listPostAllRecvReward, _itemInfo);
                }
            }
        }

        if (null != _listRewardItem)
        {
            for (int i = 0; i < _listRewardItem.Count; ++i)
            {
                // Elements are cast with as JSONObject. Any element that is not an object produces
                // no item and is skipped by the null check.
                ItemInstanceInfo _itemInfo = ItemInstanceInfo.ParseToInstance(_listRewardItem[i] as JSONObject);
                if (null != _itemInfo && null != _itemInfo.Template)
                {
                    if (_itemInfo.Template.ItemType == eItemTypeData.E_ITEM_TYPE_EQUIP)
                    {
                        _AddRewardItem(ref BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_listPostAllRecvReward, _itemInfo, false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Builds an ItemPackageInstance from the TYPE, DATA_ID and COUNT fields. Input that is not an
    /// object returns null.
    /// </summary>
    private ItemPackageInstance _RewardDicItemPackage(System.Object objectDic)
    {
        JSONObject dicItem = objectDic as JSONObject;
        if (null == dicItem) {
            return null;
        }

        eItemPackageType _eType = (eItemPackageType)JSONDataStruct.GetDataInt(dicItem, "TYPE");
        string _strDataID = JSONDataStruct.GetDataString(dicItem, "DATA_ID");
        int _nCount = JSONDataStruct.GetDataInt(dicItem, "COUNT");

        return new ItemPackageInstance() {
            TYPE = _eType,
            DATA_ID = _strDataID,
            COUNT = _nCount
        };
    }

    /// <summary>
    /// Decodes one ITEM reward string into a template ID and a count and creates a matching item.
    /// It returns null when the input is null, decoding fails, the template is unknown, or the
    /// template is equipment other than a rune.
    /// </summary>
    private ItemInstanceInfo _RewardDicItem(JSONNode objectString)
    {
        if (null == objectString) {
            return null;
        }

        // The node is read as a string and passed whole to
        // HavanaGlobal.DeserializePackageItemData.
        string veryOuterItemInfo = (string)objectString;
        int nItemID;
        int nItemCount;

        if( HavanaGlobal.DeserializePackageItemData( veryOuterItemInfo, out nItemID, out nItemCount ) == false ) {
            return null;
        }

        BaseItemTemplate itemTemplate = BaseManager<ItemManager>.Instance.GetItemTemplate(nItemID);

        if( null == itemTemplate ) {
            return null;
        }

        // 룬데이터 정보는 서버/클라이언트 양쪽에서 정보 연출에 필요하므로 제외처리하지 않습니다.
        if( itemTemplate.ItemType == eItemTypeData.E_ITEM_TYPE_EQUIP && false == BaseManager<ItemManager>.Instance.IsCheckSubTypeRune( itemTemplate.ItemSubType ) ) {
            return null;
        }

        // The decoded count is written onto the newly created instance. A null result from
        // CreateItem is returned as it is.
        ItemInstanceInfo itemInfo = BaseManager<ItemManager>.Instance.CreateItem(nItemID,false);

        if (null != itemInfo) {
            itemInfo.Count = nItemCount;
        }

        return itemInfo;
    }

    private void _UpdateDicSkillTree(System.Object objectDic, string strID)
    {
        JSONObject dicSkillTree = objectDic as JSONObject;
        if (null == dicSkillTree) {
            return;
        }

        // The skill-tree entry is found by owner UUID and template ID and added if it is missing.
        // Its UUID and level are then overwritten from the body.
        string _ownerUUID = JSONDataStruct.GetDataString(dicSkillTree, "OWNER_UUID");
        string _uuid = JSONDataStruct.GetDataString(dicSkillTree, "UUID");
        int _nTemplateID = JSONDataStruct.GetDataInt(dicSkillTree, "DATA_ID");
        int _nLevel = JSONDataStruct.GetDataInt(dicSkillTree, "LEVEL");

        SkillTreeInstance skillTreeInst = BaseManager<UserManager>.Instance.GetSelf_Temp().Skill_Tree_Instance.GetSkillTreeData(_ownerUUID, _nTemplateID);
        if (skillTreeInst == null) {
            skillTreeInst = BaseManager<UserManager>.Instance.GetSelf_Temp().Skill_Tree_Instance.AddSkillTreeData(_ownerUUID, _nTemplateID);
        }

        skillTreeInst.UUID = _uuid;
        skillTreeInst.SKILL_LEVEL = _nLevel;
    }

    private void _UpdateDicSkillTreePointData(System.Object objectDic, string strID)
    {
        JSONObject dicSkillTreePoint = objectDic as JSONObject;
        if (null == dicSkillTreePoint) {
            return;
        }

        // A body with BUY_SKILL_POINT sets the account's purchased points and nothing else. Any
        // other body is read as one owner's USE_SKILL_POINT record.
        if (true == JSONDataStruct.ContainsKey(dicSkillTreePoint, "BUY_SKILL_POINT")) {
            int buySkillPoint = JSONDataStruct.GetDataInt(dicSkillTreePoint, "BUY_SKILL_POINT");
            BaseManager<UserManager>.Instance.GetSelf_Temp().Skill_Tree_Instance.BUY_SKILL_POINT = buySkillPoint;
        } else {
            string ownerUUID = JSONDataStruct.GetDataString(dicSkillTreePoint, "OWNER_UUID");
            int usedSkillPoint = JSONDataStruct.GetDataInt(dicSkillTreePoint, "USE_SKILL_POINT");

            // The owner's point record is created on first use, and its used points are replaced
            // rather than added to.
            SkillTreePointData dataPoint = BaseManager<UserManager>.Instance.GetSelf_Temp().Skill_Tree_Instance.GetSkillTreePointData(ownerUUID);
            if (null == dataPoint) {
                dataPoint = BaseManager<UserManager>.Instance.GetSelf_Temp().Skill_Tree_Instance.AddSKillTreePointData(ownerUUID);
            }

            dataPoint.USE_SKILL_POINT = usedSkillPoint;
        }
    }

    private void _UpdateDicSkill(JSONNode objectDic, string strID)
    {
        JSONObject dicSkill = objectDic as JSONObject;
        if (null == dicSkill) {
            return;
        }

        string _charUUID    = JSONDataStruct.GetDataString(dicSkill, "OWNER_CHARACTER_UUID");
        string _uuid        = JSONDataStruct.GetDataString(dicSkill, "UUID");
        string _tag         = JSONDataStruct.GetDataString(dicSkill, "TAG");
        int _nLevel         = JSONDataStruct.GetDataInt(dicSkill, "LEVEL");

        // Skills are matched by owner character UUID plus TAG. A new record takes its UUID from
        // the body. An existing one keeps its UUID and only its level changes.
        SkillInstanceData inst = BaseManager<UserManager>.Instance.GetSelf_Temp().Skill_Instance.GetSkillDataBySkillTag(_charUUID, _tag);

        if( null == inst ) {
            inst = BaseManager<UserManager>.Instance.GetSelf_Temp().Skill_Instance.AddSkillInstanceData(_charUUID, _uuid, _tag);
        }

        inst.SKILL_LEVEL = _nLevel;
    }

    private void _UpdateDicShop(JSONNode objectDic)
    {
        JSONObject dicShop = objectDic as JSONObject;
        if (null == dicShop) {
            return;
        }

        string _uuid		= JSONDataStruct.GetDataString( dicShop, "UUID" );
        eShopPageType _type	= (eShopPageType)JSONDataStruct.GetDataInt( dicShop, "PAGE_TYPE" );

        // LAST_BUY_TIME is treated as an offset and turned into absolute local ticks by adding
        // DateTime.Now.Ticks. The body is rewritten before parsing, so Parse reads the absolute
        // value. For example, 600000000 (60 seconds in ticks) becomes now plus 60 seconds.
        long _lastBuyTime = DateTime.Now.Ticks + JSONDataStruct.GetDataLong(dicShop, "LAST_BUY_TIME");
        dicShop["LAST_BUY_TIME"] = _lastBuyTime;

        // Purchase records are keyed by page type name and UUID. An existing record is re-parsed
        // in place; a new one is created and stored under that page.
        ShopInstanceData shopData = BaseManager<UserManager>.Instance.GetSelf().Shop_Instance.GetBuyShopItem(_type.ToString("F"), _uuid);

        if (null != shopData) {
            shopData.Parse(dicShop);
        } else {
            shopData = ShopInstanceData.ParseToInstance(dicShop);
            BaseManager<UserManager>.Instance.GetSelf().Shop_Instance.AddData(_type.ToString("F"), shopData);
        }
    }

    private void _UpdateDicExplore(System.Object objectDic)
    {
    }

    private void _UpdateDicStage(JSONNode objectDic)
    {
        JSONObject dicStage = objectDic as JSONObject;
        if (null == dicStage) {
            return;
        }

        int nGrade = JSONDataStruct.GetDataInt(dicStage, "GRADE");
        int nEpisode = JSONDataStruct.GetDataInt(dicStage, "EPISODE");
        int nStage = JSONDataStruct.GetDataInt(dicStage, "STAGE");
        // OWNER_TREE_INDEX together with grade, episode and stage selects which stored progress
        // record is read and written.
        int nCurIndex = JSONDataStruct.GetDataInt(dicStage, "OWNER_TREE_INDEX");
        int nPrevCount = 0;

        StageBaseTemplateData stageTemplate = BaseManager<StageTemplateManager>.Instance.GetStage( nGrade, nEpisode, nStage );

        // The previous clear count is captured before AddStageInfo and Parse can change it. A
        // stage the client has no record of counts as 0.
        StageInfoData prevStage = BaseManager<UserManager>.Instance.GetSelf().STAGE_INFO.GetStageInfo(stageTemplate, nCurIndex);
        if( null != prevStage ) {
            nPrevCount = prevStage.CLEAR_COUNT;
        }

        //스테이지 클리어 프로모션 팝업 조건 체크
        StageInfoData currentStage = BaseManager<UserManager>.Instance.GetSelf().STAGE_INFO.AddStageInfo(nGrade, nEpisode, nStage, nCurIndex);
        if( null != currentStage ) {
            // The record returned by AddStageInfo is filled from the body, including its new
            // CLEAR_COUNT.
            currentStage.Parse(dicStage);

            if( BaseManager<StateManager>.Instance.IsWhileLogin == false ) {
                // A first clear is tracked only outside login sync. With prev 0 and a new
                // CLEAR_COUNT of 1 it is tracked once; with prev 1 and a new count of 2 it is not.
                // Stages that arrive already cleared during login are never tracked.
                if( 0 == nPrevCount && currentStage.CLEAR_COUNT >= 1 ) {
                    IndicatorHelper.TrackStageClear(nGrade, nEpisode, nStage);
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds one camp of the given index. It clears the camp, sets each main character in
    /// ARRAY_MAIN order, then fills the sub and tower slots using each value's array position as
    /// the slot number. It returns null for a non-object body or when GetCamp returns no camp.
    /// </summary>
    private CampDataInfo _UpdateDicCampInfo(JSONNode objectDic, string strUserID)
    {
        JSONObject dicCamp = objectDic as JSONObject;
        if (null == dicCamp) {
            return null;
        }
        
        eCampIndexType eType = (eCampIndexType)JSONDataStruct.GetDataInt(dicCamp, "CAMP_INDEX");

        JSONArray _mainArray = dicCamp["ARRAY_MAIN"] as JSONArray;

        CampDataInfo campinfo = BaseManager<UserManager>.Instance.GetSelf_Temp().SwapDataInfo.GetCamp(eType, true);

        if (null == campinfo) {
            return null;
        }

        // Clearing first means characters left out of ARRAY_MAIN are no longer in the camp after
        // this update.
        campinfo.Clear();

        string strCharUUID = string.Empty;

        for (int i = 0; i < _mainArray.Count; i++) {
            // The implicit string conversion of each node yields the character UUID.
            strCharUUID = _mainArray[i];

            campinfo.ChangeMainCharacter(strCharUUID);
        }

        if (JSONDataStruct.ContainsKey(dicCamp, "ARRAY_SUB")) {
            JSONArray _subArray = dicCamp["ARRAY_SUB"] as JSONArray;
            for (int i = 0; i < _subArray.Count; i++) {
                // For example, ARRAY_SUB [7, 9] calls SetSubSlot(7, 0) and then SetSubSlot(9, 1).
                campinfo.SetSubSlot(_subArray[i].AsInt, i);
            }
        }

        if (JSONDataStruct.ContainsKey(dicCamp, "DEFENCE_TOWER")) {
            JSONArray arrTower = dicCamp["DEFENCE_TOWER"] as JSONArray;
            for (int i = 0; i < arrTower.Count; ++i) {
                // Tower values are placed the same way, with the array position as the slot
                // number.
                campinfo.SetTowerSlot(arrTower[i].AsInt, i);
            }
        }
        
        return campinfo;
    }

    /// <summary>
    /// Level-up callback attached to every character updated below. When the new level is the
    /// maximum for that character's level data, RepeatBattle is notified with the tree index: main
    /// characters through the main notice, all others through the master notice. prevLv does not
    /// affect the decision.
    /// </summary>
    static void ClientCharOnLevelUp(int prevLv, int aftLv, CharacterInstanceData instData) {

        if (null == instData) {
            return;
        }

        if (instData.LEVEL_DATA.IsMaxLevel(aftLv)) {
            if (instData.IsMain) {
                RepeatBattle.NoticeMainLevelMAXhit(instData.TreeIndex);
            }
            else {
                RepeatBattle.NoticeMasterLevelMAXhit(instData.TreeIndex);
            }
        }
    }

    private void _UpdateDicCharacter(JSONNode objectDic, string strID)
    {
        JSONObject dicChar = objectDic as JSONObject;
        if (null == dicChar) {
            return;
        }

        string _charUuid = JSONDataStruct.GetDataString(dicChar, "UUID");
        int _nTreeIndex = JSONDataStruct.GetDataInt(dicChar, "TREE_INDEX");
        int _nReinforce = JSONDataStruct.GetDataInt(dicChar, "REINFORCE");
        int _nRank = JSONDataStruct.GetDataInt(dicChar, "RANK");
        int _nAwakeningRank = JSONDataStruct.GetDataInt(dicChar, "AWAKENING_RANK");
        long _lEXP = JSONDataStruct.GetDataLong(dicChar, "EXP");

        // Without a UUID, nothing is created or changed.
        if (string.IsNullOrEmpty(_charUuid) == false) {

            // The character is looked up through GetSelf_Temp, the same user object the skill and
            // skill-tree updates write to.
            CharacterInstanceData inst = BaseManager<UserManager>.Instance.GetSelf_Temp().Character_Instance.GetCharacterData(_charUuid);

            // prevLv stays null for a newly added character, so creating a character never fires
            // the level-up action. For an existing one it holds the level from before the new EXP
            // is assigned.
            int? prevLv = null;

            if ( null == inst )
            {
                inst = BaseManager<UserManager>.Instance.GetSelf_Temp().Character_Instance.AddCharacterData(_charUuid, _nTreeIndex, 1, 0, 1, null, true);
            }
            else {
                prevLv = inst.LEVEL;
            }

            inst.Reinforce = _nReinforce;
            inst.Rank = _nRank;
            inst.AwakeningRank = _nAwakeningRank;
            // Reinforce, rank, awakening rank and EXP are overwritten outright rather than added
            // to.
            inst.EXP = _lEXP;

            // The callback is set on every update, so new and existing characters both carry
            // ClientCharOnLevelUp.
            inst.SetOnLevelUpAction(ClientCharOnLevelUp);
            // aftLv is read after the new EXP is assigned and is compared with prevLv at the end.
            int aftLv = inst.LEVEL;

            // Enhance
            inst.ClearEnhanceGroup();
            // Enhance groups are cleared before the key check, so a body without ENHANCE_LIST
            // leaves the character with none. Each entry is an integer unpacked by
            // ParseEnhance_IntFormed.
            if (JSONDataStruct.ContainsKey(dicChar, "ENHANCE_LIST")) {
                JSONArray arrEnhance = JSONDataStruct.GetDataObject<JSONArray>(dicChar, "ENHANCE_LIST");
                for (int i = 0; i < arrEnhance.Count; ++i) {
                    int strEnhance = arrEnhance[i].AsInt;
                    inst.AddEnhanceGroup(CharacterInstanceData.ParseEnhance_IntFormed(strEnhance));
                }
            }

            // ex Enhance
            inst.ClearEx_EnhanceGroup();
            // EX_ENHANCE_LIST follows the same clear-then-fill rule for the extra enhance groups.
            if (JSONDataStruct.ContainsKey(dicChar, "EX_ENHANCE_LIST")) {
                JSONArray _arrayEnhance = JSONDataStruct.GetDataObject<JSONArray>(dicChar, "EX_ENHANCE_LIST");
                for (int i = 0; i < _arrayEnhance.Count; ++i) {
                    int _strEnhance = _arrayEnhance[i].AsInt;
                    inst.AddEx_EnhanceGroup(CharacterInstanceData.ParseEnhance_IntFormed(_strEnhance));
                }
            }

            //. item
            if (JSONDataStruct.ContainsKey(dicChar, "EQUIP_ITEM_LIST")) {
                // Equipped items are parsed without adding them to the inventory, and are appended
                // only when the character does not already hold that UUID. Items missing from this
                // list are not removed here; CHARACTER_ITEM_MANY_DELETE does that.
                JSONArray _arrayItem = dicChar["EQUIP_ITEM_LIST"] as JSONArray;
                if (null != _arrayItem) {
                    for (int i = 0; i < _arrayItem.Count; ++i) {
                        ItemInstanceInfo iteminst = _UpdateDicItem(_arrayItem[i], false);

                        if (null != iteminst) {
                            if (false == inst.IsValidItem(iteminst.UUID)) {
                                inst.ListItemInfo.Add(iteminst);
                            }
                        }
                    }
                }
            }

            //. skill
            if (JSONDataStruct.ContainsKey(dicChar, "CHARACTER_SKILL_MANY_UPDATE")) {
                // Nested skills use the same path as CHARACTER_SKILL_MANY_UPDATE, with the given
                // user ID.
                JSONArray _arrayItem = dicChar["CHARACTER_SKILL_MANY_UPDATE"] as JSONArray;

                for (int i = 0; i < _arrayItem.Count; ++i) {
                    _UpdateDicSkill(_arrayItem[i], strID);
                }
            }

            //. destiny
            if (JSONDataStruct.ContainsKey(dicChar, "DESTINY_INSTANCE_DATA")) {
                JSONArray arrDestiny = dicChar["DESTINY_INSTANCE_DATA"] as JSONArray;

                for (int i = 0; i < arrDestiny.Count; ++i) {
                    // Each destiny entry is built fresh and passed to AddDestinyInstanceData.
                    DestinyInstanceData dataInfo = _UpdateDicDestiny(arrDestiny[i]);
                    inst.AddDestinyInstanceData(dataInfo);
                }
            }

            // 의상
            if (JSONDataStruct.ContainsKey(dicChar, "COSTUME_VIEW")) {
                JSONArray _arrayCostume = JSONDataStruct.GetDataObject(dicChar, "COSTUME_VIEW") as JSONArray;
                for (int i = 0; i < _arrayCostume.Count; ++i) {
                    // Each costume entry names a type through ENUM_TYPE and its visibility through
                    // VIEW. False is passed as the third argument of SetCostumeView.
                    string _costumeType = JSONDataStruct.GetDataString(_arrayCostume[i], "ENUM_TYPE");
                    bool _mode = JSONDataStruct.GetDataBool(_arrayCostume[i], "VIEW");
                    inst.SetCostumeView(_costumeType, _mode, false);
                }
            }

            // RefreshFactor runs after every section, so derived values use the final enhance,
            // item, destiny and costume state.
            inst.RefreshFactor();

            // The level-up action fires only for characters that existed before and whose level
            // changed, and only after RefreshFactor.
            if (null != prevLv && prevLv.Value != aftLv) {
                inst.DoOnLevelUpAction(prevLv.Value, aftLv);
            }
        }
    }

    private void _DeleteDicCharacterItem( string strCharUUID, JSONNode objectDic)
    {
        // The entry is a plain UUID string. A null string ends the call.
        string _strItemUUID = (string)objectDic;
        

        if( _strItemUUID == null )
        {
            return;
        }

        CharacterInstanceData charInstData = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetCharacterData(strCharUUID);
        if( null == charInstData )
        {
            return;
        }

        if (string.IsNullOrEmpty(_strItemUUID) == false) {

            ItemInstanceInfo itemInfo = null;

            // Removes the first equipped item with that UUID and stops. RefreshFactor runs whether
            // or not a match was found.
            for (int i = 0; i < charInstData.ListItemInfo.Count; i++) {
                itemInfo = charInstData.ListItemInfo[i];
                if (null == itemInfo) {
                    continue;
                }
                if (itemInfo.UUID == _strItemUUID) {
                    charInstData.ListItemInfo.Remove(itemInfo);
                    break;
                }
            }

             charInstData.RefreshFactor();
        }
    }

    /// <summary>
    /// Creates or updates one item on a character's equipped parts. It looks the UUID up on the
    /// character, creates the item from TEMPLATE_ID and attaches it when absent, parses the body
    /// into it and refreshes the character. It returns null for a non-object body, an unknown
    /// character or an empty UUID.
    /// </summary>
    private ItemInstanceInfo _UpdateDicCharacterItem( string strCharUUID, JSONNode objectDic, bool bAddInventory = true)
    {
        JSONObject dicItem = objectDic as JSONObject;

        if( null == dicItem ) {
            return null;
        }

        CharacterInstanceData charInstData = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetCharacterData(strCharUUID);

        if( null == charInstData ) {
            return null;
        }
        string _strUUID     = JSONDataStruct.GetDataString( dicItem, "UUID");
        int _nTemplateID    = JSONDataStruct.GetDataInt( dicItem, "TEMPLATE_ID");

        if( string.IsNullOrEmpty(_strUUID) == false) {

            // 인벤토리에 해당하는 UUID가 존재하는가?
            ItemInstanceInfo itemInfo = charInstData.GetPartItem(_strUUID);

            if( null == itemInfo ) {
                // A newly created item is attached before parsing, so the character already holds
                // the instance that Parse fills.
                itemInfo = BaseManager<ItemManager>.Instance.CreateItem(_nTemplateID, false);
                charInstData.AddPartItem(itemInfo);
            }

            if( null != itemInfo ) {
                itemInfo.Parse(dicItem);
            }

            // Factors are refreshed after each single item, not once per packet.
            charInstData.RefreshFactor();

            return itemInfo;
        }

        return null;
    }

    private MissionInstanceData _UpdateDicMission(System.Object objectDic)
    {
        JSONObject dicMission = objectDic as JSONObject;
        if (null == dicMission) {
            return null;
        }

        // Every field is read up front and then either used to create the mission or handed to
        // SetChange.
        string _uuid        = JSONDataStruct.GetDataString(dicMission, "UUID");
        int _level          = JSONDataStruct.GetDataInt(dicMission, "LEVEL");
        int _complete       = JSONDataStruct.GetDataInt(dicMission, "COMPLETE");
        string _missionId   = JSONDataStruct.GetDataString(dicMission, "MISSION_DATA_ID");
        eMissionInfoType _infoType = (eMissionInfoType)JSONDataStruct.GetDataInt(dicMission, "INFO_TYPE");
        int _nCount         = JSONDataStruct.GetDataInt(dicMission, "COUNT");

        // Missions are matched by UUID. A known one is changed in place through SetChange; an
        // unknown one is created with the same fields.
        MissionInstanceData missionInfo = BaseManager<UserManager>.Instance.GetSelf().Mission_Instance.GetMission(_uuid);
        if (missionInfo == null) {
            missionInfo = BaseManager<UserManager>.Instance.GetSelf().Mission_Instance.CreateMission(_uuid, _level, _missionId, (int)_infoType, _complete, _nCount);
        } else {
            missionInfo.SetChange(_level, _missionId, (int)_infoType, _complete, _nCount);
        }

        return missionInfo;
    }

    private PostBoxInstanceData _UpdateDicPost(System.Object objectDic, bool bAddPostBox = true)
    {
        JSONObject dicPost = objectDic as JSONObject;
        if (null == dicPost) {
            return null;
        }

        string _uuid                    = JSONDataStruct.GetDataString(dicPost, "UUID");
        ePostBoxStringType _titleType   = (ePostBoxStringType)JSONDataStruct.GetDataInt(dicPost, "TITLE_TYPE");
        ePostBoxStringType _textType    = (ePostBoxStringType)JSONDataStruct.GetDataInt(dicPost, "TEXT_TYPE");

        string _strTitle                = JSONDataStruct.GetDataString(dicPost, "TITLE");
        string _strText                 = JSONDataStruct.GetDataString(dicPost, "TEXT");
        string _strSprite               = JSONDataStruct.GetDataString(dicPost, "ICON_NAME");

        int _itemTID                    = JSONDataStruct.GetDataInt(dicPost, "TID");
        int _itemCount                  = JSONDataStruct.GetDataInt(dicPost, "COUNT");

        // TIME is treated as a relative duration in ticks and turned into an absolute end time by
        // adding DateTime.Now.Ticks; -1 is passed through unchanged. For example, a TIME of
        // 36000000000 (one hour) gives an end one hour from now.
        long _lTime                     = 0;
        long _lEndTime                  = -1;
        
        _lTime = JSONDataStruct.GetDataLong(dicPost, "TIME");

        _lEndTime = _lTime;
        if (_lEndTime != -1) {
            _lEndTime += DateTime.Now.Ticks;
        }

        ItemInstanceInfo _itemInfo = null;
        if( true == JSONDataStruct.ContainsKey(dicPost, "ITEM_INFO") ) {
            // The attached item is parsed without adding it to the inventory, so it exists only
            // inside the post.
            _itemInfo = _UpdateDicItem(dicPost["ITEM_INFO"] , false );
        }

        PostBoxInstanceData postInfo = BaseManager<UserManager>.Instance.GetSelf().PostBox_Instance.GetPostBox(_uuid);
        if (postInfo == null) {


            // A new post receives the attached ItemInstanceInfo when there is one, and otherwise
            // the TID and COUNT form.
            if (_itemInfo == null)
            {
                postInfo = BaseManager<UserManager>.Instance.GetSelf().PostBox_Instance.CreatePostBox(_uuid, _lEndTime, _titleType, _textType, _strTitle, _strText, _strSprite,
                    _itemTID, _itemCount, ePostReasonType.None);
            }
            else
            {
                postInfo = BaseManager<UserManager>.Instance.GetSelf().PostBox_Instance.CreatePostBox(_uuid, _lEndTime, _titleType, _textType, _strTitle, _strText, _strSprite,
                    _itemInfo, ePostReasonType.None);
            }
        }
        else {
            // An existing post has every field overwritten, including ITEM_INFO, which becomes
            // null when the body has no attached item.
            postInfo.POSTBOX_TITLE_STRING_TYPE  = _titleType;
            postInfo.POSTBOX_TEXT_STRING_TYPE   = _textType;

            postInfo.TITLE      = _strTitle;
            postInfo.TEXT       = _strText;
            postInfo.ICON_NAME  = _strSprite;
            postInfo.ITEM_TID   = _itemTID;
            postInfo.ITEM_COUNT = _itemCount;
            postInfo.END_TIME   = _lEndTime;
            postInfo.ITEM_INFO  = _itemInfo;
        }

        return postInfo;
    }

    /// <summary>
    /// Creates or updates an inventory item matched by UUID and returns it. An empty UUID or
    /// non-object input returns null and changes nothing.
    /// </summary>
    private ItemInstanceInfo _UpdateDicItem(System.Object objectDic, bool bAddInventory = true)
    {
        JSONObject dicItem = objectDic as JSONObject;
        if (null == dicItem) {
            return null;
        }

        string _strUUID     = JSONDataStruct.GetDataString(dicItem, "UUID");
        int _nTemplateID    = JSONDataStruct.GetDataInt(dicItem, "TEMPLATE_ID");

        if (string.IsNullOrEmpty(_strUUID)==false) {

            bool _bAlreadyExists = true;

            // 기존에 인스턴스 정보를 가져와 본다
            ItemInstanceInfo instInfo = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItem(_strUUID);

            // 인벤토리에 해당하는 UUID가 존재하는가?
            if (instInfo == null) {
                // A missing item is created from TEMPLATE_ID. _bAlreadyExists then marks it as
                // new.
                instInfo = BaseManager<ItemManager>.Instance.CreateItem(_nTemplateID,false);
                _bAlreadyExists = false;
            }

            // 생성 혹은 기존 클래스에 파싱을 해준다
            if (instInfo != null) {
                instInfo.Parse(dicItem);
            }

            // 아이템 추가
            if (true == bAddInventory && false == _bAlreadyExists) {
                // Only a newly created item is added to the inventory, and only when bAddInventory
                // is true. Callers pass false for equipped and post items, so those never enter
                // the inventory here. Benefit items are applied once, on this first add.
                BaseManager<UserManager>.Instance.GetSelf().Item_Instance.AddItem(instInfo);

                if (BaseManager<UserManager>.Instance.GetSelf().Item_Instance.IsBenefitItem(instInfo) == true) {
                    BaseManager<UserManager>.Instance.GetSelf().Item_Instance.ApplyBenefitItem(instInfo);
                }
            }

            return instInfo;
        }

        return null;
    }

    private DestinyInstanceData _UpdateDicDestiny(System.Object objectDic)
    {
        // Builds a new DestinyInstanceData from the body. COMPLETE is read from the key COMPATE.
        JSONObject dicDestiny = objectDic as JSONObject;
        if (null == dicDestiny) {
            return null;
        }
        
        DestinyInstanceData dataInfo = new DestinyInstanceData() {
            TEMPLATE_ID = JSONDataStruct.GetDataString( dicDestiny, "TEMPLATE_ID" ),
            PARENT_DATA_ID = JSONDataStruct.GetDataString( dicDestiny, "PARENT_DATA_ID" ),
            COMPLETE = JSONDataStruct.GetDataBool( dicDestiny, "COMPATE" ),
        };

        return dataInfo;
    }

    /// <summary>
    /// The parameter is typed System.Object, yet the method group still converts to PacketDelegate
    /// because JSONNode is a reference type, so the as cast below behaves as in the other handlers.
    /// </summary>
    private void _StageRevivalResult(System.Object objectData)
    {
        JSONObject dicBody = objectData as JSONObject;
        if (null == dicBody) {
            return;
        }

        // 이어달리기 부활 했는지 여부
        bool bRevival = JSONDataStruct.GetDataBool(dicBody, "REVIVAL");

        // The revival flag is stored on PlayStageInfo for the stage currently being played.
        BaseManager<UserManager>.Instance.PlayStageInfo.m_bRevival = bRevival;
    }

    private void _StageSelectInfo(System.Object objectData)
    {
        JSONObject dicBody = objectData as JSONObject;
        if (null == dicBody) {
            return;
        }

        // 스테이지 선택 결과
        int nGrade          = JSONDataStruct.GetDataInt(dicBody, "GRADE");
        int nEpisode        = JSONDataStruct.GetDataInt(dicBody, "EPISODE");
        int nStage          = JSONDataStruct.GetDataInt(dicBody, "STAGE");
        bool bGoblinSpawn   = JSONDataStruct.GetDataBool(dicBody, "GOBLIN_SPAWN");

        // GOBLIN_SPAWN and the resolved stage template are stored together for the stage about to
        // start. An unknown stage stores whatever GetStage returns for it.
        BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_bGoblinSpawn = bGoblinSpawn;
        BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_StageSelectTemplateData = BaseManager<StageTemplateManager>.Instance.GetStage(nGrade, nEpisode, nStage);
    }

    private void _CorpsMemberData(System.Object objectData)
    {
        JSONObject dicBody = objectData as JSONObject;
        if (null == dicBody) {
            return;
        }

        // ARRAY_MAIN lists corps UUIDs. Each UUID must also appear as a key holding that corps'
        // members, and UUIDs without such a key are skipped.
        if (JSONDataStruct.ContainsKey(dicBody, "ARRAY_MAIN")) {
            JSONArray arrCorps = dicBody["ARRAY_MAIN"] as JSONArray;

            string strCorpsUUID = string.Empty;

            // 소대정보..루프
            for (int i = 0; i < arrCorps.Count; ++i) {
                strCorpsUUID = (string)arrCorps[i];

                if (false == JSONDataStruct.ContainsKey(dicBody, strCorpsUUID)) {
                    continue;
                }

                // 개별 소대 정보 가져옴
                CorpsMemberData pCorps = BaseManager<UserManager>.Instance.GetSelf().SwapDataInfo.GetCorpsMemeberData(strCorpsUUID);
                // The corps' members are cleared before being refilled, so a member object that is
                // missing or not an object leaves the corps empty.
                JSONObject dicMember = dicBody[strCorpsUUID] as JSONObject;

                // 초기화
                pCorps.ClearCorpsMember();

                // 소속 대원 룹
                if (null != dicMember) {
                    foreach (KeyValuePair<string, JSONNode> pairMem in dicMember) {

                        // Member keys are slot indices written as strings, for example "2" for
                        // slot 2. A non-numeric key makes Convert.ToInt32 throw FormatException
                        // out of the handler.
                        int _index = Convert.ToInt32(pairMem.Key);
                        string charUUID = (string)pairMem.Value;

                        pCorps.AddCorpsMember(charUUID, _index);
                    }
                }

                // MODIFIER is set to false after the server's member list has been applied.
                pCorps.MODIFIER = false;
            }
        }
    }

	private void _SelfUserInfo(JSONNode recvBody)
    {
        JSONObject body = recvBody as JSONObject;
        if (null == body)
        {
            return;
        }

        // The account level is read before AddUser replaces the user data and again afterwards, so
        // a change can be detected.
        int accountLv = BaseManager<UserManager>.Instance.GetSelf().User_Instance.GetAccountLevel();

        // 유저 정보 Instance 생성	
        UserInfoInstance inst = UserInfoInstance.ParseToInstance(body);

        // 유저 매니저에 셋
        BaseManager<UserManager>.Instance.AddUser(inst, true);

        int newAccountLv = BaseManager<UserManager>.Instance.GetSelf().User_Instance.GetAccountLevel();

        //어카운트 레벨업 이벤트
        if( true == BaseManager<StateManager>.Instance.IsWhileLogin ) {
            //로그인 할때는 계정레벨업에 대한것은 처리하지 않는다.
        } else {
            //계정레벨업
            if( accountLv != newAccountLv ) {
                // Both levels are passed, so a jump from 14 to 16 in one update is reported as a
                // single event with 14 and 16.
                IndicatorHelper.TrackLevelAcheieve(accountLv, newAccountLv);
            }
        }

        // 튜토리얼 완료 데이터도 적용
        BaseManager<UITutorialManager>.Instance.UpdateTutorialBitArray( inst.TUTORIAL_SAVED_DATA );

        // 인앱 결제 설정.
        PurchaseHelper.IsPurchaseAvailable = true;
    }

    private void _ItemEnhanceInfo(JSONNode recvBody)
    {

    }

    /// <summary>
    /// 강화
    /// </summary>
    /// <param name="recvBody"></param>
    private void _ItemEnhanceUpdate(JSONNode recvBody)
	{
        
	}

    /// <summary>
    /// 패킷 결과
    /// </summary>
    /// <param name="objectData"></param>
    private void _ResultPacket(System.Object objectData)
    {
        JSONObject dicResult = objectData as JSONObject;
        if (null == dicResult) {
            return;
        }

        ClientDataSet dataSetInst = BaseManager<UserManager>.Instance.GetSelf().DATA_SET;

        // The success flag is reset first, so any result code not listed as a success leaves it
        // false.
        dataSetInst.m_bLastPacketSuccess = false;

        ePacketResult packetResult = (ePacketResult)JSONDataStruct.GetDataInt(dicResult, "PACKET_RESULT");
        // The raw code is stored for callers that need the exact outcome, not just success or
        // failure.
        dataSetInst.LastPacketResult = packetResult;

        switch (packetResult)
        {
            case ePacketResult.PACKET_RESULT_SUCCESSED:
                {
                    // SUCCESSED and NEW_ACCOUNT both count as success.
                    dataSetInst.m_bLastPacketSuccess = true;
                }
                break;
            // INVALID_PACKET, CHEATCODE_FAILED and FRIEND_SEND_GIFT_DAILY_LIMIT show nothing here.
            // Callers learn of them only through LastPacketResult.
            case ePacketResult.PACKET_RESULT_INVALID_PACKET:
                {
                }
                break;
            case ePacketResult.PACKET_RESULT_NEW_ACCOUNT:
                {
                    dataSetInst.m_bLastPacketSuccess = true;
                }
                break;
            case ePacketResult.PACKET_RESULT_CHEATCODE_FAILED:
                {
                }
                break;
            case ePacketResult.PACKET_RESULT_NOT_SUPPORTED_VIRTUAL:
                {
                    // The text is a fixed English string, not a string-table key.
                    BaseManager<UIManager>.Instance.ShowMessageBox_OK("Not Supported in virtual mode","Not Supported in virtual mode");
                }
                break;
            case ePacketResult.PACKET_RESULT_FRIEND_SEND_GIFT_DAILY_LIMIT:
                {
                }
                break;
            case ePacketResult.PACKET_RESULT_IN_APP_PURCHASE_SUCCESSED:
                // While PurchaseHelper reports abnormal processing, a successful purchase shows
                // the abnormal-solved string in a volatile popup instead of the usual result
                // popup.
                if (PurchaseHelper.IsProcessingAbnormal)
                {
                    BaseManager<UIManager>.Instance.ShowVolatilePopup(HavanaString.GetCommonString(eHavanaStringKey.STRING_PURCHASE_ABNORMAL_SOLVED), null);
                }
                else
                {
                    BaseManager<PacketResultDataManager>.Instance.ShowPopup(packetResult, null);
                }
                break;
            default:
                {
                    // Every other code is shown through PacketResultDataManager.
                    BaseManager<PacketResultDataManager>.Instance.ShowPopup(packetResult, null);
                }
                break;
        }
    }

    private void _AccountInfo(JSONNode recvBody)
    {
        JSONObject dicBody = recvBody as JSONObject;
        if( null == dicBody )
        {
            return;
        }

        // The whole body is handed to AccountInfo.Parse.
        BaseManager<PublisherManager>.Instance.AccountInfo.Parse(dicBody);
	}

    private void _GameServerInfo(JSONNode recvBody)
    {
        JSONObject dicBody = recvBody as JSONObject;
        if( null == dicBody )
        {
            return;
        }

        // GAME SERVER INFORMATION
        string strServerMode = JSONDataStruct.GetDataString(dicBody, "GAME_SERVER_MODE");
        // Without a mode string, the stored mode, IP and port are left unchanged.
        if (string.IsNullOrEmpty(strServerMode))
        {
            return;
        }

        try
        {
            // This Enum.Parse call is case-sensitive. A name that does not match eGameMode throws,
            // and the catch returns before IP and port are touched, so the mode and the address
            // are never half updated.
            BaseManager<NetworkManager>.Instance.GameServerMode = (eGameMode)Enum.Parse(typeof(eGameMode), strServerMode);
        }
        catch (Exception)
        {
            return;
        }

        // IP and port are written only after the mode was accepted.
        BaseManager<NetworkManager>.Instance.GameServerIP       = JSONDataStruct.GetDataString(dicBody, "GAME_SERVER_IP");
        BaseManager<NetworkManager>.Instance.GameServerPort     = JSONDataStruct.GetDataInt(dicBody, "GAME_SERVER_PORT");
    }

    private void _LoginResult(JSONNode recvBody)
    {
        JSONObject body = recvBody as JSONObject;
        if (null == body)
        {
            return;
        }

        // ACCOUNT INFO
        JSONObject jdicAccountInfo = JSONDataStruct.GetDataObject<JSONObject>(body, "ACCOUNT_INFO");
        // Account info comes from a nested object in this packet, unlike ACCOUNT_INFO, whose whole
        // body is that object.
        BaseManager<PublisherManager>.Instance.AccountInfo.Parse(jdicAccountInfo);

        // GAME SERVER INFORMATION
        BaseManager<NetworkManager>.Instance.GameServerIP = JSONDataStruct.GetDataString(body, "GAME_SERVER_IP");
        BaseManager<NetworkManager>.Instance.GameServerPort = JSONDataStruct.GetDataInt(body, "GAME_SERVER_PORT");
    }

    private void _DuplicatedLogin(JSONNode recvBody)
    {
        // The body is a login ID string. Only a match with the local player's ID leads to a
        // disconnect; notices about other IDs are ignored.
        string strLoginID = (string)recvBody;
        if(string.IsNullOrEmpty(strLoginID))
        {
            return;
        }

        // 본캐릭터가 중복 로그인시 접속 끊김
        if( strLoginID == BaseManager<PublisherManager>.Instance.GetPlayerID())
        {
            string _strTitle    = BaseManager<StringTable>.Instance.GetString(StringUtils.Append("STRING_NOTICE_TITLE"));
            string _strBody     = BaseManager<StringTable>.Instance.GetString(StringUtils.Append("STRING_DUPLICATE_CONNECTION"));

            BaseManager<UIManager>.Instance.ShowMessageBox_OK(_strTitle, _strBody, BaseManager<UIManager>.Instance, "OnOkButtonClick_ShutDownMessageBox", false);
            // Reconnecting is banned before the immediate disconnect, so the flag is already set
            // when the connections close.
            BaseManager<NetworkManager>.Instance.BAN_RECONNECT = true;

            BaseManager<NetworkManager>.Instance.DisconnectImmediateAll();
        }
    }

    /// <summary>
    /// 유실된 메시지 재전송
    /// </summary>
    /// <param name="recvBody"></param>
    private void _ResendPacket(JSONNode recvBody)
    {
        JSONObject body = recvBody as JSONObject;

        if (null == body || false == JSONDataStruct.ContainsKey(body, "PACKET_SEQUENCE")) {
            return;
        }

        // The sequence is read with AsInt and cast to uint, so a negative value wraps; for
        // example, -1 becomes 4294967295.
        uint seq = (uint)body["PACKET_SEQUENCE"].AsInt;
        eTCP_MessageType msgType = (eTCP_MessageType)JSONDataStruct.GetDataInt(body, "MESSAGE_TYPE");
        string msgData = JSONDataStruct.GetDataString(body, "MESSAGE_DATA");

        // Nothing is replayed when no game-server message handler exists.
        if (null != BaseManager<NetworkManager>.Instance.GAME_SERVER_MESSAGE) {
            BaseManager<NetworkManager>.Instance.GAME_SERVER_MESSAGE.ReceivedGameMessage(seq, msgType, msgData);
        }
    }


    /// <summary>
    /// 아레나 플레이어 정보
    /// </summary>
    /// <param name="recvBody"></param>
    private void _ArenaSelfInfoUpdate(JSONNode recvBody)
    {
        if (null == recvBody)
        {
            return;
        }

        JSONObject body = recvBody as JSONObject;
        if (null == body)
        {
            return;
        }

        // The player's own arena data is parsed in place.
        BaseManager<UserManager>.Instance.GetSelf().Arena_Instance.ArenaData.Parse(body);
    }

    /// <summary>
    /// 아레나 대전 상대 리스트
    /// </summary>
    /// <param name="recvBody"></param>
    private void _ArenaEnemySimpleListUpdate(JSONNode recvBody)
    {
        if (null == recvBody)
        {
            return;
        }

        JSONArray array = recvBody as JSONArray;
        if (null == array)
        {
            return;
        }

        // The enemy dictionary is emptied and refilled from this packet, and local ticks are then
        // stamped as its refresh time.
        BaseManager<UserManager>.Instance.GetSelf().Arena_Instance.ClearEnemyInfoDic();
        for (int i = 0; i < array.Count; i++)
        {
            JSONObject val = array[i] as JSONObject;
            if (null == val)
            {
                continue;
            }

            ArenaTeamInstance inst = ArenaTeamInstance.ParseToInstanceSimple(val);
            BaseManager<UserManager>.Instance.GetSelf().Arena_Instance.AddArenaEnemyInfo(inst);
        }

        //패킷 받은 시간 기록
        BaseManager<UIManager>.Instance.ArenaEnemyInfoRefreshTime = DateTime.Now.Ticks;
    }

    /// <summary>
    /// UnityNet펑션 호출 끝나는 시간.
    /// </summary>
    /// <param name="recvBody"></param>

    private void _ArenaEnemyListInitTimeUpdate(JSONNode recvBody)
    {
        if( null == recvBody ) {
            return;
        }

        // The value is a relative tick count. For example, 3000000000 (five minutes) sets the
        // change time to now plus five minutes. Zero or negative values keep the previous time.
        long time = recvBody.AsLong;

        if( 0 >= time ) {
            return;
        }

        BaseManager<UserManager>.Instance.GetSelf().Arena_Instance.ArenaListChangeTime = DateTime.Now.Ticks + time;
    }

    /// <summary>
    /// 아레나 대전 상대 정보 및 보상
    /// </summary>
    /// <param name="recvBody"></param>
    private void _ArenaEnemyDetailInfoUpdate(JSONNode recvBody)
    {
        if (null == recvBody)
        {
            return;
        }

        JSONObject body = recvBody as JSONObject;
        if (null == body)
        {
            return;
        }

        // The full parse is used, and a null result leaves the previous battle target in place.
        ArenaTeamInstance inst = ArenaTeamInstance.ParseToInstance(body);

        // 아레나 대전 타겟 저장.
        if (null == inst)
        {
            return;
        }

        BaseManager<UserManager>.Instance.GetSelf().Arena_Instance.SetBattleTarget(inst);
    }

    /// <summary>
    /// 아레나 대전 상대 정보
    /// </summary>
    /// <param name="recvBody"></param>
    private void _ArenaEnemySimpleUpdate(JSONNode recvBody)
    {
        if (null == recvBody)
        {
            return;
        }

        JSONObject body = recvBody as JSONObject;
        if (null == body)
        {
            return;
        }

        // Same target slot as the detail packet, filled with the simple parse.
        ArenaTeamInstance inst = ArenaTeamInstance.ParseToInstanceSimple(body);

        // 아레나 대전 타겟 저장.
        if (null == inst)
        {
            return;
        }

        BaseManager<UserManager>.Instance.GetSelf().Arena_Instance.SetBattleTarget(inst);
    }

    /// <summary>
    /// 아레나 대전 기록 리스트
    /// </summary>
    /// <param name="recvBody"></param>
    private void _ArenaHistoryListUpdate(JSONNode recvBody)
    {
        if (null == recvBody)
        {
            return;
        }

        JSONArray array = recvBody as JSONArray;
        if (null == array)
        {
            return;
        }

        // History is replaced wholesale, then stamped with a local refresh time.
        BaseManager<UserManager>.Instance.GetSelf().Arena_Instance.ClearHistoryInfoList();
        for (int i = 0; i < array.Count; i++)
        {
            JSONObject val = array[i].AsObject;
            if (null == val)
            {
                continue;
            }

            ArenaHistoryInstance inst = ArenaHistoryInstance.ParseToInstance(val);
            BaseManager<UserManager>.Instance.GetSelf().Arena_Instance.AddArenaHistoryInstance(inst);
        }

        //패킷 받은 시간 기록
        BaseManager<UIManager>.Instance.ArenaHistoryRefreshTime = DateTime.Now.Ticks;
    }

    private void _ArenaRankingUpdate(JSONNode recvBody)
    {
        if (null == recvBody)
        {
            return;
        }

        JSONArray array = recvBody as JSONArray;
        if (null == array)
        {
            return;
        }

        // The ranking list is replaced wholesale, then stamped with a local refresh time.
        BaseManager<UserManager>.Instance.GetSelf().Arena_Instance.ClearRankingList();
        for (int i = 0; i < array.Count; i++)
        {
            JSONObject val = array[i].AsObject;
            if (null == val)
            {
                continue;
            }

            ArenaTeamInstance inst = ArenaTeamInstance.ParseToInstanceSimple(val);
            BaseManager<UserManager>.Instance.GetSelf().Arena_Instance.AddArenaRankingInstance(inst);
        }

        //패킷 받은 시간 기록
        BaseManager<UIManager>.Instance.ArenaRankingRefreshTime = DateTime.Now.Ticks;
    }

    private void _ArenaSeasonRewardExistsUpdate(JSONNode recvBody)
    {
        if (null == recvBody)
        {
            return;
        }

        JSONObject body = recvBody as JSONObject;
        if (null == body)
        {
            return;
        }

        bool exists = JSONDataStruct.GetDataBool(body, "EXISTS");

        // Only the existence flag for a season reward is stored.
        BaseManager<UserManager>.Instance.GetSelf().Arena_Instance.ArenaData.SeasonRewardExists = exists;
    }

    private void _FirstLoginUpdate(JSONNode recvBody)
    {
        if (null == recvBody)
        {
            return;
        }

        JSONObject body = recvBody as JSONObject;
        if (null == body)
        {
            return;
        }

        if (true == JSONDataStruct.ContainsKey(body, "EXPIRED"))
        {
            JSONArray arrExpired = JSONDataStruct.GetDataObject(body, "EXPIRED").AsArray;
            for (int i = 0; i < arrExpired.Count; ++i)
            {
                // Template이 존재하는지 확인
                int nType = (int)arrExpired[i];
                // EXPIRED entries are integer reward types. Values not declared in
                // eLogInRewardType, and NONE, are skipped; the rest are removed from
                // Login_Instance.
                if (!Enum.IsDefined(typeof(eLogInRewardType), nType))
                {
                    continue;
                }

                eLogInRewardType eType = (eLogInRewardType)nType;
                if (eType == eLogInRewardType.NONE)
                {
                    continue;
                }

                //eType에 해당하는 정보를 제거한다
                BaseManager<UserManager>.Instance.GetSelf().Login_Instance.RemoveLogin(eType);
            }
        }

        if (true == JSONDataStruct.ContainsKey(body, "NOT_UPDATED"))
        {
            JSONArray arrNotUpdated = JSONDataStruct.GetDataObject(body, "NOT_UPDATED").AsArray;
            for (int i = 0; i < arrNotUpdated.Count; ++i)
            {
                LogInReward_Instance instance = new LogInReward_Instance();
                JSONObject jsonNotUpdated = arrNotUpdated[i].AsObject;
                // Entries that fail Parse or have no template are skipped.
                if (false == instance.Parse(jsonNotUpdated))
                {
                    continue;
                }

                if (null == instance.TEMPLATE)
                {
                    continue;
                }

                // CYCLE-type rewards also register their PERIOD_REWARD_INFO with
                // LoginRewardInfoGetter_Client under their reward type.
                if (instance.TEMPLATE.EXPIRE_TYPE == eLoginExpireType.CYCLE)
                {
                    string strPeriodRewardInfo = JSONDataStruct.GetDataString(jsonNotUpdated, "PERIOD_REWARD_INFO");
                    LoginRewardInfoGetter_Client.AddRewardInfo(instance.REWARD_TYPE, strPeriodRewardInfo);
                }

                //기존 데이터를 검색해서 파싱해 넣어준다.
                BaseManager<UserManager>.Instance.GetSelf().Login_Instance.AddLogin_FromData(instance);
            }
        }

        //업데이트된 내역
        if (true == JSONDataStruct.ContainsKey(body, "UPDATED"))
        {
            // UPDATED follows the NOT_UPDATED path but also queues each reward with
            // LogInRewardManager, so only entries in this section become pending rewards.
            JSONArray arrUpdated = JSONDataStruct.GetDataObject(body, "UPDATED").AsArray;
            for (int i = 0; i < arrUpdated.Count; ++i)
            {
                LogInReward_Instance instance = new LogInReward_Instance();
                JSONObject jsonUpdated = arrUpdated[i].AsObject;
                if( false == instance.Parse(jsonUpdated))
                {
                    continue;
                }

                if (null == instance.TEMPLATE)
                {
                    continue;
                }

                if (instance.TEMPLATE.EXPIRE_TYPE == eLoginExpireType.CYCLE)
                {
                    string strPeriodRewardInfo = JSONDataStruct.GetDataString(jsonUpdated, "PERIOD_REWARD_INFO");
                    LoginRewardInfoGetter_Client.AddRewardInfo(instance.REWARD_TYPE, strPeriodRewardInfo);
                }

                //기존 데이터를 검색해서 파싱해 넣어준다.
                BaseManager<UserManager>.Instance.GetSelf().Login_Instance.AddLogin_FromData(instance);
                //로그인보상 ui에 전달.
                BaseManager<LogInRewardManager>.Instance.AddPendingReward(instance);
            }
        }
    }

    private void _WorldBossSeasonInfoUpdate(JSONNode recvBody)
    {
        if (null == recvBody)
        {
            return;
        }

        JSONObject body = recvBody as JSONObject;
        if (null == body)
        {
            return;
        }

        // 집중토벌 시즌 스테이지 등급
        int nSeasonStageGrade = JSONDataStruct.GetDataInt(body, "STAGE_GRADE");
        // The current season grade, the remaining time and the previous grade are copied into
        // WorldBossManager.
        BaseManager<WorldBossManager>.Instance.SeasonStageGrade = nSeasonStageGrade;

        // Season Remaining Time
        long nRemainingTime = JSONDataStruct.GetDataLong(body, "REMAINING_TIME");
        BaseManager<WorldBossManager>.Instance.RemainingTime = nRemainingTime;

        int nPrevSeasonStageGrade = JSONDataStruct.GetDataInt(body, "PREV_STAGE_GRADE");
        BaseManager<WorldBossManager>.Instance.PrevSeasonStageGrade = nPrevSeasonStageGrade;
    }

    private void _WorldBossSelfInfoUpdate(JSONNode recvBody)
    {
        if (null == recvBody)
        {
            return;
        }

        JSONObject body = recvBody as JSONObject;
        if (null == body)
        {
            return;
        }

        int SeasonGrade = JSONDataStruct.GetDataInt(body, "SEASON_GRADE");
        int WorldBossEpisode = JSONDataStruct.GetDataInt(body, "EPISODE_ID");

        // SELF_INFO is a nested object that holds the record itself. The grade and episode above
        // only select which stored record to update.
        JSONObject jsonInfo = JSONDataStruct.GetDataObject<JSONObject>(recvBody, "SELF_INFO");

        WorldBossInstance inst = BaseManager<UserManager>.Instance.GetSelf().WorldBoss_Instance_Manager.GetWorldBossInstance(SeasonGrade, WorldBossEpisode);
        // An existing record for that grade and episode is re-parsed; otherwise a new instance is
        // parsed and appended to ListWorldBossData.
        if (inst == null)
        {
            inst = new WorldBossInstance();
            inst.Parse(jsonInfo);
            BaseManager<UserManager>.Instance.GetSelf().WorldBoss_Instance_Manager.ListWorldBossData.Add(inst);
        }
        else
        {
            BaseManager<UserManager>.Instance.GetSelf().WorldBoss_Instance_Manager.GetWorldBossInstance(SeasonGrade, WorldBossEpisode).Parse(jsonInfo);
        }
    }
    
    private void _SetExistWorldBossRankingReward( JSONNode recvBody ) {
        if( null == recvBody ) {
            return;
        }

        // The body is a bare boolean, not an object.
        bool bExistReward = recvBody.AsBool;

        BaseManager<WorldBossManager>.Instance.ExistRankingReward = bExistReward;
    }

    private void _WorldBossInfinity_New_Record_Update( JSONNode recvBody ) {
        if( null == recvBody ) {
            return;
        }

        bool IsRecord = recvBody.AsBool;

        // The infinity mode's new-record flag is stored as received.
        BaseManager<WorldBossManager>.Instance.NewRecord = IsRecord;
    }



    private void _Inventory_Slot_Change( JSONNode recvBody ) {

        if( null == recvBody ) {
            return;
        }

        JSONObject allOfResult = recvBody as JSONObject;

        // Keys are numeric category IDs and values the new counts. For example, {"3": 120} sets
        // category 3 to 120 when 3 is declared in eItemRestrictCategory.
        foreach( KeyValuePair<string, JSONNode> pair in allOfResult ) {

            int _restrictKey = -1;

            try {
                // Non-numeric keys make Convert.ToInt32 throw, and the catch skips them.
                _restrictKey = Convert.ToInt32( pair.Key );

            }
            catch( System.Exception ) {
                continue;
            }

            int _restrictValue = pair.Value.AsInt;

            // Numbers that are not declared in eItemRestrictCategory are skipped.
            if( false == System.Enum.IsDefined( typeof( eItemRestrictCategory ), _restrictKey ) ) {
                continue;
            }

            eItemRestrictCategory eRestrict = ( eItemRestrictCategory )_restrictKey;

            BaseManager<UserManager>.Instance.GetSelf().Item_Instance.SetRestrictCount( eRestrict, _restrictValue );
        }
    }

    /// <summary>
    /// 집중토벌 랭킹정보 전송
    /// </summary>
    /// <param name="recvBody"></param>
    private void _WorldBossRankingUpdate(JSONNode recvBody)
    {
        if (null == recvBody)
        {
            return;
        }

        JSONArray array = recvBody as JSONArray;
        if (null == array)
        {
            return;
        }

        // 집중토벌 랭킹정보 전송
        BaseManager<UserManager>.Instance.GetSelf().WorldBoss_Instance_Manager.ClearRankingList();

        // The cache key combines season grade and episode as grade*10+episode, for example grade 3
        // and episode 2 give 32. It comes from the last parsed entry and stays 0 for an empty
        // array.
        int _CorrectKey = 0;

        for (int i = 0; i < array.Count; i++)
        {
            JSONObject val = array[i].AsObject;
            if (null == val)
            {
                continue;
            }

            WorldBossInstance inst = WorldBossInstance.ParseToInstanceRepresent(val);

            BaseManager<UserManager>.Instance.GetSelf().WorldBoss_Instance_Manager.AddWorldBossRankingInstance(inst);
                
            _CorrectKey = inst.SeasonGrade * 10 + inst.WorldBossEpisode;

        }

        if (null != BaseManager<UserManager>.Instance.GetSelf().WorldBoss_Instance_Manager.DicRanklist)
        {
            // ListRanking is copied into a separate list for this key, so clearing ListRanking for
            // the next ranking packet leaves the cached copy intact. An existing cache entry is
            // cleared and refilled instead of replaced.
            if (false == BaseManager<UserManager>.Instance.GetSelf().WorldBoss_Instance_Manager.DicRanklist.ContainsKey(_CorrectKey))
            {
                List<WorldBossInstance> _List = new List<WorldBossInstance>();
                _List.AddRange(BaseManager<UserManager>.Instance.GetSelf().WorldBoss_Instance_Manager.ListRanking);

                BaseManager<UserManager>.Instance.GetSelf().WorldBoss_Instance_Manager.DicRanklist.Add(_CorrectKey, _List);
            }
            else
            {
                BaseManager<UserManager>.Instance.GetSelf().WorldBoss_Instance_Manager.DicRanklist[_CorrectKey].Clear();
                BaseManager<UserManager>.Instance.GetSelf().WorldBoss_Instance_Manager.DicRanklist[_CorrectKey].AddRange(BaseManager<UserManager>.Instance.GetSelf().WorldBoss_Instance_Manager.ListRanking);
            }
        }

        //패킷 받은 시간 기록
        BaseManager<WorldBossManager>.Instance.WorldBossTotalRankingRefreshTime = DateTime.Now.Ticks;
    }


    /// <summary>
    /// 집중토벌 친구 랭킹정보 전송
    /// </summary>
    /// <param name="recvBody"></param>
    private void _WorldBossFriendRankingUpdate(JSONNode recvBody)
    {
        if (null == recvBody)
        {            
            return;
        }

        JSONArray array = recvBody as JSONArray;
        if (null == array)
        {
            return;
        }

        // Friend ranking entries are appended without clearing first.
        for (int i = 0; i < array.Count; i++)
        {
            JSONObject val = array[i].AsObject;
            if (null == val)
            {
                continue;
            }

            WorldBossInstance inst = WorldBossInstance.ParseToInstance(val);
            BaseManager<UserManager>.Instance.GetSelf().WorldBoss_Instance_Manager.AddFriendWorldBossData(inst);            
        }

        //패킷 받은 시간 기록
        BaseManager<WorldBossManager>.Instance.WorldBossFriendRankingRefreshTime = DateTime.Now.Ticks;
    }

    /// <summary>
    /// 집중토벌 결과화면 HP 게이지 데이터매 프레임 마다 전송
    /// </summary>
    /// <param name="recvBody"></param>
    private void _WorldBossEndStateUpdate(JSONNode recvBody)
    {
        if (null == recvBody)
        {            
            return;
        }

        JSONObject body = recvBody as JSONObject;
        if (null == body)
        {
            return;
        }

        // UnPackDictionary fills the manager's WAVES, remaining boss HP ratio and sub-character HP
        // map. These are then copied to WorldBossManager, and WorldBossDayInitTime is stamped with
        // local ticks.
        BaseManager<UserManager>.Instance.GetSelf().WorldBoss_Instance_Manager.UnPackDictionary(body);

        
        BaseManager<WorldBossManager>.Instance.WorldBossEndStateWave = BaseManager<UserManager>.Instance.GetSelf().WorldBoss_Instance_Manager.WAVES;
        BaseManager<WorldBossManager>.Instance.WorldBossCurrentHPRatio = BaseManager<UserManager>.Instance.GetSelf().WorldBoss_Instance_Manager.REMAIN_BOSS_HP_PER;

        BaseManager<WorldBossManager>.Instance.WorldBossTotalSubCharacterHPState = BaseManager<UserManager>.Instance.GetSelf().WorldBoss_Instance_Manager.DIC_REMAIN_SUBCHARACTER_HP_PER;

        BaseManager<WorldBossManager>.Instance.WorldBossDayInitTime = DateTime.Now.Ticks;
    }

    /// <summary>
    /// 추천인 리스트
    /// </summary>
    /// <param name="recvBody"></param>
    private void _FriendRecommendList(JSONNode recvBody)
    {
        if (null == recvBody) {
            return;
        }

        JSONArray array = recvBody as JSONArray;
        if (null == array) {
            return;
        }

        // Recommendations are replaced wholesale by this packet.
        BaseManager<UserManager>.Instance.GetSelf().Friend_Instance.ClearRecommend();

        for (int i = 0; i < array.Count; i++) {
            JSONObject val = array[i].AsObject;
            if (null == val) {
                continue;
            }

            FriendInstanceData inst = FriendInstanceData.ParseToInstance(val);

            BaseManager<UserManager>.Instance.GetSelf().Friend_Instance.AddRecommend(inst);
        }
    }

    /// <summary>
    /// 친구 리스트
    /// </summary>
    /// <param name="recvBody"></param>
    private void _FriendListTemp(JSONNode recvBody)
    {
        if (null == recvBody) {
            return;
        }

        JSONArray array = recvBody as JSONArray;
        if (null == array) {
            return;
        }

        // A fresh list is built and assigned at the end, replacing the previous one. Entries that
        // fail ParseRepresent are left out.
        List<GameFriendInstance> tmpList = new List<GameFriendInstance>();

        for (int i = 0; i < array.Count; ++i) {
            JSONObject val = array[i].AsObject;

            if (null == val) {
                continue;
            }

            GameFriendInstance inst = new GameFriendInstance();

            if (false == inst.ParseRepresent(val)) {
                continue;
            }

            tmpList.Add(inst);
        }

        BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_tempListFriendInstance = tmpList;
    }

    private void _FriendDeleteListTemp(JSONNode recvBody)
    {
        if (null == recvBody) {
            return;
        }

        JSONArray array = recvBody as JSONArray;
        if (null == array) {
            return;
        }

        // Same rebuild as the friend list, stored as the deleted-friend list.
        List<GameFriendInstance> tmpList = new List<GameFriendInstance>();

        for (int i = 0; i < array.Count; ++i) {
            JSONObject val = array[i].AsObject;

            if (null == val) {
                continue;
            }

            GameFriendInstance inst = new GameFriendInstance();

            if (false == inst.ParseRepresent(val)) {
                continue;
            }

            tmpList.Add(inst);
        }

        BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_tempDeleteListFriendInstance = tmpList;
    }

	/// <summary>
	/// 닉네임 검색 결과
	/// </summary>
	/// <param name="recvBody"></param>
	private void _FriendInstanceTemp(JSONNode recvBody)
    {
        JSONObject obj = recvBody as JSONObject;
        if (null == obj) {
            return;
        }

        // A null parse result adds nothing.
        FriendInstanceData inst = FriendInstanceData.ParseToInstance(obj);
        if (null != inst) {
            BaseManager<UserManager>.Instance.GetSelf().Friend_Instance.AddSearchFriend(inst);
        }
    }

    /// <summary>
    /// 선물하기, 받기 현황 정보 업데이트
    /// </summary>
    /// <param name="recvBody"></param>
    private void _FriendGiftRewardProcess_All(JSONNode recvBody)
    {
        JSONObject obj = recvBody as JSONObject;
        if( null == obj ) {
            return;
        }

        // Both counts are overwritten from this packet.
        BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_FriendSendUserCount = JSONDataStruct.GetDataInt( obj, "SEND_USER_COUNT" );
        BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_FriendRewardCount = JSONDataStruct.GetDataInt( obj, "REWARD_COUNT" );
    }

    private void _FriendGiftRewardProcess(JSONNode recvBody) {
        // The body is a bare number, the updated reward count.
        BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_FriendRewardCount = recvBody.AsInt;
    }

    private void _EmergenceRaidDiscoveryUpdate(JSONNode recvBody) {
        JSONObject obj = recvBody as JSONObject;
        if (null == obj) {
            return;
        }

        int nEpisode    = JSONDataStruct.GetDataInt(obj, "EPISODE");
        int nStage      = JSONDataStruct.GetDataInt(obj, "STAGE");

        // The discovered stage is looked up with the fixed grade 500 and the received episode and
        // stage.
        StageBaseTemplateData template = BaseManager<StageTemplateManager>.Instance.GetStage(500, nEpisode, nStage);
        BaseManager<EmergenceRaid_Manager>.Instance.EmergenceRaid_Discovery_StageTemplate = template;
    }

    private void _EmergenceRaidInfoUpdate(JSONNode recvBody) {

        if (null == recvBody) {
            return;
        }

        JSONObject body = recvBody as JSONObject;
        EmergenceRaidInfo inst = EmergenceRaidInfo.ParseToInstance(body);

        if (null != inst) {            
            // Only existing entries with the same EmergenceID are replaced. An ID not in the list
            // is not added.
            for (int i = 0; i < BaseManager<EmergenceRaid_Manager>.Instance.ListEmergenceRaidInfo.Count; i++) {
                if (BaseManager<EmergenceRaid_Manager>.Instance.ListEmergenceRaidInfo[i].EmergenceID == inst.EmergenceID)
                {
                    BaseManager<EmergenceRaid_Manager>.Instance.ListEmergenceRaidInfo[i] = inst;                    
                }
            }            
        }
        // The event handler's Init runs even when parsing failed, so an open raid UI redraws from
        // the current list.
        if (null != UI_Emergence_Raid_EventHandler.Emergence_Raid_Eventhandler) {
            UI_Emergence_Raid_EventHandler.Emergence_Raid_Eventhandler.Init();
        }
    }

    private void _EmergenceRaidManyUpdate(JSONNode recvBody) {
        if (null == recvBody) {
            return;
        }

        JSONArray array = recvBody as JSONArray;

        // The list is rebuilt from scratch on each many-update, then the open UI is reinitialized.
        BaseManager<EmergenceRaid_Manager>.Instance.ListEmergenceRaidInfo.Clear();

        for (int i = 0; i < array.Count; i++) {
            JSONObject val = array[i] as JSONObject;
            if (null == val) {
                continue;
            }

            EmergenceRaidInfo inst = EmergenceRaidInfo.ParseToInstance(val);
            if (null != inst) {
                BaseManager<EmergenceRaid_Manager>.Instance.ListEmergenceRaidInfo.Add(inst);
            }
        }

        if (null != UI_Emergence_Raid_EventHandler.Emergence_Raid_Eventhandler) {
            UI_Emergence_Raid_EventHandler.Emergence_Raid_Eventhandler.Init();
        }
    }

    private void _EmergenceRaidRankingListUpdate(JSONNode recvBody) {
        if (null == recvBody) {
            return;
        }

        JSONObject body = recvBody as JSONObject;
        EmergenceRaidRankingInfo instRinfo = EmergenceRaidRankingInfo.ParseToInstance(body);

        // Ranking info and its refresh time live in two dictionaries keyed by EmergenceID and are
        // always updated together.
        if (false == BaseManager<EmergenceRaid_Manager>.Instance.DicEmergenceRaidRankingInfo.ContainsKey(instRinfo.EmergenceID))
        {
            BaseManager<EmergenceRaid_Manager>.Instance.DicEmergenceRaidRankingInfo.Add(instRinfo.EmergenceID, instRinfo);
            BaseManager<EmergenceRaid_Manager>.Instance.DicEmergenceRaidRankingListRefreshTime.Add(instRinfo.EmergenceID, DateTime.Now.Ticks);
        }
        else
        {
            BaseManager<EmergenceRaid_Manager>.Instance.DicEmergenceRaidRankingInfo[instRinfo.EmergenceID] = instRinfo;
            BaseManager<EmergenceRaid_Manager>.Instance.DicEmergenceRaidRankingListRefreshTime[instRinfo.EmergenceID] = DateTime.Now.Ticks;
        }        
    }

    private void _EmergenceRaidIDUpdate(JSONNode recvBody) {
        
        if (null == recvBody) {
            return;
        }

        string emergence_ID = (string)recvBody;

        if (string.IsNullOrEmpty(emergence_ID)) {
            return;
        }

        // An empty ID leaves the previous selection in place.
        BaseManager<EmergenceRaid_Manager>.Instance.SelectedEmergenceRaidID = emergence_ID;
    }

    private void _EmergenceRaidResultUpdate(JSONNode recvBody) {
        JSONObject body = recvBody as JSONObject;

        if (null == body) {
            return;
        }

        EmergenceRaidInfo inst = EmergenceRaidInfo.ParseToInstance(body);

        if (null != inst) {
            // The last played result replaces the previous one only when parsing succeeds.
            BaseManager<EmergenceRaid_Manager>.Instance.PlayedEmergenceRaidInfo = inst;
        }
    }

    /// <summary>
    /// 강화 옵션
    /// </summary>
    /// <param name="targetItemInstanceInfo"></param>
    /// <param name="dicGrow"></param>
    public static void UnpackGrowDic(ItemInstanceInfo targetItemInstanceInfo, JSONObject dicGrow)
    {
        // Public and static, so it can be called without an instance. It resets all growth values
        // and then reads a nested object: outer keys are eItemGrowType numbers, inner keys are
        // eGrowStatusType numbers with float values. For example, {"1":{"4":2.5}} sets status 4 of
        // grow type 1 to 2.5. Totals are recomputed at the end.
        if (null == targetItemInstanceInfo) {
            return;
        }

        targetItemInstanceInfo.InitAllGrow();

        foreach( KeyValuePair<string, JSONNode> growInst in dicGrow ) {

            eItemGrowType eGrowType = (eItemGrowType)Convert.ToInt32(growInst.Key);
            GrowTemplateData smallGrowType = targetItemInstanceInfo.GetGrowTypeData(eGrowType);
            JSONObject dicGroupUnit = growInst.Value as JSONObject;

            foreach( KeyValuePair<string, JSONNode> growValue in dicGroupUnit ) {

                eGrowStatusType statusType = (eGrowStatusType)Convert.ToInt32(growValue.Key);
                float fUnit = HavanaGlobal.GetFloat(growValue.Value);
                smallGrowType.SetValue(statusType, fUnit);
            }
        }

        targetItemInstanceInfo.RefreshTotalStat();
    }

    private void _TutorialState(JSONNode recvBody)
    {
        if( null == recvBody ) {
            return;
        }

        string strTutorialInfo = (string)recvBody;

        if( string.IsNullOrEmpty(strTutorialInfo) ) {
            return;
        }

        // Tutorial state is Base64 text. Malformed text makes Convert.FromBase64String throw
        // FormatException.
        byte[] bytes = Convert.FromBase64String(strTutorialInfo);

        BaseManager<UITutorialManager>.Instance.UpdateTutorialBitArray(bytes);
    }

    /// <summary>
    /// With bSum true, the new item is poured into entries of the same template up to
    /// Template.MaxCount. For example, with MaxCount 99, an existing 90 and a new 20, the existing
    /// entry becomes 99, the new count becomes 11, scanning continues, and if no later entry
    /// absorbs it the remaining 11 is appended. With bSum false, or with no matching entry, the
    /// item is appended as it is.
    /// </summary>
    private void _AddRewardItem(ref List<ItemInstanceInfo> listReward, ItemInstanceInfo newItemInfo, bool bSum = true)
    {
        if( null == listReward || null == newItemInfo || null == newItemInfo.Template ) {
            return;
        }

        if( true == bSum ) {
            for( int idx = 0; idx < listReward.Count; ++idx ) {
                ItemInstanceInfo compareInst = listReward[ idx ];

                if( compareInst.TemplateID == newItemInfo.TemplateID ) {
                    // Overflow case: the excess stays on newItemInfo and the loop moves on to the
                    // next entry.
                    if( compareInst.Count + newItemInfo.Count > compareInst.Template.MaxCount ) {
                        newItemInfo.Count = compareInst.Count + newItemInfo.Count - compareInst.Template.MaxCount;
                        compareInst.Count = compareInst.Template.MaxCount;

                        listReward[ idx ] = compareInst;
                    } else {
                        // Fits entirely: the count is added to the existing entry and the call
                        // ends without appending.
                        compareInst.Count += newItemInfo.Count;
                        listReward[ idx ] = compareInst;
                        return;
                    }
                }
            }

            listReward.Add(newItemInfo);
        } else {
            listReward.Add(newItemInfo);
        }
    }

	private void _Announce_TopMenu(JSONNode recvBody)
	{
        JSONObject body = recvBody as JSONObject;
        if (null == body) {
            return;
        }

        // Announcements of an undeclared eAnnounceType are ignored. The ARG_LIST array is passed
        // on as received.
        int nType = JSONDataStruct.GetDataInt(body, "TYPE");
        if(false == Enum.IsDefined(typeof(eAnnounceType), nType)) {
            return;
        }

        JSONArray aryArgList = JSONDataStruct.GetDataObject<JSONArray>(body, "ARG_LIST");
        UI_TopMenu_EventHandler.ReceiveAnnounceMsg((eAnnounceType)nType, aryArgList);
    }


    private void _Announce_CenterString( JSONNode recvBody ) {
        JSONObject body = recvBody as JSONObject;
        if( null == body ) {
            return;
        }

        string _centerString = JSONDataStruct.GetDataString( body, "C_M" );

        // The text under C_M is shown as a center announcement.
        BaseManager<UIManager>.Instance.ShowCenterAnnounceMsg( _centerString );
    }

    private void _Announce_SystemMsg(JSONNode recvBody)
    {
        JSONObject body = recvBody as JSONObject;
        if (null == body) {
            return;
        }

        string _strContent = JSONDataStruct.GetDataString(body, "CONTENT");

        // System messages are always shown in yellow.
        BaseManager<UIManager>.Instance.ShowSystemMessage(_strContent, Color.yellow);
    }

    private void _Chat_ChannelChange(JSONNode recvBody)
    {
        JSONObject body = recvBody as JSONObject;
        if (null == body) {
            return;
        }

        int nChannel = JSONDataStruct.GetDataInt(body, "CHANNEL");

        // The chat channel number is stored in a static field on the chat UI handler.
        UI_Chat_Total_EventHandler.CUR_CHANNEL = nChannel;
    }

    private void _Chat_ChannelMsg(JSONNode recvBody)
    {
        JSONObject body = recvBody as JSONObject;
        if (null == body) {
            return;
        }

        string sendUser     = JSONDataStruct.GetDataString(body, "SENDER");
        string strContent   = JSONDataStruct.GetDataString(body, "CONTENT");
    }

    private void _Chat_GuildMsg(JSONNode recvBody)
    {
        JSONObject body = recvBody as JSONObject;
        if (null == body) {
            return;
        }

        string sendUser     = JSONDataStruct.GetDataString(body, "SENDER");
        string strContent   = JSONDataStruct.GetDataString(body, "CONTENT");
    }

    private void _InAppPurchaseConfirmed(JSONNode recvBody)
    {
        JSONObject body = recvBody as JSONObject;
        if (null == body)
        {
            return;
        }

        string strProductKey = JSONDataStruct.GetDataString(body, "PRODUCT");
        // The product key is stored on PurchaseHelper before BuyProductID is called with the same
        // key.
        BaseManager<PurchaseHelper>.Instance.strReceivedPurchaseKey = strProductKey;
        BaseManager<PurchaseHelper>.Instance.BuyProductID( strProductKey );
    }

    private void _UpdateSecretShop(JSONNode recvBody)
    {
        JSONObject body = recvBody as JSONObject;
        // The whole body, cast to an object, is handed to ParseSecretShopData.
        BaseManager<UserManager>.Instance.GetSelf().Shop_Instance.ParseSecretShopData(body);
    }


    private void _HotTimeKeyUpdate(JSONNode recvBody)
    {
        JSONString body = recvBody as JSONString;

        // The body is expected to be a JSON string. The key is stored as received, and IsHotTime
        // is true exactly when that string is non-empty.
        BaseManager<HotTimeManager>.Instance.CurrentHotTimeKey = body;

        if ( string.IsNullOrEmpty(body) )
        {
            BaseManager<HotTimeManager>.Instance.IsHotTime = false;
        }
        else
        {
            BaseManager<HotTimeManager>.Instance.IsHotTime = true;
        }
    }

    private void _GuildRecommendUpdate(JSONNode recvBody)
    {
        JSONArray recvArray = recvBody.AsArray;

        // The body is converted with AsArray and handed to ClientGuildManager.
        BaseManager<ClientGuildManager>.Instance.SetRecommendGuildData(recvArray);
       
    }

    private void _GuildSearchResult(JSONNode recvBody)
    {
        if (recvBody == null)
        {
            return;
        }

        // The search result sits under APPLYING_GUILD_INFO. Without that key nothing changes.
        if (true == JSONDataStruct.ContainsKey(recvBody, "APPLYING_GUILD_INFO"))
        {
            JSONNode tmpNode = JSONDataStruct.GetDataObject(recvBody, "APPLYING_GUILD_INFO");
            if (tmpNode == null)
            {
                return;
            }
            JSONArray body = tmpNode.AsArray;           

            BaseManager<ClientGuildManager>.Instance.SetSearchGuildData(body);
        }
    }

    private void _GuildInfoUpdate(JSONNode recvBody)
    {        
        if (true == JSONDataStruct.ContainsKey(recvBody, "APPLYING_GUILD_INFO"))
        {
            JSONObject jsonut_guild_applying = JSONDataStruct.GetDataObject<JSONObject>(recvBody, "APPLYING_GUILD_INFO");
            // APPLYING_GUILD_INFO containing a RESET key clears the applying state. Without RESET,
            // its data updates that state.
            if (JSONDataStruct.ContainsKey(jsonut_guild_applying, "RESET"))
            {
				//가입된 길드가 없을 때에리스트 초기화,페이지 처리 초기화, 목록 정보 갱신
                BaseManager<ClientGuildManager>.Instance.ResetApplyingGuild();
            }
            else
            {
                BaseManager<ClientGuildManager>.Instance.UpdateApplyingGuildData(jsonut_guild_applying);
            }
        }

        if (true == JSONDataStruct.ContainsKey(recvBody, "GUILD_INFO"))
        {
            // Receiving GUILD_INFO also resets the applying state before the guild data is
            // applied.
            BaseManager<ClientGuildManager>.Instance.ResetApplyingGuild();
            JSONObject json_guild_info = JSONDataStruct.GetDataObject<JSONObject>(recvBody, "GUILD_INFO");
            BaseManager<ClientGuildManager>.Instance.UpdateGuildData(json_guild_info);
        }

        if (true == JSONDataStruct.ContainsKey(recvBody, "MY_MEMBER_INFO"))
        {
            JSONObject json_my_member = JSONDataStruct.GetDataObject<JSONObject>(recvBody, "MY_MEMBER_INFO");
            // The player's own member record is updated on its own.
            BaseManager<ClientGuildManager>.Instance.UpdateMyMemberData(json_my_member);
        }

		if (true == JSONDataStruct.ContainsKey(recvBody, "ATTENDANCE_EXP"))
		{
			long attendanceExp = JSONDataStruct.GetDataLong(recvBody, "ATTENDANCE_EXP");
			BaseManager<ClientGuildManager>.Instance.AttendanceGainedExp = attendanceExp;
		}
		else
		{
			// Attendance EXP falls back to 0 when the key is absent, so it reflects only this
			// packet.
			BaseManager<ClientGuildManager>.Instance.AttendanceGainedExp = 0;
		}

        if (true == JSONDataStruct.ContainsKey(recvBody, "DELETE_MEMBER_LIST"))
        {
            JSONObject json_guild_member_delete = JSONDataStruct.GetDataObject<JSONObject>(recvBody, "GUILD_MEMBER_DELETE");
        }

        if (true == JSONDataStruct.ContainsKey(recvBody, "GUILD_MEMBER_ADD"))
        {
            JSONObject json_guild_member_add = JSONDataStruct.GetDataObject<JSONObject>(recvBody, "GUILD_MEMBER_ADD");
        }
        
        if (true == JSONDataStruct.ContainsKey(recvBody, "DELETE_APPLICANT_LIST"))
        {
            JSONArray json_guild_apply_del = JSONDataStruct.GetDataObject<JSONArray>(recvBody, "DELETE_APPLICANT_LIST");
            // Applicants are removed before new ones are added within the same packet.
            BaseManager<ClientGuildManager>.Instance.DeleteGuildApplicants(json_guild_apply_del);
        }

        if (true == JSONDataStruct.ContainsKey(recvBody, "ADD_APPLICANT_LIST"))
        {
            JSONArray json_guild_apply_add = JSONDataStruct.GetDataObject<JSONArray>(recvBody, "ADD_APPLICANT_LIST");
            BaseManager<ClientGuildManager>.Instance.AddGuildApplicants(json_guild_apply_add);
        }

        // UpdateGuildFlag runs after every section has been applied.
        BaseManager<ClientGuildManager>.Instance.UpdateGuildFlag();
    }

    private void _KakaoInviteUpdate(JSONNode recvBody)
    {
    }

    private void _UpdateMarKetReviewState(JSONNode recvBody)
    {
        JSONObject body = recvBody as JSONObject;
        if (null == body)
        {
            return;
        }

        // The body is parsed into the current market review data object.
        BaseManager<MarketReviewManager>.Instance.GetCurrentMarketReviewData().Parse(body);
    }

    private void _SaveMarketReviewVisit(JSONNode recvBody)
    {
        if (null == recvBody)
        {
            return;
        }

        bool visited = recvBody.AsBool;

        // The body is a bare boolean marking the review popup as visited.
        BaseManager<MarketReviewManager>.Instance.IsVisitReviewPopup = visited;
    }

    private void _EmergenceInstanceUpdate(JSONNode recvBody)
    {
        JSONObject body = recvBody as JSONObject;
        if (null == body)
        {
            return;
        }
        // The player's own emergence raid instance is replaced by the parse result.
        BaseManager<EmergenceRaid_Manager>.Instance.m_selfEmergenceInstance = EmergenceRaidInstance.ParseToInstance(body);
    }

    private void _ChatServerInfo(JSONNode recvBody)
    {
        JSONObject body = recvBody as JSONObject;
        if (null == body)
        {
            return;
        }

        string serverIP = JSONDataStruct.GetDataString(body, "IP");
        int port = JSONDataStruct.GetDataInt(body, "PORT");

        // The chat connector is initialised with the received IP and port.
        BaseManager<NetworkManager>.Instance.CHAT_SERVER_CONNECTOR.Init(serverIP, port);
    }

    private void _GameEventInstance(JSONNode recvBody)
    {
        JSONObject body = recvBody as JSONObject;
        if (body == null) return;

        foreach (var e_type in Enum.GetValues(typeof(GameEventType)))
        {
            // Every GameEventType member name is tried as a key. Each object in its array is
            // parsed into a new GameEventInstance and passed to UpdateGameEvent.
            JSONArray array = JSONDataStruct.GetDataObject<JSONArray>(body, e_type.ToString());
            if (array == null || array.Count == 0) continue;

            foreach( var pair in array)
            {
                JSONObject val = pair as JSONObject;
                GameEventInstance val_inst = new GameEventInstance();
                val_inst.Parse(val);


                BaseManager<UserManager>.Instance.GetSelf().GameEvent_Instance_manager.UpdateGameEvent(val_inst);
            }

        }
    }

    private void _BillingInstance(JSONNode recvBody)
    {
        JSONObject body = recvBody as JSONObject;
        if (body == null) return;

        // A missing BILL_LIST adds nothing. Every entry is parsed into a new BillingInstance and
        // appended.
        JSONArray array = JSONDataStruct.GetDataObject<JSONArray>(body, "BILL_LIST");

        if (array == null) return;

        foreach (var pair in array)
        {
            JSONObject val = pair as JSONObject;
            BillingInstance val_inst = new BillingInstance();
            val_inst.Parse(val);
            BaseManager<UserManager>.Instance.GetSelf().Billing_Instance_manager.AddBillInstance(val_inst);
        }
    }

    private void _ChangeBoosterUpdate(JSONNode recvBody)
    {
        JSONArray arrUpdate;
        JSONArray arrDelete;

        // Booster updates use the array form of the update/delete split.
        _ParseData( recvBody, out arrUpdate, out arrDelete );

        if( null != arrUpdate ) {
            for( int i = 0; i < arrUpdate.Count; ++i ) {
                _UpdateBoosterItem( arrUpdate[ i ] );
            }
        }

        if( null != arrDelete ) {
            for( int i = 0; i < arrDelete.Count; ++i ) {
                BaseManager<UserManager>.Instance.GetSelf().Booster_Instance_manager.RemoveBooster( ( string )arrDelete[ i ] );
            }

            // CompleteDeletedBoosters runs only when the packet had deletions.
            BaseManager<UserManager>.Instance.GetSelf().Booster_Instance_manager.CompleteDeletedBoosters();
        }

        // The goods display is refreshed for every booster packet.
        BaseManager<UIManager>.Instance.RefreshGoods();
    }

    /// <summary>
    /// Boosters are keyed by BOOST_TYPE. An existing booster of that type is re-parsed; otherwise
    /// one is created from TEMPLATE_ID. AddBooster is called in both cases, and a missing
    /// BOOST_TYPE returns null without changes.
    /// </summary>
    private BoosterInstanceData _UpdateBoosterItem( System.Object objectDic ) {
        JSONObject dicItem = objectDic as JSONObject;
        if( null == dicItem ) {
            return null;
        }

        string _strTemplateID = JSONDataStruct.GetDataString( dicItem, "TEMPLATE_ID" );
        string _strBoostType = JSONDataStruct.GetDataString( dicItem, "BOOST_TYPE" );

        if( string.IsNullOrEmpty( _strBoostType ) == false ) {

            BoosterInstanceData findBoosterInst = BaseManager<UserManager>.Instance.GetSelf().Booster_Instance_manager.GetBoosterInstanceData( _strBoostType );

            if( null == findBoosterInst ) {
                findBoosterInst = BaseManager<BoosterManager>.Instance.CreateBoosterITem( _strTemplateID );
            }

            if( null != findBoosterInst ) {
                findBoosterInst.Parse( dicItem );
            }

            BaseManager<UserManager>.Instance.GetSelf().Booster_Instance_manager.AddBooster( findBoosterInst );

            return findBoosterInst;
        }

        return null;
    }
}
