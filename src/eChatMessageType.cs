/// <summary>
/// Codes run 0 to 14 with no gaps; each is explicit, so moving a member does not change its number.
/// </summary>
public enum eChatMessageType
{
    TYPE_NONE = 0,	
    TYPE_CHAT_NORMAL_CHAT = 1,
    TYPE_CHAT_ENTER_CHANNEL = 2,	// ㅇㅇㅇㅇ 님께서 월드로 이동하였습니다.
    TYPE_CHAT_LEAVE_CHANNEL = 3,	// ㅇㅇㅇㅇ 님께서 월드로 이동하였습니다.
	TYPE_CHAT_CHANGE_CHANNEL = 4,
    TYPE_CHAT_GUILD__CHAT = 5,	// ㅇㅇㅇㅇ 님이 함성을 지릅니다.(길드채팅)
    TYPE_CHAT_USER_ENTERED = 6, // 다른 사용자가 들어옴, 주의 유저키 업데이트는 수동적으로 해 줘야 함.
    TYPE_CHAT_USER_LEAVE = 7,	// 다른 사용자가 나감
    TYPE_CHAT_RECEIVE_NORMAL_CHAT = 8,	// 일반채팅
    TYPE_CHAT_RECEIVE_GUILD_CHAT = 9,	// 길드채팅
    TYPE_CHAT_RECEIVE_CHANGE_CHANNEL_RESULT = 10,
	TYPE_CHAT_RECEIVE_INGAME_EVENT_MESSAGE = 11,	// 인게임 이벤트 메시지 반영
	TYPE_CHAT_GAMESERVER_CONNECT = 12,
    TYPE_CHAT_INGAME_SYSTEM_MESSAGE = 13,   // 인게임 정보 메시지
    TYPE_CHAT_INGAME_EVENT_MESSAGE = 14,      // 인게임 이벤트 채팅 로그
}
