/*
 * Manages eBoardType boards attached to owner objects and drives their lifetime every frame. Init
 * starts a coroutine that does three things in order: it loads the UI root and its camera, then
 * the prefab data set, then registers one PrefabPool per board type in a single shared SpawnPool.
 * AddBoard makes a board from the pool, or loads and instantiates it when its type has no pooled
 * prefab. It then binds the board to a bone or a position and files it under its owner in
 * m_dicBoard. Update counts down each board's delay and lifetime, releases finished boards, and
 * drops owners whose lists have become empty. Each owner's visibility is stored separately, so
 * boards added later follow it.
 */
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;
using UnityEngine;

public class BoardManager : BaseManager<BoardManager>
{

    //===============================================================
    // 매니저
    //===============================================================
    SpawnPool			m_BoardSpawnPool;
    /// <summary>
    /// Root object that every board is parented under. It is loaded once and kept across scene
    /// loads.
    /// </summary>
    GameObject			m_BoardManagerUI				        = null;
    /// <summary>
    /// Camera found under the UI root and exposed through BoardCamera.
    /// </summary>
    Camera				m_BoardCamera						    = null;
    /// <summary>
    /// Prefab tables read by _CreatePool. This is null until LoadCustomDataSet finishes, and
    /// _CreatePool does nothing while it is null.
    /// </summary>
    BoardManagerDataSet	m_BoardDataSet							= null;

    //===============================================================
    // 오브젝트의 BoardList
    //===============================================================
    Dictionary<BaseObject, List<BaseBoard>>	m_dicBoard			= new Dictionary<BaseObject, List<BaseBoard>>();
    /// <summary>
    /// Last visibility set for each owner by ShowBoard. AddBoard applies it to boards added later,
    /// and records true for an owner it has not seen before. Entries stay here when an owner's
    /// boards are cleared.
    /// </summary>
    Dictionary<BaseObject, bool>			m_dic_isOwnerEnable	= new Dictionary<BaseObject, bool>();
    /// <summary>
    /// Board types that have a registered PrefabPool. For a type missing here, every release path
    /// destroys the board instead of despawning it.
    /// </summary>
    Dictionary<eBoardType, GameObject>	    m_dicPrefab			= new Dictionary<eBoardType, GameObject>();
    /// <summary>
    /// Scratch list of owners whose board list became empty during Update. They are removed after
    /// the loop because a Dictionary cannot be changed while it is being enumerated.
    /// </summary>
    List<BaseObject>					    m_arrayList			= new List<BaseObject>();
    /// <summary>
    /// Reused for each owner in _UpdateBoard to collect finished boards without allocating a new
    /// list every frame.
    /// </summary>
    List<BaseBoard>					        s_listUpdateTemp	= new List<BaseBoard>();
    /// <summary>
    /// Set by SetMovie. While true, IsMovieBoard suppresses most board types, and AddBoard shows
    /// boards even before the stage start animation has completed.
    /// </summary>
    bool									m_IsMovie			= false;

    public Camera			BoardCamera			{ get { return m_BoardCamera; } }

    /// <summary>
    /// Set to true only at the end of _makePool, after every pool has been registered.
    /// </summary>
    public bool             INIT_LOADED         { get; set; }
    public BoardManagerDataSet     BOARD_DATA_SET      { get { return m_BoardDataSet; } }

    /// <summary>
    /// Returns at once if the UI root already exists. Otherwise it polls the asset bundle load once
    /// per frame, instantiates the result, keeps it across scene loads and adds it to CLEAN_TARGET.
    /// </summary>
    IEnumerator LoadManagerUI()
    {
        if (m_BoardManagerUI != null)
        {
            yield break;
        }

        var operation = AssetBundleManager.LoadAssetAsync("ui_data", "Board_Manager_UI", typeof(GameObject));
        while (!operation.IsDone())
        {
            yield return null;
        }

        AssetBundleLoadAssetOperation request = operation;
        GameObject objectData = request.GetAsset<GameObject>();
        m_BoardManagerUI = Instantiate(objectData) as GameObject;
        m_BoardCamera = m_BoardManagerUI.GetComponentInChildren<Camera>();

        DontDestroyOnLoad(m_BoardManagerUI);
        CLEAN_TARGET.Add(m_BoardManagerUI);
    }

