/*
 * Shakes m_shakeTransform with sine and cosine waves from random phases, fading out over the last
 * quarter of the duration and restoring the original position at the end. Action reads speed,
 * duration and magnitude, and the first update captures the resting position.
 */
using UnityEngine;

public class CameraPeriodicShake : CameraAction
{
    private float m_elapsed = 0.0f;
    public float duration = 0.5f;
    public float speed = 3.0f;
    public float magnitude = 0.1f;

    float m_randomStartX = 0f;
    float m_randomStartY = 0f;
    bool m_bStart = true;
    private Vector3 m_originalCamPos = Vector3.zero;
    public CameraPeriodicShake()
        : base()
    {
    }

    /// 카메라 액션 시작시 호출

    protected override void Action()
    {
        if (m_initParam != null)
        {
            speed = m_initParam["speed"].AsFloat;
            duration = m_initParam["duration"].AsFloat;
            magnitude = m_initParam["magnitude"].AsFloat;
            m_randomStartX = Random.Range(-1000.0f, 1000.0f);
            m_randomStartY = Random.Range(-1000.0f, 1000.0f);
        }
    }
    /// 카메라의 위치/회전 산출을 구현

    public override void UpdateAction()
    {
        if (m_bStart)
        {
            m_originalCamPos = m_shakeTransform.localPosition;
            m_bStart = false;
        }

        m_elapsed += Time.deltaTime;

        // The damper stays 1 until 75 percent, then falls linearly to 0. At 87.5 percent,
        // 4*0.875-3 = 0.5 leaves half strength.
        float percentComplete = m_elapsed / duration;
        float damper = 1.0f - Mathf.Clamp(4.0f * percentComplete - 3.0f, 0.0f, 1.0f);

        // map noise to [-1, 1]
        float alpha = Mathf.Sin(m_randomStartX + percentComplete * speed);
        // The phase advances by speed radians over the whole duration, so speed 3 is just under
        // half a wave.
        float beta = Mathf.Cos(m_randomStartY + percentComplete * speed);

        alpha = alpha * magnitude * damper;
        beta = beta * magnitude * damper;

        // X and Y are replaced rather than added to the resting position; only z is kept.
        m_shakeTransform.localPosition = new Vector3(alpha,
                                                               beta,
                                                               m_originalCamPos.z);

        if (m_elapsed > duration)
        {
            m_shakeTransform.localPosition = m_originalCamPos;
            FinishAction();
        }
    }
}
