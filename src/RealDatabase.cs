using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Linq;

using SimpleJSON;


#if NOT_USE_NETWORK
#else
using uLink;
#endif

[System.Serializable]
public class RealDatabase : VirtualDatabase
{
    private StringBuilder m_stringBuilder;
    private const int m_nCommunityDBIndex = 100;
    private int BucketCnt;

    Dictionary<long, eTCP_MessageType> m_bulkSendTypeDic = new Dictionary<long, eTCP_MessageType>();


    Dictionary<int, RealDatabaseLoader> m_databaseLoaderDic = new Dictionary<int, RealDatabaseLoader>();

    private int m_databaseIndex = -1;

    private ServerUserInfo Owner { get; set; }

    public int DatabaseIndex
    {
        get
        {
            if(m_databaseIndex == -1)
                m_databaseIndex = BaseManager<GameDatabaseManager>.Instance.GetPlayerDBIndex(User_Instance.PLAYER_ID);
            return m_databaseIndex;
        }
    }

    public bool IsDestroyReserved
    {
        get { return IsInvoking("_Destroy"); }
    }

    public bool IsLoading { get; private set; }
    public bool IsLoadCompleted { get; private set; }

    public void AddDatabaseLoader(int index, RealDatabaseLoader loader)
    {
        m_databaseLoaderDic.Add(index, loader);
    }

    public void SetInitDatas(JSONArray arrEmblemData, JSONArray arrCharacterNode, JSONArray arrItemNode)
    {
        m_CharacterArrayData = arrCharacterNode;
        m_ItemData = arrItemNode;
        m_EmblemData = arrEmblemData;
    }

    public void SetOwner(ServerUserInfo owner)
    {
        Owner = owner;
    }

    public ServerUserInfo GetOwner()
    {
        return Owner;
    }

    void OnDestroy()
    {
        Owner = null;

        if (null != m_databaseLoaderDic)
        {
            m_databaseLoaderDic.Clear();
            m_databaseLoaderDic = null;
        }

        if(null != m_bulkSendTypeDic)
        {
            m_bulkSendTypeDic.Clear();
            m_bulkSendTypeDic = null;
        }
           
        if (null != m_ShopInstance)
        {
            m_ShopInstance.ClearData();
            m_ShopInstance = null;
        }
        if (null != m_CharacterInstance)
        {
            m_CharacterInstance.ClearData();
            m_CharacterInstance = null;
        }
        if (null != m_ItemInstance)
        {
            m_ItemInstance.ClearData();
            m_ItemInstance = null;
        }
        if (null != m_swapCharacterDataInfo)
        {
            m_swapCharacterDataInfo.ClearData();
            m_swapCharacterDataInfo = null;
        }
        if (null != m_stageInfo)
        {
            m_stageInfo.ClearData();
            m_stageInfo = null;
        }
        if (null != m_SpecializeInstance)
        {
            m_SpecializeInstance.ClearData();
            m_SpecializeInstance = null;
        }
        if (null != m_SkillInstanceDataInfo)
        {
            m_SkillInstanceDataInfo.ClearData();
            m_SkillInstanceDataInfo = null;
        }
        if (null != m_SkillInstanceDataInfo)
        {
            m_SkillInstanceDataInfo.ClearData();
            m_SkillInstanceDataInfo = null;
        }
        if (null != m_SkillTreeInstanceManager)
        {
            m_SkillTreeInstanceManager.ClearData();
            m_SkillTreeInstanceManager = null;
        }
        if (null != m_UserInfoInstance)
        {
            m_UserInfoInstance.ClearData();
            m_UserInfoInstance = null;
        }

        if(m_postBoxInstance != null)
        {
            m_postBoxInstance.ClearData();
            m_postBoxInstance = null;
        }

        if (null != m_missionInstance)
        {
            m_missionInstance.ClearData();
            m_missionInstance = null;
        }

        if (null != m_logInRewardInstanceManager)
        {
            m_logInRewardInstanceManager.ClearData();
            m_logInRewardInstanceManager = null;
        }

        if (null != m_arenaInstanceManager)
        {
            m_arenaInstanceManager.ClearData();
            m_arenaInstanceManager = null;
        }

        if (null != m_worldBossInstanceManager)
        {
            m_worldBossInstanceManager.ClearData();
            m_worldBossInstanceManager = null;
        }

        if (null != m_worldBossInstanceInfoManager)
        {
            m_worldBossInstanceInfoManager.ClearData();
            m_worldBossInstanceInfoManager = null;
        }

        if (null != m_RepresentInfoInstance)
        {
            m_RepresentInfoInstance.ClearData();
            m_RepresentInfoInstance = null;
        }

        if (null != m_emergenceRaidInstance)
        {
            m_emergenceRaidInstance.ClearData();
            m_emergenceRaidInstance = null;
        }

        if (null != m_DisposableItemRewardInstance)
        {
            m_DisposableItemRewardInstance.ClearData();
            m_DisposableItemRewardInstance = null;
        }

        if (m_operateManager != null)
        {
            m_operateManager.ClearData();
            m_operateManager = null;
        }

        if (null != Booster_Manager)
        {
            Booster_Manager.ClearData();
            m_BoosterManager = null;
        }

        m_stringBuilder = null;

    }

