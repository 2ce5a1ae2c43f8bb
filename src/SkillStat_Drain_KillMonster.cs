/*
 * On a kill, sends an attack-drain event worth a percentage of the owner's maximum HP, with no
 * random roll and no attack-type filter.
 */
using UnityEngine;

public class SkillStat_Drain_KillMonster : SkillStat {

	public SkillStat_Drain_KillMonster()
		: base ()
	{
	}

	public override void CheckCondition (stDamageInfo _damageInfo, GameCharacter targetCharacter = null)
	{
		if (_damageInfo.bDie == false)
			return;

		float fPercent = m_calcData.GetValue(eGrowStatusType.SKILL_PER_PASSIVE_DRAIN_BY_MONSTER_KILL_ONLYOWNER);
		float fValue = RUN_SKILL_OWNER.Parent.GetCustomDataInt(eCustomDataType.E_CUSTOM_DATA_TYPE_MAX_HP, new stGetCustomData());
		// For example, 1000 max HP at 5 percent gives 1000 * 0.05 = 50, which is sent in
		// Temp_Float1.
		fPercent = fValue * (fPercent * 0.01f);
		
		stGetCustomData kCustomData = new stGetCustomData ();
		kCustomData.Temp_Float1 = fPercent;

		BaseObject.ThrowObject(RUN_SKILL_OWNER.Parent
		                       , eThrowEventType.E_THROW_EVENT_TYPE_ATTACK_DRAIN
                               , kCustomData);
	}
}
