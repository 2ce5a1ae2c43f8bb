/*
 * Applies skill stats from this skill to a single target object, plus hit effects when the skill
 * is forced. When ForceSkill is set, Init adds the stats and spawns the effects on Target straight
 * away. Otherwise UpdateSkill adds the stats on its first pass after the base update returns OK.
 * The template's PASSIVE_CONDITION, read in Init, chooses between SkillManager.AddSkillStat and
 * AddSubSkillStat. Target must be assigned before Init for the forced path; if it is still null
 * after that, Init falls back to Owner, which the non-forced path then uses.
 */
using UnityEngine;

public class SkillAloneBuff : SkillBase
{
    private BaseObject m_Target = null; // 버프 대상

    /// <summary>
    /// Read from PASSIVE_CONDITION in Init; 0 routes the stat to AddSkillStat and any other value
    /// routes it to AddSubSkillStat.
    /// </summary>
    private int npassiveType = 0; //1:SubSkill

    public SkillAloneBuff()
    {
    }

    public override eSkillType GetSkillType()
    { return eSkillType.E_SKILL_TYPE_ALONE_BUFF; }

    public BaseObject Target
    {
        set { m_Target = value; }
        get { return m_Target; }
    }

    /// <summary>
    /// Clears the target and passive type so the next Init starts from nothing and can fall back to
    /// Owner again.
    /// </summary>
    public override void DestroySkill()
    {
        base.DestroySkill();
        m_Target = null;
        npassiveType = 0;
    }

    public override void Init()
    {
        base.Init();

        npassiveType = Template.GetInteger(eSkillTemplateProperty.PASSIVE_CONDITION);

        // In forced mode the stat is applied here, at Init, and UpdateSkill skips it; the target
        // checks run before the Owner fallback below, so an unset target gets neither stat nor
        // effect on this path.
        if (ForceSkill)
        {
            if (m_Target == null || m_Target.Parent == null)
                return;

            if (Skill_Instance == null)
                return;

            BaseObject pDesc = null;

            BaseObject pObejct = m_Target.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_SWAP_SET) as BaseObject;
            // pDesc is the object that receives the stat and the effects, and here it resolves to
            // m_Target.
            if (pDesc == null)
                pDesc = m_Target;


            if (npassiveType == 0)
            {
                BaseManager<SkillManager>.Instance.AddSkillStat(pDesc, Owner, Skill_Instance, Template, ComboType, StatCooltime, ApplyState);
            }
            else
            {
                BaseManager<SkillManager>.Instance.AddSubSkillStat(pDesc, Owner, Skill_Instance, Template, ComboType, StatCooltime, ApplyState);
            }

            // The stat has already been applied, so a missing ClientDataSet skips only the visual
            // effects.
            if (Skill_Instance.ClientDataSet == null)
                return;

            var effectDataList = new System.Collections.Generic.List<stSkillEffectData?>();
            var eCSKD = GetHitEffectName();
            var effectData = Skill_Instance.ClientDataSet.Value.GetSkillEffectList(eCSKD, ref effectDataList);
            foreach (var stageEffectData in effectDataList)
            {
                if (!stageEffectData.HasValue)
                    continue;

                stSkillEffectData stEffectGenerateData;
                BaseManager<SkillManager>.Instance.FindBoneTrans(stageEffectData.Value, pDesc, out stEffectGenerateData);
                MakeEffect(stEffectGenerateData, pDesc);
            }
        }

        // Non-forced skills rely on this fallback, so UpdateSkill acts on Owner when no target was
        // given.
        if (m_Target == null)
            m_Target = Owner;
    }

    public override eSkillUpdateResult UpdateSkill()
    {
        eSkillUpdateResult result = base.UpdateSkill();

        if (result != eSkillUpdateResult.E_SKILL_UPDATE_RESULT_OK)
            return result;

        // Non-forced skills apply the stat here; once the base update returns OK, this method
        // always returns END, so the stat is added in a single pass.
        if (ForceSkill == false)
        {
            if (m_Target == null || m_Target.Parent == null)
                return eSkillUpdateResult.E_SKILL_UPDATE_RESULT_NOT_TARGET;

            BaseObject pDesc = null;

            BaseObject pObejct = m_Target.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_SWAP_SET) as BaseObject;
            if (pDesc == null)
                pDesc = m_Target;


            if (npassiveType == 0)
            {
                BaseManager<SkillManager>.Instance.AddSkillStat(pDesc, Owner, Skill_Instance, Template, ComboType, StatCooltime, ApplyState);
            }
            else
            {
                BaseManager<SkillManager>.Instance.AddSubSkillStat(pDesc, Owner, Skill_Instance, Template, ComboType, StatCooltime, ApplyState);
            }
        }

        return eSkillUpdateResult.E_SKILL_UPDATE_RESULT_END;
    }
}
