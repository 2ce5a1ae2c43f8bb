/*
 * Applies up to two one-shot switches: a time control that toggles stage time counting and skill
 * cooldowns, and an AI control that sends a control mode to the main character. A switch that is
 * disabled counts as done. UpdateTrigger returns WAIT until both switches report done, returns OK
 * on the update that completes them, and returns END after that.
 */
using UnityEngine;

public class ControlTrigger : HavanaTrigger
{
	[SerializeField]
	public bool m_bAIControlPlay;
	[SerializeField]
	public bool m_bTimeControlPlay;
	[SerializeField]
	public eTimeControlType m_TimeControlType;
	private bool m_bTimeControlEnd;
	private bool m_bAIControlEnd;
	[SerializeField]
	public eAIControlModeType m_ControlType = eAIControlModeType.E_AI_CONTROL_ALL_DISABLE;

	public override void InitTrigger()
	{
		base.InitTrigger();
		m_bTimeControlEnd = false;
		m_bAIControlEnd = false;
	}

	public override eHavanaTriggerUpdateResult UpdateTrigger()
	{
		eHavanaTriggerUpdateResult eHavanaTriggerUpdateResult = base.UpdateTrigger();
		if (eHavanaTriggerUpdateResult != eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_OK)
		{
			return eHavanaTriggerUpdateResult;
		}
		if (EventComplete)
		{
			return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_END;
		}
		// A switch that reports done is not run again, so only a failed AI control is retried on
		// later updates.
		if (m_bTimeControlPlay && !m_bTimeControlEnd)
		{
			m_bTimeControlEnd = _SetTimeControl();
		}
		else
		{
			m_bTimeControlEnd = true;
		}
		if (m_bAIControlPlay && !m_bAIControlEnd)
		{
			m_bAIControlEnd = _SetAIControl();
		}
		else
		{
			m_bAIControlEnd = true;
		}
		if (!m_bAIControlEnd || !m_bTimeControlEnd)
		{
			return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_WAIT;
		}
		EventComplete = true;
		return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_OK;
	}

	private bool _SetAIControl()
	{
		HaObject mainCharacter = BaseManager<CharacterManager>.Instance.MainCharacter;
		// Returning false while there is no main character makes UpdateTrigger return WAIT and
		// retry.
		if (mainCharacter == null)
		{
			return false;
		}
		stGetCustomData stGetCustomData = new stGetCustomData();
		stGetCustomData.Temp_Object1 = m_ControlType;
		BaseObject.ThrowObject(mainCharacter, eThrowEventType.E_THROW_EVENT_TYPE_CONTROL_MODE, stGetCustomData);
		// Both the skill-disable mode and the all-disable mode also cancel any selected skills.
		if (m_ControlType == eAIControlModeType.E_AI_CONTROL_SKILL_DISABLE || m_ControlType == eAIControlModeType.E_AI_CONTROL_ALL_DISABLE)
		{
			BaseManager<SkillManager>.Instance.AllCancelSelectedSkill();
		}
		return true;
	}

	private bool _SetTimeControl()
	{
		// An unlisted control type changes nothing but is still reported as done, because the
		// method always returns true.
		switch (m_TimeControlType)
		{
		case eTimeControlType.E_TIME_CONTROL_ALL_TIME_START:
			BaseManager<UserManager>.Instance.PlayStageInfo.m_bCountTime = true;
			BaseManager<SkillManager>.Instance.m_bSkillCoolTimeUseMode = true;
			break;
		case eTimeControlType.E_TIME_CONTROL_ALL_TIME_STOP:
			BaseManager<UserManager>.Instance.PlayStageInfo.m_bCountTime = false;
			BaseManager<SkillManager>.Instance.m_bSkillCoolTimeUseMode = false;
			break;
		case eTimeControlType.E_TIME_CONTROL_PLAY_TIME_START:
			BaseManager<UserManager>.Instance.PlayStageInfo.m_bCountTime = true;
			break;
		case eTimeControlType.E_TIME_CONTROL_PLAY_TIME_STOP:
			BaseManager<UserManager>.Instance.PlayStageInfo.m_bCountTime = false;
			break;
		case eTimeControlType.E_TIME_CONTROL_SKILL_COOL_TIME_START:
			BaseManager<SkillManager>.Instance.m_bSkillCoolTimeUseMode = true;
			break;
		case eTimeControlType.E_TIME_CONTROL_SKILL_COOL_TIME_STOP:
			BaseManager<SkillManager>.Instance.m_bSkillCoolTimeUseMode = false;
			break;
		}
		return true;
	}
}
