/*
 * Controls the lifetime of a spawned effect object. Update adds up elapsed time, and once it
 * passes the dead time, DespawnEffect restores the transform captured in Awake, unregisters the
 * object from its parent character, and either returns it to a pool or destroys it. InitData
 * prepares an instance for use. UNSCALE_PARTICLE caches child particle systems and animators so
 * the effect keeps moving while time scale is near zero. OnEnable resets the timer and END, so a
 * pooled instance starts each lifetime fresh.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

class DeadTime : CacheObject
{
    /// <summary>
    /// Lifetime in seconds; zero means the effect never expires, because Update returns before
    /// counting.
    /// </summary>
    [SerializeField]
    float deadTime = 0f;

    /// <summary>
    /// Awake captures the inspector value so that a SetDeadTime override lasts only one lifetime;
    /// it is restored on despawn.
    /// </summary>
    float OriginalDeadTime = 0f;

    public GameCharacter PARENT_CHARACTER { get; set; }

    /// <summary>
    /// Transform state captured once in Awake and reapplied on each despawn, so a pooled instance
    /// goes back to its first pose.
    /// </summary>
    Vector3 m_OriginalScale = Vector3.one;
    Vector3 m_OriginalPosition = Vector3.one;
    Quaternion m_OriginalRotation = Quaternion.identity;

    float m_fElapsedTime = 0f;
    bool m_bUnScaleParticle = false;
    ParticleSystem[] m_arrParticle = null;
    Animator[] m_arrAnimator = null;

    [SerializeField]
    bool PoolData = false;

    public bool POOL_DATA { get { return PoolData; } set { PoolData = value; } }
    public bool END { get; set; } = false;
    public bool PAUSE { get; set; } = false;

    List<float> m_listTrailTime = new List<float>();

    void OnEnable()
    {
        m_fElapsedTime = 0f;
        END = false;
    }

    public float ELAPSED_TIME { get { return m_fElapsedTime; } set { m_fElapsedTime = value; } }

    public float DEAD_TIME { get { return deadTime; } }

    /// <summary>
    /// Setting this, to either value, recaches every child particle system and animator. Animators
    /// switch to unscaled or normal update mode, and the cached particles are the ones Update
    /// simulates by hand.
    /// </summary>
    public bool UNSCALE_PARTICLE
    {
        get { return m_bUnScaleParticle; }
        set
        {
            m_bUnScaleParticle = value;

            m_arrParticle = this.GetComponentsInChildren<ParticleSystem>();

            m_arrAnimator = this.GetComponentsInChildren<Animator>();
            if (m_arrAnimator != null)
            {
                for (int i = 0; i < m_arrAnimator.Length; ++i)
                {
                    if (m_arrAnimator[i] == null) continue;

                    if (value == true)
                        m_arrAnimator[i].updateMode = AnimatorUpdateMode.UnscaledTime;
                    else
                        m_arrAnimator[i].updateMode = AnimatorUpdateMode.Normal;
                }
            }
        }
    }

    public void SetDeadTime(float fDeadTime)
    {
        deadTime = fDeadTime;
    }

    void Awake()
    {
        OriginalDeadTime = deadTime;

        m_OriginalScale = SelfTransform.localScale;
        m_OriginalPosition = SelfTransform.position;
        m_OriginalRotation = SelfTransform.rotation;
    }
    
    /// <summary>
    /// Prepares an instance for use: activates each child weapon trail, clears the parent character
    /// link and starts the trail-reset coroutine.
    /// </summary>
    public void InitData()
    {
        Xft.XWeaponTrail[] arrXWeaponTrail = GetComponentsInChildren<Xft.XWeaponTrail>();
        if(arrXWeaponTrail != null)
        {
            for(int i = 0; i < arrXWeaponTrail.Length; ++i)
            {
                if (arrXWeaponTrail[i] == null) continue;
                arrXWeaponTrail[i].Activate();
            }
        }

        PARENT_CHARACTER = null;

        StartCoroutine(_InitData());
    }

    /// <summary>
    /// Saves each trail renderer's time, sets it to -1 until the end of the frame so existing trail
    /// points expire at once, then restores the saved values by index and empties the list.
    /// </summary>
    IEnumerator _InitData()
    {
        TrailRenderer[] arrTrailRender = this.GetComponentsInChildren<TrailRenderer>();
        if(arrTrailRender != null)
        {
            for (int i = 0; i < arrTrailRender.Length; ++i)
            {
                if (arrTrailRender[i] == null) continue;
                m_listTrailTime.Add(arrTrailRender[i].time);
                arrTrailRender[i].time = -1f;
            }

            yield return new WaitForEndOfFrame();

            for (int i = 0; i < arrTrailRender.Length; ++i)
            {
                if (arrTrailRender[i] == null) continue;
                arrTrailRender[i].time = m_listTrailTime[i];
            }
            m_listTrailTime.Clear();
        }
    }

    /// <summary>
    /// The transform is restored and detached before the object is pooled or destroyed. deadTime is
    /// reset so that a SetDeadTime value does not carry into the next use.
    /// </summary>
    public void DespawnEffect()
    {
        SelfTransform.localScale = m_OriginalScale;
        SelfTransform.position = m_OriginalPosition;
        SelfTransform.rotation = m_OriginalRotation;

        SelfTransform.parent = null;

        if (PARENT_CHARACTER != null)
        {
            PARENT_CHARACTER.RemoveEffectObject(SelfObject);
        }
        PARENT_CHARACTER = null;

        deadTime = OriginalDeadTime;
        _DestroyData();
    }

    void OnDestroy()
    {
        SelfTransform.parent = null;
    }

    void _DestroyData()
    {
        // With no pool manager instance, nothing is reset, pooled or destroyed.
        if (BaseManager<EffectPoolManager>.Instance == null) return;

        m_fElapsedTime = 0f;
        m_bUnScaleParticle = false;
        m_arrParticle = null;

        if (m_arrAnimator != null)
        {
            for (int i = 0; i < m_arrAnimator.Length; ++i)
            {
                if (m_arrAnimator[i] == null) continue;
                m_arrAnimator[i].updateMode = AnimatorUpdateMode.Normal;
            }
        }
        m_arrAnimator = null;

        // Pooling needs both this object's flag and the manager's global switch; otherwise the
        // object is destroyed. When pooled, the effect pool takes it if it belongs there.
        // Otherwise the actor spawn pool takes it, but only if that pool spawned it. If neither
        // applies, the object is left as it is.
        if (POOL_DATA == true && BaseManager<EffectPoolManager>.Instance.POOL_ON == true)
        {
            ShakeCamera shC = SelfTransform.GetComponent<ShakeCamera>();
            if(shC != null)
            {
                shC.DestroyShaking();
            }


            if (BaseManager<EffectPoolManager>.Instance.IsPoolData(SelfTransform) == true)
                BaseManager<EffectPoolManager>.Instance.DespawnData(SelfTransform);
            else
            {
                if (Spawner.m_ActorSpawnPool != null && Spawner.m_ActorSpawnPool.IsSpawned(this.SelfTransform) == true)
                {
                    Spawner.m_ActorSpawnPool.Despawn(SelfTransform, Spawner.m_ActorSpawnPool.transform);
                    END = false;
                }
            }
        }
        else
        {
            ShakeCamera shC = SelfTransform.GetComponent<ShakeCamera>();
            if (shC != null)
            {
                shC.DestroyShaking();
            }
            Destroy(SelfObject);
        }
    }

    void Update()
    {
        if (END == true) return;

        if (deadTime == 0f)
            return;

        if (PAUSE == true)
            return;

        // When time scale is at most 0.011, unscaled effects are stepped by hand with unscaled
        // delta time, including children and without restarting.
        if (Time.timeScale <= 0.011f && UNSCALE_PARTICLE == true && m_arrParticle != null)
        {
            for (int i = 0; i < m_arrParticle.Length; ++i)
            {
                if (m_arrParticle[i] == null) continue;
                m_arrParticle[i].Simulate(Time.unscaledDeltaTime, true, false);
            }
        }

        // The timer uses smoothed, scaled delta time. For example, with deadTime 2 the effect
        // despawns on the first frame the total exceeds 2, and END then stops updates until
        // OnEnable clears it.
        m_fElapsedTime += Time.smoothDeltaTime;
        if (m_fElapsedTime > deadTime)
        {
            DespawnEffect();
            END = true;
            m_fElapsedTime = 0f;

            deadTime = OriginalDeadTime;
        }
    }

}
