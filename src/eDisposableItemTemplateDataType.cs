/// <summary>
/// Implicit values 0 to 3 index template columns, so the order must match the data layout.
/// </summary>
public enum eDisposableItemTemplateDataType
{	
	ITEM_ID = 0 , //아이템 아이디
	ITEM_COUNT,  //아이템 갯수
	LIMIT , // 사용 횟수 
	STORAGE, // db에 저장 방식
}
