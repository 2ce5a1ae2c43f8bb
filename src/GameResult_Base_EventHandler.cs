/*
 * Base result screen for a finished stage. Awake copies the stage clear flag and stage type, hides
 * the revival panel, shows popup UI and registers itself with the UI handler and with
 * StateManager. Subclasses start ProcessResult, which leads to SendResult, and the server reply
 * reaches PacketComplete, which sets victory or lose. Revival sends a request whose reply either
 * resumes play at the chosen game speed or falls back to SendResult. The repeat-battle countdown
 * is driven from Update in unscaled time; when it expires, a new game start is sent and the stage
 * scene reloads. Each navigation button flushes repeat data, destroys this object and then changes
 * state.
 */
using System.Collections;
using UnityEngine;

public class GameResult_Base_EventHandler : CacheObject
{
    [SerializeField] protected eGameResultType m_ResultType = eGameResultType.E_GAME_RESULT_TYPE_NONE;
    [SerializeField] protected UI_GameResult_Base_EventHandler m_ResultEventHandler = null;
    [SerializeField] protected ResultRevival_EventHandler m_RevivalEventHandler;

    /// <summary>
    /// Copied in Awake. PacketComplete chooses victory or lose from this copy.
    /// </summary>
    protected bool m_bStageClear = false;
    /// <summary>
    /// Only read in this class: OnClickRevival sends it plus one as the revival count.
    /// </summary>
    protected int m_nRevivalCount = 0;
    /// <summary>
    /// Keeps STAGE_TYPE_NORMAL when no stage template is loaded at Awake.
    /// </summary>
    protected eStageTemplateTypeData m_stageType = eStageTemplateTypeData.STAGE_TYPE_NORMAL;

    [SerializeField] GameObject m_RepeatObject;
    [SerializeField] UILabel m_RepeatCountDownLabel;

    /// <summary>
    /// Countdown length in seconds. With 3.9 the label shows 3 at elapsed 0, 2 at 1.0 (2.9 left), 1
    /// at 2.0 and 0 at 3.0. Repeat fires once elapsed passes 3.9.
    /// </summary>
    protected float m_RepeatCountDown = 3.9f;
    /// <summary>
    /// Null means no countdown is running. StartShowRepeatUI sets it to 0 and each frame adds
    /// unscaled delta time.
    /// </summary>
    float? m_RepeatTimeElapsed = null;

    /// <summary>
    /// While true, CheckRepeatCountDown returns before adding time, so the countdown pauses.
    /// </summary>
    bool m_bRepeatCountWait = false;

    protected virtual void Awake()
    {
        if (CameraController.Instance != null)
        {
            CameraController.Instance.DANGER_ENABLE = false;
        }

        m_bStageClear = BaseManager<UserManager>.Instance.PlayStageInfo.m_bStageClear;

        if (BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate != null)
        {
            m_stageType = BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate.STAGE_TYPE;
        }

        if (m_RevivalEventHandler != null)
        {
            m_RevivalEventHandler.gameObject.SetActive(false);
        }

        BaseManager<UIManager>.Instance.ShowPopupUI();

        // m_ResultEventHandler is used without a null check here and in PacketComplete, so it has
        // to be assigned.
        m_ResultEventHandler.PARENT_RESULT_UI = this;

        BaseManager<StateManager>.Instance.GameResult_EventHandler = this;
    }

    protected virtual IEnumerator ProcessResult()
    {
        yield return null;
    }

    /// <summary>
    /// 결과 패킷 전송
    /// </summary>
    public virtual void SendResult()
    {

    }

