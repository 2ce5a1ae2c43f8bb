/*
 * Loads one player's saved game state from the relational database into the in-memory managers
 * held by DATA_BASE, one coroutine per manager kind. Each public Load method starts the matching
 * protected iterator with StartCoroutine and returns the Coroutine so a caller can wait for it.
 * Most iterators fetch a record bucket through GetDataAll, yield it, parse each stored string into
 * an instance, add it to its manager, then clear the bucket and the manager's change flags. Some
 * also read a manager-level record at index 0 first. Character loading looks up equipped items
 * that only the item load fills in, so items must be loaded before characters.
 */
using UnityEngine;
using System.Collections;
using SimpleJSON;

/// <summary>
/// Routes every load through the database buckets with the eGameDBQueryDirection.GetRDB direction,
/// as TYPE reports.
/// </summary>
public class RDBDatebaseLoader : RealDatabaseLoader
{
    public RDBDatebaseLoader()
    {

    }

    public override eRealDBLoaderType TYPE
    {
        get { return eRealDBLoaderType.TYPE_RDB; }
    }

    /// <summary>
    /// Each Load wrapper only starts the matching _Load iterator, which runs over later frames; the
    /// returned Coroutine is what a caller yields on to know the load has finished.
    /// </summary>
    public override Coroutine LoadItemManager(GameDBBucket requestItemManager)
    {
        return StartCoroutine(_LoadItemManager(requestItemManager));
    }
    public override Coroutine LoadSkillTreeManager(GameDBBucket requestSkillTreeManager)
    {
        return StartCoroutine(_LoadSkillTreeManager(requestSkillTreeManager));
    }
    public override Coroutine LoadPostManager(GameDBBucket requestPostManager)
    {
        return StartCoroutine(_LoadPostManager(requestPostManager));
    }
    public override Coroutine LoadCampManager(GameDBBucket requestCampManager)
    {
        return StartCoroutine(_LoadCampManager(requestCampManager));
    }
    public override Coroutine LoadStageManager(GameDBBucket requestStageManager)
    {
        return StartCoroutine(_LoadStageManager(requestStageManager));
    }
    public override Coroutine LoadMissionManager(GameDBBucket requestMissionManager)
    {
        return StartCoroutine(_LoadMissionManager(requestMissionManager));
    }
    public override Coroutine LoadCharacterSkillManager(GameDBBucket requestCharacterSkillManager)
    {
        return StartCoroutine(_LoadCharacterSkillManager(requestCharacterSkillManager));
    }
    public override Coroutine LoadCharacterManager(GameDBBucket requestCharacterManager)
    {
        return StartCoroutine(_LoadCharacterManager(requestCharacterManager));
    }
    public override Coroutine LoadShopManager(GameDBBucket requestShopManager)
    {
        return StartCoroutine(_LoadShopManager(requestShopManager));
    }
    public override Coroutine LoadArenaInstanceManager(GameDBBucket requestArenaInstanceManager)
    {
        return StartCoroutine(_LoadArenaInstanceManager(requestArenaInstanceManager));
    }
    public override Coroutine LoadWorldBossInstance(GameDBBucket requestWorldBossInstanceManager)
    {
        return StartCoroutine(_LoadWorldBossInstance(requestWorldBossInstanceManager));
    }
    public override Coroutine LoadWorldBossInstanceInfoManager(GameDBBucket requestWorldBossInstanceInfoManager)
    {
        return StartCoroutine(_LoadWorldBossInstanceInfoManager(requestWorldBossInstanceInfoManager));
    }
    public override Coroutine LoadEmergenceRaidInstance(GameDBBucket requestEmergenceRaid)
    {
        return StartCoroutine(_LoadEmergenceRaidInstance(requestEmergenceRaid));
    }
    public override Coroutine LoadOperateManager(GameDBBucket requestOperateManager)
    {
        return StartCoroutine(_LoadOperateManager(requestOperateManager));
    }
    public override Coroutine LoadLoginRewardManager(GameDBBucket requestLoginRewardManager)
    {
        return StartCoroutine(_LoadLoginRewardManager(requestLoginRewardManager));
    }
    public override Coroutine LoadBoostManager(GameDBBucket requestBoostManager)
    {
        return StartCoroutine(_LoadBoostManager(requestBoostManager));
    }
    public override Coroutine LoadDisposableManager(GameDBBucket requestDisposableManager)
    {
        return StartCoroutine(_LoadDisposableManager(requestDisposableManager));
    }

    public override Coroutine LoadGameEventManager(GameDBBucket requestGameEventManager)
    {
        return StartCoroutine(_LoadGameEventManager(requestGameEventManager));
    }

    public override Coroutine LoadBillingManager(GameDBBucket requestBillingManager)
    {
        return StartCoroutine(_LoadBillingManager(requestBillingManager));
    }

    #region _INNER

    /// <summary>
    /// Looks up the registered bucket for a manager type on the GameDatabaseManager singleton and
    /// asks it for a per-user request in the GetRDB direction. Returns null when no bucket is
    /// registered for managerType, so callers must check before yielding.
    /// </summary>
    public override GameDBBucket GetManager(int dbIndex, eInstanceManagerType managerType, string userUUID,
        eRedisStoreType storeType = eRedisStoreType.String)
    {
        GameDBBucket requestManager = null;
        requestManager = BaseManager<GameDatabaseManager>.Instance.GetManagerBucket(managerType);
        if (null == requestManager)
        {
            return null;
        }

        // Manager records are addressed only by user, so the record UUID argument is string.Empty.
        GameDBBucket requestActual = requestManager.Get(dbIndex, string.Empty, userUUID, storeType, eGameDBQueryDirection.GetRDB);
        return requestActual;
    }

