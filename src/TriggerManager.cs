/*
 * Runs every registered HavanaTrigger from one coroutine that Init starts, ticking about every
 * 0.05 seconds of scaled time. Each tick measures scaled and unscaled elapsed time, hands both to
 * each trigger, calls its UpdateTrigger, and acts on the result. Triggers that have finished are
 * collected in m_listTemp during that pass and are only removed, destroyed or reset in a second
 * pass, so m_listTrigger never changes while it is being walked. The public members filter the
 * same list by type, name or invoke type and set per-trigger flags. A full wipe requested through
 * CLEAR_TRIGGER runs only at the end of a tick.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TriggerManager : BaseManager<TriggerManager>
{
    /// <summary>
    /// Signature for loosely typed callbacks; the boss outro callback exposed through
    /// OUTRO_CALLBACK uses it.
    /// </summary>
    public delegate void TRIGGER_CALLBACK(System.Object[] param);
    
    // 트리거 리스트
    private List<HavanaTrigger> m_listTrigger = new List<HavanaTrigger>();
    // 삭제 대기 리스트
    private List<HavanaTrigger> m_listTemp = new List<HavanaTrigger>();

    // 보스 종료 연출용 콜백
    private TRIGGER_CALLBACK m_boss_outro_callback = null;

    //-------------------------------------------------------------------
    public TriggerManager()
    { }

    /// <summary>
    /// Manager-wide pause: while true, the coroutine spins frame by frame and no trigger gets
    /// UpdateTrigger, unlike the per-trigger Pause flag set by PauseTriggers.
    /// </summary>
    public bool PAUSE { get { return m_PauseUpdate; } set { m_PauseUpdate = value; } }
    public bool SERVER_MODE { get; set; } = false;
    /// <summary>
    /// Setting this makes the coroutine call RemoveTriggerAll after the current tick's cleanup pass
    /// and then reset the flag, so the wipe never happens in the middle of the update loop.
    /// </summary>
    public bool CLEAR_TRIGGER { get; set; } = false;
    public TRIGGER_CALLBACK OUTRO_CALLBACK { get { return m_boss_outro_callback; } set { m_boss_outro_callback = value; } }
    public bool IGNORE_TRIGGER_COLLISION { get; set; } = false;

    /// <summary>
    /// Triggers added before Init are kept in the list but are not updated until this loop is
    /// running.
    /// </summary>
    public override void Init()
    {
        StartCoroutine(UpdateTrigger());
    }

    IEnumerator UpdateTrigger()
    {
        float fPrevTime = Time.time;
        float fPrevUnscaleTime = Time.unscaledTime;

        float fCurrentTime = 0f;
        float fCurrentUnscaleTime = 0f;

        while (true)
        {

            fCurrentTime = Time.time;
            fCurrentUnscaleTime = Time.unscaledTime;

            // Deltas are measured between ticks rather than read from Time.deltaTime, because each
            // tick spans several frames; with Time.timeScale 0.5 a tick gives a scaled delta of
            // about 0.05 and an unscaled delta of about 0.1.
            float deltaTime = fCurrentTime - fPrevTime;
            float unscaleDeltaTime = fCurrentUnscaleTime - fPrevUnscaleTime;

            // The previous times are taken before the pause wait and moved forward while paused,
            // so the paused span is not counted in a later delta.
            fPrevTime = fCurrentTime;
            fPrevUnscaleTime = fCurrentUnscaleTime;

            // While paused, the loop yields one frame at a time and keeps moving the previous
            // times forward; the deltas already computed above are still what the triggers receive
            // once the pause ends.
            while (m_PauseUpdate)
            {
                yield return null;

                fPrevTime = Time.time;
                fPrevUnscaleTime = Time.unscaledTime;
            }

            HavanaTrigger trigger = null;
            // Indexed walk over the live list; any trigger that must go is only queued here.
            for (int i = 0; i < m_listTrigger.Count; i++)
            {
                trigger = m_listTrigger[i];

                trigger.DELTA_TIME = deltaTime;
                trigger.UNSCALE_DELTA_TIME = unscaleDeltaTime;

                eHavanaTriggerUpdateResult ret = trigger.UpdateTrigger();

                // CONDITION_FALSE skips the trigger for this tick; any result not tested here,
                // such as WAIT, also leaves it in the list untouched.
                if (ret == eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_CONDITION_FALSE)
                {
                    continue;
                }
                else if (ret == eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_OK)
                {
                    // A trigger that fired and still has a nonzero m_PlayCount gets its elapsed
                    // time and EventComplete cleared so that it can fire again.
                    if (trigger.m_PlayCount != 0)
                    {
                        trigger.PlayElapsedTime = 0f;
                        trigger.EventComplete = false;
                    }
                }
                else if (ret == eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_END)
                {
                    // CompleteTrigger runs on every END result, but the trigger is queued for
                    // removal only when EndCheck passes and it is not in wait mode; otherwise it
                    // stays and is updated again next tick.
                    trigger.CompleteTrigger();

                    if (trigger.EndCheck() && !trigger.WaitMode())
                    {
                        trigger.EndTriggerCallBackOnce();

                        trigger.DestroyTrigger();

                        m_listTemp.Add(trigger);
                    }
                }
            }

            // Cleanup pass: auto-delete triggers leave the list and are destroyed, and the rest
            // are reset with ValueInit so they can be reused.
            for(int i = 0; i < m_listTemp.Count; i++)
            {
                trigger = m_listTemp[i];

                if (trigger == null)
                {
                    continue;
                }

                if (trigger.m_AutoDelete)
                {
                    m_listTrigger.Remove(trigger);

                    // Unity defers Destroy to the end of the frame, so SelfObject and its child
                    // triggers can still be looked up after the Destroy calls in this branch.
                    if (trigger.m_AutoDeleteChildTriggerIgnore)   //특수경우
                    {
                        if (!trigger.m_SaveObject)
                        {
                            GameObject.Destroy(trigger.SelfObject);
                        }
                        else
                        {
                            GameObject.Destroy(trigger);
                        }

                        HavanaTrigger[] arrTriggers = trigger.SelfObject.GetComponentsInChildren<HavanaTrigger>();

                        // Length above 1 means the hierarchy holds triggers besides this one; all
                        // of them are removed from the list.
                        if (arrTriggers != null && arrTriggers.Length > 1)
                        {
                            for (int j = 0; j < arrTriggers.Length; j++)
                            {
                                m_listTrigger.Remove(arrTriggers[j]);
                            }
                        }
                    }
                    else
                    {
                        // If other triggers share the hierarchy, only this component is destroyed
                        // so they keep running; a lone trigger instead plays the DeadTime despawn
                        // or has its whole object destroyed unless m_SaveObject is set.
                        HavanaTrigger[] arrTriggers = trigger.SelfObject.GetComponentsInChildren<HavanaTrigger>();

                        if (arrTriggers != null && arrTriggers.Length > 1)
                        {
                            GameObject.Destroy(trigger);
                        }
                        else
                        {
                            DeadTime dead_time_object = trigger.SelfObject.GetComponent<DeadTime>();

                            if (dead_time_object != null)
                            {
                                dead_time_object.DespawnEffect();
                            }
                            else if (!trigger.m_SaveObject)
                            {
                                GameObject.Destroy(trigger.SelfObject);
                            }
                            else
                            {
                                GameObject.Destroy(trigger);
                            }
                        }
                    }
                }
                else
                {
                    // Non-auto-delete triggers stay registered and are reset by ValueInit, but a
                    // DeadTime component on their object still plays its despawn.
                    trigger.ValueInit();

                    if (trigger != null)
                    {
                        DeadTime dead_time_object = trigger.SelfObject.GetComponent<DeadTime>();

                        if (dead_time_object != null)
                        {
                            dead_time_object.DespawnEffect();
                        }
                    }
                }
            }

            m_listTemp.Clear();

            if (CLEAR_TRIGGER)
            {
                RemoveTriggerAll();

                CLEAR_TRIGGER = false;
            }

            // WaitForSeconds counts scaled time, so while Time.timeScale is 0 this wait does not
            // finish and no trigger is updated.
            yield return new WaitForSeconds(0.05f);
        }
    }

    //-------------------------------------------------------------------
    public void ForceEndTriggers(eHavanaTriggerType triggerType)
    {
        // Only raises ForceEnd; the trigger ends itself during its own next update.
        foreach (HavanaTrigger trigger in m_listTrigger)
        {
            if (trigger.GetTriggerType() == triggerType)
            {
                trigger.ForceEnd = true;
            }
        }
    }

    /// <summary>
    /// Returns a new list on each call, which is empty when no trigger matches; callers can change
    /// it without affecting the manager.
    /// </summary>
    public List<HavanaTrigger> GetTriggers(eHavanaTriggerType triggerType)
    {
        List<HavanaTrigger> listTriggers = new List<HavanaTrigger>();

        foreach (HavanaTrigger trigger in m_listTrigger)
        {
            if (trigger.GetTriggerType() == triggerType)
            {
                listTriggers.Add(trigger);
            }
        }

        return listTriggers;
    }

    //-----------------------------------------------------------------
    public GameTrigger GetGameTrigger()
    {
        // Returns the first trigger of the game type; the as-cast yields null if that trigger is
        // not a GameTrigger.
        foreach (HavanaTrigger trigger in m_listTrigger)
        {
            if (trigger.GetTriggerType() == eHavanaTriggerType.E_HAVANA_TRIGGER_TYPE_GAME)
            {
                return trigger as GameTrigger;
            }
        }

        return null;
    }

    //-------------------------------------------------------------------
    public void NetworkCallTrigger(string strTriggerName)
    {
        // Every trigger whose name matches is flagged, not just the first one.
        if (string.IsNullOrEmpty(strTriggerName))
            return;

        HavanaTrigger trigger = null;
        for (int i = 0; i < m_listTrigger.Count; i++)
        {
            trigger = m_listTrigger[i];

            if (trigger == null)
                continue;

            if(trigger.Trigger_Name == strTriggerName)
            {
                trigger.NetworkCall = true;
            }
        }
    }

    //-------------------------------------------------------------------
    public bool AddTrigger(HavanaTrigger trigger)
    {
        // No duplicate check: adding the same trigger twice means it is updated twice per tick.
        // InitTrigger runs after the trigger has been registered.
        m_listTrigger.Add(trigger);

        trigger.InitTrigger();

        return true;
    }

    /// <summary>
    /// Removes at once and calls DestroyTrigger, but, unlike the cleanup pass, leaves the
    /// GameObject and component alive.
    /// </summary>
    public void RemoveTrigger(HavanaTrigger trigger)
    {
        if (trigger != null)
        {
            trigger.DestroyTrigger();

            m_listTrigger.Remove(trigger);
        }
    }

    //-------------------------------------------------------------------
    public void RemoveTriggerAll()
    {
        HavanaTrigger trigger = null;

        // Destroys each trigger's whole GameObject, not only the component, and then empties the
        // list.
        for(int i = 0; i < m_listTrigger.Count; i++)
        {
            trigger = m_listTrigger[i];

            if (trigger != null)
            {
                trigger.DestroyTrigger();

                Destroy(trigger.gameObject);
            }
        }

        m_listTrigger.Clear();
    }

    //-------------------------------------------------------------------
    public void PauseTriggers(eHavanaTriggerType triggerType)
    {
        HavanaTrigger trigger = null;

        for(int i = 0; i < m_listTrigger.Count; i++)
        {
            trigger = m_listTrigger[i];
            if(trigger == null)
            {
                continue;
            }

            if(trigger.GetTriggerType() == triggerType)
            {
                trigger.Pause = true;
            }
        }
    }

    //-------------------------------------------------------------------
    public void PauseAllTrigger()
    {
        HavanaTrigger trigger = null;

        for (int i = 0; i < m_listTrigger.Count; i++)
        {
            trigger = m_listTrigger[i];
            if (trigger == null)
            {
                continue;
            }

            trigger.Pause = true;
        }
    }

    public void ResumeTriggers(eHavanaTriggerType triggerType)
    {
        HavanaTrigger trigger = null;

        for (int i = 0; i < m_listTrigger.Count; i++)
        {
            trigger = m_listTrigger[i];
            if (trigger == null)
            {
                continue;
            }

            if (trigger.GetTriggerType() == triggerType)
            {
                trigger.Pause = false;
            }
        }
    }

    //-------------------------------------------------------------------
    public void ResumeAllTrigger()
    {
        HavanaTrigger trigger = null;

        for (int i = 0; i < m_listTrigger.Count; i++)
        {
            trigger = m_listTrigger[i];
            if (trigger == null)
            {
                continue;
            }

            trigger.Pause = false;
        }
    }

    //-------------------------------------------------------------------
    public void MonsterHPInvokeSet(HaObject spawnObject, HaObject cloneObject)
    {
        // For each trigger invoked by monster HP whose InvokeData2 is the spawned object, records
        // the clone so that the trigger can follow it.
        if (spawnObject == null)
            return;

        HavanaTrigger trigger = null;

        for (int i = 0; i < m_listTrigger.Count; i++)
        {
            trigger = m_listTrigger[i];

            if (trigger.InvokeType != eHavanaTriggerInvokeType.E_HAVANA_TRIGGER_INVOKE_MONSTER_HP)
                continue;
            
            if(trigger.InvokeData2 == spawnObject)
            {
                trigger.InvokeCloneData = cloneObject;
            }
        }
    }

    /// <summary>
    /// Coroutine that slerps each sub character's AI transform from the rotation its character had
    /// at the start toward _toQuat. It stops once any AI has a target or leaves idle, or once
    /// progress reaches 0.95. With _rotateTime 0.5 at 60 fps, progress grows by about 0.033 per
    /// frame, so it stops after about 29 frames. The last slerp applied is just under 0.95, so
    /// _toQuat is never fully reached.
    /// </summary>
    public IEnumerator RotateMaster_to_Forward(BaseObject[] arrSubCharacters, Quaternion _toQuat, float _rotateTime = 0.5f)
    {
        if (arrSubCharacters == null || arrSubCharacters.Length == 0) yield break;
        Quaternion[] _originQuat = new Quaternion[arrSubCharacters.Length];
        BaseAI[] _subAI = new BaseAI[arrSubCharacters.Length];

        for (int i = 0; i < arrSubCharacters.Length; i++)
        {
            if (arrSubCharacters[i] == null) continue;
            _originQuat[i] = arrSubCharacters[i].SelfTransform.rotation;
            HaObject ha_object = arrSubCharacters[i].Parent as HaObject;

            if (ha_object != null)
            {
                _subAI[i] = ha_object.AI;
            }

            else
            {
                continue;
            }
        }

        // When _isStop is set inside the loop, the current frame's rotation is still applied to
        // every sub before the loop exits.
        bool _isStop = false;
        float _lerpProgress = 0.0f;
        while(!_isStop)
        {
            for(int i = 0; i < arrSubCharacters.Length; i++)
            {
                if (_subAI[i] == null) continue;

                if (_subAI[i].GetTargetCharacter() != null)
                    _isStop = true;

                if (_subAI[i].CurrentStatus != eAIStatus.E_AI_STATUS_IDLE)
                    _isStop = true;

                _subAI[i].SelfTransform.rotation = Quaternion.Slerp(_originQuat[i], _toQuat, _lerpProgress);
            }

            _lerpProgress += Time.smoothDeltaTime / _rotateTime;

            if (_lerpProgress >= 0.95f)
                _isStop = true;

            yield return null;
        }
    }

    /// <summary>
    /// Adds nothing to the base cleanup; it does not clear either trigger list.
    /// </summary>
    protected override void OnCleanManager()
    {
        base.OnCleanManager();
    }
}
