/// <summary>
/// Four implicit keys, OPEN_CONDITION 0 to SHORTCUT 3, for contents info lookup.
/// </summary>
public enum eContentsInfoProperty
{
	OPEN_CONDITION,
	ICON,
	TOOLTIP,
	SHORTCUT,
}
