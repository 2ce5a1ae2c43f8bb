/*
 * Holds the debug logging and timing state, with an on/off flag that starts false. Log, StartTimer
 * and EndTimer return at once while the flag is off. DebugElapsedTime ignores the flag and only
 * stamps m_endTime with DateTime.Now.
 */
using System;
using System.Collections.Generic;

public class DebugManager : BaseManager<DebugManager> 
{
    private DateTime m_startTime;
    private DateTime m_endTime;
    private bool m_bIsOn = false;

    /// <summary>
    /// Meant to key start times by timer index, matching the nTimerIndex parameters. Nothing shown
    /// reads or writes it.
    /// </summary>
    private Dictionary<int, DateTime> m_dicStartTime = new Dictionary<int, DateTime>();

    public void Log(object message)
    {
        if (!m_bIsOn)
            return;

    }


    public void StartTimer(int nTimerIndex = 0)
    {
        if (!m_bIsOn)
            return;
    }

    public void EndTimer(string str, int nTimerIndex = 0)
    {
        if (!m_bIsOn)
            return;
    }

    public void DebugElapsedTime(string str, DateTime startTime)
    {
        m_endTime = DateTime.Now;
    }
}
