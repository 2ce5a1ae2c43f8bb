/// <summary>
/// Two detail pages: E_EQUIP_ITEM at zero and E_EQUIP_COSTUME at one.
/// </summary>
public enum eHeroDetailPageType
{
	E_EQUIP_ITEM = 0,
	E_EQUIP_COSTUME = 1,
}
