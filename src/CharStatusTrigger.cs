/*
 * Pauses or resumes every BaseAI found on the direct children of the AIManager's transform, once
 * per play. UpdateTrigger first requires the base result to be OK. It then applies the chosen
 * status, marks the event complete and spends one play through PlayDataDecrease.
 */
using UnityEngine;

public class CharStatusTrigger : HavanaTrigger
{
	[SerializeField]
	public eCharStatusTriggerType m_StatusType;

	public override eHavanaTriggerType GetTriggerType()
	{
		return eHavanaTriggerType.E_HAVANA_TRIGGER_TYPE_CHARACTER_STATUS;
	}

	public override eHavanaTriggerMode GetTriggerMode()
	{
		return eHavanaTriggerMode.E_HAVANA_TRIGGER_MODE_NONE;
	}

	public override void InitTrigger()
	{
	}

	public override eHavanaTriggerUpdateResult UpdateTrigger()
	{
		eHavanaTriggerUpdateResult eHavanaTriggerUpdateResult = base.UpdateTrigger();
		if (eHavanaTriggerUpdateResult != eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_OK)
		{
			return eHavanaTriggerUpdateResult;
		}
		// After a run, the trigger returns END once m_PlayCount reaches zero and WAIT otherwise.
		if (EventComplete)
		{
			if (m_PlayCount == 0)
			{
				return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_END;
			}
			return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_WAIT;
		}
		switch (m_StatusType)
		{
		case eCharStatusTriggerType.CHAR_STATUS_TRIGGER_AI_PAUSE:
		{
			// Only direct children of the AIManager transform are visited. Children without a
			// BaseAI component are skipped.
			for (int j = 0; j < BaseManager<AIManager>.Instance.SelfTransform.childCount; j++)
			{
				Transform child = BaseManager<AIManager>.Instance.SelfTransform.GetChild(j);
				if (!(child == null))
				{
					BaseAI ai = child.GetComponent<BaseAI>();
					if (!(ai == null))
					{
						ai.Pause = true;
					}
				}
			}
			break;
		}
		case eCharStatusTriggerType.CHAR_STATUS_TRIGGER_AI_RESUME:
		{
			for (int i = 0; i < BaseManager<AIManager>.Instance.SelfTransform.childCount; i++)
			{
				Transform child = BaseManager<AIManager>.Instance.SelfTransform.GetChild(i);
				if (!(child == null))
				{
					BaseAI ai = child.GetComponent<BaseAI>();
					if (!(ai == null))
					{
						ai.Pause = false;
					}
				}
			}
			break;
		}
		// These two status types change nothing, but they still complete the event and use up a
		// play.
		case eCharStatusTriggerType.CHAR_STATUS_TRIGGER_PAUSE:
			break;
		case eCharStatusTriggerType.CHAR_STATUS_TRIGGER_RESUME:
			break;
		}
		EventComplete = true;
		RunCallTime = true;
		PlayDataDecrease();
		return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_OK;
	}
}
