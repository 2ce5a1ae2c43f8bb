/// <summary>
/// Keys of one arena match-list row; each member's name is also the JSON key its value is read
/// from (see ArenaMatchListTemplate).
/// </summary>
public enum ArenaMatchListTemplateDataType
{
	MIN_SCORE_RANGE,	// 상대 점수 하한 (내 점수 대비 비율)
	MAX_SCORE_RANGE,	// 상대 점수 상한 (내 점수 대비 비율)
	USER,				// 이 구간에서 뽑을 상대 수
}
