/// <summary>
/// Reason codes are grouped: 1 to 5 for getting and upgrading, the 10s for content clears, then 21,
/// 22 and 31.
/// </summary>
public enum eMasterLogReasonCode
{
    Unknown = 0,
    GetSummon = 1, //소환
    GetGacha = 2, //뽑기
    GetPostPox = 3, //우편함
    MasterEnhance = 4, //용병강화
    MasterAwakening = 5, //각성강화
    UseExpPotion = 11, //경험치포션
    StoryClear = 12, //스토리
    GlodClear = 13, //골드소환
    TrialClear = 14, //소환수련
    MasterPrisonClear = 15, //수호신감옥
    RuneWarehouseClear = 21, //룬창고
    EmergenceRaidClear = 22, //긴급 추가 출몰
    WorldBossClear = 31, //월드보스
}
