/*
 * HaObject answers typed queries about itself through a family of GetCustomData overrides: hit
 * points, level, speeds, targets, dot and crowd-control states, bones, AI and rush data. Each
 * override resolves the keys it knows from its own fields, FactorTable or FormulaTableManager,
 * then hands the rest to OBJECT_DATA and finally to the base class. The object also keeps two
 * kinds of status: one havana state with a lifetime, and an array of dot-state lifetimes indexed
 * by eCharacterState. Changing either status restores the material and effect objects applied
 * earlier before applying new ones. BeginSkill stores the selected skill in
 * m_dicAnimationSkillHash under an animator hash. ChangeHavanaState, Combo and DefenceTowerCombo
 * read it back using the animator's current full path hash, so a skill has to be begun under the
 * matching hash before those calls can find it.
 */
using System;
using System.Collections.Generic;

using UnityEngine;


using SimpleJSON;

public partial class HaObject : BaseObject
{
    /// <summary>
    /// Hit points and level are read from FactorTable, and max HP is computed from OBJECT_DATA. Any
    /// other key goes to OBJECT_DATA whenever it converts to true, and its answer is returned even
    /// when it is 0. The base implementation is therefore reached only when OBJECT_DATA is absent.
    /// </summary>
    public override int GetCustomDataInt(eCustomDataType customData, stGetCustomData stgetCustomData = new stGetCustomData())
    {
        switch (customData)
        {
            case eCustomDataType.E_CUSTOM_DATA_TYPE_CURRENT_HP:
                {
                    // FactorTable stores HP as a float; the cast truncates toward zero, so 99.7
                    // becomes 99.
                    return (int)FactorTable.GetValue(eGrowStatusType.CURRENT_HP);
                }
            case eCustomDataType.E_CUSTOM_DATA_TYPE_MAX_HP:
                {
                    return (int)BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.DEFENCE_MAX_HP, OBJECT_DATA);

                }

            case eCustomDataType.E_CUSTOM_DATA_TYPE_LEVEL:
                {
                    return FactorTable.LEVEL;
                }
            case eCustomDataType.E_CUSTOM_DATA_TYPE_MONSTER_SPAWN_ANI:
                {
                    MonsterTemplateData monsterTemplateData = MonsterTemplates.Get(MonsterTemplateID);
                    return monsterTemplateData.MONSTER_SPAWN_ANI;
                }

            default:
                {
                    // The fallback applies only to keys not handled above, and the caller's
                    // stgetCustomData is passed through unchanged.
                    if (OBJECT_DATA)
                    {
                        int objValue = OBJECT_DATA.GetCustomDataInt(customData, stgetCustomData);

                        return objValue;
                    }
                }
                break;
        }


