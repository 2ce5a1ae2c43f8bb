/*
 * Runs a small self-contained battle scene around one player character and pooled monsters. On the
 * first enable it creates the UI and touch objects, reads skill templates from a JSON resource,
 * places the character at its spawn point, and spawns one monster at once and two more after 3 and
 * 6 seconds. Skills, effects, monsters and floating boards (damage numbers and HP bars) are
 * spawned from PoolManager SpawnPools, each created the first time it is needed. Every frame,
 * Update advances each owner's boards and LateUpdate steps the active skills, returning finished
 * ones to their pool. Instance is set in Awake and cleared in OnDestroy, so it is only usable
 * while this component exists.
 */
using UnityEngine;
using System.Collections.Generic;
using PathologicalGames;
using SimpleJSON;

public class MiniGameHandler : CacheObject
{
    /// <summary>
    /// Static access point for other scripts; assigned in Awake and reset to null in OnDestroy.
    /// </summary>
    public static MiniGameHandler Instance = null;

    [SerializeField] private Material m_SilhouetteMaterial;

    [SerializeField] private Transform m_CharacterSpawnPos;
    [SerializeField] private List<Transform> m_ListMonsterSpawnPos;
    /// <summary>
    /// Prefab names passed to DataLoader.Load in MiniGameSetting: the first is instantiated once
    /// for the character, and the second is the template for the monster pool.
    /// </summary>
    private readonly string strCharacterName = "Pf_Pc_Leah_00_Mini";
    private readonly string strEnemyName = "Pf_Mon_Gnoll_01_Claw_Mini";
    private MiniGame_GUI GameGUI;
    private GameObject m_TouchObject;
    private MiniGameObject m_Character;
    private MiniGameObject m_monster;

    private SpawnPool MonsterSpawnPool;
    private SpawnPool EffectPool;

    /// <summary>
    /// False until the first OnEnable has run MiniGameSetting; later enables only re-show the UI
    /// objects.
    /// </summary>
    private bool bFirst;
    private float m_fElapsedTime;

    /// <summary>
    /// Effect prefabs by name. A key is added only after a PrefabPool for that prefab has been
    /// registered in EffectPool, so later spawns of that name skip registration.
    /// </summary>
    private Dictionary<string, GameObject> m_dicOriginEffect = new Dictionary<string, GameObject>();

    /// <summary>
    /// The character plus every monster spawned so far, in spawn order; GetEnemy scans it. Reused
    /// pooled monsters are not added twice.
    /// </summary>
    private List<MiniGameObject> m_listTotalMiniObject = new List<MiniGameObject>();

    public MiniGame_GUI GAME_GUI
    {
        get { return GameGUI; }
    }

    /// <summary>
    /// Returns the MiniGameObject found on the same GameObject as the stored reference, or null
    /// before setup and after OnDestroy.
    /// </summary>
    public MiniGameObject Character
    {
        get
        {
            if (m_Character != null)
                return m_Character.GetComponent<MiniGameObject>();
            return null;
        }
    }

    /// <summary>
    /// Returns the first object in spawn order whose team differs from _myteamType and whose state
    /// is not DIE, or null if none qualifies. For example, with [character (player), monster A
    /// dead, monster B alive] and E_TEAM_PLAYER, the character and A are skipped and B is returned.
    /// </summary>
    public MiniGameObject GetEnemy(eHavanaTeamType _myteamType)
    {
        MiniGameObject retObject = null;

        for (int i = 0; i < m_listTotalMiniObject.Count; i++)
        {
            if (m_listTotalMiniObject[i] == null)
                continue;

            if (m_listTotalMiniObject[i].TeamType == _myteamType)
                continue;

            if (m_listTotalMiniObject[i].ObjectState == eBaseObjectState.E_OBJECT_STATE_DIE)
                continue;

            retObject = m_listTotalMiniObject[i];
            break;
        }

        return retObject;
    }

    /// <summary>
    /// Registers the two skill prefabs and the two board pools. Unity runs Awake before the first
    /// OnEnable, so these pools exist before MiniGameSetting spawns anything.
    /// </summary>
    void Awake()
    {
        Instance = this;

        _AddSkill(eSkillType.E_SKILL_TYPE_MISSILE_TARGET, "SKILL_MISSILE_MINI");
        _AddSkill(eSkillType.E_SKILL_TYPE_AREA, "SKILL_AREA_MINI");

        _CreatePool("Board_Damage_mini", eBoardType.E_BOARD_TYPE_DAMAGE, 30);
        _CreatePool("Board_HPBar_mini", eBoardType.E_BOARD_TYPE_HP, 30);
    }

    /// <summary>
    /// The first enable builds the scene. Each later enable re-shows the GUI and touch objects that
    /// OnDisable hid.
    /// </summary>
    void OnEnable()
    {
        if (bFirst == false)
        {
            MiniGameSetting();
            bFirst = true;
        }

        else
        {
            if (GameGUI != null)
                GameGUI.gameObject.SetActive(true);

            if (m_TouchObject != null)
                m_TouchObject.SetActive(true);
        }
    }

