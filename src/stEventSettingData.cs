/// <summary>
/// Five strings for happy time and online reward tooltips and times.
/// </summary>
public struct stEventSettingData
{
	public string	HAPPYTIME_REWARD_TOOLTIP;
	public string	HAPPY_TIME_REWARD_TIME_1;
	public string	HAPPY_TIME_REWARD_TIME_2;
	public string ONLINE_REWARD_TOOLTIP;
	public string STRING_ONLINE_REWARD_TIME_TOOLTIP;
}
