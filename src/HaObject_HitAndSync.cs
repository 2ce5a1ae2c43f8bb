/*
 * Handles what happens when this object is hit by a skill, and replays queued remote state updates
 * on it. _EventSkillHit decides whether this client calculates the hit, gets the damage from the
 * formula manager, updates hit counters and attacker stats, queues a multiplayer HP entry, and
 * passes the result to HitProcess, which shows damage boards, plays hit reactions and applies HP.
 * SyncData turns incoming JSON into stChangeData entries in m_listChangeData. UpdateChangeData
 * runs the oldest entry only when ConditionLastChangeData says the previous one (m_lastChangeData)
 * has finished, and RunChangeData applies it. Equipment and knockback requests are only added to
 * lists here.
 */
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

public partial class HaObject : BaseObject
{
    /// <summary>
    /// 스킬 히트를 당할 경우에 처리
    /// </summary>
    /// <param name="Attacker"> 공격자</param>
    /// <param name="skillTemplate"> 스킬정보 얻기</param>
    /// <param name="applyState">버프,상태에 걸리는 추가 옵션</param>
    protected virtual void _EventSkillHit(GameCharacter Attacker, Skill_TemplateData skillTemplate, SkillInstance skillInstance, int applyState)
    {
        // Any missing argument ends the hit silently, with no damage, board or event.
        if (Attacker == null || skillTemplate == null || skillInstance == null)
            return;

        // DataSet is nullable, and SKILL_PROPERTY is read from it right below, so a skill without
        // a data set is ignored.
        if (skillInstance.DataSet.HasValue == false)
            return;

        // These fields are overwritten by every hit that passes the guards, so they always
        // describe the most recent attacking skill.
        m_AttackerSkillProperty = skillInstance.DataSet.Value.SKILL_PROPERTY;
        m_AttackerSkillUseType = skillInstance.SkillUseType;

        float fSkillPlayTime = 0.0f;
        // The length of the attacker's current state on animator layer 0 is passed to CalcDamage
        // as the skill play time. It stays 0 when the attacker has no animator.
        Animator destAnimator = Attacker.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_ANIMATOR, null, null, null) as Animator;
        if (destAnimator != null)
        {
            fSkillPlayTime = destAnimator.GetCurrentAnimatorStateInfo(0).length;
        }

        int skillLevel = skillInstance.SkillLevel;

        // In single play every hit is calculated. In multiplayer this starts false and becomes
        // true only when the code below finds the attacker or the target in the local player's own
        // character data.
        bool bCalcSkill = true;
        //멀티플레이일 때
        if (BaseManager<UserManager>.Instance.MultiPlaying)
        {
            // The attacker is checked first, and only when its TreeIndex is non-zero. A match is
            // looked up by the attacker parent's UUID.
            bCalcSkill = false;

            //너가 서브 캐릭터이면 내가 메인 케릭터라면
            if (Attacker.TreeIndex != 0)
            {
                CharacterInstanceData dictSubAttack = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetCharacterData(Attacker.Parent.UUID);
                if (dictSubAttack != null)
                    bCalcSkill = true;
            }

            // The target is checked only when the attacker did not qualify, and likewise only when
            // its TreeIndex is non-zero.
            if (bCalcSkill == false && TreeIndex != 0)
            {
                CharacterInstanceData dictSubHit = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetCharacterData(UUID);
                if (dictSubHit != null)
                    bCalcSkill = true;
            }
        }

        // -9999 marks "no damage". It survives a failed attack check, and HitProcess skips the HP
        // change when it sees this value.
        int iDamage = -9999;
        // The grow option is built even when bCalcSkill is false, but it is used only inside the
        // block below.
        GrowTemplateData growOption = BaseManager<SkillManager>.Instance.GetInstanceSkillAbility(skillInstance, skillTemplate, skillLevel);

        float HP_DRAIN = 0.0f;
        if (true == bCalcSkill)
        {
            CharacterFactorTable factorTable = Attacker.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_FACTOR_TABLE, null, null, null) as CharacterFactorTable;
            // The skill's grow data is added to the attacker's factor table under the SKILL_HIT
            // event name before CalcDamage and the drain reads, and it is removed under the same
            // key once those are done. The add and remove must stay paired around these calls.
            factorTable.AddGrowTemplateData(eThrowEventType.E_THROW_EVENT_TYPE_SKILL_HIT.ToString("F"), growOption);
            stDamageInfo damageInfo = BaseManager<FormulaTableManager>.Instance.CalcDamage(Attacker, OBJECT_DATA, skillInstance, skillTemplate, fSkillPlayTime);

            // The drain ratio is the sum of active skill, passive skill and item drain factors. A
            // drain event is thrown only when the sum is above zero.
            HP_DRAIN = factorTable.GetValue(eGrowStatusType.SKILL_PER_ACTIVE_DRAIN);
            HP_DRAIN += factorTable.GetValue(eGrowStatusType.SKILL_PER_PASSIVE_ATTACK_DRAIN);
            HP_DRAIN += factorTable.GetValue(eGrowStatusType.ITEM_BASE_PER_ATTACK_DRAIN);

            factorTable.RemoveGrowTemplateData(eThrowEventType.E_THROW_EVENT_TYPE_SKILL_HIT.ToString("F"));

