using UnityEngine;

/// <summary>
/// UI_INDEX follows the icon order on the prefab, not the visual sequence.
/// </summary>
public struct stRouletteData
{
	// PopupEventRanking.xml 에 사용하는 키
	public string KEY;

	// EventGacha.xml 에 사용하는 키
	public string GACHA_TEMPLATE_ID;

	// 룰렛에 보여질 아이콘 이름
	public string TEXTURE_NAME;

	// 룰렛 아이콘의 index (EventBingo.prefab의 룰렛 아이콘은 LRtoU 순서. 즉, 1, 4, 7, 3, 6, 9 ...20, 23, 22, 21)
	public int UI_INDEX;

	/// <summary>
	/// EVENT_ID links the entry to its event.
	/// </summary>
	public int EVENT_ID;
}
