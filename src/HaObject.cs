/*
 * Sets up and tears down one scene character: it holds template, team and monster settings,
 * creates the matching game-side GameCharacter through CharacterManager, attaches movement and AI
 * components, gathers bones and hit materials, and loads the character's sound groups. InitObject
 * does the main setup and can run again on the same object, in which case it first removes the
 * previous character data. m_Object and InstanceData share a UUID, and each of their setters
 * copies it across, so they can be assigned in either order. Equipment changes run as coroutines
 * that decrement m_RunEquipWorkCount when they finish, and CompletePartsLoaded reads that count
 * together with m_listEquipWork.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;


using Ionic.Zlib;
using SimpleJSON;

public partial class HaObject : BaseObject
{
    /// <summary>
    /// Character template id. InitObject overwrites it and passes it to
    /// CharacterManager.AddCharacter, and DestroyOwnedSoundGroups uses it to find the template's
    /// sound groups.
    /// </summary>
    [SerializeField]
    protected int m_TemplateID = 1;

    // id 는 몬스터에만 유효
    [SerializeField]
    protected int m_MonsterID = 1; //eMonsterTemplate

    [SerializeField]
    protected int m_MonsterLevel = 1;

    /// <summary>
    /// Stays the monster team until InitObject assigns the team it is given.
    /// </summary>
    protected eHavanaTeamType m_Team = eHavanaTeamType.E_TEAM_MONSTER;

    [SerializeField]
    protected string m_OriginalPrefab = string.Empty;

    [SerializeField]
    private GameObject m_PrefabShadowObject;

    [SerializeField]
    private GameObject m_PrefabShadowObject_2;

    [SerializeField]
    private GameObject m_PrefabAllyTargeting;

    [SerializeField]
    private GameObject m_PrefabEnemyTargeting;

    [SerializeField]
    private GameObject m_PrefabMonsterTargeting;

    [SerializeField]
    private Transform m_bBoard;

    /// <summary>
    /// Instances created at runtime, kept out of serialization because they belong to one play
    /// session.
    /// </summary>
    [NonSerialized]
    private GameObject m_ShadowObject_2;

    [NonSerialized]
    private GameObject m_ShadowObject;

    [NonSerialized]
    private GameObject m_TargetingObject;

    /// <summary>
    /// Set to true only when InitObject is called with bTargetingObject true. Nothing in this code
    /// sets it back to false.
    /// </summary>
    [NonSerialized]
    private bool m_IsTargetingObject;

    [SerializeField]
    private bool m_NonTarget;

    [SerializeField]
    private float m_HitTime = 0.08f;

    [SerializeField]
    protected int m_MonsterAttribute = 0;

    [SerializeField]
    protected int m_MonsterDifficulty = 0;
    [SerializeField] public Material[] m_Material = null;

    [SerializeField]
    protected SkinnedMeshRenderer m_SkinMesh = null;

    [SerializeField]
    private float m_fDefaultSize = 1f;

    [SerializeField]
    private string m_strTutorialKey;
    public string TUTORIAL_KEY { get { return m_strTutorialKey; } }

    /// <summary>True while the character's AI is attacking (a battle tutorial step waits for it).</summary>
    public bool IsTutorialAttact()
    {
        // Returns false when no AI has been made yet, for example before InitObject has run.
        return AI != null && AI.CurrentStatus == eAIStatus.E_AI_STATUS_ATTACK;
    }

    public string ORIGINAL_PREFAB
    {
        get { return m_OriginalPrefab; }
        set { m_OriginalPrefab = value; }
    }

    // Effect 와 애니메이션이 서로 다른 경우
    // Effect,HITBOX를 애니메이션에 바인드
    // 사운드,PROPERTIES를 상태에 바인드
    protected eHavanaObjectState m_HavanaState = eHavanaObjectState.E_HAVANA_STATE_NONE;
    /// <summary>
    /// Read and written from outside through PrevHavanaState, along with
    /// m_fprevHavanaStateLifeTime.
    /// </summary>
    protected eHavanaObjectState m_PrevHavanaState = eHavanaObjectState.E_HAVANA_STATE_NONE;

    protected Material m_stateMaterial;

    protected List<GameObject> m_listStateEffectObject = null;


    /// <summary>
    /// Both lifetimes start at -1 until a state assigns them.
    /// </summary>
    protected float m_havanaStateLifeTime = -1;
    protected float m_fprevHavanaStateLifeTime = -1;

    /// <summary>
    /// Game-side character data. The OBJECT_DATA setter gives it the UUID of InstanceData when both
    /// are present.
    /// </summary>
    protected GameCharacter m_Object = null;
    protected GameCharacter m_Target = null;

    protected float m_LastTargetTime = 0f;

    // 넉백된 발판 높이
    protected Vector3 m_hitPosition = Vector3.zero;

    // 넉백연출 캐릭터의 Collider Enabled 조정용
    protected Collider m_objectCollider;

    /// <summary>
    /// InitObject destroys any existing AI or move component before it adds a new one, so a
    /// repeated init never leaves two of them on the object.
    /// </summary>
    protected BaseAI m_AI = null;
    protected BaseMove m_Move = null;

    /// <summary>
    /// InitObject sets this to false when the character has more than one attack and then copies it
    /// to the AI.
    /// </summary>
    protected bool m_bSingleAttack = true;
    protected bool m_bPullAnimation = false;
    protected bool m_bUnscaleHaObject = false;
    protected float m_LastShakeTime = 0f;

    /// <summary>
    /// Pending equipment work and the number of equipment coroutines still running. Both feed
    /// CompletePartsLoaded.
    /// </summary>
    protected List<stEquipWork> m_listEquipWork = new List<stEquipWork>();
    protected int m_RunEquipWorkCount = 0;

    protected Animator m_characterAnimator = null;
    protected Rigidbody m_Rigidbody = null;

    protected CharacterFactorTable m_factorTable = null;

    protected CharacterInstanceData m_characterInstanceData = null;

    // 마스터 스킬의 인덱스 따로 둠. 몬스터일 경우
    protected int m_nCurrentRunSkillIndex = -1;
    /// <summary>
    /// Both skill indexes start at -1, before any skill has run.
    /// </summary>
    protected int m_nCurrentHavanaSkillIndex = -1;

    protected bool m_bRunGameCameraSet = false;
    protected bool m_bRunHavanaCameraSet = false;
    protected GameObject m_CameraPathObject = null;
    protected bool m_bLastChangeSkillEnd = false;

    // Network
    protected HaObjectNeworkCharacter m_networkCharacter = null;

    // board
    protected BaseBoard m_ConditionTextBoard = null;
    protected BaseBoard m_ConditionIconBoard = null;

    private Calc_AngerFactor m_CalcAngerFuntion;
    public Action m_EndSkillEvent;
    private bool m_EventMovie;
    private bool m_bHitAnimationPlay;
    private bool m_bUseGuiControl;
    private MaterialPropertyBlock m_CirclePropertyBlock;

    private Dictionary<int, SkillInstance> m_dicAnimationSkillHash = new Dictionary<int, SkillInstance>();

    #region Public
    public HaObjectNeworkCharacter NETWORK_CHARACTER
    {
        get
        {
            // Looked up on first access and cached. If the component is missing, the field stays
            // null and the lookup is repeated on the next call.
            if (m_networkCharacter == null)
            {
                m_networkCharacter = GetComponent<HaObjectNeworkCharacter>();
            }

            return m_networkCharacter;
        }
    }

    public virtual GameCharacter OBJECT_DATA
    {
        get { return m_Object; }
        set
        {
            m_Object = value;
            // Together with the InstanceData setter, this keeps the game character's UUID equal to
            // the instance UUID whichever of the two is assigned last.
            if ((m_Object != null) && (InstanceData != null))
            {
                m_Object.UUID = InstanceData.UUID;
            }
        }
    }

    public bool RunGameCameraSet { get { return m_bRunGameCameraSet; } }
    public int RunSkillIndex { get { return m_nCurrentRunSkillIndex; } }

    public Vector3 OriginalPosition { get; set; }
    public Quaternion OriginalRotate { get; set; }

    public BaseMove MOVE_COMPONENT { get { return m_Move; } }

    public bool UNSCALE_HAOBJECT
    {
        get
        {
            return m_bUnscaleHaObject;
        }
        set
        {
            m_bUnscaleHaObject = value;

            // UnscaledTime lets the animator keep playing when Time.timeScale is changed. This
            // requires CharacterAnimator to be non-null, which it is only when Awake found an
            // Animator.
            if (value == true)
                this.CharacterAnimator.updateMode = AnimatorUpdateMode.UnscaledTime;
            else
                this.CharacterAnimator.updateMode = AnimatorUpdateMode.Normal;
        }
    }

    public eHavanaTeamType TeamType
    {
        get { return m_Team; }
    }

    public BaseAI AI
    {
        get { return m_AI; }
    }

    public Animator CharacterAnimator
    {
        get { return m_characterAnimator; }
    }

    public bool Active
    {
        get { return m_bActive; }
    }

    public eLanlefenObjectType LanlefenObjectType
    {
        get { return m_Type; }
    }

    public int CharacterTemplateID
    {
        get { return m_TemplateID; }
        set { m_TemplateID = value; }
    }

    public int MonsterTemplateID
    {
        get { return m_MonsterID; }
        set { m_MonsterID = value; }
    }

    public bool IS_MOVIE_ACTOR { get; set; }

    public int MonsterLevel
    {
        get { return m_MonsterLevel; }
        set { m_MonsterLevel = value; }
    }

    public int MonsterDifficulty
    {
        get { return m_MonsterDifficulty; }
        set { m_MonsterDifficulty = value; }
    }

    public int MonsterAttribute
    {
        get { return m_MonsterAttribute; }
        set { m_MonsterAttribute = value; }
    }

    public float DefaultSize
    {
        get { return m_fDefaultSize; }
        set { m_fDefaultSize = value; }
    }

    public eHavanaObjectState PrevHavanaState
    {
        get { return m_PrevHavanaState; }
        set { m_PrevHavanaState = value; }
    }

    public float PrevHavanaStateLifeTime
    {
        get { return m_fprevHavanaStateLifeTime; }
        set { m_fprevHavanaStateLifeTime = value; }
    }

    public CharacterStateEffect STATE_EFFECT { get; set; }
    public SkillHitEffect HIT_EFFECT { get; set; }


    public bool EventMovie
    {
        get { return m_EventMovie; }
        set { m_EventMovie = value; }
    }

    public bool MAKE_ANIMATION_EFFECT
    {
        set
        {
            m_bMakeAnimEffect = value;
            // Write-only switch. Setting it to false returns every pooled animation effect to
            // EffectPoolManager and empties the list, while setting it to true only raises the
            // flag.
            if (value == false)
            {
                foreach (stMakeAnimationEffectData data in listMakeAnimationEffectData)
                {
                    if (data.PrefabData != null)
                    {
                        BaseManager<EffectPoolManager>.Instance.DespawnData(data.PrefabData.transform);
                    }
                }
                listMakeAnimationEffectData.Clear();
            }
        }
    }

    public bool MAKE_SKILL_EFFECT
    {
        set
        {
            m_bMakeSkillEffect = value;
            if (value == false)
            {
                // Same cleanup as MAKE_ANIMATION_EFFECT, applied to skill effects.
                foreach (stMakeSkillEffectData data in listMakeSkillEffectData)
                {
                    if (data.PrefabData != null)
                    {
                        BaseManager<EffectPoolManager>.Instance.DespawnData(data.PrefabData.transform);
                    }
                }
                listMakeSkillEffectData.Clear();
            }
        }
    }

    public CharacterInstanceData InstanceData
    {
        get
        {
            return m_characterInstanceData;
        }
        set
        {
            m_characterInstanceData = value;
            // A null value is stored but leaves the UUIDs untouched. A non-null value copies its
            // UUID to this object and, if present, to the game character.
            if (m_characterInstanceData != null)
            {
                this.UUID = m_characterInstanceData.UUID;
                if (m_Object != null)
                {
                    m_Object.UUID = m_characterInstanceData.UUID;
                }
            }
        }
    }

    public CharacterFactorTable FactorTable
    {
        get { return m_factorTable; }
    }

    public GameCharacter ONCE_TARGET { get; set; }

    public GameCharacter SKILL_TARGET { get; set; }

    public GameCharacter FORCED_TARGET { get; set; }

    public Dictionary<string, HaObject> DicLinkObject { get { return m_dicLinkObject; } }
    #endregion

    protected Dictionary<string, Transform> m_dicBone = new Dictionary<string, Transform>();

    #region Property
    protected eLanlefenObjectType m_Type = eLanlefenObjectType.E_OBJECT_TYPE_CHARACTER;

    /// <summary>
    /// One slot per dot state in each of the three parallel arrays. Awake sets every m_arrDotState
    /// entry to -1.
    /// </summary>
    protected float[] m_arrDotState = new float[7];
    protected Material[] m_arrDotStateMaterial = new Material[7];
    protected List<GameObject>[] m_arrListDotStateEffectObject = new List<GameObject>[7];

    #endregion

    protected eAIType m_AIType = eAIType.E_AI_TYPE_DEFAULT;
    protected bool m_bActive = true;

    protected List<GameObject> m_listSelectEffect = new List<GameObject>();
    #region DebugTest
    protected List<JSONNode> m_listRushData = new List<JSONNode>();
    #endregion

    public Vector3 AnimationTempPosition { get { return m_hitPosition; } set { m_hitPosition = value; } }

    #region Equip Item
    protected List<ItemClientInfo> m_listEquipItem = new List<ItemClientInfo>();
    protected List<DefaultPartInfo> m_listDefaultPart = new List<DefaultPartInfo>();
    protected bool m_bEnableDefaultParts = true;
    public bool EnableDefaultParts
    {
        get
        {
            return m_bEnableDefaultParts;
        }
        set
        {
            m_bEnableDefaultParts = value;
            // Enabling starts a coroutine that rebuilds the default parts over later frames, while
            // disabling clears them at once.
            if (m_bEnableDefaultParts == true)
            {
                StartCoroutine(_RefreshDefaultParts());
            }
            else
            {
                _ClearDefaultParts();
            }
        }
    }
    protected List<stKnockBackData> m_listKnockBackData = new List<stKnockBackData>();
    #endregion

    protected Dictionary<string, HaObject> m_dicLinkObject = new Dictionary<string, HaObject>();
    protected List<stChangeData> m_listChangeData = new List<stChangeData>();

    List<stMakeSkillEffectData> listMakeSkillEffectData = new List<stMakeSkillEffectData>();
    List<stMakeAnimationEffectData> listMakeAnimationEffectData = new List<stMakeAnimationEffectData>();

    public Vector3 SyncPosition { get; set; }
    public int TreeIndex { get; set; }
    #region HavanaViewType _ Animation
    protected stChangeData m_lastChangeData = new stChangeData();

    /// <summary>
    /// Delegates indexed by skill view type and sized by COUNT. InitObject fills three slots, and
    /// only for the main instance, so the other slots, and all slots for other characters, stay
    /// null.
    /// </summary>
    HavanaViewTypeFunc[] m_HavanaViewFunc = new HavanaViewTypeFunc[(int)eHavanaSkillViewType.COUNT];

    protected bool m_bFirstChangeDataCheck = true;


    #region HitSkill

    /// <summary>
    /// Damage material data cached per GameObject.
    /// </summary>
    Dictionary<GameObject, stDamageMateriaData> m_dicDamageMaterialInfo = new Dictionary<GameObject, stDamageMateriaData>();

    private stDamageInfoData m_HitInfoData = new stDamageInfoData();

    List<stHitColorAnimationData> m_listHitValue = new List<stHitColorAnimationData>();

    protected eSkillUseType m_AttackerSkillUseType = eSkillUseType.E_SKILL_USE_TYPE_NORMAL;
    #endregion
    #endregion

    private bool m_bMakeAnimEffect = true;
    private bool m_bMakeSkillEffect = true;
    private Dictionary<string, float> m_dicMovieCharacterDefaultLightVaule = new Dictionary<string, float>();

    public Dictionary<string, float> DicMovieCharacterDefaultLightVaule
    {
        get { return m_dicMovieCharacterDefaultLightVaule; }
        set { m_dicMovieCharacterDefaultLightVaule = value; }
    }

    public override eObjectType GetObjectType()
    {
        return eObjectType.E_OBJECT_TYPE_HA_OBJECT;
    }

    /// <summary>
    /// Reusable scratch lists, kept as fields so they don't have to be allocated again.
    /// </summary>
    List<stMakeAnimationEffectData> m_TempDeleteList_Ani = new List<stMakeAnimationEffectData>();
    List<stMakeSkillEffectData> m_TempDeleteList_Skill = new List<stMakeSkillEffectData>();

    List<SkillStat> m_listSkillstat = new List<SkillStat>();

    List<stHitColorAnimationData> listDeleteHitValue = new List<stHitColorAnimationData>();

    List<ArrayDefaultPartInfo> m_DefaultPartInfoList = new List<ArrayDefaultPartInfo>();
    List<ItemClientInfo> m_ItemClientInfoList = new List<ItemClientInfo>();
    List<ArrayAttachInfo> m_AttachInfoList = new List<ArrayAttachInfo>();
    List<DefaultPartInfo> tempListPart = new List<DefaultPartInfo>();
    List<BaseObject> listcharacter = new List<BaseObject>();
    List<BaseObject> listHavanaDummyActive = new List<BaseObject>();

    public bool CompletePartsLoaded
    {
        get
        {
            // True only when no work is queued and no equipment coroutine is running. For example,
            // an empty queue with one coroutine still running (count 1) gives false, and an empty
            // queue with count 0 gives true.
            if ((m_listEquipWork.Count == 0) && (m_RunEquipWorkCount < 1))
            {
                return true;
            }

            return false;
        }
    }

    protected int m_AttackerSkillProperty = 0;

    public Collider ObjectCollider
    {
        get
        {
            // Cached on first access, in the same way as NETWORK_CHARACTER.
            if (m_objectCollider == null)
                m_objectCollider = GetComponent<Collider>();

            return m_objectCollider;
        }
    }
    #region MonoMethod

    public BaseAI GetAI()
    {
        if (m_AI != null)
        {
            // Returns m_AI, which is null when no AI has been made, so this gives the same result
            // as the AI property.
            return m_AI;
        }

        return null;
    }
    void Awake()
    {
        // Every value of m_arrDotState starts at -1 here, before InitObject or any state code
        // runs.
        m_CirclePropertyBlock = new MaterialPropertyBlock();

        for (int i = 0; i < m_arrDotState.Length; ++i)
        {
            m_arrDotState[i] = -1;
        }

        m_characterAnimator = GetComponent<Animator>();
        if (m_characterAnimator != null)
        {
            // Root motion drives the transform from the animations. AlwaysAnimate keeps the
            // animator updating even when the character is off-screen.
            m_characterAnimator.applyRootMotion = true;
            m_characterAnimator.cullingMode = AnimatorCullingMode.AlwaysAnimate;
        }

        HIT_EFFECT = GetComponent<SkillHitEffect>();
        STATE_EFFECT = GetComponent<CharacterStateEffect>();

        m_lastChangeData.Init();

        // Makes sure a Rigidbody exists. InitObject later turns it kinematic and switches off
        // gravity.
        m_Rigidbody = NGUITools.AddMissingComponent<Rigidbody>(SelfObject);
    }

    public void DestroyOwnedSoundGroups()
    {
        // Each manager and the template are checked in turn, and the method returns silently at
        // the first one that is missing.
        if (BaseManager<CharacterManager>.Instance == null)
            return;

        CharacterTemplateData characterData = BaseManager<CharacterManager>.Instance.GetTemplate(this.CharacterTemplateID);
        if ( characterData == null || characterData.SOUND_GROUP_LIST == null)
            return;

        if (BaseManager<HavanaSound>.Instance == null)
            return;

        // Unloads each group listed by the template, the same list LoadOwnSoundGroup loaded.
        foreach (string name in characterData.SOUND_GROUP_LIST)
        {
            BaseManager<HavanaSound>.Instance.UnloadSoundGroup(name);
        }
    }

    public virtual BaseObject InitObject(CharacterFactorTable factorTable, int nTemplateID, eHavanaTeamType team, eLanlefenObjectType lanlefenType, eAIType aiType, bool bTargetingObject = true, bool bCheckSkillCondition = true, bool bNavMeshMove = true)
    {
        // On a repeated init, the old character's sound groups are unloaded and it is removed from
        // CharacterManager before the new one is added.
        if (OBJECT_DATA != null)
        {
            this.DestroyOwnedSoundGroups();
            BaseManager<CharacterManager>.Instance.RemoveCharacter(OBJECT_DATA, false, false);
            OBJECT_DATA = null;
        }

        BaseManager<UIManager>.Instance.SetLoadingMessage("AddCharacter");

        m_TemplateID = nTemplateID;
        m_Team = team;
        m_AIType = aiType;
        m_Type = lanlefenType;


        // If InstanceData is already set, the OBJECT_DATA setter copies its UUID into the new
        // character as part of this assignment.
        OBJECT_DATA = BaseManager<CharacterManager>.Instance.AddCharacter(m_TemplateID, factorTable, this, bCheckSkillCondition);

        m_factorTable = factorTable;
        m_objectData = OBJECT_DATA.ObjectData;

        m_HitInfoData.Init();

        // Replaces any earlier move component with a fresh NavMeshMove, which is given this object
        // as its Parent before Init.
        if (bNavMeshMove == true)
        {
            if (m_Move != null)
            {
                Destroy(m_Move);
            }
            m_Move = SelfObject.AddComponent<NavMeshMove>();
            m_Move.Parent = this;
            m_Move.Init();
        }

        GameCharacter character = OBJECT_DATA;
        if (character != null)
        {
            if (InstanceData != null)
            {
                // Skills are applied only when instance data exists. They come from the local
                // user's skill list, looked up by the instance UUID, and DebugManager timer 300
                // brackets the step.
                character.CHAR_INSTANCE_DATA = InstanceData;

                BaseManager<DebugManager>.Instance.StartTimer(300);
                BaseManager<UIManager>.Instance.SetLoadingMessage("ApplyCharacterSkill");

                List<SkillInstanceData> skillDataList = BaseManager<UserManager>.Instance.GetSelf().Skill_Instance.GetSkillDataList(InstanceData.UUID);
                character.ApplyCharacterSkill(skillDataList, bCheckSkillCondition);

                BaseManager<DebugManager>.Instance.EndTimer("ApplyCharacterSkill", 300);
            }
            character.TreeIndex = this.TreeIndex;
            // For example, an attack count of 2 gives false, and a count of 1 or 0 gives true.
            m_bSingleAttack = (character.GetAttackCount() > 1) ? false : true;
        }

        BaseManager<DebugManager>.Instance.StartTimer(301);
        BaseManager<UIManager>.Instance.SetLoadingMessage("MakeAI");

        //인스턴스 정보가 있는 경우에만 View 타입함수를 만들어줌
        if (InstanceData != null)
        {
            // The main instance gets its view-type functions. Any other instance drops its skinned
            // mesh reference instead.
            if (InstanceData.IsMain)
            {
                m_HavanaViewFunc[(int)eHavanaSkillViewType.VIEW_TYPE_NONE] = _ViewTypeNone;
                m_HavanaViewFunc[(int)eHavanaSkillViewType.VIEW_TYPE_ONE_TARGET] = _ViewTypeOneTarget;
                m_HavanaViewFunc[(int)eHavanaSkillViewType.VIEW_TYPE_AREA_IN] = _ViewTypeAreaIn;
            }
            else
            {
                if (m_SkinMesh != null)
                {
                    m_SkinMesh = null;
                }
            }
        }

        if (m_AI != null)
        {
            Destroy(m_AI);
        }

        // The AI is built from m_AIType. If MakeAI returns null, m_AI stays null and the setup
        // below is skipped. The character is set before the status changes to idle.
        m_AI = BaseManager<AIManager>.Instance.MakeAI(m_AIType, SelfObject);
        if (m_AI != null)
        {
            m_AI.SetCharacter(OBJECT_DATA);
            m_AI.ChangeStatus(eAIStatus.E_AI_STATUS_IDLE);
            m_AI.Parent = this;
            m_AI.m_bSingleAttack = m_bSingleAttack;
            m_AI.InitNavArea();
        }

        BaseManager<DebugManager>.Instance.EndTimer("MakeAI", 301);

        // Clears the idle effects.
        OBJECT_DATA.ListIdleEffect.Clear();

        m_dicBone.Clear();
        // Rebuilds the bone lookup from the child named BONE_ROOT.
        _GetBone(m_dicBone, GetChildByName(SelfTransform, HavanaGlobal.BONE_ROOT));

        _GetHitMaterial();

        // A kinematic body without gravity lets the transform be driven by root motion and
        // movement code, while interpolation and continuous detection still apply.
        Rigidbody body = GetComponent<Rigidbody>();
        if (body != null)
        {
            body.interpolation = RigidbodyInterpolation.Interpolate;
            body.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
            body.useGravity = false;
            body.isKinematic = true;
        }

        if (bTargetingObject == true)
        {
            m_IsTargetingObject = bTargetingObject;
            _CreateTargetingObject();
        }
        // Only a material whose shader name contains "MatCap" is recorded as the base material.
        // Reading smr.material gives this renderer its own material instance.
        SkinnedMeshRenderer smr = this.SelfObject.GetComponentInChildren<SkinnedMeshRenderer>();

        if ( smr != null && smr.material != null && smr.material.shader.name.Contains("MatCap") == true )
        {
            OBJECT_DATA.BASE_MATERIAL = smr.material;
        }

        // Runs as a coroutine, so InitObject returns before the sounds have finished loading.
        StartCoroutine(this.LoadOwnSoundGroup());

        return OBJECT_DATA;
    }

    private IEnumerator LoadOwnSoundGroup()
    {
        if (OBJECT_DATA == null)
            yield break;

        CharacterTemplateData charTemplate = OBJECT_DATA.ObjectData;
        if (charTemplate != null && charTemplate.SOUND_GROUP_LIST != null && charTemplate.SOUND_GROUP_LIST.Count > 0)
        {
            // The bundle is loaded once and each group is loaded in turn, each one awaited before
            // the next. Volume is then applied and the bundle unloaded. An empty or missing list
            // skips all of this.
            BaseManager<HavanaSound>.Instance.LoadSoundBundle();
            foreach (string soundGroupName in charTemplate.SOUND_GROUP_LIST)
            {
                yield return StartCoroutine(BaseManager<HavanaSound>.Instance.LoadSoundGroup(soundGroupName));
            }
            BaseManager<HavanaSound>.Instance.SoundVolumeSetting();
            BaseManager<HavanaSound>.Instance.UnloadSoundBundle();
        }
    }

    void OnDestroy()
    {
        // Runs the die process first, then unregisters from HaObjectManager when that manager
        // still exists.
        _MakeDieProcess();

        m_Material = null;

        if (BaseManager<HaObjectManager>.Instance != null)
        {
            BaseManager<HaObjectManager>.Instance.RemoveObject(this, true);
        }
        Destroy(SelfObject);
    }

    #endregion

    #region Equip Item

    /// <summary>
    /// Each EquipWorkOperation coroutine does its work and then decrements m_RunEquipWorkCount.
    /// Null input skips the work but still decrements, which keeps CompletePartsLoaded from staying
    /// false.
    /// </summary>
    private IEnumerator EquipWorkOperationUseListItem(List<ItemInstanceInfo> listItemInfo, bool bRefreshDefaultParts)
    {
        if (listItemInfo != null)
        {
            yield return StartCoroutine(_UseListItemInstance(listItemInfo));
            RefreshItemStat();

            if (bRefreshDefaultParts == true)
            {
                yield return StartCoroutine(_RefreshDefaultParts());
            }
        }
        m_RunEquipWorkCount--;
    }

    /// <summary>
    /// Refreshes only the default part of the equipped item's sub type, not every part.
    /// </summary>
    private IEnumerator EquipWorkOperationUseItem(ItemInstanceInfo itemInfo, bool bRefreshDefaultParts)
    {
        if (itemInfo != null)
        {
            yield return StartCoroutine(_UseItemInstance(itemInfo));
            RefreshItemStat();

            if (bRefreshDefaultParts == true)
            {
                yield return StartCoroutine(_RefreshDefaultPart(itemInfo.Template.ItemSubType));
            }
        }
        m_RunEquipWorkCount--;
    }

    /// <summary>
    /// Clears the items first, so that the default parts refreshed afterwards fill the slots they
    /// leave empty.
    /// </summary>
    private IEnumerator EquipWorkOperationClearItem(bool bRefresh)
    {
        _ClearEquipItemInstance();
        if (bRefresh == true)
        {
            yield return StartCoroutine(_RefreshDefaultParts());
        }
        RefreshItemStat();
        m_RunEquipWorkCount--;
    }

    /// <summary>
    /// A preview always refreshes the default part for the previewed sub type, with no flag to turn
    /// that off.
    /// </summary>
    private IEnumerator EquipWorkOperationPreviewItem(ItemInstanceInfo itemInfo)
    {
        if (itemInfo != null)
        {
            yield return StartCoroutine(_ShowPreviewItem(itemInfo));
            RefreshItemStat();
            yield return StartCoroutine(_RefreshDefaultPart(itemInfo.Template.ItemSubType));
        }
        m_RunEquipWorkCount--;
    }

    private IEnumerator EquipWorkOperationDefaultPartSubType(eItemSubTypeData subType)
    {
        yield return StartCoroutine(_RefreshDefaultPart(subType));
        m_RunEquipWorkCount--;
    }

    private IEnumerator EquipWorkOperationRefreshDefaultParts()
    {
        yield return StartCoroutine(_RefreshDefaultParts());
        m_RunEquipWorkCount--;
    }

    private IEnumerator EquipWorkOperationUnEquipItemInstance(ItemInstanceInfo itemInfo)
    {
        // Detaches the item first, so the default part for its sub type can be refreshed into the
        // empty slot before stats are recalculated.
        if (itemInfo != null)
        {
            _DetachEquipItemByInstance(itemInfo);
            yield return StartCoroutine(_RefreshDefaultPart(itemInfo.Template.ItemSubType));
            RefreshItemStat();
        }
        m_RunEquipWorkCount--;
    }

    private IEnumerator EquipWorkOperationUnEquipItemSubType(eItemSubTypeData subType)
    {
        _DetachEquipItemBySubType(subType);
        yield return StartCoroutine(_RefreshDefaultPart(subType));
        RefreshItemStat();
        m_RunEquipWorkCount--;
    }

    /// <summary>
    /// Leaves early when there is no instance data or the costume for this sub type is not valid.
    /// With the costume view on, it removes the current equipped or default part and attaches the
    /// costume resources. With it off, it removes the costume parts and restores the equipped part
    /// item, or the default part when none is equipped.
    /// </summary>
    private IEnumerator CostumeWorkOperationViewItemSubType(eItemSubTypeData subType)
    {
        if (InstanceData == null)
        {
            yield break;
        }

        if (InstanceData.IsValidCostume(subType) == false)
        {
            yield break;
        }

        ItemInstanceInfo itemInfo = InstanceData.GetCostumeItem(subType);
        ItemClientInfo equipItem = null;
        // Finds the client wrapper whose instance is the costume item. It stays null when none
        // matches.
        foreach (ItemClientInfo equipitem in m_listEquipItem)
        {
            if (equipitem.ItemInstance == itemInfo)
            {
                equipItem = equipitem;
                break;
            }
        }

        if (InstanceData.IsCostumeView(subType) == true)
        {
            if (InstanceData.IsValidPart(subType))
            {
                _DetachObjectEquipItem(subType);
            }
            else
            {
                _DeleteDefaultParts(subType);
            }

            CostumeItemTemplate costumeTemplate = itemInfo.Template as CostumeItemTemplate;
            // LIST_REPLACE_SUB_TYPE and LIST_RESOURCE_ID are read by the same index. For example,
            // a match at index 1 attaches the resource at index 1, and every matching index is
            // attached.
            for (int i = 0; i < costumeTemplate.LIST_REPLACE_SUB_TYPE.Count; i++)
            {
                if (costumeTemplate.LIST_REPLACE_SUB_TYPE[i] == subType)
                {
                    yield return _AttachEquipItem(equipItem, costumeTemplate.LIST_RESOURCE_ID[i], costumeTemplate.LIST_REPLACE_SUB_TYPE[i], itemInfo.ItemLevel, itemInfo.Template.AssetBundleName);
                }
            }
        }
        else
        {
            _DeleteCostumeReplaceParts(subType);
            ItemInstanceInfo partItemInfo = InstanceData.GetPartItem(subType);
            if (partItemInfo != null)
            {
                yield return StartCoroutine(_RefreshEquipItem(partItemInfo));
            }
            else
            {
                yield return StartCoroutine(_RefreshDefaultPart(subType));
            }
        }
    }

    void _DetachEquipItemByInstance(ItemInstanceInfo instanceInfo)
    {
        // Matches items by UUID. The break right after Remove ends the loop before the enumerator
        // moves again, since a List rejects further enumeration once it has been modified.
        foreach (ItemClientInfo item in m_listEquipItem)
        {
            if (item == null)
            {
                continue;
            }

            if (instanceInfo.UUID == item.ItemInstance.UUID)
            {
                // Resets the item's state, deletes its attached objects, removes it from the list
                // and unequips it from the instance data, in that order.
                item.ItemInstance.ItemState = eItemInstanceState.E_ITEM_INSTANCE_STATE_NONE;
                item.DeleteObjectAll();

                m_listEquipItem.Remove(item);

                if (InstanceData != null)
                {
                    InstanceData.UnEquipItem(instanceInfo);
                }
                break;
            }
        }
    }
    #endregion
}