    public override void InitData()
    {
        m_ShopInstance = new ShopInstance();
        m_CharacterInstance = new CharacterInstance();
        m_ItemInstance = new ItemInstance();
        m_swapCharacterDataInfo = new SwapCharacterDataInfo();
        m_stageInfo = new StageInfo();
        m_SpecializeInstance = new SkillSpecializeInstance();
        m_SkillInstanceDataInfo = new SkillInstanceDataInfo();
        m_SkillTreeInstanceManager = new SkillTreeInstanceManager();
        m_UserInfoInstance = new UserInfoInstance();
        m_postBoxInstance = new PostBoxInstance();
        m_missionInstance = new MissionInstance();
        m_logInRewardInstanceManager = new LoginReward_InstanceManager();
        m_arenaInstanceManager = new ArenaInstanceManager();
        m_arenaInstanceManager.Init(this);
        m_worldBossInstanceManager = new WorldBossInstanceManager();
        m_worldBossInstanceManager.Init(this);
        m_worldBossInstanceInfoManager = new WorldBossInstanceInfoManager();
        m_RepresentInfoInstance = new RepresentInstance();
        m_emergenceRaidInstance = new EmergenceRaidInstance();
        m_DisposableItemRewardInstance = new DisposableItemRewardInstance();
        m_operateManager = new OperateManager();
        m_BoosterManager = new BoosterInstance();
        m_GameEventInstanceManager = new GameEventInstanceManager();
        m_BillingInstanceManager = new BillingInstanceManager();

        m_stringBuilder = new StringBuilder();
    }

    public override void Save()
    {
        BucketCnt = 0;
        if (null != m_stringBuilder)
        {
            string bulkData = GetSaveString();
            if (string.IsNullOrEmpty(bulkData) == false)
            {
                GameDBBucket newBucket = BaseManager<GameDatabaseManager>.Instance.SendBulkData(bulkData, DatabaseIndex, null);
                if (null != Owner)
                {
                    if (m_bulkSendTypeDic.ContainsKey(newBucket.BucketID))
                        m_bulkSendTypeDic[newBucket.BucketID] = CurrentProcessMessageType;
                    else
                        m_bulkSendTypeDic.Add(newBucket.BucketID, CurrentProcessMessageType);
                }
                   
            }
        }
        else
            base.Save();
    }

    public string GetSaveString()
    {
        BucketCnt = 0;
        base.Save();

        if(null != m_stringBuilder && m_stringBuilder.Length > 0)
        {
            string saveString = m_stringBuilder.ToString();
            m_stringBuilder.Length = 0;
            return saveString;
        }

        return string.Empty;
    }

    void OnRecvBulkComplete(GameDBBucket bucket)
    {
        if(null == bucket || bucket.Direction != eGameDBQueryDirection.Bulk)
            return;

        if(null == Owner || m_bulkSendTypeDic.ContainsKey(bucket.BucketID) == false)
            return;

        JSONObject sendData = JSONDataStruct.MakeDictionary();
        JSONObject subSendData = JSONDataStruct.MakeDictionary();
        long bucketID = bucket.BucketID;
        eTCP_MessageType sendType = m_bulkSendTypeDic[bucketID];
        m_bulkSendTypeDic.Remove(bucketID);
        bucket.ReleaseBucketID();

        subSendData.Add("MESSAGE_TYPE", sendType.ToString("F"));
        eDBErrorCode errorCode;
        bucket.TryGetError(out errorCode);
        subSendData.Add("RESULT",
                        (errorCode == eDBErrorCode.Rollback) ? false : true);

        sendData.Add(ePacket_BodyType_Server.DB_SAVE_RESULT.ToString("F"), subSendData);

        Owner.SendMessage(0, eTCP_MessageType.DB_SAVE_COMPLETE, sendData.ToString());
    }

    public void Create(string strPlayerID, string strNickName)
    {
        m_UserInfoInstance.PLAYER_ID = strPlayerID;
        m_UserInfoInstance.VIEW_NICKNAME = strNickName;

        Item_Instance.InitRestrictCount();

        InitUpdate(m_CharacterArrayData, m_ItemData, m_EmblemData);


        IsLoadCompleted = true;
    }

    public void ReserveDestroy(float destroyDelay)
    {
        Invoke("_Destroy", destroyDelay);
    }

    private void _Destroy()
    {
        BaseManager<ServerUserManager>.Instance.RemoveUser(Owner.PEER, 0);
    }

    public void CancelDestroy()
    {
        if (IsDestroyReserved)
            CancelInvoke("_Destroy");
    }