            eAttackSuccessCheck successCheck = damageInfo.successCheck;
            stGetCustomData sgcd = new stGetCustomData();
            if (successCheck == eAttackSuccessCheck.SUCCESS)
            {
                // For normal attacks the attacker's extra damage is added once and then reset to
                // 0. Example: nDamage 500 with AddAttackDamage 120 gives 620, and the next hit
                // starts from 0 bonus.
                if (Attacker != null && damageInfo.attackTypeCheck == eAttackType.NORMAL)
                {
                    sgcd.Temp_Object1 = damageInfo;
                    sgcd.Temp_Object3 = OBJECT_DATA;
                    ThrowObject(Attacker.Parent, eThrowEventType.E_THROW_EVENT_TYPE_SKILL_ADD_NORMAL_DAMAGE, sgcd);
                    damageInfo.nDamage += Attacker.AddAttackDamage;
                    Attacker.AddAttackDamage = 0;
                }

                iDamage = damageInfo.nDamage;

                // While the target is stunned, damage is multiplied by the stage's
                // STUN_DAMAGE_FACTOR only on goblin stages. Example: 1000 with a factor of 1.5
                // gives 1500, and the int cast truncates any fraction.
                if (GetHavanaState() == eHavanaObjectState.E_HAVANA_STATE_STUN)
                {
                    float stunDamage = (float)iDamage;
                    if (BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageSettingData != null)
                    {
                        if (BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate.STAGE_TYPE == eStageTemplateTypeData.STAGE_TYPE_GOBLIN)
                        {
                            stunDamage *= (float)BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageSettingData.STUN_DAMAGE_FACTOR;
                        }
                    }

                    iDamage = (int)stunDamage; //스턴시간에는 데미지 뻥튀기
                    // A stunned hit resets the hit counters instead of incrementing them.
                    // Otherwise each hit counts as either critical or normal.
                    m_HitInfoData.Init();
                }
                else if (damageInfo.damageTypeCheck == eAttackDamageTypeCheck.CRITICAL)
                    ++m_HitInfoData.nCriticalHitCount;
                else
                    ++m_HitInfoData.nNomalHitCount;

                BaseManager<HavanaFactorManager>.Instance.Charge_By_Hit(Attacker, skillTemplate, skillInstance, damageInfo);
                if (Attacker != null)
                {
                    // TotalDamage grows for any attacker. The critical count and the skill/normal
                    // split are recorded only for main and sub category characters.
                    Attacker.m_Result_ViewFactor.TotalDamage += iDamage;
                    if (Attacker.CategoryType == eCharacterCategory.E_CHARACTER_CATEGORY_MAIN || Attacker.CategoryType == eCharacterCategory.E_CHARACTER_CATEGORY_SUB)
                    {
                        if (damageInfo.damageTypeCheck == eAttackDamageTypeCheck.CRITICAL)
                            Attacker.m_Result_ViewFactor.nTotalCriticalCount++;
                        if (damageInfo.attackTypeCheck == eAttackType.SKILL)
                            Attacker.m_Result_ViewFactor.TotalSkillDamage += iDamage;
                        else
                            Attacker.m_Result_ViewFactor.TotalNormalDamage += iDamage;
                    }
                }
            }

            // This state is always 0 here and is only passed on to HitProcess, which puts it on
            // the damage board.
            int nDamageState = 0;


            // 멀티 플레이
            if (-iDamage != 0 && BaseManager<UserManager>.Instance.MultiPlaying)
            {
                //멀티 웹 서버에 IncreaseHP값 Push 객체 설정
                JSONObject _JSON = JSONDataStruct.MakeDictionary();
                // The negated-damage test above also passes for a miss, because -(-9999) is 9999.
                // So misses are queued too, carrying only UUID and ATTACK_CHECK, while successful
                // hits add damage type and amount.
                _JSON.Add("UUID", UUID);
                _JSON.Add("ATTACK_CHECK", (int)successCheck);
                if (successCheck == eAttackSuccessCheck.SUCCESS)
                {
                    _JSON.Add("DAMAGE_TYPE", (int)damageInfo.damageTypeCheck);
                    _JSON.Add("DAMAGE", iDamage);
                }
                // m_listMultiIncreaseHP is static, so entries from every HaObject collect in one
                // list.
                HaObject.m_listMultiIncreaseHP.Add(_JSON);
            }

            // Aggro receives iDamage as is, including the -9999 value on a miss.
            BaseManager<AggroManager>.Instance.BeHitMonsterEvent(Attacker, iDamage);
            // HitProcess shows the reaction and applies HP, and its return value says whether the
            // target died. That result is stored on damageInfo before it is handed to passive and
            // option checks.
            bool bDie = HitProcess(successCheck, damageInfo.damageTypeCheck, iDamage, nDamageState);
            damageInfo.bDie = bDie;

            if (Attacker.Parent != null)
            {
                sgcd.Temp_Object1 = damageInfo;
                sgcd.Temp_Object3 = OBJECT_DATA;
                ThrowObject(Attacker.Parent, eThrowEventType.E_THROW_EVENT_TYPE_RUN_PASSIVE_SKILL_OPTION, sgcd);

                // The drain event carries the summed ratio in Temp_Float1 and the final damage in
                // Temp_Int1.
                if (HP_DRAIN > 0.0f)
                {
                    sgcd.Temp_Float1 = HP_DRAIN;
                    sgcd.Temp_Int1 = iDamage;
                    ThrowObject(Attacker.Parent, eThrowEventType.E_THROW_EVENT_TYPE_SKILL_DRAIN, sgcd);
                }
            }

