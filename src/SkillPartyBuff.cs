/*
 * Applies the template's buff stats to characters, in one of two modes chosen by RANGE_TYPE in
 * Init. Area modes place the skill and let OnTriggerEnter queue characters. UpdateSkill buffs each
 * queued character, returning OK until the fifth update and END after that. Camp modes ignore
 * colliders. Their first update gathers the owner's swap party, all of it or one column, filtered
 * by CheckCharacter, and adds stats and condition skills before ending. When a heal or shield
 * status is present, Init finally moves the skill onto Target or the owner.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkillPartyBuff : SkillBase
{
    /// <summary>
    /// Counts area-mode updates, giving colliders five updates to report entries before the skill
    /// ends.
    /// </summary>
    int m_nUpdateCount = 0;
    /// <summary>
    /// Characters queued by OnTriggerEnter and not yet buffed; cleared after each area-mode update.
    /// </summary>
    List<GameCharacter> m_listCollision = new List<GameCharacter>();
    /// <summary>
    /// Characters already buffed, which OnTriggerEnter will not queue again.
    /// </summary>
    List<GameCharacter> m_listComplete = new List<GameCharacter>();

    /// <summary>
    /// Scaled by Radius when non-null; DestroySkill drops the reference.
    /// </summary>
    GameObject m_areaObject = null;

    /// <summary>
    /// Holds twice the value given to Radius.
    /// </summary>
    float m_fRadius = 0f;

    /// <summary>
    /// True for CAMP_ALL and CAMP_COLUMN, which take the party from the swap manager instead of
    /// colliders.
    /// </summary>
    bool m_bCampSkill = false;

    /// <summary>
    /// Explicit target. In TARGET_CIRCLE it overrides the owner's custom-data target, and in heal
    /// mode it gives the position.
    /// </summary>
    GameCharacter m_Target = null;
    public GameCharacter Target
    {
        get
        {
            return m_Target;
        }
        set
        {
            m_Target = value;
        }
    }

    /// <summary>
    /// Set by heal or shield grow statuses; in Init it repositions the skill onto Target or the
    /// owner.
    /// </summary>
    bool m_bHeal = false;

    public SkillPartyBuff() : base()
    {
    }

    public override eSkillType GetSkillType()
    {
        return eSkillType.E_SKILL_TYPE_PARTY_BUFF;
    }

    // 반지름 설정
    public float Radius
    {
        set
        {
            // Write-only. A value of 3 stores 6 and scales the area object to (3, 0.001, 3).
            m_fRadius = value * 2;

            if (m_areaObject != null)
                m_areaObject.transform.localScale = new Vector3(value, 0.001f, value);
        }
    }

    public override void DestroySkill()
    {
        base.DestroySkill();

        m_nUpdateCount = 0;
        m_fRadius = 0f;
        m_areaObject = null;
        m_bCampSkill = false;

        m_bHeal = false;

        m_listCollision.Clear();
        m_listComplete.Clear();

        m_Target = null;
    }

    public override void Init()
    {
        base.Init();

        // RANGE_TYPE is stored as an integer and cast to the enum.
        eSkillTemplateRangeType eRangeType = (eSkillTemplateRangeType)Template.GetInteger(eSkillTemplateProperty.RANGE_TYPE);

        if (eRangeType == eSkillTemplateRangeType.E_RANGE_TYPE_CAMP_ALL || eRangeType == eSkillTemplateRangeType.E_RANGE_TYPE_CAMP_COLUMN)
        {
            m_bCampSkill = true;
        }
        else if (eRangeType == eSkillTemplateRangeType.E_RANGE_TYPE_TARGET_CIRCLE)
        {
            //스킬 타겟 좌표
            BaseObject target = Owner.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET, null, null, null) as BaseObject;

            // With AttachSkill above 1 and a custom-data target, the skill is parented to that
            // target with worldPositionStays false, so it follows the target.
            if (AttachSkill > 1 && target != null)
            {
                SelfTransform.SetParent(target.SelfTransform, false);
            }
            else if (target != null)
            {
                // An explicit m_Target that differs from the custom-data target takes priority.
                if (m_Target != null && m_Target != target)
                    target = m_Target;

                // A zero OriginalPosition places the skill on the target; any other value places
                // it at OriginalPosition.
                if (m_instance.OriginalPosition == Vector3.zero)
                    SelfTransform.position = target.SelfTransform.position;
                else
                    SelfTransform.position = m_instance.OriginalPosition;
            }
            else
            {
                // With no custom-data target, m_Target is used. If it is also null, the skill goes
                // to the owner; if OriginalPosition is nonzero, the position is left as is.
                target = m_Target;

                if (target == null)
                {
                    SelfTransform.position = Owner.SelfTransform.position;
                }
                else if (m_instance.OriginalPosition == Vector3.zero)
                {
                    SelfTransform.position = target.SelfTransform.position;
                }
            }
        }
        else if (eRangeType == eSkillTemplateRangeType.E_RANGE_TYPE_SELF_CIRCLE || eRangeType == eSkillTemplateRangeType.E_RANGE_TYPE_SELF_RECTANGLE)
        {
            // Self range types centre the skill on the owner.
            SelfTransform.position = Owner.SelfTransform.position;
        }

        GrowTemplateData growData = BaseManager<SkillManager>.Instance.GetInstanceSkillAbility(m_instance, Template, -1);
        foreach (var value in growData.VALUES)
        {
            // Heal and shield statuses both count, five in all; the first match stops the scan.
            if (value.statusType == eGrowStatusType.SKILL_PER_HEAL_HP || value.statusType == eGrowStatusType.SKILL_HEAL || value.statusType == eGrowStatusType.SKILL_PER_HEAL_ATK || value.statusType == eGrowStatusType.SKILL_MAXHP_PER_SHIELD || value.statusType == eGrowStatusType.SKILL_VALUE_SHIELD)
            {
                m_bHeal = true;
                break;
            }
        }

        // This runs after the range-type placement and overrides it with Target's position, or the
        // owner's when Target is null.
        if (m_bHeal)
        {
            if (Target != null)
            {
                SelfTransform.position = Target.SelfTransform.position;
            }
            else
            {
                SelfTransform.position = m_instance.Owner.SelfTransform.position;
            }
        }
    }

    public override eSkillUpdateResult UpdateSkill()
    {
        eSkillUpdateResult eres = base.UpdateSkill();
        if (eres != eSkillUpdateResult.E_SKILL_UPDATE_RESULT_OK)
            return eres;

        ////////////////////////////////////////////
        // 캠프 스킬은 처리하지 않는다.
        if (!m_bCampSkill)
        {
            ////////////////////////////////////////////
            //collider 가 체킹되기 까지 여유 주기.
            m_nUpdateCount++;

            ////////////////////////////////////////////
            // 스킬 히트
            GameCharacter target = null;
            // Null and dead entries are skipped. The return of TargetEndSkill is ignored, and each
            // target is recorded so it is buffed once.
            for (int i = 0; i < m_listCollision.Count; ++i)
            {
                target = m_listCollision[i];
                if (target == null)
                    continue;

                if (target.ObjectState == eBaseObjectState.E_OBJECT_STATE_DIE)
                    continue;

                TargetEndSkill(target);

                BaseManager<SkillManager>.Instance.AddSkillStat(target as BaseObject, Owner, Skill_Instance, Template, ComboType, StatCooltime, ApplyState);

                m_listComplete.Add(target);
            }

            m_listCollision.Clear();

            // Updates one to four return OK; the fifth falls through to END.
            if (m_nUpdateCount < 5)
                return eSkillUpdateResult.E_SKILL_UPDATE_RESULT_OK;
        }
        else
        {
            ////////////////////////////////////////////
            // 캠프 스킬 처리

            eSkillTemplateRangeType eType = (eSkillTemplateRangeType)Template.GetInteger(eSkillTemplateProperty.RANGE_TYPE);
            // RANGE_DATA values are read as floats and truncated, so 1001.0 becomes 1001 and 2.7
            // becomes 2.
            int nRangeData1 = (int)Template.GetFloat(eSkillTemplateProperty.RANGE_DATA_1);
            int nRangeData2 = (int)Template.GetFloat(eSkillTemplateProperty.RANGE_DATA_2);

            ////////////////////////////////////////////
            // 캠프 정보를 가져온다.
            List<BaseObject> listTarget = new List<BaseObject>();
            // Without a swap group, only the owner is checked.
            BaseSwapCharacter characterSwap = BaseManager<SwapCharacterManager>.Instance.GetSwapCharacter(Owner);

            if (characterSwap != null)
            {
                if (eType == eSkillTemplateRangeType.E_RANGE_TYPE_CAMP_ALL)
                {
                    ////////////////////////////////////////////
                    // 한 명을 가져온다 ( 어차피 조건이 붙으므로 모두를 체크한다 )
                    foreach (var target in characterSwap.GetCharacterArray())
                    {
                        ////////////////////////////////////////////
                        // 조건 체크
                        if (CheckCharacter(target, nRangeData1, nRangeData2))
                        {
                            listTarget.Add(target);
                        }
                    }

                    ////////////////////////////////////////////
                    // add character 도 조건을 체크한다
                    BaseObject[] subCharacter = characterSwap.GetSubCharacter();
                    // Sub characters pass the same filter; null slots are skipped.
                    if (subCharacter != null)
                    {
                        foreach (var sub in subCharacter)
                        {
                            if (sub == null)
                                continue;

                            if (CheckCharacter(sub, nRangeData1, nRangeData2))
                                listTarget.Add(sub);
                        }
                    }
                }
                else if (eType == eSkillTemplateRangeType.E_RANGE_TYPE_CAMP_COLUMN)
                {
                    // The column list is built from the owner's position in the group.
                    List<GameCharacter> col = characterSwap.GetColumnCharacterArray(Owner);
                    foreach (var target in col)
                    {
                        ////////////////////////////////////////////
                        // 조건 체크
                        if (CheckCharacter(target, nRangeData1, nRangeData2))
                            listTarget.Add(target);
                    }
                }
            }
            else
            {
                ////////////////////////////////////////////
                // 조건 체크
                if (CheckCharacter(Owner, nRangeData1, nRangeData2))
                    listTarget.Add(Owner);
            }

            ////////////////////////////////////////////
            // buff 처리를 한다.
            foreach (BaseObject target in listTarget)
            {
                // Null entries are skipped, and a true result from TargetEndSkill skips the buff
                // for that target.
                if (target == null)
                    continue;

                ////////////////////////////////////////////
                // skill End 계산 - 이 스킬이 종료되었다
                if (TargetEndSkill(target as GameCharacter))
                    continue;

                BaseManager<SkillManager>.Instance.AddSkillStat(target, Owner, Skill_Instance, Template, ComboType, StatCooltime, ApplyState);
                // Each buffed target also gets the condition skills of this instance.
                BaseManager<SkillManager>.Instance.AddConditionSkill(target, Skill_Instance);
            }
        }

        // Area mode reaches this after the fifth update; camp mode reaches it on the first
        // processed update.
        return eSkillUpdateResult.E_SKILL_UPDATE_RESULT_END;
    }

    /// <summary>
    /// Queues HA_OBJECT characters that pass the grade check and _TargetCheck(false), unless they
    /// are already queued or already buffed.
    /// </summary>
    void OnTriggerEnter(Collider collider)
    {
        BaseObject targetObject = collider.gameObject.GetComponent<BaseObject>();

        if (targetObject != null && targetObject.GetObjectType() == eObjectType.E_OBJECT_TYPE_HA_OBJECT)
        {
            GameCharacter target = targetObject.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_CHARACTER_OBJECT, null, null, null) as GameCharacter;
            if (!CheckTargetGrade(target))
                return;

            if (_TargetCheck(targetObject, false) && !m_listCollision.Contains(target) && !m_listComplete.Contains(target))
                m_listCollision.Add(target);
        }
    }

    /// <summary>
    /// nRangeData1 picks the field to compare and nRangeData2 is the required value; an nRangeData2
    /// of 0 disables the filter. For example, (1002, 3) passes only RaceType 3, and an unknown code
    /// such as 1005 passes everyone.
    /// </summary>
    bool CheckCharacter(BaseObject character, int nRangeData1, int nRangeData2)
    {
        ////////////////////////////////////////////
        // nRangeData 조건이 없으면 true 를 해준다.
        if (nRangeData2 == 0)
            return true;

        // The cast is used by all three comparisons below.
        GameCharacter target = character as GameCharacter;

        ////////////////////////////////////////////
        // 조건을 검색한다.
        switch (nRangeData1)
        {
            case 1001:
                if ((int)target.CategoryType == nRangeData2)
                    return true;
                return false;

            case 1002:
                if ((int)target.RaceType == nRangeData2)
                    return true;
                return false;

            case 1003:
                if ((int)target.GradeType == nRangeData2)
                    return true;
                return false;
        }

        return true;
    }
}
