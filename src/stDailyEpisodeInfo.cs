using UnityEngine;

// DungeonContents와 DungeonContentsSmall에 보여지는 데일리 재료 던전의 에피소드별 정보
public struct stDailyEpisodeInfo
{
	// Open 상태의 던전 이미지
	public string OPEN_IMAGE;

	// Close 상태의 던전 이미지
	public string CLOSE_IMAGE;

	// 에피소드 명칭
	public string NAME;

	// 에피소드 설명
	public string TOOLTIP;

	// 타이틀 뒤 배경 이미지
	public string TITLE_IMAGE;

	// 타이틀 좌/우 이미지
	public string TITLE_SIDE_IMAGE;
}
