/*
 * Runs a barrier skill that takes its team from the owner's parent, reads its life time from the
 * skill's grow ability data, spawns area effects on its own transform, and ends once added frame
 * time reaches that life time. Init sets m_fLifeTime, which UpdateSkill then checks each frame.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 배리어의 라이프타임도 체크하도록.
/// </summary>
public class SkillBarrier : SkillBase
{
    private float lifeTimeElapsedTime;
    /// <summary>
    /// Seconds the barrier lasts; it keeps its previous value when Init returns early because
    /// Skill_Instance is null.
    /// </summary>
    private float m_fLifeTime;

    public SkillBarrier() { }

    public override eSkillType GetSkillType()
    {
        return eSkillType.E_SKILL_TYPE_BARRIER;
    }

    #region ISkillBarrier
    public eHavanaTeamType TeamType { get; set; }
    #endregion


    public override void DestroySkill()
    {
        base.DestroySkill();
        lifeTimeElapsedTime = 0.0f;
    }

    /// <summary>
    /// 개체 상태에 관계 없이 호출된다.
    /// 부모의 팀 정보를 여기서 얻는다.
    /// </summary>
    public override void Init()
    {
        base.Init();

        // This runs before the Skill_Instance check, so the team is set even without an instance.
        TeamType = (eHavanaTeamType)m_Owner.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TEAM);

        // life time
        this.lifeTimeElapsedTime = 0.0f;

        if (Skill_Instance == null)
            return;

        GrowTemplateData ability = BaseManager<SkillManager>.Instance.GetInstanceSkillAbility(Skill_Instance, Template, Skill_Instance.SkillLevel);
        m_fLifeTime = ability.GetValue(eGrowStatusType.SKILL_ACTIVE_SUMMON_OBJECT);

        // A zero life time is only logged; Init goes on.
        if (m_fLifeTime == 0)
            printWarning(string.Format("SkillLifeTime is 0. SkillID={0}", Skill_Instance.SkillDataIndex));

        // spawn effect
        if (Skill_Instance.ClientDataSet.HasValue == false)
            return;

        List<stSkillEffectData?> effectList = new List<stSkillEffectData?>();
        Skill_Instance.ClientDataSet.Value.GetSkillEffectList(eSkillClientDataProperty.EFFECT_AREA, ref effectList);
        foreach (stSkillEffectData? effect in effectList)
        {
            if (effect.HasValue == false)
                continue;

            stSkillEffectData effectData;
            // The bone found here is replaced below with SelfTransform, so every spawned effect
            // sits on the barrier itself.
            BaseManager<SkillManager>.Instance.FindBoneTrans(effect.Value, null, out effectData);

            // 콤보형태에 따라 스킬 이펙트를 생성.
            int nComboType = effectData.nComboType;
            // Example: an effect with combo type 2 is skipped when ComboType is 1.
            if (nComboType != -1 && nComboType != (int)ComboType)   // 콤보형태가 지정이 안되어있으면 무조건 생성
                continue;

            // 이펙트 본을 설정합니다.
            effectData.BoneTransform = SelfTransform;

            // 지정한 본위에 이펙트를 생성합니다.
            MakeEffect(effectData, (BaseObject)null);
        }
    }


    

    /// <summary>
    /// 지정한 시간이 되면 오브젝트를 릴리즈한다.
    /// </summary>
    public override eSkillUpdateResult UpdateSkill()
    {
        eSkillUpdateResult sur = base.UpdateSkill();
        if (sur != eSkillUpdateResult.E_SKILL_UPDATE_RESULT_OK)
            return sur;

        // Time is added only after the base returns OK, so frames with any other base result don't
        // count toward the life time.
        m_fElapsedTime += Time.smoothDeltaTime;
        if (m_fElapsedTime >= m_fLifeTime)
            return eSkillUpdateResult.E_SKILL_UPDATE_RESULT_END;

        return eSkillUpdateResult.E_SKILL_UPDATE_RESULT_OK;
    }

    
}
