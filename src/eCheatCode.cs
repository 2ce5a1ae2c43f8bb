/// <summary>
/// Implicit 0 to 19; NONE is 0 and USEPACKAGE is last at 19.
/// </summary>
public enum eCheatCode
{
	NONE,
	ITEMCREATE,
	MONEYCREATE,
	CRYSTALCREATE,
	LEVELUP,
	INIT,			// 초기화
	STAGECLEAR,		// 스테이지 클리어
	GOLDOPEN,		// 골드 스테이지 오픈
	DAILYOPEN,		// 일일 던전 오픈
	WORLDBOSSOPEN,	// 월드보스 오픈
	INITUPDATE,
	SENDPOST,		// 우편 수신 보내기
	MISSIONCOMPLETE, // 미션 완료
	GETMASTER,
	TUTORIALCLEAR,	// 튜토리얼 클리어
	GUILDEXP,		// 길드 명성 추가
	MAKEEMERGENCE,	// 이머전시 발생
	SET_EMERGENCE_DISCOVERTIME,	// 이머전시 발생 시간 조정
	SET_EMERGENCE_TIME,	// 이머전시 접속 시간 조정
	USEPACKAGE,
}
