/// <summary>
/// Column positions of a lottery template row.
/// </summary>
public enum eLotteryTemplateProperty
{
    CONDITION = 0, //! 구매 타입   ( 반드시 가챠가 나오는지 조건을 설정 )
    COST_ID, //! 비용
    COST_COUNT,
    PACKAGE_ID, //! 패키지로 보낼 아이템 코드
    PACKAGE_COUNT,
    SUMMON_PERFECT, //! 완전 소환 횟수
}
