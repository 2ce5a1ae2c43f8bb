using UnityEngine;

/// <summary>
/// Values 0 to 4 index formation columns in order.
/// </summary>
public enum eFormationInfoDataType
{
	FORMATION_NAME = 0, // 진형 이름
	CHARACTER_MAX, // 배치될 수 있는 영웅들의 숫자
	MAIN_TREE_INDEX, // 기본 세팅되는 스킬트리의 행 Index
	MAIN_START_POINT, // 기본 세팅되는 스킬트리의 열 Index
	MASTER_CLASS_SHORT, // 마스터 클래스별 구분값
}
