/*
 * A skill object that runs in two phases. Init reads the skill's tuning from its template: target
 * count, dot interval and duration, damage delay and attach bone. After that the caller runs
 * UpdateSkill each frame, which spawns queued effects, runs damage-over-time ticks and the delayed
 * activation by switching the skill's sphere or box collider on and off, and reports progress as
 * an eSkillUpdateResult. Template must be assigned before Init, and the Owner property keeps this
 * skill registered with its character. Protected helpers let derived skills filter targets by
 * team, destination type and view cone, trim hits to a target budget that also records LastTarget,
 * play hit effects, pull targets and launch follow-up skills, while DestroySkill clears per-use
 * state and removes or despawns child objects.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class SkillBase : BaseObject
{
    /// <summary>
    /// Effect spawn requests queued by MakeEffect; each entry carries either a cached prefab or an
    /// asset load in progress, and UpdateSkill spawns it and drops it from this list once it can.
    /// </summary>
    public List<stSkillEffectData>      m_ListSkillEffectData   = new List<stSkillEffectData>();
    /// <summary>
    /// Emptied in Init and in DestroySkill.
    /// </summary>
    public List<GameObject>             m_listChildEffectObject = new List<GameObject>();
    /// <summary>
    /// Written only through EndSpwanerEffect, which SetEffect registers as the callback of any
    /// Spawner found on a spawned effect.
    /// </summary>
    protected bool                      m_bEndSpwanerEffect     = true;  //스폰너가 종료될때 다시 스폰하지않는다.
    
    /// <summary>
    /// Reset to false in Init.
    /// </summary>
    protected bool m_bFirstDot;
    protected GameCharacter             m_Owner;                        //오너는? 만든놈
    protected SkillInstance             m_instance;                     //인스탄스는?
    protected Skill_TemplateData        m_Template;                     //만들때 템플릿은?
    protected bool                      m_bDotSkill;                    //닷 스킬인가?
    protected int                       m_nDotIndex;                    //닷 스킬은 어떤 도트 인가?
    protected bool                      m_bEnd;                         //스킬이 끝낫는가?
    protected bool                      m_bDelaySkill;                  //딜레이 스킬인가?

    protected float                     m_fElapsedTime;                 //누적시간
    protected float                     m_fDelayElapsedTime;            //딜레이 스킬 누적시간

    /// <summary>
    /// NonSerialized applies only to m_fIntervalTime, the field directly below.
    /// </summary>
    [NonSerialized]
    private float                       m_fIntervalTime;                //인터벌 시간
    /// <summary>
    /// Length of the damage delay read from DAMAGE_DELAY_TIME; UpdateSkill compares
    /// m_fDelayElapsedTime against it before switching the collider back on.
    /// </summary>
    private float                       m_fDelayTime;                   //딜레이 시간

    /// <summary>
    /// Dot ticks still to come: set in Init from DOT_TIME and DOT_INTERVAL, lowered by one in each
    /// EndDot, and DotSkillEnd turns true at zero or below.
    /// </summary>
    private int                         m_nIntervalRestAttack;          //몇번 찍어야 하는가? 0이 되면 끝낸다.
    /// <summary>
    /// True between StartDot and the next EndDot; UpdateSkill only measures an interval while it is
    /// set.
    /// </summary>
    private bool                        m_bDotStart;                    //도트 스킬 시작했는가 ?
    /// <summary>
    /// True while a damage delay is running; the dot branch of UpdateSkill stays off until it
    /// clears.
    /// </summary>
    private bool                        m_bDelayStart;                  //딜레이 시작했는가 ?
    private string                      m_strAttachBoneName = string.Empty;      // 어태치가 키값 
    private int                         m_nAttachSkill;                 //스킬은 어테치 인가?
    /// <summary>
    /// When true, TargetEndSkill and SkillEndSkill create no follow-up skill.
    /// </summary>
    private bool                        m_bEndSkillType     = false;    //어떤 타입이든 엔드스킬 스킬 체크 했냐?
    /// <summary>
    /// Full cone width in degrees; _TargetCheck accepts circle-range targets within half of it on
    /// either side of the facing.
    /// </summary>
    private float                       m_fAngle;                       //스킬 생성 범위 앵글
    private eSkillTemplateRangeType     m_RangeType;                    //스킬 생성 범위
    /// <summary>
    /// MAX_TARGET from the template; zero means _CalcTarget keeps every hit.
    /// </summary>
    private int                         m_nMaxDestCount;                //스킬 최대 각수
    /// <summary>
    /// Remaining target budget, refilled from m_nMaxDestCount by Init and _InitDestCount and spent
    /// by _CalcTarget.
    /// </summary>
    private int                         m_nDestCount;                   //스킬 타겟 카운트
    private int                         m_nDuplicate;                   //타겟 중복 히트 기준
    private int                         m_nCoolTimeSkill;               //쿨타임적용 유무
    private bool                        m_nDelaySkill;                  //딜레이 스킬이냐?
    /// <summary>
    /// Set by _CalcTarget to the last kept hit; SkillEndSkill aims at it, AttackRender draws from
    /// it and DestroySkill clears it.
    /// </summary>
    public GameCharacter                LastTarget;                     //타켓

    private eSkillTemplateDestType      m_destType;                 //타겟 타입

    /// <summary>
    /// While true, UpdateSkill returns DOT_WAIT at once, so queued effects are not spawned and no
    /// timer advances.
    /// </summary>
    protected bool                      m_bPause = false;
    /// <summary>
    /// Set from outside; _TargetCheck uses it to decide which characters count as targets.
    /// </summary>
    public eSkillTemplateDestType DestType     { get { return m_destType; }  set { m_destType = value; } }

    public eSkillTemplateRangeType  RangeType  { get { return m_RangeType;}  set { m_RangeType = value; } }
    public float Angle              { get { return m_fAngle; }              set { m_fAngle = value; } }
    public GameCharacter Owner
    {
        get
        {
            return m_Owner;
        }

        set
        {
            // The previous owner drops this skill before the new one adds it, so through this
            // setter a skill sits in one owner's list at a time; null only unregisters, and
            // assigning the same owner removes then re-adds it.
            if( Owner != null )
                Owner.RemoveSkillObject(this);
            m_Owner = value;
            if (Owner != null)
                Owner.AddSkillObject(this);
        }
    }
    public SkillInstance Skill_Instance { get { return m_instance;}     set { m_instance = value; } }

    public Skill_TemplateData Template  { get { return m_Template;}     set { m_Template = value; } }

    public bool EndSkillType    { get { return m_bEndSkillType; }   set { m_bEndSkillType = value; } }
    
    public bool DotSkill        { get { return m_bDotSkill; }       set { m_bDotSkill = value; } }    //닷 스킬인가?
    /// <summary>
    /// With three ticks left this is false; after three EndDot calls the counter reaches 0 and it
    /// turns true. It is also true while the counter was never filled and is still 0.
    /// </summary>
    public bool DotSkillEnd     { get { return m_nIntervalRestAttack <= 0; } }
    public int DotIndex         { get { return m_nDotIndex; }       set { m_nDotIndex = value; } }

    public bool DelaySkill      { get { return m_bDelaySkill; }     set { m_bDelaySkill = value; } }  //딜레이 스킬인가?

    public int AttachSkill      { get { return m_nAttachSkill; } }
    public string AttachBoneName { get { return m_strAttachBoneName; } }
    /// <summary>
    /// Passed on to follow-up skills created by TargetEndSkill and SkillEndSkill; DestroySkill
    /// resets it to SKILL_START.
    /// </summary>
    public eSkillComboType ComboType { get; set; }

    public int ComboNumber { get; set; }

    public bool ForceSkill { get; set; }

    //스탯에의한 쿨타임 차이
    public float StatCooltime { get; set; }

    //중복 스킬 가능회수
    public int Duplicate
    {
        get
        {
            return m_nDuplicate;
        }
    }

    //쿨타임 적용 타입
    public int CoolTimeSkill
    {
        get
        {
            return m_nCoolTimeSkill;
        }
    }

    /// <summary>
    /// Copied from Skill_Instance in Init when there is one, and reset to 0 by DestroySkill.
    /// </summary>
    public int ApplyState { get; set; }

    public bool PAUSE
    {
        get
        {
            return m_bPause;
        }
        set
        {
            m_bPause = value;
        }
    }

    /// <summary>
    /// Every skill reports the same object type here; GetSkillType below is virtual and returns
    /// NONE at this level.
    /// </summary>
    public override eObjectType GetObjectType()
    {
        return eObjectType.E_OBJECT_TYPE_SKILL;
    }

    public virtual eSkillType GetSkillType()
    {
        return eSkillType.E_SKILL_TYPE_NONE;
    }

    /// <summary>
    /// Callback handed to a Spawner in SetEffect; the argument is unboxed to bool, so anything
    /// other than a boxed bool throws.
    /// </summary>
    public void EndSpwanerEffect( object bEnd )
    {
        m_bEndSpwanerEffect = (bool)bEnd;
    }
    
    /// <summary>
    /// Replays a stored effect description by name; the PrefabData and operation already inside
    /// skillEffectData are not used, the prefab is looked up or loaded again.
    /// </summary>
    public void MakeEffect(stSkillEffectData skillEffectData, BaseObject targetObject = null )
    {


        MakeEffect(skillEffectData.strEffectName, targetObject, skillEffectData.BoneTransform, skillEffectData.bWorld, skillEffectData.offset, skillEffectData.scale, skillEffectData.adjustScale);
    }

    /// <summary>
    /// Queues an effect instead of spawning it: a prefab EffectPoolManager already holds is stored
    /// directly, otherwise an asynchronous load from the effect_data bundle is started and stored.
    /// Either way SetEffect only runs from the next UpdateSkill call, and only while this skill is
    /// updated and not paused.
    /// </summary>
    public void MakeEffect(string strEffectName, BaseObject targetObject, Transform boneTransform, bool bWorld, Vector3 offset, Vector3 scale, bool bAdjustScale = false )
	{
        // An empty name queues nothing.
        if (string.IsNullOrEmpty(strEffectName))
            return;
        AssetBundleLoadAssetOperation operation = null;
        GameObject prefabObject = BaseManager<EffectPoolManager>.Instance.GetPrefabObject(strEffectName);
        if (prefabObject == null)
        {
            operation = AssetBundleManager.LoadAssetAsync("effect_data", strEffectName, typeof(GameObject));
            // No load could be started, so the request is dropped; every queued entry therefore
            // has either a prefab or an operation.
            if (operation == null)
                return;
        }

		stSkillEffectData skillEffectData = new stSkillEffectData();
		skillEffectData.PrefabData = prefabObject;
		skillEffectData.operation = operation;
		skillEffectData.TargetObject = targetObject;
		skillEffectData.BoneTransform = boneTransform;
		skillEffectData.bWorld = bWorld;
        // Scale adjustment stays off unless the caller asks for it, since this overload defaults
        // bAdjustScale to false while SetEffect defaults it to true.
        skillEffectData.adjustScale = bAdjustScale;
        skillEffectData.offset = offset;
		skillEffectData.scale = scale;
		m_ListSkillEffectData.Add( skillEffectData);
    }

	

    /// <summary>
    /// Formats an enum value with "F", which for a single named member gives its name, for example
    /// the text EFFECT_HIT for eSkillClientDataProperty.EFFECT_HIT.
    /// </summary>
    public static string GetString( Enum enumProperty)
    {
        return enumProperty.ToString("F");
    }

    /// <summary>
    /// Clears per-use state: unregisters from the owner, drops queued effect requests without
    /// waiting for running loads, resets timers, counters, targeting and combo values, then
    /// disposes of child objects. PAUSE keeps its value.
    /// </summary>
    public virtual void DestroySkill()
    {
        if (Owner != null)
            Owner.RemoveSkillObject(this);

        m_ListSkillEffectData.Clear();
        m_listChildEffectObject.Clear();

        
        // Assigned to the field rather than through Owner, because the owner was already told to
        // drop this skill above and the setter would call RemoveSkillObject a second time.
        m_Owner = null;
        m_instance              = null;
        m_Template              = null;
        m_bDotSkill              = false;
        m_bDelaySkill            = false;
        m_nDotIndex              = 0;
        m_fElapsedTime           = 0;
        m_fDelayElapsedTime      = 0;
        m_fIntervalTime          = 0;
        m_fDelayTime             = 0;
        m_nIntervalRestAttack    = 0;
        m_bDotStart              = false;
        m_bDelayStart            = false;
        m_nAttachSkill           = 0;
        m_strAttachBoneName      = string.Empty;
        m_bEndSkillType          = false;
        m_fAngle                 = 0;
        m_RangeType              = eSkillTemplateRangeType.E_RANGE_TYPE_NONE;
        m_nMaxDestCount          = 0;
        m_nDestCount             = 0;
        m_nDuplicate             = 0;
        LastTarget               = null;

        ComboType = eSkillComboType.SKILL_START;
        ComboNumber              = 0;
        ForceSkill               = false;
        StatCooltime             = 0.0f;
        
        ApplyState = 0;

       // Child effects still attached to this skill are removed: those carrying DeadTime go
       // through DespawnEffect, the rest are destroyed.
       for (int i=0;i<SelfTransform.childCount;i++)
        {
            Transform temp = SelfTransform.GetChild(i);
            if (temp == null) continue;
            DeadTime deadtime = temp.GetComponent<DeadTime>();
            if( deadtime != null )
            {
                deadtime.DespawnEffect();
                // Steps the index back so this slot is read again on the next pass; the loop
                // relies on the despawned child no longer being under SelfTransform.
                --i;
            }
            else
            {
                // Object.Destroy takes effect at the end of the frame, so the child keeps its slot
                // and the index simply advances.
                UnityEngine.GameObject.Destroy(SelfTransform.GetChild(i).gameObject);
            }
            
        }
    }
    
    /// <summary>
    /// Template must be set first; Skill_Instance may be null. Reads all tuning values, works out
    /// the dot tick count, then starts either the damage delay or the dot; when a delay exists the
    /// dot is not started here and the delay branch of UpdateSkill runs first.
    /// </summary>
    public override void Init()
    {
        if ( Skill_Instance != null)
        {
            ApplyState = Skill_Instance.ApplyState;
        }

        m_nAttachSkill = Template.GetInteger(eSkillTemplateProperty.ATTACH_TYPE);
        m_strAttachBoneName = Template.GetString(eSkillTemplateProperty.ATTACH_BONE_NAME);
        
        m_fIntervalTime = Template.GetFloat(eSkillTemplateProperty.DOT_INTERVAL);
        m_fDelayTime    = Template.GetFloat(eSkillTemplateProperty.DAMAGE_DELAY_TIME);
        m_nMaxDestCount = Template.GetInteger(eSkillTemplateProperty.MAX_TARGET);
        // The target budget starts full for each use.
        m_nDestCount    = m_nMaxDestCount;
        m_nDuplicate    = Template.GetInteger(eSkillTemplateProperty.DUPLICATE);
        m_nCoolTimeSkill= Template.GetInteger(eSkillTemplateProperty.COOLTIME_SKILL);

        float fDotTime = Template.GetFloat(eSkillTemplateProperty.DOT_TIME);
        // Both values must be non-zero; otherwise the counter keeps its earlier value, 0 after
        // DestroySkill, and a dot skill ends on its first dot update. Adding 0.49 before
        // truncating rounds a fraction of 0.51 or more up: DOT_TIME 2.5 with interval 1 gives
        // 2.99, so 2; DOT_TIME 2.6 gives 3.09, so 3.
        if (m_fIntervalTime != 0 && fDotTime != 0.0f)
        {
            m_nIntervalRestAttack = (Int32)(fDotTime / m_fIntervalTime + 0.49f);
            // The 2.6 example therefore ends with 4 ticks in total.
            ++m_nIntervalRestAttack;                                                // 처음 히트 해 줘야 하므로 1번 빼준것을 더해준다.
        }

        int nDamageType = Template.GetInteger( eSkillTemplateProperty.DAMAGE_TYPE);
        //처리해야되는 타입인가
        if (nDamageType == (int)eSkillDamageType.E_DOT)
        {
            //n초 마다 n만큼 체력이 닳는 도트 대미지 스킬
            DotSkill    = true;
            // DotIndex holds the raw DAMAGE_TYPE value; CharacterStateDotEffect compares it with
            // E_DOT_LITTLE_POSION and passes it on to ApplyDot.
            DotIndex    = nDamageType;
        }

        m_bFirstDot = false;
        //일정시간 이후 폭팔 홍염 스킬 같은거.
        float fDelayTime = Template.GetFloat(eSkillTemplateProperty.DAMAGE_DELAY_TIME);
        // A damage delay takes priority over the dot: the range collider is switched off now and
        // back on by UpdateSkill once m_fDelayTime has passed.
        if (fDelayTime != 0.0f)
        {
            DelaySkill  = true;
            // DotIndex is written here for non-dot skills too, so it carries DAMAGE_TYPE whenever
            // a delay exists.
            DotIndex    = nDamageType;
            m_bDelayStart = true;
            SetDelayTime(false);

        }
        else
        {
            // Without a delay a dot skill starts at once, which switches its collider off until
            // the first EndDot.
            if (DotSkill)   // 폭팔시간 있으면 우선 처리
                StartDot();
        }
        
        //처리해야하는 남은 시간
        m_bEnd          = false;

        // The child effect list starts empty for each use.
        m_listChildEffectObject.Clear();
    }
    
    /// <summary>
    /// Called once per update by whatever drives the skill. Checks run in this order: pause,
    /// spawning of queued effects, owner and end checks, then either the dot timer (a dot skill
    /// with no delay running) or the delay timer, and finally a plain OK. Effects are spawned even
    /// when the method then reports NOT_OWNER or END.
    /// </summary>
    public virtual eSkillUpdateResult UpdateSkill()
    {
        // A paused skill reports DOT_WAIT whatever kind it is.
        if (PAUSE == true) return eSkillUpdateResult.E_SKILL_UPDATE_RESULT_DOT_WAIT;
        if(m_ListSkillEffectData.Count > 0)
        {
            // Entries to remove are collected in m_ListDeleteTemp and taken out after the loop, so
            // the list is not changed while it is being indexed.
            for(int i= 0; i < m_ListSkillEffectData.Count; i ++)
            {
                var skillEffectData = m_ListSkillEffectData[i];
                if (skillEffectData.PrefabData == null)
                {
                    // A still-loading entry stays queued and is checked again on the next update.
                    if (skillEffectData.operation.IsDone())
                    {
                        var effObject = skillEffectData.operation.GetAsset<GameObject>();
                        // A finished load that yields no GameObject is dropped without an effect;
                        // a loaded prefab is handed to EffectPoolManager through AddPoolData
                        // before it is spawned.
                        if (effObject != null)
                        {
                            BaseManager<EffectPoolManager>.Instance.AddPoolData(effObject);
                            SetEffect(true, skillEffectData.TargetObject, effObject, skillEffectData.BoneTransform, skillEffectData.offset, skillEffectData.scale, skillEffectData.bWorld, skillEffectData.adjustScale);
                        }
                        m_ListDeleteTemp.Add(skillEffectData);
                    }
                }
                else
                {
                    // Cached prefabs spawn on the first update after they were queued.
                    SetEffect(true, skillEffectData.TargetObject, skillEffectData.PrefabData, skillEffectData.BoneTransform, skillEffectData.offset, skillEffectData.scale, skillEffectData.bWorld, skillEffectData.adjustScale);
                    m_ListDeleteTemp.Add(skillEffectData);
                }
            }
            for (int i = 0; i < m_ListDeleteTemp.Count; ++i)
            {
                m_ListSkillEffectData.Remove(m_ListDeleteTemp[i]);
            }
            m_ListDeleteTemp.Clear();
        }
        if (m_Owner == null)
            return eSkillUpdateResult.E_SKILL_UPDATE_RESULT_NOT_OWNER;

        if (m_bEnd)
            return eSkillUpdateResult.E_SKILL_UPDATE_RESULT_END;

        // The dot branch runs for dot skills once no delay is pending; a delayed dot skill goes
        // through the delay branch first.
        if (m_bDelayStart == false && DotSkill)
        {
            // All ticks used: the skill reports END on every update from now on.
            if (DotSkillEnd)
                return eSkillUpdateResult.E_SKILL_UPDATE_RESULT_END;

            // An elapsed time of exactly zero, as on the first update after Init or after an
            // overshoot of exactly 0, counts one tick at once through EndDot, which also switches
            // the collider on and clears m_bDotStart.
            if(m_fElapsedTime == 0.0f)
            {
                EndDot();
            }


            // smoothDeltaTime is Unity's smoothed frame time, so ticks follow an averaged frame
            // duration rather than the raw one.
            m_fElapsedTime += Time.smoothDeltaTime;
            // The interval is only measured while a dot is started through StartDot; otherwise OK
            // is returned on each update while the time keeps adding up.
            if (m_bDotStart)
            {
                if (m_fElapsedTime >= m_fIntervalTime)
                {
                    // Overshoot past the interval: with interval 1.0 and elapsed 1.08 this leaves
                    // 0.08.
                    float fTempDeltaTime = m_fElapsedTime - m_fIntervalTime;
                    EndDot();

                    // Restored after EndDot, which zeroes the timer, so the next interval starts
                    // at 0.08 in that example and ticks do not drift with frame length.
                    m_fElapsedTime = fTempDeltaTime;    // 시간 끊어지지 않게.
                    
                    return eSkillUpdateResult.E_SKILL_UPDATE_RESULT_OK;
                }
                
            }
            else
            {
                return eSkillUpdateResult.E_SKILL_UPDATE_RESULT_OK;
            }

            // Dot started but the interval has not been reached yet.
            return eSkillUpdateResult.E_SKILL_UPDATE_RESULT_DOT_WAIT;
        }

        if (DelaySkill)
        {
            // The delay timer advances on each update that reaches this branch, which also covers
            // the time after the delay has ended for a skill without a dot.
            m_fDelayElapsedTime += Time.smoothDeltaTime;
            
            if (m_bDelayStart)
            {
                // Delay over: the collider is switched on once and OK is reported; later updates
                // land in the else branch and report OK as well, while a dot skill moves to the
                // dot branch instead.
                if (m_fDelayElapsedTime >= m_fDelayTime)
                {
                    // 폭팔 딜레이가 끝낫다.

                    m_bDelayStart = false;
                    SetDelayTime( true );
                    return eSkillUpdateResult.E_SKILL_UPDATE_RESULT_OK;
                }

            }
            else
            {
                return eSkillUpdateResult.E_SKILL_UPDATE_RESULT_OK;
            }

            // Delay still running.
            return eSkillUpdateResult.E_SKILL_UPDATE_RESULT_DELAY_WAIT;
        }

        

        // Neither dot nor delay: the skill reports OK on every update until m_bEnd is set or the
        // owner is gone.
        return eSkillUpdateResult.E_SKILL_UPDATE_RESULT_OK;
    }

    /// <summary>
    /// Starts follow-up skills for a hit target from the MISSILE_SKILL id list and returns true if
    /// at least one was created. Nothing happens when EndSkillType is set or when the target or
    /// Skill_Instance is null.
    /// </summary>
    public virtual bool TargetEndSkill( GameCharacter targetObject)
    {
        if (EndSkillType == true)
            return false;

        if (targetObject == null || Skill_Instance == null)
            return false;

        List<string> listEndSkill = Template.GetListString(eSkillTemplateProperty.MISSILE_SKILL);
        bool bResult = false;
        for (int i = 0; i < listEndSkill.Count; ++i)
        {
            if (string.IsNullOrEmpty(listEndSkill[i]))
                continue;

            // Entries must be numeric text, since Convert.ToInt32 throws FormatException
            // otherwise; an id of 0 is skipped.
            int nEndSkillId = Convert.ToInt32(listEndSkill[i]);
            //타겟 스킬이 0 이상이면 날라갈 타겟이 있는거야.
            if (nEndSkillId != 0)
            {
                //그 타겟이 무엇인가에 따라서(적이거나, 아군.뭐..좌표)어디에 만들것이냐를 결정한다.
                int nRange = Template.GetInteger( eSkillTemplateProperty.RANGE_TYPE );
                int nType = Template.GetInteger( eSkillTemplateProperty.TYPE );
                if (targetObject != null)
                {
                    // For auto-rectangle ranges and for missile or arrow skills the follow-up
                    // starts at the target, because Skill_Instance.OriginalPosition is overwritten
                    // with the target's position.
                    if (nRange == (int)eSkillTemplateRangeType.E_RANGE_TYPE_AUTO_RECTANGLE
                    || nType == (int)eSkillType.E_SKILL_TYPE_MISSILE
                    || nType == (int)eSkillType.E_SKILL_TYPE_ARROW)
                    {
                        Skill_Instance.OriginalPosition = targetObject.SelfTransform.position;
                    }

                }
                
                // Each non-zero id creates its own skill, so a list with two ids launches two
                // follow-ups from the same target.
                BaseManager<SkillManager>.Instance.CreateSkillFrameEnd(ComboType, Skill_Instance, nEndSkillId, targetObject, true);
                bResult = true;
            }
        }
        if (bResult)
            return true;

        return false;
    }

    /// <summary>
    /// Launches the single MISSILE_SKILL_END follow-up, aimed at LastTarget as chosen by
    /// _CalcTarget; without a last target the position in Skill_Instance is left unchanged and a
    /// null target is passed on.
    /// </summary>
    public virtual void SkillEndSkill()
    {
        if (EndSkillType == true)
            return;

        if (Skill_Instance == null)
            return;

        int  nEndSkillId = Template.GetInteger( eSkillTemplateProperty.MISSILE_SKILL_END);

        if (nEndSkillId != 0 )
        {
            if( LastTarget != null )
            {
                Skill_Instance.OriginalPosition = LastTarget.SelfTransform.position;
            }

            BaseManager<SkillManager>.Instance.CreateSkillFrameEnd( ComboType, Skill_Instance, nEndSkillId, LastTarget, true);
        }
    }





    /// <summary>
    /// Marks a dot interval as running and switches off the collider that matches the range type, a
    /// sphere for the circle ranges and a box for the rectangle ranges, until EndDot turns it back
    /// on. Any other range type only sets the flag.
    /// </summary>
    public void StartDot()
    {
        eSkillTemplateRangeType rangeType = (eSkillTemplateRangeType)Template.GetInteger(eSkillTemplateProperty.RANGE_TYPE);
        m_bDotStart = true;

        if (rangeType == eSkillTemplateRangeType.E_RANGE_TYPE_SELF_CIRCLE
            || rangeType == eSkillTemplateRangeType.E_RANGE_TYPE_TARGET_CIRCLE)
        {
            SphereCollider collider = gameObject.GetComponent<SphereCollider>();
            if (collider != null)
                collider.enabled = false;
        }

        if (rangeType == eSkillTemplateRangeType.E_RANGE_TYPE_AUTO_RECTANGLE
            || rangeType == eSkillTemplateRangeType.E_RANGE_TYPE_RECTANGLE
            || rangeType == eSkillTemplateRangeType.E_RANGE_TYPE_SELF_RECTANGLE)
        {
            BoxCollider collider = gameObject.GetComponent<BoxCollider>();
            if (collider != null)
                collider.enabled = false;
        }
    }

    /// <summary>
    /// Switches the range collider on or off for the damage delay: Init passes false when the delay
    /// starts and UpdateSkill passes true when it ends. It uses the same range-to-collider mapping
    /// as StartDot and EndDot.
    /// </summary>
    private void SetDelayTime( bool bColliderActive )
    {
        // 딜레이시간동안 스킬이 움직이는 형태인 경우 딜레이시간을 기다렸다가 그 이후에 콜라이더 에셋을 생성한다.
        eSkillTemplateRangeType rangeType = (eSkillTemplateRangeType)Template.GetInteger(eSkillTemplateProperty.RANGE_TYPE);
        if (rangeType == eSkillTemplateRangeType.E_RANGE_TYPE_SELF_CIRCLE
            || rangeType == eSkillTemplateRangeType.E_RANGE_TYPE_TARGET_CIRCLE)
        {
            SphereCollider collider = gameObject.GetComponent<SphereCollider>();
            if (collider != null)
                collider.enabled = bColliderActive;
        }

        if (rangeType == eSkillTemplateRangeType.E_RANGE_TYPE_AUTO_RECTANGLE
            || rangeType == eSkillTemplateRangeType.E_RANGE_TYPE_RECTANGLE
            || rangeType == eSkillTemplateRangeType.E_RANGE_TYPE_SELF_RECTANGLE)
        {
            BoxCollider collider = gameObject.GetComponent<BoxCollider>();
            if (collider != null)
                collider.enabled = bColliderActive;
        }
    }

    /// <summary>
    /// Counts one dot tick: zeroes the interval timer, lowers the remaining tick count, clears
    /// m_bDotStart and switches the range collider on. UpdateSkill writes the overshoot back into
    /// m_fElapsedTime after calling this.
    /// </summary>
    public void EndDot()
    {
        m_fElapsedTime = 0.0f;
        --m_nIntervalRestAttack;
        m_bDotStart = false;

        eSkillTemplateRangeType rangeType = (eSkillTemplateRangeType)Template.GetInteger( eSkillTemplateProperty.RANGE_TYPE );
        if( rangeType == eSkillTemplateRangeType.E_RANGE_TYPE_SELF_CIRCLE
            || rangeType == eSkillTemplateRangeType.E_RANGE_TYPE_TARGET_CIRCLE)
        {
            SphereCollider collider = gameObject.GetComponent<SphereCollider>();
            if (collider != null)
                collider.enabled = true;
        }

        if(rangeType == eSkillTemplateRangeType.E_RANGE_TYPE_AUTO_RECTANGLE 
            || rangeType == eSkillTemplateRangeType.E_RANGE_TYPE_RECTANGLE
            || rangeType == eSkillTemplateRangeType.E_RANGE_TYPE_SELF_RECTANGLE)
        {
            BoxCollider collider = gameObject.GetComponent<BoxCollider>();
            if (collider != null)
                collider.enabled = true;
        }


    }

    /// <summary>
    /// Picks the dot hit key for dot skills; the result is the enum member's name as formatted by
    /// GetString, not a looked-up value.
    /// </summary>
    protected string GetHitEffectName()
    {
        if (DotSkill)
            return GetString(eSkillClientDataProperty.EFFECT_DOT_HIT);
        return GetString(eSkillClientDataProperty.EFFECT_HIT);
    }

    /// <summary>
    /// Applies the dot state effect to the target character, using the character's own
    /// CharacterStateEffect or, when it has none, the one held by SkillManager. It requires a dot
    /// skill whose DotIndex is at least E_DOT_LITTLE_POSION and a target whose Parent is a
    /// HaObject.
    /// </summary>
    protected void CharacterStateDotEffect(BaseObject targetObject)
    {
        if (!DotSkill)
            return;
        if (DotIndex < (int)eSkillDamageType.E_DOT_LITTLE_POSION)
            return;
        if (targetObject == null)
            return;
        HaObject target = targetObject.Parent as HaObject;
        if (target == null)
            return;

        CharacterStateEffect state_effect = target.STATE_EFFECT;
        if (state_effect == null)
            state_effect = BaseManager<SkillManager>.Instance.STATE_EFFECT;
        state_effect.ApplyDot(target, DotIndex);
    }

    /// <summary>
    /// Creates one effect instance from a prefab and places it. The start pose comes from the bone
    /// when one is given, else from the prefab's own transform, and the instance comes from the
    /// effect pool or from Instantiate. After optional size scaling and setup of any HaObject,
    /// ShakeCamera, DeadTime or Spawner on it, it is attached or placed, shifted by offset along
    /// its own axes, multiplied by scale and registered with the owner.
    /// </summary>
    protected void SetEffect(bool bUseEffectManager, BaseObject targetObject, GameObject originalEffect, Transform boneTransform, Vector3 offset, Vector3 scale, bool bWorld = false, bool bAdjustScale = true)
    {
        if (originalEffect == null)
            return;

        Quaternion ancestorRotation = Quaternion.identity;
        Vector3     ancestorPostion = Vector3.zero; 
        if( boneTransform != null )
        {
            // The prefab's stored rotation and position act as an offset from the bone: with no
            // prefab rotation, a bone at (0,1,0) facing +Z and a prefab position of (0,0,0.5), the
            // effect starts at (0,1,0.5).
            ancestorRotation = boneTransform.rotation * originalEffect.transform.rotation;
            //본으로부터 원래 게임오브젝테의 있던 포지션만큼 떨어지게 하자.
            ancestorPostion = boneTransform.position + ancestorRotation * originalEffect.transform.position;
        }
        else
        {
            ancestorRotation = originalEffect.transform.rotation;
            ancestorPostion = originalEffect.transform.position;
        }


        GameObject instEffectObject = null;
        Vector3 forward = Vector3.zero;
        // The pool path also needs POOL_ON; otherwise the instance is made with Instantiate, as it
        // always is for hit effects from _RandomHitEffect, which pass false.
        if (bUseEffectManager == true && BaseManager<EffectPoolManager>.Instance.POOL_ON == true)
        {
            // Whether the owner's character is flagged UNSCALE_HAOBJECT is passed on to the pool.
            bool unscaleHaObject = false;
            if (Owner != null)
            {
                HaObject haObject = Owner.Parent as HaObject;
                if (haObject != null)
                    unscaleHaObject = haObject.UNSCALE_HAOBJECT;

                // The owner's facing is kept for world-space placement below; it stays zero when
                // there is no owner.
                forward = Owner.SelfTransform.forward;
            }
            instEffectObject = BaseManager<EffectPoolManager>.Instance.GetEffect(originalEffect, ancestorPostion, ancestorRotation, unscaleHaObject);
        }
        else
        {
            if (Owner != null)
            {
                forward = Owner.SelfTransform.forward;
            }

            instEffectObject = UnityEngine.Object.Instantiate(originalEffect, ancestorPostion, ancestorRotation) as GameObject;
        }

        if (instEffectObject == null)
            return;

        HavanaGlobal.ReAllocShader(instEffectObject);

        Transform traEffectObject = instEffectObject.transform;

        //scale setting

        if( bAdjustScale == true && Owner != null )
        {
            // The transform and particle values below are rebuilt from the prefab's values and
            // assigned, so the result does not depend on what the instance held before.
            Vector3 originalScale = originalEffect.transform.localScale;

            // Effect and particle sizes are multiplied by the owner's default size, so a character
            // of size 2 gets an effect twice the prefab scale; without an owner no size adjustment
            // is made.
            float characterScale = Owner.Parent.GetCustomDataFloat(eCustomDataType.E_CUSTOM_DATA_TYPE_DEFAULT_SIZE, new stGetCustomData());
            //부모의 스케일에 비례에서 계산..되는 것이 원래 의도인데..스케일표가 왔다갔다 해서...파티클에도 적용시킨다.
            //하지만 파티클 프로그램에서 이펙트 자체가 작아져서 빵꾸날 수 도 있는데..
            Vector3 parentOriginalScale = Vector3.one;
            if (traEffectObject.lossyScale.x != 0.0f && traEffectObject.lossyScale.y != 0.0f && traEffectObject.lossyScale.z != 0.0f)
                parentOriginalScale = new Vector3(1.0f / traEffectObject.lossyScale.x, 1.0f / traEffectObject.lossyScale.y, 1.0f / traEffectObject.lossyScale.z);


            parentOriginalScale = originalScale * characterScale;
            traEffectObject.localScale = parentOriginalScale;

            //파티클도 스케일에 적용되기 때문에 한번 빼준것을 더해줌.
            var partiList = instEffectObject.GetComponentsInChildren<ParticleSystem>();
            var childPartiList = originalEffect.GetComponentsInChildren<ParticleSystem>();
            // Particle systems are paired by index between instance and prefab, up to the shorter
            // list, so both hierarchies must list them in the same order.
            for (int i = 0; i < partiList.Length && i < childPartiList.Length; ++i)
            {
                // startSize, lengthScale and velocityScale are scaled by the same factor: a prefab
                // start size of 0.4 with a character size of 1.5 becomes 0.6.
                partiList[i].startSize = childPartiList[i].startSize * characterScale;

                ParticleSystemRenderer render = partiList[i].GetComponent<ParticleSystemRenderer>();
                ParticleSystemRenderer origin_render = childPartiList[i].GetComponent<ParticleSystemRenderer>();
                if( render != null && origin_render)
                {
                    render.lengthScale = origin_render.lengthScale * characterScale;
                    render.velocityScale = origin_render.velocityScale * characterScale;
                }
            }
        }

        //dynamic effect 일 경우 스텟이 적용됨.
        HaObject dynamicHaobject = instEffectObject.GetComponent<HaObject>();
        // An effect that carries a HaObject is set up as a character from its own template: a
        // growth table from GROW_TEMPLATE_ID with its MonsterAttribute applied, the player team
        // and sub-character AI.
        if (dynamicHaobject != null)
        {


            //클래스에 대한 ai 할당이 불가능하여, ai type을 넘겨서 해당 클래스의 init에서 ai 생성하도록 수정
            CharacterTemplateData data = BaseManager<CharacterManager>.Instance.GetTemplate(dynamicHaobject.CharacterTemplateID);
            string growTemplateID = data.GetString(eCharacterTemplateDataType.GROW_TEMPLATE_ID);
            CharacterFactorTable table = new CharacterFactorTable(growTemplateID);

            table.ChangeAttribute(dynamicHaobject.MonsterAttribute);

            eAIType aiType = eAIType.E_AI_TYPE_SUB_CHARACTER;

            dynamicHaobject.InitObject(table, dynamicHaobject.CharacterTemplateID, eHavanaTeamType.E_TEAM_PLAYER, eLanlefenObjectType.E_OBJECT_TYPE_CHARACTER, aiType, true, true, true);
        }

        // ShakeCamera gets the owner's character as its owner and shakes at once; without an owner
        // it is left untouched.
        ShakeCamera shakeCamera = instEffectObject.GetComponent<ShakeCamera>();
        //효과 이펙트에 Shake Camera 스크립트가 붙어있으면, 해당 이펙트로 인해서 생성된 Skill 객체의 주인을 해당 이펙트의 주인으로 설정한다.
        if (shakeCamera != null && Owner != null)
        {
            shakeCamera.Owner = Owner.Parent as HaObject;
            shakeCamera.NormalShaking();
        }

        // A disabled DeadTime is turned on and marked as pool data, and the mark is then cleared
        // for instances made with Instantiate, so those always end with POOL_DATA false.
        DeadTime deadTimeScript = instEffectObject.GetComponent<DeadTime>();
        if( deadTimeScript != null)
        {
            if( !deadTimeScript.isActiveAndEnabled )
            {
                deadTimeScript.enabled = true;
                deadTimeScript.POOL_DATA = true;
            }

            if (bUseEffectManager == false)
                deadTimeScript.POOL_DATA = false;
            // PARENT_CHARACTER is set even when Owner is null.
            deadTimeScript.PARENT_CHARACTER = Owner;
        }

        // A Spawner is given this skill's object and EndSpwanerEffect as its callback.
        Spawner spawner = instEffectObject.GetComponent<Spawner>();
        if(spawner != null)
        {
            spawner.ATTACTION_OBJECT = SelfObject;
            spawner.SetCallFunc(EndSpwanerEffect);
        }


        // Local placement: the effect is parented to the bone, or else moved to the target or to
        // this skill, taking its rotation from that transform's localRotation.
        if( bWorld == false )
        {
            if (boneTransform != null)
            {
                // Setting parent keeps the world pose, and position and rotation are set again to
                // the computed start pose so the effect sits at the bone offset.
                traEffectObject.parent = boneTransform;
                traEffectObject.position = ancestorPostion;
                traEffectObject.rotation = ancestorRotation;
            }
            else if (targetObject != null)
            {
                // Without a bone the effect is not parented, so it stays where it was put when the
                // target moves.
                traEffectObject.position = targetObject.SelfTransform.position;
                traEffectObject.rotation = targetObject.SelfTransform.localRotation; //--> rotation = localrotation을 변경함.
            }
            else
            {
                traEffectObject.position = SelfTransform.position;
                traEffectObject.rotation = SelfTransform.localRotation;  //--> rotation = localrotation을 변경함.
            }
        }
        else if (bWorld == true)
        {
            // World placement keeps the spawn position and turns the effect to the owner's facing
            // when there is one; for a target with a CapsuleCollider it then moves back by the
            // capsule radius along that facing, so radius 0.5 facing +Z moves it 0.5 toward -Z.
            if (forward != Vector3.zero)
                traEffectObject.forward = forward;

            // 타겟의 중심이 아닌 caphorm의 바닥쯤에 어빌리티(fx헛간)이 생성되도록 오프셋을 수정함.
            if (targetObject != null)
            {
                CapsuleCollider targetCaphorm = targetObject.SelfObject.GetComponent<CapsuleCollider>();
                if (targetCaphorm != null)
                {
                    float radius = targetCaphorm.radius;
                    traEffectObject.position -= forward.normalized * radius;
                }
            }
            
        }

        // offset is measured along the effect's own right, up and forward axes after placement:
        // offset (0,1,2) on an effect facing +X with up +Y moves it 1 up and 2 along +X.
        Vector3 previous = Vector3.zero;
        previous += traEffectObject.right * offset.x;
        previous += traEffectObject.up * offset.y;
        previous += traEffectObject.forward * offset.z;
        traEffectObject.position += previous;

        // scale multiplies whatever local scale the effect already has, including the owner-size
        // factor above: (1.5,1.5,1.5) times (2,1,1) gives (3,1.5,1.5).
        Vector3 finalScale = Vector3.one;
        finalScale.x = traEffectObject.localScale.x * scale.x;
        finalScale.y = traEffectObject.localScale.y * scale.y;
        finalScale.z = traEffectObject.localScale.z * scale.z;
        traEffectObject.localScale = finalScale;
        
        if (instEffectObject != null && Owner)
            Owner.AddSkillEffectObject(instEffectObject);
    }



    /// <summary>
    /// Freezes the owner's character for ANI_STOP_TIME when the instance data set has a non-zero
    /// ANI_STOP_CHECK. Nothing happens without an owner, an instance or a data set, or with a stop
    /// time of 0 or less.
    /// </summary>
    protected void _SetOwnerAniStop()
    {
        if (m_Owner == null)
        {
            return;
        }

        if( m_instance == null || m_instance.DataSet.HasValue == false)
        {
            return;
        }

        int value = m_instance.DataSet.Value.ANI_STOP_CHECK;
        if(value != 0)
        {
            // 애니메이션 진행을 멈춘다.
            float stopTime = m_instance.DataSet.Value.ANI_STOP_TIME;
            if(stopTime >0)
            {
                BaseManager<HaObjectManager>.Instance.Freeze_HaObject(m_Owner.Parent as HaObject ,stopTime);
            }
        }
    }
    /// <summary>
    /// Decides whether checkTarget may be hit. The target must be alive and active, not flagged as
    /// non-target, and both sides must have a team; an enemy skill with a once-target set is
    /// limited to that one character, and the destination type must match. Circle ranges also
    /// require the target to lie inside the Angle cone, while other range types skip that step, and
    /// destination types the switch does not handle never pass.
    /// </summary>
    protected bool _TargetCheck(BaseObject checkTarget, bool bMoveSkill = false)
    {
        if (checkTarget == null)
            return false;

        if (checkTarget.ObjectState == eBaseObjectState.E_OBJECT_STATE_DIE)
            return false;

        if (checkTarget.ObjectState == eBaseObjectState.E_OBJECT_STATE_DEACTIVE)
            return false;

        if (Owner == null || Owner.Parent == null )
            return false;

        //타겟팅되는 스킬일 경우, 타겟을 해당 객체로 한정함.
        //OnceTargetObject에 값이 없는 경우, Null로 리턴되는데 확인 결과 처리상 문제 발생하지 않음.
        BaseObject onceTargetObject = Owner.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_ONCE_TARGET, null, null) as BaseObject;

        // The once-target is looked up on the owner's character and only narrows enemy skills;
        // ally and self skills ignore it.
        if (onceTargetObject != null && DestType == eSkillTemplateDestType.E_DEST_TYPE_ENEMY)
        {
            HaObject targetCharacter = checkTarget as HaObject;
            if (targetCharacter != null)
            {
                if (onceTargetObject != targetCharacter.OBJECT_DATA)
                {
                    return false;
                }
            }
            else //타겟팅 스킬인데 객체가 캐릭터가 아닌경우.
            {
                return false;
            }
        }

        // Team values come back as object and are read with as, so a missing value or one of
        // another type becomes null and fails the check below.
        eHavanaTeamType? ownerTeam      = Owner.Parent.GetCustomData( eCustomDataType.E_CUSTOM_DATA_TYPE_TEAM, null, null) as eHavanaTeamType?;
        eHavanaTeamType? checkTargetTeam= checkTarget.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TEAM, null, null) as eHavanaTeamType?;
        bool checkTargetNonTarget = (bool)checkTarget.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_NON_TARGET, null, null);
        if (checkTargetNonTarget) return false;

        if (ownerTeam == null || checkTargetTeam == null)
            return false;

        bool bValidTargetCharacter  = false;
        
        switch ( DestType )
        {
            case eSkillTemplateDestType.E_DEST_TYPE_SELF:
                {
                    if (Owner.Parent == checkTarget)
                        bValidTargetCharacter = true;
                } 
                break;
            case eSkillTemplateDestType.E_DEST_TYPE_SELF_AND_LEADER:
                {
                    //본인인가
                    if (Owner.Parent == checkTarget )
                    {
                        bValidTargetCharacter = true;
                    }
                    else
                    {
                        // The leader comes from the owner's swap set; without a swap set or a main
                        // character only the owner itself passes.
                        BaseSwapCharacter swapCharacter = Owner.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_SWAP_SET) as BaseSwapCharacter;
                        if (swapCharacter != null)
                        {
                            GameCharacter leader = null;
                            swapCharacter.GetMainCharacter(Owner, out leader);
                            if (leader != null)
                            {
                                if (leader.Parent == checkTarget)
                                    bValidTargetCharacter = true;
                            }
                        }
                    }
                    break;
                }
            case eSkillTemplateDestType.E_DEST_TYPE_LEADER:
                {
                    BaseSwapCharacter swapCharacter = Owner.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_SWAP_SET) as BaseSwapCharacter;
                    if (swapCharacter != null)
                    {
                        GameCharacter leader = null;
                        swapCharacter.GetMainCharacter(Owner, out leader);
                        // Only the leader itself is accepted as a target.
                        if (leader != null && leader.Parent == checkTarget )
                        {
                            bValidTargetCharacter = true;
                        }
                    }
                    break;
                }
            // Ally types accept any member of the owner's team, the owner included, while
            // ALLY_TARGET below leaves the owner out.
            case eSkillTemplateDestType.E_DEST_TYPE_ALLY:
            case eSkillTemplateDestType.E_DEST_TYPE_IGNORE_DISTANCE_ALLY:
                {
                    if (ownerTeam == checkTargetTeam)
                        bValidTargetCharacter = true;
                    break;
                }
            case eSkillTemplateDestType.E_DEST_TYPE_ALLY_TARGET:
                {
                    if (ownerTeam == checkTargetTeam && Owner.Parent != checkTarget)
                        bValidTargetCharacter = true;
                    break;
                }
            // Enemy means any team value other than the owner's.
            case eSkillTemplateDestType.E_DEST_TYPE_ENEMY:
                {
                    if (ownerTeam != checkTargetTeam)
                        bValidTargetCharacter = true;
                }
                break;
        }

        if (bValidTargetCharacter)
        {
            // The cone test replaces the result, so a valid ally or enemy outside the cone is
            // turned down.
            switch (RangeType)
            {
                case eSkillTemplateRangeType.E_RANGE_TYPE_SELF_CIRCLE:
                case eSkillTemplateRangeType.E_RANGE_TYPE_TARGET_CIRCLE:
                    {

                        Vector3 dirToCheckTarget = Vector3.zero;
                        float cosTheta = 0;
                        // Moving skills measure from the skill's own position and facing,
                        // flattened to the ground plane. Others compare the target-to-owner vector
                        // with the owner's backward direction, which gives the same angle as
                        // owner-to-target against the owner's forward.
                        if (bMoveSkill == true)
                        {
                            dirToCheckTarget = checkTarget.SelfTransform.position - SelfTransform.position; //checkTarget은 this의 오른쪽앞이라고 가정
                            dirToCheckTarget = new Vector3(dirToCheckTarget.x, 0f, dirToCheckTarget.z);
                            cosTheta = Vector3.Dot(dirToCheckTarget.normalized, SelfTransform.forward.normalized); //SelfTransform.forward.normalized와 dirToCheckTarget.normalized 사이각의 cos각.
                        }
                        else
                        {
                            dirToCheckTarget = Owner.SelfTransform.position - checkTarget.SelfTransform.position; //Owner로부터 checkTarget 방향으로 가는 벡터는 =  (Owner.position - checkTarget.position)
                            cosTheta = Vector3.Dot(dirToCheckTarget.normalized, (Owner.SelfTransform.forward * -1).normalized);
                        }
                        dirToCheckTarget.Normalize();

                        double theta = 0;

                        // Acos is taken only below 1, so a target straight ahead keeps theta at 0.
                        if (cosTheta < 1)
                        {
                            double doubleAcos = Math.Acos((double)cosTheta);
                            if (doubleAcos != 0)
                                theta = (double)Mathf.Rad2Deg * doubleAcos;    //다시 사이각을 degree로
                        }
                        
                        // Angle is the full width: Angle 90 accepts up to 45 degrees on each side,
                        // so a target at 60 degrees fails. A target at the same position gives a
                        // zero direction, a cosine of 0 and theta 90.
                        if (Math.Abs(theta) <= Angle * 0.5f)
                            bValidTargetCharacter = true;
                        else
                            bValidTargetCharacter = false;
                        break;
                    }
            }
        }

        return bValidTargetCharacter;
    }
    
    
    /// <summary>
    /// Plays the hit effects listed in the target character's HIT_EFFECT, each by its condition:
    /// NORMAL when the character's state is NONE, STUN when it is stunned, ALL always. Dot skills
    /// play none. Effects are made with Instantiate rather than the pool, with size scaling on.
    /// </summary>
    protected void _RandomHitEffect(BaseObject targetObject)
    {
        if (DotSkill == true)
            return;
        HaObject target = targetObject.Parent as HaObject;
        if (target == null)
            return;


        SkillHitEffect skillEffect = target.HIT_EFFECT;
        if (skillEffect == null)
            return;

        for(int i = 0; i < skillEffect.ListHitEffect.Count; i++)
        {
            // The bone, effect, world, offset and scale lists are read by the same index, so each
            // must be at least as long as ListHitEffect.
            Transform boneTranform  = skillEffect.ListBoneTransfrom[i];
            GameObject effect       = skillEffect.ListHitEffect[i];
            bool bWorld             = skillEffect.ListWorld[i];
            Vector3 offset          = skillEffect.ListOffest[i];
            Vector3 scale           = skillEffect.ListScale[i];
            eHitConditionType conditionType = eHitConditionType.NORMAL;

            // The condition list may be shorter; missing entries count as NORMAL.
            if (skillEffect.ListConditionType.Count > i)
            {
                conditionType   = skillEffect.ListConditionType[i];
            }
            bool isApplyBehaviour = false;
            if(effect != null)
            {
                switch(conditionType)
                {
                    case eHitConditionType.NORMAL:
                        {
                            if (target.GetHavanaState() == eHavanaObjectState.E_HAVANA_STATE_NONE)
                            {
                                isApplyBehaviour = true;
                            }

                            break;
                        }
                    case eHitConditionType.STUN:
                        {
                            if (target.GetHavanaState() == eHavanaObjectState.E_HAVANA_STATE_STUN)
                            {
                                isApplyBehaviour = true;
                            }

                            break;
                        }
                    case eHitConditionType.ALL:
                        {
                            isApplyBehaviour = true;

                            break;
                        }

                }
            }

            if (isApplyBehaviour == true)
            {
                SetEffect(false, targetObject, effect, boneTranform, offset, scale, bWorld, true);
            }
        }
    }

    /// <summary>
    /// Sends a pull event to the target's character with the destination in Temp_Object1, chosen by
    /// the template's PULL value. Value 1 pulls to the skill's position and 2 to the owner's; 3
    /// moves the target PULL_DISTANCE toward the owner and 4 moves it PULL_DISTANCE toward the
    /// skill. Any other value does nothing.
    /// </summary>
    protected void _PullTarget(BaseObject targetObject)
    {
        int pull = Template.GetInteger(eSkillTemplateProperty.PULL);

        stGetCustomData transferData = new stGetCustomData();
        if (pull == 1) //스킬사용자
        {
            transferData.Temp_Object1 = SelfTransform.position;
            BaseObject.ThrowObject(targetObject.Parent, eThrowEventType.E_THROW_EVENT_TYPE_SKILL_PULL, transferData);
        }
        else if (pull == 2) // 캐릭터
        {
            // Pulling to the owner needs an owner; without one nothing is sent.
            if (Owner != null)
            {
                transferData.Temp_Object1 = Owner.SelfTransform.position;
                BaseObject.ThrowObject(targetObject.Parent, eThrowEventType.E_THROW_EVENT_TYPE_SKILL_PULL, transferData);
            }
        }
        else if(pull == 3) //사용자에 비례하여 
        {
            if(Owner != null)
            {
                Vector3 result = Vector3.zero;

                // Example for value 3: a target at (0,0,10), the owner at the origin and a
                // distance of 3 give direction (0,0,-1) and destination (0,0,7). A negative
                // distance pushes away instead, and a zero distance or coinciding positions send
                // nothing.
                Vector3 dirToLeaderTarget = Owner.SelfTransform.position - targetObject.SelfTransform.position; //Owner로부터 leader target 방향으로 가는 벡터는 =  leader.position - target.position
                dirToLeaderTarget.Normalize();

                float distance = Template.GetFloat(eSkillTemplateProperty.PULL_DISTANCE);
                if (distance == 0 || dirToLeaderTarget == Vector3.zero)
                    return;

                //leader target 방향으로 target으로부터 distance 만큼의 벡터를 그리면 targetObject가 이동해야할 벡터가 나옴.
                result = targetObject.SelfTransform.position + (dirToLeaderTarget * distance);

                transferData.Temp_Object1 = result;
                BaseObject.ThrowObject(targetObject.Parent, eThrowEventType.E_THROW_EVENT_TYPE_SKILL_PULL, transferData);
            }
        }
        else if(pull == 4) //사이각에 비례해서..
        {
            // Same as value 3 but toward the skill object itself, so it needs no owner.
            Vector3 result = Vector3.zero;

            Vector3 dirToLeaderTarget = SelfTransform.position - targetObject.SelfTransform.position; //Owner로부터 leader target 방향으로 가는 벡터는 =  leader.position - target.position
            dirToLeaderTarget.Normalize();

            float distance = Template.GetFloat(eSkillTemplateProperty.PULL_DISTANCE);
            if (distance == 0 || dirToLeaderTarget == Vector3.zero)
                return;

            //leader target 방향으로 target으로부터 distance 만큼의 벡터를 그리면 targetObject가 이동해야할 벡터가 나옴.
            result = targetObject.SelfTransform.position + (dirToLeaderTarget * distance);

            transferData.Temp_Object1 = result;
            BaseObject.ThrowObject(targetObject.Parent, eThrowEventType.E_THROW_EVENT_TYPE_SKILL_PULL, transferData);
        }
    }

    /// <summary>
    /// Comparison for List.Sort by the "DIS" user data set in _CalcTarget; both objects must hold
    /// it as a boxed float or the cast throws.
    /// </summary>
    public static int SortDistance(BaseObject a, BaseObject b)
    {
        float aDistance = (float)a.GetUserData("DIS");
        float bDistance = (float)b.GetUserData("DIS");
        return aDistance.CompareTo(bDistance);
    }

    /// <summary>
    /// Refills the target budget so later _CalcTarget calls may hit up to MAX_TARGET again.
    /// </summary>
    protected void _InitDestCount()
    {
        m_nDestCount = m_nMaxDestCount;
    }


    /// <summary>
    /// Trims a collision list in place to the targets this skill may still hit and records
    /// LastTarget. MAX_TARGET 0 keeps everything. While fewer hits arrive than the budget left, all
    /// are kept and the budget shrinks, so a budget of 5 with 3 hits leaves 2. Otherwise the hits
    /// are sorted by distance to the owner, only the nearest budget-many are kept and the budget
    /// drops to 0, so later calls empty their lists until _InitDestCount.
    /// </summary>
    protected void _CalcTarget(List<GameCharacter> listCollision)
    {
        // 충돌된 컬리젼 리스트에서 사망한 캐릭터 리스트를 정리.
        if (listCollision != null)
            listCollision.RemoveAll((item) => { return item == null; });

        // The caller's list loses its null entries even when the method returns early here.
        if (listCollision == null || Owner == null )
            return;

        //충돌된 컬리젼 리스트수가 0명 초과이면...
        if (listCollision.Count == 0)
            return;
  
        // Unlimited targets: the last list entry becomes LastTarget and nothing is removed.
        if (m_nMaxDestCount == 0)
        { 
            LastTarget = listCollision[listCollision.Count - 1];
            return;
        }

        //0이 아니라면 타겟이 몇 개가 엇 든간에 몇 개 이상의 타겟에게만 적용이 되야되는 스킬이니까.
        if ( listCollision.Count < m_nDestCount)
        {
            //몇 개 이상인가에서 몇 개 빼주고. 나온 수만큼 사용 가능 타겟수를 빼준다.
            m_nDestCount -= listCollision.Count;
            LastTarget = listCollision[listCollision.Count - 1];
            return;
        }
        
        // Distances are stored on each object under "DIS" only for the sort and are removed again
        // right after it.
        float distance = 0;
        foreach (BaseObject character in listCollision)
        {
            distance = Vector3.Distance(Owner.SelfTransform.position, character.SelfTransform.position);
            character.AddUserData("DIS", distance);
        }
        listCollision.Sort(SortDistance);
        
        foreach (BaseObject character in listCollision)
        {
            character.RemoveUserData("DIS");
        }

        //적당한 타겟으로 만들고...
        listCollision.RemoveRange(m_nDestCount, listCollision.Count - m_nDestCount);
        // After the ascending sort the last kept entry is the farthest of the kept targets: a
        // budget of 2 with hits at 3, 1 and 5 units keeps those at 1 and 3, and LastTarget is the
        // one at 3.
        if(listCollision.Count > 0)
            LastTarget = listCollision[listCollision.Count - 1];

        // Budget spent.
        m_nDestCount = 0;
    }

    /// <summary>
    /// Builds a range marker for an enemy-targeting skill from the SKILL_ATTACK_RENDER prefab. It
    /// is sized by the RANGE_DATA values of nodeData, placed from LastTarget or the owner, and
    /// handed to the instance under SKILL_START. Nothing is made without LastTarget or for other
    /// destination types.
    /// </summary>
    public void AttackRender(SkillInstance instance, Skill_TemplateData nodeData)
    {
        BaseObject target = LastTarget;
        if (target == null)
        {
            return;
        }

        eSkillTemplateDestType dest = (eSkillTemplateDestType)nodeData.GetInteger(eSkillTemplateProperty.DEST);
        if (dest == eSkillTemplateDestType.E_DEST_TYPE_ENEMY)
        {
            eSkillTemplateRangeType rangeType = (eSkillTemplateRangeType)nodeData.GetInteger(eSkillTemplateProperty.RANGE_TYPE);
            float data1 = nodeData.GetFloat(eSkillTemplateProperty.RANGE_DATA_1);
            float data2 = nodeData.GetFloat(eSkillTemplateProperty.RANGE_DATA_2);
            float data3 = nodeData.GetFloat(eSkillTemplateProperty.RANGE_DATA_3);

            GameObject prefab = DataLoader.Load<GameObject>("SKILL_ATTACK_RENDER");
            prefab = Instantiate(prefab) as GameObject;
            prefab.name = instance.Owner.name + "AttackRender";
            if (prefab != null)
            {
                SkillAttackAreaRender attackAreaRender = prefab.GetComponent<SkillAttackAreaRender>();
                attackAreaRender.RangeType = rangeType;
                attackAreaRender.RangeData_1 = data1;
                attackAreaRender.RangeData_2 = data2;

                // Auto rectangles reach exactly to LastTarget: RANGE_DATA_2 is replaced by the
                // owner-to-target distance, for example 6 for a target 6 units away.
                if (rangeType == eSkillTemplateRangeType.E_RANGE_TYPE_AUTO_RECTANGLE)
                {
                    attackAreaRender.RangeData_2 = (Owner.SelfTransform.position - target.SelfTransform.position).magnitude;
                }

                // Target circles sit RANGE_DATA_3 ahead of the target along its facing and take
                // its angles.
                if (rangeType == eSkillTemplateRangeType.E_RANGE_TYPE_TARGET_CIRCLE
                    && target != null)
                {
                    //클수도잇으니 넉넉히 생성
                    prefab.transform.localPosition = target.SelfTransform.position + target.SelfTransform.forward * data3;
                    attackAreaRender.ParentAngle = target.SelfTransform.eulerAngles;
                }
                else
                {
                    // Other ranges start from the owner's character, or from the named attach bone
                    // when ATTACH_TYPE is above 0 and the bone is found, and sit RANGE_DATA_3
                    // ahead along that transform's forward.
                    int attachSkill = nodeData.GetInteger( eSkillTemplateProperty.ATTACH_TYPE);
                    string strBoneName = nodeData.GetString(eSkillTemplateProperty.ATTACH_BONE_NAME);

                    Transform attachTargetTraans = Owner.Parent.SelfTransform;
                    //target의 Forwarw가 아닌 전방의 벡터를 주자.
                    Vector3 attachforward = Owner.Parent.SelfTransform.forward;
                    if (attachSkill > 0)
                    {
                        Transform BonTransformParent    = null;
                        if( !string.IsNullOrEmpty(strBoneName))
                            BonTransformParent  = GetChildByName(attachTargetTraans, strBoneName);
                        
                        if ( BonTransformParent != null )
                        {
                            attachTargetTraans   = BonTransformParent;
                            attachforward = BonTransformParent.forward;
                        }
                    }
                    prefab.transform.localPosition = attachTargetTraans.position + attachforward * data3;
                    attackAreaRender.ParentAngle = attachTargetTraans.eulerAngles;
                    // Only attached skills parent the marker, so it follows the bone; SetParent
                    // keeps the world position set above.
                    if ( attachSkill > 0)
                        prefab.transform.SetParent(attachTargetTraans);
                        
                }
                
                attackAreaRender.Make();
                instance.AddAttachPrefabsInfo(prefab, eSkillComboType.SKILL_START);
            }
        }
    }
    
    /// <summary>
    /// Grade filter from the TARGET_GRADE list of the instance data set: any E_CHARACTER_GRADE_ALL
    /// entry lets every character pass. A missing target, instance, data set or list gives false.
    /// </summary>
    protected bool CheckTargetGrade(GameCharacter baseObject)
    {
        if (baseObject == null)
            return false;

        if(m_instance==null || m_instance.DataSet.HasValue == false)
        {
            return false;
        }

        List<int> listTargetGrade = null;
        listTargetGrade = m_instance.DataSet.Value.TARGET_GRADE;
        int targetGradeValue = (int)eCharacterGrade.E_CHARACTER_GRADE_ALL;
        
        if( listTargetGrade == null ) return false;
        for (int i = 0; i < listTargetGrade.Count; ++i )
        {
            targetGradeValue = listTargetGrade[i];
            if ((int)eCharacterGrade.E_CHARACTER_GRADE_ALL == targetGradeValue )
            {
                return true;
            }
        }

        if (baseObject.GradeType == (eCharacterGrade)targetGradeValue)
            return true;
        return false;
    }

    /// <summary>
    /// Unity editor callback that outlines the skill's collider in yellow, as a wire sphere for no
    /// range and the circle ranges and as a wire box for the rectangles. It draws only while the
    /// SkillColliderRender preference is 0, which is also what GetInt returns when the key was
    /// never set.
    /// </summary>
    void OnDrawGizmos()
    {
        if (UnityEngine.PlayerPrefs.GetInt("SkillColliderRender") != 0)
            return;

        if (m_Template == null)
            return;


        Skill_TemplateData templateData = m_Template;

        eSkillTemplateRangeType rangeType = (eSkillTemplateRangeType)templateData.GetInteger(eSkillTemplateProperty.RANGE_TYPE);
        Gizmos.color = Color.yellow;

        Collider collider = null;
        switch (rangeType)
        {
            case eSkillTemplateRangeType.E_RANGE_TYPE_NONE:
            case eSkillTemplateRangeType.E_RANGE_TYPE_SELF_CIRCLE:
            case eSkillTemplateRangeType.E_RANGE_TYPE_TARGET_CIRCLE:
                {
                    collider = SelfObject.GetComponent<SphereCollider>();
                    if (collider == null)
                        return;

                    Vector3 point = collider.transform.position;
                    float fRadius = (collider as SphereCollider).radius;
                    Gizmos.DrawWireSphere(point, fRadius);
                }
                break;
            case eSkillTemplateRangeType.E_RANGE_TYPE_RECTANGLE:
            case eSkillTemplateRangeType.E_RANGE_TYPE_AUTO_RECTANGLE:
            case eSkillTemplateRangeType.E_RANGE_TYPE_SELF_RECTANGLE:
                {
                    collider = SelfObject.GetComponent<BoxCollider>();
                    if (collider == null)
                        return;

                    Vector3 point = collider.transform.position;
		            Vector3 areaScale = (collider as BoxCollider).size;
                    Vector3 center = (collider as BoxCollider).center;

                    // Eight box corners in local space: 0 to 3 form the +z face and 4 to 7 the -z
                    // face in the same order, so i and i+4 are opposite corners along z.
                    Vector3[] rectPoint = new Vector3[8];

                    rectPoint[0].x = -areaScale.x / 2;
                    rectPoint[0].y = areaScale.y / 2;
                    rectPoint[0].z = areaScale.z / 2;

                    rectPoint[1].x = -areaScale.x / 2;
                    rectPoint[1].y = -areaScale.y / 2;
                    rectPoint[1].z = areaScale.z / 2;

                    rectPoint[2].x = areaScale.x / 2;
                    rectPoint[2].y = -areaScale.y / 2;
                    rectPoint[2].z = areaScale.z / 2;

                    rectPoint[3].x = areaScale.x / 2;
                    rectPoint[3].y = areaScale.y / 2;
                    rectPoint[3].z = areaScale.z / 2;

                    rectPoint[4].x = -areaScale.x / 2;
                    rectPoint[4].y = areaScale.y / 2;
                    rectPoint[4].z = -areaScale.z / 2;

                    rectPoint[5].x = -areaScale.x / 2;
                    rectPoint[5].y = -areaScale.y / 2;
                    rectPoint[5].z = -areaScale.z / 2;

                    rectPoint[6].x = areaScale.x / 2;
                    rectPoint[6].y = -areaScale.y / 2;
                    rectPoint[6].z = -areaScale.z / 2;

                    rectPoint[7].x = areaScale.x / 2;
                    rectPoint[7].y = areaScale.y / 2;
                    rectPoint[7].z = -areaScale.z / 2;

                    // Each corner is shifted by the collider center, rotated with the transform
                    // and placed at its position.
                    for (int i = 0; i < rectPoint.Length; ++i)
                    {
                        rectPoint[i] += center;
                        rectPoint[i] = collider.transform.rotation * rectPoint[i];
                        rectPoint[i] += point;
                    }

                    // Four edges of the +z face.
                    Gizmos.DrawLine(rectPoint[0], rectPoint[1]);
                    Gizmos.DrawLine(rectPoint[1], rectPoint[2]);
                    Gizmos.DrawLine(rectPoint[2], rectPoint[3]);
                    Gizmos.DrawLine(rectPoint[3], rectPoint[0]);

                    // Four edges of the -z face.
                    Gizmos.DrawLine(rectPoint[4], rectPoint[5]);
                    Gizmos.DrawLine(rectPoint[5], rectPoint[6]);
                    Gizmos.DrawLine(rectPoint[6], rectPoint[7]);
                    Gizmos.DrawLine(rectPoint[7], rectPoint[4]);

                    // Four edges joining the two faces.
                    Gizmos.DrawLine(rectPoint[0], rectPoint[4]);
                    Gizmos.DrawLine(rectPoint[1], rectPoint[5]);
                    Gizmos.DrawLine(rectPoint[2], rectPoint[6]);
                    Gizmos.DrawLine(rectPoint[3], rectPoint[7]);
                }
                break;
        }
    }
    /// <summary>
    /// Scratch list that UpdateSkill reuses to remove spawned entries after iterating; it is
    /// emptied at the end of each use.
    /// </summary>
    private List<stSkillEffectData> m_ListDeleteTemp = new List<stSkillEffectData>();
}
