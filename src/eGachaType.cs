/// <summary>
/// GACHA is 0 and SUMMON is 1.
/// </summary>
public enum eGachaEventType
{
	GACHA= 0 , //가챠
	SUMMON, // 에픽가챠 - 마이스터 소환 - 장비,마이스터 소환  
}

/// <summary>
/// E_GACHA_TYPE_NONE at 0 is the default.
/// </summary>
public enum eGachaType
{
	E_GACHA_TYPE_NONE = 0, //디폴트.
	E_GACHA_TYPE_MASTER_SOUL_STONE,	// 마이스터 & 호감도 
	E_GACHA_TYPE_HERO_WEAPON, // 무기
	E_GACHA_TYPE_HERO_ARMOR, //갑옷
	E_GACHA_TYPE_HERO_ACCESORY, //악세서리
	E_GACHA_TYPE_HERO_EQUIP_ITEM, //장비무기 
	
	
}
