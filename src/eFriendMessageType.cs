using UnityEngine;
/// <summary>
/// Members take implicit values from NONE at 0; inserting one renumbers every later message.
/// </summary>
public enum eFriendMessageType
{
	NONE =0,
	FRIEND_SERVER_PORT, // 친구 서버 포트
	ACCEPT, // 수락
	ACCEPT_ALL, // 전체 수락
	SEND_REQUEST, // 요청보내기
	RECV_REQUEST, // 요청받기
	SEND_GIFT, // 개별 선물보내기
	SEND_GIFT_ALL, // 전체 선물보내기
	CANCEL_REQUEST, //요청 보내기 취소하기
	REFUSE_REQUEST, //요청 받은 것 거절하기
	GET_USER_FRIEND , // 유저 친구 정보
	SEARCH_FRIEND, // 친구검색 하기: 인게임 닉네임 + 유니버셜 코드
	RECOMMEND_LIST, // 추천리스트 받아오기

	REMOVE_FRIEND,	// 친구삭제.

	OUT_USER, // 자신이 퇴장 

	EMERGENCE_INFO_UPDATE, // 신규 현재 발견된 레이드 정보 저장.

	EMERGENCE_REGISTER, // 신규 발견 유저가 발견 정보 등록 시도.
	EMERGENCE_START, // 신규 발견 유저가 발견 정보 게임 시작.
	EMERGENCE_END, // 발견 유저가 발견 정보 게임 종료.

	EMERGENCE_INFO_GET, // 현재 발견 정보 조회.

	EMERGENCE_BROAD_CASTING,// 자기가 속한 길드에 메시지 보내기
	
	/// <summary>
	/// The camel-case raid messages continue the same count after EMERGENCE_BROAD_CASTING, so they
	/// follow its value.
	/// </summary>
	EmergenceRaidCheckOpen,					// 긴급토벌전 오픈 여부 확인.
	EmergenceRaidRegister, 					// 긴급토벌전 정보 등록.
	EmergenceRaidGetList, 					// 긴급토벌전 리스트 조회.
	EmergenceRaidGetRanking, 				// 긴급토벌전 랭킹 조회.
	EmergenceRaidCheckPlayable, 			// 긴급토벌전 정보 룸 잠김 여부 확인.
		
	EmergenceRaidStartPlay, 				// 긴급토벌전 보스 진행 시작.
	EmergenceRaidEndPlay, 					// 긴급토벌전 보스 진행 종료.
	EmergenceRaidFinished, 					// 긴방 종료 알림.
	EMERGENCE_SET_TIME,						//내가 참조리는 방 생성자 시간을 가져옴(분발됨)
}