    void MiniGameSetting()
    {
        // Both UI prefabs are instantiated with no parent. They are hidden and shown by OnDisable
        // and OnEnable rather than being recreated.
        GameGUI = (GameObject.Instantiate(DataLoader.Load<GameObject>("Pf_Mini_GameStage_UI"))).GetComponent<MiniGame_GUI>();
        m_TouchObject = GameObject.Instantiate(DataLoader.Load<GameObject>("Pf_UI_TouchEvent_Mini")) as GameObject;

        // The settings file is optional. Without it the template dictionary stays empty and
        // GetTemplate returns null for every name.
        TextAsset json = Resources.Load<TextAsset>("MINIGAME_SETTING");
        if (json != null)
        {
            var jsonNode = JSON.Parse(json.text);
            _LoadSettingTemplateData(jsonNode);
        }

        // The character is parented under its spawn point, so it follows that transform.
        GameObject character = GameObject.Instantiate(DataLoader.Load<GameObject>(strCharacterName), m_CharacterSpawnPos.position, m_CharacterSpawnPos.rotation, m_CharacterSpawnPos) as GameObject;
        m_Character = character.GetComponent<MiniGameObject>();
        // The tutorial starts and the character is registered as a GetEnemy candidate only when
        // both the GUI component and the character's MiniGameObject were found.
        if (GameGUI != null && m_Character != null)
        {
            GameGUI.StartTutorial();
            GameGUI.SetCharacter(m_Character.SelfObject);
            m_listTotalMiniObject.Add(m_Character);
        }

        // m_monster refers to the loaded prefab, not a scene instance. It serves as the pool
        // template and as the object passed to Spawn.
        GameObject temp = DataLoader.Load<GameObject>(strEnemyName);
        m_monster = temp.GetComponent<MiniGameObject>();
        if (m_monster != null)
        {
            // With limitInstances and limitFIFO set, a spawn beyond 200 live monsters recycles the
            // oldest instance instead of creating a new one.
            if (MonsterSpawnPool == null)
                MonsterSpawnPool = PathologicalGames.PoolManager.Pools.Create("MINI_MONSTER_POOL");

            PrefabPool linePrefabPool = new PrefabPool(m_monster.transform);

            linePrefabPool.preloadAmount = 1;
            linePrefabPool.limitInstances = true;
            linePrefabPool.limitAmount = 200;
            linePrefabPool.limitFIFO = true;

            MonsterSpawnPool.CreatePrefabPool(linePrefabPool);
        }

        // One monster spawns now. Invoke calls SpawnMonster by name twice more, giving three
        // monsters within six seconds.
        SpawnMonster();

        Invoke("SpawnMonster", 3);
        Invoke("SpawnMonster", 6);
    }

    /// <summary>
    /// Expects a two-level object: each top-level value is a group object whose entries map a
    /// template key to its data. Group names are dropped and all inner keys are flattened into one
    /// dictionary. Top-level values that are not objects are skipped. The same inner key appearing
    /// in two groups makes Dictionary.Add throw.
    /// </summary>
    private void _LoadSettingTemplateData(JSONNode root)
    {
        JSONObject jsonRoot = root as JSONObject;

        if (jsonRoot == null)
            return;

        m_dicMiniGameSettingTemplate.Clear();

        foreach (KeyValuePair<string, JSONNode> data in jsonRoot)
        {
            JSONObject setData = data.Value as JSONObject;

            if (setData == null)
                continue;

            foreach (KeyValuePair<string, JSONNode> skillData in setData)
            {
                MiniGameSetTemplate AddTemplate = new MiniGameSetTemplate(skillData.Key, skillData.Value);
                m_dicMiniGameSettingTemplate.Add(skillData.Key, AddTemplate);
            }
        }
    }

    /// <summary>
    /// Scratch list, so skills are removed from m_listSkill only after the update loop has finished
    /// iterating it.
    /// </summary>
    private List<MiniGame_Skill_Base> m_ListDeleteSkillTemp = new List<MiniGame_Skill_Base>();
    
    void LateUpdate()
    {
        eSkillUpdateResult eUpdateResult = eSkillUpdateResult.E_SKILL_UPDATE_RESULT_NONE;
        MiniGame_Skill_Base cur = null;

        // Once every 60 frames, destroyed or null skill entries are purged; in the frames between,
        // the loop below skips them one by one.
        if(Time.frameCount % 60 == 0)
        {
            m_listSkill.RemoveAll((item => item == null));
        }

        for (int i = 0; i < m_listSkill.Count; ++i)
        {
            cur = m_listSkill[i];
            if (cur == null)
                continue;

            eUpdateResult = cur.UpdateSkill();
            // OK and DOT_WAIT keep the skill running. Lost owner, lost target, dead target and END
            // queue it for removal. Any other result leaves it in the list.
            switch (eUpdateResult)
            {
                // 정상적으로 업데이트 끝난 경우
                case eSkillUpdateResult.E_SKILL_UPDATE_RESULT_OK:
                    break;

                case eSkillUpdateResult.E_SKILL_UPDATE_RESULT_DOT_WAIT:
                    break;

                // Skill 소유자가 없어졌다.
                case eSkillUpdateResult.E_SKILL_UPDATE_RESULT_NOT_OWNER:
                // Skill 타겟이 없어졌다.
                case eSkillUpdateResult.E_SKILL_UPDATE_RESULT_NOT_TARGET:
                // Skill 타겟이 죽엇다.
                case eSkillUpdateResult.E_SKILL_UPDATE_RESULT_DIE_TARGET:
                    m_ListDeleteSkillTemp.Add(cur);
                    break;

                // 스킬이 모두 끝났다.
                case eSkillUpdateResult.E_SKILL_UPDATE_RESULT_END:
                    m_ListDeleteSkillTemp.Add(cur);
                    break;
            }
        }

        // Removal phase. Each queued skill leaves the update list and its object is released.
        for(int i=0; i < m_ListDeleteSkillTemp.Count; i++)
        {
            cur = m_ListDeleteSkillTemp[i];
            if (cur == null)
                continue;

            m_listSkill.Remove(cur);

            // A pooled skill is torn down and despawned back under the pool's transform only if
            // the pool still tracks that instance. If no skill pool exists, the GameObject is
            // destroyed instead.
            if (m_SkillSpawnPool != null)
            {
                if (m_SkillSpawnPool.IsSpawned(cur.SelfTransform) == true)
                {
                    cur.DestroySkill();
                    m_SkillSpawnPool.Despawn(cur.SelfTransform, m_SkillSpawnPool.transform);
                }
            }

            else
            {
                Destroy(cur.SelfObject);
            }
        }

        m_ListDeleteSkillTemp.Clear();
    }

