//	※ 획득, 레벨 변동, 등급 변동, 경험치 변동
public enum eMasterLogType
{
    Get = 1,
    RankUp = 2,
    AwakeningRankUp = 3,
    LevelUp = 4,
    GetEXP = 5,
}
