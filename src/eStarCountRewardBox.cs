/// <summary>
/// Four values, 0 to 3, running wood, bronze, silver, then gold.
/// </summary>
public enum eStarCountRewardBox
{
	Ui_All_RewardBox_Wood_a,
	Ui_All_RewardBox_Bronze_a,
	Ui_All_RewardBox_Silver_a,
	Ui_All_RewardBox_Gold_a
}
