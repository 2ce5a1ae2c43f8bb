/// <summary>
/// Window event kinds for enhance, level-up and rank-up, including master equip rank-up and
/// level-up.
/// </summary>
public enum eTypeWindowEvent
{
	NONE,
	E_TYPE_ENHANCE,
	E_TYPE_LEVELUP,
	E_TYPE_RANKUP,
	E_TYPE_MASTER_EQUIP_RANKUP,
	E_TYPE_MASTER_EQUIP_LEVELUP
}