    /// <summary>
    /// Same lookup as GetManager, but for a data bucket type and with a record UUID, so it targets
    /// one stored record of that type for the user.
    /// </summary>
    public override GameDBBucket GetData(int dbIndex, eDataBucketType bucketType, string strUUID, string userUUID, eRedisStoreType storeType = eRedisStoreType.String)
    {
        GameDBBucket requestData = null;
        requestData = BaseManager<GameDatabaseManager>.Instance.GetDataBucket(bucketType);
        if (null == requestData)
        {
            return null;
        }

        GameDBBucket requestActual = requestData.Get(dbIndex, strUUID, userUUID, storeType, eGameDBQueryDirection.GetRDB);
        return requestActual;
    }

    /// <summary>
    /// Differs from GetData only in passing string.Empty as the record UUID; every _Load iterator
    /// below uses it to fetch the user's records of one bucket type.
    /// </summary>
    public override GameDBBucket GetDataAll(int dbIndex, eDataBucketType bucketType, string key = "", string userUUID = "", eRedisStoreType storeType = eRedisStoreType.String)
    {
        GameDBBucket requestData = null;
        requestData = BaseManager<GameDatabaseManager>.Instance.GetDataBucket(bucketType);
        if (null == requestData)
        {
            return null;
        }

        GameDBBucket requestActual = requestData.Get(dbIndex, string.Empty, userUUID, storeType, eGameDBQueryDirection.GetRDB);
        return requestActual;
    }

    /// <summary>
    /// Restores item limits from the manager record, then all item instances, sorting each into the
    /// equipped or unequipped set.
    /// </summary>
    protected override IEnumerator _LoadItemManager(GameDBBucket requestItemManager)
    {
        // A null manager bucket skips only the limit restore; the item records are still loaded
        // below.
        if (null != requestItemManager)
        {
            yield return requestItemManager;
            string strData = string.Empty;
            // A missing or unparsable manager value ends the whole coroutine with yield break, so
            // in that case no item records are loaded either.
            if (false == requestItemManager.TryGetValue(0, out strData))
            {
                yield break;
            }
            JSONObject dicData = BaseInstanceManager.ParseManagerData(strData) as JSONObject;
            if (null == dicData)
            {
                yield break;
            }

            // SLOT maps restriction category names to counts, e.g. a key naming a category with
            // value 5 calls SetRestrictCount(that category, 5).
            JSONObject dicSlot = JSONDataStruct.GetDataObject<JSONObject>(dicData, "SLOT");
            if (null != dicSlot)
            {
                foreach (var pair in dicSlot)
                {
                    var key = pair.Key;
                    var data = pair.Value;

                    try
                    {
                        // Enum.Parse is case-sensitive and throws for a name that is not a member
                        // of eItemRestrictCategory; the catch skips that entry and keeps the rest.
                        eItemRestrictCategory eCategory = (eItemRestrictCategory)System.Enum.Parse(typeof(eItemRestrictCategory), key);
                        var nValue = data.AsInt;

                        DATA_BASE.Item_Instance.SetRestrictCount(eCategory, nValue);
                    }
                    catch (System.Exception)
                    {
                        continue;
                    }
                }
            }
        }

        GameDBBucket requestItem = GetDataAll(DATA_BASE.DatabaseIndex
            , eDataBucketType.Item
            , string.Empty
            , DATA_BASE.User_Instance.UUID
            , eRedisStoreType.String
        );

        if (null == requestItem)
        {
            yield break;
        }
        yield return requestItem;

        // Entries whose value cannot be read are skipped, so the loaded count can be lower than
        // GetValueCount.
        for (int i = 0; i < requestItem.GetValueCount(); ++i)
        {
            string strData = string.Empty;
            if (false == requestItem.TryGetValue(i, out strData))
            {
               
                continue;
            }
            ItemInstanceInfo instance = ItemInstanceInfo.ParseToInstance(strData);
            // An item whose template cannot be resolved is queued for deletion by UUID, yet it
            // still falls through and is added to the equipped or normal set below.
            if ( instance.Template == null )
            {
                DATA_BASE.Item_Instance.AddDeleteData(instance.UUID);
            }
            // Only items in the equip state go to the equipped set; _LoadCharacterManager later
            // finds a character's gear through GetEquipItem, so it relies on this split.
            if (instance.ItemState == eItemInstanceState.E_ITEM_INSTANCE_STATE_EQUIP)
            {
                DATA_BASE.Item_Instance.AddEquipItem(instance);
            }
            else
            {
                DATA_BASE.Item_Instance.AddItem(instance);
            }

            // The flags are cleared after adding so records read from storage start out unmarked
            // as fresh, and the manager starts unmarked as changed.
            instance.FreshData = false;
        }


        requestItem.ClearValue();
        DATA_BASE.Item_Instance.CHANGE_DATA = false;

    }

