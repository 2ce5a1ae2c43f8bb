using System;

/// <summary>
/// Throttle for a screen's refresh: a refresh is allowed once Interval ticks (1 s is
/// 10,000,000 ticks) have passed since the last Refresh. A fresh value allows one at once.
/// Kept in a static field, it is shared by every copy of the screen.
/// </summary>
public struct st_UI_refreshInfo
{
    public long Interval;

    long m_LastRefreshTicks;

    public bool IsAbleRefresh()
    {
        return m_LastRefreshTicks == 0 || DateTime.Now.Ticks - m_LastRefreshTicks >= Interval;
    }

    /// <summary>Marks a refresh as done now, so the next one waits for Interval.</summary>
    public void Refresh()
    {
        m_LastRefreshTicks = DateTime.Now.Ticks;
    }
}