    void Update()
    {
        // Keyboard shortcuts: C spawns one more monster and D returns every monster to its pool.
        if (Input.GetKeyDown(KeyCode.C))
        {
            SpawnMonster();
        }

        if(Input.GetKeyDown(KeyCode.D))
        {
            MonsterSpawnPool.DespawnAll(MonsterSpawnPool.transform);
        }

        // Owners whose board lists became empty are collected in m_arrayList, because the
        // dictionary cannot be modified inside its own foreach.
        foreach(var data in m_dicBoard)
        {
            _UpdateBoard(data);

            if(data.Value.Count == 0)
            {
                m_arrayList.Add(data.Key);
            }
        }

        BaseObject temp = null;
        for(int i=0; i < m_arrayList.Count; ++i)
        {
            temp = m_arrayList[i];
            if(temp != null)
            {
                m_dicBoard.Remove(temp);
            }
        }

        m_arrayList.Clear();
    }

    /// <summary>
    /// Scratch list of board owners to remove from m_dicBoard after the Update loop.
    /// </summary>
    private List<BaseObject> m_arrayList = new List<BaseObject>();

    /// <summary>
    /// Advances one owner's boards. Each board is reactivated if hidden, timed out if it has a
    /// lifetime, updated, and removed once EndBoard is set. With DESTROY_TIME 1.0 the elapsed time
    /// is compared before it is increased, so the board ends in the first frame after its elapsed
    /// time has already passed 1.0. DESTROY_TIME 0 disables the timeout, leaving EndBoard to
    /// UpdateBoard or other callers.
    /// </summary>
    private void _UpdateBoard(KeyValuePair<BaseObject, List<MiniGame_board_base>> data )
    {
        s_listUpdateTemp.Clear();

        MiniGame_board_base temp = null;
        for (int i = 0; i < data.Value.Count; ++i)
        {
            temp = data.Value[i];
            if (temp != null)
            {
                if (temp.SelfObject.activeSelf == false)
                {
                    temp.SelfObject.SetActive(true);
                }
                    
                if (temp.DESTROY_TIME != 0)
                {
                    if (temp.ELAPSED_TIME > temp.DESTROY_TIME)
                    {
                        temp.EndBoard = true;
                    }

                    temp.ELAPSED_TIME += Time.smoothDeltaTime;
                }

                temp.UpdateBoard();

                if (temp.EndBoard == true)
                {
                    // The damage color is reset as the board ends, before it goes back to the
                    // pool.
                    SetBoardData(temp, eBoardDataType.E_BOARD_DATA_SET_RESET_DAMAGE_COLOR);
                    s_listUpdateTemp.Add(temp);
                }
            }
        }

        // Finished boards are removed after the scan, so the list being iterated is not changed.
        // Pooled boards are despawned only if the pool still tracks them; without a pool they are
        // destroyed.
        for (int i = 0; i < s_listUpdateTemp.Count; ++i)
        {
            temp = s_listUpdateTemp[i];

            data.Value.Remove(temp);

            if (m_BoardSpawnPool != null)
            {
                if (m_BoardSpawnPool.IsSpawned(temp.SelfTransform) == true)
                {
                    m_BoardSpawnPool.Despawn(temp.SelfTransform);
                }
            }
            else
                Destroy(temp.SelfObject);
        }

        s_listUpdateTemp.Clear();
    }

    /// <summary>
    /// Spawns one monster at a random spawn point, parented to that point. Random.Range with ints
    /// excludes the upper bound, so with 4 points the index is 0 to 3. At least one spawn position
    /// must be assigned, or the indexer throws.
    /// </summary>
    public void SpawnMonster()
    {
        if (m_monster != null)
        {
            int cnt = m_ListMonsterSpawnPos.Count;
            int index = Random.Range(0, cnt);
            Transform trans = MonsterSpawnPool.Spawn(m_monster.SelfObject, m_ListMonsterSpawnPos[index].position, m_ListMonsterSpawnPos[index].rotation, m_ListMonsterSpawnPos[index]);
            MiniGameObject mon = trans.gameObject.GetComponent<MiniGameObject>();
            // The pool may hand back a recycled instance, so init() runs on every spawn, and
            // Contains keeps a reused monster from being listed twice.
            if(m_listTotalMiniObject != null && mon != null)
            {
                mon.init();
                if(!m_listTotalMiniObject.Contains(mon))
                    m_listTotalMiniObject.Add(mon);
            }
        }
    }