    IEnumerator _LoadArenaInstanceManager(GameDBBucket requestArenaInstanceManager)
    {
        if(null == requestArenaInstanceManager)
            yield break;

        yield return requestArenaInstanceManager;

        string strData = string.Empty;

        if(requestArenaInstanceManager.TryGetValue(0, out strData) == false)
            yield break;

        JSONObject dicData = BaseInstanceManager.ParseManagerData(strData) as JSONObject;
        if (null == dicData)
            yield break;

        string arenaUUID = JSONDataStruct.GetDataString(dicData, "UUID");
        if (string.IsNullOrEmpty(arenaUUID))
            yield break;

        Arena_Instance_Manager.ArenaData.UUID = arenaUUID;

        BaseManager<ArenaRanking>.Instance.AddArenaInstanceManager(arenaUUID, Arena_Instance_Manager);

        if (BaseManager<ArenaRanking>.Instance.SendCreateArenaInstance(arenaUUID, User_Instance.NICKNAME, string.Empty, null) == false)
            yield break;

        Arena_Instance_Manager.ApplyDefenceTeam();

        long enemyListInitTime = JSONDataStruct.GetDataLong(dicData, "ENEMY_LIST_INIT_TIME");
        if (ArenaInstanceManager.RequireChangeEnemyList(enemyListInitTime) == false)
        {
            JSONArray arrEnemyList = JSONDataStruct.GetDataObject<JSONArray>(dicData, "ENEMY_LIST");
            if (null != arrEnemyList)
            {
                Arena_Instance_Manager.EnemyListInitTime = enemyListInitTime;

                for (int i = 0; i < arrEnemyList.Count; ++i)
                {                    
                    JSONObject dicEnemyInfo = arrEnemyList[i] as JSONObject;
                    if (null == dicEnemyInfo)
                        continue;
                    string strEnemyUUID = JSONDataStruct.GetDataString(dicEnemyInfo, "ENEMY_UUID");
                    string strBattleResult = JSONDataStruct.GetDataString(dicEnemyInfo, "BATTLE_RESULT");
                    eArenaBattleResult arenaBattleResult = eArenaBattleResult.NONE;
                    try
                    {
                        arenaBattleResult = (eArenaBattleResult)Enum.Parse(typeof(eArenaBattleResult), strBattleResult);
                    }
                    catch (Exception)
                    {
                        // 타자가 다를 수 있으니 배틀 결과 기준으로 삽입하도록 예외처리
                        continue;
                    }                    

                    if (string.IsNullOrEmpty(strEnemyUUID))
                        continue;

                    ArenaTeamInstance arenaInstance = new ArenaTeamInstance();
                    arenaInstance.ArenaInfo.UUID = strEnemyUUID;
                    arenaInstance.BattleResult = arenaBattleResult;
                    Arena_Instance_Manager.AddArenaEnemyInfo(arenaInstance);                    
                }
                Arena_Instance_Manager.RefreshEnemyList(true);
            }
        }

        Arena_Instance_Manager.CHANGE_DATA = false;
    }

