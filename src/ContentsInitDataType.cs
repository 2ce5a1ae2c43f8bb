/// <summary>The columns of a CONTENTS_INIT_TEMPLATE row (ContentsInitTemplate); each name is the column's key.</summary>
public enum ContentsInitDataType
{
    STAGE_TYPE = 0,
    SEASON_CYCLE,
    CONTENTS_TERM_REWARD,
    INIT_DAY_OF_MONTH,
    INIT_DAY_OF_WEEK,
    WEEK_TYPE,
    INIT_HOUR,
    INIT_MIN,
    SEASON_START_TYPE,
    SEASON_START_MONTH,
    SEASON_START_DAY_OF_WEEK,
    SEASON_START_HOUR,
    SEASON_START_MIN,
}
