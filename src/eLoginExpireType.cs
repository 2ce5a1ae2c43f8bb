/// <summary>
/// 로그인 이벤트 팝업 만료 타입
/// </summary>
public enum eLoginExpireType
{
    /// <summary>
    /// None means the popup never expires.
    /// </summary>
    NONE,   // 만료 기간없음.(항상 만료되지 않음)
    ONCE,   // 만료 기간 한번
    CYCLE,  // 주기적 보상
    FIXED,  // 고정형
}
