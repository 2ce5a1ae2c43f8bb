/*
 * A reusable scroll-view cell that copies the mission instance, level, default button type and
 * parent page from a MissionGridSellData, then calls Refresh. Refresh is empty here, so anything
 * drawn comes from overrides.
 */
using UnityEngine;

public class BaseMissionGridSell : UIReuseScrollViewCell
{
    protected MissionInstanceData m_instanceData;
    protected E_MISSION_GRID_BUTTON_TYPE m_eDefualtBtnType;
    protected UI_BaseMissionPage m_ParentPage;
    private int m_nMissionLevel = 1;


    public BaseMissionGridSell() { }

    public override void UpdateData(IReuseCellData CellData)
    {
        MissionGridSellData data = CellData as MissionGridSellData;
        // Cell data of any other type is ignored. The previous fields stay as they were and
        // Refresh is not called.
        if (data == null)
            return;

        m_instanceData = data.MISSION_INSTANC_DATA;
        m_nMissionLevel = data.MISSION_LEVEL;
        m_eDefualtBtnType = data.DEFAULT_BTN_TYPE;
        m_ParentPage = data.PARENT_PAGE;
        Refresh();
    }

    public override void Refresh()
    {

    }
}
