/*
 * Drives the lobby side menu. A button slides a menu panel open or shut through an NGUI
 * play-tween, and a back widget covers the screen while the menu is open. Red-point badges show
 * guide-mission, attendance and left-menu state. Awake fetches the red points from
 * ConvenienceManager and puts the menu in its closed look, and OnEnable copies each red point's
 * on/off state onto its badge object. Every screen button except the smith and inventory ones
 * first calls UntoggleMenuButton to close the menu, and most then ask UIManager to push a screen,
 * often with a load callback that sets up the new screen.
 */
using System;
using System.Linq;
using UnityEngine;

public class UI_Menu_EventHandler : MonoBehaviour
{
    [SerializeField]
    private UIPlayTween m_ToggleTween;

    [SerializeField]
    private GameObject m_objBackWidget;

    [SerializeField]
    private int m_ShowTweenGroup = 4;

    [SerializeField]
    private int m_HideTweenGroup = 5;

    [SerializeField]
    private GameObject m_ToggleOn;

    [SerializeField]
    private GameObject m_ToggleOff;

    [SerializeField]
    private GameObject m_GuideMissionRedPointObject;

     [SerializeField]
    private GameObject m_LeftMenuRedPointObject;

    [SerializeField]
    private GameObject m_LeftMenuGuideMissionRedPoint;

     [SerializeField]
    private GameObject m_LeftMenuAttendanceRedPoint;

    /// <summary>
    /// Red-point state objects from ConvenienceManager, filled in Awake; the badge GameObjects
    /// above only mirror their IsOn result when refreshed.
    /// </summary>
    private RedPointConvenience m_GuideMissionRedPoint = null;
    private RedPointConvenience m_LeftMenuRedPointAll = null;
    private RedPointConvenience m_AttendanceRedPoint = null;



    /// <summary>
    /// Unity runs Awake before the first OnEnable, so RefreshRedPoint runs after the red points
    /// have been requested.
    /// </summary>
    private void Awake()
    {
        ToggleButtonOn(true);
        ToggleBackWidget(false);
        if (m_GuideMissionRedPoint == null)
        {
            // GetOrCreateRedPoint fills the field through ref, and the field can still be null
            // afterwards, so it is checked before use.
            BaseManager<ConvenienceManager>.Instance.GetOrCreateRedPoint(ref m_GuideMissionRedPoint, "UI_Menu_EventHandler", eLobbySideMenuRedPointName.GuideMission.ToString(), eRedPointType.MISSION);
        }
        // The guide-mission red point and the left-menu aggregate get the same AddMission call;
        // the attendance red point gets none here.
        if(m_GuideMissionRedPoint != null)
            m_GuideMissionRedPoint.AddMission(8, eGuideMissionType.Count);

        if (m_AttendanceRedPoint == null)
        {
            BaseManager<ConvenienceManager>.Instance.GetOrCreateRedPoint(ref m_AttendanceRedPoint, "UI_Menu_EventHandler", eLobbySideMenuRedPointName.AttendanceSideMenu.ToString(), eRedPointType.ATTENDANCE_ONLINEREWARD);
        }

        if (m_LeftMenuRedPointAll == null)
        {
            BaseManager<ConvenienceManager>.Instance.GetOrCreateRedPoint(ref m_LeftMenuRedPointAll, "UI_Menu_EventHandler", eLobbySideMenuRedPointName.LobbyLeftSideMenu.ToString(), eRedPointType.LOBBY_LEFT_SIDEMENU_ALL);
        }
        if(m_LeftMenuRedPointAll != null)
            m_LeftMenuRedPointAll.AddMission(8, eGuideMissionType.Count);
    }

    /// <summary>
    /// Runs on every activation, so badges pick up red-point changes made while the menu was
    /// hidden.
    /// </summary>
    void OnEnable()
    {
        RefreshRedPoint();
    }

    private void RefreshRedPoint()
    {
        _RefreshRightGuideMissionRedpoint();
        _RefreshLeftSideMenuRedPoint();
        _RefreshLeftSideMenu_GuideRedPoint();
        _RefreshLeftSideMenu_AttendanceRedPoint();
    }

