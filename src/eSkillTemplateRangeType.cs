/// <summary>
/// Range shapes run from NONE = 0 to SELF_RECTANGLE = 5; E_RANGE_TYPE_CAMP_ALL is set to 1001, and
/// CAMP_COLUMN follows it at 1002.
/// </summary>
public enum eSkillTemplateRangeType
{
    E_RANGE_TYPE_NONE,
    E_RANGE_TYPE_SELF_CIRCLE,
    E_RANGE_TYPE_TARGET_CIRCLE,
    E_RANGE_TYPE_RECTANGLE,
    E_RANGE_TYPE_AUTO_RECTANGLE,
    E_RANGE_TYPE_SELF_RECTANGLE,
    E_RANGE_TYPE_CAMP_ALL = 1001,
    E_RANGE_TYPE_CAMP_COLUMN
}
