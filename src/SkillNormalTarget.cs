/*
 * Applies one hit or heal to a single character assigned through Target. Init copies that
 * character to LastTarget and chooses heal mode if a grow value is a heal status. Each UpdateSkill
 * returns early when the target is missing or dead, and otherwise plays hit effects. It then runs
 * either the damage path or the heal path, followed by cooldown reduction. DoT skills wait and
 * repeat. Otherwise m_bComplete is set, so every later update returns END at once.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkillNormalTarget : SkillBase
{
    /// <summary>
    /// Set through Target; it must be set before Init, which copies it to LastTarget.
    /// </summary>
    GameCharacter m_Target = null;  // 타켓

    /// <summary>
    /// Set after the final application; from then on UpdateSkill returns END before touching the
    /// target.
    /// </summary>
    bool m_bComplete = false;
    /// <summary>
    /// True when a grow value is a heal status; selects the heal branch in UpdateSkill.
    /// </summary>
    bool m_bHeal = false;

    List<string> m_listTempString = new List<string>();

    public SkillNormalTarget()
        : base()
    {
    }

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

    public override eSkillType GetSkillType()
    {
        return eSkillType.E_SKILL_TYPE_NORMAL_TARGET;
    }

    public override void DestroySkill()
    {
        base.DestroySkill();

        m_Target = null;
        m_listTempString.Clear();
        m_bComplete = false;
        m_bHeal = false;
    }

    public override void Init()
    {
        base.Init();

        // LastTarget takes whatever Target held when Init ran, including null.
        LastTarget = m_Target;

        GrowTemplateData growData = BaseManager<SkillManager>.Instance.GetInstanceSkillAbility(m_instance, Template, -1);

        // A null growData leaves the skill in damage mode.
        if (growData != null)
        {
            // The first heal status found switches to heal mode and stops the scan.
            for (int i = 0; i < growData.VALUES.Count; ++i)
            {
                stGrowValue growValue = growData.VALUES[i];
                if (growValue.statusType == eGrowStatusType.SKILL_PER_HEAL_HP || growValue.statusType == eGrowStatusType.SKILL_HEAL || growValue.statusType == eGrowStatusType.SKILL_PER_HEAL_ATK)
                {
                    m_bHeal = true;
                    break;
                }
            }
        }
    }

    public override eSkillUpdateResult UpdateSkill()
    {
        eSkillUpdateResult eres = base.UpdateSkill();
        if (eres != eSkillUpdateResult.E_SKILL_UPDATE_RESULT_OK)
            return eres;

        if (m_bComplete)
            return eSkillUpdateResult.E_SKILL_UPDATE_RESULT_END;

        // A missing target or one without a parent returns NOT_TARGET on every update and applies
        // nothing.
        if (m_Target == null || m_Target.Parent == null)
            return eSkillUpdateResult.E_SKILL_UPDATE_RESULT_NOT_TARGET;

        GameCharacter target = null;

        if(target == null)
            target = m_Target;

        // A dead target returns DIE_TARGET before any effect, hit or heal.
        if (target.ObjectState == eBaseObjectState.E_OBJECT_STATE_DIE)
            return eSkillUpdateResult.E_SKILL_UPDATE_RESULT_DIE_TARGET;

        CharacterStateDotEffect(target);

        ////////////////////////////////////////////
        // 이펙트 설정
        // Without client data no hit effect is played, but the target still gets its hit or heal.
        List<stSkillEffectData?> listHitInstance = new List<stSkillEffectData?>();
        if (Skill_Instance != null && Skill_Instance.ClientDataSet.HasValue)
            Skill_Instance.ClientDataSet.Value.GetSkillEffectList(GetHitEffectName(), ref listHitInstance);

        foreach (var element in listHitInstance)
        {
            if (!element.HasValue)
                continue;
            stSkillEffectData sData;
            BaseManager<SkillManager>.Instance.FindBoneTrans(element.Value, target, out sData);
            int nComboType = sData.nComboType;
            if (nComboType != -1 && nComboType != (int)ComboType)
                continue;

            MakeEffect(sData, target);
        }

        ////////////////////////////////////////////
        // 스킬 히트
        m_listTempString.Clear();

        // Damage path: random hit effect, end check, hit event, animation stop, then knockback and
        // pull.
        if (!m_bHeal)
        {
            _RandomHitEffect(target);

            // The return of TargetEndSkill is ignored; the hit is still sent.
            TargetEndSkill(target);

            stGetCustomData getData = new stGetCustomData();
            getData.Temp_Object1 = Owner;
            getData.Temp_Object2 = Template;
            getData.Temp_Object3 = Skill_Instance;
            getData.Temp_Int1 = ApplyState;
            BaseObject.ThrowObject(target.Parent, eThrowEventType.E_THROW_EVENT_TYPE_SKILL_HIT, getData);

            // The owner's animation is stopped only on the damage path.
            _SetOwnerAniStop();

            // 넉백
            {
                List<string> knockBackDistance = Template.GetListString(eSkillTemplateProperty.KNOCK_BACK_DISTANCE);
                // Entry ComboNumber - 1 of KNOCK_BACK_DISTANCE gives the distance; ComboNumber 0
                // or a list that is too short skips it.
                if (knockBackDistance.Count >= ComboNumber && ComboNumber != 0)
                {
                    Vector3 dirKnockBack = target.SelfTransform.position - SelfTransform.position;
                    dirKnockBack.y = 0;
                    dirKnockBack.Normalize();
                    // If the skill sits straight above or below the target, the flattened
                    // direction is zero, so the owner-to-target direction is used. For example,
                    // skill (3,0,5) and target (3,2,5) fall back this way.
                    if (dirKnockBack == Vector3.zero)
                    {
                        dirKnockBack = target.SelfTransform.position - Owner.SelfTransform.position;
                        dirKnockBack.y = 0;
                        dirKnockBack.Normalize();
                    }

                    float fKnockBack = 0.0f;
                    // An unparseable entry leaves 0, which the check below skips.
                    float.TryParse(knockBackDistance[ComboNumber - 1], out fKnockBack);
                    if (fKnockBack > 0f)
                    {
                        getData.Temp_Object1 = dirKnockBack;
                        getData.Temp_Float1 = fKnockBack;
                        getData.Temp_Float2 = 0.1f;
                        BaseObject.ThrowObject(target.Parent, eThrowEventType.E_THROW_EVENT_TYPE_SKILL_KNOCKBACK, getData);
                    }
                }

                // The pull runs whether or not a knockback was sent.
                _PullTarget(target);
            }
        }
        else
        {
            stGetCustomData getData = new stGetCustomData();
            getData.Temp_Object1 = Owner;
            getData.Temp_Object2 = Template;
            getData.Temp_Object3 = Skill_Instance;
            // Temp_Bool1 carries m_bFirstDot as it was before this call. When
            // SECOND_SKILL_INSTANCE_EFFECT is 1, every heal after the first sends true.
            getData.Temp_Bool1 = m_bFirstDot;
            BaseObject.ThrowObject(target.Parent, eThrowEventType.E_THROW_EVENT_TYPE_SKILL_HEAL, getData);

            if (Template.GetInteger(eSkillTemplateProperty.SECOND_SKILL_INSTANCE_EFFECT) == 1)
                m_bFirstDot = true;
        }

        // 쿨타임 감소
        int count = Template.GetInteger(eSkillTemplateProperty.COOLTIME_SKILL);
        // A nonzero COOLTIME_SKILL sends a cooldown reduction to the target after either path.
        if (count != 0)
        {
            stGetCustomData getCustomData = new stGetCustomData();
            getCustomData.Temp_Object1 = Template;
            BaseObject.ThrowObject(target.Parent, eThrowEventType.E_THROW_EVENT_TYPE_DECREASE_SKILL_COOLTIME, getCustomData);
        }

        // During a DoT, m_bComplete stays false, so the update after the wait applies again.
        if (DotSkill && !DotSkillEnd)
        {
            StartDot();
            return eSkillUpdateResult.E_SKILL_UPDATE_RESULT_DOT_WAIT;
        }

        // Marks completion, so the next call returns END before any checks on the target.
        m_bComplete = true;
        return eSkillUpdateResult.E_SKILL_UPDATE_RESULT_END;
    }
}
