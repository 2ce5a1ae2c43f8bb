/// <summary>
/// MAX is 7, one past the last gacha type.
/// </summary>
public enum eGachaDataType
{
	NONE = 0,
	WEALTH_GACHA,     //금은모아모아
	GOLD_GACHA,       //에픽가챠 (일반가챠)
	MASTER_GACHA,     //마이스터 가챠 (고급가챠)
	EQUIP_GACHA,	  //장비가챠
	MASTER_GACHA_CRYSTAL,	// 크리스탈 마이스터 가챠
	EQUIP_GACHA_CRYSTAL,	// 크리스탈 장비 가챠
	MAX,
}
