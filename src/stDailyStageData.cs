using UnityEngine;
using System.Collections.Generic;

// DailyDungeonContentsSmall에 보여지는 데일리 재료 던전의 스테이지별 정보
public struct stDailyStageData
{
	// 입장 가능한 난이도
	public int GRADE_ID;

	// 선택된 에피소드
	public int EPISODE_ID;

	// 선택된 에피소드의 상세 설명
	public string EPISODE_DETAIL_INFO;

	// 난이도별 획득 가능한 아이템(OR_CONDITION)
	public List<int> OR_CONDITION;

	// 스테이지별 상세 정보 StageDetailInfo의 List
	public List<string> LIST_DETAIL_INFO;
}
