/*
 * On a kill, rolls against a percentage from the grown stat data and, if the roll passes, throws a
 * kill cooldown-decrease event to the skill owner's parent.
 */
using UnityEngine;

public class SkillStat_CoolTime : SkillStat
{
	public SkillStat_CoolTime() : base()
	{
	}

	public override void CheckCondition(stDamageInfo _damageInfo, GameCharacter targetCharacter = null)
	{
		base.CheckCondition(_damageInfo, null);
		if (_damageInfo.bDie == false)
			return;

		float fValue = m_calcData.GetValue (eGrowStatusType.ITEM_OPTION_PER_COOLTIME_BYKILL);
		// The roll lies in 0 to 100, so a value of 25 passes about one roll in four, and a value
		// of 0 never passes.
		if (Random.Range (0.0f, 100.0f) >= fValue) {
			return;
		}

		BaseObject.ThrowObject(RUN_SKILL_OWNER.Parent
		                       , eThrowEventType.E_THROW_EVENT_TYPE_DECREASE_SKILL_COOLTIME_BY_KILL
		                       , new stGetCustomData ());
	}
}
