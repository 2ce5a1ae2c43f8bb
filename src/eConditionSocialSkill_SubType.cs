/// <summary>
/// A single NONE member at 0, which is also the default.
/// </summary>
public enum eConditionSocialSkill_SubType
{
	E_SOCIALSKILL_SUBTYPE_NONE,
}
