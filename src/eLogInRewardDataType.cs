/// <summary>
/// Column positions of a login reward row.
/// </summary>
public enum eLogInRewardDataType
{
    LOGIN_ITEM_ID = 0, // 아이템 아이디
    LOGIN_ITEM_COUNT, // 아이템 갯수
    LOGIN_POST_ID, // 아이디 획득 시 우편함 템플릿 아이디
}
