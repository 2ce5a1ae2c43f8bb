using UnityEngine;

/// <summary>
/// COUNT is 11, the number of settings before it.
/// </summary>
public enum eFriendSettingDataType
{
	FRIEND_LIST_LIMIT = 0,	// 친구 리스트 제한
	DAILY_FRIEND_ADD_LIMIT,	// 하루 친구추가 제한
	DAILY_FRIEND_REQUEST_LIMIT,	// 요청 보내기 하루 제한
	DAILY_TICKET_SEND_LIMIT,	// 선물보내기 일일 제한
	FRIEND_RECEIVE_LIST_LIMIT,	// 요청 받기(유저가 받은 요청함) 제한
	FRIEND_RECEIVE_LIST_STORE_TIME,	// 선물 보내기 후 초기화 하기까지 기다려야하는 시간
	RECOMMENDED_FRIEND_LIST_SEARCH_TIME_GAP,	// 추천 친구 리스트를 다시 불러오는 시간 텀(분)
	RECOMMENDED_FRIEND_LIST_LIMIT,	// 추천 친구 리스트 제한 인원 수
	FRIEND_FUNCTION_RESET_TIME, // 행동력 초기화 시간
	REWARD_SEND_GIFT, // 선물하기 리워드
	TO_RECEIVE_GIFT, // 받은 리워드
	COUNT
}
