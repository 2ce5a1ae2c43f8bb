/// <summary>
/// Equip slot of an item: zero means not equipped, and 1 to 10 match the set number.
/// </summary>
public enum eItemPositionType
{
    E_ITEM_POSITION_TYPE_NONE = 0,	//장착 없음.
    E_ITEM_POSITION_TYPE_SET_1 = 1,	//1번 세트 위치.
    E_ITEM_POSITION_TYPE_SET_2 = 2,	//2번 세트 위치.
    E_ITEM_POSITION_TYPE_SET_3 = 3,	//3번 세트 위치.
    E_ITEM_POSITION_TYPE_SET_4 = 4,	//4번 세트 위치.
    E_ITEM_POSITION_TYPE_SET_5 = 5,	//5번 세트 위치.
    E_ITEM_POSITION_TYPE_SET_6 = 6,	//6번 세트 위치.
    E_ITEM_POSITION_TYPE_SET_7 = 7,	//7번 세트 위치.
    E_ITEM_POSITION_TYPE_SET_8 = 8,	//8번 세트 위치.
    E_ITEM_POSITION_TYPE_SET_9 = 9,	//9번 세트 위치.
    E_ITEM_POSITION_TYPE_SET_10 = 10,//10번 세트 위치.
}
