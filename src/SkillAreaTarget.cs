/*
 * An area skill that places itself on a target and collects the characters entering its trigger.
 * It then hits or heals them in batches on each update. Init picks the target (the nearest
 * character when none was set) and either parents the area to it or places it there, spawns the
 * area effects and decides from grow values whether the skill heals. OnTriggerEnter queues new
 * characters into the collision list between updates. UpdateSkill drains that list, moving each
 * processed character into the complete list so it cannot be queued again. On the fifth counted
 * update the skill either restarts for another dot tick or ends.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SkillAreaTarget : SkillBase
{
    /// <summary>
    /// Counts updates that passed the base check; reaching 5 ends the current wave.
    /// </summary>
    int m_nUpdateCount = 0;
    GameObject m_areaObject = null;

    /// <summary>
    /// Characters queued by OnTriggerEnter since the last update; emptied at the end of every
    /// UpdateSkill.
    /// </summary>
    List<GameCharacter> m_listCollision = new List<GameCharacter>();
    /// <summary>
    /// Characters already processed; OnTriggerEnter refuses them, and a dot restart clears this
    /// only when Duplicate is 0.
    /// </summary>
    List<GameCharacter> m_listComplete = new List<GameCharacter>();
    List<string> listTemp = new List<string>();

    /// <summary>
    /// Set by Init when any grow value is a heal type; switches UpdateSkill from the hit path to
    /// the heal event.
    /// </summary>
    bool m_bHeal = false;
    float m_fRadius = 0.0f;
    BaseObject m_Target = null;

    /// <summary>
    /// Character the area is currently parented to; with AttachSkill 2 it is replaced by the active
    /// swap character.
    /// </summary>
    BaseObject m_AttachCharacter = null;

    public SkillAreaTarget()
        : base()
    {
    }

    public override eSkillType GetSkillType()
    {
        return eSkillType.E_SKILL_TYPE_AREA_TARGET;
    }

    public BaseObject Target
    {
        set { m_Target = value; }
        get { return m_Target; }
    }

    public float Radius
    {
        // Stores twice the given value, so setting 1.5 keeps 3.0.
        set { m_fRadius = value * 2.0f; }
    }

    public override void DestroySkill()
    {
        base.DestroySkill();

        // Returns every field to its declared starting value and empties all three lists.
        m_nUpdateCount = 0;
        m_areaObject = null;
        m_bHeal = false;
        m_fRadius = 0.0f;
        m_Target = null;
        m_AttachCharacter = null;

        m_listCollision.Clear();
        m_listComplete.Clear();
        listTemp.Clear();
    }

    public override void Init()
    {
        base.Init();

        // Without a skill instance nothing is placed or spawned, and the transform keeps its
        // current position.
        if (Skill_Instance == null) return;

        if (m_Target == null)
        {
            // Searches within the instance radius; the result can still be null, which leads to
            // the forward placement below.
            m_Target = BaseManager<CharacterManager>.Instance.GetNearRangeCharacter(Owner as BaseObject, Skill_Instance.m_Radius, null);
        }

        if (AttachSkill > 0 && m_Target != null)
        {
            Transform tAttachBone = null;
            if (string.IsNullOrEmpty(AttachBoneName) == false)
                tAttachBone = BaseObject.GetChildByName(m_Target.SelfTransform, AttachBoneName);

            // Without the named bone the area is parented to the target so it moves with it; with
            // the bone it is placed at the bone's position and parented to the bone.
            if (tAttachBone == null)
            {
                SelfTransform.position = m_Target.SelfTransform.position;
                SelfTransform.SetParent(m_Target.SelfTransform, true);
            }
            else
            {
                SelfTransform.position = tAttachBone.position;
                SelfTransform.SetParent(tAttachBone, true);
            }

            // Remembered so UpdateSkill can follow a swap when this character is deactivated.
            m_AttachCharacter = m_Target;
        }
        else if (m_Target != null)
        {
            SelfTransform.position = m_Target.SelfTransform.position;

            // Range types 1 and 5 keep the area on the owner instead of the target.
            if ((Template.GetInteger(eSkillTemplateProperty.RANGE_TYPE) == 1 ||
                Template.GetInteger(eSkillTemplateProperty.RANGE_TYPE) == 5)
                && AttachSkill <= 0)
                SelfTransform.position = Owner.SelfTransform.position;
        }
        else
        {
            // No target: the area moves one unit along the owner's facing, since Unity's forward
            // vector has length one.
            SelfTransform.position += Owner.SelfTransform.forward;

            if ((Template.GetInteger(eSkillTemplateProperty.RANGE_TYPE) == 1 ||
                Template.GetInteger(eSkillTemplateProperty.RANGE_TYPE) == 5)
                && AttachSkill <= 0)
                SelfTransform.position = Owner.SelfTransform.position;
        }

        if (Skill_Instance.ClientDataSet == null) return;

        List<stSkillEffectData?> listEffect = new List<stSkillEffectData?>();
        Skill_Instance.ClientDataSet.Value.GetSkillEffectList(eSkillClientDataProperty.EFFECT_AREA, ref listEffect);
        foreach (stSkillEffectData? rEffectData in listEffect)
        {
            if (rEffectData == null) continue;

            stSkillEffectData tFindEffect;
            BaseManager<SkillManager>.Instance.FindBoneTrans(rEffectData.Value, m_Target, out tFindEffect);
            // Effects with combo type -1 play on every combo; any other value plays only on the
            // matching ComboType.
            if (tFindEffect.nComboType != -1 && tFindEffect.nComboType != (int)ComboType) continue;

            // With no target, the effect is anchored to the area itself.
            if (m_Target == null)
                tFindEffect.BoneTransform = this.SelfTransform;

            MakeEffect(tFindEffect, null);
        }

        listTemp.Clear();

        GrowTemplateData rGrowData = BaseManager<SkillManager>.Instance.GetInstanceSkillAbility(m_instance, Template);
        foreach (stGrowValue rGrowValue in rGrowData.VALUES)
        {
            // A single heal-type grow value is enough to make the whole skill a heal.
            if (rGrowValue.statusType == eGrowStatusType.SKILL_PER_HEAL_HP ||
                rGrowValue.statusType == eGrowStatusType.SKILL_HEAL ||
                rGrowValue.statusType == eGrowStatusType.SKILL_PER_HEAL_ATK)
            {
                m_bHeal = true;
                break;
            }
        }
    }

    public override eSkillUpdateResult UpdateSkill()
    {
        // With AttachSkill 2, an inactive attached character is swapped for the current swap
        // character. SetParent with true keeps the area's world position while moving it under the
        // new character or bone.
        if (AttachSkill == 2 && m_AttachCharacter != null && m_AttachCharacter.SelfObject.activeSelf == false)
        {
            BaseSwapCharacter rSwapCharacter = m_AttachCharacter.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_SWAP_SET) as BaseSwapCharacter;
            if (rSwapCharacter != null)
            {
                // If this returns null, the attach check above stops firing on later updates.
                m_AttachCharacter = rSwapCharacter.GetCurrentSwapCharacter();
                if (m_AttachCharacter != null)
                {
                    Transform tAttachBone = null;
                    if (string.IsNullOrEmpty(AttachBoneName) == false)
                        tAttachBone = BaseObject.GetChildByName(m_AttachCharacter.SelfTransform, AttachBoneName);

                    if (tAttachBone == null)
                        SelfTransform.SetParent(m_AttachCharacter.SelfTransform, true);
                    else
                        SelfTransform.SetParent(tAttachBone, true);
                }
            }
        }

        // A non-OK base result is passed straight back and is not counted toward the five updates.
        eSkillUpdateResult eResult = base.UpdateSkill();
        if (eResult != eSkillUpdateResult.E_SKILL_UPDATE_RESULT_OK)
            return eResult;

        ++m_nUpdateCount;

        _CalcTarget(m_listCollision);

        GameCharacter rCharacter = null;

        for (int i = 0; i < m_listCollision.Count; ++i)
        {
            rCharacter = m_listCollision[i];

            if (rCharacter.ObjectState == eBaseObjectState.E_OBJECT_STATE_DIE)
                continue;

            // 데미지와 관계없이 상태이상 체크
            CharacterStateDotEffect(rCharacter);

            if (Skill_Instance == null || Skill_Instance.ClientDataSet == null)
                continue;

            List<stSkillEffectData?> listEffect = new List<stSkillEffectData?>();
            Skill_Instance.ClientDataSet.Value.GetSkillEffectList(GetHitEffectName(), ref listEffect);
            foreach (stSkillEffectData? rEffect in listEffect)
            {
                if (rEffect == null) continue;

                stSkillEffectData rNewEffect;
                BaseManager<SkillManager>.Instance.FindBoneTrans(rEffect.Value, rCharacter, out rNewEffect);
                if (rNewEffect.nComboType != -1 && rNewEffect.nComboType != (int)ComboType) continue;

                MakeEffect(rNewEffect, rCharacter);
            }

            // Random hit effects only play for damaging skills.
            if (m_bHeal == false)
                _RandomHitEffect(rCharacter);
        }

        // 공격을 하면 넉백
        for (int i = 0; i < m_listCollision.Count; ++i)
        {
            // Second pass over the same list, sending the hit or heal events after all effects
            // were spawned.
            rCharacter = m_listCollision[i];
            if (rCharacter.ObjectState == eBaseObjectState.E_OBJECT_STATE_DIE)
                continue;

            // One data block is reused for every event of this character, so later events carry
            // leftover fields from earlier ones.
            stGetCustomData tNewData = new stGetCustomData();

            if (m_bHeal == false)
            {
                TargetEndSkill(rCharacter);

                tNewData.Temp_Object1 = Owner;
                tNewData.Temp_Object2 = Template;
                tNewData.Temp_Object3 = Skill_Instance;
                tNewData.Temp_Int1 = ApplyState;

                BaseObject.ThrowObject(rCharacter.Parent, eThrowEventType.E_THROW_EVENT_TYPE_SKILL_HIT, tNewData);

                List<string> listStr = Template.GetListString(eSkillTemplateProperty.KNOCK_BACK_DISTANCE);
                // Distances are indexed by the 1-based combo number. For example, the list "2,4"
                // at combo 2 reads "4". Combo 0, or a combo past the list's end, skips knockback.
                if (listStr.Count >= this.ComboNumber && this.ComboNumber != 0)
                {
                    // 넉백
                    Vector3 vecKnockBack = rCharacter.SelfTransform.position - this.SelfTransform.position;
                    vecKnockBack.y = 0.0f;
                    // A target standing exactly at the area's centre gets pushed away from the
                    // owner instead. If that is also zero, Normalize leaves a zero vector.
                    if (vecKnockBack == Vector3.zero)
                    {
                        vecKnockBack = rCharacter.SelfTransform.position - Owner.SelfTransform.position;
                        vecKnockBack.y = 0.0f;
                    }

                    vecKnockBack.Normalize();

                    float fTemp = 0.0f;
                    // A failed parse leaves 0, so no knockback event is sent.
                    float.TryParse(listStr[this.ComboNumber - 1], out fTemp);
                    float fPower = fTemp;

                    if (fPower > 0.0f)
                    {
                        // Temp_Object1 now holds the direction instead of the owner; the template
                        // and instance fields stay from the hit event.
                        tNewData.Temp_Object1 = vecKnockBack;
                        tNewData.Temp_Float1 = fPower;
                        tNewData.Temp_Float2 = 0.1f; // 힘 감소시간
                        BaseObject.ThrowObject(rCharacter.Parent, eThrowEventType.E_THROW_EVENT_TYPE_SKILL_KNOCKBACK, tNewData);
                    }
                }

                _PullTarget(rCharacter);
            }
            else
            {
                TargetEndSkill(rCharacter);

                tNewData.Temp_Object1 = Owner;
                tNewData.Temp_Object2 = Template;
                tNewData.Temp_Object3 = Skill_Instance;
                BaseObject.ThrowObject(rCharacter.Parent, eThrowEventType.E_THROW_EVENT_TYPE_SKILL_HEAL, tNewData);
            }

            // A non-zero cooldown skill id is sent for both hits and heals.
            int nCoolTimeReduceSkillTid = Template.GetInteger(eSkillTemplateProperty.COOLTIME_SKILL);
            if (0 != nCoolTimeReduceSkillTid)
            {
                tNewData.Temp_Object1 = Template;
                BaseObject.ThrowObject(rCharacter.Parent, eThrowEventType.E_THROW_EVENT_TYPE_DECREASE_SKILL_COOLTIME, tNewData);
            }

            // Marks the character as done so OnTriggerEnter will not queue it again.
            m_listComplete.Add(rCharacter);
        }

        m_listCollision.Clear();

        // Updates 1 to 4 keep the skill running, and the fifth decides between a dot restart and
        // the end.
        if (m_nUpdateCount < 5)
            return eSkillUpdateResult.E_SKILL_UPDATE_RESULT_OK;

        if (DotSkill && !DotSkillEnd)
        {
            // The count is reset so the next dot tick gets its own five updates.
            m_nUpdateCount = 0;

            // With Duplicate 0, characters already hit can be hit again on the next tick.
            if (Duplicate == 0)
                m_listComplete.Clear();

            _InitDestCount();
            StartDot();

            return eSkillUpdateResult.E_SKILL_UPDATE_RESULT_DOT_WAIT;
        }

        return eSkillUpdateResult.E_SKILL_UPDATE_RESULT_END;
    }

    void OnTriggerEnter(Collider collider)
    {
        // Unity trigger callback; only objects of the HA object type are considered.
        BaseObject rTarget = collider.gameObject.GetComponent<BaseObject>();
        if (rTarget == null) return;
        if (rTarget.GetObjectType() != eObjectType.E_OBJECT_TYPE_HA_OBJECT) return;

        GameCharacter rCharacter = rTarget.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_CHARACTER_OBJECT) as GameCharacter;

        if (CheckTargetGrade(rCharacter) == false)
            return;


        if (_TargetCheck(rTarget) == false)
            return;

        // The same character is never queued twice or re-queued after being processed within one
        // wave.
        if (m_listCollision.Contains(rCharacter) == true || m_listComplete.Contains(rCharacter) == true)
            return;

        m_listCollision.Add(rCharacter);
    }
}
