/*
 * Loads a path into the PathManager, optionally overriding its search distance, and resets the
 * main character's auto-move point to 0. It waits while no PathManager exists, does its work on
 * the first successful pass and returns OK, then returns END on later updates.
 */
using UnityEngine;

public class PathControlTrigger : HavanaTrigger
{
    [SerializeField]
    public bool m_bSearchDistanceChange = false;
    [SerializeField]
    public float m_fSearchDistance = 0f;
    [SerializeField]
    public GameObject m_Path;

    public override eHavanaTriggerType GetTriggerType()
    {
        return eHavanaTriggerType.E_HAVANA_TRIGGER_TPYE_PATH_CONTROL;
    }

    public override eHavanaTriggerMode GetTriggerMode()
    {
        return eHavanaTriggerMode.E_HAVANA_TRIGGER_MODE_NONE;
    }

    public override void InitTrigger()
    {
        base.InitTrigger();
    }

    public override eHavanaTriggerUpdateResult UpdateTrigger()
    {
        eHavanaTriggerUpdateResult result = base.UpdateTrigger();
        if (result != eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_OK)
        {
            return result;
        }

        if (EventComplete)
        {
            return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_END;
        }

        // The trigger waits here until the manager exists; nothing is applied before then.
        if (BaseManager<PathManager>.Instance == null)
        {
            return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_WAIT;
        }

        if (m_bSearchDistanceChange == true)
        {
            BaseManager<PathManager>.Instance.SEARCH_DISTANCE = m_fSearchDistance;
        }

        if (m_Path != null)
        {
            BaseManager<PathManager>.Instance.LoadPath(m_Path);

            HaObject hObject = BaseManager<CharacterManager>.Instance.MainCharacter;
            if (hObject != null)
            {
                // The cast needs the main character's AI to be a MainCharacterAI, or it throws.
                MainCharacterAI havanaCharacterAI = (MainCharacterAI)hObject.GetAI();
                if (havanaCharacterAI != null)
                {
                    havanaCharacterAI.LAST_AUTO_POINT = 0;
                }
            }
        }

        EventComplete = true;
        return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_OK;
    }
}
