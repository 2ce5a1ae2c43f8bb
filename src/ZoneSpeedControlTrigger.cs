/*
 * Sets the global game speed weight once, on the first update that the base trigger passes. The
 * value comes from the battle zone speed setting, the move zone speed setting or the custom
 * m_fSpeed. The trigger then completes and returns END.
 */
using System;
using UnityEngine;

public class ZoneSpeedControlTrigger : HavanaTrigger
{
	[SerializeField]
	public eZoneSpeedType m_eSpeedType = eZoneSpeedType.E_CUSTOM_SPEED;

	[SerializeField]
	public float m_fSpeed = 1f;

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
		switch (m_eSpeedType)
		{
		case eZoneSpeedType.E_GAME_SETTING_BATTLE_ZONE_SPEED:
		{
			// If the setting comes back as a string, the invariant culture makes a decimal point
			// parse the same on every device locale.
			float battleSpeed = Convert.ToSingle(BaseManager<GameSetting>.Instance.GetGameData(eSettingData.BATTLE_ZONE_SPEED), System.Globalization.CultureInfo.InvariantCulture);
			HavanaGlobal.GAME_SPEED_WEIGHT = battleSpeed;
			break;
		}
		case eZoneSpeedType.E_GAME_SETTING_MOVE_ZONE_SPEED:
		{
			float moveSpeed = Convert.ToSingle(BaseManager<GameSetting>.Instance.GetGameData(eSettingData.MOVE_ZONE_SPEED), System.Globalization.CultureInfo.InvariantCulture);
			HavanaGlobal.GAME_SPEED_WEIGHT = moveSpeed;
			break;
		}
		case eZoneSpeedType.E_CUSTOM_SPEED:
			HavanaGlobal.GAME_SPEED_WEIGHT = m_fSpeed;
			break;
		}
		// Every speed type ends the trigger on this same update; an unlisted type leaves the speed
		// weight unchanged.
		EventComplete = true;
		return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_END;
	}
}
