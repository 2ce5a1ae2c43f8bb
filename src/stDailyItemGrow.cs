using UnityEngine;

// 오늘의 아이템 던전 마다 그로스 값에 따른 증가량/최대 회복량 Load해서 사용하는 구조체
public struct stDailyItemGrow
{
	// 그로스 값에 따른 1회당 최대 소탕 회수 증가량 TEMPLATE_DIFFICULT_DUNGEON.XML에 GROW_FACTOR 상수테이블 Row별 값
	public int GROW_FACTOR_VALUE;

	// 최대 획득 가능한 소탕 회수 값 TEMPLATE_DIFFICULT_DUNGEON.XML에 GROW_TABLE 상수테이블 Row별 값
	public int GROW_COUNT;

	// 소탕 한번 진행 시 획득량 TEMPLATE_DIFFICULT_DUNGEON.XML에 ITEM_RECOVERY_TABLE 상수테이블 Row별 값
	public int RECOVERY_AMOUNT;
}