    public void SpawnEffect( string strKey )
    {
    }

    /// <summary>
    /// The replacement monster is spawned before the given one is despawned, so the number of live
    /// monsters stays the same.
    /// </summary>
    public void DespawnMonster(Transform _despawnMonster)
    {
        SpawnMonster();

        MonsterSpawnPool.Despawn(_despawnMonster, MonsterSpawnPool.transform);
    }

    /// <summary>
    /// Hides the UI and touch objects along with this component. OnEnable shows them again.
    /// </summary>
    void OnDisable()
    {
        if (GameGUI != null)
        {
            GameGUI.gameObject.SetActive(false);
        }

        if (m_TouchObject != null)
        {
            m_TouchObject.SetActive(false);
        }
    }

    /// <summary>
    /// Returns everything in all four pools, destroys the UI, touch and character references, and
    /// clears Instance so other scripts stop using this handler.
    /// </summary>
    void OnDestroy()
    {
        if(MonsterSpawnPool != null)
        {
            MonsterSpawnPool.DespawnAll(MonsterSpawnPool.transform);
        }

        if(m_SkillSpawnPool != null)
        {
            m_SkillSpawnPool.DespawnAll(m_SkillSpawnPool.transform);
        }

        if(EffectPool != null)
        {
            EffectPool.DespawnAll(EffectPool.transform);
        }

        if (m_BoardSpawnPool != null)
        {
            m_BoardSpawnPool.DespawnAll(m_BoardSpawnPool.transform);
        }

        if (GameGUI != null)
            GameObject.DestroyImmediate(GameGUI);
        GameGUI = null;

        if (m_TouchObject != null)
            GameObject.DestroyImmediate(m_TouchObject);
        m_TouchObject = null;

        if (m_Character != null)
            DestroyImmediate(m_Character);
        m_Character = null;

        m_monster = null;

        Instance = null;
    }

    /// <summary>
    /// Does nothing while nSkill_1Using is non-zero. Otherwise it sets the value to 15, picks the
    /// first living non-player object as target if none is set, and queues a move toward the
    /// target's current position with Temp_Int1 also 15. The value is set even when no target is
    /// found.
    /// </summary>
    public void FireSkill_1()
    {
        if (m_Character == null)
            return;

        if (m_Character.nSkill_1Using != 0)
            return;

        m_Character.nSkill_1Using = 15;
        if(m_Character.TargetObject == null)
            m_Character.TargetObject = GetEnemy(eHavanaTeamType.E_TEAM_PLAYER);

        if(m_Character.TargetObject != null)
        {
            var ai = m_Character.GetAI();
            if (ai == null)
                return;

            ai.ClearNextAI((eAIStatus.E_AI_STATUS_MOVE));
            stGetCustomData Movetemp = new stGetCustomData();
            Movetemp.Temp_Object1 = m_Character.TargetObject.SelfTransform.position;
            Movetemp.Temp_Bool1 = false;
            Movetemp.Temp_Int1 = 15;
            Movetemp.Temp_Object3 = null;
            Movetemp.Temp_Bool2 = false;
            ai.AddNextAI((eAIStatus.E_AI_STATUS_MOVE), Movetemp);
        }
    }

    /// <summary>
    /// True only while the character's current skill has an index above 3 and has started.
    /// </summary>
    public bool IsSkillFire()
    {
        if (m_Character != null && m_Character.m_CurrentSkill != null && m_Character.m_CurrentSkill.nSkillIndex > 3 && m_Character.m_CurrentSkill.bSkillStart == true)
            return true;

        return false;
    }

    /// <summary>
    /// Same flow as FireSkill_1, using nSkill_2Using and the value 17 in both the flag and
    /// Temp_Int1.
    /// </summary>
    public void FireSkill_2()
    {
        if (m_Character == null)
            return;

        if (m_Character.nSkill_2Using != 0)
            return;

        m_Character.nSkill_2Using = 17;
        if (m_Character.TargetObject == null)
            m_Character.TargetObject = GetEnemy(eHavanaTeamType.E_TEAM_PLAYER);

        if (m_Character.TargetObject != null)
        {
            var ai = m_Character.GetAI();
            if (ai == null)
                return;

            ai.ClearNextAI((eAIStatus.E_AI_STATUS_MOVE));
            stGetCustomData Movetemp = new stGetCustomData();
            Movetemp.Temp_Object1 = m_Character.TargetObject.SelfTransform.position;
            Movetemp.Temp_Bool1 = false;
            Movetemp.Temp_Int1 = 17;
            Movetemp.Temp_Object3 = null;
            Movetemp.Temp_Bool2 = false;
            ai.AddNextAI((eAIStatus.E_AI_STATUS_MOVE), Movetemp);
        }

    }

    /// <summary>
    /// Stores the click state, then adds the silhouette material to the character when it is
    /// selected and removes it when it is deselected.
    /// </summary>
    public void OnClickMainCharacterOrder(bool bClick)
    {
        m_bCharacterClick = bClick;

        if (m_Character == null)
            return;

        if (m_bCharacterClick == true)
            _SetMaterial(m_Character.SelfObject);
        else
            _DisableMaterial(m_Character.SelfObject);
    }

    public bool m_bCharacterClick = false;

