/*
 * Runs the world all-map screen, which holds the episode items and the grade markers. Awake
 * registers this screen with WorldMapManager. It gives each item this handler and its array
 * position as the episode index, which also triggers each item's first Refresh. OnEnable binds the
 * back button to OnClickChangeState and refreshes the title, the grade markers and every item. The
 * difficulty buttons only forward the chosen grade to WorldMapManager.ChangeGrade.
 */
using UnityEngine;

public class UI_World_AllMap_EventHandler : MonoBehaviour
{
    private const string AllMapTitleKey = "STRING_HAVANA_WORLD_MAP_NAME";

    [SerializeField]
    private UILabel m_MapTitle = null;
    [SerializeField]
    private UI_World_AllMap_EpisodeItem[] m_EpisodeList = null;
    [SerializeField]
    private GameObject[] m_SelectedGrade = null;

    public void OnEnable()
    {
        BaseManager<UIManager>.Instance.SetBackButtonMode(OnClickChangeState);
        Refresh();
    }

    public void Awake()
    {
        // Registers this screen with WorldMapManager so the manager can reach it.
        WorldMapManager.Instance.ALL_MAP_EVENTHANDLER = this;

        if (null != m_EpisodeList)
        {
            for (int i = 0; i < m_EpisodeList.Length; ++i)
            {
                if (null == m_EpisodeList[i])
                {
                    continue;
                }

                m_EpisodeList[i].PARENT_HANDLER = this;
                // The index is the array slot, so inspector order sets the episode numbers. A null
                // slot is skipped but still uses up its index.
                m_EpisodeList[i].EPISODE_INDEX = i;
            }
        }
    }

	public void OnClickChangeState()
	{
		BaseManager<UIManager>.Instance.RefreshAllCharacterInstanceData();
		BaseManager<UIManager>.Instance.Next (); //캐릭터 데이타가 갱신된 후 UI를 넘어가도록 순서 조정.
	}

    public void Refresh()
    {
        if (null != m_MapTitle)
        {
            m_MapTitle.text = BaseManager<StringTable>.Instance.GetString(AllMapTitleKey);
        }

        if (null != m_SelectedGrade)
        {
            for (int i = 0; i < m_SelectedGrade.Length; ++i)
            {
                if (0 < m_SelectedGrade.Length && null != m_SelectedGrade[i])
                {
                    // Grades count from 1, so marker i lights up for grade i+1; for example, grade
                    // 2 activates slot 1. All other markers are hidden.
                    if ((WorldMapManager.Instance.CURRENT_GRADE_INDEX - 1) == i)
                    {
                        m_SelectedGrade[i].SetActive(true);
                    }
                    else
                    {
                        m_SelectedGrade[i].SetActive(false);
                    }
                }
            }
        }

        if (null != m_EpisodeList)
        {
            for (int i = 0; i < m_EpisodeList.Length; ++i)
            {
                if (null != m_EpisodeList[i])
                {
                    // Each item redraws from the current grade, so a grade change shows up on the
                    // next Refresh.
                    m_EpisodeList[i].Refresh();
                }
            }
        }
    }

    public void OnClick_Difficulty_Easy()
    {
        WorldMapManager.Instance.ChangeGrade(eWorldmapGrade.EASY);
    }

    public void OnClick_Difficulty_Normal()
    {
        WorldMapManager.Instance.ChangeGrade(eWorldmapGrade.NORMAL);
    }

    public void OnClick_Difficulty_Hard()
    {
        WorldMapManager.Instance.ChangeGrade(eWorldmapGrade.HARD);
    }
}
