
// web mission info data table
/// <summary>
/// 미션 정보 tableID
/// 탭별 ID
/// 1xxx = 일일
/// 2xxx = 주간
/// 3xxx = 월간
/// 4xxx = 퀘스트
/// 5xxx = 단계별보상(업적)
/// 6xxx = 이벤트
/// 7xxx = 가차
/// 8xxx = 가이드
/// 9xxx = 구글피쳐드
/// 패키지 별 ID
/// 10xxx = 선택형패키지
/// 20xxx = 테스트용 패키지
/// 30xxx = 레벨업 패키지
/// 40xxx = 즉시지급 패키지
/// </summary>
public enum eMissionInfoType
{
    //미션 리스트
    //일일
    E_MISSION_INFO_TYPE_DAILY = 1,
    //주간
    E_MISSION_INFO_TYPE_WEEK = 2,
    //월간
    E_MISSION_INFO_TYPE_MONTH = 3,
    //퀘스트
    E_MISSION_INFO_TYPE_MAIN_QUEST = 4,
    //업적
    E_MISSION_INFO_TYPE_STAGE_REWARD = 5,
    //이벤트
    E_MISSION_INFO_TYPE_EVENT = 6,
    //가차
    E_MISSION_INFO_TYPE_GACHA = 7,
    //가이드
    E_MISSION_INFO_TYPE_GUIDE = 8,//for Game start mission 
    //GooglePlayfeatures
    E_MISSION_INFO_TYPE_GOOGLE_FEATURED = 9,

    //업적
    //전투
    E_MISSION_INFO_TYPE_HISTORY_COMBAT = 100,//업적 - 전투
    //장비
    E_MISSION_INFO_TYPE_HISTORY_COLLECTION = 101,//업적 - 장비
    //용병
    E_MISSION_INFO_TYPE_HISTORY_CORPS = 102,//업적 - 용병
    //소셜
    E_MISSION_INFO_TYPE_HISTORY_SOCIAL = 103,//업적 - 소셜

    //패키지 
    //아이템 획득형 패키지1  
    E_MISSION_INFO_TYPE_GROWTH_PACKAGE_1 = 1000,
    //아이템 획득형 패키지2
    E_MISSION_INFO_TYPE_GROWTH_PACKAGE_2 = 1001,

    //즉시지급 패키지
    E_MISSION_INFO_TYPE_START_UP_PACKAGE_1 = 1002,

    //마일리지
    E_MISSION_INFO_TYPE_CRYSTAL_MILEAGE = 1003,
}