    /// <summary>
    /// Acts only while the character is selected. It casts a ray from the current UI touch through
    /// the main camera, up to 100 units against the Terrain layer only, and orders a move to the
    /// hit point.
    /// </summary>
    public void TouchEvent()
    {
        if (m_bCharacterClick == false)
            return;

        if (UICamera.currentTouch == null)
            return;

        Vector3 pos = UICamera.currentTouch.pos;

        Ray ray = Camera.main.ScreenPointToRay(pos);

        // A layer mask bit is built from the layer index that LayerMask.NameToLayer returns for
        // Terrain.
        int layer = 0;
        layer |= 1 << LayerMask.NameToLayer("Terrain");

        RaycastHit hit;
        bool bLayer = Physics.Raycast(ray, out hit, 100, layer);
        if (bLayer == false)
            return;

        Order_Move(hit.point);
    }

    /// <summary>
    /// Replaces any queued AI with a single move to the position. Unlike the skill moves, it passes
    /// Temp_Bool1 and Temp_Bool2 as true and the joystick auto type in Temp_Object3.
    /// </summary>
    public void Order_Move(Vector3 position)
    {
        if (m_Character != null)
        {
            var ai = m_Character.GetAI();
            if (ai != null)
            {
                ai.ClearNextAI(eAIStatus.E_AI_STATUS_NONE); // 예약된 AI 리셋
                stGetCustomData Movetemp = new stGetCustomData();
                Movetemp.Temp_Object1 = position;
                Movetemp.Temp_Bool1 = true;
                Movetemp.Temp_Object2 = null;
                Movetemp.Temp_Object3 = eAIAutoType.E_AI_AUTO_ENABLE_JOYSTICK;
                Movetemp.Temp_Bool2 = true;
                ai.AddNextAI(eAIStatus.E_AI_STATUS_MOVE, Movetemp);
            }
        }

        // The GUI is notified even when no character exists.
        if (GameGUI != null)
            GameGUI.OnClickCharacter();
    }

    /// <summary>
    /// Appends the silhouette as an extra material slot on every skinned mesh, inactive ones
    /// included. Renderer.materials returns a copy of the array, so the resized array must be
    /// assigned back. Each call adds another slot.
    /// </summary>
    void _SetMaterial(GameObject characterData)
    {
        if (m_SilhouetteMaterial == null)
            return;

        if (characterData == null)
            return;

        SkinnedMeshRenderer[] renderers = characterData.GetComponentsInChildren<SkinnedMeshRenderer>(true);

        if (renderers == null || renderers.Length == 0)
            return;

        for (int i = 0; i < renderers.Length; i++)
        {
            var materials = renderers[i].materials;
            System.Array.Resize(ref materials, materials.Length + 1);
            materials[materials.Length - 1] = m_SilhouetteMaterial;
            renderers[i].materials = materials;
        }
    }

    /// <summary>
    /// Looks for the first material whose name contains the silhouette's name. Contains is used
    /// because Unity adds " (Instance)" to instanced material names. The array is then shrunk by
    /// one and assigned back; _SetMaterial puts the silhouette in the last slot, which is the slot
    /// the resize removes.
    /// </summary>
    void _DisableMaterial(GameObject characterData)
    {
        if (m_SilhouetteMaterial == null)
            return;

        if (characterData == null)
            return;

        Renderer[] renderers = characterData.GetComponentsInChildren<SkinnedMeshRenderer>(true);

        if (renderers == null || renderers.Length == 0)
            return;

        for (int i = 0; i < renderers.Length; i++)
        {
            bool isEmpty = false;
            Material[] materials = renderers[i].materials;
            for (int j = 0; j < materials.Length; j++)
            {
                if (materials[j].name.Contains(m_SilhouetteMaterial.name))
                {
                    materials[j] = null;
                    isEmpty = true;
                    break;
                }
            }

            if (isEmpty)
            {
                System.Array.Resize(ref materials, materials.Length - 1);
                renderers[i].materials = materials;
            }
        }
    }

    /// <summary>
    /// Skill templates keyed by their inner JSON key; filled by _LoadSettingTemplateData.
    /// </summary>
    private Dictionary<string, MiniGameSetTemplate> m_dicMiniGameSettingTemplate = new Dictionary<string, MiniGameSetTemplate>();

    /// <summary>
    /// Returns null for an unknown name or when no settings file was loaded.
    /// </summary>
    public MiniGameSetTemplate GetTemplate(string strName)
    {
        MiniGameSetTemplate retTemplate = null;
        m_dicMiniGameSettingTemplate.TryGetValue(strName, out retTemplate);
        return retTemplate;
    }

    private SpawnPool m_SkillSpawnPool;

    /// <summary>
    /// Returns null unless the skill type was registered by _AddSkill and the skill pool exists.
    /// The spawned object is then unparented, so its local position and rotation become world
    /// values: the given transform's position and the given rotation, with unit scale.
    /// </summary>
    private GameObject _MakeSkillObject(eSkillType skillType, Transform position, Quaternion rotate)
    {
        if (m_DicSkillDummyObject.ContainsKey(skillType) == false)
            return null;

        GameObject obj = m_DicSkillDummyObject[skillType];

        // 풀링이 되어야한다.
        if(m_SkillSpawnPool == null || obj == null)
            return null;

        Transform poolTrans = m_SkillSpawnPool.Spawn(obj, position);
        GameObject addObject = poolTrans.gameObject;

        poolTrans.parent = null;
        poolTrans.localPosition = position.position;
        poolTrans.localRotation = rotate;
        poolTrans.localScale = Vector3.one;
        return addObject;
    }

