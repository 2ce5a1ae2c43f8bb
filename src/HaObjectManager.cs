using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;

public class HaObjectManager : BaseManager<HaObjectManager> {
    bool m_bRun = false;
    eFrozenMode m_bFrozen;

    public class TempPreloadData {
        public GameObject prefabObject = null;
        public int CallNum = 0;
        public string prefabName = string.Empty;
        public AssetBundleLoadAssetOperation assetOperation = null;
        public bool isAssetLoadFinished = false;
        public bool isSoundPrefab = false;

        public TempPreloadData(string nPrefabName, int nCallNum)
        {
            prefabName = nPrefabName;
            CallNum = nCallNum;
            // The check ignores case, so "_SOUND" and "_Sound" also mark the prefab as a sound
            // prefab.
            if (nPrefabName.ToLower().Contains("_sound")) isSoundPrefab = true;

            AssetBundleLoadAssetOperation assetOperation = null;
            // A prefab already held by the effect pool is reused and counts as loaded at once, so
            // no second bundle load is started.
            GameObject preLoadObject = BaseManager<EffectPoolManager>.Instance.GetPrefabObject(prefabName);
            if (preLoadObject == null)
            {
                assetOperation = AssetBundleManager.LoadAssetAsync("effect_data", prefabName, typeof(GameObject));
                if (assetOperation == null)
                {
                    // When the async request cannot be created, the bundle use is released right
                    // away, and the entry is marked finished with a null prefab so the drain loop
                    // drops it.
                    AssetBundleManager.UnloadAssetBundle("effect_data");

                    this.prefabObject = null;
                    isAssetLoadFinished = true;
                    this.assetOperation = null;
                    return;
                }
                this.prefabObject = null;
                isAssetLoadFinished = false;
                this.assetOperation = assetOperation;
            }
            else
            {
                this.prefabObject = preLoadObject;
                isAssetLoadFinished = true;
                this.assetOperation = null;
            }
        }
    }

    HashSet<HaObject> m_hashObjects = new HashSet<HaObject>();
    JSONDataStruct m_DefaultPartsData = new JSONDataStruct();

    public struct stMakeHaObject {
        public HaObjectResult result;
        public CharacterInstanceData instanceData;
        public eHavanaTeamType teamType;
        public Vector3 position;
        public Quaternion rotation;
        public eAIType aiType;
        public bool bTargetingObject;
    }

    List<stMakeHaObject> m_listMakeList = new List<stMakeHaObject>();

    public HaObjectManager()
        : base()
    {
    }

    public override void Init()
    {
        LoadDataFile("DEFAULT_PARTS", LoadDefaultParts, eLoadDataPriority.NORMAL);
    }

    void Update()
    {
        if (m_PauseUpdate)
            return;

        // At most one queued character is started per frame, in the order the calls were made, so
        // several spawns are spread across frames.
        if (m_listMakeList.Count > 0) {
            stMakeHaObject makeHaObject = m_listMakeList[0];
            StartCoroutine(_Make(makeHaObject.instanceData, makeHaObject.teamType, makeHaObject.position, makeHaObject.rotation, makeHaObject.aiType, makeHaObject.bTargetingObject, makeHaObject.result));
            // The request is dequeued once its coroutine has been started, even if that coroutine
            // later stops early and leaves its result unfinished.
            m_listMakeList.RemoveAt(0);
        }
    }

    void LoadDefaultParts(JSONNode root)
    {
        m_DefaultPartsData.LoadJSONText(root.ToString());
    }

    public void SaveDefaultParts()
    {
        m_DefaultPartsData.SaveJSONFile("Assets/GameData/Datas/Templates/DEFAULT_PARTS.json");
    }           

    /// <summary>
    /// Returns null for an empty prefab name, and also when the parts node for that type does not
    /// exist yet.
    /// </summary>
    public JSONNode GetDefaultParts(string strPrefabName, eItemSubTypeData partType)
    {
        if (string.IsNullOrEmpty(strPrefabName))
            return null;

        JSONNode defaultNode = GetDefaultSet(strPrefabName);
        return GetDefaultParts(defaultNode, partType);
    }

    public JSONNode GetDefaultParts(JSONNode defaultNode, eItemSubTypeData partType)
    {
        if (defaultNode == null)
            return null;

        JSONObject partsData = defaultNode[partType.ToString("F")] as JSONObject;
        if (partsData != null)
            return partsData;

        // A missing part-type node is created as an empty object so that later edits and saves
        // have somewhere to go, but null is still returned this time.
        JSONObject objectData = JSONDataStruct.MakeDictionary();
        defaultNode[partType.ToString("F")] = objectData;
        
        return null;
    }

    // 해바나 오브젝트를 가져온다.
    public HaObject GetObject(string strID)
    {
        foreach (HaObject haObject in m_hashObjects) {
            if (haObject == null)
                continue;

            if (haObject.UUID == strID)
                return haObject;
        }
        return null;
    }

    public HaObject[] GetObject(CharacterInstanceData instanceData)
    {
        List<HaObject> findObjects = new List<HaObject>();
        foreach (HaObject haObject in m_hashObjects)
        {
            if (haObject == null)
                continue;

            if (haObject.InstanceData == instanceData)
            {
                findObjects.Add(haObject);
            }
        }
        return findObjects.ToArray();
    }

    /// <summary>
    /// Builds the root node on first use if none was loaded; the true argument to GetDataSet lets
    /// it return a set for a prefab that has none yet.
    /// </summary>
    public JSONNode GetDefaultSet(string strPrefabName)
    {
        if (m_DefaultPartsData.IsValidRootNode() == false) {
            m_DefaultPartsData.MakeMainNode("DEFAULT_PARTS");
        }

        return m_DefaultPartsData.GetDataSet(strPrefabName, true);
    }

    public bool AddObject(HaObject haObject)
    {
        if (m_hashObjects.Contains(haObject) == true)
            return false;

        return m_hashObjects.Add(haObject);
    }

    /// <summary>
    /// Removes the object from the registry. By default it also destroys the HaObject component;
    /// the GameObject itself is left in place.
    /// </summary>
    public bool RemoveObject(HaObject haObject, bool bDeleteHaObject = true)
    {
        if (m_hashObjects.Contains(haObject) == false)
            return false;

        bool bResult = m_hashObjects.Remove(haObject);
        if (bDeleteHaObject) {
            GameObject.Destroy(haObject);
        }

        return bResult;
    }

    public int GetObjectCount()
    {
        return m_hashObjects.Count;
    }

    /// <summary>
    /// Destroys both the component and its GameObject for every registered object, then empties the
    /// registry.
    /// </summary>
    public void ClearObject()
    {
        foreach (HaObject haObject in m_hashObjects) {
            if (haObject == null)
                continue;

            GameObject removeObject = haObject.gameObject;
            if (removeObject != null) {
                GameObject.Destroy(haObject);
                GameObject.Destroy(haObject.gameObject);
            }
        }

        m_hashObjects.Clear();
    }

    /// <summary>
    /// Monsters are gathered first and removed afterwards, because removing from the HashSet while
    /// iterating it would break the enumeration.
    /// </summary>
    public void ClearMonsters() {
        List<HaObject> clearList = new List<HaObject>();
        foreach (HaObject haObject in m_hashObjects) {
            if (haObject == null)
                continue;

            eHavanaTeamType team = (eHavanaTeamType)haObject.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TEAM, null, null, null);
            if (team == eHavanaTeamType.E_TEAM_MONSTER) {
                clearList.Add(haObject);
            }
        }

