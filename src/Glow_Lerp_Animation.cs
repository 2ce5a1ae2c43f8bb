using UnityEngine;

/// <summary>
/// Ping-pongs a value linearly between m_MinValue and m_MaxValue, spending m_Time seconds on each
/// leg, and each frame writes it to the _GlowTime float of every material on this object's
/// renderers.
/// </summary>
public class Glow_Lerp_Animation : MonoBehaviour
{
    [SerializeField]
    private float m_MinValue = -1;
    [SerializeField]
    private float m_MaxValue = 1;
    [SerializeField]
    private float m_Time = 1;

    private float m_ElapsedTime = 0;
	private float m_Value;
    private bool bReverse = false;
	
    // Update is called once per frame
    void Update()
    {
        // With m_Time of 0 the value never changes and stays at 0, yet is still written to the
        // materials each frame.
        if(m_Time != 0)
        {
            if (bReverse)
            {
                m_ElapsedTime += Time.smoothDeltaTime;
                // Halfway down a 1 s leg from 1 to -1 gives 1 - 2 × 0.5 = 0; at the end the value
                // is snapped to the exact endpoint and the direction flips.
                m_Value = m_MaxValue - (m_MaxValue - m_MinValue) * (m_ElapsedTime / m_Time);
                if(m_ElapsedTime >= m_Time)
                {
                    m_ElapsedTime = 0;
                    bReverse = false;
                    m_Value = m_MinValue;
                }
            }
            else
            {
                m_ElapsedTime += Time.smoothDeltaTime;
                m_Value = m_MinValue + (m_MaxValue - m_MinValue) * (m_ElapsedTime / m_Time);
                if(m_ElapsedTime >= m_Time)
                {
                    m_ElapsedTime = 0;
                    bReverse = true;
                    m_Value = m_MaxValue;
                }
            }
        }

        // Renderer.materials gives this renderer its own material instances, so the glow changes
        // only this object.
        var renders = GetComponents<Renderer>();
        for (int index = 0; index < renders.Length; index++)
        {
            var mat = renders[index].materials;
            if (mat == null)
                continue;
            for (int itr = 0; itr < mat.Length; itr++)
            {
                mat[itr].SetFloat("_GlowTime", m_Value);
            }
        }
    }
}
