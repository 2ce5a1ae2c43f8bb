using UnityEngine;

/// <summary>
/// Mercenary sort keys; the first three sort by stat name strings.
/// </summary>
public enum eMasterGridItemSortType
{
    E_MASTER_SORT_TYPE_ATK = 0,	//공격력순 문자열 : "MasterAtk"
    E_MASTER_SORT_TYPE_DEF,	//방어력순 문자열 : "MasterDef"
    E_MASTER_SORT_TYPE_HP,		//체력순 문자열 : "MasterHp"
    E_MASTER_SORT_TYPE_RANK,	//신분
    E_MASTER_SORT_TYPE_LV,		//레벨
    E_MASTER_SORT_TYPE_PROPERTY,//속성
    E_MASTER_SORT_TYPE_RARITY,	//희소성
    E_MASTER_SORT_TYPE_SOLDIER,	//병사
    E_MASTER_SORT_TYPE_TOTAL_DAMAGE, 	///종합 대미지
    /// <summary>
    /// Number of sort keys; not a key itself.
    /// </summary>
    E_MASTER_SORT_TYPE_MAX_COUNT,		//MaxCount
}
