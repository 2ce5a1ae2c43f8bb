/// <summary>
/// Weekly world boss tabs: ranking is zero and the default, reward is one.
/// </summary>
public enum eWeeklyWorldBossTabType
{
	E_TAB_RANKING,
	E_TAB_REWARD
}
