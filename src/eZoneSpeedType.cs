/// <summary>
/// Three speed setting cases, implicitly numbered 0, 1 and 2.
/// </summary>
public enum eZoneSpeedType
{
	E_GAME_SETTING_BATTLE_ZONE_SPEED,
	E_GAME_SETTING_MOVE_ZONE_SPEED,

	E_CUSTOM_SPEED,
}