    /// <summary>
    /// Skill prefabs by skill type, used as templates for m_SkillSpawnPool. Dictionary.Add throws
    /// if a type is registered twice.
    /// </summary>
    public Dictionary<eSkillType, GameObject> m_DicSkillDummyObject = new Dictionary<eSkillType, GameObject>();

    /// <summary>
    /// Creates the skill pool on first use and registers the prefab with a 200-instance FIFO limit.
    /// A prefab that fails to load is skipped, so _MakeSkillObject later returns null for that
    /// type.
    /// </summary>
    void _AddSkill(eSkillType skillType, string strName)
    {
        GameObject addObject = DataLoader.Load<GameObject>(strName);
        if(addObject != null)
        {
            if (m_SkillSpawnPool == null)
                m_SkillSpawnPool = PathologicalGames.PoolManager.Pools.Create("SKILL_TYPE_Mini");

            PathologicalGames.PrefabPool linePrefabPool = new PathologicalGames.PrefabPool(addObject.transform);

            linePrefabPool.preloadAmount = 1;
            linePrefabPool.limitInstances = true;
            linePrefabPool.limitAmount = 200;
            linePrefabPool.limitFIFO = true;

            m_SkillSpawnPool.CreatePrefabPool(linePrefabPool);

            m_DicSkillDummyObject.Add(skillType, addObject);
        }
    }

    private List<MiniGame_Skill_Base> m_listSkill = new List<MiniGame_Skill_Base>();
    private List<MiniGame_Skill_Base> m_listCreateSkillTemp = new List<MiniGame_Skill_Base>();

    /// <summary>
    /// Template TYPE 1 creates a target missile and TYPE 2 an area skill; any other value returns
    /// without spawning. Owner must be non-null, since its rotation is read. The new skill gets an
    /// effect from the effect pool, receives its owner and template, and is added to m_listSkill,
    /// which LateUpdate then steps each frame.
    /// </summary>
    public void CreateSkill(MiniGameSetTemplate _SetTemplate, MiniGameObject Owner, Transform position)
    {
        if (_SetTemplate == null)
            return;

        m_listCreateSkillTemp.Clear();

        GameObject skillObject = null;
        eSkillType skillType = eSkillType.E_SKILL_TYPE_NONE;

        if (_SetTemplate.TYPE == 1)
        {
            skillType = eSkillType.E_SKILL_TYPE_MISSILE_TARGET;
        }

        else if (_SetTemplate.TYPE == 2)
        {
            skillType = eSkillType.E_SKILL_TYPE_AREA;
        }

        if (skillType == eSkillType.E_SKILL_TYPE_NONE)
            return;

        skillObject = _MakeSkillObject(skillType, position, Owner.SelfTransform.rotation);

        if (skillObject == null)
            return;

        skillObject.SetActive(true);

        _SetRange(skillObject, _SetTemplate);

        // This effect key is placed at the owner's target, or at the owner itself when there is no
        // target, rather than at the given spawn transform.
        if(_SetTemplate.KEY == "Pf_Effect_MrBen_Leah_Magic_Card_Bomb")
        {
            Vector3 pos = Vector3.zero;
            if(Owner.TargetObject != null)
            {
                pos = Owner.TargetObject.SelfTransform.position;
            }

            else
            {
                pos = Owner.SelfTransform.position;
            }

            skillObject.transform.position = pos;
        }

        if (_SetTemplate.TYPE == 1)
        {
            MiniGame_Skill_Missile missile = skillObject.GetComponent<MiniGame_Skill_Missile>();
            missile.Target = Owner.TargetObject;
            m_listCreateSkillTemp.Add(missile);
        }

        else
        {
            MiniGame_Skill_Area area = skillObject.GetComponent<MiniGame_Skill_Area>();
            m_listCreateSkillTemp.Add(area);
        }

        // The list holds a single skill at this point. The effect is spawned as its child at local
        // zero and rotated like the owner.
        foreach(var data in m_listCreateSkillTemp)
        {
            #region MakeEffectObject

            // The effect pool is created on first use and shared with MakeEffect.
            if (EffectPool == null)
                EffectPool = PathologicalGames.PoolManager.Pools.Create("Mini_Effect_Pool");

            if (EffectPool == null)
                return;

            if (m_dicOriginEffect.ContainsKey(_SetTemplate.KEY) == false)
            {
                GameObject EffectObject = DataLoader.Load<GameObject>(_SetTemplate.KEY);

                PathologicalGames.PrefabPool linePrefabPool = new PathologicalGames.PrefabPool(EffectObject.transform);

                linePrefabPool.preloadAmount = 1;
                linePrefabPool.limitInstances = true;
                // At most 20 live instances per effect from this path; the oldest is recycled when
                // the limit is reached.
                linePrefabPool.limitAmount = 20;
                linePrefabPool.limitFIFO = true;

                EffectPool.CreatePrefabPool(linePrefabPool);

                m_dicOriginEffect.Add(_SetTemplate.KEY, EffectObject);
            }

            if (m_dicOriginEffect.ContainsKey(_SetTemplate.KEY) == false)
                return;

            Transform EffectPoolTransform = EffectPool.Spawn(m_dicOriginEffect[_SetTemplate.KEY], Vector3.zero, Quaternion.identity, data.SelfTransform);

            GameObject __Effect = EffectPoolTransform.gameObject;
            EffectPoolTransform.localPosition = Vector3.zero;
            EffectPoolTransform.rotation = Owner.SelfTransform.rotation;

            // Area effects are detached after placement, so they stay in place in the world
            // instead of following the skill object.
            if (_SetTemplate.TYPE == 2)
            {
                EffectPoolTransform.parent = null;
            }


            #endregion

            if (__Effect == null)
                return;

            data.Owner = Owner;
            data.Template = _SetTemplate;
            data.Init();

            m_listSkill.Add(data);
        }

        m_listCreateSkillTemp.Clear();
    }

