/// <summary>
/// Column positions for a market review prompt row.
/// </summary>
public enum eMarketReviewProperty
{
    CONDITION = 0, //특정 조건 
    USE_OR_NOT, //다음 접근시 병경 패치 방지 기능
}
