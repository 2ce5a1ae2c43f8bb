/*
 * Spawns copies of a prefab at random points inside a cylinder or sphere around this object,
 * tracks each copy's remaining lifetime and returns it to a shared pool or destroys it when that
 * lifetime runs out. Awake creates the static "SPAWNER" pool once and registers a prefab pool per
 * prefab name. OnEnable and a pending m_bStart reset the counters through Init. Each Update waits
 * out the start delay, creates a randomly chosen number of actors either all at once or spread
 * over m_LifeTime, then ages and removes actors. Once creation is complete it hands control to
 * _CheckLoop, which either fires the callback and optionally deletes the spawner, or sets m_bStart
 * to restart the cycle. Created actors that carry an Actor component are also given this spawner,
 * a lifetime, attraction targets and the cloned material.
 */
using UnityEngine;
using System.Collections.Generic;
using PathologicalGames;

/// <summary>
/// Spawn volume shape; GetRandVec3 picks positions from it and OnDrawGizmos draws it.
/// </summary>
public enum eSpawnerCreateBoxType
{
    E_CREATE_CYLINDER,
    E_CREATE_SPHERE,
}

/// <summary>
/// Chosen in _CheckLoop once every actor has been created: NONE fires the callback and optionally
/// deletes the spawner when no actors remain; DESTROY restarts when all actors are gone; TIME
/// restarts after m_LoopDelay; DESTROY_TIME restarts after all actors are gone and m_LoopDelay has
/// also passed.
/// </summary>
public enum eSpawnerLoopingType
{
    E_SPAWNER_LOOP_TYPE_NONE,
    E_SPAWNER_LOOP_TYPE_DESTROY,
    E_SPAWNER_LOOP_TYPE_TIME,
    E_SPAWNER_LOOP_TYPE_DESTROY_TIME,

}

public class Spawner : CacheObject
{
    /// <summary>
    /// Static, so one pool serves every Spawner; the first Awake that has a prefab creates it,
    /// keeps it across scene loads and registers its object in ManagerManager's CLEAN_TARGET.
    /// </summary>
    public static SpawnPool m_ActorSpawnPool = null;
    [SerializeField]
    bool m_TestMode = false;
    [SerializeField]
    bool m_bAutoDelete = false;
    [SerializeField]
    GameObject m_Actor = null;
    [SerializeField]
    int m_MaxCount = 100;
    [SerializeField]
    float m_LifeTime = 0f;
    [SerializeField]
    float m_StartDelay = 0f;
    [SerializeField]
    bool m_bMaterialInheritance = true;
    [SerializeField]
    public Material m_sharedMaterial = null;
    /// <summary>
    /// Per-spawner clone of m_sharedMaterial made in Awake.
    /// </summary>
    Material m_Material = null;
    [SerializeField]
    bool m_bLifeTimeInheritance = false;
    [SerializeField]
    float m_ActorLifeTime = 0f;

    [SerializeField]
    int m_MinCount = 0;

    public  GameObject ATTACTION_OBJECT
    {
        get
        {
            return m_AttractionObject;
        }
        set
        {
            m_AttractionObject = value;
        }
    }
    public  GameObject ATTACTION_OBJECT_2
    {
        get
        {
            return m_AttractionObject_2;
        }
        set
        {
            m_AttractionObject_2 = value;
        }
    }

    [SerializeField]
    GameObject  m_AttractionObject = null;
    [SerializeField]
    GameObject m_AttractionObject_2 = null;

    [SerializeField]
    Transform m_LookObject = null;

    [SerializeField]
    bool m_bOnce = false;

    [SerializeField]
    eSpawnerLoopingType m_eLoopType = eSpawnerLoopingType.E_SPAWNER_LOOP_TYPE_NONE;
    [SerializeField]
    float m_LoopDelay = 0f;
    [SerializeField]
    eSpawnerCreateBoxType m_eCreateBoxType = eSpawnerCreateBoxType.E_CREATE_CYLINDER;
    [SerializeField]
    bool m_bWorldSpace = true;
    [SerializeField]
    bool m_bLookAtPoint = true;
    [SerializeField]
    bool m_bSaveOriginRotation = true;
    [SerializeField]
    float m_fMinFirstRad = 0f;
    [SerializeField]
    float m_fMinSecondRad = 0f;
    [SerializeField]
    float m_fFirstRad = 1f;
    [SerializeField]
    float m_fSecondRad = 1f;
    [SerializeField]
    float m_ZDepth = 1f;
    [SerializeField]
    Vector3 m_offset = Vector3.zero;

