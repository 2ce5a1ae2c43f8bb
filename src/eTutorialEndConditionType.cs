/// <summary>
/// How a tutorial step ends: by time, click, both, either, or tooltip end.
/// </summary>
public enum eTutorialEndConditionType
{
	E_END_CONDITION_TIME,
	E_END_CONDITION_CLICK,
	E_END_CONDITION_TIME_AND_CLICK,
	E_END_CONDITION_TIME_OR_CLICK,
	E_END_CONDITION_TOOLTIP_END
}
