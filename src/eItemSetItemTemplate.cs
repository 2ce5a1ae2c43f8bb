/// <summary>
/// Column positions of a set item template row.
/// </summary>
public enum eItemSetItemTemplate
{
    TYPE = 0,			//! 벡터 번호
    ITEM_ID				= 1,	//! 아이템 ID
    ABILITY_ID			= 2,	//! 어빌리티 ID
    INVOKE_COUNT		= 3,	//! 발동 갯수
    SET_ICON			= 4,	//! 대표 아이템?
    SET_STRING			= 5,	//! 출력 문구
    SET_NAME			= 6,	//! 세트 이름
}
