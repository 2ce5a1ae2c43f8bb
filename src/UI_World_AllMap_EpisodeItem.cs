/*
 * Drives one episode button on the world all-map screen. Setting the zero-based EPISODE_INDEX
 * calls Refresh, which first resets the button to locked defaults. It then loads the stage list
 * for episode index+1 in the current grade and fills in the episode name and the earned and
 * maximum stars. The lock object is hidden only when every open condition of the first stage
 * passes. Clicks take effect only after Refresh has marked the item usable. A click then stores
 * the index in WorldMapManager and asks the parent handler to move on.
 */
using UnityEngine;

public class UI_World_AllMap_EpisodeItem : MonoBehaviour
{
    private const string EpisodeNameKey = "STRING_WORLD_INSTRUCTION";

    /// <summary>
    /// Set by the parent handler in its Awake. NonSerialized keeps the inspector from storing it.
    /// </summary>
    [System.NonSerialized]
    public UI_World_AllMap_EventHandler PARENT_HANDLER = null;

    [SerializeField]
    private UILabel m_EpisodeName = null;
    [SerializeField]
    private UILabel m_StarCount = null;
    [SerializeField]
    private UILabel m_StarMax = null;
    [SerializeField]
    private GameObject m_LockObject = null;
    [SerializeField]
    private UISprite m_LandSprite = null;

    private int m_episodeIndex = 0;
    private bool m_isUsable = false;
    private bool m_isLocked = true;

    public int EPISODE_INDEX
    {
        get
        {
            return m_episodeIndex;
        }
        set
        {
            m_episodeIndex = value;
            // Assigning an index redraws the item right away.
            Refresh();
        }
    }

    public bool LOCKED
    {
        get
        {
            return m_isLocked;
        }
        set
        {
            m_isLocked = value;
        }
    }

    public void Refresh()
    {
        Init();

        // Stage data counts episodes from 1, so index 0 asks for episode 1.
        var stageList = BaseManager<StageTemplateManager>.Instance.GetStageList(WorldMapManager.Instance.CURRENT_GRADE_INDEX, EPISODE_INDEX + 1);

        // With no stages the item keeps the Init defaults: empty name, "00", "/24" and locked.
        if (null == stageList || stageList.Count < 1)
        {
            return;
        }

        var stageData = stageList[0];

        if (null == stageData)
        {
            return;
        }

        string nameStr = BaseManager<StringTable>.Instance.GetString(stageData.EPISODE_NAME);
		string epiKey = BaseManager<StringTable>.Instance.GetString(EpisodeNameKey);
		// The name is built from the localized template, the one-based episode number and the
		// episode's localized name.
		string episodeName = StringUtils.Replace(epiKey, '$', (EPISODE_INDEX + 1).ToString(),nameStr);
        if (null != m_EpisodeName)
        {
            m_EpisodeName.text = episodeName;
        }

        int starCount = 0;
		// For stages flagged IsCharacterBaseSavedStage, stars are counted for the user's selected
		// tree index. Otherwise tree index 0 is used.
		if (stageData != null && !stageData.IsCharacterBaseSavedStage) {
			starCount = BaseManager<UserManager>.Instance.GetSelf ().STAGE_INFO.CountClearStar (WorldMapManager.Instance.CURRENT_GRADE_INDEX, EPISODE_INDEX + 1, 0);
		} else {
			starCount = BaseManager<UserManager>.Instance.GetSelf ().STAGE_INFO.CountClearStar (WorldMapManager.Instance.CURRENT_GRADE_INDEX, EPISODE_INDEX + 1, BaseManager<UserManager>.Instance.GetSelf ().User_Instance.SelectTreeIndex);
		}

        // Each stage allows three stars, so 8 stages give 24, which matches the "/24" default.
        int maxCount = stageList.Count * 3;

        if (null != m_StarCount)
        {
            // The "00" format pads to two digits, so 5 shows as "05".
            m_StarCount.text = starCount.ToString("00");
        }

        if (null != m_StarMax)
        {
            m_StarMax.text = "/" + maxCount.ToString("00");
        }

        // 기본 스테이지의 가장 첫번째 스테이지에 대한 오픈 조건 판정만 판별한다.
        m_isUsable = true;
        // Only the first stage's conditions are checked. The first one that fails returns early
        // and leaves the lock object shown.
        foreach (var condition in stageList[0].OPEN_CONDITION)
        {
            // Each condition entry is converted to an integer ID for ConditionManager.
            int conditionID = HavanaGlobal.GetInteger(condition);

            if (false == BaseManager<ConditionManager>.Instance.CheckCondition(conditionID))
            {
                return;
            }
        }

        // 조건을 모두 충족했을 경우 잠금을 해제한다.
        if (null != m_LockObject)
        {
            m_LockObject.SetActive(false);
        }
    }

    /// <summary>
    /// Resets the item before each refresh so values from an earlier grade or episode don't linger.
    /// </summary>
    private void Init()
    {
        if (null != m_EpisodeName)
        {
            m_EpisodeName.text = string.Empty;
        }
        if (null != m_StarCount)
        {
            m_StarCount.text = "00";
        }
        if (null != m_StarMax)
        {
            m_StarMax.text = "/24";
        }
        if (null != m_LockObject)
        {
            m_LockObject.SetActive(true);
        }

        LOCKED = true;
        m_isUsable = false;
    }

    public void OnClickEpisode()
    {
        if (false == m_isUsable)
        {
            return;
        }

        // The zero-based index is stored, not the one-based stage episode number.
        WorldMapManager.Instance.CURRENT_EPISODE_INDEX = EPISODE_INDEX;

        if (null != PARENT_HANDLER)
        {
            PARENT_HANDLER.OnClickChangeState();
        }
    }
}