    public virtual void PacketComplete(object recvBody)
    {
        if (m_bStageClear)
        {
            //레벨달성 시 필요한 레벨정보를 서버로 보낸다.      
            if(BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate != null)
            {
               // Builds "grade-episode-stage" from the template, for example grade 1, episode 2,
               // stage 5 gives "1-2-5". It is logged only on a clear.
               string strLevel =  BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate.GRADE_ID.ToString() + "-" + BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate.EPISODE_ID.ToString() + "-" + BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate.STAGE_ID.ToString();
                FendeVio.User.BranovikUser.LogAchievedLevelEvent(strLevel);
            }

            m_ResultEventHandler.ResultType = eUIGameResultType.E_UI_GAME_RESULT_TYPE_VICTORY;
        }
        else
        {
            m_ResultEventHandler.ResultType = eUIGameResultType.E_UI_GAME_RESULT_TYPE_LOSE;
        }
    }

    /// <summary>
    /// Replaces the serialized repeat object and label that the countdown shows and hides.
    /// </summary>
    public void HookRepeatButton(GameObject RptObj, UILabel RptCntLbl)
    {
        m_RepeatObject = RptObj;
        m_RepeatCountDownLabel = RptCntLbl;
    }

    /// <summary>
    /// NetworkManager calls this by name, from the string passed in OnClickRevival. A failed
    /// revival falls back to sending the result. A success clears IsOKDisPopup, restores forced
    /// object states, hides the repeat object and resets the time scale to double or normal to
    /// match GAME_GUI's speed toggle.
    /// </summary>
    void OnReceivedRevival(object recvBody)
    {
        if (BaseManager<UserManager>.Instance != null && !BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_bLastPacketSuccess)
        {
            SendResult();
        }
        else
        {
            if (BaseManager<NetworkManager>.Instance != null)
            {
                BaseManager<NetworkManager>.Instance.IsOKDisPopup = false;
            }

            if (BaseManager<HaObjectManager>.Instance != null)
            {
                BaseManager<HaObjectManager>.Instance.SetRestoreAllForceState();
            }

            if (BaseManager<UIManager>.Instance != null && BaseManager<UIManager>.Instance.GAME_GUI != null)
            {
                BaseManager<UIManager>.Instance.GAME_GUI.HideRepeatObject();
            }

            if (CameraController.Instance)
            {
                if (BaseManager<UIManager>.Instance != null && BaseManager<OptionManager>.Instance != null && BaseManager<UIManager>.Instance.GAME_GUI.IsGameSpeedDouble())
                {
                    BaseManager<OptionManager>.Instance.SetTimeScale(HavanaGlobal.GAME_SPEED_DOUBLE, false);
                }
                else if (BaseManager<OptionManager>.Instance != null)
                {
                    BaseManager<OptionManager>.Instance.SetTimeScale(HavanaGlobal.GAME_SPEED_NORMAL, false);
                }
            }
        }

        if (BaseManager<SkillManager>.Instance != null)
            BaseManager<SkillManager>.Instance.m_bSkillCoolTimeUseMode_System = BaseManager<SkillManager>.Instance.m_bSkillCoolTimeUseMode_System -1;
    }

    public void ShowPopUp_NotEnoughCost()
    {
        string strTitle = BaseManager<StringTable>.Instance.GetString("STRING_CASH_SHORTAGE_TITLE");
        string strContent = BaseManager<StringTable>.Instance.GetString("STRING_CASH_SHORTAGE") + "\n\n" + 
            "(" + BaseManager<StringTable>.Instance.GetString("STRING_UI_CHA_ENHANCE_TOTAL_INFO") + " : " + m_RevivalEventHandler.GetCostCount() + ")";

        BaseManager<UIManager>.Instance.ShowMessageBox_OK(strTitle, strContent);
    }

    public void OnClickRevival()
    {
        // Not enough cost shows the shortage popup with the required count and sends nothing.
        if (m_RevivalEventHandler.IsNotEnoughCost())
        {
            ShowPopUp_NotEnoughCost();
            return;
        }

        BaseManager<NetworkManager>.Instance.SendGameRevival(m_stageType, m_nRevivalCount + 1, this, "OnReceivedRevival");
    }

