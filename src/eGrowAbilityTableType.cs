using UnityEngine;

public enum eGrowAbilityTableType
{
	E_ABILITY_TABLE_TYPE_NONE = 0,
	E_ABILITY_TABLE_TYPE_SKILL,	// 영웅 스킬문양
	E_ABILITY_TABLE_TYPE_ITEM,	// 아이템, 재료
	E_ABILITY_TABLE_TYPE_CHARACTER,	// 영웅강화,
}
