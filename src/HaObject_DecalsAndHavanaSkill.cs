/*
 * Runs one character's part in a "havana" skill cut-in, along with the decals, state visuals and
 * teardown around it. StartHavanaSkill checks options, AI control mode and stage settings, then
 * fills listcharacter from HaObjectManager. It then calls an entry of m_HavanaViewFunc chosen by
 * the skill's view type, and the view methods shown freeze and hide the other characters.
 * EndHavanaSkill walks the same list to melt and re-show them, and restores camera, skybox and
 * time counting. Summon circle and trap range decals are laid, followed, faded and removed through
 * coroutines that share _FadeDecal and _RemoveDecal, while PrepareToBeStored tears the object down
 * for reuse.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

using SimpleJSON;


public partial class HaObject : BaseObject
{
    /// <summary>
    /// Signature of the anger calculators chained through SetCalcAngerFunc and AddCalcAngerFunc;
    /// each gets the attacker, the damage and how the hit was judged.
    /// </summary>
    public delegate void Calc_AngerFactor( BaseObject Attacker, int _damage, eAttackDamageTypeCheck damageResult );

    //--------------------------------------------------
    public void ForceChangeHavanaState( eHavanaObjectState state, float fLifeTime = -1f )
    {
        // The new state and lifetime are stored first, so the apply test further down reads the
        // new state rather than the old one.
        m_HavanaState = state;
        m_havanaStateLifeTime = fLifeTime;

        // Leaving to NONE or entering PARALYSIS puts the animator back to the AI's current status,
        // or to status 0 when the object has no AI.
        if ( eHavanaObjectState.E_HAVANA_STATE_NONE == state ||
             eHavanaObjectState.E_HAVANA_STATE_PARALYSIS == state )
        {
            int iState = 0;
            
            if ( null != AI )
                iState = ( int )AI.CurrentStatus;
            
            _ChangeAniState( CharacterAnimator, iState );
        }

        // The object's own effect set is used when assigned; the SkillManager set is the fallback.
        var charStatEffect = STATE_EFFECT;
        if ( null == STATE_EFFECT )
        {
            charStatEffect = SkillManager.Instance.STATE_EFFECT;
        }

        // Overlays from the previous state are restored before anything new is applied, so a new
        // state replaces the old material and effects rather than adding to them.
        if ( null != m_stateMaterial )
        {
            SkillManager.Instance.STATE_SETTING.Restore( SelfObject, m_stateMaterial );
            m_stateMaterial = null;
        }

        if ( null != m_listStateEffectObject )
        {
            charStatEffect.Restore( this, m_listStateEffectObject );
            m_listStateEffectObject = null;
        }

        // New overlays are applied only for a real state with an explicit lifetime. With the
        // default lifetime of -1, ForceChangeHavanaState(PARALYSIS) resets the animation and
        // clears old overlays but applies none.
        if ( eHavanaObjectState.E_HAVANA_STATE_NONE != m_HavanaState && -1f != m_havanaStateLifeTime )
        {
            m_stateMaterial = SkillManager.Instance.STATE_SETTING.Apply( SelfObject, ( int )state );
            m_listStateEffectObject = charStatEffect.Apply( this, ( int )state );

            // Shaders are reallocated only when a material or an effect list was actually applied.
            if ( m_stateMaterial != null || m_listStateEffectObject != null )
                HavanaGlobal.ReAllocShader( SelfObject );
        }
    }

    //--------------------------------------------------
    public void SetCalcAngerFunc( Calc_AngerFactor func )
    {
        // Only the first calculator is stored; a later call while one exists is ignored, so extra
        // calculators must go through AddCalcAngerFunc.
        if ( null == m_CalcAngerFuntion )
        {
            m_CalcAngerFuntion = func;
        }
    }

    //--------------------------------------------------
    public void AddCalcAngerFunc( Calc_AngerFactor func )
    {
        // Adding works only after SetCalcAngerFunc has stored a first calculator; an Add before
        // that is dropped, so the order Set then Add matters.
        if ( null != m_CalcAngerFuntion )
        {
            m_CalcAngerFuntion += func;
        }
    }

    //--------------------------------------------------
    public void NoRenderOthers()
    {
        HaObjectManager.Instance.RenderDisable_AllBut( this );
    }

    //--------------------------------------------------
    public void YesRenderOthers()
    {
        HaObjectManager.Instance.RenderEnable_AllBut( this );
    }

    //--------------------------------------------------
    IEnumerator RemoveCharacterCircle()
    {
        if ( null == m_TargetingObject )
        {
            yield break;
        }

        // Renderers are gathered once at the start; any destroyed during the fade show up as null
        // and are skipped below.
        Renderer[] renderers = m_TargetingObject.GetComponentsInChildren<Renderer>();

        Color color = Color.white;
        float tempTime = 0;
        float changeTime = 0.5f;

        // Both tempTime and the alpha move by deltaTime / 0.5 each frame, so alpha falls from 1 to
        // 0 within 0.5 s and the loop ends once tempTime passes 2.5, about 1.25 s after the start.
        while ( tempTime < changeTime + 2.0f )
        {
            tempTime += Time.deltaTime / changeTime;

            int nTinitColorID = HavanaGlobal.GetShaderPropertyID( "_TintColor" );

            color.a -= Time.deltaTime / changeTime;
            // One shared property block carries the new tint to every renderer of the targeting
            // decal.
            m_CirclePropertyBlock.SetColor( nTinitColorID, color );
            foreach (Renderer render in renderers)
            {
                if ( null == render )
                {
                    continue;
                }

                render.SetPropertyBlock( m_CirclePropertyBlock );
            }

            // Yielding 0 resumes the loop on the next frame.
            yield return 0;
        }
    }

    //-------------------------------------------------------
    public void ShowTargetingDecal()
    {
        // Show and Close only toggle the active flag; both do nothing until _CreateTargetingObject
        // has made the decal.
        if ( null != m_TargetingObject )
        {
            m_TargetingObject.SetActive( true );	
        }
    }

    public void CloseTargetingDecal()
    {
        if ( null != m_TargetingObject )
        {
            m_TargetingObject.SetActive( false );	
        }
    }

    //-------------------------------------------------------
    void _DestroyDecal()
    {
        // DestroyImmediate removes the decal within this call, while Destroy would wait until the
        // end of the frame.
        DestroyImmediate( m_TargetingObject );	
    }

    #region Summon circle and dynamic trap decals
    /// <summary>Decal prefab of the circle laid under the character when it is enabled; empty for none.</summary>
    [SerializeField]
    protected string m_SummonCircleDecalName = string.Empty;
    /// <summary>
    /// Width handed to the circle decal; _CreateDecal lays nothing when the size it receives is 0
    /// or less.
    /// </summary>
    [SerializeField]
    protected float m_SummonCircleDecalSize = 0f;
    /// <summary>Height of the circle above the character's feet.</summary>
    [SerializeField]
    protected float m_SummonCircleDecalOffset = 0.05f;
    /// <summary>Seconds the circle stays before it fades; 0 keeps it until the character is disabled.</summary>
    [SerializeField]
    protected float m_SummonCircleDecalLifetime = 0f;

    /// <summary>The character is a trap that lays its range decal when enabled.</summary>
    [SerializeField]
    protected bool m_bDynamicTrap = false;
    [SerializeField]
    protected string DynamicRangeSkillRenderDecalName = string.Empty;
    [SerializeField]
    protected float m_DynamicTrapSize = 1f;
    /// <summary>
    /// Height added to the character's position every frame by RangeSkillActiveProcess.
    /// </summary>
    [SerializeField]
    protected float m_DynamicTrapDecalOffset = 0.05f;
    /// <summary>Seconds the trap's range decal stays before it fades; 0 keeps it until the character is disabled.</summary>
    [SerializeField]
    protected float m_DynamicTrapDecalLifetime = 0f;

    /// <summary>Fade time of a summon circle removed with its character.</summary>
    const float SUMMON_CIRCLE_REMOVE_FADE_TIME = 0.5f;

    /// <summary>
    /// The laid summon circle; _CreateDecal fills it and _RemoveDecal clears it when that same
    /// decal is removed.
    /// </summary>
    public CharacterDecal SUMMON_CIRCLE_DECAL { get; set; }

    /// <summary>
    /// The trap's range decal; RangeSkillActiveProcess keeps it under the character and
    /// _RemoveDecal clears it.
    /// </summary>
    protected CharacterDecal dynamicRangeSkillRenderDecal = null;

    /// <summary>
    /// Lays the summon circle (fSize wide, fOffset above the feet) unless one is already laid or
    /// the character has none.
    /// </summary>
    void _CreateDecal(float fSize, float fOffset, CharacterDecal currentDecal)
    {
        // When the caller passes the current circle, a second call lays nothing. The prefab name
        // always comes from m_SummonCircleDecalName, and the result always lands in
        // SUMMON_CIRCLE_DECAL.
        if (currentDecal != null || fSize <= 0f || OBJECT_DATA == null)
            return;

        Vector3 position = OBJECT_DATA.SelfTransform.position;
        position.y += fOffset;

        // Laid with zero rotation at the raised feet position; the decal manager hands out the
        // instance and takes it back in _RemoveDecal.
        SUMMON_CIRCLE_DECAL = BaseManager<CharacterDecalManager>.Instance.SummonCircle.AddDecal(m_SummonCircleDecalName, position, Vector3.zero, fSize);
    }

    /// <summary>Waits fLifeTime seconds (0: for ever), then fades the decal out over fFadeTime seconds and removes it.</summary>
    IEnumerator CoroutineDestroySummonCircle(CharacterDecal decal, float fLifeTime, float fFadeTime)
    {
        // A lifetime of 0 or less ends here and leaves the circle in place for other code to
        // remove.
        if (fLifeTime <= 0f)
            yield break;

        yield return new WaitForSeconds(fLifeTime);

        // StartCoroutine runs the fade as its own coroutine, and this one waits for it to finish
        // before removing the decal.
        yield return StartCoroutine(_FadeDecal(decal, fFadeTime));
        _RemoveDecal(decal);
    }

    /// <summary>Fades the trap's range decal out over fTime seconds; the decal stays laid.</summary>
    IEnumerator CoroutineRangeSkillDecalFadeOut(CharacterDecal decal, float fTime)
    {
        // The decal stays laid at zero alpha; only the _RemoveAfter variants hand it back to the
        // manager.
        yield return StartCoroutine(_FadeDecal(decal, fTime));
    }

    /// <summary>Fades the trap's range decal out over fTime seconds, then removes it.</summary>
    IEnumerator CoroutineRangeSkillDecalFadeOut_RemoveAfter(CharacterDecal decal, float fTime)
    {
        // Yielding the enumerator directly makes Unity run it as a nested coroutine, so removal
        // waits until the fade is done.
        yield return _FadeDecal(decal, fTime);
        _RemoveDecal(decal);
    }

    IEnumerator CoroutineSummonDecalFadeOut_RemoveAfter(CharacterDecal decal)
    {
        // Same fade-then-remove as the range decal, using the fixed
        // SUMMON_CIRCLE_REMOVE_FADE_TIME.
        yield return _FadeDecal(decal, SUMMON_CIRCLE_REMOVE_FADE_TIME);
        _RemoveDecal(decal);
    }

    /// <summary>Keeps the armed trap's range decal under the character while both are there.</summary>
    IEnumerator RangeSkillActiveProcess()
    {
        // Ends by itself once the decal is removed, the object data is gone or the object is
        // deactivated.
        while (dynamicRangeSkillRenderDecal != null && OBJECT_DATA != null && m_bActive)
        {
            // The decal is moved to the feet plus m_DynamicTrapDecalOffset each frame, so it
            // follows a moving trap.
            Vector3 position = OBJECT_DATA.SelfTransform.position;
            position.y += m_DynamicTrapDecalOffset;
            dynamicRangeSkillRenderDecal.transform.position = position;

            yield return null;
        }
    }

    IEnumerator _FadeDecal(CharacterDecal decal, float fTime)
    {
        if (decal == null)
            yield break;

        // Fades from the decal's current alpha, not from 1.
        float fStartAlpha = decal.Alpha;
        float fElapsed = 0f;
        while (fElapsed < fTime)
        {
            // Checked every frame because the decal can be removed while the fade runs.
            if (decal == null)
                yield break;

            fElapsed += Time.deltaTime;
            // Linear fade: with a start alpha of 0.8 and fTime 0.5, the alpha is 0.4 after 0.25 s.
            // An fTime of 0 or less skips the loop entirely.
            decal.Alpha = Mathf.Lerp(fStartAlpha, 0f, fElapsed / fTime);
            yield return null;
        }

        // Forces alpha to 0, which is what makes a fade with fTime of 0 or less take effect at
        // once.
        if (decal != null)
            decal.Alpha = 0f;
    }

    void _RemoveDecal(CharacterDecal decal)
    {
        if (decal == null)
            return;

        // Owning references are cleared before the manager removes the decal, so later checks see
        // null and RangeSkillActiveProcess stops on its next frame.
        if (SUMMON_CIRCLE_DECAL == decal)
            SUMMON_CIRCLE_DECAL = null;
        if (dynamicRangeSkillRenderDecal == decal)
            dynamicRangeSkillRenderDecal = null;

        BaseManager<CharacterDecalManager>.Instance.RemoveDecal(decal);
    }
    #endregion

    [SerializeField]
    private HaObjectFeverGauge m_FeverGauge = new HaObjectFeverGauge();

    public HaObjectFeverGauge FeverGauge
    {
        get { return m_FeverGauge; }
    }

    //-------------------------------------------------------
    void _CreateTargetingObject()
    {
        // Each shadow object is instantiated only while the shadow option is off and only if its
        // prefab is set.
        if ( m_PrefabShadowObject_2 != null && !OptionManager.Instance.IsShadowEnable() )
        {
            UIManager.Instance.SetLoadingMessage( "Instantiate ShadowObject" );
            m_ShadowObject_2 = (GameObject)Instantiate( m_PrefabShadowObject_2 );
            if ( m_ShadowObject_2 != null )
            {
                HavanaGlobal.ReAllocShader( m_ShadowObject_2 );
                // SetParent with worldPositionStays false keeps the prefab's local position,
                // rotation and scale relative to this object.
                m_ShadowObject_2.transform.SetParent( this.SelfTransform, false );
            }
        }

        if ( m_PrefabShadowObject != null && !OptionManager.Instance.IsShadowEnable() )
        {
            UIManager.Instance.SetLoadingMessage( "Instantiate ShadowObject" );
            m_ShadowObject = (GameObject)Instantiate( m_PrefabShadowObject );
            if ( m_ShadowObject != null )
            {
                HavanaGlobal.ReAllocShader( m_ShadowObject );
                m_ShadowObject.transform.SetParent( this.SelfTransform, false );
            }
        }

        // The team picks the targeting prefab; any other team gets no targeting decal and
        // m_TargetingObject keeps what it held.
        if ( m_Team == eHavanaTeamType.E_TEAM_PLAYER )
        {
            if ( m_PrefabAllyTargeting != null )
            {
                UIManager.Instance.SetLoadingMessage( "Instantiate PrefabAllyTargeting" );
                m_TargetingObject = ( MonoBehaviour.Instantiate( m_PrefabAllyTargeting ) as GameObject );
                if ( m_TargetingObject != null )
                {
                    HavanaGlobal.ReAllocShader( m_TargetingObject );
                    m_TargetingObject.transform.SetParent( this.SelfTransform, false );
                }
            }
        }
        else if ( m_Team == eHavanaTeamType.E_TEAM_ENEMY_PLAYER )
        {
            if ( m_PrefabEnemyTargeting != null )
            {
                UIManager.Instance.SetLoadingMessage( "Instantiate EnemyTargeting" );
                m_TargetingObject = ( MonoBehaviour.Instantiate( m_PrefabEnemyTargeting ) as GameObject );
                if ( m_TargetingObject != null )
                {
                    HavanaGlobal.ReAllocShader( m_TargetingObject );
                    m_TargetingObject.transform.SetParent( this.SelfTransform, false );
                }
            }
        }
        else if ( m_Team == eHavanaTeamType.E_TEAM_MONSTER )
        {
            if ( m_PrefabMonsterTargeting != null )
            {
                UIManager.Instance.SetLoadingMessage( "Instantiate MonsterTargeting" );
                m_TargetingObject = ( MonoBehaviour.Instantiate( m_PrefabMonsterTargeting ) as GameObject );
                if ( m_TargetingObject != null )
                {
                    HavanaGlobal.ReAllocShader( m_TargetingObject );
                    m_TargetingObject.transform.SetParent( this.SelfTransform, false );
                    // Dividing by this object's local scale cancels the parent's scale: for a
                    // monster scaled 2 and a prefab scale of 1, the local scale becomes 0.5 and
                    // the decal keeps a world size of 1.
                    m_TargetingObject.transform.localScale = new Vector3( m_TargetingObject.transform.localScale.x / transform.localScale.x,
                                                                          m_TargetingObject.transform.localScale.y / transform.localScale.y,
                                                                          m_TargetingObject.transform.localScale.z / transform.localScale.z );
                }
            }
        }
    }
    public void SetCameraEffect( GameObject _EffectPrefab )
    {
        if ( null == _EffectPrefab )
        {
            return;
        }

        // The effect is spawned at the world origin with no rotation and no reference is kept, so
        // its lifetime is left to the pool or the effect itself.
        if ( BaseManager<EffectPoolManager>.Instance.POOL_ON )
        {
            BaseManager<EffectPoolManager>.Instance.GetEffect( _EffectPrefab, Vector3.zero, Quaternion.identity, false );
        }
        else
        {
            Instantiate( _EffectPrefab, Vector3.zero, Quaternion.identity );
        }
    }

    //---------------------------------------------------
    public void SetConditionBoard( int nState, float destroyTime, bool bResist = false )
    {
        // Each call adds two new boards and overwrites the references to the ones from the
        // previous call.
        m_ConditionTextBoard = BoardManager.Instance.AddBoard( OBJECT_DATA, eBoardType.E_BOARD_TYPE_CUSTOM_TEXT );
        m_ConditionIconBoard = BoardManager.Instance.AddBoard( OBJECT_DATA, eBoardType.E_BOARD_TYPE_CUSTOM_TEXT );

        GameObject goBoardPrefab = null;
        GameObject goIconPrefab = null;
        
        // A resist uses only the RESIST label prefab and leaves the icon prefab null, so the icon
        // board gets no data. Any failed lookup is forced back to null, so the matching board is
        // skipped.
        if (bResist) {
            if( !BoardManager.Instance.BOARD_DATA_SET.Get_State_Prefab( nState, eBoardCustomDataSetType.RESIST, out goBoardPrefab ) ) {
                goBoardPrefab = null;
            }
        } else {
            if( !BoardManager.Instance.BOARD_DATA_SET.Get_State_Prefab( nState, eBoardCustomDataSetType.LABEL, out goBoardPrefab ) ) {
                goBoardPrefab = null;
            }
            if( !BoardManager.Instance.BOARD_DATA_SET.Get_State_Prefab( nState, eBoardCustomDataSetType.ICON, out goIconPrefab ) ) {
                goIconPrefab = null;
            }
        }

        // One tempData is reused: the icon board gets its prefab plus destroyTime as its destroy
        // time, while the text board gets only its prefab.
        stGetCustomData tempData = new stGetCustomData();

        if ( m_ConditionTextBoard != null && goBoardPrefab != null )
        {
            tempData.Temp_Object1 = goBoardPrefab;
            m_ConditionTextBoard.SetData( eBoardDataType.E_BOARD_DATA_SET_CUSTOM_PREFAB_OBJECT, tempData );
        }

        if ( m_ConditionIconBoard != null && goIconPrefab != null )
        {
            tempData.Temp_Object1   = goIconPrefab;
            tempData.Temp_Float1    = destroyTime;
            m_ConditionIconBoard.SetData( eBoardDataType.E_BOARD_DATA_SET_CUSTOM_PREFAB_OBJECT, tempData );
            m_ConditionIconBoard.SetData( eBoardDataType.E_BOARD_DATA_SET_DESTROY_TIME, tempData );
        }
    }

	//--------------------------------------------------
    public void StartHavanaSkill()
    {
        // The guards up to the AI checks return before any camera, zoom or time change is made.
        if ( null == CameraController.Instance )
            return;

        if ( !OptionManager.Instance.HAVANA_EFFECT_ON )
            return;
                
        // AI 제어모드(ALL_DISABLE, ..SKILL_DISABLE)가 True 되었을 시 hanava 카메라 정지
        var aiControlMode = OBJECT_DATA.GetCustomData( eCustomDataType.E_CUSTOM_DATA_TYPE_AI_CONTROL_MODE, null, null, null );
        // The control mode is read as a nullable enum, so a missing or differently typed value
        // passes this check.
        if( (aiControlMode as eAIControlModeType?) == eAIControlModeType.E_AI_CONTROL_SKILL_DISABLE || (aiControlMode as eAIControlModeType?) == eAIControlModeType.E_AI_CONTROL_ALL_DISABLE )
            return;

        // Stage types whose setting turns the cam effect off skip the cut-in; without a stage
        // template this check is skipped.
        if ( BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate != null && 
             false == BaseManager<GameSetting>.Instance.GetHavanaCamEffectUse( 
                 BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate.STAGE_TYPE ) )
        {
            return;
        }

        // The skill comes from the selected-skill custom data and is only checked after the scene
        // has been prepared.
        SkillInstance havanaSkillInstance = GetCustomData( eCustomDataType.E_CUSTOM_DATA_TYPE_SELECT_SKILL ) as SkillInstance;

        if ( UIManager.Instance.GAME_GUI != null )
        {
            // A caster in the crowd AI state gets no cut-in.
            if ( AI != null && AI.CheckInvalidSelf(OBJECT_DATA) == eAiStateType.E_AI_STATE_TYPE_CROWD )
                return;

            if ( AI != null && AI.ControlMode == eAIControlModeType.E_AI_CONTROL_ALL_DISABLE )
            {
                // With all AI disabled the cut-in is cancelled and the main character's
                // m_bRunHavanaCameraSet flag is cleared.
                if ( CharacterManager.Instance.MainCharacter != null &&
                     BaseManager<CharacterManager>.Instance.MainCharacter.m_bRunHavanaCameraSet == true )
                    BaseManager<CharacterManager>.Instance.MainCharacter.m_bRunHavanaCameraSet = false;
                
                return;
            }
            
            // Zooms the orthographic camera with 0.2 and 0.4; EndHavanaSkill reverses it with 0.2
            // and 1.
            UIManager.Instance.GAME_GUI.OrthographicCameraSizeSet( 0.2f, 0.4f, true );
        }

        // 하바나에서는 ComboMvptime 증가 멈춤.
        if ( BaseManager<UserManager>.Instance.PlayStageInfo != null && 
             BaseManager<UserManager>.Instance.PlayStageInfo.m_bCountTime == true )
            BaseManager<UserManager>.Instance.PlayStageInfo.m_bCountTime = false;

        // The background turns black for the cut-in; EndHavanaSkill restores the game scene colour
        // and skybox.
        CameraController.Instance.GetCamera().backgroundColor = Color.black;
        listcharacter.Clear();
        // listcharacter is refreshed before the skill check, so EndHavanaSkill walks the
        // characters taken at this start.
        listcharacter = HaObjectManager.Instance.GetAllCharacterWithDie( false );

        // Returning here still leaves time counting stopped and the background black;
        // EndHavanaSkill restores both.
        if ( havanaSkillInstance == null || havanaSkillInstance.ClientDataSet == null )
            return;

        SkillClientDataSet clientDataSet = ( SkillClientDataSet )havanaSkillInstance.ClientDataSet;
        int viewType = clientDataSet.CAMERA_HAVANA_VIEW_TYPE;

        // The dummy list starts empty for each cut-in; HavanaDummyActive toggles whatever is added
        // to it later.
        listHavanaDummyActive.Clear();

        if ( null != m_TargetingObject )
            m_TargetingObject.SetActive( false );

        // The view type indexes m_HavanaViewFunc, whose entries have the HavanaViewTypeFunc
        // signature shared by the _ViewType methods below; a null entry leaves the scene unfrozen.
        if ( m_HavanaViewFunc[viewType] != null )
            m_HavanaViewFunc[viewType]( havanaSkillInstance );
    }

    public void EndHavanaSkill()
    {
        // 하바나에서 ComboMvptime 증가 멈춤이 해제됨
        if ( BaseManager<UserManager>.Instance.PlayStageInfo != null &&
             BaseManager<UserManager>.Instance.PlayStageInfo.m_bCountTime == false )
            BaseManager<UserManager>.Instance.PlayStageInfo.m_bCountTime = true;

        // Undo runs in a fixed order: time counting, camera animation, skybox and background, then
        // the targeting decal.
        CameraController.Instance.EndAnimationCamera();

        // 스카이 박스로 되돌리고...
        RenderSettings.skybox = UIManager.Instance.GameSceneSkyBoxMaterial;
        CameraController.Instance.GetCamera().backgroundColor = UIManager.Instance.EpCameraBackGroundColor;

        if ( null != m_TargetingObject )
            m_TargetingObject.SetActive( true );

        // The combo gets SKILL_START once the cut-in ends.
        Combo( eSkillComboType.SKILL_START );

        // 하바나 종료시 타겟이 게이지가 있다면 출력해준다.
        foreach ( BaseObject character in listcharacter )
        {
            // Entries whose Parent is not a HaObject are skipped.
            HaObject havanaCharacter = character.Parent as HaObject;

            if ( havanaCharacter == null )
                continue;

            // Boards come back for every character, the caster included, but only the others are
            // melted and rendered again. This mirrors the freeze done by the view methods.
            BoardManager.Instance.ShowBoard( havanaCharacter.OBJECT_DATA, true );

            if ( havanaCharacter.OBJECT_DATA == this.OBJECT_DATA )
                continue;

            HaObjectManager.Instance.Melt_HaObject( havanaCharacter );
            havanaCharacter.RenderEnableObject();
        }

        //-----------------------------------------------------
        if ( UIManager.Instance.GAME_GUI != null )
        {
            // 카메라 줌 아웃
            UIManager.Instance.GAME_GUI.OrthographicCameraSizeSet( 0.2f, 1f, false );
        }
    }

    private void _ViewTypeNone( SkillInstance _HavanaSkillInstance )
    {
        // Hides every board, the caster's too, then freezes and stops rendering every other
        // character.
        foreach ( BaseObject character in listcharacter )
        {
            HaObject havanaCharacter = character.Parent as HaObject;
            BoardManager.Instance.ShowBoard( havanaCharacter.OBJECT_DATA, false );

            if ( havanaCharacter.OBJECT_DATA == this.OBJECT_DATA )
                continue;

            HaObjectManager.Instance.Freeze_HaObject( havanaCharacter );
            havanaCharacter.RenderDisableObject();
        }
    }

    private void _ViewTypeOneTarget( SkillInstance _HavanaSkillInstance )
    {
        // HAVANA_TARGET_POSITON names a child transform of the caster; without it nothing is
        // frozen.
        Transform monsterTarget = GetChildByName( SelfTransform, HavanaGlobal.HAVANA_TARGET_POSITON );

        if ( null == monsterTarget )
            return;

        // In test mode the target is moved onto that point and the scene is left unfrozen.
        if ( StateManager.GameMode == eGameMode.E_GAME_MODE_TEST )
        {
            if ( null != m_Target )
                m_Target.SelfTransform.position = monsterTarget.position;
            return;
        }

        foreach ( BaseObject character in listcharacter )
        {
            HaObject havanaCharacter = character.Parent as HaObject;
            BoardManager.Instance.ShowBoard( havanaCharacter.OBJECT_DATA, false );

            if ( havanaCharacter.OBJECT_DATA == this.OBJECT_DATA )
                continue;

            HaObjectManager.Instance.Freeze_HaObject( havanaCharacter );
            havanaCharacter.RenderDisableObject();
        }
    }

    private void _ViewTypeAreaIn( SkillInstance _HavanaSkillInstance )
    {
        Transform monsterTarget = GetChildByName( SelfTransform, HavanaGlobal.HAVANA_TARGET_POSITON );

        if ( null == monsterTarget )
            return;

        // The target point is written into the skill's OriginalPosition before anything is frozen.
        _HavanaSkillInstance.OriginalPosition = monsterTarget.position;

        foreach( BaseObject character in listcharacter )
        {
            // Unlike the other view types, main-category characters on the caster's team keep
            // running, and the caster itself is frozen unless it is such a character.
            HaObject havanaCharacter = character.Parent as HaObject;
            BoardManager.Instance.ShowBoard( havanaCharacter.OBJECT_DATA, false );

            // 주인공은 빼고 다 꼴라.
            if ( havanaCharacter.OBJECT_DATA.CategoryType == eCharacterCategory.E_CHARACTER_CATEGORY_MAIN &&
                 havanaCharacter.TeamType == TeamType )
                continue;

            HaObjectManager.Instance.Freeze_HaObject( havanaCharacter );
            havanaCharacter.RenderDisableObject();
        }
    }

    public delegate void HavanaViewTypeFunc( SkillInstance _HavanaSkillInstance );

    //---------------------------------------------------------------------
    public void HavanaDummyActive( SWITCH_TYPE _switchType )
    {
        // Convert.ToBoolean maps 0 to false and any other value to true.
        bool bActive = Convert.ToBoolean( (int)_switchType );

        for ( int i = 0; i < listHavanaDummyActive.Count; ++i )
        {
            if ( null == listHavanaDummyActive[i] )
                continue;

            // Each entry is switched through its HaObject parent; null entries and other parents
            // are skipped.
            HaObject characterObject = listHavanaDummyActive[i].Parent as HaObject;

            if ( null != characterObject )
            {
                if ( bActive )
                    characterObject.RenderEnableObject();
                else
                    characterObject.RenderDisableObject();
            }
        }
    }

	//-----------------------------------------------
	public void Suicide()
	{
		// Death is requested through an AI event rather than handled here, so AI must be set.
		AI.ThrowEvent( eAI_ThrowEventType.E_THROW_SET_DIE_TYPE, null );
	}

	//-----------------------------------------------
	public void InitWBLinkMoveComponent()
    {
		// Each call adds another NavMeshMove component, and Parent is assigned before Init runs.
		m_Move = SelfObject.AddComponent<NavMeshMove>();
		m_Move.Parent = this;
        m_Move.Init();
    }

    //-----------------------------------------------
    private void _MakeInactivePocess()
    {
        // 기존 이펙트 모두 삭제.
        ClearAttachSkillPrefab();

        // Destroy takes effect at the end of the frame; the shadow fields keep their references.
        if ( m_ShadowObject != null )
        {
            Destroy( m_ShadowObject );
        }

        if ( m_ShadowObject_2 != null )
        {
            Destroy( m_ShadowObject_2 );
        }
    }

    //-----------------------------------------------
    private void _MakeDieProcess()
    {
        // Board, skill stat, condition, template and target data tied to OBJECT_DATA are cleared
        // only when object data exists.
        if ( OBJECT_DATA != null )
        {
            if ( BoardManager.Instance != null )
                BoardManager.Instance.ClearBoard( OBJECT_DATA );

            if ( SkillManager.Instance != null )
            {
                SkillManager.Instance.RemoveAllSkillStat( OBJECT_DATA );                                // 스킬스탯정보 삭제.
                SkillManager.Instance.RemoveAllConditionSkill( OBJECT_DATA );                           // 스킬의 상태정보 삭제
                SkillManager.Instance.RemoveAllTemplateSkill( OBJECT_DATA );                            // 스킬 템플릿 사용 삭제
                SkillManager.Instance.RemoveTargetInfo( OBJECT_DATA );                                  // 스킬타겟정보 삭제
            }
        }

        // 이펙트 정지 이벤트.
        if ( null != SelfTransform )
        {
            if ( null != BaseManager<EffectPoolManager>.Instance )
            {
                // Only child effects the pool recognises as its own are despawned back to it;
                // others are left as they are.
                DeadTime[] deadTimeObjects = SelfTransform.GetComponentsInChildren<DeadTime>();
                if ( null != deadTimeObjects )
                {
                    for ( int i=0; i<deadTimeObjects.Length; ++i )
                    {
                        if ( null == deadTimeObjects[i] )
                            continue;

                        if ( BaseManager<EffectPoolManager>.Instance.IsPoolData( deadTimeObjects[i].SelfTransform ) == true )
                            BaseManager<EffectPoolManager>.Instance.DespawnData( deadTimeObjects[i].SelfTransform );
                    }

                }
            }
            
        }

        stGetCustomData tempData = new stGetCustomData();
        // The CLEAR_AI event is sent with Temp_Bool1 set to false.
        tempData.Temp_Bool1 = false;
        ThrowObject( this, eThrowEventType.E_THROW_EVENT_TYPE_CLEAR_AI, tempData );

        // Only character-type objects are removed from the CharacterManager.
        if ( OBJECT_DATA != null && OBJECT_DATA.GetObjectType() == eObjectType.E_OBJECT_TYPE_CHARACTER )
        {
            BaseManager<CharacterManager>.Instance.RemoveCharacter( OBJECT_DATA, true, true );
        }

        // Each equipped item deletes its objects before the list is cleared; null entries are
        // skipped.
        foreach ( ItemClientInfo item in m_listEquipItem )
        {
            if ( item == null ) continue;
            item.DeleteObjectAll();
        }
        m_listEquipItem.Clear();

        m_dicDamageMaterialInfo.Clear();

        // Removed from HaObjectManager after all per-object data is cleared, with sounds last.
        if ( HaObjectManager.Instance != null )
            HaObjectManager.Instance.RemoveObject( this, false );

        // 이 게임 오브젝트가 생성할 수 있는 사운드를 모두 제거.
        DestroyOwnedSoundGroups();
    }

    public void PrepareToBeStored()
    {
        // Teardown runs in order: targeting decal, effects and shadows, then the full death
        // cleanup, then a scale and rotation reset so a stored object comes back neutral. Position
        // is not reset.
        if ( null != m_TargetingObject )
        {
            Destroy( m_TargetingObject );
        }

        _MakeInactivePocess();
        _MakeDieProcess();

		SelfTransform.localScale = Vector3.one;
		SelfTransform.localRotation = Quaternion.identity;
    }

    //------------------------------------------------------
    public enum eEquipWorkType
    {
        /// <summary>
        /// USE_ITEM is pinned to 0 and the rest count up in order, so inserting a member shifts
        /// every later value.
        /// </summary>
        USE_ITEM = 0,
        USE_LIST_ITEM,
        CLEAR_ITEM,
        PREVIEW_ITEM,
        DEFAULT_PART_SUBTYPE,
        REFRESH_DEFAULT_PARTS,
        UNEQUIP_ITEM_INSTANCE,
        UNEQUIP_ITEM_SUBTYPE,
        COSTUME_REFRESH_SUBTYPE,
    }

    /// <summary>
    /// Pairs an eEquipWorkType with the subtype, single item, item list and refresh flag it may
    /// need.
    /// </summary>
    protected struct stEquipWork
    {
        public eEquipWorkType m_workType;
        public eItemSubTypeData m_EquipType;
        public ItemInstanceInfo m_ItemInfo;
        public List<ItemInstanceInfo> m_listIteminfo;
        public bool m_bRefreshDefaultParts;
    }

    protected struct stDamageMateriaData
    {
        /// <summary>
        /// Pairs a renderer with its own MaterialPropertyBlock.
        /// </summary>
        public Renderer m_Render;
        public MaterialPropertyBlock m_PropertyBlock;
    }

    protected struct stHitColorAnimationData
    {
        public float m_fTime;
        public float m_fHitTime;
        public float m_fIntensity;
        public int m_Property;
        public int m_SkillUseType;
    }

    public struct stShakingData
    {
        public float fDuration;
        public float fMagnitude;
        public float fSpeed;
    }

    protected struct stKnockBackData
    {
        public Vector3  dir;
        public float    fDistance;
        public float    fTime;
        public float    EndTime;
    }

    protected struct stMakeSkillEffectData
    {
        public GameObject   PrefabData;
        public AssetBundleLoadAssetOperation operation;
        public SkillInstance skillInstance;
        public Transform    BoneTransform;
        public bool         bWorld;
        public Vector3      offset;
        public Vector3      scale;
        public float        fslowtime;
        public float        fslowtimescale;
        public eSkillComboType comboType;
    }

    protected struct stMakeAnimationEffectData
    {
        public GameObject   PrefabData;
        public AssetBundleLoadAssetOperation operation;
        public Transform    targetTransform;
        public int          nState;
        public int          nAttach;
        public float        fDestroyTime;
    }

    /// <summary>
    /// Static, so one JSON array is shared by every HaObject.
    /// </summary>
    public static JSONArray m_listMultiIncreaseHP = new JSONArray();

    /// <summary>
    /// Because this is a struct, calling Init or the setters on a copy, such as a value read from a
    /// list, leaves the stored value unchanged.
    /// </summary>
    public struct stDamageInfoData
    {
        public int      nNomalHitCount;     // 일반 적중 횟수
        public int      nCriticalHitCount;  // 치명타 적중 횟수
        public long     lTotalDamage;       // 총 데미지량
        public int      nMinDamage;         // 최소 데미지량
        public int      nMaxDamage;         // 최대 데미지량

        public void Init()
        {
            nNomalHitCount      = 0;
            nCriticalHitCount   = 0;
            lTotalDamage        = 0;
            // -1 marks the minimum and maximum as not yet set.
            nMinDamage          = -1;
            nMaxDamage          = -1;
        }

        public void SetMinDamage( int nDamage )
        {
            // The first damage replaces the -1 marker and after that only smaller values win;
            // SetMinDamage with 50, then 30, then 70 leaves 30.
            if ( nMinDamage < 0 )
            {
                nMinDamage = nDamage;
            }
            else if ( nMinDamage > nDamage )
            {
                nMinDamage = nDamage;
            }
        }

        public void SetMaxDamage( int nDamage )
        {
            // Mirror of SetMinDamage: after 50, 30 and 70 the maximum is 70.
            if ( nMaxDamage < 0 )
            {
                nMaxDamage = nDamage;
            }
            else if ( nMaxDamage < nDamage )
            {
                nMaxDamage = nDamage;
            }
        }
    }

    // 리소스로드가 완료된 오브젝트 호출
    public class ArrayAttachInfo
    {
        public List<GameObject> attachList;
        public ItemClientInfo itemClientInfo;
        public eItemSubTypeData eItemSubType;

        public ArrayAttachInfo( List<GameObject> attachList, ItemClientInfo itemClientInfo, eItemSubTypeData itemSubType )
        {
            // The list is stored by reference, so later changes the caller makes to it show here.
            this.attachList     = attachList;
            this.itemClientInfo = itemClientInfo;
            this.eItemSubType   = itemSubType;
        }
    }

    // 리소스로드가 완료된 오브젝트 호출
    public class ArrayDefaultPartInfo
    {
        public List<GameObject> attachList;
        public DefaultPartInfo defaultPartInfo;

        public ArrayDefaultPartInfo( List<GameObject> attachList, DefaultPartInfo defaultPartInfo)
        {
            // The list and part info are stored as given, without copying.
            this.attachList = attachList;
            this.defaultPartInfo = defaultPartInfo;
        }
    }
}