    public void OnClickRenounce()
    {
        // Forces game triggers to end before the result is sent.
        BaseManager<TriggerManager>.Instance.ForceEndTriggers(eHavanaTriggerType.E_HAVANA_TRIGGER_TYPE_GAME);
        m_RevivalEventHandler.Hide();
        SendResult();

        BaseManager<SkillManager>.Instance.m_bSkillCoolTimeUseMode_System = BaseManager<SkillManager>.Instance.m_bSkillCoolTimeUseMode_System - 1;
    }

    public void OnClickEscRenounce()
    {
        BaseManager<TriggerManager>.Instance.ForceEndTriggers(eHavanaTriggerType.E_HAVANA_TRIGGER_TYPE_GAME);
        m_RevivalEventHandler.Hide();
        SendResult();

        BaseManager<SkillManager>.Instance.m_bSkillCoolTimeUseMode_System = BaseManager<SkillManager>.Instance.m_bSkillCoolTimeUseMode_System - 1;
    }

    public virtual void OnClickExit()
    {
        _FlushRepeatData();

        Destroy(SelfObject);
        ClearSpawnData();

        StageBaseTemplateData stageInfo = BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate;
        // The special route applies only to a cleared normal stage that is the last of its
        // episode, where STAGE_ID equals the episode's stage count.
        if (stageInfo.STAGE_TYPE == eStageTemplateTypeData.STAGE_TYPE_NORMAL &&
            BaseManager<UserManager>.Instance.PlayStageInfo.m_bStageClear &&
            stageInfo.STAGE_ID == BaseManager<StageTemplateManager>.Instance.GetStageCount(stageInfo.GRADE_ID, stageInfo.EPISODE_ID))
        {
            StageBaseTemplateData nextEpisodeData = BaseManager<StageTemplateManager>.Instance.GetNextEpisode(stageInfo);
            if (nextEpisodeData != null)
            {
                bool isStageClear = BaseManager<UserManager>.Instance.GetSelf().STAGE_INFO.IsStageClear(nextEpisodeData, BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex);
                if(isStageClear == false)
                {
                    // Passes EPISODE_ID minus one, for example 3 when episode 4 comes next and
                    // isn't cleared on the selected tree.
                    BaseManager<StateManager>.Instance.ChangeState(eStateType.E_STATE_TYPE_LOBBY, eLobbyStateParamType.LOBBY_PARAM_TYPE_SET_NEXTEPSOIDE, nextEpisodeData.EPISODE_ID - 1);
                    return;
                }
            }
        }
        BaseManager<StateManager>.Instance.ChangeState(eStateType.E_STATE_TYPE_LOBBY);
    }

    public void OnClickStageSelect()
    {
        _FlushRepeatData();

        Destroy(SelfObject);
        BaseManager<StateManager>.Instance.NotifyUIEvent(eUIEvent.E_UI_GAME_BACK, BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate);
    }

    public virtual void OnClickRetry()
    {
        _FlushRepeatData();

        Destroy(SelfObject);
        ClearSpawnData();

        StageBaseTemplateData stageInfo = BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate;

        if (stageInfo == null)
        {
            OnClickStageSelect();
        }

        // Normal stages reopen the world map on the same template with true. Raid, world boss and
        // every other type send E_UI_GAME_RETRY.
        switch (stageInfo.STAGE_TYPE)
        {
            case eStageTemplateTypeData.STAGE_TYPE_NORMAL:
                BaseManager<StateManager>.Instance.ChangeState(eStateType.E_STATE_TYPE_WORLD_MAP, eWorldMapParamType.STAGE_TEMPLATE, stageInfo, true);
                break;
            case eStageTemplateTypeData.STAGE_TYPE_RAID:
                BaseManager<StateManager>.Instance.NotifyUIEvent(eUIEvent.E_UI_GAME_RETRY);
                break;
            case eStageTemplateTypeData.STAGE_TYPE_WORLD_BOSS:
                BaseManager<StateManager>.Instance.NotifyUIEvent(eUIEvent.E_UI_GAME_RETRY);
                break;
            default:
                BaseManager<StateManager>.Instance.NotifyUIEvent(eUIEvent.E_UI_GAME_RETRY);
                break;
        }
    }

