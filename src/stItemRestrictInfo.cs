using UnityEngine;

// 아이템의 보유 규제 정보
public struct stItemRestrictInfo
{
	// 해당 Category
	public eItemRestrictCategory Category;

	// 초기 슬롯 개수
	public int InitialSlot;

	// 최대 한도
	public int MaximumSlot;

	// 증설 Cost 아이템 ID
	public int ExpandCostID;

	// 증설 Cost 아이템 개수
	public int ExpandCostCount;

	// 슬롯 증설 단위
	public int IncreaseSharing;
}
