/*
 * For any attack other than a skill, rolls against the passive cooldown percentage and, if the
 * roll passes, throws a cooldown-decrease event to the owner's parent.
 */
using UnityEngine;

public class SkillStat_CoolTime_By_Passive : SkillStat
{
	public SkillStat_CoolTime_By_Passive() : base()
	{
	}

	public override void CheckCondition(stDamageInfo _damageInfo, GameCharacter targetCharacter = null)
	{
		base.CheckCondition(_damageInfo, null);
		if (_damageInfo.attackTypeCheck == eAttackType.SKILL) {
			return;
		}

		float fPercent = m_calcData.GetValue (eGrowStatusType.SKILL_PASSIVE_ATTACK_COOLTIME);
		if (Random.Range (0.0f, 100.0f) < fPercent) {
			stGetCustomData kCustomData = new stGetCustomData ();
			// This stat's Template is sent along with the event in Temp_Object1.
			kCustomData.Temp_Object1 = Template;
			BaseObject.ThrowObject(RUN_SKILL_OWNER.Parent
			                       , eThrowEventType.E_THROW_EVENT_TYPE_DECREASE_SKILL_COOLTIME
			                       , kCustomData);
		}
	}
}