    /// <summary>
    /// Starts true; while true the next Update calls Init, and _CheckLoop sets it again to restart
    /// a cycle.
    /// </summary>
    bool m_bStart = true;

    /// <summary>
    /// Target count for the current cycle, rolled in Init.
    /// </summary>
    int m_MaxCreateCount = 0;
    int m_CreateCount = 0;
    float m_fElapsedTime = 0f;
    float m_fLoopElapsedTime = 0f;
    float m_fDeathTime = 0f;
    float m_fWaitTime = 0f;
    float m_fCreateTime = 0f;

    /// <summary>
    /// CallFunc receives false from Init and true when the spawner finishes or is disabled, only
    /// when m_bCallFuncAfterDestroy is set.
    /// </summary>
    public delegate void ReceiveFunc(object Result);
    ReceiveFunc CallFunc;
    [SerializeField]
    bool m_bCallFuncAfterDestroy = false;
    public bool ACTOR_ALL_DESTROY_CALL_FUNC
    {
        get
        {
            return m_bCallFuncAfterDestroy;
        }

        set
        {
            m_bCallFuncAfterDestroy = value;
        }
    }

    /// <summary>
    /// Value type: Update copies an entry, changes it and must write it back by index.
    /// </summary>
    public struct stActorData
    {
        public GameObject m_Actor;
         public Actor m_ActorScript;
        public  float m_fLifeTime;
    }

    List<stActorData> m_listActorData = new List<stActorData>();
    /// <summary>
    /// Collects expired entries during the aging pass so the main list is not modified while it is
    /// being iterated.
    /// </summary>
    List<stActorData> m_listDeleteData = new List<stActorData>();

    /// <summary>
    /// Does nothing without a prefab. A prefab pool is keyed by prefab name, so if another spawner
    /// already registered the same name, that pool's settings are kept.
    /// </summary>
    private void Awake()
    {
        if (m_Actor == null)
            return;

        if (m_sharedMaterial != null)
        {
            m_Material = Instantiate<Material>(m_sharedMaterial);
        }

        ActorProperty actor = SelfObject.GetComponent<ActorProperty>();
        if (actor != null)
        {
            actor.m_Material = m_Material;
        }

        if (m_ActorSpawnPool == null)
        {
            m_ActorSpawnPool = PoolManager.Pools.Create("SPAWNER");
            m_ActorSpawnPool.dontDestroyOnLoad = true;
            BaseManager<ManagerManager>.Instance.CLEAN_TARGET.Add(m_ActorSpawnPool.gameObject);
        }
        PrefabPool pool = null;
        if (m_ActorSpawnPool.prefabPools.TryGetValue(m_Actor.name, out pool) == false)
        {
            pool = new PrefabPool(m_Actor.transform);
            pool.preloadAmount = 1;
            pool.limitInstances = false;
            pool.limitAmount = m_MaxCount;
            pool.limitFIFO = true;

            m_ActorSpawnPool.CreatePrefabPool(pool);
        }
    }

    /// <summary>
    /// Re-enabling a pooled or toggled spawner starts a fresh cycle.
    /// </summary>
    void OnEnable()
    {
        Init();
    }

    void OnDisable()
    {
        if (CallFunc != null && m_bCallFuncAfterDestroy)
            CallFunc(true);
    }

