/// <summary>
/// Ten selectable tabs numbered zero to nine, followed by TAB_MAX at ten, which equals their count.
/// </summary>
public enum eHeroDetailSelectTab
{
	TAB_WEAPON = 0,
	TAB_ARMOR = 1,
	TAB_ACC = 2,
	TAB_MATERIAL = 3,
	TAB_HAVANASTONE = 4,
	TAB_EQUIPMENT_LEVELUP_WEAPON = 5,
	TAB_EQUIPMENT_LEVELUP_DEFENSE = 6,
	TAP_EQUIPMENT_ENHANCE = 7,
	TAP_EQUIPMENT_RANKUP = 8,
	TAB_COSTUME = 9,
	TAB_MAX = 10,
}