            // For D_TEMPLATE skills the skill instance remembers its owner, this target and the
            // damage result in TermsTypeInfo.
            if (skillTemplate.D_TEMPLATE == true)
            {
                skillInstance.TermsTypeInfo.Owner = skillInstance.Owner;
                skillInstance.TermsTypeInfo.Target = OBJECT_DATA;
                skillInstance.TermsTypeInfo.damageInfo = damageInfo;
            }
            // The same sgcd is reused, but Temp_Object3 now holds the attacker rather than the
            // target. Drain values set above may still be in Temp_Float1 and Temp_Int1.
            sgcd.Temp_Object1 = damageInfo;
            sgcd.Temp_Object3 = Attacker;
            ThrowObject(this, eThrowEventType.E_THROW_EVENT_TYPE_CHECK_GETHIT_PASSIVE, sgcd);

            // On death the object turns to face the attacker. y is zeroed so it only rotates
            // horizontally.
            if (bDie == true)
            {
                Vector3 vDir = Attacker.SelfTransform.position - this.SelfTransform.position;
                vDir.y = 0.0f;
                this.SelfTransform.forward = vDir.normalized;

                // Only player-team deaths count as a master death. For other teams only grades 1
                // and 4 trigger the elite/boss die option.
                if (TeamType != eHavanaTeamType.E_TEAM_PLAYER) //Player 만 지고, 나머지는 적으로 판단.
                {
                    int nMonsterGrade = ObjectData.GetInteger(eCharacterTemplateDataType.TYPE_GRADE);
                    if (nMonsterGrade == 1 || nMonsterGrade == 4)
                        BaseManager<HavanaStoneOptionManager>.Instance.CheckRankOptionCondition(eHavanaStoneRankOptionType.HAVANA_OPTION_BUBBLE_PER_ELITE_BOSS_DIE, Attacker, OBJECT_DATA);
                }
                else
                    BaseManager<HavanaStoneOptionManager>.Instance.CheckRankOptionCondition(eHavanaStoneRankOptionType.HAVANA_OPTION_BUBBLE_PER_MASTER_DIE, OBJECT_DATA);

                // sgcd still holds damageInfo and the attacker from the get-hit passive event.
                ThrowObject(this, eThrowEventType.E_THROW_EVENT_TYPE_SKILL_MONSTER_DIE_DRAIN_ONLY_OWNER, sgcd);
            }

            // The miss and critical option checks run for every calculated hit, whether it
            // succeeded or not.
            BaseManager<HavanaStoneOptionManager>.Instance.CheckRankOptionCondition(eHavanaStoneRankOptionType.HAVANA_OPTION_BUBBLE_PER_ATTACK_MISS, OBJECT_DATA, damageInfo, skillInstance);
            BaseManager<HavanaStoneOptionManager>.Instance.CheckRankOptionCondition(eHavanaStoneRankOptionType.HAVANA_OPTION_BUBBLE_PER_CRI_ATTACK, Attacker, damageInfo, skillInstance);

