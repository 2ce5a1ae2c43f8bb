/*
 * Keeps the runtime state of one skill built from a SkillDataSet: cooldown timing, a state and a
 * combo counter for each of five combo slots, resolved condition groups, attached effect objects
 * and template lists grouped by combo type. The constructor reads type, range, cooldown, condition
 * groups and the multi-target flag; CalcSkill then builds the template dictionary that
 * GetSkillTemplateList and GetSkillTemplate(int) search, so those find nothing until it has run. A
 * use runs CastSkill or BeginSkill, then Combo per slot, then EndSkill, and BeginSkill stamps the
 * use time that GetRestCooltime measures against. Client data is fetched lazily from SkillManager
 * when none is passed in.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SimpleJSON;

public class SkillInstance : BaseData
{
    protected eSkillUseType                                                     m_eSkillUseType;            // 스킬 사용 타입
    /// <summary>
    /// -1 means not read yet; GetSkillAniType fills it from ClientDataSet on the first call that
    /// finds client data.
    /// </summary>
    protected int                                                               m_nSkillAniType = -1;       // 스킬 애니 타입
    /// <summary>
    /// Base cooldown from the data set, set by the constructor and again by CalcSkill; GetCooltime
    /// scales it by the owner's reduction factors.
    /// </summary>
    protected float                                                             m_fCooltime;                // 쿨타임
    
    protected float                                                             m_fSocial_Sustain_Time;                // 지속시간

    /// <summary>
    /// -1 marks a skill never used or reset by InitUseTime, and GetRestCooltime reports 0 for it;
    /// UseSkill sets it from Time.time, and the decrease methods move it earlier.
    /// </summary>
    protected float                                                             m_fLastUseTime = -1f;       // 스킬 사용 시간
    protected int                                                               m_nSkillData;               // 스킬 데이터
    protected int                                                               m_nSkillLevel = -1;          // 스킬 레벨
    /// <summary>
    /// Time.time of the previous GetRestCooltime call; 0 means no call yet, so the first check adds
    /// no paused-time offset.
    /// </summary>
    protected float                                                             m_fPrevTime;                // 스킬 이전 시간

    protected JSONArray                                                         m_multiTargetInfoDataSet;   // 스킬멀티타겟 데이터 셋

    protected BubbleSystemTemplate                                              m_bubbleTemplate;           // 그로기에서 표시되는 버블값

    /// <summary>
    /// One entry per eSkillComboType slot, indexed by the enum's int value, so combo types must map
    /// into 0 to 4; CastSkill, BeginSkill and EndSkill set all five at once.
    /// </summary>
    private eSkillState[]                                                       m_skillState = new eSkillState[5];
    /// <summary>
    /// Combo count per slot; Combo increments one slot and each lifecycle method zeroes all of
    /// them.
    /// </summary>
    private int[]                                                               m_nComboState = new int[5];

    private GameCharacter                                                       m_Owner;

    /// <summary>
    /// When set, Owner returns this instead of m_Owner.
    /// </summary>
    private GameCharacter                                                       m_RunOwner;

    protected bool                                                              m_bBeginSkill;

    /// <summary>
    /// Filled only by CalcSkill, which clears it and adds four lists keyed SKILL_START,
    /// SKILL_START_B, SKILL_START_C and ADD_TERMS.
    /// </summary>
    private Dictionary<eSkillComboType, List<Skill_TemplateData>>                 m_dicSkillStartTemplate = new Dictionary<eSkillComboType, List<Skill_TemplateData>>();

    protected int                                                                   m_RushPosition;

    private string m_strSkillTag;                                                   //스킬 테그
    private eSkillDataTargetType m_TargetType;                                              //스킬 타겟 타입
    private eSkillInstanceType m_skillType;                           // 스킬 타입

    private int m_nNormalIndex;
    private eSkillAction m_eSkillAction;
    public GameCharacter m_Target;
    public float m_Radius;

    public SkillAttackAreaRender m_Move_SkillRange = null;

    /// <summary>
    /// Each object is paired with the slot state current when it was attached, and
    /// DestroyAttachPrefabs selects entries by that state.
    /// </summary>
    List<KeyValuePair<eSkillState, GameObject>> m_listAttachPrefabs = new List<KeyValuePair<eSkillState, GameObject>>();


    public struct stConditionNodeData
    {
        public int nIndex;
        public JSONNode nodeData;
    }

    public struct stSkillMultiTargetConditionNodeData
    {
        public int nIndex;
        public JSONNode nodeData;
    }

    /// <summary>
    /// Filled by the constructor; ids whose group lookup returns null are dropped, so this can hold
    /// fewer entries than the data set's CONDITION list.
    /// </summary>
    private List<stConditionNodeData>   m_ListConditionNode = new List<stConditionNodeData>();
    private stSkillMultiTargetConditionNodeData m_MultiTargetConditionNode = new stSkillMultiTargetConditionNodeData();


    public class Terms_Type
    {
        public GameCharacter Owner;
        public GameCharacter Target;
        public stDamageInfo damageInfo;
    }

    private bool m_bterms = false;
    /// <summary>
    /// TermsTypeInfo returns this same instance, so callers fill its fields in place.
    /// </summary>
    private Terms_Type m_TermsTypeInfo = new Terms_Type();

    public struct stSpecializeData
    {
        public int nTemplateID;
        public int nType;
        public int nIndex;
        public float fChangeValue;
        public float fAddValue;
    }
	
    /// <summary>
    /// Null means the skill has no data set; most methods then return early or a default.
    /// </summary>
    private Nullable<SkillDataSet> m_DataSet;
    private Nullable<SkillClientDataSet> m_ClientDataSet;

    /// <summary>
    /// Set true by the constructor when MULTI_TARGET_INFO is nonzero; the public setter can change
    /// it later.
    /// </summary>
    private bool m_bMultiTarget = false;
    private bool m_bHasMultiTarget = false;

    public bool IsPending = false;

    Vector3 m_OriginalPosition = Vector3.zero;
    private List<GameCharacter>  m_listMultiTarget = new List<GameCharacter>();

    /// <summary>
    /// With a null skillDataSet the constructor stops early, leaving use type, radius, conditions
    /// and cooldown at their defaults. A null clientDataSet is allowed and later filled on demand
    /// by ClientDataSet.
    /// </summary>
    public SkillInstance(Nullable<SkillDataSet> skillDataSet, Nullable<SkillClientDataSet> clientDataSet = null)
    {
        m_DataSet = skillDataSet;
        m_ClientDataSet = clientDataSet;

        if (this.DataSet == null)
            return;

        SkillUseType = (eSkillUseType)this.DataSet.Value.TYPE;
        
        m_Radius = this.DataSet.Value.RANGE;

        List<int> condition_data_Set = null;
        condition_data_Set = this.DataSet.Value.CONDITION;

        if (condition_data_Set != null)
        {
            for (int i = 0; i < condition_data_Set.Count; ++i)
            {
                int nNode = condition_data_Set[i];

                // Condition ids are resolved in the order the data set lists them, and that order
                // is kept in m_ListConditionNode.
                JSONNode conditionNode = BaseManager<SkillManager>.Instance.GetConditionGroup(nNode);
                if (conditionNode != null)
                {
                    stConditionNodeData data = new stConditionNodeData();
                    data.nIndex = nNode;
                    data.nodeData = conditionNode;

                    m_ListConditionNode.Add(data);
                }
            }
        }

        m_fCooltime = this.DataSet.Value.COOLTIME;

        int multitarget = this.DataSet.Value.MULTI_TARGET_INFO;
        if (multitarget != 0)
        {
            m_bMultiTarget = true;
        }
    }

    public List<stConditionNodeData> ListConditionNode
    {
        get { return m_ListConditionNode; }
    }

    public stSkillMultiTargetConditionNodeData MultiTargetConditionNode
    {
        get { return m_MultiTargetConditionNode; }
    }

    public int Multi_Target_Count { get; set; }

    public JSONArray MultiTargetConditionInfoDataSet
    {
        get { return m_multiTargetInfoDataSet; }
    }

    public eSkillUseType SkillUseType
    {
        get { return m_eSkillUseType; }
        set { m_eSkillUseType = value; }
    }

    public eSkillAction SkillAction
    {
        get { return m_eSkillAction; }
        set { m_eSkillAction = value; }
    }

    public SkillAttackAreaRender AREARENDER
    {
        get { return m_Move_SkillRange; }
        set { m_Move_SkillRange = value; }
    }

    /// <summary>
    /// Looks up only the first SKILL_START id through SkillManager rather than the cloned lists
    /// from CalcSkill, so it works before CalcSkill; null for no data set or an empty list.
    /// </summary>
    public Skill_TemplateData GetSkillTemplate()
    {
        Skill_TemplateData skill_TemplateData = null;

        if (this.DataSet == null)
            return null;

        List<int> start_data_Set = null;
        start_data_Set = this.DataSet.Value.SKILL_START;

        if (start_data_Set != null && start_data_Set.Count > 0)
        {
            skill_TemplateData = BaseManager<SkillManager>.Instance.GetTemplateData(start_data_Set[0]);
        }

        return skill_TemplateData;
    }

    public bool TERMS
    {
        get { return m_bterms; }
        set { m_bterms = value; }
    }

    public Terms_Type TermsTypeInfo
    {
        get { return m_TermsTypeInfo; }
    }

    public eSkillDataToggleType SkillToggleType
    {
        get; set;
    }

    public int LanlefenSkillLevel { get; set; } // 소환수들 중 어느 구간의 스킬인지에 대한 값. 1 2 3까지면 1,2,3

    public int SkillLevel
    {
        get { return m_nSkillLevel; }
        set { m_nSkillLevel = value; }
    }

    public int SkillTagNumber
    {
        get; set;
    }

    public string SkillTag
    {
        get { return m_strSkillTag; }
        set { m_strSkillTag = value; }
    }

    public int SkillDataIndex
    {
        get { return m_nSkillData; }
        set { m_nSkillData = value; }
    }

    public int SkillClientDataIndex
    {
        get; set;
    }

    public Nullable<SkillDataSet> DataSet
    {
        get { return m_DataSet; }
    }

    /// <summary>
    /// Loads client data on first read by SkillClientDataIndex and caches it on success; on failure
    /// returns null and tries again on the next read, so the index must be set before the first
    /// read when no client data was given.
    /// </summary>
    public Nullable<SkillClientDataSet> ClientDataSet
    {
        get
        {
            if (m_ClientDataSet == null)
            {
                SkillClientDataSet nextDataSet;
                bool isSuccess = BaseManager<SkillManager>.Instance.TryGetSkillClientDataSet(this.SkillClientDataIndex, out nextDataSet);
                if (!isSuccess)
                    return null;

                m_ClientDataSet = nextDataSet;
            }

            return m_ClientDataSet;
        }

        set { m_ClientDataSet = value;  }
    }

    public BubbleSystemTemplate BUBBLE_TEMPLATE
    {
        get { return m_bubbleTemplate; }
        set { m_bubbleTemplate = value; }
    }

    public bool BEGIN_SKILL
    {
        get { return m_bBeginSkill; }
        set { m_bBeginSkill = value; }
    }

    public Vector3 OriginalPosition   //스킬 시전 당시의 포지션
    {
        get { return m_OriginalPosition; }
        set { m_OriginalPosition = value; }
    }

    public Vector3 OriginalDir //스킬 시전 당시의 방향
    {
        get;
        set;
    }

    /// <summary>
    /// RunOwner takes priority; setting Owner leaves m_RunOwner as it is, so a set RunOwner keeps
    /// being returned until it is set to null.
    /// </summary>
    public GameCharacter Owner
    {
        get {
            if (m_RunOwner != null)
                return m_RunOwner;

            return m_Owner;
        }
        set { m_Owner = value; }
    }
    public GameCharacter RunOwner
    {
        set { m_RunOwner = value; }
    }

    public int ApplyState
    {
        get;
        set;
    }

    public eSkillInstanceType SkillInstanceType
    {
        get { return m_skillType; }
        set { m_skillType = value; }
    }

    public int NormalIndex
    {
        get { return m_nNormalIndex; }
        set { m_nNormalIndex = value; }
    }

    public eSkillDataTargetType TargetType
    {
        get { return m_TargetType; }
        set { m_TargetType = value; }
    }

    public int RUSH_POSITION
    {
        get { return m_RushPosition; }
        set { m_RushPosition = value; }
    }


    public bool IsMultiTarget
    {
        get { return m_bMultiTarget; }
        set { m_bMultiTarget = value; }
    }


    public bool HasMultiTarget
    {
        get { return m_bHasMultiTarget; }
        set { m_bHasMultiTarget = value; }
    }

    public List<GameCharacter> ListMultiTarget
    {
        get { return m_listMultiTarget; }
    }

    /// <summary>
    /// A combo type whose int value is outside 0 to 4 throws IndexOutOfRangeException.
    /// </summary>
    public int GetComboCount(eSkillComboType comboType)
    {
        return m_nComboState[(int)comboType];
    }

    /// <summary>
    /// True only when SkillAction is not E_SKILL_ACTION_FIRST, its int value is 0, and client data
    /// exists with a nonzero FIRST_SOCIAL_NUMBER; each failed check returns false.
    /// </summary>
    public bool IsFirstCondition()
    {
        if (this.SkillAction == eSkillAction.E_SKILL_ACTION_FIRST)
            return false;

        if (ClientDataSet == null)
            return false;

        float social_number = this.ClientDataSet.Value.FIRST_SOCIAL_NUMBER;
        if (social_number == 0f)
            return false;

        if ((int)this.SkillAction != 0)
            return false;

        return true;
    }

    /// <summary>
    /// True when client data exists with a nonzero LAST_SOCIAL_NUMBER; EndSkill uses this to decide
    /// whether SkillAction is kept.
    /// </summary>
    public bool IsLastCondition()
    {
        if (this.ClientDataSet == null)
            return false;

        float social_number = this.ClientDataSet.Value.LAST_SOCIAL_NUMBER;
        if ( social_number == 0f)
            return false;

        return true;
    }

    /// <summary>
    /// Records the object under the current state of the comboType slot (SKILL_START by default),
    /// so it is later destroyed with that state; null objects are ignored and the same object may
    /// be added twice.
    /// </summary>
    public void AddAttachPrefabsInfo(GameObject prefabObject, eSkillComboType comboType = eSkillComboType.SKILL_START)
    {
        if (prefabObject == null)
            return;

        KeyValuePair<eSkillState, GameObject> kvp = new KeyValuePair<eSkillState, GameObject>(m_skillState[(int)comboType], prefabObject);
        m_listAttachPrefabs.Add(kvp);
    }

    /// <summary>
    /// Matches are gathered into a separate list first and removed afterwards, so
    /// m_listAttachPrefabs is not changed while it is being scanned; entries whose object is
    /// already gone are still removed.
    /// </summary>
    public void DestroyAttachPrefabs(eSkillState skillState)
    {
        List<KeyValuePair<eSkillState, GameObject>> destroyList = new List<KeyValuePair<eSkillState, GameObject>>();

        KeyValuePair<eSkillState, GameObject> kvp;
        for (int i = 0; i < m_listAttachPrefabs.Count; ++i)
        {
            kvp = m_listAttachPrefabs[i];

            if (kvp.Key == skillState)
                destroyList.Add(kvp);
        }

        for (int i = 0; i < destroyList.Count; ++i)
        {
            kvp = destroyList[i];
            if (kvp.Value != null)
            {
                // Objects on the "Skill" or "SkillArea" layers go at once, through
                // DeadTime.DespawnEffect when that component exists, else by immediate Destroy.
                if (kvp.Value.layer == LayerMask.NameToLayer("Skill") || kvp.Value.layer == LayerMask.NameToLayer("SkillArea"))
                    // 어택, 어택 움직이는 건 바로 없앤다.
                {
                    DeadTime deadTime = kvp.Value.GetComponent<DeadTime>();
                    if (deadTime != null)
                    {
                        deadTime.DespawnEffect();
                    }
                    else
                    {
                        GameObject.Destroy(kvp.Value);
                    }
                }
                else
                {
                    // On other layers a DeadTime with DEAD_TIME 0 is despawned now and one with
                    // another DEAD_TIME is left in place, only dropped from the list; without
                    // DeadTime the object is destroyed after 2 seconds.
                    DeadTime deadTime = kvp.Value.GetComponent<DeadTime>();
                    if (deadTime != null)
                    {
                        if(deadTime.DEAD_TIME == 0f)
                            deadTime.DespawnEffect();
                    }
                    else
                    {
                        GameObject.Destroy(kvp.Value, 2f);
                    }
                }
            }

            m_listAttachPrefabs.Remove(kvp);
        }
    }

    /// <summary>
    /// Puts the skill back to ready: GetRestCooltime returns 0 while the marker is -1.
    /// </summary>
    public void InitUseTime()
    {
        m_fLastUseTime = -1f;
    }

    /// <summary>
    /// The offset back-dates the use: at Time.time 10 with offset 2 the use is stamped at 8, so a
    /// 5-second cooldown has 3 left at time 10.
    /// </summary>
    public void UseSkill(float fOffset = 0.0f)
    {
        m_fLastUseTime = Time.time - fOffset;
    }

    /// <summary>
    /// Returns false when already pending, when there is no owner or SwapObject, or when
    /// USABLE_BUBBLE is below a nonzero bubble cost; otherwise hands the skill to SwapObject and
    /// sets IsPending. Nothing here clears IsPending, so later calls return false until it is set
    /// back to false.
    /// </summary>
    public bool RegisterPending()
    {
        if (IsPending == false)
        {
            GameCharacter owner = this.Owner;
            if (owner == null)
                return false;
            if (owner.SwapObject == null)
                return false;

            int consumeBubbleCount = this.GetConsumeBubbleCount();
            if (consumeBubbleCount != 0)
            {
                if (owner.SwapObject.USABLE_BUBBLE < consumeBubbleCount)
                {
                    return false;
                }
            }
            
            owner.SwapObject.RegisterPendingSkill(this);
            IsPending = true;

            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns the base cooldown unless Owner.Parent is an HaObject with a FactorTable; then the
    /// two reduction factors are summed as a percent, e.g. base 10 with 15 and 5 gives 10 × (1 −
    /// 0.2) = 8, and a sum of 100 gives 0.
    /// </summary>
    public float GetCooltime()
    {
        float cooltime = m_fCooltime;

        if (Owner != null)
        {
            HaObject _owner = (Owner.Parent as HaObject);
            if (_owner != null)
            {
                if (_owner.FactorTable != null)
                {
                    // 쿨타임 감소량
                    float slotCooltimeUpRate = _owner.FactorTable.GetValue(eGrowStatusType.SKILL_PER_PASSIVE_COOLTIME_REDUCE) + _owner.FactorTable.GetValue(eGrowStatusType.ITEM_OPTION_PER_COOLTIME);
                    float reduceCooltime = m_fCooltime * (1.0f - slotCooltimeUpRate * 0.01f);
                    cooltime = reduceCooltime;
                }
            }
        }

        return cooltime;
    }

    /// <summary>
    /// 0 without a bubble template; otherwise the cost for SkillLevel, which is -1 until set.
    /// </summary>
    public int GetConsumeBubbleCount()
    {
        if (this.BUBBLE_TEMPLATE == null)
            return 0;

        return m_bubbleTemplate.GetBubbleConsume(this.SkillLevel);
    }

    public int GetChargeBubbleCount()
    {
        if (this.BUBBLE_TEMPLATE == null)
            return 0;

        return m_bubbleTemplate.GetBubbleCharge(this.SkillLevel);
    }

    /// <summary>
    /// Remaining cooldown, or 0 when ready. When the cooldown mode is off or the system flag is
    /// nonzero, the time since the previous call is added to the use time, which freezes the
    /// countdown: used at 10 with cooldown 5, called at 11, then at 14 in that mode, the use moves
    /// to 13 and 4 remain. Each call also updates m_fPrevTime, so it changes state.
    /// </summary>
    public float GetRestCooltime()
    {
        if (m_fLastUseTime == -1f)
        {
            return 0f;
        }

        if (BaseManager<SkillManager>.Instance.m_bSkillCoolTimeUseMode == false || BaseManager<SkillManager>.Instance.m_bSkillCoolTimeUseMode_System != 0)
        {
            float offsetTime = 0f;
            if (m_fPrevTime != 0f)
            {
                offsetTime = Time.time - m_fPrevTime;
            }

            m_fLastUseTime += offsetTime;
        }

        float useTime = Time.time - m_fLastUseTime;
        m_fPrevTime = Time.time;

        // Compared against GetCooltime at call time, so a change to the owner's reduction factors
        // affects a cooldown already running.
        if (useTime >= GetCooltime())
        {
            return 0f;
        }

        return this.GetCooltime() - useTime;
    }

    /// <summary>
    /// Moves the use time earlier by _time seconds; on a never-used skill this takes the marker off
    /// -1, after which GetRestCooltime measures from that value instead of returning 0 at once.
    /// </summary>
    public void DecreaseCooltime(float _time)
    {
        m_fLastUseTime = m_fLastUseTime - _time;
    }


    /// <summary>
    /// The percent applies to the current effective cooldown: with GetCooltime 8 and 25, the use
    /// moves 2 seconds earlier.
    /// </summary>
    public void DecreaseCoolTime_Percent(float _per_full_Cooltime)
    {
        m_fLastUseTime = m_fLastUseTime - GetCooltime() * _per_full_Cooltime / 100f;
    }

    /// <summary>
    /// Sets every slot to NONE and zeroes all combo counts; leaves use time and BEGIN_SKILL
    /// unchanged, and always returns true.
    /// </summary>
    public bool CastSkill()
    {
        for (int i = 0; i < 5; ++i)
        {
            m_skillState[i] = eSkillState.E_SKILL_STATE_NONE;
            m_nComboState[i] = 0;
        }

        return true;
    }

    /// <summary>
    /// Sets every slot to BEGIN, zeroes combo counts, sets BEGIN_SKILL and starts the cooldown;
    /// both times are 0, so UseSkill gets offset 0 and stamps the current Time.time.
    /// </summary>
    public bool BeginSkill()
    {
        for (int i = 0; i < 5; ++i)
        {
            m_skillState[i] = eSkillState.E_SKILL_STATE_BEGIN;
            m_nComboState[i] = 0;
        }

        m_bBeginSkill = true;

        int useTime = 0;
        int fanim_time = 0;

        UseSkill(useTime - fanim_time);

        return true;
    }

    /// <summary>
    /// Marks one slot COMBO and adds one to its count; three calls for SKILL_START_B give a count
    /// of 3 until the next lifecycle reset.
    /// </summary>
    public bool Combo(eSkillComboType comboType)
    {
        m_skillState[(int)comboType] = eSkillState.E_SKILL_STATE_COMBO;
        m_nComboState[(int)comboType]++;

        return true;
    }

    /// <summary>
    /// Sets every slot to END and zeroes counts; SkillAction is kept only when IsLastCondition
    /// holds, otherwise reset to NONE. The cooldown stamped by BeginSkill keeps running.
    /// </summary>
    public bool EndSkill()
    {
        for (int i = 0; i < 5; ++i)
        {
            m_skillState[i] = eSkillState.E_SKILL_STATE_END;
            m_nComboState[i] = 0;
        }

        if (IsLastCondition() == false)
        {
            this.SkillAction = eSkillAction.E_SKILL_ACTION_NONE;
        }

        m_bBeginSkill = false;

        return true;
    }

    /// <summary>
    /// Reads TYPE from the first SKILL_START template; returns E_SKILL_TYPE_NONE when the data set,
    /// the list or the template is missing.
    /// </summary>
    public eSkillType GetSkillType()
    {
        eSkillType skilltype = eSkillType.E_SKILL_TYPE_NONE;

        if (this.DataSet == null)
            return skilltype;

        List<int> start_data_Set = null;
        start_data_Set = this.DataSet.Value.SKILL_START;

        if (start_data_Set == null)
            return skilltype;

        Skill_TemplateData skill_TemplateData = null;
        if (start_data_Set.Count != 0)
            skill_TemplateData = BaseManager<SkillManager>.Instance.GetTemplateData(start_data_Set[0]);

        if (skill_TemplateData != null)
            skilltype = (eSkillType)skill_TemplateData.GetInteger(eSkillTemplateProperty.TYPE);

        return skilltype;
    }

    /// <summary>
    /// Reloads cooldown and radius, then rebuilds all four template lists from the data set. Each
    /// listed template is copied with flag false and each missile or missile-end template with flag
    /// true; the dictionary is cleared first, so calling this again does not hit duplicate keys.
    /// </summary>
    public void CalcSkill()
    {
        if (this.DataSet == null)
            return;

        m_fCooltime = this.DataSet.Value.COOLTIME;
        m_Radius = this.DataSet.Value.RANGE;

        List<int> start_data_Set = null;
        List<int> start_b_data_Set = null;
        List<int> start_c_data_Set = null;

        List<int> add_terms_data_Set = null;

        start_data_Set = this.DataSet.Value.SKILL_START;
        start_b_data_Set = this.DataSet.Value.SKILL_START_B;
        start_c_data_Set = this.DataSet.Value.SKILL_START_C;

        add_terms_data_Set = this.DataSet.Value.ADD_TERMS;
        // Data Set List 생성

        m_dicSkillStartTemplate.Clear();

        List<Skill_TemplateData> listSkillStart = new List<Skill_TemplateData>();
        List<Skill_TemplateData> listSkillStartB = new List<Skill_TemplateData>();
        List<Skill_TemplateData> listSkillStartC = new List<Skill_TemplateData>();
        List<Skill_TemplateData> listAddTerms = new List<Skill_TemplateData>();

        m_dicSkillStartTemplate.Add(eSkillComboType.SKILL_START, listSkillStart);
        m_dicSkillStartTemplate.Add(eSkillComboType.SKILL_START_B, listSkillStartB);
        m_dicSkillStartTemplate.Add(eSkillComboType.SKILL_START_C, listSkillStartC);
        m_dicSkillStartTemplate.Add(eSkillComboType.ADD_TERMS, listAddTerms);


        // ADD_TERMS goes first because it sets TERMS, which the start lists below read to mark
        // their copies D_TEMPLATE; nothing here sets TERMS back to false, so it stays true on
        // later calls.
        if (add_terms_data_Set != null)
        {
            foreach (int index in add_terms_data_Set)
            {
                Skill_TemplateData skillTemplateData = BaseManager<SkillManager>.Instance.GetTemplateData(index);
                if (skillTemplateData != null)
                {
                    Skill_TemplateData clone_skillTemplateData = new Skill_TemplateData(skillTemplateData, false);

                    List<string> missile_skill_set = clone_skillTemplateData.GetListString(eSkillTemplateProperty.MISSILE_SKILL);

                    // MISSILE_SKILL entries are template ids as strings; empty entries are skipped
                    // and Convert.ToInt32 throws FormatException on a non-numeric one.
                    for (int i = 0; i < missile_skill_set.Count; ++i)
                    {
                        if (string.IsNullOrEmpty(missile_skill_set[i]))
                            continue;

                        Skill_TemplateData missileSkillTeplate = BaseManager<SkillManager>.Instance.GetTemplateData(Convert.ToInt32(missile_skill_set[i]));
                        if (missileSkillTeplate != null)
                        {
                            listAddTerms.Add(new Skill_TemplateData(missileSkillTeplate, true));
                        }
                    }

                    int end_skill_number = clone_skillTemplateData.GetInteger(eSkillTemplateProperty.MISSILE_SKILL_END);
                    if (end_skill_number != 0)
                    {
                        Skill_TemplateData missileEndSkillTeplate = BaseManager<SkillManager>.Instance.GetTemplateData(end_skill_number);
                        if (missileEndSkillTeplate != null)
                        {
                            listAddTerms.Add(new Skill_TemplateData(missileEndSkillTeplate, true));
                        }
                    }

                    TERMS = true;

                    // The ADD_TERMS template itself goes after its missile and missile-end
                    // templates.
                    listAddTerms.Add(clone_skillTemplateData);
                }
            }
        }

        if (start_data_Set != null)
        {
            foreach (int index in start_data_Set)
            {
                Skill_TemplateData skillTemplateData = BaseManager<SkillManager>.Instance.GetTemplateData(index);
                if (skillTemplateData != null)
                {
                    Skill_TemplateData clone_skillTemplateData = new Skill_TemplateData(skillTemplateData, false);

                    List<string> missile_skill_set = clone_skillTemplateData.GetListString(eSkillTemplateProperty.MISSILE_SKILL);

                    // Missile templates of start entries are added to listAddTerms, not to the
                    // start list they came from.
                    for (int i = 0; i < missile_skill_set.Count; ++i)
                    {
                        if (string.IsNullOrEmpty(missile_skill_set[i]))
                            continue;

                        Skill_TemplateData missileSkillTeplate = BaseManager<SkillManager>.Instance.GetTemplateData(Convert.ToInt32(missile_skill_set[i]));
                        if (missileSkillTeplate != null)
                        {
                            listAddTerms.Add(new Skill_TemplateData(missileSkillTeplate, true));
                        }
                    }

                    int end_skill_number = clone_skillTemplateData.GetInteger(eSkillTemplateProperty.MISSILE_SKILL_END);
                    if (end_skill_number != 0)
                    {
                        Skill_TemplateData missileEndSkillTeplate = BaseManager<SkillManager>.Instance.GetTemplateData(end_skill_number);
                        if (missileEndSkillTeplate != null)
                        {
                            // The missile-end template goes into the start list ahead of the
                            // template that named it.
                            listSkillStart.Add(new Skill_TemplateData(missileEndSkillTeplate, true));
                        }
                    }

                    // With TERMS set by any ADD_TERMS entry, every start template copy is flagged
                    // D_TEMPLATE.
                    if(TERMS == true)
                    {
                        clone_skillTemplateData.D_TEMPLATE = true;
                    }

                    listSkillStart.Add(clone_skillTemplateData);
                }
            }
        }

        // Same steps as SKILL_START: missile templates into listAddTerms, missile-end templates
        // and the copies into listSkillStartB.
        if (start_b_data_Set != null)
        {
            foreach (int index in start_b_data_Set)
            {
                Skill_TemplateData skillTemplateData = BaseManager<SkillManager>.Instance.GetTemplateData(index);
                if (skillTemplateData != null)
                {
                    Skill_TemplateData clone_skillTemplateData = new Skill_TemplateData(skillTemplateData, false);

                    List<string> missile_skill_set = clone_skillTemplateData.GetListString(eSkillTemplateProperty.MISSILE_SKILL);

                    for (int i = 0; i < missile_skill_set.Count; ++i)
                    {
                        if (string.IsNullOrEmpty(missile_skill_set[i]))
                            continue;

                        Skill_TemplateData missileSkillTeplate = BaseManager<SkillManager>.Instance.GetTemplateData(Convert.ToInt32(missile_skill_set[i]));
                        if (missileSkillTeplate != null)
                        {
                            listAddTerms.Add(new Skill_TemplateData(missileSkillTeplate, true));
                        }
                    }

                    int end_skill_number = clone_skillTemplateData.GetInteger(eSkillTemplateProperty.MISSILE_SKILL_END);
                    if (end_skill_number != 0)
                    {
                        Skill_TemplateData missileEndSkillTeplate = BaseManager<SkillManager>.Instance.GetTemplateData(end_skill_number);
                        if (missileEndSkillTeplate != null)
                        {
                            listSkillStartB.Add(new Skill_TemplateData(missileEndSkillTeplate, true));
                        }
                    }

                    if (TERMS == true)
                    {
                        clone_skillTemplateData.D_TEMPLATE = true;
                    }

                    listSkillStartB.Add(clone_skillTemplateData);
                }
            }
        }

        // Same steps again for SKILL_START_C, with the copies and missile-end templates in
        // listSkillStartC.
        if (start_c_data_Set != null)
        {
            foreach (int index in start_c_data_Set)
            {
                Skill_TemplateData skillTemplateData = BaseManager<SkillManager>.Instance.GetTemplateData(index);
                if (skillTemplateData != null)
                {
                    Skill_TemplateData clone_skillTemplateData = new Skill_TemplateData(skillTemplateData, false);

                    List<string> missile_skill_set = clone_skillTemplateData.GetListString(eSkillTemplateProperty.MISSILE_SKILL);

                    for (int i = 0; i < missile_skill_set.Count; ++i)
                    {
                        if (string.IsNullOrEmpty(missile_skill_set[i]))
                            continue;

                        Skill_TemplateData missileSkillTeplate = BaseManager<SkillManager>.Instance.GetTemplateData(Convert.ToInt32(missile_skill_set[i]));
                        if (missileSkillTeplate != null)
                        {
                            listAddTerms.Add(new Skill_TemplateData(missileSkillTeplate, true));
                        }
                    }

                    int end_skill_number = clone_skillTemplateData.GetInteger(eSkillTemplateProperty.MISSILE_SKILL_END);
                    if (end_skill_number != 0)
                    {
                        Skill_TemplateData missileEndSkillTeplate = BaseManager<SkillManager>.Instance.GetTemplateData(end_skill_number);
                        if (missileEndSkillTeplate != null)
                        {
                            listSkillStartC.Add(new Skill_TemplateData(missileEndSkillTeplate, true));
                        }
                    }

                    if (TERMS == true)
                    {
                        clone_skillTemplateData.D_TEMPLATE = true;
                    }

                    listSkillStartC.Add(clone_skillTemplateData);
                }
            }
        }
    }

    /// <summary>
    /// Null before CalcSkill has run, or for a combo type other than the four keys it adds.
    /// </summary>
    public List<Skill_TemplateData> GetSkillTemplateList(eSkillComboType comboType)
    {
        List<Skill_TemplateData> skillData = null;

        m_dicSkillStartTemplate.TryGetValue(comboType, out skillData);

        return skillData;
    }

    /// <summary>
    /// Enum.Parse is case-sensitive here: an unknown name throws ArgumentException and null throws
    /// ArgumentNullException.
    /// </summary>
    public List<Skill_TemplateData> GetSkillTemplateList(String strComboType)
    {
        eSkillComboType comboType = (eSkillComboType)Enum.Parse(typeof(eSkillComboType), strComboType);

        return GetSkillTemplateList(comboType);
    }

    /// <summary>
    /// Compares each TEMPLATE_INDEX with the id's decimal string across all four lists and returns
    /// the first match; a missile template can sit in more than one list, and whichever copy is met
    /// first is returned. Null when nothing matches or before CalcSkill.
    /// </summary>
    public Skill_TemplateData GetSkillTemplate(int nTemplateID)
    {
        string strID = nTemplateID.ToString();
        foreach (KeyValuePair<eSkillComboType, List<Skill_TemplateData>> kvp in m_dicSkillStartTemplate)
        {
            foreach (Skill_TemplateData data in kvp.Value)
            {
                if (data.TEMPLATE_INDEX == strID)
                {
                    return data;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Cached after the first read that finds client data; with none it returns -1 and tries again
    /// on the next call.
    /// </summary>
    public int GetSkillAniType()
    {
        if (m_nSkillAniType == -1)
        {
            if (ClientDataSet != null)
                m_nSkillAniType = ClientDataSet.Value.ANI_TYPE;
        }
        return m_nSkillAniType;
    }
}
