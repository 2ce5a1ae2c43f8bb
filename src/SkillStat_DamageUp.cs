/*
 * On a skill attack, builds a fresh SkillStat lasting the skill's passive sustain time and copies
 * this stat's template, cooldown and grown data into it. The new stat is then handed to
 * SkillManager.OverLapCalcSkillStat for the target.
 */
using UnityEngine;

public class SkillStat_DamageUp : SkillStat
{
	private float m_fSustainTime = 0f;
	
	public SkillStat_DamageUp() : base()
	{
	}

	public override void CheckCondition(stDamageInfo _damageInfo, GameCharacter targetCharacter = null)
	{
		base.CheckCondition (_damageInfo, null);

		if (_damageInfo.attackTypeCheck != eAttackType.SKILL)
			return;

		// Skill instance data is needed for the sustain time; without it nothing is built.
		if (m_SkillInstance == null || m_SkillInstance.DataSet.HasValue == false)
			return;
		m_fSustainTime = m_SkillInstance.DataSet.Value.PASSIVE_SUSTAIN_TIME;

		SkillStat kDamageUpStat = new SkillStat ();
		kDamageUpStat.SetRestTime (m_fSustainTime);
		kDamageUpStat.Template = Template;
		kDamageUpStat.StatCooltime = StatCooltime;
		if (kDamageUpStat != null)
			kDamageUpStat.MakeGrowTemplateData (m_calcData);

		// Without a target, the built stat is discarded.
		if(targetCharacter != null)
			BaseManager<SkillManager>.Instance.OverLapCalcSkillStat (targetCharacter, kDamageUpStat);
	}
}
