/*
 * Runs a timed slow-motion step through repeated UpdateTrigger calls. The first running call saves
 * the camera's time scale, applies the slow scale to Time.timeScale and the camera, and may hand a
 * chosen object to HaObjectManager.TimeSlip. Later calls add unscaled time and return WAIT until
 * SlowTime passes, then restore the saved scale through TimeScaleInit and return END. Pausing, a
 * frozen selected character, event completion and disabling also end the step or restore the scale
 * early.
 */
using UnityEngine;

public class SlowMotionTrigger : HavanaTrigger
{
    public GameCharacter SlowSelectCharacter { get; set; }

  [SerializeField]
  private float m_fTime;
  [SerializeField]
  private float m_fTimeScale = 1f;
  [SerializeField]
  public bool m_bTimeSlip;
  [SerializeField]
  private bool m_bUseCurve;
  [SerializeField]
  private AnimationCurve m_Curve = new AnimationCurve(new Keyframe[3]{new Keyframe(0.0f, 1f), new Keyframe(0.5f, 0.2f), new Keyframe(1f, 1f)});
  [SerializeField]
  private eSlowExecptionType m_SlowExecptionType = eSlowExecptionType.E_SLOW_EXECPTION_TYPE_MAIN;
  /// <summary>
  /// Set on the first running update; it decides whether a call starts the effect or advances it.
  /// </summary>
  private bool m_bExec;
  private float m_fStartTime;
  /// <summary>
  /// Scale restored when the effect ends; it is captured from the camera at start and raised to at
  /// least 1.
  /// </summary>
  private float m_prevTimeScale = 1f;
  private bool m_bpassinit;
  private float felapsedtime;

  public bool PassInit
  {
    get
    {
      return this.m_bpassinit;
    }
    set
    {
      this.m_bpassinit = value;
    }
  }

  public float SlowTime
  {
    get
    {
      return this.m_fTime;
    }
    set
    {
      this.m_fTime = value;
    }
  }

  public float SlowTimeScale
  {
    get
    {
      return this.m_fTimeScale;
    }
    set
    {
      this.m_fTimeScale = value;
    }
  }

  public bool UseCurve
  {
    get
    {
      return this.m_bUseCurve;
    }
    set
    {
      this.m_bUseCurve = value;
    }
  }

  public AnimationCurve Curve
  {
    get
    {
      return this.m_Curve;
    }
    set
    {
      this.m_Curve = value;
    }
  }

  public eSlowExecptionType SlowExecptionType
  {
    get
    {
      return this.m_SlowExecptionType;
    }
    set
    {
      this.m_SlowExecptionType = value;
    }
  }

  /// <summary>
  /// When PassInit is true the base initialisation is skipped, but the execution flag is still
  /// cleared, so the next update starts the effect again.
  /// </summary>
  public override void InitTrigger()
  {
    if (!this.m_bpassinit)
      base.InitTrigger();
    this.m_bExec = false;
  }