    public override IEnumerator Load(string strPlayerID, string strNickName, Action completeFunction)
    {
        IsLoading = true;


        User_Instance.PLAYER_ID = strPlayerID;
        User_Instance.VIEW_NICKNAME = strNickName;

        AccountInfoData accountInfo = null;
        if (BaseManager<GameDatabaseManager>.Instance.TryGetAccountInfo(strPlayerID, out accountInfo))
        {
            AccountInfo = accountInfo;
        }

        RealDatabaseLoader loader = m_databaseLoaderDic[0];

        if (accountInfo.ReloadDB)
        {
            JSONObject sendData = JSONDataStruct.MakeDictionary();
            JSONObject subSendData = JSONDataStruct.MakeDictionary();
            subSendData.Add("PACKET_RESULT", 10000);
            sendData.Add(ePacket_BodyType_Server.RESULT.ToString("F"), subSendData);

            NetworkPlayer peer;
            if (BaseManager<ServerUserManager>.Instance.GetUserPeerByPlayerId(strPlayerID, out peer))
            {
                Server_GameManager.Instance.SendGameMessage(peer, 0, eTCP_MessageType.ECHO, sendData.ToString());
            }
            yield break;
        }


        GameDBBucket userDataBucket = loader.GetData(DatabaseIndex, eDataBucketType.UserInfo, strPlayerID, string.Empty, eRedisStoreType.String);
        yield return userDataBucket;
        eDBErrorCode errorCode = eDBErrorCode.Unknown;
        bool bHasErrorCode = userDataBucket.TryGetError(out errorCode);
       
        if (bHasErrorCode)
        {
        	Create(strPlayerID, strNickName);
            IsLoading = false;

            if (null != completeFunction)
                completeFunction();
            yield break;
        }
        else
        {
            // user info setting
            bool bHasUserInfo = false;
            string strUserInfo = string.Empty;
            
            if (userDataBucket.IsResponsed)
            {
                bHasUserInfo = userDataBucket.TryGetValue(0, out strUserInfo);
            }

            if (false == bHasUserInfo)
                yield break;

			m_UserInfoInstance.Parse(strUserInfo);

            // 예전 유저에게 모든 표장 지급
            if (m_UserInfoInstance.HAVE_EMBLEM_ICON_LIST.Count == 0 && m_EmblemData != null)
            {
                foreach (JSONNode itemNode in m_EmblemData)
                {
                    int iTemplateId =  itemNode["EMBLEM_TEMPLATE"].AsInt;

                    User_Instance.AchieveEmblemIcon(iTemplateId);
                }
            }

            yield return BaseManager<RepresentInfoManager>.Instance.GetRepresentInfo(strPlayerID, RepresentInfo_Instance);
        }

        GameDBBucket requestItemManager = loader.GetManager(DatabaseIndex, eInstanceManagerType.ITEM, m_UserInfoInstance.UUID, eRedisStoreType.String);
    

        GameDBBucket requestMissionManager = loader.GetManager(DatabaseIndex, eInstanceManagerType.MISSION, m_UserInfoInstance.UUID, eRedisStoreType.String);
      
        GameDBBucket requestShopManager = loader.GetManager(DatabaseIndex, eInstanceManagerType.SHOP, m_UserInfoInstance.UUID, eRedisStoreType.String);    

        GameDBBucket requestSkillTreeManager = loader.GetManager(DatabaseIndex, eInstanceManagerType.CHARACTER_SKILL_TREE, m_UserInfoInstance.UUID, eRedisStoreType.String);

        GameDBBucket requestArenaInstanceManager = loader.GetManager(DatabaseIndex, eInstanceManagerType.ARENA, m_UserInfoInstance.UUID, eRedisStoreType.String);

        GameDBBucket requestWorldBossManager = loader.GetManager(DatabaseIndex, eInstanceManagerType.WORLD_BOSS, m_UserInfoInstance.UUID, eRedisStoreType.String);

        Coroutine requestItemResult = loader.LoadItemManager(requestItemManager);

        Coroutine requestStageResult = loader.LoadStageManager(null);

        yield return requestItemResult;

        yield return requestStageResult;

        Coroutine requestCharacterSkillResult = loader.LoadCharacterSkillManager(null);

        Coroutine requestCharacterManager = loader.LoadCharacterManager(null);

        Coroutine requestPostManager = loader.LoadPostManager(null);

        Coroutine requestCampManager = loader.LoadCampManager(null);

        // 상점 관리자
        Coroutine requestShopInfo = loader.LoadShopManager(requestShopManager);

        // 스킬 트리 확장 관리자
        Coroutine requestSkillTreeInfo = loader.LoadSkillTreeManager(requestSkillTreeManager);

        // Login reward manager
        Coroutine requestLoginReward = loader.LoadLoginRewardManager(null);

        // 미션
        Coroutine requestMissionResult = loader.LoadMissionManager(requestMissionManager);

        // Booster
        Coroutine requestBoosterResult = loader.LoadBoostManager(null);

        // 일시적인 보상 아이템
        Coroutine requestDisposableItemReward = loader.LoadDisposableManager(null);

        // game_event manager
        Coroutine requestLoadGameEvent = loader.LoadGameEventManager(null);

        // Billing
        Coroutine requestLoadBilling = loader.LoadBillingManager(null);

        // World boss
        Coroutine requestWorldBossResult = loader.LoadWorldBossInstance(requestWorldBossManager);
        Coroutine requestWorldBossInfoResult = loader.LoadWorldBossInstanceInfoManager(null);

        // Emergence raid
        Coroutine requestEmergenceRaidResult = loader.LoadEmergenceRaidInstance(null);

        // Operate
        Coroutine requestOperateResult = loader.LoadOperateManager(null);

        yield return requestCharacterManager;
        yield return requestCharacterSkillResult;
        yield return requestPostManager;
        yield return requestCampManager;

        // 스테이지 정보 
        yield return requestStageResult;

        // 미션 정보
        yield return requestMissionResult;

        // 상점 정보 처리
        yield return requestShopInfo;

        // 스킬 트리 확장 정보 처리
        yield return requestSkillTreeInfo;

        // login 보상
        yield return requestLoginReward;

        yield return requestBoosterResult;

        yield return requestLoadGameEvent;

        yield return requestWorldBossResult;
        yield return requestWorldBossInfoResult;
        yield return requestEmergenceRaidResult;
        yield return requestOperateResult;

        yield return StartCoroutine(_LoadArenaInstanceManager(requestArenaInstanceManager));

        RepresentFresh = true;

        // 유저 관련 정리
        IsLoadCompleted = true;
        IsLoading = false;

        if (null != completeFunction)
            completeFunction();
    }

    public override void CheckTimeRelatedInstances()
    {
        base.CheckTimeRelatedInstances();
    }

    public override void SaveUserInfo()
    {
        if (m_UserInfoInstance.FreshData)
        {
            BaseManager<GameDatabaseManager>.Instance.SetUser(DatabaseIndex, m_UserInfoInstance, m_stringBuilder);
            m_UserInfoInstance.FreshData = false;
            ++BucketCnt;

        }
    }

    public override void SaveRepresentInfo()
    {
        if (!RepresentFresh)
            return;
        
        if ( null == RepresentInfo_Instance )
            m_RepresentInfoInstance = new RepresentInstance();
        RepresentInfo_Instance.ApplySelfInfo(User_Instance);
        RepresentInfo_Instance.ApplyMainCharacters(Character_Instance.GetMainCharacterList(true));

        if (RepresentInfo_Instance.DicMainCharacterLevel.Count == 0)
        {
            RepresentInfo_Instance.FreshData = false;
            return;
        }

        if (m_RepresentInfoInstance.FreshData)
        {
            BaseManager<GameDatabaseManager>.Instance.SetRepresentInfo(RepresentInfo_Instance);
            RepresentInfo_Instance.FreshData = false;
            ++BucketCnt;
        }

        RepresentFresh = false;
    }