    /// <summary>
    /// If the attendance red point was never obtained, returns without touching the badge, so the
    /// badge keeps its current active state; the other refreshers hide their badge in that case.
    /// </summary>
    private void _RefreshLeftSideMenu_AttendanceRedPoint()
    {
        if (m_AttendanceRedPoint == null)
            return;
        if (m_LeftMenuAttendanceRedPoint != null)
        {
            if(m_AttendanceRedPoint == null)
                m_LeftMenuAttendanceRedPoint.SetActive(false);

            m_LeftMenuAttendanceRedPoint.SetActive(m_AttendanceRedPoint.IsOn());
        }
    }
    /// <summary>
    /// Each badge refresher does nothing when its badge object is unassigned, hides the badge when
    /// its red point is missing, and otherwise mirrors IsOn.
    /// </summary>
    private void _RefreshRightGuideMissionRedpoint()
    {
        if (m_GuideMissionRedPointObject == null)
            return;
        if(m_GuideMissionRedPoint == null)
        {
            m_GuideMissionRedPointObject.SetActive(false);
            return;
        }




        m_GuideMissionRedPointObject.SetActive(m_GuideMissionRedPoint.IsOn());
    }

    private void _RefreshLeftSideMenuRedPoint()
    {
        if (m_LeftMenuRedPointObject == null)
            return;
        if(m_LeftMenuRedPointAll == null)
        {
            m_LeftMenuRedPointObject.SetActive(false);
            return;
        }
    
        
        m_LeftMenuRedPointObject.SetActive(m_LeftMenuRedPointAll.IsOn());
    }

    /// <summary>
    /// Reads the same m_GuideMissionRedPoint as the right-hand badge, so both guide-mission dots
    /// agree after a refresh.
    /// </summary>
    private void _RefreshLeftSideMenu_GuideRedPoint()
    {
        if (m_LeftMenuGuideMissionRedPoint == null)
            return;
        if(m_GuideMissionRedPoint == null)
        {
            m_LeftMenuGuideMissionRedPoint.SetActive(false);
            return;
        }

        m_LeftMenuGuideMissionRedPoint.SetActive(m_GuideMissionRedPoint.IsOn());
    }

    /// <summary>
    /// Keeps the two toggle icons mutually exclusive; an unassigned icon is skipped.
    /// </summary>
    private void ToggleButtonOn(bool bOn)
    {
        if (m_ToggleOn != null)
        {
            m_ToggleOn.SetActive(bOn);
        }

        if (m_ToggleOff != null)
        {
            m_ToggleOff.SetActive(!bOn);
        }
    }

    private void ToggleBackWidget(bool bOn)
    {
        if (m_objBackWidget == null)
        {
            return;
        }
        if (bOn)
        {
            m_objBackWidget.SetActive(true);
        }
        else
        {
            m_objBackWidget.SetActive(false);
        }
    }

    /// <summary>
    /// Flips the menu. If tweenGroup equals the show group, it switches to the hide group and shows
    /// the closed icon; any other value, including the initial one, switches to the show group.
    /// With the defaults 4 and 5, a tweenGroup of 4 becomes 5 and the menu closes, and 5 becomes 4
    /// and it opens.
    /// </summary>
    public void OnClickMenuButton()
    {
        if (m_ToggleTween == null)
        {
            return;
        }

        if (m_ShowTweenGroup == m_ToggleTween.tweenGroup)
        {
            m_ToggleTween.tweenGroup = m_HideTweenGroup;
            // Play(true) plays the group just assigned forward, so tweenGroup must be set before
            // this call.
            m_ToggleTween.Play(true);
            ToggleButtonOn(true);

        }
        else
        {
            m_ToggleTween.tweenGroup = m_ShowTweenGroup;
            m_ToggleTween.Play(true);
            ToggleButtonOn(false);
        }

        if (m_objBackWidget == null)
        {
            return;
        }

        // The back widget follows the new group: it is hidden when closing and shown in every
        // other case.
        if (m_ToggleTween.tweenGroup == m_HideTweenGroup)
        {
            m_objBackWidget.SetActive(false);
        }
        else
        {
            m_objBackWidget.SetActive(true);
        }
    }

