using UnityEngine;

// 스테이지별 상세 정보
public struct stDailyStageDetailInfo
{
	// 스테이지 명칭
	public string NAME;

	// 입장 가능 레벨
	public string LEVEL_LIMIT;

	// 1번째 설명
	public string TOOLTIP_1;

	// 2번째 설명
	public string TOOLTIP_2;
}
