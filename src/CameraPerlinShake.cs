/*
 * Shakes m_shakeTransform with noise sampled along a path from a random screen-sized starting
 * point, fading out over the second half of the duration. The first update captures the resting
 * position. The final frame clamps time to the duration, restores that position and calls
 * FinishAction.
 */
using UnityEngine;

public class CameraPerlinShake : CameraAction
{
    public float duration = 0.5f;
    public float speed = 30.0f;
    public float magnitude = 0.6f;
    bool m_bStart = true;
    private float elapsed = 0.0f;

    private Vector3 originalCamPos = Vector3.zero;

    /// <summary>
    /// The random start ranges come from the screen size when the instance is created.
    /// </summary>
    private float randomStartX = UnityEngine.Random.Range(-Screen.width, Screen.width);
    private float randomStartY = UnityEngine.Random.Range(-Screen.height, Screen.height);
    public CameraPerlinShake()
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
        }
    }
    /// 카메라의 위치/회전 산출을 구현

    public override void UpdateAction()
    {
        bool bEnd = false;

        if (m_bStart)
        {
            originalCamPos = m_shakeTransform.localPosition;
            m_bStart = false;
        }

        elapsed += Time.deltaTime;
        // Clamping elapsed makes the final frame sample at percent 1, where the damper is 0.
        if (elapsed > duration)
        {
            elapsed = duration;
            bEnd = true;            
        }

        float percentComplete = elapsed / duration;
        // Strength is full until halfway, then fades linearly. At 75 percent, 2*0.75-1 = 0.5 is
        // taken off, leaving 0.5.
        float damper = 1.0f - Mathf.Clamp(2.0f * percentComplete - 1.0f, 0.0f, 1.0f);

        // map noise to [-1, 1]
        float alpha = randomStartX + speed * percentComplete;
        float beta = randomStartY + speed * percentComplete;
        float x = Util.Noise.GetNoise(alpha, 0.0, 0.0) * 2.0f - 1.0f;
        float y = Util.Noise.GetNoise(0.0, beta, 0.0) * 2.0f - 1.0f;

        x *= magnitude * damper;
        // Vertical shake is scaled by the screen aspect using float division; for example,
        // 1080/1920 gives 0.5625.
        y *= magnitude * damper * ((float)Screen.height / Screen.width);

        m_shakeTransform.localPosition = new Vector3(x,
                                                               y,
                                                               originalCamPos.z);

        if (bEnd == true)
        {
            m_shakeTransform.localPosition = originalCamPos;
            FinishAction();
        }
    }
}
