/*
 * Shows one level of a mission as a scroll item. Init stores the mission instance and the level to
 * show, and looks up that level's static data through the instance's MISSION_DATA. Refresh then
 * fills the icon, title, progress count and reward text, but only when that lookup succeeded.
 * GetMissionState compares the instance's current level with the shown level, and GetButtonType
 * turns that state into a button kind for subclasses to use.
 */
using UnityEngine;

public class BaseMissionInfoGridItem : BaseScrollItem
{
    [SerializeField]
    protected UISprite m_MissionIcon;

    [SerializeField]
    protected UILabel m_Title;

    [SerializeField]
    protected UILabel m_CountLabel;

    [SerializeField]
    protected UILabel m_RewardString;

    protected MissionInstanceData m_MissionInstaceData;
    protected stMissionData m_CurrentMissionData;

    protected int m_nMissionLevel = 1;
    /// <summary>
    /// Only Init assigns this, from the result of GetMissionData. It keeps its old value (false on
    /// a new item) when the instance or its MISSION_DATA is null, or when the level is above
    /// MAX_LEVEL.
    /// </summary>
    public bool IS_VAILD_DATA { get; set; }


    public BaseMissionInfoGridItem() { }

    public virtual void Init(MissionInstanceData instanceData, int nLevel)
    {
        m_MissionInstaceData = instanceData;
        m_nMissionLevel = nLevel;

        if (m_MissionInstaceData != null && m_MissionInstaceData.MISSION_DATA != null)
        {
            // A level above MAX_LEVEL returns here without calling Refresh, so the item keeps
            // whatever it showed before.
            if (m_MissionInstaceData.MISSION_DATA.MAX_LEVEL < nLevel)
                return;

            IS_VAILD_DATA = m_MissionInstaceData.MISSION_DATA.GetMissionData(nLevel, ref m_CurrentMissionData);
        }
        Refresh();
    }

    protected virtual void Refresh()
    {
        if (IS_VAILD_DATA == false)
            return;

        RefreshBaseInfo();
    }

    protected virtual void RefreshBaseInfo()
    {
        if (m_MissionIcon != null)
            m_MissionIcon.spriteName = m_CurrentMissionData.m_IconName;

        if (m_Title != null)
            m_Title.text = BaseManager<StringTable>.Instance.GetString(m_CurrentMissionData.m_Title);

        if (m_CountLabel != null)
        {
            int nCurCount = 0;
            // Progress is shown only for the level the instance is on now. For example, with
            // instance LEVEL 3, the item for level 2 shows "(0/required)" and the item for level 3
            // shows COUNT over the required count.
            if (m_MissionInstaceData.LEVEL == m_nMissionLevel)
                nCurCount = m_MissionInstaceData.COUNT;
            int nMaxCount = m_MissionInstaceData.GetRequireCountByLevel(m_nMissionLevel);
            m_CountLabel.text = string.Format("({0}/{1})", nCurCount, nMaxCount);
        }
        if (m_RewardString != null)
            m_RewardString.text = BaseManager<StringTable>.Instance.GetString(m_CurrentMissionData.m_Tooltip);
    }

    protected eMissionGridItemStateType GetMissionState()
    {
        if (m_MissionInstaceData == null)
            return eMissionGridItemStateType.E_CLOSE;

        // A level below the instance's LEVEL counts as cleared. The current level counts as
        // cleared only when COMPLETE equals 1. Higher levels are closed.
        if (m_MissionInstaceData.LEVEL > m_nMissionLevel)
            return eMissionGridItemStateType.E_CLEAR;
        else if (m_MissionInstaceData.LEVEL == m_nMissionLevel)
        {
            if (m_MissionInstaceData.COMPLETE == 1)
                return eMissionGridItemStateType.E_CLEAR;
            else
                return eMissionGridItemStateType.E_DOING;
        }
        else
            return eMissionGridItemStateType.E_CLOSE;
    }

    protected eMissionGridButtonType GetButtonType()
    {
        if (m_MissionInstaceData == null)
            return eMissionGridButtonType.E_BUTTON_NONE;

        switch (GetMissionState())
        {
            case eMissionGridItemStateType.E_CLOSE:
                return eMissionGridButtonType.E_BUTTON_CLOSE;

            case eMissionGridItemStateType.E_DOING:
                {
                    // A level in progress gets the complete button when IsCurrentComplete reports
                    // its goal as met, and the shortcut button otherwise.
                    if (m_MissionInstaceData.IsCurrentComplete())
                        return eMissionGridButtonType.E_BUTTON_COMPLATE;
                    else
                        return eMissionGridButtonType.E_BUTTON_SHORT_CUT;
                }
            case eMissionGridItemStateType.E_CLEAR:
                return eMissionGridButtonType.E_BUTTON_COMPLATE;
        }

        // Reached only for a state value outside the three cases above.
        return eMissionGridButtonType.E_BUTTON_NONE;
    }
}