    public override void SaveSwapCharacter()
    {
        CampDataInfo swapCharacterInfo = null;

        List<CampDataInfo> deleteList = new List<CampDataInfo>();

        for (int i = 0; i < m_swapCharacterDataInfo.LIST_CAMP_INFO.Count; i++)
        {
            swapCharacterInfo = m_swapCharacterDataInfo.LIST_CAMP_INFO[i];


            if (false == swapCharacterInfo.IsEmpty())
            {
                if (swapCharacterInfo.FreshData)
                {
                    BaseManager<GameDatabaseManager>.Instance.SetData(DatabaseIndex, eDataBucketType.Camp, USER_UUID, swapCharacterInfo, eRedisStoreType.String, m_stringBuilder);
                    swapCharacterInfo.FreshData = false;
                    ++BucketCnt;

                }
            }
            else
            {
                // DatabaseBucket이 끝난 후 처리
                deleteList.Add(m_swapCharacterDataInfo.LIST_CAMP_INFO[i]);
            }
        }

        List<string> deleteKeyArray = m_swapCharacterDataInfo.DBDeleteDataToArray().ToList();

        for (int i = 0; i < deleteKeyArray.Count; i++)
        {
            BaseManager<GameDatabaseManager>.Instance.DeleteData(DatabaseIndex, eDataBucketType.Camp, USER_UUID, deleteKeyArray[i], eRedisStoreType.String, m_stringBuilder);
        }

        m_swapCharacterDataInfo.CompleteDBDelivery();

        // DatabaseBucket이 끝난 후 처리
        for (int i = 0; i < deleteList.Count; i++)
        {
            m_swapCharacterDataInfo.LIST_CAMP_INFO.Remove(deleteList[i]);
        }

        
    }

    public override void SaveShop()
    {
        ShopInstanceData curShopInstanceData = null;

        Array arrPageType = Enum.GetValues(typeof(eShopPageType));
        foreach (var pageType in arrPageType)
        {
            string key = ((eShopPageType)pageType).ToString("F");


            List<ShopInstanceData> arrInstanceData = m_ShopInstance.GetListShopInstanceData(key);
            if (null == arrInstanceData || arrInstanceData.Count == 0)
                continue;

            for (int i = 0; i < arrInstanceData.Count; i++)
            {
                curShopInstanceData = arrInstanceData[i];
                if (curShopInstanceData == null)
                    continue;

                if (curShopInstanceData.FreshData)
                {
                    BaseManager<GameDatabaseManager>.Instance.SetData(DatabaseIndex, eDataBucketType.Shop, USER_UUID, curShopInstanceData, eRedisStoreType.String, m_stringBuilder);
                    curShopInstanceData.FreshData = false;
                    ++BucketCnt;
                }             
            }
        }

        if (m_ShopInstance.CHANGE_DATA)
            ++BucketCnt;

        BaseManager<GameDatabaseManager>.Instance.SetManager(DatabaseIndex, USER_UUID, m_ShopInstance, eRedisStoreType.String, m_stringBuilder);
    }


    public override void SaveCharacterInstance()
    {
        CharacterInstanceData characterInstanceData = null;
        for (int i = 0; i < m_CharacterInstance.CharacterData.Count; i++)
        {
            characterInstanceData = m_CharacterInstance.CharacterData[i];
            if (characterInstanceData.FreshData)
            {
                BaseManager<GameDatabaseManager>.Instance.SetData(DatabaseIndex, eDataBucketType.Character, USER_UUID, characterInstanceData, eRedisStoreType.String, m_stringBuilder);

                characterInstanceData.FreshData = false;
                ++BucketCnt;

                List<ItemInstanceInfo> itemList = characterInstanceData.GetPartItems();

                if(null != itemList)
                {
                    foreach (ItemInstanceInfo item in itemList)
                    {
                        if(null != item && item.FreshData)
                        {
                            BaseManager<GameDatabaseManager>.Instance.SetData(DatabaseIndex, eDataBucketType.Item, USER_UUID, item, eRedisStoreType.String, m_stringBuilder);
                            item.FreshData = false;
                            ++BucketCnt;
                        }
                    }
                }
                
            }
        }
    }

    public override void SaveItemInstance()
    {
        List<ItemInstanceInfo> itemList = m_ItemInstance.GetItemAll().ToList();

        foreach (ItemInstanceInfo item in itemList)
        {
            if (item != null && item.FreshData)
            {
                BaseManager<GameDatabaseManager>.Instance.SetData(DatabaseIndex, eDataBucketType.Item, USER_UUID, item, eRedisStoreType.String, m_stringBuilder);
                item.FreshData = false;
                ++BucketCnt;
            }
        }

        List<string> deleteKeyArray = m_ItemInstance.DBDeleteDataToArray().ToList();

        for (int i = 0; i < deleteKeyArray.Count; i++)
        {
            BaseManager<GameDatabaseManager>.Instance.DeleteData(DatabaseIndex, eDataBucketType.Item, USER_UUID, deleteKeyArray[i], eRedisStoreType.String, m_stringBuilder);
        }

        m_ItemInstance.CompleteDBDelivery();

        if (m_ItemInstance.CHANGE_DATA)
            ++BucketCnt;

        BaseManager<GameDatabaseManager>.Instance.SetManager(DatabaseIndex, USER_UUID, m_ItemInstance, eRedisStoreType.String, m_stringBuilder);
    }

