/// <summary>
/// Thirteen implicit argument kinds, NONE 0 to GUILDEXP 12, in declaration order.
/// </summary>
public enum eCheatCodeArgumentType
{
	NONE,
	UUID,
	DATAID,
	TID,
	TREEINDEX,
	COUNT,
	GRADE,
	EPISODE,
	STAGE,
	RANK,
	AWAKEN,
	TUTORIALSTATE,
	GUILDEXP,
}
