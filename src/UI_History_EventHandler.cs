/*
 * Lists the player's missions of one history category in a scroll grid. Each toggle sets the
 * category and rebuilds the grid with the scroll reset, while enabling the panel rebuilds it and
 * keeps the position. Refresh clears the grid, creates one grid item per mission, hands it the
 * mission data and pushes it in list order.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_History_EventHandler : MonoBehaviour
{

    #region Field

    [SerializeField]
    ScrollGridView m_gridView;

    [SerializeField]
    GameObject m_GridItem;
    public UIScrollView m_gridBase;
    public GameObject m_prefabAcceptEffect;

    /// <summary>
    /// Combat is the category shown until a toggle changes it.
    /// </summary>
    eMissionInfoType m_infoType = eMissionInfoType.E_MISSION_INFO_TYPE_HISTORY_COMBAT;
    #endregion Field
    
    #region Method

    void OnEnable()
    {
        Refresh(false);
    }

    public void ToggleCombat()
    {
        m_infoType = eMissionInfoType.E_MISSION_INFO_TYPE_HISTORY_COMBAT;
        Refresh(true);
    }

    public void ToggleCollection()
    {
        m_infoType = eMissionInfoType.E_MISSION_INFO_TYPE_HISTORY_COLLECTION;
        Refresh(true);
    }

    public void ToggleCorps()
    {
        m_infoType = eMissionInfoType.E_MISSION_INFO_TYPE_HISTORY_CORPS;
        Refresh(true);
    }

    public void ToggleSocial()
    {
        m_infoType = eMissionInfoType.E_MISSION_INFO_TYPE_HISTORY_SOCIAL;
        Refresh(true);
    }

    public void OnClick_BackButton()
    {

    }

    /// <summary>
    /// Needs both the grid and the item prefab. Items without a mission component are still pushed,
    /// just with no data. UpdateNow runs once after all items are added.
    /// </summary>
    public void Refresh(bool bResetPosition = true)
    {
        if (m_gridView == null ||
            m_GridItem == null)
            return;

        m_gridView.ClearData(true, bResetPosition);

        List<MissionInstanceData> missionList = BaseManager<UserManager>.Instance.GetSelf().Mission_Instance.GetMissionList(m_infoType);

        foreach (MissionInstanceData data in missionList)
        {
            GameObject obj = NGUITools.AddChild(m_gridView.gameObject, m_GridItem);
            UI_MissionGridItem_EventHandler mission = obj.GetComponent<UI_MissionGridItem_EventHandler>();

            if (mission != null)
            {
                mission.MISSION_INSTANCE_DATA = data;
            }

            m_gridView.PushBack(obj);
        }

        m_gridView.UpdateNow();
    }

    #endregion Method
}
