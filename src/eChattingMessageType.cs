/// <summary>
/// Implicit 0 to 9; NONE is 0, so an unset message type reads as NONE.
/// </summary>
public enum eChattingMessageType
{
	NONE,
	CHATTING_ENTER_CHANNEL, // ㅇㅇㅇㅇ 님께서 월드에 접속하였습니다.
	CHATTING_EXIT_CHANNEL, // ㅇㅇㅇㅇ 님께서 월드로 이동하였습니다.
	CHATTING_CHANGE_CHANNEL, // ㅇㅇㅇㅇ 님께서 월드로 이동하였습니다.
    CHATTING_ENTER_GUILD_CHANNEL, // ㅇㅇㅇㅇ 님께서 길드에 접속하였습니다.
    CHATTING_EXIT_GUILD_CHANNEL, // ㅇㅇㅇㅇ 님께서 길드에 접속종료 하였습니다.
	CHATTING_SEND_MESSAGE, // 일반채팅
    CHATTING_SEND_GUILD_MESSAGE, // ㅇㅇㅇㅇ 님이 함성을 지릅니다.(길드채팅)
    CHATTING_NOTICE_MESSAGE, // 공지
    CHATTING_SYSTEM_MESSAGE, // 인게임 시스템메시지
}
