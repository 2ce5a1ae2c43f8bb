using UnityEngine;

public enum eHTTP_MessageType
{
	/// <summary>
	/// Values come from declaration order, so NONE is 0. New method types should be appended,
	/// because reordering changes every value after the change.
	/// </summary>
	NONE,
	//메소드
	ECHO,//테스트 클라이언트에서 해석은 불가능하고 스트링으로 만 처리 데이터 형식 자유
	LOGIN,//로그인 request, response 키:UID 밸류: string
	ITEM,//아이템
	CHARACTER,//캐릭터 진행 정도(체력, 경험치 같은)
	GAME,//게임 메시지(시작 종료)
}

/// <summary>
/// The sub types share one numbering across login, item, character and game groups. Inserting into
/// an earlier group renumbers all later groups.
/// </summary>
public enum eHTTP_SubMessageType
{
	//서브 메서드
	//로그인
	LOGIN_SUCCESS,
	LOGIN_FAIL,
	//아이템 관련
	ITEM_ALL,
	ITEM_WEALTH,
	ITEM_BUY,
	ITEM_UPDATE,
	//캐릭터 관련
	CHARACTER_ALL, CHARACTER_UPDATE, CHARACTER_BUY,
	//게임 관련
	GAME_START, GAME_END,
	//로그인: a new user (appended, so no value moves)
	CREATE_USER,
}
