/*
 * Runs the in-battle heads-up display. The main character is looked up lazily, and the first time
 * it resolves with its whole formation loaded, `_InitStart` builds the stage-specific widgets: the
 * wave, difficulty or world-boss icon, the repeat-battle toggle, the Lanlefen skill button, the
 * fog and the buff icons. `Update` fades the social fog and refreshes the HP bar every frame. On a
 * 0.1-second throttle it also updates the stage clock, the master slots, the order manager, the
 * Lanlefen gauge and the smart-camera target that frames every character. Button handlers toggle
 * auto, speed, order, pause and camera settings and persist them through `OptionSave` or
 * `CryptedPlayerPref`. `Awake` registers this instance with `UIManager` and as the pause callback,
 * and `OnDestroy` undoes that registration.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// `SelfObject`, inherited from `CacheObject`, is the root searched for child components such as
/// the UI camera, the cheat handler, the `MainInfo` handlers, the game-start animation and the
/// tween target. Most state here stays empty until the `MAIN_CHARACTER` getter first succeeds and
/// runs `_InitStart`.
/// </summary>
public class GameGUI : CacheObject
{
    [SerializeField]
    UnityEngine.Camera m_GameStageUICamera;

    [SerializeField]
    private UI_InGame_Master[] m_arrMasterInfo;

    [SerializeField]
    private UI_GameGUI_CorpsInfo_EventHandler m_MainSkillInfo;

    [SerializeField]
    private UISprite m_hpBar;

    [SerializeField]
    private UILabel m_hpLabel;

    [SerializeField]
    private GameGUI_Order m_Order;
    public GameGUI_Order MASTER_ORDER { get { return m_Order; } }

    // 주인공 위치에 맞는 대기번호에 의거 배치 5.23
    UI_GameGUI_CorpsInfo_EventHandler[] corpsInfo;
    /// <summary>
    /// Filled once from the children on first access. `GetComponentsInChildren` without
    /// `includeInactive` skips handlers on inactive objects. Because even an empty array is
    /// non-null, the search is never repeated, so handlers added or activated later are not picked
    /// up.
    /// </summary>
    public UI_GameGUI_CorpsInfo_EventHandler[] CORPS_INFO
    {
        get
        {
            if (corpsInfo == null)
            {
                corpsInfo = this.gameObject.GetComponentsInChildren<UI_GameGUI_CorpsInfo_EventHandler>();
            }
            return corpsInfo;
        }
    }

    // 월드 보스 UI 남은시간
    [SerializeField]
    private GameObject m_TimeLabelObject;
    [SerializeField]
    private UILabel m_ElapsedTimeLabel;
    [SerializeField]
    private UISprite m_DifficultySprite;
    [SerializeField]
    private UILabel m_EpisoedName;

    [SerializeField]
    GameObject m_TopAnchorPos;
    [SerializeField]
    GameObject m_RightAnchorPos;
    [SerializeField]
    GameObject m_BottomAnchorPos;
    [SerializeField]
    GameObject m_TopRightAnchorPos;

    [SerializeField]
    StageWave_EventHandler[] m_arrStageWaveIcon;
    /// <summary>
    /// Set by `_SetWaveIcon` to the one wave icon whose `WAVE_COUNT` matches the stage.
    /// `AddWaveCount` advances it. It stays null when no icon matches, which makes wave mode a
    /// no-op.
    /// </summary>
    StageWave_EventHandler m_CurrentStageWaveIcon;
    [SerializeField]
    UI_WorldBoss_Wave_EventHandler m_UI_WorldBoss_Wave_EventHandler;

    // 1-1, 1-5 에서 쓰임
    eDifficultyIconType m_eDifficultyIconType = eDifficultyIconType.E_ICON_TYPE_WAVE;
    [SerializeField]
    GameObject m_DifficultyImagObj;
    [SerializeField]
    GameObject m_WaveIconObj;
    [SerializeField]
    GameObject m_WorldBossWave;
    [SerializeField]
    GameObject m_DifficultyLabelObj;

    [SerializeField]
    UILabel m_DifficultyLabel;


    // 자동	
    [SerializeField]
    bool m_bAlwaysAuto = false;
    /// <summary>
    /// Becomes true once the looping red `TweenColor` has been attached to the time label. Nothing
    /// in this class resets it, so the blink is set up at most once per instance.
    /// </summary>
    [NonSerialized]
    bool m_bRunTimeTineAnimation = false;

    //Lanlefen 스킬 정보  5.9
    LanlefenGage m_LanlefenSkillGage;
    [SerializeField]
    GameStage_UI_SkillButtonInfo m_LanlefenSkillbutton;
    [SerializeField]
    GameObject[] m_arrSkillBuffIcon;

    [SerializeField]
    UISprite m_LanlefenSkillSprite;

    [SerializeField]
    GameObject m_Habanaeffect;

    [SerializeField]
    UILabel m_Habanalabel;

    [SerializeField]
    GameObject m_LanlefenClickEffect;

    // 루인레가시 - 룬볼 : 루인레가시 게이지 충전 이펙트. 임시로 지정.
    [SerializeField]
    GameObject m_HavanaGageChargingEffect;
    /// <summary>
    /// The default curve rises from 0 to 1 over one second. `_InitStart` sets both of its wrap
    /// modes to Once, as it does for the fog curve.
    /// </summary>
    [SerializeField]
    AnimationCurve m_HavanaGageChargingEffectAcceleration = new AnimationCurve(new Keyframe(0.0f, 0.0f), new Keyframe(1.0f, 1.0f));

    // 소셜스킬 사용할 때, 제외
    [SerializeField]
    GameObject m_SkillButtonCancelPos;
    [SerializeField]
    GameObject m_SkillButtonGroupPos;

    [SerializeField]
    Transform m_SkillPos1;

    [SerializeField]
    Transform m_SkillPos2;
    // 소셜스킬 이펙트 관련

    // 소셜 스킬----------------소셜스킬
    [SerializeField]
    UI_InGame_SocialSkill_Chat_EventHandler m_SocialSkill_Owner_EventHandler;
    public UI_InGame_SocialSkill_Chat_EventHandler SOCIALSKILL_OWNER { get { return m_SocialSkill_Owner_EventHandler; } }
    [SerializeField]
    UI_InGame_SocialSkill_Chat_EventHandler m_SocialSkill_Target_EventHandler;
    public UI_InGame_SocialSkill_Chat_EventHandler SOCIALSKILL_TARGET { get { return m_SocialSkill_Target_EventHandler; } }
    [SerializeField]
    UI_SocialChat_TextObject_Eventhandler m_SocialChat_TextObject_EventHandler;
    public UI_SocialChat_TextObject_Eventhandler SOCIALSKILL_TEXT { get { return m_SocialChat_TextObject_EventHandler; } set { m_SocialChat_TextObject_EventHandler = value; } }

    //카메라 변수
    [SerializeField]
    SmartCameraController m_SmartCameraController;

    // 소셜스킬 소유자 Fog Texture
    [SerializeField]
    UITexture m_FogTexture;

    // GUI 카메라만 적용할 e포그
    [SerializeField]
    UIPanel m_FogPanel;

    // 포그 스프라이트 생존 시간
    [SerializeField]
    float m_fFogLifeTime = 0.35f;
    /// <summary>
    /// `UpdateSocialFog` samples this curve with the seconds since `ShowFogObject`. The fog hides
    /// once that time passes `m_fFogLifeTime` (0.35 by default), so normally only the start of the
    /// curve is ever shown.
    /// </summary>
    [SerializeField]
    AnimationCurve m_SocialFogAlpha = new AnimationCurve(new Keyframe(0.0f, 0.2f), new Keyframe(1.0f, 0.8f));

    // 포그 경과 시간
    float m_fFogElaspedTime = 0.0f;
    // 소셜스킬 사용중인가?
    bool m_bFogEnable = false;

    // 포그 추적할 타겟
    GameObject m_FogTarget;


    // 위자드용
    [SerializeField]
    UISprite m_WarpCooltimeSprite;

    // DM 기본 UI
    [SerializeField]
    UI_AutoSkill_EventHandler m_AutoUI;


    // 프리팹 캐싱

    [SerializeField]
    GameObject m_AutoEnabledButton;
    [SerializeField]
    GameObject m_AutoDisabledButton;

    [SerializeField]
    GameObject m_ActivationPopupPrefab;
    [SerializeField]
    GameObject m_LeftBottomAnchor;

    // 반복전투
    [SerializeField]
    GameObject m_RepeatBattleObject;
    [SerializeField]
    GameObject m_ActiveRepeatBattle;
    [SerializeField]
    GameObject m_DisableRepeatBattle;

    // 배속버튼 on/off
    [SerializeField]
    GameObject m_GameSpeed_Enabled_Button;

    [SerializeField]
    GameObject m_GameSpeed_Disabled_Button;

    // 오더버튼 on/off
    [SerializeField]
    GameObject m_Order_Enabled_Button;

    [SerializeField]
    GameObject m_Order_Disabled_Button;

    // 버튼 이펙트
    [SerializeField]
    List<GameObject> m_listButtonEffect;

    // 메인 캐릭터 스파인
    [SerializeField]
    GameObject m_MainSpinePos;

    [SerializeField]
    List<GameObject> m_listMainChartacterSpineObject;

    [SerializeField]
    List<TweenPosition> m_listUIPosition;

    [SerializeField]
    CharacterOrderManager m_CharacterManager;
    public CharacterOrderManager CHARACTER_ORDER_MANAGER { get { return m_CharacterManager; } }

    [Header("[Weekly World Boss")]
    [SerializeField]
    UI_WeeklyWorldBoss_SkillHelper m_WorldBoss_SkillHelper;

    // 오더 UI 달린 트윈 알파
    TweenAlpha m_TweenAlpha;

    /// <summary>
    /// Stays null unless `_SetHavanaSkill` finds an equipped stone skill whose ID is also in the
    /// main character's `LANLEFEN_SKILL` list. While it is null, the whole gauge block in `Update`
    /// is skipped.
    /// </summary>
    SkillInstance LanlefenSkill = null;

    /// <summary>
    /// Accumulates smoothed frame time for `Update`. Once it reaches 0.1 it is reset to zero and
    /// the slower refresh steps run.
    /// </summary>
    float m_fElapsedTime = 0.0f;

    // 맵 타입
    eStageTemplateTypeData m_StageTypeData = eStageTemplateTypeData.STAGE_TYPE_NORMAL;

    // 게임시작
    UI_GameStart_EventHandler m_gameStartAnimation;
    /// <summary>
    /// Found in `_InitStart`. While it compares non-null, `Update` draws the HP bar full. Unity's
    /// overloaded `==` also reports a destroyed component as null, so the real ratio is shown once
    /// that object is gone.
    /// </summary>
    public UI_GameStart_EventHandler GAME_START_ANIMATION { get { return m_gameStartAnimation; } }

    // 월드보스 킬
    SlowMotionTrigger Slowmotion;
    /// <summary>
    /// Looked up in `_InitStart` only when still null. `_OnSlowTrigger` arms it by setting `Call`
    /// and clearing `EventComplete`, and `_OffSlowTrigger` marks it complete.
    /// </summary>
    public SlowMotionTrigger GUI_SLOW_TRIGGER { get { return Slowmotion; } }
    Arena_Pause_Handler m_ArenaPauseHandler;
    /// <summary>
    /// Assigned from outside through the setter. `DestroyInGamePauseExitPopup` asks whichever pause
    /// handler is set to close its exit popup.
    /// </summary>
    public Arena_Pause_Handler ArenaPauseHandler { get { return m_ArenaPauseHandler; } set { m_ArenaPauseHandler = value; } }
    EmergenceRaid_Pause_Handler m_EmergenceRaidPauseHandler;
    public EmergenceRaid_Pause_Handler EmergemceRaidPauseHandler { get { return m_EmergenceRaidPauseHandler; } set { m_EmergenceRaidPauseHandler = value; } }

    // 자동 스킬 사용
    public bool ALWAYS_AUTO { get { return m_bAlwaysAuto; } }


    // UI Anchor 프리팹
    public GameObject Top_Anchor => m_TopAnchorPos;
    public GameObject Right_Anchor => m_RightAnchorPos;
    public GameObject Bottom_Anchor => m_BottomAnchorPos;
    public GameObject TopRightAnchorPos => m_TopRightAnchorPos;

    //보스 몬스터
    HaObject m_BossHaObject;
    public HaObject BOSS_HAOBJECT { get { return m_BossHaObject; } set { m_BossHaObject = value; } }
    GameObject m_SkillTargetRender;
    /// <summary>
    /// Loaded in `Awake` from the "Pf_TargetRender" resource through `DataLoader`, but only when no
    /// serialized value was already present.
    /// </summary>
    public GameObject SKILL_TARGET_RENDER { get { return m_SkillTargetRender; } }
    /// <summary>
    /// Set by `RefreshMainCharacterSpine` from the spawned spine object. Pause, death and
    /// destruction are all routed through it. `OnDestroy` destroys its object and clears the field.
    /// </summary>
    SpineAlpha m_SpineAlpha;

    /// <summary>
    /// Subtracted from the framing distance that `CheckCameraCenterPoint` computes. A positive
    /// value pulls the camera closer to the characters than the fitted distance.
    /// </summary>
    public float ADD_ZOOM_DISTANCE { get; set; }

    /// <summary>
    /// The serialized camera is used when set. Otherwise the first camera under `SelfObject` is
    /// cached on first read; `OnEnable` and the ortho-size coroutine repeat the same fallback.
    /// </summary>
    public UnityEngine.Camera GameStageUICamera
    {
        get
        {
            if (m_GameStageUICamera == null)
            {
                m_GameStageUICamera = SelfObject.GetComponentInChildren<UnityEngine.Camera>();
            }
            return m_GameStageUICamera;
        }
    }

    //치트 Eventhandler
    IngameCheat_EventHandler m_IngameCheat_Eventhandler;
    public IngameCheat_EventHandler InGameCheat { get { return m_IngameCheat_Eventhandler; } }
    void Awake()
    {
        // `OnClickPause` becomes the global pause callback for as long as this GUI lives.
        // `OnDestroy` sets the callback back to null.
        ManagerManager.onPauseMethod = OnClickPause;

        // Both social-skill chat panels start hidden. The getters `SOCIALSKILL_OWNER` and
        // `SOCIALSKILL_TARGET` expose them for callers to show.
        if (m_SocialSkill_Owner_EventHandler != null)
            m_SocialSkill_Owner_EventHandler.SelfObject.SetActive(false);
        if (m_SocialSkill_Target_EventHandler != null)
            m_SocialSkill_Target_EventHandler.SelfObject.SetActive(false);

        // A cheat handler assigned beforehand is kept. Otherwise the first one under `SelfObject`
        // is used, and it may be null.
        if (m_IngameCheat_Eventhandler == null)
            m_IngameCheat_Eventhandler = SelfObject.GetComponentInChildren<IngameCheat_EventHandler>();

        if (m_SkillTargetRender == null)
        {
            m_SkillTargetRender = DataLoader.Load<GameObject>("Pf_TargetRender");
        }

        // All button effects start off. `StartTweenAlpha` switches them back on unless it is
        // called with `ignore` set to true.
        if (m_listButtonEffect != null)
        {
            for (int i = 0; i < m_listButtonEffect.Count; i++)
            {
                if (m_listButtonEffect[i] == null)
                {
                    continue;
                }
                m_listButtonEffect[i].SetActive(false);
            }
        }

        if (m_MainSpinePos != null)
        {
            m_MainSpinePos.SetActive(false);
        }
        // Tweening from 0 to 0 over 0.0001 s with no delay makes the GUI transparent almost at
        // once. `ignore` is true, so the effects just hidden stay off. This must run before
        // `RefreshMainCharacterSpine`, because that passes `m_TweenAlpha` into `SetShaderAlpha`,
        // and `StartTweenAlpha` is what creates the tween.
        StartTweenAlpha(0.0f, 0.0f, 0.0001f, 0.0f, true);


        // `UIManager` reaches this GUI through `GAME_GUI`. Any later `GameGUI` whose `Awake` runs
        // replaces this reference.
        BaseManager<UIManager>.Instance.GAME_GUI = this;

        // Spawns the selected main character's spine right away. This does not wait for
        // `MAIN_CHARACTER`, because it reads only the user's `SelectTreeIndex`.
        RefreshMainCharacterSpine();
    }


    /// <summary>
    /// Runs on every enable, not just the first. It resets the UI camera's orthographic size to 1,
    /// undoing any size change from the lerp coroutine, and then resyncs the auto buttons.
    /// </summary>
    void OnEnable()
    {
        if (m_GameStageUICamera == null)
            m_GameStageUICamera = SelfObject.GetComponentInChildren<UnityEngine.Camera>();

        // The size is set only when a camera was found, either serialized or among the children.
        if (m_GameStageUICamera != null)
            m_GameStageUICamera.orthographicSize = 1.0f;
        // 자동사용 중에 있었으면 이펙트 붙이기
        RefreshAutoMode();
    }


    GameCharacter m_maincharacter;
    /// <summary>
    /// Every reader, including `Update` and the button handlers, goes through this getter. The
    /// first frame in which the character exists with `IS_LOAD_FORMATION` true therefore triggers
    /// `_InitStart`. Until then the getter returns null and callers bail out, and it runs the
    /// lookup again on each read.
    /// </summary>
    public GameCharacter MAIN_CHARACTER
    {
        get
        {
            // 2017.12.28
            if (m_maincharacter == null)
            {
                m_maincharacter = BaseManager<SwapCharacterManager>.Instance.GetCurrentMainCharacter(BaseManager<UserManager>.Instance.SELF_LOGIN_ID);
                // The team's subs load after the main character: the GUI waits for the whole formation, as its spawn does.
                if (m_maincharacter != null && m_maincharacter.SwapObject.IS_LOAD_FORMATION == false)
                    m_maincharacter = null;
                // The field is assigned before `_InitStart` runs, so nested reads of
                // `MAIN_CHARACTER` inside it (from `_SetHavanaSkill` and
                // `RefreshCurrentCorpsInfo`) return the cached character instead of recursing.
                if (m_maincharacter != null)
                    _InitStart();
            }
            return m_maincharacter;
        }
    }

    /// <summary>
    /// Starts false and is set by `Update` after 5.5 seconds of smoothed time. Until then the
    /// master slots are not refreshed.
    /// </summary>
    bool m_bStartEffect;
    // 타임 이펙트가 끝나서 스킬쿨타임 이펙트 효과 출력할지 
    public bool StartSkillColltimeEffect { get { return m_bStartEffect; } }
    /// <summary>
    /// The smoothed time counted toward the 5.5-second threshold. It stops growing once
    /// `m_bStartEffect` is true.
    /// </summary>
    float fstartelapsedtime;

    UIPanel m_panel;

    /// <summary>
    /// Taken from the world camera in `_InitStart`. `m_fBright` records that controller's
    /// `Brightness` at that moment, and `BRIGHTVALUE` exposes it.
    /// </summary>
    Colorful.BrightnessContrastGamma m_BrightController;
    public Colorful.BrightnessContrastGamma BRIGHTCONTROLLER { get { return m_BrightController; } }
    /// <summary>
    /// Snapshot of `RenderSettings.ambientIntensity` taken in `_InitStart`, exposed read-only as
    /// `LIGHTINTENSITY`.
    /// </summary>
    float m_fLightIntensity;
    float m_fBright;
    public float LIGHTINTENSITY { get { return m_fLightIntensity; } }
    public float BRIGHTVALUE { get { return m_fBright; } }

    /// <summary>
    /// Filled by `TryGetSkillDataSet` from the equipped stone's first skill. Its `ICON` becomes the
    /// Lanlefen sprite name.
    /// </summary>
    SkillDataSet m_HavanaSkillNode;

    /// <summary>
    /// Set from outside through the setter. `OnClickGameSpeed` reads its `ACCEL_TIME` to decide
    /// whether the speed toggle is allowed.
    /// </summary>
    stStageOptionSetting m_stOption;
    public stStageOptionSetting STAGE_OPTION { get { return m_stOption; } set { m_stOption = value; } }

    SkillManager.stSkillCoolTimeInfo m_cooltimeinfo;
    bool m_bMove;

    // 메인 정보 이벤트 핸들러
    Dictionary<eSelectSwapCharacterType, List<MainInfo_EventHandler>> m_dicMainInfoEventHandler = new Dictionary<eSelectSwapCharacterType, List<MainInfo_EventHandler>>();

    // 캐릭터 초기화 정도
    void _InitStart()
    {
        // The clear-condition UI is built only when the stage setting names one. A null or empty
        // string skips it.
        if (BaseManager<UserManager>.Instance.PlayStageInfo != null && BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageSettingData != null)
        {
            string ClearClondition = BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageSettingData.CLEAR_CONDITION_INGAME_UI;
            if (!string.IsNullOrEmpty(ClearClondition))
            {
                BaseManager<UIManager>.Instance.MakeInGameClearConditionUI(ClearClondition);
            }
        }

        OptionSave.ApplyAllOptions();

        StageBaseTemplateData StageData = BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate;
        // Returning here leaves every widget below uninitialised. The character is already cached,
        // though, so the `MAIN_CHARACTER` getter will not call `_InitStart` again.
        if (StageData == null)
        {
            return;
        }

        BaseManager<UIManager>.Instance.MakeInGameTouchEventArea();


        // Each stage starts in non-manual mode for the auto-skill manager, whatever the previous
        // stage left behind.
        BaseManager<AutoSkillManager>.Instance.IsManual = false;

        // MAIN_INFO
        var arr_evthandler = SelfObject.GetComponentsInChildren<MainInfo_EventHandler>();
        // Groups the `MainInfo` handlers by `SWAP_CHARACTER_TYPE`, in the order the child search
        // returns them. `_RefreshWaitingMain` relies on that order: position i in a list is
        // refreshed only when that handler's `INDEX` equals i.
        foreach (var a_evthandler in arr_evthandler)
        {
            if (!m_dicMainInfoEventHandler.ContainsKey(a_evthandler.SWAP_CHARACTER_TYPE))
            {
                m_dicMainInfoEventHandler.Add(a_evthandler.SWAP_CHARACTER_TYPE, new List<MainInfo_EventHandler>());
            }
            m_dicMainInfoEventHandler[a_evthandler.SWAP_CHARACTER_TYPE].Add(a_evthandler);
        }

        // GameStart	
        m_gameStartAnimation = SelfObject.GetComponentInChildren<UI_GameStart_EventHandler>();
        // 주인공인 뽀시래기 생성하는 시점
        RefreshCurrentCorpsInfo();
        RefreshMoveButton();
        RefreshCameraButton();
        // Every buff icon is hidden until the first throttled `Update` calls `UpdateBuffIcon` and
        // shows the current buffs.
        _InitBuffIcon();

        stGetCustomData customdata = new stGetCustomData();
        customdata.Temp_Bool1 = false;
        // The `AUTO_AI` throw event goes to `CharacterManager`'s `MainCharacter`, with
        // `Temp_Bool1` explicitly false, rather than to the cached `MAIN_CHARACTER`.
        BaseObject.ThrowObject(BaseManager<CharacterManager>.Instance.MainCharacter, eThrowEventType.E_THROW_EVENT_TYPE_AUTO_AI, customdata);

        // Runs after the corps refresh. It needs the cached main character and its equipped stone
        // to decide whether a Lanlefen skill exists.
        _SetHavanaSkill();

        // This search starts from this component's own GameObject. A previously found trigger is
        // kept.
        if (Slowmotion == null)
        {
            Slowmotion = GetComponentInChildren<SlowMotionTrigger>();
        }

        // TIMEFORMAT 설정		
        if (StageData != null)
        {
            // Kept in a field because `Update` uses it to pick countdown or count-up timing,
            // `OnClickRepeatBattle` refreshes it, and `SetWorldBossSkillHelper` checks it.
            m_StageTypeData = StageData.STAGE_TYPE;

            if (m_EpisoedName != null)
            {
                string stageTName = BaseManager<StringTable>.Instance.GetString(StageData.STAGE_NAME);
                m_EpisoedName.text = stageTName;
            }

            // The stage type chooses one display. Normal stages get wave icons sized by
            // `WAVE_COUNT`. World-boss stages get the boss wave counter. Attribute stages get a
            // text label. Every other type gets a difficulty sprite. The chosen mode is stored so
            // that `AddWaveCount` knows which widget to advance.
            if (m_StageTypeData == eStageTemplateTypeData.STAGE_TYPE_NORMAL)
            {
                m_eDifficultyIconType = eDifficultyIconType.E_ICON_TYPE_WAVE;
                _SetDifficultyObject(m_eDifficultyIconType);
                _SetWaveIcon(StageData.WAVE_COUNT);
            }
            else if (m_StageTypeData == eStageTemplateTypeData.STAGE_TYPE_WORLD_BOSS)
            {
                m_eDifficultyIconType = eDifficultyIconType.E_ICON_TYPE_WORLDBOSS;
                _SetDifficultyObject(m_eDifficultyIconType);

                if (m_UI_WorldBoss_Wave_EventHandler != null)
                {
                    m_UI_WorldBoss_Wave_EventHandler.RefreshWaveCount();
                }
            }
            else if (m_StageTypeData == eStageTemplateTypeData.STAGE_TYPE_ATTRIBUTE)
            {
                m_eDifficultyIconType = eDifficultyIconType.E_ICON_TYPE_LABEL;
                _SetDifficultyObject(m_eDifficultyIconType);

                if (m_DifficultyLabel != null)
                {
                    m_DifficultyLabel.text = BaseManager<StringTable>.Instance.GetString(BaseManager<GameSetting>.Instance.GetStageDifficultyData(StageData.STAGE_DIFFICULTY_ID, eStageDifficultyData.STAGE_DIFFICULTY_ICON));
                }

            }
            else
            {
                m_eDifficultyIconType = eDifficultyIconType.E_ICON_TYPE_IMAGE;
                _SetDifficultyObject(m_eDifficultyIconType);

                // The icon name comes from the stage's difficulty row. When it is null or empty,
                // the image object that `_SetDifficultyObject` just switched on is hidden again,
                // leaving no difficulty display.
                m_DifficultySprite.spriteName = BaseManager<GameSetting>.Instance.GetStageDifficultyData(StageData.STAGE_DIFFICULTY_ID, eStageDifficultyData.STAGE_DIFFICULTY_ICON);
                if (string.IsNullOrEmpty(m_DifficultySprite.spriteName))
                {
                    m_DifficultyImagObj.SetActive(false);
                }
            }

            {
                // Whether the stage type supports repeat battle at all and whether it is currently
                // on are queried separately. `_RefreshRepeatObject` hides the whole group when
                // support is missing.
                bool is_repeat_exist = RepeatBattle.IsRepeatBattle_existInfo(m_StageTypeData);
                bool is_repeat = RepeatBattle.IsRepeatBattle_enabled(m_StageTypeData);

                _RefreshRepeatObject(is_repeat_exist, is_repeat);
            }
        }
        else
        {
            if (m_EpisoedName != null)
            {
                m_EpisoedName.text = string.Empty;
            }

            _RefreshRepeatObject(false, false);
        }

        // The world camera is cached once. `CheckCameraCenterPoint` reuses it and fetches it again
        // only if it is still null.
        if (m_currentcam == null)
        {
            m_currentcam = CameraController.Instance.GetCamera();
        }


        // The brightness controller is looked up only once. When the camera has none, the field
        // and `m_fBright` keep their defaults.
        if (m_BrightController == null)
        {
            m_BrightController = m_currentcam.gameObject.GetComponent<Colorful.BrightnessContrastGamma>();
            if (m_BrightController != null)
            {
                m_fBright = m_BrightController.Brightness;
            }
        }


        // Recorded at init so that callers can compare later lighting changes with the starting
        // level through `LIGHTINTENSITY`.
        m_fLightIntensity = RenderSettings.ambientIntensity;


        // 소셜스킬 Fog 세팅
        if (m_FogTexture != null)
            m_FogTexture.gameObject.SetActive(false);
        // GUI 카메라로 켜기
        if (m_FogPanel != null)
            m_FogPanel.gameObject.SetActive(false);

        // Fog starts hidden here. `ShowFogObject` reactivates the texture and the panel only when
        // a social skill asks for them.
        if (m_SocialFogAlpha != null)
        {
            m_SocialFogAlpha.preWrapMode = WrapMode.Once;
            m_SocialFogAlpha.postWrapMode = WrapMode.Once;
        }

        if (m_HavanaGageChargingEffectAcceleration != null)
        {
            m_HavanaGageChargingEffectAcceleration.preWrapMode = WrapMode.Once;
            m_HavanaGageChargingEffectAcceleration.postWrapMode = WrapMode.Once;
        }

        // Runs last, once the stage type and widgets are set. It only matters for world-boss
        // stages.
        _InitInGameMode();
    }


    // 월드보스 UI 레이블
    void _RefreshRepeatObject(bool isRepeatInfoExist, bool isRepeatEnabled)
    {
        // When repeat info exists, the group root and the active marker follow `isRepeatEnabled`,
        // and the disabled marker gets the opposite. For example, (true, false) hides the root and
        // the active marker and shows the disabled one. Without repeat info, only the root is
        // hidden. `RepeatBattle.ToggleRepeat` also calls this method back with the new state.
        if (isRepeatInfoExist == true)
        {
            if (m_RepeatBattleObject != null)
            {
                m_RepeatBattleObject.SetActive(isRepeatEnabled);
            }

            if (m_ActiveRepeatBattle != null)
            {
                m_ActiveRepeatBattle.SetActive(isRepeatEnabled);
            }

            if (m_DisableRepeatBattle != null)
            {
                m_DisableRepeatBattle.SetActive(!isRepeatEnabled);
            }
        }
        else
        {
            if (m_RepeatBattleObject != null)
            {
                m_RepeatBattleObject.SetActive(false);
            }
        }
    }

    // 싱글컨티뉴로 넘어가야하는 경우, 숨김.
    public void HideRepeatObject()
    {
        // Hides the whole repeat-battle group, the same as a stage type without repeat info.
        _RefreshRepeatObject(false, false);
    }

    // 반복전투 버튼 누른 경우
    public void OnClickRepeatBattle()
    {
        // The repeat toggle is refused during both UI and battle tutorials, and a toast is shown
        // instead.
        if (UITutorialManager.IS_PLAYTING_TUTORIAL == true
            || BaseManager<BattleTutorialManager>.Instance.PLAY_BATTLE_TUTORIAL == true)
        {
            BaseManager<UIManager>.Instance.ShowVolatilePopup(BaseManager<StringTable>.Instance.GetString("STRING_TUTO_CANNOT_USE_TOOLTIP"));
            return;
        }

        // The stage type is re-read before toggling. `RepeatBattle` then reports the new state
        // through `_RefreshRepeatObject`, so the buttons are refreshed from that callback rather
        // than here.
        StageBaseTemplateData StageData = BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate;
        if (StageData != null)
        {
            m_StageTypeData = StageData.STAGE_TYPE;

            RepeatBattle.ToggleRepeat(m_StageTypeData, _RefreshRepeatObject);
        }
    }


    // 하바나 스킬 정보 넣기
    void _SetHavanaSkill()
    {
        // The ready effect is hidden first, so it stays off on every path that returns early.
        if (m_Habanaeffect != null)
            m_Habanaeffect.SetActive(false);

        // Returns quietly when the character or its instance data is not available yet.
        // `LanlefenSkill` then stays null and the button is left untouched.
        if (MAIN_CHARACTER == null)
        {
            return;
        }

        if (MAIN_CHARACTER.CHAR_INSTANCE_DATA == null)
        {
            return;
        }

        // Only the equipped stone's first skill (slot 0) is read. That skill's ID drives both the
        // icon and the Lanlefen skill match.
        var stone = MAIN_CHARACTER.CHAR_INSTANCE_DATA.GetPartItem(eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HAVANASTONE);
        if (stone != null)
        {
            stItemSkillData stoneSkill = new stItemSkillData();
            stone.GetSkill(0, ref stoneSkill);

            // 루인레가시 - 해상도 처리 : 적용
            if (BaseManager<SkillManager>.Instance.TryGetSkillDataSet(Convert.ToInt32(stoneSkill.SKILL_ID), out m_HavanaSkillNode))
            {
                // The sprite is shown with the stone skill's icon as soon as the data set is
                // found, even before any Lanlefen match is confirmed. The else branch below hides
                // it again when no match turns up.
                if (m_LanlefenSkillSprite != null)
                {
                    m_LanlefenSkillSprite.spriteName = m_HavanaSkillNode.ICON;
                    m_LanlefenSkillSprite.gameObject.SetActive(true);
                }

            }

            // The character's `LANLEFEN_SKILL` IDs are compared as strings with the stone skill
            // ID. The skill instance is fetched only for a matching ID, and if several IDs match,
            // the last one wins.
            var list = MAIN_CHARACTER.CharacterSkillNodeData.GetListString(eCharacterSkillProperty.LANLEFEN_SKILL);

            foreach (var lanlefenSkillId in list)
            {
                if (lanlefenSkillId == stoneSkill.SKILL_ID)
                {
                    LanlefenSkill = MAIN_CHARACTER.GetLanlefenSkill(Convert.ToInt32(lanlefenSkillId));
                }
            }
        }

        // hanaSkill 버튼 세팅
        if (m_LanlefenSkillbutton != null && LanlefenSkill != null)
        {
            // The button is initialised before `SetSkillDataInfo`, so it binds the found skill and
            // the main character from a reset state.
            m_LanlefenSkillbutton.Init();
            m_LanlefenSkillbutton.SetSkillDataInfo(LanlefenSkill, MAIN_CHARACTER);

        }
        if (LanlefenSkill != null)	// 루인레가시 - 획득한 스킬이 있을 때 처리
        {
            // `UseSkill(0.0f)` is called on the skill as soon as it is found, before the label and
            // sprite below read its cooldown state.
            LanlefenSkill.UseSkill(0.0f);

            if (m_Habanalabel != null)
            {
                // Shows the rest cooldown truncated to an int, so 12.7 becomes "12%". `Update`
                // later overwrites this label with the charge ratio.
                m_Habanalabel.text = ((int)(LanlefenSkill.GetRestCooltime())).ToString() + "%";
            }

            if (m_LanlefenSkillSprite != null)
            {
                // Dims the icon to about 39% grey (100/255 on each channel). `Update` turns it
                // white once the rest cooldown reaches zero, and `RefreshHavanaButton` dims it
                // again.
                m_LanlefenSkillSprite.color = new Color(100.0f / 255.0f, 100.0f / 255.0f, 100.0f / 255.0f);
            }

            // 루인레가시 - 룬볼 : 이미지 연결
            if (m_LanlefenSkillGage == null)
            {
                // The gauge component is taken from this GUI's own root object. It is fetched once
                // and reused by `Update` and `RefreshHavanaButton`.
                m_LanlefenSkillGage = SelfObject.GetComponent<LanlefenGage>();
            }
        }
        else
        {
            // Without a matching skill, the sprite is hidden and the button is still initialised,
            // so it does not keep data from an earlier stage.
            if (m_LanlefenSkillSprite != null)
            {
                m_LanlefenSkillSprite.gameObject.SetActive(false);	// 획득한 스킬이 없을 경우 숨김
            }

            if (m_LanlefenSkillbutton != null)
            {
                m_LanlefenSkillbutton.Init();
            }
        }
    }

    // 웨이브 아이콘 한개 주소에 넣기
    void _SetWaveIcon(int WaveCount)
    {
        // When the wave count is larger than the number of icons, nothing changes and
        // `m_CurrentStageWaveIcon` stays unset.
        if (m_arrStageWaveIcon.Length < WaveCount)
        {
            return;
        }
        // Icons are matched by their `WAVE_COUNT` field, not by array index. For example, with
        // five icons and `WaveCount` 3, only the icon whose `WAVE_COUNT` is 3 is shown, with all
        // its wave buttons off, and the others are deactivated.
        for (int i = 0; i < m_arrStageWaveIcon.Length; i++)
        {
            if (m_arrStageWaveIcon[i] == null)
            {
                continue;
            }
            if (WaveCount == m_arrStageWaveIcon[i].WAVE_COUNT)
            {
                m_arrStageWaveIcon[i].SelfObject.SetActive(true);
                m_arrStageWaveIcon[i].WaveBtnAllOff();
                m_CurrentStageWaveIcon = m_arrStageWaveIcon[i];
                continue;
            }
            else
            {
                m_arrStageWaveIcon[i].SelfObject.SetActive(false);
            }
        }
    }


    /// <summary>
    /// 웨이보가 클리어된 경우
    /// 형식에 따라 달라짐
    /// </summary>
    public void AddWaveCount()
    {
        // Only the wave and world-boss modes have a counter to advance. Image and label modes
        // ignore a wave clear.
        if (m_eDifficultyIconType == eDifficultyIconType.E_ICON_TYPE_WAVE)
        {
            if (m_CurrentStageWaveIcon != null)
            {
                m_CurrentStageWaveIcon.Call();
            }
        }
        else if (m_eDifficultyIconType == eDifficultyIconType.E_ICON_TYPE_WORLDBOSS)
        {
            if (m_UI_WorldBoss_Wave_EventHandler != null)
            {
                m_UI_WorldBoss_Wave_EventHandler.AddWaveCount();
            }
        }
    }

    /// <summary>
    /// 타입에 따라 난이도 오브젝트 껌
    /// </summary>
    void _SetDifficultyObject(eDifficultyIconType type)
    {
        // Each mode shows exactly one of the wave, image and label objects and hides the other
        // two. The world-boss object is only ever switched on here, never off.
        switch (type)
        {
            case eDifficultyIconType.E_ICON_TYPE_WAVE:
                if (m_WaveIconObj != null)
                {
                    m_WaveIconObj.SetActive(true);
                }

                if (m_DifficultyImagObj != null)
                {
                    m_DifficultyImagObj.SetActive(false);
                }

                if (m_DifficultyLabelObj != null)
                {
                    m_DifficultyLabelObj.SetActive(false);
                }
                break;
            case eDifficultyIconType.E_ICON_TYPE_IMAGE:
                if (m_WaveIconObj != null)
                {
                    m_WaveIconObj.SetActive(false);
                }

                if (m_DifficultyImagObj != null)
                {
                    m_DifficultyImagObj.SetActive(true);
                }

                if (m_DifficultyLabelObj != null)
                {
                    m_DifficultyLabelObj.SetActive(false);
                }
                break;
            case eDifficultyIconType.E_ICON_TYPE_WORLDBOSS:
                if (m_WaveIconObj != null)
                {
                    m_WaveIconObj.SetActive(false);
                }

                if (m_DifficultyImagObj != null)
                {
                    m_DifficultyImagObj.SetActive(false);
                }

                if (m_DifficultyLabelObj != null)
                {
                    m_DifficultyLabelObj.SetActive(false);
                }

                if (m_WorldBossWave != null)
                {
                    m_WorldBossWave.SetActive(true);
                }

                break;

            case eDifficultyIconType.E_ICON_TYPE_LABEL:
                if (m_WaveIconObj != null)
                {
                    m_WaveIconObj.SetActive(false);
                }

                if (m_DifficultyImagObj != null)
                {
                    m_DifficultyImagObj.SetActive(false);
                }

                if (m_DifficultyLabelObj != null)
                {
                    m_DifficultyLabelObj.SetActive(true);
                }

                break;
        }
    }

    // index 0 = 일직선, 1=역, 2 = 오른쪽 90, 3 = 왼쪽 90	
    public void _RefreshWaitingMain(List<GameCharacter> listWaiting, eSelectSwapCharacterType swapCharacterType = eSelectSwapCharacterType.SELF_LOGIN_ID)
    {
        // Hands the waiting characters to the `MainInfo` handlers registered in `_InitStart` for
        // the given swap type. By default that is the local player's type.
        if (listWaiting == null)
            return;

        List<MainInfo_EventHandler> listMainInfo = null;
        m_dicMainInfoEventHandler.TryGetValue(swapCharacterType, out listMainInfo);

        // Nothing happens when `_InitStart` found no handlers of this swap type.
        if (listMainInfo == null)
            return;

        // Waiting character i goes to handler position i only when that handler's `INDEX` is also
        // i. For example, with four waiting characters and three handlers, the fourth is skipped,
        // and a handler at position 1 whose `INDEX` is 2 is never refreshed.
        for (int i = 0; i < listWaiting.Count; i++)
        {
            if (i >= listMainInfo.Count)
                continue;

            if (i == listMainInfo[i].INDEX)
            {
                listMainInfo[i].Refresh(listWaiting[i]);
            }
        }
    }


    void RefreshMainCharacterSpine()
    {
        // Without the spine list or the mount point there is nothing to spawn, and `m_SpineAlpha`
        // stays null.
        if (m_listMainChartacterSpineObject == null || m_MainSpinePos == null)
        {
            return;
        }

        int MainID = 0;

        MainID = BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex;

        // A selection of 0 spawns nothing.
        if (MainID == 0)
        {
            return;
        }

        // The prefab list must hold at least `HavanaGlobal.MAIN_CHARACTER_MAX_COUNT` entries,
        // because the branches below index it directly.
        if (m_listMainChartacterSpineObject.Count < HavanaGlobal.MAIN_CHARACTER_MAX_COUNT)
        {
            return;
        }

        GameObject SpineObject = null;

        // Only the values 1, 101 and 201 are handled, and they pick list entries 0, 1 and 2. Any
        // other non-zero value leaves `SpineObject` null, so the method returns without spawning.
        if (MainID == 1)
        {
            if (m_listMainChartacterSpineObject[0] == null)
            {
                return;
            }
            // The prefab is instantiated with no parent and then re-parented below.
            // `worldPositionStays` is false, so its local transform values are kept under
            // `m_MainSpinePos`.
            SpineObject = NGUITools.AddChild(null, m_listMainChartacterSpineObject[0]);

        }
        else if (MainID == 101)
        {
            if (m_listMainChartacterSpineObject[1] == null)
            {
                return;
            }
            SpineObject = NGUITools.AddChild(null, m_listMainChartacterSpineObject[1]);
        }
        else if (MainID == 201)
        {
            if (m_listMainChartacterSpineObject[2] == null)
            {
                return;
            }
            SpineObject = NGUITools.AddChild(null, m_listMainChartacterSpineObject[2]);
        }

        if (SpineObject == null)
        {
            return;
        }

        SpineObject.transform.SetParent(m_MainSpinePos.transform, false);

        // `SpineAlpha` is what lets pause, death and destroy reach the spine. Without it the mount
        // point stays hidden, even though the object has been spawned.
        m_SpineAlpha = SpineObject.GetComponent<SpineAlpha>();
        if (m_SpineAlpha != null)
        {
            // Links the spine's shader alpha to the GUI's `TweenAlpha`, which exists because
            // `Awake` calls `StartTweenAlpha` first. The spine then fades together with the rest
            // of the GUI.
            m_SpineAlpha.SetShaderAlpha(m_TweenAlpha);

            if (m_MainSpinePos != null)
            {
                m_MainSpinePos.SetActive(true);
            }
        }

    }

    // 오더줄 끝나고 스파인뜨는 시점
    public void OnSpineObject()
    {
        if (m_MainSpinePos != null)
        {
            m_MainSpinePos.SetActive(true);
        }
    }



    /// <summary>
    /// Forwards the death flag to the main skill info and to the spine alpha. Either one may be
    /// missing, and each is skipped on its own.
    /// </summary>
    public void SetMainCharacterDie(bool bDie)
    {
        if (m_MainSkillInfo != null)
        {
            m_MainSkillInfo.SetMainCharacterDie(bDie);
        }

        if (m_SpineAlpha != null)
        {
            m_SpineAlpha.SetDie(bDie);
        }
    }


    /// <summary>
    /// Called from `_InitStart` and after `ForceSwapCharacter` to resync the main skill info, the
    /// waiting-character slots and the order manager.
    /// </summary>
    public void RefreshCurrentCorpsInfo()
    {
        // If this read is the one that first resolves the character, `_InitStart` runs inside it
        // and already performs a full refresh. This call then repeats the work below.
        if (MAIN_CHARACTER == null)
            return;

        if (m_MainSkillInfo != null)
        {
            m_MainSkillInfo.Refresh();
        }

        BaseSwapCharacter swap = MAIN_CHARACTER.SwapObject;

        var waitinglist = swap.GetWaitCharacterList();

        //UFO 루인레가시 - 해상도 처리 : 호출 스킬 아이콘			
        if (m_LanlefenSkillSprite == null)
        {
            return;
        }

        _RefreshWaitingMain(waitinglist);

        // 캐릭터 오더 리프레시
        // 리프레시 순서상 m_LanlefenSkillSprite null Ref 가 걸리지 않도록 하단으로 이동
        if (m_CharacterManager != null)
        {
            // The order manager is initialised last, after the waiting slots are filled.
            m_CharacterManager.Init();
        }
    }

    /// <summary>
    /// 버프 아이콘 업데이트
    /// </summary>
    void UpdateBuffIcon(GameCharacter gameCharacter)
    {
        // Hides every icon, collects the non-zero `SKILL_BUFF_ICON` values from the character's
        // skill stats, removes duplicates, and fills the slots in order. For example, the values
        // [3, 0, 3, 7] give the two distinct values 3 and 7, which fill the first two slots.
        // Values beyond the number of slots are dropped.
        if (m_arrSkillBuffIcon == null)
        {
            return;
        }

        if (gameCharacter == null)
        {
            return;
        }

        /*루인레가시 - 최적화 : 최초에는 모두 비활성화*/
        _InitBuffIcon();

        // 아이작은 중복계산되기 때문에, 리스트 Distinct로 중복 제거
        List<SkillStat> list = BaseManager<SkillManager>.Instance.GetSkillStat(gameCharacter);
        if (list == null)
        {
            return;
        }

        // `m_TempList` is a scratch list. It is cleared on every call, and the
        // `Distinct().ToList()` below replaces it with a new list.
        m_TempList.Clear();

        for (int i = 0; i < list.Count; i++)
        {
            if (list[i] == null)
            {
                continue;
            }

            // A buff-icon value of 0 means the stat has no icon and it is skipped.
            int BuffIcon_Index = list[i].Template.GetInteger(eSkillTemplateProperty.SKILL_BUFF_ICON);
            if (BuffIcon_Index == 0)
            {
                continue;
            }

            m_TempList.Add(BuffIcon_Index);
        }
        m_TempList = m_TempList.Distinct().ToList();
        // The loop stops at whichever is shorter, the slot array or the distinct list. A null slot
        // still uses up its index.
        for (int idx = 0; idx < m_arrSkillBuffIcon.Length && idx < m_TempList.Count; idx++)
        {
            if (m_arrSkillBuffIcon[idx] == null)
            {
                continue;
            }

            m_arrSkillBuffIcon[idx].SetActive(true);
            UISprite sp = m_arrSkillBuffIcon[idx].GetComponent<UISprite>();
            if (sp != null)
            {
                SkillManager.stSkillBuffIconData stdata;
                // The icon data is keyed by the value's string form. The sprite name is copied
                // from whatever the out parameter returns.
                BaseManager<SkillManager>.Instance.GetSkillBuffIconData(m_TempList[idx].ToString(), out stdata);
                sp.spriteName = stdata.BuffIconName;
            }
        }
    }

    /// <summary>
    /// Deactivates every non-null buff icon slot. `_InitStart` uses it for the starting state, and
    /// `UpdateBuffIcon` uses it before each refill.
    /// </summary>
    private void _InitBuffIcon()
    {
        if (m_arrSkillBuffIcon == null)
        {
            return;
        }
        for (int i = 0; i < m_arrSkillBuffIcon.Length; i++)
        {
            if (m_arrSkillBuffIcon[i] == null)
            {
                continue;
            }
            m_arrSkillBuffIcon[i].SetActive(false);
        }
    }

    /// <summary>
    /// 워프스킬 쿨타임 처리
    /// </summary>
    void UpdateWarpCooltime(BaseSwapCharacter swapCharacter)
    {
        // The warp sprite's fill is the remaining warp cooldown divided by its maximum. The widget
        // or the swap character being missing skips the update.
        if (m_WarpCooltimeSprite == null)
        {
            return;
        }
        if (swapCharacter == null)
        {
            return;
        }
        float MaxCoolTime = swapCharacter.WARP_SKILL_COOLTIME;
        float WarpCoolTime = swapCharacter.GetRestWarpCooltime();

        // For example, a maximum of 10 with 4 remaining gives a fill of 0.4. The fill is full
        // right after use and empty when the warp is ready.
        float tempValue = WarpCoolTime / MaxCoolTime;

        m_WarpCooltimeSprite.fillAmount = tempValue;
    }

    /// <summary>
    /// Counts smoothed time while the camera controller requests character-position checks. It is
    /// reset only after a recentre actually runs.
    /// </summary>
    float m_fCamMoveElapsedTime = 0.0f;
    /// <summary>
    /// Selects the axis `_SortComparer` uses. `CheckCameraCenterPoint` sets it before each of its
    /// two sorts.
    /// </summary>
    eCamSortType m_CamSortType;
    List<int> m_TempList = new List<int>();

    bool m_bAutoSearch = true;
    UnityEngine.Camera m_currentcam;

    /// <summary>
    /// The fog update runs before the character check, so a fog that is already showing keeps
    /// fading and expires even when no main character is available.
    /// </summary>
    protected virtual void Update()
    {
        UpdateSocialFog();

        // The 5.5-second start delay counts from the first `Update`, whether or not a character
        // has loaded.
        if (m_bStartEffect == false)
        {
            fstartelapsedtime += Time.smoothDeltaTime;
            if (fstartelapsedtime >= 5.5f)
            {
                m_bStartEffect = true;
            }
        }

        // This read can be the one that triggers `_InitStart`. Until the character and its
        // formation are loaded, everything below is skipped.
        if (MAIN_CHARACTER == null)
        {
            return;
        }

        // The swap character is looked up fresh every frame. Both the HP refresh and the warp
        // cooldown depend on it.
        BaseSwapCharacter swapCharacter = BaseManager<SwapCharacterManager>.Instance.GetSwapCharacter(MAIN_CHARACTER);

        if (MAIN_CHARACTER == null || swapCharacter == null)
        {
            return;
        }

        // 체력바는 매프레임 리프레시
        stGetCustomData stcustomdata = new stGetCustomData();
        // HP is read as an int through the character's parent custom data and widened to float for
        // the ratio and the label.
        float fMaxhp = MAIN_CHARACTER.Parent.GetCustomDataInt(eCustomDataType.E_CUSTOM_DATA_TYPE_MAX_HP, stcustomdata);
        float fCurrenthp = MAIN_CHARACTER.Parent.GetCustomDataInt(eCustomDataType.E_CUSTOM_DATA_TYPE_CURRENT_HP, stcustomdata);
        // 루인레가시 - 연관 스테이지 시작 처리 : 게임 시작 애니메이션이 끝난 후 캐릭터 HP 반영
        if (BaseManager<UserManager>.Instance.PlayStageInfo.m_bCompleteStartAnimation == false)
        {
            // Until the stage's start animation completes, current HP is reported as maximum, so
            // the label reads max/max.
            fCurrenthp = fMaxhp;
        }

        if (m_hpBar != null)
        {
            // 루인 레가시 - 게임 시작 애니메이션 끝나기 전에 HP UI가 보이도록 함			
            if (m_gameStartAnimation == null)
            {
                // A maximum of 0 gives a full bar instead of dividing by zero. For example, 350 of
                // 500 gives a fill of 0.7.
                m_hpBar.fillAmount = fMaxhp > 0 ? fCurrenthp / fMaxhp : 1f;
            }
            else
            {
                // While the game-start animation object is still present, the bar stays full
                // whatever the HP ratio is.
                m_hpBar.fillAmount = 1f;
            }
        }
        if (m_hpLabel != null)
        {
            // The label uses the floats' default string form, so integral values print without
            // decimals, for example "350/500".
            m_hpLabel.text = StringUtils.Append(fCurrenthp.ToString(), "/", fMaxhp.ToString());
        }

        // Everything below runs on a 0.1-second throttle. The timer is reset to zero rather than
        // reduced by 0.1, so any leftover time is dropped.
        m_fElapsedTime += Time.smoothDeltaTime;
        if (m_fElapsedTime < 0.1f)
            return;
        m_fElapsedTime = 0.0f;


        // The warp fill and the buff icons are rebuilt at the throttled rate, not every frame.
        UpdateWarpCooltime(swapCharacter);
        UpdateBuffIcon(MAIN_CHARACTER);

        // 채팅창 타임 라벨
        if (m_ElapsedTimeLabel != null)
        {
            //UFO 루인레가시 - 연관 스테이지 시간 숫자
            float fStagelElapsedTime = BaseManager<UserManager>.Instance.PlayStageInfo.fElapsedTime;
            // Only these two stage-clock modes can set the alarm. Count-up stages never trigger
            // the red blink.
            bool bTimeAlarm = false;
            int nMinute = 0;
            int nSecond = 0;
            // Goblin and arena stages count down from `fLimitTime`, clamped at zero. For example,
            // a limit of 180 with 170.4 s elapsed leaves 9.6 s, which shows as 0:09.
            if (m_StageTypeData == eStageTemplateTypeData.STAGE_TYPE_GOBLIN == true || m_StageTypeData == eStageTemplateTypeData.STAGE_TYPE_ARENA_PVP == true)
            {
                float fLimitTime = BaseManager<UserManager>.Instance.PlayStageInfo.fLimitTime;
                float fRemaintime = fLimitTime - fStagelElapsedTime;
                if (fRemaintime < 0)
                {
                    fRemaintime = 0;
                }

                nMinute = Mathf.FloorToInt(fRemaintime / 60.0f);		// 분
                nSecond = Mathf.FloorToInt(fRemaintime - nMinute * 60);	// 초

                // The alarm fires in the last tenth of the limit. With a limit of 180, any
                // remaining time of 18 s or less sets it.
                if (fLimitTime * 0.1f >= fRemaintime)
                {
                    bTimeAlarm = true;
                }
            }
            else if (m_StageTypeData == eStageTemplateTypeData.STAGE_TYPE_EMERGENCE_RAID)
            {
                // Emergence-raid time is measured against wall-clock `DateTime.Now` instead of the
                // stage's elapsed time. This keeps the countdown going while game time is paused
                // or scaled.
                long lStartTime = BaseManager<UserManager>.Instance.PlayStageInfo.lStartTime;
                float fLimitTime = BaseManager<UserManager>.Instance.PlayStageInfo.fLimitTime;

                // The `long` cast drops fractional seconds before converting at 10,000,000 ticks
                // per second. For example, a limit of 90.7 becomes 900,000,000 ticks. Because
                // `DateTime.Now` is local time, `lStartTime` must be in local-time ticks as well.
                long lEndTime = lStartTime + (10000000 * (long)fLimitTime);
                long lRemainTime = lEndTime - DateTime.Now.Ticks;
                if (lRemainTime < 0)
                {
                    lRemainTime = 0;
                }

                // `Minutes` and `Seconds` are the `TimeSpan` components. For example, 125 s
                // remaining gives 2 and 5.
                nMinute = System.TimeSpan.FromTicks(lRemainTime).Minutes;
                nSecond = System.TimeSpan.FromTicks(lRemainTime).Seconds;

                if (fLimitTime * 0.1f >= System.TimeSpan.FromTicks(lRemainTime).TotalSeconds)
                {
                    bTimeAlarm = true;
                }
            }
            else
            {
                // All other stage types count up from the stage's elapsed time. For example, 125.8
                // s gives 2 and 5.
                nMinute = Mathf.FloorToInt(fStagelElapsedTime / 60.0f);		// 분
                nSecond = Mathf.FloorToInt(fStagelElapsedTime - nMinute * 60);	// 초
            }

            //경보 이벤트 제거
            var strtimeformat = string.Format("{0:0}:{1:00}", nMinute, nSecond);
            // The format pads seconds to two digits but not minutes, so 2 and 5 print as "2:05".
            m_ElapsedTimeLabel.text = strtimeformat;

            // `AddMissingComponent` reuses an existing `TweenColor`. The flag ensures the loop
            // between white and red, 0.6 s per cycle, is set up only once.
            if (bTimeAlarm && !m_bRunTimeTineAnimation)
            {
                TweenColor ColorAddTween = NGUITools.AddMissingComponent<TweenColor>(m_ElapsedTimeLabel.gameObject);
                if (ColorAddTween != null)
                {
                    ColorAddTween.from = new Color(1, 1, 1, 1);
                    ColorAddTween.to = new Color(1, 0, 0, 1);
                    ColorAddTween.style = UITweener.Style.Loop;
                    ColorAddTween.duration = 0.6f;
                    m_bRunTimeTineAnimation = true;
                }
            }
        }

        // 상단 줄(SLOT) 리프레시
        if (m_arrMasterInfo != null)
        {
            // Master slots refresh their HP and cooldown only after the 5.5-second start delay.
            // Until then every slot is skipped.
            for (int i = 0; i < m_arrMasterInfo.Length; i++)
            {
                if (m_arrMasterInfo[i] == null)
                {
                    continue;
                }
                if (m_bStartEffect == false)
                {
                    continue;
                }

                m_arrMasterInfo[i].UpdateHPAndCooltime();
            }
        }

        /// 캐릭터 오더 업데이트
        if (CHARACTER_ORDER_MANAGER != null)
        {
            // The order manager checks the characters for death at the throttled rate, through the
            // public accessor.
            CHARACTER_ORDER_MANAGER.UpdateAndCheckDie();
        }

        // The gauge needs both the rest cooldown and the full cooldown. Zero or less rest means
        // the skill is ready.
        if (LanlefenSkill != null)
        {
            float tRestCooltime = LanlefenSkill.GetRestCooltime();
            float MaxCooltime = LanlefenSkill.GetCooltime();

            // 루인레가시 - 룬볼 : 처리
            if (tRestCooltime <= 0.0f)
            {
                // Ready state: the click effect is turned off, the ready effect is turned on, and
                // the icon goes back to full white.
                if (m_LanlefenClickEffect != null)
                {
                    m_LanlefenClickEffect.SetActive(false);
                }

                if (m_Habanaeffect != null)
                {
                    m_Habanaeffect.SetActive(true);
                }

                if (m_LanlefenSkillSprite != null)
                {
                    m_LanlefenSkillSprite.color = new Color(255.0f / 255.0f, 255.0f / 255.0f, 255.0f / 255.0f);
                }

            }
            else
            {
                // While charging, the percentage label is re-enabled in case an earlier full
                // charge switched it off.
                if (m_Habanalabel != null && m_Habanalabel.enabled == false)
                {
                    m_Habanalabel.enabled = true;
                }

                if (m_Habanaeffect != null)
                {
                    m_Habanaeffect.SetActive(false);
                }
            }

            // 루인레가시 - 연관 스테이지 처리 : 스킬 씀
            if (MaxCooltime != 0)
            {
                // The charge ratio is (max − rest) / max. For example, a maximum of 20 with 5
                // remaining gives 0.75, which fills the gauge to 0.75 and prints "75%". A maximum
                // of 0 skips the gauge entirely.
                float tRestRatioCooltime = (MaxCooltime - tRestCooltime) / MaxCooltime;
                if (m_LanlefenSkillGage != null)
                {
                    m_LanlefenSkillGage.OnGage(tRestRatioCooltime);
                }

                if (m_Habanalabel != null)
                {
                    m_Habanalabel.text = StringUtils.Append((tRestRatioCooltime * 100.0f).ToString("F0"), "%");
                    // The ratio is exactly 1 only when the rest cooldown is 0. The label is then
                    // disabled, and the ready effect shown above takes its place.
                    if (tRestRatioCooltime == 1.00f)
                    {
                        m_Habanalabel.enabled = false;
                    }
                }
            }
        }

        //스킬쓸때 저희가 잡은위치로 오쏘고 노말이면 온다

        if (CameraController.Instance.CHECK_CHARACTERPOS)
        {
            // The recentre timer runs only while the camera controller asks for position checks.
            // It keeps growing when `STARTSMARTMOVING` is false, so a recentre fires on the first
            // throttled frame after that flag turns on.
            m_fCamMoveElapsedTime += Time.smoothDeltaTime;
            if (m_fCamMoveElapsedTime >= CameraController.Instance.CHECKTIME)
            {
                // After a recentre the timer restarts, so the camera target is recomputed at most
                // once per `CHECKTIME` interval.
                if (CameraController.Instance.STARTSMARTMOVING)
                {
                    // 게임 시작 UI가 나와 있을때도 카메라 스마트 무빙 시작			
                    moveCam();
                    m_fCamMoveElapsedTime = 0.0f;
                }
            }
        }
    }


    /// <summary>
    /// The recentre runs only while a `CameraController` instance exists.
    /// </summary>
    private void moveCam()
    {
        if (CameraController.Instance != null)
        {
            CheckCameraCenterPoint();
        }

    }

    Vector3 m_Centerpos = Vector3.zero;
    Vector3 OriginPos = Vector3.zero;

    /// <summary>
    /// Holds the list `GetAllCharacter(true)` returns on each recentre. That list is sorted in
    /// place by width and then by depth.
    /// </summary>
    List<BaseObject> listCharacter = new List<BaseObject>();
    List<BaseObject> listmonster = new List<BaseObject>();
    /// <summary>
    /// 캐릭터들 중앙으로 센터 잡아 주기
    /// </summary>
    private void CheckCameraCenterPoint()
    {
        // Frames every character by working in the camera's local space. It takes the horizontal
        // midpoint and a depth point between the nearest and farthest characters, then derives the
        // camera distance that fits the spread, plus margins, inside the field of view. The
        // results are written into `CameraController`'s `m_fCharacterDistance` and
        // `m_targetPosition`.
        if (m_currentcam == null)
        {
            m_currentcam = CameraController.Instance.GetCamera();
        }

        // The previous list is cleared and then replaced by the manager's fresh character list.
        listCharacter.Clear();
        listCharacter = BaseManager<HaObjectManager>.Instance.GetAllCharacter(true);
        // A width sort orders characters by viewport x, ascending. After it, the first entry is
        // the leftmost on screen and the last is the rightmost.
        m_CamSortType = eCamSortType.WIDTH;
        if (listCharacter != null)
        {
            listCharacter.Sort(_SortComparer);
        }

        if (listCharacter.Count < 1)
            return;
        // The two horizontal extremes are converted into the camera's local space, so their x
        // difference is a screen-aligned width.
        Vector3 lastInverseIndex = m_currentcam.transform.InverseTransformPoint(listCharacter[listCharacter.Count - 1].SelfTransform.position);
        Vector3 firstInverseIndex = m_currentcam.transform.InverseTransformPoint(listCharacter[0].SelfTransform.position);

        Vector3 CenterIndex = lastInverseIndex - firstInverseIndex;
        // The midpoint of the extremes. For example, local x values of −4 and 6 give a centre x of
        // 1.
        Vector3 MoveCenter = firstInverseIndex + CenterIndex * 0.5f;

        // The spread is padded by twice the width offset, taken from the smart-camera controller
        // when it is in use and from `CameraController` otherwise. For example, a spread of 10
        // with an offset of 1 becomes 12.
        float fIndexGap = System.Math.Abs(lastInverseIndex.x - firstInverseIndex.x);

        if (m_SmartCameraController != null && m_SmartCameraController.m_bUse == true)
            fIndexGap += m_SmartCameraController.m_WidthOffset * 2;
        else
            fIndexGap += (CameraController.Instance.WIDTHVALUE * 2);            	

        // Dividing the width by the aspect ratio gives the matching vertical extent. Half of that
        // over tan(fov/2) gives the distance at which the vertical field of view covers it. For
        // example, a width of 12 at aspect 2 gives 6, and at fov 60 the distance is 3 / 0.577 ≈
        // 5.2.
        float fovValue = m_currentcam.fieldOfView;

        // 뷰 포트에서의 너비
        float lengthViewport = fIndexGap / m_currentcam.aspect;

        // 대각선 카메라와 길이 벡터 계산
        float hyp = (lengthViewport * 0.5f) / Mathf.Tan(fovValue * 0.5f * Mathf.Deg2Rad);

        Vector3 vInverForWidthPos = Vector3.zero;

        //가장 먼 위치 가져오기 위해서 소트 하고
        m_CamSortType = eCamSortType.HEIGHT;
        // A depth sort orders characters by viewport z, the distance from the camera, ascending.
        // The first entry is then the nearest character and the last the farthest.
        if (listCharacter != null)
        {
            listCharacter.Sort(_SortComparer);
        }
        // These depth extremes are taken after the second sort, so they are generally different
        // characters from the width extremes.
        Vector3 lastVerticalInverseIndex = m_currentcam.transform.InverseTransformPoint(listCharacter[listCharacter.Count - 1].SelfTransform.position);
        Vector3 firstVerticalInverseIndex = m_currentcam.transform.InverseTransformPoint(listCharacter[0].SelfTransform.position);
        Vector3 VerticalCenterIndex = lastVerticalInverseIndex - firstVerticalInverseIndex;
        Vector3 vVerticalCenterPos = Vector3.zero;

        // The framing point along depth sits at a rate between the nearest and farthest character,
        // not necessarily the midpoint. A rate of 0.5 gives the midpoint, and 0 gives the nearest
        // character.
        if (m_SmartCameraController != null && m_SmartCameraController.m_bUse == true)
            vVerticalCenterPos = firstVerticalInverseIndex + VerticalCenterIndex * m_SmartCameraController.m_fCenterPointRate;
        else
            vVerticalCenterPos = firstVerticalInverseIndex + VerticalCenterIndex * CameraController.Instance.HEIGHTRATE;

        // The depth spread is padded by twice the height offset. Half the padded spread over
        // tan(fov/2) gives the distance needed to cover it.
        float fVetricalIndexGap = System.Math.Abs(lastVerticalInverseIndex.z - firstVerticalInverseIndex.z);

        if (m_SmartCameraController != null && m_SmartCameraController.m_bUse == true)
            fVetricalIndexGap += (m_SmartCameraController.m_HeightOffset * 2);
        else
            fVetricalIndexGap += (CameraController.Instance.HEIGHTVALUE * 2);

        float vVerticalLengthViewport = fVetricalIndexGap * 0.5f / Mathf.Tan(fovValue * 0.5f * Mathf.Deg2Rad);

        // The local centre combines the width midpoint's x with the depth point's z, and uses 0
        // for y. After transforming to world space, its height is replaced by the nearest
        // character's world y.
        float InverX = MoveCenter.x;
        float InverY = 0.0f;
        float InverZ = vVerticalCenterPos.z;

        Vector3 vInverCenterPos = new Vector3(InverX, InverY, InverZ);
        vInverCenterPos = m_currentcam.transform.TransformPoint(vInverCenterPos);

        vInverCenterPos.y = listCharacter[0].SelfTransform.position.y;

        // The camera uses the larger of the two required distances, reduced by
        // `ADD_ZOOM_DISTANCE`. For example, distances of 5.2 and 4 give 5.2 minus the zoom.
        vInverForWidthPos = vInverCenterPos;

        // 카메라 FOV에 따른 거리 조정
        if (vVerticalLengthViewport < hyp)
        {
            // vertical 이 너비의 반보다 적으면
            CameraController.Instance.m_fCharacterDistance = hyp - ADD_ZOOM_DISTANCE;
        }
        else
        {
            CameraController.Instance.m_fCharacterDistance = vVerticalLengthViewport - ADD_ZOOM_DISTANCE;
        }

        // When range limiting is on and the centre is at least the range away from the start
        // position, the target is clamped along the flattened direction. For example, a start of
        // (0,0,0), a centre of (6,1,8) and a range of 5 give the direction (0.6,0,0.8) and the
        // target (3,0,4).
        float distance = Vector3.Distance(vInverForWidthPos, CameraController.Instance.m_StartCameraPosition);

        if (CameraController.Instance.SMARTCAMERA_RANGE_USE)
        {
            if (distance >= CameraController.Instance.SMARTCAMER_RANGE_VALUE)
            {
                Vector3 Direction = vInverForWidthPos - CameraController.Instance.m_StartCameraPosition;
                Direction.y = 0;
                Vector3 SmartCameraMove = Direction.normalized;

                CameraController.Instance.m_targetPosition = CameraController.Instance.m_StartCameraPosition + (SmartCameraMove * CameraController.Instance.SMARTCAMER_RANGE_VALUE);
            }
            else
            {
                CameraController.Instance.m_targetPosition = vInverForWidthPos;
            }
        }
        else
        {
            CameraController.Instance.m_targetPosition = vInverForWidthPos;
        }
    }

    /// <summary>
    /// Flattens the four points to y = 0, projects them into the world camera's viewport, and
    /// returns the midpoint of left/right x and up/down y, with z 0.
    /// </summary>
    Vector3 centerpos(Vector3 _left, Vector3 _right, Vector3 _up, Vector3 _down)
    {
        Vector3 _centerpos = Vector3.zero;

        Vector3 _leftpos = _left;
        _leftpos.y = 0;
        Vector3 _rightpos = _right;
        _rightpos.y = 0;
        Vector3 _uppos = _up;
        _uppos.y = 0;
        Vector3 _downpos = _down;
        _downpos.y = 0;

        Vector3 _leftpos_v = CameraController.Instance.GetCamera().WorldToViewportPoint(_leftpos);
        Vector3 _rightpos_v = CameraController.Instance.GetCamera().WorldToViewportPoint(_rightpos);
        Vector3 _uppos_v = CameraController.Instance.GetCamera().WorldToViewportPoint(_uppos);
        Vector3 _downpos_v = CameraController.Instance.GetCamera().WorldToViewportPoint(_downpos);

        _centerpos = new Vector3((_leftpos_v.x + _rightpos_v.x) * 0.5f, (_uppos_v.y + _downpos_v.y) * 0.5f);

        return _centerpos;
    }

    /// <summary>
    /// Comparator for `List.Sort`. It compares each entry's parent `HaObject` by viewport x in
    /// WIDTH mode or by viewport z in HEIGHT mode, ascending, and returns 0 for ties.
    /// `m_CamSortType` must be set before each sort.
    /// </summary>
    protected int _SortComparer(BaseObject Data1, BaseObject Data2)
    {
        UnityEngine.Camera _cam = CameraController.Instance.GetCamera();

        int width = 1;

        // Positions come from the `Parent` cast to `HaObject`, not from the `BaseObject` passed
        // in.
        HaObject hData1 = Data1.Parent as HaObject;
        HaObject hData2 = Data2.Parent as HaObject;
        switch (m_CamSortType)
        {
            case eCamSortType.WIDTH:
                {
                    Vector3 leftscrennpos = _cam.WorldToViewportPoint(hData1.SelfTransform.position);
                    Vector3 rightscrennpos = _cam.WorldToViewportPoint(hData2.SelfTransform.position);

                    if (leftscrennpos.x > rightscrennpos.x)
                        return width;
                    if (leftscrennpos.x < rightscrennpos.x)
                        return width * -1;
                }
                break;
            case eCamSortType.HEIGHT:
                {
                    Vector3 upperscenrnpos = _cam.WorldToViewportPoint(hData1.SelfTransform.position);
                    Vector3 downerscenrnpos = _cam.WorldToViewportPoint(hData2.SelfTransform.position);

                    if (upperscenrnpos.z > downerscenrnpos.z)
                        return width;
                    if (upperscenrnpos.z < downerscenrnpos.z)
                        return width * -1;
                }
                break;
        }
        return 0;
    }

    /// <summary>
    ///    //스킬버튼 쿠키닙니다
    /// </summary>
    public void FireHavanaSkill()
    {
        
    }

    /// <summary>
    /// 스킬쿨타임 이펙트 꺼줄거 골라옵니다.
    /// </summary>
    public void RefreshHavanaButton()
    {
        // Puts the Lanlefen button back in its charging look: ready effect off, icon dimmed, gauge
        // off. `Update` restores the ready look once the rest cooldown reaches zero.
        if (m_Habanaeffect != null)
            m_Habanaeffect.SetActive(false);
        if (m_LanlefenSkillSprite != null)
        {
            m_LanlefenSkillSprite.color = new Color(100.0f / 255.0f, 100.0f / 255.0f, 100.0f / 255.0f);
        }

        if (m_LanlefenSkillGage != null)
        {
            m_LanlefenSkillGage.OffGage();
        }
    }

    public void CharacterUIEffect()
    {
        
    }
    //==================================================================

    public void ForceSwapCharacter(int index)
    {
        // The swap request goes out as a UI event carrying the slot index. The corps info is then
        // refreshed so the order and waiting slots match the new main character.
        BaseManager<StateManager>.Instance.NotifyUIEvent(eUIEvent.E_UI_GAME_SWAP_CHARACTER, index);

        // 스왑 오더에 의거한 캐릭터 UI의 표시 위치가 변경되기에 처리함. 교체 재사용 쿨.
        CharacterUIEffect();

        RefreshCurrentCorpsInfo();

    }


    private void RefreshCameraButton()
    {
        int nCamera = CryptedPlayerPref.GetInt("CAMERA");
    }

    private void RefreshMoveButton()
    {
        int nMove = CryptedPlayerPref.GetInt("MOVE");
    }


    /// <summary>
    /// Flips the saved "MOVE" flag between 0 and 1, for example 0 to 1. The flag changes only when
    /// `m_bAlwaysAuto` is set; otherwise the click does nothing.
    /// </summary>
    public void MoveButton()
    {
        int nMove = CryptedPlayerPref.GetInt("MOVE");
        if (m_bAlwaysAuto == false)
        {
            return;
        }
        if (nMove == 0)
        {
            nMove = 1;
        }
        else
        {
            nMove = 0;
        }
        CryptedPlayerPref.SetInt("MOVE", nMove);
        CryptedPlayerPref.Save();

        RefreshMoveButton();
    }
    /// <summary>
    /// Flips the saved "CAMERA" flag between 0 and 1 and saves it at once. The int is cast straight
    /// to `eCameraDistanceMode`, so only that enum's first two values can be reached here.
    /// </summary>
    public void OnClickCameraButton()
    {
        int nCamera = CryptedPlayerPref.GetInt("CAMERA");
        if (nCamera == 0)
        {
            nCamera = 1;
        }
        else
        {
            nCamera = 0;
        }
        CryptedPlayerPref.SetInt("CAMERA", nCamera);
        CryptedPlayerPref.Save();
        CameraController.Instance.CAMERA_DISTANCE_MODE = (eCameraDistanceMode)nCamera;

        RefreshCameraButton();
    }
    /// <summary>
    /// Also registered as `ManagerManager`'s pause callback, so external pause requests follow the
    /// same tutorial guard and stage-type routing.
    /// </summary>
    public void OnClickPause()
    {
        if (UITutorialManager.IS_PLAYTING_TUTORIAL == true
            || BaseManager<BattleTutorialManager>.Instance.PLAY_BATTLE_TUTORIAL == true)
        {
            BaseManager<UIManager>.Instance.ShowVolatilePopup(BaseManager<StringTable>.Instance.GetString("STRING_TUTO_CANNOT_USE_TOOLTIP"));
            return;
        }

        // Arena stages open their own pause popup with `_SetArenaPauseHandler` as its callback.
        // Raid and ordinary stages also pause the main character's spine before opening theirs.
        if (BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate.STAGE_TYPE == eStageTemplateTypeData.STAGE_TYPE_ARENA_PVP)
        {
            BaseManager<UIManager>.Instance.ShowIngameUI(eUIName.pf_Gui_Arena_Pause_pop, _SetArenaPauseHandler);
        }
        else if (BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate.STAGE_TYPE == eStageTemplateTypeData.STAGE_TYPE_EMERGENCE_RAID)
        {
            SetSpinePause(true);
            BaseManager<UIManager>.Instance.ShowIngameUI(eUIName.pf_Gui_EmergenceRaid_Pause_pop);
        }
        else
        {
            SetSpinePause(true);
            BaseManager<UIManager>.Instance.ShowIngameUI(eUIName.pf_Gui_Pause_pop);
        }
    }

    // 일시정지 창 설정
    void _SetArenaPauseHandler(GameObject uiObject, object[] paramData)
    {
        if (uiObject == null)
        {
            return;
        }
    }

    // 캐릭터 스파인 일시정지/해제
    public void SetSpinePause(bool bPause)
    {
        // Without a spawned spine that has `SpineAlpha`, pausing or resuming does nothing.
        if (m_SpineAlpha == null)
        {
            return;
        }

        m_SpineAlpha.SetPause(bPause);
    }

    /// <summary>
    /// Sends the `RESERVE_0_0` skill only when it exists and its rest cooldown is exactly 0. A
    /// skill still cooling down is ignored without feedback.
    /// </summary>
    public void OnClickActiveRush1()
    {
        if (MAIN_CHARACTER == null)
        {
            return;
        }

        var instance = MAIN_CHARACTER.GetReserveSkillByTag(eReserveSkillTagType.RESERVE_0_0.ToString());
        if (instance == null || instance.GetRestCooltime() != 0f)
            return;

        BaseManager<StateManager>.Instance.NotifyUIEvent(eUIEvent.E_UI_GAME_RESERVE_SKILL_BUTTON1, instance);
    }

    /// <summary>
    /// Same rule as the first rush button, for the `RESERVE_1_0` tag and its own UI event.
    /// </summary>
    public void OnClickActiveRush2()
    {
        if (MAIN_CHARACTER == null)
        {
            return;
        }

        var instance = MAIN_CHARACTER.GetReserveSkillByTag(eReserveSkillTagType.RESERVE_1_0.ToString());
        if (instance == null || instance.GetRestCooltime() != 0f)
            return;

        BaseManager<StateManager>.Instance.NotifyUIEvent(eUIEvent.E_UI_GAME_RESERVE_SKILL_BUTTON2, instance);
    }

    public void ClickSkillToggleButton()
    {
        // 로비에서 넘어 왔는지, 스킬을 바로 사용할 수 있는지 확인 필요함.
        if (BaseManager<UserManager>.Instance.PlayStageInfo.m_bCompleteStartAnimation == false)
        {
            return;
        }

    }

    // 소셜스킬 버튼 이동시킴 리컨버 100%
    public void _MoveSkillButton(float _value)
    {
        // Swaps the two button groups: the cancel group moves to the second anchor and the skill
        // group to the first. `_ResetSkillButton` swaps them back.
        if (m_SkillButtonCancelPos != null)
        {
            m_SkillButtonCancelPos.transform.position = m_SkillPos2.position;
        }
        if (m_SkillButtonGroupPos != null)
        {
            m_SkillButtonGroupPos.transform.position = m_SkillPos1.position;
            GameGUI_SkillCancel _skillcancel = m_SkillButtonGroupPos.GetComponentInChildren<GameGUI_SkillCancel>();
            if (_skillcancel != null)
                _skillcancel.MoveSkill();
        }
    }

    //리셋 더블클릭쓰
    public void _ResetSkillButton()
    {
        // Reverse of `_MoveSkillButton`: the cancel group returns to the first anchor, the skill
        // group to the second, and the cancel helper is reset.
        if (m_SkillButtonCancelPos != null)
        {
            m_SkillButtonCancelPos.transform.position = m_SkillPos1.position;
        }
        if (m_SkillButtonGroupPos != null)
        {
            m_SkillButtonGroupPos.transform.position = m_SkillPos2.position;
            GameGUI_SkillCancel _skillcancel = m_SkillButtonGroupPos.GetComponentInChildren<GameGUI_SkillCancel>();
            if (_skillcancel != null)
                _skillcancel.ResetSkill();
        }
    }

    /// <summary>
    /// Re-arms the trigger. `Call` requests the slow motion, and `EventComplete` is cleared until
    /// `_OffSlowTrigger` sets it again.
    /// </summary>
    public void _OnSlowTrigger()
    {
        if (Slowmotion != null)
        {
            Slowmotion.Call = true;
            Slowmotion.EventComplete = false;
        }
    }

    public void _OffSlowTrigger()
    {
        if (Slowmotion != null)
        {
            Slowmotion.EventComplete = true;
        }
    }

    // 자동공격시 맞은 몬스터 타겟 변경
    public IEnumerator StartNormalAttack()
    {
        // A single custom-data struct is reused on every loop pass, with its fields reset each
        // time before it is queued.
        stGetCustomData staiData = new stGetCustomData();
        // Loops until stopped. Every 0.1 s it clears pending AI steps and queues a fresh attack
        // step with no target object.
        while (true)
        {
            var ai = MAIN_CHARACTER.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_AI) as BaseAI;
            if (ai != null)
            {
                ai.ClearNextAI(eAIStatus.E_AI_STATUS_NONE);
                staiData.Temp_Object1 = null;
                staiData.Temp_Int1 = 0;
                staiData.Temp_Bool1 = false;
                ai.AddNextAI(eAIStatus.E_AI_STATUS_ATTACK, staiData);
            }
            // `WaitForSeconds` follows `Time.timeScale`, so at double speed the attack is requeued
            // twice as often in real time.
            yield return new WaitForSeconds(0.1f);
        }
    }

    /// <summary>
    /// Clears queued attacks, drops the AI's normal-attack flag and stops the loop.
    /// `NormalAttackOn` starts the loop by name, which is what lets it be stopped by name here.
    /// </summary>
    public void NormalAttackOff()
    {
        var ai = MAIN_CHARACTER.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_AI) as BaseAI;
        if (ai != null)
        {
            ai.ClearNextAI(eAIStatus.E_AI_STATUS_ATTACK);
            ai.m_bNormalAttackOn = false;
        }
        StopCoroutine("StartNormalAttack");
    }
    public void NormalAttackOn()
    {
        // The running loop is stopped before a new one starts, so repeated calls never leave two
        // loops queueing attacks.
        StopCoroutine("StartNormalAttack");
        StartCoroutine("StartNormalAttack");
    }

    public void TransSkillMode()
    {
    }

    // 카메라 확대/축소
    public void OrthographicCameraSizeSet(float fSize, bool bStart = true)
    {		
        // Moves every listed UI tween forward when `bStart` is true and back in reverse otherwise.
        // Each tween is enabled before playing.
        if (bStart == true)
        {
            if (m_listUIPosition != null)
            {
                for (int i = 0; i < m_listUIPosition.Count; i++)
                {
                    if (m_listUIPosition[i] == null)
                    {
                        continue;
                    }
                    m_listUIPosition[i].enabled = true;
                    m_listUIPosition[i].PlayForward();
                }
            }
        }
        else
        {
            if (m_listUIPosition != null)
            {
                for (int i = 0; i < m_listUIPosition.Count; i++)
                {
                    if (m_listUIPosition[i] == null)
                    {
                        continue;
                    }
                    m_listUIPosition[i].enabled = true;
                    m_listUIPosition[i].PlayReverse();
                }
            }
        }
    }

    // 카메라 확대/축소
    public void OrthographicCameraSizeSet(float fTime, float fSize, bool bStart = true)
    {
        // Same tween handling as the overload without a time. Both are kept so callers can pass a
        // duration.
        if (bStart == true)
        {
            if (m_listUIPosition != null)
            {
                for (int i = 0; i < m_listUIPosition.Count; i++)
                {
                    if (m_listUIPosition[i] == null)
                    {
                        continue;
                    }
                    m_listUIPosition[i].enabled = true;
                    m_listUIPosition[i].PlayForward();
                }
            }
        }
        else
        {
            if (m_listUIPosition != null)
            {
                for (int i = 0; i < m_listUIPosition.Count; i++)
                {
                    if (m_listUIPosition[i] == null)
                    {
                        continue;
                    }
                    m_listUIPosition[i].enabled = true;
                    m_listUIPosition[i].PlayReverse();
                }
            }
        }
    }

    // 카메라 확대/축소
    private IEnumerator _OrthographicCameraSizeSet(float fTime, float fSize)
    {
        // Lerps the UI camera's orthographic size from its current value to `fSize` over `fTime`
        // seconds of smoothed time. For example, going from 1 to 2 over 0.5 s gives a size of 1.5
        // at 0.25 s.
        float fElapsedTime = 0.0f;
        if (m_GameStageUICamera == null)
            m_GameStageUICamera = SelfObject.GetComponentInChildren<UnityEngine.Camera>();

        if (m_GameStageUICamera != null)
        {
            float OriginSize = m_GameStageUICamera.orthographicSize;
            // When `fTime` is 0 or less, the loop body never runs and the size is left unchanged.
            while (fElapsedTime < fTime)
            {
                fElapsedTime += Time.smoothDeltaTime;

                if (fElapsedTime > fTime)
                    fElapsedTime = fTime;

                // Elapsed time is clamped to `fTime` before the lerp, so the last step lands
                // exactly on `fSize`.
                m_GameStageUICamera.orthographicSize = Mathf.Lerp(OriginSize, fSize, fElapsedTime / fTime);

                yield return new WaitForEndOfFrame();
            }
        }

        yield return null;
    }

    /// <summary>
    /// Restarts the GUI's single `TweenAlpha`, adding it to `SelfObject` on first use.
    /// `ignoreTimeScale` is false, so at double speed the fade runs twice as fast and a time scale
    /// of 0 freezes it.
    /// </summary>
    public void StartTweenAlpha(float from, float to, float duration, float StartDelay, bool ignore = false)
    {
        if (m_TweenAlpha == null)
        {
            m_TweenAlpha = NGUITools.AddMissingComponent<TweenAlpha>(SelfObject);
        }
        m_TweenAlpha.from = from;
        m_TweenAlpha.to = to;
        m_TweenAlpha.duration = duration;
        m_TweenAlpha.delay = StartDelay;
        // `ResetToBeginning` followed by `PlayForward` makes every call start from `from`, even
        // when a previous fade is still running.
        m_TweenAlpha.ignoreTimeScale = false;
        m_TweenAlpha.ResetToBeginning();
        m_TweenAlpha.PlayForward();

        // 소셜스킬 때문에 이펙트 비활성화
        if (ignore == false && m_listButtonEffect != null)
        {
            for (int i = 0; i < m_listButtonEffect.Count; i++)
            {
                if (m_listButtonEffect[i] == null)
                {
                    continue;
                }
                m_listButtonEffect[i].SetActive(true);
            }
        }
    }


    /// <summary>
    /// Use the calling of the master-talent skill.
    /// </summary>
    public void OnClickCallMaster()
    {
        // Warps the local player's main swap character. Nothing happens when no main swap exists.
        BaseSwapCharacter swapCharacter = BaseManager<SwapCharacterManager>.Instance.GetMainSwap(BaseManager<UserManager>.Instance.SELF_LOGIN_ID);
        if (swapCharacter == null)
        {
            return;
        }

        swapCharacter.WarpMasterSkill();		// 위자드 입장 연출 스킬 쿨 버튼.
    }

    /// <summary>
    /// During a battle tutorial only the toast is shown. Otherwise the auto-skill UI is opened.
    /// </summary>
    public void OnClickAutoSkill()
    {
        if (BaseManager<BattleTutorialManager>.Instance.PLAY_BATTLE_TUTORIAL == true)
        {
            // 튜토리얼 중일 때에는 토스트만 띄우고 리턴시킴.
            BaseManager<UIManager>.Instance.ShowVolatilePopup(BaseManager<StringTable>.Instance.GetString("STRING_TUTO_CANNOT_USE_TOOLTIP"));
            return;
        }

        if (m_AutoUI != null)
        {
            m_AutoUI.gameObject.SetActive(true);
        }
    }

    bool m_bAutoSkillOn = false;
    /// <summary>
    /// Current state of the order buttons. The click handler flips it, and `SetUseOrderButton`
    /// applies it.
    /// </summary>
    bool m_bOrderButtonOn = false;
    public void OnClickUseOrderButton()
    {
        if (BaseManager<BattleTutorialManager>.Instance.PLAY_BATTLE_TUTORIAL == true)
        {
            // 튜토리얼 중일 때에는 토스트만 띄우고 리턴시킴.
            BaseManager<UIManager>.Instance.ShowVolatilePopup(BaseManager<StringTable>.Instance.GetString("STRING_TUTO_CANNOT_USE_TOOLTIP"));
            return;
        }

        // 오더버튼 플래그 설정
        SetUseOrderButton(!m_bOrderButtonOn);
    }

    public void SetUseOrderButton(bool bUse)
    {
        m_bOrderButtonOn = bUse;

        // The buttons are toggled only when both are assigned, so they can never show the same
        // state.
        if (m_Order_Enabled_Button != null && m_Order_Disabled_Button != null)
        {
            // 오더 버튼의 활성화와 비활성화를 토글한다.
            m_Order_Enabled_Button.SetActive(m_bOrderButtonOn);
            m_Order_Disabled_Button.SetActive(!m_bOrderButtonOn);
        }

        // The order manager gets the same flag.
        if (m_CharacterManager != null)
        {
            m_CharacterManager.SetActiveOrderButton(m_bOrderButtonOn);
        }

        // 배속 버튼을 누른 상태에서 로비로 나간 경우, 옵션 적용 없이도 로비에서 배속으로 적용되지 않도록 제거함.
        if (MAIN_CHARACTER != null)
        {
            // Reading `MAIN_CHARACTER` can trigger `_InitStart`. The flag is saved only when a
            // main character exists.
            OptionSave.SetSavedOption_Bool(eSavedOptionKey.INGAME_ORDER_BUTTON, m_bOrderButtonOn);
        }
    }

    /// <summary>
    /// True while double speed is on. `IsGameSpeedDouble` reports it.
    /// </summary>
    bool m_bGameSpeedOn = false;

    public void OnClickGameSpeed()
    {
        // When the stage forces acceleration off, the click is ignored. Only emergence-raid stages
        // get a toast explaining it.
        if (STAGE_OPTION.ACCEL_TIME == eOptionType.FORCE_DISABLE)
        {
            if (BaseManager<UserManager>.Instance.PlayStageInfo != null
            && BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate != null
            && BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate.STAGE_TYPE == eStageTemplateTypeData.STAGE_TYPE_EMERGENCE_RAID)
            {
                string toast = HavanaString.GetCommonString(eHavanaStringKey.STRING_EMERGENCE_RAID_NOT_CLICK_FAST_BUTTON_POPUP);
                BaseManager<UIManager>.Instance.ShowVolatilePopup(toast);
            }

            return;
        }


        // Tutorial check comes after the force-disable check, so a forced-off stage never shows
        // the tutorial toast.
        if (BaseManager<BattleTutorialManager>.Instance.PLAY_BATTLE_TUTORIAL == true)
        {
            // 튜토리얼 중일 때에는 토스트만 띄우고 리턴시킴.
            BaseManager<UIManager>.Instance.ShowVolatilePopup(BaseManager<StringTable>.Instance.GetString("STRING_TUTO_CANNOT_USE_TOOLTIP"));
            return;
        }

        SetGameAccel(!m_bGameSpeedOn);

    }

    /// <summary>
    /// Sets the speed flag and the two buttons, applies normal or double time scale, and saves the
    /// choice.
    /// </summary>
    public void SetGameAccel(bool enabled)
    {
        m_bGameSpeedOn = enabled;

        if (m_GameSpeed_Enabled_Button != null && m_GameSpeed_Disabled_Button != null)
        {
            // 배속 버튼의 활성화 여부
            {
                m_GameSpeed_Enabled_Button.SetActive(enabled);

                m_GameSpeed_Disabled_Button.SetActive(!enabled);
            }
        }

        // The time scale is applied only while a `CameraController` instance exists, because
        // `SetTimeScale` also writes to it.
        if (CameraController.Instance != null)
        {
            // 루인레가시 - 옵션 적용오류 처리 : 게임이 시작하고 옵션 값으로 배속 실행
            if (m_bGameSpeedOn == false)
            {
                // 정상속도일 경우
                SetTimeScale(HavanaGlobal.GAME_SPEED_NORMAL);
            }
            else
            {
                // 2배속일 경우
                SetTimeScale(HavanaGlobal.GAME_SPEED_DOUBLE);
            }
        }

        // 배속 버튼을 누른 상태에서 로비로 나간 경우, 옵션 적용 없이도 로비에서 배속으로 적용되지 않도록 제거함.
        if (MAIN_CHARACTER != null)
        {
            // Saved only when a main character exists, the same rule as for the order button.
            OptionSave.SetSavedOption_Bool(eSavedOptionKey.GAME_SPEED_ACCEL, m_bGameSpeedOn);
        }
    }

    public bool IsGameSpeedDouble()
    {
        return m_bGameSpeedOn;
    }

    /// <summary>
    /// `Time.timeScale` scales the smoothed delta time behind this GUI's timers, the
    /// `WaitForSeconds` in the attack loop and the GUI alpha tween. `CameraController` keeps its
    /// own copy in `m_CurrentTimeScale`.
    /// </summary>
    public void SetTimeScale(float _timeScale)
    {
        // 전체 스피드 바꾸깅
        Time.timeScale = _timeScale;

        // Physics 에서 사용되는 스피드 수정
        CameraController.Instance.m_CurrentTimeScale = _timeScale;
    }

    ////소셜스킬 sub character값으로 연출에 필요한 HaObject를 가져온다.
    public UI_InGame_Master GetSocialOwnerCharacter(GameCharacter _ownercharacter)	//소유자인지 구분
    {
        // Linear search of the master slots by reference equality with `SUB_CHARACTER`. If several
        // slots match, the last one is returned; if none match, the result is null.
        UI_InGame_Master _owner_master = null;
        for (int i = 0; i < m_arrMasterInfo.Length; ++i)
        {
            if (m_arrMasterInfo[i] == null)
            {
                continue;
            }
            if (_ownercharacter == m_arrMasterInfo[i].SUB_CHARACTER)
            {
                _owner_master = m_arrMasterInfo[i];
            }
        }
        return _owner_master;
    }

    // Fog Texture 켜기. 기존 Fog Texture 제거 처리
    public void ShowFogObject(GameObject TargetObject = null)
    {
        // Shows the fog starting at the curve's first alpha and resets the lifetime clock. When
        // `TargetObject` is null, `UpdateSocialFog` keeps the fog at the origin.
        if (m_FogTexture == null && m_FogPanel == null)
        {
            return;
        }

        m_bFogEnable = true;
        if (m_FogTexture != null && m_FogTexture.gameObject.activeSelf == false)
            m_FogTexture.gameObject.SetActive(true);

        // 카메라 UI 전용 Fog 처리
        if (m_FogPanel != null && m_FogPanel.gameObject.activeSelf == false)
            m_FogPanel.gameObject.SetActive(true);

        // Sets the starting alpha at once, so the first frame does not show the previous fog's
        // alpha.
        SetFogObjectAlpha(m_SocialFogAlpha.Evaluate(0.0f));

        m_FogTarget = TargetObject;
        m_fFogElaspedTime = 0.0f;
    }

    // Fog Texture 끄기
    public void HideFogObject()
    {
        // Turns the fog off and forgets its target. `UpdateSocialFog` calls this once the lifetime
        // passes.
        if (m_FogTexture == null && m_FogPanel == null)
        {
            return;
        }

        m_bFogEnable = false;

        if (m_FogTexture != null && m_FogTexture.gameObject.activeSelf == true)
            m_FogTexture.gameObject.SetActive(false);
        if (m_FogPanel != null && m_FogPanel.gameObject.activeSelf == true)
            m_FogPanel.gameObject.SetActive(false);

        m_FogTarget = null;
        m_fFogElaspedTime = 0.0f;
    }


    // Fog Texture 갱신.
    void UpdateSocialFog()
    {
        // With neither fog widget assigned, or while the fog is off, this returns at once and its
        // clock does not advance.
        if (m_FogTexture == null && m_FogPanel == null)
        {
            return;
        }

        if (m_bFogEnable == false)
        {
            return;
        }

        // The alpha follows the curve sampled at the seconds elapsed since `ShowFogObject`.
        m_fFogElaspedTime += Time.smoothDeltaTime;
        SetFogObjectAlpha(m_SocialFogAlpha.Evaluate(m_fFogElaspedTime));		

        if (m_FogTarget != null)
        {
            // The target is projected through the world camera, falling back to `Camera.main`.
            // With no camera at all, the position update and the expiry check below are skipped
            // for this frame.
            UnityEngine.Camera TargetCamera = CameraController.Instance.GetCamera();
            if (TargetCamera == null)
            {
                TargetCamera = UnityEngine.Camera.main;
            }
            if (TargetCamera == null)
            {
                return;
            }

            // TargetUnit의 카메라에서의 스크린 포지션
            Vector3 TargetPositionOnScreen = m_GameStageUICamera.ViewportToWorldPoint(TargetCamera.WorldToViewportPoint(m_FogTarget.transform.position));
            // The target's world position is mapped through the world camera's viewport into the
            // UI camera's world space. z is then zeroed so the fog sits on the UI plane.
            TargetPositionOnScreen.z = 0;

            if (m_FogTexture != null)
                m_FogTexture.transform.position = TargetPositionOnScreen;
            // 카메라 전용 UI로 Fog Texture 위치 갱신
            if (m_FogPanel != null)
            {                
                // The panel is moved onto the target only to read its local position. That
                // position becomes the clip region's centre, and the panel itself returns to local
                // zero. For example, a target at local (120, −40) moves the clip centre to (120,
                // −40) while the panel stays at (0, 0).
                m_FogPanel.transform.position = TargetPositionOnScreen;                
                m_FogPanel.baseClipRegion = new Vector4(m_FogPanel.transform.localPosition.x, m_FogPanel.transform.localPosition.y, m_FogPanel.baseClipRegion.z, m_FogPanel.baseClipRegion.w);
                // UI 카메라 기준으로 위치 되기 때문에 0으로 한다.
                m_FogPanel.transform.localPosition = Vector3.zero;

            }
        }
        else
        {
            // 지정된 위치 없을 때에는 원점에 출력
            if (m_FogTexture)
                m_FogTexture.transform.localPosition = Vector3.zero;

            // Without a target, the clip centre goes back to the origin and the clip size is kept.
            if (m_FogPanel != null)
            {
                m_FogPanel.baseClipRegion = new Vector4(0, 0, m_FogPanel.baseClipRegion.z, m_FogPanel.baseClipRegion.w);
            }
        }

        // 사라짐
        if (m_fFogElaspedTime > m_fFogLifeTime)
        {
            // Expiry uses a strict greater-than against `m_fFogLifeTime`, so with the default of
            // 0.35 the fog hides on the first frame after 0.35 s.
            HideFogObject();
        }
    }

    // Fog 알파 조절
    public void SetFogObjectAlpha(float fAlpha)
    {		
        // Only the texture's alpha channel changes; its RGB is kept. The panel's alpha is set
        // directly.
        if (m_FogTexture == null && m_FogPanel == null)
        {
            return;
        }				

        if (m_FogTexture != null)
            m_FogTexture.color = new Color(m_FogTexture.color.r, m_FogTexture.color.g, m_FogTexture.color.b, fAlpha);

        if (m_FogPanel != null)
            m_FogPanel.alpha = fAlpha;        
    }

    // 하바나 게이지 충전 이펙트 설정 함수
    // StartPosiotion : 시작 위치, Bool : 월드 좌표 기반 여부?
    public void SetHavanaChargingEffect(Vector3 StartPosiotion, bool bWorldPosition = true)
    {
    }

    // 소셜스킬 잡을 시 숨김
    public void DragSocialSkillCancel()
    {
        // Force-cancels the social skill button of every master slot that has one. Empty slots and
        // slots without a button are skipped.
        if (m_arrMasterInfo != null)
        {
            for (int i = 0; i < m_arrMasterInfo.Length; i++)
            {
                if (m_arrMasterInfo[i] == null)
                {
                    continue;
                }
                if (m_arrMasterInfo[i].SocialSkillButtonInfo == null)
                {
                    continue;
                }

                m_arrMasterInfo[i].SocialSkillButtonInfo.ForceCancel();
            }
        }
    }

    // 타임 레이블 숨김
    public void SetOffTimeLabel()
    {
        // Hides the time label's root object. Nothing in this class shows it again.
        if (m_TimeLabelObject != null)
        {
            m_TimeLabelObject.SetActive(false);
        }
    }

    /// <summary>
    /// The enabled and disabled auto buttons mirror `AutoSkillManager.IsUsingAuto()`, so exactly
    /// one of them is shown when both are assigned.
    /// </summary>
    public void RefreshAutoMode()
    {
        if (m_AutoEnabledButton != null)
        {
            m_AutoEnabledButton.SetActive(BaseManager<AutoSkillManager>.Instance.IsUsingAuto());
        }

        if (m_AutoDisabledButton != null)
        {
            m_AutoDisabledButton.SetActive(!BaseManager<AutoSkillManager>.Instance.IsUsingAuto());
        }

        // Arena and emergence-raid stages open the auto UI without pausing. All other stages pause
        // while it is shown.
        if (m_AutoUI != null && BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate != null)
        {
            if (BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate.STAGE_TYPE == eStageTemplateTypeData.STAGE_TYPE_ARENA_PVP
                || BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate.STAGE_TYPE == eStageTemplateTypeData.STAGE_TYPE_EMERGENCE_RAID)
            {
                m_AutoUI.PauseType = eAutoUIPauseMode.NO_PAUSE;
            }
            else
            {
                m_AutoUI.PauseType = eAutoUIPauseMode.PAUSE;
            }
        }
    }

    /// <summary>
    /// 스킬 이펙트 표시
    /// </summary>
    public void ShowSkillActivationPopup(SkillInstance instance)
    {
        // Instantiates a fresh popup under the left-bottom anchor for reserve, Lanlefen, social
        // and skill-tree skills. Any other skill type is ignored.
        if (m_ActivationPopupPrefab == null)
        {
            return;
        }

        if (m_LeftBottomAnchor == null)
        {
            return;
        }

        if (instance == null)
        {
            return;
        }

        switch (instance.SkillInstanceType)
        {
            case eSkillInstanceType.E_SKILL_INSTANCE_RESERVE_SKILL:
            case eSkillInstanceType.E_SKILL_INSTANCE_LANLEFEN_SKILL:
            case eSkillInstanceType.E_SKILL_INSTANCE_SOCIAL_SKILL:
            case eSkillInstanceType.E_SKILL_INSTANCE_SKILL_TREE_USE:
                break;

            default:
               return;
        }

        // Each call adds a new popup object. Nothing here removes earlier ones.
        GameObject go = NGUITools.AddChild(m_LeftBottomAnchor, m_ActivationPopupPrefab);

        if (go == null)
        {
            return;
        }

        GameStage_UI_ActivationSkillPopup popup = go.GetComponent<GameStage_UI_ActivationSkillPopup>();

        // A prefab without the popup component is destroyed at once, so no empty object is left
        // under the anchor.
        if (popup == null)
        {
            Destroy(go);
            return;
        }

        popup.SetData(instance);
    }

    /// <summary>
    /// On world-boss stages the auto-skill player is forced into play mode. Other stage types are
    /// left as they are.
    /// </summary>
    private void _InitInGameMode()
    {
        StageBaseTemplateData StageData = BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate;
        if (StageData == null)
        {
            return;
        }

        if (StageData.STAGE_TYPE == eStageTemplateTypeData.STAGE_TYPE_WORLD_BOSS)
        {
            BaseManager<AutoSkillManager>.Instance.CURRENT_PLAYER.SetPlay(true);	// 월드보스 보상 명확히 하기 위해 오토스킬 항상 적용
        }
    }

    /// <summary>
    /// Forwards the bubble charging effect for the given skill instance to the main skill info
    /// widget.
    /// </summary>
    public void BubbleChargingEffectOn(SkillInstance _instance)
    {
        m_MainSkillInfo.BubbleChargingEffectOn(_instance);
    }


    // 파괴시
    void OnDestroy()
    {
        // Tears down objects created for this stage: the `UIManager` boss event object and the
        // spawned spine. It then clears the order selection, unregisters the pause callback and
        // closes any open exit popups.
        if (BaseManager<UIManager>.Instance != null && BaseManager<UIManager>.Instance.BossEventObject != null)
        {
            Destroy(BaseManager<UIManager>.Instance.BossEventObject);
        }

        if (m_SpineAlpha != null)
        {
            // The spine object is destroyed immediately rather than at the end of the frame.
            // `m_SpineAlpha` is then set to null.
            DestroyImmediate(m_SpineAlpha.SelfObject, false);
            m_SpineAlpha = null;
        }

        if (m_CharacterManager != null)
            m_CharacterManager.AllUnSelected();

        // Clears the pause callback that `Awake` installed, so external pauses no longer reach
        // this destroyed GUI.
        ManagerManager.onPauseMethod = null;

        // Closes any exit popup still open from the arena or raid pause menu.
        DestroyInGamePauseExitPopup();
    }

    /// <summary>
    /// UFO 루인레가시 - 연관 스테이지 처리 : 게임 나가기 - 확인 버튼 클릭 시, 팝업 제거 처리 : 인게임 팝업이 로비화면에 생성되는 문제 처리(게임내 일시정지 -> 나가기 -> 확인 시, 인게임 팝업)
    /// </summary>
    public void DestroyInGamePauseExitPopup()
    {
        // Each pause handler is asked to close its exit popup only if that handler has been
        // assigned.
        if(ArenaPauseHandler != null)
        {
            ArenaPauseHandler.DestroyExitPopup();
        }

        if(EmergemceRaidPauseHandler != null)
        {
            EmergemceRaidPauseHandler.DestroyExitPopup();
        }
    }


    /// <summary>
    /// 루인레가시 - 월드보스 : 배속 버튼 처리
    /// </summary>
    public void OnClickWorldBossButton_Speed()
    {
        // On world-boss stages the speed button only shows a toast. It never changes the time
        // scale.
        string toast = HavanaString.GetCommonString(eHavanaStringKey.STRING_WORLDBOSS_NOT_CLICK_FAST_BUTTON_POPUP);
        BaseManager<UIManager>.Instance.ShowVolatilePopup(toast);
    }

    /// <summary>
    /// 루인레가시 - 월드보스 : 자동 버튼 처리
    /// </summary>
    public void OnClickWorldBossButton_Auto()
    {
        string toast = HavanaString.GetCommonString(eHavanaStringKey.STRING_WORLDBOSS_NOT_CLICK_AUTO_BUTTON_POPUP);
        BaseManager<UIManager>.Instance.ShowVolatilePopup(toast);
    }

    // #21339 룬엔진 : 정보 확인 함수
    // 주간보스 스킬 준비 상태 확인 및 표시	
    public void SetWorldBossSkillHelper()
    {
        // The skill helper is initialised only on world-boss stages. `m_StageTypeData` is set in
        // `_InitStart` and refreshed in `OnClickRepeatBattle`.
        if(m_StageTypeData != eStageTemplateTypeData.STAGE_TYPE_WORLD_BOSS)
        {
            return;
        }

        if(m_WorldBoss_SkillHelper != null)
        {
            m_WorldBoss_SkillHelper.Init();
        }
    }
}
