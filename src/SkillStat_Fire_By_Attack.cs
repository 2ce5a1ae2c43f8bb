/*
 * On a normal attack, rolls the fire percentage and, if the roll passes, creates a debuff
 * SkillStat from the same skill instance. The new stat lasts the passive sustain time, ticks at
 * this stat's fInterval, has the target as OWNER and the attacker as RUN_SKILL_OWNER, and is added
 * through SkillManager.
 */
using UnityEngine;

public class SkillStat_Fire_By_Attack : SkillStat
{
	private float m_fSustainTime = 0f;

	public SkillStat_Fire_By_Attack() : base()
	{

	}

	public override void CheckCondition(stDamageInfo _damageInfo, GameCharacter targetCharacter = null)
	{
		base.CheckCondition (_damageInfo, null);

		if (_damageInfo.attackTypeCheck != eAttackType.NORMAL) {
			return;
		}
		
		// All three are required, because the new stat copies Template and reads its sustain time
		// from DataSet.
		if (m_SkillInstance == null || Template == null || m_SkillInstance.DataSet.HasValue == false) {
			return;
		}
		
		float fValue = m_calcData.GetValue(eGrowStatusType.SKILL_PER_PASSIVE_ATTACK_FIRE);
		// The roll lies in 0 to 100, so a value of 30 lets about 30 percent of normal hits
		// through.
		if (Random.Range (0.0f, 100.0f) >= fValue) {
			return;
		}
		m_fSustainTime = m_SkillInstance.DataSet.Value.PASSIVE_SUSTAIN_TIME;
		
		SkillStat kFireStat = new SkillStat ();
		kFireStat.InitCreatedSkillStat (m_SkillInstance, eSkillComboType.SKILL_START);
		kFireStat.SetRestTime (m_fSustainTime);
		kFireStat.SetIntervalTime (fInterval);
		kFireStat.Template = Template;
		kFireStat.RUN_SKILL_OWNER = RUN_SKILL_OWNER;
		kFireStat.StatCooltime = StatCooltime;
		
		// f_ 패시브 디버프 스킬 스탯 대상을 찾음.
		kFireStat.OWNER = targetCharacter;
		kFireStat.Skill_Stat_Type = eSkillStatType.E_SKILL_STAT_TYPE_DEBUFF;
		if (kFireStat != null)
			kFireStat.MakeGrowTemplateData (m_calcData);
		// A null target gets no debuff, although the stat has already been built.
		if (targetCharacter != null)
			BaseManager<SkillManager>.Instance.AddSkillStat (targetCharacter, kFireStat);
	}
}
