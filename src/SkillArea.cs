/*
 * Runs a skill field that collects characters entering its trigger collider and, on each update,
 * applies damage or heal events, hit effects, knockback, pull and cooldown reduction to them.
 * OnTriggerEnter fills m_listCollision with characters that pass the grade and target checks and
 * are not already in m_listComplete. UpdateSkill drains that list on every OK pass and moves the
 * handled targets into m_listComplete, so a character is not processed twice. After five OK
 * updates the skill ends, or, for an unfinished DoT, it resets its counter, may forget completed
 * targets and returns DOT_WAIT. Init places the field, spawns its area effects, attaches it to the
 * owner when asked and decides heal mode.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkillArea : SkillBase
{
    /// <summary>
    /// Filled by OnTriggerEnter between updates and cleared at the end of every OK UpdateSkill.
    /// </summary>
    private List<GameCharacter> m_listCollision = new List<GameCharacter>(); // 충돌 캐릭터를 임시로 저장
    /// <summary>
    /// Targets already handled; OnTriggerEnter rejects them, so each character is hit at most once
    /// until the list is cleared at a DoT restart when Duplicate is 0.
    /// </summary>
    private List<GameCharacter> m_listComplete = new List<GameCharacter>(); // 스킬 필드에 들어와서 처리된 캐릭터

    /// <summary>
    /// Counts OK updates; at 5 the field either ends or restarts for the DoT.
    /// </summary>
    private int m_nUpdateCount = 0; // 스킬 필드가 5번 업데이트 되면 파괴
    private float m_fRadius = 0.0f; // 반지름
    private GameObject m_areaObject = null; // 영역이 그려지는 이팩트

    /// <summary>
    /// Set in Init when the ability values include a heal status; switches the update from hit,
    /// knockback and pull to a heal event.
    /// </summary>
    private bool m_bHeal = false; //회복스킬

    /// <summary>
    /// The character the field is attached to; when AttachSkill is 2 it is replaced by the current
    /// swap character in UpdateSkill.
    /// </summary>
    private BaseObject m_AttachCharacter; //부모 캐릭터.

    public SkillArea()
    {
    }


    public override eSkillType GetSkillType()
    { return eSkillType.E_SKILL_TYPE_AREA; }

    public BaseObject AREA_TARGET //진짜 hit타겟
    {
        get;
        set;
    }

    /// <summary>
    /// Write-only and doubles the value, e.g. a Radius of 1.5 stores 3.0.
    /// </summary>
    public float Radius
    {
        set
        {
            m_fRadius = value * 2;
        }
    }

    public override void DestroySkill()
    {
        base.DestroySkill();
        m_nUpdateCount = 0;
        m_fRadius = 0.0f;
        m_areaObject = null;
        m_bHeal = false;
        m_AttachCharacter = null;
        m_listCollision.Clear();
        m_listComplete.Clear();
        AREA_TARGET = null;
    }

    public override void Init()
    {
        base.Init();

        // This early return also skips attachment, heal detection and range placement, not just
        // the area effects.
        if (Skill_Instance == null || Skill_Instance.ClientDataSet == null)
            return;

        var effectDataList = new List<stSkillEffectData?>();
        var effectData = Skill_Instance.ClientDataSet.Value.GetSkillEffectList(eSkillClientDataProperty.EFFECT_AREA, ref effectDataList);
        foreach (var stageEffectData in effectDataList)
        {
            if (!stageEffectData.HasValue)
                continue;
            stSkillEffectData stEffectGenerateData;
            BaseManager<SkillManager>.Instance.FindBoneTrans(stageEffectData.Value, null, out stEffectGenerateData);
            // An nComboType of -1 plays on every combo; other values play only on the matching
            // ComboType. The bone transform is then replaced by SelfTransform so the effect sits
            // on the field itself.
            if (stEffectGenerateData.nComboType != -1 && stEffectGenerateData.nComboType != (int)ComboType)
                continue;
            stEffectGenerateData.BoneTransform = SelfTransform;
            MakeEffect(stEffectGenerateData, null);
        }

        // With no bone name, or a bone that isn't found, the field is parented under the owner and
        // follows it; a found bone only sets the position once, without parenting.
        if (AttachSkill > 0 && Owner != null)
        {
            Transform pAttatchTransform = null;

            if (string.IsNullOrEmpty(AttachBoneName) == false)
            {
                pAttatchTransform = BaseObject.GetChildByName(Owner.SelfTransform, AttachBoneName);
            }

            if (pAttatchTransform == null)
            {
                SelfTransform.parent = Owner.SelfTransform;
            }
            else
            {
                SelfTransform.position = pAttatchTransform.position;
            }
            m_AttachCharacter = Owner;
        }


        // Any one of the three heal status types in the instance ability values is enough to turn
        // on heal mode.
        GrowTemplateData pInstanceTemplateData = BaseManager<SkillManager>.Instance.GetInstanceSkillAbility(m_instance, Template, -1);
        foreach (var valueTemplate in pInstanceTemplateData.VALUES)
        {
            if (valueTemplate.statusType == eGrowStatusType.SKILL_PER_HEAL_HP || valueTemplate.statusType == eGrowStatusType.SKILL_HEAL || valueTemplate.statusType == eGrowStatusType.SKILL_PER_HEAL_ATK)
            {
                m_bHeal = true;
                break;
            }
        }

        // Range types 1 and 5 snap a field that isn't attached onto the owner's current position.
        if (Template.GetInteger(eSkillTemplateProperty.RANGE_TYPE) == 1 || Template.GetInteger(eSkillTemplateProperty.RANGE_TYPE) == 5)
        {
            if (AttachSkill <= 0)
                SelfTransform.position = Owner.SelfTransform.position;
        }
    }

    public override eSkillUpdateResult UpdateSkill()
    {
        //스킬필드 어태치 캐릭터가 비활성화되면 교체된 캐릭터에 다시 붙인다
        if (AttachSkill == 2 && m_AttachCharacter != null && !m_AttachCharacter.SelfObject.activeSelf)
        {
            // Unlike Init, a bone found here becomes the parent, so the field keeps following it
            // after the swap.
            var pSwap = m_AttachCharacter.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_SWAP_SET) as BaseSwapCharacter;

            if (pSwap != null)
            {
                m_AttachCharacter = pSwap.GetCurrentSwapCharacter();
                if (m_AttachCharacter != null)
                {
                    Transform pAttatchTransform = null;

                    if (string.IsNullOrEmpty(AttachBoneName) == false)
                    {
                        pAttatchTransform = BaseObject.GetChildByName(m_AttachCharacter.SelfTransform, AttachBoneName);
                    }

                    if (pAttatchTransform == null)
                    {
                        SelfTransform.parent = m_AttachCharacter.SelfTransform;
                    }
                    else
                    {
                        SelfTransform.parent = pAttatchTransform;
                    }
                }
            }
        }

        // The reattachment above runs even when the base update then returns a non-OK result.
        eSkillUpdateResult result = base.UpdateSkill();

        if (result != eSkillUpdateResult.E_SKILL_UPDATE_RESULT_OK)
            return result;

        ++m_nUpdateCount;
        _CalcTarget(m_listCollision);

        GameCharacter listTarget = null;
        // The first pass does the DoT state and visuals for each living target, so effects play
        // before any hit or heal event is thrown.
        for (int i = 0; i < m_listCollision.Count; ++i)
        {
            listTarget = m_listCollision[i];
            if (listTarget.ObjectState == eBaseObjectState.E_OBJECT_STATE_DIE)
                continue;
            CharacterStateDotEffect(listTarget);

            #region hit_effect
            // A missing ClientDataSet also skips _RandomHitEffect for that target, because the
            // continue jumps past it.
            if (Skill_Instance == null || Skill_Instance.ClientDataSet == null)
                continue;

            var effectDataList = new List<stSkillEffectData?>();
            var eCSKD = GetHitEffectName();
            var effectData = Skill_Instance.ClientDataSet.Value.GetSkillEffectList(eCSKD, ref effectDataList);
            foreach (var stageEffectData in effectDataList)
            {
                if (!stageEffectData.HasValue)
                    continue;
                stSkillEffectData stEffectGenerateData;
                BaseManager<SkillManager>.Instance.FindBoneTrans(stageEffectData.Value, listTarget, out stEffectGenerateData);
                if (stEffectGenerateData.nComboType != -1 && stEffectGenerateData.nComboType != (int)ComboType)
                    continue;
                MakeEffect(stEffectGenerateData, listTarget);
            }
            #endregion
            if (!m_bHeal)
                _RandomHitEffect(listTarget);
        }

        // The second pass sends the gameplay events. Dead targets are skipped and never added to
        // m_listComplete, and the list is cleared anyway below.
        for (int i = 0; i < m_listCollision.Count; ++i)
        {
            listTarget = m_listCollision[i];
            if (listTarget.ObjectState == eBaseObjectState.E_OBJECT_STATE_DIE)
                continue;

            if (!m_bHeal)
            {
                TargetEndSkill(listTarget);

                stGetCustomData sendData;
                sendData = new stGetCustomData();

                sendData.Temp_Object1 = Owner;
                sendData.Temp_Object2 = Template;
                sendData.Temp_Object3 = Skill_Instance;
                sendData.Temp_Int1 = ApplyState;
                BaseObject.ThrowObject(listTarget.Parent, eThrowEventType.E_THROW_EVENT_TYPE_SKILL_HIT, sendData);

                // ComboNumber is a 1-based index into KNOCK_BACK_DISTANCE. For example, with
                // ComboNumber 2 and the list ["0","3.5"], it reads "3.5" and pushes the target 3.5
                // units horizontally away from the field's center. A combo of 0, a list that is
                // too short, or an unparsable entry (read as 0) sends no knockback.
                List<string> listValue = Template.GetListString(eSkillTemplateProperty.KNOCK_BACK_DISTANCE);
                if (listValue.Count >= ComboNumber && ComboNumber != 0)
                {
                    Vector3 vkRot = (listTarget.SelfTransform.position - SelfTransform.position);
                    vkRot.y = 0.0f;
                    vkRot.Normalize();

                    float fDistance = 0.0f;
                    float.TryParse(listValue[ComboNumber - 1], out fDistance);
                    float fDist = fDistance;
                    if (fDist > 0.0f)
                    {
                        // sendData is reused, so the knockback event still carries Template,
                        // Skill_Instance and ApplyState, with Temp_Object1 now holding the
                        // direction instead of Owner.
                        sendData.Temp_Object1 = vkRot;
                        sendData.Temp_Float1 = fDist;
                        sendData.Temp_Float2 = 0.1f;
                        BaseObject.ThrowObject(listTarget.Parent, eThrowEventType.E_THROW_EVENT_TYPE_SKILL_KNOCKBACK, sendData);
                    }
                }
                _PullTarget(listTarget);
            }
            else
            {
                TargetEndSkill(listTarget);

                stGetCustomData sendData;
                sendData = new stGetCustomData();

                sendData.Temp_Object1 = Owner;
                sendData.Temp_Object2 = Template;
                sendData.Temp_Object3 = Skill_Instance;
                // The first heal sent carries the current m_bFirstDot. When
                // SECOND_SKILL_INSTANCE_EFFECT is 1, the flag is set to true, so every later heal
                // in this activation carries true.
                sendData.Temp_Bool1 = m_bFirstDot;
                BaseObject.ThrowObject(listTarget.Parent, eThrowEventType.E_THROW_EVENT_TYPE_SKILL_HEAL, sendData);

                if (Template.GetInteger(eSkillTemplateProperty.SECOND_SKILL_INSTANCE_EFFECT) == 1)
                    m_bFirstDot = true;
            }

            // 값이 0이 아니면 스킬 쿨타임 감소
            int coolTimeSkill = Template.GetInteger(eSkillTemplateProperty.COOLTIME_SKILL);

            if (coolTimeSkill != 0)
            {
                stGetCustomData sData = new stGetCustomData();
                sData.Temp_Object1 = Template;
                BaseObject.ThrowObject(listTarget.Parent, eThrowEventType.E_THROW_EVENT_TYPE_DECREASE_SKILL_COOLTIME, sData);
            }

            // Heal targets are recorded too, so a character is healed once per collection just as
            // it is hit once.
            m_listComplete.Add(listTarget);
        }

        m_listCollision.Clear();

        // Fewer than five OK passes keep the field alive to gather more collisions.
        if (m_nUpdateCount < 5)
            return eSkillUpdateResult.E_SKILL_UPDATE_RESULT_OK;

        // When the DoT has not ended, the counter restarts so that five more passes run per tick.
        if (DotSkill == true && DotSkillEnd == false)
        {
            // 한방데미지로 Complete리스트 제거해준다.
            // 틱이 한번이라도 있으면 DOT타격상태가 된다.
            m_nUpdateCount = 0;
            if (Duplicate == 0)
                m_listComplete.Clear();
            _InitDestCount();
            StartDot();
            return eSkillUpdateResult.E_SKILL_UPDATE_RESULT_DOT_WAIT;
        }

        return eSkillUpdateResult.E_SKILL_UPDATE_RESULT_END;
    }

    /// <summary>
    /// Only HA_OBJECT colliders count, and they are resolved to their GameCharacter through custom
    /// data. The grade check runs before the target check, and the list checks stop a character
    /// from being queued twice or queued again after it was handled.
    /// </summary>
    private void OnTriggerEnter(Collider collider)
    {
        BaseObject pTarget = collider.gameObject.GetComponent<BaseObject>();
        if (pTarget != null && pTarget.GetObjectType() == eObjectType.E_OBJECT_TYPE_HA_OBJECT)
        {
            GameCharacter pGameTarget = pTarget.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_CHARACTER_OBJECT) as GameCharacter;

            // 적군 체크
            if (!CheckTargetGrade(pGameTarget)) return;

            // 타겟 조건 체크
            if (_TargetCheck(pTarget, false) == true && m_listCollision.Contains(pGameTarget) == false && m_listComplete.Contains(pGameTarget) == false)
            {
                m_listCollision.Add(pGameTarget);
            }
        }
    }


}