        foreach (HaObject haObject in clearList) {
            RemoveObject(haObject, true);
        }
    }

    /// <summary>
    /// Sets monster HP to 0 through an event rather than removing them, so any death handling still
    /// runs.
    /// </summary>
    public void KillAllMonsters() {
        foreach (HaObject haObject in m_hashObjects) {
            eHavanaTeamType team = (eHavanaTeamType)haObject.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TEAM, null, null, null);
            if (team == eHavanaTeamType.E_TEAM_MONSTER) {
                stGetCustomData data = new stGetCustomData();
                data.Temp_Int1 = 0;
                BaseObject.ThrowObject(haObject, eThrowEventType.E_THROW_EVENT_TYPE_SET_HP, data);
            }
        }
    }

    public int GetTeamCount(eHavanaTeamType teamType) {
        int count = 0;
        foreach (HaObject haObject in m_hashObjects) {
            eHavanaTeamType currentTeam = (eHavanaTeamType)haObject.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TEAM, null, null, null);
            GameCharacter character = haObject.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_CHARACTER_OBJECT, null, null, null) as GameCharacter;

            if (character && currentTeam == teamType && character.ObjectState != eBaseObjectState.E_OBJECT_STATE_DIE) {
                count++;
            }
        }

        return count;
    }

    void _AttachItem(HaObject haObject, CharacterInstanceData instanceData)
    {
        if (haObject == null)
            return;

        if (instanceData == null)
            return;

        foreach(ItemInstanceInfo itemInfo in instanceData.ListItemInfo) {
            if (itemInfo == null)
                continue;
            itemInfo.UseItem(haObject.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_CHARACTER_OBJECT, null, null, null), null);
        }
    }

    /// <summary>
    /// Loads the rank's prefab from its bundle, creates it, chooses an AI type, builds the growth
    /// table, registers the object and attaches items. Only after parts finish loading does it
    /// publish the object through the result.
    /// </summary>
    IEnumerator _Make(CharacterInstanceData instanceData, eHavanaTeamType teamType, Vector3 position, Quaternion rotation, eAIType aiType, bool bTargetingObject, HaObjectResult result)
    {
        int templateId = 0;
        string bundleName = string.Empty;
        string strPrefabName = string.Empty;

        HaObject haObject = null;   

        if (instanceData == null)
            yield break;

        CharTreeNode nodeData = BaseManager<CharTreeManager>.Instance.GetCharTreeNode(instanceData.TreeIndex);
        if (nodeData == null)
            yield break;

        // Rank is used as an index into the prefab list, so a rank at or past the list length
        // stops the spawn.
        if(nodeData.m_listPrefabName == null || nodeData.m_listPrefabName.Count <= instanceData.Rank || string.IsNullOrEmpty(nodeData.m_listPrefabName[instanceData.Rank]))
            yield break;

        // The template ID always comes from the rank's real prefab, even when a dummy instance is
        // built from the disabled prefab.
        templateId = BaseManager<CharacterManager>.Instance.GetTemplateIDByPrefabName(nodeData.m_listPrefabName[instanceData.Rank]);

        if (instanceData.DummyData) {
            strPrefabName = nodeData.m_disablePrefabName;
        } else {
            strPrefabName = nodeData.m_listPrefabName[instanceData.Rank];
        }
        
        GameObject makeObject = null;   

        bundleName = nodeData.m_AssetBundleName;

        BaseManager<UIManager>.Instance.SetLoadingMessage("LoadAssetAsync" + bundleName);

        if (string.IsNullOrEmpty(strPrefabName)) {
            yield break;
        }

        AssetBundleLoadAssetOperation operation = AssetBundleManager.LoadAssetAsync(bundleName, strPrefabName, typeof(GameObject));
        if (operation == null)
            yield break;

        while (operation.IsDone() == false) {
            yield return null;
        }

        GameObject prefabObject = operation.GetAsset<GameObject>();

        if (prefabObject != null) {   
            BaseManager<UIManager>.Instance.SetLoadingMessage("Instantiate " + bundleName);
            makeObject = (GameObject)MonoBehaviour.Instantiate(prefabObject, position, rotation);
            if (makeObject == null)
                yield break;

            haObject = makeObject.GetComponent<HaObject>();            

            // The bundle is released only after the prefab has been instantiated, so the instance
            // no longer needs it to stay loaded.
            AssetBundleManager.UnloadAssetBundle(bundleName);
            HavanaGlobal.ReAllocShader(makeObject);

            if (haObject != null) {

                CharacterTemplateData templateData = BaseManager<CharacterManager>.Instance.GetTemplate(templateId);
                if (templateData == null)
                    yield break;

                // An explicit AI type from the caller is kept. NONE is resolved from the template
                // category: a non-NONE AI_ID on the template wins, otherwise SUB uses the
                // sub-character AI, SPAWN uses catapult, TOWER uses tower, and any other category
                // uses the main-character AI.
                if (aiType == eAIType.E_AI_TYPE_NONE) {
                    aiType = eAIType.E_AI_TYPE_MAIN_CHARACTER;
                    eCharacterCategory category = (eCharacterCategory)templateData.GetInteger(eCharacterTemplateDataType.TYPE_CATEGORY);
                    
                    if (category == eCharacterCategory.E_CHARACTER_CATEGORY_SUB) {
                        if (templateData.GetInteger(eCharacterTemplateDataType.AI_ID) != (int)eAIType.E_AI_TYPE_NONE) {
                            aiType = (eAIType)templateData.GetInteger(eCharacterTemplateDataType.AI_ID);
                        } else {
                            aiType = eAIType.E_AI_TYPE_SUB_CHARACTER;
                        }
                    } else if (category == eCharacterCategory.E_CHARACTER_CATEGORY_SPAWN) {
                        if (templateData.GetInteger(eCharacterTemplateDataType.AI_ID) != (int)eAIType.E_AI_TYPE_NONE) {
                            aiType = (eAIType)templateData.GetInteger(eCharacterTemplateDataType.AI_ID);
                        } else {
                            aiType = eAIType.E_AI_TYPE_CATAPULT;
                        }
                    } else if (category == eCharacterCategory.E_CHARACTER_CATEGORY_TOWER) {
                        if (templateData.GetInteger(eCharacterTemplateDataType.AI_ID) != (int)eAIType.E_AI_TYPE_NONE) {
                            aiType = (eAIType)templateData.GetInteger(eCharacterTemplateDataType.AI_ID);
                        } else {
                            aiType = eAIType.E_AI_TYPE_TOWER;
                        }
                    }
                }

                CharacterFactorTable factorTable = null;
                if (instanceData.IsMain) {
                    factorTable = BaseManager<CharacterManager>.Instance.GetGrowFactor(templateData, instanceData.LEVEL, instanceData.Reinforce, instanceData.Rank, instanceData.ENHANCE_GROUP, instanceData.EX_ENHANCE_GROUP, 0, instanceData.AwakeningRank);
                } else {
                    factorTable = BaseManager<CharacterManager>.Instance.GetGrowFactor(templateData, instanceData.LEVEL, instanceData.Reinforce, instanceData.Rank, instanceData.ENHANCE_GROUP, instanceData.EX_ENHANCE_GROUP, 0, instanceData.AwakeningRank);
                }   
                factorTable.PARENT = instanceData;

                BaseManager<UIManager>.Instance.SetLoadingMessage("Init haObject");
                if (factorTable == null)
                    yield break;

                haObject.TreeIndex = instanceData.TreeIndex;
                haObject.InstanceData = instanceData;

                // The change-color flag is off while the battle tutorial is playing.
                bool bTutorialChangeColor = !BaseManager<BattleTutorialManager>.Instance.PLAY_BATTLE_TUTORIAL;

                haObject.InitObject(factorTable, templateId, teamType, eLanlefenObjectType.E_OBJECT_TYPE_CHARACTER, aiType, bTargetingObject,bTutorialChangeColor, true);
                AddObject(haObject);
            }
        }
        else {
            yield break;
        }

        if (haObject == null)
            yield break;

        _AttachItem(haObject, instanceData);
        BaseObject.ThrowObject(haObject, eThrowEventType.E_THROW_EVENT_TYPE_REFRESH_DEFAULT_PARTS, default(stGetCustomData));
        BaseObject.ThrowObject(haObject, eThrowEventType.E_THROW_EVENT_TYPE_REFRESH_REINFORCE, default(stGetCustomData));

        // The result is published only after parts have loaded, so callers never see an object
        // that is half built.
        while (haObject.CompletePartsLoaded == false) {
            yield return null;
        }

        result.m_Data = haObject;
        result.m_bComplete = true;
    }

    /// <summary>
    /// Returns right away with an empty result. Callers must wait for result.m_bComplete; it is
    /// never set if any step of _Make bails out.
    /// </summary>
    public HaObjectResult MakeCharacter(CharacterInstanceData instanceData, eHavanaTeamType teamType, Vector3 position, Quaternion rotation, eAIType aiType = eAIType.E_AI_TYPE_NONE, bool bTargetingObject = true)
    {
        HaObjectResult result = new HaObjectResult();
        stMakeHaObject makeHaObject = new stMakeHaObject();
        makeHaObject.result = result;
        makeHaObject.instanceData = instanceData;
        makeHaObject.teamType = teamType;
        makeHaObject.position = position;
        makeHaObject.rotation = rotation;
        makeHaObject.aiType = aiType;
        makeHaObject.bTargetingObject = bTargetingObject;

        m_listMakeList.Add(makeHaObject);

        return result;
    }

    public HaObject MakeMonsterCharacter(int monsterId, eHavanaTeamType teamId, Vector3 position, Quaternion rotation) {
        HaObject haObject = null;

        return haObject;
    }

    /// <summary>
    /// Tree indexes 1, 101 and 201 count as main characters.
    /// </summary>
    public bool IsMaincharacter(HaObject haobject)
    {
        bool bResult = false;
        if (haobject.TreeIndex == 1 || haobject.TreeIndex == 101 || haobject.TreeIndex == 201)
            bResult = true;

        return bResult;
    }

    /// <summary>
    /// Unlike GetAllCharacter, dead objects are kept, and only SPAWN (not TOWER) is left out when
    /// bSpawnActive is set.
    /// </summary>
    public List<BaseObject> GetAllCharacterWithDie(bool bSpawnActive = true) {
        List<BaseObject> listBaseObject = new List<BaseObject>();
        foreach (HaObject haObject in m_hashObjects) {
            if (haObject == null)
                continue;

            if (haObject.SelfObject.activeSelf == false)
                continue;

            if (bSpawnActive && haObject.OBJECT_DATA.CategoryType == eCharacterCategory.E_CHARACTER_CATEGORY_SPAWN)
                continue;

            eHavanaTeamType team = (eHavanaTeamType)haObject.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TEAM, null, null, null);
            if (team == eHavanaTeamType.E_TEAM_MONSTER || team == eHavanaTeamType.E_TEAM_PLAYER || team == eHavanaTeamType.E_TEAM_ENEMY_PLAYER) {
                listBaseObject.Add(haObject.OBJECT_DATA);
            }
        }
        return listBaseObject;
    }

    public List<BaseObject> GetAllCharacter(bool bSpawnActive = true) {
        List<BaseObject> listBaseObject = new List<BaseObject>();
        foreach (HaObject haObject in m_hashObjects) {
            if (haObject == null)
                continue;

            if (haObject.SelfObject.activeSelf == false)
                continue;

            if (haObject.ObjectState == eBaseObjectState.E_OBJECT_STATE_DIE)
                continue;

            if (bSpawnActive) {
                if (haObject.OBJECT_DATA.CategoryType == eCharacterCategory.E_CHARACTER_CATEGORY_SPAWN)
                    continue;

                if (haObject.OBJECT_DATA.CategoryType == eCharacterCategory.E_CHARACTER_CATEGORY_TOWER)
                    continue;
            }

            eHavanaTeamType team = (eHavanaTeamType)haObject.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TEAM, null, null, null);
            if(team == eHavanaTeamType.E_TEAM_MONSTER || team == eHavanaTeamType.E_TEAM_PLAYER || team == eHavanaTeamType.E_TEAM_ENEMY_PLAYER) {
                listBaseObject.Add(haObject.OBJECT_DATA);
            }
        }
        return listBaseObject;
    }

    public HaObject GetTower () {
        foreach (HaObject haObject in m_hashObjects) {
            if (haObject.OBJECT_DATA == null)
                continue;

            eCharacterGrade tier = (eCharacterGrade)haObject.OBJECT_DATA.GradeType;
            if (tier !=  eCharacterGrade.E_CHARACTER_GRADE_TOWER) {
                continue;
            }
            return haObject;
        }

        return null;
    }

    public List<HaObject> GetAllHaObject(bool bSpawnActive = true) {
        List<HaObject> listHaObject = new List<HaObject>();
        foreach (HaObject haObject in m_hashObjects) {
            if (haObject == null)
                continue;

            if (haObject.SelfObject.activeSelf == false)
                continue;

            if (haObject.ObjectState == eBaseObjectState.E_OBJECT_STATE_DIE)
                continue;

            if (bSpawnActive) {
                if (haObject.OBJECT_DATA.CategoryType == eCharacterCategory.E_CHARACTER_CATEGORY_SPAWN)
                    continue;

                if (haObject.OBJECT_DATA.CategoryType == eCharacterCategory.E_CHARACTER_CATEGORY_TOWER)
                    continue;
            }

            eHavanaTeamType team = (eHavanaTeamType)haObject.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TEAM, null, null, null);
            if (team == eHavanaTeamType.E_TEAM_MONSTER || team == eHavanaTeamType.E_TEAM_PLAYER || team == eHavanaTeamType.E_TEAM_ENEMY_PLAYER) {
                listHaObject.Add(haObject);
            }
        }
        return listHaObject;
    }

    public List<HaObject> GetMonster() {
        List<HaObject> listHaObject = new List<HaObject>();
        foreach (HaObject haObject in m_hashObjects) {
            if (haObject == null)
                continue;

            if (haObject.SelfObject.activeSelf == false)
                continue;

            if (haObject.ObjectState == eBaseObjectState.E_OBJECT_STATE_DIE)
                continue;

            eHavanaTeamType team = (eHavanaTeamType)haObject.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TEAM, null, null, null);
            if (team == eHavanaTeamType.E_TEAM_MONSTER) {
                listHaObject.Add(haObject);
            }
        }
        return listHaObject;
    }

    public List<BaseObject> GetMasterAlly(eHavanaTeamType teamType) {
        List<BaseObject> listHaObject = new List<BaseObject>();
        foreach (HaObject haObject in m_hashObjects) {
            if (haObject == null)
                continue;

            if (haObject.SelfObject.activeSelf == false)
                continue;

            if (haObject.ObjectState == eBaseObjectState.E_OBJECT_STATE_DIE)
                continue;

            if (haObject.LanlefenObjectType == eLanlefenObjectType.E_OBJECT_TYPE_NONE)
                continue;

            eHavanaTeamType team = (eHavanaTeamType)haObject.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TEAM, null, null, null);
            if (team == teamType) {
                listHaObject.Add(haObject);
            }
        }
        return listHaObject;
    }

    public List<BaseObject> GetAlly(eHavanaTeamType teamType) {
        List<BaseObject> listHaObject = new List<BaseObject>();
        foreach (HaObject haObject in m_hashObjects) {
            if (haObject == null)
                continue;

            if (haObject.SelfObject.activeSelf == false)
                continue;

            if (haObject.ObjectState == eBaseObjectState.E_OBJECT_STATE_DIE)
                continue;

            eHavanaTeamType team = (eHavanaTeamType)haObject.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TEAM, null, null, null);
            if (team == teamType) {
                listHaObject.Add(haObject);
            }
        }
        return listHaObject;
    }

    public List<BaseObject> GetAllyHP(eHavanaTeamType teamType, int _nPerHP)
    {
        List<BaseObject> listHaObject = new List<BaseObject>();
        foreach (HaObject haObject in m_hashObjects)
        {
            if (haObject == null)
                continue;

            if (haObject.SelfObject.activeSelf == false)
                continue;

            if (haObject.ObjectState == eBaseObjectState.E_OBJECT_STATE_DIE)
                continue;

            eHavanaTeamType team = (eHavanaTeamType)haObject.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TEAM, null, null, null);
            if (team == teamType)
            {
                CharacterFactorTable factorTable = haObject.OBJECT_DATA.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_FACTOR_TABLE, null, null, null) as CharacterFactorTable;
                float fMaxHP = FormulaTableManager.Instance.CalcStat(eStatCalcType.DEFENCE_MAX_HP, haObject.OBJECT_DATA);
                float fCurrentHP = factorTable.GetValue(eGrowStatusType.CURRENT_HP);


                // The HP ratio is truncated to a whole percent before comparing, and the test
                // includes the threshold. Example: 79.9 of 100 gives 79, which is counted when
                // _nPerHP is 79.
                if (((int)(fCurrentHP / fMaxHP * 100)) <= _nPerHP)
                    listHaObject.Add(haObject);
            }
        }
        return listHaObject;
    }


    public List<BaseObject> GetAllyWithDieCharacter(eHavanaTeamType teamType) {
        List<BaseObject> listHaObject = new List<BaseObject>();
        foreach (HaObject haObject in m_hashObjects) {
            if (haObject == null)
                continue;

            if (haObject.SelfObject.activeSelf == false)
                continue;

            eHavanaTeamType team = (eHavanaTeamType)haObject.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TEAM, null, null, null);
            if (team == teamType) {
                listHaObject.Add(haObject);
            }
        }

        return listHaObject;
    }

    public void GetEnemy(eHavanaTeamType teamType, ref List<HaObject> refListHaObject) {
        if (refListHaObject == null)
            return;

        foreach (HaObject haObject in m_hashObjects) {
            if (haObject == null)
                continue;

            if (haObject.SelfObject.activeSelf == false)
                continue;

            if (haObject.ObjectState == eBaseObjectState.E_OBJECT_STATE_DIE)
                continue;

            eHavanaTeamType team = (eHavanaTeamType)haObject.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TEAM, null, null, null);
            if (team != teamType) {
                refListHaObject.Add(haObject);
            }
        }
    }

    public List<BaseObject> GetCurrentStageBoss_Eliet_Monster()
    {
        List<BaseObject> listEnemyHaObjcet = new List<BaseObject>();

        foreach (HaObject haObject in m_hashObjects)
        {
            if (haObject == null)
                continue;

            if (haObject.SelfObject.activeSelf == false)
                continue;

            if (haObject.ObjectState == eBaseObjectState.E_OBJECT_STATE_DIE)
                continue;

            eHavanaTeamType team = eHavanaTeamType.E_TEAM_MONSTER;
            if (team != (eHavanaTeamType)haObject.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TEAM, null, null, null))
                continue;

            GameCharacter chaObject = haObject.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_CHARACTER_OBJECT, null, null, null) as GameCharacter;
            if(chaObject != null)
            {
                if (chaObject.ObjectData.GetInteger(eCharacterTemplateDataType.TYPE_GRADE) == (int)eCharacterGrade.E_CHARACTER_GRADE_BOSS
                 || chaObject.ObjectData.GetInteger(eCharacterTemplateDataType.TYPE_GRADE) == (int)eCharacterGrade.E_CHARACTER_GRADE_ELITE)
                {
                    listEnemyHaObjcet.Add(chaObject);
                }
            }
        }
        return listEnemyHaObjcet;
    }

    public BaseObject GetBossMonster() {
        BaseObject bossMonster = null;
        foreach (HaObject haObject in m_hashObjects) {
            if (haObject == null)
                continue;

            if (haObject.SelfObject.activeSelf == false)
                continue;

            if (haObject.ObjectState == eBaseObjectState.E_OBJECT_STATE_DIE)
                continue;

            GameCharacter chaObject = haObject.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_CHARACTER_OBJECT, null, null, null) as GameCharacter;
            if (chaObject != null && chaObject.ObjectData.GetInteger(eCharacterTemplateDataType.TYPE_GRADE) == (int)eCharacterGrade.E_CHARACTER_GRADE_BOSS) {
                bossMonster = haObject.OBJECT_DATA;
            }
        }
        return bossMonster;
    }

    public HaObject GetBossMonsterHaObject()
    {
        foreach (HaObject haObject in m_hashObjects)
        {
            if (haObject == null)
                continue;

            if (haObject.SelfObject.activeSelf == false)
                continue;

            if (haObject.ObjectState == eBaseObjectState.E_OBJECT_STATE_DIE)
                continue;

            GameCharacter chaObject = haObject.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_CHARACTER_OBJECT, null, null, null) as GameCharacter;
            if (chaObject != null && chaObject.ObjectData.GetInteger(eCharacterTemplateDataType.TYPE_GRADE) == (int)eCharacterGrade.E_CHARACTER_GRADE_BOSS)
            {
                return haObject;
            }
        }
        return null;
    }

    public BaseObject GetRaidBossMonster() {
        BaseObject bossMonster = null;
        foreach (HaObject haObject in m_hashObjects) {
            if (haObject == null)
                continue;

            GameCharacter chaObject = haObject.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_CHARACTER_OBJECT, null, null, null) as GameCharacter;
            if (chaObject != null && chaObject.ObjectData.GetInteger(eCharacterTemplateDataType.TYPE_GRADE) == (int)eCharacterGrade.E_CHARACTER_GRADE_BOSS) {
                bossMonster = haObject.OBJECT_DATA;
            }
        }
        return bossMonster;
    }

    public BaseObject GetWorldBossMonster() {
        BaseObject bossMonster = null;
        foreach (HaObject haObject in m_hashObjects) {
            if (haObject == null)
                continue;

            if (haObject.SelfObject.activeSelf == false)
                continue;

            if (haObject as HaObjectWBLink != null)
                continue;

            GameCharacter chaObject = haObject.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_CHARACTER_OBJECT, null, null, null) as GameCharacter;
            if (chaObject != null && chaObject.ObjectData.GetInteger(eCharacterTemplateDataType.TYPE_GRADE) == (int)eCharacterGrade.E_CHARACTER_GRADE_BOSS) {
                bossMonster = haObject.OBJECT_DATA;
            }
        }
        return bossMonster;
    }

    public BaseObject GetTutorialCheracter(string tutorialkey) {
        if(string.IsNullOrEmpty(tutorialkey))
            return null;
        
        BaseObject tutorialBaseObject = null;
        foreach (HaObject haObject in m_hashObjects) {
            if (haObject == null)
                continue;

            if (haObject.SelfObject.activeSelf == false)
                continue;

            if (haObject.IS_MOVIE_ACTOR)
                continue;

            if (tutorialkey == haObject.TUTORIAL_KEY) {
                tutorialBaseObject = haObject.OBJECT_DATA;
                break;
            }
        }
        return tutorialBaseObject;
    }

    public List<BaseObject> GetAlly_BySoldierType(eCharacterSoldier soldierType, int nPer = 80)
    {
        List<BaseObject> result = new List<BaseObject>();

        // Zero is treated as "use the default" of 80 percent.
        if (nPer == 0)
            nPer = 80;

        foreach (HaObject haObject in m_hashObjects)
        {
            if (haObject == null)
                continue;

            if (haObject.SelfObject.activeSelf == false)
                continue;

            if (haObject.ObjectState == eBaseObjectState.E_OBJECT_STATE_DIE)
                continue;

            if (haObject.ObjectData.GetInteger(eCharacterTemplateDataType.TYPE_SOLDIER) != (int)soldierType)
                continue;

            eHavanaTeamType team = (eHavanaTeamType)haObject.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TEAM, null, null, null);
            if (team == eHavanaTeamType.E_TEAM_PLAYER)
            {
                CharacterFactorTable factorTable = haObject.OBJECT_DATA.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_FACTOR_TABLE, null, null, null) as CharacterFactorTable;
                float fMaxHP = FormulaTableManager.Instance.CalcStat(eStatCalcType.DEFENCE_MAX_HP, haObject.OBJECT_DATA);
                float fCurrentHP = factorTable.GetValue(eGrowStatusType.CURRENT_HP);

                // Uses the same truncated, inclusive percent test as GetAllyHP, but looks only at
                // the player team.
                if (((int)(fCurrentHP / fMaxHP * 100)) <= nPer)
                    result.Add(haObject);
            }
        }

        return result;
    }

    public float GetBossMonsterHP() {
        float hp = 0;
        foreach (HaObject haObject in m_hashObjects) {
            if (haObject == null)
                continue;

            if (haObject.SelfObject.activeSelf == false)
                continue;

            GameCharacter chaObject = haObject.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_CHARACTER_OBJECT, null, null, null) as GameCharacter;
            if (chaObject != null && chaObject.ObjectData.GetInteger(eCharacterTemplateDataType.TYPE_GRADE) == (int)eCharacterGrade.E_CHARACTER_GRADE_BOSS) {

                // Returns 0 as soon as a dead boss is found; among live bosses, the last one
                // visited wins.
                if (haObject.ObjectState == eBaseObjectState.E_OBJECT_STATE_DIE) {
                    hp = 0;
                    return hp;
                }
                hp = haObject.FactorTable.GetValue(eGrowStatusType.CURRENT_HP);
            }
        }
        return hp;
    }

    public Dictionary<int, float> GetWorldBossSubCharacterEndState() {
        Dictionary<int /*treeIndex*/, float /*hpPer*/> dic = new Dictionary<int, float>();
        foreach (HaObject haObject in m_hashObjects) {
            if (haObject == null)
                continue;

            if (haObject.SelfObject.activeSelf == false)
                continue;
            if (haObject.OBJECT_DATA.CategoryType !=  eCharacterCategory.E_CHARACTER_CATEGORY_SUB)
                continue;

            eHavanaTeamType team = (eHavanaTeamType)haObject.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TEAM, null, null, null);
            if(team == eHavanaTeamType.E_TEAM_PLAYER) {
                float maxHp = FormulaTableManager.Instance.CalcStat(eStatCalcType.DEFENCE_MAX_HP, haObject.OBJECT_DATA);
                float hp = haObject.FactorTable.GetValue(eGrowStatusType.CURRENT_HP);
                float hpPer = 100;

                // A zero max HP gives 0 percent, which avoids dividing by zero.
                if(maxHp != 0) {
                    hpPer = (hp / maxHp) * 100;
                }
                else {
                    hpPer = 0;
                }

                // Add throws if two player sub characters share a tree index.
                dic.Add(haObject.TreeIndex, hpPer);
            }
        }
        return dic;
    }
    public List<BaseObject> GetEliteMonster(eHavanaTeamType teamType) {
        List<BaseObject> listHaObject = new List<BaseObject>();
        foreach (HaObject haObject in m_hashObjects) {
            if (haObject == null)
                continue;

            if (haObject.SelfObject.activeSelf == false)
                continue;

            if (haObject.ObjectState == eBaseObjectState.E_OBJECT_STATE_DIE)
                continue;

            eHavanaTeamType team = (eHavanaTeamType)haObject.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TEAM, null, null, null);

            // Skips the given team; elites are collected only from the other teams.
            if (team == teamType)
                continue;

            GameCharacter chaObject = haObject.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_CHARACTER_OBJECT, null, null, null) as GameCharacter;
            if (chaObject != null && chaObject.ObjectData.GetInteger(eCharacterTemplateDataType.TYPE_GRADE) == (int)eCharacterGrade.E_CHARACTER_GRADE_ELITE) 
            {
                listHaObject.Add(haObject);
            }
        }
        return listHaObject;
    }

    public void SetAllAISearchMode(List<HaObject> listExceptHaObject, eAIAutoSearchEnemyType eType) {
        foreach (HaObject haObject in m_hashObjects) {
            if (haObject == null)
                continue;

            if (listExceptHaObject != null && listExceptHaObject.Contains(haObject))
                continue;

            if (haObject.ObjectState == eBaseObjectState.E_OBJECT_STATE_DIE)
                continue;

            stGetCustomData data = new stGetCustomData();
            data.Temp_Bool1 = (eType == eAIAutoSearchEnemyType.SET_OPEN_SEARCH) == true;
            BaseObject.ThrowObject(haObject, eThrowEventType.E_THROW_EVENT_TYPE_AUTO_ENEMY_SEARCH_MODE, data);
        }
    }

    // Target Team에 대한 값만 바꾸기 위함.
    public void SetAiSearchModeByTeram(List<HaObject> listExceptHaObject, eAIAutoSearchEnemyType eType, eHavanaTeamType eTeamType)
    {
        foreach (HaObject haObject in m_hashObjects)
        {
            if (haObject == null)
                continue;

            if (listExceptHaObject != null && listExceptHaObject.Contains(haObject))
                continue;

            if (haObject.ObjectState == eBaseObjectState.E_OBJECT_STATE_DIE)
                continue;

            if (haObject.TeamType != eTeamType)
                continue;

            stGetCustomData data = new stGetCustomData();
            data.Temp_Bool1 = (eType == eAIAutoSearchEnemyType.SET_OPEN_SEARCH) == true;
            BaseObject.ThrowObject(haObject, eThrowEventType.E_THROW_EVENT_TYPE_AUTO_ENEMY_SEARCH_MODE, data);
        }
    }

    /// <summary>
    /// Saves the current state and its remaining life time only when it differs from the forced
    /// one. This keeps a repeated force from overwriting the saved state with the forced state, so
    /// the restore can return to what was there before.
    /// </summary>
    public void SetAllForceState(List<HaObject> listExceptHaObject, eHavanaObjectState eObjectState, float fLifeTime = 1000.0f) {
        foreach (HaObject haObject in m_hashObjects) {
            if (haObject == null || haObject.AI == null)
                continue;

            if (listExceptHaObject != null && listExceptHaObject.Contains(haObject))
                continue;

            if (haObject.ObjectState == eBaseObjectState.E_OBJECT_STATE_DIE)
                continue;

            haObject.AI.ClearNextAI(eAIStatus.E_AI_STATUS_NONE);

            int iCondition = (int)eObjectState;
            eHavanaObjectState currentHavanaState = (eHavanaObjectState)haObject.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_CURRENT_HAVANASTATE, null, null, null);
            if (currentHavanaState != eObjectState) {
                haObject.PrevHavanaState = currentHavanaState;
                haObject.PrevHavanaStateLifeTime = haObject.GetCustomDataFloat(eCustomDataType.E_CUSTOM_DATA_TYPE_STATE_LIFE_TIME);
            }
            
            stGetCustomData data = new stGetCustomData();
            data.Temp_Object1 = null;
            data.Temp_Int1 = iCondition;
            data.Temp_Float1 = fLifeTime;
            BaseObject.ThrowObject(haObject, eThrowEventType.E_THROW_EVENT_TYPE_CROWD_CONTROL_SET, data);
            haObject.AI.CrowdControl();
        }
    }

    public void SetForceStateByTeam(List<HaObject> listExceptHaObject, eHavanaObjectState eObjectState, eHavanaTeamType eTeamType, float fLifeTime = 1000.0f)
    {
        foreach (HaObject haObject in m_hashObjects)
        {
            if (haObject == null || haObject.AI == null)
                continue;

            if (listExceptHaObject != null && listExceptHaObject.Contains(haObject))
                continue;

            if (haObject.ObjectState == eBaseObjectState.E_OBJECT_STATE_DIE)
                continue;

            if (haObject.TeamType != eTeamType)
                continue;

            haObject.AI.ClearNextAI(eAIStatus.E_AI_STATUS_NONE);

            int iCondition = (int)eObjectState;
            eHavanaObjectState currentHavanaState = (eHavanaObjectState)haObject.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_CURRENT_HAVANASTATE, null, null, null);
            if (currentHavanaState != eObjectState)
            {
                haObject.PrevHavanaState = currentHavanaState;
                haObject.PrevHavanaStateLifeTime = haObject.GetCustomDataFloat(eCustomDataType.E_CUSTOM_DATA_TYPE_STATE_LIFE_TIME);
            }

            stGetCustomData data = new stGetCustomData();
            data.Temp_Object1 = null;
            data.Temp_Int1 = iCondition;
            data.Temp_Float1 = fLifeTime;
            BaseObject.ThrowObject(haObject, eThrowEventType.E_THROW_EVENT_TYPE_CROWD_CONTROL_SET, data);
            haObject.AI.CrowdControl();
        }
    }

    public void SetRestoreAllForceState(List<HaObject> listExceptHaObject = null) {
        foreach (HaObject haObject in m_hashObjects) {
            if (haObject == null || haObject.AI == null)
                continue;

            if (listExceptHaObject != null && listExceptHaObject.Contains(haObject))
                continue;

            if (haObject.ObjectState == eBaseObjectState.E_OBJECT_STATE_DIE)
                continue;

            SetRestoreForceState(haObject);
        }
    }

    public void SetRestoreForceStateByTeam(List<HaObject> listExceptHaObject, eHavanaTeamType eTeamType)
    {
        foreach (HaObject haObject in m_hashObjects)
        {
            if (haObject == null || haObject.AI == null)
                continue;

            if (listExceptHaObject != null && listExceptHaObject.Contains(haObject))
                continue;

            if (haObject.ObjectState == eBaseObjectState.E_OBJECT_STATE_DIE)
                continue;

            if(haObject.TeamType != eTeamType)
                continue;

            SetRestoreForceState(haObject);
        }
    }

    /// <summary>
    /// Goes back to the state saved by the last force call and cancels any selected skill, so an
    /// order given while the object was forced is not carried out after it is released.
    /// </summary>
    public void SetRestoreForceState(HaObject haObject) {
        if (haObject == null || haObject.AI == null)
            return;

        haObject.AI.ClearNextAI(eAIStatus.E_AI_STATUS_NONE);
        BaseManager<SkillManager>.Instance.CancelSelectedSkill(haObject.OBJECT_DATA);

        stGetCustomData data = new stGetCustomData();
        data.Temp_Int1 = (int)haObject.PrevHavanaState;
        data.Temp_Float1 = haObject.PrevHavanaStateLifeTime;
        BaseObject.ThrowObject(haObject, eThrowEventType.E_THROW_EVENT_TYPE_FORCE_CROWD_CONTROL_SET, data);
        haObject.AI.CrowdControl();
    }

    public void SetMoveLock(HaObject haObject, bool bLock) {
        if ((haObject == null || haObject.AI == null))
            return;

        if (haObject.ObjectState == eBaseObjectState.E_OBJECT_STATE_DIE)
            return;

        // Automatic AI is switched on whether the lock is being set or cleared.
        haObject.AI.LockMove = bLock;
        haObject.AI.SetAuto(eAIAutoType.E_AI_AUTO_ENABLE);
    }

    public void SetAllMoveLock(List<HaObject> listExceptHaObject, bool bLock = true) {
        foreach (HaObject haObject in m_hashObjects) {
            if (haObject == null || haObject.AI == null)
                continue;

            if (listExceptHaObject != null && listExceptHaObject.Contains(haObject))
                continue;

            if (haObject.ObjectState == eBaseObjectState.E_OBJECT_STATE_DIE)
                continue;

            haObject.AI.LockMove = bLock;
            haObject.AI.SetAuto(eAIAutoType.E_AI_AUTO_ENABLE);
        }
    }

    public void SetAllControlType(List<HaObject> listExceptHaObject, eAIControlModeType eControlType) {
        foreach (HaObject haObject in m_hashObjects) {
            if (haObject == null || haObject.AI == null)
                continue;

            if (listExceptHaObject != null && listExceptHaObject.Contains(haObject))
                continue;

            if (haObject.ObjectState == eBaseObjectState.E_OBJECT_STATE_DIE)
                continue;

            stGetCustomData data = new stGetCustomData();
            data.Temp_Object1 = eControlType;
            BaseObject.ThrowObject(haObject, eThrowEventType.E_THROW_EVENT_TYPE_CONTROL_MODE, data);
        }
    }

    public void SetAllColliderEnable(List<HaObject> listExceptHaObject, bool bEnable) {
        foreach (HaObject haObject in m_hashObjects) {
            if (haObject == null || haObject.AI == null)
                continue;

            if (listExceptHaObject != null && listExceptHaObject.Contains(haObject))
                continue;

            if (haObject.ObjectState == eBaseObjectState.E_OBJECT_STATE_DIE)
                continue;

            Collider collider = haObject.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_COLLIDER, null, null, null) as Collider;
            if (collider == null)
                continue;

            collider.enabled = bEnable;
        }
    }

    public void SetAllTargetRemove(List<HaObject> listExceptHaObject) {
        foreach (HaObject haObject in m_hashObjects) {
            if (haObject == null || haObject.AI == null)
                continue;

            if (listExceptHaObject != null && listExceptHaObject.Contains(haObject))
                continue;

            if (haObject.ObjectState == eBaseObjectState.E_OBJECT_STATE_DIE)
                continue;

            stGetCustomData data = new stGetCustomData();
            data.Temp_Object1 = null;
            BaseObject.ThrowObject(haObject, eThrowEventType.E_THROW_EVENT_TYPE_SET_TARGET, data);
        }
    }

    public void TimeSlip(HaObject exceptHaObject, eHavanaTeamType teamtype, float fTimeScale, float fTime) {
        StartCoroutine(_TimeSlip(exceptHaObject, teamtype, fTimeScale, fTime));
    }

    IEnumerator _TimeSlip(HaObject exceptHaObject, eHavanaTeamType teamtype, float fTimeScale, float fTime) {
        foreach (HaObject haObject in m_hashObjects) {
            if (haObject == exceptHaObject) {
                BaseManager<BoardManager>.Instance.ShowBoard(haObject.OBJECT_DATA, false);
                continue;
            }

            if (haObject.TeamType != teamtype)
                continue;

            if (haObject == null)
                continue;

            if (haObject.SelfObject.activeSelf == false)
                continue;

            haObject.RenderDisableObject();
        }

        
        // Time passes with smoothDeltaTime, which follows Time.timeScale, while the realtime
        // variant below does not.
        float felapsedtime = 0.0f;
        while (felapsedtime < fTime) {
            felapsedtime += Time.smoothDeltaTime;
            yield return new WaitForEndOfFrame();
        }

        felapsedtime = 0;
        if (exceptHaObject != null)
            exceptHaObject.UNSCALE_HAOBJECT = false;

        foreach (HaObject haObject in m_hashObjects) {
            if (haObject == exceptHaObject) {
                BaseManager<BoardManager>.Instance.ShowBoard(haObject.OBJECT_DATA, true);
                continue;
            }

            if (haObject.TeamType != teamtype)
                continue;

            if (haObject == null)
                continue;

            if (haObject.SelfObject.activeSelf == false)
                continue;

            haObject.RenderEnableObject();
        }
    }

    public void TimeSlip(HaObject exceptHaObject, float fTimeScale, float fTime) {
        StartCoroutine(_TimeSlip(exceptHaObject, fTimeScale, fTime));
    }

    IEnumerator _TimeSlip(HaObject exceptHaObject, float fTimeScale, float fTime) {
        foreach (HaObject haObject in m_hashObjects) {
            if (haObject == exceptHaObject) {
                BaseManager<BoardManager>.Instance.ShowBoard(haObject.OBJECT_DATA, false);
                continue;
            }

            if (haObject == null)
                continue;

            if (haObject.SelfObject.activeSelf == false)
                continue;

            haObject.RenderDisableObject();
        }

        // Uses real time, so a changed Time.timeScale does not stretch or shrink the wait.
        float fEndTime = Time.realtimeSinceStartup + fTime;
        while (Time.realtimeSinceStartup < fEndTime) {
            yield return new WaitForEndOfFrame();
        }

        if(exceptHaObject != null)
            exceptHaObject.UNSCALE_HAOBJECT = false;

        foreach (HaObject haObject in m_hashObjects) {
            if (haObject == exceptHaObject) {
                BaseManager<BoardManager>.Instance.ShowBoard(haObject.OBJECT_DATA, true);
                continue;
            }

            if (haObject == null)
                continue;

            if (haObject.SelfObject.activeSelf == false)
                continue;

            haObject.RenderEnableObject();
        }
    }

    public void TimeSlipNoneCharacterDisableRender(HaObject exceptHaObject, float fTimeScale, float fTime) {
        StartCoroutine(_TimeSlipNoneCharacterDisableRender(exceptHaObject, fTimeScale, fTime));
    }

    IEnumerator _TimeSlipNoneCharacterDisableRender(HaObject exceptHaObject, float fTimeScale, float fTime) {
        // The previous time scale is put back after the wait, and the excepted object is marked
        // unscaled so it keeps moving at normal speed meanwhile.
        float fPrevTimeScale = Time.timeScale;
        Time.timeScale = fTimeScale;
        CameraController.Instance.m_CurrentTimeScale = fTimeScale;
        if (exceptHaObject != null)
            exceptHaObject.UNSCALE_HAOBJECT = true;

        float fEndTime = Time.realtimeSinceStartup + fTime;
        while (Time.realtimeSinceStartup < fEndTime) {
            yield return new WaitForEndOfFrame();
        }

        Time.timeScale = fPrevTimeScale;
        CameraController.Instance.m_CurrentTimeScale = fPrevTimeScale;
        if (exceptHaObject != null)
            exceptHaObject.UNSCALE_HAOBJECT = false;
    }

    public void RenderDisable_AllBut(HaObject target) {
        foreach (HaObject haObject in m_hashObjects) {
            if (haObject == null)
                continue;

            if (haObject == target)
                continue;

            haObject.RenderDisableObject();
        }
    }

    public void RenderEnable_AllBut(HaObject target) {
        foreach (HaObject haObject in m_hashObjects) {
            if (haObject == target)
                continue;

            haObject.RenderEnableObject();
        }
    }

    public void RenderDisable_AllBut(List<BaseObject> listtarget) {
        foreach (HaObject haObject in m_hashObjects) {
            GameCharacter obj = haObject.OBJECT_DATA;
            if (listtarget.Contains(obj))
                continue;

            // Main-category characters are never hidden or shown by these list-based overloads.
            if (haObject.OBJECT_DATA.CategoryType == eCharacterCategory.E_CHARACTER_CATEGORY_MAIN) {
                continue;
            }

            haObject.RenderDisableObject();
        }
    }

    public void RenderEnable_AllBut(List<BaseObject> listtarget) {
        foreach (HaObject haObject in m_hashObjects) {
            GameCharacter obj = haObject.OBJECT_DATA;
            if (listtarget.Contains(obj))
                continue;

            if (haObject.OBJECT_DATA.CategoryType == eCharacterCategory.E_CHARACTER_CATEGORY_MAIN) {
                continue;
            }

            haObject.RenderEnableObject();
        }
    }

    public eFrozenMode FrozenMode {
        get {
            return m_bFrozen;
        }
    }

    public void Force_Freeze_AllHaObject() {
        m_bFrozen = eFrozenMode.e_FROZEN;
    }

    public void ForceMeltAllHaObject()
    {
        m_bFrozen = eFrozenMode.e_MELT;
    }

    /// <summary>
    /// A single freeze sets the manager to e_FREE, which replaces any global freeze or melt mode.
    /// </summary>
    public void Freeze_HaObject(HaObject HaObj) {

        m_bFrozen = eFrozenMode.e_FREE;
        HaObj.isFrozen = eFrozenMode.e_FROZEN;

    }

    public void Melt_HaObject(HaObject HaObj) {

        m_bFrozen = eFrozenMode.e_FREE;
        HaObj.isFrozen = eFrozenMode.e_MELT;

    }

    public void Freeze_HaObject(HaObject haObject, float fLifeTime) {
        // A life time of zero or less does nothing, so no freeze is started that would never end.
        if (haObject == null || fLifeTime <= 0.0f)
            return;

        StartCoroutine(_Freeze_HaObject(haObject, fLifeTime));
    }

    IEnumerator _Freeze_HaObject(HaObject haObject, float fLifeTime) {
        float fElaspedTime = 0.0f;

        Freeze_HaObject(haObject);

        while (fElaspedTime < fLifeTime) {
            fElaspedTime += Time.smoothDeltaTime;
            yield return new WaitForEndOfFrame();
        }

        Melt_HaObject(haObject);
    }

    public void Despawn_All_HaObject_Effect()
    {
        foreach (HaObject haObj in m_hashObjects)
        {
            if (haObj == null)
                continue;

            if (haObj.SelfTransform == null)
                continue;

            haObj.MAKE_ANIMATION_EFFECT = false;
            haObj.MAKE_SKILL_EFFECT = false;

            Transform EffectParent = BaseObject.GetChildByName(haObj.SelfTransform, HavanaGlobal.EFFECT_ROOT);
            if (EffectParent != null)
                EffectParent.gameObject.SetActive(false);
        }
    }

    protected override void OnCleanManager() {
        StartCoroutine(_CleanHaObject());
    }

    /// <summary>
    /// The cleanup waits until the registry is empty before the base cleanup runs, which depends on
    /// destroyed objects removing themselves from the set.
    /// </summary>
    IEnumerator _CleanHaObject()
    {
        DestroyAllHaObject();
        foreach (HaObject haObject in m_hashObjects)
        {
            GameObject.Destroy(haObject);
        }

        while (m_hashObjects.Count != 0) {
            yield return null;
        }

        base.OnCleanManager();
    }

    public static void DestroyAllHaObject()
    {
        // Destroys every HaObject component found in the scene, including ones that were never
        // registered here.
        HaObject[] hos = FindObjectsOfType(typeof(HaObject)) as HaObject[];
        for (int j = 0; j < hos.Length; j++) {
            GameObject.Destroy(hos[j]);
        }
    }

    public static IEnumerator PrepareMakeEffectPool(List<HaObject> haObjList)
    {
        if (haObjList == null || haObjList.Count < 1)
            yield break;

        // The pooled containers are returned when the using blocks end, so they must not be kept
        // past this coroutine.
        using (var dicHaPrefabNum = RecycledObjectPool.GetContainer<Dictionary<string, int>>())
        {
            using (var dicCharTemplateCalledNum = RecycledObjectPool.GetContainer<Dictionary<CharacterTemplateData, int>>())
            {
                Dictionary<CharacterTemplateData, int> tempDicCharCalledNum = dicCharTemplateCalledNum;
                Dictionary<string, int> tempDicHaPrefabNum = dicHaPrefabNum;

                for (int i = 0; i < haObjList.Count; i++)
                {
                    if (haObjList[i] == null) continue;

                    CharacterTemplateData tempCharTemplate = BaseManager<CharacterManager>.Instance.GetTemplate(haObjList[i].CharacterTemplateID);
                    if (tempCharTemplate == null) continue;

                    string HaPrefabOriginalName = haObjList[i].GetObjectOriginalName();
                    // Counts how many listed objects share each prefab name and each template;
                    // these counts become the number of effect instances to pool.
                    if (!tempDicHaPrefabNum.ContainsKey(HaPrefabOriginalName))
                        tempDicHaPrefabNum.Add(HaPrefabOriginalName, 1);
                    else tempDicHaPrefabNum[HaPrefabOriginalName] += 1;

                    if (!tempDicCharCalledNum.ContainsKey(tempCharTemplate))
                        tempDicCharCalledNum.Add(tempCharTemplate, 1);
                    else tempDicCharCalledNum[tempCharTemplate] += 1;
                }

                yield return PreloadEffectPool(tempDicCharCalledNum, tempDicHaPrefabNum);
            }
        }
    }

    static IEnumerator PreloadEffectPool(Dictionary<CharacterTemplateData, int> DicCharCalledNum, Dictionary<string, int> DicHaPrefabCalledNum)
    {
        if (DicCharCalledNum == null || DicHaPrefabCalledNum == null)
            yield break;

        // The effect bundle is loaded once for the whole preload pass and released after every
        // entry has been drained.
        AssetBundleManager.LoadAssetBundle("effect_data", false);

        using (var tempPreLoadDict = RecycledObjectPool.GetContainer<Dictionary<string, TempPreloadData>>())
        {
            Dictionary<string, TempPreloadData> preloadDic = tempPreLoadDict;

            foreach (KeyValuePair<CharacterTemplateData, int> kvp in DicCharCalledNum)
            {
                int kvpValue = kvp.Value;
                CharacterTemplateData kvpKey = kvp.Key;
                PreloadEffectForCharacter(kvpKey, kvpValue, preloadDic);
            }

            foreach (KeyValuePair<string, int> kvp in DicHaPrefabCalledNum)
            {
                int kvpValue = kvp.Value;
                string kvpKey = kvp.Key;
                PreloadAnimationEffect(kvpKey, kvpValue, preloadDic);
            }

            yield return PreloadEffectDict(preloadDic);
        }

        AssetBundleManager.UnloadAssetBundle("effect_data");
    }

    static IEnumerator PreloadEffectDict(Dictionary<string, TempPreloadData> preloadDict)
    {
        using (var tempPreloadDelList = RecycledObjectPool.GetContainer<List<string>>())
        {
            List<string> tempDeletePreloadList = tempPreloadDelList;
            // Polls every frame until each pending load has finished. Entries are gathered first
            // and removed after the loop, because a Dictionary cannot be changed while it is being
            // enumerated.
            while (preloadDict != null && preloadDict.Count > 0)
            {
                tempDeletePreloadList.Clear();
                foreach (var kvp in preloadDict)
                {
                    TempPreloadData iPreload = kvp.Value;
                    if (iPreload.isAssetLoadFinished)
                    {
                        tempDeletePreloadList.Add(kvp.Key);
                        // A finished load with no prefab is dropped from the dictionary without
                        // being pooled, so one failed asset never blocks the others.
                        if (iPreload.prefabObject == null) continue;

                        // Names containing "_sound" are registered only as prefabs, with no pooled
                        // instances; every other effect gets CallNum instances up front.
                        if (!iPreload.isSoundPrefab)
                            BaseManager<EffectPoolManager>.Instance.AddPoolData(iPreload.prefabObject, iPreload.CallNum);
                        else
                            BaseManager<EffectPoolManager>.Instance.AddPrefabObject(iPreload.prefabObject);
                    }
                    else
                    {
                        // A pending entry with no operation has no way to finish, so it is marked
                        // done here to keep the outer loop from spinning forever.
                        if (iPreload.assetOperation == null)
                        {
                            iPreload.isAssetLoadFinished = true;
                            continue;
                        }
                        if (iPreload.assetOperation.IsDone())
                        {
                            GameObject instObject = iPreload.assetOperation.GetAsset<GameObject>();
                            iPreload.prefabObject = instObject;
                            iPreload.assetOperation = null;
                            iPreload.isAssetLoadFinished = true;
                            // Each finished async load releases one use of "effect_data", to match
                            // the load that was started for it.
                            AssetBundleManager.UnloadAssetBundle("effect_data");
                        }
                    }
                }
                for (int i = 0; i < tempDeletePreloadList.Count; i++)
                {
                    preloadDict.Remove(tempDeletePreloadList[i]);
                }
                yield return null;
            }
        }
    }

    static void PreloadAnimationEffect(string originalPrefabString, int callCount, Dictionary<string, TempPreloadData> preloadDict)
    {
        if (preloadDict == null) return;
        using (var tempPreloadStr = RecycledObjectPool.GetContainer<List<string>>())
        {
            List<string> hitEffectNameList = tempPreloadStr;
            BaseManager<CharacterManager>.Instance.GetAnimationEffectName_PossibleToBeCalled(originalPrefabString, hitEffectNameList);
            for (int i = 0; i < hitEffectNameList.Count; i++)
            {
                string effectName = hitEffectNameList[i];
                if (string.IsNullOrEmpty(effectName)) continue;
                if (preloadDict.ContainsKey(effectName))
                {
                    // As with skill effects, a repeated animation effect keeps the highest call
                    // count seen rather than adding counts together.
                    if (callCount > preloadDict[effectName].CallNum)
                        preloadDict[effectName].CallNum = callCount;
                    continue;
                }
                TempPreloadData newPreloadData = new TempPreloadData(effectName, callCount);
                preloadDict.Add(effectName, newPreloadData);
            }
        }
    }

    static eSkillClientDataProperty targetProperty = eSkillClientDataProperty.EFFECT_DOT_HIT;
    static void PreloadEffectForCharacter(CharacterTemplateData charTemplate, int callCount, Dictionary<string, TempPreloadData> preloadDict)
    {
        if (charTemplate == null || preloadDict == null) return;

        string characterSkillID = charTemplate.GetString(eCharacterTemplateDataType.CHARACTER_SKILL);

        CharacterSkillData characterSkillData = BaseManager<CharacterManager>.Instance.GetCharacterSkillList(characterSkillID);
        if (characterSkillData != null)
        {
            using (var Cont = RecycledObjectPool.GetContainer<HashSet<int>>())
            {
                HashSet<int> SkillClientIDSet = Cont;
                using (var Cont2 = RecycledObjectPool.GetContainer<List<eCharacterSkillProperty>>())
                {
                    List<eCharacterSkillProperty> skillProperties = Cont2;
                    skillProperties.Add(eCharacterSkillProperty.ATTACK);
                    skillProperties.Add(eCharacterSkillProperty.SKILL);
                    skillProperties.Add(eCharacterSkillProperty.LANLEFEN_SKILL);
                    skillProperties.Add(eCharacterSkillProperty.SOCIAL_SKILL);
                    skillProperties.Add(eCharacterSkillProperty.RESERVE_SKILL);

                    using (var Cont3 = RecycledObjectPool.GetContainer<List<string>>())
                    {
                        List<string> skillStrList = Cont3;
                        foreach (eCharacterSkillProperty skillProperty in skillProperties)
                        {
                            List<string> listSkillSlot = characterSkillData.GetListString(skillProperty);
                            if (listSkillSlot != null)
                            {
                                foreach (string skillString in listSkillSlot)
                                {
                                    skillStrList.Add(skillString);
                                }
                            }
                        }

                        foreach (string skillString in skillStrList)
                        {
                            int skillID = HavanaGlobal.GetInteger(skillString);
                            SkillDataSet skillTemplate;
                            if (!BaseManager<SkillManager>.Instance.TryGetSkillDataSet(skillID, out skillTemplate)) continue;
                            // A skill with a non-zero CLIENT_DATA_INDEX contributes that index;
                            // otherwise the skill ID itself is used as the client ID. Zero never
                            // enters the set, and duplicates are skipped because several skills
                            // can share one client module.
                            if (skillTemplate.CLIENT_DATA_INDEX != 0 &&
                                !SkillClientIDSet.Contains(skillTemplate.CLIENT_DATA_INDEX))
                            {
                                SkillClientIDSet.Add(skillTemplate.CLIENT_DATA_INDEX);
                            }
                            else if (skillID != 0 &&
                                     !SkillClientIDSet.Contains(skillID))
                            {
                                SkillClientIDSet.Add(skillID);
                            }
                        }
                    }
                }
                using (var Cont4 = RecycledObjectPool.GetContainer<List<stSkillEffectData?>>())
                {
                    List<stSkillEffectData?> effectDataList = Cont4;
                    foreach (int skillClientID in SkillClientIDSet)
                    {
                        SkillClientDataSet skillClientModule;
                        if (!BaseManager<SkillManager>.Instance.TryGetSkillClientDataSet(skillClientID, out skillClientModule)) continue;

                        // Only client-data properties 7 through 36 are scanned; each index is cast
                        // straight to eSkillClientDataProperty, so renumbering that enum changes
                        // which effect lists get preloaded.
                        for (int i = 7; i <= 36; i++)
                        {
                            // The same pooled list is reused for every property and skill, so
                            // GetSkillEffectList is relied on to fill it with only the current
                            // property's entries.
                            List<stSkillEffectData?> projectileEffectDataList = effectDataList;

                            eSkillClientDataProperty effectClientDataType = (eSkillClientDataProperty)i;

                            if (skillClientModule.GetSkillEffectList(effectClientDataType, ref projectileEffectDataList))
                            {
                                for (int j = 0; j < projectileEffectDataList.Count; j++)
                                {
                                    if (!projectileEffectDataList[j].HasValue)
                                        continue;

                                    string projectileEffect = projectileEffectDataList[j].Value.strEffectName;
                                    int CallCount = callCount;

                                    // When an effect is shared by several characters, the preload
                                    // count is the largest single call count, not the sum.
                                    // Example: counts 2 and 3 give a pool of 3.
                                    if (preloadDict.ContainsKey(projectileEffect))
                                    {
                                        if (CallCount > preloadDict[projectileEffect].CallNum)
                                            preloadDict[projectileEffect].CallNum = CallCount;
                                        continue;
                                    }

                                    TempPreloadData newPreload = new TempPreloadData(projectileEffect, CallCount);
                                    preloadDict.Add(projectileEffect, newPreload);
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    public void CharacterPause(List<HaObject> listExceptHaObject, bool bPause) {
        foreach (HaObject haObject in m_hashObjects)
        {
            if (haObject == null)
                continue;

            if (listExceptHaObject != null && listExceptHaObject.Contains(haObject))
                continue;

            if (haObject.OBJECT_DATA == null)
                continue;

            haObject.OBJECT_DATA.Pause(bPause);
        }
    }
}
