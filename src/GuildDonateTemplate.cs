/*
 * Holds one guild donation entry: the donated item and amount, plus the reward items, reward
 * amounts and experience.
 */
using System.Collections.Generic;

public class GuildDonateTemplate
{
    public int TemplateCode;
    public int DonateItemTemplateID;
    public long DonateItemAmount;
    public List<int> RewardID;
    public List<long> RewardAmount;
    public long RewardExpAmount;

    public GuildDonateTemplate() { }

    /// <summary>
    /// The constructor leaves the lists null, so call this to create them and set TemplateCode to
    /// -1.
    /// </summary>
    public void Init()
    {
        TemplateCode = -1;
        DonateItemTemplateID = 0;
        DonateItemAmount = 0;
        RewardID = new List<int>();
        RewardAmount = new List<long>();
        RewardExpAmount = 0;
    }
}