    /// <summary>
    /// Loads the data set only once. The "ui_data" bundle is unloaded here, after LoadManagerUI has
    /// already taken the UI root from the same bundle; _makePool runs LoadManagerUI first.
    /// </summary>
    IEnumerator LoadCustomDataSet()
    {
        if (m_BoardDataSet == null)
        {
            var operation = AssetBundleManager.LoadAssetAsync("ui_data", "CustomDataSet", typeof(GameObject));
            while (!operation.IsDone())
            {
                yield return new WaitForEndOfFrame();
            }

            AssetBundleLoadAssetOperation request = operation;
            GameObject objectData = request.GetAsset<GameObject>();

            objectData			= Instantiate(objectData) as GameObject;
            m_BoardDataSet	    = objectData.GetComponent<BoardManagerDataSet>();

            AssetBundleManager.UnloadAssetBundle("ui_data");
        }
    }

    /// <summary>
    /// LOAD_COUNT is raised here and lowered only when _makePool finishes, so anything that watches
    /// it waits until the pools exist.
    /// </summary>
    public override void Init()
    {
        LOAD_COUNT++;
        StartCoroutine(_makePool());
    }

    /// <summary>
    /// Another way to receive the UI root. A null object is ignored; otherwise the object replaces
    /// the root and the camera is read from its children.
    /// </summary>
    void CB_UILoadComplete(GameObject uiObject, params object[] paramData)
    {
        if (uiObject == null)
        {
            return;
        }

        m_BoardManagerUI = uiObject;
        m_BoardCamera = uiObject.GetComponentInChildren<Camera>();
    }

    /// <summary>
    /// The order of steps matters: pools are created from m_BoardDataSet, and spawned boards are
    /// parented under the UI root. Each count becomes that pool's instance cap. With FIFO limiting,
    /// a 201st DAMAGE board in use recycles the oldest one instead of creating a new instance.
    /// </summary>
    IEnumerator _makePool()
    {
        yield return StartCoroutine(LoadManagerUI());
        yield return StartCoroutine(LoadCustomDataSet());

        _CreatePool(eBoardType.E_BOARD_TYPE_EVADE,						200);
        _CreatePool(eBoardType.E_BOARD_TYPE_HP,							200);
        _CreatePool(eBoardType.E_BOARD_TYPE_MAIN_HP,					200);
        _CreatePool(eBoardType.E_BOARD_TYPE_SUB_HP,						200);
        _CreatePool(eBoardType.E_BOARD_TYPE_DAMAGE,						200);
        _CreatePool(eBoardType.E_BOARD_TYPE_CRITICAL_DAMAGE,			200);
        _CreatePool(eBoardType.E_BOARD_TYPE_SELF_DAMAGE,				100);
        _CreatePool(eBoardType.E_BOARD_TYPE_SELF_CRITICAL_DAMAGE,		200);
        _CreatePool(eBoardType.E_BOARD_TYPE_CUSTOM_TEXT,				200);
        _CreatePool(eBoardType.E_BOARD_TYPE_HEAL,						50);
        _CreatePool(eBoardType.E_BOARD_TYPE_FAILED,						50);
        _CreatePool(eBoardType.E_BOARD_TYPE_CONCEN_ATTACK,				10);
        _CreatePool(eBoardType.E_BOARD_TYPE_MOVIE_CHATTING,				20);
        _CreatePool(eBoardType.E_BOARD_TYPE_MOVIE_EMOTICON,				20);
        _CreatePool(eBoardType.E_BOARD_TYPE_SKILL_CANCEL,				10);

        LOAD_COUNT--;
        INIT_LOADED = true;
    }

