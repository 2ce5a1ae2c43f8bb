/*
 * Runs a manager-type trigger in two phases: the first OK update marks the event complete,
 * requests the call timer and decrements play data, and later updates decide whether to finish. In
 * complete mode the trigger keeps returning WAIT while its list holds any entry with trigger data.
 * Once none do, it checks the main character's bubble-per-wave-clear rank option, clears summon
 * skills and returns END.
 */
using UnityEngine;
using System.Collections.Generic;

public class ManagerTrigger : HavanaTrigger
{
	[SerializeField]
	public eManagerEventTriggerType m_ManagerEventType;
	[SerializeField]
	public eHavanaSpawnGroupTriggerProperty SpawnProperty;
	[SerializeField]
	public List<ManagerEventData> m_listHavanaTrigger = new List<ManagerEventData>();

	[System.Serializable]
	public class ManagerEventData
	{
		public HavanaTrigger m_TriggerData = null;
	}

	public override eHavanaTriggerType GetTriggerType()
	{
		return eHavanaTriggerType.E_HAVANA_TRIGGER_TYPE_MANAGER;
	}

	public override void InitTrigger()
	{
		base.InitTrigger ();

		EventComplete = false;

		DestroyTrigger();
	}

	public override eHavanaTriggerUpdateResult UpdateTrigger()
	{
		// Any non-OK result from the base update is passed straight through, so neither phase
		// below runs unless the base reports OK.
		eHavanaTriggerUpdateResult ret = base.UpdateTrigger();
		
		if( ret != eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_OK )
		{
			return ret;
		}

		if( EventComplete )
		{
			bool bCheckHavanaRankOption = true;
			// Only the complete type gates on the list; any other type ends on the second update.
			switch( m_ManagerEventType )
			{
			case eManagerEventTriggerType.COMPLETE:
				{
					foreach(ManagerEventData managerData in m_listHavanaTrigger)
					{
						// Null entries and entries without trigger data do not hold the trigger;
						// for example a list of [null, entry with null data] leaves the flag true
						// and the trigger ends.
						if( managerData == null || ( managerData.m_TriggerData == null ) )
						{
							continue;
						}

						bCheckHavanaRankOption = false;
						break;
					}
				}
				break;
			}

			if( bCheckHavanaRankOption )
			{
                // Without a main character the rank option check is skipped, but summon skills are
                // still cleared and END is still returned.
                if( BaseManager<CharacterManager>.Instance.MainCharacter != null )
                {
                    GameCharacter Creature = BaseManager<CharacterManager>.Instance.MainCharacter.OBJECT_DATA;
                    BaseManager<HavanaStoneOptionManager>.Instance.CheckRankOptionCondition(eHavanaStoneRankOptionType.HAVANA_OPTION_BUBBLE_PER_WAVE_CLEAR, Creature);
                }

				BaseManager<SkillManager>.Instance.OnDestroySummonSkill();

				return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_END;
			}

			return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_WAIT;
		}
		else
		{
			EventComplete = true;
			RunCallTime = true;

			PlayDataDecrease();
			return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_OK;
		}
	}
};
