using UnityEngine;

// <summary>
// Formation_Deck_UI에 사용됩니다.
// State에 따라 Scene에 나타나는 UI 구분이 필요하기에 사용되었습니다.
// - 일반 전투
// - 스카우트 시간대 전투
// - 특수 컨텐츠
// - Fade 연출로 강제 선택 유도.
// </summary>
public class Formation_Deck_State_EventHandler : CacheObject
{
	[SerializeField]
	private eCampIndexType m_CampIndex;
	

	/// <summary>
	/// Set per prefab instance to tell which battle state this deck UI belongs to.
	/// </summary>
	public eCampIndexType CAMP_INDEX
	{
		get
		{
			return m_CampIndex;
		}

		set
		{
			m_CampIndex = value;
		}
	}
}