    //다음스테이지가 있을경우 다음스테이지시작
    public void OnClickNext()
    {
        _FlushRepeatData();

        Destroy(gameObject);

        StageBaseTemplateData stageInfo = BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate;

        if (stageInfo == null)
        {
            BaseManager<StateManager>.Instance.NotifyUIEvent(eUIEvent.E_UI_GAME_BACK);
        }

        StageBaseTemplateData nextStageInfo = BaseManager<StageTemplateManager>.Instance.GetNextStage(stageInfo);
        // When the current stage is the last of its episode, has no next stage and isn't a world
        // boss, the first stage of the next episode is used instead.
        if (stageInfo.STAGE_ID == BaseManager<StageTemplateManager>.Instance.GetStageCount(stageInfo.GRADE_ID, stageInfo.EPISODE_ID)
            && nextStageInfo == null
            && stageInfo.STAGE_TYPE != eStageTemplateTypeData.STAGE_TYPE_WORLD_BOSS)
        {
            nextStageInfo = BaseManager<StageTemplateManager>.Instance.GetNextEpisode(stageInfo);
        }

        if (nextStageInfo != null)
        {
            // Spawn data is cleared only when a next stage was found.
            ClearSpawnData();

            // The switch is on the current stage's type. World boss goes back with the next stage
            // and true, while raid and other types do nothing more.
            switch (stageInfo.STAGE_TYPE)
            {
                case eStageTemplateTypeData.STAGE_TYPE_NORMAL:
                    BaseManager<StateManager>.Instance.ChangeState(eStateType.E_STATE_TYPE_WORLD_MAP, eWorldMapParamType.STAGE_TEMPLATE, nextStageInfo);
                    break;
                case eStageTemplateTypeData.STAGE_TYPE_RAID:
                    break;
                case eStageTemplateTypeData.STAGE_TYPE_WORLD_BOSS:
                    {
                        bool bIsLast = true;
                        BaseManager<StateManager>.Instance.NotifyUIEvent(eUIEvent.E_UI_GAME_BACK, nextStageInfo, bIsLast);
                    }
                    break;
                default:
                    break;
            }
        }
        else
        {
            BaseManager<StateManager>.Instance.NotifyUIEvent(eUIEvent.E_UI_GAME_BACK);
        }
    }

    public void OnClickEquip()
    {
        _FlushRepeatData();

        Destroy(gameObject);
        ClearSpawnData();
        BaseManager<ShortCutManager>.Instance.ChangeSceneAndUI(eShortCutUIType.E_UI_EQUIP_PAGE);
    }

    public void OnClickItemShop()
    {
        _FlushRepeatData();

        Destroy(gameObject);
        ClearSpawnData();
        BaseManager<ShortCutManager>.Instance.ChangeSceneAndUI(eShortCutUIType.E_UI_ITEM_SHOP);
    }

    public void OnClickGachaShop()
    {
        _FlushRepeatData();

        Destroy(gameObject);
        ClearSpawnData();
        BaseManager<ShortCutManager>.Instance.ChangeSceneAndUI(eShortCutUIType.E_UI_GACHA_SHOP);
    }

    public void OnClickMaster()
    {
        _FlushRepeatData();

        Destroy(gameObject);
        ClearSpawnData();
        BaseManager<ShortCutManager>.Instance.ChangeSceneAndUI(eShortCutUIType.E_UI_MASTER_PAGE);
    }

    public void OnClickSkill()
    {
        _FlushRepeatData();

        Destroy(gameObject);
        ClearSpawnData();
        BaseManager<ShortCutManager>.Instance.ChangeSceneAndUI(eShortCutUIType.E_UI_SKILL_PAGE);
    }