    /// <summary>
    /// The back widget is visible only while the menu is open, so this click closes it.
    /// </summary>
    public void OnClick_BackWidget()
    {
        OnClickMenuButton();
    }

    /// <summary>
    /// Plays the close tween only when the menu is open, so calling this on a closed menu does not
    /// replay it; the back widget is hidden either way.
    /// </summary>
    public void UntoggleMenuButton()
    {
        if (m_ToggleTween.tweenGroup == m_ShowTweenGroup)
        {
            ToggleButtonOn(true);
            m_ToggleTween.tweenGroup = m_HideTweenGroup;
            m_ToggleTween.Play(true);
        }
        ToggleBackWidget(false);
    }

    public void OnClickHero()
    {
        UntoggleMenuButton();

        // LoadEquipmentBook runs as the load callback once the equipment book UI object exists.
        BaseManager<UIManager>.Instance.ShowStackUI(eUIName.Pf_Ui_Equipment_Book, eUIPriority.Pf_Ui_Priority_1, LoadEquipmentBook);
    }

    /// <summary>
    /// Rebuilds the character preview from the user's selected tree index: 1 maps to KEI, 101 to
    /// IRENE and 201 to LEAH, and any other value, such as 0 or 150, falls back to KEI.
    /// </summary>
    private void LoadEquipmentBook(GameObject uiObject, object[] paramData)
    {
        CharacterCreateEventHandler.INSTANCE.Reset();

        int nTemp = BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex;
        eCharacterCreateSelectType type = eCharacterCreateSelectType.NONE;
        switch (nTemp) 
        { 
            case 1: type = eCharacterCreateSelectType.KEI; break; 
            case 101: type = eCharacterCreateSelectType.IRENE; break; 
            case 201: type = eCharacterCreateSelectType.LEAH; break; 

            default: type = eCharacterCreateSelectType.KEI; break;
        }

        // The character is made before it is selected, and selection uses the default parts.
        CharacterCreateEventHandler.INSTANCE.MakeCharacter(type);
        CharacterCreateEventHandler.INSTANCE.SelectCharacter(type, eCharacterCreatePartsType.DEFAULT);
    }

    /// <summary>
    /// Stores the user's selected tree index in the first hero detail handler under the loaded
    /// object, then has that handler redraw its equip page, so the page draws with the current
    /// selection.
    /// </summary>
    private void _HeroBasePanelLoad(GameObject uiObject, params object[] paramData)
    {
        if (uiObject == null)
        {
            return;
        }

        UI_HeroDetail_EventHandler eventHandler = uiObject.GetComponentInChildren<UI_HeroDetail_EventHandler>();
        if (eventHandler == null)
        {
            return;
        }

        eventHandler.SELECT_TREEINDEX = BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex;

        eventHandler.RefreshEquipPage();
    }

    public void OnClickHotTime()
    {
        UntoggleMenuButton();

        BaseManager<UIManager>.Instance.ShowHotTimePopup();
    }

    public void OnClickAttendCheck()
    {
        UntoggleMenuButton();

        // 출석체크.
        BaseManager<UIManager>.Instance.ShowStackUI(eUIName.Pf_Ui_Total_Attendance, eUIPriority.Pf_Ui_Priority_1, _OpenAttendance);
    }

    /// <summary>
    /// Looks for the attendance handler on the root of the loaded object only, not on its children,
    /// and initializes it when found.
    /// </summary>
    private void _OpenAttendance(GameObject uiObject, params object[] paramData)
    {
        UI_Total_Attendance_EventHandler stageInfoBasePanel = uiObject.GetComponent<UI_Total_Attendance_EventHandler>();
        if (stageInfoBasePanel != null)
        {
            stageInfoBasePanel.Init();
        }
    }

    public void OnClickTroops()
    {
        UntoggleMenuButton();

        UIManager uiManager = BaseManager<UIManager>.Instance;
        uiManager.ShowStackUI(eUIName.Pf_Ui_Master_Book, eUIPriority.Pf_Ui_Priority_1);
    }

