// Stand-in for PathologicalGames' PoolManager: named spawn pools that keep Instantiate'd clones of
// their prefabs and reuse them (Spawn takes a despawned clone or makes a new one, Despawn parks it).
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
    }

    /// <summary>The live spawn pools by name.</summary>
    public class SpawnPoolsDict
    {
        readonly Dictionary<string, SpawnPool> m_pools = new Dictionary<string, SpawnPool>();

        /// <summary>Makes a new GameObject holding a SpawnPool named <paramref name="poolName"/>.</summary>
        public SpawnPool Create(string poolName)
        {
            var go = new GameObject(poolName + "Pool");
            SpawnPool pool = go.AddComponent<SpawnPool>();
            pool.poolName = poolName;
            m_pools[poolName] = pool;
            return pool;
        }

        public SpawnPool this[string poolName] { get { return m_pools[poolName]; } }
        public bool ContainsKey(string poolName) { return m_pools.ContainsKey(poolName); }

        internal void Remove(SpawnPool pool)
        {
            if (pool.poolName != null && m_pools.TryGetValue(pool.poolName, out SpawnPool found) && ReferenceEquals(found, pool))
                m_pools.Remove(pool.poolName);
        }
    }

    /// <summary>A group of prefab pools; spawned and despawned clones live under its transform.</summary>
    public class SpawnPool : MonoBehaviour
    {
        internal string poolName = "";
        /// <summary>Every clone that is out of the pool now, oldest first.</summary>
        public List<Transform> _spawned = new List<Transform>();
        /// <summary>The prefab pools by prefab name.</summary>
        public Dictionary<string, PrefabPool> prefabPools = new Dictionary<string, PrefabPool>();
        readonly List<PrefabPool> m_prefabPools = new List<PrefabPool>();
        bool m_dontDestroyOnLoad;

        public bool dontDestroyOnLoad
        {
            get { return m_dontDestroyOnLoad; }
            set { m_dontDestroyOnLoad = value; if (value) DontDestroyOnLoad(gameObject); }
        }

        /// <summary>Adds a prefab pool and makes its preloaded clones; a second pool for the same prefab is ignored.</summary>
        public void CreatePrefabPool(PrefabPool prefabPool)
        {
            if (prefabPool == null || prefabPool.prefab == null) return;
            if (GetPrefabPool(prefabPool.prefab) != null)
            {
                Debug.LogWarning("SpawnPool " + poolName + ": a prefab pool for " + prefabPool.prefab.name + " exists already.");
                return;
            }
            prefabPool.spawnPool = this;
            m_prefabPools.Add(prefabPool);
            prefabPools[prefabPool.prefab.name] = prefabPool;
            prefabPool.PreloadInstances();
        }

        public PrefabPool GetPrefabPool(GameObject prefab) { return prefab == null ? null : GetPrefabPool(prefab.transform); }
        internal PrefabPool GetPrefabPool(Transform prefab)
        {
            if (prefab == null) return null;
            foreach (PrefabPool p in m_prefabPools) if (p.prefab == prefab) return p;
            return null;
        }

        public Transform Spawn(Transform prefab) { return Spawn(prefab, Vector3.zero, Quaternion.identity, null); }
        public Transform Spawn(GameObject prefab) { return Spawn(prefab.transform); }
        public Transform Spawn(GameObject prefab, Transform parent) { return Spawn(prefab.transform, Vector3.zero, Quaternion.identity, parent); }
        public Transform Spawn(GameObject prefab, Vector3 pos, Quaternion rot, Transform parent) { return Spawn(prefab.transform, pos, rot, parent); }
        public Transform Spawn(string prefabName, Vector3 pos, Quaternion rot)
        {
            if (!prefabPools.TryGetValue(prefabName, out PrefabPool prefabPool))
            {
                Debug.LogError("SpawnPool " + poolName + ": no prefab pool named " + prefabName + ".");
                return null;
            }
            return Spawn(prefabPool.prefab, pos, rot, null);
        }

        /// <summary>
        /// Takes a clone of <paramref name="prefab"/> out of the pool (a prefab pool is made for a prefab
        /// seen for the first time), places it under <paramref name="parent"/> (or the pool) at the world
        /// position and rotation given, activates it and sends it OnSpawned. Null when the prefab pool is
        /// at its limit and may not reuse its oldest clone.
        /// </summary>
        Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot, Transform parent)
        {
            PrefabPool prefabPool = GetPrefabPool(prefab);
            if (prefabPool == null)
            {
                prefabPool = new PrefabPool(prefab);
                CreatePrefabPool(prefabPool);
            }
            Transform inst = prefabPool.SpawnInstance();
            if (inst == null) return null;
            inst.SetParent(parent != null ? parent : transform, false);
            inst.position = pos;
            inst.rotation = rot;
            inst.gameObject.SetActive(true);
            _spawned.Add(inst);
            inst.gameObject.BroadcastMessage("OnSpawned", this, SendMessageOptions.DontRequireReceiver);
            return inst;
        }

        public void Despawn(Transform instance) { Despawn(instance, transform); }

        /// <summary>Sends OnDespawned, deactivates the clone and parks it under <paramref name="parent"/> for reuse.</summary>
        public void Despawn(Transform instance, Transform parent)
        {
            PrefabPool prefabPool = null;
            foreach (PrefabPool p in m_prefabPools) if (p.m_spawned.Contains(instance)) { prefabPool = p; break; }
            if (prefabPool == null)
            {
                Debug.LogError("SpawnPool " + poolName + ": " + (instance != null ? instance.name : "null") + " was not spawned by this pool.");
                return;
            }
            instance.gameObject.BroadcastMessage("OnDespawned", this, SendMessageOptions.DontRequireReceiver);
            _spawned.Remove(instance);
            prefabPool.DespawnInstance(instance);
            instance.SetParent(parent != null ? parent : transform, false);
        }

        public void DespawnAll(Transform parent)
        {
            foreach (Transform inst in _spawned.ToArray()) Despawn(inst, parent);
        }

        public bool IsSpawned(Transform instance) { return instance != null && _spawned.Contains(instance); }

        void OnDestroy()
        {
            PoolManager.Pools.Remove(this);
            _spawned.Clear();
            m_prefabPools.Clear();
            prefabPools.Clear();
        }
    }

    /// <summary>The clones of one prefab: those out of the pool and those waiting in it.</summary>
    public class PrefabPool
    {
        internal Transform prefab;
        internal GameObject prefabGO;
        public int preloadAmount = 1;
        public bool limitInstances;
        public int limitAmount = 100;
        /// <summary>With limitInstances, a full pool reuses its oldest spawned clone.</summary>
        public bool limitFIFO;
        internal SpawnPool spawnPool;
        internal readonly List<Transform> m_spawned = new List<Transform>();
        internal readonly List<Transform> m_despawned = new List<Transform>();

        public PrefabPool(Transform prefab)
        {
            this.prefab = prefab;
            prefabGO = prefab != null ? prefab.gameObject : null;
        }

        /// <summary>The clones parked in the pool, ready to spawn.</summary>
        public List<Transform> despawned { get { return new List<Transform>(m_despawned); } }

        internal int totalCount { get { return m_spawned.Count + m_despawned.Count; } }

        internal void PreloadInstances()
        {
            while (totalCount < preloadAmount && (!limitInstances || totalCount < limitAmount))
            {
                Transform inst = NewInstance();
                inst.gameObject.SetActive(false);
                m_despawned.Add(inst);
            }
        }

        internal Transform SpawnInstance()
        {
            m_despawned.RemoveAll(t => t == null);
            m_spawned.RemoveAll(t => t == null);
            Transform inst;
            if (m_despawned.Count > 0)
            {
                inst = m_despawned[0];
                m_despawned.RemoveAt(0);
            }
            else if (limitInstances && totalCount >= limitAmount)
            {
                if (!limitFIFO || m_spawned.Count == 0) return null;
                spawnPool.Despawn(m_spawned[0]);
                inst = m_despawned[0];
                m_despawned.RemoveAt(0);
            }
            else inst = NewInstance();
            m_spawned.Add(inst);
            return inst;
        }

        internal void DespawnInstance(Transform inst)
        {
            m_spawned.Remove(inst);
            inst.gameObject.SetActive(false);
            m_despawned.Add(inst);
        }

        Transform NewInstance()
        {
            GameObject clone = Object.Instantiate(prefabGO);
            clone.name = prefab.name + (totalCount + 1).ToString("#000");
            clone.transform.SetParent(spawnPool.transform, false);
            return clone.transform;
        }
    }
}
