/// <summary>
/// Four implicit keys, MAIN_TEMPLATE_ID 0 to INFO_ID 3, for destiny data.
/// </summary>
public enum eDestinyDataProperty
{
	MAIN_TEMPLATE_ID,
	FIRST_SUB_TEMPLATE_ID,
	SECOND_SUB_TEMPLATE_ID,
	INFO_ID,
}
