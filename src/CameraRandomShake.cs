/*
 * Jitters m_shakeTransform to a fresh random x and y each frame at magnitude 0.1, fading over the
 * last quarter of DURATION. It then restores the resting position and finishes.
 */
using UnityEngine;

public class CameraRandomShake : CameraAction
{

    private float elapsed = 0.0f;
    bool m_bStart = true;

    private Vector3 originalCamPos = Vector3.zero;
    private float duration = 0.5f;
    private float magnitude = 0.1f;

    public CameraRandomShake()
        : base()
    {
    }

    public float DURATION
    {
        get { return duration; }
        set { duration = value; }
    }

    /// 카메라 액션 시작시 호출

    protected override void Action()
    {
        // Only elapsed is reset; the resting position is captured once, on the first update of
        // this instance.
        elapsed = 0.0f;
    }

    /// 카메라의 위치/회전 산출을 구현

    public override void UpdateAction()
    {
        if (m_bStart)
        {
            originalCamPos = m_shakeTransform.localPosition;
            m_bStart = false;
        }

        elapsed += Time.deltaTime;

        float percentComplete = elapsed / duration;
        // Same fade as the periodic shake: full strength until 75 percent, zero at the end.
        float damper = 1.0f - Mathf.Clamp(4.0f * percentComplete - 3.0f, 0.0f, 1.0f);

        // map value to [-1, 1]
        float x = Random.value * 2.0f - 1.0f;
        float y = Random.value * 2.0f - 1.0f;
        x *= magnitude * damper;
        y *= magnitude * damper;

        m_shakeTransform.localPosition = new Vector3(x,
                                                               y,
                                                               originalCamPos.z);

        if (elapsed >= duration)
        {
            m_shakeTransform.localPosition = originalCamPos;
            FinishAction();
        }

    }
}
