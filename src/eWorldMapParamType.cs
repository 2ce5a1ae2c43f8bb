using UnityEngine;

// 월드맵에 넘오가는 변수들 인덱스 총정리
public enum eWorldMapParamType
{
	/// <summary>
	/// Each value is an explicit index, so the numbers stay fixed even if members are reordered.
	/// </summary>
	STAGE_TEMPLATE			= 0,
	STAGE_TYPE				= 1,
	EPISODE_SELECT			= 2,
	MISSION_SHORT_CUT		= 3,
	STAGE_TEMPLATE_DECKSETTING = 4,
}
