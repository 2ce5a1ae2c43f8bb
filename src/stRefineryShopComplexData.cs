// 화이트데이 분해 상점에서 쓸 데이터 구조체
public struct stRefineryShopComplexData
{
	// 조합할 대상 아이템 ID
	public int nBaseItemId;

	// 조합 상점 탭 타입
	public eRefineryComplexTabType eTabType;

	// 조합 분해에서 사용할 Key
	public string strDisassembleRefineryKey;

	// 조합 합성에서 사용할 Key
	public string strCombinationRefineryKey;

	// 출력될 순서값
	public int nSortOrder;
}