  public override eHavanaTriggerUpdateResult UpdateTrigger()
  {
    eHavanaTriggerUpdateResult havanaTriggerUpdateResult = base.UpdateTrigger();
    if (havanaTriggerUpdateResult != eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_OK)
      return havanaTriggerUpdateResult;
    // With time-scale control off in the options, the step ends at once without touching the time
    // scale.
    if (!BaseManager<OptionManager>.Instance.TIME_SCALE_CONTROL)
      return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_END;
    if (OptionManager.IS_PAUSE)
    {
      this.felapsedtime = 0.0f;
      return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_END;
    }
    if (this.SlowSelectCharacter != null)
    {
      HaObject parent = this.SlowSelectCharacter.Parent as HaObject;
      // A frozen selected character stops the effect and restores the saved scale.
      if (parent != null && parent.isFrozen == eFrozenMode.e_FROZEN)
      {
        this.TimeScaleInit();
        return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_END;
      }
    }
    if (this.EventComplete)
    {
      this.TimeScaleInit();
      this.SlowSelectCharacter = null;
      return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_END;
    }
    if (this.m_bExec)
    {
      if (this.felapsedtime <= this.SlowTime)
      {
        this.felapsedtime += this.UNSCALE_DELTA_TIME;
        if (this.m_bUseCurve)
        {
          // The curve input is elapsed time divided by SlowTime. With the default curve and
          // SlowTime 2, an elapsed time of 1 gives 0.5 and a scale of 0.2, so speed dips
          // mid-effect and returns to 1 at the end.
          float curveScale = this.m_Curve.Evaluate(this.felapsedtime / this.SlowTime);
          // A negative curve value is replaced by 0.1 rather than clamped to zero.
          if (curveScale < 0.0f)
            curveScale = 0.1f;
          Time.timeScale = curveScale;
          if (CameraController.Instance != null)
            CameraController.Instance.m_CurrentTimeScale = curveScale;
        }
        else
        {
          Time.timeScale = this.m_fTimeScale;
          if (CameraController.Instance != null)
            CameraController.Instance.m_CurrentTimeScale = this.m_fTimeScale;
        }
        return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_WAIT;
      }
      this.felapsedtime = 0.0f;
      this.TimeScaleInit();
      return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_END;
    }
    this.m_fStartTime = Time.realtimeSinceStartup;
    this.felapsedtime = 0.0f;
    this.m_bExec = true;
    if (CameraController.Instance != null)
    {
      this.m_prevTimeScale = CameraController.Instance.m_CurrentTimeScale;
      // A camera scale below 1 is not saved; 1 is saved instead, so ending the effect never
      // restores a slowed speed.
      if (this.m_prevTimeScale < 1.0f)
        this.m_prevTimeScale = 1f;
      Time.timeScale = this.m_fTimeScale;
      CameraController.Instance.m_CurrentTimeScale = this.m_fTimeScale;
    }
    // Time slip flags one object with UNSCALE_HAOBJECT and passes it with the scale and duration
    // to HaObjectManager. SELECT uses the selected character, TEAM also passes its team and is
    // skipped when no object is found, and MAIN uses the local user's current main character.
    if (this.m_bTimeSlip)
    {
      switch (this.m_SlowExecptionType)
      {
        case eSlowExecptionType.E_SLOW_EXECPTION_TYPE_SELECT:
          HaObject haObject1 = null;
          if (this.SlowSelectCharacter != null)
            haObject1 = this.SlowSelectCharacter.Parent as HaObject;
          if (haObject1 != null)
            haObject1.UNSCALE_HAOBJECT = true;
          BaseManager<HaObjectManager>.Instance.TimeSlip(haObject1, this.m_fTimeScale, this.m_fTime);
          break;
        case eSlowExecptionType.E_SLOW_EXECPTION_TYPE_TEAM:
          HaObject haObject2 = null;
          if (this.SlowSelectCharacter != null)
            haObject2 = this.SlowSelectCharacter.Parent as HaObject;
          if (haObject2 != null)
          {
            haObject2.UNSCALE_HAOBJECT = true;
            BaseManager<HaObjectManager>.Instance.TimeSlip(haObject2, haObject2.TeamType, this.m_fTimeScale, this.m_fTime);
          }
          break;
        case eSlowExecptionType.E_SLOW_EXECPTION_TYPE_MAIN:
          GameCharacter mainCharacter = BaseManager<SwapCharacterManager>.Instance.GetCurrentMainCharacter(BaseManager<UserManager>.Instance.SELF_LOGIN_ID);
          HaObject haObject3 = null;
          if (mainCharacter != null)
            haObject3 = mainCharacter.Parent as HaObject;
          if (haObject3 != null)
            haObject3.UNSCALE_HAOBJECT = true;
          BaseManager<HaObjectManager>.Instance.TimeSlip(haObject3, this.m_fTimeScale, this.m_fTime);
          break;
      }
    }
    // OK on the start call; the next update enters the timed branch.
    return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_OK;
  }

  private void TimeScaleInit()
  {
    // A saved scale below 1 is replaced by the GUI's double or normal game speed, depending on the
    // current speed setting.
    if (this.m_prevTimeScale < 1.0f && BaseManager<UIManager>.Instance.GAME_GUI != null)
    {
      if (BaseManager<UIManager>.Instance.GAME_GUI.IsGameSpeedDouble())
        this.m_prevTimeScale = HavanaGlobal.GAME_SPEED_DOUBLE;
      else
        this.m_prevTimeScale = HavanaGlobal.GAME_SPEED_NORMAL;
    }
    if (BaseManager<OptionManager>.Instance != null)
      BaseManager<OptionManager>.Instance.SetTimeScale(this.m_prevTimeScale, false);
  }

  /// <summary>
  /// Restores the time scale when the component is disabled, so an interrupted effect does not
  /// leave the game slowed.
  /// </summary>
  private void OnDisable()
  {
    this.TimeScaleInit();
  }
}
