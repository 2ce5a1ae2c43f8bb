using UnityEngine;

/// <summary>
/// Execute the data structure of the top tooltip in the tutorial.
/// 튜토리얼에서 상단 툴팁을 실행하기 위한 정보 구조체
/// </summary>
[System.Serializable]
public struct stTutorialTooltip
{
	/// <summary>
	/// Tool tip title to be allocated to the value.
	/// Tooltip에 할당될 값.
	/// </summary>
	public string m_strTitle;
	/// <summary>
	/// The content of the tool tip to be allocated to the value.
	/// Tooltip에 할당 될 값.
	/// </summary>
	public string m_strTooltip;
	/// <summary>
	/// Apply the sprite name when you modify it as a data table. (Unused)
	/// 데이터 테이블로 수정 시 적용.(미사용)
	/// </summary>
	public string m_strBackGroundSpriteName;
	/// <summary>
	/// Check the need to change the background.
	/// 배경 변경의 필요성여부.
	/// </summary>
	public bool m_bChangeBackground;
}
