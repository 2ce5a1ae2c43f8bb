/// <summary>
/// Eight red point names numbered zero to seven, followed by Count at eight, which equals their
/// number.
/// </summary>
public enum eHeroEquipMentRedPointName
{
	HeroEquipItemRedPoint = 0,
	HeroEquipCostumeRedPoint = 1,
	HeroEquipWeaponRedPoint = 2,
	HeroEquipDefenceRedPoint = 3,
	HeroEquipAccRedPoint = 4,
	HeroEquipHavanaStoneRedPoint = 5,
	HeroEquipAutoEquipRedPoint = 6,
	HeroCostume_CostumeTabRedPoint = 7,
	Count = 8,
}
