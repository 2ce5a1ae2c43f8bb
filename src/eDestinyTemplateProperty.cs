/// <summary>
/// Five implicit keys, TITLE 0 to EMBLEM_ID 4, for destiny template columns.
/// </summary>
public enum eDestinyTemplateProperty
{
	TITLE,
	CONDITION,
	ABILITY_ID,
	ABILITY_TOOLTIP,
	EMBLEM_ID,
}
