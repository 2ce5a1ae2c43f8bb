/*
 * On a successful normal attack against a target flagged as being in a damage-over-time state,
 * sets the skill owner's AddAttackDamage to a percentage of the hit's damage.
 */
using UnityEngine;

public class SkillStat_AddDamage_State_By_Attack : SkillStat
{
	public override void CheckCondition(stDamageInfo _damageInfo, GameCharacter targetCharacter = null)
	{
		if (_damageInfo.attackTypeCheck != eAttackType.NORMAL) {
			return;
		}

		if (_damageInfo.successCheck != eAttackSuccessCheck.SUCCESS) {
			return;
		}

		if (targetCharacter.Parent.GetCustomDataBool (eCustomDataType.E_CUSTOM_DATA_TYPE_IS_DOT_STATE) == false) {
			return;
		}

		// AddDamage 상태스탯
		float fPercent = m_calcData.GetValue(eGrowStatusType.SKILL_PER_PASSIVE_ADD_DAMAGE_NORMAL_ATTACK_BY_STATE);
		int nUpDamage = _damageInfo.nDamage;

		// The result is truncated toward zero; for example, 150 damage at 20 percent gives 30.
		nUpDamage = (int)(nUpDamage * (fPercent * 0.01f));
		if(RUN_SKILL_OWNER != null)
		{
			GameCharacter kCharacter = RUN_SKILL_OWNER as GameCharacter;
			if(kCharacter != null)
			{
				kCharacter.AddAttackDamage = nUpDamage;
			}
		}
	}
}