    /// <summary>
    /// Example: m_MinCount 0 and m_MaxCount 100 give a target of 0 to 99; a target of 0 makes
    /// _CheckEnd true at once, so the spawner goes straight to loop handling.
    /// </summary>
    void Init()
    {
        

        m_MaxCreateCount = Random.Range(m_MinCount, m_MaxCount);
        m_CreateCount = 0;
        m_fElapsedTime = 0f;
        m_fLoopElapsedTime = 0f;
        m_fDeathTime = 0f;
        m_fWaitTime = 0f;
        m_fCreateTime = 0f;

        if (m_bCallFuncAfterDestroy)
        {
            if (CallFunc != null)
                CallFunc(false);
        }

        m_listActorData.Clear();
        m_listDeleteData.Clear();
    }

	void Update()
	{
        if (m_Actor == null)
            return;

        // m_bStart is initially true, so the first Update runs Init again after OnEnable's call,
        // re-rolling the count and possibly sending the false callback twice.
        if (m_bStart == true)
        {
            Init();
            m_bStart = false;
        }

        // m_fWaitTime is reset in Init, so every restarted cycle waits for the start delay again.
        if (_Wait() == true)
            return;

        m_fElapsedTime += Time.smoothDeltaTime;

        if (_CheckEnd() == false)
        {
            // once 일 경우 한번에 생성하자
            if (m_bOnce == true)
            {
                for (int i = 0; i < m_MaxCreateCount; i++)
                {
                    _CreateActor();
                    ++m_CreateCount;
                }
                m_fElapsedTime = 0f;
            }
            else if(m_CreateCount < m_MaxCreateCount)
            {
                m_fCreateTime += Time.smoothDeltaTime;

                // Interval between creations. Example: m_LifeTime 2 and 10 actors give 0.2 s; an
                // accumulated 0.5 s creates 2 actors and carries 0.1 s over. With m_LifeTime 0 the
                // interval is 0 and all remaining actors are created in one frame, with the break
                // stopping at the target.
                float SpawnSpeed = m_LifeTime / m_MaxCreateCount;
                while (m_fCreateTime > SpawnSpeed)
                {
                    _CreateActor();
                    ++m_CreateCount;
                    m_fCreateTime -= SpawnSpeed;

                    if (m_CreateCount >= m_MaxCreateCount)
                        break;
                }
                m_fElapsedTime = 0f;
            }
        }
        else
        {
            // Loop handling only begins after the last actor of the cycle has been created.
            _CheckLoop();
        }

        m_listDeleteData.Clear();
		// An entry whose object was destroyed elsewhere is dropped. An expired entry is removed
		// unless its Actor is looping, in which case its lifetime is refilled from Actor.LifeTime.
		for (int i = 0; i < m_listActorData.Count; ++i)
        {
			stActorData data = m_listActorData[i];

			data.m_fLifeTime -= Time.smoothDeltaTime;

            if(data.m_Actor == null)
            {
                m_listDeleteData.Add(data);
            }
			else if (data.m_fLifeTime < 0)
			{
				if (data.m_ActorScript == null || data.m_ActorScript.isLoop == false)
				{
						m_listDeleteData.Add(data);
				}
				else
				{
					data.m_fLifeTime = data.m_ActorScript.LifeTime;
				}
			}

            // Required because data is a copy of the struct; without this line the lifetime would
            // never decrease.
            m_listActorData[i] = data;
        }

        for (int i = 0; i < m_listDeleteData.Count; i++)
        {
			// List.Remove matches structs by field equality, which finds the entry because the
			// same modified copy was written back above.
			m_listActorData.Remove(m_listDeleteData[i]);
            if (m_listDeleteData[i].m_Actor != null)
            {
				if (m_TestMode == true)
				{
					Destroy(m_listDeleteData[i].m_Actor);
				}
				else
				{
					if (m_ActorSpawnPool != null)
					{
						// Pooled instances go back under the pool's transform and skip Destroy;
						// anything not spawned by the pool is destroyed.
						if (m_ActorSpawnPool.IsSpawned(m_listDeleteData[i].m_Actor.transform) == true)
						{
							m_ActorSpawnPool.Despawn(m_listDeleteData[i].m_Actor.transform, m_ActorSpawnPool.transform);
							continue;
						}
					}

					Destroy(m_listDeleteData[i].m_Actor);
				}
			}
		}
    }

