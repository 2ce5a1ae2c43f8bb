/// <summary>
/// World boss check-and-update results: none, or INIT_SEASON, INIT_INFINITE or INIT_NORMAL.
/// </summary>
public enum eWorldBossCheckAndUpdateResult
{
	NONE,
	INIT_SEASON,
	INIT_INFINITE,
	INIT_NORMAL
}