    /// <summary>
    /// Restores bought and spent skill points from the manager record, then the skill tree
    /// instances per owning character.
    /// </summary>
    protected override IEnumerator _LoadSkillTreeManager(GameDBBucket requestSkillTreeManager)
    {
        yield return requestSkillTreeManager;
        string strData = string.Empty;
        // Unlike the item load, a missing manager value does not stop the coroutine; only the
        // point data is skipped and tree records still load.
        if (requestSkillTreeManager.TryGetValue(0, out strData))
        {
            JSONNode jsonData = BaseInstanceManager.ParseManagerData(strData) as JSONNode;
            if (null != jsonData)
            {
                DATA_BASE.Skill_Tree_Instance_Manager.BUY_SKILL_POINT = JSONDataStruct.GetDataInt(jsonData, "BUY_POINT");

                JSONObject dicUsePointList = JSONDataStruct.GetDataObject<JSONObject>(jsonData, "USE_LIST");
                if (null != dicUsePointList)
                {
                    // The USE_LIST keys are ignored; each entry is keyed by its
                    // OWNER_CHARACTER_UUID field, and the indexer assignment lets a later entry
                    // for the same owner replace an earlier one.
                    foreach (var pair in dicUsePointList)
                    {
                        JSONNode node = pair.Value;
                        string ownerUUID = JSONDataStruct.GetDataString(node, "OWNER_CHARACTER_UUID");
                        int usePoint = JSONDataStruct.GetDataInt(node, "USE_POINT");

                        SkillTreePointData point = new SkillTreePointData()
                        { USE_SKILL_POINT = usePoint };

                        DATA_BASE.Skill_Tree_Instance_Manager.DIC_SKILL_TREE_POINT[ownerUUID] = point;
                    }
                }
            }
        }

        GameDBBucket requestSkillTree = GetDataAll(DATA_BASE.DatabaseIndex
            , eDataBucketType.SkillTree
            , string.Empty
            , DATA_BASE.User_Instance.UUID
            , eRedisStoreType.String
        );
        if (null == requestSkillTree)
        {
            yield break;
        }
        yield return requestSkillTree;

        for (int i = 0; i < requestSkillTree.GetValueCount(); ++i)
        {
            string textData = string.Empty;
            if (false == requestSkillTree.TryGetValue(i, out textData))
            {
                
                continue;
            }
            SkillTreeInstance instance = SkillTreeInstance.ParseToInstance(textData);

            // Trees are stored per owning character UUID taken from the parsed instance itself.
            DATA_BASE.Skill_Tree_Instance_Manager.AddSkillTreeData(instance.OWNER_CHARACTER_UUID, instance);
            instance.FreshData = false;
        }

        requestSkillTree.ClearValue();
        DATA_BASE.Skill_Tree_Instance_Manager.CHANGE_DATA = false;
    }

    /// <summary>
    /// Loads every mailbox entry for the user; the manager bucket passed in is not read here.
    /// </summary>
    protected override IEnumerator _LoadPostManager(GameDBBucket requestPostManager)
    {
        GameDBBucket requestPost = GetDataAll(DATA_BASE.DatabaseIndex
            , eDataBucketType.Post
            , string.Empty
            , DATA_BASE.User_Instance.UUID
            , eRedisStoreType.String
        );
        if (null == requestPost)
        {
            yield break;
        }
        yield return requestPost;

        for (int i = 0; i < requestPost.GetValueCount(); ++i)
        {
            string strData = string.Empty;
            if (false == requestPost.TryGetValue(i, out strData))
            {
                continue;
            }
            // The text is parsed once into a JSONObject and handed to ParseToInstance; if the text
            // is not a JSON object the cast gives null, which ParseToInstance receives as is.
            JSONObject json = JSON.Parse(strData) as JSONObject;
            PostBoxInstanceData instance = PostBoxInstanceData.ParseToInstance(json);

            DATA_BASE.PostBox_Instance.AddData(instance);
            instance.FreshData = false;

            // The parsed tree is disposed only after the instance has been built from it and
            // added.
            if (null != json)
            {
                json.Dispose();
            }
        }

        requestPost.ClearValue();
        DATA_BASE.PostBox_Instance.CHANGE_DATA = false;
    }

    /// <summary>
    /// Loads the user's team camps; records that fail to parse or hold no members are skipped.
    /// </summary>
    protected override IEnumerator _LoadCampManager(GameDBBucket requestCampManager)
    {
        GameDBBucket requestCamp = GetDataAll(DATA_BASE.DatabaseIndex
            , eDataBucketType.Camp
            , string.Empty
            , DATA_BASE.User_Instance.UUID
            , eRedisStoreType.String);
        if (null == requestCamp)
        {
            yield break;
        }
        yield return requestCamp;

        for (int i = 0; i < requestCamp.GetValueCount(); ++i)
        {
            string strData = string.Empty;
            if (false == requestCamp.TryGetValue(i, out strData))
            {
                
                continue;
            }
            CampDataInfo slot = CampDataInfo.ParseToInstance(strData);
            if (null == slot || slot.IsEmpty())
            {
                continue;
            }

            // The arena defence team keeps only the first three sub slots: every index from 3 up
            // to SUB_CHARACTER_MAX_COUNT minus one is set to 0, e.g. with a maximum of 5, indices
            // 3 and 4 are cleared.
            if (eCampIndexType.CAMP_INDEX_ARENA_DEFENCE_TEAM == slot.CampIndex)
            {
                int[] arrSubUUID = slot.GetSubSlots();
                for (int subIndex = 3;
                    subIndex < HavanaGlobal.SUB_CHARACTER_MAX_COUNT;
                    ++subIndex)
                {
                    arrSubUUID[subIndex] = 0;
                }

                DATA_BASE.SwapDataInfo.AddData(slot);

                // This slot was just altered in memory, and it is the only camp left with
                // FreshData true; every other camp has it cleared.
                slot.FreshData = true;
            }
            else
            {
                DATA_BASE.SwapDataInfo.AddData(slot);
                slot.FreshData = false;
            }
        }

        requestCamp.ClearValue();
        DATA_BASE.SwapDataInfo.CHANGE_DATA = false;
    }

