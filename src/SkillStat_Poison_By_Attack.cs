/*
 * After a normal hit, applies a poison debuff to the target with the probability given by the
 * passive poison percentage. It builds a SkillStat from the owning skill instance with the skill's
 * passive sustain time and this stat's interval, copies the template, run owner and cooldown, and
 * passes it to SkillManager.AddSkillStat for the target.
 */
using UnityEngine;

public class SkillStat_Poison_By_Attack : SkillStat
{
	private float m_fSustainTime = 0f;

	public SkillStat_Poison_By_Attack() : base()
	{
	}

	public override void CheckCondition(stDamageInfo _damageInfo, GameCharacter targetCharacter = null)
	{
		base.CheckCondition (_damageInfo, null);
		if (_damageInfo.attackTypeCheck != eAttackType.NORMAL) {
			return;
		}

		// Without the skill instance, template or data set nothing is rolled.
		if (m_SkillInstance == null || Template == null || m_SkillInstance.DataSet.HasValue == false) {
			return;
		}

		float fValue = m_calcData.GetValue(eGrowStatusType.SKILL_PER_PASSIVE_ATTACK_POISON);
		// For example, with a value of 15, rolls from 15 up to 100 end here.
		if (Random.Range (0.0f, 100.0f) >= fValue) {
			return;
		}
		m_fSustainTime = m_SkillInstance.DataSet.Value.PASSIVE_SUSTAIN_TIME;

		SkillStat kPoisonStat = new SkillStat ();
		kPoisonStat.InitCreatedSkillStat (m_SkillInstance, eSkillComboType.SKILL_START);
		kPoisonStat.SetRestTime (m_fSustainTime);
		kPoisonStat.SetIntervalTime (fInterval);
		kPoisonStat.Template = Template;
		kPoisonStat.RUN_SKILL_OWNER = RUN_SKILL_OWNER;
		kPoisonStat.StatCooltime = StatCooltime;
		
		// f_ 패시브 디버프 스킬 스탯 대상을 찾음.
		kPoisonStat.OWNER = targetCharacter;
		kPoisonStat.Skill_Stat_Type = eSkillStatType.E_SKILL_STAT_TYPE_DEBUFF;
		if (kPoisonStat != null)
			kPoisonStat.MakeGrowTemplateData (m_calcData);
		// The debuff is added only when a target was passed in.
		if (targetCharacter != null)
			BaseManager<SkillManager>.Instance.AddSkillStat (targetCharacter, kPoisonStat);
	}

	/// <summary>
	/// Adds nothing to the base ApplySkillOption.
	/// </summary>
	public override void ApplySkillOption ()
	{
		base.ApplySkillOption ();
	}
}
