using UnityEngine;

/// <summary>
/// Only one entry with DEFAULT_SCENE_USE set to 1 is honoured.
/// </summary>
public struct stLobbySceneInfo
{
	public int SORT_ORDER;			// 리스트에서 표시될 순서
	public string SCENE_NAME;		// 씬 이름
	public string SECNE_BUTTON_NAME;	// 버튼에 표시될 이름
	public int DEFAULT_SCENE_USE;	// 로비 씬을 재 진입할때 기본 화면으로의 이동 가능 여부, 1로 설정된것중에 한개만 지원한다.
}
