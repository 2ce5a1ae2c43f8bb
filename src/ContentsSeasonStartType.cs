/// <summary>
/// When a new season of a content starts (SEASON_START_TYPE of the contents init table). A row
/// without SEASON_START_TYPE reads 0, which names no start, so it has no season start time.
/// </summary>
public enum ContentsSeasonStartType
{
	START_IMMEDIATE = 1,		// 초기화 시각에 바로 시작
	USE_SEASON_START_TIME = 2,	// SEASON_START_* 에 적힌 시각에 시작
}
