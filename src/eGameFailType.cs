using UnityEngine;

/// <summary>
/// No member is pinned, so E_GAME_FAIL_TYPE_CHARACTER_DIE is 0 and doubles as the default.
/// </summary>
public enum eGameFailType
{
	E_GAME_FAIL_TYPE_CHARACTER_DIE , //캐릭터 사망
	E_GAME_FAIL_TYPE_TIME_OVER , // 제한시간 초과
	E_GAME_FAIL_TYPE_TIME_OVER_DAILY , // 일반던전 시간 초과
	E_GAME_FAIL_TYPE_TIME_OVER_STAGE_SETTING , // 전설난이도 시간제한 초과
	E_GAME_FAIL_TYPE_CORPS_PVP_ENEMY_WIN , // 다인전 Pvp 에너미가 이김
	E_GAME_FAIL_TYPE_DESTORY_TRIGGER , // 트리거 파괴 
	/// <summary>
	/// The comment lists several causes behind this one value, so it does not say which one
	/// happened.
	/// </summary>
	E_GAME_FAIL_TYPE_FORCE_EXIT , // 강제 퇴장 메세지 받음, 오퍼레이터 오류, 같은 아이디로 다시 접속한 경우 등 
	E_GAME_FAIL_TYPE_REAL_TIME_OVER_STAGE_SETTING , //실시간 전설던전의 시간초과 
	E_GAME_FAIL_TYPE_CHARACTER_ALL_DIE, //긴급토벌전 캐릭터 전부 사망
	E_GAME_FAIL_TYPE_WORLDBOSS_CHARACTER_ALL_DIE, // 월드보스 캐릭터 전부 사망
}
