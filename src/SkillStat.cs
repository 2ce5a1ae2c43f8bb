/*
 * Holds one timed skill status (buff, debuff, shield, crowd control, heal or revival) applied to
 * an object. Its ability values live in m_calcData, which the init methods rebuild from the
 * template and skill instance. UpdateSkillStat is called each tick with the affected object. It
 * finishes pending effect loads, runs one-shot revival and heal actions, applies crowd control,
 * taunt, dispel and periodic damage, and counts down the rest time. True keeps the status and
 * false removes it. After EndStat is set, the status lingers only for StatCooltime before removal.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkillStat
{
    protected bool m_bRunningMakeBuff = false;
    /// <summary>
    /// Remaining duration in seconds. The value -1 marks an untimed status that UpdateSkillStat
    /// keeps without ticking.
    /// </summary>
    protected float m_fRestTime = 0.0f;
    protected float fInterval = 0.0f;
    protected int m_nSkillDataIndex;
    protected SkillInstance m_SkillInstance;
    protected eSkillComboType m_skillApplyType;
    /// <summary>
    /// Shield amount. It is filled by SetShieldValue and zeroed on each tick of the ending phase.
    /// </summary>
    protected float m_fShieldValue;
    protected eSkillStatType m_StatType;
    protected ePassiveApplyType m_PassiveApplyType;
    public float ShieldValue 
    {
        get { return m_fShieldValue; }
        set { m_fShieldValue = value; }
    }
    public eSkillStatType Skill_Stat_Type
    {
        get { return m_StatType; }
        set { m_StatType = value; }
    }
    
    public ePassiveApplyType Skill_Apply_Type
    {
        get { return m_PassiveApplyType; }
        set { m_PassiveApplyType = value; }
    }
    
    public Skill_TemplateData Template { get; set; }
    public float StatCooltime { get; set; }
    /// <summary>
    /// Once true, UpdateSkillStat only counts StatCooltime down and returns false when it reaches
    /// zero.
    /// </summary>
    public bool EndStat { get; set; }
    public float RestTime { 
        get { return m_fRestTime; } 
    }
    public int SkillDataIndex
    {
        get { return m_nSkillDataIndex; }
    }
    public SkillInstance Skill_Instance
    {
        get { return m_SkillInstance; }
    }
    public BaseObject RUN_SKILL_OWNER { get; set; }//발동시킨 오우너 타겟
    public BaseObject OWNER { get; set; }
    public BaseObject TARGET_OBJECT { get; set; }
    public int ApplyState { get; set; }
    /// <summary>
    /// Last crowd control value applied by UpdateSkillStat.
    /// </summary>
    public int CROWD_STATE { get; set; }

    /// <summary>
    /// Set to the affected object when the taunt crowd control (106) applies.
    /// </summary>
    private BaseObject BOARD_OWNER { get; set; }

    /// <summary>
    /// Effect loads still in progress. UpdateSkillStat instantiates each one when its load
    /// completes.
    /// </summary>
    protected List<SkillStat.stMakeBuffEffect> m_listMakeBuff = new List<SkillStat.stMakeBuffEffect>();
    /// <summary>
    /// Instantiated effect objects, which ClearEffect destroys.
    /// </summary>
    protected List<GameObject> m_listBuffEffect = new List<GameObject>();
    /// <summary>
    /// A single reused instance. GetCalcData and MakeGrowTemplateData reset and return this same
    /// object, so held references see later changes.
    /// </summary>
    protected GrowTemplateData m_calcData = new GrowTemplateData();
    public GrowTemplateData StatData
    { 
        get { return m_calcData; }
    }

    ~SkillStat() { }

    public bool DIE { get; set; }
    
    /// <summary>
    /// When true, every tick sends the skill owner as the aggro target.
    /// </summary>
    private bool m_bTauntMode = false;
    /// <summary>
    /// Guards so revival and per-heal run once per InitSkillStat.
    /// </summary>
    private bool m_bRevival = false;
    private bool m_bDefualtPerHeal = false;

    /// <summary>
    /// Enables damage events once per accumulated second; m_fElapsedTime below is that timer.
    /// </summary>
    private bool m_bDotDamage = false;

    private float m_fElapsedTime = 0f;

    /// <summary>
    /// Entries already destroyed elsewhere compare equal to null and are skipped.
    /// </summary>
    public void ClearEffect()
    {
        foreach (GameObject effect in m_listBuffEffect)
        {
            if (effect == null)
                continue;
            Object.Destroy(effect);
        }
    }

    /// <summary>
    /// Index-only init: the instance is set to null, so the GetCalcData call below leaves the
    /// ability values empty.
    /// </summary>
    public void InitSkillStat(int skillDataIndex, eSkillComboType comboType = eSkillComboType.SKILL_START)
    {
        m_nSkillDataIndex = skillDataIndex;
        m_SkillInstance = null;
        m_skillApplyType = comboType;
        // Template must be assigned before this call, since the durations are read from it here.
        m_fRestTime = Template.GetFloat(eSkillTemplateProperty.DOT_TIME);
        fInterval = Template.GetFloat(eSkillTemplateProperty.DOT_INTERVAL);

        GetCalcData();
        // 스킬발동시 초기화가 필요하다
        m_bRevival = false;
        m_bDefualtPerHeal = false;
    }

    /// <summary>
    /// Sets only the identity fields. It does not read durations, rebuild m_calcData or reset the
    /// one-shot flags the way InitSkillStat does.
    /// </summary>
    public void InitCreatedSkillStat(SkillInstance skillInstance, eSkillComboType comboType = eSkillComboType.SKILL_START)
    {
        m_nSkillDataIndex = skillInstance.SkillDataIndex;
        m_SkillInstance = skillInstance;
        m_skillApplyType = comboType;
    }

    /// <summary>
    /// Requires Template. It reloads the durations, rebuilds the values from the instance at its
    /// current level, and re-arms revival and per-heal.
    /// </summary>
    public void InitSkillStat(SkillInstance skillInstance, eSkillComboType comboType = eSkillComboType.SKILL_START)
    {
        m_nSkillDataIndex = skillInstance.SkillDataIndex;
        m_SkillInstance = skillInstance;
        m_skillApplyType = comboType;
        fInterval = Template.GetFloat(eSkillTemplateProperty.DOT_INTERVAL);
        m_fRestTime = Template.GetFloat(eSkillTemplateProperty.DOT_TIME);

        GetCalcData();
        m_bRevival = false;
        m_bDefualtPerHeal = false;
    }

    /// <summary>
    /// The first matching entry wins. A percent shield with max HP 2000 and value 15 gives 2000 *
    /// 0.15 = 300. If no entry matches, ShieldValue is unchanged. The percent case reads
    /// TARGET_OBJECT.
    /// </summary>
    public void SetShieldValue()
    {
        if(Skill_Instance != null
            && Template != null)
        {
            GrowTemplateData data = BaseManager<SkillManager>.Instance.GetInstanceSkillAbility(Skill_Instance,
                Template,
                Skill_Instance.SkillLevel);
            foreach(stGrowValue stValue in data.VALUES)
            {
                if (stValue.statusType == eGrowStatusType.SKILL_MAXHP_PER_SHIELD)
                {
                    float maxHp = TARGET_OBJECT.Parent.GetCustomDataInt(eCustomDataType.E_CUSTOM_DATA_TYPE_MAX_HP);
                    ShieldValue = maxHp * (stValue.fValue * 0.01f);
                    break;
                }
                else if (stValue.statusType == eGrowStatusType.SKILL_VALUE_SHIELD)
                {
                    ShieldValue = stValue.fValue;
                    break;
                }
            }
        }
    }

    public void InitShieldValue()
    {
        ShieldValue = 0;
    }

    /// <summary>
    /// Returns true to keep the status and false to remove it. Ending conditions first set EndStat
    /// and return true, so removal waits for the cooldown phase.
    /// </summary>
    public bool UpdateSkillStat(BaseObject owner)
    {
        if (m_listMakeBuff.Count > 0)
        {
            // The index advances only when nothing was removed, because RemoveAt shifts the next
            // item into position i.
            for (int i = 0; i < m_listMakeBuff.Count; )
            {
                stMakeBuffEffect stTemp = m_listMakeBuff[i];

                if (stTemp.operation.IsDone() == true)
                {
                    // 여기서 이펙트를 만들어준다.
                    _MakeBuffEffect(stTemp.operation.GetAsset<GameObject>(),
                        stTemp.bWorld,
                        stTemp.BoneTransform,
                        stTemp.offset);


                    // 다 만들었으면 여기서 자원을 해체한다.
                    AssetBundleManager.UnloadAssetBundle("effect_data");

                    // A finished load is dropped from the pending list whether or not it produced
                    // an object.
                    m_listMakeBuff.RemoveAt(i);
                }
                else
                    ++i;
            }
        }
        
        // Ending phase. With a 0.3 s cooldown at about 0.016 s per tick, this returns true for
        // roughly 19 ticks and then false.
        if (EndStat == true)
        {
            InitShieldValue();

            StatCooltime -= Time.smoothDeltaTime;
            if(StatCooltime <= 0.0f)
            {
                StatCooltime = 0.0f;
                return false;
            }
            return true;
        }

        // Untimed statuses skip everything below, including crowd control and expiry.
        if (m_fRestTime == -1.0f)
        {
            return true;
        }

        // Revival and per-heal fire on the first tick after InitSkillStat and not again until it
        // is called again.
        if (Skill_Stat_Type == eSkillStatType.E_SKILL_STAT_TYPE_REVIVAL)
        {
            if (m_bRevival == false)
            {
                m_bRevival = true;
                _RunRevival(owner);
            }
        }
        else if (Skill_Stat_Type == eSkillStatType.E_SKILL_STAT_TYPE_PER_HEAL)
        {
            if(m_bDefualtPerHeal == false)
            {
                m_bDefualtPerHeal = true;
                _RunPerHeal(owner);
            }
        }

        // Values of 100 and up name a DOT state, queried with the value minus 100. Lower values
        // must equal the object's current state enum, or the status ends.
        int _crowdState = (int)m_calcData.GetValue(eGrowStatusType.CROWD_CONTROL);
        if(_crowdState != 0 && owner != null)
        {
            stGetCustomData sSetCrowdControl = new stGetCustomData();
            sSetCrowdControl.Temp_Object1 = RUN_SKILL_OWNER;
            sSetCrowdControl.Temp_Int1 = _crowdState;
            // The remaining duration goes with the crowd control event.
            sSetCrowdControl.Temp_Float1 = m_fRestTime;

            BaseObject.ThrowObject(owner.Parent, eThrowEventType.E_THROW_EVENT_TYPE_CROWD_CONTROL_SET, sSetCrowdControl);
            CROWD_STATE = _crowdState; // 크라우드 컨트롤이 유지 되고 있어야만 보드가 존재할 수 있게하기 위한 변수 
            bool bApply = false; // 보드를 적용할 것인가 하는 변수 (통상적으로는 true로 설정됨)
            
            // For example 101 checks DOT state 1 on the object's parent.
            if (_crowdState >= 100)
            {
                stGetCustomData sGetDOTState = new stGetCustomData();
                sGetDOTState.Temp_Int1 = _crowdState - 100;

                if (owner.Parent.GetCustomDataBool(eCustomDataType.E_CUSTOM_DATA_TYPE_DOT_STATE, sGetDOTState) == true)
                {
                    // Cases 100-102 set one decrease factor, send an immediate 0.5 max-HP damage
                    // event and start the one-second damage timer. Case 103 sets three factors
                    // without damage. 104 changes nothing; 106 turns on taunt.
                    switch (_crowdState)
                    {
                        case 100:
                            m_calcData.SetValue(eGrowStatusType.FIRE_ATTACK_DECREASE_FACTOR, 50f);
                            sSetCrowdControl.Temp_Float1 = 0.5f;
                            BaseObject.ThrowObject(owner.Parent, eThrowEventType.E_THROW_EVENT_TYPE_DAMAGE_PER_MAXHP, sSetCrowdControl);
                            m_bDotDamage = true;
                            m_fElapsedTime = 0;
                            break;
                        case 101:
                            m_calcData.SetValue(eGrowStatusType.ICE_SPEED_DECREASE_FACTOR, 65f);
                            sSetCrowdControl.Temp_Float1 = 0.5f;
                            BaseObject.ThrowObject(owner.Parent, eThrowEventType.E_THROW_EVENT_TYPE_DAMAGE_PER_MAXHP, sSetCrowdControl); 
                            m_bDotDamage = true;
                            m_fElapsedTime = 0;
                            break;
                        case 102:
                            m_calcData.SetValue(eGrowStatusType.NATURE_DEFENSE_DECREASE_FACTOR, 30f);
                            sSetCrowdControl.Temp_Float1 = 0.5f;
                            BaseObject.ThrowObject(owner.Parent, eThrowEventType.E_THROW_EVENT_TYPE_DAMAGE_PER_MAXHP, sSetCrowdControl);
                            m_bDotDamage = true;
                            m_fElapsedTime = 0;
                            break;
                        case 103:
                            m_calcData.SetValue(eGrowStatusType.FIRE_ATTACK_DECREASE_FACTOR, 33f);
                            m_calcData.SetValue(eGrowStatusType.ICE_SPEED_DECREASE_FACTOR, 40f);
                            m_calcData.SetValue(eGrowStatusType.NATURE_DEFENSE_DECREASE_FACTOR, 20f);
                            break;
                        case 104:
                            // 스턴
                            break;
                        case 106:
                            // 도발
                            m_bTauntMode = true;
                            BOARD_OWNER = owner;
                            break;
                    }

                    bApply = true;
                }
                else
                {
                    // When the object is not in the required state, the status moves straight into
                    // its ending phase.
                    m_fRestTime = 0;
                    EndStat = true;
                    return true;
                }
            }
           
            else
            {
                eHavanaObjectState state = (eHavanaObjectState)owner.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_CURRENT_HAVANASTATE);

                if (state == (eHavanaObjectState)_crowdState)
                {
                    bApply = true;
                }
                else
                {
                    m_fRestTime = 0;
                    EndStat = true;
                    return true;
                }

            }

            // condition off
            m_calcData.SetValue(eGrowStatusType.CROWD_CONTROL, 0.0f);
            // 효과가 없어지면 이벤트를 던저서 팩터를 없애준다.

            BaseObject.ThrowObject(owner.Parent, eThrowEventType.E_THROW_EVENT_TYPE_CHANGE_FACTOR);
            // Both failing branches above return, so bApply is true whenever this line is reached.
            if (bApply == true)
            {
                BaseObject.ThrowObject(owner.Parent, eThrowEventType.E_THROW_EVENT_TYPE_MAKE_CROWDCONTROL_BOARD);
            }
        }

        // Aggro is resent every tick while taunt is on and reads Skill_Instance.Owner, so a skill
        // instance must be set.
        if (m_bTauntMode == true)
        {
            stGetCustomData sSetAggroObject = new stGetCustomData();
            sSetAggroObject.Temp_Object1 = Skill_Instance.Owner;

            BaseObject.ThrowObject(owner.Parent, eThrowEventType.E_THROW_EVENT_TYPE_SET_AGGRO_TARGET, sSetAggroObject);
        }

        // Runs on every tick the status lives, rolling again each time.
        if (Skill_Stat_Type == eSkillStatType.E_SKILL_STAT_TYPE_DISPEL)
        {
            float fDebuffPer = m_calcData.GetValue(eGrowStatusType.SKILL_PER_ACTIVE_DEBUFF_CANCEL);
            float fBuffPer = m_calcData.GetValue(eGrowStatusType.SKILL_PER_ACTIVE_BUFF_CANCEL);

            if (fDebuffPer != 0f)
            {
                bool bDebuff = false;
                // Random.Range(0, 100) yields an integer from 0 to 99. A chance of 30 succeeds on
                // rolls 0 to 30, which is 31 of 100 outcomes.
                if(fDebuffPer >= UnityEngine.Random.Range(0, 100))
                {
                    bDebuff = true;
                }

                BaseManager<SkillManager>.Instance.CheckDispelDebuffSkill(owner, bDebuff);
            }
            if (fBuffPer != 0f)
            {
                bool bBuff = false;
                if (fBuffPer >= UnityEngine.Random.Range(0, 100))
                {
                    bBuff = true;
                }

                BaseManager<SkillManager>.Instance.CheckDispelBuffSkill(owner, bBuff);
            }
        }

        if (m_bDotDamage == true)
        {
            // The timer resets to 0 rather than carrying leftover time. At 0.016 s ticks this
            // still makes about one event per second.
            m_fElapsedTime += Time.smoothDeltaTime;
            if (m_fElapsedTime >= 1f)
            {
                stGetCustomData sSetCrowdControl = new stGetCustomData();
                sSetCrowdControl.Temp_Float1 = 0.5f;
                BaseObject.ThrowObject(owner.Parent, eThrowEventType.E_THROW_EVENT_TYPE_DAMAGE_PER_MAXHP, sSetCrowdControl);

                m_fElapsedTime = 0;
            }
        }

        // 오브젝트가 죽었으면 상태이펙트도 제거
        if (owner.ObjectState == eBaseObjectState.E_OBJECT_STATE_DIE)
        {
            m_fRestTime = 0;
            EndStat = true;
            return true;
        }

        // 버프 시간이 다되었고
        m_fRestTime -= Time.smoothDeltaTime;
        // On expiry the status enters the ending phase if a cooldown remains; otherwise it is
        // removed at once.
        if (m_fRestTime <= 0.0f)
        {
            m_fRestTime = 0;
            if(StatCooltime > 0.0f)
            {
                EndStat = true;
                return true;
            }
            return false;
        }

        //실드 값이 0이면 제거(종료 XXXXX 제거임!!)
        if (Skill_Stat_Type == eSkillStatType.E_SKILL_STAT_TYPE_SHIELD
            && ShieldValue <= 0.0f)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Replaces the current values with the given entries, added one by one, and returns the shared
    /// m_calcData.
    /// </summary>
    public GrowTemplateData MakeGrowTemplateData(GrowTemplateData _origindata)
    {
        System.Collections.Generic.List<stGrowValue> values = _origindata.VALUES;

        m_calcData.InitValue();
        foreach (stGrowValue value in values)
        {
            m_calcData.AddValue(value);
        }

        return m_calcData;
    }

    /// <summary>
    /// With bReCalc false the current values come back untouched. Otherwise values are summed per
    /// status type, so entries of 10 and 5 for one type give 15. Without a template or instance the
    /// result is empty.
    /// </summary>
    public GrowTemplateData GetCalcData(bool bReCalc = true)
    {
        if (!bReCalc) return m_calcData;

        m_calcData.InitValue();
        if (Template != null && m_SkillInstance != null)
        {
            GrowTemplateData data = BaseManager<SkillManager>.Instance.GetInstanceSkillAbility(m_SkillInstance, Template, m_SkillInstance.SkillLevel);

            foreach (stGrowValue value in data.VALUES)
            {
                float orgValue = m_calcData.GetValue(value.statusType);
                float targetValue = value.fValue;

                m_calcData.SetValue(value.statusType, orgValue + targetValue);
            }
        }

        return m_calcData;
    }

    /// <summary>
    /// Adds on top of the current values, so repeated calls stack.
    /// </summary>
    public void OverlapData(GrowTemplateData _OverlapData)
    {
        m_calcData.AddValue(_OverlapData);
    }

    public virtual void ApplySkillOption() { }

    /// <summary>
    /// The bone is searched under the target's parent transform and may be null. The load is
    /// asynchronous; if no operation is returned, nothing is queued.
    /// </summary>
    public void AddBuffEffect(stSkillEffectData? effectData)
    {
        if(!effectData.HasValue)
        {
            return;
        }

        Transform boneTrans = BaseObject.GetChildByName(TARGET_OBJECT.Parent.transform, effectData.Value.BoneTransName);

        AssetBundleLoadAssetOperation ret = AssetBundleManager.LoadAssetAsync("effect_data",
            effectData.Value.strEffectName,
            typeof(GameObject));
        if (ret == null)
        {
            return;
        }

        stMakeBuffEffect tempData = new stMakeBuffEffect();
        tempData.operation = ret;
        tempData.bWorld = effectData.Value.bWorld;
        tempData.BoneTransform = boneTrans;
        tempData.offset = effectData.Value.offset;

        m_listMakeBuff.Add(tempData);
    }

    /// <summary>
    /// The prefab's own rotation and position act as offsets from the bone. An unrotated bone at
    /// (2,0,0) and a prefab at (0,1,0) place the effect at (2,1,0).
    /// </summary>
    private void _MakeBuffEffect(GameObject cloneObject, bool bWorld, Transform trans, Vector3 offset)
    {
        if(cloneObject == null)
        {
            return;
        }

        Quaternion rotation = Quaternion.identity;
        Vector3 position = Vector3.zero;
        if (trans != null)
        {
            rotation = trans.rotation * cloneObject.transform.rotation;
            position = trans.position + (rotation * cloneObject.transform.position);
        }
        else
        {
            rotation = cloneObject.transform.rotation;
            position = cloneObject.transform.position;
        }

        GameObject createObject = GameObject.Instantiate(cloneObject,
            position,
            rotation) as GameObject;

        Vector3 originSize = createObject.transform.localScale;
        Vector3 applySize = TARGET_OBJECT.SelfTransform.localScale;
        Vector3 effectSize = new Vector3(originSize.x * applySize.x,
            originSize.y * applySize.y,
            originSize.z * applySize.z);
        // Non-world effects are parented to the bone and then restored to the computed world pose,
        // so they follow the bone afterward.
        if (bWorld == false)
        {
            if (trans != null)
            {
                createObject.transform.parent = trans;
                createObject.transform.position = position;
                createObject.transform.rotation = rotation;
            }
            else
            {
                // 본트랜스폼을 찾지 못했을경우에는 그냥 어느정도위치에
                createObject.transform.localPosition = TARGET_OBJECT.SelfTransform.position;
                createObject.transform.localRotation = TARGET_OBJECT.SelfTransform.localRotation;
            }
        }

        // 오프셋 위치
        Vector3 position_offset = Vector3.zero;
        // The offset is measured along the effect's own axes after placement, so it turns with the
        // effect.
        position_offset += createObject.transform.right * offset.x;
        position_offset += createObject.transform.up * offset.y;
        position_offset += createObject.transform.forward * offset.z;

        createObject.transform.position += position_offset;
        
        // Recorded so that ClearEffect can destroy it.
        m_listBuffEffect.Add(createObject);
    }

    /// <summary>
    /// A pending effect load, together with the placement data needed to instantiate it.
    /// </summary>
    public struct stMakeBuffEffect
    {
        public AssetBundleLoadAssetOperation operation;
        public bool bWorld;
        public Transform BoneTransform;
        public Vector3 offset;
    }

    /// <summary>
    /// Setting -1 makes the status untimed; 0 expires it on the next tick.
    /// </summary>
    public void SetRestTime(float _restTime)
    {
        m_fRestTime = _restTime;
    }
    public void SetIntervalTime(float _intervalTime)
    {
        fInterval = _intervalTime;
    }
    public virtual void CheckCondition(stDamageInfo _damageInfo, GameCharacter targetCharacter = null)
    {

    }

    /// <summary>
    /// Handles every ally returned for the owner's team. Dead allies get a revival event and are
    /// forced idle. Every listed ally gains REVIVAL_PER_HP percent of max HP, capped at max, gets
    /// auto AI, and is set active. With max HP 1000, HP 0 and 30, the result is 300.
    /// </summary>
    void _RunRevival(BaseObject owner)
    {
        eHavanaTeamType objteam = (eHavanaTeamType)owner.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TEAM);
        List<BaseObject> objs = BaseManager<HaObjectManager>.Instance.GetAllyWithDieCharacter(objteam);
        float fhp = m_calcData.GetValue(eGrowStatusType.REVIVAL_PER_HP);
        
        // target 에테라 리바이블
        for (int i = 0; i < objs.Count; i++)
        {
            if (objs[i] == null) continue;
            HaObject hacheck = objs[i] as HaObject;
            if (hacheck == null) continue;
            bool bProc = false;
            if (hacheck.ObjectState == eBaseObjectState.E_OBJECT_STATE_DIE)
            {
                bProc = true;
                BaseObject.ThrowObject(hacheck, eThrowEventType.E_THROW_EVENT_TYPE_CHARACTER_REVIVAL);
            }

            // Without skill client data, only the hit effect is skipped for this ally.
            System.Collections.Generic.List<stSkillEffectData?> effectList = null;
            bool bHasEffect = m_SkillInstance != null
                && m_SkillInstance.ClientDataSet.HasValue
                && m_SkillInstance.ClientDataSet.Value.GetSkillEffectList(eSkillClientDataProperty.EFFECT_HIT, ref effectList);

            stSkillEffectData? effectData = null;
            // The loop guard short-circuits on bHasEffect, so effectList is read only when the
            // lookup succeeded.
            for (int j = 0; bHasEffect && j < effectList.Count; ++j)
            {
                effectData = effectList[j];

                {
                    AddBuffEffect(effectData);
                }
            }

            float maxhp = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.DEFENCE_MAX_HP, hacheck.FactorTable);
            float orghp = hacheck.FactorTable.GetValue(eGrowStatusType.CURRENT_HP);
            orghp += maxhp * (fhp * 0.01f);
            if (orghp >= maxhp) orghp = maxhp;

            stGetCustomData custom_data = new stGetCustomData();
            // HP is truncated to an integer before it is sent.
            custom_data.Temp_Int1 = (int)orghp;
            BaseObject.ThrowObject(hacheck, eThrowEventType.E_THROW_EVENT_TYPE_SET_HP, custom_data);

            BaseAI objai = hacheck.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_AI) as BaseAI;
            if (objai != null)
            {
                objai.SetAuto(eAIAutoType.E_AI_AUTO_ENABLE);
                
                if (bProc == true)
                {
                    objai.ForceNextAI(eAIStatus.E_AI_STATUS_IDLE);
                }
            }

            hacheck.SetState(eBaseObjectState.E_OBJECT_STATE_ACTIVE);
        }

        GameGUI _game_gui = BaseManager<UIManager>.Instance.GAME_GUI;
        if (_game_gui != null)
        {
             _game_gui.RefreshCurrentCorpsInfo();
             _game_gui.CHARACTER_ORDER_MANAGER.SetRevival();
        }
    }

    /// <summary>
    /// Heals only the owner, and only when it is a GameCharacter: BUFF_CHARACTERHP_PER_HEAL percent
    /// of max HP, capped at max. m_SkillInstance must be set, since its client data is read without
    /// a null check.
    /// </summary>
    void _RunPerHeal(BaseObject owner)
    {
        eHavanaTeamType objteam = (eHavanaTeamType)owner.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TEAM);
        List<BaseObject> objs = BaseManager<HaObjectManager>.Instance.GetAlly(objteam);
        float hpdecrease = m_calcData.GetValue(eGrowStatusType.BUFF_CHARACTERHP_PER_HEAL);

        GameCharacter chaCharacter = owner as GameCharacter;

        if(chaCharacter != null)
        {
            System.Collections.Generic.List<stSkillEffectData?> effectList = null;
            // Without client data or a hit effect list, only the effect is skipped.
            bool bHasEffect = m_SkillInstance.ClientDataSet.HasValue
                && m_SkillInstance.ClientDataSet.Value.GetSkillEffectList(eSkillClientDataProperty.EFFECT_HIT, ref effectList);

            stSkillEffectData? effectData = null;
            for (int j = 0; bHasEffect && j < effectList.Count; ++j)
            {
                effectData = effectList[j];

                {
                    AddBuffEffect(effectData);
                }
            }

            float maxhp = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.CHARACTER_HP, chaCharacter.CHAR_INSTANCE_DATA.FACTOR_TABLE);
            float orghp = owner.Parent.GetCustomDataInt(eCustomDataType.E_CUSTOM_DATA_TYPE_CURRENT_HP);
            
            DebugCustom.Log(chaCharacter.name + " : " + maxhp, DebugColor.aqua);
            orghp += maxhp * (hpdecrease * 0.01f);
            DebugCustom.Log(chaCharacter.name + " : " + maxhp * (hpdecrease * 0.01f), DebugColor.aqua);
            DebugCustom.Log("============", DebugColor.aqua);

            // The cap keeps the healed value from exceeding max HP; 900 + 200 on a 1000 max
            // becomes 1000.
            if (orghp >= maxhp) orghp = maxhp;

            stGetCustomData custom_data = new stGetCustomData();
            custom_data.Temp_Int1 = (int)orghp;
            BaseObject.ThrowObject(chaCharacter.Parent, eThrowEventType.E_THROW_EVENT_TYPE_SET_HP, custom_data);
        }
    }
}
