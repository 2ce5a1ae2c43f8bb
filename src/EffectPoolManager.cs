/*
 * Singleton manager that owns one effect spawn pool and hands out reused effect instances per
 * prefab. GetEffect and AddPoolData create the pool lazily, and they create a prefab pool for each
 * prefab on first use, capped at 200 instances. Each preloaded instance gets an EffectSpawnData
 * that caches its particles, animators and DeadTime. Each spawn resets these before the object is
 * returned. Prefabs registered through AddPoolData are also kept in a name-keyed dictionary for
 * later lookup.
 */
using UnityEngine;
using System.Collections.Generic;
using PathologicalGames;

public class EffectPoolManager : BaseManager<EffectPoolManager> {
    #region MemberData
    private SpawnPool m_EffectSpawnPool = null;

    /// <summary>
    /// Switches off only AddPoolData and GetPrefabObject; GetEffect keeps pooling regardless.
    /// </summary>
    private bool m_bPoolOn = true;
    public bool POOL_ON {
        get { return m_bPoolOn; }
        set { m_bPoolOn = value; }
    }

    private Dictionary<string, GameObject> m_dicPrefabObject = new Dictionary<string, GameObject>();
    #endregion
    #region ManagerEntity
    public override void Init() {
        base.Init();
        _InitData();
    }
    #endregion

    #region SpawnPool Methods
    private void _InitPrefab(GameObject prefabData) {
        if (prefabData == null) return;
        // The prefab asset itself is changed here, so every instance made from it afterwards
        // carries a DeadTime flagged as pool data.
        DeadTime deadTime = NGUITools.AddMissingComponent<DeadTime>(prefabData);
        if (deadTime != null) {
            deadTime.POOL_DATA = true;
        }

        TrailRenderer trailRenderer = prefabData.GetComponent<TrailRenderer>();
        if( trailRenderer != null )
        {
            // Keeps a pooled instance from being destroyed when its trail has run its course, so
            // it can be despawned and reused.
            trailRenderer.autodestruct = false;
        }
    }

    private const int PRE_LOAD_COUNT = 1;
    private const int LIMIT_COUNT = 200;

    private void _InitData() {
        m_EffectSpawnPool = PoolManager.Pools.Create("EFFECT_POOL");
        // Keeping the pool across scene loads lets instances survive scene changes until they are
        // despawned or ClearPool runs.
        m_EffectSpawnPool.dontDestroyOnLoad = true;
        CLEAN_TARGET.Add(m_EffectSpawnPool.gameObject);
    }

    public void AllDespawnData() {
        if (m_EffectSpawnPool != null) {
            // Despawned instances are parented back under the pool's own transform.
            m_EffectSpawnPool.DespawnAll(m_EffectSpawnPool.transform);
        }
    }

    private PrefabPool _CreatePrefabPool(GameObject prefabData, int nPreLoadCount, int nCount, System.Action<Transform> actionAfterInstanceEachTransform) {
        if (m_EffectSpawnPool == null) return null;
        if (prefabData == null) return null;

        PrefabPool prefabPool = null;
        try {
            prefabPool = new PrefabPool(prefabData.transform);
            prefabPool.preloadAmount = nPreLoadCount;
            prefabPool.limitInstances = true;
            prefabPool.limitAmount = nCount;
            // When the limit is reached, FIFO limiting lets the pool reuse the oldest spawned
            // instance instead of refusing the spawn.
            prefabPool.limitFIFO = true;
            m_EffectSpawnPool.CreatePrefabPool(prefabPool);
            if (actionAfterInstanceEachTransform != null) {
                // Only the preloaded instances exist yet; later ones get their EffectSpawnData
                // when they are spawned.
                foreach (Transform instance in prefabPool.despawned) {
                    actionAfterInstanceEachTransform(instance);
                }
            }
        }
        catch (System.Exception)
        {
        }
        // Any exception above is discarded, so the returned pool may be one that was never
        // registered, or null.
        return prefabPool;
    }

    public void DespawnData(Transform transformData) {
        if (m_EffectSpawnPool != null) {
            m_EffectSpawnPool.Despawn(transformData, m_EffectSpawnPool.transform);
        }
    }

