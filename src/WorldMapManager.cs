using UnityEngine;

/// <summary>
/// The world map object of the lobby: holds the episodes (m_Episode_Eventhandler, in episode order)
/// and which episode (0-based index) and grade (eWorldmapGrade, 1-based) are shown. It lives on the
/// world map object, which the world map state shows and hides, so Instance is null until that
/// object has woken.
/// </summary>
public class WorldMapManager : MonoBehaviour
{
    private static WorldMapManager instance = null;

    public static WorldMapManager Instance
    {
        get { return instance; }
    }

    public WorldMap_Episode_EventHandler[] m_Episode_Eventhandler = new WorldMap_Episode_EventHandler[0];

    private int m_nCurrentEpisodeIndex = 0;
    private int m_nCurrentGradeIndex = (int)eWorldmapGrade.EASY;

    public int CURRENT_EPISODE_INDEX
    {
        get { return m_nCurrentEpisodeIndex; }
        set { m_nCurrentEpisodeIndex = value; }
    }

    public int CURRENT_GRADE_INDEX
    {
        get { return m_nCurrentGradeIndex; }
        set { m_nCurrentGradeIndex = value; }
    }

    /// <summary>The whole-map screen, while it is open; it is redrawn when the grade changes.</summary>
    public UI_World_AllMap_EventHandler ALL_MAP_EVENTHANDLER { get; set; }

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        if (instance == this)
            instance = null;
    }

    /// <summary>
    /// Shows another grade. A grade that has no stage in the shown episode is refused (false) and
    /// the grade stays as it was; otherwise the episodes and the screens showing them are redrawn.
    /// </summary>
    public bool ChangeGrade(eWorldmapGrade grade)
    {
        if (BaseManager<StageTemplateManager>.Instance.GetStageCount((int)grade, m_nCurrentEpisodeIndex + 1) <= 0)
            return false;

        m_nCurrentGradeIndex = (int)grade;

        if (UI_WorldMap_EventHandler.Instance != null)
        {
            UI_WorldMap_EventHandler.Instance.Refresh();
        }
        else
        {
            for (int i = 0; i < m_Episode_Eventhandler.Length; ++i)
            {
                if (m_Episode_Eventhandler[i] != null)
                    m_Episode_Eventhandler[i].Refresh();
            }
        }

        if (ALL_MAP_EVENTHANDLER != null && ALL_MAP_EVENTHANDLER.gameObject.activeInHierarchy)
            ALL_MAP_EVENTHANDLER.Refresh();

        return true;
    }

    /// <summary>
    /// Makes episode index the shown one and moves the map's scroll panel at once so that the
    /// episode stands in its middle (UI_WorldMap_EventHandler.MoveeEpisode moves it over time).
    /// </summary>
    public void MoveeEpisodeImmediately(int index)
    {
        if (index < 0 || index >= m_Episode_Eventhandler.Length || m_Episode_Eventhandler[index] == null)
            return;

        m_nCurrentEpisodeIndex = index;

        Transform episodeTransform = m_Episode_Eventhandler[index].transform;
        UIPanel panel = NGUITools.FindInParents<UIPanel>(episodeTransform.gameObject);
        if (panel == null)
            return;

        UIScrollView scrollView = panel.GetComponent<UIScrollView>();
        Vector3 target = -panel.cachedTransform.InverseTransformPoint(episodeTransform.position);
        Vector3 current = panel.cachedTransform.localPosition;
        if (scrollView != null)
        {
            if (!scrollView.canMoveHorizontally) target.x = current.x;
            if (!scrollView.canMoveVertically) target.y = current.y;
            target.z = current.z;
            scrollView.MoveRelative(target - current);
        }
        else
        {
            target.z = current.z;
            panel.cachedTransform.localPosition = target;
        }
    }
}
