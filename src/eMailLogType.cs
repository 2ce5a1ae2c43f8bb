/// <summary>
/// Mail log types begin at 1, so zero is not valid.
/// </summary>
public enum eMailLogType
{
    PostCreate = 1,	// 우편 생성
    PostGet,		// 우편 보상 획득
}
