/// <summary>
/// The CHARACTER_TYPE column of the character tree table as the arena's dummy teams read it:
/// 2 is a troop unit (TroopSelection_EventHandler lists only type 2), and a tower comes after it.
/// </summary>
public enum eCHARACTER_TYPE
{
	eCHARACTER_TYPE_UNIT = 2,
	eCHARACTER_TYPE_TOWER = 3,
}
