/// <summary>
/// How a weekly reset repeats once this week's reset day has passed (WEEK_TYPE of the contents init
/// table). A row without WEEK_TYPE reads 0, every week.
/// </summary>
public enum ContentsInitWeekType
{
	EVERY_WEEK = 0,			// 매주
	EVERY_OTHER_WEEK = 1,	// 격주
}
