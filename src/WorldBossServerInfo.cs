/*
 * Holds one world boss server record: its key, stage grade, boss episode, season index, next init
 * time and reset state. Setters for key, grade, episode, next init time and season index set
 * m_bFreshData only when the value changes. WORLDBOSS_STATE, ResetStart and the two reset times
 * never set it.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using SimpleJSON;
using System;
/// <summary>
/// 월드보스 서버 데이터 정보
/// </summary>
public class WorldBossServerInfo : BaseData
{
    public WorldBossServerInfo() : base()
    {
    }

    public bool ResetStart
    {
        get{ return m_resetStart; }
        set{ m_resetStart = value; }
    }

    private string m_worldBossStringKey = string.Empty;
    public string WORLDBOSS_STRING_KEY { get { return m_worldBossStringKey; } set { if (m_worldBossStringKey != value) { m_worldBossStringKey = value; m_bFreshData = true; } } }

    public int STAGE_GRADE { get{ return m_stageGrade; } set{ if( m_stageGrade != value ) { m_stageGrade = value; m_bFreshData = true; } } }
    public int BOSS_EPISODE { get { return m_bossEpisode; } set { if (m_bossEpisode != value) { m_bossEpisode = value; m_bFreshData = true; } } }

    /// <summary>
    /// Stored as DateTime ticks; the ranking manager writes DateTime.Ticks here and reads it back
    /// with new DateTime.
    /// </summary>
    public long NEXT_INIT_TIME { get { return m_nextInitTime; } set { if (m_nextInitTime != value) { m_nextInitTime = value; m_bFreshData = true; } } }

    public int SEASON_INDEX { get { return m_seasonIndex; } set { if (m_seasonIndex != value) { m_seasonIndex = value; m_bFreshData = true; } } }

    /// <summary>
    /// Season numbering starts at 1.
    /// </summary>
    private int m_seasonIndex = 1;
    private int m_stageGrade;
    private int m_bossEpisode;
    private long m_nextInitTime;
    private bool m_resetStart;

    private WorldBossServerState m_worldBossState;
    public WorldBossServerState WORLDBOSS_STATE
    {
        get { return m_worldBossState; }
        set
        {
            if (m_worldBossState != value)
            {
                m_worldBossState = value;
            }
        }
    }

    /// <summary>
    /// Public fields written during a reset. The start time begins the 300-second delay, and the
    /// end time gates the return from CALCULATE_END to NONE.
    /// </summary>
    public DateTime m_resetStartTime;
    public DateTime m_resetEndTime;
}
