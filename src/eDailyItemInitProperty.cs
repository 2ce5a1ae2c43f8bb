/// <summary>
/// Implicit 0 to 10; INIT_HOUR and INIT_MIN are 9 and 10.
/// </summary>
public enum eDailyItemInitProperty
{
	MODE,  // 회복방식
	TYPE,
	ITEM_TID,
	ARR_STAGE_TYPE, //컨텐츠 타입(Stage_Type 테이블 참조)
	RECOVERY_COUNT,
	COUNT,
	RECOVERY_HOUR, // 몇시에 회복 되는가(24시기준)
	RECOVERY_MIN,
	RECOVERY_LIMIT_COUNT,
	INIT_HOUR, // 리셋시간
	INIT_MIN,
}