    /// <summary>
    /// Spawns a named effect as a child of the given transform, registering its prefab in the
    /// shared effect pool the first time. The prefab pool created here uses default limits, not the
    /// FIFO limit used in CreateSkill.
    /// </summary>
    public GameObject MakeEffect(string _EffectName, Transform position)
    {
        if (EffectPool == null)
            EffectPool = PathologicalGames.PoolManager.Pools.Create("Mini_Effect_Pool");

        if (EffectPool == null)
            return null;

        if(m_dicOriginEffect.ContainsKey(_EffectName) == false)
        {
            GameObject EffectObject = DataLoader.Load<GameObject>(_EffectName);
            PathologicalGames.PrefabPool linePrefabPool = new PathologicalGames.PrefabPool(EffectObject.transform);
            EffectPool.CreatePrefabPool(linePrefabPool);

            m_dicOriginEffect.Add(_EffectName, EffectObject);
        }
        
        if(m_dicOriginEffect.ContainsKey(_EffectName) == false)
            return null;

        Transform EffectPoolTransform = EffectPool.Spawn(m_dicOriginEffect[_EffectName], Vector3.zero, Quaternion.identity, position);

        if (EffectPoolTransform == null)
            return null;

        GameObject EffectPoolGameObject = EffectPoolTransform.gameObject;

        // This effect is moved under the character's current target when there is one. m_Character
        // must be set when this name is requested.
        if (_EffectName == "Pf_Effect_MrBen_Leah_Magic_Card")
        {
            if(m_Character.TargetObject != null)
            {
                EffectPoolTransform.parent = m_Character.TargetObject.SelfTransform;
                EffectPoolTransform.localPosition = Vector3.zero;
            }

            else
            {
                EffectPoolTransform.localPosition = Vector3.zero;
            }
        }

        else
        {
            EffectPoolTransform.localPosition = Vector3.zero;
        }

        return EffectPoolGameObject;
    }

    /// <summary>
    /// Both the box and sphere colliders must exist on the skill object. Both are disabled, then
    /// only the sphere is turned back on with the template's RADIUS, so the box always stays off.
    /// ANGLE is handed to the skill component.
    /// </summary>
    private void _SetRange(GameObject skillObject, MiniGameSetTemplate nodeData)
    {
        if (skillObject == null || nodeData == null)
            return;

        // 범위 설정
        BoxCollider boxCollider = skillObject.GetComponent<BoxCollider>();
        SphereCollider sphereCollaider = skillObject.GetComponent<SphereCollider>();
        float nRadius = nodeData.RADIUS;
        float nAngle = nodeData.ANGLE;

        boxCollider.enabled = false;
        sphereCollaider.enabled = false;

        MiniGame_Skill_Base skill = skillObject.GetComponent<MiniGame_Skill_Base>();
        if(skill != null)
            skill.Angle = nAngle;

        sphereCollaider.enabled = true;
        sphereCollaider.radius = nRadius;
    }

    /// <summary>
    /// Despawns only instances that the effect pool still tracks, returning them under the pool's
    /// transform. The pool must already have been created.
    /// </summary>
    public void DespawnEffect( Transform _transform )
    {
        if(EffectPool.IsSpawned(_transform))
            EffectPool.Despawn(_transform, EffectPool.transform);
    }

    #region Board

    /// <summary>
    /// Boards per owner. GetBoardList creates an empty entry for an owner on first access, and
    /// Update removes the entry once its list is empty.
    /// </summary>
    private Dictionary<BaseObject, List<MiniGame_board_base>> m_dicBoard = new Dictionary<BaseObject, List<MiniGame_board_base>>();
    private List<MiniGame_board_base> s_listUpdateTemp = new List<MiniGame_board_base>();

    private SpawnPool m_BoardSpawnPool;
    /// <summary>
    /// Board prefabs by board type, registered by _CreatePool and read by _GetPrefab.
    /// </summary>
    private System.Collections.Generic.Dictionary<eBoardType, UnityEngine.GameObject> m_dicPrefab = new System.Collections.Generic.Dictionary<eBoardType, UnityEngine.GameObject>();

    /// <summary>
    /// nCount caps live instances of this board prefab. With FIFO, the 31st damage board spawned
    /// while 30 are live reuses the oldest one.
    /// </summary>
    private void _CreatePool(string name, eBoardType boardType, int nCount)
    {
        GameObject addObject = DataLoader.Load<GameObject>(name);
        if (addObject != null)
        {
            if (m_BoardSpawnPool == null)
                m_BoardSpawnPool = PathologicalGames.PoolManager.Pools.Create("Board "); // 풀링 시스템

            PathologicalGames.PrefabPool linePrefabPool = new PathologicalGames.PrefabPool(addObject.transform);

            linePrefabPool.preloadAmount = 1;
            linePrefabPool.limitInstances = true;
            linePrefabPool.limitAmount = nCount;
            linePrefabPool.limitFIFO = true;

            m_BoardSpawnPool.CreatePrefabPool(linePrefabPool);

            m_dicPrefab.Add(boardType, addObject);
        }
    }

