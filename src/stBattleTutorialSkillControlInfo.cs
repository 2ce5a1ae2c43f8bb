using UnityEngine;

//배틀 튜토리얼에서 특정 스킬의 강제 시전을 위한 구조체
[System.Serializable]
public struct stBattleTutorialSkillControlInfo
{
	public GameCharacter OwnerCharacter;
	public GameCharacter TargetCharacter;
	public int nSkillIndex;
}
