/*
 * Runs one tutorial movie step that puts a focus overlay over a chosen UI element and waits for
 * the player to use it. StartMoiveAction (or FindTutorialSelectedObject) waits for a registered
 * selected-object entry under the combined tutorial and action key. SettingTutorialSelectedObject
 * then moves that object under the overlay's parent and layer and swaps its click handlers for
 * TutorialEvent; Auto entries have their handlers fired directly instead. On a click,
 * TutorialEventCoroutine puts the object back, runs the saved handlers and then RestoreEvent
 * reinstalls them. The original parent, position, layer and handler list are held in fields
 * between set-up and restore, so SetTutorialPosition and SetEventDelegate must run before
 * ReverseTutorialSelectedObject and RestoreEvent. Update enforces the search time limit and logs
 * UI gate state five seconds after a Screen-type focus begins.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("MovieAction/MovieAction_TUTORIAL_FOCUS_UI")]
public class MovieAction_TUTORIAL_FOCUS_UI : MovieAction_Base
{
    Coroutine                           m_Coroutine = null;
    /// <summary>
    /// Parent of the selected object before SetTutorialPosition moved it under the overlay.
    /// ReverseTutorialSelectedObject reattaches the object to it and toggles this parent's active
    /// state.
    /// </summary>
    Transform                           m_OriParentTransform = null;
    /// <summary>
    /// World position read after reparenting but before the camera remap, so it is still the
    /// object's original spot. ReverseTutorialSelectedObject writes it back.
    /// </summary>
    Vector3                             m_OriPosition = Vector3.zero; //cache
    /// <summary>
    /// Layer of the selected object's root, captured in SetTutorialPosition. On restore it is
    /// applied to the root and to all children that GetComponentsInChildren returns. It starts at
    /// -1 until a capture happens.
    /// </summary>
    int                                 m_OriLayer = -1;
    /// <summary>
    /// Entry taken from the UITutorialManager dictionary by InitTutorialSelectedObject. Set-up,
    /// click handling, restore and OnClick all act on it.
    /// </summary>
    MovieAction_TUTORIAL_SELECTED_OBJECT         m_MovieAction_TUTORIAL_SELECTED_OBJECT;//cache

    /// <summary>
    /// Passed to the overlay handler's LoadData and SetTouchFingerPos, and handed to its SaveData
    /// by SaveTutorialFocusSaveData.
    /// </summary>
    [Header("[Tutorial SaveData]")]
    public TutorialFocusSaveData        m_TutorialFocusSaveData = new TutorialFocusSaveData();

    /// <summary>
    /// The two keys below are joined with StringUtils.Append to form the lookup key into
    /// DicUITutorialSelectObject. IsPrevCondition also receives them as a pair.
    /// </summary>
    [Header("[Tutorial Key]")]
    public string                       m_TutorialKey = string.Empty;
    public string                       m_MovieActionKey = string.Empty;

    /// <summary>
    /// Text keys handed to the overlay handler's LoadData together with the save data.
    /// </summary>
    [Header("[Tutorial Context]")]
    public string                       m_TutorialTitleKey = string.Empty;
    public string                       m_TutorialDescKey = string.Empty;

    [Header("[Set End UITutorialState] - 이 액션이 끝난뒤 UI튜토리얼의 상태를 설정해주고 싶으면 설정")]
    public bool                         m_IsSetEndUITutorialState = false;
    /// <summary>
    /// Read only when m_IsSetEndUITutorialState is true. TutorialEventCoroutine then passes it to
    /// SavePlayingTutorial after the original handlers have run.
    /// </summary>
    public eUITutorialState             m_eUITutorialState = eUITutorialState.MAX;

    [Header("[Tutorial Fade Out] - 이벤트 앞에 fade Out기능 추가 ")]
    public bool                         m_IsFadeOut = false;
    /// <summary>
    /// Fade length handed to FadeOutCoroutine in TutorialEventCoroutine, with a start value of 0.
    /// The fade finishes before the object is restored and the handlers run.
    /// </summary>
    public float                        m_FadeDuration = 0.05f;

    [Header("[Tutorial Battle TouchFinger TweenPosion] - 배틀튜토용 손가락 Tween")]
    public bool                         m_IsTouchFingerTween = false;
    /// <summary>
    /// In finger-tween mode this holds the movie's m_CurrentMovieActionScene from the start of the
    /// action. TouchFingerTween waits until the movie's index differs from this value.
    /// </summary>
    public int                          m_PreMovieActionScene = 0;

    public bool                         m_IsObjectScaleOne = false;

    /// <summary>
    /// Cleared when a search begins and set when it ends, including the early exits that have no
    /// overlay handler. The timed-out path in FindTutorialSelectedObject returns without setting
    /// it.
    /// </summary>
    bool m_bFindSelectObjectEnd = false;

    float m_fElapsedTime = 0.0f;
    /// <summary>
    /// Search time limit in seconds, built up from Time.smoothDeltaTime. At 60 fps each frame adds
    /// about 0.0167, so the limit is passed after roughly 420 frames.
    /// </summary>
    float m_fLimitTime = 7.0f;

    /// <summary>
    /// True while _FindSelectObject is polling. Update adds time while it is set and clears it on
    /// timeout, and clearing it is what ends the polling loop.
    /// </summary>
    bool bForceNext = false;

    /// <summary>
    /// Tutorial key that has no search time limit. For this key, both Update and
    /// FindTutorialSelectedObject keep waiting past m_fLimitTime.
    /// </summary>
    const string strWaitTeamButton = "STAGE_NEXT_BUTTON_2";

    // 이유는 모르겠으나 화면을 클릭하면 무조건 테이블튜토가 사라짐 -> 강제 복구 에어리어 추가 
    bool bCheckScreenSkipCondition = false;
    /// <summary>
    /// Set at the end of StartMoiveAction for Screen-type entries. Update adds unscaled time to
    /// this counter until it reaches 5 seconds, and EndMovieAction resets both fields.
    /// </summary>
    float m_ScreenCheckElpased_Time = 0.0f;

    /// <summary>
    /// Handlers taken off the target component by SetEventDelegate. TutorialEventCoroutine executes
    /// them and RestoreEvent puts them back. The list is cleared on each SetEventDelegate call, so
    /// it holds one target's handlers at a time.
    /// </summary>
    List<EventDelegate>                 m_OriEventDelegate = new List<EventDelegate>();

    /// <summary>
    /// Holds the last instance whose StartMoiveAction got through the search and set-up.
    /// </summary>
    public static MovieAction_TUTORIAL_FOCUS_UI current = null;

    /// <summary>
    /// Polls DicUITutorialSelectObject once per frame for the combined key. It takes an entry whose
    /// m_IsFindEvent is false or whose FORCE_EXIT is true; a matching entry with neither flag is
    /// passed over and checked again next frame. The loop has no timer of its own: when Update
    /// clears bForceNext, it exits after its next yield, and the selected object is left as it was.
    /// </summary>
    IEnumerator _FindSelectObject()
    {
        string key = StringUtils.Append(m_TutorialKey, m_MovieActionKey);

        // 어떻게든 타겟을 찾을때까지 계속 헌팅
        m_fElapsedTime = 0.0f;
        // Set after the elapsed time is reset, so Update counts this search from zero.
        bForceNext = true;
        while (bForceNext)
        {
            foreach (var dic in BaseManager<UITutorialManager>.Instance.DicUITutorialSelectObject)
            {
                if (dic.Key.Equals(key))
                {
                    if (dic.Value.m_IsFindEvent == false)
                    {
                        InitTutorialSelectedObject(dic.Value);
                        bForceNext = false;
                        break;
                    }
                    if (dic.Value.FORCE_EXIT == true)
                    {
                        InitTutorialSelectedObject(dic.Value);
                        bForceNext = false;
                        break;
                    }
                }
            }
            // The break inside foreach leaves only the foreach, so this check is what stops the
            // outer loop.
            if (bForceNext == false)
                break;
            yield return null;
        }
    }

    /// <summary>
    /// Runs the base action first, then checks IsPrevCondition. If that fails, it calls
    /// OnGateKeeper, skips the UI tutorial and stops without showing the overlay. Otherwise it
    /// loads the overlay, finds and prepares the target, reopens the screen-block gate and records
    /// this instance as current.
    /// </summary>
    public override IEnumerator StartMoiveAction()
    {
        Debug.ForceLogError("######### 1 Tutorial_Focus Start ");
        yield return StartCoroutine(base.StartMoiveAction());

        if (m_IsTouchFingerTween == true)
        {
            // The scene index is taken before anything below can advance the movie, because
            // TouchFingerTween compares against it.
            m_PreMovieActionScene = m_CurMovie.m_CurrentMovieActionScene;
        }

        if (BaseManager<UITutorialManager>.Instance.IsPrevCondition(m_TutorialKey, m_MovieActionKey) == false)
        {
            OnGateKeeper();

            if (BaseManager<UITutorialManager>.Instance.m_UI_TutorialMovie_EventHandler != null)
            {
                BaseManager<UITutorialManager>.Instance.m_UI_TutorialMovie_EventHandler.Skip_UITutorial();
            }
            yield break;
        }

        m_bFindSelectObjectEnd = false;

        // Every overlay step below goes through this handler, so without it the action only marks
        // the search done and returns.
        if (m_CurMovie.m_MovieAction_TUTORIAL_FOCUS_UI_EventHandler == null)
        {
            m_bFindSelectObjectEnd = true;
            yield break;
        }

        Debug.ForceLogError("######### 2 Tutorial_FindSelectedObject Start ");
        Debug.ForceLogError("######### 2_1 Tutorial_FindSelectedObject Object Key : " + m_TutorialKey + m_MovieActionKey);
        
        // The screen-block gate is closed for the search and set-up, and opened again near the end
        // of this method.
        UIGateKeeper.Close("UI_TUTORIAL_SCREEN_BLOCK");

        // Activates the overlay and applies the save data before the search, so the overlay is
        // visible while the search waits.
        LoadTutorialFocusSaveData();

        // Finger-tween mode skips the object search: the tween coroutine is left running on
        // Coroutiner and the action ends at once.
        if (m_IsTouchFingerTween == true)
        {
            Coroutiner.StartCoroutine(TouchFingerTween(), "TouchFingerTween");
            EndMovieAction();
            m_bFindSelectObjectEnd = true;
        }
        else
        {
            // If Update's timeout ends the search first, the selected object can still be null.
            // The set-up block is then skipped, but the gate is still reopened below.
            yield return StartCoroutine(_FindSelectObject());
            
            if (m_MovieAction_TUTORIAL_SELECTED_OBJECT != null)
            {
                // A target under a tween is moved only after END_TWEEN turns true, so
                // SetTutorialPosition reads its position after the tween stops.
                if (m_MovieAction_TUTORIAL_SELECTED_OBJECT.m_bHasTweenInParent == true)
                {
                    Debug.ForceLogError("######### 3 Tutorial_FindSelectedObject -has Tween ");
                    while (m_MovieAction_TUTORIAL_SELECTED_OBJECT.END_TWEEN == false)
                    {
                        yield return new WaitForEndOfFrame();
                    }
                }

                // The ignore collider stays disabled while the focus is shown; TutorialEvent
                // enables it again after the click.
                if (m_MovieAction_TUTORIAL_SELECTED_OBJECT != null && m_MovieAction_TUTORIAL_SELECTED_OBJECT.m_IgnoreCollider != null)
                {
                    m_MovieAction_TUTORIAL_SELECTED_OBJECT.m_IgnoreCollider.enabled = false;
                }
                Debug.ForceLogError("######### SettingstartTutorialSelectedObject");
                SettingTutorialSelectedObject();
                Debug.ForceLogError("######### SettingendTutorialSelectedObject");
                // The finger position is applied one frame-end after the object has been
                // reparented and remapped.
                yield return new WaitForEndOfFrame();
                Debug.ForceLogError("######### SetstartTouchFingerPos");
                m_CurMovie.m_MovieAction_TUTORIAL_FOCUS_UI_EventHandler.SetTouchFingerPos(m_MovieAction_TUTORIAL_SELECTED_OBJECT, m_TutorialFocusSaveData);
                Debug.ForceLogError("######### SetTouchFingerPos");
                yield return new WaitForEndOfFrame();
            }
        }
        Debug.ForceLogError("######### 4 Tutorial_FindSelectedObject end ");
        
        UIGateKeeper.Open("UI_TUTORIAL_SCREEN_BLOCK"); 
        m_bFindSelectObjectEnd = true;
        current = this;
        Debug.ForceLogError("######### 5 waitforendofFrame ");
        // Calls the base class's OnGateKeeper once set-up is done; the failed-precondition branch
        // above calls it too.
        OnGateKeeper();
        Debug.ForceLogError("######### 6 OngateKeeper ");

        // 화면 클릭시 우연찮게 튜토리얼이 사라지는 현상의 원인 파악이 안되 강제 설정
        if (m_MovieAction_TUTORIAL_SELECTED_OBJECT != null && m_MovieAction_TUTORIAL_SELECTED_OBJECT.m_eType== MovieAction_TUTORIAL_SELECTED_OBJECT.eType.Screen)
        {
            // Starts the Screen-type watchdog in Update. After 5 unscaled seconds it logs the gate
            // and panel state.
            if (m_CurMovie != null &&
                    m_CurMovie.m_MovieAction_TUTORIAL_FOCUS_UI_EventHandler != null &&
                    m_CurMovie.m_MovieAction_TUTORIAL_FOCUS_UI_EventHandler.m_ScreenTouchObject != null)
            {

                UIPanel _uiPanel = m_CurMovie.m_MovieAction_TUTORIAL_FOCUS_UI_EventHandler.m_ScreenTouchObject.GetComponent<UIPanel>();
                if (_uiPanel != null)
                {
                    Debug.ForceLogError("=========== StartFocusMovie.PanelAlpha : " + _uiPanel.alpha);
                }
    
                Debug.ForceLogError("=========== StartFocusMovie.ScreenActive : " + m_CurMovie.m_MovieAction_TUTORIAL_FOCUS_UI_EventHandler.m_ScreenTouchObject.activeSelf.ToString());
                bCheckScreenSkipCondition = true;
                m_ScreenCheckElpased_Time = 0.0f;
            }
        }
    }

    /// <summary>
    /// Clears the Screen watchdog before the base end, so a step ended by a tap is no longer
    /// checked.
    /// </summary>
    public override void EndMovieAction()
    {
        bCheckScreenSkipCondition = false;
        m_ScreenCheckElpased_Time = 0.0f;
        base.EndMovieAction();
    }

    /// <summary>
    /// Polls each frame until the movie's scene index moves off the value captured at start, then
    /// hides the overlay handler. Because the action ends right after this starts, hiding depends
    /// on the movie advancing to another scene.
    /// </summary>
    IEnumerator TouchFingerTween()
    {
        //Movie 강제 진행.
        while (m_PreMovieActionScene == m_CurMovie.m_CurrentMovieActionScene)
        {
            yield return null;
        }
        if (m_CurMovie.m_MovieAction_TUTORIAL_FOCUS_UI_EventHandler != null)
        {
            m_CurMovie.m_MovieAction_TUTORIAL_FOCUS_UI_EventHandler.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Only resets the done flag, so anything waiting on m_bFindSelectObjectEnd sees the search as
    /// pending.
    /// </summary>
    public void PlayTutorialFocusUI()
    {
        m_bFindSelectObjectEnd = false;
    }

    /// <summary>
    /// Follows the same flow as the search part of StartMoiveAction, with three differences. It
    /// waits one frame after closing the screen-block gate, looks the key up directly and times out
    /// inside its own loop. It does not check IsPrevCondition or set current.
    /// </summary>
    public IEnumerator FindTutorialSelectedObject()
    {
        yield return new WaitForEndOfFrame();

        if (m_CurMovie.m_MovieAction_TUTORIAL_FOCUS_UI_EventHandler == null)
        {
            m_bFindSelectObjectEnd = true;
            yield break;
        }

        Debug.ForceLogError("######### 2 Tutorial_FindSelectedObject Start ");
        Debug.ForceLogError("######### 2_1 Tutorial_FindSelectedObject Object Key : " + m_TutorialKey + m_MovieActionKey);

            UIGateKeeper.Close("UI_TUTORIAL_SCREEN_BLOCK");
            yield return null;
            LoadTutorialFocusSaveData();

            if (m_IsTouchFingerTween == true)
            {
                Coroutiner.StartCoroutine(TouchFingerTween(), "TouchFingerTween");
                EndMovieAction();
                m_bFindSelectObjectEnd = true;
            }
            else
            {
                string key = StringUtils.Append(m_TutorialKey, m_MovieActionKey);
                m_fElapsedTime = 0.0f;
                // The loop ends either by a break after InitTutorialSelectedObject has stored an
                // entry, or by the timeout return below.
                while (m_MovieAction_TUTORIAL_SELECTED_OBJECT == null)
                {
                    if (BaseManager<UITutorialManager>.Instance.DicUITutorialSelectObject.ContainsKey(key) == true)
                    {
                        if (BaseManager<UITutorialManager>.Instance.DicUITutorialSelectObject[key].m_IsFindEvent == false)
                        {
                            InitTutorialSelectedObject(BaseManager<UITutorialManager>.Instance.DicUITutorialSelectObject[key]);
                            yield return new WaitForEndOfFrame();
                            break;
                        }

                        if (BaseManager<UITutorialManager>.Instance.DicUITutorialSelectObject[key].FORCE_EXIT == true)
                        {
                            InitTutorialSelectedObject(BaseManager<UITutorialManager>.Instance.DicUITutorialSelectObject[key]);
                            yield return new WaitForEndOfFrame();
                            break;
                        }
                    }

                    // With m_fLimitTime at 7 and about 0.033 seconds per frame at 30 fps, the
                    // limit is passed after roughly 210 frames. The tutorial is then skipped,
                    // OnGateKeeper runs and the gate reopens, and the method returns without
                    // marking the search done.
                    m_fElapsedTime += Time.smoothDeltaTime;
                    if (m_fElapsedTime > m_fLimitTime && m_TutorialKey.Equals(strWaitTeamButton) == false)
                    {
                        if (BaseManager<UITutorialManager>.Instance.m_UI_TutorialMovie_EventHandler != null)
                        {
                            BaseManager<UITutorialManager>.Instance.m_UI_TutorialMovie_EventHandler.Skip_UITutorial();
                        }
                        OnGateKeeper();
                        UIGateKeeper.Open("UI_TUTORIAL_SCREEN_BLOCK");
                        yield break;
                    }

                    yield return null;

                }

                // Waits for the parent tween to finish before the position is captured, yielding
                // one frame at a time.
                if (m_MovieAction_TUTORIAL_SELECTED_OBJECT.m_bHasTweenInParent == true)
                {
                    Debug.ForceLogError("######### 3 Tutorial_FindSelectedObject -has Tween ");
                    while (m_MovieAction_TUTORIAL_SELECTED_OBJECT.END_TWEEN == false)
                    {
                        yield return null;
                    }
                }

                if (m_MovieAction_TUTORIAL_SELECTED_OBJECT != null && m_MovieAction_TUTORIAL_SELECTED_OBJECT.m_IgnoreCollider != null)
                {
                    m_MovieAction_TUTORIAL_SELECTED_OBJECT.m_IgnoreCollider.enabled = false;
                }

                SettingTutorialSelectedObject();

                m_CurMovie.m_MovieAction_TUTORIAL_FOCUS_UI_EventHandler.SetTouchFingerPos(m_MovieAction_TUTORIAL_SELECTED_OBJECT, m_TutorialFocusSaveData);

                yield return new WaitForEndOfFrame();
            }
        Debug.ForceLogError("######### 4 Tutorial_FindSelectedObject end ");
        UIGateKeeper.Open("UI_TUTORIAL_SCREEN_BLOCK"); 
        m_bFindSelectObjectEnd = true;
    }

    //검색 키, 키 셋팅된 키, 키 셋팅 이벤트 체크
    bool IsFindTutorialSelectedObject(MovieAction_TUTORIAL_SELECTED_OBJECT movieAction_TUTORIAL_SELECTED_OBJECT)
    {
        if (m_TutorialKey.Equals(movieAction_TUTORIAL_SELECTED_OBJECT.m_TutorialKey) &&
            m_MovieActionKey.Equals(movieAction_TUTORIAL_SELECTED_OBJECT.m_MovieActionKey) && movieAction_TUTORIAL_SELECTED_OBJECT.m_IsFindEvent == false)
        {
            if (movieAction_TUTORIAL_SELECTED_OBJECT.gameObject.activeSelf == true)
            {
                return true;
            }
            if (movieAction_TUTORIAL_SELECTED_OBJECT.FORCE_EXIT == true)
            {
                return true;
            }
        }

        return false;
    }

    //MovieAction_TUTORIAL_SELECTED_OBJECT 초기 셋팅
    void InitTutorialSelectedObject(MovieAction_TUTORIAL_SELECTED_OBJECT movieAction_TUTORIAL_SELECTED_OBJECT)
    {
        // Stores the entry and runs the initialiser for its type. Screen entries also register
        // SetReverseTutorialSelectedObject with the handler's SetScreen. Other enum values are
        // stored with no initialisation.
        m_MovieAction_TUTORIAL_SELECTED_OBJECT = movieAction_TUTORIAL_SELECTED_OBJECT;
        switch (m_MovieAction_TUTORIAL_SELECTED_OBJECT.m_eType)
        {
            case MovieAction_TUTORIAL_SELECTED_OBJECT.eType.Event:
                m_MovieAction_TUTORIAL_SELECTED_OBJECT.Init();
                break;

            // For Screen entries the registered callback ends the step when the screen is tapped,
            // because no handler on a component is swapped for them.
            case MovieAction_TUTORIAL_SELECTED_OBJECT.eType.Screen:
                m_MovieAction_TUTORIAL_SELECTED_OBJECT.InitScreen();
                m_CurMovie.m_MovieAction_TUTORIAL_FOCUS_UI_EventHandler.SetScreen(SetReverseTutorialSelectedObject);
                break;

            case MovieAction_TUTORIAL_SELECTED_OBJECT.eType.Auto:
                m_MovieAction_TUTORIAL_SELECTED_OBJECT.InitEvent();
                break;
        }
    }

    //MovieAction_TUTORIAL_SELECTED_OBJECT 최종 셋팅
    void SettingTutorialSelectedObject()
    {
        // Event entries are reparented and get their handlers intercepted; Screen entries are only
        // reparented; Auto entries fire their handlers and end the action at once.
        switch (m_MovieAction_TUTORIAL_SELECTED_OBJECT.m_eType)
        {
            case MovieAction_TUTORIAL_SELECTED_OBJECT.eType.Event:
                SetTutorialPosition(m_MovieAction_TUTORIAL_SELECTED_OBJECT);
                SetEventDelegate(m_MovieAction_TUTORIAL_SELECTED_OBJECT);
                UIGateKeeper.Open("UI_TUTORIAL_EVENT_LOCK");
                break;

            case MovieAction_TUTORIAL_SELECTED_OBJECT.eType.Screen:
                SetTutorialPosition(m_MovieAction_TUTORIAL_SELECTED_OBJECT);
                UIGateKeeper.Open("UI_TUTORIAL_EVENT_LOCK");
                break;
            case MovieAction_TUTORIAL_SELECTED_OBJECT.eType.Auto:
                ExcuteAutoEvent(m_MovieAction_TUTORIAL_SELECTED_OBJECT);
                break;
        }

        // Runs after the switch whatever the type, so UI_TUTORIAL_EVENT_LOCK is opened for Auto
        // entries as well.
        SetIgnoreEvent(false);
    }

    /// <summary>
    /// focusUI에 wnd_table_안에 선택된 오브젝트 붙어서 따라오게 함
    /// </summary>
    /// <param name="movieAction_TUTORIAL_SELECTED_OBJECT"></param>
    public void SetTutorialPosition(MovieAction_TUTORIAL_SELECTED_OBJECT movieAction_TUTORIAL_SELECTED_OBJECT)
    {
		// If any needed reference is missing, it logs which one and returns without changes,
		// leaving the saved parent, position and layer fields as they were.
		if (movieAction_TUTORIAL_SELECTED_OBJECT == null || movieAction_TUTORIAL_SELECTED_OBJECT.m_SelectedObject == null || m_CurMovie == null || m_CurMovie.m_MovieAction_TUTORIAL_FOCUS_UI_EventHandler == null || m_CurMovie.m_MovieAction_TUTORIAL_FOCUS_UI_EventHandler.m_ObjectrParent == null)
        {
			if (movieAction_TUTORIAL_SELECTED_OBJECT == null)
                Debug.ForceLogError("!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!SetTutorialPosition -> movieAction_TUTORIAL_SELECTED_OBJECT null");
            if (movieAction_TUTORIAL_SELECTED_OBJECT != null && movieAction_TUTORIAL_SELECTED_OBJECT.m_SelectedObject == null)
                Debug.ForceLogError("!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!SetTutorialPosition -> movieAction_TUTORIAL_SELECTED_OBJECT.m_SelectedObject null");
            if (m_CurMovie == null)
                Debug.ForceLogError("!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!SetTutorialPosition -> m_CurMovie null");
            if (m_CurMovie != null && m_CurMovie.m_MovieAction_TUTORIAL_FOCUS_UI_EventHandler == null)
                Debug.ForceLogError("!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!SetTutorialPosition -> m_CurMovie.m_MovieAction_TUTORIAL_FOCUS_UI_EventHandler  null");
            if (m_CurMovie != null && m_CurMovie.m_MovieAction_TUTORIAL_FOCUS_UI_EventHandler != null && m_CurMovie.m_MovieAction_TUTORIAL_FOCUS_UI_EventHandler.m_ObjectrParent == null)
                Debug.ForceLogError("!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!SetTutorialPosition -> m_CurMovie.m_MovieAction_TUTORIAL_FOCUS_UI_EventHandler.m_ObjectrParent  null");
            return;
        }

		Debug.ForceLogError("=====================SetTutorialPosition=======================");

        // Only the root's layer is kept. On restore every child gets this value, so a child that
        // had a different layer comes back with the root's layer.
        m_OriLayer = movieAction_TUTORIAL_SELECTED_OBJECT.m_SelectedObject.layer;
        Debug.ForceLogError("m_OriLayer : "+ m_OriLayer);

        // This overload skips inactive children, which keep their layer; the root is set
        // separately below.
        Transform[] temp = movieAction_TUTORIAL_SELECTED_OBJECT.m_SelectedObject.gameObject.GetComponentsInChildren<Transform>();
        if (temp != null)
        {
            Debug.ForceLogError("temp lenght " + temp.Length);
            for (int i = 0; i < temp.Length; i++)
            {
                if (temp[i] == null)
                    continue;
                Debug.ForceLogError("layer : " + i+" : " + temp[i].gameObject.layer);
                temp[i].gameObject.layer = m_CurMovie.m_MovieAction_TUTORIAL_FOCUS_UI_EventHandler.m_ObjectrParent.gameObject.layer;
            }
        }
        movieAction_TUTORIAL_SELECTED_OBJECT.m_SelectedObject.layer = m_CurMovie.m_MovieAction_TUTORIAL_FOCUS_UI_EventHandler.m_ObjectrParent.gameObject.layer;
        Debug.ForceLogError("SetLayer : " + m_CurMovie.m_MovieAction_TUTORIAL_FOCUS_UI_EventHandler.m_ObjectrParent.gameObject.layer);

        // Assigning transform.parent keeps the world position, so the position read next is the
        // object's original world position.
        m_OriParentTransform = movieAction_TUTORIAL_SELECTED_OBJECT.m_SelectedObject.transform.parent;
        movieAction_TUTORIAL_SELECTED_OBJECT.m_SelectedObject.transform.parent = m_CurMovie.m_MovieAction_TUTORIAL_FOCUS_UI_EventHandler.m_ObjectrParent;
        m_OriPosition = movieAction_TUTORIAL_SELECTED_OBJECT.m_SelectedObject.transform.position;

        // World to viewport in the object's own camera, then viewport to world in the tutorial
        // camera, keeps the object at the same screen spot. For example, a point at viewport (0.5,
        // 0.5, d) lands at the tutorial camera's centre, d units in front of it.
        if (movieAction_TUTORIAL_SELECTED_OBJECT.m_SelectedObjectCamera != null)
        {
            if (m_CurMovie.m_MovieAction_TUTORIAL_FOCUS_UI_EventHandler.m_TutorialCamera != null)
                movieAction_TUTORIAL_SELECTED_OBJECT.m_SelectedObject.transform.position = m_CurMovie.m_MovieAction_TUTORIAL_FOCUS_UI_EventHandler.m_TutorialCamera.ViewportToWorldPoint(movieAction_TUTORIAL_SELECTED_OBJECT.m_SelectedObjectCamera.WorldToViewportPoint(m_OriPosition));
        }
        else
        {
            Debug.ForceLogError("=====================movieAction_TUTORIAL_SELECTED_OBJECT.m_SelectedObjectCameran =======================");
        }

        // Switching the overlay parent off and on again re-runs OnDisable and OnEnable on it and
        // its children after the new child has been added.
        m_CurMovie.m_MovieAction_TUTORIAL_FOCUS_UI_EventHandler.m_ObjectrParent.gameObject.SetActive(false);
        m_CurMovie.m_MovieAction_TUTORIAL_FOCUS_UI_EventHandler.m_ObjectrParent.gameObject.SetActive(true);
    }

    //원래의 이벤트 리스트에 튜토리얼 이벤트를 추가
    public void SetEventDelegate(MovieAction_TUTORIAL_SELECTED_OBJECT movieAction_TUTORIAL_SELECTED_OBJECT)
    {
        // With a null entry it returns before clearing, so m_OriEventDelegate keeps the previous
        // target's handlers.
        if (movieAction_TUTORIAL_SELECTED_OBJECT == null)
        {
            return;
        }

        if (m_OriEventDelegate == null)
        {
            m_OriEventDelegate = new List<EventDelegate>();
        }

        // Cleared so that handlers from an earlier target are neither replayed nor restored onto
        // this one. If the chosen component is null, nothing is intercepted and the list stays
        // empty.
        m_OriEventDelegate.Clear();

        switch (movieAction_TUTORIAL_SELECTED_OBJECT.m_eEvent)
        {
            case MovieAction_TUTORIAL_SELECTED_OBJECT.eEvent.Button:
                if (movieAction_TUTORIAL_SELECTED_OBJECT.m_Button != null)
                {
                    for (int i = 0; i < movieAction_TUTORIAL_SELECTED_OBJECT.m_Button.onClick.Count; i++)
                    {
                        m_OriEventDelegate.Add(movieAction_TUTORIAL_SELECTED_OBJECT.m_Button.onClick[i]);
                    }
                    // After this the component holds only TutorialEvent, so a click reaches this
                    // class first. The saved entries are the same EventDelegate objects that were
                    // on the component.
                    movieAction_TUTORIAL_SELECTED_OBJECT.m_Button.onClick.Clear();
                    movieAction_TUTORIAL_SELECTED_OBJECT.m_Button.onClick.Add(new EventDelegate(TutorialEvent));
                }
                break;
            case MovieAction_TUTORIAL_SELECTED_OBJECT.eEvent.Toggle:
                if (movieAction_TUTORIAL_SELECTED_OBJECT.m_Toggle != null)
                {
                    for (int i = 0; i < movieAction_TUTORIAL_SELECTED_OBJECT.m_Toggle.onChange.Count; i++)
                    {
                        m_OriEventDelegate.Add(movieAction_TUTORIAL_SELECTED_OBJECT.m_Toggle.onChange[i]);
                    }
                    movieAction_TUTORIAL_SELECTED_OBJECT.m_Toggle.onChange.Clear();
                    movieAction_TUTORIAL_SELECTED_OBJECT.m_Toggle.onChange.Add(new EventDelegate(TutorialEvent));
                }
                break;
            case MovieAction_TUTORIAL_SELECTED_OBJECT.eEvent.EventTrigger:
                if (movieAction_TUTORIAL_SELECTED_OBJECT.m_EventTrigger != null)
                {
                    for (int i = 0; i < movieAction_TUTORIAL_SELECTED_OBJECT.m_EventTrigger.onClick.Count; i++)
                    {
                        m_OriEventDelegate.Add(movieAction_TUTORIAL_SELECTED_OBJECT.m_EventTrigger.onClick[i]);
                    }
                    movieAction_TUTORIAL_SELECTED_OBJECT.m_EventTrigger.onClick.Clear();
                    movieAction_TUTORIAL_SELECTED_OBJECT.m_EventTrigger.onClick.Add(new EventDelegate(TutorialEvent));
                }
                break;
        }
    }

    /// <summary>
    /// Closes the event lock against further input, enables the ignore collider again, and runs the
    /// rest as a coroutine on Coroutiner.
    /// </summary>
    public void TutorialEvent()
    {
        SetIgnoreEvent(true);
        if (m_MovieAction_TUTORIAL_SELECTED_OBJECT != null && m_MovieAction_TUTORIAL_SELECTED_OBJECT.m_IgnoreCollider != null)
        {
            m_MovieAction_TUTORIAL_SELECTED_OBJECT.m_IgnoreCollider.enabled = true;
        }
        Coroutiner.StartCoroutine(TutorialEventCoroutine());
    }

    IEnumerator TutorialEventCoroutine()
    {
        // The optional fade completes before the object is moved back.
        if (m_IsFadeOut == true)
            yield return BaseManager<FadeManager>.Instance.FadeOutCoroutine(0.0f, m_FadeDuration, eFadeType.SPRITE_CHENCHEN);

        MovieAction_TUTORIAL_SELECTED_OBJECT tempTutorialSelectedObject = m_MovieAction_TUTORIAL_SELECTED_OBJECT;
        // The object goes back to its own parent, layer and position, and the action ends, before
        // the original handlers run.
        SetReverseTutorialSelectedObject();

        // The originals run while the component still holds only TutorialEvent; they are put back
        // one frame later by RestoreEvent.
        for (int i = 0; i < m_OriEventDelegate.Count; i++)
        {
            m_OriEventDelegate[i].Execute();
        }

        if (m_IsSetEndUITutorialState)
            SaveSelectedState();
        
        // Waits one frame before reinstalling the handlers.
        yield return null;
        RestoreEvent();
    }

    public void RestoreEvent()
    {
        // With no selected object there is nothing to restore, so only the event lock is opened.
        if (m_MovieAction_TUTORIAL_SELECTED_OBJECT == null)
        {
            UIGateKeeper.Open("UI_TUTORIAL_EVENT_LOCK");
            return;
        }
        // Empties the component's list and adds the saved handlers back in their original order.
        switch (m_MovieAction_TUTORIAL_SELECTED_OBJECT.m_eEvent)
        {
            case MovieAction_TUTORIAL_SELECTED_OBJECT.eEvent.Button:
                if (m_MovieAction_TUTORIAL_SELECTED_OBJECT.m_Button != null)
                {
                    m_MovieAction_TUTORIAL_SELECTED_OBJECT.m_Button.onClick.Clear();
                    for (int i = 0; i < m_OriEventDelegate.Count; i++)
                    {
                        m_MovieAction_TUTORIAL_SELECTED_OBJECT.m_Button.onClick.Add(m_OriEventDelegate[i]);
                    }
                }
                break;
            case MovieAction_TUTORIAL_SELECTED_OBJECT.eEvent.Toggle:
                m_MovieAction_TUTORIAL_SELECTED_OBJECT.m_Toggle.onChange.Clear();
                for (int i = 0; i < m_OriEventDelegate.Count; i++)
                {
                    m_MovieAction_TUTORIAL_SELECTED_OBJECT.m_Toggle.onChange.Add(m_OriEventDelegate[i]);
                }
                break;
            case MovieAction_TUTORIAL_SELECTED_OBJECT.eEvent.EventTrigger:
                m_MovieAction_TUTORIAL_SELECTED_OBJECT.m_EventTrigger.onClick.Clear();
                for (int i = 0; i < m_OriEventDelegate.Count; i++)
                {
                    m_MovieAction_TUTORIAL_SELECTED_OBJECT.m_EventTrigger.onClick.Add(m_OriEventDelegate[i]);
                }
                break;
        }
    }

    /// <summary>
    /// Also callable from the inspector context menu. It restores the object and ends the action,
    /// in that order.
    /// </summary>
    [ContextMenu("End Tutorial")]
    public void SetReverseTutorialSelectedObject()
    {
        ReverseTutorialSelectedObject();
        EndMovieAction();
    }
    
    //원래의 데이타로 되돌림
    public void ReverseTutorialSelectedObject()
	{
        // Restore runs only when an entry was selected; the overlay handler is hidden in either
        // case.
        if (m_MovieAction_TUTORIAL_SELECTED_OBJECT != null)
        {
            if( m_MovieAction_TUTORIAL_SELECTED_OBJECT.m_SelectedObject != null)
            {
                // The parent is restored before the position, since assigning a parent keeps the
                // world position. Setting m_OriPosition afterwards puts the object back exactly.
                m_MovieAction_TUTORIAL_SELECTED_OBJECT.m_SelectedObject.transform.parent = m_OriParentTransform;
                // The sibling index comes from the entry's m_ChildIndex and is not captured by
                // this class.
                m_MovieAction_TUTORIAL_SELECTED_OBJECT.m_SelectedObject.transform.SetSiblingIndex(m_MovieAction_TUTORIAL_SELECTED_OBJECT.m_ChildIndex);
                m_MovieAction_TUTORIAL_SELECTED_OBJECT.m_SelectedObject.transform.position = m_OriPosition;
                // 20180420 scale 조정
                if (m_IsObjectScaleOne == true)
                    m_MovieAction_TUTORIAL_SELECTED_OBJECT.m_SelectedObject.transform.localScale = Vector3.one;

                // Applies m_OriLayer to the root and to the children this overload returns;
                // inactive children keep the overlay layer.
                Transform[] temp = m_MovieAction_TUTORIAL_SELECTED_OBJECT.m_SelectedObject.gameObject.GetComponentsInChildren<Transform>();
                if (temp != null)
                {
                    Debug.ForceLogError("temp lenght " + temp.Length);
                    for (int i = 0; i < temp.Length; i++)
                    {
                        if (temp[i] == null)
                            continue;
                        Debug.ForceLogError("set layer origin: " + i + " : " + temp[i].gameObject.layer);
                        temp[i].gameObject.layer = m_OriLayer;
                    }
                }
				m_MovieAction_TUTORIAL_SELECTED_OBJECT.m_SelectedObject.layer = m_OriLayer;
            }
            m_OriParentTransform.gameObject.SetActive(false);
            m_OriParentTransform.gameObject.SetActive(true);
        }
        // Hiding the handler removes the overlay whether or not an object was restored.
        if (m_CurMovie.m_MovieAction_TUTORIAL_FOCUS_UI_EventHandler != null)
        {
            m_CurMovie.m_MovieAction_TUTORIAL_FOCUS_UI_EventHandler.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Hands m_TutorialFocusSaveData to the overlay handler's SaveData when both the movie and
    /// handler exist.
    /// </summary>
    public void SaveTutorialFocusSaveData()
    {
        if (m_CurMovie != null && m_CurMovie.m_MovieAction_TUTORIAL_FOCUS_UI_EventHandler != null)
        {
            m_CurMovie.m_MovieAction_TUTORIAL_FOCUS_UI_EventHandler.SaveData(m_TutorialFocusSaveData);
        }
    }
    public void LoadTutorialFocusSaveData()
    {
        if (m_CurMovie.m_MovieAction_TUTORIAL_FOCUS_UI_EventHandler == null)
        {
            Debug.ForceLogError("m_CurMovie.m_MovieAction_TUTORIAL_FOCUS_UI_EventHandler null");
            return;
        }
        // The handler is activated before LoadData, so the data goes onto an active overlay.
        m_CurMovie.m_MovieAction_TUTORIAL_FOCUS_UI_EventHandler.gameObject.SetActive(true);
        m_CurMovie.m_MovieAction_TUTORIAL_FOCUS_UI_EventHandler.LoadData(m_TutorialFocusSaveData, m_TutorialTitleKey, m_TutorialDescKey);
    }

    /// <summary>
    /// Only Screen entries end the step here; other types wait for their intercepted handler or
    /// have already run as Auto.
    /// </summary>
    public void OnClick()
    {
        //화면 터치에 대한 예외처리
        if (m_MovieAction_TUTORIAL_SELECTED_OBJECT == null)
            return;
        if (m_MovieAction_TUTORIAL_SELECTED_OBJECT.m_eType == MovieAction_TUTORIAL_SELECTED_OBJECT.eType.Screen)
        {
            SetReverseTutorialSelectedObject();
        }
    }

    /// <summary>
    /// Stores the chosen end state through UITutorialManager.
    /// </summary>
    void SaveSelectedState()
    {
        BaseManager<UITutorialManager>.Instance.SavePlayingTutorial(m_eUITutorialState);
    }

    /// <summary>
    /// Buttons and event triggers run each handler in list order, while a toggle has its value
    /// flipped. Afterwards the overlay handler is hidden and the action ends. Auto entries are not
    /// reparented, so nothing is restored for them.
    /// </summary>
    public void ExcuteAutoEvent(MovieAction_TUTORIAL_SELECTED_OBJECT movieAction_TUTORIAL_SELECTED_OBJECT)
    {
        switch (movieAction_TUTORIAL_SELECTED_OBJECT.m_eEvent)
        {
            case MovieAction_TUTORIAL_SELECTED_OBJECT.eEvent.Button:
                if (movieAction_TUTORIAL_SELECTED_OBJECT.m_Button != null)
                {
                    for (int i = 0; i < movieAction_TUTORIAL_SELECTED_OBJECT.m_Button.onClick.Count; i++)
                    {
                        movieAction_TUTORIAL_SELECTED_OBJECT.m_Button.onClick[i].Execute();
                    }
                }
                break;
            case MovieAction_TUTORIAL_SELECTED_OBJECT.eEvent.Toggle:
                if (movieAction_TUTORIAL_SELECTED_OBJECT.m_Toggle != null)
                {
                    movieAction_TUTORIAL_SELECTED_OBJECT.m_Toggle.value = !movieAction_TUTORIAL_SELECTED_OBJECT.m_Toggle.value;
                }
                break;
            case MovieAction_TUTORIAL_SELECTED_OBJECT.eEvent.EventTrigger:
                if (movieAction_TUTORIAL_SELECTED_OBJECT.m_EventTrigger != null)
                {
                    for (int i = 0; i < movieAction_TUTORIAL_SELECTED_OBJECT.m_EventTrigger.onClick.Count; i++)
                    {
                        movieAction_TUTORIAL_SELECTED_OBJECT.m_EventTrigger.onClick[i].Execute();
                    }
                }
                break;
        }
        if (m_CurMovie.m_MovieAction_TUTORIAL_FOCUS_UI_EventHandler != null)
        {
            m_CurMovie.m_MovieAction_TUTORIAL_FOCUS_UI_EventHandler.gameObject.SetActive(false);
        }
        EndMovieAction();
    }

    /// <summary>
    /// Passing true closes UI_TUTORIAL_EVENT_LOCK, and passing false opens it.
    /// </summary>
    void SetIgnoreEvent(bool isIgnore)
    {
        if (isIgnore)
        {
            UIGateKeeper.Close("UI_TUTORIAL_EVENT_LOCK");
        }
        else
        {
            UIGateKeeper.Open("UI_TUTORIAL_EVENT_LOCK");
        }
    }

    bool bCheckScreenCondition()
	{
		if (m_CurMovie != null  &&
			m_CurMovie.m_MovieAction_TUTORIAL_FOCUS_UI_EventHandler != null && 
			m_CurMovie.m_MovieAction_TUTORIAL_FOCUS_UI_EventHandler.m_ScreenTouchObject != null)
		{
		}

        return false;
	}

	/// <summary>
	/// Runs two timers. The first ends _FindSelectObject once the time limit passes. The second
	/// checks a Screen-type focus after 5 seconds and only logs state.
	/// </summary>
	void Update()
	{
        if (bForceNext == true)
        { 
			m_fElapsedTime += Time.smoothDeltaTime;
			// Once the limit is passed, any key except strWaitTeamButton skips the UI tutorial and
			// reopens the screen-block gate. Clearing bForceNext stops the polling loop.
			if (m_fElapsedTime > m_fLimitTime && m_TutorialKey.Equals(strWaitTeamButton) == false)
			{
				if (BaseManager<UITutorialManager>.Instance.m_UI_TutorialMovie_EventHandler != null)
				{
					BaseManager<UITutorialManager>.Instance.m_UI_TutorialMovie_EventHandler.Skip_UITutorial();
				}
				Debug.ForceLogError("force exit!");
				OnGateKeeper();
				UIGateKeeper.Open("UI_TUTORIAL_SCREEN_BLOCK");
				bForceNext = false;
			}
        }

        if (bCheckScreenSkipCondition == true)
        {
            // Counted in unscaled time, so a changed Time.timeScale does not delay the 5-second
            // check.
            m_ScreenCheckElpased_Time += Time.unscaledDeltaTime;
            // 5초에 걸친 액션이 종료되었으면
            if (m_ScreenCheckElpased_Time >= 5.0f)
            {
                Debug.ForceLogError("!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!! Screen Set After 5Seconds");
                // If any gate is still closed, the closers are logged; otherwise the focus panel's
                // alpha and active state are logged.
                if (UIGateKeeper.IsClosed == true)
                {
                    if (UIGateKeeper.LIST_CLOSER != null)
                    {
                        Debug.ForceLogError("!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!! OpenGate Count : " + UIGateKeeper.LIST_CLOSER.Count);
                        for (int i = 0; i < UIGateKeeper.LIST_CLOSER.Count; ++i)
                        {
                            if (UIGateKeeper.LIST_CLOSER[i] == null)
                                continue;
                            Debug.ForceLogError("!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!! OpenGate Name : " + UIGateKeeper.LIST_CLOSER[i].ToString());
                        }
                    }
                    Debug.ForceLogError("!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!! Force Skip");
                }
                else
                {
                    Debug.ForceLogError("!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!! All UIGate Open");
                    if (m_CurMovie != null &&
                    m_CurMovie.m_MovieAction_TUTORIAL_FOCUS_UI_EventHandler != null &&
                    m_CurMovie.m_MovieAction_TUTORIAL_FOCUS_UI_EventHandler.m_ScreenTouchObject != null)
                    {

                        UIPanel _uiPanel = m_CurMovie.m_MovieAction_TUTORIAL_FOCUS_UI_EventHandler.m_ScreenTouchObject.GetComponent<UIPanel>();
                        if (_uiPanel != null)
                        {
                            Debug.ForceLogError("=========== After 5Seconds FocusUI PanelAlpha : " + _uiPanel.alpha);
                        }

                        Debug.ForceLogError("=========== StartFocusMovie.ScreenActive : " + m_CurMovie.m_MovieAction_TUTORIAL_FOCUS_UI_EventHandler.m_ScreenTouchObject.activeSelf.ToString());
                    }
                }
                // The check fires once per StartMoiveAction; both fields are reset so it does not
                // repeat.
                bCheckScreenSkipCondition = false;
                m_ScreenCheckElpased_Time = 0.0f;
            }
        }

    }
}
