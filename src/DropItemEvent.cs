/*
 * Drives a dropped pickup object: it rests for a fixed delay, then flies toward a marker under the
 * local player's current main character. When the player's hit object touches it, it plays end
 * effects and despawns. Awake finds the target once and Update runs the wait and the chase.
 * OnTriggerEnter only raises the end flag, and the next Update acts on it.
 */
using UnityEngine;

public class DropItemEvent : MonoBehaviour
{
    [SerializeField]
    private GameObject m_EndEffectPrefab = null;

    private Transform m_SelfTransform = null;

    private float m_fElapsedTime = 0.0f;
    private float m_fLimitTime = 2.0f;

    private float fSpeed = 2.0f;
    private float m_fMaxSpeed = 100.0f;
    private int m_nCoinCount = 0;

    GameCharacter m_gameCharacter = null;
    Transform m_SplineTransform = null;

    Transform SelfTransform
    {
        get
        {
            if (m_SelfTransform == null)
            {
                m_SelfTransform = transform;
            }

            return m_SelfTransform;
        }
    }

    public void SetCoin(int nCoinCount)
    {
        m_nCoinCount = nCoinCount;
    }

    /// <summary>
    /// The target is resolved once: first the current main character for the logged-in user, then
    /// that character's child named HavanaGlobal.SPLINE, or else SPLINE_1. If no character is
    /// found, the target stays null and Update never moves the object.
    /// </summary>
    private void Awake()
    {
        if (coll == null)
        {
            coll = this.GetComponent<Collider>();
        }

        if (m_gameCharacter == null)
        {
            m_gameCharacter = BaseManager<SwapCharacterManager>.Instance
                                    .GetCurrentMainCharacter(BaseManager<UserManager>.Instance.SELF_LOGIN_ID);

            if (m_gameCharacter == null)
            {
                return;
            }

            m_SplineTransform = BaseObject.GetChildByName(m_gameCharacter.SelfTransform, HavanaGlobal.SPLINE);

            if (m_SplineTransform == null)
            {
                m_SplineTransform = BaseObject.GetChildByName(m_gameCharacter.SelfTransform, HavanaGlobal.SPLINE_1);
            }
        }
    }

    private bool bEnd = false;

    private GameObject endEffect = null;

    void Init()
    {
        bEnd = false;
        m_fElapsedTime = 0.0f;
        fSpeed = 2.0f;

        if (coll != null)
        {
            coll.isTrigger = false;
        }
    }

    private void Update()
    {
        if (bEnd == true)
        {
            if (m_EndEffectPrefab != null 
                && CoinCounter.IsMaxCount())
            {
                endEffect = BaseManager<EffectPoolManager>.Instance.GetEffect(m_EndEffectPrefab, m_SplineTransform.position, Quaternion.identity);
            }

            if(m_GetSoundPrefab != null)
            {
                GetSound = BaseManager<EffectPoolManager>.Instance.GetEffect(m_GetSoundPrefab, m_SplineTransform.position, Quaternion.identity);
                GetSound.transform.SetParent(null);
            }

            // Awake and field initializers do not run again if this object is re-enabled. This
            // call is what restores the timer, speed, end flag and collider to their starting
            // values before the despawn.
            Init();
            DeadTime cDead = gameObject.GetComponent<DeadTime>();

            if (cDead != null)
            {
                cDead.DespawnEffect();
            }

            return;
        }

        // Nothing moves until m_fLimitTime (2 seconds) has passed, and until then the collider
        // stays a non-trigger.
        m_fElapsedTime += Time.smoothDeltaTime;

        if (m_fElapsedTime < m_fLimitTime)
        {
            return;
        }

        if (coll != null)
        {
            coll.isTrigger = true;
        }

        if (m_SplineTransform == null)
        {
            return;
        }

        // Speed starts at 2, grows by 20 per second and caps at 100, which is reached after about
        // 4.9 seconds of chasing. Slerp clamps its factor to 1, so at 60 frames per second the
        // object snaps onto the target once speed passes about 60.
        fSpeed += Time.smoothDeltaTime * 20f;

        if (fSpeed > m_fMaxSpeed)
        {
            fSpeed = m_fMaxSpeed;
        }

        Vector3 vPos = m_SplineTransform.position;

        SelfTransform.position = Vector3.Slerp(SelfTransform.position, vPos, fSpeed * Time.smoothDeltaTime);
    }

    [SerializeField]
    private GameObject m_GetSoundPrefab = null;
    private GameObject GetSound = null;
    Collider coll = null;

    /// <summary>
    /// Ends the pickup only when the touching object is an HA_OBJECT whose character custom data is
    /// the current main character.
    /// </summary>
    private void OnTriggerEnter(Collider collider)
    {
        BaseObject baseObject = collider.gameObject.GetComponent<BaseObject>();

        if (baseObject != null &&
            baseObject.GetObjectType() == eObjectType.E_OBJECT_TYPE_HA_OBJECT)
        {
            BaseObject target = baseObject.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_CHARACTER_OBJECT) as BaseObject;

            if (target == BaseManager<SwapCharacterManager>.Instance.GetCurrentMainCharacter(BaseManager<UserManager>.Instance.SELF_LOGIN_ID))
            {
                bEnd = true;
            }
        }
    }
}
