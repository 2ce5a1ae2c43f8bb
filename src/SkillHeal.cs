/*
 * A heal skill that collects characters through trigger contact and processes them in batches on
 * each update. OnTriggerEnter adds each eligible character once to m_listCollision. UpdateSkill
 * then plays buff effects on each live target, sends it skill-hit and, if configured,
 * cooltime-decrease events, and moves it to m_listComplete so it is not collected again. After
 * five updates the skill ends, unless it is an unfinished dot skill, in which case the counter
 * resets and the dot restarts.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class SkillHeal : SkillBase
{
	int m_nUpdateCount;
	float m_fRadius;

	bool m_bCampSkill;

	List<BaseObject> m_listCollision = new List<BaseObject>();
	List<BaseObject> m_listComplete = new List<BaseObject>();

	public override eSkillType GetSkillType()
	{
		return eSkillType.E_SKILL_TYPE_HEAL;
	}

	public override void Init()
	{
		base.Init();
	}

	public override eSkillUpdateResult UpdateSkill()
	{
		eSkillUpdateResult eState = base.UpdateSkill();

		if (eState != eSkillUpdateResult.E_SKILL_UPDATE_RESULT_OK)
		{
			return eState;
		}
		
		// Counts updates only once the base update has returned OK; this count drives the
		// five-update limit below.
		m_nUpdateCount++;

      

        foreach (BaseObject col in m_listCollision)
		{
			if (col.ObjectState == eBaseObjectState.E_OBJECT_STATE_DIE)
			{
				continue;
			}

            if (Skill_Instance == null || Skill_Instance.ClientDataSet.HasValue == false)
            {
                continue;
            }

            List<stSkillEffectData?> listData = new List<stSkillEffectData?>();


            Skill_Instance.ClientDataSet.Value.GetSkillEffectList(eSkillClientDataProperty.EFFECT_BUFF, ref listData);

            foreach (stSkillEffectData? stData in listData)
            {
                if (stData.HasValue == false)
                {
                    continue;
                }

                stSkillEffectData stEffect;
                BaseManager<SkillManager>.Instance.FindBoneTrans(stData.Value, col, out stEffect);

                int nType = stEffect.nComboType;

                // A combo type of -1 means the effect plays for any combo; any other value must
                // match this skill's ComboType.
                if (nType != -1 && nType != (int)ComboType)
                {
                    continue;
                }

                MakeEffect(stEffect, col);
            }
		}

		foreach (GameCharacter target in m_listCollision)
		{
			if (target.ObjectState == eBaseObjectState.E_OBJECT_STATE_DIE)
			{
				continue;
			}

			// The same stGetInfo is reused for the cooltime event, with only Temp_Object1 switched
			// to the template.
			TargetEndSkill(target);

			stGetCustomData stGetInfo;
			stGetInfo = new stGetCustomData();
			stGetInfo.Temp_Object1 = Owner;
			stGetInfo.Temp_Object2 = Template;
			stGetInfo.Temp_Object3 = Skill_Instance;
			stGetInfo.Temp_Int1 = ApplyState;
			BaseObject.ThrowObject(target.Parent, eThrowEventType.E_THROW_EVENT_TYPE_SKILL_HIT, stGetInfo);

			int nCoolTimeSkill = Template.GetInteger(eSkillTemplateProperty.COOLTIME_SKILL);
			if (nCoolTimeSkill != 0)
			{
				stGetInfo.Temp_Object1 = Template;
				BaseObject.ThrowObject(target.Parent, eThrowEventType.E_THROW_EVENT_TYPE_DECREASE_SKILL_COOLTIME, stGetInfo);
			}

			// Targets in m_listComplete are refused by OnTriggerEnter, so each target is healed at
			// most once per cycle.
			m_listComplete.Add(target);
		}
		// The pending list is emptied after every update, so each target is processed only on the
		// update after it enters.
		m_listCollision.Clear();

		// Updates 1 to 4 return OK; the fifth update falls through to the end or dot handling.
		if (m_nUpdateCount < 5)
		{
			return eSkillUpdateResult.E_SKILL_UPDATE_RESULT_OK;
		}

		if (DotSkill && !DotSkillEnd)
		{
			// 도트 스킬은 다시 동작하게끔..
			m_nUpdateCount = 0;

			// With Duplicate at 0, clearing the completed list lets the same targets be healed
			// again next cycle. With any other value they stay excluded.
			if (Duplicate == 0)
			{
				m_listComplete.Clear();
			}

			StartDot();

			return eSkillUpdateResult.E_SKILL_UPDATE_RESULT_DOT_WAIT;
		}

		return eSkillUpdateResult.E_SKILL_UPDATE_RESULT_END;
	}

	void OnTriggerEnter(Collider collider)
	{
        BaseObject baseObject = collider.gameObject.GetComponent<BaseObject>();

		if (baseObject != null && baseObject.GetObjectType() == eObjectType.E_OBJECT_TYPE_HA_OBJECT)
		{
			// 지형 힐링인 경우 GetCustomData가 자신을 반환하기 때문에 Cast 에러가 난다.
			BaseObject target = baseObject.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_CHARACTER_OBJECT, null, null, null) as BaseObject;

			if (_TargetCheck(baseObject, false))
			{
				// Checks both lists so a target already pending, or already healed this cycle, is
				// not added twice.
				if (m_listCollision.Contains(target) == false && m_listComplete.Contains(target) == false)
				{
					m_listCollision.Add(target);
				}
			}
		}
	}
}