    /// <summary>
    /// Yields the manager bucket first, but only the stage records fetched below are read.
    /// </summary>
    protected override IEnumerator _LoadStageManager(GameDBBucket requestStageManager)
    {
        yield return requestStageManager;
        GameDBBucket requestStage = GetDataAll(DATA_BASE.DatabaseIndex
            , eDataBucketType.Stage
            , string.Empty
            , DATA_BASE.User_Instance.UUID
            , eRedisStoreType.String
        );
        if (null == requestStage)
        {
            yield break;
        }
        yield return requestStage;

        for (int i = 0; i < requestStage.GetValueCount(); ++i)
        {
            string strData = string.Empty;
            if (false == requestStage.TryGetValue(i, out strData))
            {
                
                continue;
            }
            // Stage records are loaded before the world boss check, whose season reset removes
            // world boss stages from Stage_Info and so only acts on what is already there.
            StageInfoData instance = StageInfoData.ParseToInstance(strData);
            DATA_BASE.Stage_Info.AddData(instance);

            instance.FreshData = false;
        }

        requestStage.ClearValue();
        DATA_BASE.Stage_Info.CHANGE_DATA = false;


    }

    /// <summary>
    /// Restores mission manager state from index 0 of the manager bucket, then the mission
    /// instances.
    /// </summary>
    protected override IEnumerator _LoadMissionManager(GameDBBucket requestMissionManager)
    {
        yield return requestMissionManager;
        string strData = string.Empty;
        // Without a manager value the mission records are not loaded at all.
        if (false == requestMissionManager.TryGetValue(0, out strData))
        {
            yield break;
        }
        // The bucket is cleared right after its value has been copied into strData, so parsing
        // below no longer needs it.
        requestMissionManager.ClearValue();

        JSONObject dicData = BaseInstanceManager.ParseManagerData(strData) as JSONObject;
        if (null == dicData)
        {
            yield break;
        }

        DATA_BASE.Mission_Instance.Parse(dicData);

        GameDBBucket requestMission = GetDataAll(DATA_BASE.DatabaseIndex
            , eDataBucketType.Mission
            , string.Empty
            , DATA_BASE.User_Instance.UUID
            , eRedisStoreType.String
        );
        if (null == requestMission)
        {
            yield break;
        }
        yield return requestMission;

        for (int i = 0; i < requestMission.GetValueCount(); ++i)
        {
            string textData = string.Empty;
            if (false == requestMission.TryGetValue(i, out textData))
            {
                continue;
            }
            MissionInstanceData missionInstance = MissionInstanceData.ParseToInstance(textData);

            DATA_BASE.Mission_Instance.AddData(missionInstance);
            missionInstance.FreshData = false;
        }

        requestMission.ClearValue();
        DATA_BASE.Mission_Instance.CHANGE_DATA = false;
    }

    /// <summary>
    /// Loads the user's character skill instances one record at a time into Skill_Instance.
    /// </summary>
    protected override IEnumerator _LoadCharacterSkillManager(GameDBBucket requestCharacterSkillManager)
    {
        GameDBBucket requestCharacterSkill = GetDataAll(DATA_BASE.DatabaseIndex
            , eDataBucketType.CharacterSkill
            , string.Empty
            , DATA_BASE.User_Instance.UUID
            , eRedisStoreType.String
        );
        if (null == requestCharacterSkill)
        {
            yield break;
        }
        yield return requestCharacterSkill;

        for (int i = 0; i < requestCharacterSkill.GetValueCount(); ++i)
        {
            string textData = string.Empty;
            if (false == requestCharacterSkill.TryGetValue(i, out textData))
            {
                continue;
            }
            SkillInstanceData skillInstance = SkillInstanceData.ParseToInstance(textData);

            DATA_BASE.Skill_Instance.AddData(skillInstance);
            skillInstance.FreshData = false;
        }

        requestCharacterSkill.ClearValue();
        DATA_BASE.Skill_Instance.CHANGE_DATA = false;
    }

