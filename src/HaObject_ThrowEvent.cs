/*
 * Routes each event thrown at a HaObject to its handler through one switch over eThrowEventType,
 * with the payload carried in a stGetCustomData struct whose generic Temp_ slots each case reads
 * in its own way. Some cases act at once: they change HP, show boards, apply crowd control or set
 * targets. Others queue work for later, either AI states through AddNextAI or equipment changes
 * through AddEquipWork. The AI component held in m_AI is shared state. ENABLE, CLEAR_AI and
 * RUSH_END destroy and rebuild it, and DISABLE tears it down. Several cases re-enter the
 * dispatcher: RUSH_START throws ENABLE and RUSH_END at this object, and MOVETOSKILLTARGET throws
 * USE_RESERVE_SKILL.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public partial class HaObject : BaseObject {
    /// <summary>
    /// Event types with no case fall through the switch and do nothing. When no payload is passed,
    /// stThrowData is the default struct, so every slot reads as zero, false or null. Cases that
    /// unbox Temp_Object1 or Temp_Object2 with a direct cast need the caller to have stored a boxed
    /// value of exactly that type, because a direct unboxing cast throws on null or on any other
    /// type.
    /// </summary>
    protected override void ThrowEvent(eThrowEventType eventType, stGetCustomData stThrowData = default(stGetCustomData))
    {
        switch (eventType)
        {
            case eThrowEventType.E_THROW_EVENT_TYPE_SET_TARGET:
                // Time.time is the number of seconds since the game started, so m_LastTargetTime
                // records when the target was last set or cleared.
                this.m_LastTargetTime = Time.time;
                // The as cast leaves m_Target null when Temp_Object1 is null or is not a
                // GameCharacter. RUSH_END relies on this to clear the target.
                this.m_Target = (stThrowData.Temp_Object1 as GameCharacter);
                break;
            case eThrowEventType.E_THROW_EVENT_TYPE_CHANGE_ANI_STATE:
                {
                    // Temp_Int1 carries the animation state value, which is passed unchanged to
                    // _ChangeAniState on this character's animator.
                    int aiStatus = stThrowData.Temp_Int1;
                    this._ChangeAniState(this.CharacterAnimator, aiStatus);
                    GameCharacter characterObject;
                    // After the animation state changes, SkillManager clears the attached prefabs
                    // of every skill in the character's skill list. Nothing is cleared when
                    // OBJECT_DATA is null.
                    if ((characterObject = this.OBJECT_DATA) != null)
                    {
                        foreach (SkillInstance skill in characterObject.ListSkillData)
                        {
                            BaseManager<SkillManager>.Instance.ClearAttachPrefab(skill);
                        }
                    }
                    break;
                }
            case eThrowEventType.E_THROW_EVENT_TYPE_CHANGE_SOCIAL_STATE:
                {
                    // Temp_Object1 must hold a boxed eSocialType, and Temp_Int1 is the animation
                    // id passed to _ChangeSocialState.
                    eSocialType socialType = (eSocialType)stThrowData.Temp_Object1;
                    int aniID = stThrowData.Temp_Int1;
                    this._ChangeSocialState(this.CharacterAnimator, socialType, aniID);
                    break;
                }
            case eThrowEventType.E_THROW_EVENT_TYPE_CHANGE_EVENT_MOVIE_STATE:
                {
                    // Uses the same payload layout as the social case: a boxed eEventMovieType in
                    // Temp_Object1 and an animation id in Temp_Int1.
                    eEventMovieType movieType = (eEventMovieType)stThrowData.Temp_Object1;
                    int aniID = stThrowData.Temp_Int1;
                    this._ChangeEventMovieState(this.CharacterAnimator, movieType, aniID);
                    break;
                }
            case eThrowEventType.E_THROW_EVENT_TYPE_CHANGE_SKILL_STATE:
                {
                    // Temp_Bool1 is forwarded as the flag of _ChangeSkillState, with false as the
                    // fallback when the nullable holds no value.
                    bool? skillState = (bool?)stThrowData.Temp_Bool1;
                    this._ChangeSkillState(this.CharacterAnimator, (skillState != null) ? skillState.GetValueOrDefault() : false);
                    break;
                }
            case eThrowEventType.E_THROW_EVENT_TYPE_SKILL_KNOCKBACK:
                {
                    // The direction arrives boxed in Temp_Object1, and the as Vector3? cast yields
                    // null for anything else. Knockback is skipped when the direction or power is
                    // missing, or while m_bPullAnimation is set.
                    Vector3? knockBackDir = stThrowData.Temp_Object1 as Vector3?;
                    float? knockBackPower = (float?)stThrowData.Temp_Float1;
                    float? knockBackTime = (float?)stThrowData.Temp_Float2;
                    if (knockBackDir != null && knockBackPower != null && !this.m_bPullAnimation)
                    {
                        // A missing duration falls back to 0.1. For example, a payload with a
                        // direction and power but no Temp_Float2 ends up as AddKnockBack(dir,
                        // power, 0.1f).
                        this.AddKnockBack(knockBackDir.Value, knockBackPower.Value, (knockBackTime != null) ? knockBackTime.Value : 0.1f);
                    }
                    break;
                }
            case eThrowEventType.E_THROW_EVENT_TYPE_SKILL_PULL:
                {
                    // The pull runs as a coroutine on this MonoBehaviour toward the boxed Vector3
                    // in Temp_Object1. A null or non-Vector3 payload starts nothing.
                    Vector3? pullTarget = stThrowData.Temp_Object1 as Vector3?;
                    if (pullTarget != null)
                    {
                        base.StartCoroutine(this.PullAnimation(pullTarget.Value));
                    }
                    break;
                }
            case eThrowEventType.E_THROW_EVENT_TYPE_SKILL_HEAL:
                {
                    // The heal payload holds the healer in Temp_Object1, the skill template in
                    // Temp_Object2, the skill instance in Temp_Object3 and an option flag in
                    // Temp_Bool1. All three objects must be present or the whole case does
                    // nothing.
                    GameCharacter healer = stThrowData.Temp_Object1 as GameCharacter;
                    Skill_TemplateData skillTemplateData = stThrowData.Temp_Object2 as Skill_TemplateData;
                    SkillInstance skillInstance = stThrowData.Temp_Object3 as SkillInstance;
                    bool healOption = stThrowData.Temp_Bool1;
                    if (healer != null && skillTemplateData != null && skillInstance != null)
                    {
                        // The skill's grow data at its current level is added to the healer's
                        // factor table, keyed by the enum name from ToString("F"), just before
                        // CalcHeal. It is removed under the same key right after. The add and the
                        // remove must stay paired around the calculation with identical keys.
                        GrowTemplateData instanceSkillAbility = BaseManager<SkillManager>.Instance.GetInstanceSkillAbility(skillInstance, skillTemplateData, skillInstance.SkillLevel);
                        CharacterFactorTable characterFactorTable = healer.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_FACTOR_TABLE, null, null, null) as CharacterFactorTable;
                        characterFactorTable.AddGrowTemplateData(eThrowEventType.E_THROW_EVENT_TYPE_SKILL_HEAL.ToString("F"), instanceSkillAbility);
                        float healAmount = BaseManager<FormulaTableManager>.Instance.CalcHeal(healer, this.OBJECT_DATA, skillInstance, skillTemplateData, healOption);
                        characterFactorTable.RemoveGrowTemplateData(eThrowEventType.E_THROW_EVENT_TYPE_SKILL_HEAL.ToString("F"));
                        // The int cast truncates toward zero, so a computed 152.9 heals 152. The
                        // same truncated value goes to the statistics and to the heal board.
                        this.IncreaseHP((int)healAmount);
                        // Heal totals on the result view factors are counted only when the healed
                        // object is on the player team. The healer's TotalHeal and this
                        // character's TotalReceivedHeal grow by the same truncated amount.
                        if (this.TeamType == eHavanaTeamType.E_TEAM_PLAYER)
                        {
                            if (healer != null)
                            {
                                healer.m_Result_ViewFactor.TotalHeal += (int)healAmount;
                            }
                            if (this.OBJECT_DATA != null)
                            {
                                this.OBJECT_DATA.m_Result_ViewFactor.TotalReceivedHeal += (int)healAmount;
                            }
                        }
                        // A heal number board is added over the character and given the truncated
                        // amount in Temp_Int1. If AddBoard returns null, no number is shown but
                        // the HP change still stands.
                        BaseBoard baseBoard = BaseManager<BoardManager>.Instance.AddBoard(this.OBJECT_DATA, eBoardType.E_BOARD_TYPE_HEAL, default(Vector3));
                        if (baseBoard != null)
                        {
                            stGetCustomData customData = default(stGetCustomData);
                            customData.Temp_Int1 = (int)healAmount;
                            baseBoard.SetData(eBoardDataType.E_BOARD_DATA_SET_HEAL, customData);
                        }
                    }
                    break;
                }
            case eThrowEventType.E_THROW_EVENT_TYPE_SKILL_HIT:
                {
                    // Hit handling is handed whole to _EventSkillHit with the attacker, template,
                    // instance and the enemy count from Temp_Int1. Null objects are passed on as
                    // they are.
                    GameCharacter attacker = stThrowData.Temp_Object1 as GameCharacter;
                    Skill_TemplateData skillTemplate = stThrowData.Temp_Object2 as Skill_TemplateData;
                    SkillInstance skillInfo = stThrowData.Temp_Object3 as SkillInstance;
                    int enemyCount = stThrowData.Temp_Int1;
                    this._EventSkillHit(attacker, skillTemplate, skillInfo, enemyCount);
                    break;
                }
            case eThrowEventType.E_THROW_EVENT_TYPE_USE_ACTIVE_RUSH:
                {
                    // The rush skill comes from m_Object, not from the payload. Nothing is queued
                    // if the AI or owner is missing, or if the owner has no active rush skill.
                    GameCharacter rushOwner = this.m_Object;
                    BaseAI ai = this.GetAI();
                    if (ai != null && rushOwner != null)
                    {
                        SkillInstance activeRushSkill = rushOwner.GetActiveRushSkill();
                        if (activeRushSkill != null)
                        {
                            // Queues a skill state for the rush skill's data index. The remaining
                            // slots are written out explicitly: null objects, Temp_Bool1 true and
                            // Temp_Bool2 false, the same layout the reserve, rush and targeted
                            // skill requests in this method use.
                            stGetCustomData customData = default(stGetCustomData);
                            customData.Temp_Int1 = activeRushSkill.SkillDataIndex;
                            customData.Temp_Object1 = null;
                            customData.Temp_Bool1 = true;
                            customData.Temp_Bool2 = false;
                            customData.Temp_Object2 = null;
                            ai.AddNextAI(eAIStatus.E_AI_STATUS_SKILL, customData);
                        }
                    }
                    break;
                }
            case eThrowEventType.E_THROW_EVENT_TYPE_USE_RESERVE_SKILL:
                {
                    // The reserved skill is looked up on the owner by the tag in Temp_string1. The
                    // AI special mode is reset to NONE before the lookup result is checked, so it
                    // is cleared even when no reserved skill is found.
                    GameCharacter owner = this.OBJECT_DATA;
                    if (owner != null)
                    {
                        string skillTag = stThrowData.Temp_string1;
                        SkillInstance currentSkillInfo = stThrowData.Temp_Object1 as SkillInstance;
                        SkillInstance reserveSkill = owner.GetReserveSkillByTag(skillTag);
                        this.m_AI.SpecialMode = eAISpecialModeType.E_AI_SPECIAL_MODE_NONE;
                        if (reserveSkill != null)
                        {
                            // A zero OriginalDir is treated as unset and the current facing is
                            // kept. Otherwise the owner turns to that direction before the skill
                            // is queued.
                            if (currentSkillInfo.OriginalDir != Vector3.zero)
                            {
                                owner.SelfTransform.forward = currentSkillInfo.OriginalDir;
                            }
                            stGetCustomData customData = default(stGetCustomData);
                            customData.Temp_Int1 = reserveSkill.SkillDataIndex;
                            customData.Temp_Object1 = null;
                            customData.Temp_Bool1 = true;
                            customData.Temp_Bool2 = false;
                            // OriginalPosition follows the same rule. A non-zero position is sent
                            // boxed in Temp_Object2, while zero sends null. Both branches queue
                            // the same SKILL status.
                            if (currentSkillInfo.OriginalPosition != Vector3.zero)
                            {
                                customData.Temp_Object2 = currentSkillInfo.OriginalPosition;
                                this.m_AI.AddNextAI(eAIStatus.E_AI_STATUS_SKILL, customData);
                            }
                            else
                            {
                                customData.Temp_Object2 = null;
                                this.m_AI.AddNextAI(eAIStatus.E_AI_STATUS_SKILL, customData);
                            }
                        }
                    }
                    break;
                }
            case eThrowEventType.E_THROW_EVENT_TYPE_USE_SKILL:
                {
                    // A Temp_Int1 of -100 selects the targeted path below, which reads the real
                    // skill index from Temp_Int2 and the target from Temp_Object1. Any other value
                    // is itself the skill data index and is queued directly. Nothing happens
                    // without an AI.
                    int? skillIndex = (int?)stThrowData.Temp_Int1;
                    if (skillIndex != null && this.m_AI != null)
                    {
                        bool isTargetedSkill = skillIndex.GetValueOrDefault() == -100 && skillIndex != null;
                        if (isTargetedSkill)
                        {
                            // Targeted requests are honoured only while the AI is idle. In any
                            // other status they are dropped, not queued.
                            if (this.m_AI.CurrentStatus == eAIStatus.E_AI_STATUS_IDLE)
                            {
                                int? targetSkillIndex = (int?)stThrowData.Temp_Int2;
                                HaObject targetObject = stThrowData.Temp_Object1 as HaObject;
                                if (targetSkillIndex != null && targetObject != null)
                                {
                                    GameCharacter owner = this.OBJECT_DATA;
                                    bool hasOwner = owner != null;
                                    if (hasOwner)
                                    {
                                        // The cooldown reset and AddSkillInstance run before the
                                        // IsSkill check below, in that order, for the index taken
                                        // from Temp_Int2.
                                        owner.InitSkillCooltime();
                                        owner.AddSkillInstance(targetSkillIndex.Value, true);
                                    }
                                    // The skill is only looked up when owner exists.
                                    if (hasOwner && owner.IsSkill(targetSkillIndex.Value))
                                    {
                                        SkillInstance targetSkill = owner.GetSkillInstanceBySkillIndex(targetSkillIndex.Value);
                                        // Non-normal skill instances set m_Target to the target's
                                        // character data and queue a SKILL state aimed at the
                                        // target's character object. Normal instances instead
                                        // queue an ATTACK state with the instance's NormalIndex
                                        // and Temp_Bool1 false.
                                        if (targetSkill.SkillInstanceType != eSkillInstanceType.E_SKILL_INSTANCE_NORMAL)
                                        {
                                            this.m_Target = targetObject.OBJECT_DATA;
                                            stGetCustomData customData = default(stGetCustomData);
                                            customData.Temp_Int1 = targetSkillIndex.Value;
                                            customData.Temp_Object1 = (targetObject.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_CHARACTER_OBJECT, null, null, null) as BaseObject);
                                            customData.Temp_Bool1 = true;
                                            customData.Temp_Bool2 = false;
                                            customData.Temp_Object2 = null;
                                            this.m_AI.AddNextAI(eAIStatus.E_AI_STATUS_SKILL, customData);
                                        }
                                        else
                                        {
                                            stGetCustomData customData = default(stGetCustomData);
                                            customData.Temp_Object1 = (targetObject.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_CHARACTER_OBJECT, null, null, null) as BaseObject);
                                            customData.Temp_Int1 = targetSkill.NormalIndex;
                                            customData.Temp_Bool1 = false;
                                            this.m_AI.AddNextAI(eAIStatus.E_AI_STATUS_ATTACK, customData);
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Untargeted use needs an owner. It clears the special mode and queues
                            // the skill with Temp_Bool1 false, unlike the reserve, rush and
                            // targeted paths, which pass true.
                            GameCharacter owner = this.OBJECT_DATA;
                            if (owner != null)
                            {
                                this.m_AI.SpecialMode = eAISpecialModeType.E_AI_SPECIAL_MODE_NONE;
                                stGetCustomData customData = default(stGetCustomData);
                                customData.Temp_Int1 = skillIndex.Value;
                                customData.Temp_Object1 = null;
                                customData.Temp_Bool1 = false;
                                customData.Temp_Bool2 = false;
                                customData.Temp_Object2 = null;
                                this.m_AI.AddNextAI(eAIStatus.E_AI_STATUS_SKILL, customData);
                            }
                        }
                    }
                    break;
                }
            case eThrowEventType.E_THROW_EVENT_TYPE_USE_ITEM:
                {
                    // Equipment cases change no parts here. Each one queues an entry through
                    // AddEquipWork or AddEquipListWork with a work type, an optional item, a
                    // sub-type and a refresh-default-parts flag.
                    ItemInstanceInfo item = stThrowData.Temp_Object1 as ItemInstanceInfo;
                    // Temp_Bool1 becomes the refresh-default-parts flag of the queued work.
                    bool refreshDefaultParts = stThrowData.Temp_Bool1;
                    this.AddEquipWork(HaObject.eEquipWorkType.USE_ITEM, item, eItemSubTypeData.E_ITEM_SUB_TYPE_NONE, refreshDefaultParts);
                    break;
                }
            case eThrowEventType.E_THROW_EVENT_TYPE_USE_LIST_ITEM:
                {
                    List<ItemInstanceInfo> items = stThrowData.Temp_Object1 as List<ItemInstanceInfo>;
                    bool refreshDefaultParts = stThrowData.Temp_Bool1;
                    // COMPLETE_LOAD_EQUIP_PARTS is set to true before the list work is queued.
                    // CLEAR_EQUIP_ITEM does the same before its own work.
                    this.COMPLETE_LOAD_EQUIP_PARTS = true;
                    this.AddEquipListWork(HaObject.eEquipWorkType.USE_LIST_ITEM, items, eItemSubTypeData.E_ITEM_SUB_TYPE_NONE, refreshDefaultParts);
                    break;
                }
            case eThrowEventType.E_THROW_EVENT_TYPE_PREVIEW_ITEM:
                {
                    ItemInstanceInfo previewItem = stThrowData.Temp_Object1 as ItemInstanceInfo;
                    // Previews never refresh default parts, because the flag is fixed to false.
                    this.AddEquipWork(HaObject.eEquipWorkType.PREVIEW_ITEM, previewItem, eItemSubTypeData.E_ITEM_SUB_TYPE_NONE, false);
                    break;
                }
            case eThrowEventType.E_THROW_EVENT_TYPE_CLEAR_EQUIP_ITEM:
                this.COMPLETE_LOAD_EQUIP_PARTS = true;
                // Clearing passes no item and a refresh flag of true. It is the only single-item
                // queue call in this method with that flag fixed to true.
                this.AddEquipWork(HaObject.eEquipWorkType.CLEAR_ITEM, null, eItemSubTypeData.E_ITEM_SUB_TYPE_NONE, true);
                break;
            case eThrowEventType.E_THROW_EVENT_TYPE_REFRESH_DEFAULT_PART_BY_SUBTYPE:
                {
                    // The sub-type arrives as a boxed eItemSubTypeData in Temp_Object1. The
                    // detach-by-subtype and costume cases below read it the same way.
                    eItemSubTypeData subType = (eItemSubTypeData)stThrowData.Temp_Object1;
                    this.AddEquipWork(HaObject.eEquipWorkType.DEFAULT_PART_SUBTYPE, null, subType, false);
                    break;
                }
            case eThrowEventType.E_THROW_EVENT_TYPE_REFRESH_DEFAULT_PARTS:
                this.AddEquipWork(HaObject.eEquipWorkType.REFRESH_DEFAULT_PARTS, null, eItemSubTypeData.E_ITEM_SUB_TYPE_NONE, false);
                break;
            case eThrowEventType.E_THROW_EVENT_TYPE_REFRESH_REINFORCE:
                // REFRESH_REINFORCE is accepted and does nothing in this method.
                break;
            case eThrowEventType.E_THROW_EVENT_TYPE_DETACH_EQUIP_ITEM_BY_INSTANCE:
                {
                    ItemInstanceInfo detachItem = stThrowData.Temp_Object1 as ItemInstanceInfo;
                    this.AddEquipWork(HaObject.eEquipWorkType.UNEQUIP_ITEM_INSTANCE, detachItem, eItemSubTypeData.E_ITEM_SUB_TYPE_NONE, false);
                    break;
                }
            case eThrowEventType.E_THROW_EVENT_TYPE_DETACH_EQUIP_ITEM_BY_SUBTYPE:
                {
                    eItemSubTypeData detachSubType = (eItemSubTypeData)stThrowData.Temp_Object1;
                    this.AddEquipWork(HaObject.eEquipWorkType.UNEQUIP_ITEM_SUBTYPE, null, detachSubType, false);
                    break;
                }
            case eThrowEventType.E_THROW_EVENT_TYPE_REFRESH_COSTUME_PARTS:
                {
                    eItemSubTypeData costumeSubType = (eItemSubTypeData)stThrowData.Temp_Object1;
                    this.AddEquipWork(HaObject.eEquipWorkType.COSTUME_REFRESH_SUBTYPE, null, costumeSubType, false);
                    break;
                }
            case eThrowEventType.E_THROW_EVENT_TYPE_CHARACTER_DIE:
                {
                    // On death, dynamic traps start removing their character circle, movement is
                    // switched off, and the rigidbody is made kinematic without gravity so physics
                    // no longer drives the body.
                    if (this.m_bDynamicTrap)
                    {
                        base.StartCoroutine(this.RemoveCharacterCircle());
                    }
                    if (this.MOVE_COMPONENT != null)
                    {
                        this.MOVE_COMPONENT.MoveActive(false);
                    }
                    Rigidbody body = base.GetComponent<Rigidbody>();
                    if (body != null)
                    {
                        body.useGravity = false;
                        body.isKinematic = true;
                    }
                    // SkillManager removes the template skills owned by this character. The call
                    // is guarded so that it is skipped when the manager instance is null.
                    if (BaseManager<SkillManager>.Instance != null)
                    {
                        BaseManager<SkillManager>.Instance.RemoveAllTemplateSkill(this.OBJECT_DATA);
                    }
                    if (this.OBJECT_DATA != null)
                    {
                        // BoardManager is asked to hide the character's boards, with the four
                        // damage board types listed here passed as exceptions.
                        eBoardType[] exceptBoardList = new eBoardType[]
                        {
                            eBoardType.E_BOARD_TYPE_DAMAGE,
                            eBoardType.E_BOARD_TYPE_CRITICAL_DAMAGE,
                            eBoardType.E_BOARD_TYPE_SELF_CRITICAL_DAMAGE,
                            eBoardType.E_BOARD_TYPE_SELF_DAMAGE
                        };
                        BaseManager<BoardManager>.Instance.ShowBoard(this.OBJECT_DATA, false, exceptBoardList);
                    }
                    GameCharacter character = this.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_CHARACTER_OBJECT, null, null, null) as GameCharacter;
                    if (character != null)
                    {
                        // When the character's template grade is the goblin grade, m_bKilledGoblin
                        // is set on the stage info. Separately, a non-empty character group is
                        // counted through AddKillMonster.
                        eCharacterGrade grade = (eCharacterGrade)character.ObjectData.GetInteger(eCharacterTemplateDataType.TYPE_GRADE);
                        if (grade == eCharacterGrade.E_CHARACTER_GRADE_GOBLIN)
                        {
                            BaseManager<UserManager>.Instance.PlayStageInfo.m_bKilledGoblin = true;
                        }
                    }
                    string characterGroup = this.m_objectData.GetString(eCharacterTemplateDataType.CHARACTER_GROUP);
                    if (!string.IsNullOrEmpty(characterGroup))
                    {
                        BaseManager<UserManager>.Instance.PlayStageInfo.AddKillMonster(characterGroup);
                    }
                    // _MakeInactivePocess runs before the swap set is examined.
                    this._MakeInactivePocess();
                    // nextCharacterIndex stays -1 unless MainCharacterDie returns true and
                    // GetValidCharacterIndex then supplies an index. isSelfSwap is true when the
                    // swap set's name contains the local login id.
                    int nextCharacterIndex = -1;
                    bool isSelfSwap = false;
                    BaseSwapCharacter swapCharacter = this.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_SWAP_SET, null, null, null) as BaseSwapCharacter;
                    if (swapCharacter != null)
                    {
                        if (swapCharacter.MainCharacterDie(this.m_Object, true, false))
                        {
                            nextCharacterIndex = swapCharacter.GetValidCharacterIndex();
                        }
                        isSelfSwap = swapCharacter.SWAP_NAME.Contains(BaseManager<UserManager>.Instance.SELF_LOGIN_ID);
                    }
                    GameGUI gameGUI = BaseManager<UIManager>.Instance.GAME_GUI;
                    if (gameGUI != null)
                    {
                        // Both swap branches sit inside the GUI null check, so the swap does not
                        // advance when GAME_GUI is null. For the local player's set, the GUI is
                        // told through SendMessage to force the swap. For other sets, the swap
                        // manager advances unless IsDieCheck is true for nextCharacterIndex + 1.
                        // For example, next index 2 checks 3.
                        if (isSelfSwap && nextCharacterIndex != -1)
                        {
                            gameGUI.SendMessage("ForceSwapCharacter", nextCharacterIndex);
                        }
                        else
                        {
                            if (nextCharacterIndex != -1 && !swapCharacter.IsDieCheck(nextCharacterIndex + 1))
                            {
                                swapCharacter = BaseManager<SwapCharacterManager>.Instance.NextSwapCharacter(swapCharacter, nextCharacterIndex, 0);
                            }
                        }
                        // The GUI's main-character death flag is set only for the local player's
                        // swap set and a character in the main category.
                        if (isSelfSwap && this.OBJECT_DATA.CategoryType == eCharacterCategory.E_CHARACTER_CATEGORY_MAIN)
                        {
                            gameGUI.SetMainCharacterDie(true);
                        }
                    }
                    break;
                }
            case eThrowEventType.E_THROW_EVENT_TYPE_ENABLE:
                {
                    // ENABLE acts only on an inactive object, so repeated enables do not rebuild
                    // the AI or the decals.
                    if (!this.m_bActive)
                    {
                        this.RestoreHitColorAnimation();
                        // A Temp_Bool1 of true keeps the existing AI and skips the whole rebuild
                        // block, including the boards and decals. RUSH_START uses this to
                        // reactivate the object before RUSH_END rebuilds the AI.
                        bool keepAI = stThrowData.Temp_Bool1;
                        this.listMakeSkillEffectData.Clear();
                        this.listMakeAnimationEffectData.Clear();
                        this.m_bActive = true;
                        // SetActive(true) is called only when the object itself is off or one of
                        // its ancestors is inactive.
                        if (!this.SelfObject.activeInHierarchy || !this.SelfObject.activeSelf)
                        {
                            this.SelfObject.SetActive(true);
                        }
                        this.SetState(eBaseObjectState.E_OBJECT_STATE_ACTIVE);
                        if (!keepAI)
                        {
                            if (this.m_AI != null)
                            {
                                // Any previous AI component is destroyed before a new one is made
                                // for m_AIType. The new AI is wired to the character, set idle,
                                // parented to this object and sent E_THROW_AI_ENABLE. Unity defers
                                // Destroy to the end of the frame, so the old component still
                                // exists briefly while the new one is set up.
                                UnityEngine.Object.Destroy(this.m_AI);
                            }
                            this.m_AI = BaseManager<AIManager>.Instance.MakeAI(this.m_AIType, this.SelfObject);
                            if (this.m_AI != null)
                            {
                                this.m_AI.SetCharacter(this.OBJECT_DATA);
                                this.m_AI.ChangeStatus(eAIStatus.E_AI_STATUS_IDLE);
                                this.m_AI.Parent = this;
                                this.m_AI.m_bSingleAttack = this.m_bSingleAttack;
                                this.m_AI.ThrowEvent(eAI_ThrowEventType.E_THROW_AI_ENABLE, null);
                            }
                            BaseManager<BoardManager>.Instance.ShowBoard(this.OBJECT_DATA, true);
                            // The summon circle decal is created, and the handle of the coroutine
                            // that destroys it after m_SummonCircleDecalLifetime is stored on
                            // blend 0 of the decal.
                            this._CreateDecal(this.m_SummonCircleDecalSize, this.m_SummonCircleDecalOffset, this.SUMMON_CIRCLE_DECAL);
                            if (this.SUMMON_CIRCLE_DECAL != null)
                            {
                                this.SUMMON_CIRCLE_DECAL.blends[0].RegHandle = base.StartCoroutine(this.CoroutineDestroySummonCircle(this.SUMMON_CIRCLE_DECAL, this.m_SummonCircleDecalLifetime, 9f));
                            }
                            if (this.m_bDynamicTrap)
                            {
                                // For dynamic traps, a range decal is placed at the character's
                                // position, raised by m_DynamicTrapDecalOffset, with the
                                // character's rotation. Two coroutine handles are stored on it: a
                                // timed destroy on blend 0 and a fade on blend 1.
                                Vector3 position = this.OBJECT_DATA.SelfTransform.position;
                                position.y += this.m_DynamicTrapDecalOffset;
                                Vector3 eulerAngles = this.OBJECT_DATA.SelfTransform.rotation.eulerAngles;
                                this.dynamicRangeSkillRenderDecal = BaseManager<CharacterDecalManager>.Instance.RangeSkill.AddDecal(this.DynamicRangeSkillRenderDecalName, position, eulerAngles, this.m_DynamicTrapSize);
                                if (this.dynamicRangeSkillRenderDecal != null)
                                {
                                    this.dynamicRangeSkillRenderDecal.blends[0].RegHandle = base.StartCoroutine(this.CoroutineDestroySummonCircle(this.dynamicRangeSkillRenderDecal, this.m_DynamicTrapDecalLifetime, 0.5f));
                                    this.dynamicRangeSkillRenderDecal.blends[1].RegHandle = base.StartCoroutine(this.CoroutineRangeSkillDecalFadeOut(this.dynamicRangeSkillRenderDecal, 0.1f));
                                }
                            }
                            // When a range decal exists, the skill target becomes m_Target and
                            // RangeSkillActiveProcess starts as a coroutine on this object.
                            if (this.dynamicRangeSkillRenderDecal != null)
                            {
                                this.m_Target = this.SKILL_TARGET;
                                base.StartCoroutine(this.RangeSkillActiveProcess());
                            }
                        }
                        // The summon decal is enabled whenever the field is set, including when
                        // keepAI skipped its creation in this call.
                        if (this.SUMMON_CIRCLE_DECAL != null)
                        {
                            this.SUMMON_CIRCLE_DECAL.enabled = true;
                        }
                    }
                    break;
                }
            case eThrowEventType.E_THROW_EVENT_TYPE_DISABLE:
                {
                    if (this.m_bActive)
                    {
                        this.RestoreHitColorAnimation();
                        // STATE_EFFECT falls back to SkillManager's shared instance when this
                        // object has none, and that effect object is used for every Restore call
                        // below.
                        CharacterStateEffect characterStateEffect = this.STATE_EFFECT;
                        if (this.STATE_EFFECT == null)
                        {
                            characterStateEffect = BaseManager<SkillManager>.Instance.STATE_EFFECT;
                        }
                        // The havana state and its lifetime are reset first. The state material
                        // and the state effect objects are then restored and their fields nulled,
                        // so a later DISABLE finds nothing left to restore.
                        this.m_HavanaState = eHavanaObjectState.E_HAVANA_STATE_NONE;
                        this.m_havanaStateLifeTime = -1f;
                        if (this.m_stateMaterial != null)
                        {
                            BaseManager<SkillManager>.Instance.STATE_SETTING.Restore(this.SelfObject, this.m_stateMaterial);
                            this.m_stateMaterial = null;
                        }
                        if (this.m_listStateEffectObject != null)
                        {
                            characterStateEffect.Restore(this, this.m_listStateEffectObject);
                            this.m_listStateEffectObject = null;
                        }
                        // Each dot slot is reset to -1f, the same value written to
                        // m_havanaStateLifeTime above. Its material and effect objects are
                        // restored and released in the same pass.
                        for (int i = 0; i < this.m_arrDotState.Length; i++)
                        {
                            this.m_arrDotState[i] = -1f;
                            if (this.m_arrDotStateMaterial[i] != null)
                            {
                                BaseManager<SkillManager>.Instance.STATE_SETTING.Restore(this.SelfObject, this.m_arrDotStateMaterial[i]);
                                this.m_arrDotStateMaterial[i] = null;
                            }
                            if (this.m_arrListDotStateEffectObject[i] != null)
                            {
                                characterStateEffect.Restore(this, this.m_arrListDotStateEffectObject[i]);
                                this.m_arrListDotStateEffectObject[i] = null;
                            }
                        }
                        // This uses UnityEngine.Object's implicit bool, which is false both for
                        // null and for a destroyed component. Coroutines are stopped explicitly,
                        // because Destroy takes effect only at the end of the frame.
                        if (this.m_AI)
                        {
                            this.m_AI.StopAllCoroutines();
                            UnityEngine.Object.Destroy(this.m_AI);
                            this.m_AI = null;
                        }
                        this.listMakeSkillEffectData.Clear();
                        this.listMakeAnimationEffectData.Clear();
                        this.m_bActive = false;
                        // The GameObject is turned off after all the cleanup that needs it. The
                        // decal fade coroutines below run on the decal manager, which stays active.
                        this.SelfObject.SetActive(false);
                        // The deactive state is set and the boards are hidden only after the
                        // GameObject has been switched off.
                        this.SetState(eBaseObjectState.E_OBJECT_STATE_DEACTIVE);
                        BaseManager<BoardManager>.Instance.ShowBoard(this.OBJECT_DATA, false);
                        // Each decal's field is nulled after it is handed to its removal
                        // coroutine. The next ENABLE then creates fresh decals, and this object no
                        // longer refers to decals being removed.
                        if (this.dynamicRangeSkillRenderDecal != null)
                        {
                            this.dynamicRangeSkillRenderDecal.blends[1].RegHandle = BaseManager<CharacterDecalManager>.Instance.StartCoroutine(this.CoroutineRangeSkillDecalFadeOut_RemoveAfter(this.dynamicRangeSkillRenderDecal, 0.3f));
                            this.dynamicRangeSkillRenderDecal = null;
                        }
                        if (this.SUMMON_CIRCLE_DECAL != null)
                        {
                            this.SUMMON_CIRCLE_DECAL.blends[1].RegHandle = BaseManager<CharacterDecalManager>.Instance.StartCoroutine(this.CoroutineSummonDecalFadeOut_RemoveAfter(this.SUMMON_CIRCLE_DECAL));
                            this.SUMMON_CIRCLE_DECAL = null;
                        }
                    }
                    break;
                }
            case eThrowEventType.E_THROW_EVENT_TYPE_DISABLE_MAIN_SOCIAL:
                this._DisableMainSocial();
                break;
            case eThrowEventType.E_THROW_EVENT_TYPE_DISABLE_SUB_SOCIAL:
                this._DisableSubSocial();
                break;
            case eThrowEventType.E_THROW_EVENT_TYPE_DISABLE_TARGET_OBJECT:
                {
                    // A missing flag counts as false for _DisableTargetObject.
                    bool? disableFlag = (bool?)stThrowData.Temp_Bool1;
                    if (disableFlag != null)
                    {
                        this._DisableTargetObject(disableFlag.Value);
                    }
                    else
                    {
                        this._DisableTargetObject(false);
                    }
                    break;
                }
            case eThrowEventType.E_THROW_EVENT_TYPE_CLEAR_AI:
                {
                    // CLEAR_AI detaches the AI's transform from its parent, stops its coroutines
                    // and destroys it. If Temp_Bool1 is true, a new AI is then built and wired the
                    // same way ENABLE does.
                    bool recreateAI = stThrowData.Temp_Bool1;
                    if (this.m_AI != null)
                    {
                        this.m_AI.transform.parent = null;
                        this.m_AI.StopAllCoroutines();
                        UnityEngine.Object.Destroy(this.m_AI);
                        this.m_AI = null;
                    }
                    if (recreateAI)
                    {
                        if (this.m_AI != null)
                        {
                            UnityEngine.Object.Destroy(this.m_AI);
                        }
                        this.m_AI = BaseManager<AIManager>.Instance.MakeAI(this.m_AIType, this.SelfObject);
                        if (this.m_AI != null)
                        {
                            this.m_AI.SetCharacter(this.OBJECT_DATA);
                            this.m_AI.ChangeStatus(eAIStatus.E_AI_STATUS_IDLE);
                            this.m_AI.Parent = this;
                            this.m_AI.m_bSingleAttack = this.m_bSingleAttack;
                            int autoSetting = CryptedPlayerPref.GetInt("AUTO");
                            autoSetting = 1;
                            if (autoSetting == 1)
                            {
                                this.m_AI.m_autoType = eAIAutoType.E_AI_AUTO_ENABLE;
                            }
                            else
                            {
                                this.m_AI.m_autoType = eAIAutoType.E_AI_AUTO_DISABLE;
                            }
                        }
                    }
                    break;
                }
            case eThrowEventType.E_THROW_EVENT_TYPE_GAME_MODE:
                {
                    // The spawn flag and the intro flag arrive as boxed bools in Temp_Object1 and
                    // Temp_Object2, and null means not given. An intro flag of true switches the
                    // next status to INTRO and closes the targeting decal.
                    bool? spawnFlag = stThrowData.Temp_Object1 as bool?;
                    bool? introFlag = stThrowData.Temp_Object2 as bool?;
                    eAIStatus nextStatus = eAIStatus.E_AI_STATUS_IDLE;
                    if (introFlag != null)
                    {
                        if (introFlag == true)
                        {
                            nextStatus = eAIStatus.E_AI_STATUS_INTRO;
                            this.CloseTargetingDecal();
                        }
                    }
                    eBoardType boardType = eBoardType.E_BOARD_TYPE_HP;
                    // For monsters with an AI, a spawn flag of exactly false marks the spawn
                    // complete and queues INTRO, forwarding Temp_Object3, or IDLE. A flag of true
                    // or null both count as not spawned: completion is cleared and SPAWN is
                    // queued.
                    if (this.m_Team == eHavanaTeamType.E_TEAM_MONSTER)
                    {
                        if (this.m_AI)
                        {
                            if (spawnFlag == false)
                            {
                                this.m_AI.m_SpawnComplete = true;
                                if (nextStatus == eAIStatus.E_AI_STATUS_INTRO)
                                {
                                    stGetCustomData data = default(stGetCustomData);
                                    data.Temp_Object1 = stThrowData.Temp_Object3;
                                    this.m_AI.AddNextAI(eAIStatus.E_AI_STATUS_INTRO, data);
                                }
                                else
                                {
                                    this.m_AI.AddNextAI(eAIStatus.E_AI_STATUS_IDLE, default(stGetCustomData));
                                }
                            }
                            else
                            {
                                this.m_AI.m_SpawnComplete = false;
                                this.m_AI.AddNextAI(eAIStatus.E_AI_STATUS_SPAWN, default(stGetCustomData));
                            }
                        }
                        boardType = eBoardType.E_BOARD_TYPE_HP;
                    }
                    else
                    {
                        // Players react only to a spawn flag of true, which marks the spawn
                        // complete and queues SPAWN. Their board is MAIN_HP for the main instance
                        // and SUB_HP otherwise. Teams other than monster or player keep the plain
                        // HP board.
                        if (this.m_Team == eHavanaTeamType.E_TEAM_PLAYER)
                        {
                            if (this.m_AI != null && spawnFlag != null)
                            {
                                if (spawnFlag == true)
                                {
                                    this.m_AI.m_SpawnComplete = true;
                                    this.m_AI.AddNextAI(eAIStatus.E_AI_STATUS_SPAWN, default(stGetCustomData));
                                }
                            }
                            if (this.InstanceData != null && this.InstanceData.IsMain)
                            {
                                boardType = eBoardType.E_BOARD_TYPE_MAIN_HP;
                            }
                            else
                            {
                                boardType = eBoardType.E_BOARD_TYPE_SUB_HP;
                            }
                        }
                    }
                    // Towers and boss-grade characters get no HP board from this case. For others,
                    // the board of the chosen type is removed before it is added again, then
                    // filled in three calls: board type, max HP and current HP.
                    eCharacterGrade grade = (eCharacterGrade)this.ObjectData.GetInteger(eCharacterTemplateDataType.CHARACTER_GRADE);
                    if ((eCharacterCategory)this.ObjectData.GetInteger(eCharacterTemplateDataType.TYPE_CATEGORY) != eCharacterCategory.E_CHARACTER_CATEGORY_TOWER && grade != eCharacterGrade.E_CHARACTER_GRADE_BOSS)
                    {
                        BaseManager<BoardManager>.Instance.RemoveBoard(this.OBJECT_DATA, boardType);
                        BaseBoard hpBoard = BaseManager<BoardManager>.Instance.AddBoard(this.OBJECT_DATA, boardType, default(Vector3));
                        if (hpBoard != null)
                        {
                            // Max HP comes from the DEFENCE_MAX_HP formula and current HP from the
                            // factor table, both truncated to int. For example, a max of 1234.7 is
                            // shown as 1234. The camera's DANGER_ENABLE is switched on whenever an
                            // HP board is made here.
                            float maxHp = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.DEFENCE_MAX_HP, this.OBJECT_DATA);
                            int currentHp = (int)this.FactorTable.GetValue(eGrowStatusType.CURRENT_HP);
                            int maxHpValue = (int)maxHp;
                            CameraController.Instance.DANGER_ENABLE = true;
                            stGetCustomData customData = default(stGetCustomData);
                            // customData is reused across the SetBoardData calls, and each step
                            // overwrites only the slot it needs. Temp_Object1 therefore still
                            // holds boardType while the two HP values are sent through Temp_Int1.
                            customData.Temp_Object1 = boardType;
                            BaseManager<BoardManager>.Instance.SetBoardData(hpBoard, eBoardDataType.E_BOARD_DATA_SET_HPBOARD_SET_TYPE, customData);
                            customData.Temp_Int1 = maxHpValue;
                            BaseManager<BoardManager>.Instance.SetBoardData(hpBoard, eBoardDataType.E_BOARD_DATA_SET_MAX_HP, customData);
                            customData.Temp_Int1 = currentHp;
                            BaseManager<BoardManager>.Instance.SetBoardData(hpBoard, eBoardDataType.E_BOARD_DATA_SET_CURRENT_HP, customData);
                            // The property and soldier type from the character template are added
                            // to HP, SUB_HP and MAIN_HP boards by the two branches below.
                            if (boardType == eBoardType.E_BOARD_TYPE_HP)
                            {
                                eCharacterProperty property = (eCharacterProperty)this.OBJECT_DATA.ObjectData.GetInteger(eCharacterTemplateDataType.PROPERTY);
                                eCharacterSoldier soldier = (eCharacterSoldier)this.OBJECT_DATA.ObjectData.GetInteger(eCharacterTemplateDataType.TYPE_SOLDIER);
                                customData.Temp_Object1 = property;
                                BaseManager<BoardManager>.Instance.SetBoardData(hpBoard, eBoardDataType.E_BOARD_DATA_SET_CHAR_PROPERTY, customData);
                                customData.Temp_Object1 = soldier;
                                BaseManager<BoardManager>.Instance.SetBoardData(hpBoard, eBoardDataType.E_BOARD_DATA_SET_CHAR_TYPE_PROPERTY, customData);
                            }
                            else
                            {
                                if (boardType == eBoardType.E_BOARD_TYPE_SUB_HP || boardType == eBoardType.E_BOARD_TYPE_MAIN_HP)
                                {
                                    eCharacterProperty property = (eCharacterProperty)this.OBJECT_DATA.ObjectData.GetInteger(eCharacterTemplateDataType.PROPERTY);
                                    eCharacterSoldier soldier = (eCharacterSoldier)this.OBJECT_DATA.ObjectData.GetInteger(eCharacterTemplateDataType.TYPE_SOLDIER);
                                    customData.Temp_Object1 = property;
                                    BaseManager<BoardManager>.Instance.SetBoardData(hpBoard, eBoardDataType.E_BOARD_DATA_SET_CHAR_PROPERTY, customData);
                                    customData.Temp_Object1 = soldier;
                                    BaseManager<BoardManager>.Instance.SetBoardData(hpBoard, eBoardDataType.E_BOARD_DATA_SET_CHAR_TYPE_PROPERTY, customData);
                                }
                            }
                        }
                    }
                    break;
                }
            case eThrowEventType.E_THROW_EVENT_TYPE_RENDER_ENABLE:
                this.RenderEnableObject();
                break;
            case eThrowEventType.E_THROW_EVENT_TYPE_RENDER_DISABLE:
                this.RenderDisableObject();
                break;
            case eThrowEventType.E_THROW_EVENT_TYPE_RUSH_START:
                {
                    // The rush type comes boxed in Temp_Object2 and the destination Transform in
                    // Temp_Object3. SPECIAL picks the special skill, NORMAL picks the rush skill,
                    // and a missing or different type falls back to the active rush skill.
                    stRushData.eRushType? rushType = stThrowData.Temp_Object2 as stRushData.eRushType?;
                    Transform targetLocation = stThrowData.Temp_Object3 as Transform;
                    GameCharacter owner = this.OBJECT_DATA;
                    if (owner != null)
                    {
                        SkillInstance rushSkill = null;
                        if (rushType != null && rushType.Value == stRushData.eRushType.E_RUSH_TYPE_SPECIAL)
                        {
                            rushSkill = owner.GetSpecialSkill();
                        }
                        else
                        {
                            if (rushType != null && rushType.Value == stRushData.eRushType.E_RUSH_TYPE_NORMAL)
                            {
                                rushSkill = owner.GetRushSkill();
                            }
                            else
                            {
                                rushSkill = owner.GetActiveRushSkill();
                            }
                        }
                        if (rushSkill != null)
                        {
                            // Once a rush skill is found, the object is re-enabled with keepAI
                            // true and put in RUSH state. It is warped to the nearest NavMesh
                            // point within 10 units of the destination in any area, or to the raw
                            // position if none is found. It is then turned to the destination's
                            // facing before RUSH_END is thrown.
                            stGetCustomData customData = default(stGetCustomData);
                            customData.Temp_Bool1 = true;
                            BaseObject.ThrowObject(this, eThrowEventType.E_THROW_EVENT_TYPE_ENABLE, customData);
                            this.SetState(eBaseObjectState.E_OBJECT_STATE_RUSH);
                            NavMeshHit navMeshHit;
                            if (NavMesh.SamplePosition(targetLocation.position, out navMeshHit, 10f, -1))
                            {
                                this.MOVE_COMPONENT.Warp(navMeshHit.position);
                            }
                            else
                            {
                                this.MOVE_COMPONENT.Warp(targetLocation.position);
                            }
                            this.SelfTransform.forward = targetLocation.forward;
                            BaseObject.ThrowObject(this, eThrowEventType.E_THROW_EVENT_TYPE_RUSH_END, default(stGetCustomData));
                            if (this.AI != null)
                            {
                                // this.AI is read after RUSH_END has replaced m_AI. InitUseTime
                                // runs before the rush skill is queued with its data index and
                                // Temp_Bool1 true.
                                rushSkill.InitUseTime();
                                customData = default(stGetCustomData);
                                customData.Temp_Int1 = rushSkill.SkillDataIndex;
                                customData.Temp_Object1 = null;
                                customData.Temp_Bool1 = true;
                                customData.Temp_Bool2 = false;
                                customData.Temp_Object2 = null;
                                this.AI.AddNextAI(eAIStatus.E_AI_STATUS_SKILL, customData);
                            }
                        }
                    }
                    break;
                }
            case eThrowEventType.E_THROW_EVENT_TYPE_RUSH_END:
                {
                    // The target is cleared by re-entering ThrowEvent with SET_TARGET and a null
                    // Temp_Object1, which also stamps m_LastTargetTime.
                    stGetCustomData customData = default(stGetCustomData);
                    customData.Temp_Object1 = null;
                    this.ThrowEvent(eThrowEventType.E_THROW_EVENT_TYPE_SET_TARGET, customData);
                    this.RestoreHitColorAnimation();
                    if (this.m_AI != null)
                    {
                        UnityEngine.Object.Destroy(this.m_AI);
                    }
                    // Unlike ENABLE, RUSH_END rebuilds the AI unconditionally, queues an extra
                    // IDLE state and sends no E_THROW_AI_ENABLE event.
                    this.m_AI = BaseManager<AIManager>.Instance.MakeAI(this.m_AIType, this.SelfObject);
                    if (this.m_AI != null)
                    {
                        this.m_AI.SetCharacter(this.OBJECT_DATA);
                        this.m_AI.ChangeStatus(eAIStatus.E_AI_STATUS_IDLE);
                        this.m_AI.Parent = this;
                        this.m_AI.m_bSingleAttack = this.m_bSingleAttack;
                        this.m_AI.AddNextAI(eAIStatus.E_AI_STATUS_IDLE, default(stGetCustomData));
                        GameCharacter owner = this.OBJECT_DATA;
                        if (owner != null)
                        {
                            // The new AI is linked to the main AI only when all of these hold:
                            // this character is in a swap set, that set has a main character, the
                            // main character's AI is a MainCharacterAI, and this object's new AI
                            // is a SubCharacterAI. The sub AI then gets its index and parent, and
                            // the main AI's Child_AI list gains it.
                            BaseSwapCharacter swapObject = owner.SwapObject;
                            if (swapObject != null)
                            {
                                GameCharacter mainCharacter;
                                swapObject.GetMainCharacter(this.OBJECT_DATA, out mainCharacter);
                                if (mainCharacter != null)
                                {
                                    MainCharacterAI mainCharacterAI = mainCharacter.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_AI, null, null, null) as MainCharacterAI;
                                    if (mainCharacterAI != null)
                                    {
                                        SubCharacterAI subCharacterAI = this.GetAI() as SubCharacterAI;
                                        if (subCharacterAI != null)
                                        {
                                            BaseObject[] subCharacters = swapObject.GetSubCharacter();
                                            // subIndex is this character's position in the
                                            // sub-character array and defaults to 0 when it is not
                                            // found. For example, [A, this] gives 1, while [A, B]
                                            // gives 0.
                                            int subIndex = 0;
                                            for (int i = 0; i < subCharacters.Length; i++)
                                            {
                                                if (subCharacters[i] == this.OBJECT_DATA)
                                                {
                                                    subIndex = i;
                                                    break;
                                                }
                                            }
                                            subCharacterAI.SUB_INDEX = subIndex;
                                            subCharacterAI.Parent_AI = mainCharacterAI;
                                            mainCharacterAI.Child_AI.Add(subCharacterAI);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // The state returns to ACTIVE and the boards are shown again. The targeting
                    // object is recreated only when m_IsTargetingObject is set.
                    this.SetState(eBaseObjectState.E_OBJECT_STATE_ACTIVE);
                    BaseManager<BoardManager>.Instance.ShowBoard(this.OBJECT_DATA, true);
                    if (this.m_IsTargetingObject)
                    {
                        this._CreateTargetingObject();
                    }
                    break;
                }
            case eThrowEventType.E_THROW_EVENT_TYPE_INIT_HP:
                {
                    // INIT_HP fills current HP up to the formula maximum, keeping the float value
                    // without truncation.
                    float maxHp = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.DEFENCE_MAX_HP, this.OBJECT_DATA);
                    this.FactorTable.SetValue(eGrowStatusType.CURRENT_HP, maxHp);
                    break;
                }
            case eThrowEventType.E_THROW_EVENT_TYPE_CHARACTER_REVIVAL:
                {
                    // Revival destroys the decal, runs RevivalRun for sub characters only, has the
                    // AI reposition itself, shows the boards of both OBJECT_DATA and this object,
                    // and re-enables movement. The AI and OBJECT_DATA are used without null checks
                    // here, so both must exist.
                    this._DestroyDecal();
                    if (this.OBJECT_DATA.CategoryType == eCharacterCategory.E_CHARACTER_CATEGORY_SUB)
                    {
                        this.OBJECT_DATA.RevivalRun();
                    }
                    this.AI.ThrowEvent(eAI_ThrowEventType.E_THROW_REVIVE_SET_POSITION, null);
                    BaseManager<BoardManager>.Instance.ShowBoard(this.OBJECT_DATA, true);
                    BaseManager<BoardManager>.Instance.ShowBoard(this, true);
                    if (this.m_IsTargetingObject)
                    {
                        this._CreateTargetingObject();
                    }
                    if (this.MOVE_COMPONENT != null)
                    {
                        this.MOVE_COMPONENT.MoveActive(true);
                    }
                    // m_bMasterDieEffet is cleared. For the local player's main character, the GUI
                    // death flag set by CHARACTER_DIE is turned back off.
                    this.AI.m_bMasterDieEffet = false;
                    bool isSelfSwap = false;
                    BaseSwapCharacter swapCharacter = this.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_SWAP_SET, null, null, null) as BaseSwapCharacter;
                    if (swapCharacter != null)
                    {
                        isSelfSwap = swapCharacter.SWAP_NAME.Contains(BaseManager<UserManager>.Instance.SELF_LOGIN_ID);
                    }
                    GameGUI gameGUI = BaseManager<UIManager>.Instance.GAME_GUI;
                    if (gameGUI != null && isSelfSwap && this.OBJECT_DATA.CategoryType == eCharacterCategory.E_CHARACTER_CATEGORY_MAIN)
                    {
                        gameGUI.SetMainCharacterDie(false);
                    }
                    break;
                }
            case eThrowEventType.E_THROW_EVENT_TYPE_SET_HP:
                {
                    // SET_HP writes Temp_Int1 straight into CURRENT_HP. At zero or below, and only
                    // if the character is not already in DIE state, this object's AI and every
                    // linked object's AI are told SetDie. The boards are also hidden, and for main
                    // or sub characters the TreeIndex is added to the stage's dead list once.
                    GameCharacter character = this.OBJECT_DATA;
                    if (character != null)
                    {
                        int? hp = (int?)stThrowData.Temp_Int1;
                        if (hp != null)
                        {
                            this.FactorTable.SetValue(eGrowStatusType.CURRENT_HP, (float)hp.Value);
                            if (hp.Value <= 0 && character.ObjectState != eBaseObjectState.E_OBJECT_STATE_DIE)
                            {
                                if (this.AI != null)
                                {
                                    this.AI.SetDie();
                                }
                                if (this.DicLinkObject.Count > 0)
                                {
                                    foreach (KeyValuePair<string, HaObject> link in this.DicLinkObject)
                                    {
                                        if (link.Value.AI != null)
                                        {
                                            link.Value.AI.SetDie();
                                        }
                                    }
                                }
                                BaseManager<BoardManager>.Instance.ShowBoard(this.OBJECT_DATA, false);
                                if (this.OBJECT_DATA.CategoryType == eCharacterCategory.E_CHARACTER_CATEGORY_SUB || this.OBJECT_DATA.CategoryType == eCharacterCategory.E_CHARACTER_CATEGORY_MAIN)
                                {
                                    if (BaseManager<UserManager>.Instance.PlayStageInfo != null && !BaseManager<UserManager>.Instance.PlayStageInfo.m_listDieCharacterTreeIndex.Contains(this.TreeIndex))
                                    {
                                        BaseManager<UserManager>.Instance.PlayStageInfo.m_listDieCharacterTreeIndex.Add(this.TreeIndex);
                                    }
                                }
                            }
                            // The whole incoming payload is forwarded to the HP board of this
                            // character and of each linked object, so Temp_Int1 also serves as the
                            // displayed current HP.
                            BaseManager<BoardManager>.Instance.SetBoardData(character, eBoardDataType.E_BOARD_DATA_SET_CURRENT_HP, stThrowData);
                            if (this.DicLinkObject.Count > 0)
                            {
                                foreach (KeyValuePair<string, HaObject> linkObject in this.DicLinkObject)
                                {
                                    BaseManager<BoardManager>.Instance.SetBoardData(linkObject.Value.OBJECT_DATA, eBoardDataType.E_BOARD_DATA_SET_CURRENT_HP, stThrowData);
                                }
                            }
                            // The fever gauge receives the new HP ratio only while it is shown.
                            if (this.FeverGauge.SHOW_GAUGE)
                            {
                                this.FeverGauge.SetHPRatio(this.OBJECT_DATA.GetHPPercent());
                            }
                        }
                    }
                    break;
                }
            case eThrowEventType.E_THROW_EVENT_TYPE_AUTO_AI:
                {
                    // AUTO_AI maps Temp_Bool1 to enabling or disabling auto mode on the AI.
                    // Nothing happens when there is no live AI.
                    bool autoEnable = stThrowData.Temp_Bool1;
                    if (this.m_AI)
                    {
                        if (autoEnable)
                        {
                            this.m_AI.SetAuto(eAIAutoType.E_AI_AUTO_ENABLE);
                        }
                        else
                        {
                            this.m_AI.SetAuto(eAIAutoType.E_AI_AUTO_DISABLE);
                        }
                    }
                    break;
                }
            case eThrowEventType.E_THROW_EVENT_TYPE_ORIGINAL_TRANSFORM_SET:
                // The current transform is stored as the original position and rotation, and
                // m_hitPosition is reset to zero.
                this.OriginalPosition = this.SelfTransform.position;
                this.OriginalRotate = this.SelfTransform.rotation;
                this.m_hitPosition = Vector3.zero;
                break;
            case eThrowEventType.E_THROW_EVENT_TYPE_CHANGE_FACTOR:
                if (this.FactorTable != null)
                {
                    this.FactorTable.Change();
                }
                break;
            case eThrowEventType.E_THROW_EVENT_TYPE_INVINCIBLE:
                {
                    // Invincibility goes through ChangeHavanaState with the duration taken from
                    // Temp_Float1.
                    float invincibleTime = stThrowData.Temp_Float1;
                    this.ChangeHavanaState(eHavanaObjectState.E_HAVANA_STATE_INVINCIBLE, invincibleTime);
                    break;
                }
            case eThrowEventType.E_THROW_EVENT_TYPE_CROWD_CONTROL_SET:
                {
                    // The source arrives in Temp_Object1, a state code in Temp_Int1 and a duration
                    // in Temp_Float1. Codes below 100 are havana object states. Codes of 100 or
                    // more are dot states offset by 100, so 103 becomes eCharacterState value 3.
                    GameCharacter self = stThrowData.Temp_Object1 as GameCharacter;
                    int? stateValue = (int?)stThrowData.Temp_Int1;
                    float? stateTime = (float?)stThrowData.Temp_Float1;
                    if (stateValue != null && stateTime != null)
                    {
                        bool isHavanaState = stateValue.Value < 100;
                        if (isHavanaState)
                        {
                            eHavanaObjectState havanaState = (eHavanaObjectState)stateValue.Value;
                            // When ChangeHavanaState accepts the state, the condition board is
                            // shown with its last flag false. A rejected change shows it with true
                            // instead.
                            if (this.ChangeHavanaState(havanaState, stateTime.Value))
                            {
                                this.SetConditionBoard(stateValue.Value, stateTime.Value, false);
                                // If the AI's reserved skill is listed in
                                // DicBossSkillCastingCheck, the
                                // HAVANA_OPTION_BUBBLE_PER_ELITE_BOSS_SKILL_CANCEL rank option is
                                // checked with the source and this character. The entry is then
                                // removed and the AI's reservation cleared.
                                if (this.AI != null && BaseManager<HavanaStoneOptionManager>.Instance.DicBossSkillCastingCheck.ContainsKey(this.AI.m_nReservationSkill))
                                {
                                    BaseManager<HavanaStoneOptionManager>.Instance.CheckRankOptionCondition(eHavanaStoneRankOptionType.HAVANA_OPTION_BUBBLE_PER_ELITE_BOSS_SKILL_CANCEL, new object[]
                                    {
                                        self,
                                        this.OBJECT_DATA
                                    });
                                    BaseManager<HavanaStoneOptionManager>.Instance.DicBossSkillCastingCheck.Remove(this.AI.m_nReservationSkill);
                                    this.AI.m_nReservationSkill = 0;
                                    this.AI.m_bSkillID = false;
                                }
                                // Stun and down clear the cast skill prefab, in the same way
                                // silence does on the dot side.
                                if (havanaState == eHavanaObjectState.E_HAVANA_STATE_STUN || havanaState == eHavanaObjectState.E_HAVANA_STATE_DOWN)
                                {
                                    this.ClearCastSkillPrefab();
                                }
                            }
                            else
                            {
                                this.SetConditionBoard(stateValue.Value, stateTime.Value, true);
                            }
                        }
                        else
                        {
                            eCharacterState dotState = (eCharacterState)(stateValue.Value - 100);
                            if (this.ChangeDotState(dotState, stateTime.Value))
                            {
                                this.SetConditionBoard(stateValue.Value, stateTime.Value, false);
                                switch (dotState)
                                {
                                    case eCharacterState.E_CHARACTER_STATE_SILENCE:
                                        this.ClearCastSkillPrefab();
                                        break;
                                }
                            }
                            else
                            {
                                this.SetConditionBoard(stateValue.Value, stateTime.Value, true);
                            }
                        }
                    }
                    break;
                }
            case eThrowEventType.E_THROW_EVENT_TYPE_CROWD_CONTROL_INIT:
                {
                    // A zero code is ignored. A havana code ends the state only if the object
                    // currently holds that state, so an end event for a state it no longer has
                    // changes nothing. A dot code always resets that slot with -1f.
                    int? stateValue = (int?)stThrowData.Temp_Int1;
                    if (stateValue != null && stateValue.Value != 0)
                    {
                        bool isHavanaState = stateValue.Value < 100;
                        if (isHavanaState)
                        {
                            eHavanaObjectState havanaState = (eHavanaObjectState)stateValue.Value;
                            if (this.m_HavanaState == havanaState)
                            {
                                this.ChangeHavanaState(eHavanaObjectState.E_HAVANA_STATE_NONE, -1f);
                            }
                        }
                        else
                        {
                            eCharacterState state = (eCharacterState)(stateValue.Value - 100);
                            this.ChangeDotState(state, -1f);
                        }
                    }
                    break;
                }
            case eThrowEventType.E_THROW_EVENT_TYPE_FORCE_CROWD_CONTROL_SET:
                {
                    // FORCE differs from SET in three ways: it calls ForceChangeHavanaState, it
                    // ignores the result of the dot change, and it always shows the board with the
                    // flag false.
                    int? stateValue = (int?)stThrowData.Temp_Int1;
                    float? stateTime = (float?)stThrowData.Temp_Float1;
                    if (stateValue != null && stateTime != null)
                    {
                        bool isHavanaState = stateValue.Value < 100;
                        if (isHavanaState)
                        {
                            eHavanaObjectState havanaState = (eHavanaObjectState)stateValue.Value;
                            this.ForceChangeHavanaState(havanaState, stateTime.Value);
                            this.SetConditionBoard(stateValue.Value, stateTime.Value, false);
                        }
                        else
                        {
                            eCharacterState dotState = (eCharacterState)(stateValue.Value - 100);
                            this.ChangeDotState(dotState, stateTime.Value);
                            this.SetConditionBoard(stateValue.Value, stateTime.Value, false);
                        }
                    }
                    break;
                }
            case eThrowEventType.E_THROW_EVENT_TYPE_SPECIAL_ATTACK:
                {
                    // Calls the AI's SpecialAttack when an AI exists.
                    BaseAI ai = this.GetAI();
                    if (ai != null)
                    {
                        ai.SpecialAttack();
                    }
                    break;
                }
            case eThrowEventType.E_THROW_EVENT_TYPE_RUN_CONDITION_SKILL:
                {
                    // Temp_Object1 to Temp_Object4 carry the target, a boxed
                    // eConditionSkillCheckData, the action skill instance and its template. The
                    // owner's swap-set sub characters are passed along when it has a swap set,
                    // otherwise null.
                    GameCharacter target = stThrowData.Temp_Object1 as GameCharacter;
                    eConditionSkillCheckData condition = (eConditionSkillCheckData)stThrowData.Temp_Object2;
                    SkillInstance actionSkillInfo = stThrowData.Temp_Object3 as SkillInstance;
                    Skill_TemplateData actionSkillTemplateData = stThrowData.Temp_Object4 as Skill_TemplateData;
                    GameCharacter owner = this.OBJECT_DATA;
                    BaseObject[] subSwapList = null;
                    if (owner.SwapObject != null)
                    {
                        subSwapList = owner.SwapObject.GetSubCharacter();
                    }
                    BaseManager<SkillManager>.Instance.RunConditionSkill(this.OBJECT_DATA, target, condition, actionSkillInfo, actionSkillTemplateData, subSwapList);
                    break;
                }
            case eThrowEventType.E_THROW_EVENT_TYPE_MOVETOSKILLTARGET:
                {
                    // The template's range type decides whether the character moves first or fires
                    // at once, and Temp_Object2 may carry a boxed target position. RANGE_DATA_3 is
                    // the distance the self-centred types keep from their point.
                    SkillInstance skillInstance = stThrowData.Temp_Object1 as SkillInstance;
                    Vector3? targetPosition = stThrowData.Temp_Object2 as Vector3?;
                    if (skillInstance != null)
                    {
                        Skill_TemplateData skillTemplate = skillInstance.GetSkillTemplate();
                        eSkillTemplateRangeType rangeType = (eSkillTemplateRangeType)skillTemplate.GetInteger(eSkillTemplateProperty.RANGE_TYPE);
                        float rangeDistance = skillTemplate.GetFloat(eSkillTemplateProperty.RANGE_DATA_3);
                        switch (rangeType)
                        {
                            case eSkillTemplateRangeType.E_RANGE_TYPE_NONE:
                            case eSkillTemplateRangeType.E_RANGE_TYPE_TARGET_CIRCLE:
                            case eSkillTemplateRangeType.E_RANGE_TYPE_RECTANGLE:
                            case eSkillTemplateRangeType.E_RANGE_TYPE_AUTO_RECTANGLE:
                            case eSkillTemplateRangeType.E_RANGE_TYPE_CAMP_ALL:
                            case eSkillTemplateRangeType.E_RANGE_TYPE_CAMP_COLUMN:
                                {
                                    // For these range types, the destination is the skill target's
                                    // position. It is OriginalPosition instead when there is no
                                    // target or the type is RECTANGLE. Nothing happens when
                                    // DataSet has no value.
                                    Vector3 destination = Vector3.zero;
                                    if (skillInstance != null)
                                    {
                                        if (skillInstance.DataSet.HasValue)
                                        {
                                            if (skillInstance.m_Target != null)
                                            {
                                                destination = skillInstance.m_Target.SelfTransform.position;
                                                if (rangeType == eSkillTemplateRangeType.E_RANGE_TYPE_RECTANGLE)
                                                {
                                                    destination = skillInstance.OriginalPosition;
                                                }
                                            }
                                            else
                                            {
                                                destination = skillInstance.OriginalPosition;
                                            }
                                            float range = 0f;
                                            range = skillInstance.DataSet.Value.RANGE;
                                            // When out of range, the move point lies on the line
                                            // from the destination toward this character, exactly
                                            // RANGE away. For example, destination (0,0,0), self
                                            // at (10,0,0) and RANGE 4 give (4,0,0). Any queued
                                            // MOVE is cleared, the skill instance rides along in
                                            // Temp_Object2, and the AI switches to joystick auto.
                                            if (Vector3.Distance(destination, this.SelfTransform.position) >= range)
                                            {
                                                Vector3 normalized = (this.SelfTransform.position - destination).normalized;
                                                Vector3 movePosition = destination + normalized * range;
                                                this.SelfTransform.forward = skillInstance.OriginalDir;
                                                this.m_AI.Direction = Vector3.zero;
                                                this.m_AI.ClearNextAI(eAIStatus.E_AI_STATUS_MOVE);
                                                stGetCustomData customData = default(stGetCustomData);
                                                customData.Temp_Object1 = movePosition;
                                                customData.Temp_Bool1 = false;
                                                customData.Temp_Object2 = skillInstance;
                                                customData.Temp_Object3 = null;
                                                customData.Temp_Bool2 = false;
                                                this.m_AI.AddNextAI(eAIStatus.E_AI_STATUS_MOVE, customData);
                                                this.m_AI.SetAuto(eAIAutoType.E_AI_AUTO_ENABLE_JOYSTICK);
                                            }
                                            else
                                            {
                                                // When in range, the character turns flat toward the
                                                // destination, skipping the turn when the direction
                                                // is zero. It then throws USE_RESERVE_SKILL with the
                                                // skill's tag and instance, and records the skill as
                                                // the AI's reservation.
                                                Vector3 lookDir = destination - this.SelfTransform.position;
                                                lookDir.y = 0f;
                                                lookDir.Normalize();
                                                if (lookDir != Vector3.zero)
                                                {
                                                    this.SelfTransform.forward = lookDir;
                                                }
                                                stGetCustomData customData = default(stGetCustomData);
                                                customData.Temp_string1 = skillInstance.SkillTag;
                                                customData.Temp_Object1 = skillInstance;
                                                BaseObject.ThrowObject(this, eThrowEventType.E_THROW_EVENT_TYPE_USE_RESERVE_SKILL, customData);
                                                this.m_AI.m_nReservationSkill = skillInstance.SkillDataIndex;
                                                this.m_AI.m_bSkillID = true;
                                            }
                                        }
                                    }
                                    break;
                                }
                            case eSkillTemplateRangeType.E_RANGE_TYPE_SELF_CIRCLE:
                            case eSkillTemplateRangeType.E_RANGE_TYPE_SELF_RECTANGLE:
                                {
                                    if (skillInstance != null)
                                    {
                                        Vector3 movePosition = Vector3.zero;
                                        // Given a target position, the AI direction is set flat
                                        // toward it and the move goes there. The move goes to
                                        // OriginalPosition instead when the given position is
                                        // exactly zero.
                                        if (targetPosition != null)
                                        {
                                            Vector3 moveDir = targetPosition.Value - this.SelfTransform.position;
                                            moveDir.y = 0f;
                                            moveDir.Normalize();
                                            this.m_AI.Direction = moveDir;
                                            movePosition = targetPosition.Value;
                                            if (movePosition == Vector3.zero)
                                            {
                                                movePosition = skillInstance.OriginalPosition;
                                            }
                                        }
                                        else
                                        {
                                            // Without a position, the move point stops
                                            // rangeDistance short of the skill target, or of
                                            // OriginalPosition if set, along the flat line from
                                            // here, and that line becomes OriginalDir and the
                                            // facing. For example, self at (0,0,0), point (10,0,0)
                                            // and distance 3 give (7,0,0). With neither a target
                                            // nor a position, movePosition stays zero.
                                            this.m_AI.Direction = Vector3.zero;
                                            Vector3 targetDir = Vector3.zero;
                                            if (skillInstance.OriginalPosition == Vector3.zero)
                                            {
                                                if (skillInstance.m_Target != null)
                                                {
                                                    targetDir = skillInstance.m_Target.SelfTransform.position - this.SelfTransform.position;
                                                    targetDir.y = 0f;
                                                    targetDir.Normalize();
                                                    movePosition = skillInstance.m_Target.SelfTransform.position - targetDir * rangeDistance;
                                                    skillInstance.OriginalDir = targetDir;
                                                    this.SelfTransform.forward = targetDir;
                                                }
                                            }
                                            else
                                            {
                                                targetDir = skillInstance.OriginalPosition - this.SelfTransform.position;
                                                targetDir.y = 0f;
                                                targetDir.Normalize();
                                                movePosition = skillInstance.OriginalPosition - targetDir * rangeDistance;
                                                skillInstance.OriginalDir = targetDir;
                                                this.SelfTransform.forward = targetDir;
                                            }
                                        }
                                        // Both self-centred branches end by replacing any queued
                                        // MOVE with a move to movePosition and switching the AI to
                                        // joystick auto.
                                        this.m_AI.ClearNextAI(eAIStatus.E_AI_STATUS_MOVE);
                                        stGetCustomData customData = default(stGetCustomData);
                                        customData.Temp_Object1 = movePosition;
                                        customData.Temp_Bool1 = false;
                                        customData.Temp_Object2 = skillInstance;
                                        customData.Temp_Object3 = null;
                                        customData.Temp_Bool2 = false;
                                        this.m_AI.AddNextAI(eAIStatus.E_AI_STATUS_MOVE, customData);
                                        this.m_AI.SetAuto(eAIAutoType.E_AI_AUTO_ENABLE_JOYSTICK);
                                    }
                                    break;
                                }
                        }
                    }
                    break;
                }
            case eThrowEventType.E_THROW_EVENT_TYPE_RESET_SKILLTARGET:
                if (this.SKILL_TARGET != null)
                {
                    this.SKILL_TARGET = null;
                }
                break;
            case eThrowEventType.E_THROW_EVENT_TYPE_SKILLCANCEL:
                // SKILLCANCEL clears only a pending reservation and its flag. It does nothing when
                // the reservation is 0.
                if (this.m_AI != null && this.m_AI.m_nReservationSkill != 0)
                {
                    this.m_AI.m_nReservationSkill = 0;
                    this.m_AI.m_bSkillID = false;
                }
                break;
            case eThrowEventType.E_THROW_EVENT_TYPE_CONTROL_MODE:
                if (this.m_AI != null)
                {
                    // Temp_Object1 must hold a boxed eAIControlModeType.
                    this.m_AI.ControlMode = (eAIControlModeType)stThrowData.Temp_Object1;
                }
                break;
            case eThrowEventType.E_THROW_EVENT_TYPE_AUTO_ENEMY_SEARCH_MODE:
                {
                    // Temp_Bool1 switches the AI's automatic enemy search between enabled and
                    // disabled. A missing AI leaves things unchanged.
                    bool? searchEnable = (bool?)stThrowData.Temp_Bool1;
                    if (this.m_AI != null && searchEnable != null)
                    {
                        if (searchEnable.Value)
                        {
                            this.m_AI.AutoSerachEnemy = eAIAutoSearchEnemyType.E_AI_AUTO_SEARCH_ENEMY_ENABLE;
                        }
                        else
                        {
                            this.m_AI.AutoSerachEnemy = eAIAutoSearchEnemyType.E_AI_AUTO_SEARCH_ENEMY_DISABLE;
                        }
                    }
                    break;
                }
            case eThrowEventType.E_THROW_EVENT_TYPE_USE_SOCIAL_SKILL:
                {
                    GameCharacter owner = this.OBJECT_DATA;
                    if (owner != null)
                    {
                        // Social skills are queued like reserved skills, with the special mode
                        // cleared first, but Temp_Object2 is forwarded as the skill's object slot.
                        // The AI is also marked with the reservation and m_bReadySocial.
                        SkillInstance socialSkill = stThrowData.Temp_Object1 as SkillInstance;
                        this.m_AI.SpecialMode = eAISpecialModeType.E_AI_SPECIAL_MODE_NONE;
                        if (socialSkill != null)
                        {
                            stGetCustomData customData = default(stGetCustomData);
                            customData.Temp_Int1 = socialSkill.SkillDataIndex;
                            customData.Temp_Object1 = stThrowData.Temp_Object2;
                            customData.Temp_Bool1 = true;
                            customData.Temp_Bool2 = false;
                            customData.Temp_Object2 = null;
                            this.m_AI.AddNextAI(eAIStatus.E_AI_STATUS_SKILL, customData);
                            this.m_AI.m_nReservationSkill = socialSkill.SkillDataIndex;
                            this.m_AI.m_bSkillID = true;
                            this.AI.m_bReadySocial = true;
                        }
                    }
                    break;
                }
            case eThrowEventType.E_THROW_EVENT_TYPE_CREAT_MOVIE_CHATTING_BOARD:
                {
                    // Movie chatting and emoticon boards receive the whole payload through
                    // SetDatas, and nothing is sent if AddBoard returns null.
                    BaseBoard chattingBoard = BaseManager<BoardManager>.Instance.AddBoard(this.OBJECT_DATA, eBoardType.E_BOARD_TYPE_MOVIE_CHATTING, default(Vector3));
                    if (chattingBoard != null)
                    {
                        chattingBoard.SetDatas(eBoardDataType.E_BOARD_DATA_SET_MOVIE_CHATTING, stThrowData);
                    }
                    break;
                }
            case eThrowEventType.E_THROW_EVENT_TYPE_CREAT_MOVIE_EMOTICON_BOARD:
                {
                    BaseBoard emoticonBoard = BaseManager<BoardManager>.Instance.AddBoard(this.OBJECT_DATA, eBoardType.E_BOARD_TYPE_MOVIE_EMOTICON, default(Vector3));
                    if (emoticonBoard != null)
                    {
                        emoticonBoard.SetDatas(eBoardDataType.E_BOARD_DATA_SET_MOVIE_EMOTICON, stThrowData);
                    }
                    break;
                }
            case eThrowEventType.E_THROW_EVENT_TYPE_RUN_PASSIVE_SKILL_OPTION:
                {
                    // Temp_Object1 must hold a boxed stDamageInfo. Any successCheck ordered after
                    // SUCCESS counts as failed and skips the passives. Otherwise, each sub skill
                    // stat that applies by attack or by attack skill checks its condition against
                    // the target in Temp_Object3.
                    stDamageInfo info = (stDamageInfo)stThrowData.Temp_Object1;
                    GameCharacter target = stThrowData.Temp_Object3 as GameCharacter;
                    bool isFailed = info.successCheck > eAttackSuccessCheck.SUCCESS;
                    if (!isFailed)
                    {
                        if (this.OBJECT_DATA != null)
                        {
                            List<SkillStat> subSkillStat = BaseManager<SkillManager>.Instance.GetSubSkillStat(this.OBJECT_DATA);
                            if (subSkillStat != null)
                            {
                                for (int i = 0; i < subSkillStat.Count; i++)
                                {
                                    if (subSkillStat[i].Skill_Apply_Type == ePassiveApplyType.E_SKILL_STAT_APPLY_TYPE_PASSIVE_USE_BY_ATTACK || subSkillStat[i].Skill_Apply_Type == ePassiveApplyType.E_SKILL_STAT_APPLY_TYPE_PASSIVE_USE_BY_ATTACK_SKILL)
                                    {
                                        subSkillStat[i].CheckCondition(info, target);
                                    }
                                }
                            }
                        }
                    }
                    break;
                }
            case eThrowEventType.E_THROW_EVENT_TYPE_CHECK_GETHIT_PASSIVE:
                {
                    // This is the get-hit counterpart: only BY_GETHIT passives are checked, and
                    // they are checked against the attacker in Temp_Object3.
                    stDamageInfo info = (stDamageInfo)stThrowData.Temp_Object1;
                    GameCharacter attacker = stThrowData.Temp_Object3 as GameCharacter;
                    bool isFailed = info.successCheck > eAttackSuccessCheck.SUCCESS;
                    if (!isFailed)
                    {
                        if (this.OBJECT_DATA != null)
                        {
                            List<SkillStat> subSkillStat = BaseManager<SkillManager>.Instance.GetSubSkillStat(this.OBJECT_DATA);
                            if (subSkillStat != null)
                            {
                                for (int i = 0; i < subSkillStat.Count; i++)
                                {
                                    if (subSkillStat[i].Skill_Apply_Type == ePassiveApplyType.E_SKILL_STAT_APPLY_TYPE_PASSIVE_USE_BY_GETHIT)
                                    {
                                        subSkillStat[i].CheckCondition(info, attacker);
                                    }
                                }
                            }
                        }
                    }
                    break;
                }
            case eThrowEventType.E_THROW_EVENT_TYPE_SKILL_ADD_NORMAL_DAMAGE:
                {
                    stDamageInfo info = (stDamageInfo)stThrowData.Temp_Object1;
                    GameCharacter target = stThrowData.Temp_Object3 as GameCharacter;
                    // Before-attack passives need both a successful result and an attack type of
                    // NORMAL or any value ordered before it.
                    bool isFailed = info.successCheck > eAttackSuccessCheck.SUCCESS;
                    if (!isFailed)
                    {
                        bool isNotAttackType = info.attackTypeCheck > eAttackType.NORMAL;
                        if (!isNotAttackType)
                        {
                            if (this.OBJECT_DATA != null)
                            {
                                List<SkillStat> subSkillStat = BaseManager<SkillManager>.Instance.GetSubSkillStat(this.OBJECT_DATA);
                                if (subSkillStat != null)
                                {
                                    for (int i = 0; i < subSkillStat.Count; i++)
                                    {
                                        if (subSkillStat[i].Skill_Apply_Type == ePassiveApplyType.E_SKILL_STAT_APPLY_TYPE_PASSIVE_USE_BEFORE_ATTACK)
                                        {
                                            subSkillStat[i].CheckCondition(info, target);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    break;
                }
            case eThrowEventType.E_THROW_EVENT_TYPE_SKILL_MONSTER_DIE_DRAIN_ONLY_OWNER:
                {
                    // Kill passives are looked up on the owner from Temp_Object3, not on this
                    // object, and are checked against that owner. No success check applies.
                    stDamageInfo info = (stDamageInfo)stThrowData.Temp_Object1;
                    GameCharacter owner = stThrowData.Temp_Object3 as GameCharacter;
                    if (owner != null)
                    {
                        List<SkillStat> subSkillStat = BaseManager<SkillManager>.Instance.GetSubSkillStat(owner);
                        if (subSkillStat != null)
                        {
                            for (int i = 0; i < subSkillStat.Count; i++)
                            {
                                if (subSkillStat[i].Skill_Apply_Type == ePassiveApplyType.E_SKILL_STAT_APPLY_TYPE_PASSIVE_USE_BY_MONSTER_KILL)
                                {
                                    subSkillStat[i].CheckCondition(info, owner);
                                }
                            }
                        }
                    }
                    break;
                }
            case eThrowEventType.E_THROW_EVENT_TYPE_ATTACK_DRAIN:
                {
                    // When Temp_Float1 is positive, attack drain heals by that amount truncated to
                    // int, adds it to TotalDrainHeal and shows a heal board. Zero or negative
                    // input does nothing.
                    float drainAmount = stThrowData.Temp_Float1;
                    if (drainAmount > 0f)
                    {
                        this.IncreaseHP((int)drainAmount);
                        this.OBJECT_DATA.m_Result_ViewFactor.TotalDrainHeal += (int)drainAmount;
                        BaseBoard healBoard = BaseManager<BoardManager>.Instance.AddBoard(this.OBJECT_DATA, eBoardType.E_BOARD_TYPE_HEAL, default(Vector3));
                        if (healBoard != null)
                        {
                            stGetCustomData customData = default(stGetCustomData);
                            customData.Temp_Int1 = (int)drainAmount;
                            healBoard.SetData(eBoardDataType.E_BOARD_DATA_SET_HEAL, customData);
                        }
                    }
                    break;
                }
            case eThrowEventType.E_THROW_EVENT_TYPE_SKILL_DRAIN:
                {
                    // Skill drain is a percentage of the damage, computed as damage times rate
                    // times 0.01, so 250 damage at rate 12 gives 30. A result such as 0.5 still
                    // passes the positive test but heals 0 after truncation.
                    float drainRate = stThrowData.Temp_Float1;
                    int damage = stThrowData.Temp_Int1;
                    float drainAmount = (float)damage * (drainRate * 0.01f);
                    if (drainAmount > 0f)
                    {
                        this.IncreaseHP((int)drainAmount);
                        this.OBJECT_DATA.m_Result_ViewFactor.TotalDrainHeal += (int)drainAmount;
                        BaseBoard healBoard = BaseManager<BoardManager>.Instance.AddBoard(this.OBJECT_DATA, eBoardType.E_BOARD_TYPE_HEAL, default(Vector3));
                        if (healBoard != null)
                        {
                            stGetCustomData customData = default(stGetCustomData);
                            customData.Temp_Int1 = (int)drainAmount;
                            healBoard.SetData(eBoardDataType.E_BOARD_DATA_SET_HEAL, customData);
                        }
                    }
                    break;
                }
            case eThrowEventType.E_THROW_EVENT_TYPE_DAMAGE_REFLECT:
                {
                    // Reflected damage lowers HP by the truncated Temp_Float1, passed as a negated
                    // value to IncreaseHP, and a self-damage board is shown.
                    float reflectDamage = stThrowData.Temp_Float1;
                    this.IncreaseHP(-(int)reflectDamage);
                    BaseBoard damageBoard = BaseManager<BoardManager>.Instance.AddBoard(this.OBJECT_DATA, eBoardType.E_BOARD_TYPE_SELF_DAMAGE, default(Vector3));
                    if (damageBoard != null)
                    {
                        stGetCustomData customData = default(stGetCustomData);
                        customData.Temp_Int1 = (int)reflectDamage;
                        damageBoard.SetData(eBoardDataType.E_BOARD_DATA_SET_DAMAGE, customData);
                    }
                    break;
                }
            case eThrowEventType.E_THROW_EVENT_TYPE_DECREASE_SKILL_COOLTIME_BY_KILL:
                {
                    // Every skill-tree-use slot at index 0, 1 or 2 that holds a skill has its
                    // cooldown lowered through DecreaseCooltime(1f). Empty slots are skipped.
                    for (int k = 0; k < 3; k++)
                    {
                        SkillInstance skill = this.OBJECT_DATA.GetSkillByIndex(eSkillInstanceType.E_SKILL_INSTANCE_SKILL_TREE_USE, k);
                        if (skill != null)
                        {
                            skill.DecreaseCooltime(1f);
                        }
                    }
                    break;
                }
            case eThrowEventType.E_THROW_EVENT_TYPE_DECREASE_SKILL_COOLTIME:
                {
                    Skill_TemplateData skillTemplate = stThrowData.Temp_Object1 as Skill_TemplateData;
                    if (skillTemplate != null)
                    {
                        // Convert.ToInt32 turns TEMPLATE_INDEX into the skill index and throws on
                        // text that is not a number. The cooldown info for that index is then
                        // applied to the owner.
                        int skillIndex = Convert.ToInt32(skillTemplate.TEMPLATE_INDEX);
                        SkillManager.stSkillCoolTimeInfo skillCoolTimeInfo = BaseManager<SkillManager>.Instance.GetSkillCoolTimeInfo(skillIndex);
                        this.OBJECT_DATA.SkillCoolTime_Decrease(skillCoolTimeInfo);
                    }
                    break;
                }
            case eThrowEventType.E_THROW_EVENT_TYPE_SET_AGGRO_TARGET:
                {
                    GameCharacter aggroTarget = stThrowData.Temp_Object1 as GameCharacter;
                    // The aggro target is set only when both the character and a GameCharacter
                    // payload are present.
                    if (this.OBJECT_DATA != null && aggroTarget != null)
                    {
                        this.OBJECT_DATA.SetAggroTarget(aggroTarget);
                    }
                    break;
                }
            case eThrowEventType.E_THROW_EVENT_TYPE_DAMAGE_PER_MAXHP:
                {
                    // Damage is a percentage of max HP, so a max HP of 5000 at rate 3 deals 150.
                    // Nothing happens when the max HP lookup returns null.
                    float damageRate = stThrowData.Temp_Float1;
                    int? maxHp = this.GetCustomDataInt(eCustomDataType.E_CUSTOM_DATA_TYPE_MAX_HP, default(stGetCustomData));
                    if (maxHp != null)
                    {
                        float damage = (float)maxHp.Value * damageRate * 0.01f;
                        this.IncreaseHP(-(int)damage);
                        BaseBoard damageBoard = BaseManager<BoardManager>.Instance.AddBoard(this.OBJECT_DATA, eBoardType.E_BOARD_TYPE_DAMAGE, default(Vector3));
                        if (damageBoard != null)
                        {
                            stGetCustomData customData = default(stGetCustomData);
                            customData.Temp_Int1 = (int)damage;
                            damageBoard.SetData(eBoardDataType.E_BOARD_DATA_SET_DAMAGE, customData);
                        }
                    }
                    break;
                }
            case eThrowEventType.E_THROW_EVENT_TYPE_MAKE_CROWDCONTROL_BOARD:
                {
                    // Sends the character's whole skill stat list to its boards as the skill buff
                    // data.
                    List<SkillStat> skillStat = BaseManager<SkillManager>.Instance.GetSkillStat(this.OBJECT_DATA);
                    stGetCustomData customData = default(stGetCustomData);
                    customData.Temp_Object1 = skillStat;
                    BaseManager<BoardManager>.Instance.SetBoardData(this.OBJECT_DATA, eBoardDataType.E_BOARD_DATA_SET_SKILL_BUFF, customData);
                    break;
                }
            case eThrowEventType.E_THROW_EVENT_TYPE_MAKE_SKILLCANCEL_BOARD:
                {
                    // The skill-cancel board is added, and the returned board is given no data.
                    BaseBoard skillCancelBoard = BaseManager<BoardManager>.Instance.AddBoard(this.OBJECT_DATA, eBoardType.E_BOARD_TYPE_SKILL_CANCEL, default(Vector3));
                    break;
                }
        }
    }
}