    private GameObject _GetPrefab(eBoardType boardType)
    {
        if (m_dicPrefab.ContainsKey(boardType) == false)
            return null;

        return m_dicPrefab[boardType];
    }

    /// <summary>
    /// Spawns a board under the GUI transform with its local transform reset. GameGUI must exist,
    /// which holds only after the first OnEnable. Returns null when the type has no registered
    /// prefab.
    /// </summary>
    private MiniGame_board_base MakeBoard(eBoardType boardType)
    {
        MiniGame_board_base board = null;

        GameObject mPrefab = _GetPrefab(boardType);
        if (m_BoardSpawnPool != null && mPrefab != null)
        {
            Transform tr = m_BoardSpawnPool.Spawn(mPrefab);
            board = tr.GetComponent<MiniGame_board_base>();

            tr.parent = GameGUI.transform;
            tr.localPosition = Vector3.zero;
            tr.localRotation = Quaternion.identity;
            tr.localScale = Vector3.one;
        }

        if (board != null)
        {
            board.Init();
        }

        return board;
    }

    /// <summary>
    /// Points the board at the owner's child named "Board" and appends it to the owner's list, so
    /// Update starts advancing it. Returns null for a null owner or board.
    /// </summary>
    public MiniGame_board_base AddBoard(BaseObject owner, MiniGame_board_base baseBoard, Vector3 position = new Vector3())
    {
        if (owner == null || baseBoard == null)
            return null;

        List<MiniGame_board_base> list = GetBoardList(owner);

        if (list != null)
        {
            stGetCustomData Temp = new stGetCustomData();

            string BoardName = "Board";

            Transform trans = BaseObject.GetChildByName(owner.SelfTransform, BoardName);

            Temp.Temp_Object1 = trans;

            SetBoardData(baseBoard, eBoardDataType.E_BOARD_DATA_SET_TARGET_TRANSFORM, Temp);

            list.Add(baseBoard);
            return baseBoard;
        }

        return null;
    }

    /// <summary>
    /// Spawns a board of the given type and attaches it to the owner; a failed spawn reaches the
    /// other overload with null and returns null.
    /// </summary>
    public MiniGame_board_base AddBoard(BaseObject owner, eBoardType boardType, Vector3 position = new Vector3())
    {
        MiniGame_board_base baseBoard = MakeBoard(boardType);

        return AddBoard(owner, baseBoard, position);
    }

    public void SetBoardData(MiniGame_board_base baseBoard, eBoardDataType dataType, stGetCustomData stSetData = new stGetCustomData())
    {
        if (baseBoard == null)
            return;

        baseBoard.SetData(dataType, stSetData);
    }

    /// <summary>
    /// Applies the data to every board the owner has. An owner with no boards gets an empty entry,
    /// which the next Update removes.
    /// </summary>
    public void SetBoardData(BaseObject owner, eBoardDataType dataType, stGetCustomData stSetData = new stGetCustomData())
    {
        List<MiniGame_board_base> list = GetBoardList(owner);
        if (list != null)
        {
            foreach (MiniGame_board_base board in list)
            {
                if (board != null)
                {
                    board.SetData(dataType, stSetData);
                }
            }
        }
    }

    /// <summary>
    /// Never returns null for a non-null owner, because a missing entry is created first.
    /// </summary>
    private List<MiniGame_board_base> GetBoardList(BaseObject owner)
    {
        List<MiniGame_board_base> ret = null;

        if (m_dicBoard.ContainsKey(owner) == false)
        {
            ret = new List<MiniGame_board_base>();
            m_dicBoard.Add(owner, ret);
        }

        m_dicBoard.TryGetValue(owner, out ret);
        return ret;
    }

    /// <summary>
    /// Collects matching boards first, then removes and despawns them, so the list is not changed
    /// while it is being enumerated.
    /// </summary>
    public void RemoveBoard(BaseObject owner, eBoardType boardType)
    {
        List<MiniGame_board_base> list = GetBoardList(owner);

        if (list != null)
        {
            List<MiniGame_board_base> remList = new List<MiniGame_board_base>();

            foreach (MiniGame_board_base board in list)
            {
                if (board == null)
                    continue;

                if (board.GetBoardType() == boardType)
                {
                    remList.Add(board);
                }
            }

            foreach (MiniGame_board_base remBase in remList)
            {
                if (remBase == null)
                    continue;

                list.Remove(remBase);

                if (m_BoardSpawnPool != null)
                {
                    if (m_BoardSpawnPool.IsSpawned(remBase.SelfTransform) == true)
                    {
                        m_BoardSpawnPool.Despawn(remBase.SelfTransform);
                    }
                }

                else
                    Destroy(remBase.SelfObject);
            }
        }
    }

    #endregion
    /// <summary>
    /// Forwards the kill to the GUI counter; it does nothing before the GUI exists.
    /// </summary>
    public void AddKillCount()
    {
        if (GameGUI != null)
            GameGUI.AddKillCount();
    }
}
