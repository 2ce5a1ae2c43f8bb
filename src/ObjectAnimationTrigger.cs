/*
 * Runs an ordered list of animation steps, one at a time, while every other object is held in a
 * forced idle state. UpdateTrigger is called repeatedly and starts a step only after the step
 * before it has set isEnd. Each step runs as a coroutine through ActivateFunc, which picks a
 * command (warp, spawn, animator values, show or hide, delay, outro) from the step's type and then
 * advances m_curIndex. The outro commands share the TriggerManager OUTRO_CALLBACK: _PlayOutro
 * registers it and EndOutro runs it. InitTrigger resets the index and every step's flags so the
 * sequence can play again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ObjectAnimationTrigger : HavanaTrigger
{

    [System.Serializable]
    public class AnimationData
    {
        [System.Serializable]
        public class AnimObjectData
        {
            [System.Serializable]
            public struct VariableData
            {
                public enum var_Type
                {
                    V_INT = 0,
                    V_FLOAT,
                    V_BOOL,
                }

                public var_Type v_type;
                public string v_name;
                public int v_int;
                public float v_float;
                public bool v_bool;

                /// <summary>
                /// Gives a new entry its default state: an int parameter with an empty name and
                /// every value zeroed.
                /// </summary>
                public void Init()
                {
                    v_type = var_Type.V_INT;
                    v_name = string.Empty;
                    v_int = 0;
                    v_float = 0f;
                    v_bool = false;
                }
            }

            public GameObject m_object;
            public Animator m_animator;
            public HaObject m_HaObject;
            public GameObject m_TargetPos;
            public List<VariableData> setValues = new List<VariableData>();

            /// <summary>
            /// A null list counts as zero entries.
            /// </summary>
            public int GetVarNum()
            {
                if (setValues == null)
                {
                    return 0;
                }

                return setValues.Count;
            }

            /// <summary>
            /// Removes by position, so the entries after it move down one place; an index outside
            /// the list throws from List.RemoveAt.
            /// </summary>
            public void DeleteVar(int num)
            {
                setValues.RemoveAt(num);
            }

            /// <summary>
            /// Resizes setValues to num by recursion, adding one default entry or removing the last
            /// one per call until the count matches, then returns num. Example: with 2 entries,
            /// SetVarNum(4) adds two default int entries and SetVarNum(1) removes the second one.
            /// </summary>
            public int SetVarNum(int num)
            {
                if (num > GetVarNum())
                {
                    VariableData temp = new VariableData();
                    temp.Init();

                    setValues.Add(temp);

                    return SetVarNum(num);
                }
                else if (num == GetVarNum())
                {
                    return num;
                }
                else
                {
                    setValues.RemoveAt(setValues.Count - 1);

                    return SetVarNum(num);
                }
            }

            /// <summary>
            /// The turn toward m_TargetPos happens before the animator checks, so an object without
            /// an animator still turns, but m_object must be set whenever m_TargetPos is.
            /// </summary>
            public void SetAnimatorValue()
            {
                if (m_TargetPos != null)
                {
                    m_object.transform.LookAt(m_TargetPos.transform);
                }

                if (m_animator == null)
                {
                    return;
                }

                if (setValues == null)
                {
                    return;
                }

                // Each entry is pushed under the hashed form of its name, using the setter that
                // matches its type.
                for (int i = 0; i < setValues.Count; ++i)
                {
                    switch (setValues[i].v_type)
                    {
                        case VariableData.var_Type.V_FLOAT:
                            {
                                m_animator.SetFloat(HavanaGlobal.GetAnimatorStringToHash(setValues[i].v_name), setValues[i].v_float);
                            }

                            break;
                        case VariableData.var_Type.V_INT:
                            {
                                m_animator.SetInteger(HavanaGlobal.GetAnimatorStringToHash(setValues[i].v_name), setValues[i].v_int);
                            }

                            break;
                        case VariableData.var_Type.V_BOOL:
                            {
                                m_animator.SetBool(HavanaGlobal.GetAnimatorStringToHash(setValues[i].v_name), setValues[i].v_bool);
                            }

                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Reset by Init.
        /// </summary>
        public float elapse_Time;
        /// <summary>
        /// Seconds to wait in a DELAY step, and how long the outro state is held in an OUTRO step.
        /// </summary>
        public float play_Time;

        public eObjectAnimationTriggerType m_TriggerType = eObjectAnimationTriggerType.E_TYPE_DELAY;
        public List<AnimObjectData> m_list_animObj = new List<AnimObjectData>();
        /// <summary>
        /// When set, this trigger's Call flag is raised at the moment the step starts.
        /// </summary>
        public HavanaTrigger trigger;

        /// <summary>
        /// When true, the outro neither resumes the object's death nor runs OUTRO_CALLBACK, so the
        /// object stays in the scene.
        /// </summary>
        public bool isKeepCorpse;

        /// <summary>
        /// When false, the animation camera is turned off for the length of the outro and turned
        /// back on at its end.
        /// </summary>
        public bool useAnimatorScript = true;
        public bool isEnd;
        public bool isStart;
        public bool isSuccess = true;

        /// <summary>
        /// Resets only the progress flags and elapse_Time; the configured values stay as they are.
        /// </summary>
        public void Init()
        {
            isEnd = false;
            isStart = false;
            elapse_Time = 0f;
        }

        /// <summary>
        /// The first object in the list, or null when the list is null or empty. Single-object
        /// commands act only on this entry.
        /// </summary>
        public AnimObjectData REPRESENTOR
        {
            get
            {
                if (m_list_animObj != null && m_list_animObj.Count >= 1)
                {
                    return m_list_animObj[0];
                }

                return null;
            }
        }
    }

    [SerializeField]
    public List<AnimationData> m_listAnimData = new List<AnimationData>();
    /// <summary>
    /// The position of the step that is running or waiting to start. It equals m_listAnimData.Count
    /// once every step has ended, and only ActivateFunc advances it.
    /// </summary>
    int m_curIndex = 0;

    public override eHavanaTriggerMode GetTriggerMode()
    {
         return eHavanaTriggerMode.E_HAVANA_TRIGGER_MODE_OTHER_PAUSE;
    }

    public override eHavanaTriggerType GetTriggerType()
    {
        return eHavanaTriggerType.E_HAVANA_TRIGGER_TYPE_ANIMATION;
    }

    /// <summary>
    /// Clearing EventComplete, the index and each step's flags lets the whole sequence run again
    /// from the first step.
    /// </summary>
    public override void InitTrigger()
    {
        base.InitTrigger();

        EventComplete = false;
        DestroyTrigger();
        m_curIndex = 0;
        for (int i = 0; i < m_listAnimData.Count; ++i)
        {
            m_listAnimData[i].Init();
        }
    }

    public override eHavanaTriggerUpdateResult UpdateTrigger()
    {
        bool eventEnd = false;

        eHavanaTriggerUpdateResult result = base.UpdateTrigger();
        if (result != eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_OK)
        {
            return result;
        }

        if (EventComplete)
        {
            return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_END;
        }

        // RunCallTime is set right after this, so the global forced idle is applied only on the
        // first running update; the end branch restores it.
        if (RunCallTime == false)
        {
            BaseManager<HaObjectManager>.Instance.SetAllForceState(null, eHavanaObjectState.E_HAVANA_STATE_FORCE_IDLE, 1000f);
        }

        RunCallTime = true;

        if (m_listAnimData == null || m_listAnimData.Count == 0)
        {
            eventEnd = true;
        }
        else
        {
            // do/while(false) serves as a block that break can leave early once the last step has
            // finished.
            do
            {
                bool isDone = false;

                // A step may start only when it is the first step or when the step before it has
                // ended. Otherwise this update just waits.
                if(m_curIndex == 0)
                {
                    isDone = true;
                }
                else if(m_listAnimData[m_curIndex-1].isEnd == true)
                {
                    isDone = true;
                }

                if(isDone == false)
                {
                    return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_WAIT;
                }

                // Example: with 2 steps, step 0 starts and ends, moving the index to 1; step 1
                // then starts and ends, moving it to 2, which equals Count and ends the whole
                // event.
                if(m_curIndex == m_listAnimData.Count)
                {
                    eventEnd = true;
                    break;
                }

                // ActivateFunc sets isStart before its first yield, so later updates that see the
                // same index do not start the step a second time.
                if(m_listAnimData[m_curIndex].isStart == false)
                {
                    if (m_listAnimData[m_curIndex].trigger != null)
                    {
                        m_listAnimData[m_curIndex].trigger.Call = true;
                    }

                    StartCoroutine(ActivateFunc(m_listAnimData[m_curIndex]));
                }
            } while (false);
        }

        // Reached at most once, because EventComplete makes every later update return END before
        // this point.
        if (eventEnd == true)
        {
            EventComplete = true;
            PlayDataDecrease();
            BaseManager<HaObjectManager>.Instance.SetRestoreAllForceState(null);
            return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_END;
        }


        return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_WAIT;
    }

    /// <summary>
    /// Ends the animation camera. When the corpse is not kept, it runs OUTRO_CALLBACK once and then
    /// clears it, so a second call does nothing more. When the corpse is kept, the callback stays
    /// registered.
    /// </summary>
    static public void EndOutro(AnimationData eventData)
    {
        CameraController.Instance.EndAnimationCamera();

        if (eventData.isKeepCorpse == false)
        {
            if (BaseManager<TriggerManager>.Instance.OUTRO_CALLBACK != null)
            {
                BaseManager<TriggerManager>.Instance.OUTRO_CALLBACK(null);
                BaseManager<TriggerManager>.Instance.OUTRO_CALLBACK = null;
            }
        }
    }

    /// <summary>
    /// Plays the outro for the step's first object. It shrinks the orthographic camera, calms the
    /// object's AI, hides other objects and the HP boards, applies a forced crowd-control throw,
    /// and registers OUTRO_CALLBACK to hide the object later. It then pauses the object's death and
    /// can hold an outro AI state for play_Time seconds before resuming death.
    /// </summary>
    public IEnumerator _PlayOutro(AnimationData eventData, int[] index = null)
    {
        HaObject hObject = eventData.REPRESENTOR != null ? eventData.REPRESENTOR.m_HaObject : null;
        if (BaseManager<UIManager>.Instance.GAME_GUI != null)
        {
            BaseManager<UIManager>.Instance.GAME_GUI.OrthographicCameraSizeSet(0.4f, true);
        }

        BaseManager<HaObjectManager>.Instance.SetRestoreForceState(hObject);

        // With no object there is nothing to play, so the step is marked ended here and the
        // coroutine stops.
        if (hObject == null)
        {
            eventData.isEnd = true;
            yield break;
        }

        BaseAI ai = hObject.GetAI();
        if (ai != null)
        {
            ai.AddNextAI(eAIStatus.E_AI_STATUS_IDLE, new stGetCustomData());
        }

        // The remaining setup runs only after the idle AI has been queued and the current frame
        // has finished.
        yield return new WaitForEndOfFrame();

        hObject.NoRenderOthers();
        hObject.CloseTargetingDecal();

        BaseManager<BoardManager>.Instance.ShowAllBoard(eBoardType.E_BOARD_TYPE_HP, false);
        BaseManager<BoardManager>.Instance.ShowAllBoard(eBoardType.E_BOARD_TYPE_MAIN_HP, false);
        BaseManager<BoardManager>.Instance.ShowAllBoard(eBoardType.E_BOARD_TYPE_SUB_HP, false);

        stGetCustomData throwdata1 = new stGetCustomData();
        throwdata1.Temp_Int1 = 0;
        throwdata1.Temp_Float1 = 1000f;

        BaseObject.ThrowObject(hObject, eThrowEventType.E_THROW_EVENT_TYPE_FORCE_CROWD_CONTROL_SET, throwdata1);

        if (eventData.useAnimatorScript == false)
        {
            CameraController.Instance.useAnimationCamera = false;
        }

        // Stored for later rather than run now: EndOutro, in an OUTRO_END step, calls it to show
        // the main character again and hide this object.
        BaseManager<TriggerManager>.Instance.OUTRO_CALLBACK = delegate (object[] x)
        {
            if (hObject != null)
            {
                HaObject mainHaObject = BaseManager<CharacterManager>.Instance.MainCharacter;
                if (mainHaObject != null)
                {
                    mainHaObject.RenderEnableObject();
                }

                hObject.RenderDisableObject();
                hObject.CloseTargetingDecal();
                hObject.MAKE_ANIMATION_EFFECT = false;
            }
        };

        if (ai != null)
        {
            ai.PauseDie();

            // A play_Time of zero skips the outro AI state and the wait. When play_Time is not
            // zero, the representor must have m_TargetPos set, because its transform is handed to
            // the outro AI.
            if (eventData.play_Time != 0f)
            {
                ai = hObject.GetAI();

                if (ai != null)
                {
                    stGetCustomData custom = new stGetCustomData();
                    custom.Temp_Object1 = eventData.REPRESENTOR.m_TargetPos.transform;
                    custom.Temp_Bool1 = eventData.isSuccess;

                    ai.AddNextAI(eAIStatus.E_AI_STATUS_OUTRO, custom);
                }

                yield return new WaitForSeconds(eventData.play_Time);
            }
        }

        // The AI is fetched again here because the object's AI may have been replaced during the
        // wait.
        ai = hObject.GetAI();
        if (eventData.isKeepCorpse == false)
        {
            if (ai != null)
            {
                hObject.GetAI().ResumeDie();
            }
        }

        if (eventData.useAnimatorScript == false)
        {
            CameraController.Instance.useAnimationCamera = true;
        }

        yield break;
    }

    public override void DestroyTrigger()
    {
    }

    void OnDisable()
    {
    }

    /// <summary>
    /// Runs one step. It marks the step started, waits for the command that matches its type, and
    /// then marks it ended and moves the index on. A type not listed runs no command but still ends
    /// the step.
    /// </summary>
    private IEnumerator ActivateFunc(AnimationData eventData)
    {
        eventData.isStart = true;

        switch (eventData.m_TriggerType)
        {
            case eObjectAnimationTriggerType.E_TYPE_WARP:
                yield return StartCoroutine(_warp(eventData));
                break;
            case eObjectAnimationTriggerType.E_TYPE_WARP_MANY:
                yield return StartCoroutine(_warp_many(eventData));
                break;
            case eObjectAnimationTriggerType.E_TYPE_SPAWN:
                yield return StartCoroutine(_spawn(eventData));
                break;
            case eObjectAnimationTriggerType.E_TYPE_PLAY:
                yield return StartCoroutine(_play(eventData));
                break;
            case eObjectAnimationTriggerType.E_TYPE_PLAY_MANY:
                yield return StartCoroutine(_play_many(eventData));
                break;
            case eObjectAnimationTriggerType.E_TYPE_DELAY:
                yield return StartCoroutine(_delay(eventData));
                break;
            case eObjectAnimationTriggerType.E_TYPE_SET_DEACTIVATE:
                yield return StartCoroutine(_set_deactive(eventData));
                break;
            case eObjectAnimationTriggerType.E_TYPE_SET_ACTIVATE:
                yield return StartCoroutine(_set_active(eventData));
                break;
            case eObjectAnimationTriggerType.E_TYPE_HIDE:
                yield return StartCoroutine(_hide(eventData));
                break;
            case eObjectAnimationTriggerType.E_TYPE_SHOW:
                yield return StartCoroutine(_show(eventData));
                break;
            case eObjectAnimationTriggerType.E_TYPE_OUTRO:
                yield return StartCoroutine(_outro(eventData));
                break;
            case eObjectAnimationTriggerType.E_TYPE_OUTRO_END:
                yield return StartCoroutine(_outro_end(eventData));
                break;
        }

        eventData.isEnd = true;
        m_curIndex++;
    }

    #region COMMAND
    /// <summary>
    /// Moves only the first object to its target's position; the object's rotation is left
    /// unchanged.
    /// </summary>
    private IEnumerator _warp(AnimationData eventData)
    {
        if (eventData.REPRESENTOR == null || eventData.REPRESENTOR.m_object == null || eventData.REPRESENTOR.m_TargetPos == null)
        {
            yield break;
        }

        eventData.REPRESENTOR.m_object.transform.position = eventData.REPRESENTOR.m_TargetPos.transform.position;
    }

    /// <summary>
    /// Only the first entry is checked before every entry is moved to its own target's position.
    /// </summary>
    private IEnumerator _warp_many(AnimationData eventData)
    {
        if (eventData.REPRESENTOR == null || eventData.REPRESENTOR.m_object == null || eventData.REPRESENTOR.m_TargetPos == null)
        {
            yield break;
        }

        for (int i = 0; i < eventData.m_list_animObj.Count; ++i)
        {
            eventData.m_list_animObj[i].m_object.transform.position = eventData.m_list_animObj[i].m_TargetPos.transform.position;
        }
    }

    /// <summary>
    /// Clones the first object at its own pose, or at its target's pose when a target is set. The
    /// clone is activated even if the source object is inactive, and the clone is not tracked
    /// afterwards.
    /// </summary>
    private IEnumerator _spawn(AnimationData eventData)
    {
        if (eventData.REPRESENTOR == null || eventData.REPRESENTOR.m_object == null)
        {
            yield break;
        }

        GameObject spawnObject;
        if (eventData.REPRESENTOR.m_TargetPos == null)
        {
            spawnObject = GameObject.Instantiate(eventData.REPRESENTOR.m_object, eventData.REPRESENTOR.m_object.transform.position, eventData.REPRESENTOR.m_object.transform.rotation) as GameObject;
        }
        else
        {
            spawnObject = GameObject.Instantiate(eventData.REPRESENTOR.m_object, eventData.REPRESENTOR.m_TargetPos.transform.position, eventData.REPRESENTOR.m_TargetPos.transform.rotation) as GameObject;
        }

        spawnObject.SetActive(true);
    }

    /// <summary>
    /// The animator values are applied only after two end-of-frame waits.
    /// </summary>
    private IEnumerator _play(AnimationData eventData)
    {
        if (eventData.REPRESENTOR == null || eventData.REPRESENTOR.m_object == null || eventData.REPRESENTOR.m_animator == null)
        {
            yield break;
        }

        AnimationData.AnimObjectData tempTarget = eventData.REPRESENTOR;

        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        tempTarget.SetAnimatorValue();
    }

    /// <summary>
    /// The first entry must be valid for anything to run. Other entries that lack an object or an
    /// animator are skipped, and the rest get their values after two end-of-frame waits.
    /// </summary>
    private IEnumerator _play_many(AnimationData eventData)
    {
        if (eventData.REPRESENTOR == null || eventData.REPRESENTOR.m_object == null || eventData.REPRESENTOR.m_animator == null)
        {
            yield break;
        }

        if (eventData.m_list_animObj == null)
        {
            yield break;
        }

        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        for (int i = 0; i < eventData.m_list_animObj.Count; ++i)
        {
            AnimationData.AnimObjectData tempObject = eventData.m_list_animObj[i];

            if (tempObject == null || tempObject.m_object == null || tempObject.m_animator == null)
            {
                continue;
            }

            tempObject.SetAnimatorValue();
        }
    }

    /// <summary>
    /// Holds the sequence for play_Time seconds; nothing else is done.
    /// </summary>
    private IEnumerator _delay(AnimationData eventData)
    {
        yield return new WaitForSeconds(eventData.play_Time);
    }

    /// <summary>
    /// Null entries and entries without an object are skipped.
    /// </summary>
    private IEnumerator _set_deactive(AnimationData eventData)
    {
        if (eventData.m_list_animObj == null)
        {
            yield break;
        }

        for (int i = 0; i < eventData.m_list_animObj.Count; ++i)
        {
            if (eventData.m_list_animObj[i] != null && eventData.m_list_animObj[i].m_object != null)
            {
                eventData.m_list_animObj[i].m_object.SetActive(false);
            }
        }
    }

    private IEnumerator _set_active(AnimationData eventData)
    {
        if (eventData.m_list_animObj == null)
        {
            yield break;
        }

        for (int i = 0; i < eventData.m_list_animObj.Count; ++i)
        {
            if (eventData.m_list_animObj[i] != null && eventData.m_list_animObj[i].m_object != null)
            {
                eventData.m_list_animObj[i].m_object.SetActive(true);
            }
        }

    }

    /// <summary>
    /// Changes visibility through BaseObject.VisibleObject instead of SetActive; null entries are
    /// skipped.
    /// </summary>
    private IEnumerator _hide(AnimationData eventData)
    {
        if (eventData.m_list_animObj == null)
        {
            yield break;
        }

        for (int i = 0; i < eventData.m_list_animObj.Count; ++i)
        {
            if (eventData.m_list_animObj[i] != null && eventData.m_list_animObj[i].m_object != null)
            {
                BaseObject.VisibleObject(eventData.m_list_animObj[i].m_object, false);
            }
        }
    }

    private IEnumerator _show(AnimationData eventData)
    {
        if (eventData.m_list_animObj == null)
        {
            yield break;
        }

        for (int i = 0; i < eventData.m_list_animObj.Count; ++i)
        {
            if (eventData.m_list_animObj[i] != null && eventData.m_list_animObj[i].m_object != null)
            {
                BaseObject.VisibleObject(eventData.m_list_animObj[i].m_object, true);
            }
        }
    }

    /// <summary>
    /// Waits until the whole outro has finished, so the next step cannot start during it.
    /// </summary>
    private IEnumerator _outro(AnimationData eventData)
    {
        yield return StartCoroutine(_PlayOutro(eventData, null));
    }

    /// <summary>
    /// Runs the callback that an earlier outro registered, unless the step keeps the corpse.
    /// </summary>
    private IEnumerator _outro_end(AnimationData eventData)
    {
        EndOutro(eventData);

        yield break;
    }
    #endregion
}
