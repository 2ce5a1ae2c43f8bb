/*
 * Drives the world boss entry screen. Init either asks the server for fresh world boss info or
 * reuses the state cached in WorldBossManager. _Init then loads the season's stage list and
 * infinity stage template, starts the season countdown and sets the infinity-mode lock. Update
 * redraws the remaining-time label from the TimeChecker, and while bDayCheck is set it checks
 * about once a minute whether the next season start has passed, then requests info again. The
 * click and select handlers open a stacked normal or infinity stage UI and pass it the cached
 * templates in the load callback, so those screens depend on _Init having run first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;


public class UI_WorldBoss_EventHandler : CacheObject
{
    #region Variable 

    #region private member

    /// <summary>
    /// Set active on every _Init and hidden only when the infinity stage's first open condition
    /// passes. Tapping it shows the lock popup through OnClickInfinityLockObject.
    /// </summary>
    [SerializeField]
    private GameObject      m_LockObject;               // 무한모드에서 첫 클리어하라는 잠금 오브젝트.

    [SerializeField]
    private UILabel         m_SeasonRestTime_Label;     // 시즌 잔여시간 표시 레이블
    /// <summary>
    /// Started in _Init with an absolute end tick of now plus RemainingTime. Update reads days,
    /// hours and minutes from it while it is still counting.
    /// </summary>
    [SerializeField]
    private TimeChecker     m_SeaseonRestTimeChecker;   // 시즌 잔여시간 체크 컴포넌트

    [SerializeField]
    private UITexture       m_NormalModeTexture;    // 노말 모드 텍스춰.

    [SerializeField]
    private UITexture       m_InfinityModeTexture;  // 인피니티 모드 텍스춰.

    [SerializeField]
    private UILabel           m_SeasonNameLabel;        // [ ?? Season1 ?? ] 스테이지 이름 Label

    private const int       nGrade              = 200;
    private const int       nEpisode            = 1;
    private const int       nStageNumber        = 1;
    private const int       nInfinityEpisode    = 2;          // episode table에 등록된 무한모드 에피소드 번호.

    private bool            m_bAllClearNormalMode = false;           // 시즌전투 1 all clear.
    /// <summary>
    /// Set in _Init only when the checker exists and is counting, and cleared by Update once the
    /// checker stops. It gates the per-frame label refresh.
    /// </summary>
    private bool            m_bTimeCheck    = false;

    /// <summary>
    /// Filled by _LoadBossImage once its asset bundle operation completes, then assigned to the
    /// matching UITexture.
    /// </summary>
    private Texture         m_loadNormalModeTexture;                // load된 텍스춰 임시 저장.
    private Texture         m_loadInfinityModeTexture;              // load된 텍스춰 임시 저장.

    /// <summary>
    /// Null until _Init runs. Both stage-info callbacks return early while it is null, so the stage
    /// screens are never fed before initialization.
    /// </summary>
    List<StageBaseTemplateData> m_listSeasonStageTemplate = null;   // Season 0,1,2 list.

    StageBaseTemplateData   m_WorldBossInfinityStageTemplate = null;     // 무한모드 적용하기 위한 stage template data.

    /// <summary>
    /// Seconds accumulated from Time.smoothDeltaTime while bDayCheck is set. It resets to zero each
    /// time it reaches 60, so the season-end check in Update runs roughly once a minute.
    /// </summary>
    private float m_fElapsedTime;
    #endregion

    #endregion
    #region Public - Method
    
	/// <summary>
	///  초기화.
	/// </summary>
    public void Init()
    {
        // A server refresh is needed in three cases: no season grade is cached (0), the clock has
        // reached the next season start, or it is at least one minute past the daily init time.
        // Otherwise the cached manager state is reused. Ticks are 100-nanosecond units, so
        // TicksPerMinute is 600,000,000.
        if(BaseManager<WorldBossManager>.Instance.SeasonStageGrade == 0
            || System.DateTime.Now.Ticks >= BaseManager<WorldBossManager>.Instance.WorldBossNextSeasonStartTime
            || System.DateTime.Now.Ticks >= BaseManager<WorldBossManager>.Instance.WorldBossDayInitTime + System.TimeSpan.TicksPerMinute)
        {
            // The response arrives in _recvWorldBossInfo, which runs _Init(true) only if the
            // server reported no reset and time remains.
            BaseManager<NetworkManager>.Instance.SendWorldBossInfo(0, 0, _recvWorldBossInfo);
        }
        else
        {
            // Passing false makes _Init subtract the time spent away from RemainingTime instead of
            // treating RemainingTime as fresh from the server.
            _Init(false);
        }
    }

    /// <summary>
    /// bfirstInit is true only when called from a fresh server response. It decides whether
    /// RemainingTime is taken as is or reduced by the time elapsed since
    /// WorldBossContentsStartTime.
    /// </summary>
    private void _Init(bool bfirstInit)
    {
        // The normal-mode stage list is looked up with nInfinityEpisode as its second argument,
        // while the infinity template below comes from GetStage with nInfinityEpisode and nStageNumber.
        m_listSeasonStageTemplate = BaseManager<StageTemplateManager>.Instance.GetStageList(BaseManager<WorldBossManager>.Instance.SeasonStageGrade, nInfinityEpisode);
        m_WorldBossInfinityStageTemplate = BaseManager<StageTemplateManager>.Instance.GetStage(BaseManager<WorldBossManager>.Instance.SeasonStageGrade, nInfinityEpisode, nStageNumber);

        if (null != m_SeaseonRestTimeChecker)
        {
            if(bfirstInit == false)
            {
                // Example: with 10 minutes remaining and a start time 3 minutes ago, 7 minutes are
                // left. Moving the start time to now on the next line keeps a later re-entry from
                // subtracting the same 3 minutes again.
                BaseManager<WorldBossManager>.Instance.RemainingTime -= (System.DateTime.Now.Ticks - BaseManager<WorldBossManager>.Instance.WorldBossContentsStartTime);
                BaseManager<WorldBossManager>.Instance.WorldBossContentsStartTime = System.DateTime.Now.Ticks;
            }
            // The checker takes an absolute end tick, so the current tick is added back to the
            // relative remaining ticks.
            m_SeaseonRestTimeChecker.SetTimeChecker(BaseManager<WorldBossManager>.Instance.RemainingTime + System.DateTime.Now.Ticks, 0);

            if(bfirstInit)
            {
                // On a fresh response, the server's RemainingTime is anchored to now. The season
                // end is stored as the next season start, which Init and Update later compare
                // against the clock.
                BaseManager<WorldBossManager>.Instance.WorldBossContentsStartTime 
                    = System.DateTime.Now.Ticks;
                BaseManager<WorldBossManager>.Instance.WorldBossNextSeasonStartTime 
                    = BaseManager<WorldBossManager>.Instance.RemainingTime + System.DateTime.Now.Ticks;
            }
            if (true == m_SeaseonRestTimeChecker.IsTimeChecking())
            {
                m_bTimeCheck = true;
            }
        }

        if (null != m_LockObject)
        {
            // Locked by default. It stays locked when the infinity template is missing, because
            // the method returns before the condition check.
            m_LockObject.SetActive(true);
        }


        // Without an infinity template, the season name label and the reward check are skipped as
        // well.
        if (null == m_WorldBossInfinityStageTemplate)
            return;

        // First clear condition이 없으면, 통과.
        if (true == BaseManager<ConditionManager>.Instance.CheckCondition(m_WorldBossInfinityStageTemplate.OPEN_CONDITION.FirstOrDefault(), null))
        {
            m_LockObject.SetActive(false);
        }

        if (null != m_SeasonNameLabel)
        {
            string seasonString = BaseManager<StringTable>.Instance.GetString(BaseManager<WorldBossManager>.Instance.WorldBossUIInfo.WORLDBOSS_SEASON_1_NAME);
            m_SeasonNameLabel.text = seasonString;
        }

        _CheckSeasonRewardExist();
    }
    
	/// <summary>
	///  시즌2 보상이 있는지 검사.
	/// </summary>
    private void _CheckSeasonRewardExist()
    {

    }

    
    /// <summary>
    /// Response handler for SendWorldBossInfo, called from Init and from the once-a-minute check in
    /// Update. A reset-time packet result, or no remaining season time, moves the UI on through
    /// UIManager.Next, the second case after showing the reset popup; in both cases _Init is not
    /// run.
    /// </summary>
    private void _recvWorldBossInfo(object recvBody)
    {
        if (BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult == ePacketResult.PACKET_RESULT_WORLDBOSS_RESET_TIME)
        {
            BaseManager<UIManager>.Instance.Next();
            return;
        }

        if(BaseManager<WorldBossManager>.Instance.RemainingTime <= 0)
        {
            BaseManager<PacketResultDataManager>.Instance.ShowPopup(ePacketResult.PACKET_RESULT_WORLDBOSS_RESET_TIME);
            BaseManager<UIManager>.Instance.Next();
            return;
        }

        _Init(true);
        // Re-enables the minute polling in Update, which cleared bDayCheck before it sent the
        // request.
        BaseManager<WorldBossManager>.Instance.bDayCheck = true;
    }

    private void Update()
    {
        // m_bTimeCheck is only set when the checker exists, so the checker is used here without
        // its own null check. When the countdown ends, the label is emptied and refreshing stops
        // until the next _Init.
        if (true == m_bTimeCheck)
        {
            if (null != m_SeasonRestTime_Label)
            {
                int nDay = m_SeaseonRestTimeChecker.GetRestDay();
                int nHours = m_SeaseonRestTimeChecker.GetRestHours();
                int nMinutes = m_SeaseonRestTimeChecker.GetRestMinutes();

                // The common string is formatted with days, hours and minutes, in that order, as
                // its first three arguments.
                string commonString = HavanaString.GetCommonString(eHavanaStringKey.STRING_WORLDBOSS_REMAIN_TIME);

                m_SeasonRestTime_Label.text = string.Format(commonString, nDay, nHours, nMinutes);
                if (false == m_SeaseonRestTimeChecker.IsTimeChecking())
                {
                    m_SeasonRestTime_Label.text = string.Empty;
                    m_bTimeCheck = false;
                }
            }
        }

        if(BaseManager<WorldBossManager>.Instance.bDayCheck == true)
        {
            m_fElapsedTime += Time.smoothDeltaTime;

            if (m_fElapsedTime >= 60.0f)
            {
                // 정기점검 시간이면 
                if (System.DateTime.Now.Ticks >= BaseManager<WorldBossManager>.Instance.WorldBossNextSeasonStartTime)
                {
                    // bDayCheck is cleared so no second request goes out while this one is
                    // pending; _recvWorldBossInfo sets it back.
                    BaseManager<NetworkManager>.Instance.SendWorldBossInfo(0, 0, _recvWorldBossInfo);
                    BaseManager<WorldBossManager>.Instance.bDayCheck = false;
                }

                m_fElapsedTime = 0.0f;
            }
        }
    }

    /// <summary>
    /// Response callback that only re-enables the minute polling and reads nothing from the body.
    /// </summary>
    private void _DayCheck(object recvBody)
    {
        BaseManager<WorldBossManager>.Instance.bDayCheck = true;
    }

    #region 
    /// <summary>
    ///  clickevent 들.
    /// </summary>
    ///
    public void OnClickNormalMode()
    {
        // 시즌보스 할일이 없었으면.
        UI_TopMenu_EventHandler.SetTicketType(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_WORLD_BOSS);

        // 시즌보스 1 UI로 전환.
        BaseManager<UIManager>.Instance.ShowStackUI(eUIName.Pf_Ui_WorldBoss_NormalStageInfo, eUIPriority.Pf_Ui_Priority_1, _WorldBossNormalStageInfo);
    }

    /// <summary>
    ///  시즌보스 1 Load complete callback.
    /// </summary>
    private void _WorldBossNormalStageInfo(GameObject uiObject, object[] paramData)
    {
        if (null == uiObject)
            return;

        if (null == m_listSeasonStageTemplate)
            return;
        
        UI_WorldBoss_SelectStage_EventHandler eventHander = uiObject.GetComponent<UI_WorldBoss_SelectStage_EventHandler>();

        if (null == eventHander)
            return;

        // The list is assigned before Init so the stage screen builds from this season's stages.
        eventHander.ListSeasonWorldBossStage    = m_listSeasonStageTemplate;
        eventHander.Init();
    }


    public void OnClickInfinityMode()
    {
        // 시즌보스 할일이 없었으면.
        UI_TopMenu_EventHandler.SetTicketType(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_WORLD_BOSS);

        // 시즌보스 1 - 0 UI로 전환.
        BaseManager<UIManager>.Instance.ShowStackUI(eUIName.Pf_Ui_WorldBoss_InfinityStageInfo, eUIPriority.Pf_Ui_Priority_1, _WorldBossInfinityStageInfo);
    }

    /// <summary>
    ///  시즌보스 1- 0 Load complete callback.
    /// </summary>
    /// <param name="uiObject"></param>
    /// <param name="paramData"></param>
    private void _WorldBossInfinityStageInfo(GameObject uiObject, object[] paramData)
    {
        if (null == uiObject)
            return;

        if (null == m_listSeasonStageTemplate)
            return;

        // The infinity screen needs both the stage list and the infinity template to be loaded.
        if (null == m_WorldBossInfinityStageTemplate)
            return;

        UI_WorldBoss_InfinityStage_EventHandler eventHandler = uiObject.GetComponent<UI_WorldBoss_InfinityStage_EventHandler>();

        if (null == eventHandler)
            return;

        eventHandler.STAGE_TEMPLATE = m_WorldBossInfinityStageTemplate;
        eventHandler.Init();
    }

    public void OnClickInfinityLockObject()
    {
        BaseManager<WorldBossManager>.Instance.MakePopupLabel(eWorldBossPopupLabelType.E_LOCK_INFINITY_MODE);
    }
    #endregion


    #region from UI select page

    /// <summary>
    ///  templateData에 따라 Load할 UI를 결정.
    /// </summary>
    public void SelectStageTemplate(StageBaseTemplateData templateData, bool openDeck)
    {
        if (null == templateData)
            return;

        if (null == m_WorldBossInfinityStageTemplate)
            return;

        // Index 0 carries the selected template and index 1 the openDeck flag; the enter callbacks
        // read them by these positions.
        object[] arguments = new object[] { templateData, openDeck };

        // 무한모드.
        if (m_WorldBossInfinityStageTemplate.EPISODE_ID == templateData.EPISODE_ID)
        {
            UI_TopMenu_EventHandler.SetTicketType(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_WORLD_BOSS);

            // 시즌보스 1 - 0 UI로 전환.
            BaseManager<UIManager>.Instance.ShowStackUI(eUIName.Pf_Ui_WorldBoss_InfinityStageInfo, eUIPriority.Pf_Ui_Priority_1, _EnterWorldBossInfinityStage, arguments);
        }
        else
        {
            UI_TopMenu_EventHandler.SetTicketType(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_WORLD_BOSS);

            // 시즌보스 1 UI로 전환.
            BaseManager<UIManager>.Instance.ShowStackUI(eUIName.Pf_Ui_WorldBoss_NormalStageInfo, eUIPriority.Pf_Ui_Priority_1, _EnterSelectedWorldBossNormalStageInfo, arguments);
        }
    }

        
    /// <summary>
    ///  선택한 레이드 stage가 normal mode일 경우에, UI uiObject를 파싱해서 선택한 stage info를 매칭시킴.
    /// </summary>
    private void _EnterSelectedWorldBossNormalStageInfo(GameObject uiObject, object[] paramData)
    {
        if (null == paramData)
            return;

        if (paramData.Length < 1)
            return;
        if (null == uiObject)
            return;

        // The as-cast yields null if index 0 is not a StageBaseTemplateData. Index 1 is unboxed as
        // the bool openDeck flag.
        StageBaseTemplateData templateData = paramData[0] as StageBaseTemplateData; 
        bool openDeck = (bool)paramData[1];

        UI_WorldBoss_SelectStage_EventHandler eventHandler = uiObject.GetComponent<UI_WorldBoss_SelectStage_EventHandler>();

        if (null == eventHandler)
            return;
        
        eventHandler.ListSeasonWorldBossStage = m_listSeasonStageTemplate;
        eventHandler.Init();

        if (openDeck)
        {
            // Opens deck setting for the selected stage only after the list screen has been
            // initialized.
            eventHandler.EnterDecksetting(templateData);
        }

        // callback passing 에러. 안넣어 줄수가 없어서 강제로 null.
        BaseManager<UIManager>.Instance.SetStackUI_CBMethod(eUIName.Pf_Ui_WorldBoss_NormalStageInfo, null, null);
    }
                
    /// <summary>
    ///  선택한 레이드 stage가 infinity mode일 경우에, UI uiObject를 파싱해서 선택한 stage info를 매칭시킴.
    /// </summary>
    private void _EnterWorldBossInfinityStage(GameObject uiObject, object[] paramData)
    {
        if (null == paramData)
            return;
        if (paramData.Length < 1)
            return;
        if (null == uiObject)
            return;

        // The template at index 0 is not read here; the infinity screen always receives the cached
        // infinity template.
        bool openDeck = (bool)paramData[1];

        UI_WorldBoss_InfinityStage_EventHandler eventHandler = uiObject.GetComponent<UI_WorldBoss_InfinityStage_EventHandler>();

        if (null == eventHandler)
            return;

        eventHandler.STAGE_TEMPLATE = m_WorldBossInfinityStageTemplate;
        eventHandler.Init();

        if (openDeck)
        {
            eventHandler.OnClickDeckSetting();
        }

        // callback passing 에러. 안넣어 줄수가 없어서 강제로 null.
        BaseManager<UIManager>.Instance.SetStackUI_CBMethod(eUIName.Pf_Ui_WorldBoss_InfinityStageInfo, null, null);
    }

    #endregion

    #region Boss texture load

    /// <summary>
    ///         보스 이미지 로드
    /// </summary>
    private IEnumerator _LoadBossImage(eWorldBossStageType eBossType)
    {
        // Coroutine that loads the normal or infinity boss image from the worldboss_img bundle and
        // waits until the operation finishes. It assigns the image to the matching UITexture when
        // both exist, then unloads the bundle. Any stage type other than normal loads the infinity
        // image.
        AssetBundleLoadAssetOperation operation = null;
        if (eBossType == eWorldBossStageType.E_WORLDBOSS_STAGETYPE_NORMAL)

        {
            operation = AssetBundleManager.LoadAssetAsync(
                "worldboss_img",
            BaseManager<WorldBossManager>.Instance.WorldBossUIInfo.WORLDBOSS_SEASON_1_NORMAL_MODE_IMAGE_NAME.ToString(), typeof(Texture));
        }
        else
        {
            operation = AssetBundleManager.LoadAssetAsync(
                "worldboss_img",
            BaseManager<WorldBossManager>.Instance.WorldBossUIInfo.WORLDBOSS_SEASON_1_INFINITY_MODE_IMAGE_NAME.ToString(), typeof(Texture));
        }

        if (null == operation)
        {
            yield return null;
        }
        else
        {
            while (false == operation.IsDone())
            {
                // Polls the operation once per frame, at the end of the frame, until it reports
                // done.
                yield return new WaitForEndOfFrame();
            }

            if (eBossType == eWorldBossStageType.E_WORLDBOSS_STAGETYPE_NORMAL)
            {
                // texture 임시 저장.
                m_loadNormalModeTexture = operation.GetAsset<Texture>();

                if (null != m_loadNormalModeTexture && null != m_NormalModeTexture)
                {
                    // 텍스춰 load 되면 텍스춰 세팅.
                    m_NormalModeTexture.mainTexture = m_loadNormalModeTexture;
                }
            }
            else
            {
                // texture 임시 저장.
                m_loadInfinityModeTexture = operation.GetAsset<Texture>();

                if (null != m_loadInfinityModeTexture && null != m_InfinityModeTexture)
                {
                    // 텍스춰 load 되면 텍스춰 세팅.
                    m_InfinityModeTexture.mainTexture = m_loadInfinityModeTexture;
                }
            }

            // The bundle is unloaded only after the asset has been taken from the operation; when
            // the operation is null, nothing is unloaded.
            AssetBundleManager.UnloadAssetBundle("worldboss_img");
        }

        yield return null;
    }

    #endregion

    #endregion

}
