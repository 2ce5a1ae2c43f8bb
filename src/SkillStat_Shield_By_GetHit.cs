/*
 * When this stat's owner is hit, rolls the shield percentage and, if the roll passes, builds a
 * shield SkillStat from the skill instance that lasts a fixed 10 seconds and adds it to this
 * stat's OWNER. If client data exists, every hit effect listed there is then attached to the
 * shield as a buff effect.
 */
using UnityEngine;

public class SkillStat_Shield_By_GetHit : SkillStat
{
	private float m_fSustainTime = 0f;
	
	public SkillStat_Shield_By_GetHit() : base()
	{
	}
	
	public override void CheckCondition(stDamageInfo _damageInfo, GameCharacter targetCharacter = null)
	{
		base.CheckCondition (_damageInfo, null);
		
		if (m_SkillInstance == null || Template == null || m_SkillInstance.DataSet.HasValue == false) {
			return;
		}

		// Without a run owner, no roll is made.
		if (RUN_SKILL_OWNER == null) {
			return;
		}

		float fValue = m_calcData.GetValue(eGrowStatusType.SKILL_MAXHP_PER_SHIELD_PROPERTY);
		// A value of 40 passes about 40 percent of hits; a value of 0 never passes.
		if (Random.Range (0.0f, 100.0f) >= fValue) {
			return;
		}
		m_fSustainTime = m_SkillInstance.DataSet.Value.PASSIVE_SUSTAIN_TIME;
		
		SkillStat kShieldStat = new SkillStat ();
		kShieldStat.InitCreatedSkillStat (m_SkillInstance, eSkillComboType.SKILL_START);

		kShieldStat.SetRestTime (10f);			// 실드는 10초 들어가도록
		kShieldStat.SetIntervalTime (fInterval);
		kShieldStat.Template = Template;
		// With a null OWNER the shield is still built, but it is never added to a character.
		if(OWNER != null)
			kShieldStat.RUN_SKILL_OWNER = OWNER;
		kShieldStat.StatCooltime = StatCooltime;
		kShieldStat.Skill_Stat_Type = eSkillStatType.E_SKILL_STAT_TYPE_SHIELD;			// 쉴드 타입이라는 뭐이

		kShieldStat.MakeGrowTemplateData (m_calcData);
		if(OWNER != null)
			BaseManager<SkillManager>.Instance.AddSkillStat (OWNER, kShieldStat);

		// 2013.12.19 클라이언트 이펙트를 추가한다.
		if (m_SkillInstance.ClientDataSet.HasValue)
		{
			stSkillEffectData? kEffectData = null;
			
			System.Collections.Generic.List<stSkillEffectData?> listSkillEffectData = null;
			// GetSkillEffectList fills the list by ref and reports whether hit effects exist; each
			// nullable entry is added as a buff effect in list order.
			if (m_SkillInstance.ClientDataSet.Value.GetSkillEffectList(eSkillClientDataProperty.EFFECT_HIT, ref listSkillEffectData))
			{
				for (int i = 0; i < listSkillEffectData.Count; i++)
				{
					kEffectData = listSkillEffectData[i]; 
					kShieldStat.AddBuffEffect(kEffectData);
				}
			}
		}
	}
}
