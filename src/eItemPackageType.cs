/// <summary>
/// Package entry kinds; the value 3 is skipped, so item group is 4 and shop template is 5.
/// </summary>
public enum eItemPackageType
{
    E_ITEM_PACKAGE_ITEM = 0,		// 일반 아이템
    E_ITEM_PACKAGE_CHARACTER,	    // 캐릭터
    E_ITEM_PACKAGE_EXP,			// 캐릭터 경험치
    E_ITEM_PACKAGE_ITEM_GROUP = 4, 	//아이템 그룹
    E_ITEM_PACKAGE_SHOP_TEMPLATE, // 상점 노출 용 
    /// <summary>
    /// Losing rewards sit at 100, apart from the rest of the list.
    /// </summary>
    E_ITEM_PACKAGE_LOSING = 100	// 패배시 습득 아이템
}
