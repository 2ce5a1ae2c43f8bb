/// <summary>
/// Sort keys for the item list; the first five sort from lowest up.
/// </summary>
public enum eItemSortType
{
    E_ITEM_SORT_TYPE_GRADE = 0,	//등급순 낮은것부터
    E_ITEM_SORT_TYPE_NAME,		//이름순 낮은것부터
    E_ITEM_SORT_TYPE_LEVEL,		//레벨순 낮은것부터
    E_ITEM_SORT_TYPE_DPS,		//DPS 낮은것부터
    E_ITEM_SORT_TYPE_ENHANCE,   //강화순 낮은것부터
    E_ITEM_SORT_TYPE_LOCK,   //잠금순
}
