/*
 * Pauses the game while this popup is enabled and restores a running speed when it is disabled.
 * OnEnable records Time.timeScale and sets it to 0. OnDisable applies normal or double speed
 * through the option manager when a camera controller exists, and the recorded value otherwise.
 * Restart and exit close the popup, flush repeat-battle data for the current stage type and notify
 * the state manager.
 */
using UnityEngine;

public class Pause_Handler : BasePopup
{
    float m_timeScale;

    protected override void Refresh()
    {
    }

    void OnDestroy()
    {
    }

    protected override void OnEnable()
    {
        OptionManager.IS_PAUSE = true;

        if (CameraController.Instance)
            CameraController.Instance.m_CurrentTimeScale = Time.timeScale;

        // Captured before the scale is zeroed; reading it afterwards would store 0 and restore 0.
        m_timeScale = Time.timeScale;
        Time.timeScale = 0;
    }
    
    public virtual void OnDisable()
    {
        if (CameraController.Instance)
        {
            // 게임 진행속도
            if (BaseManager<UIManager>.Instance.GAME_GUI.IsGameSpeedDouble())
                m_timeScale = HavanaGlobal.GAME_SPEED_DOUBLE;
            else
                m_timeScale = HavanaGlobal.GAME_SPEED_NORMAL;

            if (BaseManager<OptionManager>.Instance != null)
            {
                // TIME_SCALE_CONTROL is raised only for this one SetTimeScale call and lowered
                // right after. IS_PAUSE is cleared only on this path, not when the option manager
                // is missing or there is no camera controller.
                BaseManager<OptionManager>.Instance.TIME_SCALE_CONTROL = true;
                BaseManager<OptionManager>.Instance.SetTimeScale(m_timeScale, false);      
                BaseManager<OptionManager>.Instance.TIME_SCALE_CONTROL = false;
                OptionManager.IS_PAUSE = false;
            }
        }
        else
            Time.timeScale = m_timeScale;

        if( BaseManager<UIManager>.Instance.GAME_GUI != null )
            BaseManager<UIManager>.Instance.GAME_GUI.SetSpinePause(false);
    }
    
    public virtual void OnClickContinue()
    {
        base.OnCancleClick();
    }
    
    public virtual void OnClickRestart()
    {
        base.OnCancleClick();

        if (BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate != null)
            RepeatBattle.FlushRepeatData(BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate.STAGE_TYPE);

        BaseManager<StateManager>.Instance.NotifyUIEvent(eUIEvent.E_UI_GAME_RETRY, this);
    }

    public virtual void OnClickExit()
    {
        base.OnCancleClick();

        if (BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate != null)
        {
            RepeatBattle.FlushRepeatData(BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate.STAGE_TYPE);

            // The four stage types listed send the stage template as the back event's payload, and
            // every other type sends this popup. Nothing is sent when no template is set.
            switch (BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate.STAGE_TYPE)
            {
                case eStageTemplateTypeData.STAGE_TYPE_ATTRIBUTE:   // 시련의 탑
                case eStageTemplateTypeData.STAGE_TYPE_WORLD_BOSS:  // 월드보스
                case eStageTemplateTypeData.STAGE_TYPE_INFINITY:    // 무한의 탑
                case eStageTemplateTypeData.STAGE_TYPE_INFINITY_2:  // 차원의 틈
                {
                    BaseManager<StateManager>.Instance.NotifyUIEvent(eUIEvent.E_UI_GAME_BACK, BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate);
                }
                break;

                default:
                {
                    BaseManager<StateManager>.Instance.NotifyUIEvent(eUIEvent.E_UI_GAME_BACK, this);
                }
                break;
            }    
        }      
    }

    public virtual void CreateForceEnd()
    {

    }

    public virtual void DestroyExitPopup()
    {
    }
}
