/*
 * Holds a skill's current combo count and cooltime on top of BaseObject, with virtual hooks for
 * subclasses to override. Begin and End both reset CURRENT_COMBO to zero, so each run starts its
 * combo count fresh.
 */
using UnityEngine;

public class SkillCustomData : BaseObject{

	public SkillCustomData()
	{
	}

	public int CURRENT_COMBO{set;get;}
	public int COOLTIME{set;get;}

	public virtual void InitSkill()
	{

	}

	public virtual void Begin()
	{
		CURRENT_COMBO = 0;
	}

	public virtual void Hit(int nHit)
	{
	}

	public virtual void Combo()
	{
		// Combo stops quietly when no missile is made; otherwise it turns the missile to 180
		// degrees and hands it to Run as a start-combo skill, gated on the main character, with a
		// limit of 5.
		SkillMissile skillMissile = MakeMissile();
		if (skillMissile == null)
			return;
		skillMissile.Angle = 180f;

		Run(skillMissile, eSkillComboType.SKILL_START, eSkillRunConditionType.RUN_CONDITION_MAIN_CHARACTER, 5);
	}

	public virtual void End()
	{
		CURRENT_COMBO = 0;
	}

	protected void Run(SkillBase skillBase, eSkillComboType comboType, eSkillRunConditionType conditionType, int nMax)
	{
	}

	protected SkillMissile MakeMissile()
	{
		return null;
	}

	protected SkillArea MakeArea(int nAngle)
	{
		return null;
	}

	protected SkillAloneBuff MakeBuff()
	{
		return null;
	}
}
