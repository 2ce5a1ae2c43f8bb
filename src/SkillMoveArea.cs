/*
 * Runs a timed area that hits or heals each character its trigger touches. Init reads the lifetime
 * and spawns the area effects. It can attach the area to a bone of the owner with a flattened
 * facing, and it picks heal or damage mode from the grow values. OnTriggerStay queues touching
 * characters. Each UpdateSkill passes the queue through _CalcTarget, plays hit effects, sends hit,
 * knockback and pull events or a heal, and reduces cooldowns, then empties the queue. A second
 * list remembers everyone ever queued, so a character is handled at most once until DestroySkill.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkillMoveArea : SkillBase
{
    /// <summary>
    /// Set in Init when a grow value is a heal status; it switches UpdateSkill between the hit path
    /// and the heal path.
    /// </summary>
    bool m_bHeal = false;
    /// <summary>
    /// Seconds before a non-DoT area ends. Init overwrites it from DOT_TIME, and UpdateSkill
    /// compares it against m_fElapsedTime.
    /// </summary>
    float m_fLifeTime = 2f;
    /// <summary>
    /// Bone under the owner found by AttachBoneName; null when no name is given or the search finds
    /// nothing.
    /// </summary>
    Transform attachTransform;

    /// <summary>
    /// Characters queued by OnTriggerStay since the last update; UpdateSkill clears it at the end
    /// of every processed tick.
    /// </summary>
    List<GameCharacter> m_listCollision = new List<GameCharacter>();
    /// <summary>
    /// Holds every character ever queued. It is cleared only in DestroySkill, so a character
    /// standing in the area across many physics steps is queued once.
    /// </summary>
    List<GameCharacter> m_listIgnoreCollision = new List<GameCharacter>();

    public SkillMoveArea()
        : base()
    {
    }

    public override eSkillType GetSkillType()
    {
        return eSkillType.E_SKILL_TYPE_MOVE_AREA;
    }

    /// <summary>
    /// After base cleanup, returns every field to an empty state; m_fLifeTime becomes 0 here, and
    /// Init reloads it before use.
    /// </summary>
    public override void DestroySkill()
    {
        base.DestroySkill();

        m_fElapsedTime = 0f;
        m_fLifeTime = 0f;
        m_bHeal = false;
        attachTransform = null;
        m_listCollision.Clear();
        m_listIgnoreCollision.Clear();
    }

    public override void Init()
    {
        base.Init();

        // The lifetime comes from DOT_TIME.
        m_fLifeTime = Template.GetFloat(eSkillTemplateProperty.DOT_TIME);

        // The list starts empty, so with no client data the loop below spawns nothing.
        List<stSkillEffectData?> listInstance = new List<stSkillEffectData?>();
        if (Skill_Instance != null && Skill_Instance.ClientDataSet.HasValue)
            Skill_Instance.ClientDataSet.Value.GetSkillEffectList(eSkillClientDataProperty.EFFECT_AREA, ref listInstance);

        foreach (var element in listInstance)
        {
            if (!element.HasValue)
                continue;
            stSkillEffectData sData;
            // FindBoneTrans is given no target here. An nComboType of -1 matches any combo;
            // otherwise the value must equal ComboType, so nComboType 2 with ComboType 1 is
            // skipped.
            BaseManager<SkillManager>.Instance.FindBoneTrans(element.Value, null, out sData);
            int nComboType = sData.nComboType;
            if (nComboType != -1 && nComboType != (int)ComboType)
                continue;

            // The bone transform is replaced by the area's own transform, so each effect is placed
            // on the area itself.
            sData.BoneTransform = SelfTransform;
            MakeEffect(sData, null);
        }

        if (!string.IsNullOrEmpty(AttachBoneName))
        {
            // The search is done under the owner's transform.
            attachTransform = BaseObject.GetChildByName(Owner.SelfTransform, AttachBoneName);
            if (attachTransform == null)
            {
                // If the bone is not found, the area is parented to the owner root with
                // worldPositionStays true, so it keeps its current world position.
                SelfTransform.SetParent(Owner.SelfTransform, true);
            }
            else
            {
                // When the bone is found, the area sits at the bone's origin, facing opposite the
                // bone's up axis.
                SelfTransform.SetParent(attachTransform, false);
                SelfTransform.localPosition = Vector3.zero;
                SelfTransform.forward = -attachTransform.up;
            }
            // In both cases the y part of forward is dropped, so the area faces horizontally;
            // forward (0.6, -0.8, 0) becomes the direction (1, 0, 0).
            SelfTransform.forward = new Vector3(SelfTransform.forward.x, 0, SelfTransform.forward.z);
        }

        GrowTemplateData growData = BaseManager<SkillManager>.Instance.GetInstanceSkillAbility(m_instance, Template, -1);
        // The first of the three heal statuses found turns on heal mode; no heal status keeps
        // damage mode.
        foreach (var value in growData.VALUES)
        {
            if (value.statusType == eGrowStatusType.SKILL_PER_HEAL_HP || value.statusType == eGrowStatusType.SKILL_HEAL || value.statusType == eGrowStatusType.SKILL_PER_HEAL_ATK)
            {
                m_bHeal = true;
                break;
            }
        }
    }

    public override eSkillUpdateResult UpdateSkill()
    {
        // A non-OK base result returns before the queue is touched, so queued characters wait for
        // the next processed tick.
        eSkillUpdateResult eres = base.UpdateSkill();
        if (eres != eSkillUpdateResult.E_SKILL_UPDATE_RESULT_OK)
            return eres;

        // The queue goes through _CalcTarget first; both passes below walk whatever it leaves.
        _CalcTarget(m_listCollision);

        BaseObject target = null;
        // First pass plays visuals and DoT state effects; the second pass sends the gameplay
        // events. Dead targets are skipped in both.
        for (int i = 0; i < m_listCollision.Count; ++i)
        {
            target = m_listCollision[i];
            if (target.ObjectState == eBaseObjectState.E_OBJECT_STATE_DIE)
                continue;

            CharacterStateDotEffect(target);

            // Without client data no hit effects play, but the second pass still hits or heals
            // this target.
            if (Skill_Instance == null || !Skill_Instance.ClientDataSet.HasValue)
                continue;

            List<stSkillEffectData?> listHitInstance = new List<stSkillEffectData?>();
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

            // The random hit effect is played only in damage mode.
            if (!m_bHeal)
                _RandomHitEffect(target);
        }

        for (int i = 0; i < m_listCollision.Count; ++i)
        {
            target = m_listCollision[i];
            if (target.ObjectState == eBaseObjectState.E_OBJECT_STATE_DIE)
                continue;

            if (!m_bHeal)
            {
                stGetCustomData getData = new stGetCustomData();
                getData.Temp_Object1 = Owner;
                getData.Temp_Object2 = Template;
                getData.Temp_Object3 = Skill_Instance;
                getData.Temp_Int1 = ApplyState;
                // The hit event goes to the target's parent with the owner, template, instance and
                // ApplyState.
                BaseObject.ThrowObject(target.Parent, eThrowEventType.E_THROW_EVENT_TYPE_SKILL_HIT, getData);

                // KNOCK_BACK_DISTANCE holds one string per combo, read at ComboNumber - 1, and
                // ComboNumber 0 skips it. With ["0", "1.5"], combo 2 pushes 1.5 and combo 1 pushes
                // nothing.
                List<string> knockBackDistance = Template.GetListString(eSkillTemplateProperty.KNOCK_BACK_DISTANCE);
                if (knockBackDistance.Count >= ComboNumber && ComboNumber != 0)
                {
                    // Direction runs from the area centre to the target on the horizontal plane.
                    Vector3 dirKnockBack = target.SelfTransform.position - SelfTransform.position;
                    dirKnockBack.y = 0;
                    dirKnockBack.Normalize();

                    float fKnockBack = 0.0f;
                    // A string that fails to parse leaves 0, which the check below skips.
                    float.TryParse(knockBackDistance[ComboNumber - 1], out fKnockBack);
                    if (fKnockBack > 0f)
                    {
                        // getData is reused after the hit was already thrown. Temp_Object1 now
                        // carries the direction instead of the owner.
                        getData.Temp_Object1 = dirKnockBack;
                        getData.Temp_Float1 = fKnockBack;
                        getData.Temp_Float2 = 0.1f;
                        BaseObject.ThrowObject(target.Parent, eThrowEventType.E_THROW_EVENT_TYPE_SKILL_KNOCKBACK, getData);
                    }
                }

                // The pull is requested after any knockback.
                _PullTarget(target);
            }
            else
            {
                stGetCustomData getData = new stGetCustomData();
                getData.Temp_Object1 = Owner;
                getData.Temp_Object2 = Template;
                getData.Temp_Object3 = Skill_Instance;
                // The heal event carries no ApplyState.
                BaseObject.ThrowObject(target.Parent, eThrowEventType.E_THROW_EVENT_TYPE_SKILL_HEAL, getData);
            }

            // 쿨타임 감소
            int count = Template.GetInteger(eSkillTemplateProperty.COOLTIME_SKILL);
            // Any nonzero COOLTIME_SKILL sends a cooldown reduction to each live target, in either
            // mode.
            if (count != 0)
            {
                stGetCustomData getCustomData = new stGetCustomData();
                getCustomData.Temp_Object1 = Template;
                BaseObject.ThrowObject(target.Parent, eThrowEventType.E_THROW_EVENT_TYPE_DECREASE_SKILL_COOLTIME, getCustomData);
            }
        }
        // Clearing here means the next tick only sees characters not yet in m_listIgnoreCollision.
        m_listCollision.Clear();

        // DoT skills never time out here. Otherwise smoothDeltaTime accumulates: with a lifetime
        // of 2 and 0.5 s steps, the fourth processed tick ends the skill.
        if (!DotSkill)
        {
            m_fElapsedTime += Time.smoothDeltaTime;
            if (m_fElapsedTime >= m_fLifeTime)
            {
                m_bEnd = true;
                return eSkillUpdateResult.E_SKILL_UPDATE_RESULT_END;
            }
        }

        return eSkillUpdateResult.E_SKILL_UPDATE_RESULT_OK;
    }

    /// <summary>
    /// Unity calls this every physics step for each collider inside the trigger.
    /// </summary>
    void OnTriggerStay(Collider collider)
    {
        BaseObject targetObject = collider.gameObject.GetComponent<BaseObject>();
        // Only HA_OBJECT base objects count, and the character is taken from their custom data.
        if (targetObject != null && targetObject.GetObjectType() == eObjectType.E_OBJECT_TYPE_HA_OBJECT)
        {
            GameCharacter target = targetObject.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_CHARACTER_OBJECT, null, null, null) as GameCharacter;
            if (!CheckTargetGrade(target))
                return;

            // Passes true to _TargetCheck. The character is added to both lists at once, so later
            // steps inside the area are ignored.
            if (_TargetCheck(targetObject, true) && !m_listCollision.Contains(target) && !m_listIgnoreCollision.Contains(target))
            {
                m_listCollision.Add(target);
                m_listIgnoreCollision.Add(target);
            }
        }
    }
}