    /// <summary>
    /// Forgets every owner's boards and returns all pooled instances at once. m_dic_isOwnerEnable
    /// is kept. Does nothing if no pool was ever created.
    /// </summary>
    public void AllDespawnPoolData()
    {
        if (m_BoardSpawnPool == null)
        {
            return;
        }

        m_dicBoard.Clear();
        m_BoardSpawnPool.DespawnAll(m_BoardSpawnPool.transform);
    }

    /// <summary>
    /// Skipped entirely while m_PauseUpdate is set. Empty lists are collected during the loop and
    /// removed afterwards. This also drops the empty entries that GetBoardList creates when it is
    /// asked about an owner that has no boards.
    /// </summary>
    void Update()
    {
        if (m_PauseUpdate)
        {
            return;
        }

        // 생성된 타입 안의 이펙트들을 업데이트 시켜줌
        foreach (KeyValuePair<BaseObject, List<BaseBoard>> data in m_dicBoard)
        {
            _UpdateBoard(data);

            if (data.Value.Count == 0)
            {
                m_arrayList.Add(data.Key);
            }
        }

        BaseObject owner = null;
        // Null entries are not passed to Remove, because a Dictionary rejects null keys.
        for (int i = 0; i < m_arrayList.Count; i++)
        {
            owner = m_arrayList[i];
            if (owner != null)
            {
                m_dicBoard.Remove(owner);
            }
        }

        m_arrayList.Clear();
    }

    public void SetMovie(bool isMovie)
    {
        m_IsMovie = isMovie;
    }

    /// <summary>
    /// Does nothing until the stage start animation has completed. AddBoard marks a board added
    /// before that point as started and keeps it inactive; the first update after the animation
    /// activates it and clears the mark.
    /// </summary>
    void _UpdateBoard(KeyValuePair<BaseObject, List<BaseBoard>> data)
    {
        if (!BaseManager<UserManager>.Instance.PlayStageInfo.m_bCompleteStartAnimation)
        {
            return;
        }

        s_listUpdateTemp.Clear();
        BaseBoard baseBoard = null;
        for (int i = 0; i < data.Value.Count; i++)
        {
            baseBoard = data.Value[i];
            if (baseBoard != null)
            {
                if (baseBoard.IsStartedBoard())
                {
                    baseBoard.SelfObject.SetActive(true);
                    baseBoard.SetStartedBoard(false);
                }

                // HideAnimation runs for every board, shown or not, before the visibility check.
                // After that check, hidden boards keep their timers frozen.
                baseBoard.HideAnimation();
                if (!baseBoard.m_bShow)
                {
                    continue;
                }

                // While a delay remains, the board stays inactive and the delay shrinks by the
                // smoothed frame time, clamped at zero. The board appears on the frame after the
                // delay runs out.
                if (baseBoard.DELAY_TIME > 0f)
                {
                    baseBoard.DELAY_TIME -= Time.smoothDeltaTime;
                    if (baseBoard.DELAY_TIME < 0.0f)
                    {
                        baseBoard.DELAY_TIME = 0.0f;
                    }

                    if (baseBoard.SelfObject.activeSelf)
                    {
                        baseBoard.SelfObject.SetActive(false);
                    }
                }
                else
                {
                    if (!baseBoard.SelfObject.activeSelf)
                    {
                        baseBoard.SelfObject.SetActive(true);
                    }

                    // A DESTROY_TIME of zero means the board never ends by time. The check runs
                    // before the increment. With DESTROY_TIME 1.0 and frames of 0.4, the elapsed
                    // time goes 0, 0.4, 0.8, 1.2, so EndBoard is set on the fourth updated frame.
                    if (baseBoard.DESTROY_TIME != 0f)
                    {
                        if (baseBoard.ELAPSED_TIME > baseBoard.DESTROY_TIME)
                        {
                            baseBoard.EndBoard = true;
                        }
                        baseBoard.ELAPSED_TIME += Time.smoothDeltaTime;
                    }
                    baseBoard.UpdateBoard();

                    if (baseBoard.EndBoard)
                    {
                        // The damage color is reset before release, because pooled instances are
                        // reused by later boards.
                        SetBoardData(baseBoard, eBoardDataType.E_BOARD_DATA_SET_RESET_DAMAGE_COLOR);
                        s_listUpdateTemp.Add(baseBoard);
                    }
                }
            }
        }

        // Finished boards are removed only after the loop, because removing them while indexing
        // the same list would skip the next board. A pooled board is despawned only if the pool
        // still counts it as spawned.
        for (int i = 0; i < s_listUpdateTemp.Count; i++)
        {
            baseBoard = s_listUpdateTemp[i];
            data.Value.Remove(baseBoard);

            SpawnPool spawnPool = _GetSpawnPool(baseBoard.GetBoardType());
            if (spawnPool != null && _GetPrefab(baseBoard.GetBoardType()) != null)
            {
                if (spawnPool.IsSpawned(baseBoard.SelfTransform))
                {
                    spawnPool.Despawn(baseBoard.SelfTransform);
                }
            }
            else
            {
                // With no pool or no pooled prefab for the type, boards were created by
                // NGUITools.AddChild, so destroying them is the only way to release them.
                Destroy(baseBoard.SelfObject);
            }
        }
        s_listUpdateTemp.Clear();
    }