    static private void _InitEffectSpawnTransform_AfterInstance(Transform transformData) {
        if (transformData == null) return;
        GameObject gameObject = transformData.gameObject;
        if (gameObject == null) return;

        EffectSpawnData effectSpawnData = NGUITools.AddMissingComponent<EffectSpawnData>(gameObject);
        if (effectSpawnData != null) {
            effectSpawnData.FindAndCacheComponents();
        }
    }

    static private EffectSpawnData _InitEffectSpawnTransform_BeforeSpawn(Transform transformData, bool bUnScale) {
        if (transformData == null) return null;
        GameObject gameObject = transformData.gameObject;
        if (gameObject == null) return null;

        EffectSpawnData effectSpawnData = NGUITools.AddMissingComponent<EffectSpawnData>(gameObject);
        if (effectSpawnData != null) {
            effectSpawnData.InitComponents(bUnScale);
        }
        return effectSpawnData;
    }
    #endregion
    #region GetEffect
    public GameObject GetEffect(GameObject prefabData, Vector3 position, Quaternion rotation, bool bUnScale = false) {
        if (prefabData == null) return null;
        if (m_EffectSpawnPool == null) {
            _InitData();
        }
        PrefabPool prefabPool = m_EffectSpawnPool.GetPrefabPool(prefabData);
        if (prefabPool == null) {
            prefabPool = _CreatePrefabPool(prefabData, PRE_LOAD_COUNT, LIMIT_COUNT, _InitEffectSpawnTransform_AfterInstance);
        }
        Transform spawnTransform = m_EffectSpawnPool.Spawn(prefabData);
        GameObject returnGameObject = null;
        // Restarts particles, animators and DeadTime on the spawned instance, and adds
        // EffectSpawnData first if the instance lacks it.
        EffectSpawnData effectSpawnData = _InitEffectSpawnTransform_BeforeSpawn(spawnTransform, bUnScale);
        if (effectSpawnData != null) {
            returnGameObject = effectSpawnData.SelfObject;
        }

        if (spawnTransform != null) {
            // Position and rotation are set in local space, relative to whatever parent the pool
            // gave the instance.
            spawnTransform.localPosition = position;
            spawnTransform.localRotation = rotation;
        }
        return returnGameObject;
    }

    public bool IsPoolData(Transform transformData) {
        if (transformData == null) return false;
        if (m_EffectSpawnPool == null) return false;
        return m_EffectSpawnPool.IsSpawned(transformData);
    }

    public GameObject GetPrefabObject(string strName) {
        if(POOL_ON == false)
        {
            return null;
        }
        GameObject dataObject = null;
        m_dicPrefabObject.TryGetValue(strName, out dataObject);
        return dataObject;
    }

    public void AddPrefabObject(GameObject objectData) {
        if (objectData == null) return;
        // Names are the key, so a second prefab with an existing name is ignored and the first one
        // stays.
        if (m_dicPrefabObject.ContainsKey(objectData.name)) return;
        try {
            m_dicPrefabObject.Add(objectData.name, objectData);
        }
        catch (System.Exception) {
        }
    }

    public void AddPoolData(GameObject objectData, int preLoadCount = PRE_LOAD_COUNT) {
        if(POOL_ON == false)
        {
            return;
        }
        if (objectData == null) return;
        if (m_EffectSpawnPool == null) {
            _InitData();
        }
        // A prefab that is already pooled, whether by AddPoolData or by an earlier GetEffect, is
        // left untouched, so _InitPrefab never runs for it.
        if (m_EffectSpawnPool.GetPrefabPool(objectData) == null) {
            _InitPrefab(objectData);
            AddPrefabObject(objectData);
            _CreatePrefabPool(objectData, preLoadCount, LIMIT_COUNT, _InitEffectSpawnTransform_AfterInstance);
        }
    }
    #endregion

    public void ClearPool() {
        if (m_EffectSpawnPool == null) {
            return;
        }
        Destroy(m_EffectSpawnPool.gameObject);
        // Clearing the field makes the next GetEffect or AddPoolData build a fresh pool; the
        // prefab dictionary is kept.
        m_EffectSpawnPool = null;
    }
}
