using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UI_ModeList_EventHandler : CacheObject
{
    [Header("[Contents Prefab]")]
    [SerializeField] private GameObject m_prefabDaily;
    [SerializeField] private GameObject m_prefabPVP;
    [SerializeField] private GameObject m_prefabWorldBoss;
    [SerializeField] private GameObject m_prefabGoblin;


    [Header("[Etc...]")]
    [SerializeField] private UIScrollView m_ScrollView;
    [SerializeField] TimeChecker m_PVPButtonClickTimeChecker;
    [SerializeField] GameObject m_BuffObject;

    ContentsInitTemplate m_ContentsInitTemplate = null;
    ContentsInitTemplate m_WorldBossInitTemplate = null;
    [Header("[UI Interaction]")]
    [SerializeField]
    List<UiInfo> m_UiInfoList = new List<UiInfo>();
    /// <summary>
    /// The serialized per-mode widgets. Every reference must be assigned in the inspector, or Lock,
    /// UnLock and the name refresh throw.
    /// </summary>
    [System.Serializable]
    struct UiInfo
    {
        public eChallengeMode challengeMode; 

        public UISprite sprite;
        public Collider collider;
        public UILabel limitLevelLabel;
        public UILabel modeName;

        public GameObject lockObject;

        /// <summary>
        /// The struct is copied by foreach, but only referenced Unity objects are changed, so the
        /// state still sticks.
        /// </summary>
        public void Lock()
        {
            lockObject.SetActive(true);
            collider.enabled = false;
            // The lock label shows the entry condition text for this mode.
            limitLevelLabel.text = BaseManager<ChallengeManager>.Instance.GetEnterConditionMessage(challengeMode);
        }

        public void UnLock()
        {
            lockObject.SetActive(false);
            collider.enabled = true;
        }
    }

    /// <summary>
    /// Fits the scroll panel to a 1440x810 design area while keeping the camera's aspect. At 16:9
    /// or narrower the width stays 1440 (4:3 gives 1440x1080); wider screens keep height 810 (2:1
    /// gives 1620x810).
    /// </summary>
    void Start()
    {
        if (m_ScrollView != null)
        {
            UIPanel pPanel = m_ScrollView.gameObject.GetComponent<UIPanel>();
            if (pPanel != null)
            {
                Prefab_Info pPrefabInfo = pPanel.GetComponentInParent<Prefab_Info>();
                if (pPrefabInfo != null && pPrefabInfo.GetCamera() != null)
                {
                    if (pPrefabInfo.GetCamera().aspect <= 16f / 9f)
                    {
                        float fTemp = 1440f / pPrefabInfo.GetCamera().aspect;
                        pPanel.SetRect(0, 0, (int)(fTemp * pPrefabInfo.GetCamera().aspect), (int)fTemp);
                    }
                    else
                    {
                        float fTemp = 810f * pPrefabInfo.GetCamera().aspect;
                        pPanel.SetRect(0, 0, (int)fTemp, (int)(fTemp / pPrefabInfo.GetCamera().aspect));
                    }
                }
            }
        }

        // This runs even when the panel sizing above was skipped, so m_ScrollView must be assigned
        // in the inspector by the time Start runs.
        m_ScrollView.RestrictWithinBounds(true);

        m_ContentsInitTemplate = BaseManager<ContentsTemplateManager>.Instance.GetContentsInitTemplate(eStageTemplateTypeData.STAGE_TYPE_ARENA_PVP);
        m_WorldBossInitTemplate = BaseManager<ContentsTemplateManager>.Instance.GetContentsInitTemplate(eStageTemplateTypeData.STAGE_TYPE_WORLD_BOSS);
    }

    bool btemp = false;
    float ftemp = 940f;

    /// <summary>
    /// Looks up the scroll view on the first frames if it is unset, and does nothing else until one
    /// is found.
    /// </summary>
    void Update()
    {
        if (m_ScrollView == null)
        {
            m_ScrollView = GetComponentInChildren<UIScrollView>();
            return;
        }
        
        // Re-clamps the scroll position each frame while dragging, so content cannot be pulled
        // past its bounds.
        if (m_ScrollView.isDragging)
        {
            m_ScrollView.RestrictWithinBounds(true);
        }

        // PageUp and PageDown resize the panel height by 20 from a base of 940, and the width
        // follows the aspect. The resize applies once per key press.
        if(Input.GetKeyDown(KeyCode.PageUp))
        {
            btemp = true;
            ftemp += 20f;
        }

        if (Input.GetKeyDown(KeyCode.PageDown))
        {
            btemp = true;
            ftemp -= 20f;
        }


        if (btemp)
        {
            if (m_ScrollView != null)
            {
                UIPanel pPanel = m_ScrollView.gameObject.GetComponent<UIPanel>();
                if (pPanel != null)
                {
                    Prefab_Info pPrefabInfo = pPanel.GetComponentInParent<Prefab_Info>();
                    if (pPrefabInfo != null && pPrefabInfo.GetCamera() != null)
                    {
                        pPanel.SetRect(0, 0, (int)(ftemp * pPrefabInfo.GetCamera().aspect), ftemp);
                    }
                }
            }

            btemp = false;
        }

    }

    public void OnClickBuffIcon()
    {
        BaseManager<PopupManager>.Instance.MakePopupObject(eUIName.Pf_Ui_BuffInfo_Popup);
    }

    /// <summary>
    /// Refreshes names, locks and buff state on every enable, because level and boosts may change
    /// while the screen is hidden. It also re-claims the back button and the ticket display.
    /// </summary>
    void OnEnable()
    {
        _ShowUiInfo();
        //언락되지않은 모드 못들어가게한다.
        _Check_UI_Mode();
        UI_TopMenu_EventHandler.SetTicketType(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_COST);
        BaseManager<UIManager>.Instance.SetBackButtonMode(OnClick_BackButton);

        CheckBuffValid();
    }

    public void SetBuffObjectActive(bool bActive)
    {
        if(m_BuffObject != null)
        {
            m_BuffObject.SetActive(bActive);
        }
    }

    /// <summary>
    /// The buff icon shows if any one source applies: an owned booster, an active hot time
    /// (non-empty key), or a held membership card.
    /// </summary>
    public void CheckBuffValid()
    {
        bool bCheck = false;

        bool bOwnCheck = false;
        bool bHotTimeCheck = false;
        bool bMemberShipCheck = false;

        bOwnCheck = BaseManager<BoosterManager>.Instance.IsValidBooster();
        bHotTimeCheck = !string.IsNullOrEmpty(BaseManager<HotTimeManager>.Instance.CurrentHotTimeKey);
        bMemberShipCheck = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.HasAlreadyItem(eItemSubTypeData.E_ITEM_SUB_TYPE_MEMBER_CARD);       

        if(bOwnCheck || bHotTimeCheck || bMemberShipCheck)
        {
            SetBuffObjectActive(true);            
        }
        else
        {
            SetBuffObjectActive(false);
        }
    }

    public void SetBackButton()
    {
        BaseManager<UIManager>.Instance.SetBackButtonMode(this.OnClick_BackButton);
    }

    /// <summary>
    /// Despawns the hot time UI whenever this screen is hidden.
    /// </summary>
    void OnDisable()
    {
        BaseManager<HotTimeManager>.Instance.HotTimeUIDespawn();
    }

    public void DailyStageOpenEvent(StageBaseTemplateData stageTemplateData, bool openDeck = false)
    {
        BaseManager<UIManager>.Instance.ShowStackUI(eUIName.Pf_Ui_DailyDungeon, eUIPriority.Pf_Ui_Priority_1, delegate (GameObject gObj, object[] arrParam)
        {
            if (gObj != null)
            {
                UI_Daily_EventHandler pDailyTable = gObj.GetComponent<UI_Daily_EventHandler>();
                if (pDailyTable != null)
                {
                    if (stageTemplateData != null)
                    {
                        pDailyTable.SelectStageTemplate(stageTemplateData, openDeck);
                    }

                    // Registers the stack callback only after the screen component is found; a
                    // missing component leaves it unregistered.
                    BaseManager<UIManager>.Instance.SetStackUI_CBMethod(eUIName.Pf_Ui_DailyDungeon);
                }
            }
        });
    }

    public void InfiniteDungeonOpenEvent(StageBaseTemplateData stageTemplateData, bool bDeckUI )
    {
        BaseManager<UIManager>.Instance.ShowStackUI(eUIName.Pf_Ui_Underground_prison, eUIPriority.Pf_Ui_Priority_1, _OpenInfiniteUI, stageTemplateData, bDeckUI);
        UI_TopMenu_EventHandler.SetTicketType(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_COST);
    }

    public void InfiniteRuneDungeonOpenEvent(StageBaseTemplateData stageTemplateData, bool bDeckUI)
    {
        BaseManager<UIManager>.Instance.ShowStackUI(eUIName.Pf_Ui_Infinite_Rune, eUIPriority.Pf_Ui_Priority_1, _OpenInfiniteRuneUI, stageTemplateData, bDeckUI);
        UI_TopMenu_EventHandler.SetTicketType(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_COST);
    }

    public void OnClickDaily()
    {
        BaseManager<UIManager>.Instance.ShowStackUI(eUIName.Pf_Ui_DailyDungeon);
        UI_TopMenu_EventHandler.SetTicketType(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_COST);
    }

    /// <summary>
    /// Builds a time in the current month from the init fields. A non-zero dayOfMonth wins, then a
    /// dayOfWeek other than -1, else today. A dayOfMonth past the month's length makes the DateTime
    /// constructor throw.
    /// </summary>
    private System.DateTime GetNextTime(int dayOfMonth,int dayOfWeek,int hour, int minute)
    {
        System.DateTime dTime;
        if (dayOfMonth != 0)
        {
            dTime = new System.DateTime(System.DateTime.Now.Year, System.DateTime.Now.Month, dayOfMonth, hour, minute, 0);
        }

        else if(dayOfWeek != -1)
        {
            // The shift uses System.DayOfWeek numbering, where Sunday is 0, and can move backward.
            // On a Wednesday (3) with dayOfWeek 1, the result is the Monday two days earlier.
            dTime = new System.DateTime(System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day, hour, minute, 0);
            dTime = dTime.AddDays(dayOfWeek - (int)dTime.DayOfWeek);
        }

        else
        {
            dTime = new System.DateTime(System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day, hour,minute,0);
        }


        return dTime;
    }

    /// <summary>
    /// Returns true when there is no template or no season start. Otherwise it is true only in the
    /// window just before the season starts. That window is as long as the gap between the
    /// season-start time and the reset time.
    /// </summary>
    private bool _CheckContentsResetTime(ContentsInitTemplate _template)
    {
        ContentsInitTemplate pTemplate = _template;

        if(pTemplate == null)
        {
            return true;
        }

        System.DateTime? dateTime = pTemplate.GetSeasonStartTime();

        if (dateTime == null)
        {
            return true;
        }

        int dayOfMonth = pTemplate.GetInteger(ContentsInitDataType.INIT_DAY_OF_MONTH);
        int dayOfWeek = pTemplate.GetInteger(ContentsInitDataType.INIT_DAY_OF_WEEK);
        int hour = pTemplate.GetInteger(ContentsInitDataType.INIT_HOUR);
        int min = pTemplate.GetInteger(ContentsInitDataType.INIT_MIN);

        int seasonStartMonth = pTemplate.GetInteger(ContentsInitDataType.SEASON_START_MONTH);
        int seasonstartDay = pTemplate.GetInteger(ContentsInitDataType.SEASON_START_DAY_OF_WEEK);
        int seasonstartHour = pTemplate.GetInteger(ContentsInitDataType.SEASON_START_HOUR);
        int seasonstarMin = pTemplate.GetInteger(ContentsInitDataType.SEASON_START_MIN);
                            
        System.DateTime nextTime = GetNextTime(dayOfMonth, dayOfWeek, hour, min);
        System.DateTime startTime = GetNextTime(seasonStartMonth, seasonstartDay, seasonstartHour, seasonstarMin);

        // With reset at 05:00 and season start at 06:00, resetTick is one hour. The check below
        // then passes only during the hour before seasonStart.
        long resetTick = startTime.Ticks - nextTime.Ticks;

        long seasonStart = dateTime.Value.Ticks;

        // Both bounds are strict, so the exact window edges return false.
        if(System.DateTime.Now.Ticks > seasonStart - resetTick)
        {
            if(System.DateTime.Now.Ticks < seasonStart)
            {
                return true;
            }
        }

        return false;
    }

    public void OnClickPVP()
    {
        // Arena needs a server connection, so local network mode shows a notice instead of opening
        // the screen.
        if((int)BaseManager<NetworkManager>.Instance.NETWORK_MODE == (int)eNetworkMode.E_NETWORK_MODE_VIRTUAL)
        {
            string szTxt = "Join Only RealMode";
            BaseManager<UIManager>.Instance.ShowVolatilePopup(szTxt);
            return;
        }

        BaseManager<UIManager>.Instance.ShowStackUI(eUIName.Pf_Ui_PVP, eUIPriority.Pf_Ui_Priority_1, _OpenArenaPVPUI);
        UI_TopMenu_EventHandler.SetTicketType(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_ARENA_PVP_TICKET);
    }

    /// <summary>
    /// Opens the arena only if the last packet succeeded; a failed response leaves the lobby
    /// unchanged.
    /// </summary>
    void _ClickArenaPVP(object recvbody)
    {
        UserManagerData pSelf = BaseManager<UserManager>.Instance.GetSelf();

        if (pSelf.DATA_SET.m_bLastPacketSuccess == true)
        {
            BaseManager<UIManager>.Instance.ShowStackUI(eUIName.Pf_Ui_PVP, eUIPriority.Pf_Ui_Priority_1, _OpenArenaPVPUI);
            UI_TopMenu_EventHandler.SetTicketType(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_ARENA_PVP_TICKET);
        }
    }

    void _OpenArenaPVPUI(GameObject uiObject, object[] paramData)
    {
        if (uiObject == null)
        {
            return;
        }

        UI_PVP_EventHandler pPVPeh = uiObject.GetComponent<UI_PVP_EventHandler>();
        if (pPVPeh == null)
        {
            return;
        }

        StageBaseTemplateData pTemplate = null;

        if (paramData != null && paramData.Length > 0)
        {
            pTemplate = paramData[0] as StageBaseTemplateData;
            if (pTemplate != null)
            {
               
            }
        }

        pPVPeh.Init();
    }

    /// <summary>
    /// A null stage template returns before any popup or screen appears.
    /// </summary>
    public void ArenaPVPOpenEvent(StageBaseTemplateData stageTemplate, string pvpenemyName = null ,bool bOpenDeck = false)
    {
        if(stageTemplate == null)
            return;

        if ((int)BaseManager<NetworkManager>.Instance.NETWORK_MODE == (int)eNetworkMode.E_NETWORK_MODE_VIRTUAL)
        {
            string szTxt = "Join Only RealMode";
            BaseManager<UIManager>.Instance.ShowVolatilePopup(szTxt);
            return;
        }

        BaseManager<UIManager>.Instance.ShowStackUI(eUIName.Pf_Ui_PVP, eUIPriority.Pf_Ui_Priority_1, delegate (GameObject gObj, object[] arrParam)
        {
            if (gObj != null)
            {
                UI_PVP_EventHandler pPVP = gObj.GetComponent<UI_PVP_EventHandler>();
                if (pPVP != null)
                {
                    UI_TopMenu_EventHandler.SetTicketType(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_ARENA_PVP_TICKET);

                    pPVP.SetArenaStageTemplate(stageTemplate ,pvpenemyName, bOpenDeck);

                    BaseManager<UIManager>.Instance.SetStackUI_CBMethod(eUIName.Pf_Ui_PVP);
                }
            }

        });
    }

    public void OnClickRaid()
    {
        string szMsg = HavanaString.GetCommonString(eHavanaStringKey.STRING_UPDATE_PLANNED);
        BaseManager<UIManager>.Instance.ShowVolatilePopup(szMsg);
    }

    public void OnClickInfinity()
    {
        BaseManager<UIManager>.Instance.ShowStackUI(eUIName.Pf_Ui_Underground_prison, eUIPriority.Pf_Ui_Priority_1, _OpenInfiniteUI);
        UI_TopMenu_EventHandler.SetTicketType(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_COST);
    }

    public void OnClickWorldBoss()
    {
        BaseManager<UIManager>.Instance.ShowStackUI(eUIName.Pf_Ui_WorldBoss, eUIPriority.Pf_Ui_Priority_1, _OpenWorldBossUI);
        UI_TopMenu_EventHandler.SetTicketType(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_WORLD_BOSS);
    }

    public void OnClickWorldBossRenewal()
    {
        BaseManager<UIManager>.Instance.ShowStackUI(eUIName.Pf_Ui_WorldBoss_renewal, eUIPriority.Pf_Ui_Priority_1, _OpenWorldBossrenewalUI);
        UI_TopMenu_EventHandler.SetTicketType(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_WORLD_BOSS);
    }

    public void OnClickInfinityRune()
    {
        BaseManager<UIManager>.Instance.ShowStackUI(eUIName.Pf_Ui_Infinite_Rune, eUIPriority.Pf_Ui_Priority_1, _OpenInfiniteRuneUI);
        UI_TopMenu_EventHandler.SetTicketType(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_COST);
    }

    void _OpenWorldBossUI(GameObject uiObject, object[] paramData)
    {
        if (uiObject == null)
        {
            return;
        }

        UI_WorldBoss_EventHandler pLobbyScript = uiObject.GetComponent<UI_WorldBoss_EventHandler>();
        if (pLobbyScript == null)
        {
            return;
        }

        StageBaseTemplateData pTemplate = null;

        if (paramData != null && paramData.Length > 0)
        {
            pTemplate = paramData[0] as StageBaseTemplateData;
        }

        if (pTemplate != null)
        {           
            pLobbyScript.Init();
        }
        else
        {
            pLobbyScript.Init();
        }
    }

    void _OpenWorldBossrenewalUI(GameObject uiObject, object[] paramData)
    {
        if (uiObject == null)
        {
            return;
        }

        UI_WeeklyWorldBoss_SelectMode_Eventhandler pLobbyScript = uiObject.GetComponent<UI_WeeklyWorldBoss_SelectMode_Eventhandler>();
        if (pLobbyScript == null)
        {
            return;
        }

        pLobbyScript.Init();
    }

    public void OpenWorldBossEvent(StageBaseTemplateData stageTemplate, bool bOpenDeck = false)
    {
        BaseManager<UIManager>.Instance.ShowStackUI(eUIName.Pf_Ui_WorldBoss, eUIPriority.Pf_Ui_Priority_1, delegate (GameObject gObj, object[] arrParam)
        {
            if (gObj != null)
            {
                UI_WorldBoss_EventHandler pWorldBoss = gObj.GetComponent<UI_WorldBoss_EventHandler>();
                if (pWorldBoss != null)
                {
                    UI_TopMenu_EventHandler.SetTicketType(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_WORLD_BOSS);
                    // Init runs before SelectStageTemplate so the selection applies to a freshly
                    // initialised screen.
                    pWorldBoss.Init();

                    if (stageTemplate != null)
                    {
                        pWorldBoss.SelectStageTemplate(stageTemplate, bOpenDeck);
                    }

                    BaseManager<UIManager>.Instance.SetStackUI_CBMethod(eUIName.Pf_Ui_WorldBoss);
                }
            }

        });
    }

    public void OpenWorldBossRenewalEvent(StageBaseTemplateData stageTemplate, bool bOpenDeck = false)
    {
        BaseManager<UIManager>.Instance.ShowStackUI(eUIName.Pf_Ui_WorldBoss_renewal, eUIPriority.Pf_Ui_Priority_1, delegate (GameObject gObj, object[] arrParam)
        {
            if (gObj != null)
            {
                UI_WeeklyWorldBoss_SelectMode_Eventhandler pWorldBoss = gObj.GetComponent<UI_WeeklyWorldBoss_SelectMode_Eventhandler>();
                if (pWorldBoss != null)
                {
                    UI_TopMenu_EventHandler.SetTicketType(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_WORLD_BOSS);
                    pWorldBoss.Init();

                    // Only this grade jumps straight into daily mode; other templates just
                    // initialise the selection screen.
                    if (stageTemplate != null && stageTemplate.GRADE_ID == 210)
                    {
                        pWorldBoss.OnClickDailyMode();
                    }

                    BaseManager<UIManager>.Instance.SetStackUI_CBMethod(eUIName.Pf_Ui_WorldBoss_renewal);
                }
            }

        });
    }

    public void GoldDungeonOpenEvent(StageBaseTemplateData stageTemplateData, bool openDeck = false)
    {
        BaseManager<UIManager>.Instance.ShowStackUI(eUIName.Pf_Ui_Goblin_Stage, eUIPriority.Pf_Ui_Priority_1, delegate (GameObject gObj, object[] arrParam)
        {
            if (gObj != null)
            {
                UI_Goblin_Stage_EventHandler pDailyTable = gObj.GetComponent<UI_Goblin_Stage_EventHandler>();
                if (pDailyTable != null)
                {
                    UI_TopMenu_EventHandler.SetTicketType(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_GOLD_DONGEUN_TICKET);
                    // Init runs before the stage is selected, matching the world boss flow.
                    pDailyTable.Init();

                    if (stageTemplateData != null)
                    {
                        pDailyTable.SelectStageTemplate(stageTemplateData, openDeck);
                    }

                    BaseManager<UIManager>.Instance.SetStackUI_CBMethod(eUIName.Pf_Ui_Goblin_Stage);
                }
            }

        });
    }

    public void OnClickEmergenceRaid()
    {
        BaseManager<UIManager>.Instance.ShowStackUI(eUIName.Pf_Ui_Emergence_Raid, eUIPriority.Pf_Ui_Priority_1, _OpenEmergenceRaidUI);
        UI_TopMenu_EventHandler.SetTicketType(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_COST);
    }

    public void OnClickGobline_Stage()
    {
        BaseManager<UIManager>.Instance.ShowStackUI(eUIName.Pf_Ui_Goblin_Stage);
        UI_TopMenu_EventHandler.SetTicketType(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_GOLD_DONGEUN_TICKET);
    }

    public void OnClick_BackButton()
    {
        // Ignores presses while a fade is running, so repeated taps do not start overlapping back
        // sequences.
        if (BaseManager<FadeManager>.Instance.IsFadeEnd())
        {
            Coroutiner.StartCoroutine(BackButtonExcute());
        }
    }

    /// <summary>
    /// The fade must finish before the state changes, so the switch happens behind a black screen.
    /// </summary>
    IEnumerator BackButtonExcute()
    {
        yield return Coroutiner.StartCoroutine(BaseManager<FadeManager>.Instance.FadeOutCoroutine(fFadeTime: 0.5f));
        
        // With only this screen on the stack, the stack is advanced first and then the lobby state
        // is entered.
        if(BaseManager<UIManager>.Instance.GetStackUICount() == 1)
        {
            BaseManager<UIManager>.Instance.Next();
            BaseManager<StateManager>.Instance.ChangeState(eStateType.E_STATE_TYPE_LOBBY);

            yield break;
        }
        
        // With deeper stacks, the state change is requested first. Next runs only after the state
        // has actually left MODE_LIST, so it acts on the lobby's stack.
        BaseManager<StateManager>.Instance.ChangeState(eStateType.E_STATE_TYPE_LOBBY);

        while(BaseManager<StateManager>.Instance.GetCurrentState().GetStateType() == eStateType.E_STATE_TYPE_MODE_LIST)
        {
            yield return null;
        }

        BaseManager<UIManager>.Instance.Next();
    }

    void _ShowUiInfo()
    {
        foreach (UiInfo info in m_UiInfoList)
        {
            info.modeName.text = BaseManager<StringTable>.Instance.GetString(BaseManager<ChallengeManager>.Instance.GetChallengeModeName(info.challengeMode));
        }
    }

    /// <summary>
    /// A mode stays enterable only when the limit check for the player's selected tree index
    /// returns true; every other mode is locked.
    /// </summary>
    void _Check_UI_Mode()
    {
        int treeIndex = BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex;

        foreach (UiInfo info in m_UiInfoList)
        {
            if (BaseManager<ChallengeManager>.Instance.IsChallengeEnterLimit(info.challengeMode, treeIndex) == false)
            {
                info.Lock();
            }
            else
            {
                info.UnLock();
            }
        }
    }

    /// <summary>
    /// paramData is positional: [0] is an optional stage template, and [1] is the deck flag. [1]
    /// must be a boxed bool, or the cast throws.
    /// </summary>
    void _OpenInfiniteUI(GameObject uiObject, object[] paramData)
    {
        if (uiObject == null)
        {
            return;
        }
        
        UI_InfiniteDungeon_EventHandler pLobbyScript = uiObject.GetComponent<UI_InfiniteDungeon_EventHandler>();
        if(pLobbyScript == null)
        {
            return;
        }

        StageBaseTemplateData pTemplate = null;
        bool bDeckUI = false;
        if (paramData != null && paramData.Length > 0)
        {
            pTemplate = paramData[0] as StageBaseTemplateData;
        }
        if (paramData != null && paramData.Length > 1)
        {
            bDeckUI = (bool)paramData[1];
        }
        bool bFirstStage = false;
        if (pTemplate != null)
        {
            // A fully cleared first stage (3 or more stars) suppresses the deck view and opens as
            // a first-stage entry.
            if (pTemplate.STAGE_ID == 1)
            {
                StageInfoData pStageData = BaseManager<UserManager>.Instance.GetSelf().STAGE_INFO.GetStageInfo(pTemplate, BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex);

                if(pStageData != null)
                {
                    if(pStageData.STAR_COUNT >= 3)
                    {
                        bDeckUI = false;
                        bFirstStage = true;
                    }
                }
            }

            pLobbyScript.Init("INFINTE_SOULSTONE_DUNGEON", bFirstStage);
            pLobbyScript.Show(pTemplate, bDeckUI);            
        }
        else
        {
            bFirstStage = true;
            pLobbyScript.Init("INFINTE_SOULSTONE_DUNGEON", bFirstStage);
        }

        BaseManager<UIManager>.Instance.SetStackUI_CBMethod(eUIName.Pf_Ui_Underground_prison);
    }

    /// <summary>
    /// Same flow as _OpenInfiniteUI, with the rune dungeon key and the extra Init flag set to true.
    /// </summary>
    void _OpenInfiniteRuneUI(GameObject uiObject, object[] paramData)
    {
        if (uiObject == null)
        {
            return;
        }

        UI_InfiniteDungeon_EventHandler pLobbyScript = uiObject.GetComponent<UI_InfiniteDungeon_EventHandler>();
        if (pLobbyScript == null)
        {
            return;
        }

        StageBaseTemplateData pTemplate = null;
        bool bDeckUI = false;
        if (paramData != null && paramData.Length > 0)
        {
            pTemplate = paramData[0] as StageBaseTemplateData;
        }
        if (paramData != null && paramData.Length > 1)
        {
           bDeckUI = (bool)paramData[1];
        }
        bool bFirstStage = false;
        if (pTemplate != null)
        {
            if (pTemplate.STAGE_ID == 1)
            {
                StageInfoData pStageData = BaseManager<UserManager>.Instance.GetSelf().STAGE_INFO.GetStageInfo(pTemplate, BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex);

                if (pStageData != null)
                {
                    if (pStageData.STAR_COUNT >= 3)
                    {
                        bDeckUI = false;
                        bFirstStage = true;
                    }
                }
            }

            pLobbyScript.Init("INFINITE_RUNE_DUNGEON", bFirstStage, true);
            pLobbyScript.Show(pTemplate, bDeckUI);
        }
        else
        {
            bFirstStage = true;
            pLobbyScript.Init("INFINITE_RUNE_DUNGEON", bFirstStage, true);
        }

        BaseManager<UIManager>.Instance.SetStackUI_CBMethod(eUIName.Pf_Ui_Infinite_Rune);
    }

    void _OpenEmergenceRaidUI(GameObject uiObject, object[] paramData)
    {
        if (uiObject == null)
        {
            return;
        }
        
        UI_Emergence_Raid_EventHandler pLobbyScript = uiObject.GetComponent<UI_Emergence_Raid_EventHandler>();
        if (pLobbyScript == null)
        {
            return;
        }


        pLobbyScript.Init();
    }

}
