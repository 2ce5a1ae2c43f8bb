/*
 * Hits each character that enters the skill's trigger once, then ends after five updates or
 * restarts as a DoT cycle. OnTriggerEnter queues new characters that have not yet been hit. Each
 * UpdateSkill first plays hit effects for the queue as collected. It then runs _CalcTarget, stops
 * the owner's animation if anyone remains, and sends hit, knockback and pull events. Each handled
 * character is recorded in m_listComplete.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkillNormal : SkillBase
{
    /// <summary>
    /// Counts updates since the skill started or since the last DoT restart; the fifth decides
    /// between ending and a new DoT cycle.
    /// </summary>
    int m_nUpdateCount = 0;

    List<GameCharacter> m_listCollision = new List<GameCharacter>();
    /// <summary>
    /// Already-hit characters, which OnTriggerEnter refuses to queue again; a DoT restart clears it
    /// only when Duplicate is 0.
    /// </summary>
    List<GameCharacter> m_listComplete = new List<GameCharacter>();

    public SkillNormal() : base()
    {
    }

    public override eSkillType GetSkillType()
    {
        return eSkillType.E_SKILL_TYPE_NORMAL;
    }

    public override void DestroySkill()
    {
        base.DestroySkill();

        m_nUpdateCount = 0;
        m_listCollision.Clear();
        m_listComplete.Clear();
    }
    
    public override eSkillUpdateResult UpdateSkill()
    {
        eSkillUpdateResult eres = base.UpdateSkill();
        if (eres != eSkillUpdateResult.E_SKILL_UPDATE_RESULT_OK)
            return eres;

        {
            m_nUpdateCount++;

            GameCharacter target = null;
            // This effect pass walks the queue before _CalcTarget filters it, skipping null and
            // dead entries.
            for (int i = 0; i < m_listCollision.Count; ++i)
            {
                target = m_listCollision[i];
                
                if (target == null)
                    continue;

                if (target.ObjectState == eBaseObjectState.E_OBJECT_STATE_DIE)
                    continue;

                CharacterStateDotEffect(target);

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

                _RandomHitEffect(target);
            }
        }

        ////////////////////////////////////////////
        // 스킬 히트
        _CalcTarget(m_listCollision);

        // The owner's animation stops only when at least one character survives _CalcTarget.
        if (m_listCollision != null && m_listCollision.Count > 0)
            _SetOwnerAniStop();

        for (int i = 0; i < m_listCollision.Count; ++i)
        {
            GameCharacter target = m_listCollision[i];
            if (target.ObjectState == eBaseObjectState.E_OBJECT_STATE_DIE)
                continue;

            // The return of TargetEndSkill is ignored here; the hit is sent regardless.
            TargetEndSkill(target);

            stGetCustomData getData = new stGetCustomData();
            getData.Temp_Object1 = Owner;
            getData.Temp_Object2 = Template;
            getData.Temp_Object3 = Skill_Instance;
            getData.Temp_Int1 = ApplyState;
            BaseObject.ThrowObject(target.Parent, eThrowEventType.E_THROW_EVENT_TYPE_SKILL_HIT, getData);

            List<string> knockBackDistance = Template.GetListString(eSkillTemplateProperty.KNOCK_BACK_DISTANCE);
            // Same per-combo rule: entry ComboNumber - 1 is used, and ComboNumber 0 or a short
            // list means no knockback.
            if (knockBackDistance.Count >= ComboNumber && ComboNumber != 0)
            {
                // The push runs from the skill centre to the target, flattened and normalized.
                Vector3 dirKnockBack = target.SelfTransform.position - SelfTransform.position;
                dirKnockBack.y = 0;
                dirKnockBack.Normalize();

                float fKnockBack = 0.0f;
                float.TryParse(knockBackDistance[ComboNumber - 1], out fKnockBack);
                if(fKnockBack > 0f)
                {
                    getData.Temp_Object1 = dirKnockBack;
                    getData.Temp_Float1 = fKnockBack;
                    getData.Temp_Float2 = 0.1f;
                    BaseObject.ThrowObject(target.Parent, eThrowEventType.E_THROW_EVENT_TYPE_SKILL_KNOCKBACK, getData);
                }
            }

            _PullTarget(target);

            // Recording the target keeps a later OnTriggerEnter from hitting it again.
            m_listComplete.Add(target);
        }

        m_listCollision.Clear();

        // Updates one to four return OK after handling hits; hits still land on every update, and
        // only the fifth reaches the checks below.
        if (m_nUpdateCount < 5)
            return eSkillUpdateResult.E_SKILL_UPDATE_RESULT_OK;

        ////////////////////////////////////////////

        if (DotSkill && !DotSkillEnd)
        {
            // Resetting the count gives the next DoT cycle another five updates.
            m_nUpdateCount = 0;

            // With Duplicate 0, the same characters can be hit again next cycle; otherwise they
            // stay excluded.
            if (Duplicate == 0)
                m_listComplete.Clear();

            _InitDestCount();
            StartDot();

            return eSkillUpdateResult.E_SKILL_UPDATE_RESULT_DOT_WAIT;
        }

        return eSkillUpdateResult.E_SKILL_UPDATE_RESULT_END;
    }

    // enter 충돌처리는 또 안한다.
    void OnTriggerEnter(Collider collider)
    {
        // Only HA_OBJECT base objects are considered, and the character is read from their custom
        // data.
        BaseObject targetObject = collider.gameObject.GetComponent<BaseObject>();
        if (targetObject != null && targetObject.GetObjectType() == eObjectType.E_OBJECT_TYPE_HA_OBJECT)
        {
            GameCharacter target = targetObject.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_CHARACTER_OBJECT, null, null, null) as GameCharacter;
            if (!CheckTargetGrade(target))
                return;

            // Passes false to _TargetCheck; skips characters already queued or already hit.
            if (_TargetCheck(targetObject, false) && !m_listCollision.Contains(target) && !m_listComplete.Contains(target))
                m_listCollision.Add(target);
        }
    }
}
