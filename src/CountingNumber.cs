/*
 * Moves a value from src to dest at a constant rate, so it arrives after duration seconds of
 * Update calls, each advancing by Time.deltaTime and stopping exactly at dest. For example, 0 to
 * 100 over 2 seconds moves 50 per second.
 */
using UnityEngine;

internal class CountingNumber
{
    private float m_src, m_dest, m_duration;
    private float m_current, m_delta;

    public CountingNumber(float src, float dest, float duration)
    {
        m_src = src;
        m_dest = dest;
        m_duration = duration;
        // A zero duration makes the rate infinite, so the first Update clamps straight to Dest, or
        // NaN when src equals dest, which already counts as done.
        m_delta = (Dest - Src) / Duration;

        m_current = src;
    }

    public float Src { get { return m_src; } }
    public float Dest { get { return m_dest; } }
    public float Duration { get { return m_duration; } }
    public float Current { get { return m_current; } }

    public void Update()
    {
        if (IsDone())
            return;

        m_current += m_delta * Time.deltaTime;

        if (m_delta < 0)
        {
            if (m_current < Dest)
                m_current = Dest;
        }
        else
            if (m_current > Dest)
                m_current = Dest;
    }

    public bool IsDone()
    {
        // Exact equality works because Update clamps the value onto Dest.
        return (m_current == Dest);
    }
}