    /// <summary>
    /// Returns true while the start delay has not elapsed; a zero or negative delay never waits.
    /// </summary>
    bool _Wait()
    {
        if (m_StartDelay > 0)
        {
            m_fWaitTime += Time.smoothDeltaTime;
            if (m_fWaitTime < m_StartDelay)
            {
                return true;
            }
        }

        return false;
    }

	void _CreateActor()
	{
        Vector3 vRandPos = GetRandVec3(m_eCreateBoxType, m_offset);

        stActorData data = new stActorData();

		if (m_TestMode == true)
		{
			data.m_Actor = Instantiate(m_Actor);
		}
		else
		{
			if (m_ActorSpawnPool != null)
			{
                data.m_Actor = m_ActorSpawnPool.Spawn(m_Actor.transform).gameObject;
			}
			else
			{
				data.m_Actor = Instantiate(m_Actor);
			}
		}

        // The random point is spawner-relative but is assigned as the position before parenting.
        data.m_Actor.transform.position = vRandPos;
        data.m_Actor.transform.localScale = m_Actor.transform.localScale;
        // worldPositionStays false keeps the actor's local values instead of its world pose, so
        // the spawner's transform is applied to them.
        data.m_Actor.transform.SetParent(SelfTransform, false);

        if (m_bWorldSpace == false)
        {
            data.m_Actor.transform.SetParent(null);
        }

        Transform lookObject = m_LookObject;
        if (lookObject == null)
        {
            lookObject = SelfTransform;
        }

        if (m_bLookAtPoint)
        { 
            data.m_Actor.transform.LookAt(lookObject, lookObject.up);
        }
        // LookAt has no direction when the actor sits exactly on the look target, so a random
        // rotation is used; this check runs even when m_bLookAtPoint is false.
        if ((data.m_Actor.transform.position - lookObject.position).magnitude == 0.0f)
        {
            data.m_Actor.transform.rotation = Random.rotation;
        }

        if (m_bSaveOriginRotation)
        {
            // Adds the prefab's own local rotation on top of the orientation chosen above.
            data.m_Actor.transform.Rotate(m_Actor.transform.localRotation.eulerAngles);
        }
        

        // 공격 타겟을 구해주자
		Actor actor = data.m_Actor.GetComponent<Actor>();

        float fLifeTime = m_ActorLifeTime;
		if (actor != null)
		{
            // The spawner reference is set before Init so the actor can use it during
            // initialisation.
            actor.SPAWNER = this;
			actor.Init();

            if (m_bLifeTimeInheritance)
            {
                actor.LifeTime = fLifeTime;
            }
            else
            {
                fLifeTime = actor.LifeTime;
            }

			Vector3 targetPos = SelfTransform.position;
            if (m_AttractionObject != null)
            {
                targetPos = m_AttractionObject.transform.position;

                actor.AttractionObject = m_AttractionObject.transform;
                actor.AttractionPercentage = 0.0f;

                if (m_AttractionObject_2 != null)
                {
                    // Example: attraction objects at (0,0,0) and (10,0,0) and an actor at (3,5,0)
                    // give target (3,0,0), r1 = 10, r2 = 3 and percentage 0.3, the fraction of the
                    // way from the first object to the second.
                    targetPos = GetMinDistanceVector(targetPos, m_AttractionObject_2.transform.position, data.m_Actor.transform.position);
                    float r1 = (m_AttractionObject.transform.position - m_AttractionObject_2.transform.position).magnitude;
                    float r2 = (m_AttractionObject.transform.position - targetPos).magnitude;
                    actor.AttractionPercentage = r2 / r1;

                    actor.AttractionObject_2 = m_AttractionObject_2.transform;
                }
            }
            else if (m_AttractionObject_2 != null)
            {
                // With only the second object set, it is used as the sole attraction object.
                targetPos = m_AttractionObject_2.transform.position;

                actor.AttractionObject = m_AttractionObject_2.transform;
                actor.AttractionPercentage = 0.0f;
            }
			
			if (m_bMaterialInheritance && m_Material != null)
			{
				actor.SharedMaterial = m_Material;
			}

			data.m_ActorScript = actor;
		}

        // Actors without an Actor component use m_ActorLifeTime.
        data.m_fLifeTime = fLifeTime;
        m_listActorData.Add(data);

    }