    /// <summary>
    /// Uses the pool when the type has a registered prefab. Otherwise it loads the prefab path that
    /// GameSetting gives for the type and instantiates it under the UI root with
    /// NGUITools.AddChild. Returns null when neither path yields a BaseBoard. Init is called on
    /// every board made, whether new or recycled.
    /// </summary>
    BaseBoard MakeBoard(eBoardType boardType)
    {
        BaseBoard baseBoard		= null;
        SpawnPool spawnPool		= _GetSpawnPool(boardType);
        GameObject prefabData	= _GetPrefab(boardType);

        if (spawnPool != null && prefabData != null)
        {
            Transform transform = spawnPool.Spawn(prefabData);
            baseBoard = transform.GetComponent<BaseBoard>();
            // A recycled instance is reparented under the UI root and its local transform is
            // reset, so it does not keep its previous placement.
            transform.parent = m_BoardManagerUI.transform;
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;
            transform.localScale = Vector3.one;
        }
        else
        {
            GameObject prefab = DataLoader.Load<GameObject>(BaseManager<GameSetting>.Instance.GetBoardData(boardType));
            if (prefab != null)
            {
                GameObject newObject = NGUITools.AddChild(m_BoardManagerUI, prefab);
                baseBoard = newObject.GetComponent<BaseBoard>();
            }
        }

        if (baseBoard != null)
        {
            baseBoard.Init();
        }

        return baseBoard;
    }

    GameObject _GetPrefab(eBoardType boardType)
    {
        if (!m_dicPrefab.ContainsKey(boardType))
        {
            return null;
        }

        return m_dicPrefab[boardType];
    }

    /// <summary>
    /// All board types share the single pool. It stays null until _CreatePool finds at least one
    /// default prefab.
    /// </summary>
    SpawnPool _GetSpawnPool(eBoardType boardType)
    {
        return m_BoardSpawnPool;
    }