            // Once a skill lands, its boss casting entry is removed. The ContainsKey check makes a
            // second hit from the same skill a no-op.
            if (BaseManager<HavanaStoneOptionManager>.Instance.DicBossSkillCastingCheck.ContainsKey(skillInstance.SkillDataIndex))
                BaseManager<HavanaStoneOptionManager>.Instance.DicBossSkillCastingCheck.Remove(skillInstance.SkillDataIndex);
        }
    }


    /// <summary>
    /// 무적등의 상태가 아니면 공격을 당함(몬스터인 경우는 ai가 액션을 할당받음)
    /// </summary>
    public virtual bool HitProcess(eAttackSuccessCheck successCheck, eAttackDamageTypeCheck damageResult, int nDamage, int nDamageState)
    {
        // A failed attack check shows an evade board and restarts the AI's Evade coroutine.
        // Stopping it first keeps a single Evade coroutine running.
        if (successCheck != eAttackSuccessCheck.SUCCESS)
        {
            BaseManager<BoardManager>.Instance.AddBoard(OBJECT_DATA, eBoardType.E_BOARD_TYPE_EVADE);

            BaseAI ai = GetAI();
            if (ai != null)
            {
                ai.StopCoroutine("Evade");
                ai.StartCoroutine("Evade");
            }
        }
        else
        {
            // Unity cannot start coroutines on an inactive GameObject, so the hit colour and hit
            // animation run only while the object is active.
            if (base.SelfObject.activeSelf)
            {
                StartCoroutine(AddHitColorAnimation());
            }

            BaseBoard board = null;
            // Boards appear only for non-zero damage. Critical and advantage hits share the
            // critical board, and the player team gets the SELF_ variants.
            if (nDamage != 0)
            {
                if (damageResult == eAttackDamageTypeCheck.CRITICAL || damageResult == eAttackDamageTypeCheck.ADVANTAGE)
                {
                    if (m_Team == eHavanaTeamType.E_TEAM_PLAYER)
                        board = BaseManager<BoardManager>.Instance.AddBoard(OBJECT_DATA, eBoardType.E_BOARD_TYPE_SELF_CRITICAL_DAMAGE);
                    else
                        board = BaseManager<BoardManager>.Instance.AddBoard(OBJECT_DATA, eBoardType.E_BOARD_TYPE_CRITICAL_DAMAGE);
                }
                else
                {
                    if (m_Team == eHavanaTeamType.E_TEAM_PLAYER)
                        board = BaseManager<BoardManager>.Instance.AddBoard(OBJECT_DATA, eBoardType.E_BOARD_TYPE_SELF_DAMAGE);
                    else
                        board = BaseManager<BoardManager>.Instance.AddBoard(OBJECT_DATA, eBoardType.E_BOARD_TYPE_DAMAGE);
                }

                if (board != null)
                {
                    stGetCustomData sgcd = new stGetCustomData();
                    // An invincible target shows 0 on the board. The real nDamage is still passed
                    // to IncreaseHP below.
                    if (m_HavanaState == eHavanaObjectState.E_HAVANA_STATE_INVINCIBLE)
                    {
                        sgcd.Temp_Int1 = 0;
                        BaseManager<BoardManager>.Instance.SetBoardData(board, eBoardDataType.E_BOARD_DATA_SET_DAMAGE, sgcd);
                    }
                    else
                    {
                        sgcd.Temp_Int1 = nDamage;
                        BaseManager<BoardManager>.Instance.SetBoardData(board, eBoardDataType.E_BOARD_DATA_SET_DAMAGE, sgcd);
                    }

                    if (IsShield())
                        BaseManager<BoardManager>.Instance.SetBoardData(board, eBoardDataType.E_BOARD_DATA_SET_SHIELD_DAMAGE_COLOR, new stGetCustomData());

                    // The same sgcd is reused to set the damage state after the damage value.
                    sgcd.Temp_Int1 = nDamageState;
                    BaseManager<BoardManager>.Instance.SetBoardData(board, eBoardDataType.E_BOARD_DATA_SET_DAMAGE_STATE, sgcd);
                }
            }

            // Hit type 1 is an ordinary hit and 2 an advantage hit. It goes to both the "Hit"
            // animator parameter and the AI's Hit coroutine.
            int nHitType = 1;
            if (damageResult == eAttackDamageTypeCheck.ADVANTAGE)
            {
                nHitType = 2;
            }

            if (base.SelfObject.activeSelf)
            {
                CharacterAnimator.SetInteger(HavanaGlobal.GetAnimatorStringToHash("Hit"), nHitType);

                BaseAI ai = GetAI();
                if (ai != null)
                {
                    ai.StopCoroutine("Hit");
                    ai.StartCoroutine("Hit", nHitType);
                }
            }
        }

        // HP changes only for real damage. The -9999 marker falls through to return false. Damage
        // is negated for IncreaseHP, so 300 damage becomes -300 HP, and it is added to the
        // received-damage total and passed to the optional anger callback.
        if (nDamage != -9999)
        {
            bool bDie = IncreaseHP(-nDamage);
            OBJECT_DATA.m_Result_ViewFactor.TotalReceivedDamage += nDamage;
            if (m_CalcAngerFuntion != null)
                m_CalcAngerFuntion(this, nDamage, damageResult);

            return bDie;
        }
        return false;
    }



    /// <summary>
    /// Non-critical shakes are limited to one per 0.1 s of real time. Critical shakes always run
    /// and restart the window. Example: a hit at 10.00 shakes, one at 10.05 is skipped, and one at
    /// 10.12 shakes.
    /// </summary>
    protected void HitShakeCamera(bool bCritical)
    {
        if ((!bCritical) && (Time.realtimeSinceStartup < (m_LastShakeTime + 0.1f)))
            return;
        m_LastShakeTime = Time.realtimeSinceStartup;
        if (bCritical) {
            CameraController.Instance.RunShaking(0.5f, 0.15f, 35, 0.0f);
        } else {
            CameraController.Instance.RunShaking(0.09f, 0.07f, 30, 0.0f);
        }
    }

    /// <summary>
    /// Only player-team objects shake the camera, using the ShakeCamera component on the given
    /// prefab. Prefabs without that component do nothing.
    /// </summary>
    public void RunShaking(GameObject shakePrefab)
    {
        if (shakePrefab == null)
            return;

        if (TeamType != eHavanaTeamType.E_TEAM_PLAYER)
            return;
        {                       
            ShakeCamera shakeCamera = shakePrefab.GetComponent<ShakeCamera>();
            if (shakeCamera != null)
                shakeCamera.Shaking();
        }
    }

    /// <summary>
    /// The object is taken out of play in this order: hit colour restored, AI cleared with
    /// Temp_Bool1 false, marked inactive, GameObject disabled, state set to DEACTIVE, then its
    /// board hidden.
    /// </summary>
    private void _DisableMainSocial()
    {
        this.RestoreHitColorAnimation();

        // AI delete
        stGetCustomData sgcd = new stGetCustomData();
        sgcd.Temp_Bool1 = false;//강제종료,AI행동내리기
        ThrowObject(this, eThrowEventType.E_THROW_EVENT_TYPE_CLEAR_AI, sgcd);

        m_bActive = false;
        this.gameObject.SetActive(false);
        this.SetState(eBaseObjectState.E_OBJECT_STATE_DEACTIVE);
        BaseManager<BoardManager>.Instance.ShowBoard(this.OBJECT_DATA, false);

    }

    /// <summary>
    /// The targeting marker is always hidden. Both shadow objects follow bActiveShadow, which hides
    /// them by default.
    /// </summary>
    private void _DisableTargetObject(bool bActiveShadow = false)
    {
        if (m_TargetingObject != null)
            m_TargetingObject.SetActive(false);

        if (m_ShadowObject != null)
            m_ShadowObject.SetActive(bActiveShadow);

        if (m_ShadowObject_2 != null)
            m_ShadowObject_2.SetActive(bActiveShadow);
    }

    /// <summary>
    /// Only the targeting marker is affected. The default argument hides it.
    /// </summary>
    public void DisableDecal(bool bActiveDecal = false)
    {
        if (m_TargetingObject != null)
            m_TargetingObject.SetActive(bActiveDecal);
    }

    /// <summary>
    /// Runs the same deactivation sequence as _DisableMainSocial.
    /// </summary>
    private void _DisableSubSocial()
    {
        this.RestoreHitColorAnimation();

        // AI delete
        stGetCustomData sgcd = new stGetCustomData();
        sgcd.Temp_Bool1 = false;
        ThrowObject(this, eThrowEventType.E_THROW_EVENT_TYPE_CLEAR_AI, sgcd);

        m_bActive = false;
        this.gameObject.SetActive(false);
        this.SetState(eBaseObjectState.E_OBJECT_STATE_DEACTIVE);
        BaseManager<BoardManager>.Instance.ShowBoard(this.OBJECT_DATA, false);
    }

    /// <summary>
    /// Returns null for an empty name or a name missing from m_dicBone.
    /// </summary>
    public Transform GetBone(string strBoneName)
    {
        if (string.IsNullOrEmpty(strBoneName))
            return null;

        Transform tmpObject = null;
        m_dicBone.TryGetValue(strBoneName, out tmpObject);

        return tmpObject;
    }

    public void ClearTargetObject()  // 보스 타게팅(OBJECT_DATA.Host.Parent.ClearTargetObject();) 공통
    {
        // The object is destroyed but the field is not cleared here.
        if (m_TargetingObject != null)
            GameObject.Destroy(m_TargetingObject);
    }

    /// <summary>
    /// Only queues a single-item equip job. bClear is stored as m_bRefreshDefaultParts.
    /// </summary>
    public void AddEquipWork(eEquipWorkType workType, ItemInstanceInfo itemInfo, eItemSubTypeData subTypeData = eItemSubTypeData.E_ITEM_SUB_TYPE_NONE, bool bClear = false)
    {
        stEquipWork stWork = new stEquipWork();
        stWork.m_workType = workType;
        stWork.m_ItemInfo = itemInfo;
        stWork.m_EquipType = subTypeData;
        stWork.m_bRefreshDefaultParts = bClear;
        m_listEquipWork.Add(stWork);
    }

    /// <summary>
    /// Same as AddEquipWork but carries a whole item list, leaving m_ItemInfo unset.
    /// </summary>
    public void AddEquipListWork(eEquipWorkType workType, List<ItemInstanceInfo> listItemInfo, eItemSubTypeData subTypeData = eItemSubTypeData.E_ITEM_SUB_TYPE_NONE, bool bClear = false)
    {
        stEquipWork stWork = new stEquipWork();
        stWork.m_workType = workType;
        stWork.m_listIteminfo = listItemInfo;
        stWork.m_EquipType = subTypeData;
        stWork.m_bRefreshDefaultParts = bClear;
        m_listEquipWork.Add(stWork);
    }

    /// <summary>
    /// 넉백
    /// </summary>
    /// <param name="dir">방향</param>
    /// <param name="fDistance">얼마나 밀릴지</param>
    /// <param name="fTime">넉백 시간</param>
    public void AddKnockBack(Vector3 dir, float fDistance, float fTime)
    {
        // The direction is flattened to the ground plane and the end time is absolute. Example:
        // Time.time 5.0 with fTime 0.3 gives EndTime 5.3. Entries are only queued here.
        stKnockBackData stKnockBack = new stKnockBackData();
        if(dir.y != 0.0f)
        {
            dir.y = 0.0f;
        }
        stKnockBack.dir = dir;
        stKnockBack.fDistance = fDistance;
        stKnockBack.fTime = fTime;
        stKnockBack.EndTime = Time.time + fTime;
        m_listKnockBackData.Add(stKnockBack);
    }

    /// <summary>
    /// A WARP message queues a position-only entry, leaving aiStatus at its Init value, and ignores
    /// the other keys. SWAP changes character right away and queues nothing. Other keys are
    /// optional, and any key that is absent keeps its Init value.
    /// </summary>
    public void SyncData(JSONObject dicSyncData, bool bNew)
    {
        if (dicSyncData == null)
            return;

        stChangeData changeData = new stChangeData();
        changeData.Init();

        if (JSONDataStruct.ContainsKey(dicSyncData, "WARP") == true)
        {
            JSONVector3 JVector3 = dicSyncData["WARP"].AsVector3;
            changeData.prevPosition = new Vector3(JVector3.x, JVector3.y, JVector3.z);
            m_listChangeData.Add(changeData);
            return;
        }
        else if (JSONDataStruct.ContainsKey(dicSyncData, "SWAP") == true)
        {
            int iCharacterIndex = dicSyncData["SWAP"].AsInt;
            BaseSwapCharacter baseSwapChar = GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_SWAP_SET, null, null, null) as BaseSwapCharacter;
            if (baseSwapChar != null)
                baseSwapChar.NextSwapCharacter(iCharacterIndex);
            return;
        }

        if (JSONDataStruct.ContainsKey(dicSyncData, "STATUS") == true)
        {
            int aiStatus = dicSyncData["STATUS"].AsInt;
            changeData.aiStatus = (eAIStatus)aiStatus;
        }

        if (JSONDataStruct.ContainsKey(dicSyncData, "POSITION") == true)
        {
            JSONVector3 JVector3 = dicSyncData["POSITION"].AsVector3;
            changeData.prevPosition = new Vector3(JVector3.x, JVector3.y, JVector3.z);
        }
        if (JSONDataStruct.ContainsKey(dicSyncData, "ROTATE") == true)
        {
            JSONVector3 JVector3 = dicSyncData["ROTATE"].AsVector3;
            changeData.prevRotate = new Vector3(JVector3.x, JVector3.y, JVector3.z);
        }
        if (JSONDataStruct.ContainsKey(dicSyncData, "SELECT_SKILL") == true)
        {
            string skill = (string)dicSyncData["SELECT_SKILL"];
            changeData.prevSkill = skill;
        }

        if (JSONDataStruct.ContainsKey(dicSyncData, "SELECT_TARGET") == true)
        {
            string target = (string)dicSyncData["SELECT_TARGET"];
            changeData.prevTarget = target;
        }

        if (JSONDataStruct.ContainsKey(dicSyncData, "ANI_SKILL_TYPE") == true)
        {
            int prevSkillType = dicSyncData["ANI_SKILL_TYPE"].AsInt;
            changeData.nPrevSkillType = prevSkillType;
        }

        if (JSONDataStruct.ContainsKey(dicSyncData, "ANI_SKILL_NUMBER") == true)
        {
            float prevSkillNumber = dicSyncData["ANI_SKILL_NUMBER"].AsFloat;
            changeData.fPrevSkillNumber = prevSkillNumber;
        }

        if (JSONDataStruct.ContainsKey(dicSyncData, "ANI_SOCIAL_NUMBER") == true)
        {
            float prevSocialNumber = dicSyncData["ANI_SOCIAL_NUMBER"].AsFloat;
            changeData.fPrevSocialNumber = prevSocialNumber;
        }

        // A new MOVE replaces the unbroken run of MOVE entries at the tail, so only the newest
        // destination is kept. Example: [SKILL, MOVE, MOVE] plus MOVE becomes [SKILL, MOVE]. With
        // no trailing MOVE, cnt is 0 and RemoveRange does nothing.
        if (changeData.aiStatus == eAIStatus.E_AI_STATUS_MOVE)
        {
            int cnt = 0;
            for (int i = m_listChangeData.Count - 1; i >= 0; i--)
            {
                if (m_listChangeData[i].aiStatus == eAIStatus.E_AI_STATUS_MOVE)
                {
                    cnt++;
                }
                else
                {
                    break;
                }
            }
            m_listChangeData.RemoveRange(m_listChangeData.Count - cnt, cnt);
        }

        m_listChangeData.Add(changeData);
    }
    /// <summary>
    /// This gate decides whether the next queued entry may run. It returns false until the AI has
    /// finished spawning, and on the first sync it also waits until the animator is in an
    /// IDLE-tagged state.
    /// </summary>
    bool ConditionLastChangeData()
    {
        if (AI == null || AI.m_SpawnComplete == false)
            return false;

        int paramID = HavanaGlobal.GetAnimatorStringToHash("State");
        //첫 싱크값은 예외적용
        if (m_bFirstChangeDataCheck == true)
        {
            if (CharacterAnimator.GetCurrentAnimatorStateInfo(0).IsTag("IDLE") == false)
                return false;

            m_bFirstChangeDataCheck = false;
        }

        if (m_lastChangeData.aiStatus == eAIStatus.E_AI_STATUS_IDLE)
        {
            if (m_listChangeData.Count > 0)
                return true;

            // In this branch the last status is IDLE, so both paths set State to IDLE and return
            // true.
            float fDistance = Vector3.Distance(m_lastChangeData.prevPosition, base.SelfTransform.position);
            if (fDistance > 0.1f) // 이동을 하더라도
            {
                CharacterAnimator.SetInteger(paramID, (int)m_lastChangeData.aiStatus);
                return true;
            }

            CharacterAnimator.SetInteger(paramID, (int)eAIStatus.E_AI_STATUS_IDLE);///1
            return true;
        }
        else if (m_lastChangeData.aiStatus == eAIStatus.E_AI_STATUS_MOVE)
        {
            if (m_listChangeData.Count > 0)
                return true;

            // A zero position means "no position", the same convention RunChangeData uses, so
            // there is nothing to wait for. Otherwise it waits until within 0.1 units of the
            // target.
            if (m_lastChangeData.prevPosition == Vector3.zero)
                return true;

            float fDistance = Vector3.Distance(m_lastChangeData.prevPosition, base.SelfTransform.position);
            if (fDistance > 0.1f)
                return true;
        }
        else if (m_lastChangeData.aiStatus == eAIStatus.E_AI_STATUS_SKILL ||
                m_lastChangeData.aiStatus == eAIStatus.E_AI_STATUS_ATTACK)
        {
            // If the next entry repeats the same action (same status and skill type, and for SKILL
            // also the same skill number), it may start at once. Otherwise it waits for
            // m_bLastChangeSkillEnd.
            if (m_listChangeData.Count > 0)
            {
                //동일한 액션은 2개 진행
                if (m_listChangeData[0].aiStatus == m_lastChangeData.aiStatus &&
                    m_listChangeData[0].nPrevSkillType == m_lastChangeData.nPrevSkillType)
                {
                    if (m_lastChangeData.aiStatus == eAIStatus.E_AI_STATUS_SKILL &&
                        m_listChangeData[0].fPrevSkillNumber == m_lastChangeData.fPrevSkillNumber)
                    {
                        return true;
                    }
                    else if (m_lastChangeData.aiStatus == eAIStatus.E_AI_STATUS_ATTACK)
                    {
                        return true;
                    }
                }
            }

            if (m_bLastChangeSkillEnd)
            {
                CharacterAnimator.SetInteger(paramID, (int)eAIStatus.E_AI_STATUS_IDLE);///1
            }
            return m_bLastChangeSkillEnd;
        }
        else if (m_lastChangeData.aiStatus == eAIStatus.E_AI_STATUS_SOCIAL)
        {
            // It waits while the animator is still in a SOCIAL-tagged state.
            if (CharacterAnimator.GetCurrentAnimatorStateInfo(0).IsTag("SOCIAL"))
                return false;
            return true;
        }
        else if (m_lastChangeData.aiStatus == eAIStatus.E_AI_STATUS_DIE)
        {
            // After DIE the queue never advances.
            return false;
        }
        return true;
    }

    /// <summary>
    /// Entries run one at a time in arrival order, and each one is removed only after RunChangeData
    /// has applied it.
    /// </summary>
    private void UpdateChangeData()
    {
        if (ConditionLastChangeData() == false)
        {
            return;
        }

        if (m_listChangeData.Count > 0)
        {
            stChangeData data = m_listChangeData[0];
            RunChangeData(data);
            m_listChangeData.RemoveAt(0);
        }

    }

    /// <summary>
    /// A zero position or rotation is treated as absent and skipped. IDLE and MOVE walk to the
    /// position at run speed scaled by GAME_SPEED_WEIGHT, while SPAWN, SKILL and ATTACK warp there
    /// instead.
    /// </summary>
    private void RunChangeData(stChangeData changeData)
    {
        int paramID = HavanaGlobal.GetAnimatorStringToHash("State");
        int socialID = HavanaGlobal.GetAnimatorStringToHash("SocialNumber");
        int skillID = HavanaGlobal.GetAnimatorStringToHash("SkillType");

        if (changeData.aiStatus == eAIStatus.E_AI_STATUS_SPAWN)
        {
            if (changeData.prevPosition != Vector3.zero)
            {
                MOVE_COMPONENT.Warp(changeData.prevPosition);
            }
        }
        else if (changeData.aiStatus == eAIStatus.E_AI_STATUS_IDLE)
        {
            if (changeData.prevPosition != Vector3.zero)
            {
                float runSpeed = this.GetCustomDataFloat(eCustomDataType.E_CUSTOM_DATA_TYPE_RUN_SPEED);
                runSpeed *= HavanaGlobal.GAME_SPEED_WEIGHT;
                MOVE_COMPONENT.SetSpeed(runSpeed);
                MOVE_COMPONENT.MoveTo(changeData.prevPosition);
            }
            if (changeData.prevRotate != Vector3.zero)
            {
                Quaternion rotation = new Quaternion();
                rotation.eulerAngles = changeData.prevRotate;
                base.SelfTransform.rotation = rotation;
            }
            CharacterAnimator.SetInteger(paramID, (int)eAIStatus.E_AI_STATUS_IDLE);///1
        }
        else if (changeData.aiStatus == eAIStatus.E_AI_STATUS_MOVE)
        {
            if (changeData.prevPosition != Vector3.zero)
            {
                float runSpeed = this.GetCustomDataFloat(eCustomDataType.E_CUSTOM_DATA_TYPE_RUN_SPEED);
                runSpeed *= HavanaGlobal.GAME_SPEED_WEIGHT;
                MOVE_COMPONENT.SetSpeed(runSpeed);
                MOVE_COMPONENT.MoveTo(changeData.prevPosition);
            }
            if (changeData.aiStatus != eAIStatus.E_AI_STATUS_NONE)
                CharacterAnimator.SetInteger(paramID, (int)changeData.aiStatus);
        }
        else if (changeData.aiStatus == eAIStatus.E_AI_STATUS_SKILL ||
            changeData.aiStatus == eAIStatus.E_AI_STATUS_ATTACK)
        {
            if (changeData.prevPosition != Vector3.zero)
            {
                MOVE_COMPONENT.Warp(changeData.prevPosition);
            }

            if (changeData.prevRotate != Vector3.zero)
            {
                Quaternion rotation = new Quaternion();
                rotation.eulerAngles = changeData.prevRotate;
                base.SelfTransform.rotation = rotation;
            }

            if (changeData.aiStatus == eAIStatus.E_AI_STATUS_ATTACK)
            {
                // An ATTACK needs a skill type of at least 1, and a SKILL needs type 0 with a
                // number of at least 1. On an early return, _ChangeAniState and the
                // m_lastChangeData update are skipped, so the previous entry stays the one being
                // waited on.
                if (changeData.nPrevSkillType < 1)
                    return;
            }
            else if (changeData.aiStatus == eAIStatus.E_AI_STATUS_SKILL)
            {
                if (changeData.nPrevSkillType != 0 || changeData.fPrevSkillNumber < 1)
                    return;
            }

            if (string.IsNullOrEmpty(changeData.prevSkill) == false)
            {
                stGetCustomData sgcd = new stGetCustomData();
                sgcd.Temp_string1 = changeData.prevSkill;
                ThrowObject(this.OBJECT_DATA, eThrowEventType.E_THROW_EVENT_TYPE_SELECT_SKILL_TAG, sgcd);
            }

            BaseObject baseTarget = null;
            HaObject remotePlayer = BaseManager<HaObjectManager>.Instance.GetObject(changeData.prevTarget);
            if (remotePlayer != null)
                baseTarget = remotePlayer.OBJECT_DATA;

            if (baseTarget != null)
            {
                stGetCustomData sgcd = new stGetCustomData();
                sgcd.Temp_Object1 = baseTarget;
                ThrowObject(this, eThrowEventType.E_THROW_EVENT_TYPE_SET_TARGET, sgcd);
            }

            if (changeData.aiStatus != eAIStatus.E_AI_STATUS_NONE)
                CharacterAnimator.SetInteger(paramID, (int)changeData.aiStatus);

            // -1 marks an absent value. The skill number is written to the "SocialNumber" float
            // parameter.
            if (changeData.fPrevSkillNumber != -1)
                CharacterAnimator.SetFloat(socialID, changeData.fPrevSkillNumber);

            if (changeData.nPrevSkillType != -1)
                CharacterAnimator.SetInteger(skillID, changeData.nPrevSkillType);

            // m_bLastChangeSkillEnd is cleared here, and ConditionLastChangeData holds later
            // entries until it becomes true again.
            m_bLastChangeSkillEnd = false;
        }
        else if (changeData.aiStatus == eAIStatus.E_AI_STATUS_SOCIAL)
        {
            if (changeData.prevPosition != Vector3.zero)
            {
                // A social entry sets the position directly, with no movement.
                base.SelfTransform.position = changeData.prevPosition;
            }
            if (changeData.prevRotate != Vector3.zero)
            {
                Quaternion rotation = new Quaternion();
                rotation.eulerAngles = changeData.prevRotate;
                base.SelfTransform.rotation = rotation;
            }

            if (changeData.aiStatus != eAIStatus.E_AI_STATUS_NONE)
                CharacterAnimator.SetInteger(paramID, (int)changeData.aiStatus);

            if (changeData.fPrevSocialNumber != -1)
                CharacterAnimator.SetFloat(socialID, changeData.fPrevSocialNumber);

            if (changeData.socialType != AI.m_socialType)
                AI.m_socialType = changeData.socialType;

            BaseObject baseTarget = null;
            HaObject remotePlayer = BaseManager<HaObjectManager>.Instance.GetObject(changeData.prevTarget);
            if (remotePlayer != null)
                baseTarget = remotePlayer.OBJECT_DATA;

            if (baseTarget != AI.m_socialTarget)
                AI.m_socialTarget = baseTarget as GameCharacter;

            stGetCustomData sgcd = new stGetCustomData();
            sgcd.Temp_Object1 = null;
            sgcd.Temp_Int1 = 0;
            sgcd.Temp_Object2 = null;
            // The AI is forced into SOCIAL with an empty payload after its social type and target
            // are updated.
            AI.ForceNextAI(eAIStatus.E_AI_STATUS_SOCIAL, sgcd);
        }
        else if (changeData.aiStatus == eAIStatus.E_AI_STATUS_DIE)
        {
            CharacterAnimator.SetInteger(paramID, (int)changeData.aiStatus);
            AI.ForceNextAI(eAIStatus.E_AI_STATUS_DIE, new stGetCustomData());
        }
        // This runs for every status that did not return early, and then the entry becomes the one
        // the gate checks.
        _ChangeAniState(CharacterAnimator, (int)changeData.aiStatus);

        m_lastChangeData = changeData;
    }
    /// <summary>
    /// 보스시 카메라 설정
    /// </summary>
    public void MakeBossEvent(float fLimitTime)
    {
        // The boss event is shown only when the UI has one and the template's BOSS_EVENT type is
        // not NONE.
        if (BaseManager<UIManager>.Instance.HasBossEvent() == true)
        {
            eCharacterBossEventPlayType playType = (eCharacterBossEventPlayType)ObjectData.GetInteger(eCharacterTemplateDataType.BOSS_EVENT);
            if (playType != eCharacterBossEventPlayType.E_BOSS_EVENT_NONE
                && BaseManager<UIManager>.Instance.HasBossEvent())
            {
                BaseManager<UIManager>.Instance.ShowBossEvent(this.OBJECT_DATA, playType, fLimitTime);
            }
        }
    }

    public void SetCameraHueSaturationValue()
    {
        // Passes straight through to the camera controller.
        CameraController.Instance.ControlHueSaturationValue();
    }
}