    public override void SaveStage()
    {
        List<StageInfoData> listAllStage = m_stageInfo.GetAllStage();
        StageInfoData stageInfo = null;
        for (int i = 0; i < listAllStage.Count; i++)
        {
            stageInfo = listAllStage[i];
            if (stageInfo.FreshData)
            {
                BaseManager<GameDatabaseManager>.Instance.SetData(DatabaseIndex, eDataBucketType.Stage, USER_UUID, stageInfo, eRedisStoreType.String, m_stringBuilder);
                stageInfo.FreshData = false;
                ++BucketCnt;

            }
        }

        List<string> deleteKeyArray = m_stageInfo.DBDeleteDataToArray().ToList();

        for (int i = 0; i < deleteKeyArray.Count; i++)
        {
            BaseManager<GameDatabaseManager>.Instance.DeleteData(DatabaseIndex, eDataBucketType.Stage, USER_UUID, deleteKeyArray[i], eRedisStoreType.String, m_stringBuilder);
        }

        m_stageInfo.CompleteDBDelivery();
    }

    public override void SaveSkillSpecialize()
    {
    }

    public override void SaveSkillData()
    {
        Dictionary<string, List<SkillInstanceData>> characterSkillDataDic = Skill_Instance.DIC_SKILL_DATA;

        foreach (KeyValuePair<string, List<SkillInstanceData>> curSkillData in characterSkillDataDic)
        {
            SkillInstanceData curInstanceData = null;
            for (int i = 0; i < curSkillData.Value.Count; i++)
            {
                curInstanceData = curSkillData.Value[i];
                if (curInstanceData.FreshData)
                {
                    BaseManager<GameDatabaseManager>.Instance.SetData(DatabaseIndex, eDataBucketType.CharacterSkill, USER_UUID, curInstanceData, eRedisStoreType.String, m_stringBuilder);
                    curInstanceData.FreshData = false;
                    ++BucketCnt;
                }
            }
        }
    }

    public override void SaveSkillTreeData()
    {
        Dictionary<string, List<SkillTreeInstance>> SSkillTreeInstaceData = Skill_Tree_Instance_Manager.DIC_SKILL_TREE_INSTANCE;

        foreach (KeyValuePair<string, List<SkillTreeInstance>> curSkillTreeInfo in SSkillTreeInstaceData)
        {           
            for (int i = 0; i < curSkillTreeInfo.Value.Count; i++)
            {
                SkillTreeInstance curInstanceData = curSkillTreeInfo.Value[i];
                if (curInstanceData.FreshData)
                {
                    BaseManager<GameDatabaseManager>.Instance.SetData(DatabaseIndex, eDataBucketType.SkillTree, USER_UUID, curInstanceData, eRedisStoreType.String, m_stringBuilder);
                    curInstanceData.FreshData = false;
                    ++BucketCnt;
                }
            }
        }

        List<string> deleteKeyArray = m_SkillTreeInstanceManager.DBDeleteDataToArray().ToList();

        for (int i = 0; i < deleteKeyArray.Count; i++)
        {
            BaseManager<GameDatabaseManager>.Instance.DeleteData(DatabaseIndex, eDataBucketType.SkillTree, USER_UUID, deleteKeyArray[i], eRedisStoreType.String, m_stringBuilder);
        }
        m_SkillTreeInstanceManager.CompleteDBDelivery();

        if (m_SkillTreeInstanceManager.CHANGE_DATA)
            ++BucketCnt;

        BaseManager<GameDatabaseManager>.Instance.SetManager(DatabaseIndex, USER_UUID, m_SkillTreeInstanceManager, eRedisStoreType.String, m_stringBuilder);
    }

    public override void SavePostBox()
    {
        List<PostBoxInstanceData> listAllPostBox = m_postBoxInstance.GetAllPostBox();
        PostBoxInstanceData postBoxInstance = null;
        for (int i = 0; i < listAllPostBox.Count; i++)
        {
            postBoxInstance = listAllPostBox[i];
            if (postBoxInstance.FreshData)
            {
                BaseManager<GameDatabaseManager>.Instance.SetData(DatabaseIndex, eDataBucketType.Post, USER_UUID, postBoxInstance, eRedisStoreType.String, m_stringBuilder);
                postBoxInstance.FreshData = false;
                ++BucketCnt;
                ItemInstanceInfo postItemInfo = postBoxInstance.ITEM_INFO;
                if (postItemInfo != null && postItemInfo.FreshData)
                {
                    BaseManager<GameDatabaseManager>.Instance.SetData(DatabaseIndex, eDataBucketType.Item, USER_UUID, postItemInfo, eRedisStoreType.String, m_stringBuilder);
                    ++BucketCnt;
                }
            }
        }

        List<string> deleteKeyArray = m_postBoxInstance.DBDeleteDataToArray().ToList();

        for (int i = 0; i < deleteKeyArray.Count; i++)
        {
            BaseManager<GameDatabaseManager>.Instance.DeleteData(DatabaseIndex, eDataBucketType.Post, USER_UUID, deleteKeyArray[i], eRedisStoreType.String, m_stringBuilder);
        }

        m_postBoxInstance.CompleteDBDelivery();
    }