    void ClearSpawnData()
    {
        BaseManager<StateManager>.Instance.ClearSpawnData();
    }

    public void StartShowRepeatUI(eStageTemplateTypeData stageType, eRepeatExitReason exitReason)
    {
        // Any reason other than NO_CONDITION_HIT ends repeating: it shows the exit UI, flushes
        // repeat data, stops the countdown and hides the repeat object.
        if (exitReason != eRepeatExitReason.NO_CONDITION_HIT)
        {
            RepeatBattle.ShowExitUI(stageType, exitReason);
            
            RepeatBattle.FlushRepeatData(stageType);
            m_RepeatTimeElapsed = null;   
            if (m_RepeatObject != null)
            {
                m_RepeatObject.SetActive(false);
            }

            return;
        }

        if (m_RepeatObject != null)
        {
            m_RepeatObject.SetActive(true);
        }

        // Starting at 0 makes CheckRepeatCountDown begin counting on the next Update.
        m_RepeatTimeElapsed = 0;
    }

    public void InitRepeatUI()
    {
        if (m_RepeatObject != null)
        {
            m_RepeatObject.SetActive(false);
        }
    }

    void Update()
    {
        CheckRepeatCountDown();
    }

    public bool RepeatCountWait
    {
        get { return m_bRepeatCountWait; }
        set { m_bRepeatCountWait = value; }
    }

    void CheckRepeatCountDown()
    {
        if (m_RepeatTimeElapsed == null)
        {
            return;
        }

        if (RepeatCountWait)
        {
            return;   
        }

        // The int cast truncates, so 0.9 seconds left shows as 0.
        float fRemainTime = m_RepeatCountDown - m_RepeatTimeElapsed.Value;
        int nRemainTime = (int)fRemainTime;

        // The countdown is cleared before Repeat so the request is sent only once.
        if (fRemainTime < 0)
        {
            m_RepeatTimeElapsed = null;
            nRemainTime = 0;

            Repeat();
        }

        if (m_RepeatCountDownLabel != null)
        {
            string strRemainTime = nRemainTime.ToString();
            // The label text is written only when it changes.
            if (!m_RepeatCountDownLabel.text.Equals(strRemainTime))
            {
                m_RepeatCountDownLabel.text = strRemainTime;
            }
        }

        // Unscaled time keeps the countdown independent of game speed. Adding to a null float?
        // stays null, so once Repeat has fired the countdown remains stopped.
        m_RepeatTimeElapsed += Time.unscaledDeltaTime;
    }

    public void OnClickRepeatEnd()
    {
        _FlushRepeatData();

        m_RepeatTimeElapsed = null;
        if (m_RepeatObject != null)
        {
            m_RepeatObject.SetActive(false);
        }
    }

    void _FlushRepeatData()
    {
        StageBaseTemplateData stageInfo = BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate;
        // Flushes repeat data for the current stage's type.
        RepeatBattle.FlushRepeatData(stageInfo.STAGE_TYPE);
    }

    void Repeat()
    {
        StageBaseTemplateData stageInfo = BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate;
        if (stageInfo == null)
        {
            return;
        }

        // The reply arrives at OnReceivedGameRepeat by name.
        BaseManager<NetworkManager>.Instance.SendGameStart(stageInfo, null, true, this, "OnReceivedGameRepeat");
    }

    void OnReceivedGameRepeat(object recvBody)
    {
        // On failure the screen stays as it is, and since the countdown is already null no retry
        // happens.
        if (!BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_bLastPacketSuccess)
        {
            return;
        }

        Destroy(gameObject);
        ClearSpawnData();

        StageBaseTemplateData stageInfo = BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate;
        if (stageInfo != null)
        {
            // The stage scene is reloaded with the same template.
            BaseManager<StateManager>.Instance.SceneNameChange(eStateType.E_STATE_TYPE_STAGE, stageInfo);
        }
    }
}