    /// <summary>
    /// Removes only the first tracked entry for the object, despawning it to the pool or destroying
    /// it, and returns whether it was found.
    /// </summary>
    public bool RemoveActor(GameObject actor)
	{
		for (int i = 0; i < m_listActorData.Count; ++i)
		{
            if(m_listActorData[i].m_Actor == actor)
            {
				if (m_TestMode == true)
				{
					Destroy(m_listActorData[i].m_Actor);
				}
				else
				{
					bool bDespawned = false;
					if (m_ActorSpawnPool != null)
					{
						if (m_ActorSpawnPool.IsSpawned(m_listActorData[i].m_Actor.transform) == true)
						{
							m_ActorSpawnPool.Despawn(m_listActorData[i].m_Actor.transform, m_ActorSpawnPool.transform);
							bDespawned = true;
						}
					}
					if (bDespawned == false)
					{
						Destroy(m_listActorData[i].m_Actor);
					}
				}

                m_listActorData.RemoveAt(i);
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Cylinder: a depth from 0 to m_ZDepth along local +Z, a radius between the inner and outer
    /// radii lerped by depth fraction, and a whole-degree angle about Z. Example: depth 1 of 2
    /// lerps both radii halfway. Sphere: a distance between m_fFirstRad and m_fSecondRad in a
    /// direction from whole-degree Euler angles.
    /// </summary>
    Vector3 GetRandVec3(eSpawnerCreateBoxType type,Vector3 offset)
    {
        Vector3 vVec = Vector3.zero;
        switch (type)
        {
            case eSpawnerCreateBoxType.E_CREATE_CYLINDER:
                {
                    Vector3 vDirDepth = Vector3.forward;
                    float   fDepth = Random.Range(0f, m_ZDepth);
                    vVec = vDirDepth*fDepth;                  

                    float fMaxRad = m_fFirstRad;
                    float fMinRad = m_fMinFirstRad;

                    // At depth 0 the inner and outer bounds are assigned the other way round, but
                    // Random.Range on floats accepts either order.
                    if (Mathf.Abs(fDepth) > 0)
                    {
                        float fDepthTime =  Mathf.Abs(fDepth / m_ZDepth);

                        fMaxRad = Mathf.Lerp(m_fMinFirstRad, m_fMinSecondRad, fDepthTime);
                        fMinRad = Mathf.Lerp(m_fFirstRad, m_fSecondRad, fDepthTime);
                    }

                    float fAngle = Random.Range(0,360);
                    vVec += Quaternion.Euler(new Vector3(0,0,fAngle))*new Vector3(0, Random.Range(fMaxRad, fMinRad), 0f);
                }
                break;
            case eSpawnerCreateBoxType.E_CREATE_SPHERE:
                {
                    Vector3 vDirStart= Vector3.forward;
                    float fDepth = Random.Range(m_fFirstRad, m_fSecondRad);
                    Vector3 vAngle = new Vector3(Random.Range(0, 360), Random.Range(0, 360), Random.Range(0, 360));
                    vVec = (Quaternion.Euler(vAngle) * vDirStart).normalized* fDepth;
				}
                break;
        }

        // The offset is applied after the shape, shifting the whole volume.
        vVec += offset;

        return vVec;
    }

    /// <summary>
    /// Projects value onto the line through v1 and v2, then clamps each axis to the range between
    /// the endpoints. A projection past an endpoint exceeds that endpoint on every varying axis, so
    /// the result stays on the segment.
    /// </summary>
    Vector3 GetMinDistanceVector(Vector3 v1, Vector3 v2, Vector3 value)
    {
        Vector3 diff = v2 - v1;
        float r = Vector3.Dot(diff.normalized, value - v1);

        Vector3 newV = v1 + r * diff.normalized;

        float xValue = _Clamp(newV.x, v1.x, v2.x);
        float yValue = _Clamp(newV.y, v1.y, v2.y);
        float zValue = _Clamp(newV.z, v1.z, v2.z);
        return new Vector3(xValue, yValue, zValue);
    }

    /// <summary>
    /// Accepts the bounds in either order.
    /// </summary>
    float _Clamp(float value, float min, float max)
    {
        if (min > max)
        {
            float temp = min;
            min = max;
            max = temp;
        }
        return Mathf.Clamp(value, min, max);
    }

    bool _CheckEnd()
    {
        if(m_CreateCount >= m_MaxCreateCount)
        {
            return true;
        }

        return false;
    }

	/// <summary>
	/// Called every frame once creation is complete. In NONE the callback repeats each frame while
	/// no actors remain, unless the spawner deletes itself. In TIME the delay counts from the end
	/// of creation whether or not actors remain, and in DESTROY_TIME it only counts while the list
	/// is empty.
	/// </summary>
	void _CheckLoop()
	{
        switch (m_eLoopType)
        {
            case eSpawnerLoopingType.E_SPAWNER_LOOP_TYPE_NONE:
                {
                    if (m_listActorData.Count == 0)
                    {
                        if (CallFunc != null && m_bCallFuncAfterDestroy)
                            CallFunc(true);

                        if (m_bAutoDelete)
                            Destroy(SelfObject);
                    }
                }
                break;
            case eSpawnerLoopingType.E_SPAWNER_LOOP_TYPE_DESTROY:
                {
                    if (m_listActorData.Count == 0)
                    {
                        m_bStart = true;
                    }
                }
                break;
            case eSpawnerLoopingType.E_SPAWNER_LOOP_TYPE_TIME:
                {
                    m_fLoopElapsedTime += Time.smoothDeltaTime;

                    if(m_fLoopElapsedTime > m_LoopDelay)
                    {
                        m_bStart = true;
                    }
                }
                break;
            case eSpawnerLoopingType.E_SPAWNER_LOOP_TYPE_DESTROY_TIME:
                {
                    if (m_listActorData.Count == 0)
                    {
                        m_fLoopElapsedTime += Time.smoothDeltaTime;

                        if (m_fLoopElapsedTime > m_LoopDelay)
                        {
                            m_bStart = true;
                        }
                    }
                }
                break;
        }   
    }

    /// <summary>
    /// Replaces any previously set callback.
    /// </summary>
    public void SetCallFunc(ReceiveFunc func)
    {
        CallFunc = func;
    }

    public static void AllDespawnPool()
    {
    }

    /// <summary>
    /// Test mode only. The cylinder draws blue outer circles at both ends in 20-degree steps with
    /// four joining lines, then the same in green for the inner radii, using the spawner's
    /// rotation. The sphere draws blue and green wire spheres at the offset, without rotation. A
    /// red line joins the attraction objects.
    /// </summary>
    public void OnDrawGizmos()
    {
        if (m_TestMode == false)
            return;

        switch (m_eCreateBoxType)
        {
            case eSpawnerCreateBoxType.E_CREATE_CYLINDER:
                {
                    Vector3 vDirDepth = Vector3.forward;
                    Vector3 vPos = SelfTransform.position;
                    Vector3 vStart = Vector3.zero + m_offset; Vector3 vEnd = vDirDepth * m_ZDepth + m_offset;

                    Vector3 v1 = SelfTransform.rotation * (vStart + Vector3.up * m_fFirstRad) + vPos;
                    Vector3 v2 = SelfTransform.rotation * (vStart + Vector3.left * m_fFirstRad) + vPos;
                    Vector3 v3 = SelfTransform.rotation * (vStart + Vector3.right * m_fFirstRad) + vPos;
                    Vector3 v4 = SelfTransform.rotation * (vStart + Vector3.down * m_fFirstRad) + vPos;
                    Vector3 v5 = SelfTransform.rotation * (vEnd + Vector3.up * m_fSecondRad) + vPos;
                    Vector3 v6 = SelfTransform.rotation * (vEnd + Vector3.left * m_fSecondRad) + vPos;
                    Vector3 v7 = SelfTransform.rotation * (vEnd + Vector3.right * m_fSecondRad) + vPos;
                    Vector3 v8 = SelfTransform.rotation * (vEnd + Vector3.down * m_fSecondRad) + vPos;

                    Gizmos.color = Color.blue;

                    Vector3 v10 = v1, v11 = v5;

                    // Starting from v1, the top point, makes the first segment zero length;
                    // stepping to 360 closes the circle.
                    for (int i = 0; i <= 360; i += 20)
                    {
                        Vector3 v = new Vector3(Mathf.Sin(Mathf.Deg2Rad * i) * m_fFirstRad, Mathf.Cos(Mathf.Deg2Rad * i) * m_fFirstRad);
                        v = (SelfTransform.rotation * (vStart + v)) + vPos;

                        Gizmos.DrawLine(v10, v);
                        v10 = v;

                        v = new Vector3(Mathf.Sin(Mathf.Deg2Rad * i) * m_fSecondRad, Mathf.Cos(Mathf.Deg2Rad * i) * m_fSecondRad);
                        v = (SelfTransform.rotation * (vEnd + v)) + vPos;
                        Gizmos.DrawLine(v11, v);
                        v11 = v;
                    }

                    Gizmos.DrawLine(v1, v5);
                    Gizmos.DrawLine(v2, v6);
                    Gizmos.DrawLine(v3, v7);
                    Gizmos.DrawLine(v4, v8);


                    v1 = SelfTransform.rotation * (vStart + Vector3.up * m_fMinFirstRad) + vPos;
                    v2 = SelfTransform.rotation * (vStart + Vector3.left * m_fMinFirstRad) + vPos;
                    v3 = SelfTransform.rotation * (vStart + Vector3.right * m_fMinFirstRad) + vPos;
                    v4 = SelfTransform.rotation * (vStart + Vector3.down * m_fMinFirstRad) + vPos;
                    v5 = SelfTransform.rotation * (vEnd + Vector3.up * m_fMinSecondRad) + vPos;
                    v6 = SelfTransform.rotation * (vEnd + Vector3.left * m_fMinSecondRad) + vPos;
                    v7 = SelfTransform.rotation * (vEnd + Vector3.right * m_fMinSecondRad) + vPos;
                    v8 = SelfTransform.rotation * (vEnd + Vector3.down * m_fMinSecondRad) + vPos;

                    Gizmos.color = Color.green;

                    v10 = v1;
                    v11 = v5;


                    for (int i = 0; i <= 360; i += 20)
                    {
                        Vector3 v = new Vector3(Mathf.Sin(Mathf.Deg2Rad * i) * m_fMinFirstRad, Mathf.Cos(Mathf.Deg2Rad * i) * m_fMinFirstRad);
                        v = (SelfTransform.rotation * (vStart + v)) + vPos;

                        Gizmos.DrawLine(v10, v);
                        v10 = v;

                        v = new Vector3(Mathf.Sin(Mathf.Deg2Rad * i) * m_fMinSecondRad, Mathf.Cos(Mathf.Deg2Rad * i) * m_fMinSecondRad);
                        v = (SelfTransform.rotation * (vEnd + v)) + vPos;
                        Gizmos.DrawLine(v11, v);
                        v11 = v;
                    }


                    Gizmos.DrawLine(v1, v5);
                    Gizmos.DrawLine(v2, v6);
                    Gizmos.DrawLine(v3, v7);
                    Gizmos.DrawLine(v4, v8);
                }
                break;
            case eSpawnerCreateBoxType.E_CREATE_SPHERE:
                {
                    Gizmos.color = Color.blue;
                    Gizmos.DrawWireSphere(SelfTransform.position + m_offset, m_fFirstRad);
                    Gizmos.color = Color.green;
                    Gizmos.DrawWireSphere(SelfTransform.position + m_offset, m_fSecondRad);
                }
                break;
        }

        if(m_AttractionObject != null && m_AttractionObject_2 != null)
        {
            Gizmos.color = Color.red;
            Gizmos.DrawLine(m_AttractionObject.transform.position, m_AttractionObject_2.transform.position);
        }
    }

}