    public override void SaveMission()
    {
        List<MissionInstanceData> missionListPerType = null;
        MissionInstanceData missionInstance = null;

        Array arrMissionType = Enum.GetValues(typeof(eMissionInfoType));

        for(int testCount = 0; testCount < arrMissionType.Length; testCount++)
        {
            missionListPerType = m_missionInstance.GetMissionList((eMissionInfoType)arrMissionType.GetValue(testCount));
            if (null == missionListPerType)
                continue;

            for (int j = 0; j < missionListPerType.Count; ++j)
            {
                missionInstance = missionListPerType[j];
                if (null == missionInstance)
                    continue;

                if (missionInstance.FreshData)
                {
                    BaseManager<GameDatabaseManager>.Instance.SetData(DatabaseIndex, eDataBucketType.Mission, USER_UUID, missionInstance, eRedisStoreType.String, m_stringBuilder);
                    missionInstance.FreshData = false;
                    ++BucketCnt;
                }

            }
        }

        List<string> deleteKeyArray = m_missionInstance.DBDeleteDataToArray().ToList();

        for (int i = 0; i < deleteKeyArray.Count; i++)
        {
            BaseManager<GameDatabaseManager>.Instance.DeleteData(DatabaseIndex, eDataBucketType.Mission, USER_UUID, deleteKeyArray[i], eRedisStoreType.String, m_stringBuilder);
        }

        m_missionInstance.CompleteDBDelivery();

        if (m_missionInstance.CHANGE_DATA)
            ++BucketCnt;

        BaseManager<GameDatabaseManager>.Instance.SetManager(DatabaseIndex, USER_UUID, m_missionInstance, eRedisStoreType.String, m_stringBuilder);
    }

    public override void SaveLogInReward()
    {
        foreach (KeyValuePair<eLogInRewardType, LogInReward_Instance> logInRewardData in Login_Instance_Manager.LOGIN_REWARD_DIC)
        {
            if (logInRewardData.Value != null)
            {
                if (logInRewardData.Value.FreshData)
                {
                    LogInReward_Instance curInstance = logInRewardData.Value;
                    BaseManager<GameDatabaseManager>.Instance.SetData(DatabaseIndex, eDataBucketType.LoginReward, USER_UUID, curInstance, eRedisStoreType.String, m_stringBuilder);
                    logInRewardData.Value.FreshData = false;
                    ++BucketCnt;
                }
            }
        }       
    }

    public override void SaveArenaData()
    {
        if (Arena_Instance_Manager.ArenaData.IsEmpty)
            return;

        if (Arena_Instance_Manager.CHANGE_DATA == false)
            return;
        
        if (Arena_Instance_Manager.CHANGE_DATA)
            ++BucketCnt;

        BaseManager<GameDatabaseManager>.Instance.SetManager(DatabaseIndex, USER_UUID, Arena_Instance_Manager, eRedisStoreType.String, m_stringBuilder, null);
    }

    public override void SaveWorldBossData()
    {
        if (WorldBoss_Instance_Manager.CHANGE_DATA == false)
            return;        

        BaseManager<GameDatabaseManager>.Instance.SetManager(DatabaseIndex, USER_UUID, WorldBoss_Instance_Manager, eRedisStoreType.String, m_stringBuilder, null);

        WorldBoss_Instance_Manager.CHANGE_DATA = false;
    }

    public override void SaveWorldBossInfoData()
    {
        for (int i = 0; i < WorldBoss_Instance_Info_Manager.WORLD_BOSS_INSTANCE_INFO_LIST.Count; ++i)
        {
            WorldBossInstanceInfo worldBossInstanceInfo = WorldBoss_Instance_Info_Manager.WORLD_BOSS_INSTANCE_INFO_LIST[i];

            if (null == worldBossInstanceInfo)
                continue;

            if(!worldBossInstanceInfo.FreshData)
                continue;

            BaseManager<GameDatabaseManager>.Instance.SetData(DatabaseIndex, eDataBucketType.WorldBossInstanceInfo, USER_UUID, worldBossInstanceInfo, eRedisStoreType.String);
            worldBossInstanceInfo.FreshData = false;
        }
    }

    public override void SaveDisposableRewardItem()
    {
       
        for (int i = 0; i < m_DisposableItemRewardInstance.LIST_INSTANCE_DATA.Count; ++i)
        {
            DisposableItemRewardInstanceData disposableItemRewardData = m_DisposableItemRewardInstance.LIST_INSTANCE_DATA[i];
            if (disposableItemRewardData == null)
                continue;

            if(disposableItemRewardData.FreshData)
            {
                BaseManager<GameDatabaseManager>.Instance.SetData(DatabaseIndex, eDataBucketType.Disposable, USER_UUID, disposableItemRewardData, eRedisStoreType.String, m_stringBuilder);
                disposableItemRewardData.FreshData = false;
                ++BucketCnt;
            }
           
        }
    }