    /// <summary>
    /// Loads characters and reattaches their equipped items; it reads DATA_BASE.Item_Instance, so
    /// _LoadItemManager must have finished first or no gear is attached.
    /// </summary>
    protected override IEnumerator _LoadCharacterManager(GameDBBucket requestCharacterManager)
    {
        GameDBBucket requestCharacter = GetDataAll(DATA_BASE.DatabaseIndex
            , eDataBucketType.Character
            , string.Empty
            , DATA_BASE.User_Instance.UUID
            , eRedisStoreType.String
        );
        if (null == requestCharacter)
        {
            yield break;
        }
        yield return requestCharacter;

        for (int i = 0; i < requestCharacter.GetValueCount(); ++i)
        {
            string textData = string.Empty;
            if (false == requestCharacter.TryGetValue(i, out textData))
            {
                continue;
            }
            // The JSON tree is kept past ParseToInstance because the equip list is read from it
            // afterwards.
            JSONObject json = JSON.Parse(textData) as JSONObject;
            CharacterInstanceData instance = CharacterInstanceData.ParseToInstance(json);

            // EQUIP_ITEM_LIST holds item UUID strings; each is looked up among the equipped items
            // loaded earlier.
            JSONArray arrEquipUUID = JSONDataStruct.GetDataObject<JSONArray>(json, "EQUIP_ITEM_LIST");
            if (null != arrEquipUUID)
            {
                if (arrEquipUUID.Count > 0)
                {
                    for (int itemIndex = 0; itemIndex < arrEquipUUID.Count; ++itemIndex)
                    {
                        string strUUID = (string)arrEquipUUID[itemIndex];

                        ItemInstanceInfo itemInstance = DATA_BASE.Item_Instance.GetEquipItem(strUUID);
                        // A UUID with no matching equipped item is skipped, so the character loads
                        // without that piece.
                        if (null == itemInstance)
                        {
                            continue;
                        }

                        // IsValidItem guards against adding an item the character already lists,
                        // so a UUID repeated in the array, or one that ParseToInstance already
                        // attached, is added once.
                        if (!instance.IsValidItem(itemInstance.UUID))
                        {
                            instance.ListItemInfo.Add(itemInstance);
                        }

                        itemInstance.FreshData = false;
                    }

                }
            }

            // Disposed only after both ParseToInstance and the equip lookup are done with it.
            if (null != json)
            {
                json.Dispose();
            }

            DATA_BASE.Character_Instance.AddData(instance);
            instance.FreshData = false;
        }

        requestCharacter.ClearValue();
        DATA_BASE.Character_Instance.CHANGE_DATA = false;
    }

    /// <summary>
    /// Loads shop instances first and the manager's page reset times second, the reverse of the
    /// other managers that read both.
    /// </summary>
    protected override IEnumerator _LoadShopManager(GameDBBucket requestShopManager)
    {
        GameDBBucket requestShop = GetDataAll(DATA_BASE.DatabaseIndex
            , eDataBucketType.Shop
            , string.Empty
            , DATA_BASE.User_Instance.UUID
            , eRedisStoreType.String
        );
        if (null == requestShop)
        {
            yield break;
        }
        yield return requestShop;

        for (int i = 0; i < requestShop.GetValueCount(); ++i)
        {
            string textData = string.Empty;
            if (false == requestShop.TryGetValue(i, out textData))
            {
                continue;
            }
            ShopInstanceData instance = ShopInstanceData.ParseToInstance(textData);

            DATA_BASE.Shop_Instance.AddData(instance);

            // ParseToInstance can evidently return null here, so the flag is cleared only for a
            // real instance.
            if (null != instance)
            {
                instance.FreshData = false;
            }
        }

        // If the manager value is missing or unparsable the coroutine ends here, before
        // CHANGE_DATA is cleared.
        yield return requestShopManager;
        string strData = string.Empty;
        if (false == requestShopManager.TryGetValue(0, out strData))
        {
            yield break;
        }

        JSONObject dicData = BaseInstanceManager.ParseManagerData(strData) as JSONObject;
        if (null == dicData)
        {
            yield break;
        }

        JSONArray listGoodsUUID = new JSONArray();

        JSONObject dicShopList = JSONDataStruct.GetDataObject<JSONObject>(dicData, "SHOP_INIT_TIME");
        if (null != dicShopList)
        {
            foreach (var pair in dicShopList)
            {
                eShopPageType eShop;
                // Stored page keys are decoded into eShopPageType; keys that do not decode are
                // skipped.
                if (false == ShopInstance.TryDecodeSavedShopPageType(pair.Key, out eShop))
                {
                    continue;
                }
                // The "F" format turns the enum value back into its member name, so reset times
                // are stored under that name rather than the raw saved key.
                string strKey = eShop.ToString("F");
                var data = pair.Value;

                if (string.IsNullOrEmpty(strKey) || null == data)
                {
                    continue;
                }

                // The value is read as a long time stamp; SetNextInitTime receives it as stored.
                long nTime = data.AsLong;

                DATA_BASE.Shop_Instance.SetNextInitTime(strKey, nTime);
            }
        }

        DATA_BASE.Shop_Instance.CHANGE_DATA = false;
    }

