/*
 * A data holder passed to BaseMissionGridSell.UpdateData. It carries the mission instance, the
 * parent page, the default button type, and a level that either follows the instance or is fixed
 * by the caller.
 */
using UnityEngine;

public class MissionGridSellData : IReuseCellData
{
    private MissionInstanceData m_MissionInstanceData;
    private eMissionGridItemLevelType m_eLevelType;
    private E_MISSION_GRID_BUTTON_TYPE m_eDefualtBtnType;
    private UI_BaseMissionPage m_ParentPage;
    private int m_nMissionlLevel = 1;

    public MissionGridSellData() { }

    public int Index { get; set; }

    public void ClearData()
    {

    }

    public MissionInstanceData MISSION_INSTANC_DATA
    {
        get { return m_MissionInstanceData; }
        set { m_MissionInstanceData = value; }
    }

    public eMissionGridItemLevelType LEVEL_TYPE
    {
        get { return m_eLevelType; }
        set { m_eLevelType = value; }
    }

    public E_MISSION_GRID_BUTTON_TYPE DEFAULT_BTN_TYPE
    {
        get { return m_eDefualtBtnType; }
        set { m_eDefualtBtnType = value; }
    }

    public UI_BaseMissionPage PARENT_PAGE
    {
        get { return m_ParentPage; }
        set { m_ParentPage = value; }
    }

    /// <summary>
    /// With LEVEL_TYPE set to E_LEVEL_CUSTOM, the getter returns the value last set (1 by default).
    /// Otherwise it ignores the setter and returns the instance's LEVEL, or 1 when no instance is
    /// attached. A value set earlier takes effect only once LEVEL_TYPE is custom.
    /// </summary>
    public int MISSION_LEVEL
    {
        get
        {
            if (m_eLevelType == eMissionGridItemLevelType.E_LEVEL_CUSTOM)
                return m_nMissionlLevel;
            else
            {
                if (m_MissionInstanceData == null)
                    return 1;
                return m_MissionInstanceData.LEVEL;
            }
        }
        set { m_nMissionlLevel = value; }
    }
}