    public override void SaveGameEvent()
    {
        foreach (KeyValuePair<GameEventType, List<GameEventInstance>> item in m_GameEventInstanceManager.GAME_EVENT_DIC)
        {
            if (item.Value == null)
                continue;

            for (int i = 0; i < item.Value.Count; ++i)
            {
                GameEventInstance gameEventInstance = item.Value[i];
                if (gameEventInstance == null)
                    continue;

                if (gameEventInstance.FreshData)
                {
                    BaseManager<GameDatabaseManager>.Instance.SetData(DatabaseIndex, eDataBucketType.GameEvent, USER_UUID, gameEventInstance, eRedisStoreType.String, m_stringBuilder);
                    gameEventInstance.FreshData = false;
                    ++BucketCnt;
                }
            }
        }
    }

    public override void SaveBilling()
    {
        foreach(BillingInstance item in m_BillingInstanceManager.BILLING_LIST)
        {
            if(item == null)
                continue;

            if(item.FreshData)
            {
                BillingInstance instance = item;
                BaseManager<GameDatabaseManager>.Instance.SetData(DatabaseIndex, eDataBucketType.Billing, USER_UUID, instance, eRedisStoreType.String, m_stringBuilder);
                instance.FreshData = false;
                ++BucketCnt;
            }
        }
    }

    public override void SaveEmergenceRaidData()
    {
        if (EmergenceRaid_Instance.FreshData == false)
            return;
        
        BaseManager<GameDatabaseManager>.Instance.SetData(DatabaseIndex, eDataBucketType.EmergenceRaidInstance, string.Empty, EmergenceRaid_Instance, eRedisStoreType.String, m_stringBuilder);
        
        EmergenceRaid_Instance.FreshData = false;
        
    }

    public override void SaveOperateData()
    {
        if (Operate_Manager.CHANGE_DATA)
        {
            BaseManager<GameDatabaseManager>.Instance.SetManager(DatabaseIndex, USER_UUID, Operate_Manager, eRedisStoreType.String, m_stringBuilder);
            Operate_Manager.CHANGE_DATA = false;
        }
    }

    public override void SaveBoosterData()
    {
        if (Booster_Manager.DicBooster == null)
            return;

        if (!Booster_Manager.CHANGE_DATA)
            return;

        foreach (KeyValuePair<string, BoosterInstanceData> booster in Booster_Manager.DicBooster)
        {
            if (booster.Value != null)
            {
                if (booster.Value.FreshData)
                {
                    BoosterInstanceData curInstanceData = booster.Value;
                    BaseManager<GameDatabaseManager>.Instance.SetData(DatabaseIndex, eDataBucketType.Boost, USER_UUID, curInstanceData, eRedisStoreType.String, m_stringBuilder);
                    booster.Value.FreshData = false;
                    ++BucketCnt;
                }
            }
        }

        Booster_Manager.CHANGE_DATA = false;
    }

    public override void SavePaymentResult(PaymentResultData result)
    {
        BaseManager<GameDatabaseManager>.Instance.SetPaymentResult(USER_UUID, result);
    }

    public override void SaveKakaoFriendData(KakaoFriendData friendData)
    {
        BaseManager<GameDatabaseManager>.Instance.SetKakaoFriendInvite(USER_UUID, friendData);
    }

    public GameDBBucket LoadKakaoFriendAll()
    {
        return BaseManager<GameDatabaseManager>.Instance.GetKakaoFriendInviteAll(USER_UUID);
    }

    public override void DeleteAll(string strUserName)
    {
        if(string.IsNullOrEmpty(strUserName))
			return;

		GameDBBucket bucket = BaseManager<GameDatabaseManager>.Instance.DeleteUser(DatabaseIndex, m_UserInfoInstance, eRedisStoreType.String);

		while (bucket.keepWaiting)
		{
			// 결과 나올 때 까지 대기
		}
    }

    public void ProcessArenaUnfinishedBattle()
    {
        if( Arena_Instance_Manager.ProcessUnfinishedBattle() )
        {
            Owner.SERVER_MANAGER.WriteRoundLog_End(BaseManager<StageTemplateManager>.Instance.GetArenaStageTemplate(), SydeRex_Log_WriteRoundLog.eResultTp.GiveUp, 0);
        }

        Save();
    }

    public override void SavePaymentReceiptData(ReceiptValidationData rValData, ePacketResult result, params object[] paramObj)
    {
        if (null == rValData && result == ePacketResult.PACKET_RESULT_INVALID_PACKET)
            return;
        
        JSONObject jsonObj = rValData.ToDictionary();

        BaseManager<GameDatabaseManager>.Instance.SetPaymentReceiptData(jsonObj.ToString(), Owner.DATA_BASE.USER_UUID, m_stringBuilder);
    }

    /// <summary>
    /// 이미 사용된 영수증인지 확인 코드    
    /// </summary>    
    public override IEnumerator CheckUsedReceipt(ReceiptValidationData rValData, string receipt, Action<bool, string, ReceiptValidationData> onComplete = null)
    {
        var bucket = BaseManager<GameDatabaseManager>.Instance.GetPaymentReceiptData(rValData.UniqueKey);
        yield return bucket;

        bool bUsed = true;

        if (null == bucket)
        {
            bUsed = false;
        }
        else
        {
            string value = string.Empty;
            bool bSuccess = bucket.TryGetValue(out value);

            if ((bSuccess == false) || (string.IsNullOrEmpty(value)))
                bUsed = false;
        }
        if (null != onComplete)
            onComplete(bUsed, receipt, rValData);
    }
}
