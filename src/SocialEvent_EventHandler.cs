/*
 * Holds inspector settings for a timed effect: lifetime, start delay, time scale, fog, hiding the
 * main UI, and a camera curve. Of its methods, only _Wait has logic. It counts down the start
 * delay with smoothed frame time. OnDisable resets the per-use state: it calls Restore, drops the
 * camera and target references, and restores the auto-delete flag from m_bOriginAutoDelete.
 */
using UnityEngine;

public class SocialEvent_EventHandler : CacheObject
{
    [SerializeField]
    private bool m_bAutoDelete = false;
    [SerializeField]
    private float m_fLifeTime = 1f;
    [SerializeField]
    private float m_fWaitTime = 0f;

    [SerializeField]
    private bool m_bHideMainUI = false;

    [SerializeField]
    private bool m_TimeSlip = true;
    [SerializeField]
    private float m_fTimeScale = 1f;

    [SerializeField]
    private bool m_FogEnable = true;

    [SerializeField]
    private bool m_bCameraMove = false;
    [SerializeField]
    private AnimationCurve m_Curve = new AnimationCurve(new Keyframe(0f, 0.7f), new Keyframe(1f, 0.7f));

    [TooltipAttribute("소셜스킬 사용 캐릭터가 슬로우가 걸릴지 말지")][SerializeField]
    private bool m_TimeSlipIgnoreCharacter = true;

    private Camera m_MainCamera = null;
    private float m_fElapsedTime = 0f;
    private float m_fWaitElapsedTime = 0f;
    private bool m_bStart = false;
    private bool m_bOriginAutoDelete = false;

    public GameObject TARGET_OBJECT { get; set; }

    void OnEnable()
    {
    }

    void OnDisable()
    {
        Restore();

        m_MainCamera = null;
        TARGET_OBJECT = null;
        m_bStart = true;
        m_bAutoDelete = m_bOriginAutoDelete;
    }

	// Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Returns true while the delay is still running. Example: with a wait of 0.5 and steps of 0.2,
    /// the first three calls return true (elapsed time 0.2, 0.4, then 0.6) and the fourth returns
    /// false.
    /// </summary>
    bool _Wait()
    {
        bool bWait = false;

        // 이펙트 처리 대기시간
        if (m_fWaitTime > m_fWaitElapsedTime)
        {
            m_fWaitElapsedTime += Time.smoothDeltaTime;
            bWait = true;
        }

        return bWait;
    }

    void StartEvent()
    {
    }

    void Restore()
    {
    }
}
