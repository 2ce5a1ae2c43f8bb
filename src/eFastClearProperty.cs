using UnityEngine;

/// <summary>
/// The numbers in comments are sample settings, such as a use limit of 1 and a reset limit of 5;
/// enum values run 0 to 8 by position.
/// </summary>
public enum eFastClearProperty
{
	USE_MAX_COUNT,	//1회		// 최대 사용 최대 횟수.
	INIT_MAX_COUNT, //5회		// 초기화 사용 최대 횟수.
	COST_ITEM_ID, //16000101	// 최대 사용 + 횟수 초기화 비용 Item ID.
	COST_ITEM_COUNT,//1	// 횟수 초기화 1회당 비용.
	RECOVERY_GROW_TABLE_ID, //200	// 복구금액 산출 GrowID.
	RECOVERY_BUY_TITLE,	//복구불가
	RECOVERY_BUY_TOOLTIP_1,	//[def03525]소탕기능 미사용으로 인해 소탕기능 추가 최대 사용 횟수를 구매하실 수 없습니다.|[-]
	RECOVERY_BUY_TOOLTIP_2,	//[def03525]소탕기능 미사용으로 인해 소탕기능 최대 횟수를 구매하실 수 없습니다.|[-]
	RECOVERY_BUY_TOOLTIP_3,	//[def03525]소탕기능 미사용으로 인해 소탕기능 추가 사용 횟수를 구매하실 수 없습니다.|[-]
}
