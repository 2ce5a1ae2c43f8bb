/// <summary>
/// Boss event modes, where ALL is 3, the bitwise union of camera animation 1 and HP UI 2.
/// </summary>
public enum eCharacterBossEventPlayType
{
		E_BOSS_EVENT_NONE = 0,
		E_BOSS_EVENT_CAMEA_ANIMATION = 1,
		E_BOSS_EVENT_SHOW_HP_UI = 2,
		E_BOSS_EVENT_ALL = 3,
}
