/// <summary>
/// Reason codes start at 11 and jump to 30 for unknown, so values are stored as set, never as
/// positions.
/// </summary>
public enum eItemLogReasonCode
{
    Shop = 11, //상점, 보급소
    Reward = 12, //출석
    RuneEquip = 13, //룬 장착
    Use = 14, //사용
    Sell = 15, //팔기
    RuneUnEquip = 16, //룬 착용 해제
    Guild = 17, //길드 생성
    RuneCompound = 18, //룬 조합
    PostBox = 19, //우편함
    StageReward = 20, //스테이지 보상
    MissionReward = 21, //미션 보상
    ItemRankUp = 22, //장비 랭크업
    Gacha = 23, //가챠
    UnKnown = 30, //알수없는 사유
}
