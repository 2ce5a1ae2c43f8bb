/*
 * Drives the world-map screen. On enable it picks an episode and difficulty grade from the
 * player's last cleared normal stage, scrolls the map there, and calls Refresh. Refresh rebuilds
 * the title, arrow buttons, star count, star fill bars and reward boxes for that grade and
 * episode. The current episode and grade live on WorldMapManager and are read and written through
 * properties, so every method shares one selection. Reward boxes follow the player's stage-reward
 * mission: missionchk marks boxes opened or claimable, a click sends a network request, and the
 * reply plays an animation, shows a result popup and runs missionchk again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UI_WorldMap_EventHandler : MonoBehaviour
{
    #region STRING_KEY
    /// <summary>
    /// String-table key for the title template that Refresh fills with the one-based episode number
    /// and the episode name.
    /// </summary>
    private const string EpisodeNameKey = "STRING_WORLD_INSTRUCTION";
    #endregion

    #region ENUM
    /// <summary>
    /// Keys for m_dicWorldMapUIType, which GetStageInfoEvent looks up.
    /// </summary>
    private enum eWorldMapUIType
    {
        WM_STAGE_INFO
    }
    #endregion

    #region CLASS
    [System.Serializable]
    class RewardAnimationObject
    {
        [SerializeField]
        public GameObject TotalObject;

        [SerializeField]
        public Animator ObjectAnimator;
    }
    [System.Serializable]
    public class RewardBoxInfo
    {
        [SerializeField]
        public int RequiredStar = 0;
        [SerializeField]
        public UIButton m_RewardLockedBoxArr;
        [SerializeField]
        public UIButton m_RewardOpenedBoxArr;
        [SerializeField]
        public UITweener m_BoxTweener;

        private EventDelegate m_Func;
        /// <summary>
        /// Setting this clears every onClick handler on the locked button before adding the new
        /// delegate, so assigning it twice never stacks handlers. If the locked button is null, the
        /// delegate is only stored.
        /// </summary>
        public EventDelegate OnClickFunc
        {
            get
            {
                return m_Func;
            }
            set
            {
                m_Func = value;
                if (m_RewardLockedBoxArr != null)
                {
                    m_RewardLockedBoxArr.onClick.Clear();
                    m_RewardLockedBoxArr.onClick.Add(m_Func);
                }
            }
        }

        public bool isOpened = false;
        public bool isEnabled = false;

        /// <summary>
        /// The locked button is enabled only while isEnabled and visible only while not isOpened.
        /// The opened button is visible only while isOpened. A missing locked button skips the
        /// tweener as well.
        /// </summary>
        public void Refresh()
        {
            if (m_RewardLockedBoxArr != null)
            {
                m_RewardLockedBoxArr.isEnabled = isEnabled;
                if (m_BoxTweener != null)
                {
                    // The tween restarts only when its enabled state flips. A tween that is
                    // already running keeps its phase across repeated refreshes.
                    if (m_BoxTweener.enabled != isEnabled)
                        m_BoxTweener.ResetToBeginning();

                    m_BoxTweener.enabled = isEnabled;
                }

                m_RewardLockedBoxArr.gameObject.SetActive(!isOpened);
            }

            if (m_RewardOpenedBoxArr != null)
                m_RewardOpenedBoxArr.gameObject.SetActive(isOpened);
        }
    }
    #endregion

    [SerializeField]
    UILabel m_TitleLabel;
    [SerializeField]
    UILabel m_StarcountLabel;
    [SerializeField]
    UILabel m_MaxCountLabel;
    [SerializeField]
    UISprite[] m_Star_FillSprite;

    /// <summary>
    /// Time accumulated by ColorChange. It is reset to 0 at the start and end of each run.
    /// </summary>
    float m_felapsedtime;

    [SerializeField]
    RewardBoxInfo[] m_BoxInfo;

    [SerializeField]
    UILabel m_GradeLabel;
    [SerializeField]
    GameObject m_RightBtn;
    /// <summary>
    /// Set by Refresh from IsMaxEpisode and IsMinEpisode, and used only to show or hide the arrow
    /// objects.
    /// </summary>
    bool ableRightArrow = false;

    [SerializeField]
    GameObject m_LeftBtn;
    bool ableLeftArrow = false;

    
    /// <summary>
    /// Stage-reward mission for the current grade and episode, set by missionchk when it reaches
    /// the lookup. OnClickReward and _SetStarRewardUI read it. If missionchk returns before the
    /// lookup, the value from an earlier call remains.
    /// </summary>
    private MissionInstanceData m_missioninstance;

    /// <summary>
    /// Snapshot of the mission taken in OnClickReward by round-tripping it through ToString and
    /// Parse before the claim request is sent. The result popup is built from this snapshot.
    /// </summary>
    MissionInstanceData m_missioninstancePrev = new MissionInstanceData();
    eMissionInfoType m_missionInfoType = eMissionInfoType.E_MISSION_INFO_TYPE_STAGE_REWARD;

    bool m_bWood;
    bool m_bBronze;
    bool m_bSilver;
    bool m_bGold;
    /// <summary>
    /// Total stars of the current episode at 3 per stage, and stars earned there. Both are written
    /// by Refresh. missionchk uses the earned count to decide whether the current box can be
    /// claimed.
    /// </summary>
    int m_nTotalStarcnt = 0;
    int m_nCurrentStarcnt = 0;

    GameObject m_WorldMapStageimg;

    /// <summary>
    /// Set in Awake, so it refers to the last instance that woke.
    /// </summary>
    private static UI_WorldMap_EventHandler instance = null;

    /// <summary>
    /// Cache for OnClickDirectMove_CurrentOpenEpisode. A value of -1 means not computed yet. Once
    /// both are set, shown code never recomputes them.
    /// </summary>
    int nLastStageEpisodeId = -1;
    int nLastStageGrade = -1;


    [SerializeField]
    GameObject[] m_SelectedGrade;

    [SerializeField]
    UI_WorldMap_SortingButton_Level_EventHandler m_DifficultyButtonEventhandler;

    [SerializeField]
    GameObject m_BuffObject;

    Dictionary<eWorldMapUIType, GameObject> m_dicWorldMapUIType = new Dictionary<eWorldMapUIType, GameObject>();

    public static UI_WorldMap_EventHandler Instance
    {
        get { return instance; }
    }

    public GameObject WORLDMAPSTAGEIMG
    {
        get { return m_WorldMapStageimg; }
        set { m_WorldMapStageimg = value; }
    }

    public WorldMapManager WORLD_MANAGER
    {
        get
        {
            return WorldMapManager.Instance;
        }
    }

    /// <summary>
    /// Zero-based episode index. Stage templates use a one-based EPISODE_ID, so code converts with
    /// -1 when it sets this index and +1 when it queries stage lists.
    /// </summary>
    public int CURRENT_EPISODE_INDEX
    {
        get
        {
            return WorldMapManager.Instance.CURRENT_EPISODE_INDEX;
        }

        set
        {
            WorldMapManager.Instance.CURRENT_EPISODE_INDEX = value;
        }
    }

    public int CURRENT_GRADE_INDEX
    {
        get
        {
            return WorldMapManager.Instance.CURRENT_GRADE_INDEX;
        }

        set
        {
            WorldMapManager.Instance.CURRENT_GRADE_INDEX = value;
        }
    }

    /// <summary>
    /// Counts every slot in the episode handler array, including null slots.
    /// </summary>
    public int EPISODE_MAX_COUNT
    {
        get
        {
            return WORLD_MANAGER.m_Episode_Eventhandler.Length;
        }
    }

    /// <summary>
    /// True only when the index equals the last slot exactly. An index past the end returns false.
    /// </summary>
    public bool IsMaxEpisode()
    {
        return CURRENT_EPISODE_INDEX == (EPISODE_MAX_COUNT - 1);
    }

    public bool IsMinEpisode()
    {
        return CURRENT_EPISODE_INDEX <= 0;
    }

    /// <summary>
    /// Clamps the episode index into 0..count-1. With no episode slots, the first branch sets it to
    /// -1.
    /// </summary>
    void _ExceptionEpisodeIndex()
    {
        if (CURRENT_EPISODE_INDEX >= EPISODE_MAX_COUNT)
        {
            CURRENT_EPISODE_INDEX = EPISODE_MAX_COUNT - 1;
        }
        else if (CURRENT_EPISODE_INDEX < 0)
        {
            CURRENT_EPISODE_INDEX = 0;
        }
    }

    /// <summary>
    /// Returns the stage count of the handler at this array index. It returns 0 when the index is
    /// past the end or the slot is null.
    /// </summary>
    public int GetMaxStageCountInEpisode(int episode)
    {
        if (episode < WORLD_MANAGER.m_Episode_Eventhandler.Length)
        {
            if (WORLD_MANAGER.m_Episode_Eventhandler[episode] != null)
            {
                return WORLD_MANAGER.m_Episode_Eventhandler[episode].GetStageCount();
            }
        }

        return 0;
    }

    /// <summary>
    /// Runs the derivation only while StageTemplateManager's FIRST_INIT_WORLDMAP flag is false.
    /// Example: if the last clear is stage 5 of episode 3, GetMaxStageCountInEpisode(3) returns 5
    /// and the stage has stars, the index becomes 3 (episode 4). If the stage was 2, the index
    /// becomes 2 (episode 3 itself). No clear data gives index 0 and grade 1.
    /// </summary>
    void _InitCurrentEpisodeIndex()
    {
        if (!BaseManager<StageTemplateManager>.Instance.FIRST_INIT_WORLDMAP)
        {
            // The tree index is passed only when normal stages are a share type; otherwise 0 is
            // used.
            StageInfoData lastStageData = BaseManager<UserManager>.Instance.GetSelf().STAGE_INFO.GetLastClearEpisodeStage(eStageTemplateTypeData.STAGE_TYPE_NORMAL, BaseManager<StageTemplateManager>.Instance.GetShareType(eStageTemplateTypeData.STAGE_TYPE_NORMAL) ? BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex : 0);
            if (lastStageData != null)
            {
                CURRENT_GRADE_INDEX = lastStageData.GRADE;

                if (lastStageData.EPISODE >= EPISODE_MAX_COUNT)
                {
                    CURRENT_EPISODE_INDEX = lastStageData.EPISODE - 1;
                }
                else if (lastStageData.STAGE == GetMaxStageCountInEpisode(lastStageData.EPISODE))
                {
                    if (lastStageData.STAR_COUNT > 0)
                    {
                        CURRENT_EPISODE_INDEX = lastStageData.EPISODE;
                    }
                    else
                    {
                        CURRENT_EPISODE_INDEX = lastStageData.EPISODE - 1;
                    }
                }
                else
                {
                    CURRENT_EPISODE_INDEX = lastStageData.EPISODE - 1;
                }
            }
            else
            {
                CURRENT_EPISODE_INDEX = 0;
                CURRENT_GRADE_INDEX = 1;
            }

            // Setting the flag means later enables keep whatever episode and grade are current
            // instead of deriving them again.
            BaseManager<StageTemplateManager>.Instance.FIRST_INIT_WORLDMAP = true;
        }

        // The clamp runs on every call, including when derivation was skipped.
        _ExceptionEpisodeIndex();
    }

    /// <summary>
    /// Finds the first episode handler whose EPISODE_INDEX matches the template's EPISODE_ID. It
    /// forwards the stage id and flag to that handler, then makes that episode current and snaps
    /// the map to it without animation.
    /// </summary>
    public void StraightIconOn(StageBaseTemplateData stageTemplate, bool bOn)
    {
        if (stageTemplate == null)
            return;
        
        for (int i = 0; i < WORLD_MANAGER.m_Episode_Eventhandler.Length; i++)
        {
            if (WORLD_MANAGER.m_Episode_Eventhandler[i] == null)
                continue;

            if (WORLD_MANAGER.m_Episode_Eventhandler[i].EPISODE_INDEX == stageTemplate.EPISODE_ID)
            {
                WORLD_MANAGER.m_Episode_Eventhandler[i].StraightIconOn(stageTemplate.STAGE_ID, bOn);
                CURRENT_EPISODE_INDEX = stageTemplate.EPISODE_ID - 1;
                MoveeEpisodeImmediately(CURRENT_EPISODE_INDEX);
                break;
            }
        }
    }


    // Use this for initialization
    void Awake()
    {
        // Clears every star fill so the bars start empty until Refresh sets them.
        instance = this;

        if (m_Star_FillSprite != null)
        {
            for (int i = 0; i < m_Star_FillSprite.Length; ++i)
            {
                m_Star_FillSprite[i].fillAmount = 0.0f;
            }
        }
    }

    void OnEnable()
    {
        // Must run before the array read below. It makes the current index valid when there is at
        // least one episode slot.
        _InitCurrentEpisodeIndex();

        if (WORLD_MANAGER != null)
        {
            m_WorldMapStageimg = WORLD_MANAGER.m_Episode_Eventhandler[CURRENT_EPISODE_INDEX].SelfObject;
        }

        MoveeEpisodeImmediately(CURRENT_EPISODE_INDEX);

        if (CameraController.Instance != null)
        {
            // The main camera is switched off while the map is shown. _ReturnCamera switches it
            // back on when leaving through the back button.
            CameraController.Instance.CameraON(false);
        }

        CheckBuffValid();

        // Routes the back button to OnClick_BackButton for as long as this mode stays set.
        BaseManager<UIManager>.Instance.SetBackButtonMode(OnClick_BackButton);

        Refresh();
    }

    public void OnClickBuffIcon()
    {
        BaseManager<PopupManager>.Instance.MakePopupObject(eUIName.Pf_Ui_BuffInfo_Popup);
    }

    public void SetBuffObjectActive(bool bActive)
    {
        if (m_BuffObject != null)
        {
            m_BuffObject.SetActive(bActive);
        }
    }

    /// <summary>
    /// The buff icon is shown when any of these holds: a valid booster, a non-empty current
    /// hot-time key, or an owned member-card item.
    /// </summary>
    public void CheckBuffValid()
    {
        bool hasBuffBooster = false;
        bool hasBuffHotTime = false;
        bool hasBuffMemberCard = false;
        
        hasBuffBooster = BaseManager<BoosterManager>.Instance.IsValidBooster();
        hasBuffHotTime = string.IsNullOrEmpty(BaseManager<HotTimeManager>.Instance.CurrentHotTimeKey) == false;
        hasBuffMemberCard = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.HasAlreadyItem(eItemSubTypeData.E_ITEM_SUB_TYPE_MEMBER_CARD);

        if (hasBuffBooster == true || hasBuffHotTime == true || hasBuffMemberCard == true)
        {
            SetBuffObjectActive(true);
        }
        else
        {
            SetBuffObjectActive(false);
        }
    }

    /// <summary>
    /// Returns null when the dictionary has no WM_STAGE_INFO entry or the stored object lacks the
    /// component.
    /// </summary>
    public StageInfo_EventHandler GetStageInfoEvent()
    {
        GameObject uiObject = null;
        StageInfo_EventHandler eventHandler = null;
        if (m_dicWorldMapUIType.TryGetValue(eWorldMapUIType.WM_STAGE_INFO, out uiObject))
        {
            eventHandler = uiObject.GetComponent<StageInfo_EventHandler>();
        }

        return eventHandler;
    }

    /// <summary>
    /// Makes the template's episode current and snaps to it. It does not call Refresh, so labels
    /// keep their old content until something else refreshes.
    /// </summary>
    public void OpenEpisodeList(StageBaseTemplateData stageTemplateData)
    {
        if (stageTemplateData == null)
        {
            return;
        }

        CURRENT_EPISODE_INDEX = stageTemplateData.EPISODE_ID - 1;

        MoveeEpisodeImmediately(CURRENT_EPISODE_INDEX);
    }

    public void OpenStage(StageBaseTemplateData stageTemplateData, bool bDecksetting = false)
    {
        if (stageTemplateData == null)
        {
            return;
        }

        // The template and deck flag reach _StageInfoBasePanelLoad as paramData[0] and
        // paramData[1], in that order.
        BaseManager<UIManager>.Instance.ShowStackUI(eUIName.Pf_Ui_StageInfo_BasePanel, eUIPriority.Pf_Ui_Priority_1, _StageInfoBasePanelLoad, stageTemplateData, bDecksetting);
    }

    /// <summary>
    /// Reads the parameters only when at least two are present. The panel is initialised only while
    /// its boss image is empty, so a panel already showing a boss keeps its current state.
    /// </summary>
    void _StageInfoBasePanelLoad(GameObject uiObject, object[] paramData)
    {
        WorldMap_StageInfo_EventHandler eventHandler = uiObject.GetComponent<WorldMap_StageInfo_EventHandler>();
        if (eventHandler == null)
        {
            return;
        }

        StageBaseTemplateData stageTemplateData = null;
        bool bDecksetting = false;
        if (paramData != null && paramData.Length > 1)
        {
            stageTemplateData = paramData[0] as StageBaseTemplateData;
            bDecksetting = (bool)paramData[1];
        }

        if (eventHandler.IsEmptyBossImage())
        {
            eventHandler.Init(stageTemplateData);
            eventHandler.SetBossImage(stageTemplateData);
        }
        
        CURRENT_EPISODE_INDEX = stageTemplateData.EPISODE_ID - 1;

        MoveeEpisodeImmediately(CURRENT_EPISODE_INDEX);

        if (eventHandler != null && bDecksetting == true)
        {
            // The coroutine is started on StateManager's instance instead of on this component.
            // Unity stops a component's coroutines when its GameObject is deactivated.
            BaseManager<StateManager>.Instance.StartCoroutine(SetWorldMapDeckSetting(eventHandler));

            BaseManager<UIManager>.Instance.SetStackUI_CBMethod(eUIName.Pf_Ui_StageInfo_BasePanel, null, null);
        }
    }

    /// <summary>
    /// Polls once per frame until the panel is active and its boss image has finished loading, then
    /// presses its deck-setting button.
    /// </summary>
    IEnumerator SetWorldMapDeckSetting(WorldMap_StageInfo_EventHandler eventhandler)
    {
        if (eventhandler == null)
        {
            yield break;
        }

        while (eventhandler.gameObject.activeSelf == false)
        {
            yield return null;
        }

        while (eventhandler.IsLoadBossImageEnd() == false)
        {
            yield return null;
        }
        
        eventhandler.Onclick_DeckSettingbutton();
    }

    /// <summary>
    /// Lerps the main camera's background from start to end over 0.4 seconds of smoothed frame
    /// time. Example: after 0.2 seconds the colour is halfway. Color.Lerp clamps its factor, so
    /// overshooting 0.4 still ends exactly on end.
    /// </summary>
    IEnumerator ColorChange(Color start, Color end)
    {
        yield return new WaitForEndOfFrame();
        m_felapsedtime = 0.0f;

        while (true)
        {
            m_felapsedtime += Time.smoothDeltaTime;
            Camera.main.backgroundColor = Color.Lerp(start, end, m_felapsedtime / 0.4f);

            yield return new WaitForEndOfFrame();

            if (m_felapsedtime >= 0.4f)
            {
                m_felapsedtime = 0.0f;
                break;
            }
        }
    }

    public void OnClickLeft()
    {        
        // Scrolls with animation toward the previous episode. The clamp keeps index 0 from going
        // to -1. The left arrow is hidden on the first episode by Refresh.
        MoveeEpisode(Mathf.Clamp(CURRENT_EPISODE_INDEX - 1, 0, EPISODE_MAX_COUNT));

        missionchk();
        Refresh();
    }

    public void OnClickRight()
    {        
        // Refresh hides the right arrow on the last episode, so this is normally reached only from
        // an earlier episode.
        MoveeEpisode(Mathf.Clamp(CURRENT_EPISODE_INDEX + 1, 0, EPISODE_MAX_COUNT));

        missionchk();
        Refresh();
    }

    /// <summary>
    /// Both arguments are ignored. The call only refreshes the display.
    /// </summary>
    public void SetPosition(int nGradeID, int nEpisodeID)
    {        
        Refresh();
    }

    public void OnClick_BackButton()
    {
        // Ignores presses until any running fade has finished, so repeated presses during a
        // transition do nothing.
        if (BaseManager<FadeManager>.Instance.IsFadeEnd())
        {
            Coroutiner.StartCoroutine(BackButtonExcute());
        }
    }

    /// <summary>
    /// Coming from the lobby or a stage, it fades out over 0.5 seconds and switches to the lobby.
    /// It then waits until the current state is no longer the world map before turning the camera
    /// back on. From any other previous state, it restores the camera at once. UIManager.Next runs
    /// in both cases.
    /// </summary>
    IEnumerator BackButtonExcute()
    {
        eStateType PrevState = BaseManager<StateManager>.Instance.GetPrevState();
        if (PrevState == eStateType.E_STATE_TYPE_LOBBY || PrevState == eStateType.E_STATE_TYPE_STAGE)
        {
            yield return Coroutiner.StartCoroutine(BaseManager<FadeManager>.Instance.FadeOutCoroutine(0.0f, 0.5f));

            BaseManager<StateManager>.Instance.ChangeState(eStateType.E_STATE_TYPE_LOBBY);

            while (BaseManager<StateManager>.Instance.GetCurrentState().GetStateType() == eStateType.E_STATE_TYPE_WORLD_MAP)
            {
                yield return null;
            }
        }
        _ReturnCamera();
        BaseManager<UIManager>.Instance.Next();
    }

    public void OnDisable()
    {
        if (BaseManager<HotTimeManager>.Instance != null)
        {
            // Removes the hot-time UI whenever the map is disabled, if a HotTimeManager exists.
            BaseManager<HotTimeManager>.Instance.HotTimeUIDespawn();
        }
    }

    void _ReturnCamera()
    {
        if (CameraController.Instance != null)
        {
            CameraController.Instance.CameraON(true);
        }
    }

    /// <summary>
    /// Recomputes everything shown for the current grade and episode. Arrows follow the episode
    /// bounds, and labels and star bars follow the stage list of the one-based episode.
    /// </summary>
    public void Refresh()
    {
        ableLeftArrow = false;
        ableRightArrow = false;

        ableLeftArrow = !IsMinEpisode();            
        ableRightArrow = !IsMaxEpisode();
        
        // 난이도 라벨 갱신
        if (m_GradeLabel != null)
        {
            // Example: grade 2 looks up "STORYMODE_DIFFICULTY_2", and the label reads "- " + text
            // + " -".
            string key = StringUtils.Append("STORYMODE_DIFFICULTY_", CURRENT_GRADE_INDEX.ToString());
            string gradeText = BaseManager<StringTable>.Instance.GetString(key);

            m_GradeLabel.text = StringUtils.Append("- ", gradeText, " -");
        }

        // 챕터 라벨 갱신
        if (m_TitleLabel != null)
        {
            List<StageBaseTemplateData> stageTemplateDataList = BaseManager<StageTemplateManager>.Instance.GetStageList(CURRENT_GRADE_INDEX, CURRENT_EPISODE_INDEX + 1);
            if (stageTemplateDataList != null && stageTemplateDataList.Count > 0)
            {
                string episodeNameKey = stageTemplateDataList[0].EPISODE_NAME;
                
                m_TitleLabel.text = BaseManager<StringTable>.Instance.GetString(episodeNameKey);

                string episodeName = BaseManager<StringTable>.Instance.GetString(stageTemplateDataList[0].EPISODE_NAME);
                string episodeInstruction = BaseManager<StringTable>.Instance.GetString(EpisodeNameKey);

                // epsiode instruction에 '$' 써져있다면 에피소드 "인덱스 + 이름" 치환해준다. 없으면 이름만
                string resultInstruction = StringUtils.Replace(episodeInstruction, '$', (CURRENT_EPISODE_INDEX + 1).ToString(), episodeName);

                m_TitleLabel.text = resultInstruction;
            }
        }

        // 오른쪽 화살표
        if (m_RightBtn != null)
        {
            m_RightBtn.SetActive(ableRightArrow);
        }

        // 왼쪽 화살표
        if (m_LeftBtn != null)
        {
            m_LeftBtn.SetActive(ableLeftArrow);
        }
        
        // 획득 별 갱신
        if (m_StarcountLabel != null)
        {
            List<StageBaseTemplateData> stageTemplateDataList = BaseManager<StageTemplateManager>.Instance.GetStageList(CURRENT_GRADE_INDEX, CURRENT_EPISODE_INDEX + 1);
          
            if (stageTemplateDataList != null && stageTemplateDataList.Count > 0)
            {
                // 스타 카운트, 음..매월 스테이지 총 스타 카운트...사실 3으로 고정 해도...
                m_nTotalStarcnt = stageTemplateDataList.Count * 3;
                StageBaseTemplateData testTemp = stageTemplateDataList[0];
                // Stages not saved per character count stars with tree index 0; the others use the
                // player's selected tree.
                if (testTemp != null && testTemp.IsCharacterBaseSavedStage == false)
                {
                    m_nCurrentStarcnt = BaseManager<UserManager>.Instance.GetSelf().STAGE_INFO.CountClearStar(CURRENT_GRADE_INDEX, CURRENT_EPISODE_INDEX + 1, 0);
                }
                else
                {
                    m_nCurrentStarcnt = BaseManager<UserManager>.Instance.GetSelf().STAGE_INFO.CountClearStar(CURRENT_GRADE_INDEX, CURRENT_EPISODE_INDEX + 1, BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex);
                }

                // The "00" format pads to two digits: 7 shows "07", and 123 still shows "123". The
                // max label shows "/12" for 12.
                m_StarcountLabel.text = m_nCurrentStarcnt.ToString("00");

                // 최대스타
                if (m_MaxCountLabel != null)
                {
                    m_MaxCountLabel.text = StringUtils.Append("/", m_nTotalStarcnt.ToString("00"));
                }


            }
        }
        
        // 별 달성에 따른 보상 상자 UI 갱신
        if (m_Star_FillSprite != null)
        {
            // Both star counts are updated above only when the label exists and the episode has
            // stages. Otherwise the fill uses the values left from the previous refresh. A total
            // of 0 empties every sprite.
            if (m_nTotalStarcnt == 0 || m_Star_FillSprite.Length == 0)
            {
                for (int i = 0; i < m_Star_FillSprite.Length; i++)
                {
                    m_Star_FillSprite[i].fillAmount = 0.0f;
                }
            }
            else
            {
                // Stars per fill sprite: with 4 stages (12 stars) and 4 sprites, each sprite
                // covers 3 stars. If the total is smaller than the sprite count, each sprite
                // covers one star.
                int boxIncrease = Mathf.Max(1, m_nTotalStarcnt / m_Star_FillSprite.Length);

                // Example: a total of 12 with 4 sprites gives boxIncrease 3. With 7 stars,
                // boxIndex is 2 and boxRemain is 1, so sprites 0 and 1 are full, sprite 2 is one
                // third full and sprite 3 is empty. With 12 stars, boxIndex is 4, so every sprite
                // is full.
                int boxIndex = m_nCurrentStarcnt / boxIncrease;
                int boxRemain = m_nCurrentStarcnt % boxIncrease;

                for (int i = 0; i < m_Star_FillSprite.Length; i++)
                {
                    m_Star_FillSprite[i].fillAmount = 0.0f;

                    if (i < boxIndex)
                    {
                        m_Star_FillSprite[i].fillAmount = 1.0f;
                    }
                    else if (i == boxIndex)
                    {
                        m_Star_FillSprite[i].fillAmount = (float)boxRemain / (float)boxIncrease;
                    }
                }
            }
        }

        // Runs after the star counts are set, so IsGetStageReward sees this episode's earned
        // stars.
        missionchk();

        if (WORLD_MANAGER != null && WORLD_MANAGER.m_Episode_Eventhandler != null)
        {
            for (int i = 0; i < WORLD_MANAGER.m_Episode_Eventhandler.Length; ++i)
            {
                WORLD_MANAGER.m_Episode_Eventhandler[i].Refresh();
            }
        }
        
        if (m_SelectedGrade != null)
        {
            for (int i = 0; i < m_SelectedGrade.Length; i++)
            {
                if (m_SelectedGrade.Length > i && m_SelectedGrade[i] != null)
                {
                    // Example: grade 1 lights m_SelectedGrade[0] and hides every other marker.
                    if (WorldMapManager.Instance.CURRENT_GRADE_INDEX - 1 == i)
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

    }

    /// <summary>
    /// Three early returns come before the reset and leave the boxes as they were: a missing
    /// mission info, a mission list no longer than the episode index, or a null box array. After
    /// the reset, each failed lookup returns with the reset boxes closed and not claimable.
    /// </summary>
    void missionchk()
    {
        List<MissionInstanceData> MissionList = BaseManager<UserManager>.Instance.GetSelf().Mission_Instance.GetMissionList(m_missionInfoType);
        MissionInfo info = BaseManager<MissionTemplateManager>.Instance.GetMissionInfo((int)m_missionInfoType);

        if (info == null)
        {
            return;
        }
            
        if (MissionList.Count <= CURRENT_EPISODE_INDEX)
        {
            return;
        }
        
        if (m_BoxInfo == null)
        {
            return;
        }

        // One delegate is shared by all boxes. It is assigned only to boxes without a handler, so
        // existing handlers stay.
        EventDelegate eventDel =  new EventDelegate(this, "OnClickReward");
        for (int i = 0; i < m_BoxInfo.Length; i++)
        {
            if (m_BoxInfo[i] == null)
                continue;

            // Boxes missing either button are left out of the reset.
            if (m_BoxInfo[i].m_RewardLockedBoxArr != null && m_BoxInfo[i].m_RewardOpenedBoxArr != null)
            {
                m_BoxInfo[i].isEnabled = false;
                m_BoxInfo[i].isOpened = false;

                if (m_BoxInfo[i].OnClickFunc == null)
                    m_BoxInfo[i].OnClickFunc = eventDel;

                m_BoxInfo[i].Refresh();
            }
        }

        List<StageBaseTemplateData> stageDataList = BaseManager<StageTemplateManager>.Instance.GetStageList(CURRENT_GRADE_INDEX, CURRENT_EPISODE_INDEX + 1);
        string EpisodeName = string.Empty;
        int templateId = 0;
        int nCurGradeID = 0;
        // With no stages, the grade and episode id both stay 0 for the reward lookup.
        if (stageDataList != null && stageDataList.Count > 0)
        {
            templateId = stageDataList[0].EPISODE_ID;
            EpisodeName = templateId.ToString();
            nCurGradeID = stageDataList[0].GRADE_ID;
        }

        EpisodeName = StringUtils.Append("EP_REWARD_", EpisodeName);
        m_missioninstance = BaseManager<UserManager>.Instance.GetSelf().Mission_Instance.GetStageRewardData(nCurGradeID, templateId);
        if (m_missioninstance == null)
        {
            return;
        }

        MissionData missionData = m_missioninstance.MISSION_DATA;
        if (missionData == null)
        {
            return;
        }

        stMissionData missionInfoData = stMissionData.Empty;
        if (missionData.GetMissionData((int)m_missioninstance.LEVEL, ref missionInfoData) == false)
        {
            return;
        }

        MissionTemplateData missionTemplateData = BaseManager<MissionTemplateManager>.Instance.GetMissionTemplate(missionInfoData.m_MissionTemplateID);
        if (missionTemplateData == null)
        {
            return;
        }

        // Maps the mission level into 1..4: level 1 gives 1, level 4 gives 4, level 5 gives 1 and
        // level 6 gives 2. Boxes 0 to temp-2 are marked opened and box temp-1 is the current one.
        // For example, level 3 opens boxes 0 and 1 and makes box 2 current.
        const int iBoxCount = 4;
        int temp = (int)m_missioninstance.LEVEL % iBoxCount;
        if (temp == 0)
        {
            temp += iBoxCount;
        }

        for (int i = 0; i < temp; i++)
        {
            if (i == 0)
                continue;

            if (m_BoxInfo[i - 1] != null)
            {
                m_BoxInfo[i - 1].isOpened = true;
            }
        }

        // The current box becomes clickable when IsGetStageReward accepts the earned stars and
        // COMPLETE is not 1. When COMPLETE is 1, the current box is shown opened instead.
        if (m_missioninstance.IsGetStageReward(m_nCurrentStarcnt, nCurGradeID) && m_missioninstance.COMPLETE != 1)
        {
            if (m_BoxInfo[temp - 1] != null)
            {
                m_BoxInfo[temp - 1].isEnabled = true;
            }
           
        }
        else
        {
            if (m_missioninstance.COMPLETE == 1)
            {
                //opened
                if (m_BoxInfo[temp - 1] != null)
                {
                    m_BoxInfo[temp - 1].isOpened = true;
                }
                
            }

        }

        // Applies the flags set above to each box's objects.
        for (int i = 0; i < m_BoxInfo.Length; i++)
        {
            if (m_BoxInfo[i] != null)
            {
                m_BoxInfo[i].Refresh();
            }
        }
    }
    
    /// <summary>
    /// Blocks further claims from the moment a request is sent until the animation and popup step
    /// finishes.
    /// </summary>
    bool m_isWaitingReward = false;
    /// <summary>
    /// Mission level at claim time, used as a one-based index into m_RewardObject.
    /// </summary>
    int m_RewardIndex = 0;

    [SerializeField]
    List<RewardAnimationObject> m_RewardObject = new List<RewardAnimationObject>();

	[SerializeField]
    float m_AnimationPremotionTime = 0.5f;                  // 연출(Animation) 전 시간.    
    [SerializeField]
    float m_AnimationMotionTime = 2.0f;                     // 연출(Animation) 시간.
    [SerializeField]
    float m_AnimationAftermotionTime = 0.5f;                // 연출(Animation) 후 시간.
    
    /// <summary>
    /// Stores the level, snapshots the mission and sends the claim, naming OnReceivedMission on
    /// this object as the reply handler. Without a mission nothing is sent and the waiting flag
    /// stays false.
    /// </summary>
    public void OnClickReward()
    {
        if (m_isWaitingReward)
            return;

        if (m_missioninstance != null)
        {
            m_RewardIndex = (int)m_missioninstance.LEVEL;
            m_missioninstancePrev.Parse(m_missioninstance.ToString());

            BaseManager<NetworkManager>.Instance.SendMissionRecv(m_missioninstance.UUID, this, "OnReceivedMission");
            m_isWaitingReward = true;
        }
    }

    /// <summary>
    /// The reply data is not read. The animation uses the level stored at claim time.
    /// </summary>
    void OnReceivedMission(object recvData)
    {
        StartCoroutine( ShowRewardAnimation(m_RewardIndex) );
    }

    /// <summary>
    /// Example: level 1 animates m_RewardObject[0]. The animation plays only when that entry has
    /// both an object and an animator, and UIGateKeeper's SuperClose and SuperOpen bracket it. The
    /// popup, missionchk and clearing of the waiting flag run whether or not it played.
    /// </summary>
    IEnumerator ShowRewardAnimation(int rewardIndex)
    {
        if (m_RewardObject != null && m_RewardObject.Count >= rewardIndex && m_RewardObject[rewardIndex-1] != null && m_RewardObject[rewardIndex - 1].TotalObject != null && m_RewardObject[rewardIndex - 1].ObjectAnimator)
        {
            UIGateKeeper.SuperClose();

            yield return new WaitForSeconds( m_AnimationPremotionTime );

            m_RewardObject[rewardIndex - 1].TotalObject.SetActive(true);
            m_RewardObject[rewardIndex-1].ObjectAnimator.SetInteger( HavanaGlobal.GetAnimatorStringToHash( "State" ), 1);

            yield return new WaitForSeconds( m_AnimationMotionTime );//run animation..

            yield return new WaitForSeconds( m_AnimationAftermotionTime );

            m_RewardObject[rewardIndex - 1].TotalObject.SetActive(false);

            UIGateKeeper.SuperOpen();
        }

        List<StageBaseTemplateData> listStageTemplateData = BaseManager<StageTemplateManager>.Instance.GetStageList(CURRENT_GRADE_INDEX, CURRENT_EPISODE_INDEX + 1);
        StageBaseTemplateData stageData = null;
        if (listStageTemplateData != null && listStageTemplateData.Count > 0)
        {
            stageData = listStageTemplateData[0];
        }

        // Uses the pre-claim snapshot for the popup.
        _ShowStarRewardUI(m_missioninstancePrev, stageData);

        missionchk();
        m_isWaitingReward = false;
    }

    /// <summary>
    /// Shows the result popup only when both the mission and the stage are present.
    /// </summary>
    void _ShowStarRewardUI(MissionInstanceData missioninstance, StageBaseTemplateData stageData)
    {
        if (missioninstance != null && stageData != null)
        {
            BaseManager<UIManager>.Instance.ShowStackUI(eUIName.Pf_Ui_WorldMap_Star_Reward_Result_Popup, eUIPriority.Pf_Ui_Priority_3, _SetRewardUI, missioninstance, stageData);
        }
    }

    /// <summary>
    /// If the component or either parameter is missing, the popup object is destroyed. Otherwise
    /// the popup gets the episode name, the grade name in parentheses, the required star count, and
    /// the first package item's icon and minimum count. The count is formatted with thousands
    /// separators, so 12500 shows "12,500". Without a package item, the icon and count are empty
    /// strings.
    /// </summary>
    void _SetRewardUI(GameObject uiObject, object[] paramData)
    {
        UI_StarRewardPopup_EventHandler eventHandler = uiObject.GetComponent<UI_StarRewardPopup_EventHandler>();
        bool bSuccess = true;
        if (eventHandler == null)
        {
            bSuccess = false;
        }

        if (paramData == null || paramData.Length < 2)
            bSuccess = false;

        MissionInstanceData missioninstance = paramData[0] as MissionInstanceData;
        StageBaseTemplateData stageData = paramData[1] as StageBaseTemplateData;
        if (missioninstance == null || stageData == null)
        {
            bSuccess = false;
        }

        if (bSuccess == false)
        {
            Destroy(uiObject);
            return;
        }

        string episodeName = BaseManager<StringTable>.Instance.GetString(stageData.EPISODE_NAME);
        string gradeName = BaseManager<StringTable>.Instance.GetString(StringUtils.Append("STORYMODE_DIFFICULTY_", CURRENT_GRADE_INDEX.ToString()));
        gradeName = StringUtils.Append("(", gradeName, ")");
        string starCount = missioninstance.GetStageRequireCount().ToString();
        string itemIconName = string.Empty;
        string itemCountString = string.Empty;

        string currentPackage = missioninstance.GetCurrentPackage();
        List<ItemPackageInfo> packageList = BaseManager<ItemPackageManager>.Instance.GetPackageItemList(currentPackage, ePackageDataType.E_ITEM_PACKAGE_DATA_ITEM);
        ItemPackageInfo packageInfo = null;
        if(packageList != null && packageList.Count > 0)
        {
            packageInfo = packageList[0];
        }

        if (packageInfo != null)
        {
            itemIconName = BaseManager<ItemManager>.Instance.GetItemInfo(packageInfo.DATA_ID_INT, eItemInfoDataType.ICON);
            itemCountString = packageInfo.MIN_COUNT.ToString("#,##0");
        }

        eventHandler.SetData(episodeName, gradeName, starCount, itemIconName, itemCountString);
    }

    /// <summary>
    /// If an ancestor has UICenterOnChild, it centres on the episode only while that component is
    /// enabled; a disabled one means no movement. Otherwise a clipped ancestor panel springs toward
    /// the episode at strength 6. Without either, nothing moves.
    /// </summary>
    public void MoveeEpisode(int index)
    {
        UICenterOnChild Child = NGUITools.FindInParents<UICenterOnChild>(WORLD_MANAGER.m_Episode_Eventhandler[index].gameObject);
        UIPanel panel = NGUITools.FindInParents<UIPanel>(WORLD_MANAGER.m_Episode_Eventhandler[index].gameObject);

        if (Child != null)
        {
            if (Child.enabled)
            {
                Child.CenterOn(WORLD_MANAGER.m_Episode_Eventhandler[index].transform);
            }
        }
        else if (panel != null && panel.clipping != UIDrawCall.Clipping.None)
        {
            UIScrollView scrollView = panel.GetComponent<UIScrollView>();
            // The negated local position of the episode is the offset that brings it to the
            // panel's origin. The axes the scroll view cannot move keep the panel's current
            // position.
            Vector3 vector = -panel.cachedTransform.InverseTransformPoint(WORLD_MANAGER.m_Episode_Eventhandler[index].transform.position);
            if (!scrollView.canMoveHorizontally) vector.x = panel.cachedTransform.localPosition.x;
            if (!scrollView.canMoveVertically) vector.y = panel.cachedTransform.localPosition.y;
            SpringPanel.Begin(panel.cachedGameObject, vector, 6f);
        }
    }

    public void MoveeEpisodeImmediately(int index)
    {
        // Delegates to WorldMapManager, which performs the immediate jump.
        WORLD_MANAGER.MoveeEpisodeImmediately(index);
    }

    /// <summary>
    /// _SetStarRewardUI passes m_missioninstance as last set by missionchk, together with the
    /// episode's first stage and the current grade. It does nothing when the episode has no stages.
    /// </summary>
    public void ShowStarRewardPopup()
    {
        BaseManager<UIManager>.Instance.ShowStackUI(eUIName.Pf_Ui_WorldMap_Star_Reward_Popup, eUIPriority.Pf_Ui_Priority_1, _SetStarRewardUI);
    }

    void _SetStarRewardUI(GameObject uiObject, object[] paramData)
    {
        UI_WorldMap_Star_Reward_Popup eventHandler = uiObject.GetComponent<UI_WorldMap_Star_Reward_Popup>();
        if (eventHandler == null)
        {
            return;
        }

        List<StageBaseTemplateData> stageDataList = BaseManager<StageTemplateManager>.Instance.GetStageList(CURRENT_GRADE_INDEX, CURRENT_EPISODE_INDEX + 1);
        StageBaseTemplateData stageData = null;
        if (stageDataList != null && stageDataList.Count > 0)
        {
            stageData = stageDataList[0];
        }
        else
        {
            return;
        }

        eventHandler.Init(m_missioninstance, stageData, WorldMapManager.Instance.CURRENT_GRADE_INDEX);
    }

    public void OnClickChangeState()
    {
        // Opens the whole-world-map UI and then the cloud UI.
        BaseManager<UIManager>.Instance.ShowStackUI(eUIName.Pf_Ui_Whole_WorldMap, eUIPriority.Pf_Ui_Priority_1, null);

        BaseManager<UIManager>.Instance.ShowCloudUI();
    }

    public void OnClick_Difficulty_Easy()
    {
        // Grade changes go through WorldMapManager.ChangeGrade; these handlers only pick the grade
        // value.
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

    /// <summary>
    /// Uses the same derivation as _InitCurrentEpisodeIndex but writes the cache fields instead. It
    /// runs once per component lifetime, and no clamp is applied here.
    /// </summary>
    public void OnClickDirectMove_CurrentOpenEpisode()
    {
        if (nLastStageGrade == -1 || nLastStageEpisodeId == -1)
        {
            StageInfoData lastStageData = BaseManager<UserManager>.Instance.GetSelf().STAGE_INFO.GetLastClearEpisodeStage(eStageTemplateTypeData.STAGE_TYPE_NORMAL, BaseManager<StageTemplateManager>.Instance.GetShareType(eStageTemplateTypeData.STAGE_TYPE_NORMAL) ? BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex : 0);
            if (lastStageData != null)
            {
                nLastStageGrade = lastStageData.GRADE;

                if (lastStageData.EPISODE >= EPISODE_MAX_COUNT)
                {
                    nLastStageEpisodeId = lastStageData.EPISODE - 1;
                }
                else if (lastStageData.STAGE == GetMaxStageCountInEpisode(lastStageData.EPISODE))
                {
                    if (lastStageData.STAR_COUNT > 0)
                    {
                        nLastStageEpisodeId = lastStageData.EPISODE;
                    }
                    else
                    {
                        nLastStageEpisodeId = lastStageData.EPISODE - 1;
                    }
                }
                else
                {
                    nLastStageEpisodeId = lastStageData.EPISODE - 1;
                }
            }
            else
            {
                nLastStageEpisodeId = 0;
                nLastStageGrade = 1;
            }
        }

        // Besides a failed derivation, an EPISODE of 0 makes the episode -1, which matches the
        // unset marker and stops here.
        if (nLastStageGrade == -1 || nLastStageEpisodeId == -1)
        {
            return;
        }

        if (m_DifficultyButtonEventhandler != null)
        {
            // The sorting buttons are zero-based, so grade N highlights button N-1.
            m_DifficultyButtonEventhandler.Refresh_SortingButton(nLastStageGrade - 1);
        }
        
        // The grade number is cast directly to eWorldmapGrade, so it is used as the enum's value.
        WorldMapManager.Instance.ChangeGrade((eWorldmapGrade)nLastStageGrade);
        MoveeEpisodeImmediately(nLastStageEpisodeId);
    }
}
