using SimpleJSON;
using Xunit;

/// <summary>
/// The JSONDataStruct rules that packet and table bodies rely on, run through KakaoReward (a body
/// that writes its flag as 1/0 and reads it back through JSONDataStruct) and an invite reward row.
/// </summary>
public class JSONDataStructTests
{
    [Fact]
    public void ABodyReadsBackWhatItWroteAndMissingKeysGiveTheDefaults()
    {
        var reward = new KakaoReward();
        reward.m_eType = PublisherInviteRewardTemplate.eInviteRewardType.ON_JOIN;
        reward.m_nIndex = 3;
        reward.m_bObtain = true;

        // Through the JSON text, as the body travels: OBTAIN is written as 1 and read as true.
        KakaoReward copy = KakaoReward.ParseToInstance(reward.ToString());
        Assert.Equal(PublisherInviteRewardTemplate.eInviteRewardType.ON_JOIN, copy.m_eType);
        Assert.Equal(3, copy.m_nIndex);
        Assert.True(copy.m_bObtain);

        // A body without the keys reads them as 0 and false instead of failing.
        KakaoReward empty = KakaoReward.ParseToInstance("{\"REWARD_TYPE\":2}");
        Assert.Equal(PublisherInviteRewardTemplate.eInviteRewardType.ON_EACH_INVITE, empty.m_eType);
        Assert.Equal(0, empty.m_nIndex);
        Assert.False(empty.m_bObtain);

        // A table row without a text key reads it as empty text, not null; numbers given as text still read.
        var row = new PublisherInviteRewardTemplate(JSON.Parse("{\"REQUIRE\":\"5\",\"AMOUNT\":100}"));
        Assert.Equal(5, row.RequireNum);
        Assert.Equal(100, row.RewardAmount);
        Assert.Equal(string.Empty, row.RewardIcon);
        Assert.Equal(string.Empty, row.PostTemplateID);
    }
}