        return base.GetCustomDataInt(customData, stgetCustomData);
    }

    /// <summary>
    /// Float queries follow the same lookup order as GetCustomDataInt: local cases first, then
    /// OBJECT_DATA's answer, which is final even when it is 0, then the base class.
    /// </summary>
    public override float GetCustomDataFloat(eCustomDataType customData, stGetCustomData stgetCustomData = new stGetCustomData())
    {
        switch (customData)
        {
            case eCustomDataType.E_CUSTOM_DATA_TYPE_DEFAULT_SIZE:
                return DefaultSize;
            case eCustomDataType.E_CUSTOM_DATA_TYPE_SEARCH_RANGE:
                return FactorTable.GetValue(eGrowStatusType.SEARCH_RANGE);
            case eCustomDataType.E_CUSTOM_DATA_TYPE_RUN_SPEED:
                {
                    // Both the CANNOT_MOVE havana state and the frozen mode force a run speed of 0
                    // before the formula is consulted. Either condition alone is enough.
                    if (m_HavanaState == eHavanaObjectState.E_HAVANA_STATE_CANNOT_MOVE)
                    {
                        return 0;
                    }

                    if (isFrozen == eFrozenMode.e_FROZEN)
                    {
                        return 0;
                    }

                   

                    return BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.SPECIAL_MOVE_SPEED, OBJECT_DATA);
                }
            case eCustomDataType.E_CUSTOM_DATA_TYPE_ATTACK_SPEED:
                {
                    // The skill comes from Temp_Object1. If that is not a SkillInstance, the cast
                    // gives null and null is passed to CalcAttackSpeed.
                    SkillInstance skillInstace = stgetCustomData.Temp_Object1 as SkillInstance;
                    return BaseManager<FormulaTableManager>.Instance.CalcAttackSpeed(OBJECT_DATA, skillInstace);
                }
            case eCustomDataType.E_CUSTOM_DATA_TYPE_WALK_SPEED:
                return FactorTable.GetValue(eGrowStatusType.WALK_SPEED);
            case eCustomDataType.E_CUSTOM_DATA_TYPE_DOT_STATE_LIFE_TIME:
                {
                    // Temp_Int1 is used as an index into m_arrDotState with no range check. The
                    // caller must keep it between 0 and the array length.
                    int iDotState = stgetCustomData.Temp_Int1;
                    // Returns the lifetime stored by ChangeDotState, which is -1 after a call that
                    // used the default lifetime.
                    return m_arrDotState[iDotState];
                }
            case eCustomDataType.E_CUSTOM_DATA_TYPE_STATE_LIFE_TIME:
                return m_havanaStateLifeTime;
            default:
                {
                    if (OBJECT_DATA)
                    {
                        float objValue = OBJECT_DATA.GetCustomDataFloat(customData, stgetCustomData);

                        return objValue;
                    }
                }
                break;
        }

        return base.GetCustomDataFloat(customData, stgetCustomData);
    }

    /// <summary>
    /// Boolean queries about dot states are answered locally. Other keys go to OBJECT_DATA, whose
    /// answer is final, or to the base class when OBJECT_DATA is absent.
    /// </summary>
    public override bool GetCustomDataBool(eCustomDataType customData, stGetCustomData stgetCustomData = new stGetCustomData())
    {
        switch (customData)
        {
            case eCustomDataType.E_CUSTOM_DATA_TYPE_DOT_STATE:
                {
                    int iDotState = stgetCustomData.Temp_Int1;
                    // Indices at or above DOT_STATE_COUNT answer false instead of reading the
                    // array.
                    if (iDotState >= (int)eCharacterState.E_CHARACTER_DOT_STATE_COUNT)
                    {
                        return false;
                    }

                    return IsCharacterDotState((eCharacterState)iDotState);
                }
            case eCustomDataType.E_CUSTOM_DATA_TYPE_IS_DOT_STATE:
                {
                    // The result is true if any dot index below DOT_STATE_COUNT has a positive
                    // lifetime, or if the havana state is anything other than NONE.
                    bool bDotState = false;
                    for (int i = 0; i < m_arrDotState.Length; i++)
                    {
                        // The scan stops at whichever limit comes first. With an array length of
                        // 10 and a DOT_STATE_COUNT of 4, only indices 0 to 3 are checked.
                        if (i == (int)eCharacterState.E_CHARACTER_DOT_STATE_COUNT)
                        {
                            break;
                        }

                        if (IsCharacterDotState((eCharacterState)i) == true)
                        {
                            bDotState = true;
                            break;
                        }
                    }

                    if (m_HavanaState != eHavanaObjectState.E_HAVANA_STATE_NONE)
                    {
                        bDotState = true;
                    }

                    return bDotState;
                }
            default:
                {
                    if (OBJECT_DATA)
                    {
                        bool objValue = OBJECT_DATA.GetCustomDataBool(customData, stgetCustomData);

                        return objValue;
                    }
                }
                break;
        }

        return base.GetCustomDataBool(customData, stgetCustomData);
    }


    /// <summary>
    /// Unlike the typed getters, a null answer from OBJECT_DATA falls through to the base class
    /// instead of being returned.
    /// </summary>
    public override object GetCustomDataObject(eCustomDataType customData, stGetCustomData stgetCustomData = new stGetCustomData())
    {
        switch (customData)
        {
            case eCustomDataType.E_CUSTOM_DATA_TYPE_BONE:
                {
                    return GetBone(stgetCustomData.Temp_string1);
                }
            // Targets are tried in priority order: ONCE_TARGET, then a living SKILL_TARGET, then
            // m_Target, which expires 3 seconds after m_LastTargetTime.
            case eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET:
                {
                    if (ONCE_TARGET != null)
                    {
                        return ONCE_TARGET;
                    }

                    if (SKILL_TARGET != null)
                    {
                        // A dead skill target is cleared as a side effect, so later queries skip
                        // straight to m_Target.
                        if (SKILL_TARGET.ObjectState == eBaseObjectState.E_OBJECT_STATE_DIE)
                        {
                            SKILL_TARGET = null;
                        }
                        else
                        {
                            return SKILL_TARGET;
                        }
                    }

                    if (m_Target == null)	//타겟이 없는경우
                    {
                        return null;
                    }

                    // If the target was recorded at 10.0 and the query runs at 13.5, elapsedTime
                    // is 3.5. That exceeds 3, so the target is dropped.
                    float elapsedTime = Time.time - m_LastTargetTime;

                    if (elapsedTime > 3f)	//시간 지나면 죽음
                    {
                        m_Target = null;
                        m_LastTargetTime = 0;
                    }
                    // When the target expired in this call, the cleared field is returned here, so
                    // the result is null.
                    return m_Target;
                }

            case eCustomDataType.E_CUSTOM_DATA_TYPE_CHARACTER_OBJECT:
                {
                    return OBJECT_DATA;
                }

            case eCustomDataType.E_CUSTOM_DATA_TYPE_FACTOR_TABLE:
                {
                    return FactorTable;
                }
            default:
                {
                    if (OBJECT_DATA)
                    {
                        object objValue = OBJECT_DATA.GetCustomDataObject(customData, stgetCustomData);
                        if (objValue != null)
                        {
                            return objValue;
                        }
                    }
                }
                break;
        }

        return base.GetCustomDataObject(customData, stgetCustomData);
    }

    /// <summary>
    /// This untyped getter covers most typed keys and more, returning value types boxed. Callers
    /// must unbox to the exact type returned: CURRENT_HP, MAX_HP and LEVEL are boxed ints, and
    /// DOT_STATE is a boxed bool.
    /// </summary>
    public override object GetCustomData(eCustomDataType customData, object TempData1 = null, object TempData2 = null, object TempData3 = null)
    {
        switch (customData)
        {
            case eCustomDataType.E_CUSTOM_DATA_TYPE_BONE:
                {
                    return GetBone(TempData1 as string);
                }
            case eCustomDataType.E_CUSTOM_DATA_TYPE_DEFAULT_SIZE:
                return DefaultSize;
            // Uses the same priority as GetCustomDataObject, but m_Target has no 3-second expiry
            // here and is returned however old it is.
            case eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET:
                {
                    if (ONCE_TARGET != null)
                    {
                        return ONCE_TARGET;
                    }

                    if (SKILL_TARGET != null)
                    {
                        if (SKILL_TARGET.ObjectState == eBaseObjectState.E_OBJECT_STATE_DIE)
                        {
                            SKILL_TARGET = null;
                        }
                        else
                        {
                            return SKILL_TARGET;
                        }
                    }

                    if (m_Target == null)	//타겟이 없는경우
                    {
                        return null;
                    }
                    return m_Target;
                }

            case eCustomDataType.E_CUSTOM_DATA_TYPE_CHARACTER_OBJECT:
                {
                    return OBJECT_DATA;
                }

            case eCustomDataType.E_CUSTOM_DATA_TYPE_FACTOR_TABLE:
                {
                    return FactorTable;
                }

            case eCustomDataType.E_CUSTOM_DATA_TYPE_TEAM:
                return m_Team;
            case eCustomDataType.E_CUSTOM_DATA_TYPE_CURRENT_HP:
                return (int)FactorTable.GetValue(eGrowStatusType.CURRENT_HP);
            case eCustomDataType.E_CUSTOM_DATA_TYPE_MAX_HP:
                {
                    return (int)BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.DEFENCE_MAX_HP, OBJECT_DATA);
                }
            case eCustomDataType.E_CUSTOM_DATA_TYPE_LEVEL:
                return FactorTable.LEVEL;
            case eCustomDataType.E_CUSTOM_DATA_TYPE_SEARCH_RANGE:
                return FactorTable.GetValue(eGrowStatusType.SEARCH_RANGE);
            case eCustomDataType.E_CUSTOM_DATA_TYPE_RUN_SPEED:
                {
                    // Only CANNOT_MOVE zeroes the speed on this path. The frozen mode checked by
                    // GetCustomDataFloat is not consulted. The literal 0f keeps the boxed type a
                    // float.
                    if (m_HavanaState == eHavanaObjectState.E_HAVANA_STATE_CANNOT_MOVE)
                    {
                        return 0f;
                    }

                    return BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.SPECIAL_MOVE_SPEED, OBJECT_DATA);
                }
            case eCustomDataType.E_CUSTOM_DATA_TYPE_ATTACK_SPEED:
                {
                    SkillInstance skillInstace = TempData1 as SkillInstance;
                    return BaseManager<FormulaTableManager>.Instance.CalcAttackSpeed(OBJECT_DATA, skillInstace);
                }
            case eCustomDataType.E_CUSTOM_DATA_TYPE_NON_TARGET:
                return m_NonTarget;
            case eCustomDataType.E_CUSTOM_DATA_TYPE_ONCE_TARGET:
                return ONCE_TARGET;
            case eCustomDataType.E_CUSTOM_DATA_TYPE_SKILL_TARGET:
                return SKILL_TARGET;
            case eCustomDataType.E_CUSTOM_DATA_TYPE_FORCED_TARGET:
                return FORCED_TARGET;

            case eCustomDataType.E_CUSTOM_DATA_TYPE_WALK_SPEED:
                return FactorTable.GetValue(eGrowStatusType.WALK_SPEED);
            case eCustomDataType.E_CUSTOM_DATA_TYPE_MOVABLE:
                return MOVE_COMPONENT;
            case eCustomDataType.E_CUSTOM_DATA_TYPE_COLLIDER:
                return ObjectCollider;
            case eCustomDataType.E_CUSTOM_DATA_TYPE_ANIMATOR:
                return CharacterAnimator;
            case eCustomDataType.E_CUSTOM_DATA_TYPE_STATE:
                return GetHavanaState();
            case eCustomDataType.E_CUSTOM_DATA_TYPE_DOT_STATE:
                {
                    // TempData1 must hold a boxed int. A null or a differently typed value makes
                    // the unboxing cast throw.
                    int iDotState = (int)TempData1;
                    if (iDotState >= (int)eCharacterState.E_CHARACTER_DOT_STATE_COUNT)
                    {
                        return false;
                    }

                    return IsCharacterDotState((eCharacterState)iDotState);
                }
            case eCustomDataType.E_CUSTOM_DATA_TYPE_DOT_STATE_LIFE_TIME:
                {
                    int iDotState = (int)TempData1;
                    // The index is used unchecked, as in the float getter, so it must lie within
                    // m_arrDotState.
                    return m_arrDotState[iDotState];
                }
            case eCustomDataType.E_CUSTOM_DATA_TYPE_STATE_LIFE_TIME:
                return m_havanaStateLifeTime;
            case eCustomDataType.E_CUSTOM_DATA_TYPE_MONSTER_SPAWN_ANI:
                {
                    MonsterTemplateData monsterTemplateData = MonsterTemplates.Get(MonsterTemplateID);
                    return monsterTemplateData.MONSTER_SPAWN_ANI;
                }
            case eCustomDataType.E_CUSTOM_DATA_TYPE_EQUIPITEM_BY_SUBTYPE:
                {
                    // TempData1 must be a boxed eItemSubTypeData. The first equipped item whose
                    // template subtype matches is returned, and null is returned when none
                    // matches.
                    eItemSubTypeData equipType = (eItemSubTypeData)TempData1;
                    foreach (ItemClientInfo item in m_listEquipItem)
                    {
                        if (item.ItemInstance.Template.ItemSubType == equipType)
                        {
                            return item.ItemInstance;
                        }
                    }
                }
                return null;
            case eCustomDataType.E_CUSTOM_DATA_TYPE_AI:
                return GetAI();
            case eCustomDataType.E_CUSTOM_DATA_TYPE_INVALID_RUSH:
                {
                    // Despite the key name, a match returns the rush JSON node itself, not a bool.
                    // The result is false only when TempData1 is not a string, and null when no
                    // entry lists the condition.
                    string szConditionType = TempData1 as string;
                    if (szConditionType == null)
                    {
                        return false;
                    }

                    // Null arrays in m_listRushData are skipped. Within each array, the first node
                    // whose CONDITION array contains the requested string is returned.
                    foreach (JSONArray rushData in m_listRushData)
                    {
                        if (rushData == null)
                        {
                            continue;
                        }

                        foreach (JSONNode data in rushData)
                        {
                            JSONArray jArrCond = data["CONDITION"] as JSONArray;
                            foreach (JSONNode cond in jArrCond)
                            {
                                // The explicit string conversion reads the JSON node's value,
                                // which is compared by ordinal string equality.
                                string szTemp = (string)(cond);
                                if (szTemp == szConditionType)
                                {
                                    return data;
                                }
                            }
                        }
                    }
                }
                return null;
            case eCustomDataType.E_CUSTOM_DATA_TYPE_AI_CONTROL_MODE:
                {
                    // The answer is the boxed ControlMode when an AI exists, otherwise null.
                    if (m_AI != null)
                    {
                        return (m_AI.ControlMode);
                    }
                    return null;
                }
            case eCustomDataType.E_CUSTOM_DATA_TYPE_DAMAGE_INFO_DATA:
                return m_HitInfoData;
            case eCustomDataType.E_CUSTOM_DATA_TYPE_CURRENT_HAVANASTATE:
                {
                    return m_HavanaState;
                }
            default:
                {
                    // Unknown keys go to OBJECT_DATA with all three temp arguments; a null answer
                    // continues on to the base class.
                    if (OBJECT_DATA)
                    {
                        object objValue = OBJECT_DATA.GetCustomData(customData, TempData1, TempData2, TempData3);
                        if (objValue != null)
                        {
                            return objValue;
                        }
                    }
                }
                break;
        }

        // Only the key is forwarded to the base class, so TempData1 to TempData3 are not passed
        // on.
        return base.GetCustomData(customData);
    }

    /// <summary>
    /// Sets the havana state. A lifetime of -1 skips the crowd-control roll, so the state is always
    /// applied and any old visuals are only removed, not replaced. Any other lifetime must pass
    /// CalcCrowdControl_1, and a rejection returns false and changes nothing.
    /// </summary>
    public bool ChangeHavanaState(eHavanaObjectState state, float fLifeTime = -1)
    {
        bool bSuccess = true;

        if (fLifeTime != -1)
        {
            bSuccess = BaseManager<FormulaTableManager>.Instance.CalcCrowdControl_1(OBJECT_DATA, state);
            if (bSuccess == true)
            {
                // After a successful roll, the skill that BeginSkill recorded for the current
                // layer-0 animation is looked up. If it is still pending it is ended, and then any
                // remaining pending skills of this character are forcibly removed from the swap
                // set.
                AnimatorStateInfo stateInfo = CharacterAnimator.GetCurrentAnimatorStateInfo(0);
                SkillInstance pendingSkill = null;
                BaseSwapCharacter swapSet = GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_SWAP_SET) as BaseSwapCharacter;
                if (m_dicAnimationSkillHash.ContainsKey(stateInfo.fullPathHash))
                {
                    pendingSkill = m_dicAnimationSkillHash[stateInfo.fullPathHash];					
                }
                if (pendingSkill != null && pendingSkill.IsPending == true && swapSet != null)
                {
                    swapSet.EndPendingSkill(pendingSkill);
                }
                if( swapSet != null )
                {
                    swapSet.ForceRemovePendingSkill(OBJECT_DATA);
                }
            }
        }

        if (bSuccess == true)
        {
            m_HavanaState = state;
            // The lifetime is stored as given, so -1 stays -1 and the visual application below is
            // skipped.
            m_havanaStateLifeTime = fLifeTime;


            // Both NONE and PARALYSIS reset the animator to the AI's current status value, or to 0
            // when there is no AI.
            if (m_HavanaState == eHavanaObjectState.E_HAVANA_STATE_NONE || m_HavanaState == eHavanaObjectState.E_HAVANA_STATE_PARALYSIS) //end하우나
            {
                int nDefaultAniType = 0;
                if (AI != null)
                {
                    nDefaultAniType = (int)AI.CurrentStatus;
                }

                _ChangeAniState(CharacterAnimator, nDefaultAniType);
            }

            //duplicated code
            CharacterStateEffect dotStateEffect = STATE_EFFECT;
            // When this object has no STATE_EFFECT of its own, the shared one from SkillManager is
            // used.
            if (STATE_EFFECT == null)
            {
                dotStateEffect = BaseManager<SkillManager>.Instance.STATE_EFFECT;
            }

            // The old material and effect objects are restored before the fields are overwritten
            // below. Without this step they would stay on the model with nothing left to remove
            // them.
            if (m_stateMaterial != null)
            {
                BaseManager<SkillManager>.Instance.STATE_SETTING.Restore(SelfObject, m_stateMaterial);
                m_stateMaterial = null;
            }

            if (m_listStateEffectObject != null)
            {
                dotStateEffect.Restore(this, m_listStateEffectObject);
                m_listStateEffectObject = null;
            }

            // New visuals are applied only for a real state with a real lifetime, so calling with
            // NONE or -1 just clears them.
            if (m_HavanaState != eHavanaObjectState.E_HAVANA_STATE_NONE && m_havanaStateLifeTime != -1)
            {
                m_stateMaterial = BaseManager<SkillManager>.Instance.STATE_SETTING.Apply(SelfObject, (int)state);
                m_listStateEffectObject = dotStateEffect.Apply(this, (int)state);

                if (m_stateMaterial != null || m_listStateEffectObject != null)
                {
                    // Shaders are reallocated only when Apply actually produced a material or
                    // effect objects.
                    HavanaGlobal.ReAllocShader(SelfObject);
                }
            }
        }





        return bSuccess;
    }

    public eHavanaObjectState GetHavanaState()
    {
        return m_HavanaState;
    }

    /// <summary>
    /// Restores and clears the material and effect list of every dot index below DOT_STATE_COUNT,
    /// using the effect source passed in.
    /// </summary>
    void _InitPrevDotState(CharacterStateEffect stateEffect)
    {
        for (int iDotStateType = 0; iDotStateType < (int)eCharacterState.E_CHARACTER_DOT_STATE_COUNT; ++iDotStateType)
        {
            if (m_arrDotStateMaterial[iDotStateType] != null)
            {
                BaseManager<SkillManager>.Instance.STATE_SETTING.Restore(SelfObject, m_arrDotStateMaterial[iDotStateType]);
                m_arrDotStateMaterial[iDotStateType] = null;
            }

            if (m_arrListDotStateEffectObject[iDotStateType] != null)
            {
                stateEffect.Restore(this, m_arrListDotStateEffectObject[iDotStateType]);
                m_arrListDotStateEffectObject[iDotStateType] = null;
            }
        }
    }

    /// <summary>
    /// Sets one dot-state lifetime. A lifetime of -1 skips CalcCrowdControl_2 and stores -1, which
    /// IsCharacterDotState reads as inactive. Any other lifetime must pass the roll, or the method
    /// returns false.
    /// </summary>
    public bool ChangeDotState(eCharacterState dotState, float fLifeTime = -1)
    {
        bool bSuccess = true;

        if (fLifeTime != -1)
        {
            bSuccess = BaseManager<FormulaTableManager>.Instance.CalcCrowdControl_2(OBJECT_DATA, dotState);
        }

        if (bSuccess == true)
        {
            int nDotState = (int)dotState;

            // The range guard runs after the roll. An index past the array end returns false
            // without touching any state.
            if (m_arrDotState.Length <= nDotState)
            {
                return false;
            }

            m_arrDotState[nDotState] = fLifeTime;

            CharacterStateEffect dotStateEffect = STATE_EFFECT;
            if (STATE_EFFECT == null)
            {
                dotStateEffect = BaseManager<SkillManager>.Instance.STATE_EFFECT;
            }

            if (OBJECT_DATA != null)
            {

                // Only ICE and SLOW change the animator speed. FIRE, POISON and all other states
                // leave it alone.
                switch (dotState)
                {
                    case eCharacterState.E_CHARACTER_STATE_ICE:
                    case eCharacterState.E_CHARACTER_STATE_SLOW:
                        {
                            if (CharacterAnimator != null)
                            {
                                if (fLifeTime != -1)
                                {
                                    // The animator's "State" integer picks the speed source:
                                    // values 2 and 6 use attack speed, 3 uses run speed, and any
                                    // other value uses the ice slow factor.
                                    int nState = CharacterAnimator.GetInteger(HavanaGlobal.GetAnimatorStringToHash("State"));

                                    if (nState == 2 || nState == 6)
                                    {
                                        SkillInstance skillInstace = GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_SELECT_SKILL) as SkillInstance;

                                        stGetCustomData stcustomData = new stGetCustomData();

                                        stcustomData.Temp_Object1 = skillInstace;

                                        float attackSpeed = GetCustomDataFloat(eCustomDataType.E_CUSTOM_DATA_TYPE_ATTACK_SPEED, stcustomData);

                                        // An attack speed of 0 is replaced by 1, because an
                                        // animator speed of 0 would pause the animation.
                                        if (attackSpeed == 0)
                                        {
                                            attackSpeed = 1;
                                        }

                                        CharacterAnimator.speed = attackSpeed;
                                    }
                                    else if (nState == 3)
                                    {
                                        // Run speed comes from the untyped getter, which zeroes it
                                        // only for CANNOT_MOVE, not for the frozen mode.
                                        CharacterAnimator.speed = (float)GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_RUN_SPEED);
                                    }
                                    else
                                    {
                                        // With ICE_SPEED_DECREASE_FACTOR at 30, the speed is 1 -
                                        // 30 × 0.01 = 0.7.
                                        float fAniSpeed = 1.0f - FactorTable.GetValue(eGrowStatusType.ICE_SPEED_DECREASE_FACTOR) * 0.01f;

                                        CharacterAnimator.speed = fAniSpeed;
                                    }
                                }
                                else
                                {
                                    // Clearing ICE or SLOW with a lifetime of -1 restores normal
                                    // animator speed.
                                    CharacterAnimator.speed = 1.0f;
                                }
                            }

                            break;
                        }
                    case eCharacterState.E_CHARACTER_STATE_FIRE:
                        {
                            break;
                        }
                    case eCharacterState.E_CHARACTER_STATE_POISON:
                        {
                            break;
                        }
                    default:
                        {
                            break;
                        }
                }
            }

            // All dot-state visuals are cleared, not just this index. Only the dot state changed
            // last keeps its visuals, while the other lifetimes in m_arrDotState stay as they
            // were.
            _InitPrevDotState(dotStateEffect);

            if (m_arrDotState[nDotState] != -1)
            {
                // Dot states are applied with an offset of 100, so index 2 is applied as 102.
                // ChangeHavanaState passes its state value unchanged.
                m_arrDotStateMaterial[nDotState] = BaseManager<SkillManager>.Instance.STATE_SETTING.Apply(SelfObject, nDotState + 100);
                m_arrListDotStateEffectObject[nDotState] = dotStateEffect.Apply(this, nDotState + 100);

                if (m_arrDotStateMaterial[nDotState] != null || m_arrListDotStateEffectObject[nDotState] != null)
                {
                    HavanaGlobal.ReAllocShader(SelfObject);
                }
            }
        }

        return bSuccess;
    }


    /// <summary>
    /// A dot state counts as active only while its lifetime is above 0, so 0 and -1 both read as
    /// inactive. The index is not range-checked.
    /// </summary>
    public bool IsCharacterDotState(eCharacterState dotState)
    {
        if (m_arrDotState[(int)dotState] > 0)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Saves the current position and rotation and resets the hit position, even when no skill
    /// starts. Returns null if no skill is selected or either of its data sets is missing.
    /// Otherwise the skill is returned whether or not SkillManager accepted it.
    /// </summary>
    public SkillInstance BeginSkill(int aniHash = 0)
    {
        OriginalPosition = SelfTransform.position;
        OriginalRotate = SelfTransform.rotation;

        m_hitPosition = Vector3.zero;

        SkillInstance skillInstace = GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_SELECT_SKILL) as SkillInstance;

        if (skillInstace == null || skillInstace.ClientDataSet.HasValue == false || skillInstace.DataSet.HasValue == false) { return null; }


        if (skillInstace.SkillInstanceType == eSkillInstanceType.E_SKILL_INSTANCE_LANLEFEN_SKILL)
        {
            // Uses of LANLEFEN-type skills are counted in the stage info before SkillManager is
            // asked to begin the skill.
            BaseManager<UserManager>.Instance.PlayStageInfo.m_nHavanaSkillUseCount++;
        }

        // The skill is stored under aniHash, replacing any earlier entry with the same hash. Combo
        // and DefenceTowerCombo look it up by the animator's full path hash, so the caller must
        // pass that same value; the default of 0 only matches a state whose hash is 0.
        m_dicAnimationSkillHash[aniHash] = skillInstace;

        // bSuccess gates only the bubble, UI and rank-option steps. The skybox and camera changes
        // below run even if the skill did not begin.
        bool bSuccess = BaseManager<SkillManager>.Instance.BeginSkill(skillInstace);






        SkillClientDataSet skillClientDataSet = skillInstace.ClientDataSet.Value;
        if (BaseManager<OptionManager>.Instance.HAVANA_EFFECT_ON == true)
        {
            int nSkyBoxIndex = skillClientDataSet.SKYBOX_MATERIAL;
            // A skybox index of 0 means no change, and the index must also be below the material
            // list count.
            if (nSkyBoxIndex != 0)
            {
                if (BaseManager<SkillManager>.Instance.SKILL_SKY_BOX_SETTING.listSkyBoxMaterial.Count > nSkyBoxIndex)
                {
                    Material skyBox = BaseManager<SkillManager>.Instance.SKILL_SKY_BOX_SETTING.listSkyBoxMaterial[nSkyBoxIndex];
                    RenderSettings.skybox = skyBox;
                }
            }

            string strCameraPosition = skillClientDataSet.CAMERA_POSITION;
            string strCameraTarget = skillClientDataSet.CAMERA_TARGET;
            float fCameraFOV = skillClientDataSet.CAMERA_FOV;

            Transform oTransCameraPosition = null;
            Transform oTransCameraTarget = null;

            // Empty or missing bone names leave the camera transforms null when they are passed to
            // the camera.
            if (String.IsNullOrEmpty(strCameraPosition) == false)
            {
                oTransCameraPosition = BaseObject.GetChildByName(SelfTransform, strCameraPosition);
            }

            if (String.IsNullOrEmpty(strCameraTarget) == false)
            {
                oTransCameraTarget = BaseObject.GetChildByName(SelfTransform, strCameraTarget);
            }

            // The camera animation runs only for LANLEFEN skills, only when a stage template
            // exists, and only when the game setting enables it for that stage type.
            if (BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate != null &&
                BaseManager<GameSetting>.Instance.GetHavanaCamEffectUse(BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate.STAGE_TYPE) &&
                skillInstace.SkillInstanceType == eSkillInstanceType.E_SKILL_INSTANCE_LANLEFEN_SKILL)
            {
                m_bRunHavanaCameraSet = CameraController.Instance.StartAnimationCamera(
                    oTransCameraPosition,
                    oTransCameraTarget,
                    fCameraFOV,
                    bDisableRnderTerrain: true,
                    bStartBeforeRestore: true);

                if (m_bRunHavanaCameraSet)
                {
                    // The skill index is remembered only when the camera actually started.
                    m_nCurrentHavanaSkillIndex = skillInstace.SkillDataIndex;
                }
            }
        }


        if (bSuccess == true)
        {
            BaseSwapCharacter swapSet = GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_SWAP_SET) as BaseSwapCharacter;
            if (swapSet != null)
            {
                // Main characters using a skill-tree skill add the charge bubbles of an owned
                // variation from the same tree group.
                int nBubbleCount = skillInstace.GetChargeBubbleCount();

                if (OBJECT_DATA.CategoryType == eCharacterCategory.E_CHARACTER_CATEGORY_MAIN &&
                    skillInstace.SkillInstanceType == eSkillInstanceType.E_SKILL_INSTANCE_SKILL_TREE_USE)
                {
                    nBubbleCount += GetAddSkillTreeBubble(skillInstace.SkillDataIndex);
                }

                int nConsumeBublleCount = skillInstace.GetConsumeBubbleCount();

                StageBaseTemplateData stageTemplateData = BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate;

                if (nBubbleCount != 0)
                {
                    if (stageTemplateData != null && stageTemplateData.STAGE_TYPE == eStageTemplateTypeData.STAGE_TYPE_WORLD_BOSS)
                    {
                        // On world boss stages the charge is doubled and flagged, so a count of 3
                        // adds 6. Consumption is not doubled, only flagged.
                        int nBoostBubbleAmount = 2;
                        swapSet.IncreaseBubbleCount(nBubbleCount * nBoostBubbleAmount, true);
                    }
                    else
                    {
                        swapSet.IncreaseBubbleCount(nBubbleCount);
                    }
                }

                // A pending skill is ended after bubbles are added and before they are consumed.
                if (skillInstace.IsPending == true)
                {
                    swapSet.EndPendingSkill(skillInstace);
                }

                if (nConsumeBublleCount != 0)
                {
                    if (stageTemplateData != null && stageTemplateData.STAGE_TYPE == eStageTemplateTypeData.STAGE_TYPE_WORLD_BOSS)
                    {
                        swapSet.DecreaseBubbleCount(nConsumeBublleCount, true);
                    }
                    else
                    {
                        swapSet.DecreaseBubbleCount(nConsumeBublleCount);
                    }
                }
            }

            if (BaseManager<UIManager>.Instance.GAME_GUI != null)
            {
                if (skillInstace.SkillInstanceType == eSkillInstanceType.E_SKILL_INSTANCE_LANLEFEN_SKILL)
                {
                    BaseManager<UIManager>.Instance.GAME_GUI.RefreshHavanaButton();
                }

                // The activation popup appears only for the player team, while the havana button
                // refresh applies to any LANLEFEN skill.
                if (TeamType == eHavanaTeamType.E_TEAM_PLAYER)
                {
                    BaseManager<UIManager>.Instance.GAME_GUI.ShowSkillActivationPopup(skillInstace);
                }
            }
            // Normal skills used by sub characters trigger the bubble-per-auto-skill rank option
            // check.
            if (OBJECT_DATA.CategoryType == eCharacterCategory.E_CHARACTER_CATEGORY_SUB &&
                skillInstace.SkillInstanceType == eSkillInstanceType.E_SKILL_INSTANCE_SKILL)
            {
                BaseManager<HavanaStoneOptionManager>.Instance.CheckRankOptionCondition(eHavanaStoneRankOptionType.HAVANA_OPTION_BUBBLE_PER_AUTO_SKILL_USE, OBJECT_DATA);
            }
        }


        return skillInstace;
    }

    /// <summary>
    /// Finds the skill's tree group and walks that group's templates from last to first, skipping
    /// null entries and the skill itself. It returns the charge bubble count of the first variation
    /// this character owns as SKILL_TREE_ADD, and 0 when the template, swap set, OBJECT_DATA or
    /// such a variation is missing.
    /// </summary>
    private int GetAddSkillTreeBubble(int nSkillIndex)
    {
        SkillTreeTemplate templateData = BaseManager<SkillTreeTemplateManager>.Instance.GetSkillTreeTemplate(nSkillIndex);
        if (templateData == null)
        {
            return 0;
        }

        int nGroupId = templateData.GROUP_ID;

        BaseSwapCharacter swapSet = GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_SWAP_SET) as BaseSwapCharacter;
        if (swapSet != null && OBJECT_DATA != null)
        {
            List<SkillTreeTemplate> templateList = BaseManager<SkillTreeTemplateManager>.Instance.GetSkillTreeTemplates(OBJECT_DATA.TreeIndex, nGroupId);
            // For a group [A, B, C] with B being used, C is checked before A, so owning both gives
            // C's count.
            for (int i = templateList.Count - 1; i >= 0; --i)
            {
                if (templateList[i] == null)
                {
                    continue;
                }

                int nSkillVariationId = templateList[i].SKILL_DATA_ID;

                if (nSkillIndex == nSkillVariationId)
                {
                    continue;
                }

                var skill = OBJECT_DATA.GetSkillBySkillDataID(eSkillInstanceType.E_SKILL_INSTANCE_SKILL_TREE_ADD, nSkillVariationId);
                if (skill != null)
                {
                    return skill.GetChargeBubbleCount();
                }
            }
        }

        return 0;
    }


    /// <summary>
    /// Runs nothing while stage info is absent or the stage is already cleared. Otherwise it
    /// forwards the skill recorded for the current animation, if that skill has begun, to
    /// SkillManager's tower combo.
    /// </summary>
    public void DefenceTowerCombo(eSkillComboType comboType = eSkillComboType.SKILL_START)
    {
        if (BaseManager<UserManager>.Instance.PlayStageInfo == null)
        {
            return;
        }
        if( BaseManager<UserManager>.Instance.PlayStageInfo.m_bStageClear )
        {
            return;
        }

        // Only layer 0 is read, so the skill must have been stored under that layer's current full
        // path hash.
        AnimatorStateInfo stateInfo = CharacterAnimator.GetCurrentAnimatorStateInfo(0);
        SkillInstance skillInstance = null;
        if (m_dicAnimationSkillHash.ContainsKey(stateInfo.fullPathHash))
        {
            skillInstance = m_dicAnimationSkillHash[stateInfo.fullPathHash];
        }

        if (skillInstance == null || skillInstance.BEGIN_SKILL == false)
        {
            return;
        }

        BaseManager<SkillManager>.Instance.DefenceTowerCombo(skillInstance, comboType);
    }


    /// <summary>
    /// Uses the same animation-hash lookup as DefenceTowerCombo but does not check for a cleared
    /// stage, and it also requires the skill's DataSet.
    /// </summary>
    public void Combo(eSkillComboType comboType = eSkillComboType.SKILL_START)
    {
        if( BaseManager<UserManager>.Instance.PlayStageInfo == null )
        {
            return;
        }

        AnimatorStateInfo stateInfo = CharacterAnimator.GetCurrentAnimatorStateInfo(0);
        SkillInstance skillInstance = null;
        if (m_dicAnimationSkillHash.ContainsKey(stateInfo.fullPathHash))
        {
            skillInstance = m_dicAnimationSkillHash[stateInfo.fullPathHash];
        }

        if (skillInstance == null || skillInstance.BEGIN_SKILL == false || skillInstance.DataSet.HasValue == false)
        {
            return;
        }


        // For ADD_TERMS, the combo continues only if the skill's TERMS_TYPE condition is currently
        // met.
        if (comboType == eSkillComboType.ADD_TERMS )
        {
            int nTermType = skillInstance.DataSet.Value.TERMS_TYPE;
            if (BaseManager<SkillManager>.Instance.CheckTermsCondition(nTermType, skillInstance.TermsTypeInfo) == false)
            {
                return;
            }
        }

        // The combo is routed by skill instance type: special skills go to tagSkill, social skills
        // to SocialSkill, and every other type to Combo.
        if (skillInstance.SkillInstanceType == eSkillInstanceType.E_SKILL_INSTANCE_SPECIAL)
        {
            BaseManager<SkillManager>.Instance.tagSkill(OBJECT_DATA, skillInstance);
        }
        else if (skillInstance.SkillInstanceType == eSkillInstanceType.E_SKILL_INSTANCE_SOCIAL_SKILL)
        {
            BaseManager<SkillManager>.Instance.SocialSkill(OBJECT_DATA, skillInstance, comboType);
        }
        else
        {
            BaseManager<SkillManager>.Instance.Combo(skillInstance, comboType);
        }
    }
}