    /// <summary>
    /// Restores the arena record, registers it with the ranking service and, when the saved enemy
    /// list is still current, rebuilds that list.
    /// </summary>
    protected override IEnumerator _LoadArenaInstanceManager(GameDBBucket requestArenaInstanceManager)
    {
        if (null == requestArenaInstanceManager)
        {
            yield break;
        }

        yield return requestArenaInstanceManager;

        string strData = string.Empty;
        if (false == requestArenaInstanceManager.TryGetValue(0, out strData))
        {
            yield break;
        }

        JSONObject dicData = BaseInstanceManager.ParseManagerData(strData) as JSONObject;
        if (null == dicData)
        {
            yield break;
        }

        string arenaUUID = JSONDataStruct.GetDataString(dicData, "UUID");

        // Without an arena UUID nothing is registered and CHANGE_DATA stays untouched.
        if (string.IsNullOrEmpty(arenaUUID))
        {
            yield break;
        }


        DATA_BASE.Arena_Instance_Manager.ArenaData.UUID = arenaUUID;
        // The local manager is registered under the saved UUID before the create request is sent.
        ArenaRanking.Instance.AddArenaInstanceManager(arenaUUID, DATA_BASE.Arena_Instance_Manager);

        // If the create request cannot be sent, the coroutine stops, so the defence team is not
        // applied and the enemy list is not restored.
        if (!ArenaRanking.Instance.SendCreateArenaInstance(arenaUUID, DATA_BASE.User_Instance.NICKNAME, string.Empty, null))
        {
            yield break;
        }
        
        DATA_BASE.Arena_Instance_Manager.ApplyDefenceTeam();

        long enemyListInitTime = JSONDataStruct.GetDataLong(dicData, "ENEMY_LIST_INIT_TIME");
        // The saved enemy list is restored only when RequireChangeEnemyList reports that the saved
        // init time does not call for a new list; otherwise it is left unrestored.
        if (!ArenaInstanceManager.RequireChangeEnemyList(enemyListInitTime))
        {
            JSONArray arrEnemyInfo = JSONDataStruct.GetDataObject<JSONArray>(dicData, "ENEMY_LIST");
            if (null != arrEnemyInfo)
            {
                DATA_BASE.Arena_Instance_Manager.EnemyListInitTime = enemyListInitTime;
                for (int index = 0; index < arrEnemyInfo.Count; ++index)
                {
                    JSONObject dicEnemyInfo = arrEnemyInfo[index] as JSONObject;
                    if (null == dicEnemyInfo)
                    {
                        continue;
                    }

                    string enemyUUID = JSONDataStruct.GetDataString(dicEnemyInfo, "ENEMY_UUID");
                    string battleResult = JSONDataStruct.GetDataString(dicEnemyInfo, "BATTLE_RESULT");
                    eArenaBattleResult result = eArenaBattleResult.NONE;
                    try
                    {
                        // Enum.Parse throws on a null, empty or unknown result name, so an entry
                        // without a valid BATTLE_RESULT is dropped rather than restored as NONE.
                        result = (eArenaBattleResult)System.Enum.Parse(typeof(eArenaBattleResult), battleResult);
                    }
                    catch (System.Exception)
                    {
                        continue;
                    }
                    if (string.IsNullOrEmpty(enemyUUID))
                    {
                        continue;
                    }

                    // Only the enemy UUID and battle result are stored on each team; other enemy
                    // details are not read from this record.
                    ArenaTeamInstance teamInfo = new ArenaTeamInstance();
                    teamInfo.ArenaInfo.UUID = enemyUUID;
                    teamInfo.BattleResult = result;

                    DATA_BASE.Arena_Instance_Manager.AddArenaEnemyInfo(teamInfo);
                }

                // Called once after all entries are added so the refresh sees the whole restored
                // list.
                DATA_BASE.Arena_Instance_Manager.RefreshEnemyList(true, null);
            }
        }
        DATA_BASE.Arena_Instance_Manager.CHANGE_DATA = false;
    }

    /// <summary>
    /// Loads world boss instance info records one by one into WorldBoss_Instance_Info_Manager.
    /// </summary>
    protected override IEnumerator _LoadWorldBossInstanceInfoManager(GameDBBucket requestWorldBossInstanceInfoManager)
    {
        GameDBBucket requestWorldBossInstanceInfo = GetDataAll(DATA_BASE.DatabaseIndex
            , eDataBucketType.WorldBossInstanceInfo
            , string.Empty
            , DATA_BASE.User_Instance.UUID
            , eRedisStoreType.String
        );

        if (null == requestWorldBossInstanceInfo)
        {
            yield break;
        }
        yield return requestWorldBossInstanceInfo;

        for (int i = 0; i < requestWorldBossInstanceInfo.GetValueCount(); ++i)
        {
            string strData = string.Empty;
            if (false == requestWorldBossInstanceInfo.TryGetValue(i, out strData))
            {

                continue;
            }

            WorldBossInstanceInfo instance = WorldBossInstanceInfo.ParseToInstance(strData);

            DATA_BASE.WorldBoss_Instance_Info_Manager.AddWorldBossInstanceInfo(instance);

            instance.FreshData = false;
        }

        requestWorldBossInstanceInfo.ClearValue();
        DATA_BASE.WorldBoss_Instance_Info_Manager.CHANGE_DATA = false;
        yield break;
    }

