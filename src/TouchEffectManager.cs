/*
 * Shows touch feedback for the first touch using particles from a shared PoolManager pool named by
 * POOL_NAME. Awake registers the tap prefabs in that pool, creating the pool under the manager if
 * needed. It then adds child spawn pools to CLEAN_TARGET. Update tracks touch 0 with two flags.
 * Began sets the click flag, and Moved while clicked sets the drag flag, which makes the follow
 * particle track the finger. Ended spawns the tap particles and calls Reset. Effect positions come
 * from a ray cast from m_TouchEffectCamera, which Show and Close switch on and off.
 */
using UnityEngine;
using PathologicalGames;

public class TouchEffectManager : BaseManager<TouchEffectManager>
{
    [SerializeField]
    Camera m_TouchEffectCamera;
    [SerializeField]
    ParticlePrefab m_TouchParticle;
    [SerializeField]
    ParticlePrefab m_FllowParticle;
    [SerializeField]
    TouchParticleIgnoreTimeScale m_DragFllowParticle;
    /// <summary>
    /// Shared pool name, also used by ParticlePrefab and TouchParticleIgnoreTimeScale to spawn and
    /// despawn.
    /// </summary>
    public static string POOL_NAME = "TOUCH_EFFECT_POOL";

    bool m_isClick;
    bool m_isDrag;
    [SerializeField]
    float m_DragThreshold = 200; 

    public class TouchInfo
    {
        public Vector2 pos = Vector2.zero;
        public Vector2 delta = Vector2.zero;
    }
    
    TouchInfo m_TouchInfo = new TouchInfo();
   
    /// <summary>
    /// Inspector settings for one pooled particle: the prefab, a uniform spawn scale, and an
    /// instance cap.
    /// </summary>
    [System.Serializable]
    class ParticlePrefab
    {
        public Transform particlePrefab;
        public float scale;
        public int limitCount;

        public void SettingPrefabPool()
        {
            if (particlePrefab == null)
                return;

            PrefabPool pool = new PrefabPool(particlePrefab);
            // Five instances are preloaded per prefab.
            pool.preloadAmount = 5;

            // A limitCount of 0 leaves the pool uncapped, and 3 caps it at three live instances.
            if (limitCount != 0)
            {
                pool.limitInstances = true;
                pool.limitAmount = limitCount;
            }
            // The first registration creates the named pool and parents it under the manager, and
            // later registrations add prefab pools to it.
            if (PoolManager.Pools.ContainsKey(TouchEffectManager.POOL_NAME))
                PoolManager.Pools[TouchEffectManager.POOL_NAME].CreatePrefabPool(pool);
            else
            {
                SpawnPool spawnpool = PoolManager.Pools.Create(TouchEffectManager.POOL_NAME);
                spawnpool.transform.parent = TouchEffectManager.Instance.SelfTransform;
                spawnpool.CreatePrefabPool(pool);
            }
        }
    }

    public override void Awake()
    {
        // Base setup runs before the pools are registered.
        base.Awake();
        if (m_TouchParticle != null)
            m_TouchParticle.SettingPrefabPool();
        if (m_FllowParticle != null)
            m_FllowParticle.SettingPrefabPool();

        // The search runs after registration, so a pool parented under this object above is also
        // collected.
        SpawnPool[] spawnpools = GetComponentsInChildren<SpawnPool>();
        if (spawnpools != null)
        {
            for (int i = 0; i < spawnpools.Length; i++)
                CLEAN_TARGET.Add(spawnpools[i].gameObject);
        }
    }

    /// <summary>
    /// Only touch 0 is read, so mouse input never counts as a press.
    /// </summary>
    bool _InputDown()
    {
        if (_IsTouch())
            return Input.GetTouch(0).phase == TouchPhase.Began;
        else return false; 
    }
    bool _InputUp()
    {
        if (_IsTouch())
            return Input.GetTouch(0).phase == TouchPhase.Ended;
        else return false; 
    }

    void Update()
    {  
        UpdateDragInfo();

        // Trace: frame 1 Began sets the click flag. Frame 2 Moved sets the drag flag at the end of
        // Update. Frame 3 moves the follow particle. On Ended, OnClick spawns the tap particles,
        // even after a drag, and Reset clears everything.
        if(!m_isClick)
        {
            if (_InputDown())
            {
                m_isClick = true;
            }
        }
        // An Ended touch triggers the tap effect even if no Began was seen.
        if (_InputUp())
        {
            OnClick();
            Reset();
        }                       
        if (m_isDrag)
        {
            OnDrag();
        }
        // Drag detection comes after OnDrag, so the follow particle starts one frame after the
        // first Moved.
        if(m_isClick)
        {
            if(_IsDrag())
            {
                m_isDrag = true;
            }
        }
    }
    public void Reset()
    {
        m_isClick = false;
        m_isDrag = false;
        // m_DragFllowParticle must be assigned; Reset uses it without a check.
        m_DragFllowParticle.EndDrag();
    }
    void OnClick()
    {
        // If touch 0 is gone by the time the tap is handled, nothing is spawned.
        if (_IsTouch())
        {
            if (m_TouchParticle != null && m_TouchParticle.particlePrefab != null)
            {
                // Spawning is by the prefab's object name, the name its prefab pool is registered
                // under.
                Transform spawned = PoolManager.Pools[POOL_NAME].Spawn(m_TouchParticle.particlePrefab.gameObject.name, GetTouchPosition(), Quaternion.identity);
                // Spawn can return null, so the scale is set only on an actual transform.
                if (spawned != null)
                    spawned.localScale = new Vector3(m_TouchParticle.scale, m_TouchParticle.scale, m_TouchParticle.scale);            
            }
            if (m_FllowParticle != null && m_FllowParticle.particlePrefab != null)
            {
                Transform spawned = PoolManager.Pools[POOL_NAME].Spawn(m_FllowParticle.particlePrefab.gameObject.name, GetTouchPosition(), Quaternion.identity);
                if (spawned != null)
                    spawned.localScale = new Vector3(m_FllowParticle.scale, m_FllowParticle.scale, m_FllowParticle.scale);
            }
        }
    }

    void OnDrag()
    {
        // StartDrag is called every drag frame and only activates and plays when needed, so repeat
        // calls don't restart the particle.
        m_DragFllowParticle.StartDrag();
        if (_IsTouch())
            m_DragFllowParticle.transform.position = GetTouchPosition();        
    }
    bool _IsTouch()
    {
        return Input.touchCount > 0;
    }
    Vector3 GetTouchPosition()
    {
        // Effects sit 10 world units along the effect camera's ray through the touch point.
        Ray ray = m_TouchEffectCamera.ScreenPointToRay(Input.GetTouch(0).position);
        Vector3 pos = ray.GetPoint(10.0f);
        return pos; ;
    }
    void UpdateDragInfo()
    {

    }
    bool _IsDrag()
    {
        if (_IsTouch())
            return Input.GetTouch(0).phase == TouchPhase.Moved;
        else return false;
    }

    /// <summary>
    /// Show and Close toggle only the effect camera's object, and touch tracking in Update goes on
    /// either way.
    /// </summary>
    public void Show()
    {
        m_TouchEffectCamera.gameObject.SetActive(true);
    }
    public void Close()
    {
        m_TouchEffectCamera.gameObject.SetActive(false);
    }

}
