// 모험 영웅 파견 구조체. 시간이 얼만지, 랭크가 어떻게 되는지
public struct stExploreAdventureData
{
	public long	m_lTime;
	public int m_nRank;
	public string m_strRewardPackageID_1;
	public int	m_nMaxTroop;
	public int m_nVariationCount;
}
