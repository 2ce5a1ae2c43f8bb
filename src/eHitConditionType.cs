/// <summary>
/// Three hit condition kinds: NORMAL at zero, STUN at one and ALL at two.
/// </summary>
public enum eHitConditionType
{
	NORMAL = 0,
	STUN = 1,
	ALL = 2,
}