    /// <summary>
    /// Restores world boss progress fields, then lets the manager decide whether a reset is due
    /// before restoring sub-character HP.
    /// </summary>
    protected override IEnumerator _LoadWorldBossInstance(GameDBBucket requestWorldBossInstanceManager)
    {
        if (null == requestWorldBossInstanceManager)
        {
            yield break;
        }

        yield return requestWorldBossInstanceManager;

        string strData = string.Empty;
        if (false == requestWorldBossInstanceManager.TryGetValue(0, out strData))
        {
            yield break;
        }

        JSONObject dicData = BaseInstanceManager.ParseManagerData(strData) as JSONObject;
        if (null == dicData)
        {
            yield break;
        }
        // All five fields are assigned before CheckAndUpdateReset, which decides from them whether
        // a reset applies.
        DATA_BASE.WorldBoss_Instance_Manager.LastModifiedDate = JSONDataStruct.GetDataLong(dicData, "LAST_MODIFIED_DATE");
        DATA_BASE.WorldBoss_Instance_Manager.LastPlayedStageGrade = JSONDataStruct.GetDataInt(dicData, "LAST_PLAYED_STAGE_GRADE");
        DATA_BASE.WorldBoss_Instance_Manager.WAVES = JSONDataStruct.GetDataInt(dicData, "WAVES");
        DATA_BASE.WorldBoss_Instance_Manager.REMAIN_BOSS_HP_PER = JSONDataStruct.GetDataFloat(dicData, "REMAIN_BOSS_HP_PER");
        DATA_BASE.WorldBoss_Instance_Manager.SEASON_INDEX = JSONDataStruct.GetDataInt(dicData, "SEASON_INDEX");

        eWorldBossCheckAndUpdateResult checkUpdateResult = DATA_BASE.WorldBoss_Instance_Manager.CheckAndUpdateReset();
        switch (checkUpdateResult)
        {
            // A new season also drops the world boss stage records already loaded into Stage_Info;
            // like the other reset results it ends the coroutine, so sub-character HP is not
            // restored and CHANGE_DATA stays as it was.
            case eWorldBossCheckAndUpdateResult.INIT_SEASON:
                {
                    DATA_BASE.Stage_Info.RemoveStagesCampIndexType(eCampIndexType.CAMP_INDEX_WORLD_BOSS_1);
                    yield break;
                }
            case eWorldBossCheckAndUpdateResult.INIT_INFINITE:
            case eWorldBossCheckAndUpdateResult.INIT_NORMAL:
            {
                yield break;
            }
                
        }
        if (DATA_BASE.WorldBoss_Instance_Manager.WAVES != 0 && DATA_BASE.WorldBoss_Instance_Manager.REMAIN_BOSS_HP_PER != 100.0f)
        {
        }

        // Keys are sub-character indexes stored as text and converted with
        // HavanaGlobal.GetInteger; values are HP ratios read as floats.
        JSONObject dicSubCharHP = JSONDataStruct.GetDataObject<JSONObject>(dicData, "DIC_REMAIN_SUBCHARACTER_HP_PER");
        if (null != dicSubCharHP)
        {
            var enumerator = dicSubCharHP.GetEnumerator();
            while (enumerator.MoveNext())
            {
                var current = enumerator.Current;
                DATA_BASE.WorldBoss_Instance_Manager.SetWorldBossSubCharacterHPRatio(HavanaGlobal.GetInteger(current.Key), current.Value.AsFloat);
            }
        }

        DATA_BASE.WorldBoss_Instance_Manager.CHANGE_DATA = false;
        yield break;
    }

    /// <summary>
    /// Loads the single emergence raid record for the user; only index 0 of the bucket is read.
    /// </summary>
    protected override IEnumerator _LoadEmergenceRaidInstance(GameDBBucket requestEmergenceRaid)
    {
        GameDBBucket EmergenceDBBucket = GetDataAll(DATA_BASE.DatabaseIndex
            ,eDataBucketType.EmergenceRaidInstance
            , string.Empty
            , DATA_BASE.User_Instance.UUID
            , eRedisStoreType.String
        );

        yield return EmergenceDBBucket;

        string strData = string.Empty;
        if (false == EmergenceDBBucket.TryGetValue(0, out strData))
        {
            yield break;
        }

        // Here the freshness flag is cleared on the raid manager itself, as there are no separate
        // instances.
        DATA_BASE.EmergenceRaid_Instance.Parse(strData);
        DATA_BASE.EmergenceRaid_Instance.FreshData = false;
    }

    /// <summary>
    /// Builds its own OPERATE manager request through GetManager rather than reading the bucket
    /// passed in.
    /// </summary>
    protected override IEnumerator _LoadOperateManager(GameDBBucket requestOperateManager)
    {
        GameDBBucket requestOperate = GetManager(DATA_BASE.DatabaseIndex
            , eInstanceManagerType.OPERATE
            , DATA_BASE.User_Instance.UUID
            , eRedisStoreType.String
        );
        yield return requestOperate;

        string strData = string.Empty;

        if (false == requestOperate.TryGetValue(0, out strData))
        {
            yield break;
        }

        // The value was already copied into strData, so clearing the bucket before Parse loses
        // nothing.
        requestOperate.ClearValue();
        DATA_BASE.Operate_Manager.Parse(strData);
        DATA_BASE.Operate_Manager.CHANGE_DATA = false;
    }

    /// <summary>
    /// Loads login reward instances, keeping one per reward type and dropping expired ones.
    /// </summary>
    protected override IEnumerator _LoadLoginRewardManager(GameDBBucket requestLoginReward)
    {
        GameDBBucket requestLogin = GetDataAll(DATA_BASE.DatabaseIndex
            , eDataBucketType.LoginReward
            , string.Empty
            , DATA_BASE.User_Instance.UUID
            , eRedisStoreType.String
        );
        if (null == requestLogin)
        {
            yield break;
        }
        yield return requestLogin;

        for (int i = 0; i < requestLogin.GetValueCount(); ++i)
        {
            string strData = string.Empty;
            if (false == requestLogin.TryGetValue(i, out strData))
            {
                continue;
            }

            LogInReward_Instance instance = LogInReward_Instance.ParseToInstance(strData);

            // Expiry compares against local DateTime.Now ticks, e.g. a reward whose
            // EXPIRE_DAY_TICKS is one tick below Now.Ticks is skipped and never stored.
            if (null == instance || instance.EXPIRE_DAY_TICKS < System.DateTime.Now.Ticks)
            {
                continue;
            }

            // The first record for a reward type wins; a later duplicate is not stored, though its
            // flags below are still reset.
            if (false == DATA_BASE.Login_Instance_Manager.LOGIN_REWARD_DIC.ContainsKey(instance.REWARD_TYPE))
            {
                DATA_BASE.Login_Instance_Manager.LOGIN_REWARD_DIC.Add(instance.REWARD_TYPE, instance);
            }

            instance.SetModifier(false);
            instance.FreshData = false;
        }

        requestLogin.ClearValue();
        DATA_BASE.Login_Instance_Manager.CHANGE_DATA = false;
    }