    public void OnClickStageSetting(StageBaseTemplateData stageTemplate)
    {
        UntoggleMenuButton();

        // The stage template goes in as the trailing parameter and comes back as paramData[0] in
        // _StageInfoBasePanelLoad.
        BaseManager<UIManager>.Instance.ShowStackUI(eUIName.Pf_Ui_StageInfo_BasePanel, eUIPriority.Pf_Ui_Priority_1, _StageInfoBasePanelLoad, stageTemplate);
    }

    /// <summary>
    /// Stops quietly if the object, the template or the stage-info handler is missing; the handler
    /// is found across the scene with FindObjectOfType, not under uiObject.
    /// </summary>
    private void _StageInfoBasePanelLoad(GameObject uiObject, params object[] paramData)
    {
        if (uiObject == null)
        {
            return;
        }

        StageBaseTemplateData stageTemplate = null;
        if (paramData != null && paramData.Length > 0)
        {
            stageTemplate = paramData[0] as StageBaseTemplateData;
        }

        if (stageTemplate == null)
        {
            return;
        }

        WorldMap_StageInfo_EventHandler eventHandler = FindObjectOfType<WorldMap_StageInfo_EventHandler>();
        if (eventHandler == null)
        {
            return;
        }

        // Init runs before SetBossImage, and both get the same template.
        eventHandler.Init(stageTemplate);

        eventHandler.SetBossImage(stageTemplate);
    }

    public void OnClickStageSettingForPVP(StageBaseTemplateData stageTemplate, UserManagerData enemyUserData)
    {
        UntoggleMenuButton();
    }

    public void OnClickExplore()
    {
        UntoggleMenuButton();
        BaseManager<UIManager>.Instance.ShowStackUI(eUIName.Pf_Ui_Farm, eUIPriority.Pf_Ui_Priority_1);
    }

    public void OnClickShop()
    {
        UntoggleMenuButton();
        BaseManager<UIManager>.Instance.ShowStackUI(eUIName.Pf_Ui_NormalShop, eUIPriority.Pf_Ui_Priority_1);
    }

    public void OnClickOption()
    {
        UntoggleMenuButton();
        BaseManager<UIManager>.Instance.ShowStackUI(eUIName.Pf_Ui_Option, eUIPriority.Pf_Ui_Priority_1);
    }

    public void OnClickPostBox()
    {
        UntoggleMenuButton();

        BaseManager<UIManager>.Instance.ShowStackUI(eUIName.Pf_Ui_PostBox, eUIPriority.Pf_Ui_Priority_1);
    }

    public void OnClickMission()
    {
        UntoggleMenuButton();

        BaseManager<UIManager>.Instance.ShowStackUI(eUIName.Pf_Ui_Mission, eUIPriority.Pf_Ui_Priority_1);
    }

    public void OnClickHistory()
    {
        UntoggleMenuButton();
    }

    public void OnClickInventory()
    {
    }

    /// <summary>
    /// Opens the smith screen without calling UntoggleMenuButton, so the menu keeps its current
    /// open or closed state.
    /// </summary>
    public void OnClickSmith()
    {
        BaseManager<UIManager>.Instance.ShowStackUI(eUIName.Pf_Gui_Smith, eUIPriority.Pf_Ui_Priority_1);
    }

    public void OnClickHelpPage()
    {
        UntoggleMenuButton();

        // Shown as in-game UI rather than on the UI stack; _OpenHelpPage then switches it to the
        // main help page.
        BaseManager<UIManager>.Instance.ShowIngameUI(eUIName.Pf_Ui_Popup_Total_Help_Page, _OpenHelpPage);
    }

    private void _OpenHelpPage(GameObject uiObject, params object[] paramData)
    {
        if (uiObject == null)
        {
            return;
        }

        Ui_Help_Page_EventHandler eventHandler = uiObject.GetComponent<Ui_Help_Page_EventHandler>();

        if (eventHandler != null)
        {
            eventHandler.SetMainHelpPage();
        }
    }
}
