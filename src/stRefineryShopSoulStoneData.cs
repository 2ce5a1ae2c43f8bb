/// <summary>
/// Rank limits and an ID for the refinery shop.
/// </summary>
[System.Serializable]
public class stRefineryShopSoulStoneData
{
	public int nRefineryMinRank;				// 제련소 진입 최소 랭크
	public int nViewMinRank;					// 제련소 상점 보이기 최소 랭크
	public int nJokerSoulStoneID;				// 조커 구는 ID
};
