/*
 * Represents one floor entry in the dungeon list. Assigning STAGE_TEMPLATE triggers Refresh, which
 * checks each open condition through ConditionManager and shows the open or closed look plus the
 * episode name. SetFloorState hides both state objects, shows the matching one, switches the
 * toggle label and records CURRENT_STATE, which the list uses to pick a floor to show. A click
 * passes this item to PARENT, which is found by searching up the hierarchy if it was not assigned.
 */
using UnityEngine;

public class UI_InfiniteDungeon_Floor_EventHandler : BaseScrollItem
{
    [SerializeField] private GameObject m_OpenObject;
    [SerializeField] private GameObject m_CloseObject;
    [SerializeField] private GameObject m_SelectObject;

    [SerializeField] private UILabel    m_FloorNameLabel;

    [SerializeField]
    UIToggleLabel m_uiToggleLabel;

    // 마스터의 감방, 초월의 룬스톤 공용 floor code
    public enum eFloorState
    {
        E_FLOOR_CLOSE   = 0,
        E_FLOOR_OPEN    = 1
    }

    //  현재 층의 스테이지 정보
    private StageBaseTemplateData m_StageTemplateData;

    public StageBaseTemplateData STAGE_TEMPLATE { 
        get{ return m_StageTemplateData; }
        set
        {
            m_StageTemplateData = value;
            Refresh();
        }
    }

    public int EPISODE_INDEX
    {
        get{ 
            // Reads 0 when no template is set.
            if(m_StageTemplateData == null) return 0;
            return m_StageTemplateData.EPISODE_ID;
        }
    }

    public int GRADE 
    {
        get{ 
            if(m_StageTemplateData == null) return 0;
            return m_StageTemplateData.GRADE_ID; 
        }
    }

    /// <summary>
    /// Holds E_FLOOR_CLOSE (value 0) until SetFloorState first runs.
    /// </summary>
    private eFloorState m_CurrentState;
    public eFloorState CURRENT_STATE { get { return m_CurrentState; } }

    private UI_InfiniteDungeon_EventHandler m_ParentHandler;
    public UI_InfiniteDungeon_EventHandler PARENT
    {
        get
        {
            // The search result is cached; if no ancestor has the component it stays null, and the
            // search runs again on the next read.
            if (m_ParentHandler == null)
            {
                m_ParentHandler = SelfObject.GetComponentInParent<UI_InfiniteDungeon_EventHandler>();
            }

            return m_ParentHandler;
        }
        set
        {
            m_ParentHandler = value;
        }
    }

    public void Refresh()
    {
        if (m_StageTemplateData == null)
        {
            SetFloorState(eFloorState.E_FLOOR_CLOSE);

            if (m_FloorNameLabel != null) m_FloorNameLabel.text = string.Empty;

            return;
        }

        //  오픈 조건을 갖고있는지

        bool bOpenSuccess = true;
        // A null or empty condition list leaves the floor open; otherwise the first failing
        // condition closes it and ends the loop.
        if(m_StageTemplateData.OPEN_CONDITION != null && m_StageTemplateData.OPEN_CONDITION.Count > 0)
        {
            for(int i=0; i < m_StageTemplateData.OPEN_CONDITION.Count; ++i)
            {
                if(BaseManager<ConditionManager>.Instance.CheckCondition(HavanaGlobal.GetInteger(m_StageTemplateData.OPEN_CONDITION[i])) == false)
                {
                    bOpenSuccess = false;
                    break;
                }
            }
        }

        if(m_FloorNameLabel != null) m_FloorNameLabel.text = BaseManager<StringTable>.Instance.GetString(m_StageTemplateData.EPISODE_NAME);

        if (bOpenSuccess)
        {
            SetFloorState(eFloorState.E_FLOOR_OPEN);
        }
        else
        {
            SetFloorState(eFloorState.E_FLOOR_CLOSE);
        }

        // Every refresh clears the highlight, so a rebuilt list starts with no floor selected
        // until the parent calls ShowSelect(true).
        ShowSelect(false);
    }

    public void ShowSelect(bool bSelect)
    {
        if (m_SelectObject != null)
        {
            m_SelectObject.SetActive(bSelect);
        }
    }

    public void SetFloorState(eFloorState eState)
    {
        // Both objects are turned off first, so only the object for the new state remains active.
        if (m_OpenObject != null)  m_OpenObject.SetActive(false);
        if (m_CloseObject != null) m_CloseObject.SetActive(false);


        switch (eState)
        {
            case eFloorState.E_FLOOR_CLOSE:
                if (m_CloseObject != null)  m_CloseObject.SetActive(true);

                if(m_uiToggleLabel != null)
                    m_uiToggleLabel.ToggleLabel_By_Script(false, false);
                break;

            case eFloorState.E_FLOOR_OPEN:
                if (m_OpenObject != null)   m_OpenObject.SetActive(true);

                if(m_uiToggleLabel != null)
                    m_uiToggleLabel.ToggleLabel_By_Script(true, false);
                break;
        }

        m_CurrentState = eState;
    }

    public void OnClick()
    {
        if (PARENT != null)
        {
            PARENT.OnClickFloorButton(this);
        }
    }

}
