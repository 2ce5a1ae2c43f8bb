/*
 * Returns a share of dealt damage to the skill owner. It runs only when the template's passive
 * condition is attack or attack-and-skill, rolls a probability, and then throws an attack-drain
 * event whose float is the damage times the summed drain percentages.
 */
using UnityEngine;

 public class SkillStat_Drain : SkillStat
{
	private int nPassiveCondition = 0;

	public SkillStat_Drain() : base()
	{
	}

	public override void CheckCondition(stDamageInfo _damageInfo, GameCharacter targetCharacter = null)
	{
		base.CheckCondition(_damageInfo);

		nPassiveCondition = Template.GetInteger (eSkillTemplateProperty.PASSIVE_CONDITION);
		if (nPassiveCondition != (int)ePassiveApplyType.E_SKILL_STAT_APPLY_TYPE_PASSIVE_USE_BY_ATTACK
		    && nPassiveCondition != (int)ePassiveApplyType.E_SKILL_STAT_APPLY_TYPE_PASSIVE_USE_BY_ATTACK_SKILL) {
			return;
		}

		// Under the attack-only condition, skill hits stop here; under the attack-and-skill
		// condition, every hit type continues.
		if (nPassiveCondition == (int)ePassiveApplyType.E_SKILL_STAT_APPLY_TYPE_PASSIVE_USE_BY_ATTACK) {
			if(_damageInfo.attackTypeCheck == eAttackType.SKILL)
				return;
		}

		float fProbability = m_calcData.GetValue (eGrowStatusType.ITEM_OPTION_PER_ATTACK_DRAIN_PROPERTY);
		// A zero probability ends early, without a random roll.
		if (fProbability == 0.0f) {
			return;
		}

		if (Random.Range (0.0f, 100.0f) >= fProbability) {
			return;
		}

		float fValue = m_calcData.GetValue (eGrowStatusType.ITEM_OPTION_PER_ATTACK_DRAIN);
		fValue += m_calcData.GetValue (eGrowStatusType.SKILL_PER_PASSIVE_ATTACK_DRAIN);
		float fCalcValue = (float)_damageInfo.nDamage;
		// The two percentages are added first; 200 damage with 5 and 3 percent gives 200 * 8 *
		// 0.01 = 16.
		fValue = fCalcValue * fValue * 0.01f;

		stGetCustomData kCustomData = new stGetCustomData ();
		kCustomData.Temp_Float1 = fValue;

		BaseObject.ThrowObject(RUN_SKILL_OWNER.Parent
		                       , eThrowEventType.E_THROW_EVENT_TYPE_ATTACK_DRAIN
		                       , kCustomData);
	}
}