    /// <summary>
    /// Loads one-time item reward records; unlike the other loaders it resets no FreshData or
    /// CHANGE_DATA flags.
    /// </summary>
    protected override IEnumerator _LoadDisposableManager(GameDBBucket requestDisposable)
    {
        GameDBBucket request = GetDataAll(DATA_BASE.DatabaseIndex
            , eDataBucketType.Disposable
            , string.Empty
            , DATA_BASE.User_Instance.UUID
            , eRedisStoreType.String
        );
        if (null == request)
        {
            yield break;
        }
        yield return request;

        for (int i = 0; i < request.GetValueCount(); ++i)
        {
            string strData = string.Empty;
            if (false == request.TryGetValue(i, out strData))
            {
                continue;
            }

            DisposableItemRewardInstanceData instance = DisposableItemRewardInstanceData.ParseToInstance(strData);

            DATA_BASE.Disposable_ItemReward_Manager.AddData(instance);
        }

        request.ClearValue();
    }

    /// <summary>
    /// Loads booster instances, keeping one per booster type.
    /// </summary>
    protected override IEnumerator _LoadBoostManager(GameDBBucket requestBoostReward)
    {
        GameDBBucket requestBoost = GetDataAll(DATA_BASE.DatabaseIndex
            , eDataBucketType.Boost
            , string.Empty
            , DATA_BASE.User_Instance.UUID
            , eRedisStoreType.String
        );
        if (null == requestBoost)
        {
            yield break;
        }
        yield return requestBoost;

        for (int i = 0; i < requestBoost.GetValueCount(); ++i)
        {
            string strData = string.Empty;
            if (false == requestBoost.TryGetValue(i, out strData))
            {
                continue;
            }

            BoosterInstanceData instance = BoosterInstanceData.ParseToInstance(strData);

            // Only the first instance per BoosterType is stored; later ones with the same type are
            // parsed and dropped.
            if (false == DATA_BASE.Booster_Manager.DicBooster.ContainsKey(instance.BoosterType))
            {
                DATA_BASE.Booster_Manager.DicBooster.Add(instance.BoosterType, instance);
            }
            instance.FreshData = false;
        }

        requestBoost.ClearValue();
        DATA_BASE.Booster_Manager.CHANGE_DATA = false;
    }

    /// <summary>
    /// Loads every stored game event, then runs the accumulate-event step once over the full set.
    /// </summary>
    protected override IEnumerator _LoadGameEventManager(GameDBBucket requestGameEvent)
    {
        

        GameDBBucket gameEventBucket = GetDataAll(
             DATA_BASE.DatabaseIndex
            , eDataBucketType.GameEvent
            , string.Empty
            , DATA_BASE.User_Instance.UUID
            , eRedisStoreType.String
        );

        if (null == gameEventBucket)
        {
            yield break;
        }
        yield return gameEventBucket;

        GameEventManager gameEventManager = GameEventManager.Instance;

        
        for (int i = 0; i < gameEventBucket.GetValueCount(); ++i)
        {
            string strData = string.Empty;
            if (false == gameEventBucket.TryGetValue(i, out strData))
            {
                continue;
            }


            // A fresh instance is built for each record and filled in by Parse from the stored
            // text.
            GameEventInstance instance = new GameEventInstance();
            instance.Parse(strData);

            DATA_BASE.GameEvent_Instance_Manager.AddGameEvent(instance);
        }

        // Runs after the loop so it sees all loaded events rather than a partial set.
        DATA_BASE.GameEvent_Instance_Manager.SpecialActionAccumulateEvent();

        gameEventBucket.ClearValue();
        DATA_BASE.GameEvent_Instance_Manager.CHANGE_DATA = false;

    }

    /// <summary>
    /// Loads billing records for the user into Billing_Instance_Manager, building one
    /// BillingInstance per stored entry.
    /// </summary>
    protected override IEnumerator _LoadBillingManager(GameDBBucket requestGameEvent)
    {


        GameDBBucket gameBillBucket = GetDataAll(
             DATA_BASE.DatabaseIndex
            , eDataBucketType.Billing
            , string.Empty
            , DATA_BASE.User_Instance.UUID
            , eRedisStoreType.String
        );

        if (null == gameBillBucket)
        {
            yield break;
        }
        yield return gameBillBucket;

        for (int i = 0; i < gameBillBucket.GetValueCount(); ++i)
        {
            string strData = string.Empty;
            if (false == gameBillBucket.TryGetValue(i, out strData))
            {
                continue;
            }


            BillingInstance instance = new BillingInstance();
            instance.Parse(strData);


            DATA_BASE.Billing_Instance_Manager.AddBillInstance(instance);
        }


        // The change flag is cleared after all records are added so the load itself does not leave
        // the manager marked as changed.
        DATA_BASE.Billing_Instance_Manager.CHANGE_DATA = false;

    }

    #endregion // _INNER
}