    //===============================================================
    // 몬스터 보드
    //===============================================================
    public void ShowAllBoard(eBoardType boardType, bool bEnabled)
    {
        // Toggles every board of the given type across all owners. Boards that follow an animation
        // bone are toggled only while their target is active in the hierarchy; other boards are
        // always toggled. Unlike ShowBoard, this does not update m_dic_isOwnerEnable.
        foreach (KeyValuePair<BaseObject, List<BaseBoard>> data in m_dicBoard)
        {
            List<BaseBoard> arrList = data.Value;
            if (arrList == null)
            {
                continue;
            }

            foreach (BaseBoard board in arrList)
            {
                if (board.GetBoardType() == boardType)
                {
                    if (board.TARGET_TYPE == BaseBoard.eBoardTargetPositionType.E_BOARD_TARGET_TYPE_ANIMATION)
                    {
                        if (board.Target != null)
                        {
                            if (board.Target.gameObject.activeInHierarchy)
                            {
                                board.ShowBoard(bEnabled);
                            }
                        }
                    }
                    else
                    {
                        board.ShowBoard(bEnabled);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Works like the ShowBoard below, except that boards whose type is in arrIgnoreType are always
    /// shown, whatever bEnable is. The owner's stored visibility becomes bEnable either way.
    /// </summary>
    public void ShowBoard(BaseObject owner, bool bEnable,eBoardType[] arrIgnoreType)
    {
        List<BaseBoard> arrList = GetBoardList(owner);

        foreach (BaseBoard baseBoard in arrList)
        {
            if (baseBoard == null)
            {
                continue;
            }
            if (baseBoard.IsOneOf(arrIgnoreType))
            {
                baseBoard.ShowBoard(true);
            }
            else
                baseBoard.ShowBoard(bEnable);
        }

        if (m_dic_isOwnerEnable.ContainsKey(owner))
        {
            m_dic_isOwnerEnable[owner] = bEnable;
        }
        else
            m_dic_isOwnerEnable.Add(owner, bEnable);
    }

    /// <summary>
    /// Applies bEnable to all of the owner's boards and stores it, so boards added later through
    /// AddBoard start with the same visibility. A null owner is ignored.
    /// </summary>
    public void ShowBoard(BaseObject owner, bool bEnable)
    {
        if (owner == null)
        {
            return;
        }

        List<BaseBoard> arrList = GetBoardList(owner);
        if (arrList != null)
        {
            foreach (BaseBoard baseBoard in arrList)
            {
                if (baseBoard == null)
                {
                    continue;
                }
                baseBoard.ShowBoard(bEnable);
            }
        }

        if (m_dic_isOwnerEnable.ContainsKey(owner))
        {
            m_dic_isOwnerEnable[owner] = bEnable;
        }
        else
            m_dic_isOwnerEnable.Add(owner, bEnable);
    }

    //===============================================================
    // 몬스터 보드
    //===============================================================
    public BaseBoard AddBoard(BaseObject owner, BaseBoard baseBoard,Vector3 position = default(Vector3))
    {
        // Returns null for a null owner or a null board.
        if (owner == null || baseBoard == null)
        {
            return null;
        }

        // GetBoardList creates the owner's list if it is missing, so from here on the owner is
        // registered in m_dicBoard.
        List<BaseBoard> arrList = GetBoardList(owner);
        if (arrList != null)
        {
            stGetCustomData tempStGetData = new stGetCustomData();

            // Animation-targeted boards follow the owner's child transform named by BONE_NAME, or
            // "Board" when none is set. Position-targeted boards receive the given position. Other
            // target types get neither.
            if (baseBoard.m_setTarget == BaseBoard.eBoardTargetPositionType.E_BOARD_TARGET_TYPE_ANIMATION)
            {
                string boneName = "Board";
                if (!string.IsNullOrEmpty(baseBoard.BONE_NAME))
                {
                    boneName = baseBoard.BONE_NAME;
                }

                Transform boardTransform		= BaseObject.GetChildByName(owner.SelfTransform, boneName);
                tempStGetData.Temp_Object1	= boardTransform;
                SetBoardData(baseBoard, eBoardDataType.E_BOARD_DATA_SET_TARGET_TRANSFORM, tempStGetData);
            }
            else if(baseBoard.m_setTarget == BaseBoard.eBoardTargetPositionType.E_BOARD_TARGET_TYPE_POSITION)
            {
                tempStGetData.Temp_Object1 = position;
                SetBoardData(baseBoard, eBoardDataType.E_BOARD_DATA_SET_TARGET_POSITION, tempStGetData);
            }
            

            arrList.Add(baseBoard);

            // Once the stage start animation has completed, or during a movie, the board is shown
            // at once using the owner's stored visibility. If none is stored, true is recorded and
            // used. Before that point, the board is marked started and deactivated, and
            // _UpdateBoard activates it later.
            if (BaseManager<UserManager>.Instance.PlayStageInfo.m_bCompleteStartAnimation ||
                m_IsMovie)
            {
                if (m_dic_isOwnerEnable.ContainsKey(owner))
                {
                    baseBoard.ShowBoard(m_dic_isOwnerEnable[owner]);
                }
                else
                {
                    m_dic_isOwnerEnable.Add(owner, true);
                    baseBoard.ShowBoard(true);
                }
            }
            else
            {
                baseBoard.SetStartedBoard(true);
                baseBoard.SelfObject.SetActive(false);
            }

            return baseBoard;
        }

        return null;
    }

    /// <summary>
    /// Returns true when a board of this type must be suppressed. During a movie, that is every
    /// type except chatting, emoticon and heal boards; outside a movie, nothing is suppressed. For
    /// example, a DAMAGE board during a movie gives true, so AddBoard by type returns null without
    /// making it.
    /// </summary>
    public bool IsMovieBoard(eBoardType boardType)
    {
        if (m_IsMovie)
        {
            switch (boardType)
            {
                case eBoardType.E_BOARD_TYPE_MOVIE_CHATTING:
                case eBoardType.E_BOARD_TYPE_MOVIE_EMOTICON:
                case eBoardType.E_BOARD_TYPE_HEAL:
                    return false;
                default:
                    return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Makes nothing for a suppressed type. If MakeBoard yields null, the other overload returns
    /// null as well.
    /// </summary>
    public BaseBoard AddBoard(BaseObject owner, eBoardType boardType,Vector3 position = default(Vector3))
    {
        if (IsMovieBoard(boardType))
        {
            return null;
        }

        BaseBoard baseBoard = MakeBoard(boardType);
        return AddBoard(owner, baseBoard,position);
    }

    /// <summary>
    /// Sends the same data to every board of the owner. The next overload limits it to one board
    /// type, and the one after that to a single board.
    /// </summary>
    public void SetBoardData(BaseObject owner, eBoardDataType dataType, stGetCustomData stSetData = default(stGetCustomData))
    {
        List<BaseBoard> arrList = GetBoardList(owner);
        if (arrList != null)
        {
            foreach (BaseBoard baseBoard in arrList)
            {
                if (baseBoard == null)
                {
                    continue;
                }

                baseBoard.SetData(dataType, stSetData);
            }
        }
    }

    public void SetBoardData(BaseObject owner,eBoardType boardType,eBoardDataType dataType, stGetCustomData stSetData = default(stGetCustomData))
    {
        List<BaseBoard> arrList = GetBoardList(owner);
        if (arrList != null)
        {
            foreach (BaseBoard baseBoard in arrList)
            {
                if (baseBoard == null)
                {
                    continue;
                }
                if (baseBoard.GetBoardType() == boardType)
                    baseBoard.SetData(dataType, stSetData);
            }
        }
    }

    public void SetBoardData(BaseBoard baseBoard,eBoardDataType dataType, stGetCustomData stSetData = default(stGetCustomData))
    {
        if (baseBoard == null)
        {
            return;
        }

        baseBoard.SetData(dataType, stSetData);
    }

    /// <summary>
    /// Never returns null. An owner without an entry gets a new empty list, and Update drops it
    /// again while it stays empty.
    /// </summary>
    List<BaseBoard> GetBoardList(BaseObject owner)
    {
        List<BaseBoard>					  arrList = null;
        if (!m_dicBoard.ContainsKey(owner))
        {
            arrList = new List<BaseBoard>();
            m_dicBoard.Add(owner, arrList);
        }
        m_dicBoard.TryGetValue(owner, out arrList);

        return arrList;
    }

    /// <summary>
    /// Removes the board from the owner's list and releases it: despawned when its type is pooled
    /// and it is still spawned, otherwise destroyed. The board is released even if it was not in
    /// the owner's list.
    /// </summary>
    public void RemoveBoard(BaseObject owner, BaseBoard baseBoard)
    {
        if (baseBoard == null)
        {
            return;
        }

        List<BaseBoard> arrList = GetBoardList(owner);
        if (arrList != null)
        {
            arrList.Remove(baseBoard);

            SpawnPool spawnPool = _GetSpawnPool(baseBoard.GetBoardType());
            if (spawnPool != null && _GetPrefab(baseBoard.GetBoardType()) != null)
            {
                if (spawnPool.IsSpawned(baseBoard.SelfTransform))
                {
                    spawnPool.Despawn(baseBoard.SelfTransform);
                }
            }
            else
            {
                Destroy(baseBoard.SelfObject);
            }
        }
    }

    public void RemoveBoard(BaseObject owner, eBoardType boardType)
    {
        List<BaseBoard>  arrList = GetBoardList(owner);
            
        if (arrList != null)
        {
            // Matching boards are collected first and removed in a second pass, because removing
            // from the list inside its foreach would throw.
            List<BaseBoard> arrRemoveBoard = new List<BaseBoard>();
            foreach (BaseBoard boardData in arrList)
            {
                if (boardData == null)
                {
                    continue;
                }

                if (boardData.GetBoardType() == boardType)
                {
                    arrRemoveBoard.Add(boardData);
                }
            }

            foreach (BaseBoard removeBoard in arrRemoveBoard)
            {
                if (removeBoard == null)
                {
                    continue;
                }

                arrList.Remove(removeBoard);
                SpawnPool spawnPool = _GetSpawnPool(removeBoard.GetBoardType());
                if (spawnPool != null && _GetPrefab(removeBoard.GetBoardType()) != null)
                {
                    if (spawnPool.IsSpawned(removeBoard.SelfTransform))
                    {
                        spawnPool.Despawn(removeBoard.SelfTransform);
                    }
                }
                else
                {
                    Destroy(removeBoard.SelfObject);
                }
            }
        }
    }

    /// <summary>
    /// Releases every board of the owner in the same way as RemoveBoard, then drops the owner's
    /// entry. The owner's stored visibility is kept.
    /// </summary>
    public void ClearBoard(BaseObject owner)
    {
        List<BaseBoard> arrList = GetBoardList(owner);

        foreach (BaseBoard baseBoard in arrList)
        {
            if (baseBoard == null)
            {
                continue;
            }

            SpawnPool spawnPool = _GetSpawnPool(baseBoard.GetBoardType());
            if (spawnPool != null && _GetPrefab(baseBoard.GetBoardType()) != null)
            {
                if (spawnPool.IsSpawned(baseBoard.SelfTransform))
                {
                    spawnPool.Despawn(baseBoard.SelfTransform);
                }
            }
            else
            {
                Destroy(baseBoard.SelfObject);
            }

        }

        m_dicBoard.Remove(owner);
    }

    /// <summary>
    /// Releases the boards of all owners, then empties m_dicBoard. Unlike AllDespawnPoolData, it
    /// releases boards one by one, so boards made without the pool are destroyed as well.
    /// </summary>
    public void Clear()
    {
        foreach(KeyValuePair<BaseObject,List<BaseBoard>> data in m_dicBoard)
        {
            foreach (BaseBoard baseBoard in data.Value)
            {
                if (baseBoard == null)
                {
                    continue;
                }

                SpawnPool spawnPool = _GetSpawnPool(baseBoard.GetBoardType());
                if (spawnPool != null && _GetPrefab(baseBoard.GetBoardType()) != null)
                {
                    if (spawnPool.IsSpawned(baseBoard.SelfTransform))
                    {
                        spawnPool.Despawn(baseBoard.SelfTransform);
                    }
                }
                else
                {
                    Destroy(baseBoard.SelfObject);
                }
            }
        }
        m_dicBoard.Clear();
    }

    /// <summary>
    /// Registers a pool entry for a board type when the data set has a default prefab for it. Types
    /// without one stay out of m_dicPrefab and use the fallback path in MakeBoard. The shared
    /// SpawnPool is created for the first such type; it survives scene loads and is added to
    /// CLEAN_TARGET.
    /// </summary>
    void _CreatePool(eBoardType boardType, int nCount)
    {
        if (m_BoardDataSet == null)
        {
            return;
        }

        GameObject boardPrefabData = m_BoardDataSet.GetDefaultBoard(boardType);
        if (boardPrefabData != null)
        {
            if (m_BoardSpawnPool == null)
            {
                m_BoardSpawnPool = PoolManager.Pools.Create(" POOL");

                m_BoardSpawnPool.dontDestroyOnLoad = true;
                CLEAN_TARGET.Add(m_BoardSpawnPool.gameObject);
            }

            // One instance is preloaded. The instance count is capped at nCount, and with FIFO
            // limiting, a spawn past the cap reuses the oldest spawned instance.
            PrefabPool loadPool	= new PrefabPool(boardPrefabData.transform);
            loadPool.preloadAmount		= 1;
            loadPool.limitInstances		= true;
            loadPool.limitAmount		= nCount;
            loadPool.limitFIFO			= true;

            m_BoardSpawnPool.CreatePrefabPool(loadPool);
            // Dictionary.Add throws on a repeated type, so each type can be registered only once.
            m_dicPrefab.Add(boardType, boardPrefabData);
        }
    }

    /// <summary>
    /// Counts the owner's CUSTOM_TEXT boards. For boards DAMAGE, CUSTOM_TEXT, CUSTOM_TEXT it
    /// returns 2.
    /// </summary>
    public int GetCustomBoardCount(BaseObject baseObject)
    {
        List<BaseBoard> arrList = GetBoardList(baseObject);
        int value = 0;
        for(int i=0;i<arrList.Count;i++)
        {
            if (arrList[i].GetBoardType() == eBoardType.E_BOARD_TYPE_CUSTOM_TEXT)
            {
                value += 1;
            }
        }

        return value;
    }

    /// <summary>
    /// Removes and releases every board of the owner whose type appears in boardType. A null array
    /// does nothing.
    /// </summary>
    public void RemoveBoard(BaseObject owner, eBoardType[] boardType)
    {
        if (boardType == null)
        {
            return;
        }
        List<BaseBoard> arrList = GetBoardList(owner);

        if (arrList != null)
        {
            List<BaseBoard> arrRemoveBoard = new List<BaseBoard>();
            foreach (BaseBoard boardData in arrList)
            {
                if (boardData == null)
                {
                    continue;
                }

                if (boardData.IsOneOf(boardType))
                {
                    arrRemoveBoard.Add(boardData);
                }
            }

            foreach (BaseBoard removeBoard in arrRemoveBoard)
            {
                if (removeBoard == null)
                {
                    continue;
                }

                arrList.Remove(removeBoard);
                SpawnPool spawnPool = _GetSpawnPool(removeBoard.GetBoardType());
                if (spawnPool != null && _GetPrefab(removeBoard.GetBoardType()) != null)
                {
                    if (spawnPool.IsSpawned(removeBoard.SelfTransform))
                    {
                        spawnPool.Despawn(removeBoard.SelfTransform);
                    }
                }
                else
                {
                    Destroy(removeBoard.SelfObject);
                }
            }
        }
    }

    /// <summary>
    /// Looks for a board of the owner with the given BOARD_INDEX. Boards whose index is 0 are
    /// skipped, so asking for 0 returns false.
    /// </summary>
    public bool IsOwnerHasBoardByIndex(BaseObject owner, int Index)
    {
        if (owner == null)
        {
            return false;
        }

        List<BaseBoard> arrList = GetBoardList(owner);

        if (arrList == null)
        {
            return false;
        }

        if (arrList.Count == 0)
        {
            return false;
        }

        foreach (BaseBoard boardData in arrList)
        {
            if (boardData.BOARD_INDEX == default(int))
            {
                continue;
            }

            if (boardData.BOARD_INDEX == Index)
            {
                return true;
            }
        }

        return false;
    }

}
